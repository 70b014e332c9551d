/*
 * Hosts a holiday editor user control in a dialog derived from EditorForm. The two public
 * properties pass values straight through to that user control, so the dialog stores no state of
 * its own.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    internal class HolidayEditorForm : EditorForm
    {
        private System.ComponentModel.IContainer components;
        private HolidayEditorUserControl holidayEditorUserControl1;
        public HolidayEditorForm()
        {
            InitializeComponent();
            // The title is looked up for the current UI culture and replaces the designer default.
            this.Text = Design.SR.GetString(System.Globalization.CultureInfo.CurrentUICulture, "HolidayEditorForm");
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HolidayStyleCollection HolidayStyles
        {
            get
            {
                // Reads and writes go to the user control, so a value read after the dialog closes
                // reflects the edits made in it.
                return holidayEditorUserControl1.HolidayStyles;
            }
            set
            {
                holidayEditorUserControl1.HolidayStyles = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string[] ActiveHolidayStyles
        {
            get
            {
                return holidayEditorUserControl1.ActiveHolidayStyles;
            }
            set
            {
                holidayEditorUserControl1.ActiveHolidayStyles = value;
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

        #region Component デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.holidayEditorUserControl1 = new GrapeCity.Win.Spread.InputMan.CellType.HolidayEditorUserControl();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(304, 328);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(416, 328);
            // 
            // holidayEditorUserControl1
            // 
            this.holidayEditorUserControl1.Location = new System.Drawing.Point(0, 0);
            this.holidayEditorUserControl1.Name = "holidayEditorUserControl1";
            this.holidayEditorUserControl1.Size = new System.Drawing.Size(515, 326);
            this.holidayEditorUserControl1.TabIndex = 6;
            // 
            // HolidayEditorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(513, 358);
            this.Controls.Add(this.holidayEditorUserControl1);
            this.Name = "HolidayEditorForm";
            this.Text = "HolidayEditorForm";
            this.Controls.SetChildIndex(this.okButton, 0);
            this.Controls.SetChildIndex(this.cancelButton, 0);
            this.Controls.SetChildIndex(this.holidayEditorUserControl1, 0);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
