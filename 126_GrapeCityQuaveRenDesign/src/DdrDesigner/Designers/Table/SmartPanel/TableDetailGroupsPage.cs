/*
 * Fills the page with one docked child smart panel whose wizard group comes from
 * TableSmartPanelBuilder's detail-group builder, and reports the UserContext of that panel's
 * current step page as its own.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.UI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
	/// <summary>
	/// 'DetailGroups' SmartPanelPage hosting the detail group child smart panel.
	/// </summary>
	internal class TableDetailGroupsPage : TableGroupsPageBase
	{
		#region Constructors

		public TableDetailGroupsPage(TableDesigner tableDesigner) : base(tableDesigner, true)
		{
			InitializeComponents();
		}

		private void InitializeComponents()
		{
			_childPanel = new SmartPanelControl(ServiceProvider);

			// Layout stays suspended while the controls are cleared, configured and re-added.
			using (new SuspendLayoutTransaction(this))
			{
				// Clearing first leaves the child panel as the page's only control.
				Controls.Clear();
				_childPanel.WizardGroup = TableSmartPanelBuilder.BuildDetailGroupChildSmartPanel(TableDesigner, this);
				_childPanel.Dock = DockStyle.Fill;
				_childPanel.Style = SmartPanelStyle.DocumentView;
				Controls.Add(_childPanel);
			}
		}
		#endregion
		#region Overrides/Interface implementations

		public override Guid UserContext
		{
			get
			{
				// The value follows whichever step is current, so it changes as the user moves
				// between steps.
				return _childPanel.WizardGroup.CurrentStep.Page.UserContext;
			}
		}

		#endregion

		#region Member variables

		private SmartPanelControl _childPanel;

		#endregion

	}
}
