/*
 * Smart panel page that holds a single editor for the table's document map label and bookmark id,
 * docked to fill the page. It also adds a second StackLayoutManager to ComponentsToDispose,
 * besides the vertical one that TablePageBase registers.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    internal class TableNavigationPage : TablePageBase
    {
        private DocumentMapLabelAndBookmarkId _navigationEditor;

        public TableNavigationPage(TableDesigner tableDesigner)
            : base(tableDesigner, "Navigation_Panel")
        {
            InitializeComponent();
        }

        void InitializeComponent()
        {
            _navigationEditor = new DocumentMapLabelAndBookmarkId(ServiceProvider, Table);

            using (new SuspendLayoutTransaction(this))
            {
                this.Controls.Clear();

                _navigationEditor.Dock = System.Windows.Forms.DockStyle.Fill;
                this.Controls.Add(_navigationEditor);
                this.ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
            }
        }

        public override System.Guid UserContext
        {
            get
            {
                return SmartPanelHelpConstants.TableSPNavigationContext;
            }
        }
    }
}
