/*
 * Fullwidth is 0 here but 1 in KanaConversionType, so map between them by name.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum KanaDefaultMode
    {
        FullwidthKatakana = 0,
        HalfwidthKatakana = 1,
        Hiragana = 2,
        NoConversion = 3
    }
}
