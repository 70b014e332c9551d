/*
 * Turns a section report's data source object into a page report data source plus one default data
 * set, picking the conversion by the source's runtime type. ConvertDataSource builds a Context
 * that holds the two target names and an empty result. A per-provider helper then sets the
 * provider and connect string through ConvertCommonDataSourceProperties, and only after that calls
 * CreateAndSetDefaultDataSet, because the data set copies the source's name. SQL, ODBC and OLEDB
 * queries go through ParameterConverter.ProcessQueryParameters, a null source can become a JSON
 * stub, and ExtractDataSetFields fills a data set's fields from controls on its own.
 */
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using Field = GrapeCity.QuaveRen.PageReportModel.Field;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GrapeCity.QuaveRen.Imports.Rpx.Utils
{
    internal static class DataSourceConverter
    {
        /// <summary>
        /// Returns null only for a null source outside banded list mode. For an unsupported source
        /// type it logs a warning and returns a result whose DataSource was never filled in and
        /// whose DataSet is still null.
        /// </summary>
        internal static DataSourceConversionResult ConvertDataSource(object dataSource, string dataSourceName, string dataSetName, bool bandedListMode=true)
        {
            if (dataSource == null && !bandedListMode)
            {
                return null;
            }
            var context = new Context(dataSourceName, dataSetName);

            if (dataSource == null)  // comes from an rdlx report as well as unbound report in acr ++ mode
            {
                // The stub still gets a data set, so callers receive the same result shape as for
                // a converted source.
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
                Trace.TraceWarning(Strings.DataSourceNotSupported, dataSource.GetType().ToString());
            }

            return context.Result;
        }

        private static void CreateDataSourceStub(Context context)
        {
            Trace.TraceWarning(Strings.FallbackToStubDataSet);
            // Connect string with inline JSON data and a matching schema; its "JSON" provider is
            // what DataSourceIsStub tests for.
            var json = @"jsondata={""Test"":1};schemadata={""$schema"":""http://json-schema.org/draft-03/schema"",""id"":""TestJSON"",""required"":false,""type"":""object"",""properties"":{""Test"":{""id"":""TestJSON/Test"",""required"":false,""type"":""number""}}}";
            ConvertCommonDataSourceProperties(context, "JSON", json);
            CreateAndSetDefaultDataSet(context);
            context.Result.DataSet.Query.CommandText = "$";
        }

        private static void ConvertOleDbDataSource(Context context, OleDBDataSource dataSource)
        {
            ConvertCommonDataSourceProperties(context, "OLEDB", dataSource.ConnectionString);
            CreateAndSetDefaultDataSet(context);
            var sql = dataSource.SQL = dataSource.SQL;  // Transforms "?" to "<% %>" when needed
            // ProcessQueryParameters rewrites sql in place and adds query parameters to the data
            // set, so the data set must already exist and the command text is assigned only
            // afterwards.
            ParameterConverter.ProcessQueryParameters(ref sql, context.Result.DataSource, context.Result.DataSet);
            context.Result.DataSet.Query.CommandText = sql;
        }

        private static void ConvertOdbcDataSource(Context context, OdbcDataSource dataSource)
        {
            ConvertCommonDataSourceProperties(context, "ODBC", dataSource.ConnectionString);
            CreateAndSetDefaultDataSet(context);
            string sql = dataSource.SQL;
            // For ODBC the placeholders in sql come back as bare "?" markers.
            ParameterConverter.ProcessQueryParameters(ref sql, context.Result.DataSource, context.Result.DataSet);
            context.Result.DataSet.Query.CommandText = sql;
        }

        private static void ConvertSqlDataSource(Context context, SqlDBDataSource dataSource)
        {
            ConvertCommonDataSourceProperties(context, "SQL", dataSource.ConnectionString);
            CreateAndSetDefaultDataSet(context);
            string sql = dataSource.SQL;
            // Same flow as ODBC, but for the "SQL" provider placeholders become "@name" instead of
            // "?".
            ParameterConverter.ProcessQueryParameters(ref sql, context.Result.DataSource, context.Result.DataSet);
            context.Result.DataSet.Query.CommandText = sql;
        }

        private static void ConvertXmlDataSource(Context context, XMLDataSource dataSource)
        {
            // The file location is wrapped as an "xmldoc=" connect string and the recordset
            // pattern becomes the query text, with no parameter processing.
            ConvertCommonDataSourceProperties(context, "XML", $"xmldoc={dataSource.FileURL}");
            CreateAndSetDefaultDataSet(context);
            context.Result.DataSet.Query.CommandText = dataSource.RecordsetPattern;
        }

        private static void ConvertCsvDataSource(Context context, CsvDataSource dataSource)
        {
            ConvertCommonDataSourceProperties(context, "CSV", dataSource.ConnectionString);
            // CSV gets no command text, so the query carries only the data source name.
            CreateAndSetDefaultDataSet(context);
        }

        internal static bool DataSourceIsStub(DataSource dataSource)
        {
            // True when the provider is "JSON", which in this converter only CreateDataSourceStub
            // sets.
            return dataSource.ConnectionProperties.DataProvider.Equals("JSON");
        }
        
        private static void ConvertCommonDataSourceProperties(Context context, string dataProvider, string connectionString)
        {
            context.Result.DataSource.Name = context.DataSourceName;
            context.Result.DataSource.ConnectionProperties.DataProvider = dataProvider;
            // A null connection string leaves ConnectString as the new DataSource has it, while
            // name and provider are always written.
            if (connectionString != null)
            {
                context.Result.DataSource.ConnectionProperties.ConnectString = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(connectionString);
            }
        }

        private static void CreateAndSetDefaultDataSet(Context context)
        {
            var dataSet = new DataSet
            {
                Name = context.DataSetName,
            };
            // Links the data set to its source by name, so the source name must already be set.
            dataSet.Query.DataSourceName = context.Result.DataSource.Name;
            context.Result.DataSet = dataSet;
        }

        /// <summary>
        /// Adds one field per distinct name found in the controls' DataField expressions, using
        /// that name as both field name and data field. It skips report parameter references and
        /// names already present, including names added earlier in the same call.
        /// </summary>
        internal static void ExtractDataSetFields(DataSet dataSet, IEnumerable<ARControl> controls, bool isXmlDatasource)
        {
            foreach (var control in controls)
            {
                if (!string.IsNullOrEmpty(control.DataField))
                {
                    var fieldNames = PropertyConverter.GetFieldNamesFromExpression(control.DataField);

                    if (isXmlDatasource && fieldNames.Any())
                    {
                        // For XML only the last name is kept; for example, names "x" and "y" give
                        // just a field "y".
                        fieldNames = new string[] {fieldNames.Last()};
                    }

                    foreach (string name in fieldNames)
                    {
                        if (!PropertyConverter.DataFieldIsReportParameter(name))
                        {
                            // Plain string equality, so names that differ only in case become
                            // separate fields.
                            if (!dataSet.Fields.Any(field => field.Name == name))
                            {
                                dataSet.Fields.Add(new Field(name, name, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Per-call state shared by the helpers: the requested names and the result they fill in
        /// step by step.
        /// </summary>
        private sealed class Context
        {
            internal string DataSourceName { get; private set; }
            internal string DataSetName { get; private set; }
            internal DataSourceConversionResult Result { get; private set; }

            internal Context(string dataSourceName, string dataSetName)
            {
                DataSetName = dataSetName;
                DataSourceName = dataSourceName;
                Result = new DataSourceConversionResult();
            }
        }

        /// <summary>
        /// DataSource is created up front and filled later, while DataSet stays null until
        /// CreateAndSetDefaultDataSet runs.
        /// </summary>
        internal class DataSourceConversionResult
        {
            internal DataSource DataSource { get; private set; }
            internal DataSet DataSet { get; set; }

            internal DataSourceConversionResult()
            {
                DataSource = new DataSource();
            }
        }
    }
}
