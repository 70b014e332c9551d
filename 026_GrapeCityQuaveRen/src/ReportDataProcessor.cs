/*
 * Turns a PageReport's definition into a report query and runs it through the data engine to get a
 * data snapshot that includes subreports. The short FetchData overload builds a ReportStore and a
 * context factory and hands them to the full overload. That overload builds the query with
 * ReportBuilder, stores the query name on the report, and gives the engine callbacks for data
 * sets, evaluation contexts, data source lookup and credentials. Each callback finds its report by
 * name through the ReportStore. RebuildResultTree sorts an existing snapshot again.
 */
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Subreports;
using GrapeCity.QuaveRen.ReportsCore.DataBuilder;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using DataSet = GrapeCity.QuaveRen.PageReportModel.DataSet;

namespace GrapeCity.QuaveRen
{
	using DataEngine = Enterprise.Data.DataEngine;

	static class ReportDataProcessor
	{
		public static ReportDataSnapshot FetchData(PageReport report, bool handleEmptyGroups = true)
		{
			// A subreport's context is built from its own definition and the parameter values
			// passed to it.
			var reportStore = new ReportStore(report.Report, report.ResourceLocator);
			return FetchData(report, MakeContext(report), reportStore,
				(pageReport, parameters, reportName) => DataTreeBuilder.CreateReportEvaluationContext(reportStore.GetReport(reportName), report.ResourceLocator, parameters, null, new Expressions.ReportInformationService(report.ReportFolder, reportName)),
				CancellationToken.None, handleEmptyGroups: handleEmptyGroups);
		}

		public static IEvaluationContext MakeContext(PageReport pageReport)
		{
			return ReportEval.MakeContext(pageReport.Report,
				pageReport.ThemeService,
				new Expressions.ReportInformationService(pageReport.ReportFolder, pageReport.ReportName),
				pageReport.ResourceLocator);
		}

		public static ReportDataSnapshot FetchData(PageReport pageReport, IExpressionContext evaluationContext, ReportStore reportStore, MakeContextFn makeContext, CancellationToken token, DataEngine.DataProcessing.InteractiveSortState sortState = null, bool handleEmptyGroups = true)
		{
			var resourceLocator = pageReport.ResourceLocator;
			var reportDef = pageReport.Report;
			// Reading Document creates a PageDocument if there is none yet; if it has no data,
			// null subreports are passed on.
			var subreports = pageReport.Document.Data?.Subreports;
			var container = new SubreportService(reportDef, reportStore, subreports?.ToTuple());
			var context = new ReportBuilder.Context(reportDef, resourceLocator, reportStore, container);
			var reportQuery = ReportBuilder.Build(context, reportDef, handleEmptyGroups);
			// Writes the query name back onto the PageReport, so fetching data changes
			// InternalName as a side effect.
			pageReport.InternalName = reportQuery.Name;
			// The context callback returns the caller's evaluationContext only when the definition
			// name equals the main query name; any other report, such as a subreport, gets a new
			// context from makeContext with its own parameters.
			return EngineDataProcessor.FetchData(reportQuery,
				reportName => new EngineDataProcessor.DataExecutionContext()
				{
					DataSets = reportStore.GetReport(reportName).DataSets.OfType<DataSet>().ToArray(),
					DataSources = reportStore.GetReport(reportName).DataSources.OfType<DataSource>().ToArray(),
					ReportParameters = reportStore.GetReport(reportName).ReportParameters.OfType<ReportParameter>().ToArray()
				},
				resourceLocator,
				(def, dataParams) => def.Name == reportQuery.Name ? evaluationContext : makeContext(pageReport, dataParams, def.Name), token, null,
				locateDataSource: reportName => LocatorFn(reportStore.GetReport(reportName), pageReport.Document.LocateDataSourceFn),
				resolveCredentials: reportName => CredentialsFn(reportStore.GetReport(reportName), pageReport.Document.ResolveCredentialsFn));
		}

		private static Func<DataSource, GrapeCity.BI.Data.DataProviders.LoginPasswordCredentials> CredentialsFn(Report report, ResolveCredentials resolveCredentials)
		{
			// Passes the owning report's name so the document-level resolver can tell which
			// report, main or subreport, the data source belongs to.
			return dataSource => resolveCredentials(dataSource, report.Name);
		}

		private static Func<IDataSet, IReadOnlyList<DataParameter>, object> LocatorFn(Report report,
			Func<LocateDataSourceArgs, object> locateDataSource)
		{
			return (dataSet, parameters) =>
			{
				// Each call wraps the report, data set and parameters into one
				// LocateDataSourceArgs for the document's locator.
				return locateDataSource(new LocateDataSourceArgs(report, dataSet, parameters));
			};
		}

		/// <summary>
		/// Rebuild the data tree e.g for interactive sorting.
		/// </summary>
		public static DataEngine.DataTree<object>.Snapshot RebuildResultTree(Report report, DataParameter[] parameters, ReportStore reportStore, MakeContextFn makeContext, ReportDataSnapshot data, DataEngine.DataProcessing.InteractiveSortState sortState)
		{
			// Passes null as the PageReport, so every makeContext supplied here must work without
			// one.
			return DataTreeBuilder.RebuildResultTree(data, parameters, (def, dataParams) => makeContext(null, dataParams, def.Name), sortState);
		}

		/// <summary>
		/// pageReport may be null, as in RebuildResultTree.
		/// </summary>
		public delegate IEvaluationContext MakeContextFn(PageReport pageReport, DataParameter[] parameters, string reportName);
	}
}
