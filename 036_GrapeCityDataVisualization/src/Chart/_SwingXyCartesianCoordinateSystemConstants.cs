/*
 * Holds "SwingXy", the layout type the swing coordinate system view reports.
 */
namespace GrapeCity.DataVisualization.Chart {
  public class _SwingXyCartesianCoordinateSystemConstants {
    public const string _layoutType = "SwingXy";
  }
}
