/*
 * An internal scan over stored cells. Starting from a row or column index, it finds the next or
 * previous non-empty column or row within a band of two indices, skipping the excluded index and
 * bounded by a maximum or minimum.
 */
namespace GrapeCity.CalcEngine
{
    interface IWorksheetDataStorage
    {
        int NextNonEmptyColumn(int row, int row2, int excludeColumn, int maxColumn);
        int PreviousNonEmptyColumn(int row, int row2, int excludeColumn, int minColumn);
        int NextNonEmptyRow(int column, int column2, int excludeRow, int maxRow);
        int PreviousNonEmptyRow(int column, int column2, int excludeRow, int minRow);
    }
}
