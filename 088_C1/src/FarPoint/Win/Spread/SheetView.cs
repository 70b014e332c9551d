using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    // 154's global CellRange (a document-library internal the grid sees) would hide the grid's own.
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    public enum CellHorizontalAlignment { General, Left, Center, Right, Distributed, Justify }

    public enum CellVerticalAlignment { General, Top, Center, Bottom, Distributed, Justify }

    /// <summary>
    /// One sheet of the grid: its size, the cells' values, formulas, styles and cell types, the
    /// row heights and column widths, the spans and the active cell and selections.
    /// </summary>
    [System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.SheetViewCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public partial class SheetView : System.ComponentModel.Component
    {
        internal sealed partial class CellData
        {
            public object Value;
            public string Formula;
            public string Note;
            public Color BackColor = Color.Empty;
            public Color ForeColor = Color.Empty;
            public Font Font;
            public CellHorizontalAlignment HorizontalAlignment;
            public CellVerticalAlignment VerticalAlignment;
            public ICellType CellType;
            public bool? Locked;
            public string ParseFormatString;
            public string StyleName;
        }

        private readonly Dictionary<long, CellData> cells = new Dictionary<long, CellData>();
        private readonly List<CellRange> spans = new List<CellRange>();
        private readonly List<CellRange> selections = new List<CellRange>();
        private readonly Dictionary<int, float> rowHeights = new Dictionary<int, float>();
        private readonly Dictionary<int, float> columnWidths = new Dictionary<int, float>();
        private readonly Dictionary<int, string> rowLabels = new Dictionary<int, string>();
        private int rowCount;
        private int columnCount;
        private int activeRow;
        private int activeColumn;

        public SheetView() : this("Sheet1")
        {
        }

        public SheetView(string sheetName)
        {
            SheetName = sheetName;
            rowCount = 500;
            columnCount = 26;
            Cells = new Cells(this);
            Rows = new Rows(this);
            Columns = new Columns(this);
            DefaultStyle = new StyleInfo();
        }

        /// <summary>The control that shows this sheet, or null while it is in no control.</summary>
        public RalraNo Parent { get; internal set; }

        private string name;

        /// <summary>The sheet's name; its bridged worksheet, once made, takes it too.</summary>
        public string SheetName
        {
            get { return name; }
            set
            {
                name = value;
                if (worksheet != null)
                    worksheet.Name = value;
            }
        }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Cells Cells { get; }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Rows Rows { get; }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public Columns Columns { get; }

        /// <summary>Colours, font and alignment of cells that set none of their own, and the cell type of cells without one.</summary>
        public StyleInfo DefaultStyle { get; set; }

        public float DefaultRowHeight { get; set; } = 20;

        public float DefaultColumnWidth { get; set; } = 64;

        public bool RowHeaderVisible { get; set; } = true;

        public bool ColumnHeaderVisible { get; set; } = true;

        public Color GridLineColor { get; set; } = Color.FromArgb(218, 220, 221);

        public int RowCount
        {
            get { return rowCount; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException(nameof(value));
                rowCount = value;
                Trim();
            }
        }

        public int ColumnCount
        {
            get { return columnCount; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException(nameof(value));
                columnCount = value;
                Trim();
            }
        }

        public int ActiveRowIndex
        {
            get { return activeRow; }
            set { SetActiveCell(value, activeColumn); }
        }

        public int ActiveColumnIndex
        {
            get { return activeColumn; }
            set { SetActiveCell(activeRow, value); }
        }

        public Cell ActiveCell
        {
            get { return rowCount == 0 || columnCount == 0 ? null : Cells[activeRow, activeColumn]; }
        }

        /// <summary>Moves the active cell, clamped to the sheet; a cell inside a span moves to the span's anchor.</summary>
        public void SetActiveCell(int row, int column)
        {
            row = Math.Max(0, Math.Min(row, rowCount - 1));
            column = Math.Max(0, Math.Min(column, columnCount - 1));
            CellRange span = GetSpanCell(row, column);
            if (span != null)
            {
                row = span.Row;
                column = span.Column;
            }
            activeRow = row;
            activeColumn = column;
            if (worksheet != null)
                SelectThrough();
            Parent?.Invalidate();
        }

        // values, text and formulas

        /// <summary>The cell's value; a formula cell's is calculated.</summary>
        public object GetValue(int row, int column)
        {
            CheckCell(row, column);
            CellData data = Find(row, column);
            return data?.Formula != null ? Calculate(row, column, data.Formula) : data?.Value;
        }

        public void SetValue(int row, int column, object value)
        {
            CheckCell(row, column);
            CellData data = Get(row, column);
            data.Value = value;
            data.Formula = null;
            if (worksheet != null)
                WriteThrough(row, column, data);
            Parent?.Invalidate();
        }

        /// <summary>The value as the cell's type shows it; a formula's error as its name (#DIV/0!, ...).</summary>
        public string GetText(int row, int column)
        {
            object value = GetValue(row, column);
            return value is GrapeCity.CalcEngine.CalcError error ? GrapeCity.CalcEngine.FormulaEngine.ERROR_2_STRING_MAP[(int)error] : GetCellType(row, column).GetDisplayText(value);
        }

        /// <summary>Reads the text with the cell's type and stores what it gives; text the type rejects leaves the cell unchanged.</summary>
        public void SetText(int row, int column, string text)
        {
            ICellType type = GetCellType(row, column);
            object value = type.Parse(text);
            // the input cell types read text they refuse as no value
            if ((value == null && !string.IsNullOrEmpty(text)) || !type.IsValid(value))
                throw new FormatException($"'{text}' is not valid in cell {row},{column}.");
            SetValue(row, column, value);
        }

        public string GetFormula(int row, int column)
        {
            CheckCell(row, column);
            return Find(row, column)?.Formula ?? string.Empty;
        }

        /// <summary>Keeps the formula text (without a leading '='); text that is no formula leaves the cell unchanged.</summary>
        public void SetFormula(int row, int column, string formula)
        {
            CheckCell(row, column);
            formula = string.IsNullOrEmpty(formula) ? null : formula.TrimStart('=');
            if (formula != null && !TryParse(formula, row, column, out _))
                throw new FormatException($"'{formula}' is not a valid formula in cell {row},{column}.");
            Get(row, column).Formula = formula;
            if (worksheet != null)
                WriteThrough(row, column, Get(row, column));
            Parent?.Invalidate();
        }

        public ICellType GetCellType(int row, int column)
        {
            return Find(row, column)?.CellType ?? (columnInfos.TryGetValue(column, out ColumnInfo info) ? info.CellType : null) ?? DefaultStyle.CellType ?? GeneralCellType;
        }

        private static readonly ICellType GeneralCellType = new GeneralCellType();

        // spans

        /// <summary>Joins a block of cells into one; blocks may not overlap another span.</summary>
        public void AddSpanCell(int row, int column, int rowCount, int columnCount)
        {
            if (rowCount < 1 || columnCount < 1)
                throw new ArgumentOutOfRangeException(rowCount < 1 ? nameof(rowCount) : nameof(columnCount));
            CheckCell(row, column);
            CheckCell(row + rowCount - 1, column + columnCount - 1);
            var range = new CellRange(row, column, rowCount, columnCount);
            if (spans.Exists(s => s.Intersects(range)))
                throw new InvalidOperationException($"Span {range} overlaps another span.");
            spans.Add(range);
            Parent?.Invalidate();
        }

        /// <summary>The span whose block holds the cell, or null.</summary>
        public CellRange GetSpanCell(int row, int column)
        {
            return spans.Find(s => s.Contains(row, column));
        }

        public void RemoveSpanCell(int row, int column)
        {
            spans.RemoveAll(s => s.Row == row && s.Column == column);
            Parent?.Invalidate();
        }

        internal IEnumerable<CellRange> Spans => spans;

        // selections

        public int SelectionCount => selections.Count;

        public CellRange GetSelection(int index)
        {
            return selections[index];
        }

        public CellRange[] GetSelections()
        {
            return selections.ToArray();
        }

        public void AddSelection(int row, int column, int rowCount, int columnCount)
        {
            selections.Add(new CellRange(row, column, rowCount, columnCount));
            if (worksheet != null)
                SelectThrough();
            Parent?.Invalidate();
        }

        public void ClearSelection()
        {
            selections.Clear();
            if (worksheet != null)
                SelectThrough();
            Parent?.Invalidate();
        }

        // sizes and labels, used through Rows and Columns

        // row -1 is Rows.Default; a hidden column takes no room
        // sizes are kept as set (callers set fractions); painting and hit tests use whole pixels
        public int GetRowHeight(int row) => (int)Math.Round(GetRowSize(row));
        internal float GetRowSize(int row) => rowHeights.TryGetValue(row, out float h) ? h : DefaultRowHeight;
        internal void SetRowHeight(int row, float height) { if (row < 0) DefaultRowHeight = Math.Max(0, height); else rowHeights[row] = Math.Max(0, height); }
        public int GetColumnWidth(int column) => (int)Math.Round(GetColumnSize(column));
        internal float GetColumnSize(int column) => !IsColumnVisible(column) ? 0 : Owner.columnWidths.TryGetValue(column, out float w) ? w : Owner.DefaultColumnWidth;
        internal void SetColumnWidth(int column, float width) { if (column < 0) Owner.DefaultColumnWidth = Math.Max(0, width); else Owner.columnWidths[column] = Math.Max(0, width); }

        internal string GetRowLabel(int row) => rowLabels.TryGetValue(row, out string s) ? s : AutoText(RowHeaderAutoText, row, StartingRowNumber);
        internal void SetRowLabel(int row, string label) => rowLabels[row] = label;

        /// <summary>A, B, ... Z, AA, AB, ...</summary>
        public static string ColumnName(int column)
        {
            string name = string.Empty;
            for (int n = column + 1; n > 0; n = (n - 1) / 26)
                name = (char)('A' + (n - 1) % 26) + name;
            return name;
        }

        internal CellData Find(int row, int column)
        {
            cells.TryGetValue(Key(row, column), out CellData data);
            return data;
        }

        internal CellData Get(int row, int column)
        {
            long key = Key(row, column);
            if (!cells.TryGetValue(key, out CellData data))
                cells[key] = data = new CellData();
            return data;
        }

        internal void CheckCell(int row, int column)
        {
            if (row < 0 || row >= rowCount)
                throw new ArgumentOutOfRangeException(nameof(row), row, $"The sheet has {rowCount} rows.");
            if (column < 0 || column >= columnCount)
                throw new ArgumentOutOfRangeException(nameof(column), column, $"The sheet has {columnCount} columns.");
        }

        private static long Key(int row, int column) => ((long)row << 32) | (uint)column;

        /// <summary>Drops the cells, spans and selections that lie outside a smaller sheet.</summary>
        private void Trim()
        {
            var outside = new List<long>();
            foreach (long key in cells.Keys)
                if ((int)(key >> 32) >= rowCount || (int)(key & 0xffffffff) >= columnCount)
                    outside.Add(key);
            outside.ForEach(k => cells.Remove(k));
            spans.RemoveAll(s => s.Row + s.RowCount > rowCount || s.Column + s.ColumnCount > columnCount);
            selections.RemoveAll(s => s.Row >= rowCount || s.Column >= columnCount);
            if (rowCount > 0 && columnCount > 0)
                SetActiveCell(activeRow, activeColumn);
            else
                activeRow = activeColumn = 0;
        }
    }

    /// <summary>Style that cells fall back on.</summary>
    public class StyleInfo : GrapeCity.Spreadsheet.Win.BaseStyleInfo
    {
        public Color BackColor { get; set; } = SystemColors.Window;
        public Color ForeColor { get; set; } = SystemColors.WindowText;
        public Font Font { get; set; } = System.Windows.Forms.Control.DefaultFont;
        public CellHorizontalAlignment HorizontalAlignment { get; set; }
        public CellVerticalAlignment VerticalAlignment { get; set; } = CellVerticalAlignment.Center;
        public ICellType CellType { get; set; }
        public override bool Locked { get; set; } = true;
        /// <summary>The name of the named style this one is based on.</summary>
        public string Parent { get; set; }
        public IBorder Border { get; set; }

        // The grid's cell type is its formatter (BaseCellType is an IFormatter): a formatter is set
        // exactly when a cell type is, and the cell type it calls for is itself.
        internal override bool IsFormatterSet() => CellType != null;
        internal override bool IsCellTypeSet() => CellType != null;
        internal override void SetCellTypeUsingFormatter() { }
    }
}
