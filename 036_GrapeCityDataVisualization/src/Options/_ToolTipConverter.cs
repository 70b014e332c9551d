/*
 * Converts a tooltip JSON object into a plot config tooltip option with _fromJsonExt. It then
 * reads "scope" separately through a _StringConverter.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _ToolTipConverter : _BaseOptionConverter<IPlotConfigTooltipOption>
    {
        public _ToolTipConverter(bool strictMode) : base(strictMode)
        {
        }

        public override IPlotConfigTooltipOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            IPlotConfigTooltipOption ret = null;

            if (json.itNull())
            {
                return null;
            }
            if (json.isObject())
            {
                ret = _fromJsonExt(new _PlotConfigTooltipOption(null, settings.strictMode), json, settings);
                // When present, "scope" is assigned from the _StringConverter result after
                // _fromJsonExt has run, so this value is the one the option keeps.
                if (json.objectHasProp("scope"))
                {
                    ret.scope = new _StringConverter(_strictMode)._fromJson(json.objectGetProp("scope"), settings);
                }

                return ret;
            }

            // A non-null, non-object value returns null without calling _processError.
            return null;
        }

    }
}
