/*
 * Keeps the table designer's grid geometry and the report model's columns, rows and cells in step.
 * UpdateGridAdapter derives column widths and row heights from the component's display size or a
 * parent grid cell. It clamps them to per-column and per-row minimums, closes the gap to the
 * target size in small even steps, and may write the results back to the model before caching the
 * resulting display size in ActualComponentSize. SetTableGroup replaces a group and resets the
 * grid when a header or footer gains or loses all its rows. Column insertion and removal visit
 * every row collection through PatchAllRows and adjust cells and spans via the cell matrix from
 * GetMatrix. Cell helpers create default text box cells in the designer host, replace cell content
 * and serialize selected cells to the clipboard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
    public sealed partial class TableDesigner : ReportItemDesigner, IReportItemCompositeDesigner, IGridUIAdapter,
        IComponentUpdateProvider, IFixedSizeDesigner, IWizardProvider
    {
        /// <summary>
        /// Sets the column and row sizes of the table based on the current size
        /// of the table and the minimum size of columns and rows.
        /// </summary>
        /// <param name="fromDesigner">True if data is updated from designer</param>
        private void UpdateGridAdapter(bool fromDesigner)
        {
            // Every size sum starts at the designer's zero length, and the parent sizes stay zero
            // unless the table sits in a parent grid.
            Length zeroLength = DesignerCultureService.ZeroLength;
            Length tableWidth = zeroLength;
            Length tableHeight = zeroLength;
            Length parentWidth = zeroLength;
            Length parentHeight = zeroLength;
            // From the designer, the target size is the sum of the cached lists, for example
            // column widths 1in and 2in give 3in. Otherwise the sums stay zero and fall through to
            // the model size below.
            if (fromDesigner)
            {
                tableWidth = _columnWidths.Aggregate(zeroLength, (current, width) => current + width);
                tableHeight = _rowHeights.Aggregate(zeroLength, (current, height) => current + height);
            }
            // An empty or all-zero cache falls back to the model width, so the first layout has a
            // non-zero basis.
            if (tableWidth == zeroLength)
            {
                tableWidth = ReportItem.Width;
            }

            if (tableHeight == zeroLength)
            {
                tableHeight = ReportItem.Height;
            }

            if (IsParentGrid)
            {
                GetParentCellSize(out parentWidth, out parentHeight);
            }

            //Lets find all rows(header, details, footer) of the table and combine them into one array
            var allRows = new List<PageReportModel.TableRow>();
            // PatchAllRows hands over every row collection in visual order, so allRows runs
            // header, group headers, details, group footers, footer. The integer argument is
            // ignored here.
            PatchAllRows((rows, ignore) => { allRows.AddRange(rows.Cast<PageReportModel.TableRow>()); }, 0);

            var columnCount = ReportItem.TableColumns.Count;
            var rowCount = allRows.Count;

            // A recomputation happens only for a nested table, a designer-driven update, or a
            // display size that differs from the model size. Otherwise the cached lists are kept
            // and only ActualComponentSize is refreshed at the end.
            if (IsParentGrid || fromDesigner ||
                ConversionService.ToDisplayWidth(tableWidth) != ActualComponentSize.Width ||
                ConversionService.ToDisplayHeight(tableHeight) != ActualComponentSize.Height)
            {
                // Evaluate new width of table (in designer units) based on the component actual size.
                Length timeWidth = ConversionService.DisplayXToDesignX(ActualComponentSize.Width,
                    tableWidth.OriginalUnit);
                // A parent MaximalSize of zero or less means no limit. A positive one caps the
                // converted width.
                if (Parent != null)
                {
                    if (Parent.MaximalSize.Width.ToTwips() > 0)
                    {
                        if (timeWidth > Parent.MaximalSize.Width)
                        {
                            timeWidth = Parent.MaximalSize.Width;
                        }
                    }
                }
                // A zero converted width in designer mode falls back to the summed column widths,
                // so the columns do not collapse to nothing.
                if (timeWidth.ToTwips() == 0 && fromDesigner)
                {
                    timeWidth = tableWidth;
                }

                // calculate new height of table (in designer units) based on the same assumption
                Length timeHeight = ConversionService.DisplayYToDesignY(ActualComponentSize.Height,
                     tableHeight.OriginalUnit);
                if (Parent != null)
                {
                    if (Parent.MaximalSize.Height.ToTwips() > 0)
                    {
                        if (timeHeight > Parent.MaximalSize.Height)
                        {
                            timeHeight = Parent.MaximalSize.Height;
                        }
                    }
                }
                if (timeHeight.ToTwips() == 0 && fromDesigner)
                {
                    timeHeight = tableHeight;
                }
                // Target totals: a designer update uses the converted component size, and any
                // other update keeps the model's table size.
                Length originalTableWidth = fromDesigner
                                                ? timeWidth
                                                : ReportItem.Width;
                Length originalTableHeight = fromDesigner
                                                 ? timeHeight
                                                 : ReportItem.Height;

                //we need smallest length in our design measurements
                Length designerMinWidthDimension = Length.FromTwips(20.0f, Length.Unit.Points);
                //array for minimum widths of columns
                Length[] minColumnWidths = new Length[columnCount];
                //array for minimum heights of rows
                Length[] minRowHeights = new Length[rowCount];

                // Minimums come from the grid column and row adapters, indexed the same way as the
                // model columns and allRows.
                for (int c = 0; c < minColumnWidths.Length; c++)
                {
                    minColumnWidths[c] = tableColumns[c].GetMinWidth();
                }

                for (int r = 0; r < minRowHeights.Length; r++)
                {
                    minRowHeights[r] = tableRows[r].GetMinHeight();
                }

                //calculate widths of columns
                _columnWidths = new List<Length>();
                Length totalWidth = DesignerCultureService.ZeroLength;
                // Each width comes from CalculateWidth, which is fed the model table width, the
                // display width (the parent cell's when nested) and the column's model width. A
                // zero result becomes an equal share, for example a 4in table with 4 columns gives
                // 1in each, and the width is then raised to its minimum before it is summed.
                for (int c = 0; c < columnCount; c++)
                {
                    Length curColumnWidth = ConversionService.CalculateWidth(ReportItem.Width,
                        IsParentGrid ? ConversionService.ToDisplayWidth(parentWidth) : ActualComponentSize.Width,
                        ReportItem.TableColumns[c].Width, fromDesigner);

                    if (Utils.ApproxEquals(curColumnWidth, Length.Zero))
                    {
                        curColumnWidth = Length.Multiply(originalTableWidth, 1.0f / columnCount);
                    }
                    curColumnWidth = curColumnWidth < minColumnWidths[c] ? minColumnWidths[c] : curColumnWidth;
                    _columnWidths.Add(curColumnWidth);
                    totalWidth += curColumnWidth;
                }
                //calculate heights of rows
                _rowHeights = new List<Length>();
                Length totalHeight = DesignerCultureService.ZeroLength;
                for (int r = 0; r < rowCount; r++)
                {
                    Length curRowHeight = ConversionService.CalculateHeight(ReportItem.Height,
                        IsParentGrid ? ConversionService.ToDisplayHeight(parentHeight) : ActualComponentSize.Height,
                        allRows[r].Height, fromDesigner);
                    if (Utils.ApproxEquals(curRowHeight, Length.Zero))
                    {
                        curRowHeight = Length.Multiply(originalTableHeight, 1.0f / rowCount);
                    }
                    curRowHeight = curRowHeight < minRowHeights[r] ? minRowHeights[r] : curRowHeight;
                    _rowHeights.Add(curRowHeight);
                    totalHeight += curRowHeight;
                }

                // deltaWidth is the target minus the clamped sum. cycles is the delta in 20-twip
                // steps, rounded up, for example -100 twips gives 5, and the loops below allow
                // cycles+1 passes.
                if (columnCount > 0)
                {
                    Length deltaWidth = originalTableWidth - totalWidth;
                    int cycles = (int)Math.Ceiling((Math.Abs(deltaWidth.ToTwips()) / designerMinWidthDimension.ToTwips()));
                    // Each shrinking pass recomputes the excess and removes at most 20 twips split
                    // evenly across the columns. For example, a 50-twip excess over 3 columns
                    // takes about 6.67 twips per column for two passes and then 3.33. Columns held
                    // at their minimum absorb nothing, so some excess can remain after the last
                    // pass.
                    if (Utils.ApproxLess(deltaWidth, Length.Zero))
                    {
                        // columns are wider than the table: shrink them step by step,
                        // keeping the minimum widths
                        for (int i = 0; i <= cycles; i++)
                        {
                            deltaWidth = _columnWidths.Aggregate(DesignerCultureService.ZeroLength, (t, w) => t + w) -
                                         originalTableWidth;
                            if (Utils.ApproxLessOrEquals(deltaWidth, Length.Zero))
                            {
                                break;
                            }

                            deltaWidth = Length.FromTwips(
                                (deltaWidth > designerMinWidthDimension
                                    ? designerMinWidthDimension.ToTwips()
                                    : deltaWidth.ToTwips()) / columnCount, deltaWidth.OriginalUnit);

                            for (int c = 0; c < columnCount; c++)
                            {
                                Length newColumnWidth = _columnWidths[c] - deltaWidth;
                                newColumnWidth = newColumnWidth < minColumnWidths[c] ? minColumnWidths[c] : newColumnWidth;
                                _columnWidths[c] = newColumnWidth;
                            }
                        }
                    }
                    else if (Utils.ApproxGreater(deltaWidth, Length.Zero))
                    {
                        // Growing adds the same even step to every column. No maximum applies, and
                        // the loop stops as soon as the sum reaches the target.
                        for (int i = 0; i <= cycles; i++)
                        {
                            // if the sizes of columns are smaller than the size of the component
                            // increase column sizes by at most designerMinWidthDimension per step
                            deltaWidth = originalTableWidth - _columnWidths.Aggregate(DesignerCultureService.ZeroLength, (t, w) => t + w);
                            if (Utils.ApproxLessOrEquals(deltaWidth, Length.Zero))
                            {
                                break;
                            }
                            deltaWidth = Length.FromTwips(
                                (deltaWidth > designerMinWidthDimension
                                    ? designerMinWidthDimension.ToTwips()
                                    : deltaWidth.ToTwips()) / columnCount, deltaWidth.OriginalUnit);

                            for (int c = 0; c < columnCount; c++)
                            {
                                _columnWidths[c] = _columnWidths[c] + deltaWidth;
                            }
                        }
                    }
                }

                // Rows use the same stepping, but cycles stays a float and the loops test i <
                // cycles. A 50-twip delta gives 2.5 and therefore three passes, where the column
                // loops would allow four.
                if (rowCount > 0)
                {
                    Length deltaHeight = originalTableHeight - totalHeight;
                    float cycles = (Math.Abs(deltaHeight.ToTwips()) / designerMinWidthDimension.ToTwips());
                    // Shrinking rows follows the same rule as shrinking columns and never sets a
                    // height below its row minimum.
                    if (Utils.ApproxLess(deltaHeight, Length.Zero))
                    {
                        // rows are higher than the table: shrink them step by step,
                        // keeping the minimum heights
                        for (int c = 0; c < cycles; c++)
                        {
                            deltaHeight = _rowHeights.Aggregate(DesignerCultureService.ZeroLength, (r, h) => r + h) -
                                          originalTableHeight;
                            if (Utils.ApproxLessOrEquals(deltaHeight, Length.Zero))
                            {
                                break;
                            }
                            deltaHeight = Length.FromTwips(
                                (deltaHeight > designerMinWidthDimension
                                    ? designerMinWidthDimension.ToTwips()
                                    : deltaHeight.ToTwips()) / rowCount, deltaHeight.OriginalUnit);
                            for (int r = 0; r < rowCount; r++)
                            {
                                Length newRowHeight = _rowHeights[r] - deltaHeight;
                                newRowHeight = newRowHeight < minRowHeights[r] ? minRowHeights[r] : newRowHeight;
                                _rowHeights[r] = newRowHeight;
                            }
                        }
                    }
                    else if (Utils.ApproxGreater(deltaHeight, Length.Zero))
                    {
                        // if the sizes of rows are smaller than the size of the component
                        // increase row sizes by at most designerMinWidthDimension per step
                        for (int i = 0; i < cycles; i++)
                        {
                            deltaHeight = originalTableHeight - _rowHeights.Aggregate(DesignerCultureService.ZeroLength, (cur, h) => cur + h);
                            if (Utils.ApproxLessOrEquals(deltaHeight, Length.Zero))
                            {
                                break;
                            }
                            deltaHeight = Length.FromTwips(
                                (deltaHeight > designerMinWidthDimension
                                    ? designerMinWidthDimension.ToTwips()
                                    : deltaHeight.ToTwips()) / rowCount, deltaHeight.OriginalUnit);
                            for (int r = 0; r < rowCount; r++)
                            {
                                _rowHeights[r] = _rowHeights[r] + deltaHeight;
                            }
                        }
                    }
                }
            }

            // The model is written only for updates that are not designer-driven, for nested
            // tables, or when the glyph's behavior refuses moves. Otherwise the new sizes live
            // only in _columnWidths and _rowHeights.
            Glyph glyph = GetControlGlyph();
            if (!fromDesigner || IsParentGrid || glyph != null && glyph.Behavior != null && !glyph.Behavior.CanMoveGlyph(glyph))
            {
                for (int c = 0; c < columnCount; c++)
                {
                    ReportItem.TableColumns[c].Width = _columnWidths[c];
                }
                for (int r = 0; r < rowCount; r++)
                {
                    allRows[r].Height = _rowHeights[r];
                }
                // A nested table raises a forced components-changed notification with empty
                // arguments after its model sizes change.
                if (IsParentGrid)
                {
                    NotificationService.ForceOnComponentsChanged(this, NotificationService.EmptyComponentChangedEventArgs);
                }
            }
            // The display size is rebuilt from the final sums, so it includes any minimum clamping
            // and any leftover excess.
            Length controlWidth = _columnWidths.Aggregate(zeroLength, (current, width) => current + width);
            Length controlHeight = _rowHeights.Aggregate(zeroLength, (current, height) => current + height);
            ActualComponentSize = new Size(ConversionService.ToDisplayWidth(controlWidth),
                ConversionService.ToDisplayHeight(controlHeight));
        }

        /// <summary>
        ///     Represents a real size of the component.
        /// </summary>
        /// <remarks>
        /// Actual size can be the other then the standard Component.Size.
        /// Also, it order to help Undo service to work correctly, if the operation is not the part of redo
        /// Component.Size field is always returns actual size. 
        /// </remarks>
        private Size ActualComponentSize
        {
            get
            {
                // The stored value is used only while an undo runs and one has been recorded. In
                // every other case the component's Size is returned.
                return (!UndoService.UndoInProgress || _actualComponentSize.IsEmpty) ? Size : _actualComponentSize;
            }
            set
            {
                // Outside an undo the setter records the current Size and ignores value, so the
                // assigned size is kept only during undo.
                _actualComponentSize = UndoService.UndoInProgress ? value : Size;
            }
        }
        #region Table Group Updating

        /// <summary>
        /// Validates the arguments, works out the height change caused by a header or footer
        /// appearing or disappearing, and assigns the new group. Only when such a change happened
        /// does it rebuild columns and rows, reset the grid UI and adjust its height by the net
        /// delta.
        /// </summary>
        internal void SetTableGroup(Int32 groupNumber, TableGroup groupDefinition)
        {
            if (groupDefinition == null)
            {
                throw new ArgumentNullException("groupDefinition");
            }
            if (groupNumber < 0 || groupNumber >= ReportItem.TableGroups.Count)
            {
                throw new ArgumentOutOfRangeException("groupNumber");
            }

            Boolean isRowChanged = false;
            Length tableHeight = DesignerCultureService.ZeroLength;

            // Only a change between having rows and having none counts, and a different non-zero
            // row count does not. For example, removing a header of two 0.25in rows adds -0.5in to
            // tableHeight.
            if (ReportItem.TableGroups[groupNumber].Header.TableRows.Count > 0 &&
                groupDefinition.Header.TableRows.Count == 0 ||
                ReportItem.TableGroups[groupNumber].Header.TableRows.Count == 0 &&
                groupDefinition.Header.TableRows.Count > 0)
            {
                // The height is read from the current group when rows are removed, and from the
                // new definition when rows are added.
                var groupHeight = GetRowCollectionHeight(groupDefinition.Header.TableRows.Count == 0
                    ? ReportItem.TableGroups[groupNumber].Header.TableRows
                    : groupDefinition.Header.TableRows);
                if (groupDefinition.Header.TableRows.Count == 0)
                {
                    tableHeight -= groupHeight;
                }
                else
                {
                    tableHeight += groupHeight;
                }
                isRowChanged = true;
            }

            // Footer rows are handled exactly like header rows, and both deltas add together.
            if (ReportItem.TableGroups[groupNumber].Footer.TableRows.Count > 0 &&
                groupDefinition.Footer.TableRows.Count == 0 ||
                ReportItem.TableGroups[groupNumber].Footer.TableRows.Count == 0 &&
                groupDefinition.Footer.TableRows.Count > 0)
            {
                var groupHeight = GetRowCollectionHeight(groupDefinition.Footer.TableRows.Count == 0
                    ? ReportItem.TableGroups[groupNumber].Footer.TableRows
                    : groupDefinition.Footer.TableRows);
                if (groupDefinition.Footer.TableRows.Count == 0)
                {
                    tableHeight -= groupHeight;
                }
                else
                {
                    tableHeight += groupHeight;
                }
                isRowChanged = true;
            }

            // SetProperty
            ReportItem.TableGroups[groupNumber] = groupDefinition;

            // The rebuild must follow the assignment so that InitializeColumnsAndRows reads the
            // new group definition.
            if (isRowChanged)
            {
                InitializeColumnsAndRows(false, false);
                gridUI.Reset(false);
                gridUI.AdjustHeight(tableHeight);
            }
        }
        /// <summary>
        /// Sums the row heights, and a null or empty collection yields zero.
        /// </summary>
        private Length GetRowCollectionHeight(TableRowCollection rows)
        {
            Length groupHeight = DesignerCultureService.ZeroLength;
            if (rows == null || rows.Count == 0)
            {
                return groupHeight;
            }

            foreach (PageReportModel.TableRow row in rows)
            {
                groupHeight += row.Height;
            }
            return groupHeight;
        }

        /// <summary>
        /// The height of a group is its header plus its footer row heights, and a null group gives
        /// zero. Header and Footer are used without a null check.
        /// </summary>
        private Length GetGroupHeight(TableGroup group)
        {
            Length groupHeight = DesignerCultureService.ZeroLength;
            if (group == null)
            {
                return groupHeight;
            }
            groupHeight += CalculateRowsHeight(group.Header.TableRows);
            groupHeight += CalculateRowsHeight(group.Footer.TableRows);

            return groupHeight;
        }

        /// <summary>
        /// Sums the heights the same way as GetRowCollectionHeight, with the same zero result for
        /// null or empty input.
        /// </summary>
        private Length CalculateRowsHeight(TableRowCollection rows)
        {
            Length groupHeight = DesignerCultureService.ZeroLength;
            if (rows == null || rows.Count == 0)
            {
                return groupHeight;
            }

            foreach (PageReportModel.TableRow row in rows)
            {
                groupHeight += row.Height;
            }
            return groupHeight;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Returns the index of the grid row adapter whose Row is this exact model row by
        /// reference, or -1 when the row or the adapter array is null or no adapter matches.
        /// </summary>
        private Int32 FindRow(PageReportModel.TableRow row)
        {
            if (row == null || tableRows == null)
            {
                return -1;
            }

            for (Int32 i = 0; i < tableRows.Length; i++)
            {
                if (tableRows[i] != null && ReferenceEquals(tableRows[i].Row, row))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Matches column adapters by reference to the model column in the same way and returns -1
        /// when nothing matches.
        /// </summary>
        private Int32 FindColumn(PageReportModel.TableColumn column)
        {
            if (column == null || tableColumns == null)
            {
                return -1;
            }

            for (Int32 i = 0; i < tableColumns.Length; i++)
            {
                if (tableColumns[i] != null && ReferenceEquals(tableColumns[i].Column, column))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The model column is inserted first, so inside AddCellToRows the value Count-1 equals the
        /// column count before insertion. The cells are then patched and OnAddedColumn is raised
        /// with the index.
        /// </summary>
        private void InsertColumn(Int32 index, PageReportModel.TableColumn column)
        {
            ReportItem.TableColumns.Insert(index, column);
            PatchAllRows(new RowPatchAction(AddCellToRows), index);
            OnAddedColumn?.Invoke(index);
        }

        /// <summary>
        /// The column is removed first, so RemoveCellFromRows uses Count+1 to get the column count
        /// before removal. The cells are patched before OnRemovedColumn is raised.
        /// </summary>
        private void RemoveColumn(Int32 index)
        {
            ReportItem.TableColumns.RemoveAt(index);
            PatchAllRows(new RowPatchAction(RemoveCellFromRows), index);
            OnRemovedColumn?.Invoke(index);
        }

        /// <summary>
        /// Order: table header, group headers from first to last, details if present, group footers
        /// in reverse, table footer. This mirrors the visual nesting of groups. The table Header
        /// and Footer are not null-checked.
        /// </summary>
        private void PatchAllRows(RowPatchAction action, Int32 parameter)
        {
            action(ReportItem.Header.TableRows, parameter);
            foreach (TableGroup group in ReportItem.TableGroups)
            {
                action(group.Header.TableRows, parameter);
            }
            if (ReportItem.Details != null)
            {
                action(ReportItem.Details.TableRows, parameter);
            }
            foreach (TableGroup group in ReportItem.TableGroups.Reverse())
            {
                action(group.Footer.TableRows, parameter);
            }
            action(ReportItem.Footer.TableRows, parameter);
        }

        /// <summary>
        /// Inserts a default cell into every row for the new column at index. At the edges it only
        /// appends or prepends. Inside the table it either widens a spanning cell or inserts a new
        /// cell before the next real cell to the right. The matrix is built with the old column
        /// count.
        /// </summary>
        private void AddCellToRows(TableRowCollection rows, Int32 index)
        {
            if (rows == null || rows.Count == 0)
            {
                return;
            }
            Int32 colCount = ReportItem.TableColumns.Count - 1;
            TableCell[,] matrix = GetMatrix(rows, colCount);

            for (Int32 i = 0; i < rows.Count; i++)
            {
                // An index equal to the old column count means the column was added after the last
                // one.
                if (index == colCount)
                {
                    rows[i].TableCells.Add(CreateDefaultCell());
                    continue;
                }
                if (index == 0)
                {
                    rows[i].TableCells.Insert(0, CreateDefaultCell());
                    continue;
                }

                TableCell current = matrix[i, index];
                Int32 colIndex = index;

                // A null matrix entry is treated as covered by a span. The loop walks left to the
                // nearest non-null cell and stops at column 0.
                if (current == null)
                {
                    while (colIndex != 0 && matrix[i, colIndex] == null)
                    {
                        colIndex--;
                    }

                    current = matrix[i, colIndex];
                }

                // A cell starting left of index and spanning more than one column absorbs the new
                // column. For example, a cell at column 1 with ColSpan 3 and an insert at 2 gets
                // ColSpan 4.
                if (current.ColSpan > 1 && colIndex != index)
                {
                    current.ColSpan++;
                }
                else
                {
                    // Otherwise every row covered by the cell's RowSpan receives its own new cell.
                    for (Int32 j = 0; j < current.RowSpan; j++)
                    {
                        colIndex = index;
                        // Scans right for the next real cell in that row. If none is found before
                        // the old column count, the new cell is appended.
                        while (colIndex != colCount && matrix[i + j, colIndex] == null)
                        {
                            colIndex++;
                        }
                        if (colIndex == colCount)
                        {
                            rows[i + j].TableCells.Add(CreateDefaultCell());
                            continue;
                        }
                        TableCell currentCell = matrix[i + j, colIndex];
                        // Insertion is by position in the row's TableCells list, which can differ
                        // from the matrix column when spans are present.
                        Int32 curIndex = rows[i + j].TableCells.IndexOf(currentCell);
                        rows[i + j].TableCells.Insert(curIndex, CreateDefaultCell());
                    }
                }
                // Skips the rows already handled through the current cell's RowSpan.
                i += current.RowSpan - 1;
            }
        }

        /// <summary>
        /// For each row, finds the cell at index or the span owner to its left. A cell spanning
        /// more than one column loses one column. Any other cell is removed and its first report
        /// item is destroyed through the designer host. Rows covered by a RowSpan are then skipped.
        /// </summary>
        private void RemoveCellFromRows(TableRowCollection rows, Int32 index)
        {
            if (rows == null || rows.Count == 0)
            {
                return;
            }

            Int32 colCount = ReportItem.TableColumns.Count + 1;
            TableCell[,] matrix = GetMatrix(rows, colCount);

            for (Int32 i = 0; i < rows.Count; i++)
            {
                TableCell current = matrix[i, index];

                if (current == null)
                {
                    Int32 colIndex = index;
                    while (matrix[i, colIndex] == null)
                    {
                        colIndex--;
                    }

                    current = matrix[i, colIndex];
                }

                if (current.ColSpan > 1)
                {
                    current.ColSpan--;
                }
                else
                {
                    rows[i].TableCells.Remove(current);
                    Utils.DestroyRecursively(GetDesignerHost(), current.ReportItems[0]);
                }
                i += current.RowSpan - 1;
            }
        }

        /// <summary>
        /// Creates a new default cell that carries a cloned style of the source cell's first item.
        /// The source cell's content is not copied.
        /// </summary>
        private TableCell CloneCell(TableCell cell)
        {
            return CreateDefaultCell(Utils.Clone(cell.ReportItems[0].Style) as Style);
        }

        /// <summary>
        /// Destroys the first report item of every non-empty cell in the row. The cells themselves
        /// stay in the row.
        /// </summary>
        private void DestroyRowCells(PageReportModel.TableRow row)
        {
            IDesignerHost host = GetDesignerHost();
            foreach (TableCell cell in row.TableCells)
            {
                if (cell.ReportItems.Count > 0)
                {
                    Utils.DestroyRecursively(host, cell.ReportItems[0]);
                }
            }
        }

        /// <summary>
        /// The cell holds one default item, which is null when no designer host is available.
        /// </summary>
        private TableCell CreateDefaultCell(Style style = null)
        {
            return new TableCell() { ReportItems = { CreateDefaultCellItem(style) } };
        }

        /// <summary>
        /// Creates a text box at a zero offset and applies the style before adding it to the host
        /// container, which gives it a designer. It then copies the table's layer and runs that
        /// designer's defaults. Returns null when there is no host.
        /// </summary>
        private ReportItem CreateDefaultCellItem(Style style = null)
        {
            IDesignerHost dh = GetDesignerHost();
            if (dh == null)
            {
                return null;
            }
            TextBox textBox = new TextBox();
            if (style != null)
            {
                textBox.Style = style;
            }
            textBox.Top = textBox.Left = DesignerCultureService.ZeroLength;
            dh.Container.Add(textBox);
            textBox.LayerName = LayerName;

            ReportItemDesigner designer = dh.GetDesigner(textBox) as ReportItemDesigner;
            if (designer != null)
            {
                designer.InitializeComponentDefaults();
            }
            return textBox;
        }

        /// <summary>
        /// Looks up the model cell at the grid cell's top-left position. It then removes the old
        /// designer control, destroys the old item, and puts a fresh default text box in its place.
        /// Finally it re-adds the control and reinitializes the row and column. A null matrix entry
        /// leaves the cell unchanged.
        /// </summary>
        private void DeleteCellContent(Cell cell)
        {
            List<PageReportModel.TableRow> reportItems = tableRows.Select(r => r.Row).ToList();
            TableCell c = GetMatrix(reportItems, tableColumns.Length)[cell.FirstRow, cell.FirstColumn];
            if (c == null)
            {
                return;
            }

            Controls.Remove(cell.Designer);

            IDesignerHost host = GetDesignerHost();

            ReportItem ri = cell.Designer.Component as ReportItem;


            Utils.DestroyRecursively(host, ri);

            c.ReportItems.Clear();



            ReportItem newReportItem = CreateDefaultCellItem();
            cell.Designer = host.GetDesigner(newReportItem) as ReportItemDesigner;

            if (cell.Designer != null)
            {
                // The new designer receives the AutoMergeMode shadow property from a
                // TableCellDesigner built over the same model cell.
                cell.Designer.ShadowProperties["AutoMergeMode"] = new TableCellDesigner(c).AutoMergeProperty;
            }

            c.ReportItems.Add(newReportItem);
            Controls.Add(cell.Designer);
            ReinitializeRowAndColumn(cell);
        }

        /// <summary>
        /// Wraps the report item of each selected cell and marks the one that is the primary
        /// selection. Passing false to Clipboard.SetDataObject means the data is not kept on the
        /// clipboard after the application exits. Returns false when nothing is selected or no cell
        /// has a report item.
        /// </summary>
        private Boolean SerializeSelected(Boolean deleteAfterSerialization)
        {
            GridSelection selection = ((IGridUIAdapter)this).GetSelection();
            if (selection.Cells == null || selection.Cells.Length == 0)
            {
                return false;
            }
            var items = new SerializedReportItemCollection();
            foreach (var cell in selection.Cells)
            {
                if (cell.Designer != null)
                {
                    ReportItem element = cell.Designer.Component as ReportItem;
                    if (element != null)
                    {
                        var sri = new SerializedReportItem(element, null);
                        items.Add(sri);

                        if (ReferenceEquals(element, SelectionService.PrimarySelection))
                        {
                            items.PrimarySelection = sri;
                        }
                        if (deleteAfterSerialization)
                        {
                            // Content is replaced right after its wrapper is created, so the
                            // clipboard item refers to the removed element.
                            DeleteCellContent(cell);
                        }
                    }
                }
            }
            if (items.Count == 0)
            {
                return false;
            }
            System.Windows.Forms.Clipboard.SetDataObject(items, false);
            return true;
        }

        private Cell GetFirstRowCell(int rowIndex)
        {
            // Returns the first cell, in enumeration order, whose span starts at that row, or null
            // if there is none.
            return cells.Cast<Cell>().FirstOrDefault(cell => cell.FirstRow == rowIndex);
        }

        private Cell GetFirstColumnCell(int columnIndex)
        {
            // Returns the first cell whose column span contains the index, meaning FirstColumn <=
            // index <= LastColumn, or null.
            return cells.Cast<Cell>().FirstOrDefault(cell => cell.FirstColumn <= columnIndex && !(cell.LastColumn < columnIndex));
        }

        #endregion
    }
}
