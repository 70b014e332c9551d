/*
 * Supplies a linear-only axis scale policy registered as the "excel" plugin: it widens a data
 * range into axis bounds with Excel-like padding rules and steps tick values across those bounds.
 * A shared default instance is provided, and buildAxisScalePolicy and queryInterface both return
 * this same object, so one instance acts as both builder and policy.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;
    using System.Collections.Generic;

    /// <summary>
    /// Plugin linear axis policy for linear axis.
    /// Excel support linear scale only.
    /// </summary>
    public class ExcelLinearAxisScalePolicyPlugin : _BaseLinearAxisScalePolicy, IAxisScalePolicyBuilder
    {
        /// <summary>
        /// The default instance of ExcelLinearAxisScalePolicyPlugin.
        /// </summary>
        public static readonly ExcelLinearAxisScalePolicyPlugin defaultPlugin = new ExcelLinearAxisScalePolicyPlugin();

        private string _name;
        /// <summary>Plugin name.</summary>
        public string name
        {
            get { return this._name; }
            private set { this._name = value; }
        }

        private string _type;
        /// <summary>Plugin type.</summary>
        public string type
        {
            get { return this._type; }
            private set { this._type = value; }
        }

        private double _priority;
        /// <summary>Plugin priority.</summary>
        public double priority
        {
            get { return this._priority; }
            private set { this._priority = value; }
        }

        /// <summary>
        /// Default constructor of ExcelLinearAxisScalePolicyPlugin.
        /// </summary>
        public ExcelLinearAxisScalePolicyPlugin()
        {
            this.name = "excel";
            this.type = "linear-scale";
            this.priority = 0;
        }

        /// <override />
        public override IDataDomain calculateMinMax(double? min, double? max)
        {
            // With no bounds at all the range collapses to 0..0; a single missing bound is read as
            // 0 on the next line.
            if (min == null && max == null)
            {
                min = 0;
                max = 0;
            }
            double minValue = min == null ? 0 : min.Value, maxValue = max == null ? 0 : max.Value;

            var interval = maxValue - minValue;
            // All values are non-negative, so the axis starts at zero unless the spread is within
            // 5% of the maximum. For example, 10..12 has interval 2 > 0.6 and gives 0..12.1, while
            // 100..102 has 2 <= 5.1 and gives 98.1..102.1.
            if (maxValue >= 0 && minValue >= 0)
            {
                if (interval > maxValue * 0.05)
                {
                    minValue = 0;
                }
                else
                {
                    minValue = minValue - 0.95 * interval;
                }
                maxValue = maxValue + 0.05 * interval;
            }
            else if (maxValue <= 0 && minValue <= 0)
            {
                if (interval > -minValue * 0.05)
                {
                    maxValue = 0;
                }
                else
                {
                    maxValue = maxValue + 0.95 * interval;
                }
                minValue = minValue - 0.05 * interval;
            }
            else
            {
                // Data spanning zero is padded by 5% of the interval at each end, so -5..5 becomes
                // -5.5..5.5.
                maxValue = maxValue + 0.05 * interval;
                minValue = minValue - 0.05 * interval;
            }
            return new _DataDomain(minValue, maxValue);
        }

        /// <override />
        public override List<double> calculateTicks(double? min, double? max, double unit, double precision)
        {
            List<double> ticks = new List<double>();
            // A missing, NaN or zero-width range yields an empty tick list.
            if (min != null && max != null && !Functions.isNaN(min) && !Functions.isNaN(max) && min != max)
            {
                var value = min.Value;
                // Precision acts as a tolerance, so a last tick that lands just past max through
                // floating-point drift is still kept. For example, 0..1 with unit 0.25 yields 0,
                // 0.25, 0.5, 0.75 and 1.
                while (value - max.Value <= precision)
                {
                    ticks.push(value);
                    var next = value + unit;
                    // This stops the loop when unit is zero or too small to change the value,
                    // which would otherwise repeat forever.
                    if (next == value)
                    {
                        break;
                    }
                    value = next;
                }
            }
            return ticks;
        }

        /// <override />
        public IAxisScalePolicy buildAxisScalePolicy(IAxisModel owner, ValueScaleType scaleType)
        {
            // Only linear scales are served, and they get this shared instance; owner is not
            // consulted.
            if (scaleType == ValueScaleType.Linear)
            {
                return this;
            }
            return null;
        }

        /// <returns>Return a IQueryInterface instance that has specified name,return null if not supported.</returns>
        public override IQueryInterface queryInterface(string name)
        {
            // It answers to both policy names itself and lets the base class resolve any other
            // name.
            if (name == "axis-scale-policy" || name == "linear-scale-policy")
            {
                return this;
            }
            return base.queryInterface(name);
        }
    }
}
