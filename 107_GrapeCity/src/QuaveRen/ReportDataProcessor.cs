/*
 * Drives data retrieval for a page report. ReportBuilder turns the report definition into a query,
 * which is handed to EngineDataProcessor. With it go callbacks that, per report name, look up
 * datasets, sources and parameters from the ReportStore, supply evaluation contexts, locate data
 * sources and resolve credentials. The main report reuses the caller's context, while nested
 * reports get one from the MakeContextFn delegate. RebuildResultTree derives a result tree again
 * from an existing snapshot and sort state.
 */
using GrapeCity.QuaveRen.Core.Rendering.Data;
using GrapeCity.QuaveRen.Document.Drawing.Gc;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Subreports;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.ReportsCore.DataBuilder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GrapeCity.QuaveRen
{
	internal static class ReportDataProcessor
	{
		/// <summary>
		/// Creates an evaluation context for the definition named reportName with the given
		/// parameter values. RebuildResultTree calls it with a null pageReport.
		/// </summary>
		public delegate IEvaluationContext MakeContextFn(PageReport pageReport, DataParameter[] parameters, string reportName);

		/// <summary>
		/// Convenience overload: builds a fresh context and store, gives a nested report a context of
		/// its own definition and parameter values, and cannot be cancelled.
		/// </summary>
		public static ReportDataSnapshot FetchData(PageReport report, bool handleEmptyGroups = true)
		{
			// The main fetch and the context lambda below share this one store, so nested
			// definitions come from the same store the query was built from.
			var reportStore = new ReportStore(report.Report, report.ResourceLocator);
			return FetchData(report, MakeContext(report), reportStore,
				(pageReport, parameters, reportName) => DataTreeBuilder.CreateReportEvaluationContext(reportStore.GetReport(reportName), report.ResourceLocator, parameters, null,
					new GrapeCity.QuaveRen.Core.Rendering.ReportInformationService(report.ReportFolder, reportName)),
				CancellationToken.None, handleEmptyGroups: handleEmptyGroups);
		}

		public static IEvaluationContext MakeContext(PageReport pageReport)
			=> GrapeCity.QuaveRen.Core.Rendering.ReportEval.MakeContext(
				pageReport.Report,
				pageReport.ThemeService,
				new GrapeCity.QuaveRen.Core.Rendering.ReportInformationService(
					pageReport.ReportFolder,
					pageReport.ReportName),
				pageReport.ResourceLocator);

		public static ReportDataSnapshot FetchData(
			PageReport pageReport,
			IExpressionContext evaluationContext,
			ReportStore reportStore,
			MakeContextFn makeContext,
			CancellationToken token,
			InteractiveSortState sortState = null,
			bool handleEmptyGroups = true)
		{
			var resourceLocator = pageReport.ResourceLocator;
			var reportDef = pageReport.Report;
			var subreportsList = pageReport?.Document?.Data?.Subreports;
			var subreportService = new SubreportService(reportDef, reportStore, subreportsList);
			var context = new ReportBuilder.Context(reportDef, resourceLocator, reportStore, subreportService);
			var reportQuery = ReportBuilder.Build(context, reportDef, handleEmptyGroups);
			// The query's name becomes the report's InternalName. The context callback below
			// compares definition names with it to recognise the main report.
			pageReport.InternalName = reportQuery.Name;
			// Each callback is keyed by report name, so subreports get their own datasets,
			// sources, parameters, data source locator and credentials.
			return EngineDataProcessor.FetchData(
				reportQuery,
				reportName => new EngineDataProcessor.DataExecutionContext
				{
					DataSets = reportStore.GetReport(reportName).DataSets.OfType<DataSet>().ToArray(),
					DataSources = reportStore.GetReport(reportName).DataSources.OfType<DataSource>().ToArray(),
					ReportParameters = reportStore.GetReport(reportName).ReportParameters.OfType<ReportParameter>().ToArray()
				},
				resourceLocator,
				(def, dataParams) => def.Name == reportQuery.Name
						? evaluationContext
						: makeContext(pageReport, dataParams, def.Name),
				token,
				null,
				reportName => LocatorFn(
						reportStore.GetReport(reportName),
						pageReport.Document.LocateDataSourceFn),
				reportName => CredentialsFn(
						reportStore.GetReport(reportName),
						pageReport.Document.ResolveCredentialsFn),
				sortState);
		}

		/// <summary>
		/// Binds the report, so the credential resolver receives both the data source and the name
		/// of the report that owns it.
		/// </summary>
		private static Func<DataSource, LoginPasswordCredentials> CredentialsFn(Report report, ResolveCredentials resolveCredentials)
			=> dataSource => resolveCredentials(dataSource, report.Name);

		/// <summary>
		/// Wraps the document's locator so that each call passes the report, dataset and parameters
		/// together as one LocateDataSourceArgs.
		/// </summary>
		private static Func<IDataSet, IReadOnlyList<DataParameter>, object> LocatorFn(Report report, Func<LocateDataSourceArgs, object> locateDataSource)
			=> (dataSet, parameters) => locateDataSource(new LocateDataSourceArgs(report, dataSet, parameters));

		/// <summary>
		/// Rebuilds the result tree from an already fetched snapshot. Every definition, the main
		/// one included, gets its context from makeContext with a null page report.
		/// </summary>
		public static DataTree<object>.Snapshot RebuildResultTree(
			Report report,
			DataParameter[] parameters,
			ReportStore reportStore,
			MakeContextFn makeContext,
			ReportDataSnapshot data,
			InteractiveSortState sortState)
			=> DataTreeBuilder.RebuildResultTree(
				data,
				parameters,
				(def, dataParams) => makeContext(null, dataParams, def.Name),
				sortState);
	}
}
