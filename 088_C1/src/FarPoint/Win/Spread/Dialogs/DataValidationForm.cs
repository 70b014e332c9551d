using System;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// The Data Validation dialog: the kind of data allowed, the comparison, its one or two formulas and the alert
    /// style, shown from the built-in validation of the active cell. OK puts the rule on the selected cells (the
    /// active cell when none is selected), replacing the validations there; when the ribbon was told to keep the
    /// range (modifyRange false), it puts the rule on the active cell's validation's own cells instead.
    /// </summary>
    public class DataValidationForm : DialogForm
    {
        private readonly SheetView sheet;
        private readonly bool modifyRange;
        private readonly ComboBox type, comparison, alertStyle;
        private readonly TextBox formula1, formula2;

        public DataValidationForm(SheetView sheet, bool modifyRange) : base("DataValidation")
        {
            this.sheet = sheet;
            this.modifyRange = modifyRange;
            type = AddField("Allow", List(typeof(DataValidationType)));
            comparison = AddField("Data", List(typeof(DataValidationOperator)));
            formula1 = AddField("Formula1", new TextBox());
            formula2 = AddField("Formula2", new TextBox());
            alertStyle = AddField("Style", List(typeof(DataValidationErrorStyle)));
            BuiltInDataValidation current = Current();
            type.SelectedItem = current?.Type ?? DataValidationType.InputOnly;
            comparison.SelectedItem = current?.Operator ?? DataValidationOperator.Between;
            formula1.Text = current?.Formula1;
            formula2.Text = current?.Formula2;
            alertStyle.SelectedItem = current?.AlertStyle ?? DataValidationErrorStyle.Stop;
        }

        private static ComboBox List(Type enumType)
        {
            var box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            box.Items.AddRange(Enum.GetValues(enumType).Cast<object>().ToArray());
            return box;
        }

        /// <summary>The built-in validation of the active cell, or null.</summary>
        private BuiltInDataValidation Current()
        {
            int row = sheet.ActiveRowIndex, column = sheet.ActiveColumnIndex;
            return sheet.Validations.DumpConditions(row, column, row, column).Select(c => c.Container).OfType<BuiltInDataValidation>().FirstOrDefault();
        }

        protected override bool Apply()
        {
            BuiltInDataValidation current = Current();
            Reference[] ranges = !modifyRange && current != null
                ? Enumerable.Range(0, current.ReferenceCount).Select(current.GetReference).ToArray()
                : sheet.GetSelections().Select(r => new Reference(Math.Max(0, r.Row), Math.Max(0, r.Column),
                    r.Row < 0 ? sheet.RowCount - 1 : r.Row + r.RowCount - 1, r.Column < 0 ? sheet.ColumnCount - 1 : r.Column + r.ColumnCount - 1)).ToArray();
            if (ranges.Length == 0)
                ranges = new[] { new Reference(sheet.ActiveRowIndex, sheet.ActiveColumnIndex) };
            sheet.Validations.Clear(ranges);
            sheet.Validations.Add(ranges, (DataValidationType)type.SelectedItem, (DataValidationErrorStyle)alertStyle.SelectedItem,
                (DataValidationOperator)comparison.SelectedItem, formula1.Text, formula2.Text.Length == 0 ? null : formula2.Text);
            return true;
        }
    }
}
