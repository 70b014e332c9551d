/*
 * Gives a view a getter and setter pair for a nullable legend lightness value, next to the IView
 * and IQueryInterface contracts.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISupportLegendLightnessView : IView, IQueryInterface
    {
        double? _getLegendLightness();

        void _setLegendLightness(double? lightness);
    }
}
