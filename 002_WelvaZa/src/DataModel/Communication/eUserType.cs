using System;

namespace WelvaZa.DataModel.Communication
{
	/// <summary>
	/// Enum for communication user type.
	/// </summary>
	public enum eUserType
	{
		/// <summary>
		/// Implicit values start at zero; adding members only at the end keeps existing numeric
		/// values stable.
		/// </summary>
		Background,
		ManagementClient,
		SmartClient
	}
}
