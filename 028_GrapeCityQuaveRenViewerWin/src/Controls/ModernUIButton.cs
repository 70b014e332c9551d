/*
 * A button with two looks chosen by SetMode. The Modern look is flat, borderless and white on the
 * main color, and is painted clipped to a rounded rectangle inset 3 pixels. Any other theme uses
 * the standard style with a one-pixel border. OnPaint also forces the back color to track Enabled
 * in the Modern look.
 */
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    internal class ModernUIButton : Button
    {
        private UITheme _mode = UITheme.Modern;

        public ModernUIButton()
        {
            SetMode(_mode);
        }

        public void SetMode(UITheme mode)
        {
            _mode = mode;
            switch (mode)
            {
                case UITheme.Modern:
                    BackColor = ModernColors.Main;
                    FlatStyle = FlatStyle.Flat;
                    ForeColor = Color.White;
                    FlatAppearance.BorderSize = 0;
                    // Returning here skips the one-pixel border that the other themes get below.
                    return;
                default:
                    BackColor = Color.White;
                    FlatStyle = FlatStyle.Standard;
                    ForeColor = SystemColors.ControlText;
                    break;
            }
            FlatAppearance.BorderSize = 1;
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            if(_mode == UITheme.Modern)
            {
                pevent.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                pevent.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                // The whole clip area is first painted white so the corners outside the rounded
                // shape show white.
                pevent.Graphics.FillRectangle(new SolidBrush(Color.White), pevent.ClipRectangle);
                // For a 100×30 button the shape is (3, 3, 94, 24), leaving a 3-pixel margin that
                // the base painting cannot draw into.
                var r = new Region(CreateRoundedRect(new Rectangle(3, 3, Width - 6, Height - 6)));
                pevent.Graphics.Clip = r;
                if (Enabled)
                {
                    // The back color follows Enabled: the main color when enabled, the secondary
                    // color when disabled.
                    if (BackColor != ModernColors.Main)
                        BackColor = ModernColors.Main;
                }
                else
                {
                    if (BackColor != ModernColors.Secondary)
                        BackColor = ModernColors.Secondary;
                }
                base.OnPaint(pevent);
            }
            else
            {
                base.OnPaint(pevent);
            }
        }

        /// <summary>
        /// Traces four quarter arcs clockwise from the top-left corner, each in a 6×6 box, which
        /// gives a corner radius of 3. For (3, 3, 94, 24) the right-hand boxes start at X = 97 − 6
        /// = 91 and the lower boxes at Y = 27 − 6 = 21.
        /// </summary>
        private static GraphicsPath CreateRoundedRect(Rectangle rect)
        {
            int l = rect.Left;
            int t = rect.Top;
            int w = rect.Width;
            int h = rect.Height;
            var r = new Rectangle(rect.Location, new Size(3*2, 3*2));
            var gp = new GraphicsPath();
            gp.AddArc(r, 180, 90);
            r.X = rect.Right - (3 * 2);
            gp.AddArc(r, 270, 90);
            r.Y = rect.Bottom - (3 * 2);
            gp.AddArc(r, 0, 90);
            r.X = rect.Left;
            gp.AddArc(r, 90, 90);
            gp.CloseFigure();
            return gp;
        }
    }
}
