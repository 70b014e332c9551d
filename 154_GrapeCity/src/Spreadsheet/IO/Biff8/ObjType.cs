/*
 * Numbers each BIFF8 object kind with a 16-bit code. The codes are not contiguous: 0x000A, 0x0015
 * to 0x0018 and 0x001A to 0x001D have no member. Casting such a value read from a file gives an
 * unnamed enum value rather than throwing.
 */
namespace GrapeCity.Spreadsheet.IO.Biff8
{
    internal enum ObjType : ushort
    {
        Group = 0x0000,
        Line = 0x0001,
        Rectangle = 0x0002,
        Oval = 0x0003,
        Arc = 0x0004,
        Chart = 0x0005,
        Text = 0x0006,
        Button = 0x0007,
        Picture = 0x0008,
        Polygon = 0x0009,
        Checkbox = 0x000B,
        RadioButton = 0x000C,
        EditBox = 0x000D,
        Label = 0x000E,
        DialogBox = 0x000F,
        SpinControl = 0x0010,
        Scrollbar = 0x0011,
        List = 0x0012,
        GroupBox = 0x0013,
        DropdownList = 0x0014,
        Note = 0x0019,
        OfficeArt = 0x001E,
    }
}
