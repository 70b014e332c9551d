/*
 * Translates report style values into the alignment, line style and border types used when writing
 * Excel cells: text and vertical alignment strings, check box alignment, reading direction, and
 * border style, color and width. The methods are static, and the only shared state is two lookup
 * tables that are built once. Alignment goes through two steps: report strings become
 * CellHorizontalAlign or CellVerticalAlign, and those become HAlign or VAlign. GetFilteredBorders
 * decides which sides of a layout area get a border and builds each one through CreateBorder.
 * CreateBorder falls back first to the style's default border values and then to black, Solid and
 * 1.0.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.SharpCells;
using LineStyle = GrapeCity.QuaveRen.Export.Excel.DDR.Common.LineStyle;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering
{
	// Inside the namespace, so it wins over the engine's own GrapeCity.QuaveRen.Border.
	using Border = GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.Border;

    internal static class StyleTransformer
    {
        /// <summary>
        /// Keys are matched case-insensitively, so "solid" and "SOLID" both give Solid. "None" and
        /// "Transparent" both map to Transparent; ParseLineStyle returns null for any name not
        /// listed here.
        /// </summary>
        internal static Dictionary<string, LineStyle> MappedBorderStyles = new Dictionary<string, LineStyle>(StringComparer.InvariantCultureIgnoreCase)
        {
            {"None", LineStyle.Transparent},
            {"Transparent", LineStyle.Transparent},
            {"Dotted", LineStyle.Dotted},
            {"Dashed", LineStyle.Dashed },
            {"Solid", LineStyle.Solid },
            {"Double", LineStyle.Double },
            {"DashDot", LineStyle.DashDot },
            {"DashDotDot", LineStyle.DashDotDot }
        };

        /// <summary>
        /// Holds the cell alignment pair that one check box alignment value expands to.
        /// </summary>
        internal struct AlignPair
        {
            public CellHorizontalAlign HAlign;
            public CellVerticalAlign VAlign;
        }

        /// <summary>
        /// Covers the nine combinations of Top, Middle or Bottom with Left, Center or Right; Middle
        /// maps to CellVerticalAlign.Center.
        /// </summary>
        internal static Dictionary<CheckAlignment, AlignPair> CheckBoxAlignmentsDictionary = new Dictionary<CheckAlignment, AlignPair>()
        {
            {
                CheckAlignment.BottomCenter,
                new AlignPair {HAlign = CellHorizontalAlign.Center, VAlign = CellVerticalAlign.Bottom}
            },
            {
                CheckAlignment.TopCenter,
                new AlignPair {HAlign = CellHorizontalAlign.Center, VAlign = CellVerticalAlign.Top}
            },
            {
                CheckAlignment.MiddleCenter,
                new AlignPair {HAlign = CellHorizontalAlign.Center, VAlign = CellVerticalAlign.Center}
            },
            {
                CheckAlignment.BottomLeft,
                new AlignPair {HAlign = CellHorizontalAlign.Left, VAlign = CellVerticalAlign.Bottom}
            },
            {
                CheckAlignment.TopLeft,
                new AlignPair {HAlign = CellHorizontalAlign.Left, VAlign = CellVerticalAlign.Top}
            },
            {
                CheckAlignment.MiddleLeft,
                new AlignPair {HAlign = CellHorizontalAlign.Left, VAlign = CellVerticalAlign.Center}
            },
            {
                CheckAlignment.BottomRight,
                new AlignPair {HAlign = CellHorizontalAlign.Right, VAlign = CellVerticalAlign.Bottom}
            },
            {
                CheckAlignment.TopRight,
                new AlignPair {HAlign = CellHorizontalAlign.Right, VAlign = CellVerticalAlign.Top}
            },
            {
                CheckAlignment.MiddleRight,
                new AlignPair {HAlign = CellHorizontalAlign.Right, VAlign = CellVerticalAlign.Center}
            }
        };

        /// <summary>
        /// Translates horizontal alignment.
        /// </summary>
        /// <remarks>If the report item is a TOC item rendered with a level style that displays page numbers, a <see cref="CellHorizontalAlign.Distributed"/> align value is returned.</remarks>
        public static CellHorizontalAlign ResolveHorizontalAlign(ExcelRenderingContext ctx, ILayoutArea layoutArea, IStyle style)
        {
            var reportItem = layoutArea.ReportItem;
            var tocItem = reportItem as ITocItem;
            // special case: toc rendered as level
            // level style has percent page number
            // distribution is required to spread it over the full width of the cell
            if (tocItem != null && tocItem.TocLevel != null && tocItem.TocLevel.Style.DisplayPageNumber)
            {
                return CellHorizontalAlign.Distributed;
            }
            // Any other item is resolved from its style strings and its value; the value matters
            // only when TextAlign is General, where it chooses between Right and Left.
            return ResolveHorizontalAlign(style.TextAlign, style.TextJustify, ((ITextItem)reportItem).Value);
        }

        /// <summary>
        /// Compares the TextAlign string case-insensitively; null, empty or unrecognized text
        /// leaves General. Example: align "justify" with justify "distributeAllLines" gives
        /// Distributed, while the same align with a null or different justify gives Justify.
        /// </summary>
        public static CellHorizontalAlign ResolveHorizontalAlign(string align, string justify, object value)
        {
            CellHorizontalAlign retValue = CellHorizontalAlign.General;
            if (string.IsNullOrEmpty(align))
                return retValue;
            switch (align.ToUpperInvariant())
            {
                case "GENERAL":
                    if (Utils.IsNumeric(value) || Utils.IsDate(value))
                        //SS 6.0 -> "GENERAL": numbers and date/time columns are rendered right-aligned...
                        retValue = CellHorizontalAlign.Right;
                    else
                        //...and any other data is rendered left-aligned (including images).
                        retValue = CellHorizontalAlign.Left;
                    break;
                case "LEFT":
                    retValue = CellHorizontalAlign.Left;
                    break;
                case "RIGHT":
                    retValue = CellHorizontalAlign.Right;
                    break;
                case "CENTER":
                    retValue = CellHorizontalAlign.Center;
                    break;
                case "JUSTIFY":
                    // A null justify is replaced by an empty string, so it compares as not equal
                    // and yields Justify.
                    if (!"DistributeAllLines".Equals(justify ?? string.Empty, StringComparison.InvariantCultureIgnoreCase))
                        retValue = CellHorizontalAlign.Justify; //horizontal allighment becomes "Justified"
                    else
                        retValue = CellHorizontalAlign.Distributed;
                    break;
            }
            return retValue;
        }

        /// <summary>
        /// Compares case-insensitively; null, empty or unrecognized text yields Top, and "MIDDLE"
        /// becomes Center.
        /// </summary>
        public static CellVerticalAlign ResolveVerticalAlign(string align)
        {
            CellVerticalAlign retValue = CellVerticalAlign.Top;
            if (string.IsNullOrEmpty(align))
                return retValue;
            switch (align.ToUpperInvariant())
            {
                case "TOP":
                    retValue = CellVerticalAlign.Top;
                    break;
                case "MIDDLE":
                    retValue = CellVerticalAlign.Center;
                    break;
                case "BOTTOM":
                    retValue = CellVerticalAlign.Bottom;
                    break;
                default: //cell alignment for textboxes and other stuff is top of the anchored cell
                    break;
            }
            return retValue;
        }


        /// <summary>
        /// Maps one-to-one onto the cell library's HAlign; any value outside the six listed falls
        /// back to General.
        /// </summary>
        public static HAlign ResolveHAlign(CellHorizontalAlign align)
        {
            switch (align)
            {
                case CellHorizontalAlign.General:
                    return HAlign.General;
                case CellHorizontalAlign.Left:
                    return HAlign.Left;
                case CellHorizontalAlign.Center:
                    return HAlign.Center;
                case CellHorizontalAlign.Right:
                    return HAlign.Right;
                case CellHorizontalAlign.Justify:
                    return HAlign.Justify;
                case CellHorizontalAlign.Distributed:
                    return HAlign.Distributed;
                default:
                    return HAlign.General;
            }
        }

        /// <summary>
        /// The two NotMapped members and any unknown value yield Top, so the result is always Top,
        /// Center or Bottom.
        /// </summary>
        public static VAlign ResolveVAlign(CellVerticalAlign align)
        {
            switch (align)
            {
                case CellVerticalAlign.NotMapped1:
                case CellVerticalAlign.NotMapped2:
                    return VAlign.Top; //this should never happen
                case CellVerticalAlign.Top:
                    return VAlign.Top;
                case CellVerticalAlign.Center:
                    return VAlign.Center;
                case CellVerticalAlign.Bottom:
                    return VAlign.Bottom;
                default:
                    return VAlign.Top;
            }
        }

        /// <summary>
        /// An expression counts as constant only if it is flagged constant and typed as string;
        /// ResolveColor treats every other expression as non-constant.
        /// </summary>
        private static bool ExpressionIsConst(ExpressionInfo exp)
        {
            return exp.IsConstant && exp.ResultType == ExpressionResultType.String;
        }

        /// <summary>
        /// Both empty expression text and a literal pair of double quotes count as empty, and
        /// either one keeps the default color.
        /// </summary>
        private static bool ExpressionIsEmpty(ExpressionInfo exp)
        {
            var expression = exp.Expression;
            return expression.Equals(string.Empty) || expression.Equals("\"\"");
        }

        /// <summary>
        /// Returns the parsed constant color, or defaultColor when the expression is not a constant
        /// string or is empty. conditional is set true whenever the expression is not constant,
        /// while the default color is still returned; both calls in CreateBorder discard this flag.
        /// </summary>
        private static Color ResolveColor(Color defaultColor, ExpressionInfo value, out bool conditional)
        {
            var isConst = ExpressionIsConst(value);
            var color = isConst && !ExpressionIsEmpty(value) ? value.Expression.ToColor() : defaultColor;
            conditional = !isConst;
            return color;
        }

        /// <summary>
        /// Converts a valid length to points; an invalid length keeps defaultLineWeight, so callers
        /// pass that default in points.
        /// </summary>
        private static double ResolveBorderWidth(double defaultLineWeight, Length l)
        {
            return l.IsValid ? l.ToPoints() : defaultLineWeight;
        }

        /// <summary>
        /// Returns null instead of a LineStyle for null, empty or unlisted names, so
        /// ResolveLineStyle can tell an unknown name from a real style.
        /// </summary>
        private static LineStyle? ParseLineStyle(string lineStyleString)
        {
            if (string.IsNullOrEmpty(lineStyleString)) return null;
            LineStyle value;
            if (!MappedBorderStyles.TryGetValue(lineStyleString, out value)) return null;
            return value;
        }

        /// <summary>
        /// Builds up to four borders. filteringRule receives the default border style and the
        /// side's own style and decides whether that side is added. Apart from fixed-page areas, a
        /// side is considered only on the matching outer edge; for example, a bottom border is
        /// added only on the last vertical piece. With isRightToLeft, the style's left border is
        /// stored under Right and its right border under Left, so omitRightBorder then suppresses
        /// the border stored at BorderIndex.Left.
        /// </summary>
        public static Dictionary<BorderIndex, Border> GetFilteredBorders(ILayoutArea area, IStyle style, Func<string, string, bool> filteringRule, bool omitBottomBorder, bool omitRightBorder, bool isRightToLeft = false)
        {
            var dict = new Dictionary<BorderIndex, Border>(4);
            // isTop is true only when the area's content range is owned by an IFixedPage, and it
            // makes all four edge checks pass whatever the area's first and last flags say.
            var isTop = area?.ContentRange?.Owner is IFixedPage;
            if (isTop || area.IsLastVertically)
            {
                if (!omitBottomBorder && filteringRule.Invoke(style.DefaultBorderStyle, style.BottomBorderStyle))
                    dict.Add(BorderIndex.Bottom, CreateBorder(style, style.BottomBorderStyle,
                        (ExpressionInfo)style.BottomBorderColor, style.BottomBorderWidth));
            }
            if (isTop || area.IsFirstVertically)
            {
                if (filteringRule.Invoke(style.DefaultBorderStyle, style.TopBorderStyle))
                    dict.Add(BorderIndex.Top, CreateBorder(style, style.TopBorderStyle,
                        (ExpressionInfo)style.TopBorderColor, style.TopBorderWidth));
            }
            if (isTop || area.IsFirstHorizontally)
            {
                if (filteringRule.Invoke(style.DefaultBorderStyle, style.LeftBorderStyle))
                    dict.Add(isRightToLeft ? BorderIndex.Right : BorderIndex.Left, CreateBorder(style, style.LeftBorderStyle,
                        (ExpressionInfo)style.LeftBorderColor, style.LeftBorderWidth));
            }
            if (isTop || area.IsLastHorizontally)
            {
                if(!omitRightBorder && filteringRule.Invoke(style.DefaultBorderStyle, style.RightBorderStyle))
                    dict.Add(isRightToLeft ? BorderIndex.Left : BorderIndex.Right, CreateBorder(style, style.RightBorderStyle,
                        (ExpressionInfo)style.RightBorderColor, style.RightBorderWidth));
            }
            return dict;
        }

        /// <summary>
        /// Resolves each property in two layers: the side's own value overrides the style's default
        /// border value, which in turn overrides black, Solid and 1.0. Example: side style
        /// "Dashed", a non-constant side color, an invalid side width, a constant default color and
        /// a valid 2pt default width give the default color, Dashed and 2 points.
        /// </summary>
        private static Border CreateBorder(IStyle style, string lineStyle, ExpressionInfo color, Length weight)
        {
            var baseColor = ResolveColor(Color.Black, (ExpressionInfo)style.DefaultBorderColor, out _);
            var baseLineStyle = ResolveLineStyle(LineStyle.Solid, style.DefaultBorderStyle);
            var baseWeight = ResolveBorderWidth(1.0, style.DefaultBorderWidth);

            var finalColor = ResolveColor(baseColor, color, out _);
            var finalLineStyle = ResolveLineStyle(baseLineStyle, lineStyle);
            var finalWeight = ResolveBorderWidth(baseWeight, weight);

            return new Border(finalColor, finalLineStyle, finalWeight);
        }

        /// <summary>
        /// Resolves the border style of the cell.
        /// </summary>
        /// <param name="defaultStyle">Border style used when the style is not defined or not recognized.</param>
        /// <param name="style">Defining borderStyle of the cell.</param>
        /// <returns><paramref name="defaultStyle"/> if the borderStyle was not defined or was unrecognized.</returns>
        public static LineStyle ResolveLineStyle(LineStyle defaultStyle, string style)
        {
            LineStyle? borderStyle = ParseLineStyle(style);
            return borderStyle ?? defaultStyle;
        }

        /// <summary>
        /// Both lookups index the table directly, so a CheckAlignment value outside the nine mapped
        /// ones throws KeyNotFoundException.
        /// </summary>
        internal static CellHorizontalAlign ResolveCheckBoxHorizontalAlign(ICheckBox checkBox) => CheckBoxAlignmentsDictionary[checkBox.CheckAlignment].HAlign;
        internal static CellVerticalAlign ResolveCheckBoxVerticalAlign(ICheckBox checkBox) => CheckBoxAlignmentsDictionary[checkBox.CheckAlignment].VAlign;
        /// <summary>
        /// Only "rtl", in any letter case, gives RightToLeft; null, "ltr" or any other text gives
        /// Context.
        /// </summary>
        internal static ReadingOrder ResolveDirection(string direction) => string.Equals(direction, "rtl", StringComparison.InvariantCultureIgnoreCase) ? ReadingOrder.RightToLeft : ReadingOrder.Context;
    }
}
