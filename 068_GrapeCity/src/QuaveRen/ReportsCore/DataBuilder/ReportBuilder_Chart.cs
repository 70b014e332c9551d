/*
 * Turns a page-report chart model into a data-engine Tablix region so that the expressions the
 * chart uses can be evaluated. Build gathers the expressions from the chart's static parts into
 * one deduplicated content: title, legend, plot area, axes, reference lines and properties. It
 * then builds one row per series, with one content per data point. The chart's category and series
 * group members are mapped recursively into tablix members. The axis and reference-line helpers
 * return expression sequences that feed the same concatenations.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.Rendering.Tools;
using DataDefinitions = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	public static partial class ReportBuilder
	{
		private static class Chart
		{
			public static DataDefinitions.Region Build(Context ctx, QuaveRen.PageReportModel.Chart chart)
			{
				var fields = Deduplicator.Uniq(Concat(
					Fields(chart),
					Fields(chart.NoRows),
					chart.Title.MapOrDefault(t => Concat(Fields(t.Style), Fields(t.Caption))),
					chart.Legend.MapOrDefault(l => Fields(l.Style)),
					Fields(chart.PlotArea.Style),
					AxisFields(chart.ValueAxis.Axis),
					AxisFields(chart.CategoryAxis.Axis),
					chart.ReferenceLine.MapOrDefault(line => Concat(Fields(line.Style), Fields(line.Value))),
					(from p in chart.Properties.Cast<QuaveRen.PageReportModel.Property>()
					 from f in Fields(p.Value)
					 select f),
					(from axis in chart.ChartValueAxes
					 from f in AxisFields(axis.Axis)
					 select f)));

				IEnumerable<DataDefinitions.TablixRow> chartRows;
				// For a one-figure chart, the data points of every series are merged into a single
				// series, so there is one row. For example, series with 3 and 2 points become one
				// row of 5 contents.
				if (chart.IsOneFigureChart())
				{
					// Generate One Figure Chart
					var data = new QuaveRen.PageReportModel.ChartSeriesCollection();
					var listWithData = new QuaveRen.PageReportModel.ChartSeries();

					foreach (var dataPoints in chart.ChartData.SelectMany(dataPoints => dataPoints.DataPoints))
					{
						listWithData.DataPoints.Add(dataPoints);
					}

					// If no series has a point, the collection stays empty and createRows falls
					// back to its placeholder row.
					if (listWithData.DataPoints.Any())
					{
						data.Add(listWithData);
					}

					chartRows = createRows(data);
				}
				else
				{
					// Generate Regular Chart
					chartRows = createRows(chart.ChartData);
				}

				var chartDef = ChartGroupMember.MakeDefinition(chart);

				var stExpr = new DataDefinitions.Content(fields, null);

				// The static expressions collected above become the region's own content, and the
				// rows come from createRows.
				return new DataDefinitions.Tablix(chart.Name, Filters(chart.Filters), Members(chartDef.CategoryMembers), Members(chartDef.SeriesMembers), stExpr, chartRows, null);

				IEnumerable<DataDefinitions.TablixRow> createRows(QuaveRen.PageReportModel.ChartSeriesCollection chartData)
				{
					var rows = from s in chartData
					           select new DataDefinitions.TablixRow(
						           from p in s.DataPoints select new DataDefinitions.Content(
							           Deduplicator.Uniq(
							           Concat(
							           Fields(p.Style),
							           (from v in p.DataValues
							            from f in Fields(v.Name).Concat(Fields(v.Value))
							            select f),
							           p.DataLabel.MapOrDefault(l => Concat(Fields(l.Style), Fields(l.Value))),
							           Fields(p.Action),
							           Fields(p.ToolTip),
							           p.Marker.MapOrDefault(pm => Fields(pm.Style)))), null));
					// An empty series collection still yields one row holding a single empty
					// content, so the Tablix never receives zero rows.
					if (!rows.Any())
						rows = new[] { new DataDefinitions.TablixRow(new[] { new DataDefinitions.Content(null, null) }) };

					return rows;
				}
			}

			/// <summary>
			/// A null collection gives an empty sequence. Each member's Children pass through this
			/// same method, so nested groupings become nested TablixMembers. Label fields form each
			/// member's content, with no nested regions.
			/// </summary>
			private static IEnumerable<DataDefinitions.TablixMember> Members(IEnumerable<ChartGroupMember> members)
			{
				return
				(from m in members ?? Enumerable.Empty<ChartGroupMember>()
				 select new { m, g = Group(m.Grouping) }).Select(
				 a =>
				 new { a, sort = Sort(a.m.Sorting) }).Select(
				 a =>
				 new { a, content = new DataDefinitions.Content(Deduplicator.Uniq(Fields(a.a.m.Label)), Enumerable.Empty<DataDefinitions.Region>())
				 }).Select(a =>
				 new DataDefinitions.TablixMember(a.a.a.g, a.a.sort, a.content,
				 Members(a.a.a.m.Children)));
			}

			/// <summary>
			/// Collects the expressions of an axis: its style, title, grid lines, intervals,
			/// crossing point, range, end cap and reference line.
			/// </summary>
			private static IEnumerable<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo> AxisFields(PageReportModel.Axis axis)
			{
				return Concat(
				Fields(axis.Style),
				axis.Title.MapOrDefault(
				t => Fields(t.Style).Concat(Fields(t.Caption))),
				axis.MajorGridLines.MapOrDefault(t => Fields(t.Style)),
				axis.MinorGridLines.MapOrDefault(t => Fields(t.Style)),
				Fields(axis.MinorInterval),
				Fields(axis.MajorInterval),
				Fields(axis.CrossAt),
				Fields(axis.Min),
				Fields(axis.Max),
				Fields(axis.EndCap),
				ReferenceLineFields(axis.ReferenceLine));
			}

			private static IEnumerable<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo> ReferenceLineFields(PageReportModel.ReferenceLine referenceLine)
			{
				return Concat(
				Fields(referenceLine.LegendLabel),
				Fields(referenceLine.Style),
				Fields(referenceLine.Value));
			}
		}
	}
}
