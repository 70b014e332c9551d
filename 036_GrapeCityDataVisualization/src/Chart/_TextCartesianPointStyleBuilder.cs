/*
 * Builds styles for text points in cartesian plots on top of the base cartesian point style
 * builder. Selected and unselected styles get the matching text style options from the general
 * config and the plot config. Data point styles get text options from four sources in turn. When
 * the plot hides symbols, the point color also becomes the text fill. Every entry point first
 * casts the view to the text point type, so other views raise a runtime error.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TextCartesianPointStyleBuilder<TPointView> : _CartesianPointStyleBuilder<TPointView>
    where TPointView : ITextCartesianPointView
    {
        public override IStyle _buildSelectedPointStyle(IPointView pointView, ISelectionStyleOption apiSelectedStyle)
        {
            var p = _toPointView(pointView);
            var style = base._buildSelectedPointStyle(p, apiSelectedStyle);
            // The general config is applied before the plot config.
            _OptionUtility._applyTextStyleOption(style, p._getPlotView()._getDefinition()._dvConfigOption.selectedTextStyle);
            _OptionUtility._applyTextStyleOption(style, p._getPlotView()._getDefinition()._plotConfigOption.selectedTextStyle);
            return style;
        }

        public override IStyle _buildUnselectedPointStyle(IPointView pointView)
        {
            var p = _toPointView(pointView);
            var style = base._buildUnselectedPointStyle(p);
            _OptionUtility._applyTextStyleOption(style, p._getPlotView()._getDefinition()._dvConfigOption.unselectedTextStyle);
            _OptionUtility._applyTextStyleOption(style, p._getPlotView()._getDefinition()._plotConfigOption.unselectedTextStyle);
            return style;
        }

        protected override TPointView _toPointView(IPointView pointView)
        {
            if (pointView is ITextCartesianPointView)
            {
                return (TPointView)pointView;
            }
            throw new RuntimeError(ErrorCode.SeriesViewMustBeCartesianPointView);
        }

        protected override void _applyColor(IStyle style, IColor color, TPointView pointView)
        {
            base._applyColor(style, color, pointView);
            // Text fill is set only when the plot shows no symbol. A gradient gives the color of
            // its first stop. A gradient with no stops, or any other color type, leaves textFill
            // as the base set it.
            if (!(pointView._getPlotView() as ITextCartesianPlotView).showSymbol())
            {
                if (color is _CssColor)
                {
                    style.textFill = ((_CssColor)color).color;
                }
                else if (color is _LinearGradientColor)
                {
                    if (((_LinearGradientColor)color).colorStops.Count > 0)
                    {
                        style.textFill = ((_LinearGradientColor)color).colorStops.get(0).color;
                    }
                }
                else if (color is _RadialGradientColor)
                {
                    if (((_RadialGradientColor)color).colorStops.Count > 0)
                    {
                        style.textFill = ((_RadialGradientColor)color).colorStops.get(0).color;
                    }
                }
            }
        }

        protected override void _applyDataPointStyle(IStyle style, TPointView pointView)
        {
            base._applyDataPointStyle(style, pointView);

            // Applied from broadest to narrowest: plot config, general config, the plot's data
            // label option, and last the point's own text style.
            _OptionUtility._applyTextStyleOption(style, pointView._getPlotView()._getDefinition()._plotConfigOption.textStyle);
            _OptionUtility._applyTextStyleOption(style, pointView._getPlotView()._getDefinition()._dvConfigOption.textStyle);
            _OptionUtility._applyTextStyleOption(style, pointView._getPlotView()._dataPointDataLabelOption().textStyle);
            _OptionUtility._applyTextStyleOption(style, pointView.text.textStyle);

            // A legend size, when present, replaces the font size with one derived from it.
            var legendSize = pointView._getLegendSize();
            if (legendSize.HasValue)
            {
                style.fontSize = _toFontSize(style, legendSize.Value);
            }
        }

        private string _toFontSize(IStyle style, double size)
        {
            // The base is 40 when the style has no font size; otherwise it is the parsed style
            // value. Each unit of legend size adds 16. For example, a font size of "12" and a
            // legend size of 0.5 give 12 + 8 = 20, returned as "20".
            var fontSize = 40d;
            if (style.fontSize != null)
            {
                fontSize = Functions.parseFloat(style.fontSize);
            }
            return 
            (
                fontSize + size * 16
            ).toString();
        }
    }
}
