using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;
using C1.Win.Input.Localization;

namespace C1.Win.Input
{
	/// <summary>
	/// Represents the items collection of a combo box.
	/// </summary>
	internal class ComboBoxItemCollection : ObservableCollection<ComboBoxItem>, IItemCollection
	{
		/// <summary>
		/// Creates a new instance of the ComboBoxItemCollection class.
		/// </summary>
		internal ComboBoxItemCollection(IComboBox owner)
		{
			this._owner = owner;
		}

		#region IItemCollection

		private readonly IComboBox _owner;

		private bool _isFixed;

		/// <summary>Off while the items are loaded from a data source, so they keep the source order.</summary>
		internal bool SortEnabled { get; set; } = true;
		
		internal bool IsLocked
		{
			get
			{
				return this._isFixed;
			}

			set
			{
				this._isFixed = value;
			}
		}

		/// <summary>
		/// Every single-item change funnels through these overrides, so each checks the lock first
		/// and keeps the owner reference in step with membership.
		/// </summary>
		protected override void SetItem(int index, ComboBoxItem item)
		{
			if (this.IsLocked)
			{
				throw new System.ArgumentException(Strings.ExceptionMessages.CantChangeComboboxItemsCollection);
			}

			item.SetOwner(_owner);
			base.SetItem(index, item);
		}
		protected override void InsertItem(int index, ComboBoxItem item)
		{
			if (this.IsLocked)
			{
				throw new System.ArgumentException(Strings.ExceptionMessages.CantChangeComboboxItemsCollection);
			}

			item.SetOwner(_owner);
			base.InsertItem(index, item);
		}
		protected override void ClearItems()
		{
			if (IsLocked)
			{
				throw new System.ArgumentException(Strings.ExceptionMessages.CantChangeComboboxItemsCollection);
			}

			// Owners are detached before the base clear, since the items are unreachable through
			// the collection afterwards.
			foreach (var item in Items)
			{
				item.SetOwner(null);
			}
			base.ClearItems();
		}

		protected override void RemoveItem(int index)
		{
			if (this.IsLocked)
			{
				throw new System.ArgumentException(Strings.ExceptionMessages.CantChangeComboboxItemsCollection);
			}

			// The owner is cleared before removal while the index still points at the item.
			Items[index].SetOwner(null);
			base.RemoveItem(index);
		}
		#endregion

		#region String value methods

		/// <summary>
		/// Adds a string to the end of the <see cref="ComboBoxItemCollection"/> using the <see cref="ComboBoxItem.Value"/> property of free item in the collection.
		/// </summary>
		/// <param name="value">The string to add to <see cref="ComboBoxItemCollection"/> .</param>
		/// <returns>The zero-based index of the item in the <see cref="ComboBoxItemCollection"/> .</returns>
		public int Add(string value)
		{
			return AddValue(value);
		}

		/// <summary>
		/// Adds the specified items to the end of the <see cref="ComboBoxItemCollection"/> using the <see cref="ComboBoxItem.Value"/> properties of free items in the collection.
		/// </summary>
		/// <param name="values">The display texts of items to add to the end of the <see cref="ComboBoxItemCollection"/> .</param>
		public void AddRange(IEnumerable<string> values)
		{
			if (this.IsLocked)
			{
				throw new System.ArgumentException(Strings.ExceptionMessages.CantChangeComboboxItemsCollection);
			}

			// Range methods write to the inner list directly so the overrides are bypassed; they
			// check the lock once and raise a single Add notification for the whole batch instead
			// of one per item.
			var list = new List<ComboBoxItem>();
			foreach (var value in values)
			{
				var item = new ComboBoxItem(_owner) { Value = value };
				list.Add(item);
				this.Items.Add(item);
			}
			// An empty input raises no notification.
			if (list.Count > 0)
			{
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, list));
			}
		}

		/// <summary>
		/// Inserts an item into the <see cref="ComboBoxItemCollection"/> at the specified index using the <see cref="ComboBoxItem.Value"/> property of free item in the collection.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="value">The string to insert into the <see cref="ComboBoxItemCollection"/> .</param>
		public void Insert(int index, string value)
		{
			InsertValue(index, value);
		}
		#endregion

		#region object value methods

		/// <summary>
		/// Adds an object to the end of the <see cref="ComboBoxItemCollection"/> using the <see cref="ComboBoxItem.Value"/> property of free item in the collection.
		/// </summary>
		/// <param name="value">The string to add to <see cref="ComboBoxItemCollection"/> .</param>
		/// <returns>The zero-based index of the item in the <see cref="ComboBoxItemCollection"/> .</returns>
		public int AddValue(object value)
		{
			// The item gets no owner here; the InsertItem override assigns it when the item is
			// added.
			var item = new ComboBoxItem { Value = value };
			Add(item);
			// IndexOf finds the first reference match, which is the new item since it was just
			// created.
			return IndexOf(item);
		}

		/// <summary>
		/// Adds the specified items to the end of the <see cref="ComboBoxItemCollection"/> using the <see cref="ComboBoxItem.Value"/> properties of free items in the collection.
		/// </summary>
		/// <param name="values">The display texts of items to add to the end of the <see cref="ComboBoxItemCollection"/> .</param>
		public void AddRangeValues(IEnumerable<object> values)
		{
			if (this.IsLocked)
			{
				throw new System.ArgumentException(Strings.ExceptionMessages.CantChangeComboboxItemsCollection);
			}

			var list = new List<ComboBoxItem>();
			foreach (var value in values)
			{
				var item = new ComboBoxItem(_owner) { Value = value };
				list.Add(item);
				this.Items.Add(item);
			}
			if (list.Count > 0)
			{
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, list));
			}
		}

		/// <summary>
		/// Inserts an item into the <see cref="ComboBoxItemCollection"/>  at the specified index using the <see cref="ComboBoxItem.Value"/> property of free item in the collection.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="value">The string to insert into the <see cref="ComboBoxItemCollection"/> .</param>
		public void InsertValue(int index, object value)
		{
			var item = new ComboBoxItem { Value = value };
			Insert(index, item);
		}

		/// <summary>
		/// Inserts the items into the <see cref="ComboBoxItemCollection"/>  at the specified index using the <see cref="ComboBoxItem.Value"/> property of free item in the collection.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="values"> The display texts of items to add to the <see cref="ComboBoxItemCollection"/> .</param>
		public void InsertRangeValues(int index, IEnumerable<object> values)
		{
			if (this.IsLocked)
			{
				throw new System.ArgumentException(Strings.ExceptionMessages.CantChangeComboboxItemsCollection);
			}

			// Items go in consecutively, so inserting [a, b] at 2 leaves a at 2 and b at 3; the
			// event reports the starting index.
			int startIndex = index;
			var list = new List<ComboBoxItem>();
			foreach (var value in values)
			{
				var item = new ComboBoxItem(_owner) { Value = value };
				list.Add(item);
				this.Items.Insert(index, item);
				index++;
			}
			if (list.Count > 0)
			{
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, list, startIndex));
			}
		}

		/// <summary>
		/// Removes the first occurrence of the specific object from the <see cref="ComboBoxItemCollection"/> .
		/// </summary>
		/// <param name="value">The value to remove from the <see cref="ComboBoxItemCollection"/> .</param>
		public void RemoveAtValue(object value)
		{
			var at = this.Items.FirstOrDefault(
					delegate (ComboBoxItem x)
					{
						// Reference equality covers two nulls; otherwise Equals on the stored
						// value decides, so a null value matches only an item whose value is null.
						return (x.Value == value || (x.Value != null && x.Value.Equals(value)));
					});
			if (at != null)
			{
				// Remove goes through RemoveItem, which applies the lock check and detaches the
				// owner.
				this.Remove(at);
			}
		}
		#endregion

		/// <summary>
		/// Removes a range of items from the <see cref="ComboBoxItemCollection"/> starting at the specified index and removes the specified number of objects.
		/// </summary>
		/// <param name="index">Index of the objects to remove from the <see cref="ComboBoxItemCollection"/> .</param>
		/// <param name="count">Number of objects to remove from the list.</param>
		public void RemoveRange(int index, int count)
		{
			if (this.IsLocked)
			{
				throw new System.ArgumentException(Strings.ExceptionMessages.CantChangeComboboxItemsCollection);
			}

			var list = new List<ComboBoxItem>();
			// Each pass removes at the same index because later items shift down; removing 3 at
			// index 1 takes the items originally at 1, 2 and 3.
			for (int j = 0; j < count; j++)
			{
				// Throws ArgumentOutOfRangeException when index plus count exceeds the item count,
				// after the earlier items were already removed and before any notification.
				list.Add(this.Items[index]);
				
				this.Items[index].SetOwner(null);
				this.Items.RemoveAt(index);
			}
			if (list.Count > 0)
			{
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, list));
			}
		}
	}
}
