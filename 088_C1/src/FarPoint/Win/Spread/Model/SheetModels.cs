using System;
using System.Linq;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>Settings a row (or column) of a sheet can hold of its own.</summary>
    [Flags]
    public enum SheetAxisProperty
    {
        Size = 1,
        Label = 2,
        Any = Size | Label
    }

    /// <summary>The rows (or columns) of a sheet as its axis model gives them: which hold settings of their own.</summary>
    public interface ISheetAxisModel
    {
        bool IsEmpty();
        bool IsPropertySet(int index, SheetAxisProperty property);
    }

    public interface ISheetDataModel
    {
        bool IsEmpty();
    }

    /// <summary>A data model whose cells (column -1: the whole row) hold formulas; string.Empty for none.</summary>
    public interface IExpressionSupport
    {
        string GetFormula(int row, int column);
    }

    public interface IErrorTextSupport
    {
        string GetRowErrorText(int row);
    }

    /// <summary>The styles a sheet's cells (row or column -1: the whole column or row; both -1: the default) hold of their own.</summary>
    public interface ISheetStyleModel
    {
        bool IsEmpty();
        /// <summary>The cell's own style, or null when it has none.</summary>
        StyleInfo GetDirectInfo(int row, int column, StyleInfo info);
        void SetDirectInfo(int row, int column, StyleInfo info);
    }

    /// <summary>A style model whose cells name the named style they take.</summary>
    public interface INamedStyleSupport
    {
        string GetDirectName(int row, int column);
    }

    /// <summary>A data model whose walk over its cells can leave out the cells that hold only a formula.</summary>
    public interface IOptimizedEnumerationSupport3 : IOptimizedEnumerationSupport2
    {
        bool IgnoreFormula { get; set; }
    }

    /// <summary>The spans of a sheet's cells.</summary>
    public interface ISheetSpanModel
    {
        bool IsEmpty();
        /// <summary>The spans (CellRange) that lie in the range; -1 for a whole axis.</summary>
        System.Collections.IEnumerator GetEnumerator(int row, int column, int rowCount, int columnCount);
    }

    internal sealed class SheetSpanModel : ISheetSpanModel
    {
        private readonly SheetView sheet;

        internal SheetSpanModel(SheetView sheet)
        {
            this.sheet = sheet;
        }

        public bool IsEmpty() => !sheet.Spans.Any();

        public System.Collections.IEnumerator GetEnumerator(int row, int column, int rowCount, int columnCount)
        {
            foreach (CellRange span in sheet.Spans.ToArray())
                if ((row < 0 || (span.Row >= row && span.Row + span.RowCount <= row + rowCount))
                    && (column < 0 || (span.Column >= column && span.Column + span.ColumnCount <= column + columnCount)))
                    yield return span;
        }
    }

    /// <summary>The grid sheet's rows (their own heights and labels) or columns (their own widths and other settings).</summary>
    internal sealed class SheetAxisModel : ISheetAxisModel
    {
        private readonly SheetView sheet;
        private readonly bool columns;

        internal SheetAxisModel(SheetView sheet, bool columns)
        {
            this.sheet = sheet;
            this.columns = columns;
        }

        public bool IsEmpty() => columns ? !sheet.HasColumnSettings() : !sheet.HasRowSettings();

        public bool IsPropertySet(int index, SheetAxisProperty property)
            => columns ? sheet.IsColumnPropertySet(index, property) : sheet.IsRowPropertySet(index, property);
    }

    /// <summary>The grid sheet's cell styles and its default style (-1, -1); rows and columns hold none of their own.</summary>
    internal sealed partial class SheetStyleModel : ISheetStyleModel, IOptimizedEnumerationSupport2
    {
        private readonly SheetView sheet;

        internal SheetStyleModel(SheetView sheet)
        {
            this.sheet = sheet;
        }

        public bool IsEmpty() => sheet.NextCell(-1, -1, false, SheetView.HasStyle) == -1;

        public int NextNonEmptyRow(int row) => sheet.NextCell(row, -1, false, SheetView.HasStyle);

        public int NextNonEmptyColumnInRow(int row, int column) => sheet.NextCell(row, column, true, SheetView.HasStyle);

        public void SetDirectInfo(int row, int column, StyleInfo info)
        {
            if (row < 0 && column < 0)
                sheet.DefaultStyle = info;
            else if (row >= 0 && column >= 0)
                sheet.SetStyleInfo(row, column, info);
        }

        public StyleInfo GetDirectInfo(int row, int column, StyleInfo info)
        {
            if (row < 0 && column < 0)
                return sheet.DefaultStyle;
            SheetView.CellData data = row < 0 || column < 0 ? null : sheet.Find(row, column);
            if (data == null || !SheetView.HasStyle(data))
                return null;
            info = info ?? new StyleInfo();
            info.BackColor = data.BackColor;
            info.ForeColor = data.ForeColor;
            info.Font = data.Font ?? info.Font;
            info.HorizontalAlignment = data.HorizontalAlignment;
            info.VerticalAlignment = data.VerticalAlignment;
            info.CellType = data.CellType;
            info.Locked = data.Locked ?? info.Locked;
            info.Parent = data.StyleName;
            return info;
        }
    }
}

namespace FarPoint.Win.Spread
{
    using System.Collections.Generic;
    using FarPoint.Win.Spread.Model;
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    public partial class SheetView
    {
        internal bool HasRowSettings() => rowHeights.Count > 0 || rowLabels.Count > 0;

        internal bool IsRowPropertySet(int row, SheetAxisProperty property)
            => ((property & SheetAxisProperty.Size) != 0 && rowHeights.ContainsKey(row))
               || ((property & SheetAxisProperty.Label) != 0 && rowLabels.ContainsKey(row));

        internal bool HasColumnSettings()
        {
            for (int column = 0; column < columnCount; column++)
                if (IsColumnPropertySet(column, SheetAxisProperty.Any))
                    return true;
            return false;
        }

        /// <summary>A column's own width, or any setting (visibility, sorting, cell type, font, colour, tag) that differs from a new column's.</summary>
        internal bool IsColumnPropertySet(int column, SheetAxisProperty property)
        {
            if ((property & SheetAxisProperty.Size) != 0 && columnWidths.ContainsKey(column))
                return true;
            return (property & SheetAxisProperty.Label) != 0 && columnInfos.TryGetValue(column, out ColumnInfo info)
                && (info.Tag != null || !info.Visible || !info.Resizable || info.AllowAutoSort || info.CellType != null || info.Font != null
                    || info.BackColor != System.Drawing.Color.Empty || info.SortIndicator != SortIndicator.None);
        }

        /// <summary>Whether a column sorts when its header is clicked, or shows a sort indicator.</summary>
        public bool InternalShouldSerializeAutoSortColumns() => AllowAutoSortIndexes.Count > 0 || ShowIndicatorIndexes.Count > 0;

        /// <summary>The columns that sort when their header is clicked.</summary>
        public System.Collections.ArrayList AllowAutoSortIndexes => ColumnsWhere(info => info.AllowAutoSort);

        /// <summary>The columns that show a sort indicator.</summary>
        public System.Collections.ArrayList ShowIndicatorIndexes => ColumnsWhere(info => info.SortIndicator != SortIndicator.None);

        private System.Collections.ArrayList ColumnsWhere(Func<ColumnInfo, bool> holds)
        {
            var list = new System.Collections.ArrayList();
            foreach (KeyValuePair<int, ColumnInfo> entry in columnInfos)
                if (entry.Key < columnCount && holds(entry.Value))
                    list.Add(entry.Key);
            list.Sort();
            return list;
        }

        /// <summary>The grid filters no rows: there is no row filter, and no column takes part in one.</summary>
        public object RowFilter => null;

        public bool GetColumnAllowFilter(int column) => false;

        public int GetViewColumnFromModelColumn(int column) => column;

        internal static bool HasStyle(CellData data)
            => data.BackColor != System.Drawing.Color.Empty || data.ForeColor != System.Drawing.Color.Empty || data.Font != null
               || data.HorizontalAlignment != CellHorizontalAlignment.General || data.VerticalAlignment != CellVerticalAlignment.General
               || data.CellType != null || data.Locked != null || data.StyleName != null;

        /// <summary>Sorting and moving move the cells, so a row's view and model index are one.</summary>
        public int GetViewRowFromModelRow(int row) => row;
    }
}
