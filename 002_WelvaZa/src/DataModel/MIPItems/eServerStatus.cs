namespace WelvaZa.DataModel.MIPItems
{
    /// <summary>
    /// Status server
    /// </summary>
    public enum eServerStatus
    {
		/// <summary>
		/// NotLicensed is zero, so an unassigned status defaults to NotLicensed rather than
		/// Disconnected.
		/// </summary>
		NotLicensed,
		Disconnected,
		Connected
    }
}
