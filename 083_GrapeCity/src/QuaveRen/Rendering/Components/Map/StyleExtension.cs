/*
 * Extension helpers for IStyle that build a font description from the style and measure text with
 * an ITextMetricsProvider. The ref overloads pass width and height to the provider and then
 * overwrite them with the measured size. A new font info is created and disposed for each
 * measurement. The SizeFEx overload starts both values at zero and wraps the result.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal static class StyleExtension
    {
        public static IFontInfo CreateFontInfo(this IStyle style)
        {
            // The font size is converted to points before the descriptor is built.
            return new FontDescriptor(null, style.FontFamily, style.FontSize.ToPoints(), style.FontStyle, style.FontWeight,
                style.TextDecoration);
        }

        public static void MeasureString(this IStyle style, ITextMetricsProvider textMetricsProvider, string text,
            ref float width, ref float height)
        {
            // With no provider, width and height keep their incoming values.
            if (textMetricsProvider == null)
                return;

            // The using block disposes the font info once the measurement returns.
            using (var fontInfo = CreateFontInfo(style))
            {
                var result = textMetricsProvider.MeasureString(fontInfo, text, style, width, height);
                width = result.Width;
                height = result.Height;
            }
        }

        public static void MeasureString(this IStyle style, ITextMetricsProvider textMetricsProvider, string text,
            StringFormat sf, ref float width, ref float height)
        {
            if (textMetricsProvider == null)
                return;

            using (var fontInfo = CreateFontInfo(style))
            {
                var result = textMetricsProvider.MeasureString(fontInfo, text, style, sf, width, height);
                width = result.Width;
                height = result.Height;
            }
        }

        public static SizeFEx MeasureString(this IStyle style, ITextMetricsProvider textMetricsProvider, string text)
        {
            // With a null provider nothing is measured, so the result is a SizeFEx of 0 by 0.
            float width = 0, height = 0;
            MeasureString(style, textMetricsProvider, text, ref width, ref height);
            return new SizeFEx(width, height);
        }
    }
}
