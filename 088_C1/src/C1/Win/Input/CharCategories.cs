using System;
using System.ComponentModel;

#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  ///  Defines bitmask flags to specify character categories.
  /// </summary>
  [Flags]
  [TypeConverter(typeof(CharCategoriesConverter))]
  internal enum CharCategories
  {
    /// <summary>
    /// Is not used in any character category.
    /// </summary>
    None = 0x00000000,
    /// <summary>
    /// Single-byte character.
    /// </summary>
    SingleByte = 0x00000001,
    /// <summary>
    /// Double-byte character.
    /// </summary>
    DoubleByte = 0x00000002,
    /// <summary>
    /// Belongs to the alphabet.
    /// </summary>
    Letter = 0x00000004,
    /// <summary>
    /// Belongs to the set of numbers.
    /// </summary>
    Number = 0x00000008,
    /// <summary>
    /// Belongs to a number of symbols combined with the characters.
    /// </summary>
    Symbol = 0x00000010,
    /// <summary>
    /// Upper case character.
    /// </summary>
    UpperCase = 0x00000020,
    /// <summary>
    /// Lower case character.
    /// </summary>
    LowerCase = 0x00000040,
    /// <summary>
    /// Half-width and sound symbols group.
    /// </summary>
    Katakana = 0x00000080,
    /// <summary>
    /// Full-width and sound symbols group.
    /// </summary>
    Hiragana = 0x00000100,
    /// <summary>
    /// Large versions of the characters that belong to the <b>Hiragana</b> or belong to the <b>Katakana</b> group.
    /// </summary>
    BigKana = 0x00000200,
    /// <summary>
    /// When input of the half-width Katakana characters, character is always printed as a double-byte character.
    /// </summary>
    AutoConvert = 0x00000400
  }
}
