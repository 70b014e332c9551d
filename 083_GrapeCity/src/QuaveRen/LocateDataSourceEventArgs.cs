using System;
using GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Provides data for the <see cref="IDataSourceLocator.LocateDataSource"/> method.
    /// </summary>
    public sealed class LocateDataSourceEventArgs : EventArgs
    {
        /// <summary>
        /// The name, dataset and report fields are set only by the three-argument constructor, so
        /// an instance made with the parameterless constructor leaves them null.
        /// </summary>
        private readonly string _dataSourceName;
        private readonly string _dataSetName;
        private readonly PageDocument _report;
        /// <summary>
        /// Data is the handler's output, left null until a handler assigns it.
        /// </summary>
        private object _data;

        /// <summary>
        /// Constructs an instance of <see cref="LocateDataSourceEventArgs"/> class.
        /// </summary>
        public LocateDataSourceEventArgs()
        {

        }

        /// <summary>
        /// Gets or sets a data supplied by the handler.
        /// </summary>
        public object Data
        {
            get { return _data; }
            // Any object can be assigned; no type check is made here.
            set { _data = value; }
        }

        /// <summary>
        /// Gets a name of a dataset to load data from.
        /// </summary>
        public string DataSetName
        {
            get { return _dataSetName; }
        }

        /// <summary>
        /// Gets a name of a data source to load data for.
        /// </summary>
        public string DataSourceName
        {
            get { return _dataSourceName; }
        }

        /// <summary>
        /// Gets an instance of a page report for which data is being loaded.
        /// </summary>
        public PageDocument Report
        {
            get { return _report; }
        }

        /// <summary>
        /// Constructs an instance of <see cref="LocateDataSourceEventArgs"/> class.
        /// </summary>
        /// <param name="dataSourceName">Data source name the data is being loaded for.</param>
        /// <param name="dataSetName">Dataset name to load data from.</param>
        /// <param name="report">An instance of a report object page report data is being loaded for.</param>
        public LocateDataSourceEventArgs(string dataSourceName, string dataSetName, PageDocument report)
        {
            _dataSourceName = dataSourceName;
            _dataSetName = dataSetName;
            _report = report;
        }
    }
}
