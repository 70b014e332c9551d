/*
 * Acts as the root shape of a drawn chart. It holds the title, legend, plot-area and border
 * shapes, and finds rendered chart parts by ids and indices, mostly from a ChartHitTestResult.
 * Most lookups walk the plot area's layers, where each layer's children are per-chart shapes whose
 * own children are the element shapes. Series and hi-lo/drop-line lookups search the front chart
 * layer and then the back one, while up/down bars are searched only in the front layer. Drawing
 * marks the visual to clip to its bounds, deselection recurses through the children, and hit
 * testing delegates to the children before falling back to the chart itself.
 */
namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Drawing;
    using GrapeCity.Spreadsheet.Drawing;

    internal sealed class ChartShape : Shape
    {
        internal ChartShape(ShapeProperties shapeProperties, AutoShapeType type) : base(shapeProperties, type)
        {
        }

        override public bool ShowResizingPreview()
        {
            // Forwards the answer to the shape returned by FindChartShape(false) and does not
            // decide it here.
            return this.FindChartShape(false).ShowResizingPreview();
        }

        internal ChartElementShape TitleShape { get; set; }
        internal LegendShape LegendShape { get; set; }
        /// <summary>
        /// Nearly every lookup below reads this property without a null check, so it must be
        /// assigned before any Find method is called.
        /// </summary>
        internal PlotAreaShape PlotAreaShape { get; set; }
        internal Shape ChartShapeBorder { get; set; }

        private protected override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            // The base class builds the visual first; only its clipping flag is changed here.
            var value = base.DrawShape(workbook, drawingContext, shapeSize);
            value.ClipToBounds = true;
            return value;
        }

        /// <summary>
        /// Scans the plot area's axis-title list and returns the first title whose Axis.Id equals
        /// id, or null when the list is empty or nothing matches.
        /// </summary>
        internal AxisTitleShape FindAxisTitleShape(int id)
        {
            var array = PlotAreaShape.AxisTitleShapes;
            // Only the first _size slots of _innerArray hold shapes, so the loop stops at this
            // count rather than at the backing array's length.
            var count = array._size;
            if (count == 0)
            {
                return null;
            }

            Shape[] array2 = array._innerArray;
            int i;
            for (i = 0; i < count; i++)
            {
                if (((AxisTitleShape)array2[i]).Axis.Id == id)
                {
                    return (AxisTitleShape)array2[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Compares axes by Id rather than by reference, so a different Axis object with the same
        /// Id still finds the shape. A null list, an empty list and a miss all return null.
        /// </summary>
        internal AxisShape FindAxisShape(Axis axis)
        {
            System.Collections.Generic.List<AxisShape> list = PlotAreaShape.AxisShapes;
            if (null != list)
            {
                int count = list.Count;
                if (count == 0)
                {
                    return null;
                }

                for (int i = 0; i < count; i++)
                {
                    if (list[i].Axis.Id == axis.Id)
                    {
                        return list[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Looks only at the direct children of one per-chart shape, and both indices must match.
        /// For example, chartIndex 0 and seriesIndex 2 return the child series shape with
        /// ChartIndex 0 and SeriesIndex 2, and skip one with ChartIndex 1 and SeriesIndex 2.
        /// </summary>
        private SeriesShape FindSeriesShapeInChart(ChartElementShape chartShape, int chartIndex, int seriesIndex)
        {
            if (chartShape.ChildCount > 0)
            {
                {
                    for (int num = 0; num < chartShape._childShapes._size; num++)
                    {
                        ChartElementShape chartElementShape = chartShape._childShapes._innerArray[num] as ChartElementShape;
                        if (chartElementShape.ChartElement == ChartElement.Series)
                        {
                            SeriesShape seriesShape = chartElementShape as SeriesShape;
                            if (seriesShape.ChartIndex == chartIndex && seriesShape.SeriesIndex == seriesIndex)
                            {
                                return seriesShape;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only the front chart layer is searched. Each per-chart shape in it is tried in order,
        /// and the first matching bar is returned.
        /// </summary>
        internal ChartElementShape FindUpDownBarShape(ChartHitTestResult ht, bool isUp)
        {
            int chartHitIndex = ht.ChartHitIndex;
            ChartElementShape chartLayer = PlotAreaShape.FrontChartLayer;
            List<ChartElementShape> list = new List<ChartElementShape>();
            if (chartLayer.ChildCount > 0)
            {
                for (int i = 0; i < chartLayer._childShapes._size; i++)
                {
                    ChartElementShape chartShape = chartLayer._childShapes._innerArray[i] as ChartElementShape;
                    ChartElementShape chartElementShape = FindUpDownBarShape(chartShape, chartHitIndex, isUp);
                    if (chartElementShape != null)
                    {
                        return chartElementShape;
                    }
                }
            }

            return null;
        }

        private ChartElementShape FindUpDownBarShape(ChartElementShape chartShape, int chartIndex, bool isUp)
        {
            ChartElement chartElement;
            if (chartShape.ChildCount > 0)
            {
                // isUp picks UpBar and otherwise DownBar. Only a bar with the same chart
                // index is returned.
                chartElement = ((isUp) ? ChartElement.UpBar : ChartElement.DownBar);
                for (int i = 0; i < chartShape._childShapes._size; i++)
                {
                    ChartElementShape chartElementShape = chartShape._childShapes._innerArray[i] as ChartElementShape;
                    if (chartElementShape.ChartElement == chartElement)
                    {
                        UpDownBarShape upDownBarShape = chartElementShape as UpDownBarShape;
                        if (upDownBarShape.ChartIndex == chartIndex)
                        {
                            return upDownBarShape;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the front chart layer first and the back layer only when the front yields
        /// nothing. If both layers hold a series with the same chart and series index, the front
        /// one is returned.
        /// </summary>
        internal SeriesShape FindSeriesShape(ChartHitTestResult ht)
        {
            int chartHitIndex = ht.ChartHitIndex;
            int seriesHitIndex = ht.SeriesHitIndex;
            ChartElementShape chartLayer = PlotAreaShape.FrontChartLayer;
            SeriesShape seriesShape = null;
            if (chartLayer.ChildCount > 0)
            {
                for (int i = 0; i < chartLayer._childShapes._size; i++)
                {
                    ChartElementShape chartShape = chartLayer._childShapes._innerArray[i] as ChartElementShape;
                    seriesShape = FindSeriesShapeInChart(chartShape, chartHitIndex, seriesHitIndex);
                    if (seriesShape != null)
                    {
                        break;
                    }
                }
            }

            ChartElementShape chartLayer2 = PlotAreaShape.BackChartLayer;
            // The null check keeps a match found in the front layer from being overwritten by the
            // back-layer search.
            if (seriesShape == null && chartLayer2.ChildCount > 0)
            {
                for (int i = 0; i < chartLayer2._childShapes._size; i++)
                {
                    ChartElementShape chartShape = chartLayer2._childShapes._innerArray[i] as ChartElementShape;
                    seriesShape = FindSeriesShapeInChart(chartShape, chartHitIndex, seriesHitIndex);
                    if (seriesShape != null)
                    {
                        break;
                    }
                }
            }

            return seriesShape;
        }

        /// <summary>
        /// Collects every direct child of type SeriesLine whose ChartIndex matches, in child order.
        /// It returns null when chartShape has no children but an empty list when it has children
        /// and none match, and the callers test for both cases.
        /// </summary>
        internal List<ChartElementShape> FineSeriesLinesShape(ChartElementShape chartShape, int chartIndex)
        {
            if (chartShape.ChildCount > 0)
            {
                List<ChartElementShape> list = new List<ChartElementShape>();
                for (int i = 0; i < chartShape._childShapes._size; i++)
                {
                    ChartElementShape chartElementShape = chartShape._childShapes._innerArray[i] as ChartElementShape;
                    if (chartElementShape.ChartElement == ChartElement.SeriesLine)
                    {
                        LineChartElementShape lineChartElementShape = chartElementShape as LineChartElementShape;
                        if (lineChartElementShape.ChartIndex == chartIndex)
                        {
                            list.Add(lineChartElementShape);
                        }
                    }
                }

                return list;
            }

            return null;
        }

        /// <summary>
        /// Tries the front chart layer and then the back one, returning the first match. With
        /// dropLine false, only hi-lo lines can be found.
        /// </summary>
        internal ChartElementShape FindHiLowDropLinesShape(ChartHitTestResult ht, bool dropLine = false)
        {
            int chartHitIndex = ht.ChartHitIndex;
            ChartElementShape chartElementShape = FindHiLowDropLinesShape(PlotAreaShape.FrontChartLayer, chartHitIndex, dropLine);
            if (chartElementShape != null)
            {
                return chartElementShape;
            }

            return FindHiLowDropLinesShape(PlotAreaShape.BackChartLayer, chartHitIndex, dropLine);
        }

        /// <summary>
        /// Delegates each per-chart shape in the layer to FindHiLoDropLineInChart and stops at the
        /// first non-null result.
        /// </summary>
        private ChartElementShape FindHiLowDropLinesShape(ChartElementShape chartLayer, int chartIndex, bool dropLine)
        {
            if (chartLayer.ChildCount > 0)
            {
                ChartElementShape chartElementShape;
                for (int i = 0; i < chartLayer._childShapes._size; i++)
                {
                    chartElementShape = FindHiLoDropLineInChart(chartLayer._childShapes._innerArray[i] as ChartElementShape, chartIndex, dropLine);
                    if (chartElementShape != null)
                    {
                        return chartElementShape;
                    }
                }
            }

            return null;
        }

        internal ChartElementShape FindHiLoDropLineInChart(ChartElementShape chartShape, int chartIndex, bool dropLine = false)
        {
            if (chartShape.ChildCount > 0)
            {
                for (int i = 0; i < chartShape._childShapes._size; i++)
                {
                    ChartElementShape chartElementShape = chartShape._childShapes._innerArray[i] as ChartElementShape;
                    ChartElement chartElement2 = chartElementShape.ChartElement;
                    // A HiLoLine child always passes this filter, and a DropLine child passes only
                    // when dropLine is true. With dropLine true, whichever of the two comes first
                    // among the children wins.
                    if (!((dropLine && chartElement2 == ChartElement.DropLine) || chartElement2 == ChartElement.HiLoLine))
                    {
                        continue;
                    }

                    // Children that do not implement ISeriesInfoHitTest are skipped even when
                    // their element type passed the filter.
                    ISeriesInfoHitTest seriesInfoHitTest = chartElementShape as ISeriesInfoHitTest;
                    if (seriesInfoHitTest != null && seriesInfoHitTest.ChartIndex == chartIndex)
                    {
                        return chartElementShape;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Concatenates the front layer's matches before the back layer's. The result is never
        /// null: no matches give an empty array.
        /// </summary>
        internal ChartElementShape[] FindSeriesLinesShape(ChartHitTestResult ht)
        {
            int chartHitIndex = ht.ChartHitIndex;
            ChartElementShape chartLayer = PlotAreaShape.FrontChartLayer;
            List<ChartElementShape> list = new List<ChartElementShape>();
            List<ChartElementShape> list2 = FindSeriesLinesShapeInChartLayer(chartLayer, chartHitIndex);
            if (list2 != null)
            {
                list.AddRange(list2);
            }

            ChartElementShape chartLayer2 = PlotAreaShape.BackChartLayer;
            list2 = FindSeriesLinesShapeInChartLayer(chartLayer2, chartHitIndex);
            if (list2 != null)
            {
                list.AddRange(list2);
            }

            return list.ToArray();
        }

        /// <summary>
        /// For each per-chart shape, looks one level deeper first, in that shape's children's
        /// children. Only when that finds nothing does it take the shape's own direct series-line
        /// children, so lines at the deeper level take precedence over lines at the shallower one.
        /// </summary>
        internal List<ChartElementShape> FindSeriesLinesShapeInChartLayer(ChartElementShape chartLayer, int chartIndex)
        {
            if (chartLayer.ChildCount > 0)
            {
                List<ChartElementShape> list = new List<ChartElementShape>();
                List<ChartElementShape> list2 = null;
                for (int i = 0; i < chartLayer._childShapes._size; i++)
                {
                    ChartElementShape chartShape = chartLayer._childShapes._innerArray[i] as ChartElementShape;
                    list2 = FindSeriesLinesShapeInChart(chartShape, chartIndex);
                    // The continue skips the shallow search entirely once the deeper search has
                    // produced at least one line for this chart shape.
                    if (list2 != null && list2.Count > 0)
                    {
                        list.AddRange(list2);
                        continue;
                    }

                    list2 = FineSeriesLinesShape(chartShape, chartIndex);
                    if (list2 != null)
                    {
                        list.AddRange(list2);
                    }
                }

                return list;
            }

            return null;
        }

        /// <summary>
        /// Runs FineSeriesLinesShape on each child and merges the results in child order. Children
        /// that are not ChartElementShape are skipped, and a chart shape with no children yields
        /// null rather than an empty list.
        /// </summary>
        internal List<ChartElementShape> FindSeriesLinesShapeInChart(ChartElementShape chartShape, int chartIndex)
        {
            if (chartShape._childShapes._size > 0)
            {
                List<ChartElementShape> list = new List<ChartElementShape>();
                List<ChartElementShape> list2 = null;
                for (int i = 0; i < chartShape._childShapes._size; i++)
                {
                    ChartElementShape chartElementShape = chartShape._childShapes._innerArray[i] as ChartElementShape;
                    if (chartElementShape != null)
                    {
                        list2 = FineSeriesLinesShape(chartElementShape, chartIndex);
                        if (list2 != null && list2.Count > 0)
                        {
                            list.AddRange(list2);
                        }
                    }
                }

                return list;
            }

            return null;
        }

        /// <summary>
        /// The child count is read once into i before the loop, and j walks the children of the
        /// data-label layer. The first label layer with both a matching chart index and a matching
        /// series index wins.
        /// </summary>
        internal DataLabelLayerShape FindDataLabelLayerShape(int chartIndex, int seriesIndex)
        {
            for (int i = PlotAreaShape.DataLabelLayer.ChildCount, j = 0; j < i; j++)
            {
                DataLabelLayerShape dataLabelLayerShape = PlotAreaShape.DataLabelLayer.GetChildShape(j) as DataLabelLayerShape;
                if (dataLabelLayerShape != null && dataLabelLayerShape.ChartIndex == chartIndex && dataLabelLayerShape.SeriesIndex == seriesIndex)
                {
                    return dataLabelLayerShape;
                }
            }

            return null;
        }

        /// <summary>
        /// Works in two steps: first the label layer for the series, then the label with the data
        /// point index inside it. For example, (0, 1, 4) returns the label for point 4 of series 1
        /// of chart 0, and a missing series layer returns null without scanning any labels.
        /// </summary>
        internal DataLabelShape FindDataLabelShape(int chartIndex, int seriesIndex, int dataPointIndex)
        {
            DataLabelLayerShape dataLabelLayerShape = FindDataLabelLayerShape(chartIndex, seriesIndex);
            if (dataLabelLayerShape != null)
            {
                for (int i = dataLabelLayerShape.ChildCount, j = 0; j < i; j++)
                {
                    DataLabelShape dataLabelShape = dataLabelLayerShape.GetChildShape(j) as DataLabelShape;
                    if (dataLabelShape != null && dataLabelShape.DataPointIndex == dataPointIndex)
                    {
                        return dataLabelShape;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The error-bar layer is indexed directly as a list. All three keys must match, and
        /// entries that are not ErrorBarShapes are skipped.
        /// </summary>
        internal ErrorBarShapes FindErrorBarsShape(int chartIndex, int seriesIndex, int errorbarIndex)
        {
            for (int i = PlotAreaShape.ErrorBarLayer.Count, j = 0; j < i; j++)
            {
                ErrorBarShapes errorBarShapes = PlotAreaShape.ErrorBarLayer[j] as ErrorBarShapes;
                if (errorBarShapes != null && errorBarShapes.ChartIndex == chartIndex && errorBarShapes.SeriesIndex == seriesIndex && errorBarShapes.ErrorBarIndex == errorbarIndex)
                {
                    return errorBarShapes;
                }
            }

            return null;
        }

        /// <summary>
        /// All three keys (chart index, series index and trend-line index within the series) must
        /// match. Each child is expected to be a TrendLineShape.
        /// </summary>
        internal TrendLineShape FindTrendLineShape(int chartIndex, int seriesIndex, int index)
        {
            for (int i = PlotAreaShape.TrendLineLayer.ChildCount, j = 0; j < i; j++)
            {
                TrendLineShape trendLineShape = PlotAreaShape.TrendLineLayer.GetChildShape(j) as TrendLineShape;
                if (trendLineShape.ChartIndex == chartIndex && trendLineShape.SeriesIndex == seriesIndex && trendLineShape.Index == index)
                {
                    return trendLineShape;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches through the label's Owner trend line, using only its series index and trend-line
        /// index. The chart index is not compared, so when several charts share those values the
        /// first label in layer order is returned.
        /// </summary>
        internal ChartElementShape FindTrendLineLabelShape(int seriesIndex, int index)
        {
            for (int i = PlotAreaShape.TrendLineLabelLayer.ChildCount, j = 0; j < i; j++)
            {
                ChartElementShape chartElementShape = PlotAreaShape.TrendLineLabelLayer.GetChildShape(j) as ChartElementShape;
                TrendLineShape trendLineShape = chartElementShape.Owner as TrendLineShape;
                if (trendLineShape.SeriesIndex == seriesIndex && trendLineShape.Index == index)
                {
                    return chartElementShape;
                }
            }

            return null;
        }

        internal ChartElementShape FindGridLineShape(Axis axis, bool isMajor)
        {
            for (int i = PlotAreaShape.GridlinesLayer.ChildCount, j = 0; j < i; j++)
            {
                ChartElementShape chartElementShape = PlotAreaShape.GridlinesLayer.GetChildShape(j) as ChartElementShape;
                // Keeps only major gridlines when isMajor is true and only minor gridlines when it
                // is false. Every other element is skipped.
                if (!((chartElementShape.ChartElement == ChartElement.GridlineMajor && isMajor) || (chartElementShape.ChartElement == ChartElement.GridlineMinor && !isMajor)))
                {
                    continue;
                }

                // Radar gridline shapes are matched on their own Axis, and a non-matching one
                // moves straight to the next child without the AxisShape test below.
                if (chartElementShape is RadarChart.RadarGridlineShape)
                {
                    RadarChart.RadarGridlineShape radarGridlineShape = chartElementShape as RadarChart.RadarGridlineShape;
                    if (radarGridlineShape.Axis != axis)
                    {
                        continue;
                    }

                    return radarGridlineShape;
                }

                AxisShape axisShape = chartElementShape as AxisShape;
                // Unlike FindAxisShape, this compares the Axis by reference, not by Id.
                if (axisShape != null && axisShape.Axis == axis)
                {
                    return axisShape;
                }
            }

            return null;
        }

        /// <summary>
        /// Scans the legend's entry array for the first LegendEntryShape whose Index equals index.
        /// Entries of other types are skipped, and LegendShape must be assigned.
        /// </summary>
        internal ChartElementShape FindLegendEntryShape(int index)
        {
            for (int i = LegendShape.EntryShapes.Length, j = 0; j < i; j++)
            {
                LegendEntryShape legendEntryShape = LegendShape.EntryShapes[j] as LegendEntryShape;
                if (legendEntryShape != null && legendEntryShape.Index == index)
                {
                    return legendEntryShape;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when the plot area has no axis-unit layer or the layer is empty. Otherwise
        /// it returns the first display-unit shape whose Axis.Id equals id.
        /// </summary>
        internal DisplayUnitShapeBase FindAxisUnitShape(int id)
        {
            ChartElementShape axisUnitShapeLayer = PlotAreaShape.AxisUnitShapeLayer;
            if (axisUnitShapeLayer == null)
            {
                return null;
            }

            int num = axisUnitShapeLayer.ChildCount;
            if (num == 0)
            {
                return null;
            }

            Shape[] innerArray = axisUnitShapeLayer._childShapes._innerArray;
            {
                for (int i = 0; i < num; i++)
                {
                    var objBase = innerArray[i] as DisplayUnitShapeBase;
                    if (objBase.Axis.Id == id)
                    {
                        return objBase;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Passes childrenOnly = false to every child, so each child clears its own selection as
        /// well. notifyUI is forwarded unchanged.
        /// </summary>
        internal override void Deselect(bool childrenOnly = false, bool notifyUI = true)
        {
            for (int i = ChildCount, j = 0; j < i; j++)
            {
                _childShapes._innerArray[j].Deselect(false, notifyUI);
            }

            // With childrenOnly true, only the children are cleared and this chart keeps its own
            // Selected state.
            if (!childrenOnly)
            {
                Selected = false;
            }
        }

        /// <summary>
        /// Children are tested from last to first, so a shape later in the child list wins over an
        /// earlier one that covers the same point. The first child result whose HitTest is not -1
        /// is returned as is.
        /// </summary>
        override public HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
        {
            if (rect.Contains(x, y))
            {
                var num = ChildCount;
                for (var index = num - 1; index >= 0; --index)
                {
                    var shape = _childShapes._innerArray[index] as ChartElementShape;
                    // Each child's relative rectangle is resolved against the chart's size, and
                    // the point is moved into the child's local coordinates. For example, a child
                    // placed at (10, 20) and a point at (15, 25) give the child the local point
                    // (5, 5) and a rectangle at the origin.
                    var sizeRect = shape.FromRelativeToAbsoluteRect(new Rectangle(default, rect.Size));
                    var childX = x - sizeRect.X;
                    var chilY = y - sizeRect.Y;
                    var hitInfo = shape.HitTest(context, childX, chilY, new Rectangle(default, sizeRect.Size), zoomFactor);
                    if (hitInfo.HitTest != -1)
                    {
                        return hitInfo;
                    }
                }

                // The point lies inside the chart but no child claimed it, so the chart itself is
                // reported with hit code 1.
                return new HitTestInfo(1, this);
            }

            // Points outside rect return the transparent result without testing any children.
            return HitTestInfo.Transparent;
        }

        /// <summary>
        /// Indicate the shape text could be Edited or not.
        /// </summary>
        override public bool IsSupportedText()
        {
            return false;
        }
    }
}
