using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class ComboBoxCellTypeColumnsPage
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary> 
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this._comboBoxColumnsCollectionEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();

            // --------------------------------------------------------
            // コントロール
            //--------------------------------------------------------
            this._comboBoxColumnsCollectionEditor.Location = new System.Drawing.Point(0, 0);
            this._comboBoxColumnsCollectionEditor.Dock = DockStyle.Fill;

            this._comboBoxColumnsCollectionEditor.FieldsCollectionChanged += new FieldsCollectionChangeHandler<ListColumnInfo>(this._numberSideButtonCollectionEditor_FieldsCollectionChanged);
            this._comboBoxColumnsCollectionEditor.FieldsChanged += new FieldsChangeHandler<ListColumnInfo>(this._numberSideButtonCollectionEditor_FieldsChanged);

            this.Controls.Add(this._comboBoxColumnsCollectionEditor);

            //--------------------------------------------------------
            // フォーム
            //--------------------------------------------------------
            this.Name = "ComboBoxCellTypeColumnsPage";
            this._comboBoxColumnsCollectionEditor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
  }
}
