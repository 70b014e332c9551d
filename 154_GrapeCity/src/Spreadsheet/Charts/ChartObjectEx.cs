/*
 * Implements a chart object for the extended chart layouts (box and whisker, histogram, Pareto,
 * funnel, sunburst, waterfall). It builds its own plot area, title and legend subtypes and picks a
 * default style from the first series' layout. Layout places the title first and then a
 * non-overlay legend, each cutting space from a shared rectangle; it then places any remaining
 * overlay element and hands what is left to the plot area. Import reads plotArea, title and legend
 * children, while ImportEx and ReadChartData fill _chartData with id-tagged data blocks that
 * GetChartData later looks up. Export either writes a relationship, a separate chartEx part and a
 * reference element, or writes the chartData, chart, fmtOvrs and spPr body, renumbering data ids
 * by position.
 */
using System;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using AutoShapeType = GrapeCity.Spreadsheet.Drawing.AutoShapeType;

namespace GrapeCity.Spreadsheet.Charts;

/// <summary>
/// Represents extended chart object which implement new chart type from Microsoft Excel 2016.
/// </summary>
internal sealed class ChartObjectEx : ChartObject
{
    /// <summary>
    /// Data blocks in document order. GetChartData searches them by id, and the body Export resets
    /// each block's id to its index, so ids read from a file become 0, 1, 2 and so on after an
    /// export.
    /// </summary>
    internal DynamicArray<ChartData> _chartData;

    /// <summary>
    /// Stays null until the FormatOverrides property is first read, so Export writes no fmtOvrs
    /// element for a chart that never touched it.
    /// </summary>
    private FormatOverrides _formatOverrides;

    /// <summary>
    /// Unscaled value. Layout multiplies it by the zoom and subtracts it from the chart size before
    /// taking 40% for the legend's candidate area.
    /// </summary>
    internal override double Padding => 7.5;

    public ChartObjectEx()
    {
        _chartData = new DynamicArray<ChartData>(0);
    }

    private protected override DrawingObject CreateInstance()
    {
        return new ChartObjectEx();
    }

    /// <summary>
    /// Empty override, so the base class's style color replacement does nothing for this chart
    /// kind.
    /// </summary>
    private protected override void ReplaceChartStyleColor()
    {
    }

    /// <summary>
    /// Creates the shape of the chart area.
    /// </summary>
    internal override ChartShape CreateChartShape()
    {
        // The parent must be a GraphicFrame; the cast throws for any other parent.
        var graphicFrame = (GraphicFrame)_parent;
        var spPr = graphicFrame.ShapeProperties;
        // Only non-empty frame properties are completed with style defaults; empty ones are passed
        // through as they are.
        if (spPr != null && !spPr.IsEmpty())
        {
            bool fillMissing = spPr._fill == null;
            bool lineMissing = spPr._lineProperties == null;
            if (fillMissing || lineMissing)
            {
                // A read-only instance is cloned before the missing fill or line is assigned. The
                // clone is used only for the returned shape and is not stored back on the frame.
                if (!spPr.Mutable)
                    spPr = spPr.Clone(true);

                // The chart style's chart-area fill and line are used first; the fixed colors
                // below apply only when the style has none.
                var styleSpPr = GetChartElementSpPr(ChartElement.ChartArea, null, null);
                if (fillMissing)
                    spPr._fill = styleSpPr._fill ?? new SolidColorBrush(SchemeColor.CreateArgbColor(-1));
                if (lineMissing)
                    spPr._lineProperties = styleSpPr._lineProperties ?? new GrapeCity.Drawing.Pen(SchemeColor.CreateArgbColor(unchecked((int)0xFFD9D9D9)), 1);
            }
        }
        // An unspecified shape type is drawn as a rectangle.
        return new ChartShape(spPr, spPr._autoShapeType == AutoShapeType.Unspecified ? AutoShapeType.Rectangle : spPr._autoShapeType);
    }

    /// <summary>
    /// Create default chart style.
    /// </summary>
    private protected override ChartStyle CreateDefaultStyle()
    {
        // Only the first flattened series decides the style, and its cast to SeriesEx throws if it
        // is another series type. Histogram and ParetoLine share one style, and any other layout
        // or an empty chart gets the fallback style.
        var series = PlotArea.GetSeriesFromFlattenIndex(0, out _);
        if (series != null)
        {
            switch (((SeriesEx)series).SeriesLayout)
            {
                case SeriesLayout.BoxWhisker:
                    return ChartStyle.Create(406);
                case SeriesLayout.Histogram:
                case SeriesLayout.ParetoLine:
                    return ChartStyle.Create(366);
                case SeriesLayout.Funnel:
                    return ChartStyle.Create(419);
                case SeriesLayout.Sunburst:
                    return ChartStyle.Create(381);
                case SeriesLayout.Waterfall:
                    return ChartStyle.Create(395);
            }
        }
        return ChartStyle.Create(410);
    }

    private protected override bool IsSupportDataTable()
    {
        return false;
    }

    #region OpenXml

    /// <summary>
    /// Returns the namespace uri.
    /// </summary>
    internal override string GetExportUri(ExportContext context)
    {
        // With no context, on clipboard export, or with no associated object, the chartex
        // namespace is returned; otherwise the associated object chooses it.
        if (context == null || context.Clipboard || AssociatedObject == null)
            return "http://schemas.microsoft.com/office/drawing/2014/chartex";
        else
            return AssociatedObject.GetExportUri(context);
    }

    /// <summary>
    /// Always reports alternate-content support, with a fixed prefix and namespace.
    /// </summary>
    internal override bool IsAlternatingContentSupported(out string nsPrefix, out string @namespace)
    {
        nsPrefix = "cx1";
        @namespace = "http://schemas.microsoft.com/office/drawing/2014/chartex";

        return true;
    }

    #endregion OpenXml

    /// <summary>
    /// Assumes the plot area was created by CreatePlotArea or Import, both of which make a
    /// PlotAreaEx.
    /// </summary>
    internal PlotAreaEx PlotArea => (PlotAreaEx)_plotArea;

    /// <summary>
    /// Gets the object that allows you to set the formatting of individual data points.
    /// </summary>
    internal FormatOverrides FormatOverrides => _formatOverrides ?? (_formatOverrides = new FormatOverrides());

    private protected override PlotArea CreatePlotArea()
    {
        return new PlotAreaEx();
    }

    private protected override Title CreateTitle()
    {
        return new ChartTitleEx();
    }

    private protected override Legend CreateLegend()
    {
        return new LegendEx(this);
    }

    /// <summary>
    /// Axes are rebuilt only when the series has no axis (-1) or the plot area has no category
    /// axis. After a rebuild, a series without an axis is bound to the value axis; if there is
    /// none, it keeps -1.
    /// </summary>
    internal void ReinitAxis(SeriesEx series)
    {
        var plotArea = PlotArea;
        if (series.AxisId == -1 || plotArea.GetCategoryAxis() == null)
        {
            ChartHelper.ReinitAxes(Worksheet.Workbook, this, new[] { GetChartType() });
            if (series.AxisId == -1)
            {
                var valueAxis = plotArea.GetValueAxis();
                if (valueAxis != null)
                    series.AxisId = valueAxis.Id;
            }
        }
    }

    /// <summary>
    /// Linear scan over the first _size entries. When ids repeat, the first match wins; if nothing
    /// matches, the result is null.
    /// </summary>
    internal ChartData GetChartData(uint dataId)
    {
        var pa = _chartData._innerArray;
        for (int i = 0, len = _chartData._size; i < len; i++)
        {
            if (pa[i]._id == dataId)
                return pa[i];
        }
        return null;
    }

    /// <summary>
    /// A compatible type is changed in place and this same object is returned. Only a plot area
    /// holding exactly one chart is converted, but the selection is cleared in every compatible
    /// case.
    /// </summary>
    internal override ChartObject ChangeChartType(ChartType chartType, ChartType oldType)
    {
        if (ChartHelper.IsCompatibleChartType(this, chartType))
        {
            var plotArea = PlotArea;
            int chartCount = plotArea.ChartCount;
            if (chartCount == 1)
            {
                var chart = plotArea.GetChart(0);
                // The gap width is read before the axes are rebuilt and the type changes, then
                // restored afterwards. A negative reading skips the restore.
                int originalGapWidth = chart.GetGapWidth(this);
                ChartHelper.ReinitAxes(Worksheet.Workbook, this, new[] { chartType });
                chart.ChangeTo(this, chartType);
                if (originalGapWidth >= 0)
                    chart.SetGapWidth(this, originalGapWidth);
            }
            SelectedElement = null;
            return this;
        }

        // An incompatible type is handed to the base implementation.
        return base.ChangeChartType(chartType, oldType);
    }

    /// <summary>
    /// Return <see cref="Position"/> of the axis.
    /// </summary>
    internal override Position GetDisplayPosition(ChartPaintingContext context, Axis axis)
    {
        // Only Position.None is resolved here. A category axis goes to the bottom, or to the left
        // when chart 0's first series is a funnel. Any other axis goes left if it is primary and
        // right otherwise.
        if (axis.Position == Position.None)
        {
            if (axis is CategoryAxisEx)
            {
                var firstSeries = (SeriesEx)PlotArea.GetChart(0).GetGenericSeries(0);
                if (firstSeries.SeriesLayout != SeriesLayout.Funnel)
                    return Position.Bottom;
                else
                    return Position.Left;
            }
            if (!PlotArea.IsPrimaryAxis(axis))
                return Position.Right;
            else
                return Position.Left;
        }
        return base.GetDisplayPosition(context, axis);
    }

    /// <summary>
    /// Worked legend sizing: for a 400x300 chart at zoom 1, padding is 7.5. A Right legend is
    /// measured within width round((400 - 7.5) * 0.4) = 157, and a Top legend within height
    /// round((300 - 7.5) * 0.4) = 117.
    /// </summary>
    private protected override void Layout(ChartPaintingContext context, GrapeCity.Drawing.IDrawingContext drawingContext, Workbook workbook)
    {
        const double MARGIN = 7.5;
        Size titleSize = Size.Empty;
        Size legendSize;
        double zoom = Utils.ZoomScaleIncludeDpi(drawingContext);
        var chartSize = context.ChartSize;
        var rect = new Rectangle(new Point(), chartSize);
        double padding = Padding * zoom;
        // An invalid or empty chart size clears all three rectangles and skips plot area layout
        // entirely.
        if (rect.IsInvalid || rect.IsEmpty)
        {
            context.PlotAreaRect = context.LegendRect = context.TitleRect = Rectangle.Empty;
            return;
        }

        var mainRect = rect;
        var drawing = context.Worksheet.Drawing;
        // Get the title's actual area size.
        var title = (TitleEx)_title;
        if (title != null)
        {
            // The title is measured against the full chart, before the legend takes any space.
            titleSize = context.ChartShape.TitleShape.GetAutoSize(drawingContext, drawing, rect.Size);
        }

        var legend = (LegendEx)_legend;
        if (legend != null)
        {
            var tmp = rect;
            switch (legend.Position)
            {
                case Position.Left:
                case Position.Right:
                    tmp.Width = Math.Round((rect.Width - padding) * 0.4, MidpointRounding.AwayFromZero);
                    break;
                default:
                    tmp.Height = Math.Round((rect.Height - padding) * 0.4, MidpointRounding.AwayFromZero);
                    break;
            }

            LegendShape legendShape = context.ChartShape.LegendShape;
            // A legend without a shape is treated as absent from here on: it is neither placed nor
            // laid out.
            if (legendShape != null)
            {
                // A non-positive candidate area gives the legend an empty size, but a non-overlay
                // legend is still aligned below with zero size.
                if (tmp.Width > 0 && tmp.Height > 0)
                {
                    legendSize = legendShape.PreferredSize =
                        legendShape.GetAutoSize(drawingContext, drawing, tmp.Size);
                }
                else
                {
                    legendSize = Size.Empty;
                }
            }
            else
            {
                legendSize = Size.Empty;
                legend = null;
            }
        }
        else
        {
            legendSize = Size.Empty;
        }

        if (title != null)
        {
            // When the title is not an overlay, this call shrinks rect by the title's extent plus
            // margin.
            context.TitleRect = AlignElement(ref rect, titleSize, MARGIN * zoom, title.Position, title.Alignment, title.Overlay);
            ChartElementShape titleShape = context.ChartShape.TitleShape;
            titleShape.BoundsCore = context.TitleRect.RelativeToSize(chartSize);

            // If a non-overlay title with a real size used up the whole area (AlignElement set
            // rect to Empty), the plot and legend rectangles are cleared and layout stops.
            bool titleObscuresPlot = !title.Overlay && !(titleSize.IsEmpty);
            if (titleObscuresPlot && rect.IsEmpty)
            {
                context.PlotAreaRect = context.LegendRect = Rectangle.Empty;
                return;
            }
        }

        // A non-overlay legend takes its space from whatever the title left.
        if (legend != null && !legend.Overlay)
        {
            context.LegendRect = AlignElement(ref rect, legendSize, MARGIN * zoom, legend.Position, legend.Alignment, legend.Overlay);
            LegendShape legendShape = context.ChartShape.LegendShape;
            legendShape.Layout(context, drawingContext, context.LegendRect);
            legendShape.BoundsCore = context.LegendRect.RelativeToSize(chartSize);
        }

        // Overlay placements never shrink rect, so this is also the rectangle finally given to the
        // plot area.
        context.AutoPlotAreaRect = rect;

        // When exactly one of title and legend is an overlay, that element is positioned here
        // against the rect left by the other. An overlay title is therefore recomputed inside the
        // region below or beside the legend, rather than over the whole chart.
        if (title != null && legend != null && title.Overlay != legend.Overlay)
        {
            if (title.Overlay)
            {
                context.TitleRect = AlignElement(ref rect, titleSize, MARGIN * zoom, title.Position, title.Alignment, title.Overlay);
                ChartElementShape titleShape = context.ChartShape.TitleShape;
                titleShape.BoundsCore = context.TitleRect.RelativeToSize(chartSize);

            }
            else
            {
                context.LegendRect = AlignElement(ref rect, legendSize, MARGIN * zoom, legend.Position, legend.Alignment, legend.Overlay);
                LegendShape legendShape = context.ChartShape.LegendShape;
                legendShape.Layout(context, drawingContext, context.LegendRect);
                legendShape.BoundsCore = context.LegendRect.RelativeToSize(chartSize);
            }
        }

        // The plot area receives whatever space remains after the non-overlay title and legend.
        _plotArea.Layout(context, drawingContext, rect);
    }

    /// <summary>
    /// Worked example: rect (0,0)-(400,300), margin 7.5, element 100x20, Top and centered.
    /// clientRect.Top becomes 7.5, x = (400 - 100) / 2 = 150, y = 7.5, so the result is
    /// (150,7.5)-(250,27.5). Because it is not an overlay, rect becomes (0,27.5)-(400,300).
    /// </summary>
    private Rectangle AlignElement(ref Rectangle rect, Size elementSize, double margin, Position position, PositionAlignment align, bool overlay)
    {
        var clientRect = rect;

        // The margin is applied only on the side the element docks to; any other position leaves
        // clientRect unchanged.
        switch (position)
        {
            case Position.Top:
                clientRect.Top += margin;
                break;
            case Position.Bottom:
                clientRect.Bottom -= margin;
                break;
            case Position.Left:
                clientRect.Left += margin;
                break;
            case Position.Right:
                clientRect.Right -= margin;
                break;
        }

        double x;
        double y;
        if (position == Position.Bottom || position == Position.Top)
        {
            switch (align)
            {
                case PositionAlignment.Min:
                    x = clientRect.X;
                    break;
                case PositionAlignment.Max:
                    x = clientRect.Right - elementSize.Width;
                    break;
                default:
                    x = clientRect.X + (clientRect.Width - elementSize.Width) / 2;
                    break;
            }
            y = position == Position.Top ? clientRect.Y : clientRect.Bottom - elementSize.Height;
        }
        else
        {
            // For Left and Right, Min alignment also offsets y by the margin, whereas Max and
            // centered use clientRect directly.
            switch (align)
            {
                case PositionAlignment.Min:
                    y = clientRect.Y + margin;
                    break;
                case PositionAlignment.Max:
                    y = clientRect.Bottom - elementSize.Height;
                    break;
                default:
                    y = clientRect.Y + (clientRect.Height - elementSize.Height) / 2;
                    break;
            }
            x = position == Position.Left ? clientRect.X : clientRect.Right - elementSize.Width;
        }

        var result = new Rectangle(x, y, x + elementSize.Width, y + elementSize.Height);
        // Clamps the element's top-left so it never starts beyond rect's bottom or right edge.
        // Width and height are then taken from the clamped corner.
        result.Y = Math.Min(result.Y, rect.Bottom);
        result.X = Math.Min(result.X, rect.Right);

        // Overlay elements leave rect untouched. Otherwise the element's far edge becomes rect's
        // new edge, and the default branch treats any position other than Top, Bottom and Left as
        // Right.
        if (!overlay)
        {
            switch (position)
            {
                case Position.Top:
                    rect = new Rectangle(rect.X, result.Bottom, rect.Right, rect.Bottom);
                    break;
                case Position.Bottom:
                    rect = new Rectangle(rect.X, rect.Y, rect.Right, result.Top);
                    break;
                case Position.Left:
                    rect = new Rectangle(result.Right, rect.Y, rect.Right, rect.Bottom);
                    break;
                default:
                    rect = new Rectangle(rect.X, rect.Y, result.Left, rect.Bottom);
                    break;
            }
            // A negative leftover width or height collapses rect to Empty, which Layout checks
            // after placing the title.
            if (rect.Width < 0 || rect.Height < 0)
                rect = Rectangle.Empty;
        }
        return result;
    }

    /// <summary>
    /// Reads child elements until the first EndElement, which ends the loop only at the parent's
    /// closing tag if each child's Import has read through its own end tag. A repeated plotArea,
    /// title or legend replaces the earlier instance, and unknown children are skipped.
    /// </summary>
    internal override void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
    {
        while (reader.Read())
        {
            var nodeType = reader.NodeType;
            switch (nodeType)
            {
                case XmlNodeType.Element:
                    { 
                        switch (reader.LocalName)
                        {
                            case "plotArea": // 21.2.2.145 plotArea (Plot Area)
                                _plotArea = new PlotAreaEx();
                                _plotArea.Import(reader, packagePart, context, this);
                                break;
                            case "title": // 21.2.2.197 title (Chart Title)
                                _title = new TitleEx();
                                _title.Import(reader, packagePart, context);
                                break;
                            case "legend": // 21.2.2.94 legend (Legend)
                                _legend = new LegendEx(this);
                                _legend.Import(reader, packagePart, context);
                                break;
                            default:
                                // No element was detected.
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                break;
                        }
                    }
                    break;

                case XmlNodeType.EndElement:
                    return;
            }
        }
    }

    /// <summary>
    /// Dispatches on the local name only, so any namespace prefix is accepted. Everything other
    /// than chartData is skipped.
    /// </summary>
    internal void ImportEx(XmlReader reader, PackagePart packagePart, ImportContext context)
    {
        var localName = reader.LocalName; // [Important]Prefix may be of other names in other schemas.
        switch (localName)
        {
            case "chartData":
                ReadChartData(reader, context);
                break;
            default:
                OpenXmlHelper.IgnoreReadingElement(reader);
                break;
        }
    }

    /// <summary>
    /// Each data element is appended in document order; duplicate ids are kept, and GetChartData
    /// later finds the first of them.
    /// </summary>
    private void ReadChartData(XmlReader reader, ImportContext context)
    {
        while (reader.Read())
        {
            var nodeType = reader.NodeType;
            switch (nodeType)
            {
                case XmlNodeType.Element:
                    var localName = reader.LocalName; // [Important]Prefix may be of other names in other schemas.
                    switch (localName)
                    {
                        case "data":
                            _chartData.Add(ReadData(reader));
                            break;
                        default:
                            // No element was detected.
                            OpenXmlHelper.IgnoreReadingElement(reader);
                            break;
                    }
                    break;

                case XmlNodeType.EndElement: // Reached the closing tag of <chartData> element.
                    return;
            }
        }
    }

    private ChartData ReadData(XmlReader reader)
    {
        // The id attribute is required: uint.Parse throws if it is missing, non-numeric, negative
        // or too large for a uint.
        var id = uint.Parse(reader.GetAttribute(Consts.id), SpreadsheetHelper.InvariantCultureInfo);

        var chartData = new ChartData(this, id);
        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    var localName = reader.LocalName; // [Important]Prefix may be of other names in other schemas.
                    switch (localName)
                    {
                        case "numDim":
                            // Dimensions are created with an unknown formula direction and added
                            // in the order they appear.
                            var numDim = new NumericDimension(FormulaDirection.Unknown);
                            numDim.Import(reader);
                            chartData.Add(numDim);
                            break;
                        case "strDim":
                            var strDim = new StringDimension(FormulaDirection.Unknown);
                            strDim.Import(reader);
                            chartData.Add(strDim);
                            break;
                        default:
                            // No element was detected.
                            OpenXmlHelper.IgnoreReadingElement(reader);
                            break;
                    }
                    break;

                case XmlNodeType.EndElement: // Reached the closing tag of <data> element.
                    return chartData;
            }
        }
        return chartData;
    }

    /// <summary>
    /// Prefix for the drawing-level reference element that points to the separate chartEx part.
    /// </summary>
    const string PREFIX = "cx";

    /// <summary>
    /// Worked example: with rId 3 and exported chart number 2, the relationship is "rId3" to
    /// "../charts/chartEx2.xml", and the caller's counter advances to 4.
    /// </summary>
    internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, ref int rId, bool isRootShape, string drawingPrefix)
    {
        // When an associated object exists, no chartEx part or reference is written here; only the
        // user shapes below are exported.
        bool hasAssociatedShape = this.AssociatedObject != null;
        if (!hasAssociatedShape)
        {
            var culture = SpreadsheetHelper.InvariantCultureInfo;
            string rIdString = "rId" + rId.ToString(culture);
            rId++;

            string excelChartIdString = context.RequestExportedChartId().ToString(culture);
            packagePart.CreateRelationship("../charts/chartEx" + excelChartIdString + ".xml", GrapeCity.IO.Packaging.TargetMode.Internal, "http://schemas.microsoft.com/office/2014/relationships/chartEx", rIdString);
            string contentType = "application/vnd.ms-office.chartex+xml";
            string chartExName = "/xl/charts/chartEx" + excelChartIdString + ".xml";
            if (context.Clipboard)
                chartExName = "/clipboard/charts/chartEx" + excelChartIdString + ".xml";
            var chartExPart = packagePart.Package.CreatePart(new Uri(chartExName, UriKind.Relative), contentType, CompressionOption.Normal);
            var chartWriter = context.ExcelPackageWriter.GetExplicitPackagePartWriter<ChartExWriter>();
            // A fresh chart export context is set only while the part is written and cleared right
            // after, so it is not carried into the style parts or other charts.
            context.ChartContext = new ChartExportContext(this.ColorStyle);
            int rChartId = 1;
            chartWriter.SaveInternal(this, chartExPart, context, ref rChartId);
            context.ChartContext = null;

            writer.WriteStartElement(PREFIX, Consts.chart, "http://schemas.microsoft.com/office/drawing/2014/chartex");
            writer.WriteAttributeString("r", Consts.id, "http://schemas.openxmlformats.org/officeDocument/2006/relationships", rIdString);
            writer.WriteEndElement(); // End of <chart> element
            // Style parts continue numbering from rChartId as left by the chart part writer, and
            // they are related to the new chartEx part.
            ExportStyleParts(context, ref rChartId, excelChartIdString, chartExPart);
        }

        ExportUserShapes(writer, packagePart, context, ref rId);
    }

    /// <summary>
    /// Writes, in order, chartData, then chart (title, plot area, legend), then fmtOvrs and finally
    /// the frame's spPr. Within each data block, string dimensions are written before numeric ones
    /// whatever order they were read in.
    /// </summary>
    internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = Consts.c)
    {
        var localData = _chartData._innerArray;

        // Export <chartData>
        writer.WriteStartElement(prefix, Consts.chartData, null); // <chartData>
        {
            for (uint i = 0, ii = (uint)_chartData._size; i < ii; i++)
            {
                writer.WriteStartElement(prefix, Consts.data, null); // <data>
                {
                    // Ids are overwritten with the block's index, so any element that referenced
                    // an old id must be resolved before this export.
                    localData[i]._id = i;
                    writer.WriteAttributeString(Consts.id, localData[i]._id.ToString(SpreadsheetHelper.InvariantCultureInfo));

                    foreach (var strDim in localData[i].GetStringDimensionEnumerable())
                    {
                        strDim.Export(writer, packagePart, context, prefix);
                    }

                    foreach (var numDim in localData[i].GetNumericDimensionEnumerable())
                    {
                        numDim.Export(writer, packagePart, context, prefix);
                    }
                }
                writer.WriteEndElement(); // </data>
            }
        }
        writer.WriteEndElement(); // </chartData>

        writer.WriteStartElement(prefix, Consts.chart, null);
        {
            _title?.Export(writer, packagePart, context, parent, ref rImageId, prefix, Consts.title);
            _plotArea?.Export(writer, packagePart, context, parent, ref rImageId, prefix);
            _legend?.Export(writer, packagePart, context, parent, prefix);
        }
        writer.WriteEndElement();

        // Export <fmtOvrs>
        if (_formatOverrides != null && _formatOverrides.IsAvailable())
        {
            writer.WriteStartElement(prefix, Consts.fmtOvrs, null); // <fmtOvrs>
            {
                foreach (var pair in _formatOverrides)
                {
                    var (idx, shapeProperties) = pair;
                    writer.WriteStartElement(prefix, Consts.fmtOvr, null); // <fmtOvr>
                    {
                        writer.WriteAttributeString(OpenXmlAttributes.idx, idx.ToString(SpreadsheetHelper.InvariantCultureInfo));
                        shapeProperties.Export(writer, packagePart, context, ref rImageId, parent, false, Consts.spPr, prefix);
                    }
                    writer.WriteEndElement(); // </fmtOvr>
                }
            }
            writer.WriteEndElement(); // </fmtOvrs>
        }
        // The frame's shape properties are written only when non-empty.
        if (!parent.ShapeProperties.IsEmpty())
        {
            parent.ShapeProperties.Export(writer, packagePart, context, ref rImageId, parent,
                false, Consts.spPr, prefix);
        }
    }

    /// <summary>
    /// Initializes chart object to default layout.
    /// </summary>
    /// <param name="workbook"><see cref="Workbook"/> instance.</param>
    /// <param name="addTitle">Whether to add title.</param>
    /// <param name="addLegend">Whether to add legend.</param>
    internal override void Initialize(Workbook workbook, bool addTitle, bool addLegend, bool? rAngAx, int rotX, int rotY, int perspective)
    {
        // Delegates to the shared initializer, passing this object as the chart to set up.
        InitializeChart(this, workbook, addTitle, addLegend, rAngAx, rotX, rotY, perspective);
    }

    /// <summary>
    /// Unless only custom settings are to be kept, null is returned without consulting the base.
    /// </summary>
    internal override ShapeProperties ClearToMatchStyle(ShapeProperties spPr, ChartElement element, bool keepCustomSettingsOnly, bool returnNullIfMatch, Chart chart, bool acceptRGB)
    {
        if (keepCustomSettingsOnly)
            return base.ClearToMatchStyle(spPr, element, keepCustomSettingsOnly, returnNullIfMatch, chart, acceptRGB);
        return null;
    }

    /// <summary>
    /// Same rule as the shape-properties overload: null unless only custom settings are kept.
    /// </summary>
    internal override TextDocument ClearToMatchStyle(TextDocument txPr, ChartElement element, bool keepCustomSettingsOnly)
    {
        if (keepCustomSettingsOnly)
            return base.ClearToMatchStyle(txPr, element, keepCustomSettingsOnly);
        return null;
    }

    /// <summary>
    /// Gets an instance of spPr for <see cref="GraphicFrame"/>
    /// </summary>
    internal override ShapeProperties GetAppliedChartStyleGraphicFrame()
    {
        // The base style is applied only when the frame has non-empty properties; otherwise the
        // shared empty instance is returned.
        var graphicFrame = (GraphicFrame)_parent;
        var spPr = graphicFrame.ShapeProperties;
        if (spPr != null && !spPr.IsEmpty())
            return base.GetAppliedChartStyleGraphicFrame();

        return ShapeProperties.Empty;
    }

    /// <summary>
    /// Finds the chart that holds the series and asks it; the cast assumes that chart is a ChartEx.
    /// </summary>
    internal bool HasParetoLine(SeriesEx series)
    {
        var chart = (ChartEx)_plotArea.GetChartFromSeries(series, out _);
        return chart.HasParetoLine();
    }

    /// <summary>
    /// Returns the given default format unchanged, with no chart-specific adjustment.
    /// </summary>
    internal override TextFormat GetDefaultEndParagraphFormat(TextFormat defaultTextFormat)
    {
        return defaultTextFormat;
    }
}
