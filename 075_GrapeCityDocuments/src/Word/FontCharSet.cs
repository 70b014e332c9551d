/*
 * Codes font character sets with contiguous values 0 to 19. Default is 16, so a zero-initialised
 * value gives Ansi rather than Default, and Other (19) ends the range.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum FontCharSet
    {
        Ansi = 0,
        Mac = 1,
        ShiftJIS = 2,
        Hangul = 3,
        Johab = 4,
        GB2312 = 5,
        Big5 = 6,
        Greek = 7,
        Turkish = 8,
        Vietnamese = 9,
        Hebrew = 10,
        Arabic = 11,
        Baltic = 12,
        Russian = 13,
        Thai = 14,
        EastEurope = 15,
        Default = 16,
        Symbol = 17,
        Oem = 18,
        Other = 19,
    }
#pragma warning restore 1591
}
