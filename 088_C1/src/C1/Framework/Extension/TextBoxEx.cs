/*
 * Draws a string over a TextBox so it matches the control's own text layout. It maps the box's
 * right-to-left setting, alignment and line mode to TextRenderer flags, and places the text in the
 * edit control's native formatting rectangle.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace C1.Framework.Extension
{
    internal static class TextBoxEx
    {
        public static void DrawText(this TextBox textBox, Graphics graphics, string text, Color foreColor, Color backColor)
        {
            TextFormatFlags flags = TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl;

            if (textBox.RightToLeft == RightToLeft.Yes)
            {
                flags |= TextFormatFlags.RightToLeft;
            }

            switch (textBox.TextAlign)
            {
                case HorizontalAlignment.Center:
                    flags |= TextFormatFlags.HorizontalCenter;

                    break;
                case HorizontalAlignment.Right:
                    // With right-to-left on, the two side alignments swap: Right maps to Default
                    // here, and Left maps to Right below.
                    flags |= textBox.RightToLeft == RightToLeft.Yes ? TextFormatFlags.Default : TextFormatFlags.Right;

                    break;
                default:
                    flags |= textBox.RightToLeft == RightToLeft.Yes ? TextFormatFlags.Right : TextFormatFlags.Default;

                    break;
            }

            C1.Util.Win.Win32.RECT rect = (C1.Util.Win.Win32.RECT)Rectangle.Empty;
            // Queries the control's formatting rectangle (EM_GETRECT) so the text lands where the
            // control itself would draw it.
            C1.Util.Win.Win32.SendMessage(textBox.Handle, C1.Util.Win.Win32.EM_GETRECT, IntPtr.Zero, ref rect);

            Rectangle rc = rect.ToRectangle();

            if (textBox.Multiline && textBox.WordWrap)
            {
                flags |= TextFormatFlags.WordBreak;

                // Padding is subtracted only for word-wrapped multiline boxes; multiline without
                // word wrap gets neither WordBreak nor SingleLine.
                rc.Y += textBox.Padding.Top;
                rc.X += textBox.Padding.Left;
                rc.Width -= textBox.Padding.Horizontal;
                rc.Height -= textBox.Padding.Vertical;
            }
            else if (!textBox.Multiline)
            {
                flags |= TextFormatFlags.SingleLine;
            }

            TextRenderer.DrawText(graphics, text, textBox.Font, rc, foreColor, backColor, flags);
        }
    }
}
