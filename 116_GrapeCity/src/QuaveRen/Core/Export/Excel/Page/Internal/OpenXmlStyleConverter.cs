/*
 * Translates the spreadsheet model's alignment, fill, border, underline, color and line-drawing
 * values into DocumentFormat.OpenXml values for styles and shapes. Each enum method is a pure
 * switch whose default branch also covers Undefined, so a member without its own case quietly gets
 * the fallback value. ColorToOpenXml is the one method that changes its argument: it writes the
 * RGB attribute onto the ColorType it is given and returns that same object.
 */
using System.Drawing;
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using Drawing = DocumentFormat.OpenXml.Drawing;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal static class OpenXmlStyleConverter
    {
        /// <summary>
        /// Undefined and any unlisted value both fall back to General.
        /// </summary>
        public static HorizontalAlignmentValues HAlignToOpenXml(HAlign align)
        {
            switch (align)
            {
                case HAlign.General:
                    return HorizontalAlignmentValues.General;
                case HAlign.Left:
                    return HorizontalAlignmentValues.Left;
                case HAlign.Center:
                    return HorizontalAlignmentValues.Center;
                case HAlign.Right:
                    return HorizontalAlignmentValues.Right;
                case HAlign.Fill:
                    return HorizontalAlignmentValues.Fill;
                case HAlign.Justify:
                    return HorizontalAlignmentValues.Justify;
                // CenterAcrossSelection is the one alignment whose OpenXml name differs: it maps
                // to CenterContinuous.
                case HAlign.CenterAcrossSelection:
                    return HorizontalAlignmentValues.CenterContinuous;
                case HAlign.Distributed:
                    return HorizontalAlignmentValues.Distributed;
                case HAlign.Undefined:
                default:
                    return HorizontalAlignmentValues.General;
            }
        }

        /// <summary>
        /// Undefined and unlisted values become Top.
        /// </summary>
        public static VerticalAlignmentValues VAlignToOpenXml(VAlign align)
        {
            switch (align)
            {
                case VAlign.Top:
                    return VerticalAlignmentValues.Top;
                case VAlign.Center:
                    return VerticalAlignmentValues.Center;
                case VAlign.Bottom:
                    return VerticalAlignmentValues.Bottom;
                case VAlign.Justify:
                    return VerticalAlignmentValues.Justify;
                case VAlign.Distributed:
                    return VerticalAlignmentValues.Distributed;
                case VAlign.Undefined:
                default:
                    return VerticalAlignmentValues.Top;
            }
        }

        /// <summary>
        /// Sets Rgb on the passed object and returns it, so callers get their own instance back.
        /// ToArgb puts alpha first and "X8" pads to eight uppercase hex digits. For example, opaque
        /// red gives "FFFF0000", and Color.Transparent (alpha 0, white) gives "00FFFFFF".
        /// </summary>
        public static ColorType ColorToOpenXml(ColorType baseColor, System.Drawing.Color color)
        {
            baseColor.Rgb = new DocumentFormat.OpenXml.HexBinaryValue(color.ToArgb().ToString("X8"));
            return baseColor;
        }

        /// <summary>
        /// Undefined, None and any unlisted value all produce None.
        /// </summary>
        public static UnderlineValues UnderlineStyleToOpenXml(UnderlineStyle style)
        {
            switch (style)
            {
                case UnderlineStyle.Single:
                    return UnderlineValues.Single;
                case UnderlineStyle.SingleAccounting:
                    return UnderlineValues.SingleAccounting;
                case UnderlineStyle.Double:
                    return UnderlineValues.Double;
                case UnderlineStyle.DoubleAccounting:
                    return UnderlineValues.DoubleAccounting;
                case UnderlineStyle.Undefined:
                case UnderlineStyle.None:
                default:
                    return UnderlineValues.None;
            }
        }

        /// <summary>
        /// The mapping does not follow names; the cases below pair gray levels and textures with
        /// OpenXml presets. Undefined and unlisted values give None.
        /// </summary>
        public static PatternValues PatternToOpenXml(Pattern pattern)
        {
            switch (pattern)
            {
                case Pattern.None:
                    return PatternValues.None;
                // Automatic is written as a solid fill.
                case Pattern.Automatic:
                    return PatternValues.Solid;
                case Pattern.Gray50:
                    return PatternValues.MediumGray;
                case Pattern.Gray75:
                    return PatternValues.DarkGray;
                case Pattern.Gray25:
                    return PatternValues.LightGray;
                case Pattern.Horizontal:
                    return PatternValues.DarkHorizontal;
                case Pattern.Vertical:
                    return PatternValues.DarkVertical;
                case Pattern.Down:
                    return PatternValues.DarkDown;
                case Pattern.Up:
                    return PatternValues.DarkUp;
                // Checker maps to DarkGrid and Semigray75 to DarkTrellis.
                case Pattern.Checker:
                    return PatternValues.DarkGrid;
                case Pattern.Semigray75:
                    return PatternValues.DarkTrellis;
                case Pattern.LightHorizontal:
                    return PatternValues.LightHorizontal;
                case Pattern.LightVertical:
                    return PatternValues.LightVertical;
                case Pattern.LightDown:
                    return PatternValues.LightDown;
                case Pattern.LightUp:
                    return PatternValues.LightUp;
                // Grid maps to LightGrid and CrissCross to LightTrellis.
                case Pattern.Grid:
                    return PatternValues.LightGrid;
                case Pattern.CrissCross:
                    return PatternValues.LightTrellis;
                // Gray16 maps to Gray125 and Gray8 to Gray0625.
                case Pattern.Gray16:
                    return PatternValues.Gray125;
                case Pattern.Gray8:
                    return PatternValues.Gray0625;
                case Pattern.Undefined:
                default:
                    return PatternValues.None;
            }
        }

        /// <summary>
        /// Most names match one to one; SlantedDashDot becomes SlantDashDot, Count becomes Thin,
        /// and Undefined or unlisted values become None.
        /// </summary>
        public static BorderStyleValues BorderLineStyleToOpenXml(BorderLineStyle style)
        {
            switch (style)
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
                case BorderLineStyle.SlantedDashDot:
                    return BorderStyleValues.SlantDashDot;
                // Count is mapped to Thin, not treated as unknown.
                case BorderLineStyle.Count:
                    return BorderStyleValues.Thin;
                case BorderLineStyle.Undefined:
                default:
                    return BorderStyleValues.None;
            }
        }

        /// <summary>
        /// The "Sys" dashings map to OpenXml System* presets and the "GEL" dashings to plain
        /// presets, with "Long" becoming "Large". Any unlisted value, including one with no case
        /// here, gives Solid.
        /// </summary>
        public static Drawing.PresetLineDashValues LineDashingToOpenXml(ShapeLineDashing dashing)
        {
            switch (dashing)
            {
                case ShapeLineDashing.Solid:
                    return Drawing.PresetLineDashValues.Solid;
                case ShapeLineDashing.DashSys:
                    return Drawing.PresetLineDashValues.SystemDash;
                case ShapeLineDashing.DotSys:
                    return Drawing.PresetLineDashValues.SystemDot;
                case ShapeLineDashing.DashDotSys:
                    return Drawing.PresetLineDashValues.SystemDashDot;
                case ShapeLineDashing.DashDotDotSys:
                    return Drawing.PresetLineDashValues.SystemDashDotDot;
                case ShapeLineDashing.DotGEL:
                    return Drawing.PresetLineDashValues.Dot;
                case ShapeLineDashing.DashGEL:
                    return Drawing.PresetLineDashValues.Dash;
                case ShapeLineDashing.LongDashGEL:
                    return Drawing.PresetLineDashValues.LargeDash;
                case ShapeLineDashing.DashDotGEL:
                    return Drawing.PresetLineDashValues.DashDot;
                case ShapeLineDashing.LongDashDotGEL:
                    return Drawing.PresetLineDashValues.LargeDashDot;
                case ShapeLineDashing.LongDashDotDotGEL:
                    return Drawing.PresetLineDashValues.LargeDashDotDot;
                default:
                    return Drawing.PresetLineDashValues.Solid;
            }
        }

        /// <summary>
        /// Flat is both an explicit case and the fallback, so every value other than Round or
        /// Square yields Flat.
        /// </summary>
        public static Drawing.LineCapValues LineCapToOpenXml(ShapeLineCap cap)
        {
            switch (cap)
            {
                case ShapeLineCap.Round:
                    return Drawing.LineCapValues.Round;
                case ShapeLineCap.Square:
                    return Drawing.LineCapValues.Square;
                case ShapeLineCap.Flat:
                    return Drawing.LineCapValues.Flat;
                default:
                    return Drawing.LineCapValues.Flat;
            }
        }

        /// <summary>
        /// Every value other than Double, including unlisted ones, yields Single.
        /// </summary>
        public static Drawing.CompoundLineValues CompoundToOpenXml(Compound compound)
        {
            switch (compound)
            {
                case Compound.Double:
                    return Drawing.CompoundLineValues.Double;
                case Compound.Single:
                default:
                    return Drawing.CompoundLineValues.Single;
            }
        }
    }
}
