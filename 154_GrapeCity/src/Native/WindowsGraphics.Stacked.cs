using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using TextBlockLine = GrapeCity.Spreadsheet.UI.RichTextLayout.TextBlockLine;

namespace GrapeCity.Native
{
    public partial class WindowsGraphics
    {
        /// <summary>
        /// Plain text at rotation 255 (stacked, one character under another): drawn, or with
        /// paint false measured into rect (a negative side unbounded), through the vertical rich
        /// text layout in textPainting.Font. The callers have zoomed the font already, so the
        /// layout runs at zoom 1.
        /// </summary>
        private void DrawStackedText(IntPtr hdc, ref FormatResult content, ref Rect rect, ref TextPaintingData textPainting, TextFormatFlags flags, Workbook workbook, bool paint)
        {
            double zoomFactor = textPainting.ZoomFactor;
            textPainting.ZoomFactor = 1.0;
            var richText = new RichText(content.UnformattedText);
            richText.Format(ref textPainting.Font);
            if (paint)
            {
                DrawRichText(ref hdc, richText, ref rect, ref textPainting, flags, workbook);
            }
            else
            {
                SizeInt size = MeasureRichTextSize(workbook, richText, new SizeInt(rect.Width, rect.Height), ref textPainting, flags);
                rect.Width = size.Width;
                rect.Height = size.Height;
            }
            textPainting.ZoomFactor = zoomFactor;
        }

        /// <summary>Sets the context's text colour (GDI COLORREF order, no alpha).</summary>
        private void ApplyTextColor(ref GrapeCity.Spreadsheet.Color color)
        {
            int argb = color.ToArgb();
            GdiNative.SetTextColor(deviceContext, ((argb & 0xff) << 0x10) | (argb & 0xff00) | ((argb & 0xff0000) >> 0x10));
        }

        /// <summary>The width of length characters of text from start in the selected font.</summary>
        [SecuritySafeCritical]
        private unsafe int m_bh(string text, int start, int length)
        {
            SizeInt size = default(SizeInt);
            fixed (char* chars = text)
            {
                GdiNative.GetTextExtentPoint32(deviceContext, chars + start, length, ref size);
            }
            return size.Width;
        }

        /// <summary>
        /// The General-format text of a number that fits width pixels in the selected font: at most 11 characters (12 with a
        /// minus sign), with fewer significant digits (the exponent form where the number needs it) until it fits, as the
        /// General format shortens a number to its column. Null when the value is no number or no form fits.
        /// </summary>
        private string GetAutoNumberFormatText(object value, int width)
        {
            if (!(value is double number))
                return null;
            int maxLength = number < 0 ? 12 : 11;
            for (int digits = 11; digits >= 1; digits--)
            {
                string text = number.ToString("G" + digits.ToString(CultureInfo.InvariantCulture), CultureInfo.CurrentCulture);
                if (text.Length <= maxLength && m_bh(text, 0, text.Length) <= width)
                    return text;
            }
            return null;
        }

        /// <summary>
        /// The left inset of a list box item's text, in pixels at dpi: a text box's default inset (DrawingML bodyPr lIns,
        /// 91440 EMU = 0.1 inch). The font size is not read: no caller shows how it would change the inset.
        /// </summary>
        internal static double GetTextBoxMargin(double fontSize, double dpi) => 91440.0 / 914400.0 * dpi;

        /// <summary>
        /// The drawing surface's text format for GDI text flags: the alignment, ellipsis and
        /// vertical-text bits have the same values in both; word break becomes Wrap.
        /// </summary>
        internal static DrawingTextFormat ToDGTextFormat(TextFormatFlags flags)
        {
            const TextFormatFlags same = TextFormatFlags.HorizontalCenter | TextFormatFlags.Right | TextFormatFlags.VerticalCenter
                | TextFormatFlags.Bottom | TextFormatFlags.EndEllipsis | TextFormatFlags.EastAsianVerticalText | TextFormatFlags.VerticalText
                | TextFormatFlags.HorizontalJustify | TextFormatFlags.HorizontalDistributed | TextFormatFlags.VerticalDistributed
                | TextFormatFlags.VerticalJustify;
            var format = (DrawingTextFormat)(long)(flags & same);
            if ((flags & TextFormatFlags.WordBreak) != 0)
            {
                format |= DrawingTextFormat.Wrap;
            }
            return format;
        }

        /// <summary>The text flags of a text frame's alignments (left and top are the zero flags).</summary>
        internal static TextFormatFlags ToTextFormatFlags(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            TextFormatFlags flags = TextFormatFlags.Default;
            switch (vertical)
            {
                case VerticalAlignment.Center: flags |= TextFormatFlags.VerticalCenter; break;
                case VerticalAlignment.Bottom: flags |= TextFormatFlags.Bottom; break;
                case VerticalAlignment.Justify: flags |= TextFormatFlags.VerticalJustify; break;
                case VerticalAlignment.Distributed: flags |= TextFormatFlags.VerticalDistributed; break;
            }
            switch (horizontal)
            {
                case HorizontalAlignment.Center:
                case HorizontalAlignment.CenterAcrossSelection: flags |= TextFormatFlags.HorizontalCenter; break;
                case HorizontalAlignment.Right: flags |= TextFormatFlags.Right; break;
                case HorizontalAlignment.Fill: flags |= TextFormatFlags.HorizontalFill; break;
                case HorizontalAlignment.Justify: flags |= TextFormatFlags.HorizontalJustify; break;
                case HorizontalAlignment.Distributed: flags |= TextFormatFlags.HorizontalDistributed; break;
            }
            return flags;
        }

        /// <summary>
        /// Orders measured lines (width, spaces, line) by width, so the widest comes last (dbr).
        /// </summary>
        private sealed class SegmentSortOrder : IComparer<Tuple<int, int, TextBlockLine>>
        {
            internal static readonly SegmentSortOrder dbr = new SegmentSortOrder();

            public int Compare(Tuple<int, int, TextBlockLine> x, Tuple<int, int, TextBlockLine> y)
            {
                return x.Item1.CompareTo(y.Item1);
            }
        }
    }
}
