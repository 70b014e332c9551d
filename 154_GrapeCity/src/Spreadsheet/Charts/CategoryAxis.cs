/*
 * Implements a chart's category axis, which also acts as a date axis when IsDateAxis is set. Its
 * own state is the label offset and alignment, the multi-level label flag, the Auto flag, and the
 * base, major and minor units and time units. ImportNode fills this state from the catAx or dateAx
 * element, and ExportCore writes it back. For layout, a date axis computes paint counts and tick
 * values by calendar steps of months, years or days from the layout minimum, while other axes
 * defer to the base Axis. Labels are formatted from the category source of the chart's first
 * series: as dates when the axis and the data allow it, otherwise as category text or values.
 */
using GrapeCity.Spreadsheet.API.Charts;
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

namespace GrapeCity.Spreadsheet.Charts
{
    sealed class CategoryAxis : Axis, ICategoryAxis, IDateAxis
    {
        /// <summary>
        /// Label distance as a whole-number percentage of the default distance; 100 means the
        /// default.
        /// </summary>
        int _lblOffset;
        internal const int DEFAULT_LABEL_OFFSET = 100;
        TimeUnit _baseTimeUnit;
        TimeUnit _majorTimeUnit;
        TimeUnit _minorTimeUnit;
        double _majorUnit;
        double _minorUnit;
        LabelAlignment _lblAlgn;
        /// <summary>
        /// Stored inverted: true means multi-level labels are off. MultiLevelLabel exposes the
        /// positive form.
        /// </summary>
        bool _noMultiLvlLbl;

        /// <summary>
        /// New axes start automatic, with the default label offset and with multi-level labels off.
        /// </summary>
        internal CategoryAxis()
        {
            Auto = true;
            _lblOffset = DEFAULT_LABEL_OFFSET;
            _noMultiLvlLbl = true;
        }

        private protected override string Name
        {
            // The axis is written as a dateAx element on a date axis and as a catAx element
            // otherwise.
            get { return IsDateAxis ? "dateAx" : "catAx"; }
        }

        public override ScaleType ScaleType
        {
            // A category axis is always linear; assignments are ignored.
            get => ScaleType.Linear;
            set { }
        }

        internal override double LogarithmicScale
        {
            // There is no logarithmic scale; the value is always 0 and assignments are ignored.
            get => 0;
            set { }
        }

        public bool IsDateAxis { get; set; }

        public bool IsAutoUnits
        {
            // True when any one of the three time units is left on Auto.
            get
            {
                return _baseTimeUnit == TimeUnit.Auto || _majorTimeUnit == TimeUnit.Auto || _minorTimeUnit == TimeUnit.Auto;
            }
        }


        internal override void Initialize(bool secondary)
        {
            // Only a secondary axis gets these settings: moved to the top, outside major ticks, no
            // minor ticks, crossing at the maximum. A primary axis keeps its current settings.
            if (secondary)
            {
                this.Position = Position.Top;
                this.MajorTickMark = TickMark.Outside;
                this.MinorTickMark = TickMark.None;
                this.Crosses = Crosses.Maximum;
                this.TickLabelPosition = TickLabelPosition.NextTo;
            }
        }

        internal override int GetMajorPaintStep(ChartAxisLayout axisLayout)
        {
            // A date axis paints every major step.
            if (axisLayout.IsDateAxis)
            {
                return 1;
            }
            return base.GetMajorPaintStep(axisLayout);
        }

        internal override int GetMinorPaintMax(Workbook workbook, ChartAxisLayout axisLayout, bool betweenTickMarks)
        {
            int result;
            if (axisLayout.IsDateAxis)
            {
                result = GetDatePaintMax(workbook, axisLayout, axisLayout.MinorUnit, axisLayout.MinorTimeUnit);
            }
            else
            {
                result = base.GetMinorPaintMax(workbook, axisLayout, betweenTickMarks);
            }
            // On a date axis, between-tick-mark layout needs one extra slot, so it counts one more
            // than the number of ticks.
            return betweenTickMarks && axisLayout.IsDateAxis ? result + 1 : result;
        }

        internal override int GetMajorPaintMax(Workbook workbook, ChartAxisLayout axisLayout, bool betweenTickMarks)
        {
            // Between-tick-mark layout adds one slot to the date count; non-date axes handle this
            // in the base class.
            if (axisLayout.IsDateAxis)
            {
                int result = GetDatePaintMax(workbook, axisLayout, axisLayout.MajorUnit, axisLayout.MajorTimeUnit);
                return betweenTickMarks ? result + 1 : result;
            }
            return base.GetMajorPaintMax(workbook, axisLayout, betweenTickMarks);
        }

        /// <summary>
        /// Returns the number of unit steps from the truncated minimum to the truncated maximum.
        /// For any unit other than months or years it is plain division: min 10.7 and max 40.2
        /// truncate to 10 and 40, and unit 7 gives 30 / 7 = 4.28, cut to 4. Months and years need
        /// calendar dates, so the serial numbers are converted with the workbook's 1904 and date
        /// compatibility settings.
        /// </summary>
        int GetDatePaintMax(Workbook workbook, ChartAxisLayout axisLayout, double unit, TimeUnit timeUnit)
        {
            double min = Math.Truncate(axisLayout.Min);
            double max = Math.Truncate(axisLayout.Max);
            if (timeUnit != TimeUnit.Months && timeUnit != TimeUnit.Years)
            {
                return (int)((max - min) / unit);
            }
            bool is1904 = workbook.Date1904;
            bool excelDateTimeCompatible = workbook.EvaluationContext.ExcelDateTimeCompatible;
            DateTime begin = CalcHelper.ToDate(min, is1904, excelDateTimeCompatible); ;
            DateTime end = CalcHelper.ToDate(max, is1904, excelDateTimeCompatible);
            int beginYear = begin.Year;
            int endYear = end.Year;
            int difMon;
            // Counts the months spanned. From 15 Jan 2020 to 10 Mar 2021: 12 - 1 = 11, plus 0
            // whole years between, plus 3 gives 14. Adding 14 months to the start reaches 15 Mar
            // 2021, past the end, so the count becomes 15.
            switch (timeUnit)
            {
                case TimeUnit.Months:
                    if (beginYear == endYear)
                    {
                        difMon = end.Month - begin.Month;
                    }
                    else
                    {
                        difMon = 12 - begin.Month;
                        difMon += (endYear - beginYear - 1) * 12;
                        difMon += end.Month;
                    }
                    // When the start moved by the counted months reaches or passes the end, one
                    // more month is counted; a count of zero then returns 0 steps.
                    if (begin.AddMonths(difMon) >= end)
                    {
                        difMon++;
                    }
                    if (difMon == 0)
                    {
                        return 0;
                    }
                    // Steps are (months - 1) / unit, rounded half away from zero, and lowered by
                    // one when the last step lands past the end month. With 15 months and unit 1:
                    // 14 steps, and 1 + 14 - 12 = 3 is not past March, so 14. With unit 4: 3.5
                    // rounds to 4, and 1 + 16 - 12 = 5 is past 3, so 3.
                    int monthMax = (int)Math.Round((difMon - 1) / unit, MidpointRounding.AwayFromZero);
                    if (beginYear == endYear)
                    {
                        if (begin.Month + monthMax * unit > end.Month)
                        {
                            monthMax--;
                        }
                    }
                    else
                    {
                        if (begin.Month + monthMax * unit - (endYear - beginYear) * 12 > end.Month)
                        {
                            monthMax--;
                        }
                    }
                    return monthMax;
                // Only Years reaches here. From 1 Jun 2020 to 1 Mar 2023 the 3 years rise to 4,
                // because 1 Jun 2023 lies past the end. With unit 2, (4 - 1) / 2 = 1.5 rounds to
                // 2, but 2020 + 4 = 2024 is past 2023, so 1 is returned.
                default:
                    int yearDif = endYear - beginYear;
                    if (begin.AddYears(yearDif) >= end)
                    {
                        yearDif++;
                    }
                    if (yearDif == 0)
                    {
                        return 0;
                    }
                    int yearMax = (int)Math.Round((yearDif - 1) / unit, MidpointRounding.AwayFromZero);
                    if (beginYear + yearMax * unit > endYear)
                    {
                        yearMax--;
                    }
                    return yearMax;
            }
        }

        internal override double GetMajorScaleValue(Workbook workbook, ChartAxisLayout axisLayout, int index)
        {
            // A date axis places its index-th major tick by calendar steps from the layout
            // minimum.
            if (axisLayout.IsDateAxis)
            {
                return GetDateValue(workbook, axisLayout.Min, axisLayout.MajorUnit, axisLayout.MajorTimeUnit, index);
            }
            return base.GetMajorScaleValue(workbook, axisLayout, index);
        }

        /// <summary>
        /// Converts min to a date, moves it by unit times index months, years or days, with unit
        /// truncated to an integer, and converts back to a serial number using the same workbook
        /// settings. Month steps follow DateTime.AddMonths, which clamps to the month's last day:
        /// 31 Jan plus one month gives the end of February.
        /// </summary>
        double GetDateValue(Workbook workbook, double min, double unit, TimeUnit timeUnit, int index)
        {
            bool is1904 = workbook.Date1904;
            bool excelDateTimeCompatible = workbook.EvaluationContext.ExcelDateTimeCompatible;
            DateTime value = CalcHelper.ToDate(min, is1904, excelDateTimeCompatible);
            switch (timeUnit)
            {
                case TimeUnit.Months:
                    value = value.AddMonths((int)unit * index);
                    break;
                case TimeUnit.Years:
                    value = value.AddYears((int)unit * index);
                    break;
                default:
                    value = value.AddDays((int)unit * index);
                    break;
            }
            return CalcHelper.ToNumber(value, is1904, excelDateTimeCompatible);
        }
        internal override double GetMinorScaleValue(Workbook workbook, ChartAxisLayout axisLayout, int index)
        {
            if (axisLayout.IsDateAxis)
            {
                return GetDateValue(workbook, axisLayout.Min, axisLayout.MinorUnit, axisLayout.MinorTimeUnit, index);
            }
            return base.GetMinorScaleValue(workbook, axisLayout, index);
        }

        private protected override void SetTextAlignment(LabelShape labelShape)
        {
            // Only Center and Right change the label shape; Left and any other value leave its
            // alignment as it was.
            switch (_lblAlgn)
            {
                case LabelAlignment.Center:
                    labelShape.SetTextAlignment(TextAlign.Center);
                    break;
                case LabelAlignment.Right:
                    labelShape.SetTextAlignment(TextAlign.Right);
                    break;
            }
        }
        public bool Auto { get; set; }
        /// <summary>
        /// Get the interval between the axis and the text, as a percentage of the default interval.
        /// </summary>
        public double LabelOffset
        {
            // A stored offset of 150 reads as 1.5.
            get { return this._lblOffset * 0.01; }
        }

        internal bool MultiLevelLabel
        {
            get { return !this._noMultiLvlLbl; }
            set { this._noMultiLvlLbl = !value; }
        }

        private protected override void ImportNode(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context)
        {
            // Set before each child node up to noMultiLvlLbl, the last one but the extension list,
            // so the extension list does not reset the file's setting.
            // Multi-level labels are on only for files from application version 12, unless a
            // noMultiLvlLbl element says otherwise.
            if (reader.LocalName != "extLst")
                _noMultiLvlLbl = context._AppVersion != 12; //Specifies hierarchical axis label display. 
            switch (reader.LocalName)
            {
                case "auto":
                    Auto = reader.GetValAttributeAsBoolean();
                    break;
                case "lblOffset":
                    // Read as an integer percentage, the unit that LabelOffset and GetAxisPadding
                    // scale by.
                    _lblOffset = reader.GetValAttributeAsInt();
                    break;
                case "baseTimeUnit":
                    _baseTimeUnit = reader.ReadTimeUnit();
                    break;
                case "majorUnit":
                    _majorUnit = reader.GetValAttributeAsDouble();
                    break;
                case "majorTimeUnit":
                    _majorTimeUnit = reader.ReadTimeUnit();
                    break;
                case "minorUnit":
                    _minorUnit = reader.GetValAttributeAsDouble();
                    break;
                case "minorTimeUnit":
                    _minorTimeUnit = reader.ReadTimeUnit();
                    break;
                case "lblAlgn":
                    _lblAlgn = reader.ReadLabelAlignment();
                    break;
                case "noMultiLvlLbl":
                    _noMultiLvlLbl = reader.GetValAttributeAsBoolean();
                    break;
                default:
                    base.ImportNode(reader, packagePart, context);
                    break;
            }
        }
        private protected override void ExportCore(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix)
        {
            // Base content is written first, then the category settings in this fixed order.
            base.ExportCore(writer, packagePart, context, parent, ref rImageId, prefix);
            OpenXmlHelper.WritePropertyWithVal(writer, "auto", Auto ? "1" : "0", prefix);
            string value;
            // Left maps to l and Right to r; every other alignment, Center included, is written as
            // ctr.
            switch (this._lblAlgn)
            {
                case Spreadsheet.Charts.LabelAlignment.Left:
                    value = "l";
                    break;
                case Spreadsheet.Charts.LabelAlignment.Right:
                    value = "r";
                    break;
                default:
                    value = "ctr";
                    break;
            }
            OpenXmlHelper.WritePropertyWithVal(writer, "lblAlgn", value, prefix);

            OpenXmlHelper.WritePropertyWithVal(writer, "lblOffset", this._lblOffset, prefix);
            // A time unit is written only when it is years, months or days; Auto and any other
            // value are omitted.
            ExportTimeUnit(writer, this._baseTimeUnit, "baseTimeUnit");
            // A unit of 0 is treated as unset and is not written.
            if (this._majorUnit != 0d)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "majorUnit", _majorUnit, prefix);
            }
            ExportTimeUnit(writer, this._majorTimeUnit, "majorTimeUnit");
            if (this._minorUnit != 0d)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "minorUnit", _minorUnit, prefix);
            }
            ExportTimeUnit(writer, this._minorTimeUnit, "minorTimeUnit");
            // A skip of -1 is treated as unset and is not written.
            if (this._tickLblSkip != -1)
                OpenXmlHelper.WritePropertyWithVal(writer, "tickLblSkip", _tickLblSkip, prefix);
            if (this._tickMarkSkip != -1)
                OpenXmlHelper.WritePropertyWithVal(writer, "tickMarkSkip", _tickMarkSkip, prefix);
            // The multi-level flag is always written, in its stored inverted form.
            OpenXmlHelper.WritePropertyWithVal(writer, "noMultiLvlLbl", _noMultiLvlLbl ? "1" : "0", prefix);
        }

        private void ExportTimeUnit(System.Xml.XmlWriter writer, TimeUnit timeUnit, string name, string prefix = "c")
        {
            string value;
            switch (timeUnit)
            {
                case TimeUnit.Years:
                    value = "years";
                    break;
                case TimeUnit.Months:
                    value = "months";
                    break;
                case TimeUnit.Days:
                    value = "days";
                    break;
                default:
                    return;
            }
            OpenXmlHelper.WritePropertyWithVal(writer, name, value, prefix);
        }

        internal override double GetAxisPadding(IDrawingContext context)
        {
            double result = base.GetAxisPadding(context);
            // Scales the base padding by the label offset percentage: base 8 with offset 150 gives
            // 8 / 100 * 150 = 12.
            return result / 100 * _lblOffset;
        }

        private protected override ChartElement ChartElement
        {
            get
            {
                return ChartElement.CategoryAxis;
            }
        }
        public double MajorUnit
        {
            get { return _majorUnit; }
            set { _majorUnit = value; }
        }
        public double MinorUnit
        {
            get { return _minorUnit; }
            set { _minorUnit = value; }
        }
        public double Min
        {
            get { return _scaling._min; }
            set { _scaling._min = value; }
        }
        public double Max
        {
            get { return _scaling._max; }
            set { _scaling._max = value; }
        }

        public TimeUnit MajorTimeUnit
        {
            get { return _majorTimeUnit; }
            set { _majorTimeUnit = value; }
        }
        public TimeUnit MinorTimeUnit
        {
            get { return _minorTimeUnit; }
            set { _minorTimeUnit = value; }
        }
        public TimeUnit BaseTimeUnit
        {
            get { return _baseTimeUnit; }
            set { _baseTimeUnit = value; }
        }
        public LabelAlignment LabelAlignment
        {
            get { return _lblAlgn; }
        }

        internal override int GetDateSortedIndex(Chart chart, int index)
        {
            // Maps an index through the first series' category source; without one the index comes
            // back unchanged.
            var series = chart[0];
            IAxisDataSource ads = series.GetCategoryAxisSource(chart);
            if (ads != null)
            {
                return ads.GetDateSortedIndex(index);
            }
            return index;
        }

        internal override FormatResult GetLabelFormat(Workbook workbook, ChartPaintingContext context, IDrawingContext drawingContext, ChartObject chartObject, Chart chart, int levelIndex, int catIndex, int dataPointIndex, object value, bool isCategoryName)
        {
            // Labels come from the category source of the chart's first series. A hidden source
            // fails, and an empty or missing source falls through to the base formatting.
            var series = chart[0];
            IAxisDataSource ads = series.GetCategoryAxisSource(chart);
            if (ads != null)
            {
                int count = ads.Count;
                if (ads.Hidden)
                    return FormatResult.Failed;
                if (count > 0)
                {
                    // With a painting context, the computed layout decides whether dates are
                    // shown. Without one, an Auto axis asks whether the data can show as dates,
                    // and a fixed axis also needs IsDateAxis.
                    bool show1904asDate;
                    if (context != null)
                    {
                        var calcedAxis = context.GetAxisLayout(this._axId);
                        show1904asDate = calcedAxis.IsDateAxis;
                    }
                    else
                    {
                        bool is1904 = workbook.Date1904;
                        bool excelDateTimeCompatible = workbook.EvaluationContext.ExcelDateTimeCompatible;
                        if (this.Auto)
                        {
                            show1904asDate = ads != null && ads.CanShowAsDateAxis(true, false, is1904, excelDateTimeCompatible);
                        }
                        else
                            show1904asDate = IsDateAxis && ads != null && ads.CanShowAsDateAxis(false, true, is1904, excelDateTimeCompatible);
                    }
                    // Even when dates are chosen, they are used only if the data also passes this
                    // check with the workbook's settings.
                    if (show1904asDate && ads.CanShowAsDateAxis(false, true, workbook.Date1904, workbook.EvaluationContext.ExcelDateTimeCompatible))
                    {
                        double number;
                        if (value is double)
                        {
                            number = (double)value;
                            // A NaN value is replaced by the source's number at dataPointIndex; if
                            // that is NaN too, the label fails.
                            if (double.IsNaN(number))
                            {
                                NumberValue numberValue = ads.GetNumberValue(dataPointIndex);
                                number = numberValue._value;
                                if (double.IsNaN(number))
                                {
                                    return FormatResult.Failed;
                                }
                                else
                                {
                                    value = number;
                                }
                            }
                        }
                        else if (value is NumberValue)
                        {
                            value = ((NumberValue)value)._value;
                        }

                        // With a source-linked format, the number format of the first category
                        // value is used when that value is a NumberValue; otherwise the axis' own
                        // format applies.
                        if (_numFmt.SourceLinked)
                        {
                            object o = ads.GetValue(0, 0);
                            if (o is NumberValue)
                            {
                                NumberValue nv = (NumberValue)o;
                                return nv._numFmt.GetFormatter(workbook, workbook._workbookSet.Culture).Format(value, workbook.FormatOptions);
                            }
                        }
                        return _numFmt.Format(workbook, value);
                    }
                    else if (isCategoryName)
                    {
                        // Category names are formatted by GetCategoryText at the requested level.
                        return GetCategoryText(chartObject, ads, levelIndex, dataPointIndex, ref _numFmt);
                    }
                    else
                    {
                        // Other labels read the value at this point and level: a null value gives
                        // the default result, and an index past the count fails.
                        if (dataPointIndex < count)
                        {
                            object v = ads.GetValue(dataPointIndex, levelIndex);
                            if (v == null)
                                return FormatResult.Default;
                            return base.GetLabelFormat(workbook, context, drawingContext, chartObject, chart, levelIndex, catIndex, dataPointIndex, v, isCategoryName);
                        }
                        return FormatResult.Failed;
                    }
                }
            }
            return base.GetLabelFormat(workbook, context, drawingContext, chartObject, chart, catIndex, dataPointIndex, catIndex + 1, value, isCategoryName);
        }

        /// <summary>
        /// Prefers the number format linked from the chart's data source for this axis, and falls
        /// back to the axis' own format.
        /// </summary>
        private protected override NumberFormat GetLinkedNumberFormat(ChartObject chartObject, Chart chart)
        {
            var series = chart[0];
            INumberDataSource reference = chart.GetAxisDataSource(chartObject, this);
            if (reference != null)
            {
                return reference.GetLinkedNumberFormat();
            }
            return _numFmt._numFmt;
        }

        /// <summary>
        /// A string is returned as text. A NumberValue is formatted with its own format, or with
        /// General when that is empty, using the workbook's culture. NaN and any other type fail.
        /// </summary>
        internal static FormatResult GetCategoryText(ChartObject chartObject, IAxisDataSource axisDataSource, int level, int index, ref LinkedNumberFormat _numFmt)
        {
            object v = axisDataSource.GetValue(index, level);

            if (v is string)
            {
                return FormatResult.Create((string)v, DisplayValueStyle.Text, FormatColorEnum.None);
            }
            else if (v is NumberValue)
            {
                NumberValue nv = (NumberValue)v;
                if (Double.IsNaN(nv._value))
                    return FormatResult.Failed;
                Workbook workbook = chartObject.WorksheetDrawing.Worksheet._workbook;

                var nf = nv._numFmt.IsEmpty() ? NumberFormat.GeneralInternal : nv._numFmt;
                return nf.GetFormatter(workbook, workbook._workbookSet.Culture).Format(nv._value, workbook.FormatOptions);
            }
            return FormatResult.Failed;
        }

        /// <summary>
        /// A date axis runs DateAxisCalculator over the chart's first category source for this
        /// axis. Each unit and time unit pair comes from the calculator when that time unit is Auto
        /// and from the axis settings otherwise, so a unit follows its time unit's Auto state, not
        /// its own value. Other axes use the base calculation.
        /// </summary>
        internal override ChartAxisLayout CalculateAutomaticAxis(ChartObject chartObject)
        {
            PlotArea pa = chartObject.PlotArea;
            if (IsDateAxis)
            {
                var chart = pa.GetChartFromAxis(this);
                IAxisDataSource ads = chart.GetAxisDataSource(pa, this, 0);
                var dateAxisCalc = new DateAxisCalculator();
                // The source's Data is cast to INumericValues, which throws if the data has
                // another type.
                dateAxisCalc.Calculate(chartObject, this, (INumericValues)ads.Data);
                return new ChartAxisLayout(this, false)
                {
                    IsDateAxis = true,
                    Min = dateAxisCalc.Minimum,
                    Max = dateAxisCalc.Maximum,
                    MajorUnit = MajorTimeUnit == TimeUnit.Auto ? dateAxisCalc.MajorUnit : this.MajorUnit,
                    MajorTimeUnit = MajorTimeUnit == TimeUnit.Auto ? dateAxisCalc.MajorTimeUnit : this.MajorTimeUnit,
                    MinorUnit = MinorTimeUnit == TimeUnit.Auto ? dateAxisCalc.MinorUnit : this.MinorUnit,
                    MinorTimeUnit = MinorTimeUnit == TimeUnit.Auto ? dateAxisCalc.MinorTimeUnit : this.MinorTimeUnit,
                    BaseTimeUnit = BaseTimeUnit == TimeUnit.Auto ? dateAxisCalc.BaseTimeUnit : this.BaseTimeUnit,
                    ReverseOrder = this.ReverseOrder,
                    LabelInterval = this.TickLabelSkip
                };
            }
            return base.CalculateAutomaticAxis(chartObject);
        }

        private protected override Axis CreateInstance()
        {
            return new CategoryAxis();
        }
        public override Axis Clone()
        {
            // Copies the category-specific fields and flags onto the object returned by the base
            // Clone.
            var axis = (CategoryAxis)base.Clone();
            axis._baseTimeUnit = this._baseTimeUnit;
            axis._majorTimeUnit = this._majorTimeUnit;
            axis._minorTimeUnit = this._minorTimeUnit;
            axis._majorUnit = this._majorUnit;
            axis._minorUnit = this._minorUnit;
            axis._lblAlgn = this._lblAlgn;
            axis._noMultiLvlLbl = this._noMultiLvlLbl;
            axis._lblOffset = this._lblOffset;
            axis.Auto = this.Auto;
            axis.IsDateAxis = this.IsDateAxis;
            return axis;
        }

        public override TextDocument GetAutoTextDocument(ChartObject chartObject)
        {
            // Default text comes from the chart style for category axes and is then prepared by
            // the chart object.
            var textDcoument = chartObject.Style.GetDefaultTextFormat(ChartElement.CategoryAxis, chartObject.Worksheet.Workbook, chartObject);
            chartObject.PrepareAutoTextDocument(textDcoument);
            return textDcoument;
        }

        internal override void UpdateAreaTextFormat(ChartObject chartObject, TextFormat defaultFormat)
        {
            // Merges the area's default text format into this axis' text before the base update
            // runs.
            this.TextDocument = chartObject.MergeAreaTextFormat(this.TextDocument, defaultFormat, ChartElement.CategoryAxis);
            base.UpdateAreaTextFormat(chartObject, defaultFormat);
        }
    }
}
