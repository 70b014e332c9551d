/*
 * Bit flags for a BIFF8 drawing object's attributes, held in a 16-bit value so members combine
 * with bitwise OR.
 */
using System;

namespace GrapeCity.Spreadsheet.IO.Biff8
{
    [Flags]
    internal enum ObjAttributes : ushort
    {
        Locked = 0x0001,
        DefaultSize = 0x0002,
        Published = 0x0008,
        Print = 0x0010,
        Disabled = 0x0080,
        UIObj = 0x0100,
        RecalcObj = 0x0200,
        RecalcObjAlways = 0x1000,
    }
}
