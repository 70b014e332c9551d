using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread.Dialogs
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    /// <summary>The Cell Types dialog of the ribbon's cell type gallery.</summary>
    public static partial class BuiltInDialogs
    {
        /// <summary>
        /// A property grid over a copy of the given cell type (the active cell's type when none is given); OK sets the copy
        /// on the selected cells (the active cell when none is selected).
        /// </summary>
        public static Form CellTypes(RalraNo spread, ICellType cellType)
        {
            return new CellTypesForm(spread.ActiveSheet, cellType);
        }
    }

    internal sealed class CellTypesForm : DialogForm
    {
        private readonly SheetView sheet;
        private readonly ICellType cellType;

        public CellTypesForm(SheetView sheet, ICellType cellType) : base("CellTypes")
        {
            this.sheet = sheet;
            this.cellType = (ICellType)(cellType ?? sheet.ActiveCell.CellType).Clone();
            AddField(null, new PropertyGrid { Name = "CellType", Width = 360, Height = 400, SelectedObject = this.cellType });
        }

        protected override bool Apply()
        {
            CellRange[] selections = sheet.GetSelections();
            if (selections.Length == 0)
                sheet.ActiveCell.CellType = cellType;
            foreach (CellRange range in selections)
            {
                for (int row = System.Math.Max(0, range.Row), rows = range.Row < 0 ? sheet.RowCount : range.Row + range.RowCount; row < rows; row++)
                {
                    for (int column = System.Math.Max(0, range.Column), columns = range.Column < 0 ? sheet.ColumnCount : range.Column + range.ColumnCount; column < columns; column++)
                        sheet.Cells[row, column].CellType = cellType;
                }
            }
            return true;
        }
    }
}
