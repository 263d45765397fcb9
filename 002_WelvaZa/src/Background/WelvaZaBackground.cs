/*
 * Runs as a service-side background plugin that keeps a GarnoTro library connection and its
 * configured servers in step with VMS items, and answers requests arriving on a client channel and
 * two administration channels. Filter callbacks push each request object into a static queue, and
 * a command thread works through that queue one item at a time. A main thread initializes the
 * library, adds and polls servers, reads zones and sectors on request, and turns drained signals
 * into zone and cabinet status. Both threads share systemItem, VELRERIALIB and several flag
 * fields, and config-changed receivers only raise flags. Init starts everything, and Close stops
 * the main thread before the command thread.
 */
using VelreRia;
using WelvaZa.DataModel;
using WelvaZa.DataModel.Communication;
using WelvaZa.DataModel.Communication.BackAdmin;
using WelvaZa.DataModel.MIPItems;
using LicenseManagerLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Messaging;

namespace WelvaZa.Background
{
    /// <summary>
    /// State is split between static and instance members. Request senders, the command queue and
    /// the view timer are static, so the command thread and the timer callback can reach them
    /// without an instance. The threads, their stop events and the config-changed flags belong to
    /// the instance.
    /// </summary>
    public class WelvaZaBackground : BackgroundPlugin
    {
        /// <summary>
        /// Holds the GarnoTro item, the servers with their zones, sectors and cabinets, the license
        /// state and the current client view. The main thread, the command thread and the timer
        /// callback all read and change it, and no lock in this class guards it.
        /// </summary>
        public static SystemItemClass systemItem = new SystemItemClass();


        /// <summary>
        /// Identity returned by the Id property; the platform tells plugins apart by this value, so
        /// it has to stay the same from one start to the next.
        /// </summary>
        private Guid _WelvaZa_BackgroundPluginId = new Guid("4D6259E6-C047-4313-A8AB-563CDFC12235");

        // Main thread
        private Thread _thread;
        /// <summary>
        /// Lets Close and ThreadManager wake the main thread out of its 10 s and 30 s retry waits.
        /// Thread.Sleep calls in Run do not observe it, so a stop can still wait out one such
        /// sleep.
        /// </summary>
        private AutoResetEvent _stopEvent = new AutoResetEvent(false);
        /// <summary>
        /// Checked by both loops in Run: setting it ends the startup wait within about a second and
        /// the main loop at the top of its next iteration.
        /// </summary>
        private bool _THREAD_MAIN_STOP = false;
        /// <summary>
        /// Set from the command thread through RestartGARNOTROConnection. The main loop clears it
        /// on every iteration that gets that far but acts on it only after the first full pass, so
        /// a request made before then is dropped.
        /// </summary>
        private bool _THREAD_MAIN_REINIT_REQUEST = false;
        /// <summary>
        /// Set by the command thread after it marks a server for cleaning. One flag serves any
        /// number of marked servers, because the main loop then scans every server and cleans each
        /// one whose clean mark is set.
        /// </summary>
        private bool _THREAD_MAIN_REQUEST_CLEAN_SERVER = false;


        // Event thread
        private Thread _threadCMD;
        private AutoResetEvent _stopEventCMD = new AutoResetEvent(false);
        /// <summary>
        /// Loop condition of CommandElaboration. It is tested between 100 ms passes, so the command
        /// thread stops after the command currently being handled.
        /// </summary>
        private bool _THREAD_CMD_STOP = false;

        // Command queue
        private static List<object> _cmds = new List<object>();

        // Timer
        private static System.Timers.Timer _timerViewDiagnostic;

        // To stress operation
        private object _event_TEST = null;
        /// <summary>
        /// Handles returned by RegisterReceiver; Close passes each one back to UnRegisterReceiver.
        /// </summary>
        private object _event_GarnoTro_ConfigChangedEvent = null;
        private object _event_Server_ConfigChangedEvent = null;
        private object _event_Zone_ConfigChangedEvent = null;
        private object _event_Sector_ConfigChangedEvent = null;
        private object _event_Cabinet_ConfigChangedEvent = null;


        /// <summary>
        /// Raised on platform threads by the config-changed receivers and consumed by Run. At
        /// startup Run waits until all five are set. After that, each flag that is true triggers
        /// its matching refresh and is cleared.
        /// </summary>
        private bool _isReceived_GarnoTro_ConfigChangedEvent = false;
        private bool _isReceived_Server_ConfigChangedEvent = false;
        private bool _isReceived_Zone_ConfigChangedEvent = false;
        private bool _isReceived_Sector_ConfigChangedEvent = false;
        private bool _isReceived_Cabinet_ConfigChangedEvent = false;


        /// <summary>
        /// Single library instance used by both threads: the main thread for connection, polling
        /// and signals, the command thread for zone, sector and cabinet commands. It is null until
        /// Run passes the startup wait and the startup-mode check.
        /// </summary>
        public static VelreRia.VelreRia VELRERIALIB = null;
        /// <summary>
        /// Starting value for _check_garnoTro_resultSIG, chosen so that the first non-OK result
        /// from _GarnoTroHaveSignals differs from it and gets logged.
        /// </summary>
        public const int _GARNOTRO_RESULT_SIG_UNKNOWN = 99999;
        /// <summary>
        /// Last result seen from _GarnoTroHaveSignals. A non-OK result is logged only when it
        /// differs from this value, so a repeated result is logged once until an OK result resets
        /// it.
        /// </summary>
        public uint _check_garnoTro_resultSIG = _GARNOTRO_RESULT_SIG_UNKNOWN;
        /// <summary>
        /// Number of main-loop passes between license checks. With 60, the counter climbs from 0 to
        /// 61 after a check, so the license is re-read on every 62nd pass.
        /// </summary>
        public static int MaxIterationForCheckingWelvaZaLicensed = 60;
        public int CounterCheckingWelvaZaLicensed = 0;
        /// <summary>
        /// 60 + 1 = 61, which exceeds the limit, so assigning this value makes the next license
        /// test in Run fire at once.
        /// </summary>
        public static int FORCE_CHCK_LICENSE = MaxIterationForCheckingWelvaZaLicensed + 1; // It will be ensure that the OBBEVO license controll will be processed almost one time for init.

        // Log
        public static readonly string _PATH_LOG;


        public enum ThreadState
        {
            garnoTro_init,
            server_init,
            all_init,
            not_init,
        }

        // MessageUsers
        //--------------
        private object _objCommand_Background_Client = null;
        /// <summary>
        /// All three MessageCommunication fields come from MessageCommunicationManager.Get with the
        /// same master-site server id. Each one keeps its own filter handle and connection-state
        /// handler.
        /// </summary>
        private static MessageCommunication Background_Client_messageCommunication = null;

        private object _objCommand_Background_Admin_Settings = null;
        public static MessageCommunication Background_AdminSettings_messageCommunication = null;

        private object _objCommand_Background_Admin_Server = null;
        public static MessageCommunication _messageCommunication_Background_AdminServer = null;

        /// <summary>
        /// Pause in ms after each server that is added and at the end of every main-loop pass,
        /// which sets a lower bound on the cycle time.
        /// </summary>
        public static readonly int _LAG_TIME_CMD_SMALL_MS = 50;

        //------------------------//
        // SERVER STATE MANAGMENT //
        //------------------------//

        // Feedback from Administration client
        //------------------------------------
        private object Background_Client_OnReadCommunication(VideoOS.Platform.Messaging.Message message, FQID dest, FQID source)
        {
            // Only queues the payload and returns null. The reply is sent later from the command
            // thread, so the platform callback is not held up by library work.
            AddGenericCommand(message.Data);
            return null;
        }

        private void Background_Client_ConnectionStateChangedEvent(object sender, EventArgs e)
        {
            // A WhoAreOnline broadcast is only sent once the channel is connected, so state
            // changes toward disconnected are ignored.
            if (!Background_Client_messageCommunication.IsConnected)
                return;

            try
            {
                // Broadcast with no destination or sender. A failure is logged rather than
                // rethrown because this runs inside a platform event.
                Background_Client_messageCommunication.TransmitMessage(new VideoOS.Platform.Messaging.Message(MessageCommunication.WhoAreOnlineRequest), null, null, null);
            }
            catch (Exception ex)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("ConnectionStateChangedEvent with SmartClient [Client] failed. {0}", ex.Message));
            }
        }

        // Feedback from smart client
        //---------------------------
        private static void SendToClient_TransmitMessage(Object response)
        {
            // TransmitMessageAndWaitForResult is not used because it blocks the thread if there isn't a message waiting

            if (!Background_Client_messageCommunication.IsConnected)
                return;
            try
            {
                // Replies use the feedback message id, while requests arrive under the
                // command-line id registered in Init. An exception is only logged, so a failed
                // send is not retried.
                Background_Client_messageCommunication.TransmitMessage(new VideoOS.Platform.Messaging.Message(Client_CommunicationChannelClass.MessageId_Client_FeedbackLine, response), null, null, null);
            }
            catch (Exception e)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, string.Format("TransmitMessage failed." + e.Message));
            }
        }

        /// <summary>
        /// Reports the view already in force without changing it. The diagnostic and security-level
        /// views each get their own response, wrapping a fresh request that carries the caller's
        /// user. Any other view, such as unknown, is only logged as an error.
        /// </summary>
        private static void SendToClient_Response_CurrentViewMode(Client_Request_CurrentViewMode request)
        {
            // With messaging disabled no reply is sent, and the view timer is never created
            // either.
            if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION)
                return;

            SystemItemClass.SystemViewEnum currentView = systemItem.SystemView;
            switch (currentView)
            {
                case SystemItemClass.SystemViewEnum.diagnostic:
                    // Normal state
                    SendToClient_TransmitMessage(new Client_Response_ViewDiagnostic(new Client_Request_ViewDiagnostic(request.UserLogged)));
                    break;
                case SystemItemClass.SystemViewEnum.secLevel:
                    // Alert state
                    SendToClient_TransmitMessage(new Client_Response_ViewSecLevel(new Client_Request_ViewSecLevel(request.UserLogged)));
                    break;
                default:
                    // Not valid state
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.High, string.Format("Response_CurrentViewMode - Invalit state {0}", systemItem.SystemView.ToString()));
                    break;
            }
        }

        /// <summary>
        /// Switches the shared view to diagnostic and confirms it to the client, but only while the
        /// channel is connected and the view is not unknown. The command thread, SetView and the
        /// timer callback all come through here, so they share these checks.
        /// </summary>
        private static void SendToClient_Response_ViewDiagnostic(Client_Request_ViewDiagnostic request)
        {
            if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION)
                return;

            if (Background_Client_messageCommunication.IsConnected)
                {
                    if (systemItem.SystemView != SystemItemClass.SystemViewEnum.unknown)
                    {
                        systemItem.SetViewMode_To_Diagnostic();
                        WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, request.UserLogged.ToString() + " requests ViewDiagnostic ");
                        SendToClient_TransmitMessage(new Client_Response_ViewDiagnostic(request));
                }
            }
        }

        /// <summary>
        /// Moves to the security-level view and starts a fresh revert countdown; a repeat request
        /// while already in that view only restarts the countdown. Example: with an interval worth
        /// 60 s, a second request 50 s after the first moves the revert to 110 s after the first.
        /// </summary>
        private static void SendToClient_Response_ViewSecLevel(Client_Request_ViewSecLevel request)
        {
            if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION)
                return;

            if (Background_Client_messageCommunication.IsConnected)
            {
                if (systemItem.SystemView != SystemItemClass.SystemViewEnum.secLevel)
                {
                    systemItem.SetViewMode_To_SecLevel();
                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,  request.UserLogged.ToString() + " requests ViewSecLevel");
                    SendToClient_TransmitMessage(new Client_Response_ViewSecLevel(request));
                    // Stop comes before Start so that any countdown left from an earlier period is
                    // cleared and the full interval applies.
                    TimerViewDiagnostic_Stop();
                    TimerViewDiagnostic_Start();                }
                else if (systemItem.SystemView == SystemItemClass.SystemViewEnum.secLevel)
                {
                    // When the event state do not change, requests to remain in the ViewSecLevel
                    TimerViewDiagnostic_Reset();
                }
            }
        }

        // Feedback from Administration client (Project settings)
        //--------------------------------------------------------
        private object Background_AdminSettings_OnReadCommunication(VideoOS.Platform.Messaging.Message message, FQID dest, FQID source)
        {
            // Same queue-only handling as the client filter; the command thread tells the requests
            // apart by their runtime type.
            AddGenericCommand(message.Data);
            return null;
        }

        private void Background_AdminSettings_ConnectionStateChangedEvent(object sender, EventArgs e)
        {
            if (!Background_AdminSettings_messageCommunication.IsConnected)
                return;

            try
            {
                Background_AdminSettings_messageCommunication.TransmitMessage(new VideoOS.Platform.Messaging.Message(MessageCommunication.WhoAreOnlineRequest), null, null, null);
            }
            catch (Exception ex)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("ConnectionStateChangedEvent with ManagmenetClient [Admin.GarnoTro] failed. {0}", ex));
            }
        }
        // Feedback OBBEVO Parameter
        //-------------------------

        private static void SendToAdminSettings_TransmitMessage(Object response)
        {
            // TransmitMessageAndWaitForResult is not used because it blocks the thread if there isn't a message waiting
            try
            {
                // Unlike the client sender, this one does not test IsConnected itself; each caller
                // checks the connection before it builds its response.
                Background_AdminSettings_messageCommunication.TransmitMessage(new VideoOS.Platform.Messaging.Message(Admin_Settings_CommunicationChannelClass.MessageId_Admin_GarnoTro_FeedbackLine, response), null, null, null);
            }
            catch (Exception e)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, string.Format("TransmitMessage failed." + e.Message));
            }
        }
        /// <summary>
        /// Logs the requesting user, then wraps the given GarnoTro item in a status response.
        /// Nothing is sent while the settings channel is down.
        /// </summary>
        public static void SendToAdminSettings_Response_GetGarnoTroStatus(Admin_Settings_Request_GetGarnoTroStatus request, GarnoTroItemClass garnoTroItem)
        {
            if (!Background_AdminSettings_messageCommunication.IsConnected)
                return;

            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,request.UserLogged.ToString() + " requests GetGarnoTroStatus()");
            Admin_Settings_Response_GetGarnoTroStatus response = new Admin_Settings_Response_GetGarnoTroStatus(request, garnoTroItem);
            SendToAdminSettings_TransmitMessage(response);
        }

        public static void SendToAdminSettings_Response_LoadTemplateProject(Admin_Settings_Request_LoadTemplateProject request, eGarnoTroStatus eGarnoTro)
        {
            if (Background_AdminSettings_messageCommunication.IsConnected)
            {
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,request.UserLogged.ToString() + " requests Response_LoadBoard()");
                // Read Template and Project from GarnoTro
                VelreRia.DataModel.Template.Template template = VelreRia.GarnoTroTemplate.Template;
                VelreRia.DataModel.Project.Project project = VelreRia.GarnoTroProject.project;
                Admin_Setting_Response_LoadTemplateProject response = new Admin_Setting_Response_LoadTemplateProject(request, template, project, eGarnoTro);
                SendToAdminSettings_TransmitMessage(response);
            }
        }

        public static void SendToAdminSettings_Response_WriteProject(Admin_Setting_Request_WriteProject request)
        {
            if (Background_AdminSettings_messageCommunication.IsConnected)
            {
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,request.UserLogged.ToString() + " requests Response_WriteBoard()");
                // The project is stored in memory, written to file and loaded back. The response
                // therefore carries the project as re-read from the file, not the object the
                // client sent.
                VelreRia.GarnoTroProject.project = request.Project;
                VelreRia.GarnoTroProject.WriteProject_ToFile(request.Project);
                VelreRia.GarnoTroProject.LoadFromFile();
                VelreRia.DataModel.Project.Project project = VelreRia.GarnoTroProject.project;

                Admin_Settingr_Response_WriteProject response = new Admin_Settingr_Response_WriteProject(request, project);
                SendToAdminSettings_TransmitMessage(response);
            }
        }

        // Feedback from Administration client (Project Server)
        //------------------------------------------------------
        private object Background_AdminServer_OnReadCommunication(VideoOS.Platform.Messaging.Message message, FQID dest, FQID source)
        {
            AddGenericCommand(message.Data);
            return null;
        }

        private void Background_AdminServer_ConnectionStateChangedEvent(object sender, EventArgs e)
        {
            if (!_messageCommunication_Background_AdminServer.IsConnected)
                return;
            try
            {
                _messageCommunication_Background_AdminServer.TransmitMessage(new VideoOS.Platform.Messaging.Message(MessageCommunication.WhoAreOnlineRequest), null, null, null);
            }
            catch (Exception ex)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, string.Format("ConnectionStateChangedEvent with ManagmenetCLient [Admin] failed. {0}", ex));
            }
        }

        // Feedback OBBEVO Server
        //--------------------
        private static void SendToAdminServer_TransmitMessage(Object response)
        {
            // TransmitMessageAndWaitForResult is not used because it blocks the thread if there isn't a message waiting

            try
            {
                _messageCommunication_Background_AdminServer.TransmitMessage(new VideoOS.Platform.Messaging.Message(Admin_Server_CommunicationChannelClass.MessageId_Admin_FeedbackLine, response), null, null, null);
            }
            catch (Exception e)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, string.Format("TransmitMessage failed." + e.Message));
            }
        }

        /// <summary>
        /// Logs the requesting user and the server name, then replies with that server's status; it
        /// returns without sending when the admin server channel is down.
        /// </summary>
        public static void SendToAdminServer_Response_GetServerStatus(Admin_Server_Request_GetServerStatus request, ServerItemClass serverItem)
        {
            if (!_messageCommunication_Background_AdminServer.IsConnected)
                return;

            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,request.UserLogged.ToString() + " requests GetServerStatus() for Server[" + serverItem.Item_Server_Name + "] ");
            Admin_Server_Response_GetServerStatus response = new Admin_Server_Response_GetServerStatus(request, serverItem);
            SendToAdminServer_TransmitMessage(response);
        }

        public static void SendToAdminServer_Response_LoadProject(Admin_Server_Request_LoadProject request, ServerItemClass serverItem)
        {
            if (_messageCommunication_Background_AdminServer.IsConnected)
            {
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,request.UserLogged.ToString() + " requests Response_LoadProject()");
                VelreRia.DataModel.Project.Project project = VelreRia.GarnoTroProject.project;

                // Along with the shared project, the reply carries this server's state and state
                // detail as they stand when the command is handled.
                Admin_Server_Response_LoadProject response = new Admin_Server_Response_LoadProject(request, project, serverItem.ItemTemp_Server_State, serverItem.ItemTemp_Server_StateDetail);
                SendToAdminServer_TransmitMessage(response);
            }
        }

        public static void SendToAdminServer_Response_WriteProject(Admin_Server_Request_WriteProject request)
        {
            if (_messageCommunication_Background_AdminServer.IsConnected)
            {
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,request.UserLogged.ToString() + " requests Response_WriteProject()");
                // Same write-then-reload order as the settings variant, applied to the project
                // taken from the server request.
                VelreRia.GarnoTroProject.project = request.Project;
                VelreRia.GarnoTroProject.WriteProject_ToFile(VelreRia.GarnoTroProject.project);
                VelreRia.GarnoTroProject.LoadFromFile();
                VelreRia.DataModel.Project.Project project = VelreRia.GarnoTroProject.project;

                Admin_Server_Response_WriteProject response = new Admin_Server_Response_WriteProject(request, project);
                SendToAdminServer_TransmitMessage(response);
            }
        }

        // Timer
        //------

        private static void TimerViewDiagnostic_Init()
        {
            // When messaging is disabled the timer stays null, which is why every other timer
            // method returns early on the same setting.
            if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION)
                return;

            // Create a timer with the configured interval
            _timerViewDiagnostic = new System.Timers.Timer(AppSettings.VIEW_DIAGNOSTIC_INTERVAL);
            // Hook up the Elapsed event for the timer. 
            _timerViewDiagnostic.Elapsed += OnTimedEvent;
            // One-shot timer: after Elapsed fires it stays stopped until Start is called again, so
            // the view reverts once per security-level period.
            _timerViewDiagnostic.AutoReset = false;
            // Created stopped; the first countdown begins with a security-level view request.
            _timerViewDiagnostic.Enabled = false;
        }

        private static void TimerViewDiagnostic_Reset()
        {
            if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION)
                return;

            // Only a running security-level period is extended; in any other view a reset does
            // nothing.
            if (systemItem.SystemView== SystemItemClass.SystemViewEnum.secLevel)
            { 
                _timerViewDiagnostic.Stop();
                _timerViewDiagnostic.Interval = AppSettings.VIEW_DIAGNOSTIC_INTERVAL;                 
                _timerViewDiagnostic.Start();
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.High, string.Format("timerViewDiagnosti Reseted. Server View=[{0}]", systemItem.SystemView.ToString()));
            }
        }

        private static void TimerViewDiagnostic_Stop()
        {
            if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION)
                return;

            _timerViewDiagnostic.Stop();
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.High, string.Format("timerViewDiagnosti Stopped. Server View=[{0}]", systemItem.SystemView.ToString()));
        }

        private static void TimerViewDiagnostic_Start()
        {
            if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION)
                return;

            _timerViewDiagnostic.Interval = AppSettings.VIEW_DIAGNOSTIC_INTERVAL;
            _timerViewDiagnostic.Start();
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.High, string.Format("timerViewDiagnosti Started. Server View=[{0}]", systemItem.SystemView.ToString()));
        }

        /// <summary>
        /// Runs on a thread-pool thread, outside the command queue, and calls the diagnostic
        /// response directly, so it can run at the same time as a command. The request names a
        /// Background user called TimerEvent, which shows up in the log entry of the switch.
        /// </summary>
        private static void OnTimedEvent(System.Object source, ElapsedEventArgs e)
        {
            if (!AppSettings.ENABLE_MESSAGE_COMMUNICATION)
                return;

            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Medium, string.Format("timerViewDiagnosti Elapsed event was raised at {0:HH:mm:ss.fff}", e.SignalTime));
            SendToClient_Response_ViewDiagnostic(new Client_Request_ViewDiagnostic(new UserLoggedClass(eUserType.Background, "TimerEvent")));
            _timerViewDiagnostic.Stop();
        }



        /// <summary>
        /// Wires everything in a fixed order: messaging and the three request filters, settings
        /// logging, the config-changed receivers, the timer, and finally the command thread and the
        /// main thread. An exception at any step is logged as fatal and the remaining steps,
        /// including both thread starts, are skipped.
        /// </summary>
        public override void Init()
        {
            try
            {
                // Messaging has to be started for the master site before Get can hand out
                // communication objects for it.
                VideoOS.Platform.Messaging.MessageCommunicationManager.Start(VideoOS.Platform.EnvironmentManager.Instance.MasterSite.ServerId);

                // Register receive filters
                // ------------------------
                // FeedBack request from SmartClient
                Background_Client_messageCommunication = VideoOS.Platform.Messaging.MessageCommunicationManager.Get(VideoOS.Platform.EnvironmentManager.Instance.MasterSite.ServerId);
                Background_Client_messageCommunication.ConnectionStateChangedEvent += Background_Client_ConnectionStateChangedEvent;
                // The handle returned here is what Close passes to UnRegisterCommunicationFilter.
                _objCommand_Background_Client = Background_Client_messageCommunication.RegisterCommunicationFilter(Background_Client_OnReadCommunication, new CommunicationIdFilter(Client_CommunicationChannelClass.MessageId_Client_CommandLine));

                // FeedBack request from Admin.GarnoTro
                Background_AdminSettings_messageCommunication = VideoOS.Platform.Messaging.MessageCommunicationManager.Get(VideoOS.Platform.EnvironmentManager.Instance.MasterSite.ServerId);
                Background_AdminSettings_messageCommunication.ConnectionStateChangedEvent += Background_AdminSettings_ConnectionStateChangedEvent;
                _objCommand_Background_Admin_Settings = Background_AdminSettings_messageCommunication.RegisterCommunicationFilter(Background_AdminSettings_OnReadCommunication, new CommunicationIdFilter(Admin_Settings_CommunicationChannelClass.MessageId_Admin_GarnoTro_CommandLine));

                // FeedBack request from Admin
                _messageCommunication_Background_AdminServer = VideoOS.Platform.Messaging.MessageCommunicationManager.Get(VideoOS.Platform.EnvironmentManager.Instance.MasterSite.ServerId);
                _messageCommunication_Background_AdminServer.ConnectionStateChangedEvent += Background_AdminServer_ConnectionStateChangedEvent;
                _objCommand_Background_Admin_Server = _messageCommunication_Background_AdminServer.RegisterCommunicationFilter(Background_AdminServer_OnReadCommunication, new CommunicationIdFilter(Admin_Server_CommunicationChannelClass.MessageId_Admin_CommandLine));

                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("-----------------------------------------"));
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("           WelvaZa Background INIT()      "));
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("-----------------------------------------"));
                VideoOS.Platform.EnvironmentManager.Instance.Log(false, "WelvaZa Background ", "Init");
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("Settings:"));
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format($"SigThresholdSec: {AppSettings.SIG_THRESHOLD_SEC} s"));
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format($"GarnoTroLagCmdMs: {AppSettings.GARNOTRO_LAGCMD_MS} ms"));
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format($"GarnoTroPathLog: {AppSettings.GARNOTRO_PATH_LOG}"));
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format($"StartupMode: {AppSettings.STARTUP_MODE}"));
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format($"LogLevel: {AppSettings.LOG_LEVEL}"));
                if (AppSettings.LOG_LEVEL == LogginLevel.Debug)
                    WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Low, string.Format("ATTENTION: In a production environment, it is recommended not to set the LogLevel to 'DEBUG' "));
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format($"ViewDiagnosticInterval: {AppSettings.VIEW_DIAGNOSTIC_INTERVAL}"));
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format($"Enable Message Communication: {AppSettings.ENABLE_MESSAGE_COMMUNICATION}"));
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format(""));
                // Stress-test settings come from systemItem rather than AppSettings and are only
                // reported here.
                if (systemItem.STRESS_TEST_ENABLED)
                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format($"ATTENTION: STRESS TEST ENABLED for {systemItem.STRESS_TEST_SIMULATION_SERVER_NUMBER} servers"));


                // To stress test
                _event_TEST = EnvironmentManager.Instance.RegisterReceiver(TEST, new MessageIdAndRelatedKindFilter(VideoOS.Platform.Messaging.MessageId.System.SystemConfigurationChangedIndication, WelvaZaDefinition.WelvaZa_CabinetKind));

                //  ConfigChangedEvent handlers
                //-----------------------------

                _event_GarnoTro_ConfigChangedEvent = EnvironmentManager.Instance.RegisterReceiver(GarnoTro_ConfigChangedEvent, new MessageIdAndRelatedKindFilter(VideoOS.Platform.Messaging.MessageId.Server.ConfigurationChangedIndication, WelvaZaDefinition.WelvaZa_GarnoTroKind));
                // Each receiver filters the server's ConfigurationChangedIndication by one item
                // kind, so a change to sector items, for example, raises only the sector flag.
                _event_Server_ConfigChangedEvent = EnvironmentManager.Instance.RegisterReceiver(Server_ConfigChangedEvent, new MessageIdAndRelatedKindFilter(VideoOS.Platform.Messaging.MessageId.Server.ConfigurationChangedIndication, WelvaZaDefinition.WelvaZa_ServerKind));
                _event_Zone_ConfigChangedEvent = EnvironmentManager.Instance.RegisterReceiver(Zone_ConfigChangedEvent, new MessageIdAndRelatedKindFilter(VideoOS.Platform.Messaging.MessageId.Server.ConfigurationChangedIndication, WelvaZaDefinition.WelvaZa_ZonaDetectorKind));
                _event_Sector_ConfigChangedEvent = EnvironmentManager.Instance.RegisterReceiver(Sector_ConfigChangedEvent, new MessageIdAndRelatedKindFilter(VideoOS.Platform.Messaging.MessageId.Server.ConfigurationChangedIndication, WelvaZaDefinition.WelvaZa_SectorKind));
                _event_Cabinet_ConfigChangedEvent = EnvironmentManager.Instance.RegisterReceiver(Cabinet_ConfigChangedEvent, new MessageIdAndRelatedKindFilter(VideoOS.Platform.Messaging.MessageId.Server.ConfigurationChangedIndication, WelvaZaDefinition.WelvaZa_CabinetKind));
                //--------------------------------------
                

                // Monitoring
                //-----------
                TimerViewDiagnostic_Init();

                // Start command thread
                Thread_CmdManager();

                // Start main thread
                ThreadManager();
            }
            catch (Exception e)
            {
                // Because the threads are started last, a failure during registration leaves both
                // threads unstarted and only this log entry behind.
                WelvaZaDefinition.Log(LogType.Fatal, LogginLevel.Low, string.Format("Init() not completed. Exception=[{0}]", e.ToString()));
            }
        }

        /// <summary>
        /// Shuts down in dependency order. The main thread is stopped and joined first because it
        /// drives the library and the server states, and only then are all servers marked with
        /// EventServerDown. After that the command thread is joined, and finally filters, handlers,
        /// the timer and receivers are released.
        /// </summary>
        public override void Close()
        {
            // Signal the task to come to a halt.
            _stopEvent.Set();
            // The event cuts short any 10 s or 30 s wait in Run; the flag ends the loop at its
            // next check.
            _THREAD_MAIN_STOP = true;
            // Waiting for the thread to come to a halt...
            if (_thread != null)
                _thread.Join();
            // Disposed only after Join, because the thread being joined could still be waiting on
            // it.
            _stopEvent.Dispose();
            _stopEvent = null;
            // END THREAD MAIN ---------
            systemItem.SetToDisconnected(eServerStatusDetail.EventServerDown);

            // Signal the task to come to a halt.
            _stopEventCMD.Set();
            _THREAD_CMD_STOP = true;
            // Join waits for the command being handled, since the command loop tests its flag only
            // between passes.
            if (_threadCMD != null)
                _threadCMD.Join();
            _stopEventCMD.Dispose();
            _stopEventCMD = null;


            EnvironmentManager.Instance.UnRegisterReceiver(_event_TEST);
            _event_TEST = null;

            // Uses the handle saved in Init for each of the three channels.
            Background_Client_messageCommunication.UnRegisterCommunicationFilter(_objCommand_Background_Client);
            Background_AdminSettings_messageCommunication.UnRegisterCommunicationFilter(_objCommand_Background_Admin_Settings);
            _messageCommunication_Background_AdminServer.UnRegisterCommunicationFilter(_objCommand_Background_Admin_Server);
            Background_Client_messageCommunication.ConnectionStateChangedEvent -= Background_Client_ConnectionStateChangedEvent;
            Background_AdminSettings_messageCommunication.ConnectionStateChangedEvent -= Background_AdminSettings_ConnectionStateChangedEvent;
            _messageCommunication_Background_AdminServer.ConnectionStateChangedEvent -= Background_AdminServer_ConnectionStateChangedEvent;
            // Null-conditional because the timer is never created when messaging is disabled.
            _timerViewDiagnostic?.Dispose();

            EnvironmentManager.Instance.UnRegisterReceiver(_event_GarnoTro_ConfigChangedEvent);
            EnvironmentManager.Instance.UnRegisterReceiver(_event_Server_ConfigChangedEvent);
            EnvironmentManager.Instance.UnRegisterReceiver(_event_Zone_ConfigChangedEvent);
            EnvironmentManager.Instance.UnRegisterReceiver(_event_Sector_ConfigChangedEvent);
            EnvironmentManager.Instance.UnRegisterReceiver(_event_Cabinet_ConfigChangedEvent);

            _event_GarnoTro_ConfigChangedEvent = null;
            _event_Server_ConfigChangedEvent = null;
            _event_Zone_ConfigChangedEvent = null;
            _event_Sector_ConfigChangedEvent = null;
            _event_Cabinet_ConfigChangedEvent = null;

            WelvaZaDefinition.Log(LogType.Debug, LogginLevel.High, string.Format("UnRegisterReceiver!"));

            VideoOS.Platform.EnvironmentManager.Instance.Log(false, "WelvaZa Background ", "Close");
            WelvaZaDefinition.Log(LogType.Debug, LogginLevel.High, string.Format("Close()"));
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("-----------------------------------------"));
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("           WelvaZa Background Stop"));
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("-----------------------------------------"));


        }

        public override List<EnvironmentType> TargetEnvironments
        {
            // Loads only in the service environment, so none of this code runs inside client
            // applications.
            get { return new List<EnvironmentType> { EnvironmentType.Service }; }
        }
        public override Guid Id
        {
            get { return _WelvaZa_BackgroundPluginId; }
        }
        public override string Name
        {
            get { return "WelvaZa background"; }
        }

        // Main thread section
        //----------------------
        private void Run()
        {
            // Main thread body. It first waits up to 8*10 = 80 s for all five config-changed
            // indications, polling once a second, so startup goes ahead after about 80 s even if
            // some indications never arrive.
            DateTime maxDateTime = DateTime.Now;
            TimeSpan deltaMaxTime = new TimeSpan(0, 0, 8*10);
            DateTime endDateTime = maxDateTime.Add(deltaMaxTime);

            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,string.Format("Waiting of the ConfigChangedHandler Event..."));
            while (!_THREAD_MAIN_STOP)
            {
                // Only the full set of five flags ends the wait early. They are cleared here so
                // the main loop does not mistake the startup indications for later changes and
                // refresh again.
                if (_isReceived_GarnoTro_ConfigChangedEvent &&
                    _isReceived_Server_ConfigChangedEvent &&
                    _isReceived_Zone_ConfigChangedEvent &&
                    _isReceived_Sector_ConfigChangedEvent &&
                    _isReceived_Cabinet_ConfigChangedEvent
                    )
                {
                    _isReceived_GarnoTro_ConfigChangedEvent = false;
                    _isReceived_Server_ConfigChangedEvent = false;
                    _isReceived_Zone_ConfigChangedEvent = false;
                    _isReceived_Sector_ConfigChangedEvent = false;
                    _isReceived_Cabinet_ConfigChangedEvent = false;

                    TimeSpan intervall = DateTime.Now - maxDateTime;
                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,string.Format("All ConfigChangedHandler events are received in ({0} s)", intervall.TotalSeconds));
                    break;
                }
                Thread.Sleep(1000);
                // Timeout: startup goes on without the missing indications, using whatever
                // configuration the reload below finds.
                if (DateTime.Now>endDateTime)
                {
                    WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Low,string.Format("Not all ConfigChangedHandler events are received within ({0} s). Force startup", deltaMaxTime.TotalSeconds));
                    break;
                }
            }

            string logMessage = "";

            // Clean mode unregisters all items and ends the thread here. The library instance is
            // never created, so nothing connects until the mode is changed and the server
            // restarts.
            if (AppSettings.STARTUP_MODE==AppSettings.StartupMode.Clean)
            {
                systemItem.UnregisterAllItems();
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("WelvaZa is stopped! Please change 'StartupMode' to 'Normal' into 'DEAVM.config file and then restart the EventServer"));
                return;
            }

            // Forces the license test on the first iteration, since 61 exceeds the limit of 60.
            CounterCheckingWelvaZaLicensed = FORCE_CHCK_LICENSE;


            // The instance is created and then closed before the configuration reload. The loop
            // uses the same close-then-reload sequence for license changes and restart requests.
            VELRERIALIB = new VelreRia.VelreRia();
            VELRERIALIB.Close();

            // Reload configuration
            systemItem.ReloadtServerList();
            systemItem.Initialization();
            

            // Records the license state before the loop; the forced first test compares a fresh
            // read against systemItem.LicenseState.
            systemItem.UpdateOBBEVOLicense(WelvaZaDefinition.GetWelvaZaLicenseState());
            // The first pass skips the config refreshes, because Initialization has just loaded
            // everything. It also discards restart requests until one full pass completes.
            bool isFirstLap = true;
            while (!_THREAD_MAIN_STOP)
            {
                DateTime iterDateTime = DateTime.Now;

                if (isFirstLap)
                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,string.Format("Main Thread is in running ..."));
                else
                {
                    // Each flag is cleared before its refresh runs. An indication that arrives
                    // during the refresh sets the flag again and is handled next pass instead of
                    // being lost.
                    if (_isReceived_GarnoTro_ConfigChangedEvent)
                    {
                        _isReceived_GarnoTro_ConfigChangedEvent = false;
                        systemItem.RefreshGarnoTroAfterChangeConfig();
                    }
                    if (_isReceived_Server_ConfigChangedEvent)
                    {
                        _isReceived_Server_ConfigChangedEvent = false;
                        systemItem.RefreshServersAfterChangeConfig();
                    }
                    if (_isReceived_Zone_ConfigChangedEvent)
                    {
                        _isReceived_Zone_ConfigChangedEvent = false;
                        systemItem.RefreshZonesAfterChangeConfig();
                    }
                    if (_isReceived_Sector_ConfigChangedEvent)
                    {
                        _isReceived_Sector_ConfigChangedEvent = false;
                        systemItem.RefreshSectorsAfterChangeConfig();
                    }
                    if (_isReceived_Cabinet_ConfigChangedEvent)
                    {
                        _isReceived_Cabinet_ConfigChangedEvent = false;
                        systemItem.RefreshCabinetsAfterChangeConfig();
                    }
                }


                //Check License
                if (CounterCheckingWelvaZaLicensed > MaxIterationForCheckingWelvaZaLicensed)
                {
                    // Resets the count and re-reads the license. A changed state closes the
                    // library and reloads the servers, so the steps below rebuild the connection
                    // under the new license.
                    CounterCheckingWelvaZaLicensed = 0;
                    LicenseInfo.LicenseState licChanged = WelvaZaDefinition.GetWelvaZaLicenseState();
                    if (systemItem.LicenseState != licChanged)
                    {
                        VELRERIALIB.Close();
                        // Reload configuration
                        systemItem.ReloadtServerList();
                        systemItem.Initialization();

                        WelvaZaDefinition.Log(LogType.Info, LogginLevel.High, string.Format(string.Format("License changed {0} ->{1}", systemItem.LicenseState, licChanged)));
                        systemItem.UpdateOBBEVOLicense(licChanged);
                    }
                }
                else
                {
                    CounterCheckingWelvaZaLicensed++;
                }

                // With an expired or missing license nothing connects or polls. The loop waits 30
                // s, or less if stopped, and forces a license re-read on the next pass, so a newly
                // installed license is picked up within about 30 s.
                if (systemItem.LicenseState == LicenseInfo.LicenseState.Expired ||
                    systemItem.LicenseState == LicenseInfo.LicenseState.UnLicensed)
                {
                    WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Low,string.Format($"License status: {systemItem.LicenseState}. Please install the license using 'LicenseManagerTool' application. "));
                    CounterCheckingWelvaZaLicensed = FORCE_CHCK_LICENSE;
                    _stopEvent.WaitOne(TimeSpan.FromSeconds(30));
                    continue;
                }

                // Request from Management Client to restart connection
                if (!isFirstLap && _THREAD_MAIN_REINIT_REQUEST)
                {
                    // A restart closes the library and reloads the server list. The init step
                    // below runs again if the library reports that it is not initialized.
                    _THREAD_MAIN_REINIT_REQUEST = false;
                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("[Event from Management Client] SEND REQUEST TO RESTART. Restart riconnection in progress ..."));
                    VELRERIALIB.Close();
                    systemItem.ReloadtServerList();
                    systemItem.Initialization();
                }
                else
                    _THREAD_MAIN_REINIT_REQUEST = false;


                // Centraline
                if (!VELRERIALIB.IsGarnoTroInit)
                {
                    // Connects to GarnoTro with the configured port, name and password. On success
                    // the library log is opened and the item is marked connected.
                    logMessage = "[GarnoTro Init]";
                    uint res = VELRERIALIB.GarnoTroInit(systemItem.GarnoTroItem.Item_GarnoTroPort, systemItem.GarnoTroItem.Item_GarnoTroName, systemItem.GarnoTroItem.Item_GarnoTroPassword);
                    if (res == TObbevoConstants.GARNOTRO_OPOK)
                    {
                        WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,logMessage + ": " + systemItem.GarnoTroItem.ToString_ConfigParameters() + ". Success!");
                        VELRERIALIB._GarnoTroOpenLog(AppSettings.GARNOTRO_PATH_LOG);
                        systemItem.GarnoTroItem.GarnoTro_StatusChanged(eGarnoTroStatus.Connected);
                    }
                    else
                    {
                        // The failure is logged and every server is disconnected only when the
                        // flag first becomes set. Later retries every 10 s stay silent while the
                        // flag remains set.
                        if (!systemItem.IsStatus_GarnoTroNotInitialized)
                        {
                            systemItem.IsStatus_GarnoTroNotInitialized = true;
                            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,logMessage + ": failed. " + systemItem.GarnoTroItem.ToString_ConfigParameters() + "  are wrong . Disconnect GarnoTro and All Servers. Wait 10s to retry... ");
                            systemItem.SetToDisconnected(eServerStatusDetail.Disconnected);
                        }
                        _stopEvent.WaitOne(TimeSpan.FromSeconds(10));
                        continue;
                    }
                }


                //Check whether there are objects
                if (systemItem.ServerItems.Count == 0)
                {
                    // Same log-once pattern: the warning appears when the flag is first set, and
                    // the loop retries every 10 s until a server exists.
                    if (!systemItem.IsStatus_NoServerConfigured)
                    {
                        systemItem.IsStatus_NoServerConfigured = true;
                        WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Low,string.Format("There is not Obbevo Server configured. Please configure it in the Management Client. Wait 10s to retry... "));
                    }
                    _stopEvent.WaitOne(TimeSpan.FromSeconds(10));
                    continue;
                }

                // Handled before servers are added, so the items of a cleaned server are gone
                // before this pass polls it.
                if (_THREAD_MAIN_REQUEST_CLEAN_SERVER)
                {
                    _THREAD_MAIN_REQUEST_CLEAN_SERVER = false;
                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,string.Format("Request to checking of the all SERVERs for clean, in elaboration..."));
                    foreach (ServerItemClass serverItemTemp in systemItem.ServerItems)
                    {
                        // Only servers marked by a clean request are touched, and the mark is
                        // cleared here so each request cleans once.
                        if (serverItemTemp.ItemTemp_Server_IsRequestClean)
                        { // Da Pulire
                            serverItemTemp.UnregisterAllItems();
                            serverItemTemp.ItemTemp_Server_IsRequestClean = false;
                            serverItemTemp.VMS_UpdateStatus();
                            serverItemTemp.Server_TrasmitStatusToManagementClient();
                        }
                    }
                }

                //Check
                logMessage = "[Loading Item]";
                // Adding pass. Servers with invalid configuration and disabled servers are marked
                // disconnected, and servers already added are skipped. The rest are added to the
                // library, and a failed add leaves the server unadded so the add is tried again on
                // every pass.
                foreach (ServerItemClass serverItem in systemItem.ServerItems)
                {
                    string serverName = serverItem.Item_Server_Name;
                    try
                    {
                        if (!serverItem.Server_IsValidConnectionConfig())
                        {
                            // The warning is written only the first time, because the flag is set
                            // after this check and later passes find it already set.
                            if (!serverItem.IsStatus_MissingConfigurationParameters)
                                WelvaZaDefinition.Log(LogType.Warn, LogginLevel.Medium, logMessage + ": SERVER[" + serverName +"] configuration is not valid. Please configure all fields via 'Management Client");
                            serverItem.IsStatus_MissingConfigurationParameters = true;
                            serverItem.Server_Disconnected(false, eServerStatusDetail.Disconnected_MissingConfigurationParameters);
                            continue;
                        }
                        // Disabled servers are marked disconnected on every pass and are not
                        // added.
                        if (serverItem.Item_Server_IsDisable)
                        { //non check
                            serverItem.Server_Disconnected(true, eServerStatusDetail.Disconnected_ServerDisabled);
                            continue;
                        }
                        // ItemTemp_Server_IsAdded is what keeps a successful add from being
                        // repeated within the same library session.
                        if (serverItem.ItemTemp_Server_IsAdded)
                            continue;
                        ushort garnoTroServerId = serverItem.Item_Server_Id;
                        string tcpIpAddress = serverItem.Item_Server_Address;
                        ushort tcpIpPort = serverItem.Item_Server_Port;
                        string tcpIpUsername = serverItem.Item_Server_Username;
                        string tcpIpPassword = serverItem.Item_Server_Password;

                        bool tcpIpIsTcpConnection = serverItem.Item_Server_IsTcpConnection;

                        uint res = 0;
                        string commandStr = "";
                        // Spaces consecutive add commands by the configured lag before each one is
                        // sent.
                        Thread.Sleep(AppSettings.GARNOTRO_LAGCMD_MS);
                        // The connection kind selects the call: UDP through GarnoTroAddServer, TCP
                        // through GarnoTroAddTcpServer, both with the same id, address, port and
                        // credentials.
                        if (!tcpIpIsTcpConnection)
                        {
                            commandStr ="_GarnoTroAddServer()[UDP]";
                            // UDP
                            res = VELRERIALIB.GarnoTroAddServer(garnoTroServerId, tcpIpAddress, tcpIpPort, tcpIpUsername,tcpIpPassword);
                        }
                        else
                        {
                            // TCP
                            commandStr= "_GarnoTroAddTcpServer()[TCP]";
                            res = VELRERIALIB.GarnoTroAddTcpServer(garnoTroServerId, tcpIpAddress, tcpIpPort, tcpIpUsername, tcpIpPassword);
                        }
                        // The failure is logged and the server disconnected only when
                        // IsStatus_AddServerFailed first becomes true. The add itself is still
                        // attempted on every later pass.
                        if (res != TObbevoConstants.GARNOTRO_OPOK)
                        {
                            if (!serverItem.IsStatus_AddServerFailed)
                            {
                                serverItem.IsStatus_AddServerFailed = true;
                              // The password is printed as a fixed mask in both the failure log
                              // and the success log.
                              WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low,"<GARNOTRO> " + logMessage + ": SERVER[" + serverName + "] " + commandStr +" " + string.Format("Add[{0}], Port[{1}], Name[{2}], Psw[{3}] - result[{4}] FAILED", tcpIpAddress, tcpIpPort, tcpIpUsername, "****", TObbevoConstants.Print(res)));
                                serverItem.Server_Disconnected(true, eServerStatusDetail.Disconnected_AddServerFailed);
                            }
                            continue;
                        }
                        WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,"<GARNOTRO> " + logMessage + ": SERVER[" + serverName + "] "+commandStr + string.Format("Add[{0}], Port[{1}], Name[{2}], Psw[{3}] - result[{4}] SUCCESS", tcpIpAddress, tcpIpPort, tcpIpUsername, "****", TObbevoConstants.Print(res)));

                        // After a successful add the server shows connection in progress. It
                        // becomes Connected later, when its stats report AcqDone 1 or a signal
                        // from it is drained.
                        serverItem.Server_Disconnected(true, eServerStatusDetail.ConnectionInProgress);
                        serverItem.ItemTemp_Server_IsAdded = true;
                        serverItem.VMS_UpdateStatus();

                        WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,string.Format(""));
                        Thread.Sleep(_LAG_TIME_CMD_SMALL_MS); // Wait for a little
                    }
                    catch (Exception e)
                    {
                        // An exception skips only this server; the loop goes on with the next one.
                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low,logMessage + ": SERVER[" + serverName + "] failed. Exception " + e.ToString());
                        continue;
                    }
                }

                // Check connection Server
                //-------------------------
                bool newAcquisitionTrigged = false;
                DateTime startCheckConnectionServer = DateTime.Now;
                int serverItemCount = 0;
                foreach (ServerItemClass serverItem in systemItem.ServerItems)
                {
                    logMessage = "[Check Server connection]";
                    string serverName = serverItem.Item_Server_Name;
                    try
                    {
                        // Servers with missing configuration, disabled servers and servers whose
                        // add failed are left out of polling.
                        if (serverItem.IsStatus_MissingConfigurationParameters ||
                            serverItem.Item_Server_IsDisable ||
                            serverItem.IsStatus_AddServerFailed)
                            continue;

                        if (serverItem.ItemTemp_Server_State == eServerStatus.Connected)
                        {
                            // Connected servers must send a signal within SIG_THRESHOLD_SEC.
                            // Example: with 30 s and the last signal 45 s ago, 45 > 30, so the
                            // server is set to disconnected with the periodic-signal detail.
                            if ((DateTime.Now - serverItem.LastSigReceived).TotalSeconds > AppSettings.SIG_THRESHOLD_SEC)
                            {
                                WelvaZaDefinition.Log(LogType.Error, LogginLevel.High,string.Format("SERVER[{0}] Change status[{1} -> {2}]. Since {3} s, the periodic signals have not received. Last signal received:{4}", serverName, serverItem.ItemTemp_Server_State, eServerStatus.Connected, AppSettings.SIG_THRESHOLD_SEC, serverItem.LastSigReceived));
                                serverItem.Server_Disconnected(true, eServerStatusDetail.Disconnected_PeriodicSigNotReceived);
                            }
                            // A connected server with no pending object read needs no stats call,
                            // so polling stops here for it.
                            if (!serverItem.ItemTemp_Server_IsRequestReadObjectsOBBEVO)
                                continue;
                        }
                        ushort garnoTroServerId = serverItem.Item_Server_Id;
                        string tcpIpAddress = serverItem.Item_Server_Address;
                        ushort tcpIpPort = serverItem.Item_Server_Port;
                        string tcpIpUsername = serverItem.Item_Server_Username;
                        string tcpIpPassword = serverItem.Item_Server_Password;


                        // GET STATS
                        TGarnoTroServerStats garnoTroServerStats = new TGarnoTroServerStats();
                        // Stats are queried for servers that are not yet connected and for
                        // connected ones with a pending read. A failed call marks the server
                        // disconnected with the acquisition-phase detail.
                        uint memResultCall = VELRERIALIB._GarnoTroGetServerStat(garnoTroServerId, ref garnoTroServerStats);
                        string jsonStats = (new System.Web.Script.Serialization.JavaScriptSerializer()).Serialize(garnoTroServerStats);

                        ushort acqDone = garnoTroServerStats.AcqDone;

                        if (memResultCall != TObbevoConstants.GARNOTRO_OPOK)
                        {
                            WelvaZaDefinition.Log(LogType.Error, LogginLevel.High, "<GARNOTRO> " + logMessage + ": SERVER[" + serverName + "]  _GarnoTroGetServerStat() - result[" + TObbevoConstants.Print(memResultCall) + "] FAILED.");
                            serverItem.Server_Disconnected(true, eServerStatusDetail.Disconnected_AcquisitionPhase);
                            continue;
                        }

                        // An AcqDone of 1 promotes a server that is not yet Connected.
                        // newAcquisitionTrigged then asks for one library refresh after the loop.
                        if (acqDone == 1)
                        {
                            if (serverItem.ItemTemp_Server_State != eServerStatus.Connected)
                            {
                                WelvaZaDefinition.Log(LogType.Info, LogginLevel.High,string.Format("{0}: SERVER[{1}] Change connection state:  {2}->{3}", logMessage, serverName, serverItem.ItemTemp_Server_State, eServerStatus.Connected));
                                serverItem.Server_Connected();
                                newAcquisitionTrigged = true;
                            }
                        }
                        else
                        {
                            // Any other AcqDone value demotes a server that is not already
                            // disconnected and skips the rest of its handling. An already
                            // disconnected server falls through, and only the refresh step can
                            // still run for it.
                            if (serverItem.ItemTemp_Server_State != eServerStatus.Disconnected)
                            {
                                WelvaZaDefinition.Log(LogType.Info, LogginLevel.High,string.Format("{0}: SERVER[{1}] Change connection state:  {2}->{3}", logMessage, serverName, serverItem.ItemTemp_Server_State, eServerStatus.Disconnected));
                                serverItem.Server_Disconnected(true, eServerStatusDetail.Disconnected_AcquisitionPhase);
                                continue;
                            }
                        }




                        // GET ServerState
                        if (serverItem.ItemTemp_Server_IsRequestReadObjectsOBBEVO && serverItem.ItemTemp_Server_State == eServerStatus.Connected)
                        {
                            // The read request is cleared before reading, so a failure below is
                            // not retried unless a new request arrives.
                            serverItem.ItemTemp_Server_IsRequestReadObjectsOBBEVO = false;
                            serverItem.VMS_UpdateStatus();

                            TGarnoTroServerState tGarnoTroServerStateTxm = new TGarnoTroServerState();
                            uint resultGetState = VELRERIALIB._GarnoTroGetServerState(garnoTroServerId, ref tGarnoTroServerStateTxm);

                            if (resultGetState == TObbevoConstants.GARNOTRO_OPOK)
                            {
                                bool isUpdatedStuct = false;

                                // Zones are walked by index from 0 to Zone-1 and areas from 0 to
                                // Sectors-1. Example: Zone 3 and Sectors 2 give zone queries for
                                // 0, 1 and 2 and area queries for 0 and 1.
                                int numSector = tGarnoTroServerStateTxm.Sectors;
                                int numZone = tGarnoTroServerStateTxm.Zone;

                                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Medium, $"<GARNOTRO> { logMessage + ": " + $"SERVER[{serverName}] _GarnoTroGetServerState() - result[{TObbevoConstants.Print(resultGetState)}] Zones:{numZone} Sectors:{numSector}"}");
                                for (ushort garnoTroZoneId = 0; garnoTroZoneId < numZone; garnoTroZoneId++)
                                {
                                    TGarnoTroZoneStatus garnoTroZoneStateTxm = new TGarnoTroZoneStatus();
                                    uint resultZoneStatus = VELRERIALIB._GarnoTroGetZoneStatus(garnoTroServerId, garnoTroZoneId, ref garnoTroZoneStateTxm);

                                    if (resultZoneStatus != TObbevoConstants.GARNOTRO_OPOK)
                                    {
                                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium,"<GARNOTRO> " + logMessage + ": SERVER[" + serverName + "]  _GarnoTroGetZoneStatus() - result[" + TObbevoConstants.Print(resultZoneStatus) + "] FAILED");
                                        continue;
                                    }

                                    // Zones are matched by the id inside the returned status, not
                                    // by the loop index. Unknown ids are added and known ones are
                                    // updated in place.
                                    ushort zoneId = garnoTroZoneStateTxm.ZoneId;
                                    //Change status
                                    ZoneItemClass zoneItem = serverItem.ZoneItems.Where(x => x.Item_Zone_Id == zoneId).FirstOrDefault();
                                    if (zoneItem == null)
                                    {
                                        //there is a new object
                                        serverItem.AddZone(zoneId, garnoTroZoneStateTxm);
                                        isUpdatedStuct = true;
                                    }
                                    else
                                    {
                                        zoneItem.UpdateZoneWithObbevoValue(serverItem, garnoTroZoneStateTxm );
                                    }
                                }


                                for (ushort garnoTroSectorId = 0; garnoTroSectorId < numSector; garnoTroSectorId++)
                                {
                                    TGarnoTroAreaSectInfo tGarnoTroSectorInfo = new TGarnoTroAreaSectInfo();
                                    uint resultSectorInfo = VELRERIALIB._GarnoTroGetAreaInfo(garnoTroServerId, garnoTroSectorId, ref tGarnoTroSectorInfo);
                                    if (resultSectorInfo != TObbevoConstants.GARNOTRO_OPOK)
                                    {
                                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, "<GARNOTRO> " + logMessage + ": SERVER[" + serverName + "] _GarnoTroGetAreaInfo() - result[" + TObbevoConstants.Print(resultSectorInfo) + "] FAILED");
                                        continue;
                                    }

                                    // Each area lists its sectors in Links. The list is scanned in
                                    // order, each linked sector is queried by its index, and a
                                    // ushort.MaxValue entry ends the scan early.
                                    string areaName = tGarnoTroSectorInfo.Name.GetStrFromCharArray();
                                    for (ushort i = 0; i < tGarnoTroSectorInfo.Links.Length; i++)
                                    {
                                        ushort sectorIndex = tGarnoTroSectorInfo.Links[i];
                                        // sectorIndex is a ushort, so this test matches only
                                        // 65535, which marks the end of the list.
                                        if (sectorIndex >= ushort.MaxValue)
                                            break;

                                        TGarnoTroAreaSectInfo tGarnoTroSectorInfoInternal = new TGarnoTroAreaSectInfo();
                                        uint resultSectorInfoInternal = VELRERIALIB._GarnoTroGetSectInfo(garnoTroServerId, sectorIndex, ref tGarnoTroSectorInfoInternal);
                                        if (resultSectorInfoInternal != TObbevoConstants.GARNOTRO_OPOK)
                                        {
                                            WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, "<GARNOTRO> " + logMessage + ": SERVER[" + serverName + "] _GarnoTroGetSectInfo() - result[" + TObbevoConstants.Print(resultSectorInfoInternal) + "] FAILED");
                                            continue;
                                        }

                                        string sectorIndexStr = sectorIndex.ToString();
                                        byte sectorType = tGarnoTroSectorInfoInternal.Kind;
                                        string sectorName = tGarnoTroSectorInfoInternal.Name.GetStrFromCharArray();

                                        WelvaZaDefinition.Log(LogType.Info, LogginLevel.Medium, "<GARNOTRO> " + logMessage + ": SERVER[" + serverName + "] AREA[" + areaName + "]: SECTOR[" + sectorName + "]");

                                        // Only ordinary sectors are handled
                                        switch (sectorType)
                                        {
                                            case 1:
                                                {
                                                    break;
                                                }
                                            // continue inside the switch jumps to the next link of
                                            // the enclosing for loop, so a sector of any other
                                            // kind is neither added nor updated.
                                            default:
                                                continue;
                                        }

                                        //Change status
                                        SectorItemClass sectorItem = serverItem.SectorItems.Where(x => x.Item_Sector_Id == sectorIndex).FirstOrDefault();
                                        // Sectors are matched by link index. A new one is added
                                        // with its name, and the structure change is reported once
                                        // after both loops.
                                        if (sectorItem == null)
                                        {
                                            //there is a new object
                                            serverItem.AddSector(sectorIndex, sectorName, tGarnoTroSectorInfoInternal);
                                            isUpdatedStuct = true;
                                        }
                                        else
                                        {
                                            sectorItem.UpdateSectorWithObbevoValue(tGarnoTroSectorInfoInternal);
                                        }

                                    }
                                }

                                // One status transmission per server covers every zone and sector
                                // added during this read.
                                if (isUpdatedStuct)
                                    serverItem.Server_TrasmitStatusToManagementClient();
                            }
                            else
                            {
                                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium,"<GARNOTRO> " + logMessage + ": SERVER[" + serverName + "] _GarnoTroGetServerState() - result[" + TObbevoConstants.Print(resultGetState) + "] FAILED");
                                continue;
                            }

                        }


                        // Refresh
                        if (serverItem.ItemTemp_Server_IsRequestRefreshOBBEVO)
                        {
                            // Refresh on request for this server. Whatever the result, the request
                            // flag is cleared and the new status is sent to the Management Client.
                            Thread.Sleep(AppSettings.GARNOTRO_LAGCMD_MS);
                            uint memResultRefresh = VELRERIALIB._GarnoTroRefresh();
                            if (memResultRefresh != TObbevoConstants.GARNOTRO_OPOK)
                            {
                                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low,"<GARNOTRO> " + logMessage + ":  _GarnoTroRefresh() - result[" + TObbevoConstants.Print(memResultRefresh) + "] FAILED");
                            }
                            else
                            {
                                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,"<GARNOTRO> " + logMessage + ":  _GarnoTroRefresh()  - result[" + TObbevoConstants.Print(memResultRefresh) + "] SUCCESS");
                            }
                            serverItem.ItemTemp_Server_IsRequestRefreshOBBEVO = false;
                            serverItem.VMS_UpdateStatus();
                            serverItem.Server_TrasmitStatusToManagementClient();
                        }
                    }
                    catch (Exception e)
                    {
                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium,logMessage + ": SERVER[" + serverName + "] checking failed. Exception " + e.ToString());
                    }
                    serverItemCount++;
                }
                WelvaZaDefinition.Log(LogType.Debug, LogginLevel.Debug,string.Format("CheckConnectionServers duration: ({0})", (DateTime.Now - startCheckConnectionServer)));




                // One library refresh covers every server that became Connected in this pass,
                // instead of one refresh per server.
                if (newAcquisitionTrigged)
                {
                    uint memResultRefresh = VELRERIALIB._GarnoTroRefresh();
                    if (memResultRefresh != TObbevoConstants.GARNOTRO_OPOK)
                    {
                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low,"<GARNOTRO> " + logMessage + ":  _GarnoTroRefresh() - result[" + TObbevoConstants.Print(memResultRefresh) + "] FAILED");
                    }
                }


                //Check Signals
                // -------------
                logMessage = "[GetSignals]";
                // Signals are drained only under a Time or Licensed state; the expired and
                // unlicensed states already took the 30 s wait and continue above.
                if (systemItem.LicenseState == LicenseInfo.LicenseState.Time ||
                    systemItem.LicenseState == LicenseInfo.LicenseState.Licensed)
                {
                    uint check_garnoTro_resultSIG = 0;

                    // Drain loop: it keeps fetching while _GarnoTroHaveSignals reports OK, and the
                    // first other result ends draining for this pass.
                    while (check_garnoTro_resultSIG == TObbevoConstants.GARNOTRO_OPOK)
                    {
                        check_garnoTro_resultSIG = VELRERIALIB._GarnoTroHaveSignals();
                        if (check_garnoTro_resultSIG == TObbevoConstants.GARNOTRO_OPOK)
                        {
                            // Managed //
                            _check_garnoTro_resultSIG = check_garnoTro_resultSIG;
                            TGarnoTroSignal garnoTroSignal = new TGarnoTroSignal();
                            uint memResult = VELRERIALIB._GarnoTroGetSignal(ref garnoTroSignal);
                            switch (memResult)
                            {
                                case TObbevoConstants.GARNOTRO_OPOK:
                                    {
                                        // The signal names its server and zone by id. Signals from
                                        // unknown or disabled servers are dropped, and continue
                                        // here starts the next round of the drain loop.
                                        ushort serverId = garnoTroSignal.Zone.ServerId;
                                        ushort zoneId = garnoTroSignal.Zone.ZoneId;
                                        ServerItemClass serverItem = systemItem.ServerItems.Where(x => x.Item_Server_Id == serverId).FirstOrDefault();
                                        if (serverItem == null || serverItem.Item_Server_IsDisable)
                                            continue;
                                        // Any accepted signal counts as a heartbeat: it refreshes
                                        // LastSigReceived for the threshold check and calls
                                        // Server_Connected for a server not yet Connected.
                                        serverItem.LastSigReceived = DateTime.Now;
                                        WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, string.Format("{0}: SERVER[{1}] Type[{2}] LastSigReceived[{3}]", logMessage, serverItem.Item_Server_Name, garnoTroSignal.SigType, serverItem.LastSigReceived));
                                        if (serverItem.ItemTemp_Server_State != eServerStatus.Connected)
                                        {
                                            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,string.Format("{0}: SERVER[{1}] Change connection state:  {2}->{3}", logMessage, serverItem.Item_Server_Name, serverItem.ItemTemp_Server_State, eServerStatus.Connected));
                                            serverItem.Server_Connected();
                                        }
                                        ZoneItemClass zoneItem = serverItem.ZoneItems.Where(x => x.Item_Zone_Id == zoneId).FirstOrDefault();
                                        // Signals for zones that have not been read from the
                                        // library yet are skipped; such zones appear after the
                                        // next object read.
                                        if (zoneItem == null)
                                        {
                                            continue;
                                        }

                                        SignalElaboration(memResult, garnoTroSignal, zoneItem.Item_Zone_Name, serverId, zoneId);
                                    }
                                    break;
                                case TObbevoConstants.GARNOTRO_NOSIG:
                                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Medium,"<GARNOTRO> " + logMessage + ": _GarnoTroGetSignal() (!GARNOTRO_OPOK and !GARNOTRO_NOSIG) - result[" + TObbevoConstants.Print(memResult) + "]");
                                    break;
                                default:
                                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.High, "<GARNOTRO> " + logMessage + ": _GarnoTroGetSignal() (no signal) - result[" + TObbevoConstants.Print(memResult) + "]");
                                    break;
                            }
                        }
                        else
                        {
                            // A non-OK result is logged only when it differs from the last one
                            // stored.
                            if (_check_garnoTro_resultSIG != check_garnoTro_resultSIG)
                            {
                                _check_garnoTro_resultSIG = check_garnoTro_resultSIG;
                                WelvaZaDefinition.Log(LogType.Info, LogginLevel.High, "<GARNOTRO> " + logMessage + ": _GarnoTroHaveSignals() - Result:[" + TObbevoConstants.Print(_check_garnoTro_resultSIG) + "]");
                                WelvaZaDefinition.Log(LogType.Info, LogginLevel.High,string.Format(""));
                            }
                        }
                    }
                }
                //Check Signals //END



                // Wait for next cycle
                //-------------------------------------------------

                Thread.Sleep(_LAG_TIME_CMD_SMALL_MS); // Wait for a little
                // Cleared only at the end of a full pass. Passes cut short by continue leave it
                // true, so refreshes and restart requests stay suspended until a pass completes.
                isFirstLap = false;
                WelvaZaDefinition.Log(LogType.Debug, LogginLevel.Debug,string.Format("Cycle duration:({0})", (DateTime.Now - iterDateTime)));
            }

        }

        /// <summary>
        /// Routes one fetched signal. Alarm state changes, mode changes, security-level changes and
        /// zone-state signals update the zone and then every cabinet that has the zone configured.
        /// Command-out and result signals are only logged, and any other type is logged as not
        /// managed.
        /// </summary>
        private void SignalElaboration(uint resultGetSignal, TGarnoTroSignal garnoTroSignal, string zoneName, ushort serverId, ushort zoneId)
        {
            string logMessage = "[GetSignal] result[" + TObbevoConstants.Print(resultGetSignal) + "]";

            // The dump is computed once and shared by all the log lines below.
            string signalDump = VELRERIALIB.DumpSig(garnoTroSignal);


            TGarnoTroZoneStatus garnoTroZone = garnoTroSignal.Zone;
            TObbevoZoneMode mode = (TObbevoZoneMode)garnoTroSignal.Zone.Mode;
            TObbevoZoneState state = (TObbevoZoneState)garnoTroSignal.Zone.State;
            ushort secLevel = garnoTroSignal.Zone.SecLevel;
            ushort level = garnoTroSignal.Level;
            string dateTime = garnoTroSignal.DateTime.ToString();
            TObbevoSigType sigType = (TObbevoSigType)garnoTroSignal.SigType;

            //-- Managed
            if (VELRERIALIB.GarnoTroAlarmChangeStateEv(sigType) ||
                sigType == TObbevoSigType.dstModeChange ||       //10
                sigType == TObbevoSigType.dstSecLevChg ||     //14
                sigType == TObbevoSigType.dstZoneSt         //12
                ) {
                if (VELRERIALIB.GarnoTroAlarmChangeStateEv(sigType))
                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.High,logMessage + ": Signal on ZoneId: " + signalDump);
                else if (sigType == TObbevoSigType.dstModeChange)
                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.High,logMessage + ": Mode change on Zone: " + signalDump);
                else if (sigType == TObbevoSigType.dstSecLevChg)
                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.High,logMessage + ": SecLevel change on Zone: " + signalDump);
                else if (sigType == TObbevoSigType.dstZoneSt)
                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.High,logMessage + ": State Zone: " + signalDump);

                // Server and zone are looked up again by id, and a missing one is logged as an
                // error and ends the handling.
                ServerItemClass serverItem = systemItem.ServerItems.Where(x => x.Item_Server_Id == serverId).FirstOrDefault();
                if (serverItem == null)
                {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low,string.Format("{0}: ServerId=[{1}] not found in VMS", logMessage, serverId));
                    return;
                }

                ZoneItemClass zoneItem = serverItem.ZoneItems.Where(x => x.Item_Zone_Id == zoneId).FirstOrDefault();
                if (zoneItem == null)
                {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low,string.Format("{0}: ServerId=[{1}] ZoneId=[{2}] not found in VMS", logMessage, serverId, zoneId));
                    return;
                }

                try
                {
                    // Alarm state changes update the full zone status; the other three managed
                    // types update only state and mode.
                    if (VELRERIALIB.GarnoTroAlarmChangeStateEv(sigType))
                        zoneItem.SetUpdateStatus(serverItem, garnoTroSignal, garnoTroZone);
                    else
                        zoneItem.SetUpdateOnlyStateMode(serverItem, garnoTroSignal, garnoTroZone);

                    // Cabinet
                    foreach (CabinetItemClass cabinetItem in serverItem.CabinetItems)
                    {
                        // Cabinets are matched by the zone's VMS object id and are refreshed after
                        // the zone, so their status is built on the zone's new values.
                        if (cabinetItem.IsConfiguredZoneDetector(zoneItem.VMS_ObjectID))
                        {
                            // Update server after updating zone
                            cabinetItem.SetUpdateStatus();
                        }
                    }

                }
                catch (Exception e)
                {
                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low,string.Format(logMessage + ": ServerId=[" + serverId + "] ZoneId=[" + zoneId + "] Exception " + e.ToString()));
                }
            }
            else
            {
                //-- Whatchdog
                switch (sigType)
                {
                    case TObbevoSigType.dstCmdOut: //9
                        WelvaZaDefinition.Log(LogType.Info, LogginLevel.High, logMessage + ": Command Out for: " + signalDump);
                        break;
                    case TObbevoSigType.dstResult: //11
                        WelvaZaDefinition.Log(LogType.Info, LogginLevel.High, logMessage + ": Command Result " + TObbevoConstants.Print(garnoTroSignal.Result) + " for: " + signalDump);
                        break;
                    default:
                        WelvaZaDefinition.Log(LogType.Warn, LogginLevel.High,
                            string.Format("{0}: Sign[{1}] is NOT Managed. _GarnoTroGetSignal() - result[{2}], DateTime[{3}], ServerId[{4}], ", logMessage, sigType, resultGetSignal, garnoTroSignal.DateTime, garnoTroSignal.Zone.ServerId) +
                            string.Format("Zone[{0}] ZoneName[{1}], SigType[{2}-{3}] Mode[{4}] State[{5}] SecLevel[{6}] Level[{7}]", garnoTroSignal.Zone.ZoneId, zoneName, garnoTroSignal.SigType, sigType.ToString(), mode, state, secLevel, level));
                        break;
                }
            }
        }

        public void RestartGARNOTROConnection()
        {
            // Only raises the flag; the main loop performs the restart on its next pass after the
            // first full one.
            _THREAD_MAIN_REINIT_REQUEST = true;
        }

        public void AlignOBBEVOConfiguration()
        {
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,string.Format("Request AlignOBBEVOConfiguration()"));
            systemItem.RequestObjectsFromObbevo();
        }

        /// <summary>
        /// Applies a view as if the Background user had requested it, through the same response
        /// methods as client requests. The connection and messaging checks and the timer handling
        /// therefore apply as well, and any other view value does nothing.
        /// </summary>
        public void SetView(SystemItemClass.SystemViewEnum view)
        {
            switch (view)
            {
                case SystemItemClass.SystemViewEnum.diagnostic:
                    SendToClient_Response_ViewDiagnostic(new Client_Request_ViewDiagnostic(new UserLoggedClass(eUserType.Background, "")));
                    break;
                case SystemItemClass.SystemViewEnum.secLevel:
                    SendToClient_Response_ViewSecLevel(new Client_Request_ViewSecLevel(new UserLoggedClass(eUserType.Background, "")));
                    break;
                default:
                    break;
            }
        }

        // Thread event command section
        //------------------------------

        public void CommandElaboration()
        {
            // Command thread body. Each pass locks the queue, handles at most the oldest command
            // while still holding the lock, removes it and then sleeps 100 ms. That allows at most
            // about ten commands per second, and filter callbacks that enqueue wait while a
            // command runs.
            while (!_THREAD_CMD_STOP)
            {
                lock (_cmds)
                {
                    if (_cmds.Count > 0)
                    {
                        // The command is peeked at, not dequeued, so it stays at the head until
                        // handled. It is removed on success and on exception alike, so a failing
                        // command is not retried.
                        object cmd = _cmds[0];
                        try
                        {
                            // Dispatch is by runtime type with as and is, tried in a fixed order,
                            // and the first matching type handles the command. A command of no
                            // listed type is removed without a log entry.
                            Admin_Settings_Request_GetGarnoTroStatus request_GetGarnoTroStatus = cmd as Admin_Settings_Request_GetGarnoTroStatus;
                            if (request_GetGarnoTroStatus != null)
                                systemItem.GarnoTroItem.GarnoTro_TrasmitStatusToManagementClient(request_GetGarnoTroStatus);
                            else
                            {
                                Admin_Settings_Request_LoadTemplateProject request_LoadTemplateProjectTxm = cmd as Admin_Settings_Request_LoadTemplateProject;
                                if (request_LoadTemplateProjectTxm != null)
                                {
                                    SendToAdminSettings_Response_LoadTemplateProject(request_LoadTemplateProjectTxm, systemItem.GarnoTroItem.ItemTemp_GarnoTroState);
                                }
                                else
                                {
                                    Admin_Setting_Request_WriteProject request_WriteProjecTxmt = cmd as Admin_Setting_Request_WriteProject;
                                    if (request_WriteProjecTxmt != null)
                                    {
                                        SendToAdminSettings_Response_WriteProject(request_WriteProjecTxmt);
                                    }
                                    else if (cmd is Admin_Setting_Request_GetObbevoFieldConfiguration)
                                    {
                                        AlignOBBEVOConfiguration();
                                    }
                                    else if (cmd is Admin_Setting_Request_SaveAndRestartGarnoTro)
                                    {
                                        RestartGARNOTROConnection();
                                    }
                                    else
                                    {
                                        Admin_Server_Request_LoadProject request_LoadProjectTxm = cmd as Admin_Server_Request_LoadProject;
                                        if (request_LoadProjectTxm != null)
                                        {
                                            // Server requests carry the VMS object id. When no
                                            // server has that id, this request is dropped without
                                            // a log, while the align and clean requests below log
                                            // an error.
                                            ServerItemClass serverItem = systemItem.ServerItems.Where(x => x.VMS_ObjectID == request_LoadProjectTxm.Server_ObjectId).FirstOrDefault();
                                            if (serverItem != null)
                                            {
                                                SendToAdminServer_Response_LoadProject(request_LoadProjectTxm, serverItem);
                                            }
                                        }
                                        else
                                        {
                                            Admin_Server_Request_WriteProject request_ServerWriteProjectTxm = cmd as Admin_Server_Request_WriteProject;
                                            if (request_ServerWriteProjectTxm != null)
                                            {
                                                SendToAdminServer_Response_WriteProject(request_ServerWriteProjectTxm);
                                            }
                                            else
                                            {
                                                Admin_Server_Request_GetServerStatus request_GetServerStatus = cmd as Admin_Server_Request_GetServerStatus;
                                                if (request_GetServerStatus != null)
                                                {
                                                    ServerItemClass serverItem = systemItem.ServerItems.Where(x => x.VMS_ObjectID == request_GetServerStatus.Server_ObjectId).FirstOrDefault();
                                                    if (serverItem != null)
                                                    {
                                                        serverItem.Server_TrasmitStatusToManagementClient(request_GetServerStatus);
                                                    }
                                                }
                                                else
                                                {
                                                    Admin_Server_Request_AlignConfiguration request_AlignConfiguration = cmd as Admin_Server_Request_AlignConfiguration;
                                                    if (request_AlignConfiguration != null)
                                                    {
                                                        ServerItemClass serverItem = systemItem.ServerItems.Where(x => x.VMS_ObjectID == request_AlignConfiguration.Server_ObjectId).FirstOrDefault();
                                                        if (serverItem != null)
                                                        {
                                                            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Medium, "request_AlignConfiguration for SERVER[" + serverItem.Item_Server_Name + "]");
                                                            serverItem.UpdateRequestToAlign(true);
                                                            serverItem.Server_TrasmitStatusToManagementClient();
                                                        }
                                                        else
                                                        {
                                                            WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, string.Format("request_AlignConfiguration for SERVER is null. FAILED"));

                                                        }
                                                    }
                                                    else
                                                    {
                                                        Admin_Server_Request_CleanConfiguration request_CleanConfiguration = cmd as Admin_Server_Request_CleanConfiguration;
                                                        if (request_CleanConfiguration != null)
                                                        {
                                                            ServerItemClass serverItem = systemItem.ServerItems.Where(x => x.VMS_ObjectID == request_CleanConfiguration.Server_ObjectId).FirstOrDefault();
                                                            if (serverItem != null)
                                                            {
                                                                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Medium, "request_CleanConfiguration for SERVER[" + serverItem.Item_Server_Name + "]");
                                                                serverItem.UpdateRequestToClean(true);
                                                                // Marks the server and then raises the main-loop
                                                                // flag; the cleaning itself happens on the main
                                                                // thread during its next pass.
                                                                _THREAD_MAIN_REQUEST_CLEAN_SERVER = true;
                                                                serverItem.Server_TrasmitStatusToManagementClient();
                                                            }
                                                            else
                                                            {
                                                                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, string.Format("request_CleanConfiguration for SERVER is null. FAILED"));

                                                            }
                                                        }
                                                        else
                                                        {
                                                            // ----------------------------------
                                                            // Smart client
                                                            // ----------------------------------
                                                            Client_Request_CurrentViewMode request_CurrentViewMode = cmd as Client_Request_CurrentViewMode;
                                                            if (request_CurrentViewMode != null)
                                                            {
                                                                SendToClient_Response_CurrentViewMode(request_CurrentViewMode);
                                                            }
                                                            else
                                                            {
                                                                Client_Request_ViewDiagnostic request_ViewDiagnostic = cmd as Client_Request_ViewDiagnostic;
                                                                if (request_ViewDiagnostic != null)
                                                                {
                                                                    SendToClient_Response_ViewDiagnostic(request_ViewDiagnostic);
                                                                }
                                                                else
                                                                {
                                                                    Client_Request_ViewSecLevel request_ViewSecLevel = cmd as Client_Request_ViewSecLevel;
                                                                    if (request_ViewSecLevel != null)
                                                                    {
                                                                        SendToClient_Response_ViewSecLevel(request_ViewSecLevel);
                                                                    }
                                                                    else
                                                                    {
                                                                        // ----- Local Requests -----

                                                                        // ---> Sector <---
                                                                        Client_Request_Sector request_Sector = cmd as Client_Request_Sector;
                                                                        if (request_Sector != null)
                                                                        {
                                                                            // A new SectorItemClass is built from the object id
                                                                            // for each command instead of being taken from
                                                                            // systemItem.
                                                                            SectorItemClass sectorItem = new SectorItemClass(request_Sector.SectorObjectId);

                                                                            // The view defaults to diagnostic and only the three
                                                                            // security-level commands choose secLevel. SetView
                                                                            // runs after every sector command, including
                                                                            // unsupported ones, so a security-level command
                                                                            // starts or extends the revert timer.
                                                                            SystemItemClass.SystemViewEnum newSystemView = SystemItemClass.SystemViewEnum.diagnostic;
                                                                            if (cmd is Client_Request_Sector_Inclusion)
                                                                            {   // Set Operational
                                                                                sectorItem.Send_GarnoTro_AllZone_Inclusion_Cmd(VELRERIALIB);
                                                                            }
                                                                            else if (cmd is Client_Request_Sector_Disable)
                                                                            {   // Set Disactive
                                                                                sectorItem.Send_GarnoTro_AllZone_Disable_Cmd(VELRERIALIB);
                                                                            }
                                                                            else if (cmd is Client_Request_Sector_Standby)
                                                                            {   //  Set Rest Mode
                                                                                sectorItem.Send_GarnoTro_AllZone_Standby_Cmd(VELRERIALIB);
                                                                            }
                                                                            else if (cmd is Client_Request_Sector_SecLevel_High)
                                                                            {
                                                                                sectorItem.Send_GarnoTro_AllZone_SecLevel_High_Cmd(VELRERIALIB);
                                                                                newSystemView = SystemItemClass.SystemViewEnum.secLevel;
                                                                            }
                                                                            else if (cmd is Client_Request_Sector_SecLevel_Medium)
                                                                            {
                                                                                sectorItem.Send_GarnoTro_AllZone_SecLevel_Medium_Cmd(VELRERIALIB);
                                                                                newSystemView = SystemItemClass.SystemViewEnum.secLevel;
                                                                            }
                                                                            else if (cmd is Client_Request_Sector_SecLevel_Low)
                                                                            {
                                                                                sectorItem.Send_GarnoTro_AllZone_SecLevel_Low_Cmd(VELRERIALIB);
                                                                                newSystemView = SystemItemClass.SystemViewEnum.secLevel;
                                                                            }
                                                                            else
                                                                            {
                                                                                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low,$"Commands [Sector_Request] SERVER[{sectorItem.ServerItem.Item_Server_Name}] SECTOR[{sectorItem.Item_Sector_Id}] command Not supported");
                                                                            }
                                                                            SetView(newSystemView);
                                                                            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,$"Commands [Sector_Request] SERVER[{sectorItem.ServerItem.Item_Server_Name}] SECTOR[{sectorItem.Item_Sector_Id}] command[{request_Sector.CommandType}] completed");                                                                        }
                                                                        else
                                                                        {
                                                                            // ---> Zone <---
                                                                            Client_Request_Zone request_Zone = cmd as Client_Request_Zone;
                                                                            if (request_Zone != null)
                                                                            {
                                                                                // Same pattern as for sectors, applied to a single
                                                                                // zone or detector: a fresh item built from the
                                                                                // object id, and the secLevel view only for
                                                                                // security-level commands.
                                                                                ZoneItemClass zoneItem = new ZoneItemClass(request_Zone.ZoneObjectId);

                                                                                SystemItemClass.SystemViewEnum newSystemView = SystemItemClass.SystemViewEnum.diagnostic;
                                                                                if (cmd is Client_Request_Zone_Inclusion)
                                                                                {   // Set Operational
                                                                                    zoneItem.Send_GarnoTro_Inclusion_Cmd(VELRERIALIB);
                                                                                }
                                                                                else if (cmd is Client_Request_Zone_Disable)
                                                                                {   // Set Disactive
                                                                                    zoneItem.Send_GarnoTro_Disable_Cmd(VELRERIALIB);
                                                                                }
                                                                                else if (cmd is Client_Request_Zone_Standby)
                                                                                { //  Set Rest Mode
                                                                                    zoneItem.Send_GarnoTro_Standby_Cmd(VELRERIALIB);
                                                                                }
                                                                                else if (cmd is Client_Request_Zone_SecLevel_High)
                                                                                {
                                                                                    zoneItem.Send_GarnoTro_SecLevel_High_Cmd(VELRERIALIB);
                                                                                    newSystemView = SystemItemClass.SystemViewEnum.secLevel;
                                                                                }
                                                                                else if (cmd is Client_Request_Zone_SecLevel_Medium)
                                                                                {
                                                                                    zoneItem.Send_GarnoTro_SecLevel_Medium_Cmd(VELRERIALIB);
                                                                                    newSystemView = SystemItemClass.SystemViewEnum.secLevel;
                                                                                }
                                                                                else if (cmd is Client_Request_Zone_SecLevel_Low)
                                                                                {
                                                                                    zoneItem.Send_GarnoTro_SecLevel_Low_Cmd(VELRERIALIB);
                                                                                    newSystemView = SystemItemClass.SystemViewEnum.secLevel;
                                                                                }
                                                                                else
                                                                                {
                                                                                    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, $"Commands [Zone_Request] SERVER[" + zoneItem.Server_Name + "] ZONE/DETECTOR[" + zoneItem.Item_Zone_Name + "] command Not supported");
                                                                                }
                                                                                SetView(newSystemView);
                                                                                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, $"Commands [Zone_Request] SERVER[{zoneItem.Server_Name}] ZONE/DETECTOR[{zoneItem.Item_Zone_Name}] command[{request_Zone.CommandType}] completed");
                                                                            }
                                                                            else
                                                                            {
                                                                                // ---> Cabinet <---
                                                                                Client_Request_Cabinet request_Cabinet = cmd as Client_Request_Cabinet;
                                                                                if (request_Cabinet != null)
                                                                                {
                                                                                    // Cabinets support only inclusion, disable and
                                                                                    // standby, so a cabinet command leaves the view at
                                                                                    // diagnostic.
                                                                                    CabinetItemClass cabinetItem = new CabinetItemClass(request_Cabinet.CabinetObjectId);

                                                                                    SystemItemClass.SystemViewEnum newSystemView = SystemItemClass.SystemViewEnum.diagnostic;
                                                                                    if (cmd is Client_Request_Cabinet_Inclusion)
                                                                                    {   // Set Operational
                                                                                        cabinetItem.Send_GarnoTro_AllZone_Inclusion_Cmd(VELRERIALIB);
                                                                                    }
                                                                                    else if (cmd is Client_Request_Cabinet_Disable)
                                                                                    {   // Set Disactive
                                                                                        cabinetItem.Send_GarnoTro_AllZone_Disable_Cmd(VELRERIALIB);
                                                                                    }
                                                                                    else if (cmd is Client_Request_Cabinet_Standby)
                                                                                    {   //  Set Rest Mode
                                                                                        cabinetItem.Send_GarnoTro_AllZone_Standby_Cmd(VELRERIALIB);
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, $"Commands [Cabinet_Request] CABINET[" + cabinetItem.Item_Cabinet_Name + "] command Not supported");
                                                                                    }
                                                                                    SetView(newSystemView);
                                                                                    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, $"Commands [Cabinet_Request] CABINET[{cabinetItem.Item_Cabinet_Name}] command[{request_Cabinet.CommandType}] completed");                                                                            
                                                                                }
                                                                            }
                                                                        }
                                                                    }

                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Removed under the same lock that was held while handling, so no
                            // other thread has touched the list since the head was read.
                            _cmds.Remove(cmd);
                        }
                        catch (Exception e)
                        {
                            WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low,string.Format("Commands failed: {0}", e));
                            _cmds.Remove(cmd);
                        }
                    }
                }
                // The sleep is outside the lock, so callbacks can enqueue during it.
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Called from the three filter callbacks. The list is also the lock the command thread
        /// holds while handling, so adding waits until a running command has finished.
        /// </summary>
        internal static void AddGenericCommand(object command)
        {
            lock (_cmds)
            {
                _cmds.Add(command);
                WelvaZaDefinition.Log(LogType.Info, LogginLevel.Medium,string.Format("AddCommand. Queue[{0}]", _cmds.Count));
            }
        } 
        // OnEvents
        //---------

        private object TEST(VideoOS.Platform.Messaging.Message message, FQID dest, FQID sender)
        {
            // Receiver for the system configuration indication on cabinet items; it accepts the
            // message and does nothing else.
            return null;
        }

        private object GarnoTro_ConfigChangedEvent(VideoOS.Platform.Messaging.Message message, FQID dest, FQID sender)
        {
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,string.Format("[ConfigChangedHandler] Change on GARNOTRO Library Configuration Item, from Management Client"));

            // Only sets a flag. The refresh runs on the main thread, and the startup wait in Run
            // also counts this flag.
            _isReceived_GarnoTro_ConfigChangedEvent = true;
            return null;
        }

        private object Server_ConfigChangedEvent(VideoOS.Platform.Messaging.Message message, FQID dest, FQID sender)
        {
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,string.Format("[ConfigChangedHandler] Change on OBBEVO SERVER Configuration Items, from Management Client"));

            _isReceived_Server_ConfigChangedEvent = true;
            return null;
        }

        private object Zone_ConfigChangedEvent(VideoOS.Platform.Messaging.Message message, FQID dest, FQID sender)
        {
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,string.Format("[ConfigChangedHandler] Change on OBBEVO Zone/Cameras Link , from Management Client"));

            _isReceived_Zone_ConfigChangedEvent = true;
            return null;
        }

        private object Sector_ConfigChangedEvent(VideoOS.Platform.Messaging.Message message, FQID dest, FQID sender)
        {
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,string.Format("[ConfigChangedHandler] Change on OBBEVO Sector , from Management Client"));

            _isReceived_Sector_ConfigChangedEvent = true;
            return null;
        }

        private object Cabinet_ConfigChangedEvent(VideoOS.Platform.Messaging.Message message, FQID dest, FQID sender)
        {
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,string.Format("[ConfigChangedHandler] Change on OBBEVO Cabinet , from Management Client"));

            _isReceived_Cabinet_ConfigChangedEvent = true;
            return null;
        }

          /// <summary>
          /// Restarts the main thread: it signals and joins any previous thread, clears the stop
          /// flag and starts Run on a new named thread. The caller blocks in Join until the old
          /// thread leaves its current step.
          /// </summary>
          private object ThreadManager()
        {
            string logMessage = "[Thread_Main]";
            // Set before the Join so that the old thread wakes from a retry wait instead of
            // holding up the join for as long as 30 s.
            _stopEvent.Set();
            _THREAD_MAIN_STOP = true;

            if (_thread != null)
            {
                WelvaZaDefinition.Log(LogType.Info,LogginLevel.Low,logMessage + " Old thread closed!!");
                _thread.Join();
            }
            // Cleared only after Join, since the old thread has to see the flag set in order to
            // leave its loop.
            _THREAD_MAIN_STOP = false;
            // The stop signal above is for the old thread only: the new one must wait its full
            // retry times.
            _stopEvent.Reset();
            _thread = new Thread(Run);
            _thread.Name = "OBBEVO Manager";
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,logMessage + " Started!");
            _thread.Start();

            return null;
        }

        private object Thread_CmdManager()
        {
            string logMessage = "[Thread_Cmd]";
            _stopEventCMD.Set();
            _THREAD_CMD_STOP = true;

            if (_threadCMD != null)
            {
                WelvaZaDefinition.Log(LogType.Info,LogginLevel.Low,logMessage + " Old thread closed!!");
                _threadCMD.Join();
            }
            // Cleared only after the old command thread has exited, for the same reason as in
            // ThreadManager.
            _THREAD_CMD_STOP = false;
            _threadCMD = new Thread(CommandElaboration);
            _threadCMD.Name = "OBBEVO Command Manager";
            WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low,logMessage + " Started!");
            _threadCMD.Start();

            return null;
        }



    }
}
