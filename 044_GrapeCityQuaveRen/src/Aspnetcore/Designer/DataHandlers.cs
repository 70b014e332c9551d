/*
 * Two designer requests, a data source connection test and a dataset schema lookup, pass the data
 * source from a deserialized options object, with the configuration's data providers factory, to a
 * helper and return that helper's result as a JSON response.
 */
using GrapeCity.QuaveRen.Aspnet.Designer;
using GrapeCity.QuaveRen.Aspnet.Designer.Services;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Web.Designer.Utilities;
using System;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer
{
	internal static class DataHandlers
	{
		public static Response TestConnection(DesignerConfiguration config, TestConnectionOptions dataSourceOptions)
		{
			// A missing options object raises ArgumentNullException before the configuration is
			// used.
			if (dataSourceOptions == null)
				throw new ArgumentNullException(nameof(dataSourceOptions));

			var status = DataConnectionTester.TestConnection(config.DataProvidersFactory, dataSourceOptions.DataSource);
			return Response.Json(status);
		}

		public static Response Schema(DesignerConfiguration configuration, GetSchemaOptions options)
		{
			var fields = SchemaProvider.GetSchema(configuration.DataProvidersFactory, options.DataSource, options.DataSet);
			return Response.Json(fields);
		}
	}

	internal class TestConnectionOptions
	{
		public DataSource DataSource { get; set; }
	}

	internal class GetSchemaOptions
	{
		public DataSource DataSource { get; set; }
		public DataSet DataSet { get; set; }
	}
}
