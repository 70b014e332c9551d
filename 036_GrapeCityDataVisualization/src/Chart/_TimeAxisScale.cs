/*
 * Maps timestamps in milliseconds onto a time axis whose step sizes and rounding follow a date
 * granularity (the DateMode values). The base, major and minor modes and the tick number are
 * options, and each setter marks the scale dirty so the next refresh recomputes. During _calculate
 * the actual mode is fixed first, then the major and minor units are resolved from explicit units,
 * explicit modes or derived nice values. Tick lists and the value range are produced by the
 * injected policy, so the calculation order is domain, then units, then ticks, then range.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    using static bc.Defs;

    #region"class _TimeAxisScale"

    public partial class _TimeAxisScale : _PaddingAxisScale, ITimeAxisScale, IAxisScale
    {
        #region"field"

        /// <summary>
        /// Base granularity requested by the caller; when null, _calculate falls back to Second.
        /// </summary>
        private DateMode? _baseDateMode;
        private DateMode? _majorDateMode;
        private DateMode? _minorDateMode;
        /// <summary>
        /// Target tick count used when deriving a nice major step; the constructor and the null
        /// case of the setter both put it at 4.
        /// </summary>
        private double? _tickNumber;
        /// <summary>
        /// Granularity fixed at the start of each _calculate run; it drives domain truncation and
        /// acts as the finest mode any major unit may use.
        /// </summary>
        private DateMode? _actualDateMode;
        /// <summary>
        /// Strategy object that supplies domain adjustment, tick generation and the value range.
        /// </summary>
        protected readonly ITimeAxisScalePolicy _policy;

        #endregion

        #region"property"
        public override ValueScaleType type => ValueScaleType.time;
        public DateMode? _getBaseDateMode()
        {
            return _baseDateMode;
        }
        public void _setBaseDateMode(DateMode? value)
        {
            if (_baseDateMode != value)
            {
                _baseDateMode = value;
                _onBaseDateModeChanged();
            }
        }
        public DateMode? _getMajorDateMode()
        {
            return _majorDateMode;
        }
        public void _setMajorDateMode(DateMode? value)
        {
            if (_majorDateMode != value)
            {
                _majorDateMode = value;
                _onMajorDateModeChanged();
            }
        }
        public DateMode? _getMinorDateMode()
        {
            return _minorDateMode;
        }
        public void _setMinorDateMode(DateMode? value)
        {
            if (_minorDateMode != value)
            {
                _minorDateMode = value;
                _onMinorDateModeChanged();
            }
        }

        #endregion

        #region"constructor"

        public _TimeAxisScale(ITimeAxisScalePolicy policy, ITickValueModelBuilder majorTickValueModelBuilder) : base(majorTickValueModelBuilder)
        {
            _baseDateMode = null;
            _majorDateMode = null;
            _minorDateMode = null;
            _tickNumber = 4.0;
            _actualDateMode = null;
            _policy = policy;
        }

        #endregion

        #region"method"

        protected void _onBaseDateModeChanged()
        {
            _dirty();
        }

        protected void _onMajorDateModeChanged()
        {
            _dirty();
        }

        protected void _onMinorDateModeChanged()
        {
            _dirty();
        }

        public override double? _getTickNumber()
        {
            return _tickNumber;
        }

        /// <summary>
        /// Rejects zero and negative counts with OptionError; assigning null stores 4, and any
        /// change marks the scale dirty.
        /// </summary>
        public override void _setTickNumber(double? value)
        {
            if (_tickNumber != value)
            {
                if (value != null && value <= 0.0)
                {
                    throw new OptionError(ErrorCode.INVALID_OPTION, value);
                }
                _tickNumber = value;
                if (!_tickNumber.HasValue)
                {
                    _tickNumber = 4.0;
                }
                _dirty();
            }
        }

        protected DateMode? _getActualDateMode()
        {
            return _actualDateMode;
        }

        /// <summary>
        /// Does not mark the scale dirty, because it is only set from inside _calculate.
        /// </summary>
        protected void _setActualDateMode(DateMode? value)
        {
            if (_actualDateMode != value)
            {
                _actualDateMode = value;
            }
        }

        /// <summary>
        /// Refreshes first so the actual mode is current, then truncates the value to the start of
        /// its unit.
        /// </summary>
        public override double _getActualValue(double value)
        {
            _refresh();
            return _getValueByDateMode(value, _getActualDateMode());
        }

        /// <summary>
        /// Length of one unit of the actual mode in milliseconds, for example 3,600,000 when the
        /// mode is Hour.
        /// </summary>
        public double _getBaseValue()
        {
            _refresh();
            return GetValueByDateMode(1.0, _getActualDateMode());
        }

        /// <summary>
        /// Truncates a timestamp down to the start of its unit by rebuilding a Date from its
        /// calendar fields. Week truncates like Day, to midnight, and not to a week start. Month
        /// keeps day 1 and Year keeps January 1. A null mode or MilliSecond returns the input
        /// unchanged.
        /// </summary>
        protected double _getValueByDateMode(double value, DateMode? dateMode)
        {
            var date = new Date(value);
            if (dateMode != null)
            {
                DateMode _dateMode;
                switch (dateMode.Value)
                {
                    case DateMode.MilliSecond:
                        _dateMode = DateMode.MilliSecond;
                        break;
                    case DateMode.Second:
                        _dateMode = DateMode.Second;
                        break;
                    case DateMode.Minute:
                        _dateMode = DateMode.Minute;
                        break;
                    case DateMode.Hour:
                        _dateMode = DateMode.Hour;
                        break;
                    case DateMode.Day:
                        _dateMode = DateMode.Day;
                        break;
                    case DateMode.Week:
                        _dateMode = DateMode.Day;
                        break;
                    case DateMode.Month:
                        _dateMode = DateMode.Month;
                        break;
                    case DateMode.Year:
                        _dateMode = DateMode.Year;
                        break;
                    default:
                        _dateMode = DateMode.MilliSecond;
                        break;
                }
                switch (_dateMode)
                {
                    case DateMode.MilliSecond:
                        return value;
                    case DateMode.Second:
                        // The Date is rebuilt from local calendar fields, so the result is the
                        // start of the unit in local time.
                        return new Date(date.getFullYear(), date.getMonth(), date.getDate(), date.getHours(), date.getMinutes(), date.getSeconds()).valueOf();
                    case DateMode.Minute:
                        return new Date(date.getFullYear(), date.getMonth(), date.getDate(), date.getHours(), date.getMinutes()).valueOf();
                    case DateMode.Hour:
                        return new Date(date.getFullYear(), date.getMonth(), date.getDate(), date.getHours()).valueOf();
                    case DateMode.Day:
                        return new Date(date.getFullYear(), date.getMonth(), date.getDate()).valueOf();
                    case DateMode.Month:
                        return new Date(date.getFullYear(), date.getMonth(), 1.0).valueOf();
                    case DateMode.Year:
                        return new Date(date.getFullYear(), 0.0, 1.0).valueOf();
                    default:
                        return value;
                }
            }
            return value;
        }

        protected override void _calculateDomain()
        {
            base._calculateDomain();
            _calculateMinMax();
        }

        /// <summary>
        /// Lets the policy adjust the raw extent, then snaps both ends down to the actual mode so
        /// the domain starts on unit boundaries.
        /// </summary>
        protected virtual void _calculateMinMax()
        {
            IDataDomain data_domain = _policy.calculateMinMax(___min, ___max);
            ___min = _getValueByDateMode(data_domain._min.Value, _getActualDateMode());
            ___max = _getValueByDateMode(data_domain._max.Value, _getActualDateMode());
        }

        /// <summary>
        /// Unlike _calculateMinMax, the policy result is kept without snapping to the date mode.
        /// </summary>
        protected override void _calculateDomainByOrigin()
        {
            IDataDomain data_domain = _policy.adjustMinMaxByOrigin(___min, ___max, _getOrigin());
            ___min = data_domain._min.Value;
            ___max = data_domain._max.Value;
        }

        /// <summary>
        /// Must run after the ticks are set, because it reads the nice bounds.
        /// </summary>
        protected void _calculateValueRange()
        {
            ___valueRange = _policy.calculateValueRange(_niceMin(), _niceMax());
        }

        /// <summary>
        /// Resolves the actual mode before base._calculate, so the domain steps that run inside it
        /// can truncate with that mode.
        /// </summary>
        protected override void _calculate()
        {
            _setActualDateMode(_getBaseDateMode() == null ? DateMode.Second : _getBaseDateMode());

            base._calculate();

            var major_date_mode = _getMajorDateMode();
            // An explicit major unit is a count of units in the major mode; a NaN unit means it
            // must be derived.
            if (!double.IsNaN(_getMajorUnit()))
            {
                major_date_mode = major_date_mode != null ? major_date_mode : _getActualDateMode();
                DateMode? value_date_mode0 = _getActualDateMode();
                // The modes are compared by enum order; a major mode that orders below the actual
                // mode is raised to it, and the explicit count is then ignored in favour of a
                // derived step.
                if (major_date_mode < value_date_mode0)
                {
                    major_date_mode = _getActualDateMode();
                    _setActualMajorUnit(GetNiceValueMode(___min, ___max, major_date_mode));
                }
                else
                {
                    // The count is rounded first, so a unit of 2.4 in Hour mode becomes 2 hours,
                    // which is 7,200,000 ms.
                    _setActualMajorUnit(GetValueByDateMode(Math.round(_getMajorUnit()), major_date_mode));
                }
            }
            else
            {
                if (major_date_mode != null)
                {
                    DateMode? value_date_mode0 = major_date_mode;
                    DateMode? value_date_mode1 = _getActualDateMode();
                    // A requested major mode that orders below the actual mode becomes exactly one
                    // unit of the actual mode.
                    if (value_date_mode0 < value_date_mode1)
                    {
                        major_date_mode = _getActualDateMode();
                        _setActualMajorUnit(GetValueByDateMode(1.0, major_date_mode));
                    }
                    else
                    {
                        _setActualMajorUnit(GetNiceValueMode(___min, ___max, major_date_mode));
                    }
                }
                else
                {
                    // With no unit and no mode, GetNiceValue picks both; the list holds the step
                    // first and the mode second.
                    var value_date_mode0 = GetNiceValue(___min, ___max);
                    _setActualMajorUnit((double)value_date_mode0[0]);
                    major_date_mode = (DateMode?)value_date_mode0[1];
                }
            }

            DateMode? minor_date_mode = _getMinorDateMode();
            // An explicit minor unit is a rounded count in the minor mode, or in the actual mode
            // when no minor mode is set.
            if (!double.IsNaN(_getMinorUnit()))
            {
                minor_date_mode = minor_date_mode != null ? minor_date_mode : _getActualDateMode();
                _setActualMinorUnit(GetValueByDateMode(Math.round(_getMinorUnit()), minor_date_mode));
            }
            else
            {
                // A derived minor step splits the major unit into five parts.
                var value_date_mode0 = GetNiceValueStep(_getActualMajorUnit(), major_date_mode);
                _setActualMinorUnit((double)value_date_mode0[0]);
                minor_date_mode = (DateMode?)value_date_mode0[1];
            }

            // The first attempt passes an optimum count of 1000 (20 for minor ticks). A null
            // result from the policy triggers a retry with derived nice values and no count.
            var major_ticks = _calculateTicks(___min, ___max, _getActualMajorUnit(), major_date_mode, 1000.0);
            if (major_ticks == null)
            {
                var value_date_mode0 = GetNiceValue(___min, ___max);
                _setActualMajorUnit((double)value_date_mode0[0]);
                major_date_mode = (DateMode?)value_date_mode0[1];

                major_ticks = _calculateTicks(___min, ___max, _getActualMajorUnit(), major_date_mode);
            }
            // Major ticks are stored only when they differ from the current list; minor ticks are
            // always stored.
            if (!_Shared.EqArray(major_ticks, _getMajorTicks()))
            {
                _setMajorTicks(major_ticks);
            }
            var minor_ticks = _calculateTicks(___min, ___max, _getActualMinorUnit(), minor_date_mode, 20.0);
            if (minor_ticks == null)
            {
                var value_date_mode0 = GetNiceValueStep(_getActualMajorUnit(), major_date_mode);
                _setActualMinorUnit((double)value_date_mode0[0]);
                minor_date_mode = (DateMode?)value_date_mode0[1];

                minor_ticks = _calculateTicks(___min, ___max, _getActualMinorUnit(), minor_date_mode);
            }
            _setMinorTicks(minor_ticks);

            _calculateValueRange();
        }

        /// <summary>
        /// Returns a boxed pair [step in ms, DateMode]. A base mode sets the mode directly.
        /// Otherwise a mode is derived from a mode-free nice step, and if that mode orders below
        /// the actual mode, the step becomes one unit of the actual mode.
        /// </summary>
        private List<object> GetNiceValue(double a, double b)
        {
            DateMode? dateMode = null;
            double delta;
            if (_getBaseDateMode() != null)
            {
                dateMode = _getBaseDateMode();
                delta = GetNiceValueMode(a, b, dateMode);
            }
            else
            {
                delta = GetNiceValueMode(a, b);
                dateMode = GetNiceDateMode(delta, a);
                DateMode? _date_mode = _getActualDateMode();
                if (dateMode < _date_mode)
                {
                    dateMode = _date_mode;
                    delta = GetValueByDateMode(1.0, dateMode);
                }
            }
            return new List<object>(){delta, dateMode
            };
        }

        /// <summary>
        /// Splits major step a into a minor step under mode b. If a is a whole number of units
        /// divisible by 5, the step is a fifth of those units: 10 days gives 2 days. Otherwise it
        /// is a/5 in raw ms: 3 days gives 0.6 of a day. The mode is returned unchanged.
        /// </summary>
        private List<object> GetNiceValueStep(double a, DateMode? b)
        {
            double step;
            double delta = GetValueByDateMode(1.0, b);
            double count = a / delta;

            if (_Utility._isInteger(count) && (count % 5.0) == 0.0)
            {
                step = GetValueByDateMode(count / 5.0, b);
            }
            else
            {
                step = a / 5.0;
            }
            return new List<object>(){step, b
            };
        }

        /// <summary>
        /// With a mode, the span is first measured as a number of whole units of that mode. Without
        /// one, the span is divided by the tick number and rounded by _TimeHelper.NiceTimeSpan.
        /// </summary>
        private double GetNiceValueMode(double a, double b, DateMode? dateMode = null)
        {
            if (dateMode != null)
            {
                _TimeSpan dt1 = new _TimeSpan(DAY_MS * (b - a) * 1000.0);
                double _mode_factor = GetValueByDateMode(1.0, dateMode);
                double _tick_number = dt1.Ticks / TICK_MILL_SECOND / _mode_factor;
                // A span of up to 4 units yields one unit; a span of 10 units yields ceil(10 / 4)
                // = 3 units.
                if (_tick_number > 4)
                {
                    return GetValueByDateMode(Math.ceil(_tick_number / 4), dateMode);
                }
                return _mode_factor;
            }
            else
            {
                var _tick_number = _getTickNumber();

                double denominator = _tick_number.Value;
                // The tick number is capped at 4 but not raised, so a tick number of 2 halves the
                // span.
                if (denominator > 4.0)
                {
                    denominator = 4.0;
                }
                // The nice span is returned in milliseconds, and the major mode, which may be
                // null, is passed along as a hint.
                return _TimeHelper.NiceTimeSpan(new _TimeSpan(DAY_MS * (b - a) / denominator * 1000.0), _getMajorDateMode()).TotalSeconds * 1000.0;
            }
        }

        /// <summary>
        /// Converts a count of units to milliseconds with fixed lengths: a week is 7 days, a month
        /// 30 days and a year 365 days. A null mode leaves the count as milliseconds.
        /// </summary>
        private double GetValueByDateMode(double a, DateMode? dateMode)
        {
            if (dateMode != null)
            {
                switch (dateMode.Value)
                {
                    case DateMode.MilliSecond: return a;
                    case DateMode.Second: return a * 1000.0;
                    case DateMode.Minute: return a * 60.0 * 1000.0;
                    case DateMode.Hour: return a * 60.0 * 60.0 * 1000.0;
                    case DateMode.Day: return a * 24.0 * 60.0 * 60.0 * 1000.0;
                    case DateMode.Week: return a * 7.0 * 24.0 * 60.0 * 60.0 * 1000.0;
                    case DateMode.Month: return a * 30.0 * 24.0 * 60.0 * 60.0 * 1000.0;
                    case DateMode.Year: return a * 365.0 * 24.0 * 60.0 * 60.0 * 1000.0;
                }
            }
            return a;
        }

        /// <summary>
        /// Thin pass-through to the policy; a null result tells _calculate to retry with derived
        /// units.
        /// </summary>
        private List<double> _calculateTicks(double a, double b, double c, DateMode? date_mode, double? optimum_count = default)
        {
            return _policy.calculateTicks(a, b, c, date_mode, optimum_count);
        }

        #endregion
    }

    #endregion
}
