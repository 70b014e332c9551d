/*
 * Builds and maintains the report explorer's tree of items for a page report. WrapComponent
 * recursively turns report components into explorer items and picks how to read each container's
 * children by its runtime type: tablix, matrix or table grids, custom items, fixed pages or report
 * sections. Undo service events drive refreshes. Undoing turns on batch mode, and Undone turns it
 * off, flushes queued actions, handles any pending fixed page and then, for fixed-page reports,
 * rebuilds the outline and restores the selection. UpdateDescendants merges a freshly wrapped tree
 * into the existing nodes by matching tags, so nodes that still exist keep their identity.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.ReportExplorer.Designers.UI;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.ReportExplorer.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Controls.Parameters;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.FixedPage.Interactivity;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using ReportDefinition = GrapeCity.QuaveRen.PageReportModel.Report;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    internal partial class DdrExplorerModel : ExplorerModelBase
    {
        /// <summary>
        /// Returns without changes when the page is null, when its designer is not a
        /// FixedPageDesigner, or while an undo is running on a fixed-page report. Otherwise it
        /// merges the rewrapped report children into _outlineRoot and fills in the designer's
        /// active page. That page is reselected only if it was already the tag of the selected
        /// item.
        /// </summary>
        private void HandlePages(GrapeCity.QuaveRen.PageReportModel.FixedPage? fixedPage)
        {
            if (fixedPage == null)
                return;
            if (!(DesignerHost.GetDesigner(fixedPage) is FixedPageDesigner pageDesigner))
                return;
            if (IsFixedPageUndoInProgress())
            {
                return;
            }
            // The selection is captured before the merge, so the comparison below uses the node
            // that was selected before the tree changed.
            var selectedItem = SelectedItem?.Tag as Page;
            UpdateDescendants(_outlineRoot, WrapComponent(Report).Children.Cast<ExplorerItemBase>());
            _needSelectTab = false; //to avoid recurrence call SelectTap
            SelectPageItem(pageDesigner.ActivePage, pageDesigner.ActivePage == selectedItem);
            _needSelectTab = true;
        }

        /// <summary>
        /// Matches each new item to an existing child whose Tag is == to the new item's Tag. A
        /// matched child is kept, relabelled and merged recursively; an unmatched new item is
        /// adopted as is. Old children with no match are dropped. For example, children [A, B]
        /// merged with items [B', C] become [B (label from B'), C], in the order of the items.
        /// </summary>
        private static void UpdateDescendants(ExplorerItemBase parent, IEnumerable<ExplorerItemBase> items)
        {
            var updatedList = new List<ExplorerItemBase>();

            foreach (var newItem in items)
            {
                // If several children share a tag, only the first one is reused.
                var oldItem = (ExplorerItemBase?)parent.Children.FirstOrDefault(c => c.Tag == newItem.Tag);
                if (oldItem != null)
                {
                    oldItem.Parent = parent;
                    oldItem.Label = newItem.Label;
                    updatedList.Add(oldItem);
                    UpdateDescendants(oldItem, newItem.Children.Cast<ExplorerItemBase>());
                }
                else
                {
                    newItem.Parent = parent;
                    updatedList.Add(newItem);
                }
            }

            // The setter runs only when the resulting sequence differs in references or order from
            // the current children.
            if (!updatedList.SequenceEqual(parent.Children.Cast<ExplorerItemBase>()))
                parent.Children = updatedList.Cast<IExplorerItem>();
        }

        /// <summary>
        /// Returns false with no service or a null list, and true for an empty list. Otherwise it
        /// returns true unless the first undo entry is one of the four data-related property
        /// changes listed below, which leave the page outline as it is.
        /// </summary>
        private static bool IsFixedPageShouldBeUpdated(UndoService? undoService)
        {
            if (undoService == null)
                return false;

            string[]? undoList = undoService.GetUndoListNames();
            if (undoList == null)
                return false;

            if (undoList.Length == 0)
                return true;

            if (undoList[0] != "Set 'Report' property 'DataSources'" &&
                undoList[0] != "Set 'Report' property 'DataSets'" &&
                undoList[0] != "Set 'Report' property 'EmbeddedImages'" &&
                undoList[0] != "Set 'DataSources' for Report")
                return true;

            return false;
        }

        /// <summary>
        /// True only when an undo service exists, an undo is currently running and the report is
        /// flagged as fixed-page.
        /// </summary>
        private bool IsFixedPageUndoInProgress()
        {
            return UndoService != null && UndoService.UndoInProgress && _isFplReport;
        }

        /// <summary>
        /// Handles the fixed page queued in _fixedPageToUpdate, if any, and then clears the field
        /// so each queued page is handled only once.
        /// </summary>
        private void UndoListChangedHandler(object sender, EventArgs e)
        {
            if (_fixedPageToUpdate != null)
                HandlePages(_fixedPageToUpdate);
            _fixedPageToUpdate = null;
        }

        /// <summary>
        /// Undoing and Undone bracket an undo: batch mode is set here and cleared in UndoneHandler,
        /// which then calls FlushActions.
        /// </summary>
        private void UndoingHandler(object sender, EventArgs e)
        {
            _batchMode = true;
        }

        private void UndoneHandler(object sender, EventArgs e)
        {
            _batchMode = false;
            // Queued actions are flushed before the pending page is handled, so the page refresh
            // sees their effects.
            FlushActions();

            if (_fixedPageToUpdate != null)
                HandlePages(_fixedPageToUpdate);
            _fixedPageToUpdate = null;

            // Goes on only for reports that have a fixed page definition and whose first undo
            // entry is not a data-related change.
            if (Utils.GetFixedPageDefinition(PageReport.Report) == null || !IsFixedPageShouldBeUpdated(sender as UndoService))
            {
                return;
            }

            var selected = SelectionService.GetSelectedComponents();
            var selectPage = SelectionService.PrimarySelection != null && SelectionService.PrimarySelection is PageDescriptor;
            var selectPageComponent = false;
            var selectDataComponent = false;

            // Checks whether the explorer selection is the Parameters or DataSources root, or a
            // data set, data source or parameter node. In those cases the page node must not take
            // over the selection.
            if (_selectedItem != null)
            {
                if (_selectedItem.Tag is RootTag tag)
                {
                    selectPageComponent = tag == RootTag.Parameters || tag == RootTag.DataSources;
                }
                else
                {
                    selectDataComponent = _selectedItem.Tag is IDataSet || _selectedItem.Tag is DataSource || _selectedItem.Tag is ReportParameter;
                }
            }

            // Example: with a DataSource node selected, selectDataComponent is true, so addOutline
            // is false. The page node is then selected only if the primary selection is a
            // PageDescriptor.
            bool addOutline = !selectDataComponent && !selectPageComponent && (selected == null || selected.Count == 0);
            // Unlike HandlePages, this replaces the outline children wholesale, so every node
            // below the root is a new object.
            _outlineRoot.Children = WrapComponent(PageReport.Report).Children;

            Page fixedPage = Utils.GetFplDesigner(PageReport.Report, DesignerHost!).ActivePage;

            SelectPageItem(fixedPage, addOutline || selectPage);
            // Finds a node for a selected report item by label equal to the item's Name,
            // breadth-first, so the first matching label wins. It then sets _selectedItem directly
            // and raises the event itself.
            if (SelectionService.PrimarySelection != null && SelectionService.PrimarySelection is ReportItem)
            {
                var item = ExplorerModelBase.BreadthFirstFind(
                    _outlineRoot.Children,
                    item => item.Label == ((ReportItem)SelectionService.PrimarySelection).Name);
                if (item != null)
                {
                    _selectedItem = item;
                    RaiseSelectionChangedEvent();
                }
            }
        }

        /// <summary>
        /// Finds the page's node breadth-first, fills it with the rewrapped page children and
        /// selects it only when restoreSelection is set. Nothing happens when the page is null or
        /// has no node.
        /// </summary>
        private void SelectPageItem(Page? pageToSelect, bool restoreSelection)
        {
            if (pageToSelect != null)
            {
                var pageItem = ExplorerModelBase.BreadthFirstFind(_outlineRoot.Children, pageToSelect);
                if (pageItem != null)
                {
                    UpdateDescendants(pageItem, WrapComponent(pageToSelect).Children.Cast<ExplorerItemBase>());
                    if (restoreSelection)
                        SelectedItem = pageItem;
                }
            }
        }

        /// <summary>
        /// Adds a node only for a header or footer that is not already in the tree. The node goes
        /// under the node of the page's parent, or under _outlineRoot when that has none. A header
        /// is prepended and a footer appended, which keeps the header, body, footer order used in
        /// WrapReportSectionContent.
        /// </summary>
        private void HandleHeaderFooter(ComponentChangedEventArgs e)
        {
            var pageHeaderFooter = e.NewValue as PageHeaderFooter;
            if (FindElementByTag(pageHeaderFooter) == null)
            {
                var parent = FindElementByTag(((IReportComponent)((ReportComponent)pageHeaderFooter).Parent).Parent) ?? _outlineRoot;
                if (string.Equals(e.Member.Name, nameof(ReportSectionPage.PageHeader)))
                {
                    var children = new[] { WrapComponent(pageHeaderFooter) }.Concat(parent.Children).ToArray();
                    parent.Children = children;
                }

                if (string.Equals(e.Member.Name, nameof(ReportSectionPage.PageFooter)))
                {
                    var children = parent.Children.Concat(new[] { WrapComponent(e.NewValue as IReportComponent) }).ToArray();
                    parent.Children = children;
                }
            }
        }

        /// <summary>
        /// Only the first node found breadth-first for the renamed component is relabelled.
        /// </summary>
        private void ComponentRenameHandler(object sender, ComponentRenameEventArgs e)
        {
            if (ExplorerModelBase.BreadthFirstFind(Roots, e.Component) is { } item)
            {
                item.Label = e.NewName;
            }
        }

        /// <summary>
        /// Composite designers other than FixedPageDesigner list the items of each ContainerGlyph's
        /// container in glyph order. A ContentPlaceHolderDesigner lists the container's own
        /// ReportItems. Any other designer gives no children.
        /// </summary>
        private IEnumerable<IExplorerItem> WrapComponentContainerContent(CustomReportItem container)
        {
            if (DesignerHost != null && DesignerHost.GetDesigner(container) is CompositeReportItemDesignerBase designer && !(designer is FixedPageDesigner))
            {
                return designer.ContainerGlyphs.OfType<ContainerGlyph>().SelectMany(ProcessGlyph).ToList();
            }
            if (DesignerHost != null && DesignerHost.GetDesigner(container) is ContentPlaceHolderDesigner) // required for charts
            {
                return container.ReportItems.Cast<IReportComponent>().Select(c => WrapComponent(c)).ToArray();
            }
            return NoItems;
        }
        
        /// <summary>
        /// A TablixDesigner lists the report items of its tablix's cells. Other designers that
        /// implement IGridUIAdapter list their cells' components that are ReportItems. Items
        /// without a Site are skipped in both cases, and any other designer gives no children.
        /// </summary>
        private IEnumerable<IExplorerItem> WrapGridContent(DataRegion grid)
        {
            if (grid == null)
                return NoItems;

            var designer = DesignerHost.GetDesigner(grid);

            if (designer is TablixDesigner tablixDesigner)
            {
                return tablixDesigner.ReportItem
                    .GetCells()
                    .Select(cell => cell.ReportItem)
                    .Where(item => item != null && item.Site != null)
                    .Select(WrapComponent)
                    .ToArray();
            }

            if (!(designer is IGridUIAdapter gridUIAdapter))
                return NoItems;

            return gridUIAdapter.Cells
                .Where(c => c != null)
                .Select(cell => cell.Designer.Component as ReportItem)
                .Where(item => item != null && item.Site != null)
                .Select(a => WrapComponent(a!))
                .ToArray();
        }

        /// <summary>
        /// Unlike WrapGridContent, this keeps cell items whether or not they have a Site.
        /// </summary>
        private IEnumerable<IExplorerItem> WrapTablixContent(Tablix tablix)
        {
            if (tablix == null)
                return NoItems;

            return tablix.GetCells()
                .Select(cell => cell.ReportItem)
                .Where(item => item != null)
                .Select(WrapComponent)
                .ToArray();
        }

        /// <summary>
        /// Only the active page of a fixed-page designer gets children, and other pages become leaf
        /// nodes. SelectPageItem fills in a page's children when it becomes active.
        /// </summary>
        private IEnumerable<IExplorerItem> WrapComponentContainerContent(Page page)
        {
            var fixedPageDesigner = DesignerHost.GetDesigner((IComponent)((ReportComponent)page).Parent) as FixedPageDesigner;
            if (fixedPageDesigner != null && fixedPageDesigner.ActivePage != page)
            {
                return NoItems;
            }
            return WrapGenericComponentContainerContent(page);
        }

        private IEnumerable<IExplorerItem> WrapGenericComponentContainerContent(IReportComponentContainer container)
        {
            return container.Components.Cast<IReportComponent>().Select(c => WrapComponent(c)).ToArray();
        }
        /// <summary>
        /// Only the designer's current section gets children: the optional header, the body and the
        /// optional footer, in that order.
        /// </summary>
        private IEnumerable<IExplorerItem> WrapReportSectionContent(ReportSection reportSection)
        {
            if (Utils.GetReportDefinitionDesigner(PageReport.Report).CurrentReportSection != reportSection)
            {
                return NoItems;
            }

            var children = new List<IReportComponent>();
            if (reportSection.Page.PageHeader != null)
                children.Add(reportSection.Page.PageHeader);
            children.Add(reportSection.Body);
            if (reportSection.Page.PageFooter != null)
                children.Add(reportSection.Page.PageFooter);

            return children.Select(c => WrapComponent(c)).ToArray();
        }

        /// <summary>
        /// Arms are tried from top to bottom, and any container not matched uses its Components
        /// list.
        /// </summary>
        private IEnumerable<IExplorerItem> WrapComponentContainerContent(IReportComponentContainer container)
        {
            return container switch
            {
                Tablix tablix => WrapTablixContent(tablix),
                Matrix matrix => WrapGridContent(matrix),
                Table table => WrapGridContent(table),
                CustomReportItem customReportItem => WrapComponentContainerContent(customReportItem),
                Page page => WrapComponentContainerContent(page),
                ReportSection reportSection => WrapReportSectionContent(reportSection),
                _ => WrapGenericComponentContainerContent(container)
            };
        }

        private ExplorerItemBase WrapComponent(IReportComponent? component)
        {
            var content = NoItems;
            if (component is IReportComponentContainer container)
            {
                content = WrapComponentContainerContent(container);
            }
            var reportItem = component as ReportItem;
            // EnsureImage swaps in the default custom image when the resolver gives none.
            // Components that are not ReportItems get no image unless a case below sets one.
            var image = reportItem != null ? EnsureImage(GetTypeImage(reportItem, TypeResolver)) : null;
            // The name comes from the Site name if there is one, else the ReportItem name, else
            // "(null) " followed by the type name.
            var name = component.Site != null ? component.Site.Name : (reportItem == null ? "(null) " + component.GetType()?.ToString() : reportItem.Name);
            if (component is Page page)
            {
                // Pages are named by 1-based position among their parent's components: the third
                // page has index 2 and is formatted with 3.
                var number = component.Parent.Components.Cast<IReportComponent>().IndexOf(component);
                name = string.Format(CommonResources.PageNameFormat, number + 1);
                image = PageNodeImage;
            }
            if (component is GrapeCity.QuaveRen.PageReportModel.DV.Chart chart)
            {
                if (DesignerHost.GetDesigner(chart) is DvChartDesigner chartDesigner)
                {
                    content = CreateDvChartSubtree(chartDesigner);
                }
            }
            // For a fixed-page report, the Report → Section → Body → FixedPage chain is collapsed
            // so the fixed page's children sit directly under the report. A missing body or fixed
            // page leaves the report empty, and a missing section leaves the content unchanged.
            if (component is Report && Utils.IsFplReport(component))
            {
                var sectionContainer = content.FirstOrDefault(item => item.Tag is ReportSection);
                if (sectionContainer is not null)
                {
                    var sectionBody = sectionContainer.Children.FirstOrDefault(item => item.Tag is Body);
                    if (sectionBody is null)
                    {
                        content = NoItems;
                    }
                    else
                    {
                        var fixedPage = sectionBody.Children.FirstOrDefault(item => item.Tag is GrapeCity.QuaveRen.PageReportModel.FixedPage);
                        if (fixedPage is null)
                        {
                            content = NoItems;
                        }
                        else
                        {
                            content = fixedPage.Children;
                        }
                    }
                }
            }
            var reportDefinitionDesigner = Utils.GetReportDefinitionDesigner(PageReport.Report);
            // Outside MultiSection and Dashboard modes, a ReportSection child level is skipped and
            // its children move up one level. This applies to any component whose content holds
            // such a section.
            if (reportDefinitionDesigner.Mode != DesignMode.MultiSection && reportDefinitionDesigner.Mode != DesignMode.Dashboard)
            {
                var section = content.FirstOrDefault(item => item.Tag is ReportSection);
                if (section != null)
                {
                    content = section.Children;
                }
            }
            if (component is Body body)
            {
                image = BodyNodeImage;
                name = "Body";
            }
            if (component is PageHeaderFooter pageHeaderFooter)
            {
                // Header and footer are told apart by reference comparison with the owning page's
                // PageHeader; anything else is labelled as the footer.
                if ((((ReportComponent)pageHeaderFooter).Parent as ReportSectionPage).PageHeader == pageHeaderFooter)
                {
                    image = PageHeaderNodeImage;
                    name = CommonResources.HeaderTitle;
                }
                else
                {
                    image = PageFooterNodeImage;
                    name = CommonResources.FooterTitle;
                }
            }
            // Protected items are removed, but their children are kept in their place.
            content = HideProtectedItems(content);
            var item = CreateExplorerItem(name, content.ToArray(), component, false, image, true);
            item.AutoExpand = true;
            return item;
        }

        /// <summary>
        /// Runs lazily. For a tag that is a chart child rather than a component, protection is
        /// checked on the parent chart. A protected item is replaced by its recursively filtered
        /// children: a protected node with children X and Y yields X and Y where the node stood.
        /// </summary>
        private IEnumerable<IExplorerItem> HideProtectedItems(IEnumerable<IExplorerItem> items)
        {
            foreach (var item in items)
            {
                var component = item.Tag as IReportComponent;
                if (component == null && item.Tag is IReportItemChild explorerItem && explorerItem.Parent is GrapeCity.QuaveRen.PageReportModel.DV.Chart chart)
                {
                    component = explorerItem.Parent;
                }
                if (component != null && IsComponentProtected(component))
                {
                    var children = HideProtectedItems(item.Children);
                    foreach (var child in children)
                    {
                        yield return child;
                    }
                }
                else
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Yields wrapped items lazily, and WrapComponentContainerContent materializes them with
        /// ToList.
        /// </summary>
        private IEnumerable<IExplorerItem> ProcessGlyph(ContainerGlyph containerGlyph)
        {
            foreach (var item in containerGlyph.Container.ReportItems)
            {
                yield return WrapComponent(item);
            }
        }

        private bool IsComponentProtected(IReportComponent component)
        {
            return Utils.IsItemProtected(MasterContentService, component);
        }

        /// <summary>
        /// Returns null when there is no resolver. A resolved image is copied with magenta made
        /// transparent.
        /// </summary>
        protected virtual System.Drawing.Image? GetTypeImage(ReportItem reportItem, TypeResolver typeResolver)
        {
            if (typeResolver == null)
                return null;
            System.Drawing.Image? newImage = typeResolver.GetTypeImage(reportItem);
            if (newImage != null)
            {
                newImage = newImage.MakeTransparentCopy(Color.Magenta);
            }
            return newImage;
        }

        /// <summary>
        /// Only a null image is replaced, by a transparent copy of the common custom image.
        /// </summary>
        private static System.Drawing.Image? EnsureImage(System.Drawing.Image? image)
        {
            if (image != null)
                return image;
            return ((System.Drawing.Image)CommonResources.custom).MakeTransparentCopy();
        }

        /// <summary>
        /// Creates a leaf node with no children, passing true as the fourth argument where
        /// WrapComponent passes false.
        /// </summary>
        private IExplorerItem CreateDraggableTreeNode(object tag, string name, System.Drawing.Image? image)
        {
            var item = CreateExplorerItem(name, NoItems, tag, true, image, true);
            item.AutoExpand = true;
            return item;
        }

        /// <summary>
        /// Root checks compare SelectedItem by reference with the stored root nodes, while node
        /// checks test the type of the selected item's Tag.
        /// </summary>
        private bool IsDataSourcesRootNodeSelected => SelectedItem == _dataSourcesRoot;

        private bool IsDataSourceNodeSelected => SelectedItem != null && SelectedItem.Tag is DataSource;

        private bool IsValid => SelectedItem != null && SelectedItem.Valid;

        private bool IsDataSetNodeSelected => SelectedItem != null && SelectedItem.Tag is DataSet;

        private bool IsEmbeddedImagesRootNodeSelected => SelectedItem == _imagesRoot;

        private bool IsEmbeddedImageNodeSelected => SelectedItem != null && SelectedItem.Tag is EmbeddedImage;

        private bool IsReportParametersRootNodeSelected => SelectedItem == _parametersRoot;

        private bool IsReportParameterNodeSelected => SelectedItem != null && SelectedItem.Tag is ReportParameter;

        private bool IsReportSlicersRootNodeSelected => SelectedItem == _slicersRoot;

        private bool IsReportSlicerNodeSelected => SelectedItem is { Tag: ReportSlicer };

        private bool IsEmbeddedStyleSheetsRootNodeSelected => SelectedItem == _styleSheetsRoot;

        private bool IsEmbeddedStyleSheetNodeSelected => SelectedItem != null && SelectedItem.Tag is EmbeddedStyleSheet;

        /// <summary>
        /// Doubles each '/' and turns each '~' into "/~" in both parts, then joins them with a bare
        /// '~'. '/' must be replaced first, or the '/' added before '~' would be doubled too.
        /// Example: user "a~b" and data set "c/d" give "a/~b~c//d".
        /// </summary>
        private static string GetUniqueKey(string userName, string dataSetName)
        {
            return userName.Replace("/", "//").Replace("~", "/~") + "~" + dataSetName.Replace("/", "//").Replace("~", "/~");
        }

        private void OpenSmartPanel()
        {
            // Shows the designer action UI with a wizard provider built on this model.
            GetService<DesignerActionUIService>("Unable to retrieve DesignerActionUIService").ShowUI(new ReportExplorerWizardProvider(this));
        }
        /// <summary>
        /// Raises the visibility event first, then rebuilds Roots from CreateTree and refreshes.
        /// </summary>
        protected override void OnContentsVisibilityChanged()
        {
            RaiseContentsVisibleChangedEvent();
            Roots = CreateTree();
            Refresh();
        }
    }
}
