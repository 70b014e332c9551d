/*
 * Models a chart legend: where it sits, whether it overlaps the plot, its manual layout, its
 * fill/line and text formatting, and a sorted list of per-item overrides. Import and Export read
 * and write the legend element of Open XML chart markup, routing nested elements to the readers
 * and writers of each part. Paint turns the plot area's legend items into a shape tree in two
 * passes: the first resolves text, line height, symbol size and colour index per item, and the
 * second builds one entry shape per kept item under a shared container. The static helpers measure
 * entries and build symbol and label shapes, and they are also callable with a data-table flag.
 * Virtual hooks let subclasses filter items, hide symbols and create their own instance type when
 * cloning.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet.Charts.Drawing;
    using GrapeCity.Spreadsheet.IO.OpenXml;
    using GrapeCity.CalcEngine;
    using GrapeCity.Drawing;
    using System;
    using System.Xml;

    internal class Legend
    {
        /// <summary>
        /// Together with _align this encodes LegendPosition; TopRight is stored as Right plus Min
        /// alignment.
        /// </summary>
        private protected Position _position;
        private protected PositionAlignment _align;
        /// <summary>
        /// Per-entry overrides kept sorted by LegendEntry.Index; GetLegendEntry, AddLegendEntry and
        /// RemoveLegendEntry binary-search on that order, and Paint looks entries up by the item
        /// index.
        /// </summary>
        private DynamicArray<LegendEntry> _legendEntries;
        /// <summary>
        /// Exported only when non-null; Clone copies this reference to the clone rather than
        /// cloning the layout.
        /// </summary>
        internal ManualLayout _layout;
        /// <summary>
        /// Always written on export; on import the val attribute is read with false as the
        /// fallback.
        /// </summary>
        private protected bool _overlay;
        /// <summary>
        /// Null means no explicit legend fill/line; Paint then takes the chart style's legend shape
        /// style.
        /// </summary>
        private protected ShapeProperties _spPr;
        /// <summary>
        /// Explicit legend text formatting; Paint merges it with the chart area text format before
        /// building entry texts.
        /// </summary>
        private protected TextDocument _txPr;
        /// <summary>
        /// Owner whose plot area supplies item counts, series and entry text; CreateInstance reuses
        /// it when a clone gets no new owner.
        /// </summary>
        private ChartObject _chartObj;

        /// <summary>
        /// Position and alignment keep their default values until Initialize, Import or a property
        /// setter assigns them.
        /// </summary>
        public Legend(ChartObject chartObj)
        {
            this._chartObj = chartObj;
            this._legendEntries = new DynamicArray<LegendEntry>(0);
        }

        internal ShapeProperties ShapeProperties
        {
            get { return this._spPr; }
            set { this._spPr = value; }
        }

        internal TextDocument TextDocument
        {
            get { return this._txPr; }
            set { this._txPr = value; }
        }

        internal Position Position
        {
            get { return this._position; }
            set { this._position = value; }
        }
        internal PositionAlignment Alignment
        {
            get { return this._align; }
            set { this._align = value; }
        }

        /// <summary>
        /// Folds the position/alignment pair into one enum value that Export writes as legendPos.
        /// </summary>
        internal LegendPosition LegendPosition
        {
            get
            {
                // Only Right with Min alignment maps to TopRight; every other pair maps by casting
                // the position, which converts by numeric value.
                if (this._position == Position.Right && this._align == PositionAlignment.Min)
                    return LegendPosition.TopRight;
                else
                    return (LegendPosition)this._position;
            }
            // Any value other than TopRight resets alignment to Center, so setting Right after
            // TopRight clears the Min alignment.
            set
            {
                if (value == LegendPosition.TopRight)
                {
                    this._position = Position.Right;
                    this._align = PositionAlignment.Min;
                }
                else
                {
                    this._position = (Position)value;
                    this._align = PositionAlignment.Center;
                }
            }
        }

        internal bool Overlay
        {
            get { return this._overlay; }
            set { this._overlay = value; }
        }

        /// <summary>
        /// Base count comes from the plot area; Paint uses the context overload below, which may
        /// replace it.
        /// </summary>
        internal virtual int GetItemCount()
        {
            return this._chartObj.PlotArea.GetLegendItemCount(this._chartObj);
        }

        /// <summary>
        /// For horizontal bar variants and ColumnFunnel the count comes from the value axis's major
        /// ticks, not from series; only the first chart's type is checked.
        /// </summary>
        internal int GetItemCount(ChartPaintingContext context)
        {
            Chart chart = _chartObj.PlotArea.GetChart(0);
            ChartType ctype = chart.GetChartType(this._chartObj);
            if (ctype == ChartType.HorizontalBar || ctype == ChartType.HorizontalStackedBar || ctype == ChartType.HorizontalPercentageStackedBar || ctype == ChartType.ColumnFunnel)
            {
                ChartAxisLayout axisLayout = context.GetAxisLayout(chart.ValueAxisId);
                // Example: if the last painted major tick is 4 and its scale value is 80 while the
                // axis maximum is 100, the count becomes 5 so the part above the last tick gets an
                // item too.
                int max = axisLayout.Axis.GetMajorPaintMax(context.Worksheet.Workbook, axisLayout);
                if (axisLayout.Axis.GetMajorScaleValue(context.Worksheet.Workbook, axisLayout, max) < axisLayout.Max)
                    max += 1;
                return max;
            }

            return GetItemCount();
        }

        /// <summary>
        /// Counts stored override entries, which is not the number of legend items painted.
        /// </summary>
        internal int EntryCount
        {
            get { return this._legendEntries._size; }
        }

        /// <summary>
        /// Indexes by position in the sorted override list, not by LegendEntry.Index;
        /// GetLegendEntry looks up by item index.
        /// </summary>
        internal LegendEntry this[int index]
        {
            get { return this._legendEntries._innerArray[index]; }
        }

        /// <summary>
        /// Linear scan for the override with a matching item index; a null result tells Paint to
        /// generate the entry text itself.
        /// </summary>
        internal virtual TextDocument GetLegendEntryTextDocument(ChartPaintingContext context, int index)
        {
            int nEntries = this._legendEntries._size;
            if (nEntries > 0)
            {
                LegendEntry[] legendEntries = this._legendEntries._innerArray;
                for (int i = 0; i < nEntries; i++)
                {
                    if (legendEntries[i].Index == index)
                        return legendEntries[i].Text;
                }
            }

            return null;
        }

        /// <summary>
        /// Reads child elements until the first end element, which is the legend's own because each
        /// nested element is consumed by its reader or skipped.
        /// </summary>
        internal virtual void Import(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case ChartTagNames.legendPos:
                                // Goes through the LegendPosition setter, so a TopRight value also
                                // sets Min alignment.
                                LegendPosition = reader.ReadLegendPosition();
                                break;
                            case ChartTagNames.legendEntry:
                                {
                                    var entry = new LegendEntry();
                                    entry.Import(reader, packagePart, context);
                                    // Entries are appended in document order with Add rather than
                                    // placed by binary search.
                                    this._legendEntries.Add(entry);
                                }
                                break;
                            case ChartTagNames.layout:
                                this._layout = reader.ReadManualLayout();
                                break;
                            case ChartTagNames.overlay:
                                this._overlay = reader.GetValAttributeAsBoolean(false);
                                break;
                            case Consts.spPr:
                                _spPr = new ShapeProperties(false);
                                _spPr.Import(reader, packagePart, context, null);
                                break;
                            case ChartTagNames.txPr:
                                _txPr = new TextDocument(true);
                                _txPr.ReadBody(reader, packagePart, context, context.Worksheet, false);
                                break;
                            default:
                                // Unrecognised children are skipped whole so the loop stays at the
                                // legend's depth.
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        /// <summary>
        /// Writes children in the CT_Legend schema order: legendPos, legendEntry items, layout,
        /// overlay, spPr, txPr.
        /// </summary>
        internal virtual void Export(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context, GraphicFrame parent, string prefix = Consts.c)
        {
            writer.WriteStartElement(prefix, ChartTagNames.legend, null);

            writer.WritePropertyWithVal(ChartTagNames.legendPos, this.LegendPosition.GetLegendPosition(), prefix);
            {
                for (int index = 0, size = _legendEntries._size; index < size; index++)
                {
                    var entry = this._legendEntries._innerArray[index];
                    entry.Export(writer, packagePart, context, parent, prefix);
                }
            }

            if (this._layout != null)
                this._layout.Export(writer, packagePart, context, parent, prefix);

            writer.WritePropertyWithVal(ChartTagNames.overlay, this._overlay, prefix);

            // A fresh blip id is requested before each of spPr and txPr and passed by reference to
            // their writers.
            int blipId = 0;
            if (this._spPr != null)
            {
                blipId = context.RequestExportedBlipId();
                this._spPr.Export(writer, packagePart, context, ref blipId, parent, true, Consts.spPr, prefix);
            }

            if (this._txPr != null)
            {
                blipId = context.RequestExportedBlipId();
                this._txPr.WriteBody(writer, packagePart, context, false, ref blipId, ChartTagNames.txPr, prefix, false);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns null when there are no items or every item is deleted or filtered out; otherwise
        /// a rectangle shape whose single child container holds one entry shape per kept item.
        /// </summary>
        internal LegendShape Paint(ChartPaintingContext context, IDrawingContext drawingContext)
        {
            int nItems = this.GetItemCount(context);
            if (nItems == 0)
                return null;

            var worksheet = context.Worksheet;
            var workbook = worksheet._workbook;
            var theme = workbook.Theme;
            var chartObject = context.ChartObject;
            var style = chartObject.Style;
            var spPr = style.GetShapeStyle(ChartElement.Legend, theme, this._spPr);
            // A missing or empty fill is replaced by the no-colour brush so the legend background
            // is explicitly unfilled.
            if (spPr._fill == null || spPr._fill == Brush.Empty)
                spPr = spPr.ReplaceFill(SolidColorBrush.NoColorBrush);
            double zoom = Spreadsheet.Utils.ZoomScaleIncludeDpi(drawingContext);
            // Line widths are scaled for zoom including DPI before the shape is built.
            spPr = ShapeProperties.GetLineAdjustedSpPr(spPr, zoom);
            var shape = new LegendShape(this, spPr, AutoShapeType.Rectangle);

            var txPr = chartObject.MergeAreaTextFormat(this._txPr, ChartElement.Legend);

            Size maxSymbolSize = Size.Empty;
            double maxWidth = 0.0;
            // Per item: entry shape properties, text document (null marks a skipped item), line
            // height, whether the symbol shows, colour vary index, data point index.
            var entries = new (ShapeProperties, TextDocument, double, bool, int, int)[nItems];
            Size boundedSize = new Size();
            // NaN marks "not measured yet"; the first item with generated text fills these and
            // later generated items reuse them.
            double leftTextPadding = double.NaN;
            double lineHeight = double.NaN;
            double symbolEntryPadding = 0.0;

            var pa = this._chartObj.PlotArea;
            int nSeries = pa.GetSeriesCount();
            int[] dataPointIndex = new int[nItems];
            // Filled with -1 and set only when GetLegendEntryText generates an item's text; the
            // second pass passes it in the trendLineIndex slot.
            ArrayHelper.Fill<int>(dataPointIndex, -1, 0, nItems);
            bool bLegendItemIncluded = false;
            bool reverse = false;

            // Reverse order and custom line-point detection are decided only when the plot area
            // holds a single chart.
            if (pa.ChartCount == 1)
            {
                var chart = pa.GetChart(0);
                reverse = chart.ShouldPaintReverseLegend(this._position);
                // If any custom data point of the only series has line settings, entry symbols are
                // sized with the line-chart symbol size.
                if (chart.Count == 1) // one series chart.
                {
                    var series = chart[0];
                    for (int i = 0, n = series.GetCustomDataPointCount(); i < n; i++)
                    {
                        if (series.HasLineDataPointSetting(context.ChartObject, chart, i))
                        {
                            bLegendItemIncluded = true;
                            break;
                        }
                    }
                }
            }

            string prevName = null;
            // varyIndex2 and prevName are state threaded through ShouldPaintLegend across items;
            // removedShownLegend counts symbol-less items so far.
            int varyIndex2 = -1;
            int removedShownLegend = 0;

            // i is display order; index is the item index, so entries stays keyed by item index
            // even when walking in reverse.
            for (int i = 0; i < nItems; i++)
            {
                int index = i;
                if (reverse)
                    index = nItems - i - 1;
                
                // The override entry is looked up by item index, so it matches in either walk
                // direction.
                var legendEntry = this.GetLegendEntry(index);
                if (legendEntry != null)
                {
                    if (legendEntry.Delete)
                    {
                        // A deleted override leaves a default tuple whose null text document makes
                        // the second pass skip the item.
                        entries[index] = default(ValueTuple<ShapeProperties, TextDocument, double, bool, int, int>);
                        continue;
                    }
                }

                // When no visible series owns the index, the first series of the first chart is
                // used in category mode, otherwise the chart owning the trendline entry.
                var series = pa.GetVisibleSeriesFromFlattenIndex(this._chartObj, index, out var chart, out int legendEntryIndex, true);
                if (series == null)
                {
                    if (pa.ShowCategoryInLegend(this._chartObj))
                    {
                        chart = pa.GetChart(0);
                        series = chart[0];
                    }
                    else
                    {
                        chart = pa.GetChartFromTrendlineLegendEntry(index, out var subIndex);
                    }
                }

                // Each entry gets its own unfilled shape properties sharing the legend's shape
                // style.
                var spPrPaint = new ShapeProperties(true);
                spPrPaint._shapeStyle = spPr._shapeStyle;
                spPrPaint._fill = SolidColorBrush.NoColorBrush;
                var txDoc = GetLegendEntryTextDocument(context, index);                
                // True when no override text exists, i.e. the text and formatting come from the
                // merged legend text format.
                bool isTextDocCreated = txDoc == null;
                // An override with empty text still keeps its formatting: it is cloned, merged
                // with the first paragraph's default format, then given the generated text.
                if (isTextDocCreated || String.IsNullOrEmpty(txDoc.Text))
                {
                    var text = pa.GetLegendEntryText(context, drawingContext, index, index, legendEntryIndex, out dataPointIndex[index]);
                    if (txDoc != null)
                    {                        
                        txDoc = txDoc.CloneDocument(true, true);
                        if (txPr.ParagraphCount != 0)
                            txDoc = txDoc.MergeDefaultFormat(txPr[0].DefaultFormat);
                    }
                    else
                    {
                        txDoc = txPr.CloneDocument(true, true);
                    }

                    txDoc = (txDoc ?? txPr).CloneDocument(true, true);
                    txDoc.Text = text;                    
                }
                else if (!txDoc.EditInPlace)
                    txDoc = txDoc.CloneDocument(true, true);

                string name = txDoc.Text;
                // Base hook always returns true, sets the vary index to the item index and the
                // data point index to -1.
                if (this.ShouldPaintLegend(name, index, ref varyIndex2, ref prevName, out var dataPointIndex_))
                {                    
                    prevName = name;

                    // A document without body properties gets new ones with wrapping on.
                    if (txDoc.BodyProperties == null)
                    {
                        var bodyProperies = new TextBodyProperties();
                        bodyProperies.WrapText = true;
                        txDoc.BodyProperties = bodyProperies;
                    }

                    // Zero top/bottom insets and middle anchoring centre the text on the symbol
                    // row.
                    txDoc.BodyProperties.InsetTop = txDoc.BodyProperties.InsetBottom = 0.0;
                    txDoc.BodyProperties.VerticalAnchor = VerticalAnchor.Middle;
                    // don't set to bottom. we use this property to size when the legend is bottom or top
                    txDoc.BodyProperties.HorizontalCenter = false;
                    Size symbolSize;
                    double leftPadding, lineHt;
                    // Override texts are measured each time since their font may differ; generated
                    // texts are measured only once.
                    if (!isTextDocCreated || double.IsNaN(lineHeight))
                    {
                        GetLegendEntrySettings(context, drawingContext, chart, series, false, txDoc, out symbolSize, out leftPadding, out lineHt, bLegendItemIncluded);
                        if (isTextDocCreated)
                        {
                            // The cached symbol bound is a square of the symbol height. Example:
                            // line height 16 gives side 8, padding 4, so with an 8-wide symbol
                            // leftPadding is 12 and symbolEntryPadding 4.
                            maxSymbolSize = new Size(symbolSize.Height, symbolSize.Height);
                            leftTextPadding = leftPadding;
                            lineHeight = lineHt;
                            symbolEntryPadding = leftTextPadding - symbolSize.Width;
                        }

                        // Entries without a series (trendlines) use the line-chart symbol size and
                        // keep the same symbol-to-text gap.
                        if (series == null)
                        {
                            symbolSize = LineChart.GetLegendSymbolSizeInternal(drawingContext, maxSymbolSize);
                            leftPadding = symbolSize.Width + symbolEntryPadding;
                        }
                    }
                    else
                    {
                        // Reuses the cached bound and gap so generated entries line up with the
                        // first measured one.
                        symbolSize = series != null ? chart.GetLegendSymbolSize(context, drawingContext, series, maxSymbolSize, false) : LineChart.GetLegendSymbolSizeInternal(drawingContext, maxSymbolSize);
                        leftPadding = symbolSize.Width + symbolEntryPadding;
                        lineHt = lineHeight;
                    }

                    bool isShownLegendSymbol = ShownLegendSymbol(context, index);
                    // maxWidth becomes every entry's left text padding, so all labels start at the
                    // same x.
                    if (maxWidth < leftPadding)
                        maxWidth = leftPadding;
                    // boundedSize holds the widest symbol among entries that show one; it is
                    // handed to every such entry.
                    if (isShownLegendSymbol && boundedSize.Width < symbolSize.Width)
                        boundedSize = symbolSize;

                    if (!isShownLegendSymbol)
                    {
                        // Example: items 0–2 with item 1's symbol hidden get vary indexes 0, 0 and
                        // 1, keeping colours consecutive.
                        removedShownLegend++;
                    }
                    entries[index] = (spPrPaint, txDoc, lineHt, isShownLegendSymbol, varyIndex2 - removedShownLegend, dataPointIndex_);
                }
            }

            var legendEntrySetsContainer = new ChartElementShape(ChartElement.None);
            // The container is given unit-square bounds.
            legendEntrySetsContainer.BoundsCore = Rectangle.UnitSquare;
            shape.AddChild(legendEntrySetsContainer, -1);

            for (int i = 0; i < nItems; i++)
            {
                int index = reverse ? nItems - i - 1 : i;
                var entry = entries[index];
                // Null text document means the item was deleted or filtered out in the first pass.
                if (entry.Item2 == null)
                    continue;

                var entryShape = PaintLegendEntry(
                    context, drawingContext, index, entry.Item5, entry.Item1, entry.Item2, maxWidth,
                    entry.Item4 ? boundedSize : Size.Empty, false, dataPointIndex[index], entry.Item6);
                entryShape.LineHeight = entry.Item3;
                if (!entry.Item4)
                    entryShape.MinHeight = boundedSize.Height;
                
                legendEntrySetsContainer.AddChild(entryShape, -1);
            }

            // Every item may have been skipped, in which case no legend is painted.
            if (legendEntrySetsContainer.ChildCount == 0)
                return null;

            // Padding is half the symbol height rounded up, e.g. a height of 9 gives 5.
            shape.Padding = Math.Ceiling(boundedSize.Height * 0.5);
            return shape;
        }

        /// <summary>
        /// Hook for subclasses that merge or drop items; the base keeps every item.
        /// </summary>
        private protected virtual bool ShouldPaintLegend(string name, int legendIndex, ref int varyIndex, ref string prevName, out int dataPointIndex)
        {
            varyIndex = legendIndex;
            dataPointIndex = -1;
            return true;
        }

        /// <summary>
        /// Hook for subclasses that hide an item's symbol; the base shows all.
        /// </summary>
        private protected virtual bool ShownLegendSymbol(ChartPaintingContext context, int i)
        {
            return true;
        }
        /// <summary>
        /// Symbol side length as a fraction of the measured line height.
        /// </summary>
        internal const double SQUARE_RATIO = 0.5;

        /// <summary>
        /// Measures one line of text and derives the symbol size and the left inset where the label
        /// starts. Non-empty text is measured on a clone set to a single character; an empty
        /// document is measured as it is, with missing body properties added and its insets zeroed.
        /// </summary>
        internal static void GetLegendEntrySettings(ChartPaintingContext context, IDrawingContext drawingContext, Chart chart, Series series, bool includeTrendline, TextDocument txDoc, out Size symbolSize, out double leftTextPadding, out double lineHeight, bool includeCustomLinePoint = false)
        {
            double zoom = Spreadsheet.Utils.ZoomScaleIncludeDpi(drawingContext);
            if (!string.IsNullOrEmpty((txDoc).Text))
            {
                txDoc = txDoc.Clone();
                txDoc[0].EndParagraphFormat = null;
                (txDoc).Text = "c"; // calculate default size
            }
            else if (txDoc.BodyProperties == null)
                txDoc.BodyProperties = new TextBodyProperties();
            
            var bodyProperties = txDoc.BodyProperties;

            bodyProperties.InsetRight = bodyProperties.InsetBottom = bodyProperties.InsetTop = bodyProperties.InsetLeft = 0.0;
            var book = context.Worksheet.Workbook;
            var spPr = context.ChartObject.Style.GetChartElementSpPr(ChartElement.Legend, book.Theme, true);
            var font = ShapeProperties.GetDefaultFont(book, spPr);
            // Font comes from the chart style's legend shape properties, and the measured height
            // becomes lineHeight.
            var getLineHeightSize = drawingContext.MeasureText(txDoc, font, new Size(-10000, -10000), true);
            lineHeight = getLineHeightSize.Height;
            var long_side = lineHeight * SQUARE_RATIO;
            // Example: line height 15 gives side 7.5 and padding Math.Round(3.75) = 4; with a
            // 7.5-wide symbol the text inset is 11.5.
            double entry_padding_width = Math.Round(long_side * 0.5, MidpointRounding.AwayFromZero);
            symbolSize = includeCustomLinePoint ? LineChart.GetLegendSymbolSizeInternal(drawingContext, new Size(long_side, long_side)) : chart.GetLegendSymbolSize(context, drawingContext, series, new Size(long_side, long_side), includeTrendline);
            leftTextPadding = entry_padding_width + symbolSize.Width;
        }

        /// <summary>
        /// Resolves the symbol's shape properties, then builds the symbol (only for a positive
        /// size) and the label. In category mode the data point index defaults to the item index;
        /// otherwise a visible series gets vary-colour properties and a missing one falls back to
        /// trendline properties.
        /// </summary>
        internal static LegendEntryShape PaintLegendEntry(
            ChartPaintingContext context, IDrawingContext drawingContext, int legendEntryIndex,
            int varyIndex, ShapeProperties entrySpPr, TextDocument txDoc, double leftTextPadding, Size symbolSize,
            bool isDataTable = false, int trendLineIndex = -1, int dataPointIndex = -1)
        {
            int index = legendEntryIndex;
            Chart chart;
            Series series;
            ShapeProperties spPrPaint;

            var chartObj = context.ChartObject;
            var pa = chartObj.PlotArea;

            if (pa.ShowCategoryInLegend(chartObj))
            {
                if (dataPointIndex < 0)
                    dataPointIndex = index;

                series = pa.GetSeriesOwnerOfLegend(legendEntryIndex);
                chart = pa.GetChartOwnerOfLegend();
                spPrPaint = GetCategoryLegendSymbolSpPr(context, chart, series, index, varyIndex, dataPointIndex);
            }
            else
            {
                series = pa.GetVisibleSeriesFromFlattenIndex(chartObj, index, out chart, out int subIndex, true);
                if (series != null)
                {
                    // subIndex from the flatten lookup is subtracted to get the entry index passed
                    // to GetSeriesFromLegendEntryIndex.
                    int seriesIndex = index - subIndex;
                    (series, int varyColorsEndIndex) = chart.GetSeriesFromLegendEntryIndex(chartObj, seriesIndex);                    
                    var varyColorCount = pa.GetLegendVaryColorCount();
                    var varyColorIndex = pa.GetLegendVaryColorIndex(chart, varyColorsEndIndex, varyIndex);
                    spPrPaint = GetLegendSymbolSpPr(context, chart, series, varyColorCount, varyColorIndex);
                }
                else
                {
                    chart = pa.GetChartFromTrendlineLegendEntry(index, out var subIndex2);
                    spPrPaint = chart.GetTrendlineSpPr(context, subIndex2);
                    spPrPaint = chart.GetLegendEntrySpPr(context, spPrPaint, null, dataPointIndex);
                }
            }

            var entry = new LegendEntryShape(entrySpPr, index, isDataTable, trendLineIndex);
            if (symbolSize.Width > 0 && symbolSize.Height > 0)
            {
                entry.SymbolShape = PaintLegendSymbol(context, drawingContext, chart, series, dataPointIndex, spPrPaint, symbolSize);
                entry.SymbolWidth = symbolSize.Width;
            }

            var bodyProperties = txDoc.BodyProperties;
            // Body properties are replaced by a clone, so the insets and anchor written below go
            // to the clone.
            if (bodyProperties == null)
                txDoc.BodyProperties = bodyProperties = new TextBodyProperties();
            else
                txDoc.BodyProperties = bodyProperties = bodyProperties.Clone();
            bodyProperties.InsetLeft = leftTextPadding;
            bodyProperties.InsetRight = 1.0;
            bodyProperties.VerticalAnchor = VerticalAnchor.Middle;

            // Vertical text becomes a 90-degree rotation, which PaintLegendLabel then moves onto
            // the label's transform.
            if (bodyProperties.VerticalText == TextOrientation.Vertical)
                bodyProperties.Rotation = 90.0;

            // Label width is the chart width less the symbol width, never negative.
            var labelWidth = Math.Max(0.0, context.ChartSize.Width - entry.SymbolWidth);

            entry.LabelShape = PaintLegendLabel(context, drawingContext, entrySpPr, txDoc, labelWidth);
            return entry;
        }

        /// <summary>
        /// Starts from the chart's default legend properties for the vary index, then applies
        /// overrides for the data point; the source data point index is used when none is given.
        /// </summary>
        internal static ShapeProperties GetCategoryLegendSymbolSpPr(ChartPaintingContext context, Chart chart, Series series, int legendEntryIndex, int varyIndex, int dataPointIndex = -1)
        {
            if (dataPointIndex < 0)
                dataPointIndex = series.GetSourceDataPointIndex(legendEntryIndex);

            var spPr = chart.GetDefaultLegendSpPr(context, series, varyIndex);
            spPr = chart.GetLegendEntrySpPr(context, spPr, series, dataPointIndex);
            
            // Immutable properties are cloned before effects are cleared so shared style objects
            // stay unchanged.
            if (!spPr.Mutable)
                spPr = spPr.Clone(true);

            // Reset Effects of Spec when drawing Legend
            spPr._effects.Clear();
            // Clearing effects and zeroing the effect reference drops both explicit and
            // style-referenced effects from legend symbols.
            spPr._shapeStyle._effectRef._idx = 0;

            return spPr;
        }

        /// <summary>
        /// Series-mode variant: properties come from the series' data-point formatting for the
        /// given vary colour, then legend-entry overrides.
        /// </summary>
        internal static ShapeProperties GetLegendSymbolSpPr(ChartPaintingContext context, Chart chart, Series series, int varyColorCount, int varyColorIndex)
        {
            var spPr = chart.GetDataPointSpPr(context, series, null, -1, varyColorCount, varyColorIndex, true);
            spPr = chart.GetLegendEntrySpPr(context, spPr, series);

            if (!spPr.Mutable)
            {
                spPr = spPr.Clone(true);
            }

            // Reset Effects of Spec when drawing Legend
            spPr._effects.Clear();
            spPr._shapeStyle._effectRef._idx = 0;

            return spPr;
        }

        /// <summary>
        /// Rotation is moved from the text body to the shape transform and zeroed on the body.
        /// </summary>
        private static LegendEntryLabelShape PaintLegendLabel(ChartPaintingContext context, IDrawingContext drawingContext, ShapeProperties spPr, TextDocument txDoc, double limitWidth)
        {
            var textLabel = new LegendEntryLabelShape(spPr, AutoShapeType.Custom);
            textLabel._txBody = txDoc;
            if (!txDoc.BodyProperties.IsRotationUnset && !double.IsNaN(txDoc.BodyProperties.Rotation))
            {
                textLabel.ShapeProperties._transform2D.Rotation = txDoc.BodyProperties.Rotation;
                txDoc.BodyProperties.Rotation = 0;
            }

            textLabel.BoundsCore = Rectangle.UnitSquare;
            return textLabel;
        }        

        /// <summary>
        /// Gives the symbol origin-based bounds of the given size; the chart paints series symbols,
        /// falling back to a plain rectangle, while series-less entries get a line symbol.
        /// </summary>
        internal static ChartElementShape PaintLegendSymbol(ChartPaintingContext context, IDrawingContext drawingContext, Chart chart, Series series, int dataPointIndex, ShapeProperties spPr, Size symbolSize)
        {
            var pa = context.ChartObject.PlotArea;
            var bound = new Rectangle(new Point(), symbolSize);
            spPr = ShapeProperties.GetLineAdjustedSpPr(spPr, Spreadsheet.Utils.ZoomScaleIncludeDpi(drawingContext));

            ChartElementShape symbol;
            if (series != null)
            {
                symbol = chart.PaintLegendSymbol(context, drawingContext, series, dataPointIndex, spPr, bound);
                if (symbol == null)
                {
                    symbol = new ChartElementShape(spPr, AutoShapeType.Rectangle, ChartElement.None) { BoundsCore = new Rectangle(new Point(), symbolSize) };
                }
            }
            else
            {
                symbol = PaintLegendSymbol(context, drawingContext, null, -1, spPr, bound, true);
            }

            // Symbols are not selectable on their own.
            symbol.Selectable = false;
            return symbol;
        }

        /// <summary>
        /// Bubble series get a circle whose size is the rectangle height without zoom, e.g. height
        /// 10 at zoom 2 gives 5.
        /// </summary>
        private static Marker GetPaintingMarker(ChartPaintingContext context, IDrawingContext drawingContext, Chart owner, Series series, int dataPointIndex, ShapeProperties shapeProperties, Rectangle legendEntryRect)
        {
            var bubbleSeries = series as BubbleSeries;
            if (bubbleSeries != null)
            {
                return new BubbleMarker(MarkerStyle.Circle, shapeProperties, (int)(Math.Round(legendEntryRect.Height / (Spreadsheet.Utils.ZoomScaleIncludeDpi(drawingContext)), MidpointRounding.AwayFromZero)));
            }

            var markerSeries = series as IMarkerSeries;
            if (markerSeries != null)
            {
                // An explicit marker on the data point wins over the series' painting marker;
                // series without markers yield null.
                if (dataPointIndex >= 0)
                {
                    var dataPoint = series.GetDataPoint(dataPointIndex);
                    if (dataPoint != null)
                    {
                        var marker = dataPoint.Marker;
                        if (marker != null)
                            return marker;
                    }
                }

                return markerSeries.GetPaintingMarker(context, drawingContext, owner, dataPointIndex);
            }

            return null;
        }

        /// <summary>
        /// Builds a horizontal line across the vertical middle of the rectangle when includeLine is
        /// set, and centres the series marker on it; with no line the marker alone is returned, and
        /// with neither the result is null.
        /// </summary>
        internal static ChartElementShape PaintLegendSymbol(ChartPaintingContext context, IDrawingContext drawingContext, Series markerSeries, int dataPointIndex, ShapeProperties spPr, Rectangle legendEntryRect, bool includeLine)
        {
            if (!spPr.Mutable)
                spPr = spPr.Clone(true);

            ChartElementShape line;
            if (includeLine)
            {
                line = new ChartElementShape(spPr, AutoShapeType.Line, ChartElement.None);
                double lineY = legendEntryRect.Y + legendEntryRect.Height / 2;
                line.BoundsCore = new Rectangle(legendEntryRect.X, lineY, legendEntryRect.Right, lineY);
            }
            else
                line = null;

            if (markerSeries != null)
            {
                var chartObject = context.ChartObject;
                var pa = chartObject.PlotArea;
                var chart = pa.GetChartFromSeries(markerSeries);
                var marker = GetPaintingMarker(context, drawingContext, chart, markerSeries, dataPointIndex, spPr, legendEntryRect);
                if (marker != null)
                {
                    // spPr is cloned when the line uses it or the marker shares it, so the changes
                    // below reach neither.
                    if (includeLine || marker.ShapeProperties == spPr)
                        spPr = spPr.Clone(true);
                    // A marker with its own line settings drops the line properties from the
                    // symbol's properties.
                    if (marker.HasLineSettings())
                        spPr._lineProperties = null;

                    // Marker effects are cleared on a mutable copy before compositing, matching
                    // the effect reset used for other legend symbols.
                    if (marker.ShapeProperties != null && marker.ShapeProperties._effects._size > 0)
                    {
                        var markerShapeProperties = marker.ShapeProperties;
                        if (!markerShapeProperties.Mutable)
                            markerShapeProperties = markerShapeProperties.Clone(true);
                        
                        markerShapeProperties._effects.Clear(); // Reset Effects of Spec when drawing Legend
                        markerShapeProperties._shapeStyle._effectRef._idx = 0;
                        spPr.Composite(markerShapeProperties);
                    }

                    var zoom = Spreadsheet.Utils.ZoomScaleIncludeDpi(drawingContext);
                    // Marker size is scaled by zoom and capped at the rectangle height.
                    var sz = Math.Min(LineChart.GetMarkerSize(marker.GetPaintingMarkerSize(chartObject, chart), zoom), legendEntryRect.Height);
                    int chartIndex = pa.GetChartIndex(chart);
                    int seriesIndex = chart.GetSeriesIndex(markerSeries);
                    var symbol = marker.Paint(context, chartIndex, seriesIndex, dataPointIndex, new Size(sz, sz), false, zoom, spPr);
                    double symbol_width = symbol.BoundsCore.Width;
                    double symbol_height = symbol.BoundsCore.Height;
                    // With a line the marker width is made relative to the line's width; x and y
                    // below centre it around 0.5.
                    if (includeLine)
                        symbol_width /= legendEntryRect.Width;
                    double x = 0.5 - symbol_width / 2;
                    double y = 0.5 - symbol_height / 2;
                    symbol.BoundsCore = new Rectangle(x, y, x + symbol_width, y + symbol_height);
                    if (includeLine)
                    {
                        symbol.Selectable = false;
                        line.AddChild(symbol);
                    }
                    else
                        return symbol;
                }
            } 

            return line;
        }

        /// <summary>
        /// Resets placement to Bottom, which also sets Center alignment.
        /// </summary>
        internal virtual void Initialize(Workbook workbook, ChartObject chartObject)
        {
            this.LegendPosition = LegendPosition.Bottom;
        }

        /// <summary>
        /// Binary search on item index keeps the override list sorted. Example: indexes 1 and 4,
        /// looking up 3 with create gives ~found = 1, so the list becomes 1, 3, 4.
        /// </summary>
        internal LegendEntry GetLegendEntry(int index, bool create = false)
        {
            int found = this._legendEntries.BinarySearch(index);
            if (found < 0)
            {
                if (create == true)
                {
                    LegendEntry legendEntry = new LegendEntry(index);
                    this._legendEntries.Insert(~found, legendEntry);
                    return legendEntry;
                }
                else
                    return null;
            }


            return this._legendEntries._innerArray[found];
        }

        /// <summary>
        /// An entry whose index is already present is ignored; the existing one stays.
        /// </summary>
        internal void AddLegendEntry(LegendEntry entry)
        {
            int found = this._legendEntries.BinarySearch(entry.Index);
            if (found < 0)
            {
                this._legendEntries.Insert(~found, entry);
            }
        }

        /// <summary>
        /// Subclasses override this so Clone returns their type; a null owner keeps the current
        /// one.
        /// </summary>
        private protected virtual Legend CreateInstance(ChartObject chartObject)
        {
            return new Legend(chartObject ?? this._chartObj);
        }

        /// <summary>
        /// Shape and text properties are cloned, the layout reference is shared, and the entry list
        /// is cloned.
        /// </summary>
        internal virtual Legend Clone(ChartObject chartObject = null)
        {
            var clone = this.CreateInstance(chartObject);            
            clone._position = this._position;
            clone._align = this._align;
            clone._overlay = this._overlay;
            clone._layout = this._layout;
            clone._spPr = this._spPr == null ? null : this._spPr.Clone(false);
            clone._txPr = this._txPr == null ? null : this._txPr.Clone();
            clone._legendEntries = this._legendEntries.Clone();
            return clone;
        }

        /// <summary>
        /// Removes the override at the item index if present; with updateOtherEntries, higher
        /// indexes shift down even when none was removed. Example: 1, 3, 5 minus 3 gives 1, 4.
        /// </summary>
        internal void RemoveLegendEntry(int index, bool updateOtherEntries = false)
        {
            int foundIndex = this._legendEntries.BinarySearch(index);
            if (foundIndex >= 0)
                this._legendEntries.RemoveAt(foundIndex);
            if (updateOtherEntries)
            {
                var arr = this._legendEntries._innerArray;
                for (int i = 0, n = this._legendEntries._size; i < n; i++)
                    if (arr[i].Index > index)
                        arr[i].Index--;
            }
                
        }

        /// <summary>
        /// Drops all per-item overrides; position, layout and formatting stay.
        /// </summary>
        internal void ClearEntries()
        {
            this._legendEntries.Clear();
        }

        /// <summary>
        /// Both properties are replaced with the results from the chart object.
        /// </summary>
        internal virtual void ClearToMatchStyle(ChartObject chartObject, bool keepCustomSettingsOnly)
        {
            this._spPr = chartObject.ClearToMatchStyle(this._spPr, ChartElement.Legend, keepCustomSettingsOnly, true, null);
            this._txPr = chartObject.ClearToMatchStyle(this._txPr, ChartElement.Legend, keepCustomSettingsOnly);
        }

        /// <summary>
        /// Shape properties are restyled and the text document is rebuilt from the chart's legend
        /// text format.
        /// </summary>
        internal virtual void ApplyChartStyle(ChartObject chartObject)
        {
            this._spPr = chartObject.ApplyChartStyle(this._spPr, ChartElement.Legend);
            this._txPr = chartObject.GetChartElementTextDocument(ChartElement.Legend, null, this._txPr, false);
        }
    }
}
