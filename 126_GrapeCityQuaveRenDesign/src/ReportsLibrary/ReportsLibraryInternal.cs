/*
 * A WinForms control that shows the reports of a reports library as a tree, listing only reports
 * of one type (Page, as initialised). Setting ReportDesigner resolves the library service from the
 * designer host and subscribes to ReportTypeChanged and to the library's ReportAdded; each change
 * rebuilds or extends the tree through AddItemsRecursively. Node icons come from a keyed image
 * pair: a displayed list and an untouched source list. Icons are created lazily per item type, and
 * InvertImages re-tints the displayed copies from the sources against the tree's back colour after
 * colour, scale or content changes. Double-click, drag and the context menu hand items to a
 * consumer service, to drag-drop, or to the library service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rdl;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Gallery;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Viewer.Win.Wrappers;
using GredRendering=GrapeCity.QuaveRen.Core.Rendering.Tools.ServiceProviderExtension;
using System.IO;
using Size = System.Drawing.Size;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Design.ReportsLibrary.ReportPartConsumer;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
	[ToolboxItem(false), EditorBrowsable(EditorBrowsableState.Never)]
	internal class ReportsLibraryInternal : UserControl, IObservableColorableControl
	{
		/// <summary>
		/// Holds two image lists under the same keys. Add puts the image into both, but the
		/// indexers write only to Images, so SourceImages keeps the originals that InvertImages and
		/// ScaleImages start from.
		/// </summary>
		private class ImageListWithImmutableCopy
		{
			public Image this[int index]
			{
				get { return Images.Images[index]; }
				set { Images.Images[index] = value; }
			}

			public Image this[string key]
			{
				get { return Images.Images[key]; }
				set { this[Images.Images.IndexOfKey(key)] = value; }
			}

			public ImageList Images { get; } = new ImageList();
			public ImageList SourceImages { get; } = new ImageList();

			public void Add(string key, Image image)
			{
				this.Images.Images.Add(key, image);
				this.SourceImages.Images.Add(key, image);
			}

			public bool ContainsKey(string key)
			{
				return this.Images.Images.ContainsKey(key);
			}
		}

		private Designer _designer;
		/// <summary>
		/// Not readonly because ScaleImages swaps in a new instance, and treeViewMain.ImageList
		/// must be repointed with it.
		/// </summary>
		private ImageListWithImmutableCopy _images = new ImageListWithImmutableCopy();
		private readonly TreeNode _rootNode;
		private readonly SizeF _initialScaleDimensions;
		internal Func<string, Image> GetImageFunction;

		/// <summary>
		/// A 1x1 bitmap used for the EmptyImageKey entry and as the fallback when no icon can be
		/// found for an item type.
		/// </summary>
		private static readonly Image EmptyImage = new Bitmap(1, 1);
		private ReportsLibraryService _reportsLibraryService;
		private const string EmptyImageKey = "Unknown";
		private const string rootImageKey = "Root";
		internal bool WasChanged => _reportsLibraryService.Library.WasChanged;
		/// <summary>
		/// Only reports whose Type equals this value are shown; both RefreshItems and
		/// OnLibraryReportAdded filter on it.
		/// </summary>
		private ReportsLibraryReportType? _visibleNodesType = ReportsLibraryReportType.Page;

		internal IReportsLibraryService ReportsLibraryService
		{
			get
			{
				return _reportsLibraryService;
			}
			// Unsubscribes from the old library before swapping, so a replaced library no longer
			// adds nodes here. A value that is not a ReportsLibraryService becomes null, which
			// leaves the tree empty and disables the context menu.
			set
			{
				if (_reportsLibraryService != null) _reportsLibraryService.Library.ReportAdded -= OnLibraryReportAdded;
				_reportsLibraryService = value as ReportsLibraryService;
				if (_reportsLibraryService != null) _reportsLibraryService.Library.ReportAdded += OnLibraryReportAdded;
				RefreshItems();
				contextMenuStripLibrary.Enabled = ReportsLibraryService != null;
			}
		}

		internal ReportsLibraryInternal()
		{
			InitializeComponent();

			var libraryNode = new TreeNode(CommonResources.LibraryNodeName)
			{
				ContextMenuStrip = this.contextMenuStripLibrary,
				Name = "LibraryNode",
				Text = CommonResources.LibraryNodeName
			};
			// Replaces the node that InitializeComponent loads from resources with a library node
			// that carries the context menu.
			treeViewMain.Nodes.Clear();
			treeViewMain.Nodes.AddRange(new TreeNode[] { libraryNode });
			// Captured before any font change so later scale factors are measured against the
			// design-time dimensions.
			_initialScaleDimensions = AutoScaleDimensions;
			FontChanged += (sender, args) =>
			{
				var factor = Scaling.GetScaleFactor(this, _initialScaleDimensions);
				// Uses the smaller axis and only ever scales up. For example, a factor of 1.5 by
				// 1.25 gives 1.25, and images are rebuilt at that scale; a factor below 1 leaves
				// them as they are.
				var scale = Math.Min(factor.Width, factor.Height);
				if (scale > 1)
				{
					ScaleImages(new SizeF(scale, scale));
				}
			};
			ColorsChanged += () =>
			{
				InvertImages();
				Invalidate(true);
			};
			// These keys are registered first: "Unknown" for items with no type, "Root" for the
			// library node, and "Page", which matches the enum name GetImageKey returns for page
			// reports.
			_images.Add(EmptyImageKey, EmptyImage);
			_images.Add(rootImageKey, CommonResources.ReportsLibrary);
			_images.Add("Page", CommonResources.PageReport);

			_rootNode = treeViewMain.Nodes[0];
			_rootNode.SelectedImageKey = _rootNode.ImageKey = rootImageKey;
			treeViewMain.ImageList = _images.Images;

			treeViewMain.DoubleClick += TreeViewMainOnDoubleClick;
		}

		internal Image ReportsLibraryNodeImage
		{
			get
			{
				return _images[rootImageKey];
			}
			set
			{
				// Writes both lists so that the next inversion or rescale starts from the new
				// image rather than the old one.
				_images[rootImageKey] = value;
				_images.SourceImages.Images[_images.SourceImages.Images.IndexOfKey(rootImageKey)] = value;
			}
		}

		internal Image PageNodeImage
		{
			get
			{
				return _images["Page"];
			}
			set
			{
				_images["Page"] = value;
				_images.SourceImages.Images[_images.SourceImages.Images.IndexOfKey("Page")] = value;
			}
		}

		private void ScaleImages(SizeF scaleFactor)
		{
			var newImages = new ImageListWithImmutableCopy();
			// Scales the new lists' default image size by the factor; images added afterwards are
			// stored at that size.
			newImages.Images.ImageSize = Scaling.Scale(newImages.Images.ImageSize, scaleFactor);
			newImages.SourceImages.ImageSize = Scaling.Scale(newImages.SourceImages.ImageSize, scaleFactor);
			// Copies from the source list, not the displayed one, so no earlier tint is carried
			// over. InvertImages then re-tints the images at the new size.
			foreach (var key in _images.SourceImages.Images.Keys)
			{
				var image = _images.SourceImages.Images[key];
				newImages.Add(key, image);
			}
			_images = newImages;
			treeViewMain.ImageList = _images.Images;
			InvertImages();
		}

		private void TreeViewMainOnDoubleClick(object sender, EventArgs eventArgs)
		{
			// Only report items react; the library node and report nodes carry other tags and are
			// ignored.
			var reportItem = treeViewMain.SelectedNode.Tag as ReportsLibraryReportItem;
			if (reportItem == null)
			{
				return;
			}

			var consumer = GredRendering.GetService<IReportPartConsumer>(GetAvailableServiceProvider());

			consumer.AddReportPart(reportItem);
		}

		internal IServiceProvider ServiceProvider { get; set; }

		internal Designer ReportDesigner
		{
			get
			{
				return _designer;
			}
			set
			{
				if (_designer != null)
				{
					_designer.ReportTypeChanged -= OnDesignerReportTypeChanged;
					ReportsLibraryService = null;
				}
				_designer = value;
				if (_designer != null)
				{
					_designer.ReportTypeChanged += OnDesignerReportTypeChanged;
					ReportsLibraryService = GredRendering.GetService<IReportsLibraryService>(_designer.DesignerHost) as ReportsLibraryService;
				}
			}
		}

		private void OnLibraryReportAdded(ReportsLibraryModel reportsLibrary, ReportsLibraryReport newReportNode)
		{
			// Filters before marshalling. Calls from another thread are re-posted to the UI thread
			// with BeginInvoke and re-enter this method.
			if (newReportNode.Type != _visibleNodesType)
			{
				return;
			}

			if (InvokeRequired)
			{
				BeginInvoke(new Action(() => OnLibraryReportAdded(reportsLibrary, newReportNode)));
				return;
			}
			treeViewMain.BeginUpdate();
			var lastItem = AddItemsRecursively(_rootNode.Nodes, newReportNode);
			treeViewMain.EndUpdate();
			// The new nodes may have registered new image keys, so the icons are re-tinted to
			// match the current colours.
			InvertImages();
			_rootNode.Expand();
			lastItem.ExpandAll();
		}

		private void OnDesignerReportTypeChanged(object sender, EventArgs eventArgs)
		{
			// A designer with ReportType None disables the control; any other type enables it and
			// rebuilds the tree.
			if (((Designer)sender).ReportType != ReportType.None)
			{
				Enabled = true;
				RefreshItems();
				return;
			}
			Enabled = false;
		}

		/// <summary>
		/// Creates an icon only the first time a type key is seen. A null result from create is
		/// stored as EmptyImage, so the lookup is not repeated for that key.
		/// </summary>
		private string GetImageKey(string itemType, Func<Image> create)
		{
			if (itemType == null)
			{
				return EmptyImageKey;
			}
			if (!_images.ContainsKey(itemType))
			{
				var image = create() ?? EmptyImage;
				_images.Add(itemType, image);
			}
			return itemType;
		}

		private Image FindPageImageByItemType(PageReportItem item)
		{
			// Custom items are looked up by Type, others by TypeFullName. The toolbox scan below
			// falls back to the same matching rule and takes the first match.
			Bitmap toolboxItemImage = (Bitmap)GetImageFunction?.Invoke(item.IsCustomReportItem ? item.Type : item.TypeFullName);
			if (toolboxItemImage == null)
			{
				var typeResolver = new TypeResolver();
				toolboxItemImage = typeResolver.GetToolboxItems()
					.Where(itemInfo => item.IsCustomReportItem ? (Utils.GetCustomItemTypeName(itemInfo.Type) ?? itemInfo.Type.Name) == item.Type : itemInfo.Type.FullName == item.TypeFullName)
					.Select(itemInfo => itemInfo.Bitmap).FirstOrDefault();
			}

			toolboxItemImage?.MakeTransparent();
			return toolboxItemImage;
		}

		private Image FindSectionImageByItemType(Type itemType)
		{
			// Falls back to the first ToolboxBitmapAttribute on the type or its bases; without one
			// the result is null, and GetImageKey then stores EmptyImage.
			var toolboxItemImage = GetImageFunction?.Invoke(itemType.FullName);
			if (toolboxItemImage == null)
			{
				var toolboxBitmapAttributes = itemType.GetCustomAttributes(typeof(ToolboxBitmapAttribute), true);
				toolboxItemImage = toolboxBitmapAttributes.Length == 0
					? null
					: ((ToolboxBitmapAttribute)toolboxBitmapAttributes[0]).GetImage(itemType);
			}
			return toolboxItemImage;
		}

		private string GetImageKey(ReportsLibraryItem item)
		{
            switch (item)
            {
                case PageReportItem pagereportitem:
                    // Page items are keyed by TypeFullName plus Type, so custom items that share a
                    // full name still get separate entries. Section items are keyed by short type
                    // name. Reports use their enum name, for example "Page".
                    return this.GetImageKey(pagereportitem.TypeFullName + pagereportitem.Type, () => this.FindPageImageByItemType(pagereportitem));
                case SectionReportItem sectionreportitem:
                    return this.GetImageKey(sectionreportitem.Type.Name, () => this.FindSectionImageByItemType(sectionreportitem.Type));
                case ReportsLibraryReport report:
                    return report.Type.ToString();
                default:
                    return EmptyImageKey;
            }
        }

		/// <summary>
		/// Builds all children before adding the node to the collection, and returns the top node
		/// so the caller can expand it.
		/// </summary>
		private TreeNode AddItemsRecursively(TreeNodeCollection nodes, ReportsLibraryItem item)
		{
			var node = new TreeNode(item.Name)
			{
				Tag = item,
				ImageIndex = 0,
				ContextMenuStrip = contextMenuStripLibrary
			};
			node.SelectedImageKey = node.ImageKey = GetImageKey(item);

			foreach (var childItem in item.Children)
				AddItemsRecursively(node.Nodes, childItem);

			nodes.Add(node);
			return node;
		}

		private void RefreshItems()
		{
			treeViewMain.BeginUpdate();
			_rootNode.Nodes.Clear();
			// With a designer of type None the tree stays empty; with no designer at all it is
			// still filled from the service.
			if (_designer != null && (_designer.ReportType == ReportType.None))
			{
				treeViewMain.EndUpdate();
				return;
			}
			if (_reportsLibraryService != null)
			{
				// Tagging the root with the library root lets HideSelectedNode delete top-level
				// reports, which need a tagged parent.
				_rootNode.Tag = _reportsLibraryService.Library.Root;
				var items = _reportsLibraryService.Library.GetReports().Where(reportNode => reportNode.Type == _visibleNodesType).ToList();
				foreach (var report in items)
				{
					AddItemsRecursively(_rootNode.Nodes, report);
				}
			}
			InvertImages();
			treeViewMain.EndUpdate();
			treeViewMain.ExpandAll();
		}

		private void toolStripMenuItemAddFromFile_Click(object sender, EventArgs e)
		{
			if (_reportsLibraryService == null)
				return;
			using (var openFileDialog = new OpenFileDialog())
			{
				openFileDialog.Filter = CommonResources.AddToLibraryDialogFilter;
				// A missing IUIService is treated as no report being open, so a warning is shown
				// instead of the file dialog.
				if (GredRendering.GetService<System.Windows.Forms.Design.IUIService>(GetAvailableServiceProvider()) == null)
				{
					ArMessageBox.Show(this, CommonResources.WarningReportIsNotOpen, CommonResources.WarningCaption,
						CommonResources.WarningCaption, MessageBoxIcon.Warning);
				}
				else if (openFileDialog.ShowDialog() == DialogResult.OK)
					_reportsLibraryService.LoadFromFile(new FileInfo(openFileDialog.FileName));
			}
		}

		private void OnClearMenuItemClick(object sender, EventArgs e)
		{
			Clear();
		}

		private void treeViewMain_ItemDrag(object sender, ItemDragEventArgs e)
		{
			var nodeItem = e.Item as TreeNode;
			// Only report items can be dragged; the item itself is the drag data, offered as a
			// copy.
			if (nodeItem == null || !(nodeItem.Tag is ReportsLibraryReportItem))
				return;
			var item = (ReportsLibraryReportItem)nodeItem.Tag;
			treeViewMain.DoDragDrop(item, DragDropEffects.Copy);
		}

		private void contextMenuStripLibrary_Opening(object sender, CancelEventArgs e)
		{
			var node = treeViewMain.SelectedNode;
			if (node == null)
				return;
			var nodeItem = node.Tag as ReportsLibraryItem;
			// Hide is visible only for reports and report items. With no node selected, its
			// visibility is left as it was.
			hideMenuItem.Visible = nodeItem != null && ((nodeItem is ReportsLibraryReport) || (nodeItem is ReportsLibraryReportItem));
		}

		private void hideMenuItem_Click(object sender, EventArgs e)
		{
			HideSelectedNode();
		}

		/// <summary>
		/// An explicitly set ServiceProvider wins, then the designer host; with neither, the result
		/// is null.
		/// </summary>
		private IServiceProvider GetAvailableServiceProvider()
		{
			var serviceProvider = ServiceProvider;
			if (serviceProvider == null)
			{
				if (_designer == null)
					return null;
				serviceProvider = _designer.DesignerHost;
			}
			return serviceProvider;
		}

		internal void Add(PageReport report, string nodeName)
		{
			_reportsLibraryService?.AddReport(report, nodeName);
		}

		internal void Clear()
		{
			((IReportsLibraryService)_reportsLibraryService)?.Clear();
			RefreshItems();
		}

		/// <summary>
		/// Removes the item from the library model first, then from the tree. The root node has no
		/// parent and is never removed; other nodes need a parent tagged with a ReportsLibraryItem.
		/// </summary>
		internal void HideSelectedNode()
		{
			var selectedNode = treeViewMain.SelectedNode;
			if (selectedNode == null)
				return;
			var parent = selectedNode.Parent;
			var parentItem = parent?.Tag as ReportsLibraryItem;
			if (parentItem == null)
				return;
			var item = selectedNode.Tag as ReportsLibraryItem;
			if (item == null || !(item is ReportsLibraryReport) && !(item is ReportsLibraryReportItem))
				return;
			_reportsLibraryService?.Library.DeleteItem(parentItem, item);
			selectedNode.Parent.Nodes.Remove(selectedNode);
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public IEnumerable<ColorableElement> GetElements()
		{
			return
				treeViewMain.GetComponentElements().Concat(
					contextMenuStripLibrary.GetComponentElements());
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Enumerable.Empty<IColorableControl>();
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Action<IColorableControl> ReApplyColors { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Action ColorsChanged { get; set; }

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Func<Bitmap, Color, Bitmap> InvertIcon { get; set; }

		/// <summary>
		/// Does nothing until InvertIcon is set. Each call rebuilds displayed images from fresh
		/// copies of the sources, so repeated calls do not compound the tint. Nodes that share a
		/// key recompute the same entry.
		/// </summary>
		private void InvertImages()
		{
			if (InvertIcon == null)
				return;

			Action<TreeNode> UpdateNodeIconRecursive = null;
			UpdateNodeIconRecursive = (node) =>
			{
				// Nodes with an index are looked up by index; otherwise the image key is used. A
				// node with neither is left untouched.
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

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// Detaches from the library so ReportAdded no longer calls into a disposed control.
			if (disposing && _reportsLibraryService != null) _reportsLibraryService.Library.ReportAdded -= OnLibraryReportAdded;
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private System.ComponentModel.IContainer components;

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
			this.toolStripMenuItemAddFromFile.Text = CommonResources.AddReportIntoLibraryFromFile;
			this.toolStripMenuItemAddFromFile.Click += new System.EventHandler(this.toolStripMenuItemAddFromFile_Click);
			//
			// clearToolStripMenuItem
			//
			this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
			resources.ApplyResources(this.clearToolStripMenuItem, "clearToolStripMenuItem");
			this.clearToolStripMenuItem.Text = CommonResources.ClearLibraryReports;
			this.clearToolStripMenuItem.Click += new System.EventHandler(this.OnClearMenuItemClick);
			//
			// hideMenuItem
			//
			this.hideMenuItem.Name = "hideMenuItem";
			resources.ApplyResources(this.hideMenuItem, "hideMenuItem");
			this.hideMenuItem.Text = CommonResources.HideLibraryItem;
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

		internal TreeViewEx treeViewMain;
		private ContextMenuStrip contextMenuStripLibrary;
		private ToolStripMenuItem toolStripMenuItemAddFromFile;
		private ToolStripMenuItem clearToolStripMenuItem;
		private ToolStripMenuItem hideMenuItem;

		#endregion
	}
}
