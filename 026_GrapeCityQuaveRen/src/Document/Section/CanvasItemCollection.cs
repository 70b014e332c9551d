/*
 * Holds one page's drawing items in order, stamping that page onto each item as it is inserted or
 * replaced. It also exposes a read-only view over the same list. Disposing disposes each item,
 * then empties the list.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.Document.Section
{
	internal sealed class CanvasItemCollection : Collection<CanvasItem>, IDisposable
	{
		private readonly Page _page;
		private readonly ReadOnlyCollection<CanvasItem> _readonlyList;
		private bool _disposed;

		internal CanvasItemCollection(Page page)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			_page = page;
			// The wrapper is a live view over this collection rather than a copy, so later
			// additions show through it.
			_readonlyList = new ReadOnlyCollection<CanvasItem>(this);
		}

		public Page Page
		{
			get { return _page; }
		}

		public IList GetReadOnlyList()
		{
			return _readonlyList;
		}

		/// <summary>
		/// Add and Insert both reach here, so every item gets its Page set.
		/// </summary>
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

		#region IDisposable Support

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// After the first disposal, later calls do nothing.
			if (!_disposed)
			{
				if (disposing)
				{
					foreach (CanvasItem item in this)
					{
						item.Dispose();
					}
					Clear();
					_disposed = true;
				}
			}
		}

		#endregion
	}

}
