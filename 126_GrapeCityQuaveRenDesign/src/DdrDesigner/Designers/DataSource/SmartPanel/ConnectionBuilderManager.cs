/*
 * Keeps one shared connection builder for the data-source smart panel, chosen by data provider
 * name. Create builds a manager when none exists or when the requested provider differs from the
 * stored one, and raises the static ConnectionBuilderChanged event after each replacement. When
 * the provider matches, Create returns the existing manager unchanged. The constructor resolves
 * the provider type and the expression evaluator from the service provider to pick a builder.
 * Reset disposes the current builder and clears the shared instance, so the next Create starts
 * fresh.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rendering.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    internal sealed class ConnectionBuilderManager
    {
        #region Static fields

        /// <summary>
        /// The single shared instance; it is null until the first Create and again after Reset.
        /// </summary>
        private static ConnectionBuilderManager _connectionBuilderManager;

        #endregion

        #region Fields

        private readonly IConnectionBuilder _connectionBuilder;
        private readonly string _dataProvider;
        private readonly IServiceProvider _serviceProvider;

        #endregion

        #region Constructor and destructor

        private ConnectionBuilderManager(IServiceProvider serviceProvider, ExpressionInfo connectionString, string dataProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException(nameof(serviceProvider));
            }

            // This must be assigned before CreateConnectionBuilder runs, because that method reads
            // _serviceProvider rather than taking it as an argument.
            _serviceProvider = serviceProvider;
            _dataProvider = dataProvider;
            _connectionBuilder = CreateConnectionBuilder(connectionString, dataProvider);
        }

        #endregion

        /// <summary>
        /// Maps the provider name to a SmartPanelProviderType and returns the matching builder. It
        /// returns null when no IExpressionEvaluatorService is registered, so ConnectionBuilder can
        /// be null.
        /// </summary>
        private IConnectionBuilder CreateConnectionBuilder(ExpressionInfo connectionString, string dataProvider)
        {
            var smartPanelProviderType = SmartPanelDataProviderManager.Create(_serviceProvider).GetSmartPanelProviderType(dataProvider);
            var expressionEvaluator = _serviceProvider.GetService<IExpressionEvaluatorService>();
            if (expressionEvaluator == null)
            {
                return null;
            }

            // The as cast yields null when the service is missing or of another type. Only the Csv
            // builder receives it.
            var resourceLocator = _serviceProvider.GetService(typeof(ResourceLocator)) as ResourceLocator;
            switch (smartPanelProviderType)
            {
                case SmartPanelProviderType.OleDb:
                    return new OleDbConnectionBuilder(connectionString, expressionEvaluator);
                case SmartPanelProviderType.Odbc:
                    return new OdbcConnectionBuilder(connectionString, expressionEvaluator);
                case SmartPanelProviderType.Sql:
                    return new SqlConnectionBuilder(connectionString, expressionEvaluator);
                case SmartPanelProviderType.Oracle:
                    return new OracleConnectionBuilder(connectionString, expressionEvaluator);
                case SmartPanelProviderType.PostgreSql:
                    return new PostgreSqlConnectionBuilder(connectionString, expressionEvaluator);
                case SmartPanelProviderType.AnalysisServices:
                    return new AnalysisServicesConnectionBuilder(connectionString, expressionEvaluator);
                case SmartPanelProviderType.Xml:
                    return new XmlConnectionBuilder(connectionString, expressionEvaluator);
                case SmartPanelProviderType.Json:
                    return new JsonConnectionBuilder(connectionString, expressionEvaluator);
                case SmartPanelProviderType.Csv:
                    return new CsvConnectionBuilder(connectionString, expressionEvaluator, resourceLocator);
                // Excel is the only listed type whose builder is created without the expression
                // evaluator.
                case SmartPanelProviderType.Excel:
                    return new ExcelConnectionBuilder(connectionString);
                case SmartPanelProviderType.Sqlite:
                    return new SqliteConnectionBuilder(connectionString, expressionEvaluator);
                case SmartPanelProviderType.MySql:
                    return new MySqlConnectionBuilder(connectionString, expressionEvaluator);
                // Any provider type not matched above falls back to a builder over the raw
                // connection expression.
                default:
                    return new ExpressionConnectionBuilder(connectionString);
            }
        }

        #region Properties

        private string DataProvider => _dataProvider;

        public IConnectionBuilder ConnectionBuilder => _connectionBuilder;

        #endregion

        #region Static events

        public static event EventHandler ConnectionBuilderChanged;

        #endregion

        #region Static events handlers

        private static void OnConnectionBuilderChanged()
        {
            // The sender is the shared instance, which the caller has already replaced, so
            // handlers see the new manager.
            ConnectionBuilderChanged?.Invoke(_connectionBuilderManager, EventArgs.Empty);
        }

        #endregion

        #region Static methods

        public static ConnectionBuilderManager Create(IServiceProvider serviceProvider, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo connectionString,
            string dataProvider)
        {
            if (_connectionBuilderManager == null)
            {
                _connectionBuilderManager = new ConnectionBuilderManager(serviceProvider, connectionString, dataProvider);
                OnConnectionBuilderChanged();
                return _connectionBuilderManager;
            }

            // The match ignores case, so "SQL" and "sql" reuse the existing manager. In that case
            // its original connection string and service provider are kept and the passed ones are
            // ignored. Two null names also compare equal.
            if (String.Compare(dataProvider, _connectionBuilderManager.DataProvider, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return _connectionBuilderManager;
            }

            _connectionBuilderManager = new ConnectionBuilderManager(serviceProvider, connectionString, dataProvider);
            OnConnectionBuilderChanged();
            return _connectionBuilderManager;
        }

        public static void Reset()
        {
            // The null-conditional covers both the case of no manager and a manager whose builder
            // is null, such as when no expression evaluator was registered.
            if (_connectionBuilderManager?.ConnectionBuilder != null)
            {
                _connectionBuilderManager.ConnectionBuilder.Dispose();
            }

            _connectionBuilderManager = null;
        }

        #endregion
    }
}
