/*
 * Builds symbols that draw one stored path, scaled and placed into a caller's rectangle.
 * createSymbol lays the caller's style over a fresh base style and measures the path's bounds.
 * Outside legend layout, it then shrinks the rectangle to the path's aspect ratio. buildMatrix
 * maps those bounds onto the rectangle, and the path, merged style, matrix and final rectangle go
 * to a new PathSymbol, so all symbols from one definition share the same path object.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public class PathSymbolDefinition : ISymbolDefinition
    {
        private readonly IPath _path;
        private string _type;
        public string type
        {
            get
            {
                return _type;
            }
            private set
            {
                _type = value;
            }
        }
        public PathSymbolDefinition(string type, IPath path)
        {
            this.type = type;
            // A null path is replaced by what the default path builder returns for null, so
            // createSymbol always has a path to measure.
            _path = (path != null) ? path : _PathBuilder._defaultPathBuilder._buildPath(null);
        }
        public ISymbol createSymbol(IRectangle rectangle, IStyle style, double? angle = null, SymbolLayout? symbolLayout = null)
        {
            IStyle _totalStyle = default;
            IRectangle pathBoundRectangle = default;
            IMatrix matrix = default;
            _totalStyle = _StyleUtility._buildStyle(null, null, null, null, 1.0, null, false);
            _StyleUtility._applyAllStyle(_totalStyle, style);
            pathBoundRectangle = _PathBoundRectangleBuilder._defaultPathBoundRectangleBuilder._buildPathBoundRectangle(_path);
            // In legend layout the rectangle is used as given, so the path can be stretched
            // unevenly to fill it; any other layout, including none, keeps the path's proportions.
            if ((!symbolLayout.HasValue) || symbolLayout.Value != SymbolLayout.Legend)
            {
                rectangle = this.fitRectangle(rectangle, pathBoundRectangle);
            }
            matrix = this.buildMatrix(pathBoundRectangle, rectangle, angle);
            return new PathSymbol(_path, _totalStyle, matrix, rectangle);
        }
        /// <summary>
        /// The angle is in degrees and turns around the bounds' center. The translation moves that
        /// center onto the target's center, and the scale about the same center makes the bounds
        /// match the target's width and height.
        /// </summary>
        private IMatrix buildMatrix(IRectangle source, IRectangle target, double? angle)
        {
            double scaleY = default;
            Matrix result = default;
            var scaleX = target.width / source.width;
            if (angle != null)
            {
                scaleY = target.height / source.height;
                result = new Matrix();
                result.translate(target.center.x - source.center.x, target.center.y - source.center.y);
                result.rotate(angle.Value * System.Math.PI / 180, source.center);
            }
            else
            {
                scaleY = target.height / source.height;
                result = new Matrix();
                result.translate(target.center.x - source.center.x, target.center.y - source.center.y);
            }
            _MatrixUtility._scaleAt(result, scaleX, scaleY, source.center);
            return result;
        }
        /// <summary>
        /// Example: bounds of 20 by 10 give aspect 2. A 30 by 30 target at (0,0) first tries width
        /// 60, which is too wide, so width becomes 30 and height 15. The 15 spare units move top to
        /// 7.5, giving (0, 7.5, 30, 15).
        /// </summary>
        private IRectangle fitRectangle(IRectangle target, IRectangle bounds)
        {
            double width = default, height = default, left = default, top = default, offsetY = default;
            var aspect = bounds.width / bounds.height;
            width = target.height * aspect;
            left = target.left;
            top = target.top;
            if ((width <= target.width))
            {
                height = target.height;
            }
            else
            {
                width = target.width;
                height = width / aspect;
            }
            var offsetX = target.width - width;
            offsetY = target.height - height;
            if ((offsetX > 0))
            {
                left = left + (offsetX / 2);
            }
            if ((offsetY > 0))
            {
                top = top + (offsetY / 2);
            }
            return new _Rectangle(left, top, width, height);
        }
    }
}
