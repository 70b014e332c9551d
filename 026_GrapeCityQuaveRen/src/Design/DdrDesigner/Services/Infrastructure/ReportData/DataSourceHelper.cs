/*
 * Runs report queries against live data providers. Each method asks the provider factory for a
 * command or connection, passing a lambda that evaluates report expressions and optional
 * credentials. It then opens the connection, reads preview rows, column metadata or stored
 * procedure parameters, and closes the connection again. Failures while reading a query are
 * wrapped in DataSourceException with ExecuteQueryError.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.BI.Data.DataProviders;
using ConnectionProperties = GrapeCity.QuaveRen.PageReportModel.ConnectionProperties;
using Query = GrapeCity.QuaveRen.PageReportModel.Query;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
	internal class DataSourceHelper
	{
        private readonly IDataProvidersFactory _factory;
        private readonly IExpressionEvaluatorService _evaluatorService;
        private readonly ResourceLocator _resourceLocator;

        /// <summary>
        /// The optional locator is stored after the internal constructor has run, so it is null
        /// unless a caller passes one.
        /// </summary>
        public DataSourceHelper(IDataProvidersFactory dataProviders, IExpressionEvaluatorService evaluatorService, ResourceLocator resourceLocator = null)
            : this(dataProviders, evaluatorService)
        {
            this._resourceLocator = resourceLocator;
        }

        internal DataSourceHelper(IDataProvidersFactory factory, IExpressionEvaluatorService evaluatorService)
        {
            _factory = factory;
            // Callers may pass null here, and a default evaluator is made in its place.
            _evaluatorService = evaluatorService ?? ReportEval.MakeEvaluator(null);
        }

        public DataTable ExecuteQuery(ConnectionProperties connectionProperties, Query query, Tuple<string, string> credentials, System.Data.CommandBehavior commandBehavior, int previewLimit, bool wrapException = true)
        {
            DbCommand command = _factory.CreateCommand(connectionProperties, query, (x) => _evaluatorService.Evaluate(x), null, _resourceLocator, credentials);

            // Open sits before the try, so a failure to open propagates unwrapped and skips the
            // finally block.
            command.Connection.Open();
            try
            {
                List<DataColumn> columns = new List<DataColumn>();
                List<DataRow> rows = new List<DataRow>();
                using (var reader = command.ExecuteReader(commandBehavior))
                {
                    // Read runs before the limit test, so one row past the limit is consumed and
                    // dropped. With previewLimit 2, rows 1 and 2 are kept, and the third Read
                    // happens before readRow 2 fails the test. A limit of 0 or less keeps no row.
                    for (int readRow = 0; reader.Read() && (previewLimit > 0 && readRow < previewLimit); readRow++)
                    {
                        List<object> objectList = new List<object>();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            // Column metadata is collected only while the first row is read. A
                            // null field type becomes object, and types are stored by name, such
                            // as System.Int32.
                            if (rows.Count == 0)
                            {
                                var name = reader.GetName(i);
                                var type = reader.GetFieldType(i) ?? typeof(object);
                                columns.Add(new DataColumn(name, type.ToString()));
                            }
                            objectList.Add(reader.GetValue(i));
                        }

                        rows.Add(new DataRow(objectList.ToArray()));
                    }
                    // An empty result or a zero limit leaves no columns, so they are taken from
                    // the reader's metadata instead.
                    if (columns.Count == 0)
                    {
                        columns.AddRange(GetColumnsFromSingleResultReader(reader));
                    }
                }

                return new DataTable(columns, rows);
            }
            catch (Exception ex)
            {
                // When wrapException is false, the original exception is rethrown with its stack
                // intact.
                if (wrapException)
                {
                    throw new DataSourceException(DataSourceException.Codes.ExecuteQueryError, ex);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                command.Connection.Close();
            }
        }

		/// <summary>
		/// This value is compared with the connection's DataProvider by ordinal, case-sensitive
		/// equality.
		/// </summary>
		internal static string OleDbProvider = "OLEDB";

		public IEnumerable<DataColumn> GetQuerySchema(ConnectionProperties connectionProperties, Query query, Tuple<string, string> credentials)
		{
			DbCommand command = _factory.CreateCommand(connectionProperties,
				query,
				(x) => _evaluatorService.Evaluate(x), null, _resourceLocator,
				credentials);

			command.Connection.Open();
			try
			{
				// An OLE DB command with parameters runs with SingleResult, and any other command
				// runs with SingleRow. Either way, only column metadata is read.
				var cmdBehavior = (connectionProperties.DataProvider == OleDbProvider
                                   && command.Parameters.Count > 0)
									  ? System.Data.CommandBehavior.SingleResult
									  : System.Data.CommandBehavior.SingleRow;
                using (System.Data.Common.DbDataReader reader = command.ExecuteReader(cmdBehavior))
                {
                    // The helper returns a filled array, so the columns stay usable after the
                    // reader is disposed.
                    return GetColumnsFromSingleResultReader(reader);
                }
            }
            catch (Exception e)
            {
                throw new DataSourceException(DataSourceException.Codes.ExecuteQueryError, e);
            }
            finally
            {
                command.Connection.Close();
            }
        }

        /// <summary>
        /// Opens its own connection and builds a stored procedure command. It then looks up a
        /// public static DeriveParameters on the provider's command builder type by reflection and
        /// invokes it to fill the parameters. If there is no builder or no such method, it returns
        /// an empty sequence.
        /// </summary>
        public IEnumerable<DbParameter> GetStoredProcedureParameters(ConnectionProperties connectionProperties, string spName,
            Tuple<string, string> credentials, int? timeout)
        {
            using (DbConnection connection = _factory.CreateConnection(connectionProperties, (x) => _evaluatorService.Evaluate(x), _resourceLocator, credentials))
            {
                connection.Open();

                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = spName;
                    command.CommandType = System.Data.CommandType.StoredProcedure;

                    if (timeout.HasValue)
                    {
                        command.CommandTimeout = timeout.Value;
                    }

                    // CreateCommandBuilder may return null for providers that have no command
                    // builder.
                    DbCommandBuilder builder = _factory.GetFactory(connectionProperties.DataProvider).CreateCommandBuilder();

                    if(builder != null)
                    {
                        var method = builder.GetType().GetMethod("DeriveParameters",
                            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);

                        if(method != null)
                        {
                            try
                            {
                                method.Invoke(null, new object[] { command });
                            }
                            catch (System.Reflection.TargetInvocationException ex)
                            {
                                // Unwraps the reflection wrapper so callers see the provider's own
                                // exception.
                                throw ex.InnerException;
                            }
                            
                            // ToList runs before the command and connection are disposed. Names
                            // containing RETURN_VALUE, matched case-sensitively, are dropped, so
                            // @RETURN_VALUE and @Id leave only @Id.
                            return command.Parameters.OfType<DbParameter>()
                                .Where(x => x.ParameterName != null && x.ParameterName.IndexOf("RETURN_VALUE", StringComparison.Ordinal) < 0).ToList();
                        }                        
                    }                    
                }
            }

            return Enumerable.Empty<DbParameter>();
        }

        /// <summary>
        /// Builds one column per field from the reader's names and field type names, without
        /// reading any row.
        /// </summary>
        private static DataColumn[] GetColumnsFromSingleResultReader(System.Data.Common.DbDataReader reader)
        {
            var columns = new DataColumn[reader.FieldCount];
            for (int i = 0; i < reader.FieldCount; i++)
            {
                columns[i] = new DataColumn(reader.GetName(i), reader.GetFieldType(i).ToString());
            }
            return columns;
        }
    }
}
