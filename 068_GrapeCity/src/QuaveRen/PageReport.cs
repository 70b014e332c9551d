/*
 * Holds one report definition as a component: it loads and saves the definition through
 * PersistenceFilter (from files, text readers and XML writers) and lazily builds a PageDocument
 * that runs it. Constructors set up a resource locator, optionally load a definition, and then
 * check the license, storing any LicenseException instead of throwing it. When the component is
 * sited in a designer, Initialize registers resource, theme, expression, serialization,
 * master-content and text-layout services in the site's container, and Load, Save and
 * MergeWithMaster reuse the master-content service found there. CreateFromMaster loads a minimal
 * generated definition that names a master report, then swaps in the report the filter builds from
 * it, and DeepCopy clones a report by saving it to XML in memory and loading it back.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.Rdl.Common;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Provides support for viewing and printing the reports in Page layout. 
	/// </summary>
    [System.ComponentModel.LicenseProvider(typeof(Licenses.QuaveRenEngineLicenseProvider))]
    [ToolboxItem(false)]
    [Designer("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportDefinitionDesigner, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IRootDesigner))]
	public sealed class PageReport : Component, IReportComponentFactory
	{
        /// <summary>
        /// Runs once, before the type is first used, so the EAN-13 checksum caption setting from
        /// the section report barcode model is copied into BarcodeUtils before any page report
        /// renders a barcode.
        /// </summary>
        static PageReport()
        {
            BarcodeUtils.ForceEan13BarcodeChecksumCaption = SectionReportModel.Barcode.ForceEan13BarcodeChecksumCaption;
        }

        internal string InternalName { get; set; }

        internal FileInfo ReportFile { get; private set; }
        /// <summary>
        /// Built on first access from whatever Report and ResourceLocator exist at that moment,
        /// then cached; replacing the report later through Load or MergeWithMaster does not rebuild
        /// it.
        /// </summary>
        internal ThemeService ThemeService => _themeService ?? (_themeService = new ThemeService(this.Report, this.ResourceLocator));

        /// <summary>
        /// Both name fields start empty rather than null, so the string.IsNullOrEmpty checks in
        /// Load and ReportName treat "never set" and "set to empty" alike.
        /// </summary>
        private string _reportFolder = string.Empty;
        private string _reportName = string.Empty;
        private Report _report;
        /// <summary>
        /// Chaining to the parameterless constructor first creates a blank Report, a default
        /// locator and a license check; the stored name then overrides the name of any report later
        /// loaded through Load(TextReader) and is what ReportName returns.
        /// </summary>
        internal PageReport(string reportName)
            : this()
        {
            _reportName = reportName;
        }
        /// <summary>
        /// Initializes a new instance of the PageReport class.
        /// </summary>
        public PageReport()
        {
            // Goes through the factory interface, which uses Activator.CreateInstance, so the
            // Report type must have a public parameterless constructor.
            _report = (Report)((IReportComponentFactory)this).CreateComponent(typeof(Report));
            _resourceLocator = new DefaultResourceLocator();
            ValidateLicense();
        }
        /// <summary>
		/// Initializes a new instance of the PageReport class and specifies the report definition from a file path.
		/// </summary>
		/// <param name="reportDefinitionFile">Identifies the report file to load.</param>
		public PageReport(FileInfo reportDefinitionFile)
		{
            var folder = reportDefinitionFile.DirectoryName;
            _resourceLocator = new DefaultResourceLocator(new Uri(folder + System.IO.Path.DirectorySeparatorChar));
		    // Load sets the base URI again from the same folder, fills in the report name and
		    // records ReportFile.
		    Load(reportDefinitionFile);
            // The license is checked after loading, so a license problem never stops the
            // definition from being read.
            ValidateLicense();
		}
		/// <summary>
		/// Initializes a new instance of the PageReport class using a stream to an RDLX file.
		/// </summary>
		/// <param name="reportDefinitionReader">A Stream to read from.</param>
		public PageReport(TextReader reportDefinitionReader)
		{
            // No base URI is set here, so relative references in a definition read from a reader
            // are not tied to any folder.
            _resourceLocator = new DefaultResourceLocator();
		    Load(reportDefinitionReader);
            ValidateLicense();
		}

        internal PageReport(Report report)
        {
            // The given Report is used as is; later changes made through this PageReport act on
            // the caller's instance.
            _report = report;
            _resourceLocator = new DefaultResourceLocator();
            ValidateLicense();
        }

		/// <summary>
		/// Deprecated. Sets up the PageDocument license.
		/// </summary>
		/// <param name="license">License.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated.", true)]
		public void SetLicense(License license)
		{
		}

        /// <summary>
        /// A failed validation leaves _license null and keeps the exception in _licenseError, so
        /// callers read LicenseError rather than catching an exception from the constructor.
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

        internal LicenseException LicenseError => _licenseError;

        /// <summary>
        /// Gets the license level.
        /// </summary>
        [Browsable(false)]
		public LicenseLevel LicenseLevel
		{
            get
            {
                // Maps the license to a level in two steps, first trial or not and then pro or
                // not; for example a licensed professional trial returns ProfessionalTrial, and a
                // licensed non-trial standard license returns Standard.
                if (!Licenses.QuaveRenEngineLicenseProvider.IsLicensed(_license))
                {
                    return LicenseLevel.None;
                }
                var pro = Licenses.QuaveRenEngineLicenseProvider.IsProLicensed(_license);
                if (Licenses.QuaveRenEngineLicenseProvider.IsTrial(_license))
                {
                    return pro ? LicenseLevel.ProfessionalTrial : LicenseLevel.StandardTrial;
                }
                return pro ? LicenseLevel.Professional : LicenseLevel.Standard;
            }
        }

        private static System.ComponentModel.License GetLicense(object obj)
        {
            System.ComponentModel.License license = null;
            // The lambda ignores the assertion result, so Validate runs whether or not the
            // member-access assertion succeeded. ExecuteWithAssert catches only SecurityException
            // and InvalidOperationException, so a LicenseException from Validate reaches
            // ValidateLicense. The license leaves the lambda through the captured local.
            AssertionHelper.ExecuteWithMemberAccessAssert((bool access) => { license = System.ComponentModel.LicenseManager.Validate(typeof(PageReport), obj); });
            return license;
        }


        /// <summary>
        /// Releases all resources used by this PageReport instance. 
        /// </summary>
        /// <param name="disposing">Determines whether to release managed resources or not.</param>
        protected override void Dispose(bool disposing)
		{
			// Managed resources are released only when called from Dispose(); the license is also
			// set to null after disposal.
			if (disposing)
			{
				if (_license != null)
				{
					_license.Dispose();
					_license = null;
				}
				if (_document != null)
				{
					_document.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Registers additional services in the designer environment if used as a component in the IDE.
		/// </summary>
		public void Initialize()
		{
            // Rebuilds a default report when none exists, it has no body, or the body has no
            // parent. The body is 9360 twips wide and 2880 twips tall; at 1440 twips per inch that
            // is 6.5 by 2 inches.
            if (_report == null || _report.Body == null || _report.Body.Parent == null)
            {
                _report = (Report)((IReportComponentFactory)this).CreateComponent(typeof(Report));
                _report.Body = (Body)((IReportComponentFactory)this).CreateComponent(typeof(Body));
                _report.Width = Length.FromTwips(9360, Length.Unit.Inches);
                _report.Body.Height = Length.FromTwips(2880, Length.Unit.Inches);
            }
			// Outside a designer there is no site or service container, so only the default report
			// above is ensured.
			if (Site == null) return;
			var container = Site.GetService(typeof(IServiceContainer)) as IServiceContainer;
			if (container == null) return;
			/*
            Expression services
			 */
			if (container.GetService(typeof(ResourceLocator)) == null)
			{
				container.AddService(typeof(ResourceLocator), this.ResourceLocator);
			}
			if (container.GetService(typeof(Rdl.Themes.ITheme)) == null)
			{
				container.AddService(typeof(Rdl.Themes.ITheme), this.ThemeService);
			}
			if (container.GetService(typeof(PageReport)) == null)
			{
				container.AddService(typeof(PageReport), this);
			}
		    // These two are added without checking; the serialization provider takes a lambda so
		    // it reads the current Report when it is used, picking up any report that Load or
		    // MergeWithMaster swaps in later.
		    container.AddService(typeof(IExpressionEvaluatorService), ReportEval.MakeEvaluator(EvalContextBuilder.MakeContext(this)));
            container.AddService(typeof(IComponentSerializationProvider), new PageReportModel.DesignerSerializationProvider(() => Report));
            /*
            IDesigner services
             */
            if (container.GetService(typeof(IMasterContentService)) == null)
            {
                container.AddService(typeof(IMasterContentService), new MasterContentService(Report, Report));
            }
            if (container.GetService(typeof(ITextLayoutService)) == null)
            {
                // The report language is passed only when it is set and not empty; otherwise
                // TextLayoutService receives null.
                string lang = null;
                if (Report.Language != null && !Report.Language.IsEmptyString)
                {
                    lang = (string)Report.Language;
                }
                container.AddService(typeof(ITextLayoutService), new TextLayoutService(lang));
            }
        }

        /// <summary>
		/// Runs the report by generating the Page Document.
		/// </summary>
        public void Run()
        {
            // Goes through the Document property, so the PageDocument is created on the first Run
            // if it does not yet exist.
            this.Document.GetRenderableReport(true, true);
        }

        /// <summary>
        /// Gets the <see cref="GrapeCity.QuaveRen.Document.PageDocument"/> for the report.
        /// </summary>
        /// <returns>A PageDocument.</returns>
        /// <exception cref="ReportException">The report definition is not loaded or the definition is invalid.</exception>
        public PageDocument Document
        {
            // Created on first access with this PageReport as its owner and reused afterwards; the
            // ResourceLocator setter also triggers this creation.
            get { return _document ?? (_document = new PageDocument(this)); }
            internal set { _document = value; }
        }

        /// <summary>
        /// Assigns a font resolver which is applied to all embedded fonts used in the curring report.
        /// </summary>
        public IFontResolver FontResolver { get; set; }

        /// <summary>
        /// Merges the report with its master report.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void MergeWithMaster()
        {
            // When sited, the master-content service is taken from the designer host; otherwise a
            // new one bound to the current report is created and registered with the host if one
            // exists. The merge returns a new report that replaces _report, so Report yields the
            // merged instance afterwards.
            if (_report == null) return;
            IDesignerHost typeResService = Site?.GetService(typeof(IDesignerHost)) as IDesignerHost;
            IMasterContentService masterContentService = typeResService?.GetService(typeof(IMasterContentService)) as IMasterContentService;
            if (masterContentService == null)
            {
                masterContentService = new MasterContentService(_report, _report);
                typeResService?.AddService(typeof(IMasterContentService), masterContentService);
            }
            _report = _report.MergeWithMaster(ResourceLocator, masterContentService);

        }

        /// <summary>
		/// Loads a report definition from a file.
		/// </summary>
		/// <param name="reportDefinitionFile">A pointer to the report file.</param>
        public void Load(FileInfo reportDefinitionFile)
		{
			// A null file is ignored and the current report stays loaded.
			if(reportDefinitionFile == null)
				return;
            
		    _reportFolder = reportDefinitionFile.DirectoryName;
		    // The base URI is set before deserializing so relative references inside the
		    // definition resolve against the file's folder, using the same trailing-separator rule
		    // as the constructor.
		    ResourceLocator.BaseUri = new Uri(_reportFolder + System.IO.Path.DirectorySeparatorChar);

            // When called from the FileInfo constructor, Report is still null at this point.
            var filter = new PersistenceFilter(this, this.Report, this.ResourceLocator);
            try
            {
                // Only two persistence error codes are turned into ReportException with the
                // original kept as the inner exception; any other PersistenceException is rethrown
                // with its stack unchanged.
                _report = filter.DeserializeRoot(reportDefinitionFile);
            }
            catch (PersistenceException ex)
            {
                if (ex.ErrorCode == PersistenceException.ErrorCodes.NotValidRdlx)
                {
                    throw new ReportException(AssemblyResources.CommonResources.UnrecognizedFileFormat, ex);
                }
                else if (ex.ErrorCode == PersistenceException.ErrorCodes.MissingNamespaceURI)
                {
                    throw new ReportException(AssemblyResources.CommonResources.MissingNamespaceURI, ex);
                }
                else
                {
                    throw;
                }
            }

            // A report without its own Name takes the file name minus its extension: Sales.rdlx
            // has Extension .rdlx and gives Sales, while a file named Sales with no extension
            // keeps its whole name. The name is stored only in _reportName and is not written into
            // the report.
            if (string.IsNullOrEmpty(_report.Name ))
            {
                _reportName = !string.IsNullOrEmpty(reportDefinitionFile.Extension) ? reportDefinitionFile.Name.Substring(0, reportDefinitionFile.Name.Length - reportDefinitionFile.Extension.Length) : reportDefinitionFile.Name;
            }
            else
            {
                _reportName = _report.Name;
            }

            // Assigned only after a successful load, so a failed load leaves the previous
            // ReportFile in place.
            this.ReportFile = reportDefinitionFile;
        }
		
		/// <summary>
		/// Loads a report definition from a stream.
		/// </summary>
		/// <param name="reportDefinitionReader">Stream to load from.</param>
        public void Load(TextReader reportDefinitionReader)
		{
            // When sited, the designer host's master-content service is handed to the filter so
            // master content is shared with the designer.
            var typeResService = Site?.GetService(typeof(IDesignerHost)) as IDesignerHost;
            var masterContentService = typeResService?.GetService(typeof(IMasterContentService)) as IMasterContentService;

            var filter = new PersistenceFilter(this, this.Report, this.ResourceLocator, masterContentService);
            try
            {
                // The callback receives the deserialized report; a name already held by this
                // PageReport, for example from PageReport("Invoice"), replaces the name stored in
                // the definition.
                filter.DeserializeRoot(reportDefinitionReader, (report) =>
                {
                    _report = report;
                    if (!string.IsNullOrEmpty(_reportName))
                    {
                        _report.Name = _reportName;
                    }
                });

            }
            catch (PersistenceException ex)
            {
                if (ex.ErrorCode == PersistenceException.ErrorCodes.NotValidRdlx)
                {
                    throw new ReportException(AssemblyResources.CommonResources.UnrecognizedFileFormat, ex);
                }
                else if (ex.ErrorCode == PersistenceException.ErrorCodes.MissingNamespaceURI)
                {
                    throw new ReportException(AssemblyResources.CommonResources.MissingNamespaceURI, ex);
                }
                else
                {
                    throw;
                }

            }
            // If the filter had to create its own master-content service and a designer host
            // exists, it is registered there so later loads and MergeWithMaster reuse it.
            if (masterContentService == null && filter.MasterContentService != null && typeResService != null)
            {
                typeResService.AddService(typeof(IMasterContentService), filter.MasterContentService);
            }
		}

		/// <summary>
		/// Saves a report definition to a file.
		/// </summary>
		/// <param name="file">The file to save.</param>
		public void Save(FileInfo file)
		{
			// Only ReportFile follows the saved file; _reportFolder and the resource locator's
			// base URI keep their previous values.
			var filter = new PersistenceFilter(this, this.Report, this.ResourceLocator);
			filter.SerializeRoot(_report, file);            
            this.ReportFile = file;
        }
        /// <summary>
		/// Saves a report definition to a stream.
		/// </summary>
		/// <param name="xmlWriter">The stream to save.</param>
		public void Save(System.Xml.XmlWriter xmlWriter)
		{
			if(xmlWriter == null)
				throw new ArgumentNullException("xmlWriter");

            // The master-content service is looked up directly on the site here, not through
            // IDesignerHost as in Load and MergeWithMaster.
            var masterContentService = Site?.GetService(typeof(IMasterContentService)) as IMasterContentService;
            var filter = new PersistenceFilter(this, this.Report, this.ResourceLocator, masterContentService);
			filter.SerializeRoot(_report, xmlWriter);
		}

		/// <summary>
		/// Gets the report's RDLX string.
		/// </summary>
		/// <returns>RDL string.</returns>
		public string ToRdlString()
		{
            return _report.ToRdlString(ResourceLocator, this, false);
        }

		#region IReportComponentFactory Members

        System.ComponentModel.IComponent IReportComponentFactory.CreateComponent(Type componentType)
		{
			// Activator.CreateInstance needs a public parameterless constructor and throws
			// MissingMethodException otherwise; a type that is not an IComponent fails the cast
			// with InvalidCastException.
			return (IComponent)Activator.CreateInstance(componentType);
		}

		#endregion


        internal string ReportFolder => _reportFolder;

        /// <summary>
        /// Sets a report folder.
        /// </summary>
        /// <param name="reportFolder">A folder to set to. </param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetReportFolder(string reportFolder)
        {
            // Only the stored folder changes; the resource locator's base URI is not updated.
            _reportFolder = reportFolder;
        }

        /// <summary>
        /// Gets a name of the report.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string ReportName
        {
            get
            {
                // Falls back to the report's own Name and caches it; if both are empty, the empty
                // value is returned.
                if (string.IsNullOrEmpty(_reportName) && _report != null)
                {
                    _reportName = _report.Name;
                }
                return _reportName;
            }

        }
        /// <summary>
        /// Gets or sets the configuration provider for reports. 
        /// </summary>
        public IConfigurationProvider ConfigurationProvider
        {
            get
            {
                return _configurationProvider;
            }
            set
            {
                _configurationProvider = value;
            }
        }

        /// <summary>
        /// Gets a report.
        /// </summary>
        public Report Report => _report;

        private ResourceLocator _resourceLocator;
        private PageDocument _document;
        private IConfigurationProvider _configurationProvider;
        private ThemeService _themeService;
        /// <summary>
        /// Marked volatile so a thread reading the license sees the latest write, including the
        /// null that Dispose stores.
        /// </summary>
        private volatile License _license;
        private LicenseException _licenseError;
        /// <summary>
        /// Null means not yet computed; once set, the value stays cached even if the report is
        /// later replaced.
        /// </summary>
        private bool? _hasDelayedContent;

        /// <summary>
        /// Gets or sets a <see cref="ResourceLocator" /> that is used to locate any external resources.
        /// </summary>
        public ResourceLocator ResourceLocator
        {
            get { return _resourceLocator; }
            // The setter also pushes the locator into the document's report processor, which
            // creates the PageDocument if it does not exist yet; the constructors assign the field
            // directly to avoid that.
            set
            {
                _resourceLocator = value;
                Document.ReportProcessor.ResourceLocator = _resourceLocator;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool HasDelayedContent
        {
            get
            {
                // Scans the page header, body and page footer once; header and footer may be
                // absent, but Report and its Body must be non-null.
                if (!_hasDelayedContent.HasValue)
                {
                    var hasDelayedContentInPageHeader = false;
                    var hasDelayedContentInPageFooter = false;

                    if (Report.PageHeader != null)
                    {
                        hasDelayedContentInPageHeader = ContainsDelayedContent(Report.PageHeader.Components);
                    }

                    var hasDelayedContentInBody = ContainsDelayedContent(Report.Body.Components);

                    if (Report.PageFooter != null)
                    {
                        hasDelayedContentInPageFooter = ContainsDelayedContent(Report.PageFooter.Components);
                    }

                    _hasDelayedContent = hasDelayedContentInPageHeader || hasDelayedContentInBody || hasDelayedContentInPageFooter;
                }

                return _hasDelayedContent.Value;
            }
        }

        /// <summary>
        /// Searches depth first: each component is tested itself, then, if it is a container, its
        /// children recursively, stopping at the first match. A null collection counts as having no
        /// delayed content.
        /// </summary>
        private static bool ContainsDelayedContent(ReportComponentCollection components)
        {
            if (components == null)
            {
                return false;
            }

            foreach (var component in components)
            {
                if (ContainsDelayedContent(component))
                {
                    return true;
                }
                if (component is IReportComponentContainer container && ContainsDelayedContent(container.Components))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool ContainsDelayedContent(ReportComponent reportComponent)
        {
            // A table of contents always counts as delayed content; a text box counts when any of
            // its expressions is a delayed-content expression, and every expression is cast to
            // ExpressionInfo for that test. Any other type returns false here; containers are
            // handled by the collection overload.
            if (reportComponent is TableOfContents)
            {
                return true;
            }

            if (reportComponent is TextBox textbox)
            {
                return textbox.GetExpressions().Any(e => ((ExpressionInfo)e.Expression).IsDelayedContentExpression());
            }

            return false;
        }

        internal static PageReport DeepCopy(PageReport source)
        {
            // save to memory stream
            // load from memory stream and return a new object
            using (MemoryStream ms = new MemoryStream())
            {
                // CloseOutput is false so disposing the writer leaves the memory stream open; the
                // stream is then rewound to 0 so the reader starts at the beginning.
                var settings = new System.Xml.XmlWriterSettings();
                settings.Encoding = System.Text.Encoding.UTF8;
                settings.CloseOutput = false;
                using (var writer = System.Xml.XmlWriter.Create(ms, settings))
                {
                    source.Save(writer);
                }
                ms.Position = 0;
                // Configuration, resource locator and font resolver are set before Load, so
                // loading uses the source's locator; the name, ReportFile and report folder are
                // not carried over.
                PageReport report = new PageReport();
                report.ConfigurationProvider = source.ConfigurationProvider;
                report.ResourceLocator = source.ResourceLocator;
                report.FontResolver = source.FontResolver;
                using (var reader = new StreamReader(ms))
                {
                    report.Load(reader);
                }
                return report;
            }
        }

        public static PageReport CreateFromMaster(Uri masterUri)
        {
            // The new report keeps the default resource locator without a base URI, so the master
            // is located only through masterUri.
            if (masterUri == null)
            {
                throw new ArgumentNullException(nameof(masterUri), "masterUri is null");
            }
            PageReport report = new PageReport();
            CreateFromMasterInternal(masterUri, report);
            return report;
        }

        public static PageReport CreateFromMaster(string masterName, ResourceLocator resourceLocator)
        {
            if (string.IsNullOrEmpty(masterName))
            {
                throw new ArgumentException("masterName is null or empty");
            }
            if (resourceLocator == null)
            {
                throw new ArgumentNullException(nameof(resourceLocator), "resourceLocator is null");
            }
            Uri masterUri = resourceLocator.BaseUri == null ? new Uri(masterName) : new Uri(resourceLocator.BaseUri, masterName);
            PageReport report = new PageReport();
            // The locator is set before building from the master so the load and the filter both
            // use it.
            report.ResourceLocator = resourceLocator;
            CreateFromMasterInternal(masterUri, report);
            return report;
        }

        private static void CreateFromMasterInternal(Uri masterUri, PageReport pageReport)
        {
            // Two stages: the generated definition that names the master is loaded first, then a
            // filter over that loaded report builds the final report, which replaces _report. The
            // stream is rewound because InitDefaultDefinitionStream leaves its position at the end
            // after writing.
            using (Stream defStream = InitDefaultDefinitionStream(masterUri))
            {
                defStream.Flush();
                defStream.Seek(0, SeekOrigin.Begin);
                using (TextReader reader = new StreamReader(defStream))
                {
                    pageReport.Load(reader);
                }
            }
            var filter = new PersistenceFilter(pageReport, pageReport.Report, pageReport.ResourceLocator);
            pageReport._report = filter.CreateFromMaster();
        }

        private static Stream InitDefaultDefinitionStream(Uri masterUri)
        {
            // The master URI is XML-escaped before it is put into the XML.
            string customProperty = $"<CustomProperties>\t<CustomProperty>\t\t<Name>MasterReport</Name>\t\t<Value>{System.Security.SecurityElement.Escape(masterUri.ToString())}</Value>\t</CustomProperty></CustomProperties>";
            CultureService cultureService = new CultureService();
            // The escaped custom property block is inserted into the culture service's default
            // definition template, encoded as UTF-8 and written to a new memory stream, which is
            // returned with its position at the end of the written bytes.
            string toSerialize = string.Format(cultureService.DefaultRdlFormat, customProperty);
            var buffer = System.Text.Encoding.UTF8.GetBytes(toSerialize);
            var stream = new MemoryStream();
            stream.Write(buffer, 0, buffer.Length);
            return stream;
        }
    }

}
