/*
 * Shows the table's detail-group settings in a nested smart panel that fills this page.
 * TableSmartPanelBuilder builds the child panel's wizard group from the table designer and this
 * page. The page's help context is taken from whichever wizard step is current.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    using SpLib = QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
    using QuaveRen.Design.Controls;
    using System;
    using System.Windows.Forms;

    internal class TableDetailGroupsPage : TableGroupsPageBase
    {
        private SpLib::SmartPanelControl _childPanel;

        public TableDetailGroupsPage(TableDesigner tableDesigner)
            : base(tableDesigner)
        {
            InitializeComponents();
        }

        private void InitializeComponents()
        {
            _childPanel = new SpLib::SmartPanelControl(ServiceProvider);

            using(new SuspendLayoutTransaction(this))
            {
                // Existing controls are cleared so the child panel is the page's only control.
                Controls.Clear();
                _childPanel.WizardGroup = TableSmartPanelBuilder.BuildDetailGroupChildSmartPanel(TableDesigner, this);
                _childPanel.Dock = DockStyle.Fill;
                _childPanel.Style = SpLib::SmartPanelStyle.DocumentView;
                Controls.Add(_childPanel);
            }
        }

        /// <summary>
        /// Reads the current step each time, so the reported context follows the user between steps
        /// in the child wizard.
        /// </summary>
        public override Guid UserContext { get { return _childPanel.WizardGroup.CurrentStep.Page.UserContext; } }

    }
}
