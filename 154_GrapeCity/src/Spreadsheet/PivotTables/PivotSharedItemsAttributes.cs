using System;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// None is 0 and each attribute is one bit, so a collection can mark several types at once,
    /// such as Text and Number.
    /// </summary>
    [Flags]
    internal enum PivotSharedItemsAttributes : ushort
    {
        None = 0x0000,
        SemiMixedTypes = 0x0001,
        NonDateTime = 0x0002,
        DateTime = 0x0004,
        Text = 0x0008,
        Blank = 0x0010,
        MixedType = 0x0020,
        Number = 0x0040,
        Integer = 0x0080,
        LongText = 0x0100,
        // Named by the callers (group removal, date display format); the next free bits.
        ShowAll = 0x0200,
        MaxDateTime = 0x0400,

        // The same bits under the names of the sharedItems attributes (containsString, ...) and
        // the Has* names some callers use.
        ContainsSemiMixedTypes = SemiMixedTypes,
        ContainsDate = DateTime,
        ContainsString = Text,
        ContainsBlank = Blank,
        ContainsNumber = Number,
        ContainsInteger = Integer,
        HasDateTime = DateTime,
        HasNumber = Number,
        HasString = Text
    }
}
