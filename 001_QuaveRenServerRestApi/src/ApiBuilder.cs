/*
 * Plugs the REST API into an OWIN pipeline. RegisterAppExtensions first checks its arguments. It
 * then adds middleware in a fixed order: API versioning, the service provider built by
 * CreateRestApiServices, disabling the everyone role, the report templates handler and routing.
 * Next it registers each routed API class. Last, under "/api", it mounts the import/export API and
 * the documents API. The documents API receives the collection names in VersionedCollections.
 */
using System;
using QuaveRen.Server.Documents;
using QuaveRen.Server.RestApi.Data;
using QuaveRen.Server.RestApi.Handlers;
using QuaveRen.Server.RestApi.ModelEditor;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.Storage.Rest;
using Owin;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi
{
	internal static class ApiBuilder
	{
		/// <summary>
		/// Extension on IAppBuilder. It throws ArgumentNullException for a null app or container,
		/// and otherwise returns the builder produced by the final Mount call.
		/// </summary>
		public static IAppBuilder RegisterAppExtensions(this IAppBuilder app, IServiceContainer serviceContainer)
		{
			if (app == null) throw new ArgumentNullException(nameof(app));
			if (serviceContainer == null) throw new ArgumentNullException(nameof(serviceContainer));

			return app
						.UseApiVersion()
						.UseServices(CreateRestApiServices(serviceContainer))
						.UseDisableEveryoneRole()
						.UseReportTemplatesRequestHandler()
						.UseRouteMiddleware()
						.Route(r => r.UseApi<AccountsApi>()
								.UseApi<DocumentTagsApi>()
								.UseApi<TagsApi>()
								.UseApi<UsersCsvUploadApi>()
								.UseApi<UploadApi>()
								.UseApi<PrintingApi>()
								.UseApi<PrintingLegacyApi>()
								.UseApi<ReportCachingApi>()
								.UseApi<ReportSchedulesApi>()
								.UseApi<ReportParametersApi>()
								.UseApi<ReportPrintingApi>()
								.UseApi<ReportRenderingApi>()
								.UseApi<UsersApi>()
								.UseApi<UserApi>()
								.UseApi<RolesApi>()
								.UseApi<LicensesApi>()
								.UseApi<BugSubmissionApi>()
								.UseApi<ServerInfoApi>()
								.UseApi<ReportsApi>()
								.UseApi<CodeBasedReportsApi>()
								.UseApi<ModelsApi>()
								.UseApi<ModelDraftsApi>()
								.UseApi<ModelEditorApi>()
								.UseApi<SettingsApi>()
								.UseApi<SecurityProvidersApi>()
								.UseApi<ModelGeneratorApi>()
								.UseApi<ModelGeneratorLegacyApi>()
								.UseApi<DataSourcesApi>()
								.UseApi<DataSourcesLegacyApi>()
								.UseApi<DataSourcesJobsApi>()
								.UseApi<DataSetsApi>()
								.UseApi<DataSetsLegacyApi>()
								.UseApi<DataSetsJobsApi>()
								.UseApi<AuditingApi>()
								.UseApi<AgentsApi>()
								.UseApi<DiagnosticsApi>()
								.UseApi<ScheduleTemplatesApi>()
								.UseApi<SendEmailApi>()
								.UseApi<StatisticsApi>()
								.UseApi<StylesApi>()
								.UseApi<ThemesApi>()
								.UseApi<JournalCleanupApi>()
								.UseApi<EmbededDataSetsApi>()
								.UseApi<DesignTimeReportItemsApi>()
								.UseApi<ReportBundleApi>()
						)
						.Mount("/api", mountedApp =>
							 ImportExportApi.UseImportExportApi(mountedApp)
								.UseDocumentsApi(VersionedCollections));
		}

		/// <summary>
		/// Registers the container as its own IServiceProvider and returns that same container, so
		/// it is the instance UseServices receives. The other registrations are factory delegates.
		/// The IModelEditorServiceProvider factory resolves IGeneratorFactory and
		/// IEvaluationService from the container when the factory runs, so those services need to
		/// be registered by then. It hands container.Get&lt;IUserContextProvider&gt; to
		/// RelationsDataSource as a delegate rather than a resolved instance.
		/// </summary>
		private static IServiceProvider CreateRestApiServices(IServiceContainer container)
		{
			container.Insert<IServiceProvider>(container);
			container.Insert<IGeneratorFactory>(() => new GeneratorFactory());
			container.Insert<IUserContextProvider>(() => new UserContextProvider(container));
			container.Insert<IModelEditorServiceProvider>(() => new ModelEditorServiceProvider(container.Get<IGeneratorFactory>(),
				new RelationsDataSource(container.Get<IGeneratorFactory>(), container.Get<IUserContextProvider>),
				new SemanticModelDataSource(), container.Get<IEvaluationService>()));
			container.Insert<IJobFacade>(() => new JobFacade(container));
			return container;
		}

		/// <summary>
		/// Holds the collection names for Report and Model, passed to UseDocumentsApi. Being static
		/// readonly, it is built once, when the class is initialized.
		/// </summary>
		private static readonly string[] VersionedCollections =
		{
			Conventions.GetCollectionName<Report>(), Conventions.GetCollectionName<Model>()
		};
	}
}
