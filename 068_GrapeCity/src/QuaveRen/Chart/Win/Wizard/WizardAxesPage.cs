/*
 * Shows an X tab and a Y tab, each holding a WizardAxisEditorControl. When the wizard form is
 * assigned, each editor is bound to one axis of the preview chart's first chart area. The editors
 * then write changes straight to those axes. A data source change needs no refresh here.
 */
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
	using System.ComponentModel;
	using System.Windows.Forms;

	internal class WizardAxesPage : UserControl, IWizardAware
	{
	    public WizardAxesPage()
		{
			InitializeComponent();

			tabPageX.Text = strings.bboj;
			tabPageY.Text = strings.bbok;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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

		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.TabControlEx tabControlAxes;
		private System.Windows.Forms.TabPage tabPageX;
		private System.Windows.Forms.TabPage tabPageY;
		private WizardAxisEditorControl axisEditorControlX;
		private WizardAxisEditorControl axisEditorControlY;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Code to support Designer
		
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardAxesPage));
            this.tabControlAxes = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.TabControlEx();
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
		
		public WizardForm WizardForm
		{
			set
			{
				// The form must be non-null and its preview must have at least one chart area.
				axisEditorControlX.SetData(value.PreviewControl.ChartAreas[0].Axes[0], value);
				// The Y editor is bound to the axis at index 2, not index 1.
				axisEditorControlY.SetData(value.PreviewControl.ChartAreas[0].Axes[2], value);
			}
		}

		public void OnDatasourceChanged()
		{
		
		}	
	}
}
