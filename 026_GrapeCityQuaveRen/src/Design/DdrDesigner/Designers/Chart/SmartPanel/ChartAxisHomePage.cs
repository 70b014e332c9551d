/*
 * Works like the axes home page, but hosts the X axis child steps for TargetAxis.X and the Y axis
 * steps for any other value. Help context follows the nested group's current step.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartAxisHomePage : ChartPageBase
	{
		private SmartPanelControl _childPanel;
		private TargetAxis _axis;

		public ChartAxisHomePage(ChartDesigner chartDesigner, TargetAxis axis) : base(chartDesigner, "Home_Panel")
		{
			_axis = axis;
			InitializeComponent();
		}
		
		private void InitializeComponent()
		{
			_childPanel = new SmartPanelControl(ServiceProvider);

			using (new SuspendLayoutTransaction(this))
			{
				this.Controls.Clear();
				if (this._axis == TargetAxis.X)
				{
					this._childPanel.WizardGroup = ChartSmartPanelBuilder.BuildXAxisChildSmartPanel(this.ChartDesigner);
				}
				else
				{
					this._childPanel.WizardGroup = ChartSmartPanelBuilder.BuildYAxisChildSmartPanel(this.ChartDesigner);
				}
				this._childPanel.Dock = System.Windows.Forms.DockStyle.Fill;
				this._childPanel.Style = SmartPanelStyle.DocumentView;
				this.Controls.Add(_childPanel);
			}
		}

		public override Guid UserContext
		{
			get
			{
				return this._childPanel.WizardGroup.CurrentStep.Page.UserContext;
			}
		}
	}
}
