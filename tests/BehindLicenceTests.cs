/*
 * Drives the plug-in through PluginRun with field text for the controller and checks four things:
 * discovery creates zone and sector items, signals change zone and group state and raise events
 * that carry the camera reference, the server goes off without signals and becomes not licensed on
 * a refused licence, and the management client's requests are answered. The constructor registers
 * a receiver for new-event commands that collects every event header and keeps Zone 1's full
 * events apart. Assertions read those lists under a lock. Dispose restores the two static settings
 * a test may change, saved when the instance was built, so they do not carry into the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using LicenseManagerLib;
using VelreRia;
using VelreRia.DataModel.Project;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using WelvaZa.Background;
using WelvaZa.DataModel;
using WelvaZa.DataModel.Communication;
using WelvaZa.DataModel.MIPItems;
using Xunit;

namespace WelvaZa.Tests
{
    /// <summary>
    /// What runs behind the licence: discovery, signal processing, server state and the server page's requests. The
    /// licence stand-in always refuses, so each test begins behind the licence: it keeps the background from reading
    /// the licence again and, once the background has started, gives the system the state a licensed answer gives.
    /// </summary>
    public class BehindLicenceTests : IDisposable
    {
        /// <summary>
        /// Server() picks the server item whose VMS_ObjectID equals this id, discovered zones must
        /// have it as parent id, and the admin requests address it.
        /// </summary>
        private static readonly Guid ServerObjectId = new Guid("a1000000-0000-4000-8000-000000000001");
        /// <summary>
        /// Project file placed beside the assembly that holds GarnoTroProject; tests delete it so
        /// the template is used instead of a saved project.
        /// </summary>
        private static readonly string ProjectFile = Path.Combine(Path.GetDirectoryName(typeof(GarnoTroProject).Assembly.Location), @"VelreRia\\Project", "GarnoTroProject.json");
        /// <summary>
        /// Private static field of AppSettings reached by reflection, so a test can shorten the
        /// time without signals before the controller is set off.
        /// </summary>
        private static readonly FieldInfo SigThreshold = typeof(AppSettings).GetField("_SigThresholdSec", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Headers of every received new-event command in arrival order; OnEvent adds on the
        /// messaging thread while tests read, so both sides lock this list.
        /// </summary>
        private readonly List<EventHeader> _events = new List<EventHeader>();
        /// <summary>
        /// Full events of source Zone 1, for the camera reference check; guarded by the lock on
        /// _events.
        /// </summary>
        private readonly List<AnalyticsEvent> _zoneEvents = new List<AnalyticsEvent>();
        private readonly object _receiver;
        /// <summary>
        /// Saved here because LicensedRun raises the static limit to int.MaxValue.
        /// </summary>
        private readonly int _maxIteration = WelvaZaBackground.MaxIterationForCheckingWelvaZaLicensed;
        /// <summary>
        /// Boxed value of the signal threshold before any test changes it.
        /// </summary>
        private readonly object _sigThreshold = SigThreshold.GetValue(null);

        public BehindLicenceTests()
        {
            // Registered in the constructor, before any test starts the plug-in, so the first
            // Controller ON event is already caught.
            _receiver = EnvironmentManager.Instance.RegisterReceiver(OnEvent, new MessageIdAndRelatedKindFilter(MessageId.Server.NewEventCommand, Guid.Empty));
        }

        public void Dispose()
        {
            // xUnit disposes each test's instance after the test, even a failed one, so the
            // registration and both static changes are undone every time.
            EnvironmentManager.Instance.UnRegisterReceiver(_receiver);
            WelvaZaBackground.MaxIterationForCheckingWelvaZaLicensed = _maxIteration;
            SigThreshold.SetValue(null, _sigThreshold);
        }

        private object OnEvent(Message message, FQID destination, FQID sender)
        {
            // Every new-event command that passes the filter is expected to carry an
            // AnalyticsEvent.
            AnalyticsEvent e = (AnalyticsEvent)message.Data;
            lock (_events)
            {
                _events.Add(e.EventHeader);
                // Only Zone 1's full events are inspected, by the signal test.
                if (e.EventHeader.Source.Name == "Zone 1")
                    _zoneEvents.Add(e);
            }
            return null;
        }

        private List<string> Events(string source)
        {
            // Messages of one source in arrival order, each followed by '/' and its custom tag
            // when the tag is not empty: message Zona Alarm with tag Line cut gives Zona
            // Alarm/Line cut, and an empty tag leaves just Zona Normal.
            lock (_events)
                return _events.Where(h => h.Source.Name == source).Select(h => h.Message + (h.CustomTag == "" ? "" : "/" + h.CustomTag)).ToList();
        }

        /// <summary>
        /// Starts the plug-in and, once its background has connected the controller, puts it behind the licence.
        /// </summary>
        private PluginRun LicensedRun(string field, Action<PluginRun> beforeStart = null)
        {
            // Set before the run starts; Dispose puts the saved limit back.
            WelvaZaBackground.MaxIterationForCheckingWelvaZaLicensed = int.MaxValue;
            PluginRun run = new PluginRun(field, beforeStart);
            // The licensed state is forced only after Controller ON, once the background has
            // started and connected. On time-out the run is disposed before Assert.Fail throws, so
            // the host and its temporary folder do not outlive the test.
            if (!PluginRun.WaitUntil(() => Events("Controller 1").Contains("Controller ON")))
            {
                run.Dispose();
                Assert.Fail("the controller did not connect");
            }
            // The caller owns the returned run and disposes it with using.
            WelvaZaBackground.systemItem.UpdateOBBEVOLicense(LicenseInfo.LicenseState.Licensed);
            return run;
        }

        private static List<Item> Items(Guid kind)
        {
            // Used inside WaitUntil conditions, so each poll counts the items again.
            return Configuration.Instance.GetItemConfigurations(WelvaZaDefinition.WelvaZa_PluginId, null, kind);
        }

        private static ServerItemClass Server()
        {
            // First throws InvalidOperationException when no item has the id; inside WaitUntil
            // that counts as not yet.
            return WelvaZaBackground.systemItem.ServerItems.First(s => s.VMS_ObjectID == ServerObjectId);
        }

        [Fact]
        public void Discovery_ZonesAndOrdinarySectorsOfTheServerBecomeItems_ExistingOnesTakeTheControllerNameAndPart()
        {
            // A name read from the controller may hold braces.
            const string field = "server 4001\nzone 0 1 0 1 1 1 1 North gate\nzone 1 2 0 2 1 1 2 North fence\nzone 2 2 1 1 1 1 1 East {fence}\n" +
                "area 0 0 1,3 Perimeter\narea 1 0 2 Buildings\n" +
                "sector 1 1 0,1 North side\nsector 2 1 2 East side\nsector 3 2 - Keypad\n";
            // Sector 3 lists no zones ('-') and is not expected as an item. The wait is on the
            // sector count, and the zones read afterwards must already be there.
            using (LicensedRun(field))
            {
                // The items are created in the background, hence the wait that follows.
                WelvaZaBackground.systemItem.RequestObjectsFromObbevo();
                Assert.True(PluginRun.WaitUntil(() => Items(WelvaZaDefinition.WelvaZa_SectorKind).Count == 2));

                // ToDictionary throws on a repeated ZONE_ID, so this also checks that each zone
                // was added once.
                Dictionary<string, Item> zones = Items(WelvaZaDefinition.WelvaZa_ZonaDetectorKind).ToDictionary(z => z.Properties["ZONE_ID"]);
                Assert.Equal(new[] { "0", "1", "2" }, zones.Keys.OrderBy(k => k));
                Assert.All(zones.Values, z => Assert.Equal(ServerObjectId, z.FQID.ParentId));
                // Zone 1 keeps the name it already had in the configuration, while zones 0 and 2
                // take the controller name, braces included. Every zone still stores the
                // controller name in ZONE_NAME_OBBEVO.
                Assert.Equal(new[] { "North gate", "Zone 1", "East {fence}" }, new[] { zones["0"].Name, zones["1"].Name, zones["2"].Name });
                Assert.Equal(new[] { "North gate", "North fence", "East {fence}" }, zones.Values.OrderBy(z => z.Properties["ZONE_ID"]).Select(z => z.Properties["ZONE_NAME_OBBEVO"]));
                Assert.Equal(new[] { "1", "2", "2" }, zones.Values.OrderBy(z => z.Properties["ZONE_ID"]).Select(z => z.Properties["ZONE_PART_NUMBER"]));

                Dictionary<string, Item> sectors = Items(WelvaZaDefinition.WelvaZa_SectorKind).ToDictionary(s => s.Properties["SECTOR_ID"]);
                Assert.Equal(new[] { "1", "2" }, sectors.Keys.OrderBy(k => k));
                // Existing sector 1 keeps its name and stores the controller name in a property,
                // while new sector 2 is named from the controller.
                Assert.Equal("Sector 1", sectors["1"].Name);
                Assert.Equal("North side", sectors["1"].Properties["SECTOR_NAME_OBBEVO"]);
                // A sector's zones are their object ids joined by ';' in the order of the field's
                // list, 0 then 1; a single zone gives just its id.
                Assert.Equal(zones["0"].FQID.ObjectId + ";" + zones["1"].FQID.ObjectId, sectors["1"].Properties["SECTOR_ZONES_DETECTORS_AGGRAGATE"]);
                Assert.Equal("East side", sectors["2"].Name);
                Assert.Equal(zones["2"].FQID.ObjectId.ToString(), sectors["2"].Properties["SECTOR_ZONES_DETECTORS_AGGRAGATE"]);
            }
        }

        [Fact]
        public void Signals_UpdateZoneAndIconInTheServersView_SendEventsWithTheCamera_AndTheGroupFollows()
        {
            // Zone 1 of the sample configuration is on a line board (part 1) and has a camera; no saved project: the
            // level details come from the template.
            Guid camera = Guid.NewGuid();
            // Five signals for zone 1, queued in this order; the expected events below show what
            // each one yields.
            const string field = "server 4001\nzone 0 1 0 1 1 1 1 North gate\nzone 1 1 0 2 1 1 2 North fence\n" +
                "signal 1 4 1\nsignal 1 1 0\nsignal 1 5 0\nsignal 1 9 0\nsignal 1 11 0\n";
            // The callback runs before Host.Start, so the plug-in loads the edited configuration.
            using (LicensedRun(field, r =>
            {
                File.Delete(ProjectFile);
                XDocument config = XDocument.Load(r.ConfigPath);
                // A camera under the master site with a fresh kind; only its object id is compared
                // with the events' reference.
                FQID cameraFqid = new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, camera, FolderType.No, Guid.NewGuid());
                config.Root.Add(new XElement("Item", new XAttribute("PluginId", Guid.NewGuid()), new XAttribute("Name", "Gate camera"), XElement.Parse(cameraFqid.ToXmlNode().OuterXml)));
                // Single throws unless the sample configuration has exactly one item named Zone 1.
                XElement zone = config.Root.Elements("Item").Single(i => (string)i.Attribute("Name") == "Zone 1");
                zone.Add(new XElement("Property", new XAttribute("Key", "ZONE_PART_NUMBER"), new XAttribute("Value", "1")),
                    new XElement("Property", new XAttribute("Key", "RelatedFQID"), new XAttribute("Value", cameraFqid.ToXmlNode().OuterXml)));
                config.Save(r.ConfigPath);
            }))
            {
                // The zone-state signal, set alarm (level 1), reset alarm (level 0), set tamper (level 0); command out
                // and command result are only logged.
                Assert.True(PluginRun.WaitUntil(() => Events("Zone 1").Contains("Zona Tamper/Box opened")));
                // At the panel: the zone is disabled (mode change), then, in the security-level view, set to low.
                WelvaZaBackground.VELRERIALIB._GarnoTroOperation(1, 1, TGarnoTroOperations.dmoDisable, 0, 0);
                // The prefix match allows the tag that follows Zona Disabled.
                Assert.True(PluginRun.WaitUntil(() => Events("Zone 1").Any(e => e.StartsWith("Zona Disabled"))));
                // Single: the server holds exactly one zone item, Zone 1.
                Assert.Equal(WelvaZaDefinition.WelvaZa_ZonaDetector_Disable, Server().ZoneItems.Single()._item.MapIconKey);
                // The view is switched before the level change, so the icon checked below is the
                // security-level one.
                Server().ChangeView(VMS_ServerView.secLevel);
                WelvaZaBackground.VELRERIALIB._GarnoTroOperation(1, 1, TGarnoTroOperations.dmoSetLivSic, (uint)TObbevoZoneSecLevel.dzslLow, 0);
                Assert.True(PluginRun.WaitUntil(() => Events("Zone 1").Any(e => e.StartsWith("Zona SecLevel Low"))));

                // The tamper's tag, Box opened, stays on the later Disabled and SecLevel Low
                // events.
                Assert.Equal(new[] { "Zona Normal", "Zona SecLevel Medium", "Zona Alarm/Line cut", "Zona Normal/Line alarm", "Zona Tamper/Box opened",
                    "Zona Disabled/Box opened", "Zona SecLevel Low/Box opened" }, Events("Zone 1"));
                // Each Zone 1 event carries exactly one reference, the camera; the lock on _events
                // also guards _zoneEvents.
                lock (_events)
                    Assert.All(_zoneEvents, e => Assert.Equal(camera, e.ReferenceList.Single().FQID.ObjectId));
                ZoneItemClass zone = Server().ZoneItems.Single();
                // Mode and state both Disable, level 1, security level Low, and the security-level
                // icon because of the earlier view switch.
                Assert.Equal(new object[] { VMS_ZoneMode.Disable, VMS_ZoneState.Disable, (ushort)1, VMS_ZoneSecurityLevel.Low, WelvaZaDefinition.WelvaZa_ZonaDetector_SecLevel_Low },
                    new object[] { zone.ItemTemp_Zone_Mode, zone.ItemTemp_Zone_State, zone.ItemTemp_Zone_Level, zone.ItemTemp_Zone_SecurityLevel, zone._item.MapIconKey });

                // The group follows the zone's state changes, five events in step with them.
                // Neither security-level change adds a group event.
                Assert.Equal(new[] { "Group zones Normal", "Group zones Alarm", "Group zones Normal", "Group zones Tamper", "Group zones Disabled" }, Events("Group 1"));
                CabinetItemClass group = Server().CabinetItems.Single();
                Assert.Equal(VMS_CabinetState.Disable, group.ItemTemp_Cabinet_State);
                Assert.Equal(WelvaZaDefinition.WelvaZa_Cabinet_Disable, group._item.MapIconKey);
            }
        }

        [Fact]
        public void ServerState_ConnectedThenOffWithoutSignals_AndRefusedLicenceSetsEveryServerNotLicensedOnce()
        {
            // A threshold of 1 makes the controller, given a server line and no signals, go OFF
            // within the wait.
            SigThreshold.SetValue(null, 1);
            using (LicensedRun("server 4001\nzone 0 1 0 1 1 1 1 North gate\n"))
            {
                Assert.True(PluginRun.WaitUntil(() => Events("Controller 1").Contains("Controller OFF")));
                List<EventHeader> power;
                lock (_events)
                    power = _events.Where(h => h.Source.Name == "Controller 1").ToList();
                // Only the first two events are fixed; more may follow while the test runs.
                Assert.Equal(new[] { "Controller ON", "Controller OFF" }, power.Take(2).Select(h => h.Message));
                // The time-out counts from the connection and the last signal.
                Assert.True((power[1].Timestamp - power[0].Timestamp).TotalSeconds >= 1);
                // With its index, each event after the first is compared with the one before it,
                // so ON and OFF must alternate without a repeat.
                Assert.All(power.Skip(1), (h, i) => Assert.NotEqual(power[i].Message, h.Message));

                // Two refusals in a row. Comparing the sorted names as a sequence fails on any
                // duplicate, so every server gets exactly one Controller Not Licensed event,
                // including the disabled one and the one without an address.
                WelvaZaBackground.systemItem.UpdateOBBEVOLicense(LicenseInfo.LicenseState.Missing);
                WelvaZaBackground.systemItem.UpdateOBBEVOLicense(LicenseInfo.LicenseState.LicenseMissingPlug);
                Assert.Equal(eGarnoTroStatus.NotLicensed, WelvaZaBackground.systemItem.GarnoTroItem.ItemTemp_GarnoTroState);
                lock (_events)
                    Assert.Equal(new[] { "Controller 1", "Controller 2 (disabled)", "Controller 3 (no address)" },
                        _events.Where(h => h.Message == "Controller Not Licensed").Select(h => h.Source.Name).OrderBy(n => n));
            }
        }

        [Fact]
        public void ServerRequests_AreAnsweredOnTheFeedbackLine_AlignReadsTheServer_CleanRemovesItsItems()
        {
            // Data of every message on the admin feedback line, added on the messaging thread and
            // read under lock.
            List<object> answers = new List<object>();
            MessageCommunication line = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);
            // Declared outside try so the finally block can unregister it.
            object filter = null;
            using (LicensedRun(null))
            {
                try
                {
                    // Registered before the first request, so no answer can arrive unseen.
                    filter = line.RegisterCommunicationFilter((m, d, s) => { lock (answers) answers.Add(m.Data); return null; },
                        new CommunicationIdFilter(Admin_Server_CommunicationChannelClass.MessageId_Admin_FeedbackLine));
                    UserLoggedClass user = new UserLoggedClass(eUserType.ManagementClient, "admin");
                    // Sends a request on the admin command line and waits until any collected
                    // answer matches. Answers from earlier requests count too, so later steps
                    // compare counts instead.
                    Func<object, Func<object, bool>, bool> ask = (request, answer) =>
                    {
                        line.TransmitMessage(new Message(Admin_Server_CommunicationChannelClass.MessageId_Admin_CommandLine, request), null, null, null);
                        return PluginRun.WaitUntil(() => { lock (answers) return answers.Any(answer); });
                    };

                    Assert.True(ask(new Admin_Server_Request_GetServerStatus(user, Server()),
                        a => (a as Admin_Server_Response_GetServerStatus)?.ServerStatus == eServerStatus.Connected));
                    // The answer's project must be GarnoTroProject.project, compared with ==.
                    Assert.True(ask(new Admin_Server_Request_LoadProject(user, ServerObjectId),
                        a => a is Admin_Server_Response_LoadProject r && r.Project == GarnoTroProject.project && r.ServerStatusDetail == eServerStatusDetail.Connected));
                    // A project with one server, id 7, and no boards.
                    Project project = new Project();
                    project.Servers.Add(new Project_Server(7));
                    // Written to the file and read back: the template's boards are added.
                    Assert.True(ask(new Admin_Server_Request_WriteProject(user, ServerObjectId, project),
                        a => a is Admin_Server_Response_WriteProject r && r.Project.Servers.Single().ServerId == 7 && r.Project.Boards.Count == 2));
                    Assert.True(File.Exists(ProjectFile));

                    // Alignment and cleaning are done when one more status answer arrives than
                    // before the request: with one already in, the wait ends at two.
                    Func<int> statuses = () => { lock (answers) return answers.Count(a => a is Admin_Server_Response_GetServerStatus); };
                    int status = statuses();
                    Assert.True(ask(new Admin_Server_Request_AlignConfiguration(user, ServerObjectId),
                        a => statuses() > status));
                    // After alignment, four zones exist both as configured items and in the
                    // server's zone list.
                    Assert.True(PluginRun.WaitUntil(() => Items(WelvaZaDefinition.WelvaZa_ZonaDetectorKind).Count == 4 && Server().ZoneItems.Count == 4));

                    status = statuses();
                    Assert.True(ask(new Admin_Server_Request_CleanConfiguration(user, ServerObjectId),
                        a => statuses() > status));
                    // Zones, sectors and groups are all gone, while the three server items remain.
                    Assert.True(PluginRun.WaitUntil(() => new[] { WelvaZaDefinition.WelvaZa_ZonaDetectorKind, WelvaZaDefinition.WelvaZa_SectorKind, WelvaZaDefinition.WelvaZa_CabinetKind }
                        .All(k => Items(k).Count == 0)));
                    Assert.Equal(3, Items(WelvaZaDefinition.WelvaZa_ServerKind).Count);
                }
                finally
                {
                    // Runs even when an assertion fails: the filter is removed, the written
                    // project file is deleted and the project is loaded again from file.
                    line.UnRegisterCommunicationFilter(filter);
                    File.Delete(ProjectFile);
                    GarnoTroProject.LoadFromFile();
                }
            }
        }
    }
}
