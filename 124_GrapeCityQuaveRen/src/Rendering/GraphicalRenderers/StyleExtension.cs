/*
 * Extension helpers that build a FontInfo from a style and measure text with it through a text
 * metrics provider. Only the width and height of the result are returned, and every measuring
 * overload returns SizeF.Empty when no provider is given.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Rendering.GraphicalRenderers
{
    internal static class StyleExtension
    {
        public static FontInfo CreateFontInfo(this IStyle style)
        {
            // The font size is converted to points.
            return new FontInfo(style.FontFamily, style.FontSize.ToPoints(), style.FontStyle, style.FontWeight, style.TextDecoration);
        }

        public static SizeF MeasureString(this IStyle style, ITextMetricsProvider textMetricsProvider, string text, float width, float height)
        {
            if (textMetricsProvider == null)
                return SizeF.Empty;

            var fontInfo = CreateFontInfo(style);
            // Measures within the given width and height limits.
            var metrics = textMetricsProvider.MeasureString(fontInfo, text, style, width, height);

            return new SizeF(metrics.Width, metrics.Height);
        }

        public static SizeF MeasureString(this IStyle style, ITextMetricsProvider textMetricsProvider, string text, StringFormatEx sf)
        {
            if (textMetricsProvider == null)
                return SizeF.Empty;

            var fontInfo = CreateFontInfo(style);
            // Same measurement, with the layout taken from the string format instead of size
            // limits.
            var metrics = textMetricsProvider.MeasureString(fontInfo, text, style, sf);

            return new SizeF(metrics.Width, metrics.Height);
        }

        public static SizeF MeasureString(this IStyle style, ITextMetricsProvider textMetricsProvider, string text)
        {
            // Delegates to the width and height overload with float.MaxValue as both limits.
            const float width = float.MaxValue;
            const float height = float.MaxValue;

            return MeasureString(style, textMetricsProvider, text, width, height);
        }
    }
}
