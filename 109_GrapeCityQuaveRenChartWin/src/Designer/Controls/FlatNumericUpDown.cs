/*
 * Gives a numeric up-down control a flat look. When a child control whose type name contains a
 * string from ResourceKeys is added, it is wrapped in UpDownButtons so the spin buttons are drawn
 * flat. When its border style is Fixed3D, the control itself overpaints the native 3D edge in
 * WndProc and draws a one-pixel border colored by focus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
    [ToolboxBitmap(typeof(NumericUpDown))]
    internal class FlatNumericUpDown : NumericUpDown
    {
        private UpDownButtons upDownButtons;

        public FlatNumericUpDown()
        {
            SetStyle(ControlStyles.DoubleBuffer, true);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            // OnControlAdded runs for each child added to the control, and children whose type
            // name lacks that string are left as they are.
            if (e.Control.GetType().Name.IndexOf(ResourceKeys.atk(45825)) < 0) return;

            upDownButtons = new UpDownButtons(e.Control, this);
        }

        private void PaintFlatControlBorder(Control ctrl, Graphics g)
        {
            Rectangle r = new Rectangle(0, 0, ctrl.Width, ctrl.Height);

            // enabled holds focus and Enabled together; only when both are true is the border
            // drawn in BorderColor.
            var enabled = ctrl.Focused && ctrl.Enabled;

            Color color;
            if (enabled)
                color = ColorScheme.BorderColor;
            else
                color = ColorScheme.NormalStartColor;

            ControlPaint.DrawBorder(g, r, color, ButtonBorderStyle.Solid);
        }

        protected override void WndProc(ref Message m)
        {
            // Only a Fixed3D border is replaced; other border styles pass every message straight
            // to the base handler.
            switch (base.BorderStyle)
            {
                case System.Windows.Forms.BorderStyle.Fixed3D:
                    IntPtr hDC = NativeMethods.GetWindowDC(Handle);
                    using (Graphics g = Graphics.FromHdc(hDC))
                    {
                        switch (m.Msg)
                        {
                            case NativeMethods.WM_ERASEBKGND:
                                base.WndProc(ref m);
                                // A 1-pixel pen in the back color, or the control color when
                                // disabled, covers the native inner edge, measured in the window
                                // DC's coordinates.
                                using (Pen p = new Pen(Enabled ? BackColor : SystemColors.Control, 1))
                                    g.DrawRectangle(p, new Rectangle(1, 1, Width - 2, Height - 3));
                                PaintFlatControlBorder(this, g);
                                // Returning 1 marks the background as erased.
                                m.Result = (IntPtr)1;
                                break;
                            case NativeMethods.WM_PAINT:
                                base.WndProc(ref m);
                                using (Pen p = new Pen(Enabled ? BackColor : SystemColors.Control, 1))
                                    g.DrawRectangle(p, new Rectangle(1, 1, Width - 2, Height - 3));
                                PaintFlatControlBorder(this, g);
                                break;
                            default:
                                base.WndProc(ref m);
                                break;
                        }
                    }
                    NativeMethods.ReleaseDC(m.HWnd, hDC);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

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
    }
}
