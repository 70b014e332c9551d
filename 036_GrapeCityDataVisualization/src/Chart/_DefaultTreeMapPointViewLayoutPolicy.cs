/*
 * Supplies layout rules for tree map point views and serves as its own builder; it returns itself
 * as the policy only when the plot view is both hierarchical and a tree map view.
 */
namespace GrapeCity.DataVisualization.Chart {
public class _DefaultTreeMapPointViewLayoutPolicy
 : IHierarchicalPointViewLayoutPolicy, IHierarchicalPointViewLayoutPolicyBuilder, IQueryInterface {
  /// <summary>
  /// Filtering removes non-tree-map views, keyless views deeper than depth 1, and views whose data
  /// value is zero or negative.
  /// </summary>
  public bool _shouldFilter(IHierarchicalPointView pointView)
  {
var treeMapPointView = default(ITreeMapPointView);
  if((pointView as ITreeMapPointView) != null) {
   treeMapPointView = pointView as ITreeMapPointView;
  if((treeMapPointView._depth() > 1)&&(treeMapPointView._key() == null)) return true;
  if((_layoutValue(treeMapPointView) <= 0)) return true;
  return false;
}
  return true;
}


      /// <summary>
      /// The layout value is the point view's data value, and any view that is not a tree map view
      /// gets 0.
      /// </summary>
      public double _getLayoutVisualValue(IHierarchicalPointView pointView) {
  var treeMapPointView = default(ITreeMapPointView);
  if((pointView as ITreeMapPointView) != null) {
     treeMapPointView = pointView as ITreeMapPointView;
  return _layoutValue(treeMapPointView);
}
  return 0;
}

      private double _layoutValue(ITreeMapPointView treeMapPointView) {
  return treeMapPointView._getDataValue();
}

      public IHierarchicalPointViewLayoutPolicy _buildHierarchicalPointViewLayoutPolicy(IPlotView plotView) {
  if((plotView as IHierarchicalPlotView) != null) {
  if((plotView as ITreeMapPlotView) != null) {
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

public static readonly _DefaultTreeMapPointViewLayoutPolicy _defaultPolicy = new _DefaultTreeMapPointViewLayoutPolicy();
}
}
