/*
 * Steps from a row or column index to the next or previous one within a given worksheet.
 */
namespace GrapeCity.Spreadsheet.Printing
{
    public interface IWorksheetNavigator
    {
        int NextRow(IWorksheet worksheet, int row);
        int NextColumn(IWorksheet worksheet, int column);
        int PreviousRow(IWorksheet worksheet, int row);
        int PreviousColumn(IWorksheet worksheet, int column);

    }
}
