namespace WelvaZa.DataModel.MIPItems
{
	/// <summary>
	/// Server's events.
	/// </summary>
	public enum ServerEvents
	{
		/// <summary>
		/// Members are implicitly numbered from zero, so Server_ON is zero and reordering shifts
		/// values.
		/// </summary>
		Server_ON,
		Server_OFF,
		Server_NotLicensed
	}
}
