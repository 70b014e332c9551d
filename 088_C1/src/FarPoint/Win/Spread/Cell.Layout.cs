using System.Collections;
using System.Drawing;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class Cell
    {
        private readonly int lastRow = -1, lastColumn = -1;

        /// <summary>A block of cells (Cells[row, column, row2, column2]); settings apply to each.</summary>
        internal Cell(SheetView sheet, int row, int column, int row2, int column2) : this(sheet, row, column)
        {
            sheet.CheckCell(row2, column2);
            lastRow = row2;
            lastColumn = column2;
        }

        public IBorder Border
        {
            get { return sheet.GetBorder(Row, Column); }
            set { sheet.SetBorder(Row, Column, value); }
        }

        /// <summary>The cell type the cell itself is painted with; null where it sets none and takes its column's or sheet's.</summary>
        public object Renderer => sheet.Find(Row, Column)?.CellType;

        /// <summary>Drops the cell's (or block's) own back colour, so it shows its row's or the sheet's again.</summary>
        public void ResetBackColor()
        {
            for (int r = Row; r <= System.Math.Max(Row, lastRow); r++)
                for (int c = Column; c <= System.Math.Max(Column, lastColumn); c++)
                {
                    SheetView.CellData data = sheet.Find(r, c);
                    if (data != null)
                        data.BackColor = Color.Empty;
                }
            sheet.Parent?.Invalidate();
        }
    }

    public partial class Cells
    {
        public Cell this[int row, int column, int row2, int column2] => new Cell(sheet, row, column, row2, column2);
    }

    public partial class Row
    {
        /// <summary>Setting it colours each cell of the row (the default row: the sheet's default style).</summary>
        public Color BackColor
        {
            get { return Index < 0 ? sheet.DefaultStyle.BackColor : sheet.Cells[Index, 0].BackColor; }
            set
            {
                if (Index < 0)
                    sheet.DefaultStyle.BackColor = value;
                for (int r = Index; r <= Index2 && r >= 0; r++)
                    for (int c = 0; c < sheet.ColumnCount; c++)
                        sheet.Cells[r, c].BackColor = value;
            }
        }

        /// <summary>Setting it sets the font of each cell of the row.</summary>
        public Font Font
        {
            get { return Index < 0 ? sheet.DefaultStyle.Font : sheet.Cells[Index, 0].Font; }
            set
            {
                if (Index < 0)
                    sheet.DefaultStyle.Font = value;
                for (int r = Index; r <= Index2 && r >= 0; r++)
                    for (int c = 0; c < sheet.ColumnCount; c++)
                        sheet.Cells[r, c].Font = value;
            }
        }
    }

    public partial class Row
    {
        /// <summary>Setting it sets the border of each cell of the row; reading gives the first cell's.</summary>
        public IBorder Border
        {
            get { return Index < 0 ? sheet.DefaultStyle.Border : sheet.Cells[Index, 0].Border; }
            set
            {
                if (Index < 0)
                    sheet.DefaultStyle.Border = value;
                for (int r = Index; r <= Index2 && r >= 0; r++)
                    for (int c = 0; c < sheet.ColumnCount; c++)
                        sheet.Cells[r, c].Border = value;
            }
        }

        /// <summary>Setting it gives each cell of the rows the cell type; reading gives the first cell's.</summary>
        public ICellType CellType
        {
            get { return Index < 0 ? sheet.DefaultStyle.CellType : sheet.Cells[Index, 0].CellType; }
            set
            {
                if (Index < 0)
                    sheet.DefaultStyle.CellType = value;
                for (int r = Index; r <= Index2 && r >= 0; r++)
                    for (int c = 0; c < sheet.ColumnCount; c++)
                        sheet.Cells[r, c].CellType = value;
            }
        }

        /// <summary>Setting it locks (or unlocks) each cell of the rows; reading gives the first cell's.</summary>
        public bool Locked
        {
            get { return Index < 0 ? sheet.DefaultStyle.Locked : sheet.Cells[Index, 0].Locked; }
            set
            {
                if (Index < 0)
                    sheet.DefaultStyle.Locked = value;
                for (int r = Index; r <= Index2 && r >= 0; r++)
                    for (int c = 0; c < sheet.ColumnCount; c++)
                        sheet.Cells[r, c].Locked = value;
            }
        }
    }

    public partial class Rows
    {
        private Row defaultRow;

        /// <summary>The row that stands for rows with no height of their own (one object, which a designer's serializer writes against).</summary>
        public Row Default => defaultRow ?? (defaultRow = new Row(sheet, -1));

        /// <summary>Removes rows; the rows below move up.</summary>
        public void Remove(int row, int count)
        {
            CheckIndex(row, sheet.RowCount);
            CheckIndex(row + count - 1, sheet.RowCount);
            int total = sheet.RowCount;
            sheet.RemapCells((r, c) => (r >= row + count ? r - count : r >= row ? total + r : r, c));
            sheet.RowCount = total - count;
        }
    }

    public partial class Column
    {
        private ColumnInfo Shared => sheet.Owner.Info(Index);

        /// <summary>The width that shows the label and every cell's text whole.</summary>
        public int GetPreferredWidth()
        {
            int width = System.Windows.Forms.TextRenderer.MeasureText(Label ?? string.Empty, sheet.DefaultStyle.Font).Width;
            for (int r = 0; r < sheet.RowCount; r++)
            {
                Cell cell = sheet.Cells[r, Index];
                width = System.Math.Max(width, System.Windows.Forms.TextRenderer.MeasureText(cell.Text ?? string.Empty, cell.Font).Width);
            }
            return width + 8;
        }

        public object Tag
        {
            get { return Shared.Tag; }
            set { Shared.Tag = value; }
        }

        public bool Visible
        {
            get { return Shared.Visible; }
            set { Shared.Visible = value; sheet.Owner.Parent?.Invalidate(); }
        }

        public bool Resizable
        {
            get { return Shared.Resizable; }
            set { Shared.Resizable = value; }
        }

        public bool AllowAutoSort
        {
            get { return Shared.AllowAutoSort; }
            set { Shared.AllowAutoSort = value; }
        }

        public SortIndicator SortIndicator
        {
            get { return Shared.SortIndicator; }
            set { Shared.SortIndicator = value; }
        }

        /// <summary>The cell type of the column's cells that have none of their own.</summary>
        public ICellType CellType
        {
            get { return sheet.Info(Index).CellType; }
            set { for (int c = Index; c <= Index2; c++) sheet.Info(c).CellType = value; sheet.Parent?.Invalidate(); }
        }

        /// <summary>Setting it locks (or unlocks) each cell of the columns; reading gives the first cell's.</summary>
        public bool Locked
        {
            get { return Index < 0 ? sheet.DefaultStyle.Locked : sheet.Cells[0, Index].Locked; }
            set
            {
                if (Index < 0)
                    sheet.DefaultStyle.Locked = value;
                for (int c = System.Math.Max(Index, 0); c <= Index2; c++)
                    for (int r = 0; r < sheet.RowCount; r++)
                        sheet.Cells[r, c].Locked = value;
            }
        }

        /// <summary>Setting it sets the font of each cell of the column.</summary>
        public Font Font
        {
            get { return sheet.Info(Index).Font ?? sheet.DefaultStyle.Font; }
            set
            {
                sheet.Info(Index).Font = value;
                for (int r = 0; r < sheet.RowCount && Index >= 0; r++)
                    sheet.Cells[r, Index].Font = value;
            }
        }

        /// <summary>Setting it sets the border of each cell of the column; reading gives the first cell's.</summary>
        public IBorder Border
        {
            get { return Index < 0 ? sheet.DefaultStyle.Border : sheet.Cells[0, Index].Border; }
            set
            {
                if (Index < 0)
                    sheet.DefaultStyle.Border = value;
                for (int r = 0; r < sheet.RowCount && Index >= 0; r++)
                    sheet.Cells[r, Index].Border = value;
            }
        }

        /// <summary>Setting it colours each cell of the column.</summary>
        public Color BackColor
        {
            get { Color c = sheet.Info(Index).BackColor; return c.IsEmpty ? sheet.DefaultStyle.BackColor : c; }
            set
            {
                sheet.Info(Index).BackColor = value;
                for (int r = 0; r < sheet.RowCount && Index >= 0; r++)
                    sheet.Cells[r, Index].BackColor = value;
            }
        }
    }

    public partial class Columns : IEnumerable
    {
        private Column defaultColumn;

        /// <summary>The column that stands for columns with no width of their own (one object, which a designer's serializer writes against).</summary>
        public Column Default => defaultColumn ?? (defaultColumn = new Column(sheet, -1));

        public IEnumerator GetEnumerator()
        {
            for (int c = 0; c < sheet.ColumnCount; c++)
                yield return this[c];
        }
    }
}
