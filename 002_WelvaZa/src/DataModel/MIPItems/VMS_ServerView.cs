/*
 * Lists two server views: diagnostic (0) and secLevel (1).
 */
namespace WelvaZa.DataModel.MIPItems
{
	public enum VMS_ServerView
	{
		diagnostic,
		secLevel
	}
}
