/*
 * Forwards connection and command operations to a provider-specific IDbConnectionAdapter. The
 * adapter is chosen by the runtime type name of the connection or command passed in. GetAdapter
 * maps each known type name to a provider key for DataProvidersFactory and returns null for any
 * other name. The instance methods turn that null into an exception before delegating. One shared
 * Instance is exposed.
 */
using System;
using System.Data.Common;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.BI.Data.DataProviders;

namespace GrapeCity.QuaveRen.ReportsCore.Data
{
    public sealed class CommonDbConnectionAdapter : IDbConnectionAdapter
    {
        public static readonly CommonDbConnectionAdapter Instance = new CommonDbConnectionAdapter();

        public bool IsSetMultiValueParameterSupported => true;

        public bool IsCredentialsSupported => true;

        /// <summary>
        /// Reports connection-string setting as unsupported, yet SetConnectionString still forwards
        /// to the resolved adapter when it is called.
        /// </summary>
        public bool IsSetConnectionStringSupported => false;

        public void SetConnectionString(DbConnection connection, string connectionString)
        {
            // Only the simple type name is used, without the namespace, so any class with a listed
            // name matches regardless of which assembly defines it.
            var adapter = GetAdapter(connection.GetType().Name);
            if (adapter == null)
                throw new Exception("Unknown type of the database connection: " + connection.GetType().Name);

            adapter.SetConnectionString(connection, connectionString);
        }

        public void SetCredentials(DbConnection connection, string userName, string password)
        {
            var adapter = GetAdapter(connection.GetType().Name);
            if (adapter == null)
                throw new Exception("Unknown type of the database connection: " + connection.GetType().Name);

            // When the resolved adapter does not support credentials, the call returns without
            // doing anything and raises no error.
            if (adapter.IsCredentialsSupported)
                adapter.SetCredentials(connection, userName, password);
        }

        public void SetMultiValueParameter(DbCommand command, string parameterName, object[] value)
        {
            var adapter = GetAdapter(command.GetType().Name);
            if (adapter is null)
                throw new Exception("Unknown type of the database command: " + command.GetType().Name);

            // This tests this class's own property, which is fixed to true, so the call is always
            // forwarded to the provider adapter.
            if (IsSetMultiValueParameterSupported)
                adapter.SetMultiValueParameter(command, parameterName, value);
        }

        /// <summary>
        /// Matching is exact and case-sensitive. For example, "SQLiteConnection" maps to SQLITE
        /// while "SqliteConnection" maps to MSSQLITE.
        /// </summary>
        public static IDbConnectionAdapter GetAdapter(string name)
        {
            switch (name)
            {
                case "NpgsqlConnection":
                    return DataProvidersFactory.Instance.GetAdapter("POSTGRESQL");
                case "MySqlConnection":
                    return DataProvidersFactory.Instance.GetAdapter("MYSQL");
                case "OdbcConnection":
                    return DataProvidersFactory.Instance.GetAdapter("ODBC");
                case "OleDbConnection":
                    return DataProvidersFactory.Instance.GetAdapter("OLEDB");
                case "OracleConnection":
                    return DataProvidersFactory.Instance.GetAdapter("ORACLE");
                case "SqlConnection":
                    return DataProvidersFactory.Instance.GetAdapter("SQL");
                case "SQLiteConnection":
                    return DataProvidersFactory.Instance.GetAdapter("SQLITE");
                case "SqliteConnection":
                    return DataProvidersFactory.Instance.GetAdapter("MSSQLITE");

                // Command names map to the same provider keys as their connections, so a command
                // reaches the same adapter as the connection it belongs to.
                case "NpgsqlCommand":
                    return DataProvidersFactory.Instance.GetAdapter("POSTGRESQL");
                case "OdbcCommand":
                    return DataProvidersFactory.Instance.GetAdapter("ODBC");
                case "OleDbCommand":
                    return DataProvidersFactory.Instance.GetAdapter("OLEDB");
                case "MySqlCommand":
                    return DataProvidersFactory.Instance.GetAdapter("MYSQL");
                case "OracleCommand":
                    return DataProvidersFactory.Instance.GetAdapter("ORACLE");
                case "SqlCommand":
                    return DataProvidersFactory.Instance.GetAdapter("SQL");
                case "SQLiteCommand":
                    return DataProvidersFactory.Instance.GetAdapter("SQLITE");
                case "SqliteCommand":
                    return DataProvidersFactory.Instance.GetAdapter("MSSQLITE");
            }

            return null;
        }
    }
}
