using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Licenses;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.ReportsCore;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Configuration;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Facilitates creation and usage of a report definition.
	/// </summary>
	[Designer("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportDefinitionDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IRootDesigner))]
	[ToolboxItem(false)]
	[LicenseProvider(typeof(QuaveRenEngineLicenseProvider))]
	public sealed class PageReport : Component, IReportComponentFactory
	{
		private string _reportFolder = string.Empty;
		private Report _report;
		private string _reportName = string.Empty;
		private ResourceLocator _resourceLocator;
		private PageDocument _document;
		private IConfigurationProvider _configurationProvider;
		private ThemeService _themeService;
		private volatile License _license;
		private LicenseException _licenseError;
		private bool? _hasDelayedContent;

		/// <summary>
		/// Runs once per type, before any PageReport is built, so page report barcodes follow the
		/// same EAN-13 checksum caption setting as section reports.
		/// </summary>
		static PageReport()
		{
			GrapeCity.QuaveRen.Rendering.Components.Barcode.BarcodeUtils.ForceEan13BarcodeChecksumCaption = GrapeCity.QuaveRen.SectionReportModel.Barcode.ForceEan13BarcodeChecksumCaption;
		}

		/// <summary>
		/// Gets internal name of the temporary report to use in SubReport.
		/// </summary>
		internal string InternalName { get; set; }

		/// <summary>
		/// Gets report definition file, which was used to load the report.
		/// </summary>
		internal FileInfo ReportFile { get; private set; }

		/// <summary>
		/// Gets a theme service, which provides and caches the theme for the <see cref="PageReport"/>.
		/// </summary>
		internal ThemeService ThemeService
		{
			// Built lazily on first use from the current Report and ResourceLocator; a later Load
			// or locator change does not rebuild it.
			get { return _themeService ?? (_themeService = new ThemeService(Report, ResourceLocator)); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PageReport"/> class with a name to be used for the temporary report to use in a SubReport
		/// </summary>
		internal PageReport(string reportName)
			: this()
		{
			_reportName = reportName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PageReport"/> class.
		/// </summary>
		public PageReport()
		{
			// The Report is built through this factory so every report starts the same way; its
			// Body stays null until Initialize or Load supplies one.
			_report = (Report)((IReportComponentFactory)this).CreateComponent(typeof(Report));
			_resourceLocator = new DefaultResourceLocator();
			ValidateLicense();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PageReport"/> class with the contents from a definition file.
		/// </summary>
		public PageReport(FileInfo reportDefinitionFile)
		{
			string reportFolder = reportDefinitionFile.DirectoryName;
			// The trailing backslash makes the folder a base URI, so relative resources resolve
			// inside it rather than beside it.
			_resourceLocator = new DefaultResourceLocator(new Uri(reportFolder + @"\"));
			Load(reportDefinitionFile);
			// The licence is checked after loading; a load failure throws before any licence state
			// is recorded.
			ValidateLicense();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PageReport"/> class with the given report definition.
		/// </summary>
		public PageReport(TextReader reportDefinitionReader)
		{
			_resourceLocator = new DefaultResourceLocator();
			Load(reportDefinitionReader);
			ValidateLicense();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PageReport" /> class with the given report and license
		/// </summary>
		/// <param name="report">the report to wrap</param>
		internal PageReport(Report report)
		{
			_report = report;
			_resourceLocator = new DefaultResourceLocator();
			ValidateLicense();
		}

		/// <summary>
		/// Gets or sets the license of the report with license file.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("This method has been deprecated.", true)]
		public void SetLicense(License license)
		{
			/* this method is no longer needed or functional */
		}

		/// <summary>
		/// Gets the license of the report.
		/// </summary>
		private void ValidateLicense()
		{
			// A licence failure is stored, not thrown, so a report can still be built and opened;
			// callers read LicenseError or LicenseLevel to decide what is allowed.
			try
			{
				_license = GetLicense(this);
			}
			catch (LicenseException exception)
			{
				_licenseError = exception;
			}
		}

		/// <summary>
		/// Gets the error encountered while validating the license, if any.
		/// </summary>
		internal LicenseException LicenseError
		{
			get { return _licenseError; }
		}

		/// <summary>
		/// Gets a value indicating whether the report was licensed, and if so, the type of license.
		/// </summary>
		/// <value>The type of license the report was licensed with.</value>
		[Browsable(false)]
		public Extensibility.Rendering.Components.LicenseLevel LicenseLevel
		{
			get
			{
				// An unlicensed report reports None before any trial or professional checks are
				// made.
				if (!QuaveRenEngineLicenseProvider.IsLicensed(_license))
					return Extensibility.Rendering.Components.LicenseLevel.None;

				bool isProLicense = QuaveRenEngineLicenseProvider.IsProLicensed(_license);
				if (QuaveRenEngineLicenseProvider.IsTrial(_license))
				{
					return isProLicense ? Extensibility.Rendering.Components.LicenseLevel.ProfessionalTrial : Extensibility.Rendering.Components.LicenseLevel.StandardTrial;
				}
				else
				{
					return isProLicense ? Extensibility.Rendering.Components.LicenseLevel.Professional : Extensibility.Rendering.Components.LicenseLevel.Standard;
				}
			}
		}

		private static License GetLicense(object obj)
		{
			License license = null;
			// LicenseManager.Validate needs member access that may be refused in partial trust, so
			// the call runs inside an assert.
			AssertionHelper.ExecuteWithMemberAccessAssert(_ =>
			{
				license = LicenseManager.Validate(typeof(PageReport), obj);
			});
			return license;
		}

		/// <summary>
		/// Overriden. Disposes PageReport and components used by PageReport.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The licence is cleared after disposal so LicenseLevel then reports None.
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
		/// Initializes the report definition.
		/// </summary>
		public void Initialize()
		{
			// Builds a default layout only when the body is missing or detached; an existing
			// loaded report is kept.
			if (_report == null || _report.Body == null || _report.Body.Parent == null)
			{
				_report = (Report)((IReportComponentFactory)this).CreateComponent(typeof(Report));
				_report.Body = (Body)((IReportComponentFactory)this).CreateComponent(typeof(Body));
				// 9360 twips is 6.5 inches wide and 2880 twips is 2 inches high, at 1440 twips per
				// inch.
				_report.Width = Length.FromTwips(9360, Length.Unit.Inches);
				_report.Body.Height = Length.FromTwips(2880, Length.Unit.Inches);
			}
			// Designer services are registered only when the component is sited in a designer with
			// a service container.
			if (Site == null)
				return;
			var services = Site.GetService(typeof(IServiceContainer)) as IServiceContainer;
			if (services == null)
				return;
			// Existing services are left in place so a host or parent report that registered first
			// keeps its own instance.
			if (services.GetService(typeof(ResourceLocator)) == null)
			{
				services.AddService(typeof(ResourceLocator), ResourceLocator);
			}

			// some of the components need access to the theme.
			if (services.GetService(typeof(ITheme)) == null)
			{
				services.AddService(typeof(ITheme), ThemeService);
			}

			// some of the components need access to the report: (EmbedImage for instance) 
			if (services.GetService(typeof(PageReport)) == null)
			{
				services.AddService(typeof(PageReport), this);
			}

			// custom component designers need access to the expression evaluator.
			services.AddService(typeof(Expressions.IExpressionEvaluatorService), ReportEval.MakeEvaluator(EvalContextBuilder.MakeContext(this)));

			// custom component serialization services need to deserialization ref name to the component from the report definition
			services.AddService(typeof(IComponentSerializationProvider), new DesignerSerializationProvider(() => Report));

			if (services.GetService(typeof(IMasterContentService)) == null)
			{
				services.AddService(typeof(IMasterContentService), new MasterContentService(Report, Report));
			}

			if (services.GetService(typeof(Rendering.Text.ITextLayoutService)) == null)
			{
				string locale = null;
				// A missing or empty Language leaves the locale null for the text layout service.
				if (Report.Language != null && !Report.Language.IsEmptyString)
					locale = (string)Report.Language;
				services.AddService(typeof(Rendering.Text.ITextLayoutService), new Rendering.Text.TextLayoutService(locale));
			}
		}

		/// <summary>
		/// Runs the report definition.
		/// </summary>
		public void Run()
		{
			// Runs through the Document, which is created on first access if none exists yet.
			Document.GetRenderableReport(true, true);
		}

		/// <summary>
		/// Gets or sets the preview document.
		/// </summary>
		public PageDocument Document
		{
			get
			{
				// Created lazily on first access; after disposal the same disposed instance is
				// still returned.
				return _document ?? (_document = new PageDocument(this));
			}
			internal set
			{
				_document = value;
			}
		}

		/// <summary>
		/// Merges the report definition (Report property) with a master report, if needed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void MergeWithMaster()
		{
			if (_report == null)
				return;
			// Outside a designer no host exists, so a standalone master content service is built
			// from the report itself.
			var designerHost = Site?.GetService(typeof(IDesignerHost)) as IDesignerHost;
			var masterContentService = (designerHost != null ? designerHost.GetService(typeof(IMasterContentService)) : null) as IMasterContentService;
			if (masterContentService == null)
			{
				// no content service is available, so create one without a host.
				masterContentService = new MasterContentService(_report, _report);
				// add it to the site for any nested components to use.
				if (designerHost != null)
				{
					designerHost.AddService(typeof(IMasterContentService), masterContentService);
				}
			}
			// Replaces _report with the merged result, so earlier references to Report still point
			// to the unmerged definition.
			_report = _report.MergeWithMaster(ResourceLocator, masterContentService);
		}

		/// <summary>
		/// Loads a report definition.
		/// </summary>
		/// <param name="reportDefinitionFile">The definition file including absolute path.</param>
		public void Load(FileInfo reportDefinitionFile)
		{
			if (reportDefinitionFile == null)
				return;

			// The folder and base URI are set before deserializing so relative references in the
			// file resolve against the file's own folder.
			_reportFolder = reportDefinitionFile.DirectoryName;
			_resourceLocator.BaseUri = new Uri(_reportFolder + @"\");

			var filter = new PersistenceFilter(this, Report, ResourceLocator);

			// load the new Page Report in memory
			try
			{
				_report = filter.DeserializeRoot(reportDefinitionFile);
			}
			catch (PersistenceException exception)
			{
				// Unrecognized-format and missing-namespace errors become ReportException with a
				// readable message; every other persistence error is rethrown unchanged.
				if (exception.ErrorCode == PersistenceException.ErrorCodes.UnrecognizedFileFormat)
					throw new ReportException(Resources.UnrecognizedFileFormat, exception);
				else if (exception.ErrorCode == PersistenceException.ErrorCodes.MissingNamespaceURI)
					throw new ReportException(ReportsCore.AssemblyResources.CommonResources.MissingNamespaceURI, exception);
				throw;
			}

			// An unnamed report takes the file name without its extension, so "Sales.rdlx" gives
			// "Sales".
			if (string.IsNullOrEmpty(_report.Name))
			{
				if (!string.IsNullOrEmpty(reportDefinitionFile.Extension))
					_reportName = reportDefinitionFile.Name.Substring(0, reportDefinitionFile.Name.Length - reportDefinitionFile.Extension.Length);
				else
					_reportName = reportDefinitionFile.Name;
			}
			else
			{
				_reportName = _report.Name;
			}

			// Set only after a successful load, so a failed load leaves the previous ReportFile in
			// place.
			ReportFile = reportDefinitionFile;
		}

		/// <summary>
		/// Loads a report definition.
		/// </summary>
		public void Load(TextReader reportDefinitionReader)
		{
			var designerHost = Site?.GetService(typeof(IDesignerHost)) as IDesignerHost;
			var masterContentService = (designerHost != null ? designerHost.GetService(typeof(IMasterContentService)) : null) as IMasterContentService;
			var filter = new PersistenceFilter(this, Report, ResourceLocator, masterContentService);

			// load the new Page Report in memory
			try
			{
				// The callback fires as soon as the report is built, so _report is already
				// replaced before master merging and the rest of deserialization finish.
				filter.DeserializeRoot(reportDefinitionReader, report =>
				{
					_report = report;
					if (!string.IsNullOrEmpty(_reportName))   // specified in the constructor
						_report.Name = _reportName;
				});
			}
			catch (PersistenceException exception)
			{
				if (exception.ErrorCode == PersistenceException.ErrorCodes.UnrecognizedFileFormat)
					throw new ReportException(Resources.UnrecognizedFileFormat, exception);
				else if (exception.ErrorCode == PersistenceException.ErrorCodes.MissingNamespaceURI)
					throw new ReportException(ReportsCore.AssemblyResources.CommonResources.MissingNamespaceURI, exception);
				throw;
			}

			// A master content service made during loading is shared with the designer host only
			// if the host had none already.
			if (masterContentService == null && filter.MasterContentService != null && designerHost != null)
			{
				designerHost.AddService(typeof(IMasterContentService), filter.MasterContentService);
			}
		}

		/// <summary>
		/// Saves a report definition to a file.
		/// </summary>
		/// <param name="file">The file name.</param>
		public void Save(FileInfo file)
		{
			var filter = new PersistenceFilter(this, Report, ResourceLocator);
			filter.SerializeRoot(_report, file);
			ReportFile = file;
		}

		/// <summary>
		/// Saves a report definition to a XmlWriter to stream directly to the Web browser.
		/// </summary>
		/// <param name="xmlWriter">Output stream to generate the file.</param>
		public void Save(XmlWriter xmlWriter)
		{
			if (xmlWriter == null)
				throw new ArgumentNullException("xmlWriter");
			// Here the service comes straight from the Site rather than from the designer host,
			// unlike in Load.
			var masterContentService = Site?.GetService(typeof(IMasterContentService)) as IMasterContentService;
			var filter = new PersistenceFilter(this, Report, ResourceLocator, masterContentService);
			filter.SerializeRoot(_report, xmlWriter);
		}

		/// <summary>
		/// Converts this report document to an RDL string.
		/// </summary>
		public string ToRdlString()
		{
			return _report.ToRdlString(ResourceLocator, this);
		}

		#region IReportComponentFactory Members
		IComponent IReportComponentFactory.CreateComponent(Type componentType)
		{
			return (IComponent)Activator.CreateInstance(componentType);
		}
		#endregion

		/// <summary>
		/// Gets the Report Folder, corresponding to the location of the report be being processed.
		/// </summary>
		internal string ReportFolder
		{
			get { return _reportFolder; }
		}

		/// <summary>
		/// Gets or sets the Report Folder
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetReportFolder(string reportFolder)
		{
			_reportFolder = reportFolder;
		}

		/// <summary>
		/// Gets the used Report Name
		/// </summary>
		internal string ReportName
		{
			get
			{
				// Falls back to the definition name and caches it; a name set in the constructor
				// or by Load wins.
				if (string.IsNullOrEmpty(_reportName) && _report != null)
				{
					_reportName = _report.Name;
				}
				return _reportName;
			}
		}

		/// <summary>
		/// Gets or sets the ConfigurationProvider to use.
		/// </summary>
		public IConfigurationProvider ConfigurationProvider
		{
			get { return _configurationProvider; }
			set { _configurationProvider = value; }
		}

		/// <summary>
		/// Gets the report definition.
		/// </summary>
		public Report Report
		{
			get { return _report; }
		}

		/// <summary>
		/// Gets or sets the resource locator.
		/// </summary>
		/// <value>The resource locator.</value>
		public ResourceLocator ResourceLocator
		{
			get { return _resourceLocator; }
			set
			{
				_resourceLocator = value;
				// Setting the locator creates the Document if needed, so the report processor
				// always uses the same locator.
				Document.ReportProcessor.ResourceLocator = _resourceLocator;
			}
		}

		/// <summary>
		/// Assigns a font resolver which is applied to all embedded fonts used in the current report.
		/// </summary>
		public IFontResolver FontResolver { get; set; }

		/// <summary>
		/// Gets whether the pagereport has scopes, when interpreted against the global scope, that are assigned to a delayed content control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool HasDelayedContent
		{
			get
			{
				// Computed once and cached; later edits to the report do not update it.
				if (!_hasDelayedContent.HasValue)
				{
					bool delayedContentInHeader = false;
					bool delayedContentInFooter = false;
					if (Report.PageHeader != null)
					{
						delayedContentInHeader = ContainsDelayedContent(Report.PageHeader.Components);
					}
					// Body is read without a null check, so the report must already have a body.
					bool delayedContentInBody = ContainsDelayedContent(Report.Body.Components);
					if (Report.PageFooter != null)
					{
						delayedContentInFooter = ContainsDelayedContent(Report.PageFooter.Components);
					}
					_hasDelayedContent = delayedContentInHeader || delayedContentInBody || delayedContentInFooter;
				}
				return _hasDelayedContent.Value;
			}
		}

		/// <summary>
		/// Recursion goes through containers at any depth; a null collection counts as having no
		/// delayed content.
		/// </summary>
		private static bool ContainsDelayedContent(ReportComponentCollection components)
		{
			if (components == null) return false;
			foreach (var component in components)
			{
				if (ContainsDelayedContent(component))
					return true;
				var container = component as IReportComponentContainer;
				if (container != null && ContainsDelayedContent(container.Components))
					return true;
			}
			return false;
		}

		private static bool ContainsDelayedContent(IReportComponent reportComponent)
		{
			// A table of contents always counts as delayed content; a text box counts only if one
			// of its expressions is a delayed content expression.
			if (reportComponent is TableOfContents)
				return true;
			var textBox = reportComponent as TextBox;
			if (textBox != null)
				return textBox.GetExpressions().Any(e => ((GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)e.Expression).IsDelayedContentExpression());
			return false;
		}

		/// <summary>
		/// Create a deep copy of the provided Page Report object.
		/// </summary>
		internal static PageReport DeepCopy(PageReport source)
		{
			// The copy is a save-and-reload through UTF-8 XML, so only what the report serializes
			// carries over.
			using (MemoryStream memoryStream = new MemoryStream())
			{
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Encoding = System.Text.Encoding.UTF8;
				// CloseOutput is false so disposing the writer leaves the stream open to be
				// rewound and read back.
				settings.CloseOutput = false;
				using (XmlWriter writer = XmlWriter.Create(memoryStream, settings))
				{
					source.Save(writer);
				}

				memoryStream.Position = 0;
				PageReport destination = new PageReport();
				destination.ConfigurationProvider = source.ConfigurationProvider;
				// The locator is shared with the source, not copied.
				destination.ResourceLocator = source.ResourceLocator;
				using (var textReader = new StreamReader(memoryStream))
				{
					destination.Load(textReader);
				}
				return destination;
			}
		}

		/// <summary>
		/// Creates a report component from the report definition in specified master report.
		/// </summary>
		/// <param name="masterUri">Uri of the master report.</param>
		public static PageReport CreateFromMaster(Uri masterUri)
		{
			if (masterUri == null)
			{
				throw new ArgumentNullException("masterUri", "masterUri is null");
			}

			var pageReport = new PageReport();
			CreateFromMasterInternal(masterUri, pageReport);
			return pageReport;
		}

		/// <summary>
		/// Creates a report component from the report definition in specified master report.
		/// </summary>
		/// <param name="masterName">Name of the master report.</param>
		/// <param name="resourceLocator"><see cref="ResourceLocator" /> to be used to locate the specified file</param>
		public static PageReport CreateFromMaster(string masterName, ResourceLocator resourceLocator)
		{
			if (string.IsNullOrEmpty(masterName))
			{
				throw new ArgumentException("masterName is null or empty");
			}

			if (resourceLocator == null)
			{
				throw new ArgumentNullException("resourceLocator", "resourceLocator is null");
			}

			// A null base URI means masterName must itself be an absolute URI, or the Uri
			// constructor throws.
			var uri = resourceLocator.BaseUri == null ? new Uri(masterName) : new Uri(resourceLocator.BaseUri, masterName);

			var pageReport = new PageReport();
			pageReport.ResourceLocator = resourceLocator;
			CreateFromMasterInternal(uri, pageReport);
			return pageReport;
		}

		private static void CreateFromMasterInternal(Uri masterUri, PageReport pageReport)
		{
			using (Stream stream = InitDefaultDefinitionStream(masterUri))
			{
				// The stream is flushed and rewound because the bytes were just written and the
				// position sits at the end.
				stream.Flush();
				stream.Seek(0, SeekOrigin.Begin);
				using (TextReader tr = new StreamReader(stream))
				{
					pageReport.Load(tr);
				}
			}
			// A stub definition that only names the master is loaded first, then replaced by the
			// report the filter builds from that master.
			var filter = new PersistenceFilter(pageReport, pageReport.Report, pageReport.ResourceLocator);
			pageReport._report = filter.CreateFromMaster();
		}

		private static Stream InitDefaultDefinitionStream(Uri masterUri)
		{
			// The URI is XML-escaped before it is written into the XML.
			string masterReportProperty = string.Format("<CustomProperties>" +
							"\t<CustomProperty>" +
							"\t\t<Name>MasterReport</Name>" +
							"\t\t<Value>{0}</Value>" +
							"\t</CustomProperty>" +
							"</CustomProperties>", System.Security.SecurityElement.Escape(masterUri.ToString()));
			var cs = new CultureService();
			// The default culture's RDL template is expected to hold one {0} slot, which receives
			// the custom properties.
			string definitionContent = string.Format(cs.DefaultRdlFormat, masterReportProperty);
			var memoryStreamData = System.Text.Encoding.UTF8.GetBytes(definitionContent);
			MemoryStream outputFill = new MemoryStream();
			outputFill.Write(memoryStreamData, 0, memoryStreamData.Length);
			return outputFill;
		}
	}
}
