/*
 * Computes a radial flow's geometry from its flow view: the polar start and end coordinates and
 * the curve width in radians, which are the quantities that ISankeyRadialFlowView exposes.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISankeyRadialFlowViewLayouter
    {
        IPolarCoordinateValue _getStartCoordinateValue(ISankeyRadialFlowView flowView);

        IPolarCoordinateValue _getEndCoordinateValue(ISankeyRadialFlowView flowView);

        double _getCurveWidthInRadian(ISankeyRadialFlowView flowView);
    }
}
