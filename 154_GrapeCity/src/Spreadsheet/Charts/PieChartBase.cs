/*
 * Holds the behaviour shared by pie-style charts. It declares fixed pie capabilities: no markers
 * and no data table, legend entries per category, and painting before the axes. It reads and
 * writes the chart's varyColors flag, its series and chart-level data labels, and it works out
 * each data point's geometry. Painting code creates a point's shape with CreateDataPointShape and
 * then positions it with SetBoundsDataPointShape, in coordinates centred on (0.5, 0.5). When
 * painted series put labels outside the slices, DetectPlotAreaRect shrinks the plot area to leave
 * room for them. Subclasses change hole size, painted series count and per-series radius through
 * the virtual members.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    using GrapeCity.Drawing;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet.Charts.Drawing;
    using System;
    using GrapeCity.CalcEngine;
    using System.Xml;
    using GrapeCity.IO.Packaging;
    using GrapeCity.Spreadsheet.IO.OpenXml;
    using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

    internal abstract class PieChartBase : Chart<PieSeries>
    {
        private protected const double DOUGHNUT_HOLE_RADIUS = 0.75;

        /// <summary>
        /// Backs both VaryColors and VaryByCategories, is read from and written to the varyColors
        /// element, and is copied by Clone.
        /// </summary>
        bool _varyColors;

        internal override bool IsSupportedMarker => false;

        internal override bool Use3DPlotArea => true;

        internal override DataLabelVisibilities GetDefaultDataLabelVisibilitites(bool isCallout)
        {
            // Callout-shaped labels default to category name plus percentage; all other labels
            // default to the value with leader lines.
            return isCallout ? DataLabelVisibilities.CategoryName | DataLabelVisibilities.Percentage : DataLabelVisibilities.Value | DataLabelVisibilities.LeaderLines;
        }

        public override bool ShowCategoryInLegend(ChartObject chartObject)
        {
            return true;
        }

        private protected virtual bool ShowMultiSeries => false;

        /// <summary>
        /// Unless a subclass shows several series, the whole chart counts as a single visible
        /// series: three series with only the second visible give 1, and none visible gives 0.
        /// </summary>
        internal override int VisibleCount
        {
            get
            {
                if (ShowMultiSeries)
                    return base.VisibleCount;
                for (int i = 0, n = Count; i < n; i++)
                {
                    if (this[i].Visible)
                        return 1;
                }
                return 0;
            }
        }

        internal override bool PaintBeforeAxis => true;

        internal override bool VaryByCategories(ChartObject chartObject)
        {
            return _varyColors;
        }

        internal sealed override bool VaryColors
        {
            get { return _varyColors; }
            set { _varyColors = value; }
        }

        /// <summary>
        /// Zero means a solid pie with no hole; subclasses return a nonzero size.
        /// </summary>
        internal virtual double HoleSize => 0;

        internal override bool IsSupportedDataTable() => false;

        /// <summary>
        /// Only this many leading series are painted, and ShowOutsideLabels inspects only these.
        /// </summary>
        private protected virtual int PaintSeriesCount => 1;

        internal override bool SupportAutoDetectPlotAreaRect => true;

        internal override bool ShouldPickUpVaryColor => false;

        /// <summary>
        /// True when any painted series has labels whose effective position is BestFit or
        /// OutsideEnd, which are the positions that need space outside the pie.
        /// </summary>
        protected internal bool ShowOutsideLabels
        {
            get
            {
                for (int i = PaintSeriesCount, n = 0; n < i; n++)
                {
                    var labels = GetGenericSeries(n).DataLabels;
                    if (labels != null)
                    {
                        DataLabelPosition pos = labels.DataLabelPosition;
                        // An Unspecified position is resolved and then checked again on the next
                        // pass of the loop.
                        while (true)
                        {
                            if (pos == DataLabelPosition.Unspecified)
                            {
                                // With the resolution defined below, Unspecified becomes
                                // OutsideEnd for callout shapes or BestFit otherwise, so the next
                                // pass returns true.
                                pos = GetDataLabelPosition(DataLabelPosition.Unspecified, labels.ShapeProperties?._autoShapeType ?? AutoShapeType.Unspecified);
                                continue;
                            }
                            if (pos == DataLabelPosition.BestFit || pos == DataLabelPosition.OutsideEnd)
                            {
                                return true;
                            }
                            break;
                        }
                    }
                }
                return false;
            }
        }

        private protected override PieSeries CreateSeries()
        {
            return new PieSeries();
        }

        internal override Rectangle DetectPlotAreaRect(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle plotAreaRect)
        {
            plotAreaRect = base.DetectPlotAreaRect(context, drawingContext, plotAreaRect);

            if (ShowOutsideLabels)
            {
                // The negative margin is 7.5% of the shorter side, so a 400 by 300 area gives
                // -22.5 and the inflate pulls the rectangle inward.
                var marginVal = Math.Min(plotAreaRect.Width, plotAreaRect.Height) * -0.075;
                plotAreaRect.Inflate(marginVal, marginVal);
                // If shrinking leaves no positive width or height, an empty rectangle is returned
                // instead of a degenerate one.
                if (plotAreaRect.Width <= 0 || plotAreaRect.Height <= 0)
                    return Rectangle.Empty;
            }

            return plotAreaRect;
        }

        internal override ShapeProperties
            GetDataPointSpPr(ChartPaintingContext context, Series series, ShapeProperties overrideSeriesSpPr, int dataPointIndex, int valueCount, int varyColorIndex = -1, bool includeSeriesSettings = true)
        {
            return base.GetDataPointSpPr(
                context, series, overrideSeriesSpPr,
                dataPointIndex, valueCount, varyColorIndex, includeSeriesSettings).EnsurePaintOutlineWithoutSize();
        }

        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
        {
            // Each child of the chart element is handled by name; unknown elements are skipped so
            // the rest of the chart still loads.
            switch (reader.LocalName)
            {
                case "dLbls":
                    // A later dLbls element replaces any chart-level labels read earlier.
                    _dLbls = new DataLabels();
                    _dLbls.Import(reader, packagePart, context);
                    break;
                case "ser":
                    {
                        // Series are appended in document order, so their indices follow the file.
                        var series = new PieSeries();
                        series.Import(reader, packagePart, context, chartObject);
                        AddSeries(series);
                        break;
                    }
                case "varyColors":
                    _varyColors = reader.GetValAttributeAsBoolean();
                    break;
                default:
                    reader.IgnoreReadingElement();
                    break;
            }
        }

        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            // Writes varyColors, then the series in index order, then optional chart-level labels,
            // the sequence the chart schema uses for these elements.
            OpenXmlHelper.WritePropertyWithVal(writer, "varyColors", _varyColors, prefix);
            for (int i = Count, n = 0; n < i; n++)
            {
                this[n].Export(writer, packagePart, context, parent, this, ref rImageId, prefix);
            }
            _dLbls?.Export(writer, packagePart, context, parent, this, ref rImageId, prefix);
        }

        internal override DataLabelPosition GetDataLabelPosition(DataLabelPosition dataLabelPosition, AutoShapeType shapeType)
        {
            if (dataLabelPosition != DataLabelPosition.Unspecified)
                return dataLabelPosition;

            // An explicit position is kept as is; only Unspecified gets the default for the
            // label's shape.
            return PaintableDataLabel.IsCallout(shapeType) ? DataLabelPosition.OutsideEnd : DataLabelPosition.BestFit;
        }

        internal virtual PieDataPointShape CreateDataPointShape(
            ChartPaintingContext context, ShapeProperties spPr, bool isZeroValue,
            AutoShapeType pieShapeType, int chartIndex, int seriesIndex, int dataPointIndex, double startAngle, double endAngle)
        {
            // A zero-valued point becomes a Line shape rather than a slice, and
            // SetBoundsDataPointShape then draws it as a radial segment.
            var dataPoint = new PieDataPointShape(spPr, isZeroValue ? AutoShapeType.Line : pieShapeType, chartIndex, seriesIndex, dataPointIndex);
            return dataPoint;
        }

        internal virtual void SetBoundsDataPointShape(
            PieDataPointShape pieShape, bool isBlockArc, double radius, double centerRadians, double dataPointExplosion, double arcSize, out Point center)
        {
            center = GetCenterPoint(radius, centerRadians, dataPointExplosion);

            // A zero-valued point is drawn as a segment from the centre, at the slice's middle
            // angle, out to the radius.
            if (pieShape.AutoShapeType == AutoShapeType.Line)
            {
                var x = center.X;
                var y = center.Y;
                var cos = Math.Cos(centerRadians);
                var endX = x + cos * radius;
                var sin = Math.Sin(centerRadians);
                var endY = y + sin * radius;

                // For a doughnut the segment starts at the hole edge: radius 0.4 with arcSize 0.25
                // starts 0.3 from the centre.
                if (isBlockArc)
                {
                    var holeRadius = radius * (1 - arcSize);
                    x += cos * holeRadius;
                    y += sin * holeRadius;
                }

                // Bounds must run from lower to higher coordinates, so the ends are swapped when
                // needed and the flip flags record the real direction. At an angle of pi, endX
                // lies left of x and horzFlip is set.
                var horzFlip = x > endX;
                var vertFlip = y > endY;

                pieShape.BoundsCore = new Rectangle(horzFlip ? endX : x, vertFlip ? endY : y, horzFlip ? x : endX, vertFlip ? y : endY);
                pieShape.VerticalFlip = vertFlip;
                pieShape.HorizontalFlip = horzFlip;
            }
            else
            {
                SetBoundsPieDataPointShape(pieShape, center, radius, centerRadians, dataPointExplosion);
            }
        }

        /// <summary>
        /// The base gives every series the full radius; subclasses can shrink or shift rings per
        /// series.
        /// </summary>
        internal virtual double GetSeriesRadius(double radius, double holeSize, int seriesIndex, int seriesCount, double explosion)
        {
            return radius;
        }

        private protected Point GetCenterPoint(double radius, double centerRadians, double dataPointExplosion)
        {
            // The explosion is a fraction of the radius, and it moves the centre outward along the
            // slice's middle angle. Radius 0.4 with explosion 0.25 at angle 0 gives (0.6, 0.5).
            var explosion = radius * dataPointExplosion;
            var x = 0.5 + Math.Cos(centerRadians) * explosion;
            var y = 0.5 + Math.Sin(centerRadians) * explosion;
            return new Point(x, y);
        }

        protected void SetBoundsPieDataPointShape(PieDataPointShape pieShape, Point center, double radius, double centerRadians, double dataPointExplosion)
        {
            // The slice is bounded by the square of side twice the radius around the, possibly
            // exploded, centre.
            pieShape.SetBoundsCore(
                        new Rectangle(
                            center.X - radius, center.Y - radius,
                            center.X + radius, center.Y + radius));
        }

        internal override Chart Clone(ChartObject chartObject, bool includeSeries)
        {
            // The base copy lacks the vary-colors flag, so it is copied here.
            var other = (PieChartBase)base.Clone(chartObject, includeSeries);
            other._varyColors = _varyColors;
            return other;
        }

        internal override int GetSeriesVaryColorIndexFromLegendIndex(ChartPaintingContext context, Series series, int legendEntryIndex)
        {
            (series, var legendIndex) = GetSeriesFromLegendEntryIndex(context.ChartObject, legendEntryIndex);
            // The vary-color index is the position that the legend entry resolves to within its
            // series.
            return legendIndex;
        }

        internal override bool SupportDataLabelPosition(DataLabelPosition position)
        {
            // Pie labels support these four positions; every other position is rejected.
            switch (position)
            {
                case DataLabelPosition.BestFit:
                case DataLabelPosition.Center:
                case DataLabelPosition.InsideEnd:
                case DataLabelPosition.OutsideEnd:
                    return true;
            }
            return false;
        }
    }
}
