/*
 * A cell format record that combines the used-attribute flags, font, number format, protection,
 * reading order, alignment, wrap, rotation, indent, shrink and merge flags, borders and interior.
 * IsStyle marks whether it is a style, and Index gives its position.
 */
namespace GrapeCity.SharpCells.Implementation
{
    internal interface IXf
    {
        XfUsedAttrib UsedAttrib { get; }
        IFont Font { get; }
        NumberFormat NumberFormat { get; set; }
        XfTypeProtection Protection { get; }
        ReadingOrder ReadingOrder { get; set; }
        HAlign HAlign { get; set; }
        bool WrapText { get; }
        VAlign VAlign { get; set; }
        int Orientation { get; set; }
        bool JustLast { get; set; }
        int Indent { get; set; }
        bool ShrinkToFit { get; set; }
        bool MergeCells { get; set; }
        IBorders Borders { get; }
        IInterior Interior { get; }
        bool IsStyle { get; }
        int Index { get; }
    }
}
