/*
 * Plugin arguments with one non-nullable spacing value.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IPointSpacePolicyPluginArgumentsOption
        : IOption
    {
        //展示的Marker之间的最小间距,单位像素
        double space { get; set; }
    }
}
