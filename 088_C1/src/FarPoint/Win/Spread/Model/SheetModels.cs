using System;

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

    /// <summary>The styles a sheet's cells (row or column -1: the whole column or row) hold of their own.</summary>
    public interface ISheetStyleModel
    {
        bool IsEmpty();
        /// <summary>The cell's own style, or null when it has none.</summary>
        StyleInfo GetDirectInfo(int row, int column, StyleInfo info);
    }

    /// <summary>The grid sheet's rows: their own heights and labels.</summary>
    internal sealed class SheetRowAxisModel : ISheetAxisModel
    {
        private readonly SheetView sheet;

        internal SheetRowAxisModel(SheetView sheet)
        {
            this.sheet = sheet;
        }

        public bool IsEmpty() => !sheet.HasRowSettings();

        public bool IsPropertySet(int index, SheetAxisProperty property) => sheet.IsRowPropertySet(index, property);
    }

    /// <summary>The grid sheet's cell styles; rows and columns hold none of their own.</summary>
    internal sealed class SheetStyleModel : ISheetStyleModel
    {
        private readonly SheetView sheet;

        internal SheetStyleModel(SheetView sheet)
        {
            this.sheet = sheet;
        }

        public bool IsEmpty() => sheet.NextCell(-1, -1, false, SheetView.HasStyle) == -1;

        public StyleInfo GetDirectInfo(int row, int column, StyleInfo info)
        {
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
    using FarPoint.Win.Spread.Model;

    public partial class SheetView
    {
        internal bool HasRowSettings() => rowHeights.Count > 0 || rowLabels.Count > 0;

        internal bool IsRowPropertySet(int row, SheetAxisProperty property)
            => ((property & SheetAxisProperty.Size) != 0 && rowHeights.ContainsKey(row))
               || ((property & SheetAxisProperty.Label) != 0 && rowLabels.ContainsKey(row));

        internal static bool HasStyle(CellData data)
            => data.BackColor != System.Drawing.Color.Empty || data.ForeColor != System.Drawing.Color.Empty || data.Font != null
               || data.HorizontalAlignment != CellHorizontalAlignment.General || data.VerticalAlignment != CellVerticalAlignment.General
               || data.CellType != null || data.Locked != null || data.StyleName != null;

        /// <summary>Sorting and moving move the cells, so a row's view and model index are one.</summary>
        public int GetViewRowFromModelRow(int row) => row;
    }
}
