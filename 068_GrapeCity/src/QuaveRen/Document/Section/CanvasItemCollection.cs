/*
 * Holds a page's canvas items and stamps each item that is added or replaced with that page, so
 * every stored item points back to its owner. GetReadOnlyList returns a single wrapper built at
 * construction, which is a live read-only view of the same list. Dispose disposes each item,
 * empties the list and ignores later calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section
{
	public sealed class CanvasItemCollection : Collection<CanvasItem>, IDisposable
	{
		private readonly Page page;

		private readonly ReadOnlyCollection<CanvasItem> readOnlyItems;

		private bool disposed;

		public Page Page =>
			page;

        internal CanvasItemCollection(Page page)
		{
			if (page == null)
			{
				throw new ArgumentNullException(ResourceStrings.GetString(40551));
			}
			this.page = page;
			readOnlyItems = new ReadOnlyCollection<CanvasItem>(this);
		}

		public IList<CanvasItem> GetReadOnlyList() =>
			readOnlyItems;

        protected override void InsertItem(int index, CanvasItem item)
		{
			// A null item fails here, before it is stored.
			item.Page = page;
			base.InsertItem(index, item);
		}

		protected override void SetItem(int index, CanvasItem item)
		{
			item.Page = page;
			base.SetItem(index, item);
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (disposing && !disposed)
			{
				foreach (CanvasItem item in this)
				{
					item.Dispose();
				}
				Clear();
				disposed = true;
			}
		}
	}
}
