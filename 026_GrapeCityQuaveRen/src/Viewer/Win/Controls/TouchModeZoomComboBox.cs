/*
 * A zoom combo box that vertically centres its child edit window and repaints the band behind it.
 * A nested listener subclasses the combo's handle when the handle is created. It takes the first
 * child window as the edit and records the edit's vertical offset from the combo's top. On WM_SIZE
 * and WM_WINDOWPOSCHANGING it moves the edit to the middle. On WM_PAINT it fills the edit area
 * with BackColor, or with SystemColors.Control when the combo is disabled. Disposing the combo
 * disposes the listener, which releases the handle and unhooks its events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Viewer.Win.Behaviors;
using System.Security;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
  // The engine's own GrapeCity.QuaveRen.NativeMethods would be found first.
  using NativeMethods = GrapeCity.QuaveRen.Viewer.Win.Behaviors.NativeMethods;
  internal sealed class TouchModeZoomComboBox : ZoomComboBox
  {
    ComboBoxNativeWindowListener _childComboBox;
    private bool _disposed;

    public TouchModeZoomComboBox()
    {
      // The combo passes itself, so the listener watches this control's own handle.
      this._childComboBox = new ComboBoxNativeWindowListener(this);
    }
    protected override void Dispose(bool disposing)
    {
      if (_disposed)
        return;

      if (disposing && this._childComboBox != null)
      {
        this._childComboBox.Dispose();
      }
      // This field is cleared even on the finalizer path, where the listener is not disposed.
      this._childComboBox = null;
      base.Dispose(disposing);
      _disposed = true;
    }

    [SecuritySafeCritical]
    private class ComboBoxNativeWindowListener : NativeWindow, IDisposable
    {
      private const int WM_PAINT = 0x000F;
      private const int WM_WINDOWPOSCHANGING = 0x0046;

      private ComboBox _comboBox = null;
      /// <summary>
      /// This handle stays zero until a handle is created or when no child exists. While it is
      /// zero, aligning and painting do nothing.
      /// </summary>
      private IntPtr _childEditHandle = IntPtr.Zero;
      /// <summary>
      /// The offset is measured once, when the handle is created, and then reused for every later
      /// resize and paint.
      /// </summary>
      private int _childEditVerticalOffset = 0;
      private bool _disposed;

      public ComboBoxNativeWindowListener(ComboBox comboBox)
      {
        this._comboBox = comboBox;
        comboBox.HandleCreated += new System.EventHandler(this.OnHandleCreated);
        comboBox.HandleDestroyed += new System.EventHandler(this.OnHandleDestroyed);
      }

      private void OnHandleCreated(object sender, EventArgs e)
      {
        if (this._comboBox == null) return;
        this.AssignHandle(this._comboBox.Handle);
        // GW_CHILD returns the first child window, which is treated as the edit window.
        this._childEditHandle = NativeMethods.GetWindow(this._comboBox.Handle, NativeMethods.GW_CHILD);
        if (this._childEditHandle == IntPtr.Zero) return;
        this._childEditVerticalOffset = GetEditVerticalOffset();
      }
      private void OnHandleDestroyed(object sender, EventArgs e)
      {
        this.ReleaseHandle();
      }

      protected override void WndProc(ref Message m)
      {
        // The base call runs first, so the size is applied, or the combo has painted, before this
        // code adjusts or overdraws it.
        base.WndProc(ref m);
        switch (m.Msg)
        {
          case NativeMethods.WM_SIZE:
          case WM_WINDOWPOSCHANGING:
            AlignEditWindowMiddle();
            break;
          case WM_PAINT:
            DrawEditAreaBackground();
            break;
        }
      }

      private static Rectangle GetWindowRectangle(HandleRef handleRef)
      {
        var rect = new NativeMethods.RECT();
        NativeMethods.GetWindowRect(handleRef, ref rect);
        // The rectangle is in screen coordinates. Callers use only differences and sizes, so the
        // origin cancels out.
        return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
      }

      private Rectangle GetComboWindowRectangle() => GetWindowRectangle(new HandleRef(this, this._comboBox.Handle));
      private Rectangle GetEditWindowRectangle() => GetWindowRectangle(new HandleRef(this, this._childEditHandle));

      private int GetEditVerticalOffset()
      {
        Rectangle comboRect = GetComboWindowRectangle();
        Rectangle editRect = GetEditWindowRectangle();
        // Math.Max clamps the offset to 0 if the edit window sits above the combo's top.
        return Math.Max(0, editRect.Top - comboRect.Top);
      }

      private Rectangle GetEditAreaRectangle()
      {
        Rectangle comboRect = GetComboWindowRectangle();
        Rectangle editRect = GetEditWindowRectangle();
        int x = editRect.Left - comboRect.Left;
        int y = this._childEditVerticalOffset;
        int w = editRect.Width;
        // For example, a combo 30 high with an offset of 4 gives an area starting at y 4 with
        // height 22.
        int h = comboRect.Height - this._childEditVerticalOffset * 2;
        return new Rectangle(x, y, w, h);
      }

      private void AlignEditWindowMiddle()
      {
        if (this._comboBox == null)
        {
          return;
        }

        if (this._childEditHandle == IntPtr.Zero)
        {
          return;
        }

        Rectangle comboRect = GetComboWindowRectangle();
        Rectangle editRect = GetEditWindowRectangle();

        int editWidth = editRect.Width;
        // For example, a PreferredHeight of 28 with an offset of 3 gives an edit height of 22. In
        // a combo 34 high, the top is then (34 - 22) / 2 = 6.
        int editHeight = this._comboBox.PreferredHeight - this._childEditVerticalOffset * 2;

        int left = editRect.Left - comboRect.Left;
        int top = (comboRect.Height - editHeight) / 2;
        NativeMethods.MoveWindow(this._childEditHandle, left, top, editWidth, editHeight, true);
      }

      private void DrawEditAreaBackground()
      {
        if (this._comboBox == null || this._childEditHandle == IntPtr.Zero)
        {
          return;
        }
        using (var graphs = Graphics.FromHwnd(this._comboBox.Handle))
        using (var backBrush = new SolidBrush(this._comboBox.Enabled ? this._comboBox.BackColor : SystemColors.Control))
        {
          // This fill draws over what the base paint produced, covering the band around the moved
          // edit window.
          graphs.FillRectangle(backBrush, GetEditAreaRectangle());
        }
      }

      public void Dispose()
      {
        if (_disposed)
          return;

        // The handle is released before the events are detached, so WndProc stops receiving
        // messages.
        this.ReleaseHandle();
        if (this._comboBox != null)
        {
          this._comboBox.HandleCreated -= new EventHandler(this.OnHandleCreated);
          this._comboBox.HandleDestroyed -= new EventHandler(this.OnHandleDestroyed);
        }
        this._comboBox = null;
        _disposed = true;
      }
    }
  }
}
