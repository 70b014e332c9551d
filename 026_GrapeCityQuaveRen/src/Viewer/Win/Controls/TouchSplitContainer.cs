using System.Windows.Forms;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Viewer.Win.Behaviors;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
  // The engine's own GrapeCity.QuaveRen.NativeMethods would be found first.
  using NativeMethods = GrapeCity.QuaveRen.Viewer.Win.Behaviors.NativeMethods;
  /// <summary>
  /// Split container that blocks pan gestures targeted at itself on WM_GESTURENOTIFY
  /// and restores the original gesture configuration otherwise.
  /// </summary>
  class TouchSplitContainer : SplitContainer
  {
    private const int WM_GESTURENOTIFY = 0x011A;

    private NativeMethods.GESTURECONFIG[] _originalConfig = null;

    protected override void WndProc(ref Message msg)
    {
      if (msg.Msg == WM_GESTURENOTIFY && this.IsHandleCreated)
      {
        NativeMethods.GESTURENOTIFYSTRUCT info = (NativeMethods.GESTURENOTIFYSTRUCT)Marshal.PtrToStructure(msg.LParam, typeof(NativeMethods.GESTURENOTIFYSTRUCT));
        // A gesture aimed at this container saves its pan config and then blocks pan. Any
        // notification for another window restores the saved config once and clears it, so it is
        // not applied twice.
        if (info.hwndTarget == this.Handle)
        {
          // Record Touch Information First.
          _originalConfig = NativeMethods.GetPanGestureConfig(this.Handle);
          // Block Pan.
          NativeMethods.SetHWndTouchInfo(NativeMethods.GestureConfigBlockPan, this.Handle);
        }
        else if (_originalConfig != null)
        {
          // Restore Original Configuration.
          NativeMethods.SetHWndTouchInfo(_originalConfig, this.Handle);
          _originalConfig = null;
        }
      }
      // Base processing always runs, after the gesture config has been adjusted.
      base.WndProc(ref msg);
    }
  }
}
