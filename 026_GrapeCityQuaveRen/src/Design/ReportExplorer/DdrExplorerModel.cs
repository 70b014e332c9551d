/*
 * Builds and maintains the tree model behind a report explorer panel for page reports. The tree
 * has a report outline, data sources with their data sets and fields, parameters, embedded and
 * theme images, embedded style sheets, and common global values. Attaching a report designer
 * triggers Rebuild, which registers the model as a service, gathers the designer services and
 * subscribes to their events. From then on, component add, remove, change, rename, undo and
 * tab-change notifications update subtrees either at once or through a keyed queue that is flushed
 * when a designer transaction closes. Explorer commands reach the model through a command
 * dispatcher and processor. The add, edit and remove flows open a smart panel and then commit or
 * roll back depending on how the last designer transaction closed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Image = System.Drawing.Image;
using ThemeImage = GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Image;
using DesignerActionUI = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    /// <summary>
    /// Keeps seven root nodes. The structure root is the single top-level node and parents the
    /// other six. Its Tag holds the current Report, so most methods read the report through it. The
    /// roots are created once in the constructor and only their Children are replaced afterwards,
    /// so references to them stay valid across rebuilds.
    /// </summary>
    internal class DdrExplorerModel : ExplorerModelBase
    {
        /// <summary>
        /// Incremented by the two-argument WrapDataSet each time it builds a data set node whose
        /// fields load asynchronously. A full rebuild of the data sources subtree with three data
        /// sets raises it by three.
        /// </summary>
        internal int FOR_TESTS_ONLY_DataSetWrappingCount = 0;
        /// <summary>
        /// Its Tag is set to the report in CreateTree and read back by the Report property. Before
        /// the first rebuild the Tag is unset, so Report is null.
        /// </summary>
        private readonly ExplorerItemBase _structureRoot;
        private readonly ExplorerItemBase _outlineRoot;
        private readonly ExplorerItemBase _dataSourcesRoot;
        private readonly ExplorerItemBase _parametersRoot;
        private readonly ExplorerItemBase _imagesRoot;
        private readonly ExplorerItemBase _styleSheetsRoot;
        private readonly ExplorerItemBase _commonValuesRoot;
        private string _reportName;
        private Designer _reportDesigner;
        /// <summary>
        /// One-shot switch checked by the SelectedItem setter. HandlePages clears it so that
        /// selecting a page node does not switch the designer tab back. The setter resets it to
        /// true after skipping one tab switch.
        /// </summary>
        private bool _needSelectTab = true;
        private bool _isDisposed;
        /// <summary>
        /// Set by UpdateReportDefinitionProperty when the loaded report is a fixed-page report. It
        /// is one of the three conditions in IsFixedPageUndoInProgress.
        /// </summary>
        private bool _isFplReport;
        /// <summary>
        /// A fixed page whose change arrived while an UndoService exists. It is handled later by
        /// UndoListChangedHandler or UndoneHandler and then cleared, so HandlePages runs after the
        /// undo bookkeeping instead of inside the change notification.
        /// </summary>
        private FixedPage _fixedPageToUpdate;
        /// <summary>
        /// Created lazily by the CommandProcessor property. RebuildCommandDispatch resets it to
        /// null so the next use builds a fresh processor.
        /// </summary>
        private ReportExplorerCommandProcessor _commandProcessor;
        private readonly Dictionary<string, bool> _isSharedDataSetAccessible = new Dictionary<string, bool>();

        /// <summary>
        /// Runs for the Remove command. After the user confirms, each remover tests the selected
        /// node's tag type and does nothing on a mismatch, so only the remover matching the
        /// selection acts. Cancelling the prompt leaves the report unchanged.
        /// </summary>
        private void RemoveExplorerItem()
        {
            if (ArDesigner.Dialogs.DeletePrompt.CheckIfUserCancelledDeletion(new[] { SelectedItem.Label }))
                return;

            if (IsEmbeddedImageNodeSelected)
                RemoveEmbeddedImage();

            if (IsReportParameterNodeSelected)
                RemoveReportParameter();

            if (IsDataSourceNodeSelected)
                RemoveDataSource();

            if (IsDataSetNodeSelected)
                RemoveDataSet();

            if (IsEmbeddedStyleSheetNodeSelected)
                RemoveEmbeddedStyleSheet();
        }

        private void EditExplorerItem()
        {
            // Only data source, data set and style sheet nodes need the data subtree rebuilt and
            // the selection restored afterwards. The label is kept because the edit can replace
            // the node objects.
            var updateDataItem = SelectedItem != null && (SelectedItem.Tag is DataSource ||
                                                          SelectedItem.Tag is DataSet ||
                                                          SelectedItem.Tag is EmbeddedStyleSheet);
            var dataItemLabel = string.Empty;
            if (updateDataItem)
            {
                dataItemLabel = SelectedItem.Label;
                // While the smart panel edits the item, OnComponentChangedHandler must not rebuild
                // the data sources subtree under the open panel. Data updates stay off until
                // EnableDataUpdates further down.
                DisableDataUpdates();
            }

            if (IsEmbeddedStyleSheetNodeSelected)
            {
                EditEmbeddedStyleSheet();
            }
            else if (SelectedItem != null && SelectedItem.Tag is DataSource)
            {
                // The data source edit is wrapped in its own ComponentUpdate. It is committed or
                // rolled back from LastTransactionCommitted, which HostTransactionClosedHandler
                // sets when the panel's designer transaction closes.
                var dataSourceUpdate = new ComponentUpdate(Report);
                try
                {
                    OpenSmartPanel();
                }
                finally
                {
                    if (LastTransactionCommitted)
                    {
                        dataSourceUpdate.Commit();
                    }
                    else
                    {
                        dataSourceUpdate.Rollback();
                    }
                }
            }
            else
            {
                OpenSmartPanel();
            }

            if (updateDataItem)
            {
                EnableDataUpdates();
                // Rebuilds the subtree once after the edit, because changes made while data
                // updates were disabled were not applied to the tree.
                _dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);
                // If the rebuild left nothing selected, the first node found breadth-first with
                // the old label is selected again. With two nodes of the same label, the shallower
                // or earlier one wins.
                if (SelectedItem == null)
                    SelectedItem = BreadthFirstFind(Roots, item => item.Label == dataItemLabel);
            }
        }
        /// <summary>
        /// Refreshes every explorer menu command from the processor's state handlers. Before the
        /// first Rebuild no dispatcher exists and the call does nothing.
        /// </summary>
        private void UpdateCommandsState()
        {
            var dispatcher = CommandDispatcher;
            dispatcher?.UpdateCommandState(menuCommand => CommandProcessor.GetCommandState(menuCommand));
        }

        internal bool CanUseLocalDataSources => true;

        /// <summary>
        /// The node images are virtual so a derived model can supply other icons. CreateTree,
        /// WrapComponent and the subtree builders read them each time a node is built.
        /// </summary>
        protected virtual Bitmap ReportNodeImage => Images.CmdReport;

        protected virtual Bitmap PageNodeImage => Images.NodeReportPage;

        protected virtual Bitmap DocumentOutlineNodeImage => Images.NodeDocumentOutline;

        protected virtual Bitmap DataSourcesNodeImage => Images.NodeDataSource;

        protected virtual Bitmap ParametersNodeImage => CommonResources.ReportSmartPanelParametersIconSmall;

        protected virtual Bitmap EmbededImagesNodeImage => Images.CmdEmbededImages;

        protected virtual Bitmap EmbededImageNodeImage => CommonResources.EmbeddedImage.ToBitmap();

        protected virtual Bitmap EmbeddedStyleSheetsNodeImage => CommonResources.EmbeddedStyleSheets;

        protected virtual Bitmap EmbeddedStyleSheetNodeImage => CommonResources.EmbeddedStyleSheet;

        protected virtual Bitmap CommonValuesNodeImage => CommonResources.ReportSmartPanelGeneralIconSmall;

        protected virtual Bitmap DataSetNodeImage => CommonResources.dataSet;

        protected virtual Bitmap DataSourceNodeImage => CommonResources.CoreDataExplorerDataSource;

        protected virtual Bitmap FieldNodeImage => CommonResources.field;

        /// <summary>
        /// Body, page header and page footer nodes get no image unless a derived class overrides
        /// these. WrapComponent overwrites the type image with them.
        /// </summary>
        protected virtual Bitmap BodyNodeImage => null;

        protected virtual Bitmap PageHeaderNodeImage => null;

        protected virtual Bitmap PageFooterNodeImage => null;

        protected virtual Bitmap SharedDataSourceNodeImage => CommonResources.SharedDataSource;

        protected virtual Bitmap SharedDataSourceInvalidNodeImage => CommonResources.SharedDataSourceInvalid;

        /// <summary>
        /// Creates all root nodes with empty children and auto-expand on. CreateTree then returns
        /// NoItems because no designer is attached yet, so the tree stays empty until the
        /// ReportDesigner setter runs Rebuild.
        /// </summary>
        public DdrExplorerModel()
        {
            _structureRoot = CreateExplorerItem(CommonResources.DdrReportExplorerReportNode,
                NoItems,
                RootTag.Structure, false,
                ReportNodeImage);
            _structureRoot.AutoExpand = true;

            _outlineRoot = CreateExplorerItem(
                CommonResources.DdrReportExplorerDocumentOutlineNode,
                NoItems,
                RootTag.Outline,
                false,
                DocumentOutlineNodeImage);
            _outlineRoot.AutoExpand = true;

            _dataSourcesRoot = CreateExplorerItem(
                CommonResources.DdrReportExplorerDataSourcesNode,
                NoItems,
                RootTag.DataSources,
                false,
                DataSourcesNodeImage);
            _dataSourcesRoot.AutoExpand = true;

            _parametersRoot = CreateExplorerItem(
               CommonResources.Parameters,
                NoItems,
                RootTag.Parameters,
                false,
                ParametersNodeImage);
            _parametersRoot.AutoExpand = true;

            _imagesRoot = CreateExplorerItem(
                CommonResources.DdrReportExplorerEmbeddedImagesNode,
                NoItems,
                RootTag.Images,
                false,
                EmbededImagesNodeImage);
            _imagesRoot.AutoExpand = true;

            _styleSheetsRoot = CreateExplorerItem(
                CommonResources.DdrReportExplorerEmbeddedStyleSheetsNode,
                NoItems,
                RootTag.StyleSheets,
                false,
                EmbeddedStyleSheetsNodeImage);
            _styleSheetsRoot.AutoExpand = true;

            _commonValuesRoot = CreateExplorerItem(
                CommonResources.DdrReportExplorerCommonValuesNode,
                NoItems,
                RootTag.CommonValues,
                false,
                CommonValuesNodeImage);
            _commonValuesRoot.AutoExpand = true;

            Roots = CreateTree();
        }

        internal Report Report => _structureRoot.Tag as Report;

        internal IEnumerable<IExplorerItem> OutlineChildren => _outlineRoot.Children;

        private ReportExplorerCommandDispatcher CommandDispatcher { get; set; }

        /// <summary>
        /// Built on first use, after RebuildCommandDispatch has discarded any earlier instance. The
        /// processor keeps a reference back to this model.
        /// </summary>
        private ICommandProcessor CommandProcessor => _commandProcessor ?? (_commandProcessor = new ReportExplorerCommandProcessor(this));

        /// <summary>
        /// Assigning a new node can switch the fixed-page tab, refresh command states, repopulate
        /// the outline for a page descriptor, and push the node's tag to the designer selection
        /// service. Assigning the same reference again does nothing.
        /// </summary>
        public override IExplorerItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (ReferenceEquals(_selectedItem, value))
                    return;

                _selectedItem = value;
                if (_selectedItem != null)
                {
                    // When _needSelectTab was cleared by HandlePages, the tab switch is skipped
                    // once and the flag is re-armed for the next assignment.
                    if (_needSelectTab)
                        SelectTab(_selectedItem.Tag as Page);
                    else
                        _needSelectTab = true;
                    UpdateCommandsState();
                }
                // Tags of UnselectableTypes map to null. A Page maps to its PageDescriptor so that
                // the designer can navigate to the page.
                var valueToSelect = GetValueForSelectionService(_selectedItem);
                UpdatePageSelection(valueToSelect);

                // The method stops here without raising SelectionChanged when no selection service
                // exists, when a push is already in progress, or when the target report item's
                // designer is hidden.
                if (SelectionService == null || _ignoreDesignerSelectionChange ||
                    !Utils.GetDesignerVisible(valueToSelect as ReportItem))
                    return;

                // The flag stays raised while the selection service is updated. Any nested
                // SelectedItem assignment during that call then returns before pushing again,
                // which stops a loop between the explorer and the designer.
                _ignoreDesignerSelectionChange = true;
                SelectionService.SetSelectedComponents(valueToSelect != null ? new object[] { valueToSelect } : null);
                _ignoreDesignerSelectionChange = false;

                if (_selectedItem != null)
                    RaiseSelectionChangedEvent();
            }
        }

        /// <summary>
        /// Runs only when a PageDescriptor is selected. Every other outline node's children are
        /// emptied, and the selected node is repopulated from the page's components, so only the
        /// chosen page shows its contents.
        /// </summary>
        private void UpdatePageSelection(object valueToSelect)
        {
            if (valueToSelect == null)
                return;

            var pageDescriptor = valueToSelect as PageDescriptor;
            if (pageDescriptor == null)
                return;

            var oldSelection = _selectedItem;
            // Each outline child other than the selected node gets NoItems. In a fixed-page report
            // those children are the page nodes.
            Helper.ForEach(_outlineRoot.Children.Where(i => i != _selectedItem), item => ((ExplorerItemBase) item).Children = NoItems);
            // UpdateDescendants reuses existing nodes whose tags match, so item nodes that are
            // already expanded keep their objects.
            if (oldSelection != null)
                UpdateDescendants((ExplorerItemBase)oldSelection, pageDescriptor.Page.Components.OfType<IReportComponent>().Select(a => WrapComponent(a)).ToArray());
        }

        /// <summary>
        /// Maps a node to the object handed to the selection service. It returns null for a missing
        /// node, a null tag or an unselectable tag type, a PageDescriptor for a page when a tab
        /// service and a fixed-page designer exist, and otherwise the tag itself.
        /// </summary>
        private object GetValueForSelectionService(IExplorerItem selectedItem)
        {
            if (selectedItem == null)
                return null;

            var val = selectedItem.Tag;
            if (val == null)
                return null;

            if (UnselectableTypes.Any(type => type.IsInstanceOfType(val)))
                return null;

            // If the page is selected, try to find PageDescriptor to initiate navigating to the page
            if (val is Page && (FplTabPagesService != null))
            {
                var designer = Utils.GetFplDesigner(Report, DesignerHost);
                if (designer != null)
                    return designer.PageDescriptors.First(descriptor => descriptor.Page.Equals(_selectedItem.Tag));
            }

            return val;
        }

        /// <summary>
        /// The designer can report a PageDescriptor as its selection. The tree tags page nodes with
        /// the Page itself, so the descriptor is unwrapped before the base search.
        /// </summary>
        protected internal override ExplorerItemBase FindElementByTag(object tagValue)
        {
            var pageDescriptor = tagValue as PageDescriptor;
            var val = pageDescriptor != null ? pageDescriptor.Page : tagValue;
            return base.FindElementByTag(val);
        }

        /// <summary>
        /// Repeats the page-outline and command-state refresh from the setter for selection changes
        /// announced through this override, then lets the base raise its notifications.
        /// </summary>
        protected override void OnSelectedItemChanged()
        {
            var valueToSelect = GetValueForSelectionService(_selectedItem);
            UpdatePageSelection(valueToSelect);
            UpdateCommandsState();
            base.OnSelectedItemChanged();
        }

        /// <summary>
        /// Linear search of the fixed-page designer's descriptors for the page's position. It
        /// returns -1 when there is no such designer or no descriptor holds the page. SelectTab
        /// passes that -1 to the tab service unchanged.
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
 
        /// <summary>
        /// Double clicks do nothing in this explorer; single clicks are handled by
        /// ProcessMouseClick.
        /// </summary>
        public override void ProcessDoubleClick(IExplorerItem item)
        {
        }

        /// <summary>
        /// A click on a page node switches the designer to that page's tab. Clicks on any other
        /// node give a null page, which SelectTab ignores.
        /// </summary>
        public override void ProcessMouseClick(IExplorerItem item)
        {
            if (item == null)
                return;

            var page = item.Tag as Page;
            SelectTab(page);
        }

        /// <summary>
        /// Does nothing for non-page nodes or when the report has no fixed-page tab service.
        /// </summary>
        private void SelectTab(Page page)
        {
            if (page == null || FplTabPagesService == null)
                return;

            var pageIndex = GetPageIndex(page);
            FplTabPagesService.SelectTab(pageIndex);
        }

        /// <summary>
        /// Component nodes first try the designer's own context menu. Data set tags are excluded
        /// from that attempt because they are components but need the explorer's data menu. Data
        /// roots and their descendants then get the explorer menu.
        /// </summary>
        public override void ProcessContextMenu(IExplorerItem item, Point screenMouseCoords)
        {
            if (!(item.Tag is IDataSet) && TryShowComponentMenu(item.Tag as IComponent, screenMouseCoords))
                return;

            // The explorer menu applies to the four data-related roots and to any node whose tag
            // is found under one of them. Outline and common values nodes match none of these and
            // get no explorer menu.
            if (item == _imagesRoot || item == _dataSourcesRoot || item == _parametersRoot || item == _styleSheetsRoot ||
                BreadthFirstFind(_imagesRoot.Children, item.Tag) != null ||
                BreadthFirstFind(_parametersRoot.Children, item.Tag) != null ||
                BreadthFirstFind(_dataSourcesRoot.Children, item.Tag) != null ||
                BreadthFirstFind(_styleSheetsRoot.Children, item.Tag) != null)
            {
                // Command states are refreshed before the menu opens, so its items reflect the
                // node under the cursor.
                UpdateCommandsState();
                var cmsvc = GetService<IMenuCommandService>("No MenuCommandService!");
                cmsvc?.ShowContextMenu(DdrCommands.DataExplorerMenuCommand, screenMouseCoords.X, screenMouseCoords.Y);
            }

            // Re-arms tab switching in case a selection made during the menu cleared it.
            _needSelectTab = true;
        }

        /// <summary>
        /// True only in a non-master report, for a selected data set or data source that the master
        /// content service reports as owned by the master. The Edit, Remove and Share commands use
        /// it to lock inherited data items.
        /// </summary>
        internal bool IsSelectedItemFromMasterReport
        {
            get
            {
                if (_selectedItem == null)
                    return false;

                var masterContentService = GetService<IMasterContentService>("Unable to retrieve IMasterContentService");
                return masterContentService != null && !masterContentService.IsMaster && (
                    masterContentService.GetOwner(SelectedItem.Tag as DataSet) == ItemOwners.Master ||
                    masterContentService.GetOwner(SelectedItem.Tag as DataSource) == ItemOwners.Master);
            }
        }

        /// <summary>
        /// Shows the designer context menu for a component node and reports whether it did. A Page
        /// is replaced by its parent so the menu belongs to the fixed page. The report designer
        /// uses the report UI context; other designers use their glyph's UI context or the default
        /// context.
        /// </summary>
        private bool TryShowComponentMenu(IComponent component, Point coords)
        {
            if (component == null || ServiceProvider == null)
                return false;

            var designerHost = GetService<IDesignerHost>("Unable to retrieve IDesignerHost");
            if (designerHost == null)
                return false;

            var uiService = GetService<CoreUIService>("Failed to get CoreUIService");
            if (component is Page)
                component = ((Page)component).Parent;

            var componentDesigner = designerHost.GetDesigner(component);
            Guid uiContext;
            if (componentDesigner is DdrDesigner.Designers.ReportDesigner)
                uiContext = CommandConstants.ReportUIContext;
            else
                uiContext = (componentDesigner as ReportComponentDesigner)?.ControlGlyph.UIContext ?? CommandConstants.DefaultUIContext;

            if (uiService != null && componentDesigner != null)
            {
                uiService.ShowContextMenu(component, uiContext, coords);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only Delete on a report item node is handled. The key is forwarded to the command
        /// processor of the designer that owns the item, so deletion follows the same path as in
        /// the design surface.
        /// </summary>
        public override void ProcessKeyDown(Keys key)
        {
            if ((key == Keys.Delete) && (_selectedItem != null) && _selectedItem.Tag is ReportItem)
            {
                var target = Utils.GetReportDefinitionDesigner(_selectedItem.Tag as IComponent);
                target.CommandProcessor.ProcessCmdKey(key);
            }
        }

        /// <summary>
        /// Builds a drag payload with two levels. The outer navigator names the owning collection:
        /// report parameters for a parameter, embedded images for an embedded or theme image, the
        /// data set for a field, and the report for everything else. A single child navigator wraps
        /// the dragged tag.
        /// </summary>
        public override object GetItemDragnDropValue(IExplorerItem item)
        {
            var dataObjectService = GetService<IDataObjectService>("Unable to retrieve IDataObjectService");
            object component = Report;

            if (item.Tag is ReportParameter)
                component = Report.ReportParameters;
            else if (item.Tag is EmbeddedImage || item.Tag is ThemeImage)
                component = Report.EmbeddedImages;
            else if (item.Tag is SchemaFieldImp)
                component = ((SchemaFieldImp)item.Tag).DataSet;
            var dataObjectNavigator = dataObjectService.CreateDataObjectNavigator(DataObjectNavigator.Category.ReportData, component);

            dataObjectNavigator.Nodes.Add(
                dataObjectService.CreateDataObjectNavigator(DataObjectNavigator.Category.ReportData, item.Tag)
            );
            return new DataObject(dataObjectNavigator);
        }

        /// <summary>
        /// Swapping designers detaches every handler from the old designer and its services first.
        /// DesignerHost is derived from _reportDesigner, so UnsubscribeEvents must run before the
        /// assignment to unhook TransactionClosed from the old host.
        /// </summary>
        public override Designer ReportDesigner
        {
            get { return _reportDesigner; }
            set
            {
                if (ReferenceEquals(_reportDesigner, value))
                    return;

                UnsubscribeDesignerEvents();
                UnsubscribeEvents();
                // Pending queued tree updates refer to the old report's nodes and are dropped
                // before switching.
                ClearUpdateActionsQueue();
                _reportDesigner = value;
                SubsrcibeDesignerEvents();

                // A null designer leaves the old tree in place but with no subscriptions. A
                // non-null one rebuilds the tree immediately.
                if (_reportDesigner != null)
                    Rebuild();

                UpdateCommandsState();
            }
        }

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

        /// <summary>
        /// When the designer host unloads, all service references are released so the model no
        /// longer responds to that host.
        /// </summary>
        private void DesignerHostUnloadHandler(object sender, EventArgs e)
        {
            Demolish();
        }

        /// <summary>
        /// Unsubscribes before nulling the services, because UnsubscribeEvents needs the old
        /// references to remove its handlers.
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

        /// <summary>
        /// Only clearing or loading a report calls for a full rebuild. Other layout changes are
        /// handled by the component notifications.
        /// </summary>
        private void ReportDesignerLayoutChanged(object sender, LayoutChangedArgs e)
        {
            if (e.Type != LayoutChangeType.ReportClear && e.Type != LayoutChangeType.ReportLoad)
                return;

            Rebuild();
        }

        /// <summary>
        /// Full reinitialisation for the designer's current report. It stops without changes when
        /// the designer has no host or the root component is not a PageReport.
        /// </summary>
        private void Rebuild()
        {
            var designerHost = _reportDesigner.DesignerHost;
            if (designerHost == null)
                return;

            if (!(designerHost.RootComponent is PageReport))
                return;

            var serviceContainer = GetService<IServiceContainer>(designerHost, "Unable to retrieve IServiceProvider");
            // Re-registers this model as the explorer model service. Any earlier registration,
            // including this same model, is removed first so the add does not meet an existing
            // entry.
            if (serviceContainer.GetService(typeof(IReportExplorerModel)) != null)
            {
                serviceContainer.RemoveService(typeof(IReportExplorerModel));
                serviceContainer.AddService(typeof(IReportExplorerModel), this);
            }
            else
                serviceContainer.AddService(typeof(IReportExplorerModel), this);

            // Handlers are removed from the previous services before the properties are
            // reassigned, otherwise they would stay attached to the old objects.
            UnsubscribeEvents();
            ServiceProvider = serviceContainer;
            NotificationService = GetService<CoreNotificationService>("Unable to retrieve CoreNotificationService");
            MasterContentService = GetService<IMasterContentService>("Unable to retrieve IMasterContentService");
            SelectionService = GetService<ISelectionService>("Unable to retrieve ICoreSelectionTrackService");
            // The fixed-page tab service is optional. It stays null for reports without fixed
            // pages, and SelectTab and GetValueForSelectionService check for that.
            FplTabPagesService = ServiceProvider.GetService(typeof(IFplTabPagesService)) as IFplTabPagesService;
            UndoService = GetService<UndoService>("Unable to retrieve UndoService");
            TypeResolver = GlobalServices.Instance.GetService(typeof(TypeResolver)) as TypeResolver;

            SubscribeEvents();
            // Must run before CreateTree, which reads PageReport.Report to build every subtree.
            UpdateReportDefinitionProperty();

            Roots = CreateTree();

            // The dispatcher binds menu commands in the current host's menu service, so it is
            // recreated for each rebuild.
            RebuildCommandDispatch();

            // Data updates may still be disabled if a smart panel flow was interrupted; a rebuild
            // always re-enables them.
            EnableDataUpdates();

            // Assigns the field directly instead of going through the setter, so the designer's
            // current selection is mirrored without switching tabs or pushing the selection back.
            _selectedItem = FindElementByTag(SelectionService.PrimarySelection);
            Refresh();
        }

        private void RebuildCommandDispatch()
        {
            CommandDispatcher?.Dispose();
            _commandProcessor = null;
            CommandDispatcher = new ReportExplorerCommandDispatcher(
                GetService<IMenuCommandService>("Unable to retrieve MenuCommandService"),
                menuCommand => CommandProcessor.ProcessMenuCommand(menuCommand)
            );
        }

        /// <summary>
        /// Caches the root PageReport and records whether its report is a fixed-page report.
        /// _isFplReport keeps its old value when there is no report.
        /// </summary>
        private void UpdateReportDefinitionProperty()
        {
            PageReport = DesignerHost.RootComponent as PageReport;
            if ((PageReport != null) && PageReport.Report != null)
                _isFplReport = Utils.IsFplReport(PageReport.Report);
        }

        private T GetService<T>(string errorMessage) where T: class
        {
            return GetService<T>(ServiceProvider, errorMessage);
        }

        /// <summary>
        /// Returns null instead of throwing when the provider is null or lacks the service. Callers
        /// such as PopulateFields and UpdateCommandsState use null-conditional calls on the result.
        /// </summary>
        private static T GetService<T>(IServiceProvider serviceProvider, string errorMessage) where T: class
        {
            if (serviceProvider == null)
                return null;
            return serviceProvider.GetService(typeof(T)) as T;
        }

        internal IDesignerHost DesignerHost => _reportDesigner?.DesignerHost;
        public override IServiceProvider ServiceProvider { get; protected set; }
        public IDocData DocData { get; set; }
        public TypeResolver TypeResolver { get; set; }
        public CoreNotificationService NotificationService { get; set; }
        public IMasterContentService MasterContentService { get; set; }
        public IFplTabPagesService FplTabPagesService { get; set; }
        public UndoService UndoService { get; set; }

        /// <summary>
        /// Each subscription is skipped when its service is missing, mirroring UnsubscribeEvents,
        /// so either method can run with a partly populated set of services.
        /// </summary>
        private void SubscribeEvents()
        {
            if (NotificationService != null)
            {
                NotificationService.ComponentChanged += OnComponentChangedHandler;
                NotificationService.ComponentAdded += OnComponentAddedHandler;
                NotificationService.ComponentRemoved += OnComponentRemovedHandler;
                NotificationService.ComponentRename += ComponentRenameHandler;
            }
            if (SelectionService != null)
                SelectionService.SelectionChanged += ComponentSelectionChanged;
            if (DesignerHost != null)
                DesignerHost.TransactionClosed += HostTransactionClosedHandler;
            if (FplTabPagesService != null)
                FplTabPagesService.SelectedTabIndexChanged += SelectedTabIndexChangedHandler;
            if (UndoService != null)
            {
                UndoService.Undone += UndoneHandler;
                UndoService.UndoListChanged += UndoListChangedHandler;
            }
        }

        /// <summary>
        /// Reacts to a tab change only while a designer transaction is running. It then selects the
        /// outline node of the fixed-page designer's active page.
        /// </summary>
        private void SelectedTabIndexChangedHandler(object sender, EventArgs e)
        {
            if (!IsTransactionRunning)
                return;

            var designer = Utils.GetFplDesigner(PageReport.Report, DesignerHost);
            if (designer == null)
                return;

            SelectActivePageDescriptor(designer.ActivePageDescriptor);
        }

        internal void TestSelectActivePageDescriptor(PageDescriptor pageDescriptor)
        {
            SelectActivePageDescriptor(pageDescriptor);
        }

        /// <summary>
        /// Selects the page node for the descriptor without pushing the selection back to the
        /// designer. The setter returns early while the flag is raised, so SelectionChanged is
        /// raised explicitly here.
        /// </summary>
        private void SelectActivePageDescriptor(PageDescriptor pageDescriptor)
        {
            if (pageDescriptor == null)
                return;

            var item = BreadthFirstFind(_outlineRoot.Children, pageDescriptor.Page);
            if (item == null)
                return;

            _ignoreDesignerSelectionChange = true;
            SelectedItem = item;
            RaiseSelectionChangedEvent();
            _ignoreDesignerSelectionChange = false;
        }

        /// <summary>
        /// Stores whether the transaction was committed. The Add and Edit flows read this after
        /// their smart panel closes to decide between Commit and Rollback. FlushActions then
        /// applies the updates queued during the transaction.
        /// </summary>
        private void HostTransactionClosedHandler(object sender, DesignerTransactionCloseEventArgs e)
        {
            LastTransactionCommitted = e.TransactionCommitted;
            FlushActions();
        }

        private bool LastTransactionCommitted { get; set; }

        /// <summary>
        /// Removals from the host of the Report itself, and removals during a fixed-page undo, are
        /// ignored. During a transaction the tree change is queued by kind; outside a transaction
        /// the node is dropped from its parent immediately.
        /// </summary>
        private void OnComponentRemovedHandler(object sender, ComponentEventArgs e)
        {
            if (sender is IDesignerHost && e.Component is Report)
                return;

            if (IsFixedPageUndoInProgress())
                return;

            var c = e.Component;
            // Only a page header or footer removed by the designer host counts as a section
            // deletion. Those nodes sit directly under the outline root.
            var isSectionDeletion = sender is IDesignerHost && e.Component is PageHeaderFooter;
            if (IsTransactionRunning)
            {
                if (isSectionDeletion)
                {
                    EnqueueSectionRemoval(c as PageHeaderFooter);
                }
                else if (Utils.IsFplReport(c))
                {
                    EnqueuePageUpdate(c);
                }
                else
                {
                    // An item inside a section that is shown in the tree causes the whole section
                    // to be rebuilt. Any other item is queued for direct removal from its parent
                    // node.
                    var sectionReport = Utils.GetSection(c);
                    if (sectionReport != null && FindElementByTag(sectionReport) != null)
                        EnqueueSectionUpdate(c);
                    else
                        EnqueueGenericRemove(c);
                }
            }
            else
            {
                // Outside a transaction the parent is either the outline root for a section, or
                // the node tagged with the sender found breadth-first under the structure root.
                var node = isSectionDeletion ? _outlineRoot : ExplorerModelBase.BreadthFirstFind(_structureRoot.Children, sender);
                if (node != null)
                {
                    node.Children = node.Children.Where(child => child.Tag != e.Component).ToList().AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Fixed pages are ignored. Host-level additions are considered only for banded lists.
        /// Items placed in table cells or tablix cells are skipped here because HandleTablix and
        /// HandleGridRowColumn rebuild those containers when they change.
        /// </summary>
        private void OnComponentAddedHandler(object sender, ComponentEventArgs e)
        {
            if (IsFixedPageUndoInProgress())
                return;

            if (e.Component is FixedPage)
                return;

            if (sender is IDesignerHost)
            {
                var reportItem = e.Component as CustomReportItem;
                if (reportItem == null || reportItem.Type != "BandedList")
                    return;
            }

            if (e.Component is ReportItem ri)
            {
                if (ri.Parent is TableCell || ri.Parent is Tablix)
                    return;
            }

            var component = e.Component;

            // During a transaction the change is queued, and queued updates for the same page or
            // section key collapse into one rebuild when FlushActions runs. Outside a transaction
            // the same three cases are applied directly.
            if (IsTransactionRunning)
            {
                if (Utils.IsFplReport(e.Component))
                {
                    EnqueuePageUpdate(e.Component);
                    return;
                }

                var sectionReport = Utils.GetSection(component);
                if (sectionReport != null && FindElementByTag(sectionReport) != null)
                    EnqueueSectionUpdate(component);
                else
                    EnqueueGenericAdd(sender, component as ReportItem);
            }
            else
            {
                if (Utils.IsFplReport(e.Component))
                {
                    UpdatePage(e.Component);
                    return;
                }

                var section = Utils.GetSection(component);
                if (section != null && FindElementByTag(section) != null)
                    UpdateSection(section);
                else
                    GenericAdd(sender, component as ReportItem);
            }
        }

        /// <summary>
        /// The queue key concatenates the parent's and child's ToString values, for example a body
        /// and a textbox give one key for that pair.
        /// </summary>
        private void EnqueueGenericAdd(object parent, ReportItem child)
        {
            EnqueueUpdateAction(parent.ToString() + child.ToString(), () => GenericAdd(parent, child));
        }

        /// <summary>
        /// Appends a node for the child under the parent's node. Nothing happens for a null child
        /// or a parent with no node. TransactionGuard may swap the target to the body node's parent
        /// in fixed-page reports.
        /// </summary>
        private void GenericAdd(object parent, ReportItem child)
        {
            if (child == null)
                return;

            var explorerItem = FindElementByTag(parent);
            if (explorerItem == null)
                return;

            explorerItem = TransactionGuard(explorerItem, parent);
            if (explorerItem != null)
            {
                var list = new List<IExplorerItem>(explorerItem.Children);
                list.Add(WrapComponent(child));
                explorerItem.Children = list.AsReadOnly();
            }
        }

        /// <summary>
        /// Locates the node when the removal is queued, before the component leaves the tree. The
        /// queued action then drops that node from whatever parent it has at flush time.
        /// </summary>
        private void EnqueueGenericRemove(IComponent component)
        {
            var explItem = FindElementByTag(component);
            if (explItem == null)
                return;

            EnqueueUpdateAction(
                component.ToString(),
                () =>
                {
                    if (explItem.Parent == null)
                        return;

                    ((ExplorerItemBase)explItem.Parent).Children = explItem.Parent.Children.Where(item => item.Tag != (object)component);
                }
            );
        }

        /// <summary>
        /// Components placed directly on a page are skipped. Deeper components queue a rebuild of
        /// their page keyed by page position; the second page of a fixed page gives the key Page1.
        /// </summary>
        private void EnqueuePageUpdate(IComponent component)
        {
            var reportComponent = component as ReportComponent;
            if (reportComponent != null && reportComponent.Parent is Page)
                return;

            var page = Utils.GetPage(component);
            if (page == null)
                return;

            var fixedPage = page.Parent as FixedPage;
            if (fixedPage == null)
                return;

            var pageKey = string.Format("Page{0}", fixedPage.Pages.IndexOf(page as Page));
            EnqueueUpdateAction(
                pageKey,
                () => UpdatePage(component),
                true, true
            );
        }

        /// <summary>
        /// Rebuilds the page node's descendants from a fresh wrap. It runs only for the fixed-page
        /// designer's active page, because inactive pages are shown with no children.
        /// </summary>
        private void UpdatePage(IComponent component)
        {
            var page = Utils.GetPage(component);
            var parent = page?.Parent as FixedPage;
            if (parent == null)
                return;
            var designer = DesignerHost.GetDesigner(parent) as FixedPageDesigner;
            if (designer == null || designer.ActivePage != page)
                return;
            var item = BreadthFirstFind(_structureRoot.Children, page);
            if (item == null)
                return;
            UpdateDescendants(item, WrapComponent(page).Children.Cast<ExplorerItemBase>());
        }

        /// <summary>
        /// Queues a section rebuild keyed by the section name, so several changes in one section
        /// during a transaction rebuild it once.
        /// </summary>
        private void EnqueueSectionUpdate(IComponent component)
        {
            var section = Utils.GetSection(component);
            EnqueueUpdateAction(
                Utils.GetSectionName(section),
                () => UpdateSection(section),
                true, true
            );
        }

        /// <summary>
        /// Replaces the section node's children with a fresh wrap. Unlike UpdateDescendants, this
        /// drops the existing child node objects.
        /// </summary>
        private void UpdateSection(ReportComponent section)
        {
            var explorerItem = BreadthFirstFind(_structureRoot.Children, section);
            if (explorerItem != null)
            {
                explorerItem.Children=WrapComponent(section).Children;
            }
        }

        /// <summary>
        /// Queues removal of the header or footer node from the outline root, keyed like section
        /// updates.
        /// </summary>
        private void EnqueueSectionRemoval(PageHeaderFooter section)
        {
            EnqueueUpdateAction(
                Utils.GetSectionName(section),
                () => { _outlineRoot.Children = _outlineRoot.Children.Where(child => child.Tag != (object)section).ToList().AsReadOnly(); }
            );
        }

        /// <summary>
        /// Removes the node of the body of a fixed page report from its parent node.
        /// </summary>
        /// <param name="node">Node to check.</param>
        /// <param name="sender">Tablix, data region, etc.</param>
        /// <returns>The parent node if the node was removed; otherwise the node itself.</returns>
        private static ExplorerItemBase TransactionGuard(ExplorerItemBase node, object sender)
        {
            if (node == null)
                return null;

            // Only a Body inside a fixed-page report triggers the swap. For any other sender the
            // node is returned unchanged.
            if (!(sender is Body) || !Utils.IsFplReport(sender as IComponent))
                return node;

            var parent = node.Parent as ExplorerItemBase;
            if (parent == null)
                return node;

            parent.Children = parent.Children.Where(n => n != node);

            return parent;
        }

        /// <summary>
        /// Removes handlers in the same guarded way as SubscribeEvents. Removing a handler that was
        /// never added is harmless for these events.
        /// </summary>
        private void UnsubscribeEvents()
        {
            if (NotificationService != null)
            {
                NotificationService.ComponentRename -= ComponentRenameHandler;
                NotificationService.ComponentAdded -= OnComponentAddedHandler;
                NotificationService.ComponentRemoved -= OnComponentRemovedHandler;
                NotificationService.ComponentChanged -= OnComponentChangedHandler;
            }
            if (SelectionService != null)
                SelectionService.SelectionChanged -= ComponentSelectionChanged;
            if (DesignerHost != null)
                DesignerHost.TransactionClosed -= HostTransactionClosedHandler;
            if (FplTabPagesService != null)
                FplTabPagesService.SelectedTabIndexChanged -= SelectedTabIndexChangedHandler;
            if (UndoService !=null)
            {
                UndoService.Undone -= UndoneHandler;
                UndoService.UndoListChanged -= UndoListChangedHandler;
            }
        }

        private PageReport PageReport { get; set; }

        /// <summary>
        /// Populates every root from PageReport.Report and returns the single structure root. It
        /// returns NoItems when there is no designer host or the contents are hidden.
        /// </summary>
        private IEnumerable<IExplorerItem> CreateTree()
        {
            if (DesignerHost == null || !ContentsVisible)
                return NoItems;

            _structureRoot.Tag = PageReport.Report;
            // The outline root takes the children of the report's own wrapped node, so the report
            // node itself does not appear twice.
            _outlineRoot.Children = WrapComponent(PageReport.Report).Children;

            _imagesRoot.Children = CreateEmbeddedImagesSubtree(PageReport.Report);
            _styleSheetsRoot.Children = CreateEmbeddedStyleSheetsSubtree(PageReport.Report);
            RebuildDataSourcesSubtree();
            _commonValuesRoot.Children = CreateCommonValuesSubtree();
            _parametersRoot.Children = CreateParametersSubtree();

            // This array fixes the display order. OnNodesVisibilityChanged later reinserts the
            // parameters and data sources roots at position 2 when they are shown again.
            var tmp = new[]
            {
                    _outlineRoot,
                    _dataSourcesRoot,
                    _parametersRoot,
                    _imagesRoot,
                    _styleSheetsRoot,
                    _commonValuesRoot
                };

            _structureRoot.Children = tmp;

            // VisibleNodes is a flag set. A cleared Parameters or DataSourceAndFields bit removes
            // that root, matched by its RootTag, from the structure children.
            if ((VisibleNodes & ReportExplorerNodes.Parameters) == 0)
                _structureRoot.Children = _structureRoot.Children.Where(item => !RootTag.Parameters.Equals(item.Tag)).ToArray();

            if ((VisibleNodes & ReportExplorerNodes.DataSourceAndFields) == 0)
                _structureRoot.Children = _structureRoot.Children.Where(item => !RootTag.DataSources.Equals(item.Tag)).ToArray();

            return new[] { _structureRoot };
        }

        private void RebuildDataSourcesSubtree()
        {
            _dataSourcesRoot.Children = CreateDataSourcesSubtree(PageReport.Report);
        }

        /// <summary>
        /// Parses the expression fields resource and turns each child under the Globals expression
        /// node's nodes element into a draggable node. The caption becomes the label, and an
        /// optional value element X becomes the expression =X. A missing value gives an empty
        /// expression.
        /// </summary>
        private IEnumerable<IExplorerItem> CreateCommonValuesSubtree()
        {
            var xml = new XmlDocument();
            using (var tr = new XmlTextReader(new StringReader(CommonResources.ExpressionFields)))
                xml.Load(tr);

            var globalsSection = xml.DocumentElement.SelectSingleNode("expressionNode[@name='Globals']");
            var valuesNode = globalsSection.SelectSingleNode("nodes").Cast<XmlNode>();

            var globals = valuesNode.Select(node => new { node, globalName = node.Attributes["caption"].Value })
                .Select(b => new { b, value = b.node.SelectSingleNode("value") })
                .Select(b => new { b, globalValue = b.value == null ? ExpressionInfo.FromString(string.Empty) : ExpressionInfo.FromString("=" + b.value.InnerText) })
                .Select(b =>
                    CreateDraggableTreeNode(
                        b.globalValue, b.b.b.globalName,
                        ((System.Drawing.Image)CommonValuesNodeImage).MakeTransparent()));
            return globals.ToList();
        }

        private IEnumerable<IExplorerItem> CreateEmbeddedImagesSubtree(Report report)
        {
            // Theme images come from the Theme service and precede the report's embedded images.
            // The result is a read-only list, so later changes to the report need a new call.
            var theme = GetService<Expressions.ITheme>("Expected to have access to the Theme service").Theme;

            var themeImageNodes = theme.Images.Select(img => CreateExplorerItem(img.Name,
                NoItems,
                img,
                true,
                CommonResources.ThemeImage.ToBitmap()));

            var items = report.EmbeddedImages.Select(img => CreateExplorerItem(img.Name,
                NoItems,
                img,
                true,
                EmbededImageNodeImage));

            return themeImageNodes.Union(items).Cast<IExplorerItem>().ToList().AsReadOnly();
        }

        /// <summary>
        /// One auto-expanding node per embedded style sheet, tagged with the style sheet so that
        /// FindElementByTag can locate it after add or remove.
        /// </summary>
        private IEnumerable<IExplorerItem> CreateEmbeddedStyleSheetsSubtree(Report report)
        {
            var items = report.EmbeddedStyleSheets.Select(styleSheet =>
            {
                var item = CreateExplorerItem(
                    styleSheet.Name,
                    NoItems,
                    styleSheet,
                    false,
                    EmbeddedStyleSheetNodeImage);
                item.AutoExpand = true;
                return item;
            });
            return items.Cast<IExplorerItem>().ToList().AsReadOnly();
        }

        /// <summary>
        /// One node per data source in report order. Each node carries the data sets whose query
        /// names that source.
        /// </summary>
        private IEnumerable<IExplorerItem> CreateDataSourcesSubtree(Report report)
        {
            return
                (from item in report.DataSources.Cast<DataSource>()
                select WrapDataSource(item)).ToList().AsReadOnly();
        }

        /// <summary>
        /// A data source with no reference uses the local image and is valid. A reference that
        /// loads with a non-empty name uses the shared image. Any other reference uses the invalid
        /// image.
        /// </summary>
        private IExplorerItem WrapDataSource(DataSource dataSource)
        {
            var reference = dataSource.DataSourceReference;
            string errorMessage;

            var sharedDataSource = LoadSharedDataSource(ServiceProvider, reference, out errorMessage);

            var isValidService = string.IsNullOrEmpty(reference) || (sharedDataSource != null && !string.IsNullOrEmpty(sharedDataSource.Name));
            
            var image = string.IsNullOrEmpty(reference) ? DataSourceNodeImage : isValidService ? SharedDataSourceNodeImage : SharedDataSourceInvalidNodeImage;
            // Data sets are matched to their source by exact name. A data set naming a missing
            // source appears under no node.
            var dataSets = Report.DataSets.Cast<IDataSet>().Where(ds => ds.Query.DataSourceName == dataSource.Name);

            // The last argument marks the node valid when the source is local, resolved, or at
            // least loaded.
            var item = CreateExplorerItem(dataSource.Name,
                WrapDataSets(dataSource, dataSets), dataSource, false, ((Image)image).MakeTransparent(),
                isValidService || sharedDataSource != null
                );

            item.AutoExpand = true;
            
            return item;
        }

        private IEnumerable<IExplorerItem> WrapDataSets(DataSource dataSource, IEnumerable<IDataSet> dataSets)
        {
            return
                (from item in dataSets select WrapDataSet(dataSource, item)).ToList().AsReadOnly();
        }

        /// <summary>
        /// Builds a data set node using whatever field schema is cached at the moment. It does not
        /// start a schema load.
        /// </summary>
        private ExplorerItemBase WrapDataSet(IDataSet dataSet)
        {
            return CreateExplorerItem(dataSet.Name,
                WrapFields(dataSet),
                dataSet,
                false,
                ((Image)DataSetNodeImage).MakeTransparent());
        }

        /// <summary>
        /// Wraps each plot of a chart designer as a leaf node tagged with the plot designer. These
        /// nodes reuse the style sheet icon.
        /// </summary>
        private IEnumerable<IExplorerItem> CreateDvChartSubtree(IEnumerable<PlotDesigner> designers)
        {
            return
                (from item in designers.Cast<PlotDesigner>() select WrapPlotFromDvChart(item)).ToList().AsReadOnly();
        }

        private IExplorerItem WrapPlotFromDvChart(PlotDesigner plot)
        {
            return CreateExplorerItem(plot.Name, NoItems, plot, false, EmbeddedStyleSheetNodeImage);
        }

        /// <summary>
        /// Builds the node with cached fields, shows the busy indicator, and then starts a schema
        /// load that replaces the children when it finishes.
        /// </summary>
        private IExplorerItem WrapDataSet(DataSource dataSource, IDataSet dataSet)
        {
            FOR_TESTS_ONLY_DataSetWrappingCount++;

            var item = WrapDataSet(dataSet);
            item.ShowBusyIndicator = true;

            AsyncPopulateFields(item, dataSource, dataSet);

            return item;
        }

        /// <summary>
        /// Runs PopulateFields on the thread pool with the caller's culture and UI culture, so
        /// schema text and type names are formatted as on the UI thread. If the item cannot be
        /// queued, or the queue throws NotSupportedException, the fields load synchronously on the
        /// calling thread.
        /// </summary>
        private void AsyncPopulateFields(ExplorerItemBase dataSetItem, DataSource dataSource, IDataSet dataSet)
        {
            var scheduled = false;
            CultureInfo currentCulture;
            CultureInfo currentUICulture;
            try
            {
                currentCulture = Thread.CurrentThread.CurrentCulture;
                currentUICulture = Thread.CurrentThread.CurrentUICulture;

                scheduled = ThreadPool.QueueUserWorkItem(_ =>
                {
                    var backupCulture = Thread.CurrentThread.CurrentCulture;
                    var backupUICulture = Thread.CurrentThread.CurrentUICulture;
                    try
                    {
                        Thread.CurrentThread.CurrentCulture = currentCulture;
                        Thread.CurrentThread.CurrentUICulture = currentUICulture;
                        PopulateFields(dataSetItem, dataSource, dataSet);
                    }
                    catch (Exception ex)
                    {
                        // A failed schema load is traced and the busy indicator cleared, unless
                        // the model has been disposed meanwhile.
                        if (!_isDisposed)
                        {
                            Trace.TraceError(ex.Message);
                            dataSetItem.ShowBusyIndicator = false;
                        }
                    }
                    finally
                    {
                        // Pool threads are shared, so the thread's own cultures are restored after
                        // the work item.
                        Thread.CurrentThread.CurrentCulture = backupCulture;
                        Thread.CurrentThread.CurrentUICulture = backupUICulture;
                    }
                });
            }
            catch (NotSupportedException)
            {
            }
            if (!scheduled)
                PopulateFields(dataSetItem, dataSource, dataSet);
        }

        /// <summary>
        /// Gets the schema with cached credentials, or with an empty Credentials object when none
        /// are cached. It stores the result in the schema cache and rebuilds the field nodes from
        /// that cache. A missing provider stores a null schema, which WrapFields treats as untyped
        /// fields.
        /// </summary>
        private void PopulateFields(ExplorerItemBase dataSetItem, DataSource dataSource, IDataSet dataSet)
        {
            if (_isDisposed)
                return;

            var schemaCache = SchemaCacheService;
            var schemaProvider = SchemaProvider;
            var credentialsCache = CredentialsCacheService;
            var credentials = credentialsCache.GetCredentials(dataSource) ?? new Credentials(null, null);
            var schema = schemaProvider?.GetSchema(dataSource, dataSet, credentials);
            schemaCache?.SetSchema(dataSet, schema);

            dataSetItem.Children = WrapFields(dataSet);
            dataSetItem.ShowBusyIndicator = false;
        }

        /// <summary>
        /// Builds one draggable field node per data set field. The type comes from the cached
        /// schema field whose name matches case-insensitively, and defaults to object when no
        /// schema or match exists. No cache service gives no fields at all.
        /// </summary>
        private IEnumerable<IExplorerItem> WrapFields(IDataSet dataSet)
        {
            var schemaCache = SchemaCacheService;
            if (schemaCache == null)
                return new IExplorerItem[0];
            var schema = schemaCache.GetSchema(dataSet);
            return dataSet.Fields.Cast<Field>().Select(field =>
            {
                ISchemaField schemaField;
                var f = schema != null && (schemaField = FindSchemaField(schema, field)) != null
                    ? new SchemaFieldImp(dataSet, field.Name, schemaField.DataType)
                    : new SchemaFieldImp(dataSet, field.Name ,typeof (object));
                return (IExplorerItem)CreateExplorerItem(field.Name,
                    NoItems,
                    f,
                    true,
                    ((Image)FieldNodeImage).MakeTransparent());
            }).ToList().AsReadOnly();
        }

        /// <summary>
        /// Returns null for a null schema, field or field list. Otherwise it returns the first
        /// schema field whose name equals the field name ignoring case under the invariant culture.
        /// </summary>
        private static ISchemaField FindSchemaField(ISchemaView schema, Field field)
        {
            if (schema == null || field == null || schema.Fields == null)
                return null;

            return
                schema.Fields.Cast<ISchemaField>()
                    .FirstOrDefault(
                        schemaField =>
                            schemaField != null &&
                            String.Compare(schemaField.Name, field.Name, true, CultureInfo.InvariantCulture) == 0);
        }

        /// <summary>
        /// The order of checks matters. Data set name and field changes rebuild the data sources
        /// subtree and stop. Fixed page changes are deferred or handled and stop. The remaining
        /// cases can each apply to the same event.
        /// </summary>
        private void OnComponentChangedHandler(object sender, ComponentChangedEventArgs e)
        {
            // While a smart panel has data updates disabled, data set renames and field edits are
            // left for the rebuild that follows the panel.
            if (IsDataUpdatesEnabled)
            {
                if (e.Component is IDataSet || e.Component is DataSetDesigner.DesignFieldCollection)
                {
                    if (e.Member != null)
                    {
                        if (e.Member.Name == "ComponentName" || e.Member.Name == "Fields")
                        {
                            RebuildDataSourcesSubtree();
                            return;
                        }
                    }
                }
            }

            // With an UndoService the page is remembered and handled by the undo handlers once the
            // undo list settles. Without one the pages are updated at once.
            if (e.Component is FixedPage page)
            {
                if (UndoService != null)
                    _fixedPageToUpdate = page;
                else
                    HandlePages(page);
                return;
            }

            // Chart plot changes can add or remove plot nodes anywhere in the outline, so the
            // whole outline is rewrapped.
            if (e.Component is PlotCollection)
                _outlineRoot.Children = WrapComponent(PageReport.Report).Children;

            var component = e.Component as IComponentInternal;
            if (component?.Site != null)
            {
                // Cell components are matched to their owner through the first segment of their
                // site name. A size or position change of a tablix cell does not affect the tree;
                // any other cell change rebuilds the owning tablix's node.
                var parentComponent = ResolveParentComponent(component);
                if (parentComponent is Tablix)
                {
                    if (e.Member != null && (e.Member.Name.Equals("ComponentLocation") ||
                                             e.Member.Name.Equals("ComponentSize") ||
                                             e.Member.Name.Equals("Size") ||
                                             e.Member.Name.Equals("Width") ||
                                             e.Member.Name.Equals("Height")))
                    {
                        return;
                    }

                    HandleTablix(parentComponent as Tablix);
                }
            }

            // The tablix's own location and size changes are ignored; other changes queue a
            // content rebuild.
            if (e.Component is Tablix)
            {
                if (e.Member != null && (e.Member.Name.Equals("ComponentLocation") || e.Member.Name.Equals("ComponentSize")))
                    return;
                HandleTablix(e.Component as Tablix);
            }

            if (e.Component is GridRowColumn)
            {
                HandleGridRowColumn(e.Component as GridRowColumn);
            }

            // Report-level collection changes need e.Member to tell which collection changed. The
            // header and footer case is detected from the new value instead.
            if (e.Component is Report && e.Member != null)
            {
                if (e.NewValue is PageHeaderFooter)
                    HandleHeaderFooter(e);

                if (string.Equals(e.Member.Name, "ReportParameters"))
                    HandleReportParameters(e);

                // After the images subtree is rebuilt, the selection follows the change. A
                // shrinking collection selects the images root. Growth, or a same-size non-empty
                // replacement, selects the first image in the new collection with no equal in the
                // old one, and the root when none differs.
                if ("EmbeddedImages".Equals(e.Member.Name) || "Themes".Equals(e.Member.Name))
                {
                    _imagesRoot.Children = CreateEmbeddedImagesSubtree(Report);
                    if (e.NewValue is Collection<EmbeddedImage>)
                    {
                        var nc = e.NewValue as Collection<EmbeddedImage>;
                        var oc = e.OldValue as Collection<EmbeddedImage>;
                        if (oc != null && nc.Count < oc.Count)
                        {
                            _selectedItem = _imagesRoot;
                            RaiseSelectionChangedEvent();
                        }
                        else if (oc != null && (nc.Count > oc.Count || (nc.Count > 0 && nc.Count == oc.Count)))
                        {
                            // EmbeddedImageComparer decides which images count as unchanged.
                            // Growing from images A and B to A, B and C selects C's node by label.
                            var newImage = nc.Except(oc, EmbeddedImageComparer.Instance).FirstOrDefault();
                            _selectedItem = newImage == null ? _imagesRoot : _imagesRoot.Children.FirstOrDefault(x => x.Label == newImage.Name);
                            UpdateCommandsState();
                            RaiseSelectionChangedEvent();
                        }
                    }
                }

                if ("EmbeddedStyleSheets".Equals(e.Member.Name))
                {
                    _styleSheetsRoot.Children = CreateEmbeddedStyleSheetsSubtree(Report);
                }

                // Data source and data set collection changes are applied only while data updates
                // are enabled. While a panel is open the flows rebuild the subtree themselves.
                if (IsDataUpdatesEnabled)
                {
                    if (e.NewValue is DataSourceCollection || e.NewValue is DataSetCollection)
                    {
                        _dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);

                        if (e.NewValue is Collection<DataSource>)
                        {
                            var nc = e.NewValue as Collection<DataSource>;
                            var oc = e.OldValue as Collection<DataSource>;
                            // Removing a data source selects the data sources root. Adding or
                            // replacing one selects the first source not present before, found by
                            // label.
                            if (oc != null && nc.Count < oc.Count)
                            {
                                SelectedItem = _dataSourcesRoot;
                                return;
                            }

                            if (oc != null && (nc.Count > oc.Count || (nc.Count > 0 && nc.Count == oc.Count)))
                            {
                                var newSource = nc.Except(oc, DataSourceComparer.Instance).FirstOrDefault();
                                SelectedItem = newSource == null ? _dataSourcesRoot : _dataSourcesRoot.Children.FirstOrDefault(x => x.Label == newSource.Name);
                                return;
                            }
                        }
                        else if (e.NewValue is Collection<IDataSet>)
                        {
                            var nc = e.NewValue as Collection<IDataSet>;
                            var oc = e.OldValue as Collection<IDataSet>;
                            // Removing a data set selects the node of the source it belonged to.
                            // If no removed set can be identified, or its source has no node, the
                            // data sources root is selected.
                            if (oc != null && nc.Count < oc.Count)
                            {
                                var deletedDataSet = oc.Except(nc, DataSetComparer.Instance).FirstOrDefault();
                                if (deletedDataSet != null)
                                {
                                    var src = _dataSourcesRoot.Children.FirstOrDefault(x => x.Label == (deletedDataSet).Query.DataSourceName);
                                    SelectedItem = src ?? _dataSourcesRoot;
                                }
                                else
                                {
                                    SelectedItem = _dataSourcesRoot;
                                }
                                return;
                            }

                            // A new data set is located among the grandchildren of the data
                            // sources root by its name; the root is selected when none is new.
                            if (oc != null && (nc.Count > oc.Count || (nc.Count > 0 && nc.Count == oc.Count)))
                            {
                                var newSets = nc.Except(oc, DataSetComparer.Instance).FirstOrDefault();
                                SelectedItem = newSets == null
                                                   ? _dataSourcesRoot
                                                   : _dataSourcesRoot.Children.SelectMany(o => o.Children).FirstOrDefault(x => x.Label == (newSets).Name);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the text before the first dot of the component's site name and finds the host
        /// component with exactly that name. For the site name Table1.Cell3 the result is the
        /// component named Table1, or null.
        /// </summary>
        private IComponent ResolveParentComponent(IComponentInternal component)
        {
            var parentName = component.Site.Name.Split('.')[0];

            return DesignerHost.Container.Components.Cast<IComponent>().FirstOrDefault(x => x.Site != null && x.Site.Name == parentName);
        }

        /// <summary>
        /// Queues a rebuild of the tablix node's children keyed by the tablix, so many cell edits
        /// in one transaction rebuild it once.
        /// </summary>
        private void HandleTablix(Tablix tablix)
        {
            var explItem = FindElementByTag(tablix);
            if (explItem == null)
                return;

            EnqueueUpdateAction(
                tablix.ToString(),
                () => explItem.Children = WrapTablixContent(tablix),
                true, false
            );
        }

        /// <summary>
        /// Row and column changes reach the tree through the grid's report item designer. The
        /// item's node is found now and its children rewrapped when the queue flushes.
        /// </summary>
        private void HandleGridRowColumn(GridRowColumn gridRowColumn)
        {
            var designer = gridRowColumn.Designer as ReportItemDesigner;
            if (designer == null)
                return;

            var item = designer.ReportItem;
            var explItem = FindElementByTag(item);
            if (explItem == null)
                return;

            EnqueueUpdateAction(
                item.ToString(),
                () => explItem.Children = WrapGridContent(item as DataRegion));
        }

        /// <summary>
        /// Rewraps the outline with UpdateDescendants so existing nodes survive, and then selects
        /// the active page node again.
        /// </summary>
        private void HandlePages(FixedPage fixedPage)
        {
            if (fixedPage == null)
                return;

            var designer = DesignerHost.GetDesigner(fixedPage) as FixedPageDesigner;
            if (designer == null)
                return;

            if (IsFixedPageUndoInProgress())
                return;

            // The selection is restored only when the active page is still the page that was
            // selected before the update.
            var oldSelection = SelectedItem == null ? null : SelectedItem.Tag as Page;

            UpdateDescendants(_outlineRoot, WrapComponent(Report).Children.Cast<ExplorerItemBase>());

            // Tab switching is suppressed around SelectPageItem because the active page already
            // matches the designer's tab.
            _needSelectTab = false;
            SelectPageItem(designer.ActivePage, designer.ActivePage == oldSelection);
            _needSelectTab = true;
        }

        /// <summary>
        /// Merges a freshly built list of nodes into parent by matching tag references. A matched
        /// existing node is reparented, relabelled and merged recursively, and an unmatched new
        /// node is adopted. Children are reassigned only when the resulting sequence differs, so an
        /// unchanged subtree raises no change.
        /// </summary>
        private static void UpdateDescendants(ExplorerItemBase parent, IEnumerable<ExplorerItemBase> items)
        {
            var newChildren = new List<ExplorerItemBase>();
            foreach (var newItem in items)
            {
                // Tags are compared by reference. A rebuilt wrapper object with equal contents but
                // a different identity is treated as a new node.
                var child = parent.Children.FirstOrDefault(c => c.Tag == newItem.Tag) as ExplorerItemBase;
                if (child != null)
                {
                    child.Parent = parent;
                    child.Label = newItem.Label;
                    newChildren.Add(child);
                    UpdateDescendants(child, newItem.Children.Cast<ExplorerItemBase>());
                }
                else
                {
                    newItem.Parent = parent;
                    newChildren.Add(newItem);
                }
            }

            if (!newChildren.SequenceEqual(parent.Children.Cast<ExplorerItemBase>()))
                parent.Children = newChildren.Cast<IExplorerItem>();
        }

        /// <summary>
        /// Decides whether an undo should refresh the fixed-page outline, based on the first
        /// remaining undo entry. A null list gives false and an empty list gives true. A first
        /// entry that is one of the four data source, data set or embedded image property names
        /// gives false.
        /// </summary>
        private static bool IsFixedPageShouldBeUpdated(UndoService undoService)
        {
            if (undoService == null)
                return false;

            var undoListNames = undoService.GetUndoListNames();
            if (undoListNames == null)
                return false;

            if (undoListNames.Length == 0)
                return true;

            return undoListNames[0] != "Set 'Report' property 'DataSources'"
                   && undoListNames[0] != "Set 'Report' property 'DataSets'"
                   && undoListNames[0] != "Set 'Report' property 'EmbeddedImages'"
                   && undoListNames[0] != "Set 'DataSources' for Report";
        }

        /// <summary>
        /// True only for a fixed-page report while the UndoService is undoing. The add and remove
        /// handlers then skip their tree updates, and UndoneHandler rebuilds afterwards.
        /// </summary>
        private bool IsFixedPageUndoInProgress()
        {
            return UndoService != null && UndoService.UndoInProgress && _isFplReport;
        }

        /// <summary>
        /// Handles a fixed page change deferred by OnComponentChangedHandler once the undo list has
        /// changed, then clears the pending page whether or not it was handled.
        /// </summary>
        private void UndoListChangedHandler(object sender, EventArgs e)
        {
            if (_fixedPageToUpdate != null)
                HandlePages(_fixedPageToUpdate);
            _fixedPageToUpdate = null;
        }

        /// <summary>
        /// Applies queued updates and any deferred fixed page first. For fixed-page reports whose
        /// undo passes IsFixedPageShouldBeUpdated, it then rewraps the outline, reselects the
        /// active page, and reselects the designer's primary report item by name.
        /// </summary>
        private void UndoneHandler(object sender, EventArgs e)
        {
            FlushActions();

            if (_fixedPageToUpdate != null)
                HandlePages(_fixedPageToUpdate);
            _fixedPageToUpdate = null;

            if (Utils.GetFixedPageDefinition(PageReport.Report) == null || !IsFixedPageShouldBeUpdated(sender as UndoService))
                return;

            var selectedComponents = SelectionService.GetSelectedComponents();
            var isPageDescriptorSelected = SelectionService.PrimarySelection != null && SelectionService.PrimarySelection is PageDescriptor;

            var isTabItemSelected = false;
            var isReportInDesignViewSelected = false;
            if (_selectedItem != null)
            {
                // A data sources or parameters root selection, or a data source, data set or
                // parameter node, means the user was not on the report itself. In that case the
                // page selection is not restored.
                if (_selectedItem.Tag is RootTag)
                {
                    isTabItemSelected = ((RootTag)_selectedItem.Tag == RootTag.Parameters || (RootTag)(_selectedItem.Tag) == RootTag.DataSources);
                }
                else
                {
                    isReportInDesignViewSelected = _selectedItem.Tag is IDataSet || _selectedItem.Tag is DataSource || _selectedItem.Tag is ReportParameter;
                }
            }

            // Treated as a report selection when neither of those holds and the designer has no
            // components selected.
            var isReportSelected = !isReportInDesignViewSelected && !isTabItemSelected && (selectedComponents == null || selectedComponents.Count == 0);
            _outlineRoot.Children = WrapComponent(PageReport.Report).Children;

            var activePage = Utils.GetFplDesigner(PageReport.Report, DesignerHost).ActivePage;
            SelectPageItem(activePage, isReportSelected || isPageDescriptorSelected);

            // A selected report item is matched to an outline node by its name. The field is set
            // directly and the event raised, so the designer selection is not pushed back.
            if ((SelectionService.PrimarySelection != null) &&
                (SelectionService.PrimarySelection is ReportItem))
            {
                var item = BreadthFirstFind(_outlineRoot.Children,
                                            i =>
                                            i.Label == ((ReportItem)SelectionService.PrimarySelection).Name);
                if (item != null)
                {
                    _selectedItem = item;
                    RaiseSelectionChangedEvent();
                }
            }
        }

        /// <summary>
        /// Refreshes the page node's children from a fresh wrap and selects it only when asked. A
        /// null page or a page without a node is ignored.
        /// </summary>
        private void SelectPageItem(Page pageToSelect, bool restoreSelection)
        {
            if (pageToSelect != null)
            {
                var item = BreadthFirstFind(_outlineRoot.Children, pageToSelect);
                if (item != null)
                {
                    UpdateDescendants(item, WrapComponent(pageToSelect).Children.Cast<ExplorerItemBase>());
                    if (restoreSelection)
                        SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// A new header is placed before all outline children and a new footer after them, which
        /// matches their order in a built tree.
        /// </summary>
        private void HandleHeaderFooter(ComponentChangedEventArgs e)
        {
            if (string.Equals(e.Member.Name, "PageHeader"))
            {
                var outline = new IExplorerItem[] { WrapComponent(e.NewValue as IReportComponent) }.Concat(_outlineRoot.Children).ToArray();
                _outlineRoot.Children = outline;
            }
            if (string.Equals(e.Member.Name, "PageFooter"))
            {
                var lst = new ExplorerItemBase[] { WrapComponent(e.NewValue as IReportComponent) };
                var outline = _outlineRoot.Children.Concat(lst).ToArray();
                _outlineRoot.Children = outline;
            }
        }

        /// <summary>
        /// Relabels the node tagged with the renamed component anywhere in the tree. A component
        /// with no node is ignored.
        /// </summary>
        private void ComponentRenameHandler(object sender, ComponentRenameEventArgs e)
        {
            ExplorerItemBase component = BreadthFirstFind(Roots, e.Component);
            if (component != null)
            {
                component.Label = e.NewName;
            }
        }

        /// <summary>
        /// Composite designers, other than the fixed-page designer, show the items of each
        /// container glyph in turn. Content placeholders show their own report items. Any other
        /// custom item shows no children.
        /// </summary>
        private IEnumerable<IExplorerItem> WrapComponentContainerContent(CustomReportItem container)
        {
            if (DesignerHost != null)
            {
                var designer = DesignerHost.GetDesigner(container) as CompositeReportItemDesignerBase;
                var containerDesigner = designer;
                if (containerDesigner != null &&
                    !(containerDesigner is FixedPageDesigner))
                {
                    return containerDesigner.ContainerGlyphs.OfType<ContainerGlyph>().SelectMany(g => ProcessGlyph(g)).ToList();
                }
            }

            if (DesignerHost != null && DesignerHost.GetDesigner(container) is ContentPlaceHolderDesigner)
            {
                return container.ReportItems.Cast<IReportComponent>()
                    .Select(c => WrapComponent(c)).ToArray();
            }

            return NoItems;
        }

        /// <summary>
        /// A tablix designer lists its cells' report items. Other grid designers are read through
        /// IGridUIAdapter. In both cases only items with a site are wrapped, so cells without an
        /// item, or with items not yet sited, add no nodes.
        /// </summary>
        private IEnumerable<IExplorerItem> WrapGridContent(DataRegion grid)
        {
            if (grid == null)
                return NoItems;

            var designer = DesignerHost.GetDesigner(grid);

            var tablixDesigner = designer as TablixDesigner;
            if (tablixDesigner != null)
            {
                return
                    tablixDesigner.ReportItem.GetCells().Select(cell => cell.ReportItem).Where(item => item != null && item.Site != null).Select(WrapComponent).ToArray();
            }

            var tablixDesanInterface = designer as IGridUIAdapter;
            if (tablixDesanInterface == null)
                return NoItems;

            return tablixDesanInterface.Cells.Where(c => c != null)
                .Select(cell => cell.Designer.Component as ReportItem)
                .Where(item => item != null && item.Site != null).Select(a => WrapComponent(a)).ToArray();
        }

        /// <summary>
        /// Lists one node per tablix cell that holds a report item, in the order GetCells returns
        /// them.
        /// </summary>
        private IEnumerable<IExplorerItem> WrapTablixContent(Tablix tablix)
        {
            if (tablix == null)
                return NoItems;
            return
                (from cell in tablix.GetCells()
                where cell.ReportItem != null
                select WrapComponent(cell.ReportItem)).ToArray();
        }

        /// <summary>
        /// Only the fixed-page designer's active page lists its components. The other pages show no
        /// children until they become active and UpdatePage or SelectPageItem fills them.
        /// </summary>
        private IEnumerable<IExplorerItem> WrapComponentContainerContent(Page page)
        {
            var parent = DesignerHost.GetDesigner((IComponent)page.Parent) as FixedPageDesigner;
            if (parent != null && parent.ActivePage != page)
                return NoItems;
            return WrapGenericComponentContainerContent(page);
        }

        private IEnumerable<IExplorerItem> WrapGenericComponentContainerContent(IReportComponentContainer container)
        {
            return container.Components.Cast<IReportComponent>()
                .Select(a => WrapComponent(a)).ToArray();
        }

        /// <summary>
        /// Picks the wrapping strategy by container type. Tablix is tested before Matrix and Table,
        /// and anything unmatched lists its components directly.
        /// </summary>
        private IEnumerable<IExplorerItem> WrapComponentContainerContent(IReportComponentContainer container)
        {
            if (container is Tablix)
                return WrapTablixContent(container as Tablix);
            if (container is Matrix)
                return WrapGridContent(((Matrix)container));
            if (container is Table)
                return WrapGridContent((Table)container);
            if (container is CustomReportItem)
                return WrapComponentContainerContent((CustomReportItem)container);
            if (container is Page)
                return WrapComponentContainerContent((Page)container);

            return WrapGenericComponentContainerContent(container);
        }

        /// <summary>
        /// Recursively builds the node for a component and its children. The label is the site name
        /// when sited, otherwise the item name, or "(null) " with the type name for a non-item
        /// without a site. Pages, charts, fixed-page reports, bodies and headers or footers
        /// override the children, label or image.
        /// </summary>
        private ExplorerItemBase WrapComponent(IReportComponent component)
        {
            IEnumerable<IExplorerItem> children = NoItems;
            if (component is IReportComponentContainer)
                children = WrapComponentContainerContent((IReportComponentContainer)component);
            var reportItem = component as ReportItem;
            var image = reportItem != null
                ? EnsureImage(GetTypeImage(reportItem, TypeResolver))
                : null;
            var label = component.Site != null
                ? component.Site.Name
                : reportItem == null ? "(null) " + component.GetType() : reportItem.Name;
            // Pages are labelled by their one-based position among the parent's components, so the
            // first page is formatted with 1 through PageNameFormat.
            if (component is Page)
            {
                var index = FunctionalExtensions.IndexOf(((IReportComponentContainer)component.Parent).Components.Cast<IReportComponent>(), component);
                label = string.Format(CommonResources.PageNameFormat, index + 1);
                image = PageNodeImage;
            }
            // A chart's children become its plot nodes, replacing any container content.
            if (component is PageReportModel.DV.Chart)
            {
                var chartDesigner = DesignerHost.GetDesigner(component) as DvChartDesigner;
                if (chartDesigner != null)
                {
                    var plots = chartDesigner.Plots.ToList();
                    children = CreateDvChartSubtree(plots);
                }
            }
            // WalkThrough fpl File
            if (component is Report && Utils.IsFplReport(component))
            {
                // A fixed-page report skips the Body and FixedPage levels and shows the fixed
                // page's children, its pages, directly. A missing Body or FixedPage gives no
                // children.
                var body = children.FirstOrDefault(item => item.Tag is Body);
                if (body == null)
                    children = NoItems;
                else
                {
                    var fixedPageInsideBody = body.Children.FirstOrDefault(item => item.Tag is FixedPage);
                    if (fixedPageInsideBody == null)
                        children = NoItems;
                    else
                        children = fixedPageInsideBody.Children;
                }
            }
            if (component is Body)
                image = BodyNodeImage;

            // The same PageHeaderFooter type serves both sections; comparison with the report's
            // PageHeader picks the icon.
            var pageHeaderFooter = component as PageHeaderFooter;
            if (pageHeaderFooter != null)
            {
                image = Report.PageHeader == pageHeaderFooter ? PageHeaderNodeImage : PageFooterNodeImage;
            }

            // don't show protected containers
            children = HideProtectedItems(children);

            var item = CreateExplorerItem(label, children.ToArray(), component, false, image);
            item.AutoExpand = true;
            return item;

        }

        /// <summary>
        /// A protected component's node is replaced by its children, lifting them one level. The
        /// children themselves are not tested again by this pass; WrapComponent applies the pass at
        /// each level it builds.
        /// </summary>
        private IEnumerable<IExplorerItem> HideProtectedItems(IEnumerable<IExplorerItem> items)
        {
            foreach (var i in items)
            {
                var component = i.Tag as IReportComponent;
                if (component != null && IsComponentProtected(component))
                {
                    foreach (var j in i.Children)
                        yield return j;
                }
                else
                    yield return i;
            }
        }

        /// <summary>
        /// Wraps every report item of the glyph's container lazily, in container order.
        /// </summary>
        private IEnumerable<IExplorerItem> ProcessGlyph(ContainerGlyph containerGlyph)
        {
            foreach (ReportItem item in containerGlyph.Container.ReportItems)
                yield return WrapComponent(item);
        }

        private bool IsComponentProtected(IReportComponent component)
        {
            return Utils.IsItemProtected(MasterContentService, component);
        }
        /// <summary>
        /// Asks the type resolver for the item's icon and makes magenta transparent. It returns
        /// null without a resolver, and EnsureImage then supplies a fallback.
        /// </summary>
        protected virtual Image GetTypeImage(ReportItem reportItem, TypeResolver typeResolver)
        {
            if (typeResolver == null) return null;
            var image = typeResolver.GetTypeImage(reportItem);
            if (image != null)
                image = image.MakeTransparent(Color.Magenta);
            return image;
        }

        /// <summary>
        /// Missing item icons are traced and replaced with the generic custom icon, so outline
        /// nodes always have an image.
        /// </summary>
        private static Image EnsureImage(Image image)
        {
            if (image != null)
                return image;
            Trace.TraceError("Invalid or missing image for document outline node");
            return ((Image)CommonResources.custom).MakeTransparent();
        }

        /// <summary>
        /// Leaf nodes created with the draggable flag set; parameters and common values use them so
        /// they can be dropped onto the design surface.
        /// </summary>
        private IExplorerItem CreateDraggableTreeNode(object tag, string name, Image image)
        {
            var explorerItem = CreateExplorerItem(name,
                NoItems,
                tag,
                true,
                image);
            explorerItem.AutoExpand = true;
            return explorerItem;
        }

        #region Context menu related properties & methods
        /// <summary>
        /// These selection predicates drive the command state handlers and the smart panel choice.
        /// Each tests either the identity of a root node or the type of the selected node's tag.
        /// </summary>
        private bool IsDataSourcesRootNodeSelected { get { return SelectedItem == _dataSourcesRoot; } }

        private bool IsDataSourceNodeSelected { get { return SelectedItem != null && SelectedItem.Tag is DataSource; } }

        private bool IsValid { get { return SelectedItem != null && SelectedItem.Valid; } }

        private bool IsDataSetNodeSelected { get { return SelectedItem != null && SelectedItem.Tag is DataSet; } }

        private bool IsEmbeddedImagesRootNodeSelected { get { return SelectedItem == _imagesRoot; } }

        private bool IsEmbeddedImageNodeSelected { get { return SelectedItem != null && SelectedItem.Tag is EmbeddedImage; } }

        private bool IsReportParametersRootNodeSelected { get { return SelectedItem == _parametersRoot; } }

        private bool IsReportParameterNodeSelected { get { return SelectedItem != null && SelectedItem.Tag is ReportParameter; } }

        private bool IsEmbeddedStyleSheetsRootNodeSelected { get { return SelectedItem == _styleSheetsRoot; } }

        private bool IsEmbeddedStyleSheetNodeSelected { get { return SelectedItem != null && SelectedItem.Tag is EmbeddedStyleSheet; } }
        #endregion

        /// <summary>
        /// Joins a user and data set name with a tilde after escaping each part, doubling slashes
        /// and prefixing tildes with a slash. The user a/b~c and data set x give a//b/~c~x.
        /// </summary>
        private static string GetUniqueKey(string userName, string dataSetName)
        {
            return userName.Replace("/", "//").Replace("~", "/~") + "~" + dataSetName.Replace("/", "//").Replace("~", "/~");
        }

        /// <summary>
        /// Shows the smart panel UI for the current selection. The wizard provider decides which
        /// panel matches the selected node.
        /// </summary>
        private void OpenSmartPanel()
        {
            GetService<DdrDesigner.Services.UI.DesignerActionUIService>("Unable to retrieve DesignerActionUIService").ShowUI(new ReportExplorerWizardProvider(this));
        }

        /// <summary>
        /// Raises the visibility event and rebuilds the roots. With contents hidden CreateTree
        /// returns NoItems, so the tree empties.
        /// </summary>
        protected override void OnContentsVisibilityChanged()
        {
            RaiseContentsVisibleChangedEvent();
            Roots = CreateTree();
            Refresh();
        }
        /// <summary>
        /// Removes the parameters and data sources roots unconditionally and reinserts each one at
        /// position 2 if its VisibleNodes flag is set. This avoids duplicates when the flags are
        /// toggled repeatedly.
        /// </summary>
        protected override void OnNodesVisibilityChanged()
        {
            if (!ContentsVisible)
                return;

            _structureRoot.Children = _structureRoot.Children.Where(item => !RootTag.Parameters.Equals(item.Tag)).ToArray();
            _structureRoot.Children = _structureRoot.Children.Where(item => !RootTag.DataSources.Equals(item.Tag)).ToArray();


            if ((VisibleNodes & ReportExplorerNodes.Parameters) != 0)
                _structureRoot.Children = Helper.InsertOrAppend<IExplorerItem>(_structureRoot.Children, _parametersRoot, 2).ToArray();

            if ((VisibleNodes & ReportExplorerNodes.DataSourceAndFields) != 0)
                _structureRoot.Children = Helper.InsertOrAppend<IExplorerItem>(_structureRoot.Children, _dataSourcesRoot, 2).ToArray();

            Refresh();
        }

        /// <summary>
        /// Safe to call more than once. Setting _isDisposed first also stops pending background
        /// field loads in PopulateFields from touching the tree.
        /// </summary>
        public override void Dispose()
        {
            if (_isDisposed)
                return;
            _isDisposed = true;

            UnsubscribeDesignerEvents();
            Demolish();
            if (CommandDispatcher != null)
            {
                CommandDispatcher.Dispose();
                CommandDispatcher = null;
            }
        }

        /// <summary>
        /// Services are looked up on each access, so they follow the current ServiceProvider and
        /// are null after Demolish.
        /// </summary>
        private ICredentialsCacheService CredentialsCacheService => GetService<ICredentialsCacheService>("Unable to retrieve cache credentials service");
        private IDataSourceSchemaCacheService SchemaCacheService => GetService<IDataSourceSchemaCacheService>("Unable to retrieve schema cache service");

        private IDataSourceSchemaProvider SchemaProvider
            => GetService<IDataSourceSchemaProvider>("Failed to obtain IDataSourceSchemaProvider");

        /// <summary>
        /// Descriptors for the report's collection properties, passed to ComponentUpdate so the
        /// change is reported for that property.
        /// </summary>
        private static PropertyDescriptor DataSetsDescriptor => TypeDescriptor.GetProperties(typeof(Report))["DataSets"];

        private static PropertyDescriptor DataSourcesDescriptor => TypeDescriptor.GetProperties(typeof(Report))["DataSources"];

        /// <summary>
        /// Walks up from a data set to its parent node and from a field to its grandparent to find
        /// the owning data source. Other selections give null.
        /// </summary>
        private DataSource GetSelectedDataSource()
        {
            if (_selectedItem == null)
                return null;
            if (_selectedItem.Tag == null)
                return null;
            if (_selectedItem.Tag is DataSource)
                return (DataSource)_selectedItem.Tag;
            if (_selectedItem.Tag is DataSet)
                return (DataSource)_selectedItem.Parent.Tag;
            if (_selectedItem.Tag is SchemaFieldImp)
                return (DataSource)_selectedItem.Parent.Parent.Tag;
            return null;
        }

        private bool IsServerDataSource(DataSource dataSource)
        {
            return dataSource != null && !string.IsNullOrEmpty(dataSource.DataSourceReference) && dataSource.DataSourceReference.StartsWith("server://");
        }

        /// <summary>
        /// Removes every data set whose query names the source and then the first data source with
        /// that name, each under its own property update within an outer report update. The
        /// source's cached credentials are cleared afterwards.
        /// </summary>
        internal void RemoveDataSource()
        {
            var ds = GetSelectedDataSource();
            if (ds == null)
                return;
            using (new ComponentUpdate(Report))
            {
                using (var dataSetUpdate = new ComponentUpdate(Report, DataSetsDescriptor))
                {
                    // RemoveAt(i--) steps back after each removal so the next set is not skipped.
                    // For sets A, B and C where A and B use the source, A is removed at index 0
                    // and the loop checks index 0 again, now holding B.
                    for (var i = 0; i < Report.DataSets.Count; i++)
                    {
                        if (Report.DataSets[i].Query.DataSourceName == ds.Name)
                            Report.DataSets.RemoveAt(i--);
                    }
                }

                using (var dataSourceUpdate = new ComponentUpdate(Report, DataSourcesDescriptor))
                {
                    for (var i = 0; i < Report.DataSources.Count; i++)
                    {
                        if (Report.DataSources[i].Name == ds.Name)
                        {
                            Report.DataSources.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            CredentialsCacheService.ClearCredentials(ds);
        }

        /// <summary>
        /// Sets the reference on the first report data source whose name matches the selected one,
        /// then returns from inside the update scopes.
        /// </summary>
        internal void UpdateDataSourceReference(string str)
        {
            var ds = GetSelectedDataSource();
            if (ds == null)
                return;
            using (new ComponentUpdate(Report))
            {
                using (new ComponentUpdate(Report, DataSourcesDescriptor))
                {
                    for (var i = 0; i < Report.DataSources.Count; i++)
                    {
                        if (Report.DataSources[i].Name == ds.Name)
                        {
                            Report.DataSources[i].DataSourceReference = str;
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds a data source named by GetDefaultDataSourceName, defaulting its provider to the
        /// first one the schema provider offers, and opens the smart panel on it. The panel's
        /// transaction outcome then commits both outer updates or rolls them back and restores the
        /// previous selection.
        /// </summary>
        private void AddDataSource()
        {
            var dataSource = new DataSource { Name = GetDefaultDataSourceName(Report) };
            var schemaProvider = GetService<IDataSourceSchemaProvider>("Unable to get SchemaProvider");
            if (schemaProvider != null && schemaProvider.AvailableDataProviders != null && schemaProvider.AvailableDataProviders.Length != 0)
                dataSource.ConnectionProperties.DataProvider = schemaProvider.AvailableDataProviders[0].InvariantName;

            // These two updates bracket the whole add-and-edit flow, so a cancelled panel can roll
            // back the added source as well.
            var parentUpdateRdlx = new ComponentUpdate(Report);
            var parentUpdateRdl = new ComponentUpdate(Report, DataSourcesDescriptor);
            var oldSelection = SelectedItem == null ? null : SelectedItem.Tag;

            try
            {
                using (new ComponentUpdate(Report, DataSourcesDescriptor))
                {
                    Report.DataSources.Add(dataSource);
                }

                _dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);
                var item = BreadthFirstFind(_dataSourcesRoot.Children, dataSource);
                SelectedItem = item;
                // Data updates are disabled only for the panel's lifetime. The finally block
                // re-enables them before the commit or rollback can fire change events.
                DisableDataUpdates();
                OpenSmartPanel();
            }
            finally
            {
                EnableDataUpdates();
                if (LastTransactionCommitted)
                {
                    parentUpdateRdl.Commit();
                    parentUpdateRdlx.Commit();
                    SelectedItem = BreadthFirstFind(_dataSourcesRoot.Children, dataSource);
                }
                else
                {
                    parentUpdateRdl.Rollback();
                    parentUpdateRdlx.Rollback();
                    // After a rollback the subtree is rebuilt from the report. Selection returns
                    // to the node with the old tag, or to the data sources root if that node no
                    // longer exists.
                    _dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);
                    var newOne = BreadthFirstFind(Roots, oldSelection);
                    if (newOne == null)
                        newOne = _dataSourcesRoot;
                    SelectedItem = newOne;
                }
            }
        }

        /// <summary>
        /// Creates a data set for the selected data source, or for the only data source when
        /// exactly one exists. For a CSV source the fields are read from its schema first, and a
        /// failure shows an error and adds nothing.
        /// </summary>
        private void AddDataSet()
        {
            var dataSource = GetDataSourceForNewDataSet();
            var dataSet = new DataSet
            {
                Query = { DataSourceName = dataSource.Name },
                Name = DataSetUtils.GetDefaultDataSetName(Report),
            };

            if (DataSetUtils.IsCsvDataSource(ServiceProvider, dataSource))
            {
                try
                {
                    DataSetUtils.AddFieldsInDataSetFromSchema(ServiceProvider, dataSet, dataSource);
                }
                catch (Exception ex)
                {
                    ServiceProvider.GetService<IUIService>().ShowDialog(new ArMessageBox(ex.Message,
                        string.Format(CommonResources.FailedToCreateDataSet, "CSV"),
                        CommonResources.CanNotCreateDataSet, MessageBoxIcon.Error));
                    return;
                }
            }

            // Same commit-or-rollback pattern as AddDataSource, with a single data sets property
            // update bracketing the add and the panel.
            var oldSelection = SelectedItem == null ? null : SelectedItem.Tag;
            var parentUpdate = new ComponentUpdate(Report, DataSetsDescriptor);
            try
            {
                Report.DataSets.Add(dataSet);
                _dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);
                var item = BreadthFirstFind(_dataSourcesRoot.Children, dataSet);
                SelectedItem = item;
                DisableDataUpdates();
                OpenSmartPanel();
            }
            finally
            {
                EnableDataUpdates();
                if (LastTransactionCommitted)
                {
                    parentUpdate.Commit();
                    SelectedItem = BreadthFirstFind(_dataSourcesRoot.Children, dataSet);
                }
                else
                {
                    parentUpdate.Rollback();
                    _dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);
                    var newOne = BreadthFirstFind(Roots, oldSelection);
                    if (newOne == null)
                        newOne = _dataSourcesRoot;
                    SelectedItem = newOne;
                }
            }
        }

        /// <summary>
        /// Adds a data set with the given command text under the named source. Its fields are
        /// generated from the source schema with the supplied credentials before it is added to the
        /// report.
        /// </summary>
        internal void AddDataSet(DataSource parentDataSource, string comandText, Credentials credentials)
        {
            var dataSet = new DataSet
            {
                Query = { DataSourceName = parentDataSource.Name, CommandText = comandText },
                Name = DataSetUtils.GetDefaultDataSetName(Report)
            };
            var parentUpdate = new ComponentUpdate(Report, DataSetsDescriptor);
            try
            {

                GenerateFields(parentDataSource, dataSet, credentials);
                Report.DataSets.Add(dataSet);
                _dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);
            }
            finally
            {
                parentUpdate.Commit();
                if (!LastTransactionCommitted)
                {
                    parentUpdate.Rollback();
                    _dataSourcesRoot.Children = CreateDataSourcesSubtree(Report);
                }
            }
        }

        /// <summary>
        /// Converts the schema's fields into report fields and appends them. A null schema adds no
        /// fields.
        /// </summary>
        private void GenerateFields(DataSource parentDataSource, DataSet dataSet, Credentials credentials)
        {
            var schema = SchemaProvider.GetSchema(parentDataSource, dataSet, credentials);
            var reportFields = Utils.GetFieldsFromSchema(schema != null ? schema.Fields : new ReadOnlyCollection<ISchemaField>(new ISchemaField[0]));
            dataSet.Fields.AddRange(reportFields);
        }

        /// <summary>
        /// Prefers the data source derived from the selection. Otherwise it uses the only data
        /// source when exactly one exists, and returns null in any other case.
        /// </summary>
        private DataSource GetDataSourceForNewDataSet()
        {
            var dataSource = GetSelectedDataSource();
            if (dataSource != null)
                return dataSource;

            return _dataSourcesRoot.Children.Count() == 1 ? _dataSourcesRoot.Children.First().Tag as DataSource : null;
        }

        /// <summary>
        /// Removes the selected data set with data updates enabled, so the change event rebuilds
        /// the subtree and selects the source node. The set's cached schema is then dropped.
        /// </summary>
        private void RemoveDataSet()
        {
            var dataSet = SelectedItem.Tag as DataSet;
            if (dataSet == null)
                return;

            EnableDataUpdates();
            using (new ComponentUpdate(Report, DataSetsDescriptor))
            {
                Report.DataSets.Remove(dataSet);
            }
            SchemaCacheService.Remove(dataSet);
        }

        /// <summary>
        /// Saves a local data source to a chosen file and points the data source at it. Sources
        /// that already have a reference are refused with a trace message. A cancelled dialog
        /// changes nothing.
        /// </summary>
        private void ShareSelectedDataSource()
        {
            var dataSource = GetSelectedDataSource();
            if (dataSource == null)
                return;

            if (dataSource.DataSourceReference.Length > 0)
            {
                Trace.TraceInformation(
                    "Attempting to make an data source with a DataSourceReference a shared data source");
                return;
            }

            var sfd = new SaveFileDialog
            {
                Filter = CommonResources.DdrExplorerModel_ShareSelectedDataSource_Shared_Data_Source_File_rdsx,
                Title = SharedDataSourceFileDialogTitle
            };

            if (sfd.ShowDialog() != DialogResult.OK)
                return;

            var shareDataSource = new FileInfo(sfd.FileName);
            try
            {
                SaveSharedDataSource(shareDataSource, dataSource);
                using (new ComponentUpdate(Report, DataSourcesDescriptor))
                {
                    dataSource.DataSourceReference = shareDataSource.FullName;
                    // Once referenced, the source takes its connection from the file, so its
                    // inline connection properties are reset.
                    dataSource.ConnectionProperties = new ConnectionProperties();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error Attempting to share selected data source: {0}", ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Read by OnComponentChangedHandler to decide whether data collection changes rebuild the
        /// data sources subtree. It stays false while a smart panel edits data items.
        /// </summary>
        private bool IsDataUpdatesEnabled { get; set; }

        private void EnableDataUpdates()
        {
            IsDataUpdatesEnabled = true;
        }

        private void DisableDataUpdates()
        {
            IsDataUpdatesEnabled = false;
        }
        /// <summary>
        /// Set only during EditSharedDataSource. While it is non-null, the wizard provider edits
        /// this loaded copy in shared mode instead of the report's data source.
        /// </summary>
        public DataSource SharedDataSource { get; private set; }

        private void EditSharedDataSource()
        {
            if (SelectedItem == null)
                return;

            var dataSource = SelectedItem.Tag as DataSource;
            if (dataSource == null)
                return;

            if (dataSource.DataSourceReference.StartsWith("server://"))
                return;

            var update = new ComponentUpdate(Report, DataSourcesDescriptor);
            SharedDataSource = null;
            try
            {
                string errorMessage;
                SharedDataSource = LoadSharedDataSource(ServiceProvider, dataSource.DataSourceReference, out errorMessage);

                DisableDataUpdates();

                OpenSmartPanel();
            }
            finally
            {
                EnableDataUpdates();
                if (LastTransactionCommitted)
                {
                    if (SharedDataSource != null)
                    {
                        var file = new FileInfo(dataSource.DataSourceReference);
                        try
                        {
                            SaveSharedDataSource(file, SharedDataSource);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            // A read-only or inaccessible file is reported to the user, and the
                            // report update is still committed.
                            MessageBox.Show(ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    update.Commit();
                }
                else
                {
                    update.Rollback();
                }
                SharedDataSource = null;

            }
        }

        /// <summary>
        /// Writes an RptDataSource XML document with the name and connection properties. The
        /// extension defaults to SQL when no provider is set, and IntegratedSecurity, Prompt and
        /// Transaction are written only when true or non-empty. An existing file is overwritten.
        /// </summary>
        public static void SaveSharedDataSource(FileInfo file, DataSource sharedDataSource)
        {
            var xmlWriter = new XmlTextWriter(file.FullName, Encoding.UTF8);
            xmlWriter.Formatting = Formatting.Indented;
            xmlWriter.Indentation = 4;

            xmlWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
            // <RptDataSource ...>
            xmlWriter.WriteStartElement("RptDataSource");
            {
                xmlWriter.WriteAttributeString("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");
                xmlWriter.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
                xmlWriter.WriteElementString("Name", sharedDataSource.Name);
                var properties = sharedDataSource.ConnectionProperties;
                xmlWriter.WriteStartElement("ConnectionProperties");
                {
                    xmlWriter.WriteElementString("ConnectString", (string)properties.ConnectString);
                    if (properties.DataProvider.Length > 0)
                    {
                        xmlWriter.WriteElementString("Extension", properties.DataProvider);
                    }
                    else
                    {
                        xmlWriter.WriteElementString("Extension", "SQL");
                    }
                    if (properties.IntegratedSecurity)
                    {
                        xmlWriter.WriteElementString("IntegratedSecurity", XmlConvert.ToString(properties.IntegratedSecurity));
                    }
                    if (properties.Prompt.Length > 0)
                    {
                        xmlWriter.WriteElementString("Prompt", properties.Prompt);
                    }
                }
                xmlWriter.WriteEndElement();
                if (sharedDataSource.Transaction)
                {
                    xmlWriter.WriteElementString("Transaction", XmlConvert.ToString(sharedDataSource.Transaction));
                }
            }
            xmlWriter.WriteEndElement();

            xmlWriter.Flush();
            xmlWriter.Close();
        }

        /// <summary>
        /// Resolves a shared data source reference through the ResourceLocator service. It returns
        /// a new DataSource holding only the loaded name and connection properties. Empty
        /// references, load errors and missing sources return null with errorMessage set, and a
        /// missing locator throws.
        /// </summary>
        public static DataSource LoadSharedDataSource(IServiceProvider serviceProvider, string dataSourceReference, out string errorMessage)
        {
            if (string.IsNullOrEmpty(dataSourceReference))
            {
                errorMessage = CommonResources.ErrorSharedDataSourceReferenceEmpty;
                return null;
            }

            var dataSource = new DataSource();
            var resourceLocator = serviceProvider.GetService(typeof(ResourceLocator)) as ResourceLocator;
            if (resourceLocator == null)
            {
                throw new InvalidOperationException("resource locator service is not available");
            }
            DataSource res;
            try
            {
                res = DataSourceTools.LoadSharedDataSource(resourceLocator, dataSourceReference);
            }
            catch (ReportException ex)
            {
                // Load failures surface only through errorMessage and a trace warning, so
                // WrapDataSource can show the invalid icon instead of failing the tree build.
                errorMessage = ex.Message;
                Trace.TraceWarning(errorMessage);
                return null;
            }

            if (res == null)
            {
                errorMessage = CommonResources.ErrorSharedDataSourceNotFound;
                return null;
            }

            dataSource.Name = res.Name;
            dataSource.ConnectionProperties = res.ConnectionProperties;

            errorMessage = string.Empty;
            return dataSource;
        }

        /// <summary>
        /// Name comparison ignores case under the current culture, so DataSource1 and datasource1
        /// count as the same name.
        /// </summary>
        private static bool DataSourceExists(Report report, string name)
        {
            return report.DataSources.Cast<DataSource>().Any(dataSource => string.Compare(dataSource.Name, name, true, CultureInfo.CurrentCulture) == 0);
        }

        /// <summary>
        /// Starts at one past the current count and counts upward until a free name is found. With
        /// DataSource1 and DataSource3 present, it tries DataSource3 and returns DataSource4.
        /// </summary>
        private static string GetDefaultDataSourceName(Report report)
        {
            var count = report.DataSources.Count + 1;
            string name;
            while (true)
            {
                name = string.Format("DataSource{0}", count++);
                if (!DataSourceExists(report, name))
                    break;
            }
            return name;
        }

        /// <summary>
        /// Both checks compare the file extension ignoring case under the invariant culture, so a
        /// name ending in .RDS matches .rds.
        /// </summary>
        private static bool EndsWithRds(string dataSourceName)
        {
            return !String.IsNullOrEmpty(dataSourceName) && string.Compare(".rds", Path.GetExtension(dataSourceName), true, CultureInfo.InvariantCulture) == 0;
        }

        private static bool EndsWithRdsx(string dataSourceName)
        {
            return !String.IsNullOrEmpty(dataSourceName) && string.Compare(".rdsx", Path.GetExtension(dataSourceName), true, CultureInfo.InvariantCulture) == 0;
        }

        /// <summary>
        /// Removes the selected embedded image by index under an EmbeddedImages update and then
        /// selects the images root.
        /// </summary>
        private void RemoveEmbeddedImage()
        {
            var image = SelectedItem.Tag as EmbeddedImage;
            if (image == null)
                return;

            var index = Report.EmbeddedImages.IndexOf(image);
            if (index == -1)
                return;

            using (new ComponentUpdate(Report, EmbeddedImageDescriptor))
            {
                Report.EmbeddedImages.RemoveAt(index);
            }

            SelectedItem = _imagesRoot;
        }

        /// <summary>
        /// Embeds an image chosen from disk, refusing a name already used by an embedded image. The
        /// file name without its extension becomes the image name, the contents are stored as
        /// Base64 and the MIME type comes from the extension.
        /// </summary>
        private void AddEmbeddedImage()
        {
            using (var openDialog = new OpenFileDialog())
            {
                openDialog.Filter = CommonResources.ImageFilesFilter;
                openDialog.Multiselect = false;

                if (openDialog.ShowDialog() != DialogResult.OK)
                    return;

                var report = Report;
                if (report == null)
                    return;

                var imageName = Path.GetFileNameWithoutExtension(openDialog.FileName);
                if (report.EmbeddedImages.Any(image => image.Name == imageName))
                {
                    MessageBox.Show(
                        String.Format(CommonResources.ErrorDublicateImageName, imageName),
                        CommonResources.ErrorString, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                var fi = new FileInfo(openDialog.FileName);
                var embeddedImage = new EmbeddedImage
                {
                    ImageData = GetImageData(fi),
                    Name = ToFileName(fi),
                    MIMEType = ToMimeType(fi)
                };

                using (new ComponentUpdate(report, EmbeddedImageDescriptor))
                {
                    report.EmbeddedImages.Add(embeddedImage);
                }

                var item = BreadthFirstFind(_imagesRoot.Children, embeddedImage);
                SelectedItem = item;
            }
        }

        private static PropertyDescriptor EmbeddedImageDescriptor => TypeDescriptor.GetProperties(typeof(Report))["EmbeddedImages"];

        /// <summary>
        /// Returns the file name up to its last dot, so photo.v2.png gives photo.v2.
        /// </summary>
        private static string ToFileName(FileSystemInfo fileInfo)
        {
            var name = fileInfo.Name;
            var dot = name.LastIndexOf('.');
            return name.Substring(0, dot);
        }

        /// <summary>
        /// Maps common image extensions, compared ignoring case, to MIME types. Any other extension
        /// falls back to image/bmp.
        /// </summary>
        private static string ToMimeType(FileSystemInfo fileInfo)
        {
            var ext = fileInfo.Extension;
            if (String.Equals(ext, ".bmp", StringComparison.InvariantCultureIgnoreCase))
                return "image/bmp";
            if (String.Equals(ext, ".jpg", StringComparison.InvariantCultureIgnoreCase)
                || String.Equals(ext, ".jpeg", StringComparison.InvariantCultureIgnoreCase)
                || String.Equals(ext, ".jpe", StringComparison.InvariantCultureIgnoreCase))
                return "image/jpeg";
            if (String.Equals(ext, ".gif", StringComparison.InvariantCultureIgnoreCase))
                return "image/gif";
            if (String.Equals(ext, ".png", StringComparison.InvariantCultureIgnoreCase))
                return "image/png";
            if (String.Equals(ext, ".emf", StringComparison.InvariantCultureIgnoreCase))
                return "image/emf";
            if (String.Equals(ext, ".wmf", StringComparison.InvariantCultureIgnoreCase))
                return "image/wmf";

            return "image/bmp";
        }

        /// <summary>
        /// Reads the whole file and returns it Base64-encoded. A missing file throws
        /// FileNotFoundException.
        /// </summary>
        private static string GetImageData(FileSystemInfo fileInfo)
        {
            string result;
            if (fileInfo.Exists)
            {
                using (var fs = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read))
                {
                    var bytes = new byte[fs.Length];
                    fs.Read(bytes, 0, (int)fs.Length);
                    fs.Close();
                    result = Convert.ToBase64String(bytes);
                }
            }
            else
            {
                throw new FileNotFoundException("Image file not found");
            }
            return result;
        }

        /// <summary>
        /// Opens the style sheet editor for a new embedded sheet. On OK the new sheet is found by
        /// the returned name, ignoring case, and selected. The report's styles are updated whether
        /// or not the dialog was accepted.
        /// </summary>
        private void AddEmbeddedStyleSheet()
        {
            var uiService = GetService<IUIService>("Unable to retrieve UIService");
            var report = PageReport.Report;
            var form = new StyleSheetEditorForm(report, StyleSheetSource.Embedded, ExpressionInfo.EmptyString);
            if (uiService.ShowDialog(form) == DialogResult.OK)
            {
                var item = report.EmbeddedStyleSheets.FirstOrDefault(x => String.Compare(x.Name, form.Value, true, CultureInfo.InvariantCulture) == 0);
                var explorerItem = BreadthFirstFind(_styleSheetsRoot.Children, item);
                SelectedItem = explorerItem;
            }
            StyleSheetDesigner.UpdateReport(report);
        }

        /// <summary>
        /// Edits the selected sheet in the editor and refreshes the report's styles afterwards. The
        /// tree updates through the EmbeddedStyleSheets change event.
        /// </summary>
        private void EditEmbeddedStyleSheet()
        {
            var oldStyleSheet = SelectedItem.Tag as EmbeddedStyleSheet;
            var uiService = GetService<IUIService>("Unable to retrieve UIService");
            var report = PageReport.Report;
            var form = new StyleSheetEditorForm(report, StyleSheetSource.Embedded, oldStyleSheet.Name);
            uiService.ShowDialog(form);
            StyleSheetDesigner.UpdateReport(report);
        }

        /// <summary>
        /// After removal the sheet at the same position is selected, or the last one if the removed
        /// sheet was last. With three sheets, removing index 2 selects index 1; removing the only
        /// sheet gives -1 and selects the root.
        /// </summary>
        private void RemoveEmbeddedStyleSheet()
        {
            var styleSheet = SelectedItem.Tag as EmbeddedStyleSheet;
            if (styleSheet == null)
                return;

            var index = Report.EmbeddedStyleSheets.IndexOf(styleSheet);
            if (index == -1)
                return;

            using (new ComponentUpdate(Report, EmbeddedStyleSheetDescriptor))
            {
                Report.EmbeddedStyleSheets.RemoveAt(index);
            }

            var nextIndex = Math.Min(index, Report.EmbeddedStyleSheets.Count - 1);
            var nextItem = nextIndex == -1 ? _styleSheetsRoot : FindElementByTag(Report.EmbeddedStyleSheets[nextIndex]);
            SelectedItem = nextItem;

            StyleSheetDesigner.UpdateReport(Report);
        }

        private static PropertyDescriptor EmbeddedStyleSheetDescriptor => TypeDescriptor.GetProperties(typeof(Report))["EmbeddedStyleSheets"];

        private static PropertyDescriptor ReportParametersDescriptor => TypeDescriptor.GetProperties(typeof(Report))["ReportParameters"];

        /// <summary>
        /// Adds a parameter whose prompt defaults to its generated name, selects it and opens its
        /// panel. The panel's transaction outcome commits or rolls back the update, and the update
        /// is disposed in every case.
        /// </summary>
        private void AddParameter()
        {
            var reportParameter = new ReportParameter { Name = GetDefaultParameterName(Report) };
            reportParameter.Prompt = reportParameter.Name;

            var update = new ComponentUpdate(Report, ReportParametersDescriptor);
            var oldSelection = SelectedItem == null ? null : SelectedItem.Tag;
            try
            {
                Report.ReportParameters.Add(reportParameter);
                _parametersRoot.Children = CreateParametersSubtree(Report.ReportParameters);
                var item = BreadthFirstFind(_parametersRoot.Children, reportParameter);
                SelectedItem = item;

                // Report-changed notifications from the designer are suppressed while the panel is
                // open.
                _reportDesigner.SupressReportChanged = true;
                OpenSmartPanel();
                _reportDesigner.SupressReportChanged = false;
            }
            finally
            {
                if (LastTransactionCommitted)
                {
                    update.Commit();
                }
                else
                {
                    update.Rollback();
                    _parametersRoot.Children = CreateParametersSubtree(Report.ReportParameters);
                    var newReportParameter = BreadthFirstFind(Roots, oldSelection);
                    if (newReportParameter == null)
                        newReportParameter = _parametersRoot;
                    SelectedItem = newReportParameter;
                }
                update.Dispose();
            }
        }

        /// <summary>
        /// Counts up from 1, formatting each number into the resource's name pattern, until a name
        /// is found that no parameter uses with exact, case-sensitive equality.
        /// </summary>
        private static string GetDefaultParameterName(Report report)
        {
            var count = 0;
            string name;
            do
            {
                count++;
                name = string.Format(CommonResources.DefaultReportParameterName, count);
            } while (ParameterExists(report, name));

            return name;
        }

        private static bool ParameterExists(Report report, string name)
        {
            return report.ReportParameters.Cast<ReportParameter>().Any(param => string.Equals(param.Name, name));
        }

        /// <summary>
        /// Throws when no parameter is selected, otherwise runs the normal removal.
        /// </summary>
        public void FOR_TESTS_ONLY_RemoveSelectedParameter()
        {
            if ((_selectedItem == null) || !(_selectedItem.Tag is ReportParameter))
                throw new InvalidOperationException("no parameter is selected");
            RemoveReportParameter();
        }

        /// <summary>
        /// Removes the selected parameter and selects its neighbour by the same index rule as style
        /// sheets. The field is assigned directly, so no tab switch or designer selection push
        /// happens; SelectionChanged is raised explicitly.
        /// </summary>
        private void RemoveReportParameter()
        {
            var reportParameter = SelectedItem.Tag as ReportParameter;
            if (reportParameter == null)
                return;

            var index = Report.ReportParameters.IndexOf(reportParameter);
            if (index == -1)
                return;

            using (new ComponentUpdate(Report, ReportParametersDescriptor))
            {
                Report.ReportParameters.RemoveAt(index);
            }

            var nextIndex = Math.Min(index, Report.ReportParameters.Count - 1);
            var nextItem = nextIndex == -1 ? _parametersRoot : FindElementByTag(Report.ReportParameters[nextIndex]);
            _selectedItem = nextItem;
            RaiseSelectionChangedEvent();
        }

        /// <summary>
        /// Selects a parameter node by label. If several match, each is assigned in turn and the
        /// last one stays selected.
        /// </summary>
        private void SelectParameterItem(string selectedItemLabel)
        {
            var sourIemsArray = _parametersRoot.Children.ToArray();
            foreach (var item in sourIemsArray)
            {
                if (item.Label == selectedItemLabel)
                    SelectedItem = item;
            }
        }

        /// <summary>
        /// Rebuilds the parameters subtree from the new collection and moves the selection. A
        /// shrink selects the root. Adding more than one parameter selects the root. A single new
        /// or changed parameter is selected by name; with no difference the selection stays.
        /// </summary>
        private void HandleReportParameters(ComponentChangedEventArgs e)
        {
            var newCollection = e.NewValue as Collection<ReportParameter>;
            var oldCollection = e.OldValue as Collection<ReportParameter>;

            _parametersRoot.Children = CreateParametersSubtree(newCollection);

            if (oldCollection != null && newCollection != null && newCollection.Count < oldCollection.Count)
            {
                _parametersRoot.Children = CreateParametersSubtree(newCollection);
                _selectedItem = _parametersRoot;
                RaiseSelectionChangedEvent();
            }
            else if (oldCollection != null && (newCollection.Count > oldCollection.Count || (newCollection.Count > 0 && newCollection.Count == oldCollection.Count)))
            {
                if ((newCollection.Count - oldCollection.Count) > 1)
                {
                    _selectedItem = _parametersRoot;
                    RaiseSelectionChangedEvent();
                    return;
                }

                // ReportParameterComparer treats a parameter whose name, flags or data type
                // changed as new. Editing P1's data type therefore selects P1.
                var newParam = newCollection.Except(oldCollection, ReportParameterComparer.Instance).FirstOrDefault();
                _selectedItem = newParam != null ? _parametersRoot.Children.FirstOrDefault(x => x.Label == newParam.Name) : _selectedItem;
                RaiseSelectionChangedEvent();
            }
        }

        internal IEnumerable<IExplorerItem> FOR_TESTS_ONLY_CreateParmetersSubtee()
        {
            return CreateParametersSubtree();
        }

        private IEnumerable<IExplorerItem> CreateParametersSubtree()
        {
            return CreateParametersSubtree(Report.ReportParameters);
        }

        /// <summary>
        /// Builds one draggable node per parameter, in collection order.
        /// </summary>
        private IList<IExplorerItem> CreateParametersSubtree(Collection<ReportParameter> reportParameterCollection)
        {
            var items = new List<IExplorerItem>(reportParameterCollection.Count);
            items.AddRange(
                from ReportParameter parameter in reportParameterCollection
                select CreateDraggableTreeNode(parameter, parameter.Name, ParametersNodeImage));
            return items;
        }

        /// <summary>
        /// Treats parameters as equal when their name, Hidden, Multiline, MultiValue, Nullable and
        /// DataType all match.
        /// </summary>
        private class ReportParameterComparer : IEqualityComparer<ReportParameter>
        {
            public static readonly IEqualityComparer<ReportParameter> Instance = new ReportParameterComparer();

            public bool Equals(ReportParameter x, ReportParameter y)
            {
                if (ReferenceEquals(x, y))
                    return true;

                if (x == null || y == null)
                    return false;

                return x.Name == y.Name &&
                       x.Hidden == y.Hidden &&
                       x.Multiline == y.Multiline &&
                       x.MultiValue == y.MultiValue &&
                       x.Nullable == y.Nullable &&
                       x.DataType == y.DataType;
            }

            /// <summary>
            /// Hashes only the name and data type. Parameters that are equal share both, so the
            /// hash stays consistent with Equals.
            /// </summary>
            public int GetHashCode(ReportParameter d)
            {
                if (d == null)
                    return 0;
                var x1 = (d.Name == null ? 0 : d.Name.GetHashCode());
                var x2 = d.DataType.GetHashCode();

                return x1 ^ x2;
            }
        }

        #region Special member types & fields
        /// <summary>
        /// Tags of the root nodes. Visibility filtering and the context menu tests compare node
        /// tags against these values.
        /// </summary>
        internal enum RootTag
        {
            Structure,
            Outline,
            DataSources,
            SharedDataSets,
            Parameters,
            Images,
            StyleSheets,
            CommonValues
        }

        /// <summary>
        /// Tag of a field node. It carries the field name, the schema type and the owning data set,
        /// which drag-and-drop uses as the outer component.
        /// </summary>
        private sealed class SchemaFieldImp : ISchemaField
        {
            private readonly string _name;
            private readonly Type _dataType;
            private readonly IDataSet _dataSet;

            public SchemaFieldImp(IDataSet dataSet, string name, Type dataType)
            {
                _name = name;
                _dataType = dataType;
                _dataSet = dataSet;
            }

            public string Name
            {
                get { return _name; }
            }

            public Type DataType
            {
                get { return _dataType; }
            }

            public IDataSet DataSet
            {
                get { return _dataSet; }
            }
        }

        /// <summary>
        /// Tags of these types are never pushed to the designer selection service;
        /// GetValueForSelectionService maps them to null.
        /// </summary>
        private readonly static Type[] UnselectableTypes = new[]
            {
                typeof (ExpressionInfo),
                typeof (ReportParameter),
                typeof (EmbeddedImage),
                typeof (DataSource),
                typeof (DataSet),
                typeof (SchemaFieldImp),
                typeof (ThemeImage),
                typeof (RootTag),
                typeof (StyleSheet),
                typeof (EmbeddedStyleSheet)
            };

        private static readonly string SharedDataSourceFileDialogTitle = CommonResources.SharedDataSourceFileDialogTitle;

        /// <summary>
        /// Supplies the wizard shown by OpenSmartPanel, chosen from the model's current selection.
        /// It implements IComponent only so it can be passed to the designer action UI service.
        /// </summary>
        private sealed class ReportExplorerWizardProvider : DesignerActionUI.IWizardProvider, IComponent
        {
            private readonly DdrExplorerModel _model;

            public ReportExplorerWizardProvider(DdrExplorerModel ddrExplorerModel)
            {
                _model = ddrExplorerModel;
            }

            /// <summary>
            /// Checks run in order: embedded image, parameter, data source, data set. An image node
            /// gets the report resources panel, a parameter its parameter panel, and a data source
            /// the data source panel. A data set gets the data set wizard, with its parent source
            /// when it is not bound to a shared data set. Anything else returns null.
            /// </summary>
            DesignerActionUI.IWizardNavigator DesignerActionUI.IWizardProvider.CreateWizard()
            {
                if (_model.IsEmbeddedImageNodeSelected)
                {
                    var reportDesigner = _model.DesignerHost?.GetDesigner(_model.Report) as DdrDesigner.Designers.ReportDesigner;
                    if (reportDesigner != null)
                    {
                        return ReportSmartPanelBuilder.BuildReportResourcesSmartPanel(reportDesigner);
                    }
                }

                // When only the parameters root is selected, the tag is not a ReportParameter and
                // no panel is built.
                if (_model.IsReportParameterNodeSelected || _model.IsReportParametersRootNodeSelected)
                {
                    var reportParameter = _model.SelectedItem.Tag as ReportParameter;
                    if (reportParameter == null)
                        return null;

                    var reportDesigner = _model.DesignerHost?.GetDesigner(_model.Report) as DdrDesigner.Designers.ReportDesigner;
                    if (reportDesigner != null)
                    {
                        return ReportSmartPanelBuilder.BuildReportParametersSmartPanel(reportDesigner, reportParameter);
                    }
                }

                // During EditSharedDataSource the loaded copy is edited in shared mode. Otherwise
                // the report's own data source is edited.
                if (_model.IsDataSourceNodeSelected)
                {
                    var dataSource = _model.SharedDataSource ?? (DataSource)_model.SelectedItem.Tag;
                    var mode = _model.SharedDataSource != null
                        ? DataSourceSmartPanelMode.SharedDataSource
                        : DataSourceSmartPanelMode.DataSource;
                    return DataSourceSmartPanelBuilder.BuildMainSmartPanel(_model.ServiceProvider, dataSource, mode);
                }


                if (_model.IsDataSetNodeSelected)
                {
                    var dataSet = (DataSet)_model.SelectedItem.Tag;
                    var dataSource = dataSet.SharedDataSet == null ? (DataSource)_model.SelectedItem.Parent.Tag : null;

                    return DataSetWizard.BuildDataSetWizard(_model.ServiceProvider, dataSet, dataSource, _model.Report);
                }
                return null;
            }

            public void Dispose()
            {
            }

            public ISite Site { get; set; }
            public event EventHandler Disposed;
        }
        #endregion

        /// <summary>
        /// Maps each explorer menu command to a model method and to state getters evaluated by
        /// UpdateCommandsState.
        /// </summary>
        private sealed class ReportExplorerCommandProcessor : StandardCommandProcessor
        {
            private readonly DdrExplorerModel _model;

            public ReportExplorerCommandProcessor(DdrExplorerModel ddrExplorerModel)
            {
                _model = ddrExplorerModel;
                InitializeHandlersMap();
            }

            private void InitializeHandlersMap()
            {
                //Commands
                AddMenuCommandHandler(DdrCommands.DataExplorerAddDataSource, obj => _model.AddDataSource());
                AddMenuCommandHandler(DdrCommands.DataExplorerAddDataSet, obj => _model.AddDataSet());
                AddMenuCommandHandler(DdrCommands.DataExplorerAddParameter, obj => _model.AddParameter());
                AddMenuCommandHandler(DdrCommands.DataExplorerAddEmbeddedImage, obj => _model.AddEmbeddedImage());
                AddMenuCommandHandler(DdrCommands.DataExplorerAddEmbeddedStyleSheet, obj => _model.AddEmbeddedStyleSheet());
                AddMenuCommandHandler(DdrCommands.DataExplorerEdit, obj => _model.EditExplorerItem());
                AddMenuCommandHandler(DdrCommands.DataExplorerRemove, obj => _model.RemoveExplorerItem());
                AddMenuCommandHandler(DdrCommands.DataExplorerShareDataSource, obj => _model.ShareSelectedDataSource());
                AddMenuCommandHandler(DdrCommands.DataExplorerEditSharedDataSource, obj => _model.EditSharedDataSource());
                //Handlers
                AddStateHandler(DdrCommands.DataExplorerAddDataSource, () => _model.IsDataSourcesRootNodeSelected, () => _model.CanUseLocalDataSources, ConstantGetter(false));
                // Adding a data set requires a selected data source node that is valid, so a
                // shared source whose reference failed to load cannot take new data sets.
                AddStateHandler(DdrCommands.DataExplorerAddDataSet, () => _model.IsDataSourceNodeSelected, () => _model.CanUseLocalDataSources && _model.IsValid, ConstantGetter(false));
                AddStateHandler(DdrCommands.DataExplorerAddParameter, () => (_model.IsReportParametersRootNodeSelected || _model.IsReportParameterNodeSelected) && _model.ParametersModifiable, ConstantGetter(true), ConstantGetter(false));
                AddStateHandler(DdrCommands.DataExplorerAddEmbeddedImage, () => _model.IsEmbeddedImageNodeSelected || _model.IsEmbeddedImagesRootNodeSelected, ConstantGetter(true), ConstantGetter(false));
                AddStateHandler(DdrCommands.DataExplorerAddEmbeddedStyleSheet, () => _model.IsEmbeddedStyleSheetNodeSelected || _model.IsEmbeddedStyleSheetsRootNodeSelected, ConstantGetter(true), ConstantGetter(false));
                AddStateHandler(DdrCommands.DataExplorerEdit, () => _model.IsEmbeddedImageNodeSelected || (_model.IsReportParameterNodeSelected && _model.ParametersModifiable) || (_model.IsDataSourceNodeSelected && !_model.IsSelectedItemFromMasterReport) || (_model.IsDataSetNodeSelected && !_model.IsSelectedItemFromMasterReport) || _model.IsEmbeddedStyleSheetNodeSelected, ConstantGetter(true), ConstantGetter(false));
                AddStateHandler(DdrCommands.DataExplorerRemove, () => _model.IsEmbeddedImageNodeSelected || (_model.IsReportParameterNodeSelected && _model.ParametersModifiable) || (_model.IsDataSourceNodeSelected && !_model.IsSelectedItemFromMasterReport) || (_model.IsDataSetNodeSelected && !_model.IsSelectedItemFromMasterReport) || _model.IsEmbeddedStyleSheetNodeSelected, ConstantGetter(true), ConstantGetter(false));
                // Sharing is offered only for local data sources not inherited from a master
                // report. Editing the shared source is offered for any data source that has a
                // reference.
                AddStateHandler(DdrCommands.DataExplorerShareDataSource, () => _model.IsDataSourceNodeSelected && !_model.IsSelectedItemFromMasterReport && string.IsNullOrEmpty(((DataSource)_model.SelectedItem.Tag).DataSourceReference), ConstantGetter(true), ConstantGetter(false));
                AddStateHandler(DdrCommands.DataExplorerEditSharedDataSource, () => _model.IsDataSourceNodeSelected && !string.IsNullOrEmpty(((DataSource)_model.SelectedItem.Tag).DataSourceReference), ConstantGetter(true), ConstantGetter(false));
            }
        }

        /// <summary>
        /// Registers the explorer menu commands in the host's menu service and routes each to the
        /// given action.
        /// </summary>
        private sealed class ReportExplorerCommandDispatcher : MenuCommandDispatcherBase
        {
            public ReportExplorerCommandDispatcher(IMenuCommandService menuCommandService, Action<CommandID> action)
                : base(menuCommandService)
            {
                InitializeMenuCommandService(action);
            }

            /// <summary>
            /// Does nothing without a menu service. Otherwise it rebuilds the command list, and any
            /// command already registered under the same ID is removed before its replacement is
            /// added, so repeated rebuilds do not register duplicates.
            /// </summary>
            public override void InitializeMenuCommandService(Action<CommandID> action)
            {
                if (MenuCommandService == null)
                    return;

                RemoveCommands();

                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerAddDataSource, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerAddDataSet, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerAddParameter, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerAddEmbeddedImage, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerAddEmbeddedStyleSheet, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerEdit, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerRemove, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerShareDataSource, action));
                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerEditSharedDataSource, action));

                _menuCommands.Add(CreateMenuCommand(DdrCommands.DataExplorerAddSharedDataSet, action));

                foreach (var commandId in _menuCommands)
                {
                    var menuCommand = MenuCommandService.FindCommand(commandId.CommandID);
                    if (menuCommand != null)
                    {
                        MenuCommandService.RemoveCommand(menuCommand);
                    }
                    MenuCommandService.AddCommand(commandId);
                }
            }
        }
    }
}
