/*
 * Colors reference-line label text to match the line it labels. The label's fill comes from the
 * line's stroke: a CSS color is used directly, and a linear or radial gradient contributes the
 * color of its first stop. Any other stroke, or a gradient with no stops, leaves the fill as
 * _StyleUtility built it. The text style option is applied only after that fill is set. The plugin
 * is its own policy, since its builder method returns this, so the shared defaultPlugin instance
 * serves every reference line.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class BelrovanReferenceLineLabelTextStylePolicyPlugin : IReferenceLineLabelTextStylePolicy, IReferenceLineLabelTextStylePolicyBuilder, IQueryInterface, IPlugin
    {
        /**
        * the active singleton plugin instance.
        */
        public static readonly BelrovanReferenceLineLabelTextStylePolicyPlugin defaultPlugin =
            new BelrovanReferenceLineLabelTextStylePolicyPlugin();

        public BelrovanReferenceLineLabelTextStylePolicyPlugin()
        {
            name = "";
            type = "";
            priority = 0;
        }

        public IStyle _getTextStyle(ITextStyleOption textStyleOption, IReferenceLineCartesianOverlayItemView referenceLineItem)
        {
            IStyle textStyle;

            IColor textFill = null;
            double? fontSize = null;

            textFill =
                referenceLineItem._getStyle()
                    .stroke;

            // fontSize is always null here, so any font size must come from the text style option
            // applied later.
            textStyle = _StyleUtility._buildStyle(fontSize, null, null, null, null, null, null);

            // _RadialGradientColor is checked after _LinearGradientColor. If one type derives from
            // the other, the linear branch would take both.
            if (textFill is _CssColor)
            {
                textStyle.textFill = (textFill as _CssColor).color;
            }
            else if (textFill is _LinearGradientColor)
            {
                // The Count check keeps get(0) from running on a gradient with no stops.
                if ((textFill as _LinearGradientColor).colorStops.Count > 0)
                    textStyle.textFill =
                        (textFill as _LinearGradientColor).colorStops
                            .get(0)
                            .color;
            }
            else if (textFill is _RadialGradientColor)
            {
                if ((textFill as _RadialGradientColor).colorStops.Count > 0)
                    textStyle.textFill =
                        (textFill as _RadialGradientColor).colorStops
                            .get(0)
                            .color;
            }

            // This step comes after the fill so the option works on the style that already holds
            // the stroke-derived color.
            _OptionUtility._applyTextStyleOption(textStyle, textStyleOption);

            return textStyle;
        }

        public IReferenceLineLabelTextStylePolicy _buildReferenceLineLabelTextStylePolicy()
        {
            return this;
        }


        /**
        * the name of the plugin
        */
        public string name { get; private set; }

        /**
     * the type of the plugin
     */
        public string type { get; private set; }

        /**
         * the priorty of the plugin
         */
        public double priority { get; private set; }

        /// <summary>
        /// Answers for the policy, the builder and IQueryInterface names, and returns null for any
        /// other name.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name != "IReferenceLineLabelTextStylePolicy" &&
                name != "IReferenceLineLabelTextStylePolicyBuilder" &&
                name != "IQueryInterface")
            {
                return null;
            }

            return this;
        }
    }
}
