/*
 * Builds the table smart panel page that edits the sort expressions of the table's details. The
 * page holds a single sorting editor bound to the table's `Details` property and its sorting
 * collection.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    internal class TableSortingPage : TablePageBase
    {
        public TableSortingPage(TableDesigner tableDesigner) : base(tableDesigner, "Sorting_Panel")
        {
            InitializeComponent();
        }

        /// <summary>
        /// Controls are replaced while layout is suspended; the stack layout manager is registered
        /// for disposal with the page.
        /// </summary>
        private void InitializeComponent()
        {
            var sortingEditor = new SortingEditor(ServiceProvider, new SortingPropertyProvider
                {
                    Owner = Table,
                    PropertyDescriptor = TypeDescriptor.GetProperties(typeof(PageReportModel.Table))["Details"],
                    Sorting = Table.Details.Sorting
                });
            using (var layoutTransaction = new SuspendLayoutTransaction(this))
            {
                Controls.Clear();
                Controls.Add(sortingEditor);
                ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
            }
        }

        /// <summary>
        /// Help context reported for this page.
        /// </summary>
        public override Guid UserContext => SmartPanelHelpConstants.TableSPSortingContext;
    }
}
