/*
 * Lays out the axes of a mirrored XY cartesian coordinate system by overriding three steps of the
 * base XY layout policy: setting the horizontal axis scale range, placing the horizontal axis
 * view, and placing the vertical axis view. Each placement step first measures the axis. It then
 * builds a main view rectangle and, if the axis has an other side, a second rectangle, and
 * positions both from the view and label positions before calling the axis view's _layout. The
 * other-side rectangle and the content rectangle reach _layout only through fields on the render
 * context, which are set just before the call and set back to null after it.
 */
namespace GrapeCity.DataVisualization.Chart

{

    using System.Collections.Generic;

    using GrapeCity.DataVisualization.TypeScript;

    using ex = GrapeCity.DataVisualization.Options;

    /// <summary>
    /// Built by _MirrorLineCartesianCoordinateSystemLayoutPlugin; the constructor only forwards the
    /// layout option to the base policy.
    /// </summary>
    public class _EChartMirrorXyCartesianCoordinateSystemViewLayoutPolicy : _EChartXyCartesianCoordinateSystemViewLayoutPolicy
	{
		public _EChartMirrorXyCartesianCoordinateSystemViewLayoutPolicy(ex.ICoordinateSystemLayoutOption layoutOption) : base(layoutOption)

        {

        }
        /// <summary>
        /// Maps the horizontal axis scale onto the pixel span of plotLogicRect, with one branch for
        /// forward axes and one for reversed axes. When scaleDirty is true the range goes through
        /// _internalSetRange instead of _setRange.
        /// </summary>
        protected override void _setHorizontalAxisRange(ILineAxisView horizontalAxisView, IRectangle plotLogicRect, bool scaleDirty)
        {
            if(horizontalAxisView._getIsForwardDirection()==true)
            {
                if(!scaleDirty)
                {
                    horizontalAxisView._scaleModel._setRange(new List<double>() { plotLogicRect.left + plotLogicRect.width * 0, plotLogicRect.right });
                }
                else
                {
                    horizontalAxisView._scaleModel._internalSetRange(new List<double>() { plotLogicRect.left + plotLogicRect.width * 0, plotLogicRect.right });
                }
            }
            else
            {
                if(!scaleDirty)
                {
                    horizontalAxisView._scaleModel._setRange(new List<double>() { plotLogicRect.left, plotLogicRect.right - plotLogicRect.width * 0 });
                }else
                {
                    horizontalAxisView._scaleModel._internalSetRange(new List<double>() { plotLogicRect.left, plotLogicRect.right - plotLogicRect.width * 0 });
                }

            }
        }

        protected override void _layoutHorizontalAxisView(ILineAxisView axisView, IRender render, IRectangle rectangle, IRenderContext context, _Padding padding, IRectangle plotLogicRect, IRectangle plotRect, ILineAxisView verticalBaseAxisView)
        {
            // The measuring area is the logical plot width by the full rectangle height;
            // _getHorizontalAxisViewHeight returns a pair whose first item is the main view height
            // and whose second is the other-side height.
            var labelSize = new _Size(plotLogicRect.width, rectangle.height);
            var labelPosition = axisView.getLabelPosition();
            var viewPosition = axisView.getViewPosition();
            var origin = axisView._getAcutalOrigin();
            var viewHeight = _getHorizontalAxisViewHeight(axisView, labelSize, render);
            var labelHeight = viewHeight[0];
            var viewHeight1 = viewHeight[1];
            var hasOtherSide = axisView._hasOtherSide();
            var layoutRect = _calcLayoutRect(rectangle, padding);
            // originPos stays null unless both an origin and a vertical base axis exist; it is the
            // origin value converted through the vertical axis scale, so the axis can sit where
            // the origin falls rather than at the plot edge.
            double? originPos = null;
            if(origin!=null&&verticalBaseAxisView!=null)
            {
                originPos = verticalBaseAxisView._scaleModel._value(origin);
            }
            var viewRect = axisView._getIsForwardDirection()==true ? new _Rectangle(plotLogicRect.left + plotLogicRect.width * 0, 0, plotLogicRect.width * 0, labelHeight) : new _Rectangle(plotLogicRect.left, 0, plotLogicRect.width * 0, labelHeight);
            var otherSideViewRect = hasOtherSide ? new _Rectangle(plotLogicRect.left, 0, plotLogicRect.width, viewHeight1) : null;
            // With an origin, Start places the view directly above the origin line and End
            // directly below it. Without one, the view goes just outside the top or bottom edge of
            // the padded layout rectangle. Any other position leaves top at 0.
            if(originPos!=null)
            {
                if(viewPosition==GrapeCity.DataVisualization.Options.Position.Start)
                {
                    viewRect.top = (double)originPos - labelHeight;
                }
                else if(viewPosition==GrapeCity.DataVisualization.Options.Position.End)
                {
                    viewRect.top = (double)originPos;
                }
            }
            else if(viewPosition==GrapeCity.DataVisualization.Options.Position.Start)
            {
                viewRect.top = layoutRect.top - labelHeight;
            }
            else if(viewPosition==GrapeCity.DataVisualization.Options.Position.End)
            {
                viewRect.top = layoutRect.bottom;
            }
            // The other-side rectangle follows the label position, not the view position, and is
            // placed outside the layout rectangle's top or bottom edge.
            if(otherSideViewRect!=null)
            {
                if(labelPosition==GrapeCity.DataVisualization.Options.Position.Start)
                {
                    otherSideViewRect.top = layoutRect.top - viewHeight1;
                }
                else if(labelPosition==GrapeCity.DataVisualization.Options.Position.End)
                {
                    otherSideViewRect.top = layoutRect.bottom;
                }
            }
            // Gives _layout a content area spanning the logical plot width and the full plot
            // height.
            context._lineCartesianCoordinateSystemContent = new _Rectangle(plotLogicRect.left,plotLogicRect.top,plotLogicRect.width,plotRect.height);
            if(hasOtherSide)
            {
                context._otherSideRect = otherSideViewRect;
                axisView._layout(render, viewRect, context);
                // Cleared right after _layout so a later axis laid out with the same context does
                // not pick up this axis's other-side rectangle.
                context._otherSideRect = null;
            }else
            {
                axisView._layout(render, viewRect, context);
            }
            // Reset for the same reason, so the content rectangle only applies during this axis's
            // _layout.
            context._lineCartesianCoordinateSystemContent = null;

        }
        protected override void _layoutVerticalAxisView(ILineAxisView axisView, IRender render, IRectangle rectangle, IRenderContext context, _Padding padding, IRectangle plotLogicRect, IRectangle plotRect, ILineAxisView horizontalBaseAxisView)
        {
            // Same pattern on the other dimension: _getVerticanAxisViewWidth returns the main view
            // width first and the other-side width second, and no origin is taken into account
            // here.
            var labelSize = new _Size(rectangle.width, plotLogicRect.height);
            var viewWidth = _getVerticanAxisViewWidth(axisView, labelSize, render);
            var viewWidth0 = viewWidth[0];
            var viewWidth1 = viewWidth[1];
            var viewPosition = axisView.getViewPosition();
            var labelPosition = axisView.getLabelPosition();
            var hasOtherSide = axisView._hasOtherSide();
            var layoutRect = _calcLayoutRect(rectangle, padding);
            var viewRect = new _Rectangle(plotLogicRect.left + plotLogicRect.width * 0, plotLogicRect.top, plotLogicRect.height, viewWidth0);
            var otherSideRect = hasOtherSide ? new _Rectangle(0, plotLogicRect.top, plotLogicRect.height, viewWidth1) : null;
            // Start shifts the view left by viewWidth0 so that it lies to the left of
            // plotLogicRect.left.
            if(viewPosition==GrapeCity.DataVisualization.Options.Position.Start)
            {
                viewRect.left -= viewWidth0;
            }
            if(otherSideRect!=null)
            {
                if (labelPosition == GrapeCity.DataVisualization.Options.Position.Start)
                {
                    // Besides placing the other-side rectangle outside the layout edge, the
                    // matching padding side shrinks by its width; for example, a left padding of
                    // 40 with a 15-wide other side becomes 25.
                    otherSideRect.left = layoutRect.left - viewWidth1;
                    padding._left -= viewWidth1;
                }
                else if(labelPosition==GrapeCity.DataVisualization.Options.Position.End)
                {
                    otherSideRect.left = layoutRect.right;
                    padding._right -= viewWidth1;
                }

            }
            context._lineCartesianCoordinateSystemContent = new _Rectangle(plotLogicRect.left,plotLogicRect.top, plotRect.width,plotLogicRect.height);
            if(hasOtherSide)
            {
                context._otherSideRect = otherSideRect;
                axisView._layout(render, viewRect, context);
                context._otherSideRect = null;
            }else
            {
                axisView._layout(render,viewRect,context);
            }
            context._lineCartesianCoordinateSystemContent = null;
        }


    }


}
