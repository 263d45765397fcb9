namespace WelvaZa.DataModel.Communication
{
	/// <summary>
	/// Message ids between the smart client's side panel and the background: requests go on the
	/// CommandLine, answers come back on the FeedbackLine.
	/// </summary>
	public static class Client_CommunicationChannelClass
	{
		public const string MessageId_Client_CommandLine = "WelvaZa.Client.CommandLine";
		public const string MessageId_Client_FeedbackLine = "WelvaZa.Client.FeedbackLine";
	}

	/// <summary>
	/// Message ids between the management client's settings page and the background.
	/// </summary>
	public static class Admin_Settings_CommunicationChannelClass
	{
		public const string MessageId_Admin_GarnoTro_CommandLine = "WelvaZa.Admin.GarnoTro.CommandLine";
		public const string MessageId_Admin_GarnoTro_FeedbackLine = "WelvaZa.Admin.GarnoTro.FeedbackLine";
	}

	/// <summary>
	/// Message ids between the management client's server pages and the background.
	/// </summary>
	public static class Admin_Server_CommunicationChannelClass
	{
		public const string MessageId_Admin_CommandLine = "WelvaZa.Admin.Server.CommandLine";
		public const string MessageId_Admin_FeedbackLine = "WelvaZa.Admin.Server.FeedbackLine";
	}
}
