/*
 * Measures text and builds font descriptors for rendering. The three MeasureString overloads all
 * take a font, the text and a bounding width and height and return TextMetrics; they differ in
 * whether layout comes from an IStyle or an ITextLayoutSettings and whether a StringFormat is
 * passed.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Text
{
    internal interface ITextMetricsProvider
    {
        TextMetrics MeasureString(IFontInfo font, string contentText, IStyle style, float boundWidth, float boundHeight);
        TextMetrics MeasureString(IFontInfo font, string contentText, IStyle style, System.Drawing.StringFormat stringFormat, float boundWidth, float boundHeight);
        TextMetrics MeasureString(IFontInfo font, string contentText, ITextLayoutSettings style, System.Drawing.StringFormat stringFormat, float boundWidth, float boundHeight);
        /// <summary>
        /// Font descriptors come from typed style, weight and decoration values, from family and
        /// size alone, or from the same settings given as strings.
        /// </summary>
        IFontInfo CreateFontDescriptor(string familyName, float size, FontStyle style, FontWeight weight, FontDecoration decoration);
        IFontInfo CreateFontDescriptor(string familyName, float size);
        IFontInfo CreateFontDescriptor(string familyName, float size, string style, string weight, string decoration);
    }
}
