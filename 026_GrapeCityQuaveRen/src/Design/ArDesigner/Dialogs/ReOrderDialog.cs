/*
 * Dialog that shows the given group names in a ReOrderGroupsPanel, lets the user drag them into a
 * new order and then reports that order through GetGroupMapping. The constructor builds the
 * controls, replaces their texts with localized resource strings and sets the icon before loading
 * the names into the panel. OK and Cancel carry DialogResult values and both close the form.
 * GetGroupMapping reads the panel's current order whichever button was used.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
    /// <summary>
    /// Summary description for ReOrderDialog.
    /// </summary>
    internal class ReOrderDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.StatusStrip statusBar1;
        private System.Windows.Forms.Label lblGroups;
        private System.Windows.Forms.ToolStripLabel sbLabel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private ReOrderGroupsPanel reOrderPanel;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public ReOrderDialog(string[] groupNames)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Runs after InitializeComponent because it needs the controls to exist, and its
            // strings replace any text that ApplyResources set there.
            LocalizeComponent();

            this.Icon = GrapeCity.QuaveRen.Design.Resources.CommonResources.ReorderGroups;

            reOrderPanel.ReorderGroups(groupNames);
        }

        void LocalizeComponent()
        {
            statusBar1.Text = Resources.ReOrderDialog_sbPanelText;
            lblGroups.Text = Resources.ReOrderDialog_lblGroupsText;
            btnOk.Text = Resources.ReOrderDialog_btnOkText;
            btnCancel.Text = Resources.ReOrderDialog_btnCancelText;
            this.Text = Resources.ReOrderDialog_Text;
        }

        /// <summary>
        /// Entry i holds the original position of the group now shown at position i.
        /// </summary>
        public int[] GetGroupMapping()
        {
            return reOrderPanel.GetGroupMapping();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReOrderDialog));
            this.statusBar1 = new System.Windows.Forms.StatusStrip();
            this.sbLabel = new System.Windows.Forms.ToolStripLabel();
            this.lblGroups = new System.Windows.Forms.Label();
            this.reOrderPanel = new GrapeCity.QuaveRen.Design.ArDesigner.Dialogs.ReOrderGroupsPanel();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.statusBar1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusBar1
            // 
            this.statusBar1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sbLabel});
            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Name = "statusBar1";
            // 
            // sbLabel
            // 
            this.sbLabel.Name = "sbLabel";
            resources.ApplyResources(this.sbLabel, "sbLabel");
            this.sbLabel.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            // 
            // lblGroups
            // 
            resources.ApplyResources(this.lblGroups, "lblGroups");
            this.lblGroups.Name = "lblGroups";
            // 
            // reOrderPanel
            // 
            resources.ApplyResources(this.reOrderPanel, "reOrderPanel");
            this.reOrderPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.reOrderPanel.Name = "reOrderPanel";
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // ReOrderDialog
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.reOrderPanel);
            this.Controls.Add(this.lblGroups);
            this.Controls.Add(this.statusBar1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReOrderDialog";
            this.statusBar1.ResumeLayout(false);
            this.statusBar1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private void btnOk_Click(object sender, EventArgs args)
        {
            this.Close();
        }

        /// <summary>
        /// btnOk's Click event is also wired to this handler, so both buttons end in this Close
        /// call.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs args)
        {
            this.Close();
        }
    }
}
