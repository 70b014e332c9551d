/*
 * Base for views whose content is drawn shifted by a scroll offset inside their rectangle.
 * _drawView checks _canScroll: if true, it clips to the view rectangle, and
 * _renderScrollableContent asks the renderer for a group sized by _getLogicSize and keeps it; if
 * false, the content is drawn directly. _scrollTo stores new offsets and, only when one changed,
 * _redraw pushes them into the kept group and flushes it without a full re-render. _layoutContent
 * resets both offsets to zero, and hit testing adds the offsets to points inside the rectangle.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _ScrollableView<TOwnerView> : _BorderedRectangleView<TOwnerView>, IScrollableView
        where TOwnerView : IView
    {
        double _scrollXField;
        double _scrollYField;

        /// <summary>
        /// Set on each scrollable render; it stays null until then, or when the renderer returns no
        /// group, and in that case _redraw does nothing.
        /// </summary>
        IReferenceGroupRenderEngineElement _scrollableGroupReGroupElement;

        public _ScrollableView(TOwnerView ownerView) : base(ownerView) { 
            this._scrollXField = 0;
            this._scrollYField = 0;
        }

        public abstract ISize _getLogicSize();

        #region IScrollableView

        public virtual bool _canScroll()
        {
            return true;
        }

        protected virtual void _redraw()
        {
            if (this._scrollableGroupReGroupElement != null)
            {
                this._scrollableGroupReGroupElement.offsetX = this._scrollXField;
                this._scrollableGroupReGroupElement.offsetY = this._scrollYField;
                this._scrollableGroupReGroupElement.flush();
            }
        }

        protected IRectangle _getViewport()
        {
            return _getRectangle();
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._layoutContent(render, rectangle, context);
            // A new layout puts scrolling back at the origin, and the next scrollable render
            // passes these zeros to the group.
            this._scrollYField = 0;
            this._scrollXField = 0;
        }

        //draw scrollable content
        protected virtual void _renderScrollableContent(IRender render, IRenderContext context)
        {

            ISize size;
            IRectangle viewport;
            size = this._getLogicSize();
            viewport = this._getViewport();
            this._scrollableGroupReGroupElement = render.createGroup(
                    "",
                    null,
                    _transform,
                    viewport,
                    size.width,
                    size.height,
                    this._scrollXField,
                    this._scrollYField,
                    (_) => this._invokeBaseRenderContent(_, context));

            // A renderer that returns no group gets the content in a plain group with no offset,
            // and later _scrollTo calls change only the stored values.
            if (this._scrollableGroupReGroupElement == null)
            {
                render.drawGroup("", null, _transform,
                    (_) => this._invokeBaseRenderContent(_, context));
            }


        }
        //draw not scrollable content
        protected virtual void _renderNonScrollableContent(IRender render, IRenderContext context)
        {
            this._invokeBaseRenderContent(render, context);
        }

        protected void _invokeBaseRenderContent(IRender render, IRenderContext context)
        {
            // Calls the base drawing directly, skipping this class's _drawView override, so
            // drawing the content does not loop back into the scroll logic.
            base._drawView(render, context);
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            if (this._canScroll())
            {
                //if this view can scroll we draw its scrollable content inside a clipped group
                IRectangle r = this._getRectangle();
                IRegion region = RegionBuilder.defaultRegionBuilder.buildRectangleRegion(r.left, r.top, r.width, r.height);
                render.drawGroup("", region, null, (_) => this._renderScrollableContent(_, context));
                return;
            }

            this._renderNonScrollableContent(render, context);
        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // A view on another z level is skipped entirely, including the base test.
            if (this._zLevel != currentZLevel) return null;

            IRectangle r = this._getRectangle();
            if (r != null && r.contains(point))
                return this._hitTestContent(new _Point(this._scrollXField + point.x, this._scrollYField + point.y), currentZLevel, prediction);

            return base._hitTest(point, currentZLevel, prediction);
        }

        protected virtual HitTestResult _hitTestContent(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            return base._hitTest(point, currentZLevel, prediction);
        }
        #endregion

        #region IScrollable

        public double _getScrollX()
        {
            return this._scrollXField;
        }

        public double _getScrollY()
        {
            return this._scrollYField;
        }

        public void _scrollTo(double x, double y)
        {
            bool b = false;
            // A view that cannot scroll ignores the request and keeps its offsets.
            if (!this._canScroll())
                return;
            if (this._scrollXField != x)
            {
                this._scrollXField = x;
                b = true;
            }
            if (this._scrollYField != y)
            {
                this._scrollYField = y;
                b = true;
            }
            // Redraw only on a real change, so repeating the same offsets costs nothing.
            if (b)
                this._redraw();
        }
        #endregion
    }
}
