using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// <see cref="GcCharMaskCellType"/>のDesignクラス
    /// <para>CharBoxes を設定するページを提供します (ComboBoxCellTypeColumnsPage と同じ形)。</para>
    /// </summary>
    internal class CharMaskCellTypeCharBoxesPage : CellTypePropertyPageBase
    {
        private System.ComponentModel.IContainer components = null;
        private CollectionEditorControl<CharBoxInfo> _charBoxesCollectionEditor = new CollectionEditorControl<CharBoxInfo>();

        public CharMaskCellTypeCharBoxesPage()
        {
            InitializeComponent();
            this.Dock = DockStyle.Fill;
        }

        private void InitializeComponent()
        {
            this._charBoxesCollectionEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            this._charBoxesCollectionEditor.Location = new System.Drawing.Point(0, 0);
            this._charBoxesCollectionEditor.Dock = DockStyle.Fill;
            this._charBoxesCollectionEditor.FieldsCollectionChanged += new FieldsCollectionChangeHandler<CharBoxInfo>(this._charBoxesCollectionEditor_FieldsCollectionChanged);
            this._charBoxesCollectionEditor.FieldsChanged += new FieldsChangeHandler<CharBoxInfo>(this._charBoxesCollectionEditor_FieldsChanged);
            this.Controls.Add(this._charBoxesCollectionEditor);
            this.Name = "CharMaskCellTypeCharBoxesPage";
            this._charBoxesCollectionEditor.ResumeLayout(false);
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

        #region メソッド

        /// <summary>
        /// 初期化する
        /// </summary>
        protected override void LoadComponent()
        {
            base.LoadComponent();
            GcCharMaskCellType cell = this.EditComponent as GcCharMaskCellType;
            if (cell != null)
            {
                CharBoxInfo[] infs = new CharBoxInfo[cell.CharBoxes.Count];
                cell.CharBoxes.CopyTo(infs, 0);
                this._charBoxesCollectionEditor.SetUpContent(infs);
            }
        }

        private void _charBoxesCollectionEditor_FieldsChanged(object sender, FieldsChangeEventArgs<CharBoxInfo> e)
        {
            SetCharBoxes(e.Fields);
        }

        private void _charBoxesCollectionEditor_FieldsCollectionChanged(object sender, FieldsCollectionChangeEventArgs<CharBoxInfo> e)
        {
            SetCharBoxes(e.Fields);
        }

        // The cell's boxes are replaced by the editor's, as the columns page does with ListColumns.
        private void SetCharBoxes(CharBoxInfo[] fields)
        {
            GcCharMaskCellType cell = this.EditComponent as GcCharMaskCellType;
            if (cell != null)
            {
                cell.CharBoxes.Clear();
                cell.CharBoxes.AddRange(fields);
            }
        }

        #endregion
    }
}
