using System.Text.Json;

namespace GrapeCity.DataVisualization.Options
{
	/// <summary>
	/// The configuration of waterfall chart.
	/// </summary>
	public partial interface IWaterfallOption : IOption
	{
	}

	/// <summary>
	/// The configuration of waterfall chart.
	/// </summary>
	public class _WaterfallOption : _Option, IWaterfallOption
	{
		public _WaterfallOption(JsonElement? option = null, bool? strictMode = null) : base(option, strictMode)
		{
		}
	}
}
