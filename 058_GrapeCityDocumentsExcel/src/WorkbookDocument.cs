/*
 * Holds the in-memory state of one workbook: its visible and hidden sheet collections, document
 * properties, raw package parts kept for writing back, external links, digital signatures, and
 * helpers such as the sheet model, style manager, drawing host and template processor. Most
 * helpers are created on first read of their property and then cached in a field, so reading a
 * property can allocate, and callers that read the field directly get null until something has
 * read the property. CreateSheet, InsertSheetAt and RemoveSheet change the sheet list and then
 * pass the calculation engine a case-insensitive map from sheet name to position. External links
 * are numbered from 1 on the formula side and kept in a 0-based list, and the Workbook3 members
 * convert between the two. Licence status is read from the workbook's own LicenseChecker when one
 * is set, and from the shared instance otherwise.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Cryptography;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Functions;
using GrapeCity.Documents.Excel.Resources;
using GrapeCity.Documents.Imaging;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace GrapeCity.Documents.Excel
{
  internal class WorkbookDocument : TreeNode, Workbook2, WorkbookContext3, IWorkbook2, Workbook3, IServiceHost, IWorkbookDrawing, IShowable
  {
    /// <summary>
    /// Set once in the static constructor; CleanupExternalLinks uses it to warn about data
    /// validation formulas that fail to parse.
    /// </summary>
    private static readonly Microsoft.Extensions.Logging.ILogger logger;
    /// <summary>
    /// Only NextSheetName changes this counter and the chart counter below, and only upward. A name
    /// freed by deleting a sheet whose number is below the counter is therefore not handed out
    /// again.
    /// </summary>
    private int nextSheetNumber = 1;
    private int nextChartNumber = 1;
    private StyleCallbacks styleCallbacks;
    private bool recalcOnOpen = true;
    private InvariantFormats culture = InvariantFormats.f;
    private bool writeEnabled = true;
    private List<string> builtInProperties = new List<string>();
    private List<CustomViewInfo> customViews = new List<CustomViewInfo>();
    /// <summary>
    /// All three dates start at construction time; ResetDocumentProperties sets them to
    /// DateTime.MinValue rather than back to now.
    /// </summary>
    private DateTime createdDate = DateTime.Now;
    private DateTime printedDate = DateTime.Now;
    private DateTime modifiedDate = DateTime.Now;
    internal string ReservedText;
    internal int ReservedIndex = -1;
    internal int ReservedIndex2 = -1;
    internal static IJsonSerializer SharedJsonSerializer;
    private static IJsonSerializer jsonSerializer;
    /// <summary>
    /// Created on first read of Sheets and HiddenSheets. EnumerateSheets and GetAllSheets merge
    /// both lists and order them by each sheet's ActiveRange.
    /// </summary>
    private SheetCollection sheets;
    private SheetCollection hiddenSheets;
    private WorkbookContext4 sheetModel;
    /// <summary>
    /// Created on first read of RenderContext as a WorkbookStyleManager bound to this workbook;
    /// style and format lookups further down go through it.
    /// </summary>
    private IWorksheetModel renderContext;
    /// <summary>
    /// Each IdentifiedCollection field is created on first read with this workbook passed in, and
    /// its setter lets a caller replace the whole collection.
    /// </summary>
    private IdentifiedCollection<object> cellValues;
    private IdentifiedCollection<object> rowValues;
    private IdentifiedCollection<ColumnSpec> styleValues;
    private IdentifiedCollection<StyleOverride> columnValues;
    private IdentifiedCollection<int> intValues;
    private IdentifiedCollection<ElementStyle> validationValues;
    private IdentifiedCollection<IPointProperty> valueCache;
    private IdentifiedCollection<string> stringValues;
    private IdentifiedCollection<TextStyleSettings> byteValues;
    private IdentifiedCollection<bool> boolValues;
    private IdentifiedCollection<CellValue3> otherValues;
    /// <summary>
    /// Changed only through ActiveSheet2, whose setter keeps the sheets' IsSelected flags and the
    /// view's ActiveTab in step with it.
    /// </summary>
    private Worksheet3 activeSheet;
    private IPivotLayout objectHelper;
    private ShapeHostBase drawingObjects;
    private IDataSourceRegistry dataSources;
    private WorkbookTaskBase templateProcessor;
    private readonly IViewProvider hostInfo;
    private EntryOwner cache;
    private BookViewCollection sheetViewLists;
    private ChartCollection children;
    private global::WorkbookProperties shapes;
    private SpreadJSWorkbookOptions comments2;
    private global::WorkbookProtection protection;
    private global::WorkbookFileSharing hyperlinks;
    private string activeSheetName;
    private TemplateSettings templateSettings;
    private SignatureCollection signatures;
    private global::WorkbookCalculation styles;
    private MetadataBuilder parent;
    private List<CustomDocumentProperty> customProperties;
    private NumbersFitMode numbersFitMode;
    private Dictionary<string, byte[]> childLists;
    private List<KeyValuePair<string, byte[]>> descendants;
    private List<KeyValuePair<string, byte[]>> extraParts;
    private List<KeyValuePair<string, byte[]>> extraParts2;
    private AttachedToolbarsPart attachedToolbars;
    private byte[] contentBytes;
    private byte[] thumbnailBytes;
    private byte[] previewBytes;
    private byte[] auxiliaryBytes;
    private byte[] customBytes;
    private string author;
    private int revision;
    private int pages;
    private int words;
    private int characters;
    private string company;
    private int lines;
    private string format;
    private int bytes;
    private int paragraphs;
    private int hiddenSlides;
    private int notes;
    private int multimediaClips;
    private int presentations;
    private bool isShared;
    private string manager;
    private string category;
    private bool isLinked;
    private int slides;
    private bool hasHyperlinks;
    private string subject;
    private bool isTemplate;
    private string keywords;
    private string title;
    private string description;
    private string lastAuthor;
    private string comments;
    private string language;
    private string version;
    private string owner;
    private string location;
    private string tags;
    private string status;
    private string identifier;
    private string thumbnail;
    public List<byte[]> BinaryParts1 = new List<byte[]>();
    public List<byte[]> BinaryParts2 = new List<byte[]>();
    /// <summary>
    /// Indexed from 0 here. Members that take a link number from formulas (ResolveReference,
    /// GetSheetAt, RemapExternalLink) subtract 1 first, so link number 1 is ExternalLinks[0].
    /// </summary>
    public List<ExternalLinkContext> ExternalLinks = new List<ExternalLinkContext>();
    private FlagState layoutFlags;
    private LicenseChecker licenseChecker;
    private object workbook;
    private string name;
    private string path;
    private string owner3;
    public List<byte[]> BinaryParts3 = new List<byte[]>();
    /// <summary>
    /// Queued actions run in insertion order near the end of ApplySheetEvents, and the list is then
    /// cleared.
    /// </summary>
    private readonly List<Action> pendingActions = new List<Action>();
    /// <summary>
    /// Compared without regard to case. StoreSelectedSheets fills it and ApplySelectedSheets reads
    /// it back, so a renamed sheet loses its stored selection.
    /// </summary>
    private readonly HashSet<string> selectedSheetNames = new HashSet<string>((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Keys are compared without regard to case, so two names differing only in case share one
    /// entry.
    /// </summary>
    private readonly Dictionary<string, EmbeddingInfo> namedStyles = new Dictionary<string, EmbeddingInfo>((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase);
    private bool linkOption;
    private IGraphicsInfo graphicsInfo;
    /// <summary>
    /// Filled by SetStream and read by GetStream; HasSheetData reports whether it is set.
    /// </summary>
    private byte[] streamBytes;

    /// <summary>
    /// Called once by TemplateProcessor, which caches the result, so every template call on this
    /// workbook shares one task.
    /// </summary>
    private WorkbookTaskBase CreateTask(Workbook2 workbook) => (WorkbookTaskBase) new WorkbookTask(workbook);

    /// <summary>Set while a JSON (SpreadJS) document is read into the workbook.</summary>
    public bool IsLoadingJson { get; set; }

    /// <summary>
    /// The SJS package state a workbook opened from SJS hands on to the model that replaces it
    /// (Workbook.OpenSjs copies it across); nothing else reads it.
    /// </summary>
    internal object SjsCache { get; set; }

    /// <summary>The SpreadJS dataManager section, kept as the JSON text it was read as and written back.</summary>
    internal string DataManager { get; set; }

    /// <summary>
    /// This property and Workbook2.Flags read and write the same field.
    /// </summary>
    public FlagState LayoutFlags
    {
      get => this.layoutFlags;
      set => this.layoutFlags = value;
    }

    FlagState Workbook2.Flags
    {
      get => this.layoutFlags;
      set => this.layoutFlags = value;
    }

    internal StyleCallbacks StyleCallbacks
    {
      get => this.styleCallbacks;
      set => this.styleCallbacks = value;
    }

    /// <summary>
    /// The as cast gives null when the registered FileStreams service is not an ActiveHost.
    /// </summary>
    internal static ActiveHost Host => ApplicationContext.Services.FileStreams as ActiveHost;

    internal static IJsonSerializer JsonSerializer
    {
      get => WorkbookDocument.jsonSerializer;
      set => WorkbookDocument.jsonSerializer = value;
    }

    internal static IWebRequestHandler WebRequestHandler
    {
      get => RequestHandlerHolder.RequestHandler;
      set => RequestHandlerHolder.RequestHandler = value;
    }

    /// <summary>
    /// Reading or writing this creates the style manager through RenderContext if it does not exist
    /// yet.
    /// </summary>
    public bool AutoUpdateEnabled
    {
      get => this.RenderContext.IsProtected;
      set => this.RenderContext.IsProtected = value;
    }

    public IViewProvider HostInfo => this.hostInfo;

    public HashSet<string> SelectedSheetNames => this.selectedSheetNames;

    public LicenseChecker CalculationContextValue
    {
      get => this.licenseChecker;
      set => this.licenseChecker = value;
    }

    public MetadataBuilder Parent
    {
      get => this.parent;
      set => this.parent = value;
    }

    /// <summary>
    /// This property and the two that follow read and write the Layout object of RenderContext.
    /// ActiveRenderInfo picks between the two measurers according to the value set here.
    /// </summary>
    public ExportFormat OutputModeValue
    {
      get => this.RenderContext.Layout.GraphicsType;
      set => this.RenderContext.Layout.GraphicsType = value;
    }

    public IValueFactory RenderInfoValue
    {
      get => this.RenderContext.Layout.TextMeasurer;
      set => this.RenderContext.Layout.TextMeasurer = value;
    }

    public object CurrentRenderObject
    {
      get => this.RenderContext.Layout.GdiMeasurer;
      // The explicit cast throws InvalidCastException when the value is a non-null object that is
      // not an IValueFactory; null passes through.
      set => this.RenderContext.Layout.GdiMeasurer = (IValueFactory) value;
    }

    /// <summary>
    /// When the output mode is Pdf the object held in CurrentRenderObject is used; for any other
    /// mode RenderInfoValue is used.
    /// </summary>
    public IValueFactory ActiveRenderInfo => this.OutputModeValue == ExportFormat.Pdf ? (IValueFactory) this.CurrentRenderObject : this.RenderInfoValue;

    public bool AutoParse
    {
      // This flag lives on SheetModel. EnableCalculation reads a different IsAutoCalc, the one on
      // CalculationEngine.
      get => SheetModel.IsAutoCalc;
      set => SheetModel.IsAutoCalc = value;
    }

    public bool HasFormulas => SheetModel.HasPendingOps;

    public bool RecalcOnOpen
    {
      get => this.recalcOnOpen;
      set => this.recalcOnOpen = value;
    }

    public int ParseOffset
    {
      // n chosen as ParseOffset, a new int on the table: it holds no settable int (Count is its size).
      get => SheetModel.StringTable.ParseOffset;
      set => SheetModel.StringTable.ParseOffset = value;
    }

    public bool IsDeferred => this.CalculationEngine.HasVolatileCells;

    public bool DeferUpdateDirtyState
    {
      get => this.CalculationEngine.IsSuspended;
      set => this.CalculationEngine.IsSuspended = value;
    }

    public object Workbook
    {
      get => this.workbook;
      set => this.workbook = value;
    }

    public string Name
    {
      get => this.name;
      set => this.name = value;
    }

    /// <summary>
    /// Reading joins Path and Name through FileSystemPaths and treats a null part as empty. Writing
    /// splits the value the same way and sets both parts.
    /// </summary>
    public string FullName
    {
      get => FileSystemPaths.Combine(this.Path ?? string.Empty, this.Name ?? string.Empty);
      set
      {
        this.Name = FileSystemPaths.GetFileName(value);
        this.Path = FileSystemPaths.GetPathFromPathFileName(value);
      }
    }

    public string Path
    {
      get => this.path;
      set => this.path = value;
    }

    public string Owner3
    {
      get => this.owner3;
      set => this.owner3 = value;
    }

    public string ActiveSheetName
    {
      get => this.activeSheetName;
      set
      {
        // The workbook author (Workbook.Author, dc:creator) is registered in every sheet's comment
        // author list.
        this.activeSheetName = value;
        // The field is checked rather than Sheets, so setting a name before any sheet exists
        // stores it without creating the collection.
        if (this.sheets == null)
          return;
        foreach (Worksheet3 sheet in this.sheets)
          sheet.Pictures.Comments.GetAuthorIndex(this.activeSheetName);
      }
    }

    /// <summary>
    /// Created on first read; Settings below returns the same instance.
    /// </summary>
    public TemplateSettings TemplateSettingsValue => this.templateSettings = this.templateSettings ?? new TemplateSettings();

    public TemplateSettings Settings => this.TemplateSettingsValue;

    public InvariantFormats Culture
    {
      get => this.culture;
      set
      {
        // Assigning the current value again does nothing, which avoids the full style reset that
        // follows.
        if (this.culture == value)
          return;
        this.culture = value;
        // The layout's styles are reset and the named styles refreshed before the manager's cached
        // styles are cleared. ApplyLayout then commits the sheet model with the new culture in
        // place.
        ISheetCore layout = this.RenderContext.Layout;
        layout.ResetStyles();
        layout.RefreshNamedStyles();
        this.RenderContext.ClearStyles();
        this.ApplyLayout();
      }
    }

    /// <summary>
    /// Each of the following properties creates its object on first read and returns that same
    /// instance afterwards. WorkbookFileSharing, TableRangeTracker and SheetShapeContainer receive
    /// this workbook.
    /// </summary>
    public ChartCollection Children => this.children = this.children ?? new ChartCollection();

    public global::WorkbookProperties Shapes => this.shapes = this.shapes ?? new global::WorkbookProperties();

    public SpreadJSWorkbookOptions Comments2 => this.comments2 = this.comments2 ?? new SpreadJSWorkbookOptions();

    public global::WorkbookProtection Protection => this.protection = this.protection ?? new global::WorkbookProtection();

    public global::WorkbookFileSharing Hyperlinks => this.hyperlinks = this.hyperlinks ?? new global::WorkbookFileSharing(this);

    public global::WorkbookCalculation Styles => this.styles = this.styles ?? new global::WorkbookCalculation();

    public IPivotLayout ObjectHelper => this.objectHelper = this.objectHelper ?? (IPivotLayout) new TableRangeTracker(this);

    public ShapeHostBase DrawingObjects => this.drawingObjects = this.drawingObjects ?? (ShapeHostBase) new SheetShapeContainer(this);

    /// <summary>
    /// DigitalSignatureOnly mode: the package is kept as read (SetStream) and saved back from it.
    /// </summary>
    bool IWorkbookDrawing.vk => this.HasSheetData;

    /// <summary>
    /// Walks every shape in the drawing host, reading its og member as a SlicerCacheCollection3,
    /// and returns the first slicer whose Name equals a with a case-sensitive comparison. It
    /// returns null when no slicer matches. Reading DrawingObjects creates the host if it is
    /// missing.
    /// </summary>
    AutoShapeKind IWorkbookDrawing.aoy(string a)
    {
      ShapeCollectionBase shapeItems = this.DrawingObjects.Shapes;
      for (int index = 0; index < shapeItems.Count; ++index)
      {
        foreach (SlicerCache4 slicer in (object) ((IList<ShapeItem>) shapeItems)[index].og as SlicerCacheCollection3)
        {
          if (slicer.Name == a)
            return slicer;
        }
      }
      return (AutoShapeKind) null;
    }

    public Dictionary<string, byte[]> ChildLists
    {
      get => this.childLists;
      set => this.childLists = value;
    }

    public List<KeyValuePair<string, byte[]>> Descendants
    {
      get => this.descendants;
      set => this.descendants = value;
    }

    public List<KeyValuePair<string, byte[]>> ExtraParts
    {
      get => this.extraParts;
      set => this.extraParts = value;
    }

    public List<KeyValuePair<string, byte[]>> ExtraParts2
    {
      get => this.extraParts2;
      set => this.extraParts2 = value;
    }

    public AttachedToolbarsPart AttachedToolbars
    {
      get => this.attachedToolbars;
      set => this.attachedToolbars = value;
    }

    public byte[] ContentBytes
    {
      get => this.contentBytes;
      set => this.contentBytes = value;
    }

    public byte[] ThumbnailBytes
    {
      get => this.thumbnailBytes;
      set => this.thumbnailBytes = value;
    }

    public byte[] PreviewBytes
    {
      get => this.previewBytes;
      set => this.previewBytes = value;
    }

    public byte[] AuxiliaryBytes
    {
      get => this.auxiliaryBytes;
      set => this.auxiliaryBytes = value;
    }

    public byte[] CustomBytes
    {
      get => this.customBytes;
      internal set => this.customBytes = value;
    }

    /// <summary>
    /// This property and the four Has properties after it treat a null array and a zero-length
    /// array alike as absent.
    /// </summary>
    public bool HasContentBytes
    {
      get
      {
        byte[] content = this.ContentBytes;
        return content != null && content.Length != 0;
      }
    }

    public bool HasThumbnailBytes
    {
      get
      {
        byte[] thumbnailContent = this.ThumbnailBytes;
        return thumbnailContent != null && thumbnailContent.Length != 0;
      }
    }

    public bool HasPreviewBytes
    {
      get
      {
        byte[] preview = this.PreviewBytes;
        return preview != null && preview.Length != 0;
      }
    }

    public bool HasAuxiliaryBytes
    {
      get
      {
        byte[] auxiliary = this.AuxiliaryBytes;
        return auxiliary != null && auxiliary.Length != 0;
      }
    }

    public bool HasCustomBytes
    {
      get
      {
        byte[] custom = this.CustomBytes;
        return custom != null && custom.Length != 0;
      }
    }

    /// <summary>
    /// The document properties from here to Identifier are plain fields. ResetDocumentProperties
    /// clears them to empty strings, zero, false or DateTime.MinValue.
    /// </summary>
    public string Author
    {
      get => this.author;
      set => this.author = value;
    }

    public int Revision
    {
      get => this.revision;
      set => this.revision = value;
    }

    public int Pages
    {
      get => this.pages;
      set => this.pages = value;
    }

    public int Words
    {
      get => this.words;
      set => this.words = value;
    }

    public int Characters
    {
      get => this.characters;
      set => this.characters = value;
    }

    public string Company
    {
      get => this.company;
      set => this.company = value;
    }

    public int Lines
    {
      get => this.lines;
      set => this.lines = value;
    }

    public string Format
    {
      get => this.format;
      set => this.format = value;
    }

    public int Bytes
    {
      get => this.bytes;
      set => this.bytes = value;
    }

    public int Paragraphs
    {
      get => this.paragraphs;
      set => this.paragraphs = value;
    }

    public int HiddenSlides
    {
      get => this.hiddenSlides;
      set => this.hiddenSlides = value;
    }

    public int Notes
    {
      get => this.notes;
      set => this.notes = value;
    }

    public int MultimediaClips
    {
      get => this.multimediaClips;
      set => this.multimediaClips = value;
    }

    public int Presentations
    {
      get => this.presentations;
      set => this.presentations = value;
    }

    public bool IsShared
    {
      get => this.isShared;
      set => this.isShared = value;
    }

    public string Manager
    {
      get => this.manager;
      set => this.manager = value;
    }

    public string Category
    {
      get => this.category;
      set => this.category = value;
    }

    public bool IsLinked
    {
      get => this.isLinked;
      set => this.isLinked = value;
    }

    public int Slides
    {
      get => this.slides;
      set => this.slides = value;
    }

    public bool HasHyperlinks
    {
      get => this.hasHyperlinks;
      set => this.hasHyperlinks = value;
    }

    public string Subject
    {
      get => this.subject;
      set => this.subject = value;
    }

    public bool IsTemplate
    {
      get => this.isTemplate;
      set => this.isTemplate = value;
    }

    public string Keywords
    {
      get => this.keywords;
      set => this.keywords = value;
    }

    public string Title
    {
      get => this.title;
      set => this.title = value;
    }

    public string Description
    {
      get => this.description;
      set => this.description = value;
    }

    public string LastAuthor
    {
      get => this.lastAuthor;
      set => this.lastAuthor = value;
    }

    public string Comments
    {
      get => this.comments;
      set => this.comments = value;
    }

    public string Language
    {
      get => this.language;
      set => this.language = value;
    }

    public string Version
    {
      get => this.version;
      set => this.version = value;
    }

    public DateTime CreatedDate
    {
      get => this.createdDate;
      set => this.createdDate = value;
    }

    public DateTime ModifiedDate
    {
      get => this.modifiedDate;
      set => this.modifiedDate = value;
    }

    public DateTime PrintedDate
    {
      get => this.printedDate;
      set => this.printedDate = value;
    }

    public string Owner
    {
      get => this.owner;
      set => this.owner = value;
    }

    public string Location
    {
      get => this.location;
      set => this.location = value;
    }

    public string Tags
    {
      get => this.tags;
      set => this.tags = value;
    }

    public string Status
    {
      get => this.status;
      set => this.status = value;
    }

    public string Identifier
    {
      get => this.identifier;
      set => this.identifier = value;
    }

    /// <summary>
    /// Unlike the text properties above, this one is left alone by ResetDocumentProperties.
    /// </summary>
    public string Thumbnail
    {
      get => this.thumbnail;
      set => this.thumbnail = value;
    }

    public bool EnableCalculation
    {
      // This flag is the calculation engine's own IsAutoCalc. It is separate from AutoParse, which
      // reads the sheet model's IsAutoCalc.
      get => this.CalculationEngine.IsAutoCalc;
      set => this.CalculationEngine.IsAutoCalc = value;
    }

    /// <summary>
    /// Created on first read with this workbook passed in. CalculationEngine, FormulaTable,
    /// CellFormats and DataTable all reach through it, so reading any of them creates it.
    /// </summary>
    public WorkbookContext4 SheetModel => this.sheetModel = this.sheetModel ?? new WorkbookContext4(this);

    IWorkbookModel Workbook2.Model => (IWorkbookModel) this.SheetModel;

    public ISheetViewState CalculationEngine => this.SheetModel.CalcEngine;

    /// <summary>
    /// Same lazy pattern as the fields above, written as a conditional: the first read builds a
    /// WorkbookStyleManager and stores it.
    /// </summary>
    public IWorksheetModel RenderContext => this.renderContext == null ? (IWorksheetModel) (this.renderContext = (IWorksheetModel) new WorkbookStyleManager(this)) : this.renderContext;

    public IdentifiedCollection<object> CellValues
    {
      get => this.cellValues ?? (this.cellValues = new IdentifiedCollection<object>(this));
      set => this.cellValues = value;
    }

    public IdentifiedCollection<object> RowValues
    {
      get => this.rowValues ?? (this.rowValues = new IdentifiedCollection<object>(this));
      set => this.rowValues = value;
    }

    public IdentifiedCollection<ColumnSpec> StyleValues
    {
      get => this.styleValues ?? (this.styleValues = new IdentifiedCollection<ColumnSpec>(this));
      set => this.styleValues = value;
    }

    public IdentifiedCollection<StyleOverride> ColumnValues
    {
      get => this.columnValues ?? (this.columnValues = new IdentifiedCollection<StyleOverride>(this));
      set => this.columnValues = value;
    }

    public IdentifiedCollection<int> IntValues
    {
      get => this.intValues ?? (this.intValues = new IdentifiedCollection<int>(this));
      set => this.intValues = value;
    }

    public IdentifiedCollection<ElementStyle> ValidationValues
    {
      get => this.validationValues ?? (this.validationValues = new IdentifiedCollection<ElementStyle>(this));
      set => this.validationValues = value;
    }

    public IdentifiedCollection<IPointProperty> ValueCache
    {
      get => this.valueCache ?? (this.valueCache = new IdentifiedCollection<IPointProperty>(this));
      set => this.valueCache = value;
    }

    public SharedStringSink FormulaTable => this.SheetModel.StringTable;

    public RichTextStore CellFormats => this.SheetModel.SharedFormulas;

    public PhoneticStore DataTable => this.SheetModel.ArrayFormulas;

    public IDataSourceRegistry DataSources => this.dataSources = this.dataSources ?? (IDataSourceRegistry) new DataSourceManager();

    /// <summary>
    /// Visible and hidden sheets are kept in separate collections, and both are created on first
    /// read.
    /// </summary>
    public SheetCollection Sheets => this.sheets = this.sheets ?? new SheetCollection(this);

    internal SheetCollection HiddenSheets => this.hiddenSheets = this.hiddenSheets ?? new SheetCollection(this);

    public Worksheet3 ActiveSheet2
    {
      get => this.activeSheet;
      // Setting the current sheet again returns early. Otherwise the old sheet is deselected and
      // the new one selected before UpdateSheetIndex records the new tab position. Setting null
      // deselects the old sheet and leaves no sheet selected by this setter.
      set
      {
        if (this.activeSheet == value)
          return;
        if (this.activeSheet != null)
          this.activeSheet.SheetView.IsSelected = false;
        this.activeSheet = value;
        if (this.activeSheet != null)
          this.activeSheet.SheetView.IsSelected = true;
        this.UpdateSheetIndex();
      }
    }

    /// <summary>
    /// ActiveTab becomes the active sheet's position among all sheets (visible and hidden, ordered
    /// by ActiveRange), not its position in Sheets. IndexOf gives -1 when the sheet is not found.
    /// </summary>
    public void UpdateSheetIndex()
    {
      this.CurrentSheetView.ActiveTab = this.EnumerateSheets(false).ToList<Worksheet3>().IndexOf(this.ActiveSheet2);
      this.ClampFirstSheet();
    }

    /// <summary>
    /// This keeps the first tab shown from lying after the active tab. For example, FirstSheet 5
    /// with ActiveTab 2 moves FirstSheet to 2, while FirstSheet 1 with ActiveTab 2 is left alone.
    /// </summary>
    private void ClampFirstSheet()
    {
      if ((long) this.CurrentSheetView.FirstSheet <= this.CurrentSheetView.ActiveTab)
        return;
      this.CurrentSheetView.FirstSheet = (uint) this.CurrentSheetView.ActiveTab;
    }

    public bool IsCalculated
    {
      get => this.SheetModel.IsCalcDirty;
      set => this.SheetModel.IsCalcDirty = value;
    }

    /// <summary>
    /// SheetViewLists is never empty when read through its getter, so Last always has an entry, and
    /// the last view is the one treated as current.
    /// </summary>
    public global::BookViewModel CurrentSheetView => this.SheetViewLists.Items.Last<BookViewModel>();

    public BookViewCollection SheetViewLists
    {
      get
      {
        // A null or empty list is replaced by a new collection holding one default window view.
        // Assigning an empty collection through the setter therefore lasts only until the next
        // read.
        if (this.sheetViewLists == null || this.sheetViewLists.Items.Count == 0)
        {
          this.sheetViewLists = new BookViewCollection();
          this.sheetViewLists.Items.Add(new BookViewModel()
          {
            XWindow = 0,
            YWindow = 0,
            WindowWidth = 14370U,
            WindowHeight = 9585U
          });
        }
        return this.sheetViewLists;
      }
      set => this.sheetViewLists = value;
    }

    /// <summary>
    /// The workbook's own checker takes priority, and the shared LicenseChecker.Instance is used
    /// when none is set. The licence properties that follow go through it, except the two static
    /// ones, which always read the shared instance.
    /// </summary>
    internal LicenseChecker GetDescendants()
    {
      LicenseChecker checker = this.CalculationContextValue;
      return checker != null ? checker : LicenseChecker.Instance;
    }

    public bool IsExporting => this.GetDescendants().IsUsable;

    public int SheetCount => this.GetDescendants().StatusCode;

    public static int GlobalCalcCount => LicenseChecker.Instance.StatusCode;

    public bool IsPrinting => this.GetDescendants().IsEvaluationOver;

    public static bool GlobalFlag => LicenseChecker.Instance.CanEvaluate;

    /// <summary>
    /// The getter has side effects: each read first calls UseRow on the checker in effect and then
    /// reports IsRowLimitReached. IsLoaded below does the same with UseColumn and
    /// IsColumnLimitReached.
    /// </summary>
    public bool IsSaved
    {
      get
      {
        if (this.CalculationContextValue == null)
        {
          LicenseChecker.Instance.UseRow();
          return LicenseChecker.Instance.IsRowLimitReached;
        }
        this.CalculationContextValue.UseRow();
        return this.CalculationContextValue.IsRowLimitReached;
      }
    }

    public bool IsLoaded
    {
      get
      {
        if (this.CalculationContextValue == null)
        {
          LicenseChecker.Instance.UseColumn();
          return LicenseChecker.Instance.IsColumnLimitReached;
        }
        this.CalculationContextValue.UseColumn();
        return this.CalculationContextValue.IsColumnLimitReached;
      }
    }

    internal static void SetLicense(string key, object owner) => LicenseChecker.Instance.SetLicense(key, owner);

    internal static bool IsTrustedAssembly(object assembly) => LicenseChecker.Instance.IsTrustedAssembly(assembly);

    // Workbook.IsLicenseValid compares these two. The scheme that binds a licence key to the calling
    // assembly is in no part of the code, so GetLicenseKeyHash has nothing to compute and returns null:
    // no key ever matches, and the key-taking constructor and SetLicenseKey refuse every key
    // (ArgumentException). GetAssemblyKey never returns null, so null == null cannot pass the check.

    /// <summary>
    /// The assembly's public key token as lowercase hex, bytes in the order IsTrustedAssembly folds them;
    /// empty for an unsigned assembly or none.
    /// </summary>
    internal static string GetAssemblyKey(System.Reflection.Assembly assembly)
    {
      // The null-conditional operator turns a null assembly into a null token and so into the
      // empty string. Each byte becomes two lowercase hex digits, so the bytes 0x0A and 0xFF give
      // "0aff".
      byte[] token = assembly?.GetName().GetPublicKeyToken();
      return token == null ? string.Empty : string.Concat(token.Select(b => b.ToString("x2")));
    }

    internal static string GetLicenseKeyHash(string key) => null;

    internal static bool IsInternalLicense(string key) => LicenseChecker.Instance.IsInternalLicense(key);

    public void InsertSummarySheet(bool a)
    {
      // Automatic calculation is switched off while the sheet is built and switched back on in the
      // finally block. It is restored only when it was on at the start, including when an
      // exception escapes.
      bool enableCalculation = this.CalculationEngine.IsAutoCalc;
      if (enableCalculation)
        this.CalculationEngine.SetCalcOptions(false, false);
      try
      {
        // Appends a new sheet (index -1 is clamped to the end). Passing false for b means the
        // calculation engine is not told about the new sheet's position.
        Worksheet3 sheet = this.CreateSheet(-1, false, false);
        // Setting ActiveRange to the number of sheets enumerated, which already includes this one,
        // places it after every other sheet in the merged ordering.
        sheet.ActiveRange = this.EnumerateSheets(false).Count<Worksheet3>();
        if (this.Protection.LockWindows)
          sheet.SheetView.WindowProtected = true;
        // The sheet takes the watermark name only when no visible sheet already has it; otherwise
        // it keeps the SheetN name it was created with.
        if (this.Sheets[ResourceStrings.WatermarkWorksheetName2] == null)
          sheet.SetSheetName(ResourceStrings.WatermarkWorksheetName2, true);
        // All sheets are deselected first, so that after the ActiveSheet2 setter runs the new
        // sheet is the only one selected.
        foreach (Worksheet3 other in this.EnumerateSheets(false))
          other.SheetView.IsSelected = false;
        this.ActiveSheet2 = sheet;
        string text = (string) null;
        // The message is chosen from the licence status code. With 0 (no licence), a picks the
        // variant for an exceeded save count. A negative code is an evaluation licence, worded as
        // expired when IsPrinting (IsEvaluationOver) is set. Any positive code gives the expired
        // product licence text.
        if (this.SheetCount == 0)
        {
          if (a)
            text = ResourceFormatter.Format(ResourceStrings.WatermarkNoLicenseExceedSaveNumber2);
          else
            text = ResourceFormatter.Format(ResourceStrings.WatermarkNoLicense2);
        }
        else if (this.SheetCount < 0)
        {
          if (this.IsPrinting)
            text = ResourceFormatter.Format(ResourceStrings.WatermarkEvaluationLicenseExpired2);
          else
            text = ResourceFormatter.Format(ResourceStrings.WatermarkEvaluationLicense2);
        }
        else
          text = ResourceFormatter.Format(ResourceStrings.WatermarkProductLicenseExpired2);
        // The text is written to the cell at row 5, column 3, the first two arguments of the
        // merged range, so it lands in the merge's anchor cell.
        CellRange4 a1 = new CellRange4(5, 3, 10, 16);
        sheet.AddMerge(a1);
        sheet.SetText(5, 3, text, true, false);
        // Each part of the format is marked in AppliedFlags, and each border side in EdgeFlags;
        // only the parts flagged here are applied to the range.
        CellFormat3 buf = new CellFormat3();
        buf.Border = new CellBorders();
        buf.AppliedFlags |= StyleParts.Border;
        BorderEdge hfs = new BorderEdge();
        hfs.LineStyle = BorderLineStyle.MediumDashed;
        hfs.PartFlags |= BorderParts.Style;
        buf.Border.TopBorder = hfs;
        buf.Border.BottomBorder = hfs;
        buf.Border.LeftBorder = hfs;
        buf.Border.RightBorder = hfs;
        buf.Border.EdgeFlags |= BorderEdges.Top;
        buf.Border.EdgeFlags |= BorderEdges.Bottom;
        buf.Border.EdgeFlags |= BorderEdges.Left;
        buf.Border.EdgeFlags |= BorderEdges.Right;
        buf.Alignment = new CellAlignment2();
        buf.AppliedFlags |= StyleParts.Alignment;
        buf.Alignment.HorizontalAlign = HorizontalAlignment.Center;
        buf.Alignment.VerticalAlign = VerticalAlignment.Center;
        buf.Alignment.WrapText = true;
        buf.Alignment.AppliedFlags |= CellAlignmentParts.HAlignment;
        buf.Alignment.AppliedFlags |= CellAlignmentParts.VAlignment;
        buf.Alignment.AppliedFlags |= CellAlignmentParts.WrapText;
        sheet.ApplyRangeUpdate(new List<CellRange4>()
        {
          a1
        }, buf, true);
        sheet.SheetView.ShowGridlines = false;
      }
      finally
      {
        if (enableCalculation)
          this.CalculationEngine.SetCalcOptions(true, false);
      }
    }

    /// <summary>
    /// CustomViews and this list are created with the instance. CustomDocumentProperties is created
    /// on first read instead.
    /// </summary>
    public List<string> BuiltInDocumentProperties => this.builtInProperties;

    public List<CustomDocumentProperty> CustomDocumentProperties => this.customProperties = this.customProperties ?? new List<CustomDocumentProperty>();

    public List<CustomViewInfo> CustomViews => this.customViews;

    /// <summary>
    /// Runs once per process before the type is first used. It sets up the logger and registers
    /// sixteen formula functions: eleven barcode functions, four sparkline functions and one text
    /// format function.
    /// </summary>
    static WorkbookDocument()
    {
      WorkbookDocument.logger = LogHelper.GetLogger<WorkbookDocument>();
      GrapeCity.Documents.Excel.Functions.FunctionTable.Register(new FormulaFunction[11]
      {
        (FormulaFunction) new BarcodeQrCodeFunction(),
        (FormulaFunction) new BarcodeDataMatrixFunction(),
        (FormulaFunction) new BarcodePdf417Function(),
        (FormulaFunction) new BarcodeEan13Function(),
        (FormulaFunction) new BarcodeEan8Function(),
        (FormulaFunction) new BarcodeCodabarFunction(),
        (FormulaFunction) new BarcodeCode39Function(),
        (FormulaFunction) new BarcodeCode49Function(),
        (FormulaFunction) new BarcodeCode93Function(),
        (FormulaFunction) new BarcodeCode128Function(),
        (FormulaFunction) new Gs1128BarcodeBuilder()
      });
      GrapeCity.Documents.Excel.Functions.FunctionTable.Register(new FormulaFunction[4]
      {
        (FormulaFunction) new CascadeSparklineFunction(),
        (FormulaFunction) new LineSparklineFunction(),
        (FormulaFunction) new ColumnSparklineFunction(),
        (FormulaFunction) new WinLossSparklineFunction()
      });
      GrapeCity.Documents.Excel.Functions.FunctionTable.Register(new FormulaFunction[1]
      {
        (FormulaFunction) new GrapeCity.Documents.Excel.Functions.TextFormatFunction()
      });
    }

    /// <summary>
    /// A null b is replaced with the InvariantFormats.f default. Every construction also replaces
    /// the process-wide GlobalStyleStore.Current with a new ControlFinder.
    /// </summary>
    public WorkbookDocument(IViewProvider a, InvariantFormats b = null)
    {
      this.hostInfo = a;
      this.culture = b;
      if (this.culture == null)
        this.culture = InvariantFormats.f;
      GlobalStyleStore.Current = (IShapeValidator) new ControlFinder();
    }

    /// <summary>
    /// Copies only the host, culture and licence checker. Sheets, properties, links and styles all
    /// start empty in the copy.
    /// </summary>
    public WorkbookDocument CloneEmpty() => new WorkbookDocument(this.hostInfo, this.culture)
    {
      CalculationContextValue = this.CalculationContextValue
    };

    IEnumerable<Worksheet4> Workbook2.GetSheets(bool a)
    {
      foreach (Worksheet3 sheet in this.EnumerateSheets(a))
        yield return (Worksheet4) sheet;
    }

    /// <summary>
    /// Each sheet is followed by its PreviousSheet and NextSheet when includeLinked is true.
    /// Visible and hidden sheets are sorted together by ActiveRange only when hidden sheets exist;
    /// otherwise Sheets order is returned as is. For example, visible A (0) and C (2) with hidden B
    /// (1) give A, B, C.
    /// </summary>
    public IEnumerable<Worksheet3> EnumerateSheets(bool includeLinked)
    {
      List<Worksheet3> allSheets = new List<Worksheet3>();
      foreach (Worksheet3 sheet in (IEnumerable<Worksheet3>) this.Sheets)
      {
        allSheets.Add(sheet);
        if (includeLinked)
        {
          if (sheet.PreviousSheet != null)
            allSheets.Add(sheet.PreviousSheet);
          if (sheet.NextSheet != null)
            allSheets.Add(sheet.NextSheet);
        }
      }
      if (this.HiddenSheets.Count > 0)
      {
        foreach (Worksheet3 sheet in (IEnumerable<Worksheet3>) this.HiddenSheets)
        {
          allSheets.Add(sheet);
          if (includeLinked)
          {
            if (sheet.PreviousSheet != null)
              allSheets.Add(sheet.PreviousSheet);
            if (sheet.NextSheet != null)
              allSheets.Add(sheet.NextSheet);
          }
        }
        // OrderBy is a stable sort, so sheets with equal ActiveRange keep their collection order,
        // with visible sheets ahead of hidden ones.
        return (IEnumerable<Worksheet3>) allSheets.OrderBy<Worksheet3, int>((Func<Worksheet3, int>) (item => item.ActiveRange), (IComparer<int>) new WorkbookDocument.IntAscendingComparer()).ToList<Worksheet3>();
      }
      return (IEnumerable<Worksheet3>) allSheets;
    }

    /// <summary>
    /// Same merge as EnumerateSheets without linked sheets. A new list is returned on each call, so
    /// changing it does not change the workbook.
    /// </summary>
    public List<Worksheet3> GetAllSheets()
    {
      List<Worksheet3> allSheets = new List<Worksheet3>();
      foreach (Worksheet3 sheet in (IEnumerable<Worksheet3>) this.Sheets)
        allSheets.Add(sheet);
      if (this.HiddenSheets.Count > 0)
      {
        foreach (Worksheet3 sheet in (IEnumerable<Worksheet3>) this.HiddenSheets)
          allSheets.Add(sheet);
        return allSheets.OrderBy<Worksheet3, int>((Func<Worksheet3, int>) (item => item.ActiveRange), (IComparer<int>) new WorkbookDocument.IntAscendingComparer()).ToList<Worksheet3>();
      }
      return allSheets;
    }

    public double GetPageWidth(ExportFormat a)
    {
      ISheetCore layout = this.RenderContext.Layout;
      // For PDF output with LayoutFlags present and enabled, the default digit width is measured
      // for the screen and converted with FormulaUtil.PointsToPixels. In every other case it is
      // measured for the requested format.
      return a == ExportFormat.Pdf && this.LayoutFlags != null && this.LayoutFlags.Enabled ? FormulaUtil.PointsToPixels(layout.GetDefaultDigitWidth(ExportFormat.Screen, this.GraphicsInfo), -1) : layout.GetDefaultDigitWidth(a, this.GraphicsInfo);
    }

    /// <summary>
    /// RefreshLayout and ResumeLayout map to BeginManualCalc and EndManualCalc on the engine and
    /// are meant to be called as a pair.
    /// </summary>
    public void RefreshLayout() => this.CalculationEngine.BeginManualCalc();

    public void ResumeLayout() => this.CalculationEngine.EndManualCalc();

    public void ApplyLayout() => this.SheetModel.CommitAll();

    public Worksheet3 CreateSheet(int a, bool b = true, bool c = false, bool d = true)
    {
      // c selects a "ChartN" name instead of "SheetN". The new sheet's Scale is one above the
      // highest Scale among existing sheets: with Scales 1 and 4 the new sheet gets 5.
      string sheetName = this.NextSheetName(c);
      int maxSheetId = this.CountSheets() + 1;
      return this.InsertSheetInternal(a, maxSheetId, sheetName, b, d);
    }

    /// <summary>
    /// Inserts an already built sheet. Unlike InsertSheetInternal this runs without a calculation
    /// scope, and ActiveTab is set from the active sheet's Index rather than from its position in
    /// GetAllSheets.
    /// </summary>
    public Worksheet3 InsertSheetAt(int a, Worksheet3 b)
    {
      b.Scale = this.CountSheets() + 1;
      if (a < 0 || a > this.Sheets.Count)
        a = this.Sheets.Count;
      // ActiveRange is computed before the insert, because NextSheetIndex reads the current Sheets
      // list to find the neighbour at position a.
      b.ActiveRange = this.NextSheetIndex(a);
      this.Sheets.Insert(a, b);
      if (this.ActiveSheet2 == null)
      {
        this.ActiveSheet2 = b;
        b.SheetView.IsSelected = true;
      }
      else
        b.SheetView.IsSelected = false;
      this.CurrentSheetView.ActiveTab = this.ActiveSheet2.Index;
      this.ClampFirstSheet();
      // Dictionary.Add throws ArgumentException when two sheet names differ only in case, since
      // the map ignores case.
      Dictionary<string, int> dictionary = new Dictionary<string, int>((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase);
      for (int index = 0; index < this.Sheets.Count; ++index)
        dictionary.Add(this.Sheets[index].Name, index);
      if (this.CalculationEngine != null)
        this.CalculationEngine.UpdateSheetIndexes(a, b.Name, dictionary);
      return b;
    }

    public Worksheet3 InsertSheetInternal(int a, int b, string c, bool d = true, bool e = true)
    {
      // Everything here runs inside a calculation scope that the using statement disposes of at
      // the end, including when an exception is thrown.
      using (this.CalculationEngine.CreateCalcScope(true, true))
      {
        Worksheet3 sheet = new Worksheet3();
        this.CountSheets();
        if (a < 0 || a > this.Sheets.Count)
          a = this.Sheets.Count;
        sheet.ActiveRange = this.NextSheetIndex(a);
        // Pending sheet model updates are run before the sheet enters the collection, and the name
        // is set only after the insert.
        this.SheetModel.RunPendingUpdates();
        this.Sheets.Insert(a, sheet);
        sheet.SetSheetName(c, true);
        sheet.Scale = b;
        if (this.ActiveSheet2 == null)
        {
          this.ActiveSheet2 = sheet;
          sheet.SheetView.IsSelected = true;
        }
        else
          sheet.SheetView.IsSelected = false;
        this.CurrentSheetView.ActiveTab = this.GetAllSheets().IndexOf(this.ActiveSheet2);
        this.ClampFirstSheet();
        // The name map is built when either flag is set, but it is passed to the calculation
        // engine only when d is set.
        if (e | d)
        {
          Dictionary<string, int> dictionary = new Dictionary<string, int>((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase);
          for (int index = 0; index < this.Sheets.Count; ++index)
            dictionary.Add(this.Sheets[index].Name, index);
          if (d && this.CalculationEngine != null)
            this.CalculationEngine.UpdateSheetIndexes(a, c, dictionary);
        }
        return sheet;
      }
    }

    /// <summary>
    /// Adds blank sheets until index a exists, then names the sheet at a. For example, a = 2 on an
    /// empty workbook adds three sheets. ActiveRange, Scale, the active sheet and the calculation
    /// engine are left untouched.
    /// </summary>
    public Worksheet3 EnsureSheetAt(int a, string b)
    {
      SheetCollection sheetCollection = this.Sheets;
      while (sheetCollection.Count <= a)
        sheetCollection.Add(new Worksheet3());
      Worksheet3 sheet = sheetCollection[a];
      sheet.SetSheetName(b, true);
      return sheet;
    }

    /// <summary>
    /// Returns the ActiveRange value for a sheet about to be inserted at visible position a, and
    /// shifts the ActiveRange of the sheets that will follow it. Example: merged order A(0), hidden
    /// B(1), C(2); inserting at visible position 1 (before C) returns 2 and moves C to 3.
    /// </summary>
    private int NextSheetIndex(int a)
    {
      List<Worksheet3> allSheets = this.GetAllSheets();
      // With no visible sheets nothing is shifted. The new value is -1 when there are no sheets at
      // all, and one past the last hidden sheet otherwise.
      if (this.Sheets.Count == 0)
        return allSheets.Count == 0 ? -1 : allSheets[allSheets.Count - 1].ActiveRange + 1;
      int num1 = -1;
      int num2 = allSheets.Count;
      if (a < this.Sheets.Count)
      {
        Worksheet3 sheet = this.Sheets[a];
        num2 = allSheets.IndexOf(sheet);
        num1 = sheet.ActiveRange;
      }
      else
      {
        // When inserting past the end, the new value follows the last visible sheet, and only the
        // hidden sheets after it in the merged order are shifted up.
        Worksheet3 sheet = this.Sheets[this.Sheets.Count - 1];
        num2 = allSheets.IndexOf(sheet) + 1;
        num1 = sheet.ActiveRange + 1;
      }
      for (int index = num2; index < allSheets.Count; ++index)
        allSheets[index].ActiveRange = allSheets[index].ActiveRange + 1;
      return num1;
    }

    public void RemoveSheet(int a)
    {
      using (this.CalculationEngine.CreateCalcScope(true, true))
      {
        // An index outside Sheets does nothing. Removing the last sheet whose Visibility is
        // Visible throws InvalidOperationException, and nothing has been changed by then.
        if (a < 0 || a >= this.Sheets.Count)
          return;
        List<int> intList = this.VisibleSheetIndexes();
        intList.Remove(a);
        if (intList.Count == 0)
          throw new InvalidOperationException(ResourceStrings.ExceptionNoVisibleSheet2);
        Worksheet3 sheet = this.Sheets[a];
        string sheetName = sheet.Name;
        // nextSheetName holds the name of the sheet before the removed one and previousSheetName
        // the name of the one after; both stay null at the ends. The name map is taken before
        // removal, so it still lists the removed sheet.
        string nextSheetName = (string) null;
        string previousSheetName = (string) null;
        if (a > 0)
          nextSheetName = this.Sheets[a - 1].Name;
        if (a < this.Sheets.Count - 1)
          previousSheetName = this.Sheets[a + 1].Name;
        Dictionary<string, int> dictionary = new Dictionary<string, int>((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase);
        for (int index = 0; index < this.Sheets.Count; ++index)
          dictionary.Add(this.Sheets[index].Name, index);
        HashSet<int> intSet = new HashSet<int>();
        // The unique ids of the sheet's tables are collected so that shapes bound to those tables
        // can be found below, and each table's name is dropped from the engine's names.
        foreach (TableModel table in sheet.Tables.Tables)
        {
          if (table.UniqueId >= 0)
            intSet.Add(table.UniqueId);
          this.CalculationEngine.Workbook.RemoveByName(table.Name);
        }
        // Reads the drawingObjects field, so no drawing host is created just to be searched.
        // Shapes are visited from the end because items are removed during the loop.
        ShapeCollectionBase od = this.drawingObjects?.Shapes;
        if (od != null)
        {
          for (int index = od.Count - 1; index >= 0; --index)
          {
            ShapeItem shapeItem = ((IList<ShapeItem>) od)[index];
            if (shapeItem.TableIndex >= 0 && intSet.Contains(shapeItem.TableIndex))
            {
              this.CalculationEngine.Workbook.RemoveByName(shapeItem.Name);
              od.Remove(shapeItem);
            }
          }
        }
        // A signature whose shape object is one of this sheet's shapes (same reference) is marked
        // PendingRemove, and RemovePending then drops every marked signature at once.
        foreach (SignatureShape signatureShape in this.Signatures)
        {
          if (signatureShape.HasShape)
          {
            PictureShape2 f = signatureShape.Shape;
            if (f.LifecycleState != PictureShape2.SignaturesCollectionSynchronizationState.PendingRemove)
            {
              foreach (ShapeBase shape in sheet.Shapes)
              {
                if ((object) f == (object) shape)
                  f.LifecycleState = PictureShape2.SignaturesCollectionSynchronizationState.PendingRemove;
              }
            }
          }
        }
        this.Signatures.RemovePending();
        // This expects ActiveSheet2 to be set. When the removed sheet is active, the next sheet
        // becomes active, or the previous one when it is last, or none when it is the only sheet.
        if (this.ActiveSheet2.Index == a)
        {
          if (this.Sheets.Count == 1)
            this.ActiveSheet2 = (Worksheet3) null;
          else if (a == this.Sheets.Count - 1)
            this.ActiveSheet2 = this.Sheets[a - 1];
          else
            this.ActiveSheet2 = this.Sheets[a + 1];
        }
        this.Sheets.RemoveAt(a);
        if (this.CalculationEngine == null)
          return;
        this.CalculationEngine.UpdateReferences(sheetName, nextSheetName, previousSheetName, dictionary);
      }
    }

    /// <summary>
    /// Returns the highest Scale (sheet id) over visible and hidden sheets, not their number:
    /// Scales 1, 2 and 7 give 7. An empty workbook gives 0.
    /// </summary>
    public int CountSheets()
    {
      int num = 0;
      foreach (Worksheet3 sheet in this.EnumerateSheets(false))
      {
        if (sheet.Scale > num)
          num = sheet.Scale;
      }
      return num;
    }

    /// <summary>
    /// Returns the highest table uniqueId on visible sheets only; it is 0 when there are no tables
    /// or every id is at most 0.
    /// </summary>
    public int MaxTableId()
    {
      int num = 0;
      foreach (Worksheet3 sheet in (IEnumerable<Worksheet3>) this.Sheets)
      {
        foreach (TableModel table in sheet.Tables.Tables)
        {
          if (table.uniqueId > num)
            num = table.uniqueId;
        }
      }
      return num;
    }

    /// <summary>
    /// The counter is advanced only past names that are taken. With Sheet1 and Sheet2 present and
    /// the counter at 1, it tries Sheet1 and Sheet2, stops at 3 and returns "Sheet3". Only the
    /// visible collection is checked.
    /// </summary>
    private string NextSheetName(bool a = false)
    {
      while (true)
      {
        string candidate = a ? "Chart" + this.nextChartNumber.ToString() : "Sheet" + this.nextSheetNumber.ToString();
        if (this.Sheets[candidate] == null)
          return candidate;
        if (a)
          ++this.nextChartNumber;
        else
          ++this.nextSheetNumber;
      }
    }

    public void SetAutoCalc(bool a) => this.CalculationEngine.RecalcAll(a);

    public void CalculateAll() => this.CalculationEngine.CalcAll();

    /// <summary>
    /// Every visible sheet's formula ids are updated with null. The style manager's cached styles
    /// are cleared only when a is false.
    /// </summary>
    public void ResetDirtyFlags(bool a)
    {
      foreach (Worksheet3 sheet in (IEnumerable<Worksheet3>) this.Sheets)
        sheet.CellData.UpdateFormulaIds(null);
      if (a)
        return;
      this.RenderContext.ClearStyles();
    }

    /// <summary>
    /// Shared indices are remapped and gridlines set before the selection saved by
    /// StoreSelectedSheets is applied again.
    /// </summary>
    public void ReloadSheets()
    {
      this.SheetModel.RemapSharedIndices(true);
      this.RenderContext.SetGridlines(true, false);
      this.ApplySelectedSheets();
    }

    /// <summary>
    /// Covers hidden sheets too. A sheet whose name is not in the set is deselected, so an empty
    /// set clears every selection.
    /// </summary>
    private void ApplySelectedSheets()
    {
      foreach (Worksheet3 sheet in this.EnumerateSheets(false))
      {
        bool flag = this.SelectedSheetNames.Contains(sheet.Name);
        sheet.SheetView.IsSelected = flag;
      }
    }

    /// <summary>
    /// The set is cleared first, then refilled from the visible collection only.
    /// </summary>
    public void StoreSelectedSheets()
    {
      HashSet<string> names = this.SelectedSheetNames;
      names.Clear();
      foreach (Worksheet3 sheet in (IEnumerable<Worksheet3>) this.Sheets)
      {
        if (sheet.SheetView.IsSelected)
          names.Add(sheet.Name);
      }
    }

    public CellFormat3 GetSheetFormat(int a) => this.RenderContext.Layout.GetCellStyle(a);

    public int GetSheetCount() => this.RenderContext.GetUsedRowCount();

    public void SetSheetProperty(string a, FormatRecord b) => this.RenderContext.SetNamedStyle(a, b);

    public bool HasSheetProperty(string a) => this.RenderContext.HasNamedStyle(a);

    /// <summary>
    /// Runs before the named styles change: each sheet writes its batched cell styles while the old
    /// styles still resolve, and drops its cached format.
    /// </summary>
    public void ReleaseSheets()
    {
      foreach (Worksheet3 sheet in (IEnumerable<Worksheet3>) this.Sheets)
        sheet.ResetRange();
    }

    public void ClearCalcState() => this.CalculationEngine.ResetCache();

    public void ClearSheets() => this.Sheets.Clear();

    public FormatRecord GetStyle(string a) => this.RenderContext.GetStyleByName(a);

    public FormatRecord GetStyle(int a) => this.RenderContext.GetRowStyle(a);

    public bool SetSheetByName(string a, FormatRecord b)
    {
      // A null b is replaced by the row style at index 0. b is then changed in place: its Name
      // becomes a and its NumberFormatId -1, and the result of ContainsStyle(b) is returned.
      if (b == null)
        b = this.GetStyle(0);
      b.Name = a;
      b.NumberFormatId = -1;
      return this.RenderContext.ContainsStyle(b);
    }

    public bool HasSheetName(string a) => this.RenderContext.RemoveStyle(a);

    /// <summary>
    /// Uses the workbook's Culture, whereas GetFontByName near the end passes InvariantFormats.e.
    /// </summary>
    public IFormatter GetFontMetrics(string a) => this.RenderContext.FormatCache.GetFormatter(a, this.Culture);

    /// <summary>
    /// Positions are into Sheets, and only sheets whose Visibility is exactly Visible are listed.
    /// </summary>
    public List<int> VisibleSheetIndexes()
    {
      List<int> intList = new List<int>();
      for (int index = 0; index < this.Sheets.Count; ++index)
      {
        if (this.Sheets[index].Visible == Visibility.Visible)
          intList.Add(index);
      }
      return intList;
    }

    public void ApplyZoom(double? a)
    {
      // Without a value, the width of the default cell style's font is measured for the screen and
      // used for every sheet.
      if (!a.HasValue)
      {
        CellFormat3 defaultStyle = this.RenderContext.Layout.GetCellStyle(0);
        a = new double?(FormulaUtil.MeasureFontWidth(defaultStyle.Font.Name, defaultStyle.Font.Size, ExportFormat.Screen));
      }
      foreach (Worksheet3 sheet in (IEnumerable<Worksheet3>) this.Sheets)
      {
        // The runs are cloned before the axis is cleared, so the old values survive to be
        // converted and written back segment by segment. The first axis converts through
        // PointsToPixels; the second goes through ToColumnWidth and UnquantizeSize using the font
        // width a.
        RangeMap<double> oo1 = sheet.ColumnAxis.RawSizeRuns.Clone();
        sheet.ColumnAxis.RawSizeRuns.Clear();
        sheet.ColumnSize = FormulaUtil.PointsToPixels(oo1.DefaultValue, -1);
        if (sheet.ColumnSize != sheet.ColumnAxis.ScreenDefaultSize)
          sheet.ColumnAxis.UsesCustomDefault = true;
        foreach (TaggedSpan<double> oe in (IEnumerable<TaggedSpan<double>>) oo1)
        {
          double d1 = FormulaUtil.PointsToPixels(oe.Tag, -1);
          sheet.ColumnAxis.RawSizeRuns.AddSegment(new TaggedSpan<double>()
          {
            Start = oe.Start,
            End = oe.End,
            Tag = d1
          }, true);
        }
        RangeMap<double> oo2 = sheet.ColumnAxis2.SizeRuns.Clone();
        sheet.ColumnAxis2.SizeRuns.Clear();
        // The conversions read ColumnAxis2.IsDefaultSize as it stood before this call; the flag is
        // recomputed only after all runs are rewritten.
        sheet.DefaultColumnWidth2 = FormulaUtil.ToColumnWidth(oo2.DefaultValue, a.Value, sheet.ColumnAxis2.IsDefaultSize);
        foreach (TaggedSpan<double> oe in (IEnumerable<TaggedSpan<double>>) oo2)
        {
          double d1 = SheetAxis.UnquantizeSize(oe.Tag, a.Value, sheet.ColumnAxis2.IsDefaultSize);
          sheet.ColumnAxis2.SizeRuns.AddSegment(new TaggedSpan<double>()
          {
            Start = oe.Start,
            End = oe.End,
            Tag = d1
          }, true);
        }
        // The default-size flags are recomputed by exact double comparison with the screen default
        // size.
        sheet.ColumnAxis.IsDefaultSize = sheet.ColumnSize == sheet.ColumnAxis.ScreenDefaultSize;
        sheet.ColumnAxis2.IsDefaultSize = sheet.DefaultColumnWidth2 == sheet.ColumnAxis2.ScreenDefaultSize;
      }
    }

    IList<IWorksheet2> IWorkbook2.Worksheets => (IList<IWorksheet2>) this.Sheets;

    IWorksheet2 IWorkbook2.ActiveSheet
    {
      get => (IWorksheet2) this.ActiveSheet2;
      set => this.ActiveSheet2 = value as Worksheet3;
    }

    public object NamedStyleTable => this.RenderContext.Layout.NameStyleTable;

    /// <summary>
    /// kv is the number of external links; kw below stores the linkOption flag, which
    /// IWorkbook2.IsDirty also reads and writes.
    /// </summary>
    public int kv => this.ExternalLinks.Count;

    public bool kw
    {
      get => this.linkOption;
      set => this.linkOption = value;
    }

    Worksheet5 Workbook3.ActiveSheet => this.ActiveSheet2 == null ? (Worksheet5) null : this.ActiveSheet2.CellData;

    bool Workbook3.IsReadOnlyBook => this.TemplateSettingsValue.b;

    // workbookPr's date1904, as the xlsx reader stores it.
    bool Workbook3.Uses1904Dates => this.Shapes.Date1904;

    /// <summary>
    /// 1 when the workbook uses the 1904 date system, 0 otherwise.
    /// </summary>
    int Workbook3.DateSystem => this.Shapes.Date1904 ? 1 : 0;

    bool Workbook3.HasSheet(string a) => this.Sheets[a] != null;

    /// <summary>
    /// Both members go through RemapExternalLink, which casts b to WorkbookDocument; any other
    /// implementation throws InvalidCastException.
    /// </summary>
    int Workbook3.CompareBookOrder(int a, Workbook3 b) => this.RemapExternalLink(a, (object) b);

    int Workbook3.MapExternalId(int a, Workbook2 b) => this.RemapExternalLink(a, (object) b);

    void Workbook3.ApplyNumberFormats(int a, RunList<string> b) => this.ApplyCellStrings(a, b);

    /// <summary>
    /// Both interfaces add b to the sheet model's object table, passing a as the second argument.
    /// </summary>
    int Workbook3.RegisterObject(int a, object b) => this.SheetModel.ObjectTable.Add(b, a);

    int Workbook2.RegisterObject(int a, object b) => this.SheetModel.ObjectTable.Add(b, a);

    object Workbook2.Services => (object) this;

    void Workbook2.BeginUpdate() => this.CalculationEngine.BeginBatch();

    void Workbook2.EndUpdate() => this.CalculationEngine.EndBatch();

    FormatRecord IWorkbook2.FindFormatRecord(string a) => this.GetStyle(a);

    FormatRecord IWorkbook2.FindFormatRecord(int a) => this.GetStyle(a);

    bool IWorkbook2.IsDirty
    {
      get => this.kw;
      set => this.kw = value;
    }

    void IWorkbook2.RefreshFonts() => this.RunPendingUpdates();

    SheetList Workbook3.Worksheets => (SheetList) this.Sheets;

    SheetList Workbook3.AllSheets => (SheetList) this.HiddenSheets;

    CellReference Workbook3.ResolveReference(int a, string b, string c)
    {
      // a is a link number counted from 1. Numbers beyond the list give an error reference without
      // a lookup.
      if (a > this.ExternalLinks.Count)
        return new CellReference()
        {
          Flags = ReferenceFlags.Error
        };
      ViewState2 jbToMatch;
      // An empty sheet name looks c up as a defined name of the linked workbook; otherwise it is
      // looked up through that sheet's CalculationOptions. A missing sheet passes null to
      // GetNameReference.
      if (string.IsNullOrEmpty(b))
      {
        jbToMatch = this.ExternalLinks[a - 1].FindDefinedName(c);
      }
      else
      {
        Worksheet3 sheet = this.ExternalLinks[a - 1].FindSheet(b);
        jbToMatch = sheet == null ? (ViewState2) null : sheet.CalculationOptions.FindSheet(c);
      }
      CellReference reference = this.CalculationEngine.GetNameReference(jbToMatch);
      reference.SheetIndex = a;
      return reference;
    }

    /// <summary>
    /// Delegates to the linked workbook's own ResolveTableReference and then stamps the link number
    /// on the result. Unlike ResolveReference, it makes no range check on a.
    /// </summary>
    CellReference Workbook3.ResolveAreaRef(int a, string b, TableRegion2 c, string d, string e, out int f, out int g)
    {
      CellReference reference = this.ExternalLinks[a - 1].Workbook.ResolveTableReference(b, c, d, e, out f, out g);
      reference.SheetIndex = a;
      return reference;
    }

    /// <summary>
    /// a is a 0-based list index here. A null link path is treated as empty, which resolves to this
    /// workbook's own Path.
    /// </summary>
    private string GetLinkDirectory(int a)
    {
      string hyperlinkTarget = this.ExternalLinks[a].Path ?? string.Empty;
      return this.ResolveLinkPath(hyperlinkTarget);
    }

    private string ResolveLinkPath(string a)
    {
      if (a == null)
        return string.Empty;
      // Removes six characters, the five of "file:" and the one after them: "file:/docs/a.xlsx"
      // becomes "docs/a.xlsx".
      if (a.StartsWith("file:", StringComparison.Ordinal))
        a = a.Substring(6);
      string str = string.Empty;
      if (!string.IsNullOrEmpty(a))
        str = FileSystemPaths.GetPathRoot(a) ?? string.Empty;
      // A path with a root other than the bare separator is returned unchanged. A path rooted at
      // the bare separator takes the workbook Path's root when that root is a real one.
      if (!string.IsNullOrEmpty(str))
      {
        if (str != FileSystemPaths.PathSeparator.ToString())
          return a;
        string d = FileSystemPaths.GetPathRoot(this.Path);
        return string.IsNullOrEmpty(d) || d == FileSystemPaths.PathSeparator.ToString() ? a : FileSystemPaths.Combine(d, a.Substring(1));
      }
      // A path with no root is read relative to this workbook's Path.
      return FileSystemPaths.Combine(this.Path ?? string.Empty, a);
    }

    /// <summary>
    /// a is a 0-based index. b asks for the bracketed form used in formulas. For an external link
    /// named b.xlsx in directory D, b = true gives Combine(D, "[b.xlsx]"), and b = false gives
    /// Combine(D, "b.xlsx").
    /// </summary>
    public string GetLinkName(int a, bool b, string c)
    {
      string fileName = this.ExternalLinks[a].FileName;
      if (this.ExternalLinks[a].IsInternal)
      {
        if (b)
        {
          ExternalLinkContext link = this.ExternalLinks[a];
          // An internal link prints as nothing when c equals the file name and is also the name of
          // the link's first sheet; otherwise it prints as "[file]".
          return c == fileName && link.SheetCount > 0 && c == link.GetSheetName(0) ? string.Empty : "[" + fileName + "]";
        }
        return fileName;
      }
      if (b)
        fileName = "[" + fileName + "]";
      return FileSystemPaths.Combine(this.GetLinkDirectory(a), fileName);
    }

    string Workbook3.GetSheetNameAt(int a, string b)
    {
      // Here a is taken as 0-based, unlike GetSheetAt below, which decrements it. A negative a
      // names this workbook, and an empty Name gives null.
      if (a >= 0)
        return this.GetLinkName(a, true, b);
      return string.IsNullOrEmpty(this.Name) ? (string) null : this.Name;
    }

    IWorksheet3 Workbook3.GetSheetAt(int a, string b)
    {
      // a is 1-based, so it is converted before the range check. A missing or null link gives
      // null.
      --a;
      if (a < 0 || a >= this.ExternalLinks.Count)
        return (IWorksheet3) null;
      if (this.ExternalLinks[a] == null)
        return (IWorksheet3) null;
      Worksheet3 sheet = this.ExternalLinks[a].FindSheet(b);
      return sheet == null ? (IWorksheet3) null : (IWorksheet3) sheet.CellData;
    }

    /// <summary>
    /// Maps link number a of this workbook to a link number in workbook b, adding a copy of the
    /// link to b when b has none with the same bracketed name. A number beyond this workbook's
    /// links is returned unchanged. A found link returns its 0-based index plus 1.
    /// </summary>
    public int RemapExternalLink(int a, object b)
    {
      if (a > this.ExternalLinks.Count)
        return a;
      string sourceString = this.GetLinkName(a - 1, true, string.Empty);
      int num = ((WorkbookDocument) b).FindExternalLink(sourceString, false);
      if (num >= 0)
        return num + 1;
      ExternalLinkContext link = this.ExternalLinks[a - 1].Clone();
      if (link != null)
      {
        ((WorkbookDocument) b).ExternalLinks.Add(link);
        link.FullPath = sourceString;
      }
      // After the copy is appended, b's link count is the 1-based number of the new link.
      return ((WorkbookDocument) b).ExternalLinks.Count;
    }

    /// <summary>
    /// Written from its one caller, FormCellLinkHelper.ResolveRangeReference, which passes the
    /// 1-based link number of a reference into another workbook, false and the sheet name, and
    /// does not use the result: taken as resolving that link to its path through GetLinkName
    /// (b: bracketed). A number outside the links gives null, as GetSheetAt does.
    /// </summary>
    public string ResolveExternalWorkbook(int a, bool b, string c)
    {
      if (a < 1 || a > this.ExternalLinks.Count)
        return (string) null;
      return this.GetLinkName(a - 1, b, c);
    }

    /// <summary>
    /// Passing true creates a link when none matches, and the result is a 0-based list index.
    /// </summary>
    int Workbook3.GetSheetIndex(string a) => this.FindExternalLink(a, true);

    public int FindExternalLink(string a, bool b)
    {
      // The directory part of a is resolved against this workbook's Path the same way stored links
      // are, and then compared with each link's unbracketed name by exact, case-sensitive string
      // equality.
      string b1 = FileSystemPaths.GetFileName(a);
      a = FileSystemPaths.Combine(this.ResolveLinkPath(FileSystemPaths.GetPathFromPathFileName(a)), b1);
      for (int index = 0; index < this.ExternalLinks.Count; ++index)
      {
        if (this.GetLinkName(index, false, (string) null) == a)
          return index;
      }
      if (!b)
        return -1;
      // A new link wraps an empty workbook sharing this host. When the resolved path begins with
      // this workbook's Path, that prefix and one leading slash or backslash are removed, so the
      // stored path is relative. StartsWith here uses the current culture's comparison.
      ExternalLinkContext link = new ExternalLinkContext(new WorkbookDocument(this.HostInfo, (InvariantFormats) null));
      if (!string.IsNullOrEmpty(this.Path) && a.StartsWith(this.Path))
      {
        a = a.Substring(this.Path.Length);
        if (a.StartsWith("\\") || a.StartsWith("/"))
          a = a.Substring(1);
      }
      link.FullPath = a;
      this.ExternalLinks.Add(link);
      return this.ExternalLinks.Count - 1;
    }

    /// <summary>
    /// This call always creates a new sheet at position a rather than looking one up.
    /// </summary>
    IWorksheet2 IWorkbook2.GetSheet(int a, bool b, bool c) => (IWorksheet2) this.CreateSheet(a, b, c);

    public void CleanupExternalLinks()
    {
      // The usage lists are cleared first, so only references found in this pass keep a link
      // alive.
      foreach (ExternalLinkContext link in this.ExternalLinks)
      {
        link.ReferencingFormulas = (List<FormulaCell2>) null;
        link.ReferencingNames = (List<NameRecord>) null;
      }
      int count = this.Sheets.Count;
      for (int index = 0; index < count; ++index)
      {
        Worksheet3 sheet = this.Sheets[index];
        IList<DataValidation3> mu = sheet.Shapes2.Rules;
        if (mu.Count != 0 && mu != null)
        {
          // The formula text is discarded. An InvalidFormulaException from either formula is
          // logged as a warning and the loop continues with the next rule.
          foreach (DataValidation3 validation in (IEnumerable<DataValidation3>) mu)
          {
            try
            {
              ValidationCell nonEmptyFormula1 = validation.Formula1Internal;
              ValidationCell nonEmptyFormula2 = validation.Formula2Internal;
              if (nonEmptyFormula1 != null && nonEmptyFormula1.GetFormula(sheet.CalculationOptions) != null)
                nonEmptyFormula1.GetFormulaText(sheet, 0, 0, false);
              if (nonEmptyFormula2 != null && nonEmptyFormula2.GetFormula(sheet.CalculationOptions) != null)
                nonEmptyFormula2.GetFormulaText(sheet, 0, 0, false);
            }
            catch (InvalidFormulaException ex)
            {
              WorkbookDocument.logger.LogWarning("The data validation's formula in " + validation.RangeAddress + " is invalid! [" + ex.Message + "]");
            }
          }
        }
      }
      this.CalculationEngine.RefreshVolatileCells();
      // Dependency levels are matched to links by position, and extra levels beyond the number of
      // links are ignored.
      List<FormulaCell2>[] lfListArray = this.CalculationEngine.GetDependencyLevels();
      for (int index = 0; index < lfListArray.Length && index < this.ExternalLinks.Count; ++index)
      {
        if (lfListArray[index] != null)
          this.ExternalLinks[index].ReferencingFormulas = lfListArray[index];
      }
      // Keys here are 1-based link numbers, hence Key - 1 below. Each defined name is stored once
      // for every referring text in its set.
      foreach (KeyValuePair<int, Dictionary<string, HashSet<string>>> keyValuePair in this.CalculationEngine.GetReferencedNames())
      {
        if (keyValuePair.Key <= this.ExternalLinks.Count)
        {
          List<NameRecord> lgList = new List<NameRecord>();
          foreach (KeyValuePair<string, HashSet<string>> keyValuePair2 in keyValuePair.Value)
          {
            foreach (string str in keyValuePair2.Value)
            {
              NameRecord record = new NameRecord();
              record.name = keyValuePair2.Key;
              record.text = str;
              lgList.Add(record);
            }
          }
          this.ExternalLinks[keyValuePair.Key - 1].ReferencingNames = lgList;
        }
      }
      // Each used link gets the next compact number; unused links and links whose number does not
      // change are marked -1. Example: three links with the middle one unused give [-1, -1, 1], so
      // references are shifted and link 1 is then removed.
      int[] numArray = new int[this.ExternalLinks.Count];
      int num = 0;
      bool flag = false;
      for (int index = 0; index < this.ExternalLinks.Count; ++index)
      {
        if (this.ExternalLinks[index].ReferencingFormulas == null && this.ExternalLinks[index].ReferencingNames == null)
        {
          numArray[index] = -1;
        }
        else
        {
          numArray[index] = num++;
          if (numArray[index] != index)
            flag = true;
          else
            numArray[index] = -1;
        }
      }
      if (flag)
        this.CalculationEngine.ShiftReferences(numArray);
      // Removal runs from the end so that earlier indexes stay valid during the loop.
      for (int index = this.ExternalLinks.Count - 1; index >= 0; --index)
      {
        if (this.ExternalLinks[index].ReferencingFormulas == null && this.ExternalLinks[index].ReferencingNames == null)
          this.ExternalLinks.RemoveAt(index);
      }
    }

    /// <summary>
    /// Deletes the table style named a from the default style table. If it was the current default
    /// table, pivot or slicer style, that default is reset to a built-in name; because of the
    /// else-if, only the first match in that order is reset.
    /// </summary>
    public void RenameStyleReferences(string a)
    {
      CustomStyleManager rw = (CustomStyleManager) this.NamedStyleTable;
      TableStyleDefinition bsc = rw.DefaultStyleTable.Context[a];
      if (bsc != null && rw.DefaultStyleTable.Context.Remove(bsc))
      {
        if (a.Equals(rw.FontName, StringComparison.OrdinalIgnoreCase))
          rw.FontName = "TableStyleMedium2";
        else if (a.Equals(rw.NameComment, StringComparison.OrdinalIgnoreCase))
          rw.NameComment = "PivotStyleLight16";
        else if (a.Equals(rw.NameFormula, StringComparison.OrdinalIgnoreCase))
          rw.NameFormula = "SlicerStyleLight1";
      }
      // Runs whether or not the style was found. Every table, pivot table and slicer on a visible
      // sheet that names a (ignoring case) is pointed at the current default of its kind.
      for (int index = 0; index < this.Sheets.Count; ++index)
      {
        Worksheet3 sheet = this.Sheets[index];
        foreach (TableModel table in sheet.Tables.Tables)
        {
          if (a.Equals(table.SortState.Name, StringComparison.OrdinalIgnoreCase))
            table.SortState.Name = rw.FontName;
        }
        foreach (PivotTable2 pivot in sheet.DataTables.Tables)
        {
          if (a.Equals(pivot.FilterLabel, StringComparison.OrdinalIgnoreCase))
            pivot.FilterLabel = rw.NameComment;
        }
        foreach (SlicerCache4 slicer in sheet.SlicerContext.oi)
        {
          if (a.Equals(slicer.StyleName, StringComparison.OrdinalIgnoreCase))
            slicer.StyleName = rw.NameFormula;
        }
      }
    }

    /// <summary>
    /// Visible sheets only, and table names are compared with case-sensitive equality.
    /// </summary>
    public bool ContainsTable(string a)
    {
      foreach (Worksheet3 sheet in (IEnumerable<Worksheet3>) this.Sheets)
      {
        foreach (TableModel table in ((TableManager) ((Worksheet4) sheet).Tables).Tables)
        {
          if (table.Name == a)
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Resolves a structured reference to table a, with optional first and last column names c and
    /// d and region b. The out parameters return the first data row and the row count the reference
    /// covers. The first table with that exact name on a visible sheet is used; none gives an error
    /// reference.
    /// </summary>
    public CellReference ResolveTableReference(string a, TableRegion2 b, string c, string d, out int e, out int f)
    {
      TableModel crq = (TableModel) null;
      bool flag1 = false;
      string str = (string) null;
      foreach (Worksheet4 mk in this.Sheets)
      {
        foreach (TableModel crq1 in ((TableManager) mk.Tables).Tables)
        {
          if (crq1.Name == a)
          {
            crq = crq1;
            str = mk.Name;
            flag1 = true;
            break;
          }
        }
        if (flag1)
          break;
      }
      e = 0;
      f = 0;
      CellReference jj = new CellReference();
      if (crq == null)
      {
        jj.Flags = ReferenceFlags.Error;
        return jj;
      }
      jj.SheetName = str;
      jj.Flags |= ReferenceFlags.Row | ReferenceFlags.Column;
      int index1 = -1;
      if (c != null)
      {
        index1 = WorkbookDocument.FindColumnIndex(crq, c);
        // An unknown column name turns the whole reference into an error and clears its sheet
        // name.
        if (index1 < 0)
        {
          jj.Flags = ReferenceFlags.Error;
          jj.SheetName = (string) null;
          return jj;
        }
      }
      int index2 = -1;
      if (d != null)
      {
        index2 = WorkbookDocument.FindColumnIndex(crq, d);
        if (index2 < 0)
        {
          jj.Flags = ReferenceFlags.Error;
          jj.SheetName = (string) null;
          return jj;
        }
      }
      if (index1 == -1 && index2 == -1)
      {
        // With no columns named, the whole table width is used; EndColumn is exclusive, hence the
        // -1.
        jj.Column = crq.Range.FirstColumn;
        jj.LastColumn = crq.Range.EndColumn - 1;
      }
      else
      {
        // A single named column makes a one-column range, except for ThisRow, where the last
        // column is left unset.
        if (index2 < 0 && b != TableRegion2.ThisRow)
          index2 = index1;
        jj.Column = index1;
        if (index2 >= 0)
          jj.LastColumn = index2;
      }
      e = 0;
      f = 0;
      switch (b)
      {
        case TableRegion2.None:
        case TableRegion2.Data:
          // Example: a data body starting at row 4 with 3 rows gives Row 4 and LastRow 6; e = 4
          // and f = 3 are set further down.
          jj.Row = crq.DataBodyRange.Row;
          jj.LastRow = crq.DataBodyRange.Row + crq.DataBodyRange.RowCount - 1;
          break;
        case TableRegion2.All:
          jj.Row = crq.Range.Row;
          jj.LastRow = crq.Range.Row + crq.Range.RowCount - 1;
          break;
        case TableRegion2.Headers:
          jj.Row = crq.HeaderRange.Row;
          jj.LastRow = crq.HeaderRange.Row + crq.HeaderRange.RowCount - 1;
          break;
        case TableRegion2.Totals:
          jj.Row = crq.TotalsRange.Row;
          jj.LastRow = crq.TotalsRange.Row + crq.TotalsRange.RowCount - 1;
          break;
        case TableRegion2.HeadersAndData:
          jj.Row = crq.Range.Row;
          jj.LastRow = crq.DataBodyRange.Row + crq.DataBodyRange.RowCount - 1;
          break;
        case TableRegion2.DataAndTotals:
          jj.Row = crq.DataBodyRange.Row;
          jj.LastRow = crq.Range.Row + crq.Range.RowCount - 1;
          break;
        case TableRegion2.ThisRow:
          // ThisRow stores a relative row offset of 0 and reports the data body rows through e and
          // f instead.
          jj.Row = 0;
          if (jj.IsRange)
          {
            jj.LastRow = 0;
            jj.Flags |= ReferenceFlags.RowIsRelative | ReferenceFlags.LastRowIsRelative;
          }
          else
            jj.Flags |= ReferenceFlags.RowIsRelative;
          e = crq.DataBodyRange.Row;
          f = crq.DataBodyRange.RowCount;
          break;
        default:
          jj.Flags = ReferenceFlags.Error;
          break;
      }
      // An empty part gives LastRow below Row: a totals range with 0 rows at row 9 gives LastRow
      // 8, which becomes an error.
      if (jj.LastRow < jj.Row)
      {
        jj.Flags = ReferenceFlags.Error;
        return jj;
      }
      if (!jj.IsRowRelative)
      {
        e = jj.Row;
        f = jj.LastRow - e + 1;
      }
      // A range covering one row and one column is reduced to the flags listed on the next line,
      // clearing every other flag.
      if (jj.IsRange && jj.HasRow && jj.HasColumn && (jj.IsAbsolute || jj.IsRelative) && jj.ColumnCount == (byte) 1 && jj.RowCount == (byte) 1)
        jj.Flags &= ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.RowIsRelative | ReferenceFlags.ColumnIsRelative | ReferenceFlags.LastRowIsRelative | ReferenceFlags.LastColumnIsRelative | ReferenceFlags.Error;
      return jj;
    }

    public void ApplyCellStrings(int a, RunList<string> b) => this.Sheets[a].CellValues.SetNames(b, true);

    /// <summary>
    /// Returns the sheet column of the first table column whose name matches exactly: the third
    /// column of a table starting at column 2 gives 4. Returns -1 when no column matches.
    /// </summary>
    private static int FindColumnIndex(TableModel a, string b)
    {
      for (int index = 0; index < a.Columns.Count; ++index)
      {
        if (a.Columns[index].Name == b)
          return index + a.Range.Column;
      }
      return -1;
    }

    /// <summary>
    /// Only the style manager and its layout are served; any other type gives null. Either request
    /// creates the style manager if it is missing.
    /// </summary>
    object IServiceHost.GetService(Type a)
    {
      if (a == typeof (IWorksheetModel))
        return (object) this.RenderContext;
      return a == typeof (ISheetCore) ? (object) this.RenderContext.Layout : (object) null;
    }

    internal Color2 GetColor(ExcelColor a) => this.RenderContext.GetCellFormat(a);

    WorksheetCollection2 Workbook2.Worksheets => (WorksheetCollection2) this.Sheets;

    /// <summary>
    /// Like IWorkbook2.GetSheet, this creates a new sheet at position a.
    /// </summary>
    object Workbook2.GetSheetObject(int a) => (object) this.CreateSheet(a, true, false);

    object Workbook2.ObjectHelper => (object) this.ObjectHelper;

    object Workbook2.DrawingObjects => (object) this.DrawingObjects;

    object Workbook2.RenderContext => (object) this.RenderContext;

    public IdentifiedCollection<string> StringValues
    {
      get => this.stringValues ?? (this.stringValues = new IdentifiedCollection<string>(this));
      set => this.stringValues = value;
    }

    public IdentifiedCollection<TextStyleSettings> ByteValues
    {
      get => this.byteValues ?? (this.byteValues = new IdentifiedCollection<TextStyleSettings>(this));
      set => this.byteValues = value;
    }

    public IdentifiedCollection<bool> BoolValues
    {
      get => this.boolValues ?? (this.boolValues = new IdentifiedCollection<bool>(this));
      set => this.boolValues = value;
    }

    public IdentifiedCollection<CellValue3> OtherValues
    {
      get => this.otherValues ?? (this.otherValues = new IdentifiedCollection<CellValue3>(this));
      set => this.otherValues = value;
    }

    public string GetFontName(int a) => this.RenderContext.GetStyleName(a);

    public void ApplySheetEvents()
    {
      // Comment shapes are synced inside a calculation batch, and the batch is ended in the
      // finally block even when a sync throws.
      this.CalculationEngine.BeginBatch();
      try
      {
        foreach (Worksheet3 sheet in (IEnumerable<Worksheet3>) this.Sheets)
          sheet.Shapes.SyncCommentShapes(this);
      }
      finally
      {
        this.CalculationEngine.EndBatch();
      }
      // Reads the drawingObjects field directly, so the drawing host must already have been
      // created through DrawingObjects before this runs.
      foreach (SlicerCache3 slicerCache in this.drawingObjects.Shapes)
      {
        foreach (Worksheet3 sheet in (IEnumerable<Worksheet3>) this.Sheets)
        {
          foreach (TableModel table in ((TableManager) (object) sheet.Tables).Tables)
          {
            if (slicerCache.tableState != null && slicerCache.tableState.TableId == table.UniqueId)
            {
              // A table-backed slicer that already has a key is left alone, and only this sheet's
              // table loop stops. An empty key is filled with the table name, and the label with
              // the name of the column at ColumnIndex.
              if (!string.IsNullOrEmpty(slicerCache.tableState.Key))
                break;
              slicerCache.tableState.Key = table.Name;
              foreach (TableColumn column in table.Columns)
              {
                if (slicerCache.tableState.ColumnIndex == column.Position)
                {
                  slicerCache.tableState.Label = column.Name;
                  break;
                }
              }
              break;
            }
          }
        }
        if (slicerCache.tableState != null)
        {
          // A table filter of "none" turns ApplyFilter off, and "showItemsWithNoData" turns
          // ShowNoDataItems off. The sort state's NoDataMode values below have the same effect.
          if (slicerCache.tableState.Filter == "none")
            slicerCache.ApplyFilter = false;
          if (slicerCache.tableState.Filter == "showItemsWithNoData")
            slicerCache.ShowNoDataItems = false;
        }
        if (slicerCache.sortState != null)
        {
          if (slicerCache.sortState.NoDataMode == PivotEmptyItemMode.None)
            slicerCache.ApplyFilter = false;
          if (slicerCache.sortState.NoDataMode == PivotEmptyItemMode.ShowItemsWithNoData)
            slicerCache.ShowNoDataItems = false;
        }
      }
      // Queued actions run after the slicer fix-up, and signatures are loaded and checked last.
      foreach (Action action in this.PendingActions)
        action();
      this.PendingActions.Clear();
      this.LoadSignatures();
      this.ApplySignaturenvoZoity();
    }

    private void ApplySignaturenvoZoity() => this.Signatures.ApplyValidity();

    /// <summary>
    /// Each visible sheet rebuilds its VML drawing using its Scale as the sheet id.
    /// </summary>
    public void RefreshShapes()
    {
      foreach (Worksheet3 sheet in (IEnumerable<Worksheet3>) this.Sheets)
        sheet.Shapes.UpdateVmlDrawing(this, sheet.Scale);
    }

    public IEnumerable<FontInfo> GetUsedFonts() => this.RenderContext.Layout.GetFontInfos();

    public void RunPendingUpdates() => this.SheetModel.RunPendingUpdates();

    public void AddDataSource(string a, object b) => this.DataSources.AddDataSource(a, b);

    /// <summary>
    /// Created once; ProcessTemplate and the three calls after it all go through this same task.
    /// </summary>
    public WorkbookTaskBase TemplateProcessor => this.templateProcessor = this.templateProcessor ?? this.CreateTask((Workbook2) this);

    public void ProcessTemplate() => this.TemplateProcessor.Execute();

    public void RunTemplateAsync(Workbook2 a, CancellationToken b) => this.TemplateProcessor.Render(a, b);

    public void RunTemplateAsyncCancellable(Workbook2 a, CancellationToken b) => this.TemplateProcessor.RenderToStream(a, b);

    public object GetTemplateResult() => this.TemplateProcessor.BuildBindingPlan();

    /// <summary>
    /// Created on first read with this workbook passed in. RemoveSheet, ApplySheetEvents and the
    /// methods below share this instance.
    /// </summary>
    public SignatureCollection Signatures
    {
      get
      {
        if (this.signatures == null)
          this.signatures = new SignatureCollection(this);
        return this.signatures;
      }
      private set => this.signatures = value;
    }

    public void RemovePendingSignatures() => this.Signatures.RemovePending();

    public void LoadSignatures() => this.Signatures.LoadSignatures();

    public void SetStream(Stream a)
    {
      // Reading Length needs a seekable stream; a non-seekable stream throws
      // NotSupportedException. The cast to int overflows for streams longer than int.MaxValue
      // bytes.
      int capacity = (int) a.Length;
      this.streamBytes = StreamExtensions.ReadBytesInt(a, capacity);
    }

    public bool HasSheetData => this.streamBytes != null;

    /// <summary>
    /// Each call returns a new MemoryStream whose position is left at the end after Write, so a
    /// reader must rewind it first. Call only when HasSheetData is true.
    /// </summary>
    public Stream GetStream()
    {
      MemoryStream memoryStream = new MemoryStream();
      memoryStream.Write(this.streamBytes, 0, this.streamBytes.Length);
      return (Stream) memoryStream;
    }

    /// <summary>
    /// Reads the sheets field rather than Sheets, so the sheet collection is not created here.
    /// </summary>
    IEnumerable<DrawingContext> IWorkbookDrawing.Worksheets => (IEnumerable<DrawingContext>) this.sheets.OfType<Worksheet3>();

    public List<Action> PendingActions => this.pendingActions;

    public IGraphicsInfo GraphicsInfo
    {
      get => this.graphicsInfo;
      set => this.graphicsInfo = value;
    }

    public bool IsReadOnly => this.writeEnabled;

    public bool IsWriteEnabled
    {
      get => this.writeEnabled;
      set => this.writeEnabled = value;
    }

    /// <summary>
    /// Cache, Workbook2.Extensions and IWorkbook2.SyncRoot share one EntryOwner, created by
    /// whichever of them is read first.
    /// </summary>
    public EntryOwner Cache => this.cache = this.cache ?? new EntryOwner(this);

    object Workbook2.Extensions => (object) (this.cache = this.cache ?? new EntryOwner(this));

    object IWorkbook2.SyncRoot => (object) (this.cache = this.cache ?? new EntryOwner(this));

    public Dictionary<string, EmbeddingInfo> NamedStyles => this.namedStyles;

    public NumbersFitMode NumberFitMode
    {
      get => this.numbersFitMode;
      set => this.numbersFitMode = value;
    }

    public void ResetDocumentProperties()
    {
      this.Author = string.Empty;
      this.Revision = 0;
      this.Pages = 0;
      this.Words = 0;
      this.Characters = 0;
      this.Company = string.Empty;
      this.Lines = 0;
      this.Format = string.Empty;
      this.Bytes = 0;
      this.Paragraphs = 0;
      this.HiddenSlides = 0;
      this.Notes = 0;
      this.MultimediaClips = 0;
      this.Presentations = 0;
      this.IsShared = false;
      this.Manager = string.Empty;
      this.Category = string.Empty;
      this.IsLinked = false;
      this.Slides = 0;
      this.HasHyperlinks = false;
      this.Subject = string.Empty;
      this.IsTemplate = false;
      this.Keywords = string.Empty;
      this.Title = string.Empty;
      this.Description = string.Empty;
      // ActiveSheetName goes through its setter, so every existing sheet is also asked for a
      // comment author index for the empty string.
      this.ActiveSheetName = string.Empty;
      this.LastAuthor = string.Empty;
      this.Comments = string.Empty;
      this.Language = string.Empty;
      this.Version = string.Empty;
      // Dates are cleared to DateTime.MinValue, not to the current time the fields start with.
      this.CreatedDate = DateTime.MinValue;
      this.ModifiedDate = DateTime.MinValue;
      this.PrintedDate = DateTime.MinValue;
      this.Owner = string.Empty;
      this.Location = string.Empty;
      this.Tags = string.Empty;
      this.Status = string.Empty;
      this.Identifier = string.Empty;
    }

    public IFormatter GetFontByName(string a) => this.RenderContext.FormatCache.GetFormatter(a, InvariantFormats.e);

    /// <summary>
    /// Returns positions in the shared string table (FormulaTable) of strings that contain "{{",
    /// not sheet row numbers.
    /// </summary>
    public HashSet<int> GetTemplateTagRows()
    {
      SharedStringSink table = this.FormulaTable;
      HashSet<int> intSet = new HashSet<int>();
      for (int index = 0; index < table.Count; ++index)
      {
        if (table.GetString(index).Contains("{{"))
          intSet.Add(index);
      }
      return intSet;
    }

    public void WaitForCalculationToFinish() => this.CalculationEngine.ResetThreadState();

    /// <summary>
    /// Plain ascending order returning -1, 0 or 1. Used with the stable OrderBy, sheets with equal
    /// ActiveRange keep their order in the merged list.
    /// </summary>
    public class IntAscendingComparer : IComparer<int>
    {
      public int Compare(int a, int b)
      {
        if (a == b)
          return 0;
        return a >= b ? 1 : -1;
      }
    }
  }
}
