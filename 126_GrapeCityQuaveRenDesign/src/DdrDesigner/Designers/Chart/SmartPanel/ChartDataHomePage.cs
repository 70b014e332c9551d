/*
 * Hosts a single child smart panel, built from the chart's data wizard steps, that fills the chart
 * smart panel's home page. It forwards activation to the current wizard step and exposes that
 * step's user context.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartDataHomePage : ChartPageBase
	{
		#region Fields (1) 

		private SmartPanelControl _childPanel;

		#endregion Fields 

		#region Constructors (1) 

		

		public ChartDataHomePage(ChartDesigner chartDesigner)
			: base(chartDesigner, "Home_Panel")
		{
			InitializeComponent();
		}

		#endregion Constructors 

		#region Methods (5) 

		// Protected Methods (2) 

		protected override void Dispose(bool disposing)
		{
			// The wizard group created for the child panel is disposed before base disposal.
			if (_childPanel.WizardGroup != null) { _childPanel.WizardGroup.Dispose(); }
			base.Dispose(disposing);
		}

		protected override void OnIsActiveChanged()
		{
			base.OnIsActiveChanged();
			// The active state is passed on only when the wizard has a current step.
			if (_childPanel.WizardGroup.CurrentStep != null)
				_childPanel.WizardGroup.CurrentStep.IsActive = this.IsActive;
		}
		// Private Methods (2) 

		private void InitializeComponent()
		{
			_childPanel = new SmartPanelControl(this.ServiceProvider);
			using (new SuspendLayoutTransaction(this))
			{
				this.Controls.Clear();
				_childPanel.WizardGroup =
					ChartSmartPanelBuilder.BuildDataChildSmartPanel(ChartDesigner);
				_childPanel.Dock = DockStyle.Fill;
				_childPanel.Style = SmartPanelStyle.DocumentView;
				this.Controls.Add(_childPanel);
			}
		}

		#endregion Methods 

		#region Properties (1) 

		public override Guid UserContext
		{
			get
			{
				return _childPanel.WizardGroup.CurrentStep.Page.UserContext;
			}
		}

		#endregion Properties 
	}
}
