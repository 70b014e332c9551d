/*
 * A tablix body row that exposes its height and a cell collection whose cells are created on
 * demand. The indexer checks the index against the columns and returns a cached cell if one
 * exists. Otherwise it uses the column member's definition index to pick the cell definition, asks
 * the tablix data for the scope where the row and column members meet, and caches the new cell.
 * Enumeration goes through the indexer, so iterating also creates and caches every cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Rendering.Data;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
    internal sealed class TablixRow : RenderComponent, ITablixRow
    {
        private class CellCollection : IItemCollection<ITablixCell>
        {
            private readonly Tablix _tablix;
            private readonly GrapeCity.QuaveRen.PageReportModel.TablixRow _rowDef;
            private readonly TablixCell[] _cells;
            private readonly TablixDataMember _rowMember;
            private readonly IItemCollection<TablixBody.RowColumnData<TablixColumn>> _columns;

            public CellCollection(Tablix tablix, GrapeCity.QuaveRen.PageReportModel.TablixRow rowDef, TablixDataMember rowMember, IItemCollection<TablixBody.RowColumnData<TablixColumn>> columns)
            {
                _tablix = tablix;
                _rowDef = rowDef;
                _rowMember = rowMember;
                _columns = columns;
                // The cache is sized from the column count at construction, and Count reports this
                // length.
                _cells = new TablixCell[_columns.Count];
            }

            public IEnumerator<ITablixCell> GetEnumerator()
            {
                for (int i = 0; i < Count; i++)
                {
                    yield return this[i];
                }
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            public int Count => _cells.Length;

            public ITablixCell this[int index]
            {
                get
                {
                    // Indexes below zero or at or beyond the column count throw; a valid index is
                    // built at most once and then served from the cache.
                    if (0 > index || index >= _columns.Count)
                    {
                        throw new ArgumentOutOfRangeException(nameof(index));
                    }
                    if (_cells[index] != null)
                    {
                        return _cells[index];
                    }

                    var columnMember = _columns[index].Member;
                    // The column member's DefIndex, not the column's position, selects the cell
                    // definition within the row.
                    var defIndex = columnMember.DefIndex;
                    // The cell's data scope is the intersection of this row's data member and the
                    // column's member.
                    var dataScope = _tablix.Data.GetCell(_rowMember, columnMember);
                    var cellComponent = new TablixCell(_tablix.Program.RenderingContext, _rowDef.TablixCells[defIndex], dataScope);

                    return _cells[index] = cellComponent;
                }
            }
        }

        public TablixRow(Tablix tablix, GrapeCity.QuaveRen.PageReportModel.TablixRow rowDef, TablixDataMember rowMember, IItemCollection<TablixBody.RowColumnData<TablixColumn>> columns)
        {
            if (tablix == null)
                throw new ArgumentNullException(nameof(tablix));
            if (rowDef == null)
                throw new ArgumentNullException(nameof(rowDef));

            this.Height = rowDef.Height;
            // No cells are built here; each one is made on first access through the collection.
            this.Cells = new CellCollection(tablix, rowDef, rowMember, columns);
        }

        public Length Height { get; private set; }
        public IItemCollection<ITablixCell> Cells { get; private set; }
    }
}
