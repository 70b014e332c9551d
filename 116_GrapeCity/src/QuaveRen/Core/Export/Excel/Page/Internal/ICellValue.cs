/*
 * Declares a read-only cell snapshot: its style index, ExcelCellValueType, value, and row and
 * column position. IRowData enumerates these items as one row's cells.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface ICellValue
    {
        int StyleIndex
        {
            get;
        }

        ExcelCellValueType DataType
        {
            get;
        }

        object Value
        {
            get;
        }

        int Row
        {
            get;
        }

        int Column
        {
            get;
        }
    }
}
