/*
 * Builds the General tab of a table's smart panel as a stack of property editors. The stack holds
 * the data set name editor, the NewSection editor, page break options (skipped when
 * Utils.IsFplReport is true for the table) and a header/footer block. The nested
 * HeaderFooterEditor binds three editors to the table header's and footer's RepeatOnNewPage and to
 * the table's PreventOrphanedFooter. After each edit it reports a component change to the
 * designer's IComponentChangeService.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using NewSectionGeneralTab = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    internal sealed class TableGeneralPage : TablePageBase
    {
        public TableGeneralPage(TableDesigner tableDesigner) : base(tableDesigner, "General_Panel")
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            using (new SuspendLayoutTransaction(this))
            {
                Controls.Clear();

                var dataSetEditor = new ReportItemNameTooltipDataSetNameEditor(ServiceProvider, Table);
                Controls.Add(dataSetEditor);

                var newSectionCB = new TypedValueEditor(ServiceProvider,
                    LayoutStyle.NoLabel, NewSectionGeneralTab.NewSectionGeneralTab,
                    Table, "NewSection");
                Controls.Add(newSectionCB);

                if (!Utils.IsFplReport(Table))
                {
                    var pageBreaksEditor = new PageBreaksEditor(ServiceProvider, Table,
                        TableSmartPanel.InsertPageBreakBeforeTable,
                        TableSmartPanel.InsertPageBreakAfterTable,
                        TableSmartPanel.FitTableOnSinglePage);
                    Controls.Add(pageBreaksEditor);
                }
                var headerFooterEditor = new TableGeneralPage.HeaderFooterEditor(ServiceProvider, Table);
                Controls.Add(headerFooterEditor);
                ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
            }
        }

        public override Guid UserContext => SmartPanelHelpConstants.TableSPGeneralContext;

        internal class HeaderFooterEditor : DesignerActionContainer
        {
            private LabelEx _editorLabel;

            private TypedValueEditor
                _typedValueRepeatHeader
                    ,
                _typedValueRepeatFooter
                ,
                _typedValuePreventOrphanedFooter;

            private readonly GrapeCity.QuaveRen.PageReportModel.Table _table;

            /// <summary>
            /// Throws ArgumentNullException for a null table.
            /// </summary>
            public HeaderFooterEditor(IServiceProvider provider, GrapeCity.QuaveRen.PageReportModel.Table table)
                : base(provider)
            {
                if (table == null)
                {
                    throw new ArgumentNullException("table");
                }

                _table = table;
                InitializeComponent();
            }

            private void InitializeComponent()
            {
                _editorLabel = new LabelEx(ServiceProvider, null);

                _typedValueRepeatHeader = new TypedValueEditor(
                    ServiceProvider,
                    LayoutStyle.NoLabel,
                    TableSmartPanel.RepeatHeaderRow,
                    _table.Header,
                    "RepeatOnNewPage");

                _typedValueRepeatFooter = new TypedValueEditor(
                    ServiceProvider,
                    LayoutStyle.NoLabel,
                    TableSmartPanel.RepeatFooterRow,
                    _table.Footer,
                    "RepeatOnNewPage");

                _typedValuePreventOrphanedFooter = new TypedValueEditor(
                    ServiceProvider,
                    LayoutStyle.NoLabel,
                    TableSmartPanel.PreventOrphanedFooter,
                    _table,
                    "PreventOrphanedFooter");

                using (new SuspendLayoutTransaction(this))
                {
                    Controls.Clear();

                    _editorLabel.TabStop = false;
                    _editorLabel.Text = TableSmartPanel.HeaderFooter;

                    _typedValueRepeatHeader.ValueChanged += OnValueChanged;
                    _typedValueRepeatHeader.Indentions = 1;
                    _typedValueRepeatFooter.ValueChanged += OnValueChanged;
                    _typedValueRepeatFooter.Indentions = 1;
                    _typedValuePreventOrphanedFooter.ValueChanged += OnValueChanged;
                    _typedValuePreventOrphanedFooter.Indentions = 1;

                    Controls.Add(_editorLabel);
                    Controls.Add(_typedValueRepeatHeader);
                    Controls.Add(_typedValueRepeatFooter);
                    Controls.Add(_typedValuePreventOrphanedFooter);

                    ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
                }
            }

            /// <summary>
            /// Shared by all three editors. An unsited table, or a missing change service, causes a
            /// silent return.
            /// </summary>
            private void OnValueChanged(object sender, EventArgs e)
            {
                if (_table == null || _table.Site == null)
                {
                    return;
                }

                var changeService = _table.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (changeService == null)
                {
                    return;
                }

                // The member, old value and new value are passed as null, so only the fact that
                // the table changed is reported.
                changeService.OnComponentChanged(_table, null, null, null);
            }
        }
    }
}
