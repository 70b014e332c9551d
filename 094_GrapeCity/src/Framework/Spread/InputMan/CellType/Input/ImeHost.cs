/*
 * Wraps a raw window handle, or a NativeWindow's handle (zero when the window is null), so it can
 * be passed wherever an IWin32Window is expected.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Input
{
	internal class ImeHost : System.Windows.Forms.IWin32Window
	{
		private System.IntPtr _handle;

		public System.IntPtr Handle
		{
			get
			{
				return this._handle;
			}
		}

		public ImeHost(System.IntPtr handle)
		{
			this._handle = handle;
		}

		public ImeHost(System.Windows.Forms.NativeWindow window) : this((window == null) ? System.IntPtr.Zero : window.Handle)
		{
		}
	}
}
