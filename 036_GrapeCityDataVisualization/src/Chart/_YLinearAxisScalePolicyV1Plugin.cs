/*
 * Acts as both the builder and the scale policy for linear Y axes, with the scaling itself coming
 * from _BaseLinearAxisScalePolicy. buildAxisScalePolicy returns this same instance when the scale
 * type is Linear and the axis type is xY, and null otherwise.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _YLinearAxisScalePolicyV1Plugin : _BaseLinearAxisScalePolicy, IAxisScalePolicyBuilder, IPlugin
    {
        private string _name;
        private string _type;
        private double _priority;

        public _YLinearAxisScalePolicyV1Plugin()
        {
            this.name = "YLinearAxisScalePolicyV1";
            this.type = _FrameworkUtility._fx_string_linear;
            this.priority = 0;
        }
        public string name { get { return this._name; } private set { this._name = value; } }
        public string type { get { return this._type; } private set { this._type = value; } }
        public double priority { get { return this._priority; } private set { this._priority = value; } }

        public IAxisScalePolicy buildAxisScalePolicy(IAxisModel owner, ValueScaleType scaleType)
        {
            if (scaleType == ValueScaleType.Linear &&
            owner.axisType == AxisType.xY)
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// One shared instance, and because the builder returns itself, every match through it
        /// yields this same policy object.
        /// </summary>
        public static readonly _YLinearAxisScalePolicyV1Plugin defaultPlugin = new _YLinearAxisScalePolicyV1Plugin();
        /// <summary>
        /// Answers with itself for the two builder-related names and passes every other name to the
        /// base policy.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name != _FrameworkUtility._fx_string_IQueryInterface &&
                name != _FrameworkUtility._fx_string_IAxisScalePolicyBuilder)
            {
                return base.queryInterface(name);
            }
            return this;
        }
    }
}
