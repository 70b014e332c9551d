/*
 * Binds one annotation to an overlay and drives its layout, drawing, styling, hit testing and
 * attachment binding. The parent view is the overlay's plot view, captured at construction; the
 * owner overlay supplies the base style and the expression plugins. Layout runs only when an
 * annotation is set and a point-view parent is not filtered, while drawing needs only the
 * annotation. Conditional-format rules feed into _refresh, which runs the two customization hooks
 * in order.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    public abstract class _AnnotationOverlayItemView : _BaseOverlayItemView<IAnnotationOverlayView>, IAnnotationOverlayItemView, IOverlayItemView, IView, IQueryInterface, IHoverView, IIdentityView, ISupportConditionalFormattingRuleView, IViewModel, IModel
    {
        /// <summary>
        /// Set only by a successful _bindAttachmentManager call, so a failed bind keeps the earlier
        /// value.
        /// </summary>
        private string m_bindStateType;
        protected IView ___parentView;
        protected IAnnotation _annotation;

        public _AnnotationOverlayItemView(IAnnotationOverlayView overlayView) : base(overlayView)
        {
            // The parent is the plot view, while _getOverlayView still returns the owning overlay.
            this.___parentView = overlayView._getPlotView();
        }

        public IAnnotation _getAnnotation() => 
            this._annotation;

        public override IView _getParentView() => 
            this.___parentView;

        public IAnnotationOverlayView _getAnnotationOverlayView() => 
            base._ownerView;

        public override IOverlayView _getOverlayView() => 
            base._ownerView;

        protected virtual bool _isLayoutContextReady()
        {
            if (this._annotation == null)
            {
                return false;
            }
            IView view = this.___parentView;
            // Parents that are not point views always pass; a point view blocks layout while it is
            // filtered.
            return (!(view is IPointView) || !(view as IPointView)._isFiltered());
        }

        protected virtual bool _isRenderContextReady() => 
            (this._annotation != null);

        public void _refresh()
        {
            // Content customization runs before style customization, so the style hook sees the
            // customized annotation.
            this._customizeAnnotation(this._annotation);
            this._customizeAnnotationStyle(this._annotation);
        }

        public override void _runConditionalFormatRules()
        {
            new _OverlayItemConditionalFormattingRuleRunner()._apply(this);
            // Refresh runs after the rule runner, so both hooks work on whatever state the rules
            // left.
            this._refresh();
        }

        /// <summary>
        /// Evaluates the string as an Excel-style expression against this view's identifier proxy
        /// and the owner definition's plugins. Text that fails to parse comes back unchanged, and a
        /// null evaluation result becomes an empty string.
        /// </summary>
        public string _parseExcelExpression(string str)
        {
            _ExcelSyntaxEngine engine = _ExcelSyntaxEngine._defaultSyntaxEngine();
            ISyntaxExpression term = engine.parse(str);
            if (term == null)
            {
                return str;
            }
            IIdentifierProxy proxy = this._identifierProxy();
            DataValueType value2 = engine.evaluate(term, proxy, base._ownerView._getDefinition()._plotConfigOption.plugins, base._ownerView._getDefinition()._pluginCollection);
            return ((value2 == null) ? "" : value2.toString());
        }

        protected virtual void _beforeAnnotationLayout()
        {
        }

        public bool _bindAttachmentManager(AttachmentAgentManager attachManager, string bindStateType)
        {
            bool bound = false;
            if (this._annotation != null)
            {
                if (attachManager != null)
                {
                    // The manager is wrapped with this view before binding. True is returned, and
                    // the state type recorded, only when an annotation, a manager and a bound
                    // agent all exist.
                    IAttachmentAgent manager = this._annotation._bind(new ProxyAttachmentAgentManager(attachManager, this));
                    if (manager != null)
                    {
                        manager._onAttached(this);
                        bound = true;
                        this.m_bindStateType = bindStateType;
                    }
                }
            }
            return bound;
        }

        public void _destruct()
        {
            if (this._annotation != null)
            {
                this._annotation._destruct();
            }
        }

        protected virtual void _customizeAnnotation(IAnnotation annotation)
        {
        }

        protected virtual void _customizeAnnotationStyle(IAnnotation annotation)
        {
            _CssColor color;
            // Starts from _cloneOf applied to the overlay's shared annotation style, then layers
            // this item's data-point style option on top.
            IStyle style = _StyleCloneMaker._styleCloneMaker._cloneOf(base._ownerView._annotationStyle());
            _OptionUtility._applyDataPointStyleOption(style, base._internalStyleOptionModel);
            if (base._isHover())
            {
                // While hovered, fill and stroke are both forced to black.
                color = new _CssColor("#000000");
                _StyleUtility._applyFill(style, color);
                _StyleUtility._applyStroke(style, color);
            }
            annotation._applyCustomStyle(style);
        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // Only items on the z-level being tested can match. Within that level, a hit requires
            // the point to lie on the annotation's stroke, and a prediction, if given, can still
            // reject it.
            if (this._zLevel != currentZLevel)
            {
                return null;
            }
            IAnnotation annotation = this._annotation;
            if ((annotation == null) || !annotation._containStroke(point))
            {
                return null;
            }
            HitTestResult result = new HitTestResult(point, this, this, ElementType.Annotation, null);
            if (prediction != null)
            {
                return (prediction.predicate(result) ? result : null);
            }
            return result;
        }
        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            if (this._isLayoutContextReady())
            {
                this._beforeAnnotationLayout();
                this._annotation._layout(render, context);
            }
            else if (this._annotation as IRotatableAnnotation != null)
            {
                (this._annotation as IRotatableAnnotation)._updateMatrix(null);
            }
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            if (this._isRenderContextReady())
            {
                this._annotation._render(render, context);
            }
        }

        public void _updateAnnotation(IAnnotation value)
        {
            // A null value is ignored, so the annotation cannot be cleared through this method.
            if (value != null)
            {
                this._annotation = value;
            }
        }

        protected string bindStateType =>
            this.m_bindStateType;

        public override IQueryInterface queryInterface(string name)
        {
            // For this name the annotation's answer takes precedence; all other names and misses
            // go to the base view.
            if (name == "_IInterface_")
            {
                if (this._annotation != null)
                {
                    IQueryInterface interface2 = this._annotation.queryInterface(name);
                    if (interface2 != null)
                    {
                        return interface2;
                    }
                }
            }
            return base.queryInterface(name);
        }
    }
}
