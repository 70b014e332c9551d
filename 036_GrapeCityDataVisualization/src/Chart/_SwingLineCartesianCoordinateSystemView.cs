/*
 * Mirrored XY cartesian coordinate system view for the swing layout: it uses the swing layout
 * policy with empty layout options, builds its axes through _SwingLineAxisViewBuilder and reports
 * "SwingXy" as its layout type.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart {
  public class _SwingLineCartesianCoordinateSystemView : _MirrorXyCartesianCoordinateSystemView {
    public _SwingLineCartesianCoordinateSystemView(
      ILayoutView ownerView,
      ICoordinateSystemDefinition coordinateSystemDefinition
    ) : base(ownerView, coordinateSystemDefinition) {
    }

    protected override ICoordinateSystemViewLayoutPolicy _createDefaultLayoutPolicy() {
      return new _EChartSwingMirrorXyCartesianCoordinateSystemViewLayoutPolicy(new _CoordinateSystemLayoutOption(null, null));
    }

    protected override IAxisView _createAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition) {
      // A fresh builder is created on every call; it holds no state.
      return new _SwingLineAxisViewBuilder().buildAxisView(coordinateSystemView, axisDefinition);
    }

    public override string _getLayoutType() {
      return "SwingXy";
    }
  }
}
