using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews
{
    partial class PreviewNavigationToolStrip
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private IContainer components = null;
        private ToolStripButton tsbFirstPage;
        private ToolStripButton tsbPrevPage;
        private ToolStripTextBox tstbCurrent;
        private ToolStripButton tsbNextPage;
        private ToolStripButton tsbLastPage;
        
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PreviewNavigationToolStrip));
            this.tsbFirstPage = new System.Windows.Forms.ToolStripButton();
            this.tsbPrevPage = new System.Windows.Forms.ToolStripButton();
            this.tstbCurrent = new System.Windows.Forms.ToolStripTextBox();
            this.tsbNextPage = new System.Windows.Forms.ToolStripButton();
            this.tsbLastPage = new System.Windows.Forms.ToolStripButton();
            this.SuspendLayout();
            this.tsbFirstPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbFirstPage, "tsbFirstPage");
            this.tsbFirstPage.Name = "tsbFirstPage";
            this.tsbPrevPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbPrevPage, "tsbPrevPage");
            this.tsbPrevPage.Name = "tsbPrevPage";
            resources.ApplyResources(this.tstbCurrent, "tstbCurrent");
            this.tstbCurrent.Name = "tstbCurrent";
            this.tsbNextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbNextPage, "tsbNextPage");
            this.tsbNextPage.Name = "tsbNextPage";
            this.tsbLastPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbLastPage, "tsbLastPage");
            this.tsbLastPage.Name = "tsbLastPage";
            this.Items.AddRange(new ToolStripItem[] {
            this.tsbFirstPage,
            this.tsbPrevPage,
            this.tstbCurrent,
            this.tsbNextPage,
            this.tsbLastPage});
            this.ResumeLayout(false);
        }
    }
}
