using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// Sparse storage of the rows or columns of a worksheet by index. Items are created only when
	/// asked for and are kept in nodes of 32 consecutive indexes, so positions can be measured
	/// node by node: a node that holds no item is 32 unallocated items.
	/// </summary>
	/// <remarks>
	/// Inserts and removals are applied to the nodes at once, so the tree never holds pending
	/// change history: <see cref="ChangeAdjustments"/> is null and item indexes are tree indexes.
	/// </remarks>
	internal class LoadOnDemandTree<T> : IBinaryTreeNodeOwner<T> where T : RowColumnBase
	{
		internal const int NodeSize = 32;

		private readonly RowColumnCollectionBase<T> _owner;
		private readonly SortedDictionary<int, BinaryTreeNode> _nodes = new SortedDictionary<int, BinaryTreeNode>();
		private int _count;

		internal LoadOnDemandTree(RowColumnCollectionBase<T> owner)
		{
			_owner = owner;
		}

		internal RowColumnCollectionBase<T> Owner { get { return _owner; } }

		/// <summary>One past the highest index an item may have.</summary>
		protected int MaxItems { get { return _owner.MaxCount; } }

		/// <summary>The changes not yet applied to the nodes; always null, see the remarks.</summary>
		protected List<ChangeAdjustmentPoint> ChangeAdjustments { get { return null; } }

		internal int Count { get { return _count; } }

		internal bool TryGetValue(int index, out T item)
		{
			item = null;
			BinaryTreeNode node;
			if (_nodes.TryGetValue(index - index % NodeSize, out node) == false)
				return false;

			item = node.Values[index % NodeSize];
			return item != null;
		}

		/// <summary>Puts the item at the index and returns the item it replaces, if any.</summary>
		internal T SetItem(int index, T item)
		{
			int start = index - index % NodeSize;
			BinaryTreeNode node;
			if (_nodes.TryGetValue(start, out node) == false)
			{
				if (item == null)
					return null;

				node = this.CreateNode(start, this);
				_nodes.Add(start, node);
			}

			T old = node.Values[index % NodeSize];
			node.Values[index % NodeSize] = item;
			node.ResetExtentCache();

			if (old != null)
				_count--;
			if (item != null)
				_count++;

			if (node.IsEmpty)
				_nodes.Remove(start);

			return old;
		}

		/// <summary>The items from the first index to the last, in either direction.</summary>
		internal IEnumerable<T> GetItemsInRange(int startIndex, int endIndex, bool enumerateForwards)
		{
			List<BinaryTreeNode> nodes = new List<BinaryTreeNode>();
			foreach (KeyValuePair<int, BinaryTreeNode> pair in _nodes)
			{
				if (pair.Key + NodeSize <= startIndex)
					continue;
				if (pair.Key > endIndex)
					break;
				nodes.Add(pair.Value);
			}

			if (enumerateForwards == false)
				nodes.Reverse();

			foreach (BinaryTreeNode node in nodes)
			{
				for (int i = 0; i < NodeSize; i++)
				{
					int relative = enumerateForwards ? i : NodeSize - 1 - i;
					int index = node.FirstItemIndex + relative;
					if (index < startIndex || index > endIndex)
						continue;

					T item = node.Values[relative];
					if (item != null)
						yield return item;
				}
			}
		}

		/// <summary>
		/// Moves the items from the index on by count places; items moved past the last index
		/// fall off and are returned.
		/// </summary>
		internal List<T> InsertItems(int index, int count)
		{
			return this.Shift(index, count);
		}

		/// <summary>Removes count items from the index on; the items after them move up.</summary>
		internal List<T> RemoveItems(int index, int count)
		{
			List<T> removed = new List<T>(this.GetItemsInRange(index, index + count - 1, true));
			foreach (T item in removed)
				this.SetItem(_owner.GetItemIndex(item), null);

			this.Shift(index + count, -count);
			return removed;
		}

		private List<T> Shift(int fromIndex, int amount)
		{
			List<T> moved = new List<T>(this.GetItemsInRange(fromIndex, int.MaxValue, true));
			List<T> dropped = new List<T>();
			List<int> indexes = new List<int>(moved.Count);
			foreach (T item in moved)
			{
				int index = _owner.GetItemIndex(item);
				indexes.Add(index);
				this.SetItem(index, null);
			}

			for (int i = 0; i < moved.Count; i++)
			{
				int newIndex = indexes[i] + amount;
				if (newIndex < 0 || newIndex >= this.MaxItems)
				{
					dropped.Add(moved[i]);
					continue;
				}

				_owner.InitializeItemIndex(moved[i], newIndex, true);
				this.SetItem(newIndex, moved[i]);
			}

			return dropped;
		}

		/// <summary>The nodes that hold items, in index order.</summary>
		protected IEnumerable<BinaryTreeNode> GetNodesEnumerator()
		{
			return new List<BinaryTreeNode>(_nodes.Values);
		}

		/// <summary>The tree index of an item index; the same, as no change is pending.</summary>
		protected int ConvertItemIndexToTreeIndex(int itemIndex)
		{
			return itemIndex;
		}

		/// <summary>Applies the pending changes to the nodes; none are ever pending.</summary>
		internal void ApplyChangeHistoryToTree()
		{
		}

		/// <summary>Drops the cached extents of every node, after heights or visibility changed.</summary>
		internal void ResetExtentCache(bool onlyVisibilityChanged)
		{
			foreach (BinaryTreeNode node in _nodes.Values)
				node.ResetExtentCache();
		}

		/// <summary>Drops the cached extent of the node that holds the index.</summary>
		internal void ResetExtentCache(int index, bool onlyVisibilityChanged)
		{
			BinaryTreeNode node;
			if (_nodes.TryGetValue(index - index % NodeSize, out node))
				node.ResetExtentCache();
		}

		internal virtual BinaryTreeNode CreateNode(int nodeStartIndex, IBinaryTreeNodeOwner<T> owner)
		{
			return new BinaryTreeNode(nodeStartIndex, owner, this);
		}

		protected virtual ChangeAdjustmentPoint CreateAdjustmentPoint(ChangeHistoryItem historyItem, int offset, int count)
		{
			return new ChangeAdjustmentPoint(this, historyItem, offset, count);
		}

		protected virtual ChangeHistoryItem CreateHistoryItemAdd(int index, int count)
		{
			return new ChangeHistoryItemAdd(index, count);
		}

		protected virtual ChangeHistoryItem CreateHistoryItemRemove(int index, int count)
		{
			return new ChangeHistoryItemRemove(index, count);
		}

		#region BinaryTreeNode

		/// <summary>32 consecutive indexes of the tree and the items created at them.</summary>
		internal class BinaryTreeNode : IBinaryTreeNodeOwner<T>
		{
			private readonly int _firstItemIndex;
			private readonly T[] _values = new T[NodeSize];
			private readonly LoadOnDemandTree<T> _tree;
			private int _cachedExtent = -1;
			private int _cachedExtentTreatAllAsVisible = -1;
			private int _cachedDefaultExtent;
			private int _cachedUnallocatedExtent;

			internal BinaryTreeNode(int firstItemIndex, IBinaryTreeNodeOwner<T> parent, LoadOnDemandTree<T> tree)
			{
				_firstItemIndex = firstItemIndex;
				_tree = tree;
			}

			internal int FirstItemIndex { get { return _firstItemIndex; } }

			internal T[] Values { get { return _values; } }

			internal bool IsEmpty
			{
				get
				{
					foreach (T item in _values)
					{
						if (item != null)
							return false;
					}
					return true;
				}
			}

			/// <summary>The extent of the item; negative where the item has none of its own.</summary>
			internal virtual int GetItemExtent(T item, int relativeIndex)
			{
				return -1;
			}

			internal void ResetExtentCache()
			{
				_cachedExtent = -1;
				_cachedExtentTreatAllAsVisible = -1;
			}

			/// <summary>The extent of all 32 indexes of the node.</summary>
			internal int GetTotalExtent(int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
			{
				if (_cachedDefaultExtent != defaultItemExtent || _cachedUnallocatedExtent != unallocatedItemExtent)
				{
					this.ResetExtentCache();
					_cachedDefaultExtent = defaultItemExtent;
					_cachedUnallocatedExtent = unallocatedItemExtent;
				}

				int extent = treatAllAsVisible ? _cachedExtentTreatAllAsVisible : _cachedExtent;
				if (extent < 0)
				{
					extent = this.CalculateCumulativeHeight(NodeSize, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
					if (treatAllAsVisible)
						_cachedExtentTreatAllAsVisible = extent;
					else
						_cachedExtent = extent;
				}

				return extent;
			}

			/// <summary>The extent of the first numberOfItems indexes of the node.</summary>
			internal int CalculateCumulativeHeight(int numberOfItems, int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
			{
				int total = 0;
				for (int i = 0; i < numberOfItems; i++)
				{
					T item = _values[i];
					if (item == null || item.WasRemoved)
					{
						total += unallocatedItemExtent;
						continue;
					}

					if (treatAllAsVisible == false && item.Hidden)
						continue;

					int extent = this.GetItemExtent(item, i);
					total += extent < 0 ? defaultItemExtent : extent;
				}
				return total;
			}
		}

		#endregion // BinaryTreeNode

		#region Change history

		/// <summary>An insert or removal of items that is not yet applied to the nodes.</summary>
		internal abstract class ChangeHistoryItem
		{
			protected readonly int _index;
			protected readonly int _count;

			protected ChangeHistoryItem(int index, int count)
			{
				_index = index;
				_count = count;
			}

			internal int Index { get { return _index; } }

			internal int Count { get { return _count; } }

			internal abstract bool IsAdd { get; }

			internal abstract int GetItemExtent(int index, int defaultItemExtent, int unallocatedItemExtent, bool treatAsVisible);

			internal abstract int GetTotalExtent(int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible);
		}

		/// <summary>Items inserted; those created since are kept by their place in the insert.</summary>
		internal class ChangeHistoryItemAdd : ChangeHistoryItem
		{
			private T[] _insertedItems;

			internal ChangeHistoryItemAdd(int index, int count)
				: base(index, count)
			{
			}

			internal override bool IsAdd { get { return true; } }

			internal bool HasInsertedItems { get { return _insertedItems != null; } }

			internal T[] InsertedItems
			{
				get
				{
					if (_insertedItems == null)
						_insertedItems = new T[_count];
					return _insertedItems;
				}
			}

			internal override int GetItemExtent(int index, int defaultItemExtent, int unallocatedItemExtent, bool treatAsVisible)
			{
				return unallocatedItemExtent;
			}

			internal override int GetTotalExtent(int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
			{
				return unallocatedItemExtent * _count;
			}
		}

		/// <summary>Items removed.</summary>
		internal class ChangeHistoryItemRemove : ChangeHistoryItem
		{
			internal ChangeHistoryItemRemove(int index, int count)
				: base(index, count)
			{
			}

			internal override bool IsAdd { get { return false; } }

			internal override int GetItemExtent(int index, int defaultItemExtent, int unallocatedItemExtent, bool treatAsVisible)
			{
				return unallocatedItemExtent;
			}

			internal override int GetTotalExtent(int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
			{
				return unallocatedItemExtent * _count;
			}
		}

		/// <summary>Where a pending change falls among the items as they are now.</summary>
		internal class ChangeAdjustmentPoint
		{
			protected readonly LoadOnDemandTree<T> _tree;
			private readonly ChangeHistoryItem _historyItem;
			private readonly int _offset;
			private int _count;

			internal ChangeAdjustmentPoint(LoadOnDemandTree<T> tree, ChangeHistoryItem historyItem, int offset, int count)
			{
				_tree = tree;
				_historyItem = historyItem;
				_offset = offset;
				_count = count;
			}

			internal ChangeHistoryItem HistoryItem { get { return _historyItem; } }

			internal int HistortyItemOffset { get { return _offset; } }

			internal bool IsAdd { get { return _historyItem.IsAdd; } }

			internal int OriginalCount { get { return _historyItem.Count; } }

			internal int AdjustedCount
			{
				get { return _count; }
				set
				{
					if (_count == value)
						return;
					_count = value;
					this.OnAdjustedCountChanged();
				}
			}

			internal int AdjustedStartIndex { get { return _historyItem.Index + _offset; } }

			internal int AdjustedEndIndex { get { return this.AdjustedStartIndex + _count - 1; } }

			protected virtual void OnAdjustedCountChanged()
			{
			}
		}

		#endregion // Change history
	}

	/// <summary>The tree of a row or column collection, which measures the worksheet's items.</summary>
	internal abstract class RowColumnLoadOnDemandTree<T> : LoadOnDemandTree<T> where T : RowColumnBase
	{
		protected readonly Worksheet worksheet;

		protected RowColumnLoadOnDemandTree(RowColumnCollectionBase<T> owner)
			: base(owner)
		{
			this.worksheet = owner.Worksheet;
		}
	}

	/// <summary>A node whose items are rows or columns measured by their own extent.</summary>
	internal abstract class RowColumnBinaryTreeNode<T> : LoadOnDemandTree<T>.BinaryTreeNode where T : RowColumnBase
	{
		protected RowColumnBinaryTreeNode(int index, IBinaryTreeNodeOwner<T> parent, LoadOnDemandTree<T> tree)
			: base(index, parent, tree)
		{
		}

		internal abstract override int GetItemExtent(T item, int relativeIndex);
	}
}
