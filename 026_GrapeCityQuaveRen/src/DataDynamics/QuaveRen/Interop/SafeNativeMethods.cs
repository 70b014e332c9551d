/*
 * Declares the ole32, oledlg and user32 imports used by the Insert Object dialog. These cover
 * class and ProgID lookup, showing the dialog and moving a window.
 */
namespace DataDynamics.QuaveRen.Interop {
	using System;
	using System.Runtime.ConstrainedExecution;
	using System.Runtime.InteropServices;

	internal sealed class SafeNativeMethods
	{
		/// <summary>
		/// Finds the class ID that handles the given file; returns an HRESULT.
		/// </summary>
		[DllImport("ole32.dll")]
		public static extern int GetClassFile([MarshalAs(UnmanagedType.LPWStr)] string fileName, out Guid clsid);

		[DllImport("ole32.dll")]
		public static extern int CLSIDFromProgID([MarshalAs(UnmanagedType.LPWStr)] string progID, out Guid clsid);

		/// <summary>
		/// Returns zero on success and gives the ProgID string.
		/// </summary>
		[DllImport("ole32.dll")]
		public static extern int ProgIDFromCLSID([In] ref Guid clsid, [Out, MarshalAs(UnmanagedType.LPWStr)] out string lplpszProgID);

		/// <summary>
		/// The structure is passed in and read back, so dwFlags, clsid and lpszFile carry the
		/// user's choice.
		/// </summary>
		[DllImport("oledlg.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern int OleUIInsertObject([In, Out]
												   ref NativeMethods.OLEUIINSERTOBJECT io);

		[DllImport("user32.dll")]
		public static extern IntPtr GetParent(IntPtr hWnd);

		/// <summary>
		/// Moves or resizes a window according to the SWP_* flags given.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
		public static extern bool SetWindowPos
			(HandleRef hWnd, HandleRef hWndInsertAfter, int x, int y, int cx, int cy, int flags);
	}
}
