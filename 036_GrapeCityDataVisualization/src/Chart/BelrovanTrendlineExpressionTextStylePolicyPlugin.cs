/*
 * Builds the text style for a trendline's expression label so that the text takes on the
 * trendline's own color. The plugin is both builder and policy:
 * _buildTrendlineExpressionTextStylePolicy hands back the plugin itself. _getTextStyle starts from
 * fixed defaults, replaces the fill with a color taken from the trendline stroke, and then applies
 * the caller's text style option. queryInterface exposes all of this under three lookup strings.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class BelrovanTrendlineExpressionTextStylePolicyPlugin : ITrendlineExpressionTextStylePolicy, ITrendlineExpressionTextStylePolicyBuilder, IQueryInterface, IPlugin
    {
        public BelrovanTrendlineExpressionTextStylePolicyPlugin()
        {
            this.name = "BelrovanTrendlineExpressionTextStylePolicy";
            this.type = "TrendlineExpressionTextStylePolicyBuilder";
            this.priority = 0;
        }

        public static readonly BelrovanTrendlineExpressionTextStylePolicyPlugin defaultPlugin = new BelrovanTrendlineExpressionTextStylePolicyPlugin();
        /**
        * @member GrapeCity.DataVisualization.Chart.BelrovanTrendlineExpressionTextStylePolicyPlugin#_getTextStyle
        */
        public IStyle _getTextStyle(ITextStyleOption textStyleOption, _CartesianFunctionalTrendlineOverlayItemView trendlineItem)
        {
            IStyle textStyle;
            IColor stroke;
            // Defaults are font size "360", fill "#212121", a Segoe UI, Arial, sans-serif font
            // stack and italic style. Only the fill may be replaced by the stroke color below.
            textStyle = _StyleUtility._buildStyle();
            textStyle.fontSize = "360";
            textStyle.textFill = "#212121";
            textStyle.fontFamily = "Segoe UI, Arial, sans-serif";
            stroke = trendlineItem._getStyle().stroke;
            textStyle.fontStyle = FontStyle.Italic;
            // A plain CSS stroke color is used as is, and a gradient gives its first stop. For
            // example, a linear gradient with stops red then blue gives red text. A gradient with
            // no stops, a null stroke or any other color type leaves the fill at "#212121".
            if (stroke is _CssColor)
            {
                textStyle.textFill = ((_CssColor)stroke).color;
            }
            else if (stroke is _LinearGradientColor)
            {
                if (((_LinearGradientColor)stroke).colorStops.Count > 0)
                {
                    textStyle.textFill = ((_LinearGradientColor)stroke).colorStops[0].color;
                }
            }
            else if (stroke is _RadialGradientColor)
            {
                if (((_RadialGradientColor)stroke).colorStops.Count > 0)
                {
                    textStyle.textFill = ((_RadialGradientColor)stroke).colorStops[0].color;
                }
            }

            // The option is applied after the stroke-based fill is chosen, so the defaults and
            // stroke color are set before it and do not overwrite it.
            _OptionUtility._applyTextStyleOption(textStyle, textStyleOption);
            return textStyle;
        }
        /**
        * @member GrapeCity.DataVisualization.Chart.BelrovanTrendlineExpressionTextStylePolicyPlugin#_buildTrendlineExpressionTextStylePolicyBuilder
        */
        public ITrendlineExpressionTextStylePolicy _buildTrendlineExpressionTextStylePolicy()
        {
            // Returns the shared plugin rather than a new policy. _getTextStyle keeps no state
            // between calls, so one object serves every caller.
            return this;
        }

        private string _name;

        /**
        * @member GrapeCity.DataVisualization.Chart.BelrovanTrendlineExpressionTextStylePolicyPlugin#name
        */
        public string name
        {
            get
            {
                return _name;
            }

            private set
            {
                _name = value;
            }
        }

        private string _type;

        /**
        * @member GrapeCity.DataVisualization.Chart.BelrovanTrendlineExpressionTextStylePolicyPlugin#type
        */
        public string type
        {
            get
            {
                return _type;
            }

            private set
            {
                _type = value;
            }
        }

        private double _priority;

        /**
        * @member GrapeCity.DataVisualization.Chart.BelrovanTrendlineExpressionTextStylePolicyPlugin#priority
        */
        public double priority
        {
            get
            {
                return _priority;
            }

            private set
            {
                _priority = value;
            }
        }
        /**
        * @member GrapeCity.DataVisualization.Chart.BelrovanTrendlineExpressionTextStylePolicyPlugin#queryInterface
        */
        public IQueryInterface queryInterface(string name)
        {
            // Answers with itself for the policy method, the policy interface and the builder
            // lookup string. Anything else gets null.
            if (name == "_getTextStyle" || name == "_ITrendlineExpressionTextStylePolicy" || name == "_buildTrendlineExpressionTextStylePolicyBuilder")
            {
                return this;
            }

            return null;
        }
    }
}
