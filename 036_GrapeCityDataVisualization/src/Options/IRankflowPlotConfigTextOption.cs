/*
 * Plot text option adding nullable width and height and a flag for null rankflow labels.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IRankflowPlotConfigTextOption
        : IPlotConfigTextOption, IDataLabelOption, IOption
    {
        double? width { get; set; }
        double? height { get; set; }
        bool showNullRankflowLabel { get; set; }
    }
}
