/*
 * Lays out a coordinate system view by first narrowing a general view to the concrete type a
 * subclass handles, then letting that subclass compute the result. _layoutCoordinateSystem is the
 * public entry; a subclass supplies the two abstract steps, conversion and layout, and may reuse
 * or override the margin clipping helper. No state is kept between calls, so one policy instance
 * can serve repeated layouts.
 */
using System;
using System.Linq;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseCoordinateSystemViewLayoutPolicy<TCoordinateSystemView> : ICoordinateSystemViewLayoutPolicy
        where TCoordinateSystemView : ICoordinateSystemView
    {
        protected abstract TCoordinateSystemView _convertCoordinateSystemView(ICoordinateSystemView view);
        protected abstract ICoordinateSystemLayoutResult _layoutCoordinateSystemView(TCoordinateSystemView coordinateSystemView, IRender render, IRenderContext context, IRectangle rectangle);
        /// <summary>
        /// Returns null instead of throwing when the view cannot be converted, so callers must
        /// treat null as "this policy does not apply". The context and rectangle arguments are
        /// passed on in a different order than they arrive.
        /// </summary>
        public ICoordinateSystemLayoutResult _layoutCoordinateSystem(IRender render, IRectangle rectangle, IRenderContext context, ICoordinateSystemView view)
        {
            var coordinateSystemView = this._convertCoordinateSystemView(view);
            if (coordinateSystemView != null)
            {
                return this._layoutCoordinateSystemView(coordinateSystemView, render, context, rectangle);
            }
            return null;
        }
        /// <summary>
        /// Clips innerPlotAreaRectangle in place so it does not extend past plotsMarginRectangle;
        /// nothing is returned and the margin rectangle is only read.
        /// </summary>
        protected virtual void _applyPlotsMarginRectangle(IRectangle innerPlotAreaRectangle, IRectangle plotsMarginRectangle)
        {
            // Example: inner left 10 and width 100 with margin left 30 gives an offset of 20, so
            // width becomes 80 and left becomes 30.
            if (innerPlotAreaRectangle.left < plotsMarginRectangle.left)
            {
                var offsetX = plotsMarginRectangle.left - innerPlotAreaRectangle.left;
                innerPlotAreaRectangle.width = Math.Max(0, innerPlotAreaRectangle.width - offsetX);
                innerPlotAreaRectangle.left = plotsMarginRectangle.left;
            }
            // Only the width shrinks on this side; left stays where it is. The check reads right
            // after the left edge has already been adjusted.
            if (innerPlotAreaRectangle.right > plotsMarginRectangle.right)
            {
                var right = innerPlotAreaRectangle.right - plotsMarginRectangle.right;
                // Math.Max keeps the size at zero or above when the overflow is larger than the
                // current size; the same holds for the height below.
                innerPlotAreaRectangle.width = Math.Max(0, innerPlotAreaRectangle.width - right);
            }
            if (innerPlotAreaRectangle.top < plotsMarginRectangle.top)
            {
                var offsetY = plotsMarginRectangle.top - innerPlotAreaRectangle.top;
                innerPlotAreaRectangle.height = Math.Max(0, innerPlotAreaRectangle.height - offsetY);
                innerPlotAreaRectangle.top = plotsMarginRectangle.top;
            }
            if (innerPlotAreaRectangle.bottom > plotsMarginRectangle.bottom)
            {
                var bottom = innerPlotAreaRectangle.bottom - plotsMarginRectangle.bottom;
                innerPlotAreaRectangle.height = Math.Max(0, innerPlotAreaRectangle.height - bottom);
            }
        }
    }
}
