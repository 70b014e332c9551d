namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews
{
    [System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
    partial class PageSetupControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSetupControl));
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tpLayout = new System.Windows.Forms.TabPage();
            this.marginsControl1 = new GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews.PageControls.MarginsControl();
            this.previewControl2 = new GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews.PreviewControl();
            this.pageHandlingControl1 = new GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews.LayoutControls.PageHandlingControl();
            this.tpWatermark = new System.Windows.Forms.TabPage();
            this.previewControl3 = new GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews.PreviewControl();
            this.watermarkControl1 = new GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews.WatermarkControl();
            this.tcMain.SuspendLayout();
            this.tpLayout.SuspendLayout();
            this.tpWatermark.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcMain
            // 
            this.tcMain.Controls.Add(this.tpLayout);
            this.tcMain.Controls.Add(this.tpWatermark);
            resources.ApplyResources(this.tcMain, "tcMain");
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            // 
            // tpLayout
            // 
            this.tpLayout.Controls.Add(this.marginsControl1);
            this.tpLayout.Controls.Add(this.previewControl2);
            this.tpLayout.Controls.Add(this.pageHandlingControl1);
            resources.ApplyResources(this.tpLayout, "tpLayout");
            this.tpLayout.Name = "tpLayout";
            this.tpLayout.UseVisualStyleBackColor = true;
            // 
            // marginsControl1
            // 
            resources.ApplyResources(this.marginsControl1, "marginsControl1");
            this.marginsControl1.Name = "marginsControl1";
            // 
            // previewControl2
            // 
            resources.ApplyResources(this.previewControl2, "previewControl2");
            this.previewControl2.Name = "previewControl2";
            // 
            // pageHandlingControl1
            // 
            resources.ApplyResources(this.pageHandlingControl1, "pageHandlingControl1");
            this.pageHandlingControl1.Name = "pageHandlingControl1";
            // 
            // tpWatermark
            // 
            this.tpWatermark.Controls.Add(this.previewControl3);
            this.tpWatermark.Controls.Add(this.watermarkControl1);
            resources.ApplyResources(this.tpWatermark, "tpWatermark");
            this.tpWatermark.Name = "tpWatermark";
            this.tpWatermark.UseVisualStyleBackColor = true;
            // 
            // previewControl3
            // 
            resources.ApplyResources(this.previewControl3, "previewControl3");
            this.previewControl3.Name = "previewControl3";
            // 
            // watermarkControl1
            // 
            resources.ApplyResources(this.watermarkControl1, "watermarkControl1");
            this.watermarkControl1.Name = "watermarkControl1";
            // 
            // PageSetupControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tcMain);
            this.Name = "PageSetupControl";
            this.tcMain.ResumeLayout(false);
            this.tpLayout.ResumeLayout(false);
            this.tpWatermark.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.TabPage tpLayout;
        private LayoutControls.PageHandlingControl pageHandlingControl1;
        private PreviewControl previewControl2;
        private PageControls.MarginsControl marginsControl1;
        private System.Windows.Forms.TabPage tpWatermark;
        private PreviewControl previewControl3;
        private WatermarkControl watermarkControl1;
    }
}
