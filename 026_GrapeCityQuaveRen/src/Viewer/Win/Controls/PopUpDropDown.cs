/*
 * Hosts any control as a ToolStripDropDown popup, places it next to a target control, and fades it
 * in. Show(Control) starts at the bottom-left of the target's client area in screen coordinates
 * and applies the offsets. It moves the popup left if it would pass the form's right edge,
 * converts back to client coordinates, then opens it below or above. SetVisibleCore tells IPopUp
 * content and the Hiding callback about visibility changes and steps Opacity up when system menu
 * fading is on. The popup disposes itself with its content and refuses to open once the content is
 * disposed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
  [ToolboxItem(false), EditorBrowsable(EditorBrowsableState.Never)]
  public class PopUpDropDown : ToolStripDropDown
  {
    private Control _popedContainer;
    private ToolStripControlHost _host;
    private bool _fade = true;
    /// <summary>
    /// Fade-in takes this many opacity steps, sleeping frameduration ms between them: 5 steps with
    /// 4 sleeps of 20 ms.
    /// </summary>
    private const int frames = 5;
    private const int totalduration = 100;
    private const int frameduration = 20;
    /// <summary>
    /// True opens the popup below the target (BelowRight); false opens it above (AboveRight).
    /// </summary>
    public bool IsDropDown { get; set; }

    /// <summary>
    /// Replaces the default offsets of 3 set in the field initializers.
    /// </summary>
    public PopUpDropDown(Control popedControl, int verticalOffset, int horisontalOffset)
      : this(popedControl)
    {
      _verticalOffset = verticalOffset;
      _horisontalOffset = horisontalOffset;
    }

    public PopUpDropDown(Control popedControl)
    {
      InitializeComponent();
      if (popedControl == null)
      {
        throw new ArgumentNullException("content");
      }
      _popedContainer = popedControl;
      // Fades only when both system menu animation and menu fade are enabled.
      _fade = SystemInformation.IsMenuAnimationEnabled && SystemInformation.IsMenuFadeEnabled;

      _host = new ToolStripControlHost(popedControl);
      // Zero padding and margins on the drop-down and the host make the popup exactly the size of
      // the content.
      Padding = Margin = _host.Padding = _host.Margin = Padding.Empty;
      popedControl.Location = Point.Empty;
      Items.Add(_host);

      // Ties the popup's lifetime to its content: disposing the hosted control disposes the popup.
      popedControl.Disposed += (sender, e) =>
      {
        popedControl = null;
        Dispose(true);
      };
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      // Any key combined with Alt is reported as unhandled instead of going to the drop-down's own
      // dialog-key handling.
      if ((keyData & Keys.Alt) == Keys.Alt)
        return false;
      return base.ProcessDialogKey(keyData);
    }

    public void Show(Control control)
    {
      if (control == null)
        throw new ArgumentNullException("control");

      Show(control, control.ClientRectangle);
    }

    private int _verticalOffset = 3;
    private int _horisontalOffset = 3;

    private void Show(Control control, Rectangle area)
    {
      if (control == null)
        throw new ArgumentNullException("control");

      var size = _popedContainer.Size;
      // below the left edge of the area
      var point = control.PointToScreen(new Point(area.Left, area.Top + area.Height));

      if (!IsDropDown)
      {
        // Example: area height 20 and offset 3 move the point from the area's bottom to 3 above
        // its top, and the popup then grows upward from there.
        point.Y -= area.Height + _verticalOffset;
        point.X += _horisontalOffset;
      }
      else
      {
        point.Y += _verticalOffset;
        point.X += _horisontalOffset;
      }

      var parent = control.FindForm();

      // Example: form left 100 and width 500 give a right edge of 600; a 200-wide popup at X 450
      // would reach 650, so X becomes 600 - 200 - 1 = 399.
      if (point.X + size.Width >= parent.Left + parent.Width)
      {
        point.X = parent.Left + parent.Width - size.Width - 1;
      }
      // The Show overload with a direction takes a point in the target control's client
      // coordinates.
      point = control.PointToClient(point);

      Show(control, point, IsDropDown ? ToolStripDropDownDirection.BelowRight : ToolStripDropDownDirection.AboveRight);
    }

    public Action Hiding;

    protected override void SetVisibleCore(bool visible)
    {
      if (!visible)
      {
        if (_popedContainer is IPopUp)
          ((IPopUp)_popedContainer).Hided();
        Hiding?.Invoke();
      }
      else
      {
        if (_popedContainer is IPopUp)
          ((IPopUp)_popedContainer).Shown();
      }

      // The current opacity is the fade target.
      var max = Opacity;
      if (visible && _fade)
      {
        // Starts fully transparent before the base makes the popup visible, so it doesn't flash at
        // full opacity.
        Opacity = 0;
      }

      base.SetVisibleCore(visible);

      if (!visible || !_fade)
      {
        return;
      }

      // With max 1 the steps are 0.2, 0.4, up to 1.0; the sleeps block the UI thread for about 80
      // ms.
      for (var d = 1; d <= frames; ++d)
      {
        if (d > 1)
        {
          Thread.Sleep(frameduration);
        }
        Opacity = max * d / frames;
      }
      // Sets the exact target opacity after the stepped values.
      Opacity = max;
    }

    protected override void OnOpening(CancelEventArgs e)
    {
      // Cancels opening when the hosted content is disposed or being disposed.
      if (_popedContainer.IsDisposed || _popedContainer.Disposing)
      {
        e.Cancel = true;
      }
      else
      {
        base.OnOpening(e);
      }
    }

    protected override void OnOpened(EventArgs e)
    {
      // Moves focus into the content after opening, so keyboard input reaches it.
      _popedContainer.Focus();
      base.OnOpened(e);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private IContainer components;

    private void InitializeComponent()
    {
      components = new Container();
    }
  }
}
