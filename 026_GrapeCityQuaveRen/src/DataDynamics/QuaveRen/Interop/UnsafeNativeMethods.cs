/*
 * Declares user32 imports that take HandleRef handles, used to find a parent window and read a
 * window's screen rectangle.
 */
namespace DataDynamics.QuaveRen.Interop
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ConstrainedExecution;
    using System.Runtime.InteropServices;
    using System.Security;

    internal sealed class UnsafeNativeMethods
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern IntPtr GetParent(HandleRef hWnd);

	    /// <summary>
	    /// Fills rect with the window's screen coordinates.
	    /// </summary>
	    [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
	    public static extern bool GetWindowRect(HandleRef hWnd, [In, Out] ref NativeMethods.RECT rect);
    }
}
