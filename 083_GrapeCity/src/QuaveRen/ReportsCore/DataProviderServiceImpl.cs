/*
 * Bridges the data provider service to a page report's data source locator: callers set
 * DataSourceName and DataSetName, then LocateDataSource forwards both names with the report.
 */
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.QuaveRen.ReportsCore
{
        internal class DataProviderServiceImpl : IDataProviderService
        {

            private readonly PageDocument _report;

            public string DataSourceName { get; set; }
            public string DataSetName { get; set; }
            public DataProviderServiceImpl(PageDocument report)
            {
                _report = report;
            }
            /// <summary>
            /// Reads both names at call time, so set them first; any name left unset is passed on
            /// as null.
            /// </summary>
            public object LocateDataSource()
            {
                return _report.DataSourceLocator.LocateDataSource(DataSourceName, DataSetName, _report);
            }
            public IDataProviderService Fork(object target)
            {
                return null;
            }
        }
}
