/*
 * Manager carries the RDL version and namespace state used while reading or writing a report
 * definition, and hands itself to every surrogate it creates so they can query that state. The
 * first read of Surrogates registers the whole surrogate set once: the import set when
 * ImportOptions was supplied at construction, the default set otherwise. The Fork methods retarget
 * another RDL version by building a new Manager with its own surrogates and context stack, and
 * they pass no ImportOptions, so a fork always gets the default set. Components are created
 * through the injected factory, or through Activator when none is present.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using GrapeCity.QuaveRen.Rdl.Import;
using GrapeCity.QuaveRen.Rdl.Surrogates;

namespace GrapeCity.QuaveRen.Rdl.Persistence
{
	/// <summary>
	/// Manages the serialization/deserialization
	/// </summary>
	internal sealed class Manager : IReportComponentFactory
	{
		/// <summary>
		/// Built empty in the constructor and only filled by the Surrogates property, so code
		/// reading this field directly sees no registrations until that property has been read
		/// once.
		/// </summary>
		private readonly Surrogates.SurrogateFactory _surrogates;
		/// <summary>
		/// Exposed through Context; the same Stack instance lives as long as this manager.
		/// </summary>
		private readonly Stack _contextStack;
		/// <summary>
		/// Null only when the five-argument constructor receives null directly; the single-argument
		/// constructor swaps null for ReportComponentFactory.Instance.
		/// </summary>
		private readonly IReportComponentFactory _componentFactory;
		/// <summary>
		/// The target file namespace
		/// we might have a .net 2.0 RDL file being read by a .net 3.0 report engine, for instance
		/// </summary>
		private readonly NamespaceUriIdentifier _workingNamespaceUriIdentifier;
		/// <summary>
		/// Cache for NamespaceUri, filled on first read from _workingNamespaceUriIdentifier.
		/// </summary>
		private string _activeNamespaceUri;
		/// <summary>
		/// Compared as a year: 2003, 2005, 2008 and 2010 all appear in this class, and 2003 is the
		/// fallback.
		/// </summary>
		private readonly int _rdlVersion;
		/// <summary>
		/// Set by the Fork methods to the version the source manager started from; null on a
		/// manager that was not forked.
		/// </summary>
		private readonly int? _baseRdlVersion;
		/// <summary>
		/// Guards the one-time surrogate registration in Surrogates.
		/// </summary>
		private bool _initDefaults;
		private readonly bool _isArRdl;

		/// <summary>
		/// Fixed at construction; non-null selects InitImportSurrogates instead of
		/// InitDefaultSurrogates.
		/// </summary>
		internal ImportOptions ImportOptions { get; }

		/// <summary>
		/// Chains to the factory constructor, so the default factory and an empty namespace URI are
		/// used.
		/// </summary>
		public Manager() : this(null)
		{
		}

		/// <summary>
		/// Runs the full constructor chain with an empty namespace, then overwrites the readonly
		/// fields. The working namespace becomes Ar2023_08 whatever isArRdl is, so with isArRdl
		/// false NamespaceId is an AR identifier while IsArNamespace is false.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Should be used for tests only!")]
		internal Manager(int rdlVersion, bool isArRdl) : this(null)
		{
			_rdlVersion = rdlVersion;
			_isArRdl = isArRdl;
			_workingNamespaceUriIdentifier = NamespaceUriIdentifier.Ar2023_08;
		}

		/// <summary>
		/// Identifies if the name space is 2008+ based.
		/// </summary>
		public bool IsRdl2008 => _rdlVersion > 2005;
		/// <summary>
		/// Identifies if the base name space is 2008+ based.
		/// </summary>
		public bool IsBaseRdl2008 => (_baseRdlVersion ?? _rdlVersion) > 2005;
		/// <summary>
		/// It is an AR namespace.
		/// </summary>
		public bool IsArNamespace => _isArRdl;

		public NamespaceUriIdentifier NamespaceId => _workingNamespaceUriIdentifier;

		public Manager(IReportComponentFactory componentFactory) : this(componentFactory ?? ReportComponentFactory.Instance, string.Empty)
		{
		}

		/// <summary>
		/// The version comes first from rdlVersion, then from the namespace URI, then 2003. For
		/// example, rdlVersion null with a URI that RdlTools cannot map gives 2003. The AR flag is
		/// computed from the identifier, not from the version.
		/// </summary>
		public Manager(IReportComponentFactory componentFactory, string namespaceUri, int? baseRdlVersion = null, int? rdlVersion = null, ImportOptions import = null)
		{
			_componentFactory = componentFactory;
			_surrogates = new SurrogateFactory(this);
			_contextStack = new Stack();
			_workingNamespaceUriIdentifier = RdlTools.GetNamespaceUriIdentifier(namespaceUri);
			// Only these three identifiers count as AR, here and in IsArRdlNamespace.
			_isArRdl = _workingNamespaceUriIdentifier == NamespaceUriIdentifier.Ar2022 ||
				_workingNamespaceUriIdentifier == NamespaceUriIdentifier.Ar2023_04 ||
				_workingNamespaceUriIdentifier == NamespaceUriIdentifier.Ar2023_08;
			_baseRdlVersion = baseRdlVersion;
			_rdlVersion = rdlVersion ?? RdlTools.GetRdlVersionFromNamespace(namespaceUri) ?? 2003;
			ImportOptions = import;
		}

		/// <summary>
		/// AR managers keep their own namespace and are pinned to base 2005 and version 2008,
		/// returning this when they already match. Non-AR managers above 2005 move to the RDL 2005
		/// namespace, keeping the earliest base. For example, a plain 2008 manager yields base 2008
		/// and version 2005.
		/// </summary>
		public Manager Fork2005()
		{
			if (_isArRdl)
			{
				// True only for a manager that is already an AR fork of this exact shape; any
				// other AR manager, including one with a base of 2005 but another version, gets a
				// new one.
				if (!(_baseRdlVersion == 2005 && _rdlVersion == 2008))
				{
					return new Manager(_componentFactory, NamespaceUri, 2005, 2008);
				}
				return this;
			}
			if (_rdlVersion > 2005)
			{
				// _baseRdlVersion ?? _rdlVersion keeps the original version across chained forks;
				// for example, 2010 to 2008 to 2005 keeps base 2010.
				return new Manager(_componentFactory, RdlTools.GetRdlNamespaceUri(NamespaceUriIdentifier.Rdl2005), _baseRdlVersion ?? _rdlVersion, 2005);
			}
			return this;
		}

		/// <summary>
		/// AR managers never change here; a non-AR 2003 or 2005 manager becomes 2008 and remembers
		/// its starting version as base.
		/// </summary>
		public Manager Fork2008()
		{
			if (_isArRdl)
			{
				return this;
			}
			if (_rdlVersion <= 2005)
			{
				return new Manager(_componentFactory, RdlTools.GetRdlNamespaceUri(NamespaceUriIdentifier.Rdl2008), _baseRdlVersion ?? _rdlVersion, 2008);
			}
			return this;
		}

		/// <summary>
		/// Same pattern as Fork2008: AR managers are returned unchanged, and a non-AR manager at
		/// 2008 or below moves to the RDL 2010 namespace.
		/// </summary>
		public Manager Fork2010()
		{
			if (_isArRdl)
			{
				return this;
			}
			if (_rdlVersion <= 2008)
			{
				return new Manager(_componentFactory, RdlTools.GetRdlNamespaceUri(NamespaceUriIdentifier.Rdl2010), _baseRdlVersion ?? _rdlVersion, 2010);
			}
			return this;
		}

		/// <summary>
		/// Called only from the Surrogates getter. Each SetSurrogate call here reads Surrogates
		/// again, which is safe only because _initDefaults is already true by then.
		/// </summary>
		private void InitDefaultSurrogates()
		{
			Surrogates.SetSurrogate(new ReportSurrogate(this));
			Surrogates.SetSurrogate(new ReportItemsSurrogate(this));
			Surrogates.SetSurrogate(new DataSetReferenceSurrogate(this));
			Surrogates.SetSurrogate(new StyleSurrogate(this));
			Surrogates.SetSurrogate(new ActionSurrogate(this));
			Surrogates.SetSurrogate(new ImageSurrogate(this));
			Surrogates.SetSurrogate(new LineSurrogate(this));
			Surrogates.SetSurrogate(new RectangleSurrogate(this));
			Surrogates.SetSurrogate(new TextBoxSurrogate(this));
			Surrogates.SetSurrogate(new CheckBoxSurrogate(this));
			Surrogates.SetSurrogate(new VisibilitySurrogate(this));
			Surrogates.SetSurrogate(new CustomSurrogate(this));
			Surrogates.SetSurrogate(new ListSurrogate(this));
			Surrogates.SetSurrogate(new FiltersSurrogate(this));
			Surrogates.SetSurrogate(new ParametersSurrogate(this));
			Surrogates.SetSurrogate(new FilterValuesSurrogate(this));
			Surrogates.SetSurrogate(new GroupingSurrogate(this, "Grouping"));
			Surrogates.SetSurrogate(new TableGroupingSurrogate(this));
			// Registers a second GroupingSurrogate under the element name "Group" in this
			// manager's NamespaceUri, in addition to the registration just above.
			Surrogates.SetSurrogate(new GroupingSurrogate(this, "Grouping"), "Group", NamespaceUri); //annoyance with RDL 2005:(
			Surrogates.SetSurrogate(new SortingSurrogate(this));
			Surrogates.SetSurrogate(new SortExpressionsSurrogate(this));
			Surrogates.SetSurrogate(new TableSurrogate(this));
			Surrogates.SetSurrogate(new SubreportSurrogate(this));
			Surrogates.SetSurrogate(new MatrixSurrogate(this));
			Surrogates.SetSurrogate(new CustomReportItemSurrogate(this));
			Surrogates.SetSurrogate(new ChartSurrogate(this));
			Surrogates.SetSurrogate(new MapSurrogate(this));
			Surrogates.SetSurrogate(new DataGroupingsSurrogate(this));
			Surrogates.SetSurrogate(new CustomPropertiesSurrogate(this));
			Surrogates.SetSurrogate(new PageHeaderFooterSurrogate(this));
			Surrogates.SetSurrogate(new DataValuesSurrogate(this));
			Surrogates.SetSurrogate(new FixedPageSurrogate(this));
			Surrogates.SetSurrogate(new PagesSurrogate(this));
			Surrogates.SetSurrogate(new PageSurrogate(this));
			Surrogates.SetSurrogate(new OverflowPlaceHolderSurrogate(this));
			Surrogates.SetSurrogate(new ShapeSurrogate(this));
			Surrogates.SetSurrogate(new TablixSurrogate(this));
			Surrogates.SetSurrogate(new NavigationItemSurrogate(this));
			Surrogates.SetSurrogate(new LabelDataSurrogate(this));
			Surrogates.SetSurrogate(new SliderSurrogate(this));
			Surrogates.SetSurrogate(new CoverFlowSurrogate(this));
			Surrogates.SetSurrogate(new PlayAxisSurrogate(this));
			Surrogates.SetSurrogate(new TabStripSurrogate(this));
			Surrogates.SetSurrogate(new BandLayoutOptionsSurrogate(this));
			Surrogates.SetSurrogate(new PageBreakSurrogate(this));
			Surrogates.SetSurrogate(new ActionInfoSurrogate(this));
			Surrogates.SetSurrogate(new LocalizationResourcesSurrogate(this));
			Surrogates.SetSurrogate(new ToCSurrogate(this));
			Surrogates.SetSurrogate(new StyleSheetSurrogate(this));
			Surrogates.SetSurrogate(new DataSetSurrogate(this));
			Surrogates.SetSurrogate(new DataSetsSurrogate(this));
			Surrogates.SetSurrogate(new DataSourceSurrogate(this));
			Surrogates.SetSurrogate(new DataSourcesSurrogate(this));
			Surrogates.SetSurrogate(new EmbeddedImageSurrogate(this));
			Surrogates.SetSurrogate(new EmbeddedStylesheetSurrogate(this));
			Surrogates.SetSurrogate(new ReportParameterSurrogate(this));
			Surrogates.SetSurrogate(new ReportParametersSurrogate(this));
			// For ReportSection, ReportSlicer and the shared report part types, the surrogates
			// come from static factory methods instead of constructors, and both results of each
			// pair are registered.
			Surrogates.SetSurrogate(GrapeCity.QuaveRen.Rdl.Surrogates.ReportSectionSurrogate.Create(this));
			Surrogates.SetSurrogate(GrapeCity.QuaveRen.Rdl.Surrogates.ReportSectionSurrogate.Collection(this));
			Surrogates.SetSurrogate(new ReportSectionPageSurrogate(this));
			Surrogates.SetSurrogate(new BodySurrogate(this));
			Surrogates.SetSurrogate(ReportSlicerSurrogate.Create(this));
			Surrogates.SetSurrogate(ReportSlicerSurrogate.Collection(this));
			Surrogates.SetSurrogate(new DefaultValueSurrogate(this));
			Surrogates.SetSurrogate(new SeriesLineStyleSurrogate(this));
			Surrogates.SetSurrogate(new DVChartSurrogate(this));
			Surrogates.SetSurrogate(new GridSurrogate(this));
			Surrogates.SetSurrogate(GrapeCity.QuaveRen.Rdl.Surrogates.SharedReportParts.PartItemSurrogate.Create(this));
			Surrogates.SetSurrogate(GrapeCity.QuaveRen.Rdl.Surrogates.SharedReportParts.PartItemSurrogate.MappedPropertySurrogate(this));
			Surrogates.SetSurrogate(GrapeCity.QuaveRen.Rdl.Surrogates.SharedReportParts.PartItemSurrogate.MappedPropertiesSurrogate(this));
			Surrogates.SetSurrogate(GrapeCity.QuaveRen.Rdl.Surrogates.SharedReportParts.PartsLibraryReferenceSurrogate.Create(this));
			Surrogates.SetSurrogate(GrapeCity.QuaveRen.Rdl.Surrogates.SharedReportParts.PartsLibraryReferenceSurrogate.Collection(this));
			Surrogates.SetSurrogate(GrapeCity.QuaveRen.Rdl.Surrogates.SharedReportParts.ReportPartSurrogate.Create(this));
			Surrogates.SetSurrogate(GrapeCity.QuaveRen.Rdl.Surrogates.SharedReportParts.ReportPartSurrogate.Collection(this));
			Surrogates.SetSurrogate(GrapeCity.QuaveRen.Rdl.Surrogates.SharedReportParts.ReportPartSurrogate.ReportPartPropertiesSurrogate(this));
			Surrogates.SetSurrogate(GrapeCity.QuaveRen.Rdl.Surrogates.SharedReportParts.ReportPartSurrogate.ReportPartPropertySurrogate(this));
		}

		/// <summary>
		/// Differs from the default set by using ImportReportItemsSurrogate, RdlChartSurrogate and
		/// RdlTextBoxSurrogate, which receive the chart and text box options. It registers no
		/// ReportSlicer and no shared report part surrogates.
		/// </summary>
		private void InitImportSurrogates()
		{
			Surrogates.SetSurrogate(new ReportSurrogate(this));
			Surrogates.SetSurrogate(new GrapeCity.QuaveRen.Import.Surrogates.ImportReportItemsSurrogate(this));
			Surrogates.SetSurrogate(new DataSetReferenceSurrogate(this));
			Surrogates.SetSurrogate(new StyleSurrogate(this));
			Surrogates.SetSurrogate(new ActionSurrogate(this));
			Surrogates.SetSurrogate(new ImageSurrogate(this));
			Surrogates.SetSurrogate(new LineSurrogate(this));
			Surrogates.SetSurrogate(new RectangleSurrogate(this));
			Surrogates.SetSurrogate(new CheckBoxSurrogate(this));
			Surrogates.SetSurrogate(new VisibilitySurrogate(this));
			Surrogates.SetSurrogate(new CustomSurrogate(this));
			Surrogates.SetSurrogate(new ListSurrogate(this));
			Surrogates.SetSurrogate(new FiltersSurrogate(this));
			Surrogates.SetSurrogate(new ParametersSurrogate(this));
			Surrogates.SetSurrogate(new FilterValuesSurrogate(this));
			Surrogates.SetSurrogate(new GroupingSurrogate(this, "Grouping"));
			Surrogates.SetSurrogate(new TableGroupingSurrogate(this));
			Surrogates.SetSurrogate(new GroupingSurrogate(this, "Grouping"), "Group", NamespaceUri); //annoyance with RDL 2005:(
			Surrogates.SetSurrogate(new SortingSurrogate(this));
			Surrogates.SetSurrogate(new SortExpressionsSurrogate(this));
			Surrogates.SetSurrogate(new TableSurrogate(this));
			Surrogates.SetSurrogate(new SubreportSurrogate(this));
			Surrogates.SetSurrogate(new MatrixSurrogate(this));
			Surrogates.SetSurrogate(new CustomReportItemSurrogate(this));
			// ImportOptions is non-null whenever this method runs, so the sub-options come
			// straight from the caller's import settings.
			Surrogates.SetSurrogate(new GrapeCity.QuaveRen.Import.Surrogates.RdlChartSurrogate(this, ImportOptions?.ChartOptions));
			Surrogates.SetSurrogate(new GrapeCity.QuaveRen.Import.Surrogates.RdlTextBoxSurrogate(this, ImportOptions?.TextBoxOptions));
			Surrogates.SetSurrogate(new MapSurrogate(this));
			Surrogates.SetSurrogate(new DataGroupingsSurrogate(this));
			Surrogates.SetSurrogate(new CustomPropertiesSurrogate(this));
			Surrogates.SetSurrogate(new PageHeaderFooterSurrogate(this));
			Surrogates.SetSurrogate(new DataValuesSurrogate(this));
			Surrogates.SetSurrogate(new FixedPageSurrogate(this));
			Surrogates.SetSurrogate(new PagesSurrogate(this));
			Surrogates.SetSurrogate(new PageSurrogate(this));
			Surrogates.SetSurrogate(new OverflowPlaceHolderSurrogate(this));
			Surrogates.SetSurrogate(new ShapeSurrogate(this));
			Surrogates.SetSurrogate(new TablixSurrogate(this));
			Surrogates.SetSurrogate(new NavigationItemSurrogate(this));
			Surrogates.SetSurrogate(new LabelDataSurrogate(this));
			Surrogates.SetSurrogate(new SliderSurrogate(this));
			Surrogates.SetSurrogate(new CoverFlowSurrogate(this));
			Surrogates.SetSurrogate(new PlayAxisSurrogate(this));
			Surrogates.SetSurrogate(new TabStripSurrogate(this));
			Surrogates.SetSurrogate(new BandLayoutOptionsSurrogate(this));
			Surrogates.SetSurrogate(new PageBreakSurrogate(this));
			Surrogates.SetSurrogate(new ActionInfoSurrogate(this));
			Surrogates.SetSurrogate(new LocalizationResourcesSurrogate(this));
			Surrogates.SetSurrogate(new ToCSurrogate(this));
			Surrogates.SetSurrogate(new StyleSheetSurrogate(this));
			Surrogates.SetSurrogate(new DataSetSurrogate(this));
			Surrogates.SetSurrogate(new DataSetsSurrogate(this));
			Surrogates.SetSurrogate(new DataSourceSurrogate(this));
			Surrogates.SetSurrogate(new DataSourcesSurrogate(this));
			Surrogates.SetSurrogate(new EmbeddedImageSurrogate(this));
			Surrogates.SetSurrogate(new EmbeddedStylesheetSurrogate(this));
			Surrogates.SetSurrogate(new ReportParameterSurrogate(this));
			Surrogates.SetSurrogate(new ReportParametersSurrogate(this));
			Surrogates.SetSurrogate(GrapeCity.QuaveRen.Rdl.Surrogates.ReportSectionSurrogate.Create(this));
			Surrogates.SetSurrogate(GrapeCity.QuaveRen.Rdl.Surrogates.ReportSectionSurrogate.Collection(this));
			Surrogates.SetSurrogate(new ReportSectionPageSurrogate(this));
			Surrogates.SetSurrogate(new BodySurrogate(this));
			Surrogates.SetSurrogate(new DefaultValueSurrogate(this));
			Surrogates.SetSurrogate(new SeriesLineStyleSurrogate(this));
			Surrogates.SetSurrogate(new DVChartSurrogate(this));
			Surrogates.SetSurrogate(new GridSurrogate(this));
		}

		public SurrogateFactory Surrogates
		{
			get
			{
				if (!_initDefaults)
				{
					// The flag is set before registering because every SetSurrogate call inside
					// the Init methods reads this property again; setting it afterwards would
					// re-enter registration without end.
					_initDefaults = true;

					// ImportOptions cannot change after construction, so the choice made on this
					// first read holds for the manager's whole life.
					if (ImportOptions != null)
					{
						InitImportSurrogates();
					}
					else
					{
						InitDefaultSurrogates();
					}
				}
				return _surrogates;
			}
		}

		/// <summary>
		/// The Rdl Namespace to emit
		/// </summary>
		public string NamespaceUri
		{
			get
			{
				// Checked with IsNullOrEmpty, so if RdlTools returns an empty string the lookup
				// simply runs again on the next read.
				if (string.IsNullOrEmpty(_activeNamespaceUri))
				{
					_activeNamespaceUri = RdlTools.GetRdlNamespaceUri(_workingNamespaceUriIdentifier);
				}
				return _activeNamespaceUri;
			}
		}

		public int RdlVersion => _rdlVersion;

		public string GetNamespaceUri(NamespaceUriIdentifier namespaceUriIdentifier)
		{
			return RdlTools.GetRdlNamespaceUri(namespaceUriIdentifier);
		}

		/// <summary>
		/// Non-AR managers report the RdlExtension identifier; AR managers report their own working
		/// identifier.
		/// </summary>
		public NamespaceUriIdentifier GetArNamespace()
		{
			if (!IsArNamespace)
			{
				return NamespaceUriIdentifier.RdlExtension;
			}
			return _workingNamespaceUriIdentifier;
		}

		/// <summary>
		/// Builds a new XmlReaderSettings on each call and adds every schema from RdlTools. Nothing
		/// else, such as the validation type, is set here.
		/// </summary>
		public XmlReaderSettings GetDefaultSettings()
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			foreach (XmlSchema schema in RdlTools.GetSchemas())
			{
				settings.Schemas.Add(schema);
			}
			return settings;
		}

		public XmlSchema[] GetSchemas()
		{
			return RdlTools.GetSchemas();
		}

		public bool IsRdlNamespace(string namespaceURI)
		{
			return RdlTools.IsRdlNamespace(namespaceURI);
		}

		public bool IsDDRdlExtensionNamespace(string namespaceURI)
		{
			// Compared case-insensitively against the RdlExtension namespace.
			return string.Equals(GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), namespaceURI, StringComparison.OrdinalIgnoreCase);
		}

		public bool IsArRdlNamespace(string namespaceURI)
		{
			// Matches the same three AR identifiers the constructor uses for _isArRdl, ignoring
			// case.
			return string.Equals(GetNamespaceUri(NamespaceUriIdentifier.Ar2022), namespaceURI, StringComparison.OrdinalIgnoreCase) ||
				string.Equals(GetNamespaceUri(NamespaceUriIdentifier.Ar2023_04), namespaceURI, StringComparison.OrdinalIgnoreCase) ||
				string.Equals(GetNamespaceUri(NamespaceUriIdentifier.Ar2023_08), namespaceURI, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Under Conditional("DEBUG"), calls and their argument evaluation are dropped from
		/// non-DEBUG builds; in DEBUG the empty bodies record nothing.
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

		public Stack Context => _contextStack;

		/// <summary>
		/// Default Values
		/// </summary>
		public RdlDefaults Defaults => RdlDefaults.Singleton;

		/// <summary>
		/// Used only when _componentFactory is null. Activator needs a public parameterless
		/// constructor, and the as-cast returns null for types that are not IComponent.
		/// </summary>
		IComponent IReportComponentFactory.CreateComponent(Type componentType)
		{
			return Activator.CreateInstance(componentType) as IComponent;
		}

		/// <summary>
		/// With the public constructors the factory is normally set, so the Activator path is
		/// reached only when the five-argument constructor was given null.
		/// </summary>
		public IComponent CreateComponent(Type componentType)
		{
			if (_componentFactory != null)
			{
				return _componentFactory.CreateComponent(componentType);
			}

			return ((IReportComponentFactory)this).CreateComponent(componentType);
		}

		public string GetPrefix(XmlWriter writer, string elementNamespace)
		{
			// Returns null for this manager's own namespace, so no prefix is produced for it.
			if (elementNamespace == NamespaceUri)
			{
				return null;
			}

			// Otherwise uses whatever prefix the writer already has in scope for that namespace,
			// and falls back to "dd" when there is none.
			string prefix = writer.LookupPrefix(elementNamespace);
			return prefix != null ? prefix : "dd";
		}
	}
}
