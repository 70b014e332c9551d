/*
 * Describes a solid or gradient fill and builds one from a property bag. The public Parse reads
 * the gradient style, fill colour and gradient end colour under a prefix given by substitution. It
 * replaces blank values with the default style's values written as strings, then passes the three
 * strings to the private Parse, which turns them into a GradientType and colours. Each instance
 * carries IsCacheable, which is true only if all three properties report cacheable values, so
 * callers can decide whether to keep the result.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Rendering.Components.Dashboard
{
    public sealed class FillStyle
    {
        private GradientType _gradientStyle;
        private Color _fillColor;
        private Color _gradientEndColor;

        public const string FillColorPropertyName = "FillColor";
        public const string GradientStylePropertyName = "GradientStyle";
        public const string GradientEndColorPropertyName = "GradientEndColor";

        public FillStyle(Color fillColor)
            : this(GradientType.None, fillColor, Color.Empty)
        {
        }

        public FillStyle(GradientType gradientType, Color fillColor, Color gradientEndColor)
        {
            _gradientStyle = gradientType;
            _fillColor = fillColor;
            _gradientEndColor = gradientEndColor;
            IsCacheable = true;
        }

        public static FillStyle Parse(IPropertyBag properties, string substitution, FillStyle defaultValue)
        {
            // Starts true and is ANDed with each property's cacheability, so one non-cacheable
            // property marks the whole style as non-cacheable.
            bool isCacheable = true;

            string propertyName = PropertyExpressionHelper.CombinePropertyName(substitution, GradientStylePropertyName);
            isCacheable &= PropertyExpressionHelper.IsValueCacheable(properties, propertyName);
            // Convert.ToString turns a missing value into an empty string, so Trim is safe and an
            // empty result means unset; with no default the empty string passes on and the private
            // Parse falls back to None.
            string gradientStyle = Convert.ToString(properties.GetValue(propertyName)).Trim();
            gradientStyle = defaultValue == null || gradientStyle.Length > 0 ? gradientStyle : defaultValue.GradientStyle.ToString();

            propertyName = PropertyExpressionHelper.CombinePropertyName(substitution, FillColorPropertyName);
            isCacheable &= PropertyExpressionHelper.IsValueCacheable(properties, propertyName);
            string fillColor = Convert.ToString(properties.GetValue(propertyName)).Trim();
            fillColor = defaultValue == null || fillColor.Length > 0 ? fillColor : ColorExtension.ToRgbString(defaultValue.FillColor);

            propertyName = PropertyExpressionHelper.CombinePropertyName(substitution, GradientEndColorPropertyName);
            isCacheable &= PropertyExpressionHelper.IsValueCacheable(properties, propertyName);
            string gradientEndColor = Convert.ToString(properties.GetValue(propertyName)).Trim();
            gradientEndColor = defaultValue == null || gradientEndColor.Length > 0 ? gradientEndColor : ColorExtension.ToRgbString(defaultValue.GradientEndColor);

            return Parse(gradientStyle, fillColor, gradientEndColor, isCacheable);
        }

        private static FillStyle Parse(string gradientStyle, string fillColor, string gradientEndColor, bool isCacheable)
        {
            GradientType gradientType = GradientType.None;
            // Enum.IsDefined on a string matches member names exactly and case-sensitively, so a
            // numeric or differently cased string leaves the type at None.
            if (gradientStyle != null && Enum.IsDefined(typeof(GradientType), gradientStyle))
            {
                gradientType = (GradientType)Enum.Parse(typeof(GradientType), gradientStyle);
            }

            Color color = ColorExtension.ToColor(fillColor, Color.White);
            // Without a gradient, the end colour read from the bag is discarded and the style
            // keeps Color.Empty from the one-argument constructor.
            if (gradientType == GradientType.None)
            {
                // The object initializer runs after the constructor, replacing the true it sets
                // with the combined cacheability.
                return new FillStyle(color) { IsCacheable = isCacheable };
            }

            Color endColor = ColorExtension.ToColor(gradientEndColor, Color.Black);
            return new FillStyle(gradientType, color, endColor) { IsCacheable = isCacheable };
        }

        internal bool IsCacheable { get; private set; }

        public Color FillColor
        {
            get { return _fillColor; }
        }

        internal GradientType GradientStyle
        {
            get { return _gradientStyle; }
        }

        public Color GradientEndColor
        {
            get { return _gradientEndColor; }
        }
    }
}
