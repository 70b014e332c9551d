using System;

#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Enumerates character types.
  /// </summary>
  [Serializable]
  [Flags]
  internal enum CharTypes
  {
    /// <summary>
    /// Other Unicode character.
    /// </summary>
    OtherChar = 0,
    /// <summary>
    /// Control character.
    /// </summary>
    Control = 0x0001,
    /// <summary>
    /// Numeric.
    /// </summary>
    Numeric = 0x0002,
    /// <summary>
    /// Mathematical symbol.
    /// </summary>
    MathSymbol = 0x0003,
    /// <summary>
    /// Symbol
    /// </summary>
    Symbol = 0x0004,
    /// <summary>
    /// Punctuation
    /// </summary>
    Punctuation = 0x0005,
    /// <summary>
    /// Space
    /// </summary>
    Space = 0x0006,
    /// <summary>
    /// Upper case character.
    /// </summary>
    UpperCase = 0x0007,
    /// <summary>
    /// Lower case character
    /// </summary>
    LowerCase = 0x0008,
    /// <summary>
    /// Katakana.
    /// </summary>
    Katakana = 0x0009,
    /// <summary>
    /// Hiragana.
    /// </summary>
    Hiragana = 0x000A,
    /// <summary>
    /// Far-East Punctuation.
    /// </summary>
    FarEastPunctation = 0x000B,
    /// <summary>
    /// Hangul character.
    /// </summary>
    Hangul = 0x000C,
    /// <summary>
    /// Double-byte character.
    /// </summary>
    FullWidth = 0x8000,
  }
}
