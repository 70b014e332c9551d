/*
 * Plugin arguments carrying a single DataValueType value.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface INullValueTextInfoPolicyPluginArgumentsOption
        : IOption
    {
        //显示空值的值
        DataValueType value { get; set; }
    }
}
