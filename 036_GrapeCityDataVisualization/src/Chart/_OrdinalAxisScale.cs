/*
 * Computes an ordinal (category) axis, where whole-number positions stand for categories.
 * `_calculateDomain` takes the base domain, falls back to 0..1 when it has no usable bounds, then
 * lets the policy adjust min and max. `_calculate` then resolves the major and minor units, builds
 * the ticks and derives the value range, in that order. Major, minor and label ticks follow the
 * major unit. A separate list of data ticks uses step 1 and is reported through an optional
 * callback. `ticks()` and `_dataTicks()` refresh before returning the cached lists.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _OrdinalAxisScale : _PaddingAxisScale, IOrdinalAxisScale
    {
        /// <summary>
        /// Called with this scale each time the data tick list is replaced; when null, changes are
        /// stored silently.
        /// </summary>
        private readonly AxisScaleChangeCallback? _dataTicksChangeCallback;
        #nullable disable
        /// <summary>
        /// Label positions, replaced in `_generateTicks` only when the policy returns a different
        /// list.
        /// </summary>
        private List<double> _labelTicks;
        #nullable enable

        #nullable disable
        /// <summary>
        /// Starts empty and is replaced only by `_generateDataTicks`, so callers never get null
        /// here.
        /// </summary>
        private List<double> _dataTickValues = new();
        #nullable enable

        protected readonly IOrdinalAxisScalePolicy _policy;

        public _OrdinalAxisScale(IOrdinalAxisScalePolicy policy, ITickValueModelBuilder majorTickValueModelBuilder, AxisScaleChangeCallback? dataTicksChangeCallBack) : base(majorTickValueModelBuilder)
        {
            _policy = policy;
            this._dataTicksChangeCallback = dataTicksChangeCallBack;
        }

        public override ValueScaleType type
        {
            get { return ValueScaleType.Ordinal; }
        }

        /// <summary>
        /// Number of category slots counted from zero, e.g. a max of 4.6 gives floor 4 plus 1, so
        /// 5.
        /// </summary>
        public override double? _getTickNumber()
        {
            return Math.floor(___max) + 1;
        }

        public override void _setTickNumber(double? value)
        {
        }

        protected override void _calculateDomain()
        {
            base._calculateDomain();

            List<double?> domain = _getDomain();
            double? min = domain.get(0);
            double? max = domain.get(1);

            // When both ends are NaN, or both are null, an axis without data still gets a unit
            // range of 0 to 1.
            if (Functions.isNaN(min) && Functions.isNaN(max) || min == null && max == null)
            {
                min = 0;
                max = 1;
            }

            ___min = min!.Value;
            ___max = max!.Value;

            // The policy gets the final say on the bounds after the base domain and the fallback
            // are applied.
            _calculateMinMax();
        }

        protected virtual void _calculateMinMax()
        {
            IDataDomain dataDomain = _policy.calculateMinMax(___min, ___max);
            ___min = (double)dataDomain._min!;
            ___max = (double)dataDomain._max!;
        }

        protected override void _calculateDomainByOrigin()
        {
            IDataDomain dataDomain = _policy.adjustMinMaxByOrigin(___min, ___max, _getOrigin());
            ___min = (double)dataDomain._min!;
            ___max = (double)dataDomain._max!;
        }

        protected void _calculateValueRange()
        {
            // Uses the nice bounds, so it must run after the ticks and units are settled.
            ___valueRange = _policy.calculateValueRange(_niceMin(), _niceMax());
        }

        public override List<double> ticks()
        {
            // Refreshing first makes the cached list reflect the current options and data.
            _refresh();
            return _labelTicks;
        }

        public List<double> _dataTicks()
        {
            _refresh();
            return _dataTickValues;
        }

        protected override void _calculate()
        {
            base._calculate();

            // A user-set major unit wins; NaN means unset, so the policy derives one from the
            // current bounds.
            if (!Functions.isNaN(_getMajorUnit()))
            {
                _setActualMajorUnit(_getMajorUnit());
            }
            else
            {
                double majorUnit = _policy.calculateMajorUnit(___min, ___max);
                _setActualMajorUnit(majorUnit);
            }

            if (!Functions.isNaN(_getMinorUnit()))
            {
                _setActualMinorUnit(_getMinorUnit());
            }
            else
            {
                // With no explicit minor unit, minor ticks fall on the same spacing as major
                // ticks.
                _setActualMinorUnit(_getActualMajorUnit() * 1);
            }

            // Tick generation reads the actual units set just above, and the value range comes
            // last.
            _calculateTicks();
            _calculateValueRange();
        }

        /// <summary>
        /// Data ticks are wanted when someone listens for them.
        /// </summary>
        protected bool dataTicksEnabled => _dataTicksChangeCallback != null;

        protected virtual void _calculateTicks()
        {
            double? min = ___min;
            double? max = ___max;
            _generateTicks(min, max);
            _generateDataTicks(min, max);
        }

        protected void _generateDataTicks(double? min, double? max)
        {
            if (min is not null && max is not null)
            {
                if (!Functions.isNaN(min) && !Functions.isNaN(max))
                {
                    // Step 1 gives one tick per category whatever the major unit is, e.g. min 0.4
                    // and max 3.7 pass 0 and 3.
                    var ticks = _policy.generateMajorTicks(Math.round(min), Math.floor(max), 1);
                    if (ticks is not null)
                    {
                        // The callback fires only when the list actually changes, not on every
                        // recalculation.
                        if (_dataTickValues.Count == ticks.Count)
                        {
                            if (_NumberEqualityComparer._numberArrayEqualityComparer._equalsWith(_dataTickValues, ticks))
                            {
                                return;
                            }
                        }

                        _setDataTicks(ticks);
                        return;
                    }
                }
            }

            // Null or NaN bounds, or a null policy result, clear the list without firing the
            // callback.
            _dataTickValues = new List<double>();
        }

        void _setDataTicks(List<double> dataTicks)
        {
            _dataTickValues = dataTicks;
            if (_dataTicksChangeCallback != null)
            {
                _dataTicksChangeCallback(this);
            }
        }

        protected void _generateTicks(double? min, double? max)
        {
            if (min is not null && max is not null)
            {
                if (!Functions.isNaN(min) && !Functions.isNaN(max))
                {
                    // The major tick list is replaced only when its contents differ.
                    var ticks = _policy.generateMajorTicks(Math.round(min), Math.floor(max), _getActualMajorUnit());
                    if (!_Shared.EqArray(ticks, _getMajorTicks()))
                    {
                        _setMajorTicks(ticks);
                    }

                    // Unlike major ticks, minor ticks span the nice bounds and are reset on every
                    // pass.
                    var minorTicks = _policy.generateMinorTicks(_niceMin(), _niceMax(), _getActualMajorUnit(), _getActualMinorUnit());
                    _setMinorTicks(minorTicks);
                    var labels = _policy.generateLabels(min.Value, max.Value, _getActualMajorUnit());

                    if (!_Shared.EqArray(labels, _labelTicks))
                    {
                        _labelTicks = labels;
                        // Label changes discard the major tick value models; they are kept while
                        // the labels stay equal.
                        ___majorTickValueModels = new List<ITickValueModel>();
                    }
                }
            }
        }
    }
}
