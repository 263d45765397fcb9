using System;

namespace WelvaZa
{
	/// <summary>
	/// Enum for Log Type
	/// </summary>
	public enum LogType
	{
		/// <summary>
		/// Debug
		/// </summary>
		Debug,
		/// <summary>
		/// Info
		/// </summary>
		Info,
		/// <summary>
		/// Warning
		/// </summary>
		Warn,
		/// <summary>
		/// Error
		/// </summary>
		Error,
		/// <summary>
		/// Fatal
		/// </summary>
		Fatal
	}

	/// <summary>
	/// Enum for Print Logging Level.
	/// </summary>
	public enum LogginLevel : byte
	{
		/// <summary>
		/// Null
		/// </summary>
		Null = 0,
		/// <summary>
		/// Low
		/// </summary>
		Low = 1,
		/// <summary>
		/// Medium
		/// </summary>
		Medium = 2,
		/// <summary>
		/// High
		/// </summary>
		High = 3,
		/// <summary>
		/// Debug
		/// </summary>
		Debug = 4
	}
}
