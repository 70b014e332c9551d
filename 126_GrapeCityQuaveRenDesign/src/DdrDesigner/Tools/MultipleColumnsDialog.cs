/*
 * Modal dialog that asks the user for a number of columns. A caller constructs it with a service
 * provider and then calls GetColumnsCount, which shows the dialog through the designer's UI
 * service and returns the chosen count.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class MultipleColumnsDialog : Form
    {
        private readonly IUIService _uiService;

        internal MultipleColumnsDialog(IServiceProvider serviceProvider)
        {
            _uiService = serviceProvider.GetService(typeof(IUIService)) as IUIService;
            InitializeComponent();
        }

        public int GetColumnsCount()
        {
            // Zero signals a cancel, because the up-down's minimum of 1 keeps any accepted value
            // at 1 or more; for example, OK with 3 returns 3, while Escape or Cancel returns 0.
            return _uiService.ShowDialog(this) != DialogResult.OK ? 0 : (int)_columnsUpDown.Value;
        }

        protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
        {
            // Closing on Escape ends the modal loop without an OK result, and the key is still
            // passed on to the base handling.
            if (keyData == Keys.Escape)
            {
                Close();
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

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
        }
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.NumericUpDown _columnsUpDown;
		private System.Windows.Forms.Label _label1;
	}
}
