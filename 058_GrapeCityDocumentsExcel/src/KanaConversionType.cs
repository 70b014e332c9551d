/*
 * Lists four conversion kinds: none, halfwidth or fullwidth katakana, and hiragana.
 */
namespace GrapeCity.Documents.Excel
{
    enum KanaConversionType
    {
        none,
        halfwidthKatakana,
        fullwidthKatakana,
        hiragana
    }
}
