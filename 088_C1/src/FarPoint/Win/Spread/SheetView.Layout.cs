using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    // 154's global CellRange (a document-library internal the grid sees) would hide the grid's own.
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    /// <summary>Column settings beyond width and label.</summary>
    internal sealed class ColumnInfo
    {
        public object Tag;
        public bool Visible = true;
        public bool Resizable = true;
        public bool AllowAutoSort;
        public ICellType CellType;
        public Font Font;
        public Color BackColor = Color.Empty;
        public SortIndicator SortIndicator;
    }

    /// <summary>
    /// Column header rows, column settings, borders, moving and sorting, selection look and text
    /// file input and output.
    /// </summary>
    public partial class SheetView
    {
        private readonly Dictionary<int, ColumnInfo> columnInfos = new Dictionary<int, ColumnInfo>();
        private readonly Dictionary<long, IBorder> borders = new Dictionary<long, IBorder>();
        private ColumnHeader columnHeader;

        /// <summary>For the cells of a column header: the sheet whose header they are.</summary>
        internal SheetView HeaderOwner { get; private set; }

        /// <summary>The header rows above the columns; row 0 holds the columns' labels.</summary>
        public ColumnHeader ColumnHeader => columnHeader ?? (columnHeader = new ColumnHeader(this));

        public int ColumnHeaderRowCount
        {
            get { return ColumnHeader.RowCount; }
            set { ColumnHeader.RowCount = value; }
        }

        public SelectionUnit SelectionUnit { get; set; }

        public SelectionStyles SelectionStyle { get; set; } = SelectionStyles.Both;

        public Color SelectionBackColor { get; set; } = Color.Empty;

        /// <summary>Colour of the area past the last row and column.</summary>
        public Color GrayAreaBackColor { get; set; } = SystemColors.AppWorkspace;

        /// <summary>The sheet that holds the columns: for header cells their sheet, else this one.</summary>
        internal SheetView Owner => HeaderOwner ?? this;

        /// <summary>This sheet's own settings of a column (for header cells: the header's cell type and colours).</summary>
        internal ColumnInfo Info(int column)
        {
            if (!columnInfos.TryGetValue(column, out ColumnInfo info))
                columnInfos[column] = info = new ColumnInfo();
            return info;
        }

        internal bool IsColumnVisible(int column) => !Owner.columnInfos.TryGetValue(column, out ColumnInfo info) || info.Visible;

        private void CheckColumn(int column)
        {
            if (column < 0 || column >= columnCount)
                throw new ArgumentOutOfRangeException(nameof(column), column, $"The sheet has {columnCount} columns.");
        }

        internal IBorder GetBorder(int row, int column)
        {
            CheckCell(row, column);
            borders.TryGetValue(Key(row, column), out IBorder border);
            return border;
        }

        internal void SetBorder(int row, int column, IBorder border)
        {
            CheckCell(row, column);
            borders[Key(row, column)] = border;
            Parent?.Invalidate();
        }

        /// <summary>Gives the outer edges of the range the border's sides (null clears them); the cells' inner sides stay.</summary>
        public void SetOutlineBorder(CellRange range, IBorder border)
        {
            SetRangeSides(range, border as ComplexBorder, true);
        }

        /// <summary>Gives the lines between the range's cells the border's sides (null clears them); the outline stays.</summary>
        public void SetInsideBorder(CellRange range, IBorder border)
        {
            SetRangeSides(range, border as ComplexBorder, false);
        }

        /// <summary>
        /// A Row or Column of -1 starts at 0, a RowCount or ColumnCount of -1 runs to the last row or column.
        /// Each cell's sides on the outline (outline true) or inside the range are replaced; its diagonal stays.
        /// </summary>
        private void SetRangeSides(CellRange range, ComplexBorder border, bool outline)
        {
            int row = range.Row < 0 ? 0 : range.Row, column = range.Column < 0 ? 0 : range.Column;
            int lastRow = range.RowCount < 0 ? RowCount - 1 : row + range.RowCount - 1;
            int lastColumn = range.ColumnCount < 0 ? ColumnCount - 1 : column + range.ColumnCount - 1;
            for (int r = row; r <= lastRow; r++)
                for (int c = column; c <= lastColumn; c++)
                {
                    ComplexBorder old = GetBorder(r, c) as ComplexBorder;
                    ComplexBorderSide Pick(bool onOutline, ComplexBorderSide given, ComplexBorderSide kept)
                        => onOutline == outline ? given : kept;
                    borders[Key(r, c)] = new ComplexBorder(
                        Pick(c == column, border?.Left, old?.Left), Pick(r == row, border?.Top, old?.Top),
                        Pick(c == lastColumn, border?.Right, old?.Right), Pick(r == lastRow, border?.Bottom, old?.Bottom),
                        old?.Diagonal, old != null && old.DiagonalUp, old != null && old.DiagonalDown);
                }
            Parent?.Invalidate();
        }

        /// <summary>
        /// Moves a column to another place; the columns in between shift by one. Its width, label,
        /// header cells and settings go along, and with moveData its cells too.
        /// </summary>
        public void MoveColumn(int column, int toColumn, bool moveData)
        {
            CheckColumn(column);
            CheckColumn(toColumn);
            if (column == toColumn)
                return;
            int Map(int c)
            {
                if (c == column) return toColumn;
                if (column < toColumn && c > column && c <= toColumn) return c - 1;
                if (toColumn < column && c >= toColumn && c < column) return c + 1;
                return c;
            }
            if (moveData)
                RemapCells((r, c) => (r, Map(c)));
            Remap(columnWidths, Map);
            Remap(columnInfos, Map);
            columnHeader?.Sheet.MoveColumns(Map);
            Parent?.Invalidate();
        }

        /// <summary>
        /// Sorts the rows by the values of one column with the comparer (or the values' own order),
        /// taking the whole rows along; showIndicator marks the column's sort direction.
        /// </summary>
        public void SortRows(int column, bool ascending, bool showIndicator, IComparer comparer = null)
        {
            CheckColumn(column);
            comparer = comparer ?? Comparer.Default;
            int[] order = Enumerable.Range(0, rowCount).ToArray();
            object[] keys = order.Select(r => GetValue(r, column)).ToArray();
            // a stable sort: equal values keep their order
            order = order.OrderBy(r => r, Comparer<int>.Create((a, b) =>
            {
                int result = comparer.Compare(keys[a], keys[b]);
                return result != 0 ? (ascending ? result : -result) : a.CompareTo(b);
            })).ToArray();
            var newIndex = new int[rowCount];
            for (int i = 0; i < order.Length; i++)
                newIndex[order[i]] = i;
            RemapCells((r, c) => (newIndex[r], c));
            Remap(rowHeights, r => newIndex[r]);
            Remap(rowLabels, r => newIndex[r]);
            if (showIndicator)
                Info(column).SortIndicator = ascending ? SortIndicator.Ascending : SortIndicator.Descending;
            Parent?.Invalidate();
        }

        internal void RemapCells(Func<int, int, (int, int)> map)
        {
            foreach (var dictionary in new IDictionary[] { cells, borders })
            {
                var moved = new List<DictionaryEntry>();
                foreach (DictionaryEntry entry in dictionary)
                {
                    long key = (long)entry.Key;
                    (int r, int c) = map((int)(key >> 32), (int)(key & 0xffffffff));
                    moved.Add(new DictionaryEntry(Key(r, c), entry.Value));
                }
                dictionary.Clear();
                foreach (DictionaryEntry entry in moved)
                    dictionary[entry.Key] = entry.Value;
            }
            spans.Clear();
        }

        private static void Remap<T>(Dictionary<int, T> dictionary, Func<int, int> map)
        {
            var moved = dictionary.ToList();
            dictionary.Clear();
            foreach (var pair in moved)
                dictionary[map(pair.Key)] = pair.Value;
        }

        /// <summary>The last row (or column) that holds a value, or -1.</summary>
        public int GetLastNonEmptyRow(NonEmptyItemFlag flag)
        {
            return cells.Where(p => p.Value.Value != null || p.Value.Formula != null).Select(p => (int)(p.Key >> 32)).DefaultIfEmpty(-1).Max();
        }

        public int GetLastNonEmptyColumn(NonEmptyItemFlag flag)
        {
            return cells.Where(p => p.Value.Value != null || p.Value.Formula != null).Select(p => (int)(p.Key & 0xffffffff)).DefaultIfEmpty(-1).Max();
        }

        /// <summary>
        /// Writes the sheet as text: the header rows first where asked for, then every row, the
        /// values as the cells show them. An empty row delimiter is a line break, an empty column
        /// delimiter a tab; the cell delimiter (e.g. a quote) encloses each value.
        /// </summary>
        public bool SaveTextFile(string fileName, TextFileFlags flags, IncludeHeaders headers, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            rowDelimiter = string.IsNullOrEmpty(rowDelimiter) ? "\r\n" : rowDelimiter;
            columnDelimiter = string.IsNullOrEmpty(columnDelimiter) ? "\t" : columnDelimiter;
            cellDelimiter = cellDelimiter ?? string.Empty;
            var text = new StringBuilder();
            bool rowHeaders = (flags & TextFileFlags.LoadRowHeaders) != 0;
            void Line(string rowHeader, IEnumerable<string> values)
            {
                if (rowHeaders)
                    values = new[] { rowHeader }.Concat(values);
                text.Append(string.Join(columnDelimiter, values.Select(v => cellDelimiter + v + cellDelimiter))).Append(rowDelimiter);
            }
            bool visibleOnly = headers == IncludeHeaders.ColumnHeadersVisible || headers == IncludeHeaders.BothVisible;
            var columns = Enumerable.Range(0, columnCount).Where(c => !visibleOnly || IsColumnVisible(c)).ToList();
            if (headers != IncludeHeaders.None && headers != IncludeHeaders.RowHeadersCustomOnly && headers != IncludeHeaders.RowHeadersVisible)
                for (int r = 0; r < ColumnHeader.RowCount; r++)
                    Line(string.Empty, columns.Select(c => r == 0 ? GetColumnLabel(c) : ColumnHeader.Cells[r, c].Text));
            for (int r = 0; r < rowCount; r++)
                Line(GetRowLabel(r), columns.Select(c => (flags & TextFileFlags.UnFormatted) != 0 ? Convert.ToString(GetValue(r, c), CultureInfo.CurrentCulture) : GetText(r, c)));
            File.WriteAllText(fileName, text.ToString(), Encoding.UTF8);
            return true;
        }

        /// <summary>
        /// Reads a text file into the sheet, which takes its size; with UseDataType numbers and dates
        /// become values of their type, else every value is text. A quoted value ("a,b") may hold
        /// the delimiters.
        /// </summary>
        public bool LoadTextFile(string fileName, TextFileFlags flags, IncludeHeaders headers, string rowDelimiter, string columnDelimiter, string cellDelimiter)
        {
            rowDelimiter = string.IsNullOrEmpty(rowDelimiter) ? "\r\n" : rowDelimiter;
            columnDelimiter = string.IsNullOrEmpty(columnDelimiter) ? "\t" : columnDelimiter;
            string quote = string.IsNullOrEmpty(cellDelimiter) ? "\"" : cellDelimiter;
            string text = File.ReadAllText(fileName).Replace("\r\n", "\n");
            var rows = SplitText(text, rowDelimiter.Replace("\r\n", "\n"), columnDelimiter, quote);
            var rowHeaders = new List<string>();
            if ((flags & TextFileFlags.LoadRowHeaders) != 0)
                foreach (List<string> row in rows)
                {
                    rowHeaders.Add(row.Count > 0 ? row[0] : string.Empty);
                    if (row.Count > 0)
                        row.RemoveAt(0);
                }
            if (headers != IncludeHeaders.None && rows.Count > 0)
            {
                List<string> header = rows[0];
                rows.RemoveAt(0);
                if (rowHeaders.Count > 0)
                    rowHeaders.RemoveAt(0);
                ColumnCount = header.Count;
                for (int c = 0; c < header.Count; c++)
                    SetColumnLabel(c, header[c]);
            }
            cells.Clear();
            RowCount = rows.Count;
            ColumnCount = rows.Select(r => r.Count).DefaultIfEmpty(0).Max();
            var general = new GeneralCellType();
            for (int r = 0; r < rowHeaders.Count; r++)
                SetRowLabel(r, rowHeaders[r]);
            for (int r = 0; r < rows.Count; r++)
                for (int c = 0; c < rows[r].Count; c++)
                    SetValue(r, c, (flags & TextFileFlags.UseDataType) != 0 ? general.Parse(rows[r][c]) : (object)rows[r][c]);
            return true;
        }

        private static List<List<string>> SplitText(string text, string rowDelimiter, string columnDelimiter, string quote)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var value = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                if (string.CompareOrdinal(text, i, quote, 0, quote.Length) == 0)
                {
                    if (quoted && string.CompareOrdinal(text, i + quote.Length, quote, 0, quote.Length) == 0)
                    {
                        value.Append(quote);
                        i += quote.Length * 2 - 1;
                        continue;
                    }
                    quoted = !quoted;
                    i += quote.Length - 1;
                }
                else if (!quoted && string.CompareOrdinal(text, i, columnDelimiter, 0, columnDelimiter.Length) == 0)
                {
                    row.Add(value.ToString());
                    value.Clear();
                    i += columnDelimiter.Length - 1;
                }
                else if (!quoted && string.CompareOrdinal(text, i, rowDelimiter, 0, rowDelimiter.Length) == 0)
                {
                    row.Add(value.ToString());
                    value.Clear();
                    rows.Add(row);
                    row = new List<string>();
                    i += rowDelimiter.Length - 1;
                }
                else
                    value.Append(text[i]);
            }
            if (value.Length > 0 || row.Count > 0)
            {
                row.Add(value.ToString());
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>Makes this sheet the cells of another sheet's column header.</summary>
        internal static SheetView CreateHeaderCells(SheetView owner)
        {
            return new SheetView(owner.SheetName + " header") { HeaderOwner = owner, rowCount = 1, columnCount = owner.ColumnCount };
        }

        internal void MoveColumns(Func<int, int> map)
        {
            SyncColumns();
            RemapCells((r, c) => (r, map(c)));
            Remap(columnInfos, map);
        }

        internal void SyncColumns()
        {
            if (HeaderOwner != null && columnCount != HeaderOwner.ColumnCount)
                ColumnCount = HeaderOwner.ColumnCount;
        }

        /// <summary>Row 0 of the column header; an unset label shows the column's letter.</summary>
        internal string GetColumnLabel(int column)
        {
            if (HeaderOwner != null)
                return HeaderOwner.GetColumnLabel(column);
            object label = columnHeader?.Sheet.Find(0, column)?.Value;
            return label != null ? label.ToString() : AutoText(Owner.ReferenceStyle == ReferenceStyle.R1C1 ? HeaderAutoText.Numbers : Owner.ColumnHeaderAutoText, column, Owner.StartingColumnNumber);
        }

        internal void SetColumnLabel(int column, string label)
        {
            if (HeaderOwner != null)
                HeaderOwner.SetColumnLabel(column, label);
            else
                ColumnHeader.Sheet.SetValue(0, column, label);
        }
    }

    /// <summary>The header rows above a sheet's columns.</summary>
    public class ColumnHeader
    {
        private readonly SheetView owner;
        private readonly SheetView headerCells;

        internal ColumnHeader(SheetView owner)
        {
            this.owner = owner;
            headerCells = SheetView.CreateHeaderCells(owner);
        }

        public SheetView SheetView => owner;

        internal SheetView Sheet
        {
            get { headerCells.SyncColumns(); return headerCells; }
        }

        public int RowCount
        {
            get { return headerCells.RowCount; }
            set
            {
                if (value < 1)
                    throw new ArgumentOutOfRangeException(nameof(value));
                headerCells.RowCount = value;
            }
        }

        public bool Visible
        {
            get { return owner.ColumnHeaderVisible; }
            set { owner.ColumnHeaderVisible = value; owner.Parent?.Invalidate(); }
        }

        public Cells Cells => Sheet.Cells;

        /// <summary>The style of the header cells that set none of their own.</summary>
        public StyleInfo DefaultStyle
        {
            get { return Sheet.DefaultStyle; }
            set { Sheet.DefaultStyle = value; }
        }

        public Rows Rows => Sheet.Rows;

        /// <summary>The columns as the header sees them: labels and visibility are the sheet's, cell types and colours the header's own.</summary>
        public Columns Columns => Sheet.Columns;
    }
}
