namespace GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars
{
    partial class ToolBarChartView
    {
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.ToolStrip tbarLightAndViewpoint;
        private System.Windows.Forms.ToolStripSeparator _1;
        private System.Windows.Forms.ToolStripSeparator _2;
        private System.Windows.Forms.ToolStripButton tb3D;
        private System.Windows.Forms.ToolStripSeparator _11;
        private System.Windows.Forms.ToolStripDropDownButton projectionDropDownButton;
        private System.Windows.Forms.ToolStripDropDownButton lightDropDownButton;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                currentArea = null;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBarChartView));
            this.tbarLightAndViewpoint = new System.Windows.Forms.ToolStrip();
            this._1 = new System.Windows.Forms.ToolStripSeparator();
            this.tb3D = new System.Windows.Forms.ToolStripButton();
            this._11 = new System.Windows.Forms.ToolStripSeparator();
            this.projectionDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this._2 = new System.Windows.Forms.ToolStripSeparator();
            this.lightDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.tbarLightAndViewpoint.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbarLightAndViewpoint
            // 
            resources.ApplyResources(this.tbarLightAndViewpoint, "tbarLightAndViewpoint");
            this.tbarLightAndViewpoint.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._1,
            this.tb3D,
            this._11,
            this.projectionDropDownButton,
            this._2,
            this.lightDropDownButton});
            this.tbarLightAndViewpoint.Name = "tbarLightAndViewpoint";
            // 
            // _1
            // 
            resources.ApplyResources(this._1, "_1");
            this._1.Name = "_1";
            // 
            // tb3D
            // 
            this.tb3D.CheckOnClick = true;
            resources.ApplyResources(this.tb3D, "tb3D");
            this.tb3D.Name = "tb3D";
            this.tb3D.CheckedChanged += new System.EventHandler(this.tb3D_CheckedChanged);
            // 
            // _11
            // 
            resources.ApplyResources(this._11, "_11");
            this._11.Name = "_11";
            // 
            // projectionDropDownButton
            // 
            resources.ApplyResources(this.projectionDropDownButton, "projectionDropDownButton");
            this.projectionDropDownButton.Name = "projectionDropDownButton";
            this.projectionDropDownButton.DropDownClosed += new System.EventHandler(this.projectionDropDownButton_DropDownClosed);
            // 
            // _2
            // 
            resources.ApplyResources(this._2, "_2");
            this._2.Name = "_2";
            // 
            // lightDropDownButton
            // 
            resources.ApplyResources(this.lightDropDownButton, "lightDropDownButton");
            this.lightDropDownButton.Name = "lightDropDownButton";
            this.lightDropDownButton.DropDownClosed += new System.EventHandler(this.lightDropDownButton_DropDownClosed);
            // 
            // ToolBarChartView
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tbarLightAndViewpoint);
            this.Name = "ToolBarChartView";
            this.tbarLightAndViewpoint.ResumeLayout(false);
            this.tbarLightAndViewpoint.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
#endregion
    }
}
