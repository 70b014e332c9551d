/*
 * Serves the designer's data requests. One handler tests a data source connection and the other
 * returns a data set's schema. Each passes the configuration's data providers factory and the
 * request's options to a helper and wraps the helper's result as a JSON response.
 */
using GrapeCity.QuaveRen.Aspnetcore.Designer.Services;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Web.Designer.Utilities;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer
{
    internal static class DataHandlers
    {
        public static Response TestConnection(DesignerConfiguration config, TestConnectionOptions dataSourceOptions)
        {
            if (dataSourceOptions == null)
            {
                throw new System.ArgumentNullException(nameof(dataSourceOptions));
            }

            return Response.Json(DataConnectionTester.TestConnection(config.DataProvidersFactory, dataSourceOptions.DataSource));
        }

        public static Response Schema(DesignerConfiguration configuration, GetSchemaOptions options)
        {
            // Besides the data source, this passes the data set and the base URI obtained from the
            // configuration's resources service.
            return Response.Json(SchemaProvider.GetSchema(configuration.DataProvidersFactory, options.DataSource, options.DataSet, configuration.ResourcesService.GetBaseUri()));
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
