/*
 * Opens a connection for a report data source, runs the data set's query once and reports the
 * result columns and command parameters with client type names. GetSchema drives the sequence:
 * CreateConnection builds the connection, CreateCommand sets text, timeout, type and parameters,
 * and the reader's columns and the command's parameters are mapped through TypeMap into a Result.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.PageReportModel;
using DataSet = GrapeCity.QuaveRen.PageReportModel.DataSet;
using TextDbCommand = GrapeCity.BI.Data.DataProviders.TextProvidersBase.TextDbCommand;

namespace GrapeCity.QuaveRen.Web.Designer.Utilities
{
    static class SchemaProvider
    {
        /// <summary>
        /// Shape returned to the designer: one Field per result column and one Parameter per
        /// command parameter.
        /// </summary>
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
            // The upper-cased name serves both the adapter lookup and the OLEDB comparison below,
            // so "OleDb" and "OLEDB" behave alike; the factory lookup uses the name as written.
            var providerName = properties.DataProvider.ToUpperInvariant();
            var dbFactory = factory.GetFactory(properties.DataProvider);

            using (var connection = CreateConnection(dbFactory, properties, factory.GetAdapter(providerName)))
            {
                // A resource locator is installed only on connections that accept one and have
                // none yet; resources are resolved against baseResourcesUri when it is given.
                if (connection is IResourceLocatorEnabled resourceLocatorEnabled && resourceLocatorEnabled.ResourceLocator == null)
                {
                    var resloc = new DefaultResourceLocator();
                    if (baseResourcesUri != null)
                    {
                        resloc.BaseUri = baseResourcesUri;
                    }

                    resourceLocatorEnabled.ResourceLocator = x => resloc.GetResource(new ResourceInfo(x)).Value;
                }

                // The connection is opened before the command is built because CreateCommand may
                // derive stored procedure parameters over this same connection.
                connection.Open();

                using (var cmd = CreateCommand(connection, dbFactory, dataSet))
                {
                    // Only the schema is needed, so a single row is requested; OLEDB commands that
                    // carry parameters use SingleResult instead.
                    var behavior = CommandBehavior.SingleRow;
                    if (providerName == "OLEDB" && cmd.Parameters.Count > 0)
                    {
                        behavior = CommandBehavior.SingleResult;
                    }

                    using (var reader = cmd.ExecuteReader(behavior))
                    {
                        // Both arrays are built while the reader is still open; the parameters
                        // include any that were derived from the database.
                        return new Result
                        {
                            fields = GetColumnsFromSingleResultReader(reader),
                            parameters = GetCommandParameters(cmd)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// The evaluated connect string goes through the adapter when it supports setting it,
        /// otherwise straight into ConnectionString; the connection is returned unopened.
        /// </summary>
        static DbConnection CreateConnection(DbProviderFactory dbFactory, ConnectionProperties properties, IDbConnectionAdapter adapter)
        {
            var connection = dbFactory.CreateConnection();
            var connectionString = properties.ConnectString.EvaluateAsString();
            if (adapter != null && adapter.IsSetConnectionStringSupported)
            {
                adapter.SetConnectionString(connection, connectionString);
            }
            else
            {
                connection.ConnectionString = connectionString;
            }
            return connection;
        }

        static DbCommand CreateCommand(DbConnection connection, DbProviderFactory dbFactory, DataSet dataSet)
        {
            var query = dataSet.Query;

            var cmd = connection.CreateCommand();
            // Assigns the connection when the provider's CreateCommand left it unset.
            if (cmd.Connection == null)
                cmd.Connection = connection;

            cmd.CommandText = query.CommandText.EvaluateAsString();
            cmd.CommandTimeout = query.Timeout;
            cmd.CommandType = MapCommandType(query.CommandType);

            // TextDbCommand instances get no parameters. Text queries use the declared parameters;
            // stored procedures fall back to derived ones when none are declared; TableDirect gets
            // none.
            if (!(cmd is TextDbCommand))
			{
				switch (query.CommandType)
				{
					case QueryCommandType.Text:
						cmd.Parameters.AddRange(ParameterHelper.GetQueryParameters(dbFactory, dataSet).ToArray());
						break;
					case QueryCommandType.StoredProcedure:
						var parameters = ParameterHelper.GetQueryParameters(dbFactory, dataSet).ToArray();
						if (parameters.Length == 0)
						{
							parameters = ParameterHelper.GetStoredProcedureParameters(dbFactory, connection, (string)query.CommandText).ToArray();
						}
						cmd.Parameters.AddRange(parameters);
						break;
				}
			}

            return cmd;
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

            // Any QueryCommandType outside the three mapped values throws.
            throw new Exception("Unexpected QueryCommandType: " + rdlCommandType);
        }

        /// <summary>
        /// One Field per column in reader order; a column type absent from TypeMap is reported as
        /// "String".
        /// </summary>
        static Field[] GetColumnsFromSingleResultReader(DbDataReader reader)
        {
            var result = new Field[reader.FieldCount];
            for (var i = 0; i < reader.FieldCount; i++)
            {
                result[i] = new Field(reader.GetName(i), TypeMap.GetClientTypeName(reader.GetFieldType(i)));
            }
            return result;
        }

        static Parameter[] GetCommandParameters(DbCommand cmd)
        {
            // Parameters of a TextDbCommand are not reported, matching CreateCommand, which adds
            // none to it.
            if (!(cmd is TextDbCommand))
            {
                var rs = new Parameter[cmd.Parameters.Count];
                for (var i = 0; i < cmd.Parameters.Count; i++)
                {
                    var p = cmd.Parameters[i];
                    rs[i] = new Parameter(p.ParameterName, TypeMap.GetClientTypeName(p.DbType), p.IsNullable);
                }
                return rs;
            }

            return new Parameter[0];
        }
    }
}
