/*
 * Gives a view a getter and setter pair for a nullable legend size value.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISupportLegendSizeView : IView, IQueryInterface
    {
        double? _getLegendSize();

        void _setLegendSize(double? size);
    }
}
