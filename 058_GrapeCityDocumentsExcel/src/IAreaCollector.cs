/*
 * Answers row, column, cell, cut and copy edits on a worksheet; each method returns a map from
 * every IWorksheet3 involved to its list of Selection2 values.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal interface IAreaCollector
    {
        IDictionary<IWorksheet3, IList<Selection2>> GetInsertColumnUpdates(Worksheet4 sheet, int column, int count);
        IDictionary<IWorksheet3, IList<Selection2>> GetDeleteColumnUpdates(Worksheet4 sheet, int column, int count);
        IDictionary<IWorksheet3, IList<Selection2>> GetInsertRowUpdates(Worksheet4 sheet, int row, int count);
        IDictionary<IWorksheet3, IList<Selection2>> GetDeleteRowUpdates(Worksheet4 sheet, int row, int count);
        /// <summary>
        /// shiftDown and shiftUp choose between the two shift directions for cell inserts and
        /// deletes.
        /// </summary>
        IDictionary<IWorksheet3, IList<Selection2>> GetInsertCellsUpdates(Worksheet4 sheet, int row, int column, int rowCount, int columnCount, bool shiftDown);
        IDictionary<IWorksheet3, IList<Selection2>> GetDeleteCellsUpdates(Worksheet4 sheet, int row, int column, int rowCount, int columnCount, bool shiftUp);
        /// <summary>
        /// Cut takes a target row and column as an anchor, while copy takes a full destination
        /// range.
        /// </summary>
        IDictionary<IWorksheet3, IList<Selection2>> GetCutUpdates(Worksheet4 source, CellRange4 range, Worksheet4 target, int row, int column);
        IDictionary<IWorksheet3, IList<Selection2>> GetCopyUpdates(Worksheet4 source, CellRange4 range, Worksheet4 target, CellRange4 destination);
    }
}
