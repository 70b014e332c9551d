/*
 * Builds, saves, loads and runs a banded report made of sections, controls, styles, a data source,
 * parameters and an optional compiled script. A layout is saved as XML by SaveXmlLayout. It is
 * read back by LoadXmlLayout when the file's Version attribute is below 4, and by
 * SerializationManager otherwise. Run goes through RunImpl: ProcessInit prepares data, script and
 * page geometry, ProcessPage renders one page per loop pass while m_state stays InProgress, and
 * ProcessClose releases the data layer. The fields m_process, delayedPages, m_state, m_nCurPage
 * and the boundary rectangles set by CalcBoundaries are shared across those steps. Events and
 * script methods are raised at report, page and data milestones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// A designer-hostable report component. It implements ISupportInitialize so that
    /// BeginInit/EndInit can track, through a per-thread queue, whether an inherited report marks
    /// itself as a master report. It also implements ICloneable, cloning by saving the layout and
    /// loading it into a fresh instance.
    /// </summary>
    [LicenseProvider(typeof(GrapeCity.Licenses.QuaveRenEngineLicenseProvider))]
    [DefaultEvent("ReportStart")]
    [ToolboxItem(false)]
    [DefaultProperty("Name")]
    [DesignerCategory("Component")]
    [Designer("GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner.ReportDesigner, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IRootDesigner))]
    [System.ComponentModel.Design.Serialization.RootDesignerSerializer("GrapeCity.QuaveRen.Serializer.ReportRootCodeDomSerializer, GrapeCity.QuaveRen.Serializer, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design", true)]
    [System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.QuaveRen.Serializer.ReportCodeDomSerializer, GrapeCity.QuaveRen.Serializer, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public class SectionReport : MarshalByRefObject, IComponent, IDisposable, IStyleSheetProvider, ISupportInitialize, ICloneable
    {
        /// <summary>
        /// One default style sheet per thread, created on first read of GlobalStyleSheet;
        /// ThreadStatic means each thread sees its own instance and starts out with null.
        /// </summary>
        [ThreadStatic]
        private static MivoVia.StyleSheet globalStyleSheet;

        /// <summary>
        /// Upper clamp for PrintWidth; values are kept in the range 0 to 800 by both the setter and
        /// GetDefaultPrintWidth.
        /// </summary>
        private const float MAX_PRINTWIDTH = 800f;
        /// <summary>
        /// Empty root document used by GetXMLStyleSheet; WriteXMLStyleSheet appends a StyleSheet
        /// element under this root, and LoadStyles later expects that element to be the root's
        /// first child.
        /// </summary>
        private const string QUAVERENSTYLES = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?><QuaveRenStyles></QuaveRenStyles>";

        /// <summary>
        /// These three services are assigned only by the static constructor, and only on Windows
        /// when a matching type exposes a public static Instance field; otherwise they stay null,
        /// which is why callers use the null-conditional form.
        /// </summary>
        internal static readonly IUiService UiService;
        internal static readonly IWinFormsService WinFormsService;
        internal static readonly IRichTextService RichTextService;

        /// <summary>
        /// Per-thread queue of master-report flags filled by EndInit and drained by
        /// ValidateInheritance; each thread starts with null until CurrentMasterReportQueue creates
        /// it.
        /// </summary>
        [ThreadStatic]
        private static Queue<bool> _masterReportQueue;

        private string name;
        private bool masterReport;
        private bool initializing;
        /// <summary>
        /// Version number read from the layout root's Version attribute, or 0 when absent; it
        /// selects the legacy or serializer load path and drives NeedsNameCheck.
        /// </summary>
        private decimal _xmlPersistVersion;
        private bool isSerializing;
        private bool _enableScriptDebugging;
        private ScriptReferences _scriptReferences;
        /// <summary>
        /// Objects exposed to the script by name; created on the first AddNamedItem and reset to
        /// null by ResetScripts.
        /// </summary>
        private IDictionary<string, object> _namesItems;
        /// <summary>
        /// Assembly references handed to the script engine; built up by AddScriptReference.
        /// </summary>
        private IList<string> m_scriptReferences;
        /// <summary>
        /// Extra script source added through AddCode; compiled as its own module ahead of the
        /// report script.
        /// </summary>
        private string m_scriptGlobalCode;
        private string expressionErrorMessage;
        private string m_scriptLang;
        private CultureInfo _cultureInfo;
        private bool _isDirty;
        private Data.FieldCollection calculatedFields;
        /// <summary>
        /// Page sink wrapping Document.Pages; it is replaced at the start of every run and set to
        /// null on dispose.
        /// </summary>
        internal DelayedPages delayedPages;
        private bool _disposed;
        private ISite site;
        private SectionReportModel.StyleSheet styleSheet;
        internal MivoVia.StyleSheet _styleSheet;
        private float m_printWidth;
        private SectionCollection m_sections;
        /// <summary>
        /// The output document that receives rendered pages; it is fixed at construction and
        /// exposed through Document.
        /// </summary>
        protected readonly Core.Document.IDocument<Page> m_document;
        internal long m_maxPages;
        private PageSettings m_pageSettings;
        private SectionReportModel.Picture m_watermark;
        private SectionReportModel.SizeModes m_watermarkSizeMode;
        private string m_watermarkPrintOnPages;
        private object m_userData;
        internal Data.DataLayer m_dataLayer;
        internal Data.BindingLayer m_bindingLayer;
        private bool m_bReportOutputReady;
        /// <summary>
        /// Checked by the run loop and by ProcessInit between steps; Cancel sets it, and
        /// ProcessInit clears it before raising ReportStart.
        /// </summary>
        internal bool m_bCancelFlag;
        private SectionReportModel.Section m_detailSection;
        private Layout.ProcessReport m_process;
        private bool m_bIsSubReport;
        private RectangleF m_pageOrigRect;
        private RectangleF m_pageRect;
        private RectangleF m_margRect;
        private SizeF m_canvasSize;
        /// <summary>
        /// Zero-based index of the page being produced; PageNumber adds 1, so the first page
        /// reports 1.
        /// </summary>
        private int m_nCurPage;
        private int m_nProcessedPageCount;
        internal ReportState m_state;
        internal Page m_page;
        private Page m_currentPage;
        internal DDScripting m_scriptEngine;
        /// <summary>
        /// The parameter query text last parsed into m_parameters; it is compared in the Parameters
        /// getter to decide whether to reparse, and nulled when the collection is cleared.
        /// </summary>
        private string cachedParamQuery;
        private SectionReportModel.ParameterCollection m_parameters;
        private DateTime runDateTime;
        private Container reportComponents;
        private volatile License _license;
        private LicenseException _licenseError;

        private readonly List<Controls.CrossSectionControlBase> _crossSectionControls = new List<Controls.CrossSectionControlBase>();
        private readonly List<Assembly> _externalAssemblyList = new List<Assembly>();
        private string m_script = string.Empty;
        private SectionReportModel.PictureAlignment m_watermarkAlignment = SectionReportModel.PictureAlignment.Center;
        internal byte m_layoutAction = 7;
        private bool m_bShowParamUI = true;
        private string _linkedStyleSheet = "";

        /// <summary>
        /// Loads embedded resources, then on Windows only tries to bind the optional UI, WinForms
        /// and rich-text services by reflection. It first looks for an already loaded assembly
        /// whose full name matches, then tries Assembly.Load, and on load failure searches this
        /// assembly instead. Each service comes from a type's public static Instance field. The
        /// outer catch swallows any error, so a missing or broken service leaves its field null
        /// rather than failing type initialization.
        /// </summary>
        static SectionReport()
        {
            Tools.EmbeddedResourceManager.InjectTo(typeof(Resources));
            if (!ARUtils.IsWindows)
            {
                return;
            }
            try
            {
                string winAssemblyName = "GrapeCity.QuaveRen.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
                Assembly winAssembly = null;
                foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // Spaces are stripped from both names and case is ignored, so display names
                    // that differ only in spacing after the commas still match.
                    if (winAssemblyName.Replace(" ", string.Empty).Equals(loaded.FullName.Replace(" ", string.Empty), StringComparison.InvariantCultureIgnoreCase))
                    {
                        winAssembly = loaded;
                        break;
                    }
                }
                if (winAssembly == null)
                {
                    try
                    {
                        winAssembly = Assembly.Load(winAssemblyName);
                    }
                    catch
                    {
                        // When the separate assembly cannot be loaded, this assembly is searched,
                        // so service types compiled into it can still be found.
                        winAssembly = typeof(SectionReport).Assembly;
                    }
                }
                if (winAssembly != null)
                {
                    // GetType is called with throwOnError false and ignoreCase true, so an absent
                    // type gives null and the service is skipped.
                    Type uiServiceType = winAssembly.GetType("GrapeCity.QuaveRen.WinFormsUiService", false, true);
                    if (uiServiceType != null)
                    {
                        UiService = uiServiceType.GetField("Instance", BindingFlags.Static | BindingFlags.Public).GetValue(null) as IUiService;
                    }
                    Type winFormsServiceType = winAssembly.GetType("GrapeCity.QuaveRen.WinFormsService", false, true);
                    if (winFormsServiceType != null)
                    {
                        WinFormsService = winFormsServiceType.GetField("Instance", BindingFlags.Static | BindingFlags.Public).GetValue(null) as IWinFormsService;
                    }
                    Type richTextServiceType = winAssembly.GetType("GrapeCity.QuaveRen.RichTextService", false, true);
                    if (richTextServiceType != null)
                    {
                        RichTextService = richTextServiceType.GetField("Instance", BindingFlags.Static | BindingFlags.Public).GetValue(null) as IRichTextService;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Chains to the private constructor with a freshly created document. It then calls
        /// InitServices() a second time so that the Windows printer and image services and the GDI
        /// drawing factory are picked according to CompatibilityMode. Finally it forwards the
        /// document's print progress and abort events to this report's own events.
        /// </summary>
        public SectionReport()
            : this(CreateSectionDocument(), Core.Document.DeviceInfo.Default)
        {
            InitServices();
            this.Document.PrintProgress += PrintProgressEventHandler;
            this.Document.PrintAborted += PrintAbortedEventHandler;
        }

        /// <summary>
        /// Sets up the report's working state in dependency order. The document comes first because
        /// delayedPages and every Document access rely on it. The section collection is hooked so
        /// changes mark the report dirty. Data, binding, page settings, print width, script
        /// language and calculated fields follow. A license failure is only recorded here, and
        /// throwing is left to Run. Optional service arguments that are null fall back to defaults
        /// inside InitServices.
        /// </summary>
        private SectionReport(Core.Document.IDocument<Page> document, Core.Document.DeviceInfo deviceInfo, IScriptCompiler scriptCompiler = null, IDrawingFactory drawingFactory = null, IPrinterService printerService = null, IImageComparisonService imageComparisonService = null, IWinFormsService winFormsService = null, IUiService uiService = null)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            m_document = document;
            delayedPages = new DelayedPages(this.Document.Pages);
            _styleSheet = new MivoVia.StyleSheet(true);
            m_sections = new SectionCollection(this);
            m_sections.Changed += OnSectionsChanged;
            m_maxPages = 0L;
            m_dataLayer = new Data.DataLayer(this);
            m_bindingLayer = new Data.BindingLayer(this);
            m_pageSettings = new PageSettings();
            // Starts from the resource default, already clamped to the 0 to 800 range, rather than
            // the raw field value.
            m_printWidth = GetDefaultPrintWidth();
            m_scriptLang = Resources.DefaultSectionReportScriptLanguage;
            calculatedFields = new Data.FieldCollection(this);
            masterReport = false;
            _scriptReferences = GrapeCity.QuaveRen.ScriptReferences.Create(m_scriptLang);
            // Any LicenseException is stored in _licenseError instead of propagating, so
            // construction succeeds and the error surfaces when the report is run.
            ValidateLicense();
            // The trailing separator makes the Uri a directory base, so relative resource paths
            // resolve inside the current directory instead of replacing its last segment.
            string currentDirectory = Directory.GetCurrentDirectory() + "\\";
            this.ResourceLocator = new DefaultResourceLocator(new Uri(currentDirectory));
            InitServices(deviceInfo, drawingFactory, printerService, imageComparisonService);
        }

        /// <summary>
        /// Picks Windows services when running on Windows. The GDI text drawing factory is used
        /// only in GDI compatibility mode; otherwise a null factory makes the overload below use
        /// DefaultDrawingFactory. On other platforms the printer and image services become the
        /// no-op defaults. It runs at construction, whenever CompatibilityMode is set, and after
        /// every layout load, so the drawing factory always follows the current mode.
        /// </summary>
        private void InitServices()
        {
            bool isWindows = ARUtils.IsWindows;
            InitServices(
                Core.Document.DeviceInfo.Default,
                isWindows && CompatibilityMode == GrapeCity.QuaveRen.Document.CompatibilityModes.GDI ? RTextDrawingFactory.Instance : null,
                isWindows ? new PrinterService() : null,
                isWindows ? new ImageComparisonService() : null);
            (this.PrinterService as PrinterService)?.Init(this.Document.Printer);
        }

        /// <summary>
        /// Each null argument is replaced by a default; DefaultPrinterService and
        /// DefaultImageComparisonService are shared singletons.
        /// </summary>
        private void InitServices(Core.Document.DeviceInfo deviceInfo, IDrawingFactory drawingFactory = null, IPrinterService printerService = null, IImageComparisonService imageComparisonService = null)
        {
            DeviceInfo = deviceInfo;
            // The factory gets a lambda rather than the resolver itself, so a FontResolver
            // assigned later is still picked up each time a metrics provider or canvas is created.
            DrawingFactory = drawingFactory ?? new DefaultDrawingFactory(() => this.Document.FontResolver);
            this.PrinterService = printerService ?? DefaultPrinterService.Instance;
            this.ImageComparisonService = imageComparisonService ?? DefaultImageComparisonService.Instance;
        }

        public event Chart.Designer.LocateCredentialsEventHandler LocateCredentials;

        protected internal Core.Document.DeviceInfo DeviceInfo { get; private set; }

        protected internal Core.Document.ITextLayoutService TextLayout
        {
            get { return this.Document.TextLayoutService; }
        }

        protected internal Core.Document.IImagePersistenceService ImageService
        {
            get { return this.Document.ImagePersistenceService; }
        }

        internal IPrinterService PrinterService { get; private set; }

        internal IDrawingFactory DrawingFactory { get; private set; }

        internal IImageComparisonService ImageComparisonService { get; private set; }

        internal PrinterPageSettings PrinterPageSettings { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ResourceLocator ResourceLocator { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string BinPath { get; set; }

        [Browsable(false)]
        public ScriptReferences ScriptReferences
        {
            get { return _scriptReferences; }
        }

        internal IList<Controls.CrossSectionControlBase> CrossSectionControls
        {
            get { return _crossSectionControls; }
        }

        /// <summary>
        /// Lazily creates the calling thread's default style sheet on first access.
        /// </summary>
        internal static MivoVia.StyleSheet GlobalStyleSheet
        {
            get
            {
                if (globalStyleSheet == null)
                {
                    globalStyleSheet = new MivoVia.StyleSheet(true);
                }
                return globalStyleSheet;
            }
        }

        /// <summary>
        /// Per-thread master-report queue, created on first read. The setter can store null;
        /// EndInit checks the field directly and then throws, while this getter would recreate an
        /// empty queue.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Queue<bool> CurrentMasterReportQueue
        {
            get
            {
                if (_masterReportQueue == null)
                {
                    _masterReportQueue = new Queue<bool>();
                }
                return _masterReportQueue;
            }
            set
            {
                _masterReportQueue = value;
            }
        }

        /// <summary>
        /// Reports 0 after Dispose has nulled delayedPages, so page-limit checks stay valid on a
        /// disposed report.
        /// </summary>
        internal int DelayedPagesCount
        {
            get
            {
                if (delayedPages == null)
                {
                    return 0;
                }
                return delayedPages.PageCount;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsSerializing
        {
            get { return isSerializing; }
            set
            {
                // Assigns only on an actual change; LoadXmlLayout sets it to true for the duration
                // of a legacy load.
                if (isSerializing != value)
                {
                    isSerializing = value;
                }
            }
        }

        /// <summary>
        /// Returns false when another component in the same site container already carries the
        /// given name. The comparison is case-sensitive and skips the component being renamed. An
        /// unsited report, or one without a container, accepts any name.
        /// </summary>
        internal bool ValidateSiteName(IComponent comp, string value)
        {
            if (site != null && site.Container != null)
            {
                foreach (IComponent component in site.Container.Components)
                {
                    if (component != comp && component.Site != null && component.Site.Name == value)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        [DescriptionRes("Desc_Event_OnCancel")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event Action OnCancel;

        /// <summary>
        /// Multiplies by 2.54; for example 2 inches gives 5.08 centimetres.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_InchToCm")]
        public static float InchToCm(float value)
        {
            return value * 2.54f;
        }

        /// <summary>
        /// Divides by 2.54; for example 5.08 centimetres gives 2 inches.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_CmToInch")]
        public static float CmToInch(float value)
        {
            return value / 2.54f;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDisposed
        {
            get { return _disposed; }
        }

        /// <summary>
        /// On the first disposing call, releases document image resources, the license, sections,
        /// data and binding layers, the delayed pages, calculated fields, styles, page settings and
        /// tray components, in that order. The layout process is kept when this report is a
        /// subreport. Script state and parameters are dropped. Disposed is raised before the image
        /// comparison service is released. _disposed becomes true even when disposing is false,
        /// which makes a later Dispose(true) a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed && disposing)
            {
                // Image resources are purged from the pages first, while the document still holds
                // them.
                m_document.Pages.InternalPurgeImageResources();
                if (_license != null)
                {
                    _license.Dispose();
                    _license = null;
                }
                if (m_sections != null)
                {
                    // Handlers are detached from each section's controls before the collection is
                    // disposed, so teardown of those controls no longer sets IsDirty.
                    foreach (SectionReportModel.Section section in m_sections)
                    {
                        section.Controls.Changed -= OnControlsChanged;
                    }
                    m_sections.Changed -= OnSectionsChanged;
                    m_sections.Dispose();
                    m_sections = null;
                }
                if (m_dataLayer != null)
                {
                    ((IDisposable)m_dataLayer).Dispose();
                    m_dataLayer = null;
                }
                if (m_bindingLayer != null)
                {
                    m_bindingLayer.Dispose();
                    m_bindingLayer = null;
                }
                if (delayedPages != null)
                {
                    delayedPages.Dispose();
                    delayedPages = null;
                }
                if (calculatedFields != null)
                {
                    calculatedFields.Dispose();
                    calculatedFields = null;
                }
                if (_styleSheet != null)
                {
                    _styleSheet.Dispose();
                    _styleSheet = null;
                }
                if (m_pageSettings != null)
                {
                    m_pageSettings.Dispose();
                    m_pageSettings = null;
                }
                if (reportComponents != null)
                {
                    reportComponents.Dispose();
                    reportComponents = null;
                }
                // A subreport's process is left alone here.
                if (m_process != null && !IsSubReport())
                {
                    m_process.Dispose();
                    m_process = null;
                }
                m_script = null;
                m_scriptGlobalCode = null;
                if (m_scriptEngine != null)
                {
                    m_scriptEngine.Clear();
                    m_scriptEngine = null;
                }
                m_scriptReferences = null;
                _scriptReferences = null;
                if (m_parameters != null)
                {
                    m_parameters.Cleared -= OnParametersCleared;
                    m_parameters = null;
                }
                // Listeners are notified after the report's own resources are released but before
                // the image comparison service is disposed.
                Disposed?.Invoke(this, EventArgs.Empty);
                (this.ImageComparisonService as IDisposable)?.Dispose();
            }
            _disposed = true;
        }

        [Browsable(false)]
        [DescriptionRes("Desc_ActiveReport_Disposed")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler Disposed;

        ISite IComponent.Site
        {
            get { return site; }
            set { site = value; }
        }

        [Browsable(false)]
        public string Name
        {
            // When sited, the site's name wins and is copied into the local field on every read,
            // so renames made by the designer are reflected here.
            get
            {
                if (site != null)
                {
                    name = site.Name;
                }
                return name;
            }
            // Syntax is checked only for a sited report, which throws on an invalid identifier
            // before renaming the site; an unsited report accepts any string, including null.
            set
            {
                if (site != null && name != value)
                {
                    if (!NameValidator.IsValidLanguageIndependentIdentifier(value))
                    {
                        throw new Exception(string.Format(Resources.SectionReportNameIsNotValidFormat, value));
                    }
                    site.Name = value;
                }
                if (name != value)
                {
                    name = value;
                }
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Server reports are no longer supported")]
        public string ReportServerUri { get; set; }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        MivoVia.StyleSheet IStyleSheetProvider.StyleSheet
        {
            get { return _styleSheet; }
        }

        [DescriptionRes("Desc_ActiveReport_StyleSheet")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SectionReportModel.StyleSheet StyleSheet
        {
            // Lazily recreates the underlying style sheet if Dispose or a failed load left it
            // null, then wraps it once in the model StyleSheet. The wrapper is cached in
            // styleSheet, so later reads share it until LoadStyles replaces it.
            get
            {
                if (_styleSheet == null)
                {
                    _styleSheet = new MivoVia.StyleSheet(true);
                }
                if (styleSheet == null)
                {
                    styleSheet = new SectionReportModel.StyleSheet(_styleSheet);
                }
                return styleSheet;
            }
            // Replacing the wrapper pushes its styles to every section's controls through
            // InvalidateStyles.
            private set
            {
                styleSheet = value;
                InvalidateStyles();
            }
        }

        /// <summary>
        /// Does nothing until the StyleSheet wrapper exists. Otherwise it hands the wrapper's
        /// styles to the control collection of each section, so controls re-resolve their style
        /// names.
        /// </summary>
        public void InvalidateStyles()
        {
            if (styleSheet == null)
            {
                return;
            }
            foreach (SectionReportModel.Section section in Sections)
            {
                section.Controls.SetStyleSheet(styleSheet.Styles);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal Data.DataLayer DataLayer()
        {
            return m_dataLayer;
        }

        /// <summary>
        /// Opens the data layer with null user id and password, bypassing the LocateCredentials
        /// lookup that the Fields getter performs.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OpenDataLayer()
        {
            m_dataLayer.Open(null, null);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CloseDataLayer()
        {
            m_dataLayer.Close();
        }

        [DescriptionRes("Desc_ActiveReport_Version")]
        public string Version
        {
            get { return "15.0.3.0"; }
        }

        /// <summary>
        /// Clamps into 0 to 800; for example 900 becomes 800 and -1 becomes 0. IsDirty is set on
        /// every assignment, even when the value does not change.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_PrintWidth")]
        [Category("Behavior")]
        [General.ResDefaultValue("DefaultSectionReportPrintWidth", typeof(float))]
        public float PrintWidth
        {
            get { return m_printWidth; }
            set
            {
                m_printWidth = value;
                if (m_printWidth < 0f)
                {
                    m_printWidth = 0f;
                }
                if (m_printWidth > MAX_PRINTWIDTH)
                {
                    m_printWidth = MAX_PRINTWIDTH;
                }
                IsDirty = true;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        [DescriptionRes("Desc_ActiveReport_Sections")]
        public SectionCollection Sections
        {
            get { return m_sections; }
        }

        [DescriptionRes("Desc_ActiveReport_SectionAdded")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event SectionEventHandler SectionAdded;

        [DescriptionRes("Desc_ActiveReport_SectionRemoved")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event SectionEventHandler SectionRemoved;

        internal void OnSectionAdded(SectionEventArgs sectionEventArgs)
        {
            SectionAdded?.Invoke(this, sectionEventArgs);
        }

        internal void OnSectionRemoved(SectionEventArgs sectionEventArgs)
        {
            SectionRemoved?.Invoke(this, sectionEventArgs);
        }

        [DescriptionRes("Desc_ActiveReport_Document")]
        [Category("Data")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public GrapeCity.QuaveRen.Document.SectionDocument Document
        {
            // The cast assumes the stored document is a SectionDocument, which is what
            // CreateSectionDocument supplies to the public constructor.
            get { return (GrapeCity.QuaveRen.Document.SectionDocument)m_document; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public byte[] PrinterSettings
        {
            get { return this.Document.PrinterSettings; }
        }

        [DefaultValue(GrapeCity.QuaveRen.Document.CompatibilityModes.GDI)]
        [DescriptionRes("Desc_ActiveReport_CompatibilityMode")]
        [Category("Behavior")]
        public GrapeCity.QuaveRen.Document.CompatibilityModes CompatibilityMode
        {
            get { return this.Document.CompatibilityMode; }
            // Re-runs InitServices so the drawing factory switches between the GDI factory and the
            // default one to match the new mode.
            set
            {
                this.Document.CompatibilityMode = value;
                InitServices();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFontResolver FontResolver
        {
            get { return this.Document.FontResolver; }
            set { this.Document.FontResolver = value; }
        }

        /// <summary>
        /// Runs synchronously and saves the result in compressed form. A stored license error is
        /// rethrown only when the calling assembly's public key token differs from this assembly's,
        /// so callers signed with the same key proceed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RunAndSaveDocument(Stream stream)
        {
            if (_licenseError != null && GetPublicKeyToken(Assembly.GetCallingAssembly()) != GetPublicKeyToken(Assembly.GetExecutingAssembly()))
            {
                throw _licenseError;
            }
            RunImpl(true);
            this.Document.Save(stream, RdfFormat.ARNet, SaveOptions.Compressed);
        }

        private static string GetPublicKeyToken(Assembly assembly)
        {
            string[] nameParts = assembly.FullName.Split(',');
            if (nameParts == null || nameParts.Length == 0)
            {
                return string.Empty;
            }
            return nameParts[nameParts.Length - 1];
        }

        /// <summary>
        /// 0 means no page limit; ProcessPage only checks the limit when it is non-zero.
        /// </summary>
        [DefaultValue(0)]
        [DescriptionRes("Desc_ActiveReport_MaxPages")]
        [Category("Behavior")]
        public long MaxPages
        {
            get { return m_maxPages; }
            set
            {
                // IsDirty is set before validation, so even a rejected negative value marks the
                // report dirty.
                IsDirty = true;
                if (value < 0L)
                {
                    throw new ArgumentException(Resources.ARException1, Resources.ARException2);
                }
                m_maxPages = value;
            }
        }

        [Browsable(false)]
        [DescriptionRes("Desc_ActiveReport_Fields")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Data.FieldCollection Fields
        {
            // Reading this property has side effects. It asks LocateCredentials handlers for a
            // user id and password, then fetches the field list through the data layer. During a
            // run, the first read also raises DataInitialize and pre-fetches the first record,
            // storing the fetch result on the process for the layout engine to consume.
            get
            {
                string userId;
                string password;
                TryGetCredentials(DataSource, "Report", out userId, out password);
                Data.FieldCollection fields = m_dataLayer.GetFields(userId, password);
                // The fired flag guards against raising DataInitialize twice; ProcessInit sets the
                // same flag.
                if (m_process != null && !m_process.m_bDataInitializeFired)
                {
                    m_process.m_bDataInitializeFired = true;
                    RaiseDataInitialize();
                    m_process.m_bOnDemandFetchResult = m_dataLayer.GetNextRecord();
                    m_process.m_bOnDemandRecFetched = true;
                }
                return fields;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HashSet<string> DuplicateFieldNames
        {
            // Falls back to a new empty set after Dispose so callers never see null.
            get { return m_dataLayer?.DuplicateFieldNames ?? new HashSet<string>(); }
        }

        [DescriptionRes("Desc_ActiveReport_CalculatedFields")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Data.FieldCollection CalculatedFields
        {
            get { return calculatedFields; }
        }

        [Browsable(false)]
        [DescriptionRes("Desc_ActiveReport_PageSettings")]
        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PageSettings PageSettings
        {
            get { return m_pageSettings; }
            set { m_pageSettings = value; }
        }

        [Browsable(false)]
        [DescriptionRes("Desc_ActiveReport_Script")]
        [Category("Data")]
        public string Script
        {
            get { return m_script; }
            // Clearing the engine discards the compiled script, so the next InitializeScriptEngine
            // compiles the new text.
            set
            {
                m_script = value;
                m_scriptEngine?.Clear();
                IsDirty = true;
            }
        }

        [Browsable(false)]
        [DefaultValue(false)]
        [DescriptionRes("Desc_ActiveReport_EnableScriptDebugging")]
        public bool EnableScriptDebugging
        {
            get { return _enableScriptDebugging; }
            // The engine is cleared so the next compile honours the new debug setting.
            set
            {
                _enableScriptDebugging = value;
                m_scriptEngine?.Clear();
            }
        }

        [DescriptionRes("Desc_ActiveReport_Run")]
        public void Run()
        {
            Run(false);
        }

        /// <summary>
        /// Without calculated fields this simply returns Fields, including its side effects.
        /// Otherwise it clones the data fields, fetched with no credentials, and appends every
        /// calculated field. Each calculated field's owner is then pointed back at CalculatedFields
        /// after it has been added to the temporary clone.
        /// </summary>
        public Data.FieldCollection AllFields()
        {
            int calculatedCount = calculatedFields.Count;
            if (calculatedCount == 0)
            {
                return Fields;
            }
            Data.FieldCollection allFields = m_dataLayer.GetFields(null, null).Clone();
            for (int index = 0; index < calculatedCount; index++)
            {
                allFields.Add(calculatedFields[index]);
                calculatedFields[index].fieldCollection = calculatedFields;
            }
            return allFields;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Data.FieldCollection GetFields(string userid = null, string password = null)
        {
            return m_dataLayer?.GetFields(userid, password);
        }

        /// <summary>
        /// Returns true whenever at least one LocateCredentials handler is attached, even if the
        /// handlers leave the user name and password null. With several handlers, the values left
        /// in the shared args after the last one are used. The origin text goes into the data
        /// source name suffix shown in the prompt.
        /// </summary>
        internal bool TryGetCredentials(object dataSource, string origin, out string userId, out string password)
        {
            bool located = false;
            userId = password = null;
            if (LocateCredentials != null)
            {
                Chart.Designer.LocateCredentialsEventArgs args = new Chart.Designer.LocateCredentialsEventArgs(dataSource, string.Empty, Resources.DefaultCredentialsPrompt, string.Format(Resources.DataSourceNameSuffix, origin));
                LocateCredentials(this, args);
                userId = args.UserName;
                password = args.Password;
                located = true;
            }
            return located;
        }

        /// <summary>
        /// Used by expression evaluation to test whether a name is known. An XML data source
        /// answers on its own. Otherwise the name must be a data or calculated field, or a
        /// parameter. Reading Parameters here may reparse the parameter query.
        /// </summary>
        internal bool OnCheckNamedItem(string name)
        {
            Data.XMLDataSource xmlDataSource = DataSource as Data.XMLDataSource;
            if (xmlDataSource != null)
            {
                return xmlDataSource.FieldExists(name);
            }
            Data.FieldCollection fields = AllFields();
            if (fields == null)
            {
                return false;
            }
            return fields.Contains(name) || Parameters[name] != null;
        }

        /// <summary>
        /// Resolves a name to a value in this order: XML data source field, data or calculated
        /// field, then parameter Value falling back to its DefaultValue. A field whose cookie is -2
        /// also falls back to its DefaultValue when its Value is null. DBNull results are turned
        /// into null so callers see one kind of missing value.
        /// </summary>
        internal void OnGetNamedValue(string name, out object result)
        {
            result = null;
            Data.XMLDataSource xmlDataSource = DataSource as Data.XMLDataSource;
            if (xmlDataSource != null)
            {
                result = xmlDataSource.Field(name, false);
                return;
            }
            Data.FieldCollection fields = AllFields();
            if (fields == null && Parameters.Count == 0)
            {
                return;
            }
            Data.Field field = fields[name];
            if (field != null)
            {
                if (field.cookie == -2)
                {
                    result = field.Value ?? field.DefaultValue;
                }
                else
                {
                    result = fields[name].Value;
                }
            }
            else
            {
                SectionReportModel.Parameter parameter = Parameters[name];
                result = parameter == null ? null : parameter.Value;
                if (result == null && parameter != null)
                {
                    result = parameter.DefaultValue;
                }
            }
            if (result is DBNull)
            {
                result = null;
            }
        }

        [DescriptionRes("Desc_ActiveReport_Watermark")]
        [Category("Appearance")]
        [Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public Image Watermark
        {
            // The getter returns null when no watermark was set. The setter creates the backing
            // picture on first use and links it to this report.
            get
            {
                if (m_watermark != null)
                {
                    return m_watermark.Image;
                }
                return null;
            }
            set
            {
                IsDirty = true;
                if (m_watermark == null)
                {
                    m_watermark = new SectionReportModel.Picture { m_theReport = this };
                }
                m_watermark.Image = value;
            }
        }

        public virtual void ResetWatermark()
        {
            m_watermark = null;
            IsDirty = true;
        }

        [DefaultValue(typeof(SectionReportModel.PictureAlignment), "Center")]
        [DescriptionRes("Desc_ActiveReport_WatermarkAlignment")]
        [Category("Appearance")]
        public SectionReportModel.PictureAlignment WatermarkAlignment
        {
            get { return m_watermarkAlignment; }
            set
            {
                m_watermarkAlignment = value;
                IsDirty = true;
            }
        }

        [DefaultValue(typeof(SectionReportModel.SizeModes), "Clip")]
        [DescriptionRes("Desc_ActiveReport_WatermarkSizeMode")]
        [Category("Appearance")]
        public SectionReportModel.SizeModes WatermarkSizeMode
        {
            get { return m_watermarkSizeMode; }
            set
            {
                m_watermarkSizeMode = value;
                IsDirty = true;
            }
        }

        /// <summary>
        /// An empty or null value means every page. Otherwise CanRenderWatermark parses it as a
        /// comma-delimited list of one-based page numbers.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_WatermarkPrintOnPages")]
        [Category("Appearance")]
        public string WatermarkPrintOnPages
        {
            get { return m_watermarkPrintOnPages; }
            set
            {
                m_watermarkPrintOnPages = value;
                IsDirty = true;
            }
        }

        [DescriptionRes("Desc_ActiveReport_ParentReport")]
        [Category("Data")]
        [Browsable(false)]
        public SectionReport ParentReport
        {
            // Null until a layout process exists; the parent is whatever report the process
            // recorded, cast to SectionReport.
            get
            {
                if (m_process == null)
                {
                    return null;
                }
                return m_process.m_parentReport as SectionReport;
            }
        }

        [DescriptionRes("Desc_ActiveReport_AddControlLicense")]
        public void AddControlLicense(string className, string license)
        {
        }

        [DefaultValue((string)null)]
        [TypeConverter(typeof(StringConverter))]
        [DescriptionRes("Desc_ActiveReport_UserData")]
        [Category("Data")]
        public object UserData
        {
            get { return m_userData; }
            set { m_userData = value; }
        }

        [DescriptionRes("Desc_ActiveReport_ExpressionErrorMessage")]
        [DefaultValue((string)null)]
        [Browsable(true)]
        public string ExpressionErrorMessage
        {
            get { return expressionErrorMessage; }
            set
            {
                expressionErrorMessage = value;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Names must be non-empty and objects non-null. A repeated name makes Dictionary.Add throw
        /// ArgumentException. The items are registered with the script engine during
        /// InitializeScriptEngine and copied by Clone.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_AddNamedItem")]
        public void AddNamedItem(string objectName, object objectReference)
        {
            if (string.IsNullOrEmpty(objectName))
            {
                throw new ArgumentNullException("objectName");
            }
            if (objectReference == null)
            {
                throw new ArgumentNullException("objectReference");
            }
            if (_namesItems == null)
            {
                _namesItems = new Dictionary<string, object>();
            }
            _namesItems.Add(objectName, objectReference);
        }

        [DescriptionRes("Desc_ActiveReport_ResetScripts")]
        public void ResetScripts()
        {
            _namesItems = null;
            _scriptReferences = GrapeCity.QuaveRen.ScriptReferences.Create(m_scriptLang);
            m_scriptReferences = null;
            m_scriptEngine?.Clear();
            m_scriptGlobalCode = null;
            _externalAssemblyList.Clear();
        }

        [DescriptionRes("Desc_ActiveReport_AddCode")]
        public void AddCode(string script)
        {
            m_scriptGlobalCode = m_scriptGlobalCode + script + "\n\r";
        }

        [DescriptionRes("Desc_ActiveReport_AddScriptReference")]
        public void AddScriptReference(string scriptRef)
        {
            if (m_scriptReferences == null)
            {
                m_scriptReferences = new List<string>();
            }
            m_scriptReferences.Add(scriptRef);
        }

        [TypeConverter(typeof(Design.LanguageConverter))]
        [General.ResDefaultValue("DefaultSectionReportScriptLanguage", typeof(string))]
        [DescriptionRes("Desc_ActiveReport_ScriptLanguage")]
        [Category("Behavior")]
        public string ScriptLanguage
        {
            get { return m_scriptLang; }
            // Normalises and validates the script language. "VBScript" is stored as "VB.NET". Any
            // value other than "C#" or "VB.NET" throws when the report is unsited, and silently
            // becomes "C#" when sited. ScriptReferences is rebuilt for the final language,
            // dropping custom namespaces added before.
            set
            {
                if (m_scriptLang == value)
                {
                    return;
                }
                string language = value;
                if (value == "VBScript")
                {
                    language = "VB.NET";
                }
                m_scriptLang = language;
                if (m_scriptLang != "C#" && m_scriptLang != "VB.NET")
                {
                    if (site == null)
                    {
                        throw new ReportScriptException(string.Format(Resources.ARException7, m_scriptLang)) { ErrorCode = ReportProcessingError.InvalidReport };
                    }
                    m_scriptLang = "C#";
                }
                _scriptReferences = GrapeCity.QuaveRen.ScriptReferences.Create(m_scriptLang);
            }
        }

        [Obsolete("Not used anymore")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool UseEvidence { get; set; }

        /// <summary>
        /// Produces a standalone document containing only the StyleSheet element, in the same shape
        /// SaveXmlLayout writes.
        /// </summary>
        private XmlDocument GetXMLStyleSheet()
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(QUAVERENSTYLES);
            WriteXMLStyleSheet(document);
            return document;
        }

        [DescriptionRes("Desc_ActiveReport_SaveStyles")]
        public void SaveStyles(string fileName)
        {
            using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.Unicode))
            {
                SaveStyles(writer);
            }
        }

        [DescriptionRes("Desc_ActiveReport_SaveStyles")]
        internal void SaveStyles(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ReportException(Resources.Desc_ActiveReport_WriteIsNull);
            }
            GetXMLStyleSheet().Save(writer);
        }

        [DescriptionRes("Desc_ActiveReport_SaveStyles")]
        public void SaveStyles(Stream outStream)
        {
            if (outStream == null)
            {
                throw new ReportException(Resources.Desc_ActiveReport_StreamIsNull);
            }
            XmlTextWriter writer = new XmlTextWriter(new StreamWriter(outStream, Encoding.Unicode));
            SaveStyles(writer);
        }

        [DescriptionRes("Desc_ActiveReport_LoadStyles")]
        public void LoadStyles(string fileName)
        {
            using (XmlTextReader reader = new XmlTextReader(fileName) { DtdProcessing = DtdProcessing.Ignore })
            {
                LoadStyles(reader);
            }
        }

        [DescriptionRes("Desc_ActiveReport_LoadStyles")]
        public void LoadStyles(Stream inStream)
        {
            // The stream is read as UTF-16, the encoding SaveStyles writes.
            using (XmlTextReader reader = new XmlTextReader(new StreamReader(inStream, Encoding.Unicode)) { DtdProcessing = DtdProcessing.Ignore })
            {
                LoadStyles(reader);
            }
        }

        [DescriptionRes("Desc_ActiveReport_LoadStyles")]
        internal void LoadStyles(XmlReader reader)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(reader);
            XmlElement root = document.DocumentElement;
            if (root.ChildNodes.Count < 1)
            {
                throw new Exception(Resources.Desc_ActiveReport_LoadStyleError);
            }
            XMLReadStyleSheet(root.ChildNodes[0]);
            // Assigning through the private setter is what triggers InvalidateStyles; mutating
            // _styleSheet alone would leave controls with stale styles.
            StyleSheet = new SectionReportModel.StyleSheet(_styleSheet);
        }

        [DescriptionRes("Desc_ActiveReport_SaveLayout")]
        [Obsolete("This method has been deprecated. Please, use SaveLayout(XmlWriter) method instead")]
        public void SaveLayout(string fileName)
        {
            SaveLayout(fileName, RpxFormat.Arnet);
        }

        [DescriptionRes("Desc_ActiveReport_SaveLayout")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated.  RpxFormat.Arnet3 format has been deprecated.  Report will be saved to Arnet Format.")]
        public void SaveLayout(string fileName, RpxFormat rpxFormat)
        {
            // Both accepted format values produce the same output; the argument is only
            // range-checked.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ReportException("Can't save report layout. Output file name is not specified");
            }
            if (rpxFormat != RpxFormat.Arnet && rpxFormat != RpxFormat.Arnet3)
            {
                throw new InvalidEnumArgumentException("rpxFormat");
            }
            XmlDocument layoutDoc = new XmlDocument();
            SaveXmlLayout(layoutDoc);
            layoutDoc.Save(fileName);
            // After saving, resources are resolved relative to the file, because a Uri built from
            // a file path replaces its last segment when combined with a relative path.
            this.ResourceLocator.BaseUri = new Uri(fileName);
        }

        [DescriptionRes("Desc_ActiveReport_SaveLayout")]
        [Obsolete("This method has been deprecated. Please, use SaveLayout(XmlWriter) method instead")]
        public void SaveLayout(Stream stream)
        {
            SaveLayout(stream, RpxFormat.Arnet);
        }

        [DescriptionRes("Desc_ActiveReport_SaveLayout")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated.  RpxFormat.Arnet3 has been deprecated.  Report will be saved to Arnet Format.")]
        public void SaveLayout(Stream stream, RpxFormat rpxFormat)
        {
            if (stream == null)
            {
                throw new ReportException("Can't save report layout. Output file stream is null");
            }
            if (rpxFormat != RpxFormat.Arnet && rpxFormat != RpxFormat.Arnet3)
            {
                throw new InvalidEnumArgumentException("rpxFormat");
            }
            XmlDocument layoutDoc = new XmlDocument();
            SaveXmlLayout(layoutDoc);
            layoutDoc.Save(new XmlTextWriter(stream, Encoding.Unicode));
        }

        [DescriptionRes("Desc_ActiveReport_SaveLayout")]
        public void SaveLayout(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ReportException("Can't save report layout. Output writer is null");
            }
            XmlDocument layoutDoc = new XmlDocument();
            SaveXmlLayout(layoutDoc);
            layoutDoc.Save(writer);
        }

        [Browsable(false)]
        [DescriptionRes("Desc_ActiveReport_LayoutLoaded")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler LayoutLoaded;

        [Browsable(false)]
        [DescriptionRes("Desc_ActiveReport_LayoutLoading")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler LayoutLoading;

        /// <summary>
        /// Layouts older than 3.1, including ones with no Version attribute (0), go through name
        /// correction; 3.3, the version SaveXmlLayout writes, does not.
        /// </summary>
        private bool NeedsNameCheck
        {
            get { return _xmlPersistVersion < 3.1m; }
        }

        [DescriptionRes("Desc_ActiveReport_LoadLayout")]
        [Obsolete("This method has been deprecated. Please, use LoadLayout(XmlReader) method instead")]
        public void LoadLayout(string fileName)
        {
            ArrayList errors;
            LoadLayout(fileName, out errors);
        }

        [DescriptionRes("Desc_ActiveReport_LoadLayout")]
        [Obsolete("This method has been deprecated. Please, use LoadLayout(XmlReader) method instead")]
        public void LoadLayout(string fileName, out ArrayList errors)
        {
            // Raises LayoutLoading and points the resource base at the file's directory. It then
            // loads through the legacy reader for versions below 4, whose only validation is that
            // sections exist, or through the serializer otherwise. Layouts saved by this class are
            // stamped 3.3 and so come back through the legacy reader.
            OnLayoutLoading(EventArgs.Empty);
            // A trailing backslash is added so the directory acts as a base Uri instead of being
            // treated as a file name.
            string directory = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory) && !directory.EndsWith("\\"))
            {
                directory += "\\";
            }
            if (!string.IsNullOrEmpty(directory) && this.ResourceLocator != null)
            {
                this.ResourceLocator.BaseUri = new Uri(directory);
            }
            using (XmlTextReader reader = new XmlTextReader(fileName) { DtdProcessing = DtdProcessing.Ignore })
            {
                XmlDocument layoutDoc = LoadXmlDoc(reader);
                // The version comes from LoadXmlDoc, which parses the root's Version attribute
                // just before this check.
                if (_xmlPersistVersion < 4m)
                {
                    LoadXmlLayout(layoutDoc, NeedsNameCheck);
                    errors = Validate();
                }
                else
                {
                    errors = LoadLayout2(layoutDoc);
                }
                OnLayoutLoaded(EventArgs.Empty);
            }
        }

        [DescriptionRes("Desc_ActiveReport_LoadLayout")]
        [Obsolete("This method has been deprecated. Please, use LoadLayout(XmlReader) method instead")]
        public void LoadLayout(Stream stream)
        {
            ArrayList errors;
            LoadLayout(stream, out errors);
        }

        [DescriptionRes("Desc_ActiveReport_LoadLayout")]
        [Obsolete("This method has been deprecated. Please, use LoadLayout(XmlReader) method instead")]
        public void LoadLayout(Stream stream, out ArrayList errors)
        {
            if (stream == null)
            {
                throw new ReportException("Can't load report layout - IO stream is null.");
            }
            OnLayoutLoading(EventArgs.Empty);
            using (XmlTextReader reader = new XmlTextReader(new StreamReader(stream, Encoding.Unicode)) { DtdProcessing = DtdProcessing.Ignore })
            {
                XmlDocument layoutDoc = LoadXmlDoc(reader);
                if (_xmlPersistVersion < 4m)
                {
                    LoadXmlLayout(layoutDoc, NeedsNameCheck);
                    errors = Validate();
                }
                else
                {
                    errors = LoadLayout2(layoutDoc);
                }
                OnLayoutLoaded(EventArgs.Empty);
            }
        }

        [DescriptionRes("Desc_ActiveReport_LoadLayout")]
        public void LoadLayout(Type type, string resourceName)
        {
            Stream stream = null;
            Assembly assembly = type.Module.Assembly;
            // For example, type namespace "App.Reports" with "App.Reports.Sales.rpx" is first
            // tried directly, then as "Sales.rpx" scoped to the type, which resolves to the same
            // full name.
            if (resourceName.Split('.').Length >= 2)
            {
                stream = assembly.GetManifestResourceStream(resourceName);
            }
            if (stream == null)
            {
                if (resourceName.StartsWith(type.Namespace))
                {
                    stream = assembly.GetManifestResourceStream(type, resourceName.Substring(type.Namespace.Length + 1));
                }
                else
                {
                    // Scoped lookups prefix the type's namespace; for "Proj.Sales.rpx" this tries
                    // "App.Reports.Proj.Sales.rpx" and then "App.Reports.Sales.rpx".
                    stream = assembly.GetManifestResourceStream(type, resourceName);
                    if (stream == null)
                    {
                        stream = assembly.GetManifestResourceStream(type, resourceName.Substring(resourceName.IndexOf('.') + 1));
                    }
                }
            }
            if (stream == null)
            {
                throw new ReportException(string.Format("Can't load report layout - resource \"{0}\" is not available (check if renamed, moved, or deleted).", resourceName));
            }
            using (stream)
            {
                LoadLayout(stream);
            }
        }

        [DescriptionRes("Desc_ActiveReport_LoadLayout")]
        public void LoadLayout(XmlReader reader)
        {
            ArrayList errors;
            LoadLayout(reader, out errors);
        }

        [DescriptionRes("Desc_ActiveReport_LoadLayout")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void LoadLayout(XmlReader reader, out ArrayList errors)
        {
            if (reader == null)
            {
                throw new ReportException("Can't load report layout - IO reader is null.");
            }
            OnLayoutLoading(EventArgs.Empty);
            XmlDocument layoutDoc = LoadXmlDoc(reader);
            if (_xmlPersistVersion < 4m)
            {
                LoadXmlLayout(layoutDoc, NeedsNameCheck);
                errors = Validate();
            }
            else
            {
                errors = LoadLayout2(layoutDoc);
            }
            OnLayoutLoaded(EventArgs.Empty);
        }

        /// <summary>
        /// Parses the whole layout without resolving external resources and records its version.
        /// _xmlPersistVersion is reset to 0 first, so a document with no Version attribute takes
        /// the legacy path with name checking.
        /// </summary>
        private XmlDocument LoadXmlDoc(XmlReader reader)
        {
            XmlDocument layoutDoc = new XmlDocument();
            layoutDoc.XmlResolver = null;
            layoutDoc.Load(reader);
            _xmlPersistVersion = 0m;
            XmlNode versionNode = layoutDoc.DocumentElement.Attributes.GetNamedItem("Version");
            if (versionNode != null)
            {
                // The invariant culture makes "3.3" parse the same way regardless of the thread's
                // culture.
                _xmlPersistVersion = decimal.Parse(versionNode.Value, CultureInfo.InvariantCulture);
            }
            return layoutDoc;
        }

        protected virtual void OnLayoutLoading(EventArgs args)
        {
            LayoutLoading?.Invoke(this, args);
        }

        /// <summary>
        /// Handler exceptions are swallowed so that services are always reinitialised after a load.
        /// </summary>
        protected virtual void OnLayoutLoaded(EventArgs args)
        {
            try
            {
                LayoutLoaded?.Invoke(this, args);
            }
            catch (Exception)
            {
            }
            // The legacy loader sets Document.CompatibilityMode directly, bypassing the property
            // setter, so services are refreshed here to match the loaded mode.
            InitServices();
        }

        /// <summary>
        /// Deserializes a version 4 or later layout into this report and returns the serializer's
        /// error list. The script is then normalised, and the sections, parameters and calculated
        /// fields are told the load is complete so their listeners run once with the final state.
        /// </summary>
        private ArrayList LoadLayout2(XmlDocument xmlDocument)
        {
            // Only an unsited report gets fresh page settings; a sited report keeps its existing
            // object, which the serializer then fills.
            if (site == null)
            {
                m_pageSettings = new PageSettings();
            }
            SerializationManager serializationManager = new SerializationManager();
            ArrayList errors = serializationManager.Deserialize(this, xmlDocument);
            // Assigning through Script also clears any compiled engine and marks the report dirty.
            Script = ScriptUtils.FixScript(Script);
            if (Sections != null)
            {
                Sections.FireChanged();
            }
            if (Parameters != null)
            {
                Parameters.FireLoadComplete();
            }
            if (CalculatedFields != null)
            {
                CalculatedFields.FireLoadComplete();
            }
            return errors;
        }

        /// <summary>
        /// Rebuilds the engine-level list of cross-section lines and boxes from scratch on each
        /// call. Every visible cross-section control becomes an engine control spanning its section
        /// and the mirrored opposite section. A virtual start-position control is added to the
        /// section and an end-position control to the opposite section, both carrying the engine
        /// control's identity, so layout can locate each end on the page.
        /// </summary>
        internal void FillCrossSectionControlList(SectionCollection sections, bool isSubReport)
        {
            // Cleared first so repeated runs do not accumulate engine controls.
            CrossSectionControls.Clear();
            bool hasMultiColumnDetail = false;
            foreach (SectionReportModel.Section section in sections)
            {
                SectionReportModel.Detail detail = section as SectionReportModel.Detail;
                if (detail != null && detail.ColumnCount > 1)
                {
                    hasMultiColumnDetail = true;
                    break;
                }
            }
            // A subreport's page header is skipped.
            foreach (SectionReportModel.Section section in sections)
            {
                if (isSubReport && section.Type == SectionType.PageHeader)
                {
                    continue;
                }
                for (int index = 0; index < section.Controls.Count; index++)
                {
                    SectionReportModel.ARControl control = section.Controls[index];
                    if (!control.Visible)
                    {
                        continue;
                    }
                    SectionReportModel.CrossSectionControl crossControl = control as SectionReportModel.CrossSectionControl;
                    if (crossControl == null)
                    {
                        continue;
                    }
                    // The end section comes from the mirrored position; see GetOppositeSection.
                    SectionReportModel.Section opposite = GetOppositeSection(sections, section);
                    // When any detail section has more than one column, group headers using column
                    // layout, or whose footer does, are skipped.
                    if (hasMultiColumnDetail && section is SectionReportModel.GroupHeader && (section.m_bColumnLayout || opposite.m_bColumnLayout))
                    {
                        continue;
                    }
                    Controls.CrossSectionCoordinate start = Controls.CrossSectionCoordinate.From(section);
                    Controls.CrossSectionCoordinate end = Controls.CrossSectionCoordinate.From(opposite);
                    Controls.CrossSectionControlBase engineControl;
                    SectionReportModel.CrossSectionLine line = control as SectionReportModel.CrossSectionLine;
                    if (line != null)
                    {
                        engineControl = new Controls.EngineCrossSectionLine(start, end, line.LineWeight, line.LineStyle, line.LineColor);
                    }
                    else
                    {
                        SectionReportModel.CrossSectionBox box = control as SectionReportModel.CrossSectionBox;
                        if (box == null)
                        {
                            continue;
                        }
                        box.VerifyPositions();
                        Controls.CornersRadius radius = box.Radius;
                        // Corner radii are divided by 72 and multiplied by 2; for example a radius
                        // of 36 becomes 1. A null corner stays null through lifted arithmetic,
                        // while a null default becomes 0.
                        float defaultRadius = radius.Default.GetValueOrDefault() / 72f * 2f;
                        float? topLeft = radius.TopLeft / 72f * 2f;
                        float? topRight = radius.TopRight / 72f * 2f;
                        float? bottomRight = radius.BottomRight / 72f * 2f;
                        float? bottomLeft = radius.BottomLeft / 72f * 2f;
                        engineControl = new Controls.EngineCrossSectionBox(start, end, box.Width, defaultRadius, topLeft, topRight, bottomRight, bottomLeft, box.LineWeight, box.LineStyle, box.LineColor, box.BackColor, box.CloseBorder);
                    }
                    // The engine control is listed before its position markers are created, so the
                    // markers refer to a registered identity.
                    CrossSectionControls.Add(engineControl);
                    Controls.CrossSectionPosition startPosition = new Controls.CrossSectionPosition(engineControl.Identity);
                    startPosition.Location = crossControl.Start;
                    Controls.CrossSectionPosition endPosition = new Controls.CrossSectionPosition(engineControl.Identity);
                    endPosition.Location = crossControl.End;
                    // Start and end markers go into different sections, which ties the two ends of
                    // one drawing to separate bands.
                    section.AddVirtualControl(startPosition);
                    opposite.AddVirtualControl(endPosition);
                }
            }
        }

        /// <summary>
        /// Returns the section at the mirrored index. With 7 sections, a header at index 2 maps to
        /// 7 - 2 - 1 = 4. This relies on headers and footers being nested symmetrically around the
        /// detail, the order VerifyReportIntegrity enforces.
        /// </summary>
        private static SectionReportModel.Section GetOppositeSection(SectionCollection sections, SectionReportModel.Section header)
        {
            int oppositeIndex = sections.Count - sections.IndexOf(header) - 1;
            return sections[oppositeIndex];
        }

        /// <summary>
        /// Throws on the first name clash between the given component and any other section,
        /// control, parameter, calculated field or tray component. Comparison ignores case, and the
        /// component itself is excluded by reference.
        /// </summary>
        internal void VerifyReportComponentName(IComponent component)
        {
            foreach (SectionReportModel.Section section in Sections)
            {
                if (string.Compare(GetComponentName(component), section.Name, StringComparison.InvariantCultureIgnoreCase) == 0 && component != section)
                {
                    throw new Exception(string.Format(Resources.DuplicateComponentNameException, section.Name));
                }
                foreach (SectionReportModel.ARControl control in section.Controls)
                {
                    if (GetComponentName(component).ToLower() == control.Name.ToLower() && component != control)
                    {
                        throw new Exception(string.Format(Resources.DuplicateComponentNameException, control.Name));
                    }
                }
            }
            foreach (SectionReportModel.Parameter parameter in Parameters)
            {
                if (string.Compare(GetComponentName(component), parameter.Key, StringComparison.InvariantCultureIgnoreCase) == 0 && component != parameter)
                {
                    throw new Exception(string.Format(Resources.DuplicateComponentNameException, parameter.Key));
                }
            }
            foreach (Data.Field field in CalculatedFields)
            {
                if (string.Compare(GetComponentName(component), field.Name, StringComparison.InvariantCultureIgnoreCase) == 0 && component != field)
                {
                    throw new Exception(string.Format(Resources.DuplicateComponentNameException, field.Name));
                }
            }
            foreach (IComponent trayComponent in Components.Components)
            {
                if (string.Compare(GetComponentName(component), trayComponent.Site.Name, StringComparison.InvariantCultureIgnoreCase) == 0 && component != trayComponent)
                {
                    throw new Exception(string.Format(Resources.DuplicateComponentNameException, trayComponent.Site.Name));
                }
            }
        }

        /// <summary>
        /// Picks the name source by component kind: parameters use their Key, the other report
        /// types their Name, and anything else its site name. An unsited component of another kind
        /// yields an empty string.
        /// </summary>
        private string GetComponentName(IComponent component)
        {
            if (component is SectionReport)
            {
                return ((SectionReport)component).Name;
            }
            if (component is SectionReportModel.Section)
            {
                return ((SectionReportModel.Section)component).Name;
            }
            if (component is SectionReportModel.ARControl)
            {
                return ((SectionReportModel.ARControl)component).Name;
            }
            if (component is SectionReportModel.Parameter)
            {
                return ((SectionReportModel.Parameter)component).Key;
            }
            if (component is Data.Field)
            {
                return ((Data.Field)component).Name;
            }
            if (component.Site != null)
            {
                return component.Site.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Serialises the report into the legacy XML layout. It writes root attributes, then child
        /// elements in a fixed order: styles, sections, component tray, data source, calculated
        /// fields, script, page settings, watermark, parameters. Optional attributes are omitted
        /// when they hold defaults. The report is marked clean at the end.
        /// </summary>
        private void SaveXmlLayout(XmlDocument layoutDoc)
        {
            layoutDoc.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\" ?><QuaveRenLayout></QuaveRenLayout>");
            XmlElement root = layoutDoc.DocumentElement;
            // Layouts are always stamped 3.3, below the version 4 threshold, so loading them uses
            // LoadXmlLayout.
            ARUtils.WriteStringAttr(root, "Version", 3.3m.ToString(CultureInfo.InvariantCulture));
            // PrintWidth is stored in twips at 1440 per unit; for example 6.5 is written as 9360
            // and divided back by 1440 on load.
            float printWidthTwips = m_printWidth * 1440f;
            ARUtils.WriteSingleAttr(root, "PrintWidth", printWidthTwips);
            if (!string.IsNullOrEmpty(expressionErrorMessage))
            {
                ARUtils.WriteStringAttr(root, "ExprError", expressionErrorMessage);
            }
            // A MaxPages of 0, meaning no limit, is omitted; the loader resets to 0 when the
            // attribute is missing.
            if (m_maxPages != 0L)
            {
                ARUtils.WriteLongAttr(root, "MaxPages", m_maxPages);
            }
            ARUtils.WriteStringAttr(root, "DocumentName", m_document.Name);
            ARUtils.WriteStringAttr(root, "ScriptLang", m_scriptLang);
            if (!string.IsNullOrEmpty(ReportServerUri))
            {
                ARUtils.WriteStringAttr(root, "ReportServerUri", ReportServerUri);
            }
            if (m_userData != null)
            {
                ARUtils.WriteObjectAttr(root, "UserData", m_userData);
            }
            // The attribute is written only when false, and the loader treats its mere presence as
            // false.
            if (!m_bShowParamUI)
            {
                ARUtils.WriteBoolAttr(root, "ShowParamUI", m_bShowParamUI);
            }
            ARUtils.WriteBoolAttr(root, "MasterReport", masterReport);
            if (_cultureInfo != null)
            {
                ARUtils.WriteStringAttr(root, "culture", _cultureInfo.Name);
            }
            // GDI is the default and is omitted; the loader leaves the current mode unchanged when
            // the attribute is absent.
            if (CompatibilityMode != GrapeCity.QuaveRen.Document.CompatibilityModes.GDI)
            {
                ARUtils.WriteStringAttr(root, "CompatibilityMode", CompatibilityMode.ToString());
            }
            WriteXMLStyleSheet(layoutDoc);
            Sections.WriteXML(layoutDoc);
            WriteXMLComponentTray(layoutDoc);
            WriteXMLDataSource(layoutDoc);
            calculatedFields.WriteXML(layoutDoc);
            WriteXMLScript(layoutDoc, root, m_script);
            m_pageSettings.XMLWrite(layoutDoc);
            WriteXMLWatermark(layoutDoc);
            Parameters.WriteXml(layoutDoc);
            IsDirty = false;
        }

        /// <summary>
        /// Writes a DataSources element only when a DataMember is set or the source is one of the
        /// listed provider types. Providers implementing the serialisation interface write
        /// themselves. A DataSet or DataView is recorded only by its site name, which
        /// XMLReadDataSources later resolves from a component container.
        /// </summary>
        private void WriteXMLDataSource(XmlDocument layoutDoc)
        {
            object dataSource = DataSource;
            if (m_dataLayer.DataMember == null
                && !(dataSource is Data.OleDBDataSource)
                && !(dataSource is Data.OdbcDataSource)
                && !(dataSource is Data.XMLDataSource)
                && !(dataSource is Data.SqlDBDataSource)
                && !(dataSource is Data.CsvDataSource))
            {
                return;
            }
            XmlElement dataSourcesElement = layoutDoc.CreateElement("DataSources");
            layoutDoc.DocumentElement.AppendChild(dataSourcesElement);
            if (m_dataLayer.DataMember != null)
            {
                dataSourcesElement.SetAttribute("DataMember", m_dataLayer.DataMember);
            }
            Data.IXmlSerializable serializable = dataSource as Data.IXmlSerializable;
            if (serializable != null)
            {
                serializable.XmlWrite(layoutDoc, dataSourcesElement);
                return;
            }
            // Unsited data sets or views get no Name attribute and cannot be restored from the
            // layout.
            if (dataSource is System.Data.DataSet || dataSource is System.Data.DataView)
            {
                IComponent component = dataSource as IComponent;
                if (component != null && component.Site != null)
                {
                    dataSourcesElement.SetAttribute("Name", component.Site.Name);
                }
            }
        }

        /// <summary>
        /// Writes one Style element per rule with its class name and CSS text, in the sheet's
        /// order. A Parent attribute is added only when a rule's parent is something other than the
        /// Normal rule.
        /// </summary>
        private void WriteXMLStyleSheet(XmlDocument layoutDoc)
        {
            int ruleCount = _styleSheet.Count;
            XmlElement styleSheetElement = layoutDoc.CreateElement("StyleSheet");
            layoutDoc.DocumentElement.AppendChild(styleSheetElement);
            MivoVia.StyleSheetRule normalRule = _styleSheet.GetRuleByClassName("Normal");
            for (int index = 0; index < ruleCount; index++)
            {
                MivoVia.StyleSheetRule rule = _styleSheet[index];
                XmlElement styleElement = layoutDoc.CreateElement("Style");
                XmlAttribute attribute = layoutDoc.CreateAttribute("Name");
                attribute.Value = rule.ClassName;
                styleElement.Attributes.Append(attribute);
                attribute = layoutDoc.CreateAttribute("Value");
                attribute.Value = rule.CSSText;
                styleElement.Attributes.Append(attribute);
                if (rule.ParentStyleSheetRule != null && rule.ParentStyleSheetRule != normalRule)
                {
                    attribute = layoutDoc.CreateAttribute("Parent");
                    attribute.Value = rule.ParentStyleSheetRule.ClassName;
                    styleElement.Attributes.Append(attribute);
                }
                styleSheetElement.AppendChild(styleElement);
            }
        }

        /// <summary>
        /// Embeds the script in a CDATA section so its text needs no escaping; null or empty
        /// scripts write nothing.
        /// </summary>
        private void WriteXMLScript(XmlDocument layoutDoc, XmlNode parent, string script)
        {
            if (string.IsNullOrEmpty(script))
            {
                return;
            }
            // Round-tripping through UTF-8 replaces characters that cannot be encoded, such as
            // lone surrogates, with the replacement character so the XML stays well formed.
            string normalized = new string(Encoding.UTF8.GetChars(Encoding.UTF8.GetBytes(script)));
            XmlElement scriptElement = layoutDoc.CreateElement("Script");
            scriptElement.AppendChild(layoutDoc.CreateCDataSection(normalized));
            parent.AppendChild(scriptElement);
        }

        /// <summary>
        /// Writes alignment, size mode and page list as attributes, and the image as hex text in a
        /// CDATA section. Nothing is written when there is no picture or no image.
        /// </summary>
        private void WriteXMLWatermark(XmlDocument layoutDoc)
        {
            if (m_watermark == null || m_watermark.Image == null)
            {
                return;
            }
            XmlElement watermarkElement = layoutDoc.CreateElement("Watermark3");
            ARUtils.WriteI4Attr(watermarkElement, "WatermarkAlignment", (int)m_watermarkAlignment);
            ARUtils.WriteI4Attr(watermarkElement, "SizeMode", (int)m_watermarkSizeMode);
            ARUtils.WriteStringAttr(watermarkElement, "WatermarkPrintOnPages", m_watermarkPrintOnPages);
            MemoryStream imageStream = new MemoryStream();
            // SaveWithMagic writes into memory and the stream is rewound so the encoder reads it
            // from the start.
            m_watermark.SaveWithMagic(imageStream);
            imageStream.Seek(0L, SeekOrigin.Begin);
            XmlCDataSection imageData = layoutDoc.CreateCDataSection(ARUtils.HexReader.Encode(imageStream, -1L));
            watermarkElement.AppendChild(imageData);
            layoutDoc.DocumentElement.AppendChild(watermarkElement);
        }

        /// <summary>
        /// Restores watermark settings, defaulting to Center alignment and Clip size mode when
        /// attributes are missing. The page list is reset to null before reading, so an absent
        /// attribute means all pages. Empty image data disposes and removes any existing watermark.
        /// </summary>
        private void XMLReadWatermark(XmlNode node)
        {
            int value = 0;
            if (XmlNames.ReadInt32(node, "WatermarkAlignment", ref value))
            {
                m_watermarkAlignment = (SectionReportModel.PictureAlignment)value;
            }
            else
            {
                m_watermarkAlignment = SectionReportModel.PictureAlignment.Center;
            }
            if (XmlNames.ReadInt32(node, "SizeMode", ref value))
            {
                m_watermarkSizeMode = (SectionReportModel.SizeModes)value;
            }
            else
            {
                m_watermarkSizeMode = SectionReportModel.SizeModes.Clip;
            }
            m_watermarkPrintOnPages = null;
            XmlNames.ReadString(node, "WatermarkPrintOnPages", ref m_watermarkPrintOnPages);
            // The hex text is read back from CDATA and converted to a stream; an empty stream
            // leaves the picture object without a loaded image.
            string imageData = ARUtils.ReadCDataUTF8(node);
            if (string.IsNullOrEmpty(imageData))
            {
                m_watermark?.Dispose();
                m_watermark = null;
                return;
            }
            Stream imageStream = ARUtils.HexReader.ConvertToStream(imageData, 0);
            if (m_watermark == null)
            {
                m_watermark = new SectionReportModel.Picture { m_theReport = this };
            }
            if (imageStream.Length > 0L)
            {
                m_watermark.LoadWithMagic(imageStream);
            }
            imageStream.Close();
        }

        /// <summary>
        /// Reads the default print width from resources with the invariant culture and clamps it to
        /// the 0 to 800 range, matching the PrintWidth setter.
        /// </summary>
        private float GetDefaultPrintWidth()
        {
            float printWidth = float.Parse(Resources.DefaultSectionReportPrintWidth, CultureInfo.InvariantCulture);
            if (printWidth < 0f)
            {
                printWidth = 0f;
            }
            if (printWidth > MAX_PRINTWIDTH)
            {
                printWidth = MAX_PRINTWIDTH;
            }
            return printWidth;
        }

        /// <summary>
        /// Loads a pre-version-4 layout. IsSerializing stays true for the duration. Every report
        /// attribute is first reset to its default and then, when present, applied. The report's
        /// existing styles, controls, page settings, watermark, data source, calculated fields,
        /// parameters and section components are discarded. Known child elements are then read in
        /// document order and unknown ones ignored. Finally the script is fixed up and a default
        /// style sheet is created when none was read.
        /// </summary>
        private void LoadXmlLayout(XmlDocument layoutDoc, bool checkNames)
        {
            IsSerializing = true;
            if (checkNames)
            {
                // Old layouts may carry component names that need correcting; this runs on the XML
                // before anything is read from it.
                RpxValidator.ValidateAndCorrectComponentNames(layoutDoc);
            }
            XmlElement root = layoutDoc.DocumentElement;
            XmlAttributeCollection attributes = root.Attributes;
            _xmlPersistVersion = 0m;
            XmlNode node = attributes.GetNamedItem("Version");
            if (node != null)
            {
                _xmlPersistVersion = decimal.Parse(node.Value, CultureInfo.InvariantCulture);
            }
            // Several attributes are applied through property descriptors, so the normal setters'
            // clamping, validation and language mapping take effect.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this);
            PropertyDescriptor property;

            // For example a PrintWidth attribute of 9360 becomes 6.5 after dividing by 1440.
            node = attributes.GetNamedItem("PrintWidth");
            m_printWidth = GetDefaultPrintWidth();
            if (node != null)
            {
                float printWidth = float.Parse(node.Value, CultureInfo.InvariantCulture) / 1440f;
                property = properties["PrintWidth"];
                if (property != null)
                {
                    property.SetValue(this, printWidth);
                }
            }

            expressionErrorMessage = null;
            node = attributes.GetNamedItem("ExprError");
            if (node != null)
            {
                expressionErrorMessage = node.Value;
            }

            // Reset before reading so a layout without MaxPages ends up unlimited rather than
            // keeping the previous value.
            m_maxPages = 0L;
            node = attributes.GetNamedItem("MaxPages");
            if (node != null)
            {
                long maxPages = long.Parse(node.Value);
                property = properties["MaxPages"];
                if (property != null)
                {
                    property.SetValue(this, maxPages);
                }
            }

            m_document.Name = Resources.DefaultSectionReportDocumentName;
            node = attributes.GetNamedItem("DocumentName");
            if (node != null)
            {
                m_document.Name = node.Value;
            }

            // The field is reset directly first, so a missing attribute leaves the default
            // language; a present value then goes through the ScriptLanguage setter, which maps
            // "VBScript" and validates.
            m_scriptLang = Resources.DefaultSectionReportScriptLanguage;
            node = attributes.GetNamedItem("ScriptLang");
            if (node != null)
            {
                string scriptLanguage = node.Value;
                property = properties["ScriptLanguage"];
                if (property != null)
                {
                    property.SetValue(this, scriptLanguage);
                }
            }

            node = attributes.GetNamedItem("ReportServerUri");
            if (node != null)
            {
                ReportServerUri = node.Value;
            }

            m_userData = null;
            node = attributes.GetNamedItem("UserData");
            if (node != null)
            {
                m_userData = node.Value;
            }

            // Presence of ShowParamUI means false, matching SaveXmlLayout, which writes it only
            // when false.
            m_bShowParamUI = true;
            node = attributes.GetNamedItem("ShowParamUI");
            if (node != null)
            {
                property = properties["ShowParameterUI"];
                if (property != null)
                {
                    property.SetValue(this, false);
                }
            }

            // Any value other than "0" turns MasterReport on, subject to the setter's sited-report
            // rule.
            node = attributes.GetNamedItem("MasterReport");
            if (node != null)
            {
                property = properties["MasterReport"];
                if (property != null)
                {
                    property.SetValue(this, node.Value != "0");
                }
            }

            // Culture is always assigned, to null when the attribute is missing or empty, so an
            // earlier culture does not survive the load.
            node = attributes.GetNamedItem("culture");
            property = properties["Culture"];
            if (property != null)
            {
                CultureInfo culture = null;
                if (node != null && !string.IsNullOrEmpty(node.Value))
                {
                    culture = new CultureInfo(node.Value);
                }
                property.SetValue(this, culture);
            }

            // Parsed ignoring case and written straight to the document; OnLayoutLoaded later
            // refreshes services for it.
            node = attributes.GetNamedItem("CompatibilityMode");
            if (node != null)
            {
                this.Document.CompatibilityMode = (GrapeCity.QuaveRen.Document.CompatibilityModes)Enum.Parse(typeof(GrapeCity.QuaveRen.Document.CompatibilityModes), node.Value, true);
            }

            // Existing content is wiped before the child elements are read, so the loaded layout
            // replaces rather than merges.
            _styleSheet.Clear();
            foreach (SectionReportModel.Section section in m_sections)
            {
                section.Controls.Clear();
            }
            string script = string.Empty;
            m_pageSettings = new PageSettings();
            m_watermarkAlignment = SectionReportModel.PictureAlignment.Center;
            m_watermarkSizeMode = SectionReportModel.SizeModes.Clip;
            m_watermarkPrintOnPages = null;
            if (m_watermark != null)
            {
                m_watermark.Dispose();
            }
            m_watermark = null;
            if (m_dataLayer != null)
            {
                m_dataLayer.DataMember = null;
            }
            DataSource = null;
            if (m_dataLayer != null)
            {
                m_dataLayer.Close();
            }
            if (calculatedFields != null)
            {
                calculatedFields.DestroyComponents();
                calculatedFields.Clear();
            }
            if (m_parameters != null)
            {
                m_parameters.DestroyComponents();
                m_parameters.Clear();
            }
            bool hasStyleSheet = false;
            m_sections.DestroyComponents();
            // Elements are handled in document order, and unknown element names are skipped
            // without error.
            for (int index = 0; index < root.ChildNodes.Count; index++)
            {
                node = root.ChildNodes[index];
                if (node.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                switch (((XmlElement)node).Name)
                {
                    case "StyleSheet":
                        XMLReadStyleSheet(node);
                        hasStyleSheet = true;
                        break;
                    case "Sections":
                        if (m_sections == null)
                        {
                            m_sections = new SectionCollection(this);
                        }
                        m_sections.ReadXml(node);
                        break;
                    case "Script":
                        script = XMLReadScript(node);
                        break;
                    case "PageSettings":
                        m_pageSettings.XMLRead(node);
                        break;
                    case "Watermark3":
                        XMLReadWatermark(node);
                        break;
                    case "DataSources":
                        XMLReadDataSources(node);
                        break;
                    case "CalculatedFields":
                        calculatedFields.XMLRead(node);
                        break;
                    case "Parameters":
                        if (m_parameters == null)
                        {
                            m_parameters = CreateParameterCollection();
                        }
                        m_parameters.ReadXml(node);
                        break;
                    case "ReportComponentTray":
                        XMLReadComponentTray(node);
                        break;
                }
            }
            // Scripts from unversioned layouts have their old handler names rewritten to the names
            // the script engine calls. This is plain substring replacement across the whole script
            // text.
            if (_xmlPersistVersion == 0m && !string.IsNullOrEmpty(script))
            {
                script = script.Replace("OnReportStart", "ActiveReport_ReportStart");
                script = script.Replace("OnReportEnd", "ActiveReport_ReportEnd");
                script = script.Replace("OnPageStart", "ActiveReport_PageStart");
                script = script.Replace("OnPageEnd", "ActiveReport_PageEnd");
                script = script.Replace("OnDataInitialize", "ActiveReport_DataInitialize");
                script = script.Replace("OnFetchData", "ActiveReport_FetchData");
                script = script.Replace("OnNoData", "ActiveReport_NoData");
            }
            // Assigned through the Script property, which also clears any compiled engine and
            // marks the report dirty.
            script = ScriptUtils.FixScript(script);
            property = properties["Script"];
            if (property != null)
            {
                property.SetValue(this, script);
            }
            // Without a StyleSheet element the cleared sheet is replaced by a fresh default one.
            if (!hasStyleSheet)
            {
                _styleSheet = new MivoVia.StyleSheet(true);
            }
            IsSerializing = false;
        }

        /// <summary>
        /// Restores DataMember and then the data source. A Name attribute selects a component by
        /// name: from this report's own Components when unsited, or from the designer host's
        /// container when sited. An empty name leaves no source. Without a Name, the first child
        /// element is deserialised as a provider.
        /// </summary>
        private void XMLReadDataSources(XmlNode node)
        {
            XmlNode dataMemberNode = node.Attributes.GetNamedItem("DataMember");
            m_dataLayer.DataMember = dataMemberNode != null ? dataMemberNode.Value : null;
            DataSource = null;
            m_dataLayer.Close();
            XmlNode nameNode = node.Attributes.GetNamedItem("Name");
            if (nameNode != null)
            {
                string dataSourceName = nameNode.Value;
                if (string.IsNullOrEmpty(dataSourceName))
                {
                    return;
                }
                // Casting to IComponent reaches the explicitly implemented Site property.
                IComponent component = this;
                if (component.Site == null)
                {
                    DataSource = Components.Components[dataSourceName];
                    return;
                }
                IDesignerHost host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (host == null)
                {
                    return;
                }
                DataSource = host.Container.Components[dataSourceName];
                return;
            }
            // A DataSources element with neither a name nor child elements leaves the report
            // without a data source.
            if (node.ChildNodes.Count == 0)
            {
                return;
            }
            DataSource = Data.ProviderSerializer.Deserialize(node.ChildNodes[0]);
            m_dataLayer.Close();
        }

        private string XMLReadScript(XmlNode node)
        {
            return ARUtils.ReadCDataUTF8(node) ?? string.Empty;
        }

        /// <summary>
        /// Rebuilds the style sheet from Style elements. The first named style must be Normal,
        /// otherwise reading stops and the sheet is replaced by a default one. Normal with an empty
        /// value takes its CSS from a default sheet. Each later rule gets its parent looked up from
        /// its Parent attribute.
        /// </summary>
        private void XMLReadStyleSheet(XmlNode node)
        {
            _styleSheet.Clear();
            MivoVia.StyleSheetRule normalRule = null;
            MivoVia.StyleSheetRule rule = null;
            bool invalid = false;
            foreach (XmlNode styleNode in node.ChildNodes)
            {
                XmlAttribute attribute = styleNode.Attributes["Name"];
                string className = null;
                if (attribute != null)
                {
                    className = attribute.Value;
                }
                string cssText = null;
                attribute = styleNode.Attributes["Value"];
                if (attribute != null)
                {
                    cssText = attribute.Value;
                }
                // For example <Style Name="normal" Value=""/> takes its CSS from a default sheet,
                // since the check ignores case.
                if ("Normal".Equals(className, StringComparison.InvariantCultureIgnoreCase) && string.IsNullOrEmpty(cssText))
                {
                    cssText = new MivoVia.StyleSheet(true).GetRuleByClassName("Normal").CSSText;
                }
                string parentName = null;
                attribute = styleNode.Attributes["Parent"];
                if (attribute != null)
                {
                    parentName = attribute.Value;
                }
                if (className != null)
                {
                    rule = _styleSheet.Add(className, cssText, parentName);
                }
                // The first rule decides validity; only when it is Normal do later rules get
                // parent links.
                if (normalRule == null)
                {
                    if (string.Compare("Normal", className, true, CultureInfo.InvariantCulture) == 0)
                    {
                        normalRule = rule;
                        // A white Normal background becomes transparent. Color equality also
                        // compares names, so ToArgb() == -1 catches white given as an unnamed ARGB
                        // value.
                        if (normalRule.BackColor == Color.White || normalRule.BackColor.ToArgb() == -1)
                        {
                            normalRule.BackColor = Color.Transparent;
                        }
                    }
                    else
                    {
                        // A first style other than Normal marks the whole sheet invalid.
                        invalid = true;
                    }
                }
                else
                {
                    rule.ParentStyleSheetRule = _styleSheet.GetRuleByClassName(parentName);
                }
                if (invalid)
                {
                    break;
                }
            }
            if (invalid)
            {
                _styleSheet = new MivoVia.StyleSheet(true);
            }
        }

        /// <summary>
        /// Delegates tray reading to the serialization manager, with the designer host when sited
        /// and null otherwise.
        /// </summary>
        private void XMLReadComponentTray(XmlNode node)
        {
            IDesignerHost host = null;
            if (site != null)
            {
                host = site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            }
            SerializationManager serializationManager = new SerializationManager(host);
            serializationManager.ReadComponentTray(this, node);
        }

        /// <summary>
        /// Writes a ReportComponentTray element only when the report is sited in a designer host.
        /// Sections, controls, parameters, fields and reports go only into the name table so the
        /// serializer can refer to them by name. Every other component is checked for name clashes,
        /// which throws on a duplicate, and then serialised. The tray element is appended even when
        /// it ends up empty.
        /// </summary>
        private void WriteXMLComponentTray(XmlDocument layoutDoc)
        {
            if (site == null)
            {
                return;
            }
            IDesignerHost host = site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (host == null)
            {
                return;
            }
            XmlElement trayElement = layoutDoc.CreateElement("ReportComponentTray");
            SerializationManager serializationManager = new SerializationManager(host);
            serializationManager.NameTable = new Hashtable(host.Container.Components.Count);
            foreach (IComponent component in host.Container.Components)
            {
                // Report-owned components are not tray items; mapping them to their site names
                // lets tray components that reference them be written by name.
                if (component is SectionReport || component is SectionReportModel.Section || component is SectionReportModel.ARControl || component is SectionReportModel.Parameter || component is Data.Field)
                {
                    if (!serializationManager.NameTable.ContainsKey(component) && component.Site != null)
                    {
                        serializationManager.NameTable[component] = component.Site.Name;
                    }
                }
                else
                {
                    // Throws before writing if a tray component's name clashes with a section,
                    // control, parameter or field.
                    VerifyReportComponentName(component);
                    XmlNode componentNode = serializationManager.WriteComponentTray(layoutDoc, component);
                    if (componentNode != null)
                    {
                        trayElement.AppendChild(componentNode);
                    }
                }
            }
            layoutDoc.DocumentElement.AppendChild(trayElement);
        }

        [DescriptionRes("Desc_ActiveReport_DataMember")]
        [Category("Data")]
        [Editor("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.DataMemberUIEditor, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public string DataMember
        {
            get
            {
                if (m_dataLayer == null)
                {
                    return string.Empty;
                }
                return m_dataLayer.DataMember;
            }
            // Only an actual change marks the report dirty and raises DataSourceChanged, with null
            // event args.
            set
            {
                if (m_dataLayer.DataMember != value)
                {
                    m_dataLayer.DataMember = value;
                    IsDirty = true;
                    DataSourceChanged?.Invoke(this, null);
                }
            }
        }

        [Browsable(false)]
        [DescriptionRes("Desc_ActiveReport_DataSourceChanged")]
        public event EventHandler DataSourceChanged;

        [DescriptionRes("Desc_ChartControl_DataSource")]
        [Category("Data")]
        [Editor("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.DataSourceUIEditor, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.DataSourceTypeConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        public object DataSource
        {
            get
            {
                if (m_dataLayer == null)
                {
                    return null;
                }
                return m_dataLayer.DataSource;
            }
            // Cached fields are cleared first so the next Fields read rebuilds them from the new
            // source. Dirty marking and DataSourceChanged happen on every assignment, even of the
            // same object.
            set
            {
                m_dataLayer.ClearFields();
                m_dataLayer.DataSource = value;
                IsDirty = true;
                DataSourceChanged?.Invoke(this, null);
            }
        }

        [DescriptionRes("Desc_ActiveReport_Run")]
        public void Run(bool syncDocument)
        {
            if (_licenseError != null)
            {
                throw _licenseError;
            }
            RunImpl(syncDocument);
        }

        /// <summary>
        /// Stamps the run time and gives the document a fresh delayed page sink, then returns early
        /// if output is already marked ready. Otherwise it resets report-info controls when sited,
        /// initialises, and renders pages until the state leaves InProgress or a cancel is flagged.
        /// It closes the run and pumps UI messages once more at the end.
        /// </summary>
        private void RunImpl(bool syncDocument)
        {
            runDateTime = DateTime.Now;
            // A new sink is created on every run, so ProcessInit's PageAdded subscription attaches
            // to this run's sink.
            delayedPages = new DelayedPages(this.Document.Pages);
            if (m_bReportOutputReady)
            {
                return;
            }
            // Report-info controls are reset only for a sited report; Stop resets them regardless.
            if (site != null)
            {
                ResetControlInfo();
            }
            ProcessInit(false);
            // ProcessPage sets m_state to Completed at the end of the report, the page limit or a
            // failure; Stop sets it to Idle; Cancel sets the flag. Any of these ends the loop.
            while (m_state == ReportState.InProgress && !m_bCancelFlag)
            {
                if (syncDocument)
                {
                    WinFormsService?.DoEvents();
                }
                ProcessPage();
            }
            ProcessClose();
            WinFormsService?.DoEvents();
        }

        internal void ResetControlInfo()
        {
            int sectionCount = Sections.Count;
            for (int sectionIndex = 0; sectionIndex < sectionCount; sectionIndex++)
            {
                SectionReportModel.Section section = Sections[sectionIndex];
                int controlCount = section.Controls.Count;
                for (int controlIndex = 0; controlIndex < controlCount; controlIndex++)
                {
                    SectionReportModel.ReportInfo reportInfo = section.Controls[controlIndex] as SectionReportModel.ReportInfo;
                    if (reportInfo != null)
                    {
                        reportInfo.Reset();
                    }
                }
            }
        }

        /// <summary>
        /// Checks the section order: an optional ReportHeader and PageHeader, any number of
        /// GroupHeaders, one Detail, then as many GroupFooters as GroupHeaders, a PageFooter if and
        /// only if there was a PageHeader, a ReportFooter if and only if there was a ReportHeader,
        /// and nothing after. Anything else throws an invalid-report error.
        /// </summary>
        internal void VerifyReportIntegrity()
        {
            int index = 0;
            bool hasReportHeader = false;
            bool hasPageHeader = false;
            int count = m_sections.Count;
            int groupCount = 0;
            if (count > 0 && m_sections[index].Type == SectionType.ReportHeader)
            {
                hasReportHeader = true;
                index++;
            }
            if (index < count && m_sections[index].Type == SectionType.PageHeader)
            {
                hasPageHeader = true;
                index++;
            }
            while (index < count && m_sections[index].Type == SectionType.GroupHeader)
            {
                groupCount++;
                index++;
            }
            // For example ReportHeader, PageHeader, GroupHeader, Detail, GroupFooter, PageFooter,
            // ReportFooter passes with index ending at 7 of 7. An empty collection enters here
            // with index 1 against count 0 and fails the final check.
            if (count <= 0 || m_sections[index].Type == SectionType.Detail)
            {
                index++;
                bool valid = true;
                for (int group = 0; group < groupCount; group++)
                {
                    if (index >= count || m_sections[index].Type != SectionType.GroupFooter)
                    {
                        valid = false;
                        break;
                    }
                    index++;
                }
                // A page header requires a page footer in the next slot; a report header likewise
                // requires a report footer after it.
                if (valid && hasPageHeader)
                {
                    if (index >= count || m_sections[index].Type != SectionType.PageFooter)
                    {
                        valid = false;
                    }
                    else
                    {
                        index++;
                    }
                }
                if (valid && hasReportHeader)
                {
                    if (index >= count || m_sections[index].Type != SectionType.ReportFooter)
                    {
                        valid = false;
                    }
                    else
                    {
                        index++;
                    }
                }
                if (valid && index == count)
                {
                    return;
                }
            }
            // Reached on any mismatch, including sections left over after the expected footers.
            throw new ReportException(Resources.ARException4) { ErrorCode = ReportProcessingError.InvalidReport };
        }

        /// <summary>
        /// Stops the report and clears its pages so it can be run again. DataInitialize is allowed
        /// to fire again, printer settings are re-applied for a top-level report, and parameters
        /// are marked to prompt again on the next run.
        /// </summary>
        [DescriptionRes("Desc_ChartControl_Restart")]
        public void Restart()
        {
            Stop();
            m_bReportOutputReady = false;
            if (m_process != null)
            {
                m_process.m_bDataInitializeFired = false;
            }
            if (m_dataLayer != null)
            {
                m_dataLayer.Close();
            }
            this.Document.Pages.Clear();
            if (!IsSubReport())
            {
                this.PrinterPageSettings = this.PrinterService.ApplyPrinterSettings(this.PageSettings);
            }
            if (Parameters != null)
            {
                Parameters.NeedsPrompt = true;
            }
        }

        /// <summary>
        /// Stop leaves pages in place; setting the state to Idle makes RunImpl's loop exit after
        /// the current page.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_Stop")]
        public void Stop()
        {
            if (this.Document != null)
            {
                this.Document.InProgress = false;
            }
            m_state = ReportState.Idle;
            ResetControlInfo();
        }

        /// <summary>
        /// The cancel flag is set before Stop so any loop still checking it exits. Output pages are
        /// then discarded and OnCancel subscribers are told.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_Cancel")]
        public void Cancel()
        {
            m_bCancelFlag = true;
            Stop();
            m_bReportOutputReady = false;
            this.Document.Pages.Clear();
            OnCancel?.Invoke();
        }

        internal bool IsSubReport()
        {
            return m_bIsSubReport;
        }

        internal Layout.ProcessReport Process
        {
            get { return m_process; }
        }

        internal RectangleF PageRect
        {
            get { return m_pageRect; }
        }

        internal RectangleF MarginRect
        {
            get { return m_margRect; }
        }

        internal SizeF CanvasSize
        {
            get { return m_canvasSize; }
        }

        /// <summary>
        /// One-based view of the current page index; 1 on the first page.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_PageNumber")]
        [Browsable(false)]
        public int PageNumber
        {
            get { return m_nCurPage + 1; }
        }

        internal int GetRunningPageNo()
        {
            return m_nCurPage;
        }

        /// <summary>
        /// Prepares a run. It finds the detail section, reuses or creates the layout process, and
        /// hooks cross-section rendering to each added page. A delayed init stops there, leaving
        /// the rest to the process. Otherwise it raises ReportStart, compiles and starts the
        /// script, applies printer settings, verifies section order, builds the cross-section list,
        /// locks shapes, raises DataInitialize once, opens data and prompts for parameters, and
        /// computes page geometry. Errors close data, unlock and throw. A cancel ends the run
        /// without throwing.
        /// </summary>
        private void ProcessInit(bool bDelayedInit)
        {
            this.Document.InProgress = true;
            for (int index = 0; index < Sections.Count; index++)
            {
                SectionReportModel.Section section = Sections[index];
                if (section.Type == SectionType.Detail)
                {
                    m_detailSection = section;
                    break;
                }
            }
            m_state = ReportState.InProgress;
            // A reused process has its drawing log cleared instead of being rebuilt.
            if (m_process == null)
            {
                m_process = new Layout.ProcessReport(this);
            }
            else
            {
                m_process.ClearDrawingLog();
            }
            // One subscription per run; delayedPages was just replaced in RunImpl, so handlers do
            // not pile up on the same sink.
            delayedPages.PageAdded += m_process.m_pageLayout.RenderCrossSectionControls;
            // Used when another report drives this one; GetIExecReport sets up the same delayed
            // state.
            if (bDelayedInit)
            {
                m_process.m_bDelayedInit = true;
                return;
            }
            // The cancel flag is reset after InitStep1 and before ReportStart, so a ReportStart
            // handler can still cancel the run.
            m_process.InitStep1();
            m_bCancelFlag = false;
            RaiseReportStart();
            InitializeScriptEngine(false);
            RaiseReportStartScript();
            // A subreport takes its printer settings from its parent run; only a top-level report
            // applies its own.
            if (!IsSubReport())
            {
                this.PrinterPageSettings = this.PrinterService.ApplyPrinterSettings(this.PageSettings);
            }
            VerifyReportIntegrity();
            FillCrossSectionControlList(Sections, false);
            LockShape(true);
            if (!m_bCancelFlag)
            {
                // Skipped when a read of Fields earlier already raised DataInitialize for this
                // process.
                if (!m_process.m_bDataInitializeFired)
                {
                    m_process.m_bDataInitializeFired = true;
                    RaiseDataInitialize();
                }
                InitializeSectionScripts();
                if (!m_bCancelFlag)
                {
                    Exception error = null;
                    try
                    {
                        // The discard read exists for the getter's side effects: credentials,
                        // field list and, when not already done, the first record fetch.
                        _ = Fields;
                        // Parameters are prompted once; NeedsPrompt is cleared until Restart sets
                        // it again.
                        if (Parameters.NeedsPrompt)
                        {
                            ParamQuery.Build(this, string.Empty, false);
                        }
                        Parameters.NeedsPrompt = false;
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    if (error == null)
                    {
                        CalcBoundaries();
                        // For example a 11 high page with top and bottom margins summing to more
                        // than 11 leaves a negative usable height and is rejected for a top-level
                        // report. On success, the layout area's right edge is the larger of the
                        // page's right edge and left edge plus print width: with left 1, page
                        // right 7.5 and print width 8 it becomes 9.
                        if (!m_bIsSubReport && m_pageRect.Bottom - m_pageRect.Top < 0f)
                        {
                            error = new ReportException(Resources.ARException5) { ErrorCode = ReportProcessingError.InvalidReport };
                        }
                        else
                        {
                            ((Layout.IExecReport)m_process).SE_Initialize(null, m_pageRect.X, m_pageRect.Y, Math.Max(m_pageRect.Right, m_pageRect.Left + m_process.BaseWidth), m_pageRect.Bottom);
                            m_nCurPage = 0;
                            m_nProcessedPageCount = 0;
                            return;
                        }
                    }
                    // Failure cleanup mirrors ProcessClose and then marks the state Completed
                    // before rethrowing.
                    m_dataLayer.Close();
                    LockShape(false);
                    Abort();
                    this.Document.InProgress = false;
                    throw error;
                }
            }
            // Reached when ReportStart, DataInitialize or a section script set the cancel flag;
            // the run ends as Completed without an exception.
            this.Document.InProgress = false;
            m_dataLayer.Close();
            LockShape(false);
            Abort();
        }

        /// <summary>
        /// Gives a parent report's layout engine access to this report as a subreport. The process
        /// is created on first call, bound to this report's sections, marked for delayed
        /// initialisation, and the report is flagged as a subreport.
        /// </summary>
        internal Layout.IExecReport GetIExecReport()
        {
            if (m_process == null)
            {
                m_process = new Layout.ProcessReport(this);
                m_process.m_sections = Sections;
                m_process.m_bDelayedInit = true;
                m_bIsSubReport = true;
                delayedPages.PageAdded += m_process.m_pageLayout.RenderCrossSectionControls;
            }
            return m_process;
        }

        /// <summary>
        /// Stored as a byte and cast to and from the LayoutAction enum.
        /// </summary>
        [Browsable(false)]
        [DescriptionRes("Desc_ActiveReport_LayoutAction")]
        public LayoutAction LayoutAction
        {
            get { return (LayoutAction)m_layoutAction; }
            set { m_layoutAction = (byte)value; }
        }

        [DescriptionRes("Desc_ActiveReport_State")]
        [Browsable(false)]
        public ReportState State
        {
            get { return m_state; }
        }

        /// <summary>
        /// Only marks the state Completed, which ends RunImpl's loop; callers do their own cleanup.
        /// </summary>
        private void Abort()
        {
            m_state = ReportState.Completed;
        }

        /// <summary>
        /// Copies the page settings' margins and adds the gutter. Without mirroring the gutter
        /// always goes on the left. With mirroring it goes on the left for even zero-based page
        /// indexes and on the right for odd ones. For example gutter 0.5 with mirroring on the
        /// second page (index 1) adds 0.5 to the right margin.
        /// </summary>
        internal Margins GetCurrentPageMargins()
        {
            Margins margins = new Margins(this.PageSettings.Margins.Left, this.PageSettings.Margins.Top, this.PageSettings.Margins.Right, this.PageSettings.Margins.Bottom);
            float gutter = m_pageSettings.Gutter;
            if (gutter != 0f)
            {
                // The copy means the gutter never accumulates in the stored page settings.
                if (!m_pageSettings.MirrorMargins || (m_nCurPage & 1) == 0)
                {
                    margins.Left += gutter;
                }
                else
                {
                    margins.Right += gutter;
                }
            }
            return margins;
        }

        /// <summary>
        /// Produces one page. It sizes the page from the canvas, applies margins, draws the
        /// watermark if it is allowed on this page, and asks the process to lay out content. It
        /// then outputs the page when it is the first page or the process produced any output. The
        /// run completes on render result 2 or when the page limit is reached. Render result 3, a
        /// cancel, or a failure reading margins falls through to the shutdown at the end.
        /// </summary>
        private void ProcessPage()
        {
            uint renderResult = 0u;
            if (m_process == null)
            {
                return;
            }
            Page page = this.Document.CreatePage();
            m_currentPage = page;
            if (page == null)
            {
                m_state = ReportState.Completed;
                return;
            }
            int orientation;
            // If printer settings cannot be read, orientation is left as -1 and the page keeps its
            // own default.
            try
            {
                orientation = this.PrinterPageSettings.IsLandscape ? 1 : 0;
            }
            catch (Exception)
            {
                orientation = -1;
            }
            if (orientation == 1)
            {
                page.Orientation = PageOrientation.Landscape;
            }
            else if (orientation == 0)
            {
                page.Orientation = PageOrientation.Portrait;
            }
            // The canvas can be wider than the paper when the print width needs it; see
            // CalcBoundaries.
            page.Width = m_canvasSize.Width;
            page.Height = m_canvasSize.Height;
            if (!m_bCancelFlag)
            {
                Margins margins = null;
                try
                {
                    margins = GetCurrentPageMargins();
                    page.Margins.Left = margins.Left;
                    page.Margins.Top = margins.Top;
                    page.Margins.Right = margins.Right;
                    page.Margins.Bottom = margins.Bottom;
                }
                catch (Exception)
                {
                    margins = null;
                }
                if (margins != null)
                {
                    // The larger page count gives the zero-based index of the page being produced;
                    // for example with 2 pages already out, index 2 is checked against "3" in the
                    // page list.
                    if (CanRenderWatermark(Math.Max(this.Document.Pages.Count, delayedPages.PageCount)) && m_watermark != null)
                    {
                        // m_margRect packs margins so that its Right and Bottom equal the right
                        // and bottom margins; the watermark covers the canvas minus all four
                        // margins.
                        float watermarkWidth = m_canvasSize.Width - (m_margRect.Left + m_margRect.Right);
                        float watermarkHeight = m_canvasSize.Height - (m_margRect.Bottom + m_margRect.Top);
                        m_watermark.Size = new SizeF(watermarkWidth, watermarkHeight);
                        m_watermark.PictureAlignment = m_watermarkAlignment;
                        m_watermark.SizeMode = m_watermarkSizeMode;
                        DrawCanvas canvas = new DrawCanvas(DeviceInfo, TextLayout, ImageService, page);
                        ((Controls.IControlInternal)m_watermark).Render(canvas, new PointF(m_margRect.Left, m_margRect.Top), 0f, watermarkHeight);
                    }
                    // The render rectangle starts from the full paper rectangle and is shrunk by
                    // this page's margins, including any gutter.
                    RectangleF renderRect = m_pageOrigRect;
                    try
                    {
                        margins = GetCurrentPageMargins();
                        renderRect.X += margins.Left;
                        renderRect.Y += margins.Top;
                        renderRect.Width -= margins.Left + margins.Right;
                        renderRect.Height -= margins.Top + margins.Bottom;
                    }
                    catch (Exception)
                    {
                        margins = null;
                    }
                    if (margins != null)
                    {
                        ((Layout.IExecReport)m_process).RenderPage(page, renderRect.Left, renderRect.Top, Math.Max(renderRect.Right, renderRect.Left + m_process.BaseWidth), renderRect.Bottom, 4u, ref renderResult);
                        if ((m_nCurPage == 0 || m_process.m_bAnyOutputAtAll) && !IsLicensed)
                        {
                            page.PutCopyright(false);
                        }
                        // The process can be gone after rendering, and then the method returns
                        // without touching state.
                        if (m_process == null)
                        {
                            return;
                        }
                        // Render result 3 skips output and goes to the shutdown below.
                        if (renderResult != 3u)
                        {
                            if (m_nCurPage == 0 || m_process.m_bAnyOutputAtAll)
                            {
                                delayedPages.OutputPage(page);
                                ApplyUnboundTOCEntries();
                                m_nCurPage++;
                                // The processed count advances only while it stays in step with
                                // the page index.
                                if (m_nProcessedPageCount == m_nCurPage - 1)
                                {
                                    m_nProcessedPageCount++;
                                }
                            }
                            // For example with MaxPages 10, output of the tenth page makes a count
                            // reach 10 and finishes the report.
                            if (renderResult == 2u || m_maxPages != 0L && (this.Document.Pages.Count >= m_maxPages || DelayedPagesCount >= m_maxPages))
                            {
                                // When stopping on the page limit rather than result 2, group page
                                // counts are fixed up first; in both cases grand totals are fixed
                                // and delayed pages flushed before ReportEnd.
                                if (renderResult != 2u)
                                {
                                    m_process.FixupGroupPageCounts(0x70000000u, -1, false);
                                }
                                m_process.FixUpGrandTotals();
                                delayedPages.Flush();
                                m_state = ReportState.Completed;
                                this.Document.InProgress = false;
                                // Stepped back so the index refers to the last page actually
                                // output.
                                m_nCurPage--;
                                RaiseReportEnd();
                            }
                            return;
                        }
                    }
                }
            }
            // Shutdown for cancel, margin failures and render result 3: data is closed, shapes
            // unlocked and the state marked Completed.
            this.Document.InProgress = false;
            m_dataLayer.Close();
            LockShape(false);
            Abort();
        }

        internal void SetTOCActiveSection(SectionReportModel.Section section)
        {
        }

        internal void SetTOCInfo(int pageNum)
        {
        }

        internal void SetCurrentPage(Page page)
        {
            m_page = page;
        }

        /// <summary>
        /// Final cleanup after the page loop: unlocks shapes, closes data, forgets the detail
        /// section and marks the document as no longer in progress.
        /// </summary>
        private void ProcessClose()
        {
            LockShape(false);
            m_dataLayer.Close();
            m_detailSection = null;
            this.Document.InProgress = false;
        }

        [DescriptionRes("Desc_ActiveReport_CurrentPage")]
        [Browsable(false)]
        public Page CurrentPage
        {
            get { return m_currentPage; }
        }

        /// <summary>
        /// Computes the paper, margin, page and canvas rectangles used by ProcessInit and
        /// ProcessPage. The paper size comes from printer settings, with width and height swapped
        /// for landscape, or 8.5 by 11 when the settings cannot be read. The canvas is widened when
        /// print width plus side margins exceed the paper width.
        /// </summary>
        internal void CalcBoundaries()
        {
            float paperHeight;
            float paperWidth;
            // For example landscape letter settings of 8.5 by 11 give a paper width of 11 and
            // height of 8.5.
            try
            {
                if (this.PrinterPageSettings.IsLandscape)
                {
                    paperHeight = this.PrinterPageSettings.PaperWidth;
                    paperWidth = this.PrinterPageSettings.PaperHeight;
                }
                else
                {
                    paperWidth = this.PrinterPageSettings.PaperWidth;
                    paperHeight = this.PrinterPageSettings.PaperHeight;
                }
            }
            catch (Exception)
            {
                paperWidth = 8.5f;
                paperHeight = 11f;
            }
            // Margins are packed so Width = right - left and Height = bottom - top; then
            // m_margRect.Right equals the right margin and Bottom the bottom margin. For example
            // left 1 and right 0.5 give X 1, Width -0.5, Right 0.5.
            m_pageRect = new RectangleF(0f, 0f, paperWidth, paperHeight);
            m_margRect = RectangleF.Empty;
            Margins margins = GetCurrentPageMargins();
            m_margRect.X = margins.Left;
            m_margRect.Y = margins.Top;
            m_margRect.Width = margins.Right - margins.Left;
            m_margRect.Height = margins.Bottom - margins.Top;
            m_pageOrigRect = m_pageRect;
            // The page rectangle becomes the paper minus margins, offset by the left and top
            // margins; m_pageOrigRect keeps the full paper for ProcessPage.
            m_pageRect.Width -= m_margRect.Left + m_margRect.Right;
            m_pageRect.Height -= m_margRect.Top + m_margRect.Bottom;
            m_pageRect.Offset(m_margRect.Left, m_margRect.Top);
            float printWidth = PrintWidth;
            if (m_process != null)
            {
                m_process.BaseWidth = printWidth;
            }
            // For example paper width 8.5 with side margins of 1 each and print width 7 gives 9,
            // which exceeds 8.5, so the canvas widens to 9.
            if (printWidth + m_margRect.Left + m_margRect.Right > paperWidth)
            {
                m_canvasSize.Width = printWidth + m_margRect.Left + m_margRect.Right;
            }
            else
            {
                m_canvasSize.Width = paperWidth;
            }
            m_canvasSize.Height = paperHeight;
        }

        private void ApplyUnboundTOCEntries()
        {
        }

        /// <summary>
        /// Allows the watermark only when an image exists. An empty page list means every page. An
        /// unparsable list means none. Otherwise the one-based page number pageNumber + 1 must
        /// appear in the list.
        /// </summary>
        private bool CanRenderWatermark(int pageNumber)
        {
            if (Watermark == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(WatermarkPrintOnPages))
            {
                return true;
            }
            ArrayList pages = new ArrayList();
            if (!ARUtils.ParseCommaDelimitedPageList(WatermarkPrintOnPages, pages))
            {
                return false;
            }
            return pages.Contains(pageNumber + 1);
        }

        internal event EventHandler InitializationStarted;

        internal event EventHandler<InitializationCompletedEventArgs> InitializationCompleted;

        [DescriptionRes("Desc_ActiveReport_FetchData")]
        public event FetchEventHandler FetchData;

        /// <summary>
        /// Lets event handlers set EOF, starting from the caller's value. A compiled script's fetch
        /// method may then override it, but only when the method was handled and returned a bool.
        /// For example handlers leaving false and the script returning true yields true.
        /// </summary>
        internal void RaiseFetchData(ref bool eof)
        {
            FetchEventArgs args = new FetchEventArgs(eof);
            FetchData?.Invoke(this, args);
            eof = args.EOF;
            if (m_scriptEngine != null)
            {
                bool handled;
                object result = m_scriptEngine.ExecuteMethod("ActiveReport_FetchData", new object[] { eof }, out handled);
                if (result is bool && handled)
                {
                    eof = (bool)result;
                }
            }
        }

        [DescriptionRes("Desc_ActiveReport_ReportStart")]
        public event EventHandler ReportStart;

        /// <summary>
        /// Clears any previous engine, then compiles a new one when forced or when report script or
        /// global code exists. Global code is added as a module before the report script. The
        /// language is VB for "VB.NET" and C# otherwise. The names visible to the script are then
        /// registered: rpt for the report, named items, then sections and their controls.
        /// </summary>
        internal void InitializeScriptEngine(bool bForce)
        {
            m_scriptEngine?.Clear();
            bool initialized = false;
            // With no script or global code and no force, no new engine is built and no names are
            // registered.
            if (bForce || !string.IsNullOrEmpty(m_script) || !string.IsNullOrEmpty(m_scriptGlobalCode))
            {
                m_scriptEngine = new DDScripting(DefaultScriptCompiler.Instance);
                List<string> modules = new List<string>();
                // Module order places the global code ahead of the report script.
                if (m_scriptGlobalCode != null)
                {
                    modules.Add(m_scriptGlobalCode);
                }
                if (m_script != null)
                {
                    modules.Add(m_script);
                }
                m_scriptEngine.Language = ScriptLanguage.Equals("VB.NET", StringComparison.InvariantCultureIgnoreCase)
                    ? Core.Scripting.Language.VB
                    : Core.Scripting.Language.CSharp;
                foreach (string module in modules)
                {
                    m_scriptEngine.AddModule(module);
                }
                if (this.ScriptReferences != null)
                {
                    m_scriptEngine.AddReferences(m_scriptReferences);
                }
                m_scriptEngine.SetEnableDebug(EnableScriptDebugging);
                m_scriptEngine.SetRootComponent(this);
                initialized = true;
            }
            if (m_scriptEngine != null && initialized)
            {
                IList<string> addedNames = new List<string>();
                // Registration skips empty names and names already added, so the first holder
                // wins: rpt, then named items, then sections before their controls.
                m_scriptEngine.AddNamedItem("rpt", this.GetType(), this);
                addedNames.Add("rpt");
                if (_namesItems != null)
                {
                    foreach (KeyValuePair<string, object> item in _namesItems)
                    {
                        m_scriptEngine.AddNamedItem(item.Key, item.Value.GetType(), item.Value);
                        addedNames.Add(item.Key);
                    }
                }
                foreach (SectionReportModel.Section section in Sections)
                {
                    string sectionName = section.Name;
                    // A section whose name is skipped also has its controls skipped, since the
                    // control loop sits inside this check.
                    if (string.IsNullOrEmpty(sectionName) || addedNames.Contains(sectionName))
                    {
                        continue;
                    }
                    m_scriptEngine.AddNamedItem(sectionName, section.GetType(), section);
                    addedNames.Add(sectionName);
                    foreach (SectionReportModel.ARControl control in section.Controls)
                    {
                        string controlName = control.Name;
                        if (!string.IsNullOrEmpty(controlName) && !addedNames.Contains(controlName))
                        {
                            m_scriptEngine.AddNamedItem(controlName, control.GetType(), control);
                            addedNames.Add(controlName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives every section, in collection order, the chance to set up its own script engine
        /// against this report.
        /// </summary>
        internal void InitializeSectionScripts()
        {
            int count = m_sections.Count;
            for (int index = 0; index < count; index++)
            {
                m_sections[index].InitializeScriptEngine(this);
            }
        }

        internal void RaiseReportStart()
        {
            ReportStart?.Invoke(this, new EventArgs());
        }

        internal void RaiseReportStartScript()
        {
            if (m_scriptEngine != null)
            {
                m_scriptEngine.ExecuteMethod("ActiveReport_ReportStart");
            }
        }

        [DescriptionRes("Desc_ActiveReport_ReportEnd")]
        public event EventHandler ReportEnd;

        /// <summary>
        /// Raises ReportEnd to subscribers and the script, then clears the compiled engine, ending
        /// script state for the run.
        /// </summary>
        internal void RaiseReportEnd()
        {
            ReportEnd?.Invoke(this, new EventArgs());
            if (m_scriptEngine != null)
            {
                m_scriptEngine.ExecuteMethod("ActiveReport_ReportEnd");
                m_scriptEngine.Clear();
            }
        }

        /// <summary>
        /// Like RaiseReportEnd but keeps the engine. For a subreport it also clears the
        /// DataInitialize flag so the next run of the subreport raises it again.
        /// </summary>
        internal void RaiseReportEnd2()
        {
            ReportEnd?.Invoke(this, new EventArgs());
            if (m_scriptEngine != null)
            {
                m_scriptEngine.ExecuteMethod("ActiveReport_ReportEnd");
            }
            if (m_process != null && IsSubReport())
            {
                m_process.m_bDataInitializeFired = false;
            }
        }

        [DescriptionRes("Desc_ActiveReport_PageStart")]
        public event EventHandler PageStart;

        internal void RaisePageStart()
        {
            PageStart?.Invoke(this, new EventArgs());
            if (m_scriptEngine != null)
            {
                m_scriptEngine.ExecuteMethod("ActiveReport_PageStart");
            }
        }

        [DescriptionRes("Desc_ActiveReport_PageEnd")]
        public event EventHandler PageEnd;

        internal void RaisePageEnd()
        {
            PageEnd?.Invoke(this, new EventArgs());
            if (m_scriptEngine != null)
            {
                m_scriptEngine.ExecuteMethod("ActiveReport_PageEnd");
            }
        }

        [DescriptionRes("Desc_ActiveReport_DataInitialize")]
        public event EventHandler DataInitialize;

        internal void RaiseDataInitialize()
        {
            DataInitialize?.Invoke(this, new EventArgs());
            if (m_scriptEngine != null)
            {
                m_scriptEngine.ExecuteMethod("ActiveReport_DataInitialize");
            }
        }

        [DescriptionRes("Desc_ActiveReport_PrintProgress")]
        public event EventHandler PrintProgress;

        /// <summary>
        /// Re-raises the document's print progress with this report as sender and empty args.
        /// </summary>
        protected void PrintProgressEventHandler(object sender, EventArgs e)
        {
            PrintProgress?.Invoke(this, EventArgs.Empty);
        }

        [DescriptionRes("Desc_ActiveReport_PrintAborted")]
        public event EventHandler PrintAborted;

        protected void PrintAbortedEventHandler(object sender, EventArgs e)
        {
            PrintAborted?.Invoke(this, EventArgs.Empty);
        }

        [Browsable(false)]
        [DescriptionRes("Desc_ActiveReport_Changed")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler Changed;

        [DescriptionRes("Desc_ActiveReport_NoData")]
        public event EventHandler NoData;

        /// <summary>
        /// Notifies subscribers and then calls the script's no-data method, whose result is
        /// ignored.
        /// </summary>
        internal void RaiseNoData()
        {
            NoData?.Invoke(this, new EventArgs());
            if (m_scriptEngine != null)
            {
                bool handled;
                m_scriptEngine.ExecuteMethod("ActiveReport_NoData", new object[0], out handled);
            }
        }

        /// <summary>
        /// Marks the report dirty and subscribes to each current section's control changes, so
        /// later control edits also mark it dirty.
        /// </summary>
        private void OnSectionsChanged(object sender, EventArgs e)
        {
            IsDirty = true;
            int count = m_sections.Count;
            for (int index = 0; index < count; index++)
            {
                m_sections[index].Controls.Changed += OnControlsChanged;
            }
        }

        private void OnControlsChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        [Browsable(false)]
        [DescriptionRes("Desc_ActiveReport_IsDirty")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDirty
        {
            get { return _isDirty; }
            // Changed is raised on every assignment, including setting false after a save and
            // assigning an unchanged value.
            set
            {
                _isDirty = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        [DefaultValue(true)]
        [DescriptionRes("Desc_ActiveReport_ShowParameterUI")]
        [Category("Appearance")]
        public bool ShowParameterUI
        {
            get { return m_bShowParamUI; }
            set
            {
                m_bShowParamUI = value;
                IsDirty = true;
            }
        }

        [DescriptionRes("Desc_ActiveReport_ParameterUIClosed")]
        public event ParameterUIClosedHandler ParameterUIClosed;

        public void RaiseParameterUIClosed(bool cancelled)
        {
            ParameterUIClosed?.Invoke(this, cancelled);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SectionReportModel.ParameterCollection Parameters
        {
            // Creates the collection on first use. When the data source exposes a parameter query
            // that differs from the cached one, query-created parameters are dropped and the query
            // parsed again. Without such a source the cached value is compared with itself, so no
            // parsing happens. Clearing the collection nulls the cache, forcing the next read to
            // reparse.
            get
            {
                Data.IQueryParams queryParams = DataSource as Data.IQueryParams;
                string paramQuery = queryParams == null ? cachedParamQuery : queryParams.ParamQuery;
                if (m_parameters == null || paramQuery != cachedParamQuery)
                {
                    if (m_parameters == null)
                    {
                        m_parameters = CreateParameterCollection();
                    }
                    if (queryParams != null)
                    {
                        m_parameters.ClearQueryCreated();
                        m_parameters.Parse(paramQuery);
                        cachedParamQuery = paramQuery;
                    }
                }
                return m_parameters;
            }
        }

        /// <summary>
        /// Hooks Cleared so the parse cache is invalidated whenever the collection is emptied.
        /// </summary>
        private SectionReportModel.ParameterCollection CreateParameterCollection()
        {
            SectionReportModel.ParameterCollection parameters = new SectionReportModel.ParameterCollection(this);
            parameters.Cleared += OnParametersCleared;
            return parameters;
        }

        private void OnParametersCleared(object sender, EventArgs args)
        {
            cachedParamQuery = null;
        }

        /// <summary>
        /// Locks or unlocks section shapes while a run is active; ignored after dispose.
        /// </summary>
        internal void LockShape(bool bLock)
        {
            if (m_sections != null)
            {
                m_sections.LockShape = bLock;
            }
        }

        internal DateTime RunDateTime
        {
            get { return runDateTime; }
            set { runDateTime = value; }
        }

        public void AddAssembly(Assembly assembly)
        {
            _externalAssemblyList.Add(assembly);
        }

        internal IEnumerable<Assembly> ExternalAssemblyList
        {
            get { return _externalAssemblyList; }
        }

        /// <summary>
        /// Returns false for an empty name, for a name already used by any section or control
        /// (case-sensitive), or for invalid identifier syntax.
        /// </summary>
        internal bool ValidateControlName(string baseName)
        {
            if (string.IsNullOrEmpty(baseName))
            {
                return false;
            }
            for (int sectionIndex = Sections.Count - 1; sectionIndex >= 0; sectionIndex--)
            {
                SectionReportModel.Section section = Sections[sectionIndex];
                if (section.Name == baseName)
                {
                    return false;
                }
                for (int controlIndex = section.Controls.Count - 1; controlIndex >= 0; controlIndex--)
                {
                    SectionReportModel.ARControl control = section.Controls[controlIndex];
                    if (control.Name != null && control.Name == baseName)
                    {
                        return false;
                    }
                }
            }
            return ValidateNameSyntax(baseName);
        }

        /// <summary>
        /// Accepts identifier-style names. The first character must be a letter, a letter number or
        /// an underscore. Later characters may also be digits, connector punctuation, combining
        /// marks or format characters. For example "_a1" passes, "1a" fails on its first character,
        /// and "a-b" fails on the dash.
        /// </summary>
        internal static bool ValidateNameSyntax(string baseName)
        {
            if (baseName.Length == 0)
            {
                return false;
            }
            for (int index = 0; index < baseName.Length; index++)
            {
                char ch = baseName[index];
                UnicodeCategory category = char.GetUnicodeCategory(ch);
                if (index == 0)
                {
                    if (!char.IsLetter(ch) && category != UnicodeCategory.LetterNumber && ch != '_')
                    {
                        return false;
                    }
                }
                else if (!char.IsLetterOrDigit(ch)
                    && ch != '_'
                    && category != UnicodeCategory.ConnectorPunctuation
                    && category != UnicodeCategory.LetterNumber
                    && category != UnicodeCategory.SpacingCombiningMark
                    && category != UnicodeCategory.NonSpacingMark
                    && category != UnicodeCategory.DecimalDigitNumber
                    && category != UnicodeCategory.Format)
                {
                    return false;
                }
            }
            return true;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Initializing
        {
            get { return initializing; }
        }

        /// <summary>
        /// A fresh initialisation of a report with no sections clears the thread's master-report
        /// queue. The style sheet is cleared before generated code repopulates it. The initializing
        /// flag lets MasterReport accept any value until EndInit.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            if (!initializing && Sections != null && Sections.Count == 0)
            {
                CurrentMasterReportQueue.Clear();
            }
            InitializationStarted?.Invoke(this, EventArgs.Empty);
            StyleSheet.Clear();
            initializing = true;
        }

        /// <summary>
        /// Ignored unless BeginInit ran. Throws if the per-thread queue field is null, otherwise
        /// enqueues this report's master flag, decides inheritance and raises
        /// InitializationCompleted with the result.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            if (!initializing)
            {
                return;
            }
            initializing = false;
            if (_masterReportQueue == null)
            {
                throw new ReportException(Resources.MasterReportException);
            }
            CurrentMasterReportQueue.Enqueue(masterReport);
            bool useLocalDetail = ValidateInheritance();
            InitializationCompleted?.Invoke(this, new InitializationCompletedEventArgs(useLocalDetail));
        }

        /// <summary>
        /// During initialisation any value is accepted. Otherwise the value sticks only for a sited
        /// report whose site is not the designer's design site; unsited reports and design sites
        /// force it to false.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_MasterReport")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool MasterReport
        {
            get { return masterReport; }
            set
            {
                if (initializing)
                {
                    masterReport = value;
                    return;
                }
                if (site != null && site.ToString() != "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite")
                {
                    masterReport = value;
                }
                else
                {
                    masterReport = false;
                }
            }
        }

        /// <summary>
        /// Consumes the single queued flag. More than one entry clears the queue and throws. A
        /// false entry is put back and true is returned, meaning use the local detail. A true entry
        /// leaves the queue empty and returns false. For example a plain report enqueues false in
        /// EndInit, dequeues it here, re-enqueues false and returns true.
        /// </summary>
        private static bool ValidateInheritance()
        {
            if (CurrentMasterReportQueue.Count > 1)
            {
                CurrentMasterReportQueue.Clear();
                throw new ReportException(Resources.MasterReportException);
            }
            if (!CurrentMasterReportQueue.Dequeue())
            {
                CurrentMasterReportQueue.Enqueue(false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Container for non-visual tray components; created on first access and disposed with the
        /// report.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Container Components
        {
            get
            {
                if (reportComponents == null)
                {
                    reportComponents = new Container();
                }
                return reportComponents;
            }
        }

        /// <summary>
        /// Compares the component's name, lower-cased with the invariant culture, against every
        /// section and control name. An empty name never counts as a duplicate. Unlike
        /// VerifyReportComponentName, parameters, calculated fields and tray components are not
        /// checked.
        /// </summary>
        internal bool IsDuplicateName(IComponent component)
        {
            string componentName = GetComponentName(component).ToLower(CultureInfo.InvariantCulture);
            if (componentName == string.Empty)
            {
                return false;
            }
            foreach (SectionReportModel.Section section in Sections)
            {
                string existingName = section.Name;
                if (existingName != null)
                {
                    existingName = existingName.ToLower(CultureInfo.InvariantCulture);
                }
                if (existingName == componentName)
                {
                    return true;
                }
                foreach (SectionReportModel.ARControl control in section.Controls)
                {
                    existingName = control.Name;
                    if (existingName != null)
                    {
                        existingName = existingName.ToLower(CultureInfo.InvariantCulture);
                    }
                    if (existingName == componentName)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Captures a license failure instead of throwing, so the constructor always completes.
        /// </summary>
        private void ValidateLicense()
        {
            try
            {
                _license = GetLicense(this);
            }
            catch (LicenseException ex)
            {
                _licenseError = ex;
            }
        }

        private bool IsLicensed
        {
            get
            {
                return GrapeCity.Licenses.QuaveRenEngineLicenseProvider.IsLicensed(_license)
                    && !GrapeCity.Licenses.QuaveRenEngineLicenseProvider.IsTrial(_license);
            }
        }

        /// <summary>
        /// LicenseManager.Validate throws LicenseException when no valid license is granted; the
        /// call is wrapped in a member-access assertion helper and its result returned through the
        /// captured variable.
        /// </summary>
        private License GetLicense(object obj)
        {
            License license = null;
            AssertionHelper.ExecuteWithMemberAccessAssert(access =>
            {
                license = LicenseManager.Validate(typeof(SectionReport), obj);
            });
            return license;
        }

        /// <summary>
        /// The only legacy-load check: a report without sections yields one error message;
        /// otherwise the list is empty.
        /// </summary>
        private ArrayList Validate()
        {
            ArrayList errors = new ArrayList();
            if (Sections == null || Sections.Count == 0)
            {
                errors.Add("Report does not contain sections");
            }
            return errors;
        }

        [DefaultValue((string)null)]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CultureStringConverter, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [DescriptionRes("CulturePropertyDescription")]
        [Category("Data")]
        [Localizable(true)]
        public CultureInfo Culture
        {
            // Assigning the current value does nothing. Neutral cultures such as "en" throw, while
            // specific ones such as "en-US" or null are accepted.
            get { return _cultureInfo; }
            set
            {
                if (value == _cultureInfo)
                {
                    return;
                }
                if (value != null && value.IsNeutralCulture)
                {
                    throw new ArgumentException(Resources.ERROR_INVALID_CULTURE);
                }
                _cultureInfo = value;
            }
        }

        /// <summary>
        /// Falls back to a copy of the thread's current culture, so callers can change it without
        /// affecting the thread.
        /// </summary>
        internal CultureInfo GetCurrentCulture()
        {
            return _cultureInfo ?? (CultureInfo)CultureInfo.CurrentCulture.Clone();
        }

        internal static bool IsRunning(SectionReport report)
        {
            return report != null && report.m_state == ReportState.InProgress;
        }

        object ICloneable.Clone()
        {
            SectionReport clone = new SectionReport();
            Clone(clone);
            return clone;
        }

        /// <summary>
        /// Copies this report into the given one by saving the layout to memory and loading it
        /// back. Saving would clear IsDirty, so the flag is restored afterwards. The clone also
        /// receives the resource locator, font resolver, credential handlers, external assemblies,
        /// named items, global code, custom namespaces, script references, name, data source, data
        /// member and debug setting. The data source object itself is shared, not duplicated.
        /// </summary>
        protected void Clone(SectionReport clone)
        {
            using (MemoryStream layoutStream = new MemoryStream())
            {
                // SaveXmlLayout sets IsDirty to false, hence the save and restore around it.
                bool wasDirty = IsDirty;
                try
                {
                    SaveLayout(layoutStream);
                }
                finally
                {
                    IsDirty = wasDirty;
                }
                layoutStream.Position = 0L;
                // These are set before LoadLayout, so the load already uses the source report's
                // resource base, fonts and credential handlers.
                clone.ResourceLocator = this.ResourceLocator;
                clone.FontResolver = FontResolver;
                clone.LocateCredentials = LocateCredentials;
                clone.LoadLayout(layoutStream);
                clone._externalAssemblyList.AddRange(_externalAssemblyList);
                if (_namesItems != null)
                {
                    foreach (KeyValuePair<string, object> item in _namesItems)
                    {
                        clone.AddNamedItem(item.Key, item.Value);
                    }
                }
                if (!string.IsNullOrEmpty(m_scriptGlobalCode))
                {
                    clone.AddCode(m_scriptGlobalCode);
                }
                if (_scriptReferences != null)
                {
                    foreach (string customNamespace in _scriptReferences.CustomNamespaces)
                    {
                        clone._scriptReferences.CustomNamespaces.Add(customNamespace);
                    }
                }
                if (m_scriptReferences != null && m_scriptReferences.Count > 0)
                {
                    clone.m_scriptReferences = new List<string>(m_scriptReferences);
                }
                clone.Name = Name;
                // Assigned after the layout load, which may itself have set a data source from the
                // XML.
                clone.DataSource = DataSource;
                clone.DataMember = DataMember;
                clone.EnableScriptDebugging = EnableScriptDebugging;
            }
        }

        /// <summary>
        /// Tries to create the serializable document subclass and falls back to a plain
        /// SectionDocument on any exception. Keeping the construction in a separate non-inlined
        /// method means a failure resolving that type surfaces when the helper is compiled or
        /// called, inside this try.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static GrapeCity.QuaveRen.Document.SectionDocument CreateSectionDocument()
        {
            try
            {
                return CreateSerializableSectionDocument();
            }
            catch (Exception)
            {
                return new GrapeCity.QuaveRen.Document.SectionDocument();
            }
        }

        /// <summary>
        /// Isolates the reference to the serializable subclass; see CreateSectionDocument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static GrapeCity.QuaveRen.Document.SectionDocument CreateSerializableSectionDocument()
        {
            return new SerializableSectionDocument();
        }

        /// <summary>
        /// Carries EndInit's inheritance decision, true when the report should use its own detail
        /// section.
        /// </summary>
        internal sealed class InitializationCompletedEventArgs : EventArgs
        {
            private readonly bool useLocalDetail;

            public InitializationCompletedEventArgs(bool useLocalDetail)
            {
                this.useLocalDetail = useLocalDetail;
            }

            public bool UseLocalDetail
            {
                get { return useLocalDetail; }
            }
        }

        /// <summary>
        /// Passed to FetchData handlers; handlers set EOF to tell the data loop there are no more
        /// records.
        /// </summary>
        public class FetchEventArgs : EventArgs
        {
            private bool eof;

            public FetchEventArgs(bool eof)
            {
                this.eof = eof;
            }

            public bool EOF
            {
                get { return eof; }
                set { eof = value; }
            }
        }

        /// <summary>
        /// Serializable document used by default; its explicit ISerializable implementation
        /// forwards to the base class's GetObjectData.
        /// </summary>
        [Serializable]
        private class SerializableSectionDocument : GrapeCity.QuaveRen.Document.SectionDocument, System.Runtime.Serialization.ISerializable
        {
            public SerializableSectionDocument()
            {
            }

            protected SerializableSectionDocument(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
                : base(info, context)
            {
            }

            [System.Security.SecurityCritical]
            [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
            void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            {
                GetObjectData(info, context);
            }
        }

        /// <summary>
        /// Default drawing factory used whenever no GDI factory is supplied. Each call reads the
        /// current font resolver: null uses the shared fonts factory, otherwise a wrapper routes
        /// font lookups to the resolver.
        /// </summary>
        private sealed class DefaultDrawingFactory : IDrawingFactory
        {
            private readonly Func<IFontResolver> _fonts;

            public DefaultDrawingFactory(Func<IFontResolver> fonts)
            {
                _fonts = fonts;
            }

            /// <summary>
            /// Builds a text metrics provider over the chosen fonts factory; the resolver is read
            /// per call, so later FontResolver changes take effect.
            /// </summary>
            public Drawing.ITextMetricsProvider CreateMetricsProvider()
            {
                IFontResolver fontResolver = _fonts();
                Drawing.Core.IFontsFactory fontsFactory;
                if (fontResolver == null)
                {
                    fontsFactory = Drawing.Core.FontsFactory.Instance;
                }
                else
                {
                    fontsFactory = new CustomFontsFactory(fontResolver);
                }
                return new Drawing.Core.TextMetricsProvider(fontsFactory, true);
            }

            public Drawing.IDrawingCanvas CreateDrawingCanvas(Graphics g, GraphicsUnit? graphicsUnit = null)
            {
                IFontResolver fontResolver = _fonts();
                Drawing.Core.IFontsFactory fontsFactory;
                if (fontResolver == null)
                {
                    fontsFactory = Drawing.Core.FontsFactory.Instance;
                }
                else
                {
                    fontsFactory = new CustomFontsFactory(fontResolver);
                }
                return Drawing.Gdi.GraphicsCanvasFactory.Create(g, graphicsUnit, (Rendering.Image.IImageConverterService)null, fontsFactory);
            }

            private sealed class CustomFontsFactory : Drawing.Core.IFontsFactory
            {
                private readonly IFontResolver _fontResolver;

                public CustomFontsFactory(IFontResolver fontResolver)
                {
                    _fontResolver = fontResolver;
                }

                public GrapeCity.Documents.Text.FontCollection GetFonts(Drawing.FontInfo fontInfo)
                {
                    // Weights of 600 and above count as bold; for example 700 is bold and 400 is
                    // not. Only italic style maps to italic.
                    return _fontResolver.GetFonts(fontInfo.Family, (short)fontInfo.Weight >= 600, fontInfo.Style == Drawing.FontStyle.Italic);
                }
            }
        }

        /// <summary>
        /// Printer-free fallback that derives printer page settings from the report's page
        /// settings. Known paper kinds use their standard size; custom kinds, or a known kind
        /// yielding a zero dimension, use the page settings' own width and height.
        /// </summary>
        private sealed class DefaultPrinterService : IPrinterService
        {
            public static readonly IPrinterService Instance = new DefaultPrinterService();

            private DefaultPrinterService()
            {
            }

            public PrinterPageSettings ApplyPrinterSettings(PageSettings pageSettings)
            {
                // Custom paper starts from an empty size, so it always falls through to the
                // explicit width and height.
                SizeF paperSize = pageSettings.PaperKind == System.Drawing.Printing.PaperKind.Custom
                    ? SizeF.Empty
                    : GrapeCity.QuaveRen.PageSettings.CalcKnownPaperSize(pageSettings.PaperKind);
                if (paperSize.Width == 0f || paperSize.Height == 0f)
                {
                    paperSize = new SizeF(pageSettings.PaperWidth, pageSettings.PaperHeight);
                }
                return new PrinterPageSettings(pageSettings.Orientation == PageOrientation.Landscape, paperSize.Width, paperSize.Height);
            }
        }

        /// <summary>
        /// Fallback comparison: two nulls are equal, one null is not, otherwise reference equality
        /// or Image.Equals decides.
        /// </summary>
        private sealed class DefaultImageComparisonService : IImageComparisonService
        {
            public static readonly IImageComparisonService Instance = new DefaultImageComparisonService();

            private DefaultImageComparisonService()
            {
            }

            public bool ImageEquals(Image image1, Image image2)
            {
                if (image1 == null)
                {
                    return image2 == null;
                }
                if (image2 == null)
                {
                    return false;
                }
                return image1 == image2 || image1.Equals(image2);
            }
        }

        /// <summary>
        /// Default script compiler; compiles through the core code compiler with a fresh assembly
        /// loader per call.
        /// </summary>
        private sealed class DefaultScriptCompiler : IScriptCompiler
        {
            public static readonly IScriptCompiler Instance = new DefaultScriptCompiler();

            private DefaultScriptCompiler()
            {
            }

            /// <summary>
            /// The loader is disposed as soon as compilation returns; the compiled assembly and the
            /// diagnostics are passed back through the out parameters.
            /// </summary>
            private static bool TryCompile(Core.Scripting.Language language, string sourceCode, string[] references, out Assembly assembly, out IEnumerable<Core.Scripting.CompilationResult> compilationResults, bool enableDebug = false)
            {
                bool compiled;
                IEnumerable<Core.Scripting.CompilationResult> results;
                using (Core.Scripting.AssemblyLoader loader = new Core.Scripting.AssemblyLoader())
                {
                    compiled = Core.Scripting.CodeCompiler.TryCompile(language, sourceCode, references, loader, out assembly, out results, enableDebug);
                }
                compilationResults = results;
                return compiled;
            }

            bool IScriptCompiler.TryCompile(Core.Scripting.Language language, string sourceCode, string[] references, out Assembly assembly, out IEnumerable<Core.Scripting.CompilationResult> compilationResults, bool enableDebug)
            {
                return TryCompile(language, sourceCode, references, out assembly, out compilationResults, enableDebug);
            }
        }

        /// <summary>
        /// Signature for FetchData subscribers; the args carry the EOF flag in and out.
        /// </summary>
        public delegate void FetchEventHandler(object sender, FetchEventArgs eArgs);

        public delegate void ParameterUIClosedHandler(object sender, bool cancelled);

        /// <summary>
        /// Run state: Idle after Stop, InProgress during page processing, Completed when the run
        /// has ended or been aborted.
        /// </summary>
        public enum ReportState
        {
            Idle = 0,
            InProgress = 1,
            Completed = 2,
        }

        /// <summary>
        /// Legacy layout format selector; both values are accepted by SaveLayout and produce the
        /// same output.
        /// </summary>
        public enum RpxFormat
        {
            Arnet = 0,
            Arnet3 = 1,
        }
    }
}
