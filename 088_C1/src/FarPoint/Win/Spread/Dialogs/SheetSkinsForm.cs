using System.Windows.Forms;
using FarPoint.Win.Spread.Dialogs;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The sheet's look as the grid keeps it (no part holds sheet skins): its row and column headers shown or not and the
    /// kind of its horizontal and vertical grid lines (their colours kept); OK gives them to the sheet.
    /// </summary>
    public class SheetSkinsForm : DialogForm
    {
        private readonly SheetView sheet;
        private readonly CheckBox rowHeader;
        private readonly CheckBox columnHeader;
        private readonly ComboBox horizontalLines;
        private readonly ComboBox verticalLines;

        /// <summary>For the control's active sheet.</summary>
        public SheetSkinsForm(RalraNo spread) : this(spread.ActiveSheet)
        {
        }

        public SheetSkinsForm(SheetView sheet) : base("SheetSkins")
        {
            this.sheet = sheet;
            rowHeader = AddField("RowHeader", new CheckBox { Checked = sheet.RowHeader.Visible });
            columnHeader = AddField("ColumnHeader", new CheckBox { Checked = sheet.ColumnHeader.Visible });
            horizontalLines = AddField("HorizontalGridLine", LineKinds(sheet.HorizontalGridLine.Type));
            verticalLines = AddField("VerticalGridLine", LineKinds(sheet.VerticalGridLine.Type));
        }

        protected override bool Apply()
        {
            sheet.RowHeader.Visible = rowHeader.Checked;
            sheet.ColumnHeader.Visible = columnHeader.Checked;
            sheet.HorizontalGridLine = WithKind(sheet.HorizontalGridLine, (GridLineType)horizontalLines.SelectedItem);
            sheet.VerticalGridLine = WithKind(sheet.VerticalGridLine, (GridLineType)verticalLines.SelectedItem);
            sheet.Parent?.Invalidate();
            return true;
        }

        private static ComboBox LineKinds(GridLineType current)
        {
            var box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            foreach (GridLineType kind in System.Enum.GetValues(typeof(GridLineType)))
                box.Items.Add(kind);
            box.SelectedItem = current;
            return box;
        }

        private static GridLine WithKind(GridLine line, GridLineType kind)
        {
            return line.Type == kind ? line : new GridLine(kind, line.Color, line.HighlightColor, line.ShadowColor, line.Width);
        }
    }
}
