/*
 * Modal dialog that asks how many columns to use; GetColumnsCount shows it through the designer's
 * UI service and returns the chosen number, or 0 when the dialog is not confirmed with OK. The
 * spin box minimum is 1, so 0 can only mean cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class MultipleColumnsDialog : Form
    {
        private readonly System.Windows.Forms.Design.IUIService _uiService;

        internal MultipleColumnsDialog(IServiceProvider serviceProvider)
        {
            _uiService = serviceProvider.GetService(typeof(System.Windows.Forms.Design.IUIService)) as System.Windows.Forms.Design.IUIService;

            InitializeComponent();
        }

        public int GetColumnsCount()
        {
            if (_uiService.ShowDialog(this) != DialogResult.OK)
                return 0;

            // The spin box holds a decimal; the cast is exact because only whole values from 1
            // upward are set here.
            return (int)_columnsUpDown.Value;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // KeyPreview is on, so Escape reaches this method; the key is still passed to the base
            // handling after Close.
            if (keyData == Keys.Escape)
                Close();

            return base.ProcessDialogKey(keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private IContainer components = null;

        private Button _okButton;
        private Button _cancelButton;
        private NumericUpDown _columnsUpDown;
        private Label _label1;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultipleColumnsDialog));
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._columnsUpDown = new System.Windows.Forms.NumericUpDown();
            this._label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._columnsUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            this._okButton.AccessibleDescription = null;
            this._okButton.AccessibleName = null;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.BackgroundImage = null;
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Font = null;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            this._cancelButton.AccessibleDescription = null;
            this._cancelButton.AccessibleName = null;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.BackgroundImage = null;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Font = null;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _columnsUpDown
            // 
            this._columnsUpDown.AccessibleDescription = null;
            this._columnsUpDown.AccessibleName = null;
            resources.ApplyResources(this._columnsUpDown, "_columnsUpDown");
            this._columnsUpDown.Font = null;
            this._columnsUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._columnsUpDown.Name = "_columnsUpDown";
            this._columnsUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _label1
            // 
            this._label1.AccessibleDescription = null;
            this._label1.AccessibleName = null;
            resources.ApplyResources(this._label1, "_label1");
            this._label1.Font = null;
            this._label1.Name = "_label1";
            // 
            // MultipleColumnsDialog
            // 
            this.AcceptButton = this._okButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._label1);
            this.Controls.Add(this._columnsUpDown);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MultipleColumnsDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._columnsUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
