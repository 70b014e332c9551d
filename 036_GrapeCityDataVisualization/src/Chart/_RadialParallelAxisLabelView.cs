
/*
 * Draws one rotated text label for an axis. The label holds a layout anchor, a rotation center and
 * an angle in degrees, all set through the setters before drawing. _drawView reads them, converts
 * the degrees to radians and builds a rotation matrix around the center. It then draws the title
 * as a single line at the anchor. Nothing is drawn when the axis labels option is None or no
 * anchor has been set.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRadialParallelAxisLabelView : IParallelAxisLabelView
    {
        /// <summary>
        /// 文本布局的锚点
        /// </summary>
        IPoint _getLocation();
        void _setLocation(IPoint value);
        /// <summary>
        /// 文本旋转中心
        /// </summary>
        IPoint _getCenter();
        void _setCenter(IPoint value);
        double _getDegree();
        void _setDegree(double value);
    }
    public class _RadialParallelAxisLabelView : _ParallelAxisLabelView, IRadialParallelAxisLabelView
    {
        private IPoint _location;
        private IPoint _center;
        /// <summary>
        /// Starts at 0, so a label whose angle is never set draws unrotated.
        /// </summary>
        private double _degree = 0;
        public _RadialParallelAxisLabelView(_AxisView axisView, string title, double tick) : base(axisView, title, tick)
        {
        }

        public IPoint _getLocation()
        {
            return _location;
        }
        public void _setLocation(IPoint value)
        {
            _location = value;
        }
        public IPoint _getCenter()
        {
            return _center;
        }
        public void _setCenter(IPoint value)
        {
            _center = value;
        }
        public double _getDegree()
        {
            return _degree;
        }
        public void _setDegree(double value)
        {
            _degree = value;
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            var axisOption = _axisView()._option();
            var labels = axisOption.labels;
            var location = _getLocation();
            // The null check comes before location.x and location.y are read below.
            if (labels != GrapeCity.DataVisualization.Options.AxisPosition.None && location != null)
            {
                // The style and the drawing happen between this call and restoreTransform below.
                render.beginTransform();
                _OptionUtility._applyTextStyleOption(render, axisOption.labelStyle);
                // Example: a degree value of 90 becomes about 1.5708 radians, which turns the text
                // a quarter turn about the point from _getCenter().
                var matrix = GrapeCity.DataVisualization.Chart._MatrixUtility._buildRotateMatrix(GrapeCity.DataVisualization.Chart._Utility._degreeToRadian(_getDegree()), _getCenter());
                render.drawSingleLineString(_title(), location.x, location.y, null, matrix);
                render.restoreTransform();
            }
        }
    }
}
