/*
 * Holds four padding distances. The constructor takes them as left, top, right, bottom, unlike the
 * order the properties are declared in, and the getters just return them.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _Padding : IPadding
    {
        public double _left { get; set; }
        public double _right { get; set; }
        public double _top { get; set; }
        public double _bottom { get; set; }

        public _Padding(double left, double top, double right, double bottom)
        {
            this._left = left;
            this._top = top;
            this._right = right;
            this._bottom = bottom;
        }
        public double _getLeft() => this._left;
        public double _getTop() => this._top;
        public double _getRight() => this._right;
        public double _getBottom() => this._bottom;
    }
}
