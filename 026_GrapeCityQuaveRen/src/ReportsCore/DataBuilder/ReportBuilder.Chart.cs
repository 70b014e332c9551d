/*
 * Turns a chart report item into a tablix-shaped data region definition and keeps the naming scope
 * used while such regions are built. Chart.Build gathers the expressions used by the chart's parts
 * into one deduplicated content, turns series data points into rows, and turns category and series
 * member definitions into nested tablix members. Context forms a parent chain. Ordinary children
 * share the report, the stores and the data set references. Subreport contexts get their own data
 * set references and a deeper nesting count. A child inherits a user sort only when the sort has
 * no target or targets a name on its chain.
 */
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Subreports;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using static GrapeCity.QuaveRen.Rendering.Tools.PageReportModelExtensions;
using static GrapeCity.QuaveRen.Core.Rendering.Charts.DistinctExtensions;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using ChartMemberDefinition = GrapeCity.QuaveRen.Core.Rendering.Charts.ChartMemberDefinition;
using Content = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content;
using Region = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Region;
using Tablix = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Tablix;
using TablixMember = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixMember;
using TablixRow = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.TablixRow;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	/// <summary>
	/// Represents a factory of data model objects.
	/// </summary>
	public static partial class ReportBuilder
	{
		private static class Chart
		{
			public static Region Build(Context ctx, PageReportModel.Chart chart)
			{
				// Collects chart-level expressions from the chart, its no-rows part, title,
				// legend, plot area, both main axes, the extra value axes, the chart reference
				// line and property values. Uniq keeps each expression once in the region's own
				// content.
				var fields = Concat(
						Fields(chart),
						Fields(chart.NoRows),
						MapOrDefault(chart.Title, t => Concat(Fields(t.Style), Fields(t.Caption))),
						MapOrDefault(chart.Legend, l => Fields(l.Style)),
						Fields(chart.PlotArea.Style),
						AxisFields(chart.ValueAxis.Axis),
						AxisFields(chart.CategoryAxis.Axis),
						MapOrDefault(chart.ReferenceLine, line => Concat(Fields(line.Style), Fields(line.Value))),
						chart.Properties.Cast<PageReportModel.Property>().SelectMany(p => Fields(p.Value), (p, f) => f),
						chart.ChartValueAxes.SelectMany(axis => AxisFields(axis.Axis)))
					.Uniq();

				IEnumerable<TablixRow> rows;

				// Each series becomes one row with one cell per data point, and each cell holds
				// that point's fields. With no series, the result is a single row with one empty
				// cell, so the result always has at least one row and one cell.
				IEnumerable<TablixRow> GetTablixRows(ChartSeriesCollection series)
				{
					return series.Any()
						? series.Select(s => new TablixRow(s
							.DataPoints
							.Select(p => new Content(Concat(
									Fields(p.Style),
									p.DataValues.SelectMany(v => Fields(v.Name).Concat(Fields(v.Value)), (v, f) => f),
									MapOrDefault(p.DataLabel, l => Concat(Fields(l.Style), Fields(l.Value))),
									Fields(p.Action),
									Fields(p.ToolTip),
									MapOrDefault(p.Marker, pm => Fields(pm.Style)))
								.Uniq(), null))))
						: new[] { new TablixRow(new[] { new Content(null, null) }) };
				}

				// A one-figure chart merges the data points of every chart data series into a
				// single series. For example, series of 3 and 2 points become one row of 5 cells.
				// If no points exist, the series is not added and the empty single-cell row
				// results.
				if (GrapeCity.QuaveRen.Rendering.Tools.PageReportModelExtensions.IsOneFigureChart(chart))
				{
					var series = new ChartSeriesCollection();
					var s = new ChartSeries();
					foreach (var dataPoint in chart.ChartData.SelectMany(dataPoints => dataPoints.DataPoints))
						s.DataPoints.Add(dataPoint);
					if (s.DataPoints.Any())
						series.Add(s);
					rows = GetTablixRows(series);
				}
				else
					rows = GetTablixRows(chart.ChartData);

				// Category members are passed to the tablix before series members, and the
				// deduplicated chart fields become its content.
				var def = ChartMemberDefinition.MakeDefinition(chart);

				return new GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Tablix(chart.Name, Filters(chart.Filters), Members(def.CategoryMembers), Members(def.SeriesMembers),
					new Content(fields, null), rows, null);
			}

			/// <summary>
			/// Each definition is turned into a member with its group, its sort and a content
			/// holding only its label fields and no nested regions. Its children are converted by
			/// the same method, and a null collection yields no members, which ends the recursion
			/// at leaves.
			/// </summary>
			private static IEnumerable<TablixMember> Members(IEnumerable<ChartMemberDefinition> members) => (members ?? Enumerable.Empty<ChartMemberDefinition>())
				.Select(m => new { m, g = Group(m.Grouping) })
				.Select(b => new { b, sort = Sort(b.m.Sorting) })
				.Select(b => new { b, content = new Content(Fields(b.b.m.Label).Uniq(), Enumerable.Empty<Region>()) })
				.Select(b => new TablixMember(b.b.b.g, b.b.sort, b.content, Members(b.b.b.m.Children)));

			/// <summary>
			/// Gathers the expressions of one axis, including its title, grid lines, interval and
			/// range settings, and its own reference line.
			/// </summary>
			private static IEnumerable<ExpressionInfo> AxisFields(Axis axis) => Concat(
				Fields(axis.Style),
				MapOrDefault(axis.Title, t => Fields(t.Style).Concat(Fields(t.Caption))),
				MapOrDefault(axis.MinorGridLines, t => Fields(t.Style)),
				MapOrDefault(axis.MajorGridLines, t => Fields(t.Style)),
				Fields(axis.MinorInterval),
				Fields(axis.MajorInterval),
				Fields(axis.CrossAt),
				Fields(axis.Min),
				Fields(axis.Max),
				Fields(axis.EndCap),
				ReferenceLineFields(axis.ReferenceLine));

			/// <summary>
			/// Used for axis reference lines, which include the legend label. The chart-level
			/// reference line in Build takes only style and value.
			/// </summary>
			private static IEnumerable<ExpressionInfo> ReferenceLineFields(ReferenceLine referenceLine) => Concat(
				Fields(referenceLine.LegendLabel),
				Fields(referenceLine.Style),
				Fields(referenceLine.Value));
		}

		/// <summary>
		/// Utility class which allows to create a hierarchy of contexts and thus provides a proper scope for names.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public sealed partial class Context
		{
			/// <summary>
			/// Maximum depth of nested subreports.
			/// </summary>
			internal const int MaxSubreportsDeep = 10;
			/// <summary>
			/// Raised by one for each subreport context. ResolveReport refuses to go deeper once
			/// this reaches MaxSubreportsDeep.
			/// </summary>
			internal int SubreportsDeep;
			internal readonly SubreportService SubreportService;
			internal readonly ReportStore ReportStore;
			private readonly DataSetCollection _dataSets;

			internal string ReportInternalName { get; set; }
			internal readonly List<TextBox> TextBoxes = new List<TextBox>();
			internal readonly List<UserSort> UserSorts = new List<UserSort>();
			/// <summary>
			/// Keys compare case-insensitively. Ordinary child contexts share this dictionary,
			/// while each subreport context starts a new one.
			/// </summary>
			internal readonly IDictionary<string, IList<Region>> DataSetRefs;
			internal readonly Report Report;
			internal readonly ResourceLocator ResourceLocator;

			/// <summary>
			/// Parent link walked by HasSortTargetInParents and ScopeContext.
			/// </summary>
			private Context _parent;
			private Context _secondParent;
			private string _name;
			/// <summary>
			/// Set only by MakeScopeChildContext, so ScopeContext can find the nearest tablix or
			/// group scope.
			/// </summary>
			private bool _isTablixDataScope;
			internal string CurrentDataSet;


			/// <summary>
			/// Instantiates <see cref="Context"/> from <see cref="Report"/> and <see cref="ReportStore"/>. Should be used for parent subreport.
			/// </summary>
			public Context(Report report, ResourceLocator resourceLocator, ReportStore reportStore, SubreportService subreportService = null)
			{
				// Report, locator and store are required, while the subreport service may be
				// omitted.
				Report = report ?? throw new ArgumentNullException(nameof(report));
				ResourceLocator = resourceLocator ?? throw new ArgumentNullException(nameof(resourceLocator));
				_dataSets = Report.DataSets;
				SubreportService = subreportService;
				ReportStore = reportStore ?? throw new ArgumentNullException(nameof(reportStore));
				DataSetRefs = new Dictionary<string, IList<Region>>(StringComparer.InvariantCultureIgnoreCase);
			}

			/// <summary>
			/// Copies shared state from the parent, but TextBoxes and UserSorts start empty. The
			/// caller sets _parent and _name through the initializer.
			/// </summary>
			private Context(Context parent)
			{
				Report = parent.Report;
				ReportInternalName = parent.ReportInternalName;
				_dataSets = parent._dataSets;
				ReportStore = parent.ReportStore;
				SubreportService = parent.SubreportService;
				DataSetRefs = parent.DataSetRefs;
				CurrentDataSet = parent.CurrentDataSet;
				ResourceLocator = parent.ResourceLocator;
				SubreportsDeep = parent.SubreportsDeep;
			}

			/// <summary>
			/// A subreport's context: the parent's stores over the subreport's definition, with its own
			/// data set references, one subreport level deeper.
			/// </summary>
			private Context(Context parent, Report report)
			{
				// CurrentDataSet and ReportInternalName are not copied. MakeChildContext assigns a
				// fresh internal name right after construction.
				Report = report;
				_dataSets = report.DataSets;
				ReportStore = parent.ReportStore;
				SubreportService = parent.SubreportService;
				ResourceLocator = parent.ResourceLocator;
				DataSetRefs = new Dictionary<string, IList<Region>>(StringComparer.InvariantCultureIgnoreCase);
				SubreportsDeep = parent.SubreportsDeep + 1;
			}

			internal Report ResolveReport(PageReportModel.Subreport subreport)
			{
				// The root is at depth 0 and each subreport level adds 1. A context at depth 10
				// throws here, so at most ten nested levels resolve.
				if (SubreportsDeep >= MaxSubreportsDeep)
					throw DataBuilderException.CyclicSubreportReferences();
				return SubreportService.ResolveSubreport(subreport, ResourceLocator) ?? throw DataBuilderException.SubreportNotFound(subreport.ReportName);
			}

			internal Context MakeChildContext(PageReportModel.Subreport subreport, Report report)
			{
				// The internal name is obtained and registered in the store before toggles are
				// resolved on the new context.
				var current = new Context(this, report) { _parent = this, _name = subreport.Name };
				current.ReportInternalName = ReportStore.GetNextReportName();
				ReportStore.Register(current.ReportInternalName, report);
				current.ResolveToggle(subreport);
				return current;
			}

			/// <summary>
			/// The walk starts at the given context itself and compares names case-insensitively.
			/// An empty target never matches.
			/// </summary>
			private static bool HasSortTargetInParents(Context context, string sortTarget)
			{
				if (string.IsNullOrEmpty(sortTarget))
					return false;
				for (var current = context; current != null; current = current._parent)
				{
					if (string.Equals(sortTarget, current._name, StringComparison.InvariantCultureIgnoreCase))
						return true;
				}

				return false;
			}

			internal int DataSetsCount => _dataSets.Count;

			internal Context MakeScopeChildContext(string name, Context secondCtx = null)
			{
				var current = MakeChildContext(name, secondCtx);
				current._isTablixDataScope = true;
				return current;
			}

			/// <summary>
			/// The nearest context along the _parent links marked as a tablix data scope, or null
			/// when none is found.
			/// </summary>
			internal Context ScopeContext =>
				this.Flatten(c => c._parent).FirstOrDefault(c => c._isTablixDataScope);

			internal Context MakeChildContext(string name, Context secondCtx = null)
			{
				var current = new Context(this) { _parent = this, _name = name, _secondParent = secondCtx };
				// The new context is included in the check. For example, parent sorts with targets
				// "", "Table1" and "Other", seen from a chain containing Table1, keep only the
				// first two.
				current.UserSorts.AddRange(UserSorts.Where(t => string.IsNullOrEmpty(t.SortTarget) || HasSortTargetInParents(current, t.SortTarget)));
				return current;
			}

			internal Context MakeChildContext(ReportItem item)
			{
				// Tablix items open a data scope, while other items get plain children. Both then
				// resolve the item's toggle.
				var current = item is PageReportModel.Tablix ? MakeScopeChildContext(item.Name) : MakeChildContext(item.Name);
				current.ResolveToggle(item);
				return current;
			}

			internal Context MakeChildContext(Grouping grp)
			{
				// A null grouping gives a plain child with an empty name. Otherwise the group's
				// name opens a scope.
				return grp == null ? MakeChildContext(string.Empty) : MakeScopeChildContext(grp.Name);
			}

			internal void RegisterTextBoxes(TextBox[] textBoxes)
			{
				TextBoxes.AddRange(textBoxes);
				RegisterCumulatives(textBoxes);
			}

			/// <summary>
			/// Sorts and cumulatives are registered on this context, but the text boxes themselves
			/// are stored in the nearest scope context.
			/// </summary>
			internal void RegisterTablixTextBoxes(TextBox[] textBoxes)
			{
				RegisterSort(textBoxes);
				ScopeContext.RegisterTextBoxes(textBoxes);
				RegisterCumulatives(textBoxes);
			}

			/// <summary>
			/// Text boxes are registered and sorted first, then toggles for all items.
			/// </summary>
			internal void RegisterToggleAndSort(IList<ReportItem> items)
			{
				var textBoxes = items.OfType<PageReportModel.TextBox>().ToArray();
				RegisterTextBoxes(textBoxes);
				RegisterSort(textBoxes);

				RegisterToggles(items);
			}
		}
	}
}
