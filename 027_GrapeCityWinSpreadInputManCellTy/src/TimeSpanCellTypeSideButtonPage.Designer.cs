namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class TimeSpanCellTypeSideButtonPage
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private CollectionEditorControl<SideButtonBaseInfo> _timeSpanSideButtonCollectionEditor;

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this._timeSpanSideButtonCollectionEditor = new CollectionEditorControl<SideButtonBaseInfo>();
            this._timeSpanSideButtonCollectionEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // _timeSpanSideButtonCollectionEditor
            // 
            this._timeSpanSideButtonCollectionEditor.Location = new System.Drawing.Point(0, 0);
            this._timeSpanSideButtonCollectionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._timeSpanSideButtonCollectionEditor.FieldsCollectionChanged += new FieldsCollectionChangeHandler<SideButtonBaseInfo>(_timeSpanSideButtonCollectionEditor_FieldsCollectionChanged);
            this._timeSpanSideButtonCollectionEditor.FieldsChanged += new FieldsChangeHandler<SideButtonBaseInfo>(_timeSpanSideButtonCollectionEditor_FieldsChanged);
            this.Controls.Add(this._timeSpanSideButtonCollectionEditor);
            this.Name = "TimeSpanSideButtonPage";
            this._timeSpanSideButtonCollectionEditor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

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
