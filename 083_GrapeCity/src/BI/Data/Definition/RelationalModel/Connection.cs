/*
 * Holds the settings of one data source connection and turns them into a provider connection. The
 * constructor fixes the connection string, provider name, transaction flag, name, provider list,
 * resource locator and optional context. Credentials and integrated security are set afterwards
 * and must be set before InitializeNewConnection, which reads them at call time.
 */
using System;
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.ReportsCore.Data.DataProviders;

namespace GrapeCity.BI.Data.Definition.RelationalModel
{
	using DataProviders;

	internal class Connection
	{
		private ResourceLocator _resourceLocator;
		private string _connectionString;
		private string _dataProviderName;
		private bool _useTransaction;
		private string _name;
		private int _timeout;
		private bool _integratedSecurity;
		private readonly DataProviderInfo[] _dataProviders;
		private string _userName;
		private string _password;
		private readonly IDataSourceConnectionContext _dataSourceConnectionContext;

		/// <summary>
		/// Connection string, provider name, provider list and resource locator must not be null;
		/// the name and the connection context may be. Integrated security starts off and the
		/// timeout starts at 30.
		/// </summary>
		public Connection(string connectionString, string dataProviderName, bool useTransaction, string name, DataProviderInfo[] dataProviders, ResourceLocator resourceLocator, IDataSourceConnectionContext dataSourceConnectionContext = null)
		{
			if (connectionString == null)
				throw new ArgumentNullException("connectionString");

			if (dataProviderName == null)
				throw new ArgumentNullException("dataProviderName");

			if (dataProviders == null)
				throw new ArgumentNullException("dataProviders");

			if (resourceLocator == null)
				throw new ArgumentNullException("resourceLocator");


			_integratedSecurity = false;
			_connectionString = connectionString;
			_dataProviderName = dataProviderName;
			_useTransaction = useTransaction;
			_name = name;
			_timeout = 30;
			_dataProviders = dataProviders;
			_dataSourceConnectionContext = dataSourceConnectionContext;
			_resourceLocator = resourceLocator;
		}

		public string ConnectionString
		{
			get { return _connectionString; }
		}

		public string DataProviderName
		{
			get { return _dataProviderName; }
		}

		public bool UseTransaction
		{
			get { return _useTransaction; }
		}

		public int Timeout
		{
			get { return _timeout; }
			set
			{
				_timeout = value;
				DiagContext.Data.TraceError("Connection timeouts are not implemented!");
			}
		}

		internal string Name
		{
			get { return _name; }
		}

		public bool IntegratedSecurity
		{
			get { return _integratedSecurity; }
			set { _integratedSecurity = value; }
		}

		public string UserName
		{
			get { return _userName; }
			set { _userName = value; }
		}

		public string Password
		{
			get { return _password; }
			set { _password = value; }
		}

		/// <summary>
		/// Looks up a factory for the provider name among the configured providers and throws
		/// InvalidOperationException when none matches. Each call creates a new connection and sets
		/// its connection string; this method does not open it.
		/// </summary>
		internal IDbConnection InitializeNewConnection()
		{
            var factory = DataProviderFactories.GetFactory(DataProviderName, _dataProviders, _dataSourceConnectionContext, _resourceLocator);
			if (factory == null)
			{
				string errorMessage = String.Format(CultureInfo.InvariantCulture, "No data provider found for the data provider type '{0}'.", DataProviderName);
				throw new InvalidOperationException(errorMessage);
			}

			var providerConnection = factory.CreateConnection();
			providerConnection.ConnectionString = ConnectionString;

			// Only connections implementing IDbConnectionExtension receive the credentials and the
			// integrated security flag; other connections get just the connection string.
			var ext = providerConnection as IDbConnectionExtension;
			if (ext != null)
			{
				ext.UserName = UserName;
				ext.Password = Password;
				ext.IntegratedSecurity = IntegratedSecurity;
			}
			return providerConnection;
		}
	}
}
