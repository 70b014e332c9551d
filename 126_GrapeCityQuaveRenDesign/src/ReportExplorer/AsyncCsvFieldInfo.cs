/*
 * Reads the column names of a CSV data source as a background job. The constructor copies the
 * connection string and turns the optional ResourceLocator into a function that maps a path to a
 * stream. ThreadProc loads a temporary CsvDataSource, stores its columns in Header and records any
 * exception. It then always hands off to the base ThreadProc, which raises ResultReady. If loading
 * fails, Header stays null.
 */
using GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper;
using System;
using System.Linq.Expressions;
using System.IO;
using GrapeCity.QuaveRen;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Data;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    internal class AsyncCsvFieldInfo : AsyncFieldInfo
    {
        private readonly string _connectionString;
        private Func<string, Stream> getStream;

        public List<string> Header;
        public AsyncCsvFieldInfo(object dataSource, ResourceLocator resourceLocator)
        {
            CsvDataSource ds = null;
            // The ds variable is never assigned; it only serves to name
            // CsvDataSource.ConnectionString inside the lambda passed to GetPropertyValue, which
            // reads that value from dataSource.
            _connectionString = Wrapper.Utils.GetPropertyValue<CsvDataSource, string>(dataSource, _ => ds.ConnectionString);


            // When no locator is given, getStream stays null, and null is what Load receives.
            getStream =  resourceLocator == null? null: new Func<string, Stream>((path) =>
            {
                // Each path is wrapped as a ResourceInfo of type File, and the Value of the result
                // is returned as the stream.
                return resourceLocator.GetResource(new ResourceInfo(path, ResourceType.File)).Value;
            });
        }

        public override void ThreadProc()
        {
            try
            {
                // The using block disposes the temporary source once the columns are read, so only
                // the Header list survives the job.
                using (var ds = new CsvDataSource { ConnectionString = _connectionString })
                {
                    ds.Load(getStream);
                    Header = ds.GetColumns();
                }
            }
            catch (Exception e)
            {
                SetException(e);
            }
            finally
            {
                // This runs in finally, so ResultReady fires after both success and failure.
                // Listeners must therefore check HasException before reading Header.
                base.ThreadProc();
            }
        }

        protected override void Dispose(bool disposing)
        {
        }
    }
}
