/*
 * Codes separator kinds 0 to 4, and an unset value means Hyphen.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum ChapterSeparator
    {
        Hyphen = 0,
        Period = 1,
        Colon = 2,
        EmDash = 3,
        EnDash = 4,
    }
#pragma warning restore 1591
}
