/*
 * Where an overlay label appears: in the legend, in the plot, in both, or in neither.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum OverlayLabelDisplay
    {
        Legend,
        Plot,
        Both,
        None
    }
}
