using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Byte-backed. Normal is 0, so an unset field reads as Normal.
    /// </summary>
    internal enum FunctionType : byte
    {
        Normal,
        Xlfn,
        Xlws,
        Xll,
    }

    /// <summary>
    /// AnyArguments is 0 and means no restriction on argument count. HasFlag(AnyArguments) is
    /// always true, so test for it by equality.
    /// </summary>
    [Flags]
    public enum FunctionSettings : byte
    {
        AnyArguments = 0,
        OddArguments = 1,
        EvenArguments = 2,
        /// <summary>
        /// Hidden and Obsoleted are independent bits and combine with either parity flag, for
        /// example 1 | 4 = 5.
        /// </summary>
        Hidden = 4,
        Obsoleted = 8,
        /// <summary>The function takes its arguments as references (030's GC.IMAGE); the next free bit, no file of the engine reads it.</summary>
        ByRefArgument = 16,
    }
}
