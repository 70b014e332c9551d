/*
 * Holds the settings that RDL serializers share while reading or writing a report: the output
 * namespace, the RDL version, a context stack and a component factory. The version comes from an
 * explicit argument, else from the namespace, else 2003. The Fork methods build managers for other
 * schema versions and remember the version they were forked from in the base version. Surrogates
 * are registered lazily, on the first read of the Surrogates property, and each one gets this
 * manager. The manager also serves as its own component factory, falling back to Activator when no
 * factory was given.
 */
using System.Collections;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using GrapeCity.QuaveRen.Compilation.CodeDom;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using NamespaceUriIdentifier = GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Manager class
    /// </summary>
    internal sealed class RdlManager : IReportComponentFactory
    {
        /// <summary>
        /// Created empty in the constructor with this manager as owner; it is filled only on the
        /// first Surrogates access.
        /// </summary>
        private readonly SurrogateRegistry _surrogates;
        /// <summary>
        /// Non-generic stack exposed through Context, so every surrogate that holds this manager
        /// pushes onto and pops from the same instance.
        /// </summary>
        private readonly Stack _context;
        private readonly IReportComponentFactory _factory;

        /// <summary>
        /// Resolved once in the constructor; the URI text itself is resolved later and cached in
        /// the field below by NamespaceUri.
        /// </summary>
        private readonly NamespaceUriIdentifier _formatUriIdentifier;
        private string _formatNamespaceUri;

        private readonly int _rdlVersion;
        /// <summary>
        /// Null for a manager built directly; set by the Fork methods to the version of the manager
        /// that was forked.
        /// </summary>
        private readonly int? _baseRdlVersion;
        private bool _surrogatesInitialized;

        /// <summary>
        /// Create instance of manager for Rdl 2003
        /// </summary>
        public RdlManager()
            : this(null)
        {
        }

        /// <summary>
        /// Returns true if this is Rdl 2008 or greater
        /// </summary>
        public bool IsRdl2008 => _rdlVersion > 2005;

        /// <summary>
        /// Prefers the base version when it is set. Example: Fork2005 on a 2010 manager gives
        /// _rdlVersion 2005 and base 2010, so IsRdl2008 is false but IsBaseRdl2008 is true.
        /// </summary>
        public bool IsBaseRdl2008 => (_baseRdlVersion ?? _rdlVersion) > 2005;

        /// <summary>
        /// Create instance of manager with the specified component factory.
        /// If no factory is given, the default report component factory is used.
        /// </summary>
        /// <param name="componentFactory">The base components factory</param>
        public RdlManager(IReportComponentFactory componentFactory) :
            this(componentFactory ?? ReportComponentFactory.Instance, string.Empty)
        {
        }

        /// <summary>
        /// Create instance of manager for specified Rdl and namespace.
        /// </summary>
        /// <param name="componentFactory">Object to instantiate objects being created. If null, objects are instantiated using their default constructor</param>
        /// <param name="namespaceUri">Rdl 2003 or 2008 namespace</param>
        public RdlManager(IReportComponentFactory componentFactory, string namespaceUri, int? baseRdlVersion = null, int? rdlVersion = null)
        {
            // A null factory only raises a trace warning here; CreateComponent then falls back to
            // Activator. The one-argument constructor substitutes ReportComponentFactory.Instance,
            // so null arrives only through this constructor.
            if (componentFactory == null)
                System.Diagnostics.Trace.TraceWarning("Manager.ctor: IReportComponentFactory is not specified");
            _factory = componentFactory;
            _surrogates = new SurrogateRegistry(this);
            _context = new Stack();
            _formatUriIdentifier = RdlSchemas.GetNamespaceUriIdentifier(namespaceUri);

            _baseRdlVersion = baseRdlVersion;
            // Precedence is explicit rdlVersion, then the version derived from the namespace, then
            // 2003 when neither yields a value.
            _rdlVersion = rdlVersion ?? RdlSchemas.GetRdlVersionFromNamespace(namespaceUri) ?? 2003;
        }

        /// <summary>
        /// Returns a new manager only when the version is above 2005; otherwise the same instance
        /// is returned. The base version carries over, so a 2010 manager without a base produces
        /// one with base 2010.
        /// </summary>
        public RdlManager Fork2005()
        {
            return _rdlVersion > 2005 ? new RdlManager(_factory, RdlSchemas.GetRdlNamespaceUri(NamespaceUriIdentifier.Rdl2005), _baseRdlVersion ?? _rdlVersion, 2005) : this;
        }

        public RdlManager Fork2008()
        {
            // Only a manager at 2005 or below is forked; a 2010 manager returns itself, so this
            // never lowers the version.
            return _rdlVersion <= 2005 ? new RdlManager(_factory, RdlSchemas.GetRdlNamespaceUri(NamespaceUriIdentifier.Rdl2008), _baseRdlVersion ?? _rdlVersion, 2008) : this;
        }

        public RdlManager Fork2010()
        {
            // Upgrades managers at 2008 or below to 2010; newer ones return themselves.
            return _rdlVersion <= 2008 ? new RdlManager(_factory, RdlSchemas.GetRdlNamespaceUri(NamespaceUriIdentifier.Rdl2010), _baseRdlVersion ?? _rdlVersion, 2010) : this;
        }

        /// <summary>
        /// Runs once, from the Surrogates getter. It reads Surrogates and NamespaceUri itself,
        /// which works only because the getter sets its flag before calling here.
        /// </summary>
        private void InitSurrogates()
        {
            Surrogates.SetSurrogate(new ReportSurrogate(this));
            Surrogates.SetSurrogate(new ReportItemsSurrogate(this));
            Surrogates.SetSurrogate(new DataSetReferenceSerializer(this));
            Surrogates.SetSurrogate(new StyleSurrogate(this));
            Surrogates.SetSurrogate(new ActionSerializer(this));
            Surrogates.SetSurrogate(new ImageSurrogate(this));
            Surrogates.SetSurrogate(new ManagerSurrogate07(this));
            Surrogates.SetSurrogate(new RectangleSurrogate(this));
            Surrogates.SetSurrogate(new TextBoxSerializer(this));
            Surrogates.SetSurrogate(new CheckBoxSerializer(this));
            Surrogates.SetSurrogate(new VisibilitySerializer(this));
            Surrogates.SetSurrogate(new CustomSerializer(this));
            Surrogates.SetSurrogate(new ManagerSurrogate13(this));
            Surrogates.SetSurrogate(new FiltersSerializer(this));
            Surrogates.SetSurrogate(new DatasetParametersSerializer(this));
            Surrogates.SetSurrogate(new FilterValuesSerializer(this));
            Surrogates.SetSurrogate(new GroupingSurrogate(this));
            // A second GroupingSurrogate instance is registered, keyed by the element name "Group"
            // in this manager's own namespace, in addition to the default registration on the line
            // above.
            Surrogates.SetSurrogate(new GroupingSurrogate(this), "Group", NamespaceUri);
            Surrogates.SetSurrogate(new SortingSurrogate(this));
            Surrogates.SetSurrogate(new SortExpressionsSurrogate(this));
            Surrogates.SetSurrogate(new TableSerializer(this));
            Surrogates.SetSurrogate(new SubreportSerializer(this));
            Surrogates.SetSurrogate(new MatrixSerializer(this));
            Surrogates.SetSurrogate(new CustomReportItemSerializer(this));
            Surrogates.SetSurrogate(new ChartSurrogate(this));
            Surrogates.SetSurrogate(new MapSerializer(this));
            Surrogates.SetSurrogate(new DataGroupingsSerializer(this));
            Surrogates.SetSurrogate(new CustomPropertiesSerializer(this));
            Surrogates.SetSurrogate(new PageHeaderFooterSerializer(this));
            Surrogates.SetSurrogate(new DataValuesSerializer(this));
            Surrogates.SetSurrogate(new FixedPageSerializer(this));
            Surrogates.SetSurrogate(new PagesSerializer(this));
            Surrogates.SetSurrogate(new PageSerializer(this));
            Surrogates.SetSurrogate(new OverflowPlaceHolderSerializer(this));
            Surrogates.SetSurrogate(new ShapeSurrogate(this));
            Surrogates.SetSurrogate(new TablixSerializer(this));
            Surrogates.SetSurrogate(new NavigationItemSerializer(this));
            Surrogates.SetSurrogate(new ManagerSurrogate37(this));
            Surrogates.SetSurrogate(new SliderSurrogate(this));
            Surrogates.SetSurrogate(new CoverFlowSerializer(this));
            Surrogates.SetSurrogate(new PlayAxisSerializer(this));
            Surrogates.SetSurrogate(new TabStripSerializer(this));
            Surrogates.SetSurrogate(new BandLayoutOptionsSerializer(this));
            Surrogates.SetSurrogate(new PageBreakSerializer(this));
            Surrogates.SetSurrogate(new ActionInfoSerializer(this));
            Surrogates.SetSurrogate(new LocalizationResourceCollectionSerializer(this));
            Surrogates.SetSurrogate(new TableOfContentsSerializer(this));
            Surrogates.SetSurrogate(new StyleSheetSurrogate(this));
            Surrogates.SetSurrogate(new DataSetSurrogate(this));
            Surrogates.SetSurrogate(new DataSourceSerializer(this));
            Surrogates.SetSurrogate(new EmbeddedImageSerializer(this));
            Surrogates.SetSurrogate(new EmbeddedStyleSheetSerializer(this));
            Surrogates.SetSurrogate(new ManagerSurrogate52(this));
            Surrogates.SetSurrogate(new DefaultValueSerializer(this));
            Surrogates.SetSurrogate(new SeriesLineStyleSurrogate(this));
            Surrogates.SetSurrogate(new ManagerSurrogate55(this));
            Surrogates.SetSurrogate(new GridSerializer(this));
        }

        public SurrogateRegistry Surrogates
        {
            get
            {
                if (_surrogatesInitialized == false)
                {
                    // The flag must be set before InitSurrogates runs. InitSurrogates reads this
                    // property, and with the flag still false each read would start the
                    // registration again without end.
                    _surrogatesInitialized = true;
                    InitSurrogates();
                }
                return _surrogates;
            }
        }

        /// <summary>
        /// Get the namespace URI to use in the formatted output.
        /// Returns the namespace used in Rdl 2003 or Rdl 2008
        /// </summary>
        public string NamespaceUri
        {
            get
            {
                // The resolved URI is cached. If resolution yields null or empty, it is recomputed
                // on every access.
                if (string.IsNullOrEmpty(_formatNamespaceUri))
                    _formatNamespaceUri = RdlSchemas.GetRdlNamespaceUri(_formatUriIdentifier);

                return _formatNamespaceUri;
            }
        }

        public int RdlVersion => _rdlVersion;

        public string GetNamespaceUri(NamespaceUriIdentifier namespaceUriIdentifier)
        {
            return RdlSchemas.GetRdlNamespaceUri(namespaceUriIdentifier);
        }

        /// <summary>
        /// Builds a new settings object on each call, with every RDL schema added. ValidationType
        /// defaults to None, so the schemas take part in validation only if the caller sets it to
        /// Schema.
        /// </summary>
        public XmlReaderSettings GetDefaultSettings()
        {
            XmlReaderSettings xrs = new XmlReaderSettings();
            foreach (XmlSchema xsd in RdlSchemas.GetSchemas())
                xrs.Schemas.Add(xsd);

            return xrs;
        }

        public XmlSchema[] GetSchemas()
        {
            return RdlSchemas.GetSchemas();
        }

        /// <summary>
        /// Returns true if the specified namespace is the Rdl 2003 or the Rdl 2008 namespace
        /// </summary>
        public bool IsRdlNamespace(string namespaceURI)
        {
            return RdlSchemas.IsRdlNamespace(namespaceURI);
        }

        /// <summary>
        /// Returns true if the specified namespace is the namespace for the Rdl extensions
        /// </summary>
        public bool IsDDRdlExtensionNamespace(string namespaceURI)
        {
            // string.Compare with ignoreCase true compares using the current culture, so URIs
            // differing only in letter case are treated as equal.
            return string.Compare(GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), namespaceURI, true) == 0;
        }

        /// <summary>
        /// Output an error message
        /// </summary>
        [System.Diagnostics.Conditional("TRACE")]
        public void RegisterError(string message, params object[] args)
        {
            // Because of Conditional("TRACE"), calls are dropped, arguments included, from callers
            // compiled without TRACE. Formatting uses the invariant culture, and a message whose
            // placeholders exceed the args throws FormatException.
            System.Diagnostics.Trace.TraceError(string.Format(System.Globalization.CultureInfo.InvariantCulture, message, args));
        }

        /// <summary>
        /// Output a warning message
        /// </summary>
        [System.Diagnostics.Conditional("TRACE")]
        public void RegisterWarning(string message, params object[] args)
        {
            System.Diagnostics.Trace.TraceWarning(string.Format(System.Globalization.CultureInfo.InvariantCulture, message, args));
        }

        /// <summary>
        /// Output a verbose message
        /// </summary>
        [System.Diagnostics.Conditional("TRACE")]
        public void RegisterVerbose(string message, params object[] args)
        {
            System.Diagnostics.Trace.TraceInformation(string.Format(System.Globalization.CultureInfo.InvariantCulture, message, args));
        }

        /// <summary>
        /// Context information about current position in the report
        /// For internal use only
        /// </summary>
        public Stack Context => _context;

        /// <summary>returns the default values for ALL reportitems
        /// </summary>
        public DefaultValues2 Defaults => DefaultValues2.Singleton;

        /// <summary>
        /// Delegates to the supplied factory when there is one. Otherwise it casts to the interface
        /// to reach the explicit implementation below; without the cast the call would resolve to
        /// this same method and recurse.
        /// </summary>
        public IComponent CreateComponent(System.Type componentType)
        {
            return _factory != null ? _factory.CreateComponent(componentType) : ((IReportComponentFactory)this).CreateComponent(componentType);
        }

        /// <summary>
        /// Needs a public parameterless constructor. Because of "as", a type that is not an
        /// IComponent yields null instead of throwing.
        /// </summary>
        IComponent IReportComponentFactory.CreateComponent(System.Type componentType) => System.Activator.CreateInstance(componentType) as IComponent;
    }

    /// <summary>
    /// Shorthand so serializers can obtain the extension namespace through the manager they hold.
    /// </summary>
    internal static class ExtensionNamespaces
    {
        public static string RdlExtensionNs(this RdlManager manager)
        {
            // Unlike NamespaceUri, this does not depend on the manager's version or namespace;
            // every manager returns the same extension URI.
            return manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension);
        }
    }
}
