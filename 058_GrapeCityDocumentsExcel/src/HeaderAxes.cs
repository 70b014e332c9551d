/*
 * Header axis bits; unlike AxisKind, Column is 1 and Row is 2.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum HeaderAxes
    {
        None   = 0x0000,
        Column = 0x0001,
        Row    = 0x0002,
        Both   = 0x0003,
    }
}
