/*
 * A split container that, when a gesture notification targets its own handle, saves the current
 * pan gesture configuration and applies one that blocks panning; the next message handled
 * afterwards restores the saved configuration.
 */
using GrapeCity.QuaveRen.Viewer.Win.Behaviors;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	internal class TouchSplitContainer : SplitContainer
	{
		NativeMethods.GESTURECONFIG[] _originalConfig = null;

		protected override void WndProc(ref Message msg)
		{
			// Notifications whose target is another window, such as a child control, are left
			// unchanged.
			if (msg.Msg == NativeMethods.WM_GESTURENOTIFY && base.IsHandleCreated
				&& ((NativeMethods.GESTURENOTIFYSTRUCT)Marshal.PtrToStructure(msg.LParam, typeof(NativeMethods.GESTURENOTIFYSTRUCT))).hwndTarget == base.Handle)
			{
				_originalConfig = NativeMethods.GetPanGestureConfig(this.Handle);
				NativeMethods.SetHWndTouchInfo(NativeMethods.GestureConfigBlockPan, this.Handle);
			}
			else if (_originalConfig != null)
			{
				NativeMethods.SetHWndTouchInfo(_originalConfig, this.Handle);
				_originalConfig = null;
			}

			base.WndProc(ref msg);
		}
	}
}
