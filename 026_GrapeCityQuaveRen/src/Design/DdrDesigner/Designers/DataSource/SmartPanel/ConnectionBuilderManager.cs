/*
 * Keeps one ConnectionBuilder per process behind a static cache, choosing the builder class from
 * the provider's smart-panel type. Create reuses the cached manager while the provider name
 * matches case-insensitively; otherwise it builds a new manager and raises the static
 * ConnectionBuilderChanged event with that manager as sender. Reset disposes the cached builder
 * and empties the cache, so the next Create always builds afresh.
 */
using System;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal sealed class ConnectionBuilderManager
	{
		/// <summary>
		/// Shared by every caller; only Create and Reset replace it.
		/// </summary>
		private static ConnectionBuilderManager _connectionBuilderManager;

		public static event EventHandler ConnectionBuilderChanged;

		private readonly ConnectionBuilder _connectionBuilder;
		private readonly string _dataProvider;
		private readonly IServiceProvider _serviceProvider;

		private ConnectionBuilderManager(IServiceProvider serviceProvider, ExpressionInfo connectionString, string dataProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}
			_serviceProvider = serviceProvider;
			_dataProvider = dataProvider;
			// _serviceProvider must already be set at this point because CreateConnectionBuilder
			// reads it.
			_connectionBuilder = CreateConnectionBuilder(connectionString, dataProvider);
		}

		/// <summary>
		/// Any type other than the six listed gets a BasicConnectionBuilder.
		/// </summary>
		private ConnectionBuilder CreateConnectionBuilder(ExpressionInfo connectionString, string dataProvider)
		{
			var providerType = SmartPanelDataProviderManager.Create(_serviceProvider).GetSmartPanelProviderType(dataProvider);
			if (providerType == SmartPanelProviderType.OleDb)
			{
				return new OleDbConnectionBuilder(connectionString, _serviceProvider);
			}
			else if (providerType == SmartPanelProviderType.SqlClient)
			{
				return new SqlConnectionBuilder(connectionString, _serviceProvider);
			}
			else if (providerType == SmartPanelProviderType.AnalysisServices)
			{
				return new AnalysisServicesConnectionBuilder(connectionString, _serviceProvider);
			}
			else if (providerType == SmartPanelProviderType.Xml)
			{
				return new XmlAndJsonDataProvider.XmlConnectionBuilder(connectionString, _serviceProvider);
			}
			else if (providerType == SmartPanelProviderType.Json)
			{
				return new XmlAndJsonDataProvider.JsonConnectionBuilder(connectionString, _serviceProvider);
			}
			else if (providerType == SmartPanelProviderType.Csv)
			{
				return new CsvConnectionBuilder(connectionString, _serviceProvider);
			}
			else
			{
				return new BasicConnectionBuilder(connectionString, _serviceProvider);
			}
		}

		private string DataProvider
		{
			get { return _dataProvider; }
		}

		public ConnectionBuilder ConnectionBuilder
		{
			get { return _connectionBuilder; }
		}

		private static void OnConnectionBuilderChanged()
		{
			if (ConnectionBuilderChanged != null)
			{
				ConnectionBuilderChanged(_connectionBuilderManager, EventArgs.Empty);
			}
		}

		public static ConnectionBuilderManager Create(IServiceProvider serviceProvider, ExpressionInfo connectionString, string dataProvider)
		{
			if (_connectionBuilderManager == null)
			{
				_connectionBuilderManager = new ConnectionBuilderManager(serviceProvider, connectionString, dataProvider);
				OnConnectionBuilderChanged();

				return _connectionBuilderManager;
			}
			// A matching provider returns the cached manager and ignores the connectionString
			// argument: Create(sp, a, "SQL") followed by Create(sp, b, "sql") keeps the builder
			// that parsed a.
			if (string.Compare(dataProvider, _connectionBuilderManager.DataProvider, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
			{
				_connectionBuilderManager = new ConnectionBuilderManager(serviceProvider, connectionString, dataProvider);
				OnConnectionBuilderChanged();

				return _connectionBuilderManager;
			}
			return _connectionBuilderManager;
		}

		/// <summary>
		/// Raises no ConnectionBuilderChanged event.
		/// </summary>
		public static void Reset()
		{
			if (_connectionBuilderManager != null && _connectionBuilderManager.ConnectionBuilder != null)
			{
				_connectionBuilderManager.ConnectionBuilder.Dispose();
			}
			_connectionBuilderManager = null;
		}
	}
}
