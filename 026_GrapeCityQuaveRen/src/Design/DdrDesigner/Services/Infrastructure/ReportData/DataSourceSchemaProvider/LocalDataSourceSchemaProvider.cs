/*
 * Runs design-time data operations against locally configured data providers: it validates data
 * sources and queries, executes preview queries, reads database and query schemas and lists stored
 * procedure parameters. Most operations first resolve the data source's connection properties,
 * then either pass them to a lazily built DataSourceHelper or create a DbConnection through the
 * lazily built providers factory and open it themselves. Connections opened here are closed in
 * finally blocks. When opening a connection fails during validation, the error message is cached
 * per connection string. Later validations with empty credentials return that cached message
 * instead of trying the connection again. Expressions in command text, connection strings and
 * parameters are evaluated through the expression evaluator service obtained from the service
 * provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Data;
using GrapeCity.QuaveRen.ReportsCore.Data.DataProviders;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Json;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using DataTable = GrapeCity.QuaveRen.Extensibility.Data.DataTable;
using IDataParameter = GrapeCity.QuaveRen.Extensibility.Data.IDataParameter;
using CommandBehavior = System.Data.CommandBehavior;
using CommandType = System.Data.CommandType;
using IDataReader = System.Data.IDataReader;
using DataParameter = GrapeCity.BI.Data.DataProviders.DataParameter;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData.DataSourceSchemaProvider
{
    /// <summary>
    /// Each lazily built or shared piece of state has its own lock object, so building the helper,
    /// the providers factory and the failure cache never contend with one another.
    /// </summary>
    internal sealed class LocalDataSourceSchemaProvider : DataSourceSchemaProviderBase
    {
        /// <summary>
        /// Maps a connection string to the error message from its failed open attempt. Only
        /// AddInvalidConnectionString writes to it and nothing here removes entries, so a failure
        /// stays remembered for the lifetime of this instance.
        /// </summary>
        private readonly IDictionary _failedConnections = new HybridDictionary();
        private readonly object _failedConnectionsLockObject = new object();
        private readonly IServiceProvider _serviceProvider;
        private readonly object _dataProvidersLockObject = new object();
        private readonly object _dataSourceHelperLock = new object();
        /// <summary>
        /// Volatile so that the unlocked first check in Providers sees a fully constructed factory
        /// published by another thread.
        /// </summary>
        private volatile IDataProvidersFactory _dataProviders;
        private DataSourceHelper _dataSourceHelper;
        /// <summary>
        /// Resolves a data provider name to a delegate that reads a DataSchema from an open
        /// connection, or to null when the provider has no schema support.
        /// </summary>
        private Lazy<Func<string, Func<DbConnection, DataSchema>>> _schemaProvidersFactory;

        public LocalDataSourceSchemaProvider(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException(nameof(serviceProvider));
            }

            _serviceProvider = serviceProvider;
            // Lazy postpones reading the configured data providers until the first schema request.
            // Its default thread-safety mode runs the factory delegate only once, even under
            // concurrent access.
            _schemaProvidersFactory = new Lazy<Func<string, Func<DbConnection, DataSchema>>>(() => 
                SchemaProvidersFactory.CreateSchemaProvidersFactory(ConfigurationManager.DataProviders).Memoize());
        }

        protected override DataTable Execute(PageReportModel.DataSource dataSource, Credentials credentials, 
            Query query, CommandBehavior commandBehavior, int previewLimit)
        {
            // A null result has already been logged by GetConnectionProperties, so only the
            // exception is raised here.
            PageReportModel.ConnectionProperties connectionProperties = GetConnectionProperties(dataSource);
            if (connectionProperties == null)
                throw new NotSupportedException("Connection string is not specified.");
            try
            {
                // Empty credentials are passed as null rather than as an empty user/password pair.
                // The same conversion is repeated in every method that forwards credentials.
                return DataSourceHelper.ExecuteQuery(connectionProperties, query, 
                    credentials.AreEmpty ? null : new Tuple<string, string>(credentials.UserName, credentials.Password),
                    commandBehavior, previewLimit, true);
            }
            catch (DataSourceException ex)
            {
                // Each known DataSourceException code becomes a plain Exception with a user-facing
                // message. The creation case falls back to a fixed text when the provider gave no
                // message.
                if (ex.Code == DataSourceException.Codes.UnableToCreateConnection)
                {
                    string message = string.IsNullOrEmpty(ex.Message) ? "Unable to create connection" : ex.Message;
                    string exceptionMessage = ErrorOpeningConnectionMessage(message);
                    Trace.TraceError("Error opening connection: " + message);
                    throw new Exception(exceptionMessage);
                }
                if (ex.Code == DataSourceException.Codes.UnableToOpenConnection)
                {
                    // This branch reads InnerException.Message, so it depends on the helper
                    // attaching the underlying cause for this code.
                    Trace.TraceError("Error opening connection: " + ex.InnerException.Message);
                    throw new Exception(ErrorOpeningConnectionMessage(ex));
                }
                // Query errors are not traced here, only wrapped; ErrorExecutingQueryMessage picks
                // the text shown to the user.
                if (ex.Code == DataSourceException.Codes.ExecuteQueryError)
                {
                    throw new Exception(ErrorExecutingQueryMessage(ex));
                }
                if (ex.Code == DataSourceException.Codes.InvalidConnectionString)
                {
                    Trace.TraceError("Error setting connection string for data provider. Details:" + ex.Message);
                    throw new Exception(ex.Message);
                }
                // Any other code is traced and rethrown with its message only, so the original
                // exception type and stack trace are lost.
                Trace.TraceError(ex.Message);
                throw new Exception(ex.Message);
            }
        }

        public static string ErrorOpeningConnectionMessage(Exception exception)
        {
            // A null exception or null message formats as an empty string rather than failing the
            // format call.
            return string.Format(CommonResources.ErrorOpeningConnectionMessage, exception?.Message ?? "");
        }

        public static string ErrorOpeningConnectionMessage(string message)
        {
            return string.Format(CommonResources.ErrorOpeningConnectionMessage, message ?? "");
        }

        /// <summary>
        /// Every access takes the lock, not only the first one. The helper is created even when the
        /// evaluator service is missing, with a null evaluator, so the problem only shows up in the
        /// trace log.
        /// </summary>
        private DataSourceHelper DataSourceHelper
        {
            get
            {
                lock (_dataSourceHelperLock)
                {
                    if (_dataSourceHelper == null)
                    {
                        var expressionEvaluator = (IExpressionEvaluatorService)ServiceProvider.GetService(
                            typeof(IExpressionEvaluatorService));
                        if (expressionEvaluator == null)
                        {
                            Trace.TraceError("IExpressionEvaluatorService is not available.");
                        }
                        _dataSourceHelper = new DataSourceHelper(Providers, expressionEvaluator, 
                            _serviceProvider.GetService<ResourceLocator>());
                    }
                    return _dataSourceHelper;
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order: a missing connection, then a cached failure, then
        /// opening the connection, then building and running the command, then checking for
        /// duplicate field names. The first problem found decides the result.
        /// </summary>
        protected override QueryValidation ValidateQuery(PageReportModel.DataSource dataSource, Query query, Credentials credentials, ISynchronizeInvoke invoker)
        {
            DbConnection connection = null;

            try
            {
                PageReportModel.ConnectionProperties connectionProperties = GetConnectionProperties(dataSource);
                connection = PrepareConnection(connectionProperties, credentials);
                if (connection == null)
                {
                    return new QueryValidation(QueryValidationResult.NoDataSourceConnection);
                }
                // Skips a connection string that already failed, but only when no credentials were
                // supplied. Otherwise the user could never retry a failed server with a login.
                if (IsInvalidConnectionString(connection.ConnectionString, credentials))
                {
                    return new QueryValidation(QueryValidationResult.Invalid, GetInvalidConnectionErrorMessage(connection.ConnectionString), invoker);
                }

                // The connection must be open before a command can be executed. Failures here fall
                // to the outer catch and are recorded as bad connection strings.
                connection.Open();
                try
                {
                    var command = CreateCommand(connection, query, dataSource.ConnectionProperties.DataProvider);
                    if (command == null)
                    {
                        string message = string.Format("Failed to create command for data provider '{0}'.", connection.GetType().FullName);
                        Trace.TraceError(message);
                        return new QueryValidation(QueryValidationResult.Invalid, message, invoker);
                    }

                    // SingleRow asks the provider to return at most one row, which is enough to
                    // see the result's columns without fetching the whole result.
                    using (var reader = command.ExecuteReader(CommandBehavior.SingleRow))
                    {
                        // For example, columns "Id" and "ID" group under "ID", so the query is
                        // rejected with the message listing "ID".
                        string[] duplicateNames = GetDuplicateFieldNames(reader).ToArray();
                        if (duplicateNames.Length > 0)
                        {
                            string message = string.Format(CommonResources.QueryHasDuplicateFields, string.Join(", ", duplicateNames));
                            Trace.TraceError(message);
                            return new QueryValidation(QueryValidationResult.Invalid, message, invoker);
                        }
                        // The return value is ignored. Reading the first row only exercises the
                        // query so that errors raised while reading surface in this try block.
                        reader.Read();
                    }
                    // For providers listed in CannotDetermineFieldsProviders, a successful run
                    // still cannot describe the fields, so the result says so explicitly.
                    if (CannotDetermineFields(dataSource.ConnectionProperties.DataProvider))
                    {
                        return new QueryValidation(QueryValidationResult.ValidWithoutFields);
                    }
                    return new QueryValidation(QueryValidationResult.Valid);
                }
                catch (Exception ex)
                {
                    // For the JSON provider, a failure is not reported when the command text is an
                    // expression rather than a constant. The query counts as valid, just without
                    // known fields. The provider name comparison here ignores case.
                    if (dataSource.ConnectionProperties.DataProvider.Equals("JSON", StringComparison.InvariantCultureIgnoreCase) &&
                        query.CommandText != null && !query.CommandText.IsConstant)
                    {
                        return new QueryValidation(QueryValidationResult.ValidWithoutFields);
                    }
                    // This inner catch does not cache the connection string, because the
                    // connection itself opened successfully.
                    return new QueryValidation(QueryValidationResult.Invalid, ErrorExecutingQueryMessage(ex), invoker);
                }
            }
            catch (Exception ex)
            {
                // Reached when preparing or opening the connection throws. The message is cached
                // under the connection string so later credential-less validations can return it
                // without reconnecting.
                string message = string.Format(CommonResources.ErrorOpeningConnectionMessage, ex.Message);
                if (connection != null)
                {
                    AddInvalidConnectionString(connection.ConnectionString, message);
                }
                Trace.TraceError("Error opening connection: " + ex);
                return new QueryValidation(QueryValidationResult.Invalid, message, invoker);
            }
            finally
            {
                // Runs on every path, including the early returns, so a connection opened above is
                // always closed.
                connection?.Close();
            }
        }

        public static string ErrorExecutingQueryMessage(Exception exception)
        {
            string message = CommonResources.ErrorExecutingQueryMessage;
            // JSON provider exceptions are reported by their error code instead of their message
            // text. Any other exception, or null, uses its message or an empty string.
            if (exception is JsonDataProviderException jsonException)
                message = string.Format(message, jsonException.ErrorCode.ToString());
            else
                message = string.Format(message, exception?.Message ?? "");
            return message;
        }

        protected override DataSourceValidation ValidateDataSource(PageReportModel.DataSource dataSource, Credentials credentials, ISynchronizeInvoke invoker)
        {
            PageReportModel.ConnectionProperties connectionProperties = GetConnectionProperties(dataSource);
            // A data source counts as unsupported when its provider name does not resolve to a
            // configured provider with an invariant name.
            if (connectionProperties == null || 
                DataProviderFactories.Get(ConfigurationManager.DataProviders.ToArray(), 
                    connectionProperties.DataProvider).InvariantName == null)
            {
                return new DataSourceValidation(DataSourceValidationResult.NotSupported, "Connection not supported", invoker);
            }

            DbConnection connection = null;
            try
            {
                // Only the JSON and XML providers have their connection string checked for a valid
                // expression, before any connection is created.
                if (CheckInvalidExpressionInConnectionString(connectionProperties))
                {
                    return new DataSourceValidation(DataSourceValidationResult.Invalid, CommonResources.InvalidExpressionInConnectionString, invoker);
                }
                
                connection = PrepareConnection(connectionProperties, credentials);

                if (connection == null)
                {
                    return new DataSourceValidation(DataSourceValidationResult.NoConnection);
                }

                // A created connection whose connection string is still null is reported as a
                // parse error with an empty detail.
                if (connection.ConnectionString == null)
                {
                    return new DataSourceValidation(
                        DataSourceValidationResult.Invalid,
                        ErrorParsingConnectionMessage(null), invoker);
                }
                if (IsInvalidConnectionString(connection.ConnectionString, credentials))
                {
                    string message = GetInvalidConnectionErrorMessage(connection.ConnectionString);
                    Trace.TraceError(message);
                    return new DataSourceValidation(DataSourceValidationResult.Invalid, message, invoker);
                }
                // Opening is the actual test. The connection is closed again in finally, and any
                // exception is cached below under the connection string.
                connection.Open();

                return new DataSourceValidation(DataSourceValidationResult.Valid);
            }
            catch (Exception exception)
            {
                string message = ErrorOpeningConnectionMessage(exception);
                if (connection != null)
                {
                    AddInvalidConnectionString(connection.ConnectionString, message);
                }

                Trace.TraceError("Error opening connection: " + exception);
                return new DataSourceValidation(DataSourceValidationResult.Invalid, message, invoker);
            }
            finally
            {
                connection?.Close();
            }
        }

        public static string ErrorParsingConnectionMessage(string message)
        {
            return string.Format(CommonResources.ErrorParsingConnectionMessage, message ?? "");
        }

        /// <summary>
        /// Resolves the properties with the resource locator, so that they can come from a
        /// referenced shared data source. Callers must handle the null result themselves.
        /// </summary>
        private PageReportModel.ConnectionProperties GetConnectionProperties(PageReportModel.DataSource dataSource)
        {
            PageReportModel.ConnectionProperties properties = dataSource.GetConnectionProperties(
                _serviceProvider.GetService<ResourceLocator>());
            if (properties == null)
            {
                Trace.TraceError("DataSource '{0}' has null ConnectionProperties.", dataSource.Name);
                return null;
            }
            return properties;
        }

        /// <summary>
        /// Returns null when there are no properties or when the factory does not recognize the
        /// provider. Argument errors from applying the connection string are logged and rethrown,
        /// and other exceptions pass through unchanged.
        /// </summary>
        private DbConnection PrepareConnection(PageReportModel.ConnectionProperties connectionProperties, Credentials credentials)
        {
            if (connectionProperties == null)
            {
                return null;
            }

            try
            {
                // The evaluator delegate lets the factory resolve expressions inside the
                // connection string before the connection is built.
                var connection = Providers.CreateConnection(connectionProperties,
                    EvaluateExpressionAsString,
                    _serviceProvider.GetService<ResourceLocator>(),
                    credentials.AreEmpty ? null : new Tuple<string, string>(credentials.UserName, credentials.Password));
                if (connection == null)
                    Trace.TraceError("Unrecognized DataProvider type: '{0}'.", connectionProperties.DataProvider);
                return connection;
            }
            catch (ArgumentException ex)
            {
                Trace.TraceError("Error setting connection string for data provider. Details:" + ex.Message);
                throw;
            }
        }

        private bool CheckInvalidExpressionInConnectionString(PageReportModel.ConnectionProperties connectionProperties)
        {
            // These name comparisons are case-sensitive, unlike the JSON check in ValidateQuery.
            return (connectionProperties.DataProvider == "JSON" || connectionProperties.DataProvider == "XML") && !connectionProperties.ConnectString.IsValid();
        }

        public override DataSchema GetSchema(PageReportModel.DataSource dataSource, Credentials credentials)
        {
            try
            {
                PageReportModel.ConnectionProperties connectionProperties = GetConnectionProperties(dataSource);
                return GetSchema(connectionProperties, credentials);
            }
            catch (DataSourceException ex)
            {
                // A schema read failure is only traced and then rethrown. A missing schema
                // provider becomes a NotSupportedException that names the data provider.
                if (ex.Code == DataSourceException.Codes.UnableToRetreiveSchema)
                    Trace.TraceError("The data provider caused an exception while attempting to retrieve schema information:" + ex);
                if (ex.Code == DataSourceException.Codes.SchemaProviderUnavaliable)
                {
                    throw new NotSupportedException(string.Format(CommonResources.NoSchemaProvider, dataSource.ConnectionProperties.DataProvider));
                }
                throw;
            }
        }

        private DataSchema GetSchema(PageReportModel.ConnectionProperties connectionProperties, Credentials credentials)
        {
            // Looking up the schema provider before creating the connection means an unsupported
            // provider fails without any connection attempt.
            var schemaProvider = GetSchemaProvider(connectionProperties.DataProvider);
            if (schemaProvider == null)
                throw new DataSourceException(DataSourceException.Codes.SchemaProviderUnavaliable);

            DbConnection connection = PrepareConnection(connectionProperties, credentials);

            try
            {
                // If PrepareConnection returned null, this call throws a NullReferenceException.
                // It is wrapped in the same way as a real open failure.
                connection.Open();
            }
            catch (Exception e)
            {
                throw new DataSourceException(DataSourceException.Codes.UnableToOpenConnection, e);
            }

            try
            {
                // The schema delegate receives the open connection. Whatever it throws is wrapped
                // with the UnableToRetreiveSchema code, and the connection is closed either way.
                return schemaProvider(connection);
            }
            catch (Exception exception)
            {
                throw new DataSourceException(DataSourceException.Codes.UnableToRetreiveSchema, exception);
            }
            finally
            {
                connection.Close();
            }
        }

        private Func<DbConnection, DataSchema> GetSchemaProvider(string dataProvider)
        {
            // The first call triggers the Lazy factory, which reads the configured providers.
            return _schemaProvidersFactory.Value(dataProvider);
        }

        public override ISchemaView GetSchema(PageReportModel.DataSource dataSource, Query query, Credentials credentials)
        {
            // Null is the normal "no schema" result here; a missing query or missing properties
            // yields it without any error.
            if (query == null)
                return null;
            PageReportModel.ConnectionProperties connectionProperties = GetConnectionProperties(dataSource);
            if (connectionProperties == null)
                return null;

            try
            {
                return new SchemaView(DataSourceHelper.GetQuerySchema(connectionProperties, query,
                    credentials.AreEmpty ? null : new Tuple<string, string>(credentials.UserName, credentials.Password))
                    .Select((x) => 
                    new SchemaField(x.Name, Type.GetType(x.DataType) ?? typeof(object))).Cast<ISchemaField>().ToArray());
            }
            catch (Exception ex)
            {
                // Any failure is only traced, so callers see null exactly as they would for a
                // missing query.
                Trace.TraceError(ErrorRetreivingSchemaMessage(ex));
                return null;
            }
        }

        public static string ErrorRetreivingSchemaMessage(Exception exception)
        {
            return string.Format(CommonResources.ErrorRetrievingSchemaMessage, exception?.Message ?? "");
        }

        public override ICollection<IDataParameter> GetParameters(PageReportModel.DataSource dataSource, Query query, Credentials credentials)
        {
            PageReportModel.ConnectionProperties connectionProperties = GetConnectionProperties(dataSource);
            if (connectionProperties == null)
                throw new NotSupportedException("Connection string is not specified.");

            try
            {
                // The command text expression is cast straight to a string and is not evaluated.
                // Each returned parameter keeps only its name and value.
                return DataSourceHelper.GetStoredProcedureParameters(connectionProperties, (string)query.CommandText,
                    credentials.AreEmpty ? null : new Tuple<string, string>(credentials.UserName, credentials.Password),
                    query.Timeout).Select(p => new DataParameter(p.ParameterName, p.Value)).ToArray();
            }
            catch (Exception)
            {
                // Every error, including connection failures, yields an empty list, so callers
                // cannot tell "no parameters" from "could not ask".
                return new List<IDataParameter>();
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the command cannot be created or configured, and
        /// logs the reason. The caller turns null into a validation error.
        /// </summary>
        private DbCommand CreateCommand(DbConnection connection, PageReportModel.Query queryDefinition, string dataProviderName)
        {
            if (connection == null)
            {
                return null;
            }

            DbCommand command = connection.CreateCommand();
            if (command == null)
            {
                Trace.TraceError(string.Format("Provider '{0}' could not create command for Query.", connection.GetType().FullName));
                return null;
            }

            try
            {

                // The command text is evaluated as an expression. A null expression becomes an
                // empty command text.
                command.CommandText = EvaluateExpressionAsString(queryDefinition.CommandText);
                command.CommandTimeout = queryDefinition.Timeout;
                command.CommandType = MapCommandType(queryDefinition.CommandType);
                if (queryDefinition.QueryParameters != null && queryDefinition.QueryParameters.Count > 0)
                {
                    // The provider's adapter is used only when it implements
                    // IDbCommandParametersAdapter. Otherwise SetCommandParameters falls back to
                    // plain DbParameters.
                    var adapter = Providers.GetAdapter((dataProviderName)) as IDbCommandParametersAdapter;
                    SetCommandParameters(adapter, queryDefinition.QueryParameters, command);
                }

                return command;
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error initializing command for data provider '{0}'. Extended information:" + ex, connection.GetType().FullName);
                return null;
            }
        }

        public override DataProviderInfo[] AvailableDataProviders
        {
            get
            {
                // ToArray gives a fresh array, so sorting it does not reorder the configured
                // provider list.
                var providersList = ConfigurationManager.DataProviders.ToArray();
                Array.Sort(providersList, new ProviderNameComparer());
                return providersList;
            }
        }

        private IServiceProvider ServiceProvider => _serviceProvider;

        /// <summary>
        /// Orders the provider with invariant name "SQL" first and all others by display name in
        /// the current UI culture. For example, invariant names JSON, SQL and OLEDB with display
        /// names "Json" and "OleDb" sort as SQL, Json, OleDb.
        /// </summary>
        private sealed class ProviderNameComparer : IComparer
        {
            private static int Compare(DataProviderInfo x, DataProviderInfo y)
            {
                // Equal invariant names compare as equal before the "SQL" checks, so SQL compared
                // with itself returns 0, not -1.
                if (string.CompareOrdinal(x.InvariantName, y.InvariantName) == 0)
                    return 0;
                if (string.CompareOrdinal("SQL", x.InvariantName) == 0)
                    return -1;
                if (string.CompareOrdinal("SQL", y.InvariantName) == 0)
                    return 1;
                return string.Compare(x.HumanReadableName, y.HumanReadableName, false, System.Globalization.CultureInfo.CurrentUICulture);
            }
            int IComparer.Compare(object x, object y)
            {
                return Compare((DataProviderInfo)x, (DataProviderInfo)y);
            }
        }

        #region Helper Methods

        /// <summary>
        /// Any unknown command type is logged and treated as plain Text, so building a command does
        /// not fail on it.
        /// </summary>
        private static CommandType MapCommandType(QueryCommandType rdlCommandType)
        {
            switch (rdlCommandType)
            {
                case QueryCommandType.Text:
                    return CommandType.Text;
                case QueryCommandType.TableDirect:
                    return CommandType.TableDirect;
                case QueryCommandType.StoredProcedure:
                    return CommandType.StoredProcedure;
                default:
                    Trace.TraceError("Unexpected QueryCommandType: '{0}'", rdlCommandType.ToString());
                    return CommandType.Text;
            }
        }

        /// <summary>
        /// Constant expressions are evaluated without the expression service. Only non-constant
        /// ones need it, and when it is missing they become an empty string.
        /// </summary>
        private string EvaluateExpressionAsString(ExpressionInfo expression)
        {
            if (expression == null)
            {
                return string.Empty;
            }
            if(expression.IsConstant)
                return expression.EvalConstString();
            var exprService = ServiceProvider.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
            if (exprService == null)
            {
                Trace.TraceError("IExpressionEvaluatorService is not available.");
                return "";
            }
            return Convert.ToString(exprService.Evaluate(expression));
        }

        /// <summary>
        /// Unlike the string version, this has no null check on the expression. A missing service
        /// yields an empty string rather than null, so the caller's DBNull fallback does not apply
        /// in that case.
        /// </summary>
        private object EvaluateExpressionAsObject(ExpressionInfo expression)
        {
            var exprService = ServiceProvider.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
            if (exprService == null)
            {
                Trace.TraceError("IExpressionEvaluatorService is not available.");
                return "";
            }
            return exprService.Evaluate(expression);
        }

        #endregion Helper Methods

        /// <summary>
        /// Double-checked locking: the volatile field is read without the lock on the fast path,
        /// and only the first callers take the lock to build the factory.
        /// </summary>
        private IDataProvidersFactory Providers
        {
            get
            {
                if (_dataProviders != null)
                {
                    return _dataProviders;
                }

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
        /// Looks up the service on every access. When the service is absent, a new
        /// ReportingConfiguration is built from the configuration provider service each time.
        /// </summary>
        private IConfigurationManager ConfigurationManager
        {
            get
            {
                var cfgManager = _serviceProvider.GetService(typeof(IConfigurationManager)) as IConfigurationManager;
                if (cfgManager == null)
                {
                    cfgManager = new ReportingConfiguration(_serviceProvider.GetService(typeof(IConfigurationProvider)) as IConfigurationProvider);
                }
                return cfgManager;
            }
        }

        /// <summary>
        /// Supplying credentials bypasses the failure cache entirely, so a retry with a login
        /// always reaches the server.
        /// </summary>
        private bool IsInvalidConnectionString(string connectionString, Credentials credentials)
        {
            if (!credentials.AreEmpty) return false;
            lock (_failedConnectionsLockObject)
            {
                return _failedConnections.Contains(connectionString);
            }
        }

        /// <summary>
        /// Only the first error message for a connection string is kept. Later failures of the same
        /// string do not replace it.
        /// </summary>
        private void AddInvalidConnectionString(string connectionString, string errorMessage)
        {
            lock (_failedConnectionsLockObject)
            {
                if (!_failedConnections.Contains(connectionString))
                {
                    _failedConnections.Add(connectionString, errorMessage);
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the connection string has no recorded failure.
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

        #region Determine whether data provider has enough information to determine data fields

        private static bool CannotDetermineFields(string dataprovider)
        {
            // ArrayList.Contains compares strings with Equals, so the match is case-sensitive:
            // "OBJECT" matches but "Object" does not.
            return CannotDetermineFieldsProviders.Contains(dataprovider);
        }

        /// <summary>
        /// The list is created on first access without a lock. Concurrent first calls may each
        /// build a list, but every version holds the same two names.
        /// </summary>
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

        private static IList cannotDetermineFieldsProviders;

        #endregion

        #region Duplicate field name validation

        private static IEnumerable<string> GetDuplicateFieldNames(IDataReader reader)
        {
            // Column names are grouped case-insensitively with ToUpper in the current culture. For
            // example, columns Name, NAME and Id yield "NAME".
            return Enumerable.Range(0, reader.FieldCount)
                .Select(reader.GetName)
                .GroupBy(x => x.ToUpper())
                .Where(g => g.Count() > 1)
                .Select(y => y.Key);
        }

        #endregion Duplicate field name validation

        void SetCommandParameters(IDbCommandParametersAdapter adapter, QueryParameterCollection queryParameters, DbCommand command)
        {
            if (adapter != null)
            {
                List<DbCommandParameter> parameters = new List<DbCommandParameter>();
                foreach (var queryParameter in queryParameters)
                {
                    // On the adapter path, a repeated parameter name is skipped, so the first
                    // occurrence and its value win.
                    if (parameters.Any(p => p.Name == queryParameter.Name))
                        continue;
                    // A parameter expression that evaluates to null is sent as DBNull, so the
                    // provider gets a database null rather than an unset value.
                    var val = EvaluateExpressionAsObject(queryParameter.Value) ?? DBNull.Value;
                    parameters.Add(new DbCommandParameter(queryParameter.Name, val));
                }
                adapter.SetParameters(parameters, command);
            }
            else
            {
                // On the fallback path, existing parameters are cleared first and every query
                // parameter is added, including repeated names. Null values again become DBNull.
                command.Parameters.Clear();
                foreach (var sourceParameter in queryParameters)
                {
                    var destinationParameter = command.CreateParameter();
                    destinationParameter.ParameterName = sourceParameter.Name;
                    destinationParameter.Value = EvaluateExpressionAsObject(sourceParameter.Value) ?? DBNull.Value;
                    command.Parameters.Add(destinationParameter);
                }
            }
        }
    }
}
