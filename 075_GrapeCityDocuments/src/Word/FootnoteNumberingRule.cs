/*
 * Codes footnote numbering restarts. Zero, the default, is Continuous.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum FootnoteNumberingRule
    {
        Continuous = 0,
        RestartSection = 1,
        RestartPage = 2,
    }
#pragma warning restore 1591
}
