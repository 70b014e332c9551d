/*
 * Copies an IStyle into a per-cell style holding background, vertical alignment, bottom padding
 * and four borders whose widths are stored as whole twips. Extension methods then decide whether a
 * cell shows a background or borders, and how wide its borders really are. A border with no style,
 * style None, no color or zero width counts as absent.
 */
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
    internal class CellStyle
    {
        public CellStyle(IStyle style)
        {
            // With no source style, every property keeps its default and all four borders stay
            // null.
            if (style == null)
                return;

            BackgroundColor = style.BackgroundColor;
            VerticalAlign = style.VerticalAlign;
            // Border widths are converted to twips and truncated to whole numbers.
            TopBorder = new BorderPropertiesDescriptor
                {
                    BorderColor = style.GetTopBorderColor(),
                    BorderStyle = style.GetTopBorderStyle(),
                    Width = (int)style.GetTopBorderWidth().ToTwips()
                };
            BottomBorder = new BorderPropertiesDescriptor
                {
                    BorderColor = style.GetBottomBorderColor(),
                    BorderStyle = style.GetBottomBorderStyle(),
                    Width = (int)style.GetBottomBorderWidth().ToTwips()
                };
            LeftBorder = new BorderPropertiesDescriptor
                {
                    BorderColor = style.GetLeftBorderColor(),
                    BorderStyle = style.GetLeftBorderStyle(),
                    Width = (int)style.GetLeftBorderWidth().ToTwips()
                };
            RightBorder = new BorderPropertiesDescriptor
            {
                BorderColor = style.GetRightBorderColor(),
                BorderStyle = style.GetRightBorderStyle(),
                Width = (int)style.GetRightBorderWidth().ToTwips()
            };
            PaddingBottom = style.PaddingBottom;
        }

        /// <summary>
        /// Zeroes the bottom padding, the only padding this style holds.
        /// </summary>
        public void RemovePadding() => PaddingBottom = Length.Zero;

        public Length PaddingBottom { get; set; }

        public string VerticalAlign { get; set; }

        public string BackgroundColor { get; set; }

        public BorderPropertiesDescriptor TopBorder { get; set; }

        public BorderPropertiesDescriptor BottomBorder { get; set; }

        public BorderPropertiesDescriptor LeftBorder { get; set; }

        public BorderPropertiesDescriptor RightBorder { get; set; }
    }

    static class CellStyleExtension
    {
        /// <summary>
        /// A nine-character color starting with #00 is read as #AARRGGBB with zero alpha, so a
        /// fully transparent color counts as no background.
        /// </summary>
        public static bool HasBackground(this CellStyle style) =>
            style != null &&
            !string.IsNullOrEmpty(style.BackgroundColor) &&
            style.BackgroundColor != DocxConstants.TransparentColor &&
            !(style.BackgroundColor.Length == 9 && style.BackgroundColor.StartsWith("#00"));

        public static Length GetActualLeftBorderWidth(this CellStyle style)
        {
            return style != null ? ActualBorderWidth(style.LeftBorder) : Length.Zero;
        }

        private static Length ActualBorderWidth(BorderPropertiesDescriptor border)
        {
            // A missing border gives Length.Empty rather than zero, while a null style gives zero.
            if (border == null) return Length.Empty;
            var bStyle = border.BorderStyle;
            if (string.IsNullOrEmpty(bStyle) || bStyle.Equals("None")
                || string.IsNullOrEmpty(border.BorderColor) || border.Width == 0)
                return Length.Zero;
            // Stored twips become a length; for example, a Width of 20 gives 1pt.
            return Length.FromTwips(border.Width, Length.Unit.Point);
        }

        public static Length GetActualRightBorderWidth(this CellStyle style)
        {
            return style != null ? ActualBorderWidth(style.RightBorder) : Length.Zero;
        }

        /// <summary>
        /// True when any one of the four sides is visible.
        /// </summary>
        public static bool HasBorders(this CellStyle descriptor) =>
            HasBorder(descriptor.TopBorder) ||
            HasBorder(descriptor.BottomBorder) ||
            HasBorder(descriptor.LeftBorder) ||
            HasBorder(descriptor.RightBorder);

        public static bool HasBorder(this BorderPropertiesDescriptor descriptor)
        {
            // Uses the same visibility test as ActualBorderWidth, with a missing border counting
            // as none.
            if (descriptor == null) return false;

            var style = descriptor.BorderStyle;
            if (string.IsNullOrEmpty(style) || style.Equals("None")
                || string.IsNullOrEmpty(descriptor.BorderColor) || descriptor.Width == 0)
                return false;

            return true;
        }
    }

    /// <summary>
    /// Width is in twips, as filled in by CellStyle.
    /// </summary>
    internal class BorderPropertiesDescriptor
    {
        public string BorderStyle { get; set; }
        public string BorderColor { get; set; }
        public int Width { get; set; }
    }
}
