/*
 * Base class for plain parallel axis titles. It remembers the rectangle passed to its last _layout
 * and reports it from _rectangle(), returning _Rectangle.ReadOnlyRect before any layout.
 * Subclasses change placement by overriding _layoutContent, which by default runs the base title
 * layout on the full rectangle.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 平行坐标系普通坐标轴标题基类
    /// </summary>
    public abstract class _BaseLineParallelAxisTitleView : _BaseAxisTitleView
    {
        private IRectangle _currentRectangle;

        public _BaseLineParallelAxisTitleView(ILineParallelAxisView axisView)
            : base(axisView)
        {
            this._currentRectangle = _Rectangle.ReadOnlyRect;
        }

        public override IRectangle _rectangle()
        {
            return this._currentRectangle;
        }

        protected override TextOverflow _getDefaultTextOverflow()
        {
            // Titles wrap instead of truncating when their text overflows.
            return TextOverflow.wrap;
        }

        public override void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            this._currentRectangle = rectangle.clone();
            this._layoutContent(render, rectangle, context);
        }

        protected virtual void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layout(render, rectangle, context);
        }
    }
}
