/*
 * Codes compression for justification. Zero, the default, is DoNotCompress.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum JustificationMode
    {
        DoNotCompress = 0,
        CompressPunctuation = 1,
        CompressPunctuationAndJapaneseKana = 2,
    }
#pragma warning restore 1591
}
