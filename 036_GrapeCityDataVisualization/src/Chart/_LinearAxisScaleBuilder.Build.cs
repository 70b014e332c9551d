using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A plain linear scale when the option fixes neither bound, else one held to the given bounds.
    /// </summary>
    public partial class _LinearAxisScaleBuilder
    {
        public IAxisScale build(IAxisOption option, ITickValueModelBuilder majorTickValueModelBuilder, IAxisScalePolicy axisScalePolicy = null, AxisScaleChangeCallback dataTicksChangeCallBack = null)
        {
            double? minValue = this._getAxisMin(option);
            double? maxValue = this._getAxisMax(option);
            ILinearAxisScalePolicy policy = axisScalePolicy as ILinearAxisScalePolicy;
            if (!(minValue.HasValue || maxValue.HasValue))
            {
                return new _LinearAxisScale(policy, majorTickValueModelBuilder);
            }
            return new _CustomLinearAxisScale(minValue, maxValue, false, false, policy, majorTickValueModelBuilder);
        }
    }
}
