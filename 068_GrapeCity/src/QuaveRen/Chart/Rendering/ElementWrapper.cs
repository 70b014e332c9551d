/*
 * Wraps a DataSeries2 as a chart element, exposing the series read-only and drawing only what the
 * base element draws.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	using GrapeCity.QuaveRen.Chart.Graphics;

	internal class ElementWrapper : ChartElement
	{
		private DataSeries2 series;
		public ElementWrapper(DataSeries2 value)
		{
			series = value;
		}
		public DataSeries2 Series
		{
			get
			{
				return series;
			}
		}

		public override void Draw(ChartRendererBase renderer)
		{
			base.Draw(renderer);
		}
	}
}
