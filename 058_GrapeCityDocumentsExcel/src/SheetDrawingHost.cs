using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A sheet's auto merge ranges (Worksheet3.OutlineHolder): inserting or deleting rows or
    /// columns moves or resizes each range with its cells; a range whose rows or columns are
    /// all deleted goes.
    /// </summary>
    internal class SheetDrawingHost : IOutlineHolder
    {
        private readonly List<AutoMergeRangeInfo> groups = new List<AutoMergeRangeInfo>();

        public SheetDrawingHost(Worksheet3 sheet)
        {
        }

        public List<AutoMergeRangeInfo> Groups => groups;

        public void InsertRows(int row, int count)
        {
            foreach (AutoMergeRangeInfo info in groups)
            {
                CellRange4 range = info.Range;
                range.ShiftRowsOnInsert(row, count);
                info.Range = range;
            }
        }

        public void InsertColumns(int column, int count)
        {
            foreach (AutoMergeRangeInfo info in groups)
            {
                CellRange4 range = info.Range;
                range.ShiftColumnsOnInsert(column, count);
                info.Range = range;
            }
        }

        public void DeleteRows(int row, int count)
        {
            foreach (AutoMergeRangeInfo info in groups)
            {
                CellRange4 range = info.Range;
                range.ShiftRowsOnDelete(row, count);
                info.Range = range;
            }
            groups.RemoveAll(info => info.Range.IsEmpty);
        }

        public void DeleteColumns(int column, int count)
        {
            foreach (AutoMergeRangeInfo info in groups)
            {
                CellRange4 range = info.Range;
                range.ShiftColumnsOnDelete(column, count);
                info.Range = range;
            }
            groups.RemoveAll(info => info.Range.IsEmpty);
        }
    }
}
