/*
 * Smart-panel page that fills itself with one docked VisibilityEditor, which edits the report
 * item's Visibility through a VisibilityWrapper; UserContext returns its help context id.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
    internal sealed class BandedListVisibilityPage : BandedListPageBase
    {
        private VisibilityEditor _visibilityEditor;

        public BandedListVisibilityPage(BandedListDesigner bandedListDesigner)
            : base(bandedListDesigner, "Visibility_Panel")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            _visibilityEditor = new VisibilityEditor(ServiceProvider, new VisibilityWrapper(ReportItem.Visibility, ReportItem));
            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Clear();
                _visibilityEditor.Dock = System.Windows.Forms.DockStyle.Fill;
                Controls.Add(_visibilityEditor);
            }
        }

        public override System.Guid UserContext
        {
            get { return SmartPanelHelpConstants.BandedListSPVisibilityContext; }
        }
    }
}
