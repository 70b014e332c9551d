/*
 * Keeps the axis views of a parallel coordinate system and draws them inside a scrollable view
 * whose logical content size is the viewport divided by the owner's horizontal and vertical view
 * sizes. In a label pass, content is drawn into a reference group that is created at the current
 * scroll position. Each redraw moves that group to the new scroll offsets and flushes it. Hit
 * testing asks the axes from last to first, then falls back to the base view.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Represents collection of axes of parallel coordinate system view.
    /// </summary>
    public class _ParallelAxesView : _ScrollableView<IParallelCoordinateSystemView>
    {
        private readonly System.Collections.Generic.List<IParallelAxisView> _axisViews;
        private IReferenceGroupRenderEngineElement _referenceGroup;

        /// <summary>
        /// Initializes a new instance of _ParallelAxesView class.
        /// </summary>
        /// <param name="coordinateSystemView">Owner <see cref="IParallelCoordinateSystemView"/>.</param>
        /// <param name="axisViews">The <see cref="IParallelAxisView"/> objects.</param>
        public _ParallelAxesView(IParallelCoordinateSystemView coordinateSystemView, System.Collections.Generic.List<IParallelAxisView> axisViews) : base(coordinateSystemView)
        {
            _axisViews = axisViews;
            // Null until a label pass creates the group, so _redraw only does the base work before
            // that.
            _referenceGroup = null;
        }

        /// <inheritdoc/>
        public override ISize _getLogicSize()
        {
            var viewport = _getRectangle();
            var horizontalViewSize = _ownerView._horizontalViewSize;
            var verticalViewSize = _ownerView._verticalViewSize;
            // Worked example: a 400 by 300 viewport with horizontal view size 0.5 and vertical
            // view size 1 gives a logic size of 800 by 300, content twice as wide as the viewport.
            return new _Size(viewport.width / horizontalViewSize, viewport.height / verticalViewSize);
        }

        /// <inheritdoc/>
        public override bool _canScroll()
        {
            if (!base._canScroll())
                return false;
            var horizontalViewSize = _ownerView._horizontalViewSize;
            var verticalViewSize = _ownerView._verticalViewSize;
            // With both view sizes equal to 1 the logic size equals the viewport, so there is
            // nothing to scroll.
            return !(horizontalViewSize == 1 && verticalViewSize == 1);
        }

        /// <inheritdoc/>
        protected override void _renderInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            foreach (var axisView in _axisViews)
                axisView._render(render, context);
        }

        /// <inheritdoc/>
        protected override void _redraw()
        {
            base._redraw();

            if (this._referenceGroup != null)
            {
                // The offsets track the current scroll position, and flush applies them to the
                // group.
                this._referenceGroup.offsetX = this._getScrollX();
                this._referenceGroup.offsetY = this._getScrollY();
                this._referenceGroup.flush();
            }
        }

        /// <inheritdoc/>
        protected override void _renderScrollableContent(IRender render, IRenderContext context)
        {
            // In a label pass the reference group takes over, and the early return keeps the base
            // scrollable rendering from running in that pass.
            if (context._renderLabel)
            {
                var contentSize = _getLogicSize();
                var viewport = _getViewport();
                _renderReferenceLines(render, context, viewport, contentSize);
                return;
            }
            base._renderScrollableContent(render, context);
        }

        private void _renderReferenceLines(IRender render, IRenderContext context, IRectangle viewport, ISize contentSize)
        {
            this._referenceGroup = render.createGroup("", null, this._transform, viewport, contentSize.width, contentSize.height, this._getScrollX(), this._getScrollY(), delegate (IRender groupRender)
            {
                this._invokeBaseRenderContent(groupRender, context);
            });
            // If the renderer gives back no group, content is drawn in a plain group without
            // scroll offsets, and _redraw then skips the offset update.
            if (this._referenceGroup == null)
            {
                render.drawGroup("", null, this._transform, delegate (IRender groupRender)
                {
                    this._invokeBaseRenderContent(groupRender, context);
                });
            }
        }

        /// <inheritdoc/>
        protected override HitTestResult _hitTestContent(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            if (this._axisViews.Count > 0)
            {
                // Axes later in the list are drawn last, so testing in reverse lets the topmost
                // axis claim the point, and the first non-null hit wins.
                foreach (var axisView in this._axisViews.concat().reverse())
                {
                    var hit = axisView._hitTest(point, currentZLevel, prediction);
                    if (hit != null)
                        return hit;
                }
            }
            return base._hitTestContent(point, currentZLevel, prediction);
        }
    }
}
