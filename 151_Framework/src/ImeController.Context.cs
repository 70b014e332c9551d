using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// The parts of ImeController that its callers use and ImeController.cs does not hold: IsActive,
/// the message pre-processing its ImeMessageProcessor forwards, and the input context's
/// constructor, validity and cleanup (as the older Ime of the cell types does them).
/// </summary>
internal sealed partial class ImeController
{
	/// <summary>Active means the host window itself has the focus; never after Dispose.</summary>
	public bool IsActive
	{
		get { return !disposed && host.Handle == ImeNativeMethods.GetFocus(); }
	}

	/// <summary>
	/// Hands the IME's window messages (WM_IME_SETCONTEXT, WM_IME_NOTIFY, the composition messages
	/// and WM_IME_COMPOSITIONFULL) to the status, composition and candidate windows. Never swallows
	/// a message.
	/// </summary>
	private bool PreProcessMessage(ref Message m)
	{
		switch (m.Msg)
		{
			case 0x0281: // WM_IME_SETCONTEXT
			case 0x0282: // WM_IME_NOTIFY
				if (statusWindow != null)
				{
					statusWindow.ProcessMessage(ref m);
				}
				if (compositionWindow != null)
				{
					compositionWindow.ProcessMessage(ref m);
				}
				if (m.Msg == 0x0282 && candidateWindowCollection != null)
				{
					candidateWindowCollection.ProcessMessage(ref m);
				}
				foreach (ImeCandidateWindow window in candidateWindowSlots)
				{
					if (window != null)
					{
						window.ProcessMessage(ref m);
					}
				}
				break;
			case 0x010D: // WM_IME_STARTCOMPOSITION
			case 0x010E: // WM_IME_ENDCOMPOSITION
			case 0x010F: // WM_IME_COMPOSITION
			case 0x0284: // WM_IME_COMPOSITIONFULL
				if (compositionWindow != null)
				{
					compositionWindow.ProcessMessage(ref m);
				}
				break;
		}
		return false;
	}

	internal sealed partial class ImeContext
	{
		/// <summary>Takes the host window's input context; none while the host has no handle.</summary>
		public ImeContext(ImeController ime)
		{
			this.ime = ime;
			if (ime.host.Handle != IntPtr.Zero)
			{
				defaultContext = ImeNativeMethods.ImmGetContext(ime.host.Handle);
			}
		}

		/// <summary>Valid while the host has a window handle and the controller is not disposed.</summary>
		public bool IsValid
		{
			get { return ime.host.Handle != IntPtr.Zero && !ime.disposed; }
		}

		/// <summary>Releases the window's context and destroys the one this object created.</summary>
		private void Dispose(bool disposing)
		{
			lock (this)
			{
				IntPtr hWnd = IntPtr.Zero;
				Control control = ime.host as Control;
				if (control == null || (control.IsHandleCreated && !control.IsDisposed))
				{
					hWnd = ime.host.Handle;
				}
				if (hWnd != IntPtr.Zero && defaultContext != IntPtr.Zero)
				{
					NativeMethods.ImmReleaseContext(hWnd, defaultContext);
				}
				if (createdContext != IntPtr.Zero)
				{
					if (hWnd != IntPtr.Zero)
					{
						NativeMethods.ImmAssociateContext(hWnd, defaultContext);
					}
					NativeMethods.ImmDestroyContext(createdContext);
					createdContext = IntPtr.Zero;
				}
				defaultContext = IntPtr.Zero;
			}
		}
	}

	private static class ImeNativeMethods
	{
		[DllImport("imm32.dll")]
		public static extern IntPtr ImmGetContext(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetFocus();
	}
}
