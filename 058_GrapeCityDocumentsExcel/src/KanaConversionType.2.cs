/*
 * Kana conversion choices 0 to 3; halfwidthKatakana is 0.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum KanaConversionType
  {
    halfwidthKatakana,
    fullwidthKatakana,
    Hiragana,
    noConversion,
  }
}
