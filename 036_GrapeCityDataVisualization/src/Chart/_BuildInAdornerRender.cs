/*
 * Supplies the built-in adorner drawing: a fixed-size ellipse at each given point, all in one
 * shared style. A single static instance is exposed, and the style is built lazily the first time
 * the renderer draws.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInAdornerRender : IAdornerRender
    {
        public static readonly _BuildInAdornerRender _buildInAdornerRender = new _BuildInAdornerRender();
        private static IStyle _fillStyle;

        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls build the
        /// style only once.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private static IStyle _buildAdornerFillStyle()
        {
            if (_fillStyle == null)
            {
                _fillStyle = _StyleUtility._buildStyle(null, "#e6e6e6", null, "black", 1, null, null);
            }
            return _fillStyle;
        }
        /// <summary>
        /// Begins a transform before applying the style and restores it afterwards, so the style
        /// change does not carry over into later drawing. An empty list still runs that begin and
        /// restore pair and draws nothing.
        /// </summary>
        public void render(IRender render, List<IPoint> points)
        {
            render.beginTransform();
            _StyleUtility._applyStyle(render, _buildAdornerFillStyle());
            foreach (var point in points)
            {
                render.drawEllipse(point.x, point.y, 13.5, 13.5, null, null);
            }
            render.restoreTransform();
        }
    }
}
