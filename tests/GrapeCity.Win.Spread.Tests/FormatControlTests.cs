using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using Xunit;
using Fc = GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>
    /// Format Control (the ribbon's button for a selected form control): OK on a check box's page sets its state through
    /// the undoable command, and Undo takes it back.
    /// </summary>
    public class FormatControlTests
    {
        [Fact]
        public void CheckBoxPage_OkSetsStateUndoably()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var worksheet = (Worksheet)spread.AsWorkbook().ActiveSheet;
                spread.UndoManager.Execute(FormatControlCommand.AddFormControl(worksheet, 10, 10, 80, 20, FormControl.CheckBox));
                IShape shape = ((IWorksheet)worksheet).Shapes[0];
                var control = ((Fc.ControlShape)shape).Control;
                using (var form = new FormatControlForm(spread, shape, control))
                {
                    form.Show();
                    ((ComboBox)form.Controls.Find("CheckState", true)[0]).SelectedItem = Fc.CheckState.Checked;
                    ((Button)form.AcceptButton).PerformClick();
                }
                var check = (Fc.ICheckBox)control;
                Assert.Equal(Fc.CheckState.Checked, check.CheckState);
                spread.UndoManager.Undo();
                Assert.Equal(Fc.CheckState.Unchecked, check.CheckState);
            }
        }
    }
}
