/*
 * Builds a ReportParametersManager for a report and wires parameter evaluation and dataset queries
 * to an expression context that can only be created after the manager exists. CreateForReport
 * takes services from the report's Site and passes CreateParametersManager closures that read the
 * context from a one-slot array. It then fills that slot and validates the values.
 * CreateParametersManager maps dataset names to definitions, resolving shared datasets, and builds
 * a helper that evaluates expressions against an empty record set. It then creates the parameter
 * collection. Convert lets a null-conditional chain turn a configuration delegate into the form
 * the engine expects, or yield null when that delegate is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.RenderingTree;
using GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.Expressions;
using I = GrapeCity.QuaveRen.Core.Rendering.I;

namespace GrapeCity.QuaveRen.Rendering.ReportParameters
{
	/// <summary>
	/// Facade for the subsystem performing parameters management.
	/// </summary>
	public static class ParametersManagerBuilder
	{
		public static ReportParametersManager CreateForReport(
			Report report,
			DataTreeBuilderConfig dataConfig,
			IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext,
			bool skipValidValuesCheck = false)
		{
			// The one-element array lets lambdas created now read a context assigned later. The
			// two depend on each other because the context's Parameters wrap the manager's own
			// collection.
			var evalCtxKeeper = new IEvaluationContext[1];
			var resourceLocator = report.Site?.GetService(typeof(ResourceLocator)) as ResourceLocator;
			var reportInfoService = report.Site?.GetService(typeof(Extensibility.Rendering.IReportInformationService)) as Extensibility.Rendering.IReportInformationService;

			// These closures read evalCtxKeeper[0] when they are invoked, so they see null if
			// called before the slot is assigned below.
			ReportParametersManager reportParametersManager = CreateParametersManager(report, resourceLocator,
				() => evalCtxKeeper[0],
				EngineDataProcessor.CreateGetRecordSetFn(report, resourceLocator, () => evalCtxKeeper[0], dataConfig?.DataProviders,
					dataConfig?.LocateDataSource?.Convert(func => new Func<IDataSet, IReadOnlyList<GrapeCity.Enterprise.Data.DataEngine.DataProcessing.DataParameter>, object>((dataSet, parameters) => func(new LocateDataSourceArgs(report, dataSet, parameters)))),
					dataConfig?.ResolveCredentials?.Convert(convert: func => new Func<GrapeCity.QuaveRen.PageReportModel.DataSource, LoginPasswordCredentials>(dataSource => func(dataSource, report.Name)))),
				skipValidValuesCheck);

			// Lazy delays wrapping the manager's Parameters until the context first asks for them.
			// If no information service is registered, a default built from an empty string and
			// the report name is used.
			evalCtxKeeper[0] =
				ExpressionContextBuilder.Build(
					report,
					new Lazy<Parameters>(() =>
						new Parameters(reportParametersManager.Parameters)),
					resourceLocator,
					reportInfoService ?? new ReportInformationService("", report.Name),
					customContext
				);

			// Validation comes last because it can evaluate expressions through the context, which
			// is only now set.
			reportParametersManager.ValidateAndResolveValues();
			return reportParametersManager;
		}

		/// <summary>
		/// Applies the function to the object; used after ?. so a null source skips the call.
		/// </summary>
		private static TResult Convert<TSource, TResult>(this TSource obj, Func<TSource, TResult> convert)
		{
			return convert(obj);
		}

		internal static ReportParametersManager CreateParametersManager(Report report, ResourceLocator resourceLocator,
			Func<GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.IExpressionContext> getExprCtx,
			Func<IDataSet, IEnumerable<GrapeCity.Enterprise.Data.DataEngine.Record>> getRecordSetFn,
			bool skipValidValuesCheck = false)
		{
			// ToDictionary throws if two datasets share a name.
			var dataSets = report.DataSets.ToDictionary(t => t.Name, t => t);
			// Unknown names return null. A dataset with a SharedDataSet reference is resolved
			// through the resource locator on every lookup, not cached.
			IDataSet GetDataSetFn(string dataSetName) =>
				dataSets.TryGetValue(dataSetName, out var dataSet)
					? dataSet.SharedDataSet != null
						? I.DataSetHelper.ResolveSharedDataSet(dataSet, resourceLocator)
						: dataSet
					: null;

			// Each expression is compiled on every call and run against RecordSet.Empty, so only
			// the context is available to it, never row data.
			var reportHelper = new I.ParameterHelper((ExpressionInfo expression) =>
				{
					var exprCtx = getExprCtx();
					return GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval.Compile(expression)
						.Invoke(new GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval.Context(
								GrapeCity.Enterprise.Data.DataEngine.DataProcessing.RecordSet.Empty, exprCtx))
						.ToObject();
				}, getRecordSetFn,
				GetDataSetFn);

			// Query parameters of every dataset are flattened into one sequence; a dataset with no
			// Query contributes none.
			var parameters = I.ParameterImpl.CreateParameters(report.ReportParameters, reportHelper, GetDataSetFn,
				report.DataSets.SelectMany(ds => ds.Query?.QueryParameters ?? Enumerable.Empty<QueryParameter>()),
				skipValidValuesCheck);

			return new ReportParametersManager(parameters, getRecordSetFn, GetDataSetFn);
		}
	}
}
