/*
 * Maintains the report explorer's tree model for a page report: a set of fixed root nodes (report
 * structure, document outline, data sources, parameters, slicers, embedded images, style sheets,
 * common values) whose children are rebuilt from the current report. Assigning ReportDesigner
 * connects the model to a designer, listens for report load or clear and for host unload, and
 * calls Rebuild. Rebuild registers the model as the host's IReportExplorerModel, fetches the host
 * services, rebuilds the tree and command dispatch, and restores the selection. Selecting a node
 * pushes the matching value to the designer's selection service, switches the designer tab, and
 * fills the outline with the page's or section's components; _ignoreDesignerSelectionChange keeps
 * that push from re-entering. Context menus, the Delete key, drag-and-drop and item editing are
 * routed to designer services or to the data-explorer menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;
using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;
using GrapeCity.QuaveRen.Design.ArDesigner.Commands;
using GrapeCity.QuaveRen.Design.ArDesigner.Console;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.ArDesigner.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.CommandProcessors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportSections;
using GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs.DataSet;
using GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs.DataSource;
using GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs.ReportParameter;
using GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs.ReportSlicer;
using GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs.StyleSheet;
using GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs.TextBoxDialog;
using GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs.Wizards.ParameterWizard;
using GrapeCity.QuaveRen.Design.DdrDesigner.Properties;
using GrapeCity.QuaveRen.Design.DdrDesigner.Resources.Localization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Context;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Item;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Serializer;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.PropertyGrid;
using GrapeCity.QuaveRen.Design.Infrastructure;
using GrapeCity.QuaveRen.Design.PageReportExplorer.ReportExplorer.Explorer;
using GrapeCity.QuaveRen.Design.PageReportExplorer.ReportExplorer.Localization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Resources.Localization;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    /// <inheritdoc />
    internal partial class DdrExplorerModel : ExplorerModelBase
    {
        /// <summary>
        /// The eight roots are created once in the constructor and never replaced; only their
        /// Children change. The structure root's Tag is where the current Report is read from (see
        /// Report).
        /// </summary>
        private readonly ExplorerItemBase _structureRoot;
        private readonly ExplorerItemBase _outlineRoot;
        private readonly ExplorerItemBase _dataSourcesRoot;
        private readonly ExplorerItemBase _parametersRoot;
        private readonly ExplorerItemBase _slicersRoot;
        private readonly ExplorerItemBase _imagesRoot;
        private readonly ExplorerItemBase _styleSheetsRoot;
        private readonly ExplorerItemBase _commonValuesRoot;

        private string _reportName;
        private Designer _reportDesigner;
        private bool _isDisposed;
        private bool _isFplReport;
        private PageReportModel.FixedPage _fixedPageToUpdate;
        /// <summary>
        /// Created on first use by the CommandProcessor property and reused afterwards.
        /// </summary>
        private ReportExplorerCommandProcessor _commandProcessor;
        internal int FOR_TESTS_ONLY_DataSetWrappingCount;
        /// <summary>
        /// Lets one selection change skip tab switching; the SelectedItem setter and
        /// ProcessContextMenu set it back to true.
        /// </summary>
        private bool _needSelectTab = true;

        private readonly Dictionary<string, bool> _isSharedDataSetAccessible = new Dictionary<string, bool>();

        /// <summary>
        /// Asks the user to confirm, using the selected node's label, so SelectedItem must not be
        /// null here. The kind checks are separate ifs rather than else-ifs, so each predicate that
        /// holds triggers its own removal.
        /// </summary>
        private void RemoveExplorerItem()
        {
            if (DeletePrompt.CheckIfUserCancelledDeletion(SelectedItem.Label))
                return;

            if (IsEmbeddedImageNodeSelected) RemoveEmbeddedImage();
            if (IsReportParameterNodeSelected) RemoveReportParameter();
            if (IsDataSourceNodeSelected) RemoveDataSource();
            if (IsDataSetNodeSelected) RemoveDataSet();
            if (IsEmbeddedStyleSheetNodeSelected) RemoveEmbeddedStyleSheet();
            if (IsReportSlicerNodeSelected) RemoveSlicer();
        }

        /// <summary>
        /// Data sources, data sets and embedded style sheets count as editable data items: their
        /// label is saved and data updates are paused while the editor is open. Afterwards updates
        /// resume and the data-sources subtree is rebuilt so the tree shows any changes.
        /// </summary>
        private void EditExplorerItem()
        {
            var isEditableDataItem = SelectedItem != null && (
                 SelectedItem.Tag is DataSource
                 || SelectedItem.Tag is DataSet
                 || SelectedItem.Tag is EmbeddedStyleSheet);

            var dataItemLabel = string.Empty;
            if (isEditableDataItem)
            {
                dataItemLabel = SelectedItem.Label;
                DisableDataUpdates();
            }

            if (IsEmbeddedStyleSheetNodeSelected)
            {
                EditEmbeddedStyleSheet();
            }
            else if (SelectedItem != null && SelectedItem.Tag is DataSource)
            {
                // Wraps the smart-panel edit of a data source. The finally block commits or rolls
                // back even if OpenSmartPanel throws, based on whether the last transaction was
                // committed.
                var componentUpdate = new ComponentUpdate(Report);
                try
                {
                    OpenSmartPanel();
                }
                finally
                {
                    if (LastTransactionCommitted)
                    {
                        componentUpdate.Commit();
                    }
                    else
                    {
                        componentUpdate.Rollback();
                    }
                }
            }
            else
            {
                // This branch reads SelectedItem.Parent, so it expects a selected node that has a
                // parent.
                var parentTag = SelectedItem.Parent.Tag;
                OpenSmartPanel();
            }

            // Other kinds of item need no subtree rebuild, so the method stops here.
            if (!isEditableDataItem) return;

            EnableDataUpdates();
            // Replaces every node under the data-sources root, so references to the old nodes,
            // including the selected one, no longer point into the tree.
            _dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);

            // If the item has been renamed, then search candidate by names. New dataItem instances are created when we call CreateDataSourcesSubtree(), so you can't search them by reference.
            if (SelectedItem == null)
            {
                SelectedItem = BreadthFirstFind(Roots, item => item.Label == dataItemLabel);
            }
        }

        internal bool CanUseLocalDataSources => true;

        /// <summary>
        /// The node images are virtual so a derived model can supply other icons. Because the
        /// constructor reads several of them, a derived class's overrides already take effect
        /// there.
        /// </summary>
        protected virtual Bitmap ReportNodeImage => Images.CmdReport;

        protected virtual Bitmap PageNodeImage => Images.NodeReportPage;

        protected virtual Bitmap DocumentOutlineNodeImage => Images.NodeDocumentOutline;

        protected virtual Bitmap DataSourcesNodeImage => Images.NodeDataSource;

        protected virtual Bitmap ParametersNodeImage => CommonResources.ReportSmartPanelParametersIconSmall;

        protected virtual Bitmap SlicersNodeImage => CommonResources.ReportSmartPanelSlicersIconSmall;

        protected virtual Bitmap EmbededImagesNodeImage => Images.CmdEmbededImages;

        protected virtual Bitmap EmbededImageNodeImage => CommonResources.EmbeddedImage.ToBitmap();

        protected virtual Bitmap EmbeddedStyleSheetsNodeImage => CommonResources.EmbeddedStyleSheets;

        protected virtual Bitmap EmbeddedStyleSheetNodeImage => CommonResources.EmbeddedStyleSheet;

        protected virtual Bitmap CommonValuesNodeImage => CommonResources.ReportSmartPanelGeneralIconSmall;

        protected virtual Bitmap DataSetNodeImage => CommonResources.dataSet;

        protected virtual Bitmap DataSourceNodeImage => CommonResources.CoreDataExplorerDataSource;

        protected virtual Bitmap FieldNodeImage => CommonResources.field;

        /// <summary>
        /// Body, page header and page footer nodes have no image by default.
        /// </summary>
        protected virtual Bitmap BodyNodeImage => null;

        protected virtual Bitmap PageHeaderNodeImage => null;

        protected virtual Bitmap PageFooterNodeImage => null;

        protected virtual Bitmap SharedDataSourceNodeImage => CommonResources.SharedDataSource;

        protected virtual Bitmap SharedDataSourceInvalidNodeImage => CommonResources.SharedDataSourceInvalid;

        protected virtual Bitmap DvChartAxisNodeImage => CommonResources.DVChartAxisIcon;

        protected virtual Bitmap DvChartFooterNodeImage => CommonResources.DVChartFooterIcon;

        protected virtual Bitmap DvChartHeaderNodeImage => CommonResources.DVChartHeaderIcon;

        protected virtual Bitmap DvChartPlotNodeImage => CommonResources.DVChartPlotIcon;

        protected virtual Bitmap DvChartLegendNodeImage => CommonResources.DVChartLegendIcon;

        protected virtual Bitmap DvChartPlotAreaNodeImage => CommonResources.DVChartPlotAreaIcon;

        /// <summary>
        /// Set by Rebuild to the designer host's service container and cleared by Demolish;
        /// GetService calls on this model resolve through it.
        /// </summary>
        public override IServiceProvider ServiceProvider { get; protected set; }

        /// <summary>
        /// Builds the eight roots with no children (NoItems), each with its RootTag and
        /// auto-expanded. The tree therefore starts empty and only gets content once a designer is
        /// assigned and Rebuild runs.
        /// </summary>
        public DdrExplorerModel()
        {
            _structureRoot = CreateExplorerItem(CommonResources.DdrReportExplorerReportNode, NoItems, RootTag.Structure, false, ReportNodeImage, true);
            _structureRoot.AutoExpand = true;

            _outlineRoot = CreateExplorerItem(CommonResources.DdrReportExplorerDocumentOutlineNode, NoItems, RootTag.Outline, false, DocumentOutlineNodeImage, true);
            _outlineRoot.AutoExpand = true;

            _dataSourcesRoot = CreateExplorerItem(CommonResources.DdrReportExplorerDataSourcesNode, NoItems, RootTag.DataSources, false, DataSourcesNodeImage, true);
            _dataSourcesRoot.AutoExpand = true;

            _parametersRoot = CreateExplorerItem(CommonResources.Parameters, NoItems, RootTag.Parameters, false, ParametersNodeImage, true);
            _parametersRoot.AutoExpand = true;

            _slicersRoot = CreateExplorerItem(CommonResources.Slicers, NoItems, RootTag.Slicers, false, SlicersNodeImage, true);
            _slicersRoot.AutoExpand = true;

            _imagesRoot = CreateExplorerItem(CommonResources.DdrReportExplorerEmbeddedImagesNode, NoItems, RootTag.Images, false, EmbededImagesNodeImage, true);
            _imagesRoot.AutoExpand = true;

            _styleSheetsRoot = CreateExplorerItem(CommonResources.DdrReportExplorerEmbeddedStyleSheetsNode, NoItems, RootTag.StyleSheets, false, EmbeddedStyleSheetsNodeImage, true);
            _styleSheetsRoot.AutoExpand = true;

            _commonValuesRoot = CreateExplorerItem(CommonResources.DdrReportExplorerCommonValuesNode, NoItems, RootTag.CommonValues, false, CommonValuesNodeImage, true);
            _commonValuesRoot.AutoExpand = true;

            Roots = CreateTree();
        }

        /// <summary>
        /// Null until the structure root's Tag holds a Report.
        /// </summary>
        internal Report Report => _structureRoot.Tag as Report;

        internal IEnumerable<IExplorerItem> OutlineChildren => _outlineRoot.Children;

        /// <summary>
        /// Stays null until a command dispatch is built; UpdateCommandsState uses a
        /// null-conditional call, so it does nothing before then.
        /// </summary>
        private ReportExplorerCommandDispatcher CommandDispatcher { get; set; }

        private ICommandProcessor CommandProcessor
        {
            get
            {
                return _commandProcessor ?? (_commandProcessor = new ReportExplorerCommandProcessor(this));
            }
        }

        /// <inheritdoc />
        public override IExplorerItem SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            // Assigning the current value does nothing. Otherwise the field is always updated, but
            // designer sync is skipped when there is no selection service, when a designer-driven
            // change is already running, or when the value isn't visible in the designer. That
            // early return also skips the tab switch, command update, outline refresh and event.
            set
            {
                if (_selectedItem == value)
                {
                    return;
                }
                _selectedItem = value;

                var valueToSelect = GetValueForSelectionService(_selectedItem);
                if (SelectionService == null || _ignoreDesignerSelectionChange || !Utils.GetDesignerVisible(valueToSelect as ReportItem))
                {
                    return;
                }

                // The flag is raised around the push so that any re-entrant set of SelectedItem
                // caused by the designer's selection change returns at the guard above instead of
                // pushing again.
                _ignoreDesignerSelectionChange = true;
                // A null value clears the designer selection by passing null instead of an array.
                SelectionService.SetSelectedComponents(valueToSelect != null ? new[] { valueToSelect } : null);
                _ignoreDesignerSelectionChange = false;

                if (_selectedItem != null)
                {
                    // When _needSelectTab is false, this change skips the tab switch and restores
                    // the flag, so only one selection is affected.
                    if(_needSelectTab)
                        SelectTab(_selectedItem.Tag);
                    else
                        _needSelectTab = true;
                    UpdateCommandsState();
                }

                // Both calls are needed: each returns early unless the value is of its own kind (a
                // page descriptor or a report section).
                UpdatePageSelection(valueToSelect);
                UpdateReportSectionSelection(valueToSelect as ReportSection);

                if (_selectedItem != null)
                {
                    RaiseSelectionChangedEvent();
                }
            }
        }

        /// <summary>
        /// Runs only for PageDescriptor values, which GetValueForSelectionService produces for
        /// pages in a fixed-page layout. It collapses every other direct child of the outline root
        /// to NoItems, then fills the selected node with wrapped components from the page.
        /// </summary>
        private void UpdatePageSelection(object valueToSelect)
        {
            if (valueToSelect == null)
                return;

            if (!(valueToSelect is PageDescriptor pageDescriptor))
                return;

            // Saves the selected node before the loop so the same node is refilled after its
            // siblings are cleared.
            var selectedItemCopy = _selectedItem;
            _outlineRoot.Children.Where(i => i != _selectedItem).ForEach(item =>
            {
                ((ExplorerItemBase)item).Children = NoItems;
            });

            if (selectedItemCopy != null)
            {
                UpdateDescendants((ExplorerItemBase)selectedItemCopy,
                    pageDescriptor.Page.Components.OfType<PageReportModel.IReportComponent>().Select(component => WrapComponent(component)).ToArray());
            }
        }

        /// <summary>
        /// Works like UpdatePageSelection, but for a report section. It fills the selected node in
        /// order: page header (if present), body, page footer (if present). For example, a section
        /// with no header gives two children: body, then footer.
        /// </summary>
        private void UpdateReportSectionSelection(ReportSection reportSection)
        {
            if (reportSection == null)
                return;

            var selectedItemCopy = _selectedItem;
            _outlineRoot.Children.Where(i => i != _selectedItem).ForEach(item =>
            {
                ((ExplorerItemBase)item).Children = NoItems;
            });

            if (selectedItemCopy != null)
            {
                var components = new List<PageReportModel.IReportComponent>();
                if (reportSection.Page.PageHeader != null)
                    components.Add(reportSection.Page.PageHeader);

                components.Add(reportSection.Body);

                if (reportSection.Page.PageFooter != null)
                    components.Add(reportSection.Page.PageFooter);

                UpdateDescendants((ExplorerItemBase)selectedItemCopy, components.Select(WrapComponent).ToArray());
            }
        }
        
        /// <summary>
        /// Maps a tree node to what the selection service should get. A null node, a null tag, or a
        /// tag whose type is in UnselectableTypes gives null. A Page gives the fixed-page
        /// designer's matching PageDescriptor when a tab service and that designer exist. Anything
        /// else gives the tag itself.
        /// </summary>
        private object GetValueForSelectionService(IExplorerItem selectedItem)
        {
            if (selectedItem == null)
                return null;

            var valueToSelect = selectedItem.Tag;
            if (valueToSelect == null)
                return null;
            
            if (UnselectableTypes.Any(type => type.IsInstanceOfType(valueToSelect)))
                return null;

            if (valueToSelect is PageReportModel.Page && TabPagesService != null)
            {
                var currentDesigner = Utils.GetFplDesigner(Report, DesignerHost);
                // The lambda compares with _selectedItem.Tag; both callers here pass
                // _selectedItem, so this is the same tag. First needs a matching descriptor and
                // throws if there is none.
                if (currentDesigner != null)
                    return currentDesigner.PageDescriptors.First(descriptor => descriptor.Page.Equals(_selectedItem.Tag));
            }

            return valueToSelect;
        }

        /// <summary>
        /// Tree nodes are tagged with Page objects, while the designer selects PageDescriptors.
        /// Unwrapping the descriptor lets a designer selection find its node.
        /// </summary>
        protected internal override ExplorerItemBase FindElementByTag(object tagValue)
        {
            return base.FindElementByTag((tagValue as PageDescriptor)?.Page ?? tagValue);
        }

        /// <inheritdoc />
        protected override void OnSelectedItemChanged()
        {
            var valueToSelect = GetValueForSelectionService(_selectedItem);
            UpdatePageSelection(valueToSelect);
            UpdateReportSectionSelection(valueToSelect as ReportSection);
            UpdateCommandsState();
            base.OnSelectedItemChanged();
        }

        /// <summary>
        /// Returns the position of the page among the fixed-page designer's descriptors, compared
        /// by reference, or -1 when there is no such designer or the page isn't found.
        /// </summary>
        private int GetPageIndex(Page page)
        {
            var designer = Utils.GetFplDesigner(Report, DesignerHost);
            if (designer == null)
                return -1;

            for (var i = 0; i < designer.PageDescriptors.Count; i++)
            {
                if (designer.PageDescriptors[i].Page == page)
                    return i;
            }

            return -1;
        }

        /// <inheritdoc />
        public override void ProcessDoubleClick(IExplorerItem item)
        {
        }

        /// <inheritdoc />
        public override void ProcessMouseClick(IExplorerItem item)
        {
            // A click on empty space (null item) is ignored; otherwise the designer switches to
            // the tab that shows the item.
            if (item == null)
                return;
            SelectTab(item.Tag);
        }

        /// <summary>
        /// Switch patterns are tested in order, so a Page takes the first case even if it also
        /// matches IComponent. Other components pick the tab of their report section, but only when
        /// _isFplReport is false.
        /// </summary>
        private void SelectTab(object tag)
        {
            if (tag == null || TabPagesService == null)
                return;

            switch (tag)
            {
                case Page page:
                    var pageIndex = GetPageIndex(page);
                    TabPagesService.SelectTab(pageIndex);
                    break;
                case IComponent component:
                    if (!_isFplReport)
                    {
                        var rs = Utils.GetReportSection(component);
                        // IndexOf gives -1 when the section isn't in Report.ReportSections, and
                        // that value is passed to SelectTab unchanged.
                        var index = Report.ReportSections.IndexOf(rs);
                        TabPagesService.SelectTab(index);
                    }
                    break;
            }
        }

        /// <inheritdoc />
        public override void ProcessContextMenu(IExplorerItem item, Point screenMouseCoords)
        {
            // Data sets never get a designer component menu. A tag that isn't an IComponent
            // becomes null, so TryShowComponentMenu returns false and the data-menu checks below
            // run.
            if (!(item.Tag is IDataSet) && TryShowComponentMenu(item.Tag as IComponent, screenMouseCoords))
                return;

            // The data-explorer menu is shown for the data-related roots themselves, or for any
            // node whose tag is found somewhere under one of them.
            if (ReferenceEquals(item, _imagesRoot) || ReferenceEquals(item, _dataSourcesRoot) ||
                ReferenceEquals(item, _parametersRoot) || ReferenceEquals(item, _styleSheetsRoot) ||
                ReferenceEquals(item, _slicersRoot) || BreadthFirstFind(_imagesRoot.Children, item.Tag) != null ||
                BreadthFirstFind(_parametersRoot.Children, item.Tag) != null ||
                BreadthFirstFind(_slicersRoot.Children, item.Tag) != null ||
                BreadthFirstFind(_dataSourcesRoot.Children, item.Tag) != null ||
                BreadthFirstFind(_styleSheetsRoot.Children, item.Tag) != null)
            {
                // Command states are refreshed first so the menu shows the right enabled commands
                // for the clicked node.
                UpdateCommandsState();
                this.GetService<System.ComponentModel.Design.IMenuCommandService>("No MenuCommandService!")?.ShowContextMenu(DdrCommands.DataExplorerMenuCommand, screenMouseCoords.X, screenMouseCoords.Y);
            }
            _needSelectTab = true;
        }

        private void UpdateCommandsState()
        {
            // Asks the command processor for the state of each command the dispatcher manages.
            CommandDispatcher?.UpdateCommandState((menuCommand) => CommandProcessor.GetCommandState(menuCommand));
        }

        /// <summary>
        /// True only when a node is selected, the master-content service is available, the current
        /// report isn't a master, and the node's tag is a data set, data source, embedded image,
        /// parameter or embedded style sheet owned by the master. Each "as" cast yields null for
        /// tags of other types.
        /// </summary>
        internal bool IsSelectedItemFromMasterReport =>
            _selectedItem != null && this.GetService<IMasterContentService>("Unable to retrieve IMasterContentService") is IMasterContentService service && !service.IsMaster &&
            (service.GetOwner(SelectedItem.Tag as DataSet) == ItemOwners.Master ||
             service.GetOwner(SelectedItem.Tag as DataSource) == ItemOwners.Master ||
             service.GetOwner(SelectedItem.Tag as EmbeddedImage) == ItemOwners.Master ||
             service.GetOwner(SelectedItem.Tag as ReportParameter) == ItemOwners.Master ||
             service.GetOwner(SelectedItem.Tag as EmbeddedStyleSheet) == ItemOwners.Master)
            ;

        /// <summary>
        /// Shows the designer's own context menu for a component. A Page is replaced by its Parent
        /// before the designer is looked up. Returns true only when both the UI service and a
        /// designer exist.
        /// </summary>
        private bool TryShowComponentMenu(IComponent component, Point coords)
        {
            if (component == null || ServiceProvider == null)
                return false;
            var hostService = this.GetService<System.ComponentModel.Design.IDesignerHost>("Unable to retrieve IDesignerHost");
            if (hostService == null)
                return false;
            var uiService = this.GetService<CoreUIService>("Failed to get CoreUIService");
            if (component is Page)
            {
                component = (component as Page).Parent;
            }
            var designer = hostService.GetDesigner(component);
            Guid uiContext;
            if (designer is GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportDesigner)
            {
                uiContext = CommandConstants.ReportUIContext;
            }
            else if (designer is ReportSectionDesigner)
            {
                uiContext = CommandConstants.ReportSectionUIContext;
            }
            else
            {
                // Components use their glyph's UI context, or the default one; chart parts then
                // override this with the chart context because this check comes last.
                uiContext = (designer as ReportComponentDesigner)?.ControlGlyph.UIContext ??
                            CommandConstants.DefaultUIContext;
                if (designer is DvChartPartDesigner)
                    uiContext = CommandConstants.DvChartUIContext;
            }

            if (uiService != null && designer != null)
            {
                uiService.ShowContextMenu(component, uiContext, coords);
                return true;
            }

            return false;
        }

        /// <inheritdoc cref="ExplorerModelBase.ProcessKeyDown"/>
        public override void ProcessKeyDown(Keys key)
        {
            // Only Delete is handled, and only for report items or page headers and footers. It is
            // forwarded to the owning report-definition designer's command processor, so deletion
            // follows the designer's own rules.
            if (key == Keys.Delete && _selectedItem != null)
            {
                if (_selectedItem.Tag is ReportItem || _selectedItem.Tag is PageHeaderFooter)
                {
                    Utils.GetReportDefinitionDesigner(_selectedItem.Tag as IComponent).CommandProcessor.ProcessCmdKey(key);
                }
            }
        }

        /// <inheritdoc cref="ExplorerModelBase.GetItemDragnDropValue"/>
        public override object GetItemDragnDropValue(IExplorerItem item)
        {
            // Builds a two-level data object: the root navigator is the collection that owns the
            // item, and its single child is the item itself. For example, dragging a
            // ReportParameter gives Report.ReportParameters as the root and the parameter as the
            // child node. Items of other kinds use the Report as their owner.
            var dataObjService = this.GetService<IDataObjectService>("Unable to retrieve IDataObjectService");
            object branchOwner = Report;
            if (item.Tag is ReportParameter)
                branchOwner = Report.ReportParameters;
            else
                if (item.Tag is PageReportModel.EmbeddedImage || item.Tag is Rdl.Themes.Image)
                    branchOwner = Report.EmbeddedImages;
                else
                    if (item.Tag is SchemaFieldImp)
                        branchOwner = ((SchemaFieldImp)item.Tag).DataSet;

            var dataObjNavigator = dataObjService.CreateDataObjectNavigator(DataObjectNavigator.Category.ReportData, branchOwner);
            dataObjNavigator.Nodes.Add(dataObjService.CreateDataObjectNavigator(DataObjectNavigator.Category.ReportData, item.Tag));
            return new DataObject(dataObjNavigator);
        }

        /// <summary>
        /// Variable holds the designer with which the connection was established.
        /// </summary>
        public override Designer ReportDesigner
        {
            get { return _reportDesigner; }
            set
            {
                // The order matters: the Unsubscribe calls read _reportDesigner, so they must run
                // before the new designer is assigned to detach the old one's handlers. Queued
                // update actions are cleared so none run against the new designer. Setting null
                // only disconnects; it does not rebuild the tree.
                if (_reportDesigner == value)
                {
                    return;
                }
                UnsubscribeDesignerEvents();
                UnsubscribeEvents();
                ClearUpdateActionsQueue();
                _reportDesigner = value;
                SubsrcibeDesignerEvents();

                if (_reportDesigner!=null)
                    Rebuild();

                UpdateCommandsState();
            }
        }

        /// <summary>
        /// Listens for layout changes (to rebuild on load or clear) and for host unload (to release
        /// services).
        /// </summary>
        private void SubsrcibeDesignerEvents()
        {
            if (_reportDesigner == null)
                return;

            _reportDesigner.LayoutChanged += ReportDesignerLayoutChanged;
            _reportDesigner.DesignerHostUnload += DesignerHostUnloadHandler;
        }

        private void UnsubscribeDesignerEvents()
        {
            if (_reportDesigner == null)
                return;

            _reportDesigner.LayoutChanged -= ReportDesignerLayoutChanged;
            _reportDesigner.DesignerHostUnload -= DesignerHostUnloadHandler;
        }

        private void DesignerHostUnloadHandler(object sender, EventArgs e)
        {
            Demolish();
        }

        /// <summary>
        /// Unsubscribes and clears the service references so the model stops reacting to an
        /// unloaded host. The tree and _reportDesigner are left as they are.
        /// </summary>
        private void Demolish()
        {
            UnsubscribeEvents();
            ServiceProvider = null;
            NotificationService = null;
            MasterContentService = null;
            SelectionService = null;
            TypeResolver = null;
            PageReport = null;
        }

        private void ReportDesignerLayoutChanged(object sender, LayoutChangedArgs e)
        {
            // Only clearing or loading the report changes the whole structure; other layout
            // changes are ignored here.
            if (e.Type != LayoutChangeType.ReportClear && e.Type != LayoutChangeType.ReportLoad)
                return;
            Rebuild();
        }

        /// <summary>
        /// Does nothing unless the designer has a host whose root component is a PageReport.
        /// Otherwise it registers this model in the host's container, replacing any earlier
        /// registration, and unsubscribes from the old services before swapping them in. It then
        /// fetches the new services, subscribes, and rebuilds the tree and command dispatch.
        /// </summary>
        private void Rebuild()
        {
            var hostService = _reportDesigner.DesignerHost;
            if (hostService == null)
                return;

            if (!(hostService.RootComponent is PageReport pr))
                return;

            var services = GetService<System.ComponentModel.Design.IServiceContainer>(hostService, "Unable to retrieve IServiceProvider");

            if (services.GetService(typeof(IReportExplorerModel)) != null)
            {
                services.RemoveService(typeof (IReportExplorerModel));
                services.AddService(typeof(IReportExplorerModel), this);
            }
            else
            {
                services.AddService(typeof(IReportExplorerModel), this);
            }
            UnsubscribeEvents();
            // All later this.GetService calls resolve through the host container from here on.
            ServiceProvider = services;

            NotificationService = this.GetService<CoreNotificationService>("Unable to retrieve CoreNotificationService");

            MasterContentService = this.GetService<IMasterContentService>("Unable to retrieve IMasterContentService");

            SelectionService = this.GetService<System.ComponentModel.Design.ISelectionService>("Unable to retrieve ICoreSelectionTrackService");
            TabPagesService = ServiceProvider.GetService(typeof(ITabPagesService)) as ITabPagesService;

            UndoService = this.GetService<UndoService>("Unable to retrieve UndoService");
            // The type resolver comes from the global services rather than the host container.
            TypeResolver = GlobalServices.Instance.GetService(typeof(TypeResolver)) as TypeResolver;

            SubscribeEvents();

            UpdateReportDefinitionProperty();
            // The tree is rebuilt after the report definition is updated, so the new nodes reflect
            // the loaded report.
            Roots = CreateTree();

            RebuildCommandDispatch();

            EnableDataUpdates();

            // Sets the field directly instead of using the setter, so the designer's current
            // primary selection is mirrored without being pushed back and without switching tabs.
            // FindElementByTag unwraps a PageDescriptor to its Page.
            _selectedItem = FindElementByTag(SelectionService.PrimarySelection);
            Refresh();
        }
    }
}
