/*
 * Wizard page that edits two axes of the preview chart, each on its own tab with an axis editor.
 * Setting WizardForm hands the first chart area's axes at positions 0 and 2 to the X and Y
 * editors, together with the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Designer;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Wizard
{
	/// <summary>
	/// Summary description for AxesPage.
	/// </summary>
	[System.Reflection.Obfuscation(Feature="renaming", Exclude=true)]
	internal class WizardAxesPage : System.Windows.Forms.UserControl, IWizardPage
	{
		private TabControlEx tabControlAxes;
		private System.Windows.Forms.TabPage tabPageX;
		private System.Windows.Forms.TabPage tabPageY;
		private WizardAxisEditorControl axisEditorControlX;
		private WizardAxisEditorControl axisEditorControlY;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public WizardAxesPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Tab captions are set after InitializeComponent so the localized strings replace the
			// text that ApplyResources assigned there.
			tabPageX.Text = strings.WizardAxesPage_tabPageXText;
            tabPageY.Text = strings.WizardAxesPage_tabPageYText;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardAxesPage));
			this.tabControlAxes = new GrapeCity.QuaveRen.Chart.Designer.TabControlEx();
			this.tabPageX = new System.Windows.Forms.TabPage();
			this.axisEditorControlX = new GrapeCity.QuaveRen.Chart.Wizard.WizardAxisEditorControl();
			this.tabPageY = new System.Windows.Forms.TabPage();
			this.axisEditorControlY = new GrapeCity.QuaveRen.Chart.Wizard.WizardAxisEditorControl();
			this.tabControlAxes.SuspendLayout();
			this.tabPageX.SuspendLayout();
			this.tabPageY.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControlAxes
			// 
			this.tabControlAxes.ActiveFrameColor = System.Drawing.Color.AliceBlue;
			this.tabControlAxes.Controls.Add(this.tabPageX);
			this.tabControlAxes.Controls.Add(this.tabPageY);
			resources.ApplyResources(this.tabControlAxes, "tabControlAxes");
			this.tabControlAxes.InactiveColor = System.Drawing.Color.FromArgb(((System.Byte)(125)), ((System.Byte)(165)), ((System.Byte)(224)));
			this.tabControlAxes.InactiveFrameColor = System.Drawing.Color.FromArgb(((System.Byte)(202)), ((System.Byte)(225)), ((System.Byte)(252)));
			this.tabControlAxes.Name = "tabControlAxes";
			this.tabControlAxes.OutlineColor = System.Drawing.Color.FromArgb(((System.Byte)(125)), ((System.Byte)(165)), ((System.Byte)(224)));
			this.tabControlAxes.SelectedIndex = 0;
			this.tabControlAxes.TextColor = System.Drawing.Color.Black;
			// 
			// tabPageX
			// 
			this.tabPageX.Controls.Add(this.axisEditorControlX);
			resources.ApplyResources(this.tabPageX, "tabPageX");
			this.tabPageX.Name = "tabPageX";
			// 
			// axisEditorControlX
			// 
			this.axisEditorControlX.BackColor = System.Drawing.Color.AliceBlue;
			resources.ApplyResources(this.axisEditorControlX, "axisEditorControlX");
			this.axisEditorControlX.Name = "axisEditorControlX";
			// 
			// tabPageY
			// 
			this.tabPageY.Controls.Add(this.axisEditorControlY);
			resources.ApplyResources(this.tabPageY, "tabPageY");
			this.tabPageY.Name = "tabPageY";
			// 
			// axisEditorControlY
			// 
			this.axisEditorControlY.BackColor = System.Drawing.Color.AliceBlue;
			resources.ApplyResources(this.axisEditorControlY, "axisEditorControlY");
			this.axisEditorControlY.Name = "axisEditorControlY";
			// 
			// WizardAxesPage
			// 
			this.Controls.Add(this.tabControlAxes);
			this.Name = "WizardAxesPage";
			resources.ApplyResources(this, "$this");
			this.tabControlAxes.ResumeLayout(false);
			this.tabPageX.ResumeLayout(false);
			this.tabPageY.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region IWizardPage Members

		public WizardForm WizardForm
		{
			set
			{
				// Assumes a non-null form whose preview control has at least one chart area. The X
				// tab edits axis 0 and the Y tab edits axis 2, both from that first area.
				axisEditorControlX.SetData(value.PreviewControl.ChartAreas[0].Axes[0], value);
				axisEditorControlY.SetData(value.PreviewControl.ChartAreas[0].Axes[2], value);
			}
		}

		public void OnDatasourceChanged()
		{
			//do nothing
		}

		#endregion

	}
}
