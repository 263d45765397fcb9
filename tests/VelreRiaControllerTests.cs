/*
 * Drives the VelreRia wrapper against the GarnoTro native calls, using a field file written for
 * each test and named through the GARNOTRO_FIELD environment variable. xUnit builds a new instance
 * per test, so the constructor writes the file and sets the variable before the wrapper is
 * created. Dispose closes the controller and the log and restores the variable. Start initializes
 * the library and adds TCP server 1 on port 4100, the port the field file declares, and
 * ReadSignals drains the signal queue. The tests check both the native return codes and the
 * wrapper's tracked Servers and Zones, which the reads keep up to date.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VelreRia;
using VelreRia.DataModel.Project;
using Xunit;

namespace WelvaZa.Tests
{
    /// <summary>
    /// Controller calls of VelreRia through the native stand-in (stubs/garnotro), on a small field file of their own.
    /// The native state is process-wide: every test leaves the controller closed.
    /// </summary>
    public class VelreRiaControllerTests : IDisposable
    {
        /// <summary>
        /// The server line gives port 4100, which Start connects to. The zone lines name Gate and
        /// Fence, with Fence on part 2. The area line links Yard to sector 5, and the sector line
        /// gives kind 1 and zones 0 and 1. The signal line raises type 4 at level 1 on zone 1.
        /// </summary>
        private const string Field =
            "server 4100\n" +
            "zone 0 1 0 1 1 1 1 Gate\n" +
            "zone 1 2 0 2 1 1 2 Fence\n" +
            "area 0 0 5 Yard\n" +
            "sector 5 1 0,1 North\n" +
            "signal 1 4 1   # set alarm\n";

        /// <summary>
        /// Both temporary files are created per instance and deleted in Dispose, and the previous
        /// GARNOTRO_FIELD value is kept so it can be restored.
        /// </summary>
        private readonly string _fieldFile = Path.GetTempFileName();
        private readonly string _logFile = Path.GetTempFileName();
        private readonly string _oldField = Environment.GetEnvironmentVariable("GARNOTRO_FIELD");
        /// <summary>
        /// There is one wrapper per test, but the native session it opens is shared by the whole
        /// process, as a second wrapper's init shows.
        /// </summary>
        private readonly VelreRia.VelreRia _lib;

        public VelreRiaControllerTests()
        {
            File.WriteAllText(_fieldFile, Field);
            // This must happen before GarnoTroInit, which reads the file; the missing-file test
            // shows init failing when the file is absent.
            Environment.SetEnvironmentVariable("GARNOTRO_FIELD", _fieldFile);
            _lib = new VelreRia.VelreRia();
        }

        public void Dispose()
        {
            // The native session is closed directly, so the next test's GarnoTroInit starts on a
            // closed session.
            GarnoTro.GarnoTroClose();
            GarnoTro.GarnoTroCloseLog();
            Environment.SetEnvironmentVariable("GARNOTRO_FIELD", _oldField);
            File.Delete(_fieldFile);
            File.Delete(_logFile);
        }

        private void Start()
        {
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib.GarnoTroInit(5000, "ctrl", "pw"));
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib.GarnoTroAddTcpServer(1, "127.0.0.1", 4100, "user", "pw"));
        }

        private List<TGarnoTroSignal> ReadSignals()
        {
            var signals = new List<TGarnoTroSignal>();
            // _GarnoTroHaveSignals returns OPOK while a signal is queued, and each signal is taken
            // with _GarnoTroGetSignal, so the loop ends with the queue empty.
            while (_lib._GarnoTroHaveSignals() == TObbevoConstants.GARNOTRO_OPOK)
            {
                var sig = new TGarnoTroSignal();
                Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib._GarnoTroGetSignal(ref sig));
                signals.Add(sig);
            }
            return signals;
        }

        [Fact]
        public void Session_InitOnce_IdKeptOnce_CloseDeletesAll()
        {
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib.GarnoTroInit(5000, "ctrl", "pw"));
            Assert.True(_lib.IsGarnoTroInit);
            // A second wrapper gets INIT_ALREADYDONE because the native session is process-wide.
            Assert.Equal(TObbevoConstants.GARNOTRO_INIT_ALREADYDONE, new VelreRia.VelreRia().GarnoTroInit(5000, "ctrl", "pw"));

            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib.GarnoTroAddServer(1, "127.0.0.1", 4100, "user", "pw"));
            // Adding server id 1 again through the TCP call is accepted without a second entry:
            // the count below is 2, for ids 1 and 2, and server 1 now has the TCP connection type.
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib.GarnoTroAddTcpServer(1, "127.0.0.1", 4100, "user", "pw"));
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib.GarnoTroAddServer(2, "127.0.0.1", 4101, "user", "pw"));
            Assert.Equal(2, _lib.Servers.Count);
            Assert.Equal(ConnectionTypeEnum.TCP, _lib.Servers.Find(s => s.ServerId == 1).ConnectionType);

            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib.GarnoTroDeleteServer(2));
            Assert.Single(_lib.Servers);

            // Close empties Servers and clears IsGarnoTroInit; after a fresh init server 1 is
            // unknown, so the native servers were removed too.
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib.Close());
            Assert.Empty(_lib.Servers);
            Assert.False(_lib.IsGarnoTroInit);
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib.GarnoTroInit(5000, "ctrl", "pw"));
            Assert.Equal(TObbevoConstants.GARNOTRO_UNKNOW_SRV, _lib._GarnoTroTestServer(1));
        }

        [Fact]
        public void Signals_UpdateTrackedZone_AndDumpSig()
        {
            Start();

            var signals = ReadSignals();

            // The signals are two of type 12, matching the two zones the wrapper then tracks,
            // followed by type 4 from the field file's signal line; after that the queue answers
            // NOSIG.
            Assert.Equal(new ushort[] { 12, 12, 4 }, signals.ConvertAll(s => s.SigType).ToArray());
            var sig = new TGarnoTroSignal();
            Assert.Equal(TObbevoConstants.GARNOTRO_NOSIG, _lib._GarnoTroGetSignal(ref sig));
            Assert.Equal(2, _lib.Servers[0].Zones.Count);
            var fence = _lib.Servers[0].Zones.Find(z => z.ZoneId == 1);
            // The alarm signal moved zone 1 to dzsAlarm, and its name and part number come from
            // the field file's zone line.
            Assert.Equal(TObbevoZoneState.dzsAlarm, fence.State);
            Assert.Equal("Fence", fence.Name);
            Assert.Equal(2, fence.PartNumber);
            // DumpSig renders a signal as text and names the signal type both by number and by
            // name.
            string dump = _lib.DumpSig(signals[2]);
            Assert.Contains("Zone[1], ZoneName[Fence], SigType[4-dstSetAlarm], SigLev[1]", dump);
            Assert.Contains("State[dzsAlarm]", dump);
        }

        [Fact]
        public void StateReads_UpdateTrackedServer_AndGiveAreaSectorInfo()
        {
            Start();
            // The field file declares only port 4100, so server 2 on port 4101 has no field server
            // behind it.
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib.GarnoTroAddTcpServer(2, "127.0.0.1", 4101, "user", "pw"));

            var zone = new TGarnoTroZoneStatus();
            // A successful zone read adds or refreshes the tracked zone, which gives zone 0 its
            // name; zone 7 is not in the field file, so it gives ZONE_UNKNOW.
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib._GarnoTroGetZoneStatus(1, 0, ref zone));
            Assert.Equal("Gate", _lib.Servers[0].Zones.Find(z => z.ZoneId == 0).Name);
            Assert.Equal(TObbevoConstants.GARNOTRO_ZONE_UNKNOW, _lib._GarnoTroGetZoneStatus(1, 7, ref zone));

            var state = new TGarnoTroServerState();
            // Reading the server state sets InitDone and LinkController on the tracked server, and
            // state.Zone reports 2, as many as the field file's zones.
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib._GarnoTroGetServerState(1, ref state));
            Assert.True(_lib.Servers[0].InitDone && _lib.Servers[0].LinkController);
            Assert.Equal(2, state.Zone);
            // Server 2's state read succeeds, but its tracked entry is not linked to a controller.
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib._GarnoTroGetServerState(2, ref state));
            Assert.False(_lib.Servers[1].LinkController);

            var area = new TGarnoTroAreaSectInfo();
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib._GarnoTroGetAreaInfo(1, 0, ref area));
            Assert.Equal("Yard", TObbevoExtensions.GetStrFromCharArray(area.Name));
            // Link lists end with 0xFFFF: the area links to sector 5, and the sector links to
            // zones 0 and 1.
            Assert.Equal(new ushort[] { 5, 0xFFFF }, new[] { area.Links[0], area.Links[1] });
            var sector = new TGarnoTroAreaSectInfo();
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib._GarnoTroGetSectInfo(1, 5, ref sector));
            Assert.Equal(1, sector.Kind);
            Assert.Equal(new ushort[] { 0, 1, 0xFFFF }, new[] { sector.Links[0], sector.Links[1], sector.Links[2] });

            var stats = new TGarnoTroServerStats();
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib._GarnoTroGetServerStat(1, ref stats));
            // AcqDone is 1 for server 1, while testing server 2 fails and the links status reads
            // NOLINK as long as server 2 is unlinked.
            Assert.Equal(1, stats.AcqDone);
            Assert.Equal(TObbevoConstants.GARNOTRO_TEST_FAIL, _lib._GarnoTroTestServer(2));
            Assert.Equal(TObbevoConstants.GARNOTRO_NOLINK, _lib._GarnoTroGetLinksStatus());

            string ipAdd = new string(' ', 15);
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib._GarnoTroGetServerIpAdd(1, ref ipAdd));
            Assert.Equal("127.0.0.1", ipAdd);
        }

        [Fact]
        public void ZoneCommands_ChangeNextReadsAndSignals_AndAreLogged()
        {
            // The log is opened before Start, so every later call is written to it.
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib._GarnoTroOpenLog(_logFile));
            Start();
            // The start-up signals are drained, so the next read returns only the signals caused
            // by the commands below.
            ReadSignals();

            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib._GarnoTroOperation(1, 0, TGarnoTroOperations.dmoDisable, 0, 0));
            // dmoSetLivSic takes the level in Par1, and level 0 is refused with UNKNOW_MODE.
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib._GarnoTroOperation(1, 0, TGarnoTroOperations.dmoSetLivSic, (uint)TObbevoZoneSecLevel.dzslLow, 0));
            Assert.Equal(TObbevoConstants.GARNOTRO_UNKNOW_MODE, _lib._GarnoTroOperation(1, 0, TGarnoTroOperations.dmoSetLivSic, 0, 0));
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib._GarnoTroSetZoneModality(1, 1, TObbevoZoneMode.dzmStandby));

            var signals = ReadSignals();
            // The signals arrive in call order, types 10, 14 and 10, for disable, level change and
            // standby; the last one carries the new mode dzmStandby.
            Assert.Equal(new ushort[] { 10, 14, 10 }, signals.ConvertAll(s => s.SigType).ToArray());
            Assert.Equal((ushort)TObbevoZoneMode.dzmStandby, signals[2].Zone.Mode);
            var zone = new TGarnoTroZoneStatus();
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib._GarnoTroGetZoneStatus(1, 0, ref zone));
            // A status read afterwards shows zone 0 with both the disabled mode and the low level.
            Assert.Equal((ushort)TObbevoZoneMode.dzmDisable, zone.Mode);
            Assert.Equal((byte)TObbevoZoneSecLevel.dzslLow, zone.SecLevel);

            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, _lib._GarnoTroCloseLog());
            // Closing the log a second time fails with LOG_CLOSE_ERR.
            Assert.Equal(TObbevoConstants.GARNOTRO_LOG_CLOSE_ERR, _lib._GarnoTroCloseLog());
            // Only the dmoSetLivSic call has a non-zero Par1, so this line traces it: Op is 4 and
            // Par1 3 is (uint)dzslLow, with result 0.
            Assert.Contains("GarnoTroOperation(ServerId=1, ZoneId=0, Op=4, Par1=3, Par2=0) = 0", File.ReadAllLines(_logFile));
        }

        [Fact]
        public void Errors_UnknownServer_UntrackedServer_MissingField()
        {
            // The variable points at a file that does not exist, so init fails and the wrapper
            // stays uninitialized; the variable is then restored so Start can succeed.
            Environment.SetEnvironmentVariable("GARNOTRO_FIELD", _fieldFile + ".missing");
            Assert.Equal(TObbevoConstants.GARNOTRO_INIT_FAIL, _lib.GarnoTroInit(5000, "ctrl", "pw"));
            Assert.False(_lib.IsGarnoTroInit);
            Environment.SetEnvironmentVariable("GARNOTRO_FIELD", _fieldFile);
            Start();

            var state = new TGarnoTroServerState();
            // Server 9 was never added, and the state read and the delete report it with two
            // different codes, SRV_UNKNOW and UNKNOW_SRV.
            Assert.Equal(TObbevoConstants.GARNOTRO_SRV_UNKNOW, _lib._GarnoTroGetServerState(9, ref state));
            Assert.Equal(TObbevoConstants.GARNOTRO_UNKNOW_SRV, _lib.GarnoTroDeleteServer(9));

            // Added behind VelreRia's back: the native read succeeds, the tracked server is missing.
            Assert.Equal(TObbevoConstants.GARNOTRO_OPOK, GarnoTro.GarnoTroAddTcpServer(3, "127.0.0.1\0".ToCharArray(), 4100, "user\0".ToCharArray(), "pw\0".ToCharArray()));
            var zone = new TGarnoTroZoneStatus();
            // The wrapper reports the missing tracked server as _ERROR_EXCEPTION, even though the
            // native read returns OPOK.
            Assert.Equal(TObbevoExtensions._ERROR_EXCEPTION, _lib._GarnoTroGetZoneStatus(3, 0, ref zone));
        }
    }
}
