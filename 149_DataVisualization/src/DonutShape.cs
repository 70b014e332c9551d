/*
 * Describes a ring sector by its center, outer and inner radius, start angle and sweep, and
 * reports ShapeType.Donut. Every geometry value starts as NaN, so an instance built with the
 * parameterless constructor reports NaN throughout. The six-argument constructor is the only way
 * to set the values, and nothing in the class changes them afterwards.
 */
using DataVisualization.models;

namespace DataVisualization
{
    /// <summary>
    /// 环状形状
    /// </summary>
    public class DonutShape : Shape
    {
        public override ShapeType Type => ShapeType.Donut;
        double _centerX = double.NaN;
        /// <summary>
        /// 圆心的横坐标X
        /// </summary>
        public double CenterX => this._centerX;
        double _centerY = double.NaN;

        /// <summary>
        /// 圆心的纵坐标Y
        /// </summary>
        public double CenterY => this._centerY;

        double _radius = double.NaN;
        /// <summary>
        /// 半径
        /// </summary>
        public double Radius => this._radius;
        double _innerRadius = double.NaN;
        /// <summary>
        /// 内圆半径
        /// </summary>
        public double InnerRadius => this._innerRadius;
        double _startAngle = double.NaN;
        /// <summary>
        /// 开始角度
        /// </summary>
        public double StartAngle => this._startAngle;
        double _sweep = double.NaN;
        /// <summary>
        /// 扇环的旋转角度（均为弧度值）
        /// </summary>
        public double Sweep => this._sweep;


        public DonutShape() : base() { }

        /// <summary>
        /// Stores the values as given with no checks, so an inner radius larger than the outer one,
        /// or a negative sweep, is kept.
        /// </summary>
        public DonutShape(double centerX, double centerY, double radius, double innerRadius, double startAngle, double sweep) : this()
        {
            this._centerX = centerX;
            this._centerY = centerY;
            this._radius = radius;
            this._innerRadius = innerRadius;
            this._startAngle = startAngle;
            this._sweep = sweep;
        }

    }

}
