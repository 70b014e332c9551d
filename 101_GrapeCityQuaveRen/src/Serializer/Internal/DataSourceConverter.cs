/*
 * Turns an imported data source object into a page report DataSource plus one default DataSet,
 * chosen by the runtime type of the source. ConvertDataSource creates a ConversionContext holding
 * the requested names and a fresh ConvertedDataSource. Each per-type converter fills it in the
 * same order: provider and connection string first, then the DataSet linked by name, then the
 * query text. The SQL, ODBC and OLE DB paths pass the query through QueryParameterProcessor, which
 * rewrites parameter markers and adds query parameters to the DataSet. ExtractDataSetFields
 * separately adds DataSet fields named by the controls' DataField expressions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Imports.Rpx;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Field = GrapeCity.QuaveRen.PageReportModel.Field;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    internal static class DataSourceConverter
    {
        internal static ConvertedDataSource ConvertDataSource(object dataSource, string dataSourceName, string dataSetName, bool bandedListMode = true)
        {
            // Without a source, only banded-list mode gets a result; otherwise null tells the
            // caller there is nothing to convert.
            if (dataSource == null && !bandedListMode)
            {
                return null;
            }

            var context = new ConversionContext(dataSourceName, dataSetName);

            if (dataSource == null)
            {
                // A null source in banded-list mode gets a JSON stub, so the report still has a
                // data source and data set to bind to.
                CreateDataSourceStub(context);
                return context.Result;
            }

            if (dataSource is OleDBDataSource)
            {
                ConvertOleDbDataSource(context, dataSource as OleDBDataSource);
            }
            else if (dataSource is OdbcDataSource)
            {
                ConvertOdbcDataSource(context, dataSource as OdbcDataSource);
            }
            else if (dataSource is SqlDBDataSource)
            {
                ConvertSqlDataSource(context, dataSource as SqlDBDataSource);
            }
            else if (dataSource is XMLDataSource)
            {
                ConvertXmlDataSource(context, dataSource as XMLDataSource);
            }
            else if (dataSource is CsvDataSource)
            {
                ConvertCsvDataSource(context, dataSource as CsvDataSource);
            }
            else
            {
                // Unknown types only log a warning, and the returned result then has an unnamed
                // DataSource with no provider and a null DataSet.
                Trace.TraceWarning(Strings.DataSourceNotSupported, dataSource.GetType().ToString());
            }
            return context.Result;
        }

        private static void CreateDataSourceStub(ConversionContext context)
        {
            Trace.TraceWarning(Strings.FallbackToStubDataSet);
            ConvertCommonDataSourceProperties(context, "JSON", "jsondata={'Test':1};schemadata={'$schema':'http://json-schema.org/draft-03/schema','id':'TestJSON','required':false,'type':'object','properties':{'Test':{'id':'TestJSON/Test','required':false,'type':'number'}}}");
            CreateAndSetDefaultDataSet(context);
            // The stub query selects the root of the inline JSON document.
            context.Result.DataSet.Query.CommandText = "$";
        }

        private static void ConvertOleDbDataSource(ConversionContext context, OleDBDataSource dataSource)
        {
            ConvertCommonDataSourceProperties(context, "OLEDB", dataSource.ConnectionString);
            CreateAndSetDefaultDataSet(context);

            string query = dataSource.SQL = dataSource.SQL;

            // The provider and the DataSet must be set first, because the processor chooses @name
            // or ? by DataProvider and adds query parameters to this DataSet.
            QueryParameterProcessor.ProcessQueryParameters(ref query, context.Result.DataSource, context.Result.DataSet);

            context.Result.DataSet.Query.CommandText = query;
        }

        private static void ConvertOdbcDataSource(ConversionContext context, OdbcDataSource dataSource)
        {
            ConvertCommonDataSourceProperties(context, "ODBC", dataSource.ConnectionString);
            CreateAndSetDefaultDataSet(context);

            string query = dataSource.SQL;

            QueryParameterProcessor.ProcessQueryParameters(ref query, context.Result.DataSource, context.Result.DataSet);

            context.Result.DataSet.Query.CommandText = query;
        }

        private static void ConvertSqlDataSource(ConversionContext context, SqlDBDataSource dataSource)
        {
            ConvertCommonDataSourceProperties(context, "SQL", dataSource.ConnectionString);
            CreateAndSetDefaultDataSet(context);

            string query = dataSource.SQL;

            QueryParameterProcessor.ProcessQueryParameters(ref query, context.Result.DataSource, context.Result.DataSet);

            context.Result.DataSet.Query.CommandText = query;
        }

        private static void ConvertXmlDataSource(ConversionContext context, XMLDataSource dataSource)
        {
            // The file location goes into an xmldoc= connection string, and the recordset pattern
            // becomes the query.
            ConvertCommonDataSourceProperties(context, "XML", $"xmldoc={dataSource.FileURL}");
            CreateAndSetDefaultDataSet(context);
            context.Result.DataSet.Query.CommandText = dataSource.RecordsetPattern;
        }

        private static void ConvertCsvDataSource(ConversionContext context, CsvDataSource dataSource)
        {
            ConvertCommonDataSourceProperties(context, "CSV", dataSource.ConnectionString);
            // CSV gets no query text; only the connection string is carried over.
            CreateAndSetDefaultDataSet(context);
        }

        internal static bool DataSourceIsStub(DataSource dataSource)
        {
            // Only the stub path in this converter sets the JSON provider, so this tells a stub
            // apart from a converted source.
            return dataSource.ConnectionProperties.DataProvider.Equals("JSON");
        }

        private static void ConvertCommonDataSourceProperties(ConversionContext context, string dataProvider, string connectionString)
        {
            var dataSource = context.Result.DataSource;

            dataSource.Name = context.DataSourceName;
            context.Result.DataSource.ConnectionProperties.DataProvider = dataProvider;

            // A null connection string leaves ConnectString unset.
            if (connectionString != null)
            {
                context.Result.DataSource.ConnectionProperties.ConnectString = ExpressionInfo.FromString(connectionString);
            }
        }

        private static void CreateAndSetDefaultDataSet(ConversionContext context)
        {
            var dataSet = new DataSet();
            dataSet.Name = context.DataSetName;

            // Links the DataSet to the source by name, so ConvertCommonDataSourceProperties has to
            // run first to set that name.
            dataSet.Query.DataSourceName = context.Result.DataSource.Name;
            context.Result.DataSet = dataSet;
        }

        internal static void ExtractDataSetFields(DataSet dataSet, IEnumerable<ARControl> controls, bool isXmlDatasource)
        {
            foreach (var control in controls)
            {
                if (string.IsNullOrEmpty(control.DataField)) continue;

                var fieldNames = ReportConverter.GetFieldNamesFromExpression(control.DataField);
                // For XML sources only the last name from the expression is kept.
                if (isXmlDatasource && fieldNames.Any())
                {
                    fieldNames = new[] { fieldNames.Last() };
                }

                foreach (var name in fieldNames)
                {
                    // Report parameter references and names already present are skipped, so each
                    // field is added once however many controls use it.
                    if (ReportConverter.DataFieldIsReportParameter(name) || dataSet.Fields.Any(field => field.Name == name))
                        continue;
                    // Field name and data field are both the extracted name, and the value
                    // expression is left empty.
                    dataSet.Fields.Add(new Field(name, name, ExpressionInfo.EmptyString));
                }
            }
        }

        /// <summary>
        /// Bundles the requested names with the result being built, so the per-type converters
        /// share one state object.
        /// </summary>
        private sealed class ConversionContext
        {
            internal string DataSourceName { get; private set; }
            internal string DataSetName { get; private set; }
            internal ConvertedDataSource Result { get; private set; }
            internal ConversionContext(string dataSourceName, string dataSetName)
            {
                DataSetName = dataSetName;
                DataSourceName = dataSourceName;
                Result = new ConvertedDataSource();
            }
        }
        internal class ConvertedDataSource
        {
            internal DataSource DataSource { get; private set; }
            internal DataSet DataSet { get; set; }
            /// <summary>
            /// The DataSource exists from construction; DataSet stays null until a converter
            /// assigns one.
            /// </summary>
            internal ConvertedDataSource()
            {
                DataSource = new DataSource();
            }
        }
    }
}
