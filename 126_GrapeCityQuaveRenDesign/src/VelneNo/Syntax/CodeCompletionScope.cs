/*
 * Bit flags for completion scope; each is a distinct power of two, so Static | Method gives 65.
 */
using System;

namespace VelneNo.Syntax
{
    [FlagsAttribute]
    internal enum CodeCompletionScope
    {
        None = 0,

        Static = 1,

        Instance = 2,

        Global = 4,

        Protected = 8,

        TypeName = 16,

        Delegate = 32,

        Method = 64,

        Property = 128,

        Field = 256,

        ShortType = 512,

        Private = 1024,

        Overrides = 2048,

        BaseType = 4096,

        Friend = 8192
    }
}
