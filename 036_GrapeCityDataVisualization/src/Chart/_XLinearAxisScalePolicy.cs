/*
 * A shared linear scale policy that is also its own builder: it returns itself only for linear X
 * axes and adds the builder interface name to the base lookup.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _XLinearAxisScalePolicy : _BaseLinearAxisScalePolicy,IAxisScalePolicyBuilder {
        public static readonly _XLinearAxisScalePolicy _xLinearAxisScalePolicy = new _XLinearAxisScalePolicy();

        public IAxisScalePolicy buildAxisScalePolicy(IAxisModel owner, ValueScaleType scaleType) {
            return (scaleType == ValueScaleType.Linear && owner.axisType == AxisType.X) ? this : null;
        }

        public override IQueryInterface queryInterface(string name) {
            return (name == "IAxisScalePolicyBuilder") ? this : base.queryInterface(name);
        }
    }
}
