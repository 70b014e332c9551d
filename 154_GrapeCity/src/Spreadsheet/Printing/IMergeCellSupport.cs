/*
 * Looks up the merged range at a cell, returning the range and an auto-merge flag through out
 * parameters.
 */
namespace GrapeCity.Spreadsheet.Printing
{
    public interface IMergeCellSupport
    {
        bool FindMergedCell(Worksheet worksheet, int row, int column,out Reference mergedCell,out bool isAutoMergeCell);
    }
}
