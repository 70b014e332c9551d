/*
 * Read-only view of a cell style: number format index, font, fill and border set, plus alignment,
 * rotation, indent, wrap and reading-order settings, with its own Index. Horizontal and vertical
 * alignment use the OpenXml spreadsheet enums.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using DocumentFormat.OpenXml.Spreadsheet;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    internal interface ICellStyle
    {
        int NumberFormatIndex { get; }
        IFont Font { get; }
        IFill Fill { get; }
        ICellBorders CellBorders { get; }
        VerticalAlignmentValues VerticalAlignment { get; }
        HorizontalAlignmentValues HorizontalAlignment { get; }
        int TextRotation { get; }
        int Indent { get; }
        bool WrapText { get; }
        int ReadingOrder { get; }
        bool ApplyAlignment { get; }
        int Index { get; }
    }
}
