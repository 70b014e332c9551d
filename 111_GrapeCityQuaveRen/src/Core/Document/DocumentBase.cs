/*
 * Shared document behaviour over a pages collection that a subclass supplies through
 * PagesInternal. Every load runs between ReportStart, which clears pages and bookmarks and raises
 * StateChanged, and ReportComplete, which raises the finished state and LoadCompleted. Downloaded
 * data arrives in chunks that AsynchronousLoad feeds to the pages collection as a resumable state
 * machine. Find keeps its position across calls, so repeated calls step through matches and wrap
 * around the pages. Saving writes through a Unicode BinaryWriter in one of two formats, and each
 * cache-to-disk change rebuilds the page pool.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Core.Document
{
	/// <summary>
	/// Search state lives in several fields. search is null before the first Find,
	/// searchCurrentPageIndex is -1 after ClearFindTextSelection, and results starts as
	/// BeginningOfPages. options receives a copy of each caller's flags. _documentVersion starts at
	/// 12 and is what ARNet saves write. loadState and asynchronousReader carry a download from one
	/// chunk to the next.
	/// </summary>
	public abstract class DocumentBase<PageType> : IDocument<PageType>, IDisposable
		where PageType : Page, new()
    {
        protected string cacheToDiskLocation = string.Empty;
        private AsynchronousLoadStates loadState = AsynchronousLoadStates.Finish;
        private BinaryReader asynchronousReader;
        private short _documentVersion = 12;
        private FindOptions options = new FindOptions();
        private FindResult results = FindResult.BeginningOfPages;
        private BookmarksCollection bookmarks;
	    private UserPreferences userPreferences;

        private bool inProgress;

        //documnet password
        private string password;

        private WebDownloader request;
        private string search;
        private int searchCurrentPageIndex;

        /// <summary>
        /// document version
        /// </summary>
        short IDocument<PageType>.DocumentVersion => this.DocumentVersion;

	    /// <summary>
	    /// document version
	    /// </summary>
	    protected internal virtual short DocumentVersion => _documentVersion;

        /// <summary>
        /// Found the user's document name.
        /// </summary>
        public virtual string Name { get; set; } = "QuaveRen Document";

        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        [DataMember]
        public virtual byte[] PrinterSettings { get; set; }

        protected DocumentBase() { }

        protected abstract PagesCollection<PageType> PagesInternal { get; }

        /// <summary>
        /// Gets a reference to the document's pages.v
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public IPagesCollection<PageType> Pages => this.PagesInternal;

		[XmlIgnore]
		[Browsable(false)]
		protected internal virtual int RenderingInformation { get; set; }

		[Browsable(false)]
		[XmlIgnore]
		public string CacheToDiskLocation
		{
			get { return this.cacheToDiskLocation; }
			set
			{
				// The page pool is reinitialized so a changed location applies to the current
				// pages; nothing happens while PagesInternal is null.
				this.cacheToDiskLocation = value;
				this.PagesInternal?.CheckReinitializePagePool();
			}
		}

		[Browsable(false)]
		[XmlIgnore]
		public bool CacheToDiskEnabled
		{
			get;
			private set;
		}

		[Description("Gets a reference to the document's bookmarks.")]
        [ReadOnly(false)]
        [Browsable(false)]
        [XmlIgnore]
        public GrapeCity.QuaveRen.Document.Section.BookmarksCollection Bookmarks
        {
            get
            {
                // Built on first access over the current pages, then regenerated on any read while
                // the collection reports itself dirty.
                if (this.bookmarks == null)
                    this.bookmarks = new GrapeCity.QuaveRen.Document.Section.BookmarksCollection((IPagesCollection<Page>)this.PagesInternal);
                if (this.bookmarks.IsDirty)
                    this.bookmarks.GenerateBookmarks();
                return this.bookmarks;
            }
        }

		[XmlIgnore]
        [Browsable(false)]
        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                this.password = value;
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public bool InProgress
        {
            get
            {
                return this.inProgress;
            }
            set
            {
                // The field is never assigned here. True runs ReportStart, which clears every page
                // and bookmark. False runs ReportComplete, which raises LoadCompleted. Assigning
                // the current value does nothing.
                if (this.inProgress != value)
                {
                    if (value)
                        this.ReportStart();
                    else
                        this.ReportComplete();
                }
            }
	    }

	    [XmlIgnore]
	    public UserPreferences UserPreferences
	    {
		    // Created on demand, so assigning null yields a fresh default instance on the next
		    // read.
		    get { return userPreferences ?? (userPreferences = new UserPreferences()); }
		    set { userPreferences = value; }
	    }

		public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal AsynchronousLoadStates AsynchronousLoadState { get { return loadState; } set { loadState = value; } }

        internal bool IsDisposed { get; private set; }

        public event StateChangedHandler StateChanged;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        [Obsolete("This event will be removed in future versions")]
        public event EventHandler SearchResultChanged;

        private void OnSearchResultChanged()
        {
            SearchResultChanged?.Invoke(this, new EventArgs());
        }

        protected virtual void Dispose(bool disposing)
        {
            // IsDisposed makes repeated calls harmless. With disposing false, nothing is released
            // and IsDisposed stays false.
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    if (this.PagesInternal != null)
                        this.PagesInternal.Dispose();
                    if (this.bookmarks != null)
                    {
                        this.bookmarks.Dispose();
                        this.bookmarks = null;
                    }
                    if (this.asynchronousReader != null)
                        this.asynchronousReader.Close();
                    this.options = null;
					this.userPreferences = null;
                    this.IsDisposed = true;
                }
            }
        }

        /// <summary>
        /// Searches a document for a string.
        /// </summary>
        /// <param name="searchString">The search string.</param>
        /// <param name="currentIndex">The index to start searching at.</param>
        /// <returns>True if found, false if not found.  CurrentIndex is set to last page of search.</returns>
        public bool Find(string searchString, ref int currentIndex)
        {
            // Uses the stored options and starts at offset 0. Only Found maps to true, so
            // EndOfPages and BeginningOfPages both read as false.
            float currentOffset = 0.0f;
            FindResult retval = this.Find(searchString, this.options, ref currentIndex, ref currentOffset);
            return (retval == FindResult.Found);
        }

        /// <summary>
        /// Searches a document for a string.
        /// </summary>
        /// <param name="searchString">The search string.</param>
        /// <param name="currentIndex">The index to start searching at.</param>
        /// <returns>True if found, false if not found.  CurrentIndex is set to last page of search.</returns>
        internal bool Find(string searchString, FindOptions options, ref int currentIndex)
        {
            // The main overload copies these options into the stored ones, so they carry into
            // later calls of the two-argument Find.
            float currentOffset = 0.0f;
            FindResult retval = this.Find(searchString, options, ref currentIndex, ref currentOffset);
            return (retval == FindResult.Found);
        }

        /// <summary>
        /// Clears last styled text or text selection in the find text.
        /// </summary>
        public void ClearFindTextSelection()
        {
            // -1 means no page is being searched, so repeated calls do nothing. An index past the
            // page count skips the page but still resets the state and raises the event. The next
            // Find then starts from its currentIndex.
            if (-1 != searchCurrentPageIndex)
            {
                if (this.PagesInternal != null && this.searchCurrentPageIndex < this.PagesInternal.Count)
	                ((Page) this.PagesInternal[this.searchCurrentPageIndex]).ClearTextSelection();

                this.searchCurrentPageIndex = -1;
                this.OnSearchResultChanged();
            }
        }

        /// <summary>
        /// Searches a document for a string.
        /// </summary>
        /// <param name="searchString">The search string.</param>
		/// <param name="options">options for search</param>
        /// <param name="currentIndex">The page index to start searching at.</param>
        /// <param name="currentOffset">The x-position to start searching at.</param>
        /// <returns>A FindResult.</returns>
        public FindResult Find(string searchString, FindOptions options, ref int currentIndex, ref float currentOffset)
        {
            // Resumes from the page and in-page position left by the previous call. Example with 3
            // pages, forward, starting on page 1, text only on page 0: pages 1 and 2 fail, so it
            // returns EndOfPages with currentIndex 2. Calling again with 2 wraps to page 0, which
            // is reset with SearchInit and searched, returning Found with currentIndex 0.
            bool reverseChanged = false;
            if (this.options.Reverse != options.Reverse)
            {
                this.options.Reverse = options.Reverse;
                reverseChanged = true;
            }
            this.options.MatchWholeWord = options.MatchWholeWord;
            this.options.MatchCase = options.MatchCase;

            // On the first call only the start page and string are recorded; no SearchInit runs,
            // so the page's own search state is used.
            if (this.search == null)
            {
                searchCurrentPageIndex = currentIndex;
                search = searchString;
            }
            else
            {
                search = searchString;

                //start from new page
                if (searchCurrentPageIndex != currentIndex)
                {
                    searchCurrentPageIndex = currentIndex;
                    search = searchString;
                }
                else
                {
                    //clear last selection in cached page
                    if (reverseChanged)
                    {
                        Page page = (Page)this.PagesInternal[this.searchCurrentPageIndex];

                        if (!this.options.Reverse)
                            page.SearchCanvasItemsIndex -= 1;
                        else
                            page.SearchCanvasItemsIndex += 1;
                    }

                    // Wrapping after EndOfPages: forward restarts at page 0, while reverse stays
                    // on the last page where EndOfPages left it. SearchInit resets that page for
                    // the direction.
                    if (results == FindResult.EndOfPages)
                    {
                        results = FindResult.BeginningOfPages;
                        if(!this.options.Reverse)
                            searchCurrentPageIndex = 0;

                        Page tempPage = (Page)this.PagesInternal[this.searchCurrentPageIndex];
                        tempPage.SearchInit(this.options.Reverse);
                    }
                    else if (results == FindResult.BeginningOfPages)
                    {
						if(this.options.Reverse)
							searchCurrentPageIndex = this.PagesInternal.Count - 1;

						Page tempPage = (Page)this.PagesInternal[this.searchCurrentPageIndex];
                        tempPage.SearchInit(this.options.Reverse);
                    }
                }
            }

            int totalPages = this.PagesInternal.Count;

            while (!this.options.Reverse ? searchCurrentPageIndex < totalPages : searchCurrentPageIndex > -1)
            {
				Page page = (Page)this.PagesInternal[searchCurrentPageIndex];
                // currentOffset is passed through so the page can report or advance the position
                // within it.
                if (page.SearchText(search, this.options.MatchWholeWord, this.options.MatchCase, this.options.Reverse, ref currentOffset))
                {
                    results = FindResult.Found;
                    currentIndex = searchCurrentPageIndex;
                    OnSearchResultChanged();
                    return results;
                }

                if(!this.options.Reverse)
                {
                    searchCurrentPageIndex++;
                    // Running off the end clamps the index to the last page, so a later Find with
                    // the returned currentIndex lands in the EndOfPages wrap branch.
                    if (searchCurrentPageIndex >= totalPages)
                    {
                        searchCurrentPageIndex = totalPages - 1;
                        results = FindResult.EndOfPages;
                        currentIndex = searchCurrentPageIndex;
                        OnSearchResultChanged();
                        return results;
                    }

					// Each newly entered page is reset with SearchInit before its first search.
					page = (Page)this.PagesInternal[searchCurrentPageIndex];
                    page.SearchInit(this.options.Reverse);
                }
                else
                {
                    searchCurrentPageIndex--;
                    // The reverse boundary mirrors the forward one: index 0 with BeginningOfPages,
                    // which the next Find on page 0 wraps to the last page.
                    if (searchCurrentPageIndex < 0)
                    {
                        searchCurrentPageIndex = 0;
                        results = FindResult.BeginningOfPages;
                        currentIndex = searchCurrentPageIndex;
                        OnSearchResultChanged();
                        return results;
                    }

					page = (Page)this.PagesInternal[searchCurrentPageIndex];
                    page.SearchInit(this.options.Reverse);
                }
            }

            // Reached only when the starting index already lies outside the pages in the search
            // direction; results is then returned unchanged.
            OnSearchResultChanged();
            return results;
        }

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public PageType CreatePage()
        {
			// The subclass hook sees the page before it joins the collection and the page pool.
			PageType page = new PageType();

			OnNewPage(page);

			page.MergeInto(this.PagesInternal);
			this.PagesInternal.AddToPagePool(page);
            return page;
        }

		protected virtual void OnNewPage(PageType page)
		{
		}

		internal void OnNewPage(object page)
		{
			// Lets code holding an untyped page reach the hook; a value that is not a PageType
			// arrives as null.
			OnNewPage(page as PageType);
		}

        private void ReportStart()
        {
            // A load starts from an empty document, with bookmarks cleared before the pages they
            // index.
            this.Bookmarks.Clear();
            this.PagesInternal.Clear();
            this.inProgress = true;
            this.RaiseInProgressChanged(GrapeCity.QuaveRen.Document.Section.State.InProgress);
        }

        private void ReportComplete()
        {
            // Finished is raised while inProgress is still true; LoadCompleted follows after the
            // flag drops.
            this.RaiseInProgressChanged(GrapeCity.QuaveRen.Document.Section.State.Finished);
            this.inProgress = false;
            this.RaiseLoadCompleted();
        }

        public void Load(Stream stream, IImageConverterService imageConverterService)
        {
            // A running download is aborted so its chunks cannot feed pages into this synchronous
            // load.
            if (loadState != AsynchronousLoadStates.Finish && request != null)
                request.Abort();

            try
            {
                this.ReportStart();
                // Closing the reader also closes the caller's stream.
                BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);
                this.PagesInternal.Load(reader, imageConverterService);
                // A file that reports no version keeps the current one, which later ARNet saves
                // write.
                this._documentVersion = this.PagesInternal.FileVersion ?? this._documentVersion;
                reader.Close();
            }
            finally
            {
                // Completion is reported even when loading throws, and the exception still
                // propagates.
                this.ReportComplete();
            }
        }

        public void Load(string fileName, IImageConverterService imageConverterService)
        {
            FileInfo fileInfo = new FileInfo(fileName);

            if (loadState != AsynchronousLoadStates.Finish && request != null)
                request.Abort();

            try
            {
                this.ReportStart();
                // Opened read-only with FileShare.Read, so other readers may share the file during
                // the load.
                using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (BinaryReader reader = new BinaryReader(fileStream, Encoding.Unicode))
                    {
                        this.PagesInternal.Load(reader, imageConverterService);
                        this._documentVersion = this.PagesInternal.FileVersion ?? this._documentVersion;
                    }
                }
            }
            finally
            {
                this.ReportComplete();
            }
        }

        /// <summary>
        /// Loads the document asynchronously from the specified address.
        /// </summary>
        /// <param name="dataPath"></param>
        /// <param name="downloadError"></param>
        /// <param name="imageConverterService"></param>
        public void LoadFromUrl(string dataPath, IImageConverterService imageConverterService, UrlErrorEventHandler downloadError)
        {
            try
            {
                if (loadState != AsynchronousLoadStates.Finish && request != null)
                    request.Abort();
                // A fresh downloader per call. Its handlers capture this call's converter service
                // and error callback, and each data chunk is passed to AsynchronousLoad.
                request = new WebDownloader();
                request.DataAvailable += delegate (object s, StreamCompletedEventArgs e)
                {
                    this.AsynchronousLoad(e.Stream, e.Finished, imageConverterService);
                };
                request.DownloadError += delegate (object s, UrlErrorEventArgs e)
                {
                    if (downloadError != null)
                        downloadError(this, e);
                };
                // Start makes the first chunk open the reader and clear the document.
                this.AsynchronousLoadState = AsynchronousLoadStates.Start;
                request.StartDownload(dataPath);
            }
            catch (System.Security.SecurityException ex)
            {
                throw ex;
            }
        }

        internal bool AsynchronousLoad(Stream stream, bool finished, IImageConverterService imageConverterService)
        {
            // Each call processes the current chunk as far as the pages collection allows,
            // resuming from the state left by the previous call.
            bool downloadError = false;
            try
            {

                bool newData = true;
                while (newData)
                {
                    switch (this.loadState)
                    {
                        case AsynchronousLoadStates.Start:
                            this.ReportStart();
                            if (stream != null)
                            {
                                // The reader wraps the first chunk's stream; in later states the
                                // stream argument is not read here, and asynchronousReader is
                                // reused.
                                this.asynchronousReader = new BinaryReader(stream, Encoding.Unicode);
                                this.loadState = AsynchronousLoadStates.PagesGuid;
                                // The pages collection advances loadState by reference, and its
                                // return value decides whether this loop continues. Reaching
                                // Finish forces one more pass so the Finish case closes the reader
                                // and reports completion.
                                newData = this.PagesInternal.AsynchronousLoad(this.asynchronousReader, finished, ref this.loadState, imageConverterService);
                                if (AsynchronousLoadStates.Finish == loadState)
                                    newData = true;
                            }
                            else
                                this.loadState = AsynchronousLoadStates.Finish;
                            break;
                        case AsynchronousLoadStates.PagesGuid:
                        case AsynchronousLoadStates.PagesFileVersion:
                        case AsynchronousLoadStates.PagesCount:
                        case AsynchronousLoadStates.PagesFontPool:
                        case AsynchronousLoadStates.PagesPassword:
                        case AsynchronousLoadStates.PageSize:
                        case AsynchronousLoadStates.Page:
                        case AsynchronousLoadStates.TocFlag:
                            newData = this.PagesInternal.AsynchronousLoad(this.asynchronousReader, finished, ref this.loadState, imageConverterService);
                            if (AsynchronousLoadStates.Finish == loadState)
                                newData = true;
                            break;
                        case AsynchronousLoadStates.TocEntry:
                            newData = this.PagesInternal.AsynchronousLoad(this.asynchronousReader, finished, ref this.loadState, imageConverterService);
                            if (AsynchronousLoadStates.Finish == loadState)
                                newData = true;
                            break;
                        case AsynchronousLoadStates.Finish:
                            // The reader is closed and cleared before completion is reported,
                            // leaving loadState at Finish for the next load.
                            this.asynchronousReader.Close();
                            this.asynchronousReader = null;
                            this.ReportComplete();
                            newData = false;
                            break;
                    }
                }
            }
            catch
            {
                // Any failure is swallowed and reported as a completed load; loadState keeps its
                // current value.
                this.ReportComplete();
            }

            return downloadError;
        }

        /// <summary>
        /// Saves the document to the specified path in .rdf file format.
        /// </summary>
        /// <param name="fileName">The path to which the document will be saved.
        /// The extension will be automatically added to the end of the fileName.</param>
        /// <param name="fmt">The rdf format to save the file as.</param>
        public void Save(string fileName, RdfFormat fmt)
        {
            // Uses SaveOptions.Normal.
            Save(fileName, fmt, SaveOptions.Normal);
        }

        /// <summary>
        /// Saves the document to the specified path in .rdf file format.
        /// </summary>
        /// <param name="fileName">The path to which the document will be saved.
        /// The extension will be automatically added to the end of the fileName.</param>
        /// <param name="fmt">The rdf format to save the file as.</param>
        /// <param name="options">Save options.</param>
        public void Save(string fileName, RdfFormat fmt, SaveOptions options)
        {
            try
            {
                // An existing file is truncated, so it is emptied even when the chosen format
                // writes nothing.
                FileStream fileStream = new FileStream(
                    fileName, (File.Exists(fileName) ? FileMode.Truncate : FileMode.Create),
                    FileAccess.Write, FileShare.Read);

                BinaryWriter writer = new BinaryWriter(fileStream, Encoding.Unicode);
                // AR20 ignores the options and DocumentVersion; ARNet writes DocumentVersion,
                // which reflects the last loaded file.
                switch (fmt)
                {
                    case RdfFormat.AR20:
                        this.PagesInternal.Save20Format(writer);
                        break;
                    case RdfFormat.ARNet:
                        this.PagesInternal.Save(writer, this.DocumentVersion, options);
                        break;
                }
                // Only the stream is closed; the writer is not disposed.
                fileStream.Close();
            }
            catch (System.Security.SecurityException)
            {
                //don't write in partial trust
            }
        }

        /// <summary>
        /// Saves the document to the specified path in .rdf file format.
        /// </summary>
        /// <param name="fileName">The path to which the document will be saved.
        /// The extension will be automatically added to the end of the fileName.</param>
        public void Save(string fileName)
        {
            // Same as the format overload with ARNet and Normal options, except that a
            // SecurityException propagates here.
            FileStream fileStream = new FileStream(
                fileName, (File.Exists(fileName) ? FileMode.Truncate : FileMode.Create), FileAccess.Write,
                FileShare.Read);
            BinaryWriter writer = new BinaryWriter(fileStream, Encoding.Unicode);
            this.PagesInternal.Save(writer, this.DocumentVersion, SaveOptions.Normal);
            fileStream.Close();
        }

        /// <summary>
        /// Saves the document to the given stream in .rdf format.
        /// </summary>
        /// <param name="stream">The location the document will be saved to.</param>
        /// <param name="fmt">file format handling</param>
        public void Save(Stream stream, RdfFormat fmt)
        {
            if (stream == null)
                stream = new MemoryStream();
            // The writer is left undisposed, so the caller's stream stays open, positioned after
            // the written document.
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
            switch (fmt)
            {
                case RdfFormat.AR20:
                    this.PagesInternal.Save20Format(writer);
                    break;
                case RdfFormat.ARNet:
                    this.PagesInternal.Save(writer, this.DocumentVersion, SaveOptions.Normal);
                    break;
            }
        }

        /// <summary>
        /// Saves the document to the given stream in .rdf format.
        /// </summary>
        /// <param name="stream">The location the document will be saved to.</param>
        /// <param name="fmt">file format handling</param>
        /// <param name="options">Save options.</param>
        public void Save(Stream stream, RdfFormat fmt, SaveOptions options)
        {
            if (stream == null)
                stream = new MemoryStream();
            // Behaves like the overload above but passes the given options to the ARNet save.
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
            switch (fmt)
            {
                case RdfFormat.AR20:
                    this.PagesInternal.Save20Format(writer);
                    break;
                case RdfFormat.ARNet:
                    this.PagesInternal.Save(writer, this.DocumentVersion, options);
                    break;
            }
        }

        /// <summary>
        /// Saves the document to the given stream in .rdf format.
        /// </summary>
        /// <param name="stream">The location the document will be saved to.</param>
        public void Save(Stream stream)
        {
            // ARNet format with Normal options; the stream stays open.
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
            this.PagesInternal.Save(writer, this.DocumentVersion, SaveOptions.Normal);
        }

        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public void RaiseInProgressChanged(GrapeCity.QuaveRen.Document.Section.State state)
        {
            // Public so that code outside the load methods can signal state changes to
            // StateChanged subscribers.
            if (this.StateChanged != null)
                this.StateChanged(this, new StateChangedArgs(state));
        }

        static public readonly object MetafileLockObject = new object();
        public event LoadCompletedEventHandler LoadCompleted;

        private void RaiseLoadCompleted()
        {
            if (this.LoadCompleted != null)
                this.LoadCompleted(this, EventArgs.Empty);
        }

        public void EnableCacheToDisk(IImageConverterService imageConverterService)
        {
            // The flag is set before the argument check, and the pool is rebuilt only once both
            // the flag and the converter service are assigned.
            this.CacheToDiskEnabled = true;
			this.ImgConverterService = imageConverterService ?? throw new ArgumentNullException(nameof(imageConverterService));
			this.PagesInternal?.CheckReinitializePagePool();
		}

	    internal IImageConverterService ImgConverterService { get; private set; }

	    public void DisableCacheToDisk()
	    {
		    // Clears the converter service together with the flag, then rebuilds the pool to
		    // match.
		    this.CacheToDiskEnabled = false;
			this.ImgConverterService = null;
			this.PagesInternal?.CheckReinitializePagePool();
		}
    }
}
