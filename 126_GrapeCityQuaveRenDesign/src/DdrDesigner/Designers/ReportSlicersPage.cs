/*
 * Builds a designer page for editing a report's slicers: a list with a collection toolbar, and a
 * two-step smart panel that edits the selected slicer. A sortable view model wraps the designer's
 * slicer collection and fills the list box. When its selection changes, the chosen slicer goes to
 * the general page and its default value goes to the default values page. The editor is built
 * before the view model so that both pages exist when the first selection arrives.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel.Base;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal sealed class ReportSlicersPage : ReportPageBase
    {
        private readonly ReportDesigner _root;

        private ReportSlicerGeneralPage _generalPage;

        private DefaultValuesPage _defaultValuesPage;

        private readonly SmartPanelControl _child;
        private readonly ListBoxEx _list;

        private readonly DesignReportSlicersCollection _collection;
        private readonly SortableCollectionViewModel<ReportSlicer, DesignReportSlicer> _viewModel;

        public ReportSlicersPage(ReportDesigner root, ReportSlicer selectedSlicer)
            : base(root, true)
        {
            // _root must be set before CreateItemEditor, which passes it to the wizard pages.
            _root = root;
            _collection = root.DesignerProperties.ReportSlicers;

            // Creating the editor also assigns _generalPage and _defaultValuesPage, which
            // UpdateEditor dereferences.
            _child = CreateItemEditor();

            _viewModel = new SortableCollectionViewModel<ReportSlicer, DesignReportSlicer>(_collection);
            // The handler is attached before SelectedItem is assigned, so the initial choice can
            // reach the editor.
            _viewModel.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(_viewModel.SelectedItem))
                {
                    UpdateEditor(_viewModel.SelectedItem);
                }
            };
            // A given slicer is matched by its underlying component, and if none matches the
            // selection is null. With no slicer given, the first item is selected, or null when
            // the collection is empty.
            _viewModel.SelectedItem = selectedSlicer != null
                ? _collection.FirstOrDefault(x => x.Component == selectedSlicer)
                : _collection.FirstOrDefault();

            var via = new CollectionToolbar(_viewModel, ServiceProvider);
            _list = new ListBoxEx(ServiceProvider, null)
            {
                BorderStyle = BorderStyle.None,
                DisplayMember = "Name",
                ValueMember = "Name"
            };
            _viewModel.BindToListBox(_list);
            var g = new AssociatedControlGroup(via, _list, ServiceProvider);

            SuspendLayout();
            Controls.Add(g);
            Controls.Add(_child);
            ResumeLayout();
        }

        private void UpdateEditor(DesignReportSlicer selectedItem)
        {
            // A null selection disables the editor and clears both pages.
            _child.Enabled = selectedItem != null;
            _generalPage.SetSlicer(selectedItem);
            _defaultValuesPage.SetComponent(selectedItem?.DefaultValue);
        }

        private SmartPanelControl CreateItemEditor()
        {
            var spc = new SmartPanelControl(ServiceProvider)
            {
                WizardGroup = BuildReportSlicerChildSmartPanel(_root),
                Style = SmartPanelStyle.DocumentView,
                Enabled = false,
                Height = 500,
                AutoSize = true
            };
            // Only the height is applied, keeping the panel 500 pixels tall.
            spc.SetBounds(0, 0, 0, 500, System.Windows.Forms.BoundsSpecified.Height);
            return spc;
        }

        private WizardGroup BuildReportSlicerChildSmartPanel(ReportDesigner report)
        {
            var wg = new WizardGroup(null, null, report.Component.Site);
            wg.Steps.Add(new WizardStep(wg, _generalPage = new ReportSlicerGeneralPage(report), ReportSmartPanel.ReportSmartPanelSlicersGeneralPageTitle, ReportSmartPanel.General_16));
            wg.Steps.Add(new WizardStep(wg, _defaultValuesPage = new DefaultValuesPage(report), ReportSmartPanel.ReportSmartPanelSlicersDefaultValuesPageTitle, CommonResources.ReportSmartPanelSlicersIconSmall));
            // The general page can turn the other wizard tabs on or off.
            _generalPage.EnableDisable += b =>
            {
                _child.SetStateOfNonactiveTabs(b);
            };
            return wg;
        }
    }
}
