/*
 * Lists five zone modes, numbered 0 (Invalid) through 4 (Unknown).
 */
using WelvaZa.DataModel.MIPItems;
using VideoOS.Platform;

namespace WelvaZa.DataModel.MIPItems
{
	public enum VMS_ZoneMode
	{
		Invalid,
		Insert,
		Disable,
		Standby,
		Unknown
	}
}
