/*
 * Builds and walks a tree of legend scale nodes keyed by string path segments. A node created with
 * a parent joins that parent's children and takes the parent's level plus one, so the root is
 * level 0. The static fit grows the tree along a path, creating missing children, while
 * findChildByPath walks existing nodes and stops at the deepest match. Each node also carries a
 * color, label and point-view list for callers to fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart {
public class HierachicalLegendScaleTreeNode {
      public HierachicalLegendScaleTreeNode(HierachicalLegendScaleTreeNode parent) {
  points = new List<IHierarchicalPointView>();
  children = new List<HierachicalLegendScaleTreeNode>();
  this.parent = parent;
  if( parent != null) {
  parent.children.push(this);
  level = parent.level+1;
  } else {
  level = 0;
}
}

      /// <summary>
      /// For path [a, x] where only a exists below this node, the result is node a; an empty path
      /// returns this node itself.
      /// </summary>
      public HierachicalLegendScaleTreeNode findChildByPath(List<string> path) {
  var node = this;
  for(var i = 0; (i<path.Count); i++) {
    var child = node._findChildByKey(path[i]);
    if((child == null)) return node;
    node = child;
  }
  return node;
}

        private HierachicalLegendScaleTreeNode _findChildByKey(string key) {
foreach(var child in children) {
    if(key==child.key) {
      return child;
}
}
return null;
}

      /// <summary>
      /// Indices above end are skipped, so end = 1 with path [a, b, c] ensures only a and b exist;
      /// children whose key already matches are reused rather than recreated.
      /// </summary>
      public static void fit(HierachicalLegendScaleTreeNode root,List<string> path,double end) {
  for(var i = 0; i<path.Count;i++) {
    if(i > end)break;
    var child = root._findChildByKey(path[i]);
    if(child==null) {
      child = new HierachicalLegendScaleTreeNode(root);
      child.key = path[i];
}
    root = child;
}
}

      private HierachicalLegendScaleTreeNode _parent;
        public HierachicalLegendScaleTreeNode parent {
    get {
    return _parent;
    }
    private set {
    _parent = value;
    }
}
private List<HierachicalLegendScaleTreeNode> _children;
public List<HierachicalLegendScaleTreeNode> children {
    get {
    return this._children;
    }
    private set {
    this._children = value;
    }
}
private string _key;
public string key {
    get {
    return this._key;
    }
    set {
    this._key = value;
    }
}
private double _level;
public double level {
    get {
    return this._level;
    }
    set {
    this._level = value;
    }
}
      private IColor _color;
        public IColor color {
    get {
    return this._color;
    }
    set {
    this._color = value;
    }
}
      private string _label;
        public string label {
    get {
    return this._label;
    }
    set {
    this._label = value;
    }
}
      private List<IHierarchicalPointView> _points;
        public List<IHierarchicalPointView> points {
    get {
    return this._points;
    }
    set {
    this._points = value;
    }
}
}
}
