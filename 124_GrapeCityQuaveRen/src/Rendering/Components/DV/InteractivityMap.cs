/*
 * Builds the clickable and tooltip regions for a rendered chart. For each plot area in the DV
 * model, it matches each model plot to a chart plot by name. Points that carry a "#" index into
 * chartData get an action instance, which is stored in chart.Actions under a generated id and
 * returned as an InteractiveArea. Items of color, shape and size legends then get encoding actions
 * the same way. The geometry helpers turn the model's pixel shapes into page coordinates in twips
 * by scaling with TwipsPerPx and offsetting by the chart bounds.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.Enterprise.Data.DataEngine;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Text.RegularExpressions;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    internal class InteractivityMap
    {
        /// <summary>
        /// Twips per pixel at 96 DPI (1440 / 96), so a 10 px model length becomes 150 twips on the
        /// page.
        /// </summary>
        internal const float TwipsPerPx = 15;

        /// <summary>
        /// chart.Actions is cleared before the type check, so it is emptied even when an empty map
        /// is returned. With includeRegions false every area gets a null region, but actions and
        /// tooltips are still produced.
        /// </summary>
        public static IEnumerable<InteractiveArea> Fill(IChart iChart, IDvModel dvModel, RectangleF bounds, IReadOnlyList<SimpleRegionData> chartData, bool includeRegions = true)
        {
            iChart.Actions?.Clear();
            if (!(iChart is Chart chart) || chart.Plots.Count == 0)
                return Enumerable.Empty<InteractiveArea>();

            var map = new List<InteractiveArea>();
            for (var plotAreaIndex = 0; plotAreaIndex < dvModel.plotAreas.Count; plotAreaIndex++)
            {
                var plotArea = dvModel.plotAreas[plotAreaIndex];
                var plotsInModel = new Dictionary<IPlotModel, IPlot>();
                // Only the first pane's plots are read, and plots and points are walked from last
                // to first, so the map lists them in reverse model order.
                for (var plotIndex = plotArea.plotsPanes[0].plots.Count - 1; plotIndex >= 0; plotIndex--)
                {
                    var plotInModel = plotArea.plotsPanes[0].plots[plotIndex];
                    // A model plot is paired with the first chart plot of the same name; a model
                    // plot with no match is skipped and left out of plotsInModel.
                    var plot = chart.Plots.FirstOrDefault(x => x.Name == plotInModel.option.name);
                    // A rule that targets PanelAction makes every indexed point of the plot
                    // qualify, even when the plot's action is empty and it has no tooltip.
                    bool isPanelActionDefined = plot != null && plot.Config.Rules.Any(rule =>
                        rule.Properties.Any(prop => prop.TargetProperty == TargetProperty.PanelAction));
                    if (plot != null)
                    {
                        var plotAction = plot.Config.Action;
                        string tooltip = plot.Config.Tooltip.Template;
                        plotsInModel.Add(plotInModel, plot);
                        //add text aggregate
                        if (string.IsNullOrEmpty(tooltip))
                        {
                            foreach (var textEncoding in plot.Encodings.Texts.Where(x => x.Target == TextEncodingTarget.Value))
                            {
                                tooltip += "{" + textEncoding.Field.Items[0].Caption + ".value};";
                            }
                        }

                        var plotPoints = plotInModel.points.Count;
                        for (var pointIndex = plotPoints - 1; pointIndex >= 0; pointIndex--)
                        {
                            var point = plotInModel.points[pointIndex];
                            // The first item of a point must be a dictionary whose "#" entry is a
                            // boxed int index into chartData; points without it get no area.
                            if (point.items.FirstOrDefault() is Dictionary<string, object> createdDictionary &&
                                createdDictionary.TryGetValue("#", out object index))
                            {
                                var regionData = chartData[(int)index];
                                if (!plotAction.IsEmpty() || !string.IsNullOrEmpty(tooltip) || isPanelActionDefined)
                                {
                                    // Plot area 0, plot 2, point 5 gives id "id_0_2_5" and tooltip
                                    // id "2-5-0".
                                    var id = $"id_{plotAreaIndex}_{plotIndex}_{pointIndex}";
                                    var tooltipId = $"{plotIndex}-{pointIndex}-0";
                                    // Passing plotPoints == 1 as singlePoint switches a lone donut
                                    // point to the ring-shaped region.
                                    AddPlotAction(chart, bounds, map, plotAction, point, regionData, id, tooltipId, plotPoints == 1, includeRegions);
                                }
                            }
                        }
                    }
                }

                AddEncodingActions(chart, plotsInModel, plotArea, bounds, chartData, map, plotAreaIndex, includeRegions);
            }
            return map;
        }

        /// <summary>
        /// Registers the action under id in every case, but adds an area only when the point has a
        /// tooltip template or the action is non-empty. A point qualified only by a panel-action
        /// rule is therefore registered without an area.
        /// </summary>
        private static void AddPlotAction(Chart chart, RectangleF bounds, IList<InteractiveArea> interactivityMap,
            Action action, IPointModel point, SimpleRegionData scope, string id, string tooltipId, bool singlePoint, bool includeRegions)
        {
            RegionEx region = null;
            if (includeRegions)
            {
                region = RegionEx.CreateRegion(GetInteractiveRegion(point, bounds));

                var view = (_CartesianPointView)((IQueryInterface)point).queryInterface("IShapeModel");
                // For a single donut point, the generic region is replaced by the outer disc minus
                // the inner disc, leaving only the ring as the hit area.
                if (singlePoint && view._shape() is _DonutShape)
                {
                    region = new RegionEx();
                    region.Union(GetOuterCircleDonutPath(point, bounds));
                    region.Exclude(GetInnerCircleDonutPath(point, bounds));
                }
            }

            var actionInstance = chart.RenderingContext.CreateAction(chart, action, scope, null);
            if (chart.Actions != null)
                chart.Actions[id] = actionInstance;
            if (!string.IsNullOrEmpty(point.tooltip.template))
            {
                // The tooltip HTML from the point is reduced to plain lines by ParseTooltipHtml
                // before it is stored.
                var htmlTooltip = ((ITooltipInfo)((IQueryInterface)point).queryInterface("ITooltipInfo")).html();
                var tooltip = new Tooltip(tooltipId, string.Empty, ParseTooltipHtml(htmlTooltip));
                interactivityMap.Add(new InteractiveArea(id, region, actionInstance, tooltip));
            }
            else if (!action.IsEmpty())
                interactivityMap.Add(new InteractiveArea(id, region, actionInstance, null));
        }

        private static void AddEncodingActions(Chart chart, IDictionary<IPlotModel, IPlot> plots, IPlotAreaModel plotArea, RectangleF bounds,
            IReadOnlyList<SimpleRegionData> chartData, IList<InteractiveArea> interactivityMap, int plotAreaIndex, bool includeRegions)
        {
            // legendIndex advances only for legends of a recognised type, so ids stay dense;
            // legends [color, other, size] in area 0 get "0_0" and "0_1".
            var legendIndex = 0;
            foreach (var legend in plotArea.legends)
            {
                if (TryGetLegendTypeFromModel(legend, out var legendType))
                {
                    var legendPartId = $"{plotAreaIndex}_{legendIndex++}";
                    AddEncodingAction(chart, plots, legend, legendPartId, legendType.Value, bounds, chartData, interactivityMap, includeRegions);
                }
            }
        }

        /// <summary>
        /// All items of a legend use the action of one plot: the first plot found as an ancestor of
        /// any item's related models.
        /// </summary>
        private static void AddEncodingAction(Chart chart, IDictionary<IPlotModel, IPlot> plots, ILegendModel legend,
            string legendPartId, LegendType legendType, RectangleF bounds, IReadOnlyList<SimpleRegionData> chartData, IList<InteractiveArea> interactivityMap, bool includeRegions)
        {
            if (legend is null)
                return;

            var itemIndex = 0;
            var legendModel = (IItemizedLegendModel)((IQueryInterface)legend).queryInterface("IItemizedLegendModel");
            // Legends whose items relate to no plot are skipped.
            var plotModel = legendModel.items.Select(GetPlotModel).Where(i => i != null).FirstOrDefault();
            if (plotModel is null)
                return;

            foreach (var legendItem in legendModel.items)
            {
                // The action depends only on the plot and legend type, so it is the same for every
                // item; only the scope varies.
                var action = GetLegendActionFromPlot(plots[plotModel], legendType);
                if (action != null && !action.IsEmpty() && TryGetScopeForLegendItem(legendItem, action, chart, chartData, out var scope))
                {
                    var actionInstance = chart.RenderingContext.CreateAction(chart, action, scope, null);
                    // itemIndex grows only for items that produce an area, so legend part "0_1"
                    // gives "legend_id_0_1_0", "legend_id_0_1_1", and so on.
                    var id = $"legend_id_{legendPartId}_{itemIndex++}";
                    if (chart.Actions != null)
                        chart.Actions[id] = actionInstance;
                    RegionEx region = null;
                    // legend item bounds are converted to page coordinates
                    if (includeRegions)
                    {
                        var localBounds = ChartModel.GetShapeBounds(((IShapeModel)((IQueryInterface)legendItem).queryInterface("IShapeModel")).shapes.FirstOrDefault());
                        // Example: bounds.Left 1000 and a local X of 10 px give a left edge of
                        // 1000 + 10 * 15 = 1150 twips.
                        region = RegionEx.CreateRegion(new RectangleF(bounds.Left + localBounds.X * TwipsPerPx, bounds.Top + localBounds.Y * TwipsPerPx, localBounds.Width * TwipsPerPx, localBounds.Height * TwipsPerPx));
                    }
                    interactivityMap.Add(new InteractiveArea(id, region, actionInstance, null));
                }
            }
        }

        /// <summary>
        /// An item tied to a data point takes that point's chartData row as scope. An item with no
        /// related point gets a chart-level empty scope, and only when every expression in the
        /// action is constant; otherwise it yields no area.
        /// </summary>
        private static bool TryGetScopeForLegendItem(
            ILegendItemModel legendItem, Action action, Chart chart, IReadOnlyList<SimpleRegionData> chartData, out SimpleRegionData scope)
        {
            scope = null;
            var relatedPointModel = GetRelatedPoint(legendItem);
            if (relatedPointModel == null)
            {
                if (IsStaticAction(action))
                {
                    // The scope is built from the chart's name with empty content and a null data
                    // scope, so no data row backs the action.
                    scope = new SimpleRegionData(chart.Name, GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Content.Empty, DataTree<object>.Scope.Null, chart, null, null, null);
                    return true;
                }
                return false;
            }

            if (!(relatedPointModel?.items.FirstOrDefault() is Dictionary<string, object> createdDictionary) ||
                !createdDictionary.TryGetValue("#", out object index))
                return false;

            scope = chartData[(int)index];
            return true;
        }

        /// <summary>
        /// The first non-empty action kind decides, in this order: hyperlink, bookmark,
        /// drillthrough, slice, then apply-parameters. A drillthrough counts as constant only if
        /// the report name and all parameter values are constant.
        /// </summary>
        private static bool IsStaticAction(Action action)
        {
            if (!action.Hyperlink.IsEmptyString)
                return action.Hyperlink.IsConstant;

            if (!action.BookmarkLink.IsEmptyString)
                return action.BookmarkLink.IsConstant;

            if (!action.Drillthrough.ReportName.IsEmptyString)
                return action.Drillthrough.ReportName.IsConstant && action.Drillthrough.Parameters.All(p => p.Value.IsConstant);

            if (action.Slice != null)
                return action.Slice.Slicers.All(p => p.Value.IsConstant);

            // All returns true for an empty list, so an action with no parameters counts as
            // static.
            return action.ApplyParameters.Parameters.All(p => p.Value.IsConstant);
        }

        private static IPointModel GetRelatedPoint(ILegendItemModel legendItem)
        {
            // Only the first related model is checked; if it is not a point, the item is treated
            // as having none.
            return legendItem.relatedModels().FirstOrDefault() as IPointModel;
        }
        private static IPlotModel GetPlotModel(ILegendItemModel legendItem)
        {
            foreach (var viewModel in legendItem.relatedModels())
            {
                var plotModel = GetPlotModel(viewModel);
                if (plotModel != null)
                {
                    return plotModel;
                }
            }
            return null;
        }
        /// <summary>
        /// The walk starts at the parent, not at viewModel itself, and returns the nearest ancestor
        /// of type Plot, or null at the root.
        /// </summary>
        private static IPlotModel GetPlotModel(IViewModel viewModel)
        {
            var model = viewModel.parent;
            while (model != null)
            {
                if (model.type == ElementType.Plot)
                {
                    return (IPlotModel)model;
                }
                model = model.parent;
            }
            return null;
        }

        /// <summary>
        /// Returns null when the plot has no encoding of the requested kind, and for any other
        /// legend type.
        /// </summary>
        private static Action GetLegendActionFromPlot(IPlot plot, LegendType legendType)
        {
            switch (legendType)
            {
                case LegendType.Color:
                    return plot.Encodings.Color?.Action;
                case LegendType.Shape:
                    return plot.Encodings.Shape?.Action;
                case LegendType.Size:
                    return plot.Encodings.Size?.Action;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only itemized legend views with a color, size or shape option are mapped to the report's
        /// LegendType; every other legend returns false and gets no actions.
        /// </summary>
        private static bool TryGetLegendTypeFromModel(ILegendModel model, out LegendType? legendType)
        {
            legendType = null;
            if (!(model is _ItemizedLegendView itemizedLegend))
                return false;

            switch (itemizedLegend._option.type)
            {
                case GrapeCity.DataVisualization.Options.LegendType.Color:
                    legendType = LegendType.Color;
                    return true;
                case GrapeCity.DataVisualization.Options.LegendType.Size:
                    legendType = LegendType.Size;
                    return true;
                case GrapeCity.DataVisualization.Options.LegendType.Shape:
                    legendType = LegendType.Shape;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Each non-greedy match is an inner div directly followed by a closing outer div.
        /// Substring(5, length - 17) strips the 5-character "&lt;div&gt;" and the 12-character
        /// "&lt;/div&gt;&lt;/div&gt;". For example, "&lt;div&gt;Sales: 5&lt;/div&gt;&lt;/div&gt;"
        /// yields "Sales: 5". Lines are joined with CRLF. If nothing matches, the raw HTML is
        /// returned.
        /// </summary>
        private static string ParseTooltipHtml(string htmltooltip)
        {
            if (string.IsNullOrEmpty(htmltooltip))
                return null;
            Regex reg = new Regex("<div>(.*?)</div></div>");
            MatchCollection matches = reg.Matches(htmltooltip);
            string convertedToolTip = "";
            for (int i = 0; i < matches.Count; i++)
                convertedToolTip += matches[i].Value?.Substring(5, matches[i].Value.Length - 17).Trim(new char[] { '\r', '\n' }).Trim() + "\r\n";
            convertedToolTip = convertedToolTip.Trim(new char[] { '\r', '\n' });
            if (!string.IsNullOrEmpty(convertedToolTip))
                return convertedToolTip;
            return htmltooltip;
        }

        /// <summary>
        /// Angles are stored in radians and converted to degrees for the arc. Center (50, 50) and
        /// radius 40 give a box starting at 10 px (150 twips plus the offset) that is 80 px (1200
        /// twips) wide.
        /// </summary>
        private static PathEx GetOuterCircleDonutPath(IPointModel point, RectangleF area)
        {
            var path = new PathEx();
            var shape = (_DonutShape)((_CartesianPointView)((IQueryInterface)point).queryInterface("IShapeModel"))._shape();
            path.AddArc((float)(shape.center.x - shape.radius) * TwipsPerPx + area.Left,
                        (float)(shape.center.y - shape.radius) * TwipsPerPx + area.Top,
                        (float)shape.radius * 2f * TwipsPerPx,
                        (float)shape.radius * 2f * TwipsPerPx,
                        (float)(shape.startAngle * 180 / Math.PI),
                        (float)(shape.sweepAngle * 180 / Math.PI));
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// The inner arc runs backwards, from the end angle by minus the sweep, so the closed
        /// figure traces the same sector in the opposite direction before it is excluded from the
        /// ring.
        /// </summary>
        private static PathEx GetInnerCircleDonutPath(IPointModel point, RectangleF area)
        {
            var path = new PathEx();
            var shape = (_DonutShape)((_CartesianPointView)((IQueryInterface)point).queryInterface("IShapeModel"))._shape();
            path.AddArc((float)(shape.center.x - shape.innerRadius) * TwipsPerPx + area.Left,
                        (float)(shape.center.y - shape.innerRadius) * TwipsPerPx + area.Top,
                        (float)shape.innerRadius * 2f * TwipsPerPx,
                        (float)shape.innerRadius * 2f * TwipsPerPx,
                        (float)((shape.startAngle + shape.sweepAngle) * 180 / Math.PI),
                        (float)(-shape.sweepAngle * 180 / Math.PI));
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Rectangles, polygons, open polylines and donut sectors are supported. Any other shape
        /// leaves the path empty, so a non-stock point gets an empty region.
        /// </summary>
        private static PathEx GetInteractiveRegion(IPointModel point, RectangleF area)
        {
            var path = new PathEx();
            var shape = ((_CartesianPointView)((IQueryInterface)point).queryInterface("IShapeModel"))._shape();
            if (shape is _RectangleShape rectangle)
            {
                path.AddRectangle(new RectangleF((float)rectangle.leftTop.x * TwipsPerPx + area.Left,
                    (float)rectangle.leftTop.y * TwipsPerPx + area.Top,
                    (float)rectangle.size.width * TwipsPerPx,
                    (float)rectangle.size.height * TwipsPerPx));
            }
            else if (shape is _PolygonShape polygon)
            {
                path.AddPolygon(polygon.points
                    .Select(p => new PointF((float)p.x * TwipsPerPx + area.Left, (float)p.y * TwipsPerPx + area.Top)).ToArray());
            }
            else if (shape is _PolylineShape polyline)
            {
                path.AddLines(polyline.points.Select(p => new Vector2((float)p.x * TwipsPerPx + area.Left, (float)p.y * TwipsPerPx + area.Top))
                    .ToArray());
            }
            else if (shape is _DonutShape donut)
            {
                path.AddArc((float)(donut.center.x - donut.radius) * TwipsPerPx + area.Left,
                    (float)(donut.center.y - donut.radius) * TwipsPerPx + area.Top,
                    (float)donut.radius * 2f * TwipsPerPx,
                    (float)donut.radius * 2f * TwipsPerPx,
                    (float)(donut.startAngle * 180 / Math.PI),
                    (float)(donut.sweepAngle * 180 / Math.PI));
                // An inner radius under 1 px is treated as a pie slice. A partial sweep gets a
                // line to the center to close a wedge, while a full circle stays a plain disc.
                if (donut.innerRadius < 1)
                {
                    if (donut.sweepAngle < Math.PI * 2)
                    {
                        path.AddLineTo(new Vector2((float)donut.center.x * TwipsPerPx + area.Left, (float)donut.center.y * TwipsPerPx + area.Top));
                    }
                }
                else
                {
                    // For a real donut, the reversed inner arc joins the outer arc into a closed
                    // annular sector.
                    path.AddArc((float)(donut.center.x - donut.innerRadius) * TwipsPerPx + area.Left,
                        (float)(donut.center.y - donut.innerRadius) * TwipsPerPx + area.Top,
                        (float)donut.innerRadius * 2f * TwipsPerPx,
                        (float)donut.innerRadius * 2f * TwipsPerPx,
                        (float)((donut.startAngle + donut.sweepAngle) * 180 / Math.PI),
                        (float)(-donut.sweepAngle * 180 / Math.PI));
                }
                path.CloseFigure();
            }
            // Stock points add wick rectangles to the body, so clicks on the wicks also hit the
            // point.
            if (point is IStockValuePointModel stockPoint)
            {
                path.AddPath(GetLinesStockPath(point, area));
            }
            return path;
        }

        /// <summary>
        /// The cast expects the stock point's shape to be a rectangle, the candle body. Null open
        /// or close values are treated as 0. Each wick is a fixed-width strip placed 1 px left of
        /// the body's horizontal middle.
        /// </summary>
        private static PathEx GetLinesStockPath(IPointModel point, RectangleF area)
        {
            var stockPoint = (IStockValuePointModel)point;
            var path = new PathEx();

            var view = (_CartesianPointView)((IQueryInterface)point).queryInterface("IShapeModel");
            if (stockPoint != null)
            {
                var shape = (_RectangleShape)view._shape();
                var openValue = stockPoint.open ?? 0;
                var closeValue = stockPoint.close ?? 0;

                var high = stockPoint.high;
                var low = stockPoint.low;
                var bodyTop = Math.Max(openValue, closeValue);
                var bodyBottom = Math.Min(openValue, closeValue);

                var x = (float)(shape.leftTop.x + ((shape.rightTop.x - shape.leftTop.x) / 2)) - 1;

                // A wick is added only when high lies above the body and open differs from close,
                // so the division below never divides by zero.
                if (bodyTop < high && openValue != closeValue)
                {
                    var top = shape.leftTop.y;
                    var heightValue = Math.Abs(shape.leftTop.y - shape.rightBottom.y);
                    // Wick above the body: the body's pixel height is scaled by the ratio (high -
                    // max(open, close)) / |open - close|. Example: body 20 px, open 10, close 14,
                    // high 16 gives 20 * 2 / 4 = 10 px. When open equals close no wick is added.
                    var valueChangedByAxis = heightValue * (high - bodyTop);
                    var correspondingRegionValue = valueChangedByAxis / Math.Abs(openValue - closeValue);
                    var y = (float)(top - correspondingRegionValue);
                    // The rectangle runs from the computed y down to the body's top edge.
                    path.AddRectangle(new RectangleF((x * TwipsPerPx) + area.Left, (y * TwipsPerPx) + area.Top, 45, ((float)shape.leftTop.y - y) * TwipsPerPx));
                }
                // Example: body 20 px, open 14, close 10, low 6 gives 20 * 4 / 4 = 20 px, a wick
                // 300 twips tall below the body.
                if (bodyBottom > low && openValue != closeValue)
                {
                    var top = shape.rightBottom.y;
                    var heightValue = Math.Abs(shape.leftTop.y - shape.rightBottom.y);
                    // Wick below the body, scaled the same way by (min(open, close) - low) /
                    // |open - close| and drawn down from the bottom edge of the body.
                    var valueChangedByAxis = heightValue * (bodyBottom - low);
                    var correspondingRegionValue = valueChangedByAxis / Math.Abs(openValue - closeValue);
                    var y = (float)(top + correspondingRegionValue);
                    // The rectangle starts at the body's bottom edge and extends down to the
                    // computed y.
                    path.AddRectangle(new RectangleF((x * TwipsPerPx) + area.Left, ((float)shape.rightBottom.y * TwipsPerPx) + area.Top, 45, (y - (float)shape.rightBottom.y) * TwipsPerPx));
                }
            }
            return path;
        }
    }
}
