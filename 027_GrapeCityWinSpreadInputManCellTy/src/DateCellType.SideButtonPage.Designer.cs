#nullable enable
#pragma warning disable CS8600, CS8618 // Adjust to C# version in .csproj

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    #region DateCellTypeSideButtonPage

    /// <summary>
    /// サイドボタンのプロパティエディタです。
    /// </summary>
    partial class DateCellTypeSideButtonPage
    {
        private System.ComponentModel.IContainer components;

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            ((System.Windows.Forms.Control)this._dateSideButtonCollectionEditor).SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            this.SuspendLayout();
            // 
            // _dateSideButtonCollectionEditor
            // 
            ((System.Windows.Forms.Control)this._dateSideButtonCollectionEditor).Location = new System.Drawing.Point(0, 0);
            ((System.Windows.Forms.Control)this._dateSideButtonCollectionEditor).Dock = System.Windows.Forms.DockStyle.Fill;
            this._dateSideButtonCollectionEditor.FieldsCollectionChanged += this._dateSideButtonCollectionEditor_FieldsCollectionChanged;
            this._dateSideButtonCollectionEditor.FieldsChanged += this._dateSideButtonCollectionEditor_FieldsChanged;
            // 
            // DateSideButtonPage
            // 
            this.Controls.Add(this._dateSideButtonCollectionEditor);
            this.Name = "DateSideButtonPage";
            ((System.Windows.Forms.Control)this._dateSideButtonCollectionEditor).ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
    #endregion
}
