/*
 * Codes footnote placement 0 to 2. Zero, the default, is BottomOfPage.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum FootnoteLocation
    {
        BottomOfPage = 0,
        BeneathText = 1,
        EndOfSection = 2,
    }
#pragma warning restore 1591
}
