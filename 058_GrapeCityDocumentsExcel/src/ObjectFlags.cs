/*
 * Bit flags stored in a ushort; the ten members use bits 0 to 9, and there is no All member.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  [Flags]
  internal enum ObjectFlags : ushort
  {
    None = 0,
    LockClone = 1,
    LockResize = 2,
    LockResizeForDerived = 4,
    LockOffset = 8,
    IsExpanded = 16, // 0x0010
    MergedCell = 32, // 0x0020
    ShouldSkipMerge = 64, // 0x0040
    Pagebreak = 128, // 0x0080
    IsInlineTemplate = 256, // 0x0100
    ValueTypeIsFormula = 512, // 0x0200
  }
}
