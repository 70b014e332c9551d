using GrapeCity.QuaveRen.Viewer.Win.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    partial class MouseModeContextMenu
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.Windows.Forms.ToolStripMenuItem tsbPanMode;
        private System.Windows.Forms.ToolStripMenuItem tsbCopySelect;
        private System.Windows.Forms.ToolStripMenuItem tsbSnapshot;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MouseModeContextMenu));
            this.tsbPanMode = new ToolStripMenuItem();
            this.tsbCopySelect = new ToolStripMenuItem();
            this.tsbSnapshot = new ToolStripMenuItem();
            this.SuspendLayout();

            // Component display properties
            this.tsbPanMode.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.tsbPanMode.Image = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModePan;
            resources.ApplyResources(this.tsbPanMode, "tsbPanMode");
            this.tsbPanMode.Name = "tsbPanMode";

            this.tsbCopySelect.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.tsbCopySelect.Image = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModeCopySelect;
            resources.ApplyResources(this.tsbCopySelect, "tsbCopySelect");
            this.tsbCopySelect.Name = "tsbCopySelect";

            this.tsbSnapshot.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.tsbSnapshot.Image = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModeSnapshot;
            resources.ApplyResources(this.tsbSnapshot, "tsbSnapshot");
            this.tsbSnapshot.Name = "tsbSnapshot";

            // Container
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[]{ this.tsbPanMode, this.tsbCopySelect, this.tsbSnapshot });
            this.ResumeLayout(false);
        }

        #endregion

    }
}
