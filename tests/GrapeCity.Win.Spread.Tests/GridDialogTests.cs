using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>The grid's own dialogs the ribbon opens: Find and the collection editor.</summary>
    public class GridDialogTests
    {
        private static System.Collections.Generic.IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        [Fact]
        public void FindMovesToTheNextMatchAfterTheActiveCellAndWrapsRound()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.SetValue(0, 1, "apple");
                sheet.SetValue(2, 0, "Pineapple");
                sheet.SetActiveCell(0, 1);
                using (var form = new SearchForm(spread, "APPLE"))
                {
                    form.Show();
                    ((Button)form.AcceptButton).PerformClick();
                    Assert.Equal((2, 0), (sheet.ActiveRowIndex, sheet.ActiveColumnIndex));
                    ((Button)form.AcceptButton).PerformClick();
                    Assert.Equal((0, 1), (sheet.ActiveRowIndex, sheet.ActiveColumnIndex));
                }
            }
        }

        [Fact]
        public void FindWithNoMatchKeepsTheDialogOpenAndTheActiveCell()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.SetValue(1, 1, "pear");
                sheet.SetActiveCell(1, 1);
                using (var form = new SearchForm(spread, "plum"))
                {
                    form.Show();
                    ((Button)form.AcceptButton).PerformClick();
                    Assert.Equal(DialogResult.None, form.DialogResult);
                    Assert.Equal((1, 1), (sheet.ActiveRowIndex, sheet.ActiveColumnIndex));
                }
            }
        }

        [Fact]
        public void TheSheetsEditorListsEverySheetAndShowsTheChosenOne()
        {
            using (var spread = new RalraNo())
            {
                spread.Sheets.Count = 2;
                using (var form = new CollectionEditorForm(spread, CollectionEditorOptions.Sheets))
                {
                    var list = All(form).OfType<ListBox>().First();
                    var grid = All(form).OfType<PropertyGrid>().First();
                    Assert.Equal(2, list.Items.Count);
                    list.SelectedIndex = 1;
                    Assert.Same(spread.Sheets[1], grid.SelectedObject);
                }
            }
        }

        [Fact]
        public void DataValidationOkPutsTheRuleOnTheSelectedCellsOnly()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.AddSelection(1, 1, 2, 1);
                using (Form form = spread.ShowDataValidationForm(null, true, false))
                {
                    form.Show();
                    ((ComboBox)form.Controls.Find("Allow", true)[0]).SelectedItem = DataValidationType.WholeNumber;
                    ((TextBox)form.Controls.Find("Formula1", true)[0]).Text = "1";
                    ((TextBox)form.Controls.Find("Formula2", true)[0]).Text = "10";
                    ((Button)form.AcceptButton).PerformClick();
                }
                var rule = sheet.Validations.DumpConditions(2, 1, 2, 1).Select(c => c.Container).OfType<BuiltInDataValidation>().Single();
                Assert.Equal((DataValidationType.WholeNumber, DataValidationOperator.Between, "10"), (rule.Type, rule.Operator, rule.Formula2));
                Assert.Empty(sheet.Validations.DumpConditions(3, 1, 3, 1));
            }
        }

        [Fact]
        public void TheInputMapEditorMapsTheTypedKeyToTheChosenAction()
        {
            using (var spread = new RalraNo())
            using (var form = new InputMapEditorForm(spread))
            {
                form.Show();
                ((TextBox)form.Controls.Find("Key", true)[0]).Text = "Control+K";
                ((ComboBox)form.Controls.Find("Action", true)[0]).SelectedItem = SpreadActions.DeleteCells;
                ((Button)form.AcceptButton).PerformClick();
                InputMap map = spread.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.Normal);
                Assert.Equal(SpreadActions.DeleteCells, map.Get(new Keystroke(Keys.K, Keys.Control)));
            }
        }

        [Fact]
        public void TheInputMapEditorKeepsOpenOnTextThatNamesNoKey()
        {
            using (var spread = new RalraNo())
            using (var form = new InputMapEditorForm(spread))
            {
                form.Show();
                ((TextBox)form.Controls.Find("Key", true)[0]).Text = "NoSuchKey";
                ((Button)form.AcceptButton).PerformClick();
                Assert.Equal(DialogResult.None, form.DialogResult);
            }
        }

        [Fact]
        public void TheCellValidatorsDialogLeavesOutTheExcelDataValidation()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.Validations.Add(0, 0, 0, 0, DataValidationType.WholeNumber, DataValidationErrorStyle.Stop, DataValidationOperator.Between, "1", "10");
                using (Form form = spread.ShowCellValidatorsForm(null, true, false))
                    Assert.Empty(All(form).OfType<ListBox>().First().Items);
            }
        }
    }
}
