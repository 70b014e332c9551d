/*
 * Routes every design-time data source operation (query execution, parameter discovery, schema
 * retrieval and validation) to one wrapped local schema provider, and raises that provider's
 * started and completed events again as its own. The constructor builds the wrapped provider from
 * the service provider and subscribes to its events, so handlers attached to this class receive
 * the notifications from asynchronous calls. Each interface method asks
 * GetDataSourceSchemaProvider for a target and passes its arguments through unchanged. The only
 * state is the wrapped provider, which is set once at construction and never replaced.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData.DataSourceSchemaProvider
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

    /// <summary>
    /// Provides information about available data sources and their schema on design time.
    /// </summary>
    internal sealed class SmartDataSourceSchemaProvider : IDataSourceSchemaProvider
    {
        #region private fields
        /// <summary>
        /// The single provider that does the real work; readonly, so every call made over this
        /// instance's lifetime reaches the same object.
        /// </summary>
        private readonly LocalDataSourceSchemaProvider _localDataSourceSchemaProvider;

        #endregion

        #region constructors

        /// <summary>
        /// The service provider is handed straight to the wrapped provider, and this class keeps no
        /// reference of its own to it.
        /// </summary>
        public SmartDataSourceSchemaProvider(IServiceProvider serviceProvider)
        {
            _localDataSourceSchemaProvider = new LocalDataSourceSchemaProvider(serviceProvider);

            // Subscribing here, before the constructor returns, means events raised by any later
            // call on the wrapped provider are forwarded to this class's handlers.
            RegisterDataSourceSchemaProviderEvents(_localDataSourceSchemaProvider);
        }

        #endregion

        #region public events
        /// <summary>
        /// These eight events mirror the wrapped provider's events one for one; each is raised only
        /// by the relaying handlers set up in RegisterDataSourceSchemaProviderEvents.
        /// </summary>
        public event ValidateQueryCompletedEventHandler ValidateQueryCompleted;
        public event ValidateQueryCompletedEventHandler ValidateQueryStarted;
        public event ValidateDataSourceCompletedEventHandler ValidateDataSourceCompleted;
        public event ValidateDataSourceCompletedEventHandler ValidateDataSourceStarted;
        public event GetSchemaCompletedEventHandler GetSchemaCompleted;
        public event GetSchemaCompletedEventHandler GetSchemaStarted;
        public event GetParametersEventHandler GetParametersCompleted;
        public event GetParametersEventHandler GetParametersStarted;

        #endregion

        #region private methods

        /// <summary>
        /// Each handler drops the original sender and passes this instance instead, so subscribers
        /// see this class as the source. The event arguments are forwarded as they are.
        /// </summary>
        private void RegisterDataSourceSchemaProviderEvents(IDataSourceSchemaProvider dssProvider)
        {
            // The null-conditional Invoke skips forwarding when nothing is subscribed to this
            // class's event, so the relay never throws a NullReferenceException.
            dssProvider.ValidateQueryCompleted += (_, args) => ValidateQueryCompleted?.Invoke(this, args);
            dssProvider.ValidateQueryStarted += (_, args) => ValidateQueryStarted?.Invoke(this, args);
            dssProvider.ValidateDataSourceCompleted += (_, args) => ValidateDataSourceCompleted?.Invoke(this, args);
            dssProvider.ValidateDataSourceStarted += (_, args) => ValidateDataSourceStarted?.Invoke(this, args);
            dssProvider.GetSchemaCompleted += (_, args) => GetSchemaCompleted?.Invoke(this, args);
            dssProvider.GetSchemaStarted += (_, args) => GetSchemaStarted?.Invoke(this, args);
            dssProvider.GetParametersCompleted += (_, args) => GetParametersCompleted?.Invoke(this, args);
            dssProvider.GetParametersStarted += (_, args) => GetParametersStarted?.Invoke(this, args);
        }

        /// <summary>
        /// The dataSource argument is accepted but not read, so every data source maps to the local
        /// provider.
        /// </summary>
        private IDataSourceSchemaProvider GetDataSourceSchemaProvider(PageReportModel.DataSource dataSource)
        {
            return _localDataSourceSchemaProvider;
        }

        #endregion

        #region IDataSourceSchemaProvider Members

        /// <summary>
        /// previewLimit is passed through unchanged; any limit on the number of rows is applied by
        /// the wrapped provider.
        /// </summary>
        public Extensibility.Data.DataTable Execute(
            PageReportModel.DataSource dataSource,
            Credentials credentials,
            PageReportModel.Query query,
            int previewLimit)
        {
            return GetDataSourceSchemaProvider(dataSource).Execute(dataSource, credentials, query, previewLimit);
        }

        public ICollection<Extensibility.Data.IDataParameter> GetParameters(
            PageReportModel.DataSource dataSource,
            PageReportModel.Query query,
            Credentials credentials)
        {
            return GetDataSourceSchemaProvider(dataSource).GetParameters(dataSource, query, credentials);
        }

        public ICollection<Extensibility.Data.IDataParameter> GetParameters(
            PageReportModel.DataSource dataSource,
            PageReportModel.IDataSet dataSet,
            Credentials credentials)
        {
            return GetDataSourceSchemaProvider(dataSource).GetParameters(dataSource, dataSet, credentials);
        }

        /// <summary>
        /// Returns without a result. The outcome comes back through GetParametersStarted and
        /// GetParametersCompleted, which are relayed from the wrapped provider, and invoker is
        /// passed through unchanged.
        /// </summary>
        public void GetParametersAsync(
            PageReportModel.DataSource dataSource,
            PageReportModel.IDataSet dataSet,
            Credentials credentials,
            ISynchronizeInvoke invoker)
        {
            GetDataSourceSchemaProvider(dataSource).GetParametersAsync(dataSource, dataSet, credentials, invoker);
        }

        public Extensibility.Data.SchemaModel.DataSchema GetSchema(PageReportModel.DataSource dataSource, Credentials credentials)
        {
            return GetDataSourceSchemaProvider(dataSource).GetSchema(dataSource, credentials);
        }

        public ISchemaView GetSchema(PageReportModel.DataSource dataSource, PageReportModel.Query query, Credentials credentials)
        {
            return GetDataSourceSchemaProvider(dataSource).GetSchema(dataSource, query, credentials);
        }

        public ISchemaView GetSchema(PageReportModel.DataSource dataSource, PageReportModel.IDataSet dataSet, Credentials credentials)
        {
            return GetDataSourceSchemaProvider(dataSource).GetSchema(dataSource, dataSet, credentials);
        }

        /// <summary>
        /// Results arrive only through the relayed GetSchemaStarted and GetSchemaCompleted events,
        /// not through a return value.
        /// </summary>
        public void GetSchemaAsync(
            PageReportModel.DataSource dataSource,
            PageReportModel.IDataSet dataSet,
            Credentials credentials,
            ISynchronizeInvoke invoker)
        {
            GetDataSourceSchemaProvider(dataSource).GetSchemaAsync(dataSource, dataSet, credentials, invoker);
        }

        public Extensibility.Data.DataTable Validate(
            PageReportModel.DataSource dataSource,
            Credentials credentials,
            PageReportModel.Query query)
        {
            return GetDataSourceSchemaProvider(dataSource).Validate(dataSource, credentials, query);
        }

        public DataSourceValidation ValidateDataSource(PageReportModel.DataSource dataSource, Credentials credentials)
        {
            return GetDataSourceSchemaProvider(dataSource).ValidateDataSource(dataSource, credentials);
        }

        public void ValidateDataSourceAsync(
            PageReportModel.DataSource dataSource,
            Credentials credentials,
            ISynchronizeInvoke invoker)
        {
            GetDataSourceSchemaProvider(dataSource).ValidateDataSourceAsync(dataSource, credentials, invoker);
        }

        public QueryValidation ValidateQuery(PageReportModel.DataSource dataSource, PageReportModel.Query query, Credentials credentials)
        {
            return GetDataSourceSchemaProvider(dataSource).ValidateQuery(dataSource, query, credentials);
        }

        public QueryValidation ValidateQuery(PageReportModel.DataSource dataSource, PageReportModel.IDataSet dataSet, Credentials credentials)
        {
            return GetDataSourceSchemaProvider(dataSource).ValidateQuery(dataSource, dataSet, credentials);
        }

        public void ValidateQueryAsync(
            PageReportModel.DataSource dataSource,
            PageReportModel.IDataSet dataSet,
            Credentials credentials,
            ISynchronizeInvoke invoker)
        {
            GetDataSourceSchemaProvider(dataSource).ValidateQueryAsync(dataSource, dataSet, credentials, invoker);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Reads the list from the wrapped provider on each access instead of keeping a copy here.
        /// </summary>
        public GrapeCity.BI.Data.DataProviders.DataProviderInfo[] AvailableDataProviders
        {
            get { return _localDataSourceSchemaProvider.AvailableDataProviders; }
        }
        #endregion
    }
}
