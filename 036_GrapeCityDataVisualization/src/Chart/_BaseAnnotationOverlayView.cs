/*
 * Base class for overlay views that draw annotations. The subclass supplies the item views through
 * _getAnnotationOverlayItemViews, and layout and drawing each walk that list inside one render
 * transform. A shared _OverlayShader holds the border base color. _initializeStyle may set that
 * color from the palette, and _annotationStyle later reads it when it builds its cached style.
 * _initializeStyle has to run before the first _annotationStyle call, because the style is built
 * once and nothing here clears the cache.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseAnnotationOverlayView<TPlotView, TDefinition, TItemView>
        : _BaseOverlayView<TPlotView, TDefinition>,
            IAnnotationOverlayView
            where TPlotView : IPlotView
            where TDefinition : IAnnotationOverlayDefinition
            where TItemView : IAnnotationOverlayItemView
    {
        /// <summary>
        /// Created with this view as its owner; its _baseColor is the fill and stroke color of the
        /// annotation style.
        /// </summary>
        private readonly _OverlayShader _borderShader;

        /// <summary>
        /// Called on every layout and every draw, so a subclass that builds the list on demand does
        /// that work each time.
        /// </summary>
        public abstract List<IAnnotationOverlayItemView> _getAnnotationOverlayItemViews();

        private IStyle _style;

        public _BaseAnnotationOverlayView(
            TPlotView plotView,
            TDefinition definition
        ) : base(plotView, definition)
        {
            _borderShader = new _OverlayShader(this);
        }

        public string _type()
        {
            // Read from the option on each call; nothing is cached.
            return (
                    _definition
                )
                ._getAnnotationOverlayOption()
                .type;
        }

        protected bool _shouldApplyColorFromPalette()
        {
            // A new color builder is made on each call, so the answer follows the view's current
            // state.
            return new _AnnotationOverlayItemViewColorBuilder(this)._shouldApplyColorFromPalette();
        }

        public override void _initializeStyle()
        {
            if (_shouldApplyColorFromPalette())
            {
                _borderShader._applyPaletteColor();
            }
        }

        /// <summary>
        /// A plain stroke style of width 1 is the base that _annotationStyle clones and then
        /// overrides.
        /// </summary>
        protected override IStyle _createDefaultStyle()
        {
            return _StyleUtility._buildStrokeStyle(strokeWidth: 1);
        }

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            // Paired with the restoreTransform below, so transform changes made by any item are
            // undone once the loop ends.
            render.beginTransform();
            foreach (var annotationOverlayItemView in _getAnnotationOverlayItemViews())
            {
                annotationOverlayItemView._layout(render, context);
            }

            render.restoreTransform();
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            render.beginTransform();
            // Clears style state on the render before the items draw, so style left from earlier
            // drawing does not carry into the first item.
            _StyleUtility._clearAllStyle(render);
            foreach (var annotationOverlayItemView in _getAnnotationOverlayItemViews())
            {
                annotationOverlayItemView._render(render, context);
            }

            render.restoreTransform();
        }

        public IStyle _annotationStyle()
        {
            if (_style == null)
            {
                // The default style is cloned so the fill, stroke and option changes below do not
                // alter it.
                var style = _StyleCloneMaker._styleCloneMaker._cloneOf(_getDefaultStyle());

                _StyleUtility._applyFill(style, _borderShader._baseColor);
                _StyleUtility._applyStroke(style, _borderShader._baseColor);
                // The option style is applied last, so its values win over the shader color set
                // just above.
                _OptionUtility._applyStyleOption(style, _definition._getAnnotationOverlayOption().style);
                _style = style;
            }

            return _style;
        }

        public IAnnotationOverlayDefinition _getAnnotationOverlayDefinition()
        {
            return _definition;
        }
    }
}
