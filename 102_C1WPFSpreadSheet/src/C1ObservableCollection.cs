using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace C1.WPF.SpreadSheet
{
	/// <summary>
	/// Represents a dynamic data collection that provides
	/// notifications when items get added, removed, or
	/// when the whole list is refreshed.
	/// </summary>
	internal class C1ObservableCollection<T> : Collection<T>, INotifyCollectionChanged
	{
		/// <summary>
		/// Occurs before the collection changes.
		/// </summary>
		public event NotifyCollectionChangedEventHandler CollectionChanging;
		private void OnCollectionChanging(NotifyCollectionChangedEventArgs e)
		{
			if (CollectionChanging != null)
			{
				CollectionChanging(this, e);
			}
		}

		/// <summary>
		/// Occurs when the collection changes.
		/// </summary>
		public event NotifyCollectionChangedEventHandler CollectionChanged;
		private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (CollectionChanged != null)
			{
				CollectionChanged(this, e);
			}
		}

		/// <summary>
		/// Replaces the items of the collection with the elements of the specified collection,
		/// raising a single reset notification.
		/// </summary>
		/// <param name="newItems">
		/// The collection whose elements should become the content of the collection.
		/// The collection itself cannot be null, but it can contain elements that are null, if type T is
		/// a reference type.
		/// </param>
		public void ResetItems(IEnumerable<T> newItems)
		{
			// The same Reset args instance goes to both CollectionChanging and CollectionChanged.
			var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);

			OnCollectionChanging(e);
			// The base methods are called directly so the overrides below raise no per-item
			// events; listeners see only the single Reset pair.
			base.ClearItems();
			foreach (T newItem in newItems)
			{
				base.InsertItem(Count, newItem);
			}
			OnCollectionChanged(e);
		}

		/// <summary>
		/// Clears the items.
		/// </summary>
		protected override void ClearItems()
		{
			var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);

			OnCollectionChanging(e);
			base.ClearItems();
			OnCollectionChanged(e);
		}

		protected override void InsertItem(int index, T item)
		{
			var e = new NotifyCollectionChangedEventArgs(
				NotifyCollectionChangedAction.Add, item, index);
			
			// Changing fires while the list is still unchanged; if a handler throws, the insert
			// never happens.
			OnCollectionChanging(e);
			base.InsertItem(index, item);
			OnCollectionChanged(e);
		}

		protected override void RemoveItem(int index)
		{
			// Read before removal so both events can report the removed item and its index.
			T item = this[index];
			var e = new NotifyCollectionChangedEventArgs(
				NotifyCollectionChangedAction.Remove, item, index);
			
			OnCollectionChanging(e);
			base.RemoveItem(index);
			OnCollectionChanged(e);
		}

		protected override void SetItem(int index, T item)
		{
			// The old item is read first so the Replace args carry both the new and old values at
			// index.
			T oldItem = this[index];
			var e = new NotifyCollectionChangedEventArgs(
				NotifyCollectionChangedAction.Replace, item, oldItem, index);

			OnCollectionChanging(e);
			base.SetItem(index, item);
			OnCollectionChanged(e);
		}
	}
}
