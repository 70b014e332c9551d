/*
 * Defines the base for chart annotations: it keeps an attachment agent, a pair of x/y offsets and
 * a cached style, and drives layout and rendering through overridable hooks. _layout and _render
 * do nothing until an agent has been bound with _bindAttachmentAgent, and _destruct clears it
 * again. Both wrap the subclass hook in beginTransform/restoreTransform after applying the
 * annotation style. The style is built lazily from a base style merged with the custom style, and
 * _applyCustomStyle drops the cached result so the next read rebuilds it.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _Annotation<TTransformInfo> : IAnnotation, IQueryInterface where TTransformInfo : ITransformInfo
    {
        private double _xOffset;
        private double _yOffset;

        /// <summary>
        /// Cached merge of the base style and the custom style; null means it must be rebuilt by
        /// _annotationStyle.
        /// </summary>
        private IStyle _annotationStyle_calc;
        private IStyle _customStyle_calc;

        /// <summary>
        /// Binding this agent is what enables layout and rendering; while it is null both entry
        /// points are no-ops.
        /// </summary>
        private IAttachmentAgent _agent;
        protected ITransformInfo _transformInfo = null;

        public _Annotation()
        {
            xOffset = 0;
            yOffset = 0;
        }
        public abstract IAnnotation _clone();
        public virtual bool _containStroke(IPoint p)
        {
            return false;
        }

        public virtual bool _contain(IPoint p)
        {
            return false;
        }

        public virtual IAttachmentAgent _bind(IAttachmentAgentManager attachmentAgentManager)
        {
            return null;
        }

        public IAttachmentAgent _attachmentAgent()
        {
            return _agent;
        }

        public void _bindAttachmentAgent(IAttachmentAgent agent)
        {
            _agent = agent;
        }

        public void _destruct()
        {
            _agent = null;
        }

        protected virtual void _beforeLayout(IRender render, IRenderContext context)
        {

        }

        protected virtual void _layoutAnnotation(IRender render, IAttachmentAgent agent, IRenderContext context)
        {

        }

        protected virtual void _renderAnnotation(IRender render, IRenderContext context)
        {

        }

        /// <summary>
        /// The hook order is _beforeLayout, then style application and _layoutAnnotation inside one
        /// transform scope; here the transform begins before styles are applied, whereas _render
        /// applies styles first.
        /// </summary>
        public void _layout(IRender render, IRenderContext context)
        {
            if (this._agent != null)
            {
                _beforeLayout(render, context);
                {
                    render.beginTransform();
                    _applyStyle(render);
                    _StyleUtility._applyAllStyle(render, _annotationStyle());
                    _layoutAnnotation(render, this._agent, context);
                    render.restoreTransform();
                }
            }
        }

        protected virtual void _beforeRender(IRender render, IRenderContext context)
        {

        }

        public virtual void _render(IRender render, IRenderContext context)
        {
            if (_agent != null)
            {
                // Rendering is skipped entirely during a label pass, so _beforeRender and
                // _afterRender are not called either.
                if (!context._renderLabel)
                {
                    _beforeRender(render, context);
                    {
                         _applyStyle(render);
                        _StyleUtility._applyAllStyle(render, _annotationStyle());
                        render.beginTransform();
                        _renderAnnotation(render, context);
                        render.restoreTransform();
                    }
                    // _afterRender runs after the transform has been restored, so it draws in the
                    // untransformed state.
                    _afterRender(render, context);
                }
            }

        }

        protected virtual void _afterRender(IRender render, IRenderContext context)
        {

        }

        public double xOffset
        {
            get
            {
                return _xOffset;
            }

            set
            {
                _xOffset = value;
            }
        }

        public double yOffset
        {
            get
            {
                return _yOffset;
            }

            set
            {
                _yOffset = value;
            }
        }

        /// <summary>
        /// Returns null for a missing point or any NaN coordinate, so callers must handle a null
        /// position.
        /// </summary>
        protected IPoint _calcPos(IPoint point, Vector xDir, Vector yDir)
        {
            if (point == null || Functions.isNaN(point.x) || Functions.isNaN(point.y))
            {
                return null;
            }

            // A null direction falls back to the horizontal or vertical vector, so offsets move
            // along the screen axes by default.
            xDir = xDir != null ? xDir : Vector.horizon();
            yDir = yDir != null ? yDir : Vector.vertical();

            // Moves xOffset along xDir first, then yOffset along yDir from that intermediate
            // point; with both offsets set to 0 by the constructor, no shift is requested.
            return Vector.endPoint(Vector.endPoint(point, xDir, xOffset), yDir, yOffset);
        }

        protected IStyle _defaultStyle()
        {
            return null;
        }

        protected IStyle _customStyle()
        {
            return _customStyle_calc;
        }

        public void _applyCustomStyle(IStyle style)
        {
            _customStyle_calc = style;
            // Clearing the cache forces _annotationStyle to merge the new custom style on its next
            // call.
            _annotationStyle_calc = null;
        }

        public virtual IStyle _annotationStyle()
        {

            if (_annotationStyle_calc == null)
            {

                // Because _defaultStyle here yields null, the base is a fresh style built with all
                // null arguments, and the custom style is then applied over it.
                var fill = _defaultStyle() != null ? _defaultStyle() : _StyleUtility._buildStyle(null, null, null, null, null, null, null);
                _StyleUtility._applyAllStyle(fill, _customStyle());
                _annotationStyle_calc = fill;
            }
            return _annotationStyle_calc;
        }

        protected void _applyStyle(IRender render)
        {
        }
        public virtual IQueryInterface queryInterface(string name)
        {
            return null;
        }

        public ITransformInfo _getTransformInfo()
        {
            return _transformInfo;
        }
    }
}
