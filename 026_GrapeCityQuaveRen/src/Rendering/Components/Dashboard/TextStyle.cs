/*
 * Describes a font's family, size, style and colour and builds one from a property bag. The public
 * Parse reads the four properties under a prefix given by substitution. It uses ConvertToString to
 * replace null or empty values with the matching value of a required default style, then hands the
 * strings to the private Parse. That method converts them, falling back to 10pt, Regular and black
 * where conversion fails. IsCacheable is true only when all four properties are cacheable.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Rendering.Components.Dashboard
{
    public class TextStyle
    {
        private readonly string _fontFamily;
        private readonly Length _fontSize;
        private readonly FontStyleEx _fontStyle;
        private readonly Color _fontColor;

        public const string FontFamilyPropertyName = "FontFamily";
        public const string FontSizePropertyName = "FontSize";
        public const string FontStylePropertyName = "FontStyle";
        public const string FontColorPropertyName = "FontColor";

        internal TextStyle(string fontFamily, Length fontSize)
            : this(fontFamily, fontSize, FontStyleEx.Regular, Color.Black)
        {
        }

        /// <summary>
        /// Rejects an empty family and any size that is invalid or not above zero twips, so every
        /// instance has a non-empty family and a positive size.
        /// </summary>
        public TextStyle(string fontFamily, Length fontSize, FontStyleEx fontStyle, Color color)
        {
            if (string.IsNullOrEmpty(fontFamily))
            {
                throw new ArgumentNullException("fontFamily");
            }
            if (!fontSize.IsValid || fontSize.ToTwips() <= 0f)
            {
                throw new ArgumentOutOfRangeException("fontSize");
            }

            _fontFamily = fontFamily;
            _fontSize = fontSize;
            _fontStyle = fontStyle;
            _fontColor = color;
            IsCacheable = true;
        }

        public static TextStyle Parse(IPropertyBag properties, string substitution, TextStyle defaultStyle)
        {
            if (defaultStyle == null)
            {
                throw new ArgumentNullException("defaultStyle");
            }

            bool isCacheable = true;

            string propertyName = PropertyExpressionHelper.CombinePropertyName(substitution, FontFamilyPropertyName);
            isCacheable &= PropertyExpressionHelper.IsValueCacheable(properties, propertyName);
            object value = properties.GetValue(propertyName);
            // The default's family is non-empty because of the constructor's check, so the family
            // passed on is never empty.
            string fontFamily = ConvertToString(value, defaultStyle.FontFamily);

            propertyName = PropertyExpressionHelper.CombinePropertyName(substitution, FontSizePropertyName);
            isCacheable &= PropertyExpressionHelper.IsValueCacheable(properties, propertyName);
            value = properties.GetValue(propertyName);
            // An invalid Length from the bag is swapped for the default size before conversion,
            // because its text would otherwise be non-empty and skip the fallback in
            // ConvertToString.
            if (value is Length && !((Length)value).IsValid)
            {
                value = defaultStyle.FontSize;
            }
            string fontSize = ConvertToString(value, defaultStyle.FontSize);

            propertyName = PropertyExpressionHelper.CombinePropertyName(substitution, FontStylePropertyName);
            isCacheable &= PropertyExpressionHelper.IsValueCacheable(properties, propertyName);
            value = properties.GetValue(propertyName);
            string fontStyle = ConvertToString(value, defaultStyle.FontStyle);

            propertyName = PropertyExpressionHelper.CombinePropertyName(substitution, FontColorPropertyName);
            isCacheable &= PropertyExpressionHelper.IsValueCacheable(properties, propertyName);
            value = properties.GetValue(propertyName);
            string fontColor = ConvertToString(value, ColorExtension.ToRgbString(defaultStyle.FontColor));

            return Parse(fontFamily, fontSize, fontStyle, fontColor, isCacheable);
        }

        /// <summary>
        /// Returns the value's text, or the default's text when the value is null or converts to an
        /// empty string.
        /// </summary>
        private static string ConvertToString(object value, object defaultValue)
        {
            string text = Convert.ToString(value);
            if (string.IsNullOrEmpty(text))
            {
                return Convert.ToString(defaultValue);
            }
            return text;
        }

        private static TextStyle Parse(string fontFamily, string fontSize, string fontStyle, string fontColor, bool isCacheable)
        {
            // 10pt is used only when the text is empty or does not parse to a valid Length; a
            // valid but non-positive size such as 0pt is kept and makes the constructor throw
            // ArgumentOutOfRangeException.
            Length size = (Length)"10pt";
            if (!string.IsNullOrEmpty(fontSize))
            {
                Length parsedSize = new Length(fontSize);
                if (parsedSize.IsValid)
                {
                    size = parsedSize;
                }
            }

            FontStyleEx style = FontStyleEx.Regular;
            // Enum.IsDefined with a string needs an exact, case-sensitive member name; a
            // comma-separated combination of names is not a single name, so it yields Regular.
            if (fontStyle != null && Enum.IsDefined(typeof(FontStyleEx), fontStyle))
            {
                style = (FontStyleEx)Enum.Parse(typeof(FontStyleEx), fontStyle);
            }

            Color color = ColorExtension.ToColor(fontColor, Color.Black);
            return new TextStyle(fontFamily, size, style, color) { IsCacheable = isCacheable };
        }

        internal bool IsCacheable { get; private set; }

        public string FontFamily
        {
            get { return _fontFamily; }
        }

        public Length FontSize
        {
            get { return _fontSize; }
        }

        public FontStyleEx FontStyle
        {
            get { return _fontStyle; }
        }

        public Color FontColor
        {
            get { return _fontColor; }
        }
    }
}
