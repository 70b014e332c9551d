/*
 * A design-time panel that edits the spin settings of one NumberSpin object: increment value, spin
 * mode, increment step, allow-spin, wrap and spin-on-keys. Assigning EditSpin copies the object's
 * values into the controls while ValueIsChangeByUser is false, so the controls' change handlers
 * neither write back nor raise events. After that, each user edit writes straight into the
 * assigned NumberSpin and raises the matching Edit...Changed event. The two numeric fields report
 * a failed conversion or assignment through the ErrorProvider. When focus leaves such a field, it
 * falls back to its RestoredValue.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class NumberSpinEditor : System.Windows.Forms.UserControl
    {
        #region [フィールド]
        System.Windows.Forms.GroupBox grpSpin;
        private System.Windows.Forms.Label lblIncrementValue;
        private System.Windows.Forms.CheckBox ckbAllowSpin;
        private System.Windows.Forms.Label lblIncrement;
        private System.Windows.Forms.ComboBox cmbSpinMode;
        private System.Windows.Forms.Label lblSpinMode;
        private System.Windows.Forms.CheckBox ckbSpinOnKeys;
        private System.Windows.Forms.CheckBox ckbWrap;
        private System.Windows.Forms.ErrorProvider errorProvider;
        /// <summary>
        /// Accepts up to 9 integer digits and 27 decimal digits, and holds the value written to
        /// NumberSpin.IncrementValue.
        /// </summary>
        private NumberEditor numIncrementValue;
        /// <summary>
        /// Integer-only, with 0 decimal digits and at most 5 integer digits, so its value always
        /// fits the Convert.ToInt32 call in numIncrement_ValueChanged.
        /// </summary>
        private NumberEditor numIncrement;

        /// <summary>
        /// The NumberSpin being edited; every handler writes into it directly rather than into a
        /// copy.
        /// </summary>
        private GrapeCity.Win.Spread.InputMan.CellType.NumberSpin _editNumerSpin;
        
        private System.ComponentModel.IContainer components;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton1;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton2;
        private TableLayoutPanel tableLayoutPanel1;
        #endregion
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.grpSpin = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblSpinMode = new System.Windows.Forms.Label();
            this.ckbSpinOnKeys = new System.Windows.Forms.CheckBox();
            this.ckbWrap = new System.Windows.Forms.CheckBox();
            this.numIncrement = new GrapeCity.Win.Spread.InputMan.CellType.Design.NumberEditor();
            this.spinButton1 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
            this.cmbSpinMode = new System.Windows.Forms.ComboBox();
            this.numIncrementValue = new GrapeCity.Win.Spread.InputMan.CellType.Design.NumberEditor();
            this.spinButton2 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
            this.lblIncrementValue = new System.Windows.Forms.Label();
            this.lblIncrement = new System.Windows.Forms.Label();
            this.ckbAllowSpin = new System.Windows.Forms.CheckBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.grpSpin.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numIncrement)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIncrementValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // grpSpin
            // 
            this.grpSpin.Controls.Add(this.tableLayoutPanel1);
            this.grpSpin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpSpin.Location = new System.Drawing.Point(0, 0);
            this.grpSpin.Name = "grpSpin";
            this.grpSpin.Padding = new System.Windows.Forms.Padding(10, 10, 7, 10);
            this.grpSpin.Size = new System.Drawing.Size(223, 265);
            this.grpSpin.TabIndex = 0;
            this.grpSpin.TabStop = false;
            this.grpSpin.Text = "Spin";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblSpinMode, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ckbSpinOnKeys, 0, 8);
            this.tableLayoutPanel1.Controls.Add(this.ckbWrap, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.numIncrement, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.cmbSpinMode, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.numIncrementValue, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblIncrementValue, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblIncrement, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.ckbAllowSpin, 0, 6);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 23);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 9;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(206, 232);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // lblSpinMode
            // 
            this.lblSpinMode.AutoSize = true;
            this.lblSpinMode.Location = new System.Drawing.Point(0, 0);
            this.lblSpinMode.Margin = new System.Windows.Forms.Padding(0);
            this.lblSpinMode.Name = "lblSpinMode";
            this.lblSpinMode.Size = new System.Drawing.Size(58, 13);
            this.lblSpinMode.TabIndex = 2;
            this.lblSpinMode.Text = "SpinMode:";
            // 
            // ckbSpinOnKeys
            // 
            this.ckbSpinOnKeys.AutoSize = true;
            this.ckbSpinOnKeys.Location = new System.Drawing.Point(3, 182);
            this.ckbSpinOnKeys.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.ckbSpinOnKeys.Name = "ckbSpinOnKeys";
            this.ckbSpinOnKeys.Size = new System.Drawing.Size(84, 17);
            this.ckbSpinOnKeys.TabIndex = 5;
            this.ckbSpinOnKeys.Text = "SpinOnKeys";
            this.ckbSpinOnKeys.UseVisualStyleBackColor = true;
            this.ckbSpinOnKeys.CheckedChanged += new System.EventHandler(this.ckbSpinOnKeys_CheckedChanged);
            // 
            // ckbWrap
            // 
            this.ckbWrap.AutoSize = true;
            this.ckbWrap.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbWrap.Location = new System.Drawing.Point(3, 157);
            this.ckbWrap.Name = "ckbWrap";
            this.ckbWrap.Size = new System.Drawing.Size(200, 19);
            this.ckbWrap.TabIndex = 4;
            this.ckbWrap.Text = "Wrap";
            this.ckbWrap.UseVisualStyleBackColor = true;
            this.ckbWrap.CheckedChanged += new System.EventHandler(this.ckbWrap_CheckedChanged);
            // 
            // numIncrement
            // 
            this.numIncrement.Dock = System.Windows.Forms.DockStyle.Top;
            this.numIncrement.DropDown.AllowDrop = false;
            this.numIncrement.Fields.DecimalPart.MaxDigits = 0;
            this.numIncrement.Fields.IntegerPart.MaxDigits = 5;
            this.numIncrement.Fields.IntegerPart.MinDigits = 1;
            this.numIncrement.Location = new System.Drawing.Point(3, 104);
            this.numIncrement.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
            this.numIncrement.Name = "numIncrement";
            this.numIncrement.PopUpCalculator.AllowPopUp = false;
            this.numIncrement.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton1});
            this.numIncrement.Size = new System.Drawing.Size(187, 20);
            this.numIncrement.TabIndex = 2;
            this.numIncrement.Leave += new System.EventHandler(this.numIncrement_Leave);
            this.numIncrement.ValueChanged += new System.EventHandler(this.numIncrement_ValueChanged);
            // 
            // cmbSpinMode
            // 
            this.cmbSpinMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbSpinMode.FormattingEnabled = true;
            this.cmbSpinMode.Location = new System.Drawing.Point(3, 18);
            this.cmbSpinMode.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
            this.cmbSpinMode.Name = "cmbSpinMode";
            this.cmbSpinMode.Size = new System.Drawing.Size(187, 21);
            this.cmbSpinMode.TabIndex = 0;
            this.cmbSpinMode.SelectedIndexChanged += new System.EventHandler(this.cmbSpinMode_SelectedIndexChanged);
            // 
            // numIncrementValue
            // 
            this.numIncrementValue.Dock = System.Windows.Forms.DockStyle.Top;
            this.numIncrementValue.DropDown.AllowDrop = false;
            this.numIncrementValue.Fields.DecimalPart.MaxDigits = 27;
            this.numIncrementValue.Fields.IntegerPart.MaxDigits = 9;
            this.numIncrementValue.Fields.IntegerPart.MinDigits = 1;
            this.numIncrementValue.Location = new System.Drawing.Point(3, 61);
            this.numIncrementValue.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
            this.numIncrementValue.Name = "numIncrementValue";
            this.numIncrementValue.PopUpCalculator.AllowPopUp = false;
            this.numIncrementValue.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton2});
            this.numIncrementValue.Size = new System.Drawing.Size(187, 20);
            this.numIncrementValue.TabIndex = 1;
            this.numIncrementValue.Leave += new System.EventHandler(this.numIncrementValue_Leave);
            this.numIncrementValue.ValueChanged += new System.EventHandler(this.numIncrementValue_ValueChanged);
            // 
            // lblIncrementValue
            // 
            this.lblIncrementValue.AutoSize = true;
            this.lblIncrementValue.Location = new System.Drawing.Point(0, 43);
            this.lblIncrementValue.Margin = new System.Windows.Forms.Padding(0);
            this.lblIncrementValue.Name = "lblIncrementValue";
            this.lblIncrementValue.Size = new System.Drawing.Size(84, 13);
            this.lblIncrementValue.TabIndex = 0;
            this.lblIncrementValue.Text = "IncrementValue:";
            // 
            // lblIncrement
            // 
            this.lblIncrement.AutoSize = true;
            this.lblIncrement.Location = new System.Drawing.Point(0, 86);
            this.lblIncrement.Margin = new System.Windows.Forms.Padding(0);
            this.lblIncrement.Name = "lblIncrement";
            this.lblIncrement.Size = new System.Drawing.Size(57, 13);
            this.lblIncrement.TabIndex = 4;
            this.lblIncrement.Text = "Increment:";
            // 
            // ckbAllowSpin
            // 
            this.ckbAllowSpin.AutoSize = true;
            this.ckbAllowSpin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckbAllowSpin.Location = new System.Drawing.Point(3, 132);
            this.ckbAllowSpin.Name = "ckbAllowSpin";
            this.ckbAllowSpin.Size = new System.Drawing.Size(200, 19);
            this.ckbAllowSpin.TabIndex = 3;
            this.ckbAllowSpin.Text = "AllowSpin";
            this.ckbAllowSpin.UseVisualStyleBackColor = true;
            this.ckbAllowSpin.CheckedChanged += new System.EventHandler(this.ckbAllowSpin_CheckedChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // NumberSpinEditor
            // 
            this.Controls.Add(this.grpSpin);
            this.Name = "NumberSpinEditor";
            this.Size = new System.Drawing.Size(223, 265);
            this.grpSpin.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numIncrement)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIncrementValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        public event System.EventHandler EditIncrementValueChanged;

        public event System.EventHandler EditSpinModeChanged;

        public event System.EventHandler EditIncrementChanged;

        public event System.EventHandler EditAllowSpinChanged;

        public event System.EventHandler EditWrapChanged;

        public event System.EventHandler EditSpinOnKeysChanged;

        /// <summary>
        /// Starts false and first becomes true at the end of the EditSpin setter, so change
        /// handlers do nothing before an object is assigned. While it is false, the handlers return
        /// early and every OnEdit... method raises nothing.
        /// </summary>
        bool ValueIsChangeByUser = false;

        public NumberSpinEditor()
        {
            this.InitializeComponent();

            // Each caption comes from SR.GetString. A null result keeps the text set in
            // InitializeComponent and colors the control red instead.
            string aString = SR.GetString("NumberSpinEditor.grpSpin");
            if (aString == null)
                this.grpSpin.ForeColor = System.Drawing.Color.Red;
            else
                this.grpSpin.Text = aString;

            aString = SR.GetString("NumberSpinEditor.ckbWrap");
            if (aString == null)
                this.ckbWrap.ForeColor = System.Drawing.Color.Red;
            else
                this.ckbWrap.Text = aString;

            aString = SR.GetString("NumberSpinEditor.ckbSpinOnKeys");
            if (aString == null)
                this.ckbSpinOnKeys.ForeColor = System.Drawing.Color.Red;
            else
                this.ckbSpinOnKeys.Text = aString;


            aString = SR.GetString("NumberSpinEditor.ckbAllowSpin");
            if (aString == null)
                this.ckbAllowSpin.ForeColor = System.Drawing.Color.Red;
            else
                this.ckbAllowSpin.Text = aString;
            aString = SR.GetString("NumberSpinEditor.lblIncrement");
            if (aString == null)
                this.lblIncrement.ForeColor = System.Drawing.Color.Red;
            else
                this.lblIncrement.Text = aString;

            aString = SR.GetString("NumberSpinEditor.lblSpinMode");
            if (aString == null)
                this.lblSpinMode.ForeColor = System.Drawing.Color.Red;
            else
                this.lblSpinMode.Text = aString;


            aString = SR.GetString("NumberSpinEditor.lblIncrementValue");
            if (aString == null)
                this.lblIncrementValue.ForeColor = System.Drawing.Color.Red;
            else
                this.lblIncrementValue.Text = aString;
            // Set the item list
            this.cmbSpinMode.Items.Clear();
            // DropDownList allows only listed items, which are the enum names, so the Enum.Parse
            // in cmbSpinMode_SelectedIndexChanged gets a valid name.
            this.cmbSpinMode.DropDownStyle = ComboBoxStyle.DropDownList;
            if (typeof(GrapeCity.Win.Spread.InputMan.CellType.NumberSpinMode).IsEnum)
            {
                this.cmbSpinMode.Items.AddRange(Enum.GetNames(typeof(GrapeCity.Win.Spread.InputMan.CellType.NumberSpinMode)));
            }

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        internal NumberSpin EditSpin
        {
            get { return _editNumerSpin; }
            set
            {
                // Reassigning the same instance returns without refreshing the controls from it.
                if (_editNumerSpin != value)
                {
                    _editNumerSpin = value;
                    // The flag is cleared before the controls are filled, so their ValueChanged
                    // and CheckedChanged handlers skip the write-back and events. Setting
                    // SelectedItem still runs cmbSpinMode_SelectedIndexChanged, which writes
                    // SpinMode and sets the enabled states but raises no event.
                    ValueIsChangeByUser = false;
                    this.numIncrementValue.Value = value.IncrementValue;
                    this.cmbSpinMode.SelectedItem = System.Enum.GetName(typeof(GrapeCity.Win.Spread.InputMan.CellType.NumberSpinMode), value.SpinMode);
                    this.numIncrement.Value = value.Increment;
                    this.ckbAllowSpin.Checked = value.AllowSpin;
                    this.ckbSpinOnKeys.Checked = value.SpinOnKeys;
                    this.ckbWrap.Checked = value.Wrap;
                    // From here on, control changes are treated as user edits.
                    ValueIsChangeByUser = true;
                }
            }
        }

        private void numIncrementValue_Leave(object sender, System.EventArgs e)
        {
            // A non-empty error means the last ValueChanged failed to apply. Assigning
            // RestoredValue raises ValueChanged again, which clears the error and writes that
            // value into EditSpin.
            if (this.errorProvider.GetError(this.numIncrementValue) != string.Empty)
            {
                this.numIncrementValue.Value = this.numIncrementValue.RestoredValue;
                this.errorProvider.SetError(this.numIncrementValue, string.Empty);
            }
        }

        private void numIncrement_Leave(object sender, System.EventArgs e)
        {
            // Same rollback as numIncrementValue_Leave, for the integer step field.
            if (this.errorProvider.GetError(this.numIncrement) != string.Empty)
            {
                this.numIncrement.Value = this.numIncrement.RestoredValue;
                this.errorProvider.SetError(this.numIncrement, string.Empty);
            }
        }

        private void numIncrementValue_ValueChanged(object sender, System.EventArgs e)
        {
            if (ValueIsChangeByUser == false)
                return;

            try
            {
                this.errorProvider.SetError(this.numIncrementValue, string.Empty);
                // Any exception from the conversion or from the NumberSpin setter is shown on the
                // field instead of propagating, and the event is then skipped.
                this.EditSpin.IncrementValue = Convert.ToDecimal(this.numIncrementValue.Value);
                this.OnEditIncrementValueChanged(EventArgs.Empty);
            }
            catch (Exception ex)
            {
                this.errorProvider.SetError(this.numIncrementValue, ex.Message);
            }
        }

        private void cmbSpinMode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // This runs without the ValueIsChangeByUser guard, so SpinMode is written back even
            // while EditSpin is being loaded. SelectedItem is non-null then, because the setter
            // has just selected a name.
            this.EditSpin.SpinMode = (NumberSpinMode)Enum.Parse(
                typeof(NumberSpinMode), this.cmbSpinMode.SelectedItem.ToString());
            // Only the field that matches the mode stays enabled. Increment enables numIncrement,
            // and IncrementValue enables numIncrementValue. Any other mode falls to the else
            // branch, which has the same layout as Increment.
            if (this.EditSpin.SpinMode == NumberSpinMode.Increment)
            {
                this.numIncrement.Enabled = true;
                this.numIncrementValue.Enabled = false;
            }
            else if (this.EditSpin.SpinMode == NumberSpinMode.IncrementValue)
            {
                this.numIncrement.Enabled = false;
                this.numIncrementValue.Enabled = true;
            }
            else
            {
                this.numIncrement.Enabled = true;
                this.numIncrementValue.Enabled = false;

            }
            // The mode is applied regardless, but the event fires only for user selections.
            if(ValueIsChangeByUser==true)
                    this.OnEditSpinModeChanged(EventArgs.Empty);
        }

        private void numIncrement_ValueChanged(object sender, System.EventArgs e)
        {
            if (ValueIsChangeByUser == false)
                return;

            try
            {
                this.errorProvider.SetError(this.numIncrement, string.Empty);
                // For example, an entry of 12 becomes Increment 12. A value the NumberSpin setter
                // rejects leaves its message on numIncrement until Leave rolls it back.
                this.EditSpin.Increment = Convert.ToInt32(this.numIncrement.Value);
                this.OnEditIncrementChanged(EventArgs.Empty);
            }
            catch (Exception ex)
            {
                this.errorProvider.SetError(this.numIncrement, ex.Message);
            }
        }

        private void ckbAllowSpin_CheckedChanged(object sender, System.EventArgs e)
        {
            if (ValueIsChangeByUser == false)
                return;

            // The checkbox state goes straight to the object; there is no validation and no
            // ErrorProvider use.
            this.EditSpin.AllowSpin = this.ckbAllowSpin.Checked;
            this.OnEditAllowSpinChanged(EventArgs.Empty);
        }

        private void ckbSpinOnKeys_CheckedChanged(object sender, System.EventArgs e)
        {
            if (ValueIsChangeByUser == false)
                return;

            this.EditSpin.SpinOnKeys = this.ckbSpinOnKeys.Checked;
            this.OnEditSpinOnKeysChanged(EventArgs.Empty);
        }

        private void ckbWrap_CheckedChanged(object sender, System.EventArgs e)
        {
            if (ValueIsChangeByUser == false)
                return;

            this.EditSpin.Wrap = this.ckbWrap.Checked;
            this.OnEditWrapChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Each raiser checks the flag again, so no event escapes while EditSpin is loading, even
        /// if a raiser is called from an unguarded path.
        /// </summary>
        private void OnEditIncrementValueChanged(System.EventArgs e)
        {
            if (ValueIsChangeByUser == false)
                return;

            if (this.EditIncrementValueChanged != null)
                this.EditIncrementValueChanged(this, e);
        }

        private void OnEditSpinModeChanged(System.EventArgs e)
        {
            if (ValueIsChangeByUser == false)
                return;

            // The null check skips raising when no handler is attached.
            if (this.EditSpinModeChanged != null)
                this.EditSpinModeChanged(this, e);
        }

        private void OnEditIncrementChanged(System.EventArgs e)
        {
            if (ValueIsChangeByUser == false)
                return;

            if (this.EditIncrementChanged != null)
                this.EditIncrementChanged(this, e);
        }

        private void OnEditAllowSpinChanged(System.EventArgs e)
        {
            if (ValueIsChangeByUser == false)
                return;

            if (this.EditAllowSpinChanged != null)
                this.EditAllowSpinChanged(this, e);
        }

        private void OnEditWrapChanged(System.EventArgs e)
        {
            if (ValueIsChangeByUser == false)
                return;

            if (this.EditWrapChanged != null)
                this.EditWrapChanged(this, e);
        }

        private void OnEditSpinOnKeysChanged(System.EventArgs e)
        {
            // This is the same guard-then-raise pattern as the other raisers, for SpinOnKeys.
            if (ValueIsChangeByUser == false)
                return;

            if (this.EditSpinOnKeysChanged != null)
                this.EditSpinOnKeysChanged(this, e);
        }
    }
}
