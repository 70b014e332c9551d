/*
 * A tool-strip text box whose text is vertically centred. The constructor makes the inner TextBox
 * multiline without wrapping and attaches a TextBoxNativeWindowListener. The listener subclasses
 * the TextBox handle when the handle is created and releases it when the handle is destroyed.
 * After size, font or position-changing messages it recomputes the edit control's formatting
 * rectangle. Disposing the text box disposes the listener, which unhooks its events.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Behaviors;
using System.Security;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
  // The engine's own GrapeCity.QuaveRen.NativeMethods would be found first.
  using NativeMethods = GrapeCity.QuaveRen.Viewer.Win.Behaviors.NativeMethods;
  // Overrode the behaviors of the original ToolStripTextBox that achieves that:
  // 1. Text is vertically centered.
  internal sealed class TouchModeToolStripTextBox : ToolStripTextBox
  {
    TextBoxNativeWindowListener _textBoxListener;
    private bool _disposed;

    public TouchModeToolStripTextBox()
    {
      // EM_SETRECTNP only affects multiline edit controls, so Multiline is needed. WordWrap false
      // keeps the text on a single line.
      this.TextBox.Multiline = true;
      this.TextBox.WordWrap = false;
      this._textBoxListener = new TextBoxNativeWindowListener(TextBox);
    }

    protected override void Dispose(bool disposing)
    {
      // This guard makes repeated Dispose calls harmless.
      if (_disposed)
        return;

      if (disposing && this._textBoxListener != null)
      {
        this._textBoxListener.Dispose();
        this._textBoxListener = null;
      }
      base.Dispose(disposing);
      _disposed = true;
    }
  }

  /// <summary>
  /// Subclasses the TextBox's native window so that it sees its messages and can reposition the
  /// text.
  /// </summary>
  [SecuritySafeCritical]
  internal sealed class TextBoxNativeWindowListener : NativeWindow, IDisposable
  {
    private const int WM_WINDOWPOSCHANGING = 0x0046;
    private const int EM_SETRECTNP = 0x00B4;

    private TextBox _textBox = null;
    private bool _disposed;

    public TextBoxNativeWindowListener(TextBox textBox)
    {
      this._textBox = textBox;
      this._textBox.HandleCreated += new EventHandler(this.TextBox_HandleCreated);
      this._textBox.HandleDestroyed += new EventHandler(this.TextBox_HandleDestroyed);
    }

    private void TextBox_HandleCreated(object sender, EventArgs e)
    {
      // AssignHandle routes the TextBox's messages through WndProc below.
      this.AssignHandle(this._textBox.Handle);
    }

    private void TextBox_HandleDestroyed(object sender, EventArgs e)
    {
      this.ReleaseHandle();
    }

    protected override void WndProc(ref Message m)
    {
      // The base call runs first, so the control has applied the new size or font before the
      // rectangle is recomputed.
      base.WndProc(ref m);
      switch (m.Msg)
      {
        case NativeMethods.WM_SIZE:
        case NativeMethods.WM_SETFONT:
        case WM_WINDOWPOSCHANGING:
          AlignTextMiddle();
          break;
      }
    }

    internal void AlignTextMiddle()
    {
      if (this._textBox == null)
      {
        return;
      }

      NativeMethods.RECT outRect = new NativeMethods.RECT();
      NativeMethods.GetWindowRect(new HandleRef(this, this._textBox.Handle), ref outRect);

      // EM_GETMARGINS packs the left margin into the low word and the right margin into the high
      // word.
      int inOutMargin = NativeMethods.SendMessage(this._textBox.Handle, NativeMethods.EM_GETMARGINS, 0, 0);
      int leftIn = NativeMethods.LoWord(inOutMargin);
      int rightOut = NativeMethods.HiWord(inOutMargin);

      int textHeight = this._textBox.PreferredHeight;
      // if there is no border, adjust the PreferredHeight by adding 2 x BORDER to correctly calculate
      // the dimensioning needed to display the text in the TextBox control.
      if (this._textBox.BorderStyle == BorderStyle.None)
        textHeight += SystemInformation.BorderSize.Height * 2;

      // For example, a window 30 high with a text height of 20 gives a margin of 5, so the
      // rectangle spans from top 5 to bottom 25.
      float margin = (outRect.Bottom - outRect.Top - textHeight) / 2f;

      NativeMethods.RECT cRect = new NativeMethods.RECT();
      cRect.Left = leftIn;
      // The window rectangle is in screen coordinates, so only its width is used to get the
      // client-relative right edge.
      cRect.Right = outRect.Right - outRect.Left - rightOut;
      cRect.Top = (int)margin;
      cRect.Bottom = cRect.Top + textHeight;
      NativeMethods.SendMessage(this._textBox.Handle, EM_SETRECTNP, 0, ref cRect);
    }

    public void Dispose()
    {
      if (_disposed)
        return;

      // The handle is released before the events are unhooked, so no further messages arrive.
      this.ReleaseHandle();
      if (this._textBox != null)
      {
        this._textBox.HandleCreated -= new System.EventHandler(this.TextBox_HandleCreated);
        this._textBox.HandleDestroyed -= new System.EventHandler(this.TextBox_HandleDestroyed);
        this._textBox = null;
      }
      _disposed = true;
    }
  }
}
