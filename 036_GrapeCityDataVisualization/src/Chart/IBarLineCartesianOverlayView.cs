
/*
 * Cartesian overlay view for bar lines that exposes a bar line style.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IBarLineCartesianOverlayView : ICartesianOverlayView
    {
        IStyle _getBarLineStyle();
    }
}
