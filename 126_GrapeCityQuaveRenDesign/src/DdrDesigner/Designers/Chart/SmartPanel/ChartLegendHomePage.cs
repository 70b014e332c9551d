/*
 * Fills this legend page with one docked child smart panel, built from the chart designer, and
 * reports that panel's current page context as its own.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
    internal class ChartLegendHomePage : ChartPageBase
    {
        private SmartPanelControl _childPanel;

        public ChartLegendHomePage(ChartDesigner chartDesigner)
            : base(chartDesigner, "Home_Panel")
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this._childPanel = new SmartPanelControl(this.ServiceProvider);
            using (new SuspendLayoutTransaction(this))
            {
                Controls.Clear();
                this._childPanel.WizardGroup = ChartSmartPanelBuilder.BuildLegendChildSmartPanel(this.ChartDesigner);
                this._childPanel.Dock = DockStyle.Fill;
                this._childPanel.Style = SmartPanelStyle.DocumentView;
                Controls.Add(this._childPanel);
            }
        }

        /// <summary>
        /// Read from whichever step the child panel currently shows, so the value follows
        /// navigation within it.
        /// </summary>
        public override Guid UserContext => this._childPanel.WizardGroup.CurrentStep.Page.UserContext;
    }
}
