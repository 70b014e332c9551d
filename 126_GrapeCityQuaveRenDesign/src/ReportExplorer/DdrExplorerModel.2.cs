/*
 * Keeps the report explorer tree in step with the designer. It builds the tree from the root
 * PageReport: outline, data sources, parameters, slicers, images, style sheets and common values.
 * It then patches that tree as components are added, removed or selected. Notification, selection,
 * host transaction, tab and undo events are attached in SubscribeEvents and detached in
 * UnsubscribeEvents. While a designer transaction runs or batch mode is on, changes are queued
 * under a key through EnqueueUpdateAction and applied by FlushActions when the host closes the
 * transaction; otherwise nodes are edited at once. Nodes are found by their Tag, the component
 * they wrap.
 */
namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Design;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;
    using GrapeCity.QuaveRen.Design.DdrDesigner.DropUtil;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
    using GrapeCity.QuaveRen.Design.DdrDesigner.TypeResolution;
    using GrapeCity.QuaveRen.Design.Resources;
    using GrapeCity.QuaveRen.Design.Tools;
    using GrapeCity.QuaveRen.Design.Win.Tools;
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.QuaveRen.Rdl.Themes;
    using GrapeCity.Enterprise.Data.DataSetParameters;
    using GrapeCity.Enterprise.Data.Expressions;
    internal partial class DdrExplorerModel : ExplorerModelBase
    {
        /// <summary>
        /// Disposes the old dispatcher before replacing it and clears the cached processor. The new
        /// callback reads CommandProcessor on each menu command, so the processor is resolved when
        /// a command runs, not when the dispatcher is built.
        /// </summary>
        private void RebuildCommandDispatch()
        {
            CommandDispatcher?.Dispose();
            _commandProcessor = null;
            CommandDispatcher = new ReportExplorerCommandDispatcher(GetService<IMenuCommandService>("Unable to retrieve MenuCommandService"), menuCommand => this.CommandProcessor.ProcessMenuCommand(menuCommand, Array.Empty<object>()));
        }

        private void UpdateReportDefinitionProperty()
        {
            // A root component of another type leaves PageReport null. _isFplReport is only
            // recomputed when a Report exists; otherwise it keeps its previous value.
            PageReport = this.DesignerHost.RootComponent as PageReport;
            if (PageReport?.Report != null)
                _isFplReport = Utils.IsFplReport(PageReport.Report);
        }

        private T GetService<T>(string errorMessage) where T : class
        {
            return GetService<T>(ServiceProvider, errorMessage);
        }

        /// <summary>
        /// Returns null when there is no provider or when the provider's object is not a T, so
        /// callers get null rather than an exception in both cases.
        /// </summary>
        private static T GetService<T>(IServiceProvider serviceProvider, string errorMessage) where T : class
        {
            if (serviceProvider == null)
                return default;
            return serviceProvider.GetService(typeof(T)) is T service ? service : default;
        }

        /// <summary>
        /// Null whenever no report designer is attached, which is why the subscribe and unsubscribe
        /// methods check it.
        /// </summary>
        internal IDesignerHost DesignerHost => _reportDesigner?.DesignerHost;

        public IDocData DocData { get; set; }

        public TypeResolver TypeResolver { get; set; }

        public CoreNotificationService NotificationService { get; set; }

        public IMasterContentService MasterContentService { get; set; }

        public ITabPagesService TabPagesService { get; set; }

        public UndoService UndoService { get; set; }

        /// <summary>
        /// Each source is null-checked, so only the services that are set get handlers.
        /// UnsubscribeEvents detaches exactly the same handlers and must run before these services
        /// are swapped, or the old ones keep calling into this model.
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
            {
                SelectionService.SelectionChanged += ComponentSelectionChanged;
            }

            if (DesignerHost != null)
            {
                DesignerHost.TransactionClosed += HostTransactionClosedHandler;
            }

            if (TabPagesService != null)
            {
                TabPagesService.SelectedTabIndexChanged += SelectedTabIndexChangedHandler;
                TabPagesService.TabClicked += TabPagesServiceOnTabClicked;
            }

            if (UndoService != null)
            {
                UndoService.Undoing += UndoingHandler;
                UndoService.Undone += UndoneHandler;
                UndoService.UndoListChanged += UndoListChangedHandler;
            }
        }

        private void TabPagesServiceOnTabClicked(object sender, EventArgs a)
        {
            // Acts only for a section tab controller whose selected index is inside the section
            // list; with three sections, index 2 passes and index 3 is ignored.
            if (sender is ReportSectionTabController controller 
                && this.PageReport.Report.ReportSections.Count > controller.SelectedTabIndex 
                && controller.SelectedTabIndex < this.PageReport.Report.ReportSections.Count)
            {
                // Makes the clicked section active on the definition designer, then replaces the
                // designer selection with that section.
                var reportDesigner = Utils.GetReportDefinitionDesigner(this.PageReport.Report);
                reportDesigner.ActiveSectionIndex = controller.SelectedTabIndex;
                reportDesigner.ReportDesigner.SelectionService.SetSelectedComponents(new object[] {reportDesigner.CurrentReportSection}, SelectionTypes.Replace);
            }
        }

        private void SelectedTabIndexChangedHandler(object sender, EventArgs e)
        {
            // Page-descriptor syncing happens only while a designer transaction is running;
            // outside one the tab change is ignored here.
            if (!IsTransactionRunning)
                return;
            var fixedPageDesigner = Utils.GetFplDesigner(this.PageReport.Report, this.DesignerHost);
            if (fixedPageDesigner != null)
                SelectActivePageDescriptor(fixedPageDesigner.ActivePageDescriptor);
        }

        internal void TestSelectActivePageDescriptor(GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage.PageDescriptor pageDescriptor)
        {
            // Forwards straight to the private selection logic, so it behaves exactly like the
            // tab-change path.
            SelectActivePageDescriptor(pageDescriptor);
        }

        private void SelectActivePageDescriptor(GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage.PageDescriptor pageDescriptor)
        {
            if (pageDescriptor == null)
                return;
            // Searches only the outline subtree for the node whose tag is the descriptor's page;
            // if none is found, the selection is left alone.
            var explorerItem = BreadthFirstFind(_outlineRoot.Children, pageDescriptor.Page);
            if (explorerItem == null)
                return;
            // The flag is raised while the explorer sets its own selection and raises its event,
            // then cleared. Designer-selection handling can thus tell that this change started
            // here and not echo it back.
            _ignoreDesignerSelectionChange = true;
            SelectedItem = explorerItem;
            RaiseSelectionChangedEvent();
            _ignoreDesignerSelectionChange = false;
        }
        private void HostTransactionClosedHandler(object sender, DesignerTransactionCloseEventArgs e)
        {
            // Stores the commit result before flushing, so it is already set when the queued
            // actions run.
            LastTransactionCommitted = e.TransactionCommitted;
            FlushActions();
        }

        private bool LastTransactionCommitted { get; set; }

        private void OnComponentRemovedHandler(object sender, ComponentEventArgs e)
        {
            // Removal of the Report itself from the host, and any removal during a fixed-page
            // undo, does not touch the tree.
            if (sender is IDesignerHost && e.Component is Report)
                return;
            if (IsFixedPageUndoInProgress())
                return;
            var component = e.Component;
            var isPageHeaderOrFooter = sender is IDesignerHost && e.Component is PageHeaderFooter;
            // Queued path, in priority order: a header or footer gets a section removal, a
            // fixed-page component gets a page refresh, and a component whose section already has
            // a node refreshes that section. Anything else is a generic removal.
            if (IsTransactionRunning || _batchMode)
            {
                // enqueue changes to reflect those after commit when transaction finishes
                if (isPageHeaderOrFooter)
                {
                    EnqueueSectionRemoval(component as PageHeaderFooter);
                    return;
                }

                if (Utils.IsFplReport(component))
                {
                    EnqueuePageUpdate(component);
                    return;
                }

                if (component is ReportSection)
                    EnqueueGenericRemove(component);

                var section = Utils.GetSection(component);
                if (section != null && FindElementByTag(section) != null)
                {
                    EnqueueSectionUpdate(component);
                    return;
                }

                EnqueueGenericRemove(component);
                return;
            }

            // Immediate path: a header or footer is dropped from the outline root. Otherwise the
            // sender's node is found in the structure tree and the child tagged with the removed
            // component is filtered out.
            var node = isPageHeaderOrFooter ? _outlineRoot : BreadthFirstFind(_structureRoot.Children, sender);
            if (node != null)
                node.Children = node.Children.Where(child => child.Tag != e.Component).ToList().AsReadOnly();
        }

        private void OnComponentAddedHandler(object sender, ComponentEventArgs e)
        {
            // Fixed-page undo and FixedPage components themselves are ignored.
            if (IsFixedPageUndoInProgress())
                return;
            if (e.Component is FixedPage)
                return;
            // For host-sent additions, a new ReportSection is inserted into the outline. The only
            // host-sent component that continues to the general handling below is a BandedList
            // custom item.
            if (sender is IDesignerHost)
            {
                if(e.Component is ReportSection reportSection)
                    ReportSectionAdd(reportSection);
                //Special case, BandedLists should come through/process OnComponentAddedHandler as a addition to the root component
                if ((e.Component as CustomReportItem)?.Type != "BandedList")
                {
                    return;
                }
            }
            // Items placed in a table cell or directly in a Tablix get no node of their own here.
            if(e.Component is ReportItem child && (child.Parent is TableCell || child.Parent is Tablix))
                return;

            var component = e.Component;
            // Same priority as removal: fixed-page page refresh, then refresh of an existing
            // section node, then a generic append. Work is queued while a transaction runs or
            // batch mode is on, and applied at once otherwise.
            if (IsTransactionRunning || _batchMode)
            {
                // enqueue changes to reflect those after commit when transaction finishes
                if (Utils.IsFplReport(e.Component))
                {
                    EnqueuePageUpdate(e.Component);
                    return;
                }

                var section = Utils.GetSection(component);
                if (section != null && FindElementByTag(section) != null)
                {
                    EnqueueSectionUpdate(component);
                    return;
                }

                EnqueueGenericAdd(sender, component as ReportItem);
                return;
            }

            if (Utils.IsFplReport(e.Component))
            {
                UpdatePage(e.Component);
                return;
            }

            var sectionToUpdate = Utils.GetSection(component);
            if (sectionToUpdate != null && FindElementByTag(sectionToUpdate) != null)
            {
                UpdateSection(sectionToUpdate);
                return;
            }

            GenericAdd(sender, component as ReportItem);
        }

        private void EnqueueGenericAdd(object parent, ReportItem child)
        {
            // The key joins the parent's and child's string forms, so each parent and child pair
            // is queued under its own key.
            EnqueueUpdateAction(parent.ToString() + child.ToString(), () => GenericAdd(parent, child));
        }

        /// <summary>
        /// A null child, such as a component that is not a ReportItem, or a parent without a node,
        /// adds nothing.
        /// </summary>
        private void GenericAdd(object parent, ReportItem child)
        {
            if (child == null)
                return;
            var parentNode = FindElementByTag(parent);
            if (parentNode == null)
                return;
            // For a fixed-page Body this swaps in the body's parent node, so the new item lands
            // there instead of under the body.
            parentNode = TransactionGuard(parentNode, parent);
            if (parentNode != null)
            {
                // Builds a new list and reassigns Children rather than changing the existing
                // collection; the wrapped child is appended last.
                var list = new List<IExplorerItem>(parentNode.Children);
                list.Add(WrapComponent(child));
                parentNode.Children = list.AsReadOnly();
            }
        }

        private void EnqueueGenericRemove(IComponent component)
        {
            // The node is looked up now, while it still exists, and captured. At flush time the
            // action removes it from whatever parent it has then, doing nothing if it has already
            // been detached.
            var explItem = FindElementByTag(component);
            if (explItem == null)
                return;
            EnqueueUpdateAction(component.ToString(), () =>
            {
                if (explItem.Parent == null)
                    return;
                ((ExplorerItemBase)explItem.Parent).Children = explItem.Parent.Children.Where(item => item.Tag != component);
            });
        }

        private void EnqueuePageUpdate(IComponent component)
        {
            // Components sitting directly on a Page are skipped. For others, the key is the page's
            // position, so the third page gives "Page2" and all changes on one page share a single
            // refresh.
            if (component is ReportComponent reportComponent && reportComponent.Parent is Page)
                return;
            var page = Utils.GetPage(component);
            if (page == null)
                return;
            if (!(page.Parent is FixedPage fixedPage))
                return;
            var key = $"Page{fixedPage.Pages.IndexOf(page as Page)}";
            EnqueueUpdateAction(key, () => UpdatePage(component), delay: true, uiUpdate: true);
        }

        private void UpdatePage(IComponent component)
        {
            var page = Utils.GetPage(component);
            // Only a page whose parent is a FixedPage, and which is that fixed page's active page
            // in its designer, is refreshed; changes on other pages leave the tree as is.
            if (!(page?.Parent is FixedPage fixedPage))
                return;
            if (!(DesignerHost.GetDesigner(fixedPage) is GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage.FixedPageDesigner fplDesigner) || fplDesigner.ActivePage != page)
                return;
            var element = BreadthFirstFind(_structureRoot.Children, page);
            // Rebuilds the page node's descendants from a fresh wrap of the page.
            if (element != null)
                UpdateDescendants(element, WrapComponent(page).Children.Cast<ExplorerItemBase>());
        }

        private void ReportSectionAdd(ReportSection reportSection)
        {
            // Inserts at the section's own index, so outline order follows ReportSections: a
            // section at index 1 becomes the second outline child. This relies on the outline
            // children lining up with the sections.
            var index = Report.ReportSections.IndexOf(reportSection);
            var item = WrapComponent(reportSection);
            var children = _outlineRoot.Children.ToList();
            children.Insert(index, item);
            _outlineRoot.Children= children;
        }

        private void EnqueueSectionUpdate(IComponent component)
        {
            var section = Utils.GetSection(component);
            // Keyed by section name, so many changes inside one section collapse into one delayed
            // refresh of that section.
            EnqueueUpdateAction(Utils.GetSectionName(section), () => UpdateSection(section), delay: true, uiUpdate: true);
        }

        private void UpdateSection(ReportComponent section)
        {
            // Replaces the section node's children wholesale with a fresh wrap instead of patching
            // single items.
            var element = BreadthFirstFind(_structureRoot.Children, section);
            if (element != null)
                element.Children = WrapComponent(section).Children;
        }

        private void EnqueueSectionRemoval(PageHeaderFooter section)
        {
            EnqueueUpdateAction(Utils.GetSectionName(section), () =>
            {
                // The node for the section's grandparent is used, falling back to the outline root
                // when that grandparent has no node.
                var element = FindElementByTag(section.Parent.Parent) ?? _outlineRoot;
                element.Children = element.Children.Where(child => child.Tag != section).ToList().AsReadOnly();
            });
        }

        private static ExplorerItemBase TransactionGuard(ExplorerItemBase node, object sender)
        {
            if (node == null)
                return null;
            // Anything other than a Body of a fixed-page report, or a node with no parent, comes
            // back unchanged.
            if (!(sender is Body body) || !Utils.IsFplReport(body))
                return node;
            if (!(node.Parent is ExplorerItemBase parent))
                return node;
            // Removes the body node from its parent and returns the parent, which becomes the
            // target of the caller's append.
            parent.Children = parent.Children.Where(n => n != node);
            return parent;
        }

        private void UnsubscribeEvents()
        {
            // Mirrors SubscribeEvents handler for handler.
            if (NotificationService != null)
            {
                NotificationService.ComponentRename -= ComponentRenameHandler;
                NotificationService.ComponentAdded -= OnComponentAddedHandler;
                NotificationService.ComponentRemoved -= OnComponentRemovedHandler;
                NotificationService.ComponentChanged -= OnComponentChangedHandler;
            }

            if (SelectionService != null)
            {
                SelectionService.SelectionChanged -= ComponentSelectionChanged;
            }

            if (DesignerHost != null)
            {
                DesignerHost.TransactionClosed -= HostTransactionClosedHandler;
            }

            if (TabPagesService != null)
            {
                TabPagesService.SelectedTabIndexChanged -= SelectedTabIndexChangedHandler;
                TabPagesService.TabClicked -= TabPagesServiceOnTabClicked;
            }

            if (UndoService != null)
            {
                UndoService.Undoing -= UndoingHandler;
                UndoService.Undone -= UndoneHandler;
                UndoService.UndoListChanged -= UndoListChangedHandler;
            }
        }

        private PageReport PageReport { get; set; }

        private IEnumerable<IExplorerItem> CreateTree()
        {
            // With no designer host or with contents hidden, the tree is empty.
            if (DesignerHost == null || !ContentsVisible)
                return NoItems;
            // Every subtree is rebuilt from the current report on each call before the structure
            // root is assembled.
            _structureRoot.Tag = PageReport.Report;
            _outlineRoot.Children = WrapComponent(PageReport.Report).Children;
            _imagesRoot.Children = CreateEmbeddedImagesSubtree(PageReport.Report);
            _styleSheetsRoot.Children = CreateEmbeddedStyleSheetsSubtree(PageReport.Report);
            RebuildDataSourcesSubtree();
            _commonValuesRoot.Children = CreateCommonValuesSubtree();
            _parametersRoot.Children = CreateParametersSubtree();
            _slicersRoot.Children = CreateSlicersSubtree();
            // Fixed order. The outline, images and style sheets always appear, while data sources,
            // parameters, slicers and common values are dropped when their visibility flag is off.
            _structureRoot.Children = new[]
                {
                    _outlineRoot,
                    VisibleNodes.HasFlag(ReportExplorerNodes.DataSourceAndFields) ? _dataSourcesRoot : null,
                    VisibleNodes.HasFlag(ReportExplorerNodes.Parameters) ? _parametersRoot : null,
                    SlicersNodeVisible ? _slicersRoot : null,
                    _imagesRoot,
                    _styleSheetsRoot,
                    VisibleNodes.HasFlag(ReportExplorerNodes.CommonValues) ? _commonValuesRoot : null
                }.Where(x => x != null
                ).ToArray();
            return new[] { _structureRoot };
        }

        private void RebuildDataSourcesSubtree()
        {
            // Separate from CreateTree so the data-source subtree alone can be rebuilt.
            _dataSourcesRoot.Children = CreateDataSourcesSubtree(PageReport.Report);
        }

        private IEnumerable<IExplorerItem> CreateCommonValuesSubtree()
        {
            // Parses the expression-fields XML resource and reads the children of the "nodes"
            // element under the expressionNode named Globals.
            XmlDocument doc = new XmlDocument();
            using (XmlTextReader xmlReader = new XmlTextReader(new StringReader(CommonResources.ExpressionFields)))
            {
                doc.Load(xmlReader);
            }

            // Each child's caption becomes the node text. Its "value" element's text prefixed with
            // "=" becomes the dragged expression, so text X gives "=X"; a child without a value
            // element gets an empty expression.
            var valueNodes = doc.DocumentElement.SelectSingleNode("expressionNode[@name='Globals']")
                .SelectSingleNode("nodes")
                .Cast<XmlNode>()
                .Select(node => new {node, globalName = node.Attributes["caption"].Value})
                .Select(a => new {a, valueNode = a.node.SelectSingleNode("value")})
                .Select(b => new
                    {b, globalValue = b.valueNode == null ? ExpressionInfo.FromString(string.Empty) : ExpressionInfo.FromString($"={b.valueNode.InnerText}")})
                .Select(c => (IExplorerItem)CreateDraggableTreeNode(c.globalValue, c.b.a.globalName, CommonValuesNodeImage.MakeTransparentCopy()))
                .ToList();
            return valueNodes;
        }

        private IEnumerable<IExplorerItem> CreateEmbeddedImagesSubtree(Report report)
        {
            // Theme images are listed before the report's embedded images, and Union drops any
            // item equal to one already listed.
            ITheme service = GetService<ITheme>("Expected to have access to the Theme service");
            IEnumerable<ExplorerItemBase> themeImages = service.Theme.Images
                .Select(img => CreateExplorerItem(img.Name, NoItems, img, true, CommonResources.ThemeImage.ToBitmap(), true));
            IEnumerable<ExplorerItemBase> embededImages = report.EmbeddedImages
                .Select(img => CreateExplorerItem(img.Name, NoItems, img, true, EmbededImageNodeImage, true));
            return themeImages.Union(embededImages).Cast<IExplorerItem>().ToList().AsReadOnly();
        }

        private IEnumerable<IExplorerItem> CreateEmbeddedStyleSheetsSubtree(Report report)
        {
            return report.EmbeddedStyleSheets.Select(styleSheet =>
            {
                var item = CreateExplorerItem(styleSheet.Name, NoItems, styleSheet, false, EmbeddedStyleSheetNodeImage, true);
                // Style-sheet nodes open automatically.
                item.AutoExpand = true;
                return item;
            }).Cast<IExplorerItem>().ToList().AsReadOnly();
        }

        private IEnumerable<IExplorerItem> CreateDataSourcesSubtree(Report report)
        {
            return report.DataSources.Cast<DataSource>()
                .Select(WrapDataSource)
                .ToList()
                .AsReadOnly();
        }

        private IExplorerItem WrapDataSource(DataSource dataSource)
        {
            string reference = dataSource.DataSourceReference;
            DataSource sharedDataSource = LoadSharedDataSource(ServiceProvider, reference, out string _);
            // A source with no reference counts as valid. A referenced source is valid only if the
            // shared source loads and has a non-empty name.
            bool validSharedDataSource = string.IsNullOrEmpty(reference)
                                               || (sharedDataSource != null && !string.IsNullOrEmpty(sharedDataSource.Name));
            // Picks the embedded, shared or invalid-shared icon. A reference whose shared source
            // fails to load gets the invalid icon and cannot be renamed.
            Bitmap image = (string.IsNullOrEmpty(reference))
                ? DataSourceNodeImage
                : (validSharedDataSource ? SharedDataSourceNodeImage : SharedDataSourceInvalidNodeImage);
            // Data sets are attached to this source by matching their query's data source name to
            // the source's name.
            var items = Report.DataSets.Cast<IDataSet>().Where(ds => ds.Query.DataSourceName == dataSource.Name);
            var dataSourceNode = CreateExplorerItem(dataSource.Name, WrapDataSets(dataSource, items), dataSource, false,
                image: image.MakeTransparentCopy(),
                isRenameable: validSharedDataSource || sharedDataSource != null);
            dataSourceNode.AutoExpand = true;
            return dataSourceNode;
        }

        private IEnumerable<IExplorerItem> WrapDataSets(DataSource dataSource, IEnumerable<IDataSet> dataSets)
        {
            return dataSets.Select(item => WrapDataSet(dataSource,item))
                .ToList()
                .AsReadOnly();
        }

        private ExplorerItemBase WrapDataSet(IDataSet dataSet)
        {
            // The node text is the data set's name, its children are the data set's fields, and
            // the node can be renamed.
            return CreateExplorerItem(dataSet.Name, WrapFields(dataSet), dataSet, false, image: DataSetNodeImage.MakeTransparentCopy(), isRenameable: true);
        }
    }
}
