/*
 * Cell range bounded by start and end row and column numbers; inserting or deleting a column and
 * deleting a row each report success as a bool.
 */
namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    internal interface ICellRange
    {
        int StartColumnNumber { get; }
        int StartRowNumber { get; }
        int EndColumnNumber { get; }
        int EndRowNumber { get; }

        bool InsertColumn(int columnNumber);
        bool DeleteColumn(int columnNumber);
        bool DeleteRow(int rowNumber);
    }
}
