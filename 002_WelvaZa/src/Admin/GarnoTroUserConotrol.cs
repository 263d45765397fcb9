/*
 * An admin page that edits the client credentials kept in a configuration item and exchanges
 * requests and replies with a background component over VideoOS.Platform message communication.
 * Requests go out through SendToBackground_TransmitMessage on the command-line message id. Replies
 * come back on the feedback-line filter into OnReadCommunication, which updates the Save and Align
 * buttons, the status strip and the boards grid. On Load, the page reads or creates its item,
 * calls MessageOpen, then FillContent, which shows Loading and asks for the template project. The
 * communication object is static and shared by every instance, and the project lives in the static
 * VelreRia.GarnoTroProject.
 */
using VelreRia.DataModel.Project;
using VelreRia.Model.Project;
using WelvaZa.DataModel;
using WelvaZa.DataModel.Communication;
using WelvaZa.DataModel.MIPItems;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using UserControl = VideoOS.Platform.Admin.ItemNodeUserControl;
using VideoOS.Platform.Login;

namespace WelvaZa.Admin
{
    public partial class GarnoTroUserConotrol : UserControl
    {
        /// <summary>
        /// Index of the fourth grid column, the Signal Map button column. Both CellClick and
        /// CellPainting act only on cells in this column.
        /// </summary>
        private const int board_table_col_signalmap = 3;
        /// <summary>
        /// Null until Load runs. Load assigns it, FillContent reads the credentials from it, and
        /// SaveItem writes them back and persists it.
        /// </summary>
        internal GarnoTroItemClass _garnoTroItem;
        private const string ClassName = "GarnoTroPage";

        /// <summary>
        /// Raised by OnUserChange with this control as sender and empty event args. It is checked
        /// for null first, so having no subscribers is harmless.
        /// </summary>
        internal event EventHandler ConfigurationChangedByUser;


        private ImageList imageList_Status;
        private ImageList imageList_button;

        /// <summary>
        /// Token returned by RegisterCommunicationFilter. A non-null value means the feedback
        /// filter is registered; MessageOpen and MessageClose unregister it and then reset it to
        /// null.
        /// </summary>
        private object _objCommand_Background_Admin_Settings;
        /// <summary>
        /// Static, so every instance of the page shares it. MessageOpen must set it before any send
        /// method or click handler reads IsConnected.
        /// </summary>
        static VideoOS.Platform.Messaging.MessageCommunication _message_Background_Admin_Setting_CommunicationCommand;
        private ToolTip toolTip;

        /// <summary>
        /// Receives only feedback-line messages and dispatches on the runtime type of message.Data.
        /// A status reply refreshes the UI and requests the template. A template reply sets the
        /// template and project, rebuilds the grid and enables the buttons. A write reply replaces
        /// the project and rebuilds the grid. Any other payload is ignored, and the method always
        /// returns null.
        /// </summary>
        private object OnReadCommunication(VideoOS.Platform.Messaging.Message message, FQID dest, FQID source)
        {
            // With messaging disabled, even replies that have already arrived are dropped unread.
            if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION) return null;

            var dataResponse = message.Data;

            var obbevoGetStatus = dataResponse as Admin_Settings_Response_GetGarnoTroStatus;
            if (obbevoGetStatus != null)
            {
                UpdateServerInterface(obbevoGetStatus);
            }
            else
            {
                var obbevoTemplate = dataResponse as Admin_Setting_Response_LoadTemplateProject;
                if (obbevoTemplate != null)
                {
                    // Both statics must be set before UpdateUI_LoadBoards, because the grid is
                    // rebuilt from GarnoTroProject.GetProject().
                    VelreRia.GarnoTroTemplate.Template = obbevoTemplate.Template;
                    VelreRia.GarnoTroProject.project = obbevoTemplate.Project;
                    // The grid is rebuilt first. Then both buttons are enabled and the strip shows
                    // the status carried in the template reply.
                    UpdateUI_LoadBoards();
                    UpdateUI_Button_Save_Enable(true);
                    UpdateUI_Button_AlignOBBEVOConfiguration_Enable(true);
                    UpdateUI_SetGarnoTroStatusStrip(obbevoTemplate.GarnoTroStatus);
                }
                else
                {
                    var obbevoWriteProject = dataResponse as Admin_Settingr_Response_WriteProject;
                    if (obbevoWriteProject != null)
                    {
                        // Only the project and the grid change here. Button states and the status
                        // strip are left as they were.
                        VelreRia.GarnoTroProject.project = obbevoWriteProject.Project;
                        UpdateUI_LoadBoards();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads IsConnected on the shared communication object. A new connection triggers a status
        /// request, whose reply in turn triggers a template load. A lost connection disables both
        /// buttons and shows EventServerDown.
        /// </summary>
        private void OnCommunicationConnectionStateChangedEvent(object sender, System.EventArgs e)
        {
            if (_message_Background_Admin_Setting_CommunicationCommand.IsConnected)
            {
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, String.Format("[Backgrount-GarnoTroPage] Communication Status: Connected"));
                SendToBackground_Request_GetGarnoTroStatus();
            }
            else
            {
                UpdateServerInterface_EventServerDown();
                WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Low, String.Format("[Backgrount-GarnoTroPage] Communication Status: Disconnected"));
            }
        }

        /// <summary>
        /// Every request goes through this helper, wrapped in a Message with the command-line id
        /// and null destination and source. It returns silently when messaging is off or
        /// disconnected, and transmit errors are only logged, so callers are not told that a send
        /// failed.
        /// </summary>
        private static void SendToBackground_TransmitMessage(object request)
        {
            if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION) return;
            if (!_message_Background_Admin_Setting_CommunicationCommand.IsConnected) return;

            try
            {
                _message_Background_Admin_Setting_CommunicationCommand.TransmitMessage(new VideoOS.Platform.Messaging.Message(Admin_Settings_CommunicationChannelClass.MessageId_Admin_GarnoTro_CommandLine,
                                                                                             request), null, null, null);
            }
            catch (Exception ex)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, "TransmitMessage failed. " + ex);
            }
        }

        /// <summary>
        /// Unlike the helper, this checks the connection itself, so a disconnected page shows
        /// EventServerDown instead of silently dropping the request.
        /// </summary>
        private void SendToBackground_Request_GetGarnoTroStatus()
        {
            if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION) return;
            try
            {
                if (_message_Background_Admin_Setting_CommunicationCommand.IsConnected)
                {
                    var request = new Admin_Settings_Request_GetGarnoTroStatus(GetManagementClientUserLogged());
                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, "[WelvaZaAdmin] [" +
                        request.UserLogged.UserName + "] Send Command GetGarnoTroStatus()");
                    SendToBackground_TransmitMessage(request);
                }
                else
                {
                    UpdateServerInterface_EventServerDown();
                }

            }
            catch (Exception ex)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, "[WelvaZaAdmin] CMD_RequestStatus to Background Failed. " + ex);
            }
        }

        /// <summary>
        /// Follows the pattern shared by the request methods below. With messaging off it does
        /// nothing. When disconnected, or when building or sending the request throws, the page
        /// shows EventServerDown. The reply is handled by OnReadCommunication.
        /// </summary>
        private void SendToBackground_Request_LoadTemplateProject()
        {
            if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION) return;
            if (_message_Background_Admin_Setting_CommunicationCommand.IsConnected)
            {
                try
                {
                    var request = new Admin_Settings_Request_LoadTemplateProject(GetManagementClientUserLogged());
                    SendToBackground_TransmitMessage(request);

                }
                catch (Exception ex)
                {
                    UpdateServerInterface_EventServerDown();
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, "[WelvaZaAdmin] Request_LoadProject Failed. " + ex);
                }
            }
            else
            {
                UpdateServerInterface_EventServerDown();
            }
        }

        /// <summary>
        /// Sends the whole project. The matching write reply replaces the static project and
        /// redraws the grid.
        /// </summary>
        private void SendToBackground_Request_WriteProject(VelreRia.DataModel.Project.Project project)
        {
            if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION) return;
            if (_message_Background_Admin_Setting_CommunicationCommand.IsConnected)
            {
                try
                {
                    var request = new Admin_Setting_Request_WriteProject(GetManagementClientUserLogged(), project);
                    SendToBackground_TransmitMessage(request);

                }
                catch (Exception ex)
                {
                    UpdateServerInterface_EventServerDown();
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, "[WelvaZaAdmin] Request_WriteProject Failed. " + ex);
                }
            }
            else
            {
                UpdateServerInterface_EventServerDown();
            }
        }

        /// <summary>
        /// No reply type for this request is dispatched in OnReadCommunication. The page stays in
        /// the disabled Loading state set by button_Save_Click until a status or template reply
        /// re-enables it.
        /// </summary>
        private void SendToBackground_Request_SaveRestartGarnoTro()
        {
            if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION) return;
            if (_message_Background_Admin_Setting_CommunicationCommand.IsConnected)
            {
                try
                {
                    var request = new Admin_Setting_Request_SaveAndRestartGarnoTro(GetManagementClientUserLogged());
                    SendToBackground_TransmitMessage(request);
                }
                catch (Exception ex)
                {
                    UpdateServerInterface_EventServerDown();
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, "[WelvaZaAdmin] Admin_Setting_Request_SaveAndRestartGarnoTro Failed. " + ex);
                }
            }
            else
            {
                UpdateServerInterface_EventServerDown();
            }
        }

        /// <summary>
        /// OnReadCommunication dispatches no reply for this request. The confirmation text in the
        /// Align handler asks the user to refresh afterwards.
        /// </summary>
        private void SendToBackground_Request_GetObbevoFieldConfiguration()
        {
            if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION) return;
            if (_message_Background_Admin_Setting_CommunicationCommand.IsConnected)
            {
                try
                {

                    var request = new Admin_Setting_Request_GetObbevoFieldConfiguration(GetManagementClientUserLogged());
                    SendToBackground_TransmitMessage(request);
                }
                catch (Exception ex)
                {

                    UpdateServerInterface_EventServerDown();
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, "[WelvaZaAdmin] Request_GetObbevoFieldConfiguration Failed. " + ex);
                }
            }
            else
            {
                UpdateServerInterface_EventServerDown();
            }
        }

        /// <summary>
        /// Uses the first cached login entry's user name. If the cache is empty, FirstOrDefault
        /// returns null and reading UserName throws; the catch then returns a default
        /// UserLoggedClass.
        /// </summary>
        private UserLoggedClass GetManagementClientUserLogged()
        {
            try
            {
                string user = VideoOS.Platform.Login.LoginSettingsCache.LoginSettings.FirstOrDefault().UserName;

                return new UserLoggedClass(eUserType.ManagementClient, user);
            }
            catch (Exception)
            {
                return new UserLoggedClass();
            }
        }

        /// <summary>
        /// Starts messaging for the master site's server id, then fetches that connection into the
        /// shared static field and subscribes to its state changes. Any filter this instance
        /// registered earlier is removed first, so only one filter is left afterwards. Errors are
        /// logged at High level and are not rethrown.
        /// </summary>
        public void MessageOpen()
        {
            try
            {
                if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION) return;

                MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
                _message_Background_Admin_Setting_CommunicationCommand = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);
                _message_Background_Admin_Setting_CommunicationCommand.ConnectionStateChangedEvent += OnCommunicationConnectionStateChangedEvent;

                if (_objCommand_Background_Admin_Settings != null)
                {
                    _message_Background_Admin_Setting_CommunicationCommand.UnRegisterCommunicationFilter(_objCommand_Background_Admin_Settings);
                    _objCommand_Background_Admin_Settings = null;
                }

                // The filter passes only feedback-line ids to OnReadCommunication. Outgoing
                // requests use the separate command-line id.
                _objCommand_Background_Admin_Settings = _message_Background_Admin_Setting_CommunicationCommand.
                                                  RegisterCommunicationFilter(new MessageReceiver(OnReadCommunication),
                                                                               new VideoOS.Platform.Messaging.CommunicationIdFilter(Admin_Settings_CommunicationChannelClass.MessageId_Admin_GarnoTro_FeedbackLine));
            }
            catch (Exception ex)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.High, "[WelvaZaAdmin] MessageOpen Failed. " + ex);
            }
        }
        /// <summary>
        /// This only unregisters the feedback filter; the connection and the state-change handler
        /// stay in place until the page is disposed.
        /// </summary>
        public void MessageClose()
        {
            try
            {
                if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION) return;
                // Checking the token first makes repeated calls harmless. Clearing it afterwards
                // lets MessageOpen register again later.
                if (_objCommand_Background_Admin_Settings != null)
                {
                    _message_Background_Admin_Setting_CommunicationCommand.UnRegisterCommunicationFilter(_objCommand_Background_Admin_Settings);
                    _objCommand_Background_Admin_Settings = null;
                }
            }
            catch (Exception ex)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.High, "[WelvaZaAdmin] MessageClose Failed. " + ex);
            }
        }

        /// <summary>
        /// Only builds the controls. Loading the item and opening messaging wait for the Load
        /// event.
        /// </summary>
        public GarnoTroUserConotrol()
        {
            InitializeComponent();
        }

        /// <summary>
        /// These properties pass straight through to the controls with no conversion or validation.
        /// </summary>
        internal string GarnoTro_Name { get { return textBox_GarnoTro_Name.Text; } set { textBox_GarnoTro_Name.Text = value; } }
        internal string GarnoTro_Address { get { return textBox_GarnoTro_Address.Text; } set { textBox_GarnoTro_Address.Text = value; } }


        internal string GarnoTro_Password { get { return textBox_GarnoTro_Password.Text; } set { textBox_GarnoTro_Password.Text = value; } }
        /// <summary>
        /// Decimal because NumericUpDown.Value is decimal. Setting a value outside 0..65535 (the
        /// designer maximum and the default minimum) throws ArgumentOutOfRangeException.
        /// </summary>
        internal decimal GarnoTro_Port { get { return numericUpDown_GarnoTro_Port.Value; } set { numericUpDown_GarnoTro_Port.Value = value; } }

        internal void OnUserChange(object sender, EventArgs e)
        {
            if (ConfigurationChangedByUser != null)
                ConfigurationChangedByUser(this, new EventArgs());
        }

        /// <summary>
        /// The order matters. The fields are filled, then the buttons are disabled with Loading
        /// shown, and only then is the template requested, whose reply re-enables the buttons. If
        /// any step throws, for example when _garnoTroItem is still null, the remaining steps are
        /// skipped and the exception is only logged.
        /// </summary>
        internal void FillContent()
        {
            try
            {
                // Computed from this machine's DNS entry and shown read-only. SaveItem never
                // stores it.
                GarnoTro_Address = GetLocalIPAddress();
                GarnoTro_Name = _garnoTroItem.Item_GarnoTroName;
                GarnoTro_Password = _garnoTroItem.Item_GarnoTroPassword;
                GarnoTro_Port = _garnoTroItem.Item_GarnoTroPort;
                UpdateServerInterface_Disabled();
                SendToBackground_Request_LoadTemplateProject();
            }
            catch (Exception ex)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, "[ObbevoNetUserControl] FillContent. Exception=" + ex);
            }
        }

        /// <summary>
        /// The address is not saved. The port control is capped at 65535, so Convert.ToUInt16
        /// always fits; for example, 9000 becomes 9000. VMS_SaveItem then persists the item.
        /// </summary>
        internal void SaveItem()
        {
            _garnoTroItem.Item_GarnoTroName = textBox_GarnoTro_Name.Text;
            _garnoTroItem.Item_GarnoTroPassword = textBox_GarnoTro_Password.Text;
            _garnoTroItem.Item_GarnoTroPort = Convert.ToUInt16(numericUpDown_GarnoTro_Port.Value);

            _garnoTroItem.VMS_SaveItem();
        }

        /// <summary>
        /// Clears name, password and port (0 is within the control's range), then unregisters the
        /// feedback filter. The address box is left as it is.
        /// </summary>
        internal void ClearContent()
        {
            textBox_GarnoTro_Name.Text = "";
            textBox_GarnoTro_Password.Text = "";
            numericUpDown_GarnoTro_Port.Value = 0;

            MessageClose();
        }

        private void textBox_GarnoTro_Name_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_GarnoTro_Password_TextChanged(object sender, EventArgs e)
        {
        }

        private void numericUpDown_GarnoTro_Port_ValueChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Nothing happens unless the user answers Yes. When disconnected, the credentials are not
        /// saved at all and EventServerDown is shown. When connected, the item is saved, a restart
        /// is requested, and the buttons are disabled with Loading until a reply arrives.
        /// </summary>
        private void button_Save_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("Are you sure you want set these parameters to initializa GarnoTro communication?",
                                        "GarnoTro Setup",
                                        MessageBoxButtons.YesNo);

            if (result == DialogResult.Yes)
            {
                if (_message_Background_Admin_Setting_CommunicationCommand.IsConnected)
                {
                    SaveItem();
                    SendToBackground_Request_SaveRestartGarnoTro();
                    UpdateServerInterface_Disabled();
                }
                else
                {
                    UpdateServerInterface_EventServerDown();
                }
            }
        }

        /// <summary>
        /// After Yes, a connected page sends the field-configuration request and leaves the buttons
        /// and status as they were. A disconnected page shows EventServerDown.
        /// </summary>
        private void button_AlignObbevoObjects_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("Are you sure you want to align all zones and sectors saved in Milsetone with the OBBEVO servers configuration? " + Environment.NewLine + Environment.NewLine +
                "This operation align the configuration for all server currently connected with OBBEVO system, the servers currently not connected are not aligned. " + Environment.NewLine + Environment.NewLine +
                "Perform this operation when you change the OBBEVO configuration to align the new configuration in Milestone. " + Environment.NewLine + Environment.NewLine +
                "NOTE: To see the result of the operation wait some seconds and then refresh the Milestone memory (via 'refresh' button or via 'F5')",
                "Align OBBEVO configuration",
                                        MessageBoxButtons.YesNo);

            if (result == DialogResult.Yes)
            {
                if (_message_Background_Admin_Setting_CommunicationCommand.IsConnected)
                {
                    SendToBackground_Request_GetObbevoFieldConfiguration();
                }
                else
                {
                    UpdateServerInterface_EventServerDown();
                }
            }
        }


        /// <summary>
        /// Looks up the item by plugin id, kind and object id. When none exists, the wrapper is
        /// built around null, then Create and VMS_Register are called. MessageOpen runs before
        /// FillContent because the template request needs the shared communication object, and its
        /// reply needs the feedback filter already registered.
        /// </summary>
        private void GarnoTroUserConotrol_Load(object sender, EventArgs e)
        {
            var item = Configuration.Instance.GetItemConfiguration(WelvaZaDefinition.WelvaZa_PluginId, WelvaZaDefinition.WelvaZa_GarnoTroKind, WelvaZaDefinition.WelvaZa_GarnoTroObjectId);
            _garnoTroItem = new GarnoTroItemClass(item);
            if (item == null)
            {
                _garnoTroItem.Create();
                _garnoTroItem.VMS_Register();
            }

            MessageOpen();
            FillContent();
        }

        /// <summary>
        /// Only logs. Messaging stays open when focus leaves the page.
        /// </summary>
        private void GarnoTroUserConotrol_Leave(object sender, EventArgs e)
        {
            WelvaZaDefinition.Log(LogType.Debug, LogginLevel.Low, String.Format("[WelvaZaAdmin] close GarnoTro section "));
        }

        /// <summary>
        /// Background unreachable: both buttons are disabled and the strip shows EventServerDown.
        /// </summary>
        private void UpdateServerInterface_EventServerDown()
        {
            UpdateUI_Button_Save_Enable(false);
            UpdateUI_Button_AlignOBBEVOConfiguration_Enable(false);
            UpdateUI_SetGarnoTroStatusStrip(eGarnoTroStatus.EventServerDown);
        }

        /// <summary>
        /// Waiting for a reply: both buttons are disabled and the strip shows Loading.
        /// </summary>
        private void UpdateServerInterface_Disabled()
        {
            UpdateUI_Button_Save_Enable(false);
            UpdateUI_Button_AlignOBBEVOConfiguration_Enable(false);
            UpdateUI_SetGarnoTroStatusStrip(eGarnoTroStatus.Loading);
        }

        /// <summary>
        /// Enables the buttons and shows the reported status, then requests the template. So every
        /// status reply also reloads the boards grid.
        /// </summary>
        private void UpdateServerInterface(Admin_Settings_Response_GetGarnoTroStatus response)
        {
            UpdateUI_Button_Save_Enable(true);
            UpdateUI_Button_AlignOBBEVOConfiguration_Enable(true);
            UpdateUI_SetGarnoTroStatusStrip(response.GarnoTroStatus);
            SendToBackground_Request_LoadTemplateProject();
        }


        /// <summary>
        /// Returns the first IPv4 address in the host's DNS entry and skips IPv6 entries. With none
        /// found, it returns a message string, which then appears in the address box in place of an
        /// address.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            var host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            return "No network adapters with an IPv4 address in the system!";
        }

        /// <summary>
        /// Shows Loading at once but leaves the buttons enabled. The status reply then replaces the
        /// text.
        /// </summary>
        private void dropDownButton_Server_CMD_RequestStatus_Click(object sender, EventArgs e)
        {
            UpdateUI_SetGarnoTroStatusStrip(eGarnoTroStatus.Loading);
            SendToBackground_Request_GetGarnoTroStatus();
        }
        /// <summary>
        /// Header clicks (RowIndex -1) and other columns are ignored. The (int) cast needs the
        /// part-number cell to hold a boxed int; any other boxed type throws InvalidCastException.
        /// </summary>
        private void dataGridView_Boards_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == board_table_col_signalmap && e.RowIndex > -1)
            {
                int row = e.RowIndex;
                int partNumber = (int)dgv_Boards.Rows[row].Cells[0].Value;

                // Takes the first project board with a matching part number. When none matches, a
                // new board is built through TemplateNotExist(partNumber).
                Project_Board pb = VelreRia.GarnoTroProject.GetProject().Boards.Where(x => x.PartNumber == partNumber).FirstOrDefault();
                if (pb == null)
                {
                    pb = new Project_Board();
                    pb.TemplateNotExist(partNumber);
                }
                SignalMapForm sf = new SignalMapForm() { project_Board = pb };
                sf.Init();
                var result = sf.ShowDialog();
                DialogResult dialogResult = (result == DialogResult.OK) ? DialogResult.OK : DialogResult.Cancel;

                // Only OK sends anything. The project is read again from GarnoTroProject and sent
                // whole, and the grid refreshes when the write reply arrives.
                if (dialogResult == DialogResult.OK)
                {
                    var project = VelreRia.GarnoTroProject.GetProject();
                    SendToBackground_Request_WriteProject(project);
                }
            }
        }

        /// <summary>
        /// Paints the cell normally, then draws a 16x16 icon 15 pixels in from the left and 2
        /// pixels down. Setting Handled stops the default painting from drawing over the icon.
        /// </summary>
        private void dataGridView_Boards_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex == board_table_col_signalmap && e.RowIndex > -1)
            {
                Image gridImage = WelvaZa.Properties.Resources.Config16;

                e.Paint(e.CellBounds, DataGridViewPaintParts.All);
                e.Graphics.DrawImage(gridImage, e.CellBounds.Left + 15, e.CellBounds.Top + 2, 16, 16);
                e.Handled = true;
            }
        }



        /// <summary>
        /// When called off the UI thread, it re-enters itself through Invoke, which blocks until
        /// the UI thread has run it. Any exception is logged, and the button keeps its previous
        /// state.
        /// </summary>
        private void UpdateUI_Button_AlignOBBEVOConfiguration_Enable(bool isEnabled)
        {
            try
            {
                if (button_AlignObbevoObjects.InvokeRequired)
                {
                    Delegate_button_AlignOBBEVOConfiguration_Enabled d = new Delegate_button_AlignOBBEVOConfiguration_Enabled(UpdateUI_Button_AlignOBBEVOConfiguration_Enable);
                    button_AlignObbevoObjects.Invoke(d, new object[] { isEnabled });
                    return;
                }
                button_AlignObbevoObjects.Enabled = isEnabled;
            }
            catch (Exception ex)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, "[WelvaZaAdmin] Button_Save_Enable. Exception=" + ex);
            }
        }
        /// <summary>
        /// Uses the same Invoke pattern as the Align button method, here for the Save button.
        /// </summary>
        private void UpdateUI_Button_Save_Enable(bool isEnabled)
        {
            try
            {
                if (button_Save.InvokeRequired)
                {
                    Delegate_button_Save_Enabled d = new Delegate_button_Save_Enabled(UpdateUI_Button_Save_Enable);
                    button_Save.Invoke(d, new object[] { isEnabled });
                    return;
                }
                button_Save.Enabled = isEnabled;
            }
            catch (Exception ex)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, "[WelvaZaAdmin] Button_Save_Enable. Exception=" + ex);
            }
        }
        /// <summary>
        /// These delegate signatures match the UpdateUI methods, so each of those methods can
        /// re-enter itself through Invoke.
        /// </summary>
        private delegate void Delegate_button_AlignOBBEVOConfiguration_Enabled(bool isEnabled);
        private delegate void Delegate_button_Save_Enabled(bool isEnabled);
        /// <summary>
        /// Public and thread-safe through Invoke. Only the text label changes; the icon label stays
        /// hidden as the designer set it. An enum value without a case shows "Generic error".
        /// </summary>
        public void UpdateUI_SetGarnoTroStatusStrip(eGarnoTroStatus garnoTroStatus)
        {
            try
            {
                if (statusStripGarnoTro.InvokeRequired)
                {
                    Delegate_SetGarnoTroStatusStrip d = new Delegate_SetGarnoTroStatusStrip(UpdateUI_SetGarnoTroStatusStrip);
                    statusStripGarnoTro.Invoke(d, new object[] { garnoTroStatus });
                    return;
                }

                string status;
                switch (garnoTroStatus)
                {
                    case eGarnoTroStatus.EventServerDown:
                        status = "WelvaZa Plug-in is down. Please Start Event Server";
                        break;
                    case eGarnoTroStatus.Loading:
                        status = "Loading...";
                        break;
                    case eGarnoTroStatus.NoServersConfigured:
                        status = "No Servers configured";
                        break;
                    case eGarnoTroStatus.Connected:
                        status = "Initialization completed";
                        break;
                    case eGarnoTroStatus.ConnectionFailed:
                        status = "Initialization failed";
                        break;
                    case eGarnoTroStatus.Disconnected:
                        status = "Disconnected";
                        break;
                    case eGarnoTroStatus.NotLicensed:
                        status = "Disconnected - OBBEVO license is not installed";
                        break;
                    default:
                        status = "Generic error";
                        break;
                }

                this.toolStrip_GarnoTroStatusInfo.Text = status;
                this.toolStrip_GarnoTroStatusInfo.Visible = true;
            }
            catch (Exception ex)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.High, "[WelvaZaAdmin] Set GARNOTRO status failed. Exception=" + ex);
            }
        }
        private delegate void Delegate_SetGarnoTroStatusStrip(eGarnoTroStatus garnoTroStatus);

        //*************************************************************************
        // DataGridView
        //*************************************************************************
        private void UpdateUI_LoadBoards()
        {
            // Replies can arrive off the UI thread, so the rebuild is moved onto the UI thread
            // through Invoke.
            if (dgv_Boards.InvokeRequired)
            {
                Delegate_UpdateUI_LoadBoards d = new Delegate_UpdateUI_LoadBoards(UpdateUI_LoadBoards);
                dgv_Boards.Invoke(d, new object[] { });
                return;
            }

            // Rebuilds the grid from the current static project, one row per board. With no
            // boards, the grid is left empty.
            dgv_Boards.Rows.Clear();

            foreach (var pb in VelreRia.GarnoTroProject.GetProject().Boards)
            {
                var partnumber = pb.PartNumber;
                var name = pb.Name;
                // A board counts as customized exactly when its SignalMap is non-null.
                bool customized = true;
                if (pb.SignalMap == null)
                {
                    customized = false;
                }

                // Three values fill the first three columns. The Signal Map button cell gets no
                // value, and CellPainting draws its icon.
                dgv_Boards.Rows.Add(new object[] { partnumber, name, customized });
            }
        }
        private delegate void Delegate_UpdateUI_LoadBoards();
    }
}
