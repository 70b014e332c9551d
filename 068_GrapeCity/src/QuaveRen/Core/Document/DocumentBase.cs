using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Text;
using GrapeCity.QuaveRen.Core.Document.Support;
using GrapeCity.QuaveRen.Document.Section;
using BookmarksCollection = GrapeCity.QuaveRen.Document.Section.BookmarksCollection;

namespace GrapeCity.QuaveRen.Core.Document
{
	/// <summary>
	/// Provides an abstract base class for document models.
	/// </summary>
	public abstract class DocumentBase<PageType>: IDocument<PageType>, IDisposable where PageType: Page, new()
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentBase{T}" /> class.
		/// </summary>
		protected DocumentBase()
		{
		}

		#region Protected Fields

		/// <summary>
		/// This string specifes the location on disk where Reports which are cached to disk should be stored.
		/// </summary>
		protected string cacheToDiskLocation = string.Empty;

		#endregion

		#region Private fields

		private BinaryReader _reader;
		private BookmarksCollection _bookmarks;
		private bool _cacheToDiskEnabled = false;
		private IImagePersistenceService _imagePersistenceService = null;
		private bool _disposed = false;
		private bool _inProgress = false;
		private string _password;
		private UrlDownloader _downloader;
		private int _searchCurrentPageIndex = 0;
		private string _searchText = null;
		private UserPreferences _userPreferences;
		private ItemState _loadState = ItemState.Completed;
		private FindOptions _searchOptions = new FindOptions();
		private FindResult _searchResult = FindResult.BeginningOfPages;
		private short _documentVersion = 12;
		private string _name = "Document";

		#endregion

		#region Public Methods

		/// <summary>
		/// Releases all unmanaged resources associated with the <see cref="DocumentBase"/> object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public event StateChangedHandler StateChanged;

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("This event will be removed in future versions")]
		public event EventHandler SearchResultChanged;

		void RaiseSearchResultChanged()
		{
			var eventHandler = SearchResultChanged;
			if(eventHandler != null)
				eventHandler(this, new EventArgs());
		}
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		[DataMember]
		public virtual byte[] PrinterSettings { get; set; }
		/// <summary>
		/// Returns the name of the document.
		/// </summary>
		public virtual string Name { get => _name; set => _name = value; }
		/// <summary>
		/// Disposes the document.
		/// </summary>
		/// <param name="disposing">true if managed objects should be disposed.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Dispose runs its work only once. Pages, bookmarks and any open download reader are
			// released only when disposing is true, while the options and preferences are dropped
			// in both cases.
			if (!_disposed)
			{
				if (disposing)
				{
					if (Pages != null)
					{
						PagesInternal.Dispose();
					}
					if (_bookmarks != null)
					{
						_bookmarks.Dispose();
						_bookmarks = null;
					}
					if (_reader != null)
					{
						_reader.Close();
					}
				}
				_searchOptions = null;
				// This goes through the property, so a later read of UserPreferences creates a new
				// empty instance instead of returning null.
				UserPreferences = null;
				_disposed = true;
			}
		}

		/// <summary>
		/// Returns true only when a match was found. Reaching either end of the pages counts as
		/// false. The offset always starts at 0, and the stored options are reused.
		/// </summary>
		public bool Find(string searchString, ref int currentIndex)
		{
			float currentOffset = 0;
			FindResult n = Find(searchString, _searchOptions, ref currentIndex, ref currentOffset);
			if (n != FindResult.Found)
				return false;
			return true;
		}

		internal bool FindWithOptions(string searchString, FindOptions options, ref int currentIndex)
		{
			float currentOffset = 0;
			FindResult n = Find(searchString, options, ref currentIndex, ref currentOffset);
			if (n != FindResult.Found)
				return false;
			return true;
		}

		public void ClearFindTextSelection()
		{
			// An index of -1 means no page currently holds a search selection. Resetting to -1
			// also makes the next search with a real index start fresh from the caller's page.
			if (_searchCurrentPageIndex != -1)
			{
				if(Pages != null)
				{
					if (_searchCurrentPageIndex < Pages.Count)
					{
						Pages[_searchCurrentPageIndex].ClearTextSelection();
					}
				}
				_searchCurrentPageIndex = -1;
				RaiseSearchResultChanged();
			}
		}

		/// <summary>
		/// Search the Text property of all visible text boxes in the Document
		/// for a text string
		/// </summary>
		/// <param name="searchString">The string to search for</param>
		public FindResult Find(string searchString, FindOptions options, ref int currentIndex, ref float currentOffset)
		{
			// Only the direction, whole-word and case flags are copied into the stored options.
			// The stored options outlive the call, so later calls compare against them to see
			// whether the direction changed.
			bool reverseChanged = false;
			if (_searchOptions.Reverse != options.Reverse)
			{
				_searchOptions.Reverse = options.Reverse;
				reverseChanged = true;
			}
			_searchOptions.MatchWholeWord = options.MatchWholeWord;
			_searchOptions.MatchCase = options.MatchCase;

			// Initialize the pages to be searched
			if (_searchText == null)
			{
				_searchCurrentPageIndex = currentIndex;
				_searchText = searchString;
			}
			else
			{
				_searchText = searchString;

				// Repeating the search from the page where the last call stopped continues from
				// that state. Any other page index restarts the search at the caller's page and
				// keeps the page's own search position.
				if (_searchCurrentPageIndex == currentIndex)
				{
					// Flipping direction moves the page's item cursor back or forth by one so the
					// next match is found next to the last one in the new direction, not by
					// skipping it.
					if (reverseChanged)
					{
						Page firstPage = (Page)PagesInternal[_searchCurrentPageIndex];
						if (!_searchOptions.Reverse)
							firstPage.SearchCanvasItemsIndex--;
						else
							firstPage.SearchCanvasItemsIndex++;
					}
					switch (_searchResult)
					{
						case FindResult.Found:
						{
							break;
						}
						// After a reverse search ran off the front, a new reverse pass wraps to
						// the last page. A forward pass restarts the current page from its
						// beginning.
						case FindResult.BeginningOfPages:
						{
							if (_searchOptions.Reverse)
								_searchCurrentPageIndex = PagesInternal.Count - 1;
							Page beginningPage = (Page)PagesInternal[_searchCurrentPageIndex];
							beginningPage.SearchInit(_searchOptions.Reverse);
							break;
						}
						// After a forward search ran off the end, a new forward pass wraps to page
						// 0. The stored result is reset, so a further end-of-pages call wraps
						// again instead of stopping.
						case FindResult.EndOfPages:
						{
							_searchResult = FindResult.BeginningOfPages;
							if (!_searchOptions.Reverse)
								_searchCurrentPageIndex = 0;
							Page endPage = (Page)PagesInternal[_searchCurrentPageIndex];
							endPage.SearchInit(_searchOptions.Reverse);
							break;
						}
					}
				}
				else
				{
					_searchCurrentPageIndex = currentIndex;
					_searchText = searchString;
				}
			}
            // The forward loop stops on the first page holding a match. It returns that page
            // through currentIndex, and the page keeps its own position for the next call.
            int PageCount = PagesInternal.Count;
            if (!_searchOptions.Reverse)
            {
                while (_searchCurrentPageIndex < PageCount)
                {
                    Page searchPage = (Page)PagesInternal[_searchCurrentPageIndex];
                    if (searchPage.SearchText(_searchText, _searchOptions.MatchWholeWord, _searchOptions.MatchCase, _searchOptions.Reverse, ref currentOffset))
                    {
                        _searchResult = FindResult.Found;
                        currentIndex = _searchCurrentPageIndex;
                        RaiseSearchResultChanged();
                        return _searchResult;
                    }
                    _searchCurrentPageIndex++;
                    // On running past the last page, the index is clamped to the last page and
                    // EndOfPages is returned. The next call on the same index then wraps to page
                    // 0. For example, with 5 pages the index goes 4 then 5, is clamped back to 4,
                    // and the next call starts at 0.
                    if (_searchCurrentPageIndex >= PageCount)
                    {
                        _searchCurrentPageIndex = PageCount - 1;
                        _searchResult = FindResult.EndOfPages;
                        currentIndex = _searchCurrentPageIndex;
                        RaiseSearchResultChanged();
                        return _searchResult;
                    }

                    Page nextPage = (Page)PagesInternal[_searchCurrentPageIndex];
                    // Each newly entered page is reset for the current direction before it is
                    // searched.
                    nextPage.SearchInit(_searchOptions.Reverse);
                }
            }
            else
            {
                while (_searchCurrentPageIndex > -1)
                {
                    Page searchPage = (Page)PagesInternal[_searchCurrentPageIndex];
                    if (searchPage.SearchText(_searchText, _searchOptions.MatchWholeWord, _searchOptions.MatchCase, _searchOptions.Reverse, ref currentOffset))
                    {
                        _searchResult = FindResult.Found;
                        currentIndex = _searchCurrentPageIndex;
                        RaiseSearchResultChanged();
                        return _searchResult;
                    }
                    _searchCurrentPageIndex--;
                    // In reverse, running past page 0 clamps the index to 0 and returns
                    // BeginningOfPages. The next reverse call then wraps to the last page.
                    if (_searchCurrentPageIndex < 0)
                    {
                        _searchCurrentPageIndex = 0;
                        _searchResult = FindResult.BeginningOfPages;
                        currentIndex = _searchCurrentPageIndex;
                        RaiseSearchResultChanged();
                        return _searchResult;
                    }

                    Page nextPage = (Page)PagesInternal[_searchCurrentPageIndex];
                    nextPage.SearchInit(_searchOptions.Reverse);
                }
            }

            RaiseSearchResultChanged();

			return _searchResult;
		}

		/// <summary>
		/// Creates a new page which will be merged into the current document. This is used by ReportWizard.
		/// </summary>
		/// <returns>The page object.</returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public PageType CreatePage()
		{
			// The new page is merged into the collection and added to the page pool, so it takes
			// part in cache-to-disk handling.
			PageType page = new PageType();
			page.MergeInto(PagesInternal);
			PagesInternal.AddToPagePool(page);
			return page;
		}

		/// <summary>
		/// Document initialization process for working with report.
		/// </summary>
		void Initialize()
		{
			// Reading Bookmarks may create the collection or regenerate it before it is cleared.
			BookmarksCollection bookmarks = Bookmarks;
			if (bookmarks != null)
				bookmarks.Clear();
			PagesInternal.Clear();
			_inProgress = true;
			RaiseInProgressChanged(State.InProgress);
		}
		/// <summary>
		/// Document initialization complete for working with report.
		/// </summary>
		private void Finish()
		{
			// StateChanged fires before _inProgress is cleared, so handlers still see InProgress
			// as true. LoadCompleted fires last.
			RaiseInProgressChanged(State.Completed);
			_inProgress = false;
			OnLoadCompleted();
		}


		/// <summary>
		/// Loads a report synchronously.
		/// </summary>
		/// <param name="stream">Stream object returned by the persistence service providing the report stream.</param>
		/// <param name="imagePersistenceService">Service for providing images.</param>
		public void Load(Stream stream, IImagePersistenceService imagePersistenceService)
		{
			// A URL download still in progress is cancelled first, so its chunks do not feed a
			// second load into the same page collection.
			if(_loadState != ItemState.Completed && _downloader != null)
				_downloader.Cancel();

			try
			{
				// Initialize clears the pages before reading, and the finally block always calls
				// Finish, so InProgress is reset even when reading throws.
				Initialize();
				BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);

				PagesInternal.Load(reader, imagePersistenceService);
				// report version.
				_documentVersion = PagesInternal.FileVersion ?? _documentVersion;
				reader.Close();
			}
			finally
			{
				Finish();
			}
		}

		/// <summary>
		/// Loads a report synchronously from a report document file.
		/// </summary>
		/// <param name="fileName">File from which to load report.</param>
		/// <param name="imagePersistenceService">Service for providing images.</param>
		[FileIOPermission(SecurityAction.Demand)]
		public void Load(string fileName, IImagePersistenceService imagePersistenceService)
		{
			// Read access to the full path is demanded before anything is cleared or the file is
			// opened.
			FileInfo finfo = new FileInfo(fileName);
			FileIOPermission readPermission = new FileIOPermission(FileIOPermissionAccess.Read, finfo.FullName);
			readPermission.Demand();
			if (_loadState != ItemState.Completed && _downloader != null)
				_downloader.Cancel();
			try
			{
				Initialize();
				
				using (FileStream _pstream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
				using (BinaryReader reader = new BinaryReader(_pstream, Encoding.Unicode))
				{
					PagesInternal.Load(reader, imagePersistenceService);
					// report version.
					_documentVersion = PagesInternal.FileVersion ?? _documentVersion;
				}
			}
			finally
			{
				Finish();
			}
		}


		/// <summary>
		/// Load a report via a Url
		/// </summary>
		/// <param name="dataPath">URL Path of the report</param>
		/// <param name="downloadError">Event handler for errors downloading report</param>
		public void LoadFromUrl(string dataPath, IImagePersistenceService imagePersistenceService,
			UrlErrorEventHandler downloadError)
		{
			try
			{
				// Connect and Accept access to the URL are demanded before any download starts.
				// The security exception is rethrown to the caller.
				WebPermission reportPermission = new WebPermission(PermissionState.Unrestricted);
				// Check the Report URL we will be getting data from
				reportPermission.AddPermission(NetworkAccess.Connect, dataPath);
				reportPermission.AddPermission(NetworkAccess.Accept, dataPath);
				reportPermission.Demand();

				if (_loadState != ItemState.Completed && _downloader != null)
					_downloader.Cancel();
				_downloader = new UrlDownloader();

				// initialize the downloaded and download error event handler
				_downloader.ChunkReceived += delegate(object sender, StreamChunkEventArgs e)
				{
					LoadAsync(e.Stream, e.IsLast, imagePersistenceService);
				};
				_downloader.ErrorOccurred += delegate(object sender, UrlErrorEventArgs e)
				{
					if (downloadError != null)
						downloadError(this, e);
				};

				// The state is set to Initializing before the download starts, so the first chunk
				// clears the document and creates the reader.
				LoadState = ItemState.Initializing;
				_downloader.StartDownload(dataPath);
			}
			catch (SecurityException se)
			{
				// The security exceptions that can occur come from not being able 
				// to access the url due to permissions.  The situation can occur 
				// on 
				// Medium trust hosting environments
				throw se;
			}
		}

		internal bool LoadAsync(Stream stream, bool asyncLoad, IImagePersistenceService imagePersistenceService)
		{
			bool finished = false;
			try
			{
				bool load = true;
				// The load state machine keeps running while the page collection reports that more
				// can be read from the chunk at hand. When it returns false, the loop waits for
				// the next downloaded chunk, which calls this method again and resumes from the
				// stored state.
				while (load)
				{
					switch (_loadState)
					{
						case ItemState.Initializing:
						{
							// Initializing clears pages and bookmarks and raises InProgress. This
							// happens once per download, because the state moves on to Started
							// right after.
							Initialize();

							// Only create reader if a stream is given (not <code>null</code>)
							if (stream != null)
							{
								_reader = new BinaryReader(stream, Encoding.Unicode);
								_loadState = ItemState.Started;
								load = PagesInternal.AsynchronousLoad(_reader, asyncLoad, ref _loadState, imagePersistenceService);
							}
							else
							{
								// With no stream there is nothing to read, so the load goes
								// straight to Completed and finishes on the next pass of the loop.
								_loadState = ItemState.Completed;
							}
							break;
						}
						case ItemState.Started:
						case ItemState.LoadingPreferences:
						case ItemState.LoadingFileTime:
						case ItemState.LoadingFileName:
						case ItemState.LoadingInteractiveFormatting:
						case ItemState.LoadingContactInfo:
						case ItemState.LoadingSummaryInfo:
						case ItemState.LoadingProperties:
						{
							load = PagesInternal.AsynchronousLoad(_reader, asyncLoad, ref _loadState, imagePersistenceService);
							// Once the collection reaches Completed, the loop runs one more time
							// so that the Completed case closes the reader and raises the
							// completion events within this same call.
							if (ItemState.Completed == _loadState)
								load = true; //do not break
							break;
						}
						case ItemState.LoadingListFlag:
						{
							load = PagesInternal.AsynchronousLoad(_reader, asyncLoad, ref _loadState, imagePersistenceService);
							if (ItemState.Completed == _loadState)
								load = true; //do not break
							break;
						}
						case ItemState.Completed:
						{
							// Completed closes and drops the reader, which belongs to this
							// document. Finish then clears InProgress and raises LoadCompleted.
							_reader.Close();
							_reader = null;
							Finish();
							load = false;
							break;
						}
					}
				}
			}
			catch
			{
				// Any failure while reading still ends the load, so listeners always receive a
				// Completed state and LoadCompleted.
				Finish();

				// an error occured, this means something may be wrong with the
				// stream, so not much we can do.
			}
			// The result is always false, because finished is never set.
			return finished;
		}

		#endregion

		#region Save Methods

		/// <summary>
		/// Saves a report to a file using the specified format.
		/// </summary>
		/// <param name="fileName">File that will contain the report</param>
		/// <param name="fmt">Report format to use when saving.</param>
		public void Save(string fileName, RdfFormat fmt)
		{
			Save(fileName, fmt, SaveOptions.Normal);
		}

		public void Save(string fileName, RdfFormat fmt, SaveOptions options)
		{
			try
			{
				// Open the file to save and create a binary writer
				FileStream stream = new FileStream(fileName,
					(File.Exists(fileName) ? FileMode.Truncate : FileMode.CreateNew),
					FileAccess.Write, FileShare.Read);
				BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
				switch (fmt)
				{
					case RdfFormat.AR20:
					{
						PagesInternal.Save20Format(writer);
						break;
					}
					case RdfFormat.ARNet:
					{
						PagesInternal.Save(writer, DocumentVersion, options);
						break;
					}
				}
				// Only the stream is closed. The writer is not flushed or closed here.
				stream.Close();
			}
			catch (SecurityException)
			{
			}
		}

		/// <summary>
		/// Saves a report to a file using the byte format as:
		/// 1) Version
		/// 2) MultiPage
		/// 3) Other Properties
		/// </summary>
		/// <param name="fileName">File that will contain the report</param>
		public void Save(string fileName)
		{
			// Open the file to save and create a binary writer
			FileStream stream = new FileStream(fileName,
				(File.Exists(fileName) ? FileMode.Truncate : FileMode.CreateNew),
				FileAccess.Write, FileShare.Read);
			BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);

			PagesInternal.Save(writer, DocumentVersion, SaveOptions.Normal);
			stream.Close();
		}

		/// <summary>
		/// Saves a report to the specified stream using the specified format.
		/// </summary>
		/// <param name="stream">Stream to which the report will be saved.</param>
		/// <param name="fmt">Report format to use when saving.</param>
		public void Save(Stream stream, RdfFormat fmt)
		{
			// With a null stream the report is written into a new memory stream that the caller
			// cannot reach.
			if (stream == null)
				stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
			switch (fmt)
			{
				case RdfFormat.AR20:
				{
					PagesInternal.Save20Format(writer);
					break;
				}
				case RdfFormat.ARNet:
				{
					PagesInternal.Save(writer, DocumentVersion, SaveOptions.Normal);
					break;
				}
			}
		}

		/// <summary>
		/// Saves a report to the specified stream using the specified format.
		/// </summary>
		/// <param name="stream">Stream to which the report will be saved.</param>
		/// <param name="fmt">Report format to use when saving.</param>
		public void Save(Stream stream, RdfFormat fmt, SaveOptions options)
		{
			if (stream == null)
				stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
			switch (fmt)
			{
				case RdfFormat.AR20:
				{
					PagesInternal.Save20Format(writer);
					break;
				}
				case RdfFormat.ARNet:
				{
					PagesInternal.Save(writer, DocumentVersion, options);
					break;
				}
			}
		}

		/// <summary>
		/// Saves a report to the specified stream using the byte format as:
		/// 1) Version
		/// 2) MultiPage
		/// 3) Other Properties
		/// </summary>
		/// <param name="stream">Stream to which the report will be saved.</param>
		public void Save(Stream stream)
		{
			// The writer is not closed, so the caller's stream stays open and remains owned by the
			// caller.
			BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
			PagesInternal.Save(writer, DocumentVersion, SaveOptions.Normal);
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets a collection of pages contained in this document instance.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public IPagesCollection<PageType> Pages
		{
			get { return PagesInternal; }
		}

		/// <summary>
		/// Gets or sets the location on the disk that will be used with 
		/// cache to disk feature.This needs to be set before setting
		/// the Document or Layout properties in the viewer.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public string CacheToDiskLocation
		{
			get { return cacheToDiskLocation; }
			set
			{
				cacheToDiskLocation = value;
				// A change of location rebuilds the page pool so that pages cached later use the
				// new folder.
				if (PagesInternal != null)
					PagesInternal.CheckReinitializePagePool();
			}
		}

		/// <summary>
		/// Gets the status of the cache to disk property
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public bool CacheToDiskEnabled
		{
			get { return _cacheToDiskEnabled; }
		}

		internal IImagePersistenceService ImagePersistence
		{
			get { return _imagePersistenceService; }
		}

		/// <summary>
		/// Gets a reference to the document's bookmarks.
		/// </summary>
		[Description("Gets a reference to the document's bookmarks.")]
		[ReadOnly(false)]
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public BookmarksCollection Bookmarks
		{
			get
			{
				// The collection is created on first use and rebuilt lazily whenever it is marked
				// as needing regeneration.
				if(_bookmarks == null)
				{
					_bookmarks = new BookmarksCollection((IPagesCollection<Page>) PagesInternal);
				}
				if (_bookmarks.NeedsRegeneration)
				{
					_bookmarks.GenerateBookmarks();
				}
				return _bookmarks;
			}
		}

		/// <summary>
		/// Gets or sets the password used for securing the report. This is infomation only and does not allow a secure report to be read/ written
		/// </summary>
		[System.Xml.Serialization.XmlIgnore, Browsable(false)]
		public string Password
		{
			get { return _password; }
			set { _password = value; }
		}

		/// <summary>
		/// Gets whether this document is currently loading.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public bool InProgress
		{
			get { return _inProgress; }
			set
			{
				// Setting the same value does nothing. Setting true clears the document like a new
				// load, and setting false raises the completion events.
				if (_inProgress != value)
					if (value)
						Initialize();
					else
						Finish();
			}
		}

		/// <summary>
		/// Gets and sets various properties in this document for the user such as last
		/// page viewed.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public UserPreferences UserPreferences
		{
			// Never returns null. A missing value is replaced by a new default instance that is
			// then stored.
			get { return _userPreferences ?? (_userPreferences = new UserPreferences()); }
			set { _userPreferences = value; }
		}

		#endregion

		#region PageCollection Property Access

		/// <summary>
		/// Raises the InProgressChanged event.
		/// </summary>
		/// <param name="state">New state.</param>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public void RaiseInProgressChanged(State state)
		{
			var eventHandler = StateChanged;

			if (eventHandler != null)
				eventHandler(this, new StateChangedArgs(state));
		}

		#region DocumentVersion Property

		/// <summary>
		/// Gets the version of the document.
		/// </summary>
		short IDocument<PageType>.DocumentVersion
		{
			get { return DocumentVersion; }
		}

		/// <summary>
		/// Gets the version of the document.
		/// </summary>
		protected internal virtual short DocumentVersion
		{
			get { return _documentVersion; }
		}
		#endregion

		#endregion

		#region LoadCompleted

		/// <summary>
		/// Occurs when a report has completed loading.
		/// </summary>
		public event LoadCompletedEventHandler LoadCompleted;

		private void OnLoadCompleted()
		{
			// The handler is read twice, so removing it between the check and the call can cause a
			// null reference.
			if (LoadCompleted != null)
			{
				LoadCompleted(this, EventArgs.Empty);
			}
		}

		#endregion

		#region Cache To Disk methods
		/// <summary>
		/// Method to Enable Cache To Disk mode
		/// </summary>
		public void EnableCacheToDisk(IImagePersistenceService imageService)
		{
			_cacheToDiskEnabled = true;
			// A null service throws after the enabled flag is already set. When a service is
			// given, the page pool is rebuilt to start caching.
			_imagePersistenceService = imageService ?? throw new ArgumentNullException(nameof(imageService));
			if (PagesInternal != null)
				PagesInternal.CheckReinitializePagePool();
		}

		/// <summary>
		/// Method to Disable Cache To Disk mode
		/// </summary>
		public void DisableCacheToDisk()
		{
			_cacheToDiskEnabled = false;
			// The page pool is rebuilt so that pages are held in memory again.
			_imagePersistenceService = null;
			if (PagesInternal != null)
				PagesInternal.CheckReinitializePagePool();
		}
		#endregion

		/// <summary>
		/// Gets the internal PageCollection implementation.
		/// </summary>
		protected abstract PagesCollection<PageType> PagesInternal { get; }

		#region Private Inner Classes
		/// <summary>
		/// Defines a read/write event lock for a report - MS ReaderWriterLockSlim doesn't handle recursion
		/// </summary>
		public static readonly object MetafileLockObject = new object();
		#endregion

		#region Protected and Internal Properties
		/// <summary>
		/// Gets or sets the rendering engine interface that is used by the report document.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		protected internal virtual Int32 RenderingInformation { get; set; }

		internal ItemState LoadState
		{
			get { return _loadState; }
			set { _loadState = value; }
		}

		internal bool IsDisposed
		{
			get { return _disposed; }
		}


		#endregion

		#region Document events

		/// <summary>
		/// Raises the <see cref="DocumentBase.NewPage"/> event.
		/// </summary>
		/// <param name="page">The page.</param>
		protected virtual void OnNewPage(PageType page)
		{
		}

		internal virtual void OnNewPage(object page)
		{
		}
		#endregion
	}
}
