using System;
using System.Data.Common;
using GrapeCity.BI.Data.DataProviders;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing
{
	/// <summary>
	/// Implements connection adapters for all known database providers which use common types for database connections.
	/// </summary>
	public sealed class CommonDbConnectionAdapter : IDbConnectionAdapter
	{
		/// <summary>
		/// Creation of static Instance - singletone.
		/// </summary>
		public static readonly CommonDbConnectionAdapter Instance = new CommonDbConnectionAdapter();

		/// <summary>
		/// Getter for IsSetMultiValueParameterSupported property.
		/// </summary>
		/// <remarks>
		/// Returns true if we call method SetMultiValueParameter.
		/// </remarks>
		public bool IsSetMultiValueParameterSupported => true;

		/// <summary>
		/// Getter for IsCredentialsSupported property.
		/// </summary>
		/// <remarks>
		/// Returns true if DB has credentials support.
		/// </remarks>
		public bool IsCredentialsSupported => true;

		/// <summary>
		/// Getter for IsSetConnectionStringSupported property.
		/// </summary>
		/// <remarks>
		/// Returns true if we need to call method SetConnectionString.
		/// </remarks>
		public bool IsSetConnectionStringSupported => false;

		/// <summary>
		/// Implementation of SetConnectionString interface method.
		/// </summary>
		/// <param name="connection">DbConnection type connection for which we want to set connection string.</param>
		/// <param name="connectionString">Connection string specific for a database.</param>
		/// <remarks>
		/// Gets an instance of adapter based on type name.
		/// </remarks>
		public void SetConnectionString(DbConnection connection, string connectionString)
		{
			// Dispatch uses the short runtime type name only. Any class with one of the listed
			// names goes to the same adapter, while a subclass with a different name is not
			// matched.
			var adapter = GetAdapter(connection.GetType().Name);
			if (adapter == null)
			{
				// An unrecognised type raises a general Exception that names the type, rather than
				// being silently ignored.
				throw new Exception("Unknown type of the database connection: " + connection.GetType().Name);
			}

			adapter.SetConnectionString(connection, connectionString);
		}

        /// <summary>
        /// Implementation of SetCredentials interface method.
        /// </summary>
        /// <param name="connection">DbConnection type connection for which we want to set credentials.</param>
        /// <param name="userName">User name for accessing DB.</param>
        /// <param name="password">Accepted password for given user.</param>
	    /// <remarks>
	    /// Gets an instance of adapter based on type name.
	    /// </remarks>
		public void SetCredentials(DbConnection connection, string userName, string password)
		{
			var adapter = GetAdapter(connection.GetType().Name);
			if (adapter == null)
			{
				throw new Exception("Unknown type of the database connection: " + connection.GetType().Name);
			}

			adapter.SetCredentials(connection, userName, password);
		}

        /// <summary>
        /// SetMultiValueParameter for the given command.
        /// </summary>
        /// <param name="command">DbCommand type command.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="value">Multi value which will be set.</param>
        /// <remarks>
        /// Gets an instance of adapter based on type name.
        /// </remarks>
		public void SetMultiValueParameter(DbCommand command, string parameterName, object[] value)
		{
			// Commands are matched by their own type names, which GetAdapter maps to the same
			// provider as the matching connection.
			var adapter = GetAdapter(command.GetType().Name);
			if (adapter == null)
			{
				throw new Exception("Unknown type of the database command: " + command.GetType().Name);
			}

			((IDbCommandParametersAdapter)adapter).SetMultiValueParameter(command, parameterName, value);
		}

		/// <summary>
		/// Maps both connection and command type names to provider keys for DataProvidersFactory.
		/// Any other name returns null, and the instance methods above turn that null into an
		/// exception.
		/// </summary>
		public static IDbConnectionAdapter GetAdapter(string name)
		{
			switch (name)
			{
				case "SqlConnection":
				case "SqlCommand":
					return DataProvidersFactory.Instance.GetAdapter("SQL");
				case "OleDbConnection":
				case "OleDbCommand":
					return DataProvidersFactory.Instance.GetAdapter("OLEDB");
				case "OdbcConnection":
				case "OdbcCommand":
					return DataProvidersFactory.Instance.GetAdapter("ODBC");
				case "OracleConnection":
				case "OracleCommand":
					return DataProvidersFactory.Instance.GetAdapter("ORACLE");
				case "NpgsqlConnection":
				case "NpgsqlCommand":
					return DataProvidersFactory.Instance.GetAdapter("POSTGRESQL");
				default:
					return null;
			}
		}
	}
}
