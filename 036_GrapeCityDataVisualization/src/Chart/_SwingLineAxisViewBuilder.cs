/*
 * Creates axis views for swing cartesian coordinate systems: vertical axes get
 * _SwingVerticalLineAxisView and horizontal axes get the standard horizontal line axis view.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart {
  public class _SwingLineAxisViewBuilder : IAxisViewBuilder, IQueryInterface {
    public IAxisView buildAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition) {
      if (coordinateSystemView is ICartesianCoordinateSystemView) {
        ICartesianCoordinateSystemView cartesianCoordinateSystemView = coordinateSystemView as ICartesianCoordinateSystemView;
        switch (axisDefinition._orientation) {
          case Orientation.Vertical:
            return new _SwingVerticalLineAxisView(cartesianCoordinateSystemView, axisDefinition);
          case Orientation.Horizontal:
            return new _HorizontalLineAxisView<ICoordinateSystemView>(cartesianCoordinateSystemView, axisDefinition);
        }
      }
      // Non-cartesian views, and orientations other than vertical or horizontal, get no axis view.
      return null;
    }

    public IQueryInterface queryInterface(string name) {
      // Only the "_IAxisViewBuilder" query returns this builder; any other name gives null.
      if (name == "_IAxisViewBuilder")
        return this;

      return null;
    }
  }
}
