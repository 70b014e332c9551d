/*
 * Builds database connections and commands for a report query through the provider factory named
 * by the connection's data provider. CreateCommand calls CreateConnection, which evaluates the
 * connection string and applies it through the provider's adapter when supported, then attaches a
 * resource locator and credentials. The command then gets its evaluated text, timeout and mapped
 * command type. Its parameters are bound either through the adapter or through the command's own
 * parameter collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using DataParameter = GrapeCity.Enterprise.Data.DataEngine.DataProcessing.DataParameter;

namespace GrapeCity.QuaveRen.Rendering
{
	/// <summary>
	/// Provides additional functionality related to the <see cref="IDataProvidersFactory"/> interface.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class DataProvidersFactoryExtensions
	{
		/// <summary>
		/// Creates a new command.
		/// Parameters from the specified collection are added to the command.
		/// </summary>
		/// <param name="locateDataSource">Function that returns the value of the 'LocateDataSource' property for the command being created.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static DbCommand CreateCommand(this IDataProvidersFactory dbFactories,
			ConnectionProperties connectionProperties, Query query, Func<ExpressionInfo, object> evalFunc, DataParameter[] dataParams,
			ResourceLocator resourceLocator, Tuple<string, string> credentials, Func<DataParameter[], object> locateDataSource = null)
		{
			var dataProvider = connectionProperties.DataProvider;
			var conn = dbFactories.CreateConnection(connectionProperties, evalFunc, resourceLocator, credentials);
			var adapter = dbFactories.GetAdapter(dataProvider);
			var command = conn.CreateCommand();
			// Attaches the connection only when the created command has none, leaving a connection
			// the provider already set untouched.
			if (command.Connection == null)
				command.Connection = conn;
			// The command text is an expression, so it is evaluated and cast; a non-string result
			// throws InvalidCastException.
			command.CommandText = (string)evalFunc(query.CommandText);
			command.CommandTimeout = query.Timeout;
			command.CommandType = MapCommandType(query.CommandType);
			// Each declared query parameter takes the supplied parameter with the same name
			// ignoring case, or else its own evaluated value. For example, query parameter "Year"
			// with supplied "year"=2020 uses 2020. Without declared parameters, the supplied array
			// is used as is.
			var queryDataParameters = (query.QueryParameters != null)
				? query.QueryParameters.Select(queryParameter =>
				{
					var dataParam = dataParams != null
						? dataParams.FirstOrDefault(p => string.Equals(p.Name, queryParameter.Name, StringComparison.OrdinalIgnoreCase))
						: default(DataParameter);
					// A null Name marks that no supplied parameter matched.
					return dataParam.Name != null
						? dataParam
						: new DataParameter(queryParameter.Name, evalFunc(queryParameter.Value));
				}).ToArray()
				: dataParams;
			// LocateDataSource may be not set for command - we shouldn't throw in this case - the command will work properly in most cases
			if (locateDataSource != null && command is IExDbCommand exDbCommand)
			{
				// The delegate captures the resolved parameters, so it locates the data source
				// with the same values the command is bound with.
				exDbCommand.LocateDataSource = () => locateDataSource(queryDataParameters);
			}

			// Binding happens only when the query declares parameters; supplied parameters alone
			// never reach the command, though they still feed LocateDataSource.
			if (query.QueryParameters != null && query.QueryParameters.Any())
				SetCommandParameters(queryDataParameters, command, adapter);
			return command;
		}

		/// <summary>
		/// Creates a new connection object and sets its connection string.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static DbConnection CreateConnection(this IDataProvidersFactory dbFactories,
			ConnectionProperties connectionProperties, Func<ExpressionInfo, object> evalFunc,
			ResourceLocator resourceLocator, Tuple<string, string> credentials)
		{
			var dataProvider = connectionProperties.DataProvider;
			var dbProviderFactory = dbFactories.GetFactory(dataProvider);
			var adapter = dbFactories.GetAdapter(dataProvider);
			// The provider name goes into the exception as its message argument.
			if (dbProviderFactory == null)
				throw new DataProcessingException(DataProcessingException.ErrorCodes.DataProviderNotFound, dataProvider);
			var conn = dbProviderFactory.CreateConnection();
			// A missing expression gives an empty connection string rather than failing.
			var connString = EvaluateExpressionAsString(connectionProperties.ConnectString, evalFunc);
			if (adapter != null && adapter.IsSetConnectionStringSupported)
				adapter.SetConnectionString(conn, connString);
			else
				conn.ConnectionString = connString;

			//set resource locator
			if (conn is IResourceLocatorEnabled connection)
				connection.ResourceLocator = x => resourceLocator.GetResource(new ResourceInfo(x, ResourceType.Data)).Value;

			// Credentials are ignored unless the adapter supports them.
			if (credentials != null && adapter != null && adapter.IsCredentialsSupported)
				adapter.SetCredentials(conn, credentials.Item1, credentials.Item2);
			return conn;
		}

		private static string EvaluateExpressionAsString(ExpressionInfo expression, Func<ExpressionInfo, object> evalFunc)
		{
			if (expression == null)
				return String.Empty;
			// Constants are evaluated directly, so evalFunc may be null for them; a null constant
			// becomes an empty string.
			if (expression.IsConstant)
			{
				object value = expression.EvalConst(false);
				if (value == null)
					value = String.Empty;
				return value.ToString();
			}
			// Without evalFunc a non-constant yields empty; Convert.ToString also turns a null
			// result into empty.
			return evalFunc == null ? String.Empty : Convert.ToString(evalFunc(expression));
		}

		private static CommandType MapCommandType(QueryCommandType rdlCommandType)
		{
			switch (rdlCommandType)
			{
				case QueryCommandType.Text:
					return CommandType.Text;
				case QueryCommandType.TableDirect:
					return CommandType.TableDirect;
				case QueryCommandType.StoredProcedure:
					return CommandType.StoredProcedure;
				default:
					// Any value outside the three mapped members throws.
					throw new Exception("Unexpected QueryCommandType: " + rdlCommandType.ToString());
			}
		}

		private static void SetCommandParameters(IEnumerable<DataParameter> queryParameters, DbCommand command, IDbConnectionAdapter adapter)
		{
			// For adapters that bind parameters themselves, duplicate names are dropped and the
			// first occurrence is kept. For example, Id=1, Name=x, Id=2 gives Id=1, Name=x. Names
			// compare case-sensitively, so Id and ID both pass.
			if (adapter is IDbCommandParametersAdapter someAdapter)
			{
				var paramCollection = new List<DbCommandParameter>();
				// Note some providers don't tolerate duplicate parameters, so we need to filter these out
				foreach (var queryParameter in queryParameters)
				{
					if (!paramCollection.Any(p => p.Name == queryParameter.Name))
					{
						paramCollection.Add(new DbCommandParameter(queryParameter.Name, queryParameter.Value));
					}
				}

				someAdapter.SetParameters(paramCollection, command);
			}
			else
			{
				// Protect against Parameters implementations that don't support Clear
				try
				{
					// Clearing first leaves only the query's parameters on the command. If Clear
					// or Add throws NotSupportedException, the rest of the binding is skipped
					// without error.
					command.Parameters.Clear();
					foreach (var queryParameter in queryParameters)
					{
						var par = command.CreateParameter();
						par.ParameterName = queryParameter.Name;
						// Null values become DBNull.Value, the ADO.NET marker for a database NULL.
						par.Value = queryParameter.Value ?? DBNull.Value;
						command.Parameters.Add(par);

					}
				}
				catch (NotSupportedException) { }
			}
		}

	}
}
