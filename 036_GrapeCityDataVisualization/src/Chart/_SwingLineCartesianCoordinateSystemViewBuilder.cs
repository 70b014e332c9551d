/*
 * Builds a swing line cartesian coordinate system view for the given layout view and definition.
 */
namespace GrapeCity.DataVisualization.Chart {
  public class _SwingLineCartesianCoordinateSystemViewBuilder : ICoordinateSystemViewBuilder {
    public ICoordinateSystemView _buildCoordinateSystemView(ILayoutView layoutView, ICoordinateSystemDefinition definition) {
      return new _SwingLineCartesianCoordinateSystemView(layoutView, definition);
    }
  }
}
