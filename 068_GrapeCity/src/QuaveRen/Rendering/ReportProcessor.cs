using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.RDL;
using Data = GrapeCity.Enterprise.Data.Expressions.EngineCore;

using Var = GrapeCity.Enterprise.Data.Expressions.Evaluation.Variant;
using CoreData = GrapeCity.Enterprise.Data.Expressions.EngineCore;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Core;
using IResourceLocator = GrapeCity.QuaveRen.Core.Rendering.Resources.I.IResourceLocator;
using GrapeCity.QuaveRen.Core.Rendering.Resources.I;
using GrapeCity.QuaveRen.Document.Core.Rendering;
using GrapeCity.QuaveRen.Document.Core.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters;
using GrapeCity.QuaveRen.Rendering.Subreports;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Resources;
using GrapeCity.QuaveRen.Rendering.Core.Subreports;
using GrapeCity.QuaveRen.ReportsCore.CatalogItems;
using GrapeCity.QuaveRen.ReportsCore.DataBuilder;
using GrapeCity.QuaveRen.ReportsCore.Exceptions;
using CubeDef = GrapeCity.Enterprise.Data.DataEngine.Cubes.Def;
using GrapeCity.QuaveRen.Rendering.Peek;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Rendering.Localization;
using GrapeCity.Data;

namespace GrapeCity.QuaveRen.Rendering
{
    /// <summary>
    /// Provides options for converting a report to a different format.
    /// </summary>
    public sealed class ReportProcessor
    {
        private LicenseLevel? _licenseLevel;
        private Func<bool, string> _evalMessageGetter;
        internal RenderingContext2 _renderingContext;
        // report data definition with expressions
        private GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Report _dataDef;
        private ResourceLocator _resourceLocator;
        private readonly IServiceProvider _services;
        private readonly DataTreeBuilderConfig _dataTreeBuilderConfig;
        private readonly IReportParametersManager _reportParameters;
        private readonly IReadOnlyDictionary<string, Func<CustomContextArgs, object>> _customContext;
        private readonly IReportInformationService _reportInformationService;
        private ILocalizedTextService _localizedMsgSvc;
        private readonly PageReportModel.Report _report;
        private readonly InteractiveStateStore _interactiveStateStore = new InteractiveStateStore();
        /// <summary>
        /// Factory for creating <see cref="IRenderReportItem"/> items
        /// </summary>
        public IRenderReportItemFactory ReportItemFactory = RenderReportItemFactory.Instance;

        private EvalPosition _evalPosition = EvalPosition.Bottom;

        /// <summary>
        /// Creates a new processor for processing the given PageReport
        /// </summary>
        /// <param name="report">PageReport to process</param>
        /// <param name="resourceLocator">Locates resources relative to the given environment, like images. 
        /// If provided with trackingFileName parameter probably resource locator should be a special one to track resources and report did not load any resources on its own
        /// </param>
        /// <param name="config">PageReport data tree build configuration</param>
        /// <param name="customContext">Custom context is a dictionary of key-value pairs, where the value is the function delegate returning any object. This object is accessible from any evaluation context created for the report by its usual context object (like Fields, Parameters, etc) accessible by the given key</param>
        /// <param name="snapshot">PageReport data snapshot</param>
        public ReportProcessor(PageReportModel.Report report, ResourceLocator resourceLocator = null,
            DataTreeBuilderConfig config = null,
            IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext = null,
            ReportSnapshot snapshot = null,
            IServiceProvider services = null)
        {
            _report = report ?? throw new ArgumentNullException(nameof(report));
            _resourceLocator = resourceLocator ?? new DefaultResourceLocator();
            _dataTreeBuilderConfig = config;
            Data = snapshot;
            _services = services;

            _reportInformationService = null;
            if (services != null)
                _reportInformationService = (IReportInformationService)services.GetService(typeof(IReportInformationService));

            // Without a service from the provider, a default information service is made with an
            // empty first argument and the report name.
            if (_reportInformationService == null)
                _reportInformationService = new ReportInformationService(string.Empty, _report?.Name);

            // The evaluation context and parameter manager are created together; the last argument
            // tells the builder whether a snapshot was supplied.
            var creationResult = DataTreeBuilder.CreateParamsAndEvalCtx(_report, _resourceLocator, null, _dataTreeBuilderConfig, _reportInformationService, customContext, snapshot != null);
            EvaluationContext = creationResult.Item1;
            _reportParameters = creationResult.Item2;
            _customContext = customContext;
        }

        /// <summary>
        /// Gets or sets a locator which locates resources relative to a current directory or URI. 
        /// Resources include images, data sources, a data extensions.
        /// </summary>
        public ResourceLocator ResourceLocator
        {
            get { return this._resourceLocator; }
            set { this._resourceLocator = value; }
        }

        /// <summary>
        /// Report data snapshot member
        /// </summary>
        public ReportSnapshot Data { get; internal set; }

        /// <summary>
        /// Returns a collection of report parameters that have a definition of one or more of
        /// its values valid AT THE TIME OF REPORT PROCESSING. These actual parameter property values
        /// may differ from the design definition of a report. For example, by using  <see cref="Parameter"  /> 
        /// expression or custom string expression as a DefaultValue property value.
        /// </summary>
        public ParameterCollection Parameters => _reportParameters.Parameters;

        internal IEvaluationContext EvaluationContext {get; private set;}

        /// <summary>
        /// Processes the report and calculates all expressions.
        /// Returns the IReport interface that represents <see cref="IReport.Pages"/> of 
        /// <see cref="IRenderPage"/> - the Pages residing in the report context - and provides 
        /// methods to navigate through them.
        /// </summary>
        /// <param name="forceParameterDataRefresh">Forces data refresh at least for those query/shared dataset captions
        /// associated with report parameters with a valid resolved definition.</param>
        /// <param name="skipValidation">A Boolean value to skip parameter's validation. Is required for <see cref="QuaveRen.Viewer"/>. Default is <c>false</c>.</param>
        /// <returns>IReport</returns>
        public IReport Process(bool forceParameterDataRefresh, bool skipValidation = false)
        {
            return Process(false, forceParameterDataRefresh, CancellationToken.None, skipValidation);
        }

        /// <summary>
        /// Processes the report and calculates all expressions.
        /// Returns the IReport interface that represents <see cref="IReport.Pages"/> of 
        /// <see cref="IRenderPage"/> - the Pages residing in the report context - and provides 
        /// methods to navigate through them.
        /// </summary>
        /// <param name="forceParameterDataRefresh">Forces data refresh at least for those query/shared dataset captions
        /// associated with report parameters with a valid resolved definition.</param>
        /// <param name="token">Cancellation token</param>
        /// <param name="skipValidation">A Boolean value to skip parameter's validation. Is required for <see cref="QuaveRen.Viewer"/>. Default is <c>false</c>.</param>
        /// <param name="interactiveActions">An array of interactive actions that applied to the document to get specific results.</param>
        /// <returns>IReport</returns>
        public IReport Process(bool forceParameterDataRefresh, CancellationToken token, bool skipValidation = false, ActionKey[] interactiveActions = null) =>
            Process(false, forceParameterDataRefresh, token, skipValidation, interactiveActions);

        /// <summary>
        /// Processes the report and calculates all expressions.
        /// Returns the IReport interface that represents <see cref="IReport.Pages"/> of 
        /// <see cref="IRenderPage"/> - the Pages residing in the report context - and provides 
        /// methods to navigate through them.
        /// </summary>
        /// <param name="forceDataRefresh">Forces data query execution delegation to datasources at least for those datasets/queries 
        /// which are participate in report's data processing no matter of the quieries/datasets change. 
        /// Primarily this flag should be set after 
        /// the application of parameter/load-on-demand-dependent queries based on inter-query ref-(out)params 
        /// and aggregation interactivity in order to refresh the data.</param>
        /// <param name="forceParameterDataRefresh">Forces data refresh at least for those query/shared dataset captions
        /// associated with report parameters with a valid resolved definition.</param>
        /// <param name="token">Cancellation token</param>
        /// <param name="skipValidation">A Boolean value to skip parameter's validation. Is required for <see cref="QuaveRen.Viewer"/>. Default is <c>false</c>.</param>
        /// <param name="interactiveActions">An array of interactive actions that applied to the document to get specific results.</param>
        /// <returns>IReport</returns>
        public IReport Process(bool forceDataRefresh, bool forceParameterDataRefresh, CancellationToken token, bool skipValidation = false, ActionKey[] interactiveActions = null)
        {
            // Parameter data is refreshed before processing so that validation and the data query
            // see the refreshed parameter values.
            if (forceParameterDataRefresh)
            {
                _reportParameters.RefreshParameterData();
            }

            // Forcing a data refresh clears both the stored interactive state and the snapshot, so
            // the next step always queries the data sources.
            if (forceDataRefresh)
            {
                _interactiveStateStore.Reset();
                Data = null;
            }

            var report = ProcessReport(skipValidation, token, interactiveActions);

            // The evaluation message is attached only when a getter has been set; the position is
            // applied in every case and defaults to the bottom.
            if (_evalMessageGetter != null)
                report.ReportEvaluationMessage(_evalMessageGetter);

            report.EvaluationPosition = _evalPosition;

            return report;
        }

        private RenderedReport ProcessReport(bool skipValidation, CancellationToken cancel, ActionKey[] interactiveActions)
        {
            var data = Data;

            var subreportContext = data != null && data.IsSubReport;
            var templateContext = data != null && !string.IsNullOrEmpty(data.Template);
            if (!skipValidation)
            {
                _reportParameters.ValidateQueryParameters();
            }
            if (_renderingContext == null)
            {
                _renderingContext = CreateRenderingContext(_report);
            }
            else
            {
                // A subreport processor shares the parent's rendering context, which is set on it
                // before processing; only a top-level processor starts a fresh context from the
                // previous one on each run.
                if (!subreportContext)
                {
                    _renderingContext = _renderingContext.CreateNewRenderingContext();
                }
            }
            var renderingContext = _renderingContext;
            // Parameter labels and values are captured here, before processing, and are kept in
            // the new snapshot for the change check on the next run.
            var paramValues = Parameters?.ToDictionary(x => x.Name, x => x.Values.OfType<ParameterValue>().Select(y => new ReportParameterInfo<object>(y.Label, y.Value)).ToList());
            ReportDataSnapshot snapshotData;
            DataTree<object>.Snapshot result;

            // A template or subreport snapshot supplies its own data, so no query runs; a
            // subreport snapshot is also not validated, because it was built by the parent
            // processor for this very definition.
            if (templateContext || subreportContext)
            {
                snapshotData = data.Data;
                if (!subreportContext)
                {
                    ValidateSnapshot(renderingContext, snapshotData);
                }

                renderingContext.ReportInternalName = snapshotData.ReportDataDefinition.Name;
                // apply interactivity
                ApplyInteractivity(renderingContext, interactiveActions);

                // A template snapshot gets an evaluation context built from the snapshot's root
                // report, replacing the one made in the constructor.
                if (templateContext)
                {
                    EvaluationContext = DataTreeBuilder.CreateSnapshotEvaluationContext(renderingContext.ReportStore.RootReport, null, renderingContext.ResourceLocator, null, null);
                }
                // The stored result tree is used as is unless both an aggregate tree and at least
                // one sort state exist, in which case the tree is rebuilt to apply the user
                // sorting.
                result = snapshotData.AggregateTree != null && renderingContext.Interactivity.SortStates.Any()
                    ? DataTreeBuilder.RebuildResultTree(snapshotData, renderingContext.ReportStore, EvaluationContext, null, renderingContext.Interactivity.SortStates)
                    : snapshotData.ResultTree;
            }
            else
            {
                // Each parameter becomes a data parameter: null when it has no values, its first
                // value when it is single-valued, and the whole array when it is multi-valued.
                var parameters = Parameters.Select(x =>
                {
                    object val;
                    if (x.ValuesArray.Length == 0)
                        val = null;
                    else if (x.MultiValue == false)
                        val = x.ValuesArray[0];
                    else
                        val = x.ValuesArray;
                    return new DataParameter(x.Name, val);
                }).ToArray();

                // Snapshot data is reused only when it exists and every stored parameter still has
                // the same labels and values; otherwise the data is queried again below.
                if (data?.Data is { } && !ParametersChanged(data.Parameters, Parameters))
                {
                    snapshotData = data.Data; // old data with changed interactive settings
                    ApplyInteractivity(renderingContext, interactiveActions);
                    result = snapshotData.AggregateTree != null && renderingContext.Interactivity.SortStates.Any()
                        ? DataTreeBuilder.RebuildResultTree(snapshotData, renderingContext.ReportStore, EvaluationContext, parameters, renderingContext.Interactivity.SortStates)
                        : snapshotData.ResultTree;
                }
                else
                {
                    // If processing is cancelled, the stored snapshot is dropped so a later call
                    // cannot reuse data that was only partly built.
                    cancel.Register(() => Data = null);
                    // The query definition is built once per processor and reused on later runs.
                    if (_dataDef == null)
                        _dataDef = DataTreeBuilder.BuildQuery(renderingContext.ReportStore, null);

                    snapshotData = DataTreeBuilder.BuildData(renderingContext.ReportStore,
                        cancel, _dataDef,
                        _dataTreeBuilderConfig, parameters,
                        renderingContext.Interactivity.SortStates,
                        _reportInformationService, _customContext);
                    renderingContext.ReportInternalName = snapshotData.ReportDataDefinition.Name;
                    // apply interactivity
                    ApplyInteractivity(renderingContext, interactiveActions);
                    result = snapshotData.ResultTree;
                }
            }

            // For a non-interactive report the aggregate tree is reset before it is stored, since
            // it would only be needed for re-sorting.
            if (!renderingContext.ReportStore.IsInteractive)
                snapshotData = snapshotData.ResetAggregateTree();

            SubreportsInfo subreportsInfo = null;
            // Subreport information is gathered only at the top level; a subreport processor
            // stores none of its own.
            if (!subreportContext)
            {
                var reportStore = renderingContext.ReportStore.GetSubreports(_resourceLocator);
                subreportsInfo = new SubreportsInfo(reportStore.Subreports.ToArray(), reportStore.Map.ToArray());
            }
            // The snapshot is rebuilt on every run so that the current parameter values and
            // subreport map are stored with the data, while the previous evaluation message and
            // signature are carried over.
            Data = new ReportSnapshot(snapshotData, null, subreportsInfo, Data?.EvaluationMessage?.ToString(), Data?.Signature, paramValues);

            var reportData = Data.Data.ReportDataDefinition;
            var rootData = new GrapeCity.QuaveRen.Core.Rendering.Interactivity.ReportDefinitionContext(
                reportData.Name, reportData.Content, result.Data, EvaluationContext, null
            );
            renderingContext.RootData = rootData;
            renderingContext.CreateReportItems(_report.Body.ReportItems, rootData);
            var services = new GrapeCity.QuaveRen.Core.Rendering.Interactivity.ServiceContainer2(_services);
            // Execution time is recorded as each rendered report is created, not when the data was
            // fetched.
            _reportInformationService.ExecutionTime = DateTime.Now;
            services.AddService(typeof(IReportInformationService), _reportInformationService);
            services.AddService(typeof(ReportSnapshot), Data);
            services.AddService(typeof(ReportStore), _renderingContext.ReportStore);
            if (_localizedMsgSvc != null)
                services.AddService(typeof(ILocalizedTextService), _localizedMsgSvc);
            var iReport = new GrapeCity.QuaveRen.Core.Rendering.Interactivity.RenderedReport(renderingContext, _report, _resourceLocator, services, rootData);
            // The service container and rendering context both point back to the report they
            // serve.
            services.SetReport(iReport);
            renderingContext.Report = iReport;
            return iReport;
        }

        /// <summary>
        /// A null action array leaves the current interactive state untouched; any array, even an
        /// empty one, resets the sorting and document map state before the actions are applied.
        /// </summary>
        private static void ApplyInteractivity(RenderingContext2 renderingContext, ActionKey[] interactiveActions)
        {
            if (interactiveActions == null)
            {
                return;
            }
            renderingContext.Interactivity.Reset();
            renderingContext.ApplyInteractivity(interactiveActions);
            renderingContext.DocumentMapContext.Reset();
        }

        /// <summary>
        /// Compares the parameters stored with a snapshot to the current ones. A stored name is
        /// looked up in the current collection, and counts are compared before labels and values
        /// are compared pairwise, so a count difference is caught before the pairing can stop
        /// early.
        /// </summary>
        private bool ParametersChanged(Dictionary<string, List<ReportParameterInfo<Var>>> pars1, GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterCollection pars2)
        {
            // A null current collection counts as a change only when the snapshot stored at least
            // one parameter.
            if (pars2 == null && pars1.Count > 0)
                return true;

            foreach (var p1 in pars1.Keys)
            {
                var lst1 = pars1[p1];
                var p2 = pars2[p1];

                if (lst1.Count != p2.Values.Count)
                    return true;

                if (lst1.Zip(p2.Values.OfType<ParameterValue>(), 
                    (labelVal1, labelVal2) => labelVal1.Label != labelVal2.Label || labelVal1.Value != Var.FromObject(labelVal2.Value))
                    .Any(x => x))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the data definition of this report and throws when the snapshot's definition does
        /// not apply to it.
        /// </summary>
        private void ValidateSnapshot(RenderingContext2 renderingContext, ReportDataSnapshot data)
        {
            var subreportService = new SubreportService(_report, renderingContext.ReportStore, Data?.Subreports);
            var reportDataDefinition = (GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Region)ReportBuilder.Build(new ReportBuilder.Context(_report, _resourceLocator, renderingContext.ReportStore, subreportService), _report, true);
            if (!reportDataDefinition.IsApplicable(data.ReportDataDefinition))
                throw new Exception("Snapshot is not suitable for this report");
        }

        /// <summary>
        /// The rendering context creates subreports through this processor, so nested reports reuse
        /// its resource locator, configuration and custom context.
        /// </summary>
        internal RenderingContext2 CreateRenderingContext(Report report)
        {
            return new RenderingContext2(new ReportStore(report, _resourceLocator), ReportEval.MakeEvaluator(EvaluationContext),
                    ReportItemFactory,
                (ctx, subreportDef, parameters, subreportData) => CreateSubreport(ctx, subreportDef, parameters, subreportData), Data?.Subreports, _interactiveStateStore);
        }

        /// <summary>
        /// Sets delegate to be called to get evaluation message if report has an evaluation message present.
        /// </summary>
        /// <param name="evalMessageGetter"></param>
        public void SetEvaluationMessage(Func<bool, string> evalMessageGetter)
        {
            _evalMessageGetter = evalMessageGetter;
        }

        /// <summary>
        /// Sets evaluation message to be added in the document on the given position
        /// '<seealso cref="SetEvaluationMessage"/>' must be called before calling this method
        /// </summary>
        /// <param name="pos">Evaluation message position <see cref="EvalPosition" /></param>
        public void SetEvaluationMessagePosition(EvalPosition pos)
        {
            _evalPosition = pos;
        }

        /// <summary>
        /// Use this method to set a localization service that is used to localized messages added within a render tree.
        /// </summary>
        /// <param name="msgSvc">Messaging service</param>
        public void SetErrorMessageLocalizationService(ILocalizedTextService msgSvc)
        {
            _localizedMsgSvc = msgSvc;
        }

        /// <summary>
        /// Sets a license level of current user
        /// </summary>
        /// <param name="licenseLevel">License level</param>
        public void SetLicenseLevel(LicenseLevel? licenseLevel)
        {
            _licenseLevel = licenseLevel;
        }

        /// <summary>
        /// Each subreport runs in its own processor that shares the caller's rendering context and
        /// is marked as a subreport snapshot, so it uses the supplied data and skips its own
        /// subreport discovery.
        /// </summary>
        private IReport CreateSubreport(RenderingContext2 ctx, Report subreportDef, IEnumerable<DataParameter> parameters, ReportDataSnapshot subreportData)
        {
            if (subreportDef == null)
                throw new ArgumentNullException("report");

            var prms = parameters.ToArray();
            var proc = new ReportProcessor(subreportDef, _resourceLocator, _dataTreeBuilderConfig,
                _customContext,
                new ReportSnapshot(subreportData, null, null).ForSubReport(),
                _services)
                {
                    _renderingContext = ctx,
                    ReportItemFactory = ReportItemFactory,
                };
            // Parameter values from the parent are applied before processing, so the subreport is
            // evaluated with them.
            proc.Parameters.SetParametersValues(prms);

            // The subreport is processed without forcing any refresh and with parameter validation
            // enabled.
            return proc.Process(false, false, CancellationToken.None, false);
        }

    }
}
