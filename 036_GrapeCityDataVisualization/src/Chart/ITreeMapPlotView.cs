/*
 * A hierarchical plot view exposing its root tree map point view and its point spacing and
 * visibility policies.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITreeMapPlotView : IHierarchicalPlotView
    {
        ITreeMapPointView _getRootTreeMapPointView();

        IPointSpacePolicy _getPointSpacePolicy();

        IPointVisibilityPolicy _getPointVisibilityPolicy();
    }
}
