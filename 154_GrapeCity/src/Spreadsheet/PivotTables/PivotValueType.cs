/*
 * Byte tag for a cached value's kind; SharedIndex is 0xFF, set apart from the value kinds 0 to 5.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    internal enum PivotValueType : byte
    {
        Empty = 0x00,
        Error = 0x01,
        Logical = 0x02,
        Text = 0x03,
        Number = 0x04,
        DateTime = 0x05,
        SharedIndex = 0xFF
    }
}
