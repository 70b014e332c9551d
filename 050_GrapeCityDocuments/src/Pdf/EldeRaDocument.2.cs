/*
 * Exposes document-level operations on a PDF document: saving in default or incremental mode,
 * streamed writing through a StartDoc/EndDoc pair, properties that mostly forward to the catalog
 * object, default page geometry, and document-wide scans that collect or remove fonts and images.
 * Every Save overload ends in the stream overload and then SaveCore. StartDoc resets caches and
 * object numbering, installs a writer on the caller's stream, marks the save stage and writes the
 * header. EndDoc is valid only after StartDoc, and it restores the stage even when writing fails.
 * Form-field helpers build a tree of FormFieldNode values and write it as FDF dictionary entries,
 * XML or XFDF elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Recognition;
using GrapeCity.Documents.Pdf.Recognition.Structure;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Articles;
using GrapeCity.Documents.Pdf.Localization;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Represents a document in PDF format.
    /// </summary>
    public partial class EldeRaDocument
    {
        /// <summary>
        /// Returns logical structure of the PDF document.
        /// </summary>
        /// <param name="dpiX">
        /// The horizontal DPI value used for calculating positions and sizes of graphics objects returned in page content.
        /// </param>
        /// <param name="dpiY">
        /// The vertical DPI value used for calculating positions and sizes of graphics objects returned in page content.
        /// </param>
        /// <param name="ignoreErrors">
        /// ignores errors and throws no exception.
        /// </param>
        /// <returns>
        /// Root node of logical structure.
        /// </returns>
        public LogicalStructure GetLogicalStructure(float dpiX = 72f, float dpiY = 72f, bool ignoreErrors = true)
        {
            // The cast makes the call resolve to the overload that takes a ViewState, instead of
            // leaving a bare null argument.
            return GetLogicalStructure((ViewState)null, dpiX, dpiY, ignoreErrors);
        }

        public Page NewPage()
        {
            // Adds to the same collection that the Pages property exposes, and returns the page it
            // creates.
            return Catalog.afh.ao.Add();
        }

        public void Save(string fileName)
        {
            // A plain file save uses SaveMode.Default, so FileMode.Create truncates any existing
            // file.
            Save(fileName, SaveMode.Default);
        }

        public void Save(Stream stream)
        {
            Save(stream, SaveMode.Default);
        }

        public void Save(Stream stream, SaveMode saveMode)
        {
            // An incremental save of a document that has a non-negative PreviousXrefOffset needs
            // existing bytes to append to. If IncrementalSource is missing, or its x differs from
            // that offset, an empty target stream is rejected. Example: PreviousXrefOffset 1200,
            // no IncrementalSource and a new MemoryStream of Length 0 throws here.
            if((saveMode == SaveMode.IncrementalUpdate) && (PreviousXrefOffset >= 0))
            {
                if((IncrementalSource == null)||(IncrementalSource.x != PreviousXrefOffset))
                {
                    if (stream.Length <= 0)
                    {
                        throw new Exception(Strings.ao);
                    }
                }
            }

            // Every public Save overload, whether it takes a file name or a bool flag, reaches
            // SaveCore through this single call.
            SaveCore(null, null, stream, saveMode);
        }

        public void Save(string fileName, SaveMode saveMode)
        {
            // For an existing file the stream is opened read/write without truncation. Its length
            // is then the current file size, so the stream overload's empty-stream check passes
            // for any non-empty file.
            if((saveMode == SaveMode.IncrementalUpdate) && File.Exists(fileName))
            {
                using (var fs = new System.IO.FileStream(fileName, FileMode.Open, FileAccess.ReadWrite))
                {
                    Save(fs, saveMode);
                }
            }
            else
            {
                // There is no existing file to append to here. An incremental save that would need
                // the earlier bytes is refused before FileMode.Create runs, so the path is neither
                // created nor truncated.
                if((saveMode == SaveMode.IncrementalUpdate) && (PreviousXrefOffset >= 0) && (IncrementalSource == null))
                {
                    throw new Exception(Strings.ao);
                }

                // This branch is reached in Default mode, or in IncrementalUpdate mode when the
                // file is missing and the check above passed.
                using (var fs = new System.IO.FileStream(fileName, FileMode.Create))
                {
                    Save(fs, saveMode);
                }
            }
        }

        public void Save(string fileName, bool incrementalUpdate)
        {
            // true maps to SaveMode.IncrementalUpdate and false maps to SaveMode.Default; the
            // stream variant below does the same.
            Save(fileName, incrementalUpdate ? SaveMode.IncrementalUpdate : SaveMode.Default);
        }

        public void Save(Stream stream, bool incrementalUpdate)
        {
            Save(stream, incrementalUpdate ? SaveMode.IncrementalUpdate : SaveMode.Default);
        }

        public void StartDoc(Stream stream)
        {
            // Streamed writing cannot be nested. A second StartDoc while the stage is still c
            // throws, so the writer and stream of the document in progress are not replaced
            // halfway through.
            if(SaveStage == Core.DocumentState.c)
            {
                throw new InvalidOperationException();
            }

            // Linearized output cannot be produced through StartDoc/EndDoc, so the call fails
            // before any state is reset.
            if(Linearized)
            {
                throw new InvalidOperationException(Strings.l);
            }

            // The steps below clear state left from any earlier save. The font handlers, image
            // handlers, color cache and shading cache are emptied, so nothing registered for a
            // previous output carries over to this one.
            IsIncrementalUpdate = false;

            CrossReferenceTable.f();
            Catalog.f();
            FontHandlers2.Clear();
            imageHandlers.Clear();
            colorCache.Clear();
            ShadingCache.Clear();
            // Object numbering restarts at 10 for every streamed document.
            nextObjectNumber = 10;

            // The stage is set before the writer is created. EndDoc checks for this same value to
            // confirm that StartDoc ran.
            SaveStage = Core.DocumentState.c;

            outputStream = stream;
            Writer = new GrapeCity.Documents.Pdf.Writer.PdfDocStreamWriter(this, outputStream);

            var secHandler = security.EncryptHandler;
            // When the security settings carry an encryption handler, it gets the document before
            // the header is written. Without one, output is unencrypted.
            if (secHandler != null)
            {
                secHandler.dw(this);
            }

            // The header is written last, after the writer and the optional encryption handler are
            // in place.
            WriteHeader();
        }

        public void EndDoc()
        {
            // EndDoc without a matching StartDoc throws, because Writer would not be set.
            if(SaveStage != Core.DocumentState.c)
            {
                throw new InvalidOperationException();
            }

            try
            {
                // Only the content of the last page in the collection is written here. The
                // null-conditional operator skips this step when the collection is empty.
                Catalog.afh.ao.Last?.WriteContent(Writer);

                WriteObjects();

                // Flushing happens inside the try block, so a flush failure still reaches the
                // cleanup below.
                Writer.Flush();
            }
            finally
            {
                // The finally block runs FinishSave and clears the writer, the stream reference
                // and the stage even when writing throws. A failed EndDoc therefore leaves the
                // document ready for another StartDoc or Save.
                FinishSave();

                Writer = null;
                outputStream = null;
                SaveStage = Core.DocumentState.a;
            }
        }

        #region Helpers

        /// <summary>
        /// Document catalog dictionary.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IPdfDict CatalogDictionary
        {
            get { return Catalog.PdfDict; }
        }

        public PageMode PageMode
        {
            get { return Catalog.q; }
            set { Catalog.q = value; }
        }

        /// <summary>
        /// Gets or sets the value of the PageLayout element in the document catalog dictionary.
        /// </summary>
        public Nullable<PageLayout> PageLayout
        {
            get { return Catalog.r; }
            set { Catalog.r = value; }
        }

        internal Core.PageState PageState
        {
            get
            {
                return pageState;
            }
            set
            {
                pageState = value;
            }
        }

        public GrapeCity.Documents.Pdf.Security.DocumentSecurityStore SecurityStore
        {
            get
            {
                return Catalog.aff;
            }
        }

        public OptionalContentProperties OptionalContent
        {
            get
            {
                return Catalog.afe;
            }
        }

        public IList<OutputIntent> OutputIntents
        {
            get
            {
                return Catalog.t;
            }
        }

        public GrapeCity.Documents.Pdf.Graphics.Images.PdfImageHandlerCollection ImageHandlers
        {
            get { return imageHandlers; }
        }

        public RecognitionAlgorithm RecognitionAlgorithm
        {
            get
            {
                // The algorithm is read from the runtime type of the stored options. Null options,
                // or any other RecognitionOptions subclass set through RecognitionOptions, make
                // this getter throw InvalidOperationException.
                if (activeRecognitionOptions is AdvancedRecognitionOptions)
                {
                    return RecognitionAlgorithm.Advanced;
                }
                else if (activeRecognitionOptions is AcrobatLikeRecognitionOptions)
                {
                    return RecognitionAlgorithm.AcrobatLike;
                }

                throw new InvalidOperationException();
            }
            set
            {
                // Setting the algorithm replaces the current options with a fresh instance of the
                // matching type, so any settings on the previous options are discarded. Enum
                // values outside the two handled cases throw ArgumentException.
                switch (value)
                {
                    case RecognitionAlgorithm.Advanced:
                        RecognitionOptions = new AdvancedRecognitionOptions();
                        break;
                    case RecognitionAlgorithm.AcrobatLike:
                        RecognitionOptions = new AcrobatLikeRecognitionOptions();
                        break;
                    default:
                        throw new ArgumentException();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public RecognitionOptions RecognitionOptions
        {
            get { return activeRecognitionOptions; }
            // Any RecognitionOptions value is accepted here, including null. The
            // RecognitionAlgorithm getter later rejects null and any type other than the two it
            // recognizes.
            set { activeRecognitionOptions = value;}
        }

        public IDictionary<int, PageLabelingRange> PageLabelingRanges
        {
            get
            {
                return Catalog.ac.k;
            }
        }

        public IList<ArticleThread> ArticleThreads
        {
            get
            {
                return Catalog.z;
            }
        }

        public GrapeCity.Documents.Text.IFontCollection FontCollection
        {
            get { return fontCollection; }
            set { fontCollection = value; }
        }

        /// <summary>
        /// Gets the collection of <see cref="FontHandler" /> objects.
        /// </summary>
        public FontHandlerCollection FontHandlers
        {
            get
            {
                // This is the same collection that StartDoc clears, so handlers registered before
                // a streamed write do not survive into it.
                return FontHandlers2;
            }
        }

        public FontEmbedMode FontEmbedMode
        {
            get
            {
                return fontEmbedMode;
            }
            set
            {
                fontEmbedMode = value;
            }
        }

        /// <summary>
        /// Gets a value that specifies the standard fonts' embedding mode.
        /// </summary>
        public FontEmbedMode StandardFontEmbedMode
        {
            get { return currentFontEmbedMode; }
            set { currentFontEmbedMode = value; }
        }

        public GrapeCity.Documents.Text.Utf32CodeSet FormEmbedUtf32CodeSet
        {
            get { return codeSet; }
            set { codeSet = value; }
        }

        /// <summary>
        /// Gets an <see cref="AssociatedFiles"/> object that provides access to associated files in the document.
        /// </summary>
        public Pdf.AssociatedFiles AssociatedFiles
        {
            get
            {
                return Catalog.s;
            }
        }

        public OutlineNodeCollection Outlines => Catalog.u.ag;

        /// <summary>
        /// Provides access to named destinations in the PDF file.
        /// 
        /// See also <see cref="DestinationsDests" /> and <see cref="DestinationsNamesDests" />.
        /// </summary>
        public IDictionary<string, IDestination> NamedDestinations
        {
            get
            {
                return Catalog.y;
            }
        }

        /// <summary>
        /// Provides access to named destinations in a PDF document, keyed by name.
        /// 
        /// See also <see cref="NamedDestinations" /> and <see cref="DestinationsNamesDests" />.
        /// </summary>
        public IDictionary<PdfName, IDestination> DestinationsDests
        {
            get
            {
                return Catalog.w.d;
            }
        }

        /// <summary>
        /// Provides access to named destinations in a PDF document, keyed by string.
        /// 
        /// See also <see cref="NamedDestinations" /> and <see cref="DestinationsDests" />.
        /// </summary>
        public IDictionary<PdfString, IDestination> DestinationsNamesDests
        {
            get
            {
                return Catalog.x.b.k;
            }
        }

        /// <summary>
        /// Gets a <see cref="IDictionary{String, FileSpecification}" /> object that represents the embedded files of the document.
        /// </summary>
        public IDictionary<string, FileSpecification> EmbeddedFiles
        {
            get
            {
                return Catalog.aa;
            }
        }

        public Metadata Metadata
        {
            get { return Catalog.ae; }
            set { Catalog.ae = value; }
        }

        public AcroForm AcroForm
        {
            get { return Catalog.afg; }
        }

        /// <summary>
        /// Gets or sets a value indicating that the PDF file should meet the criteria defined in the PDF/A standard.
        /// </summary>
        [Obsolete("Use ConformanceLevel")]
        public bool PdfACompliant
        {
            // Every level except None reads as true. Writing true always stores PdfA1b, so it
            // replaces a different level that was set through ConformanceLevel, and writing false
            // stores None.
            get { return ConformanceLevel != PdfAConformanceLevel.None; }
            set { ConformanceLevel = value ? PdfAConformanceLevel.PdfA1b: PdfAConformanceLevel.None; }
        }

        /// <summary>
        /// Provides access to specific image options.
        /// </summary>
        public ImageOptions ImageOptions
        {
            get
            {
                return imageOptions;
            }
        }

        public DocumentInfo DocumentInfo
        {
            get { return documentInfo; }
            set { documentInfo = value; }
        }

        /// <summary>
        /// Gets a <see cref="GrapeCity.Documents.Pdf.Structure.StructTreeRoot" /> object that represents the structure information in the document. 
        /// </summary>
        public StructTreeRoot StructTreeRoot
        {
            get
            {
                return Catalog.ad;
            }
        }

        /// <summary>
        /// Gets a <see cref="GrapeCity.Documents.Pdf.Structure.MarkInfo" /> object that represents the mark information in the document. 
        /// </summary>
        public MarkInfo MarkInfo
        {
            get
            {
                return Catalog.ab;
            }
        }

        /// <summary>
        /// Gets or sets an <see cref="DocAction" /> object that represents the action that should be performed when the document is opened.
        /// </summary>
        public DocAction OpenAction
        {
            get
            {
                return Catalog.ag;
            }
            set
            {
                Catalog.ag = value;
            }
        }

        /// <summary>
        /// Gets or sets an <see cref="ActionJavaScript" /> object that represents the WillClose action
        /// that is performed before the document is closed.
        /// </summary>
        public ActionJavaScript WillCloseAction
        {
            get
            {
                // Each of the five script-action properties passes its own PdfName key (WC, WS,
                // DS, WP, DP) to the same catalog getter and setter, so they differ only by that
                // key.
                return Catalog.u(PdfName.Std.WC);
            }
            set
            {
                Catalog.v(PdfName.Std.WC, value);
            }
        }

        /// <summary>
        /// Gets or sets an <see cref="GrapeCity.Documents.Pdf.Actions.ActionJavaScript" /> object that represents the WillSave action
        /// that is performed before the document is saved.
        /// </summary>
        public ActionJavaScript WillSaveAction
        {
            get
            {
                return Catalog.u(PdfName.Std.WS);
            }
            set
            {
                Catalog.v(PdfName.Std.WS, value);
            }
        }

        /// <summary>
        /// Gets or sets an <see cref="GrapeCity.Documents.Pdf.Actions.ActionJavaScript" /> object that represents the DidSave action
        /// that is performed after the document is saved.
        /// </summary>
        public ActionJavaScript DidSaveAction
        {
            get
            {
                return Catalog.u(PdfName.Std.DS);
            }
            set
            {
                Catalog.v(PdfName.Std.DS, value);
            }
        }

        /// <summary>
        /// Gets or sets an <see cref="GrapeCity.Documents.Pdf.Actions.ActionJavaScript" /> object that represents the WillPrint action
        /// that is performed before the document is printed.
        /// </summary>
        public ActionJavaScript WillPrintAction
        {
            get
            {
                return Catalog.u(PdfName.Std.WP);
            }
            set
            {
                Catalog.v(PdfName.Std.WP, value);
            }
        }

        /// <summary>
        /// Gets or sets an <see cref="GrapeCity.Documents.Pdf.Actions.ActionJavaScript" /> object that represents the DidPrint action
        /// that is performed after the document is printed.
        /// </summary>
        public ActionJavaScript DidPrintAction
        {
            get
            {
                return Catalog.u(PdfName.Std.DP);
            }
            set
            {
                Catalog.v(PdfName.Std.DP, value);
            }
        }

        public ViewerPreferences ViewerPreferences => Catalog.v;

        public GrapeCity.Documents.Pdf.Security.Security Security
        {
            get
            {
                return security;
            }
        }

        public FileID FileID
        {
            get { return fileId; }
            set { fileId = value; }
        }

        public PdfAConformanceLevel ConformanceLevel
        {
            get
            {
                return Catalog.af;
            }
            set
            {
                Catalog.af = value;
            }
        }

        public bool WriteComments
        {
            get { return isDirty; }
            set { isDirty = value; }
        }

        public CompressionLevel CompressionLevel
        {
            get { return compressionLevel; }
            set { compressionLevel = value; }
        }

        public bool IsCompressed
        {
            // Every level other than NoCompression, including Fastest, counts as compressed.
            get { return compressionLevel != CompressionLevel.NoCompression; }
        }

        #endregion

        #region PageDefaults

        public SizeF PageSize
        {
            get
            {
                return defaultPageSize;
            }
            set
            {
                // Setting a size equal to the current one returns early. The paper kind and
                // orientation are re-derived only when the size actually changes.
                if(defaultPageSize == value)
                {
                    return;
                }

                defaultPageSize = value;
                // ResolvePaperKind receives the new size and updates paperKind and landscape by
                // reference, keeping the three defaults consistent.
                Page.ResolvePaperKind(value, ref paperKind, ref landscape);
            }
        }

        public bool Landscape
        {
            get
            {
                return landscape;
            }
            set
            {
                // ApplyLandscape receives both the flag and the default size by reference, so the
                // two can change together in one call.
                if(landscape == value)
                {
                    return;
                }
                Page.ApplyLandscape(value, ref landscape, ref defaultPageSize);
            }
        }

        public GrapeCity.Documents.Common.PaperKind PaperKind
        {
            get
            {
                return paperKind;
            }
            set
            {
                if(paperKind == value)
                {
                    return;
                }
                // ApplyPaperKind updates the paper kind, the orientation and the default size
                // together by reference, so the defaults stay consistent.
                Page.ApplyPaperKind(value, ref paperKind, ref landscape, ref defaultPageSize);
            }
        }

        public RectangleF PageRectangle
        {
            get
            {
                // A new rectangle anchored at the origin is built on each read. Changing the
                // returned struct has no effect on the document.
                return new RectangleF(new PointF(0,0), defaultPageSize);
            }
        }

        #endregion

        #region Pages

        public PageCollection Pages
        {
            get
            {
                return Catalog.afh.ao;
            }
        }

        #endregion

        public string PdfVersion
        {
            // When no explicit version is stored, the value is computed from ConformanceLevel on
            // every read, so changing the conformance level also changes the reported default.
            get { return Catalog.ah ?? FormatVersion(ConformanceLevel); }
            set
            {
                // Null or empty clears the stored version, which restores the computed default.
                if(string.IsNullOrEmpty(value))
                {
                    Catalog.ah = null;
                    return;
                }

                // Exactly three characters are accepted: a major digit of 1 or 2, a dot, then a
                // digit. Example: "1.7" and "2.0" pass, while "1.10", "3.0" and "1,7" throw.
                // char.IsDigit also accepts non-ASCII decimal digits in the last position.
                if ((value.Length != 3) || ((value[0] != '1' && value[0] != '2') || (value[1] != '.') || (!char.IsDigit(value[2]))))
                {
                    throw new Exception(String.Format("Invalid PdfVersion format (supported values are '1.0' through '2.9': {0}", value));
                }

                Catalog.ah = value;
            }
        }

        public string Lang
        {
            get
            {
                return Catalog.ai;
            }
            set
            {
                Catalog.ai = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool UseSingleWriteOperationWithStreams
        {
            get
            {
                return isEncrypted;
            }
            set
            {
                isEncrypted = value;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool WriteNamedDestinationsToNames
        {
            get
            {
                return isLoaded;
            }
            set
            {
                isLoaded = value;
            }
        }

        public event GrapeCity.Documents.Common.LongOperationEventHandler SavingDocument
        {
            // Handlers are stored in a private delegate field, and adding the same handler twice
            // makes it run twice.
            add { savingDocumentHandler += value; }
            remove { savingDocumentHandler -= value; }
        }

        /// <summary>
        /// This setting is static, so a change affects every document instance in the process;
        /// CMapProvider and FloatFormat below are static as well.
        /// </summary>
        public static bool BuildRichTextAppearanceStreams
        {
            get
            {
                return buildRichTextAppearanceStreams;
            }
            set
            {
                buildRichTextAppearanceStreams = value;
            }
        }

        public static ICMapProvider CMapProvider
        {
            get { return cmapProvider; }
            set { cmapProvider = value; }
        }

        /// <summary>
        ///  For internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static string FloatFormat
        {
            get { return floatFormat; }
            set { floatFormat = value;}
        }

        internal Dictionary<uint, Core.FontEntryData> CollectFontUsage(GrapeCity.Documents.Pdf.Text.Font font)
        {
            // A single dictionary is shared across every page and annotation, so entries
            // accumulate across the whole document. The content stream is scanned only on pages
            // whose resources pass g(font). Annotations are visited on every page, including pages
            // without resources.
            var usage = new Dictionary<uint, Core.FontEntryData>();

            foreach (Page page in Pages)
            {
                var resources = page.ResourceDictionary;
                if(resources != null && resources.g(font))
                {
                    // Each page stream is disposed right after its scan, so only one page stream
                    // is open at a time.
                    using (Stream fs = page.GetStream())
                    {
                        Core.GlyphUsageCollector.Collect(this, fs, resources, font, usage);
                    }
                }

                foreach (AnnotationBase annotation in page.Annotations)
                {
                    annotation.ao(font, usage);
                }
            }

            return usage;
        }

        /// <summary>
        /// Gets the text font of the font handler that uses the specified PDF font.
        /// </summary>
        /// <param name="font"></param>
        /// <returns></returns>
        internal GrapeCity.Documents.Text.Font FindTextFont(GrapeCity.Documents.Pdf.Text.Font font)
        {
            // The lookup object holds the font, so its method a can serve as the FirstOrDefault
            // predicate. The first matching handler wins, and no match returns null instead of
            // throwing.
            var lookup = new FontLookup();
            lookup.ajk = font;
            var handler = FontHandlers.FirstOrDefault(lookup.a);
            return handler?.Font;
        }

        /// <summary>
        /// Gets the FontHandler for the specified PDF font in the current document.
        /// </summary>
        /// <param name="font"></param>
        /// <returns></returns>
        internal FontHandler FindFontHandler(GrapeCity.Documents.Pdf.Text.Font font)
        {
            // This works like FindTextFont but returns the handler itself, or null when no handler
            // matches.
            var lookup = new FontHandlerLookup();
            lookup.ajl = font;
            return FontHandlers.FirstOrDefault<FontHandler>(lookup.a);
        }

        public ICollection<GrapeCity.Documents.Pdf.Text.Font> GetFonts()
        {
            // A HashSet is used so that a font referenced by several pages or annotations appears
            // once under the set's equality. Both page resources and annotations add into the same
            // set.
            var fonts = new HashSet<GrapeCity.Documents.Pdf.Text.Font>();

            foreach (Page page in Pages)
            {
                var resources = page.ResourceDictionary;
                if (resources != null)
                {
                    resources.f(fonts);
                }

                foreach (AnnotationBase annotation in page.Annotations)
                {
                    annotation.an(fonts);
                }
            }

            return fonts;
        }

        /// <summary>
        /// Get the information on images embedded in this PDF document.
        /// </summary>
        /// <param name="dpiX">horizontal resolution of the device on which to display images.</param>
        /// <param name="dpiY">vertical resolution of the device on which to display images.</param>
        /// <param name="ignoreErrors">ignores errors and throws no exception.</param>
        /// <param name="includeUnreferencedImages">include unreferenced images.</param>
        /// <returns>Returns a list of <see cref="PdfImageInfo"/> objects that enumerate the existing images in this PDF document.</returns>
        public IList<PdfImageInfo> GetImages(float dpiX, float dpiY, bool ignoreErrors, bool includeUnreferencedImages)
        {
            var collector = new ImageCollector();
            // ignoreErrors true selects ContentDefaults.a, and false selects ContentDefaults.b,
            // which is passed to every page scan.
            Core.ContentDefaults mode = ignoreErrors ? Core.ContentDefaults.a : Core.ContentDefaults.b;
            collector.ajm = new Core.ImageCollection();

            // One annotation set is shared by all page scans, instead of a new set for each page.
            HashSet<AnnotationBase> annotations = new HashSet<AnnotationBase>();

            foreach (Page page in Catalog.afh.ao)
            {
                page.ab(dpiX, dpiY, mode, collector.ajm, annotations);
            }

            // After the pages, widgets are visited through collector.a. Unreferenced images are
            // searched through AllPagesMatch only when includeUnreferencedImages is true. The
            // returned list is the collector's own collection.
            ForEachWidget(collector.a);

            if (includeUnreferencedImages)
            {
                AllPagesMatch(collector.b);
            }

            return collector.ajm;
        }

        /// <summary>
        /// Get the information on images embedded in this PDF document.
        /// Unreferenced images are included.
        /// </summary>
        /// <param name="dpiX">horizontal resolution of the device on which to display images.</param>
        /// <param name="dpiY">vertical resolution of the device on which to display images.</param>
        /// <param name="ignoreErrors">ignores errors and throws no exception.</param>
        /// <returns>Returns a list of <see cref="PdfImageInfo"/> objects that enumerate the existing images in this PDF document.</returns>
        public IList<PdfImageInfo> GetImages(float dpiX, float dpiY, bool ignoreErrors)
        {
            // This overload and the parameterless one below always include unreferenced images.
            return GetImages(dpiX, dpiY, ignoreErrors, true);
        }

        /// <summary>
        /// Get the information on images embedded in this PDF document.
        /// Unreferenced images are included.
        /// </summary>
        /// <param name="dpiX">horizontal resolution of the device on which to display images.</param>
        /// <param name="dpiY">vertical resolution of the device on which to display images.</param>
        /// <returns>Returns a list of <see cref="PdfImageInfo"/> objects that enumerate the existing images in this PDF document.</returns>
        public IList<PdfImageInfo> GetImages(float dpiX = 72f, float dpiY = 72f)
        {
            // The defaults of 72 dpi match the values RemoveImages uses when it rescans pages.
            return GetImages(dpiX, dpiY, true);
        }

        /// <summary>
        /// Remove the selected images from this PDF document.
        /// </summary>
        /// <param name="images">Use GetImages method to get the desired list of <see cref="PdfImageInfo"/> objects that enumerate the existing images in this PDF document.</param>
        public void RemoveImages(IList<PdfImageInfo> images)
        {
            // Removal runs in passes. First, every page's operators are parsed and matched against
            // the requested images. Second, the matched operators are cut out of pages and of the
            // form XObjects in remover.d, and that content is rewritten. Third, images that
            // content did not reach are handed to AllPagesMatch. Fourth, widgets are visited when
            // the image infos call for it.
            var remover = new ImageRemover();
            remover.ajn = this;
            remover.ajo = images;
            var pageMatchers = new List<ImageOperatorMatcher>();
            remover.d = new List<ImageOperatorMatcher>();
            remover.c = new HashSet<PdfImageBase>();

            foreach (Page page in Pages)
            {
                var pageContext = new PageImageContext();
                pageContext.c = remover;
                pageContext.a = page;
                var matcher = new ImageOperatorMatcher(pageContext.a);
                // Operators are read at 72 dpi. Match receives the requested images together with
                // remover.c. Images still absent from remover.c afterwards count as not found in
                // content, as the loop further down shows.
                matcher.Operators = pageContext.a.GetOperators(null, 72f, 72f, true);
                matcher.Match(pageContext.c.ajo, pageContext.c.c);
                pageMatchers.Add(matcher);
                // The page's user-to-device matrix at 72 dpi is stored in the page context, which
                // each annotation context below refers to.
                pageContext.b = pageContext.a.GetUserToDeviceMatrix(72f, 72f, false);

                foreach (AnnotationBase annotation in pageContext.a.Annotations)
                {
                    var annotationContext = new AnnotationImageContext();
                    annotationContext.b = pageContext;
                    annotationContext.ajp = annotation;
                    annotationContext.ajp.al(annotationContext.a);
                }
            }

            foreach (ImageOperatorMatcher matcher in pageMatchers)
            {
                // Pages with no matched operators are left untouched, so their original content
                // streams survive unchanged.
                if (matcher.OperatorIndexes.Count > 0)
                {
                    int removed = 0;

                    // This requires OperatorIndexes to be in ascending order. Each removal shifts
                    // later operators left by one, and subtracting the count already removed
                    // realigns the index. Example: indexes 2 and 5 remove position 2, then
                    // position 5-1=4, which was originally operator 5.
                    foreach (int index in matcher.OperatorIndexes)
                    {
                        matcher.Operators.RemoveAt(index - removed);
                        removed++;
                    }

                    // The remaining operators are re-serialized into memory. The page's content
                    // streams are then replaced by one new stream, so a page that had several
                    // content streams ends up with a single stream.
                    var mem = new MemoryStream();
                    var stream = new Core.ContentWriter(this, mem, null, false);

                    for (int i = 0; i < matcher.Operators.Count; i++)
                    {
                        matcher.Operators[i].jb(stream);
                    }

                    // Page matchers were built from pages in the first loop, so PageDict casts
                    // back to Page here.
                    Page p = (Page)matcher.PageDict;
                    p.ContentStreams.Clear();
                    PageContentStream cs = p.ContentStreams.Add();
                    cs.SetContent(mem, false);
                }
            }

            // Matchers in remover.d are treated as form XObjects. Their content is rewritten in
            // place with the same ascending-index removal as for pages.
            foreach (ImageOperatorMatcher matcher in remover.d)
            {
                if (matcher.OperatorIndexes.Count > 0)
                {
                    int removed = 0;

                    foreach (int index in matcher.OperatorIndexes)
                    {
                        matcher.Operators.RemoveAt(index - removed);
                        removed++;
                    }

                    var mem = new MemoryStream();
                    var stream = new Core.ContentWriter(this, mem, null, false);

                    for (int i = 0; i < matcher.Operators.Count; i++)
                    {
                        matcher.Operators[i].jb(stream);
                    }

                    var form = (GrapeCity.Documents.Pdf.Graphics.FormXObject)matcher.PageDict;
                    form.SetContent(mem, false);
                }
            }

            // remover.e collects the requested images that the content matching did not add to
            // remover.c. Only when it is non-empty does the AllPagesMatch pass run.
            remover.e = new HashSet<PdfImageBase>();

            foreach (PdfImageInfo imageInfo in remover.ajo)
            {
                if (!remover.c.Contains(imageInfo.Image))
                {
                    remover.e.Add(imageInfo.Image);
                }
            }

            if (remover.e.Count > 0)
            {
                AllPagesMatch(remover.a);
            }

            // Widgets are checked as soon as any requested image has widget references, or has no
            // locations at all. Example: an image with 3 locations and 0 widget references does
            // not trigger the check, but one with 0 locations does.
            bool checkWidgets = false;

            foreach (PdfImageInfo imageInfo in remover.ajo)
            {
                if (imageInfo.Locations.Count <= 0 && imageInfo.WidgetReferences.Count <= 0)
                {
                    checkWidgets = true;
                    break;
                }

                if (imageInfo.WidgetReferences.Count > 0)
                {
                    checkWidgets = true;
                    break;
                }
            }

            if (checkWidgets)
            {
                ForEachWidget(remover.b);
            }
        }

        private static string PdfObjectToString(IPdfObject obj)
        {
            // A null object gives null. Strings and names go through AsString, numbers and
            // booleans through ToString of their values, and a PDF null through its Null value.
            // Any other object falls back to obj.ToString(). The first interface that matches
            // decides the branch.
            if (obj == null)
            {
                return null;
            }

            IPdfString str = obj as IPdfString;

            if (str != null)
            {
                return str.AsString();
            }

            IPdfName name = obj as IPdfName;

            if (name != null)
            {
                return name.AsString();
            }

            IPdfNumber number = obj as IPdfNumber;

            if (number != null)
            {
                return number.Number.ToString();
            }

            IPdfBool b = obj as IPdfBool;

            if (b != null)
            {
                return b.Bool.ToString();
            }

            IPdfNull @null = obj as IPdfNull;

            if (@null != null)
            {
                return @null.Null.ToString();
            }

            return obj.ToString();
        }

        private static void CollectFormFields(IList<Field> fields, List<FormFieldNode> formFieldInfos, ExportFormDataOptions exportOptions, bool exportNamedFieldsOnly)
        {
            foreach (Field field in fields)
            {
                // A field with an empty name is skipped together with its whole subtree, because
                // the recursion below is never reached for it.
                if (String.IsNullOrEmpty(field.Name))
                {
                    continue;
                }

                // When only named fields are exported, names containing characters that are not
                // valid in XML are skipped along with their children.
                if (exportNamedFieldsOnly && !IsValidXmlText(field.Name))
                {
                    continue;
                }

                field.q();

                IPdfObject val = field.PdfValue;

                {
                    // An indirect value is unwrapped once to the object it holds, so the node
                    // stores the referenced value rather than the reference.
                    PdfIndirectObjectBase dirObj = val as PdfIndirectObjectBase;

                    if (dirObj != null)
                    {
                        val = dirObj.Value;
                    }
                }

                // A field without a value falls back to its empty value, which can still be null.
                if (val == null)
                {
                    val = field.GetEmptyValue();
                }

                // A field is considered when it has a value (except a dictionary value while
                // exportNamedFieldsOnly is set) or when it has children. Example: under
                // exportNamedFieldsOnly, a childless field whose value is a dictionary is dropped,
                // but the same field with children is still visited.
                if ((val != null && !(val is IPdfDict && exportNamedFieldsOnly)) || field.Children.Count > 0)
                {
                    TextField textField = field as TextField;

                    // Password text fields are exported only when ExportPasswordFields is set;
                    // other field types are unaffected.
                    if (textField == null || !textField.Password || exportOptions.ExportPasswordFields)
                    {
                        FormFieldNode formFieldInfo = new FormFieldNode
                        {
                            FormField = field,
                            Target = val
                        };

                        if (textField != null)
                        {
                            // The rich-text value is carried in Name2, and the writers below emit
                            // it as RV or value-richtext.
                            formFieldInfo.Name2 = textField.RichTextValue;
                        }

                        CollectFormFields(field.Children, formFieldInfo.Children, exportOptions, exportNamedFieldsOnly);

                        // A node is kept only if it has a value or at least one exported child. A
                        // valueless parent whose children were all filtered out disappears.
                        if (val != null || formFieldInfo.Children.Count > 0)
                        {
                            formFieldInfos.Add(formFieldInfo);
                        }
                    }
                }
            }
        }

        private static void WriteFormFields(Core.FormDataWriter docStream, IList<FormFieldNode> fieldInfos, PdfName parentKey, List<IPdfObject> indirectObjects)
        {
            // A null or empty list writes nothing, so no empty array appears under the parent key.
            if (fieldInfos == null || fieldInfos.Count <= 0)
                return;

            docStream.BeginArrayEntry(parentKey);

            foreach (FormFieldNode fieldInfo in fieldInfos)
            {
                docStream.BeginDict();
                docStream.AddDictEntryStringNotEmpty(PdfName.Std.T, fieldInfo.FormField.Name);

                // A node with children writes a Kids array and never its own V or RV entries, even
                // when it has a Target.
                if (fieldInfo.Children.Count > 0)
                {
                    WriteFormFields(docStream, fieldInfo.Children, PdfName.Std.Kids, indirectObjects);
                }
                else
                {
                    if (fieldInfo.Target != null)
                    {
                        IPdfDict dict = fieldInfo.Target as IPdfDict;
                        if (dict != null && dict.Indirect)
                        {
                            // An indirect dictionary is written as a reference and queued in
                            // indirectObjects. Its object number is the queue count plus 2, so the
                            // first queued dictionary becomes object 2, the next object 3, and so
                            // on in queue order.
                            int objIndex = indirectObjects.Count + 2;
                            docStream.AddDictEntryObjRef(PdfName.Std.V, objIndex);
                            indirectObjects.Add((IPdfObject)dict);
                        }
                        else
                        {
                            // Every other value, including direct dictionaries, is written inline
                            // as the V entry.
                            docStream.AddDictEntry(PdfName.Std.V, fieldInfo.Target);
                        }
                    }

                    if (!String.IsNullOrEmpty(fieldInfo.Name2))
                    {
                        docStream.AddDictEntryRichString(PdfName.Std.RV, fieldInfo.Name2);
                    }
                }

                docStream.EndDict();
            }

            docStream.EndArrayEntry();
        }

        /// <summary>
        /// Write FormFieldNode to xml.
        /// </summary>
        /// <param name="xmlWriter">
        /// An <see cref="XmlWriter"/> class to which to write the XML.
        /// </param>
        /// <param name="formFieldInfo">
        /// FormFieldNode
        /// </param>
        private void WriteXmlField(XmlWriter xmlWriter, FormFieldNode formFieldInfo)
        {
            xmlWriter.WriteStartElement("field");
            xmlWriter.WriteAttributeString("name", formFieldInfo.FormField.Name);

            // As in the FDF writer, a parent writes only nested field elements and never its own
            // value.
            if (formFieldInfo.Children.Count > 0)
            {
                foreach (FormFieldNode childFormFieldInfo in formFieldInfo.Children)
                {
                    WriteXmlField(xmlWriter, childFormFieldInfo);
                }
            }
            else
            {
                // An array value becomes one value element per item, in array order. Rich text is
                // written only for values that are not arrays.
                IPdfArray array = formFieldInfo.Target as IPdfArray;
                if (array != null)
                {
                    int arrayLen = array.Count();
                    for (int i = 0; i < arrayLen; i++)
                    {
                        xmlWriter.WriteStartElement("value");
                        xmlWriter.WriteString(PdfObjectToString(array.Get<IPdfObject>(i, true)));
                        xmlWriter.WriteEndElement();
                    }
                }
                else
                {
                    if (formFieldInfo.Target != null)
                    {
                        xmlWriter.WriteStartElement("value");
                        xmlWriter.WriteString(PdfObjectToString(formFieldInfo.Target));
                        xmlWriter.WriteEndElement();
                    }

                    if (!String.IsNullOrEmpty(formFieldInfo.Name2))
                    {
                        xmlWriter.WriteStartElement("value-richtext");
                        string richTxtVal;
                        // The rich text is wrapped in an XHTML body. The XML declaration is then
                        // removed, because a declaration may only begin a document, not appear
                        // inside an element.
                        richTxtVal = Core.DocumentUtils.WrapXhtmlBody(formFieldInfo.Name2);
                        richTxtVal = richTxtVal.Replace(XmlDeclaration, "");
                        // WriteRaw inserts the markup as-is, so the XHTML becomes child elements
                        // instead of escaped text.
                        xmlWriter.WriteRaw(richTxtVal);
                        xmlWriter.WriteEndElement();
                    }
                }
            }

            xmlWriter.WriteEndElement();
        }

        private static bool IsValidXmlText(string fieldName)
        {
            // An empty name counts as valid. CollectFormFields has already skipped empty names
            // before calling this method.
            if (String.IsNullOrEmpty(fieldName))
            {
                return true;
            }

            foreach (char ch in fieldName)
            {
                // XmlConvert.IsXmlChar returns false for surrogate halves, so names containing
                // characters outside the Basic Multilingual Plane fail this check.
                if (!XmlConvert.IsXmlChar(ch))
                {
                    return false;
                }
            }

            return true;
        }

        private static string MakeUniqueXmlName(string name, HashSet<string> fieldNames)
        {
            StringBuilder s = new StringBuilder();

            // Whitespace is dropped. Leading characters that cannot start an NCName are skipped,
            // and later characters that are not NCName characters are removed; colons are among
            // them. Example: "1st Name" becomes "stName".
            foreach (char ch in name)
            {
                if (XmlConvert.IsWhitespaceChar(ch))
                {
                    continue;
                }

                if (s.Length == 0 && !XmlConvert.IsStartNCNameChar(ch))
                {
                    continue;
                }
                else if (s.Length > 0 && !XmlConvert.IsNCNameChar(ch))
                {
                    continue;
                }

                s.Append(ch);
            }

            name = s.ToString();

            // A name with nothing valid left falls back to "field", which then takes part in the
            // same uniqueness check.
            if (String.IsNullOrEmpty(name))
            {
                name = "field";
            }

            // A duplicate gets the smallest numeric suffix, starting at 1, that is not yet taken.
            // Example: "a", "a", "a" become "a", "a1", "a2", and a later raw "a1" becomes "a11".
            if (fieldNames.Contains(name))
            {
                int fieldNameDisambiguator = 1;
                while (fieldNames.Contains(name + fieldNameDisambiguator.ToString()))
                {
                    ++fieldNameDisambiguator;
                }
                name = name + fieldNameDisambiguator.ToString();
            }

            fieldNames.Add(name);
            return name;
        }

        private void WriteXfdfField(XmlWriter xmlWriter, FormFieldNode formFieldInfo, HashSet<string> fieldNames)
        {
            // The element name is made valid and unique among its siblings. When it differs from
            // the field name, the original is kept in an xfdf:original attribute. With a null
            // namespace, the xfdf prefix must already be declared on an enclosing element for the
            // writer to resolve it.
            string elementName = MakeUniqueXmlName(formFieldInfo.FormField.Name, fieldNames);

            xmlWriter.WriteStartElement(elementName);
            if (elementName != formFieldInfo.FormField.Name)
            {
                xmlWriter.WriteAttributeString("xfdf", "original", null, formFieldInfo.FormField.Name);
            }

            if (formFieldInfo.Children.Count > 0)
            {
                // Each parent starts a fresh name set, so uniqueness holds only among siblings.
                // The same name under different parents stays unchanged.
                HashSet<string> childFieldNames = new HashSet<string>();

                foreach (FormFieldNode childFormFieldInfo in formFieldInfo.Children)
                {
                    WriteXfdfField(xmlWriter, childFormFieldInfo, childFieldNames);
                }
            }
            else
            {
                // Array items become value elements. A scalar value is written directly as the
                // element's text with no value wrapper, and this writer emits no rich text.
                IPdfArray array = formFieldInfo.Target as IPdfArray;
                if (array != null)
                {
                    int arrayLen = array.Count();
                    for (int i = 0; i < arrayLen; i++)
                    {
                        xmlWriter.WriteStartElement("value");
                        xmlWriter.WriteString(PdfObjectToString(array.Get<IPdfObject>(i, true)));
                        xmlWriter.WriteEndElement();
                    }
                }
                else
                {
                    if (formFieldInfo.Target != null)
                    {
                        xmlWriter.WriteString(PdfObjectToString(formFieldInfo.Target));
                    }
                }
            }

            xmlWriter.WriteEndElement();
        }
    }
}
