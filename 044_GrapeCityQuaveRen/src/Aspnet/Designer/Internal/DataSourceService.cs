using System;
using System.Data.Common;
using System.Text.Json.Serialization;
using GrapeCity.QuaveRen.Web.Designer;
using GrapeCity.QuaveRen.Web.Designer.Utilities;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
	/// <summary>
	/// The data source routes: a connection test and a data set's schema, over the configured providers.
	/// </summary>
	internal static class DataSourceService
	{
		public static ApiResult TestConnection(DataProviderSetup config, DataSourceRequest dataSourceOptions)
		{
			if (dataSourceOptions == null)
				throw new ArgumentNullException(nameof(dataSourceOptions));

			return ApiResult.Json(ConnectionTester.TestConnection(config, dataSourceOptions));
		}

		public static ApiResult Schema(DataProviderSetup config, DataSetRequest options)
		{
			return ApiResult.Json(SchemaProvider.GetSchema(config.DataProvidersFactory, options.DataSource, options.DataSet, config.ResourcesService.GetBaseUri()));
		}
	}

	/// <summary>
	/// The factory of a configured data provider: the static Instance of its type.
	/// </summary>
	internal static class ProviderFactoryBuilder
	{
		public static DbProviderFactory GetDbFactory(DataProviderInfo dataProviderInfo)
		{
			var type = Type.GetType(dataProviderInfo.AssemblyQualifiedName, false);
			return type?.GetStaticVal<DbProviderFactory>("Instance");
		}
	}

	/// <summary>
	/// The answer of the report routes that change the store: the id of the report they touched.
	/// </summary>
	internal class DataResponse<T>
	{
		public DataResponse(T reportId)
		{
			ReportId = reportId;
		}

		[JsonPropertyName("reportId")]
		public T ReportId { get; }
	}
}
