/*
 * Draws one error bar for one cartesian point: it holds the point's variability (the plus and
 * minus amounts) and one template annotation for each side. _bindPointView must run before layout
 * or drawing. It creates both annotations and binds each through a proxy around the point's
 * attachment agent manager. It sets the parent view only when both annotations bind to the same
 * agent, and _attached() later tests that parent. Layout, drawing and hit testing then work on the
 * plus annotation, the minus annotation or both, as the overlay definition's direction option
 * says, while drawing and hit testing also skip filtered items.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _ErrorBarCartesianOverlayItemView : _CartesianOverlayItemView<IErrorBarCartesianOverlayView>, IErrorBarCartesianOverlayItemView
    {
        /// <summary>
        /// Both annotations stay null until _bindPointView runs with a point view; hit testing
        /// checks for null, while layout and drawing rely on _attached() instead.
        /// </summary>
        protected _TemplateAnnotation<IShapePrototype> _plusAnnotation;
        protected _TemplateAnnotation<IShapePrototype> _minusAnnotation;
        private readonly ICartesianPointView pointViewValue;
        /// <summary>
        /// Replaced by _updateData, and written through by the positive and negative setters.
        /// </summary>
        private IVariability variabilityValue;
        /// <summary>
        /// A filtered item is still laid out, but it is neither drawn nor hit tested.
        /// </summary>
        private bool filteredValue;
        /// <summary>
        /// The subclass supplies the manager for the point view, and each annotation binds through
        /// its own proxy over that same manager.
        /// </summary>
        protected abstract AttachmentAgentManager _getAttachmentAgentManagerByView(ICartesianPointView pointView);
        /// <summary>
        /// Called during layout only when the variability's join has a value.
        /// </summary>
        protected abstract void _createContent();
        /// <summary>
        /// The constructor does not bind anything, so the item stays unattached until
        /// _bindPointView is called.
        /// </summary>
        public _ErrorBarCartesianOverlayItemView(IErrorBarCartesianOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, IVariability varibility, ICartesianPointView pointView) : base(overlayView, overlayGroupView)
        {
            _filtered = false;
            variabilityValue = varibility;
            pointViewValue = pointView;
        }
        public override ElementType type
        {
            get
            {
                return (ElementType)cy.a(36);
            }
        }
        public IVariability _varibility()
        {
            return variabilityValue;
        }
        public ICartesianPointView _pointView()
        {
            return pointViewValue;
        }
        public bool _filtered
        {
            get
            {
                return filteredValue;
            }
            set
            {
                filteredValue = value;
            }
        }
        /// <summary>
        /// A null parent or a parent that is not a cartesian point view gives false, which blocks
        /// layout, drawing and hit testing.
        /// </summary>
        public bool _attached()
        {
            if (___parentView is IPointView)
            {
                return ___parentView is ICartesianPointView;
            }
            return false;
        }
        public IErrorBarCartesianOverlayView _errorBarOverlayView()
        {
            return _ownerView;
        }
        /// <summary>
        /// Returns null when the direction is Minus, even if the variability holds a plus amount,
        /// while the setter writes whatever the direction is.
        /// </summary>
        public double? positive
        {
            get
            {
                if (_errorBarOverlayView()._erroBarDefinition()._option.direction == ErrorBarDirection.Minus)
                {
                    return default;
                }
                return _varibility().plus;
            }
            set
            {
                _varibility().setPlus(value);
            }
        }
        /// <summary>
        /// Mirrors positive: it returns null when the direction is Plus, and the setter always
        /// writes to the variability.
        /// </summary>
        public double? negative
        {
            get
            {
                if (_errorBarOverlayView()._erroBarDefinition()._option.direction == ErrorBarDirection.Plus)
                {
                    return default;
                }
                return _varibility().minus;
            }
            set
            {
                _varibility().setMinus(value);
            }
        }
        /// <summary>
        /// Follows the overlay's _isVertical, which resolves Auto from whether the plot's axes are
        /// swapped.
        /// </summary>
        public ErrorBarOrientation orientation
        {
            get
            {
                if (_errorBarOverlayView()._isVertical())
                {
                    return ErrorBarOrientation.Vertical;
                }
                return ErrorBarOrientation.Horizontal;
            }
        }
        /// <summary>
        /// Only swaps the reference; the annotations are neither rebuilt nor laid out here.
        /// </summary>
        public void _updateData(IVariability varibility)
        {
            variabilityValue = varibility;
        }
        /// <summary>
        /// Without a point view, nothing is created and the annotations stay null.
        /// </summary>
        public void _bindPointView()
        {
            if (pointViewValue != null)
            {
                _plusAnnotation = new _TemplateAnnotation<IShapePrototype>(default, default, default);
                _minusAnnotation = new _TemplateAnnotation<IShapePrototype>(default, default, default);
                AttachmentAgentManager attachmentAgentManager = _getAttachmentAgentManagerByView(pointViewValue);
                IAttachmentAgent plusAgent = _plusAnnotation._bind(new ProxyAttachmentAgentManager(attachmentAgentManager, this));
                IAttachmentAgent minusAgent = _minusAnnotation._bind(new ProxyAttachmentAgentManager(attachmentAgentManager, this));
                // The parent is set only when both annotations got the same non-null agent;
                // otherwise the item stays unattached and is never laid out, drawn or hit.
                if (plusAgent != null && plusAgent == minusAgent)
                {
                    plusAgent._onAttached(this);
                    ___parentView = pointViewValue;
                }
            }
        }
        /// <summary>
        /// The base rules run first, then the "plus" and "minus" inner properties are converted to
        /// a number or null.
        /// </summary>
        public override void _runConditionalFormatRules()
        {
            base._runConditionalFormatRules();
            var num = _AnyTypeUtility._toNumberOrNull(_innerProperty("plus", (object)cy.d(2), false));
            // A value that passes this check replaces the amount through the setter, so it lands
            // in the variability object.
            if (!Functions.isNaN(num) || Functions.TypeOf(num) == "number")
            {
                positive = num;
            }
            var num2 = _AnyTypeUtility._toNumberOrNull(_innerProperty("minus", (object)cy.d(2), false));
            if (!Functions.isNaN(num2) || Functions.TypeOf(num2) == "number")
            {
                negative = num2;
            }
        }
        /// <summary>
        /// Only attached items are laid out, and both annotations are re-initialised on every
        /// layout before any content or style is applied.
        /// </summary>
        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            if (_attached())
            {
                _plusAnnotation._init();
                _minusAnnotation._init();
                if (_varibility().join.HasValue)
                {
                    _createContent();
                }
                // The direction chooses which annotations get a layout; any value other than these
                // three lays out nothing.
                switch (_errorBarOverlayView()._erroBarDefinition()._option.direction)
                {
                    case ErrorBarDirection.Plus:
                        _layoutAnnotation(_plusAnnotation, render, context);
                        return;
                    case ErrorBarDirection.Minus:
                        _layoutAnnotation(_minusAnnotation, render, context);
                        return;
                    case ErrorBarDirection.Both:
                        _layoutAnnotation(_plusAnnotation, render, context);
                        _layoutAnnotation(_minusAnnotation, render, context);
                        return;
                }
            }
        }
        private void _layoutAnnotation(_TemplateAnnotation<IShapePrototype> annotation, IRender render, IRenderContext context)
        {
            _applyAnnotationStyle(annotation);
            annotation._layout(render, context);
        }
        /// <summary>
        /// The overlay's style is cached and handed out shared, so it is cloned first; adding this
        /// item's data point style options straight to it would change every other error bar.
        /// </summary>
        private void _applyAnnotationStyle(IAnnotation annotation)
        {
            var style = _StyleCloneMaker._styleCloneMaker._cloneOf(_errorBarOverlayView()._annotationStyle());
            _OptionUtility._applyDataPointStyleOption(style, _internalStyleOptionModel);
            annotation._applyCustomStyle(style);
        }
        /// <summary>
        /// A hidden parent point hides the error bar as well; with no parent, the base rule
        /// decides.
        /// </summary>
        public override bool _isVisible()
        {
            IView view = ___parentView;
            if (view != null)
            {
                if (view._isVisible())
                {
                    return base._isVisible();
                }
                return false;
            }
            return base._isVisible();
        }
        protected override void _drawView(IRender render, IRenderContext context)
        {
            if (_attached() && !_filtered)
            {
                ErrorBarDirection errorBarDirection = _errorBarOverlayView()._erroBarDefinition()._option.direction;
                switch (errorBarDirection)
                {
                    case ErrorBarDirection.Plus:
                        _renderAnnotation(_plusAnnotation, render, context);
                        return;
                    case ErrorBarDirection.Minus:
                        _renderAnnotation(_minusAnnotation, render, context);
                        return;
                    case ErrorBarDirection.Both:
                        _renderAnnotation(_plusAnnotation, render, context);
                        _renderAnnotation(_minusAnnotation, render, context);
                        return;
                }
            }
        }
        private void _renderAnnotation(_TemplateAnnotation<IShapePrototype> annotation, IRender render, IRenderContext context)
        {
            annotation._render(render, context);
        }
        /// <summary>
        /// A different z-level returns null at once. The plus side is tested first, so when both
        /// strokes contain the point the plus hit wins, and if the prediction rejects that hit,
        /// null is returned without testing the minus side.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            if (_zLevel != currentZLevel)
            {
                return null;
            }
            if (_attached() && !_filtered && _isVisible())
            {
                ErrorBarDirection errorBarDirection = _errorBarOverlayView()._erroBarDefinition()._option.direction;
                if (errorBarDirection == ErrorBarDirection.Both || errorBarDirection == ErrorBarDirection.Plus)
                {
                    _TemplateAnnotation<IShapePrototype> plusView = _plusAnnotation;
                    if (plusView != null && plusView._containStroke(point))
                    {
                        HitTestResult hitTestResult = new HitTestResult(point, this, this, (ElementType)cy.a(32), null);
                        if (prediction != null && !prediction.predicate(hitTestResult))
                        {
                            return null;
                        }
                        return hitTestResult;
                    }
                }
                if (errorBarDirection == ErrorBarDirection.Both || errorBarDirection == ErrorBarDirection.Minus)
                {
                    _TemplateAnnotation<IShapePrototype> view = _minusAnnotation;
                    if (view != null && view._containStroke(point))
                    {
                        HitTestResult hitTestResult = new HitTestResult(point, this, this, (ElementType)cy.a(32), null);
                        if (prediction != null && !prediction.predicate(hitTestResult))
                        {
                            return null;
                        }
                        return hitTestResult;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Answers its own interface name and defers every other name to the base.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "IErrorBarCartesianOverlayItemView")
            {
                return this;
            }
            return base.queryInterface(name);
        }
    }
}
