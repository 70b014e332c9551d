using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    /// <summary>The sheet's data and selection as its models give them (the selection as copies: changing them leaves the sheet's selection alone).</summary>
    public class SheetViewModels
    {
        private readonly SheetView sheet;

        private BaseSheetDataModel data;

        internal SheetViewModels(SheetView sheet) { this.sheet = sheet; }

        /// <summary>The sheet's data model (its cells, made on first use).</summary>
        public BaseSheetDataModel Data => data ?? (data = new DefaultSheetDataModel(sheet));

        public ISheetAxisModel RowAxis => new SheetAxisModel(sheet, false);

        public ISheetAxisModel ColumnAxis => new SheetAxisModel(sheet, true);

        // The row header's columns hold no settings of their own.
        public ISheetAxisModel RowHeaderColumnAxis => null;

        public ISheetStyleModel Style => new SheetStyleModel(sheet);

        /// <summary>The column header's cells are a sheet of their own; its rows are the header's rows.</summary>
        public ISheetDataModel ColumnHeaderData => sheet.ColumnHeader.Sheet.Models.Data;

        public ISheetStyleModel ColumnHeaderStyle => sheet.ColumnHeader.Sheet.Models.Style;

        public ISheetAxisModel ColumnHeaderRowAxis => sheet.ColumnHeader.Sheet.Models.RowAxis;

        public ISheetSpanModel Span => new SheetSpanModel(sheet);

        /// <summary>The rules the sheet's cells were given with their ranges.</summary>
        public IConditionalFormattingModel ConditionalFormatting => sheet.conditionalFormattings;

        public ISheetSpanModel ColumnHeaderSpan => sheet.ColumnHeader.Sheet.Models.Span;

        // The grid holds no cells, styles or rows of its own in the row header, the sheet corner and the column footer.
        public ISheetDataModel RowHeaderData => null;
        public ISheetStyleModel RowHeaderStyle => null;
        public ISheetDataModel SheetCornerData => null;
        public ISheetStyleModel SheetCornerStyle => null;
        public ISheetDataModel ColumnFooterData => null;
        public ISheetStyleModel ColumnFooterStyle => null;
        public ISheetAxisModel ColumnFooterRowAxis => null;
        public ISheetSpanModel RowHeaderSpan => null;
        public ISheetSpanModel SheetCornerSpan => null;
        public ISheetSpanModel ColumnFooterSpan => null;

        public IList<CellRange> Selection => Array.ConvertAll(sheet.GetSelections(), s => new CellRange(s.Row, s.Column, s.RowCount, s.ColumnCount));

        /// <summary>The grid moves the cells themselves when it sorts or moves, so no row keeps a view index of its own.</summary>
        public bool IsAnyRowViewIndexSet() => false;

        public bool IsAnyColumnViewIndexSet() => false;
    }

    /// <summary>
    /// Sheet settings the dialogs and the ribbon read and write. The grid keeps them; it paints neither
    /// frozen panes nor the lock, null and selection colours and fonts, titles or zoom.
    /// </summary>
    public partial class SheetView
    {
        private SheetViewModels models;
        private PrintInfo printInfo;
        private TitleInfo titleInfo;

        public SheetViewModels Models => models ?? (models = new SheetViewModels(this));

        public RalraNo RalraNo => Parent;

        /// <summary>The grid views that show the sheet: the root view of the grid that holds it, or none.</summary>
        public SpreadView[] ContainingViews => Parent != null ? new[] { Parent.GetRootWorkbook() } : new SpreadView[0];

        /// <summary>Set while the designer reads the sheet back from the form's code.</summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool CodeDomDeserializing { get; set; }

        /// <summary>The settings the form's code assigns (1: AutoFilterMode, 2: SelectionPolicy), as the designer read them back.</summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public int PropertyCodeDomSetInt { get; set; }

        /// <summary>The designer writes the sheet's tables as resources and leaves out its names, array formulas, rules and tables' settings.</summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool SerializeModels { get; set; }

        public PrintInfo PrintInfo
        {
            get { return printInfo ?? (printInfo = new PrintInfo()); }
            set { printInfo = value; }
        }

        public TitleInfo TitleInfo
        {
            get { return titleInfo ?? (titleInfo = new TitleInfo()); }
            set { titleInfo = value; }
        }

        /// <summary>With Protect set, locked cells can't be edited.</summary>
        public bool Protect { get; set; }

        public int FrozenRowCount { get; set; }
        public int FrozenColumnCount { get; set; }
        public int FrozenTrailingRowCount { get; set; }
        public int FrozenTrailingColumnCount { get; set; }

        public bool RestrictRows { get; set; }
        public bool RestrictColumns { get; set; }
        public bool AllowTableCorner { get; set; }

        public int RowHeaderColumnCount { get; set; } = 1;
        public int ColumnFooterRowCount { get; set; } = 1;

        public float ZoomFactor { get; set; } = 1f;
        public FarPoint.Win.VisualStyles VisualStyles { get; set; }

        public Color SelectionForeColor { get; set; } = Color.Empty;
        public Font SelectionFont { get; set; }
        public Color LockBackColor { get; set; } = Color.Empty;
        public Color LockForeColor { get; set; } = Color.Empty;
        public Font LockFont { get; set; }
        public Color NullBackColor { get; set; } = Color.Empty;
        public Color NullForeColor { get; set; } = Color.Empty;
        public Font NullFont { get; set; }

        /// <summary>A row of no height is hidden.</summary>
        public bool GetRowVisible(int row) => GetRowSize(row) > 0;

        public bool GetColumnVisible(int column) => IsColumnVisible(column);

        /// <summary>Sorting and moving move the cells, so a row's view and model index are one.</summary>
        public int GetModelRowFromViewRow(int row) => row;

        public int GetModelColumnFromViewColumn(int column) => column;

        public bool IsMappedIndexes() => false;

        /// <summary>Gives the cell the style's colours, font, alignment, cell type and lock; null takes them back to the sheet's.</summary>
        public void SetStyleInfo(int row, int column, StyleInfo style)
        {
            CheckCell(row, column);
            CellData data = Get(row, column);
            data.BackColor = style?.BackColor ?? Color.Empty;
            data.ForeColor = style?.ForeColor ?? Color.Empty;
            data.Font = style?.Font;
            data.HorizontalAlignment = style?.HorizontalAlignment ?? CellHorizontalAlignment.General;
            data.VerticalAlignment = style?.VerticalAlignment ?? CellVerticalAlignment.General;
            data.CellType = style?.CellType;
            data.Locked = style?.Locked;
            if (style?.Border != null)
                borders[Key(row, column)] = style.Border;
            else
                borders.Remove(Key(row, column));
            Parent?.Invalidate();
        }
    }
}
