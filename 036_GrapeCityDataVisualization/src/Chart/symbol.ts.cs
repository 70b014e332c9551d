/*
 * Base for drawable symbols, holding a style, a replaceable transform matrix and a fixed
 * rectangle. Subclasses call render here first so the style is set on the renderer before they
 * draw. contains gives the rectangle hit test that subclasses build on.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public abstract class Symbol : ISymbol
    {
        private IStyle _style;
        public IStyle style
        {
            get
            {
                return this._style;
            }
            private set
            {
                this._style = value;
            }
        }
        private IMatrix _matrix;
        public IMatrix matrix
        {
            get
            {
                return this._matrix;
            }
            set
            {
                this._matrix = value;
            }
        }
        protected readonly IRectangle _rectangle;
        public Symbol(IStyle style, IMatrix matrix, IRectangle rectangle)
        {
            this.style = style;
            _rectangle = rectangle;
            this.matrix = matrix;
        }
        public virtual void render(IRender render, IRenderContext context)
        {
            _StyleUtility._applyStyle(render, style);
        }
        public virtual bool contains(IPoint point)
        {
            // Without a rectangle, no point counts as inside.
            if (_rectangle != null)
            {
                return _rectangle.contains(point);
            }
            return false;
        }
    }
}
