/*
 * A wizard page with two tabs, each holding an axis editor. Assigning WizardForm gives the editors
 * the form and the first chart area's axes: Axes[0] goes to the X tab and Axes[2] to the Y tab.
 * Data source changes are ignored.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using TabControl = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.TabControlEx;

namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
	internal class WizardAxesPage : UserControl, IWizardPage
	{
		private TabControl tabControlAxes;
		private TabPage tabPageX;
		private TabPage tabPageY;
		private WizardAxisEditorControl axisEditorControlX;
		private WizardAxisEditorControl axisEditorControlY;
		private System.ComponentModel.Container components = null;

		public WizardAxesPage()
		{
			InitializeComponent();
			// The font and tab captions are set after InitializeComponent, so they replace the
			// values applied from resources.
			Font = DefaultFontFactory.DefaultWinFormsFont;
			tabPageX.Text = Globalization.strings.Axes_TabPageX;
			tabPageY.Text = Globalization.strings.Axes_TabPageY;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardAxesPage));
            this.tabControlAxes = new TabControl();
            this.tabPageX = new System.Windows.Forms.TabPage();
            this.axisEditorControlX = new GrapeCity.QuaveRen.Chart.Win.Wizard.WizardAxisEditorControl();
            this.tabPageY = new System.Windows.Forms.TabPage();
            this.axisEditorControlY = new GrapeCity.QuaveRen.Chart.Win.Wizard.WizardAxisEditorControl();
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
            this.tabControlAxes.InactiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(165)))), ((int)(((byte)(224)))));
            this.tabControlAxes.InactiveFrameColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(225)))), ((int)(((byte)(252)))));
            this.tabControlAxes.Name = "tabControlAxes";
            this.tabControlAxes.OutlineColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(165)))), ((int)(((byte)(224)))));
            this.tabControlAxes.SelectedIndex = 0;
            this.tabControlAxes.TabFont = new System.Drawing.Font("Tahoma", 8F);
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
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tabControlAxes);
            this.Name = "WizardAxesPage";
            this.tabControlAxes.ResumeLayout(false);
            this.tabPageX.ResumeLayout(false);
            this.tabPageY.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		
		public WizardForm WizardForm
		{
			set
			{
				// This needs a non-null form whose preview has a chart area with at least three
				// axes, or the indexing throws.
				axisEditorControlX.SetData(value.PreviewControl.ChartAreas[0].Axes[0], value);
				axisEditorControlY.SetData(value.PreviewControl.ChartAreas[0].Axes[2], value);
			}
		}

		public void OnDatasourceChanged() {}
	}
}
