/*
 * Defines two read-only carriers used around schema retrieval. The first is event arguments that
 * report a schema view together with its data source and data set. The second is a state object
 * that bundles a caller's own state with that data source and data set.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    internal sealed class GetSchemaCompletedEventArgs : EventArgs
    {
        private readonly ISchemaView _schema;
        private readonly DataSource _dataSource;
        private readonly IDataSet _dataSet;

        public ISchemaView Schema => _schema;
        public DataSource DataSource => _dataSource;
        public IDataSet DataSet => _dataSet;

        public GetSchemaCompletedEventArgs(ISchemaView schema, DataSource dataSource, IDataSet dataSet)
        {
            _schema = schema;
            _dataSource = dataSource;
            _dataSet = dataSet;
        }
    }

    /// <summary>
    /// Wraps an arbitrary caller object in State beside the data source and data set, so a single
    /// object carries all three. None of the values is checked for null.
    /// </summary>
    internal sealed class SchemaAsyncState
    {
        private readonly object _state;
        private readonly DataSource _dataSource;
        private readonly IDataSet _dataSet;
        public SchemaAsyncState(
            object state,
            DataSource dataSource,
            IDataSet dataSet
            )
        {
            _state = state;
            _dataSource = dataSource;
            _dataSet = dataSet;
        }
        public object State => _state;
        public DataSource DataSource => _dataSource;
        public IDataSet DataSet => _dataSet;
    }
}
