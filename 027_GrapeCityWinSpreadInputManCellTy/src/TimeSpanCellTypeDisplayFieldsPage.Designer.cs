namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class TimeSpanCellTypeDisplayFieldsPage
    {
        private System.ComponentModel.IContainer components;

        #region 行っているデザイナのサポートに必要なメソッドです。
        private void InitializeComponent()
        {
            this._timeSpanDisplayFieldsCollectionEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // _timeSpanDisplayFieldsCollectionEditor
            // 
            this._timeSpanDisplayFieldsCollectionEditor.Location = new System.Drawing.Point(0, 0);
            this._timeSpanDisplayFieldsCollectionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._timeSpanDisplayFieldsCollectionEditor.UpdateMenu += 
                new UpdateMenuHandler(_timeSpanDisplayFieldsCollectionEditor_UpdateMenu);
            this._timeSpanDisplayFieldsCollectionEditor.FieldsCollectionChanged += 
                new FieldsCollectionChangeHandler<Fields.TimeSpanDisplayFieldInfo>(_timeSpanDisplayFieldsCollectionEditor_FieldsCollectionChanged);

            // 
            // TimeSpanDisplayFieldsPage
            // 
            this.Controls.Add(this._timeSpanDisplayFieldsCollectionEditor);
            this.Name = "TimeSpanDisplayFieldsPage";
            this._timeSpanDisplayFieldsCollectionEditor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        private CollectionEditorControl<Fields.TimeSpanDisplayFieldInfo> _timeSpanDisplayFieldsCollectionEditor =
            new CollectionEditorControl<Fields.TimeSpanDisplayFieldInfo>();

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
