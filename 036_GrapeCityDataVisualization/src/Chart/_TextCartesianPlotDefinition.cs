/*
 * Picks the coordinate system type for text plots: "text-mirror" when the plot is mirrored,
 * otherwise "text".
 */
namespace GrapeCity.DataVisualization.Chart
{
    public partial class _TextCartesianPlotDefinition<TLayoutDefinition> : _BaseCartesianPlotDefinition<TLayoutDefinition>, ITextCartesianPlotDefinition where TLayoutDefinition : ILayoutDefinition
    {
        public override string _getCoordinateSystemType()
        {
            return _isMirror() ? "text-mirror" : "text";
        }
    }
}
