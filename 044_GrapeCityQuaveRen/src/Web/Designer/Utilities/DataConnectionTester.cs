/*
 * Checks a designer data source by validating its connection properties, building a connection
 * through the configured provider factory and opening it. A failure at any step becomes a Result
 * carrying a ResultCodes value and a message, not an exception. On success, SQL and OLEDB also
 * return database names from the connection schema, and CSV reads one row.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen.Aspnet.Designer.Services;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Web.Designer.Utilities
{
	internal class DataConnectionTester
	{
		/// <summary>
		/// Returns the list of databases if present for provider and string otherwise.
		/// </summary>
		/// <param name="config">Designer configuration.</param>
		/// <param name="options">DataSource object that may contain a connection expression.</param>
		public static Result TestConnection (DesignerConfiguration config, TestConnectionOptions options)
		{
			var factory = config.DataProvidersFactory;
			var connectionProperties = options.DataSource.ConnectionProperties;
			if (connectionProperties == null)
			{
				return Result.ConnectionPropertiesNotSpecified();
			}

			if (string.IsNullOrEmpty(connectionProperties.DataProvider))
			{
				return Result.InvalidDataProvider(connectionProperties.DataProvider ?? string.Empty);
			}

			// Provider names are upper-cased, so "sql" and "SQL" pick the same branch and the same
			// factory lookup.
			var dataProvider = connectionProperties.DataProvider.ToUpperInvariant();
			// JSON and XML need a valid connection-string expression before any connection is
			// created.
			if ((dataProvider == "JSON" || dataProvider == "XML")
					&& !connectionProperties.ConnectString.IsValid())
			{
				return Result.InvalidExpressionInConnectionString();
			}

			var provider = factory.GetFactory(dataProvider);
			if (provider == null)
			{
				return Result.InvalidDataProvider(connectionProperties.DataProvider);
			}
			// An adapter that supports it sets the connection string itself; otherwise the
			// ConnectionString property is used. Errors in either path return
			// ConnectionStringError.
			var connection = provider.CreateConnection();
			try
			{
				var dataProviderAdapter = factory.GetAdapter(dataProvider);
				var connectionString = connectionProperties.ConnectString.EvaluateAsString();
				if (dataProviderAdapter != null && dataProviderAdapter.IsSetConnectionStringSupported)
				{
					dataProviderAdapter.SetConnectionString(connection, connectionString);
				}
				else
				{
					connection.ConnectionString = connectionString;
				}
			}
			catch (Exception ex)
			{
				return Result.ConnectionStringError(ex.Message);
			}

			// Connections that load resources resolve ids through the report's ResourceLocator
			// service when ReportId is set, or a DefaultResourceLocator otherwise. A missing
			// resource throws during Open, which is reported as OpenError.
			if (connection is IResourceLocatorEnabled resourceLocatorEnabled)
			{
				var report = !string.IsNullOrEmpty(options.ReportId) ? config.ResourcesService.GetReport(options.ReportId) : null;
				var resourceLocator = report?.Site?.GetService(typeof(ResourceLocator)) as ResourceLocator ?? new DefaultResourceLocator();
				resourceLocatorEnabled.ResourceLocator = (resourceId) =>
				{
					var stream = resourceLocator?.GetResource(new ResourceInfo(resourceId, ResourceType.Other)).Value;
					if (stream == null) throw new Exception($"Resource not found: '{resourceId}'");
					return stream;
				};
			}

			try
			{
				connection.Open();
				switch (dataProvider)
				{
					case "SQL":
						return Result.Ok(GetDatabasesList(connection, "databases", "database_name"));
					case "OLEDB":
						return Result.Ok(GetDatabasesList(connection, "catalogs", "CATALOG_NAME"));
					case "CSV":
						// Executing a command and reading one row makes CSV parsing errors surface
						// as OpenError.
						using (var cmd = connection.CreateCommand())
						using (var reader = cmd.ExecuteReader())
						{
							reader.Read();
						}

						break;
				}
			}
			catch (Exception ex)
			{
				return Result.OpenError(ex.Message);
			}
			finally
			{
				// Close runs after every open attempt, whether it succeeded or threw.
				connection.Close();
			}

			return Result.Ok();
		}

		/// <summary>
		/// Reads one schema collection and keeps the non-null string values of the named column.
		/// Any failure returns an empty array, so the test still reports OK.
		/// </summary>
		private static string[] GetDatabasesList(DbConnection dbConnection, string collectionName, string columnName)
		{
			try
			{
				var databases = dbConnection.GetSchema(collectionName);
				string[] value = null;
				if (databases != null)
				{
					value = databases.Rows.OfType<DataRow>()
						.Select(x => x[columnName])
						.Where(x => x != null && !(x is DBNull))
						.OfType<string>()
						.ToArray();
				}

				return value;
			}
			catch
			{
				// The driver may not implement this;
			}
			return Array.Empty<string>();
		}

		/// <summary>
		/// Databases is set only through Ok and stays null when no listing applies.
		/// </summary>
		internal class Result
		{
			public ResultCodes Code { get; set; }

			public string Error { get; set; }

			public string[] Databases { get; private set; }

			public static Result Ok(string[] databases = null)
			{
				return new Result {Code = ResultCodes.OK, Databases = databases};
			}

			public static Result InvalidDataProvider(string dataProvider)
			{
				return new Result {Code = ResultCodes.InvalidDataProvider, Error = $"The {dataProvider} was not found."};
			}

			public static Result InvalidExpressionInConnectionString()
			{
				return new Result
				{
					Code = ResultCodes.InvalidExpressionInConnectionString,
					Error = "Invalid expression in connection string."
				};
			}

			public static Result ConnectionPropertiesNotSpecified()
			{
				return new Result { Code = ResultCodes.ConnectionPropertiesNotSpecified, Error = "Invalid connection properties." };
			}

			public static Result OpenError(string errorMessage)
			{
				return new Result {Code = ResultCodes.OpenError, Error = errorMessage};
			}

			public static Result ConnectionStringError(string errorMessage)
			{
				return new Result { Code = ResultCodes.ConnectionStringError, Error = errorMessage };
			}
		}

		internal enum ResultCodes
		{
			OK,
			InvalidDataProvider,
			InvalidExpressionInConnectionString,
			ConnectionPropertiesNotSpecified,
			OpenError,
			ConnectionStringError
		}
	}
}
