namespace WelvaZa.DataModel.Communication.BackAdmin
{
	/// <summary>
	/// Command for perform an action on a cabinet.
	/// </summary>
	public enum CabinetCommandType
	{
		/// <summary>
		/// Sector and zone commands share these first three names in the same order, so they also
		/// share numeric values.
		/// </summary>
		Inclusion,
		Disable,
		Standby
	}

	/// <summary>
	/// Command for perform an action on a sector.
	/// </summary>
	public enum SectorCommandType
	{
		Inclusion,
		Disable,
		Standby,
		/// <summary>
		/// Security-level commands follow the three state commands, giving High the value three.
		/// </summary>
		SecLevel_High,
		SecLevel_Medium,
		SecLevel_Low
	}

	/// <summary>
	/// Command for perform an action on a zone.
	/// </summary>
	public enum ZoneCommandType
	{
		Inclusion,
		Disable,
		Standby,
		SecLevel_High,
		SecLevel_Medium,
		SecLevel_Low
	}
}
