using System;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// Bit flags that combine; Fail uses the sign bit so it stays apart from the detail bits.
    /// </summary>
    [Flags]
    internal enum OperationResult
    {
        Success = 0x00,
        /// <summary>
        /// unchecked is needed because 0x80000000 does not fit in a signed int; the value is
        /// negative.
        /// </summary>
        Fail = unchecked((int)0x80000000),
        HasInvalid = 0x01,
        HasUnprocessedInput = 0x02,
        LessThanLowerBound = 0x04,
        GreaterThanUpperBound = 0x08,
        /// <summary>The input was refused: the editor beeps (InvalidInput) and drops what was typed.</summary>
        BeepAndCancel = 0x10,
    }
}
