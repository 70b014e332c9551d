/*
 * Reads the column names of a JSON data source as a background job. The constructor copies
 * ConnectionString and JsonPath from the given source and keeps the ResourceLocator. ThreadProc
 * builds a temporary JsonDataSource, positions it with MoveFirst and stores its columns in Header.
 * It records any exception and finally calls the base ThreadProc to raise ResultReady.
 */
using GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Data;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    internal class AsyncJsonFieldInfo : AsyncFieldInfo
    {
        private readonly string _connectionString;
        private readonly string _jsonPath;
        private ResourceLocator _resourceLocator;

        public List<string> Header;

        public AsyncJsonFieldInfo(object dataSource, ResourceLocator resourceLocator)
        {
            JsonDataSource ds = null;
            _connectionString = Utils.GetPropertyValue<JsonDataSource, string>(dataSource, _ => ds.ConnectionString);
            _jsonPath = Utils.GetPropertyValue<JsonDataSource, string>(dataSource, _ => ds.JsonPath);
            _resourceLocator = resourceLocator;
        }

        public override void ThreadProc()
        {
            try
            {
                using (var ds = new JsonDataSource { ConnectionString = _connectionString, JsonPath = _jsonPath})
                {
                    // Unlike the CSV job, this passes the locator itself rather than a
                    // path-to-stream function. The columns are read only after MoveFirst has run.
                    ds.MoveFirst(_resourceLocator);
                    Header = ds.GetColumns();
                }
            }
            catch (Exception e)
            {
                SetException(e);
            }
            finally
            {
                base.ThreadProc();
            }
        }

        protected override void Dispose(bool disposing)
        {
        }
    }
}
