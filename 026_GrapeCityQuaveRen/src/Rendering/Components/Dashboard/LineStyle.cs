/*
 * Holds a line colour and width and builds one from a property bag under a prefixed name, falling
 * back to a required default style for missing values; the result records whether both properties
 * are cacheable.
 */
using System;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Rendering.Components.Dashboard
{
    public sealed class LineStyle
    {
        private const string DefaultWidth = "1pt";

        private readonly Color _color;
        private readonly Length _width;

        public const string ColorPropertyName = "LineColor";
        public const string WidthPropertyName = "LineWidth";

        internal LineStyle(Color color)
            : this(color, (Length)DefaultWidth)
        {
        }

        public LineStyle(Color color, Length width)
        {
            _color = color;
            // An invalid width, such as one cast from an unparseable string, is replaced by 1pt,
            // so LineWidth is always valid.
            _width = width.IsValid ? width : (Length)DefaultWidth;
            IsCacheable = true;
        }

        public static LineStyle Parse(IPropertyBag properties, string substitution, LineStyle defaultValue)
        {
            // A default is mandatory here because its colour and width fill in missing properties.
            if (defaultValue == null)
            {
                throw new ArgumentNullException("defaultValue");
            }

            string propertyName = PropertyExpressionHelper.CombinePropertyName(substitution, ColorPropertyName);
            bool isCacheable = PropertyExpressionHelper.IsValueCacheable(properties, propertyName);
            object colorValue = properties.GetValue(propertyName);
            // Only a null value falls back to the default; an empty string is passed on and left
            // to ToColor, which is given black as its fallback.
            if (colorValue == null)
            {
                colorValue = ColorExtension.ToRgbString(defaultValue.LineColor);
            }
            string color = Convert.ToString(colorValue);

            propertyName = PropertyExpressionHelper.CombinePropertyName(substitution, WidthPropertyName);
            isCacheable &= PropertyExpressionHelper.IsValueCacheable(properties, propertyName);
            object widthValue = properties.GetValue(propertyName);
            if (widthValue == null)
            {
                // The width is formatted with the invariant culture so its text does not depend on
                // the current culture before the private Parse casts it back to a Length.
                widthValue = defaultValue.LineWidth.ToString(CultureInfo.InvariantCulture);
            }
            string width = Convert.ToString(widthValue);

            return Parse(color, width, isCacheable);
        }

        private static LineStyle Parse(string color, string width, bool isCacheable)
        {
            // An unparseable width string gives an invalid Length, which the constructor replaces
            // with 1pt.
            return new LineStyle(ColorExtension.ToColor(color, Color.Black), (Length)width) { IsCacheable = isCacheable };
        }

        internal bool IsCacheable { get; private set; }

        public Color LineColor
        {
            get { return _color; }
        }

        public Length LineWidth
        {
            get { return _width; }
        }
    }
}
