/*
 * Fills the page with the legend's child smart panel, which ChartSmartPanelBuilder builds for this
 * chart designer.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartLegendHomePage : ChartPageBase
	{
		#region Private Fields

		private SmartPanelControl _childPanel;

		#endregion

		#region Constructors

		public ChartLegendHomePage(ChartDesigner chartDesigner)
			: base(chartDesigner, "Home_Panel")
		{
			InitializeComponent();
		}

		#endregion

		#region Methods

		private void InitializeComponent()
		{
			_childPanel = new SmartPanelControl(ServiceProvider);
			using (new GrapeCity.QuaveRen.Design.Controls.SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				_childPanel.WizardGroup = ChartSmartPanelBuilder.BuildLegendChildSmartPanel(this.ChartDesigner);
				_childPanel.Dock = System.Windows.Forms.DockStyle.Fill;
				_childPanel.Style = SmartPanelStyle.DocumentView;

				Controls.Add(_childPanel);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns the help context of whichever step the child panel is showing, so help follows
		/// navigation among the legend pages.
		/// </summary>
		public override Guid UserContext
		{
			get { return _childPanel.WizardGroup.CurrentStep.Page.UserContext; }
		}

		#endregion
	}
}
