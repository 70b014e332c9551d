/*
 * Allocation flags combined bitwise; None is 0 and Clean is bit 0.
 */
using System;

namespace GrapeCity.Documents.Imaging.SixLabors.Memory
{
    [Flags]
    internal enum AllocationOptions
    {
        None = 0,
        Clean = 1,
    }
}
