/*
 * Exposes the internal chart axis model through the public axis interfaces. AxesImpl looks up an
 * axis by type and group on the chart object and wraps it in a new AxisImpl, or returns null when
 * there is none. AxisImpl keeps the chart object and one axis model. Its properties read from that
 * model, and each successful change writes to it and then repaints the chart through NotifyUI.
 * Some settings are stored on the axes that cross this one: crossing mode, crossing point and
 * between-categories. Category names and formulas are written into the series of every chart
 * plotted on the axis.
 */
using GrapeCity.Spreadsheet.API.Charts;
using System;

namespace GrapeCity.Spreadsheet.Charts
{
    // CLASS: AxesImpl
    internal sealed class AxesImpl : IAxes
    {
        /// <summary>
        /// Every axis lookup and every wrapper this indexer hands out goes through this chart
        /// object.
        /// </summary>
        private readonly ChartObject _chartObject;

        public AxesImpl(ChartObject chartObject)
        {
            _chartObject = chartObject;
        }

        /// <summary>
        /// Each read builds a new AxisImpl, so two reads of the same axis never give the same
        /// reference. The group defaults to Primary, and the result is null when the chart has no
        /// axis of that type in that group.
        /// </summary>
        public IAxis this[AxisType type, AxisGroup group = AxisGroup.Primary]
        {
            get
            {
                var axis = _chartObject.GetAxis(type, group);
                if (axis != null) return new AxisImpl(_chartObject, axis);
                return null;
            }
        }

        /// <summary>
        /// The count is taken from the plot area, not from lookups through the indexer.
        /// </summary>
        public int Count => _chartObject.PlotArea.GetAxisCount();
    }

    // CLASS: AxisImpl
    internal class AxisImpl : IAxis
    {
        /// <summary>
        /// Set once in the constructor; it can be a value, category or date axis, and many members
        /// below branch on which interfaces it implements at run time.
        /// </summary>
        private Axis _axis;

        /// <summary>
        /// Used to reach the plot area, to find crossing axes and to repaint after a change.
        /// </summary>
        private ChartObject _chartObject;

        public AxisImpl(ChartObject chartObject, Axis axis)
        {
            this._axis = axis;
            this._chartObject = chartObject;
        }

        internal Axis Axis
        {
            get
            {
                return this._axis;
            }
        }

        internal ChartObject ChartObject
        {
            get
            {
                return this._chartObject;
            }
        }

        /// <summary>
        /// The getter asks the chart object how this axis is crossed. The setter acts only on a
        /// category axis and writes CrossBetween to the value axis named by CrossAx. Between maps
        /// to true and Midpoint to false. If there is no such value axis, nothing changes and no
        /// repaint happens.
        /// </summary>
        public bool AxisBetweenCategories
        {
            get
            {
                return this._chartObject.GetCrossBetween(this._axis) == CrossBetween.Between;
            }
            set
            {
                if (this._axis is ICategoryAxis)
                {
                    var valueAxis = this._chartObject.GetAxis(this._axis.CrossAx) as ValueAxis;
                    if (valueAxis != null)
                    {
                        valueAxis.CrossBetween = value ? CrossBetween.Between : CrossBetween.Midpoint;
                        this.NotifyUI();
                    }
                }
            }
        }

        public IChartFormat Format
        {
            get
            {
                return new ChartFormatImpl(_axis, _chartObject);
            }
        }

        /// <summary>
        /// Every setter that changes the model ends here, so the chart redraws with the new
        /// settings.
        /// </summary>
        private void NotifyUI()
        {
            _chartObject.Repaint();
        }

        /// <summary>
        /// A title counts as present when the axis model holds a Title object.
        /// </summary>
        public bool HasTitle
        {
            get
            {
                return _axis.Title != null;
            }
            set
            {
                Chart chart = _chartObject.PlotArea.GetChartFromAxis(_axis);
                // The && short-circuits, so ShowTitle is not called when the chart type plotting
                // this axis does not support axis titles. The repaint happens only when ShowTitle
                // returns true.
                if (chart.SupportAxisTitle() && _axis.ShowTitle(_chartObject, value))
                {
                    NotifyUI();
                }
            }
        }

        public ITickLabels TickLabels
        {
            get
            {
                return new TickLabelsImpl(_axis, _chartObject);
            }
        }

        /// <summary>
        /// Returns null while the axis has no title, so HasTitle must be set to true before the
        /// title can be edited.
        /// </summary>
        public IAxisTitle AxisTitle
        {
            get
            {
                if (!HasTitle)
                {
                    return null;
                }
                return new AxisTitleImpl(_axis, _chartObject);
            }
        }

        public DisplayUnit DisplayUnit
        {
            get
            {
                return _axis.GetDisplayUnit();
            }
            // Percentage is ignored without error; any other unit is stored and the chart
            // repaints.
            set
            {
                if (value != DisplayUnit.Percentage)
                {
                    _axis.SetDisplayUnit(_chartObject, value);
                    NotifyUI();
                }
            }
        }

        public double DisplayUnitCustom
        {
            get
            {
                return _axis.GetDisplayUnitCustom();
            }
            set
            {
                _axis.SetDisplayUnitCustom(_chartObject, value);
                NotifyUI();
            }
        }

        public bool HasDisplayUnitLabel
        {
            get
            {
                return _axis.HasDisplayUnitLabel();
            }
            // The label is shown or hidden with the default title rotation that the chart type
            // plotting this axis computes for it.
            set
            {
                _axis.ShowDisplayUnitLabel(_chartObject, value,
                    _chartObject.PlotArea.GetChartFromAxis(_axis).GetDefaultAxisTitleRotation(_chartObject, _axis));
                NotifyUI();
            }
        }

        public IDisplayUnitLabel DisplayUnitLabel
        {
            get
            {
                if (!HasDisplayUnitLabel) return null;
                // The wrapper is built over the axis model viewed as a value axis.
                return new DisplayUnitLabel((IValueAxis)_axis, _chartObject);
            }
        }

        /// <summary>
        /// Only an actual change is applied. Linear is always accepted, while Logarithmic is
        /// accepted only when CanChangeToLogarithmic allows it.
        /// </summary>
        public ScaleType ScaleType
        {
            get { return _axis.ScaleType; }
            set
            {
                if (_axis.ScaleType != value)
                {
                    if (value == ScaleType.Linear || this.CanChangeToLogarithmic())
                    {
                        _axis.ScaleType = value;
                        this.NotifyUI();
                    }
                }
            }
        }

        public double LogBase
        {
            get { return _axis.LogarithmicScale; }
            set
            {
                // Accepts bases from 2 to 1000 inclusive. For example, 10 is stored while 1.5 or
                // 1001 is dropped silently. A value equal to the current base is skipped, so no
                // repaint happens.
                if (value >= 2.0 && value <= 1000.0 && value != _axis.LogarithmicScale && this.CanChangeToLogarithmic())
                {
                    _axis.LogarithmicScale = value;
                    this.NotifyUI();
                }
            }
        }

        /// <summary>
        /// A logarithmic scale fails when a fixed bound is zero or negative. Example: a fixed
        /// minimum of 0 gives false. An automatic minimum (NaN) is never checked, so it passes.
        /// </summary>
        private bool CanChangeToLogarithmic()
        {
            return !(!MaximumScaleIsAuto && MaximumScale <= 0.0) && !(!MinimumScaleIsAuto && MinimumScale <= 0.0);
        }

        /// <summary>
        /// Reversing this axis moves every axis that crosses it to the opposite side, because the
        /// old side now holds the far end of the reversed axis. NotifyUI runs only inside the
        /// branch where GetCrossAxes returned an array.
        /// </summary>
        bool IAxis.ReversePlotOrder
        {
            get
            {
                return _axis.ReverseOrder;
            }
            set
            {
                Axis axis = _axis;
                if (axis.ReverseOrder != value)
                {
                    axis.ReverseOrder = value;
                    Axis[] crossAxes = _chartObject.PlotArea.GetCrossAxes(_axis.Id);
                    if (crossAxes != null)
                    {
                        for (int i = 0; i < crossAxes.Length; i++)
                        {
                            Axis axis2 = crossAxes[i];
                            // Left and Right swap and Top turns into Bottom. Every other position,
                            // Bottom included, falls to the last branch and becomes Top.
                            if (axis2.Position == Position.Left)
                            {
                                axis2.Position = Position.Right;
                            }
                            else if (axis2.Position == Position.Top)
                            {
                                axis2.Position = Position.Bottom;
                            }
                            else if (axis2.Position == Position.Right)
                            {
                                axis2.Position = Position.Left;
                            }
                            else
                            {
                                axis2.Position = Position.Top;
                            }
                        }
                        this.NotifyUI();
                    }
                }
            }
        }

        /// <summary>
        /// Both spacing setters store the value as given and always repaint.
        /// </summary>
        public int TickMarkSpacing
        {
            get { return _axis.TickMarkSkip; }
            set
            {
                _axis.TickMarkSkip = value;
                this.NotifyUI();
            }
        }

        public int TickLabelSpacing
        {
            get { return _axis.TickLabelSkip; }
            set
            {
                _axis.TickLabelSkip = value;
                this.NotifyUI();
            }
        }

        /// <summary>
        /// A skip of -1 marks automatic label spacing. Turning it off sets 1, so every label is
        /// drawn. Setting the current state returns early without a repaint.
        /// </summary>
        public bool TickLabelSpacingIsAuto
        {
            get { return _axis.TickLabelSkip == -1; }
            set
            {
                if (TickLabelSpacingIsAuto == value) return;
                _axis.TickLabelSkip = (value ? -1 : 1);
                this.NotifyUI();
            }
        }

        /// <summary>
        /// The getter reads the crossing mode from the axis named by this axis's CrossAx, while the
        /// setter writes to every axis that GetCrossAxes returns for this axis's Id.
        /// </summary>
        Crosses IAxis.Crosses
        {
            get
            {
                Axis axis = _chartObject.PlotArea.GetAxis(_axis.CrossAx);
                return axis.Crosses;
            }
            set
            {
                Crosses crosses = ((IAxis)this).Crosses;
                if (crosses != value)
                {
                    Axis[] crossAxes = _chartObject.PlotArea.GetCrossAxes(this._axis.Id);
                    if (crossAxes != null && crossAxes.Length != 0)
                    {
                        for (int i = 0; i < crossAxes.Length; i++)
                        {
                            Axis axis = crossAxes[i];
                            axis.Crosses = value;
                            // A crossing mode replaces any fixed crossing point, so CrossesAt is
                            // reset to NaN, and the position is worked out again for the new mode.
                            axis.CrossesAt = double.NaN;
                            axis.Position = GetInitAxisPosition(axis.Position, axis.Crosses, this._axis);
                        }
                        this.NotifyUI();
                    }
                }
            }
        }

        /// <summary>
        /// Bottom and Top count as horizontal axes; every other position is treated as vertical.
        /// </summary>
        internal static Position GetInitAxisPosition(Position position, Crosses currentCrosses, Axis crossAx)
        {
            if (position == Position.Bottom || position == Position.Top)
            {
                return GetInitAxisPosition(isHorizontal: true, currentCrosses, crossAx);
            }
            return GetInitAxisPosition(isHorizontal: false, currentCrosses, crossAx);
        }

        /// <summary>
        /// Example: a horizontal axis with Minimum gives Bottom, but Top when crossAx is reversed.
        /// Maximum gives the mirror result. With no crossAx, the mode is replaced by (Crosses)(-1)
        /// before the switch, and the default branch gives Left for vertical or Bottom for
        /// horizontal.
        /// </summary>
        internal static Position GetInitAxisPosition(bool isHorizontal, Crosses currentCrosses, Axis crossAx)
        {
            if (crossAx == null)
            {
                currentCrosses = (Crosses)(-1);
            }
            switch (currentCrosses)
            {
                case Crosses.AutoZero:
                case Crosses.Minimum:
                    if (isHorizontal)
                    {
                        if (!crossAx.ReverseOrder)
                        {
                            return Position.Bottom;
                        }
                        return Position.Top;
                    }
                    if (!crossAx.ReverseOrder)
                    {
                        return Position.Left;
                    }
                    return Position.Right;
                case Crosses.Maximum:
                    if (isHorizontal)
                    {
                        if (!crossAx.ReverseOrder)
                        {
                            return Position.Top;
                        }
                        return Position.Bottom;
                    }
                    if (!crossAx.ReverseOrder)
                    {
                        return Position.Right;
                    }
                    return Position.Left;
                default:
                    if (!isHorizontal)
                    {
                        return Position.Left;
                    }
                    return Position.Bottom;
            }
        }

        /// <summary>
        /// The getter returns NaN when the crossing axis named by CrossAx is not found in the plot
        /// area.
        /// </summary>
        public double CrossesAt
        {
            get
            {
                Axis axis = _chartObject.PlotArea.GetAxis(_axis.CrossAx);
                if (axis == null)
                {
                    return double.NaN;
                }
                return axis.CrossesAt;
            }
            set
            {
                // Setting a crossing point on each axis that crosses this one also sets its mode
                // to AutoZero and places it again. The repaint happens only if at least one
                // crossing axis exists.
                Axis[] crossAxes = _chartObject.PlotArea.GetCrossAxes(_axis.Id);
                if (crossAxes != null && crossAxes.Length != 0)
                {
                    for (int i = 0; i < crossAxes.Length; i++)
                    {
                        Axis axis = crossAxes[i];
                        axis.CrossesAt = value;
                        axis.Crosses = Crosses.AutoZero;
                        axis.Position = GetInitAxisPosition(axis.Position, axis.Crosses, _axis);
                    }
                    this.NotifyUI();
                }
            }
        }

        public TickLabelPosition TickLabelPosition
        {
            get { return _axis.TickLabelPosition; }
            set
            {
                _axis.TickLabelPosition = value;
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Only the Deleted flag is set; the axis model stays in the chart.
        /// </summary>
        public void Delete()
        {
            _axis.Deleted = true;
            this.NotifyUI();
        }

        /// <summary>
        /// Non-category axes report Unspecified. Auto is tested before IsDateAxis, so an automatic
        /// axis reports AutomaticScale even when its date flag is set.
        /// </summary>
        public CategoryType CategoryType
        {
            get
            {
                ICategoryAxis categoryAxis = _axis as ICategoryAxis;
                if (categoryAxis == null)
                {
                    return CategoryType.Unspecified;
                }
                if (categoryAxis.Auto)
                {
                    return CategoryType.AutomaticScale;
                }
                if (!categoryAxis.IsDateAxis)
                {
                    return CategoryType.CategoryScale;
                }
                return CategoryType.TimeScale;
            }
            set
            {
                ICategoryAxis ca = _axis as ICategoryAxis;
                if (ca == null) return;
                PlotArea pa = _chartObject.PlotArea;
                switch (value)
                {
                    case CategoryType.AutomaticScale:
                        ca.Auto = true;
                        ca.IsDateAxis = false;
                        break;
                    case CategoryType.CategoryScale:
                        ca.Auto = false;
                        ca.IsDateAxis = false;
                        break;
                    // The time scale is refused when the plot area does not support date axes. An
                    // axis that is already a date axis keeps its base unit; only one converted
                    // from a category axis starts at Days.
                    case CategoryType.TimeScale:
                        if (!pa.SupportDateAxis)
                        {
                            return;
                        }
                        ca.Auto = false;
                        if (!ca.IsDateAxis)
                        {
                            ca.IsDateAxis = true;
                            ((IDateAxis)ca).BaseTimeUnit = API.Charts.TimeUnit.Days;
                        }
                        break;
                    // Any other value, Unspecified included, returns before the series are updated
                    // or the chart repaints.
                    default:
                        return;
                }
                // The new type is pushed into the category source of every series in each chart
                // that is shown on this category axis, skipping series that have no source.
                int num = 0;
                int chartCount = pa.ChartCount;
                while (num < chartCount)
                {
                    Chart chart = pa.GetChart(num);
                    if (chart.IsShownInCategoryAxis(pa, _axis))
                    {
                        int i = 0;
                        int count = chart.Count;
                        while (i < count)
                        {
                            Series series = chart[i];
                            Data.IAxisDataSource categoryAxisSource = series.GetCategoryAxisSource(chart, false, false, true);
                            if (categoryAxisSource != null)
                            {
                                categoryAxisSource.SetCategoryType(_chartObject, value);
                            }
                            i++;
                        }
                    }
                    num++;
                }
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Both time-unit properties are read and written through the date-axis view of the axis
        /// model.
        /// </summary>
        public API.Charts.TimeUnit MinorUnitScale
        {
            get { return ((IDateAxis)_axis).MinorTimeUnit; }
            set
            {
                ((IDateAxis)_axis).MinorTimeUnit = value;
                this.NotifyUI();
            }
        }

        public API.Charts.TimeUnit MajorUnitScale
        {
            get { return ((IDateAxis)_axis).MajorTimeUnit; }
            set
            {
                ((IDateAxis)_axis).MajorTimeUnit = value;
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Value axes are checked before date axes, and any other axis reports 0. The setter still
        /// repaints when neither interface matches.
        /// </summary>
        public double MajorUnit
        {
            get
            {
                if (_axis is IValueAxis valueAxis)
                {
                    return valueAxis.MajorUnit;
                }
                if (_axis is IDateAxis dateAxis)
                {
                    return dateAxis.MajorUnit;
                }
                return 0.0;
            }
            set
            {
                if (_axis is IValueAxis valueAxis)
                {
                    valueAxis.MajorUnit = value;
                }
                else if (_axis is IDateAxis dateAxis)
                {
                    dateAxis.MajorUnit = value;
                }
                this.NotifyUI();
            }
        }

        public double MinorUnit
        {
            get
            {
                if (_axis is IValueAxis valueAxis)
                {
                    return valueAxis.MinorUnit;
                }
                if (_axis is IDateAxis dateAxis)
                {
                    return dateAxis.MinorUnit;
                }
                return 0.0;
            }
            set
            {
                if (_axis is IValueAxis valueAxis)
                {
                    valueAxis.MinorUnit = value;
                }
                else if (_axis is IDateAxis dateAxis)
                {
                    dateAxis.MinorUnit = value;
                }
                this.NotifyUI();
            }
        }

        /// <summary>
        /// A unit of 0 means automatic. Turning auto off stores the unit that
        /// CalculateAutomaticAxis gives, so the axis keeps its current step but now as a fixed
        /// value. NotifyUI runs both in the MajorUnit setter and here.
        /// </summary>
        public bool MajorUnitIsAuto
        {
            get { return MajorUnit == 0.0; }
            set
            {
                if (value)
                {
                    this.MajorUnit = 0.0;
                }
                else
                {
                    this.MajorUnit = this._axis.CalculateAutomaticAxis(this._chartObject).MajorUnit;
                }
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Same scheme as MajorUnitIsAuto: 0 means automatic, and turning auto off fixes the
        /// computed minor unit.
        /// </summary>
        public bool MinorUnitIsAuto
        {
            get { return MinorUnit == 0.0; }
            set
            {
                if (value)
                {
                    this.MinorUnit = 0.0;
                }
                else
                {
                    this.MinorUnit = this._axis.CalculateAutomaticAxis(this._chartObject).MinorUnit;
                }
                this.NotifyUI();
            }
        }

        /// <summary>
        /// The repaint happens only when ShowMajorGridlines returns true.
        /// </summary>
        public bool HasMajorGridlines
        {
            get { return _axis.HasMajorGridlines; }
            set
            {
                if (_axis.ShowMajorGridlines(_chartObject, value))
                {
                    this.NotifyUI();
                }
            }
        }

        /// <summary>
        /// Minor gridlines count as present when the axis holds shape properties for them. The
        /// repaint again depends on the value returned by the Show call.
        /// </summary>
        public bool HasMinorGridlines
        {
            get { return _axis.MinorGridlinesSpPr != null; }
            set
            {
                if (_axis.ShowMinorGridlines(_chartObject, value))
                {
                    this.NotifyUI();
                }
            }
        }

        /// <summary>
        /// Both gridline accessors return null while the gridlines are off. The third constructor
        /// argument chooses major (true) or minor (false).
        /// </summary>
        public API.Charts.IGridlines MajorGridlines
        {
            get
            {
                if (!HasMajorGridlines)
                {
                    return null;
                }
                return new GridlinesImpl(_chartObject, _axis, true);
            }
        }

        public API.Charts.IGridlines MinorGridlines
        {
            get
            {
                if (!HasMinorGridlines)
                {
                    return null;
                }
                return new GridlinesImpl(_chartObject, _axis, false);
            }
        }

        /// <summary>
        /// Only a CategoryAxis is handled here, while the formula accessors also accept
        /// CategoryAxisEx. The getter returns the string values of the first series of the first
        /// chart shown on this axis, or null when that series has no category source.
        /// </summary>
        public string[] CategoryNames
        {
            get
            {
                if (this._axis is CategoryAxis)
                {
                    PlotArea plotArea = this._chartObject.PlotArea;
                    int num = 0;
                    int chartCount = plotArea.ChartCount;
                    while (num < chartCount)
                    {
                        Chart chart = plotArea.GetChart(num);
                        if (chart.IsShownInAxis(plotArea, this._axis))
                        {
                            return chart[0].GetCategoryAxisSource(chart, false, false, true)?.GetStringSeriesValues();
                        }
                        num++;
                    }
                }
                return null;
            }
            set
            {
                if (this._axis is CategoryAxis)
                {
                    PlotArea plotArea = this._chartObject.PlotArea;
                    int num = 0;
                    int chartCount = plotArea.ChartCount;
                    while (num < chartCount)
                    {
                        Chart chart = plotArea.GetChart(num);
                        // The setter writes the same names into every series of every chart shown
                        // on this axis. It passes true as the second argument, where the getter
                        // passes false, and repaints once after the loop.
                        if (chart.IsShownInAxis(plotArea, this._axis))
                        {
                            int i = 0;
                            int count = chart.Count;
                            while (i < count)
                            {
                                chart[i].GetCategoryAxisSource(chart, true, false, true).SetSeriesValues(value);
                                i++;
                            }
                        }
                        num++;
                    }
                    this.NotifyUI();
                }
            }
        }

        /// <summary>
        /// Returns the category formula of the first series of the first chart shown on this axis.
        /// isA1 selects A1 notation, and false selects R1C1.
        /// </summary>
        private string GetCategoryNamesFormula(bool isA1)
        {
            if (this._axis is CategoryAxis || this._axis is CategoryAxisEx)
            {
                PlotArea plotArea = this._chartObject.PlotArea;
                int num = 0;
                int chartCount = plotArea.ChartCount;
                while (num < chartCount)
                {
                    Chart chart = plotArea.GetChart(num);
                    if (chart.IsShownInAxis(plotArea, this._axis))
                    {
                        return chart[0].GetCategoryAxisSource(chart, false, false, true)?.GetFormula(isA1, false);
                    }
                    num++;
                }
            }
            return null;
        }

        private void SetCategoryNamesFormula(string value, bool isA1)
        {
            if (this._axis is CategoryAxis || this._axis is CategoryAxisEx)
            {
                // A null or empty formula clears the category data of each series. Any other text
                // is set as the formula on each series.
                bool flag = !string.IsNullOrEmpty(value);
                PlotArea plotArea = this._chartObject.PlotArea;
                int num = 0;
                int chartCount = plotArea.ChartCount;
                while (num < chartCount)
                {
                    Chart chart = plotArea.GetChart(num);
                    if (chart.IsShownInAxis(plotArea, this._axis))
                    {
                        int i = 0;
                        int count = chart.Count;
                        while (i < count)
                        {
                            if (flag)
                            {
                                chart[i].GetCategoryAxisSource(null, true, false, true).SetFormula(isA1, value, this._chartObject);
                            }
                            else
                            {
                                chart[i].SetCategorySourceData(this._chartObject, this._chartObject.Worksheet, (Data.IAxisDataSource)null);
                            }
                            i++;
                        }
                    }
                    num++;
                }
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Both formula properties share one getter and one setter and differ only in notation.
        /// </summary>
        public string CategoryNamesFormula
        {
            get
            {
                return this.GetCategoryNamesFormula(true);
            }
            set
            {
                this.SetCategoryNamesFormula(value, true);
            }
        }

        public string CategoryNamesFormulaR1C1
        {
            get
            {
                return this.GetCategoryNamesFormula(false);
            }
            set
            {
                this.SetCategoryNamesFormula(value, false);
            }
        }

        /// <summary>
        /// Only date axes carry a base unit. Other axes report Auto and ignore assignments.
        /// </summary>
        public API.Charts.TimeUnit BaseUnit
        {
            get
            {
                if (this._axis is IDateAxis dateAxis)
                {
                    return dateAxis.BaseTimeUnit;
                }
                return API.Charts.TimeUnit.Auto;
            }
            set
            {
                if (this._axis is IDateAxis dateAxis)
                {
                    dateAxis.BaseTimeUnit = value;
                    this.NotifyUI();
                }
            }
        }

        public bool BaseUnitIsAuto
        {
            get { return BaseUnit == API.Charts.TimeUnit.Auto; }
            set
            {
                // Setting the current state returns early. Turning auto off fixes the base unit
                // that CalculateAutomaticAxis computes.
                if (value == BaseUnitIsAuto) return;
                BaseUnit = value ? API.Charts.TimeUnit.Auto : this._axis.CalculateAutomaticAxis(this._chartObject).BaseTimeUnit;
            }
        }

        /// <summary>
        /// NaN marks an automatic bound, and axes that are neither value nor date axes report NaN.
        /// The setter refuses zero or negative bounds on a logarithmic value axis. NaN passes that
        /// test, because NaN &lt;= 0.0 is false, so the bound can still be made automatic. Date
        /// axes have no such check.
        /// </summary>
        public double MaximumScale
        {
            get
            {
                if (this._axis is IValueAxis valueAxis)
                {
                    return valueAxis.Max;
                }
                if (this._axis is IDateAxis dateAxis)
                {
                    return dateAxis.Max;
                }
                return double.NaN;
            }
            set
            {
                if (this._axis is IValueAxis valueAxis)
                {
                    if (value <= 0.0 && valueAxis.ScaleType == ScaleType.Logarithmic)
                    {
                        return;
                    }
                    valueAxis.Max = value;
                }
                else if (this._axis is IDateAxis dateAxis)
                {
                    dateAxis.Max = value;
                }
                this.NotifyUI();
            }
        }

        public double MinimumScale
        {
            get
            {
                if (this._axis is IValueAxis valueAxis)
                {
                    return valueAxis.Min;
                }
                if (this._axis is IDateAxis dateAxis)
                {
                    return dateAxis.Min;
                }
                return double.NaN;
            }
            set
            {
                if (this._axis is IValueAxis valueAxis)
                {
                    if (value <= 0.0 && valueAxis.ScaleType == ScaleType.Logarithmic)
                    {
                        return;
                    }
                    valueAxis.Min = value;
                }
                else if (this._axis is IDateAxis dateAxis)
                {
                    dateAxis.Min = value;
                }
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Turning auto off freezes the current computed maximum. Turning it on stores NaN. The
        /// repaint happens both in MaximumScale and here.
        /// </summary>
        public bool MaximumScaleIsAuto
        {
            get
            {
                return double.IsNaN(MaximumScale);
            }
            set
            {
                if (value == MaximumScaleIsAuto) return;
                MaximumScale = value ? double.NaN : this._axis.CalculateAutomaticAxis(this._chartObject).Max;
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Same as MaximumScaleIsAuto, for the lower bound.
        /// </summary>
        public bool MinimumScaleIsAuto
        {
            get
            {
                return double.IsNaN(MinimumScale);
            }
            set
            {
                if (value == MinimumScaleIsAuto) return;
                MinimumScale = value ? double.NaN : this._axis.CalculateAutomaticAxis(this._chartObject).Min;
                this.NotifyUI();
            }
        }

        /// <summary>
        /// Value is tested before Category. Any axis that is neither reports Series.
        /// </summary>
        public AxisType Type
        {
            get
            {
                Axis axis = _axis;
                if (axis is IValueAxis)
                {
                    return AxisType.Value;
                }
                if (axis is ICategoryAxis)
                {
                    return AxisType.Category;
                }
                return AxisType.Series;
            }
        }

        /// <summary>
        /// Both tick-mark setters apply and repaint only when the value actually changes.
        /// </summary>
        public TickMark MinorTickMark
        {
            get { return _axis.MinorTickMark; }
            set
            {
                if (_axis.MinorTickMark != value)
                {
                    _axis.MinorTickMark = value;
                    this.NotifyUI();
                }
            }
        }

        public TickMark MajorTickMark
        {
            get { return _axis.MajorTickMark; }
            set
            {
                if (this._axis.MajorTickMark != value)
                {
                    this._axis.MajorTickMark = value;
                    this.NotifyUI();
                }
            }
        }

        /// <summary>
        /// Read-only here; Delete is the only member of this class that changes the axis's
        /// presence.
        /// </summary>
        public bool Visible
        {
            get { return this._axis.Visible; }
        }
    }
}
