/*
 * A side panel that switches a background service between two view modes, Diagnostic and Security
 * Level, by exchanging messages over the platform's MessageCommunication. When messaging is
 * enabled, Init starts communication for the master site, subscribes to connection-state changes,
 * registers a filter for feedback-line messages and asks for the current mode. A button click
 * sends a mode request on the command line and disables both buttons. OnReadCommunication later
 * gets the response, shows only the button for the other mode, re-enables both buttons and sets
 * the label. Close detaches the subscription and filter that Init stored in the two fields.
 */
using System;
using System.Linq;
using System.Windows;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using WelvaZa.DataModel.Communication;

namespace WelvaZa.Client
{
    /// <summary>
    /// Interaction logic for MIPPlugin1SidePanelWpfUserControl.xaml
    /// </summary>
    public partial class MIPPlugin1SidePanelWpfUserControl : SidePanelWpfUserControl
    {
        /// <summary>
        /// Messaging object for the master site. It is assigned only in Init when messaging is
        /// enabled and stays null otherwise, which Close checks before detaching.
        /// </summary>
        MessageCommunication _message_Background_CommunicationCommand = null;
        /// <summary>
        /// Token returned by RegisterCommunicationFilter. Close passes it back so the same filter
        /// is removed.
        /// </summary>
        object _objCommand_Background = null;
        public MIPPlugin1SidePanelWpfUserControl()
        {
	        InitializeComponent();
        }
        public override void Init()
        {
            // With messaging disabled the panel stays passive: both mode buttons are hidden, the
            // label reads Diagnostic, and no connection or filter is set up, so Close later finds
            // the field null and returns.
            if (DataModel.AppSettings.ENABLE_MESSAGE_COMMUNICATION == false)
            {
                // Dispatcher.Invoke runs each update on the control's UI thread and waits for it,
                // so the updates apply in order whichever thread calls Init.
                buttonDiagnostic.Dispatcher.Invoke(new Action(() =>
                {
                    buttonDiagnostic.Visibility = System.Windows.Visibility.Hidden;
                }));

                buttonSecLevel.Dispatcher.Invoke(new Action(() =>
                {
                    buttonSecLevel.Visibility = System.Windows.Visibility.Hidden;
                }));

                textBlock_ViewMode.Dispatcher.Invoke(new Action(() =>
                {
                    textBlock_ViewMode.Text = "Diagnostic";
                }));
                return;
            }


            // Start is called before Get with the same master-site server id, so Get returns a
            // started communication object for the subscriptions below.
            MessageCommunicationManager.Start(VideoOS.Platform.EnvironmentManager.Instance.MasterSite.ServerId);
            _message_Background_CommunicationCommand = MessageCommunicationManager.Get(VideoOS.Platform.EnvironmentManager.Instance.MasterSite.ServerId);
            _message_Background_CommunicationCommand.ConnectionStateChangedEvent += OnCommunicationConnectionStateChangedEvent;
            // Only messages with the feedback-line id reach OnReadCommunication. Requests go out
            // on the separate command-line id in the Send_ methods.
            _objCommand_Background = _message_Background_CommunicationCommand.RegisterCommunicationFilter(OnReadCommunication, new CommunicationIdFilter(DataModel.Communication.Client_CommunicationChannelClass.MessageId_Client_FeedbackLine));

            // update Windows.
            buttonDiagnostic.Dispatcher.Invoke(new Action(() =>
            {
                // The starting layout matches a Diagnostic response, with the Diagnostic button
                // hidden and the Security Level button shown, until the real mode is reported.
                buttonDiagnostic.Visibility = System.Windows.Visibility.Hidden;
                buttonDiagnostic.IsEnabled = true;
            }));

            buttonSecLevel.Dispatcher.Invoke(new Action(() =>
            {
                buttonSecLevel.Visibility = System.Windows.Visibility.Visible;
                buttonSecLevel.IsEnabled = true;
            }));

            textBlock_ViewMode.Dispatcher.Invoke(new Action(() =>
            {
                textBlock_ViewMode.Text = "Diagnostic";
            }));

            // If the connection is not up yet, this request is skipped silently. The
            // connection-state handler below does not repeat it, so the default layout then stays
            // until some response arrives.
            Send_Request_RequestViewMode();
        }
        public override void Close()
        {
            // The field is null when Init returned early with messaging disabled, so there is
            // nothing to detach.
            if (_message_Background_CommunicationCommand == null)
                return;
            _message_Background_CommunicationCommand.ConnectionStateChangedEvent -= OnCommunicationConnectionStateChangedEvent;
            _message_Background_CommunicationCommand.UnRegisterCommunicationFilter(_objCommand_Background);
            _objCommand_Background = null;
        }
	    /// <summary>
	    /// The payload type selects the layout, and other payload types change nothing. For
	    /// example, after a Security Level click disables both buttons, a
	    /// Client_Response_ViewSecLevel makes Diagnostic visible, hides Security Level, re-enables
	    /// both and sets the label to Security Level. The method always returns null.
	    /// </summary>
	    object OnReadCommunication(VideoOS.Platform.Messaging.Message message, FQID dest, FQID source)
	    {
		    if (message.Data is DataModel.Communication.Client_Response_ViewDiagnostic)
		    {
                // Each update goes through the control's Dispatcher, so it runs on the UI thread
                // whichever thread delivers the message.
                buttonDiagnostic.Dispatcher.Invoke(new Action(() =>
                {
                    buttonDiagnostic.Visibility = System.Windows.Visibility.Hidden;
		    					buttonDiagnostic.IsEnabled = true;
                }));

                buttonSecLevel.Dispatcher.Invoke(new Action(() =>
                {
                    buttonSecLevel.Visibility = System.Windows.Visibility.Visible;
			    					buttonSecLevel.IsEnabled = true;
                }));

                textBlock_ViewMode.Dispatcher.Invoke(new Action(() =>
                {
                    textBlock_ViewMode.Text = "Diagnostic";
                }));
            }
		    else if (message.Data is DataModel.Communication.Client_Response_ViewSecLevel)
		    {
                buttonDiagnostic.Dispatcher.Invoke(new Action(() =>
                {
                    buttonDiagnostic.Visibility = System.Windows.Visibility.Visible;
			    					buttonDiagnostic.IsEnabled = true;
                }));

                buttonSecLevel.Dispatcher.Invoke(new Action(() =>
                {
                    buttonSecLevel.Visibility = System.Windows.Visibility.Hidden;
			    					buttonSecLevel.IsEnabled = true;
                }));

                textBlock_ViewMode.Dispatcher.Invoke(new Action(() =>
                {
                    textBlock_ViewMode.Text = "Security Level";
                }));
            }
		    return null;
	    }
        /// <summary>
        /// Disconnects are ignored. On each change to a connected state a WhoAreOnlineRequest is
        /// transmitted with null for the remaining arguments. A failure shows a message box instead
        /// of being logged, unlike the Send_ methods.
        /// </summary>
        void OnCommunicationConnectionStateChangedEvent(object sender, EventArgs e)
        {
            if (_message_Background_CommunicationCommand.IsConnected == false)
            {
                return;
            }

            try
            {
                _message_Background_CommunicationCommand.TransmitMessage(new VideoOS.Platform.Messaging.Message("MessageCommunication.WhoAreOnlineRequest"), null, null, null);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Msg: " + ex.Message);
            }

        }
	    /// <summary>
	    /// This method returns nothing, so Init cannot tell whether the request went out: a
	    /// disconnected state skips it and a transmit failure is only logged.
	    /// </summary>
	    void Send_Request_RequestViewMode()
	    {
		    if (_message_Background_CommunicationCommand.IsConnected == false)
		    {
			    return;
		    }

		    try
		    {
			    // The request carries the logged-in user from GetSmartClientUserLogged, and the
			    // log line reads that user's name.
			    DataModel.Communication.Client_Request_CurrentViewMode ClientCommand = new DataModel.Communication.Client_Request_CurrentViewMode(GetSmartClientUserLogged());
			    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, "[WelvaZaClient] User[" + ClientCommand.UserLogged.UserName + "] Send Command: Send_Request_RequestViewMode()");

			    // The request object travels as the payload on the command-line id. The matching
			    // response is handled only if it comes back on the feedback-line id filtered in
			    // Init.
			    _message_Background_CommunicationCommand.TransmitMessage(new VideoOS.Platform.Messaging.Message(DataModel.Communication.Client_CommunicationChannelClass.MessageId_Client_CommandLine, ClientCommand), null, null, null);
		    }
		    catch (Exception ex)
		    {
			    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, String.Format("[WelvaZaClient] Failed Send Command: Request_CurrentViewMode() ." + ex));
		    }
	    }
	    /// <summary>
	    /// True when the request was sent.
	    /// </summary>
	    bool Send_Request_RequestViewDiagnostic()
	    {
		    if (_message_Background_CommunicationCommand.IsConnected == false)
		    {
			    return false;
		    }

		    try
		    {
			    // This method follows the same steps as Send_Request_RequestViewMode but reports
			    // success. The click handler uses that result to decide whether to lock the
			    // buttons.
			    DataModel.Communication.Client_Request_ViewDiagnostic ClientCommand = new DataModel.Communication.Client_Request_ViewDiagnostic(GetSmartClientUserLogged());
			    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, "[WelvaZaClient] User[" + ClientCommand.UserLogged.UserName + "] Send Command: Request_ViewDiagnostic()");

			    _message_Background_CommunicationCommand.TransmitMessage(new VideoOS.Platform.Messaging.Message(DataModel.Communication.Client_CommunicationChannelClass.MessageId_Client_CommandLine, ClientCommand), null, null, null);
			    return true;
		    }
		    catch (Exception ex)
		    {
			    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, String.Format("[WelvaZaClient] Failed Send Command: Request_ViewDiagnostic() ." + ex));
			    return false;
		    }
	    }
	    /// <summary>
	    /// True when the request was sent.
	    /// </summary>
	    bool Send_Request_RequestViewSecLevel()
	    {
		    if (_message_Background_CommunicationCommand.IsConnected == false)
		    {
			    return false;
		    }

		    try
		    {
			    // Like the Diagnostic request, this carries the current user and returns true only
			    // after TransmitMessage completes without throwing.
			    DataModel.Communication.Client_Request_ViewSecLevel ClientCommand = new DataModel.Communication.Client_Request_ViewSecLevel(GetSmartClientUserLogged());
			    WelvaZaDefinition.Log(LogType.Info, LogginLevel.Low, "[WelvaZaClient] User[" + ClientCommand.UserLogged.UserName + "] Send Command: Request_ViewSecLevel()");

			    _message_Background_CommunicationCommand.TransmitMessage(new VideoOS.Platform.Messaging.Message(DataModel.Communication.Client_CommunicationChannelClass.MessageId_Client_CommandLine, ClientCommand), null, null, null);
			    return true;
		    }
		    catch (Exception ex)
		    {
			    WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, String.Format("[WelvaZaClient] Failed Send Command: Request_ViewSecLevel() ." + ex));
			    return false;
		    }
	    }
	    /// <summary>
	    /// Takes the user name from the first cached login setting and tags it as a Smart Client
	    /// user. On an empty cache FirstOrDefault yields null, so reading UserName throws, and the
	    /// catch returns a parameterless UserLoggedClass instead. Any other exception takes the
	    /// same path.
	    /// </summary>
	    private DataModel.Communication.UserLoggedClass GetSmartClientUserLogged()
	    {
		    try
		    {
			    string SmartClientUserName = VideoOS.Platform.Login.LoginSettingsCache.LoginSettings.FirstOrDefault().UserName;
			    return new DataModel.Communication.UserLoggedClass(DataModel.Communication.eUserType.SmartClient, SmartClientUserName);
		    }
		    catch (Exception)
		    {
			    return new DataModel.Communication.UserLoggedClass();
		    }
	    }

        private void button_RequestViewDiagnostic_Click(object sender, RoutedEventArgs e)
        {
	        try
	        {
                // Both buttons stay disabled until a response arrives; a request not sent, when
                // disconnected or failed, leaves them enabled.
		        if (!this.Send_Request_RequestViewDiagnostic())
                    return;
                buttonDiagnostic.IsEnabled = false;
                buttonSecLevel.IsEnabled = false;
            }
	        catch (Exception ex)
	        {
		        // This catch is reached only by exceptions not already caught inside
		        // Send_Request_RequestViewDiagnostic, such as one from the IsConnected check that
		        // sits outside its try.
		        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, String.Format("[WelvaZaClient] Failed Send Command: RequestViewDiagnostic." + ex));
	        }
        }
        /// <summary>
        /// Mirrors the Diagnostic handler: a request that was sent locks both buttons until
        /// OnReadCommunication handles a response.
        /// </summary>
        private void button_RequestViewSecLevel_Click(object sender, RoutedEventArgs e)
        {
	        try
	        {
		        if (!this.Send_Request_RequestViewSecLevel())
                    return;
                buttonDiagnostic.IsEnabled = false;
                buttonSecLevel.IsEnabled = false;
            }
	        catch (Exception ex)
	        {
		        // As in the Diagnostic handler, only exceptions escaping
		        // Send_Request_RequestViewSecLevel, such as one from its connection check, are
		        // logged here.
		        WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, String.Format("[WelvaZaClient] Failed Send Command: RequestViewSecLevel." + ex));
	        }
        }
    }
}
