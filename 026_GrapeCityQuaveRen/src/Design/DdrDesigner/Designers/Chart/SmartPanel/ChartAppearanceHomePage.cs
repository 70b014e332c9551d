/*
 * Hosts the appearance child smart panel so it fills the page. Its help context is taken from
 * whichever step of that child panel is current, so it changes as the user moves between steps.
 */
using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartAppearanceHomePage : ChartPageBase
	{
		private SmartPanelControl _childPanel;

		public ChartAppearanceHomePage(ChartDesigner chartDesigner)
			: base(chartDesigner, "Home_Panel")
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			_childPanel = new SmartPanelControl(ServiceProvider);
			using (new SuspendLayoutTransaction(this))
			{
				this.Controls.Clear();
				_childPanel.WizardGroup = ChartSmartPanelBuilder.BuildAppearanceChildSmartPanel(ChartDesigner);
				_childPanel.Dock = System.Windows.Forms.DockStyle.Fill;
				_childPanel.Style = SmartPanelStyle.DocumentView;
				this.Controls.Add(_childPanel);
			}
		}

		public override Guid UserContext
		{
			get { return _childPanel.WizardGroup.CurrentStep.Page.UserContext; }
		}
	}
}
