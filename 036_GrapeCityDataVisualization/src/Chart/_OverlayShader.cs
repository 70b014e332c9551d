/*
 * Gives an overlay its base color. Until _applyPaletteColor pulls a color from the overlay view,
 * _baseColor returns the default style color.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _OverlayShader
    {
        private readonly IOverlayView _overlayView;
        private IColor _color;

        public IColor _baseColor { get
            {
                if(_color == null)
                {
                    return _CssColor._defaultStyleColor();
                }
                else
                {
                    return _color;
                }
            }
        }

        /// <summary>
        /// Each call replaces the stored color with a new one requested from the overlay view.
        /// </summary>
        public void _applyPaletteColor()
        {
            _color = _overlayView._getColor();
        }

        public _OverlayShader(IOverlayView overlayView)
        {
            _overlayView = overlayView;
        }
    }
}
