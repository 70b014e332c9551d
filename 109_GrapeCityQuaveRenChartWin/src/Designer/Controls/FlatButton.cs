/*
 * Draws a Windows Forms button entirely by hand: a vertical gradient backdrop that switches to hot
 * colors while the pointer is over it, a one-pixel solid border, centered text, and a dotted focus
 * border two pixels inside the edge. Focus and mouse events only flip state and invalidate, and
 * OnPaint reads that state to redraw.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
    [ToolboxBitmap(typeof(Button))]
    internal class FlatButton : Button
    {

        private bool isHovering = false;

        public FlatButton()
        {
            // UserPaint makes OnPaint the only drawing, and ResizeRedraw repaints the whole face
            // after a size change so the gradient stretches to the new size.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle buttonRect = new Rectangle(Point.Empty, this.Size);

            PaintGradientBackdrop(this, e.Graphics, isHovering);
            ControlPaint.DrawBorder(e.Graphics, buttonRect, ColorScheme.BorderColor, ButtonBorderStyle.Solid);

            using (Brush text = new SolidBrush(Enabled ? SystemColors.ControlText : SystemColors.ControlDarkDark))
            {
                StringFormat stf = new StringFormat();
                // Show draws a character marked with an ampersand as an underlined mnemonic
                // instead of printing the ampersand.
                stf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                stf.Alignment = StringAlignment.Center;
                stf.LineAlignment = StringAlignment.Center;
                // Text that doesn't fit is cut at a word boundary with an ellipsis.
                stf.Trimming = StringTrimming.EllipsisWord;
                e.Graphics.DrawString(this.Text, this.Font, text, buttonRect, stf);
            }

            if (this.Focused)
            {
                buttonRect.Inflate(-2, -2);
                ControlPaint.DrawBorder(e.Graphics, buttonRect, ColorScheme.BorderColor, ButtonBorderStyle.Dotted);
            }
        }

        /// <summary>
        /// This method is public and static so other controls can reuse the same backdrop. A
        /// disabled control gets the single normal start color whatever isHot is.
        /// </summary>
        public static void PaintGradientBackdrop(Control ctrl, Graphics g, bool isHot)
        {
            Rectangle rect = new Rectangle(Point.Empty, ctrl.Size);
            DrawBackground(g, ctrl.Enabled ? (isHot ? new GradientStop.GradientColors(ColorScheme.HotStartColor, ColorScheme.HotEndColor) : new GradientStop.GradientColors(ColorScheme.NormalStartColor, ColorScheme.NormalEndColor)) : new GradientStop.GradientColors(ColorScheme.NormalStartColor), rect);
        }

        private static void DrawBackground(Graphics g, GradientStop.GradientColors colors, Rectangle rect)
        {
            if (rect.Width <= 0)
                return;
            if (rect.Height <= 0)
                return;

            Brush brush;
            // Equal start and end colors are filled with a solid brush, and empty rectangles are
            // skipped before any brush is made.
            if (colors.StartColor != colors.EndColor)
                brush = new LinearGradientBrush(rect, colors.StartColor, colors.EndColor, LinearGradientMode.Vertical);
            else
                brush = new SolidBrush(colors.StartColor);

            using (brush)
                g.FillRectangle(brush, rect);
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

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Only the first move after entering sets the flag and repaints; later moves do
            // nothing until OnMouseLeave clears it.
            if (!isHovering)
            {
                isHovering = true;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (isHovering)
            {
                isHovering = false;
                Invalidate();
            }
        }
    }
}
