using System;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.Reflection;
using GrapeCity.QuaveRen.Aspnetcore.Viewer;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Web.Viewer.Endpoints;
using GrapeCity.QuaveRen.Configuration;
using DataProviderInfo = GrapeCity.QuaveRen.Web.Viewer.DataProviderInfo;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer
{
	/// <summary>
	/// Holds the configuration for the rendering service.
	/// </summary>
	public class ReportingSettings
	{
		private IReportProvider _reportsService;
		private Func<bool, string, IStreamBuffer> _createStreamBuffer;
		private Func<GrapeCity.QuaveRen.Web.Viewer.LocateDataSourceArgs, object> _setLocateDataSource;

		/// <summary>
		/// Creates a new instance of the <see cref="ReportingSettings"/>.
		/// </summary>
		/// <returns></returns>
		public static ReportingSettings CreateDefault()
		{
			// Defaults load templates from the working directory and buffer rendered pages in
			// memory with compression on; each Use* or StoreTemporaryFiles* call made later
			// replaces the matching default.
			var result = new ReportingSettings();

			// Default settings
			result.UseFileStore(new DirectoryInfo(Directory.GetCurrentDirectory()));
			result.StoreTemporaryFilesInMemory();
			result.UseCompression = true;
			return result;
		}

		/// <summary>
		/// Sets the URL prefix for the rendering service endpoint.
		/// </summary>
		public string Prefix { get; set; } = "/api/reporting";

		/// <summary>
		/// Adds information about supported data providers.
		/// </summary>
		/// <param name="providers">Array of data providers info object.</param>
		public void UseDataProviders(DataProviderInfo[] providers)
		{
			// A null array is ignored. Entries are appended, so repeated calls and duplicate
			// providers both accumulate.
			if (providers != null)
			{
				foreach (var providerInfo in providers)
				{
					DataProviders.Add(providerInfo);
				}
			}
		}

		/// <summary>
		/// Allows to provide code based reports classes.
		/// </summary>
		/// <param name="assembly">The assembly which contains report classes.</param>
		/// <param name="defaultNamespace">The default namespace where report classes are located.</param>
		public void UseCodeBasedSectionReports(Assembly assembly, string defaultNamespace)
		{
			// Every Use* method assigns the same field, so only the most recent report source is
			// kept.
			_reportsService = new CodeBasedReportsService(assembly, defaultNamespace);
		}

		/// <summary>
		/// Redirects the rendering service to load report files from the directory specified.
		/// </summary>
		/// <param name="rootPath">The directory with report files.</param>
		public void UseFileStore(DirectoryInfo rootPath)
		{
			_reportsService = new DirectoryReportProvider(rootPath);
		}

		/// <summary>
		/// Redirects the rendering service to load report files from embedded resources.
		/// </summary>
		/// <param name="prefix">A prefix to place before file name when accessing an embedded resource.</param>
		/// <param name="asm">Assembly containing embedded resources.</param>
		public void UseEmbeddedTemplates(string prefix, Assembly asm)
		{
			_reportsService = new EmbeddedReportProvider(prefix, asm);
		}

		/// <summary>
		/// Redirects the rendering service to load report files from the source provided by specified function.
		/// </summary>
		/// <param name="getReportFn">A function which allows loading reports from any resources.</param>
		public void UseCustomStore(Func<string, object> getReportFn)
		{
			_reportsService = new DelegateReportProvider(getReportFn);
		}

		///<summary>
		///Stores temporarily rendered pages in temporary directory in the directory specified.
		///</summary>
		///<param name="path">Specify the directory to store temporary files. </param>
		public void StoreTemporaryFilesOnDisk(DirectoryInfo path) => SetStreamBuffer(id => new DirectoryStreamBuffer(path.CreateSubdirectory(id)));

		/// <summary>
		/// Stores temporary rendered pages using memory stream.
		/// </summary>
		public void StoreTemporaryFilesInMemory() => SetStreamBuffer(_ => new InMemoryStreamProvider());

		/// <summary>
		/// Allows temporary files to be saved using compression
		/// </summary>
		public bool UseCompression { get; set; }

		/// <summary>
		/// Gets or sets the function which is used to convert a data source provided in the report to the access information used for loading this data source.
		/// </summary>
		public Func<LocateDataSourceArgs, object> LocateDataSource { get; set; }

		/// <summary>
		/// Sets the function which is used to convert a data source provided in the report to the access information used for loading this data source.
		/// </summary>
		public void SetLocateDataSource(Func<GrapeCity.QuaveRen.Web.Viewer.LocateDataSourceArgs, object> setLocateDataSource)
		{
			_setLocateDataSource = setLocateDataSource;
		}
		
		/// <summary>
		/// Sets the function which is used to resolve credential information required to access the data source.
		/// </summary>
		public ResolveCredentials ResolveCredentials { get; set; }

		#region Internal services

		private void SetStreamBuffer(Func<string, IStreamBuffer> buffer)
		{
			if (buffer == null)
				throw new ArgumentNullException(nameof(buffer));

			// The compression flag is passed per call, so changing UseCompression after
			// configuration affects buffers created later.
			_createStreamBuffer = (compression, id) => compression ? new CompressingStreamBuffer(buffer(id)) : buffer(id);
		}

		internal ViewerContext CreateConfiguration(RenderTaskManager documentsStore, bool isWebForms = false)
		{
			// The constructor sets no report source, so an instance built without CreateDefault or
			// a Use* call fails here.
			var reportsService = _reportsService
				??
				throw new Exception("Reports service is not properly configured");
			return new ViewerContext(
				reportsService,
				id => _createStreamBuffer(UseCompression, id),
				CreateRenderingService(),
				documentsStore ?? throw new ArgumentNullException(nameof(documentsStore)),
				isWebForms
			);
		}

		private IReportRenderer CreateRenderingService()
		{
			// Providers from the config file are appended to the same collection on every call, so
			// repeated configuration adds duplicates.
			foreach (var providerInfo in new ReportingConfiguration(new FileConfigurationProvider()).DataProviders)
			{
				DataProviders.Add(new DataProviderInfo(providerInfo.InvariantName,providerInfo.AssemblyQualifiedName,providerInfo.AdapterAssemblyQualifiedName));
			}

			return ReportServiceFactory.GetRenderingService(
				new RenderingConfiguration(LocateDataSource, _setLocateDataSource, ResolveCredentials, DataProviders)
			);
		}
  
		/// <summary>
		/// Internal and mutable so that both UseDataProviders and the config file loader can add to
		/// one list shared with the renderer.
		/// </summary>
		internal Collection<DataProviderInfo> DataProviders = new Collection<DataProviderInfo>();
		
		#endregion
	}
}
