/*
 * Codes image compression levels 0 to 4. None is 4, so an unset value means Email.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum ImageCompression
    {
        Email = 0,
        Screen = 1,
        Print = 2,
        HighQualityPrint = 3,
        None = 4,
    }
#pragma warning restore 1591
}
