/*
 * Lists seven status values, each with a Description attribute from System.ComponentModel that
 * holds its readable text.
 */
using System.ComponentModel;

namespace WelvaZa.DataModel.MIPItems
{
    /// <summary>
    /// Status GarnoTro a layer item
    /// </summary>
    public enum eGarnoTroStatus
    {
		[Description("Event server deactivated, update all cameras on the map")]
		EventServerDown, 
		[Description("Loading...")]
		Loading,
		[Description("No servers to connect")]
		NoServersConfigured,
		[Description("Disconnected")]
		Disconnected, 
		/// <summary>
		/// This text holds a {0} format item, so formatting it needs one argument.
		/// </summary>
		[Description("Connection failed(Please check configuration details):\n{0}")]
		ConnectionFailed,
		[Description("Connected")]
		Connected,
		[Description("Not licensed")]
		NotLicensed
    }
}
