/*
 * Serves the designer's connection-test and schema requests, wrapping the results of
 * ConnectionTester and SchemaReader as JSON HTTP results.
 */
using System;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
	internal static class DataSourceService
	{
		public static HttpResult TestConnection(DesignerContext config, ConnectionRequest dataSourceOptions)
		{
			// A missing request body is rejected before the tester is called.
			if (dataSourceOptions == null)
			{
				throw new ArgumentNullException(nameof(dataSourceOptions));
			}

			return HttpResult.Json(ConnectionTester.TestConnection(
				config,
				dataSourceOptions));
		}

		public static HttpResult Schema(DesignerContext configuration, SchemaRequest options)
		{
			return HttpResult.Json(SchemaReader.GetSchema(
				configuration.dataProvidersFactory,
				options.DataSource,
				options.DataSet,
				configuration.resourcesService.GetBaseUri()));
		}
	}
}
