/*
 * Describes an axis-aligned rectangle by its top-left corner and size, and reports
 * ShapeType.Rectangle. Left and Top read the same fields as X and Y, while Right and Bottom are
 * computed on each read. All values stay NaN unless the shape is built from a RectangleF.
 */
using System.Drawing;

namespace DataVisualization
{
    /// <summary>
    /// 矩形形状
    /// </summary>
    public class RectangleShape : Shape
    {
        public override ShapeType Type => ShapeType.Rectangle;

        double _x = double.NaN;
        /// <summary>
        /// 矩形左上角的横坐标
        /// </summary>
        public double X => this._x;
        double _y = double.NaN;
        /// <summary>
        /// 矩形左上角的纵坐标
        /// </summary>
        public double Y => this._y;
        /// <summary>
        /// 矩形左上角的横坐标
        /// </summary>
        public double Left => this._x;
        /// <summary>
        /// 矩形左上角的纵坐标
        /// </summary>
        public double Top => this._y;
        double _width = double.NaN;
        /// <summary>
        /// 矩形的宽度
        /// </summary>
        public double Width => this._width;
        double _height = double.NaN;
        /// <summary>
        /// 矩形的高度
        /// </summary>
        public double Height => this._height;
        /// <summary>
        /// 矩形右下角的横坐标
        /// </summary>
        public double Right => this._x + this._width;
        /// <summary>
        /// 矩形右下角的纵坐标
        /// </summary>
        public double Bottom => this._y + this._height;


        public RectangleShape() : base() { }

        /// <summary>
        /// Copies the float rectangle into doubles, so (10, 20, 30, 40) gives Right 40 and Bottom
        /// 60. A negative width makes Right smaller than Left.
        /// </summary>
        public RectangleShape(RectangleF rect) : this()
        {
            this._x = rect.Left;
            this._y = rect.Top;
            this._width = rect.Width;
            this._height = rect.Height;
        }

    }

}
