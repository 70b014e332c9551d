/*
 * Runs a report definition through the data engine and also offers a separate way to fetch a
 * single data set. FetchData feeds ReportContextFactory with a record set provider. Each time that
 * provider needs a command builder, it builds one from the data sources of the execution context
 * looked up by report name. After DataProcessor.Run, FetchData packs the aggregate tree, the data
 * tree and the shared sorted-context list into a ReportDataSnapshot. CreateGetRecordSetFn returns
 * a function that fetches one data set's records from a report model, and UseCache wraps such a
 * function to keep results per data set. Expressions are evaluated through Evaluate, which
 * compiles them against an empty record set.
 */
using ExpressionEvaluation = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using DataEngine = GrapeCity.Enterprise.Data.DataEngine;
using System.Linq;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using System;
using GrapeCity.QuaveRen.Rendering.DataProcessing;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Threading;
using Action = System.Action;

namespace GrapeCity.QuaveRen.Rendering
{
	public static class EngineDataProcessor
	{
		public class DataExecutionContext
		{
			public PageReportModel.DataSource[] DataSources { get; set; }

			public PageReportModel.DataSet[] DataSets { get; set; }

			public PageReportModel.ReportParameter[] ReportParameters { get; set; }
		}

		public static ReportDataSnapshot FetchData(
			DataEngine.DataDefinitions.Report query,
			Func<string, DataExecutionContext> getContext,
			ResourceLocator resourceLocator,
			Func<
				DataEngine.DataDefinitions.Report,
				DataEngine.DataProcessing.DataParameter[],
				ExpressionEvaluation.IExpressionContext
			> makeExpressionContext,
			CancellationToken token,
			DataEngine.DataProcessing.DataParameter[] parameters,
			Func<
				string,
				Func<IDataSet, IReadOnlyList<DataEngine.DataProcessing.DataParameter>, object>
			> locateDataSource,
			Func<string, Func<DataSource, LoginPasswordCredentials>> resolveCredentials,
			DataEngine.DataProcessing.InteractiveSortState sortState = null,
			IDataProvidersFactory dpf = null)
		{
			var dataProviders = dpf ?? DataProvidersFactory.Instance;

			// The same list instance goes to the record set provider factory and to the snapshot.
			// Whatever the provider adds to it during Run therefore ends up in the snapshot.
			var sortedContexts = new List<Action>();

			// Data sets are found by the definition's name through getContext, and getContext is
			// called again on every lookup.
			var getDataSets = new Func<
				DataEngine.DataDefinitions.Report,
				IDataSet[]
			>(def => getContext(def.Name).DataSets);

			var selectExprContext =
			GrapeCity.QuaveRen.Core.Rendering.Charts.ReportContextFactory.
				CreateReportContextFn(
					getDataSets,
					makeExpressionContext,
					GrapeCity.QuaveRen.Core.Rendering.Charts.RecordSetProviderFactory.
						CreateRecordSetProvider(
							getDataSets,
							sortedContexts,
							(reportName, exprContext) =>
							{
								// Called per report name. Both optional callbacks are
								// null-conditional, so a missing locator or credential resolver
								// passes null. The credential resolver for that report is
								// memoized.
								var context = getContext(reportName);
								return GrapeCity.QuaveRen.Core.Rendering.Charts.RecordSetProviderFactory.
									CreateCommandBuilder(
										context.DataSources,
										EngineDataProcessor.MakeEvalFunc(exprContext),
										dataProviders,
										resourceLocator,
										locateDataSource?.Invoke(reportName),
										resolveCredentials?.Invoke(reportName).Memoize()
									);
							},
							token
						)
				);

			var result = DataEngine.DataProcessing.DataProcessor.Run(
				query,
				selectExprContext,
				parameters,
				sortState
			);

			return new ReportDataSnapshot(
				query,
				result.AggregateTree,
				result.DataTree,
				sortedContexts,
				1
			);
		}

		/// <summary>
		/// Each call of the returned function builds a new execution context from the report's
		/// current data sets, data sources and parameters, and calls getExprCtx again. It passes no
		/// data parameters and no cancellation token.
		/// </summary>
		internal static Func<IDataSet, GrapeCity.Enterprise.Data.DataEngine.DataProcessing.RecordSet>
		CreateGetRecordSetFn(
			this PageReportModel.Report report,
			ResourceLocator resourceLocator,
			Func<QuaveRen.Expressions.IEvaluationContext> getExprCtx,
			IDataProvidersFactory dataProviders,
			Func<IDataSet, IReadOnlyList<DataEngine.DataProcessing.DataParameter>, object> locateDataSource,
			Func<DataSource, LoginPasswordCredentials> resolveCredentials)
		{
			return set =>
				FetchDataSet(
					set,
					null,
					new DataExecutionContext
					{
						DataSets = report.DataSets.OfType<PageReportModel.DataSet>().ToArray(),
						DataSources = report.DataSources.ToArray(),
						ReportParameters = report.ReportParameters.ToArray()
					},
					getExprCtx(),
					resourceLocator,
					CancellationToken.None,
					locateDataSource,
					resolveCredentials,
					dataProviders ?? DataProvidersFactory.Instance);
		}

		internal static Func<IDataSet, GrapeCity.Enterprise.Data.DataEngine.DataProcessing.RecordSet>
		UseCache(
			this Func<IDataSet, GrapeCity.Enterprise.Data.DataEngine.DataProcessing.RecordSet> getRecordSetFn) {
			// The dictionary belongs to the returned closure, so each call of UseCache starts with
			// an empty cache.
			var recordSetsCache = new Dictionary<IDataSet, GrapeCity.Enterprise.Data.DataEngine.DataProcessing.RecordSet>();
			return dataSet =>
			{
				switch (dataSet)
				{
					case IDataSet ds:
						// A data set whose query has, for example, one QueryParameter is never
						// added to the cache, so it is fetched again on every call.
						if (!recordSetsCache.TryGetValue(dataSet, out var rs))
						{
							var rec = getRecordSetFn(dataSet);
							rs = rec;
							// Queries with parameters refs should be reevaluated
							if (
								!dataSet.Query.CommandText.HasParamsRefs() &&
								(dataSet.Query.QueryParameters == null ||
								dataSet.Query.QueryParameters.Count == 0)
							)
								recordSetsCache.Add(dataSet, rs);
						}
						return rs;
					// This branch is reached when dataSet is null, because a type pattern never
					// matches null.
					default:
						throw new ArgumentOutOfRangeException(nameof(dataSet));
				};
			};
		}

		/// <summary>
		/// Builds a command for the data set from the context's data sources, invokes it with null
		/// as the second argument and the given parameters, and reads the result through
		/// RecordsAdapter using the data set's fields.
		/// </summary>
		private static GrapeCity.Enterprise.Data.DataEngine.DataProcessing.RecordSet
		FetchDataSet(
			IDataSet dataSet,
			DataEngine.DataProcessing.DataParameter[] dataParameters,
			DataExecutionContext context,
			ExpressionEvaluation.IExpressionContext evaluationContext,
			ResourceLocator resourceLocator,
			CancellationToken token,
			Func<IDataSet, IReadOnlyList<DataEngine.DataProcessing.DataParameter>, object> locateDataSource,
			Func<DataSource, LoginPasswordCredentials> resolveCredentials = null,
			IDataProvidersFactory dataProviders = null)
		{
			return new DataEngine.DataProcessing.RecordSet(
				RecordsAdapter.FromDbCommand(
					GrapeCity.QuaveRen.Core.Rendering.Charts.RecordSetProviderFactory.
						CreateCommandBuilder(
							context.DataSources,
							MakeEvalFunc(evaluationContext),
							dataProviders,
							resourceLocator,
							locateDataSource,
							resolveCredentials
						).Invoke(
							dataSet,
							null,
							dataParameters
						),
					dataSet.Fields,
					evaluationContext,
					token
				)
			);
		}

		public static Func<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo, object> MakeEvalFunc(DataEngine.ExpressionEvaluation.IExpressionContext context)
		{
			return expr => Evaluate(expr, context);
		}

		/// <summary>
		/// A null expression gives null. Otherwise the expression is compiled again on every call,
		/// run against RecordSet.Empty together with the given context, and the result is converted
		/// with ToObject.
		/// </summary>
		public static object Evaluate(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expr, DataEngine.ExpressionEvaluation.IExpressionContext context)
		{
			if (expr == null)
			{
				return null;
			}
			var result = ExpressionEvaluation.Eval.Compile(expr)(new DataEngine.ExpressionEvaluation.Eval.Context(DataEngine.DataProcessing.RecordSet.Empty, context));
			return result.ToObject();
		}
	}
}
