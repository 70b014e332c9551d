using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using ParameterCollection = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterCollection;
using ParameterValue = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterValue;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Subreports;
using GrapeCity.QuaveRen.ReportsCore.DataBuilder;
using GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters;
using DB = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using IEvaluationContext = GrapeCity.QuaveRen.Expressions.IEvaluationContext;
using Variant = GrapeCity.Enterprise.Data.Expressions.Evaluation.Variant;
using ReportInformationService = GrapeCity.QuaveRen.Expressions.ReportInformationService;
using ServiceContainer2 = GrapeCity.QuaveRen.Core.Rendering.Interactivity.ServiceContainer2;

namespace GrapeCity.QuaveRen.Rendering
{
	/// <summary>
	/// Builds a renderable report from a page report definition, either from fresh data or from a
	/// snapshot it was given or saved on an earlier run.
	/// </summary>
	public sealed class ReportProcessor
	{
		public IRenderReportItemFactory ReportItemFactory = RenderReportItemFactory.Instance;

		private LicenseLevel? _licenseLevel;
		private Func<bool, string> _evalMessageGetter = null;
		private readonly InteractiveStateStore _interactiveStateStore = new InteractiveStateStore();
		private EvalPosition _evalPosition = EvalPosition.Bottom;

		internal ReportContext2 _renderingContext;

		private DB.Report _dataDef;

		private ResourceLocator _resourceLocator;
		private readonly IServiceProvider _services;
		private readonly DataTreeBuilderConfig _dataTreeBuilderConfig;
		private readonly IReportParametersManager _reportParameters;
		private readonly IReadOnlyDictionary<string, Func<CustomContextArgs, object>> _customContext;
		private readonly IReportInformationService _reportInformationService;
		private ILocalizedTextService _localizedMsgSvc;

		private readonly GrapeCity.QuaveRen.PageReportModel.Report _report;

		public ReportProcessor(GrapeCity.QuaveRen.PageReportModel.Report report, ResourceLocator resourceLocator = null, DataTreeBuilderConfig config = null, IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext = null, ReportSnapshot snapshot = null, IServiceProvider services = null)
		{
			_report = report ?? throw new ArgumentNullException(nameof(report));

			_resourceLocator = resourceLocator ?? new DefaultResourceLocator();

			_dataTreeBuilderConfig = config;
			// A non-null snapshot also tells CreateParamsAndEvalCtx below that data already
			// exists.
			Data = snapshot;

			_services = services;

			_reportInformationService = (IReportInformationService)services?.GetService(typeof(IReportInformationService));
			// Falls back to an information service with an empty first argument and the report
			// name when the provider has none or no provider is given.
			if (_reportInformationService == null)
				_reportInformationService = new ReportInformationService(string.Empty, _report?.Name);

			var paramsAndEvalCtx = DataTreeBuilder.CreateParamsAndEvalCtx(_report, _resourceLocator, null,
				_dataTreeBuilderConfig, _reportInformationService, customContext, snapshot != null);
			EvaluationContext = paramsAndEvalCtx.Item1;
			_reportParameters = paramsAndEvalCtx.Item2;
			_customContext = customContext;
		}

		public ResourceLocator ResourceLocator { get => _resourceLocator; set => _resourceLocator = value; }

		public ReportSnapshot Data { get; internal set; }

		public ParameterCollection Parameters => _reportParameters.Parameters;
		internal IEvaluationContext EvaluationContext { get; private set; }

		public IReport Process(bool forceParameterDataRefresh, bool skipValidation = false)
		{
			return Process(false, forceParameterDataRefresh, CancellationToken.None, skipValidation);
		}

		public IReport Process(bool forceParameterDataRefresh, CancellationToken token, bool skipValidation = false, ActionKey[] interactiveActions = null)
		{
			return Process(false, forceParameterDataRefresh, token, skipValidation, interactiveActions);
		}

		/// <summary>
		/// forceDataRefresh drops the saved snapshot and interactive state, so the next run queries
		/// data again instead of reusing it.
		/// </summary>
		public IReport Process(bool forceDataRefresh, bool forceParameterDataRefresh, CancellationToken token, bool skipValidation = false, ActionKey[] interactiveActions = null)
		{
			if (forceParameterDataRefresh)
			{
				_reportParameters.RefreshParameterData();
			}

			if (forceDataRefresh)
			{
				_interactiveStateStore.Reset();
				Data = null;
			}

			var rep = ProcessReport(skipValidation, token, interactiveActions);

			if (_evalMessageGetter != null)
			{
				rep.SetEvalMessageGetter(_evalMessageGetter);
			}

			rep.EvaluationPosition = _evalPosition;

			return rep;
		}

		private ReportRenderer ProcessReport(bool skipValidation, CancellationToken cancel, ActionKey[] interactiveActions)
		{
			// Data is replaced with a new snapshot at the end of every run, so a later call with
			// the same parameters can reuse that data.
			ReportSnapshot data = Data;

			var isSubReport = data?.IsSubReport ?? false;

			if (!skipValidation)
				_reportParameters.ValidateQueryParameters();

			// A subreport processor receives its parent's context and keeps it; a top-level
			// processor clones it on each later run so that state from an earlier run is not
			// carried over.
			if (_renderingContext == null)
			{
				_renderingContext = CreateRenderingContext(_report);
			}
			else if (!isSubReport)
			{
				_renderingContext = _renderingContext.CloneContext(); // making a new fresh copy of context for this run
			}

			var renderingContext = _renderingContext;

			// Captures parameter labels and values as they stand now; they are stored in the new
			// snapshot and compared by ParametersChanged on the next run.
			var evalDict = Parameters?.ToDictionary(x => x.Name, x => x.Values.OfType<ParameterValue>().Select(y => new ReportParameterInfo<object>(y.Label, y.Value)).ToList());

			ReportDataSnapshot dataSnapshot;
			DataTree<object>.Snapshot snapshotTree;

			var evalParams = evalDict;
			// A snapshot with a template, or subreport data, is used as is and no query runs. Only
			// a top-level snapshot is checked against the report definition.
			if (!string.IsNullOrEmpty(data?.Template) || isSubReport)
			{
				dataSnapshot = data.Data;
				if (!isSubReport)
				{
					ValidateSnapshot(renderingContext, dataSnapshot);
				}
				renderingContext.ReportInternalName = dataSnapshot.ReportDataDefinition.Name;

				ApplyInteractivity(renderingContext, interactiveActions);
				if (!string.IsNullOrEmpty(data?.Template))
				{
					EvaluationContext = DataTreeBuilder.CreateSnapshotEvaluationContext(
						renderingContext.ReportStore.RootReport,
						null,
						renderingContext.ResourceLocator, null, null);
				}
				// The result tree is rebuilt only when interactive sorts exist and the snapshot
				// kept its aggregate tree; otherwise the stored tree is used unchanged.
				snapshotTree = dataSnapshot.AggregateTree != null && renderingContext.Interactivity.SortStates.Any()
					? DataTreeBuilder.RebuildResultTree(dataSnapshot, renderingContext.ReportStore, EvaluationContext, null,
						renderingContext.Interactivity.SortStates)
					: dataSnapshot.ResultTree;
			}
			else
			{
				// An empty value list becomes null and a single-value parameter passes its first
				// value. For example, a multi-value parameter with values 1 and 2 passes the whole
				// array, but a single-value one with value 1 passes just 1.
				var dataParameters = Parameters.Select(x => new DataParameter(x.Name,
					x.ValuesArray.Length == 0 ? null : !x.MultiValue ? x.ValuesArray[0] : x.ValuesArray)).ToArray();

				if (data?.Data != null && !ParametersChanged(data.Parameters, Parameters))
				{ // if data was made of the same parameters
					dataSnapshot = data.Data;

					ApplyInteractivity(renderingContext, interactiveActions);
					snapshotTree = dataSnapshot.AggregateTree != null && renderingContext.Interactivity.SortStates.Any()
						? DataTreeBuilder.RebuildResultTree(dataSnapshot, renderingContext.ReportStore, EvaluationContext, dataParameters,
													renderingContext.Interactivity.SortStates)
						: dataSnapshot.ResultTree;
				}
				else
				{
					// If the run is cancelled, the saved snapshot is cleared so that partial data
					// is not reused later.
					cancel.Register(() => Data = null);
					// The query definition is built once and reused on later runs of this
					// processor.
					if (_dataDef == null)
					{
						_dataDef = DataTreeBuilder.BuildQuery(renderingContext.ReportStore);
					}

					dataSnapshot = DataTreeBuilder.BuildData(renderingContext.ReportStore, cancel, _dataDef, _dataTreeBuilderConfig, dataParameters, renderingContext.Interactivity.SortStates, _reportInformationService, _customContext);

					renderingContext.ReportInternalName = dataSnapshot.ReportDataDefinition.Name;

					// Interactivity is applied after BuildData here, and the build received the
					// sort states from before this call's actions.
					ApplyInteractivity(renderingContext, interactiveActions);
					snapshotTree = dataSnapshot.ResultTree;
				}
			}

			if (!renderingContext.ReportStore.IsInteractive)
				dataSnapshot = dataSnapshot.ResetAggregateTree(); // for quaveren report store, we don't pass snapshot aggregate tree paths.

			// The new snapshot is given null subreport arguments, and its subreport lists are
			// filled in below for top-level reports.
			Data = new ReportSnapshot(dataSnapshot, null, null, Data?.EvaluationMessage, Data?.Signature, evalParams);
			var dataDefinition = Data.Data.ReportDataDefinition;

			var eRepSection = new GroupMember(dataDefinition.Name, dataDefinition.Content, snapshotTree.Data, EvaluationContext, null, null, null);

			renderingContext.defaultDataScope = eRepSection;

			renderingContext.CreateReportItems(_report.Body.ReportItems, eRepSection);

			var provider = new ServiceContainer2(_services);
			// The execution time is set on each run, so every render reports the time it was
			// processed.
			_reportInformationService.ExecutionTime = DateTime.Now;
			provider.AddService(typeof(IReportInformationService), _reportInformationService);

			provider.AddService(typeof(ReportSnapshot), Data);
			provider.AddService(typeof(ReportStore), _renderingContext.ReportStore);

			if (_localizedMsgSvc != null)
				provider.AddService(typeof(ILocalizedTextService), _localizedMsgSvc);

			var report = new ReportRenderer(renderingContext, _report, _resourceLocator, provider, eRepSection);
			provider.SetReport(report);

			renderingContext.Report = report;

			// Subreport processors share the parent's snapshot map, so only the top-level report
			// stores the subreports that this run registered.
			if (!isSubReport)
			{
				var replacementData = renderingContext.ReportStore.GetSubreports(_resourceLocator);
				// The snapshot keeps the list and the map as SubreportsInfo, the map indexed by parent.
				var map = Enumerable.Range(0, replacementData.Map.Count == 0 ? 0 : replacementData.Map.Keys.Max() + 1)
					.Select(i => replacementData.Map.TryGetValue(i, out var m) ? m : new Dictionary<string, int>()).ToArray();
				Data = new ReportSnapshot(Data.Data, null, new SubreportsInfo(replacementData.Subreports.ToArray(), map),
					Data.EvaluationMessage, Data.Signature, evalParams);
			}
			return report;
		}
		
		private static void ApplyInteractivity(ReportContext2 renderingContext, ActionKey[] interactiveActions)
		{
			// A null action array keeps the existing interactive state; a non-null array, even an
			// empty one, resets sorting, applies the given actions and resets the document map.
			if (interactiveActions != null)
			{
				var state = renderingContext.Interactivity;
				state.Reset();
				renderingContext.ApplyInteractivity(interactiveActions);
				renderingContext.DocumentMapContext.Reset();
			}
		}

		/// <summary>
		/// Returns true when any stored parameter differs in value count, label or value from the
		/// current collection. Parameters in pars2 that are absent from pars1 are not compared.
		/// </summary>
		private bool ParametersChanged(Dictionary<string, List<ReportParameterInfo<Variant>>> pars1, ParameterCollection pars2)
		{
			if (pars1.Count > 0 && pars2 == null)
				return true;

			foreach (var paramName in pars1.Keys)
			{
				var lValue = pars1[paramName];
				var p = pars2[paramName];

				var rp1 = p.Values.OfType<ParameterValue>().ToList();
				var lb = lValue;
				if (lb.Count != p.Values.Count)
					return true;

				// Zip stops at the shorter list; the counts were already checked to be equal, so
				// every value pair is compared.
				var qf = lb.Zip(rp1, (lValue1, lValue2) =>
						 {
							 return !(lValue1.Label == lValue2.Label && lValue1.Value == Variant.FromObject(lValue2.Value));
						 });
				if (qf.Any(x => x))
				{
					return true;
				}
			}

			return false;
		}

		private void ValidateSnapshot(ReportContext2 renderingContext, ReportDataSnapshot data)
		{
			var service = new SubreportService(_report, renderingContext.ReportStore, Data?.Subreports?.ToTuple());
			var buildRes = (DB.Region)ReportBuilder.Build(new ReportBuilder.Context(_report, _resourceLocator, renderingContext.ReportStore,
				service), _report, true);
			// Throws when the data definition built from the current report cannot accept the
			// snapshot's data definition.
			if (!buildRes.IsApplicable(data.ReportDataDefinition))
				throw new Exception("Snapshot is not suitable for this report");
		}

		internal ReportContext2 CreateRenderingContext(GrapeCity.QuaveRen.PageReportModel.Report report)
		{
			return new((new ReportStore(report, _resourceLocator)), ReportEval.MakeEvaluator(EvaluationContext), ReportItemFactory, CreateSubreport, Data?.Subreports?.ToTuple(), _interactiveStateStore);
		}

		public void SetEvaluationMessage(Func<bool, string> evalMessageGetter)
		{
			_evalMessageGetter = evalMessageGetter;
		}

		public void SetEvaluationMessagePosition(EvalPosition pos) => _evalPosition = pos;

		public void SetErrorMessageLocalizationService(ILocalizedTextService msgSvc) => _localizedMsgSvc = msgSvc;

		public void SetLicenseLevel(LicenseLevel? licenseLevel)
		{
			_licenseLevel = licenseLevel;
		}

		/// <summary>
		/// Runs each subreport in its own processor that shares this one's locator, configuration,
		/// custom context, services and rendering context. The subreport data is marked as
		/// subreport data, so no query runs for it.
		/// </summary>
		private IReport CreateSubreport(ReportContext2 ctx, GrapeCity.QuaveRen.PageReportModel.Report subreportDef, IEnumerable<DataParameter> parameters, ReportDataSnapshot subreportData)
		{
			if (subreportDef == null)
				throw new ArgumentNullException("report");
			var parametersArray = parameters.ToArray();
			var processor = new ReportProcessor(subreportDef,
					_resourceLocator,
					_dataTreeBuilderConfig,
					_customContext,
					new ReportSnapshot(subreportData).ForSubReport(), _services)
			{
				_renderingContext = ctx,
				ReportItemFactory = ReportItemFactory
			};
			// Parameters must be set before Process, since processing reads and validates them.
			ParameterValueExtensions.SetParametersValues(processor.Parameters, parametersArray);
			return processor.Process(false, CancellationToken.None);
		}
	}
}
