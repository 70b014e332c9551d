/*
 * Lightness legend bounds; both are non-nullable doubles, so they always hold a value.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ILightnessLegendArgumentsOption:IOption
    {
        //图例类型为Lightness的第一个range的叠加俺是度，取值从0到1.
        double minLightness { get; set; }

        //图例类型为Lightness的最后一个range的叠加俺是度，取值从0到1.
        double maxLightness { get; set; }
    }
}
