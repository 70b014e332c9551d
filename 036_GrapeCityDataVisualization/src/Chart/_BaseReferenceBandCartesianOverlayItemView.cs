/*
 * Base item view for a reference band overlay on a Cartesian plot. It resolves the band's stroke
 * colour, stroke width, dash, fill opacity and stroke opacity from the overlay definition's style
 * option, and falls back property by property to a default style built on first use. The fill
 * colour comes from the owning overlay view rather than from the style option. Rendering goes to
 * the base class only outside the label pass.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseReferenceBandCartesianOverlayItemView : _CartesianOverlayItemView<IReferenceBandCartesianOverlayView>, IReferenceBandCartesianOverlayItemView
    {
        /// <summary>
        /// Cached default style: null until _defaultStyle first builds it, then shared by every
        /// getter fallback.
        /// </summary>
        private IStyle _style;

        public _BaseReferenceBandCartesianOverlayItemView(
            IReferenceBandCartesianOverlayView overlayView,
            ICartesianOverlayGroupView overlayGroupView
        ) : base(overlayView, overlayGroupView) { }


        public override void _render(IRender render, IRenderContext context)
        {
            // The band draws nothing in the label pass; when _renderLabel is true, base rendering
            // is skipped entirely.
            if ((!context._renderLabel))
            {
                base._render(render, context);
            }
        }

        public IReferenceBandCartesianOverlayView _cartesianReferenceBandOverlayView()
        {
            return this._ownerView;
        }

        protected IColor _getStrokeColor()
        {
            // Each getter reads the style option again on every call. A null style or a null
            // stroke falls back to the default style's stroke.
            var option = this._cartesianReferenceBandOverlayView()._referenceBandOverlayDefinition()._option.style;
            if ((option != null) && (option.stroke != null))
            {
                return _OptionUtility._colorFromOption(option.stroke);
            }

            return this._defaultStyle().stroke;
        }

        protected IColor _getFillColor()
        {
            return this._cartesianReferenceBandOverlayView()._fillColor();
        }

        protected double? _getStrokeWidth()
        {
            var option = this._cartesianReferenceBandOverlayView()._referenceBandOverlayDefinition()._option.style;
            if ((option != null) && (option.strokeWidth != null))
            {
                return option.strokeWidth;
            }

            return this._defaultStyle().strokeWidth;
        }

        protected string _getStrokeDash()
        {
            var option = this._cartesianReferenceBandOverlayView()._referenceBandOverlayDefinition()._option.style;
            // An empty dash string counts as unset, so "" falls back to the default dash just as
            // null does.
            if (
                (option != null) && 
                (option.strokeDasharray != null) && 
                (option.strokeDasharray != ""))
            {
                return option.strokeDasharray;
            }

            return this._defaultStyle().strokeDasharray;
        }

        protected double? _getFillOpacity()
        {
            var option = this._cartesianReferenceBandOverlayView()._referenceBandOverlayDefinition()._option.style;
            if ((option != null) && (option.fillOpacity != null))
            {
                return option.fillOpacity;
            }

            return this._defaultStyle().fillOpacity;
        }

        protected double? _getStrokeOpacity()
        {
            var option = this._cartesianReferenceBandOverlayView()._referenceBandOverlayDefinition()._option.style;
            if ((option != null) && (option.strokeOpacity != null))
            {
                return option.strokeOpacity;
            }

            return this._defaultStyle().strokeOpacity;
        }

        protected IStyle _defaultStyle()
        {
            if (this._style == null)
            {
                // Built once and stored in _style, so later fallbacks reuse the same style object.
                this._style = _StyleUtility._buildStrokeStyle(null, "transparent", 0, null, null);
            }

            return this._style;
        }
    }
}
