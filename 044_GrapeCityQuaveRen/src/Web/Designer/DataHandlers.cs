/*
 * Designer request handlers that test a data source connection or fetch a data set schema and
 * return the result as a JSON Response; the two option classes carry the request data.
 */
using System;
using System.Data.Common;
using GrapeCity.QuaveRen.Aspnet.Designer;
using GrapeCity.QuaveRen.Aspnet.Designer.Services;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Web.Designer.Utilities;
using Response = GrapeCity.QuaveRen.Aspnet.Designer.Response;

namespace GrapeCity.QuaveRen.Web.Designer
{
	internal static class DataHandlers
	{
		public static Response TestConnection(DesignerConfiguration config, TestConnectionOptions dataSourceOptions)
		{
			// Connection failures themselves come back inside the JSON result instead of being
			// thrown; only missing options throw.
			if (dataSourceOptions is null)
				throw new ArgumentNullException(nameof(dataSourceOptions));

			var result = DataConnectionTester.TestConnection(config, dataSourceOptions);
			return Response.Json(result);
		}

		public static Response Schema(DesignerConfiguration configuration, GetSchemaOptions options)
		{
			// The resource base URI is passed so the schema provider can resolve relative data
			// locations.
			var schema = SchemaProvider.GetSchema(configuration.DataProvidersFactory, options.DataSource, options.DataSet, configuration.ResourcesService.GetBaseUri());
			return Response.Json(schema);
		}
	}

	internal class TestConnectionOptions
	{
		/// <summary>
		/// Optional; when set, DataConnectionTester uses the report's resource locator.
		/// </summary>
		public string ReportId { get; set; }

		public DataSource DataSource { get; set; }
	}

	internal class GetSchemaOptions
	{
		public DataSource DataSource { get; set; }

		public DataSet DataSet { get; set; }
	}
}
