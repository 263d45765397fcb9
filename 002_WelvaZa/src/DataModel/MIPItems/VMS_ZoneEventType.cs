/*
 * Lists two zone event types: diagnostic (0) and secLevel (1).
 */
using WelvaZa.DataModel.MIPItems;
using VideoOS.Platform;

namespace WelvaZa.DataModel.MIPItems
{
	public enum VMS_ZoneEventType
	{
		diagnostic,
		secLevel
	}
}
