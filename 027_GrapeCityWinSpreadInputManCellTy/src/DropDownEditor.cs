using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// Design-time panel that edits one drop-down's settings (DropDownInfo) in place, as NumberSpinEditor edits a spin:
    /// each control writes straight into EditDropDown and then raises the matching Edit...Changed event. Written
    /// from the spin/drop-down pages and the combo's drop-down page (ComboDropDownEditor) that host it.
    /// </summary>
    internal class DropDownEditor : UserControl
    {
        private readonly TableLayoutPanel _layout = new TableLayoutPanel();
        private readonly CheckBox ckbAllowDrop = new CheckBox();
        private readonly CheckBox ckbAutoDropDown = new CheckBox();
        private readonly CheckBox ckbAllowResize = new CheckBox();
        private readonly CheckBox ckbShowShadow = new CheckBox();
        private readonly ComboBox cmbDirection = new ComboBox();
        private readonly ComboBox cmbOpeningAnimation = new ComboBox();
        private readonly ComboBox cmbClosingAnimation = new ComboBox();
        private DropDownInfo _editDropDown;

        /// <summary>False while EditDropDown loads its values into the controls, so no change is written back or raised.</summary>
        protected bool ValueIsChangeByUser = true;

        public event EventHandler EditAllowDropChanged;
        public event EventHandler EditAutoDropDownChanged;
        public event EventHandler EditAllowResizeChanged;
        public event EventHandler EditShowShadowChanged;
        public event EventHandler EditDirectionChanged;
        public event EventHandler EditOpeningAnimationChanged;
        public event EventHandler EditClosingAnimationChanged;

        public DropDownEditor()
        {
            GroupBox grpDropDown = new GroupBox();
            grpDropDown.Text = "DropDown";
            grpDropDown.Dock = DockStyle.Fill;
            grpDropDown.Padding = new Padding(10, 10, 7, 10);
            _layout.Dock = DockStyle.Fill;
            _layout.ColumnCount = 1;
            _layout.AutoScroll = true;
            grpDropDown.Controls.Add(_layout);
            Controls.Add(grpDropDown);

            AddCheckBox(ckbAllowDrop, "AllowDrop", (s, e) => Edit(() => _editDropDown.AllowDrop = ckbAllowDrop.Checked, EditAllowDropChanged));
            AddCheckBox(ckbAutoDropDown, "AutoDropDown", (s, e) => Edit(() => _editDropDown.AutoDropDown = ckbAutoDropDown.Checked, EditAutoDropDownChanged));
            AddCheckBox(ckbAllowResize, "AllowResize", (s, e) => Edit(() => _editDropDown.AllowResize = ckbAllowResize.Checked, EditAllowResizeChanged));
            AddCheckBox(ckbShowShadow, "ShowShadow", (s, e) => Edit(() => _editDropDown.ShowShadow = ckbShowShadow.Checked, EditShowShadowChanged));
            AddComboBox(cmbDirection, "Direction:", typeof(DropDownDirection),
                (s, e) => Edit(() => _editDropDown.Direction = (DropDownDirection)Enum.Parse(typeof(DropDownDirection), cmbDirection.SelectedItem.ToString()), EditDirectionChanged));
            AddComboBox(cmbOpeningAnimation, "OpeningAnimation:", typeof(DropDownAnimation),
                (s, e) => Edit(() => _editDropDown.OpeningAnimation = (DropDownAnimation)Enum.Parse(typeof(DropDownAnimation), cmbOpeningAnimation.SelectedItem.ToString()), EditOpeningAnimationChanged));
            AddComboBox(cmbClosingAnimation, "ClosingAnimation:", typeof(DropDownAnimation),
                (s, e) => Edit(() => _editDropDown.ClosingAnimation = (DropDownAnimation)Enum.Parse(typeof(DropDownAnimation), cmbClosingAnimation.SelectedItem.ToString()), EditClosingAnimationChanged));
        }

        /// <summary>The drop-down settings edited: the cell type's own object, so edits apply to it directly.</summary>
        internal DropDownInfo EditDropDown
        {
            get { return _editDropDown; }
            set
            {
                if (_editDropDown == value)
                    return;
                _editDropDown = value;
                ValueIsChangeByUser = false;
                if (value != null)
                {
                    ckbAllowDrop.Checked = value.AllowDrop;
                    ckbAutoDropDown.Checked = value.AutoDropDown;
                    ckbAllowResize.Checked = value.AllowResize;
                    ckbShowShadow.Checked = value.ShowShadow;
                    cmbDirection.SelectedItem = value.Direction.ToString();
                    cmbOpeningAnimation.SelectedItem = value.OpeningAnimation.ToString();
                    cmbClosingAnimation.SelectedItem = value.ClosingAnimation.ToString();
                }
                LoadEditDropDown(value);
                ValueIsChangeByUser = true;
            }
        }

        /// <summary>Loads what a subclass edits beyond the common settings (called with events held back).</summary>
        protected virtual void LoadEditDropDown(DropDownInfo value)
        {
        }

        /// <summary>Adds a labelled control under the others.</summary>
        protected void AddRow(string label, Control control)
        {
            Label lbl = new Label();
            lbl.Text = label;
            lbl.AutoSize = true;
            lbl.Margin = new Padding(0, 3, 0, 0);
            _layout.Controls.Add(lbl);
            control.Dock = DockStyle.Top;
            _layout.Controls.Add(control);
        }

        /// <summary>Writes a control's value into EditDropDown and raises its event, unless the values are being loaded.</summary>
        protected void Edit(Action write, EventHandler changed)
        {
            if (!ValueIsChangeByUser || _editDropDown == null)
                return;
            write();
            changed?.Invoke(this, EventArgs.Empty);
        }

        private void AddCheckBox(CheckBox checkBox, string text, EventHandler checkedChanged)
        {
            checkBox.Text = text;
            checkBox.AutoSize = true;
            checkBox.CheckedChanged += checkedChanged;
            _layout.Controls.Add(checkBox);
        }

        private void AddComboBox(ComboBox comboBox, string label, Type enumType, EventHandler selectedIndexChanged)
        {
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.Items.AddRange(Enum.GetNames(enumType));
            comboBox.SelectedIndexChanged += selectedIndexChanged;
            AddRow(label, comboBox);
        }
    }
}
