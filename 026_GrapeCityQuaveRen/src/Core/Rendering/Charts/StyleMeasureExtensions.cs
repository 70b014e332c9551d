/*
 * Measures text in the font and layout of a report style through an ITextMetricsProvider,
 * returning SizeF.Empty when no provider is given. CreateFontInfo builds the font from the style's
 * family, size in points, style, weight and decoration. Each MeasureString overload builds that
 * font and passes the text, the style and its bounds or string format to the provider, keeping
 * only width and height. The three-argument overload calls the width-and-height overload with both
 * limits at float.MaxValue.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class StyleMeasureExtensions
    {
        public static GrapeCity.QuaveRen.Drawing.FontInfo CreateFontInfo(
          this GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style)
        {
            // FontSize is converted to points for FontInfo, while renderers take other style
            // lengths in twips.
            return new GrapeCity.QuaveRen.Drawing.FontInfo(style.FontFamily, style.FontSize.ToPoints(), style.FontStyle, style.FontWeight, style.TextDecoration);
        }

        public static System.Drawing.SizeF MeasureString(
          this GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style,
          GrapeCity.QuaveRen.Drawing.ITextMetricsProvider textMetricsProvider,
          string text,
          float width,
          float height)
        {
            if (textMetricsProvider == null)
                return System.Drawing.SizeF.Empty;
            GrapeCity.QuaveRen.Drawing.FontInfo fontInfo = CreateFontInfo(style);
            // No culture is passed to the provider.
            GrapeCity.QuaveRen.Drawing.TextMetrics textMetrics = textMetricsProvider.MeasureString(fontInfo, text, style, width, height, (System.Globalization.CultureInfo)null);
            return new System.Drawing.SizeF(textMetrics.Width, textMetrics.Height);
        }

        public static System.Drawing.SizeF MeasureString(
          this GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style,
          GrapeCity.QuaveRen.Drawing.ITextMetricsProvider textMetricsProvider,
          string text,
          GrapeCity.QuaveRen.Drawing.StringFormatEx sf)
        {
            if (textMetricsProvider == null)
                return System.Drawing.SizeF.Empty;
            GrapeCity.QuaveRen.Drawing.FontInfo fontInfo = CreateFontInfo(style);
            // Both limits are float.MaxValue, so the text is measured with no bounding box and
            // only the string format shapes it.
            GrapeCity.QuaveRen.Drawing.TextMetrics textMetrics = textMetricsProvider.MeasureString(fontInfo, text, style, sf, float.MaxValue, float.MaxValue, (System.Globalization.CultureInfo)null);
            return new System.Drawing.SizeF(textMetrics.Width, textMetrics.Height);
        }

        public static System.Drawing.SizeF MeasureString(
          this GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style,
          GrapeCity.QuaveRen.Drawing.ITextMetricsProvider textMetricsProvider,
          string text)
        {
            // Unbounded width and height, so the result is the text's natural size.
            float maxValue = float.MaxValue;
            float height = float.MaxValue;
            return style.MeasureString(textMetricsProvider, text, maxValue, height);
        }
    }
}
