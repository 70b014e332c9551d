/*
 * Holds a page's canvas items and stamps that page onto each item as it is added, inserted or
 * replaced, so items placed through the collection point back to their owner. One read-only view
 * is built over the same list and reflects later changes. Dispose disposes every item and then
 * empties the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
	public sealed class CanvasItemCollection : Collection<CanvasItem>, IDisposable
	{
		private readonly Page _page;
		private readonly ReadOnlyCollection<CanvasItem> _readonlyList;
		private bool _disposed;

		internal CanvasItemCollection(Page page)
		{
			_page = page ?? throw new ArgumentNullException("page");
			_readonlyList = new ReadOnlyCollection<CanvasItem>(this);
		}

		public Page Page
		{
			get { return _page; }
		}

		public IList<CanvasItem> GetReadOnlyList()
		{
			return _readonlyList;
		}

		protected override void InsertItem(int index, CanvasItem item)
		{
			item.Page = _page;
			base.InsertItem(index, item);
		}

		protected override void SetItem(int index, CanvasItem item)
		{
			item.Page = _page;
			base.SetItem(index, item);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					// Items are disposed before Clear so that each one is still reachable here.
					foreach (var item in this)
					{
						item.Dispose();
					}
					Clear();
					_disposed = true;
				}
			}
		}
	}
}
