using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Reads the plot's text options; a single object gives a list of one.
    /// </summary>
    public class _PlotConfigTextConverter : _BaseOptionConverter<List<IPlotConfigTextOption>>
    {
        public _PlotConfigTextConverter(bool strictMode) : base(strictMode)
        {
        }

        public override List<IPlotConfigTextOption> _fromJson(System.Text.Json.JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json._isNull())
            {
                return null;
            }
            var items = json._isArray() ? json._asArray() : new List<System.Text.Json.JsonElement>() { json };
            var result = new List<IPlotConfigTextOption>();
            foreach (var item in items)
            {
                var text = new _OptionConverter(this._strictMode, "_PlotConfigTextOption", false, false, ErrorCode.Exception16)._fromJson(item, settings) as IPlotConfigTextOption;
                if (text != null)
                {
                    result.Add(text);
                }
            }
            return result;
        }
    }
}
