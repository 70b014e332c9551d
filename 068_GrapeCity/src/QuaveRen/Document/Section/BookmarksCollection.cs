/*
 * Keeps one document-wide list of bookmarks gathered from the pages, and stamps each bookmark with
 * the one-based number of its page. When built with a pages collection, it subscribes to the
 * pages' change event. An added page contributes its bookmarks at once. Inserted or removed pages
 * set NeedsRegeneration because later page numbers shift, and GenerateBookmarks rebuilds the whole
 * list and clears the flag. Binary reading hands each bookmark back to its page rather than to
 * this list, and writing emits a version, a count and the bookmarks in list order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section
{
	public sealed class BookmarksCollection : CollectionBase, IDisposable
	{
		private short version;

		private int currentBookmark;

		private readonly IPagesCollection<Page> pages;

		private bool needsRegeneration;

		internal bool NeedsRegeneration
		{
			get =>
				needsRegeneration;
        }

		public int CurrentBookmark
		{
			get =>
				currentBookmark;
            set
			{
				currentBookmark = value;
			}
        }

		public Bookmark this[int index] =>
			(Bookmark)base.List[index];

        private IPageContext PageContext =>
			(IPageContext)pages;

        public BookmarksCollection()
		{
			// Starts true, since the list stays empty until GenerateBookmarks or page events fill
			// it.
			needsRegeneration = true;
		}

		internal BookmarksCollection(IPagesCollection<Page> pages)
			: this()
		{
			if (pages == null)
			{
				throw new ArgumentNullException(ResourceStrings.GetString(40552));
			}
			this.pages = pages;
			PageContext.PagesChanged += OnPagesChanged;
		}

		private void OnPagesChanged(object sender, PagesChangedEventArgs e)
		{
			switch (e.Action)
			{
				case PagesAction.Add:
					if (e.Page != null)
					{
						AddPageBookmarks(e.Page);
					}
					break;
				case PagesAction.Insert:
					needsRegeneration = true;
					break;
				case PagesAction.Remove:
					if (e.Page != null)
					{
						// Bookmarks are matched by reference, because Bookmark does not override
						// Equals; bookmarks that are not in this list are skipped.
						foreach (object item in e.Page.Bookmarks)
						{
							if (item is Bookmark bookmark && Contains(bookmark))
							{
								Remove(bookmark);
							}
						}
						needsRegeneration = true;
					}
					break;
				case PagesAction.Clear:
					Clear();
					break;
				default:
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(40558));
			}
		}

		public void Dispose()
		{
			if (pages != null)
			{
				PageContext.PagesChanged -= OnPagesChanged;
			}
			base.List.Clear();
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void GenerateBookmarks()
		{
			base.List.Clear();
			foreach (Page item in pages)
			{
				AddPageBookmarks(item);
			}
			needsRegeneration = false;
		}

		private void AddPageBookmarks(Page page)
		{
			// A page at index 2 gives each of its bookmarks PageNumber 3.
			int pageIndex = pages.IndexOf(page);
			foreach (object item in page.Bookmarks)
			{
				if (item is Bookmark bookmark)
				{
					bookmark.PageNumber = pageIndex + 1;
					base.List.Add(bookmark);
				}
			}
		}

		internal bool ReadBinary(BinaryReader reader, IPagesCollection<Page> pageCollection)
		{
			Clear();
			version = reader.ReadInt16();
			uint count = reader.ReadUInt32();
			for (uint i = 0u; i < count; i++)
			{
				Bookmark bookmark = new Bookmark();
				bookmark.ReadBinary(reader, version);
				try
				{
					// PageNumber is one-based in both layouts, since the legacy reader adds 1, so
					// subtracting 1 gives the page index. If the lookup throws
					// ApplicationException, that bookmark is dropped and reading continues.
					if (pageCollection[bookmark.PageNumber - 1] is Page page)
					{
						page.AddBookmark(bookmark);
					}
				}
				catch (ApplicationException)
				{
				}
			}
			return true;
		}

		internal bool WriteBinary(BinaryWriter writer)
		{
			bool result = true;
			version = 161;
			writer.Write(version);
			uint count = (uint)Count;
			writer.Write(count);
			foreach (Bookmark item in base.List)
			{
				item.WriteBinary(writer, version);
			}
			return result;
		}

		internal bool WriteBinaryLegacy(BinaryWriter writer)
		{
			bool result = true;
			// Version 160 selects Bookmark's legacy layout; the version field keeps whichever
			// version was written last.
			version = 160;
			writer.Write(version);
			uint count = (uint)Count;
			writer.Write(count);
			foreach (Bookmark item in base.List)
			{
				item.WriteBinary(writer, version);
			}
			return result;
		}

		public bool Contains(Bookmark value)
		{
			return base.List.Contains(value);
		}

		public void CopyTo(Bookmark[] values, int index)
		{
			base.List.CopyTo(values, index);
		}

		public int IndexOf(Bookmark value)
		{
			return base.List.IndexOf(value);
		}

		public int Add(Bookmark value)
		{
			return base.List.Add(value);
		}

		public void Insert(int index, Bookmark value)
		{
			base.List.Insert(index, value);
		}

		public void Remove(Bookmark value)
		{
			base.List.Remove(value);
		}

		public new void Clear()
		{
			base.List.Clear();
		}
	}
}
