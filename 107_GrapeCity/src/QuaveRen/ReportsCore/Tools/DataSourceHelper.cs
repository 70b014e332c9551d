/*
 * Runs database commands built by an IDataProvidersFactory and turns the results into the report
 * engine's DataTable and DataColumn types, or into a list of DbParameter objects. Each public
 * method builds its command or connection from the same inputs: the connection properties, the
 * evaluator's Evaluate delegate, the optional resource locator and the credentials. It then opens
 * the connection, reads from it, and closes it in a finally block or a using block. Query and
 * schema errors raised inside the try are wrapped in DataSourceException; ExecuteQuery can opt out
 * of this. Stored procedure parameters come from a static DeriveParameters method that is looked
 * up by reflection on the provider's command builder.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using DataTable = GrapeCity.QuaveRen.Extensibility.Data.DataTable;
using DataColumn = GrapeCity.QuaveRen.Extensibility.Data.DataColumn;
using DataRow = GrapeCity.QuaveRen.Extensibility.Data.DataRow;
using CommandBehavior = System.Data.CommandBehavior;
using CommandType = System.Data.CommandType;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    /// <summary>
    /// Helper class for executing SQL queries and stored procedures.
    /// </summary>
    public class DataSourceHelper
    {
        /// <summary>
        /// GetQuerySchema compares this against connectionProperties.DataProvider with ordinal,
        /// case-sensitive string equality.
        /// </summary>
        internal static string OleDbProvider = "OLEDB";
        private readonly IDataProvidersFactory _factory;
        private readonly IExpressionEvaluatorService _evaluatorService;
        private readonly ResourceLocator _resourceLocator;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceHelper"/> class.
        /// </summary>
        /// <param name="dataProviders">The data providers factory.</param>
        /// <param name="evaluatorService">The expression evaluator service.</param>
        /// <param name="resourceLocator">Locator used to open resources such as database connection details.</param>
        public DataSourceHelper(IDataProvidersFactory dataProviders, IExpressionEvaluatorService evaluatorService, ResourceLocator resourceLocator = null) : this(dataProviders, evaluatorService)
        {
            // The chained internal constructor runs first, so the locator is set after the factory
            // and evaluator; it may remain null.
            _resourceLocator = resourceLocator;
        }

        internal DataSourceHelper(IDataProvidersFactory factory, IExpressionEvaluatorService evaluatorService)
        {
            _factory = factory;
            // Without an evaluator, one is built by ReportEval.MakeEvaluator(null), so the
            // Evaluate method group passed to the factory always has an instance behind it.
            _evaluatorService = evaluatorService ?? ReportEval.MakeEvaluator(null);
        }


        /// <summary>
        /// Executes the SQL query.
        /// </summary>
        /// <param name="connectionProperties">The connection properties.</param>
        /// <param name="query">The query.</param>
        /// <param name="credentials">The credentials as Item1 - user name, Item2 - password.</param>
        /// <param name="commandBehavior">The command execution behavior.</param>
        /// <param name="previewLimit">The preview record limit.</param>
        /// <param name="wrapException">should wrap generic exceptions in DataSourceException</param>
        /// <exception cref="DataSourceException">
        /// Throws the <see cref="DataSourceException"/>.
        /// </exception>
        public DataTable ExecuteQuery(ConnectionProperties connectionProperties, Query query, Tuple<string, string> credentials, CommandBehavior commandBehavior, int previewLimit, bool wrapException = true)
        {
            // The command is created and opened before the try block, so exceptions from these two
            // steps reach the caller unwrapped.
            var command = _factory.CreateCommand(connectionProperties, query, _evaluatorService.Evaluate, dataParams: null, resourceLocator: _resourceLocator, credentials: credentials);
            command.Connection.Open();
            try
            {
                var columns = new List<DataColumn>();
                var data = new List<DataRow>();
                using (var reader = command.ExecuteReader(commandBehavior))
                {
                    // Read() is evaluated before the limit checks. With previewLimit 3 and 10
                    // rows, three rows are stored; on the fourth pass Read() consumes row 4, and
                    // then i < 3 ends the loop. A previewLimit of zero or less stores no rows.
                    for (var i = 0; reader.Read() && previewLimit > 0 && i < previewLimit; i++)
                    {
                        var rowValues = new List<object>();
                        for (var j = 0; j < reader.FieldCount; j++)
                        {
                            // Column metadata is gathered only while the first row is read. A null
                            // field type is recorded as System.Object.
                            if (data.Count == 0)
                                columns.Add(new DataColumn(reader.GetName(j), (reader.GetFieldType(j) ?? typeof(object)).ToString()));

                            rowValues.Add(reader.GetValue(j));
                        }

                        data.Add(new DataRow(rowValues.ToArray()));
                    }

                    // When no row was stored (an empty result or a non-positive limit), the
                    // columns come from the reader's field metadata, so the caller still gets a
                    // schema.
                    if (columns.Count == 0)
                    {
                        columns.AddRange(GetColumnsFromSingleResultReader(reader));
                    }
                }

                return new DataTable(columns, data);
            }
            catch (Exception ex)
            {
                // With wrapException false, the bare throw rethrows the original exception with
                // its stack trace preserved.
                if (wrapException)
                    throw new DataSourceException(DataSourceException.Codes.ExecuteQueryError, ex);
                throw;
            }
            finally
            {
                // Runs on success and on failure, so the opened connection is closed either way.
                command.Connection.Close();
            }
        }

        /// <summary>
        /// Gets the SQL query schema.
        /// </summary>
        /// <param name="connectionProperties">The connection properties.</param>
        /// <param name="query">The query.</param>
        /// <param name="credentials">The credentials as Item1 - user name, Item2 - password.</param>
        /// <exception cref="DataSourceException">
        /// Throws the <see cref="DataSourceException"/>.
        /// </exception>
        public IEnumerable<DataColumn> GetQuerySchema(
            ConnectionProperties connectionProperties, Query query, Tuple<string, string> credentials)
        {
            var command = _factory.CreateCommand(connectionProperties, query, _evaluatorService.Evaluate, dataParams: null, resourceLocator: _resourceLocator, credentials: credentials);
            command.Connection.Open();
            try
            {
                var columns = new List<DataColumn>();
                // SingleRow is requested by default; for the OLEDB provider, when the command has
                // parameters, SingleResult is requested instead.
                var behavior = CommandBehavior.SingleRow;
                if (connectionProperties.DataProvider == OleDbProvider && command.Parameters.Count > 0)
                    behavior = CommandBehavior.SingleResult;
                using (var reader = command.ExecuteReader(behavior))
                {
                    // Only field names and types are read here; no row values are collected.
                    columns.AddRange(GetColumnsFromSingleResultReader(reader));
                }

                return columns;
            }
            catch (Exception ex)
            {
                // Unlike ExecuteQuery, every failure inside the try is wrapped, with no opt-out.
                throw new DataSourceException(DataSourceException.Codes.ExecuteQueryError, ex);
            }
            finally
            {
                command.Connection.Close();
            }
        }

        /// <summary>
        /// Gets stored procedure parameters.
        /// </summary>
        /// <param name="connectionProperties">The connection properties.</param>
        /// <param name="spName">The stored procedure name.</param>
        /// <param name="credentials">The credentials as Item1 - user name, Item2 - password.</param>
        /// <param name="timeout">The query timeout.</param>
        /// <exception cref="DataSourceException">
        /// Throws the <see cref="DataSourceException"/>.
        /// </exception>
        public IEnumerable<DbParameter> GetStoredProcedureParameters(
            ConnectionProperties connectionProperties, string spName, Tuple<string, string> credentials, int? timeout)
        {
            // The using blocks dispose both the connection and the command, including on the early
            // return inside.
            using (var conn = _factory.CreateConnection(connectionProperties, _evaluatorService.Evaluate, _resourceLocator, credentials))
            {
                conn.Open();
                using (var command = conn.CreateCommand())
                {
                    command.CommandText = spName;
                    command.CommandType = CommandType.StoredProcedure;
                    if (timeout.HasValue)
                    {
                        command.CommandTimeout = timeout.Value;
                    }

                    var provider = _factory.GetFactory(connectionProperties.DataProvider);
                    var commandBuilder = provider.CreateCommandBuilder();
                    if (commandBuilder != null)
                    {
                        // Providers such as SqlClient expose DeriveParameters as a public static
                        // method on their own command builder type, not on DbCommandBuilder, so it
                        // is located by reflection. If it is absent, the method falls through to
                        // the empty result.
                        var deriveMethod = commandBuilder.GetType().GetMethod("DeriveParameters", BindingFlags.Public | BindingFlags.Static);
                        if (deriveMethod != null)
                        {
                            try
                            {
                                deriveMethod.Invoke(null, new object[] { command });
                            }
                            catch (TargetInvocationException ex)
                            {
                                // Unwrapping the exception lets callers see the provider's own
                                // exception rather than the reflection wrapper.
                                throw ex.InnerException;
                            }

                            // Parameters with a null name, or whose name contains RETURN_VALUE
                            // (ordinal, case-sensitive), are dropped. ToList materialises the
                            // result before the command and connection are disposed.
                            return command.Parameters.OfType<DbParameter>().Where(x => x.ParameterName != null && x.ParameterName.IndexOf("RETURN_VALUE", StringComparison.Ordinal) < 0).ToList();
                        }
                    }
                }
            }

            // Reached when the provider factory yields no command builder, or when its type has no
            // public static DeriveParameters.
            return Enumerable.Empty<DbParameter>();
        }

        private static IEnumerable<DataColumn> GetColumnsFromSingleResultReader(DbDataReader reader)
        {
            // The array is sized by FieldCount, so a reader with no fields gives an empty column
            // list.
            var result = new DataColumn[reader.FieldCount];
            for (var j = 0; j < reader.FieldCount; j++)
            {
                result[j] = new DataColumn(reader.GetName(j), reader.GetFieldType(j).ToString());
            }

            return result;
        }
    }
}
