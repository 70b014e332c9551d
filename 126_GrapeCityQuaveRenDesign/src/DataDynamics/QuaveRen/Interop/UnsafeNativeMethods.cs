/*
 * Declares P/Invoke signatures for two user32 window functions, one returning a window's parent
 * handle and one its screen rectangle.
 */
using System;
using System.Runtime.InteropServices;

namespace DataDynamics.QuaveRen.Interop
{
	internal sealed class UnsafeNativeMethods
	{
		[DllImport("user32.dll", CharSet=CharSet.Auto, ExactSpelling=true)]
		public static extern IntPtr GetParent(HandleRef hWnd);
		[DllImport("user32.dll", CharSet=CharSet.Auto, ExactSpelling=true)]
		public static extern bool GetWindowRect(HandleRef hWnd, [In, Out] ref NativeMethods.RECT rect); 	
	}
}
