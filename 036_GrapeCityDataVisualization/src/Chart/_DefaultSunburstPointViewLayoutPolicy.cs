/*
 * Supplies layout rules for sunburst point views and acts as its own builder, returning itself as
 * the policy only for plot views that are both hierarchical and sunburst views.
 */
namespace GrapeCity.DataVisualization.Chart {
public class _DefaultSunburstPointViewLayoutPolicy
 : IHierarchicalPointViewLayoutPolicy, IHierarchicalPointViewLayoutPolicyBuilder, IQueryInterface {
  /// <summary>
  /// A view is kept only if it is a sunburst view, has a key or sits at depth 1 or less, and has a
  /// data value above zero; a value of 0 or -3 is filtered out.
  /// </summary>
  public bool _shouldFilter(IHierarchicalPointView pointView)
  {
var sunburstPointView = default(ISunburstPointView);
  if((pointView as ISunburstPointView) != null) {
   sunburstPointView = pointView as ISunburstPointView;
  if((sunburstPointView._depth() > 1)&&(sunburstPointView._key() == null)) return true;
  if((_layoutValue(sunburstPointView) <= 0)) return true;
  return false;
}
  return true;
}


      /// <summary>
      /// The layout value is the view's data value; any view that is not a sunburst view gets 0.
      /// </summary>
      public double _getLayoutVisualValue(IHierarchicalPointView pointView) {
  var sunburstPointView = default(ISunburstPointView);
  if((pointView as ISunburstPointView) != null) {
     sunburstPointView = pointView as ISunburstPointView;
  return _layoutValue(sunburstPointView);
}
  return 0;
}

      private double _layoutValue(ISunburstPointView sunburstPointView) {
  return sunburstPointView._getDataValue();
}

      public IHierarchicalPointViewLayoutPolicy _buildHierarchicalPointViewLayoutPolicy(IPlotView plotView) {
  if((plotView as IHierarchicalPlotView) != null) {
  if((plotView as ISunburstPlotView) != null) {
  return this;
}
}
  return null;
}

      public IQueryInterface queryInterface(string name) {
  if(name == "IHierarchicalPointViewLayoutPolicy" || name == "IPointViewLayoutPolicy") {
  return this;
}
  return null;
}

public static readonly _DefaultSunburstPointViewLayoutPolicy _defaultPolicy = new _DefaultSunburstPointViewLayoutPolicy();
}
}
