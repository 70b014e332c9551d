using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.Documents.Svg;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// The SVG number, text and unit helpers under the names the SVG element classes call them;
    /// the work is that of <see cref="SvgParsing"/>.
    /// </summary>
    internal static class NumberFormatter
    {
        /// <summary>
        /// Element types whose character data the reader keeps (as content children): titles,
        /// descriptions, metadata, style sheets and text.
        /// </summary>
        internal static readonly bool[] goa = CreateContentElements();

        private static bool[] CreateContentElements()
        {
            var table = new bool[Enum.GetNames(typeof(SvgElementType)).Length + 64];
            foreach (var t in new[] { SvgElementType.Title, SvgElementType.Desc, SvgElementType.Metadata, SvgElementType.Style,
                SvgElementType.Text, SvgElementType.TextPath, SvgElementType.TSpan })
                table[(int)t] = true;
            return table;
        }

        internal static bool CanBeRendered(ISvgElement context, SvgElement element) => SvgParsing.MatchesSystemLanguage(context, element);

        internal static int ConvertToUtf32(int high, int low) => SvgParsing.CombineSurrogates(high, low);

        internal static string[] CsvToArray(string value) => SvgParsing.SplitOnComma(value);

        internal static bool Equals(float a, float b) => SvgParsing.NearlyEqualFloat(a, b);

        internal static string FloatToString(float value) => SvgParsing.FormatFloat(value);

        internal static string Format(float value) => SvgParsing.FormatFloat(value);

        internal static string FormatFloat(float value) => SvgParsing.FormatFloat(value);

        internal static string j(float value) => SvgParsing.FormatFloat(value);

        internal static string ToString(float value) => SvgParsing.FormatFloat(value);

        internal static string ToSvgString(float value) => SvgParsing.FormatFloat(value);

        internal static string ToSvgString(double value) => SvgParsing.FormatDouble(value);

        internal static bool IsHighSurrogate(int ch) => SvgParsing.IsHighSurrogate(ch);

        internal static bool IsLowSurrogate(int ch) => SvgParsing.IsLowSurrogate(ch);

        internal static float ResolveFontSizeUnit(SvgLengthUnits units, float size) => SvgParsing.ResolveFontSizeUnit(units, size);

        internal static float t(SvgLengthUnits units, float size) => SvgParsing.ResolveFontSizeUnit(units, size);

        internal static float SelectViewportLength(ISvgElement element, SvgPaintType2 axis) => SvgParsing.SelectViewportLength(element, axis);

        internal static float u(ISvgElement element, SvgPaintType2 axis) => SvgParsing.SelectViewportLength(element, axis);

        internal static string[] SplitOnWhitespace(string value) => SvgParsing.SplitOnWhitespace(value);

        internal static string[] SplitWords(string value) => SvgParsing.SplitOnWhitespace(value);

        internal static string[] SplitParameters(string value) => SvgParsing.SplitOnComma(value);

        internal static string[] l(string value) => SvgParsing.SplitOnComma(value);

        internal static string[] m(string value) => SvgParsing.SplitOnSemicolon(value);

        internal static bool TryParse(string text, out float result) => SvgParsing.TryParseFloat(text, out result);

        internal static bool TryParse(string text, out double result) => SvgParsing.TryParseDouble(text, out result);

        internal static bool TryParseFloat(string text, out float result) => SvgParsing.TryParseFloat(text, out result);

        internal static bool o(string text, out float result) => SvgParsing.TryParseFloat(text, out result);

        internal static bool TryParseInt(string text, out int result) => SvgParsing.TryParseInt(text, out result);

        internal static bool r(string value, out string id) => SvgParsing.TryGetIdReference(value, out id);

        internal static bool s(string value, out string url) => SvgParsing.TryGetUrlReference(value, out url);

        internal static string[] v(List<CultureInfo> cultures) => SvgParsing.GetLanguageTags(cultures);

        internal static Font x(SvgElement element) => SvgParsing.ResolveFont(element);
    }
}
