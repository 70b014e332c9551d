using System;
using System.ComponentModel;
using System.Collections;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents a collection of <see cref="Page"/> <see cref="Bookmark"/>(s).
	/// </summary>
	/// <remarks>
	/// This class encapsulates the <see cref="Bookmark"/>(s) associated with pages 
	/// <see cref="Document"/>.Pages.  The collection provides properties/methods to counting, getting,
	/// setting, adding, removing and enumerating <see cref="Bookmark"/>(s) in the collection.
	/// The bookmarks are accessed via <c>CurrentBookmark</c> when navigating the pages using the 
	/// <see cref="Document"/>.HasNext or <see cref="Document"/>.HasPrevious methods.
	/// </remarks>
	public sealed class BookmarksCollection : CollectionBase, IDisposable
	{
		private short _version;
		private int _current;
		private readonly IPagesCollection<Page> _pages;
		private bool _isDirty;

		private PageChangeNotifier PagesInternal
		{
			get { return (PageChangeNotifier)_pages; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BookmarksCollection"/> class.
		/// </summary>
		public BookmarksCollection()
		{
			_isDirty = true;
		}

		internal BookmarksCollection(IPagesCollection<Page> pages)
			: this()
		{
			if (pages == null)
			{
				throw new ArgumentNullException("pages");
			}
			_pages = pages;
			PagesInternal.PagesChanged += OnPagesChanged;
		}

		/// <summary>
		/// Only Add keeps the list current at once; Insert and Remove mark it dirty, because the
		/// numbers of later pages shift and need a full GenerateBookmarks.
		/// </summary>
		private void OnPagesChanged(object sender, PagesChangedEventArgs e)
		{
			switch (e.Action)
			{
				case PagesAction.Add:
					if (e.Page != null)
					{
						AddBookmarksFromPage(e.Page);
					}
					break;
				case PagesAction.Insert:
					_isDirty = true;
					break;
				case PagesAction.Remove:
					if (e.Page != null)
					{
						foreach (object b in e.Page.Bookmarks)
						{
							var bookmark = b as Bookmark;
							if (bookmark != null)
							{
								if (Contains(bookmark))
								{
									Remove(bookmark);
								}
							}
						}
						_isDirty = true;
					}
					break;
				case PagesAction.Clear:
					Clear();
					break;
				default:
					// Any other action throws, so a new PagesAction value has to be handled here.
					throw new ArgumentOutOfRangeException("action");
			}
		}

		/// <summary>
		/// Unsubscribes first so that page events arriving after disposal cannot refill the list.
		/// </summary>
		public void Dispose()
		{
			if (_pages != null)
			{
				PagesInternal.PagesChanged -= OnPagesChanged;
			}
			List.Clear();
		}

		/// <summary>
		/// Generates the bookmarks for all of the <see cref="Document"/> <see cref="Page"/>s.
		/// </summary>
		/// <remarks>
		/// The <see cref="BookmarksCollection"/> class has a lazy generation property for
		/// bookmarks.  This methods forces the generations of all bookmarks in the 
		/// <see cref="Document"/>.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void GenerateBookmarks()
		{
			// Clears before rebuilding so that bookmarks of removed or renumbered pages do not
			// stay behind.
			List.Clear();
			foreach (Page page in _pages)
			{
				AddBookmarksFromPage(page);
			}
			_isDirty = false;
		}

		private void AddBookmarksFromPage(Page page)
		{
			// IndexOf is 0-based and PageNumber is 1-based; a page not in the collection gets
			// index -1, so its bookmarks get page number 0.
			int pageNumber = _pages.IndexOf(page);
			foreach (object o in page.Bookmarks)
			{
				var bookmark = o as Bookmark;
				if (bookmark != null)
				{
					bookmark.PageNumber = pageNumber + 1;
					List.Add(bookmark);
				}
			}
		}

		/// <summary>
		/// Bookmarks are attached to their pages rather than to this list, so the list is filled
		/// through page events or GenerateBookmarks.
		/// </summary>
		internal bool Load(BinaryReader reader, IPagesCollection<Page> pages)
		{
			Clear();

			_version = reader.ReadInt16();
			uint totalBookmarks = reader.ReadUInt32();

			for (uint i = 0; i < totalBookmarks; i++)
			{
				var bookmark = new Bookmark();
				if (bookmark != null)
				{
					bookmark.Load(reader, _version);
					try
					{
						// Depends on PageNumber being 1-based after Load, whichever version was
						// read.
						var page = (Page)pages[bookmark.PageNumber - 1];
						if (page != null)
						{
							page.AddBookmark(bookmark);
						}
					}
					catch (ApplicationException)
					{
						/* we catch here the ApplicationException being raise 
											 * do to a bad bookmark, we do not want to break the loop */
					}
				}
			}
			return true;
		}

		internal bool Save(BinaryWriter writer)
		{
			var status = true;

			// Always writes version 161, so labels and offsets are stored in full.
			_version = 161;
			writer.Write(_version);

			uint totalBookmarks = (uint)Count;
			writer.Write(totalBookmarks);

			foreach (Bookmark bookmark in List)
			{
				bookmark.Save(writer, _version);
			}

			return status;
		}

		internal bool Save20Format(BinaryWriter writer)
		{
			var status = true;

			// Version 160 selects the older layout in Bookmark.Save.
			_version = 160;
			writer.Write(_version);

			uint totalBookmarks = (uint)Count;
			writer.Write(totalBookmarks);

			foreach (Bookmark bookmark in List)
			{
				bookmark.Save(writer, _version);
			}

			return status;
		}

		internal bool IsDirty
		{
			get
			{
				return _isDirty;
			}
		}
		/// <summary>
		/// Gets or sets the index of the current <see cref="Bookmark"/> in this collection.
		/// </summary>
		public int CurrentBookmark
		{
			get { return _current; }
			set { _current = value; }
		}

		/// <summary>
		/// Gets the <see cref="Bookmark"/> instance at the specified index.
		/// </summary>
		public Bookmark this[int index]
		{
			get
			{
				return (Bookmark)List[index];
			}
		}

		/// <summary>
		/// Determines whether a <see cref="Bookmark"/> instance is in this collection.
		/// </summary>
		/// <param name="value">The <see cref="Bookmark"/> instance to locate in the collection.</param>
		/// <returns><c>true</c> if the value parameter is found in the collection; otherwise, <c>false</c>.</returns>
		public bool Contains(Bookmark value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Copies all of the <see cref="Bookmark"/> instances from the <see cref="ICollection"/> to an array.
		/// </summary>
		/// <param name="values">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from the <see cref="BookmarksCollection"/>.</param>
		/// <param name="index">The zero-based index in values at which copying begins.</param>
		public void CopyTo(Bookmark[] values, int index)
		{
			List.CopyTo(values, index);
		}

		/// <summary>
		/// Returns the index of the <see cref="Bookmark"/> instance in this collection, or -1 if 
		/// the item is not found.
		/// </summary>
		/// <param name="value">The <see cref="Bookmark"/> instance to locate in the collection.</param>
		/// <returns>The zero-based index of the <see cref="Bookmark"/> instance, if found; otherwise, -1.</returns>
		public int IndexOf(Bookmark value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Adds the specified <see cref="Bookmark"/> instance to the current collection.
		/// </summary>
		/// <param name="value">The <see cref="Bookmark"/> instance to be added.</param>
		/// <returns>The zero-based index of the added <see cref="Bookmark"/> instance.</returns>
		public int Add(Bookmark value)
		{
			return List.Add(value);
		}

		/// <summary>
		/// Inserts the specified <see cref="Bookmark"/> instance into the current collection at the specified index.
		/// </summary>
		/// <param name="index">The index of the collection at which to insert the <see cref="Bookmark"/> instance.</param>
		/// <param name="value">The <see cref="Bookmark"/> instance to insert.</param>
		public void Insert(int index, Bookmark value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Removes the specified <see cref="Bookmark"/> instance from the collection.
		/// </summary>
		/// <param name="value">The <see cref="Bookmark"/> instance to be removed from the collection.</param>
		public void Remove(Bookmark value)
		{
			List.Remove(value);
		}

		/// <summary>
		/// Removes all objects from the collection.
		/// </summary>
		public void Clear()
		{
			List.Clear();
		}
	}
}
