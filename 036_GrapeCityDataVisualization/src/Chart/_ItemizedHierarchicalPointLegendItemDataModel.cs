/*
 * Legend item for one node of a hierarchical chart, identified by the path it is given. Its data
 * point key joins the path with hyphens, so path [Asia, China] gives Asia-China. Related point
 * views are expanded from the base set to every hierarchical view plus all its descendants,
 * visited depth-first with each parent before its children; views that are not hierarchical are
 * dropped.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart {
public class _ItemizedHierarchicalPointLegendItemDataModel
 : _ItemizedPointLegendItemDataModel {
  public _ItemizedHierarchicalPointLegendItemDataModel(_HierarchicalDataPointItemizedLegendDataModel legend,string key,string title,List<string> path,IStringFormatting stringFormatting)
 : base(legend,title,stringFormatting) {
  _path = path.slice();
}

      public override DataValueType _dataPointKey() {
  return _generateKey(_path);
}
 public static DataValueType _generateKey(List<string> path) {
  return (DataValueType)(path).join("-");
}

      private void _traverse<h>(IHierarchicalPointView root,ITraverseViewCallBack<IHierarchicalPointView,h> callback,h context) {
  callback(root,context);
  foreach(var child in root._children) {
    _traverse(child,callback,context);
}
}

      public override List<IPointView> _getRelatedPointViews() {
  var pointViews = base._getRelatedPointViews();
  var result = new List<IPointView>();
    foreach(var p in pointViews) {
  if((p as IHierarchicalPointView) != null) {
     var pointView = p as IHierarchicalPointView;
     // The context argument is null because the callback only collects each visited view into
     // result.
     _traverse<ITraverseContext>(pointView,(pv,ctx) => {
  result.push(pv);
},null);
}
}
  return result;
}

      private List<string> _pathList;
        public List<string> _path {
    get {
    return this._pathList;
    }
    private set {
    this._pathList = value;
    }
}
}
}
