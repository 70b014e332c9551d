/*
 * Declares a cell rectangle given by start and end row and column, with methods that insert or
 * delete a column or delete a row, each returning a bool.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface IMergeRange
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
