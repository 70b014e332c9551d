/*
 * Collects the pages, fonts, bookmarks, images, output intents and viewer options of one PDF
 * document and writes them to a stream. Callers set options such as Version, compression and PDF/A
 * or PDF/UA flags, fill Pages, Fonts and Bookmarks, then call Save, which writes the header,
 * prepares bookmarks, writes output-intent streams and hands the rest to Pages.Write. WriteCatalog
 * and PdfOutlines.Write build the catalog and outline dictionaries from the same shared state.
 * Dispose releases the pages, fonts and image cache, after which Fonts is null.
 */
using DataDynamics.Shared;
using GrapeCity.QuaveRen.Export.Pdf;
using GrapeCity.QuaveRen.Export.Pdf.AR.PDFRender;
using GrapeCity.QuaveRen.Export.Pdf.Enums;
using GrapeCity.QuaveRen.Export.Pdf.Page;
using GrapeCity.QuaveRen.Export.Pdf.Section;
using PDFRender = GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace DataDynamics.JaldaFen.PdfEngine
{
	/// <summary>
	/// Owns the document-wide state; the nested Header holds the PDF version, so Version reads and
	/// writes go through it.
	/// </summary>
	sealed internal class PdfRender : IDisposable
	{
		readonly PdfDocumentOptions _documentOptions;
		readonly bool _isProFeaturesEnabled;
		int _imageQuality;
		string _neverEmbedFontList;
		int _resolution;
		readonly PdfBookmarks _bookmarks;
		readonly PsPages _pages;
		bool _disposed;
		PdfFonts _fonts;
		Header _header;
		PdfImageCache _imageCache;
		PdfOutlines _outlines;
		readonly IList<PDFOutputIntent> _outputIntents;
		PdfPatternCache _patternCache;
		bool _isPdfA1;

	    public int EvaluationFontIndex { get; set; } = -1;
	    public int FontOffset { get; set; } = -1;

		public PdfRender(PDFRender.FontFactory fontFactory, bool enableProFeatures)
		{
			_disposed = false;
			_neverEmbedFontList = "";
			_outputIntents = new List<PDFOutputIntent>();
			_pages = new PsPages(this);
			_header = new Header();
			_bookmarks = new PdfBookmarks();
			_outlines = new PdfOutlines(_bookmarks);
			_fonts = new PdfFonts(enableProFeatures, fontFactory);
			_imageQuality = 60;
			ImageInterpolation = ImageInterpolation.None;
			// Version is read back from the header created above, so the header must exist before
			// this call.
			_fonts.SetNeverEmbedList(((int)Version == (int)PdfVersion.Pdf10) ? "*" : _neverEmbedFontList);
			_documentOptions = new PdfDocumentOptions();
			_isProFeaturesEnabled = enableProFeatures;
			Compress = true;
		}

		public int? WatermarkFontIndex { get; set; }
		public PdfStructureTreeRoot StructureTreeRoot { get; private set; }
		public PdfDocumentOptions DocumentOptions
		{
			get
			{
				return _documentOptions;
			}
		}

		public bool ConvertMetaToPng { get; set; }

		public int Resolution
		{
			get
			{
				return _resolution;
			}
			set
			{
				_resolution = value;
				// Goes through the ImageCache getter, which creates the cache on first use, so
				// setting Resolution also creates the cache.
				ImageCache.Resolution = _resolution;
			}
		}

		public bool Compress { get; set; }

		public int ImageQuality
		{
			get
			{
				return _imageQuality;
			}
			set
			{
				// Clamps to 0..100, so 150 is stored as 100 and -5 as 0.
				if (value > 100)
					value = 100;
				else if (value < 0)
					value = 0;

				_imageQuality = value;
			}
		}

		public ImageInterpolation ImageInterpolation { get; set; }

		public bool IsPdfA1
		{
			get
			{
				return _isPdfA1;
			}
			set
			{
				_isPdfA1 = value;
				// Also pushed to the cache here, and the ImageCache getter pushes it again on
				// every read.
				ImageCache.IsPdfA1 = _isPdfA1;
			}
		}

		public bool IsPdfA { get; set; }
		public bool IsPdfUA { get; set; }

		public PdfVersion Version
		{
			get
			{
				return _header.Version;
			}
			set
			{
				_header.Version = value;
			}
		}

		public string NeverEmbedFonts
		{
			get
			{
				return _neverEmbedFontList;
			}
			set
			{
				_neverEmbedFontList = value;
				// The null check covers calls made after Dispose, which sets _fonts to null.
				if (_fonts != null) _fonts.SetNeverEmbedList(value);
			}
		}

		public PsPages Pages
		{
			get
			{
				return _pages;
			}
		}

		public PdfFonts Fonts
		{
			get
			{
				return _fonts;
			}
		}

		public PdfBookmarks Bookmarks
		{
			get
			{
				return _bookmarks;
			}
		}

		public PdfOutlines Outlines
		{
			get
			{
				return _outlines;
			}
		}

		public IList<PDFOutputIntent> OutputIntents => _outputIntents;

		internal int NextFontIndex
		{
			get
			{
				// Returns -1 once the fonts have been disposed.
				return _fonts != null ? _fonts.NextFontIndex : -1;
			}
		}

		public bool IsProFeaturePermitted
		{
			get
			{
				return _isProFeaturesEnabled;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// The finalizer has nothing left to do once Dispose(true) has run.
			GC.SuppressFinalize(this);

		}

		~PdfRender()
		{
			Dispose(false);
		}

		/// <summary>
		/// Only the disposing path releases members; from the finalizer it just sets the flag. A
		/// second call returns at once.
		/// </summary>
		void Dispose(bool disposing)
		{
			if (_disposed) return;
			if (disposing)
			{
				if (_pages != null)
					_pages.Dispose();
				_header = null;
				_outlines = null;
				if (_fonts != null)
					_fonts.Dispose();
				_fonts = null;
				if (_imageCache != null)
					_imageCache.Dispose();
				_imageCache = null;
			}
			_disposed = true;
		}

		public PdfImageCache ImageCache
		{
			get
			{
				if (_imageCache == null)
					_imageCache = new PdfImageCache();
				// Settings are copied onto the cache on every access, so it follows Resolution,
				// IsPdfA1 and Version changes made after it was created.
				_imageCache.Resolution = _resolution;
				_imageCache.IsPdfA1 = _isPdfA1;
				// For example, Pdf14 enables transparency and Pdf13 does not.
				_imageCache.IsTransparencySupported = (int)Version > (int)PdfVersion.Pdf13;
				return _imageCache;
			}
		}

		public PdfPatternCache GetPatternCache()
		{
			// Created once on first request and then shared.
			return _patternCache ?? (_patternCache = new PdfPatternCache());
		}

		public void Save(Stream stream)
		{
			var writer = new PdfStreamWriter(stream, Version);
			// Reapplied here because Version may have changed since construction; a PDF 1.0 target
			// turns off embedding of every font.
			_fonts.SetNeverEmbedList(((int)Version == (int)PdfVersion.Pdf10) ? "*" : _neverEmbedFontList);
			_header.Write(writer);
			// Bookmarks are prepared before the pages are written, so the outline data that
			// PdfOutlines.Write reads from them is ready.
			_bookmarks.Prepare();
			WriteOutputIntents(writer);
			// The header size reported by Header.Size is passed on to the page writer together
			// with the options.
			_pages.Write(this, writer, _documentOptions, _header.Size);
		}

		private void WriteOutputIntents(PdfStreamWriter writer)
		{
			foreach (var intent in _outputIntents)
				intent.WriteStream(writer);
		}

		public int WriteCatalog(PdfStreamWriter writer, int pagesObjectId, int outlinesObjectId,
			int metadataObjectId, int printScriptObjectId, int structRootId)
		{
			// The object id from StartObj is what this method returns, for callers that reference
			// the catalog.
			var result = writer.StartObj();
			writer.WriteLine("<<");
			writer.WriteLine("/Type /Catalog");

			if (IsPdfUA)
			{
				// Uses the current thread's culture name, or en-US when there is no culture.
				writer.WriteLine("/Lang ({0})", Thread.CurrentThread.CurrentCulture?.Name ?? "en-US");
			}

			if (_outputIntents.Count > 0)
			{
				// Each intent writes its dictionary inline here. Their streams were written
				// earlier by WriteOutputIntents during Save.
				writer.WriteLine("/OutputIntents[<<");
				foreach (var intent in _outputIntents)
				{
					intent.Write(writer);
					writer.WriteLine();
				}

				writer.WriteLine(">>]");
			}

			// An id of -1 means no print script object exists, and the same -1 convention applies
			// to metadata and the structure root below.
			if (_documentOptions.OnlyForPrint && printScriptObjectId != -1)
			{
				writer.Write("/OpenAction ");
				writer.WriteLine("{0} 0 R", printScriptObjectId);
			}

			if (IsPdfA || IsPdfUA)
				writer.WriteLine("/MarkInfo<</Marked true>>");

			writer.WriteLine("/Pages {0} 0 R", pagesObjectId);
			writer.WriteLine("/Outlines {0} 0 R", outlinesObjectId);
			if (metadataObjectId != -1)
				writer.WriteLine("/Metadata {0} 0 R", metadataObjectId);
			if (structRootId != -1)
				writer.WriteLine("/StructTreeRoot {0} 0 R", structRootId);
			if (_documentOptions != null)
			{
				string mode;
				// Precedence is FullScreen, then Thumbs, then Bookmarks. For example, FullScreen
				// with Bookmarks gives /FullScreen here and /UseOutlines as the non-full-screen
				// mode below.
				if (BitFlagUtil.IsFlagSet((int)DisplayMode.FullScreen, (int)_documentOptions.DisplayMode))
				{
					mode = "/FullScreen";
				}
				else if (BitFlagUtil.IsFlagSet((int)DisplayMode.Thumbs, (int)_documentOptions.DisplayMode))
				{
					mode = "/UseThumbs";
				}
				else if (BitFlagUtil.IsFlagSet((int)DisplayMode.Bookmarks, (int)_documentOptions.DisplayMode))
				{
					mode = "/UseOutlines";
				}
				else
				{
					mode = "/UseNone";
				}
				writer.WriteLine("/PageMode {0}", mode);

				writer.WriteLine("/ViewerPreferences <<");
				writer.WriteLine("/HideToolbar {0}", _documentOptions.HideToolbar ? "true" : "false");
				writer.WriteLine("/HideMenubar {0}", _documentOptions.HideMenubar ? "true" : "false");
				writer.WriteLine("/HideWindowUI {0}", _documentOptions.HideWindowUI ? "true" : "false");
				writer.WriteLine("/FitWindow {0}", _documentOptions.FitWindow ? "true" : "false");
				writer.WriteLine("/CenterWindow {0}", _documentOptions.CenterWindow ? "true" : "false");
				writer.WriteLine(
					"/DisplayDocTitle {0}",
					_documentOptions.DisplayTitle || IsPdfUA ? "true" : "false");
				// NonFullScreenPageMode is written only in full-screen mode; it picks among the
				// remaining flags with the same precedence as above.
				if (BitFlagUtil.IsFlagSet((int)DisplayMode.FullScreen, (int)_documentOptions.DisplayMode))
				{
					if (BitFlagUtil.IsFlagSet((int)DisplayMode.Thumbs, (int)_documentOptions.DisplayMode))
					{
						mode = "/UseThumbs";
					}
					else if (BitFlagUtil.IsFlagSet((int)DisplayMode.Bookmarks, (int)_documentOptions.DisplayMode))
					{
						mode = "/UseOutlines";
					}
					else
					{
						mode = "/UseNone";
					}
					writer.WriteLine("/NonFullScreenPageMode {0}", mode);
				}

				if (_documentOptions.PrintPresets != null)
				{
					var printPresets = _documentOptions.PrintPresets;

					// Для версии 1.5
					if ((int)Version >= (int)PdfVersion.Pdf15 &&
					    printPresets.PageScaling != PageScaling.Default)
						writer.WriteLine("/PrintScaling {0}", GetPageScalingPdfValue(printPresets.PageScaling));

					// Для версии 1.6
					if ((int)Version >= (int)PdfVersion.Pdf16)
					{
						if (printPresets.DuplexMode != DuplexMode.Default)
							writer.WriteLine("/Duplex {0}", GetDuplexModePdfValue(printPresets.DuplexMode));

						if (printPresets.PaperSourceByPageSize)
							writer.WriteLine("/PickTrayByPDFSize {0}",
								printPresets.PaperSourceByPageSize ? "true" : "false");

						if (!string.IsNullOrEmpty(printPresets.PrintPageRange) && printPresets.PrintPageRange != "")
							writer.WriteLine("/PrintPageRange {0}",
								GetPrintPageRangePdfValue(printPresets.PrintPageRange));

						// The enum's integer value is written directly as the copy count.
						if (printPresets.NumberOfCopies != NumberOfCopies.Default)
							writer.WriteLine("/NumCopies {0}", (int)printPresets.NumberOfCopies);
					}
				}

				writer.WriteLine(">>");
			}

			writer.WriteLine(">>");
			writer.EndObj();
			return result;
		}

		/// <summary>
		/// Maps the scaling choice to a PDF name; unmapped values give an empty string.
		/// </summary>
		private static string GetPageScalingPdfValue(PageScaling pageScaling)
		{
			switch (pageScaling)
			{
				case PageScaling.Default:
					return "/AppDefault";
                case PageScaling.None:
					return "/None";
                default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Maps the duplex choice to a PDF name; Default and other values give an empty string.
		/// </summary>
		private static string GetDuplexModePdfValue(DuplexMode duplexMode)
		{
			switch (duplexMode)
			{
				case DuplexMode.Simplex:
					return "/Simplex";
				case DuplexMode.DuplexFlipLongEdge:
					return "/DuplexFlipLongEdge";
				case DuplexMode.DuplexFlipShortEdge:
					return "/DuplexFlipShortEdge";
				default:
					return string.Empty;
			}
		}

		private static string GetPrintPageRangePdfValue(string printPageRange)
		{
			// Joins the parsed values with spaces inside brackets; for example, a parsed sequence
			// 1, 3 becomes "[1 3]".
			return PrintPresets.ParsePrintPageRange(printPageRange).Aggregate(
				"[",
				(current, value) => current + value + " ").TrimEnd() + "]";
		}

		public void CreateStructTreeRoot()
		{
			// Replaces any existing root with a new, empty one.
			StructureTreeRoot = new PdfStructureTreeRoot();
		}

		sealed class Header
		{
			public PdfVersion Version;
			public Header()
			{
				// New documents start at PDF 1.3 until Version is set.
				Version = PdfVersion.Pdf13;
			}

			public void Write(PdfStreamWriter writer)
			{
				// Any version not listed, such as PDF 1.0, falls through to the 1.1 header line.
				switch (Version)
				{
                    case PdfVersion.Pdf20:
                        writer.WriteLine("%PDF-2.0");
                        break;
                    case PdfVersion.Pdf17:
						writer.WriteLine("%PDF-1.7");
						break;
					case PdfVersion.Pdf16:
						writer.WriteLine("%PDF-1.6");
						break;
					case PdfVersion.Pdf15:
						writer.WriteLine("%PDF-1.5");
						break;
					case PdfVersion.Pdf14:
						writer.WriteLine("%PDF-1.4");
						break;
					case PdfVersion.Pdf13:
						writer.WriteLine("%PDF-1.3");
						break;
					case PdfVersion.Pdf12:
						writer.WriteLine("%PDF-1.2");
						break;
					default:
						writer.WriteLine("%PDF-1.1");
						break;
				}
				writer.WriteLine("%âãÏÓ");

			}

			public int Size
			{
				get
				{
					// A fixed value that is reported to Pages.Write as the header size.
					return 17;
				}
			}
		}

		/// <summary>
		/// Writes the outline root dictionary, using counts from the shared bookmarks collection.
		/// </summary>
		sealed internal class PdfOutlines
		{
			readonly PdfBookmarks _bookmarks;
			public PdfOutlines(PdfBookmarks bookmarks)
			{
				// Throws on null bookmarks, since Write reads them without further checks.
				if (bookmarks == null)
					throw new ArgumentNullException("bookmarks");

				_bookmarks = bookmarks;
			}

			public int Write(PdfStreamWriter writer, int idOffset)
			{
				var result = writer.StartObj();
				writer.WriteLine("<<");

				// With no bookmarks, only the type entry is written, without Count, First or Last.
				if (_bookmarks.Count == 0)
				{
					writer.WriteLine("/Type /Outlines");
				}
				else
				{
					writer.WriteLine("/Type /Outlines");
					int count = _bookmarks.ObjectCount;
					// Assumes the bookmark objects are numbered consecutively from idOffset. For
					// example, idOffset 40 with 3 objects gives First 40 and Last 42.
					writer.WriteLine("/Count {0} /First {1} 0 R /Last {2} 0 R", count, idOffset, idOffset + count - 1);
				}
				writer.WriteLine(">>");
				writer.EndObj();
				return result;

			}
		}
	}
}
