/*
 * Defines the rectangle-shaped node view of a rankflow flow and its data label. The node holds a
 * rectangle set from outside through _setRectangle. Location, containment, shape, visibility and
 * drawing all derive from that rectangle, and the location is cached as the rectangle center until
 * the next layout clears it. When the plot's data label option is a rankflow text option, the node
 * builds a _RankflowNodeDataLabelView. That label measures within the option's maxWidth, is placed
 * against the node rectangle by the default rankflow label layout policy, and is optionally
 * rotated by the option's angle.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Data label of a rankflow node; it is always horizontally centered and does no layout while
    /// its node is invisible.
    /// </summary>
    public class _RankflowNodeDataLabelView : _BasePointDataLabelView<IRankflowNodeView>, IRankflowLabelView
    {
        public _RankflowNodeDataLabelView(IRankflowNodeView nodeView, IDataLabelContent content, Options.IRankflowPlotConfigTextOption option)
            : base(nodeView, content, option)
        {
        }

        public ITextView _getTextView()
        {
            return this._textView();
        }

        public Options.IRankflowPlotConfigTextOption _getTextOption()
        {
            // The cast expects __option to hold the IRankflowPlotConfigTextOption that the
            // constructor passed to the base.
            return (Options.IRankflowPlotConfigTextOption)this.__option;
        }

        protected override Options.HAlign _hAlign()
        {
            return Options.HAlign.center;
        }

        protected override IStyle _createDefaultStyle()
        {
            var style = base._createDefaultStyle();
            style.textFill = "";
            return style;
        }

        public override IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            // Narrowing is applied to the clone rather than to suggestedSize: a suggested width of
            // 120 with maxWidth 80 is measured at 80, while a null maxWidth keeps 120.
            var size = suggestedSize.clone();
            var maxWidth = this.__option.maxWidth;
            if (maxWidth != null)
            {
                size.width = TypeScript.Math.min(size.width, maxWidth.Value);
            }

            return base._measure(render, size);
        }

        protected override void _layoutContent(
            IRender render,
            IRectangle rectangle,
            IRenderContext context
        )
        {
            if (this._pointView._isVisible() == false)
            {
                return;
            }

            // The label size is measured against a fixed 38 by 38 suggestion, not against the node
            // rectangle, and is handed to the layout policy along with that rectangle.
            var defaultSize = this._measure(render, new _Size(38, 38))._size;
            _DefaultRankflowLabelViewLayoutPolicy._defaultLayoutPolicy._layoutRankflowLableView(
                render, this._pointView._getRectangle(), context, this,
                defaultSize
            );
            // Rotation comes after positioning: the angle in degrees is converted to radians, so
            // 90 becomes about 1.5708, and the text is re-anchored at the center of its already
            // laid-out rectangle.
            var angle = this.__option.angle;
            if (angle != null)
            {
                this._setTextAngle(_Utility._degreeToRadian(angle.Value));
                this._setTextLocation(
                    this._textView()._getRectangle().center
                );
            }
        }
    }

    /// <summary>
    /// Before a rectangle is set, _getLocation returns null, while contains and _shape dereference
    /// the missing rectangle directly.
    /// </summary>
    public class _RankflowNodeView : _BaseParallelPointView<IRankflowFlowView, IParallelPointDataModel>, IRankflowNodeView, IRectangleView
    {
        private readonly IRectangleViewAdornerLocationListBuilderCallback _rankflowNodeViewAdornerLocationListBuilder;

        /// <summary>
        /// A node of a rankflow flow at one category; its adorners sit around its rectangle.
        /// </summary>
        public _RankflowNodeView(IRankflowFlowView flowView, IParallelCategoryValueModel categoryValue, IParallelPointDataModel pointDataModel, IPointStyleBuilder pointStyleBuilder = null)
            : base(flowView, categoryValue, pointDataModel, pointStyleBuilder)
        {
            _rankflowNodeViewAdornerLocationListBuilder = _RectangleViewAdornerLocationListBuilderCallback._getDefaultBuilderCallback();
        }

        private Options.IDataLabelOption __text;
        private IRectangle __rect;
        private IStyle __style;

        /// <summary>
        /// Cached rectangle center, filled by the first _getLocation call and reset to null in
        /// _layoutContent.
        /// </summary>
        private IPoint __location;

        private double? _getNumberValue(Options.DataValueType value)
        {
            if (value == null)
            {
                return null;
            }
            if (_DataValueTypeUtil._isNumber(value))
            {
                return _DataValueTypeUtil._asNumber(value);
            }
            if (_DataValueTypeUtil._isDate(value))
            {
                return _DataValueTypeUtil._isDate(value) ? 1 : 0;
            }
            return 2;
        }

        protected override List<IPoint> _createAdornerLocations()
        {
            return this._rankflowNodeViewAdornerLocationListBuilder._buildAdornerLocations(this);
        }

        public override IPoint _getLocation()
        {
            if (this.__location != null)
            {
                return this.__location;
            }

            var rect = this._getRectangle();
            // The shared ReadOnlyRect is compared by reference and treated like no rectangle, so
            // no location is cached for it.
            if (rect == null || (object)rect == (object)_Rectangle.ReadOnlyRect)
            {
                return null;
            }
            var pos = rect.center;
            this.__location = pos;
            return pos;
        }

        public override bool contains(IPoint point)
        {
            return this._getRectangle().contains(point);
        }

        /// <summary>
        /// A rankflow label view is created only when the node has label content and the option is
        /// a rankflow text option; in every other case the base class decides.
        /// </summary>
        public override IDataLabelView _createDataLabelView(Options.IPlotConfigTextOption option)
        {
            var content = this._dataLabel();
            if (content != null)
            {
                if (option is Options.IRankflowPlotConfigTextOption)
                {
                    return new _RankflowNodeDataLabelView(this, content, (Options.IRankflowPlotConfigTextOption)option);
                }
            }
            return base._createDataLabelView(option);
        }

        public override Options.IDataLabelOption text
        {
            get
            {
                // Resolved once and then cached: a rankflow option is cloned through the rankflow
                // clone marker, and any other option through the plot's text definition clone
                // marker.
                if (this.__text == null)
                {
                    var option = this._getPlotView()._dataPointDataLabelOption();
                    if (option is Options.IRankflowPlotConfigTextOption)
                    {
                        this.__text = _RankflowPlotConfigTextOptionCloneMarker._rankflowPlotConfigTextOptionCloneMarker._cloneOf((Options.IRankflowPlotConfigTextOption)option);
                    }
                    else
                    {
                        this.__text = this._getPlotView()._textDefinition().dataLabelCloneMarker._cloneOf(this._getPlotView()._dataPointDataLabelOption());
                    }

                }
                return this.__text;
            }
        }

        public override bool _isVisible()
        {
            var rect = this._getRectangle();
            // A rectangle with zero or negative width or height hides the node, for example one
            // that is 0 tall; with no rectangle, the base visibility decides.
            if (rect != null)
            {
                if (rect.height <= 0)
                {
                    return false;
                }
                if (rect.width <= 0)
                {
                    return false;
                }
            }
            return base._isVisible();
        }

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            base._layoutContent(render, context);
            // Clearing the cache after base layout makes the next _getLocation recompute the
            // center from the current rectangle.
            this.__location = null;
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            // The transform is restored in finally, so the early return below restores it too.
            render.beginTransform();
            try
            {
                _StyleUtility._clearStyle(render);
                this._applyDataPointExternalStyle(render);
                // When the external data point style leaves the fill transparent, the calculated
                // style is applied instead; if that style then has no positive stroke width,
                // nothing is drawn.
                if (_ColorUtility._isTransparent(render.fill))
                {
                    var style = this._calculateStyle(context);
                    _StyleUtility._applyStyle(render, style);
                    if (render.strokeWidth == null || render.strokeWidth <= 0)
                    {
                        return;
                    }
                }
                var rect = this._getRectangle();
                // A null stroke width counts as 0, and the drawn size shrinks by the stroke width
                // in each dimension: width 100 with stroke 2 draws 98 wide.
                var widthValue = _NativeExtension._toNonNullNumber(render.strokeWidth, 0);
                render.drawRect(rect.left + widthValue / 16, rect.top + widthValue / 16, rect.width - widthValue, rect.height - widthValue, null, null);
            }
            finally
            {
                render.restoreTransform();
            }
        }

        public override HitTestResult _hitTest(
            IPoint point,
            int currentZLevel,
            IPrediction<HitTestResult> prediction
        )
        {
            // Only a node at the z level being tested can be hit.
            if (this._zLevel != currentZLevel)
            {
                return null;
            }

            if (this.contains(point))
            {
                // A hit on the node's point layout list takes precedence. Otherwise the node
                // itself is reported as a pointLabel element, and a prediction whose predicate
                // rejects that result turns it into null.
                var pointLayoutListView = this._pointLayoutListView();
                var hitResult = pointLayoutListView == null ? null : pointLayoutListView._hitTest(point, currentZLevel, prediction);
                if (hitResult != null)
                {
                    return hitResult;
                }
                var result = new HitTestResult(
                    point,
                    this,
                    this,
                    Options.ElementType.pointLabel,
                    null
                );
                if (prediction != null && (prediction == null || prediction.predicate(result) == false))
                {
                    return null;
                }
                return result;
            }
            return null;
        }

        public IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            // Measurement is delegated to the data label view when it implements
            // IRankflowLabelView; otherwise null is returned.
            var label = this._dataLabelView(null);
            if (label is IRankflowLabelView)
            {
                return ((IRankflowLabelView)label)._measure(render, suggestedSize);
            }
            return null;
        }

        public override IShape _shape()
        {
            // The shape is centered on the rectangle center and uses the rectangle's full width
            // and height, with the last argument fixed at 0.
            return new _RectangleShape(
                this._getRectangle().center.x,
                this._getRectangle().center.y,
                this._getRectangle().width,
                this._getRectangle().height,
                0
            );
        }

        public IRectangle _getRectangle()
        {
            return this.__rect;
        }

        public void _setRectangle(IRectangle value)
        {
            this.__rect = value;
            // _afterShapeChanged runs after every assignment, including an assignment of null.
            this._afterShapeChanged();
        }

        public IStyle _getStyle()
        {
            if (this.__style == null)
            {
                // Built on first request from an empty style overlaid with the internal data point
                // style option, then reused on later calls.
                this.__style = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
                _OptionUtility._applyDataPointStyleOption(this.__style, this._internalStyle());
            }
            return this.__style;
        }

        public double? _getX()
        {
            // Both coordinates come from the cached center and are null while no usable rectangle
            // exists.
            var pos = this._getLocation();
            if (pos == null)
            {
                return null;
            }
            return pos.x;
        }

        public double? _getY()
        {
            var pos = this._getLocation();
            if (pos == null)
            {
                return null;
            }
            return pos.y;
        }
    }
}
