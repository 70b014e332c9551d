/*
 * Holds an ordered, mutable list of ExpressionInfo objects on top of CollectionBase. It raises
 * ItemAdded and ItemRemoved for every change made through the List wrapper. CollectionBase runs
 * OnValidate before each insert, set or remove, then calls the matching completion hook, which
 * turns the change into events. A set counts as a removal followed by an addition at the same
 * index. Clear snapshots the items first, so removal events can still be raised after the inner
 * list is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
	[Serializable]
	public sealed class ExpressionInfoCollection : CollectionBase, IList<ExpressionInfo>
	{
		public ExpressionInfoCollection()
		{
		}

		/// <summary>
		/// Returns the index where the item landed, which is the count before the call; a null or
		/// non-ExpressionInfo value is rejected by OnValidate with ArgumentException.
		/// </summary>
		public int Add(ExpressionInfo value)
		{
			return (int)List.Add(value);
		}

		public bool Contains(ExpressionInfo item)
		{
			return List.Contains(item);
		}

		public void CopyTo(ExpressionInfo[] array, int arrayIndex)
		{
			List.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// CollectionBase throws ArgumentException when the item is not in the list or fails
		/// OnValidate; any exception here becomes false instead of propagating.
		/// </summary>
		public bool Remove(ExpressionInfo item)
		{
			try
			{
				List.Remove(item);
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public new ExpressionInfo this[int index]
		{
			get
			{
				return (ExpressionInfo)List[index];
			}

			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Runs before every insert, set and remove; null fails the type test too, so List never
		/// accepts null.
		/// </summary>
		protected override void OnValidate(object value)
		{
			if (!(value is ExpressionInfo))
			{
				throw new ArgumentException("value must be of type " + typeof(ExpressionInfo).FullName);
			}
		}

		public void AddRange(ExpressionInfoCollection expressions)
		{
			foreach (ExpressionInfo expression in expressions)
			{
				List.Add(expression);
			}
		}

		public int IndexOf(ExpressionInfo item)
		{
			return List.IndexOf(item);
		}
		public void Insert(int index, ExpressionInfo value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Reads InnerList directly, so it raises no events; OnClear relies on this to snapshot the
		/// items.
		/// </summary>
		public ExpressionInfo[] ToArray()
		{
			return (ExpressionInfo[])InnerList.ToArray(typeof(ExpressionInfo));
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			OnItemAdded(index, (ExpressionInfo)value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			OnItemRemoved(index, (ExpressionInfo)value);
		}

		/// <summary>
		/// Example: replacing item A with B at index 2 raises ItemRemoved(2, A) and then
		/// ItemAdded(2, B).
		/// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			OnItemRemoved(index, (ExpressionInfo)oldValue);
			OnItemAdded(index, (ExpressionInfo)newValue);
		}

		/// <summary>
		/// Holds the items only between OnClear and OnClearComplete, so it is not serialized.
		/// </summary>
		[NonSerialized]
		private ExpressionInfo[] _clearedItems;

		/// <summary>
		/// Called before the inner list is emptied, so this is the last point where the items can
		/// be read.
		/// </summary>
		protected override void OnClear()
		{
			base.OnClear();
			_clearedItems = ToArray();
		}

		/// <summary>
		/// Raises ItemRemoved for each former item at its old position, e.g. three items give
		/// events at indices 0, 1 and 2; the field is reset first, so a later clear starts fresh.
		/// </summary>
		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			ExpressionInfo[] cleared = _clearedItems;
			_clearedItems = null;
			if (cleared == null)
				return;
			for (int i = 0; i < cleared.Length; i++)
				OnItemRemoved(i, cleared[i]);
		}

		public event ExpressionInfoCollectionEventHandler ItemAdded;

		public event ExpressionInfoCollectionEventHandler ItemRemoved;

		private void OnItemAdded(int index, ExpressionInfo value)
		{
			if (ItemAdded != null)
				ItemAdded(this, new ExpressionInfoCollectionEventArgs(index, value));
		}

		private void OnItemRemoved(int index, ExpressionInfo value)
		{
			if (ItemRemoved != null)
				ItemRemoved(this, new ExpressionInfoCollectionEventArgs(index, value));
		}

		void ICollection<ExpressionInfo>.Add(ExpressionInfo item)
		{
			List.Add(item);
		}

		/// <summary>
		/// Yields the items in list order as ExpressionInfo; OfType skips anything of another type.
		/// </summary>
		public IEnumerator<ExpressionInfo> GetEnumerator()
		{
			return List.OfType<ExpressionInfo>().GetEnumerator();
		}
	}

	/// <summary>
	/// Carries the position and item of a single addition or removal to ItemAdded and ItemRemoved
	/// handlers.
	/// </summary>
	public sealed class ExpressionInfoCollectionEventArgs : EventArgs
	{
		//constructor
		public ExpressionInfoCollectionEventArgs(int index, ExpressionInfo value)
		{
			_value = value;
			_index = index;
		}

		//public accessors
		public ExpressionInfo Value => _value;

		public int Index => _index;

		//instance vars
		private readonly ExpressionInfo _value;
		private readonly int _index;
	}
}
