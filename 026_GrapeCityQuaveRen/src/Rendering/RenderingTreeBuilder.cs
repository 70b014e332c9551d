using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using ServiceContainer2 = GrapeCity.QuaveRen.Core.Rendering.Interactivity.ServiceContainer2;

namespace GrapeCity.QuaveRen.Rendering
{
	#region Builder
	/// <summary>
	/// Represents the report rendring document tree builder.
	/// </summary>
	public sealed class RenderingTreeBuilder
	{
		readonly RenderingTreeBuilderConfig _config;
		IRenderReportItemFactory ReportItemFactory => _config.ReportItemFactory;
		IServiceProvider Services => _config.Services;

		/// <summary>
		/// Initializes a new instance of the <see cref="RenderingTreeBuilder"/> class.
		/// </summary>
		public RenderingTreeBuilder(RenderingTreeBuilderConfig config = null)
		{
			_config = config ?? new RenderingTreeBuilderConfig();
		}

		/// <summary>
		/// Builds the report document tree(s) with page layout, document structure, and content data.
		/// </summary>
		public IReport BuildReport(ReportStore reportStore, ReportDataSnapshot data = null, DataParameter[] parameters = null, Tuple<List<string>/*Subreports*/, Dictionary<int /*ContextIndex*/, Dictionary<string/*Subreport*/, int/*Map ContextIndex*/>>> subreports = null, ActionKey[] actions = null, IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext = null)
		{
			// If no data snapshot is supplied, the data tree is built here synchronously with no
			// way to cancel it.
			return BuildReport(reportStore.RootReport, data ?? DataTreeBuilder.BuildData(reportStore, CancellationToken.None), parameters ?? new DataParameter[] { }, reportStore, subreports, (ReportContext2)null, actions, customContext, reportStore.ResourceLocator);
		}

		IReport BuildReport(Report reportDef, ReportDataSnapshot data, DataParameter[] parameters, ReportStore reportStore, Tuple<List<string>/*Subreports*/, Dictionary<int /*ContextIndex*/, Dictionary<string/*Subreport*/, int/*Map ContextIndex*/>>> subreports, ReportContext2 renderingContext, ActionKey[] actions, IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext, ResourceLocator resourceLocator)
		{
			parameters = parameters ?? new DataParameter[] { };

			var reportInfoService = new ReportInformationService(Services?.GetService<IReportInformationService>());
			var snapshotEvaluationContext = DataTreeBuilder.CreateSnapshotEvaluationContext(reportDef, parameters, resourceLocator, reportInfoService, customContext);

			// A null context marks the top-level call; subreport calls always pass their parent's
			// context. Only the top-level call fills in the subreport map below.
			var doCreateServices = renderingContext == null;
			// Nested subreports are built by calling this method again with the parent context.
			// Subreport builds get their own parameters but no subreport map and no actions; they
			// share the report store, the custom context and the resource locator.
			renderingContext = renderingContext ?? new ReportContext2(reportStore, ReportEval.MakeEvaluator(snapshotEvaluationContext), ReportItemFactory, (ctx, subreportDef, subreportParameters, subreportData) => BuildReport(subreportDef, subreportData, subreportParameters?.ToArray(), reportStore, null, ctx, null, customContext, resourceLocator), subreports, (InteractiveStateStore)null);

			// The report name comes from the data snapshot's definition. A snapshot built for a
			// different report would carry that report's name instead.
			renderingContext.ReportInternalName = data.ReportDataDefinition.Name;

			// Actions are applied to the interactive state before the renderer is created, so that
			// the report is rendered with the user's current interactive state.
			foreach (var actionKey in actions ?? new ActionKey[] { })
				renderingContext.Interactivity.Apply(renderingContext.ReportStore, actionKey);

			var snapshot = new ReportSnapshot(data);
			var snapshotRD = snapshot.Data.ReportDataDefinition;
			// This result tree becomes the root of the context's result trees and is also passed
			// to the renderer, so both work from the same tree.
			var snapshotResultTree = new GroupMember(snapshotRD.Name, snapshotRD.Content, data.ResultTree.Data, snapshotEvaluationContext, null, null, null);
			renderingContext.defaultDataScope = snapshotResultTree;

			// The child container falls back to the configured services for anything not
			// registered here.
			var rootServices = new ServiceContainer2(Services);
			rootServices.AddService(typeof(IReportInformationService), reportInfoService);
			rootServices.AddService(typeof(ReportStore), reportStore);

			var report = new ReportRenderer(renderingContext, reportDef, resourceLocator, rootServices, snapshotResultTree);

			// The renderer is only attached to the services and the context after it has been
			// created, so these links are not yet set while the constructor runs.
			rootServices.SetReport(report);
			renderingContext.Report = report;

			if (doCreateServices)
			{
				// The subreport list and map are taken again from the report store, replacing
				// entries left over from an earlier build.
				var smap = renderingContext.ReportStore.GetSubreports(resourceLocator);
				snapshot = new ReportSnapshot(data, null, SubreportsInfo.FromTuple(smap.Subreports, smap.Map));
			}

			return report;
		}
	}
	#endregion

	/// <summary>
	/// Contains extension methods for rendering Report objects.
	/// </summary>
	public static class ReportExtensions
	{
		/// <summary>
		/// Creates the rendering document tree for specific <see cref="ReportStore"/> as <see cref="IReport"/>.
		/// </summary>
		/// <param name="reportStore"><see cref="ReportStore"/> instance to build data tree for.</param>
		/// <param name="data">Report dataset model.</param>
		/// <param name="parameters">Array of <see cref="DataParameter"/> instances.</param>
		/// <param name="config">Render tree builder configuration.</param>
		/// <param name="subreports">Subreports to process.</param>
		public static IReport BuildReport(this ReportStore reportStore, ReportDataSnapshot data = null, DataParameter[] parameters = null, RenderingTreeBuilderConfig config = null, Tuple<List<string>/*Subreports*/, Dictionary<int /*ContextIndex*/, Dictionary<string/*Subreport*/, int/*Map ContextIndex*/>>> subreports = null, ActionKey[] actions = null, IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext = null
		)
		{
			var builder = new RenderingTreeBuilder(config);

			// The builder call also replaces a null parameter array with an empty one; filling it
			// here as well keeps the argument non-null from this point on.
			parameters = parameters ?? new DataParameter[] { };

			return builder.BuildReport(reportStore, data, parameters, subreports, actions, customContext);
		}
	}
}
