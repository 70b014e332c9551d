using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Data;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.DataBuilder;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Subreports;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Def;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;

namespace GrapeCity.QuaveRen.Internal
{
    /// <summary>
    /// Gathers a report's data, including subreports, into a snapshot and can rebuild the result
    /// tree for new parameter values.
    /// </summary>
    internal static class ReportDataFetcher
    {
        /// <summary>
        /// Passes a context factory that builds, for any dataset whose definition name differs from
        /// the main query's name, a context of that report's own definition and parameter values.
        /// </summary>
        public static ReportDataSnapshot FetchData(PageReport report, bool handleEmptyGroups = true)
        {
            // A fresh ReportStore is built from the report and its resource locator on every call,
            // and the default token means this overload cannot be cancelled.
            var reportStore = new ReportStore(report.Report, report.ResourceLocator);
            return FetchData(report, MakeContext(report), reportStore, (pageReport, parameters, reportName) => DataTreeBuilder.CreateReportEvaluationContext(reportStore.GetReport(reportName), report.ResourceLocator, parameters, null, new ReportInformationService(report.ReportFolder, reportName)),default,null, handleEmptyGroups);
        }

        public static IEvaluationContext MakeContext(PageReport pageReport)
        {
            return ReportEval.MakeContext(pageReport.Report, pageReport.ThemeService, new ReportInformationService(pageReport.ReportFolder, pageReport.ReportName), pageReport.ResourceLocator);
        }

        public delegate IEvaluationContext ContextFactory(PageReport pageReport, DataParameter[] parameters, string reportName);

        // Fetch data from data source to ReportDataSnapshot
        public static ReportDataSnapshot FetchData(PageReport pageReport, IExpressionContext evaluationContext, ReportStore reportStore, ContextFactory makeContext, CancellationToken token, InteractiveSortState sortState = null, bool handleEmptyGroups = true )
        {
            // The report is read here before the null-conditional chain below, so a null
            // pageReport already fails on this line.
            var reportDef = pageReport.Report;
            // Get resource locator for subreports.
            var locator = pageReport.ResourceLocator;

            // Create QueryDef container containing all reports information (this will be used to create Engine DataSets)
            var subreports = pageReport?.Document?.Data?.Subreports;

            // Subreports are registered with the service before Build so that the query definition
            // includes their data.
            var subreportService = new SubreportService(reportDef, reportStore, subreports);
            var context = new ReportBuilder.Context(reportDef, locator, reportStore, subreportService);
            // The main query's name is assigned to InternalName next, which lets the context
            // selector below tell the main query from subreport queries.
            var queryDef = ReportBuilder.Build(context, reportDef, handleEmptyGroups);

            // This is for using FEE build-in expression library via the evaluationContext passed to the query engine: 
            // The expression context will point to the Main dataset query's name-space and supports in expression referencing by field names.
            pageReport.InternalName = queryDef.Name;

            // Get the snapshot
            return EngineDataProcessor.FetchData(queryDef, reportName => 
                    new EngineDataProcessor.DataExecutionContext
                    {
                        DataSets      = reportStore.GetReport(reportName).DataSets.OfType<DataSet>().ToArray(),
                        DataSources   = reportStore.GetReport(reportName).DataSources.OfType<DataSource>().ToArray(),
                        ReportParameters = reportStore.GetReport(reportName).ReportParameters.OfType<ReportParameter>().ToArray()
                    },
                locator,
                (def, dataParams) => def.Name == queryDef.Name ? evaluationContext : makeContext(pageReport, dataParams, def.Name),
                token,
                null, 
                (reportName) => LocatorFn(reportStore.GetReport(reportName), pageReport.Document.LocateDataSourceFn),
                (reportName) => CredentialsFn(reportStore.GetReport(reportName), pageReport.Document.ResolveCredentialsFn),
                null,
                null
                );
        }


        /// <summary>
        /// Binds the report name so the resolver learns which report asked for credentials for a
        /// data source.
        /// </summary>
        private static System.Func<DataSource, LoginPasswordCredentials> CredentialsFn(PageReportModel.Report report, ResolveCredentials resolveCredentials)
        {
            return dataSource => resolveCredentials(dataSource, report.Name);
        }

        /// <summary>
        /// Binds the report so each located dataset carries its owning report together with the
        /// parameter values.
        /// </summary>
        private static System.Func<IDataSet, IReadOnlyList<DataParameter>, object> LocatorFn(PageReportModel.Report report, System.Func<LocateDataSourceArgs, object> locateDataSource)
        {
            return (dataSet, parameters) => locateDataSource(new LocateDataSourceArgs(report, dataSet, parameters));
        }

        // rebuild QueryDef of engine with different report parameters and got new DataTreeSnapshot of new engine QueryResult
        public static GrapeCity.Enterprise.Data.DataEngine.DataTree<object>.Snapshot RebuildResultTree(PageReportModel.Report report, DataParameter[] parameters, ReportStore reportStore, ContextFactory makeContext, ReportDataSnapshot data, InteractiveSortState sortState)
        {
            // No PageReport is available here, so the factory always receives null for it.
            return DataTreeBuilder.RebuildResultTree(data, parameters, (def, dataParams) => makeContext(null, dataParams, def.Name), sortState);
        }

    }
}
