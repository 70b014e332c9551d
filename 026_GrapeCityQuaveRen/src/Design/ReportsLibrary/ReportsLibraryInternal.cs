/*
 * Shows a report library as a tree, with one root node and, under it, the reports whose type
 * matches the report type open in the designer. Setting ReportDesigner subscribes to its
 * report-type changes, fetches the library service from the designer host and applies the type
 * filter. Setting the service subscribes to ReportAdded and rebuilds the tree. Icons are built
 * lazily per item type and stored twice, once for display and once as an untouched source.
 * InvertImages re-renders the displayed icons from those sources against the tree's back color
 * whenever ColorsChanged is invoked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.IO;

using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.ReportsLibrary.ReportPartConsumer;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
    [ToolboxItem(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    // ReSharper disable once InconsistentNaming
    internal class ReportsLibraryInternal : UserControl, IObservableColorableControl
    {
        /// <summary>
        /// Shared 1x1 placeholder, stored under the "Unknown" key and used whenever an icon factory
        /// returns null.
        /// </summary>
        private static readonly Image EmptyImage = new Bitmap(1, 1);

        private Designer _designer;
        private readonly TreeNode _rootNode;

        /// <summary>
        /// Reports are listed only when their Type equals this value; SetReportTypeFilter sets it
        /// to null for designer types it does not map.
        /// </summary>
        private ReportsLibraryReportType? _visibleNodesType;
        /// <summary>
        /// Optional hook tried first by both icon finders with a type name; a null result falls
        /// through to the toolbox lookups.
        /// </summary>
        internal Func<string, Image> GetImageFunction;
        private ReportsLibraryService _reportsLibraryService;

        private const string EmptyImageKey = "Unknown";
        private const string rootImageKey = "Root";

        // ReSharper disable once InconsistentNaming
        private System.ComponentModel.IContainer components = null;
        internal TreeViewEx treeViewMain;
        private ContextMenuStrip contextMenuStripLibrary;
        private ToolStripMenuItem toolStripMenuItemAddFromFile;
        private ToolStripMenuItem clearToolStripMenuItem;
        private ToolStripMenuItem hideMenuItem;
        /// <summary>
        /// The old library is unsubscribed before the swap, so its ReportAdded no longer reaches
        /// this control. The value is kept only when it is a ReportsLibraryService; any other value
        /// leaves the field null and the tree empty. The context menu is enabled only while a
        /// service is set.
        /// </summary>
        internal IReportsLibraryService ReportsLibraryService
        {
            get { return _reportsLibraryService; }
            set
            {
                if (_reportsLibraryService != null)
                {
                    _reportsLibraryService.Library.ReportAdded -= OnLibraryReportAdded;
                }
                _reportsLibraryService = value as ReportsLibraryService;

                if (_reportsLibraryService != null)
                {
                    _reportsLibraryService.Library.ReportAdded += OnLibraryReportAdded;
                }
                RefreshItems();
                contextMenuStripLibrary.Enabled = ReportsLibraryService != null;
            }
        }

        internal IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// InitializeComponent must run first because it creates treeViewMain and
        /// contextMenuStripLibrary, which the rest of this constructor uses. The resource-loaded
        /// nodes are then replaced by a fresh root.
        /// </summary>
        internal ReportsLibraryInternal()
        {
            InitializeComponent();
            var root = new TreeNode(CommonResources.LibraryNodeName);
            root.ContextMenuStrip = contextMenuStripLibrary;
            root.Name = "LibraryNode";
            root.Text = CommonResources.LibraryNodeName;
            treeViewMain.Nodes.Clear();
            treeViewMain.Nodes.AddRange(new[] { root });
            // Uses += on the Action property, so this handler is combined with any delegate
            // already assigned.
            ColorsChanged += () =>
            {
                InvertImages();
                Invalidate(true);
            };

            // Unknown is added first and so gets index 0, the ImageIndex that AddItemsRecursively
            // gives new nodes. The "Page" and "Section" keys equal
            // ReportsLibraryReportType.Page.ToString() and Section.ToString(), which GetImageKey
            // returns for report nodes.
            _images.Add(EmptyImageKey, EmptyImage);
            _images.Add(rootImageKey, CommonResources.ReportsLibrary);
            _images.Add("Page", CommonResources.PageReport);
            _images.Add("Section", CommonResources.SectionReport);

            _rootNode = treeViewMain.Nodes[0];
            _rootNode.SelectedImageKey = _rootNode.ImageKey = rootImageKey;
            treeViewMain.ImageList = _images.Images;
            treeViewMain.DoubleClick += TreeViewMainOnDoubleClick;
        }

        /// <summary>
        /// Each setter writes both lists. Writing only the displayed list would let the next
        /// InvertImages overwrite the new image from the old source copy.
        /// </summary>
        internal Image ReportsLibraryNodeImage { get { return _images[rootImageKey]; } set { _images[rootImageKey] = value; _images.SourceImages.Images[_images.SourceImages.Images.IndexOfKey(rootImageKey)] = value; } }
        internal Image PageNodeImage { get { return _images["Page"]; } set { _images["Page"] = value; _images.SourceImages.Images[_images.SourceImages.Images.IndexOfKey("Page")] = value; } }
        internal Image SectionNodeImage { get { return _images["Section"]; } set { _images["Section"] = value; _images.SourceImages.Images[_images.SourceImages.Images.IndexOfKey("Section")] = value; } }

        private void TreeViewMainOnDoubleClick(object sender, EventArgs eventArgs)
        {
            // Only report-item nodes react; root and report nodes have other Tag types and return
            // here.
            ReportsLibraryReportItem item = treeViewMain.SelectedNode.Tag as ReportsLibraryReportItem;
            if (item == null)
            {
                return;
            }
            // The item goes to the IReportPartConsumer found through GetAvailableServiceProvider.
            GetAvailableServiceProvider().GetService<IReportPartConsumer>().AddReportPart(item);
        }

        internal Designer ReportDesigner
        {
            get { return _designer; }
            set
            {
                // Detaching drops the old designer's library service, so the tree never shows a
                // library from a designer no longer attached.
                if (_designer != null)
                {
                    _designer.ReportTypeChanged -= OnDesignerReportTypeChanged;
                    ReportsLibraryService = null;
                }
                _designer = value;
                if (_designer != null)
                {
                    _designer.ReportTypeChanged += OnDesignerReportTypeChanged;
                    ReportsLibraryService = _designer.DesignerHost.GetService<IReportsLibraryService>() as ReportsLibraryService;
                    // Applies the filter at once, because ReportTypeChanged only fires on later
                    // changes.
                    SetReportTypeFilter(_designer.ReportType);
                }
            }
        }

        private void OnLibraryReportAdded(ReportsLibraryModel reportsLibrary, ReportsLibraryReport newReportNode)
        {
            // Filters before marshaling, so reports of a hidden type cost no UI-thread work.
            if (newReportNode.Type != _visibleNodesType)
            {
                return;
            }
            // ReportAdded may be raised off the UI thread; BeginInvoke re-enters this method on
            // the control's thread and runs the checks again.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => OnLibraryReportAdded(reportsLibrary, newReportNode)));
                return;
            }
            treeViewMain.BeginUpdate();
            // Only the new report subtree is added instead of a full RefreshItems. InvertImages
            // then themes any icons it created.
            TreeNode newNode = AddItemsRecursively(_rootNode.Nodes, newReportNode);
            treeViewMain.EndUpdate();
            InvertImages();
            _rootNode.Expand();
            newNode.ExpandAll();
        }

        private void OnDesignerReportTypeChanged(object sender, EventArgs eventArgs)
        {
            SetReportTypeFilter(((Designer)sender).ReportType);
        }

        /// <summary>
        /// Designer Page and Rdl both map to library Page reports, and Section maps to Section. Any
        /// other value, including null, maps to null. An unchanged filter returns early and avoids
        /// a rebuild.
        /// </summary>
        internal void SetReportTypeFilter(DesignerReportType? reportType)
        {
            ReportsLibraryReportType? reportTypeFilter;
            switch (reportType)
            {
                case DesignerReportType.Page:
                case DesignerReportType.Rdl:
                    reportTypeFilter = ReportsLibraryReportType.Page;
                    break;
                case DesignerReportType.Section:
                    reportTypeFilter = ReportsLibraryReportType.Section;
                    break;
                default:
                    reportTypeFilter = null;
                    break;
            }
            if (_visibleNodesType == reportTypeFilter)
            {
                return;
            }
            _visibleNodesType = reportTypeFilter;
            RefreshItems();
        }

        #region Icons
        private readonly ImageListWithImmutableCopy _images = new ImageListWithImmutableCopy();
        /// <summary>
        /// Images is the list the tree displays; SourceImages holds the unmodified originals. Add
        /// appends to both, so a key has the same index in each list. The indexers write only
        /// Images, which lets InvertImages overwrite the displayed icons while the originals stay
        /// intact.
        /// </summary>
        private class ImageListWithImmutableCopy
        {
            public ImageList Images { get; } = new ImageList();
            public ImageList SourceImages { get; } = new ImageList();

            public Image this[int index]
            {
                get { return Images.Images[index]; }
                set { Images.Images[index] = value; }
            }
            public Image this[string key]
            {
                get { return Images.Images[key]; }
                // The key is resolved to an index in Images and routed through the int indexer.
                set { this[Images.Images.IndexOfKey(key)] = value; }
            }

            public void Add(string key, Image image)
            {
                Images.Images.Add(key, image);
                SourceImages.Images.Add(key, image);
            }

            public bool ContainsKey(string key)
            {
                return Images.Images.ContainsKey(key);
            }
        }

        /// <summary>
        /// Builds an icon on the first request for a key and reuses it afterwards. A null key maps
        /// to Unknown. A null factory result is stored as EmptyImage under the key, so the factory
        /// is not called again for that key.
        /// </summary>
        private string GetImageKey(string itemType, Func<Image> create)
        {
            if (itemType == null)
            {
                return EmptyImageKey;
            }
            if (!_images.ContainsKey(itemType))
            {
                var newImage = create() ?? EmptyImage;

                _images.Add(itemType, newImage);
            }
            return itemType;
        }

        private Image FindPageImageByItemType(PageReportItem item)
        {
            // Custom report items are looked up by their Type name, all others by TypeFullName.
            // The hook's result is cast to Bitmap.
            var image = (Bitmap)GetImageFunction?.Invoke(item.IsCustomReportItem ? item.Type : item.TypeFullName);

            if (image == null)
            {
                var serviceHost = new TypeResolver();
                // The fallback scans toolbox items. A custom item matches on
                // Utils.GetCustomItemTypeName, or on the CLR short name when that returns null;
                // other items match on the full type name. The first match wins.
                image = serviceHost.GetToolboxItems()
                    .Where(itemInfo => item.IsCustomReportItem
                        ? (Utils.GetCustomItemTypeName(itemInfo.Type) ?? itemInfo.Type.Name) == item.Type
                        : itemInfo.Type.FullName == item.TypeFullName)
                    .Select(itemInfo => itemInfo.Bitmap)
                    .FirstOrDefault();
            }

            // Makes the bitmap's default transparent color transparent before the image is cached.
            image?.MakeTransparent();

            return image;
        }

        private Image FindSectionImageByItemType(Type itemType)
        {
            var image = GetImageFunction?.Invoke(itemType.FullName);

            if (image == null)
            {
                // Falls back to the first ToolboxBitmapAttribute, inherited ones included, and
                // yields null when the type has none.
                var attributes = itemType.GetCustomAttributes(typeof(ToolboxBitmapAttribute), true);
                image = attributes.Length == 0 ? null : ((ToolboxBitmapAttribute)attributes[0]).GetImage(itemType);
            }
            return image;
        }

        /// <summary>
        /// Page items are keyed by TypeFullName concatenated with Type. Section items are keyed by
        /// the short type name, so two section types with the same Name in different namespaces
        /// share one icon. Reports use their enum name, which matches the preloaded "Page" and
        /// "Section" keys. Cases are tested in order, so PageReportItem and SectionReportItem are
        /// checked before ReportsLibraryReport.
        /// </summary>
        private string GetImageKey(ReportsLibraryItem item)
        {
            switch (item)
            {
                case PageReportItem pageItem:
                    return GetImageKey(pageItem.TypeFullName + pageItem.Type, () => FindPageImageByItemType(pageItem));
                case SectionReportItem sectionItem:
                    return GetImageKey(sectionItem.Type.Name, () => FindSectionImageByItemType(sectionItem.Type));
                case ReportsLibraryReport report: // Page or Section report
                    return report.Type.ToString();
                default:
                    return EmptyImageKey;
            }
        }
        #endregion Icons

        /// <summary>
        /// Builds the subtree depth first and attaches it to the collection only when complete.
        /// Every node shares the library context menu and carries its model item in Tag, which the
        /// handlers read later. The top node of the subtree is returned.
        /// </summary>
        private TreeNode AddItemsRecursively(TreeNodeCollection nodes, ReportsLibraryItem item)
        {
            var node = new TreeNode(item.Name) { Tag = item, ImageIndex = 0, ContextMenuStrip = contextMenuStripLibrary };
            node.SelectedImageKey = node.ImageKey = GetImageKey(item);
            foreach (var childItem in item.Children)
            {
                AddItemsRecursively(node.Nodes, childItem);
            }
            nodes.Add(node);
            return node;
        }

        /// <summary>
        /// Rebuilds the tree from scratch. The root's Tag becomes the library root, so
        /// HideSelectedNode can find a parent item for top-level reports. Without a service the
        /// root is left with no children.
        /// </summary>
        private void RefreshItems()
        {
            treeViewMain.BeginUpdate();
            _rootNode.Nodes.Clear();
            if (_reportsLibraryService != null)
            {
                _rootNode.Tag = _reportsLibraryService.Library.Root;
                foreach (ReportsLibraryReport reportNode in _reportsLibraryService.Library.GetReports()
                    .Where(reportNode => reportNode.Type == _visibleNodesType))
                {
                    AddItemsRecursively(_rootNode.Nodes, reportNode);
                }
            }
            InvertImages();
            treeViewMain.EndUpdate();
            treeViewMain.ExpandAll();
        }
        private void toolStripMenuItemAddFromFile_Click(object sender, EventArgs e)
        {
            if (_reportsLibraryService == null)
            {
                return;
            }
            using (var openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = CommonResources.OpenReportDialogFilter;
                // When the provider offers no IUIService, a warning is shown and the file dialog
                // is never opened.
                if (GetAvailableServiceProvider().GetService<IUIService>() == null)
                {
                    ArMessageBox.Show(
                        this,
                        CommonResources.WarningReportIsNotOpen,
                        CommonResources.WarningCaption,
                        CommonResources.WarningCaption,
                        MessageBoxIcon.Warning);
                    return;
                }
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The file goes to the service; this method does not touch the tree itself.
                    _reportsLibraryService.LoadFromFile(new FileInfo(openFileDialog.FileName));
                }
            }
        }

        private void OnClearMenuItemClick(object sender, EventArgs e)
        {
            Clear();
        }

        private void treeViewMain_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = e.Item as TreeNode;
            // Only report-item nodes can be dragged. The model item itself is the drag data,
            // offered for copy only.
            if (node == null || !(node.Tag is ReportsLibraryReportItem))
            {
                return;
            }
            ReportsLibraryReportItem reportItem = (ReportsLibraryReportItem)node.Tag;
            treeViewMain.DoDragDrop(reportItem, DragDropEffects.Copy);
        }

        private void contextMenuStripLibrary_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TreeNode selectedNode = treeViewMain.SelectedNode;
            if (selectedNode == null)
            {
                // With no selection, Hide keeps the visibility it had on the last opening.
                return;
            }
            ReportsLibraryItem item = selectedNode.Tag as ReportsLibraryItem;
            // Hide is offered only for reports and report items, never for the root.
            hideMenuItem.Visible = item != null &&
                                    (item is ReportsLibraryReport || item is ReportsLibraryReportItem);
        }

        private void hideMenuItem_Click(object sender, EventArgs e)
        {
            HideSelectedNode();
        }

        /// <summary>
        /// An explicitly set ServiceProvider takes precedence over the designer host. The result is
        /// null when neither is set.
        /// </summary>
        private IServiceProvider GetAvailableServiceProvider()
        {
            return ServiceProvider ?? _designer?.DesignerHost;
        }

        internal void Add(PageReport report, string nodeName)
        {
            // Does nothing when no library service is attached.
            _reportsLibraryService?.AddReport(report, nodeName);
        }

        internal void Add(SectionReport report, string nodeName)
        {
            _reportsLibraryService?.AddReport(report, nodeName);
        }

        internal void Clear()
        {
            _reportsLibraryService?.Clear();
            // The tree is rebuilt even without a service, which empties it.
            RefreshItems();
        }

        internal void HideSelectedNode()
        {
            TreeNode selectedNode = treeViewMain.SelectedNode;
            if (selectedNode == null)
            {
                return;
            }
            // The root node has no parent, so it can never be hidden.
            ReportsLibraryItem parentItem = selectedNode.Parent?.Tag as ReportsLibraryItem;
            if (parentItem == null)
            {
                return;
            }
            ReportsLibraryItem withdrawnItem = selectedNode.Tag as ReportsLibraryItem;
            if (withdrawnItem == null ||
                !(withdrawnItem is ReportsLibraryReport || withdrawnItem is ReportsLibraryReportItem))
            {
                return;
            }
            // The item is removed from the library model first and then from the tree.
            _reportsLibraryService?.Library.DeleteItem(parentItem, withdrawnItem);
            selectedNode.Parent.Nodes.Remove(selectedNode);
        }

        #region IObservableColorableControl

        /// <summary>
        /// The tree and the context menu are the only colorable parts; GetChildControls reports no
        /// child controls.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public IEnumerable<ColorableElement> GetElements()
        {
            return treeViewMain.GetComponentElements()
                .Concat(contextMenuStripLibrary.GetComponentElements());
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerable<IColorableControl> GetChildControls()
        {
            return Enumerable.Empty<IColorableControl>();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Action<IColorableControl> ReApplyColors { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public Action ColorsChanged { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Func<Bitmap, Color, Bitmap> InvertIcon { get; set; }

        /// <summary>
        /// Every visible icon is regenerated from a fresh copy of its source image rather than from
        /// the displayed one, so repeated color changes do not stack inversions. The source bitmaps
        /// are never modified. A node's ImageIndex is used when set; otherwise its ImageKey is
        /// used.
        /// </summary>
        private void InvertImages()
        {
            if (InvertIcon == null)
            {
                return;
            }

            // The delegate is declared null first so the lambda can call itself for child nodes.
            Action<TreeNode> UpdateNodeIconRecursive = null;
            UpdateNodeIconRecursive = node =>
            {
                if (node.ImageIndex != -1)
                {
                    _images[node.ImageIndex] = (Image)InvertIcon(new Bitmap(_images.SourceImages.Images[node.ImageIndex]), treeViewMain.BackColor);
                }
                else if (node.ImageKey != string.Empty)
                {
                    _images[node.ImageKey] = (Image)InvertIcon(new Bitmap(_images.SourceImages.Images[node.ImageKey]), treeViewMain.BackColor);
                }

                node.Nodes.Cast<TreeNode>().ForEach(UpdateNodeIconRecursive);
            };

            treeViewMain.BeginUpdate();
            treeViewMain.Nodes.Cast<TreeNode>().ForEach(UpdateNodeIconRecursive);
            treeViewMain.EndUpdate();
        }

        #endregion IObservableColorableControl

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Unsubscribing keeps the library's ReportAdded event from holding a reference to this
            // disposed control.
            if (disposing && _reportsLibraryService != null)
            {
                _reportsLibraryService.Library.ReportAdded -= OnLibraryReportAdded;
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// The root node loaded here from resources is cleared by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportsLibraryInternal));
            this.contextMenuStripLibrary = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemAddFromFile = new System.Windows.Forms.ToolStripMenuItem();
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hideMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.treeViewMain = new GrapeCity.QuaveRen.Design.Controls.TreeViewEx();
            this.contextMenuStripLibrary.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStripLibrary
            // 
            this.contextMenuStripLibrary.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemAddFromFile,
            this.clearToolStripMenuItem,
            this.hideMenuItem});
            this.contextMenuStripLibrary.Name = "contextMenuStripLibrary";
            resources.ApplyResources(this.contextMenuStripLibrary, "contextMenuStripLibrary");
            this.contextMenuStripLibrary.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripLibrary_Opening);
            // 
            // toolStripMenuItemAddFromFile
            // 
            this.toolStripMenuItemAddFromFile.Name = "toolStripMenuItemAddFromFile";
            resources.ApplyResources(this.toolStripMenuItemAddFromFile, "toolStripMenuItemAddFromFile");
            this.toolStripMenuItemAddFromFile.Text = GrapeCity.QuaveRen.Design.Resources.CommonResources.AddReportIntoLibraryFromFile;
            this.toolStripMenuItemAddFromFile.Click += new System.EventHandler(this.toolStripMenuItemAddFromFile_Click);
            // 
            // clearToolStripMenuItem
            // 
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            resources.ApplyResources(this.clearToolStripMenuItem, "clearToolStripMenuItem");
            this.clearToolStripMenuItem.Text = GrapeCity.QuaveRen.Design.Resources.CommonResources.ClearLibraryReports;
            this.clearToolStripMenuItem.Click += new System.EventHandler(this.OnClearMenuItemClick);
            // 
            // hideMenuItem
            // 
            this.hideMenuItem.Name = "hideMenuItem";
            resources.ApplyResources(this.hideMenuItem, "hideMenuItem");
            this.hideMenuItem.Text = GrapeCity.QuaveRen.Design.Resources.CommonResources.HideLibraryItem;
            this.hideMenuItem.Click += new System.EventHandler(this.hideMenuItem_Click);
            // 
            // treeViewMain
            // 
            resources.ApplyResources(this.treeViewMain, "treeViewMain");
            this.treeViewMain.HideSelection = false;
            this.treeViewMain.Name = "treeViewMain";
            this.treeViewMain.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeViewMain.Nodes")))});
            this.treeViewMain.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeViewMain_ItemDrag);
            // 
            // ReportsLibraryInternal
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeViewMain);
            this.Name = "ReportsLibraryInternal";
            this.contextMenuStripLibrary.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Windows Form Designer generated code
    }
}
