using System;
using System.Windows.Forms;

namespace VelneNo.Common
{
	#region XPThemeName
	/// <summary>
	/// Zero is None, so an unset field means no theme.
	/// </summary>
	internal enum XPThemeName
	{
		None		= 0,
		Blue		= 1,
		HomeStead	= 2,
		Metallic	= 3,
		Custom		= 4,
	}
	#endregion
	#region EditBorderStyle
	internal enum EditBorderStyle
	{
		None 		= 0,
		Fixed3D		= 1,
		FixedSingle	= 2,
		System  	= 3,
	}
	#endregion
	#region ErrorBehavior
	/// <summary>
	/// The behavior when the error occured.
	/// </summary>
	internal enum ErrorBehavior
	{
		/// <summary>
		/// Display the error message.
		/// </summary>
		Message		= 0,
		/// <summary>
		/// Throw a exception.
		/// </summary>
		Exception	= 1,
		/// <summary>
		/// Simple do nothing, ignore the error.
		/// </summary>
		None		= 2,
	}
	#endregion
	#region Delegates
	/// <summary>
	/// Matches the Win32 child-window enumeration callback; returning false stops the walk. Keep
	/// the delegate referenced while native code can still call it.
	/// </summary>
	internal delegate bool EnumChildProc(IntPtr hwnd, IntPtr lparam);
	/// <summary>
	/// Matches the Win32 hook procedure shape.
	/// </summary>
	internal delegate IntPtr HookHandler(int ncode, IntPtr wparam, IntPtr lparam);
	#endregion
}
