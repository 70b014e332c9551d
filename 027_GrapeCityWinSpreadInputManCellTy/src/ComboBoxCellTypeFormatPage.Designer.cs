using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class ComboBoxCellTypeFormatPage
    {
        private System.ComponentModel.IContainer components = null;
        private FormatPropertyEditor formatEditor;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        private void InitializeComponent()
        {
            this.formatEditor = new FormatPropertyEditor();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // formatEditor
            // 
            this.formatEditor.CustomDefaultPrefix = null;
            this.formatEditor.CustomPrefix = null;
            this.formatEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.formatEditor.FormatName = null;
            this.formatEditor.FormatSettingName = "CharMaskFormatSetting";
            this.formatEditor.Location = new System.Drawing.Point(0, 0);
            this.formatEditor.Name = "formatEditor";
            this.formatEditor.SampleDefaultPrefix = "FormatEditor.";
            this.formatEditor.SamplePrefix = "CharMaskFormatEditor.";
            this.formatEditor.Size = new System.Drawing.Size(600, 400);
            this.formatEditor.TabIndex = 0;
            this.formatEditor.FormatChanged += new System.EventHandler(this.formatEditor1_FormatChanged);
            this.formatEditor.FormatEditorTextChanged += new System.EventHandler(this.formatEditor_FormatEditorTextChanged);
            this.formatEditor.AllowSpaceChanged += new System.EventHandler(this.formatEditor1_AllowSpaceChanged);
			//--------------------------------------------------------
			// ページを登録
			//--------------------------------------------------------
			this.Controls.Add(this.formatEditor);
            this.Name = "ComboBoxCellTypeFormatPage";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
