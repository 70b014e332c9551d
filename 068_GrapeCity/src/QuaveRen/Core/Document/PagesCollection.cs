using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using GrapeCity.QuaveRen.Core.Document.ResourceStorage;
using GrapeCity.QuaveRen.Document.Section.ResourceStorage;
using ResourceManager = GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceManager;
using GrapeCity.QuaveRen.Core.Document.Support;
using GrapeCity.QuaveRen.Document.Section;

// ReSharper disable ForCanBeConvertedToForeach
namespace GrapeCity.QuaveRen.Core.Document
{
    /// <summary>
    /// Collection of pages in an QuaveRen document.
    /// </summary>
    /// <remarks>
    /// It works like a synchronized list. In addition to IList,
    /// it has the <see cref="Fonts"/> collection, and <see cref="Resources"/>.
    /// All the pages in the collection should not belong to any other document;
    /// it would be an error if you try to insert a page into a different document.
    /// </remarks>
    /// <typeparam name="T">Type of the pages contained in the collection.</typeparam>
    public class PagesCollection<T> : IPagesCollection<T>, IList, ICollection, IEnumerable, IDisposable, ICloneable, IPageContext where T : Page, new()
    {
        /// <summary>
        /// Guid representing Pages Chunk, which contains font collection, bookmarks, images and preload info (2.0)
        /// </summary>
        internal static readonly Guid GuidSnapShot =
            new Guid(0xB89FC5C0, 0x9E3B, 0x11D1, 0x8B, 0x9A, 0x32, 0xA7, 0x46, 0x00, 0x00, 0x00);
        /// <summary>
        /// Guid representing Pages Chunk, which contains complex formatting (2.5)
        /// </summary>
        internal static readonly Guid GuidSnapShot2 =
            new Guid(0x351F8704, 0xA6DD, 0x41DA, 0xB6, 0xEB, 0xC7, 0x29, 0x2D, 0x2E, 0x25, 0xC2);
        private FontsCollection _fonts;

        private short? _fileVersion = null;

        private Guid _aGuid;
        private uint _asyncPagesCount;
        private uint _asyncPageIndex;
        private uint _asyncPageSize;
        private short _asyncTocFlag;

        // The reference to the owner document
        internal DocumentBase<T> _document;

        private bool _disposing;

        private bool _disposed;

        /// <summary>The key pattern for passwords.</summary>
        private static readonly short[] KeyPattern =
            new short[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        private ResourceManager _resources;
        private Page.EvaluationLevel _eval;

        /// <summary>
        /// Gets the document owning the pages collection.
        /// </summary>
        public IDocument<T> Document => this._document;

        /// <summary>
        /// Gets an identifier for the source document's file format. This is null if
        /// this <see cref="PagesCollection{T}"/> is not connected to a <see cref="IDocument{T}"/>;
        /// or that document is dynamic.
        /// </summary>
        public short? FileVersion
        {
            get { return this._fileVersion; }
            internal set { this._fileVersion = value; }
        }

        internal Page.EvaluationLevel Eval
        {
            get => this._eval;
            set => this._eval = value;
        }
        Page.EvaluationLevel IPageContext.Eval
        {
            get => this.Eval;
            set => this.Eval = value;
        }
        internal bool IsEval => this._eval > Page.EvaluationLevel.None;

        internal bool IsPro => this._eval == Page.EvaluationLevel.ProfessionalEditionRequired;

        private WeakDiskCache<T> _pagePool;

        private readonly IList<Guid> _pages; // List of Guids- identifiers
        private ChangedEventHandler _changed;
        private EventHandler<PagesChangedEventArgs> _pagesChanged;

        /// <summary>
        /// This event is raised when an item is fetched from disk
        /// </summary>
        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        ]
        public event EventHandler FetchItem
        {
            add { this._pagePool.FetchItem += value.Invoke; }
            // ReSharper disable once ValueParameterNotUsed
            remove { }
        }

        /// <summary>
        /// This event is raised <see cref="Page"/> is added, removed or moved.
        /// </summary>
        public event ChangedEventHandler Changed
        {
            add
            {
                ChangedEventHandler originalEventHandler;
                ChangedEventHandler eventToBeCombined = this._changed;
                do
                {
                    originalEventHandler = eventToBeCombined;
                    ChangedEventHandler eventToBeRemoved = (ChangedEventHandler)Delegate.Combine(originalEventHandler, value);
                    eventToBeCombined = Interlocked.CompareExchange(ref this._changed, eventToBeRemoved, originalEventHandler);
                } while (eventToBeCombined != originalEventHandler);
            }
            remove
            {
                ChangedEventHandler originalEventHandler;
                ChangedEventHandler eventToBeCombined = this._changed;
                do
                {
                    originalEventHandler = eventToBeCombined;
                    ChangedEventHandler eventToBeRemoved = (ChangedEventHandler)Delegate.Remove(originalEventHandler, value);
                    eventToBeCombined = Interlocked.CompareExchange(ref this._changed, eventToBeRemoved, originalEventHandler);
                } while (eventToBeCombined != originalEventHandler);
            }
        }

        // ReSharper disable once InconsistentNaming
        internal event EventHandler<PagesChangedEventArgs> PagesChanged
        {
            add {
                EventHandler<PagesChangedEventArgs> originalEventHandler;
                EventHandler<PagesChangedEventArgs> eventToBeCombined = this._pagesChanged;
                do {
                    originalEventHandler = eventToBeCombined;
                    EventHandler<PagesChangedEventArgs> eventToBeRemoved = (EventHandler<PagesChangedEventArgs>)Delegate.Combine(originalEventHandler, value);
                    eventToBeCombined = Interlocked.CompareExchange(ref this._pagesChanged, eventToBeRemoved, originalEventHandler);
                } while (eventToBeCombined != originalEventHandler);
            }
            remove {
                EventHandler<PagesChangedEventArgs> originalEventHandler;
                EventHandler<PagesChangedEventArgs> eventToBeCombined = this._pagesChanged;
                do {
                    originalEventHandler = eventToBeCombined;
                    EventHandler<PagesChangedEventArgs> eventToBeRemoved = (EventHandler<PagesChangedEventArgs>)Delegate.Remove(originalEventHandler, value);
                    eventToBeCombined = Interlocked.CompareExchange(ref this._pagesChanged, eventToBeRemoved, originalEventHandler);
                } while (eventToBeCombined != originalEventHandler);
            }
        }
        event EventHandler<PagesChangedEventArgs> IPageContext.PagesChanged { add => this.PagesChanged += value; remove => this.PagesChanged -= value; }

        protected readonly object _lock = new object();
        private string _cacheLocation = string.Empty;
        private DiskCache<Guid, T> _diskCache = null;

        #region ctors ////////////////////////////////////////////////////////////////

        /// <summary>
        /// Creates an instance that is no associated with any document. Used for instance in Clone Report.
        /// </summary>
        public PagesCollection()
        {
            this._pages = new List<Guid>();
            this._pagePool = new WeakDiskCache<T>(null);
        }

        /// <summary>
        /// Creates link to <see cref="IDocument{T}"/>.
        /// </summary>
        public PagesCollection(DocumentBase<T> document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(35243));
            }
            this._document = document;
            this._pages = new List<Guid>();
            this._pagePool = new WeakDiskCache<T>(null);
        }
        #endregion

        /// <summary>
        /// Adds page to pagesAllocatedInPagePool list and load page through _pagePool.
        /// </summary>
        /// <param name="k">page Guid</param>
        /// <param name="v">Page object</param>
        protected void Add(Guid k, T v)
        {
            this._pages.Add(k);
            this._pagePool.Add(k, v);
        }


        void InitializePagePool(DocumentBase<T> document)
        {
            if (this._disposing || this._disposed)
            {
                return;
            }

            if (document?.IsDisposed ?? false)
            {
                return;
            }

            if (this._pagePool != null && this._pagePool.Policy.ItemCount > 0)
            {
                throw new InvalidOperationException(ResourceStrings.GetString(35234));
            }

            this._diskCache?.Dispose();

            IBinaryPersist<T> cacheToDiskResourceManager;
            if (document?.CacheToDiskEnabled ?? false)
            {
                cacheToDiskResourceManager = Page.CreatePersister<T>(this, document.ImagePersistence, document.DocumentVersion);
                this._cacheLocation = document.CacheToDiskLocation;
                this._diskCache = new DiskCache<Guid, T>(this._cacheLocation, cacheToDiskResourceManager);
            }
            else
            {
                this._cacheLocation = string.Empty;
                this._diskCache = null;
            }
            this._pagePool = new WeakDiskCache<T>(this._diskCache);
        }

        internal void CheckReinitializePagePool()
        {
            if (this._document == null)
            {
                return;
            }

            if (this._document.CacheToDiskEnabled != (this._diskCache != null)
                || (this._diskCache != null && this._document.CacheToDiskLocation != this._cacheLocation))
            {
                // cache to disk changed
                // save pages
                T[] pages = new T[Count];
                for (int i = 0; i < Count; i++)
                {
                    pages[i] = (T)this[i];
                }

                // initialize pool with new value
                this._pagePool.Clear();
                this.InitializePagePool(this._document);

                // add all pages back
                foreach (T page in pages)
                {
                    this._pagePool.Add(page.Identifier, page);
                }

            }
        }
        /// <summary>
        /// Releases memory all memory used
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Normal Dispose implementation that can be called by either the Dispose or Finalizer methods
        /// </summary>
        /// <param name="disposing">true if calling from the Dispose method, false if being called as the object
        /// is finalized</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Release managed resources
            if (disposing)
            {
                #region Dispose contents of the collection
                this._disposing = true;

                foreach (object o in this)
                {
                    ((T)o).Dispose();
                }

                Clear();

                if (_diskCache != null)
                {
                    _diskCache.Dispose();
                    _diskCache = null;
                }
                #endregion

                _resources?.Dispose();

                _fonts?.Dispose();
                _fonts = null;

                this._disposed = true;
            }
        }

        #region ArrayList stuff //////////////////////////////////////////////////////

        /// <summary>
        /// Gets enumerator for the pages.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        #endregion

        /// <summary>
        /// Gets <see cref="ResourceManager"/> for images.
        /// </summary>
        internal ResourceManager Resources => this._resources ?? (this._resources =
                new ResourceManager(this._document == null
                    ? ResourceStorageOptions.DefaultOptionsNoCache
                    : this._document.GetResourceStorageOptions()));
        ResourceManager IPageContext.Resources => this.Resources;

        /// <summary>
        /// Collection of fonts that this report uses.
        /// </summary>
        public FontsCollection Fonts => this._fonts ?? (this._fonts = new FontsCollection());

        /// <summary>
        /// Loads page designs from stream.
        /// </summary>
        internal void Load(BinaryReader reader, IImagePersistenceService imagePersistenceService)
        {
            if (this._document?.CacheToDiskEnabled ?? false)
            {
                this._resources = null;
            }

            this._aGuid = GuidPersistence.ReadGuid(reader);

            if (GuidSnapShot2.CompareTo(this._aGuid) != 0 && GuidSnapShot.CompareTo(this._aGuid) != 0)
            {
                throw new ApplicationException(ResourceStrings.GetString(35204));
            }

            uint t;
            int rl = 0;
            short fileVersion = reader.ReadInt16();

            if (fileVersion > 13)
            {
                throw new ApplicationException(
                    string.Format(
                        ResourceStrings.GetString(35280),
                        (short)13));
            }

            if (fileVersion > 12)
            {
                var x = reader.ReadInt32();
                if (this._document != null) this._document.RenderingInformation = x;
            }

            uint count = reader.ReadUInt32();

            if (count != 0) // Newly added. If page count is zero then do  not read fonts
            {
                this.Fonts.ReadFonts(reader);
            }

            if (GuidSnapShot2 == this._aGuid && reader.ReadBoolean())
            {
                if (this._document == null)
                {
                    throw new ApplicationException(ResourceStrings.GetString(36363));
                }
                short passwordLength = reader.ReadInt16();
                char[] passwordChars = reader.ReadChars(passwordLength / 2);
                int i1 = 0, j1 = 0;
                while (i1 < passwordChars.Length && passwordChars[i1] != 0)
                {
                    passwordChars[i1] = (char)(KeyPattern[j1] ^ (passwordChars[i1] - 1));
                    i1++;
                    j1++;
                    if (8 == j1)
                    {
                        j1 = 0;
                    }
                }

                var decriptedPass = new string(passwordChars);
                if (string.Compare(decriptedPass, this._document.Password, false, System.Globalization.CultureInfo.InvariantCulture) != 0)
                {
                    throw new ApplicationException(GrapeCity.QuaveRen.Core.Document.Resources.PasswordsDoNotMatch);
                }
            }

            // start fresh
            Clear();
            this._fileVersion = fileVersion;

            for (int j = 0; j < (long)count; j++)
            {
                reader.ReadUInt32(); // Page Size

                T page = new T {Fonts = this.Fonts, Resources = this.Resources};
                page.Load(reader, fileVersion, imagePersistenceService);

                Add(page);
            }

            short tocFlag = reader.ReadInt16();
            if (1 == tocFlag)
            {
                this._document?.Bookmarks.LoadToc(reader, this);
            }
            else if (2 == tocFlag)
            {
                while (true)
                {
                    VariableLengthCodec.ReadVariableLength(reader, out t, out rl);
                    if (t == 0)
                    {
                        break;
                    }

                    if (t == 1)
                    {
                        this._document?.Bookmarks.LoadToc(reader, this);
                    }
                    else
                    {
                        if (rl < 0)
                        {
                            throw new Exception(ResourceStrings.GetString(36429));
                        }

                        if (rl > 0)
                        {
                            reader.ReadBytes(rl);
                        }
                    }
                }
            }

        }

        internal void SetFonts(FontsCollection fonts)
        {
            this._fonts = fonts;
        }

        internal bool AsynchronousLoad(BinaryReader reader, bool finished, ref ItemState theLoadState, IImagePersistenceService imagePersistenceService)
        {
            bool result = true;
            // only loop while we have enugh data in the buffer to do something and if we aren't already finished
            while (result && ItemState.Finished != theLoadState)
            {
                try
                {
                    switch (theLoadState)
                        {
                            case ItemState.ReadGuid: ////////////////////////// ReadGuidFromBuffer
                                this._aGuid = GuidPersistence.ReadGuid(reader);
                                theLoadState = ItemState.ReadFileVersion;
                                break;
                            case ItemState.ReadFileVersion: ////////////////////////// ReadFileVersion
                                this._fileVersion = reader.ReadInt16();

                                var fileVersion = this._fileVersion;
                                if (fileVersion > 13)
                                {
                                    result = false;
                                    break;
                                }

                                theLoadState = ItemState.ReadPageCount;
                                break;
                            case ItemState.ReadPageCount: ////////////////////////// ReadPageCount
                                this._asyncPagesCount = reader.ReadUInt32();
                                this._asyncPageIndex = 0;
                                theLoadState = ItemState.ReadFonts;
                                break;
                            case ItemState.ReadFonts: ////////////////////////// ReadFonts
                                if (this._asyncPagesCount != 0) // If page count is zero then do not read fonts
                                {
                                    this.Fonts.ReadFonts(reader);
                                }
                                theLoadState = ItemState.ReadPassword;
                                break;
                            case ItemState.ReadPassword: ////////////////////////// ReadPassword
                                if (GuidSnapShot2 == this._aGuid && reader.ReadBoolean())
                                {
                                    if (this._document == null)
                                    {
                                        throw new ApplicationException(ResourceStrings.GetString(36526));
                                    }
                                    short passwordLength = reader.ReadInt16();
                                    char[] passwordChars = reader.ReadChars(passwordLength / 2);
                                    int i = 0, j = 0;
                                    while (i < passwordChars.Length && passwordChars[i] != 0)
                                    {
                                        passwordChars[i] = (char)(KeyPattern[j] ^ (passwordChars[i] - 1));
                                        i++;
                                        j++;
                                        if (8 == j)
                                        {
                                            j = 0;
                                        }
                                    }

                                    var decriptedPass = new string(passwordChars);
                                    if (string.Compare(decriptedPass, this._document.Password, false, System.Globalization.CultureInfo.InvariantCulture) != 0)
                                    {
                                        throw new ApplicationException(GrapeCity.QuaveRen.Core.Document.Resources.PasswordsDoNotMatch);
                                    }
                                }
                                theLoadState = this._asyncPagesCount != 0 ? ItemState.ReadPageSize : ItemState.ReadTocFlag;
                                break;
                            case ItemState.ReadPageSize:
                                if ((reader.BaseStream.Length - reader.BaseStream.Position) < 4 && !finished)
                                {
                                    result = false;
                                    break;
                                }

                                this._asyncPageSize = reader.ReadUInt32() + 128;
                                theLoadState = ItemState.LoadPage;
                                break;
                            case ItemState.LoadPage: ////////////////////////// LoadPage
                                if ((reader.BaseStream.Length - reader.BaseStream.Position) < this._asyncPageSize && !finished)
                                {
                                    result = false;
                                    break;
                                }

                                var page = new T();
                                page.Resources = Resources;
                                page.Load(reader, this.FileVersion ?? 13, imagePersistenceService);
                                Add(page);

                                this._asyncPageIndex++;

                                if (this._asyncPageIndex < this._asyncPagesCount)
                                {
                                    theLoadState = ItemState.ReadPageSize;
                                    break;
                                }

                                theLoadState = ItemState.ReadTocFlag;
                                break;
                            case ItemState.ReadTocFlag:           // ReadTOCFlag
                                this._asyncTocFlag = reader.ReadInt16();
                                theLoadState = ItemState.ReadToc;
                                break;
                            case ItemState.ReadToc:           // if toc then ReadToc Bookmarks
                                if (finished)
                                {
                                    if (1 == this._asyncTocFlag)
                                    {
                                        this._document?.Bookmarks.LoadToc(reader, this);
                                    }
                                    theLoadState = ItemState.Finished;
                                }
                                result = false;
                                break;
                            default:     // ok NotLoaded, ReadyToStart
                                break;
                        }
                }
                catch (EndOfStreamException)
                {
                    // we are out of data, we need to stop and wait for more
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Save this collection to a stream in 2.0 format.
        /// </summary>
        /// <param name="writer">stream to save to</param>
        internal void Save20Format(BinaryWriter writer)
        {
            this.Save(writer, 2, SaveOptions.Normal);
        }

        internal MemoryStream Save20Format()
        {
            MemoryStream buff = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(buff, Encoding.Unicode);
            this.Save20Format(writer);
            return buff;
        }

        internal void Save(BinaryWriter writer, short fileVersion, SaveOptions options)
        {
            this._aGuid = GuidSnapShot2;
            GuidPersistence.WriteGuid(writer, this._aGuid);

            writer.Write(fileVersion);

            if (fileVersion > 12)
            {
                writer.Write(this._document?.RenderingInformation ?? -1);
            }

            uint count = (uint)Count;
            writer.Write(count);

            if (this.IsEval && fileVersion < 3)
            {
                string fontname = GrapeCity.QuaveRen.Core.Document.Resources.SaveVersion;
                this.Fonts.Add(new Font(fontname, 9));
            }

            if (count != 0)
            {
                this.Fonts.WriteFonts(writer, fileVersion);  // only write fonts if we have some pages
            }

            var isPasswordProtected = this._document != null && this._document.Password != null;
            writer.Write(isPasswordProtected);
            if (isPasswordProtected)
            {
                int i = 0, j = 0;
                char[] passwordChars = this._document.Password.ToCharArray();
                char[] encriptedPasswordChars = new char[passwordChars.Length + 1]; // will pad this with a zero terminator
                passwordChars.CopyTo(encriptedPasswordChars, 0);
                encriptedPasswordChars[passwordChars.Length] = (char)0;

                while (encriptedPasswordChars[i] != 0)
                {
                    encriptedPasswordChars[i] = (char)((KeyPattern[j] ^ (encriptedPasswordChars[i])) + 1);
                    i++;
                    j++;
                    if (8 == j)
                    {
                        j = 0;
                    }
                }

                writer.Write((short)(encriptedPasswordChars.Length * 2));
                writer.Write(encriptedPasswordChars);
            }

            var imageIndexMap = new Dictionary<int, int>();
            bool compress = options == SaveOptions.Compressed;
            foreach (T page in this)
            {
                page.Compress = compress;
                page.Save(writer, fileVersion, imageIndexMap);
            }

            short tocFlag = 0;
            if (fileVersion < 3 && this._document != null && this._document.Bookmarks.Count > 0)
            {
                tocFlag = 1;

                writer.Write(tocFlag);
                this._document.Bookmarks.SaveToc(writer);
            }
            else
            {
                writer.Write(tocFlag);
            }
        }

        #region IList Members

        /// <summary>
        /// Removes the page at the given index.
        /// </summary>
        public void RemoveAt(int index)
        {
            this.Remove(this[index]);
        }

        /// <summary>
        /// Gets and sets a page in the collection.
        /// </summary>
        /// <remarks>
        /// Setting a new value to this is NOT allowed.
        /// </remarks>
        object IList.this[int index]
        {
            get
            {
                var page = GetPage(index);
                this._document?.OnNewPage(page);
                return page;
            }
            set => throw new NotSupportedException();
        }

        /// <summary>
        /// Gets and sets a page in the collection.
        /// </summary>
        /// <remarks>
        /// Setting a new value to this is NOT allowed.
        /// </remarks>
        public T this[int index]
        {
            get
            {
                var page = GetPage(index);
                this._document?.OnNewPage(page);
                return page;
            }
        }

        /// <summary>
        /// Gets whether the collection is read-only.
        /// </summary>
        public bool IsReadOnly => false;

        /// <summary>
        /// Gets whether the collection has a fixed size.
        /// </summary>
        public bool IsFixedSize => false;

        private T GetPage(int index)
        {
            lock (this._lock)
            {
                if ((index < 0) || (index >= Count))
                {
                    throw new ArgumentOutOfRangeException(ResourceStrings.GetString(36580));
                }
                Guid id = this._pages[index];
                return this._pagePool[id];
            }
        }

        internal void AddToPagePool(T page)
        {
            lock (this._lock)
            {
                if (this._pagePool.ContainsKey(page.Identifier)) return;
                this._pagePool.Add(page.Identifier, page);
            }
        }

        /// <summary>
        /// Gets the identifier of the page at the given index.
        /// </summary>
        /// <param name="pageIndex"></param>
        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        ]
        public Guid GetIdentifierByIndexInternal(int pageIndex)
        {
            lock (this._lock)
            {
                return this._pages[pageIndex];
            }
        }

        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        ]
        public T GetPageByIdentifier(Guid pageIdentifier)
        {
            lock (this._lock)
            {
                return this._pagePool[pageIdentifier];
            }
        }
        /// <summary>
        /// This is implemented by Add(Page value)..
        /// </summary>
        public int Add(object value)
        {
            return Add((T)value);
        }

        /// <summary>
        /// This is implemented by Contains(Page value)..
        /// </summary>
        public bool Contains(object value)
        {
            return Contains((T)value);
        }

        /// <summary>
        /// Clears the all the pages of this <see cref="Document"/>.
        /// </summary>
        public void Clear()
        {
            lock (this._lock)
            {
                this._pages.Clear();
                this._pagePool.Clear();
                this._fileVersion = null;
                if (this._resources != null)
                {
                    this._resources.Clear();
                }
                this.InitializePagePool(this._document);
                OnChanged();
                OnPagesChanged(default(T), PagesAction.Clear);
            }
        }

        /// <summary>
        /// This is implemented by IndexOf(Page value)..
        /// </summary>
        public int IndexOf(object value)
        {
            return IndexOf((T)value);
        }

        /// <summary>
        /// This is implemented by Insert(int index, Page value)..
        /// </summary>
        public void Insert(int index, object value)
        {
            Insert(index, (T)value);
        }

        /// <summary>
        /// This is implemented by Remove(Page value).
        /// </summary>
        public void Remove(object value)
        {
            Remove((T)value);
        }
        #endregion


        /// <summary>
        /// Determines if the collection contains the given page.
        /// </summary>
        public bool Contains(T value)
        {
            lock (this._lock)
            {
                return value != null && this._pages.Contains(value.Identifier);
            }
        }

        ///<summary>Returns the index of a page in the collection. -1 if not found.</summary>
        ///<param name="value">A <see cref="Page"/> in the collection.</param>
        public int IndexOf(T value)
        {
            if (value == null)
            {
                return -1;
            }
            lock (this._lock)
            {
                return this._pages.IndexOf(value.Identifier);
            }
        }

        /// <summary>
        /// Adds a new page to the collection; return the index of it.
        /// </summary>
        public int Add(T value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(36570));
            }

            int index;
            lock (this._lock)
            {
                Guid id = value.Identifier;
                index = this._pages.Count;
                this._pages.Add(id);
                if (!this._pagePool.ContainsKey(id))
                {
                    this._pagePool.Add(id, value);
                }

                // Note: this operation should occur after the page is added to the pool.
                value.MergeInto(this);
            }

            OnChanged();
            OnPagesChanged(value, PagesAction.Add);
            return index;
        }

        /// <summary>
        /// Adds a range of new pages to the collection.
        /// </summary>
        public void AddRange(T[] pages)
        {
            foreach (T page in pages)
            {
                Add(page);
            }
        }

        /// <summary>
        /// Adds a range of new pages to the collection.
        /// </summary>
        public void AddRange(PagesCollection<T> pages)
        {
            foreach (T page in pages)
            {
                Add(page);
            }
        }

        /// <summary>
        /// Inserts a new page at the given 0-based position.
        /// </summary>
        public void Insert(int index, T value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(36560));
            }

            lock (this._lock)
            {
                Guid id = value.Identifier;
                this._pages.Insert(index, id);
                if (!this._pagePool.ContainsKey(id))
                {
                    this._pagePool.Add(id, value);
                }

                value.MergeInto(this);
            }
            OnChanged();
            OnPagesChanged(value, PagesAction.Insert);
        }

        /// <summary>
        /// Inserts a new page at the given 0-based position.
        /// </summary>
        public void InsertRange(int index, PagesCollection<T> pages)
        {
            lock (this._lock)
            {
                foreach (T page in pages)
                {
                    Insert(index, page);
                    index++;
                }
            }
        }

        /// <summary>
        /// Inserts a new page at the given 0-based position.
        /// </summary>
        public void InsertRange(int index, T[] pages)
        {
            lock (this._lock)
            {
                foreach (T page in pages)
                {
                    Insert(index, page);
                    index++;
                }
            }
        }
        
        /// <summary>
        /// Inserts a new Page at the given 0-based position.
        /// </summary>
        public T InsertNew(int index)
        {
            T page = new T();
            Insert(index, page);
            return page;
        }

        /// <summary>
        /// Removes a page from the collection. nothing if not found.
        /// </summary>
        public void Remove(T page)
        {
            if (page == null)
            {
                return;
            }
            lock (this._lock)
            {
                Guid id = page.Identifier;

                int index = this.IndexOf(page);
                if (index < 0)
                {
                    return;
                }

                this._pages.RemoveAt(index);
                if (!this._pages.Contains(id))
                {
                    page.RemoveResources();
                    this._pagePool.Remove(id);
                }
                OnChanged();
                OnPagesChanged(page, PagesAction.Remove);
            }
        }

        /// <summary>
        /// This is a simple mechanism to notify objects which use this <see cref="PagesCollection{T}"/>
        /// that the collection has changed so the object can update itself.
        /// </summary>
        protected virtual void OnChanged()
        {
            this._changed?.Invoke(this, EventArgs.Empty);
        }

        private void OnPagesChanged(T page, PagesAction action)
        {
            var handler = this._pagesChanged;
            handler?.Invoke(this, new PagesChangedEventArgs(page, action));
        }
        #region ICloneable ..

        /// <summary>
        /// Let the subclasses implement cloning.
        /// </summary>
        protected void FillCloneCore(PagesCollection<T> clone)
        {
            foreach (T page in this)
            {
                clone.Add(page.Clone() as Page);
            }

            if (this._fonts != null)
            {
                clone._fonts = new FontsCollection();
                foreach (Font font in this._fonts)
                {
                    clone._fonts.Add(font.Clone() as Font);
                }
            }

            clone._eval = this._eval;
            clone._aGuid = this._aGuid;
            clone._fileVersion = this._fileVersion;
            clone._asyncPageIndex = this._asyncPageIndex;
            clone._asyncPagesCount = this._asyncPagesCount;
            clone._asyncTocFlag = this._asyncTocFlag;
            clone._asyncPageSize = this._asyncPageSize;
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        public virtual object Clone()
        {
            PagesCollection<T> clone = new PagesCollection<T>();
            this.FillCloneCore(clone);
            return clone;
        }

        /// <summary>
        /// Copy the collection
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            lock (this._lock)
            {
                for (int i = 0; i < Count; i++)
                {
                    array.SetValue(this[i], index + i);
                }
            }
        }

        /// <summary>
        /// Copy the collection
        /// </summary>
        public void CopyTo(T[] values, int index)
        {
            lock (this._lock)
            {
                for (int i = 0; i < Count; i++)
                {
                    values[index + i] = this[i];
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the total number of pages.
        /// </summary>
        public int Count => this._pages.Count;

        /// <summary>
        /// Gets object to view and set lock
        /// </summary>
        public object SyncRoot => this._lock;

        /// <summary>
        /// Gets whether the collection is a synchronized set of pages.
        /// </summary>
        public bool IsSynchronized => true;

        internal DiskCache<Guid, T> DiskCacheInternal => this._diskCache;

        internal string DiskCacheLocationInternal => this._cacheLocation;

        /// <summary>
        /// Since System.Drawing.Image implements IDisposable we need a way to explicitly remove them from memory.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void InternalPurgeImageResources()
        {
            if (this._disposed) return;

            this.Resources.PurgeGdiCache();
        }

        internal void TriggerBookmarkEvent(Page value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(36566));
            }

            OnChanged();
            OnPagesChanged((T) value, PagesAction.Insert);
        }

        void IPageContext.TriggerBookmarkEvent(Page page) => this.TriggerBookmarkEvent(page);
    }
}
