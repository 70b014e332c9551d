/*
 * Hosts a nested smart panel that fills the page and whose wizard group holds the axes child
 * steps. The help context is taken from the nested group's current step page, so it follows
 * navigation inside.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartAxesHomePage : ChartPageBase
	{
		private SmartPanelControl _childPanel;

		public ChartAxesHomePage(ChartDesigner chartDesigner) : base(chartDesigner, "Home_Panel")
		{
			InitializeComponent();
		}
		
		private void InitializeComponent()
		{
			_childPanel = new SmartPanelControl(ServiceProvider);

			using (new SuspendLayoutTransaction(this))
			{
				this.Controls.Clear();
				this._childPanel.WizardGroup = ChartSmartPanelBuilder.BuildAxesChildSmartPanel(this.ChartDesigner);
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
