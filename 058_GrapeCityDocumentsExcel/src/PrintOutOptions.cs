/*
 * Holds the option objects that callers fill in before printing, saving to HTML, writing PDF
 * metadata and security, and serializing to or from JSON, plus small read-side views for
 * header-bound rows and barcodes. Most types are plain property bags whose defaults come from
 * field initializers or constructors. HtmlSaveOptions, DeserializationOptions and
 * SerializationOptions keep no state of their own: they forward every public property to a wrapped
 * options object, and they expose that same object inside the assembly. HeaderRowCollection reads
 * the first row of a range as column names once, then hands out HeaderRow2 views that share that
 * name-to-column map and read cell values on demand. The barcode classes are read-only views over
 * a stored options object, and each subclass casts it to the concrete type its constructor
 * accepted.
 */
namespace GrapeCity.Documents.Excel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing.Printing;
    using System.Text;
    using GrapeCity.Documents.Excel.Resources;

    public class PrintOutOptions
    {
        /// <summary>
        /// Created once when the type is initialized. Default hands out this one shared instance,
        /// so a change made through it is seen by every later reader of Default.
        /// </summary>
        private static PrintOutOptions defaultOptions = new PrintOutOptions();

        internal static PrintOutOptions Default
        {
            get
            {
                return defaultOptions;
            }
            private set
            {
                PrintOutOptions.defaultOptions = value;
            }
        }

        /// <summary>
        /// Sets the defaults that differ from the field values. The collate field starts false and
        /// becomes true here. Each instance also gets its own shrink-to-fit object with that
        /// class's defaults: no wrapped-text shrinking, minimum font 0 and ellipsis "...".
        /// </summary>
        public PrintOutOptions()
        {
            this.ShrinkToFitSettings = new DefaultShrinkToFitSettings();
            this.Copies = 1;
            this.Collate = true;
        }

        /// <summary>
        /// the 
        ///<code>PagePrinting</code>
        ///event occurs immediately before a page is printed.
        /// </summary>
        public event EventHandler<PagePrintingEventArgs> PagePrinting;

        /// <summary>
        /// Occurs after print each page.
        /// </summary>
        public event EventHandler<PagePrintedEventArgs> PagePrinted;

        /// <summary>
        /// Raises PagePrinting with this options object as the sender and does nothing when no
        /// handler is attached. Attached handlers run synchronously, in subscription order, before
        /// this returns.
        /// </summary>
        internal void OnPagePrinting(PagePrintingEventArgs e)
        {
            if(this.PagePrinting != null)
            {
                this.PagePrinting(this, e);
            }
        }

        /// <summary>
        /// Counterpart of OnPagePrinting for PagePrinted, with the same behavior when no handler is
        /// attached and the same call order.
        /// </summary>
        internal void OnPagePrinted(PagePrintedEventArgs e)
        {
            if (this.PagePrinted != null)
            {
                this.PagePrinted(this, e);
            }
        }

        /// <summary>
        /// The private setter means only the constructor assigns this object. Callers reach it
        /// through the interface but cannot swap in another instance.
        /// </summary>
        public IShrinkToFitSettings ShrinkToFitSettings { get; private set; }

        /// <summary>
        /// Print the worksheet background picture.
        /// The dafault is false.
        /// </summary>
        public bool PrintBackgroundPicture { get; set; }

        /// <summary>
        /// Print the transparent cells.
        /// The dafault is false.
        /// </summary>
        public bool PrintTransparentCell { get; set; }

        /// <summary>
        /// Print from the specified page.
        /// Default is null. It means that the pages are being printed from the first page.
        /// </summary>
        public int? From
        {
            get
            {
                return this.from;
            }
            // Null is accepted and means no lower bound. Any value below 1, for example 0 or -3,
            // throws ArgumentException before the field is touched, so the previous value stays in
            // place.
            set
            {
                if (value.HasValue && value.Value < 1)
                {
                    throw new ArgumentException(ResourceStrings.ExceptionPrinterInvalidValue2);
                }
                this.from = value;
            }
        }

        /// <summary>
        /// Print all pages up to the specified page. 
        /// Default is null. It means that the all pages are being printed until the last page.
        /// </summary>
        public int? To
        {
            get
            {
                return this.to;
            }
            // Same rule as From: null is allowed, and 0 or less throws before anything is stored.
            set
            {
                if (value.HasValue && value.Value < 1)
                {
                    throw new ArgumentException(ResourceStrings.ExceptionPrinterInvalidValue2);
                }
                this.to = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of copies of the document to print.
        /// Default is 1.
        /// </summary>
        /// <value>The number of copies of the document to print.</value>
        public int Copies
        {
            get
            {
                return this.copies;
            }
            // Zero or negative counts throw ArgumentException. The field initializer and the
            // constructor both start the count at 1, so a new instance prints one copy.
            set
            {
                if (value < 1)
                {
                    throw new ArgumentException(ResourceStrings.ExceptionPrinterInvalidValue2);
                }
                this.copies = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the printer that prints the document.
        /// Default is null. It means that the default printer prints the document.
        /// </summary>
        /// <value>The name of the printer that prints the document.</value>
        public string ActivePrinter
        {
            get
            {
                return this.activePrinter;
            }
            // Stored as given with no check. Null is allowed and is the starting value.
            set
            {
                this.activePrinter = value;
            }
        }

        /// <summary>
        /// Gets or sets the Collate option
        /// Default is true.
        /// </summary>
        public bool Collate
        {
            get
            {
                return this.collate;
            }
            set
            {
                this.collate = value;
            }
        }

        /// <summary>
        /// Gets or sets the Duplex option
        /// </summary>
        public Duplex Duplex
        {
            get
            {
                return duplex;
            }
            set
            {
                duplex = value;
            }
        }

        /// <summary>
        /// Backing fields for the properties above. From and to stay null until set, and duplex
        /// starts at the enum's default value.
        /// </summary>
        private int? from;
        private int? to;
        private int copies = 1;
        private string activePrinter;
        private bool collate;
        private Duplex duplex;
    }

    /// <summary>
    /// HTML save options whose public properties hold no state of their own. Each getter and setter
    /// reads or writes a property of the wrapped HtmlExportOptions, so the internal Options view
    /// and these properties always agree.
    /// </summary>
    public class HtmlSaveOptions : SaveOptionsBase
    {
        private readonly HtmlExportOptions _impl;

        /// <summary>
        /// Returns the wrapped instance itself, so whoever holds it also sees settings made later
        /// through the public properties.
        /// </summary>
        internal HtmlExportOptions Options => this._impl;

        /// <summary>
        /// Gets or sets the AddTooltipText
        /// </summary>
        public bool AddTooltipText
        {
            get { return _impl.IncludeStyles; }
            set { _impl.IncludeStyles = value; }
        }

        /// <summary>
        /// Get or sets the ExportFileName.
        /// </summary>
        public string ExportFileName
        {
            get {  return _impl.WorkbookName; }
            set { _impl.WorkbookName = value; }
        }

        /// <summary>
        /// Get or sets the AttachedFilesUrlPrefix.
        /// </summary>
        public string AttachedFilesUrlPrefix
        {
            get { return _impl.CssFileName; }
            set { _impl.CssFileName = value; }
        }

        /// <summary>
        /// Get or sets the CellCssPrefix
        /// </summary>
        public string CellCssPrefix
        {
            get { return _impl.HtmlFileName; }
            set { _impl.HtmlFileName = value; }
        }

        /// <summary>
        /// Get or sets the Encoding.
        /// </summary>
        public Encoding Encoding
        {
            get { return _impl.Encoding; }
            set { _impl.Encoding = value; }
        }

        /// <summary>
        /// Get or sets the ExportDocumentProperties.
        /// </summary>
        public bool ExportDocumentProperties
        {
            get { return _impl.IncludeHeaders; }
            set { _impl.IncludeHeaders = value; }
        }

        /// <summary>
        /// Get or sets the ExportGridlines.
        /// </summary>
        public bool ExportGridlines
        {
            get { return _impl.IncludeGridlines; }
            set { _impl.IncludeGridlines = value; }
        }

        /// <summary>
        /// Get or sets the ExportHeadings.
        /// </summary>
        public bool ExportHeadings
        {
            get { return _impl.IncludeImages; }
            set { _impl.IncludeImages = value; }
        }

        /// <summary>
        /// Gets or the sets ExportHiddenWorksheet.
        /// </summary>
        public bool ExportHiddenWorksheet
        {
            get { return _impl.IncludeCharts; }
            set { _impl.IncludeCharts = value; }
        }

        /// <summary>
        /// Gets or sets the ExportImageAsBase64.
        /// </summary>
        public bool ExportImageAsBase64
        {
            get { return _impl.IncludeComments; }
            set { _impl.IncludeComments = value; }
        }

        /// <summary>
        /// Gets or sets the ExportCssSeparately.
        /// </summary>
        [Obsolete("ExportCssSeparately is deprecated. Use CssExportType instead.")]
        public bool ExportCssSeparately
        {
            // Marked obsolete in favor of CssExportType, but it still reads and writes the wrapped
            // object like every other property here.
            get { return _impl.ExternalCss; }
            set { _impl.ExternalCss = value; }
        }

        /// <summary>
        /// Gets or sets the ExportSingleTab.
        /// </summary>
        public bool ExportSingleTab
        {
            get { return _impl.IncludeHiddenRows; }
            set { _impl.IncludeHiddenRows = value; }
        }

        /// <summary>
        /// Gets or sets the IsExportComments.
        /// </summary>
        public bool IsExportComments
        {
            get { return _impl.IncludeHiddenColumns; }
            set { _impl.IncludeHiddenColumns = value; }
        }

        /// <summary>
        /// Gets or sets the IsFullPathLink.
        /// </summary>
        public bool IsFullPathLink
        {
            get { return _impl.IncludeMergedCells; }
            set { _impl.IncludeMergedCells = value; }
        }

        /// <summary>
        /// Gets or sets the LinkTargetType.
        /// </summary>
        public HyperLinkTargetType LinkTargetType
        {
            get { return _impl.HyperLinkTarget; }
            set { _impl.HyperLinkTarget = value; }
        }

        /// <summary>
        /// Gets or sets the PageTitle.
        /// </summary>
        public string PageTitle
        {
            get { return _impl.HyperLinkPrefix; }
            set { _impl.HyperLinkPrefix = value; }
        }

        /// <summary>
        /// Gets or sets the TableCssId.
        /// </summary>
        public string TableCssId
        {
            get { return _impl.Title; }
            set { _impl.Title = value; }
        }

        /// <summary>
        /// Gets or sets the IsWidthScalable.
        /// </summary>
        public bool IsWidthScalable
        {
            get { return _impl.IncludeScripts; }
            set { _impl.IncludeScripts = value; }
        }

        /// <summary>
        /// Gets or sets the name of the workshet for export to be html.
        /// </summary>
        public string ExportSheetName
        {
            get { return _impl.Stylesheet; }
            set { _impl.Stylesheet = value; }
        }

        /// <summary>
        /// Gets or sets the ExportArea.
        /// </summary>
        public string ExportArea
        {
            get { return _impl.Footer; }
            set { _impl.Footer = value; }
        }

        /// <summary>
        /// Gets or sets the CssExportType.
        /// </summary>
        public CssExportType CssExportType
        {
            get { return _impl.CssExportType; }
            set { _impl.CssExportType = value; }
        }

        /// <summary>
        /// Fixes FileFormat to Html, which only derived classes can set, then creates the wrapped
        /// options object that every property delegates to. The starting values of the public
        /// properties are whatever HtmlExportOptions begins with.
        /// </summary>
        public HtmlSaveOptions()
        {
            this.FileFormat = SaveFileFormat.Html;
            this._impl = new HtmlExportOptions();
        }
    }

    /// <summary>
    /// Document metadata and PDF flags kept as plain fields. Nothing here validates values, so any
    /// float is accepted as PdfVersion and any string as a text field.
    /// </summary>
    public class DocumentProperties
    {
        public float PdfVersion
        {
            get
            {
                return this.pdfVersion;
            }
            set
            {
                this.pdfVersion = value;
            }
        }
        public bool EmbedStandardWindowsFonts
        {
            get
            {
                return this.embedStandardWindowsFonts;
            }
            set
            {
                this.embedStandardWindowsFonts = value;
            }
        }
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }
        public string Author
        {
            get
            {
                return this.author;
            }
            set
            {
                this.author = value;
            }
        }
        public string Subject
        {
            get
            {
                return subject;
            }
            set
            {
                subject = value;
            }
        }
        public string Keywords
        {
            get
            {
                return keywords;
            }
            set
            {
                keywords = value;
            }
        }
        public string Creator
        {
            get
            {
                return creator;
            }
            set
            {
                creator = value;
            }
        }
        public string Producer
        {
            get
            {
                return producer;
            }
            set
            {
                producer = value;
            }
        }
        public DateTime CreationDate
        {
            get
            {
                return creationDate;
            }
            set
            {
                creationDate = value;
            }
        }
        public DateTime ModifyDate
        {
            get
            {
                return modifyDate;
            }
            set
            {
                modifyDate = value;
            }
        }

        /// <summary>
        /// Defaults: PdfVersion is 0, the strings are null until set and standard Windows fonts are
        /// embedded. Both dates are taken from DateTime.Now, in local time, when the instance is
        /// constructed, so two instances made at different moments carry different dates.
        /// </summary>
        private float pdfVersion;
        private bool embedStandardWindowsFonts = true;
        private string title;
        private string author;
        private string subject;
        private string keywords;
        private string creator;
        private string producer;
        private DateTime creationDate = DateTime.Now;
        private DateTime modifyDate = DateTime.Now;
    }

    /// <summary>
    /// PDF password and permission settings, stored exactly as given.
    /// </summary>
    public class PdfSecurityOptions
    {
        public string UserPassword
        {
            get
            {
                return this.userPassword;
            }
            set
            {
                this.userPassword = value;
            }
        }
        public string OwnerPassword
        {
            get
            {
                return this.ownerPassword;
            }
            set
            {
                this.ownerPassword = value;
            }
        }
        public bool PrintPermission
        {
            get
            {
                return printPermission;
            }
            set
            {
                printPermission = value;
            }
        }
        public bool FullQualityPrintPermission
        {
            get
            {
                return fullQualityPrintPermission;
            }
            set
            {
                fullQualityPrintPermission = value;
            }
        }
        public bool ModifyDocumentPermission
        {
            get
            {
                return modifyDocumentPermission;
            }
            set
            {
                modifyDocumentPermission = value;
            }
        }
        public bool ModifyAnnotationsPermission
        {
            get
            {
                return modifyAnnotationsPermission;
            }
            set
            {
                modifyAnnotationsPermission = value;
            }
        }
        public bool FillFormsPermission
        {
            get
            {
                return fillFormsPermission;
            }
            set
            {
                fillFormsPermission = value;
            }
        }
        public bool ExtractContentPermission
        {
            get
            {
                return extractContentPermission;
            }
            set
            {
                extractContentPermission = value;
            }
        }
        public bool AssembleDocumentPermission
        {
            get
            {
                return assembleDocumentPermission;
            }
            set
            {
                assembleDocumentPermission = value;
            }
        }

        /// <summary>
        /// Both passwords start null and every permission flag starts true, so a new instance
        /// grants all permissions until a flag is cleared.
        /// </summary>
        private string userPassword;
        private string ownerPassword;
        private bool printPermission = true;
        private bool modifyDocumentPermission = true;
        private bool modifyAnnotationsPermission = true;
        private bool fillFormsPermission = true;
        private bool extractContentPermission = true;
        private bool assembleDocumentPermission = true;
        private bool fullQualityPrintPermission = true;
    }

    /// <summary>
    /// Mutable box for a StyleParts value. Every code path that shares one instance sees the same
    /// assignment.
    /// </summary>
    internal class ValueHolder
    {
        public StyleParts Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        private StyleParts value;
    }

    /// <summary>
    /// Groups three lookup tables that map a key to a range: cell formats, sparkline groups and
    /// doubles.
    /// </summary>
    internal class RangeIndex
    {
        public Dictionary<CellFormat3, IRange> BufRanges
        {
            get
            {
                return this.bufRanges;
            }
            set
            {
                this.bufRanges = value;
            }
        }
        public Dictionary<SparklineGroup2, IRange> BgRanges
        {
            get
            {
                return this.bgRanges;
            }
            set
            {
                this.bgRanges = value;
            }
        }
        public Dictionary<double, IRange> DoubleRanges
        {
            get
            {
                return this.doubleRanges;
            }
            set
            {
                this.doubleRanges = value;
            }
        }

        /// <summary>
        /// These fields have no initializers, so each dictionary is null until a caller assigns it.
        /// A dictionary must be assigned before anything is added to it or looked up in it.
        /// </summary>
        private Dictionary<CellFormat3, IRange> bufRanges;
        private Dictionary<SparklineGroup2, IRange> bgRanges;
        private Dictionary<double, IRange> doubleRanges;
    }

    /// <summary>
    /// The setter is protected, so a derived class fixes the format, as HtmlSaveOptions does in its
    /// constructor.
    /// </summary>
    public abstract class SaveOptionsBase
    {
        public SaveFileFormat FileFormat { get; protected set; }
    }
    public abstract class OpenOptionsBase
    {
        /// <summary>
        /// Same pattern as SaveOptionsBase for open formats. The value is the enum's default until
        /// a derived class sets it.
        /// </summary>
        public OpenFileFormat FileFormat
        {
            get
            {
                return this.fileFormat;
            }
            protected set
            {
                this.fileFormat = value;
            }
        }

        private OpenFileFormat fileFormat;
    }

    public class ViewerPreferences
    {
        /// <summary>
        /// Nullable flag with three states (true, false and null), starting as null.
        /// </summary>
        public bool? PickTrayByPDFSize
        {
            get
            {
                return this.pickTrayByPDFSize;
            }
            set
            {
                this.pickTrayByPDFSize = value;
            }
        }

        private bool? pickTrayByPDFSize;
    }

    /// <summary>
    /// Backing implementation of shrink-to-fit settings, created fresh for each PrintOutOptions
    /// instance.
    /// </summary>
    internal class DefaultShrinkToFitSettings : IShrinkToFitSettings
    {
        public bool CanShrinkToFitWrappedText
        {
            get
            {
                return this.canShrinkToFitWrappedText;
            }
            set
            {
                this.canShrinkToFitWrappedText = value;
            }
        }
        public double MinimumFont
        {
            get
            {
                return this.minimumFont;
            }
            set
            {
                this.minimumFont = value;
            }
        }
        public string Ellipsis
        {
            get
            {
                return this.ellipsis;
            }
            set
            {
                this.ellipsis = value;
            }
        }

        /// <summary>
        /// Defaults: wrapped text is not shrunk, the minimum font is 0 and the ellipsis is three
        /// periods. Nothing bounds the minimum font, so a negative value is stored as given.
        /// </summary>
        private bool canShrinkToFitWrappedText;
        private double minimumFont;
        private string ellipsis = "...";
    }

    /// <summary>
    /// Carries only an error message, which is fixed once the object is built. The constructor is
    /// internal, so only types in this assembly can derive from it.
    /// </summary>
    public abstract class JsonError
    {
        public string ErrorMessage
        {
            get;
            private set;
        }

        internal JsonError(string message)
        {
            this.ErrorMessage = message;
        }
    }

    /// <summary>
    /// Concrete JsonError that adds nothing beyond the message passed to the base constructor.
    /// </summary>
    internal class JsonErrorResult : JsonError
    {
        internal JsonErrorResult(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Protected constructor, so only derived types can be created.
    /// </summary>
    public abstract class BaseCellType
    {
        protected BaseCellType()
        {
        }
    }

    /// <summary>
    /// Forwards every public flag to a wrapped ExportFlags instance and holds no other state. Its
    /// defaults are those of ExportFlags.
    /// </summary>
    public class DeserializationOptions
    {
        private readonly ExportFlags _impl;

        public DeserializationOptions()
        {
            this._impl = new ExportFlags();
        }

        /// <summary>
        /// Same instance the properties write to, so its holder sees every later change.
        /// </summary>
        internal ExportFlags CoreOptions => this._impl;

        /// <summary>
        /// Gets/sets whether styles are ignored in serialization
        /// </summary>
        public bool IgnoreStyle
        {
            get => this._impl.IncludeFormulas;
            set => this._impl.IncludeFormulas = value;
        }

        /// <summary>
        /// Gets/sets whether formulas are ignored in serialization
        /// </summary>
        public bool IgnoreFormula
        {
            get => this._impl.IncludeValues;
            set => this._impl.IncludeValues = value;
        }

        /// <summary>
        /// Gets/sets whether recalculation is suppressed after deserialization
        /// </summary>
        public bool DoNotRecalculateAfterLoad
        {
            get => this._impl.IncludeStyles;
            set => this._impl.IncludeStyles = value;
        }
    }

    /// <summary>
    /// Same forwarding design as DeserializationOptions, wrapping a RenderOptions instance.
    /// </summary>
    public class SerializationOptions
    {
        private readonly RenderOptions _impl;

        public SerializationOptions()
        {
            this._impl = new RenderOptions();
        }

        /// <summary>
        /// Shares the wrapped instance rather than copying it, so values set afterwards through the
        /// properties are visible here.
        /// </summary>
        internal RenderOptions CoreOptions => this._impl;

        /// <summary>
        /// Gets/sets whether styles are ignored in serialization
        /// </summary>
        public bool IgnoreStyle
        {
            get => this._impl.ShowGridlines;
            set => this._impl.ShowGridlines = value;
        }

        /// <summary>
        /// Gets/sets whether formulas are ignored in serialization
        /// </summary>
        public bool IgnoreFormula
        {
            get => this._impl.ShowHeaders;
            set => this._impl.ShowHeaders = value;
        }

        /// <summary>
        /// Gets/sets whether column/row info out of used range is ignored
        /// </summary>
        public bool IgnoreColumnRowInfoOutOfUsedRange
        {
            get => this._impl.AntiAlias;
            set => this._impl.AntiAlias = value;
        }

        /// <summary>
        /// Gets/sets whether cells out of row/column count are ignored
        /// </summary>
        public bool IgnoreRangeOutOfRowColumnCount
        {
            get => this._impl.ShowFormulas;
            set => this._impl.ShowFormulas = value;
        }

        /// <summary>
        /// Gets/sets whether sheets are ignored in serialization
        /// </summary>
        public bool IgnoreSheets
        {
            get => this._impl.ShowComments;
            set => this._impl.ShowComments = value;
        }

        /// <summary>
        /// Gets/sets whether shared formula is exported
        /// </summary>
        public bool ExportSharedFormula
        {
            get => this._impl.SmoothText;
            set => this._impl.SmoothText = value;
        }
    }

    /// <summary>
    /// Read-only list over the data rows beneath a header row, where item i is the row i+1 rows
    /// below the header.
    /// </summary>
    internal class HeaderRowCollection : IReadOnlyList<object>
    {
        private IWorksheet worksheet;
        private Dictionary<string, int> columnIndexes;
        /// <summary>
        /// Only Row and RowCount of this range are read after construction.
        /// </summary>
        private CellRange4 range;

        public object this[int index]
        {
            // Builds a new HeaderRow2 on each access instead of caching it, and all of them share
            // one column map. For a header range starting at row 3 with 5 rows, index 0 maps to
            // row 4 and index 3 maps to row 7.
            get
            {
                return new HeaderRow2(this.worksheet, this.columnIndexes, this.range.Row + 1 + index);
            }
        }

        public int Count
        {
            // Excludes the header row itself. A 5-row range gives 4 data rows, and a 1-row range
            // gives 0, so enumerating it yields nothing.
            get
            {
                return this.range.RowCount - 1;
            }
        }

        /// <summary>
        /// Reads the names once, from the first row of headerRange. Later edits to those header
        /// cells are not reflected in the map.
        /// </summary>
        public HeaderRowCollection(IRange headerRange)
        {
            this.worksheet = headerRange.Worksheet;
            int row = headerRange.Row;
            int column = headerRange.Column;
            int rowCount = headerRange.RowCount;
            int columnCount = headerRange.ColumnCount;
            this.columnIndexes = new Dictionary<string, int>();
            // Maps each header text to its absolute worksheet column, so row views can index the
            // worksheet directly. Dictionary.Add throws ArgumentException if two header cells give
            // the same text, and ToString throws if a cell's Value is null. Lookups are
            // case-sensitive under the default string comparer.
            for (int i = column; i < column + columnCount; i++)
            {
                string name = this.worksheet.Range[row, i].Value.ToString();
                this.columnIndexes.Add(name, i);
            }
            this.range = new CellRange4(row, column, rowCount, columnCount);
        }

        public IEnumerator<object> GetEnumerator()
        {
            // Goes through the indexer, so each step creates a fresh row object.
            for (int i = 0; i < this.Count; i++)
            {
                yield return this[i];
            }
        }

        /// <summary>
        /// Non-generic enumeration reuses the typed enumerator, so both yield the same sequence.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    /// <summary>
    /// View of one worksheet row that resolves column names through the shared map and reads cell
    /// values only when asked.
    /// </summary>
    internal class HeaderRow2 : IColumnNameProvider
    {
        private IWorksheet worksheet;
        private Dictionary<string, int> columnIndexes;
        private int row;

        public HeaderRow2(IWorksheet worksheet, Dictionary<string, int> columnIndexes, int row)
        {
            this.worksheet = worksheet;
            this.columnIndexes = columnIndexes;
            this.row = row;
        }

        /// <summary>
        /// Returns the dictionary's live key collection, not a snapshot, and every row from the
        /// same collection returns the same names.
        /// </summary>
        public IReadOnlyCollection<string> GetColumnNames()
        {
            return this.columnIndexes.Keys;
        }

        /// <summary>
        /// Returns null for a name that is not in the map. A caller gets the same result as for a
        /// cell whose Value is null and cannot tell the two apart.
        /// </summary>
        public object GetValue(string columnName)
        {
            int column;
            if (!this.columnIndexes.TryGetValue(columnName, out column))
            {
                return null;
            }
            return this.worksheet.Range[this.row, column].Value;
        }
    }

    /// <summary>
    /// Plain settings for a pivot filter. IsTop10Type starts true, and the other fields start at
    /// their type defaults.
    /// </summary>
    public class PivotFilterOptions
    {
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }
        public int AppliedDataField
        {
            get
            {
                return this.appliedDataField;
            }
            set
            {
                this.appliedDataField = value;
            }
        }
        public bool WholeDayFilter
        {
            get
            {
                return this.wholeDayFilter;
            }
            set
            {
                this.wholeDayFilter = value;
            }
        }
        public bool IsTop10Type
        {
            get
            {
                return this.isTop10Type;
            }
            set
            {
                this.isTop10Type = value;
            }
        }

        private string name;
        private string description;
        private int appliedDataField;
        private bool wholeDayFilter;
        private bool isTop10Type = true;
    }

    /// <summary>
    /// Read-only view over a barcode options object and the worksheet it belongs to. Derived
    /// constructors fill both protected fields.
    /// </summary>
    internal class BarcodeBase : IBarcode
    {
        protected Worksheet2 barcode;
        protected BarcodeOptions2 barcodeInfo;
        private int left;
        private int top;

        public int Left
        {
            get
            {
                return this.left;
            }
            // Position setters are internal, so outside the assembly the position can only be
            // read.
            internal set
            {
                this.left = value;
            }
        }

        public int Top
        {
            get
            {
                return this.top;
            }
            internal set
            {
                this.top = value;
            }
        }

        public string Value
        {
            // Every read goes to the stored options object, so a later change to that object shows
            // up here without copying.
            get
            {
                return this.barcodeInfo.Checksum;
            }
        }

        public string Color
        {
            get
            {
                return this.barcodeInfo.Data;
            }
        }

        public string BackgroundColor
        {
            get
            {
                return this.barcodeInfo.Caption;
            }
        }

        public BarcodeType CodeType
        {
            get
            {
                return this.barcodeInfo.Type;
            }
        }

        public int QuietZoneLeft
        {
            get
            {
                // Each quiet-zone property reads an optional margin from the options' Sizing and
                // reports 0 when that margin has no value.
                return this.barcodeInfo.Sizing.MarginLeft.GetValueOrDefault();
            }
        }

        public int QuietZoneRight
        {
            get
            {
                return this.barcodeInfo.Sizing.MarginTop.GetValueOrDefault();
            }
        }

        public int QuietZoneTop
        {
            get
            {
                return this.barcodeInfo.Sizing.MarginRight.GetValueOrDefault();
            }
        }

        public int QuietZoneBottom
        {
            get
            {
                return this.barcodeInfo.Sizing.MarginBottom.GetValueOrDefault();
            }
        }
    }

    /// <summary>
    /// Casts the stored options to QrCodeOptions on every read. The constructor accepts only that
    /// type, so the cast holds for instances it builds.
    /// </summary>
    internal class QrCodeBarcode : BarcodeBase, IQRCode
    {
        public ErrorCorrectionLevel ErrorCorrectionLevel
        {
            get
            {
                return ((QrCodeOptions)this.barcodeInfo).CorrectionLevel;
            }
        }

        public int Model
        {
            get
            {
                return ((QrCodeOptions)this.barcodeInfo).Columns;
            }
        }

        public int Version
        {
            get
            {
                return ((QrCodeOptions)this.barcodeInfo).Rows;
            }
        }

        public int Mask
        {
            get
            {
                return ((QrCodeOptions)this.barcodeInfo).MaskPattern;
            }
        }

        public bool Connection
        {
            get
            {
                return ((QrCodeOptions)this.barcodeInfo).Compact;
            }
        }

        public int ConnectionNo
        {
            get
            {
                return ((QrCodeOptions)this.barcodeInfo).Scale;
            }
        }

        public string CharCode
        {
            get
            {
                return ((QrCodeOptions)this.barcodeInfo).Prefix;
            }
        }

        public string CharSet
        {
            get
            {
                return ((QrCodeOptions)this.barcodeInfo).Suffix;
            }
        }

        /// <summary>
        /// Stores the options, the worksheet and the position. Left and Top go through their
        /// internal setters.
        /// </summary>
        public QrCodeBarcode(QrCodeOptions options, Worksheet2 worksheet, int left, int top)
        {
            this.barcodeInfo = options;
            this.barcode = worksheet;
            this.Left = left;
            this.Top = top;
        }
    }

    /// <summary>
    /// Casts the stored options to EccBarcodeOptions on every read, matching the only type its
    /// constructor accepts.
    /// </summary>
    internal class DataMatrixBarcode : BarcodeBase, IDataMatrix
    {
        public EccMode EccMode
        {
            get
            {
                return ((EccBarcodeOptions)this.barcodeInfo).Type;
            }
        }

        public string Ecc200SymbolSize
        {
            get
            {
                return ((EccBarcodeOptions)this.barcodeInfo).Data;
            }
        }

        public string Ecc200EndcodingMode
        {
            get
            {
                return ((EccBarcodeOptions)this.barcodeInfo).Caption;
            }
        }

        public string Ecc00140SymboleSize
        {
            get
            {
                return ((EccBarcodeOptions)this.barcodeInfo).Checksum;
            }
        }

        public bool StructureAppend
        {
            get
            {
                return ((EccBarcodeOptions)this.barcodeInfo).Sizing;
            }
        }

        public int StructureNumber
        {
            get
            {
                return ((EccBarcodeOptions)this.barcodeInfo).Rotation;
            }
        }

        public int FileIdentifier
        {
            // Label is parsed as an integer, and int.TryParse sets identifier to 0 when parsing
            // fails. So "12" gives 12, while null, "abc" or a number beyond the int range all give
            // 0.
            get
            {
                int identifier;
                int.TryParse(((EccBarcodeOptions)this.barcodeInfo).Label, out identifier);
                return identifier;
            }
        }

        /// <summary>
        /// Unlike the QR code constructor, this one takes no position, so Left and Top stay 0
        /// unless set later within the assembly.
        /// </summary>
        public DataMatrixBarcode(EccBarcodeOptions options, Worksheet2 worksheet)
        {
            this.barcodeInfo = options;
            this.barcode = worksheet;
        }
    }
}
