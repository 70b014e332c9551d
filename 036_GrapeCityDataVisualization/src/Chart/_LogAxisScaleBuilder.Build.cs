using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A logarithmic scale in the option's base (10 when unset), held to the bounds the option
    /// gives.
    /// </summary>
    public partial class _LogAxisScaleBuilder
    {
        public IAxisScale build(IAxisOption option, ITickValueModelBuilder majorTickValueModelBuilder, IAxisScalePolicy axisScalePolicy = null, AxisScaleChangeCallback dataTicksChangeCallBack = null)
        {
            double? minValue = this.getMinValue(option);
            double? maxValue = this.getMaxValue(option);
            double logBase = option.logBase ?? 10;
            ILogAxisScalePolicy policy = axisScalePolicy as ILogAxisScalePolicy;
            if (!(minValue.HasValue || maxValue.HasValue))
            {
                return new _LogAxisScale(logBase, policy, majorTickValueModelBuilder);
            }
            return new _CustomLogAxisScale(logBase, minValue, maxValue, policy, majorTickValueModelBuilder);
        }
    }
}
