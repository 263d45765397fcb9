/*
 * Drives the management-client settings page and the signal-map form through their real controls.
 * The page tests start a PluginRun and read the page's grid, status strip and fields on its UI
 * thread through OnUi. They talk to the background through the message communication of the master
 * site, the one the page itself uses. Each wait polls with PluginRun.WaitUntil inside Assert.True,
 * so a timeout fails the test. The signal-map test creates the form on the test thread and works
 * its buttons directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using VelreRia;
using VelreRia.DataModel.Project;
using VelreRia.DataModel.Template;
using VelreRia.Model.Project;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using WelvaZa.Admin;
using WelvaZa.Background;
using WelvaZa.DataModel;
using WelvaZa.DataModel.Communication;
using WelvaZa.DataModel.MIPItems;
using Xunit;
using Message = VideoOS.Platform.Messaging.Message;

namespace WelvaZa.Tests
{
    /// <summary>
    /// Management-client settings page and signal-map editor, against the background in the same process (the example host's admin mode).
    /// </summary>
    public class AdminPageTests
    {
        /// <summary>
        /// Control.Invoke runs the delegate on the thread that created the control and blocks until
        /// it returns. The page belongs to the host's UI thread, so every read goes through here;
        /// the cast is needed because Invoke returns object.
        /// </summary>
        private static T OnUi<T>(Control control, Func<T> read)
        {
            return (T)control.Invoke(read);
        }

        /// <summary>
        /// Finds dgv_Boards at any depth and joins its rows as "c0,c1,c2" separated by "|". Two
        /// rows give "1,Line board,False|2,Fence board,False", and an empty grid gives "".
        /// </summary>
        private static string Grid(GarnoTroUserConotrol page)
        {
            var grid = (DataGridView)page.Controls.Find("dgv_Boards", true)[0];
            return OnUi(page, () => string.Join("|", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "," + r.Cells[1].Value + "," + r.Cells[2].Value)));
        }

        private static string Status(GarnoTroUserConotrol page)
        {
            var strip = (StatusStrip)page.Controls.Find("statusStripGarnoTro", true)[0];
            return OnUi(page, () => strip.Items["toolStrip_GarnoTroStatusInfo"].Text);
        }

        /// <summary>
        /// Clicks a button of the page, then answers "Yes" to the confirmation it shows (under Mono a MessageBox is an open form).
        /// </summary>
        private static void ClickAndConfirm(GarnoTroUserConotrol page, string button, string caption)
        {
            // BeginInvoke, not Invoke: the click opens a modal confirmation that blocks until
            // answered, so Invoke would hold the test thread and nobody could answer the box.
            page.BeginInvoke(new Action(((Button)page.Controls.Find(button, true)[0]).PerformClick));
            Form box = null;
            // The box is assigned inside the polled lambda, so after the wait it holds the open
            // form whose title equals the caption.
            Assert.True(PluginRun.WaitUntil(() => (box = OnUi(page, () => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == caption))) != null));
            // The ampersand is stripped because button texts may carry a mnemonic marker, as in
            // "&Yes".
            box.Invoke(new Action(box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Yes").PerformClick));
        }

        [Fact]
        public void Page_AsksBackgroundForTemplateAndStatusAndShowsWrittenProject()
        {
            // The background writes the project below the test assembly's folder; the finally
            // block deletes it, so the written project does not outlive this test.
            string projectFolder = Path.Combine(Path.GetDirectoryName(typeof(GarnoTroProject).Assembly.Location), @"VelreRia\\Project");
            using (PluginRun run = new PluginRun())
            {
                Assert.True(PluginRun.WaitUntilControllerConnected());
                run.Host.ShowAdmin();
                var page = (GarnoTroUserConotrol)run.Host.AdminPage;
                // The same communication the page and background share in this process. It must
                // already be started by PluginRun, since Get gives null otherwise.
                MessageCommunication communication = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);
                var replies = new List<object>();
                // Collects the data of every feedback-line message. The receiver runs on the
                // communication's own thread, so the list is locked on both sides.
                object feedback = communication.RegisterCommunicationFilter((m, d, s) => { lock (replies) replies.Add(m.Data); return null; },
                    new CommunicationIdFilter(Admin_Settings_CommunicationChannelClass.MessageId_Admin_GarnoTro_FeedbackLine));
                try
                {
                    // Opening: the template/project answer fills the grid and the strip, the item fills the fields.
                    Assert.True(PluginRun.WaitUntil(() => Grid(page) == "1,Line board,False|2,Fence board,False"));
                    Assert.Equal("Initialization completed", Status(page));
                    Assert.Equal("GarnoTroName", OnUi(page, () => page.GarnoTro_Name));
                    // The port property is a decimal, hence 9000m; a plain int would not compare
                    // equal.
                    Assert.Equal(9000m, OnUi(page, () => page.GarnoTro_Port));
                    // Only the address family is checked, so any IPv4 address passes; Parse throws
                    // on text that is no address.
                    Assert.Equal(AddressFamily.InterNetwork, IPAddress.Parse(OnUi(page, () => page.GarnoTro_Address)).AddressFamily);
                    Assert.True(OnUi(page, () => page.Controls.Find("button_Save", true)[0].Enabled && page.Controls.Find("button_AlignObbevoObjects", true)[0].Enabled));

                    // "Request status": the background answers the status, and the strip shows it again.
                    var strip = (StatusStrip)page.Controls.Find("statusStripGarnoTro", true)[0];
                    // OnUi needs a result, so the click is wrapped in a lambda that returns true.
                    OnUi(page, () => { ((ToolStripDropDownButton)strip.Items["dropDownButton_Server_CMD"]).DropDownItems["dropDownButton_Server_CMD_RequestStatus"].PerformClick(); return true; });
                    // Waits for the status reply on the feedback line first, then for the strip to
                    // show the status again.
                    Assert.True(PluginRun.WaitUntil(() => { lock (replies) return replies.OfType<Admin_Settings_Response_GetGarnoTroStatus>().Any(); }));
                    Assert.True(PluginRun.WaitUntil(() => Status(page) == "Initialization completed"));

                    // The project written through the background is saved, answered reloaded, and the grid shows the board customized.
                    var project = new Project();
                    project.Init();
                    var map = new Template_BoardSignalMap();
                    map.Init();
                    map.Alarm.Signal1.Description = "Line alarm changed";
                    project.Boards[0].SignalMap = map;
                    // Sent on the command line as the page would send it. Delivery happens on the
                    // communication's thread, so the result is awaited rather than checked at
                    // once.
                    communication.TransmitMessage(new Message(Admin_Settings_CommunicationChannelClass.MessageId_Admin_GarnoTro_CommandLine,
                        new Admin_Setting_Request_WriteProject(new UserLoggedClass(), project)), null, null, null);
                    Assert.True(PluginRun.WaitUntil(() => Grid(page) == "1,Line board,True|2,Fence board,False"));
                    // GetLevel(alarm, 1) returns what Alarm.Signal1.Description was set to;
                    // loading from file proves the project was written.
                    Assert.Equal("Line alarm changed", GarnoTroProject.LoadFromFile().Boards[0].SignalMap.GetLevel(SignalType.alarm, 1));
                    lock (replies)
                        Assert.Equal("Line alarm changed", replies.OfType<Admin_Settingr_Response_WriteProject>().First().Project.Boards[0].SignalMap.GetLevel(SignalType.alarm, 1));
                }
                finally
                {
                    // Cleanup runs even when an assertion fails, and the page is closed on its own
                    // thread.
                    communication.UnRegisterCommunicationFilter(feedback);
                    page.Invoke(new Action(page.MessageClose));
                    if (Directory.Exists(projectFolder))
                        Directory.Delete(projectFolder, true);
                    // Called after the folder is gone, so it reads the state without the written
                    // project.
                    GarnoTroProject.LoadFromFile();
                }
            }
        }

        [Fact]
        public void Page_AlignAndSaveAfterConfirmation_ReadObjectsAndRestartController()
        {
            using (PluginRun run = new PluginRun())
            {
                Assert.True(PluginRun.WaitUntilControllerConnected());
                run.Host.ShowAdmin();
                var page = (GarnoTroUserConotrol)run.Host.AdminPage;
                try
                {
                    // A non-empty grid and an enabled Save button mean the page has finished its
                    // opening exchange with the background.
                    Assert.True(PluginRun.WaitUntil(() => Grid(page) != "" && OnUi(page, () => page.Controls.Find("button_Save", true)[0].Enabled)));
                    // A null parent matches zone items under any parent; the name is one the
                    // connected controller reports.
                    Func<bool> zoneRead = () => Configuration.Instance.GetItemConfigurations(WelvaZaDefinition.WelvaZa_PluginId, null, WelvaZaDefinition.WelvaZa_ZonaDetectorKind).Any(i => i.Name == "North gate");
                    // The zone must be absent before Align, or the later wait would prove nothing.
                    Assert.False(zoneRead());

                    // Align: the background reads the objects of the connected controller.
                    ClickAndConfirm(page, "button_AlignObbevoObjects", "Align OBBEVO configuration");
                    Assert.True(PluginRun.WaitUntil(zoneRead));

                    // Save with an empty name: the item is saved and the controller restarted with the new settings.
                    string deviceLog = Path.GetFullPath(AppSettings.GARNOTRO_PATH_LOG);
                    // The log's length before the save is recorded, so only text written after it
                    // is searched.
                    long logLength = File.Exists(deviceLog) ? new FileInfo(deviceLog).Length : 0;
                    OnUi(page, () => { page.GarnoTro_Name = ""; page.GarnoTro_Port = 9001; return true; });
                    ClickAndConfirm(page, "button_Save", "GarnoTro Setup");
                    // The new init line, with port 9001 and an empty net name, shows the
                    // controller was restarted with the saved settings.
                    Assert.True(PluginRun.WaitUntil(() => File.Exists(deviceLog) && File.ReadAllText(deviceLog).Substring((int)logLength).Contains("GarnoTroInit(Port=9001, MyNetName=,")));
                    Item saved = Configuration.Instance.GetItemConfiguration(WelvaZaDefinition.WelvaZa_PluginId, WelvaZaDefinition.WelvaZa_GarnoTroKind, WelvaZaDefinition.WelvaZa_GarnoTroObjectId);
                    // Properties are stored as strings, so the port reads back as "9001".
                    Assert.Equal("", saved.Properties[GarnoTroItemClass._KEY_REG_GARNOTRO_NAME]);
                    Assert.Equal("9001", saved.Properties[GarnoTroItemClass._KEY_REG_GARNOTRO_PORT]);
                }
                finally
                {
                    page.Invoke(new Action(page.MessageClose));
                }
            }
        }

        [Fact]
        public void Page_WithoutEventServer_ShowsItDownWithButtonsDisabled()
        {
            // Without an event server the communications never connect, so there is no wait for
            // the controller here.
            using (PluginRun run = new PluginRun(eventServer: false))
            {
                run.Host.ShowAdmin();
                var page = (GarnoTroUserConotrol)run.Host.AdminPage;
                try
                {
                    // Asserted without waiting: the down state is already shown once the page is
                    // open.
                    Assert.Equal("WelvaZa Plug-in is down. Please Start Event Server", Status(page));
                    Assert.False(OnUi(page, () => page.Controls.Find("button_Save", true)[0].Enabled || page.Controls.Find("button_AlignObbevoObjects", true)[0].Enabled));
                    Assert.Equal("", Grid(page));
                }
                finally
                {
                    page.Invoke(new Action(page.MessageClose));
                }
            }
        }

        [Fact]
        public void SignalMapForm_ReadsBackEditedTableAndRestoresTemplate()
        {
            GarnoTroTemplate.LoadFromFile();
            var project = new Project();
            project.Init();
            var board = project.Boards.Single(b => b.PartNumber == 1);
            // The form is created on the test thread, so its controls are used directly, without
            // Invoke.
            using (var form = new SignalMapForm { project_Board = board })
            {
                form.Init();
                form.Show();
                var table = (DataGridView)form.Controls.Find("dgv_SignalMap", true)[0];
                Action<string> click = name => ((Button)form.Controls.Find(name, true)[0]).PerformClick();
                // A board with a template and a bare board both get this same row count.
                Assert.Equal(45, table.Rows.Count);

                // Row 0 holds alarm signal 1 and row 1 alarm signal 2, as the following asserts
                // show.
                table.Rows[0].Cells[1].Value = "Line alarm changed";
                table.Rows[1].Cells[1].Value = "";
                Template_BoardSignalMap read = form.ReadTable();
                Assert.Equal("Line alarm changed", read.Alarm.Signal1.Description);
                Assert.Equal("", read.Alarm.Signal2.Description);
                // Rows left untouched still read the template's descriptions.
                Assert.Equal("Box opened", read.Tamper.Signal1.Description);
                Assert.Equal("Sensor fault", read.Fault.Signal2.Description);

                // Save keeps only a map that differs from the template; default drops it and shows the template again.
                click("button_Save");
                Assert.Equal("Line alarm changed", board.SignalMap.GetLevel(SignalType.alarm, 1));
                click("button_Default");
                // Default drops the board's own map, and row 1 shows the template's alarm signal 2
                // again.
                Assert.Null(board.SignalMap);
                Assert.Equal("Line cut", table.Rows[1].Cells[1].Value);
                click("button_Save");
                // Saving what equals the template keeps no map.
                Assert.Null(board.SignalMap);
            }

            // A zone of another board, without a map of its own, shows the board's map; saved, the zone keeps what was shown.
            var zone = new Project_Zone(2, 7);
            zone.Refresh();
            using (var form = new SignalMapForm { project_Board = board, project_Zone = zone })
            {
                form.Init();
                form.Show();
                ((Button)form.Controls.Find("button_Save", true)[0]).PerformClick();
                // The zone keeps the board's template value for alarm signal 2, since the board
                // has no map of its own.
                Assert.Equal("Line cut", zone.GetSignalMapUsed().GetLevel(SignalType.alarm, 2));
            }

            // A board with neither a map nor a template shows an empty table, also after Default, and saves it.
            var bare = new Project_Board { PartNumber = 9, Name = "Unknown board" };
            using (var form = new SignalMapForm { project_Board = bare })
            {
                form.Init();
                form.Show();
                var table = (DataGridView)form.Controls.Find("dgv_SignalMap", true)[0];
                Assert.Equal(45, table.Rows.Count);
                ((Button)form.Controls.Find("button_Default", true)[0]).PerformClick();
                Assert.Equal(45, table.Rows.Count);
                ((Button)form.Controls.Find("button_Save", true)[0]).PerformClick();
                // Save leaves the bare board without a map of its own.
                Assert.Null(bare.SignalMap);
            }
        }
    }
}
