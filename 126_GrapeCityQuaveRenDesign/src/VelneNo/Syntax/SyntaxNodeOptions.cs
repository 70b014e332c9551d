/*
 * Per-node flags for indentation, outlining and code completion; they combine, so Indentation |
 * Outlining is 9.
 */
using System;

namespace VelneNo.Syntax
{
    [FlagsAttribute]
    internal enum SyntaxNodeOptions
    {
        None = 0,

        Indentation = 1,

        BackIndentation = 2,

        KeepIndentation = 4,

        Outlining = 8,

        CodeCompletion = 16
    }
}
