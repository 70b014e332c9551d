/*
 * Bit flags for the kinds a value may take; composites combine bits, so Element is 0x0F, Reference
 * 0xE0 and Value 0xFF, every defined bit.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    [Flags]
    internal enum ValueKindFlags
    {
        None					= 0,
        Number					= 0x0001,
        Text					= 0x0002,
        Logical					= 0x0004,
        Error					= 0x0008,
        Element					= Number|Text|Logical|Error,
        Array					= 0x0010,
        CellReference			= 0x0020,
        RangeReference			= 0x0040,
        SingleReference			= CellReference|RangeReference,
        ReferenceCollection		= 0x0080,
        Reference				= SingleReference|ReferenceCollection,
        Value					= Element | Array | Reference,
    }
}
