using System;

using System.Text;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
    /// <summary>
    /// Axis with numerical values
    /// </summary>
    /// <remarks>
    /// The axis provides a diagram axis for both real and integer values.
    /// When the width of the diagram is not enough to draw
    /// all tick labels, not all labels will be drawn. The ToWorldFromValue function
    /// converts from one set of values (the model coordinate system) to another (the world coordinate system)-that is, from the coordinate system in which the axis is defined to the diagram coordinate
    /// system in which it is rendered. All functions and properties use the term value to refer to the coordinate system in which the values are formulated, while the result of the ToWorldFromValue function is a coordinate in the world coordinate system.
    /// </remarks>
    internal class NumericalAxis : Axis
    {
        private const double MIN_LOG_VALUE = 0.0001;
        private double _labelScale = 1.0;
        private bool _isDisplayScale = true;
        private bool _isLogarithmic;
        private bool _isDatetime;

        /// <summary>
        /// Gets or sets whether the axis has a logarithmic scale. By default, false.
        /// </summary>
        /// <remarks>
        /// If the axis has a logarithmic scale (if <see cref="IsLogarithmic"/> = <b>true</b>), you cannot set the minimum value of <see cref="ActualMin"/> and maximum value <see cref="ActualMax"/>
        /// for logarithmic values less than or equal to zero. If you do, these values will be reset to 0.0001.
        /// </remarks>
        public bool IsLogarithmic
        {
            get { return _isLogarithmic; }
            set
            {
                _isLogarithmic = value;

                // _isLogarithmic is set first, so the ActualMin and ActualMax setters also apply
                // the log clamp. Limits set before the switch are corrected here.
                if (_isLogarithmic && ActualMin <= 0.0)
                {
                    ActualMin = MIN_LOG_VALUE;
                }
                if (_isLogarithmic && ActualMax <= 0.0)
                {
                    ActualMax = MIN_LOG_VALUE;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the axis is a datetime axis.
        /// </summary>
        public bool IsDateTime
        {
            get { return _isDatetime; }
            set
            {
                _isDatetime = value;
            }
        }

        /// <summary>
        /// Gets or sets the hole of the logarithmic axis for the value <see cref="Axis.CrossingValue"/>.
        /// </summary>
        /// <remarks>
        /// Since the log (0) function is treated as undefined, when the axis has a logarithmic scale (if <see cref="IsLogarithmic"/> = <b>true</b>),
        /// it must define a hole from 0 to value of the <see cref="HoleValue"/> property.
        /// </remarks>
        public override double HoleValue
        {
            // A log axis with no hole value gets 1.0 written into the base property, so later
            // reads return 1.0 without this check.
            get { return _isLogarithmic && double.IsNaN(_holeValue) ? (base.HoleValue = 1.0) : base.HoleValue; }
            set { base.HoleValue = value; }
        }

        /// <summary>
        /// Gets or sets this scaling factor for numbers on the axis. By default, 1.0.
        /// </summary>
        /// <remarks>
        /// For example, if the axis contains large values in the millions, and you set this to 1,000,000, then all numbers displayed along
        /// the axis will be divided by 1,000,000. This is useful to avoid large number with many digits. To specify display of the scale in the axis
        /// title, set the <see cref="IsDisplayScale"/> property to <b>true</b>.
        /// </remarks>
        public double LabelScale
        {
            // Date axes are never scaled and never show a scale in the title.
            get { return IsDateTime ? 1.0 : _labelScale; }
            set
            {
                // Only exact powers of ten pass, such as 1000. A value of 500 gives log10 of 2.69
                // and throws. Negative values give NaN, which fails the comparison and throws.
                double value2 = Math.Log10(value);
                if (Math.Round(value2, 0) != value2)
                    throw new ArgumentException("LabelScale should be a whole degree of 10");

                _labelScale = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to display the value of the scale appended to the axis name. By default, true.
        /// </summary>
        public bool IsDisplayScale
        {
            get { return IsDateTime ? false : _isDisplayScale; }
            set { _isDisplayScale = value; }
        }

        /// <summary>
        /// Gets or sets the axis minimum. By default, the minimum value apllied automatically.
        /// </summary>
        /// <remarks>
        /// You can apply <see cref="ActualMin"/> independently or in combination with the <see cref="AutoScale"/> property. When <see cref="AutoScale"/> is zero and you define <see cref="ActualMin"/>, the axis ignores the calculated minimum value.
        /// You can set <see cref="ActualMin"/> to the value <see cref="double.NaN"/>, in which case the minimum will be calculated automatically.
        /// You cannot set <see cref="ActualMin"/> to less than or equal to zero for logarithmic values (if <see cref="IsLogarithmic"/> = <b>true</b>). If you do, the value will be reset to 0.0001. Only positive values are allowed.
        /// </remarks>
        public override double ActualMin
        {
            get
            {
                return base.ActualMin;
            }
            set
            {
                if (IsLogarithmic && value <= 0.0)
                    base.ActualMin = MIN_LOG_VALUE;
                else
                    base.ActualMin = value;
            }
        }

        /// <summary>
        /// Gets or sets the axis maximum. By default, the maximum value apllied automatically.
        /// </summary>
        /// <remarks>
        /// You can apply <see cref="ActualMax"/> independently or in combination with the <see cref="AutoScale"/> property. For more information, see
        /// <see cref="ActualMin"/>. You cannot set <see cref="ActualMax"/> to less than or equal to zero for logarithmic values (if <see cref="IsLogarithmic"/> = <b>true</b>).
        /// If you do, the value will be reset to 0.0001. Only positive values are allowed.
        /// </remarks>
        public override double ActualMax
        {
            get
            {
                return base.ActualMax;
            }
            set
            {
                if (IsLogarithmic && value <= 0.0)
                    base.ActualMax = MIN_LOG_VALUE;
                else
                    base.ActualMax = value;
            }
        }

        /// <summary>
        /// Initializes the <see cref="NumericalAxis"/> with a given <see cref="AxisDirection"/>.
        /// </summary>
        /// <param name="parent">The parent <see cref="ChartObject"/> this object belongs to.</param>
        /// <param name="axisDirection">The general direction of the axis, either horizontal or vertical.</param>
        public NumericalAxis(ChartObject parent, AxisDirection axisDirection)
            : base(parent, axisDirection)
        {
        }

        /// <overload>
        /// Converts a axis value to a world diagram coordinate.
        /// </overload>
        /// <summary>
        /// Converts a axis value to a world diagram coordinate.
        /// </summary>
        /// <param name="val">The axis value.</param>
        /// <param name="isClipped">Specifies whether the value is clipped to the axis range.</param>
        /// <returns>The world coordinate.</returns>
        public override float ToWorldFromValue(double val, bool isClipped)
        {
            // On a logarithmic axis the position is the share of the log range, taken in whole
            // from _scaleFactor, which recalcScaleFactor sets to the full world width. For Min =
            // 1, Max = 1000 and val = 10 the offset is ln 10 / ln 1000 = 1/3 of the width. Values
            // at or below Min get offset 0.
            if (IsLogarithmic)
            {
                if (isClipped)
                {
                    // Clipping keeps val inside [Min, Max] with a floor above zero, so Math.Log
                    // below never sees zero or a negative value.
                    double min = Math.Max(Min,Double.Epsilon);
                    double max = Math.Max(Max, min);
                    var temp1 = Math.Max(min, Math.Min(val, max));
                    val = temp1;
                }

                var rs = (float)0.0;
                if (val > Min)
                    rs = (float)(((Math.Log(val) - Math.Log(Min)) / (Math.Log(Max) - Math.Log(Min))) * _scaleFactor);
                return Reversed ? _worldX2 - rs : _worldX1 + rs;
            }

            return base.ToWorldFromValue(val, isClipped);
        }

        /// <summary>
        /// Rounds x to 1, 1.5, 2, 2.5, 5 or 10 times a power of ten. With round = false it rounds
        /// up, so 340 becomes 500. With round = true it picks the closest value from the table. Log
        /// axes always get the power of ten at or below x, for example 37 gives 10. x must be
        /// positive.
        /// </summary>
        private double GetNiceNumber(double x, bool round)
        {
            var exp = (int)Math.Floor(Math.Log10(x));
            var f = x / Math.Pow(10, exp);
            double nf;

            if (IsLogarithmic)
            {
                var digits = GetNumberOfDigits(x);
                return Math.Pow(10, digits);
            }
            if (round)
            {
                if (f < 1.5)
                    nf = 1;
                else if (f < 2.5)
                    nf = 2.5;
                else if (f < 3)
                    nf = 2;
                else if (f < 7)
                    nf = 5;
                else
                    nf = 10;
            }
            else
            {
                if (f <= 1)
                    nf = 1;
                else if (f <= 1.5)
                    nf = 1.5;
                else if (f <= 2)
                    nf = 2;
                else if (f <= 2.5)
                    nf = 2.5;
                else if (f <= 5)
                    nf = 5;
                else
                    nf = 10;
            }

            return nf * Math.Pow(10, exp);
        }

        /// <summary>
        /// Applies automatic scaling on the axis, given the minimum and maximum values for the axis.
        /// </summary>
        /// <param name="min">The axis minimum</param>
        /// <param name="max">The axis maximum</param>
        public void ApplySmartAutoScale(double min, double max)
        {
            AutoScaleType autoScale = AutoScale;
            bool autoMin = (autoScale & AutoScaleType.Min) != 0;
            bool autoMax = (autoScale & AutoScaleType.Max) != 0;
            bool autoTick = (autoScale & AutoScaleType.MajorTick) != 0;
            double rangeFromDateTime = Math.Abs(max - min);

            // A fixed minimum above the data maximum is pulled down to it, and likewise a fixed
            // maximum below the data minimum is raised, so the step calculations below get a range
            // that is not negative.
            if (!autoMin)
            {
                if (autoMax && ActualMin > max)
                    ActualMin = max;
            }

            if (!autoMax)
            {
                if (autoMin && ActualMax < min)
                    ActualMax = min;
            }

            double tickStep;
            if (autoTick)
            {
                if (autoMin && autoMax)
                {
                    // Picks a rounded-up range and then a rounded step. For a range of 340 and
                    // NTicks = 6, the range becomes 500 and the step is 500 / 5 = 100.
                    if (min < max)
                    {
                        var adjustedRange = GetNiceNumber(rangeFromDateTime, false);
                        tickStep = GetNiceNumber(adjustedRange / (NTicks - 1), true);
                    }
                    else
                    {
                        // When all values are equal there is no range to scale. The axis spans
                        // NTicks - 1 unit steps starting one below the value, for example 4 to 9
                        // for a value of 5 with NTicks = 6. Clearing autoMin and autoMax keeps the
                        // later steps from overwriting these limits.
                        autoMin = autoMax = false;
                        tickStep = 1;
                        ActualMin = (min - tickStep);
                        ActualMax = (ActualMin + (tickStep * (NTicks - 1)));
                    }
                }
                else if (autoMax)
                {
                    if (ActualMin < max)
                    {
                        var adjustedRange = GetNiceNumber(max - ActualMin, false);
                        tickStep = GetNiceNumber(adjustedRange / (NTicks - 1), true);
                    }
                    else if (rangeFromDateTime > 0.0)
                    {
                        var adjustedRange = GetNiceNumber(rangeFromDateTime, false);
                        tickStep = GetNiceNumber(adjustedRange / (NTicks - 1), true);
                    }
                    else
                        tickStep = 1;
                }
                else if (autoMin)
                {
                    if (ActualMax > min)
                    {
                        var adjustedRange = GetNiceNumber(ActualMax - min, false);
                        tickStep = GetNiceNumber(adjustedRange / (NTicks - 1), true);
                    }
                    else if (rangeFromDateTime > 0.0)
                    {
                        var adjustedRange = GetNiceNumber(rangeFromDateTime, false);
                        tickStep = GetNiceNumber(adjustedRange / (NTicks - 1), true);
                    }
                    else
                        tickStep = 1;
                }
                else
                {
                    tickStep = ActualMin < ActualMax ? GetNiceNumber((ActualMax - ActualMin) / (NTicks - 1), true) : 1;
                }
            }
            else
            {
                tickStep = MajorTick.Step;
            }

            var realStep = tickStep;
            if ((MajorTick != null) && (autoScale & AutoScaleType.MajorTick) != 0)
                MajorTick.Step = tickStep;

            // Minor ticks are one fifth of the major step.
            if ((MinorTick != null) && (autoScale & AutoScaleType.MinorTick) != 0)
                MinorTick.Step = (tickStep / 5);

            // Snaps the automatic minimum down to a multiple of the step. For min = 37 and step 10
            // it becomes 30. If that lies within 10% of the data range of the data minimum, one
            // more step is taken off (30 becomes 20 for a range of 340), so the lowest point does
            // not sit on the axis edge.
            if (autoMin && !IsLogarithmic)
            {
                double cMin = min;

                // When only the minimum is automatic and the fixed maximum equals the data
                // minimum, the minimum is pushed NTicks - 1 steps lower. It stops at 0 if the data
                // was positive, so an all-positive axis does not start below zero.
                if (!autoMax && cMin != 0.0)
                {
                    if (Math.Abs(ActualMax - cMin) <= double.Epsilon)
                    {
                        bool minGTZ = (cMin > 0.0);
                        cMin -= (NTicks - 1) * tickStep;
                        if (minGTZ && cMin <= 0.0)
                            cMin = 0.0;
                    }
                }
                ActualMin = Math.Floor(cMin / tickStep) * tickStep;

                if (!IsLogarithmic && ActualMin != 0.0)
                {
                    if (Math.Abs(ActualMin - min) <= rangeFromDateTime * 0.1)
                        ActualMin -= realStep;
                }

            }

            // Log axes take their minimum from GetNiceNumber, a power of ten, and their tick count
            // from the magnitude of the limits. A count of 1 or less falls back to 10 ticks.
            if (IsLogarithmic)
            {
                if (this.Max > 0.0)
                {
                    ActualMin = this.GetNiceNumber(Math.Max(min, ActualMin), true);
                    var temp0 = 0.0;
                    if (Min > 0.0)
                        temp0 = (Math.Abs(Math.Log(Min)));
                    NTicks = (int)Math.Floor(Math.Log10(Max) + temp0);
                    NTicks = NTicks <= 1 ? 10 : NTicks;
                }

            }

            // Rounds the maximum up to a multiple of the step. If the result is no more than one
            // step above the minimum, one more step is added. If it lies within 10% of the range
            // of the data maximum, a padding step is added on linear axes.
            if (autoMax)
            {
                double cMax = max;

                if (Math.Abs(ActualMin - cMax) <= double.Epsilon)
                    cMax += (NTicks - 1) * tickStep;
                ActualMax = Math.Ceiling(cMax / tickStep) * tickStep;

                if (Math.Abs(ActualMax - ActualMin) <= tickStep)
                    ActualMax += tickStep;

                if (!IsLogarithmic)
                {
                    if (Math.Abs(ActualMax - max) <= rangeFromDateTime * 0.1)
                        ActualMax += realStep;
                }
            }
            var labelScale = 1.0;

            // Shows only as many decimals as the fractional part of the step needs. For step 0.5,
            // log10(0.5) rounds down to -1, giving 1 place and the format "0.#".
            if ((autoScale & AutoScaleType.SmartLabelFormat) != 0 && !IsDateTime)
            {
                int decPoits = (int)Math.Max(-Math.Floor(Math.Log10((realStep % 1.0) / labelScale)), 0.0);

                StringBuilder labelFormat = new StringBuilder("0");
                if (decPoits > 0)
                {
                    labelFormat.Append('.');
                    labelFormat.Append('#', decPoits);
                }

                LabelFormat = labelFormat.ToString();
            }
        }

        /// <summary>
        /// Recalculates the scale factor used in the conversion to <see cref="Axis.Scaling"/> or a logarithmic scale
        /// (depending on the value of the <see cref="IsLogarithmic"/> property.)
        /// </summary>
        protected override void recalcScaleFactor()
        {
            // Log positions are computed from the log ratio in ToWorldFromValue, so the factor
            // here is just the world width.
            if (IsLogarithmic)
                _scaleFactor = (_worldX2 - _worldX1);
            else
                base.recalcScaleFactor();
        }

        /// <summary>
        /// Returns the tick label for tick number <paramref name="tickNumber"/>, which has value <paramref name="tickValue"/>.
        /// </summary>
        /// <param name="tickNumber">The tick number.</param>
        /// <param name="tickValue">The tick value.</param>
        /// <returns>The tick label.</returns>
        protected override string getPointLabel(int tickNumber, double tickValue)
        {
            if (IsDateTime)
            {
                // Tick values on a date axis are OLE Automation dates, and LabelScale is not
                // applied to them.
                var dacInTimeDays = DateTime.FromOADate(tickValue);
                return FormatString(dacInTimeDays, LabelFormat);
            }

            // A scale of 0 or 1 leaves the value unchanged. Otherwise the value is divided, so
            // 2,500,000 with scale 1,000,000 is shown as 2.5.
            if (_labelScale != 1.0 && _labelScale != 0.0)
                tickValue = tickValue / _labelScale;
            return FormatString(tickValue, LabelFormat);
        }

        /// <summary>
        /// Returns the name of the axis with the scale value appended to it.
        /// </summary>
        /// <returns>The axis title.</returns>
        protected override string getAxisTitle()
        {
            var title = base.getAxisTitle();

            // Appends the factor so readers can tell the labels were divided, for example "Sales,
            // *1000".
            if (_labelScale != 1.0 && IsDisplayScale)
            {
                title = title + ", *" + _labelScale as string;
            }
            return title;
        }

        internal override double GetNextTickValue(double prevTickValue, int tickIndex, double tickStep)
        {
            // The first log tick snaps down to the power of ten at or below the start value (37
            // gives 10). Each later tick is ten times the one before.
            if (IsLogarithmic)
            {
                if (tickIndex > 0)
                    return prevTickValue * 10;

                int exponent = GetNumberOfDigits(prevTickValue);
                return Math.Pow(10, exponent);
            }

            return base.GetNextTickValue(prevTickValue, tickIndex, tickStep);
        }

        internal override double GetNextMinorTickValue(double tickValue, double tickStep)
        {
            if (IsLogarithmic)
            {
                // Minor ticks step by the power of ten of the tick's own decade, so from 300 the
                // step is 100. The spacing therefore grows tenfold in each decade.
                int exponent = GetNumberOfDigits(tickValue);
                return base.GetNextMinorTickValue(tickValue, Math.Pow(10, exponent));
            }

            return base.GetNextMinorTickValue(tickValue, tickStep);
        }

        internal override double GetNextMarkTickValue(double tickValue, double tickStep)
        {
            if (IsLogarithmic)
            {
                int exponent = GetNumberOfDigits(tickValue);
                // Mark ticks on a log axis use one fifth of the decade's power of ten, for example
                // 20 from 300.
                return base.GetNextMinorTickValue(tickValue, Math.Pow(10, exponent) / 5);
            }

            return base.GetNextMarkTickValue(tickValue, tickStep);
        }

        private static int GetNumberOfDigits(double value)
        {
            // Zero returns 0 because Log10(0) is negative infinity. Otherwise the result is the
            // decimal exponent: 350 gives 2 and 0.05 gives -2.
            if (value == 0.0)
                return 0;

            return (int)Math.Floor(Math.Log10(value));
        }

        protected string FormatString(object value, string format)
        {
            // Labels are formatted through the report's text layout service. If the service is
            // missing, a warning is traced and the value falls back to its own ToString.
            var textLayoutService = (GrapeCity.QuaveRen.Rendering.Text.ITextLayoutService)this.CoreChart.ServiceProvider.GetService(typeof(GrapeCity.QuaveRen.Rendering.Text.ITextLayoutService));
            if (textLayoutService == null)
            {
                GrapeCity.QuaveRen.Diagnostics.DiagContext.Layout.TraceWarning("Can't get report text layout service");
                return value.ToString();
            }
            textLayoutService = textLayoutService.GetTextLayoutService((GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem)this.CoreChart.Chart);
            return ((GrapeCity.QuaveRen.Rendering.Text.IFormattingService)textLayoutService).Format(value, format);
        }
    }

    internal sealed class NotEnoughSpaceException : Exception
    {
        public NotEnoughSpaceException(string message) :
            base(message)
        {
        }
    }
}
