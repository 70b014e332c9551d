using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
	/// <summary>
	/// Common part of the section (ArExplorerModel) and page (DdrExplorerModel) explorer models: the
	/// roots, the selection kept in step with the designer's selection service, the visibility
	/// settings, and the tree updates held back while a designer transaction runs.
	/// </summary>
	internal abstract class ExplorerModelBase : IReportExplorerModel, IDisposable
	{
		protected static readonly IExplorerItem[] NoItems = new IExplorerItem[0];

		private readonly List<KeyValuePair<string, Action>> _updateActions = new List<KeyValuePair<string, Action>>();
		private IEnumerable<IExplorerItem> _roots = NoItems;
		private bool _contentsVisible = true;
		private ReportExplorerNodes _visibleNodes = ReportExplorerNodes.All;

		protected IExplorerItem _selectedItem;
		protected bool _parametersModifiable = true;
		protected bool _ignoreDesignerSelectionChange;

		public event EventHandler SelectionChanged;
		public event EventHandler ContentsVisibleChanged;
		public event Action<IExplorerItem> ItemLabelChanged;
		public event Action<IExplorerItem> ItemImageChanged;
		public event Action<IExplorerItem> ItemChildrenChanged;
		public event EventHandler Reset;

		public IEnumerable<IExplorerItem> Roots
		{
			get => _roots;
			protected set
			{
				_roots = value ?? NoItems;
				foreach (var root in _roots.OfType<ExplorerItemBase>())
					root.Parent = null;
				Reset?.Invoke(this, EventArgs.Empty);
			}
		}

		public abstract IExplorerItem SelectedItem { get; set; }

		public abstract IServiceProvider ServiceProvider { get; protected set; }

		public virtual Designer ReportDesigner { get; set; }

		protected virtual IDesignerHost DesignerHost => ReportDesigner?.DesignerHost;

		protected ISelectionService SelectionService { get; set; }

		public bool ContentsVisible
		{
			get => _contentsVisible;
			set
			{
				if (_contentsVisible == value)
					return;
				_contentsVisible = value;
				OnContentsVisibilityChanged();
			}
		}

		public ReportExplorerNodes VisibleNodes
		{
			get => _visibleNodes;
			set
			{
				if (_visibleNodes == value)
					return;
				_visibleNodes = value;
				OnNodesVisibilityChanged();
			}
		}

		public bool ParametersModifiable
		{
			get => _parametersModifiable;
			set => _parametersModifiable = value;
		}

		public abstract void ProcessDoubleClick(IExplorerItem item);
		public abstract void ProcessMouseClick(IExplorerItem item);
		public abstract void ProcessContextMenu(IExplorerItem item, Point screenMouseCoords);
		public abstract void ProcessKeyDown(Keys key);
		public abstract object GetItemDragnDropValue(IExplorerItem item);
		public abstract void Dispose();

		/// <summary>Makes the view rebuild its tree from the roots.</summary>
		public virtual void Refresh()
		{
			Reset?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void OnContentsVisibilityChanged()
		{
			RaiseContentsVisibleChangedEvent();
		}

		protected virtual void OnNodesVisibilityChanged()
		{
		}

		/// <summary>The selection changed on the designer's side; the view follows it.</summary>
		protected virtual void OnSelectedItemChanged()
		{
			RaiseSelectionChangedEvent();
		}

		protected void RaiseSelectionChangedEvent()
		{
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		protected void RaiseContentsVisibleChangedEvent()
		{
			ContentsVisibleChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Handler of the selection service's SelectionChanged: selects the node tagged with the
		/// designer's primary selection, unless the change came from this model.
		/// </summary>
		protected void ComponentSelectionChanged(object sender, EventArgs e)
		{
			if (SelectionService == null || _ignoreDesignerSelectionChange)
				return;
			var item = FindElementByTag(SelectionService.PrimarySelection);
			if (ReferenceEquals(item, _selectedItem))
				return;
			_selectedItem = item;
			OnSelectedItemChanged();
		}

		protected internal virtual ExplorerItemBase FindElementByTag(object tagValue)
		{
			return tagValue == null ? null : BreadthFirstFind(Roots, tagValue);
		}

		protected ExplorerItemBase CreateExplorerItem(string label, IEnumerable<IExplorerItem> children, object tag, bool draggable, Image image, bool valid = true)
		{
			return new ExplorerItemBase(this, label, children, tag, draggable, image, valid);
		}

		internal static ExplorerItemBase BreadthFirstFind(IEnumerable<IExplorerItem> roots, object tag)
		{
			return BreadthFirstFind(roots, item => Equals(item.Tag, tag));
		}

		internal static ExplorerItemBase BreadthFirstFind(IEnumerable<IExplorerItem> roots, Func<IExplorerItem, bool> match)
		{
			var queue = new Queue<IExplorerItem>(roots ?? NoItems);
			while (queue.Count > 0)
			{
				var item = queue.Dequeue();
				if (match(item))
					return item as ExplorerItemBase;
				foreach (var child in item.Children ?? NoItems)
					queue.Enqueue(child);
			}
			return null;
		}

		#region Updates held back during a designer transaction

		protected bool IsTransactionRunning => DesignerHost != null && DesignerHost.InTransaction;

		/// <summary>
		/// Queues a tree update until the transaction closes; a later update under the same key
		/// replaces the earlier one.
		/// </summary>
		protected void EnqueueUpdateAction(string key, Action action)
		{
			lock (_updateActions)
			{
				_updateActions.RemoveAll(a => a.Key == key);
				_updateActions.Add(new KeyValuePair<string, Action>(key, action));
			}
		}

		// The page designer's explorer passes two flags more; what they change shows in no caller, so its updates
		// queue as the others do.
		protected void EnqueueUpdateAction(string key, Action action, bool flag1, bool flag2) => EnqueueUpdateAction(key, action);

		protected void FlushActions()
		{
			KeyValuePair<string, Action>[] actions;
			lock (_updateActions)
			{
				actions = _updateActions.ToArray();
				_updateActions.Clear();
			}
			foreach (var action in actions)
				action.Value();
		}

		protected void ClearUpdateActionsQueue()
		{
			lock (_updateActions)
				_updateActions.Clear();
		}

		#endregion

		internal void OnItemLabelChanged(IExplorerItem item) => ItemLabelChanged?.Invoke(item);
		internal void OnItemImageChanged(IExplorerItem item) => ItemImageChanged?.Invoke(item);
		internal void OnItemChildrenChanged(IExplorerItem item) => ItemChildrenChanged?.Invoke(item);
	}

	/// <summary>
	/// A node made by ExplorerModelBase.CreateExplorerItem; changing its label, image or children
	/// raises the model's item events, so the view updates that node.
	/// </summary>
	internal class ExplorerItemBase : IExplorerItem
	{
		private readonly ExplorerModelBase _model;
		private string _label;
		private Image _image;
		private IEnumerable<IExplorerItem> _children;

		internal ExplorerItemBase(ExplorerModelBase model, string label, IEnumerable<IExplorerItem> children, object tag, bool draggable, Image image, bool valid)
		{
			_model = model;
			_label = label;
			_image = image;
			Tag = tag;
			Draggable = draggable;
			Valid = valid;
			SetChildren(children);
		}

		public bool Draggable { get; }

		public string Label
		{
			get => _label;
			set
			{
				_label = value;
				_model?.OnItemLabelChanged(this);
			}
		}

		public Image Image
		{
			get => _image;
			set
			{
				_image = value;
				_model?.OnItemImageChanged(this);
			}
		}

		public IEnumerable<IExplorerItem> Children
		{
			get => _children;
			set
			{
				SetChildren(value);
				_model?.OnItemChildrenChanged(this);
			}
		}

		public IExplorerItem Parent { get; internal set; }

		public object Tag { get; set; }

		public bool ShowBusyIndicator { get; set; }

		public bool AutoExpand { get; set; }

		public bool Valid { get; set; }

		private void SetChildren(IEnumerable<IExplorerItem> children)
		{
			_children = children ?? new IExplorerItem[0];
			foreach (var child in _children.OfType<ExplorerItemBase>())
				child.Parent = this;
		}
	}
}
