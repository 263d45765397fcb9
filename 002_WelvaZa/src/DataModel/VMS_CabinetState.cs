namespace WelvaZa.DataModel
{
	/// <summary>
	/// Defines the VMS state of a cabinet.
	/// </summary>
	public enum VMS_CabinetState
	{
		/// <summary>
		/// Values are implicit from zero, so inserting or reordering members changes any stored or
		/// compared integer value.
		/// </summary>
		Normal,
		Prealarm	,
		Alarm,
		Tamper,
		Fault,
		Disable,
		Standby,
		NotDefined,
		Unknown
	}
}
