/*
 * Runs a dataset's query against its data source to discover the result columns and parameters,
 * returned as a Result of Field and Parameter arrays. GetSchema creates the connection and gives
 * it a default resource locator when it accepts one and has none. It then opens the connection,
 * builds the command with CreateCommand and executes it. The column names and client type names
 * come from the reader, and the parameters come from the command. Command, reader and connection
 * are all disposed once the Result is built.
 */
namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
  using System;
  using System.Collections.Generic;
  using System.Data.Common;
  using System.Linq;
  using GrapeCity.QuaveRen.PageReportModel;
  using GrapeCity.BI.Data.DataProviders;
  using GrapeCity.BI.Data.DataProviders.TextProvidersBase;

  internal static partial class SchemaReader
  {
    /// <exclude />
    public static SchemaReader.Result GetSchema(
      IDataProvidersFactory factory,
      DataSource dataSource,
      DataSet dataSet,
      Uri baseResourcesUri = null)
    {
      // ConnectionProperties and DataProvider must be non-null; nothing here checks them.
      ConnectionProperties connectionProperties = dataSource.ConnectionProperties;
      string upperInvariant = connectionProperties.DataProvider.ToUpperInvariant();
      DbProviderFactory factory1 = factory.GetFactory(connectionProperties.DataProvider);
      using (DbConnection connection = SchemaReader.CreateConnection(factory1, connectionProperties, factory.GetAdapter(upperInvariant)))
      {
        IResourceLocatorEnabled resourceLocatorEnabled = (object) connection as IResourceLocatorEnabled;
        // An already assigned locator is kept; BaseUri is applied only when supplied.
        if (resourceLocatorEnabled != null && resourceLocatorEnabled.ResourceLocator == null)
        {
          DefaultResourceLocator resloc = new DefaultResourceLocator();
          if (baseResourcesUri != (Uri) null)
            ((ResourceLocator) resloc).BaseUri = baseResourcesUri;
          resourceLocatorEnabled.ResourceLocator = new Func<string, System.IO.Stream>(resourceId => ((ResourceLocator) resloc).GetResource(new ResourceInfo(resourceId, ResourceType.Other)).Value);
        }
        connection.Open();
        using (DbCommand command = SchemaReader.CreateCommand(connection, factory1, dataSet))
        {
          // Only metadata is needed, so one row is requested; OLEDB commands with parameters use
          // SingleResult instead.
          System.Data.CommandBehavior behavior = System.Data.CommandBehavior.SingleRow;
          if (upperInvariant == "OLEDB" && command.Parameters.Count > 0)
            behavior = System.Data.CommandBehavior.SingleResult;
          // Fields and parameters are both read while the reader is still open.
          using (DbDataReader reader = command.ExecuteReader(behavior))
            return new SchemaReader.Result()
            {
              fields = SchemaReader.GetFields(reader),
              parameters = SchemaReader.GetParameters(command)
            };
        }
      }
    }

    /// <summary>
    /// Creates but does not open the connection; the adapter sets the connection string when it
    /// supports that, otherwise the string is assigned directly.
    /// </summary>
    private static DbConnection CreateConnection(
      DbProviderFactory dbFactory,
      ConnectionProperties properties,
      IDbConnectionAdapter adapter)
    {
      DbConnection connection = dbFactory.CreateConnection();
      string s = properties.ConnectString.EvaluateAsString();
      if (adapter != null && adapter.IsSetConnectionStringSupported)
        adapter.SetConnectionString(connection, s);
      else
        connection.ConnectionString = s;
      return connection;
    }

    private static DbCommand CreateCommand(
      DbConnection connection,
      DbProviderFactory dbFactory,
      DataSet dataSet)
    {
      Query query = dataSet.Query;
      DbCommand dbCommand = connection.CreateCommand();
      // Some providers' commands may come back without a connection, so one is attached.
      if (dbCommand.Connection == null)
        dbCommand.Connection = connection;
      dbCommand.CommandText = query.CommandText.EvaluateAsString();
      dbCommand.CommandTimeout = query.Timeout;
      dbCommand.CommandType = SchemaReader.ToCommandType(query.CommandType);
      // TextDbCommand commands get no parameters at all.
      if (!(dbCommand is TextDbCommand))
      {
        switch (query.CommandType)
        {
          case QueryCommandType.Text:
            dbCommand.Parameters.AddRange(ParameterHelper.GetQueryParameters(dbFactory, dataSet).ToArray<DbParameter>());
            break;
          case QueryCommandType.StoredProcedure:
            System.Data.Common.DbParameter[] array1 = ParameterHelper.GetQueryParameters(dbFactory, dataSet).ToArray<System.Data.Common.DbParameter>();
            DbParameter[] array2;
            // Declared parameters win; only when none are declared are they derived from the
            // database over the open connection. For example, two declared parameters give those
            // two, and zero declared gives the derived set.
            if (array1.Any<System.Data.Common.DbParameter>())
              array2 = array1;
            else
              array2 = ParameterHelper.GetStoredProcedureParameters(dbFactory, connection, (string) query.CommandText).ToArray<DbParameter>();
            dbCommand.Parameters.AddRange((Array) array2);
            break;
        }
      }
      return dbCommand;
    }

    private static System.Data.CommandType ToCommandType(QueryCommandType rdlCommandType)
    {
      switch (rdlCommandType)
      {
        case QueryCommandType.Text:
          return System.Data.CommandType.Text;
        case QueryCommandType.StoredProcedure:
          return System.Data.CommandType.StoredProcedure;
        case QueryCommandType.TableDirect:
          return System.Data.CommandType.TableDirect;
        default:
          // Any other QueryCommandType value throws.
          throw new Exception("Unexpected QueryCommandType: " + rdlCommandType.ToString());
      }
    }

    private static SchemaReader.Field[] GetFields(DbDataReader reader)
    {
      // Fields keep the reader's column order, with types converted to client type names by
      // TypeMapper.
      SchemaReader.Field[] fields = new SchemaReader.Field[reader.FieldCount];
      for (int i = 0; i < reader.FieldCount; i++)
        fields[i] = new SchemaReader.Field(reader.GetName(i), TypeMapper.GetClientTypeName(reader.GetFieldType(i)));
      return fields;
    }

    /// <exclude />
    public class Result
    {
      public SchemaReader.Field[] fields { get; set; }

      public SchemaReader.Parameter[] parameters { get; set; }
    }

    /// <exclude />
    public class Field
    {
      public Field(string name, string type)
      {
        this.name = name;
        this.type = type;
      }

      public string name { get; set; }

      public string type { get; set; }
    }

    /// <exclude />
    public class Parameter
    {
      public Parameter(string name, string type, bool nullable)
      {
        this.name = name;
        this.type = type;
        this.nullable = nullable;
      }

      public string name { get; set; }

      public string type { get; set; }

      public bool nullable { get; set; }
    }
  }
}
