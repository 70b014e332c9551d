using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    // The copy of IPivotLayout that stood in SpreadSharp.cs (moved out of SpreadSharp.Upper.cs): IPivotLayout.cs is built.
    internal interface IPivotLayout
    {
        IList<PivotCache2> TrackedRanges { get; }
        PivotCache2 AddTrackedRange(PivotSourceType sourceType, CellRange4 range, Worksheet4 worksheet);
        void RemoveTrackedRange(PivotCache2 cache);
        void InsertColumns(int index, int count, Worksheet4 worksheet);
        void DeleteColumns(int index, int count, Worksheet4 worksheet);
        void InsertRows(int index, int count, Worksheet4 worksheet);
        void DeleteRows(int index, int count, Worksheet4 worksheet);
        void ShiftRangesForCellInsert(int row, int column, int rowCount, int columnCount, bool shiftDown, Worksheet4 worksheet);
        void ShiftRangesForCellDelete(int row, int column, int rowCount, int columnCount, bool shiftUp, Worksheet4 worksheet);
        void ResetRange(CellRange4 source, CellRange4 target, Worksheet4 worksheet);
        void ResetRange(CellRange4 source, int rowOffset, int columnOffset, Worksheet4 worksheet);
        void ClearRange(CellRange4 source, int rowOffset, int columnOffset, Worksheet4 worksheet);
        object GetCellValue(int row, int column);
        double GetNumericValue(int row, int column);
    }
}
