/*
 * Decides, for one point view at a time, whether it should be visible, and answers with a bool.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IPointVisibilityPolicy
    {
        bool _shouldVisible(IPointView pointView);
    }
}
