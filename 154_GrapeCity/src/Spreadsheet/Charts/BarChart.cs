/*
 * Holds the settings that belong only to a bar or column plot: gap width (150 when created),
 * overlap, and the formatting of series lines. These settings are read from and written to the
 * `gapWidth`, `overlap` and `serLines` XML elements, and export leaves out gap width and overlap
 * when they equal 150 and 0. Painting hands gap width to the inherited Paint as a ratio and
 * overlap as a percentage. The OnPaintedValueBar override receives each painted value bar together
 * with a previous bar passed by reference, so stacked plots can draw a connecting series line
 * between neighbouring bars. GetChartType maps direction and grouping to a chart type, testing for
 * stock layouts first.
 */
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using System;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class BarChart : BarChartBase
    {
        /// <summary>
        /// Overlap in percent. UpdateOverlap sets it to 100 for stacked groupings and 0 otherwise,
        /// and an imported `overlap` value replaces it.
        /// </summary>
        private int _overlap;
        private int _gapWidth;
        /// <summary>
        /// Null means no series lines are drawn and no `serLines` element is exported.
        /// </summary>
        private ShapeProperties? _serLines;

        public BarChart():base()
        {
            // 標準の間隔は 150%。
            _gapWidth = 150;
        }

        internal override (bool fill, bool line) GetSupportedChartElementStyles(ChartElement element)
        {
            // Fill and line styling of series lines is offered only when bars are stacked. Every
            // other element, and series lines in other groupings, uses the base answer.
            if (element == ChartElement.SeriesLine && (_grouping == BarGrouping.Stacked || _grouping == BarGrouping.Stacked100))
                return (true, true);
            return base.GetSupportedChartElementStyles(element);
        }

        internal override int ComboOrder => 2;

        internal override ShapeProperties? SeriesLine { get => _serLines; set => _serLines = value; }

        internal override int Overlap { get => _overlap; set => _overlap = value; }

        /// <summary>
        /// データベースのバーまたは列間の間隔を取得します。
        /// この設定はグラフの同じ項目名にあるすべてのデータ ポイントに関連づけられます。
        /// </summary>
        internal override int GetGapWidth(ChartObject chartObject, int defaultValue)
        {
            // Both arguments are ignored, so the stored value is returned even when it differs
            // from defaultValue.
            return this._gapWidth;
        }

        /// <summary>
        /// データベースのバーまたは列間の間隔を設定します。
        /// この設定はグラフの同じ項目名にあるすべてのデータ ポイントに関連づけられます。
        /// </summary>
        internal override void SetGapWidth(ChartObject chartObject, int value)
        {
            this._gapWidth = value;
        }

        internal override void PickUpFrom(ChartObject? oldChartObject, ChartObject chartObject, Worksheet worksheet, Chart chart, bool pickUpDataPoint, ChartType chartType, ChartType oldType = ChartType.Unspecified)
        {
            base.PickUpFrom(oldChartObject, chartObject, worksheet, chart, pickUpDataPoint, chartType, oldType);
            // Runs after the base copy, so any overlap carried over from the old chart is replaced
            // by 100 or 0 according to the current grouping.
            this.UpdateOverlap();
        }

        /// <summary>
        /// Sets default value.
        /// </summary>
        internal override void UpdateOverlap()
        {
            switch (_grouping)
            {
                case BarGrouping.Stacked:
                case BarGrouping.Stacked100:
                    _overlap = 100;
                    break;
                default:
                    _overlap = 0;
                    break;
            }
        }

        internal override ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingContext)
        {
            // Gap width is passed as a ratio, so 150 becomes 1.5. Overlap stays in percent.
            return Paint(context, drawingContext, (double)_gapWidth / 100.0, _overlap);
        }

        private protected override void OnPaintedValueBar(ChartPaintingContext context, ChartElementShape barShape, int chartIndex, int seriesIndex, DataPointShape valueBar, bool valueNeg, Rectangle plotAreaRect, ref DataPointShape? prevValueBar, ref bool prevValueNeg)
        {
            if (_serLines != null)
            {
                var pen = _serLines._lineProperties;
                // A line is drawn only when a pen with a non-empty brush exists and the grouping
                // is stacked. In every other case prevValueBar is left untouched.
                if (pen != null && pen.Brush != Brush.Empty &&
                    (_grouping == BarGrouping.Stacked || _grouping == BarGrouping.Stacked100))
                {
                    // The first bar seen has no predecessor, so it is only remembered. Lines start
                    // with the second bar.
                    if (prevValueBar != null)
                    {
                        var workbook = context.Worksheet.Workbook;
                        var chartStyle = context.ChartObject.Style;
                        var colorStyle = context.ChartObject.ColorStyle;
                        var sp = chartStyle.GetShapeStyle(ChartElement.SeriesLine, workbook.Theme, _serLines);
                        var line = new LineChartElementShape(sp, AutoShapeType.Line, chartIndex, seriesIndex, ChartElement.SeriesLine);
                        double sx, sy, ex, ey;
                        var r1 = prevValueBar.BoundsCore;
                        var r2 = valueBar.BoundsCore;
                        var reverseCat = context.GetAxisLayout(_catAxisId).ReverseOrder;
                        var reverseVal = context.GetAxisLayout(_valAxisId).ReverseOrder;
                        var direction_col = _barDir == BarDirection.Column;
                        // For columns, x runs along the category axis and y along the value axis.
                        // The line starts at the current bar's near category edge and ends at the
                        // previous bar's far edge. The value edge depends on whether the bar is
                        // negative XOR the value axis is reversed. Example with no reversal and
                        // positive values: start (r2.X, r2.Y) and end (r1.Right, r1.Y).
                        if (direction_col)
                        {
                            sx = reverseCat ? r2.Right : r2.X;
                            sy = reverseVal != valueNeg ? r2.Bottom : r2.Y;
                            ex = reverseCat ? r1.X : r1.Right;
                            ey = reverseVal != prevValueNeg ? r1.Bottom : r1.Y;
                        }
                        else
                        {
                            // For horizontal bars the roles swap, so x picks the value edge and y
                            // picks the category edge, using the same XOR rule on negativity and
                            // axis reversal.
                            sx = reverseVal != valueNeg ? r2.X : r2.Right;
                            sy = reverseCat ? r2.Y : r2.Bottom;
                            ex = reverseVal != prevValueNeg ? r1.X : r1.Right;
                            ey = reverseCat ? r1.Bottom : r1.Y;
                        }
                        var rect = new Rectangle(Math.Min(sx, ex), Math.Min(sy, ey), Math.Max(sx, ex), Math.Max(sy, ey));
                        // Width and height are floored at the reciprocal of the plot area size, so
                        // a purely horizontal or vertical line still has an extent. A plot width
                        // of 400 gives a minimum of 0.0025.
                        rect.Width = Math.Max(1 / plotAreaRect.Width, rect.Width);
                        rect.Height = Math.Max(1 / plotAreaRect.Height, rect.Height);
                        line.BoundsCore = rect;
                        // The bounds keep only the min and max corners, so the flips record the
                        // direction from start to end.
                        if (sx > ex) line.HorizontalFlip = true;
                        if (sy > ey) line.VerticalFlip = true;
                        barShape.AddChild(line, -1);
                    }
                    // The current bar becomes the predecessor for the next call through the ref
                    // parameters. This update happens only while series lines are active.
                    prevValueBar = valueBar;
                    prevValueNeg = valueNeg;
                }
            }
        }

        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
        {
            // Only the three bar-specific elements are handled here. Everything else goes to the
            // base reader.
            switch (reader.LocalName)
            {
                case "gapWidth":
                    _gapWidth = reader.GetValAttributeAsInt();
                    break;
                case "overlap":
                    _overlap = reader.GetValAttributeAsInt();
                    break;
                case "serLines":
                    _serLines = reader.ReadShapePropertiesFromSpPrChild(packagePart, context);
                    break;
                default:
                    base.ImportNode(reader, packagePart, context, chartObject);
                    break;
            }
        }

        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            ExportCore(writer, packagePart, context, parent, ref rImageId, "barChart", prefix);
        }

        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            base.ExportNode(writer, packagePart, context, parent, ref rImageId, prefix);
            // Values equal to the defaults (150 gap, 0 overlap) are omitted. Both axis ids are
            // written every time, category axis first and then value axis.
            if (_gapWidth != 150) OpenXmlHelper.WritePropertyWithVal(writer, "gapWidth", _gapWidth, prefix);
            if (_overlap != 0) OpenXmlHelper.WritePropertyWithVal(writer, "overlap", _overlap, prefix);
            OpenXmlHelper.WritePropertyWithVal(writer, "axId", _catAxisId, prefix);
            OpenXmlHelper.WritePropertyWithVal(writer, "axId", _valAxisId, prefix);
            if (_serLines != null)
            {
                writer.WriteStartElement(prefix, "serLines", null);
                _serLines.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
                writer.WriteEndElement();
            }
        }

        internal override ChartType GetChartType(ChartObject chartObject, Series series)
        {
            var plotArea = chartObject.PlotArea;
            // Stock layouts are checked before bar direction, so a bar plot inside a volume stock
            // chart reports the stock type rather than a bar or column type.
            if (plotArea.IsVolumeOpenHighLowClose()) return ChartType.StockVOHLC;
            if (plotArea.IsVolumeHighLowClose()) return ChartType.StockVHLC;
            if (_barDir == BarDirection.Bar)
            {
                switch (_grouping)
                {
                    case BarGrouping.Stacked: return ChartType.BarStacked;
                    case BarGrouping.Stacked100: return ChartType.BarStacked100;
                    default: return ChartType.BarClustered;
                }
            }
            switch (_grouping)
            {
                case BarGrouping.Stacked: return ChartType.ColumnStacked;
                case BarGrouping.Stacked100: return ChartType.ColumnStacked100;
                default: return ChartType.ColumnClustered;
            }
        }

        internal override ShapeProperties? GetDefaultDataPointSpPr(ChartObject chartObject, Series series, bool initializing)
        {
            var sp = base.GetDefaultDataPointSpPr(chartObject, series, initializing);
            // Stock styling is applied to the base result only while initializing a plot area
            // recognised as a stock chart. Otherwise the base properties are returned unchanged.
            if (initializing && chartObject.PlotArea.IsStockChart())
                return StockChart.GetDefaultDataPointSpPr(sp);
            return sp;
        }

        private protected override Chart<BarSeries> CreateInstance()
        {
            return new BarChart();
        }

        internal override bool SupportDataLabelPosition(DataLabelPosition position)
        {
            // Center, InsideBase and InsideEnd are always allowed. OutsideEnd is allowed only for
            // Standard or Clustered grouping. Any other position returns false.
            switch (position)
            {
                case DataLabelPosition.Center:
                case DataLabelPosition.InsideBase:
                case DataLabelPosition.InsideEnd:
                    return true;
                case DataLabelPosition.OutsideEnd:
                    // 積み上げ、100% 積み上げの場合は選択することが出来ない。
                    return _grouping == BarGrouping.Standard || _grouping == BarGrouping.Clustered;
                default:
                    break;
            }
            return false;
        }

        internal override Chart Clone(ChartObject chartObject, bool includeSeries)
        {
            var chart = (BarChart)base.Clone(chartObject, includeSeries);
            chart._overlap = this._overlap;
            chart._gapWidth = this._gapWidth;
            // Series-line formatting is cloned with its own Mutable flag, and null stays null.
            // Overlap and gap width are copied as plain values.
            chart._serLines = this._serLines?.Clone(this._serLines.Mutable);
            return chart;
        }

        internal override bool SupportChartElementStyle(ChartElement element)
        {
            // DataPointLine is the only element refused. Every other element is reported as
            // supporting style.
            if (element == ChartElement.DataPointLine) // 線の設定は行わない
                return false;
            return true;
        }
    }
}
