/*
 * Exposes the result of a grid layout as rows of cells. Columns hold one stripe cell per row, and
 * heights hold one entry per row, so RowCount is the heights length. GetCell turns a stored cell
 * into a GridCell: holes map to the shared empty cell, spans are clipped to the grid edge, and the
 * body is wrapped in an ArrangedFragment when its combined arrangement is not zero. An optional
 * map ties row indexes to report section regions.
 */
namespace GrapeCity.QuaveRen.Layout
{
    using System;
    using System.Collections.Generic;
    using Extensibility.Rendering.Components;

    internal sealed class GridFragment : Fragment
    {
        private readonly IList<L2.StripeLayoutResult<IFragment>> _columns;
        private readonly int[] _heights;
        private readonly IDictionary<int, ISectionRegion> _reportSections;

        public int[] Heights { get { return _heights; } }
        public IList<L2.StripeLayoutResult<IFragment>> Columns { get { return _columns; } }
        public int RowCount { get { return _heights.Length; } }

        public GridFragment(object item, int width, int height, IList<L2.StripeLayoutResult<IFragment>> columns, int[] heights, IDictionary<int, ISectionRegion> reportSections = null) :
            base(item, width, height, Arrangement2.None)
        {
            _columns = columns;
            _heights = heights;
            _reportSections = reportSections;
        }

        /// <summary>
        /// Lazily yields one cell per column, left to right, for the given row.
        /// </summary>
        public IEnumerable<GridCell> GetCells(int row)
        {
            for (var col = 0; col < _columns.Count; col++)
            {
                yield return GetCell(row, col);
            }
        }

        public GridCell GetCell(int row, int col)
        {
            var cell = _columns[col].Cells[row];
            return cell.IsHole() ? GridCell.Empty : 
                new GridCell(
                    Math.Min(cell.RowSpan, _heights.Length - row),
                    Math.Min(cell.ColSpan, _columns.Count - col),
                    U.CombineArrangements(cell.ArrangementPrev, cell.Arrangement) == 0 ? 
                        cell.Body :
                        new ArrangedFragment(U.CombineArrangements(cell.ArrangementPrev, cell.Arrangement), cell.Body));
        }

        /// <summary>
        /// Returns null when no map was given or when the row has no entry.
        /// </summary>
        public ISectionRegion GetRowSection(int rowIndex) => _reportSections == null || !_reportSections.TryGetValue(rowIndex, out var region) ? null : region;
    }

    internal sealed class GridCell
    {
        public readonly int RowSpan;
        public readonly int ColSpan;
        public readonly IFragment CellContent;

        public GridCell(int rowSpan, int colSpan, IFragment cellContent)
        {
            RowSpan = rowSpan;
            ColSpan = colSpan;
            CellContent = cellContent;
        }

        private static readonly GridCell __empty = new GridCell(1, 1, EmptyFragment.Instance);
        public static GridCell Empty { get { return __empty; } }

        public bool IsEmpty
        {
            get { return this == __empty; }
        }
    }
}
