using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Document.Section
{
	/*
	 * Version history
	 * 
	 * 1.00.0001:
	 * Bookmark Item
	 *  -Pre-incremented value
	 *  -{2 Bytes : Version}
	 *  -{4 Bytes : Page Number}
	 *  -{4 Bytes : Label Size}
	 *  -{Label Size Bytes : Label char[]}
	 *  -{4 Bytes : Child Count}   <<<RECURSIVE>>>
	 * Bookmark File
	 *  -File version
	 *  -Bookmark Count
	 *  -Bookmark Items
	 * 
	 * 1.60.0001:
	 * Added convinient decansulation of format
	 * Added PersistHelper capability to all classes
	 * 
	 * */
	/// INTERNAL: <summary>
	///		A collection of <see cref="Bookmark"/> objects.
	/// </summary>
	public sealed class BookmarksCollection : CollectionBase, IDisposable
	{
		#region Fields
		/// <summary>
		/// Written by Save; Save20Format writes FirstVersionNumber instead, and Load keeps whatever
		/// version the stream holds so each Bookmark reads with it.
		/// </summary>
		internal const short CurrentVersionNumber = 0x00A1;
		short _version;
		int _current;
		readonly PagesCollection _pages;
		bool _isDirty;
		#endregion

		#region Constructors
		/// INTERNAL: <summary>
		///		Initializes a new instance of <see cref="BookmarksCollection"/>.
		/// </summary>
		public BookmarksCollection()
		{
			// A new collection starts dirty so the first FillTree or caller sees that bookmarks
			// still have to be generated from the pages.
			_isDirty = true;
		}

		/// INTERNAL: <summary>
		///		Initializes a new instance of <see cref="BookmarksCollection"/>.
		/// </summary>
		internal BookmarksCollection(PagesCollection pages) : this()
		{
			if (pages == null) throw new ArgumentNullException("pages");
			_pages = pages;
			// The handler stays attached until Dispose; a collection built on pages that outlives
			// its use keeps receiving page events.
			_pages.PagesChanged += OnPagesChanged;
		}
		#endregion

		#region private functions
		private void OnPagesChanged(object sender, PagesChangedEventArgs e)
		{
			switch (e.Action)
			{
				// An added page is appended, so its bookmarks go to the end and keep page order
				// without a full regeneration.
				case PagesAction.Add:
					if (e.Page != null)
						AddBookmarksFromPage(e.Page);
					break;

				// An insert shifts the numbers of every later page, so instead of patching them
				// the collection is only marked for regeneration.
				case PagesAction.Insert:
					_isDirty = true;
					break;

				// Bookmarks of the removed page are dropped; later pages shift down, so the
				// collection is marked for regeneration as for an insert.
				case PagesAction.Remove:
					if (e.Page != null)
					{
						foreach (var item in e.Page.Bookmarks)
						{
							var bookmark = (item as Bookmark);
							if (bookmark != null && Contains(bookmark))
								Remove(bookmark);
						}
						_isDirty = true;
					}
					break;

				case PagesAction.Clear:
					Clear();
					break;

				default:
					// Any new PagesAction value must get a case here, or raising it on the pages
					// throws from inside the event.
					throw new ArgumentOutOfRangeException("action");
			}
		}

		private delegate TreeNode MyAdd(string name);
		#endregion

		#region public methods
		/// <summary>
		///		Disposes all resources of this object, and invalidates this object.
		/// </summary>
		/// <remarks>
		///		Call this object's <see cref="Dispose">Dispose</see> method to render
		///		this object useless.
		/// </remarks>
		public void Dispose()
		{
			// Unhooking first stops page events from refilling the list after it is cleared.
			if (_pages != null)
				_pages.PagesChanged -= OnPagesChanged;
			List.Clear();
		}

		/// INTERNAL: <summary>
		///		(Re)Generates the bookmarks.
		/// </summary>
		/// <remarks>
		///		Usually this method is not called manually. It is used by the viewer
		///		to regenerate the bookmarks after modifying the report. Bookmarks are
		///		not regenerated automatically in order to minimize performance hit.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public void GenerateBookmarks()
		{
			if (_pages == null) return;
			// The list is rebuilt from scratch, so bookmarks added directly to this collection are
			// discarded.
			List.Clear();
			foreach (Page page in _pages)
			{
				AddBookmarksFromPage(page);
			}
			_isDirty = false;
		}

		private void AddBookmarksFromPage(Page page)
		{
			// IndexOf is zero-based; the stored PageNumber is one-based, e.g. the third page
			// (index 2) gives PageNumber 3.
			var pageNumber = _pages.IndexOf(page);
			foreach (var bItem in page.Bookmarks)
			{
				var bookmark = (bItem as Bookmark);
				// Page bookmark lists are untyped, so entries of another type are skipped rather
				// than failing the cast.
				if (bookmark == null) continue;
				bookmark.PageNumber = pageNumber + 1;
				List.Add(bookmark);
			}
		}

		/// INTERNAL: <summary>
		///		Loads the <see cref="BookmarksCollection"/> from a <see cref="FileStream"/> with
		///		the specified stream reader.
		/// </summary>
		/// <param name="reader">A <see cref="BinaryReader"/> to read with.</param>
		/// <param name="pages"><see cref="PagesCollection"/> to read into.</param>
		internal bool Load(BinaryReader reader, PagesCollection pages)
		{
			// Load replaces the current content; the version read next applies to every bookmark
			// in this block.
			Clear();

			_version = reader.ReadInt16();

			uint i;
			// The count is unsigned; a corrupt count makes the loop read until the stream throws.
			uint count = reader.ReadUInt32();
			for (i = 0; i < count; i++)
			{
				var bookmark = new Bookmark();
				if (bookmark == null) continue;

				// Each bookmark reads its own layout for the version stored in the block header,
				// not CurrentVersionNumber.
				bookmark.Load(reader, _version);
				try
				{
					// PageNumber is one-based; a bookmark pointing before the first page gives
					// index -1.
					var page = pages[bookmark.PageNumber - 1];
					if (page != null)
						page.AddBookmark(bookmark);
				}
				catch (ApplicationException)
				{
					// bookmarks are lost, but the whole document is ok
				}
			}

			// Bookmarks are attached to their pages, not to this list; the list fills only when
			// GenerateBookmarks runs.
			return true;
		}

		/// INTERNAL: <summary>
		///		Writes the <see cref="BookmarksCollection"/> with the specified stream writer.
		/// </summary>
		internal bool Save(BinaryWriter writer)
		{
			var returnTobool = true;

			// The block version is written before the count so Load can choose the item layout
			// before reading any bookmark.
			_version = CurrentVersionNumber;
			writer.Write(_version);

			// Bookmarks
			var count = (uint) Count;
			writer.Write(count);
			foreach (Bookmark bookmark in List)
			{
				bookmark.Save(writer, _version);
			}
			return returnTobool;
		}

		private const short FirstVersionNumber = 0x00A0;

		/// INTERNAL: <summary>
		///		Writes the <see cref="BookmarksCollection"/> with the specified stream writer.
		/// </summary>
		internal bool Save20Format(BinaryWriter writer)
		{
			var returnTobool = true;

			// Same layout as Save but tagged with the first version, so every bookmark is written
			// in that older form.
			_version = FirstVersionNumber;
			writer.Write(_version);

			// Bookmarks
			var count = (uint) Count;
			writer.Write(count);
			foreach (Bookmark bookmark in List)
			{
				bookmark.Save(writer, _version);
			}
			return returnTobool;
		}
		#endregion

		#region internal properties
		/// INTERNAL: <summary>
		///		Gets a value indicating whether the bookmarks are dirty
		///		and need to be regenerated.
		/// </summary>
		/// <value>The value will be <see langword="true"/> indicating that the bookmarks are dirty.</value>
		internal bool IsDirty
		{
			get { return _isDirty; }
		}
		#endregion

		#region public properties
		/// <summary>
		///		Gets or sets the current bookmark in the viewer.
		/// </summary>
		/// <value>An <see cref="int"/> indicating the index of the current bookmark in the viewer.</value>
		public int CurrentBookmark
		{
			get { return _current; }
			set { _current = value; }
		}

		/// INTERNAL: <summary>
		///		Gets a <see cref="Bookmark"/> object by its indexer
		/// </summary>
		public Bookmark this[int index] { get { return (Bookmark)List[index]; } }
		#endregion

		#region ArrayList methods
		/// <overloads>Overloaded.</overloads>
		/// <summary>
		///		Determines whether a <see cref="Bookmark"/> is in the list.
		/// </summary>
		public bool Contains(Bookmark value)
		{
			return List.Contains(value);
		}

		/// <overloads>Overloaded.</overloads>
		/// <summary>
		///		Copies elements of the <see cref="BookmarksCollection"/> object to an array.
		/// </summary>
		public void CopyTo(Bookmark[] values, int index) { List.CopyTo(values, index); }

		/// <overloads>Overloaded.</overloads>
		/// <summary>
		///		Returns the index of the specified <see cref="Bookmark"/> object in the collection.
		/// </summary>
		public int IndexOf(Bookmark value) { return List.IndexOf(value); }

		/// <overloads>Overloaded.</overloads>
		/// <summary>
		///		Adds a <see cref="Bookmark"/> object to the end of the collection.
		/// </summary>
		public int Add(Bookmark value) { return List.Add(value); }

		/// <overloads>Overloaded.</overloads>
		/// <summary>
		///		Inserts a <see cref="Bookmark"/> object in to the collection.
		/// </summary>
		public void Insert(int index, Bookmark value) { List.Insert(index, value); }

		/// <overloads>Overloaded.</overloads>
		/// <summary>
		///		Removes the specified <see cref="Bookmark"/> item from the collection.
		/// </summary>
		public void Remove(Bookmark value) { List.Remove(value); }

		// No Overloads
		/// <summary>
		///		Clears all items from the collection.
		/// </summary>
		public new void Clear() { List.Clear(); }
		#endregion

		#region internal methods
		/// INTERNAL: <summary>
		///		Populates a <see cref="TreeView"/> object with items generated from the collection. 
		/// </summary>
		public void FillTree(TreeView treeView)
		{
			// The tree always reflects the current pages because bookmarks are regenerated on
			// every fill.
			GenerateBookmarks();
			treeView.SuspendLayout();
			treeView.SelectedNode = null;
			treeView.Nodes.Clear();
			foreach (Bookmark book in this)
			{
				TreeNode tn = null;
				// A label is a path split on backslashes, e.g. "Sales\\East" makes node "Sales"
				// with child "East"; nodes with the same text on a level are shared.
				string[] bookmarks = book.Label.Split(new[] { '\\' });

				TreeNode subTn = null;
				TreeNodeCollection tnStack = treeView.Nodes;
				for (int j = 0; j < bookmarks.Length; j++)
				{
					bool found = false;
					for (int i = 0; i < tnStack.Count; i++)
					{
						tn = tnStack[i];
						// Matching is exact and case-sensitive, so "East" and "east" become
						// separate siblings.
						if (bookmarks[j] == tn.Text)
						{
							found = true;
							break;
						}
					}
					if (!found)
					{
						// The add goes through Invoke so it runs on the thread that owns the tree
						// view; it blocks until that thread processes it.
						tn = treeView.Invoke(new MyAdd(tnStack.Add), new object[] { bookmarks[j] }) as TreeNode;
						if (tn != null)
						{
							// New nodes start with image 1; once a child is added under one, its
							// parent is switched to image 0 below.
							tn.ImageIndex = 1;
							tn.SelectedImageIndex = 1;
							// The Tag holds the first bookmark whose path created this node; later
							// bookmarks passing through it do not replace it.
							tn.Tag = book;
							if (subTn != null && subTn.ImageIndex == 1)
							{
								subTn.ImageIndex = 0;
								subTn.SelectedImageIndex = 0;
							}
						}
					}
					// When no node exists or can be made, the walk stays on the current level and
					// the rest of the path goes there.
					if (tn != null)
					{
						subTn = tn;
						tnStack = tn.Nodes;
					}
				}
			}
			treeView.ResumeLayout();
		}
		#endregion
	}
}
