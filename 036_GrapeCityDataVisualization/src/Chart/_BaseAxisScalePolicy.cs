/*
 * Supplies scale rules for ordinal axes: domains come straight from the given bounds, optionally
 * overridden by custom bounds or widened to include an origin, and ticks and labels are produced
 * by stepping from min to max. Each public tick or label method first passes its unit through a
 * private calculator that caps the step count, then hands the adjusted unit to the matching
 * private generator.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BaseOrdinalAxisScalePolicy : IOrdinalAxisScalePolicy
    {
        /// <summary>
        /// A positive unit that would give more than 15 steps is widened: min 0, max 100, unit 1
        /// becomes Ceiling(100 / 15) = 7; zero or negative units pass through unchanged.
        /// </summary>
        private double _calculateMajorUnit(double min, double max, double majorUnit)
        {
            var range = max - min;

            if (majorUnit > 0)
            {
                if (range / majorUnit > 15)
                    majorUnit = System.Math.Ceiling(range / 15);
            }

            return majorUnit;
        }

        /// <summary>
        /// With more than 100 minor steps, the minor unit becomes 0.85 of the major unit after the
        /// same 15-step widening: min 0, max 300, major 1, minor 1 gives Ceiling(300 / 15) * 0.85 =
        /// 17.
        /// </summary>
        private double _calculateMinorUnit(double min, double max, double majorUnit, double minorUnit)
        {
            var range = max - min;

            if (minorUnit > 0 && range / minorUnit > 100)
            {
                if (majorUnit > 0 && range / majorUnit > 15)
                    return System.Math.Ceiling(range / 15) * 0.85;
                return majorUnit * 0.85;
            }

            return minorUnit;
        }

        /// <summary>
        /// Labels land on whole values: the unit is raised to at least 1, min is rounded and max
        /// floored, so min 0.6, max 5.9, unit 2 gives 1, 3, 5.
        /// </summary>
        private List<double> _generateLabels(double min, double max, double unit)
        {
            if (unit < 1)
            {
                unit = 1;
            }

            var labels = new List<double>();
            min = TypeScript.Math.round(min);
            max = System.Math.Floor(max);
            for (var label = min; label <= max; label += unit)
            {
                labels.push(Functions.parseFloat(label.toFixed(1 / unit)));
            }

            return labels;
        }

        private List<double> _generateMajorTicks(double min, double max, double unit)
        {
            var ticks = new List<double>();
            for (var tick = min; tick <= max; tick += unit)
            {
                ticks.push(Functions.parseFloat(tick.toFixed(1 / unit)));
            }

            return ticks;
        }

        private List<double> _generateMinorTicks(double min, double max, double unit)
        {
            var ticks = new List<double>();
            for (var tick = min; tick <= max; tick += unit)
            {
                ticks.push(tick);
            }

            return ticks;
        }

        public IDataDomain calculateMinMax(double? min, double? max)
        {
            return new _DataDomain(min, max);
        }

        /// <summary>
        /// Each non-null custom bound overrides its counterpart; a null one keeps the bound
        /// computed from min and max.
        /// </summary>
        public IDataDomain calculateCustomMinMax(double? min, double? max, double? customMin, double? customMax)
        {
            IDataDomain domain = calculateMinMax(min, max);
            if (customMin != null)
                domain._min = customMin;
            if (customMax != null)
                domain._max = customMax;
            return domain;
        }

        /// <summary>
        /// Stretches the range just enough to contain a non-NaN origin: min 5, max 10, origin 0
        /// gives 0 to 10.
        /// </summary>
        public IDataDomain adjustMinMaxByOrigin(double min, double max, double origin)
        {
            if (!Functions.isNaN(origin))
            {
                if (origin < min)
                    min = origin;
                else if (origin > max) max = origin;
            }

            return new _DataDomain(min, max);
        }

        public virtual double calculateMajorUnit(double min, double max)
        {
            return 1;
        }

        public List<double> generateMajorTicks(double min, double max, double majorUnit)
        {
            var adjustedMajorUnit = _calculateMajorUnit(min, max, majorUnit);
            return _generateMajorTicks(min, max, adjustedMajorUnit);
        }

        public List<double> generateMinorTicks(double min, double max, double majorUnit, double minorUnit)
        {
            var adjustedMinorUnit = _calculateMinorUnit(min, max, majorUnit, minorUnit);
            return _generateMinorTicks(min, max, adjustedMinorUnit);
        }

        public List<double> generateLabels(double min, double max, double labelUnit)
        {
            // Labels reuse the major-unit cap, so they too stay within about 15 steps.
            var adjustedLabelUnit = _calculateMajorUnit(min, max, labelUnit);
            return _generateLabels(min, max, adjustedLabelUnit);
        }

        public IDataDomain calculateValueRange(double min, double max)
        {
            return new _DataDomain(min, max);
        }

        /// <summary>
        /// Returns this object only for the ordinal policy name, null otherwise.
        /// </summary>
        public virtual IQueryInterface queryInterface(string name)
        {
            if (name == _Interfaces.IOrdinalAxisScalePolicy)
                return this;
            return null;
        }
    }

    public class _OrdinalAxisScalePolicy : _BaseOrdinalAxisScalePolicy, IAxisScalePolicyBuilder
    {
        public static readonly _OrdinalAxisScalePolicy _ordinalAxisScalePolicy = new _OrdinalAxisScalePolicy();

        /// <summary>
        /// Hands out this shared instance only for the ORDINAL scale type; owner is not consulted.
        /// </summary>
        public IAxisScalePolicy buildAxisScalePolicy(IAxisModel owner, Options.ValueScaleType scaleType)
        {
            if (scaleType == Options.ValueScaleType.ORDINAL)
                return this;
            return null;
        }

        public override IQueryInterface queryInterface(string name)
        {
            if (name == _Interfaces.IAxisScalePolicyBuilder) return this;

            return base.queryInterface(name);
        }
    }
}
