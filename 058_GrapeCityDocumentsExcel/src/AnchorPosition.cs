/*
 * Lists anchor positions as plain sequential values from 0 to 0x12, not bit flags, so members
 * cannot be OR-combined: the nine point positions come first, then edge and edge-group choices.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum AnchorPosition
    {
        LeftTop = 0,
        LeftMiddle = 0x01,
        LeftBottom = 0x02,
        CenterTop = 0x03,
        CenterMiddel = 0x04,
        CenterBottom = 0x05,
        RightTop = 0x06,
        RightMiddle = 0x07,
        RightBottom = 0x08,
        Left = 0x09,
        Center = 0x0a,
        Right = 0x0b,
        Top = 0x0c,
        Middle = 0x0d,
        Bottom = 0x0e,
        LeftRight = 0x0f,
        TopBottom = 0x10,
        AllInside = 0x11,
        AllOutSide = 0x12
    }
}
