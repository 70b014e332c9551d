using System.Windows.Forms;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using Fc = GrapeCity.Spreadsheet.FormControls;
using SelectionMode = GrapeCity.Spreadsheet.Drawing.SelectionMode;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>Format Control over a form control (check box, option button, scroll bar, spinner, list box, drop-down, button, label, group box).</summary>
    public static partial class BuiltInDialogs
    {
        /// <summary>
        /// Shows the control page of the shape's form control; OK sets the edited settings through a FormatControlCommand
        /// (undoable). Shapes that hold no form control, or a control without settings, show nothing.
        /// </summary>
        public static void FormatControl(RalraNo spread, IShape shape)
        {
            Fc.Control control = ((Shape)shape as Fc.ControlShape)?.Control;
            if (control == null || !FormatControlCommand.IsSupportControlSetting(control))
                return;
            using (var form = new FormatControlForm(spread, shape, control))
                form.ShowDialog(spread.TopLevelControl);
        }
    }

    /// <summary>The control page: the settings of the control's kind, read from the control; OK sends the changed ones.</summary>
    internal sealed class FormatControlForm : DialogForm
    {
        private readonly RalraNo spread;
        private readonly IShape shape;
        private readonly Fc.IFormControl control;
        private ComboBox checkState, multiSelect;
        private NumericUpDown value, min, max, smallChange, largeChange, dropDownLines;
        private TextBox linkedCell, listFillRange;
        private CheckBox shading, lockedText;

        public FormatControlForm(RalraNo spread, IShape shape, Fc.Control control) : base("FormatControl")
        {
            this.spread = spread;
            this.shape = shape;
            this.control = control;
            switch (control)
            {
                case Fc.ICheckBox check:
                    checkState = AddField("CheckState", Choice(check.CheckState, Fc.CheckState.Unchecked, Fc.CheckState.Checked, Fc.CheckState.Indeterminate));
                    linkedCell = AddField("LinkedCell", new TextBox { Text = check.LinkedCell });
                    break;
                case Fc.IOptionButton option:
                    checkState = AddField("CheckState", Choice(option.Checked ? Fc.CheckState.Checked : Fc.CheckState.Unchecked, Fc.CheckState.Unchecked, Fc.CheckState.Checked));
                    linkedCell = AddField("LinkedCell", new TextBox { Text = option.LinkedCell });
                    break;
                case Fc.IScrollBar scrollBar:
                    AddRange(scrollBar.Value, scrollBar.Min, scrollBar.Max, scrollBar.SmallChange);
                    largeChange = AddField("LargeChange", Number(scrollBar.LargeChange));
                    linkedCell = AddField("LinkedCell", new TextBox { Text = scrollBar.LinkedCell });
                    break;
                case Fc.ISpinner spinner:
                    AddRange(spinner.Value, spinner.Min, spinner.Max, spinner.SmallChange);
                    linkedCell = AddField("LinkedCell", new TextBox { Text = spinner.LinkedCell });
                    break;
                case Fc.IListControl list:
                    listFillRange = AddField("ListFillRange", new TextBox { Text = list.ListFillRange });
                    linkedCell = AddField("LinkedCell", new TextBox { Text = list.LinkedCell });
                    if (list is Fc.IListBox listBox)
                        multiSelect = AddField("MultiSelect", Choice(listBox.MultiSelect, SelectionMode.None, SelectionMode.Simple, SelectionMode.Extended));
                    if (list is Fc.IDropDown dropDown)
                        dropDownLines = AddField("DropDownLines", Number(dropDown.DropDownLines));
                    break;
                default:
                    lockedText = AddField("LockedText", new CheckBox { Checked = control.LockedText });
                    return;
            }
            shading = AddField("Display3DShading", new CheckBox { Checked = this.control.Display3DShading });
        }

        private void AddRange(int current, int minimum, int maximum, int step)
        {
            value = AddField("Value", Number(current));
            min = AddField("Min", Number(minimum));
            max = AddField("Max", Number(maximum));
            smallChange = AddField("SmallChange", Number(step));
        }

        private static NumericUpDown Number(int number) =>
            new NumericUpDown { Minimum = 0, Maximum = 30000, Value = System.Math.Min(30000, System.Math.Max(0, number)) };

        private static ComboBox Choice(object selected, params object[] items)
        {
            var box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            box.Items.AddRange(items);
            box.SelectedItem = selected;
            return box;
        }

        private static int? Read(NumericUpDown box) => box == null ? (int?)null : (int)box.Value;

        protected override bool Apply()
        {
            var command = new FormatControlCommand(shape, shape)
            {
                CheckState = (Fc.CheckState?)checkState?.SelectedItem,
                LinkedCell = linkedCell?.Text,
                Value = Read(value),
                Min = Read(min),
                Max = Read(max),
                SmallChange = Read(smallChange),
                LargeChange = Read(largeChange),
                ListFillRange = listFillRange?.Text,
                MultiSelect = (SelectionMode?)multiSelect?.SelectedItem,
                DropDownLines = Read(dropDownLines),
                Display3DShading = shading?.Checked,
                LockedText = lockedText?.Checked,
            };
            return spread.UndoManager.Execute(command).Success;
        }
    }
}
