/*
 * Maps positive domain values onto axis positions on a logarithmic scale, building on the padding
 * scale base. Recalculation runs the base domain pass, then adjusts min and max through the
 * injected policy. `_calculate` then derives nice bounds, regenerates major and minor ticks and
 * stores the value range. `value` calls `_refresh` before reading that range. The policy does the
 * nice-bound, tick and range math, receiving the log base where needed.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LogAxisScale : _PaddingAxisScale, ILogAxisScale
    {
        protected readonly double _logBase;

        protected readonly ILogAxisScalePolicy _policy;

        public _LogAxisScale(
            double logBase,
            ILogAxisScalePolicy policy,
            ITickValueModelBuilder majorTickValueModelBuilder) : base(majorTickValueModelBuilder)
        {
            // Only base 1 is rejected here, since its logarithm is zero and nothing could be
            // scaled by it.
            if (logBase == 1)
            {
                throw new AssertError(ErrorCode.InvalidLogBase, logBase);
            }
            _logBase = logBase;
            _policy = policy;
        }

        public override ValueScaleType type => ValueScaleType.Logarithmic;

        /// <summary>
        /// Starts at 4, and `_setTickNumber(null)` restores 4, so the getter never returns null.
        /// </summary>
        private double? _tickNumber = 4;

        protected double _niceMinValue;
        protected double _niceMaxValue;

        public override double? _getTickNumber()
        {
            return _tickNumber;
        }

        public override void _setTickNumber(double? value)
        {
            if (_tickNumber != value)
            {
                _tickNumber = value;
                if (!_tickNumber.HasValue)
                    _tickNumber = 4;
                // Flags the scale for recalculation only when the tick number actually changed.
                _dirty();
            }
        }

        protected override double _niceMin()
        {
            var min = _getDomain().get(0);
            var niceMin = base._niceMin();
            if (!(min is null) && !Functions.isNaN(min))
            {
                // A padded minimum is used only if it stays positive and lies below the
                // policy-derived bound, so padding can widen the axis downward but never reach
                // zero, which a log axis cannot show.
                if (niceMin > 0 && niceMin < _niceMinValue)
                    return niceMin;
            }
            return _niceMinValue;
        }

        protected override double _niceMax()
        {
            var max = _getDomain().get(1);
            var niceMax = base._niceMax();
            if (!(max is null) && !Functions.isNaN(max))
            {
                // A padded maximum is used only when it extends past the stored nice maximum.
                if (niceMax > _niceMaxValue)
                    return niceMax;
            }
            return _niceMaxValue;
        }

        public override double? value(double? domainValue)
        {
            if ((domainValue is null) || Functions.isNaN(domainValue) || domainValue <= 0)
            {
                return null;
            }
            _refresh();

            // Position is the natural-log fraction of the value within the range, scaled between
            // start and end; e.g. range 1..1000, start 0, end 300, value 10 gives
            // log(10)/log(1000) = 1/3, so 100.
            if (_logBase > 1)
            {
                var v = (double)domainValue;
                var r0 = (double)___valueRange._min;
                var r1 = (double)___valueRange._max;
                var v0 = _start();
                var v1 = _end();

                var lg0 = Math.log(r1 / r0);
                // A collapsed range (min equals max) would divide by zero, so no position is
                // produced.
                if (lg0 == 0)
                    return null;
                return (Math.log(v / r0) / lg0) * (v1 - v0) + v0;

            }else if (_logBase < 1)
            {
                // For bases below 1 the ratios are inverted, so the range maximum maps to start
                // and the minimum to end, reversing the axis.
                var v = (double)domainValue;
                var r0 = (double)___valueRange._min;
                var r1 = (double)___valueRange._max;
                var v0 = _start();
                var v1 = _end();

                var lg0 = Math.log(r0 / r1);
                if (lg0 == 0)
                    return null;
                return (Math.log(v / r1) / lg0) * (v1 - v0) + v0;
            }
            return null;
        }

        protected override void _calculateDomain()
        {
            base._calculateDomain();
            _calculateMinMax();
        }

        protected virtual void _calculateMinMax()
        {
            var minMax = _policy.calculateMinMax(___min, ___max);
            ___min = (double)minMax._min;
            ___max = (double)minMax._max;
        }

        protected override void _calculateDomainByOrigin()
        {
            var minMax = _policy.adjustMinMaxByOrigin(___min, ___max, _getOrigin());
            ___min = (double)minMax._min;
            ___max = (double)minMax._max;
        }

        protected void _calculateValueRange()
        {
            // Reads `_niceMin`/`_niceMax`, so it must run after the nice values are set in
            // `_calculate`.
            ___valueRange = _policy.calculateValueRange(_niceMin(), _niceMax());
        }

        protected override void _calculate()
        {
            base._calculate();
            // For non-positive bases the previous nice values are reused unchanged.
            if (_logBase > 0)
            {
                _niceMaxValue = _createNiceMaxValue(___max);
                _niceMinValue = _createNiceMinValue(___min);
                // A non-positive or NaN minimum cannot be placed on a log scale, so 1 is used
                // instead.
                if (_niceMinValue <= 0 || Functions.isNaN(_niceMinValue))
                    _niceMinValue = 1;
                if (Functions.isNaN(_niceMaxValue))
                {
                    _niceMaxValue = ___max;
                }
                // Keeps the span non-empty; e.g. min 100 and max 50 become 100..101.
                if (_niceMaxValue < _niceMinValue)
                    _niceMaxValue = _niceMinValue + 1;
            }

            var majorTicks = _generateMajorTicks(_niceMinValue, _niceMaxValue, _getMajorUnit());
            // Major ticks are replaced only when their values differ.
            if (!_Shared.EqArray(majorTicks, _getMajorTicks()))
            {
                _setMajorTicks(majorTicks);
            }

            var minorTicks = _generateMinorTicks(_niceMinValue, _niceMaxValue, _getMinorUnit());
            _setMinorTicks(minorTicks);
            _calculateValueRange();
        }

        protected virtual double _createNiceMinValue(double minValue)
        {
            // `.Value` throws if the policy returns null.
            return (double)_policy.calculateNiceMin(minValue, _logBase).Value;
        }

        protected virtual double _createNiceMaxValue(double maxValue)
        {
            return (double)_policy.calculateNiceMax(maxValue, _logBase).Value;
        }

        private List<double> _generateMajorTicks(double a, double b, double c)
        {
            return _policy.generateMajorTicks(a, b, _logBase, c);
        }

        private List<double> _generateMinorTicks(double a, double b, double c)
        {
            return _policy.generateMinorTicks(a, b, _logBase, c);
        }
    }
}
