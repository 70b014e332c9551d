using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// <see cref="GcTextBoxCellType"/>のデザイナクラスです。
    /// <para>DropDown を設定するページを提供します (ComboBoxCellTypeDropDownPage と同じ形、DropDownEditor で)。</para>
    /// </summary>
    internal class TextBoxCellTypeDropDownPage : CellTypePropertyPageBase
    {
        private System.ComponentModel.IContainer components = null;
        private DropDownEditor dropDownEditor;

        public TextBoxCellTypeDropDownPage()
        {
            InitializeComponent();
            this.Dock = DockStyle.Fill;
        }

        private void InitializeComponent()
        {
            this.dropDownEditor = new DropDownEditor();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            this.dropDownEditor.Location = new System.Drawing.Point(0, 0);
            this.dropDownEditor.Name = "dropDownEditor";
            this.dropDownEditor.Size = new System.Drawing.Size(322, 307);
            this.dropDownEditor.TabIndex = 1;
            this.Controls.Add(this.dropDownEditor);
            this.Name = "TextBoxCellTypeDropDownPage";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初期化する
        /// </summary>
        protected override void LoadComponent()
        {
            base.LoadComponent();
            GcTextBoxCellType cell = this.EditComponent as GcTextBoxCellType;
            if (cell != null)
            {
                // The editor writes straight into the cell's own DropDown object.
                this.dropDownEditor.EditDropDown = cell.DropDown;
            }
        }
    }
}
