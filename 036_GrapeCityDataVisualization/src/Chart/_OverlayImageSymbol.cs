/*
 * Draws a legend symbol by turning two path expressions into a path annotation and rendering it as
 * a square centred in the given rectangle. A stroke style is built once in the constructor and
 * applied to every annotation that render creates. Drawing happens between beginTransform and
 * restoreTransform, so transform changes made while drawing stay inside this call.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _OverlayImageSymbol : _LegendSymbolView, IOverlayLegendSymbolView, ILegendSymbolView
    {
        private IStyle _annotationStyle_backingField;
        /// <summary>
        /// Stroke style set only by the constructor and reused on each render call.
        /// </summary>
        public IStyle _annotationStyle
        {
            get
            {
                return this._annotationStyle_backingField;
            }

            private set
            {
                this._annotationStyle_backingField = value;
            }
        }

        public _OverlayImageSymbol() :
            base(null, _OverlayLegendSymbolStyleBuilder._overlayLegendSymbolStyleBuilder()) {
            this._annotationStyle = _StyleUtility._buildStrokeStyle(null, cz.j("", 58514), cy.a(1));
        }

        public override void render(IRender render, IRectangle rectangle, IRenderContext context) {
            List<IPath> paths;
            render.beginTransform();
            paths = new List<IPath>() {
                _PathBuilder._defaultPathBuilder._buildPathFromExpression(cz.j("", 59470)),
                _PathBuilder._defaultPathBuilder._buildPathFromExpression(cz.j("", 63387))
            };
            var annotation = new _PathsAnnotation() {
                position = (GrapeCity.DataVisualization.Options.AnnotationPosition)cy.a(0)
            };

            // The smaller side gives a square that fits the rectangle; for example, 20 by 12 gives
            // a 12 by 12 symbol.
            var d = TypeScript.Math.min(rectangle.width, rectangle.height);
            annotation.paths = paths;
            annotation.width = d;
            annotation.height = d;
            annotation.join = new _Point(cy.d(99), cy.d(99));
            annotation._applyCustomStyle(_annotationStyle);
            // Anchors the annotation at the rectangle's centre.
            annotation._bindAttachmentAgent(new _SimplePointAttachmentAgent(rectangle.center));
            // Layout runs before render, and each step gets its own new render context.
            annotation._layout(render, new _RenderContext());
            annotation._render(render, new _RenderContext());
            render.restoreTransform();
        }
    }
}
