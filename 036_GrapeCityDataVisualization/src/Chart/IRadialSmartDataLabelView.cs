/*
 * A data label view that can take part in overlap handling. It has a nullable angle and offset, a
 * position setter and a bounding rectangle. _offsety takes a y value and a keep-radius flag and
 * returns a bool.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRadialSmartDataLabelView : IDataLabelView, IOverlapLabelView
    {
        double? _getAngle();

        void _setPosition(double value);

        IRectangle _rectangle();

        double? _getOffset();
        void _setOffset(double? value);
        bool _offsety(double y, bool keepradius);
    }
}
