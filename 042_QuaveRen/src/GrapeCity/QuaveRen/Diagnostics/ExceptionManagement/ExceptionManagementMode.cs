using System;

namespace GrapeCity.QuaveRen.Diagnostics.ExceptionManagement
{
	/// <summary>
	/// Managed setting used to turn exception management off or on.
	/// </summary>
	internal enum ExceptionManagementMode
	{
		/// <summary>
		/// Exception management is off.
		/// </summary>
		Off = 0,

		/// <summary>
		/// Exception management is on
		/// </summary>
		On
	}
}
