/*
 * Holds a path with its fill type, draws it through the symbol's matrix and answers hit tests
 * against it. render applies the style through the base class and then draws the path with butt
 * caps and miter joins, between beginTransform and restoreTransform. contains first requires the
 * point to be inside the symbol's rectangle. It then maps the point back into path coordinates and
 * counts a hit on either the filled area or the stroke.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public class PathSymbol : Symbol, IPathSymbol, ISymbol
    {
        private IPath _path;
        public IPath path
        {
            get
            {
                return this._path;
            }
            private set
            {
                this._path = value;
            }
        }
        private global::GrapeCity.DataVisualization.Options.PathFillType _fillType;
        public global::GrapeCity.DataVisualization.Options.PathFillType fillType
        {
            get
            {
                return this._fillType;
            }
            private set
            {
                this._fillType = value;
            }
        }
        /// <summary>
        /// fillType defaults to Nonzero, which is what PathSymbolDefinition gets, since it passes
        /// no fill type.
        /// </summary>
        public PathSymbol(IPath path, IStyle style, IMatrix matrix, IRectangle rectangle, global::GrapeCity.DataVisualization.Options.PathFillType fillType = global::GrapeCity.DataVisualization.Options.PathFillType.Nonzero)
            : base(style, matrix, rectangle)
        {
            this.path = path;
            this.fillType = fillType;
        }
        public override void render(IRender render, IRenderContext context)
        {
            render.beginTransform();
            base.render(render, context);
            render.drawPath(path, fillType, global::GrapeCity.DataVisualization.Options.LineCap.Butt, global::GrapeCity.DataVisualization.Options.LineJoin.Miter, null, matrix);
            render.restoreTransform();
        }
        public override bool contains(IPoint point)
        {
            if (!base.contains(point))
            {
                return false;
            }
            IPoint v = default;
            v = (new _Point(point.x - _rectangle.left, point.y - _rectangle.top));
            // The stroke tolerance falls back to 1.0 when there is no style or the style has no
            // stroke width.
            var strokeWidth = 1.0;
            if (style != null)
            {
                System.Double? width = default;
                width = style.strokeWidth;
                if (width != null)
                {
                    strokeWidth = (double)style.strokeWidth;
                }
            }
            IRectangle r = default;
            r = _PathBoundRectangleBuilder._defaultPathBoundRectangleBuilder._buildPathBoundRectangle(path);
            // The offset from the rectangle's top-left is divided by the matrix entries at indices
            // 0 and 14, then shifted by the bounds' left and top. For example, offset (5,10) with
            // both entries 2 and bounds at (0,0) gives path point (2.5,5).
            v = (new _Point((v.x / GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(matrix.values, 0)) + r.left, (v.y / GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(matrix.values, 14)) + r.top));
            _PathUtil p = new _PathUtil();
            if (p.contain(path, v.x, v.y))
            {
                return true;
            }
            return p.containStroke(path, strokeWidth, v.x, v.y);
        }
    }
}
