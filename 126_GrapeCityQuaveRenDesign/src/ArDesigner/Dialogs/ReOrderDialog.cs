/*
 * Shows a list of group names in a ReOrderGroupsPanel, lets the user reorder them by dragging, and
 * returns the new order as an index mapping. The constructor builds the controls, applies the
 * default font and localized captions, and only then fills the panel. After the dialog closes, the
 * caller reads the result through GetGroupMapping.
 */
using GrapeCity.QuaveRen.Viewer.Win;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	internal class ReOrderDialog : System.Windows.Forms.Form
	{
		private StatusStrip statusBar1;
		private Label lblGroups;
		private ToolStripLabel sbLabel;
		private Button btnOk;
		private Button btnCancel;
		private ReOrderGroupsPanel reOrderPanel;
		private System.ComponentModel.Container _components;

		/// <summary>
		/// InitializeComponent must run first because every later step writes to the controls it
		/// creates.
		/// </summary>
		public ReOrderDialog(string[] groupNames)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Font = DefaultFontFactory.DefaultWinFormsFont;
			this.sbLabel.Font = DefaultFontFactory.DefaultWinFormsFont;
			LocalizeComponent();
			this.Icon = GrapeCity.QuaveRen.Design.Resources.CommonResources.ReorderGroups;
			// Loading the names here gives the panel its original order, which GetGroupMapping
			// later compares against.
			this.reOrderPanel.ReorderGroups(groupNames);
		}
		private void LocalizeComponent(){

			this.sbLabel.Text = Resources.ReOrderDialog_sbPanelText;
			this.lblGroups.Text= Resources.ReOrderDialog_lblGroupsText;
			this.btnOk.Text= Resources.ReOrderDialog_btnOkText;
			this.btnCancel.Text= Resources.ReOrderDialog_btnCancelText;
			this.Text= Resources.ReOrderDialog_Text;
		}

		/// <summary>
		/// Returns, for each final position, the index that group had in the array passed to the
		/// constructor.
		/// </summary>
		public int []GetGroupMapping()
		{
			return this.reOrderPanel.GetGroupMapping();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(_components != null)
				{
					_components.Dispose();
				}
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
			resources.ApplyResources(this.statusBar1, "statusBar1");
			this.statusBar1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sbLabel});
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

		private void btnCancel_Click(object sender, EventArgs args)
		{
			this.Close();
		}
	}
}
