using System.Windows.Forms;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	/// <summary>
	/// Chart SmartPanel Home Page
	/// </summary>
	internal class ChartDataHomePage : ChartPageBase
	{	
		#region Fields
		private SmartPanelControl _childPanel;
		#endregion Fields

		#region Constructor
		public ChartDataHomePage(ChartDesigner chartDesigner)
			: base(chartDesigner, "Home_Panel")
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			_childPanel = new SmartPanelControl(this.ServiceProvider);

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				//This smart panel need to have a tighter distance between elements
				//To control this, we use Wizard Group
				_childPanel.WizardGroup = ChartSmartPanelBuilder.BuildDataChildSmartPanel(this.ChartDesigner);
				_childPanel.Dock = DockStyle.Fill;
				_childPanel.Style = SmartPanelStyle.DocumentView;	//to show the wizard with border

				Controls.Add(_childPanel);
			}
		}
		#endregion Constructor
		#region Overrides
		protected override void Dispose(bool disposing)
		{
			if (_childPanel.WizardGroup != null)
			{
				_childPanel.WizardGroup.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion Overrides

		#region Overrides
		/// <summary>
		/// The wizard step inside the group does not follow the page's active state by itself, so
		/// it is copied across here.
		/// </summary>
		protected override void OnIsActiveChanged()
		{
			//In this Smart panel, we are using the wizard inside the Group
			//which need to be updated manually using IsActive flag
			base.OnIsActiveChanged();

			if (_childPanel.WizardGroup.CurrentStep != null)
			{
				_childPanel.WizardGroup.CurrentStep.IsActive = this.IsActive;
			}
		}

		/// <summary>
		/// Help context follows whichever wizard step is current.
		/// </summary>
		public override Guid UserContext
		{
			get
			{
				return _childPanel.WizardGroup.CurrentStep.Page.UserContext;
			}
		}
		#endregion Overrides

	}
}
