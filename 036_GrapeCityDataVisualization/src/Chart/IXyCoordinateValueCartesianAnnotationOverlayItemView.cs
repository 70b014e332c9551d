/*
 * Cartesian annotation item that can be bound either to a point view or to a coordinate value.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IXyCoordinateValueCartesianAnnotationOverlayItemView: ICartesianAnnotationOverlayItemView
    {
        void _bindPointView(ICartesianPointView pointView);
        void _bindCoordinateValue(ICoordinateValue coordinateValue);
    }
}
