namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class TimeSpanCellTypeSpinPage
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TimeSpinEditor timeSpinEditor1;

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.timeSpinEditor1 = new TimeSpinEditor();
            this.SuspendLayout();
            // 
            // timeSpinEditor1
            // 
            this.timeSpinEditor1.Location = new System.Drawing.Point(4, 4);
            this.timeSpinEditor1.Name = "timeSpinEditor1";
            this.timeSpinEditor1.Size = new System.Drawing.Size(179, 229);
            this.timeSpinEditor1.TabIndex = 0;
            // 
            // TimeSpanCellTypeSpinPage
            // 
            this.Controls.Add(this.timeSpinEditor1);
            this.Name = "TimeSpanCellTypeSpinPage";
            this.Size = new System.Drawing.Size(195, 246);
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
