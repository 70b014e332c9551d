/*
 * Shows a tree of explorer items from a bound report explorer model and keeps the tree in step
 * with the model's events. BindToModel subscribes to the model. A Reset rebuilds every node from
 * the model's roots, while the children, label, image and selection events find the node whose Tag
 * is the item and patch it, marshalled to the UI thread when needed. Selection flows both ways:
 * user picks set the model's SelectedItem, model changes set the tree's SelectedNode, and
 * _ignoreSelectionChanged stops each side from echoing the other. Nodes marked busy get an
 * animated wait image redrawn by a timer, and icons are kept as originals plus recolored copies
 * for theming.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
	internal static class Helper
	{
		/// <summary>
		/// Runs func on each element in enumeration order; a null source throws before any item is
		/// visited.
		/// </summary>
		internal static void ForEach<T>(this IEnumerable<T> source, Action<T> func)
		{
			if (source == null) throw new ArgumentNullException("source");

			foreach (var item in source)
			{
				func.Invoke(item);
			}
		}

		internal static IEnumerable<T> Flatten<T>(this IEnumerable<IEnumerable<T>> source)
		{
			return source.SelectMany(enumerable => enumerable);
		}

		/// <summary>
		/// Returns the element at position index, or default(T) when the sequence is shorter; for
		/// example, index 5 on three items gives default, and index 0 on an empty sequence also
		/// gives default.
		/// </summary>
		internal static T NthOrDefault<T>(this IEnumerable<T> items, int index)
		{
			if (items == null) throw new ArgumentNullException("items");
			if (index < 0) throw new ArgumentException("index < 0");

			return items.Skip(index).FirstOrDefault();
		}

		/// <summary>
		/// Lazily yields items with item placed before position index, or appended when index is at
		/// or past the end: [a,b,c] with x at 1 gives a,x,b,c, and at 3 or 7 gives a,b,c,x. A
		/// negative index yields the items without item.
		/// </summary>
		internal static IEnumerable<T> InsertOrAppend<T>(this IEnumerable<T> items, T item, int index)
		{
			int currentIndex = 0;
			var enm = items.GetEnumerator();
			while (enm.MoveNext())
			{
				if (currentIndex == index)
				{
					yield return item;
				}

				yield return enm.Current;

				currentIndex++;
			}

			// currentIndex now equals the item count, so this holds only when index was never
			// reached, and item is appended.
			if (currentIndex <= index)
			{
				yield return item;
			}
		}

		/// <summary>
		/// Brackets action with BeginUpdate/EndUpdate so the tree repaints once, then returns the
		/// tree so calls such as Refresh can be chained.
		/// </summary>
		internal static TreeView UpdateContent(this TreeView treeView, Action action)
		{
			treeView.BeginUpdate();
			action();
			treeView.EndUpdate();

			return treeView;
		}
	}

	internal partial class GenericExplorer :
		UserControl,
		IObservableColorableControl,
		IColorableControl,
		IIconicControl
	{
		#region Animation
		/// <summary>
		/// A non-null _waitImage marks the animation as running; the image and the timer are
		/// created and released together.
		/// </summary>
		private Image _waitImage;
		private Timer _animationTimer;
		private const int AnimationInterval = 10;

		/// <summary>
		/// Called on every paint, so the null check limits setup to the first call after a
		/// deactivation; the timer ticks every 10 ms.
		/// </summary>
		private void ActivateAnimation()
		{
			if (_waitImage != null)
			{
				return;
			}
			_waitImage = CommonResources.wait;
			_animationTimer = new Timer();
			ImageAnimator.Animate(_waitImage, OnFrameChangedHandler);
			_animationTimer.Interval = AnimationInterval;
			_animationTimer.Tick += OnAnimationTimerTick;
			_animationTimer.Start();
		}

		/// <summary>
		/// Undoes ActivateAnimation. It is also called from Dispose, so it returns quietly when the
		/// animation was never started.
		/// </summary>
		private void DeactivateAnimation()
		{
			if (_waitImage == null)
			{
				return;
			}

			ImageAnimator.StopAnimate(_waitImage, OnFrameChangedHandler);
			_waitImage.Dispose();
			_waitImage = null;

			_animationTimer.Tick -= OnAnimationTimerTick;
			_animationTimer.Dispose();
			_animationTimer = null;
		}

		protected Image WaitImage
		{
			get { return _waitImage; }
		}

		private void OnFrameChangedHandler(object sender, EventArgs eventArgs)
		{

		}

		/// <summary>
		/// The slot sits 3 px right of the label and is sized to the wait image: node bounds with
		/// Right 120 and Top 40 and a 16x16 image give (123, 40, 16, 16). For a non-null node,
		/// _waitImage must be set.
		/// </summary>
		protected Rectangle CalculateImageArea(TreeNode node)
		{
			if (node != null)
			{
				return new Rectangle(
					node.Bounds.Right + 3,
					node.Bounds.Top,
					_waitImage.Width,
					_waitImage.Height);
			}
			return Rectangle.Empty;
		}

		protected static bool AnimationNeeded(TreeNode node)
		{
			var item = node.Tag as IExplorerItem;
			return item != null && item.ShowBusyIndicator;
		}


		/// <summary>
		/// Advances the animated frame, then invalidates only the busy nodes' image slots, so
		/// OnDrawTreeViewNode repaints just those areas with the new frame.
		/// </summary>
		private void OnAnimationTimerTick(object sender, EventArgs e)
		{
			if (_model == null || treeView.Nodes.Count == 0 || _waitImage == null)
			{
				return;
			}

			ImageAnimator.UpdateFrames(_waitImage);

			VisitNodes(treeView.Nodes,
				node =>
				{
					if (AnimationNeeded(node))
					{
						treeView.Invalidate(CalculateImageArea(node));
					}
				});
		}

		/// <summary>
		/// Pre-order depth-first walk over every node, including the children of collapsed nodes.
		/// </summary>
		private static void VisitNodes(TreeNodeCollection nodes, Action<TreeNode> action)
		{
			foreach (TreeNode node in nodes)
			{
				action(node);
				VisitNodes(node.Nodes, action);
			}
		}

		#endregion

		private IndexedImageList _images = new IndexedImageList();
		IReportExplorerModel _model;
		/// <summary>
		/// Set while code changes the tree's selection, so SelectionChanged does not write that
		/// change back into the model.
		/// </summary>
		bool _ignoreSelectionChanged;
		/// <summary>
		/// True only between BeforeCollapse and AfterCollapse; SelectionChanged reads it.
		/// </summary>
		bool _isCollapsing;

		public GenericExplorer()
		{
			InitializeComponent();
			// On disposal, the model is unbound so its events stop reaching this control, and the
			// icon lists are released.
			Disposed += (s, e) =>
			{
				if (_model != null)
					UnbindFromModel();

				if (_images != null)
				{
					_images.Dispose();
					_images = null;
				}

				ColorsChanged -= () => InvertImages();
				treeView.AfterSelect -= SelectionChanged;
				treeView.NodeMouseClick -= OnTreeViewMouseClick;
				treeView.DrawNode -= OnDrawTreeViewNode;
				treeView.MouseDown -= OnTreeViewMouseDown;
				treeView.BeforeSelect -= BeforeSelect;
			};
			// The tree shows the display list of _images, which InvertImages overwrites with
			// recolored icons.
			treeView.ImageList = _images.Images;
			ColorsChanged += () => InvertImages();
			treeView.BeforeCollapse += BeforeCollapse;
			treeView.AfterCollapse += AfterCollapse;
			treeView.AfterSelect += SelectionChanged;
			treeView.NodeMouseClick += OnTreeViewMouseClick;
			treeView.MouseDown += OnTreeViewMouseDown;
			treeView.BeforeSelect += BeforeSelect;
		}

		/// <summary>
		/// The animation starts lazily on the first paint, once the control is on screen.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			ActivateAnimation();
			base.OnPaint(e);
		}

		/// <summary>
		/// Mouse-driven selection is cancelled here and done in OnTreeViewMouseDown instead.
		/// Keyboard selection passes through.
		/// </summary>
		private void BeforeSelect(object sender, TreeViewCancelEventArgs ea)
		{
			ea.Cancel = ea.Action == TreeViewAction.ByMouse;
		}

		private void AfterCollapse(object sender, TreeViewEventArgs treeViewEventArgs)
		{
			_isCollapsing = false;
		}

		private void BeforeCollapse(object sender, TreeViewCancelEventArgs treeViewCancelEventArgs)
		{
			_isCollapsing = true;
		}

		/// <summary>
		/// Only one model can be bound at a time. Binding builds no nodes; the tree fills when the
		/// model raises Reset.
		/// </summary>
		public void BindToModel(IReportExplorerModel model)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}

			if (_model != null)
			{
				throw new InvalidOperationException("Previous model not unbinded! Unbind it with .UnbindFromModel() method first");
			}

			_model = model;
			model.Reset += ModelReset;
			model.SelectionChanged += ModelSelectionChanged;
			model.ItemChildrenChanged += ModelItemChildrenChanged;
			model.ItemImageChanged += ModelItemImageChanged;
			model.ItemLabelChanged += ModelItemLabelChanged;
		}

		public TreeNode FOR_TESTS_ONLY_FindExplorerItemNode(IExplorerItem item)
		{
			return FindExplorerItemNode(item);
		}

		#region tree updating

		/// <summary>
		/// Breadth-first search of all nodes, comparing each Tag with the item by reference;
		/// returns null when the item has no node.
		/// </summary>
		private TreeNode FindExplorerItemNode(IExplorerItem tag)
		{
			Predicate<TreeNode> pred = node => node.Tag == tag;
			Func<TreeNode, IEnumerable<TreeNode>> iterator = node => node.Nodes.Cast<TreeNode>();

			return FunctionalExtensions.BreadthFindFirst(treeView.Nodes
				.Cast<TreeNode>(), iterator, pred);
		}

		private void ModelItemLabelChanged(IExplorerItem item)
		{
			if (!CanUpdate)
				return;
			var explorerItem = FindExplorerItemNode(item);
			if (explorerItem != null)
			{

				ThreadSafeUpdateUI(() =>
				{
					explorerItem.Text = item.Label;
				});

			}
		}

		private void ModelItemImageChanged(IExplorerItem item)
		{
			if (!CanUpdate)
				return;
			TreeNode node = FindExplorerItemNode(item);
			if (node != null)
			{
				ThreadSafeUpdateUI(() =>
				{
					// An item without an image gets index -1, which shows no icon; the same Image
					// instance always maps to the same index.
					var index = item.Image == null ? -1 : _images.FindOrAddImage(item.Image);
					node.SelectedImageIndex = node.ImageIndex = index;
				});
			}
		}

		private void ModelItemChildrenChanged(IExplorerItem item)
		{
			if (!CanUpdate)
				return;
			var node = FindExplorerItemNode(item);
			if (node == null)
			{
				return;
			}

			ThreadSafeUpdateUI(() =>
			{
				UpdateNode(node, item);
			});
		}

		/// <summary>
		/// Model events may arrive on another thread. BeginInvoke queues the update without
		/// waiting, so it runs after this method returns.
		/// </summary>
		private void ThreadSafeUpdateUI(Action updateAction)
		{
			if (!CanUpdate)
				return;
			if (InvokeRequired)
			{
				treeView.BeginInvoke(updateAction);
			}
			else
			{
				updateAction();
			}
		}

		/// <summary>
		/// Does nothing when no model is bound. Otherwise it detaches all five model handlers and
		/// empties the tree.
		/// </summary>
		public void UnbindFromModel()
		{
			if (_model == null)
			{
				return;
			}

			_model.Reset -= ModelReset;
			_model.SelectionChanged -= ModelSelectionChanged;
			_model.ItemChildrenChanged -= ModelItemChildrenChanged;
			_model.ItemImageChanged -= ModelItemImageChanged;
			_model.ItemLabelChanged -= ModelItemLabelChanged;

			_model = null;
			ClearAllNodes();
		}

		/// <summary>
		/// Adds each root and its whole subtree inside one BeginUpdate/EndUpdate pair; subclasses
		/// can override how the roots become nodes.
		/// </summary>
		protected virtual void ResetNodes(IReportExplorerModel model)
		{
			treeView.UpdateContent(() =>
				model.Roots.ForEach(item => AddNode(treeView.Nodes, item)));
		}

		/// <summary>
		/// When the control is visible, Refresh and DoEvents repaint the emptied tree at once
		/// instead of waiting for the message loop.
		/// </summary>
		private void ClearAllNodes()
		{
			if (!CanUpdate || treeView.Nodes.Count == 0)
				return;
			treeView.UpdateContent(() => treeView.Nodes.Clear());
			if (Visible)
			{
				treeView.Refresh();
				Application.DoEvents();
			}
		}

		#endregion

		#region nodes methods

        private TreeNode WrapItem(IExplorerItem item)
		{
			var node = new TreeNode { Text = item.Label, Tag = item };
            if (item.Image != null)
                node.SelectedImageIndex = node.ImageIndex = _images.FindOrAddImage(item.Image);
			return node;
		}

		/// <summary>
		/// Builds the subtree depth-first, then expands the node and selects it when it matches the
		/// model's selection; a model must be bound.
		/// </summary>
		private void AddNode(TreeNodeCollection parentNodes, IExplorerItem item)
		{
			var node = WrapItem(item);
			parentNodes.Add(node);

			item.Children.ForEach(i => AddNode(node.Nodes, i));

			if (item.AutoExpand)
				node.Expand();

			if (item == _model.SelectedItem)
				treeView.SelectedNode = node;
		}

		/// <summary>
		/// Refreshes the node's icon and label, drops children whose items left item.Children,
		/// reorders or inserts the rest to match the model, then recolors the node's subtree.
		/// </summary>
		private void UpdateNode(TreeNode node, IExplorerItem item)
		{
			treeView.UpdateContent(() =>
			{
				node.SelectedImageIndex = node.ImageIndex = item.Image == null ? -1 : _images.FindOrAddImage(item.Image);
				node.Text = item.Label;
			
				// Removing or inserting a selected node can raise AfterSelect; the flag keeps
				// those events from changing the model's selection.
				_ignoreSelectionChanged = true; // block SelectionChanged handler
				
				// remove outdated nodes
				var nodesToRemove = new List<TreeNode>();
				var existingItems = new List<IExplorerItem>();
				foreach (TreeNode childNode in node.Nodes)
				{
					var childItem = (IExplorerItem)childNode.Tag;
					if (!item.Children.Contains(childItem))
						nodesToRemove.Add(childNode);
					else
						existingItems.Add(childItem);
				}

				// Removal happens after the loop because the collection cannot change while it is
				// being enumerated.
				nodesToRemove.ForEach(n => node.Nodes.Remove(n));

				AddNodesPreservingOrder(item.Children, node.Nodes);

			_ignoreSelectionChanged = false; // unblock SelectionChanged handler
				InvertImages(node);					 
			});
		}

		/// <summary>
		/// Walks the items in model order and keeps a node already at position i. Otherwise it
		/// removes any node for that item elsewhere and builds a fresh subtree at i. For nodes
		/// [A,B,C] and items [A,C,B], A is kept, C's node is removed and rebuilt at 1 giving
		/// [A,C,B], and B then matches.
		/// </summary>
		private void AddNodesPreservingOrder(IEnumerable<IExplorerItem> items, TreeNodeCollection nodes)
		{
			var clonedItems = items.ToArray();
			for (var i = 0; i < clonedItems.Length; ++i)
			{
				var currentModelItem = clonedItems[i];
				if (i < nodes.Count && currentModelItem == nodes[i].Tag)
					continue;

				var foundNode = nodes.Cast<TreeNode>().FirstOrDefault(
					node => node.Tag == currentModelItem);
				if (foundNode != null)
					nodes.Remove(foundNode);

				var newNode = WrapItem(currentModelItem);

				nodes.Insert(i, newNode);
				clonedItems[i].Children.ForEach(item => AddNode(newNode.Nodes, item));
				if (clonedItems[i].AutoExpand)
				{
					newNode.EnsureVisible();
					newNode.Expand();
				}
				if (_model.SelectedItem == currentModelItem)
					treeView.SelectedNode = newNode;
			}
		}

		/// <summary>
		/// Throws when no model is bound. The inner check covers a queued update that runs after
		/// UnbindFromModel.
		/// </summary>
		private void ModelSelectionChanged(object sender, EventArgs e)
		{
			if (_model == null)
			{
				throw new InvalidOperationException("SelectionChanged event while no model binded.");
			}
			ThreadSafeUpdateUI(() =>
			{
				if (_model == null)
					return;
				var modelSelectedItem = _model.SelectedItem;

				if (modelSelectedItem == null)
				{
					treeView.SelectedNode = null;
					return;
				}

				if (treeView.SelectedNode != null && treeView.SelectedNode.Tag == modelSelectedItem)
				{
					return;
				}

				Predicate<TreeNode> pred = node => node.Tag == modelSelectedItem;
				Func<TreeNode, IEnumerable<TreeNode>> iterator = node => node.Nodes.Cast<TreeNode>();
				var newSelectedNode = FunctionalExtensions.BreadthFindFirst(treeView.Nodes
					.Cast<TreeNode>(), iterator, pred);
				// The flag stops the AfterSelect raised here from sending the same item back to
				// the model.
				_ignoreSelectionChanged = true;
				treeView.SelectedNode = newSelectedNode;
				if (newSelectedNode != null)
				{
					newSelectedNode.EnsureVisible();
					InvertImages(newSelectedNode);
				}
				_ignoreSelectionChanged = false;
			});
		}

		/// <summary>
		/// Full rebuild: clear the tree, rebuild it from the model's roots, then recolor every
		/// icon.
		/// </summary>
		private void ModelReset(object sender, EventArgs e)
		{
			if (!CanUpdate)
				return;
			ClearAllNodes();
			ResetNodes(_model);
            treeView.UpdateContent(() => InvertImages());
		}

		#endregion

		/// <summary>
		/// False while a designer selection service of a DdrExplorerModel suppresses updates, or
		/// while the control has no handle or is disposed.
		/// </summary>
		private bool CanUpdate
		{
			get
			{
				var model = _model as DdrExplorerModel;
				if (model != null && model.DesignerHost != null)
				{
					var selectionService =
						model.DesignerHost.GetService(typeof(System.ComponentModel.Design.ISelectionService)) as
							Design.DesignerHost.SelectionService;
					if (selectionService != null && selectionService._suppressUpdate)
						return false;
				}
				return IsHandleCreated && !IsDisposed;
			}
		}

		private void OnTreeViewNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (_model == null || e.Button != MouseButtons.Left)
			{
				return;
			}
			IExplorerItem item = (IExplorerItem)e.Node.Tag;
			_model.ProcessDoubleClick(item);
		}

		/// <summary>
		/// Only items marked Draggable start a copy drag, carrying the value the model supplies for
		/// that item.
		/// </summary>
		private void OnTreeViewItemDrag(object sender, ItemDragEventArgs e)
		{
			TreeNode node = e.Item as TreeNode;

			if (node == null || node.Tag == null || _model == null)
				return;

			IExplorerItem item = (IExplorerItem)node.Tag;
			if (item.Draggable)
		treeView.DoDragDrop(_model.GetItemDragnDropValue(item), DragDropEffects.Copy);
		}

		private void OnTreeViewKeyDown(object sender, KeyEventArgs e)
		{
			if (_model == null)
			{
				return;
			}
			_model.ProcessKeyDown(e.KeyCode);
		}

		/// <summary>
		/// Unselected nodes use default drawing. A selected node is painted by hand with a
		/// highlight just 2 px wider than its measured text. Busy nodes also get the current
		/// wait-image frame beside the label.
		/// </summary>
		protected virtual void OnDrawTreeViewNode(object sender, DrawTreeNodeEventArgs e)
		{
			var node = e.Node;
			if (!node.IsSelected)
			{
				e.DrawDefault = true;
			}
			else
			{
				var font = e.Node.NodeFont ?? ((TreeView)sender).Font;
				var txtSize = e.Graphics.MeasureString(e.Node.Text, font);
				var rect = new Rectangle(node.Bounds.Location, new Size((int)txtSize.Width + 2, node.Bounds.Height));

				using (var backBrush = new SolidBrush(Color.FromKnownColor(KnownColor.Highlight)))
					e.Graphics.FillRectangle(backBrush, rect);

				using (var drawBrush = new SolidBrush(Color.FromKnownColor(KnownColor.HighlightText)))
					e.Graphics.DrawString(e.Node.Text, font, drawBrush, rect);
			}

			if (AnimationNeeded(node) && _waitImage != null)
			{
				e.Graphics.DrawImage(_waitImage, CalculateImageArea(node));
			}
		}

		/// <summary>
		/// Selects the node under the cursor on any mouse button. Setting SelectedNode from code
		/// reports TreeViewAction.Unknown, which SelectionChanged ignores, so that handler is
		/// called directly with ByMouse.
		/// </summary>
		private void OnTreeViewMouseDown(object sender, MouseEventArgs e)
		{
			var node = treeView.GetNodeAt(e.X, e.Y);
			if (node != null && !node.IsSelected)
			{
				treeView.SelectedNode = node;
				SelectionChanged(null, new TreeViewEventArgs(node, TreeViewAction.ByMouse));
			}
		}

		private void OnTreeViewMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Node == null || _model == null)
			{
				return;
			}
			IExplorerItem item = (IExplorerItem)e.Node.Tag;
			
			if (e.Button == MouseButtons.Right)
			{
				_model.ProcessContextMenu(item, this.PointToScreen(e.Location));
			}
		}

		/// <summary>
		/// Unknown actions come from code setting SelectedNode, so only user-driven selection
		/// updates the model.
		/// </summary>
		private void SelectionChanged(object sender, TreeViewEventArgs e)
		{
			if (e.Action == TreeViewAction.Unknown)
				return;
			if (e.Node == null || _model == null || _ignoreSelectionChanged)
			{
				return;
			}

			var item = (IExplorerItem)e.Node.Tag;
			_model.SelectedItem = item;
			var selectedNode = treeView.SelectedNode;
			if (selectedNode != null)
			{
				// When the selected item is a page and a collapse is in progress, the selected
				// node is collapsed before EnsureVisible runs.
				if (item.Tag is GrapeCity.QuaveRen.PageReportModel.Page)
				{
					if (_isCollapsing)
						selectedNode.Collapse();
				}
				selectedNode.EnsureVisible();
			}
			treeView.Focus();
		}

		public TreeNode FOR_TESTS_ONLY_SelectedTreeNode
		{
			get { return treeView.SelectedNode; }
		}

		public ImageList FOR_TESTS_ONLY_ImageList
		{
			get { return _images.Images; }
		}

		#region IObservableColorableControl

		/// <summary>
		/// Only the tree itself exposes themed elements; the control reports no colorable children.
		/// </summary>
		public IEnumerable<ColorableElement> GetElements()
		{
			return treeView.GetComponentElements();
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Enumerable.Empty<IColorableControl>();
		}

		public Action<IColorableControl> ReApplyColors { get; set; }
		public Action ColorsChanged { get; set; }
		
		#endregion

		#region IIconicControl implementation

		public Func<Bitmap, System.Drawing.Color, Bitmap> InvertIcon { get; set; }

		/// <summary>
		/// Recolors icons by copying each original from SourceImages, passing it to InvertIcon with
		/// the tree's back color, and storing the result at the same index or key in the display
		/// list. Because it always starts from the original, repeated calls do not compound. With a
		/// node, only that subtree is done; without one, every node is done in one update followed
		/// by a Refresh.
		/// </summary>
		private void InvertImages(TreeNode treeNode = null)
		{
			if (InvertIcon == null)
				return;

			Action<TreeNode> UpdateNodeIconRecursive = null;

			UpdateNodeIconRecursive = (node) =>
			{
				if (node.ImageIndex != -1)
					_images[node.ImageIndex] = (Image)InvertIcon(new Bitmap(_images.SourceImages.Images[node.ImageIndex]),
						treeView.BackColor);
				else if (node.ImageKey != string.Empty) // it can't be null
					_images[node.ImageKey] =
						(Image)InvertIcon(new Bitmap(_images.SourceImages.Images[node.ImageKey]),
							treeView.BackColor);

				node.Nodes.Cast<TreeNode>().ForEach(UpdateNodeIconRecursive);
			};

			if (treeNode != null)
			{
				UpdateNodeIconRecursive(treeNode);
				return;
			}

			treeView.UpdateContent(() => treeView.Nodes.Cast<TreeNode>().ForEach(UpdateNodeIconRecursive)).Refresh();
		}
		#endregion
	}
}
