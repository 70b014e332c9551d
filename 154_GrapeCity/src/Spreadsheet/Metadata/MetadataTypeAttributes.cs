/*
 * Bit flags for metadata type attributes, combined with bitwise OR in a 32-bit int. Members are
 * declared out of bit order, for example Copy is 16 and Merge is 0x4000. Checked one by one, every
 * bit from 0 to 31 has exactly one member, with Reserved23 to Reserved27 filling bits 23 to 27.
 */
using System;

namespace GrapeCity.Spreadsheet.Metadata
{
    [Flags]
    internal enum MetadataTypeAttributes
    {
        None = 0,
        Adjust = 0x20000000,
        Assignment = 0x400000,
        CellMetadata = 0x40000000,
        ClearAll = 0x40000,
        ClearComments = 0x200000,
        ClearContents = 0x100000,
        ClearFormats = 0x80000,
        Coercion = 0x10000000,
        Copy = 16,
        Delete = 8,
        Edit = 4,
        GhostColumn = 2,
        GhostRow = 1,
        Merge = 0x4000,
        PasteAll = 32,
        PasteBorders = 0x800,
        PasteColWidths = 0x1000,
        PasteComments = 0x200,
        PasteDataValidation = 0x400,
        PasteFormats = 0x100,
        PasteFormulas = 0x40,
        PasteNumberFormats = 0x2000,
        PasteValues = 0x80,
        RowColShift = 0x00020000,
        SplitAll = 0x10000,
        SplitFirst = 0x8000,
        Reserved23 = 0x800000,
        Reserved24 = 0x1000000,
        Reserved25 = 0x2000000,
        Reserved26 = 0x4000000,
        Reserved27 = 0x08000000,
        /// <summary>
        /// Sets bit 31, the sign bit, so any value holding this flag is negative when read as an
        /// int.
        /// </summary>
        HighestBit = int.MinValue
    }
}
