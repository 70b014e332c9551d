/*
 * Builds the shape tree used to paint a chart object and paints the extra shapes and border around
 * it. PaintChartShape creates the chart shape, adds the title, legend and plot area, runs Layout,
 * and then either arranges the 2D plot layers or hands a 3D chart to LayoutPlotArea3D.
 * LayoutPlotArea3D builds a 3D viewport and may rebuild it when auto label rotation or a growing
 * data table changes the space. It then fits the camera and, for pie-style charts with outside
 * labels, pulls labels into view. PaintBorder, PaintUserShapes and PaintShapeList paint the frame
 * border and the overlay shapes, and InflateBorderRectangle widens the repaint area to cover the
 * chart area's line.
 */
using System;
using System.Linq;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Helpers;
using GrapeCity.Spreadsheet.Data;
using SP = GrapeCity.Spreadsheet;

#pragma warning disable 1591

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartObject : GraphicObject, IChartObject
    {
        /// <summary>
        /// Returns the chart shape sized to size at the origin, with title, legend and plot area
        /// children laid out for the current zoom. Any exception thrown while building those
        /// children is caught and dropped, so the chart area properties and border below are still
        /// applied and a shape is always returned.
        /// </summary>
        private ChartShape PaintChartShape(Workbook workbook, IDrawingContext drawingContext, ChartPaintingContext context, Size size)
        {
            // The zoom includes the device DPI, so padding and line widths below are scaled into
            // device units.
            double zoom = Utils.ZoomScaleIncludeDpi(drawingContext);

            Rectangle chartBounds = new Rectangle(new Point(), size);
            // The cast assumes the chart object's parent is a GraphicFrame; the frame becomes the
            // parent of the border shape built at the end.
            GraphicFrame frame = (GraphicFrame)_parent;

            ChartShape chartShape = context.CreateChartShape(this);
            chartShape.BoundsCore = chartBounds;
            chartShape.ShowSelection = false;

            try
            {
                // If all series is visible false chart is not drawn.
                if (_plotArea.GetSeriesVisibleCount() > 0)
                {
                    // The title is painted before the legend and plot area because its auto size
                    // is needed when the chart is laid out.
                    TitleShape titleShape = _title?.Paint(context.ChartObject, false, zoom);

                    LegendShape legendShape;
                    PlotAreaShape plotAreaShape;

                    if (_legend != null)
                    {
                        // Axis settings are refreshed before the legend is painted, so the legend
                        // is built from the current axis state.
                        _plotArea.UpdateAxisSettings(context, drawingContext);

                        legendShape = _legend.Paint(context, drawingContext);

                        if (_legend._layout != null)
                        {
                            // A manual legend layout is resolved against the full chart rectangle;
                            // when it yields a zero width or height, the paintable rectangle is
                            // tried, and the legend is dropped only if both sides are still zero.
                            var legendRect = _legend._layout.Calculate(new Rectangle(new Point(), size));

                            if (legendRect.Width == 0 || legendRect.Height == 0)
                            {
                                legendRect = DrawingHelper.GetPaintableRectangle(drawingContext, legendRect);
                                if (legendRect.Width == 0 && legendRect.Height == 0)
                                {
                                    legendShape = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        legendShape = null;
                    }

                    chartShape.TitleShape = titleShape;

                    if (titleShape != null)
                    {
                        Size areaSize = size;
                        // A title rotated by 90 or -90 degrees is measured against the swapped
                        // area, so a 400 x 300 chart gives the title 300 x 400 to wrap in.
                        if (titleShape.Rotation == 90 || titleShape.Rotation == -90)
                            areaSize = new Size(size.Height, size.Width);
                        titleShape.BoundsCore = new Rectangle(new Point(), titleShape.GetAutoSize(drawingContext, context.Worksheet.Drawing, areaSize));
                    }

                    // The assignment stores the legend on the chart shape even when it is null,
                    // which clears any legend reference.
                    if ((chartShape.LegendShape = legendShape) != null)
                    {
                        legendShape.BoundsCore = new Rectangle(new Point(), GetLegendSize(context, drawingContext));
                    }

                    // The plot area shape is created before the title and legend are added as
                    // children, so it sits first in the child order.
                    plotAreaShape = _plotArea.Paint(context, drawingContext, chartShape);

                    if (titleShape != null)
                        chartShape.AddChild(titleShape);
                    if (legendShape != null)
                        chartShape.AddChild(legendShape);

                    // Layout fills context.PlotAreaRect, which the visibility check and the 3D
                    // branch read next.
                    Layout(context, drawingContext, workbook);

                    Rectangle plotAreaRect = context.PlotAreaRect;

                    // PlotArea.IsVisible may adjust plotAreaRect through the ref; when the plot
                    // area is not visible or painting is skipped, the plot area shape is taken out
                    // of the tree.
                    bool paintCharts = PlotArea.IsVisible(ref plotAreaRect) && !context.SkipPaintingCharts;

                    if (paintCharts)
                    {
                        _plotArea.PaintCharts(context, drawingContext);
                    }
                    else
                    {
                        chartShape.Remove(plotAreaShape);
                    }

                    // The 3D path runs only when the charts were painted, a 3D view exists and the
                    // first chart group supports 3D.
                    if (paintCharts && this.view3D != null && _plotArea.GetChart(0).Is3DImplemented())
                    {
                        double padding = Padding * zoom;
                        Rectangle plotBounds;

                        // With auto layout, the plot rectangle is derived from the rotated title
                        // and legend sizes and then inset by the zoomed padding; with Padding 5 at
                        // zoom 2 each side moves in by 10.
                        if (_plotArea.IsAutoLayout)
                        {
                            Rectangle titleBounds = context.ChartShape.TitleShape == null
                                ? Rectangle.Empty
                                : context.ChartShape.TitleShape.RotatedBoundsImpl.ApplyRelative(chartBounds);
                            Rectangle legendBounds = context.ChartShape.LegendShape == null
                                ? Rectangle.Empty
                                : context.ChartShape.LegendShape.RotatedBoundsImpl.ApplyRelative(chartBounds);

                            plotBounds = CalculatePlotAreaRect(context, titleBounds.Size, legendBounds.Size, zoom);
                            plotBounds.left += padding;
                            plotBounds.top += padding;
                            plotBounds.right -= padding;
                            plotBounds.bottom -= padding;
                        }
                        else
                        {
                            // With a manual layout, the plot area's own layout rectangle is
                            // resolved against the chart bounds.
                            plotBounds = _plotArea._layout.Calculate(chartBounds);
                        }

                        // The 3D scene is rebuilt only for a plot rectangle with a real area; its
                        // 2D children are cleared first because LayoutPlotArea3D adds the viewport
                        // and layers again.
                        if (plotBounds.Width >= 1E-07 && plotBounds.Height >= 1E-07)
                        {
                            plotAreaShape._childShapes.Clear();

                            if (!context.SkipPaintingCharts && !context.Measuring)
                            {
                                LayoutPlotArea3D(context, drawingContext, plotAreaShape, ref plotBounds);
                            }
                        }
                        else
                        {
                            // A degenerate rectangle is collapsed to zero size rather than left
                            // with a negative width or height.
                            if (plotBounds.Width < 0)
                                plotBounds.Right = plotBounds.Left;
                            if (plotBounds.Height < 0)
                                plotBounds.Bottom = plotBounds.Top;
                        }

                        // When axis labels exist, the plot area's children move into one wrapper
                        // and the rectangle grows to the union of all label bounds, so labels
                        // lying outside the plot still fit inside the plot shape; the wrapper is
                        // then placed relative to the enlarged rectangle.
                        if (plotAreaShape.AxisLabelsLayer.ChildCount > 0)
                        {
                            var axisLabels = new ChartElementShape(null, AutoShapeType.Custom, ChartElement.None);
                            axisLabels.AppendChilds(plotAreaShape);

                            var start = plotBounds;
                            UnionChildBounds(plotAreaShape.AxisLabelsLayer, ref start, context.PlotAreaRect);

                            plotAreaShape._childShapes.Clear();
                            axisLabels.BoundsCore = plotBounds.RelativeTo(start);
                            plotAreaShape.AddChild(axisLabels);
                            plotBounds = start;
                        }

                        // The final plot rectangle is stored both as relative bounds on the shape
                        // and as the absolute rectangle in the context, keeping the two in step.
                        plotAreaShape.BoundsCore = plotBounds.RelativeTo(chartBounds);
                        context.PlotAreaRect = plotBounds;
                    }
                    else
                    {
                        // For 2D charts the plot area's layers are arranged into their children
                        // here instead.
                        plotAreaShape.ArrangeLayers();
                    }

                    // A selected element is marked again on the freshly built tree, since the
                    // shapes are recreated on every paint.
                    if (SelectedElement != null)
                    {
                        Select(chartShape, SelectedElement);
                    }
                }
            }
            catch
            {
            }

            if (chartShape != null)
            {
                // ComposeChartAreaProperties returns the same object when the theme adds nothing,
                // so the reference comparison applies auto colors only when new composed
                // properties were produced.
                ShapeProperties prop = ComposeChartAreaProperties(workbook, chartShape.ShapeProperties);
                if (prop != chartShape.ShapeProperties)
                {
                    chartShape.ShapeProperties = prop;
                    var colorStyle = ColorStyle;
                    SP.Charts.Chart.ApplyAutoColor(chartShape.ShapeProperties, colorStyle, colorStyle.GetSchemeColor(0, 1));
                }
                // The chart shape is parented to this chart object after the try block, so that
                // link is set even when the series count is zero or layout failed.
                chartShape._parent = this;

                Pen lineProperties = chartShape.ShapeProperties._lineProperties;
                // A visible chart area line is cleared from the chart shape and carried by a
                // separate border shape, which spans the unit square, has no fill, cannot be
                // selected and belongs to the frame.
                if (lineProperties != null && !lineProperties.IsNoLine() && !lineProperties.IsEmpty())
                {
                    chartShape.ShapeProperties._lineProperties = null;
                    var borderSp = new ShapeProperties(false) { _lineProperties = lineProperties };
                    // The line width of the border properties is adjusted for the current zoom.
                    ShapeProperties.GetLineAdjustedSpPr(borderSp, zoom);

                    var chartElementShape = new ChartElementShape(borderSp, AutoShapeType.Rectangle, ChartElement.None);
                    chartElementShape.Brush = null;
                    chartElementShape.BoundsCore = Rectangle.UnitSquare;
                    chartElementShape._shapeProperties._fill = null;
                    chartElementShape._parent = frame;
                    chartElementShape.Selectable = false;
                    chartShape.ChartShapeBorder = chartElementShape;
                }
            }
            return chartShape;
        }

        /// <summary>
        /// Merges the theme's chart area style with the chart's own area properties through
        /// Composite; when the theme has no chart area properties, or they are empty, the chart's
        /// properties are returned unchanged as the same object.
        /// </summary>
        private ShapeProperties ComposeChartAreaProperties(Workbook workbook, ShapeProperties chartArea)
        {
            var themeShapeProperties = Style.GetChartElementSpPr(ChartElement.ChartArea, workbook.Theme, true);
            if (themeShapeProperties != null && !themeShapeProperties.IsEmpty())
            {
                return themeShapeProperties.Composite(chartArea, false);
            }
            return chartArea;
        }


        /// <summary>
        /// Grows bounds to cover shape and all of its descendants. Each shape's relative BoundsCore
        /// is mapped into its parent's absolute rectangle, and that result becomes the parent
        /// rectangle for the next level down, so nested relative bounds are resolved level by
        /// level.
        /// </summary>
        private void UnionChildBounds(ChartElementShape shape, ref Rectangle bounds, Rectangle parentBounds)
        {
            var rect = parentBounds.ApplyRelative(shape.BoundsCore);
            bounds.Union(rect);

            if (shape.ChildCount > 0)
            {
                for (int i = 0; i < shape.ChildCount; i++)
                {
                    UnionChildBounds(shape.GetChildShape(i) as ChartElementShape, ref bounds, rect);
                }
            }
        }

        /// <summary>
        /// Returns the depth size of the first chart group that reports a positive value, checked
        /// in group order; when none does, for example with no groups or all zero, DEFAULT_DEPTH is
        /// returned.
        /// </summary>
        internal double GetDepthValue(ChartPaintingContext context, Rectangle plotAreaRect)
        {
            PlotArea p = this.PlotArea;
            for (int i = 0, count = p.ChartCount; i < count; i++)
            {
                double depthSize = p.GetChart(i)
                    .GetDepthSize(context, plotAreaRect);
                if (depthSize > 0)
                    return depthSize;
            }

            return DEFAULT_DEPTH;
        }

        /// <summary>
        /// Lays out a 3D plot area: it adds a viewport with a 3D scene, builds the 3D chart into
        /// it, then places labels, axes, data table, titles and tick marks. Camera values from
        /// Fit3DCamera are written last. plotBounds is absolute and may shrink when outside pie
        /// labels need room.
        /// </summary>
        private void LayoutPlotArea3D(ChartPaintingContext context, IDrawingContext drawingContext, PlotAreaShape plotArea, ref Rectangle plotBounds)
        {
            // hasMeasured and hasMeasuredRotation let the loop restart at most once for label
            // rotation and at most once for data table growth.
            bool hasMeasured = false;
            bool hasMeasuredRotation = false;
            Rectangle newPlotBounds;
            Base3DChartShape base3DShape;
            RasterShape viewport;
            double depth;
            ChartElementShape shape;

            while (true)
            {
                newPlotBounds = context.PlotAreaRect;
                base3DShape = plotArea.Base3DChartShape;

                // Snapshot of the current children, so a restart can put the plot area back to
                // this state before rebuilding.
                Shape[] existingChildren = new Shape[plotArea.ChildCount];
                Array.Copy(plotArea._childShapes._innerArray, existingChildren, plotArea.ChildCount);

                // Without a 3D chart shape nothing is laid out and the camera is left untouched.
                if (base3DShape == null)
                    return;

                ChartObject chart = context.ChartObject;

                viewport = new RasterShape(new ShapeProperties(false), AutoShapeType.None);
                viewport.IsAbsoluteSize = false;
                depth = plotArea.Depth;
                // The viewport fills the plot shape when the plot rectangle is empty or the chart
                // has no axes and walls; otherwise it covers the context plot rectangle relative
                // to plotBounds.
                viewport.BoundsCore = newPlotBounds.IsEmpty || (base3DShape != null && !base3DShape.ContainsAxisAndWalls)
                    ? Rectangle.UnitSquare
                    : newPlotBounds.RelativeTo(plotBounds);

                var sp = viewport._shapeProperties;
                // The extrusion height is the plot area depth, which Build3DShape also receives.
                sp._shape3D = new Shape3D() { _extrusionHeight = depth };
                sp._scene3D = new SP.Drawing.Scene3D();
                double fieldOfView = Chart3DHelper.GetFieldOfView(view3D._perspective);
                var rAngAxes = chart.view3D._rAngAx;
                // Right angle axes use the orthographic camera, and FieldOfView -1 is set for that
                // case; charts without axes and walls always use the perspective camera.
                PresetCamera rotationPreset = rAngAxes ? PresetCamera.OrthographicFront : PresetCamera.PerspectiveFront;
                if (!base3DShape.ContainsAxisAndWalls)
                {
                    rAngAxes = false;
                    rotationPreset = PresetCamera.PerspectiveFront;
                }

                var correctedTheRotation = Chart3DHelper.CorrectTheRotation(chart.view3D,
                    base3DShape.ApplyRightAngleAxes);
                sp._scene3D._camera = new SceneCamera()
                {
                    Preset = rotationPreset,
                    Rotation = new Rotation(correctedTheRotation.Y,
                        -correctedTheRotation.X, 0),
                    FieldOfView = rAngAxes ? -1 : fieldOfView
                };
                sp._scene3D._lightRig = new LightRig()
                {
                    Direction = base3DShape.PreferLightRigDirection,
                    Rig = base3DShape.PreferLightRigType,
                };

                // The viewport is added to the plot area before the 3D shape is built into it; the
                // data label layer is appended after it so the labels follow the 3D content.
                plotArea.AddChild(viewport);
                if (base3DShape != null)
                {
                    base3DShape.Build3DShape(context, drawingContext, viewport, depth, plotBounds);
                    viewport.AddChild(base3DShape);
                    plotArea.AppendChilds(plotArea.DataLabelLayer);
                }
                shape = new ChartElementShape(new ShapeProperties(false), AutoShapeType.Custom, ChartElement.None);
                shape.BoundsCore = Rectangle.UnitSquare;

                int labelCount = plotArea.AxisLabelsLayer.ChildCount;
                if (labelCount > 0)
                {
                    // Auto label rotation is tried only on the first pass; if any label changes
                    // its rotation, the 3D state, data labels and children are reset to the
                    // snapshot, and the data table bounds are converted back to absolute and then
                    // made relative to the current plot rectangle before the loop restarts.
                    if (!hasMeasuredRotation)
                    {
                        for (int i = 0; i < labelCount; i++)
                        {
                            var labelShape = plotArea.AxisLabelsLayer.GetChildShape(i) as LabelShape;
                            if (labelShape.AxisShape != null
                                && labelShape.AxisShape.Axis.AutoLabelRotation &&
                                labelShape.ProcessAutoRotation(context, drawingContext))
                            {
                                hasMeasuredRotation = true;
                            }
                        }

                        if (hasMeasuredRotation)
                        {
                            base3DShape.Reset(plotArea);
                            context.Reset3DChartGeometry();
                            if (plotArea.DataLabelLayer.ChildCount > 0) plotArea.DataLabelLayer._childShapes.Clear();
                            plotArea._childShapes.Clear();
                            plotArea._childShapes.AddRange(existingChildren);

                            if (plotArea.DataTableShape != null)
                            {
                                plotArea.DataTableShape.FromRelative(newPlotBounds);
                                plotArea.DataTableShape.ToRelative(context.PlotAreaRect);
                            }
                            continue;
                        }
                    }

                    // Once rotation has settled, every axis label finishes its layout.
                    for (int i = 0; i < labelCount; i++)
                    {
                        var labelShape = plotArea.AxisLabelsLayer.GetChildShape(i) as LabelShape;
                        labelShape.OnAfterLayout(context, drawingContext);
                    }
                }

                var axisShapes = plotArea.AxisShapes;
                if (axisShapes != null)
                {
                    int count = axisShapes.Count;
                    for (int i = 0; i < count; i++)
                    {
                        AxisShape axisShape = axisShapes[i];
                        axisShape.OnAfterLayout(context, drawingContext);
                    }
                }

                var dataTable = plotArea.DataTableShape;
                if (dataTable != null)
                {
                    // NewPlotAreaRect is set to plotBounds before the data table lays itself out.
                    context.NewPlotAreaRect = plotBounds;
                    if (hasMeasured)
                    {
                        dataTable.OnAfterLayout(context, drawingContext);
                    }
                    else
                    {
                        // On the first pass, if the table grew taller, the plot rectangle is
                        // shortened by that growth and the layout restarts; for a 300 high plot
                        // and a table going from 40 to 60, the new plot height is 280. No restart
                        // happens when the shortened height would not be positive.
                        var oldTableHeight = dataTable.TableHeight;
                        dataTable.OnAfterLayout(context, drawingContext);
                        hasMeasured = oldTableHeight < dataTable.TableHeight;
                        var restrictedRect = newPlotBounds;
                        restrictedRect.Height -= dataTable.TableHeight - oldTableHeight;
                        if (hasMeasured && restrictedRect.Height > 0)
                        {
                            context.PlotAreaRect = restrictedRect;
                            base3DShape.Reset(plotArea);
                            context.Reset3DChartGeometry();
                            if (plotArea.DataLabelLayer.ChildCount > 0)
                                plotArea.DataLabelLayer._childShapes.Clear();
                            plotArea._childShapes.Clear();
                            plotArea._childShapes.AddRange(existingChildren);

                            if (plotArea.DataTableShape != null)
                            {
                                plotArea.DataTableShape.FromRelative(newPlotBounds);
                                plotArea.DataTableShape.ToRelative(context.PlotAreaRect);
                            }
                            continue;
                        }
                    }

                    // The data table is wrapped in a shape covering the plot rectangle relative to
                    // plotBounds, or the whole plot shape when that rectangle is empty.
                    var plotAreaChildShape = new ChartElementShape(new ShapeProperties(false), AutoShapeType.None, ChartElement.None);
                    plotAreaChildShape.BoundsCore = newPlotBounds.IsEmpty ? Rectangle.UnitSquare : newPlotBounds.RelativeTo(plotBounds);
                    plotAreaChildShape.AddChild(dataTable);
                    plotArea.AddChild(plotAreaChildShape);
                }
                break;
            }

            // Axis titles finish their layout and are then moved into shape together with axis
            // labels and unit labels; AddToPlotArea receives both rectangles by ref and may change
            // them.
            var axisTitleLayer = plotArea.AxisTitleLayer;
            if (axisTitleLayer != null)
            {
                int titleCount = axisTitleLayer.ChildCount;
                for (int i = 0; i < titleCount; i++)
                {
                    var titleShape = axisTitleLayer.GetChildShape(i) as AxisTitleShape;
                    titleShape.OnAfterLayout(context, drawingContext);
                }
                axisTitleLayer.AddToPlotArea(shape, ref newPlotBounds, ref plotBounds);
            }

            plotArea.AxisLabelsLayer?.AddToPlotArea(shape, ref newPlotBounds, ref plotBounds);
            plotArea.AxisUnitShapeLayer?.AddToPlotArea(shape, ref newPlotBounds, ref plotBounds);

            // The wrapper is added only if a layer put something into it.
            if (shape.ChildCount > 0)
            {
                plotArea.AddChild(shape);
            }

            // Tick marks get the same depth as the 3D scene before they lay themselves out, and
            // are added straight to the plot area instead of the wrapper.
            int tickMarkCount = plotArea.AxisTickMarksLayer.ChildCount;
            if (tickMarkCount > 0)
            {
                for (int i = 0; i < tickMarkCount; i++)
                {
                    var tickShape = plotArea.AxisTickMarksLayer.GetChildShape(i) as AxisShape;
                    ((IAxis3D)tickShape).Depth = depth;
                    tickShape.OnAfterLayout(context, drawingContext);
                }
            }

            plotArea.AxisTickMarksLayer?.AddToPlotArea(plotArea, ref newPlotBounds,
                ref plotBounds);

            // Charts with axes and walls fit the camera to the context plot rectangle, others to
            // plotBounds; the rectangle passed in is made relative to that choice.
            var bounds = context.PlotAreaRect;
            var newBounds = plotBounds;
            if (base3DShape.ContainsAxisAndWalls)
                newBounds = bounds;
            bounds.Offset(-newBounds.X, -newBounds.Y);
            Fit3DCamera(newBounds, context, bounds, base3DShape, out var cameraPosition, out var ortographicWidth, out var
                fieldOfViewPersp);

            // For charts without axes and walls whose first group is a pie showing outside labels,
            // labels are clamped into the visible chart and the plot is shrunk to make room for
            // the overflow.
            if (!base3DShape.ContainsAxisAndWalls)
            {
                var pieChartBase = _plotArea.GetChart(0) as PieChartBase;
                if (pieChartBase != null && pieChartBase.ShowOutsideLabels)
                {
                    if (base3DShape.DataLabelLayerShape != null)
                    {
                        var list = new System.Collections.Generic.List<DataLabelShape>();

                        var labelsBounds = plotBounds;
                        // The visible area is the chart size inset by the zoomed padding on every
                        // side.
                        var viewRect = new Rectangle(new Point(), context.ChartSize);
                        double padding = Padding * Utils.ZoomScaleIncludeDpi(drawingContext);
                        viewRect.Inflate(-padding, -padding);

                        for (int i = 0; i < base3DShape.DataLabelLayerShape.Count; i++)
                        {
                            var layer = base3DShape.DataLabelLayerShape[i];
                            int childCount = layer.ChildCount;
                            for (int j = 0; j < childCount; j++)
                            {
                                var dataLabelShape_ = (ChartElementShape)layer.GetChildShape(j);
                                if (dataLabelShape_.ChartElement == ChartElement.DataLabel)
                                {
                                    var dataLabelShape = dataLabelShape_ as DataLabelShape;
                                    list.Add(dataLabelShape);

                                    // Each label is turned into absolute bounds; the unclamped
                                    // bounds go into the union so the overflow can be measured,
                                    // then the label is shifted right and down onto the view's
                                    // left and top, and left and up off its right and bottom.
                                    var labelBounds = plotBounds.ApplyRelative(dataLabelShape_.BoundsCore);
                                    var lastLocation = labelBounds.Location;
                                    labelsBounds.Union(labelBounds);

                                    labelBounds.X = Math.Max(labelBounds.X, viewRect.X);
                                    labelBounds.Y = Math.Max(labelBounds.Y, viewRect.Y);

                                    if (labelBounds.Right > viewRect.Right)
                                    {
                                        labelBounds.X -= labelBounds.Right - viewRect.Right;
                                    }

                                    if (labelBounds.Bottom > viewRect.Bottom)
                                    {
                                        labelBounds.Y -= labelBounds.Bottom - viewRect.Bottom;
                                    }

                                    dataLabelShape_.BoundsCore = labelBounds;

                                    var leaderLineShape = dataLabelShape.LeaderLineShape;
                                    if (leaderLineShape != null)
                                    {
                                        leaderLineShape.LabelRect = labelBounds;
                                    }
                                }
                            }
                        }

                        // left holds half the larger horizontal overflow and right half the larger
                        // vertical overflow; labels 20 past the left edge and 10 past the right
                        // edge give left = 10, so the plot loses 10 on each side.
                        double left = Math.Max(Math.Max(viewRect.left - labelsBounds.left, labelsBounds.right - viewRect.right),
                            0) / 2;
                        double right = Math.Max(Math.Max(viewRect.top - labelsBounds.top, labelsBounds.bottom - viewRect.bottom),
                            0) / 2;

                        // newPlotArea is the context plot rectangle relative to plotBounds before
                        // it shrinks, as used by the geometry calls below.
                        var newPlotArea = context.PlotAreaRect;
                        newPlotArea.Offset(-plotBounds.X, -plotBounds.Y);
                        plotBounds.Inflate(-left, -right);
                        // Label bounds become relative to the shrunk plotBounds, and leader line
                        // label rectangles are moved into the same origin.
                        for (int i = 0; i < list.Count; i++)
                        {
                            list[i].BoundsCore = list[i].BoundsCore.RelativeTo(plotBounds);
                            var leaderLine = list[i].LeaderLineShape;
                            if (leaderLine != null)
                            {
                                var labelRect = leaderLine.LabelRect;
                                labelRect.Offset(-plotBounds.X, -plotBounds.Y);
                                leaderLine.LabelRect = labelRect;
                            }
                        }

                        // The camera is refitted only when there is overflow to remove, and then
                        // label anchors are recomputed for the new view.
                        if (right != 0 || left != 0)
                        {
                            newBounds.Inflate(-left, -right);

                            Fit3DCamera(newBounds, context, bounds, base3DShape, out cameraPosition, out ortographicWidth, out
                                fieldOfViewPersp);

                            for (int i = 0; i < base3DShape.DataLabelLayerShape.Count; i++)
                            {
                                var layer = base3DShape.DataLabelLayerShape[i];
                                int childCount = layer.ChildCount;
                                for (int j = 0; j < childCount; j++)
                                {
                                    var dataLabelShape_ = (ChartElementShape)layer.GetChildShape(j);
                                    if (dataLabelShape_.ChartElement == ChartElement.DataLabel)
                                    {
                                        var dataLabelShape = dataLabelShape_ as DataLabelShape;
                                        var labelBounds = plotBounds.ApplyRelative(dataLabelShape_.BoundsCore);
                                        var textShape = dataLabelShape.TextShape;
                                        var chart3DGeometryShape = base3DShape.Chart3DGeometryShape;
                                        // Any measuring geometry is added to the 3D geometry shape
                                        // before points are projected from 3D to 2D.
                                        var measuringGeometries = base3DShape.GetMeasuringGeometries(newPlotArea, newPlotArea);
                                        if (measuringGeometries != null)
                                            chart3DGeometryShape.AddChild(measuringGeometries);
                                        // Callout labels point at the projected anchor through
                                        // adjustment values; a leader line instead receives the
                                        // projected point as its anchor and spans the unit square.
                                        if (PaintableDataLabel.IsCallout(textShape.ShapeProperties))
                                        {
                                            var elementBounds = labelBounds.ApplyRelative(textShape.BoundsCore);
                                            var calloutHandlePosition = base3DShape.GetCalloutAdjustHandlePoint(context, newPlotArea, dataLabelShape,
                                                elementBounds, 0);
                                            var labelLocation = Chart3DHelper.ConvertFrom3DTo2D(chart3DGeometryShape, view3D,
                                                plotBounds,
                                                depth / 2.0,
                                                calloutHandlePosition,
                                                base3DShape.ApplyRightAngleAxes);

                                            labelLocation.Offset(plotBounds.X, plotBounds.Y);

                                            // The projected anchor is made absolute; when it lies
                                            // outside the label, adjustments store its offset from
                                            // the text center as a fraction of text size times
                                            // 100000, so a point 30 right of center on a 60 wide
                                            // text gives 50000.
                                            if (!labelBounds.ContainsPoint(labelLocation))
                                            {
                                                var anchorX = elementBounds.CenterX;
                                                var anchorY = elementBounds.CenterY;

                                                // For rotated text on a renderer that supports
                                                // rotated text, the anchor is rotated about the text
                                                // center by the negative text rotation first.
                                                if (textShape.Rotation != 0)
                                                {
                                                    var element = drawingContext.CreateVisualShape(textShape, elementBounds.Size);
                                                    if (element.IsSupportRotatedText(context.Worksheet.Workbook))
                                                        labelLocation = GeometryHelper.Rotate(
                                                            new Point(anchorX, anchorY), labelLocation,
                                                            -GeometryHelper.ToRadians(textShape.Rotation));
                                                }

                                                textShape.SetAdjustmentValue(0,
                                                    (labelLocation.X - anchorX) / elementBounds.Width * 100000, true);
                                                textShape.SetAdjustmentValue(1,
                                                    (labelLocation.Y - anchorY) / elementBounds.Height * 100000, true);
                                            }
                                            else
                                            {
                                                textShape.SetAdjustmentValue(0, -50000, true);
                                                textShape.SetAdjustmentValue(1, 0, true);
                                            }
                                        }
                                        else if (dataLabelShape.LeaderLineShape != null)
                                        {
                                            var leaderLineShape = dataLabelShape.LeaderLineShape;
                                            var calloutHandlePosition = base3DShape.GetCalloutAdjustHandlePoint(context, newPlotArea, dataLabelShape,
                                                labelBounds, 0);
                                            var labelLocation = Chart3DHelper.ConvertFrom3DTo2D(chart3DGeometryShape, view3D,
                                                plotBounds,
                                                depth / 2.0,
                                                calloutHandlePosition,
                                                base3DShape.ApplyRightAngleAxes);
                                            leaderLineShape.AnchorPoint = labelLocation;
                                            leaderLineShape.BoundsCore = Rectangle.UnitSquare;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The camera values from the last Fit3DCamera call are written to the viewport,
            // overriding the preset field of view set earlier.
            viewport._shapeProperties._scene3D._camera._position = cameraPosition;
            viewport._shapeProperties._scene3D._camera._width = ortographicWidth;
            viewport._shapeProperties._scene3D._camera.FieldOfView =
                fieldOfViewPersp;
        }

        /// <summary>
        /// Paints the chart's user shapes clipped to the painting rectangle and restores the clip
        /// afterwards; on chart sheets the sheet's legacy shapes are painted after them, outside
        /// that clip.
        /// </summary>
        private void PaintUserShapes(Workbook workbook, IDrawingContext context, Rectangle paintingRectangle)
        {
            int userShapesCount = _userShapes._size;
            if (userShapesCount > 0)
            {
                object saveState = context.IntersectClip(paintingRectangle);
                PaintShapeList(workbook, context, paintingRectangle, _userShapes._innerArray, userShapesCount);
                context.RestoreClip(saveState);
            }

            var worksheet = WorksheetDrawing.Worksheet;
            if (worksheet.Type == _WorksheetType.Chart)
            {
                Shape[] shapes = worksheet._drawing.GetLegacyShapes();
                if (shapes != null)
                    PaintShapeList(workbook, context, paintingRectangle, shapes, shapes.Length);
            }
        }

        /// <summary>
        /// Paints the first count shapes in order. Shapes being moved, resized, rotated or
        /// adjusted, the picture being cropped, hidden shapes and, when printing, shapes not set to
        /// print are skipped.
        /// </summary>
        private void PaintShapeList(Workbook workbook, IDrawingContext context, Rectangle paintingRectangle, Shape[] shapes, int count)
        {
            var editingData = WorksheetDrawing.ShapeEditingData;
            for (int i = 0; i < count; i++)
            {
                Shape shape = shapes[i];
                if (editingData != null)
                {
                    if (editingData.EditingType == ShapeEditingData.ShapeEditingType.ShapeMove ||
                        editingData.EditingType == ShapeEditingData.ShapeEditingType.ShapeResize ||
                        editingData.EditingType == ShapeEditingData.ShapeEditingType.ShapeRotate ||
                        editingData.EditingType == ShapeEditingData.ShapeEditingType.ShapeAdjustHandles)
                    {
                        if (editingData.ProcessingShapes.Length > 0)
                        {
                            if (editingData.ProcessingShapes.Contains(shape))
                                continue;
                        }
                    }
                }
                if (editingData != null && editingData.EditingType == ShapeEditingData.ShapeEditingType.CroppingPicture
                    && shape == editingData.Shape)
                    continue;

                if (!shape.Visible)
                    continue;

                if (!(context.IsPrinting && !shape.PrintObject))
                {
                    // Layout runs only for shapes without a cached layout, and each paint
                    // rectangle is computed from the zoom and then refined by the worksheet
                    // drawing.
                    if (!shape.IsCachedLayout)
                        WorksheetDrawing.PerformLayout(true, shape);
                    double zoom = Utils.ZoomScaleIncludeDpi(context);
                    var paintingRect = CalculateRect(null, shape, paintingRectangle, zoom);
                    WorksheetDrawing.RefinePaintingRectangle(shape, ref paintingRect);
                    shape.PaintCore(workbook, context, paintingRect);
                }
            }

            // Cropping Picture
            if (editingData != null && editingData.EditingType == ShapeEditingData.ShapeEditingType.CroppingPicture
                && editingData.ProcessingState == ShapeEditingData.CroppingPictureState.CroppingStarted
                && editingData.SourceImage._parent == this)
            {
                Shape sourceImage = editingData.SourceImage;
                var paintingRect = CalculateRect(null, sourceImage, paintingRectangle, Utils.ZoomScaleIncludeDpi(context));
                WorksheetDrawing.RefinePaintingRectangle(sourceImage, ref paintingRect);
                sourceImage.PaintCore(workbook, context, paintingRect);

                Shape croppedImage = editingData.Shape;
                paintingRect = CalculateRect(null, croppedImage, paintingRectangle, Utils.ZoomScaleIncludeDpi(context));
                WorksheetDrawing.RefinePaintingRectangle(croppedImage, ref paintingRect);
                croppedImage.PaintCore(workbook, context, paintingRect);
            }
        }

        /// <summary>
        /// Paints the border of the associated graphic, or the parent's when that returns false,
        /// and then the user shapes over it. Without an associated graphic it returns true and
        /// paints nothing.
        /// </summary>
        internal override bool PaintBorder(Workbook workbook, IDrawingContext drawingContext, Rectangle rect)
        {
            bool hasAssociatedObject = associatedGraphic != null;
            if (hasAssociatedObject)
            {
                bool paintedObject;
                if (associatedGraphic.PaintBorder(workbook, drawingContext, rect))
                    paintedObject = true;
                else
                    paintedObject = _parent.PaintBorder(workbook, drawingContext, rect);
                PaintUserShapes(workbook, drawingContext, rect);
                return paintedObject;
            }
            return true;
        }

        /// <summary>
        /// Widens the repaint rectangle to cover the associated graphic and the chart area line.
        /// The line width is scaled by zoom and inflates by half that width, with a minimum of 1:
        /// 1.5 at zoom 1 gives 1, and 6 gives 3. The inflated old rectangle is then unioned in.
        /// </summary>
        private protected override void InflateBorderRectangle(ref Rectangle paintingRectangle)
        {
            var oldRectangle = paintingRectangle;

            if (associatedGraphic != null)
                associatedGraphic.InflatePaintingRectangle(ref paintingRectangle);

            var shapeProperties = ComposeChartAreaProperties(Worksheet.Workbook, ((GraphicFrame)_parent).ShapeProperties);
            var lineProperties = shapeProperties._lineProperties;
            if (lineProperties != null)
            {
                var worksheet = Worksheet;
                var workbookset = worksheet._workbookSet;
                // When no drawing context can be created, the zoom comes from the sheet view's
                // zoom percentage.
                var drawingContext = workbookset._factory.CreateDrawingContext(worksheet.Workbook, null, true);
                double zoom;
                if (drawingContext == null)
                {
                    zoom = worksheet.View.ZoomScale / 100;
                }
                else
                {
                    zoom = Utils.ZoomScaleIncludeDpi(drawingContext);
                }
                double lineWidth = lineProperties.Width * zoom;
                double inflationWidth = lineWidth < 2 ? 1 : lineWidth / 2;

                oldRectangle.Inflate(inflationWidth, inflationWidth);
                paintingRectangle = Rectangle.Union(paintingRectangle, oldRectangle);
            }
        }

    }
}
