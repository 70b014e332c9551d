/*
 * Describes and draws the small triangular marker used by text annotations. Setting the symbol
 * option clones it, or uses a fresh default option when given null. The same setter recomputes the
 * cached size from the option's width and height. _render draws only for the text and line shapes;
 * any other shape draws nothing. Both shapes share one triangle drawing, and the line shape is
 * drawn turned half a turn.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    using System;
    using System.Text.Json;

    public class TextAnnotationSymbol
    {
        /// <summary>
        /// The shapes this symbol knows how to draw; _available and _render both depend on this
        /// list.
        /// </summary>
        readonly List<string> _supportTextSymbolShapeList = new List<string> { TextSymbolShape.text, TextSymbolShape.line };

        public bool _available()
        {
            // A shape outside the list, including a null shape, makes _render a no-op.
            return _supportTextSymbolShapeList.indexOf(symbol.shape) != -1;
        }

        public ISize size
        {
            get
            {
                return _size;
            }
        }

        /// <summary>
        /// Starts as NaN by NaN and is mutated in place by the symbol setter, so callers holding
        /// the returned size see later changes.
        /// </summary>
        private readonly ISize _size = new _Size(Double.NaN, Double.NaN);

        private ITextPlotTextSymbolOption _symbol;

        public ITextPlotTextSymbolOption symbol
        {
            get
            {
                return _symbol;
            }
            set
            {
                _symbol = value != null
                    ? _TextPlotTextSymbolOptionCloneMarker._textPlotTextSymbolOptionCloneMarker._cloneOf(value)
                    : new _TextPlotTextSymbolOption();
                // Reads the stored clone through the getter, so the cached size always matches the
                // option actually kept.
                _size.width = _normalize(symbol.width);
                _size.height = _normalize(symbol.height);
            }
        }

        /// <summary>
        /// Keeps only real, non-negative sizes: 12 stays 12, while -5, NaN or null all become NaN,
        /// meaning no explicit size.
        /// </summary>
        private double _normalize(double? a)
        {
            if (!Functions.isNaN(a) && a != null && a >= 0)
            {
                return (double)a;
            }

            return Double.NaN;
        }

        public TextAnnotationSymbol(ITextPlotTextSymbolOption option = null)
        {
            symbol = option;
        }

        public void _render(IRender render, IRectangle symbolRect, IStyle style)
        {
            if (!_available())
            {
                return;
            }

            if (symbol.shape == TextSymbolShape.line)
            {
                var matrix = new Matrix();
                // A rotation of pi about the rectangle's center flips the triangle so its apex
                // points to the bottom edge instead of the top.
                matrix.rotate(Math.PI, symbolRect.center);

                render.drawGroup(null, null, matrix, new CallbackGroupContentDraw(groupRender =>
                {
                    _drawSymbol(groupRender, symbolRect, style);
                }));
            }
            else if (symbol.shape == TextSymbolShape.text)
            {
                _drawSymbol(render, symbolRect, style);
            }
        }

        private void _drawSymbol(IRender render, IRectangle symbolRect, IStyle style)
        {
            // Three vertices: apex at the top center, base along the bottom edge from the left
            // corner to the right corner.
            var x = new List<double> { symbolRect.center.x, symbolRect.left, symbolRect.right };
            var y = new List<double> { symbolRect.top, symbolRect.bottom, symbolRect.bottom };
            // The style is applied between beginTransform and restoreTransform so it does not leak
            // into later drawing on the same render.
            render.beginTransform();
            _StyleUtility._applyStyle(render, style);
            render.drawPolygon(x, y);
            render.restoreTransform();
        }
    }
}
