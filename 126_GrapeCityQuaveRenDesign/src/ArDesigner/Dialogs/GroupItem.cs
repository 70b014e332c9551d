/*
 * Paints a group label as a filled box with an optional raised 3D border and text inset by a fixed
 * padding, and measures the size such a box needs. CalcSize adds twice the padding, scaled from 96
 * DPI, to the measured text size.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
    internal class GroupItem
    {
        public int index;
        public string Name;
        public Rectangle Rect;
        static int Padding = 4;

        public static void Paint(string text, Graphics graphics, Rectangle rect, Font font, Color bgColor, bool noBorder)
        {
            using (SolidBrush brush = new SolidBrush(bgColor))
            {
                Rectangle rect2 = rect;
                if (noBorder == false)
                {
                    ControlPaint.DrawBorder3D(graphics, rect2, Border3DStyle.Raised, Border3DSide.All);
                }
                // Negative inflation shrinks the area by the system 3D border size on each side,
                // so the fill leaves the border visible; the inset applies even when no border is
                // drawn.
                rect2.Inflate(-SystemInformation.Border3DSize.Height, -SystemInformation.Border3DSize.Width);
                graphics.FillRectangle(brush, rect2);
            }
            using (SolidBrush brush2 = new SolidBrush(Color.FromKnownColor(KnownColor.ControlText)))
            {
                graphics.DrawString(text, font, brush2, rect.Left + Padding, rect.Top + Padding);
            }
        }

        public static Size CalcSize(string text, Font font, Graphics measureGraphics)
        {
            Size size = Size.Ceiling(CalcTextSize(text, font, measureGraphics));

            // At 96 DPI this adds 8 pixels; at 144 DPI it adds 12.
            int extraWidth = (int)(Padding * 2 * measureGraphics.DpiX / 96.0f);
            int extraHeight = (int)(Padding * 2 * measureGraphics.DpiY / 96.0f);

            return new Size(size.Width + extraWidth, size.Height + extraHeight);
        }

        public static SizeF CalcTextSize(string sText, Font theFont, Graphics measureGraphics)
        {
            return measureGraphics.MeasureString(sText, theFont);
        }
    }
}
