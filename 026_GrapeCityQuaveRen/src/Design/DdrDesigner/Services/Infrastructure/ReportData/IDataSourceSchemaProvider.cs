/*
 * Runs and inspects queries against report data sources: it executes with a preview limit,
 * validates queries and data sources, reads schemas and reads query parameters. Every method takes
 * the credentials to use as an explicit argument. Query validation, data source validation, schema
 * reading and parameter reading each also have an Async form. Each Async form takes an
 * ISynchronizeInvoke, the standard .NET interface for marshalling calls onto another thread, and
 * has a pair of Started and Completed events. Outcomes of validation are expressed through the two
 * result enums declared here.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.BI.Data.DataProviders;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    /// <summary>
    /// Outcome of checking a data source; Success is an alias with the same value as Valid, so a
    /// comparison against either one matches the same result.
    /// </summary>
    internal enum DataSourceValidationResult
    {
        Valid,
        Invalid,
        NotSupported,
        NoConnection,
        // The credentials resolver's name for a valid data source.
        Success = Valid
    }

    internal delegate void GetParametersEventHandler(object sender, GetParametersEventArgs args);

    internal delegate void GetSchemaCompletedEventHandler(object sender, GetSchemaCompletedEventArgs args);

    internal delegate void ValidateDataSourceCompletedEventHandler(object sender, ValidateDataSourceCompletedEventArgs args);

    /// <summary>
    /// Outcome of checking a query; ValidWithoutFields is a distinct value, so code that tests only
    /// for Valid treats it as a different result.
    /// </summary>
    internal enum QueryValidationResult
    {
        Valid,
        Invalid,
        NotSupported,
        NoDataSourceConnection,
        ValidWithoutFields
    }

    internal delegate void ValidateQueryCompletedEventHandler(object sender, ValidateQueryCompletedEventArgs args);

    internal interface IDataSourceSchemaProvider
    {
        DataTable Execute(DataSource dataSource, Credentials credentials, Query query, int previewLimit);

        DataTable Validate(DataSource dataSource, Credentials credentials, Query query);

        /// <summary>
        /// The two ValidateQuery overloads differ only in taking a bare Query or a whole data set.
        /// </summary>
        QueryValidation ValidateQuery(DataSource dataSource, Query query, Credentials credentials);

        QueryValidation ValidateQuery(DataSource dataSource, IDataSet dataSet, Credentials credentials);

        /// <summary>
        /// Returns nothing; the interface offers ValidateQueryStarted and ValidateQueryCompleted
        /// for observing this operation.
        /// </summary>
        void ValidateQueryAsync(DataSource dataSource, IDataSet dataSet, Credentials credentials, ISynchronizeInvoke invoker);

        event ValidateQueryCompletedEventHandler ValidateQueryCompleted;

        /// <summary>
        /// The Started event reuses the Completed handler type, so its handlers also receive
        /// ValidateQueryCompletedEventArgs.
        /// </summary>
        event ValidateQueryCompletedEventHandler ValidateQueryStarted;

        DataSourceValidation ValidateDataSource(DataSource dataSource, Credentials credentials);

        void ValidateDataSourceAsync(DataSource dataSource, Credentials credentials, ISynchronizeInvoke invoker);

        event ValidateDataSourceCompletedEventHandler ValidateDataSourceCompleted;

        event ValidateDataSourceCompletedEventHandler ValidateDataSourceStarted;

        /// <summary>
        /// A data source alone yields a whole DataSchema, while the overloads that take a query or
        /// a data set yield an ISchemaView listing fields.
        /// </summary>
        DataSchema GetSchema(DataSource dataSource, Credentials credentials);

        ISchemaView GetSchema(DataSource dataSource, Query query, Credentials credentials);

        ISchemaView GetSchema(DataSource dataSource, IDataSet dataSet, Credentials credentials);

        void GetSchemaAsync(DataSource dataSource, IDataSet dataSet, Credentials credentials, ISynchronizeInvoke invoker);

        event GetSchemaCompletedEventHandler GetSchemaCompleted;

        event GetSchemaCompletedEventHandler GetSchemaStarted;

        ICollection<IDataParameter> GetParameters(DataSource dataSource, Query query, Credentials credentials);

        ICollection<IDataParameter> GetParameters(DataSource dataSource, IDataSet dataSet, Credentials credentials);

        void GetParametersAsync(DataSource dataSource, IDataSet dataSet, Credentials credentials, ISynchronizeInvoke invoker);

        event GetParametersEventHandler GetParametersCompleted;

        /// <summary>
        /// As with the other Started events, this one shares its handler type with the matching
        /// Completed event.
        /// </summary>
        event GetParametersEventHandler GetParametersStarted;

        DataProviderInfo[] AvailableDataProviders { get; }
    }
}
