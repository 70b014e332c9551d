/*
 * Builds a report parameters manager wired to the report's data sets and expression context. The
 * record set function and the value resolver need an evaluation context, but that context needs
 * the manager's parameters, so a one-element array holds the context and is filled only after the
 * manager exists. Parameter values are validated and resolved only after that. Data set names are
 * looked up in the report, and shared data sets are resolved through the resource locator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.RenderingTree;
using GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using DataParameter = GrapeCity.Enterprise.Data.DataEngine.DataProcessing.DataParameter;

namespace GrapeCity.QuaveRen.Rendering.ReportParameters
{
	/// <summary>
	/// Creates reports parameters manager for the specified report and data configuration
	/// </summary>
	public static class ParametersManagerBuilder
	{
		public static ReportParametersManager CreateForReport(Report report, DataTreeBuilderConfig dataConfig, IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext)
		{
			// The slot is filled on the context-building line below, so a callback that reads it
			// earlier gets null.
			var evalCtxKeeper = new IEvaluationContext[1];
			// When Site is null both services are null; a default report information service is
			// used later.
			var resourceLocator = report.Site?.GetService(typeof(ResourceLocator)) as ResourceLocator;
			var reportService = report.Site?.GetService(typeof(IReportInformationService)) as IReportInformationService;
			// Optional config callbacks are adapted to also take the report. A missing config or
			// callback passes null in its place.
			var reportParametersManager = CreateParametersManager(report, resourceLocator, () => evalCtxKeeper[0],
				EngineDataProcessor.CreateGetRecordSetFn(report, resourceLocator, () => evalCtxKeeper[0],
					dataConfig?.DataProviders, dataConfig?.LocateDataSource?
						.Let(func => new Func<IDataSet, IReadOnlyList<DataParameter>, object>((dataSet, parameters) =>
							func.Invoke(new LocateDataSourceArgs(report, dataSet, parameters)))),
					dataConfig?.ResolveCredentials?.Let(func => new Func<DataSource, LoginPasswordCredentials>(dataSource => func.Invoke(dataSource, report.Name))))
					.UseCache());
			// Parameters are wrapped in Lazy, so the manager's parameter list is read only when
			// the context first needs it.
			evalCtxKeeper[0] = ExpressionContextBuilder.Build(report, new Lazy<Expressions.Remote.GlobalDataTypes.Parameters>(() => new Expressions.Remote.GlobalDataTypes.Parameters(reportParametersManager.Parameters)), resourceLocator, reportService ?? new ReportInformationService("", report.Name), customContext);
			// This must run after the context slot is filled, because resolving values evaluates
			// expressions through it.
			reportParametersManager.ValidateAndResolveValues();
			return reportParametersManager;
		}

		/// <summary>
		/// Used with ?. so the conversion runs only for a non-null value.
		/// </summary>
		private static TResult Let<TSource, TResult>(this TSource obj, Func<TSource, TResult> convert)
		{
			return convert(obj);
		}

		internal static ReportParametersManager CreateParametersManager(
			Report report,
			ResourceLocator resourceLocator,
			Func<IExpressionContext> getExprCtx,
			Func<IDataSet, RecordSet> getRecordSetFn)
		{
			// ToDictionary throws if two data sets share a name.
			var dataSets = report.DataSets.ToDictionary(t => t.Name, t => t);
			// Each expression is compiled on every call and evaluated against an empty record set.
			// The context is fetched at call time, not captured here.
			var evaluationService = new ParameterValueResolver(info =>
			{
				var fn = Eval.Compile(info);
				var exprCtx = getExprCtx();
				var ctx = new Eval.Context(RecordSet.Empty, exprCtx);
				return fn(ctx).ToObject();
			},
				getRecordSetFn,
				name =>
				{
					IDataSet ds;
					// An unknown data set name yields null rather than throwing.
					if (!dataSets.TryGetValue(name, out ds))
						return null;
					if (ds.SharedDataSet != null)
						return SharedDataSetResolver.ResolveSharedDataSet(ds, resourceLocator);
					return ds;
				});
			// Query parameters are gathered from every data set; a data set with no query
			// contributes none.
			return new ReportParametersManager(ReportParameterBuilder.CreateParameters(report.ReportParameters,
				evaluationService,
				name =>
				{
					IDataSet ds;
					if (!dataSets.TryGetValue(name, out ds))
						return null;
					if (ds.SharedDataSet != null)
						return SharedDataSetResolver.ResolveSharedDataSet(ds, resourceLocator);
					return ds;
				}, report.DataSets.SelectMany(ds => (ds.Query?.QueryParameters ?? Enumerable.Empty<QueryParameter>()))),
				getRecordSetFn,
				name =>
				{
					IDataSet ds;
					if (!dataSets.TryGetValue(name, out ds))
						return null;
					if (ds.SharedDataSet != null)
						return SharedDataSetResolver.ResolveSharedDataSet(ds, resourceLocator);
					return ds;
				});
		}
	}
}
