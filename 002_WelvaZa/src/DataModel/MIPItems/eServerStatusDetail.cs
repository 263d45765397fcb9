/*
 * Lists twelve detailed server statuses, each with a Description text. Each Disconnected_ entry's
 * text is the Disconnected text followed by a stated cause.
 */
using System.ComponentModel;

namespace WelvaZa.DataModel.MIPItems
{
    /// <summary>
    /// Detail of status server
    /// </summary>
    public enum eServerStatusDetail
    {
		[Description("Event Server deactivated")]
		EventServerDown,
		[Description("Loading...")]
		Loading,
		[Description("Connection pending...")]
		Initialization,
		[Description("Not licensed")]
		NotLicensed,
		/// <summary>
		/// Disconnected is 4, and its five cause-specific variants follow as 5 through 9.
		/// </summary>
		[Description("Disconnected")]
		Disconnected,
		[Description("Disconnected - Periodic Signal Not Received")]
		Disconnected_PeriodicSigNotReceived,
		[Description("Disconnected - Acquisition Phase")]
		Disconnected_AcquisitionPhase,
		[Description("Disconnected - Add server failed")]
		Disconnected_AddServerFailed,
		[Description("Disconnected - Server disabled")]
		Disconnected_ServerDisabled,
		[Description("Disconnected - Missing configuration parameters")]
		Disconnected_MissingConfigurationParameters,
		/// <summary>
		/// Values follow declaration order, so Connected is 10 and ConnectionInProgress is 11.
		/// </summary>
		[Description("Connected")]
		Connected,
		[Description("Connection in progress")]
		ConnectionInProgress
    }
}
