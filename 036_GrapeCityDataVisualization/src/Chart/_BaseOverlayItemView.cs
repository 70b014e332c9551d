/*
 * Base for one item drawn inside an overlay. It serves as both the item's view and its model:
 * queryInterface answers the model name with the item itself and the property name with a
 * ModelProxy made on first request. Layout goes straight to the subclass's _layoutContent.
 * _innerProperty only sees the proxy once queryInterface has created it, and initialize drops the
 * proxy again. The style option model, identity string and identifier proxy are each built on
 * first use and cached.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using Extensions = GrapeCity.DataVisualization.TypeScript.Extensions;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// TOwnerView is the overlay that holds this item, and it is passed to the base view as the
    /// owner.
    /// </summary>
    public abstract class _BaseOverlayItemView<TOwnerView> : _BaseView<TOwnerView>, IOverlayItemView, IOverlayItemModel where TOwnerView : IOverlayView
    {
        /// <summary>
        /// Stays null until the _internalStyle getter first runs. The style property reads this
        /// field directly and returns null while it is unset.
        /// </summary>
        protected IDataPointStyleOption _internalStyleOptionModel;
        public IDataPointStyleOption _internalStyle
        {
            get
            {
                // Created on first read, so just reading _internalStyle makes style return a value
                // from then on.
                if (_internalStyleOptionModel == null)
                {
                    _internalStyleOptionModel = new _DataPointStyleOptionModel(new _DataPointStyleOption());
                }

                return _internalStyleOptionModel;
            }
        }

        /// <summary>
        /// Filled by _id on its first call and not cleared afterwards. An override of
        /// _createIdentityContent therefore only counts if it is in place before that first call.
        /// </summary>
        private string _identityCache;

        public _BaseOverlayItemView(TOwnerView overlayView) : base(overlayView)
        {
        }

        public abstract IView _getParentView();

        /// <summary>
        /// Changed only through _updateHover, which the hover setter calls.
        /// </summary>
        private bool _hover;

        protected abstract void _layoutContent(IRender render, IRenderContext context);

        /// <summary>
        /// Created lazily by queryInterface for the property interface name and set back to null by
        /// initialize.
        /// </summary>
        private ModelProxy _modelProxy;

        public abstract IOverlayView _getOverlayView();

        /// <summary>
        /// Default identity content; subclasses may override it, and _id caches whatever it
        /// returns.
        /// </summary>
        protected virtual string _createIdentityContent()
        {
            return _Constants.ltx.TM();
        }
        
        private IIdentifierProxy _identifierProxyCache;

        /// <summary>
        /// Builds one _OverlayItemIdentifierProxy around this item on the first call and returns
        /// that same instance afterwards.
        /// </summary>
        protected IIdentifierProxy _identifierProxy()
        {
            if (_identifierProxyCache == null)
            {
                _identifierProxyCache = new _OverlayItemIdentifierProxy(this);
            }

            return _identifierProxyCache;
        }

        protected ModelProxy _proxy()
        {
            return _modelProxy;
        }

        /// <summary>
        /// Reads path through the model proxy. It returns instead when no proxy exists or the
        /// lookup result is null. When deepInstead is true, a found entry whose value is null also
        /// returns instead. For example, a found entry with a null value gives null when
        /// deepInstead is false, but gives instead when it is true.
        /// </summary>
        protected object _innerProperty(string path, object instead = null, bool deepInstead = false)
        {
            if (_modelProxy != null)
            {
                // The second argument is a flag converted from a shared constant.
                var propertyResult = _modelProxy.get(path, Extensions.toBool(Extensions.getNumber(_Constants.lty)));
                if (propertyResult != null)
                {
                    if (deepInstead == false ? true : propertyResult.value != null)
                    {
                        return propertyResult.value;
                    }
                }
            }

            return instead;
        }

        public virtual void _layout(IRender render, IRenderContext context)
        {
            _layoutContent(render, context);
        }

        public virtual void _initializeStyle() { }

        /// <summary>
        /// Drops the proxy, so _innerProperty returns its fallback until queryInterface creates a
        /// new one.
        /// </summary>
        public virtual void initialize()
        {
            _modelProxy = null;
        }

        public virtual void _runConditionalFormatRules()
        {
            // A new runner is made on each call and applied to this item.
            var conditionFormatRuleRunner = new _OverlayItemConditionalFormattingRuleRunner();
            conditionFormatRuleRunner._apply(this);
        }

        public virtual bool _hasLegend()
        {
            return Extensions.toBool(Extensions.getNumber(_Constants.ltz));
        }

        public IOverlayItemModel _toOverlayItemModel()
        {
            return this;
        }

        public bool _isHover()
        {
            return _hover;
        }

        public bool hover {
            get
            {
                return _isHover();
            }

            set
            {
                _updateHover(value);
            }
        }

        /// <summary>
        /// Returns null while no style option model exists. Otherwise it builds a fresh style on
        /// every read and copies the data point style options onto it, so changes made to the
        /// returned object do not reach the stored options.
        /// </summary>
        public IStyle style {
            get
            {
                if (_internalStyleOptionModel == null)
                {
                    return null;
                }
                var result = _StyleUtility._buildStyle(null);
                _OptionUtility._applyDataPointStyleOption(result, _internalStyleOptionModel);
                return result;
            }
        }

        public IOverlayModel overlay {
            get
            {
                // Casts the owner to IViewModel; the cast throws if the owner overlay does not
                // implement that interface.
                return _OverlayViewModelUtility._toOverlayModel((IViewModel)_ownerView);
            }
        }

        public IViewModel parent {
            get
            {
                // Gives null when the parent view is not also a view model.
                IView parent = _getParentView();
                if (parent is IViewModel)
                {
                    return parent as IViewModel;
                }

                return null;
            }
        }

        public void _updateHover(bool value)
        {
            if (_hover != value)
            {
                _hover = value;
            }
        }

        public virtual ElementType type {
            get
            {
                return ElementType.ltaa;
            }
        }

        public string _id()
        {
            if(_identityCache == null)
            {
                _identityCache = _createIdentityContent();
            }

            return _identityCache;
        }

        public void _applyConditionFormattingRule(IConditionalFormattingRule rule)
        {
            rule._evaluate(this);
        }

        public void _afterApplyConditionFormattingRules()
        {
        }

        /// <summary>
        /// The model name returns this item. The property name returns the shared proxy and creates
        /// it if needed. Any other name is passed to the base view.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == _interfaceName._Model)
            {
                return this;
            }

            if(name == _interfaceName._Property)
            {
                if(_modelProxy == null)
                {
                    _modelProxy = new ModelProxy(this);
                }

                return _modelProxy;
            }

            return base.queryInterface(name);
        }

        /// <summary>
        /// Items report no hit, so this method never selects them.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            return null;
        }
    }
}
