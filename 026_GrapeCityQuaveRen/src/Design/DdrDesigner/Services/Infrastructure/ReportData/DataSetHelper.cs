/*
 * Carries the results of asynchronous data operations to their listeners. Three event-argument
 * types report a finished query validation, a finished data source validation and a finished
 * schema fetch, and a fourth reports fetched query parameters. SchemaAsyncState bundles a caller's
 * state object with the data source and data set a schema request concerns. Every type only stores
 * what its constructor receives and exposes it read-only.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    /// <summary>
    /// Reports the outcome of validating a data set's query against its data source.
    /// </summary>
    internal sealed class ValidateQueryCompletedEventArgs : EventArgs
    {
        private readonly QueryValidation _validationResult;

        private readonly IDataSet _dataSet;

        private readonly DataSource _dataSource;

        public QueryValidation ValidationResult
        {
            get { return _validationResult; }
        }

        public IDataSet DataSet
        {
            get
            {
                return _dataSet;
            }
        }

        public DataSource DataSource
        {
            get
            {
                return _dataSource;
            }
        }

        /// <summary>
        /// Arguments are stored as given, and none is checked for null.
        /// </summary>
        public ValidateQueryCompletedEventArgs(DataSource dataSource, IDataSet dataSet, QueryValidation validationResult)
        {
            _dataSource = dataSource;
            _validationResult = validationResult;
            _dataSet = dataSet;
        }
    }

    /// <summary>
    /// Reports the outcome of validating a data source alone, so it carries no data set.
    /// </summary>
    internal sealed class ValidateDataSourceCompletedEventArgs : EventArgs
    {
        private readonly DataSourceValidation _validationResult;
        private readonly DataSource _dataSource;

        public DataSourceValidation ValidationResult
        {
            get { return _validationResult; }
        }

        public DataSource DataSource
        {
            get { return _dataSource; }
        }

        public ValidateDataSourceCompletedEventArgs(DataSource dataSource, DataSourceValidation validationResult)
        {
            _dataSource = dataSource;
            _validationResult = validationResult;
        }
    }

    /// <summary>
    /// Reports a fetched schema together with the data source and data set it was fetched for.
    /// </summary>
    internal sealed class GetSchemaCompletedEventArgs : EventArgs
    {
        private readonly ISchemaView _schema;

        private readonly DataSource _dataSource;

        private readonly IDataSet _dataSet;

        public ISchemaView Schema
        {
            get { return _schema; }
        }

        public DataSource DataSource
        {
            get { return _dataSource; }

        }

        public IDataSet DataSet
        {
            get { return _dataSet; }
        }

        /// <summary>
        /// This constructor takes the schema first, then the data source, then the data set, which
        /// differs from the argument order of the other event types here.
        /// </summary>
        public GetSchemaCompletedEventArgs(ISchemaView schema, DataSource dataSource, IDataSet dataSet)
        {
            _schema = schema;
            _dataSource = dataSource;
            _dataSet = dataSet;
        }
    }

    /// <summary>
    /// Holds the caller's opaque state object alongside the data source and data set, all fixed at
    /// construction.
    /// </summary>
    internal sealed class SchemaAsyncState
    {
        private readonly Object _state;
        private readonly DataSource _dataSource;
        private readonly IDataSet _dataSet;

        public SchemaAsyncState(Object state, DataSource dataSource, IDataSet dataSet)
        {
            _state = state;
            _dataSource = dataSource;
            _dataSet = dataSet;
        }

        public Object State
        {
            get
            {
                return _state;
            }
        }

        public DataSource DataSource
        {
            get
            {
                return _dataSource;
            }
        }

        public IDataSet DataSet
        {
            get { return _dataSet; }
        }
    }

    /// <summary>
    /// Reports the parameters found for a data set's query. The collection is kept by reference,
    /// not copied.
    /// </summary>
    internal sealed class GetParametersEventArgs : EventArgs
    {
        private readonly ICollection<GrapeCity.QuaveRen.Extensibility.Data.IDataParameter> _parameters;

        private readonly IDataSet _dataSet;

        private readonly DataSource _dataSource;

        public ICollection<GrapeCity.QuaveRen.Extensibility.Data.IDataParameter> Parameters
        {
            get
            {
                return _parameters;
            }
        }

        public IDataSet DataSet
        {
            get
            {
                return _dataSet;
            }
        }

        public DataSource DataSource
        {
            get
            {
                return _dataSource;
            }
        }

        public GetParametersEventArgs(DataSource dataSource, IDataSet dataSet, ICollection<GrapeCity.QuaveRen.Extensibility.Data.IDataParameter> parameters)
        {
            _dataSource = dataSource;
            _dataSet = dataSet;
            _parameters = parameters;
        }
    }
}
