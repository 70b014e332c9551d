/*
 * Runs dataset queries for the designer through pluggable data providers: a capped preview of
 * rows, the column schema of a query, and the parameters of a stored procedure. Each public method
 * builds its command or connection through the provider factory, passing a callback that evaluates
 * expressions with the shared evaluator, plus the optional resource locator and the credentials.
 * Column schemas come from GetColumnsFromSingleResultReader, which recurses into nested readers to
 * build a tree of fields. Failures are mostly rethrown as DataSourceException, except where the
 * caller asks for the raw exception.
 */
using GrapeCity.BI.Data.DataProviders;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    internal class DataSourceHelper
    {
        internal static string OleDbProvider = "OLEDB";
        private readonly IDataProvidersFactory _factory;
        private readonly IExpressionEvaluatorService _evaluatorService;
        private readonly ResourceLocator _resourceLocator;
        /// <summary>
        /// Chains to the internal constructor and then stores the locator; the internal constructor
        /// on its own leaves _resourceLocator null.
        /// </summary>
        public DataSourceHelper(IDataProvidersFactory dataProviders, IExpressionEvaluatorService evaluatorService, ResourceLocator resourceLocator = null)
            : this(dataProviders, evaluatorService)
        {
            _resourceLocator = resourceLocator;
        }

        internal DataSourceHelper(IDataProvidersFactory factory, IExpressionEvaluatorService evaluatorService)
        {
            _factory = factory;
            // A null evaluator is replaced by a fresh one, so the evaluate callbacks passed to the
            // factory always have a target.
            _evaluatorService = evaluatorService ?? ReportEval.MakeEvaluator();
        }

        public Extensibility.Data.DataTable ExecuteQuery(ConnectionProperties connectionProperties, Query query, Tuple<string, string> credentials,
            CommandBehavior commandBehavior, int previewLimit, bool wrapException = true)
        {
            var cmd = _factory.CreateCommand(connectionProperties, query, x => _evaluatorService.Evaluate(x), null, _resourceLocator, credentials);
            // The connection opens before the try, so a failure here is not wrapped and the
            // finally block that closes it does not run.
            cmd.Connection.Open();
            try
            {
                var columns = new System.Collections.Generic.List<Extensibility.Data.DataColumn>();
                var rows = new System.Collections.Generic.List<Extensibility.Data.DataRow>();

                using (var reader = cmd.ExecuteReader(commandBehavior))
                {
                    // reader.Read() is tested first, so the loop advances the reader once more
                    // before the limit stops it: with previewLimit 2 it stores two rows and calls
                    // Read a third time; with 0 or less it stores none.
                    for (var i = 0; reader.Read() && previewLimit > 0 && i < previewLimit; i++)
                    {
                        var row = new System.Collections.Generic.List<object>();
                        for (var j = 0; j < reader.FieldCount; j++)
                        {
                            // Columns are built only while the first row is read, because rows is
                            // still empty then; later rows add only values.
                            if (rows.Count == 0)
                            {
                                var name = reader.GetName(j);
                                // A null field type falls back to object, and the type is stored
                                // by its name string rather than as a Type.
                                var type = reader.GetFieldType(j) ?? typeof(object);
                                columns.Add(new Extensibility.Data.DataColumn(name, type.ToString()));
                            }

                            row.Add(reader.GetValue(j));
                        }
                        rows.Add(new Extensibility.Data.DataRow(row.ToArray()));
                    }

                    // with stored procedure having single query statement, this is triggered, e.g.
                    // create procedure GetQueryView(in v_schema varchar(10))
                    // BEGIN
                    // 	SELECT tablename
                    // 	FROM pg_tables
                    // 	WHERE schemaname = v_schema;
                    // END;
                    if (columns.Count == 0)
                    {
                        // Used only when no rows were read; it may call Read itself to reach a
                        // nested reader.
                        columns.AddRange(GetColumnsFromSingleResultReader(reader).Select(x => new Extensibility.Data.DataColumn(x.Name, x.DataType.ToString())));
                    }
                }

                return new Extensibility.Data.DataTable(columns, rows);
            }
            catch (Exception ex)
            {
                if (wrapException)
                {
                    // Wraps everything thrown inside the try, including reader errors, under the
                    // ExecuteQueryError code.
                    throw new DataSourceException(DataSourceException.Codes.ExecuteQueryError, ex);
                }

                throw;
            }
            finally
            {
                // Runs after the reader's using block has disposed it, for both success and
                // failure.
                cmd.Connection.Close();
            }
        }

        public ISchemaView GetQuerySchema(ConnectionProperties connectionProperties, Query query, Tuple<string, string> credentials)
        {
            var cmd = _factory.CreateCommand(connectionProperties, query, x => _evaluatorService.Evaluate(x), null, _resourceLocator, credentials);
            cmd.Connection.Open();
            try
            {
                // OLEDB connections get a different command behavior in GetSchema when the query
                // has parameters.
                return GetSchema(cmd, connectionProperties.DataProvider == OleDbProvider);
            }
            catch (TypeInitializationException)
            {
                // see https://github.com/mono/SQLitePCL.raw/issues/100
                // sqlite3 native library is probably not supported by this architecture/platform
                // Let UI handle this specially.
                throw;
            }
            catch (FileLoadException)
            {
                // Rethrown unwrapped so the caller sees a load failure directly, not as an
                // ExecuteQueryError.
                throw;
            }
            catch (Exception ex)
            {
                throw new DataSourceException(DataSourceException.Codes.ExecuteQueryError, ex);
            }
            finally
            {
                cmd.Connection.Close();
            }
        }

        public static ISchemaView GetSchema(IDbCommand cmd, bool isOleDb)
        {
            // For example, OLEDB with one parameter reads with SingleResult, while OLEDB with no
            // parameters, or any other provider, reads with SingleRow.
            var behavior = isOleDb && cmd.Parameters.Count > 0 ? CommandBehavior.SingleResult : CommandBehavior.SingleRow;
            using (var reader = cmd.ExecuteReader(behavior))
            {
                return new SchemaView(GetColumnsFromSingleResultReader(reader));
            }
        }

        public IEnumerable<DbParameter> GetStoredProcedureParameters(ConnectionProperties connectionProperties, string spName,
            Tuple<string, string> credentials, int? timeout)
        {
            // Unlike the query methods, this one has no catch, so provider errors reach the caller
            // unwrapped.
            using (var conn = _factory.CreateConnection(connectionProperties, x => _evaluatorService.Evaluate(x), _resourceLocator, credentials))
            {
                conn.Open();
                using (var command = conn.CreateCommand())
                {
                    command.CommandText = spName;
                    command.CommandType = CommandType.StoredProcedure;
                    if (timeout.HasValue)
                        command.CommandTimeout = timeout.Value;
                    var builder = _factory.GetFactory(connectionProperties.DataProvider)
                      .CreateCommandBuilder();

                    if (builder != null)
                    {
                        // DbCommandBuilder declares no DeriveParameters, so the provider's builder
                        // type is searched by reflection for a public static one that takes the
                        // command.
                        var deriveMethod = builder.GetType().GetMethod("DeriveParameters", BindingFlags.Public | BindingFlags.Static);
                        if (deriveMethod != null)
                        {
                            try
                            {
                                deriveMethod.Invoke(null, new object[] { command });
                            }
                            catch (TargetInvocationException ex)
                            {
                                // Reflection wraps the provider's exception; rethrowing the inner
                                // one shows the caller the real error.
                                throw ex.InnerException ?? ex;
                            }
                            // Drops unnamed parameters and any whose name contains "RETURN_VALUE"
                            // (ordinal, case-sensitive). ToList copies the result before the
                            // command and connection are disposed.
                            return command.Parameters.OfType<DbParameter>().Where(x => x.ParameterName != null && x.ParameterName.IndexOf("RETURN_VALUE", StringComparison.Ordinal) < 0).ToList();
                        }
                    }
                }
            }
            // Reached when the provider has no command builder or the builder has no
            // DeriveParameters.
            return Enumerable.Empty<DbParameter>();
        }

        /// <summary>
        /// Returns one field per column, in column order. A column whose type is IDataReader
        /// becomes an array field whose children come from a recursive call on that nested reader.
        /// </summary>
        private static ISchemaField[] GetColumnsFromSingleResultReader(IDataReader reader)
        {
            var first = true;
            var fieldSchema = new ISchemaField[reader.FieldCount];
            for (var i = 0; i < reader.FieldCount; i++)
            {
                var fieldType = reader.GetFieldType(i);
                var fieldName = reader.GetName(i);

                if (fieldType == typeof(IDataReader))
                {
                    if (first)
                    {
                        // GetData needs a current row, so the first row is read once, at the first
                        // nested column only; later nested columns reuse that row.
                        reader.Read();
                        first = false;
                    }
                    var nestedReader = reader.GetData(i);
                    fieldSchema[i] = new SchemaArrayField(fieldName, fieldType, GetColumnsFromSingleResultReader(nestedReader));
                }
                else
                {
                    fieldSchema[i] = new SchemaField(fieldName, fieldType);
                }
            }

            return fieldSchema;
        }

        /// <summary>
        /// The ReadOnlyCollection wraps the given array without copying it.
        /// </summary>
        protected sealed class SchemaView : ISchemaView
        {
            public SchemaView(ISchemaField[] fields)
            {
                Fields = new System.Collections.ObjectModel.ReadOnlyCollection<ISchemaField>(fields);
            }

            public System.Collections.ObjectModel.ReadOnlyCollection<ISchemaField> Fields { get; private set; }
        }

        protected class SchemaField : ISchemaField
        {
            public SchemaField(string name, Type dataType)
            {
                Name = name;
                DataType = dataType;
            }

            public string Name { get; private set; }

            public Type DataType { get; private set; }
        }

        /// <summary>
        /// Holds the child fields of a column that contains a nested reader, so a schema can nest
        /// to any depth.
        /// </summary>
        protected sealed class SchemaArrayField : SchemaField, ISchemaArrayField
        {
            public SchemaArrayField(string name, Type dataType, System.Collections.Generic.IReadOnlyCollection<ISchemaField> fields)
                : base(name, dataType)
            {
                Fields = fields;
            }

            public System.Collections.Generic.IReadOnlyCollection<ISchemaField> Fields { get; }
        }
    }
}
