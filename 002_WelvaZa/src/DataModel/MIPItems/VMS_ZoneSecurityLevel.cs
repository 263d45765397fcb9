using VideoOS.Platform;

namespace WelvaZa.DataModel.MIPItems
{
	/// <summary>
	/// Defines the security levels that can be applied to each zone.
	/// </summary>
	public enum VMS_ZoneSecurityLevel
	{
		/// <summary>
		/// NotDefined is zero, so a default-initialized level reads as NotDefined rather than High.
		/// </summary>
		NotDefined,
		High,
		Medium,
		Low,
		Unknown
	}
}
