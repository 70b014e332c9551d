/*
 * Converts a JSON object into a plot config option by passing the raw element to the
 * _PlotConfigOption constructor; null yields null, and any other kind is reported and yields null.
 */
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Chart;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Options
{
	public class _PlotConfigOptionConverter : _BaseOptionConverter<IPlotConfigOption>
	{
		public _PlotConfigOptionConverter(bool strictMode) : base(strictMode)
		{
		}
		override public IPlotConfigOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			if (json.IsNull())
			{
				return null;
			}

			if (json.IsObject())
			{
				return new _PlotConfigOption(json, settings.strictMode);
			}
			this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.GENERIC_OPTION_CONVERT_ERROR);
			return null;
		}
	}
}
