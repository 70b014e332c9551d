/*
 * Validity bitmask that is zero when valid; its bound bits 0x04 and 0x08 match OperationResult's
 * values.
 */
using System;

namespace GrapeCity.Win.Views
{
    [Flags]
    internal enum InvalidStatus
    {
        Valid = 0x00,
        LengthLimit = 0x01,
        InvalidFormat = 0x02,
        LessThanLowerBound = 0x04,
        GreaterThanUpperBound = 0x08,
    }
}
