/*
 * Holds the per-document state that the RDL serializers share: a namespace identifier and URI, the
 * RDL version and an optional base version, import options, a component factory, a context stack
 * and a surrogate registry that is built lazily. Each surrogate is constructed with this context
 * and uses it to read version flags, resolve namespaces and prefixes, and create components. The
 * Fork methods derive a sibling context for another RDL version, keeping the factory and carrying
 * the earliest recorded version as the base. The surrogate set is chosen the first time Surrogates
 * is read: the import set when ImportOptions were given, the default set otherwise. XML reader
 * settings with schema validation are built once per context and cached.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Import;
using GrapeCity.QuaveRen.Rdl.Persistence;
using System.Xml;
using System.Xml.Schema;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Implements IReportComponentFactory itself, so it can be passed wherever a factory is
    /// expected; its explicit implementation is the fallback used when no factory was injected.
    /// </summary>
    internal sealed class SerializationContext : IReportComponentFactory
    {
        /// <summary>
        /// Created in the main constructor but empty until Surrogates is first read; the
        /// registration methods reach it only through that property.
        /// </summary>
        private readonly SurrogateRegistry _surrogates;

        /// <summary>
        /// Non-generic stack exposed by reference through Context; this class never pushes or pops,
        /// so keeping pushes and pops balanced is up to its users.
        /// </summary>
        private readonly Stack _context;

        /// <summary>
        /// Non-null whenever construction goes through the parameterless or single-argument
        /// constructors, because they substitute ReportComponentFactory.Instance; only a direct
        /// call to the five-argument constructor can store null.
        /// </summary>
        private readonly IReportComponentFactory _componentFactory;

        private readonly NamespaceUriIdentifier _namespaceId;

        /// <summary>
        /// Cache for NamespaceUri; the constructors never assign it and keep only the identifier
        /// derived from their namespaceUri argument.
        /// </summary>
        private string _namespaceUri;

        /// <summary>
        /// RDL version compared against 2005, 2008 and 2010 throughout; the main constructor falls
        /// back to 2003 when neither the argument nor the namespace yields a version.
        /// </summary>
        private readonly int _rdlVersion;

        /// <summary>
        /// Version recorded before a Fork changed RdlVersion; while it is null, IsBaseRdl2008 uses
        /// _rdlVersion instead.
        /// </summary>
        private readonly int? _baseRdlVersion;

        /// <summary>
        /// Set to true before registration starts; see Surrogates for why the order matters.
        /// </summary>
        private bool _surrogatesInitialized;

        /// <summary>
        /// Derived from the namespace identifier in the main constructor, but the test constructor
        /// sets it directly, so there it can disagree with _namespaceId.
        /// </summary>
        private readonly bool _isArNamespace;

        private readonly ImportOptions _importOptions;

        /// <summary>
        /// Built on the first GetDefaultSettings call and reused, so every caller of this context
        /// shares one XmlReaderSettings object and its schema set.
        /// </summary>
        private XmlReaderSettings _defaultSettings;

        internal ImportOptions Import => _importOptions;

        public SerializationContext()
          : this((IReportComponentFactory)null)
        {
        }

        /// <summary>
        /// Chains through the single-argument constructor (default factory, empty namespace, no
        /// base version), then overwrites the version, the AR flag and the namespace identifier;
        /// readonly fields may be reassigned inside a constructor body.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Should be used for tests only!")]
        internal SerializationContext(int rdlVersion, bool isArNamespace)
          : this((IReportComponentFactory)null)
        {
            _rdlVersion = rdlVersion;
            _isArNamespace = isArNamespace;
            _namespaceId = NamespaceUriIdentifier.Ar2023_08;
        }

        /// <summary>
        /// True for every version above 2005, so a 2010 context also reports true.
        /// </summary>
        public bool IsRdl2008 => _rdlVersion > 2005;

        /// <summary>
        /// Prefers the version from before any fork. For example, Fork2008 on a 2005 context gives
        /// base 2005 and version 2008, so IsRdl2008 is true but IsBaseRdl2008 is false.
        /// </summary>
        public bool IsBaseRdl2008 => (_baseRdlVersion ?? _rdlVersion) > 2005;

        public bool IsArNamespace => _isArNamespace;

        public NamespaceUriIdentifier NamespaceId => _namespaceId;

        /// <summary>
        /// A null factory becomes the shared ReportComponentFactory.Instance, and the empty
        /// namespace string goes through the same identifier and version lookups as any other URI.
        /// </summary>
        public SerializationContext(IReportComponentFactory componentFactory)
          : this(componentFactory ?? ReportComponentFactory.Instance, string.Empty)
        {
        }

        public SerializationContext(
          IReportComponentFactory componentFactory,
          string namespaceUri,
          int? baseRdlVersion = null,
          int? rdlVersion = null,
          ImportOptions import = null)
        {
            _componentFactory = componentFactory;
            _surrogates = new SurrogateRegistry(this);
            _context = new Stack();
            // Only the identifier is kept. NamespaceUri later rebuilds the URI from it, so it
            // returns the registry's URI for this identifier rather than the exact string passed
            // in.
            _namespaceId = RdlSchemaRegistry.GetNamespaceUriIdentifier(namespaceUri);
            _isArNamespace = NamespaceId == NamespaceUriIdentifier.Ar2022 || NamespaceId == NamespaceUriIdentifier.Ar2023_04 || NamespaceId == NamespaceUriIdentifier.Ar2023_08;
            _baseRdlVersion = baseRdlVersion;
            // Precedence is the explicit rdlVersion, then the version the registry reads from the
            // namespace, then 2003 when both are null.
            _rdlVersion = rdlVersion ?? RdlSchemaRegistry.GetRdlVersionFromNamespace(namespaceUri) ?? 2003;
            _importOptions = import;
        }

        /// <summary>
        /// Forks receive only the factory, namespace and versions. ImportOptions are not passed, so
        /// a forked context has a null Import and registers the default surrogate set.
        /// </summary>
        public SerializationContext Fork2005()
        {
            if (_isArNamespace)
            {
                // An AR context stays in its own namespace and gets base 2005 with working version
                // 2008; a context already holding exactly that pair is returned as is.
                if (_baseRdlVersion.GetValueOrDefault() != 2005 || _rdlVersion != 2008)
                {
                    return new SerializationContext(_componentFactory, NamespaceUri, 2005, 2008);
                }

                return this;
            }

            // The base keeps the earliest recorded version across chained forks. A 2010 context
            // forks to base 2010 and version 2005, and later forks keep base 2010.
            return _rdlVersion > 2005 ? new SerializationContext(_componentFactory, RdlSchemaRegistry.GetRdlNamespaceUri(NamespaceUriIdentifier.Rdl2005), _baseRdlVersion ?? _rdlVersion, 2005) : this;
        }

        /// <summary>
        /// Returns AR contexts unchanged. Otherwise a version of 2005 or lower, such as 2003,
        /// yields a new context in the RDL 2008 namespace with version 2008 and base 2003; versions
        /// above 2005 return this.
        /// </summary>
        public SerializationContext Fork2008()
        {
            if (_isArNamespace)
            {
                return this;
            }

            return _rdlVersion <= 2005 ? new SerializationContext(_componentFactory, RdlSchemaRegistry.GetRdlNamespaceUri(NamespaceUriIdentifier.Rdl2008), _baseRdlVersion ?? _rdlVersion, 2008) : this;
        }

        /// <summary>
        /// Uses the same scheme as Fork2008 with the threshold raised to 2008. For example, 2003
        /// -&gt; Fork2008 -&gt; Fork2010 ends at version 2010 with base still 2003.
        /// </summary>
        public SerializationContext Fork2010()
        {
            if (_isArNamespace)
            {
                return this;
            }

            return _rdlVersion <= 2008 ? new SerializationContext(_componentFactory, RdlSchemaRegistry.GetRdlNamespaceUri(NamespaceUriIdentifier.Rdl2010), _baseRdlVersion ?? _rdlVersion, 2010) : this;
        }

        /// <summary>
        /// Registers the default set, used when no ImportOptions were given; each surrogate is
        /// constructed with this context.
        /// </summary>
        private void RegisterDefaultSurrogates()
        {
            Surrogates.SetSurrogate(new ReportSurrogate(this));
            Surrogates.SetSurrogate(new ReportItemsSerializer(this));
            Surrogates.SetSurrogate(new DataSetReferenceSerializer(this));
            Surrogates.SetSurrogate(new StyleSerializer(this));
            Surrogates.SetSurrogate(new ActionSerializer(this));
            Surrogates.SetSurrogate(new QueryParameterSurrogate(this));
            Surrogates.SetSurrogate(new LineSerializer(this));
            Surrogates.SetSurrogate(new RectangleSerializer(this));
            Surrogates.SetSurrogate(new TextBoxSerializer(this));
            Surrogates.SetSurrogate(new ImageSurrogate(this));
            Surrogates.SetSurrogate(new VisibilityReader(this));
            Surrogates.SetSurrogate(new CustomSerializer(this));
            Surrogates.SetSurrogate(new ListSerializer(this));
            Surrogates.SetSurrogate(new FiltersSerializer(this));
            Surrogates.SetSurrogate(new DatasetParametersSerializer(this));
            Surrogates.SetSurrogate(new FilterValuesSerializer(this));
            Surrogates.SetSurrogate(new GroupingSurrogate(this, "Grouping"));
            Surrogates.SetSurrogate(new TableGroupingSerializer(this));
            // A second GroupingSurrogate instance is registered explicitly for the element name
            // "Group" in this context's NamespaceUri, in addition to the plain registration above.
            Surrogates.SetSurrogate(new GroupingSurrogate(this, "Grouping"), "Group", NamespaceUri);
            Surrogates.SetSurrogate(new LineSurrogate(this));
            Surrogates.SetSurrogate(new RectangleSurrogate(this));
            Surrogates.SetSurrogate(new TableSerializer(this));
            Surrogates.SetSurrogate(new SubreportSerializer(this));
            Surrogates.SetSurrogate(new MatrixSerializer(this));
            Surrogates.SetSurrogate(new CustomReportItemSerializer(this));
            Surrogates.SetSurrogate(new ChartSerializer(this));
            Surrogates.SetSurrogate(new MapSerializer(this));
            Surrogates.SetSurrogate(new DataGroupingCollectionSerializer(this));
            Surrogates.SetSurrogate(new CustomPropertiesSerializer(this));
            Surrogates.SetSurrogate(new PageHeaderFooterSerializer(this));
            Surrogates.SetSurrogate(new DataValuesSerializer(this));
            Surrogates.SetSurrogate(new FixedPageSerializer(this));
            Surrogates.SetSurrogate(new PagesSerializer(this));
            Surrogates.SetSurrogate(new PageSerializer(this));
            Surrogates.SetSurrogate(new OverflowPlaceHolderSerializer(this));
            Surrogates.SetSurrogate(new TextRunSurrogate(this));
            Surrogates.SetSurrogate(new TablixImporter(this));
            Surrogates.SetSurrogate(new NavigationItemSerializer(this));
            Surrogates.SetSurrogate(new LabelDataSerializer(this));
            Surrogates.SetSurrogate(new SizeSurrogate(this));
            Surrogates.SetSurrogate(new CoverFlowSerializer(this));
            Surrogates.SetSurrogate(new PlayAxisSerializer(this));
            Surrogates.SetSurrogate(new TabStripSerializer(this));
            Surrogates.SetSurrogate(new BandLayoutOptionsSerializer(this));
            Surrogates.SetSurrogate(new PageBreakSerializer(this));
            Surrogates.SetSurrogate(new ActionInfoSerializer(this));
            Surrogates.SetSurrogate(new LocalizationResourcesSerializer(this));
            Surrogates.SetSurrogate(new TableOfContentsReader(this));
            Surrogates.SetSurrogate(new SharedDataSetSurrogate(this));
            Surrogates.SetSurrogate(new DataSetSerializer(this));
            Surrogates.SetSurrogate(new DataSetsSerializer(this));
            Surrogates.SetSurrogate(new DataSourceSerializer(this));
            Surrogates.SetSurrogate(new DataSourcesSerializer(this));
            Surrogates.SetSurrogate(new EmbeddedImageSerializer(this));
            Surrogates.SetSurrogate(new EmbeddedStyleSheetSerializer(this));
            Surrogates.SetSurrogate(new ReportParameterSerializer(this));
            Surrogates.SetSurrogate(new ReportParametersSerializer(this));
            Surrogates.SetSurrogate(ReportSectionMapping.Create(this));
            Surrogates.SetSurrogate(ReportSectionMapping.Collection(this));
            Surrogates.SetSurrogate(new ReportSectionPageSerializer(this));
            Surrogates.SetSurrogate(new BodySerializer(this));
            // The slicer mappings here and every entry from the SurrogateFactories calls to the
            // end of this method appear only in the default set, not in RegisterImportSurrogates.
            Surrogates.SetSurrogate(ReportSlicerMapping.Create(this));
            Surrogates.SetSurrogate(ReportSlicerMapping.Collection(this));
            Surrogates.SetSurrogate(new DefaultValueSerializer(this));
            Surrogates.SetSurrogate(new ScriptSurrogate(this));
            Surrogates.SetSurrogate(new DvChartSerializer(this));
            Surrogates.SetSurrogate(new GridSerializer(this));
            Surrogates.SetSurrogate(SurrogateFactories.Create(this));
            Surrogates.SetSurrogate(SurrogateFactories.MappedPropertySurrogate(this));
            Surrogates.SetSurrogate(SurrogateFactories.MappedPropertiesSurrogate(this));
            Surrogates.SetSurrogate(LibrarySurrogates.Create(this));
            Surrogates.SetSurrogate(LibrarySurrogates.Collection(this));
            Surrogates.SetSurrogate(ReportPartSurrogates.Create(this));
            Surrogates.SetSurrogate(ReportPartSurrogates.Collection(this));
            Surrogates.SetSurrogate(ReportPartSurrogates.ReportPartPropertiesSurrogate(this));
            Surrogates.SetSurrogate(ReportPartSurrogates.ReportPartPropertySurrogate(this));
        }

        /// <summary>
        /// Mirrors most of the default set, but uses ChartImporter and TextBoxConverter in place of
        /// ChartSerializer and TextBoxSerializer and leaves out the slicer, mapped-property,
        /// library and report part surrogates.
        /// </summary>
        private void RegisterImportSurrogates()
        {
            Surrogates.SetSurrogate(new ReportSurrogate(this));
            Surrogates.SetSurrogate(new ReportItemsSerializer(this));
            Surrogates.SetSurrogate(new DataSetReferenceSerializer(this));
            Surrogates.SetSurrogate(new StyleSerializer(this));
            Surrogates.SetSurrogate(new ActionSerializer(this));
            Surrogates.SetSurrogate(new QueryParameterSurrogate(this));
            Surrogates.SetSurrogate(new LineSerializer(this));
            Surrogates.SetSurrogate(new RectangleSerializer(this));
            Surrogates.SetSurrogate(new ImageSurrogate(this));
            Surrogates.SetSurrogate(new VisibilityReader(this));
            Surrogates.SetSurrogate(new CustomSerializer(this));
            Surrogates.SetSurrogate(new ListSerializer(this));
            Surrogates.SetSurrogate(new FiltersSerializer(this));
            Surrogates.SetSurrogate(new DatasetParametersSerializer(this));
            Surrogates.SetSurrogate(new FilterValuesSerializer(this));
            Surrogates.SetSurrogate(new GroupingSurrogate(this, "Grouping"));
            Surrogates.SetSurrogate(new TableGroupingSerializer(this));
            Surrogates.SetSurrogate(new GroupingSurrogate(this, "Grouping"), "Group", NamespaceUri);
            Surrogates.SetSurrogate(new LineSurrogate(this));
            Surrogates.SetSurrogate(new RectangleSurrogate(this));
            Surrogates.SetSurrogate(new TableSerializer(this));
            Surrogates.SetSurrogate(new SubreportSerializer(this));
            Surrogates.SetSurrogate(new MatrixSerializer(this));
            Surrogates.SetSurrogate(new CustomReportItemSerializer(this));
            // Import is non-null whenever Surrogates calls this method, so these receive
            // Import.ChartOptions and Import.TextBoxOptions as they stand, which may themselves be
            // null.
            Surrogates.SetSurrogate(new ChartImporter(this, Import?.ChartOptions));
            Surrogates.SetSurrogate(new TextBoxConverter(this, Import?.TextBoxOptions));
            Surrogates.SetSurrogate(new MapSerializer(this));
            Surrogates.SetSurrogate(new DataGroupingCollectionSerializer(this));
            Surrogates.SetSurrogate(new CustomPropertiesSerializer(this));
            Surrogates.SetSurrogate(new PageHeaderFooterSerializer(this));
            Surrogates.SetSurrogate(new DataValuesSerializer(this));
            Surrogates.SetSurrogate(new FixedPageSerializer(this));
            Surrogates.SetSurrogate(new PagesSerializer(this));
            Surrogates.SetSurrogate(new PageSerializer(this));
            Surrogates.SetSurrogate(new OverflowPlaceHolderSerializer(this));
            Surrogates.SetSurrogate(new TextRunSurrogate(this));
            Surrogates.SetSurrogate(new TablixImporter(this));
            Surrogates.SetSurrogate(new NavigationItemSerializer(this));
            Surrogates.SetSurrogate(new LabelDataSerializer(this));
            Surrogates.SetSurrogate(new SizeSurrogate(this));
            Surrogates.SetSurrogate(new CoverFlowSerializer(this));
            Surrogates.SetSurrogate(new PlayAxisSerializer(this));
            Surrogates.SetSurrogate(new TabStripSerializer(this));
            Surrogates.SetSurrogate(new BandLayoutOptionsSerializer(this));
            Surrogates.SetSurrogate(new PageBreakSerializer(this));
            Surrogates.SetSurrogate(new ActionInfoSerializer(this));
            Surrogates.SetSurrogate(new LocalizationResourcesSerializer(this));
            Surrogates.SetSurrogate(new TableOfContentsReader(this));
            Surrogates.SetSurrogate(new SharedDataSetSurrogate(this));
            Surrogates.SetSurrogate(new DataSetSerializer(this));
            Surrogates.SetSurrogate(new DataSetsSerializer(this));
            Surrogates.SetSurrogate(new DataSourceSerializer(this));
            Surrogates.SetSurrogate(new DataSourcesSerializer(this));
            Surrogates.SetSurrogate(new EmbeddedImageSerializer(this));
            Surrogates.SetSurrogate(new EmbeddedStyleSheetSerializer(this));
            Surrogates.SetSurrogate(new ReportParameterSerializer(this));
            Surrogates.SetSurrogate(new ReportParametersSerializer(this));
            Surrogates.SetSurrogate(ReportSectionMapping.Create(this));
            Surrogates.SetSurrogate(ReportSectionMapping.Collection(this));
            Surrogates.SetSurrogate(new ReportSectionPageSerializer(this));
            Surrogates.SetSurrogate(new BodySerializer(this));
            Surrogates.SetSurrogate(new DefaultValueSerializer(this));
            Surrogates.SetSurrogate(new ScriptSurrogate(this));
            Surrogates.SetSurrogate(new DvChartSerializer(this));
            Surrogates.SetSurrogate(new GridSerializer(this));
        }

        public SurrogateRegistry Surrogates
        {
            get
            {
                // The flag is set before registering because both registration methods reach the
                // registry through this same property. Setting it afterwards would re-enter this
                // branch on the first SetSurrogate and recurse without end.
                if (!_surrogatesInitialized)
                {
                    _surrogatesInitialized = true;
                    // The choice is made once per context; nothing here rebuilds the registry
                    // later.
                    if (Import != null)
                    {
                        RegisterImportSurrogates();
                    }
                    else
                    {
                        RegisterDefaultSurrogates();
                    }
                }

                return _surrogates;
            }
        }

        public string NamespaceUri
        {
            get
            {
                // Resolved lazily from _namespaceId and cached; a null or empty cache triggers
                // another registry lookup.
                if (string.IsNullOrEmpty(_namespaceUri))
                {
                    _namespaceUri = RdlSchemaRegistry.GetRdlNamespaceUri(_namespaceId);
                }

                return _namespaceUri;
            }
        }

        public int RdlVersion => _rdlVersion;

        /// <summary>
        /// Depends only on the registry, not on this context's own namespace or version.
        /// </summary>
        public string GetNamespaceUri(NamespaceUriIdentifier namespaceUriIdentifier) => RdlSchemaRegistry.GetRdlNamespaceUri(namespaceUriIdentifier);

        /// <summary>
        /// Contexts outside the AR namespaces return the RDL extension identifier instead of their
        /// own.
        /// </summary>
        public NamespaceUriIdentifier GetArNamespace() => IsArNamespace ? _namespaceId : NamespaceUriIdentifier.RdlExtension;

        /// <summary>
        /// Adds every schema RdlSchemaRegistry returns and turns on schema validation. Because a
        /// ValidationEventHandler is attached, XmlReader passes validation errors and warnings to
        /// OnValidation instead of throwing XmlSchemaValidationException.
        /// </summary>
        public XmlReaderSettings GetDefaultSettings()
        {
            if (_defaultSettings == null)
            {
                XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
                foreach (XmlSchema schema in RdlSchemaRegistry.GetSchemas())
                {
                    xmlReaderSettings.Schemas.Add(schema);
                }

                xmlReaderSettings.ValidationType = ValidationType.Schema;
                xmlReaderSettings.ValidationEventHandler += OnValidation;
                _defaultSettings = xmlReaderSettings;
            }

            return _defaultSettings;
        }

        private void OnValidation(object sender, ValidationEventArgs e)
        {
            if (e.Message != null)
            {
                e.Message.IndexOf("http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
            }
        }

        public XmlSchema[] GetSchemas() => RdlSchemaRegistry.GetSchemas();

        public bool IsRdlNamespace(string namespaceURI) => RdlSchemaRegistry.IsRdlNamespace(namespaceURI);

        /// <summary>
        /// Compares case-insensitively against the RDL extension URI only.
        /// </summary>
        public bool IsDDRdlExtensionNamespace(string namespaceURI) => string.Equals(GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), namespaceURI, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Accepts the same AR namespaces that the constructor treats as AR.
        /// </summary>
        public bool IsArRdlNamespace(string namespaceURI) => string.Equals(GetNamespaceUri(NamespaceUriIdentifier.Ar2022), namespaceURI, StringComparison.OrdinalIgnoreCase) || string.Equals(GetNamespaceUri(NamespaceUriIdentifier.Ar2023_04), namespaceURI, StringComparison.OrdinalIgnoreCase) || string.Equals(GetNamespaceUri(NamespaceUriIdentifier.Ar2023_08), namespaceURI, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Conditional("DEBUG") removes calls to this method, including evaluation of their
        /// arguments, from callers compiled without DEBUG; the two methods below behave the same
        /// way.
        /// </summary>
        [Conditional("DEBUG")]
        public void RegisterError(string message, params object[] args)
        {
        }

        [Conditional("DEBUG")]
        public void RegisterWarning(string message, params object[] args)
        {
        }

        [Conditional("DEBUG")]
        public void RegisterVerbose(string message, params object[] args)
        {
        }

        public Stack Context => _context;

        /// <summary>
        /// Returns the shared ReportDefaults.Singleton, so every context sees the same defaults
        /// object.
        /// </summary>
        public ReportDefaults Defaults => ReportDefaults.Singleton;

        /// <summary>
        /// Uses the injected factory when one is present; otherwise it falls back to the explicit
        /// implementation below.
        /// </summary>
        public IComponent CreateComponent(Type componentType) => _componentFactory != null ? _componentFactory.CreateComponent(componentType) : ((IReportComponentFactory)this).CreateComponent(componentType);

        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor and throws
        /// MissingMethodException without one. The as cast yields null, rather than throwing, when
        /// the created object is not an IComponent, unlike ReportComponentFactory, which casts
        /// directly.
        /// </summary>
        IComponent IReportComponentFactory.CreateComponent(Type componentType) => Activator.CreateInstance(componentType) as IComponent;

        /// <summary>
        /// Returns null for this context's own namespace, so those elements are written without a
        /// prefix. For any other namespace it returns the prefix already in scope on the writer, or
        /// "dd" when none is declared. The == comparison is ordinal and case-sensitive, unlike the
        /// Is...Namespace checks.
        /// </summary>
        public string GetPrefix(XmlWriter writer, string elementNamespace)
        {
            if (elementNamespace == NamespaceUri)
            {
                return null;
            }

            return writer.LookupPrefix(elementNamespace) ?? "dd";
        }
    }
}
