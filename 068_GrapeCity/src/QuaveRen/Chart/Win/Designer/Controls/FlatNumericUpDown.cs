/*
 * Gives a numeric up-down box a flat look in two parts: its own WndProc redraws the outer frame,
 * and the child control holding the spin buttons is handed to an UpDownButtonsWindow that paints
 * those buttons. Frame restyling happens only while BorderStyle is Fixed3D; other styles pass
 * every message straight to the base control. Focus changes call Invalidate so the border color
 * follows focus.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Win.Support;
namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	using Graphics = System.Drawing.Graphics;
    [ToolboxBitmap(typeof(NumericUpDown))]
    internal class FlatNumericUpDown : NumericUpDown
    {
        private const int WM_PAINT = 0x000F;
        private const int WM_NCPAINT = 0x0085;

        public FlatNumericUpDown()
        {
            SetStyle(ControlStyles.DoubleBuffer, true);
        }

        /// <summary>
        /// Set when the spin-button child is added; from then on the wrapper receives that child's
        /// window messages.
        /// </summary>
        private UpDownButtonsWindow upDownButtons;

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // The child is matched by its runtime type name containing UpDownButtons; if no added
            // child matches, the field stays null and the buttons keep their native look.
            if (e.Control.GetType().Name.IndexOf("UpDownButtons") >= 0)
            {
                upDownButtons = new UpDownButtonsWindow(e.Control, this);
            }
        }

        #region Painting
        private void PaintFlatControlBorder(Control ctrl, Graphics g)
        {
            int x = 0;
            int y = 0;
            int width = ctrl.Width;
            int height = ctrl.Height;
            Rectangle rect = new Rectangle(x, y, width, height);
            if (ctrl.Focused && ctrl.Enabled)
            {
                ControlPaint.DrawBorder(g, rect, ChartPalette2.BorderColor, ButtonBorderStyle.Solid);
            }
            else
            {
                ControlPaint.DrawBorder(g, rect, ChartPalette2.LightBlue, ButtonBorderStyle.Solid);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Only the Fixed3D style is repainted here; for it, a window DC covering the frame is
            // taken for each message and released at the end.
            switch (BorderStyle)
            {
                case BorderStyle.Fixed3D:
                    {
                        IntPtr hdc = NativeMethods2.GetWindowDC(Handle);
                        Graphics g = Graphics.FromHdc(hdc);
                        switch (m.Msg)
                        {
                            case WM_PAINT:
                                base.WndProc(ref m);

                                // After the native paint, a 1-pixel rectangle in the back color,
                                // or the control color when disabled, covers the inner line of the
                                // 3D edge before the flat border goes over the outermost pixels.
                                using (Pen p = new Pen(Enabled ? BackColor : SystemColors.Control, 1))
                                {
                                    g.DrawRectangle(p, new Rectangle(1, 1, Width - 2, Height - 3));
                                }
                                PaintFlatControlBorder(this, g);
                                break;
                            // The frame is painted natively first and then covered the same way as
                            // in WM_PAINT; the result of 1 is set after the base handler has run.
                            case WM_NCPAINT:
                                base.WndProc(ref m);
                                using (Pen p2 = new Pen(Enabled ? BackColor : SystemColors.Control, 1))
                                {
                                    g.DrawRectangle(p2, new Rectangle(1, 1, Width - 2, Height - 3));
                                }
                                PaintFlatControlBorder(this, g);
                                m.Result = (IntPtr)1;
                                break;
                            default:
                                base.WndProc(ref m);
                                break;
                        }
                        g.Dispose();
                        NativeMethods2.ReleaseDC(m.HWnd, hdc);
                        break;
                    }
                default:
                    base.WndProc(ref m);
                    break;
            }
        }
        #endregion

        #region Mouse & Focus Events
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }
        #endregion
    }
}
