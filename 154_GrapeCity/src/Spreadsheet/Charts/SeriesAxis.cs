/*
 * Models the series (depth) axis of 3-D charts as an Axis subclass that pins its scale, works out
 * painting geometry from the 3-D view's Y rotation, labels its ticks with series names, and reads
 * and writes its OpenXml node. The scale properties ignore writes, so the axis always reports a
 * linear scale and a logarithmic base of 0. Painting code calls GetAxisTitlePosition and
 * GetAxes3DAnchorPoints, the latter relying on IsBottomRight and the plot area size. On import the
 * element is skipped; on export the base output is followed by optional skip counts.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using System.Xml;
using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class SeriesAxis : Axis
    {
        public SeriesAxis() : base() { }

        private protected override string Name => "serAx";

        public override ScaleType ScaleType
        {
            get => ScaleType.Linear;
            // Assigned values are discarded, so ScaleType stays Linear whatever callers set.
            set { }
        }

        internal override double LogarithmicScale
        {
            get => 0; // OOXML spec: On bubble charts and 3-D charts, there is no logarithmic scaling for the y axis.
            set { }
        }

        private protected override ChartElement ChartElement { get => ChartElement.SeriesAxis; }

        internal override bool IsLabelOverlayPlotAreaAxis(ChartPaintingContext context)
        {
            return false;
        }

        /// <summary>
        /// Returns true only for Left and Bottom; Right, Top and any other position give false.
        /// </summary>
        internal bool IsBottomRight()
        {
            switch (this.Position)
            {
                case Position.Left:
                case Position.Bottom:
                    return true;
            }
            return false;
        }

        internal override Size GetTitleLimitSize(ChartPaintingContext context)
        {
            var axPos = this.GetAxisTitlePosition(context);
            // The gap flag is true only when the title ends up above or below the chart, and
            // GetLimitSize takes it into account when sizing.
            bool gapToChartEdge = axPos == Position.Top || axPos == Position.Bottom;
            return GetLimitSize(context.ChartSize, gapToChartEdge);
        }

        /// <summary>
        /// The result depends on the view's Y rotation. For a Right or Top axis, rotY 250 gives Top
        /// and rotY 100 gives Left. For any other position, rotY 20 gives Right, 100 gives Bottom,
        /// 200 gives Left and 250 gives Top.
        /// </summary>
        internal override Position GetAxisTitlePosition(ChartPaintingContext context)
        {
            var pos = this.Position;
            var rotY = context.ChartObject.View3D._rotY;
            switch (pos)
            {
                case Position.Right:
                case Position.Top:
                    if (rotY >= 215) return Position.Top;
                    return Position.Left;
                default:
                    if (rotY < 35) return Position.Right;
                    if (rotY < 180) return Position.Bottom;
                    if (rotY >= 215) return Position.Top;
                    return Position.Left;
            }
        }

        internal override Spreadsheet.Drawing.Point3D[] GetAxes3DAnchorPoints(ChartPaintingContext context, Rectangle plotAreaRect)
        {
            var axLayout = context.GetAxisLayout(Id);
            var crossPos = axLayout.CrossPosition;
            var co = context.ChartObject;
            var view3D = co.View3D;
            var isBottomRight = IsBottomRight();
            // For Left or Bottom the anchor sits at the plot area's (width, height) corner;
            // otherwise both coordinates stay at 0.
            var height = isBottomRight ? plotAreaRect.Height : 0d;
            var width = isBottomRight ? plotAreaRect.Width : 0d;
            // When the right side wall is painted, x is pulled back to 0 while y keeps the plot
            // height.
            if (isBottomRight && Chart3DHelper.ShouldPaintRightSideWall(view3D, true))
                width = 0;
            var depth = co.GetDepthValue(context, plotAreaRect);
            // Both points share x and y and differ only in z, from 0 to the chart depth, so the
            // axis runs along the depth direction.
            return new[] { new Spreadsheet.Drawing.Point3D(width, height, 0), new Spreadsheet.Drawing.Point3D(width, height, depth), };
        }

        /// <summary>
        /// Both parameters are ignored: only a stored Top position maps to Left, and every other
        /// value maps to Right.
        /// </summary>
        internal override Position GetDisplayPosition(Axis crossAxis, Position axisPosition)
        {
            if (_axPos == Position.Top)
                return Position.Left;

            return Position.Right;
        }

        private protected override NumberFormat GetLinkedNumberFormat(ChartObject chartObject, Chart chart)
        {
            // Labels are series names, so the General format is returned whatever the linked
            // source is.
            return NumberFormat.GeneralInternal;
        }

        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            OpenXmlHelper.IgnoreReadingElement(reader);
        }

        private protected override void ExportCore(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix)
        {
            base.ExportCore(writer, packagePart, context, parent, ref rImageId, prefix);
            // A value of -1 means unset, so the element is omitted. When set, it is written after
            // the base axis output.
            if (_tickLblSkip != -1)
                OpenXmlHelper.WritePropertyWithVal(writer, "tickLblSkip", _tickLblSkip, prefix);
            if (_tickMarkSkip != -1)
                OpenXmlHelper.WritePropertyWithVal(writer, "tickMarkSkip", _tickMarkSkip, prefix);
        }

        internal override FormatResult GetLabelFormat(Workbook workbook, ChartPaintingContext context, IDrawingContext drawingContext, ChartObject chartObject,
            Chart chart, int levelIndex, int axisIndex, int dataPointIndex, object value, bool isCategoryName)
        {
            // axisIndex is used as the index into the visible series. A null Name falls back to
            // the computed display name, and the label is always plain text.
            var series = chart.GetVisibleSeries(axisIndex);
            var txt = series.Name;
            if (txt == null)
                txt = series.GetDisplayName(chartObject, chart);
            return FormatResult.Create(txt, DisplayValueStyle.Text, FormatColorEnum.None);
        }

        private protected override Axis CreateInstance()
        {
            return new SeriesAxis();
        }

        public override TextDocument GetAutoTextDocument(ChartObject chartObject)
        {
            var result = chartObject.Style.GetDefaultTextFormat(ChartElement.SeriesAxis, chartObject.Worksheet.Workbook, chartObject, false, null);
            chartObject.PrepareAutoTextDocument(result);
            return result;
        }

        internal override void UpdateAreaTextFormat(ChartObject chartObject, TextFormat defaultFormat)
        {
            // The axis text is merged with the series-axis default before the base update runs.
            this.TextDocument = chartObject.MergeAreaTextFormat(this.TextDocument, defaultFormat, ChartElement.SeriesAxis);

            base.UpdateAreaTextFormat(chartObject, defaultFormat);
        }
    }
}
