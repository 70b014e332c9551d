/*
 * Computes a linear numeric axis: after the base domain is set, it repairs equal min/max, lets the
 * policy round the bounds, then picks major and minor units, builds nice bounds and tick lists,
 * and derives the value range. _calculate relies on ___min/___max already being final and fills
 * _niceMinValue/_niceMaxValue, which _niceMin/_niceMax and _calculateValueRange later read. The
 * policy does the number rounding and tick generation; this class decides which units to feed it.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LinearAxisScale : _PaddingAxisScale, ILinearAxisScale
    {
        private double? _tickNumber = new double?(DefaultValues.TickNumber);
        /// <summary>
        /// Zero until _calculate runs; afterwards they hold the policy-rounded bounds for the
        /// current actual major unit.
        /// </summary>
        private double _niceMinValue = 0.0;
        private double _niceMaxValue = 0.0;
        protected readonly ILinearAxisScalePolicy _policy;
        public _LinearAxisScale(
          ILinearAxisScalePolicy policy,
          ITickValueModelBuilder majorTickValueModelBuilder)
          : base(majorTickValueModelBuilder)
        {
            _policy = policy;
        }

        public override Options.ValueScaleType type => Options.ValueScaleType.Linear;

        public override double? _getTickNumber() => _tickNumber;
        /// <summary>
        /// Setting the current value does nothing; a non-positive value throws, and null restores
        /// the default, so the field is never left null.
        /// </summary>
        public override void _setTickNumber(double? value)
        {
            if (this._tickNumber == value)
                return;
            if (value.HasValue && value.Value <= 0.0)
                throw new OptionError(ErrorCode.PropertyValueOutOfRange);
            this._tickNumber = value;
            if (!this._tickNumber.HasValue)
                this._tickNumber = new double?(DefaultValues.TickNumber);
            this._dirty();
        }

        protected override void _calculateDomain()
        {
            base._calculateDomain();
            // When equal bounds collapse to zero, the widened ±0.2 range is used as is and skips
            // the policy rounding.
            if (this._fixSameMinMax())
                return;
            this._calculateMinMax();
        }

        /// <summary>
        /// Only acts when min equals max: a negative value extends max to 0 and a positive one
        /// extends min to 0 (5 and 5 become 0 and 5), both still rounded afterwards; a zero value
        /// becomes -0.2 to 0.2 and returns true.
        /// </summary>
        protected virtual bool _fixSameMinMax()
        {
            if (this.___min != this.___max)
                return false;
            if (this.___min < 0.0)
            {
                this.___max = 0.0;
                return false;
            }
            if (this.___max > 0.0)
            {
                this.___min = 0.0;
                return false;
            }
            this.___min -= 0.2;
            this.___max += 0.2;
            return true;
        }

        protected virtual void _calculateMinMax()
        {
            // The policy's result is read with .Value, so it must return non-null bounds.
            IDataDomain dataDomain = this._policy.calculateMinMax(new double?(this.___min), new double?(this.___max));
            this.___min = dataDomain._min.Value;
            this.___max = dataDomain._max.Value;
        }

        protected override void _calculateDomainByOrigin()
        {
            IDataDomain dataDomain = this._policy.adjustMinMaxByOrigin(this.___min, this.___max, this._getOrigin());
            this.___max = dataDomain._max.Value;
            this.___min = dataDomain._min.Value;
        }

        /// <summary>
        /// Uses the nice bounds, so it must run after _calculate has stored them.
        /// </summary>
        protected void _calculateValueRange() => this.___valueRange = this._policy.calculateValueRange(this._niceMin(), this._niceMax());

        protected override double _niceMin()
        {
            double? nullable = this._getDomain().@get(0);
            double num = base._niceMin();
            // Keeps the smaller of the base value and the stored nice min, but only while the
            // domain start is a real number.
            return nullable.HasValue && !double.IsNaN(nullable.Value) && num < _niceMinValue ? num : _niceMinValue;
        }

        protected override double _niceMax()
        {
            double? nullable = this._getDomain().@get(1);
            double num = base._niceMax();
            // Mirror of _niceMin: keeps the larger value while the domain end is a real number.
            return nullable.HasValue && !double.IsNaN(nullable.Value) && num > _niceMaxValue ? num : _niceMaxValue;
        }

        protected override void _calculate()
        {
            base._calculate();
            double min = ___min;
            double max = ___max;
            double diff = max - min;
            // A NaN major unit counts as unset; a set unit that would give more than 25 ticks
            // (range 100, unit 2 gives 51) is also replaced by one computed from the tick number.
            bool flag = double.IsNaN(_getMajorUnit());
            if (!flag && _getTickCount(diff, _getMajorUnit()) > 25)
                flag = true;
            if (flag)
            {
                _setActualMajorUnit(_calculateMajorUnit(diff, _tickNumber.Value));
            }
            else
            {
                // A usable explicit unit also updates the tick number to the count it produces.
                _setTickNumber(_getTickCount(diff, _getMajorUnit()));
                _setActualMajorUnit(_getMajorUnit());
            }
            // A zero unit would make the tick count and tick generation divide by zero, so 2 is
            // used instead.
            if (_getActualMajorUnit() == 0.0)
                _setActualMajorUnit(2d);
            bool isNaN = double.IsNaN(_getMinorUnit());
            // Same rule for minor ticks with a cap of 88; the fallback is a fifth of the major
            // unit.
            if (!isNaN && _getTickCount(diff, _getMinorUnit()) > 88)
                isNaN = true;
            if (isNaN)
            {
                _setActualMinorUnit(_getActualMajorUnit() * 0.2d);
            }
            else
            {
                _setActualMinorUnit(_getMinorUnit());
            }
            _niceMaxValue = _createNiceMaxValue(max, _getActualMajorUnit());
            double precesion = _calculatePrecision(diff);
            _niceMinValue = _createNiceMinValue(min, _getActualMajorUnit());
            List<double> ticks = _createTicks(new double?(_niceMinValue), new double?(_niceMaxValue), _getActualMajorUnit(), precesion);
            // Equal tick values keep the existing list object.
            if (!_sameTicks(ticks, _getMajorTicks()))
                _setMajorTicks(ticks);
            _setMinorTicks(_createTicks(new double?(_niceMinValue), new double?(_niceMaxValue), _getActualMinorUnit(), precesion));
            _calculateValueRange();
        }

        /// <summary>
        /// Counts ticks including both ends: a range of 10 with unit 3 gives ceil(3.33)+1 = 5.
        /// </summary>
        private double _getTickCount(double a, double b) => Math.ceil(a / b) + 1.0;

        /// <summary>
        /// Equal when the same reference, or both non-null with the same length and identical
        /// values in order.
        /// </summary>
        private static bool _sameTicks(List<double> first, List<double> second)
        {
            if (first == second)
                return true;
            if (first == null || second == null || first.Count != second.Count)
                return false;
            for (int i = 0; i < first.Count; i++)
            {
                if (first[i] != second[i])
                    return false;
            }
            return true;
        }

        protected virtual double _calculateMajorUnit(double actualRange, double tickNumber) => this._policy.calculateMajorUnit(actualRange, tickNumber);

        protected virtual double _createNiceMinValue(double minValue, double unit) => this._policy.calculateNiceMin(minValue, unit);

        protected virtual double _createNiceMaxValue(double maxValue, double unit) => this._policy.calculateNiceMax(maxValue, unit);

        protected virtual List<double> _createTicks(
          double? min,
          double? max,
          double unit,
          double precision)
        {
            List<double> doubleList = new List<double>();
            // Missing or NaN bounds, or a domain without two real ends, yield an empty list rather
            // than calling the policy.
            if (!min.HasValue || double.IsNaN(min.Value) || !max.HasValue || double.IsNaN(max.Value))
                return doubleList;
            List<double?> domain = _getDomain();
            if (domain.@get(0).HasValue && domain.@get(1).HasValue && !double.IsNaN(domain.@get(0).Value) && !double.IsNaN(domain.@get(1).Value))
            {
                doubleList = _policy.calculateTicks(min, max, unit, precision);
            }
            return doubleList;
        }

        private double _calculatePrecision(double a)
        {
            if (a > 0.0 && !double.IsNaN(a))
            {
                if (a >= 1.0)
                    a = 1.0;
                // Ranges of 1 or more are capped at 1, so num is at most -1; a range of 0.5 gives
                // floor(-0.301)-1 = -2, 10^-2 = 0.01, and the Math.min then returns 1E-15.
                double num = Math.floor(Math.log(a) / Math.LN10) - 1.0;
                return Math.min(Math.pow(10.0, num), 1E-15);
            }
            // Zero, negative or NaN ranges give precision 0.
            return 0.0;
        }
    }
}
