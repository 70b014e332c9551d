/*
 * Codes header and footer kinds. Zero is EvenPages, not Primary, which is 1.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum HeaderFooterType
    {
        EvenPages = 0,
        Primary = 1,
        FirstPage = 2,
    }
#pragma warning restore 1591
}
