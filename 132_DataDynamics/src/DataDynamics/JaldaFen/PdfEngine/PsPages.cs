/*
 * Writes the page-related body of a PDF file and its closing structure. Write sets up object ids,
 * then writes page dictionaries and content into a separate PdfStreamWriter. After that it writes
 * outlines, the pages tree, font descriptors, the appended content, bookmarks, document info,
 * catalog, xref table and trailer into the main writer. When OptimizeMemory is on, each page's
 * records are parked in one shared temp file by AddPageToTempFile and reloaded page by page during
 * Write. Temp file names come from a process-wide counter guarded by a static event. Dispose
 * closes the stream and deletes the temp files.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading;
using GrapeCity.QuaveRen.Export.Pdf.Page;
using GrapeCity.QuaveRen.Export.Pdf.Section;

namespace DataDynamics.JaldaFen.PdfEngine
{
	internal sealed class PsPages
	{
		public PsPages(PdfRender render)
		{
			if (render == null)
				throw new ArgumentNullException("render");

			_pdfRender = render;
		}

		public int Count
		{
			get { return _pages.Count; }
		}

		public PsPage this[int index]
		{
			get { return _pages[index]; }
		}

		#region Declarations

		private const string DocumentName = "PdfExport";
		/// <summary>
		/// Static gate shared by every instance; it starts signaled, so the first CreateTempFile
		/// call passes. Each call signals it again in finally, so one caller at a time picks a temp
		/// file name.
		/// </summary>
		private static readonly AutoResetEvent __fileCountEvent = new AutoResetEvent(true);
		/// <summary>
		/// -1 until the first temp file of the process is named; afterwards it holds the last
		/// number picked, and name collisions push it up.
		/// </summary>
		private static int __tempFileCount = -1;
		private static readonly object __lock = new object();

		private readonly List<PsPage> _pages = new List<PsPage>();
		private readonly PdfRender _pdfRender;
		private bool _disposed;
		/// <summary>
		/// Set only when CreateTempFile created the OptimizeMemoryLocation directory, so Dispose
		/// removes just a directory made here.
		/// </summary>
		private bool _isDirectoryCreatedForTmpFile;
		private IsolatedStorageFile _isolatedStorageFile;
		/// <summary>
		/// End of the data written so far in the temp file; AddPageToTempFile appends each page's
		/// records at this point.
		/// </summary>
		private long _lastPosition;
		internal string _optimizeLocation;
		internal bool _optimize = true;
		private Stream _storageStream;
		private string _tempFileName;
		/// <summary>
		/// Full paths of temp files made under OptimizeMemoryLocation, deleted in Dispose.
		/// </summary>
		private StringCollection _tmpFileCollection;
		#endregion

		#region Public

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1808:AvoidCallsThatBoxValueTypes", Justification = "<Pending>")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "<Pending>")]
		public void Write(PdfRender root, PdfStreamWriter writer, PdfDocumentOptions documentOptions, int headerOffset)
		{
			// With no run-images object, saImagesObject is 1 + 1 = 2, pagesObject is 3 and
			// graphicsStatesObject is 4; every id passed on is further shifted by the output
			// intent count.
			int addImagesRunObject = -1;
			int saImagesObject = (addImagesRunObject != -1 ? 2 : 1) + 1;
			int pagesObject = saImagesObject + 1;
			int graphicsStatesObject = pagesObject + 1;

			root.Fonts.PreBuildFontDescriptors();

			var ctx = new PdfRenderContext(root);
			// GetFontDescriptorObjectCount reserves this many ids after the pages object, ahead of
			// all content objects.
			int firstFontDescriptorObj = root.Fonts.GetFontDescriptorObjectCount(ctx.WithCIDset);
			var outputIntentsCount = root.OutputIntents.Count;

			// create content
			PdfStreamWriter contentWriter = new PdfStreamWriter(new MemoryTributary(), _pdfRender.Version);
			int pagesObjectId = pagesObject + outputIntentsCount;
			
			// Example: no output intents and 5 descriptor objects give pagesObjectId 3 and a first
			// content id of 3 + 5 + 1 = 9.
			contentWriter.SetStartingObjectID(pagesObjectId + firstFontDescriptorObj + 1);

			int count = Count;
			int[] pagesIds = new int[count];

			// The 1x1 bitmap is used only to get a Graphics for ctx; that Graphics is disposed
			// explicitly before the bitmap's using block ends.
			using (Bitmap bitmap = new Bitmap(1, 1))
			{
				ctx.PdfWriter = contentWriter;
				ctx.Graphics = Graphics.FromImage(bitmap);
				ctx.FontPool = root.Fonts;
				ctx.ImageCache = _pdfRender.ImageCache;
				ctx.PatternCache = _pdfRender.GetPatternCache();

				int firstPageID = contentWriter.GetCurrentObjectID();

				// In this branch pages resolve other pages by index through firstPageID + index,
				// so every page dictionary is written in a first pass and all content in a second.
				if (this.HasTocHyperlinks || root.IsPdfA || root.IsPdfUA)
				{
					// Page ids run from firstPageID to firstPageID + count - 1 and annotation ids
					// follow them; e.g. firstPageID 10 with 3 pages gives pages 10 to 12 and
					// annotations from 13.
					int annotationId = firstPageID + count;
					int[] writeContentId = new int[count];
					var pageWriteStates = new PsPage.WriteState[count];

					for (int i = 0; i < count; ++i)
					{
						var page = this[i];
						// With OptimizeMemory on, a page's records are loaded from the temp file
						// before use and cleared after use, so records are held for one page at a
						// time.
						if (this.OptimizeMemory)
							page.CreatePdfRecords(_storageStream);
						ctx.PageHeight = (float)page.Size.Height;
						pagesIds[i] = firstPageID + i;

						int annotationCount = 0;
						pageWriteStates[i] = page.WritePageInfo(contentWriter,
																pagesObjectId,
																saImagesObject + outputIntentsCount,
																graphicsStatesObject + outputIntentsCount,
																firstPageID,
																annotationId,
																i,
                                                                index => firstPageID + index,
                              ctx,
                              ref annotationCount);
						// The content pass puts this id back into ctx for the same page.
						writeContentId[i] = ctx.CurrentPageId;

						if (this.OptimizeMemory)
						{
							// The records go back into the page's slot so the second pass can
							// reload them; ResavePageToTempFile requires the byte length to stay
							// the same.
							ResavePageToTempFile(page);
							page.ClearPdfItems();
						}

						ctx.Reset();
						// Each page takes two ids plus one per annotation; e.g. 3 annotations move
						// the next page's first annotation id on by 5.
						annotationId += (2 + annotationCount);
					}

					for (int i = 0; i < count; ++i)
					{
						var page = this[i];
						if (this.OptimizeMemory)
							page.CreatePdfRecords(_storageStream);

						ctx.PageHeight = (float)page.Size.Height;
						ctx.CurrentPageId = writeContentId[i];
						ctx.CurrentPageIndex = i;

						page.WriteContent(contentWriter,
										  pageWriteStates[i],
										  bFirstPage: (i == 0),
										  saImagesObject + outputIntentsCount,
										  graphicsStatesObject + outputIntentsCount,
										  index => firstPageID + index,
                              ctx);

						if (this.OptimizeMemory)
							page.ClearPdfItems();

						ctx.Reset();
						// A page is disposed as soon as its content has been written.
						page.Dispose();
					}
				}
				else
				{
					for (int pageIndex = 0; pageIndex < count; ++pageIndex)
					{
						PsPage page = this[pageIndex];
						if (this.OptimizeMemory)
							page.CreatePdfRecords(_storageStream);

						ctx.PageHeight = (float)page.Size.Height;

						// Here each page takes the next free object id and its annotations start
						// right after it. The index resolver throws because no cross-page links
						// are expected in this branch.
						int currentId = contentWriter.GetCurrentObjectID();
						pagesIds[pageIndex] = currentId;

						int annotationCount = 0;
						PsPage.WriteState writeState = page.WritePageInfo(contentWriter, pagesObjectId, saImagesObject + outputIntentsCount, graphicsStatesObject + outputIntentsCount, firstPageID, currentId + 1, pageIndex, a => throw new PdfExportException("Internal error: try to export document with TOC hyperlinks"), ctx, ref annotationCount);

						page.WriteContent(contentWriter, writeState, bFirstPage: (pageIndex == 0), saImagesObject + outputIntentsCount, graphicsStatesObject + outputIntentsCount, a => throw new PdfExportException("Internal error: try to export document with TOC hyperlinks"), ctx);

						if (this.OptimizeMemory)
							page.ClearPdfItems();

						ctx.Reset();
						page.Dispose();
					}
				}
				
				ctx.Graphics.Dispose();
				ctx.Graphics = null;
			}
			// add outline
			int outlinesObject = root.Outlines.Write(writer, pagesObjectId + firstFontDescriptorObj + 1 + contentWriter.GetObjectCount());

			// write SA for images
			writer.StartObj();
			writer.WriteLine();
			writer.WriteLine("[/PDF /Text /ImageC]");
			writer.EndObj();

			// build content of catalog dictionary: pages struct. dict.
			writer.StartObj();
			writer.WriteLine("<<");
			writer.WriteLine("/Type /Pages");
			// /Count and /Kids list every page id in page order.
			writer.WriteLine("/Count {0}", pagesIds.Length);
			writer.Write("/Kids [");
			{
				int len = pagesIds.Length;
				for (int i = 0; i < len; ++i)
				{
					writer.Write("{0} 0 R ", pagesIds[i]);
				}
			}
			writer.WriteLine("]");
			writer.WriteLine(">>");
			writer.EndObj();

			// write font descriptors
			root.Fonts.WriteFontDescriptors(writer, ctx.WithCIDset);

			// Write content to main writer
			writer.Append(contentWriter);

			_pdfRender.Bookmarks.Write(writer, outlinesObject, this, pagesIds, root.Version);

			int infoObject = -1;
			if (root.DocumentOptions != null)
			{
				// write doc info
				infoObject = root.DocumentOptions.WriteDocInfoDictionary(writer);
			}

			int printActionObject = -1;
			if (documentOptions.OnlyForPrint)
			{
				WritePrintScript(writer, out printActionObject);
			}

			// -1 marks an absent object for WriteCatalog, as it does for printActionObject and
			// addImagesRunObject.
			int structTreeRootObject = (root.StructureTreeRoot == null ? -1 : root.StructureTreeRoot.Write(writer, count, root.IsPdfUA));


			// write root object
			int rootObject = root.WriteCatalog(writer, pagesObjectId, outlinesObject, addImagesRunObject, printActionObject, structTreeRootObject);

			// write XREF table: use string.Format to be sure in format of each line
			long startXref = writer.GetStreamPosition();

			writer.WriteLine("xref");
			// The xref section starts at object 0, so it has the writer's object count plus one
			// free entry.
			writer.WriteLine("0 {0}", writer.GetObjectCount() + 1);
			// Object 0 heads the free list with generation 65535.
			writer.WriteLine("0000000000 65535 f");

			// Offsets assume the objects follow one another in write order from headerOffset; e.g.
			// headerOffset 15 and a 40-byte first object give 0000000015, then 0000000055.
			var pos = headerOffset;
			for (var i = 0; i < writer.GetObjectCount(); i++)
			{
				// Invariant culture and ten zero-padded digits give each xref line a fixed width.
				var s = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0000000000}", pos);
				writer.WriteLine(s + " 00000 n");
				pos += writer.GetObjectSize(i);
			}

			// write trailer
			writer.WriteLine("trailer");
			writer.WriteLine("<<");
			writer.WriteLine("/Size {0}", writer.GetObjectCount() + 1);
			writer.WriteLine("/Root {0} 0 R", rootObject);
			writer.Write("/ID [<");
			// Two new GUIDs in "N" format give the two 32-hex-digit file identifiers.
			writer.Write(Guid.NewGuid().ToString("N"));
			writer.Write("><");
			writer.Write(Guid.NewGuid().ToString("N"));
			writer.Write(">]");
			writer.WriteLine();


			writer.WriteLine("/Info {0} 0 R", infoObject);

			writer.WriteLine(">>");

			// write start pos of xref
			writer.WriteLine("startxref");
			writer.WriteLine("{0}", startXref);

			// write end of file
			writer.WriteLine("%%EOF");
		}
		#endregion

		#region Private

		/// <summary>
		/// Writes a named /Print action object and returns its id for the catalog; Write calls it
		/// only when OnlyForPrint is set.
		/// </summary>
		private static void WritePrintScript(PdfStreamWriter writer, out int objectID)
		{
			objectID = writer.StartObj();
			writer.WriteLine("<<");
			writer.WriteLine("/S/Named");
			writer.WriteLine("/Type /Action");
			writer.WriteLine("/N /Print");
			writer.WriteLine(">>");

			writer.EndObj();
		}
		internal bool OptimizeMemory
		{
			get { return _optimize; }
			set { _optimize = value; }
		}

		internal string OptimizeMemoryLocation
		{
			get { return _optimizeLocation; }
			set { _optimizeLocation = value; }
		}

		/// <summary>
		/// Overwrites the page's existing slot, found by TempFilePosition. A stream whose length
		/// differs from TempFileSize throws, because a longer one would run into the next page's
		/// slot.
		/// </summary>
		internal void ResavePageToTempFile(PsPage psPage)
		{
			var pageRecodStream = psPage.CreatePdfItemsStream();
			pageRecodStream.Position = 0;
			var streamLength = (int)pageRecodStream.Length;
			if (psPage.TempFileSize != streamLength)
				throw new InvalidOperationException("Something is wrong with temp file!");

			_storageStream.Position = psPage.TempFilePosition;
			pageRecodStream.CopyTo(_storageStream);
		}

		/// <summary>
		/// Appends the page's records at the end of the temp file and creates the file on first
		/// use. The slot position and size are stored on the page before its in-memory items are
		/// cleared.
		/// </summary>
		internal void AddPageToTempFile(PsPage psPage)
		{
			var pageRecodStream = psPage.CreatePdfItemsStream();
			pageRecodStream.Position = 0;
			var streamLength = (int)pageRecodStream.Length;
			psPage.TempFilePosition = _lastPosition;
			psPage.TempFileSize = streamLength;
			if (_storageStream == null)
				CreateTempFile();
			_storageStream.Position = _lastPosition;
			pageRecodStream.CopyTo(_storageStream);
			// Length rather than Position, so the next page starts after everything written so
			// far.
			_lastPosition = _storageStream.Length;
			psPage.ClearPdfItems();
		}

		private void CreateTempFile()
		{
			// Without a location the file goes into user and assembly isolated storage; with one
			// it is a plain file in that directory.
			if (string.IsNullOrEmpty(OptimizeMemoryLocation))
			{
				// create isolated storage
				if (_isolatedStorageFile == null)
				{
					try
					{
						// Blocks until no other caller is choosing a name; the finally below
						// signals again whether creation succeeded or not.
						__fileCountEvent.WaitOne(); // wait signal
						lock (__lock) // extra assurance
						{
							_isolatedStorageFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.Assembly | IsolatedStorageScope.User, null, null);
							string format = string.Format("{0}*.tmp", DocumentName);
							string[] names = _isolatedStorageFile.GetFileNames(format);
							int length = names.Length;
							// On first use in the process, numbering starts after the count of
							// existing PdfExport*.tmp files; e.g. two such files give
							// PdfExport3.tmp.
							if (__tempFileCount == -1)
								__tempFileCount = length + 1;
							_tempFileName = string.Format("{0}{1}.tmp", DocumentName, __tempFileCount);

							for (int n = 0; n < length; n++)
							{
								if (names[n].CompareTo(_tempFileName) == 0)
								{
									// n-- makes the loop test the same index again against the new
									// candidate name.
									n--;
									__tempFileCount++;
									_tempFileName = string.Format("{0}{1}.tmp", DocumentName, __tempFileCount);
								}
							}
						}

						try
						{
							_storageStream = new IsolatedStorageFileStream(_tempFileName,
																		   FileMode.CreateNew,
																		   FileAccess.ReadWrite,
																		   FileShare.None,
																		   _isolatedStorageFile);
							_lastPosition = 0;
						}
						catch (Exception)
						{
							OptimizeMemory = false;
						}
					}
					catch
					{
						// Any failure in isolated storage turns OptimizeMemory off without
						// throwing.
						OptimizeMemory = false;
					}
					finally
					{
						__fileCountEvent.Set(); // send signal
					}
				}
			}
			else
			{
				try
				{
					__fileCountEvent.WaitOne(); // wait signal
					if (__tempFileCount == -1)
						__tempFileCount = 1;

					String directory = OptimizeMemoryLocation;
					try
					{
						if (!Directory.Exists(directory))
						{
							Directory.CreateDirectory(directory);
							// Remembered so Dispose deletes the directory too.
							_isDirectoryCreatedForTmpFile = true;
						}
					}
					catch (Exception ex)
					{
						throw ex;
					}

					_tempFileName = string.Format("{0}\\{1}{2}.tmp", directory, DocumentName, __tempFileCount);
					// The counter moves past files that already exist; FileMode.CreateNew still
					// throws if the name is taken before the file is created.
					while (File.Exists(_tempFileName))
					{
						__tempFileCount++;
						_tempFileName = string.Format("{0}\\{1}{2}.tmp", directory, DocumentName, __tempFileCount);
					}

					if (_tmpFileCollection == null)
						_tmpFileCollection = new StringCollection();
					if (!_tmpFileCollection.Contains(_tempFileName))
						_tmpFileCollection.Add(_tempFileName);

#pragma warning disable CA2000 // Dispose objects before losing scope
                    // create temp file
                    _storageStream = new FileStream(_tempFileName, FileMode.CreateNew, FileAccess.ReadWrite);
#pragma warning restore CA2000 // Dispose objects before losing scope
                    _lastPosition = 0;

                }
				catch
				{
					// Unlike the isolated storage branch, a failure here turns OptimizeMemory off
					// and the exception is rethrown.
					OptimizeMemory = false;
					throw;
				}
				finally
				{
					__fileCountEvent.Set(); // send signal
				}
			}
		}


		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs once. It disposes the pages, closes the temp stream, then deletes the isolated
		/// storage file or every listed temp file; a failed File.Delete is skipped so the rest are
		/// still tried.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					// Free managed resources
					foreach (PsPage page in _pages)
					{
						page.Dispose();
					}

					_pages.Clear();
					if (_storageStream != null)
					{
						_storageStream.Close();
						_storageStream = null;
					}
					if (_isolatedStorageFile != null)
					{
						_isolatedStorageFile.DeleteFile(_tempFileName);
						_tempFileName = null;
						_isolatedStorageFile.Dispose();
						_isolatedStorageFile = null;
					}
					if (!string.IsNullOrEmpty(_optimizeLocation))
					{
						if (_tmpFileCollection != null && (_tmpFileCollection.Count != 0))
						{
							foreach (string name in _tmpFileCollection)
							{
								try
								{
									File.Delete(name);
								}
								catch (Exception)
								{
									continue;
								}
							}
							_tmpFileCollection.Clear();
							_tmpFileCollection = null;
						}
						if (_isDirectoryCreatedForTmpFile)
						{
							Directory.Delete(_optimizeLocation);
						}
					}
					_disposed = true;
				}
			}
		}

		#endregion
		/// <summary>
		/// Selects the two-pass branch in Write.
		/// </summary>
		internal bool HasTocHyperlinks { get; set; }
		public void Add(PsPage page)
		{
			_pages.Add(page);
		}
	}
}
