/*
 * Holds the shared state for reading and writing RDL report definitions: the RDL version, the
 * namespace URI derived from the constructor argument, a registry of surrogates, a context stack
 * and a component factory. The version comes from an explicit argument, else from the namespace,
 * else defaults to 2003. The Fork methods produce a manager pinned to 2005, 2008 or 2010 that
 * remembers the version it started from. Surrogates are registered lazily on first access to the
 * Surrogates property, each constructed with this manager. Components come from the injected
 * factory when one exists and otherwise from reflection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence
{
	#region ReportComponentFactory Class
	internal sealed class Manager : IReportComponentFactory
	{
		/// <summary>
		/// Created in the constructor but filled only through the Surrogates property, so reading
		/// this field directly skips default registration.
		/// </summary>
		readonly SurrogateFactory _surrogates;
		/// <summary>
		/// Exposed through Context; this class never pushes or pops it, so callers that push must
		/// also pop.
		/// </summary>
		readonly Stack _contextStack;
		readonly IReportComponentFactory _componentFactory;
		readonly NamespaceUriIdentifier _workingNamespaceUriIdentifier;
		/// <summary>
		/// Cache for NamespaceUri, resolved from _workingNamespaceUriIdentifier on the first read.
		/// </summary>
		string _activeNamespaceUri;
		private readonly int _rdlVersion;
		/// <summary>
		/// Version of the manager a fork started from; null on a manager built without it, in which
		/// case IsBaseRdl2008 falls back to _rdlVersion.
		/// </summary>
		private readonly int? _baseRdlVersion;

		/// <summary>
		/// Chains with a null factory and an empty namespace, so components are created by
		/// reflection.
		/// </summary>
		public Manager () : this(null) { }

		/// <summary>
		/// Anything above 2005 counts, so 2008 and 2010 give true while 2003 and 2005 give false.
		/// </summary>
		public bool IsRdl2008 => _rdlVersion > 2005;
		/// <summary>
		/// Example: Fork2008 on a 2005 manager gives _rdlVersion 2008 and base 2005, so IsRdl2008
		/// is true while IsBaseRdl2008 is false.
		/// </summary>
		public bool IsBaseRdl2008 => (_baseRdlVersion ?? _rdlVersion) > 2005;

		public Manager(IReportComponentFactory componentFactory) : this(componentFactory, string.Empty)
		{
		}

		public Manager(IReportComponentFactory componentFactory, string namespaceUri, int? baseRdlVersion = null, int? rdlVersion = null)
		{
			// A null factory is allowed and only traced; CreateComponent then falls back to
			// Activator.
			if (componentFactory == null)
				DiagContext.Data.TraceVerbose("Manager.ctor: IReportComponentFactory is not specified");
			_componentFactory = componentFactory;

			_surrogates = new SurrogateFactory(this);

			_contextStack = new Stack();

			_workingNamespaceUriIdentifier = RdlTools.GetNamespaceUriIdentifier(namespaceUri);

			_baseRdlVersion = baseRdlVersion;

			// Precedence is explicit rdlVersion, then the version read from namespaceUri, then
			// 2003.
			_rdlVersion = rdlVersion ?? RdlTools.GetRdlVersionFromNamespace(namespaceUri) ?? 2003;
		}

		/// <summary>
		/// Returns a new manager only for versions above 2005, otherwise this same instance, so
		/// callers cannot assume a distinct object. The fork shares the component factory but gets
		/// its own surrogates and context stack. An existing base is kept, so 2010 forked to 2005
		/// and then to 2008 still has base 2010.
		/// </summary>
		public Manager Fork2005()
		{
			if (_rdlVersion > 2005)
				return new Manager(
					_componentFactory,
					RdlTools.GetRdlNamespaceUri(NamespaceUriIdentifier.Rdl2005),
					_baseRdlVersion ?? _rdlVersion,
					2005
				);
			return this;
		}

		public Manager Fork2008()
		{
			// Only 2003 and 2005 fork; a 2010 manager is returned as is rather than lowered to
			// 2008.
			if (_rdlVersion <= 2005)
				return new Manager(
					_componentFactory,
					RdlTools.GetRdlNamespaceUri(NamespaceUriIdentifier.Rdl2008),
					_baseRdlVersion ?? _rdlVersion,
					2008
				);
			return this;
		}

		public Manager Fork2010()
		{
			// Versions up to 2008 fork to 2010; 2010 returns this.
			if (_rdlVersion <= 2008)
				return new Manager(
					_componentFactory,
					RdlTools.GetRdlNamespaceUri(NamespaceUriIdentifier.Rdl2010),
					_baseRdlVersion ?? _rdlVersion,
					2010
				);
			return this;
		}

		/// <summary>
		/// Guards one-time registration in the Surrogates getter.
		/// </summary>
		private bool _initDefaults;

		private void InitDefaultSurrogates()
		{
			//
			// Report
			//
			this.Surrogates.SetSurrogate(new ReportSurrogate(this));
			this.Surrogates.SetSurrogate(new ReportItemsSurrogate(this));
			this.Surrogates.SetSurrogate(new DataSetReferenceSurrogate(this));
			this.Surrogates.SetSurrogate(new StyleSurrogate(this));
			this.Surrogates.SetSurrogate(new ActionSurrogate(this));

			//
			// ReportItems
			//
			this.Surrogates.SetSurrogate(new ImageSurrogate(this));
			this.Surrogates.SetSurrogate(new LineSurrogate(this));
			this.Surrogates.SetSurrogate(new RectangleSurrogate(this));
			this.Surrogates.SetSurrogate(new TextBoxSurrogate(this));
			this.Surrogates.SetSurrogate(new CheckBoxSurrogate(this));
			this.Surrogates.SetSurrogate(new VisibilitySurrogate(this));
			this.Surrogates.SetSurrogate(new CustomSurrogate(this));
			this.Surrogates.SetSurrogate(new ListSurrogate(this));
			this.Surrogates.SetSurrogate(new FiltersSurrogate(this));
			this.Surrogates.SetSurrogate(new ParametersSurrogate(this));
			this.Surrogates.SetSurrogate(new FilterValuesSurrogate(this));
			this.Surrogates.SetSurrogate(new GroupingSurrogate(this));
			// A second GroupingSurrogate is registered under the element name "Group" in this
			// manager's namespace, in addition to the default registration on the previous line;
			// reading NamespaceUri here also resolves its cache.
			this.Surrogates.SetSurrogate(new GroupingSurrogate(this), "Group", NamespaceUri);
			this.Surrogates.SetSurrogate(new SortingSurrogate(this));
			this.Surrogates.SetSurrogate(new SortExpressionsSurrogate(this));
			this.Surrogates.SetSurrogate(new TableSurrogate(this));
			this.Surrogates.SetSurrogate(new SubreportSurrogate(this));
			this.Surrogates.SetSurrogate(new MatrixSurrogate(this));
			this.Surrogates.SetSurrogate(new CustomReportItemSurrogate(this));
			this.Surrogates.SetSurrogate(new ChartSurrogate(this));
			this.Surrogates.SetSurrogate(new MapSurrogate(this));
			this.Surrogates.SetSurrogate(new DataGroupingsSurrogate(this));
			this.Surrogates.SetSurrogate(new CustomPropertiesSurrogate(this));
			this.Surrogates.SetSurrogate(new PageHeaderFooterSurrogate(this));
			this.Surrogates.SetSurrogate(new DataValuesSurrogate(this));
			this.Surrogates.SetSurrogate(new FixedPageSurrogate(this));
			this.Surrogates.SetSurrogate(new PagesSurrogate(this));
			this.Surrogates.SetSurrogate(new PageSurrogate(this));
			this.Surrogates.SetSurrogate(new OverflowPlaceHolderSurrogate(this));
			this.Surrogates.SetSurrogate(new ShapeSurrogate(this));
			this.Surrogates.SetSurrogate(new TablixSurrogate(this));
			this.Surrogates.SetSurrogate(new NavigationItemSurrogate(this));
			this.Surrogates.SetSurrogate(new LabelDataSurrogate(this));
			this.Surrogates.SetSurrogate(new SliderSurrogate(this));
			this.Surrogates.SetSurrogate(new CoverFlowSurrogate(this));
			this.Surrogates.SetSurrogate(new PlayAxisSurrogate(this));
			this.Surrogates.SetSurrogate(new TabStripSurrogate(this));
			this.Surrogates.SetSurrogate(new BandLayoutOptionsSurrogate(this));
			this.Surrogates.SetSurrogate(new PageBreakSurrogate(this));
			this.Surrogates.SetSurrogate(new ActionInfoSurrogate(this));
			this.Surrogates.SetSurrogate(new LocalizationResourcesSurrogate(this));
			this.Surrogates.SetSurrogate(new ToCSurrogate(this));
			this.Surrogates.SetSurrogate(new StyleSheetSurrogate(this));
			this.Surrogates.SetSurrogate(new DataSetSurrogate(this));
			this.Surrogates.SetSurrogate(new DataSourceSurrogate(this));
			this.Surrogates.SetSurrogate(new EmbeddedImageSurrogate(this));
			this.Surrogates.SetSurrogate(new EmbeddedStylesheetSurrogate(this));
			this.Surrogates.SetSurrogate(new ReportParameterSurrogate(this));
			this.Surrogates.SetSurrogate(new DefaultValueSurrogate(this));
			this.Surrogates.SetSurrogate(new SeriesLineStyleSurrogate(this));
		}

		public SurrogateFactory Surrogates
		{
			get
			{
				if(!_initDefaults)
				{
					// The flag must be set before InitDefaultSurrogates runs, because every line
					// there reads this.Surrogates again; setting it afterwards would recurse
					// without end.
					_initDefaults = true;
					InitDefaultSurrogates();
				}
				return _surrogates;
			}
		}

		public string NamespaceUri
		{
			get
			{
				// Null or empty triggers resolution; after the first read the cached string is
				// returned unchanged.
				if (string.IsNullOrEmpty(_activeNamespaceUri))
					_activeNamespaceUri = RdlTools.GetRdlNamespaceUri(_workingNamespaceUriIdentifier);

				return _activeNamespaceUri;
			}
		}

		public int RdlVersion
		{
			get { return _rdlVersion; }
		}

		public string GetNamespaceUri(NamespaceUriIdentifier namespaceUriIdentifier)
		{
			return RdlTools.GetRdlNamespaceUri(namespaceUriIdentifier);
		}

		public XmlReaderSettings GetDefaultSettings()
		{
			// A fresh settings object per call with every RDL schema added; ValidationType keeps
			// its default of None, so the schemas alone do not turn validation on.
			var settings = new XmlReaderSettings();

			foreach (var schema in RdlTools.GetSchemas())
				settings.Schemas.Add(schema);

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
			// Case-insensitive comparison against the extension namespace URI.
			return string.Compare(GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), namespaceURI, true) == 0;
		}

		public void RegisterError(string message, params object[] args)
		{
			// The message is a composite format string filled with the invariant culture, so
			// numbers do not vary with machine locale; a literal brace must be doubled or
			// string.Format throws FormatException.
			DiagContext.ReportObjectModel.TraceError(string.Format(CultureInfo.InvariantCulture, message, args));
		}

		public void RegisterWarning(string message, params object[] args)
		{
			DiagContext.ReportObjectModel.TraceWarning(string.Format(CultureInfo.InvariantCulture, message, args));
		}

		public void RegisterVerbose(string message, params object[] args)
		{
			DiagContext.ReportObjectModel.TraceVerbose(string.Format(CultureInfo.InvariantCulture, message, args));
		}

		public void RegisterInfo(string message, params object[] args)
		{
			DiagContext.ReportObjectModel.TraceInformation(string.Format(CultureInfo.InvariantCulture, message, args));
		}

		public Stack Context
		{
			get { return _contextStack; }
		}

		public RdlDefaults Defaults
		{
			get { return RdlDefaults.Singleton; }
		}

		/// <summary>
		/// With no injected factory the explicit implementation uses Activator, which needs a
		/// public parameterless constructor; a type that does not implement IComponent yields null
		/// from the as cast.
		/// </summary>
		public IComponent CreateComponent(Type componentType)
		{
			if (_componentFactory != null)
				return _componentFactory.CreateComponent(componentType);
			else
				return ((IReportComponentFactory)this).CreateComponent(componentType);
		}
		IComponent IReportComponentFactory.CreateComponent(Type componentType)
		{
			return Activator.CreateInstance(componentType) as IComponent;
		}
	}
	#endregion

	#region Extensions
	internal static class ManagerExtension
	{
		/// <summary>
		/// Shortcut for the extension namespace URI, independent of the manager's RDL version.
		/// </summary>
		public static string RdlExtensionNs(this Manager manager)
		{
			return manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension);
		}
	}
	#endregion
}
