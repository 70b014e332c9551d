/*
 * Supplies the connection and command objects for this provider. ObjectDbConnection parses its
 * connection string into JsonConnectionString settings. CreateDbCommand turns those settings into
 * a data RemoteSource and an optional schema RemoteSource, and gives them with the resource
 * locator to a new ObjectDbCommand bound to the connection. Executing the command hands the same
 * pieces plus CommandText to a JsonDataReader.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using GrapeCity.BI.Data.DataProviders.Json;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
	internal sealed partial class ObjectDbCommand : GrapeCity.BI.Data.DataProviders.TextProvidersBase.TextDbCommand, GrapeCity.BI.Data.DataProviders.IExDbCommand
	{
		#region Fields

		private readonly RemoteSource _dataSource;
		private readonly RemoteSource _schemaSource;
		private readonly Func<string, Stream> _resourceLocator;
		/// <summary>
		/// Set as a side effect of reading CanBeCached; internal access lets other code in the
		/// assembly read the located object.
		/// </summary>
		internal object cachedData;
		private Func<object> _locateDataSource;
		private int _commandTimeout;

		#endregion Fields

		#region Ctors

		public ObjectDbCommand(RemoteSource dataSource, RemoteSource schemaSource, Func<string, Stream> resourceLocator)
		{
			_resourceLocator = resourceLocator;
			_dataSource = dataSource;
			_schemaSource = schemaSource;
		}

		#endregion Ctors

		#region Class Properties

		#region DbCommand Provider Members

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			// An empty CommandText is rejected before any reader is built, using the JSON
			// provider's exception rather than ObjectProviderException.
			if (CommandText.Length == 0)
			{
				throw JsonDataProviderException.CommandTextEmptyException;
			}

			return new JsonDataReader(_schemaSource, _dataSource, CommandText, _resourceLocator, this, behavior);
		}

		#endregion DbCommand Provider Members

		#region IExDbCommand Members

		public Func<object> LocateDataSource
		{
			get { return _locateDataSource; }
			set { _locateDataSource = value; }
		}

		public bool CanBeCached
		{
			// Each read calls LocateDataSource when one is set and keeps its result in cachedData.
			// It returns true only when cachedData is null, for example when the locator returned
			// null. With no locator set, cachedData keeps whatever it held before.
			get
			{
				if (LocateDataSource != null)
				{
					cachedData = LocateDataSource();
				}

				return cachedData == null;
			}
		}

		public Func<object> NullDataLocator
		{
			get { return nullData; }
		}

		#endregion IExDbCommand Members

		public override int CommandTimeout
		{
			get { return _commandTimeout; }
			set { _commandTimeout = value; }
		}

		#endregion Class Properties
	}

	internal sealed class ObjectDbConnection : GrapeCity.BI.Data.DataProviders.TextProvidersBase.TextDbConnection, GrapeCity.BI.Data.DataProviders.IResourceLocatorEnabled
	{
		#region Fields

		private string _connectionString = string.Empty;
		private JsonConnectionString _settings = new JsonConnectionString();

		#endregion Fields

		#region Ctors

		public ObjectDbConnection()
		{
		}

		#endregion Ctors

		#region Class Properties & Methods

		public override string ConnectionString
		{
			get { return _connectionString; }
			set
			{
				// A null connection string is stored as empty. The settings are re-parsed on every
				// assignment, so commands created afterwards see the new values.
				_connectionString = value ?? string.Empty;
				_settings = JsonConnectionString.FromString(_connectionString);
			}
		}

		protected override DbCommand CreateDbCommand()
		{
			var dataSource = new RemoteSource(_settings.Data, _settings.Uri, _settings.Method, _settings.Headers, _settings.Body);
			RemoteSource schemaSource = null;
			// A schema source is built only when inline schema data or a schema URI is present;
			// otherwise the command receives null for it.
			if (!string.IsNullOrEmpty(_settings.SchemaData) || !string.IsNullOrEmpty(_settings.SchemaUri))
			{
				schemaSource = new RemoteSource(_settings.SchemaData, _settings.SchemaUri, _settings.SchemaMethod, _settings.SchemaHeaders, _settings.SchemaBody);
			}

			// The locator delegate is captured at this point, so assigning ResourceLocator later
			// does not change commands already created.
			var command = new ObjectDbCommand(dataSource, schemaSource, ResourceLocator);
			command.Connection = this;
			return command;
		}

		[Obsolete]
		public Func<string, System.IO.Stream> ResourceLocator { get; set; }

		#endregion Class Properties & Methods
	}
}
