using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document.Section.ResourceStorage;
using DataDynamics.QuaveRen;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Collection of single pages.
	/// </summary>
	public class PagesCollection : IList, IDisposable, ICloneable
	{

        #region Constants

        internal static readonly Guid GuidSnapShot = new Guid(0xB89FC5C0, 0x9E3B, 0x11D1, 0x8B, 0x9A, 0x32,
            0xA7, 0x46, 0x00, 0x00, 0x00); // {B89FC5C0-9E3B-11D1-8B9A-32A746000000}

        internal static readonly Guid GuidSnapShot2 = new Guid(0x351F8704, 0xA6DD, 0x41DA, 0xb6,
		0xeb, 0xc7, 0x29, 0x2d, 0x2e, 0x25, 0xc2); // {351F8704-A6DD-41DA-B6EB-C7292D2E25C2}

        private static readonly short[] KeyPattern = {  0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
		0x00, 0x00};

        #endregion

        #region Fields

        private FontsCollection _fonts;
        private Guid _aGuid;
        private uint _asyncPagesCount;
        private uint _asyncPageIndex;
        private uint _asyncPageSize;
        private short _asyncTocFlag;
        private short _fileVersion = 8;
        private readonly object _lock = new object();
        private readonly SectionDocument _document;
        private bool _disposing;
        private bool _disposed;
        private ResourceManager _resources;
        internal Page.EvaluationLevel _eval;

        #endregion
        #region Internal properties

        internal bool IsEval
        {
            get { return _eval > 0; }
        }

        internal bool IsPro
        {
            get { return _eval == Page.EvaluationLevel.ProfessionalEditionRequired; }
        }

        #endregion

        #region Embedded and related classes

        /// <summary>
        /// Evet raised in case when item has been uploaded from cold cache.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler FetchItem
        {
            add { _pagePool.FetchItem += value.Invoke; }
            remove { }
        }

        private PagePool _pagePool;
        private readonly IList<Guid> _pages;
        private string _cacheLocation;
        private DiskCache<Guid, Page> _diskCache;

        #endregion

        /// <summary>
        /// Gets raised in PageCollection after Add/Remove/Clear method is called
        /// </summary>
        [DescriptionRes("Desc_PagesCollection_Changed"), Category("Data")]
        public event ChangedEventHandler Changed;
        internal event EventHandler<PagesChangedEventArgs> PagesChanged;

		/// <summary>Builds a pages collection.
		/// </summary>
		public PagesCollection() : this(null)
		{
		}

        /// <summary>
        /// Pages collection with parent document.
        /// </summary>
        /// <param name="document">Document that owns current collection.</param>
        public PagesCollection(SectionDocument document)
        {
            _pages = new List<Guid>();
            _document = document;
            InitializePagePool(document);
        }

        private void InitializePagePool(SectionDocument document)
        {
            if (_disposing || _disposed || (document != null && document.IsDisposed))
                return;
            if (_pagePool != null && _pagePool.Count > 0)
                throw new InvalidOperationException("Page pool is expected to be clean");
            if (_diskCache != null)
                _diskCache.Dispose();
            if (document == null || !document.CacheToDisk)
            {
                _cacheLocation = string.Empty;
                _diskCache = null;
            }
            else
            {
                var persister = Page.CreatePersister(this);
                _cacheLocation = document.CacheToDiskLocation;
                _diskCache = new DiskCache<Guid, Page>(_cacheLocation, persister);
            }
            _pagePool = new PagePool(_diskCache);
        }

        internal void CheckReinitializePagePool() // Checks whether its necessary to reinitialize page pool
        {
            var recreate = _document.CacheToDisk != (_diskCache != null);
            if (!recreate && _diskCache != null)
                recreate = _document.CacheToDiskLocation != _cacheLocation;
            if (!recreate)
                return;
            var pgs = new Page[Count];
            for (var i = 0; i < Count; ++i)
                pgs[i] = this[i];
            _pagePool.Clear();
            InitializePagePool(_document);
            foreach (var pg in pgs)
            {
                _pagePool.Add(pg.Identifier, pg);
            }
        }

        /// <summary>
        /// Releases resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases resources
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                _disposing = true;
                foreach (Page pg in this)
                    pg.Dispose();
                Clear();
                if (_diskCache != null)
                {
                    _diskCache.Dispose();
                    _diskCache = null;
                }
                if (_resources != null)
                {
                    _resources.Dispose();
                }
                if (_fonts != null)
                {
                    _fonts.Dispose();
                    _fonts = null;
                }
                _disposed = true;
            }
        }

        /// <summary>Gets the enumerator for the collection.</summary>
        /// <remarks>The returned object implements the <see cref="IEnumerator"/>
        /// interface.</remarks>
        /// <returns>Enumerator for the collection.</returns>
        public IEnumerator GetEnumerator()
        {
            for (var i = 0; i < Count; ++i)
                yield return this[i];
        }

        internal SectionDocument Document
        {
            get { return _document; }
        }

        internal ResourceManager Resources
        {
            get
            {
                return _resources ??
                    (_resources = new ResourceManager(GetStorageOptions(_document)));
            }
        }

        internal static ResourceStorageOptions GetStorageOptions(SectionDocument document)
        {
            if (document != null && document.CacheToDisk)
            {
                var options = ResourceStorageOptions.DefaultOptions;
                options.CacheDirectory = document.CacheToDiskLocation;
                return options;
            }
            return ResourceStorageOptions.DefaultOptionsNoCache;
        }

		/// <summary>
		/// Gets the fonts collection for the document's container.
		/// </summary>
		public FontsCollection Fonts
		{
		    get { return _fonts ?? (_fonts = new FontsCollection()); }
		}

        internal void Load(BinaryReader reader)
        {
            // Initialize resource manager.
            if (_document.CacheToDisk)
                _resources = null;

            _aGuid = DDGuid.Load(reader);
            if (0 != GuidSnapShot2.CompareTo(_aGuid) &&
                0 != GuidSnapShot.CompareTo(_aGuid))
            {
                throw new ApplicationException(GrapeCity.QuaveRen.Document.Section.Resources.InvalidFileFormat);
            }

            _fileVersion = reader.ReadInt16();

            if (_fileVersion > 12)
                throw new ApplicationException(
                    string.Format("Incorrect version number, the version number is greater than version {0}",
                        (short)12));

            var totalPages = reader.ReadUInt32();
            if (totalPages != 0)
                Fonts.Load(reader);
            if (GuidSnapShot2 == _aGuid)
            {
                var protectionFlag = reader.ReadBoolean();
                if (protectionFlag)
                {
                    if (_document == null)
                        throw new ApplicationException("Document object is null, cannot " +
                            "get the password property from it");
                    var length = reader.ReadInt16();
                    var inputChars = reader.ReadChars(length / 2);
                    var i = 0;
                    var j = 0;
                    while (inputChars[i] != 0)
                    {
                        inputChars[i] = (char)(KeyPattern[j] ^ (inputChars[i] - 1));
                        i++;
                        j++;
                        if (8 == j)
                            j = 0;
                    }
                    var password = new string(inputChars);
                    if (string.Compare(password, _document.Password, false,
                            CultureInfo.InvariantCulture) != 0)
                        throw new ApplicationException(GrapeCity.QuaveRen.Document.Section.Resources.ErrorPasswordsDoNotMatch);
                }
            }

            Clear();      // remove the default empty page
            for (var i = 0; i < totalPages; ++i)
            {
                reader.ReadUInt32();
                var pg = new Page();
                pg.Canvas.Fonts = Fonts;
                pg.Resources = Resources;
                pg.Load(reader, _fileVersion);

                Add(pg);
            }
            var tocFlag = reader.ReadInt16();
            if (1 == tocFlag)
            {
                if (_document == null)
                    throw new ApplicationException("The document object is null, cannot load the bookmarks");
                _document.Bookmarks.Load(reader, this);
            }
            else if (tocFlag == 2)
            {
                uint id;
                do
                {
                    PersistImpl.ReadTaggedItemType(reader, out id, out var size);
                    if (id != 0)
                        if (id == 1)
                            _document.Bookmarks.Load(reader, this);
                        else
                        {
                            if (size < 0)
                                throw new Exception("Unknown record with unknown length");
                            if (size > 0)
                                reader.ReadBytes(size);
                        }
                } while (id != 0);
            }


        }

        internal void SetFonts(FontsCollection fonts)
        {
            _fonts = fonts;
        }

        internal bool AsynchronousLoad(BinaryReader reader, bool finished, ref AsynchronousLoadStates theLoadState)
        {
            var endOfStream = true;
            while (endOfStream && (AsynchronousLoadStates.Finish != theLoadState))
            {
                try
                {
                    switch (theLoadState)
                    {
                        case AsynchronousLoadStates.PagesGuid:
                            _aGuid = DDGuid.Load(reader);
                            theLoadState = AsynchronousLoadStates.PagesFileVersion;
                            break;
                        case AsynchronousLoadStates.PagesFileVersion:
                            _fileVersion = reader.ReadInt16();
                            if (_fileVersion > 12)
                                return false;
                            theLoadState = AsynchronousLoadStates.PagesCount;
                            break;
                        case AsynchronousLoadStates.PagesCount:
                            _asyncPagesCount = reader.ReadUInt32();
                            _asyncPageIndex = 0;
                            theLoadState = AsynchronousLoadStates.PagesFontPool;
                            break;
                        case AsynchronousLoadStates.PagesFontPool:
                            // Save writes no fonts and no pages when the page count is zero.
                            if (_asyncPagesCount != 0)
                                Fonts.Load(reader);
                            theLoadState = AsynchronousLoadStates.PagesPassword;
                            break;
                        case AsynchronousLoadStates.PagesPassword:
                            if (GuidSnapShot2 == _aGuid)
                            {
                                var protectionFlag = reader.ReadBoolean();
                                if (protectionFlag)
                                {
                                    if (_document == null)
                                        throw new ApplicationException("The document object is null, cannot " +
                                                                       "get the password property from it");
                                    var length = reader.ReadInt16();
                                    var inputChars = reader.ReadChars(length / 2);
                                    var i = 0;
                                    var j = 0;
                                    while (inputChars[i] != 0)
                                    {
                                        inputChars[i] = (char)(KeyPattern[j] ^ (inputChars[i] - 1));
                                        i++;
                                        j++;
                                        if (8 == j)
                                            j = 0;
                                    }
                                    var password = new string(inputChars);
                                    if (string.Compare(password, _document.Password, false, CultureInfo.InvariantCulture) !=
                                        0)
                                        throw new ApplicationException(GrapeCity.QuaveRen.Document.Section.Resources.ErrorPasswordsDoNotMatch);
                                }
                            }
                            theLoadState = _asyncPagesCount != 0 ? AsynchronousLoadStates.PageSize : AsynchronousLoadStates.TocFlag;
                            break;
                        case AsynchronousLoadStates.PageSize:
                            if ((reader.BaseStream.Length - reader.BaseStream.Position) < 4 && !finished)
                                endOfStream = false;
                            else
                            {
                                _asyncPageSize = reader.ReadUInt32() + 128; //add some additional length
                                theLoadState = AsynchronousLoadStates.Page;
                            }
                            break;
                        case AsynchronousLoadStates.Page:
                            if ((reader.BaseStream.Length - reader.BaseStream.Position) < _asyncPageSize && !finished)
                                endOfStream = false;
                            else
                            {
                                // Read Page.
                                var pg = new Page
                                {
                                    Resources = Resources
                                };
                                pg.Load(reader, _fileVersion);
                                Add(pg);

                                _asyncPageIndex++;
                                if (_asyncPageIndex < _asyncPagesCount)
                                    theLoadState = AsynchronousLoadStates.PageSize;
                                else
                                    theLoadState = AsynchronousLoadStates.TocFlag;
                            }
                            break;
                        case AsynchronousLoadStates.TocFlag:
                            _asyncTocFlag = reader.ReadInt16();
                            theLoadState = AsynchronousLoadStates.TocEntry;
                            break;
                        case AsynchronousLoadStates.TocEntry:
                            if (finished)
                            {
                                if (1 == _asyncTocFlag)
                                {
                                    _document.Bookmarks.Load(reader, this);
                                }
                                theLoadState = AsynchronousLoadStates.Finish;
                            }
                            endOfStream = false;
                            break;
                    }
                }
                catch (EndOfStreamException)
                {
                    endOfStream = false;
                }
            }
            return endOfStream;
        }



        internal void Save20Format(BinaryWriter writer, SaveOptions options)
        {
            Save(writer, 2, SaveOptions.Normal);
        }

        internal MemoryStream Save20Format()
        {
            var ms = new MemoryStream();
            var writer = new BinaryWriter(ms, System.Text.Encoding.Unicode);
            Save20Format(writer, SaveOptions.Normal);

            return ms;
        }

        internal void Save(BinaryWriter writer, short fileVersion, SaveOptions options)
        {
            _aGuid = GuidSnapShot2;
            DDGuid.Save(writer, _aGuid);

            // Save file version.
            writer.Write(fileVersion);

            var count = (uint)Count;
            // Document.Pages.Count is no greater than UInt32.MaxValue.
            writer.Write(count);

            if (IsEval && fileVersion < 3)
            {
                // Evaluation stamp works with 2.x report file version.
                var name = GrapeCity.QuaveRen.Document.Section.Resources.EvaluationNoticeFontName;
                Fonts.Add(new Font(name, 9));
            }

            // Save font table.
            if (count != 0)
                Fonts.Save(writer, fileVersion);

            // Set security flag.
            var protectionFlag = (_document != null) && (_document.Password != null);
            writer.Write(protectionFlag);
            if (protectionFlag)
            {
                // Encrypt the password to be saved and save it.
                var i = 0;
                var j = 0;
                var inputChars = _document.Password.ToCharArray();

                // Add a zero ended char.
                var tempChars = new char[inputChars.Length + 1];
                inputChars.CopyTo(tempChars, 0);
                tempChars[inputChars.Length] = (char)'\0';
                while (tempChars[i] != 0)
                {
                    tempChars[i] = (char)((char)(KeyPattern[j] ^ tempChars[i]) + 1);
                    i++;
                    j++;
                    if (8 == j)
                        j = 0;
                }
                writer.Write((short)(tempChars.Length * 2));
                writer.Write(tempChars);
            }

            // Prepare for saving.
            var pageMap = new Dictionary<int, int>();
            var compress = (options == SaveOptions.Compressed);
            foreach (Page pg in this)
            {
                pg.Compress = compress;
                pg.Save(writer, fileVersion, pageMap);
            }

            // Save the bookmarks collection.
            var tocFlag = (short)0;
            if (fileVersion < 3)
            {
                if (_document.Bookmarks.Count > 0)
                {
                    tocFlag = 1;
                    writer.Write(tocFlag);
                    _document.Bookmarks.Save20Format(writer);
                }
                else
                    writer.Write(tocFlag);

            }
            else
                writer.Write(tocFlag);
        }

        /// <summary>Removes the page at the specified index.</summary>
        /// <param name="index">Index of the page to remove.</param>
        public void RemoveAt(int index)
        {
            Remove(this[index]);
        }

        object IList.this[int index]
        {
            get { return GetPage(index); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>Gets the page at the specified index in the collection.</summary>
        /// <value>The page at the specified index.</value>
		public Page this[int index]
		{
			get { return GetPage(index); }
		}

		/// <summary>Gets the value indicating whether the collection is read-only.</summary>
		/// <value>The value that is returned by this property is <b>false</b></value>
		public bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>Gets the value indicating whether the size of the collection is fixed.</summary>
		/// <value>The value that is returned by this property is <b>false</b></value>
		public bool IsFixedSize
		{
			get { return false; }
		}

        private Page GetPage(int index)
        {
            lock (_lock)
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException("index");
                var pageId = _pages[index];
                var page = _pagePool[pageId];
                return page;
            }
        }

        internal void AddToPagePool(Page page)
        {
            lock (_lock)
            {
                if (!_pagePool.ContainsKey(page.Identifier))
                    _pagePool.Add(page.Identifier, page);
            }
        }

        /// <summary>
        /// Returns Guid of page by its index
        /// </summary>
        /// <param name="pageIndex">Page idnex.</param>
        /// <returns>Page's guid.</returns>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public Guid GetIdentifierByIndexInternal(int pageIndex)
        {
            lock (_lock)
                return _pages[pageIndex];
        }

        /// <summary>
        /// Obtains page object by guid of page.
        /// </summary>
        /// <param name="pageIdentifier">Page's guid.</param>
        /// <returns>Required page object.</returns>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public Page GetPageByIdentifierInternal(Guid pageIdentifier)
        {
            lock (_lock)
                return _pagePool[pageIdentifier];
        }

        #region IList interface members

        /// <summary>Adds the specified <see cref="Page"/> object to the collection.</summary>
		/// <param name="value">Page that you are adding to the collection.</param>
		/// <returns>The index of the added page in the collection.</returns>
		public int Add(object value)
		{
			return Add((Page)value);
		}

		/// <summary>Checks whether the specified <see cref="Page"/> object is a part of the collection.</summary>
		/// <param name="value">Page that the method checks. </param>
		/// <returns><b>True</b> if page is a part of the collection and <b>false</b> otherwise.</returns>
		public bool Contains(object value)
		{
			return Contains((Page)value);
		}
		
		/// <summary>Removes all <see cref="Page"/> objects from the collection.</summary>
		public void Clear()
		{
            lock (_lock)
            {
                _pages.Clear();

                _pagePool.Clear();

                if (_resources != null)
                    _resources.Clear();

                InitializePagePool(_document);

                OnChanged();
                OnPagesChanged(null, PagesAction.Clear);
            }
		}

		/// <summary>Gets the index of the specified <see cref="Page"/> object.</summary>
		/// <param name="value">Page that the method gets the index for.</param>
		/// <returns>Index of the page.</returns>
		public int IndexOf(object value)
		{
			return IndexOf((Page)value);
		}

		/// <summary>
		/// Inserts the specified <see cref="Page"/> object in the collection.
		/// </summary>
		/// <param name="index">Index where the page will be inserted in the collection.</param>
		/// <param name="value">Page that you are inserting in the collection.</param>
		public void Insert(int index, object value)
		{
			Insert(index, (Page)value);
		}

		/// <summary>Removes the specified <see cref="Page"/> object.</summary>
		/// <param name="value">Page that you are removing from the collection.</param>
		public void Remove(object value)
		{
			Remove((Page)value);
		}

		#endregion

		#region Strongly typed accessors

		/// <summary>
		/// Checks whether the specified page is a part of the collection.
		/// </summary>
		/// <param name="value">Page that the method checks.</param>
		/// <returns><b>true</b> if page is a part of the collection and <b>false</b> otherwise.</returns>
		public bool Contains(Page value)
		{
            lock (_lock)
            {
                return value != null && _pages.Contains(value.Identifier);
            }
		}

        /// <summary>Gets the index of the specified page.</summary>
		/// <param name="value">Page that the method gets the index for.</param>
		/// <returns>Index of the page, or <b>-1</b> if page was not found.</returns>
		public int IndexOf(Page value)
		{
		    if (value == null)
                return -1;
            lock (_lock)
            {
                return _pages.IndexOf(value.Identifier);
			}
		}
        
	    /// <summary>Adds the specified page to the collection.</summary>
		/// <param name="value">Page that you are adding to the collection.</param>
		/// <returns>The number of the inserted page in the collection.</returns>
		public int Add(Page value)
		{
		    if (value == null)
                throw new ArgumentNullException("value");
            int count;
		    lock (_lock)
		    {
                var identifier = value.Identifier;
		        count = _pages.Count;
                _pages.Add(identifier);
                if (!_pagePool.ContainsKey(identifier))
                    _pagePool.Add(identifier, value);
                value.MergeInto(this);
            }
            OnChanged();
            OnPagesChanged(value, PagesAction.Add);
		    return count;
		}

		/// <summary>Adds the range of pages to the collection.</summary>
		/// <param name="pages">Array of pages to add to the collection.</param>
		public void AddRange(Page[] pages)
		{
			foreach (Page p in pages)
				Add(p);
		}

		/// <summary>Adds the range of pages to the collection.</summary>
		/// <param name="pages">Array of page collection to add to the collection.</param>
		public void AddRange(PagesCollection pages)
		{
			foreach (Page p in pages)
				Add(p);
		}

		/// <summary>Inserts the page in the specified position in the collection.</summary>
		/// <param name="index">Index where new page should be inserted.</param>
		/// <param name="value">Page to insert.</param>
		public void Insert(int index, Page value)
		{
		    if (value == null)
                throw new ArgumentNullException("value");
            lock (_lock)
            {
                var identifier = value.Identifier;
                _pages.Insert(index, identifier);
                if (!_pagePool.ContainsKey(identifier))
                    _pagePool.Add(identifier, value);
                value.MergeInto(this);
            }
            OnChanged();
            OnPagesChanged(value, PagesAction.Insert);
		}

        /// <summary>
        /// Inserts several pages into specified place in the collection.
        /// </summary>
        /// <param name="index">Index of page before which pages will be inserted.</param>
        /// <param name="pages">Pages to insert.</param>
        public void InsertRange(int index, PagesCollection pages)
        {
            lock (_lock)
            {
                foreach (var pg in pages)
                {
                    Insert(index, pg);
                    ++index;
                }
            }
        }

        /// <summary>
        /// Inserts several pages into specified place in the collection.
        /// </summary>
        /// <param name="index">Index of page before which pages will be inserted.</param>
        /// <param name="pages">Pages to insert.</param>
        public void InsertRange(int index, Page[] pages)
        {
            lock (_lock)
            {
                foreach (var pg in pages)
                {
                    Insert(index, pg);
                    ++index;
                }
            }
        }

        /// <summary>
        /// Inserts one new page at specified index in the collection.
        /// </summary>
        /// <param name="index">Index of page before which new pages will be inserted.</param>
        /// <returns>Inserted page.</returns>
        public Page InsertNew(int index)
        {
            var page = new Page();
            Insert(index, page);
            return page;
        }

        /// <summary>
        /// Removes the specified page from the collection.
        /// </summary>
        /// <param name="page">The page to remove.</param>
        public void Remove(Page page)
        {
            if (page == null) return;
            lock (_lock)
            {
                var id = page.Identifier;
                var index = IndexOf(page);
                if (index < 0) return;
                _pages.RemoveAt(index);
                if (!_pages.Contains(id))
                {
                    page.RemoveResources();
                    _pagePool.Remove(id);
                }
                OnChanged();
                OnPagesChanged(page, PagesAction.Remove);
            }
        }

		/// <summary>Gets the page range - the collection of pages - defined by its index and count.</summary>
		/// <remarks>Creates a new <see cref="PagesCollection"/> object of the specified size based on the original collection.</remarks>
		/// <param name="index">The index that defines the location of the range.</param>
		/// <param name="count">The pages count for the range.</param>
		/// <returns>The page range.</returns>
		/// <exception cref="ArgumentOutOfRangeException">Combination of the index and count arguments is out of the range of the PagesCollection.</exception>
		public PagesCollection GetRange(int index, int count)
		{
			if (index < 0 || index + count > _pages.Count)
				throw new ArgumentOutOfRangeException("index", "The combination of the index and count value are out of the range of the PagesCollection");
            var result = new PagesCollection();
            lock (_lock)
            {
                for (var i = index + count; index < i; ++index)
                {
                    var pg = this[index];
                    result._pages.Add(pg.Identifier);
                    result._pagePool.Add(pg.Identifier, pg);
                }
            }
            return result;
        }

        #endregion

        #region Misc

        /// <summary>
        /// Raises the <see cref="Changed"/> event.
        /// </summary>
        protected virtual void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        private void OnPagesChanged(Page page, PagesAction action)
        {
            var handler = PagesChanged;
            if (handler != null)
            {
                handler(this, new PagesChangedEventArgs(page, action));
            }
        }

        /// <summary>
        /// Creates a new <see cref="PagesCollection"/> object and copies it to the newly created object.
        /// </summary>
        /// <returns>The cloned collection.</returns>
        public object Clone()
        {
            var clone = new PagesCollection();
            foreach (Page pg in this)
                clone.Add(pg.Clone() as Page);
            if (_fonts != null)
            {
                clone._fonts = new FontsCollection();
                foreach (Font font in _fonts)
                    clone._fonts.Add(font.Clone() as Font);
            }
            clone._eval = _eval;
            clone._aGuid = _aGuid;
            clone._asyncPageIndex = _asyncPageIndex;
            clone._asyncPagesCount = _asyncPagesCount;
            clone._asyncTocFlag = _asyncTocFlag;
            clone._asyncPageSize = _asyncPageSize;
            clone._fileVersion = _fileVersion;
            return clone;
        }
        #endregion

        /// <summary>
        /// Copies the collection to the specified array.
        /// </summary>
        /// <param name="array">The target array to copy to.</param>
        /// <param name="index">The starting index for the target array.</param>
        public void CopyTo(Array array, int index)
        {
            lock (_lock)
            {
                for (var i = 0; i < Count; ++i)
                {
                    array.SetValue(this[i], index + i);
                }
            }
        }

        /// <summary>
        /// Copies the collection to the specified array.
        /// </summary>
        /// <param name="values">The target array to copy to.</param>
        /// <param name="index">The starting index for the target array.</param>
        public void CopyTo(Page[] values, int index)
        {
            lock (_lock)
            {
                for (var i = 0; i < Count; ++i)
                    values[index + i] = this[i];
            }
        }

        /// <summary>
		/// Gets the number of the items in the collection.
		/// </summary>
		public int Count
        {
            get { return _pages.Count; }
        }

        /// <summary>
		/// Gets the object that can be used to synchronize the access to the collection.
		/// </summary>
		public object SyncRoot
        {
            get { return _lock; }
        }

        /// <summary>
		/// Gets the value indicating whether the collection is thread safe.
		/// </summary>
		public bool IsSynchronized
        {
            get { return true; }
        }

        internal DiskCache<Guid, Page> DiskCacheInternal
        {
            get { return _diskCache; }
        }

        internal string DiskCacheLocationInternal
        {
            get { return _cacheLocation; }
        }

        /// <summary>
        /// Purges the resource cache of this ResourceManager.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void InternalPurgeImageResources()
        {
            if (_disposed) return;
            Resources.PurgeGdiCache();
        }

        //Raise OnChanged and OnPagesChanged eventes since bookmark operation is compicated.
        internal void TriggerBookmarkEvent(Page value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            OnChanged();
            OnPagesChanged(value, PagesAction.Insert);
        }
    }

    /// <summary>
    /// Keeps pages in memory and moves purged pages to the disk cache,
    /// from which they are loaded again when requested.
    /// </summary>
    internal sealed class PagePool : GenericCache<Guid, Page>
    {
        private sealed class PagePoolNode : CacheNode<Guid, Page>
        {
            public PagePoolNode(Guid key, Page value) : base(key, value)
            {
            }

            public override long SpaceUsed
            {
                get { return 1; }
            }
        }

        internal sealed class PagePoolNodeFactory : CacheNodeFactory<Guid, Page>
        {
            private PagePoolNodeFactory() { }

            public override CacheNode<Guid, Page> CreateNew(Guid key, Page node)
            {
                return new PagePoolNode(key, node);
            }

            public static readonly CacheNodeFactory<Guid, Page> Instance = new PagePoolNodeFactory();
        }

        private const double DefaultFillFactor = 0.7;
        private const int MaxPages = 1000000;
        internal const int DefaultPagePoolSize = 100;
        private readonly IDictionary<Guid, WeakReference> _alivePages;
        private readonly DiskCache<Guid, Page> _diskCache;
        private readonly IDictionary<Guid, int> _generationStored;

        public PagePool(DiskCache<Guid, Page> diskCache)
            : base(DefaultFillFactor, (diskCache == null ? MaxPages :
                DefaultPagePoolSize), PagePoolNodeFactory.Instance)
        {
            _alivePages = new Dictionary<Guid, WeakReference>();
            _diskCache = diskCache;
            _generationStored = new Dictionary<Guid, int>();
        }

        protected override void OnPurgeItem(CacheNode<Guid, Page> node)
        {
            base.OnPurgeItem(node);
            var pg = node.Value;
            if (_diskCache == null)
            {
                throw new InvalidOperationException("pages cache exceeds all limits");
            }
            _alivePages[node.Key] = new WeakReference(pg);
            if (_diskCache.Contains(node.Key))
            {
                // Check whether cached version is outdated
                if (!IsCacheOutdated(node.Key, pg)) return;
                _diskCache.Remove(node.Key);
            }
            _diskCache.Add(node.Key, pg);
            _generationStored[node.Key] = pg.Generation;
        }

        private bool IsCacheOutdated(Guid id, Page page)
        {
            int gen;
            return !_generationStored.TryGetValue(id, out gen) || gen < page.Generation;
        }

        protected override void OnFetchItem(Guid key, out Page value)
        {
            base.OnFetchItem(key, out value);
            WeakReference wr;
            // The target is read once, so a collection between a check and the read cannot
            // give null.
            if (_alivePages.TryGetValue(key, out wr) && wr.Target is Page alive)
            {
                value = alive;
                return;
            }
            if (_diskCache == null)
            {
                return;
            }
            _diskCache.Get(key, out value);
            _alivePages[key] = new WeakReference(value);
        }
    }

    internal sealed class PagesChangedEventArgs : EventArgs
    {
        private readonly Page _page;
        private readonly PagesAction _action;

        public PagesChangedEventArgs(Page page, PagesAction action)
        {
            _page = page;
            _action = action;
        }

        /// <summary>
        /// Page that has beed removed or inserted.
        /// </summary>
        public Page Page
        {
            get { return _page; }
        }

        public PagesAction Action
        {
            get { return _action; }
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            var rhs = (PagesChangedEventArgs)obj;
            return _action == rhs.Action;
        }

        public override int GetHashCode()
        {
            return (int) _action;
        }
    }
}
