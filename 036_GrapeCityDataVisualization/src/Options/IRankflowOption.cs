/*
 * Rankflow layout sizes; every member is a nullable double, so any of them can be left null.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IRankflowOption
        : IOption
    {
        double? width { get; set; }
        double? height { get; set; }
        
        //行间距
        double? rowSpace { get; set; }

        //列间距
        double? columnSpace { get; set; }
        
        //两对象连接线拐点处距离
        double? separationSpace { get; set; }
    }
}
