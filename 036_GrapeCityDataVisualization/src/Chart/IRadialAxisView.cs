/*
 * A radial axis view. It keeps its centre, inner and outer radius, sweep, axis size and label
 * height as read-write properties, and its start angle in degrees through a getter and setter. The
 * origin angle and radius are nullable. Label sizes are measured with a render, and an annotation
 * count is derived from orientation and sizes.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRadialAxisView : IAxisView
    {
        double _axisLabelHeight { get; set; }

        double _axisSize { get; set; }

        double _cx { get; set; }

        double _cy { get; set; }

        double _innerRadius { get; set; }

        double _radius { get; set; }

        double _sweep { get; set; }

        double _getStartAngleDegree();

        void _setStartAngleDegree(double value);

        double _startAngle();

        /// <summary>
        /// The origin angle and radius use double?, so each may be null rather than a number.
        /// </summary>
        double? _getOriginAngle();

        void _setOriginAngle(double? value);

        double? _getOriginRadius();

        void _setOriginRadius(double? value);

        /// <summary>
        /// (计算出的半径 - 设置的半径)
        /// </summary>
        /// <returns></returns>
        double _getRadiusOffset();

        /// <summary>
        /// 把外部半径的更新传递到内部
        /// </summary>
        /// <param name="value"></param>
        void _setRadiusOffset(double value);

        double _getAxisLineWidth();

        /// <summary>
        /// Measuring needs an IRender because it returns the largest label size as an ISize.
        /// </summary>
        ISize _measureMaxLabelSize (IRender render);

        double _getAnnoNumber(bool isVert, double axisSize, ISize annoSize);
    }
}
