/*
 * Collects the parts of one PDF document and writes them to a stream: pages, fonts, bookmarks and
 * outlines, output intents, image and pattern caches, and viewer options. Callers set the
 * properties, fill Pages, Fonts and Bookmarks, and then call Save. Save writes the version header,
 * prepares the bookmarks, writes the output intents, and passes the rest to the page collection
 * along with this instance, the document options and the header size. WriteCatalog builds the root
 * catalog dictionary from the document options and the PDF/A and PDF/UA flags, and writes the
 * newer viewer-preference keys only when Version allows them. Disposing releases the pages, fonts
 * and image cache this instance owns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Threading;
using DataDynamics.Shared;
using GrapeCity.QuaveRen.Export.Pdf;
using GrapeCity.QuaveRen.Export.Pdf.AR.PDFRender;
using GrapeCity.QuaveRen.Export.Pdf.Enums;
using GrapeCity.QuaveRen.Export.Pdf.Section;
using GrapeCity.QuaveRen.Export.Pdf.Text;

namespace DataDynamics.JaldaFen.PdfEngine
{
    #region PdfRender

    internal sealed class PdfRender : IDisposable
    {
        #region ctor

        /// <summary>
        /// Version is still the Header default of PDF13 at this point, so the never-embed list
        /// applied below is the empty one. Save applies the list again with the final Version and
        /// list, because both may change after construction.
        /// </summary>
        public PdfRender(GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender.FontFactory fontFactory, bool enableProFeatures)
        {
            _disposed = false;
            _neverEmbedFontList = "";

            _outputIntents = new List<PDFOutputIntent>();
            // The page collection keeps a reference back to this instance.
            _pages = new PsPages(this);
            _header = new Header();
            _bookmarks = new PdfBookmarks();
            // Outlines and the render share one bookmark collection, so bookmarks added through
            // Bookmarks are counted when outlines are written.
            _outlines = new PdfOutlines(_bookmarks);
            _fonts = new PdfFonts(enableProFeatures, fontFactory);
            _imageQuality = 60;
            ImageInterpolation = ImageInterpolation.Default;
            _fonts.SetNeverEmbedList(Version == PdfVersion.PDF11 ? "*" : _neverEmbedFontList);
            _documentOptions = new PdfDocumentOptions();
            _isProFeaturesEnabled = enableProFeatures;
            Compress = true;
        }

        #endregion

        public int? WatermarkFontIndex { get; set; }

        public PdfStructureTreeRoot StructureTreeRoot { get; private set; }

        public PdfDocumentOptions DocumentOptions
        {
            get { return _documentOptions; }
        }

        public bool ConvertMetaToPng { get; set; }

        /// <summary>
        /// The setter goes through the ImageCache property, so setting Resolution creates the image
        /// cache if it does not exist yet.
        /// </summary>
        public int Resolution
        {
            get { return _resolution; }
            set
            {
                _resolution = value;
                ImageCache.Resolution = _resolution;
            }
        }

        public bool Compress { get; set; }

        /// <summary>
        /// Out-of-range values are clamped instead of rejected: 150 is stored as 100 and -5 as 0.
        /// </summary>
        public int ImageQuality
        {
            get { return _imageQuality; }
            set
            {
                if (value > 100)
                    value = 100;
                else if (value < 0)
                    value = 0;
                _imageQuality = value;
            }
        }

        public ImageInterpolation ImageInterpolation { get; set; }

        /// <summary>
        /// As with Resolution, setting this creates the image cache if needed and pushes the flag
        /// into it.
        /// </summary>
        public bool IsPdfA1
        {
            get { return _isPdfA1; }
            set
            {
                _isPdfA1 = value;
                ImageCache.IsPdfA1 = _isPdfA1;
            }
        }

        public bool IsPdfA { get; set; }

        public bool IsPdfUA { get; set; }

        /// <summary>
        /// The version is kept in Header, so the header line and every version check in this class
        /// read the same value.
        /// </summary>
        public PdfVersion Version
        {
            get { return _header.Version; }
            set { _header.Version = value; }
        }

        public int EvaluationFontIndex { get; set; } = -1;
        public int FontOffset { get; set; } = -1;

        /// <summary>
        /// The new list reaches the fonts at once unless Dispose has already cleared them. Save may
        /// still replace it with "*" when the version is PDF11.
        /// </summary>
        public string NeverEmbedFonts
        {
            get { return _neverEmbedFontList; }
            set
            {
                _neverEmbedFontList = value;
                if (_fonts != null)
                    _fonts.SetNeverEmbedList(value);
            }
        }

        public PsPages Pages
        {
            get { return _pages; }
        }

        public PdfFonts Fonts
        {
            get { return _fonts; }
        }

        public PdfBookmarks Bookmarks
        {
            get { return _bookmarks; }
        }

        public PdfOutlines Outlines
        {
            get { return _outlines; }
        }

        public IList<PDFOutputIntent> OutputIntents
        {
            get { return _outputIntents; }
        }

        /// <summary>
        /// Returns -1 once Dispose has cleared the fonts.
        /// </summary>
        internal int NextFontIndex
        {
            get { return _fonts != null ? _fonts.NextFontIndex : -1; }
        }

        public bool IsProFeaturePermitted
        {
            get { return _isProFeaturesEnabled; }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        ~PdfRender()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only a call with disposing set to true releases pages, fonts and the image cache, and
        /// clears header and outlines. The finalizer path only sets the flag. A second call returns
        /// at once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;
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

        #region pdfImageCache

        /// <summary>
        /// The cache is created lazily. Resolution, the PDF/A-1 flag and transparency support are
        /// copied into it on every access, so a Version change made after the cache exists still
        /// takes effect. Transparency is enabled from PDF14 upward.
        /// </summary>
        public PdfImageCache ImageCache
        {
            get
            {
                if (_imageCache == null)
                {
                    _imageCache = new PdfImageCache();
                }

                _imageCache.Resolution = _resolution;
                _imageCache.IsPdfA1 = _isPdfA1;
                _imageCache.IsTransparencySupported = Version >= PdfVersion.PDF14;
                return _imageCache;
            }
        }

        #endregion

        #region PdfPatternCache

        /// <summary>
        /// Created once on first request. No settings are copied into it, unlike the image cache.
        /// </summary>
        public PdfPatternCache GetPatternCache()
        {
            return _patternCache ?? (_patternCache = new PdfPatternCache());
        }

        #endregion

        /// <summary>
        /// The order matters: the header must come first in the stream, and bookmarks are prepared
        /// before the pages write. The never-embed list is reapplied here because Version may have
        /// changed since construction, and PDF11 replaces the configured list with "*".
        /// </summary>
        public void Save(Stream stream)
        {
            var writer = new PdfStreamWriter(stream, Version);

            _fonts.SetNeverEmbedList(Version == PdfVersion.PDF11 ? "*" : _neverEmbedFontList);

            _header.Write(writer);
            _bookmarks.Prepare();
            WriteOutputIntents(writer);
            _pages.Write(this, writer, _documentOptions, _header.Size);
        }

        private void WriteOutputIntents(PdfStreamWriter writer)
        {
            foreach (var outputIntent in _outputIntents)
                outputIntent.WriteStream(writer);
        }

        /// <summary>
        /// Returns the value reported by StartObj for this object. A metadata, print-script or
        /// structure-root id of -1 leaves out the matching key.
        /// </summary>
        public int WriteCatalog(PdfStreamWriter writer, int pagesObjectId, int outlinesObjectId, int metadataObjectId,
            int printScriptObjectId, int structRootId)
        {
            int offset = writer.StartObj();
            writer.WriteLine("<<");
            writer.WriteLine("/Type /Catalog");

            if (IsPdfUA)
            {
                // The language comes from the current thread's culture name, with "en-US" used
                // only when no culture is present.
                writer.WriteLine("/Lang ({0})", Thread.CurrentThread.CurrentCulture?.Name ?? "en-US");
            }

            // The parameters of each output intent are written one after another between the
            // opening and closing of the OutputIntents entry.
            if (_outputIntents.Count > 0)
            {
                writer.WriteLine("/OutputIntents[<<");
                foreach (var outputIntent in _outputIntents)
                {
                    outputIntent.Write(writer); // intent parameters
                    writer.WriteLine();
                }

                writer.WriteLine(">>]");
            }

            // The print script is made the open action only when the options ask for print-only
            // and a script object id was supplied.
            if (_documentOptions.OnlyForPrint && printScriptObjectId != -1)
            {
                writer.Write("/OpenAction ");
                writer.WriteLine("{0} 0 R", printScriptObjectId);
            }

            if (IsPdfA || IsPdfUA)
            {
                writer.WriteLine("/MarkInfo<</Marked true>>");
            }

            writer.WriteLine("/Pages {0} 0 R", pagesObjectId);
            writer.WriteLine("/Outlines {0} 0 R", outlinesObjectId);
            if (metadataObjectId != -1)
                writer.WriteLine("/Metadata {0} 0 R", metadataObjectId);
            if (structRootId != -1)
                writer.WriteLine("/StructTreeRoot {0} 0 R", structRootId);

            // Page-mode flags are checked in order of precedence: FullScreen, then thumbnails,
            // then bookmarks. For example, FullScreen combined with ShowBookmarks gives
            // /FullScreen here.
            if (_documentOptions != null)
            {
                string pageMode;
                if (BitFlagUtil.IsFlagSet((int)PageMode.FullScreen, (int)_documentOptions.DisplayMode))
                    pageMode = "/FullScreen";
                else if (BitFlagUtil.IsFlagSet((int)PageMode.ShowThumbnails, (int)_documentOptions.DisplayMode))
                    pageMode = "/UseThumbs";
                else if (BitFlagUtil.IsFlagSet((int)PageMode.ShowBookmarks, (int)_documentOptions.DisplayMode))
                    pageMode = "/UseOutlines";
                else
                    pageMode = "/UseNone";

                writer.WriteLine("/PageMode {0}", pageMode);

                writer.WriteLine("/ViewerPreferences <<");
                writer.WriteLine("/HideToolbar {0}", _documentOptions.HideToolbar ? "true" : "false");
                writer.WriteLine("/HideMenubar {0}", _documentOptions.HideMenubar ? "true" : "false");
                writer.WriteLine("/HideWindowUI {0}", _documentOptions.HideWindowUI ? "true" : "false");
                writer.WriteLine("/FitWindow {0}", _documentOptions.FitWindow ? "true" : "false");
                writer.WriteLine("/CenterWindow {0}", _documentOptions.CenterWindow ? "true" : "false");
                // PDF/UA output always asks the viewer to show the document title, whatever
                // DisplayTitle says.
                writer.WriteLine("/DisplayDocTitle {0}", _documentOptions.DisplayTitle || IsPdfUA ? "true" : "false");

                // In full-screen mode, the viewer also needs a mode for leaving full screen,
                // chosen with the same precedence. FullScreen with ShowBookmarks writes
                // /NonFullScreenPageMode /UseOutlines.
                if (BitFlagUtil.IsFlagSet((int)PageMode.FullScreen, (int)_documentOptions.DisplayMode))
                {
                    if (BitFlagUtil.IsFlagSet((int)PageMode.ShowThumbnails, (int)_documentOptions.DisplayMode))
                        pageMode = "/UseThumbs";
                    else if (BitFlagUtil.IsFlagSet((int)PageMode.ShowBookmarks, (int)_documentOptions.DisplayMode))
                        pageMode = "/UseOutlines";
                    else
                        pageMode = "/UseNone";
                    writer.WriteLine("/NonFullScreenPageMode {0}", pageMode);
                }

                // PrintScaling needs PDF16 or later, and the other print keys need PDF17 or later.
                // Default values (app scaling, simplex, no copy count) are left out, so older
                // versions receive none of these keys.
                if (_documentOptions.PrintPresets != null)
                {
                    var printPresets = _documentOptions.PrintPresets;
                    if (Version >= PdfVersion.PDF16)
                    {
                        if (printPresets.PageScaling != PageScaling.DefaultApp)
                            writer.WriteLine("/PrintScaling {0}", GetPageScalingPdfValue(printPresets.PageScaling));
                    }

                    if (Version >= PdfVersion.PDF17)
                    {
                        if (printPresets.DuplexMode != DuplexMode.SimplexPrint)
                            writer.WriteLine("/Duplex {0}", GetDuplexModePdfValue(printPresets.DuplexMode));
                        if (printPresets.PaperSourceByPageSize)
                            writer.WriteLine("/PickTrayByPDFSize {0}",
                                printPresets.PaperSourceByPageSize ? "true" : "false");
                        if (!string.IsNullOrEmpty(printPresets.PrintPageRange) && printPresets.PrintPageRange != "")
                            writer.WriteLine("/PrintPageRange {0}",
                                GetPrintPageRangePdfValue(printPresets.PrintPageRange));
                        if (printPresets.NumberOfCopies != NumberOfCopies.NotSet)
                            writer.WriteLine("/NumCopies {0}", (int)printPresets.NumberOfCopies);
                    }
                }
                
                writer.WriteLine(">>");
            }

            writer.WriteLine(">>");
            writer.EndObj();
            return offset;
        }

        private static string GetPageScalingPdfValue(PageScaling pageScaling)
        {
            switch (pageScaling)
            {
                case PageScaling.DefaultApp:
                    return "/AppDefault";
                case PageScaling.NoScaling:
                    return "/None";
                default:
                    return string.Empty;
            }
        }

        private static string GetDuplexModePdfValue(DuplexMode duplexMode)
        {
            switch (duplexMode)
            {
                case DuplexMode.SimplexPrint:
                    return "/Simplex";
                case DuplexMode.DuplexFlipLongEdge:
                    return "/DuplexFlipLongEdge";
                case DuplexMode.DuplexFlipShortEdge:
                    return "/DuplexFlipShortEdge";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Joins the parsed values with spaces inside brackets. If the parsed values were 1, 3 and
        /// 5, the aggregate builds "[1 3 5 " and trimming then gives "[1 3 5]".
        /// </summary>
        private static string GetPrintPageRangePdfValue(string printPageRange)
            => PrintPresets.ParsePrintPageRange(printPageRange).Aggregate("[", (current, value)
                                                                                 => current + value + " ").TrimEnd() + "]";

        public void CreateStructTreeRoot()
        {
            StructureTreeRoot = new PdfStructureTreeRoot();
        }

        #region

        private readonly PdfDocumentOptions _documentOptions;
        private readonly bool _isProFeaturesEnabled;
        private int _imageQuality;
        private string _neverEmbedFontList;
        private int _resolution;

        #endregion

        #region Header

        /// <summary>
        /// Holds the document version, which defaults to PDF13, and writes the two header comment
        /// lines. Size is the constant Save passes to the page writer as the header length.
        /// </summary>
        private sealed class Header
        {
            public PdfVersion Version;

            public Header()
            {
                Version = PdfVersion.PDF13;
            }

            public void Write(PdfStreamWriter writer)
            {
                // Any version not listed explicitly, including PDF11, falls through to the 1.1
                // header line.
                switch (Version)
                {
                    case PdfVersion.PDF20:
                        writer.WriteLine("%PDF-2.0");
                        break;
                    case PdfVersion.PDF17:
                        writer.WriteLine("%PDF-1.7");
                        break;
                    case PdfVersion.PDF16:
                        writer.WriteLine("%PDF-1.6");
                        break;
                    case PdfVersion.PDF15:
                        writer.WriteLine("%PDF-1.5");
                        break;
                    case PdfVersion.PDF14:
                        writer.WriteLine("%PDF-1.4");
                        break;
                    case PdfVersion.PDF13:
                        writer.WriteLine("%PDF-1.3");
                        break;
                    case PdfVersion.PDF12:
                        writer.WriteLine("%PDF-1.2");
                        break;
                    default:
                        writer.WriteLine("%PDF-1.1");
                        break;
                }

                writer.WriteLine("%âãÏÓ"); // per spec
            }

            public int Size
            {
                get
                {
                    return 17;
                }
            }
        }

        #endregion

        #region PdfOutlines

        internal sealed class PdfOutlines
        {
            private readonly PdfBookmarks _bookmarks;

            public PdfOutlines(PdfBookmarks bookmarks)
            {
                if (bookmarks == null)
                    throw new ArgumentNullException("bookmarks");

                _bookmarks = bookmarks;
            }

            /// <summary>
            /// Writes the outline root and returns the value from StartObj. With no bookmarks, only
            /// the type is written. Otherwise the bookmark objects are referenced as consecutive
            /// ids starting at idOffset: for idOffset 10 and an object count of 3, First is 10 and
            /// Last is 12.
            /// </summary>
            public int Write(PdfStreamWriter writer, int idOffset)
            {
                int offset = writer.StartObj();
                writer.WriteLine("<<");
                if (_bookmarks.Count == 0)
                {
                    writer.WriteLine("/Type /Outlines");
                }
                else
                {
                    writer.WriteLine("/Type /Outlines");
                    int count = _bookmarks.ObjectCount;
                    writer.WriteLine("/Count {0} /First {1} 0 R /Last {2} 0 R", count, idOffset, idOffset + count - 1);
                }
                writer.WriteLine(">>");
                writer.EndObj();
                return offset;
            }
        }

        #endregion
        
        #region fields

        private readonly PdfBookmarks _bookmarks;
        private readonly PsPages _pages;
        private bool _disposed;
        private PdfFonts _fonts;
        private Header _header;
        private PdfImageCache _imageCache;
        private PdfOutlines _outlines;
        private readonly IList<PDFOutputIntent> _outputIntents;
        private PdfPatternCache _patternCache;
        private bool _isPdfA1;

        #endregion
    }

    #endregion

}
