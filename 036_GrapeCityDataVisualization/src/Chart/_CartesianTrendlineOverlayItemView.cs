/*
 * Draws one trendline for a single overlay data slice. If the slice has a series view, that view
 * becomes the item's parent. The item's stroke style is built from the overlay's default style,
 * then the overlay definition's style option, then a fallback stroke color, then per-data-point
 * options. Rendering is skipped during label passes. Setting a label turns on the legend entry,
 * and subclasses fill the x/y lists and extend drawing through `_afterRender`.
 */
using GrapeCity.DataVisualization.Chart.Resources;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _CartesianTrendlineOverlayItemView: _CartesianOverlayItemView<ITrendlineCartesianOverlayView>, ITrendlineCartesianOverlayItemView
    {
        private readonly _CartesianOverlayDataSlice _dataSlice;
        private readonly _OverlayShader _shader;

        public _CartesianTrendlineOverlayItemView(ITrendlineCartesianOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, _CartesianOverlayDataSlice slice) : base(overlayView, overlayGroupView)
        {
            _dataSlice = slice;
            // A slice without a series view keeps whatever parent the base constructor set.
            if (slice._seriesView() != null)
            {
                ___parentView = slice._seriesView();
            }

            // The shader is made once per item: `_initializeStyle` applies its palette color, and
            // `_defaultStroke` falls back to its base color.
            _shader = new _OverlayShader(overlayView);
        }

        public override void _initializeStyle()
        {
            _shader._applyPaletteColor();
        }

        public string seriesName
        {
            get
            {
                // Returns null when there is no slice, "" when the detail key is null, and
                // otherwise the key converted to a string.
                if (_dataSlice != null){
                    var detailKey = _dataSlice._detailKey();
                    if (detailKey == null)
                    {
                        return "";
                    }
                    return detailKey + "";
                }

                return null;
            }
        }

        public override ElementType type
        {
            get => ElementType.Trendline;
        }

        public _CartesianOverlayDataSlice _slice()
        {
            return _dataSlice;
        }

        private string _label_;

        public string _label()
        {
            return _label_;
        }

        public void _setLabel(string value)
        {
            this._label_ = value;
        }

        /// <summary>
        /// Any non-null label, even "", counts as a legend entry, and this also changes which
        /// default stroke color is chosen.
        /// </summary>
        public override bool _hasLegend()
        {
            if (_label_ == null)
            {
                return false;
            }
            return true;
        }

        public ITrendlineCartesianOverlayView _cartesianTrendlineOverlayView()
        {
            return _ownerView;
        }

        protected virtual IXyPoints _extractData(_CartesianOverlayDataSlice slice)
        {
            if (slice == null)
            {
                return null;
            }

            // Subclasses may override this; a null slice yields null without calling the
            // extractor.
            return _CartesianPointDataExtractor.extract(slice, false, false);
        }

        public override void _render(IRender render, IRenderContext context)
        {
            // During a label pass nothing is drawn, not even the `_afterRender` hook.
            if (context._renderLabel != true)
            {
                render.beginTransform();

                {
                    base._render(render, context);
                    // The style is applied after the base render, inside the transform pair, so
                    // `restoreTransform` ends its scope before `_afterRender` runs.
                    _StyleUtility._applyStyle(render, _getStyle());
                }

                render.restoreTransform();

                _afterRender(render, context);
            }
        }

        protected virtual void _afterRender(IRender render, IRenderContext context)
        {

        }

        public IStyle _getStyle()
        {
            // The default style is cloned so that the option writes below do not change the
            // overlay's shared default.
            var style =
                _StyleCloneMaker._styleCloneMaker._cloneOf(_cartesianTrendlineOverlayView()._getDefaultStyle());

            _OptionUtility._applyStyleOption(style,
                _cartesianTrendlineOverlayView()._trendlineOverlayDefinition()._option.style);

            if (style.stroke == null)
            {
                // The fallback stroke is filled in before the data-point options are applied, so
                // those options can still replace it.
                style.stroke = _defaultStroke();
            }

            _OptionUtility._applyDataPointStyleOption(style, _internalStyleOptionModel);

            return style;
        }

        private IColor _defaultStroke()
        {
            // The series color is used only when the slice has a series view and the item has no
            // label; otherwise the shader's base color is used.
            if (_dataSlice._seriesView() != null)
            {
                if (_hasLegend() != true)
                {
                    var view = _dataSlice._seriesView();
                    if (view != null)
                    {
                        return view.color;
                    }
                }
            }

            return this._shader._baseColor;
        }

        public _OverlayLineSymbol getSymbol()
        {
            // Each call rebuilds the whole style through `_getStyle`.
            var style = this._getStyle();
            return new _OverlayLineSymbol(style.strokeWidth, style.strokeDasharray, style.stroke);
        }

        /// <summary>
        /// Set by subclasses; until then `_xs` and `_ys` return null.
        /// </summary>
        protected List<double> ___xs;
        protected List<double> ___ys;

        public List<double> _xs()
        {
            return ___xs;
        }

        public List<double> _ys()
        {
            return ___ys;
        }

        public override IQueryInterface queryInterface(string name)
        {
            if (name == GrapeCity_DataVisualization_Chart.All.GrapePicture_ialq)
            {
                return this;
            }

            // Any other interface name is handed to the base class.
            return base.queryInterface(name);
        }
    }
}
