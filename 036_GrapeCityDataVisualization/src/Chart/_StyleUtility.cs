/*
 * Static helpers that build, clear, merge and copy the style objects used in chart drawing,
 * working on three groups of properties: fill (fillOpacity, fill), stroke (opacity, color, width,
 * dash pattern, scaling) and text or font settings. The builders start from a new _Style and set
 * only the arguments given as non-null, wrapping color strings in _CssColor. The apply methods
 * merge a source onto a target by taking only the source's non-null values, so target values
 * survive where the source is unset. _copyAllStyle instead overwrites each listed property, nulls
 * included. _scaleVisualValue multiplies the number at the front of a length string and keeps its
 * unit suffix.
 */
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Holds no state: the builders return new objects, and the clear, apply and copy methods
    /// change the IStyle passed in, so callers see the changes on their own instance.
    /// </summary>
    public class _StyleUtility
    {
        /// <summary>
        /// Creates a style with fill and stroke parts only; text properties are never set here. A
        /// null argument leaves that property unset instead of writing null, so the result can be
        /// merged with _applyStyle without masking the target's existing values.
        /// </summary>
        public static IStyle _buildStyle(double? fillOpacity = null, string fill = null,
            double? strokeOpacity = null, string stroke = null, double? strokeWidth = null,
            string strokeDasharray = null, bool? scalingStroke = null)
        {
            var style = new _Style();
            if (fillOpacity != null)
                style.fillOpacity = fillOpacity;
            // Color strings are wrapped in _CssColor without any check here, so how the text is
            // read depends on that type.
            if (fill != null)
                style.fill = new _CssColor(fill);

            if (strokeOpacity != null)
                style.strokeOpacity = strokeOpacity;
            if (stroke != null)
                style.stroke = new _CssColor(stroke);
            if (strokeWidth != null)
                style.strokeWidth = strokeWidth;
            if (strokeDasharray != null)
                style.strokeDasharray = strokeDasharray;
            if (scalingStroke != null)
                style.scalingStroke = scalingStroke;

            return style;
        }

        /// <summary>
        /// Sets each fill, stroke and text property used in this class to null, in place; this is
        /// _clearStyle and _clearTextStyle together. A null style is ignored.
        /// </summary>
        public static void _clearAllStyle(IStyle style)
        {
            if (style == null)
            {
                return;
            }

            style.fillOpacity = null;
            style.fill = null;
            style.strokeOpacity = null;
            style.stroke = null;
            style.strokeWidth = null;
            style.strokeDasharray = null;
            style.scalingStroke = null;

            style.fontFamily = null;
            style.fontSize = null;
            style.fontWeight = null;
            style.fontStyle = null;
            style.textOpacity = null;
            style.textFill = null;
            style.textOverline = null;
            style.textLineThrough = null;
            style.textUnderline = null;
            style.textWritingMode = null;
        }

        /// <summary>
        /// Clears only the fill and stroke properties and leaves font and text settings as they
        /// were.
        /// </summary>
        public static void _clearStyle(IStyle style)
        {
            if (style == null)
            {
                return;
            }

            style.fillOpacity = null;
            style.fill = null;
            style.strokeOpacity = null;
            style.stroke = null;
            style.strokeWidth = null;
            style.strokeDasharray = null;
            style.scalingStroke = null;
        }

        /// <summary>
        /// Clears only the font and text properties and keeps fill and stroke.
        /// </summary>
        public static void _clearTextStyle(IStyle style)
        {
            if (style == null)
            {
                return;
            }

            style.fontFamily = null;
            style.fontSize = null;
            style.fontWeight = null;
            style.fontStyle = null;
            style.textOpacity = null;
            style.textFill = null;
            style.textOverline = null;
            style.textLineThrough = null;
            style.textUnderline = null;
            style.textWritingMode = null;
        }
        /// <summary>
        /// Works like _buildStyle without the fill arguments, so fill properties on the result stay
        /// unset.
        /// </summary>
        public static IStyle _buildStrokeStyle(double? strokeOpacity = null, string stroke = null,
            double? strokeWidth = null, string strokeDasharray = null, bool? scalingStroke = null)
        {
            var style = new _Style();

            if (strokeOpacity != null)
                style.strokeOpacity = strokeOpacity;
            if (stroke != null)
                style.stroke = new _CssColor(stroke);
            if (strokeWidth != null)
                style.strokeWidth = strokeWidth;
            if (strokeDasharray != null)
                style.strokeDasharray = strokeDasharray;
            if (scalingStroke != null)
                style.scalingStroke = scalingStroke;

            return style;
        }

        /// <summary>
        /// Builds a style with at most fillOpacity and fill set; stroke and text properties stay
        /// unset.
        /// </summary>
        public static IStyle _buildFillStyle(double? fillOpacity = null, string fill = null)
        {
            var style = new _Style();
            if (fillOpacity != null)
                style.fillOpacity = fillOpacity;
            if (fill != null)
                style.fill = new _CssColor(fill);

            return style;
        }

        /// <summary>
        /// Merges fill and stroke values from source onto style; text properties are not touched.
        /// For example, a source whose only set value is stroke changes only the target's stroke. A
        /// null source does nothing, but style must be non-null once any source value is set,
        /// because it is written to directly.
        /// </summary>
        public static void _applyStyle(IStyle style, IStyle source)
        {
            if (source == null)
            {
                return;
            }

            if (source.fillOpacity != null)
                style.fillOpacity = source.fillOpacity;
            if (source.fill != null)
                style.fill = source.fill;

            if (source.strokeOpacity != null)
                style.strokeOpacity = source.strokeOpacity;
            if (source.stroke != null)
                style.stroke = source.stroke;
            if (source.strokeWidth != null)
                style.strokeWidth = source.strokeWidth;
            if (source.strokeDasharray != null)
                style.strokeDasharray = source.strokeDasharray;
            if (source.scalingStroke != null)
                style.scalingStroke = source.scalingStroke;
        }

        /// <summary>
        /// Does the same merge as _applyStyle and also carries over the font and text properties,
        /// again taking only the non-null source values.
        /// </summary>
        public static void _applyAllStyle(IStyle style, IStyle source)
        {
            if (source == null)
            {
                return;
            }

            if (source.fillOpacity != null)
                style.fillOpacity = source.fillOpacity;
            if (source.fill != null)
                style.fill = source.fill;

            if (source.strokeOpacity != null)
                style.strokeOpacity = source.strokeOpacity;
            if (source.stroke != null)
                style.stroke = source.stroke;
            if (source.strokeWidth != null)
                style.strokeWidth = source.strokeWidth;
            if (source.strokeDasharray != null)
                style.strokeDasharray = source.strokeDasharray;
            if (source.scalingStroke != null)
                style.scalingStroke = source.scalingStroke;

            if (source.fontFamily != null)
                style.fontFamily = source.fontFamily;
            if (source.fontSize != null)
                style.fontSize = source.fontSize;
            if (source.fontWeight != null)
                style.fontWeight = source.fontWeight;
            // Unlike the other fields, fontStyle goes through _NativeExtension._toNonNullEnum with
            // FontStyle.normal as the fallback argument before it is assigned.
            if (source.fontStyle != null)
                style.fontStyle = _NativeExtension._toNonNullEnum(source.fontStyle, FontStyle.normal);
            if (source.textOpacity != null)
                style.textOpacity = source.textOpacity;
            if (source.textFill != null)
                style.textFill = source.textFill;
            if (source.textOverline != null)
                style.textOverline = source.textOverline;
            if (source.textLineThrough != null)
                style.textLineThrough = source.textLineThrough;
            if (source.textUnderline != null)
                style.textUnderline = source.textUnderline;
            if (source.textWritingMode != null)
                style.textWritingMode = source.textWritingMode;
        }

        /// <summary>
        /// Merges only the five stroke properties; fill and text on the target stay as they are.
        /// </summary>
        public static void _applyStrokeStyle(IStyle style, IStyle source)
        {
            if (source == null)
            {
                return;
            }

            if (source.strokeOpacity != null)
                style.strokeOpacity = source.strokeOpacity;
            if (source.stroke != null)
                style.stroke = source.stroke;
            if (source.strokeWidth != null)
                style.strokeWidth = source.strokeWidth;
            if (source.strokeDasharray != null)
                style.strokeDasharray = source.strokeDasharray;
            if (source.scalingStroke != null)
                style.scalingStroke = source.scalingStroke;
        }

        /// <summary>
        /// Merges only fillOpacity and fill from source.
        /// </summary>
        public static void _applyFillStyle(IStyle style, IStyle source)
        {
            if (source == null)
            {
                return;
            }

            if (source.fillOpacity != null)
                style.fillOpacity = source.fillOpacity;
            if (source.fill != null)
                style.fill = source.fill;
        }

        /// <summary>
        /// Replaces the stroke color only when a color is given, so passing null keeps the current
        /// stroke.
        /// </summary>
        public static void _applyStroke(IStyle style, IColor color)
        {
            if (color != null)
                style.stroke = color;
        }

        /// <summary>
        /// Replaces the fill color only when a color is given; a null color leaves fill as it is.
        /// </summary>
        public static void _applyFill(IStyle style, IColor color)
        {
            if (color != null)
                style.fill = color;
        }
        /// <summary>
        /// Unlike the apply methods, this assigns every listed property, nulls included, so the
        /// target ends up matching source for all of them. A null source leaves the target
        /// unchanged rather than clearing it. fontStyle is copied directly here, without
        /// _toNonNullEnum.
        /// </summary>
        public static void _copyAllStyle(IStyle style, IStyle source)
        {
            if (source == null)
            {
                return;
            }

            style.fillOpacity = source.fillOpacity;
            style.fill = source.fill;

            style.strokeOpacity = source.strokeOpacity;
            style.stroke = source.stroke;
            style.strokeWidth = source.strokeWidth;
            style.strokeDasharray = source.strokeDasharray;
            style.scalingStroke = source.scalingStroke;

            style.fontFamily = source.fontFamily;
            style.fontSize = source.fontSize;
            style.fontWeight = source.fontWeight;
            style.fontStyle = source.fontStyle;
            style.textOpacity = source.textOpacity;
            style.textFill = source.textFill;
            style.textOverline = source.textOverline;
            style.textLineThrough = source.textLineThrough;
            style.textUnderline = source.textUnderline;
            style.textWritingMode = source.textWritingMode;
        }

        /// <summary>
        /// parseFloat reads the leading number and GetSuffix takes the text from the first
        /// non-digit onward. For example, "12px" with scale 2 gives 12 and "px", which makes
        /// "24px".
        /// </summary>
        public static string _scaleVisualValue(string value, double scale)
        {
            var valueStr = Functions.parseFloat(value);
            var suffix = _StyleUtility.GetSuffix(value);
            if (!Functions.isNaN(valueStr))
            {
                // The product is turned into text with toString and the suffix is added unchanged,
                // so "10pt" with scale 1.5 becomes "15pt".
                return (valueStr * scale).toString() + suffix;
            }
            else
            {
                // Input with no leading number, such as "auto", makes parseFloat return NaN and is
                // returned unscaled.
                return value;
            }
        }

        /// <summary>
        /// The pattern \D+ finds the first run of non-digit characters, and the rest of the string
        /// from that match's start is returned. "20px" gives "px"; an all-digit string such as "20"
        /// has no match, so exec returns null and the suffix is empty.
        /// </summary>
        private static string GetSuffix(string value)
        {
            var t = new RegExp("\\D+");
            var matches = t.exec(value);
            return matches != null ? value.substring(matches.index) : "";
        }
    }
}
