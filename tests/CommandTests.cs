/*
 * Starts the plug-in on the sample configuration and field, drives it through the host's Trigger
 * and through map and client messages, then reads the controller library's zone status and queued
 * signals to see what arrived. The licence is not forced here, so the background leaves the
 * controller's signals queued for Signals to read. The constructor sets the view-to-diagnostic
 * interval to 1000 by reflection, and Dispose restores the saved value. Tests that change a
 * security level wait for BackToDiagnostic before they end.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using VelreRia;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using WelvaZa.Background;
using WelvaZa.DataModel;
using WelvaZa.DataModel.Communication;
using WelvaZa.DataModel.MIPItems;
using Xunit;

namespace WelvaZa.Tests
{
    /// <summary>
    /// Commands: map commands on a zone, a sector and a group of zones reach the controller; the side panel's
    /// view switch is answered and the timer brings the view back to diagnostic.
    /// </summary>
    public class CommandTests : IDisposable
    {
        /// <summary>
        /// Object ids of items in the sample configuration; Zone0 exists only after the twoZones
        /// callback copies Zone1's item under that id.
        /// </summary>
        private const string Zone1 = "b2000000-0000-4000-8000-000000000001";
        private const string Zone0 = "b2000000-0000-4000-8000-000000000002";
        private const string Sector = "c3000000-0000-4000-8000-000000000001";
        private const string Group = "d4000000-0000-4000-8000-000000000001";
        /// <summary>
        /// Private static interval of AppSettings, read and written by reflection.
        /// </summary>
        private static readonly FieldInfo ViewInterval = typeof(AppSettings).GetField("_ViewDiagnosticInterval", BindingFlags.NonPublic | BindingFlags.Static);
        /// <summary>
        /// Saved per instance so Dispose can restore it after the constructor's change.
        /// </summary>
        private readonly object _savedInterval = ViewInterval.GetValue(null);

        public CommandTests()
        {
            // A view switched by a command goes back to diagnostic soon, and not in the middle of a later test.
            ViewInterval.SetValue(null, 1000);
        }

        public void Dispose()
        {
            ViewInterval.SetValue(null, _savedInterval);
        }

        private static PluginRun Start(Action<PluginRun> beforeStart = null)
        {
            // A null field makes PluginRun copy the sample field.txt.
            PluginRun run = new PluginRun(null, beforeStart);
            Assert.True(PluginRun.WaitUntilControllerConnected());
            return run;
        }

        private static TGarnoTroZoneStatus Status(ushort zoneId)
        {
            // A fresh status filled by ref for the given zone id; the wait conditions read it anew
            // at each poll.
            TGarnoTroZoneStatus zone = new TGarnoTroZoneStatus();
            WelvaZaBackground.VELRERIALIB._GarnoTroGetZoneStatus(1, zoneId, ref zone);
            return zone;
        }

        /// <summary>
        /// A security-level command started the view timer: wait until it has fired, so that it does not fire in a
        /// later test (the service's Close leaves it running).
        /// </summary>
        private static bool BackToDiagnostic()
        {
            // Reads the system view once per call; used as a WaitUntil condition.
            return WelvaZaBackground.systemItem.SystemView == SystemItemClass.SystemViewEnum.diagnostic;
        }

        /// <summary>
        /// The signals the controller queued (the background does not read them: the licence is refused).
        /// </summary>
        private static List<TGarnoTroSignal> Signals(TObbevoSigType type)
        {
            List<TGarnoTroSignal> signals = new List<TGarnoTroSignal>();
            TGarnoTroSignal sig = new TGarnoTroSignal();
            // Reads signals until the library returns anything but GARNOTRO_OPOK. Signals of other
            // types are skipped and not kept.
            while (WelvaZaBackground.VELRERIALIB._GarnoTroGetSignal(ref sig) == TObbevoConstants.GARNOTRO_OPOK)
                if (sig.SigType == (ushort)type)
                    signals.Add(sig);
            return signals;
        }

        [Fact]
        public void ZoneCommands_ReachTheControllerWithTheirOperationAndLevel()
        {
            using (PluginRun run = Start())
            {
                // Each command with the mode and security level the zone must show after it. A
                // step must appear in the status before the next is sent, so the controller
                // receives the commands in table order.
                var steps = new (string command, int mode, int secLevel)[]
                {
                    (WelvaZaDefinition._WelvaZa_ZONE_CMD_DISABLE, 2, 2),
                    (WelvaZaDefinition._WelvaZa_ZONE_CMD_STAND_BY, 3, 2),
                    (WelvaZaDefinition._WelvaZa_ZONE_CMD_INCLUSION, 1, 2),
                    (WelvaZaDefinition._WelvaZa_ZONE_CMD_SEC_LEVEL_HIGH, 1, 1),
                    (WelvaZaDefinition._WelvaZa_ZONE_CMD_SEC_LEVEL_LOW, 1, 3),
                    (WelvaZaDefinition._WelvaZa_ZONE_CMD_SEC_LEVEL_MEDIUM, 1, 2),
                };
                foreach (var step in steps)
                {
                    Assert.True(run.Host.Trigger(Zone1, step.command));
                    // The command name is the failure message.
                    Assert.True(PluginRun.WaitUntil(() => Status(1).Mode == step.mode && Status(1).SecLevel == step.secLevel), step.command);
                }
                // The mode-change signals for zone 1 are exactly 2, 3, 1, one per mode command;
                // the level commands add none.
                Assert.Equal(new[] { 2, 3, 1 }, Signals(TObbevoSigType.dstModeChange).Where(s => s.Zone.ZoneId == 1).Select(s => (int)s.Zone.Mode));
                Assert.True(PluginRun.WaitUntil(BackToDiagnostic));
            }
        }

        [Fact]
        public void SectorAndGroupCommands_ReachEveryZoneOfThem()
        {
            // A second zone (controller zone 0) in the sector and in the group.
            Action<PluginRun> twoZones = run =>
            {
                // Edits the copied configuration before the host starts: zone 1's item is cloned
                // as zone 0 with a new object id and ZONE_ID 0, and placed after it.
                XDocument doc = XDocument.Load(run.ConfigPath);
                XElement zone1 = doc.Root.Elements("Item").Single(i => (string)i.Element("FQID").Attribute("ObjectId") == Zone1);
                XElement zone0 = new XElement(zone1);
                zone0.Element("FQID").SetAttributeValue("ObjectId", Zone0);
                zone0.Elements("Property").Single(p => (string)p.Attribute("Key") == "ZONE_ID").SetAttributeValue("Value", "0");
                zone1.AddAfterSelf(zone0);
                // Each property whose key ends in _AGGRAGATE, the sector's and the group's member
                // lists, then holds both zones joined by ';'.
                foreach (XElement p in doc.Descendants("Property").Where(p => ((string)p.Attribute("Key")).EndsWith("_AGGRAGATE")))
                    p.SetAttributeValue("Value", Zone1 + ";" + Zone0);
                doc.Save(run.ConfigPath);
            };
            using (PluginRun run = Start(twoZones))
            {
                Assert.True(run.Host.Trigger(Sector, WelvaZaDefinition._WelvaZa_SECTOR_CMD_DISABLE));
                // Both zones must reach the mode: 2 after the sector disable, then 3 after the
                // group stand-by.
                Assert.True(PluginRun.WaitUntil(() => Status(0).Mode == 2 && Status(1).Mode == 2));
                Assert.True(run.Host.Trigger(Group, WelvaZaDefinition._WelvaZa_CABINET_CMD_STAND_BY));
                Assert.True(PluginRun.WaitUntil(() => Status(0).Mode == 3 && Status(1).Mode == 3));
                Assert.True(run.Host.Trigger(Sector, WelvaZaDefinition._WelvaZa_SECTOR_CMD_SEC_LEVEL_LOW));
                Assert.True(PluginRun.WaitUntil(() => Status(0).SecLevel == 3 && Status(1).SecLevel == 3));
                Assert.True(PluginRun.WaitUntil(BackToDiagnostic));
            }
        }

        [Fact]
        public void ViewSwitch_IsAnsweredOnTheFeedbackLineAndTheTimerReturnsToDiagnostic()
        {
            using (PluginRun run = Start())
            {
                MessageCommunication channel = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);
                ConcurrentQueue<ResponseClass> answers = new ConcurrentQueue<ResponseClass>();
                // The as-cast enqueues null for other data; the is checks below are false for
                // null, so such entries are skipped.
                object filter = channel.RegisterCommunicationFilter((m, d, s) => { answers.Enqueue(m.Data as ResponseClass); return null; },
                    new CommunicationIdFilter(Client_CommunicationChannelClass.MessageId_Client_FeedbackLine));
                // A unique user name, so answers meant for another panel do not count.
                UserLoggedClass user = new UserLoggedClass(eUserType.SmartClient, "panel-" + Guid.NewGuid());
                // True only when the system and every server show the security-level view.
                Func<bool> allSecLevel = () => WelvaZaBackground.systemItem.SystemView == SystemItemClass.SystemViewEnum.secLevel
                    && WelvaZaBackground.systemItem.ServerItems.All(s => s.ItemTemp_Server_View == VMS_ServerView.secLevel);
                try
                {
                    channel.TransmitMessage(new Message(Client_CommunicationChannelClass.MessageId_Client_CommandLine, new Client_Request_ViewSecLevel(user)), null, null, null);
                    Assert.True(PluginRun.WaitUntil(() => answers.Any(a => a is Client_Response_ViewSecLevel && a.UserLogged.UserName == user.UserName) && allSecLevel()));

                    channel.TransmitMessage(new Message(Client_CommunicationChannelClass.MessageId_Client_CommandLine, new Client_Request_CurrentViewMode(user)), null, null, null);
                    // Asking for the current mode while in the security-level view brings a second
                    // ViewSecLevel answer for this user.
                    Assert.True(PluginRun.WaitUntil(() => answers.Count(a => a is Client_Response_ViewSecLevel && a.UserLogged.UserName == user.UserName) >= 2));

                    // The timer answers under the user name TimerEvent once the interval set in
                    // the constructor has passed.
                    Assert.True(PluginRun.WaitUntil(() => answers.Any(a => a is Client_Response_ViewDiagnostic && a.UserLogged.UserName == "TimerEvent")));
                    Assert.Equal(SystemItemClass.SystemViewEnum.diagnostic, WelvaZaBackground.systemItem.SystemView);
                    Assert.All(WelvaZaBackground.systemItem.ServerItems, s => Assert.Equal(VMS_ServerView.diagnostic, s.ItemTemp_Server_View));
                }
                finally
                {
                    channel.UnRegisterCommunicationFilter(filter);
                }
            }
        }

        [Fact]
        public void UnknownCommandOrItem_ChangesNothing()
        {
            using (PluginRun run = Start())
            {
                // The configured zone 1, fetched to reuse its server, parent and kind.
                FQID zone = Configuration.Instance.GetItem(new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, new Guid(Zone1), FolderType.No, Guid.Empty)).FQID;
                // Same server, parent and kind, but a new object id that matches no item.
                FQID missing = new FQID(zone.ServerId, zone.ParentId, Guid.NewGuid(), FolderType.No, zone.Kind);
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.Map.ContextMenuCommand, "ZONE_CMD_UNKNOWN") { RelatedFQID = zone });
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.Map.ContextMenuCommand, WelvaZaDefinition._WelvaZa_ZONE_CMD_SEC_LEVEL_LOW) { RelatedFQID = missing });
                // A known command after them: once it is done, the commands before it are done too.
                Assert.True(run.Host.Trigger(Zone1, WelvaZaDefinition._WelvaZa_ZONE_CMD_DISABLE));
                Assert.True(PluginRun.WaitUntil(() => Status(1).Mode == 2));

                // The level is still 2 and no security-level signal is queued, so neither earlier
                // message reached the controller.
                Assert.Equal(2, Status(1).SecLevel);
                Assert.Empty(Signals(TObbevoSigType.dstSecLevChg));
            }
        }
    }
}
