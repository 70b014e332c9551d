/*
 * Declares the operations contract a sheet's auto filter exposes, built on IAutoFilterHost, plus
 * the ColorRuleSource enum. Its members address cells either by a start row or column with a
 * count, or by a CellRange4, and they take the Worksheet4 they act on as an explicit argument.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel
{
    #region IXlAutoFilter

    internal interface IAutoFilterOperations : IAutoFilterHost
    {
        AutoFilterColumn AutoFilter { get; }
        bool AutoFilterMode { get; set; }
        bool FilterMode { get; }
        void HideRows(int row, int count);
        void ShowRows(int row, int count);
        void ApplyFilterAt(int row, int count, Worksheet4 sheet);
        void ClearFilterAt(int row, int count, Worksheet4 sheet);
        bool SetRangeHidden(CellRange4 range, bool hidden);
        bool SetRangeShown(CellRange4 range, bool shown);
        void ApplyRangeFilter(int row, int column, int rowCount, int columnCount, bool apply);
        IEnumerable<IndexSpan> GetFilteredCells(int row, int column, int rowCount, int columnCount, bool visible);
        void Copy(CellRange4 source, CellRange4 target, IAutoFilterOperations targetFilter);
        /// <summary>
        /// Overload of the copy above that names the target by its top-left row and column instead
        /// of by a whole CellRange4.
        /// </summary>
        void Copy(CellRange4 source, int row, int column, IAutoFilterOperations targetFilter);
        void CopyFilterSettings(CellRange4 source, int row, int column, Worksheet4 sourceSheet, Worksheet4 targetSheet);
        HashSet<object> FindColumnCells(int column, Worksheet4 sheet, bool includeHidden = false);
        void SortByColumn(int column, Worksheet4 sheet);
        void SortRange(Worksheet4 sheet);
        /// <summary>
        /// Both span sequences are out parameters, so every implementation must assign them before
        /// returning, even when it sorts nothing.
        /// </summary>
        void SortRangeWithResults(Worksheet4 sheet, CellRange4 range, int column, IPivotFilter2 filter, bool ascending, out IEnumerable<IndexSpan> hiddenSpans, out IEnumerable<IndexSpan> shownSpans, bool refresh);
        SheetAutoFilter2 GetFilterInfo(TreeNode owner);
    }

    #endregion

    internal enum ColorRuleSource
    {
        value,
        cellColor,
        fontColor,
        icon
    }
}
