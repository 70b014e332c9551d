/*
 * Wraps a list of pages behind IList and raises ItemAdded whenever a page enters through Add,
 * Insert or the indexer setter. Remove, RemoveAt and Clear change the list without raising any
 * event, so a subscriber sees additions but not removals. PageCollectionEventArgs carries the page
 * involved in each notification.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <include file="Documentation/doc.xml" path="doc/elements[@name='PageCollection']/*" />
	public sealed class PageCollection :
		IList<Page>
	{
		/// <summary>
		/// This is the backing list, and every member forwards to it, so indexes, order and
		/// exceptions are those of List&lt;Page&gt;.
		/// </summary>
		private readonly List<Page> _list = new List<Page>();

        public PageCollection() { }

		/// <include file="Documentation/doc.xml" path="doc/ItemAdded/*" />
		public event PageCollectionEventHandler ItemAdded;

		/// <include file="Documentation/doc.xml" path="doc/Indexer/*" />
		public Page this[int index]
		{
			get { return _list[index]; }
			set
			{
				_list[index] = value;

				// Replacing a page raises ItemAdded for the new page only; no event is raised for
				// the page that was overwritten.
				OnItemAdded(new PageCollectionEventArgs(value));
			}
		}

		/// <include file="Documentation/doc.xml" path="doc/Add(GrapeCity.QuaveRen.PageReportModel.Page)/*" />
		public void Add(Page value)
		{
			_list.Add(value);

			// The event fires after the page is already in the list, so handlers can see it
			// through Count or IndexOf.
			OnItemAdded(new PageCollectionEventArgs(value));
		}

		/// <include file="Documentation/doc.xml" path="doc/IndexOf(GrapeCity.QuaveRen.PageReportModel.Page)/*" />
		public int IndexOf(Page item)
		{
			return _list.IndexOf(item);
		}

		/// <include file="Documentation/doc.xml" path="doc/Insert3/*" />
		public void Insert(int index, Page value)
		{
			// An out-of-range index makes List.Insert throw before the event is raised, so a
			// failed insert sends no notification.
			_list.Insert(index, value);

			OnItemAdded(new PageCollectionEventArgs(value));
		}

		/// <include file="Documentation/doc.xml" path="doc/CopyTo(GrapeCity.QuaveRen.PageReportModel.Page[],System.Int32)/*" />
		public void CopyTo(Page[] array, int arrayIndex)
		{
			_list.CopyTo(array, arrayIndex);
		}

		/// <include file="Documentation/doc.xml" path="doc/Remove(GrapeCity.QuaveRen.PageReportModel.Page)/*" />
		public bool Remove(Page value)
		{
			return _list.Remove(value);
		}

		/// <include file="Documentation/doc.xml" path="doc/ToArray/*" />
		public Page[] ToArray()
		{
			return _list.ToArray();
		}

		IEnumerator<Page> IEnumerable<Page>.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		/// <include file="Documentation/doc.xml" path="doc/GetEnumerator/*" />
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		/// <include file="Documentation/doc.xml" path="doc/Count/*" />
		public int Count
		{
			get { return _list.Count; }
		}

		/// <include file="Documentation/doc.xml" path="doc/RemoveAt/*" />
		public void RemoveAt(int index)
		{
			_list.RemoveAt(index);
		}

		/// <include file="Documentation/doc.xml" path="doc/IsReadOnly/*" />
		public bool IsReadOnly
		{
			// The collection is always writable and has no read-only mode.
			get { return false; }
		}

		/// <include file="Documentation/doc.xml" path="doc/Clear/*" />
		public void Clear()
		{
			_list.Clear();
		}

		/// <include file="Documentation/doc.xml" path="doc/Contains/*" />
		public bool Contains(Page item)
		{
			return _list.Contains(item);
		}

		/// <include file="Documentation/doc.xml" path="doc/OnItemAdded(GrapeCity.QuaveRen.PageReportModel.PageCollectionEventArgs)/*" />
		private void OnItemAdded(PageCollectionEventArgs args)
		{
			// The null check skips raising the event when no handler is subscribed.
			if(ItemAdded != null)
				this.ItemAdded(this, args);
		}
	}

	/// <include file="Documentation/doc.xml" path="doc/elements[@name='PageCollectionEventArgs']/*" />
	public sealed class PageCollectionEventArgs : EventArgs
	{
		public PageCollectionEventArgs(Page value)
		{
			// Value has a private setter, so it is fixed once the args object is built.
			Value = value;
		}

		/// <include file="Documentation/doc.xml" path="doc/Value/*" />
		public Page Value { get; private set; }
	}
}
