/*
 * Two flag enums: markers for how text is styled, and a byte-sized item state.
 */
using System;

namespace VelneNo.Syntax
{
    [FlagsAttribute]
    internal enum TextStyle
    {
        None = 0,

        WhiteSpace = 1,

        Tabulation = 2,

        OutlineSection = 4,

        MisSpelledWord = 8,

        HyperText = 16,

        Brace = 32,

        WaveLine = 64,

        CodeSnippet = 128
    }

    [FlagsAttribute]
    internal enum ItemState : byte
    {
        None = 0,
        Parsed = 0x1,
        ReadOnly = 0x2,
    }
}
