/*
 * Policy that turns a plot model and an optional bar width option into a bar width value.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IBarWidthOptionPolicy
    {
        double buildBarWidthOption(IPlotModel plotModel, double? barWidthOption);
    }
}
