/*
 * Checks whether a data source's connection settings can open a working connection. The result is
 * a TestResult carrying a code, error text and, for SQL and OLEDB, a list of database or catalog
 * names. TestConnection validates the properties and resolves a provider factory and optional
 * adapter by the upper-cased provider name. It then sets the connection string, wires a resource
 * lookup for connections that accept one, and opens and probes the connection. Each failing stage
 * maps to its own ResultCodes value, and once opening is attempted the connection is closed in a
 * finally block.
 */
namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
  using System;
  using System.Data;
  using System.Data.Common;
  using System.IO;
  using System.Linq;
  using GrapeCity.QuaveRen.PageReportModel;
  using GrapeCity.BI.Data.DataProviders;
  using GrapeCity.Enterprise.Data.Expressions;
  using DataRow = System.Data.DataRow;

  internal class ConnectionTester
  {
    public static ConnectionTester.TestResult TestConnection(DesignerContext config, ConnectionRequest options)
    {
      IDataProvidersFactory dataProviderFactory = config.dataProvidersFactory;
      ConnectionProperties connectionProperties = options.DataSource.ConnectionProperties;
      // Missing properties are reported before anything else dereferences them.
      if (connectionProperties == null)
        return TestResult.ConnectionPropertiesNotSpecified();
      // A null provider name is passed on as an empty string, so the error text reads "The  was
      // not found."
      if (string.IsNullOrEmpty(connectionProperties.DataProvider))
        return TestResult.InvalidDataProvider(connectionProperties.DataProvider ?? string.Empty);
      // The provider name is matched case-insensitively by upper-casing it, e.g. "json" becomes
      // "JSON", and this key is used for both the factory and the adapter lookup.
      string upperInvariant = connectionProperties.DataProvider.ToUpperInvariant();
      // For JSON and XML only, the connect string expression must pass IsValid before it is
      // evaluated.
      if ((upperInvariant == "JSON" || upperInvariant == "XML") && !connectionProperties.ConnectString.IsValid())
        return TestResult.InvalidExpressionInConnectionString();
      DbProviderFactory factory = dataProviderFactory.GetFactory(upperInvariant);
      if (factory == null)
        return TestResult.InvalidDataProvider(connectionProperties.DataProvider);
      DbConnection connection = factory.CreateConnection();
      try
      {
        // The adapter is optional: when present and able to set the connection string it takes
        // over, otherwise the string is assigned directly; any exception here, including one from
        // evaluation, becomes ConnectionStringError with the exception message.
        IDbConnectionAdapter adapter = dataProviderFactory.GetAdapter(upperInvariant);
        string connectionString = connectionProperties.ConnectString.EvaluateAsString();
        if (adapter != null && adapter.IsSetConnectionStringSupported)
          adapter.SetConnectionString(connection, connectionString);
        else
          connection.ConnectionString = connectionString;
      }
      catch (Exception ex)
      {
        return TestResult.ConnectionStringError(ex.Message);
      }
      // Connections that load content by resource id get a lookup that resolves ids through the
      // report being designed.
      if (connection is IResourceLocatorEnabled resourceLocatorEnabled)
      {
        Report report = (Report) null;
        if (!string.IsNullOrEmpty(options.ReportId))
          report = config.resourcesService.GetReport(options.ReportId);
        // The report's site service is used when the report exists and its site provides a
        // ResourceLocator; otherwise a DefaultResourceLocator is used.
        ResourceLocator resourceLocator = report?.Site?.GetService(typeof (ResourceLocator)) as ResourceLocator ?? (ResourceLocator) new DefaultResourceLocator();
        resourceLocatorEnabled.ResourceLocator = new Func<string, Stream>(resourceId =>
        {
          Stream stream = resourceLocator?.GetResource(new ResourceInfo(resourceId, ResourceType.Other)).Value;
          // A missing resource throws with its id, so a failure while opening reaches the caller
          // as OpenError carrying that message.
          if (stream == null)
            throw new Exception("Resource not found: '" + resourceId + "'");
          return stream;
        });
      }
      try
      {
        // Any exception from opening or probing is returned as OpenError with its message.
        connection.Open();
        switch (upperInvariant)
        {
          case "SQL":
            // SQL lists names from the "databases" schema collection and OLEDB from "catalogs".
            return TestResult.Ok(ConnectionTester.GetSchemaValues(connection, "databases", "database_name"));
          case "OLEDB":
            return TestResult.Ok(ConnectionTester.GetSchemaValues(connection, "catalogs", "CATALOG_NAME"));
          case "CSV":
            // For CSV, reading a first row makes content errors surface now as OpenError instead
            // of only opening the connection.
            using (DbCommand cmd = connection.CreateCommand())
            {
              using (DbDataReader reader = cmd.ExecuteReader())
                reader.Read();
              break;
            }
        }
      }
      catch (Exception ex)
      {
        return TestResult.OpenError(ex.Message);
      }
      finally
      {
        connection.Close();
      }
      // Other providers, and CSV after its probe, succeed with Databases left null.
      return TestResult.Ok();
    }

    /// <summary>
    /// Returns the string values of one column of a schema collection; DBNull and non-string values
    /// are dropped, any exception yields an empty array, and a null schema table yields null.
    /// </summary>
    private static string[] GetSchemaValues(
      DbConnection dbConnection,
      string collectionName,
      string columnName)
    {
      try
      {
        DataTable schema = dbConnection.GetSchema(collectionName);
        return schema?.Rows.OfType<DataRow>().Select(x => x[columnName]).Where(x => x != null && !(x is DBNull)).OfType<string>().ToArray();
      }
      catch
      {
      }
      return Array.Empty<string>();
    }

    /// <summary>
    /// Each factory method sets Code and Error; only Ok sets Databases.
    /// </summary>
    internal class TestResult
    {
      public ResultCodes Code { get; set; }

      public string Error { get; set; }

      public string[] Databases { get; private set; }

      public static TestResult Ok(string[] databases = null) => new TestResult()
      {
        Code = ResultCodes.OK,
        Databases = databases
      };

      public static TestResult InvalidDataProvider(string dataProvider) => new TestResult()
      {
        Code = ResultCodes.InvalidDataProvider,
        Error = "The " + dataProvider + " was not found."
      };

      public static TestResult InvalidExpressionInConnectionString() => new TestResult()
      {
        Code = ResultCodes.InvalidExpressionInConnectionString,
        Error = "Invalid expression in connection string."
      };

      public static TestResult ConnectionPropertiesNotSpecified() => new TestResult()
      {
        Code = ResultCodes.ConnectionPropertiesNotSpecified,
        Error = "Invalid connection properties."
      };

      public static TestResult OpenError(string errorMessage) => new TestResult()
      {
        Code = ResultCodes.OpenError,
        Error = errorMessage
      };

      public static TestResult ConnectionStringError(string errorMessage) => new TestResult()
      {
        Code = ResultCodes.ConnectionStringError,
        Error = errorMessage
      };
    }

    /// <summary>
    /// OK is 0, so a TestResult created without setting Code reads as OK.
    /// </summary>
    internal enum ResultCodes
    {
      OK,
      InvalidDataProvider,
      InvalidExpressionInConnectionString,
      ConnectionPropertiesNotSpecified,
      OpenError,
      ConnectionStringError,
    }
  }
}
