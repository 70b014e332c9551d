using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// Legend layer definition that supplies the Sjs fixed front layer builder and the Sjs legend
	/// view builder, both sharing the same Sjs legend options.
	/// </summary>
	public class _SjsLegendLayerDefinition : ILegendLayerDefinition
	{
		private readonly ISjsLegendViewManagerOption _sjsLegendOption;

		public _SjsLegendLayerDefinition(ISjsLegendViewManagerOption sjsLegendOption)
		{
			this._sjsLegendOption = sjsLegendOption;
			this._frontLegendLayerViewBuilder = new _SjsFixedLegendLayerViewBuilder(this._sjsLegendOption);
			// There is no back legend layer.
			this._backLegendLayerViewBuilder = null;
		}
		public ILegendLayerViewBuilder _frontLegendLayerViewBuilder { get; private set; }

		public ILegendLayerViewBuilder _backLegendLayerViewBuilder { get; private set; }

		public ILegendViewBuilder _getLegendViewBuilder()
		{
			// A new view builder is created on each call.
			return new _SjsLegendViewBuilder(this._sjsLegendOption);
		}
	}
}
