/*
 * Page label numbering styles; Unset and Unknown are distinct trailing values.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum NumberingStyle
    {
        DecimalArabic,
        UppercaseRoman,
        LowercaseRoman,
        UppercaseLetters,
        LowercaseLetters,
        Unset,
        Unknown,
    }
}
