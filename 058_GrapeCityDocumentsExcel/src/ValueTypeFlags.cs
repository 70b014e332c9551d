/*
 * Value type bits; each member is a separate power of two, so combinations such as Number | Text
 * (0x03) stay distinct.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    [Flags]
    internal enum ValueTypeFlags
    {
        /// <summary>
        /// None has no bits, so Enum.HasFlag(None) returns true for every value; only an equality
        /// test singles it out.
        /// </summary>
        None = 0x00000000,          // FormatValueType.Kind, FormResultValueType.ValueType
        Number = 0x00000001,        // FormatValueType.Kind, FormResultValueType.ValueType
        Text = 0x00000002,          // FormatValueType.Kind, FormResultValueType.ValueType
        Logical = 0x00000004,       // FormatValueType.Kind, FormResultValueType.ValueType
        Mixed = 0x00000008,         // FormatValueType.Kind
        Error = 0x00000010,         // FormatValueType.Kind, FormResultValueType.ValueType
        Formula = 0x00000020,       // FormatValueType.Kind
        UserDefined = 0x00000040,   // FormatValueType.Kind, FormResultValueType.ValueType
        SpillValue = 0x00000080 // FormResultValueType.ValueType

    }
}
