using VideoOS.Platform;

namespace WelvaZa.DataModel.MIPItems
{
	/// <summary>
	/// Defines the VMS state of a zone.
	/// </summary>
	public enum VMS_ZoneState
	{
		/// <summary>
		/// Same member order as VMS_CabinetState, so equal names carry equal numeric values in both
		/// enums.
		/// </summary>
		Normal,
		Prealarm,
		Alarm,
		Tamper,
		Fault,
		Disable,
		Standby,
		NotDefined,
		Unknown
	}
}
