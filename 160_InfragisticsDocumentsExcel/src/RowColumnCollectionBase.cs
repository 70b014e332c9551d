using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// The rows or columns of a worksheet. An item is created the first time it is asked for by
	/// index and is kept in a <see cref="LoadOnDemandTree{T}"/>; enumerating goes over the created
	/// items only, in index order.
	/// </summary>
	public abstract class RowColumnCollectionBase<T> : IEnumerable<T> where T : RowColumnBase
	{
		private readonly Worksheet _worksheet;
		private LoadOnDemandTree<T> _tree;
		private byte _changeVersion;

		internal RowColumnCollectionBase(Worksheet worksheet, int maxCount)
		{
			_worksheet = worksheet;
			_tree = this.CreateLoadOnDemandTree();
		}

		/// <summary>The worksheet the items belong to.</summary>
		public Worksheet Worksheet { get { return _worksheet; } }

		/// <summary>The number of items created so far.</summary>
		public int Count { get { return this.Tree.Count; } }

		/// <summary>One past the highest index allowed by the workbook's format.</summary>
		protected internal abstract int MaxCount { get; }

		/// <summary>Changes each time items are inserted or removed.</summary>
		internal byte ChangeVersion { get { return _changeVersion; } }

		internal LoadOnDemandTree<T> Tree { get { return _tree; } }

		/// <summary>The created items by index.</summary>
		internal LoadOnDemandTree<T> ItemsInternal { get { return this.Tree; } }

		internal virtual LoadOnDemandTree<T> CreateLoadOnDemandTree()
		{
			return new LoadOnDemandTree<T>(this);
		}

		internal abstract T CreateValue(int index);

		internal abstract int GetItemIndex(T item);

		internal abstract void InitializeItemIndex(T item, int index, bool applyingChangesToTree);

		internal abstract bool IsItemStillValid(T item);

		internal abstract void ThrowIndexOutOfRangeException(int index);

		internal virtual void VerifyFormatLimits(FormatLimitErrors limitErrors, WorkbookFormat testFormat)
		{
		}

		internal virtual void OnCurrentFormatChanged()
		{
		}

		/// <summary>Returns the item at the index, creating it when it does not exist yet.</summary>
		internal T InternalIndexer(int index)
		{
			if (index < 0)
				throw new ArgumentOutOfRangeException("index");

			if (index >= this.MaxCount)
				this.ThrowIndexOutOfRangeException(index);

			return this.GetItem(index, true);
		}

		/// <summary>Returns the item at the index; null if it does not exist and create is false.</summary>
		internal T GetItem(int index, bool create)
		{
			T item;
			if (this.Tree.TryGetValue(index, out item))
				return item;

			if (create == false)
				return null;

			item = this.CreateValue(index);
			this.Tree.SetItem(index, item);
			return item;
		}

		/// <summary>Puts an item (back) at the index and returns the one it replaces.</summary>
		internal T SetItemAtIndex(T item, int index)
		{
			return this.Tree.SetItem(index, item);
		}

		/// <summary>The created items from the first index to the last.</summary>
		internal virtual IEnumerable<T> GetItemsInRange(int startIndex, int endIndex, bool enumerateForwards = true)
		{
			return this.GetTreeItemsInRange(startIndex, endIndex, enumerateForwards);
		}

		/// <summary>Every item from the first index to that of the last created one, created where missing.</summary>
		internal IEnumerable<T> GetAllItemsEnumerator()
		{
			T last = this.GetTreeItemsInRange(0, this.MaxCount - 1, false).FirstOrDefault();
			int lastIndex = last == null ? -1 : this.GetItemIndex(last);
			for (int i = 0; i <= lastIndex; i++)
				yield return this.GetItem(i, true);
		}

		/// <summary>The items held in the tree from the first index to the last.</summary>
		internal IEnumerable<T> GetTreeItemsInRange(int startIndex, int endIndex, bool enumerateForwards)
		{
			return this.Tree.GetItemsInRange(startIndex, endIndex, enumerateForwards);
		}

		/// <summary>Moves the items from the index on by count; the last count items fall off.</summary>
		internal void InsertItems(int index, int count)
		{
			_changeVersion++;
			this.Tree.InsertItems(index, count);
		}

		/// <summary>Removes count items at the index; the items after them move up.</summary>
		internal void RemoveItems(int index, int count)
		{
			_changeVersion++;
			this.Tree.RemoveItems(index, count);
		}

		internal void ApplyChangeHistoryToTree()
		{
			this.Tree.ApplyChangeHistoryToTree();
		}

		/// <summary>
		/// Brings the items' indexes up to date after a shift of rows or columns. The tree moves
		/// its items when the shift happens and keeps no history of it, so this only makes sure the
		/// tree has applied everything.
		/// </summary>
		internal void ApplyChangeHistoryIfNecessary(CellShiftOperation shiftOperation)
		{
			this.ApplyChangeHistoryToTree();
		}

		/// <summary>Throws the error a failed insert or removal of cells stands for.</summary>
		internal void ProcessCellShiftResult(CellShiftResult result)
		{
			switch (result)
			{
				case CellShiftResult.Success:
					return;

				case CellShiftResult.ErrorLossOfData:
					throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_ShiftLossOfData"));

				case CellShiftResult.ErrorLossOfObject:
					throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_ShiftLossOfObject"));

				case CellShiftResult.ErrorSplitBlockingValue:
					throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_ShiftSplitBlockingValue"));

				case CellShiftResult.ErrorSplitFilterArea:
					throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_ShiftSplitFilterArea"));

				case CellShiftResult.ErrorSplitMergedRegion:
					throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_ShiftSplitMergedRegion"));

				case CellShiftResult.ErrorSplitTable:
					throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_ShiftSplitTable"));
			}
		}

		internal virtual IEnumerator<T> GetEnumeratorHelper()
		{
			return this.GetTreeItemsInRange(0, this.MaxCount - 1, true).GetEnumerator();
		}

		/// <summary>The created items in index order.</summary>
		public IEnumerator<T> GetEnumerator()
		{
			return this.GetEnumeratorHelper();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumeratorHelper();
		}
	}
}
