/*
 * Codes embedded font styles: Regular 0, Bold 1, Italic 2 and BoldItalic 3.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum EmbeddedFontType
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }
#pragma warning restore 1591
}
