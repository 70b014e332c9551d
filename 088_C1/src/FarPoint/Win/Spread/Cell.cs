using System.Drawing;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    /// <summary>One cell of a sheet; what it does not set itself it takes from the sheet's DefaultStyle.</summary>
    public partial class Cell
    {
        private readonly SheetView sheet;

        /// <summary>Set while a designer's serializer writes the cell's properties.</summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool IsInCodeDomSerialize { get; set; }

        /// <summary>The cell's own parse format provider: the grid keeps none (its cells parse with the current culture).</summary>
        public System.IFormatProvider ParseFormatInfo => null;

        internal Cell(SheetView sheet, int row, int column)
        {
            sheet.CheckCell(row, column);
            this.sheet = sheet;
            Row = row;
            Column = column;
        }

        public int Row { get; }
        public int Column { get; }

        public object Value
        {
            get { return sheet.GetValue(Row, Column); }
            set { sheet.SetValue(Row, Column, value); }
        }

        public string Text
        {
            get { return sheet.GetText(Row, Column); }
            set { sheet.SetText(Row, Column, value); }
        }

        public string Formula
        {
            get { return sheet.GetFormula(Row, Column); }
            set { sheet.SetFormula(Row, Column, value); }
        }

        public string Note
        {
            get { return sheet.Find(Row, Column)?.Note; }
            set { sheet.Get(Row, Column).Note = value; }
        }

        public Color BackColor
        {
            get { Color c = sheet.Find(Row, Column)?.BackColor ?? Color.Empty; if (c.IsEmpty) c = NamedStyle?.BackColor ?? sheet.AlternatingRows.ForRow(Row)?.BackColor ?? Color.Empty; return c.IsEmpty ? sheet.DefaultStyle.BackColor : c; }
            set { sheet.Get(Row, Column).BackColor = value; sheet.Parent?.Invalidate(); }
        }

        public Color ForeColor
        {
            get { Color c = sheet.Find(Row, Column)?.ForeColor ?? Color.Empty; if (c.IsEmpty) c = NamedStyle?.ForeColor ?? sheet.AlternatingRows.ForRow(Row)?.ForeColor ?? Color.Empty; return c.IsEmpty ? sheet.DefaultStyle.ForeColor : c; }
            set { sheet.Get(Row, Column).ForeColor = value; sheet.Parent?.Invalidate(); }
        }

        public Font Font
        {
            get { return sheet.Find(Row, Column)?.Font ?? sheet.DefaultStyle.Font; }
            set { sheet.Get(Row, Column).Font = value; sheet.Parent?.Invalidate(); }
        }

        public CellHorizontalAlignment HorizontalAlignment
        {
            get { var a = sheet.Find(Row, Column)?.HorizontalAlignment ?? CellHorizontalAlignment.General; return a == CellHorizontalAlignment.General ? sheet.DefaultStyle.HorizontalAlignment : a; }
            set { sheet.Get(Row, Column).HorizontalAlignment = value; sheet.Parent?.Invalidate(); }
        }

        public CellVerticalAlignment VerticalAlignment
        {
            get { var a = sheet.Find(Row, Column)?.VerticalAlignment ?? CellVerticalAlignment.General; return a == CellVerticalAlignment.General ? sheet.DefaultStyle.VerticalAlignment : a; }
            set { sheet.Get(Row, Column).VerticalAlignment = value; sheet.Parent?.Invalidate(); }
        }

        public ICellType CellType
        {
            get { return sheet.GetCellType(Row, Column); }
            set { sheet.Get(Row, Column).CellType = value; sheet.Parent?.Invalidate(); }
        }

        public bool Locked
        {
            get { return sheet.Find(Row, Column)?.Locked ?? sheet.DefaultStyle.Locked; }
            set { sheet.Get(Row, Column).Locked = value; }
        }

        /// <summary>The format typed text is read with; kept with the cell (callers set "G", general, the way SetText reads text).</summary>
        public string ParseFormatString
        {
            get { return sheet.Find(Row, Column)?.ParseFormatString; }
            set { sheet.Get(Row, Column).ParseFormatString = value; }
        }

        public int RowSpan
        {
            get { return sheet.GetSpanCell(Row, Column)?.RowCount ?? 1; }
            set { Respan(value, ColumnSpan); }
        }

        public int ColumnSpan
        {
            get { return sheet.GetSpanCell(Row, Column)?.ColumnCount ?? 1; }
            set { Respan(RowSpan, value); }
        }

        private void Respan(int rows, int columns)
        {
            sheet.RemoveSpanCell(Row, Column);
            if (rows > 1 || columns > 1)
                sheet.AddSpanCell(Row, Column, rows, columns);
        }
    }

    /// <summary>The cells of a sheet by row and column.</summary>
    [System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.CellsCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public partial class Cells
    {
        private readonly SheetView sheet;

        internal Cells(SheetView sheet)
        {
            this.sheet = sheet;
        }

        public Cell this[int row, int column] => new Cell(sheet, row, column);

        /// <summary>The sheet that holds the cells (the column header's cells: that header).</summary>
        public object Parent => sheet.HeaderOwner != null ? (object)sheet.HeaderOwner.ColumnHeader : sheet;

        public Cell Get(int row, int column) => this[row, column];
    }

    public partial class Row
    {
        private readonly SheetView sheet;

        internal Row(SheetView sheet, int index) : this(sheet, index, index)
        {
        }

        /// <summary>The rows index to index2; setting a value sets it on each of them.</summary>
        internal Row(SheetView sheet, int index, int index2)
        {
            this.sheet = sheet;
            Index = index;
            Index2 = index2;
        }

        public int Index { get; }

        /// <summary>The last row this one covers.</summary>
        public int Index2 { get; }

        public float Height
        {
            get { return sheet.GetRowSize(Index); }
            set { for (int r = Index; r <= Index2; r++) sheet.SetRowHeight(r, value); sheet.Parent?.Invalidate(); }
        }

        public string Label
        {
            get { return sheet.GetRowLabel(Index); }
            set { for (int r = Index; r <= Index2; r++) sheet.SetRowLabel(r, value); sheet.Parent?.Invalidate(); }
        }
    }

    public partial class Column
    {
        private readonly SheetView sheet;

        internal Column(SheetView sheet, int index) : this(sheet, index, index)
        {
        }

        /// <summary>The columns index to index2 (their cell type and lock are set on each).</summary>
        internal Column(SheetView sheet, int index, int index2)
        {
            this.sheet = sheet;
            Index = index;
            Index2 = index2;
        }

        public int Index { get; }

        public int Index2 { get; }

        public float Width
        {
            get { return sheet.GetColumnSize(Index); }
            set { sheet.SetColumnWidth(Index, value); sheet.Parent?.Invalidate(); }
        }

        public string Label
        {
            get { return sheet.GetColumnLabel(Index); }
            set { sheet.SetColumnLabel(Index, value); sheet.Parent?.Invalidate(); }
        }
    }

    [System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.RowsCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public partial class Rows
    {
        private readonly SheetView sheet;
        internal Rows(SheetView sheet) { this.sheet = sheet; }
        /// <summary>The sheet that holds the rows (the column header's rows: that header).</summary>
        public object Parent => sheet.HeaderOwner != null ? (object)sheet.HeaderOwner.ColumnHeader : sheet;
        public int Count { get => sheet.RowCount; set => sheet.RowCount = value; }
        public Row this[int index] => new Row(sheet, CheckIndex(index, sheet.RowCount));
        public Row this[int row, int row2] => new Row(sheet, CheckIndex(row, sheet.RowCount), CheckIndex(row2, sheet.RowCount));
        public Row Get(int index) => this[index];
        internal static int CheckIndex(int index, int count)
        {
            if (index < 0 || index >= count)
                throw new System.ArgumentOutOfRangeException(nameof(index));
            return index;
        }
    }

    [System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.ColumnsCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public partial class Columns
    {
        private readonly SheetView sheet;
        internal Columns(SheetView sheet) { this.sheet = sheet; }
        /// <summary>The sheet that holds the columns (the column header's columns: that header).</summary>
        public object Parent => sheet.HeaderOwner != null ? (object)sheet.HeaderOwner.ColumnHeader : sheet;
        public int Count { get => sheet.ColumnCount; set => sheet.ColumnCount = value; }
        public Column this[int index] => new Column(sheet, Rows.CheckIndex(index, sheet.ColumnCount));
        public Column this[int column, int column2] => new Column(sheet, Rows.CheckIndex(column, sheet.ColumnCount), Rows.CheckIndex(column2, sheet.ColumnCount));
        public Column Get(int index) => this[index];
    }
}
