using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A category scale, held to the bounds the option gives.
    /// </summary>
    public partial class _OrdinalAxisScaleBuilder
    {
        public IAxisScale build(IAxisOption option, ITickValueModelBuilder majorTickValueModelBuilder, IAxisScalePolicy axisScalePolicy = null, AxisScaleChangeCallback dataTicksChangeCallBack = null)
        {
            double? minValue = this.getMinValue(option);
            double? maxValue = this.getMaxValue(option);
            IOrdinalAxisScalePolicy policy = axisScalePolicy as IOrdinalAxisScalePolicy;
            if (!(minValue.HasValue || maxValue.HasValue))
            {
                return new _OrdinalAxisScale(policy, majorTickValueModelBuilder, dataTicksChangeCallBack);
            }
            return new _CustomOrdinalAxisScale(minValue, maxValue, policy, majorTickValueModelBuilder, dataTicksChangeCallBack);
        }
    }
}
