/*
 * A view whose legend color can be read and set.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public interface ISupportLegendColorView : IView
	{
		IColor _getLegendColor();

		void _setLegendColor(IColor color);
	}
}
