/*
 * Provides design-time data access for local report data sources: it validates data sources and
 * queries, reads database schemas, query field schemas and stored procedure parameters, and runs
 * preview queries. Each operation first resolves ConnectionProperties from the report data source,
 * then builds a connection through a lazily created provider factory, opens it, does its work and
 * closes it in the same call. Query execution, query schemas and parameters go through a lazily
 * created DataSourceHelper. Database schemas come from per-provider functions looked up through a
 * lazily built factory. Connection strings that failed to open are cached with their error
 * message, and later validations without credentials return that message without reconnecting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Design.ComponentModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.ReportsCore.Data;
using GrapeCity.QuaveRen.ReportsCore.Data.DataProviders;
using GrapeCity.QuaveRen.ReportsCore.Data.DataProviders.Spreadsheet;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel;
using GrapeCity.BI.Data.DataProviders.Json;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using DataTable = GrapeCity.QuaveRen.Extensibility.Data.DataTable;
using IDataParameter = GrapeCity.QuaveRen.Extensibility.Data.IDataParameter;
using IDataReader = System.Data.IDataReader;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData.DataSourceSchemaProvider
{
	/// <summary>
	/// Implements the base class's operations against the data providers listed in the reporting
	/// configuration; no connection outlives the call that opened it.
	/// </summary>
	internal sealed class LocalDataSourceSchemaProvider : DataSourceSchemaProviderBase
	{
		private readonly IServiceProvider _serviceProvider;
		/// <summary>
		/// Volatile because the Providers getter reads this field outside its lock; the unlocked
		/// read must see a fully published reference.
		/// </summary>
		private volatile IDataProvidersFactory _dataProviders;
		private DataSourceHelper _dataSourceHelper;
		/// <summary>
		/// Built on first schema request from the configured data providers; given a provider name
		/// it yields a function that reads a DataSchema from an open connection, or null when that
		/// provider has none.
		/// </summary>
		private Lazy<Func<string, Func<DbConnection, DataSchema>>> _schemaProvidersFactory;
		/// <summary>
		/// Maps a connection string, as reported by the created DbConnection, to the formatted
		/// error from its first failure. Entries are only ever added, so a string that failed once
		/// keeps failing fast for this instance whenever it is validated without credentials.
		/// </summary>
		private readonly IDictionary _failedConnections = new HybridDictionary();
		private readonly object _failedConnectionsLockObject = new object();
		private readonly object _dataProvidersLockObject = new Object();
		private readonly object _dataSourceHelperLock = new object();
		/// <summary>
		/// Static, so it is shared by all instances; it is filled on first use by the
		/// CannotDetermineFieldsProviders property.
		/// </summary>
		private static IList cannotDetermineFieldsProviders;

		public LocalDataSourceSchemaProvider(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
				throw new ArgumentNullException(nameof(serviceProvider));

			_serviceProvider = serviceProvider;

            // Lazy with the default thread-safety mode runs this factory once, even when several
            // threads request a schema at the same time.
            _schemaProvidersFactory = new System.Lazy<Func<string, Func<DbConnection,DataSchema>>>(() => {

                return SchemaProvidersFactory
                    .CreateSchemaProvidersFactory(ConfigurationManager.DataProviders)
                    .Memoize(false);
            });

        }

        /// <summary>
        /// Resolves the connection properties and delegates to DataSourceHelper.ExecuteQuery,
        /// passing the credentials as a user/password tuple or null when they are empty.
        /// DataSourceException codes are turned into plain exceptions carrying localized messages.
        /// </summary>
        protected override DataTable Execute(PageReportModel.DataSource dataSource, Credentials credentials, PageReportModel.Query query, CommandBehavior commandBehavior, int previewLimit)
        {
            var connectionProperties = GetConnectionProperties(dataSource);

            if (connectionProperties == null)
                throw new NotSupportedException("Connection string is not specified.");

            try
            {
                var dataTable = DataSourceHelper.ExecuteQuery(connectionProperties, query, credentials.AreEmpty ? null : new Tuple<string, string>(credentials.UserName, credentials.Password), commandBehavior, previewLimit, true);
                return dataTable;
            }
            catch (DataSourceException e)
            {
                if (e.Code == DataSourceException.Codes.UnableToCreateConnection)
                {
                    // Falls back to a fixed text when the provider gave an empty message, so the
                    // formatted message always has some detail.
                    throw new Exception(ErrorOpeningConnectionMessage(string.IsNullOrEmpty(e.Message) ? "Unable to create connection" : e.Message));
                }
                if (e.Code == DataSourceException.Codes.UnableToOpenConnection)
                {
                    throw new Exception(ErrorOpeningConnectionMessage(e));
                }
                if (e.Code == DataSourceException.Codes.ExecuteQueryError)
                {
                    throw new Exception(ErrorExecutingQueryMessage(e));
                }
                // Any other code is rethrown with the original message only, without a template.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Puts the exception's message into the localized open-connection template; a null
        /// exception fills the placeholder with an empty string.
        /// </summary>
        public static string ErrorOpeningConnectionMessage(Exception exception)
        {
            return string.Format(CommonResources.ErrorOpeningConnectionMessage, exception?.Message ?? "");
        }

        public static string ErrorOpeningConnectionMessage(string message)
        {
            return string.Format(CommonResources.ErrorOpeningConnectionMessage, message ?? "");
        }

        /// <summary>
        /// Created once under its own lock. Building it reads Providers, which takes a second lock,
        /// so the first access takes this lock and then the providers lock, in that order.
        /// </summary>
        private DataSourceHelper DataSourceHelper
        {
            get
            {
                lock (_dataSourceHelperLock)
                {
                    if (_dataSourceHelper == null)
                    {
                        // The cast yields null when the service is not registered; the helper is
                        // still created.
                        var service = (IExpressionEvaluatorService)ServiceProvider.GetService(typeof(IExpressionEvaluatorService));
                        _dataSourceHelper = new DataSourceHelper(Providers, service, _serviceProvider.GetService<ResourceLocator>());
                    }
                    return _dataSourceHelper;
                }
            }
        }

        /// <summary>
        /// The outer try handles connection creation and open failures, and records them in the
        /// failed-connection cache. The inner try handles command creation and execution failures,
        /// which are not cached. The finally closes the connection on every path, including early
        /// returns before Open.
        /// </summary>
        protected override QueryValidation ValidateQuery(PageReportModel.DataSource dataSource, PageReportModel.Query query, Credentials credentials, ISynchronizeInvoke invoker)
        {
            DbConnection connection = null;

            string errorMessage;
            try
            {
                var connectionProperties = GetConnectionProperties(dataSource);
                connection = PrepareConnection(connectionProperties, credentials);

                if (connection == null)
                    return new QueryValidation(QueryValidationResult.NoDataSourceConnection);

                // A previously failed connection string, validated without credentials, returns
                // the cached message without opening a connection.
                if (IsInvalidConnectionString(connection.ConnectionString, credentials))
                    return new QueryValidation(QueryValidationResult.Invalid, GetInvalidConnectionErrorMessage(connection.ConnectionString), invoker);

                connection.Open();

                try
                {
                    // CreateCommand swallows setup errors and returns null, so an error while
                    // evaluating the command text or parameters ends up here as the generic
                    // message.
                    DbCommand command = CreateCommand(connection, query, dataSource.ConnectionProperties.DataProvider);

                    if (command == null)
                    {
                        errorMessage = $"Failed to create command for data provider '{connection.GetType().FullName}'.";
                        return new QueryValidation(QueryValidationResult.Invalid, errorMessage, invoker);
                    }

                    // SingleRow is enough to get the field metadata. Field names that differ only
                    // by case count as duplicates; for example, Id and ID make the query invalid.
                    using (DbDataReader reader = command.ExecuteReader(CommandBehavior.SingleRow))
                    {
                        var duplicateFields = GetDuplicateFieldNames(reader).ToArray();
                        if (duplicateFields.Length != 0)
                        {
                            var message = string.Format(CommonResources.QueryHasDuplicateFields, string.Join(", ", duplicateFields));
                            return new QueryValidation(QueryValidationResult.Invalid, message, invoker);
                        }
                        // Reading the first row lets errors that a provider raises only while
                        // fetching data reach the inner handler instead of reporting success.
                        reader.Read();
                    }
                    // OBJECT and DATASET are valid, but the caller is told that no fields can be
                    // derived from them.
                    if (CannotDetermineFields(dataSource.ConnectionProperties.DataProvider))
                        return new QueryValidation(QueryValidationResult.ValidWithoutFields);

                    return new QueryValidation(QueryValidationResult.Valid);
                }
                catch (Exception ex)
                {
                    // A JSON query given as an expression is accepted even though its fields could not be fetched.
                    var isJsonProvider = dataSource.ConnectionProperties.DataProvider.Equals("JSON", StringComparison.InvariantCultureIgnoreCase);
                    // The provider name is compared case-insensitively here. A JSON query whose
                    // CommandText is an expression turns any execution error into
                    // ValidWithoutFields, while a constant JSON query that fails is reported as
                    // Invalid.
                    if (isJsonProvider && query.CommandText != null && !query.CommandText.IsConstant)
                        return new QueryValidation(QueryValidationResult.ValidWithoutFields);

                    // These errors are formatted with the execute-query template and are not added
                    // to the failed-connection cache.
                    var message = ErrorExecutingQueryMessage(ex);
                    return new QueryValidation(QueryValidationResult.Invalid, message, invoker);
                }
            }
            catch (Exception ex)
            {
                // Any failure before or during Open, including one thrown while creating the
                // connection, is reported with the open-connection template.
                errorMessage = string.Format(CommonResources.ErrorOpeningConnectionMessage, ex.Message);

                // Connection is null when PrepareConnection threw, and then nothing is cached.
                if (connection != null)
                    AddInvalidConnectionString(connection.ConnectionString, errorMessage);

                return new QueryValidation(QueryValidationResult.Invalid, errorMessage, invoker);
            }
            finally
            {
                // Close also runs when validation returned before Open was reached.
                if (connection != null)
                    connection.Close();
            }
        }

        /// <summary>
        /// A JSON provider error with a known code is replaced by its localized text, and other
        /// codes keep the exception's own message. Either text, or the message of any other
        /// exception, is then placed into the execute-query template.
        /// </summary>
        public static string ErrorExecutingQueryMessage(Exception exception)
        {
            string message = CommonResources.ErrorExecutingQueryMessage;

            if (exception is JsonDataProviderException jsonException)
            {
                string errorMessage;
                switch (jsonException.ErrorCode)
                {
                    case JsonDataProviderException.ErrorCodes.InvalidJsonData: errorMessage = CommonResources.InvalidJsonData; break;
                    case JsonDataProviderException.ErrorCodes.InvalidJsonPath: errorMessage = CommonResources.InvalidJsonPath; break;
                    case JsonDataProviderException.ErrorCodes.UnexpectedEndOfJsonPath: errorMessage = CommonResources.UnexpectedEndOfJsonPath; break;
                    case JsonDataProviderException.ErrorCodes.UnexpectedSymbolInJsonPath: errorMessage = CommonResources.UnexpectedSymbolInJsonPath; break;
                    case JsonDataProviderException.ErrorCodes.NoDataNoLocateDataSource: errorMessage = CommonResources.NoDataNoLocateDataSource; break;
                    default: errorMessage = jsonException.Message; break;
                }
                return string.Format(message, errorMessage);
            }
            
            message = string.Format(message, exception?.Message ?? "");
            return message;
        }

        /// <summary>
        /// A provider is unsupported when there are no connection properties, or when the factory
        /// lookup for its name in the configured providers has no invariant name. Otherwise the
        /// connection is created and opened, and constant JSON and XML sources are also probed.
        /// </summary>
        protected override DataSourceValidation ValidateDataSource(PageReportModel.DataSource dataSource, Credentials credentials, ISynchronizeInvoke invoker)
        {
            var connectionProperties = GetConnectionProperties(dataSource);
            if (connectionProperties == null || DataProviderFactories.Get(ConfigurationManager.DataProviders.ToArray(), connectionProperties.DataProvider).InvariantName == null)
                return new DataSourceValidation(DataSourceValidationResult.NotSupported, "Connection not supported", invoker);

            DbConnection connection = null;

            try
            {
                // JSON and XML connect strings containing an invalid expression are rejected
                // before any connection is attempted.
                if (CheckInvalidExpressionInConnectionString(connectionProperties))
                    return new DataSourceValidation(DataSourceValidationResult.Invalid, CommonResources.InvalidExpressionInConnectionString, invoker);

                connection = PrepareConnection(connectionProperties, credentials);

                if (connection == null)
                    return new DataSourceValidation(DataSourceValidationResult.NoConnection);

                // A connection created without a connection string gives a parse error with an
                // empty detail.
                if (connection.ConnectionString == null)
                    return new DataSourceValidation(DataSourceValidationResult.Invalid, ErrorParsingConnectionMessage(null), invoker);

                if (IsInvalidConnectionString(connection.ConnectionString, credentials))
                {
                    string errorMessage = GetInvalidConnectionErrorMessage(connection.ConnectionString);
                    return new DataSourceValidation(DataSourceValidationResult.Invalid, errorMessage, invoker);
                }

                connection.Open();

                // Check some special cases for XmlDataProvider and  JsonDataProvider
                // If the ConnectString is constant, run a root path query so that invalid data raises an exception.
                if (dataSource.ConnectionProperties.ConnectString.IsConstant)
                {
                    // This switch compares exactly, so a provider name in another case, such as
                    // json, skips the probe. "$" selects the JSON root and "/" the XML root.
                    switch (dataSource.ConnectionProperties.DataProvider)
                    {
                        case "JSON":
                            var jsonCommand = connection.CreateCommand();
                            jsonCommand.CommandText = "$";
                            jsonCommand.ExecuteReader(CommandBehavior.SingleRow);
                            break;
                        case "XML":
                            var commandXml = connection.CreateCommand();
                            commandXml.CommandText = "/";
                            commandXml.ExecuteReader(CommandBehavior.SingleRow);
                            break;
                    }
                }

                // Reached only when Open succeeded and, for constant JSON or XML sources, the root
                // probe did not throw.
                return new DataSourceValidation(DataSourceValidationResult.Valid);
            }
            catch (Exception e)
            {
                // Probe failures land here too, so bad JSON or XML data is reported with the
                // open-connection template and its connection string is cached as failed.
                string message = ErrorOpeningConnectionMessage(e);
                if (connection != null)
                    AddInvalidConnectionString(connection.ConnectionString, message);

                return new DataSourceValidation(DataSourceValidationResult.Invalid, message, invoker);
            }
            finally
            {
                if (connection != null)
                    connection.Close();
            }
        }

        /// <summary>
        /// Formats the parse template; a null message gives an empty detail, as for a connection
        /// that has no connection string.
        /// </summary>
        public static string ErrorParsingConnectionMessage(string message)
        {
            return string.Format(CommonResources.ErrorParsingConnectionMessage, message ?? "");
        }

#region Helper methods

        /// <summary>
        /// Resolves properties through the data source using the registered ResourceLocator; null
        /// means the data source has no usable connection information.
        /// </summary>
        private ConnectionProperties GetConnectionProperties(PageReportModel.DataSource dataSource)
        {
            var connectionProperties = dataSource.GetConnectionProperties(_serviceProvider.GetService<ResourceLocator>());

            if (connectionProperties == null)
                return null;

            return connectionProperties;
        }

        /// <summary>
        /// Returns null when there are no properties. Expressions in the connect string are
        /// evaluated through EvaluateExpressionAsString, and empty credentials are passed as null
        /// instead of a tuple.
        /// </summary>
        private DbConnection PrepareConnection(ConnectionProperties connectionProperties, Credentials credentials)
        {
            if (connectionProperties == null)
                return null;

            try
            {
                return Providers.CreateConnection(connectionProperties, EvaluateExpressionAsString, _serviceProvider.GetService<ResourceLocator>(), credentials.AreEmpty ? null : new Tuple<string, string>(credentials.UserName, credentials.Password));
            }
            catch (ArgumentException)
            {
                throw;
            }
        }

        /// <summary>
        /// Only JSON and XML, compared case-sensitively, have their connect string expression
        /// checked; other providers always pass.
        /// </summary>
        private bool CheckInvalidExpressionInConnectionString(ConnectionProperties connectionProperties)
        {
            return (connectionProperties.DataProvider == "JSON" || connectionProperties.DataProvider == "XML") && !connectionProperties.ConnectString.IsValid();
        }

        /// <summary>
        /// A missing schema provider becomes a NotSupportedException that names the data provider;
        /// every other DataSourceException propagates unchanged.
        /// </summary>
        public override DataSchema GetSchema(PageReportModel.DataSource dataSource, Credentials credentials)
        {
            try
            {
                var connectionProperties = GetConnectionProperties(dataSource);
                return this.GetSchema(connectionProperties, credentials);
            }
            catch (DataSourceException e)
            {
                switch (e.Code)
                {
                    case DataSourceException.Codes.SchemaProviderUnavaliable:
                        throw new NotSupportedException(string.Format(CommonResources.NoSchemaProvider, dataSource.ConnectionProperties.DataProvider));
                    default:
                        throw;
                }
            }
        }

        /// <summary>
        /// The schema provider is looked up before a connection is created, so an unsupported
        /// provider fails without connecting. Open failures are wrapped as UnableToOpenConnection
        /// and schema read failures as UnableToRetreiveSchema. The connection is closed only after
        /// a successful Open.
        /// </summary>
        private DataSchema GetSchema(ConnectionProperties connectionProperties, Credentials credentials)
        {
            var provider = GetSchemaProvider(connectionProperties.DataProvider);
            if (provider == null)
                throw new DataSourceException(DataSourceException.Codes.SchemaProviderUnavaliable);

            var connection = this.PrepareConnection(connectionProperties, credentials);

            try
            {
                connection.Open();
            }
            catch (Exception ex)
            {
                throw new DataSourceException(DataSourceException.Codes.UnableToOpenConnection, ex);
            }

            try
            {
                return provider(connection);
            }
            catch (Exception ex)
            {
                throw new DataSourceException(DataSourceException.Codes.UnableToRetreiveSchema, ex);
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Delegates to the lazily built factory; a null result means the provider has no schema
        /// function.
        /// </summary>
        private Func<DbConnection, DataSchema> GetSchemaProvider(string dataProvider)
        {
            return _schemaProvidersFactory.Value(dataProvider);
        }

        /// <summary>
        /// Returns null for a null query or missing connection properties. Field schemas come from
        /// DataSourceHelper.GetQuerySchema with the credentials as a tuple.
        /// </summary>
        public override ISchemaView GetSchema(PageReportModel.DataSource dataSource, PageReportModel.Query query, Credentials credentials)
        {
            if (query == null)
                return null;
            var connectionProperties = GetConnectionProperties(dataSource);
            if (connectionProperties == null)
                return null;

            try
            {
                return DataSourceHelper.GetQuerySchema(connectionProperties, query, credentials.AreEmpty ? null : new Tuple<string, string>(credentials.UserName, credentials.Password));
            }
            catch (DataSourceException e)
            {
                ErrorRetreivingSchemaMessage(e);
                // A DataSourceException gives the same null result as a missing query; other
                // exception types propagate to the caller.
                return null;
            }
        }

        /// <summary>
        /// Formats the retrieve-schema template, with an empty placeholder for a null exception.
        /// </summary>
        public static string ErrorRetreivingSchemaMessage(Exception exception)
        {
            return string.Format(CommonResources.ErrorRetrievingSchemaMessage, exception?.Message ?? "");
        }

        /// <summary>
        /// Throws only when there are no connection properties. Any failure while reading stored
        /// procedure parameters gives an empty list, and each result is copied as a name/value
        /// DataParameter.
        /// </summary>
        public override ICollection<IDataParameter> GetParameters(PageReportModel.DataSource dataSource, PageReportModel.Query query, Credentials credentials)
        {
            var connectionProperties = GetConnectionProperties(dataSource);

            if (connectionProperties == null)
                throw new NotSupportedException("Connection string is not specified.");

            try
            {
                return DataSourceHelper.GetStoredProcedureParameters(connectionProperties, query.CommandText, credentials.AreEmpty ? null : new Tuple<string, string>(credentials.UserName, credentials.Password), query.Timeout)
                    .Select(p => new DataParameter(p.ParameterName, p.Value))
                    .ToArray();
            }
            catch (Exception)
            {
                return new List<IDataParameter>();
            }
        }

        /// <summary>
        /// Sets the command text from the evaluated expression, the timeout and the mapped command
        /// type, and adds parameters only when the query has any. Any exception during setup
        /// returns null instead of propagating.
        /// </summary>
        private DbCommand CreateCommand(DbConnection connection, PageReportModel.Query queryDefinition, string dataProviderName)
        {
            if (connection == null)
                return null;

            DbCommand command = connection.CreateCommand();
            if (command == null)
            {
                return null;
            }

            try
            {
                command.CommandText = EvaluateExpressionAsString(queryDefinition.CommandText);
                command.CommandTimeout = queryDefinition.Timeout;
                command.CommandType = MapCommandType(queryDefinition.CommandType);

                if (queryDefinition.QueryParameters != null && queryDefinition.QueryParameters.Count > 0)
                {
                    // The as-cast yields null when the provider's adapter does not implement
                    // IDbCommandParametersAdapter, which selects the plain DbParameter path in
                    // SetCommandParameters.
                    var dbCommandParametersAdapter = this.Providers.GetAdapter(dataProviderName) as IDbCommandParametersAdapter;

                    SetCommandParameters(dbCommandParametersAdapter, queryDefinition.QueryParameters, command);
                }

                return command;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a sorted array with SQL first and the other providers ordered by their
        /// human-readable names.
        /// </summary>
        public override DataProviderInfo[] AvailableDataProviders
        {
            get
            {
                var array = this.ConfigurationManager.DataProviders.ToArray();
                Array.Sort(array, new ProviderNameComparer());
                return array;
            }
        }

        private IServiceProvider ServiceProvider => _serviceProvider;

        /// <summary>
        /// Unrecognized values fall back to Text, the same as an explicit Text query.
        /// </summary>
        private static CommandType MapCommandType(PageReportModel.QueryCommandType rdlCommandType)
        {
            switch (rdlCommandType)
            {
                case PageReportModel.QueryCommandType.Text:
                    return CommandType.Text;
                case PageReportModel.QueryCommandType.TableDirect:
                    return CommandType.TableDirect;
                case PageReportModel.QueryCommandType.StoredProcedure:
                    return CommandType.StoredProcedure;
                default:
                    return CommandType.Text;
            }
        }

        /// <summary>
        /// A null expression gives an empty string, and a constant is evaluated without the
        /// service. Other expressions go through the evaluator service; a missing service gives ""
        /// and a null result also becomes "" through Convert.ToString.
        /// </summary>
        private string EvaluateExpressionAsString(ExpressionInfo expression)
        {
            if (expression == null)
                return string.Empty;

            if (expression.IsConstant)
                return expression.EvalConstString();

            IExpressionEvaluatorService expressionEvaluatorService = ServiceProvider.GetService<IExpressionEvaluatorService>();

            if (expressionEvaluatorService == null)
                return "";
            return Convert.ToString(expressionEvaluatorService.Evaluate(expression));
        }

        /// <summary>
        /// Unlike EvaluateExpressionAsString it has no null or constant shortcut. A missing service
        /// returns "" instead of null, so the caller's DBNull.Value fallback does not apply in that
        /// case.
        /// </summary>
        private object EvaluateExpressionAsObject(ExpressionInfo expression)
        {
            IExpressionEvaluatorService expressionEvaluatorService = ServiceProvider.GetService<IExpressionEvaluatorService>();

            if (expressionEvaluatorService == null)
                return "";

            object value = expressionEvaluatorService.Evaluate(expression);

            return value;
        }

        /// <summary>
        /// Uses double-checked locking: the fast path reads the volatile field, and the lock makes
        /// sure only one factory is ever assigned.
        /// </summary>
        private IDataProvidersFactory Providers
        {
            get
            {
                if (_dataProviders != null)
                    return _dataProviders;

                lock (_dataProvidersLockObject)
                {
                    if (_dataProviders == null)
                    {
                        var configurationManager = ConfigurationManager;
                        _dataProviders = new CustomDataProvidersFactory(configurationManager.DataProviders);
                    }
                }

                return _dataProviders;
            }
        }

        /// <summary>
        /// Not cached, so each access asks the service provider again. When no
        /// IConfigurationManager is registered, a new ReportingConfiguration is built over the
        /// registered IConfigurationProvider, or over a default provider when none is registered.
        /// </summary>
        private IConfigurationManager ConfigurationManager
        {
            get
            {
                var result = _serviceProvider.GetService(typeof(IConfigurationManager)) as IConfigurationManager;
                if (result == null)
                {
                    var config = _serviceProvider.GetService(typeof(IConfigurationProvider)) as IConfigurationProvider;
                    if (config == null)
                        config = new DefaultConfigurationProvider();
                    result = new ReportingConfiguration(config);
                }
                return result;
            }
        }

        /// <summary>
        /// Supplying credentials always bypasses the cache, so a string that failed without
        /// credentials is retried once a user name and password are given.
        /// </summary>
        private bool IsInvalidConnectionString(string connectionString, Credentials credentials)
        {
            if (!credentials.AreEmpty)
                return false;

            lock (_failedConnectionsLockObject)
                return _failedConnections.Contains(connectionString);
        }

        /// <summary>
        /// The first recorded message wins; later failures for the same string do not replace it.
        /// </summary>
        private void AddInvalidConnectionString(string connectionString, string errorMessage)
        {
            lock (_failedConnectionsLockObject)
            {
                if (!_failedConnections.Contains(connectionString))
                    _failedConnections.Add(connectionString, errorMessage);
            }
        }

        /// <summary>
        /// Returns an empty string when the connection string has no cached failure.
        /// </summary>
        private string GetInvalidConnectionErrorMessage(string connectionString)
        {
            lock (_failedConnectionsLockObject)
            {
                if (_failedConnections.Contains(connectionString))
                    return (string)_failedConnections[connectionString];
            }
            return string.Empty;
        }

        /// <summary>
        /// ArrayList.Contains uses exact string equality, so "object" in lower case does not match.
        /// </summary>
        private static bool CannotDetermineFields(string dataprovider)
        {
            return CannotDetermineFieldsProviders.Contains(dataprovider);
        }

        private static IList CannotDetermineFieldsProviders
        {
            get
            {
                if (cannotDetermineFieldsProviders == null)
                {
                    cannotDetermineFieldsProviders = new ArrayList();
                    cannotDetermineFieldsProviders.Add("OBJECT");
                    cannotDetermineFieldsProviders.Add("DATASET");
                }
                return cannotDetermineFieldsProviders;
            }
        }

        /// <summary>
        /// Orders DataProviderInfo entries: identical invariant names are equal, SQL sorts before
        /// everything else, and the rest compare by human-readable name, case-sensitively, in the
        /// current UI culture.
        /// </summary>
        private sealed class ProviderNameComparer : IComparer
        {
            private static int Compare(DataProviderInfo x, DataProviderInfo y)
            {
                if (string.CompareOrdinal(x.InvariantName, y.InvariantName) == 0)
                    return 0;

                // For example, x = SQL and y = OLEDB gives -1, whatever their human-readable names
                // are.
                if (string.CompareOrdinal("SQL", x.InvariantName) == 0)
                    return -1;

                if (string.CompareOrdinal("SQL", y.InvariantName) == 0)
                    return 1;

                return string.Compare(x.HumanReadableName, y.HumanReadableName, false, System.Globalization.CultureInfo.CurrentUICulture);
            }

            int IComparer.Compare(object x, object y)
            {
                // Both arguments must be DataProviderInfo; any other type throws
                // InvalidCastException.
                return Compare((DataProviderInfo)x, (DataProviderInfo)y);
            }
        }

        /// <summary>
        /// Groups field names by their upper-case form in the current culture and yields that form
        /// for every group with more than one name; for fields Id, ID and Name it yields ID. The
        /// result is lazy and enumerates the reader's names only when consumed.
        /// </summary>
        private static IEnumerable<string> GetDuplicateFieldNames(IDataReader reader)
        {
            return Enumerable.Range(0, reader.FieldCount)
                .Select(reader.GetName)
                .GroupBy(x => x.ToUpper()) // Poor man's CaseInsensitiveEquality comparer + proper grouping by name with different case.
                .Where(g => g.Count() > 1)
                .Select(y => y.Key);
        }

        /// <summary>
        /// With an adapter, parameters are collected, de-duplicated by exact name with the first
        /// occurrence kept, and then handed to the adapter. Without one, existing command
        /// parameters are cleared and every query parameter is added as a DbParameter, duplicates
        /// included.
        /// </summary>
        private void SetCommandParameters(IDbCommandParametersAdapter adapter, PageReportModel.QueryParameterCollection queryParameters, DbCommand command)
        {
            if (adapter != null)
            {
                var dbparameters = new List<DbCommandParameter>();

                foreach (PageReportModel.QueryParameter queryParameter in queryParameters)
                {
                    // Skip parameters duplicated in the report
                    if (dbparameters.Any(p => p.Name == queryParameter.Name))
                        continue;

                    // A null evaluation result is sent as DBNull.Value so the provider receives a
                    // database null.
                    object parameterValue = EvaluateExpressionAsObject(queryParameter.Value) ?? DBNull.Value;
                    dbparameters.Add(new DbCommandParameter(queryParameter.Name, parameterValue));
                }

                adapter.SetParameters(dbparameters, command);
            }
            else
            {
                command.Parameters.Clear();

                foreach (PageReportModel.QueryParameter queryParameter in queryParameters)
                {
                    DbParameter parameter = command.CreateParameter();
                    parameter.ParameterName = queryParameter.Name;

                    // Same null-to-DBNull rule as the adapter path, so both paths pass the same
                    // values for the same query parameters.
                    object parameterValue = EvaluateExpressionAsObject(queryParameter.Value) ?? DBNull.Value;
                    parameter.Value = parameterValue;

                    command.Parameters.Add(parameter);
                }
            }
        }

#endregion
    }
}
