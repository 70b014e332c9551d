/*
 * Translates the writer's own enum values, and small byte codes for line-end sizes, into the Open
 * XML SDK enum values used in spreadsheet and drawing markup. Each method is an extension on its
 * source type and is a single switch with one return per handled value, so callers can convert
 * inline while building elements. Any value without a case throws instead of falling back to a
 * default, so a member added to a source enum needs a case here too. The aliases above pick the
 * Spreadsheet or Drawing variant where both SDK namespaces define an enum of the same name.
 */
using System;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.SpreadBuilder.Printing;
using GrapeCity.SpreadBuilder.Style;
using BorderStyleValues = DocumentFormat.OpenXml.Spreadsheet.BorderStyleValues;
using LineEndLengthValues = DocumentFormat.OpenXml.Drawing.LineEndLengthValues;
using LineEndWidthValues = DocumentFormat.OpenXml.Drawing.LineEndWidthValues;
using OrientationValues = DocumentFormat.OpenXml.Spreadsheet.OrientationValues;
using PageOrderValues = DocumentFormat.OpenXml.Spreadsheet.PageOrderValues;
using PatternValues = DocumentFormat.OpenXml.Spreadsheet.PatternValues;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    // The writer's own style enums, not the report engine's of the same names in GrapeCity.QuaveRen.
    using BorderLineStyle = GrapeCity.SpreadBuilder.Style.BorderLineStyle;
    using PatternType = GrapeCity.SpreadBuilder.Style.PatternType;
    /// <summary>
    /// Holds no state; every method is a pure mapping and can be called in any order.
    /// </summary>
    internal static class OpenXmlEnumExtensions
    {
        /// <summary>
        /// Each of the six handled members maps to the SDK value of the same name; General is
        /// passed through as General.
        /// </summary>
        public static HorizontalAlignmentValues ToHorizontalAlignmentValues(this XFRecord8_hAlignments hAlignments)
        {
            switch (hAlignments)
            {
                case XFRecord8_hAlignments.General:
                    return HorizontalAlignmentValues.General;
                case XFRecord8_hAlignments.Left:
                    return HorizontalAlignmentValues.Left;
                case XFRecord8_hAlignments.Center:
                    return HorizontalAlignmentValues.Center;
                case XFRecord8_hAlignments.Right:
                    return HorizontalAlignmentValues.Right;
                case XFRecord8_hAlignments.Fill:
                    return HorizontalAlignmentValues.Fill;
                case XFRecord8_hAlignments.Justify:
                    return HorizontalAlignmentValues.Justify;

                default:
                    // Any other value, including an integer cast to the enum, throws
                    // ArgumentOutOfRangeException carrying the offending value.
                    throw new ArgumentOutOfRangeException(nameof(hAlignments), hAlignments, null);
            }
        }

        /// <summary>
        /// Converts one of four handled vertical alignment members; only Middle changes its name on
        /// the way.
        /// </summary>
        public static VerticalAlignmentValues ToVerticalAlignmentValues(this XFRecord8_vAlignments hAlignments)
        {
            switch (hAlignments)
            {
                case XFRecord8_vAlignments.Top:
                    return VerticalAlignmentValues.Top;
                // The writer's Middle has no SDK counterpart by that name, so it becomes Center.
                case XFRecord8_vAlignments.Middle:
                    return VerticalAlignmentValues.Center;
                case XFRecord8_vAlignments.Bottom:
                    return VerticalAlignmentValues.Bottom;
                case XFRecord8_vAlignments.Justify:
                    return VerticalAlignmentValues.Justify;

                default:
                    // Unlisted values throw, so a vertical alignment outside the four cases never
                    // reaches the output.
                    throw new ArgumentOutOfRangeException(nameof(hAlignments), hAlignments, null);
            }
        }

        /// <summary>
        /// Maps nineteen fill pattern members to the SDK pattern of the same name: None and Solid,
        /// then the gray, dark and light shades.
        /// </summary>
        public static PatternValues ToPatternValues(this PatternType patternType)
        {
            switch (patternType)
            {
                case PatternType.None:
                    return PatternValues.None;
                case PatternType.Solid:
                    return PatternValues.Solid;
                case PatternType.MediumGray:
                    return PatternValues.MediumGray;
                case PatternType.DarkGray:
                    return PatternValues.DarkGray;
                case PatternType.LightGray:
                    return PatternValues.LightGray;
                case PatternType.DarkHorizontal:
                    return PatternValues.DarkHorizontal;
                case PatternType.DarkVertical:
                    return PatternValues.DarkVertical;
                case PatternType.DarkDown:
                    return PatternValues.DarkDown;
                case PatternType.DarkUp:
                    return PatternValues.DarkUp;
                case PatternType.DarkGrid:
                    return PatternValues.DarkGrid;
                case PatternType.DarkTrellis:
                    return PatternValues.DarkTrellis;
                case PatternType.LightHorizontal:
                    return PatternValues.LightHorizontal;
                case PatternType.LightVertical:
                    return PatternValues.LightVertical;
                case PatternType.LightDown:
                    return PatternValues.LightDown;
                case PatternType.LightUp:
                    return PatternValues.LightUp;
                case PatternType.LightGrid:
                    return PatternValues.LightGrid;
                case PatternType.LightTrellis:
                    return PatternValues.LightTrellis;
                case PatternType.Gray125:
                    return PatternValues.Gray125;
                case PatternType.Gray0625:
                    return PatternValues.Gray0625;

                default:
                    // A pattern outside these nineteen cases throws ArgumentOutOfRangeException
                    // rather than being written as None.
                    throw new ArgumentOutOfRangeException(nameof(patternType), patternType, null);
            }
        }

        /// <summary>
        /// Maps fourteen border line styles by matching name, from None through the medium dash-dot
        /// variants.
        /// </summary>
        public static BorderStyleValues ToBorderStyleValues(this BorderLineStyle borderLineStyle)
        {
            switch (borderLineStyle)
            {
                case BorderLineStyle.None:
                    return BorderStyleValues.None;
                case BorderLineStyle.Thin:
                    return BorderStyleValues.Thin;
                case BorderLineStyle.Medium:
                    return BorderStyleValues.Medium;
                case BorderLineStyle.Dashed:
                    return BorderStyleValues.Dashed;
                case BorderLineStyle.Dotted:
                    return BorderStyleValues.Dotted;
                case BorderLineStyle.Thick:
                    return BorderStyleValues.Thick;
                case BorderLineStyle.Double:
                    return BorderStyleValues.Double;
                case BorderLineStyle.Hair:
                    return BorderStyleValues.Hair;
                case BorderLineStyle.MediumDashed:
                    return BorderStyleValues.MediumDashed;
                case BorderLineStyle.DashDot:
                    return BorderStyleValues.DashDot;
                case BorderLineStyle.MediumDashDot:
                    return BorderStyleValues.MediumDashDot;
                case BorderLineStyle.DashDotDot:
                    return BorderStyleValues.DashDotDot;
                case BorderLineStyle.MediumDashDotDot:
                    return BorderStyleValues.MediumDashDotDot;
                // SlantedDashDot is the one name that differs, because the SDK spells it
                // SlantDashDot.
                case BorderLineStyle.SlantedDashDot:
                    return BorderStyleValues.SlantDashDot;

                default:
                    // Any unlisted style throws, so a border is never silently written as None or
                    // Thin.
                    throw new ArgumentOutOfRangeException(nameof(borderLineStyle), borderLineStyle, null);
            }
        }

        /// <summary>
        /// Only Portrait and Landscape are handled; any other orientation throws.
        /// </summary>
        public static OrientationValues ToOrientationValues(this PagePrintOrientation pagePrintOrientation)
        {
            switch (pagePrintOrientation)
            {
                case PagePrintOrientation.Portrait:
                    return OrientationValues.Portrait;
                case PagePrintOrientation.Landscape:
                    return OrientationValues.Landscape;

                default:
                    throw new ArgumentOutOfRangeException(nameof(pagePrintOrientation), pagePrintOrientation, null);
            }
        }

        /// <summary>
        /// Maps the order in which multi-page sheets are printed; only the two named orders are
        /// handled and other values throw.
        /// </summary>
        public static PageOrderValues ToPageOrderValues(this PagePrintOrder pagePrintOrder)
        {
            switch (pagePrintOrder)
            {
                case PagePrintOrder.DownThenOver:
                    return PageOrderValues.DownThenOver;
                case PagePrintOrder.OverThenDown:
                    return PageOrderValues.OverThenDown;

                default:
                    throw new ArgumentOutOfRangeException(nameof(pagePrintOrder), pagePrintOrder, null);
            }
        }

        /// <summary>
        /// Turns a raw byte code into a line-end width: 0 is Small, 1 Medium, 2 Large; for example
        /// a stored 1 gives LineEndWidthValues.Medium.
        /// </summary>
        public static LineEndWidthValues ToLineEndWidthValues(this byte val)
        {
            switch (val)
            {
                case 0: return LineEndWidthValues.Small;
                case 1: return LineEndWidthValues.Medium;
                case 2: return LineEndWidthValues.Large;

                // Codes 3 to 255 throw ArgumentException; the parameter name is passed as the
                // message argument, so the message text is just the word val.
                default:
                    throw new ArgumentException(nameof(val));
            }
        }

        /// <summary>
        /// Uses the same 0, 1, 2 to Small, Medium, Large scale as ToLineEndWidthValues, returning
        /// the Drawing line-end length enum instead.
        /// </summary>
        public static LineEndLengthValues ToLineEndLengthValues(this byte val)
        {
            switch (val)
            {
                case 0: return LineEndLengthValues.Small;
                case 1: return LineEndLengthValues.Medium;
                case 2: return LineEndLengthValues.Large;

                // As with the width, any byte above 2 throws ArgumentException with val as its
                // message.
                default:
                    throw new ArgumentException(nameof(val));
            }
        }
    }
}
