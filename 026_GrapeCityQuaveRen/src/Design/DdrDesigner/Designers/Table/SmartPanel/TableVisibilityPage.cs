/*
 * Builds the table smart panel page that edits the table's visibility settings. A visibility
 * editor, wrapping the table's visibility together with the table, fills the whole page.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    internal class TableVisibilityPage : TablePageBase
    {
        private VisibilityEditor _visibilityEditor;

        public TableVisibilityPage(TableDesigner tableDesigner) : base(tableDesigner, "Visibility_Panel")
        {
            InitializeComponent();
        }

        /// <summary>
        /// Controls are replaced while layout is suspended; the editor is docked to fill the page,
        /// and the stack layout manager is registered for disposal.
        /// </summary>
        private void InitializeComponent()
        {
            _visibilityEditor = new VisibilityEditor(ServiceProvider, new VisibilityWrapper(Table.Visibility, Table));
            using (var layoutTransaction = new SuspendLayoutTransaction(this))
            {
                Controls.Clear();
                _visibilityEditor.Dock = DockStyle.Fill;
                Controls.Add(_visibilityEditor);
                ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
            }
        }

        /// <summary>
        /// Help context reported for this page.
        /// </summary>
        public override Guid UserContext => SmartPanelHelpConstants.TableSPVisibilityContext;
    }
}
