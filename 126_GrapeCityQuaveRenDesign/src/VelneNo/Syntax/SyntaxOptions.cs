/*
 * Bit flags switching syntax features on or off; the ten powers of two run up to 512, so all of
 * them together make 1023.
 */
using System;

namespace VelneNo.Syntax
{
    [FlagsAttribute]
    internal enum SyntaxOptions
    {
        None = 0,

        Outline = 1,

        SmartIndent = 2,

        CodeCompletion = 4,

        SyntaxErrors = 8,

        ReparseOnLineChange = 16,

        QuickInfoTips = 32,

        AutoComplete = 64,

        FormatCase = 128,

        FormatSpaces = 256,

        CodeCompletionTabs = 512
    }
}
