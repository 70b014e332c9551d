/*
 * Holds a report document as a lazily created pages collection, along with its bookmarks, printer,
 * find cursor and asynchronous-load state. Loading from a stream, a file or a URL goes through
 * ReportStart, which clears bookmarks and pages and raises the InProgress state, then through the
 * pages collection's reader, and then through ReportComplete, which raises Finished and
 * LoadCompleted and can write a debug dump. URL loading is asynchronous: a download request feeds
 * data to AsynchronousLoad, which runs a state machine on loadState, a field it shares with the
 * pages collection. Saving writes the pages through a UTF-16 BinaryWriter in one of two RdfFormat
 * layouts, and Content and PrinterSettings turn the pages and printer into byte arrays for
 * serialization. Find keeps a cursor across calls, in search, searchCurrentPageIndex and results,
 * so that repeated calls move on through the pages.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Extensibility.Printing;
using Globals = GrapeCity.QuaveRen.Document.Section.Globals;

namespace GrapeCity.QuaveRen.Document
{
	[TypeConverter(typeof(DocumentTypeConverter))]
	public class SectionDocument : IDisposable
	{
		/// <summary>
		/// Version passed to Pages.Save by every save path that writes the current format.
		/// </summary>
		internal const short currentFileVersion = 12;
		/// <summary>
		/// Changing this or CacheToDisk asks an already created pages collection to re-check its
		/// page pool.
		/// </summary>
		private string cacheToDiskLocation = "";
		/// <summary>
		/// Created in the Start state of AsynchronousLoad and kept across DataAvailable callbacks
		/// until the Finish state closes it and sets it back to null.
		/// </summary>
		private BinaryReader asynchronousReader;
		/// <summary>
		/// Finish means no download is being loaded. Load and LoadUrl abort a pending request only
		/// when the state differs from Finish.
		/// </summary>
		private AsynchronousLoadStates loadState = AsynchronousLoadStates.Finish;
		private Section.BookmarksCollection bookmarks;
		private bool cacheToDisk = false;
		private DocumentDebugConfigurationReader configReader;
		private string dataPath;
		private bool disposed;

		private bool inProgress;

		private const string DefaultDocumentName = "QuaveRen Document";
		private Section.PagesCollection pages;
		private string password;
		private GrapeCity.QuaveRen.Extensibility.Printing.Printer printer;
		private Section.DownLoadRequest request;
		/// <summary>
		/// Stays null until the first Find, so that call takes the first-search branch and starts
		/// at the caller's index.
		/// </summary>
		private string search;
		/// <summary>
		/// Page the find cursor is on. ClearFindTextSelection sets it to -1.
		/// </summary>
		private int searchCurrentPageIndex;
		private string name = DefaultDocumentName;
		private FindOptions options = new FindOptions();
		/// <summary>
		/// Outcome of the previous Find. A continuation call reads it to decide whether to wrap to
		/// the other end of the pages.
		/// </summary>
		private Section.FindResult results = Section.FindResult.BeginningOfPages;
		private readonly GrapeCity.QuaveRen.Extensibility.Printing.PrintOptions _printOptions = GrapeCity.QuaveRen.Extensibility.Printing.PrintOptions.CreateDefault();
		private Section.UserPreferences userPreferences;

		/// <summary>
		/// Both public constructors read the debug settings at once, because ReportComplete checks
		/// configReader.Log to decide whether to dump pages to a file.
		/// </summary>
		public SectionDocument()
		{
			configReader = new DocumentDebugConfigurationReader();
			configReader.ReadSettings();
		}

		public SectionDocument(string name)
		{
			configReader = new DocumentDebugConfigurationReader();
			configReader.ReadSettings();
			this.name = name;
		}

		/// <summary>
		/// Setting Content replaces all pages through Load(Stream). PrinterSettings loads the
		/// printer settings, creating the printer. Name also updates the printer's document name.
		/// configReader stays null here, so ReportComplete skips the debug dump for documents built
		/// this way.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected SectionDocument(SerializationInfo info, StreamingContext context)
		{
			Content = (byte[])info.GetValue("Content", typeof(byte[]));
			PrinterSettings = (byte[])info.GetValue("Printer", typeof(byte[]));
			Name = (string)info.GetValue("Name", typeof(string));
		}

		/// <summary>
		/// Writes the three entries that the serialization constructor reads back. Content and
		/// PrinterSettings are computed on each call by saving the pages and the printer into fresh
		/// buffers.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Content", Content);
			info.AddValue("Printer", PrinterSettings);
			info.AddValue("Name", Name);
		}

		/// <summary>
		/// Each get saves every page in the current format into a new array, so the cost grows with
		/// the document's size. Each set replaces the pages through Load(Stream), which raises the
		/// start and finish state events.
		/// </summary>
		[DataMember]
		[Browsable(false)]
		public byte[] Content
		{
			get
			{
				using (MemoryStream mStream = new MemoryStream())
				{
					Save(mStream, Section.RdfFormat.ARNet);
					byte[] ret = mStream.ToArray();
					mStream.Close();
					return ret;
				}
			}
			set
			{
				using (MemoryStream mStream = new MemoryStream(value))
				{
					Load(mStream);
					mStream.Close();
				}
			}
		}

		[XmlIgnore]
		[Browsable(false)]
		public string CacheToDiskLocation
		{
			get
			{
				return (cacheToDiskLocation);
			}
			set
			{
				cacheToDiskLocation = value;
				// An absent pages collection is not created just to apply the setting.
				if (pages != null)
					pages.CheckReinitializePagePool();
			}
		}

		[XmlIgnore]
		[Browsable(false)]
		public bool CacheToDisk
		{
			get
			{
				return (cacheToDisk);
			}
			set
			{
				cacheToDisk = value;
				if (pages != null)
					pages.CheckReinitializePagePool();
			}
		}
		
		[Browsable(false)]
		[XmlIgnore]
		[Description("Gets a reference to the document's bookmarks.")]
		[ReadOnly(false)]
		public GrapeCity.QuaveRen.Document.Section.BookmarksCollection Bookmarks
		{
			get
			{
				// Reading Bookmarks creates Pages if needed. The list is regenerated on any read
				// that finds it flagged dirty.
				if (bookmarks == null)
					bookmarks = new GrapeCity.QuaveRen.Document.Section.BookmarksCollection(Pages);

				if (bookmarks.IsDirty)
					bookmarks.GenerateBookmarks();

				return bookmarks;
			}
		}

		[Browsable(false)]
		[XmlIgnore]
		[Category("Data"), Section.DescriptionRes("Desc_Document_Pages")]
		public Section.PagesCollection Pages
		{
			get
			{
				// Created on first read, so Pages does not return null. Dispose sets the field to
				// null, and a later read would create a new empty collection.
				if (pages == null)
					pages = new GrapeCity.QuaveRen.Document.Section.PagesCollection(this);

				return pages;
			}
		}

		[
		RefreshProperties(RefreshProperties.All), 
		Category("Data"), 
		Section.DescriptionRes("Desc_Document_Name"), 
		DataMember, 
		DefaultValue(DefaultDocumentName)
		]
		public string Name
		{
			get { return name; }
			set 
			{ 
				name = value;
				// Goes through the Printer property, so setting Name creates the printer when none
				// exists yet.
				Printer.DocumentName = name;
			}
		}

		[
		Category("Data"), 
		XmlIgnore, 
		Section.DescriptionRes("Desc_Document_Password"), 
		Browsable(false)
		]
		public string Password
		{
			get { return password; }
			set { password = value; }
		}

		[
		Category("Printing"), 
		XmlIgnore, 
		Browsable(false), 
		Section.DescriptionRes("Desc_Document_Printer")
		]
		public GrapeCity.QuaveRen.Extensibility.Printing.Printer Printer
		{
			get
			{
				// Created on first access. Its callbacks re-raise progress, abort and
				// printing-thread errors as this document's events, with the document as sender.
				// The print controller is passed as a factory that makes a new controller on each
				// call.
				if (printer == null)
				{
					printer = new GrapeCity.QuaveRen.Extensibility.Printing.Printer(() => new Section.ActiveReportPrintControllerWithStatusDialog(),
																						  new PrintProgressEventHandler(PrintProgressEventHandler),
																						  new PrintAbortedEventHandler(PrintAbortedEventHandler),
																						  PrintingThreadErrorHandler);
					printer.DocumentName = Name;
				}

				return printer;
			}
		}

		[DataMember]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public byte[] PrinterSettings
		{
			// The bytes are whatever Printer.SaveSettings writes, and the setter feeds them back
			// to Printer.LoadSettings.
			get
			{
				using (MemoryStream mStream = new MemoryStream())
				using (BinaryWriter wrt = new BinaryWriter(mStream))
				{	
					Printer.SaveSettings(wrt);
					return mStream.ToArray();
				}
			}
			set
			{
				// A null value leaves the current printer settings unchanged.
				if (value == null)
					return;

				using (BinaryReader rdr = new BinaryReader(new MemoryStream(value)))
				{
					Printer.LoadSettings(rdr);
				}
			}
		}

		/// <summary>
		/// Gets or sets the URL of the document
		/// </summary>
		[
		DefaultValue(null), 
		Category("Data"), 
		XmlIgnore, 
		Browsable(false), 
		Section.DescriptionRes("Desc_Document_LoadUrl")
		]
		public string LoadUrl
		{
			get { return dataPath; }
			[WebPermission(SecurityAction.Demand)]
			set
			{
				try
				{
					// Stored before the permission demand, so LoadUrl returns the new value even
					// when the demand throws.
					dataPath = value;
					// Demands both connect and accept access to the URL. A SecurityException from
					// the demand reaches the caller.
					WebPermission perms = new WebPermission(
						PermissionState.Unrestricted);
					//The client's URI
					perms.AddPermission(
						NetworkAccess.Connect, dataPath);
					//The web page uri
					perms.AddPermission(
						NetworkAccess.Accept, dataPath);
					perms.Demand();

					// A download that is still being loaded is aborted first, so two requests
					// never feed the same state machine.
					if (loadState != AsynchronousLoadStates.Finish && request != null)
						request.Abort();
					request = new Section.DownLoadRequest();
					request.DataAvailable += new GrapeCity.QuaveRen.Document.Section.DataAvailableEventHandler(this.DataAvailableEvent);
					request.DownloadError += new GrapeCity.QuaveRen.Document.Section.UrlErrorEventHandler(this.DownloadErrorEvent);
					// Set before the download begins, so the first DataAvailable call takes the
					// Start case and opens the reader.
					AsynchronousLoadState = AsynchronousLoadStates.Start;
					request.StartDownload(dataPath);
				}
				catch (SecurityException e)
				{
					throw e;
				}
			}
		}

		[
		DefaultValue(false), 
		Category("Behavior"), 
		XmlIgnore, Browsable(false), 
		Section.DescriptionRes("Desc_Document_InProgress")
		]
		public bool InProgress
		{
			get { return inProgress; }
			set
			{
				// The field is changed only by ReportStart and ReportComplete. Setting true clears
				// pages and bookmarks, setting false raises the completion events, and assigning
				// the current value does nothing.
				if (inProgress != value)
				{
					if (value == true)
						ReportStart();
					else
						ReportComplete();
				}
			}
		}

		[XmlIgnore]
		public Section.UserPreferences UserPreferences
		{
			// Created on first read when none has been assigned.
			get { return userPreferences ?? (userPreferences = new Section.UserPreferences()); }
			set { userPreferences = value; }
		}

		internal AsynchronousLoadStates AsynchronousLoadState
		{
			get { return loadState; }
			set { loadState = value; }
		}

		internal bool IsDisposed
        {
			get { return disposed; }
        }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public event PrintAbortedEventHandler PrintAborted;
		public event PrintProgressEventHandler PrintProgress;
		public event StateChangedHandler StateChanged;

		[EditorBrowsable(EditorBrowsableState.Never)]
#pragma warning disable 612
		[
		Browsable(false),
		Obsolete("This event will be removed in future versions"), 
		]
		public event EventHandler SearchResultChanged;
#pragma warning restore 612

		[Category("Events"), Section.DescriptionRes("Desc_Document_DownloadError")]
		public event Section.UrlErrorEventHandler DownloadError;

		[Category("Events"), Section.DescriptionRes("Desc_Document_PrintingThreadErrorEvent")]
		public event PrintingThreadErrorEventHandler PrintingThreadErrorEvent;

		/// <summary>
		/// Re-raises the printer's events with this document as sender. PrintAborted always passes
		/// a new EventArgs instead of the printer's.
		/// </summary>
		private void PrintProgressEventHandler(object sender, PrintProgressEventArgs e)
		{
			if (PrintProgress != null)
				PrintProgress(this, e);
		}

		private void PrintAbortedEventHandler(object sender, EventArgs e)
		{
			if (PrintAborted != null)
				PrintAborted(this, new EventArgs());
		}

		private void PrintingThreadErrorHandler(System.Exception e)
		{
			if (PrintingThreadErrorEvent != null)
				PrintingThreadErrorEvent(this, new PrintingThreadErrorEventArgs(e));
		}

		private void OnSearchResultChanged()
		{
			if (SearchResultChanged != null)
				SearchResultChanged(this, new EventArgs());
		}

		/// <summary>
		/// Releases pages, bookmarks, printer and any open download reader only when disposing is
		/// true. The disposed flag is also set only on that path, so a call with false leaves
		/// everything in place.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					if (pages != null)
					{
						pages.Dispose();
						pages = null;
					}
					if (bookmarks != null)
					{
						bookmarks.Dispose();
						bookmarks = null;
					}
					if (printer != null)
						printer.Dispose();
					if (asynchronousReader != null)
						asynchronousReader.Close();
					options = null;
					configReader = null;
					userPreferences = null;
					disposed = true;
				}
			}
		}

		/// <summary>
		/// Replaces the printer with a new one that keeps only the old printer name, so every other
		/// printer setting returns to its default.
		/// </summary>
		public void ResetPrinter()
		{
			string printerName = string.Empty;

			if (printer != null)
			{
				printerName = printer.PrinterName;
				printer.Dispose();
				printer = null;
			}

			Printer.PrinterName = printerName;
		}

		/// <summary>
		/// Wraps the four-argument Find with the stored options and an offset of 0. Only Found
		/// gives true; EndOfPages and BeginningOfPages both give false.
		/// </summary>
		public bool Find(string searchString, ref int currentIndex)
		{
			float currentOffset = 0.0f;

			GrapeCity.QuaveRen.Document.Section.FindResult result = this.Find(searchString, options, ref currentIndex, ref currentOffset);
			switch (result)
			{
				case GrapeCity.QuaveRen.Document.Section.FindResult.Found:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Same as the public overload, but with caller-supplied options, which Find copies into
		/// the stored ones.
		/// </summary>
		internal bool Find(string searchString, FindOptions options, ref int currentIndex)
		{
			float currentOffset = 0.0f;
			GrapeCity.QuaveRen.Document.Section.FindResult result = this.Find(searchString, options, ref currentIndex, ref currentOffset);
			switch (result)
			{
				case GrapeCity.QuaveRen.Document.Section.FindResult.Found:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Clear all selected text.
		/// </summary>
		public void ClearFindTextSelection()
		{
			// -1 marks that no page holds a search selection, so a second call does nothing and
			// raises no event.
			if (-1 != searchCurrentPageIndex)
			{
				// A saved index beyond the current pages is skipped.
				if (this.pages != null && searchCurrentPageIndex < this.pages.Count)
					this.pages[searchCurrentPageIndex].ClearTextSelection();
				searchCurrentPageIndex = -1;
				this.OnSearchResultChanged();
			}
		}

		/// <summary>
		/// Searches the report document from the current page index position for the given text.
		/// </summary>
		/// <param name="searchString">Specifies the text to search for.</param>
		/// <param name="options">Specifies search options.</param>
		/// <param name="currentIndex">Specifies the current page offset position.</param>   
		/// <param name="currentOffset">The current offset within the page.</param>
		/// <returns>Returns the result of the search.</returns>
		public GrapeCity.QuaveRen.Document.Section.FindResult Find(string searchString, FindOptions options, 
			ref int currentIndex, ref float currentOffset)
		{
			// Only a change of direction is tracked, because it moves the page's item cursor by
			// one step below.
			bool optionsChanged = false;
			if (this.options.Reverse != options.Reverse)
			{
				this.options.Reverse = options.Reverse;
				optionsChanged = true;
			}
			this.options.MatchWholeWord = options.MatchWholeWord;
			this.options.MatchCase = options.MatchCase;
			
			Section.Page page;
			// The first search starts on the caller's page without calling SearchInit.
			if (search == null)
			{
				//
				// first search
				//
				searchCurrentPageIndex = currentIndex;
				search = searchString;
			}
			else
			{
				//
				// An interior search
				//
				search = searchString;
				// A caller index that differs from the cursor means the user moved to another
				// page, so the search restarts on that page.
				if (searchCurrentPageIndex != currentIndex)
				{
					//
					// not continuation
					//
					searchCurrentPageIndex = currentIndex;
					search = searchString;
				}
				else
				{
					if (optionsChanged)
					{
						// After a change of direction, the page's item cursor steps once against
						// the new direction. For example, a cursor at 5 becomes 4 when the search
						// turns forward.
						page = Pages[searchCurrentPageIndex];
						if (this.options.Reverse == false)
						{
							page.SearchCanvasItemsIndex--;
						}
						else
						{
							page.SearchCanvasItemsIndex++;
						}
					}
					// Found continues on the same page. After BeginningOfPages, a reverse search
					// jumps to the last page. After EndOfPages, a forward search wraps to page 0.
					// Either jump reinitializes the page for the current direction.
					switch (results)
					{
						case Section.FindResult.Found:
							break;
						case Section.FindResult.BeginningOfPages:
							if (options.Reverse)
							{
								searchCurrentPageIndex = this.Pages.Count - 1;
							}
							page = Pages[searchCurrentPageIndex];
							page.SearchInit(this.options.Reverse);
							break;
						case Section.FindResult.EndOfPages:
							// Reset so that the call after a wrap is not treated as hitting the
							// end again.
							results = Section.FindResult.BeginningOfPages;
							if (options.Reverse == false)
							{
								searchCurrentPageIndex = 0;
							}
							page = Pages[searchCurrentPageIndex];
							page.SearchInit(this.options.Reverse);
							break;
					}
				}
			}
			int count = Pages.Count;
			//
			// Loop once through the pages and return if something is found.
			//
			while ((options.Reverse == false && searchCurrentPageIndex < count)
				|| (options.Reverse == true && searchCurrentPageIndex > -1))
			{
				page = Pages[searchCurrentPageIndex];
				// SearchText moves currentOffset by reference, so the caller gets the position of
				// the match within the page.
				if (page.SearchText(search, this.options.MatchWholeWord, this.options.MatchCase, this.options.Reverse, ref currentOffset))
				{
					results = Section.FindResult.Found;
					// The caller's index follows the cursor to the page where the text was found.
					currentIndex = searchCurrentPageIndex;
					this.OnSearchResultChanged();
					return results;
				}
				else
				{
					if (options.Reverse == false)
					{
						searchCurrentPageIndex++;
						if (searchCurrentPageIndex >= count)
						{
							// Example: with 3 pages, a miss on page 2 moves the index to 3, which
							// is clamped to 2, and EndOfPages is returned with currentIndex 2. The
							// next forward call with index 2 wraps to page 0.
							searchCurrentPageIndex = count - 1;
							results = Section.FindResult.EndOfPages;
							currentIndex = searchCurrentPageIndex;
							this.OnSearchResultChanged();
							return results;
						}
						else
						{
							page = Pages[searchCurrentPageIndex];
							page.SearchInit(this.options.Reverse);
						}
					}
					else
					{
						searchCurrentPageIndex--;
						if (searchCurrentPageIndex < 0)
						{
							//
							// already searched all pages
							//
							searchCurrentPageIndex = 0;
							results = Section.FindResult.BeginningOfPages;
							currentIndex = searchCurrentPageIndex;
							this.OnSearchResultChanged();
							return results;
						}
						else
						{
							page = Pages[searchCurrentPageIndex];
							page.SearchInit(this.options.Reverse);
						}
					}
				}
			}
			// Reached only when the loop body does not run, such as with no pages or a cursor
			// already out of range. The previous result is returned unchanged.
			this.OnSearchResultChanged();
			return results;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public Section.Page CreatePage()
		{
			// The new page is joined to Pages, which is created if needed, and added to its page
			// pool before it is returned for the caller to fill.
			Section.Page page = new Section.Page();
			page.MergeInto(this.Pages);
			this.Pages.AddToPagePool(page);
			return page;
		}

		/// <summary>
		/// Finds the exporter by its full type name. Returns null when the assembly is missing or
		/// does not contain that type.
		/// </summary>
		private MemoryStream SetClipboard(Assembly asmExport, string strType, int firstPageIndex, int count)
		{
			Type type = null;
			if (null != asmExport)
				type = asmExport.GetType(strType);	// full class name

			if (null != type)
				return this.SetClipboard(asmExport, type, firstPageIndex, count);
			
			return null;
		}

		/// <summary>
		/// Reflection lets any exporter work if it has a parameterless constructor and
		/// Export(SectionDocument, MemoryStream). Returns null when that method is absent. The page
		/// range is clamped to the end: with 10 pages, first index 8 and count 5, count becomes 2,
		/// so pages 8 and 9 are cloned.
		/// </summary>
		private MemoryStream SetClipboard(Assembly asmExport, Type exportType, int firstPageIndex, int count)
		{
			if (asmExport != null)
			{
				MethodInfo method = exportType.GetMethod("Export", new Type[] { typeof(SectionDocument), typeof(MemoryStream) });
				if (null != method)
				{
					object obj = Activator.CreateInstance(exportType);
					if (null != obj)
					{
						object[] parameters = new object[2];

						MemoryStream stream = new MemoryStream();
						//
						// because of third party objects (shapes) we need to make a copy of
						// the document being  cilpboarded, then string it together 
						// in a single document.
						//
						if ((firstPageIndex + count) > this.Pages.Count)
							count = this.Pages.Count - firstPageIndex;

						// create a new sectiondocument
						SectionDocument newreport = new SectionDocument();
						for (int i = firstPageIndex; i < firstPageIndex + count; ++i)
						{
							// add the individual pages
							newreport.Pages.Add((Section.Page)this.Pages[i].Clone());
						}
						newreport.UserPreferences = this.UserPreferences;

						parameters[0] = newreport;
						parameters[1] = stream;

						try
						{
							// Both properties are optional and are set only when the exporter
							// declares them. Encoding is set to UTF-16.
							PropertyInfo prop = exportType.GetProperty("EnableShapes");
							if (prop != null)
								prop.SetValue(obj, true, null);

							PropertyInfo encodingProp = exportType.GetProperty("Encoding");
							if (encodingProp != null)
								encodingProp.SetValue(obj, System.Text.Encoding.Unicode, null);

							method.Invoke(obj, parameters);
						}
						catch (NotSupportedException)
						{
							//
							// Certain shape objects cause the export to throw a
							//	NotSupported exception on Invoke(); it is captured silently.
							//
						}

						// Returned even after Export threw NotSupportedException, holding whatever
						// had been written before the throw.
						return stream;
					}	
				}
			}
			return null;
		}

		/// <summary>
		/// Copy specified pages to clipboard
		/// </summary>
		/// <param name="firstPageIndex">Index of the starting page</param>
		/// <param name="count">The number of pages copyed</param>
		public void CopyToClipboard(int firstPageIndex, int count)
		{
			// Locking on the document keeps copy calls on the same document one at a time. RTF and
			// Unicode text go onto one DataObject, which is kept on the clipboard after the
			// process exits, and clipboard exceptions are ignored.
			lock (this)
			{
				DataObject dataObject = new DataObject();
				MemoryStream stream = SetClipboard(Globals.ExportRTF, "GrapeCity.QuaveRen.Export.Word.Section.RtfExport", firstPageIndex, count);
				dataObject.SetData(DataFormats.Rtf, false, stream);
				stream = SetClipboard(Globals.ExportText, "GrapeCity.QuaveRen.Export.Xml.Section.TextExport", firstPageIndex, count);
				dataObject.SetData(DataFormats.UnicodeText, false, stream);
				try
				{
					Clipboard.SetDataObject(dataObject, true);
				}
				catch (Exception)
				{ }
			}
		}

		private void ReportStart()
		{
			// Bookmarks are cleared before Pages, and the state event is raised only after the
			// flag is set.
			Bookmarks.Clear();
			Pages.Clear();

			inProgress = true;
			RaiseInProgressChanged(Section.State.InProgress);
		}

		private void ReportComplete()
		{
			// Finished is raised while inProgress is still true. LoadCompleted comes after the
			// flag is cleared, so its handlers see InProgress as false.
			RaiseInProgressChanged(Section.State.Finished);

			inProgress = false;
			RaiseLoadCompleted();

			//
			// check for debug log file
			//
			if (configReader != null && configReader.Log)
			{
				try
				{
					//
					// for debug purposes, output the pages to the debug file
					//
					using (FileStream os = new FileStream(configReader.Filename, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
					{
						using (StreamWriter writer = new StreamWriter(os, System.Text.Encoding.Unicode))
						{
							foreach (Section.Page page in Pages)
							{
								foreach (string line in page.ToStrings())
								{
									writer.WriteLine(line);
								}
							}
							writer.Flush();
							writer.Close();
						}
					}
				}
				catch (SecurityException)
				{
					// ignore 
				}
			}
		}

		/// <summary>
		/// A pending URL download is aborted before loading synchronously. ReportComplete runs in
		/// finally, so LoadCompleted fires even when reading fails, and the exception still
		/// propagates. Closing the reader also closes the caller's stream.
		/// </summary>
		public void Load(Stream stream)
		{
			if (loadState != AsynchronousLoadStates.Finish)
			{
				if (request != null)
					request.Abort();
			}
			try
			{
				ReportStart();
				BinaryReader rdr = new BinaryReader(stream, System.Text.Encoding.Unicode);
				this.Pages.Load(rdr);
				rdr.Close();
			}
			finally
			{
				ReportComplete();
			}
		}
		
		/// <summary>
		/// Loads a report document from a specified file.
		/// </summary>
		/// <param name="fileName">The file name to load the report document from.</param>
		[FileIOPermission(SecurityAction.Demand)]
		public void Load(string fileName)
		{
			// Read permission is demanded on the full path before the file is opened.
			FileInfo info = new System.IO.FileInfo(fileName);
			FileIOPermission perms = new FileIOPermission(
				FileIOPermissionAccess.Read, info.FullName);
			perms.Demand();

			if (loadState != AsynchronousLoadStates.Finish)
			{
				if (request != null)
					request.Abort();
			}
			try
			{
				ReportStart();
				using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					using (BinaryReader rdr = new BinaryReader(stream, System.Text.Encoding.Unicode))
					{
						this.Pages.Load(rdr);
					}
				}
			}
			finally
			{
				ReportComplete();
			}
		}

		private void DataAvailableEvent(object sender, GrapeCity.QuaveRen.Document.Section.DataAvailableEventArgs e)
		{
			// Each downloaded chunk is handed to the state machine along with a flag that marks
			// the last chunk.
			AsynchronousLoad(e.Stream, e.Finished);
		}

		private void DownloadErrorEvent( object sender, GrapeCity.QuaveRen.Document.Section.UrlErrorEventArgs e)
		{
			if( this.DownloadError != null)
				this.DownloadError(this, e);
		}


		/// <summary>
		/// The loop runs while the pages collection asks it to repeat. When that collection needs
		/// more data it returns false and the loop exits until the next DataAvailable call.
		/// Whenever it reports Finish, repeat is forced true so the Finish case closes the reader
		/// and completes the load. Any exception is caught and ends in ReportComplete, so it never
		/// reaches DownloadError.
		/// </summary>
		internal bool AsynchronousLoad(System.IO.Stream stream, bool finished)
		{
			bool retVal = false;
			try
			{
				bool repeat = true;
				while (repeat)
				{
					switch (loadState)
					{
						case AsynchronousLoadStates.Start:
						{
							ReportStart();
							if (stream != null)
							{
								asynchronousReader = new BinaryReader(stream, System.Text.Encoding.Unicode);
								loadState = AsynchronousLoadStates.PagesGuid;
								repeat = this.Pages.AsynchronousLoad(asynchronousReader, finished, ref loadState);
								if (AsynchronousLoadStates.Finish == loadState)
									repeat = true;
							}
							else
							{
								loadState = AsynchronousLoadStates.Finish;
							}
							break;
						}
						// The pages collection handles every header and page state the same way
						// and advances loadState itself.
						case AsynchronousLoadStates.PagesGuid:
						case AsynchronousLoadStates.PagesFileVersion:
						case AsynchronousLoadStates.PagesCount:
						case AsynchronousLoadStates.PagesFontPool:
						case AsynchronousLoadStates.PagesPassword:
						case AsynchronousLoadStates.PageSize:
						case AsynchronousLoadStates.Page:
						case AsynchronousLoadStates.TocFlag:
						{
							repeat = this.Pages.AsynchronousLoad(asynchronousReader, finished, ref loadState);
							if (AsynchronousLoadStates.Finish == loadState)
								repeat = true;
							break;
						}
						case AsynchronousLoadStates.TocEntry:
						{
							repeat = this.Pages.AsynchronousLoad(asynchronousReader, finished, ref loadState);
							if (AsynchronousLoadStates.Finish == loadState)
								repeat = true;
							break;
						}
						case AsynchronousLoadStates.Finish:
						{
							asynchronousReader.Close();
							asynchronousReader = null;
							ReportComplete();
							repeat = false;
							break;
						}
					}
				}
			}
			catch
			{
				ReportComplete();
			}
			return retVal;
		}

		/// <summary>
		/// Saves a report document in a specified Report Definition File (RDF) format.
		/// </summary>
		/// <param name="fileName">The file name to save the report document to.</param>
		/// <param name="fmt">The RDF format to use when saving.</param>
		public void Save(string fileName, Section.RdfFormat fmt)
		{
			// Uses SaveOptions.Normal.
			Save(fileName, fmt, Section.SaveOptions.Normal);
		}

		/// <summary>
		/// Saves a report document in a specified Report Definition File (RDF) format.
		/// </summary>
		/// <param name="fileName">The file name to save the report document to.</param>
		/// <param name="fmt">The RDF format to use when saving.</param>
		/// <param name="options">The following flags control which page elements
		/// are saved.</param>
		public void Save(string fileName, Section.RdfFormat fmt, Section.SaveOptions options)
		{
			try
			{
				// Replaces an existing file, or creates a new one. A SecurityException is
				// swallowed so a refused save returns quietly, while other exceptions reach the
				// caller.
				FileStream stream = new FileStream(fileName, File.Exists(fileName) ? FileMode.Create : FileMode.CreateNew, FileAccess.Write, FileShare.Read);
				BinaryWriter wrt = new BinaryWriter(stream, System.Text.Encoding.Unicode);
				
				switch (fmt)
				{
					case Section.RdfFormat.AR20:
						this.Pages.Save20Format(wrt, options);
						break;
					case Section.RdfFormat.ARNet:
						this.Pages.Save(wrt, currentFileVersion, options);
						break;
				}
				stream.Close();
			}
			catch(SecurityException)
			{
				// ignore exceptions
			}
		}

		/// <summary>
		/// Saves a report document in a specified file.
		/// </summary>
		/// <param name="fileName">The file name to save the report document to.</param>
		public void Save(string fileName)
		{
			// Always writes the current format with Normal options, and exceptions are not caught.
			FileStream stream = new FileStream(fileName, File.Exists(fileName) ? FileMode.Create : FileMode.CreateNew, FileAccess.Write, FileShare.Read);
			BinaryWriter wrt = new BinaryWriter(stream, System.Text.Encoding.Unicode);
			this.Pages.Save(wrt, currentFileVersion, GrapeCity.QuaveRen.Document.Section.SaveOptions.Normal);
			stream.Close();
		}

		/// <summary>
		/// Saves a report document to a specified stream.
		/// </summary>
		/// <param name="stream">The stream to save the report document to.</param>
		/// <param name="fmt">The RDF format to use when saving.</param>
		public void Save(Stream stream, Section.RdfFormat fmt)
		{
			// A null stream is replaced by a private MemoryStream, so the save still runs but the
			// bytes are not returned to the caller.
			if (stream == null)
				stream = new MemoryStream();

			// The writer is not closed here, so the caller's stream stays open after the save.
			BinaryWriter wrt = new BinaryWriter(stream, System.Text.Encoding.Unicode);
			switch (fmt)
			{
				case Section.RdfFormat.AR20:
					this.Pages.Save20Format(wrt, GrapeCity.QuaveRen.Document.Section.SaveOptions.Normal);
					break;
				case Section.RdfFormat.ARNet:
					this.Pages.Save(wrt, currentFileVersion, GrapeCity.QuaveRen.Document.Section.SaveOptions.Normal);
					break;
			}
		}

		/// <summary>
		/// Saves a report document in a specified Report Definition File (RDF) format to a stream.
		/// </summary>
		/// <param name="stream">The stream to save the report document to.</param>
		/// <param name="fmt">The RDF format to use when saving.</param>
		/// <param name="options">The following flags control which page elements
		/// are saved.</param>
		public void Save(Stream stream, Section.RdfFormat fmt, GrapeCity.QuaveRen.Document.Section.SaveOptions options)
		{
			// Same null handling as the two-argument stream overload, but with caller-chosen save
			// options.
			if (stream == null)
				stream = new MemoryStream();

			BinaryWriter wrt = new BinaryWriter(stream, System.Text.Encoding.Unicode);
			switch (fmt)
			{
				case Section.RdfFormat.AR20:
					this.Pages.Save20Format(wrt, options);
					break;
				case Section.RdfFormat.ARNet:
					this.Pages.Save(wrt, currentFileVersion, options);
					break;
			}
		}
		
		/// <summary>
		/// Saves a report document to a specified stream.
		/// </summary>
		/// <param name="stream">The stream to save the report document to.</param>
		public void Save(Stream stream)
		{
			// Writes the current format with Normal options, using the stream as given with no
			// null check.
			BinaryWriter wrt = new BinaryWriter(stream, System.Text.Encoding.Unicode);
			this.Pages.Save(wrt, currentFileVersion, GrapeCity.QuaveRen.Document.Section.SaveOptions.Normal);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void RaiseInProgressChanged(Section.State state)
		{
			if (this.StateChanged != null)
				StateChanged(this, new Section.StateChangedArgs(state));
		}

		[Category("Load"), Section.DescriptionRes("Desc_Document_LoadCompleted")]
		public event LoadCompletedEventHandler LoadCompleted;

		private void RaiseLoadCompleted()
		{
			if (LoadCompleted != null)
				LoadCompleted(this, EventArgs.Empty);
		}

		public PrintOptions PrintOptions
		{
			// Created once by CreateDefault when the document is constructed. There is no setter,
			// but the returned object's members can still be changed.
			get { return _printOptions; }
		}

		/// <summary>
		/// One static object shared by every document, so locking on it serializes the work across
		/// all instances.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object MetafileLockObject = new object();
	}

	/// <summary>
	/// Converts a string into a new document with that name, and a document back into its name.
	/// InstanceDescriptor output calls the string constructor, so designer code rebuilds a document
	/// from its name alone.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DocumentTypeConverter : ExpandableObjectConverter
	{

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return true;
			}
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				string strValue = value as string;

				return new SectionDocument()
				{
					Name = strValue
				};
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				SectionDocument doc = (value as SectionDocument);
				return doc.Name;
			}
			if (destinationType == typeof(InstanceDescriptor))
			{
				SectionDocument doc = value as SectionDocument;
				return new InstanceDescriptor(doc.GetType().GetConstructor(new Type[] { typeof(string) }), new object[] { doc.Name } );
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
