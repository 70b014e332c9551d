using System.Drawing;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>How the headers name rows and columns: letters (A1) or numbers (R1C1).</summary>
    public enum ReferenceStyle { A1, R1C1 }
}

namespace FarPoint.Win.Spread
{
    /// <summary>What the user may do in a sheet: edit cells (Normal, RowMode), only look (ReadOnly), or select rows.</summary>
    public enum OperationMode { Normal, ReadOnly, RowMode, SingleSelect, MultiSelect, ExtendedSelect }

    public enum GridLineType { None, Flat, Raised, Lowered }

    /// <summary>The lines between cells in one direction; an empty Color paints in the sheet's GridLineColor.</summary>
    [System.ComponentModel.TypeConverter(typeof(GridLineConverter))]
    public class GridLine
    {
        public GridLine(GridLineType type) : this(type, Color.Empty, SystemColors.ControlLightLight, SystemColors.ControlDark)
        {
        }

        public GridLine(GridLineType type, Color color, Color highlightColor, Color shadowColor) : this(type, color, highlightColor, shadowColor, 1)
        {
        }

        public GridLine(GridLineType type, Color color, Color highlightColor, Color shadowColor, int width)
        {
            Type = type;
            Color = color;
            HighlightColor = highlightColor;
            ShadowColor = shadowColor;
            Width = width;
        }

        public GridLineType Type { get; }

        public Color Color { get; }

        public Color HighlightColor { get; }

        public Color ShadowColor { get; }

        public int Width { get; }

        /// <summary>Draws the line from (x1, y1) to (x2, y2); Raised and Lowered add a second line (dx, dy) further on, light then dark or dark then light.</summary>
        internal void Paint(Graphics g, Color sheetColor, int x1, int y1, int x2, int y2, int dx, int dy)
        {
            if (Type == GridLineType.None || Width <= 0)
                return;
            Color first = Type == GridLineType.Flat ? (Color.IsEmpty ? sheetColor : Color) : Type == GridLineType.Raised ? HighlightColor : ShadowColor;
            using (var pen = new Pen(first, Width))
                g.DrawLine(pen, x1, y1, x2, y2);
            if (Type == GridLineType.Flat)
                return;
            using (var pen = new Pen(Type == GridLineType.Raised ? ShadowColor : HighlightColor, Width))
                g.DrawLine(pen, x1 + dx, y1 + dy, x2 + dx, y2 + dy);
        }
    }

    /// <summary>Writes a grid line in the form's code as its constructor call (the line can't be changed, only replaced).</summary>
    public class GridLineConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destinationType)
            => destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) || base.CanConvertTo(context, destinationType);

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is GridLine line)
                return new System.ComponentModel.Design.Serialization.InstanceDescriptor(
                    typeof(GridLine).GetConstructor(new[] { typeof(GridLineType), typeof(Color), typeof(Color), typeof(Color), typeof(int) }),
                    new object[] { line.Type, line.Color, line.HighlightColor, line.ShadowColor, line.Width });
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>The column of row labels left of a sheet's cells.</summary>
    public class RowHeader
    {
        private readonly SheetView owner;

        internal RowHeader(SheetView owner)
        {
            this.owner = owner;
        }

        public bool Visible
        {
            get { return owner.RowHeaderVisible; }
            set { owner.RowHeaderVisible = value; owner.Parent?.Invalidate(); }
        }

        public StyleInfo DefaultStyle { get; set; } = new StyleInfo();

        public SheetView SheetView => owner;
    }

    public partial class SheetView
    {
        private RowHeader rowHeader;

        public RowHeader RowHeader => rowHeader ?? (rowHeader = new RowHeader(this));

        public ReferenceStyle ReferenceStyle { get; set; }

        public OperationMode OperationMode { get; set; }

        /// <summary>False for a hidden sheet: the ribbon's sheet moves pass over it.</summary>
        public bool Visible { get; set; } = true;

        public GridLine HorizontalGridLine { get; set; } = new GridLine(GridLineType.Flat);

        public GridLine VerticalGridLine { get; set; } = new GridLine(GridLineType.Flat);

        /// <summary>Cells may be edited only in Normal and RowMode; the other modes only select.</summary>
        internal bool CanEdit => OperationMode == OperationMode.Normal || OperationMode == OperationMode.RowMode;

        /// <summary>Puts the sheet back as a new one: no cells, spans, selections, sizes, labels, borders or split panes, and the default settings.</summary>
        public void Reset()
        {
            cells.Clear();
            spans.Clear();
            selections.Clear();
            rowHeights.Clear();
            columnWidths.Clear();
            rowLabels.Clear();
            columnInfos.Clear();
            borders.Clear();
            Viewports = new ViewportLayout();
            columnHeader = null;
            rowHeader = null;
            rowCount = 500;
            columnCount = 26;
            activeRow = activeColumn = 0;
            DefaultStyle = new StyleInfo();
            DefaultRowHeight = 20;
            DefaultColumnWidth = 64;
            RowHeaderVisible = ColumnHeaderVisible = true;
            GridLineColor = Color.FromArgb(218, 220, 221);
            SelectionUnit = SelectionUnit.Cell;
            SelectionStyle = SelectionStyles.Both;
            SelectionBackColor = Color.Empty;
            GrayAreaBackColor = SystemColors.AppWorkspace;
            ReferenceStyle = ReferenceStyle.A1;
            OperationMode = OperationMode.Normal;
            Visible = true;
            HorizontalGridLine = new GridLine(GridLineType.Flat);
            VerticalGridLine = new GridLine(GridLineType.Flat);
            if (worksheet != null)
            {
                worksheet.Cells.Clear(GrapeCity.Spreadsheet.ManipulationOptions.Contents);
                SelectThrough();
            }
            Parent?.Invalidate();
        }
    }
}
