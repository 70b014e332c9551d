/*
 * Builds a rendered report tree from a report store. The public entry fills in missing data and
 * parameters, and then a private overload does the work. That overload makes an evaluation context
 * and a rendering context, applies interactivity actions and collects subreports only at top
 * level. It then wires the report, its scope and a service container to each other. The rendering
 * context holds a callback back into the same overload, so nested subreports are built recursively
 * with the parent's context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.DataProcessing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Core;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;

namespace GrapeCity.QuaveRen.Rendering
{
    public sealed class RenderingTreeBuilder
    {
        private readonly RenderingTreeBuilderConfig _config;

        private IRenderReportItemFactory ReportItemFactory => _config.ReportItemFactory;

        private IServiceProvider Services => _config.Services;

        /// <summary>
        /// A null config falls back to the default factory instance and null Services.
        /// </summary>
        public RenderingTreeBuilder(RenderingTreeBuilderConfig config = null)
        {
            this._config = config ?? new RenderingTreeBuilderConfig();
        }

        /// <summary>
        /// A null data argument is replaced by a snapshot built from the store with no
        /// cancellation. A null rendering context is passed, which makes the private overload treat
        /// this call as a top-level report.
        /// </summary>
        public IReport BuildReport(ReportStore reportStore, ReportDataSnapshot data = null, DataParameter[] parameters = null, SubreportsInfo subreports = null,
            ActionKey[] actions = null, IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext = null)
        {
            return this.BuildReport(
                reportStore.RootReport,
                data ?? DataTreeBuilder.BuildData(reportStore, CancellationToken.None, null, null, null, null, null, null),
                parameters ?? new DataParameter[0],
                reportStore,
                subreports,
                null,
                actions,
                customContext,
                reportStore.ResourceLocator);
        }

        /// <summary>
        /// This overload serves both top-level reports and subreports, and a non-null
        /// renderingContext is what marks a subreport.
        /// </summary>
        private IReport BuildReport(Report reportDef, ReportDataSnapshot data, DataParameter[] parameters, ReportStore reportStore, SubreportsInfo subreports,
            RenderingContext2 renderingContext, ActionKey[] actions, IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext, ResourceLocator resourceLocator)
        {
            parameters = parameters ?? new DataParameter[0];

            var services = Services;

            // With the default config Services is null, so the wrapper receives null for its inner
            // service.
            var reportInformationService = new ReportInformationService(services?.GetService<IReportInformationService>());

            var evaluationCtx = DataTreeBuilder.CreateSnapshotEvaluationContext(reportDef, parameters, resourceLocator, reportInformationService, customContext);
            bool isSubreport = renderingContext != null;
            // The subreport callback passes the parent context as renderingContext, with null
            // subreports and null actions. Nested builds therefore take the subreport path and
            // share the top-level customContext and resourceLocator.
            renderingContext = renderingContext ?? new RenderingContext2(reportStore, ReportEval.MakeEvaluator(evaluationCtx), ReportItemFactory,
                (ctx, subreportDef, subreportParameters, subreportData) => BuildReport(subreportDef, subreportData, subreportParameters, reportStore, null, ctx, null, customContext, resourceLocator),
                subreports, null);

            // Data is dereferenced here without a null check, and only the public overload
            // supplies a default snapshot.
            renderingContext.ReportInternalName = data.ReportDataDefinition.Name;

            if (actions != null)
            {
                // Actions are applied to the store one by one in array order, before the snapshot
                // and scope are created.
                foreach (var action in actions)
                {
                    renderingContext.Interactivity.Apply(renderingContext.ReportStore, action);
                }
            }

            SubreportsInfo subreportsInfo = null;
            // Subreport information is gathered from the store only for the top-level report, and
            // stays null in nested snapshots.
            if (!isSubreport)
            {
                var subreportsStore = renderingContext.ReportStore.GetSubreports(resourceLocator);
                subreportsInfo = new SubreportsInfo(subreportsStore.Subreports.ToArray(), subreportsStore.Map.ToArray());
            }
            var snapshot = new ReportSnapshot(data, null, subreportsInfo, null, null, null);

            var reportDataDefinition = snapshot.Data.ReportDataDefinition;
            var reportScope = new ReportDefinitionContext(reportDataDefinition.Name, reportDataDefinition.Content, data.ResultTree.Data, evaluationCtx, null, null, null);
            renderingContext.RenderingScope = reportScope;

            // Wraps the configured services and adds the report-specific information service and
            // the store.
            var reportContext = new ServiceContainer2(services);
            reportContext.AddService(typeof(IReportInformationService), reportInformationService);
            reportContext.AddService(typeof(ReportStore), reportStore);

            var report = new RenderedReport(renderingContext, reportDef, resourceLocator, reportContext, reportScope);
            // The container is given the report only after construction, because the report's
            // constructor already takes the container.
            reportContext.SetReport(report);

            // Publishing the report on the context comes last, so the context only exposes a fully
            // wired report.
            renderingContext.Report = report;

            return report;
        }
    }

    public static class ReportExtensions
    {
        public static IReport BuildReport(this ReportStore reportStore, ReportDataSnapshot data=null, DataParameter[] parameters=null, RenderingTreeBuilderConfig config = null, SubreportsInfo subreports = null,
            ActionKey[] actions = null, IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext = null)
        {
            // A new builder is created for each call from the given config, which may be null.
            return new RenderingTreeBuilder(config).BuildReport(reportStore, data, parameters ?? new DataParameter[0], subreports, actions, customContext);
        }
    }
    
    public class RenderingTreeBuilderConfig
    {
        /// <summary>
        /// pass <see cref="RenderReportItemFactory.Instance"/>
        /// </summary>
        public IRenderReportItemFactory ReportItemFactory = RenderReportItemFactory.Instance;
        /// <summary>
        /// Optional. When it is null, no external report information service is supplied.
        /// </summary>
        public IServiceProvider Services;
    }
}
