/*
 * Per-item settings as a flag set; eight flags use bits 0 to 7 of a ushort, leaving the high byte
 * free.
 */
using System;

namespace GrapeCity.Spreadsheet.PivotTables
{
    [Flags]
    internal enum PivotFieldItemOptions : ushort
    {
        Hidden = 0x0001,
        Character = 0x0002,
        HideDetails = 0x0004,
        CalculatedMember = 0x0008,
        Missing = 0x0010,
        ChildItems = 0x0020,
        Expanded = 0x0040,
        DrillAcrossAttributes = 0x0080
    }
}
