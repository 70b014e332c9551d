using System.Windows.Forms;

using System.ComponentModel;
using System.Resources;

using GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews.LayoutControls;
using GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews.PageControls;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews
{
    partial class PageSetupControl
    {
        private IContainer components = null;
        private TabControl tcMain;
        private TabPage tpLayout;
        private TabPage tpWatermark;
        private PageHandlingControl pageHandlingControl1;
        private PreviewControl previewControl2;
        private PreviewControl previewControl3;
        private WatermarkControl watermarkControl1;
        private MarginsControl marginsControl1;
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PageSetupControl));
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
            this.tcMain.Controls.Add(this.tpLayout);
            this.tcMain.Controls.Add(this.tpWatermark);
            resources.ApplyResources(this.tcMain, "tcMain");
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tpLayout.Controls.Add(this.marginsControl1);
            this.tpLayout.Controls.Add(this.previewControl2);
            this.tpLayout.Controls.Add(this.pageHandlingControl1);
            resources.ApplyResources(this.tpLayout, "tpLayout");
            this.tpLayout.Name = "tpLayout";
            this.tpLayout.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.marginsControl1, "marginsControl1");
            this.marginsControl1.Name = "marginsControl1";
            resources.ApplyResources(this.previewControl2, "previewControl2");
            this.previewControl2.Name = "previewControl2";
            resources.ApplyResources(this.pageHandlingControl1, "pageHandlingControl1");
            this.pageHandlingControl1.Name = "pageHandlingControl1";
            this.tpWatermark.Controls.Add(this.previewControl3);
            this.tpWatermark.Controls.Add(this.watermarkControl1);
            resources.ApplyResources(this.tpWatermark, "tpWatermark");
            this.tpWatermark.Name = "tpWatermark";
            this.tpWatermark.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.previewControl3, "previewControl3");
            this.previewControl3.Name = "previewControl3";
            resources.ApplyResources(this.watermarkControl1, "watermarkControl1");
            this.watermarkControl1.Name = "watermarkControl1";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tcMain);
            this.Name = "PageSetupControl";
            this.tcMain.ResumeLayout(false);
            this.tpLayout.ResumeLayout(false);
            this.tpWatermark.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
