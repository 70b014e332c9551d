using System;
using System.Globalization;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// Design-time panel that edits one DateSpin (a date, time or time span cell type's Spin) in place, as
    /// NumberSpinEditor edits a NumberSpin: SpinMode, IncrementValue (a time span, used in Value mode), Increment
    /// (used in Field mode), AllowSpin, Wrap, SpinOnKeys. A value the spin refuses is marked and put back on leaving.
    /// </summary>
    internal class TimeSpinEditor : UserControl
    {
        private readonly TableLayoutPanel _layout = new TableLayoutPanel();
        private readonly ComboBox cmbSpinMode = new ComboBox();
        private readonly TextBox txtIncrementValue = new TextBox();
        private readonly NumericUpDown numIncrement = new NumericUpDown();
        private readonly CheckBox ckbAllowSpin = new CheckBox();
        private readonly CheckBox ckbWrap = new CheckBox();
        private readonly CheckBox ckbSpinOnKeys = new CheckBox();
        private readonly ErrorProvider errorProvider = new ErrorProvider();
        private DateSpin _editSpin;
        private bool _loading;

        public TimeSpinEditor()
        {
            GroupBox grpSpin = new GroupBox();
            grpSpin.Text = "Spin";
            grpSpin.Dock = DockStyle.Fill;
            grpSpin.Padding = new Padding(10, 10, 7, 10);
            _layout.Dock = DockStyle.Fill;
            _layout.ColumnCount = 1;
            grpSpin.Controls.Add(_layout);
            Controls.Add(grpSpin);

            cmbSpinMode.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbSpinMode.Items.AddRange(Enum.GetNames(typeof(DateSpinMode)));
            cmbSpinMode.SelectedIndexChanged += (s, e) =>
            {
                if (_editSpin == null || cmbSpinMode.SelectedItem == null)
                    return;
                _editSpin.SpinMode = (DateSpinMode)Enum.Parse(typeof(DateSpinMode), cmbSpinMode.SelectedItem.ToString());
                EnableSteps();
            };
            AddRow("SpinMode:", cmbSpinMode);
            txtIncrementValue.Validated += (s, e) => Write(txtIncrementValue, () => _editSpin.IncrementValue = TimeSpan.Parse(txtIncrementValue.Text, CultureInfo.CurrentCulture));
            txtIncrementValue.Leave += (s, e) => Restore(txtIncrementValue);
            AddRow("IncrementValue:", txtIncrementValue);
            numIncrement.Maximum = 99999;
            numIncrement.ValueChanged += (s, e) => Write(numIncrement, () => _editSpin.Increment = (int)numIncrement.Value);
            numIncrement.Leave += (s, e) => Restore(numIncrement);
            AddRow("Increment:", numIncrement);
            AddCheckBox(ckbAllowSpin, "AllowSpin", () => _editSpin.AllowSpin = ckbAllowSpin.Checked);
            AddCheckBox(ckbWrap, "Wrap", () => _editSpin.Wrap = ckbWrap.Checked);
            AddCheckBox(ckbSpinOnKeys, "SpinOnKeys", () => _editSpin.SpinOnKeys = ckbSpinOnKeys.Checked);
        }

        /// <summary>The spin edited: the cell type's own object, so edits apply to it directly.</summary>
        internal DateSpin EditSpin
        {
            get { return _editSpin; }
            set
            {
                if (_editSpin == value)
                    return;
                _editSpin = value;
                if (value == null)
                    return;
                _loading = true;
                cmbSpinMode.SelectedItem = value.SpinMode.ToString();
                txtIncrementValue.Text = value.IncrementValue.ToString();
                numIncrement.Value = value.Increment;
                ckbAllowSpin.Checked = value.AllowSpin;
                ckbWrap.Checked = value.Wrap;
                ckbSpinOnKeys.Checked = value.SpinOnKeys;
                _loading = false;
                EnableSteps();
            }
        }

        /// <summary>Value mode spins by IncrementValue, Field mode by Increment: only the one the mode uses is enabled.</summary>
        private void EnableSteps()
        {
            bool byValue = _editSpin.SpinMode == DateSpinMode.Value;
            txtIncrementValue.Enabled = byValue;
            numIncrement.Enabled = !byValue;
        }

        private void Write(Control control, Action write)
        {
            if (_loading || _editSpin == null)
                return;
            errorProvider.SetError(control, string.Empty);
            try
            {
                write();
            }
            catch (Exception ex)
            {
                errorProvider.SetError(control, ex.Message);
            }
        }

        /// <summary>A refused value (marked) is replaced by the spin's own on leaving.</summary>
        private void Restore(Control control)
        {
            if (_editSpin == null || errorProvider.GetError(control) == string.Empty)
                return;
            errorProvider.SetError(control, string.Empty);
            _loading = true;
            if (control == txtIncrementValue)
                txtIncrementValue.Text = _editSpin.IncrementValue.ToString();
            else
                numIncrement.Value = _editSpin.Increment;
            _loading = false;
        }

        private void AddRow(string label, Control control)
        {
            Label lbl = new Label();
            lbl.Text = label;
            lbl.AutoSize = true;
            lbl.Margin = new Padding(0, 3, 0, 0);
            _layout.Controls.Add(lbl);
            control.Dock = DockStyle.Top;
            _layout.Controls.Add(control);
        }

        private void AddCheckBox(CheckBox checkBox, string text, Action write)
        {
            checkBox.Text = text;
            checkBox.AutoSize = true;
            checkBox.CheckedChanged += (s, e) => Write(checkBox, write);
            _layout.Controls.Add(checkBox);
        }
    }
}
