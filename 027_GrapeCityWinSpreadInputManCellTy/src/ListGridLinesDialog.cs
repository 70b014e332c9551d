/*
 * A modal dialog that edits a ListGridLinesInfo through an embedded preview control. Start loads
 * the value into the preview, replacing null with a new ListGridLinesInfo, and a confirmed OK
 * copies the preview's value back into the dialog's Value.
 */
using System;
using System.Text;
using Framework = GrapeCity.Framework.Spread.InputMan;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class ListGridLinesDialog : FormUIDialog
    {
        #region Field
        private ListGridLinesPreviewControl _previewControl;
        #endregion

        #region Constractor
        /// <summary>
        /// The editor argument is not kept; the title comes from the localized resource after
        /// InitializeComponent sets the default.
        /// </summary>
        public ListGridLinesDialog(ListGridLinesEditor editor)
        {
            InitializeComponent();
            this.Text = SR.GetString("ListGridLineDialog.Text");
        }

        public ListGridLinesDialog()
            : this(null)
        {
        }
        #endregion

        #region Event Override
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // High tab indices place the OK and No buttons after the preview control, whose index
            // is 2.
            this.OkButton.TabIndex = 100;
            this.NoButton.TabIndex = 101;
        }

        private void InitializeComponent()
        {
            this._previewControl = new GrapeCity.Win.Spread.InputMan.CellType.Design.ListGridLinesPreviewControl();
            this.ShowInTaskbar = false;
            this.SuspendLayout();
            this._previewControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._previewControl.Location = new System.Drawing.Point(12, 12);
            this._previewControl.Name = "gradientEffectPreviewControl1";
            this._previewControl.Size = new System.Drawing.Size(498, 276);
            this._previewControl.TabIndex = 2;
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(518, 330);
            this.Controls.Add(this._previewControl);
            this.Name = "ListGridLineDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "ListGridLineDialog";
            this.Controls.SetChildIndex(this._previewControl, 0);
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _previewControl != null)
            {
                _previewControl.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Method Override
        // _previewControl.Value に null を代入できないのでデフォルト値をセットしています。
        public override void Start(System.ComponentModel.ITypeDescriptorContext context, System.Windows.Forms.Design.IWindowsFormsEditorService editorService, object value)
        {
            if (value == null)
            {
                // The replaced value is also what the base Start receives, so the dialog never
                // sees null.
                value = new ListGridLinesInfo();
            }
            _previewControl.Value = value;
            base.Start(context, editorService, value);
        }
        internal override void OnOkButtonClick()
        {
            // The base handler runs first and decides DialogResult, and Value is overwritten only
            // when that result is OK.
            base.OnOkButtonClick();
            if (DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                Value = _previewControl.Value;
            }
        }
        #endregion
    }
}
