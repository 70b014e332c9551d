/*
 * Base view for a coordinate system. It owns a plot-list view created by an abstract factory
 * during construction, and it passes layout, rendering, plot-view access and hit testing on to
 * that list. Layout flows from _layout to _layoutContent to _layoutPlotViews to the plot list, and
 * each virtual step lets a subclass add work around the next one. The view's id is the owner
 * layout view's id followed by an MD5 hash of an id-type key plus the definition's type. It is
 * computed on first request and then cached. Hit tests answer only at the view's own z level,
 * trying the plots before the base view.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The base class of coordinate system views.
    /// </summary>
    public abstract class _BaseCoordinateSystemView<TOwnerView, TDefinition, TPlotListView> : _BaseView<ILayoutView>,
        ICoordinateSystemView where TOwnerView : ILayoutView
        where TDefinition : ICoordinateSystemDefinition
        where TPlotListView : IPlotListView
    {
        public _BaseCoordinateSystemView(TOwnerView ownerView, TDefinition definition) : base(ownerView)
        {
            _definition = definition;
            // _definition is assigned first so the override can read it. The override runs before
            // the derived constructor body, so it must not rely on state that body sets up.
            _plotListView = _createPlotListView();
        }

        private string _m_id;
        /// <summary>
        /// Starts as _Rectangle.ReadOnlyRect and changes only when a subclass calls
        /// _updateRectangle.
        /// </summary>
        private IRectangle _m_rect = _Rectangle.ReadOnlyRect;


        protected abstract TPlotListView _createPlotListView();

        public IRectangle _rectangle()
        {
            return _m_rect;
        }

        protected void _updateRectangle(IRectangle value)
        {
            _m_rect = value;
        }

        /// <summary>
        /// The width percent of this view.
        /// </summary>
        private double _m_horizontalViewSize = 1;

        /// <summary>
        /// The width percent of this view.
        /// </summary>
        public double _horizontalViewSize
        {
            get
            {
                return _m_horizontalViewSize;
            }
            set
            {
                // Values outside (0, 1] are silently ignored and the previous size is kept: 0.5 is
                // stored, while 0, a negative value or 1.5 leave it unchanged.
                if (value > 0 && value <= 1)
                {
                    _m_horizontalViewSize = value;
                }
            }
        }

        /// <summary>
        /// The height percent of this view.
        /// </summary>
        private double _m_verticalViewSize = 1;

        /// <summary>
        /// The height percent of this view.
        /// </summary>
        public double _verticalViewSize
        {
            get
            {
                return _m_verticalViewSize;
            }
            set
            {
                // Same (0, 1] rule as the horizontal size.
                if (value > 0 && value <= 1)
                {
                    _m_verticalViewSize = value;
                }
            }
        }

        /// <summary>
        /// Empty hooks that subclasses override to reset and lay out their data.
        /// </summary>
        public virtual void _resetData()
        {
        }

        public virtual void _layoutData()
        {
        }

        /// <summary>
        /// Get class name of this view.
        /// </summary>
        protected override string _getClassName()
        {
            return _CoordinateSystemKey._Prefix;
        }

        public void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            _layoutContent(render, rectangle, context);
        }

        protected virtual void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // Subclasses overriding this can adjust the rectangle before or after delegating to
            // the plot views.
            _layoutPlotViews(render, rectangle, context);
        }

        protected override void _renderChildren(IRender render, IRenderContext context)
        {
            _plotListView._render(render, context);
        }

        protected readonly TDefinition _definition;
        protected readonly TPlotListView _plotListView;

        protected virtual void _layoutPlotViews(IRender render, IRectangle rectangle, IRenderContext context)
        {
            _plotListView._layout(render, rectangle, context);
        }

        public string _id()
        {
            if (_m_id == null)
            {
                // Cached after the first call, so later changes to the owner's id or the
                // definition's type do not change it.
                _m_id = _getLayoutView()._id() + _createIdentityContent();
            }
            return _m_id;
        }

        protected string _createIdentityContent()
        {
            var type = _definition._getType();
            // Hashing the key plus the type keeps coordinate systems of different types under the
            // same layout view distinct.
            return _StringUtilities._md5Hash(
                _ViewKeys._Id._Type
                + type
            );
        }

        public ICoordinateSystemDefinition _getDefinition()
        {
            return _definition;
        }

        public ILayoutView _getLayoutView()
        {
            return _ownerView;
        }

        public IPlotListView _getPlotListView()
        {
            return _plotListView;
        }

        public IPlotView[] _getPlotViews()
        {
            return _plotListView._getPlotViews();
        }

        public void _addPlotView(IPlotView plotView)
        {
            _plotListView._addPlotView(plotView);
        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // A view on another z level returns null so the caller can keep searching elsewhere.
            if (_zLevel != currentZLevel)
            {
                return null;
            }

            HitTestResult hitTestResult;

            // Plots are tested first, so a hit on a plot wins over the coordinate system's own
            // area.
            hitTestResult = _plotListView._hitTest(point, currentZLevel, prediction);

            if (hitTestResult != null)
            {
                return hitTestResult;
            }

            return base._hitTest(point, currentZLevel, prediction);
        }

        public virtual void dispose()
        {
        }
    }
}
