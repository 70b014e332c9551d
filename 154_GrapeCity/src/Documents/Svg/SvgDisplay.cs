/*
 * CSS display values for SVG elements, with None as zero, so a default value reads as None.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgDisplay
    {
        None = 0,
        Inline = 1,
        Block = 2,
        ListItem = 3,
        InlineBlock = 4,
        Table = 5,
        InlineTable = 6,
        TableRowGroup = 7,
        TableHeaderGroup = 8,
        TableFooterGroup = 9,
        TableRow = 10,
        TableColumnGroup = 11,
        TableColumn = 12,
        TableCell = 13,
        TableCaption = 14,
        /// <summary>
        /// Inherit comes last at 15, after all the table kinds.
        /// </summary>
        Inherit = 15,
    }
}
