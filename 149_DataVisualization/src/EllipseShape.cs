/*
 * Describes an axis-aligned ellipse by its center and its radii along x and y, and reports
 * ShapeType.Ellipse. All four values start as NaN until the four-argument constructor sets them,
 * and nothing changes them afterwards.
 */
namespace DataVisualization
{


    /// <summary>
    /// 椭圆形状
    /// </summary>
    public class EllipseShape : Shape
    {
        public override ShapeType Type => ShapeType.Ellipse;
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
        double _radiusX = double.NaN;
        /// <summary>
        /// 在x轴方向的半径
        /// </summary>
        public double RadiusX => this._radiusX;
        double _radiusY = double.NaN;
        /// <summary>
        /// 在y轴方向上的轴
        /// </summary>
        public double RadiusY => this._radiusY;


        public EllipseShape() : base() { }

        /// <summary>
        /// Values are stored without checks; equal radii describe a circle.
        /// </summary>
        public EllipseShape(double centerX, double centerY, double radiusX, double radiusY) : this()
        {
            this._centerX = centerX;
            this._centerY = centerY;
            this._radiusX = radiusX;
            this._radiusY = radiusY;
        }
    }

}
