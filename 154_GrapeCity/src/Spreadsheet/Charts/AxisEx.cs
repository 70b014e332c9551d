/*
 * Models a chart axis in the extended chart format: it reads an axis element from XML into a
 * category or value axis subclass, writes it back, and supplies defaults and display-unit scaling
 * for painting. CreateFrom picks the concrete type from the scaling child (catScaling or
 * valScaling) and then fills the shared fields on that instance. On export, each subclass writes
 * its scaling element first and then calls the shared writer. The optional AxisUnits object holds
 * the display unit and its label, and the unit methods treat a null units object as no scaling.
 * CategoryAxisEx adds gap width and histogram bin labels, and AxisExTittle serves as both the axis
 * title and the units label.
 */
using System;
using System.Globalization;
using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// abstract class to unify Axis model for MS spec and real definitions
    /// </summary>
    internal abstract class AxisEx : Axis
    {
        /// <summary>
        /// Sentinel outside the enum's named values, set by the constructor so a new axis starts
        /// with no crossing mode chosen.
        /// </summary>
        internal const Crosses UNSPECIFIED_CROSSES = (Crosses)(-1);
        /// <summary>
        /// NaN marks a value as automatic; IsAuto tests for it with double.IsNaN, because NaN never
        /// compares equal to itself.
        /// </summary>
        private protected const double AUTO = double.NaN;
        /// <summary>
        /// Only the presence of the tickLabels element is kept: it is set on import when the
        /// element is seen and written back as an empty element on export.
        /// </summary>
        private protected bool _hasTickLabels;
        /// <summary>
        /// Display units and their optional label; null means values are shown unscaled and
        /// GetDisplayUnit reports None.
        /// </summary>
        private protected AxisUnits _units;

        internal override bool MinorOverlapsMajorGridline => true;

        /// <summary>
        /// Both tick marks start as None, so ExportCore writes no tick elements for an axis whose
        /// ticks were never set.
        /// </summary>
        internal AxisEx()
        {
            _crosses = UNSPECIFIED_CROSSES;
            _majorTickMark = TickMark.None;
            _minorTickMark = TickMark.None;
        }

        public override Axis Clone()
        {
            // The base copy is cast to AxisEx, so it must produce an instance of this hierarchy.
            // The fields added at this level are then copied, and units go through their own
            // Clone.
            var clone = (AxisEx)base.Clone();
            clone._hasTickLabels = _hasTickLabels;
            clone._units = _units?.Clone();
            return clone;
        }

        /// <summary>
        /// True only when a units object exists and its unit is Percentage; the chart argument
        /// plays no part.
        /// </summary>
        private protected bool IsAutoPercentageNumFmt(Chart chart) => _units != null && _units._unit == DisplayUnit.Percentage;

        private protected override NumberFormat GetLinkedNumberFormat(ChartObject chartObject, Chart chart)
        {
            // With a percentage display unit, the linked format is a built-in format fetched by id
            // for the workbook set's culture; every other case gets General.
            if (IsAutoPercentageNumFmt(chart))
            {
                return BuiltInNumberFormats.GetBuiltInNumberFormat(9, chartObject.Worksheet.WorkbookSet.Culture);
            }
            return NumberFormat.GeneralInternal;
        }

        internal override void SetLinkedNumberFormat(LinkedNumberFormat numberFormat)
        {
            // Setting a linked number format also drops the display units, so GetDisplayValue
            // stops scaling and GetDisplayUnit reports None afterwards.
            base.SetLinkedNumberFormat(numberFormat);
            _units = null;
        }

        private protected override string Name => "axis";

        /// <summary>
        /// Scale type, log base and reverse order are fixed for this axis kind: the getters return
        /// constants and the setters discard the value.
        /// </summary>
        public override ScaleType ScaleType { get => ScaleType.Linear; set { } }
        internal override double LogarithmicScale { get => 0; set { } }
        public override bool ReverseOrder { get => false; set { } }
        internal override bool AutoLabelRotation => true;

        private protected override bool GetDeletedImportDefaultValue(ImportContext context)
        {
            return false;
        }
        /// <summary>
        /// Files that CheckIsModernXlsx does not accept default to outside major ticks on import;
        /// modern files default to none.
        /// </summary>
        private protected override TickMark GetMajorTickMarkDefaultValue(ImportContext context)
        {
            if (!CheckIsModernXlsx(context))
            {
                return TickMark.Outside;
            }
            else
            {
                return TickMark.None;
            }
        }
        private protected override TickMark GetMinorTickMarkDefaultValue(ImportContext context)
        {
            return TickMark.None;
        }

        /// <summary>
        /// Values are scaled through DisplayUnits.GetDisplayValue with a second argument of zero;
        /// with no units object the value passes through unchanged.
        /// </summary>
        public override double GetDisplayValue(double value)
        {
            var units = _units;
            if (units != null)
            {
                return DisplayUnits.GetDisplayValue(value, 0, units._unit);
            }
            return value;
        }

        internal override void ExportAttributes(XmlWriter writer, PackagePart packagePart,
            ExportContext context, GraphicFrame parent, ref int rImageId, string prefix)
        {
            // The id is written with invariant culture, matching the invariant int.Parse in
            // CreateFrom, so it round-trips in any locale.
            writer.WriteAttributeString("id", _axId.ToString(SpreadsheetHelper.InvariantCultureInfo));
            // _delete maps to the hidden attribute, written only when true; CreateFrom reads it
            // back into _delete.
            if (_delete)
            {
                writer.WriteAttributeString("hidden", "1");
            }
        }
        private protected override void ExportCore(XmlWriter writer, PackagePart packagePart, ExportContext context,
            GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            // Shared items are written first; units and ticks come before spPr and txPr, keeping
            // the element order the schema expects.
            ExportShareItems(writer, packagePart, context, parent, ref rImageId, prefix);

            _units?.Export(writer, packagePart, context, parent, ref rImageId, prefix);

            // Tick elements are skipped when None, which is also the constructor default.
            if (_majorTickMark != TickMark.None)
            {
                writer.ExportTickMarkEx(_majorTickMark, "majorTickMarks", prefix);
            }
            if (_minorTickMark != TickMark.None)
            {
                writer.ExportTickMarkEx(_minorTickMark, "minorTickMarks", prefix);
            }

            if (_hasTickLabels)
            {
                writer.WriteStartElement(prefix, "tickLabels", null);
                writer.WriteEndElement();
            }

            // Shape and text properties are written last, after units, ticks and tickLabels.
            _spPr?.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
            _txPr?.WriteBody(writer, packagePart, context, false, ref rImageId, "txPr", prefix, false);
        }

        internal override void GetCrossAxisSettings(ChartPaintingContext context, double min, double max, out bool hasCrossAxLine, out bool reverseOrder, out double crossValue)
        {
            // When a cross axis id is set, the base class decides; the code below handles an axis
            // that has no cross axis.
            if (_crossAx != INVALID_AXIS_ID)
            {
                base.GetCrossAxisSettings(context, min, max, out hasCrossAxLine, out reverseOrder, out crossValue);
                return;
            }

            reverseOrder = false;
            // A left axis crosses at min and pairs with the bottom side, a right axis crosses at
            // max and pairs with the bottom, and a bottom axis crosses at min and pairs with the
            // left. Any other position gets no cross line and NaN.
            var pos = context.GetAxisPosition(this);
            Position side;
            switch (pos)
            {
                case Position.Left:
                    crossValue = min;
                    side = Position.Bottom;
                    break;
                case Position.Right:
                    crossValue = max;
                    side = Position.Bottom;
                    break;
                case Position.Bottom:
                    crossValue = min;
                    side = Position.Left;
                    break;
                default:
                    hasCrossAxLine = false;
                    crossValue = double.NaN;
                    return;
            }
            // The cross line exists only if the plot area has an axis on the paired side;
            // otherwise crossValue falls back to NaN.
            hasCrossAxLine = context.ChartObject.PlotArea.HasAxisAtPosition(context, side);
            if (!hasCrossAxLine)
            {
                crossValue = double.NaN;
            }
        }

        /// <summary>
        /// Reads one axis element with the reader on its start tag: attributes first, then children
        /// until an end tag at this level. The concrete axis is created by the scaling child, and
        /// the later child cases assign to that instance, so they rely on a scaling child coming
        /// before them.
        /// </summary>
        internal static AxisEx CreateFrom(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            AxisEx axis = null;
            int axId = 0;
            bool hidden = false;
            bool hasTickLabels = false;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    string value = reader.Value;

                    switch (reader.LocalName)
                    {
                        case "id":
                            // Parsed with invariant culture to match ExportAttributes.
                            axId = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo);
                            break;
                        case "hidden":
                            hidden = OpenXmlHelper.ParseBoolean(value);
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }
            // Each child case leaves the loop to call Read again; the first EndElement reached
            // here ends the axis.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "catScaling":
                                var categoryAxis = new CategoryAxisEx();
                                axis = categoryAxis;

                                string gapWidth = reader.GetAttribute("gapWidth");
                                // gapWidth is stored only when it is present and not "auto", and
                                // it is parsed with invariant culture. Otherwise the NaN default
                                // stays, and GapWidth reports 0.33.
                                if (!string.IsNullOrEmpty(gapWidth) && gapWidth != "auto")
                                {
                                    categoryAxis.GapWidth = double.Parse(gapWidth, CultureInfo.InvariantCulture);
                                }
                                break;
                            case "valScaling":
                                var valueAxis = new ValueAxisEx();
                                axis = valueAxis;
                                // Value scaling attributes and content are handled by the value
                                // axis subclass.
                                valueAxis.ImportValueScaling(reader);
                                continue;
                            case "title":
                                axis._title = new AxisExTittle();
                                axis._title.Import(reader, packagePart, context);
                                continue;
                            case "units":
                                (axis._units = new AxisUnits()).Import(reader, packagePart, context);
                                continue;
                            case "majorGridlines":
                                // Gridlines are stored only as shape properties read from their
                                // spPr child.
                                axis._majorGridlines = Extensions.ReadShapePropertiesFromSpPrChild(reader, packagePart, context);
                                continue;
                            case "minorGridlines":
                                axis._minorGridlines = Extensions.ReadShapePropertiesFromSpPrChild(reader, packagePart, context);
                                continue;
                            case "majorTickMarks":
                                // Tick mark kinds come from the type attribute of the element.
                                axis._majorTickMark = Extensions.ParseTickMark(reader.GetAttribute("type"));
                                break;
                            case "minorTickMarks":
                                axis._minorTickMark = Extensions.ParseTickMark(reader.GetAttribute("type"));
                                break;
                            case "tickLabels":
                                // Only the presence of the element is recorded; it is applied
                                // after the loop.
                                hasTickLabels = true;
                                break;
                            case "numFmt":
                                axis._numFmt = reader.ReadNumberFormat(context);
                                continue;
                            case "spPr":
                                axis._spPr = new ShapeProperties(false);
                                axis._spPr.Import(reader, packagePart, context, null);
                                continue;
                            case "txPr":
                                axis._txPr = new TextDocument(true);
                                axis._txPr.ReadBody(reader, packagePart, context, context.Worksheet, false);
                                continue;
                            default:
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        goto End;
                }
            }
        End:

            axis._axId = axId;
            // Attribute results are applied after the children, because the axis instance exists
            // only once the scaling child has been read.
            axis._delete = hidden;
            axis._hasTickLabels = hasTickLabels;
            return axis;
        }

        internal AxisUnits AxisUnits
        {
            get => _units;
            set => _units = value;
        }

        internal override DisplayUnit GetDisplayUnit()
        {
            if (_units != null)
            {
                return _units._unit;
            }
            return DisplayUnit.None;
        }
        /// <summary>
        /// None removes both the label and the units object; Custom leaves everything as it is.
        /// </summary>
        internal override void SetDisplayUnit(ChartObject chartObject, DisplayUnit value)
        {
            // None removes the label and the units object, so values are no longer scaled.
            if (value == DisplayUnit.None)
            {
                ShowDisplayUnitLabel(chartObject, false, double.NaN);
                _units = null;
                return;
            }
            else if (value == DisplayUnit.Custom)
            {
                return; // don't affect.
            }
            // The units object is created before its label is switched on, because
            // ShowDisplayUnitLabel does nothing while _units is null.
            if (_units == null)
            {
                _units = new AxisUnits();
            }
            _units._unit = value;
            ShowDisplayUnitLabel(chartObject, true, double.NaN);
        }

        /// <summary>
        /// Without units the multiplier is 1; otherwise ValueAxis.GetCustomUnit maps the stored
        /// unit to its multiplier.
        /// </summary>
        internal override double GetDisplayUnitCustom()
        {
            if (_units == null)
            {
                return 1;
            }
            return ValueAxis.GetCustomUnit(_units._unit);
        }

        /// <summary>
        /// A label exists only when both the units object and its label are present.
        /// </summary>
        internal override bool HasDisplayUnitLabel() => _units != null && _units._unitsLabel != null;

        internal override void ShowDisplayUnitLabel(ChartObject chartObject, bool value, double rotation)
        {
            // Showing the label always installs a new empty AxisExTittle, replacing any existing
            // one; hiding clears it. With no units object, neither branch changes anything.
            if (value && _units != null)
            {
                _units._unitsLabel = new AxisExTittle();
            }
            else if (_units != null)
            {
                _units._unitsLabel = null;
            }
        }

        protected internal bool IsAuto(double val)
        {
            return double.IsNaN(val);
        }

        /// <summary>
        /// Style-applied shape properties are produced only when the axis has its own spPr;
        /// otherwise the result is null.
        /// </summary>
        private protected override ShapeProperties GetAppliedChartStyleSpPr(ChartObject chartObject, ChartElement element)
        {
            if (_spPr != null)
            {
                return base.GetAppliedChartStyleSpPr(chartObject, element);
            }
            return null;
        }

        /// <summary>
        /// Same rule for text: a styled document is returned only when the axis has its own txPr.
        /// </summary>
        private protected override TextDocument GetAppliedChartStyleTextDocument(ChartObject chartObject, ChartElement element)
        {
            if (_txPr != null)
            {
                return base.GetAppliedChartStyleTextDocument(chartObject, element);
            }
            return null;
        }

        internal override void ApplyChartStyle(ChartObject chartObject, ChartElement element)
        {
            base.ApplyChartStyle(chartObject, element);

            // The units label follows the chart style along with the rest of the axis.
            _units?.ApplyChartStyle(chartObject);
        }

        internal override void ClearToMatchStyle(ChartObject chartObject, ChartElement chartElementAxis, bool keepCustomSettingsOnly)
        {
            base.ClearToMatchStyle(chartObject, chartElementAxis, keepCustomSettingsOnly);

            _units?.ClearToMatchStyle(chartObject, this, keepCustomSettingsOnly);
        }
    }

    /// <summary>
    /// Category axis of the extended format: it adds gap width, chart-type defaults, and label text
    /// for categories and histogram bins.
    /// </summary>
    internal class CategoryAxisEx : AxisEx, ICategoryAxis
    {
        /// <summary>
        /// Created on the first read of Default and reused after that.
        /// </summary>
        static CategoryAxisEx _default;
        double _gapWidth;

        public CategoryAxisEx()
        {
            _gapWidth = AUTO;
        }

        internal static CategoryAxisEx Default
        {
            get
            {
                if (_default == null)
                {
                    _default = new CategoryAxisEx();
                }
                return _default;
            }
        }

        public bool Auto { get => false; set { } }
        public bool IsDateAxis { get => false; set { } }
        public double LabelOffset => 0;
        private protected override ChartElement ChartElement => ChartElement.CategoryAxis;
        internal double GapWidth
        {
            get
            {
                // NaN (automatic) reads as 0.33; an explicit value such as 0.5 for Waterfall is
                // returned as stored. ExportCore writes only explicit values.
                return IsAuto(_gapWidth) ? 0.33 : _gapWidth;
            }
            set => _gapWidth = value;
        }

        internal void Initialize(ChartType type)
        {
            // New axes get inside ticks and tick labels. Box-whisker, funnel and waterfall set
            // their own gap width, and other chart types keep the current one.
            _majorTickMark = _minorTickMark = TickMark.Inside;
            switch (type)
            {
                case ChartType.BoxWhisker:
                    _gapWidth = 1;
                    break;
                case ChartType.Funnel:
                    _gapWidth = 0.06;
                    break;
                case ChartType.Waterfall:
                    _gapWidth = 0.5;
                    break;
            }
            _hasTickLabels = true;
        }

        public LabelAlignment LabelAlignment => LabelAlignment.Center;

        string GetCategoryText(SeriesEx series, int index)
        {
            Data.ChartData chartData = series.ProcessedData;

            var value = chartData.GetCategoryValue(index);

            return null;
        }
        /// <summary>
        /// Histograms with binning label each category with its bin range. Other series use the
        /// category text, or the 1-based position when no category value exists. Without a visible
        /// series the result is Failed.
        /// </summary>
        internal override FormatResult GetLabelFormat(Workbook workbook, ChartPaintingContext context, IDrawingContext drawingContext,
            ChartObject chartObject, Chart chart, int levelIndex, int axisIndex, int dataPointIndex, object value, bool isCategoryName)
        {
            var plotArea = (PlotAreaEx)(chartObject.PlotArea);
            var series = plotArea.GetVisibleSeries();
            if (series != null)
            {
                var chartData = series.ProcessedData;
                if (series.SeriesLayout == SeriesLayout.Histogram)
                {
                    var count = chartData.PaintingDataPointCount;
                    // Indexes at or past the painted point count fail; the painting index is then
                    // mapped to the source data index.
                    if (axisIndex >= count) return FormatResult.Failed;
                    axisIndex = chartData.GetSourceDataPointIndex(axisIndex);
                    var binning = series.Layout.Binning;
                    if (binning != null)
                    {
                        // Underflow and overflow are NaN when unset. A set underflow turns the
                        // first bin into "<=underflow", and a set overflow turns the last bin into
                        // ">overflow".
                        var overflow = chartData.Overflow;
                        var underflow = chartData.Underflow;
                        bool isFirstCategory = axisIndex == 0;
                        bool isLastCategory = axisIndex == count - 1;
                        if (isFirstCategory || isLastCategory)
                        {
                            if (isFirstCategory && !double.IsNaN(underflow))
                            {
                                return FormatResult.Create("<=" + base.GetLabelFormat(workbook, context, drawingContext, chartObject, chart, levelIndex, -1, -1, underflow, false).Text, DisplayValueStyle.Text);
                            }
                            else if (isLastCategory && !double.IsNaN(overflow))
                            {
                                return FormatResult.Create(">" + base.GetLabelFormat(workbook, context, drawingContext, chartObject, chart, levelIndex, -1, -1, overflow, false).Text, DisplayValueStyle.Text);
                            }
                        }

                        // Raw value 0 is the bin width. With Min 10, width 5 and no underflow, bin
                        // 2 spans 20 to 25. With underflow 12, bin 1 starts at 12 and bin 2 at 17,
                        // because bin 0 is the underflow bin.
                        var pointWidth = chartData.GetRawValue(0);
                        double categoryMin;
                        if (double.IsNaN(underflow))
                        {
                            categoryMin = chartData.Min + pointWidth * axisIndex;
                        }
                        else
                        {
                            categoryMin = underflow + pointWidth * (axisIndex - 1);
                        }

                        // The upper bound is clipped to overflow when one is set: a start of 17
                        // plus width 5 gives 22, which becomes 20 with overflow 20.
                        var categoryMax = double.IsNaN(overflow) ? categoryMin + pointWidth : Math.Min(categoryMin + pointWidth, overflow);
                        var textMin = base.GetLabelFormat(workbook, context, drawingContext, chartObject, chart, levelIndex, -1, -1, categoryMin, false).Text;
                        var textMax = base.GetLabelFormat(workbook, context, drawingContext, chartObject, chart, levelIndex, -1, -1, categoryMax, false).Text;
                        // The first bin is closed on the left and later bins are open, and all
                        // bins close on the right, for example "[10, 15]" and then "(15, 20]".
                        return FormatResult.Create($"{(axisIndex == 0 ? "[" : "(")}{textMin}, {textMax}]", DisplayValueStyle.Text);
                    }
                }
                if (axisIndex < chartData.CategoryCount)
                {
                    string text;
                    if (chartData.TryGetCategoryValue(axisIndex, out text))
                    {
                        return FormatResult.Create(text, DisplayValueStyle.Text);
                    }
                    else
                    {
                        // Excel shows 1, 2, 3 ... when category values are not specified.
                        return base.GetLabelFormat(workbook, context, drawingContext, chartObject, chart, levelIndex, axisIndex, dataPointIndex, axisIndex + 1, false);
                    }
                }
            }
            return FormatResult.Failed;
        }

        internal override int GetMinorPaintMax(Workbook workbook, ChartAxisLayout axisLayout, bool betweenTickMarks)
        {
            var count = base.GetMinorPaintMax(workbook, axisLayout, betweenTickMarks);
            // When labels sit between tick marks, one more minor position is reported: a base
            // count of 4 becomes 5.
            return betweenTickMarks ? count + 1 : count;
        }

        private protected override ChartAxisLayout GetCrossAxisLayout(ChartPaintingContext context)
        {
            // The cross axis for a category axis is always the value axis layout.
            return context.GetValueAxisLayout();
        }

        private protected override NumberFormat GetLinkedNumberFormat(ChartObject chartObject, Chart chart)
        {
            var ch = (ChartEx)chart;
            var series = ch.GetVisibleSeries(out _, null);
            // For histograms, the linked format comes from the numeric value dimension of the
            // processed data; all other cases, and a missing dimension, give General.
            if (series.SeriesLayout == SeriesLayout.Histogram)
            {
                var chartData = series.ProcessedData;
                var numericDimension = chartData.GetDimension(chartData.GetValueDimensionType(series.SeriesLayout));
                if (numericDimension != null)
                {
                    return numericDimension.GetLinkedNumberFormat();
                }
            }
            return NumberFormat.GeneralInternal;
        }

        private protected override void ExportCore(XmlWriter writer, PackagePart packagePart, ExportContext context,
            GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            // catScaling is written first, and the gap width only when it is not automatic, so
            // that CreateFrom can choose this class on import.
            writer.WriteStartElement(prefix, "catScaling", null);
            if (!IsAuto(_gapWidth))
            {
                writer.WriteAttributeString("gapWidth", _gapWidth.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            writer.WriteEndElement();

            base.ExportCore(writer, packagePart, context, parent, ref rImageId, prefix);
        }

        private protected override Axis CreateInstance()
        {
            return new CategoryAxisEx();
        }

        public override Axis Clone()
        {
            var clone = (CategoryAxisEx)base.Clone();
            clone._gapWidth = _gapWidth;
            return clone;
        }

        private protected override bool IsCustomEmptyLabelAllowed(ChartObject chartObject)
        {
            var plotArea = (PlotAreaEx)chartObject.PlotArea;
            var series = plotArea.GetVisibleSeries();
            // Custom empty labels are allowed only for a visible histogram series without binning.
            return series != null && series.SeriesLayout == SeriesLayout.Histogram && series.Layout.Binning == null;
        }

        public override TextDocument GetAutoTextDocument(ChartObject chartObject)
        {
            var textDoc = chartObject.Style.GetDefaultTextFormat(ChartElement.CategoryAxis, chartObject.Worksheet.Workbook, chartObject);
            // If the style's category-axis format has no body properties, defaults are created
            // with NaN rotation and all insets at zero.
            if (textDoc.BodyProperties == null)
            {
                textDoc.BodyProperties = Title.CreateDefaultBodyPr();
                textDoc.BodyProperties.Rotation = double.NaN;
                textDoc.BodyProperties.InsetLeft = textDoc.BodyProperties.InsetTop = textDoc.BodyProperties.InsetRight = textDoc.BodyProperties.InsetBottom = 0;
            }
            return textDoc;
        }

        internal override void UpdateAreaTextFormat(ChartObject chartObject, TextFormat defaultFormat)
        {
            // The merged document replaces TextDocument before the base update runs.
            TextDocument = chartObject.MergeAreaTextFormat(TextDocument, defaultFormat, ChartElement.CategoryAxis);
            base.UpdateAreaTextFormat(chartObject, defaultFormat);
        }
    }

    /// <summary>
    /// Title for the extended axis, also used as the units label; it imports and exports the tx,
    /// spPr and txPr children.
    /// </summary>
    internal sealed class AxisExTittle : Title
    {
        internal override ChartElement ChartElement => ChartElement.AxisTitle;

        internal override Title CreateInstance()
        {
            return new AxisExTittle();
        }

        internal override void ApplyChartStyle(ChartObject chartObject, ChartElement element)
        {
            // Style is applied only to the parts that are present; missing parts stay null.
            if (_spPr != null)
            {
                _spPr = chartObject.ApplyChartStyle(_spPr, element);
            }
            if (_txPr != null)
            {
                _txPr = chartObject.GetChartElementTextDocument(element, null, _txPr);
            }

            _tx?.ApplyChartStyle(chartObject, element);
        }

        internal override void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            // An empty element leaves the title blank; otherwise children are read until the first
            // end tag at this level.
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "tx":
                                    _tx = new Data.TextData();
                                    ((Data.TextData)_tx).Import(reader, packagePart, context, false);
                                    break;
                                case "spPr":
                                    _spPr = new ShapeProperties(false);
                                    _spPr.Import(reader, packagePart, context, null);
                                    break;
                                case "txPr":
                                    _txPr = new TextDocument(true);
                                    _txPr.ReadBody(reader, packagePart, context, context.Worksheet, false);
                                    break;
                                default:
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                    break;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            return;
                    }
                }
            }
        }

        internal override void Export(XmlWriter writer, PackagePart packagePart,
            ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c", string elementName = "title")
        {
            // Children are written in tx, spPr, txPr order under the given element name, which
            // defaults to title.
            writer.WriteStartElement(prefix, elementName, null);
            _tx?.Export(writer, packagePart, context, parent, ref rImageId, prefix);
            _spPr?.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
            _txPr?.WriteBody(writer, packagePart, context, false, ref rImageId, "txPr", prefix, false);
            writer.WriteEndElement();
        }

        public override void SetText(string value, ChartObject chartObject)
        {
            // Text is kept both in the tx data and in the txPr document; if txPr is missing, it is
            // first built from the chart's axis-title text format.
            var data = (Data.TextData)_tx;
            if (data == null)
            {
                data = new Data.TextData();
                _tx = data;
            }
            data.Text = value;
            if (_txPr == null)
            {
                _txPr = chartObject.GetChartElementTextDocument(ChartElement.AxisTitle, chartObject.Worksheet.Workbook);
            }
            _txPr.Text = value;
        }

        public override TextDocument GetAutoTextDocument(ChartObject chartObject)
        {
            // Starts from the base automatic document, then turns on wrapping, uses ellipsis for
            // overflow, zeroes the insets, centers the anchor, and takes the plot area's default
            // title text.
            var textDoc = base.GetAutoTextDocument(chartObject);

            var bodyPr = textDoc.BodyProperties;
            bodyPr.SpaceFirstLastParagraph = true;
            bodyPr.VerticalOverflowValue = TextOverflowType.Ellipsis;
            bodyPr.WrapText = true;
            bodyPr.InsetLeft = bodyPr.InsetTop = bodyPr.InsetRight = bodyPr.InsetBottom = 0;
            bodyPr.AnchorCentered = true;
            bodyPr.AnchorAlignment = VerticalAlignment.Center;

            textDoc.Text = chartObject.PlotArea.GetDefaultTitle(true);

            return textDoc;
        }
    }
}
