/*
 * Binds a report to data-source settings by adding report parameters, one new data source and one
 * data set per data-set setting, with each data set's fields read from the source schema.
 * ApplyToReport is the entry point: it either runs Bind directly or runs it inside nested
 * ComponentUpdate scopes on the report and its descriptors. Nested data sets, those with a Parent,
 * take a "$dataset:" data source name that points at the parent data set, and get a name unique
 * among the report's data sets. Before reading a schema, non-constant connection-string or
 * command-text expressions are briefly replaced by their values under the settings' parameters,
 * then put back.
 */
using GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels;
using GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels.Common;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using DataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal static class ReportDataBinder
    {
        /// <summary>
        /// Settings without a DataSource leave the report untouched; otherwise transacted decides
        /// whether the changes are wrapped in ComponentUpdate scopes or applied directly.
        /// </summary>
        public static void ApplyToReport(this DataSourceInfo settings, Report report, bool transacted = true)
        {
            if (settings.DataSource == null)
                return;

            if (transacted)
                TransactionBind(report, settings, Bind);
            else
                Bind(report, settings);
        }

        private static void TransactionBind(Report report, DataSourceInfo settings, Action<Report, DataSourceInfo> bind)
        {
            // The scopes close in reverse order when bind returns or throws, so the report-wide
            // scope closes last.
            using (var componentUpdate = new ComponentUpdate(report))
            using (new ComponentUpdate(report, DdrExplorerModel.DataSourcesDescriptor))
            using (new ComponentUpdate(report, DdrExplorerModel.ReportParametersDescriptor))
            using (new ComponentUpdate(report, DdrExplorerModel.DataSetsDescriptor))
            using (new ComponentUpdate(report, DdrExplorerModel.DataSourcesDescriptor))
                bind(report, settings);
        }

        private static void Bind(Report report, DataSourceInfo settings)
        {
            // AddRange enumerates the lazy CreateReportParameters iterator here, before any data
            // set is created.
            report.ReportParameters.AddRange(CreateReportParameters(settings));

            // Builds each data set's command text from the settings' parameters, quoting values as
            // EncodingParameters.Quotes directs.
            IExpressionBuilder processor = new ExpressionBuilder(settings.Parameters);

            var dataSource = CreateDataSource(report, settings);

            report.DataSources.Add(dataSource);

            var containsExistingDataSet = false;

            if (settings.DataSets != null)
            {
                // list to store names of the dataset that are being created from settings(for nested datasets)
                var newDataSetNames = report.DataSets.Select(ds => ds.Name).ToList();

                foreach (var dataSetModel in settings.DataSets)
                {
                    // The flag is reset for each model and only decides whether this data set's
                    // name is made unique.
                    containsExistingDataSet = dataSetModel.Parent != null;

                    var ds = new DataSet
                    {
                        Query = new Query
                        {
                            DataSourceName = GetDataSource(dataSetModel, dataSource.Name),
                            CommandText = processor.BuildExpressionValue(dataSetModel.CommandText, EncodingParameters.Quotes),
                            CommandType = dataSetModel.CommandType,
                            Timeout = 0
                        },
                        Name = containsExistingDataSet ? GetValidNestedDataSetName(newDataSetNames, dataSetModel.DataSetName) : dataSetModel.DataSetName
                    };

                    // Writing the final name back matters because a later child's GetDataSource
                    // reads Parent.DataSetName, so parents must come before their children in
                    // settings.DataSets.
                    dataSetModel.DataSetName = ds.Name;
                    dataSetModel.QueryParameters?.ForEach(p => ds.Query.QueryParameters.Add(p));

                    // Custom fields are added first; the schema fields come afterwards from
                    // AddFieldsToDataSet.
                    foreach (var customFieldModel in dataSetModel.CustomFields)
                        ds.Fields.Add(new Field { Name = customFieldModel.Key, DataField = customFieldModel.Value });

                    report.DataSets.Add(ds);
                    // Recording the name keeps the names of later nested data sets unique against
                    // it.
                    newDataSetNames.Add(ds.Name);

                    AddFieldsToDataSet(ds, dataSource, settings, report);
                }
            }
        }

        private static string GetValidNestedDataSetName(List<string> existingNames, string initialName)
        {
            return DataSetUtils.GetUniqueValidName(existingNames, initialName, "DataSet", true);
        }

        private static string GetDataSource(DataSetSettings dataSetModel, string dataSourceName)
        {
            // For example, a parent data set "Orders" with ParentFieldName "Items" gives
            // "$dataset:Orders/Items"; a data set without a parent uses the new data source's
            // name.
            return dataSetModel.Parent == null ? dataSourceName : $"$dataset:{dataSetModel.Parent.DataSetName}/{dataSetModel.ParentFieldName}";
        }

        private static void AddFieldsToDataSet(IDataSet dataSet, DataSource dataSource, DataSourceInfo settings, Report report)
        {
            // Substitution is needed only when the connection string or the command text is an
            // expression that is neither constant nor empty.
            if ((dataSource.ConnectionProperties.ConnectString.IsExpression &&
                !dataSource.ConnectionProperties.ConnectString.IsConstant &&
                !dataSource.ConnectionProperties.ConnectString.IsEmptyString) ||
                (dataSet.Query.CommandText.IsExpression &&
                !dataSet.Query.CommandText.IsConstant &&
                !dataSet.Query.CommandText.IsEmptyString))
            {
                var connectString = dataSource.ConnectionProperties.ConnectString;
                var commandText = dataSet.Query.CommandText;

                // The schema is read with concrete values, and the report then keeps the original
                // expressions, which are restored below.
                dataSource.ConnectionProperties.ConnectString =
                    ExpressionEvaluator.EvaluateExpression(dataSource.ConnectionProperties.ConnectString, settings.Parameters);
                dataSet.Query.CommandText = ExpressionEvaluator.EvaluateExpression(dataSet.Query.CommandText, settings.Parameters);

                DataSetUtils.AddFieldsInDataSetFromSchema(report.Site, dataSet, dataSource);

                dataSource.ConnectionProperties.ConnectString = connectString;
                dataSet.Query.CommandText = commandText;
            }
            else
            {
                DataSetUtils.AddFieldsInDataSetFromSchema(report.Site, dataSet, dataSource);
            }
        }

        private static DataSource CreateDataSource(Report report, DataSourceInfo s)
        {
            // A non-empty ConnectionName, such as "Main", becomes the connect string with type
            // Shared; otherwise the raw ConnectionString is embedded.
            return new DataSource
            {
                Name = DdrExplorerModel.GetDefaultDataSourceName(report),
                ConnectionProperties =
                {
                    ConnectString = (ExpressionInfo) (string.IsNullOrEmpty(s.ConnectionName) ? s.ConnectionString : s.ConnectionName),
                    ConnectStringType = string.IsNullOrEmpty(s.ConnectionName) ? ConnectStringType.Embedded : ConnectStringType.Shared,
                    DataProvider = s.DataSource.Provider,
                    IntegratedSecurity = s.IsIntegratedSecurity
                }
            };
        }

        /// <summary>
        /// Lazy iterator: a null parameter list yields nothing, and parameters with an empty or
        /// null name are skipped.
        /// </summary>
        private static IEnumerable<ReportParameter> CreateReportParameters(DataSourceInfo settings)
        {
            var parameters = settings.Parameters;
            if (parameters == null)
                yield break;
            
            foreach (var p in parameters)
            {
                if (string.IsNullOrEmpty(p.Name))
                    continue;

                // Parameters set by code (InputSource.Programmatic) are hidden from the prompt,
                // and each prompt shows the parameter's name.
                var r = new ReportParameter
                {
                    Name = p.Name,
                    Nullable = true, // rdl-spec RdlReportParameter.Nullable def value
                    DataType = p.DataType,
                    Hidden = p.InputSource == InputSource.Programmatic,
                    DefaultValue = new DefaultValue(),
                    Prompt = p.Name,
                    DateOnly = false // rdl-spec RdlReportParameter.DateTime def value
                };

                if (r.DataType == ReportParameterDataType.String)
                    r.AllowBlank = true; // rdl-spec RdlReportParameter.AllowBlank def value

                // The parameter's testing value becomes its only default value.
                r.DefaultValue.Values.Add(p.TestingValue);
                yield return r;
            }
        }
    }
}
