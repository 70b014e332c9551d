/*
 * Base for an overlay drawn on a plot view. It keeps the overlay definition and hands layout to
 * the subclass's _layoutContent. queryInterface answers the view and model names with the overlay
 * itself and returns null for any other name. Its id joins the owning plot's id with a key built
 * from the option's type and its position among the plot's overlay options, and is cached after
 * the first call. Colors come from the owner's color iterator, or from the plot area's iterator
 * when the owner has none. The default style is built once, on first request.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseOverlayView<TOwnerView, TDefinition> : _BaseView<TOwnerView>, IOverlayView where TOwnerView : IPlotView where TDefinition : IOverlayDefinition
    {
        private string _idCache;

        private IStyle _defaultStyle;

        protected readonly TDefinition _definition;

        public _BaseOverlayView(TOwnerView plotView, TDefinition definition) : base(plotView)
        {
            _definition = definition;
        }

        public IStyle _getDefaultStyle()
        {
            if (_defaultStyle == null)
            {
                _defaultStyle = _createDefaultStyle();
            }

            return _defaultStyle;
        }

        protected string _createIdentityContent()
        {
            // The definition's option has to be an IOverlayOption, because its type is read
            // further down.
            var checker = _getDefinition()._getOption() as IOverlayOption;
            System.Text.Json.JsonElement? option = null;
            // Only _Option values expose the raw JSON; for any other option, option stays null
            // before the lookup.
            if (checker is _Option)
            {
                option = (checker as _Option).option();
            }
            // Maps each overlay option of the owning plot to its JSON and finds the position of
            // this overlay's option. For example, the third entry gives index 2, so the key is the
            // type followed by "2".
            var index = _ownerView._getDefinition()._plotConfigOption.overlays
            .map(val =>
            {
                return val.option();
            })
            .indexOf(option);
            var indexString = index.toString();
            var type = checker.type;
            var key = type + indexString;

            return (_Constants.ltab + key).TM();
        }

        public abstract void _buildOverlayItemViews();
        public abstract void useData();

        protected virtual IStyle _createDefaultStyle()
        {
            return _StyleUtility._buildStyle(null);
        }

        public virtual void _initializeStyle() { }

        public IColor _getColor()
        {
            // Calls _next on the chosen iterator on every request instead of storing a color.
            return _getColorIterator()._next();
        }

        private IColorIterator _getColorIterator()
        {
            var ownerView = _ownerView;
            IColorIterator iterator = ownerView._colorIterator;
            // When the owner has no iterator, uses the plot area view's iterator, reached through
            // the owner's layout view.
            if (iterator == null)
            {
                ownerView = _ownerView;
                var layoutView = ownerView._getLayoutView();
                var plotAreaView = layoutView._getPlotAreaView();
                iterator = plotAreaView._colorIterator;
                return iterator;
            }
            else
            {
                return iterator;
            }
        }

        protected abstract void _layoutContent(IRender render, IRenderContext context);

        public void _layout(IRender render, IRenderContext context)
        {
            _layoutContent(render, context);
        }
        
        public IOverlayDefinition _getDefinition()
        {
            return _definition as IOverlayDefinition;
        }

        public IPlotView _getPlotView()
        {
            return _ownerView as IPlotView;
        }

        public string _id()
        {
            if (this._idCache == null)
            {
                // Cached on first call, so the owner's id at that moment is kept even if the
                // owner's id changes later.
                this._idCache = _ownerView._id() + _createIdentityContent();
            }

            return _idCache;
        }

        public IOption option {
            get
            {
                var o = _definition;
                return o._getOption();
            }
        }

        public ElementType type {
            get
            {
                return ElementType.ltac;
            }
        }

        public IViewModel parent {
            get
            {
                return _ownerView as IViewModel;
            }
        }

        public override IQueryInterface queryInterface(string name)
        {
            if (name == _interfaceName._View || name == _interfaceName._Model)
            {
                return this;
            }

            // Unlike item views, this type does not pass names other than view and model on to the
            // base view.
            return null;
        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            return null;
        }
    }
}
