/*
 * Builds a linear axis scale whose ends can be pinned by optional user bounds or by flags that
 * keep the actual data extremes. _fixSameMinMax records whether the range collapsed to one value,
 * and that flag then changes how the major unit is chosen and whether the ends are rounded. The
 * policy merges the data bounds with the user bounds, and ticks come from the policy only when
 * both bounds are real numbers.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.TypeScript;

    public class _CustomLinearAxisScale : _LinearAxisScale
    {
        private readonly double? _minValue;
        private readonly double? _maxValue;
        private readonly bool _useActualMin;
        private readonly bool _useActualMax;
        private bool _isSameMinMax;

        public _CustomLinearAxisScale(double? minValue, double? maxValue, bool useActualMin, bool useActualMax, ILinearAxisScalePolicy policy, ITickValueModelBuilder majorTickValueModelBuilder) : base(policy, majorTickValueModelBuilder)
        {
            // The start value comes from a constant; _fixSameMinMax replaces it each time it runs,
            // and the later overrides read whatever it last stored.
            this._isSameMinMax = cy.a(0) != 0;
            this._useActualMin = useActualMin;
            this._minValue = minValue;
            this._maxValue = maxValue;
            this._useActualMax = useActualMax;
        }

        protected override bool _fixSameMinMax()
        {
            // When the base reports a collapsed range, a user bound replaces the base's result on
            // its own side, and the other side stays as the base set it.
            this._isSameMinMax = base._fixSameMinMax();
            if (this._isSameMinMax)
            {
                if (this._minValue.HasValue)
                {
                    this.___min = this._minValue.Value;
                }
                if (this._maxValue.HasValue)
                {
                    this.___max = this._maxValue.Value;
                }
            }
            return this._isSameMinMax;
        }

        protected override double _calculateMajorUnit(double actualRange, double tickNumber)
        {
            // Only for a collapsed range, tickNumber is divided down by a constant while it is at
            // or above that constant, and the divisions are counted. It is then snapped to the
            // highest of three thresholds it reaches, scaled by a power of another constant raised
            // to that count. Below the lowest threshold it passes through unchanged.
            if (this._isSameMinMax)
            {
                double num = cy.d(0);
                while (tickNumber >= cy.d(0x22))
                {
                    num += cy.d(1);
                    tickNumber = Math.floor(tickNumber / cy.d(0x22));
                }
                if (tickNumber >= cy.d(29))
                {
                    tickNumber = cy.d(29) * Math.pow(cy.a(6), num);
                }
                else if (tickNumber >= cy.d(0x10))
                {
                    tickNumber = cy.d(0x10) * Math.pow(cy.a(6), num);
                }
                else if (tickNumber >= cy.d(1))
                {
                    tickNumber = cy.d(1) * Math.pow(cy.a(6), num);
                }
            }
            return base._calculateMajorUnit(actualRange, tickNumber);
        }

        protected override double _createNiceMinValue(double minValue, double unit)
        {
            // Base rounding applies only when the lower end is not fixed, not kept actual and not
            // part of a collapsed range; otherwise the value is returned as given.
            if ((!this._minValue.HasValue && !this._useActualMin) && !this._isSameMinMax)
            {
                return base._createNiceMinValue(minValue, unit);
            }
            return minValue;
        }

        protected override double _createNiceMaxValue(double maxValue, double unit)
        {
            if (this._maxValue.HasValue || this._useActualMax)
            {
                return maxValue;
            }
            // Unlike the lower end, a collapsed range keeps this value unrounded only while the
            // major unit is NaN.
            if (Functions.isNaN(this._getMajorUnit()) && this._isSameMinMax)
            {
                return maxValue;
            }
            return base._createNiceMaxValue(maxValue, unit);
        }

        protected override void _calculateMinMax()
        {
            // Both returned bounds must be non-null, since .Value on an empty nullable throws.
            IDataDomain domain = this._policy.calculateCustomMinMax(new double?(this.___min), new double?(this.___max), this._minValue, this._maxValue, this._useActualMin, this._useActualMax);
            this.___min = domain._min.Value;
            this.___max = domain._max.Value;
        }

        protected override System.Collections.Generic.List<double> _createTicks(double? min, double? max, double unit, double precision)
        {
            System.Collections.Generic.List<double> ticks = new System.Collections.Generic.List<double>();
            // A missing or NaN bound on either side gives an empty list instead of a call to the
            // policy.
            if ((((min.HasValue && !Functions.isNaN(min)) && max.HasValue) && !Functions.isNaN(max)))
            {
                ticks = this._policy.calculateTicks(min, max, unit, precision);
            }
            return ticks;
        }
    }
}
