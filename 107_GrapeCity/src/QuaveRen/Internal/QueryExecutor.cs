/*
 * Runs report data-source queries through a provider factory and turns the results into readers,
 * preview tables, column schemas or stored-procedure parameters. The query-running paths first
 * pass the command text and connection string through the expression evaluator (EvaluateQuery,
 * EvaluateConnectionProperties), then ask _factory for a command and open its connection
 * themselves. GetReader leaves that connection open for the caller's reader, while ExecuteQuery
 * and GetQuerySchema close it before returning. Errors raised while executing are mostly rethrown
 * as DataSourceException with ExecuteQueryError. Schema extraction recurses into fields whose type
 * is IDataReader, giving nested column schemas.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.AR.Data;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.Expressions;
using MEval = GrapeCity.QuaveRen.Core.Rendering.ReportEval;
using IEval = GrapeCity.QuaveRen.Core.Rendering.IExpressionEvaluatorService;
using DataColumn = GrapeCity.QuaveRen.Extensibility.Data.DataColumn;
using DataRow = GrapeCity.QuaveRen.Extensibility.Data.DataRow;
using DataTable = GrapeCity.QuaveRen.Extensibility.Data.DataTable;

namespace GrapeCity.QuaveRen.Internal
{
    internal class QueryExecutor
    {
        private readonly IDataProvidersFactory _factory;
        private readonly ResourceLocator _resourceLocator;
        /// <summary>
        /// Used both to rewrite query and connection text before a command is built and, through a
        /// delegate, by the factory when it creates commands.
        /// </summary>
        private readonly IEval _evaluatorService;

        /// <summary>
        /// Chaining runs the internal constructor first, so the factory and evaluator are set
        /// before the optional locator is stored.
        /// </summary>
        public QueryExecutor(IDataProvidersFactory dataProviders, IEval evaluatorService, ResourceLocator resourceLocator = null) : this(dataProviders, evaluatorService)
        {          
            _resourceLocator = resourceLocator;
        }

        // do not immediately publish this constructor use the one above 
        internal QueryExecutor(IDataProvidersFactory factory, IEval evaluatorService)
        {
            _factory = factory;
            // A null evaluator is replaced by the default one from MEval, so the Evaluate calls in
            // this class have a service to call.
            _evaluatorService = evaluatorService ?? MEval.MakeEvaluator(null);
        }

        /// <summary>
        /// Only the command text, connection string and provider name are taken from the data
        /// source; other Query and ConnectionProperties members keep their defaults.
        /// </summary>
        public IDbCommand CreateCommand(GrapeCity.QuaveRen.Data.DbDataSource dataSource, Tuple<string, string> credentials)
        {
            Query mQuery = new Query
            {
                CommandText = dataSource.CommandText
            };
            ConnectionProperties mConnectionProperties = new ConnectionProperties
            {
                ConnectString = dataSource.ConnectionString,
                DataProvider = dataSource.ProviderName
            };
            return CreateCommand(mConnectionProperties, mQuery, credentials);
        }

        public IDbCommand CreateCommand(ConnectionProperties connectionProperties, Query query, Tuple<string,string> credentials)
        {
            var mQuery = EvaluateQuery(query);
            var mConnectionProperties = EvaluateConnectionProperties(connectionProperties);
            // The factory gets a delegate that forwards to this instance's evaluator, together
            // with the resource locator and the credentials.
            return _factory.CreateCommand(mConnectionProperties, mQuery, x => this._evaluatorService.Evaluate(x), null,
                _resourceLocator, credentials);
        }

        /// <summary>
        /// The caller owns the returned reader and must dispose it. The returned flag tells both
        /// finally blocks whether to release the connection and the command.
        /// </summary>
        public IDataReader GetReader(ConnectionProperties connectionProperties, Query query, Tuple<string,string> credentials)
        {
            // The command is disposed here only when no reader is returned.
            var cmd = CreateCommand(connectionProperties, query, credentials);
            var returned = false;
            try
            {
                // Opening happens outside the inner try, so an open failure is not wrapped in
                // DataSourceException, but the outer finally still disposes the command.
                cmd.Connection.Open();
                try
                {
                    // The connection stays open for the returned reader; closing the reader
                    // closes the connection.
                    var reader = cmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
                    returned = true;
                    return reader;
                }
                catch (Exception e)
                {
                    // Any execution failure is reported as ExecuteQueryError, with the provider's
                    // exception kept as the inner exception.
                    throw new DataSourceException(DataSourceException.Codes.ExecuteQueryError, e);
                }
                finally
                {
                    if (!returned)
                        cmd.Connection.Close();
                }
            }
            finally
            {
                if (!returned)
                    cmd.Dispose();
            }
        }

       
        /// <summary>
        /// Reads at most previewLimit rows into an in-memory table; a previewLimit of zero or less
        /// yields no rows, only columns.
        /// </summary>
        public DataTable ExecuteQuery(ConnectionProperties connectionProperties, Query query, Tuple<string,string> credentials, CommandBehavior commandBehavior, int previewLimit, bool wrapException = true)
        {
            var mQuery = EvaluateQuery(query);
            var mConnectionProperties = EvaluateConnectionProperties(connectionProperties);
            var cmd = _factory.CreateCommand(mConnectionProperties, mQuery, x => this._evaluatorService.Evaluate(x), null,
                _resourceLocator, credentials);
            cmd.Connection.Open();
            try
            {
                List<DataColumn> columns = new List<DataColumn>();
                List<DataRow> rows = new List<DataRow>();
                using (var reader = cmd.ExecuteReader(commandBehavior))
                {
                    // Read is called before the limit is checked, so one extra row is consumed.
                    // With previewLimit 2 and 5 rows: rows 1 and 2 are added, row 3 is read, count
                    // 2 fails the check, and the table holds 2 rows.
                    for (int count = 0; reader.Read() && (previewLimit > 0 && count < previewLimit); count++)
                    {
                        List<object> rowCells = new List<object>();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            // Column metadata is captured only while the first row is being read,
                            // so each field is added once.
                            if (rows.Count == 0)
                            {
                                string fieldName = reader.GetName(i);
                                // A field with no reported type is recorded as System.Object;
                                // names are stored as full type names such as System.Int32.
                                Type fieldType = reader.GetFieldType(i) ?? typeof(object);
                                columns.Add(new DataColumn(fieldName, fieldType.ToString()));
                            }

                            rowCells.Add(reader.GetValue(i));
                        }

                        rows.Add(new DataRow(rowCells.ToArray()));
                    }

                    // No rows were read (empty result or previewLimit of zero or less), so the
                    // columns come from reader metadata instead; that helper may advance the
                    // reader if a field is itself a reader.
                    if (columns.Count == 0)
                    {
                        columns.AddRange(
                            GetColumnsFromSingleResultReader(reader).Select(x => new DataColumn(x.Name,
                                x.DataType.ToString())));
                    }
                }

                return new DataTable(columns, rows);
            }
            catch (Exception e)
            {
                // With wrapException false the original exception is rethrown unchanged, keeping
                // its stack trace.
                if (wrapException)
                {
                    throw new DataSourceException(DataSourceException.Codes.ExecuteQueryError, e);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // Runs whether or not the query succeeded; the reader has already been disposed by
                // the using block.
                cmd.Connection.Close();
            }
        }

        public QuerySchema GetQuerySchema(ConnectionProperties connectionProperties, Query query, Tuple<string,string> credentials)
        {
            var mConnectionProperties = EvaluateConnectionProperties(connectionProperties);
            var mQuery = EvaluateQuery(query);
            var cmd = _factory.CreateCommand(mConnectionProperties, mQuery, x => this._evaluatorService.Evaluate(x), null,
                _resourceLocator, credentials);
            cmd.Connection.Open();
            try
            {
                // The provider name is compared with OleDbProvider by ordinal, case-sensitive
                // string equality, so a different casing takes the non-OLE DB path.
                return GetSchema(cmd, connectionProperties.DataProvider == OleDbProvider);
            }
            catch (TypeInitializationException)
            {
                // Type-load and assembly-load failures pass through unwrapped, while every other
                // exception becomes ExecuteQueryError.
                throw;
            }
            catch (FileLoadException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new DataSourceException(DataSourceException.Codes.ExecuteQueryError, e);
            }
            finally
            {
                cmd.Connection.Close();
            }
        }

        #region ParameterEvaluation

        /// <summary>
        /// Only CommandText goes through the evaluator; CommandType, DataSourceName and Timeout are
        /// copied as they are into a new Query, leaving the source untouched.
        /// </summary>
        internal Query EvaluateQuery(Query sourceQuery)
        {
            if (_evaluatorService == null)
                return sourceQuery;
            return new Query
            {
                CommandText = _evaluatorService.Evaluate(sourceQuery.CommandText).ToString(),
                CommandType = sourceQuery.CommandType,
                DataSourceName = sourceQuery.DataSourceName,
                Timeout = sourceQuery.Timeout,
            };
        }

        /// <summary>
        /// Only ConnectString is evaluated; the other copied members keep their source values.
        /// </summary>
        internal ConnectionProperties EvaluateConnectionProperties(ConnectionProperties sourceConnectionProperties)
        {
            if (_evaluatorService == null)
                return sourceConnectionProperties;
            return new ConnectionProperties
            {
                ConnectString = _evaluatorService.Evaluate(sourceConnectionProperties.ConnectString).ToString(),
                IntegratedSecurity = sourceConnectionProperties.IntegratedSecurity,
                ConnectStringType = sourceConnectionProperties.ConnectStringType,
                DataProvider = sourceConnectionProperties.DataProvider,
                Prompt = sourceConnectionProperties.Prompt,
            };
        }
        #endregion

        #region SchemaQuerying

        /// <summary>
        /// Schema of a single result set: the columns it returns.
        /// </summary>
        protected sealed class SingleResultSchema : QuerySchema
        {
            public ReadOnlyCollection<ColumnSchema> Fields { get; private set; }

            public SingleResultSchema(ColumnSchema[] fields)
            {
                // ReadOnlyCollection wraps the given array rather than copying it, so later writes
                // to that array would show through Fields.
                Fields = new ReadOnlyCollection<ColumnSchema>(fields);
            }
        }

        /// <summary>
        /// A single column with its name and data type.
        /// </summary>
        protected class SimpleColumnSchema : ColumnSchema
        {
            public string Name { get; private set; }

            public Type DataType { get; private set; }

            public SimpleColumnSchema(string name, Type dataType)
            {
                Name = name;
                DataType = dataType;
            }
        }

        /// <summary>
        /// A column that holds a nested column set; each item in Fields
        /// corresponds to a single column of the nested set.
        /// </summary>
        protected sealed class NestedColumnSchema : SimpleColumnSchema
        {
            /// <summary>
            /// Fields holds the columns of the nested reader; DataType is the field type passed in
            /// by the caller.
            /// </summary>
            public NestedColumnSchema(string name, Type dataType, IReadOnlyCollection<ColumnSchema> fields) : base(name, dataType)
            {
                Fields = fields;
            }

            public IReadOnlyCollection<ColumnSchema> Fields { get; }
        }

        /// <summary>
        /// Extracts the column schema of the query executed by the command.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="isOleDb"></param>
        /// <returns></returns>
        public static QuerySchema GetSchema(IDbCommand cmd, bool isOleDb)
        {
            IDataReader reader;
            if (isOleDb)
            {
                // For OLE DB with parameters the reader is opened with SingleResult; without
                // parameters, and for every other provider, SingleRow is used.
                var behavior = cmd.Parameters.Count > 0
                    ? CommandBehavior.SingleResult
                    : CommandBehavior.SingleRow;
                reader = cmd.ExecuteReader(behavior);
            }
            else
            {
                reader = cmd.ExecuteReader(CommandBehavior.SingleRow);
            }
            try
            {
                return new SingleResultSchema(GetColumnsFromSingleResultReader(reader));
            }
            finally
            {
                reader?.Dispose();
            }
        }

        /// <summary>
        /// Retrieves the parameters of a stored procedure.
        /// </summary>
        /// <param name="connectionProperties"></param>
        /// <param name="spName"></param>
        /// <param name="credentials"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public IEnumerable<DbParameter> GetStoredProcedureParameters(ConnectionProperties connectionProperties, string spName, Tuple<string, string> credentials, int? timeout)
        {
            var mConnectionProperties = EvaluateConnectionProperties(connectionProperties);
            using (var conn = _factory.CreateConnection(mConnectionProperties, null, _resourceLocator, credentials))
            {
                conn.Open();

                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = spName;
                    cmd.CommandType = CommandType.StoredProcedure;
                    if (timeout != null)
                        cmd.CommandTimeout = timeout.Value;
                    // The provider's command builder is searched by reflection for a public static
                    // DeriveParameters method on its concrete type.
                    var builder = _factory.GetFactory(connectionProperties.DataProvider).CreateCommandBuilder();
                    if (builder != null)
                    {
                        var meth = builder.GetType().GetMethod("DeriveParameters", BindingFlags.Static | BindingFlags.Public);
                        if (meth != null)
                        {
                            try
                            {
                                // Invoking DeriveParameters with the command fills cmd.Parameters
                                // from the stored procedure's definition on the open connection.
                                meth.Invoke(null, new[] { cmd });
                            }
                            catch (TargetInvocationException e)
                            {
                                // Reflection wraps the provider's exception, so the inner
                                // exception is rethrown to surface the provider's own error.
                                throw e.InnerException ?? e;
                            }

                            // Parameters whose name contains RETURN_VALUE are dropped. A null name
                            // gives a null index, and null < 0 is false, so unnamed parameters are
                            // dropped too. ToList builds the result before the command and
                            // connection are disposed.
                            return cmd.Parameters.OfType<DbParameter>().Where(x => x.ParameterName?.IndexOf("RETURN_VALUE", StringComparison.Ordinal) < 0).ToList();
                        }
                    }
                }
            }

            // Reached when the provider has no command builder or its builder has no static
            // DeriveParameters method.
            return Enumerable.Empty<DbParameter>();
        }

        /// <summary>
        /// Returns one schema entry per field, in field order, recursing into fields whose type is
        /// IDataReader.
        /// </summary>
        private static ColumnSchema[] GetColumnsFromSingleResultReader(IDataReader reader)
        {

            bool first = true;
            ColumnSchema[] fields = new ColumnSchema[reader.FieldCount];
            for (int i = 0; i < reader.FieldCount; i++)
            {
                Type type = reader.GetFieldType(i);
                string currentFieldName = reader.GetName(i);
                if (type == typeof(IDataReader))
                {
                    // The reader is advanced once, before the first nested field, so GetData can
                    // return nested readers from the current row. Example: fields Id(int),
                    // A(IDataReader), B(IDataReader) give one Read, then both nested readers come
                    // from that row. The result of Read is not checked.
                    if (first)
                    {
                        reader.Read();
                        first = false;
                    }
                    var subReader = reader.GetData(i);
                    fields[i] = new NestedColumnSchema(currentFieldName, type, GetColumnsFromSingleResultReader(subReader));
                }
                else
                {
                    fields[i] = new SimpleColumnSchema(currentFieldName, type);
                }
            }

            return fields;
        }
        #endregion
        /// <summary>
        /// Compared against ConnectionProperties.DataProvider in GetQuerySchema to choose the OLE
        /// DB reader behavior in GetSchema.
        /// </summary>
        internal static string OleDbProvider = "OLEDB";
    }
}
