using System.Linq;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// The cell validators dialog: the validators of the active cell's grid validations (those that are not Excel
    /// data validations) in a list, and a property grid that edits the chosen one. No part holds a validator kind
    /// to create, so none is added here.
    /// </summary>
    public class CellValidatorsForm : DialogForm
    {
        public CellValidatorsForm(SheetView sheet) : base("CellValidators")
        {
            int row = sheet.ActiveRowIndex, column = sheet.ActiveColumnIndex;
            object[] validators = sheet.Validations.DumpConditions(row, column, row, column).Select(c => c.Container)
                .OfType<SpreadDataValidation>().SelectMany(v => v.GetDataValidator()).Where(v => v != null).Distinct().ToArray<object>();
            var list = AddField(null, new ListBox { Width = 360, Height = 120 });
            var grid = AddField(null, new PropertyGrid { Width = 360, Height = 320 });
            list.Items.AddRange(validators.Select(v => v.GetType().Name).ToArray<object>());
            list.SelectedIndexChanged += (s, e) => grid.SelectedObject = validators[list.SelectedIndex];
            if (validators.Length > 0)
                list.SelectedIndex = 0;
        }
    }
}
