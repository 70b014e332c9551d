/*
 * Discovers a dataset's result schema by running its query against the data source. A connection
 * is built from the connection properties, a command from the query and its parameters, and one
 * single-row execution yields the column names and types. The Result also lists the command's
 * parameters, with every type given as a TypeMap client type name such as "Integer". Commands of
 * the text provider carry no parameters here.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Security;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;
using static GrapeCity.QuaveRen.Rdl.Json.ReportJsonSerializer;
using static GrapeCity.QuaveRen.Web.Designer.Utilities.ParameterHelper;
using static GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionExtensions;
using DataSet = GrapeCity.QuaveRen.PageReportModel.DataSet;

namespace GrapeCity.QuaveRen.Web.Designer.Utilities
{
	static class SchemaProvider
	{
		public class Result
		{
			public Field[] fields;
			public Parameter[] parameters;
		}
		public class Field
		{
			public string name;
			public string type;
			public Field(string name, string type)
			{
				this.name = name;
				this.type = type;
			}
		}
		public class Parameter
		{
			public string name;
			public string type;
			public bool nullable;
			public Parameter(string name, string type, bool nullable)
			{
				this.name = name;
				this.type = type;
				this.nullable = nullable;
			}
		}

		public static Result GetSchema(IDataProvidersFactory factory, DataSource dataSource, DataSet dataSet, Uri baseResourcesUri = null)
		{
			var properties = dataSource.ConnectionProperties;
			// The upper-cased name is used for the adapter lookup and the OLEDB test, while the
			// factory is looked up with the name as given.
			var dpName = properties.DataProvider.ToUpperInvariant();
			var factoryObj = factory.GetFactory(properties.DataProvider);

			using (var connection = CreateConnection(factoryObj, properties, factory.GetAdapter(dpName)))
			{
				// A connection that can resolve resources but has no locator gets a
				// DefaultResourceLocator, rooted at baseResourcesUri when one is given, returning
				// each resource's Value.
				if (connection is IResourceLocatorEnabled locatorEnabled && locatorEnabled.ResourceLocator == null)
				{
					var resloc = new DefaultResourceLocator();
					if (baseResourcesUri != null)
						resloc.BaseUri = baseResourcesUri;
					locatorEnabled.ResourceLocator = x => resloc.GetResource(new ResourceInfo(x, ResourceType.Other)).Value;
				}
				// The connection is opened before the command is built, because deriving stored
				// procedure parameters goes through this connection.
				connection.Open();

				using (var cmd = CreateCommand(connection, factoryObj, dataSet))
				{
					// SingleRow suffices because only column metadata is read from the reader,
					// never its rows.
					var commandBehavior = CommandBehavior.SingleRow;
					//OLEDB with parameters require SingleResult behavior, otherwise it thows
					//"Unable to perform this operation while result set is open"
					if (dpName == "OLEDB" && cmd.Parameters.Count > 0)
					{
						commandBehavior = CommandBehavior.SingleResult;
					}
					using (var reader = cmd.ExecuteReader(commandBehavior))
					{
						var result = new Result()
						{
							fields = GetColumnsFromSingleResultReader(reader),
							parameters = GetCommandParameters(cmd)
						};
						return result;
					}
				}
			}
		}

		static DbConnection CreateConnection(DbProviderFactory dbFactory, ConnectionProperties properties, IDbConnectionAdapter adapter)
		{
			// The connect string is an expression evaluated to text. An adapter that supports it
			// sets the string; otherwise the ConnectionString property is used.
			var connection = dbFactory.CreateConnection();
			var connStr = properties.ConnectString.EvaluateAsString();
			if (adapter != null && adapter.IsSetConnectionStringSupported)
				adapter.SetConnectionString(connection, connStr);
			else
				connection.ConnectionString = connStr;
			return connection;
		}

		static DbCommand CreateCommand(DbConnection connection, DbProviderFactory dbFactory, DataSet dataSet)
		{
			var q = dataSet.Query;
			var command = connection.CreateCommand();
			if (command.Connection == null)
				command.Connection = connection;
			command.CommandText = q.CommandText.EvaluateAsString();
			command.CommandTimeout = q.Timeout;

			command.CommandType = MapCommandType(q.CommandType);
			// Text-provider commands get no parameters, and TableDirect queries get none either,
			// since the switch has no case for them.
			if (!(command is TextDbCommand))
			{
				switch (q.CommandType)
				{
					case QueryCommandType.Text:
						//Read parameters from declarations
						command.Parameters.AddRange(GetQueryParameters(dbFactory, dataSet).ToArray());
						break;
					case QueryCommandType.StoredProcedure:
						//Read parameters from declarations (if empty, try to find stored procedure parameters)
						var queryParameters = GetQueryParameters(dbFactory, dataSet).ToArray();
						// Declared parameters take precedence; derivation is tried only when the
						// query declares none.
						if (queryParameters.Length == 0)
						{
							queryParameters = GetStoredProcedureParameters(dbFactory, connection, (string)q.CommandText).ToArray();
						}
						command.Parameters.AddRange(queryParameters);
						break;
				}
			}
			return command;
		}

		static CommandType MapCommandType(QueryCommandType rdlCommandType)
		{
			switch (rdlCommandType)
			{
				case QueryCommandType.Text:
					return CommandType.Text;
				case QueryCommandType.TableDirect:
					return CommandType.TableDirect;
				case QueryCommandType.StoredProcedure:
					return CommandType.StoredProcedure;
			}
			// Any other enum value ends schema retrieval with an exception.
			throw new Exception("Unexpected QueryCommandType: " + rdlCommandType.ToString());
		}

		static Field[] GetColumnsFromSingleResultReader(DbDataReader reader)
		{
			var fields = new Field[reader.FieldCount];
			for (int i = 0; i < reader.FieldCount; i++)
			{
				fields[i] = new Field(reader.GetName(i), TypeMap.GetClientTypeName(reader.GetFieldType(i)));
			}
			return fields;
		}

		/// <summary>
		/// Text-provider commands report an empty array. Other commands report each parameter's
		/// name, client type and nullability in collection order.
		/// </summary>
		static Parameter[] GetCommandParameters(DbCommand cmd)
		{
			if (!(cmd is TextDbCommand))
			{
				var r = new Parameter[cmd.Parameters.Count];
				{
					DbParameter p;
					for (int i = 0; i < cmd.Parameters.Count; i++)
					{
						p = cmd.Parameters[i];
						r[i] = new Parameter(p.ParameterName, TypeMap.GetClientTypeName(p.DbType), p.IsNullable);
					}
				}
				return r;
			}
			return new Parameter[0];
		}
	}
}
