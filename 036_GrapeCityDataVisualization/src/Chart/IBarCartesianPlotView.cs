/*
 * Cartesian plot view for bars that reports bar width, top, bottom and neck height, and whether it
 * is a pie, a funnel or a rectangle bar. It resets and analyses cluster groups kept in a nested
 * string to string to double map. It gives cluster widths and stacked values per point, and
 * supplies a point renderer, a point space policy and its cartesian coordinate system view.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IBarCartesianPlotView : ICartesianPlotView
    {
        bool _isPie();
        /// <summary>
        /// The result is nullable, so a series can have no cluster width.
        /// </summary>
        double? __getClusterWidth(ICartesianSeriesDataModel dataSeries);
        double _barWidth();
        double _barTop();
        double _barBottom();
        double _neckHeight();
        double? _getWidth(double clusterCount, double barWidth);
        bool _isRectangleBar();
        bool _isFunnel();
        void _resetClusterGroups(_Map<string, _Map<string, double>> clusterGroups);
        void _analysisClusterGroups(_Map<string, _Map<string, double>> clusterGroups);
        List<double?> _getStackedValueByPoint(IBarCartesianPointView pointView);

        IViewRender _getBarPointViewRender();
        IPointSpacePolicy _getPointSpacePolicy();
        ICartesianCoordinateSystemView _cartesianCoordinateSystemView();
    }
}
