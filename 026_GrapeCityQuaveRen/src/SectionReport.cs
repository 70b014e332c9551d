/*
 * Holds a report definition and turns it into pages of a SectionDocument. The definition is
 * sections and their controls, a data layer, parameters, calculated fields, a style sheet, script
 * text and page settings. Run leads to RunImpl, which calls ProcessInit once, then ProcessPage
 * repeatedly while m_state stays InProgress and no cancel is flagged, and finally ProcessClose.
 * Layouts are saved as XML by SaveXmlLayout. They are loaded either by LoadXmlLayout or by a
 * SerializationManager, chosen by the Version attribute that LoadXmlDoc stores in the static
 * ARControl.XmlPersistVersion. The script engine is built lazily from the script text, added code
 * and references, and is discarded whenever any of those inputs change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Security;
using System.Globalization;
using GrapeCity.QuaveRen.Serializer;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Compiler;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Chart.Designer;
using System.Security.Permissions;
using Section = GrapeCity.QuaveRen.SectionReportModel.Section;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Reflection;

namespace GrapeCity.QuaveRen
{

    /// <summary>
    /// SectionReport is the main container for the report's definition and the rendered document.
    /// </summary>
    [LicenseProvider(typeof(GrapeCity.Licenses.QuaveRenEngineLicenseProvider))]
    [DesignerCategory("Component"), DefaultProperty("Name"), DefaultEvent("ReportStart")]
    [DesignerSerializer("GrapeCity.QuaveRen.Serializer.ReportCodeDomSerializer, GrapeCity.QuaveRen.Serializer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design"), RootDesignerSerializer("GrapeCity.QuaveRen.Serializer.ReportRootCodeDomSerializer, GrapeCity.QuaveRen.Serializer, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design", true), Designer("GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner.ReportDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.ComponentModel.Design.IRootDesigner)), ToolboxItem(false)]
    public class SectionReport : MarshalByRefObject, IComponent, IDisposable, IStyleSheetProvider, System.ComponentModel.ISupportInitialize, ICloneable
    {
        /// <summary>
        /// Runs once, before the first instance is created or any static member is used, and passes
        /// the Resources type to the embedded resource manager. The instance constructor reads
        /// several Resources values, such as the default script language, so this step precedes
        /// them.
        /// </summary>
        static SectionReport()
        {
            GrapeCity.QuaveRen.Tools.EmbeddedResourceManager.InjectTo(typeof(GrapeCity.QuaveRen.Resources));
        }

        /// <summary>
        /// Occurs when credentials for a data source are required.
        /// </summary>
        public event Chart.Designer.LocateCredentialsEventHandler LocateCredentials;

        /// <summary>
        /// Rebuilt on every run by FillCrossSectionControlList. The list is cleared rather than
        /// replaced, so the reference handed out by CrossSectionControls stays valid across runs.
        /// </summary>
        readonly List<CrossSectionControlBase> _crossSectionControls = new List<CrossSectionControlBase>();
        /// <summary>
        /// Filled by AddAssembly, emptied by ResetScripts and copied wholesale into a clone;
        /// duplicates are not filtered out.
        /// </summary>
        internal readonly List<Assembly> _externalAssemblyList = new List<Assembly>();
        /// <summary>
        /// Starts empty rather than null. The Script setter and LoadXmlLayout replace it, and any
        /// replacement also drops the cached script engine.
        /// </summary>
        private string m_script = string.Empty;
        PictureAlignment m_watermarkAlignment = PictureAlignment.Center;
        /// <summary>
        /// Stored as a byte and cast back and forth by the LayoutAction property, so every enum
        /// value must fit in a byte.
        /// </summary>
        internal byte m_layoutAction = (byte)LayoutAction.GenerateDocument;
        /// <summary>
        /// Backs ShowParameterUI. SaveXmlLayout writes it only when it is false, and LoadXmlLayout
        /// treats the mere presence of the attribute as false.
        /// </summary>
        bool m_bShowParamUI = true;
        string _linkedStyleSheet = "";

        /// <summary>
        /// Initializes a new <see cref="SectionReport"/> instance.
        /// </summary>
        public SectionReport ()
        {
            // The document must exist before DelayedPages wraps its Pages collection, and the
            // sections must exist before their Changed handler is attached. The data and binding
            // layers receive this report, so they are created after the fields they may read are
            // set.
            m_document = CreateSectionDocument();
            delayedPages = new DelayedPages(this.Document.Pages);
            _styleSheet = new MivoVia.StyleSheet(true);
            m_sections = new SectionCollection(this);
            m_sections.Changed += new System.EventHandler(OnSectionsChanged);
            m_maxPages = 0;
            m_dataLayer = new DataLayer(this);
            m_bindingLayer = new BindingLayer(this);
            m_pageSettings = new PageSettings();
            m_printWidth = GetDefaultPrintWidth();
            m_scriptLang = Resources.DefaultSectionReportScriptLanguage;
            calculatedFields = new GrapeCity.QuaveRen.Data.FieldCollection(this);
            masterReport = false;
            _scriptReferences = ScriptReferences.Create(m_scriptLang);
            // A failed license check does not stop construction; the LicenseException is kept in
            // _licenseError and rethrown by Run, and by RunAndSaveDocument for most callers.
            ValidateLicense();
            m_document.PrintProgress += new PrintProgressEventHandler(this.PrintProgressEventHandler);
            m_document.PrintAborted += new PrintAbortedEventHandler(this.PrintAbortedEventHandler);
            // The trailing backslash makes the Uri name a directory. Relative resource paths are
            // then resolved inside the current directory instead of replacing its last path
            // segment.
            var uriString = System.IO.Directory.GetCurrentDirectory() + "\\";
            ResourceLocator = new DefaultResourceLocator(new Uri(uriString));
        }

        /// <summary>
        /// Returns the serializable document when it can be created and a plain SectionDocument on
        /// any exception. Because the helper is kept out of line, a failure to load its type shows
        /// up when the helper is compiled at the call, which happens inside the try below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obfuscation(Feature = "renaming", Exclude = true)]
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obfuscation(Feature = "renaming", Exclude = true)]
        private static GrapeCity.QuaveRen.Document.SectionDocument CreateSerializableSectionDocument()
        {
            return new SerializableSectionDocument();
        }

        /// <summary>
        /// GrapeCity.QuaveRen.ResourceLocator.
        /// </summary>
        [Browsable(false), 
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ResourceLocator ResourceLocator { get; set; }

        /// <summary>
        /// Script references including namespace.
        /// </summary>
        [Browsable(false)]
        public ScriptReferences ScriptReferences { get { return _scriptReferences; } }

        /// <summary>
        /// Exposes the same list instance that FillCrossSectionControlList clears and refills.
        /// </summary>
        internal IList<CrossSectionControlBase> CrossSectionControls { get { return _crossSectionControls; } }

        /// <summary>
        /// The backing field is ThreadStatic, so each thread lazily gets its own default style
        /// sheet and never sees another thread's instance.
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
        /// Gets or sets the store of <see cref="Queue{bool}"/> if report is masterReport or not.
        /// </summary>
        /// <remarks>
        /// This prop exists to do MasterReport compile time check. Using c# reflection 
        /// we can get a type of a class inherited from our report to check if there something already inhereted in our original report/subreport 
        /// </remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public static Queue<bool> CurrentMasterReportQueue
        {
            // Lazily creates a per-thread queue, because the backing field is ThreadStatic.
            // EndInit tests the backing field directly and throws if it is null, so on each thread
            // the queue must first be created through this getter (BeginInit does this for a
            // report with no sections) or assigned by the setter.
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
        /// Returns 0 once Dispose has released the delayed pages, so callers that compare page
        /// counts still get a number.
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
        /// <summary>
        /// Used by designer to suppress numerous changed events while serializing the report.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public bool IsSerializing
        {
            // LoadXmlLayout sets this to true before reading a layout and back to false at the end
            // of the read.
            get { return this.isSerializing; }
            set
            {
                if (isSerializing != value)
                {
                    isSerializing = value;
                }
            }
        }
        /// <summary>
        /// The absolute path to the binary files used by the report (e.g. pictures).
        /// </summary>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string BinPath { get; set; }

        /// <summary>
        /// Returns false when another component in the same site container already has this site
        /// name. The comparison is exact and case-sensitive, the component being renamed is
        /// excluded by reference, and an unsited report or one without a container always gets
        /// true.
        /// </summary>
        internal Boolean ValidateSiteName(IComponent comp, String value)
        {
            if (site != null && site.Container != null)
                foreach (IComponent cmp in site.Container.Components)
                    if (cmp != comp && cmp.Site != null)
                        if (cmp.Site.Name == value)
                            return false;

            return true;
        }

        /// <summary>
        /// Indicates the cancellation of external processing.
        /// </summary>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        DescriptionRes("Desc_Event_OnCancel")]
        public event Action OnCancel;

        /// <summary>
        /// Converts inches to cm.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_InchToCm")]
        public static float InchToCm(float value)
        {
            // Example: 2 inches gives 2 × 2.54 = 5.08 cm.
            return value * 2.54f;
        }

        /// <summary>
        /// Converts cm to inches.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_CmToInch")]
        public static float CmToInch(float value)
        {
            // Example: 5.08 cm gives 5.08 / 2.54 = 2 inches.
            return value / 2.54f;
        }

#region IDisposable Members

        /// <summary>
        /// Disposes <see cref="SectionReport"/> instance.
        /// </summary>
        public void Dispose()
        {
            // The object has no finalizer of its own shown here, but suppressing finalization
            // keeps the usual dispose pattern for derived types.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// If <see cref="SectionReport"/> instance is disposed.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsDisposed
        {
            get
            {
                return _disposed;
            }
        }


        /// <summary>
        /// Raised by Dispose method. Calls <see cref="IDisposable.Dispose"/> method on all components.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Releases everything only on the first call with disposing true. _disposed is set
            // even when disposing is false, so any later call does nothing. Each owned part is
            // disposed and its field set to null, which is why DelayedPagesCount, DataSource and
            // DataMember check for null afterwards. The Disposed event is raised last, after all
            // parts are gone.
            if (!_disposed)
            {
                if (disposing)
                {
                    m_document.Pages.InternalPurgeImageResources();
                    if (_license != null)
                    {
                        _license.Dispose();
                        _license = null;
                    }

                    // Detaches the per-section control handlers and the collection handler before
                    // the collection is disposed, so the report stops reacting to its events.
                    if (m_sections != null)
                    {
                        // section removed event handling is effectively removed
                        foreach (Section section in m_sections)
                        {
                            section.Controls.Changed -= OnControlsChanged;
                        }
                        m_sections.Changed -= OnSectionsChanged;
                        // dispose sections
                        m_sections.Dispose();
                        m_sections = null;
                    }

                    // dispose m_dataLayer
                    if (m_dataLayer != null)
                    {
                        ((IDisposable)m_dataLayer).Dispose();
                        m_dataLayer = null;
                    }

                    // m_bindingLayer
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

                    // A subreport leaves its processing object alone; only a top-level report
                    // disposes the graphics cache, its Graphics and the process itself.
                    if (m_process != null && !IsSubReport())
                    {
                        if (m_process.graphicsCache != null)
                        {
                            // The Graphics wrapped by the cache is disposed explicitly before the
                            // cache, the same order ProcessClose uses.
                            m_process.graphicsCache.Graphics.Dispose();
                            m_process.graphicsCache.Dispose();
                            m_process.graphicsCache = null;
                        }
                        m_process.Dispose();
                        m_process = null;
                    }

                    // All script inputs are dropped so that a disposed report cannot rebuild an
                    // engine from stale text.
                    m_script = null;
                    m_scriptGlobalCode = null;
                    if (m_scriptEngine != null)
                    {
                        m_scriptEngine.Dispose();
                        m_scriptEngine = null;
                    }
                    m_scriptReferences = null;
                    _scriptReferences = null;

                    // Unsubscribes from the collection's Cleared event so it no longer holds a
                    // path back to this report through the handler.
                    if (m_parameters != null)
                    {
                        m_parameters.Cleared -= OnParametersCleared;
                        m_parameters = null;
                    }

                    // Raised only on a disposing call and only once, because the outer check skips
                    // repeated calls.
                    if (Disposed != null)
                    {
                        Disposed(this, EventArgs.Empty);
                    }
                }
            }
            _disposed = true;
        }
#endregion

        /// <summary>
        /// Reads the resolution of the shared reference graphics once, when constructed; later
        /// changes to that graphics are not reflected in these read-only fields.
        /// </summary>
        sealed internal class IntGlobals
        {
            public readonly float DotsPerInchX;
            public readonly float DotsPerInchY;

            internal IntGlobals() {
                var Gxx = SafeGraphics.ReferenceGraphics;
                DotsPerInchX = Gxx.DpiX;
                DotsPerInchY = Gxx.DpiY;
            }
        }

        /// <summary>
        /// Created lazily on first use. Unlike the style sheet and master-report queue, the backing
        /// field is not ThreadStatic, so one instance is shared by all threads.
        /// </summary>
        internal static IntGlobals Globals {
            get {
                if (__globals == null) {
                    __globals = new IntGlobals();
                }
                return __globals;
            }
        }

        /// <summary>
        /// Indicates the disposal of <see cref="SectionReport"/> instance.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [DescriptionRes("Desc_ActiveReport_Disposed")]
        public event System.EventHandler Disposed;            

        #region IComponent Members
        /// <summary>
        /// Name, InvalidateStyles, ScriptLanguage, MasterReport, data-source lookup and
        /// component-tray writing all behave differently depending on whether this site is set.
        /// </summary>
        ISite IComponent.Site
        {
            get
            {
                return site;
            }
            set
            {
                site = value;
            }
        }
        #endregion
        [Browsable(false)]
        /// <summary>
        /// Gets/sets the report's name.
        /// </summary>
        public string Name
        {
            // While sited, each read copies the site name into the cached field, so a rename done
            // through the designer is picked up on the next read.
            get
            {
                if (site != null)
                {
                    name = site.Name;
                }
                return name;
            }
            // Identifier validation applies only while sited and only when the name changes. For
            // example, "Report 1" fails because of the space, whereas an unsited report accepts
            // any string, including null.
            set
            {
                if (site != null && name != value)
                {
                    if (!System.CodeDom.Compiler.CodeGenerator.IsValidLanguageIndependentIdentifier(value))
                        throw new Exception(string.Format(Resources.SectionReportNameIsNotValidFormat, value));
                    site.Name = value;
                }
                if (name != value)
                {
                    name = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the report server URL.
        /// </summary>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("Server reports are no longer supported")]
        public string ReportServerUri
        {
            // Still written to and read from layouts by SaveXmlLayout and LoadXmlLayout even
            // though it is marked obsolete.
            get;
            set;
        }

        /// <summary>
        /// Gets the StyleSheet object for the report.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        MivoVia.StyleSheet IStyleSheetProvider.StyleSheet
        {
            // Returns the raw style sheet as it stands; unlike the public StyleSheet property it
            // does not create one when the field is null.
            get
            {
                return _styleSheet;
            }
        }
        /// <summary>
        /// Gets the StyleSheet object for the report.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
        Browsable(false), DescriptionRes("Desc_ActiveReport_StyleSheet")]
        public GrapeCity.QuaveRen.SectionReportModel.StyleSheet StyleSheet {
            // Creates the internal sheet first and then the wrapper, because the wrapper is built
            // around this report. LoadStyles replaces the wrapper, and the getter only creates one
            // when none exists.
            get {
                if (_styleSheet == null) {
                    _styleSheet = new MivoVia.StyleSheet(true);
                }
                if (styleSheet == null) {
                    styleSheet = new GrapeCity.QuaveRen.SectionReportModel.StyleSheet(this);
                }
                return styleSheet;
            }
            // Replacing the wrapper pushes its styles to every section's controls at once through
            // InvalidateStyles.
            private set {
                styleSheet = (GrapeCity.QuaveRen.SectionReportModel.StyleSheet)value;
                InvalidateStyles();
            }
        }

        /// <summary>
        /// Sets the designer view styles to the ones stored in the stylesheet.
        /// </summary>
        public void InvalidateStyles()
        {
            // Does nothing until a wrapper exists. When the report is sited in a designer host,
            // the root designer's view is repainted together with its child controls, because
            // Invalidate is called with true.
            if (styleSheet != null)
            {
                foreach (Section section in Sections)
                {
                    section.Controls.SetStyleSheet(styleSheet.Styles);
                }

                // when in the designer, changing the stylesheet should immediately update the view.
                if(site != null && site.Container is IDesignerHost) {
                    var designer = ((IDesignerHost)site.Container).GetDesigner(this) as IRootDesigner;
                    if (designer != null) {
                        var view = designer.GetView(System.ComponentModel.Design.ViewTechnology.Default) as Control;
                        if(view != null) {
                            view.Invalidate(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives internal callers the data layer itself; it is null after Dispose.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal DataLayer DataLayer()
        {
            return m_dataLayer;
        }
        
        /// <summary>
        /// Opens the data layer to use datasource without calling run first.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OpenDataLayer()
        {
            // Opens with null credentials, so no LocateCredentials lookup takes place on this
            // path.
            m_dataLayer.Open(null, null);
        }

        /// <summary>
        /// Close the data layer
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CloseDataLayer()
        {
            m_dataLayer.Close();
        }

        /// <summary>
        /// Gets the version of the report engine.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_Version")]
        public string Version { get { return "14.2.20743.0"; } }

        /// <summary>
        /// Width in inches. It is always kept between 0 and MAX_PRINTWIDTH, both by the setter and
        /// by GetDefaultPrintWidth.
        /// </summary>
        float m_printWidth;
        private const float MAX_PRINTWIDTH = 800.0f;

        /// <summary>
        /// Gets or sets the width of the report's printable area, in inches.
        /// </summary>
        [GrapeCity.QuaveRen.General.ResDefaultValue("DefaultSectionReportPrintWidth", typeof(float)), 
        Category("Behavior"), DescriptionRes("Desc_ActiveReport_PrintWidth")]
        public float PrintWidth
        {
            // The value returned here is the already clamped width.
            get
            {
                return m_printWidth;
            }
            set
            {
                // Clamps instead of throwing: -1 becomes 0 and 900 becomes 800. Marking the report
                // dirty then raises Changed.
                m_printWidth = value;
                if (m_printWidth < 0.0f)
                    m_printWidth = 0.0f;

                if (m_printWidth > MAX_PRINTWIDTH)
                    m_printWidth = MAX_PRINTWIDTH;

                IsDirty = true;
            }
        }

        /// <summary>
        /// Created in the constructor, replaced in LoadXmlLayout only if it is null, and set to
        /// null by Dispose.
        /// </summary>
        SectionCollection m_sections;
        /// <summary>
        /// Gets the sections collection.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DescriptionRes("Desc_ActiveReport_Sections")]
        public SectionCollection Sections
        {
            get
            {
                return m_sections;
            }
        }        
        
        /// <summary>
        /// Fires when a section is added.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        [DescriptionRes("Desc_ActiveReport_SectionAdded")]
        public event SectionEventHandler SectionAdded;

        /// <summary>
        /// Fires when a section is removed.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [DescriptionRes("Desc_ActiveReport_SectionRemoved")]
        public event SectionEventHandler SectionRemoved;

        /// <summary>
        /// Raises SectionAdded with the arguments unchanged; nothing happens when no handler is
        /// attached.
        /// </summary>
        internal void OnSectionAdded(SectionEventArgs sectionEventArgs)
        {
            if (SectionAdded != null)
                SectionAdded(this, sectionEventArgs);
        }

        internal void OnSectionRemoved(SectionEventArgs sectionEventArgs)
        {
            if (SectionRemoved != null)
                SectionRemoved(this, sectionEventArgs);
        }

        /// <summary>
        /// Created once in the constructor and never replaced. Every run writes its pages into this
        /// document, which is why Restart and Cancel clear its Pages.
        /// </summary>
        readonly GrapeCity.QuaveRen.Document.SectionDocument m_document;
        /// <summary>
        /// The page display object for this SectionReport. This property provides the ability to access the
        /// document pages, current report position data, rulers and text searching functionality.
        /// </summary>
        [Browsable(false), Category("Data"),
        DescriptionRes("Desc_ActiveReport_Document"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GrapeCity.QuaveRen.Document.SectionDocument Document
        {
            get
            {
                return m_document;
            }
        }

        /// <summary>
        /// Runs the ARDX (formerly rdx) document.
        /// </summary>
        /// <param name="stream">Output stream to which ardx will be saved to.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RunAndSaveDocument(System.IO.Stream stream)
        {
             // The stored license error is thrown only when the calling assembly's full name ends
             // differently from this assembly's, so callers carrying the same public key token
             // skip the check. RunImpl(true) pumps window messages between pages, and the finished
             // document is then saved compressed.
             if (_licenseError!=null && GetPublicKeyToken(Assembly.GetCallingAssembly()) != GetPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly()))
                throw _licenseError;

            RunImpl(true);
            Document.Save(stream, RdfFormat.ARNet, SaveOptions.Compressed);
        }

        /// <summary>
        /// Printer settings for this report.
        /// </summary>        
        [EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public byte[] PrinterSettings {
            // Forwards the document's printer settings bytes; no copy is made here.
            get { return this.Document.PrinterSettings; }
        }

        /// <summary>
        /// Splits the assembly's full name at commas and returns the last piece, which keeps its
        /// leading space. A name ending in ", PublicKeyToken=null" therefore yields "
        /// PublicKeyToken=null". The caller only compares two such results, so the space does not
        /// matter.
        /// </summary>
        private static string GetPublicKeyToken(Assembly assembly)
        {
            string[] parts = assembly.FullName.Split(',');
            if (parts == null || parts.Length == 0)
                return string.Empty;

            return parts[parts.Length - 1];
        }

        /// <summary>
        /// Zero means no limit. ProcessPage stops only when this value is non-zero and a page count
        /// reaches it.
        /// </summary>
        internal long m_maxPages;

        /// <summary>
        /// Gets or sets the maximum number of pages the report generates.
        /// </summary>
        [DefaultValue(0), Category("Behavior"), DescriptionRes("Desc_ActiveReport_MaxPages")]
        public long MaxPages
        {
            get
            {
                return m_maxPages;
            }
            // Negative values are rejected with an ArgumentException; zero is accepted and means
            // unlimited pages.
            set
            {
                IsDirty = true;
                if (value < 0)
                {
                    throw new ArgumentException(Resources.ARException1, Resources.ARException2);
                }
                m_maxPages = value;
            }
        }
        /// <summary>
        /// Returns a collection of available database fields for this report.
        /// Access to this property in the script is readonly.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false),
        DescriptionRes("Desc_ActiveReport_Fields")]
        public GrapeCity.QuaveRen.Data.FieldCollection Fields
        {
            // Reading fields has side effects. LocateCredentials may be raised for the report's
            // data source first. During a run in which DataInitialize has not yet fired, the
            // getter fires it, fetches the first record and stores the result and the fetched flag
            // in the process object, so handlers run before that first record is read.
            get {
                string un, pw;
                TryGetCredentials(DataSource, "Report", out un, out pw);
                var fields = m_dataLayer.GetFields(un, pw);

                if (null != m_process && !m_process.m_bDataInitializeFired)
                {
                    m_process.m_bDataInitializeFired = true;
                    RaiseDataInitialize();
                    m_process.m_bOnDemandFetchResult = m_dataLayer.GetNextRecord();
                    m_process.m_bOnDemandRecFetched = true;
                }
                
                return fields;
            }
        }

        /// <summary>
        /// Returns a hashset of duplicate field names exist in datasource.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public HashSet<string> DuplicateFieldNames
        {
            // Returns a new empty set when there is no data layer, so callers never receive null.
            get { return m_dataLayer?.DuplicateFieldNames ?? new HashSet<string>(); }
        }

        /// <summary>
        /// Created in the constructor with this report as owner, saved and read as the
        /// CalculatedFields layout element, and disposed by Dispose.
        /// </summary>
        GrapeCity.QuaveRen.Data.FieldCollection calculatedFields;
        /// <summary>
        /// Gets the report's collection of calculated fields.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        DescriptionRes("Desc_ActiveReport_CalculatedFields"),
        Browsable(false)]
        public GrapeCity.QuaveRen.Data.FieldCollection CalculatedFields
        {
            get
            {
                return calculatedFields;
            }
        }

        /// <summary>
        /// The setter accepts any value, including null. Dispose, LoadXmlLayout and LoadLayout2
        /// (unsited) all replace this object.
        /// </summary>
        PageSettings m_pageSettings;
        /// <summary>
        /// Gets or sets the report's page settings.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
        DescriptionRes("Desc_ActiveReport_PageSettings"), 
        Browsable(false), Category("Behavior")]
        public PageSettings PageSettings
        {
            get
            {
                return m_pageSettings;
            }
            set
            {
                m_pageSettings = value;
            }
        }

        /// <summary>
        /// Retrieves the C#/Visual Basic language code for this <see cref="SectionReport"/>. 
        /// Includes all code entered via the designer's scripting environment.
        /// </summary>
        [Category("Data"), Browsable(false), 
        DescriptionRes("Desc_ActiveReport_Script")]
        public string Script
        {
            // Returns the text exactly as it was last set, including after ScriptUtils.FixScript
            // has rewritten it during a layout load.
            get
            {
                return m_script;
            }
            set
            {
                // Dropping the cached engine forces the next InitializeScriptEngine call to
                // compile the new text instead of clearing and reusing the old engine.
                m_script = value;
                m_scriptEngine = null;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Whether to enable debugging for report script before running report.
        /// </summary>
        /// <remarks>
        /// Set this property to true to debug report script.
        /// This must be set before <see cref="SectionReport.Run()"/> method is called.
        /// </remarks>
        [DefaultValue(false), 
        DescriptionRes("Desc_ActiveReport_EnableScriptDebugging"), 
        Browsable(false)]
        public bool EnableScriptDebugging
        {
            // Setting either value drops the cached engine, because SetEnableDebug is applied only
            // when a new engine is built; this is why the setting must come before Run.
            get { return _enableScriptDebugging; }
            set
            {
                _enableScriptDebugging = value;
                m_scriptEngine = null;
            }
        }
        /// <summary>
        /// Binds data and runs scripted logic within report's controls and sections.
        /// Generates the pages.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_Run")]
        public void Run()
        {
            // Runs without pumping window messages between pages.
            Run(false);
        }
        /// <summary>
        /// Returns a collection of available database fields, including calculated fields.
        /// </summary>
        /// <returns>GrapeCity.QuaveRen.Data.FieldCollection</returns>
        public GrapeCity.QuaveRen.Data.FieldCollection AllFields()
        {
            // With no calculated fields, this returns Fields along with that property's side
            // effects. Otherwise it clones the data layer's fields, fetched with null credentials,
            // and appends every calculated field. For example, three database fields and two
            // calculated fields give a new collection of five. Each calculated field's
            // fieldCollection is then pointed back at the report's own calculated collection.
            int nCalcCount = calculatedFields.Count;
            if (nCalcCount == 0)
            {
                return Fields;
            }
            else
            {
                GrapeCity.QuaveRen.Data.FieldCollection flds = m_dataLayer.GetFields(null, null).Clone();
                for (int i = 0; i < nCalcCount; i++)
                {
                    flds.Add(calculatedFields[i]);
                    calculatedFields[i].fieldCollection = calculatedFields;
                }
                return flds;
            }
        }

        /// <summary>
        /// Returns a collection of available database fields, including calculated fields.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public GrapeCity.QuaveRen.Data.FieldCollection GetFields(string userid=null, string password=null)
        {
            // Returns null when there is no data layer; the credentials are passed straight
            // through, with no LocateCredentials lookup.
            return m_dataLayer?.GetFields(userid, password);
        }

        /// <summary>
        /// Returns false and null credentials when nobody handles LocateCredentials. Otherwise all
        /// handlers share one arguments object, so the values left by the last handler win, and
        /// true is returned even if those values are null. The origin text is placed into the data
        /// source name through a format resource.
        /// </summary>
        internal bool TryGetCredentials(object dataSource, string origin, out string userId, out string password)
        {
            var ret = false;
            userId = password = null;
            if (LocateCredentials != null)
            {
                var pd = new Chart.Designer.LocateCredentialsEventArgs(dataSource, string.Empty, Resources.DefaultCredentialsPrompt,
                    string.Format(Resources.DataSourceNameSuffix, origin));
                LocateCredentials(this, pd);
                userId = pd.UserName;
                password = pd.Password;
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Returns whether the named object exists in the database or in the parameters.
        /// </summary>
        /// <param name="name">Object identifier</param>
        /// <returns>Whether the named object exists</returns>
        internal bool OnCheckNamedItem(string name)
        {
            // An XML data source answers on its own. Otherwise a name is known when it is among
            // the data fields plus calculated fields, or when the Parameters indexer returns
            // non-null for it. AllFields can fire DataInitialize during a run.
            if (DataSource is XMLDataSource) //XmlData source is handled differently
            {
                return ((XMLDataSource)DataSource).FieldExists(name);
            }
            GrapeCity.QuaveRen.Data.FieldCollection flds = AllFields();
            if (flds == null) return false;
            if (!flds.Contains(name) && Parameters[name]==null)
                return false;
            return true;
        }

        /// <summary>
        /// Returns the current value of the named database field or Parameter
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="result">Value</param>
        internal void OnGetNamedValue(string name, out object result)
        {
            // Fields take precedence over parameters with the same name. A field whose cookie is
            // -2 falls back to its DefaultValue when its Value is null. A parameter falls back to
            // its DefaultValue the same way. For example, with no field Price and a parameter
            // Price whose value is null and default is 10, the result is 10. DBNull is always
            // turned into null.
            result = null;
            
            if (DataSource is XMLDataSource) //XmlData source is handled differently
            {
                result = (((XMLDataSource)DataSource).Field(name, false));
                return;
            }
            GrapeCity.QuaveRen.Data.FieldCollection flds = AllFields();
            if (flds == null && Parameters.Count==0)
                return;
            
            Field fld = flds != null ? flds[name] : null;
            if(fld != null)
            {
                if (fld.cookie == -2)
                {
                    result = fld.Value ?? fld.DefaultValue;
                }
                else
                {
                    result = flds[name].Value;
                }
            }
            else
            {
                Parameter prm = Parameters[name];
                result = prm == null ? null : prm.Value;
                if (result == null && prm != null)
                    result = prm.DefaultValue;
            }
            if (result is DBNull)
                result = null;
        }

        /// <summary>
        /// Null until Watermark is first set or a layout supplies an image. ResetWatermark and
        /// LoadXmlLayout drop it.
        /// </summary>
        Picture m_watermark;

        /// <summary>
        /// The image to be printed as watermark.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_Watermark"), 
         Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor)), 
        Category("Appearance")]
        public System.Drawing.Image Watermark
        {
            get
            {
                if (m_watermark != null)
                    return m_watermark.Image;
                return null;
            }
            // The Picture is created on first set and then kept. Assigning null leaves a Picture
            // with no image, which WriteXMLWatermark and CanRenderWatermark treat as no watermark.
            set
            {
                IsDirty = true;
                if (m_watermark == null)
                {
                    m_watermark = new Picture();
                }
                m_watermark.Image = value;
            }
        }

        /// <summary>
        /// Resets watermark to null value thus removing it from the report
        /// </summary>
        public virtual void ResetWatermark()
        {
            // Drops the Picture reference entirely, so the next Watermark set creates a fresh
            // Picture.
            m_watermark = null;
            IsDirty = true;
        }

        /// <summary>
        /// Position of watermark across the page
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_WatermarkAlignment"), 
        Category("Appearance"), 
        DefaultValue(typeof(GrapeCity.QuaveRen.SectionReportModel.PictureAlignment), "Center")]
        public PictureAlignment WatermarkAlignment
        {
            get
            {
                return m_watermarkAlignment;
            }
            set
            {
                m_watermarkAlignment = value;
                IsDirty = true;
            }
        }

        SizeModes m_watermarkSizeMode;

        /// <summary>
        /// Watermark display size mode.
        /// </summary>
        [DefaultValue(typeof(GrapeCity.QuaveRen.SectionReportModel.SizeModes), "Clip"),
        Category("Appearance"),
        DescriptionRes("Desc_ActiveReport_WatermarkSizeMode")]
        public SizeModes WatermarkSizeMode
        {
            get
            {
                return m_watermarkSizeMode;
            }
            set
            {
                m_watermarkSizeMode = value;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Null or empty means every page. Otherwise CanRenderWatermark parses it on every page,
        /// and text that fails to parse means the watermark is drawn on no page.
        /// </summary>
        string m_watermarkPrintOnPages;

        /// <summary>
        /// Designates pages to print watermark on. The general syntax is '1-' (print all pages), '1' (print page 1)
        /// or '1-3' (print pages 1 to 3). Multiple specifications can be separated by the commas (','), without blanks
        /// between terms.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_WatermarkPrintOnPages"), 
        Category("Appearance")]
        public string WatermarkPrintOnPages
        {
            get { return m_watermarkPrintOnPages; }
            set
            {
                m_watermarkPrintOnPages = value;
                IsDirty = true;
            }
        }

        /// <summary>
        /// If present, indicates parent report for this one.
        /// </summary>
        [Browsable(false), DescriptionRes("Desc_ActiveReport_ParentReport"), Category("Data")]
        public SectionReport ParentReport
        {
            // Null until a processing object exists; after that it is whatever the process
            // recorded as its parent, cast to SectionReport.
            get
            {
                if (m_process == null) return null;
                return m_process.m_parentReport as SectionReport;
            }
        }

        /// <summary>
        /// Any object is kept, but SaveXmlLayout writes it as an attribute and LoadXmlLayout reads
        /// it back as a string, so after a round trip it is always a string.
        /// </summary>
        object m_userData;

        /// <summary>
        /// Additional report data.
        /// </summary>
        [DefaultValue(null),
        Category("Data"),
        DescriptionRes("Desc_ActiveReport_UserData"),
        TypeConverter(typeof(StringConverter))]
        public object UserData
        {
            get
            {
                return m_userData;
            }
            set
            {
                m_userData = value;
            }
        }

        /// <summary>
        /// Sets the license key to be associated with a custom report control.
        /// </summary>
        /// <param name="className">Class name, for example, "Sample.SampleControl".</param>
        /// <param name="license">License key.</param>
        [DescriptionRes("Desc_ActiveReport_AddControlLicense")]
        public void AddControlLicense(string className, string license)
        {
        }

        /// <summary>
        /// Err.Description alternative (for localization)
        /// </summary>
        [Browsable(true),
        DescriptionRes("Desc_ActiveReport_ExpressionErrorMessage"),
        DefaultValue(null)]
        public string ExpressionErrorMessage
        {
            get
            {
                return expressionErrorMessage;
            }
            set
            {
                // Setting this marks the report dirty; SaveXmlLayout writes it as the ExprError
                // attribute only when it is non-empty.
                expressionErrorMessage = value;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Adds the custom object with the specified name to the script global engine.
        /// </summary>
        /// <param name="objectName">The name of the object to add.</param>
        /// <param name="objectReference">The object to add.</param>
        [DescriptionRes("Desc_ActiveReport_AddNamedItem")]
        public void AddNamedItem(string objectName, object objectReference)
        {
            // A null or empty name and a null object are rejected. A repeated name throws from
            // Dictionary.Add. The items are registered with the script engine on every
            // InitializeScriptEngine call, after the root item "rpt".
            if (string.IsNullOrEmpty(objectName))
                throw new ArgumentNullException("objectName");
            if (objectReference == null) throw new ArgumentNullException("objectReference");
            if (_namesItems == null)
            {
                _namesItems = new Dictionary<string, object>();
            }
            _namesItems.Add(objectName, objectReference);
        }

        /// <summary>
        /// Resets all the scripts: removes all added named items, removes all namespaces and code.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_ResetScripts")]
        public void ResetScripts()
        {
            // Restores the default references for the current language and discards the named
            // items, the added code, the added references, the cached engine and the external
            // assemblies. The Script text itself is kept.
            _namesItems = null;
            _scriptReferences = ScriptReferences.Create(m_scriptLang);
            m_scriptReferences = null;
            if (m_scriptEngine != null)
                m_scriptEngine = null;
            m_scriptGlobalCode = null;
            _externalAssemblyList.Clear();
        }

        /// <summary>
        /// Adds the custom code to the report.
        /// </summary>
        /// <param name="script">Code to add.</param>
        [DescriptionRes("Desc_ActiveReport_AddCode")]
        public void AddCode(string script)
        {
            // Appends the code with a "\n\r" separator, and a null start is treated as empty. For
            // example, AddCode("a") followed by AddCode("b") gives "a\n\rb\n\r". The text is added
            // to the engine as a module ahead of Script.
            m_scriptGlobalCode = m_scriptGlobalCode + script + "\n\r";
        }

        /// <summary>
        /// Adds the reference to a namespace.
        /// </summary>
        /// <param name="scriptRef">Namespace name.</param>
        [DescriptionRes("Desc_ActiveReport_AddScriptReference")]
        public void AddScriptReference(string scriptRef)
        {
            // The list is created on first use and duplicates are kept; it reaches the engine only
            // when a new engine is built.
            if (m_scriptReferences == null)
                m_scriptReferences = new List<string>();
            m_scriptReferences.Add(scriptRef);
        }

        /// <summary>
        /// Gets/sets the script language.
        /// </summary>
        [Category("Behavior"), DescriptionRes("Desc_ActiveReport_ScriptLanguage"),
        TypeConverter(typeof(Design.LanguageConverter)),
        GrapeCity.QuaveRen.General.ResDefaultValue("DefaultSectionReportScriptLanguage", typeof(string))]
        public string ScriptLanguage
        {
            // Always holds either "C#" or "VB.NET" after a successful set; the constructor and
            // LoadXmlLayout also assign resource defaults directly.
            get
            {
                return m_scriptLang;
            }
            // "VBScript" is stored as "VB.NET". Any other value that is not exactly "C#" or
            // "VB.NET" throws when unsited and falls back to "C#" in a designer. The comparison is
            // case-sensitive, so "vb.net" is rejected here even though InitializeScriptEngine
            // upper-cases the name. The script references are recreated for the final language.
            set
            {
                if (m_scriptLang == value)
                {
                    return;
                }
                var s = value;
                if (value == "VBScript")
                {
                    s = "VB.NET";
                }
                m_scriptLang = s;
                if (m_scriptLang != "C#" && m_scriptLang != "VB.NET")
                {
                    if (site == null)
                        throw new ReportScriptException(string.Format(Resources.ARException7, m_scriptLang)) { ErrorCode = ReportProcessingError.InvalidReport };
                    else
                        m_scriptLang = "C#";
                }
                // re-intiialize language specifics
                _scriptReferences = ScriptReferences.Create(m_scriptLang);
            }
        }

        /// <summary>
        /// When true, RunImpl returns without processing; Restart and Cancel reset it to false.
        /// </summary>
        bool m_bReportOutputReady;

        /// <summary>
        /// Not used anymore
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), Obsolete("Not used anymore")]
        public bool UseEvidence { get; set; }

        /// <summary>
        /// Internal so the processing and binding code can reach the same layer instances; both
        /// fields are set to null by Dispose.
        /// </summary>
        internal DataLayer m_dataLayer;
        internal BindingLayer m_bindingLayer;

        /// <summary>
        /// Starts from the empty styles document in QUAVERENSTYLES and appends one StyleSheet
        /// element under its root, which is the shape LoadStyles expects to read back.
        /// </summary>
        private XmlDocument GetXMLStyleSheet()
        {
            var styleDoc = new XmlDocument();
            styleDoc.LoadXml(QUAVERENSTYLES);
            WriteXMLStyleSheet(styleDoc);
            return styleDoc;
        }

        /// <summary>
        /// Saves the style sheet of the <see cref="SectionReport"/> to a file.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_SaveStyles")]
        public void SaveStyles(string fileName)
        {
            // Writes UTF-16 text, and the writer is disposed, closing the file, when the call
            // ends.
            using (var writer = new XmlTextWriter(fileName, Encoding.Unicode))
                SaveStyles(writer);
        }

        /// <summary>
        /// Saves the style sheet of the <see cref="SectionReport"/> to an XmlWriter.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_SaveStyles")]
        internal void SaveStyles(XmlWriter writer)
        {
            // A null writer is turned into a ReportException instead of failing inside
            // XmlDocument.Save.
            if (writer == null)
            {
                throw new ReportException(Resources.Desc_ActiveReport_WriteIsNull);
            }
            GetXMLStyleSheet().Save(writer);
        }

        /// <summary>
        /// Saves the style sheet of the <see cref="SectionReport"/> to a stream.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_SaveStyles")]
        public void SaveStyles(Stream outStream)
        {
           // Wraps the caller's stream in a UTF-16 writer and does not dispose it, so the caller's
           // stream stays open. LoadStyles(Stream) expects the same encoding.
           if (outStream == null)
            {
                throw new ReportException(Resources.Desc_ActiveReport_StreamIsNull);
            }
            XmlTextWriter writer = new XmlTextWriter(new StreamWriter(outStream, Encoding.Unicode));
            SaveStyles(writer);
        }

        /// <summary>
        /// Loads the style sheet of the <see cref="SectionReport"/> from a file.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_LoadStyles")]
        public void LoadStyles(string fileName)
        {
            // A null XmlResolver stops the reader from fetching any external resources that the
            // file refers to.
            using (var reader = new XmlTextReader(fileName))
            {
                reader.XmlResolver = null;
                LoadStyles(reader);
            }
        }

        /// <summary>
        /// Loads the style sheet of the <see cref="SectionReport"/> from a stream.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_LoadStyles")]
        public void LoadStyles(Stream inStream)
        {
            // Decodes the stream as UTF-16, matching SaveStyles(Stream); the reader is disposed at
            // the end of the call.
            using (var reader = new XmlTextReader(new StreamReader(inStream, Encoding.Unicode)))
            {
                reader.XmlResolver = null;
                LoadStyles(reader);
            }
        }

        /// <summary>
        /// Loads the style sheet of the <see cref="SectionReport"/> from an XmlReader.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_LoadStyles")]
        internal void LoadStyles(XmlReader reader)
        {
            // Requires a root element with at least one child node and reads only the first child
            // as the style sheet, which matches the single StyleSheet element that SaveStyles
            // writes. Assigning a new wrapper afterwards pushes the loaded styles to all controls.
            XmlDocument styleDoc = new XmlDocument();
            styleDoc.Load(reader);
            XmlElement root = styleDoc.DocumentElement;
            if (root.ChildNodes.Count < 1)
            {
                throw new Exception(Resources.Desc_ActiveReport_LoadStyleError);
            }

            XMLReadStyleSheet(root.ChildNodes[0]);
            StyleSheet = new GrapeCity.QuaveRen.SectionReportModel.StyleSheet(this);
        }

        /// <summary>
        /// Saves layout in the ARNet format to the file.
        /// </summary>
        /// <param name="fileName">Path to the destination file.</param>
        [DescriptionRes("Desc_ActiveReport_SaveLayout"), Obsolete("This method has been deprecated. Please, use SaveLayout(XmlWriter) method instead")]
        public void SaveLayout(string fileName)
        {
            // Both obsolete file overloads end up in the same XML writer as SaveLayout(XmlWriter).
            SaveLayout(fileName, RpxFormat.Arnet);
        }

        /// <summary>
        /// Saves layout to the file.
        /// </summary>
        /// <param name="fileName">Path to the destination file.</param>
        /// <param name="rpxFormat">One of the <see cref="RpxFormat"/> enum member.</param>
        [Obsolete("This method has been deprecated.  RpxFormat.Arnet3 format has been deprecated.  Report will be saved to Arnet Format."), EditorBrowsable(EditorBrowsableState.Never)]
        [DescriptionRes("Desc_ActiveReport_SaveLayout")]
        public void SaveLayout(string fileName, RpxFormat rpxFormat)
        {
            // Both enum values produce identical XML. After a successful save to a file, the
            // resource base Uri becomes the file's full path, so relative resources then resolve
            // in that file's directory.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ReportException("Can't save report layout. Output file name is not specified");
            }
            switch (rpxFormat)
            {
                case RpxFormat.Arnet:
                case RpxFormat.Arnet3:
                    {
                        XmlDocument layoutDoc = new XmlDocument();
                        SaveXmlLayout(layoutDoc);
                        layoutDoc.Save(fileName);
                        if (ResourceLocator != null)
                            ResourceLocator.BaseUri = new Uri(System.IO.Path.GetFullPath(fileName));
                    }
                    break;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException("rpxFormat");
            }
        }

        /// <summary>
        /// Saves layout in the ARNet format to the stream.<br/>
        /// </summary>
        /// <param name="stream">Output stream for rpx that will be saved to.</param>
        [DescriptionRes("Desc_ActiveReport_SaveLayout"), Obsolete("This method has been deprecated. Please, use SaveLayout(XmlWriter) method instead")]
        public void SaveLayout(Stream stream)
        {
            SaveLayout(stream, RpxFormat.Arnet);
        }

        /// <summary>
        /// Saves layout to the stream.<br/>
        /// </summary>
        /// <param name="stream">Output stream for rpx that will be saved to.</param>
        /// <param name="rpxFormat">One of <see cref="RpxFormat"/> enum member.</param>
        [Obsolete("This method has been deprecated.  RpxFormat.Arnet3 has been deprecated.  Report will be saved to Arnet Format."), EditorBrowsable(EditorBrowsableState.Never)]
        [DescriptionRes("Desc_ActiveReport_SaveLayout")]
        public void SaveLayout(Stream stream, RpxFormat rpxFormat)
        {
            // Arnet and Arnet3 write the same document. The UTF-16 writer is not disposed, so the
            // caller's stream stays open. LoadLayout(Stream) decodes UTF-16 to match.
            if (stream == null)
            {
                throw new ReportException("Can't save report layout. Output file stream is null");
            }
            switch (rpxFormat)
            {
                case RpxFormat.Arnet:
                case RpxFormat.Arnet3:
                    {
                        XmlDocument layoutDoc = new XmlDocument();
                        SaveXmlLayout(layoutDoc);
                        layoutDoc.Save(new XmlTextWriter(stream, Encoding.Unicode));
                    }
                    break;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException("rpxFormat");
            }
        }

        /// <summary>
        /// Saves layout to the XmlWriter.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_SaveLayout")]
        public void SaveLayout(XmlWriter writer)
        {
            // No base Uri change here, unlike the file overload, because a writer has no path.
            if (writer == null)
            {
                throw new ReportException("Can't save report layout. Output writer is null");
            }
            XmlDocument layoutDoc = new XmlDocument();
            SaveXmlLayout(layoutDoc);
            layoutDoc.Save(writer);
        }

        /// <summary>
        /// Event fired after the layout is loaded.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_LayoutLoaded")]
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public event System.EventHandler LayoutLoaded;
        /// <summary>
        /// Event fired before the layout is loaded.<br/>
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_LayoutLoading")]
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public event System.EventHandler LayoutLoading;

        /// <summary>
        /// Loads layout from the file. File should have extension of .rpx.
        /// </summary>
        /// <param name="fileName">Report layout file path.</param>
        [DescriptionRes("Desc_ActiveReport_LoadLayout"), Obsolete("This method has been deprecated. Please, use LoadLayout(XmlReader) method instead")]
        public void LoadLayout(string fileName)
        {
            // Any errors the load reports are discarded; only exceptions reach the caller.
            ArrayList errors;
            LoadLayout(fileName, out errors);
        }
        /// <summary>
        /// Loads layout from the file. Returns the error collection, if any errors occured during parse of other process phase.
        /// </summary>
        /// <param name="fileName">Report layout file path.</param>
        /// <param name="errors">ArrayList object to output errors, if any errors occured during loading.</param>
        [DescriptionRes("Desc_ActiveReport_LoadLayout"), Obsolete("This method has been deprecated. Please, use LoadLayout(XmlReader) method instead")]
        public void LoadLayout(string fileName, out ArrayList errors)
        {
            // LayoutLoading fires before anything is read. The file's directory, with a trailing
            // backslash, becomes the resource base Uri. A version below 4, which includes a
            // missing Version attribute read as 0, uses the older element reader followed by
            // Validate. Version 4 and above go through SerializationManager.
            OnLayoutLoading(EventArgs.Empty);
            string path = System.IO.Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(path) && !path.EndsWith("\\")) path += "\\";
            if (!string.IsNullOrEmpty(path) && ResourceLocator != null)
                ResourceLocator.BaseUri = new Uri(path);
            using (XmlTextReader reader = new XmlTextReader(fileName))
            {
                reader.XmlResolver = null;
                XmlDocument layoutDoc = LoadXmlDoc(reader);
                if (ARControl.XmlPersistVersion < 4)
                {
                    LoadXmlLayout(layoutDoc, ARControl.NeedsNameCheck);
                    errors = Validate();
                }
                else
                    errors = LoadLayout2(layoutDoc);
                
                // Reached only when loading did not throw, so a failed load never raises
                // LayoutLoaded.
                OnLayoutLoaded(EventArgs.Empty);
            }            
        }

        /// <summary>
        /// Loads layout from the stream.
        /// </summary>
        /// <param name="stream">IO stream that stores report layout</param>
        [DescriptionRes("Desc_ActiveReport_LoadLayout"), Obsolete("This method has been deprecated. Please, use LoadLayout(XmlReader) method instead")]
        public void LoadLayout(Stream stream)
        {
            ArrayList errors;
            LoadLayout(stream, out errors);
        }


        /// <summary>
        /// Loads layout from the the stream.
        /// </summary>
        /// <param name="stream">IO stream that stores report layout</param>
        /// <param name="errors">Errors that occured during layout parse and modifying of Report object.</param>
        [DescriptionRes("Desc_ActiveReport_LoadLayout"), Obsolete("This method has been deprecated. Please, use LoadLayout(XmlReader) method instead")]
        public void LoadLayout(Stream stream, out ArrayList errors)
        {
            // The stream is decoded as UTF-16, the encoding used by SaveLayout(Stream), and the
            // reader is disposed at the end, which may close the stream as well.
            if (stream == null)
            {
                throw new ReportException("Can't load report layout - IO stream is null.");
            }

            OnLayoutLoading(EventArgs.Empty);
            using (var reader = new XmlTextReader(new StreamReader(stream, Encoding.Unicode)))
            {
                reader.XmlResolver = null;
                XmlDocument layoutDoc = LoadXmlDoc(reader);
                if (ARControl.XmlPersistVersion < 4)
                {
                    LoadXmlLayout(layoutDoc, ARControl.NeedsNameCheck);
                    errors = Validate();
                }
                else
                    errors = LoadLayout2(layoutDoc);
                
                OnLayoutLoaded(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Loads layout from the type and resourceName.
        /// </summary>
        /// <param name="type">Type of the report.</param>
        /// <param name="resourceName">Name of the report resource. Format can be like this: ResourceName or ResourceName.rpx or Namespace.ResourceName.rpx.</param>
        [DescriptionRes("Desc_ActiveReport_LoadLayout")]
        public void LoadLayout(Type type, string resourceName)
        {
            // The exact resource name is tried first, but only when it contains a dot. Next, a
            // name starting with the type's namespace has that prefix and the following dot
            // removed and is looked up scoped to the type. Otherwise the name is tried scoped to
            // the type, then again with everything up to its first dot removed. For example,
            // "Reports.Invoice.rpx" falls back to "Invoice.rpx". A dotless "Invoice" is retried
            // unchanged, because IndexOf returns -1.
            System.IO.Stream resourceStream = null;
            if(resourceName.Split('.').Length >= 2) resourceStream = type.Module.Assembly.GetManifestResourceStream(resourceName);
            if (resourceStream == null)
            {
                if (resourceName.StartsWith(type.Namespace))
                {
                    resourceStream = type.Module.Assembly.GetManifestResourceStream(type, resourceName.Substring(type.Namespace.Length + 1));
                }
                else
                {
                    resourceStream = type.Module.Assembly.GetManifestResourceStream(type, resourceName);
                    if (resourceStream == null)
                        resourceStream = type.Module.Assembly.GetManifestResourceStream(type, resourceName.Substring(resourceName.IndexOf('.') + 1));
                }
            }
            if (resourceStream == null)
                throw new ReportException(string.Format("Can't load report layout - resource \"{0}\" is not available (check if renamed, moved, or deleted).", resourceName));

            // The resource stream is disposed once LoadLayout(Stream) returns or throws.
            using (resourceStream)
            {
                LoadLayout(resourceStream);
            }
        }

        /// <summary>
        /// Loads layout from the XmlReader.
        /// </summary>
        /// <param name="reader">XmlDocument contains layout.</param>
        [DescriptionRes("Desc_ActiveReport_LoadLayout")]
        public void LoadLayout(XmlReader reader)
        {
            ArrayList errors;
            LoadLayout(reader, out errors);
        }

        /// <summary>
        /// Loads layout from the XmlReader. Returns the error collection, if any errors occured during parse or other process phase.
        /// </summary>
        /// <param name="reader">XmlDocument that contains layout.</param>
        /// <param name="errors">ArrayList object to output errors, if any errors occured during loading.</param>
        [EditorBrowsable(EditorBrowsableState.Never),
        DescriptionRes("Desc_ActiveReport_LoadLayout")]
        public void LoadLayout(XmlReader reader, out ArrayList errors)
        {
           
            // Same sequence as the file overload but with no resource base Uri change; the caller
            // keeps ownership of the reader.
            if (reader == null)
            {
                throw new ReportException("Can't load report layout - IO reader is null.");
            }

            OnLayoutLoading(EventArgs.Empty);
            XmlDocument layoutDoc = LoadXmlDoc(reader);
            if (ARControl.XmlPersistVersion < 4)
            {
                LoadXmlLayout(layoutDoc, ARControl.NeedsNameCheck);
                errors = Validate();
            }
            else
                errors = LoadLayout2(layoutDoc);

            OnLayoutLoaded(EventArgs.Empty);
        }

        /// <summary>
        /// Resets the static persist version to 0 before reading the root's Version attribute with
        /// the invariant culture, so a layout without the attribute never inherits the previous
        /// layout's version. Text such as "3.1" is parsed as 3.1, and text that is not a number
        /// throws a FormatException. The callers branch on this static value right after the call.
        /// </summary>
        private XmlDocument LoadXmlDoc(XmlReader reader)
        {
            XmlDocument layoutDoc = new XmlDocument();
            layoutDoc.Load(reader);

            XmlAttributeCollection docAttributes = layoutDoc.DocumentElement.Attributes;

            GrapeCity.QuaveRen.SectionReportModel.ARControl.XmlPersistVersion = 0.0M;
            XmlNode xmlversion = docAttributes.GetNamedItem("Version");
            if (xmlversion != null)
            {
                GrapeCity.QuaveRen.SectionReportModel.ARControl.XmlPersistVersion = decimal.Parse(xmlversion.Value, CultureInfo.InvariantCulture);
            }

            return layoutDoc;
        }
        /// <summary>
        /// Raises the LayoutLoading event.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnLayoutLoading(EventArgs args)
        {
            // Copies the delegate to a local so that a handler removed between the null check and
            // the call cannot cause a null reference.
            EventHandler handler = LayoutLoading;
            if (handler != null)
                handler(this, args);
        }

        /// <summary>
        /// Raises the LayoutLoaded event.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnLayoutLoaded(EventArgs args)
        {
            // Exceptions thrown by LayoutLoaded handlers are swallowed, so a faulty handler cannot
            // fail a layout load that has already completed.
            try {
                EventHandler handler = LayoutLoaded;
                if (handler != null)
                    handler(this, args);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// An unsited report gets fresh page settings before deserializing; a sited one keeps its
        /// current object. After deserialization the script is normalized through FixScript and set
        /// through the property, which drops any cached engine. Sections, parameters and calculated
        /// fields are then told that loading has finished.
        /// </summary>
        private ArrayList LoadLayout2(XmlDocument xmlDocument)
        {

			if (site == null)
				m_pageSettings = new PageSettings();

            var serializer = new SerializationManager();
            var errors = serializer.Deserialize(this, xmlDocument);
            
            //script changes
            Script = ScriptUtils.FixScript(Script);

            if (Sections != null) 
                Sections.FireChanged();
            
            if(Parameters != null)
                Parameters.FireLoadComplete();
            
            if(CalculatedFields != null)
                CalculatedFields.FireLoadComplete();

            return errors;
        }

        /// <summary>
        /// Pairs each header with its mirror section and turns every visible cross-section line or
        /// box into an engine control. Two virtual position markers with the same identity are
        /// added, one to the header at the control's Start and one to the mirror section at its
        /// End. In a subreport, page headers are skipped. A group header's cross-section controls
        /// are skipped when any detail has more than one column and either end of the pair uses
        /// column layout.
        /// </summary>
        internal void FillCrossSectionControlList(SectionCollection sections, bool isSubReport)
        {
            CrossSectionControls.Clear();

            bool hasMultiColumnDetail = false;

            // The first pass only decides whether any detail section has more than one column; it
            // stops at the first one found.
            foreach (Section section in sections)
            {
                Detail detail = section as Detail;
                if (detail != null && detail.ColumnCount > 1)
                {
                    hasMultiColumnDetail = true;
                    break;
                }
            }

            foreach (Section header in sections)
            {
                if (isSubReport && header.Type == SectionType.PageHeader)
                {
                    continue;
                }

                for (int controlIndex = 0; controlIndex < header.Controls.Count; controlIndex++)
                {
                    ARControl control = header.Controls[controlIndex];

                    if (!control.Visible)
                        continue;

                    CrossSectionControl xsControl = control as CrossSectionControl;

                    if (xsControl != null)
                    {
                        var footer = GetOppositeSection(sections, header);
                        // For a group header this test skips controls exactly when a multi-column
                        // detail exists and either the header or its footer uses column layout;
                        // other section types always pass.
                        if (!(hasMultiColumnDetail && header is GroupHeader && (header.m_bColumnLayout || footer.m_bColumnLayout)))
                        {
                            Controls.CrossSectionCoordinate start = Controls.CrossSectionCoordinate.From(header);
                            Controls.CrossSectionCoordinate end = Controls.CrossSectionCoordinate.From(footer);
                            Controls.CrossSectionControlBase cs;
                            if (control is CrossSectionLine)
                            {
                                CrossSectionLine line = (CrossSectionLine)control;
                                cs = new Controls.EngineCrossSectionLine(start, end, line.LineWeight, line.LineStyle, line.LineColor);
                            }

                            else if (control is CrossSectionBox)
                            {
                                var xsBox = (CrossSectionBox)control;
                                // Positions are verified before the box's width and radii are read
                                // into the engine control.
                                xsBox.VerifyPositions();

                                cs = new Controls.EngineCrossSectionBox(start, end, xsBox.Width, xsBox.Radius.Default.GetValueOrDefault() / 72f * 2,
                                                                  xsBox.Radius.TopLeft / 72f * 2, xsBox.Radius.TopRight / 72f * 2,
                                                                  xsBox.Radius.BottomRight / 72f * 2, xsBox.Radius.BottomLeft / 72f * 2,
                                                                  xsBox.LineWeight, xsBox.LineStyle, xsBox.LineColor, xsBox.BackColor, xsBox.CloseBorder);
                            }
                            else
                            {
                                // Any other cross-section control type is skipped, so no engine
                                // control and no markers are created for it.
                                continue; // unknown crosssection control
                            }

                            CrossSectionControls.Add(cs);

                            // The start and end markers carry the engine control's identity, which
                            // ties each marker to the control added just above.
                            CrossSectionPosition srcVirt = new CrossSectionPosition(cs.Identity);
                            srcVirt.Location = xsControl.Start;
                            CrossSectionPosition targetVirt = new CrossSectionPosition(cs.Identity);
                            targetVirt.Location = xsControl.End;

                            header.AddVirtualControl(srcVirt);
                            footer.AddVirtualControl(targetVirt);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the section at the mirrored index Count − index − 1. Example: with seven sections
        /// ReportHeader, PageHeader, GroupHeader, Detail, GroupFooter, PageFooter, ReportFooter,
        /// the GroupHeader at index 2 maps to 7 − 2 − 1 = 4, the GroupFooter. This only gives the
        /// matching footer when sections are nested symmetrically, as VerifyReportIntegrity
        /// requires before a run.
        /// </summary>
        private static Section GetOppositeSection(SectionCollection sections, Section header)
        {
            int i = sections.Count - sections.IndexOf(header) - 1;
            return sections[i];
        }

        #region DuplocateReportElementName
        /// <summary>
        /// Check if given component has unique name among report members
        /// </summary>
        /// <param name="component">Validated component</param>
        internal void VerifyReportComponentName(IComponent component)
        {
            // Throws on the first clash with a section, control, parameter, calculated field or
            // tray component. The component itself is excluded by reference, and parameters
            // created from a query are ignored. Sections, parameters, fields and tray components
            // are compared case-insensitively with the invariant culture, while controls are
            // compared after ToLower with the current culture.
            foreach (Section section in Sections)
            {
                if (String.Compare(GetComponentName(component), section.Name, StringComparison.InvariantCultureIgnoreCase) == 0 &&
                   component != section)
                    throw new Exception(String.Format(Resources.DuplicateComponentNameException, section.Name));

                foreach (ARControl control in section.Controls)
                    if ((GetComponentName(component).ToLower()) == control.Name.ToLower() &&
                       component != control)
                        throw new Exception(String.Format(Resources.DuplicateComponentNameException, control.Name));
            }
            foreach (Parameter param in Parameters)
                if (String.Compare(GetComponentName(component), param.Key, StringComparison.InvariantCultureIgnoreCase) == 0 &&
                    component != param && !param.QueryCreated)
                    throw new Exception(String.Format(Resources.DuplicateComponentNameException, param.Key));

            foreach (Field field in CalculatedFields)
                if (String.Compare(GetComponentName(component), field.Name, StringComparison.InvariantCultureIgnoreCase) == 0 &&
                    component != field)
                    throw new Exception(String.Format(Resources.DuplicateComponentNameException, field.Name));

            foreach (IComponent Comp in Components.Components)
            {
                if (String.Compare(GetComponentName(component), Comp.Site.Name, StringComparison.InvariantCultureIgnoreCase) == 0 &&
                component != Comp)
                    throw new Exception(String.Format(Resources.DuplicateComponentNameException, Comp.Site.Name));
            }
        }

        /// <summary>
        /// Get name of given component
        /// </summary>
        /// <param name="component">Check component</param>
        /// <returns>Component name or empty string if unable to determain component name</returns>         
        string GetComponentName(IComponent component)
        {
            // Report, section, control, parameter and field names come from their own properties.
            // A parameter's name is its Key. Any other component uses its site name, or an empty
            // string when it has no site.
            if (component is SectionReport)
                return (component as SectionReport).Name;

            if (component is Section)
                return (component as Section).Name;

            if (component is ARControl)
                return (component as ARControl).Name;

            if (component is Parameter)
                return (component as Parameter).Key;

            if (component is Field)
                return (component as Field).Name;

            if (component.Site != null)
                return component.Site.Name;
            else
                return string.Empty;
        }
        #endregion

        /// <summary>
        /// Builds a fresh document, writes the root attributes, then appends child elements in this
        /// order: StyleSheet, Sections, ReportComponentTray, DataSources, CalculatedFields, Script,
        /// PageSettings, Watermark3 and Parameters. Optional attributes are written only when they
        /// differ from their defaults. IsDirty is cleared at the end, which raises Changed, so
        /// Clone saves and then restores the flag.
        /// </summary>
        private void SaveXmlLayout(XmlDocument layoutDoc)
        {
            layoutDoc.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\" ?><QuaveRenLayout></QuaveRenLayout>");

            ARUtils.WriteStringAttr(layoutDoc.DocumentElement, "Version",
                ARControl.ActualLayoutVersion.ToString(CultureInfo.InvariantCulture));

            //points are printed as twips
            float pointWidth = m_printWidth * 1440f;
            // Example: a print width of 6.5 inches is written as 6.5 × 1440 = 9360; LoadXmlLayout
            // divides by 1440 to get back 6.5.
            ARUtils.WriteSingleAttr(layoutDoc.DocumentElement, "PrintWidth", pointWidth);

            if (expressionErrorMessage != null && expressionErrorMessage.Length != 0)
            {
                ARUtils.WriteStringAttr(layoutDoc.DocumentElement, "ExprError", expressionErrorMessage);
            }
            if (m_maxPages != 0)
            {
                ARUtils.WriteLongAttr(layoutDoc.DocumentElement, "MaxPages", m_maxPages);
            }
            ARUtils.WriteStringAttr(layoutDoc.DocumentElement, "DocumentName", m_document.Name);
            ARUtils.WriteStringAttr(layoutDoc.DocumentElement, "ScriptLang", m_scriptLang);
            if (!string.IsNullOrEmpty(ReportServerUri))
            {
                ARUtils.WriteStringAttr(layoutDoc.DocumentElement, "ReportServerUri", ReportServerUri);
            }
            if (m_userData != null)
            {
                ARUtils.WriteObjectAttr(layoutDoc.DocumentElement, "UserData", m_userData);
            }
            if (m_bShowParamUI == false)
            {
                ARUtils.WriteBoolAttr(layoutDoc.DocumentElement, "ShowParamUI", m_bShowParamUI);
            }
            ARUtils.WriteBoolAttr(layoutDoc.DocumentElement, "MasterReport", masterReport);
            if (_cultureInfo != null)
            {
                ARUtils.WriteStringAttr(layoutDoc.DocumentElement, "culture", _cultureInfo.Name);
            }
            WriteXMLStyleSheet(layoutDoc);
            Sections.WriteXML(layoutDoc);
            WriteXMLComponentTray(layoutDoc);
            WriteXMLDataSource(layoutDoc);
            calculatedFields.WriteXML(layoutDoc);
            WriteXMLScript(layoutDoc, layoutDoc.DocumentElement, m_script);

            m_pageSettings.XMLWrite(layoutDoc);
            WriteXMLWatermark(layoutDoc);
            Parameters.WriteXml(layoutDoc);

            IsDirty = false;
        }

        private void WriteXMLDataSource(XmlDocument layoutDoc)
        {
            // Nothing is written when there is no data member and the source is none of the five
            // provider types listed. A DataSet or DataView is therefore recorded only when a data
            // member is also set, and only by its site name. Providers implementing
            // IXmlSerializable write their own content under the DataSources element.
            if (m_dataLayer.DataMember == null &&
                !(DataSource is OleDBDataSource) &&
                !(DataSource is OdbcDataSource) &&
                !(DataSource is XMLDataSource) &&
                !(DataSource is SqlDBDataSource) &&
                !(DataSource is CsvDataSource))
                return;
            XmlElement root = layoutDoc.CreateElement("DataSources");
            layoutDoc.DocumentElement.AppendChild(root);
            if (m_dataLayer.DataMember != null)
            {
                root.SetAttribute("DataMember", m_dataLayer.DataMember);
            }
            if (DataSource is IXmlSerializable)
            {
                (DataSource as IXmlSerializable).XmlWrite(layoutDoc, root);
            }
            else if (DataSource is DataSet || DataSource is DataView)
            {
                var component = DataSource as IComponent;
                if (component != null && component.Site != null)
                    root.SetAttribute("Name", component.Site.Name);
            }
        }
        #region Private Variables
        /// <summary>
        /// ThreadStatic, so each thread lazily builds its own default sheet through
        /// GlobalStyleSheet.
        /// </summary>
        [ThreadStatic]
        static MivoVia.StyleSheet globalStyleSheet;
        string name;
        /// <summary>
        /// Written as the MasterReport attribute, enqueued by EndInit and tested by
        /// ValidateInheritance; outside initialization the MasterReport setter keeps it true only
        /// for some sited reports.
        /// </summary>
        bool masterReport;
        /// <summary>
        /// True between BeginInit and EndInit; while it is set, MasterReport accepts any value.
        /// </summary>
        bool initializing;
        /// <summary>
        /// ThreadStatic, so the master-report check in EndInit sees only entries queued on the
        /// current thread.
        /// </summary>
        [ThreadStatic]
        static Queue<bool> _masterReportQueue;
        bool isSerializing;
        bool _enableScriptDebugging;
        ScriptReferences _scriptReferences;
        /// <summary>
        /// Created on the first AddNamedItem call and dropped by ResetScripts; its entries are
        /// registered with the script engine on every InitializeScriptEngine call.
        /// </summary>
        IDictionary<string, object> _namesItems;
        /// <summary>
        /// References added through AddScriptReference, passed to the engine only when a new engine
        /// is built.
        /// </summary>
        internal IList<string> m_scriptReferences;
        /// <summary>
        /// Concatenated by AddCode and added to a new engine as a module ahead of Script.
        /// </summary>
        internal string m_scriptGlobalCode;
        internal string expressionErrorMessage;

        string m_scriptLang;
        private System.Globalization.CultureInfo _cultureInfo;
        /// <summary>
        /// Backs IsDirty; SaveXmlLayout clears it and most setters set it.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// Replaced with a new instance at the start of every run, and disposed and set to null by
        /// Dispose.
        /// </summary>
        internal DelayedPages delayedPages;
        private bool _disposed;
        static IntGlobals __globals;
        private ISite site;
        private GrapeCity.QuaveRen.SectionReportModel.StyleSheet styleSheet;
        internal MivoVia.StyleSheet _styleSheet;
        private const string QUAVERENSTYLES = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?><QuaveRenStyles></QuaveRenStyles>";
        /// <summary>
        /// Set by Cancel and tested by the page loop and by ProcessInit; ProcessInit resets it to
        /// false before raising ReportStart.
        /// </summary>
        internal bool m_bCancelFlag;
        /// <summary>
        /// Remembers the last parameter query that was parsed, so Parameters parses again only when
        /// the data source's query text changes; it is reset when the parameter collection is
        /// cleared.
        /// </summary>
        private string cachedParamQuery;
        private ParameterCollection m_parameters;
        /// <summary>
        /// Stamped with the local time at the start of every RunImpl, including runs that return
        /// early.
        /// </summary>
        private DateTime runDateTime;
        /// <summary>
        /// Non-null when license validation in the constructor threw; Run rethrows it.
        /// </summary>
        private LicenseException _licenseError;
        #endregion

        /// <summary>
        /// Writes each rule as a Style element with its class name and CSS text. A Parent attribute
        /// is added only when the parent is a rule other than Normal, so rules that inherit
        /// directly from Normal carry no Parent attribute.
        /// </summary>
        private void WriteXMLStyleSheet(XmlDocument layoutDoc)
        {
            var styles = _styleSheet.Count;
            var root = layoutDoc.CreateElement("StyleSheet");
            layoutDoc.DocumentElement.AppendChild(root);
            var normal = _styleSheet.GetRuleByClassName("Normal");
            for (int i = 0; i < styles; i++)
            {
                var r = _styleSheet[i];
                var ele = layoutDoc.CreateElement("Style");
                var att = layoutDoc.CreateAttribute("Name");
                att.Value = r.ClassName;
                ele.Attributes.Append(att);
                att = layoutDoc.CreateAttribute("Value");
                att.Value = r.CSSText;
                ele.Attributes.Append(att);
                if (r.ParentStyleSheetRule != null && r.ParentStyleSheetRule != normal)
                {
                    att = layoutDoc.CreateAttribute("Parent");
                    att.Value = r.ParentStyleSheetRule.ClassName;
                    ele.Attributes.Append(att);
                }

                root.AppendChild(ele);
            }
        }

        /// <summary>
        /// Skips null or empty scripts. The text is encoded to UTF-8 and decoded again, so any
        /// character that cannot be encoded, such as an unpaired surrogate, is replaced before the
        /// text is stored in a CDATA section.
        /// </summary>
        private void WriteXMLScript(XmlDocument layoutDoc, XmlNode parent, string script)
        {
            if (script == null || script.Length == 0)
                return;

            XmlElement elem;
            XmlCDataSection cdata;

            byte[] utf8Data = System.Text.Encoding.UTF8.GetBytes(script);
            string newScript = new string(System.Text.Encoding.UTF8.GetChars(utf8Data));

            elem = layoutDoc.CreateElement("Script");
            cdata = layoutDoc.CreateCDataSection(newScript);
            elem.AppendChild(cdata);
            parent.AppendChild(elem);
        }

        /// <summary>
        /// Writes nothing when there is no Picture or no image. Otherwise the alignment and size
        /// mode are written as integers, the page list as a string, and the picture bytes as hex
        /// text in CDATA. The memory stream is rewound before encoding so the whole image is read.
        /// </summary>
        private void WriteXMLWatermark(XmlDocument layoutDoc)
        {
            if (null == m_watermark || null == m_watermark.Image)
                return;

            XmlElement elem=layoutDoc.CreateElement("Watermark3");
            ARUtils.WriteI4Attr(elem, "WatermarkAlignment", (int)m_watermarkAlignment);
            ARUtils.WriteI4Attr(elem, "SizeMode", (int)m_watermarkSizeMode);
            ARUtils.WriteStringAttr(elem, "WatermarkPrintOnPages", m_watermarkPrintOnPages);

            MemoryStream memWmStream = new MemoryStream();			
			if(m_watermark.Image != null) {	
				m_watermark.SaveWithMagic(memWmStream);
			}
            memWmStream.Seek(0, SeekOrigin.Begin);

            XmlCDataSection cdata = layoutDoc.CreateCDataSection(ARUtils.HexReader.Encode(memWmStream, -1L));
            elem.AppendChild(cdata);
            layoutDoc.DocumentElement.AppendChild(elem);
        }

        /// <summary>
        /// Attributes that are missing fall back to Center alignment and Clip size mode, and the
        /// page list is reset to null before it is read. Empty CDATA disposes and removes any
        /// current watermark. Otherwise the existing Picture is reused, or a new one is created,
        /// and it is loaded only when the decoded stream has bytes.
        /// </summary>
        private void XMLReadWatermark(XmlNode node)
        {
            // read attributes
            int enumVal = 0;
            if (XmlNames.ReadInt32(node, "WatermarkAlignment", ref enumVal))
                m_watermarkAlignment = (PictureAlignment)enumVal;
            else
                m_watermarkAlignment = PictureAlignment.Center;

            if (XmlNames.ReadInt32(node, "SizeMode", ref enumVal))
                m_watermarkSizeMode = (SizeModes)enumVal;
            else
                m_watermarkSizeMode = SizeModes.Clip;
            m_watermarkPrintOnPages = null;
            XmlNames.ReadString(node, "WatermarkPrintOnPages", ref m_watermarkPrintOnPages);

            // read image
            string hexText = ARUtils.ReadCDataUTF8(node);
            if (hexText == null || hexText.Length == 0)
            {
                if (m_watermark != null)
                    m_watermark.Dispose();
                m_watermark = null;
            }
            else
            {
                Stream stream = ARUtils.HexReader.ConvertToStream(hexText, 0);
                if (m_watermark == null)
                {
                    m_watermark = new Picture();
                }
                if (stream.Length > 0)
                {
                    m_watermark.LoadWithMagic(stream);
                }
                stream.Close();
                stream.Dispose();
            }
        }

        /// <summary>
        /// Parses the resource default with the invariant culture and applies the same 0 to
        /// MAX_PRINTWIDTH clamp as the PrintWidth setter.
        /// </summary>
        private float GetDefaultPrintWidth()
        {
            float printWidth = float.Parse(Resources.DefaultSectionReportPrintWidth, CultureInfo.InvariantCulture);
            if (printWidth < 0.0f)
                printWidth = 0.0f;

            if (printWidth > MAX_PRINTWIDTH)
                printWidth = MAX_PRINTWIDTH;

            return printWidth;
        }

        /// <summary>
        /// Reads a pre-version-4 layout. Root attributes go through property descriptors, so setter
        /// rules such as clamping, the negative check and language normalization still apply. Every
        /// part of the report is then reset before the child elements are read, and elements with
        /// unknown names are ignored. IsSerializing is true for the duration of the read.
        /// </summary>
        private void LoadXmlLayout(XmlDocument layoutDoc, bool checkNames)
        {
            IsSerializing = true;
            if (checkNames)
            {
                RpxValidator.ValidateAndCorrectComponentNames(layoutDoc);
            }
            XmlElement root;
            root = layoutDoc.DocumentElement;
            XmlAttributeCollection atts = root.Attributes;

            // determine destination version
            GrapeCity.QuaveRen.SectionReportModel.ARControl.XmlPersistVersion = 0.0M;
            XmlNode xmlversion = atts.GetNamedItem("Version");
            if (xmlversion != null)
            {
                GrapeCity.QuaveRen.SectionReportModel.ARControl.XmlPersistVersion = Decimal.Parse(xmlversion.Value, CultureInfo.InvariantCulture);
            }


            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this);

            
            XmlNode node = atts.GetNamedItem("PrintWidth");
            // The default is stored first, so a layout without PrintWidth ends up with the
            // resource default instead of the previous width.
            m_printWidth = GetDefaultPrintWidth();
            if (node != null)
            {
                // Example: an attribute of 9360 becomes 9360 / 1440 = 6.5 inches, which the setter
                // then clamps to the 0–800 range.
                float printWidth = float.Parse(node.Value, CultureInfo.InvariantCulture);
                //points are printed as twips
                printWidth = printWidth / 1440f;
                PropertyDescriptor prop;
                prop = props["PrintWidth"];
                if (prop != null)
                {
                    prop.SetValue(this, printWidth);
                }
            }

            expressionErrorMessage = null;
            node = atts.GetNamedItem("ExprError");
            if (node != null)
            {
                expressionErrorMessage = node.Value;
            }

            m_maxPages = 0;
            node = atts.GetNamedItem("MaxPages");
            if (node != null)
            {
                // Parsed with the current culture, unlike the other numeric attributes; a negative
                // value is rejected by the MaxPages setter.
                long maxPages = long.Parse(node.Value);
                PropertyDescriptor prop = props["MaxPages"];
                if (prop != null)
                {
                    prop.SetValue(this, maxPages);
                }
            }

            m_document.Name = Resources.DefaultSectionReportDocumentName;
            node = atts.GetNamedItem("DocumentName");
            if (node != null)
            {
                m_document.Name = node.Value;
            }

            // The default language is assigned directly, bypassing the setter, so a layout without
            // ScriptLang reverts to the default without rebuilding the script references.
            m_scriptLang = Resources.DefaultSectionReportScriptLanguage;
            node = atts.GetNamedItem("ScriptLang");
            if (node != null)
            {
                string lang = node.Value;
                PropertyDescriptor prop = props["ScriptLanguage"];
                if (prop != null)
                {
                    prop.SetValue(this, lang);
                }
            }
            node = atts.GetNamedItem("ReportServerUri");
            if (node != null)
            {
                ReportServerUri = node.Value;
            }
            m_userData = null;
            node = atts.GetNamedItem("UserData");
            if (node != null)
            {
                m_userData = node.Value;
            }
            // The attribute is written only when the setting is false, so its presence alone sets
            // false, whatever its value.
            m_bShowParamUI = true;
            node = atts.GetNamedItem("ShowParamUI");
            if (null != node)
            {
                PropertyDescriptor prop = props["ShowParameterUI"];
                if (prop != null)
                {
                    prop.SetValue(this, false);
                }
            }
            // Only the exact text "0" means false; any other value means true. The MasterReport
            // setter may still override the value, depending on initialization and site.
            node = atts.GetNamedItem("MasterReport");
            if (null != node)
            {
                PropertyDescriptor prop = props["MasterReport"];
                if (prop != null)
                {
                    if (("0" == node.Value))
                    {
                        prop.SetValue(this, false);
                    }
                    else
                    {
                        prop.SetValue(this, true);
                    }
                }
            }

            // Applied whenever a Culture property exists: a missing or empty attribute sets null,
            // and a neutral culture name makes the setter throw.
            node = atts.GetNamedItem("culture");
            {
                PropertyDescriptor prop = props["Culture"];
                if (null != prop)
                {
                    CultureInfo cultureInfo = null;
                    if (null != node && !string.IsNullOrEmpty(node.Value))
                    {
                        cultureInfo = new CultureInfo(node.Value);
                    }
                    prop.SetValue(this, cultureInfo);
                }
            }
            // Clears styles, controls, page settings, watermark, data source, calculated fields
            // and parameters before reading children, so nothing from a previous layout survives
            // unless the new layout supplies it.
            _styleSheet.Clear();
            foreach (Section section in m_sections)
            {
                section.Controls.Clear();
            }
            string script = string.Empty;
            m_pageSettings = null;
            m_pageSettings = new PageSettings();

            m_watermarkAlignment = PictureAlignment.Center;
            m_watermarkSizeMode = SizeModes.Clip;
            m_watermarkPrintOnPages = null;
            if (m_watermark != null)
                m_watermark.Dispose();
            m_watermark = null;

            // The data member is cleared before the source, then the layer is closed, so the
            // source setter works with a layer that has no member.
            if (m_dataLayer != null)
                m_dataLayer.DataMember = null;
            DataSource = null;
            if (m_dataLayer != null)
                m_dataLayer.Close();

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

            // Set once a StyleSheet element has been read. When the layout has none, a fresh
            // default sheet replaces the cleared one at the end.
            bool loadDefaultStyleSheet = false;
            if (m_sections != null)
            {
                m_sections.DestroyComponents();
            }
            for (int i = 0; i < root.ChildNodes.Count; i++)
            {
                node = root.ChildNodes[i];
                if (node.NodeType == XmlNodeType.Element)
                {
                    switch (node.Name)
                    {
                        case "StyleSheet":
                            XMLReadStyleSheet(node);
                            loadDefaultStyleSheet = true;
                            break;
                        case "Sections":
                            if (m_sections == null) 
                                m_sections = new SectionCollection(this);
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
                                m_parameters = CreateParameterCollection();
                            m_parameters.ReadXml(node);
                            break;
                        case "ReportComponentTray":
                            XMLReadComponentTray(node);
                            break;
                    }
                }
            }

            // Only layouts with no Version attribute get their old handler names rewritten to the
            // current report method names, before FixScript runs.
            if (ARControl.XmlPersistVersion == 0 && !string.IsNullOrEmpty(script))
            {
                script = script.Replace("OnReportStart","ActiveReport_ReportStart");
                script = script.Replace("OnReportEnd", "ActiveReport_ReportEnd");
                script = script.Replace("OnPageStart", "ActiveReport_PageStart");
                script = script.Replace("OnPageEnd", "ActiveReport_PageEnd");
                script = script.Replace("OnDataInitialize", "ActiveReport_DataInitialize");
                script = script.Replace("OnFetchData", "ActiveReport_FetchData");
                script = script.Replace("OnNoData", "ActiveReport_NoData");
            }

            script = ScriptUtils.FixScript(script);
            // Setting the script through its descriptor runs the Script setter, which drops the
            // cached engine and marks the report dirty.
            PropertyDescriptor prop2 = props["Script"];
            if (prop2 != null)
                prop2.SetValue(this, script);

            if (!loadDefaultStyleSheet)
                _styleSheet = new MivoVia.StyleSheet(true);

            IsSerializing = false;
        }

        /// <summary>
        /// A DataMember attribute sets the member, and its absence clears it. The source is then
        /// reset. A Name attribute looks a component up by that name, in the report's own container
        /// when unsited or in the designer host's container when sited. An empty name, or a missing
        /// host, leaves the source null. Without a Name, the first child is deserialized as a
        /// provider.
        /// </summary>
        private void XMLReadDataSources(XmlNode node)
        {
            if (node.Attributes.GetNamedItem("DataMember") != null)
            {
                m_dataLayer.DataMember = node.Attributes.GetNamedItem("DataMember").Value;
            }
            else
            {
                m_dataLayer.DataMember = null;
            }

            DataSource = null;
            m_dataLayer.Close();
            XmlNode dsnameNode = node.Attributes.GetNamedItem("Name");
            if (dsnameNode != null)
            {
                string dsName = dsnameNode.Value;
                if (dsName == null || dsName == string.Empty)
                    return;
                IComponent cmp = this;
                if (cmp != null)
                {
                    if (cmp.Site == null)
                        DataSource = Components.Components[dsName];
                    else
                    {
                        IDesignerHost host = cmp.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                        if (host == null) return;
                        DataSource = host.Container.Components[dsName];
                    }
                }
            }
            else if (node.ChildNodes.Count > 0)
            {
                XmlNode dsnode = node.ChildNodes[0];
                DataSource = ProviderSerializer.Deserialize(dsnode);
                m_dataLayer.Close();
            }
        }

        /// <summary>
        /// Returns false for a null report instead of throwing.
        /// </summary>
        internal static bool IsRunning(SectionReport report)
        {
            return (report != null && ReportState.InProgress == report.m_state);
        }


        /// <summary>
        /// Returns an empty string instead of null when the element has no CDATA.
        /// </summary>
        private string XMLReadScript(XmlNode node)
        {
            // read CDATA as UTF8
            string script = ARUtils.ReadCDataUTF8(node);
            if (script == null)
                script = string.Empty;
            return script;
        }

        /// <summary>
        /// The first Style element must be named Normal, case-insensitively; otherwise the whole
        /// sheet is replaced with a default one and the remaining elements are ignored. For
        /// example, a layout whose first style is "Title" loads no custom styles at all. A Normal
        /// with empty CSS takes the default Normal CSS, and a white Normal background becomes
        /// transparent. Every later rule is linked to the rule named by its Parent attribute.
        /// </summary>
        private void XMLReadStyleSheet(XmlNode node)
        {
            _styleSheet.Clear();
            MivoVia.StyleSheetRule normal = null;
            MivoVia.StyleSheetRule newRule = null;
            bool falback = false;
            foreach (XmlNode styleNode in node.ChildNodes)
            {
                var xmlAttribute = styleNode.Attributes["Name"];
                string className = null;
                if (xmlAttribute != null)
                {
                    className = xmlAttribute.Value;
                }
                string css = null;
                xmlAttribute = styleNode.Attributes["Value"];
                if (xmlAttribute != null)
                {
                    css = xmlAttribute.Value;
                }
                // Empty CSS for Normal is replaced with the CSS text of a freshly built default
                // sheet's Normal rule.
                if ("Normal".Equals(className, StringComparison.InvariantCultureIgnoreCase) && string.IsNullOrEmpty(css))
                {
                    css = new MivoVia.StyleSheet(true).GetRuleByClassName("Normal").CSSText;
                }
                string pName = null;
                xmlAttribute = styleNode.Attributes["Parent"];
                if (xmlAttribute != null)
                {
                    pName = xmlAttribute.Value;
                }
                if (className != null)
                {
                    newRule = _styleSheet.Add(className, css, pName);
                }
                // Only the first element decides between accepting the sheet and falling back;
                // from then on, normal is set and each later rule is re-parented.
                if (normal == null)
                {
                    if (0 == string.Compare("Normal", className, true, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        normal = newRule;
                        if (normal.BackColor == Color.White || normal.BackColor.ToArgb() == -1)
                        {
                            normal.BackColor = Color.Transparent;
                        }
                    }
                    else
                    {
                        falback = true;
                    }
                }
                else
                {
                    newRule.ParentStyleSheetRule = _styleSheet.GetRuleByClassName(pName);
                }
                if (falback)
                {
                    _styleSheet = new MivoVia.StyleSheet(true);
                    return;
                }
            }
        }

        /// <summary>
        /// Outside a designer the host is null, and the serializer is created without one.
        /// </summary>
        private void XMLReadComponentTray(XmlNode node)
        {
            IDesignerHost host = null;
            IComponent cmp = this;
            if (cmp != null && cmp.Site != null)
            {
                host = cmp.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            }

            var serializer = new SerializationManager(host);
            serializer.ReadComponentTray(this, node);
        }

        /// <summary>
        /// Writes the tray only in a designer with an IDesignerHost. The report's own parts (the
        /// report, sections, controls, parameters and fields) are recorded in the serializer's name
        /// table by site name and not written. Every other component is checked for name clashes,
        /// which can throw, before it is serialized.
        /// </summary>
        private void WriteXMLComponentTray(XmlDocument layoutDoc)
        {
            IComponent cmp = this;
            if (cmp == null || cmp.Site == null) return;

            IDesignerHost host = cmp.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (host == null) return;

            var root = layoutDoc.CreateElement("ReportComponentTray");
            var serializer = new SerializationManager(host);
            serializer.NameTable = new Hashtable(host.Container.Components.Count);
            foreach (IComponent component in host.Container.Components)
            {
                if (component is SectionReport ||
                    component is Section ||
                    component is ARControl ||
                    component is Parameter ||
                    component is Field)
                {
                    if (!serializer.NameTable.ContainsKey(component))
                    {
                        if (component.Site != null)
                            serializer.NameTable[component] = component.Site.Name;
                    }
                    continue;
                }
                VerifyReportComponentName((IComponent)component);
                XmlNode componentNode = serializer.WriteComponentTray(layoutDoc, (IComponent)component);
                if (componentNode != null)
                    root.AppendChild(componentNode);
            }
            layoutDoc.DocumentElement.AppendChild(root);
        }

        /// <summary>
        /// Gets/sets the data member for the database.
        /// </summary>
        [Category("Data"), DescriptionRes("Desc_ActiveReport_DataMember")]
        [Editor("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.DataMemberUIEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
        public string DataMember
        {
            // Returns an empty string after Dispose, when no data layer remains.
            get
            {
                if (m_dataLayer == null)
                {
                    return string.Empty;
                }
                return m_dataLayer.DataMember;
            }
            set
            {
                // Raises DataSourceChanged with null arguments, and marks the report dirty, only
                // when the value actually changes.
                if (m_dataLayer.DataMember != value)
                {
                    m_dataLayer.DataMember = value;
                    IsDirty = true;

                    if (DataSourceChanged != null)
                        DataSourceChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Occurs when the data source or the data member changes.
        /// </summary>
        [Browsable(false)]
        [DescriptionRes("Desc_ActiveReport_DataSourceChanged")]
        public event EventHandler DataSourceChanged;

        /// <summary>
        /// Gets/sets the report's database datasource.
        /// </summary>
        [Category("Data"), DescriptionRes("Desc_ChartControl_DataSource")]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.DataSourceTypeConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        [Editor("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.DataSourceUIEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]        
        public Object DataSource
        {
            // Returns null after Dispose instead of throwing.
            get
            {
                if (m_dataLayer == null)
                {
                    return null;
                }
                return m_dataLayer.DataSource;
            }
            set
            {
                // Unlike DataMember, every assignment, even of the same object, clears cached
                // fields, marks the report dirty and raises DataSourceChanged.
                m_dataLayer.ClearFields();
                m_dataLayer.DataSource = value;
                IsDirty = true;
                if (DataSourceChanged != null)
                    DataSourceChanged(this, null);
            }
        }


        /// <summary>
        /// Forces the report to bind and run the scripted logic within the report's controls and sections.
        /// QuaveRen Standard Edition generates report pages ready for the printout or to be sent 
        /// to the chosen output format (the Document property) when the Run method is called.
        /// </summary>
        /// <param name="syncDocument">
        /// If set to true, forces the report designer to repaint the report while the report is running.
        /// Used by the QuaveRen designer only.
        /// </param>
        /// <remarks>
        /// When a report is run, the Document.Pages collection is updated, and the designer updates the client area of the Report Designer.
        /// </remarks>
        [DescriptionRes("Desc_ActiveReport_Run")]
        public void Run(bool syncDocument)
        {
            // Any stored license error is thrown on every run, before any processing state
            // changes.
            if (_licenseError != null)
                throw _licenseError;

            RunImpl(syncDocument);
        }

        /// <summary>
        /// Creates a new delayed-page wrapper over the document's pages for each run. It resets
        /// ReportInfo controls when sited, initializes processing, then renders pages until the
        /// state leaves InProgress or a cancel is flagged. With syncDocument, window messages are
        /// pumped before each page. Cleanup runs whether the loop ended normally or by cancel.
        /// </summary>
        private void RunImpl(bool syncDocument) {
            runDateTime = DateTime.Now;
            delayedPages = new DelayedPages(this.Document.Pages);
            if (m_bReportOutputReady)
            {
                return;
            }

            if (site != null)
                ResetControlInfo();

            ProcessInit(false);
            while (m_state == ReportState.InProgress && !m_bCancelFlag)
            {
                if (syncDocument) System.Windows.Forms.Application.DoEvents();
                ProcessPage();
            }

            ProcessClose();
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Only controls of type ReportInfo are reset; every other control is left as it is.
        /// </summary>
        internal void ResetControlInfo()
        {
            int rptsize = Sections.Count;
            for (int i = 0; i < rptsize; i++)
            {
                Section sec = Sections[i];
                int size = sec.Controls.Count;
                for (int j = 0; j < size; j++)
                {
                    ReportInfo ctrl = sec.Controls[j] as ReportInfo;
                    if (ctrl != null)
                    {
                        ctrl.Reset();
                    }
                }
            }
        }

        /// <summary>
        /// Accepts only the mirrored order: an optional ReportHeader, an optional PageHeader, any
        /// number of GroupHeaders, one Detail, the same number of GroupFooters, a PageFooter if
        /// there was a PageHeader, and a ReportFooter if there was a ReportHeader, with nothing
        /// after. For example, RH, PH, GH, GH, D, GF, GF, PF, RF passes, while one GroupFooter too
        /// few throws. A collection with no sections also ends in a ReportException.
        /// </summary>
        internal void VerifyReportIntegrity()
        {
            int n = 0;
            bool hasReportHeader = false;
            bool hasReportFooter = false;
            int sectioncount = m_sections.Count;
            int groupCount = 0;
            if (sectioncount > 0 && m_sections[n].Type == SectionType.ReportHeader)
            {
                hasReportHeader = true;
                n++;
            }
            // The flag set here records that a PageHeader was found, and it is what later demands
            // a matching PageFooter.
            if (n < sectioncount && m_sections[n].Type == SectionType.PageHeader)
            {
                hasReportFooter = true;
                n++;
            }
            while (n < sectioncount && m_sections[n].Type == SectionType.GroupHeader)
            {
                groupCount++;
                n++;
            }
            if (sectioncount <= 0 || m_sections[n].Type == SectionType.Detail)
            {
                n++;
                if (groupCount > 0)
                {
                    for (int i = 0; i < groupCount; i++)
                    {
                        if (n < sectioncount && m_sections[n].Type == SectionType.GroupFooter)
                        { n++; continue; }
                        else
                        {
                            throw new ReportException(Resources.ARException4) { ErrorCode = ReportProcessingError.InvalidReport };
                        }
                    }
                }
                if (hasReportFooter)
                {
                    if (!(n < sectioncount && m_sections[n].Type == SectionType.PageFooter))
                    {
                        throw new ReportException(Resources.ARException4) { ErrorCode = ReportProcessingError.InvalidReport };
                    }
                    n++;
                }
                if (hasReportHeader)
                {
                    if (n < sectioncount && m_sections[n].Type == SectionType.ReportFooter)
                    { n++; }
                    else
                    {
                        throw new ReportException(Resources.ARException4) { ErrorCode = ReportProcessingError.InvalidReport };
                    }
                }
                if (n != sectioncount)
                    throw new ReportException(Resources.ARException4) { ErrorCode = ReportProcessingError.InvalidReport };

                return;
            }
            
            throw new ReportException(Resources.ARException4) { ErrorCode = ReportProcessingError.InvalidReport };
        }

        /// <summary>
        /// Restarts the report's processing.
        /// </summary>
        [DescriptionRes("Desc_ChartControl_Restart")]
        public void Restart()
        {
            // Stops processing and clears everything a later Run needs fresh: the output-ready
            // flag, the DataInitialize flag, the open data connection, the document pages and the
            // printer. Parameters will prompt again on the next run.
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
            Document.Pages.Clear();
            Document.Printer.Reinitialize();
            if (Parameters != null)
            {
                Parameters.NeedsPrompt = true;
            }
        }

        /// <summary>
        /// Stops the report's processing.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_Stop")]
        public void Stop()
        {
            // Sets the state to Idle without touching the cancel flag or the data layer;
            // ResetControlInfo resets only ReportInfo controls.
            if (Document != null)
            {
                Document.InProgress = false;
            }

            m_state = ReportState.Idle;
            ResetControlInfo();
        }

        /// <summary>
        /// Cancels the executing report processing operation and halts report generation.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_Cancel")]
        public void Cancel()
        {
            // The cancel flag is set before Stop so that the page loop in RunImpl exits. The pages
            // produced so far are discarded before OnCancel fires.
            m_bCancelFlag = true;
            Stop();
            m_bReportOutputReady = false;
            Document.Pages.Clear();

            if (this.OnCancel != null)
                this.OnCancel();
        }

        /// <summary>
        /// Set only by GetIExecReport, when a parent creates this report's processing object. A
        /// subreport skips printer settings, does not dispose its process and omits page headers
        /// from cross-section pairing.
        /// </summary>
        bool m_bIsSubReport = false;

        internal bool IsSubReport()
        {
            return m_bIsSubReport;
        }

        ProcessReport m_process;
        internal ProcessReport Process { get { return m_process; } }

        /// <summary>
        /// Full page rectangle saved by CalcBoundaries before margins are removed; ProcessPage
        /// subtracts each page's own margins from it.
        /// </summary>
        RectangleF m_pageOrigRect;
        /// <summary>
        /// Live area, meaning the page rectangle minus the margins and offset by them.
        /// </summary>
        RectangleF m_pageRect;
        internal RectangleF PageRect
        {
            get
            {
                return m_pageRect;
            }
        }
        RectangleF m_margRect;
        internal RectangleF MarginRect
        {
            get
            {
                return m_margRect;
            }
        }

        /// <summary>
        /// Page size given to every created page; it is wider than the paper when the print width
        /// plus the side margins exceed the paper width.
        /// </summary>
        SizeF m_canvasSize;
        internal SizeF CanvasSize
        {
            get
            {
                return m_canvasSize;
            }
        }

        /// <summary>
        /// Zero-based index of the page being built. It advances only when a page is committed and
        /// is stepped back by one when the report ends, so it then indexes the last page.
        /// </summary>
        int m_nCurPage;
        int m_nProcessedPageCount;  //needed for master report

        /// <summary>
        /// Gets the number of the page currently being processed, starting with 1.
        /// </summary>
        /// <example>
        /// C#
        /// whatpageis.Text = report.PageNumber.ToString();
        /// Visual Basic
        /// whatpageis.Text = report.PageNumber.ToString
        /// </example>
        [Browsable(false), DescriptionRes("Desc_ActiveReport_PageNumber")]
        public int PageNumber
        {
            // Adds 1 to the zero-based counter, so the first page reads 1.
            get
            {
                return m_nCurPage + 1;
            }
        }

        internal int GetRunningPageNo()
        {
            return m_nCurPage;
        }

        internal ReportState m_state;

        /// <summary>
        /// Set from outside through SetCurrentPage, whereas m_currentPage is set by ProcessPage
        /// each time it creates a page.
        /// </summary>
        internal GrapeCity.QuaveRen.Document.Section.Page m_page;
        // contains the currently formatted page
        private GrapeCity.QuaveRen.Document.Section.Page m_currentPage;

        /// <summary>
        /// Prepares a run. It finds the first Detail section, marks the report InProgress, creates
        /// or refreshes the processing object, raises ReportStart and then builds the script engine
        /// and runs its report-start method, so .NET handlers run first. Printer settings are
        /// applied before the section order is verified. DataInitialize fires at most once, fields
        /// and parameters are resolved, and boundaries are computed. Success returns with the state
        /// InProgress; a cancel or an error closes data and marks the report Completed, and an
        /// error is rethrown.
        /// </summary>
        private void ProcessInit(bool bDelayedInit)
        {
            Document.InProgress = true;
            Exception initException = null;

            //detail
            for (int i = 0; i < Sections.Count; i++)
            {
                Section section = Sections[i];
                if (section.Type == SectionType.Detail)
                {
                    m_detailSection = section;
                    break;
                }
            }

            //process
            m_state = ReportState.InProgress;
            if (m_process == null)
                m_process = new ProcessReport(this);
            else
            {
                // An existing process is reused; its graphics cache, released by ProcessClose at
                // the end of each run, is recreated here.
                if (m_process.graphicsCache == null)
                    m_process.graphicsCache = new GraphicsCache(SafeGraphics.CreateReferenceGraphics());
                m_process.ClearDrawingLog();
            }

            delayedPages.PageAdded += m_process.m_pageLayout.RenderCrossSectionControls;

            // With delayed initialization the process is only flagged, and the rest of the setup
            // does not run here.
            if (bDelayedInit)
            {
                m_process.m_bDelayedInit = true;
                return;
            }
            else
            {
                m_process.InitStep1();
            }

            m_bCancelFlag = false;
            RaiseReportStart();

            InitializeScriptEngine(false);
            RaiseReportStartScript();

            if (!IsSubReport())
                ApplyPrinterSettings();
            VerifyReportIntegrity();
            FillCrossSectionControlList(m_sections, false);
            LockShape(true);
            if (!m_bCancelFlag)
            {
                if (!m_process.m_bDataInitializeFired)
                {
                    m_process.m_bDataInitializeFired = true;
                    RaiseDataInitialize();
                }

                InitializeSectionScripts();
                if (!m_bCancelFlag)
                {
                    try
                    {
                        // The value itself is not used; reading Fields may raise LocateCredentials
                        // and, in a run, fire DataInitialize and fetch the first record.
                        GrapeCity.QuaveRen.Data.FieldCollection fieldCollection = Fields;
                        if (Parameters.NeedsPrompt)
                        ParamQuery.Build(this, String.Empty, false); // build and query the params

                        Parameters.NeedsPrompt = false;
                    }
                    catch (Exception e)
                    {
                        initException = e;
                    }

                    if (initException == null)
                    {
                        //get maximum live bounds
                        CalcBoundaries();
                        // Applies only to a top-level report. Example: 11-inch paper with top and
                        // bottom margins summing to 12 inches leaves a height of −1 and causes the
                        // error.
                        if (!m_bIsSubReport && (m_pageRect.Bottom - m_pageRect.Top) < 0)
                        {
                            initException = new ReportException(Resources.ARException5) { ErrorCode = ReportProcessingError.InvalidReport };
                        }
                        else
                        {
                            //initialize static drawing buffer from child report which points to main report's buffer
                            ((IExecReport)m_process).SE_Initialize(null, m_pageRect.X, m_pageRect.Y, Math.Max(m_pageRect.Right, m_pageRect.Left + m_process.BaseWidth), m_pageRect.Bottom);

                            //initialize doc
                            m_nCurPage = 0;
                            m_nProcessedPageCount = 0;

                            return;
                        }
                    }

                    //Clean up on error
                    m_dataLayer.Close();
                    LockShape(false);
                    Abort();
                    Document.InProgress = false;
                    throw initException;
                }
            }

            //Clean up on abort
            Document.InProgress = false;
            m_dataLayer.Close();
            LockShape(false);
            Abort();
        }

        /// <summary>
        /// Used when a parent runs this report as a subreport. The first call builds the process
        /// with delayed initialization, shares this report's section collection and marks the
        /// report as a subreport; later calls return the same process.
        /// </summary>
        internal IExecReport GetIExecReport()
        {
            if (m_process == null)
            {
                m_process = new ProcessReport(this);
                m_process.m_sections = m_sections;
                m_process.m_bDelayedInit = true;
                m_bIsSubReport = true;
                delayedPages.PageAdded += m_process.m_pageLayout.RenderCrossSectionControls;
            }
            return (IExecReport)m_process;
        }
        
        /// <summary>
        /// Gets or sets the layout action.
        /// </summary>
        [Browsable(false), DescriptionRes("Desc_ActiveReport_LayoutAction")]
        public LayoutAction LayoutAction { get { return (LayoutAction)m_layoutAction; } set { m_layoutAction = (byte)value; } }

        /// <summary>
        /// Gets the state of the report.
        /// </summary>
        [Browsable(false), 
        DescriptionRes("Desc_ActiveReport_State")]
        public ReportState State
        {
            get { return m_state; }
        }

        private void Abort()
        {
            m_state = ReportState.Completed;
        }

        /// <summary>
        /// Copies the page-settings margins and adds the gutter to one side. With mirror margins
        /// and an odd zero-based page index the gutter goes on the right; otherwise it goes on the
        /// left. Example: margins of 1, a gutter of 0.5, mirroring on and m_nCurPage = 1 (the
        /// second page) give a right margin of 1.5 and a left margin of 1.
        /// </summary>
        internal Margins GetCurrentPageMargins()
        {
            var margins = new Margins(
                PageSettings.Margins.Left,
                PageSettings.Margins.Top,
                PageSettings.Margins.Right,
                PageSettings.Margins.Bottom
            );

            var gutter = m_pageSettings.Gutter;
            if (gutter != 0.0f)
            {
                if (m_pageSettings.MirrorMargins && ((m_nCurPage & 0x1) != 0))
                {
                    margins.Right += gutter;
                }
                else
                {
                    margins.Left += gutter;
                }
            }
            return margins;
        }

        /// <summary>
        /// Builds one page per call. A null page from the document ends the report. Orientation
        /// follows the printer when it can be read. The watermark is rendered into the page before
        /// the content. The content is laid out in the full page minus this page's margins, and the
        /// page is committed only when it is the first page or produced output. When RenderPage
        /// reports NewPage, control falls through to the cleanup at the end, which closes data and
        /// marks the report Completed.
        /// </summary>
        private void ProcessPage()
        {
            uint state = 0;
            if (m_process == null)
                return;

            GrapeCity.QuaveRen.Document.Section.Page page = Document.CreatePage();
            m_currentPage = page;

            if (page == null)
            {
                m_state = ReportState.Completed;
                return;
            }

            int landscape;
            try
            {
                landscape = Document.Printer.Landscape ? 1 : 0;
            }
            catch (Exception)
            {
                // When the printer cannot report its orientation, −1 leaves the page's orientation
                // as created.
                landscape = -1;
            }
            if (landscape == 1)
                page.Orientation = PageOrientation.Landscape;
            else if (landscape == 0)
                page.Orientation = PageOrientation.Portrait;

            page.Width = m_canvasSize.Width;
            page.Height = m_canvasSize.Height;

            if (!m_bCancelFlag)
            {
                Margins mr = null;
                try {
                    mr = GetCurrentPageMargins();
                    page.Margins.Left = mr.Left;
                    page.Margins.Top = mr.Top;
                    page.Margins.Right = mr.Right;
                    page.Margins.Bottom = mr.Bottom;
                } catch (Exception)
                {
                    mr = null;
                }

                if (mr != null)
                {

                    //watermark
                    if (CanRenderWatermark(Math.Max(this.Document.Pages.Count, delayedPages.PageCount)) && m_watermark != null)
                    {
                        // The watermark is sized to the canvas minus the margins held in
                        // m_margRect, whose Right and Bottom equal the right and bottom margins.
                        float watermarkWidth = m_canvasSize.Width - (m_margRect.Left + m_margRect.Right);
                        float watermarkHeight = m_canvasSize.Height - (m_margRect.Bottom + m_margRect.Top);
                        m_watermark.Size = new SizeF(watermarkWidth, watermarkHeight);
                        m_watermark.PictureAlignment = m_watermarkAlignment;
                        m_watermark.SizeMode = m_watermarkSizeMode;

                        ((IControlInternal)m_watermark).Render(null, page, new PointF(m_margRect.Left, m_margRect.Top), 0, watermarkHeight);
                    }

					var actualRect = m_pageOrigRect;
                    //copy page margins
                    try {
                        mr = GetCurrentPageMargins();
                        actualRect.X += mr.Left;
                        actualRect.Y += mr.Top;
                        actualRect.Width -= (mr.Left + mr.Right);
                        actualRect.Height -= (mr.Bottom + mr.Top);
                    } catch (Exception)
                    {
                        mr = null;
                    }

                    if (mr != null)
                    {
                        //call process page layout
                        ((IExecReport)m_process).RenderPage(page, actualRect.Left, actualRect.Top, Math.Max(actualRect.Right, actualRect.Left + m_process.BaseWidth), actualRect.Bottom, (uint)TraverseReport.InitFlags.Default, ref state);
                        if ((m_nCurPage == 0) || m_process.m_bAnyOutputAtAll)
                        {
                            if (!IsLicensed)
                                page.PutCopyright(false);
                        }

                        if (m_process == null) return;

                        if (state != (uint)TraverseReport.TraverseState.NewPage)
                        {
                            // the page actually produced output, so commit page now
                            if ((m_nCurPage == 0) || m_process.m_bAnyOutputAtAll)
                            {
                                delayedPages.OutputPage(page);
                                ApplyUnboundTOCEntries();
                                m_nCurPage += 1;
                                // The processed-page count follows m_nCurPage only while the two
                                // stay in step.
                                if (m_nProcessedPageCount == m_nCurPage - 1)
                                    m_nProcessedPageCount += 1;
                            }
                            else if (m_process.m_bAnyOutputAtAll)
                                m_process.FixUpGrandTotals();

                            // check maximum number of pages in the report (if defined)
                            if ((state == (uint)TraverseReport.TraverseState.AllDone) ||
                                ((m_maxPages != 0) && ((this.Document.Pages.Count >= m_maxPages) || (this.DelayedPagesCount >= m_maxPages))))
                            {
                                // Example with MaxPages = 3: after the third page is committed the
                                // count reaches 3. Group page counts are fixed up because the
                                // report has not ended by itself, grand totals are fixed, delayed
                                // pages are flushed, the state becomes Completed and ReportEnd is
                                // raised.
                                if (state != (uint)TraverseReport.TraverseState.AllDone)
                                    m_process.FixupGroupPageCounts((uint)TraverseReport.FixupFlags.EndOfReport, -1, false);
                                m_process.FixUpGrandTotals();
                                delayedPages.Flush();
                                m_state = ReportState.Completed;
                                
                                this.Document.InProgress = false;
                                
                                //adjust current page counter for correct page indexing
                                m_nCurPage -= 1;
                                RaiseReportEnd();
                            }
                            return;
                        }
                    }
                }
            }

            //Clean up on abort                
            this.Document.InProgress = false;
            m_dataLayer.Close();
            LockShape(false);
            Abort();
        }

        Section m_detailSection;

        internal void SetTOCActiveSection(Section section)
        {
        }

        internal void SetTOCInfo(int pageNum)
        {
        }

        internal void SetCurrentPage(GrapeCity.QuaveRen.Document.Section.Page page)
        { m_page = page; }

        /// <summary>
        /// Releases run resources but keeps the processing object; ProcessInit recreates the
        /// graphics cache on the next run.
        /// </summary>
        private void ProcessClose()
        {
            //Clean up the section controls
            LockShape(false);
            m_dataLayer.Close();
            m_detailSection = null;
            this.Document.InProgress = false;

            if (m_process != null && m_process.graphicsCache != null)
            {
                m_process.graphicsCache.Graphics.Dispose();
                m_process.graphicsCache.Dispose();
                m_process.graphicsCache = null;
            }
        }

        /// <summary>
        /// The page currently being processed.
        /// Not available during report initialization (before the layout is complete).
        /// </summary>
        [Browsable(false),
        DescriptionRes("Desc_ActiveReport_CurrentPage")]
        public GrapeCity.QuaveRen.Document.Section.Page CurrentPage
        {
            get
            {
                return m_currentPage;
            }
        }

        /// <summary>
        /// In portrait the page rectangle is the printer's paper width by its height, and in
        /// landscape the two are swapped; when the printer cannot be queried, fixed fallback sizes
        /// of 8.5 by 11 are used. The margin rectangle holds right minus left as its width, so its
        /// Right equals the right margin and its Bottom the bottom margin. Example: paper 8.5 × 11
        /// with margins of 1 gives a live area of (1, 1, 6.5, 9). A print width of 7 gives a canvas
        /// width of max(7 + 1 + 1, 8.5) = 9.
        /// </summary>
        internal void CalcBoundaries()
        {
            float textWidth, textHeight; //page size

            try {
                if (Document.Printer.Landscape) {
                    textWidth = Document.Printer.PaperWidth;
                    textHeight = Document.Printer.PaperHeight;
                }
                else {
                    textHeight = Document.Printer.PaperWidth;
                    textWidth = Document.Printer.PaperHeight;
                }
            } catch (System.Exception)
            {
                textHeight = 8.5f;
                textWidth = 11f;
            }

            //calc page size
            m_pageRect = new RectangleF(0, 0, textHeight, textWidth);
            
            //calc margins
            m_margRect = RectangleF.Empty;
            var mr = GetCurrentPageMargins();
            m_margRect.X = mr.Left;
            m_margRect.Y = mr.Top;
            m_margRect.Width = mr.Right - mr.Left;
            m_margRect.Height = mr.Bottom - mr.Top;

            m_pageOrigRect = m_pageRect;
            //denote live rectangle
            m_pageRect.Width -= (m_margRect.Left + m_margRect.Right);
            m_pageRect.Height -= (m_margRect.Top + m_margRect.Bottom);
            m_pageRect.Offset(m_margRect.Left, m_margRect.Top);

            //get print width
            var pReportWidth = PrintWidth;
            // The process is told the print width so layout can run past the live area, as in
            // ProcessInit and ProcessPage.
            if (m_process != null)
            {
                m_process.BaseWidth = pReportWidth;
            }

            //calc canvas size
            if ((pReportWidth + m_margRect.Left + m_margRect.Right) > textHeight)
                m_canvasSize.Width = (pReportWidth + m_margRect.Left + m_margRect.Right);
            else
                m_canvasSize.Width = (textHeight);
            m_canvasSize.Height = textWidth;
        }

        /// <summary>
        /// Pushes the page settings to the document's printer; subreports are skipped. A custom
        /// paper is matched by name among the printer's custom sizes, or a custom size is built
        /// from the settings. A standard paper kind must exist on the printer or a ReportException
        /// is thrown. Paper source, duplex and collate are applied only to a real printer, and only
        /// when not left at their defaults.
        /// </summary>
        internal void ApplyPrinterSettings()
        {
            if (IsSubReport())
                return;

			bool isVirtual = Document.Printer.IsVirtual;
			if (!m_pageSettings.DefaultPaperSize) 
			{
				if((m_pageSettings.PaperKind == System.Drawing.Printing.PaperKind.Custom))
				{
					DDPaperSize customPaperSize = null;
					if (null != m_pageSettings.PaperName) 
					{
						// An empty name, the custom-paper resource name or DefaultPaperName are
						// all normalized to DefaultPaperName. Sizes are built in hundredths of an
						// inch, so 8.5 inches becomes (int)(850 + 0.5) = 850.
						if ((0 == m_pageSettings.PaperName.Length) || (0 == string.Compare(m_pageSettings.PaperName, Resources.CUSTOMPAPER, true, CultureInfo.InvariantCulture)) || (m_pageSettings.PaperName == DefaultPaperName)) 
						{
							m_pageSettings.PaperName = DefaultPaperName;
							if (isVirtual)
							{
								customPaperSize = new DDPaperSize(System.Drawing.Printing.PaperKind.Custom, DefaultPaperName, (int) ((m_pageSettings.PaperWidth * 100f) + 0.5F), (int) ((m_pageSettings.PaperHeight * 100f) + 0.5F));
							}
							else
							{
								customPaperSize = new DDPaperSize(Document.Printer.PrinterName, DefaultPaperName, m_pageSettings.PaperWidth, m_pageSettings.PaperHeight);
							}
						}
					}

					bool paperFound = false;
					//Set the paper size
					foreach (System.Drawing.Printing.PaperSize paperSize in Document.Printer.PaperSizes) 
					{
						if ((0 == string.Compare(paperSize.PaperName, m_pageSettings.PaperName, true, CultureInfo.InvariantCulture)) && (paperSize.Kind == 0))
						{
							paperFound = true;
							if (isVirtual)
							{
								paperSize.Width = customPaperSize.Width;
								paperSize.Height = customPaperSize.Height;
								Document.Printer.PaperKind = ((DDPaperSize)paperSize).Kind;
							}
							else
							{
								Document.Printer.PaperSize = paperSize;
							}
							// When a custom size was built from the settings, the matched printer
							// paper keeps those dimensions. Otherwise the settings take the
							// printer paper's size; for example, 850 hundredths becomes 8.5
							// inches.
							if (customPaperSize != null)
								break;

						    m_pageSettings.PaperWidth = paperSize.Width / 100.0f;
							m_pageSettings.PaperHeight = paperSize.Height / 100.0f;
							break;
						}
					}
					
					// When no printer paper of that name exists, the size built above is applied
					// instead.
					if ((false == paperFound) && (customPaperSize != null))
					{
						if (isVirtual)
						{
							Document.Printer.PaperKind = customPaperSize.Kind;
						}
						else
						{
						    Document.Printer.PaperSize = customPaperSize;    
						}
					}
				}
				else
				{
					System.Drawing.Printing.PrinterSettings.PaperSizeCollection col = Document.Printer.PaperSizes;
					int cnt = col.Count;
					int i = 0;
					for ( ; i < cnt; i++) 
					{
					    System.Drawing.Printing.PaperSize ps = col[i];
						if (isVirtual)
						{
							if (((DDPaperSize)ps).Kind != m_pageSettings.PaperKind)
								continue;
						}
						else
						{
							if (ps.Kind != m_pageSettings.PaperKind)
								continue;
						}

						break;
					}

					// The first paper whose kind matches is used. If none matches, or applying it
					// throws, a ReportException naming the paper kind is raised.
					if (i != cnt)
					{
						try
						{
							if (isVirtual)
								Document.Printer.PaperKind = ((DDPaperSize)col[i]).Kind;
							else
								Document.Printer.PaperKind = (col[i] as System.Drawing.Printing.PaperSize).Kind;
						}
						catch (System.Exception)
						{
							throw new ReportException(string.Format(Resources.ARException6, m_pageSettings.PaperKind.ToString())) { ErrorCode = ReportProcessingError.InvalidReport };
						}
					} 
					else
					{
						throw new ReportException(string.Format(Resources.ARException6, m_pageSettings.PaperKind.ToString())) { ErrorCode = ReportProcessingError.InvalidReport };
					}
				}
			}

            if (!m_pageSettings.DefaultPaperSource && !isVirtual)
			{
                System.Drawing.Printing.PrinterSettings.PaperSourceCollection col = Document.Printer.PrinterSettings.PaperSources;
				int cnt = col.Count;
				int i = 0;
				for ( ; i < cnt; i++) 
				{
					// A Custom paper source must also match by name; every other source kind
					// matches by kind alone.
					if ((col[i].Kind == m_pageSettings.PaperSource) &&
                        ((System.Drawing.Printing.PaperSourceKind.Custom != m_pageSettings.PaperSource) || col[i].SourceName == m_pageSettings.PaperSourceName))
						break;
				}

				if (i != cnt) 
				{
					Document.Printer.DefaultPageSettings.PaperSource = col[i];
				}
			}

			if (!isVirtual)
			{
				if (m_pageSettings.Duplex != System.Drawing.Printing.Duplex.Default)
				{
					Document.Printer.DefaultPageSettings.PrinterSettings.Duplex = m_pageSettings.Duplex;
				}

				if (m_pageSettings.Collate != PageSettings.PrinterCollate.Default)
				{
					Document.Printer.DefaultPageSettings.PrinterSettings.Collate = (m_pageSettings.Collate == PageSettings.PrinterCollate.Collate);
				}
			}

			// An explicit orientation is always applied. With the default orientation, a real
			// printer takes its own default, while a virtual printer keeps its current setting.
			if (m_pageSettings.Orientation != PageOrientation.Default)
			{
				Document.Printer.Landscape = (m_pageSettings.Orientation == PageOrientation.Landscape);
			}
			else
			{
			    if (!isVirtual)
			    {
			        Document.Printer.Landscape = Document.Printer.DefaultPageSettings.Landscape;
			    }
			}
        }

        /// <summary>
        /// Name used for report-defined custom paper; ApplyPrinterSettings normalizes empty or
        /// generic custom names to it.
        /// </summary>
        const string DefaultPaperName = "ARCustomForm";

        private void ApplyUnboundTOCEntries()
        {
        }

        /// <summary>
        /// Takes a zero-based page index. Example: with "1,3-5", index 3 is page 4, which is in the
        /// list, so the watermark is drawn. A missing image gives false, an empty list means every
        /// page, and a list that cannot be parsed means no page.
        /// </summary>
        private bool CanRenderWatermark(int pageNumber)
        {
            if (Watermark == null)
                return false;

            if (WatermarkPrintOnPages == null || WatermarkPrintOnPages.Length == 0)
                return true;

            ArrayList pages = new ArrayList();
            if (!ARUtils.ParseCommaDelimitedPageList(WatermarkPrintOnPages, pages))
                return false;

            return pages.Contains(pageNumber + 1);
        }

        private void FormatSection(Section section)
        {
            section.FireFormat(this, new PointF(0f, 0f));
        }

        /// <summary>
        /// Built lazily by InitializeScriptEngine, reset to null whenever script inputs change, and
        /// discarded by RaiseReportEnd at the end of a top-level run.
        /// </summary>
        internal DDScripting m_scriptEngine;

        /// <summary>
        /// Called automatically before the GrapeCity.QuaveRen.SectionReport report is about to be started.
        /// </summary>
        /// <remarks>
        /// A report is started when you call the Run() or RunAndSaveDocument() methods.
        /// </remarks>
        [DescriptionRes("Desc_ActiveReport_ReportStart")]
        public event EventHandler ReportStart;

        /// <summary>
        /// An engine is needed when forced or when Script or added code is non-empty. A new engine
        /// gets the added code before the Script text, then the references, the root component, the
        /// debug flag and the language, matched case-insensitively. An existing engine is cleared
        /// and reused. Named items are then registered: "rpt" first, then the user items, then each
        /// named section followed by its named controls. A section or control name already
        /// registered is skipped, so the first owner of a name wins. Controls of an unnamed section
        /// are not registered.
        /// </summary>
        internal void InitializeScriptEngine(bool bForce)
        {
            if (bForce || ((m_script != null && m_script.Length != 0) || (m_scriptGlobalCode != null && m_scriptGlobalCode.Length != 0)))
            {
                if (m_scriptEngine == null)
                {
                    m_scriptEngine = new DDScripting();
                    if (m_scriptGlobalCode != null)
                    {
                        m_scriptEngine.AddModule(m_scriptGlobalCode);
                    }
                    if (m_script != null)
                    {
                        m_scriptEngine.AddModule(m_script);
                    }
                    if (m_scriptReferences != null)
                    {
                        m_scriptEngine.AddReferences(m_scriptReferences);
                    }
                    m_scriptEngine.SetRootComponent(this);
                    m_scriptEngine.SetEnableDebug(EnableScriptDebugging);

                    switch (ScriptLanguage.ToUpper(CultureInfo.InvariantCulture))
                    {
                        case "VB.NET":
                            m_scriptEngine.Language = Language.VB;
                            break;
                        case "C#":
                            m_scriptEngine.Language = Language.CS;
                            break;
                        default:
                            throw new ReportScriptException(string.Format(Resources.ARException7, ScriptLanguage)) { ErrorCode = ReportProcessingError.InvalidReport };
                    }
                }
                else
                {
                    m_scriptEngine.Clear();
                }
            }
            else
            {
                if (m_scriptEngine != null)
                {
                    m_scriptEngine.Clear();
                    m_scriptEngine = null;
                }
            }

            if (m_scriptEngine != null)
            {
                IList<string> names = new List<string>();
                m_scriptEngine.SetRootComponent(this);

                // the ActiveReport object
                m_scriptEngine.AddNamedItem("rpt", this.GetType(), this);
                names.Add("rpt");

                // the list of other named items
                if (_namesItems != null)
                {
                    foreach (KeyValuePair<string, object> namedItem in _namesItems)
                    {
                        m_scriptEngine.AddNamedItem(namedItem.Key, namedItem.Value.GetType(), namedItem.Value);
                        names.Add(namedItem.Key);
                    }
                }

                // the list of report sections and objects it contains
                foreach (Section section in this.Sections)
                {
                    string name = section.Name;
                    if (!string.IsNullOrEmpty(name) && !names.Contains(name))
                    {
                        m_scriptEngine.AddNamedItem(name, section.GetType(), section);
                        names.Add(name);

                        // adds the section controls
                        foreach (ARControl control in section.Controls)
                        {
                            string ctrlname = control.Name;
                            if (!string.IsNullOrEmpty(ctrlname) && !names.Contains(ctrlname))
                            {
                                m_scriptEngine.AddNamedItem(ctrlname, control.GetType(), control);
                                names.Add(ctrlname);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Each section builds its own script setup against this report; the sections are processed
        /// in collection order.
        /// </summary>
        internal void InitializeSectionScripts()
        {
            int secCount = m_sections.Count;

            for (int i = 0; i < secCount; i++)
            {
                m_sections[i].InitializeScriptEngine(this);
            }
        }

        internal void RaiseReportStart()
        {
            if (ReportStart != null)
                ReportStart(this, new EventArgs());
        }

        /// <summary>
        /// Runs the script's report-start method only when an engine exists, that is, when there is
        /// script or added code or the engine was forced.
        /// </summary>
        internal void RaiseReportStartScript()
        {
            if (m_scriptEngine != null)
            {
                m_scriptEngine.ExecuteMethod("ActiveReport_ReportStart");
            }
        }

        /// <summary>
        /// Called automatically after the <see cref="GrapeCity.QuaveRen.SectionReport"/> has completed processing its layout.
        /// </summary>
        /// <remarks>
        /// ReportEnd event fires when the generation of layout is complete.
        /// Place logic which must happen at completion of a report in this event (such as closing files).
        /// </remarks>
        [DescriptionRes("Desc_ActiveReport_ReportEnd")]
        public event EventHandler ReportEnd;

        /// <summary>
        /// .NET handlers run before the script method. Afterwards the engine and every section's
        /// engine are cleared and dropped, so the next run compiles them again.
        /// </summary>
        internal void RaiseReportEnd()
        {
            if (ReportEnd != null)
                ReportEnd(this, new EventArgs());

            if (m_scriptEngine != null)
            {
                m_scriptEngine.ExecuteMethod("ActiveReport_ReportEnd");
                m_scriptEngine.Clear();
                m_scriptEngine = null;

                int secCunt = m_sections.Count;
                for (int i = 0; i < secCunt; i++)
                {
                    m_sections[i].ClearScriptEngine();
                }
            }
        }

        /// <summary>
        /// Unlike RaiseReportEnd, this keeps the script engine alive, so a subreport that runs
        /// again can reuse it.
        /// </summary>
        internal void RaiseReportEnd2()
        {
            if (ReportEnd != null)
                ReportEnd(this, new EventArgs());
                        
            if (m_scriptEngine != null)
            {
                m_scriptEngine.ExecuteMethod("ActiveReport_ReportEnd");
            }

            // reinitialize the data layer for the next run of the subreport
            if (m_process != null && IsSubReport())
                m_process.m_bDataInitializeFired = false;
        }

        /// <summary>
        /// Called automatically before the report inserts the content for the current page.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_PageStart")]
        public event EventHandler PageStart;
        
        /// <summary>
        /// .NET handlers run first, then the script's page-start method, if an engine exists.
        /// </summary>
        internal void RaisePageStart()
        {
            //for subreports
            if (PageStart != null)
                PageStart(this, new EventArgs());
            
            if (m_scriptEngine != null)
                m_scriptEngine.ExecuteMethod("ActiveReport_PageStart");
        }

        /// <summary>
        /// Called automatically after the report finishes the content for the current page.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_PageEnd")]
        public event EventHandler PageEnd;
        
        /// <summary>
        /// Same order as RaisePageStart: event handlers first, then the script's page-end method.
        /// </summary>
        internal void RaisePageEnd()
        {
            if (PageEnd != null)
                PageEnd(this, new EventArgs());

            if (m_scriptEngine != null)
                m_scriptEngine.ExecuteMethod("ActiveReport_PageEnd");
        }

        /// <summary>
        /// Called when data begins being iterated through.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_DataInitialize")]
        public event System.EventHandler DataInitialize;

        /// <summary>
        /// Called at most once per run through the process object's DataInitialize flag, either
        /// from ProcessInit or from the Fields getter.
        /// </summary>
        internal void RaiseDataInitialize()
        {
            if (DataInitialize != null)
                DataInitialize(this, new EventArgs());

            if (m_scriptEngine != null)
            {
                m_scriptEngine.ExecuteMethod("ActiveReport_DataInitialize");
            }
        }

        /// <summary>
        /// Called automatically as the print report generates pages for printing.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_PrintProgress")]
        public event System.EventHandler PrintProgress;
        /// <summary>
        /// Forwards the document's print progress as a plain event; the progress details in the
        /// incoming arguments are not passed on.
        /// </summary>
        void PrintProgressEventHandler(object sender, PrintProgressEventArgs e)
        {
            if (this.PrintProgress != null)
                this.PrintProgress(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fires when printing is aborted.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_PrintAborted")]
        public event System.EventHandler PrintAborted;
        void RaisePrintAborted()
        { 
        }
        /// <summary>
        /// Relays the document's PrintAborted as this report's own event with new empty arguments.
        /// </summary>
        void PrintAbortedEventHandler(object sender, EventArgs e)
        {
            if (this.PrintAborted != null)
                this.PrintAborted(this, new EventArgs());
        }

        /// <summary>
        /// Fires when the report changes
        /// (a section is added/removed/modified, a control is added/modified)
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_Changed"),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)]
        public event System.EventHandler Changed;

        /// <summary>
        /// Raises the NoData report event.
        /// </summary>
        internal void RaiseNoData()
        {
            // The script's no-data method runs after the .NET handlers, and its return value is
            // ignored.
            if (NoData != null)
            {
                NoData(this, new EventArgs());
            }

            if (m_scriptEngine != null)
            {
                bool result = false;
                
                object callbackResult = m_scriptEngine.ExecuteMethod("ActiveReport_NoData", new object[0], out result);
            }
        }
      
        /// <summary>
        /// Every section change marks the report dirty and subscribes each section's control
        /// collection, so control changes also mark it dirty.
        /// </summary>
        private void OnSectionsChanged(object sender, EventArgs e)
        {
            IsDirty = true;
            int count = m_sections.Count;
            for (int i = 0; i < count; i++)
            {
                m_sections[i].Controls.Changed += OnControlsChanged;
            }
        }

        private void OnControlsChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Called automatically when there is no data available.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_NoData")]
        public event System.EventHandler NoData;

        /// <summary>
        /// Indicates wether the rpx (layout) have changed since loading.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DescriptionRes("Desc_ActiveReport_IsDirty")]
        public bool IsDirty
        {
            // Every assignment raises Changed, even setting false or the current value again;
            // SaveXmlLayout and Clone both rely on this setter.
            get
            {
                return _isDirty;
            }
            set
            {
                _isDirty = value;
                if (Changed != null)
                    Changed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets whether the parameter user interface is shown.
        /// </summary>
        [Category("Appearance"),
        DescriptionRes("Desc_ActiveReport_ShowParameterUI"), 
        DefaultValue(true)]
        public bool ShowParameterUI
        {
            get
            {
                return m_bShowParamUI;
            }
            // Marks the report dirty; the value is persisted only when it is false.
            set
            {
                m_bShowParamUI = value;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Delegate for ParameterUIClosed event.
        /// </summary>
        /// <param name="sender">
        /// Indicates the report control where ParameterUIClosed event occured.
        /// </param>
        /// <param name="cancelled">
        /// Indicates wether ParameterUIClosed event was closed by cancel.
        /// </param>
        public delegate void ParameterUIClosedHandler(object sender, bool cancelled);

        /// <summary>
        /// Raised by the GrapeCity.QuaveRen.SectionReport control when the parameter user interface is closed.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_ParameterUIClosed")]
        public event ParameterUIClosedHandler ParameterUIClosed;

        /// <summary>
        /// Raises the ParameterUIClosed event.
        /// </summary>
        /// <param name="cancelled">
        /// Indicates wether ParameterUIClosed event was closed by cancel.
        /// </param>
        public void RaiseParameterUIClosed(bool cancelled)
        {
            // Public so that the parameter prompt can report whether it was cancelled.
            if (this.ParameterUIClosed != null)
            {
                this.ParameterUIClosed(this, cancelled);
            }
        }


        /// <summary>
        /// Event arguments for the FetchData event.
        /// </summary>
        public class FetchEventArgs : EventArgs
        {
            private bool eof;
            /// <summary>
            /// Initializes a new instance of <see cref="FetchEventArgs"/>.
            /// </summary>
            /// <param name="eof">Whether the end of file encountered.</param>
            public FetchEventArgs(bool eof)
            {
                this.eof = eof;
            }
            
            /// <summary>
            /// Gets/sets whether the end of file encountered.
            /// </summary>
            public bool EOF
            {
                get
                {
                    return this.eof;
                }
                set
                {
                    this.eof = value;
                }
            }
        }

        /// <summary>
        /// Delegate for FetchData event.
        /// </summary>
        public delegate void FetchEventHandler(object sender, FetchEventArgs eArgs);

        /// <summary>
        /// Fetches the data record.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_FetchData")]
        public event FetchEventHandler FetchData;
        
        /// <summary>
        /// The caller's eof value seeds the arguments, and handlers may change it. The script's
        /// fetch method then receives the updated value and overrides it only when the call reports
        /// success and returns a bool. Example: handlers leave EOF false, the script returns true
        /// with success, and eof becomes true.
        /// </summary>
        internal void RaiseFetchData(ref bool eof)
        {
            var args = new FetchEventArgs(eof);
            if (this.FetchData != null)
            {
                this.FetchData(this, args);
            }

            eof = args.EOF;
            if (m_scriptEngine != null)
            {
                bool result = false;
                
                object callbackResult = m_scriptEngine.ExecuteMethod("ActiveReport_FetchData", new object[] { eof }, out result);
                if (callbackResult is bool)
                {
                    if (result)
                        eof = (bool)callbackResult;
                }
            }
        }

        /// <summary>
        /// Gets the collection of report parameters.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
        public ParameterCollection Parameters
        {
            // When the data source supplies a parameter query, the query-created parameters are
            // rebuilt each time its text differs from the cached text. Other sources use the
            // cached text, so after the first read nothing is ever parsed again. Parameters that
            // were not created by a query survive a rebuild because only query-created ones are
            // cleared.
            get
            {
                GrapeCity.QuaveRen.Data.IQueryParams qp = DataSource as GrapeCity.QuaveRen.Data.IQueryParams;
                string pq = qp == null ? cachedParamQuery : qp.ParamQuery;
                if (m_parameters == null || pq != cachedParamQuery)
                {
                    if (m_parameters == null)
                        m_parameters = CreateParameterCollection();
                    if (qp != null)
                    {
                        m_parameters.ClearQueryCreated();
                        m_parameters.Parse(pq);
                        cachedParamQuery = pq;
                    }

                }
                return m_parameters;
            }
        }

        /// <summary>
        /// Every collection the report creates is hooked to OnParametersCleared, so clearing it
        /// forces the next Parameters read to parse the query again.
        /// </summary>
        private ParameterCollection CreateParameterCollection()
        {
            var ret = new ParameterCollection(this);
            ret.Cleared += OnParametersCleared;
            return ret;
        }

        private void OnParametersCleared(object sender, EventArgs args)
        {
            cachedParamQuery = null;
        }

        /// <summary>
        /// Locks or unlocks section shapes together; it does nothing after Dispose, when the
        /// sections are gone.
        /// </summary>
        internal void LockShape(bool bLock)
        {
            if (m_sections != null) 
                m_sections.LockShape = bLock;
        }

        internal DateTime RunDateTime { get { return runDateTime; } set { runDateTime = value; } }

        #region CustomAssembly
        /// <summary>
        /// Adds an assembly containing specified external namespace to access namespaces from within report script.
        /// </summary>
        /// <param name="assembly">Assembly that contains the external namespace</param>
        public void AddAssembly(Assembly assembly)
        {
            // Duplicates are kept; the list is cleared only by ResetScripts.
            _externalAssemblyList.Add(assembly);
        }
        #endregion
        #region RDLOutput
        /// <summary>
        /// Null and empty names are rejected. A name used by any section or control is rejected
        /// with a case-sensitive comparison. The remaining names must pass ValidateNameSyntax.
        /// </summary>
        internal bool ValidateControlName(string baseName)
        {
            if (baseName == null)
            {
                return false;
            }
            if (string.Empty == baseName)
            {
                return false;
            }
            for (int i = Sections.Count - 1; i >= 0; i--)
            {
                Section sec = Sections[i];
                if (sec.Name == baseName)
                {
                    return false;
                }

                for (int j = sec.Controls.Count - 1; j >= 0; j--)
                {
                    ARControl control = sec.Controls[j];
                    if (control.Name != null && control.Name == baseName)
                    {
                        return false;
                    }
                }
            }

            return ValidateNameSyntax(baseName);
        }

        /// <summary>
        /// The first character must be a letter, a letter-number or an underscore. Later characters
        /// may also be digits, connectors, combining marks or format characters. For example, "_a1"
        /// passes, while "1a" and "a-b" fail, because a digit cannot start a name and '-' is dash
        /// punctuation.
        /// </summary>
        internal static bool ValidateNameSyntax(string baseName)
        {
            if (baseName.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < baseName.Length; ++i)
            {
                char ch = baseName[i];

                var category = char.GetUnicodeCategory(ch);
                if (i == 0)
                {
                    if (char.IsLetter(ch) || category == System.Globalization.UnicodeCategory.LetterNumber || ch == '_')
                        continue;

                    return false;
                }

                if (char.IsLetterOrDigit(ch) || ch == '_' || category == System.Globalization.UnicodeCategory.ConnectorPunctuation || category == System.Globalization.UnicodeCategory.LetterNumber ||
                    category == System.Globalization.UnicodeCategory.SpacingCombiningMark || category == System.Globalization.UnicodeCategory.NonSpacingMark ||
                    category == System.Globalization.UnicodeCategory.DecimalDigitNumber || category == System.Globalization.UnicodeCategory.Format)
                    continue;

                return false;
            }
            return true;
        }
        #endregion
        #region ISupportInitialize Members

        /// <summary>
        /// Gets the flag that indicates if report is initializing.
        /// </summary>
        /// <remarks>
        /// True after calling BeginInit method.
        /// False after calling EndInit method.
        /// </remarks>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Initializing
        {
            get
            {
                return this.initializing;
            }
        }

        internal event EventHandler InitializationStarted;

        internal event EventHandler<InitializationCompletedEventArgs> InitializationCompleted;

        /// <summary>
        /// Clears this thread's master-report queue only when not already initializing and no
        /// sections exist yet; a second BeginInit on a report that already has sections keeps the
        /// queue. The style sheet is cleared before the initializing flag is set.
        /// </summary>
        void System.ComponentModel.ISupportInitialize.BeginInit()
        {
            //if queue is empty reconstruct and set flag
            if (!this.initializing && this.Sections != null && this.Sections.Count == 0) 
                CurrentMasterReportQueue.Clear();

            this.InitializationStarted?.Invoke(this, EventArgs.Empty);
            StyleSheet.Clear();
            this.initializing = true;
        }

        /// <summary>
        /// Does nothing unless BeginInit ran. The queue must already exist on this thread or a
        /// ReportException is thrown. The master-report value is queued before ValidateInheritance
        /// decides whether the local detail section is used.
        /// </summary>
        void System.ComponentModel.ISupportInitialize.EndInit()
        {
            if (this.initializing)
            {
                this.initializing = false;
                if (_masterReportQueue == null)
                    throw new ReportException(Resources.MasterReportException);
                
                CurrentMasterReportQueue.Enqueue(this.masterReport);
                bool useLocalDetailSectionForPrinting = ValidateInheritance();

                this.InitializationCompleted?.Invoke(this, new InitializationCompletedEventArgs(useLocalDetailSectionForPrinting));
            }
        }
        #endregion
        #region IComponents for Editor
        /// <summary>
        /// Event arguments for the completion of the report initialization.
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
        /// Gets or sets whether the report is a master report.
        /// </summary>
        [DescriptionRes("Desc_ActiveReport_MasterReport")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool MasterReport
        {
            // Outside initialization, the value is kept only for a report sited somewhere other
            // than a specific designer site type, and is forced to false otherwise. During
            // initialization any value is accepted.
            get { return masterReport; }
            set
            {
                if (!initializing)
                {
                    if (site != null)
                    {
                        if (site.ToString() != "GrapeCity.QuaveRen.Design.DesignerHost.DesignSite") masterReport = value;
                        else masterReport = false;
                    }
                    else masterReport = false;
                }
                else masterReport = value;
            }
        }

        /// <summary>
        /// Traced on one instance: a first BeginInit/EndInit pair with MasterReport true leaves the
        /// queue empty and returns false. A second pair (sections already exist, so BeginInit does
        /// not clear) queues one entry and passes. Had the first value been false, the false would
        /// be queued again and true returned, so a second pair would see two entries, clear the
        /// queue and throw.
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
        /// Gets the container of the report's non-visual components.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public System.ComponentModel.Container Components
        {
            // Created on first access; SaveXmlLayout's duplicate-name check and XMLReadDataSources
            // for unsited reports look components up here.
            get
            {
                if (reportComponents == null)
                    reportComponents = new Container();

                return reportComponents;
            }
        }

        /// <summary>
        /// True if another report component has the same name; false otherwise.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        internal bool IsDuplicateName(IComponent component)
        {
            // Checks only section and control names, case-insensitively with the invariant
            // culture, and an empty name never counts as a duplicate. The component itself is not
            // excluded, so a section or control already in the report matches its own name.
            string componentName = GetComponentName(component).ToLower(CultureInfo.InvariantCulture);
            string name = null;
            if (componentName == string.Empty)
                return false;
            // Check section names
            foreach (Section section in Sections)
            {
                name = section.Name;
                if (name != null) name = name.ToLower(CultureInfo.InvariantCulture);
                //check section for duplicate name
                if (name == componentName)
                    return true;

                //check controls for duplicate name
                foreach (ARControl control in section.Controls)
                {
                    name = control.Name.ToLower(CultureInfo.InvariantCulture);
                    if (name != null)
                        name = name.ToLower(CultureInfo.InvariantCulture);
                    if (name == componentName)
                        return true;
                }

            }
            return false;
        }

        private Container reportComponents;
        /// <summary>
        /// Written in the constructor and read by IsLicensed during rendering; Dispose disposes it
        /// and sets it to null.
        /// </summary>
        private volatile System.ComponentModel.License _license;
        /// <summary>
        /// Only a LicenseException is stored for Run to rethrow; any other exception propagates out
        /// of the constructor.
        /// </summary>
        private void ValidateLicense()
        {
            try
            {
                this._license = GetLicense(this);
            }
            catch (LicenseException _ex)
            {
                this._licenseError = _ex;
            }
        }

        private bool IsLicensed
        {
            get
            {
                return GrapeCity.Licenses.QuaveRenEngineLicenseProvider.IsLicensed(this._license) && !GrapeCity.Licenses.QuaveRenEngineLicenseProvider.IsTrial(this._license);
            }
        }

        /// <summary>
        /// LicenseManager.Validate throws a LicenseException when no valid license is granted. The
        /// call runs inside the helper's member-access assertion.
        /// </summary>
        private static System.ComponentModel.License GetLicense(object obj)
        {
            System.ComponentModel.License license = null;
            AssertionHelper.ExecuteWithMemberAccessAssert(delegate(bool access)
            {
                license = System.ComponentModel.LicenseManager.Validate(typeof(SectionReport), obj);
            });

            return license;
        }

        #endregion

        #region Validate
        /// <summary>
        /// Validate the report after loading its layout.
        /// </summary>
        /// <returns>Errors that occur during validation</returns>
        private ArrayList Validate()
        {
            // Only an empty or missing section collection is reported; section order is checked
            // later, by VerifyReportIntegrity at run time.
            ArrayList errors = new ArrayList();
            if (Sections == null || Sections.Count == 0)
            {
                errors.Add("Report does not contain sections");
            }

            return errors;
        }
        #endregion

        #region Culture
        /// <summary>
        /// Gets or sets the culture used by the report.
        /// </summary>
        [DefaultValue((string)null),
        TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CultureStringConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"),
        Category("Data"), Localizable(true),
        DescriptionRes("CulturePropertyDescription")]
        public CultureInfo Culture
        {
            get
            {
                return _cultureInfo;
            }
            set
            {
                // Neutral cultures are rejected. For example, "fr" throws while "fr-FR" is
                // accepted; null clears the setting.
                if (value != _cultureInfo)
                {
                    if (value != null && value.IsNeutralCulture)
                        throw new ArgumentException(Resources.ERROR_INVALID_CULTURE);
                    _cultureInfo = value;
                }
            }
        }

        internal CultureInfo GetCurrentCulture()
        {
            // Without a report culture, a clone of the thread's current culture is returned, so
            // callers can change it without touching the thread's own culture.
            return _cultureInfo ?? (CultureInfo)CultureInfo.CurrentCulture.Clone();
        }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// Copies the layout by saving it to memory and loading it into a new report, restoring
        /// IsDirty because saving clears it. Settings that are not part of the layout are copied
        /// afterwards: the resource locator, credential handlers, assemblies, named items, added
        /// code, references, name, data source, data member and debug flag. The data source and
        /// named-item objects are shared with the original, not copied.
        /// </summary>
        object ICloneable.Clone()
        {
            SectionReport clone = new SectionReport();
            using (var stream = new MemoryStream())
            {
                bool isDirty = IsDirty;
                try
                {
                    SaveLayout(stream);
                }
                finally
                {
                    IsDirty = isDirty;
                }
                stream.Position = 0;
                clone.ResourceLocator = ResourceLocator;
                clone.LocateCredentials = LocateCredentials;
                clone.LoadLayout(stream);
                clone._externalAssemblyList.AddRange(_externalAssemblyList);
                if (_namesItems != null)
                {
                    foreach (KeyValuePair<string, object> namedItem in _namesItems)
                    {
                        clone.AddNamedItem(namedItem.Key, namedItem.Value);
                    }
                }
                if (!string.IsNullOrEmpty(m_scriptGlobalCode))
                {
                    clone.AddCode(m_scriptGlobalCode);
                }
                if (_scriptReferences != null)
                {
                    foreach (string ns in _scriptReferences.CustomNamespaces)
                    {
                        clone._scriptReferences.CustomNamespaces.Add(ns);
                    }
                }
                if (m_scriptReferences != null && m_scriptReferences.Count > 0)
                {
                    clone.m_scriptReferences = new List<string>(m_scriptReferences);
                }
                clone.Name = Name;
                clone.DataSource = DataSource;
                clone.DataMember = DataMember;
                clone.EnableScriptDebugging = EnableScriptDebugging;
                return clone;
            }
        }
        #endregion

        /// <summary>
        /// The processing state of the report.
        /// </summary>
        public enum ReportState
        {
            /// <summary>
            /// The report is not running.
            /// </summary>
            Idle = 0,
            /// <summary>
            /// The report is being processed.
            /// </summary>
            InProgress = 1,
            /// <summary>
            /// The report processing is complete.
            /// </summary>
            Completed = 2,
        }

        /// <summary>
        /// The format of the saved report layout.
        /// </summary>
        public enum RpxFormat
        {
            /// <summary>
            /// The ARNet layout format.
            /// </summary>
            Arnet = 0,
            /// <summary>
            /// The deprecated ARNet3 layout format; saved as ARNet.
            /// </summary>
            Arnet3 = 1,
        }
    }

}
