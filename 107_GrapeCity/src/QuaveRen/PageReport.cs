using System;
using System.Linq;
using System.Text;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using GrapeCity.QuaveRen.Core;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Transformers;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using MasterContentService = GrapeCity.QuaveRen.PageReportModel.MasterContentService;
using GrapeCity.QuaveRen.Rdl.Themes;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.ReportsCore;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Represents a report component that that can be used in <see cref="ReportViewer"/> and exported to any supported file format with the <see cref="PageDocument"/> component. 
	/// </summary>
	/// <remarks>
	/// Report extension is .rdlx.
	/// </remarks>
	[LicenseProvider(typeof(Internal.LicenseChecker))]
	[Designer("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportDefinitionDesigner, GrapeCity.QuaveRen.Design.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IRootDesigner))]
	[ToolboxItem(false)]
	public sealed partial class PageReport : Component, IReportComponentFactory
	{
		private Report _report;
		private ResourceLocator _resourceLocator;
        private string _reportFolder = string.Empty;
        private string _reportName = string.Empty;
        private PageDocument _document;
        private IConfigurationProvider _configurationProvider;

        private ThemeService _themeService;
		/// <summary>
		/// Created once from the Report and ResourceLocator current at first access. A later Load,
		/// merge or ResourceLocator change does not rebuild it.
		/// </summary>
		internal ThemeService ThemeService => _themeService ?? (_themeService = new ThemeService(Report, ResourceLocator));

	    /// <summary>
	    /// Initializes a new instance of the <see cref="PageReport"/> class.
	    /// </summary>
	    /// <param name="reportName"></param>
		internal PageReport(string reportName) : this()
		{
			_reportName = reportName;
		}

        /// <summary>
        /// Runs once per application domain before any instance exists, copying the section-report
        /// barcode setting into the shared barcode utilities.
        /// </summary>
        static PageReport()
        {
            BarcodeUtils.ForceEan13BarcodeChecksumCaption = SectionReportModel.Barcode.ForceEan13BarcodeChecksumCaption;
        }

        internal string InternalName { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageReport"/> class.
        /// </summary>
        public PageReport()
		{
			_report = (Report)((IReportComponentFactory)this).CreateComponent(typeof(Report));
            _resourceLocator = new DefaultResourceLocator();
            ValidateLicense();
        }

        internal FileInfo ReportFile { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageReport"/> class using the specified report file.
        /// </summary>
        /// <param name="reportDefinitionFile">The path to the report (.rdlx).</param>
        public PageReport(FileInfo reportDefinitionFile)
        {
            var basePath = reportDefinitionFile.DirectoryName ?? string.Empty;
            // The trailing separator makes the folder a directory URI, so relative resources
            // resolve inside it. With base "C:\r\", "logo.png" gives C:\r\logo.png; without the
            // separator it would give C:\logo.png.
            _resourceLocator = new DefaultResourceLocator(new Uri(basePath + Path.DirectorySeparatorChar));
            // Report is still null here, so the persistence filter receives no existing
            // definition.
            Load(reportDefinitionFile);
            ValidateLicense();
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="PageReport"/> class using the specified <see cref="TextReader"/> stream reader.
		/// </summary>
		/// <param name="reportDefinitionReader"></param>
		public PageReport(TextReader reportDefinitionReader)
		{
            _resourceLocator = new DefaultResourceLocator();
            // Report is still null here; Load assigns it through the deserialization callback.
            Load(reportDefinitionReader);
            ValidateLicense();
        }

        internal PageReport(Report report)
        {
            _report = report;
            _resourceLocator = new DefaultResourceLocator();
            ValidateLicense();
        }

        /// <summary>
        /// Sets license for report.
        /// </summary>
        /// <param name="license">The license to use for the component.</param>
        [Obsolete("This method has been deprecated.", true), EditorBrowsable(EditorBrowsableState.Never)]
        public void SetLicense(License license) { }

        private volatile License _license;
        private LicenseException _licenseError;

        internal LicenseException LicenseError => _licenseError;

        /// <summary>
        /// Only LicenseException is caught and kept in LicenseError, so construction still
        /// succeeds. Any other exception propagates out of the constructor.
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

        /// <summary>
        /// Gets the <see cref="LicenseLevel"/> value of the license available to the application.
        /// </summary>
        [Browsable(false)]
        public LicenseLevel LicenseLevel
        {
            get
            {
                // Trial is checked before edition, so a professional trial reports
                // ProfessionalTrial, not Professional.
                if (!Internal.LicenseChecker.IsLicensed(_license))
                    return LicenseLevel.Unknown;
                var isProfessional = Internal.LicenseChecker.IsProLicensed(_license);
                if (Internal.LicenseChecker.IsTrial(_license))
                    return isProfessional ? LicenseLevel.ProfessionalTrial : LicenseLevel.StandardTrial;
                if (!isProfessional)
                    return LicenseLevel.Standard;
                return LicenseLevel.Professional;
            }
        }

        private static License GetLicense(object obj)
        {
            return LicenseManager.Validate(typeof(PageReport), obj);
        }

        #region Overrides
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                var l = _license;
                if (l != null)
                {
                    _license.Dispose();
                    _license = null;
                }

                if (_document != null)
                    _document.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Initializes the report.
        /// </summary>
        public void Initialize()
        {
            // Without a site, for example outside a designer, nothing is registered.
            if (Site == null)
                return;

            var serviceContainer = Site.GetService(typeof(IServiceContainer)) as IServiceContainer;

            if (serviceContainer != null)
            {
                // Each service is added only when absent, so services registered earlier by the
                // host or by a previous call are kept. Repeated calls add nothing.
                var rl = serviceContainer.GetService(typeof(ResourceLocator));
                if (rl == null)
                    serviceContainer.AddService(typeof(ResourceLocator), ResourceLocator);

                if (serviceContainer.GetService(typeof(ITheme)) == null)
                    serviceContainer.AddService(typeof(ITheme), ThemeService);

                if (serviceContainer.GetService(typeof(PageReport)) == null)
                    serviceContainer.AddService(typeof(PageReport), this);

                if (serviceContainer.GetService(typeof(IExpressionEvaluatorService)) == null)
                {
                    serviceContainer.AddService(typeof(IExpressionEvaluatorService),
                        ReportEval.MakeEvaluator(Internal.ExpressionContextFactory.MakeContext(this)));
                }

                if (serviceContainer.GetService(typeof(IEvaluationContext)) == null)
                    serviceContainer.AddService(typeof(IEvaluationContext), Internal.ExpressionContextFactory.MakeContext(this));

                if (serviceContainer.GetService(typeof(IComponentSerializationProvider)) == null)
                    serviceContainer.AddService(typeof(IComponentSerializationProvider),
                        new DesignerSerializationProvider(() => Report));

                if (serviceContainer.GetService(typeof(IMasterContentService)) == null)
                    serviceContainer.AddService(typeof(IMasterContentService), new MasterContentService(Report, Report));
                
                if (serviceContainer.GetService(typeof(ITextLayoutService)) == null)
                {
                    // Stays null when the report has no Language or an empty one.
                    string locale = null;

                    if (Report.Language != null && !Report.Language.IsEmptyString)
                        locale = (string)Report.Language;

                    serviceContainer.AddService(typeof(ITextLayoutService), new TextLayoutService(locale));
                }
            }
        }

        /// <summary>
        /// Runs the specified report, renders all report pages in memory.
        /// </summary>
        public void Run()
        {
            Document.GetRenderableReport(true, true);
        }

        /// <summary>
        /// Gets a new document (<see cref="PageDocument"/>) for the specified report.
        /// </summary>
        public PageDocument Document
        {
            // Created once and reused; Run renders into this same instance.
            get { return _document ?? (_document = new PageDocument(this)); }
            internal set { _document = value; }
        }

		/// <summary>
		/// Gets or sets the <see cref="IFontResolver"/> for the report.
		/// </summary>
		public IFontResolver FontResolver { get; set; }

        /// <summary>
        /// Merges the Master content (if any) and disposes all deleted controls.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public void MergeWithMaster()
		{
			if (_report == null)
				return;
			
			var site = Site;
			// Without a designer host, a new master service is created for this merge only and is
			// not registered anywhere.
			var host = site?.GetService(typeof(IDesignerHost)) as IDesignerHost;
			var masterService = host?.GetService(typeof(IMasterContentService)) as IMasterContentService;
			if (masterService == null)
			{
				masterService = new MasterContentService(_report, _report);
				host?.AddService(typeof(IMasterContentService), masterService);
			}

			// The merged result replaces the current definition.
			_report = _report.MergeWithMaster(ResourceLocator, masterService);
		}

		#region Load
		/// <summary>
		/// Loads a report from the specified file and updates <see cref="Report"/> property.
		/// </summary>
		/// <param name="reportDefinitionFile">The path to the report (.rdlx).</param>
		public void Load(FileInfo reportDefinitionFile)
		{
            // A null file is ignored and the current report is kept.
            if (reportDefinitionFile == null)
                return;

            SetReportFolder(reportDefinitionFile.DirectoryName);
            // This changes the locator instance itself. DeepCopy hands the same instance to the
            // clone, so a BaseUri change here affects every report sharing it.
            ResourceLocator.BaseUri = new Uri(_reportFolder + Path.DirectorySeparatorChar);
			var persistenceFilter = new PersistenceFilter(this, Report, ResourceLocator);
			try
			{
				_report = persistenceFilter.DeserializeRoot(reportDefinitionFile);
			}
			catch (PersistenceException ex)
			{
				// Only these two error codes are mapped to ReportException. Any other persistence
				// error is rethrown with its original stack.
				if (ex.ErrorCode == PersistenceException.ErrorCodes.BadFormat)
					throw new ReportException(AssemblyResources.CommonResources.UnrecognizedFileFormat, ex);
				if (ex.ErrorCode == PersistenceException.ErrorCodes.NoNamespaceURI)
					throw new ReportException(AssemblyResources.CommonResources.MissingNamespaceURI, ex);
				throw;
			}

            // Name priority is the definition's Name first, then the file name without extension
            // ("Sales.rdlx" gives "Sales"), then the full file name.
            if (!string.IsNullOrEmpty(_report.Name))
                _reportName = _report.Name;
			else if (!string.IsNullOrEmpty(reportDefinitionFile.Extension))
                _reportName = reportDefinitionFile.Name.Substring(0, reportDefinitionFile.Name.Length - reportDefinitionFile.Extension.Length);
            else
                _reportName = reportDefinitionFile.Name;

            // Set only after a successful load; on an exception the previous value remains.
            ReportFile = reportDefinitionFile;        
		}

		/// <summary>
		/// Loads a report from the specified <see cref="TextReader"/> stream reader and updates <see cref="Report"/> property.
		/// </summary>
		/// <param name="reportDefinitionReader"></param>
		public void Load(TextReader reportDefinitionReader)
		{
			var site = Site;
			var host = site?.GetService(typeof(IDesignerHost)) as IDesignerHost;
			var masterService = host?.GetService(typeof(IMasterContentService)) as IMasterContentService;
			var persistenceFilter = new PersistenceFilter(this, Report, ResourceLocator, masterService);

			try
			{
				persistenceFilter.DeserializeRoot(reportDefinitionReader, report =>
				{
					// A name already held by this component, from the internal constructor or a
					// previous load, overrides the name in the definition.
					_report = report;
					if (!string.IsNullOrEmpty(_reportName)) 
						_report.Name = _reportName;
				});
			}
			catch (PersistenceException ex)
			{
				if (ex.ErrorCode == PersistenceException.ErrorCodes.BadFormat)
					throw new ReportException(AssemblyResources.CommonResources.UnrecognizedFileFormat, ex);
				if (ex.ErrorCode == PersistenceException.ErrorCodes.NoNamespaceURI)
					throw new ReportException(AssemblyResources.CommonResources.MissingNamespaceURI, ex);
				throw;
			}
			catch (MasterReportNotFoundException)
			{
				// The caught exception is not attached as the inner exception.
				throw new ReportException(AssemblyResources.CommonResources.UnableToLoadMasterReportException);
			}
			
			// The master service the filter created is registered on the host only when the host
			// had none. Without a host it is dropped.
			if (masterService == null && persistenceFilter.MasterContentService != null)
				host?.AddService(typeof(IMasterContentService), persistenceFilter.MasterContentService);
		}
		#endregion
		#region  ReportSave
		/// <summary>
		/// Saves a report to the specified file.
		/// </summary>
		/// <param name="file"></param>
		public void Save(FileInfo file)
		{
			// Unlike the XmlWriter overload, no master service is passed. ReportFile is updated
			// only after the write succeeds.
			new PersistenceFilter(this, Report, ResourceLocator).SerializeRoot(_report, file);
			ReportFile = file;
		}

		/// <summary>
		/// Saves a report to the specified <see cref="XmlWriter"/>.
		/// </summary>
		/// <param name="xmlWriter"></param>
		public void Save(XmlWriter xmlWriter)
		{
			if (xmlWriter == null)
				throw new ArgumentNullException(nameof(xmlWriter));

			// The service is looked up on the site directly, not through IDesignerHost as Load
			// does.
			var masterService = Site?.GetService(typeof(IMasterContentService)) as IMasterContentService;
			new PersistenceFilter(this, Report, ResourceLocator, masterService).SerializeRoot(_report, xmlWriter);
        }
        #endregion

        /// <summary>
        /// Gets the report definition as an RDL string.
        /// </summary>
        public string ToRdlString()
        {
            return ReportExtensions.ToRdlString(_report, ResourceLocator, this, false);
        }

        #region IReportComponentFactory Members

        IComponent IReportComponentFactory.CreateComponent(Type componentType)
        {
            return (IComponent)Activator.CreateInstance(componentType);
        }
		#endregion
		/// <summary>
		/// Gets a path to the rdlx file with this report definition.
		/// </summary>
		internal string ReportFolder => _reportFolder;

		/// <summary>
		/// Sets path to the rdlx file with this report definition.
		/// </summary>
		/// <param name="reportFolder"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetReportFolder(string reportFolder)
		{
			_reportFolder = reportFolder;
		}

		/// <summary>
		/// Gets the name of the report in the <see cref="ReportViewer"/> tab. Obsolete.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string ReportName
		{
			get
			{
				// Falls back to the definition's name and caches it. Once non-empty, a later
				// rename of the report is not reflected.
				if (string.IsNullOrEmpty(_reportName) && _report != null)
					_reportName = _report.Name;

                return _reportName;
            }
		}

		/// <summary>
		/// Gets or sets reporting configuration provider. 
		/// Provides access to platform specific configuration. 
		/// Useful for MONO which doesn't support System.Configuration.
		/// </summary>
		public IConfigurationProvider ConfigurationProvider
		{
			get { return _configurationProvider; }
			set { _configurationProvider = value; }
		}

        /// <summary>
        /// Gets a <see cref="Report"/> object of the report.
        /// </summary>
        public Report Report => _report;

        /// <summary>
        /// Gets or sets a <see cref="ResourceLocator"/> object of the report.
        /// </summary>
        public ResourceLocator ResourceLocator
        {
            get { return _resourceLocator; }
            set
            {
                _resourceLocator = value;
                // Keeps an already created document's processor on the same locator. The cached
                // ThemeService keeps the old one.
                if (_document != null)
                    _document.ReportProcessor.ResourceLocator = _resourceLocator;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This property is deprecated and will be removed.")]
	    public bool HasDelayedContent
	    {
	        get
	        {
	            // The result is cached after the first call, so later edits to the report are not
	            // reflected. Report and Report.Body must be non-null on the first call.
	            if (_hasDelayedContent != null)
	                return _hasDelayedContent.Value;

	            var pageHeaderHasDelayedContent = false;
                if (Report.PageHeader != null)
	                pageHeaderHasDelayedContent = ContainsDelayedContent(Report.PageHeader.Components);

                var bodyHasDelayedContent = ContainsDelayedContent(Report.Body.Components);

                var pageFooterHasDelayedContent = false;
	            if (Report.PageFooter != null)
	                pageFooterHasDelayedContent = ContainsDelayedContent(Report.PageFooter.Components);

	            _hasDelayedContent = pageHeaderHasDelayedContent || bodyHasDelayedContent || pageFooterHasDelayedContent;

	            return _hasDelayedContent.Value;
		    }
	    }

        private bool? _hasDelayedContent;

        /// <summary>
        /// Returns true at the first match, checking each component and then the components nested
        /// in containers, depth first. A null collection counts as no delayed content.
        /// </summary>
        private static bool ContainsDelayedContent(ReportComponentCollection components)
	    {
	        if (components == null)
	            return false;

	        foreach (var comp in components)
	        {
	            if (ContainsDelayedContent(comp))
	                return true;

	            if (comp is IReportComponentContainer container &&
	                ContainsDelayedContent(container.Components))
	                return true;
	        }

	        return false;
	    }

        /// <summary>
        /// Copies by saving to XML and loading the result into a new report. ConfigurationProvider,
        /// ResourceLocator and FontResolver are shared by reference, not copied.
        /// </summary>
        internal static PageReport DeepCopy(PageReport source)
        {
            using (var ms = new MemoryStream())
            {
                var settings = new XmlWriterSettings();
                settings.Encoding = Encoding.UTF8;
                // Keeps the memory stream open after the writer is disposed so it can be rewound
                // and read back.
                settings.CloseOutput = false;
                using (var writer = XmlWriter.Create(ms, settings))
                {
                    source.Save(writer);
                }

                ms.Position = 0;

                // The clone validates the licence on its own.
                var clone = new PageReport();
                clone.ConfigurationProvider = source.ConfigurationProvider;
                // Assigned before Load so the clone resolves master reports and resources against
                // the source's base.
                clone.ResourceLocator = source.ResourceLocator;
                clone.FontResolver = source.FontResolver;
                // Disposing the reader also closes the memory stream. The outer using then
                // disposes it a second time, which MemoryStream tolerates.
                using (TextReader tr = new StreamReader(ms))
                {
                    clone.Load(tr);
                }

                return clone;
            }
        }

        /// <summary>
        /// Create <see cref="PageReport"/> from master report using <see cref="Uri"/>. Resource locator is empty.
        /// </summary>
        /// <param name="masterUri">The link on master report.</param>
        /// <returns>Returns empty report with definition matching master.</returns>
        public static PageReport CreateFromMaster(Uri masterUri)
        {
            if (masterUri == null)
                throw new ArgumentNullException(nameof(masterUri), "masterUri is null");

            var pageReport = new PageReport();

            CreateFromMasterInternal(masterUri, pageReport);

            return pageReport;
        }

        /// <summary>
        /// Create <see cref="PageReport"/> from master report using master report name and <see cref="ResourceLocator"/>.
        /// </summary>
        /// <param name="masterName">Master report name.</param>
        /// <param name="resourceLocator"><see cref="ResourceLocator"/>.</param>
        /// <returns>Returns empty report with definition matching master.</returns>
        public static PageReport CreateFromMaster(string masterName, ResourceLocator resourceLocator)
        {
            if (string.IsNullOrEmpty(masterName))
                throw new ArgumentException("masterName is null or empty");

            if (resourceLocator == null)
                throw new ArgumentNullException(nameof(resourceLocator), "resourceLocator is null");

            Uri masterUri;
            if (resourceLocator.BaseUri != null)
                masterUri = new Uri(resourceLocator.BaseUri, masterName);
            else
                masterUri = new Uri(masterName);

            var pageReport = new PageReport();
            // Set before the load so that both parsing and master lookup use the caller's locator.
            pageReport.ResourceLocator = resourceLocator;

            CreateFromMasterInternal(masterUri, pageReport);

            return pageReport;
        }

        private static void CreateFromMasterInternal(Uri masterUri, PageReport pageReport)
        {
            Stream mainDefinitionStream;
            using (mainDefinitionStream = InitDefaultDefinitionStream(masterUri))
            {
                mainDefinitionStream.Flush();
                // The buffer was just written, so the position is at the end. Without this rewind
                // the reader would see an empty definition.
                mainDefinitionStream.Seek(0, SeekOrigin.Begin);
                using (TextReader tr = new StreamReader(mainDefinitionStream))
                {
                    pageReport.Load(tr);
                }
            }

            var persistenceFilter = new PersistenceFilter(pageReport, pageReport.Report, pageReport.ResourceLocator);
            // Load only parses the stub definition. The filter's CreateFromMaster result then
            // replaces _report.
            pageReport._report = persistenceFilter.CreateFromMaster();
        }

        private static Stream InitDefaultDefinitionStream(Uri masterUri)
        {
            // The stub's only custom property is MasterReport, holding the XML-escaped URI text.
            // DefaultRdlFormat is a format string whose {0} receives this block.
            var customProperty = string.Format(
                                    "<CustomProperties>\t<CustomProperty>\t\t<Name>MasterReport</Name>\t\t<Value>{0}</Value>\t</CustomProperty></CustomProperties>"
                                , System.Security.SecurityElement.Escape(masterUri.ToString()));

            var defaultRdlFormat = new Internal.RdlTemplates();

            var ownerReport = string.Format(defaultRdlFormat.DefaultRdlFormat, customProperty);

            var encoding = new UTF8Encoding();
            byte[] reportBuffer = encoding.GetBytes(ownerReport);
            var stream = new MemoryStream();

            stream.Write(reportBuffer, 0, reportBuffer.Length);

            // Returned positioned at the end of the written data; the caller must rewind before
            // reading.
            return stream;
        }
    }
}
