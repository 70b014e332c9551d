namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal partial class TimeSpanCellTypeFieldsPage
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this._timeSpanFieldsCollectionEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // _timeSpanFieldsCollectionEditor
            // 
            this._timeSpanFieldsCollectionEditor.Location = new System.Drawing.Point(0, 0);
            this._timeSpanFieldsCollectionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._timeSpanFieldsCollectionEditor.UpdateMenu += new GrapeCity.Win.Spread.InputMan.CellType.Design.UpdateMenuHandler(this._timeSpanFieldsCollectionEditor_UpdateMenu);
            this._timeSpanFieldsCollectionEditor.FieldsCollectionChanged += this._timeSpanFieldsCollectionEditor_FieldsCollectionChanged;
            this._timeSpanFieldsCollectionEditor.FieldsCollectionChanging += this._timeSpanFieldsCollectionEditor_FieldsCollectionChanging;
            // 
            // TimeSpanCellTypeFieldsPage
            // 
            this.Controls.Add(this._timeSpanFieldsCollectionEditor);
            this.Name = "TimeSpanFieldsPage";
            this._timeSpanFieldsCollectionEditor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
        CollectionEditorControl<CellType.Fields.TimeSpanFieldInfo> _timeSpanFieldsCollectionEditor = new CollectionEditorControl<CellType.Fields.TimeSpanFieldInfo>();
    }
}
