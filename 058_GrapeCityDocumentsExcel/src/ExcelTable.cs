/*
 * Wraps a worksheet's table model as the public table object. Most properties read or write the
 * model directly, and each read of a range builds a new CellRange over the model's current
 * coordinates. Reading CoreTable or Columns first commits pending cell data. Sort and AutoFilter
 * wrappers are created lazily and cached on the instance. Resize keeps conditional formats and
 * validations in step with the body, and FromJson merges a deserialized model into the existing
 * one. Delete and ConvertToRange set the model to null.
 */
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Documents.Excel
{
    internal class ExcelTable : ITable
    {
        private readonly Worksheet2 worksheet;

        private TableModel _table;
        /// <summary>
        /// Pending cell writes are committed before the model is handed out, so members that go
        /// through CoreTable work on committed data.
        /// </summary>
        public TableModel CoreTable { get
            {
                ((Worksheet3)worksheet.Core).CellData.CommitPending();
                return this._table; } }

        public ITableColumns Columns
        {
            get
            {
                ((Worksheet3)worksheet.Core).CellData.CommitPending();
                // Reads _table after the same commit that CoreTable performs.
                return new ExcelTableColumns(this.worksheet, this._table);
            }
        }

        public ITableRows Rows
        {
            get
            {
                return new ExcelTableRows(this.worksheet, this.CoreTable);
            }
        }

        internal Worksheet2 Context { get => this.worksheet; }

        /// <summary>
        /// Sheet-level table collection, taken from the model's Owner at construction. It stays
        /// unset when the wrapper is built with a null model.
        /// </summary>
        private readonly ISheetTables tables;
        public string Comment
        {
            get { return this.CoreTable.Description; }
            set { this.CoreTable.Description = value; }
        }
        ISort _sort;
        public ISort Sort
        {
            get
            {
                if (_sort == null) _sort = new TableSort(this, CoreTable);
                return _sort;
            }
        }
        public string DisplayName
        {
            get { return this.CoreTable.DisplayName; }
            set { this.CoreTable.DisplayName = value; }
        }
        public string Name
        {
            get { return this.CoreTable.Name; }
            set { this.CoreTable.Name = value; }
        }
        public IRange Range
        {
            get { return new CellRange(this.worksheet, this.CoreTable.Range, ResizeUnit.Cell); }
            // Accepts only a single-area range that starts on the table's current first row. With
            // headers shown, the range must also span at least two rows so that a row remains
            // below the header. For example, a table on rows 3 to 8 may become rows 3 to 12 but
            // not rows 4 to 12.
            private set
            {
                var list = ((CellRange)value).CellRanges;
                if (list.Count != 1)
                    throw new InvalidOperationException(ResourceStrings.ExceptionRangeMultiSelection2);
                if (list[0].Row != ((CellRange)this.Range).CellRanges[0].Row || (ShowHeaders && list[0].RowCount <= 1))
                    throw new InvalidOperationException(ResourceStrings.ExceptionTableChangeRange2);

                this.CoreTable.Range = list[0];
            }
        }

        public IRange DataRange
        {
            get { return new CellRange(this.worksheet, this.CoreTable.DataBodyRange, ResizeUnit.Cell); }
        }

        public bool ShowAutoFilter
        {
            get { return this.CoreTable.ShowAutoFilter; }
            set { this.CoreTable.ShowAutoFilter = value; }
        }

        public bool ShowAutoFilterDropDown
        {
            get { return this.CoreTable.AllItemsVisible; }
            set { this.CoreTable.AllItemsVisible = value; }
        }

        public bool ShowHeaders
        {
            get { return this.CoreTable.HasHeaderRow; }
            set { this.CoreTable.HasHeaderRow = value; }
        }

        /// <summary>
        /// These four style-option flags are stored on the model's SortState, the same object that
        /// holds the table style name.
        /// </summary>
        public bool ShowTableStyleColumnStripes
        {
            get { return CoreTable.SortState.ShowColumnStripes; }
            set { CoreTable.SortState.ShowColumnStripes = value; }
        }

        public bool ShowTableStyleFirstColumn
        {
            get { return CoreTable.SortState.ShowFirstColumn; }
            set { CoreTable.SortState.ShowFirstColumn = value; }
        }

        public bool ShowTableStyleLastColumn
        {
            get { return CoreTable.SortState.ShowLastColumn; }
            set { CoreTable.SortState.ShowLastColumn = value; }
        }

        public bool ShowTableStyleRowStripes
        {
            get { return CoreTable.SortState.ShowRowStripes; }
            set { CoreTable.SortState.ShowRowStripes = value; }
        }

        public bool ShowTotals
        {
            get { return CoreTable.HasTotalsRow; }
            set { CoreTable.HasTotalsRow = value; }
        }

        public ITableStyle TableStyle
        {
            get
            {
                // A model with no style name gives null. A name the workbook cannot resolve throws
                // ArgumentException.
                if (CoreTable.SortState.Name == null) return null;
                var st = ((TableManager)this.tables).Workbook;
                var ts = st.FindStyle(CoreTable.SortState.Name);
                if (ts == null) throw new ArgumentException(ResourceStrings.ExceptionTableInvalidStyleName2);
                return new TableStyle(this.worksheet.Book, st, ts);
            }
            // Only the style's name is stored, so value must not be null. The style is looked up
            // again by that name on each read.
            set { CoreTable.SortState.Name = value.Name; }
        }

        public IRange HeaderRange
        {
            get
            {
                // Returns null when headers are hidden. Otherwise it returns the first row of the
                // full table range.
                if (!ShowHeaders)
                    return null;
                CellRange4 r = CoreTable.Range;
                r.RowCount = 1;
                return new CellRange(this.worksheet, r, ResizeUnit.Cell);
            }
        }
        public IRange TotalsRange
        {
            get
            {
                if (!ShowTotals)
                    return null;
                // Takes the last row of the full range. For a table starting at row 5 with 10
                // rows, Row becomes 5 + 10 - 1 = 14 and RowCount becomes 1.
                CellRange4 r = CoreTable.Range;
                r.Row = r.Row + r.RowCount - 1;
                r.RowCount = 1;
                return new CellRange(this.worksheet, r, ResizeUnit.Cell);
            }
        }
        IAutoFilter _autoFilter;
        public IAutoFilter AutoFilter
        {
            get
            {
                if (_autoFilter == null)
                    _autoFilter = new ExcelAutoFilter(this, CoreTable, worksheet);

                return _autoFilter;
            }
        }

        /// <summary>
        /// These three properties forward to model fields with other names (Comment, IsVisible,
        /// Locked). They read _table directly, so no pending cell data is committed.
        /// </summary>
        public string BindingPath { get { return _table.Comment; } set { _table.Comment = value; } }
        public bool AutoGenerateColumns { get { return _table.IsVisible; } set { _table.IsVisible = value; } }
        public bool ExpandBoundRows { get { return this.CoreTable.Locked; } set { this.CoreTable.Locked = value; } }

        public ExcelTable(Worksheet2 parent, TableModel table)
        {
            this.worksheet = parent;
            _table = table;
            // A null model is accepted, and tables is then left unset.
            if (table != null)
                this.tables = table.Owner;
        }

        public void Delete()
        {
            // Range is read while _table is still set. After this line the wrapper holds no model.
            Range.Clear();
            _table = null;
        }

        /// <summary>
        /// Everything is validated before anything changes. The range must be one area that
        /// overlaps the current table, starts on the same first row and spans more than one row.
        /// Formats and validations are adjusted before CoreTable.ResizeTo because the helpers read
        /// DataBodyRange and TotalsRange, which must still describe the old shape.
        /// </summary>
        public void Resize(IRange range)
        {
            CellRange r = range as CellRange;
            if (r == null || r.CellRanges.Count == 0)
                throw new ArgumentNullException(ResourceStrings.ExceptionRangeEmpty2);
            if (r.CellRanges.Count > 1)
                throw new ArgumentException(ResourceStrings.ExceptionInvalidForMultipleSelection2);
            CellRange4 newR = r.CellRanges[0];
            CellRange4 current = CoreTable.Range;
            if (!current.Intersects(newR))
                throw new ArgumentException(ResourceStrings.ExceptionResizeTableNotIntersect2);
            if (newR.Row != current.Row || newR.RowCount <= 1)
                throw new ArgumentException(ResourceStrings.ExceptionResizeTableNotAlign2);

            ResizeConditionalFormats(newR, current);
            ResizeValidations(newR, current);

            CoreTable.ResizeTo(newR);
        }

        /// <summary>
        /// delta is the change in row count, and newContentRange is the overlap of the new and old
        /// ranges. When growing from 10 to 13 rows, delta is 3. Each rule region that spans exactly
        /// the body rows and overlaps the body columns then gains a 3-row region starting at the
        /// body's EndRow, limited to the body columns. When shrinking with totals shown, rules in
        /// the old totals row over the overlapping columns are removed and the method returns.
        /// Without totals, -delta rows starting at the new range's EndRow are reported as deleted.
        /// </summary>
        private void ResizeConditionalFormats(CellRange4 newR, CellRange4 oldR)
        {
            int delta = newR.RowCount - oldR.RowCount;
            CellRange4 newContentRange = newR;
        
            newContentRange.IntersectWith(oldR);

            if (delta > 0)
            {
                CellRange4 bodyRange = CoreTable.DataBodyRange;
                foreach (ConditionalFormatRule2 rule in Context.Core.Cells2.Rules)
                    foreach (CellRange4 tp in rule.Range.EnumerateRegions())
                    {
                        // Skips regions that do not span the same rows as the body or do not share
                        // a column with it.
                        if (tp.FirstRow != bodyRange.FirstRow || tp.EndRow != bodyRange.EndRow ||
                            tp.EndColumn <= bodyRange.FirstColumn || tp.FirstColumn >= bodyRange.EndColumn) continue;

                        var tp1 = tp;
                        tp1.IntersectWith(bodyRange);
                        tp1.RowCount = delta;
                        tp1.Row = bodyRange.EndRow;
                        var tplist = rule.Range;
                        // The extended region set is written back through AppliesTo as a new
                        // RangeList.
                        tplist.AddRegion(tp1);
                        rule.AppliesTo = RangeList.FromSet(tplist);
                    }
            }
            else if (delta < 0)
            {
                if (ShowTotals)
                {
                    CellRange4 oldTotalsRow = CoreTable.TotalsRange;
                    oldTotalsRow.Column = newContentRange.Column;
                    oldTotalsRow.ColumnCount = newContentRange.ColumnCount;
                    Context.Core.Cells2.RemoveRulesIn(new List<CellRange4> { oldTotalsRow });
                    return;
                }

                Context.Core.Cells2.NotifyRangeDeleted(newR.EndRow, newContentRange.Column, -delta, newContentRange.ColumnCount, false);
            }
        }

        /// <summary>
        /// Follows the same steps as ResizeConditionalFormats but works on data validations through
        /// Range2 and Shapes2. Growing adds a delta-row region below the body for validations that
        /// cover exactly the body rows. Shrinking either removes validations from the old totals
        /// row or deletes -delta rows starting at the new EndRow.
        /// </summary>
        private void ResizeValidations(CellRange4 newR, CellRange4 oldR)
        {
            int delta = newR.RowCount - oldR.RowCount;
            CellRange4 newContentRange = newR;
          
            newContentRange.IntersectWith(oldR);

            if (delta > 0)
            {
                CellRange4 bodyRange = CoreTable.DataBodyRange;
                foreach (DataValidation3 validation in Context.Core.Shapes2.Rules)
                    foreach (CellRange4 dfs in validation.Range2.ToSet().EnumerateRegions())
                    {
                        if (dfs.FirstRow != bodyRange.FirstRow || dfs.EndRow != bodyRange.EndRow ||
                            dfs.EndColumn <= bodyRange.FirstColumn || dfs.FirstColumn >= bodyRange.EndColumn) continue;

                        var dfs1 = dfs;
                        dfs1.IntersectWith(bodyRange);
                        dfs1.RowCount = delta;
                        dfs1.Row = bodyRange.EndRow;
                        var dflist = validation.Range2.ToSet();
                        dflist.AddRegion(dfs1);
                        validation.Range2 = RangeList.FromSet(dflist);
                    }
            }
            else if (delta < 0)
            {
                if (ShowTotals)
                {
                    CellRange4 oldTotalsRow = CoreTable.TotalsRange;
                    oldTotalsRow.Column = newContentRange.Column;
                    oldTotalsRow.ColumnCount = newContentRange.ColumnCount;
                    Context.Core.Shapes2.RemoveRanges(new List<CellRange4> { oldTotalsRow });
                    return;
                }

                Context.Core.Shapes2.DeleteCells(newR.EndRow, newContentRange.Column, -delta, newContentRange.ColumnCount, false);
            }
        }

        /// <summary>
        /// Reads a full model from json and copies its fields onto the existing model instead of
        /// replacing it. Objects that already hold this model, such as the cached ExcelAutoFilter,
        /// therefore see the new values. Columns are merged before header text is written, and
        /// names are updated before filters are reapplied.
        /// </summary>
        public void FromJson(string json)
        {
            var stringIds = new Dictionary<string, string>();
            Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new StringReader(json));
            TableStyleDefinition tableStyle;

            List<int> listRowsToRecalculateHeight;
            var newTable = TableSerializer.ReadTableModel((Worksheet3)worksheet.Core, reader, stringIds, out tableStyle, out listRowsToRecalculateHeight, false);

            _table.Name = newTable.Name;

            _table.Range = newTable.Range;

            _table.SortState = newTable.SortState;

            _table.headerRowCount = newTable.headerRowCount;

            _table.totalsRowCount = newTable.totalsRowCount;

            _table.totalsChanged = newTable.totalsChanged;

            _table.IsVisible = newTable.IsVisible;

            _table.Comment = newTable.Comment;

            _table.needsRefresh = newTable.needsRefresh;

            _table.Locked = newTable.Locked;

            _table.AutoFilter = newTable.AutoFilter;

            _table.CellFormats = newTable.CellFormats;

            // Update columns
            var positions = new Dictionary<int, int>();
            // Maps each existing column's Position to its index. When two columns share a
            // Position, the first one is kept.
            for (int i = 0; i < _table.Columns.Count; i++)
            {
                var column = _table.Columns[i];
                if (positions.ContainsKey(column.Position)) continue;

                positions.Add(column.Position, i);
            }

            // Each incoming column replaces the existing column at the same Position, or is
            // appended if there is none. For example, existing positions 0, 1, 2 and incoming
            // positions 1, 3 replace index 1 and append position 3.
            for (int i = 0; i < newTable.Columns.Count; i++)
            {
                var newColumn = newTable.Columns[i];
                int index;
                if (positions.TryGetValue(newColumn.Position, out index))
                    _table.Columns[index] = newColumn;
                else
                    _table.Columns.Add(newColumn);
            }

            // Delete non-existent columns
            positions.Clear();
            for (int i = 0; i < newTable.Columns.Count; i++)
            {
                var newColumn = newTable.Columns[i];
                if (positions.ContainsKey(newColumn.Position)) continue;

                positions.Add(newColumn.Position, 0);
            }
            // Removes existing columns whose Position is absent from the incoming model. The loop
            // runs backwards so that RemoveAt does not shift indices still to be visited. In the
            // example above, positions 0 and 2 go, leaving 1 and 3.
            for (int i = _table.Columns.Count - 1; i >= 0; i--)
            {
                var column = _table.Columns[i];
                if (positions.ContainsKey(column.Position)) continue;

                _table.Columns.RemoveAt(i);
            }

            // Apply the style, header names and row heights
            if (_table.Range.RowCount > 0 && _table.Range.ColumnCount > 0)
            {
                // This block runs only when the range has at least one row and one column. A style
                // name from the JSON replaces the copied one only when it is non-empty.
                if (tableStyle != null && !string.IsNullOrEmpty(tableStyle.Name))
                    _table.SortState.Name = tableStyle.Name;

                // Header text is written only when there is a header row, and only for columns
                // whose Index lies within the range width.
                if (_table.headerRowCount != 0)
                    foreach (var column in _table.Columns)
                        if (column.Index < _table.Range.ColumnCount)
                            (worksheet.Core as Worksheet3).SetText(_table.Range.FirstRow, _table.Range.FirstColumn + column.Index, column.Name, false, false);
                foreach (var row in listRowsToRecalculateHeight)
                    (worksheet.Core as Worksheet3).ColumnAxis.HiddenRuns.InsertMerge(row, 1);
            }

            // Uses the id map filled by the reader, then runs every stored per-column criterion
            // against the updated range.
            this.tables.UpdateNames(stringIds, _table, worksheet.Core as Worksheet3);
            AutoFilter.ApplyFilter();
        }

        public string ToJson()
        {
            return TableSerializer.SerializeTable((Worksheet3)worksheet.Core, _table);
        }

        /// <summary>
        /// Turns the table back into plain cells. Rows are unhidden and the filter is switched off
        /// first. Then the styles computed for the table area are written into the cells, so the
        /// cells hold those styles themselves. The table name is removed from the calculation
        /// engine, from each sheet's calculator workbook and from the engine workbook. Name comes
        /// from the model, so this must run before the model is removed from the collection and
        /// _table is set to null.
        /// </summary>
        public void ConvertToRange()
        {
            Range.EntireRow.Hidden = false;
            ShowAutoFilter = false;

            var oldTableArea = new IntervalList();
            oldTableArea.AddRegion(CoreTable.Range);

            foreach (var cfr in ((Worksheet3)Context.Core).CalculateRanges(oldTableArea, true, false, true, false, false, false).ToKeyValueArray())
                Context.Core.CellValues.SetCellStyle(cfr.Value, cfr.Key, true, false);

            this.worksheet.Book.WorkbookModel.CalculationEngine.RemoveFormulaName(Name);
            foreach (IWorksheet3 ws in this.worksheet.Book.WorkbookModel.CalculationEngine.Workbook3.Sheets)
                ws.Calculator.Workbook.RemoveByName(Name);
            this.worksheet.Book.WorkbookModel.CalculationEngine.Workbook.RemoveByName(Name);

            tables.Tables.Remove(CoreTable);
            this._table = null;
        }
    }
}
