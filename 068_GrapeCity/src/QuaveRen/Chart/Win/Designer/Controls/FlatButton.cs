/*
 * Replaces the standard button look with an owner-drawn flat button: a vertical gradient backdrop
 * that changes colors while the mouse is over it, a solid palette border, centered text and a
 * dotted inner focus frame. Focus and mouse events only update state and call Invalidate, so every
 * change of look goes through OnPaint. PaintGradientBackdrop is public and static so another
 * control can paint the same backdrop with its own hover flag.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Win.Support;
using GradientPair = GrapeCity.QuaveRen.Chart.Win.Support.HsbColor.GradientPair;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	using Graphics = System.Drawing.Graphics;
    [ToolboxBitmap(typeof(Button))]
    internal class FlatButton : Button
    {
        #region Ctor & Members

        public FlatButton()
        {
            // With UserPaint and AllPaintingInWmPaint, all drawing happens in OnPaint into an
            // off-screen buffer with no separate background erase, which avoids flicker;
            // ResizeRedraw repaints the whole face when the size changes.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Set on the first mouse move over the button and cleared when the mouse leaves; OnPaint
        /// reads it to pick the hover gradient.
        /// </summary>
        private bool isHovering;
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            // Draw the button background as required.
            Rectangle rect = new Rectangle(Point.Empty, Size);
            PaintGradientBackdrop(this, e.Graphics, isHovering);
            // The border and then the text are drawn after the backdrop so the fill cannot cover
            // them.
            ControlPaint.DrawBorder(e.Graphics, rect, ChartPalette2.BorderColor, ButtonBorderStyle.Solid);

            // Print the text
            using (Brush textBrush = new SolidBrush(Color.FromKnownColor(Enabled ? KnownColor.ControlText : KnownColor.ControlDarkDark)))
            {
                StringFormat sf = new StringFormat();
                // Show makes an ampersand in Text underline the following character instead of
                // printing the ampersand.
                sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                sf.Trimming = StringTrimming.EllipsisWord;
                e.Graphics.DrawString(Text, Font, textBrush, rect, sf);
            }

            // Draw the focus rectangle.
            if (Focused)
            {
                // Take off 2 pixels from each side.
                rect.Inflate(-2, -2);
                ControlPaint.DrawBorder(e.Graphics, rect, ChartPalette2.BorderColor, ButtonBorderStyle.Dotted);
            }
        }

        public static void PaintGradientBackdrop(Control ctrl, Graphics g, bool isHot)
        {
            // Draw the button background as required.
            Rectangle rect = new Rectangle(Point.Empty, ctrl.Size);
            // Enabled and hovered gives the highlight gradient, enabled and idle the blue
            // gradient, and disabled a one-color pair, which DrawBackground fills with a solid
            // brush whenever start and end are equal.
            DrawBackground(g, ctrl.Enabled ? isHot ?
                new GradientPair(ChartPalette2.HighlightColor, ChartPalette2.WarmHighlightColor) :
                new GradientPair(ChartPalette2.LightBlue, ChartPalette2.MidBlue) :
                new GradientPair(ChartPalette2.LightBlue), rect);
        }

        #region Background related
        private static void DrawBackground(Graphics g, GradientPair colors, Rectangle rect)
        {
            // Returns early on an empty rectangle, because a LinearGradientBrush cannot be built
            // from a zero-width or zero-height rectangle.
            if (rect.Width <= 0 || rect.Height <= 0)
                return;

            // The cast gives both branches the common Brush type, so one using block disposes
            // whichever brush was made.
            Brush brush = (colors.Start == colors.End)
                ? new SolidBrush(colors.Start)
                : (Brush)new System.Drawing.Drawing2D.LinearGradientBrush(
                          rect, colors.Start, colors.End,
                          System.Drawing.Drawing2D.LinearGradientMode.Vertical);

            using (brush)
            {
                g.FillRectangle(brush, rect);
            }
        }
        #endregion

        #region Focus & Selection events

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

            // Only the first move after entering repaints; later moves leave the state and the
            // face unchanged.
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
        #endregion
    }
}
