/*
 * Modes from NoControl, On, Off and Disabled through Hiragana, Katakana, alpha and Hangul in full
 * and half widths.
 */
namespace GrapeCity.Documents.Excel
{
  public enum IMEModeType
  {
    NoControl = 0, 
    On        = 1,
    Off       = 2, 
    Disabled  = 3, 
    Hiragana  = 4,
    FullKatakana  = 5,
    HalfKatakana   = 6, 
    FullAlpha = 7,
    HalfAlpha = 8, 
    FullHangul = 9,
    HalfHangul = 10, 
  }
}
