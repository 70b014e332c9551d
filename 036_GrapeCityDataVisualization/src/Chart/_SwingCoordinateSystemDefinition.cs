/*
 * Defines the swing coordinate system: the base receives the layout definition, the alignment, the
 * name "SwingXY" and a builder that creates swing line cartesian coordinate system views.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart {
  public class _SwingCoordinateSystemDefinition : _BaseCoordinateSystemDefinition {
    public const string _type = "MirrorCartesianXy";

    public _SwingCoordinateSystemDefinition(
      IPlotListLayoutDefinition layoutDefinition,
      HAlign? hAlign,
      VAlign? vAlign
    ) : base(layoutDefinition, "SwingXY", hAlign, vAlign, new _SwingLineCartesianCoordinateSystemViewBuilder()) {
    }
  }
}
