/*
 * Checks whether a report data source's connection settings work and reports the outcome as a
 * result code with a message. TestConnection validates the connection properties, resolves a
 * provider factory from the configured factory set, and applies the evaluated connection string.
 * Where the connection supports it, it installs a resource resolver. It then opens the connection
 * and, for SQL and OLEDB, lists database names through GetDatabaseNames. Every failure path
 * returns a ConnectionTestResult rather than throwing.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen.Web.Designer;
using DataRow = System.Data.DataRow;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
    internal class ConnectionTester
    {
        internal enum ResultCodes : int
        {
            OK = 0,
            InvalidDataProvider = 1,
            InvalidExpressionInConnectionString = 2,
            ConnectionPropertiesNotSpecified = 3,
            OpenError = 4,
            ConnectionStringError = 5,
        }

        internal class ConnectionTestResult
        {
            /// <summary>
            /// Result code.
            /// </summary>
            public ResultCodes Code { get; set; }

            /// <summary>
            /// Error or exception message.
            /// </summary>
            public string Error { get; set; }

            /// <summary>
            /// Collection of database names.
            /// </summary>
            public string[] Databases { get; private set; }

            /// <summary>
            /// Databases stays null unless a list is passed, so callers must handle both null and
            /// empty arrays.
            /// </summary>
            public static ConnectionTestResult Ok(string[] databases = null)
                => new ConnectionTestResult { Code = ResultCodes.OK, Databases = databases };

            public static ConnectionTestResult InvalidDataProvider(string dataProvider)
                => new ConnectionTestResult { Code = ResultCodes.InvalidDataProvider, Error = $"The {dataProvider} was not found." };

            public static ConnectionTestResult InvalidExpressionInConnectionString()
                => new ConnectionTestResult { Code = ResultCodes.InvalidExpressionInConnectionString, Error = "Invalid expression in connection string." };

            public static ConnectionTestResult ConnectionPropertiesNotSpecified()
                => new ConnectionTestResult { Code = ResultCodes.ConnectionPropertiesNotSpecified, Error = "Invalid connection properties." };

            public static ConnectionTestResult OpenError(string errorMessage)
                => new ConnectionTestResult { Code = ResultCodes.OpenError, Error = errorMessage };

            public static ConnectionTestResult ConnectionStringError(string errorMessage)
                => new ConnectionTestResult { Code = ResultCodes.ConnectionStringError, Error = errorMessage };
        }

        /// <summary>
        /// Steps run in order: property checks, factory lookup, connection string, resource
        /// resolver, then open; the first failing step decides the returned code.
        /// </summary>
        public static ConnectionTestResult TestConnection(DataProviderSetup config, DataSourceRequest options)
        {
            var dataProviders = config.DataProvidersFactory;
            var connectionProperties = options.DataSource.ConnectionProperties;
            if (connectionProperties is null)
                // Invalid connection properties.
                return ConnectionTestResult.ConnectionPropertiesNotSpecified();

            // A null provider name becomes an empty string so the error message never contains
            // "null".
            if (string.IsNullOrEmpty(connectionProperties.DataProvider))
                return ConnectionTestResult.InvalidDataProvider(connectionProperties.DataProvider ?? string.Empty);

            // The name is upper-cased once so that the JSON/XML check, the factory and adapter
            // lookups, and the switch below all match it case-insensitively, e.g. "sql" becomes
            // "SQL".
            var dataProvider = connectionProperties.DataProvider.ToUpperInvariant();
            if (dataProvider == "JSON" || dataProvider == "XML")
            {
                // For JSON and XML, the connection string expression is validated before any
                // factory lookup, so a bad expression is reported as
                // InvalidExpressionInConnectionString and not as a later error.
                if (!connectionProperties.ConnectString.IsValid())
                    return ConnectionTestResult.InvalidExpressionInConnectionString();
            }

            var factory = dataProviders.GetFactory(dataProvider);

            if (factory is null)
                return ConnectionTestResult.InvalidDataProvider(connectionProperties.DataProvider);

            // Exceptions thrown by evaluating the expression or by assigning the string inside
            // this try are reported as ConnectionStringError, before any open is attempted.
            var connection = factory.CreateConnection();
            try
            {
                var adapter = dataProviders.GetAdapter(dataProvider);
                var connectionString = connectionProperties.ConnectString.EvaluateAsString();
                // An adapter that supports setting the connection string takes precedence over
                // assigning the ConnectionString property directly.
                if (adapter is object && adapter.IsSetConnectionStringSupported)
                {
                    adapter.SetConnectionString(connection, connectionString);
                }
                else
                {
                    connection.ConnectionString = connectionString;
                }
            }
            catch (Exception e)
            {
                return ConnectionTestResult.ConnectionStringError(e.Message);
            }

            // The resolver uses the ResourceLocator from the report's site when a ReportId is
            // given and the report provides one; otherwise it uses a DefaultResourceLocator. A
            // lookup that yields null throws "Resource not found".
            if (connection is IResourceLocatorEnabled resourceLocatorEnabled)
            {
                var report = string.IsNullOrEmpty(options.ReportId) ? null : config.ResourcesService.GetReport(options.ReportId);
                var resourceLocator = (report?.Site?.GetService(typeof(ResourceLocator)) as ResourceLocator) ?? new DefaultResourceLocator();
                resourceLocatorEnabled.ResourceLocator = resourceId => (resourceLocator is object
                        ? resourceLocator.GetResource(new ResourceInfo(resourceId, ResourceType.Other)).Value
                        : null)
                    ?? throw new Exception($"Resource not found: '{resourceId}'");
            }

            try
            {
                // Failures while opening or querying become OpenError, and the finally block
                // closes the connection on every path through this try.
                connection.Open();
                switch (dataProvider)
                {
                    case "SQL":
                        return ConnectionTestResult.Ok(GetDatabaseNames(connection, "databases", "database_name"));
                    case "OLEDB":
                        return ConnectionTestResult.Ok(GetDatabaseNames(connection, "catalogs", "CATALOG_NAME"));
                    // For CSV, running the default command and reading one row makes the provider
                    // actually parse the data, so format errors surface here as OpenError.
                    case "CSV":
                        using (var command = connection.CreateCommand())
                        using (var reader = command.ExecuteReader())
                        {
                            reader.Read();
                        }
                        break;
                }
                return ConnectionTestResult.Ok();
            }
            catch (Exception e)
            {
                return ConnectionTestResult.OpenError(e.Message);
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Reads one column from a schema collection and returns only its string values.
        /// </summary>
        private static string[] GetDatabaseNames(DbConnection dbConnection, string collectionName, string columnName)
        {
            try
            {
                var table = dbConnection.GetSchema(collectionName);
                string[] array = null;
                if (table is object)
                {
                    // For example, rows holding "master", DBNull and null yield ["master"]; a
                    // non-string value is also dropped by OfType.
                    array = table.Rows.OfType<DataRow>().Select(x => x[columnName]).Where(x => x is object && !(x is DBNull)).OfType<string>().ToArray();
                }
                // Returns null when GetSchema returns no table.
                return array;
            }
            catch
            {
                // Ignore exceptions.
            }
            // Reached only when GetSchema or the projection throws, so a schema failure still lets
            // the test report OK with an empty list.
            return Array.Empty<string>();
        }
    }
}
