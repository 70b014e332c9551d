namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews.LayoutControls
{
    partial class PageHandlingControl
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox gbPageHandling;
        private System.Windows.Forms.Label lblPageOrder;
        private System.Windows.Forms.Label lblPagesPerSheet;
        private System.Windows.Forms.Label lblPageScaling;
        private System.Windows.Forms.CheckBox cbAutoRotate;
        private System.Windows.Forms.CheckBox cbPrintBorder;
        private System.Windows.Forms.Panel pAdvancedProperties;
        private System.Windows.Forms.ComboBox cbPageOrder;
        private System.Windows.Forms.ComboBox cbPagesPerSheet;
        private System.Windows.Forms.ComboBox cbPageScaling;

        /// <summary> 
        /// 使用されているリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageHandlingControl));
            this.gbPageHandling = new System.Windows.Forms.GroupBox();
            this.cbAutoRotate = new System.Windows.Forms.CheckBox();
            this.cbPrintBorder = new System.Windows.Forms.CheckBox();
            this.pAdvancedProperties = new System.Windows.Forms.Panel();
            this.cbPageOrder = new System.Windows.Forms.ComboBox();
            this.cbPagesPerSheet = new System.Windows.Forms.ComboBox();
            this.lblPageOrder = new System.Windows.Forms.Label();
            this.lblPagesPerSheet = new System.Windows.Forms.Label();
            this.cbPageScaling = new System.Windows.Forms.ComboBox();
            this.lblPageScaling = new System.Windows.Forms.Label();
            this.gbPageHandling.SuspendLayout();
            this.pAdvancedProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbPageHandling
            // 
            this.gbPageHandling.Controls.Add(this.cbAutoRotate);
            this.gbPageHandling.Controls.Add(this.cbPrintBorder);
            this.gbPageHandling.Controls.Add(this.pAdvancedProperties);
            this.gbPageHandling.Controls.Add(this.cbPageScaling);
            this.gbPageHandling.Controls.Add(this.lblPageScaling);
            resources.ApplyResources(this.gbPageHandling, "gbPageHandling");
            this.gbPageHandling.Name = "gbPageHandling";
            this.gbPageHandling.TabStop = false;
            // 
            // cbAutoRotate
            // 
            resources.ApplyResources(this.cbAutoRotate, "cbAutoRotate");
            this.cbAutoRotate.Name = "cbAutoRotate";
            this.cbAutoRotate.UseVisualStyleBackColor = true;
            // 
            // cbPrintBorder
            // 
            resources.ApplyResources(this.cbPrintBorder, "cbPrintBorder");
            this.cbPrintBorder.Name = "cbPrintBorder";
            this.cbPrintBorder.UseVisualStyleBackColor = true;
            // 
            // pAdvancedProperties
            // 
            this.pAdvancedProperties.Controls.Add(this.cbPageOrder);
            this.pAdvancedProperties.Controls.Add(this.cbPagesPerSheet);
            this.pAdvancedProperties.Controls.Add(this.lblPageOrder);
            this.pAdvancedProperties.Controls.Add(this.lblPagesPerSheet);
            resources.ApplyResources(this.pAdvancedProperties, "pAdvancedProperties");
            this.pAdvancedProperties.Name = "pAdvancedProperties";
            // 
            // cbPageOrder
            // 
            this.cbPageOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPageOrder.FormattingEnabled = true;
            resources.ApplyResources(this.cbPageOrder, "cbPageOrder");
            this.cbPageOrder.Name = "cbPageOrder";
            // 
            // cbPagesPerSheet
            // 
            this.cbPagesPerSheet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPagesPerSheet.FormattingEnabled = true;
            resources.ApplyResources(this.cbPagesPerSheet, "cbPagesPerSheet");
            this.cbPagesPerSheet.Name = "cbPagesPerSheet";
            // 
            // lblPageOrder
            // 
            resources.ApplyResources(this.lblPageOrder, "lblPageOrder");
            this.lblPageOrder.Name = "lblPageOrder";
            // 
            // lblPagesPerSheet
            // 
            resources.ApplyResources(this.lblPagesPerSheet, "lblPagesPerSheet");
            this.lblPagesPerSheet.Name = "lblPagesPerSheet";
            // 
            // cbPageScaling
            // 
            this.cbPageScaling.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPageScaling.FormattingEnabled = true;
            resources.ApplyResources(this.cbPageScaling, "cbPageScaling");
            this.cbPageScaling.Name = "cbPageScaling";
            // 
            // lblPageScaling
            // 
            resources.ApplyResources(this.lblPageScaling, "lblPageScaling");
            this.lblPageScaling.Name = "lblPageScaling";
            // 
            // PageHandlingControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbPageHandling);
            this.Name = "PageHandlingControl";
            this.gbPageHandling.ResumeLayout(false);
            this.gbPageHandling.PerformLayout();
            this.pAdvancedProperties.ResumeLayout(false);
            this.pAdvancedProperties.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
