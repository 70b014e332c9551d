/*
 * Keeps the pivot tables placed on one worksheet and answers structural sheet edits for them. The
 * Can and Is checks decide whether inserting, deleting or moving rows, columns or cells would cut
 * through a table body, and the shift methods then offset the tables that lie after the edit and
 * remove those it fully covers. Copy, MoveRange and CloneForSheet clone or relocate tables into
 * another manager, cloning caches and styles when the workbooks differ. Query methods merge
 * formats, text and values from every table, structured references are resolved into item index
 * maps, and the ForCache methods pass a cache change to every table in the workbook that shares
 * it.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Excel
{
    internal class PivotTableManager : TreeNode, IPivotTable2, IAutoFilterHost
    {
        /// <summary>
        /// The sheet that holds these tables; it is also the route to the workbook, its worksheets
        /// and its tracked cache list.
        /// </summary>
        readonly Worksheet4 _worksheet;

        /// <summary>
        /// Backing list that stays null until Tables is first read, so code that reads TableStore
        /// directly can see null.
        /// </summary>
        public OwnedList2<PivotTable2> TableStore;

        public OwnedList2<PivotTable2> Tables
        {
            get
            {
                // Created on first access, with this manager as its owner.
                if (this.TableStore == null)
                    this.TableStore = new OwnedList2<PivotTable2>(this);
                return this.TableStore;
            }
        }

        public Worksheet4 Worksheet => _worksheet;

        /// <inheritdoc />
        public CellRange4 UsedRange => GetUsedRange(new CellRange4(0, 0, 1048576, 16384));

        /// <summary>
        /// Style collection that the tables' FilterLabel names refer to; Copy and CloneForSheet
        /// copy styles between two of these when tables cross workbooks.
        /// </summary>
        private IStyleCollection2 _styleSet;

        public IStyleCollection2 StyleSet { get => _styleSet; set => _styleSet = value; }

        /// <summary>
        /// Unions the areas of every table, clips the union to range, and turns the bounding box
        /// into a CellRange4 whose RowCount is EndRow minus FirstRow and ColumnCount is EndColumn
        /// minus FirstColumn. For example, bounds covering rows 2 to 10 give Row 2 and RowCount 8.
        /// When no table area falls inside range, the min and max values keep their int.MaxValue
        /// and int.MinValue starting values, and CellRange4.Empty is returned unchanged.
        /// </summary>
        public CellRange4 GetUsedRange(CellRange4 range)
        {
            var used = CellRange4.Empty;
            int min_row = int.MaxValue, max_row = int.MinValue, min_col = int.MaxValue, max_col = int.MinValue;

            var exclude = new IntervalList();
            foreach (PivotTable2 t in Tables)
                exclude.UnionWith(t.Areas.ToSet());

            exclude.KeepOnly(range);
            if (!exclude.IsEmpty)
            {
                var arange = exclude.Bounds;
                min_row = Math.Min(min_row, arange.FirstRow);
                max_row = Math.Max(max_row, arange.EndRow);
                min_col = Math.Min(min_col, arange.FirstColumn);
                max_col = Math.Max(max_col, arange.EndColumn);
            }

            if (min_row != int.MaxValue && max_row != int.MinValue)
            {
                used.Row = min_row;
                used.RowCount = max_row - min_row;
            }
            if (min_col != int.MaxValue && max_col != int.MinValue)
            {
                used.Column = min_col;
                used.ColumnCount = max_col - min_col;
            }
            return used;
        }

        private List<string> monthNames;

        private List<string> quarterNames;

        public PivotTableManager(Worksheet4 worksheet, IStyleCollection2 styleSet) : base()
        {
            // Fixed English captions that ResolveItemIndexes uses to turn month and quarter
            // numbers into grouped item captions; index 0 holds month 1 or quarter 1.
            this.monthNames = new List<string>() { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
            this.quarterNames = new List<string>() { "Qtr1", "Qtr2", "Qtr3", "Qtr4" };

            _worksheet = worksheet;
            this.StyleSet = styleSet;
        }

        /// <inheritdoc />
        public PivotTable2 CreatePivotTable(PivotCache2 cache, string name, int row, int col)
        {
            PivotTable2 table = new PivotTable2(_worksheet);

            // An unnamed table is called PivotTable followed by one more than the current count,
            // so with two tables already present it becomes PivotTable3.
            if (name == null)
                name = "PivotTable" + (this.Tables.Count + 1).ToString();
            table.DataHeader = name;
            table.StartCol = row;
            table.StartRow = col;
            table.CacheDefinition = cache;
            // The cache is marked loaded, and one PivotField2 is created for each cache field,
            // with the field's position as its index.
            cache.isLoaded = true;
            for (int i = 0; i < cache.Fields.Count; i++)
            {
                PivotField2 atable = new PivotField2(table, i);
                table.PivotFields.Add(atable);
            }

            table.FilterLabel = this.StyleSet.NameComment;
            table.IsHiddenLayout = true;
            table.HasCustomSort = true;
            table.ShowPageBreaks = true;

            table.ClearLayoutCache();
            Tables.Add(table);
            return table;
        }

        /// <inheritdoc />
        public void RemoveTable(PivotTable2 item)
        {
            // The steps run in this order: extensions are attached, the table is taken out of
            // Tables, its cache is dropped from the workbook's tracked ranges, and listeners are
            // notified once the table is already detached.
            item.AttachExtensions();
            Tables.Remove(item);
            ((IPivotLayout)_worksheet.Workbook.ObjectHelper).RemoveTrackedRange(item.CacheDefinition);
            item.NotifyListeners();
        }

        /// <inheritdoc />
        public void RemoveTablesIntersecting(IEnumerable<CellRange4> ranges)
        {
            // Walks backwards because RemoveTable shrinks Tables. Only tables whose Bounds lie
            // wholly inside one of the ranges are removed, and break keeps a table from being
            // removed a second time.
            for (var i = this.Tables.Count - 1; i >= 0; i--)
            {
                var tbl = Tables[i];
                foreach (var r in ranges)
                {
                    if (r.Contains(tbl.Bounds))
                    {
                        this.RemoveTable(tbl);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Throws when a range cuts through a table, that is, when it intersects the Bounds without
        /// containing them; ranges that miss a table entirely or enclose it whole pass.
        /// </summary>
        public void ValidateNoPartialOverlap(IEnumerable<CellRange4> ranges)
        {
            foreach (var tbl in Tables)
            {
                foreach (var r in ranges)
                {
                    if (r.Intersects(tbl.Bounds) && !r.Contains(tbl.Bounds))
                        throw new InvalidOperationException(ResourceStrings.ExceptionPivotCannotClear2);
                }
            }
        }

        /// <summary>
        /// True only when no range touches any table's Bounds; an empty ranges sequence or an empty
        /// Tables list gives true.
        /// </summary>
        public bool IsRangeFree(IEnumerable<CellRange4> ranges)
        {
            foreach (var tbl in Tables)
            {
                foreach (var r in ranges)
                {
                    if (r.Intersects(tbl.Bounds))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false at the first table the insertion would split. For bRow, the first test
        /// blocks a range that starts at or before BodyStartCol but ends strictly between
        /// BodyStartCol and BodyEndCol, or one that starts after BodyStartCol and before
        /// BodyEndCol; the second test blocks a range that overlaps BodyStartRow to BodyEndRow
        /// without covering it. The column branch swaps the two tests. Example: with BodyStartCol 5
        /// and BodyEndCol 10, rows 3 to 7 fail, while rows 3 to 12 pass the first test.
        /// </summary>
        public bool CanInsertCells(CellRange4 range, bool bRow)
        {
            foreach (PivotTable2 pt in Tables)
            {
                int start_col = pt.BodyStartCol;
                int end_col = pt.BodyEndRow;
                if (bRow) // insertRow
                {
                    if (range.FirstRow <= start_col)
                    {
                        if (range.EndRow > start_col && range.EndRow < pt.BodyEndCol)
                            return false;
                    }
                    else if (range.FirstRow < pt.BodyEndCol)
                        return false;

                    // A range that spans the whole body along this axis passes; one that covers
                    // only part of it would split the table.
                    if (range.EndColumn > pt.BodyStartRow && range.FirstColumn < end_col)
                    {
                        if (range.FirstColumn <= pt.BodyStartRow && range.EndColumn >= end_col)
                            continue;
                        return false;
                    }
                    continue;
                }

                // insertColumn
                if (range.FirstColumn <= pt.BodyStartRow)
                {
                    if (range.EndColumn > pt.BodyStartRow && range.EndColumn < end_col)
                        return false;
                }
                else if (range.FirstColumn < end_col)
                    return false;

                if (range.EndRow > start_col && range.FirstRow < pt.BodyEndCol)
                {
                    if (range.FirstRow <= start_col && range.EndRow >= pt.BodyEndCol)
                        continue;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Blocks when icol to icol + cols overlaps BodyStartRow to BodyEndRow without covering it.
        /// Example with BodyStartRow 4 and BodyEndRow 8: icol 6 with cols 5 fails, while icol 2
        /// with cols 10 reaches 12, covers the span and passes. With cols 0 at icol 4 the end is 4,
        /// which does not pass BodyStartRow, so that case is allowed.
        /// </summary>
        public bool CanInsertRows(int icol, int cols)
        {
            int end_col = icol + cols;

            foreach (PivotTable2 pt in Tables)
            {
                if (end_col > pt.BodyStartRow && icol < pt.BodyEndRow)
                {
                    if (icol <= pt.BodyStartRow && end_col >= pt.BodyEndRow)
                        continue;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same test as CanInsertRows, measured against BodyStartCol and BodyEndCol.
        /// </summary>
        public bool CanInsertColumns(int irow, int rows)
        {
            int end_row = irow + rows;

            foreach (PivotTable2 pt in Tables)
            {
                int start_row = pt.BodyStartCol;
                if (end_row > start_row && irow < pt.BodyEndCol)
                {
                    if (irow <= start_row && end_row >= pt.BodyEndCol)
                        continue;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the same start test as CanInsertCells, but the second test differs: it blocks only
        /// when the range's FirstColumn (for bRow) or FirstRow (otherwise) lies strictly inside the
        /// body, so a range that starts at or before the body edge passes that test.
        /// </summary>
        public bool CanDeleteCells(CellRange4 range, bool bRow)
        {
            foreach (PivotTable2 pt in Tables)
            {
                int start_col = pt.BodyStartCol;
                int end_col = pt.BodyEndRow;
                if (bRow) // deleteRow
                {
                    if (range.FirstRow <= start_col)
                    {
                        if (range.EndRow > start_col && range.EndRow < pt.BodyEndCol)
                            return false;
                    }
                    else if (range.FirstRow < pt.BodyEndCol)
                        return false;

                    if (range.FirstColumn > pt.BodyStartRow && range.FirstColumn < end_col)
                        return false;
                    continue;
                }

                // deleteColumn
                if (range.FirstColumn <= pt.BodyStartRow)
                {
                    if (range.EndColumn > pt.BodyStartRow && range.EndColumn < end_col)
                        return false;
                }
                else if (range.FirstColumn < end_col)
                    return false;

                if (range.FirstRow > start_col && range.FirstRow < pt.BodyEndCol)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A table blocks only when icol lies strictly between BodyStartRow and BodyEndRow; an icol
        /// equal to either edge counts as free.
        /// </summary>
        public bool IsRowRangeFree(int icol, int cols)
        {
            foreach (PivotTable2 pt in Tables)
            {
                if (icol > pt.BodyStartRow && icol < pt.BodyEndRow)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Same check, made against BodyStartCol and BodyEndCol.
        /// </summary>
        public bool IsColumnRangeFree(int irow, int rows)
        {
            foreach (PivotTable2 pt in Tables)
            {
                int start_row = pt.BodyStartCol;
                if (irow > start_row && irow < pt.BodyEndCol)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Offsets every table whose BodyStartCol is at or after irow by rows, through Offset's
        /// second argument; a table that starts before irow stays put even when irow falls inside
        /// it.
        /// </summary>
        public void RowCount(int irow, int rows)
        {
            foreach (PivotTable2 pt in Tables)
            {
                int start_row = pt.BodyStartCol;
                if (irow <= start_row)
                    pt.Offset(0, rows);
            }
        }

        /// <summary>
        /// Runs in reverse because RemoveTable can drop the current table. With end_row = irow +
        /// rows, a table starting at or after end_row moves back by rows, a table whose
        /// BodyStartCol to BodyEndCol lies within irow to end_row is removed, and every other table
        /// is left as it is. Example: irow 3 and rows 4 give end_row 7, so a table starting at 9
        /// moves to 5 and one spanning 3 to 6 is removed.
        /// </summary>
        public void ColumnCount(int irow, int rows)
        {
            int end_row = irow + rows;
            for (int i = Tables.Count - 1; i >= 0; i--)
            {
                PivotTable2 pt = Tables[i];
                int start_row = pt.BodyStartCol;
                if (end_row <= start_row)
                    pt.Offset(0, -rows);
                else if (irow <= start_row && end_row >= pt.BodyEndCol)
                {
                    this.RemoveTable(pt);
                }
            }
        }

        /// <summary>
        /// Offsets by cols, through Offset's first argument, every table whose BodyStartRow is at
        /// or after icol.
        /// </summary>
        public void ShiftTablesDownward(int icol, int cols)
        {
            foreach (PivotTable2 pt in Tables)
            {
                if (icol <= pt.BodyStartRow)
                    pt.Offset(cols, 0);
            }
        }

        /// <summary>
        /// Mirrors ColumnCount on the other axis: tables at or after icol + cols move back by cols,
        /// tables whose BodyStartRow to BodyEndRow lies inside the removed span are removed, and
        /// overlapping tables stay; the loop runs backwards for the same reason.
        /// </summary>
        public void CollapseTablesDownward(int icol, int cols)
        {
            int end_col = icol + cols;
            for (int i = Tables.Count - 1; i >= 0; i--)
            {
                PivotTable2 pt = Tables[i];
                int end_pt_col = pt.BodyEndRow;
                if (end_col <= pt.BodyStartRow)
                    pt.Offset(-cols, 0);
                else if (icol <= pt.BodyStartRow && end_col >= end_pt_col)
                {
                    this.RemoveTable(pt);
                }
            }
        }

        /// <summary>
        /// The range is built with nSheetId as Row and iStartRow as Column. For bRow, a table moves
        /// by the range's ColumnCount when the range's rows cover BodyStartCol to BodyEndCol and
        /// FirstColumn is at or before BodyStartRow; otherwise it moves by RowCount when the
        /// columns cover BodyStartRow to BodyEndRow and FirstRow is at or before BodyStartCol.
        /// </summary>
        public void ShiftTablesInRange(int nSheetId, int iStartRow, int nRows, int nCols, bool bRow)
        {
            CellRange4 range = new CellRange4() { Row = nSheetId, Column = iStartRow, RowCount = nRows, ColumnCount = nCols };
            foreach (PivotTable2 pt in Tables)
            {
                int start_col = pt.BodyStartCol;
                int end_col = pt.BodyEndRow;
                if (bRow) // moveRow
                {
                    if (range.FirstRow <= start_col && range.EndRow >= pt.BodyEndCol && range.FirstColumn <= pt.BodyStartRow)
                        pt.Offset(range.ColumnCount, 0);
                }
                else // moveColumn
                {
                    if (range.FirstColumn <= pt.BodyStartRow && range.EndColumn >= end_col && range.FirstRow <= start_col)
                        pt.Offset(0, range.RowCount);
                }
            }
        }

        /// <summary>
        /// Only tables whose span along the cut is fully covered by the range are touched: those
        /// lying wholly after it move back by its size, those inside it are removed, and those that
        /// only overlap stay. The loop runs in reverse because of RemoveTable.
        /// </summary>
        public void CollapseTablesInRange(int nSheetId, int iStartRow, int nRows, int nCols, bool bRow)
        {
            CellRange4 range = new CellRange4() { Row = nSheetId, Column = iStartRow, RowCount = nRows, ColumnCount = nCols };
            for (int i = Tables.Count - 1; i >= 0; i--)
            {
                PivotTable2 pt = Tables[i];
                int start_col = pt.BodyStartCol;
                int end_col = pt.BodyEndRow;

                if (bRow) // moveRow
                {
                    if (range.FirstRow <= start_col && range.EndRow >= pt.BodyEndCol)
                    {
                        if (range.EndColumn <= pt.BodyStartRow)
                            pt.Offset(-range.ColumnCount, 0);
                        else if (range.FirstColumn <= pt.BodyStartRow && range.EndColumn >= end_col)
                            this.RemoveTable(pt);
                    }
                }
                else
                {
                    if (range.FirstColumn <= pt.BodyStartRow && range.EndColumn >= end_col)
                    {
                        if (range.EndRow <= start_col)
                            pt.Offset(0, -range.RowCount);
                        else if (range.FirstRow <= start_col && range.EndRow >= pt.BodyEndCol)
                            this.RemoveTable(pt);
                    }
                }
            }
        }

        /// <summary>
        /// Stops at the first table of sourceTables that blocks. A table wholly inside sourceRange
        /// blocks only when sourceTables is this manager and the table's areas touch targetRange,
        /// so a copy cannot land on a table it copies from; a table that is only partly inside
        /// sourceRange always blocks.
        /// </summary>
        public bool CanCopyRange(CellRange4 targetRange, CellRange4 sourceRange, IPivotTable2 sourceTables)
        {
            bool bCouldCopy = true;
            foreach (PivotTable2 sourceTable in sourceTables.Tables)
            {
                var source_range = sourceTable.Areas.ToSet();
                if (sourceRange.Contains(source_range.Bounds))
                {
                    if (this == sourceTables && source_range.Intersects(targetRange))
                    {
                        bCouldCopy = false;
                        break;
                    }
                }
                else if (source_range.Intersects(sourceRange))
                {
                    bCouldCopy = false;
                    break;
                }
            }
            return bCouldCopy;
        }

        /// <summary>
        /// The tables of sourceSheetTables are checked against targetRange, which is sourceRange
        /// with Row and Column set to row and col. A table wholly inside the target blocks only
        /// when both managers are the same and it also touches sourceRange; a table partly inside
        /// the target always blocks. Copy calls this check first.
        /// </summary>
        public bool CanCopyRange(CellRange4 sourceRange, int row, int col, IPivotTable2 sourceSheetTables)
        {
            CellRange4 targetRange = sourceRange;
            targetRange.Row = row;
            targetRange.Column = col;

            bool bCouldCopy = true;
            foreach (PivotTable2 pt in sourceSheetTables.Tables)
            {
                var apt = pt.Areas.ToSet();
                if (targetRange.Contains(apt.Bounds))
                {
                    if (this == sourceSheetTables && apt.Intersects(sourceRange))
                    {
                        bCouldCopy = false;
                        break;
                    }
                }
                else if (apt.Intersects(targetRange))
                {
                    bCouldCopy = false;
                    break;
                }
            }
            return bCouldCopy;
        }

        /// <summary>
        /// Runs two passes: tables of sourceSheetTables that only partly overlap targetRange block,
        /// then tables of this manager that only partly overlap sourceRange block. Tables that lie
        /// wholly inside the relevant range are skipped, because MoveRange removes or carries them
        /// whole. Once bCouldCopy is false it stays false.
        /// </summary>
        public bool CanMoveRange(CellRange4 sourceRange, int row, int col, IPivotTable2 sourceSheetTables)
        {
            CellRange4 targetRange = sourceRange;
            targetRange.Row = row;
            targetRange.Column = col;

            bool bCouldCopy = true;
            foreach (PivotTable2 pt in sourceSheetTables.Tables)
            {
                var apt = pt.Areas.ToSet();
                if (targetRange.Contains(apt.Bounds))
                    continue;
                if (apt.Intersects(targetRange))
                {
                    bCouldCopy = false;
                    break;
                }
            }

            foreach (PivotTable2 pt in Tables)
            {
                var apt = pt.Areas.ToSet();
                if (sourceRange.Contains(apt.Bounds))
                    continue;
                if (apt.Intersects(sourceRange))
                {
                    bCouldCopy = false;
                    break;
                }
            }

            return bCouldCopy;
        }

        /// <summary>
        /// Tiles sourceRange across targetRange. The repeat counts come from integer division, so
        /// any remainder is dropped: 2 source rows into 5 target rows give copies at
        /// targetRange.Row and targetRange.Row + 2, and the fifth row gets none. A source with zero
        /// rows or columns throws DivideByZeroException.
        /// </summary>
        public void Copy(CellRange4 sourceRange, CellRange4 targetRange, IPivotTable2 sourceTables)
        {
            int nInc_row = targetRange.RowCount / sourceRange.RowCount, nInc_col = targetRange.ColumnCount / sourceRange.ColumnCount;
            for (int inc_row = 0; inc_row < nInc_row; inc_row++)
            {
                for (int inc_col = 0; inc_col < nInc_col; inc_col++)
                {
                    int row = targetRange.Row + sourceRange.RowCount * inc_row;
                    int col = targetRange.Column + sourceRange.ColumnCount * inc_col;
                    Copy(sourceRange, row, col, sourceTables);
                }
            }
        }

        /// <summary>
        /// Does nothing when CanCopyRange refuses. Otherwise it first removes the tables of
        /// sourceSheetTables that lie wholly inside the target, then clones into sourceSheetTables,
        /// offset to row and col, every table of this manager that lies wholly inside sourceRange.
        /// A table that instead encloses sourceRange is handed to its own ShiftCells along with the
        /// destination worksheet.
        /// </summary>
        public void Copy(CellRange4 sourceRange, int row, int col, IPivotTable2 sourceSheetTables)
        {
            CellRange4 targetRange = sourceRange;
            targetRange.Row = row;
            targetRange.Column = col;

            if (CanCopyRange(sourceRange, row, col, sourceSheetTables))
            {
                CellRange4 target_range = sourceRange;
                target_range.Row = row;
                target_range.Column = col;
                // nDelta_col holds the Row difference and nDelta_row the Column difference; Offset
                // receives them as (nDelta_row, nDelta_col).
                int nDelta_col = target_range.Row - sourceRange.Row, nDelta_row = target_range.Column - sourceRange.Column;
                // Runs in reverse because RemoveTable shrinks the list.
                for (int i = sourceSheetTables.Tables.Count - 1; i >= 0; i--)
                {
                    var pt = sourceSheetTables.Tables[i];
                    var apt = pt.Areas.ToSet();
                    if (targetRange.Contains(apt.Bounds))
                    {
                        if (this != sourceSheetTables || !apt.Intersects(sourceRange))
                            sourceSheetTables.RemoveTable(pt);
                    }
                }

                // Caches and styles are remapped only when the destination belongs to another
                // workbook; within the same workbook the clone keeps the original CacheDefinition
                // and FilterLabel.
                bool bExternalWorkbook = this.Worksheet.Workbook != sourceSheetTables.Worksheet.Workbook;

                // Maps that live for one call: map_pc goes from old CachedIndex to new index,
                // map_n from new index to the cloned cache, and map_f from old FilterLabel to the
                // copied style name, so tables that share a cache or style share one copy in the
                // destination.
                var map_pc = new Dictionary<int, int>();
                var map_f = new Dictionary<string, string>();
                var map_n = new Dictionary<int, PivotCache2>();

                for (int i = 0; i < Tables.Count; i++)
                {
                    var pt = Tables[i];
                    var apt = pt.Areas.ToSet();
                    if (sourceRange.Contains(apt.Bounds))
                    {
                        PivotTable2 new_pt = pt.Clone();
                        new_pt.Sheet = sourceSheetTables.Worksheet;
                        ((PivotTable2)new_pt).Offset(nDelta_row, nDelta_col);
                        ((TreeNode)new_pt).Parent = null;
                        bool bNameDup = false;
                        // A clone whose DataHeader matches any table in the destination is renamed
                        // PivotTable followed by one more than the destination's count, for
                        // example PivotTable4 when it already holds three tables.
                        if (new_pt.DataHeader != null && sourceSheetTables.Tables.Count > 0)
                        {
                            foreach (var ptt in sourceSheetTables.Tables)
                            {
                                if (ptt.DataHeader == new_pt.DataHeader)
                                {
                                    bNameDup = true;
                                    break;
                                }
                            }
                        }

                        if (bNameDup)
                            new_pt.DataHeader = "PivotTable" + (sourceSheetTables.Tables.Count + 1).ToString();

                        if (bExternalWorkbook)
                        {
                            if (!map_pc.TryGetValue(pt.CachedIndex, out var newcacheId))
                            {
                                // The new index is the destination tracker's count, read before
                                // the cloned cache is added.
                                newcacheId = ((IPivotLayout)sourceSheetTables.Worksheet.Workbook.ObjectHelper).TrackedRanges.Count;
                                map_pc.Add(pt.CachedIndex, newcacheId);
                                var cache = pt.CacheDefinition.Clone((TableRangeTracker)sourceSheetTables.Worksheet.Workbook.ObjectHelper);
                                cache.Tag = null;
                                // A cache built on this sheet is pointed at the destination sheet,
                                // and when it is not tied to a named table its SheetName and Range
                                // are set again; a cache built on any other sheet has its
                                // Worksheet cleared.
                                if(pt.CacheDefinition.Worksheet==this.Worksheet)
                                {
                                    cache.Worksheet = sourceSheetTables.Worksheet;
                                    if(pt.CacheDefinition.tableName==null)
                                    {
                                        cache.SheetName = sourceSheetTables.Worksheet.Name;
                                        cache.Range = pt.CacheDefinition.Range;
                                    }
                                }
                                else
                                {
                                    cache.Worksheet = null;
                                }  
                                ((IPivotLayout)sourceSheetTables.Worksheet.Workbook.ObjectHelper).TrackedRanges.Add(cache);
                                
                                map_n.Add(newcacheId, cache);
                            }
                            new_pt.CachedIndex = newcacheId;
                            new_pt.CacheDefinition = map_n[newcacheId];

                            if (!map_f.TryGetValue(pt.FilterLabel, out var newstyle))
                            {
                                // The cast requires sourceSheetTables to be a PivotTableManager;
                                // any other IPivotTable2 throws InvalidCastException.
                                newstyle = this.StyleSet.CopyStyleTo(pt.FilterLabel, ((PivotTableManager)sourceSheetTables).StyleSet);
                                map_f.Add(pt.FilterLabel, newstyle);
                            }
                            new_pt.FilterLabel = newstyle;
                        }

                        sourceSheetTables.Tables.Add(new_pt);
                    }
                    else if (apt.Bounds.Contains(sourceRange))
                    {
                        pt.ShiftCells(sourceRange, row, col, sourceSheetTables.Worksheet);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when CanMoveRange agrees. It removes the tables of sourceSheetTables that lie
        /// wholly inside the target, then takes each table of this manager that lies wholly inside
        /// sourceRange and either offsets it in place (same manager) or clones it into
        /// sourceSheetTables and removes the original here. Both loops run backwards because of
        /// RemoveTable.
        /// </summary>
        public void MoveRange(CellRange4 sourceRange, int row, int col, IPivotTable2 sourceSheetTables)
        {
            CellRange4 targetRange = sourceRange;
            targetRange.Row = row;
            targetRange.Column = col;

            if (CanMoveRange(sourceRange, row, col, sourceSheetTables))
            {
                CellRange4 target_range = sourceRange;
                target_range.Row = row;
                target_range.Column = col;
                int nDelta_col = target_range.Row - sourceRange.Row, nDelta_row = target_range.Column - sourceRange.Column;
                for (int i = sourceSheetTables.Tables.Count - 1; i >= 0; i--)
                {
                    var pt = sourceSheetTables.Tables[i];
                    var apt = pt.Areas.ToSet();
                    if (targetRange.Contains(apt.Bounds))
                        sourceSheetTables.RemoveTable(pt);
                }
                for (int i = Tables.Count - 1; i >= 0; i--)
                {
                    var pt = Tables[i];
                    var apt = pt.Areas.ToSet();
                    if (sourceRange.Contains(apt.Bounds))
                    {
                        if (this == sourceSheetTables)
                            ((PivotTable2)pt).Offset(nDelta_row, nDelta_col);
                        else
                        {
                            PivotTable2 new_pt = pt.Clone();
                            new_pt.Sheet = sourceSheetTables.Worksheet;
                            ((PivotTable2)new_pt).Offset(nDelta_row, nDelta_col);
                            ((TreeNode)new_pt).Parent = null;

                            sourceSheetTables.Tables.Add(new_pt);
                            this.RemoveTable(pt);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each table, the requested intervals are clipped to its Bounds and the formats for
        /// the clipped bounding box are assigned; this box can include cells that lie between
        /// intervals. When a table has more than one area, the same is done for Areas[0]. Clones
        /// are used because KeepOnly edits the list in place. Finally, every format in the result
        /// has its diagonal borders cleared.
        /// </summary>
        public RangeMap3<CellFormat3> GetTableCellFormats(IntervalList range)
        {
            RangeMap3<CellFormat3> _range = new RangeMap3<CellFormat3>();
            foreach (PivotTable2 pt in Tables)
            {
                IntervalList target = range.Clone();
                IntervalList project = range.Clone();
                target.KeepOnly(pt.Bounds);
                if (!target.IsEmpty)
                {
                    _range.Assign(pt.QueryCells(target.Bounds));
                }
                if (pt.Areas.Count > 1)
                {
                    project.KeepOnly(pt.Areas[0]);
                    if (!project.IsEmpty)
                    {
                        _range.Assign(pt.QueryCells(project.Bounds));
                    }
                }

            }
            _range.AddSpan(range.Clone());
            foreach (var range1 in _range.Values)
            {
                // Diagonal lines are removed by resetting the edge, both direction flags, and the
                // three diagonal bits in EdgeFlags.
                if (range1.Border != null && ((range1.Border.EdgeFlags & (BorderEdges.Diagonal | BorderEdges.DiagonalDown | BorderEdges.DiagonalUp)) != 0))
                {
                    range1.Border.DiagonalBorder = default(BorderEdge);
                    range1.Border.DiagonalUp = false;
                    range1.Border.DiagonalDown = false;
                    range1.Border.EdgeFlags &= ~(BorderEdges.Diagonal | BorderEdges.DiagonalDown | BorderEdges.DiagonalUp);
                }
            }
            return _range;
        }

        /// <summary>
        /// Single-cell form: builds a 1 by 1 interval list and reads the merged result at that
        /// cell.
        /// </summary>
        public CellFormat3 GetTableCellFormat(int row, int col)
        {
            var newrange = new IntervalList();
            newrange.AddRegion(new CellRange4(row, col, 1, 1));
            return this.GetTableCellFormats(newrange).GetValue(row, col);
        }

        /// <summary>
        /// Uses the same clipping as GetTableCellFormats, but on a single rectangle, overlaying
        /// each table's text runs in table order.
        /// </summary>
        public RunList<string> GetTableRangeText(CellRange4 range)
        {
            RunList<string> result = new RunList<string>();
            foreach (var pt in Tables)
            {
                var target = range;
                var project = range;
                target.IntersectWith(pt.Bounds);
                if (!target.IsEmpty)
                {
                    result.Overlay(pt.QueryStrings(target));
                }
                if (pt.Areas.Count > 1)
                {
                    project.IntersectWith(pt.Areas[0]);
                    if (!project.IsEmpty)
                    {
                        result.Overlay(pt.QueryStrings(project));
                    }
                }
            }
            result.RemoveRegion(range);
            return result;
        }

        /// <summary>
        /// Merges each table's QueryItems over range; GetTableFormulas below follows the same
        /// pattern with QueryValues.
        /// </summary>
        public RangeMap3<BorderLine2> GetTableValues(CellRange4 range)
        {
            var value = new RangeMap3<BorderLine2>();
            foreach (var pt in Tables)
            {
                value.Assign(pt.QueryItems(range));
            }
            value.RemoveRegion(range);
            return value;
        }

        public RangeMap3<BorderLine2> GetTableFormulas(CellRange4 range)
        {
            var value = new RangeMap3<BorderLine2>();
            foreach (var pt in Tables)
            {
                value.Assign(pt.QueryValues(range));
            }
            value.RemoveRegion(range);
            return value;
        }

        /// <summary>
        /// Fills the manager already attached to sheet, its DataTables, which must be a
        /// PivotTableManager, instead of creating a new one. That manager's tables are cleared, and
        /// then each table here is cloned onto sheet at the same position. Across workbooks, caches
        /// and styles are remapped under the same rules as Copy.
        /// </summary>
        public PivotTableManager CloneForSheet(Worksheet4 sheet)
        {
            PivotTableManager new_tables = (PivotTableManager)sheet.DataTables;
            bool bExternWorkbook = _worksheet.Workbook != sheet.Workbook;

            var map_pc = new Dictionary<int, int>();
            var map_f = new Dictionary<string, string>();
            var map_n = new Dictionary<int, PivotCache2>();

            new_tables.Tables.Clear();
            foreach (PivotTable2 pt in Tables)
            {
                PivotTable2 new_pt = pt.Clone();
                new_pt.Sheet = sheet;
                ((TreeNode)new_pt).Parent = null;

                if (bExternWorkbook)
                {
                    if (!map_pc.TryGetValue(pt.CachedIndex, out var newcacheId))
                    {
                        newcacheId = ((IPivotLayout)sheet.Workbook.ObjectHelper).TrackedRanges.Count;
                        map_pc.Add(pt.CachedIndex, newcacheId);
                        var cache = pt.CacheDefinition.Clone((TableRangeTracker)sheet.Workbook.ObjectHelper);
                        cache.Tag = null;

                        if (pt.CacheDefinition.Worksheet == this.Worksheet)
                        {
                            cache.Worksheet = sheet;
                            if (pt.CacheDefinition.tableName == null)
                            {
                                cache.SheetName = sheet.Name;
                                cache.Range = pt.CacheDefinition.Range;
                            }
                        }
                        else
                            cache.Worksheet = null;

                        ((IPivotLayout)sheet.Workbook.ObjectHelper).TrackedRanges.Add(cache);

                        map_n.Add(newcacheId, cache);
                    }

                    new_pt.CachedIndex = newcacheId;
                    new_pt.CacheDefinition = map_n[newcacheId];

                    if (!map_f.TryGetValue(pt.FilterLabel, out var newstyle))
                    {
                        newstyle = this.StyleSet.CopyStyleTo(pt.FilterLabel, new_tables.StyleSet);
                        map_f.Add(pt.FilterLabel, newstyle);
                    }
                    new_pt.FilterLabel = newstyle;
                }

                new_tables.Tables.Add(new_pt);
            }
            return new_tables;
        }

        /// <summary>
        /// Returns null with codeP set to CalcError.Ref when no table intersects the reference,
        /// when sLabel is not an item of that table, or when dictElements is null. Callers must
        /// pass codeP as CalcError.None, because any other value after ResolveItemIndexes is
        /// treated as failure. On success, the field-to-item map and sLabel choose the ranges.
        /// </summary>
        public List<CellRange4> ResolveStructuredReference(string sLabel, CellReference ropeNodeP, Dictionary<string, string> dictElements, ref CalcError codeP)
        {
            PivotTable2 pt = FindTableAt(ropeNodeP);
            if (pt == null)
            {
                codeP = CalcError.Ref;
                return default;
            }
            if (pt.GetItemIndex(sLabel) == -1)
            {
                codeP = CalcError.Ref;
                return default;
            }
            if (dictElements == null)
            {
                codeP = CalcError.Ref;
                return default;
            }
            var dictTemp = ResolveItemIndexes(dictElements, pt, ref codeP);
            if (codeP != CalcError.None)
                return null;
            return pt.GetItemRanges(dictTemp, sLabel);
        }

        /// <summary>
        /// Maps each name and value pair to a field id and an item index. A name is matched
        /// case-insensitively against cache fields and data fields, and the cache field wins when
        /// both match; no match sets CalcError.Ref and returns null. Two names that resolve to the
        /// same id make Dictionary.Add throw ArgumentException.
        /// </summary>
        internal Dictionary<int, int> ResolveItemIndexes(Dictionary<string, string> dictElements, PivotTable2 cPivotTable, ref CalcError codeP)
        {
            var dictTemp = new Dictionary<int, int>();
            foreach (KeyValuePair<string, string> ast in dictElements)
            {
                var field = cPivotTable.CacheDefinition.Fields.Find(a => string.Equals(ast.Key, a.Name, StringComparison.OrdinalIgnoreCase));
                var axisField = cPivotTable.DataFields.Find(a => string.Equals(ast.Key, a.Name, StringComparison.OrdinalIgnoreCase));
                if (field == null && axisField == null)
                {
                    codeP = CalcError.Ref;
                    return null;
                }
                if (field != null)
                {
                    // A null value selects the first cache entry whose kind is Multi.
                    if (ast.Value == null)
                    {
                        int entryIndex = field.Entries.FindIndex(b => b.kind == PivotAxisCode.Multi);
                        if (entryIndex != -1)
                        {
                            dictTemp.Add(field.Id, entryIndex);
                            continue;
                        }
                        codeP = CalcError.Ref;
                        return null;
                    }
                    else if (field.Grouping != null)
                    {
                        var v = -1d;
                        // For a grouped field, a numeric non-negative value is first turned into
                        // the caption the grouping would show and then matched; any other value is
                        // matched as a caption directly.
                        if (Double.TryParse(ast.Value, out v) && v >= 0 && field.Grouping != null)
                        {
                            string newstr;
                            switch (field.Grouping.Unit)
                            {
                                case GroupByType.Days: // x-MMM
                                    {
                                        // Days count from January 1 of the grouping's start year:
                                        // v = 32 gives February 1 and the caption 1-Feb.
                                        var t = new DateTime(field.Grouping.StartDate.Year, 1, 1).AddDays(v - 1);
                                        newstr = Convert.ToInt32(t.Day) + "-" + monthNames[t.Month - 1];
                                        break;
                                    }
                                // Months and Quarters treat v as a one-based index, so v = 3 gives
                                // Mar or Qtr3. Convert.ToInt32 rounds fractions to the nearest
                                // integer, with ties going to even. Values outside 1 to 12 or 1 to
                                // 4 make the list indexer throw ArgumentOutOfRangeException.
                                case GroupByType.Months:
                                    newstr = monthNames[Convert.ToInt32(v) - 1];
                                    break;
                                case GroupByType.Quarters:
                                    newstr = quarterNames[Convert.ToInt32(v) - 1];
                                    break;
                                // Other units format v with the field's GroupLevel through the
                                // sheet.
                                default:
                                    newstr = cPivotTable.Sheet.FormatWithIndex(field.GroupLevel, v);
                                    break;
                            }
                            var item = cPivotTable.PivotFields[field.Id].ItemCollection.Find(a => string.Equals(newstr, a.Caption, StringComparison.OrdinalIgnoreCase));
                            if (item == null)
                            {
                                codeP = CalcError.Ref;
                                return null;
                            }
                            dictTemp.Add(field.Id, item.Index);
                        }
                        else
                        {
                            var item = cPivotTable.PivotFields[field.Id].ItemCollection.Find(a => string.Equals(ast.Value, a.Caption, StringComparison.OrdinalIgnoreCase));
                            if (item == null)
                            {
                                codeP = CalcError.Ref;
                                return null;
                            }
                            dictTemp.Add(field.Id, item.Index);
                        }
                    }
                    else
                    {
                        // Ungrouped column fields that sit on either axis get the same
                        // number-to-caption formatting; all other ungrouped fields match the value
                        // as a caption.
                        if ((field.IsColumnField) && ((cPivotTable.ColAxisFields.Contains(field.Id) ||
                           cPivotTable.RowAxisFields.Contains(field.Id))))
                        {
                            var v = -1d;
                            if (Double.TryParse(ast.Value, out v) && v >= 0)
                            {
                                var newstr = cPivotTable.Sheet.FormatWithIndex(field.GroupLevel, v);
                                var item = cPivotTable.PivotFields[field.Id].ItemCollection.Find(a => string.Equals(newstr, a.Caption, StringComparison.OrdinalIgnoreCase));
                                if (item == null)
                                {
                                    codeP = CalcError.Ref;
                                    return null;
                                }
                                dictTemp.Add(field.Id, item.Index);
                            }
                            else
                            {
                                var item = cPivotTable.PivotFields[field.Id].ItemCollection.Find(a => string.Equals(ast.Value, a.Caption, StringComparison.OrdinalIgnoreCase));
                                if (item == null)
                                {
                                    codeP = CalcError.Ref;
                                    return null;
                                }
                                dictTemp.Add(field.Id, item.Index);
                            }
                        }
                        else
                        {
                            var item = cPivotTable.PivotFields[field.Id].ItemCollection.Find(a => string.Equals(ast.Value, a.Caption, StringComparison.OrdinalIgnoreCase));
                            if (item == null)
                            {
                                codeP = CalcError.Ref;
                                return null;
                            }
                            dictTemp.Add(field.Id, item.Index);
                        }
                    }
                }
                else
                {
                    // A data-field name is accepted only when its FieldIndex is on the column or
                    // row axis, and it is recorded with item index -1.
                    bool isContaincRow = cPivotTable.ColAxisFields.Contains(axisField.FieldIndex);
                    bool isContaincCol = cPivotTable.RowAxisFields.Contains(axisField.FieldIndex);
                    if (isContaincRow || isContaincCol)
                        dictTemp.Add(axisField.FieldIndex, -1);
                    else
                    {
                        codeP = CalcError.Ref;
                        return null;
                    }
                }
            }
            return dictTemp;
        }

        /// <summary>
        /// Returns the first table, in Tables order, whose Bounds intersect the reference's
        /// rectangle, or null when none does.
        /// </summary>
        private PivotTable2 FindTableAt(CellReference ropeNodeP)
        {
            CellRange4 pr = new CellRange4(ropeNodeP.Row, ropeNodeP.Column, ropeNodeP.RowCount, ropeNodeP.ColumnCount);
            foreach (PivotTable2 ast in Tables)
            {
                if (ast.Bounds.Intersects(pr))
                    return ast;
            }
            return null;
        }

        /// <summary>
        /// Only a table's DataBodyRange counts; the first table that contains the cell supplies the
        /// text, and null means no table covers it.
        /// </summary>
        public string GetTableValueText(CellRange4 cell, bool bRangeValue)
        {
            PivotTable2 pt = null;
            foreach (PivotTable2 ast in Tables)
            {
                if (ast.DataBodyRange.Contains(cell))
                {
                    pt = ast;
                    break;
                }
            }

            if (pt == null)
                return null;

            return pt.GetCellText(cell.Row, cell.Column, bRangeValue);
        }

        /// <summary>
        /// This method and the three after it walk every worksheet in the workbook, not just this
        /// one, and act on each table whose CacheDefinition equals cacheP; here each matching table
        /// calls AddField.
        /// </summary>
        public void InvalidateTablesForCache(PivotCache2 cacheP)
        {
            foreach (Worksheet4 cWorksheet in _worksheet.Workbook.Worksheets)
            {
                foreach (PivotTable2 cPivotTable in ((IPivotTable2)cWorksheet.DataTables).Tables)
                {
                    if (cPivotTable.CacheDefinition.Equals(cacheP))
                        cPivotTable.AddField();
                }
            }
        }

        public void RefreshTablesForCache(PivotCache2 cacheP)
        {
            foreach (Worksheet4 cWorksheet in _worksheet.Workbook.Worksheets)
            {
                foreach (PivotTable2 cPivotTable in ((IPivotTable2)cWorksheet.DataTables).Tables)
                {
                    if (cPivotTable.CacheDefinition.Equals(cacheP))
                        cPivotTable.RefreshData();
                }
            }
        }

        /// <summary>
        /// nModifiedIndex is passed to RemoveField on every table that uses cacheP.
        /// </summary>
        public void ApplyFieldChangeForCache(PivotCache2 cacheP, int nModifiedIndex)
        {
            foreach (Worksheet4 cWorksheet in _worksheet.Workbook.Worksheets)
            {
                foreach (PivotTable2 cPivotTable in ((IPivotTable2)cWorksheet.DataTables).Tables)
                {
                    if (cPivotTable.CacheDefinition.Equals(cacheP))
                        cPivotTable.RemoveField(nModifiedIndex);
                }
            }
        }

        /// <summary>
        /// Same walk as RefreshTablesForCache, with each matching table calling RefreshData.
        /// </summary>
        public void RebuildTablesForCache(PivotCache2 cacheP)
        {
            foreach (Worksheet4 cWorksheet in _worksheet.Workbook.Worksheets)
            {
                foreach (PivotTable2 cPivotTable in ((IPivotTable2)cWorksheet.DataTables).Tables)
                {
                    if (cPivotTable.CacheDefinition.Equals(cacheP))
                        cPivotTable.RefreshData();
                }
            }
        }
    }
}
