/*
 * Codes multi-page printing layouts 0 to 4, and an unset value is Normal.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum MultiPagePrintingType
    {
        Normal = 0,
        MirrorMargins = 1,
        TwoPagesPerSheet = 2,
        BookFoldPrinting = 3,
        BookFoldPrintingReverse = 4,
    }
#pragma warning restore 1591
}
