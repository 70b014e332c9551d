/*
 * Codes endnote numbering. The default zero value is Continuous.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum EndnoteNumberingRule
    {
        Continuous = 0,
        RestartSection = 1,
    }
#pragma warning restore 1591
}
