/*
 * How strictly Unicode is decoded: Auto, Strict, Compat or Loose.
 */
namespace GrapeCity.QuaveRen.ReportsCore.FormattedText.HtmlSanitizer
{
    internal enum UnicodeDecodingConformance
    {
        Auto,
        Strict,
        Compat,
        Loose
    }
}
