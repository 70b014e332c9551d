/*
 * Category codes run from 0 to 12, and FullWidth is a separate high bit that can be combined with
 * any of them, e.g. Katakana | FullWidth = 0x8009.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType
{
    [Serializable, Flags]
    internal enum CharType
    {
        OtherChar = 0,
        Control = 1,
        Numeric = 2,
        MathSymbol = 3,
        Symbol = 4,
        Punctuation = 5,
        Space = 6,
        UpperCase = 7,
        LowerCase = 8,
        Katakana = 9,
        Hiragana = 10,
        FarEastPunctation = 11,
        Hangul = 12,
        FullWidth = 0x8000
    }
}
