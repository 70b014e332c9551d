namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class TextBoxCellTypeSideButtonPage
    {
        private System.ComponentModel.IContainer components;

        #region 行っているデザイナのサポートに必要なメソッドです。
        private void InitializeComponent()
        {
            this._textBoxSideButtonCollectionEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // _textBoxSideButtonCollectionEditor
            // 
            this._textBoxSideButtonCollectionEditor.Location = new System.Drawing.Point(0, 0);
            this._textBoxSideButtonCollectionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._textBoxSideButtonCollectionEditor.FieldsCollectionChanged +=
                new FieldsCollectionChangeHandler<CellType.SideButtonBaseInfo>(_numberSideButtonCollectionEditor_FieldsCollectionChanged);
            this._textBoxSideButtonCollectionEditor.FieldsChanged +=
                new FieldsChangeHandler<CellType.SideButtonBaseInfo>(_numberSideButtonCollectionEditor_FieldsChanged);

            // 
            // TextBoxCellTypeSideButtonPage
            // 
            this.Controls.Add(this._textBoxSideButtonCollectionEditor);
            this.Name = "CharMaskCollectionPage";
            this._textBoxSideButtonCollectionEditor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        private CollectionEditorControl<CellType.SideButtonBaseInfo> _textBoxSideButtonCollectionEditor = new CollectionEditorControl<CellType.SideButtonBaseInfo>();

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
