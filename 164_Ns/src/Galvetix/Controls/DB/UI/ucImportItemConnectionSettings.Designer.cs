namespace Galvetix.Controls.DB.UI
{
    partial class ucImportItemConnectionSettings
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージリソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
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
            btnItemAdd = new ucButton();
            btnItemConnect = new ucButton();
            btnCancel = new ucButton();
            btnAdd = new ucButton();
            btnSubtract = new ucButton();
            lpnIButtonList = new System.Windows.Forms.TableLayoutPanel();
            pn = new System.Windows.Forms.Panel();
            lpnIButtonList.SuspendLayout();
            pn.SuspendLayout();
            SuspendLayout();
            // 
            // btnItemAdd
            // 
            btnItemAdd.BackColor = System.Drawing.SystemColors.Control;
            btnItemAdd.BtnBorder = true;
            btnItemAdd.Enabled = false;
            btnItemAdd.Title = "項目の追加";
            btnItemAdd.Location = new System.Drawing.Point(10, 118);
            btnItemAdd.Margin = new System.Windows.Forms.Padding(10, 4, 10, 4);
            btnItemAdd.Name = "btnItemAdd";
            btnItemAdd.Size = new System.Drawing.Size(150, 30);
            btnItemAdd.TabIndex = 4;
            btnItemAdd.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnItemAdd.Click += btnItemAdd_Click;
            // 
            // btnItemConnect
            // 
            btnItemConnect.BackColor = System.Drawing.SystemColors.Control;
            btnItemConnect.BtnBorder = true;
            btnItemConnect.Enabled = false;
            btnItemConnect.Title = "項目の連結";
            btnItemConnect.Location = new System.Drawing.Point(10, 80);
            btnItemConnect.Margin = new System.Windows.Forms.Padding(10, 4, 10, 4);
            btnItemConnect.Name = "btnItemConnect";
            btnItemConnect.Size = new System.Drawing.Size(150, 30);
            btnItemConnect.TabIndex = 3;
            btnItemConnect.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnItemConnect.Click += btnItemConnect_Click;
            // 
            // btnCancel
            // 
            btnCancel.BackColor = System.Drawing.SystemColors.Control;
            btnCancel.BtnBorder = true;
            btnCancel.Title = "キャンセル";
            btnCancel.Location = new System.Drawing.Point(10, 156);
            btnCancel.Margin = new System.Windows.Forms.Padding(10, 4, 10, 4);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(150, 30);
            btnCancel.TabIndex = 2;
            btnCancel.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnCancel.Click += btnCancel_Click;
            // 
            // btnAdd
            // 
            btnAdd.BackColor = System.Drawing.SystemColors.Control;
            btnAdd.BtnBorder = true;
            btnAdd.Enabled = false;
            btnAdd.Title = "加算";
            btnAdd.Location = new System.Drawing.Point(10, 4);
            btnAdd.Margin = new System.Windows.Forms.Padding(10, 4, 10, 4);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new System.Drawing.Size(150, 30);
            btnAdd.TabIndex = 1;
            btnAdd.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnAdd.Click += btnAdd_Click;
            // 
            // btnSubtract
            // 
            btnSubtract.BackColor = System.Drawing.SystemColors.Control;
            btnSubtract.BtnBorder = true;
            btnSubtract.Enabled = false;
            btnSubtract.Title = "減算";
            btnSubtract.Location = new System.Drawing.Point(10, 42);
            btnSubtract.Margin = new System.Windows.Forms.Padding(10, 4, 10, 4);
            btnSubtract.Name = "btnSubtract";
            btnSubtract.Size = new System.Drawing.Size(150, 30);
            btnSubtract.TabIndex = 0;
            btnSubtract.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Center;
            btnSubtract.Click += btnSubtract_Click;
            // 
            // lpnIButtonList
            // 
            lpnIButtonList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lpnIButtonList.ColumnCount = 1;
            lpnIButtonList.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            lpnIButtonList.Controls.Add(btnCancel, 0, 4);
            lpnIButtonList.Controls.Add(btnItemAdd, 0, 3);
            lpnIButtonList.Controls.Add(btnItemConnect, 0, 2);
            lpnIButtonList.Controls.Add(btnSubtract, 0, 1);
            lpnIButtonList.Controls.Add(btnAdd, 0, 0);
            lpnIButtonList.Location = new System.Drawing.Point(0, 4);
            lpnIButtonList.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            lpnIButtonList.Name = "lpnIButtonList";
            lpnIButtonList.RowCount = 5;
            lpnIButtonList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            lpnIButtonList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            lpnIButtonList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            lpnIButtonList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            lpnIButtonList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            lpnIButtonList.Size = new System.Drawing.Size(170, 190);
            lpnIButtonList.TabIndex = 5;
            // 
            // pn
            // 
            pn.Controls.Add(lpnIButtonList);
            pn.Location = new System.Drawing.Point(0, 0);
            pn.Margin = new System.Windows.Forms.Padding(0);
            pn.Name = "pn";
            pn.Size = new System.Drawing.Size(170, 198);
            pn.TabIndex = 6;
            // 
            // ucImportItemConnectionSettings
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(pn);
            Margin = new System.Windows.Forms.Padding(0);
            Name = "ucImportItemConnectionSettings";
            Size = new System.Drawing.Size(170, 198);
            lpnIButtonList.ResumeLayout(false);
            pn.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion

        private ucButton btnItemAdd;
        private ucButton btnItemConnect;
        private ucButton btnCancel;
        private ucButton btnAdd;
        private ucButton btnSubtract;
        private System.Windows.Forms.TableLayoutPanel lpnIButtonList;
        private System.Windows.Forms.Panel pn;
    }
}
