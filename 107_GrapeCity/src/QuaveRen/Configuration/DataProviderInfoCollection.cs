using System;
using System.Collections.ObjectModel;
using System.Threading;

namespace GrapeCity.QuaveRen.Configuration
{
	/// <summary>
	/// DataProvider info collection
	/// </summary>
	public class DataProviderInfoCollection : Collection<DataProviderInfo>
	{
		/// <summary>
		/// Represents the method that will handle the
		///  <see cref="DataProviderInfoCollection.ContentChanged"/>
		/// event of a
		/// <see cref="DataProviderInfoCollection"/> class.
		/// </summary>
		/// <param name="sender">
		/// The source of the event.
		/// </param>
		/// <param name="e">
		/// The ContentChanged event data.
		/// </param>
		public delegate void ContentChangedEventHandler(object sender, EventArgs e);
		/// <summary>
		/// Backing delegate for ContentChanged. The custom accessors below replace it with a new
		/// combined delegate instead of locking.
		/// </summary>
		private ContentChangedEventHandler ContentChangedEvent;
		/// <summary>
		/// Initializes a new instance of the <see cref="DataProviderInfoCollection"/> class.
		/// </summary>
		public DataProviderInfoCollection()
		{ }

		/// <summary>
		/// Occurs when content(item) of collection is changed
		/// </summary>
		public event ContentChangedEventHandler ContentChanged
		{
			add
			{
				ContentChangedEventHandler originalHandler;
				ContentChangedEventHandler updatedHandler;
				// Delegate.Combine builds a new delegate. The loop retries when another thread
				// swapped the field between the read and the CompareExchange, so a concurrent
				// subscription is never lost.
				do
				{
					originalHandler = ContentChangedEvent;
					updatedHandler = (ContentChangedEventHandler)Delegate.Combine(originalHandler, value);
				}
				while (originalHandler != Interlocked.CompareExchange(ref ContentChangedEvent, updatedHandler, originalHandler));
			}
			remove
			{
				ContentChangedEventHandler originalHandler;
				ContentChangedEventHandler updatedHandler;
				// Same retry as in add. Removing a handler that was never added leaves the field
				// unchanged.
				do
				{
					originalHandler = ContentChangedEvent;
					updatedHandler = (ContentChangedEventHandler)Delegate.Remove(originalHandler, value);
				}
				while (originalHandler != Interlocked.CompareExchange(ref ContentChangedEvent, updatedHandler, originalHandler));
			}
		}
		/// <summary> 
		///		Signals everyone to the particular content of collection has changed.
		///</summary>
		private void OnContentChanged()
		{
			if ((ContentChangedEvent != null))
			{
				ContentChangedEvent(this, System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the data provider info at the specified index in the
		///  <see cref="DataProviderInfoCollection"/>.
		/// </summary>
		/// <param name="index">
		///  A 32-bit integer that represents the index of the
		///  <see cref="DataProviderInfoCollection"/> to get or set.
		/// </param>
		/// <returns>The <see cref="DataProviderInfo"/> at the 
		///  specified index in the collection.
		///  </returns>
		public new DataProviderInfo this[int index]
		{
			get
			{
				// The "new" modifier hides the base indexer. Code holding a
				// Collection<DataProviderInfo> reference reaches the base members, which do not
				// raise ContentChanged. Clear and RemoveAt do not raise it either.
				return (DataProviderInfo)(this as System.Collections.IList)[index];
			}
			set
			{
				(this as System.Collections.IList)[index] = value;
				// Raised only after the store succeeds. An out-of-range index throws first, and no
				// notification is sent.
				OnContentChanged();
			}
		}
		/// <summary>
		///  Adds the specified data provider info into the specified
		///  <see cref="DataProviderInfoCollection"/>.
		/// <param name="value">
		/// The data provider info to add.
		///</param>
		///<returns>
		///The index position of the added <see cref="DataProviderInfo"/> .
		///</returns>
		/// </summary>
		public int Add(DataProviderInfo value)
		{
			// Returns the position of the appended item, for example 3 when the collection held
			// three items.
			int result = (this as System.Collections.IList).Add(value as DataProviderInfo);
			// Handlers run after the item is stored, so they already see it in the collection.
			OnContentChanged();
			return result;
		}
		/// <summary>
		///	  Determines whether the specified data provider info exist in the 
		///  <see cref="DataProviderInfoCollection"/>
		/// </summary>
		/// <param name="value">
		/// The data provider info to search for.
		/// </param>
		/// <returns>
		/// <b>True</b> if parameter exist in collection , otherwise, <b>False</b>.
		/// </returns>
		public bool Contains(DataProviderInfo value)
		{
			return (this as System.Collections.IList).Contains(value as DataProviderInfo);
		}
		/// <summary>
		///  Inserts an data provider info to the <see cref="DataProviderInfoCollection"/> at the specified index.
		/// </summary>
		/// <param name="index">
		/// Position of the inserted data provider info.
		/// </param>
		/// <param name="value">
		/// The data provider info to Insert.
		/// </param>
		public void Insert(int index, DataProviderInfo value)
		{
			(this as System.Collections.IList).Insert(index, value);
			OnContentChanged();
		}
		/// <summary>
		///  Removes the specified data provider info from the 
		///  <see cref="DataProviderInfoCollection"/>.
		/// </summary>
		/// <param name="value">
		/// The data provider info to remove.
		/// </param>
		public void Remove(DataProviderInfo value)
		{
			(this as System.Collections.IList).Remove(value);
			// Raised even when the value was not found and nothing was removed.
			OnContentChanged();
		}
		/// <summary>
		///  Determines the index of the specified data provider info.
		/// <param name="value">
		/// The data provider info to search for.
		///</param>
		/// </summary>
		/// <returns>
		/// <b>A 32-bit integer</b> that represents the index of the specified
		/// <see cref="DataProviderInfo"/> if it exist in collection, otherwise,
		///  <b>-1</b>.
		/// </returns>
		public int IndexOf(DataProviderInfo value)
		{
			// Returns -1 when the value is absent.
			return (this as System.Collections.IList).IndexOf(value);
		}
		/// <summary>
		///		Copies the  <see cref="DataProviderInfoCollection"/> array to specified position.
		/// </summary>
		/// <param name="array">
		///		[out] An array of type <see cref="DataProviderInfo"/>  to copy the collection to.
		/// </param>
		/// <param name="index">
		///		A 32-bit integer that represents the position in the original collection copy.
		///</param>
		public void CopyTo(DataProviderInfo[] array, int index)
		{
			(this as System.Collections.ICollection).CopyTo(array, index);
		}
	}
}
