using System.ComponentModel;
using System.Reflection;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : ISupportInitialize
    {
        /// <summary>Designer code brackets a sheet's settings with these (the tab strip and border dialogs):
        /// the sheet defers nothing, and its control repaints once at the end.</summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Parent?.Invalidate();
        }

        /// <summary>
        /// A copy of the sheet for the move-or-copy dialog: its settings (public read/write properties), cells, spans,
        /// borders, row and column sizes, labels and column settings; it belongs to no control.
        /// </summary>
        internal SheetView Clone()
        {
            var copy = new SheetView(SheetName);
            foreach (PropertyInfo p in typeof(SheetView).GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (p.CanRead && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
                    p.SetValue(copy, p.GetValue(this));
            foreach (var e in cells)
            {
                CellData d = e.Value;
                copy.cells[e.Key] = new CellData { Value = d.Value, Formula = d.Formula, Note = d.Note, BackColor = d.BackColor, ForeColor = d.ForeColor, Font = d.Font, HorizontalAlignment = d.HorizontalAlignment, VerticalAlignment = d.VerticalAlignment, CellType = d.CellType, Locked = d.Locked, ParseFormatString = d.ParseFormatString };
            }
            foreach (var e in columnInfos)
            {
                ColumnInfo i = e.Value;
                copy.columnInfos[e.Key] = new ColumnInfo { Tag = i.Tag, Visible = i.Visible, Resizable = i.Resizable, AllowAutoSort = i.AllowAutoSort, CellType = i.CellType, Font = i.Font, BackColor = i.BackColor, SortIndicator = i.SortIndicator };
            }
            copy.spans.AddRange(spans);
            foreach (var e in borders) copy.borders[e.Key] = e.Value;
            foreach (var e in rowHeights) copy.rowHeights[e.Key] = e.Value;
            foreach (var e in columnWidths) copy.columnWidths[e.Key] = e.Value;
            foreach (var e in rowLabels) copy.rowLabels[e.Key] = e.Value;
            copy.rowCount = rowCount;
            copy.columnCount = columnCount;
            copy.activeRow = activeRow;
            copy.activeColumn = activeColumn;
            return copy;
        }
    }
}
