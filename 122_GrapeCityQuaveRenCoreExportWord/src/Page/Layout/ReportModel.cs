using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
    internal sealed class LayoutTable : LayoutContainer, LayoutItem2
    {
        /// <summary>
        /// Predefined column widths of the table.
        /// All widths are relative. If width is undefined then default width of the column
        /// will be used, default width is page width equal to one column, otherwise, if page width
        /// equal to real width of all columns then width of all columns will be equal.
        /// </summary>
        private Length[] colWidths;
        /// <summary>
        /// Rows of the table
        /// </summary>
        private readonly List<TableRow2> rows;
        /// <summary>
        /// Determines whether to ignore height of <paramref name="rows"/> and always behave as if
        /// height was undefined.
        /// </summary>
        private bool ignoreHeight;
        private Length height = Length.Empty;
        /// <summary>
        /// position from the <see cref="Parent"/>. Same as <see cref="ReportItem"/>.Left.
        /// </summary>
        private Length left;
        /// <summary>
        /// position from the <see cref="Parent"/>. Same as <see cref="ReportItem"/>.Top.
        /// </summary>
        private Length top;
        private bool inheritReportItemSize;
        private LayoutItem2 parent;
        private IReportItem reportItem;
        private IStyle style;
        private bool pageBreakAfter;
        private bool pageBreakBefore;
        private string bookmark;

        public static LayoutTable OneCell(
            IReportItem reportItem,
            Length left, Length top, Length width, Length height)
        {
            // A single-cell table wraps one report item. The cell is a first cell, and its
            // position is copied from the arguments.
            return new LayoutTable(reportItem, new[] { width }, new[] { height }, true) {Left = left, Top = top};
        }

        public LayoutTable(
            IReportItem item,
            IEnumerable<Length> colWidths,
            IEnumerable<Length> rowHeights,
            bool isFirstCell = true)
        {
            // The column widths must be materialized before rows are built, because TableRow2
            // reads ColumnCount to create its cells.
            this.colWidths = colWidths.ToArray();
            // A null height list produces a table with columns but no rows. Rows can be added
            // later through AddRow.
            rows = rowHeights != null
                ? rowHeights.Select((i, index) => new TableRow2(this, index, isFirstCell) { Height = i }).ToList()
                : new List<TableRow2>();
            ReportItem = item;
            if (item != null)
            {
                Style = item.Style;
            }
        }

        public bool IgnoreHeight
        {
            get => ignoreHeight;
            set => ignoreHeight = value;
        }

        public LayoutTable(IEnumerable<Length> colWidths, IEnumerable<Length> rowHeights)
            : this(null, colWidths, rowHeights, true)
        {
        }

        public Length Left
        {
            get => left;
            set => left = value;
        }

        public Length Top
        {
            get => top;
            set => top = value;
        }

        /// <summary>
        /// Returns the width of the columns in the table.
        /// </summary>
        public Length ColumnsWidth
        {
            get
            {
                // A single undefined column inherits size. The report item's width is used if it
                // has one. If it is undefined, the parent's width is used, and only when a parent
                // exists. Otherwise the column widths are summed.
                if (colWidths.Length == 1 && colWidths[0].IsUndefined)
                {
                    // look like inheritance
                    if (InheritReportItemSize && ReportItem != null )
                    {
                        // report item always has width - specified or inherited from parent
                        if (ReportItem.Width.IsUndefined)
                        {
                            // but for tablix we set child width to undefined to distinguish cases
                            if (Parent != null)
                            {
                                return Parent.Width;
                            }
                        }
                        else
                        {
                            return ReportItem.Width;
                        }
                    }
                }
                return new Length(ColumnWidths.Sum(i => i.ToPoints()), Length.Unit.Point);
            }
        }

                 
        /// <summary>
        /// Gets the full width of the grid.
        /// </summary>
        public Length Width
        {
            get
            {
                // if there are no rows in table then actual width of table not meaningful 
                // and even not deterministic: without rows only columns matters
                if (RowCount == 0) return ColumnsWidth;
                // track maximum border to position z order of items correctly
                var max = StyleExtensions2.GetActualLeftBorderWidth(Style);
                // The table's width includes the widest outer border among the table style and its
                // first and last cells, so neighbouring items line up.
                var actualLeftBorderWidth = rows.Max(i => i.Cells[0].Style.GetActualLeftBorderWidth());
                if (actualLeftBorderWidth > max)
                {
                    max = actualLeftBorderWidth;
                }
                var actualRightBorderWidth = StyleExtensions2.GetActualRightBorderWidth(Style);
                var rightMax = rows.Max(i => i.Cells.Last().Style.GetActualRightBorderWidth());
                if (rightMax > max)
                {
                    actualRightBorderWidth = rightMax;
                }

                return ColumnsWidth + max + actualRightBorderWidth;
            }
        }

        /// <summary>
        /// Gets height of the table.
        /// </summary>
        public Length Height
        {
            get
            {
                // Inherited size takes the report item's height. If that is undefined, the
                // parent's height is used, matching ColumnsWidth.
                if (InheritReportItemSize && ReportItem != null )
                {
                    // report item always has height - specified or inherited from parent
                    if (ReportItem.Height.IsUndefined)
                    {
                        // but for tablix we set child height to undefined to distinguish cases
                        if (Parent != null)
                        {
                            return Parent.Height;
                        }
                    }
                    else
                    {
                        return ReportItem.Height;
                    }
                }
                // An explicitly set height wins. Length.Empty means none was set, and the row
                // heights are summed instead.
                return height != Length.Empty ? height : new Length((float)rows.Sum(i => i.Height.ToPoints()), Length.Unit.Point);
            }
            set => height = value;
        }

        /// <summary>
        /// Returns if size was inherited for report item.
        /// </summary>
        public bool InheritReportItemSize
        {
            get => inheritReportItemSize;
            set => inheritReportItemSize = value;
        }

        public LayoutItem2 Parent
        {
            get => parent;
            set => parent = value;
        }

        public IReportItem ReportItem
        {
            get => reportItem;
            set => reportItem = value;
        }

        public IStyle Style
        {
            get => style;
            set => style = value;
        }

        /// <summary>
        /// Number of columns in row.
        /// </summary>
        public int ColumnCount => colWidths.Length;

        /// <summary>
        /// Number of rows in row.
        /// </summary>
        public int RowCount => rows.Count;

        /// <summary>
        /// Determines whether page break required after grid.
        /// </summary>
        public bool PageBreakAfter
        {
            get => pageBreakAfter;
            set => pageBreakAfter = value;
        }

        /// <summary>
        /// Determines whether page break required before grid.
        /// </summary>
        public bool PageBreakBefore
        {
            get => pageBreakBefore;
            set => pageBreakBefore = value;
        }

        /// <summary>
        /// Returns predefined column widths of the table.
        /// All widths are relative. If width is undefined then default width of the column
        /// will be used, default width is page width equal to one column,
        /// otherwise, if page width equal to real width of all columns then width of all columns
        /// will be equal.
        /// </summary>
        public Length[] ColumnWidths
        {
            get
            {
                // A lone undefined column resolves to the parent's width when a parent exists.
                // Otherwise the undefined width is returned unchanged.
                if (colWidths.Length == 1)
                {
                    if (colWidths.First().IsUndefined)
                    {
                        if (Parent != null)
                        {
                            return new[] { Parent.Width };
                        }
                    }
                }
                return colWidths;
            }
        }

        /// <summary>
        /// Returns the rows in the table.
        /// </summary>
        public IList<TableRow2> Rows => rows;

        public string Bookmark
        {
            get => bookmark;
            set => bookmark = value;
        }

        /// <summary>
        /// Returns the cell at specified location.
        /// </summary>
        /// <param name="row">Specifies the row of the cell in the table.</param>
        /// <param name="column">Specifies the row column of the cell in the table.</param>
        /// <returns>The requested cell.</returns>
        public TableCell2 this[int row, int column]
        {
            get => rows[row].Cells[column];
            set => rows[row].Cells[column] = value;
        }

        /// <summary>
        /// Only prepending is supported. Every existing row shifts down by one, so all RowIndex
        /// values are renumbered, because span and height calculations read RowIndex.
        /// </summary>
        public TableRow2 InsertRow(int index, Length height)
        {
            if (index != 0)
            {
                throw new NotSupportedException("Index greater than zero is not supported.");
            }
            var row = new TableRow2(this, 0) { Height = height };
            rows.Insert(index, row);
            // we need to update rows indexes as we insert new row in the middle of
            // old rows
            for (var i = 0; i < rows.Count; i++)
            {
                rows[i].RowIndex = i;
            }
            return row;
        }

        /// <summary>
        /// Adds a new row to the table.
        /// </summary>
        /// <param name="height">Specifies the height for new row. Can be undefined.</param>
        /// <returns>The created row.</returns>
        public TableRow2 AddRow(Length height)
        {
            // New row cells start as plain first cells. The loop below turns them into
            // continuations of any vertical merge still open in the row above.
            var row = new TableRow2(this, rows.Count) { Height = height };
            rows.Add(row);
            if (rows.Count > 1)
            {
                var last = rows[rows.Count - 2];
                // Each column of the previous row is checked to see whether a vertical merge must
                // reach into the new row.
                for (var i = 0; i < last.Cells.Count; i++)
                {
                    var val = last.Cells[i];
                    // The previous row holds the merge origin with RowSpan > 1. The new cell
                    // becomes its second row and copies the column span, so the merged block keeps
                    // its shape.
                    if (val.RowSpan > 1)
                    {
                        var current = row.Cells[i];
                        current.IsFirstCell = false;
                        current.IsGrowsVertically = true;
                        current.RowSpan = 1;
                        current.ColumnSpan = val.ColumnSpan;
                        current.FirstCell = val;
                    }
                    else if (val.FirstCell != null)
                    {
                        var lastIndex = rows.Count - 2;
                        // This walk ends at the origin row. It assumes a continuation chain always
                        // has a first cell somewhere above it in the same column.
                        while (!rows[lastIndex].Cells[i].IsFirstCell)
                        {
                            lastIndex--;
                        }
                        // Example: the origin is at row 2 with RowSpan 3, and the new row is index
                        // 4 (Count 5). Then 5 - 2 = 3 <= 3, so row 4 is covered. Row 5 would give
                        // 4 > 3 and stays free.
                        if (rows.Count - lastIndex <= val.FirstCell.RowSpan)
                        {
                            var current = row.Cells[i];
                            current.IsFirstCell = false;
                            current.IsGrowsVertically = true;
                            current.RowSpan = 1;
                            current.ColumnSpan = val.ColumnSpan;
                            current.FirstCell = val.FirstCell;
                        }
                    }
                }
            }

            return row;
        }

        public void InsertColumn(int i, Length length)
        {
            // After the insert, the cells to the right get new indexes, and their items are
            // re-parented so they point at the shifted cell.
            colWidths = ArrayExtensions.Insert(colWidths, i, length);
            foreach (var row in rows)
            {
                row.Cells.Insert(i, new TableCell2(row, i));
                for (var j = i + 1; j < row.Cells.Count; j++)
                {
                    var cell = row.Cells[j];
                    cell.ColumnIndex = j;
                    if (cell.Item != null) cell.Item.Parent = cell;
                }
            }
        }

        public void AddColumn(Length length)
        {
            // Appending needs no renumbering. Each row gets one new cell indexed at its end.
            colWidths = ArrayExtensions.Insert(colWidths, colWidths.Length, length);
            foreach (var row in rows)
            {
                row.Cells.Add(new TableCell2(row, row.Cells.Count));
            }
        }

        /// <summary>
        /// Provides the way to change style of the grid. If the grid style is inherited and read-only
        /// then it will replace the style with created directly for the grid with all properties
        /// from the specified style. If the style of the grid is fully set then it will return it.
        /// </summary>
        /// <returns>New style with all the properties from specified one</returns>
        public MutableStyle OverrideStyle()
        {
            // An already mutable style is returned unchanged, so edits go to the table's own
            // style. Otherwise a copy replaces the shared, read-only one.
            var mine = (Style as MutableStyle);
            if (mine != null)
            {
                return mine;
            }

            mine = new MutableStyle(Style);
            Style = mine;
            return mine;
        }
    }

    internal class CellStyle
    {
        public CellStyle(IStyle style)
        {
            // A null style leaves every property at its default. The border descriptors then have
            // zero width and report no border.
            if (style == null)
            {
                return;
            }
            BackgroundColor = style.BackgroundColor;
            VerticalAlign = style.VerticalAlign;
            TopBorder = new BorderDescriptor
            {
                BorderColor = StyleExtensions2.GetTopBorderColor(style),
                BorderStyle = StyleExtensions2.GetTopBorderStyle(style),
                Width = (int) StyleExtensions2.GetTopBorderWidth(style).ToTwips()
            };
            BottomBorder = new BorderDescriptor
            {
                BorderColor = StyleExtensions2.GetBottomBorderColor(style),
                BorderStyle = StyleExtensions2.GetBottomBorderStyle(style),
                Width = (int) StyleExtensions2.GetBottomBorderWidth(style).ToTwips()
            };
            LeftBorder = new BorderDescriptor
            {
                BorderColor = StyleExtensions2.GetLeftBorderColor(style),
                BorderStyle = StyleExtensions2.GetLeftBorderStyle(style),
                Width = (int) StyleExtensions2.GetLeftBorderWidth(style).ToTwips()
            };
            RightBorder = new BorderDescriptor
            {
                BorderColor = StyleExtensions2.GetRightBorderColor(style),
                BorderStyle = StyleExtensions2.GetRightBorderStyle(style),
                Width = (int) StyleExtensions2.GetRightBorderWidth(style).ToTwips()
            };
            PaddingBottom = style.PaddingBottom;
        }

        /// <summary>
        /// Removes padding placed to the style. Put empty length to the padding.
        /// </summary>
        public void RemovePadding()
        {
            // Only the bottom padding is tracked. Clearing it keeps a cell from adding space that
            // the item already accounts for.
            PaddingBottom = Length.Zero;
        }

        /// <summary>
        /// Returns padding bottom.
        /// </summary>
        public Length PaddingBottom { get; set; }

        public string VerticalAlign { get; set; }

        public string BackgroundColor { get; set; }

        public BorderDescriptor TopBorder { get; set; }

        public BorderDescriptor BottomBorder { get; set; }

        public BorderDescriptor LeftBorder { get; set; }

        public BorderDescriptor RightBorder { get; set; }
    }

    internal static class StyleExtensions
    {
        public static bool HasBackground(this CellStyle style)
        {
            // Empty, explicitly transparent, and #AARRGGBB colors whose alpha byte is zero all
            // count as having no background.
            return style != null &&
                   !string.IsNullOrEmpty(style.BackgroundColor) &&
                   style.BackgroundColor != ContentAlignment.TransparentColor &&
                   (style.BackgroundColor.Length != 9 || !style.BackgroundColor.StartsWith("#00"));
        }

        public static Length GetActualLeftBorderWidth(this CellStyle style)
        {
            return style != null ? GetActualBorderWidth(style.LeftBorder) : Length.Zero;
        }
        private static Length GetActualBorderWidth(BorderDescriptor border)
        {
            // A zero width gives Length.Empty, not Length.Zero. Callers compare against these
            // results, so the two cases stay distinct.
            if (border.Width == 0)
            {
                return Length.Empty;
            }
            var borderStyle = border.BorderStyle;
            if (string.IsNullOrEmpty(borderStyle) ||
                borderStyle.Equals("None") ||
                string.IsNullOrEmpty(border.BorderColor) ||
                border.Width == 0)
            {
                return Length.Zero;
            }
            // The width is stored in twips. It is converted back to points here, so 20 twips give
            // 1 pt.
            return Length.FromTwips(border.Width, Length.Unit.Point);
        }

        public static Length GetActualRightBorderWidth(this CellStyle style)
        {
            return style != null ? GetActualBorderWidth(style.RightBorder) : Length.Zero;
        }

        public static bool HasBorders(this CellStyle descriptor)
        {
            return
                descriptor.TopBorder.HasBorder() ||
                descriptor.BottomBorder.HasBorder() ||
                descriptor.LeftBorder.HasBorder() ||
                descriptor.RightBorder.HasBorder();
        }

        public static bool HasBorder(this BorderDescriptor descriptor)
        {
            // A zero width counts as no border even when a style and color are set.
            if (descriptor.Width == 0)
            {
                return false;
            }
            return
                !string.IsNullOrEmpty(descriptor.BorderStyle) &&
                !descriptor.BorderStyle.Equals("None") &&
                !string.IsNullOrEmpty(descriptor.BorderColor) &&
                descriptor.Width != 0;
        }
    }

    /// <summary>
    /// Helper structure to group border properties.
    /// </summary>
    internal struct BorderDescriptor
    {
        public string BorderStyle { get; set; }
        public string BorderColor { get; set; }
        public int Width { get; set; }
    }

    internal sealed class TableRow2
    {
        private readonly LayoutTable parentGrid;
        /// <summary>
        /// Determines whether row is for header or not.
        /// </summary>
        private bool isHeader;
        private bool pageBreakBefore;
        private bool pageBreakAfter;
        private Length height;

        public TableRow2(LayoutTable parent, int index, bool isFirstCell = true)
        {
            parentGrid = parent;
            // Two spare slots leave room for later column inserts without growing the list.
            var items = new List<TableCell2>(parent.ColumnCount + 2);

            for (var i = 0; i < parent.ColumnCount; i++)
            {
                items.Add(new TableCell2(this, i, isFirstCell));
            }
            Cells = items;
            // Rows start at zero height. The creator sets the real height through the initializer
            // afterwards.
            Height = Length.Zero;
            RowIndex = index;
        }

        /// <summary>
        /// Determines whether row is for header or not.
        /// </summary>
        public bool IsHeader
        {
            get => isHeader;
            set => isHeader = value;
        }

        public bool PageBreakBefore
        {
            get => pageBreakBefore;
            set => pageBreakBefore = value;
        }
        public bool PageBreakAfter
        {
            get => pageBreakAfter;
            set => pageBreakAfter = value;
        }

        /// <summary>
        /// Returns a height of the row.
        /// </summary>
        public Length Height
        {
            get => height;
            set => height = value;
        }

        public List<TableCell2> Cells { get; private set; }

        public LayoutTable Grid => parentGrid;

        public int RowIndex { get; set; }
    }

    internal class TableCell2 : LayoutItem2
    {
        private readonly TableRow2 parentRow;
        private LayoutItem2 content;
        private CellStyle style;
        private bool isFirstCell;
        private bool isGrowsVertically;
        private int columnIndex;
        private IAction action;

        /// <summary>
        /// Every cell shares one hash code. Equality compares mutable fields such as spans and
        /// style, so a hash built from them could change while the cell sits in a hashed
        /// collection.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // A non-null argument of another type throws InvalidCastException instead of returning
            // false.
            var local = (TableCell2)obj;
            return ColumnIndex == local.ColumnIndex &&
                   IsFirstCell == local.IsFirstCell &&
                   Action == local.Action &&
                   IsGrowsVertically == local.IsGrowsVertically &&
                   FirstCell == local.FirstCell &&
                   content == local.content &&
                   columnSpan == local.columnSpan &&
                   rowSpan == local.rowSpan &&
                   style == local.style;
        }

        public CellStyle Style
        {
            get
            {
                // A continuation of a vertical merge reports its origin's style, so borders and
                // background stay the same across the merged block.
                if (IsGrowsVertically && FirstCell != null)
                {
                    return FirstCell.style;
                }
                return style;
            }
            set => style = value;
        }

        public TableCell2 FirstCell { get; set; }
        private int columnSpan = 1;
        private int rowSpan = 1;

        public TableCell2(TableRow2 parentRow, int columnIndex, bool isFirstCell = true)
        {
            this.parentRow = parentRow;
            ColumnIndex = columnIndex;
            IsFirstCell = isFirstCell;
        }

        /// <summary>
        /// Returns the item in the cell.
        /// </summary>
        public LayoutItem2 Item
        {
            get => content;
            set
            {
                // Content placed in a cell is positioned by the cell itself, so its own offsets
                // are reset and it is re-parented to the cell.
                content = value;
                // reset postion of report item in grid cell
                if (content != null)
                {
                    content.Left = Length.Zero;
                    content.Top = Length.Zero;
                    content.Parent = this;
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of cells to merge horizontally.
        /// </summary>
        public int ColumnSpan
        {
            get => columnSpan;
            set
            {
                // Zero is rejected. Negative values are not checked here.
                if (value == 0) throw new ArgumentOutOfRangeException();
                var start = ColumnIndex;
                if (value < columnSpan)
                {
                    // Shrinking returns the columns past the new span to first-cell state.
                    // Example: a span of 3 at index 1 set to 1 frees indexes 2 and 3.
                    var endIndex = start + value;
                    var end = endIndex + columnSpan - value;

                    for (var i = endIndex; i < end; i++)
                    {
                        parentRow.Cells[i].isFirstCell = true;
                    }
                }

                columnSpan = value;

                if (columnSpan > 1)
                {
                    var row = start;
                    // Cells covered to the right stop being first cells. The row must already hold
                    // columnIndex + span cells, or the indexer throws.
                    for (var i = 1; i < columnSpan; i++)
                    {
                        parentRow.Cells[row + i].isFirstCell = false;
                    }

                    // The row span is applied again so the continuation cells below pick up the
                    // new column span.
                    if (rowSpan > 1)
                    {
                        RowSpan = rowSpan;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of cells to merge vertically.
        /// </summary>
        public int RowSpan
        {
            get => rowSpan;
            set
            {
                if (value == 0) throw new ArgumentOutOfRangeException();
                var col = ColumnIndex;
                if (value < rowSpan)
                {
                    var endIndex = parentRow.RowIndex + value;
                    var end = endIndex + rowSpan - value;
                    // When the span shrinks, the cells it releases become independent first cells
                    // again. The grid indexer throws if this range reaches past the last row.
                    for (var i = endIndex; i < end; i++)
                    {
                        var cell = parentRow.Grid[i, col];
                        cell.isGrowsVertically = false;
                        cell.isFirstCell = true;
                    }
                }

                rowSpan = value;

                if (rowSpan > 1)
                {
                    IsGrowsVertically = true;
                    // Growing marks the rows below as continuations. The end is clamped to the
                    // existing row count, and AddRow extends the merge later as rows are appended.
                    var endRow = Math.Min(parentRow.RowIndex + rowSpan, parentRow.Grid.Rows.Count);
                    for (var row = parentRow.RowIndex + 1; row < endRow; row++)
                    {
                        var cell = parentRow.Grid[row, col];
                        cell.IsFirstCell = false;
                        cell.IsGrowsVertically = true;
                        // Continuation cells keep RowSpan 1 and the origin's ColumnSpan, and they
                        // point back through FirstCell. Style and AddRow both rely on these links.
                        cell.RowSpan = 1;
                        cell.ColumnSpan = ColumnSpan;
                        cell.FirstCell = this;
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether current cell will always be positioned with item to in the report.
        /// This is singified situations when cells are merged horizontally or
        /// vertically.
        /// </summary>
        public bool IsFirstCell
        {
            get => isFirstCell;
            set => isFirstCell = value;
        }

        public bool IsGrowsVertically
        {
            get => isGrowsVertically;
            set => isGrowsVertically = value;
        }

        public int ColumnIndex
        {
            get => columnIndex;
            set => columnIndex = value;
        }

        public Length Height
        {
            get
            {
                var height = 0f;
                var start = parentRow.RowIndex;
                // Height sums the rows the span covers, clipped to the grid. Example: rows of 10,
                // 20 and 30 pt with RowSpan 2 starting at row 1 give 50 pt. A span of 5 from the
                // same row gives 50 pt too.
                var end = Math.Min(parentRow.Grid.RowCount, start + RowSpan) - 1;
                for (var i = start; i <= end; i++)
                {
                    height += parentRow.Grid.Rows[i].Height.ToPoints();
                }
                return new Length(height, Length.Unit.Point);
            }
        }

        /// <summary>
        /// Returns actual width of the cell.
        /// </summary>
        public Length Width
        {
            get
            {
                // Width sums the column widths covered by the span. The span is floored at 1, so a
                // single cell always counts its own column.
                return new Length(Enumerable.Range(ColumnIndex, Math.Max(parentRow.Cells[ColumnIndex].ColumnSpan, 1)).Sum(i => parentRow.Grid.ColumnWidths[i].ToPoints()), Length.Unit.Point);
            }
        }

        /// <summary>
        /// Gets or sets the left position.
        /// </summary>
        public Length Left
        {
            // A cell has no free position. Its place comes from its row and column indexes.
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        /// <summary>
        /// Gets or sets the top position.
        /// </summary>
        public Length Top
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the parent of the element.
        /// </summary>
        public LayoutItem2 Parent
        {
            get => parentRow.Grid;
            // A cell's parent is always its row's grid and cannot be reassigned.
            set => throw new InvalidOperationException();
        }

        public IAction Action
        {
            get => action;
            set => action = value;
        }
    }

    /// <summary>
    /// Helper class to work with <see cref="TableCell2"/>.
    /// </summary>
    internal static class CellExtensions
    {
        /// <summary>
        /// Returns cell with report item in it.
        /// </summary>
        public static TableCell2 SetReportItem(this TableCell2 cell, IReportItem value, CancellationToken cancel)
        {
            // Cancellation is checked before the item tree is enumerated, which can be costly.
            if (cancel.IsCancellationRequested) throw new OperationCanceledException();
            // Only the first layout item produced for the report item is placed in the cell.
            var item = value == null ? null : PageLayout.EnumerateLayoutItems(new[] { value }, cancel).FirstOrDefault();
            // we use always first cell as we don't know how the report item will take place in resulting grid
            cell.Item = item;
            cell.IsFirstCell = true;
            // Canvases and missing items keep the cell's own style.
            if (item == null || item is ReportCanvas)
            {
                return cell;
            }

            // always setup inherited table cell item since table htmls are inherited
            if (item is LayoutContainer layoutContainer)
            {
                // The container's borders and background move to the cell without its padding. Its
                // borders are then cleared on its own copy of the style, so they are not drawn
                // twice.
                var cellStyle = new CellStyle(layoutContainer.Style);
                cellStyle.RemovePadding();
                cell.Style = cellStyle;
                BorderCleaner.RemoveBorders(layoutContainer.OverrideStyle());
            }
            return cell;
        }
    }
}
