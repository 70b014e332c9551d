/*
 * Extends ShapeBase with a list of GroupShape children, a list of ShapeIdValue comments and three
 * further parts; both lists start empty in the constructor. Clone starts from the base copy and
 * then gives the copy new lists and clones of each nested part.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ChartGroup : ShapeBase
  {
    #region Fields

    private List<GroupShape> children;
    private BoolFlag shape;
    private EntryList softEdgeLayer;
    private ExtensionList2 reflection;
    private List<ShapeIdValue> comments;

    #endregion

    #region Constructor

    public ChartGroup()
    {
      children = new List<GroupShape>();
      comments = new List<ShapeIdValue>();
    }

    #endregion

    #region Clone

    public ChartGroup Clone()
    {
      // ShapeBase.Clone uses MemberwiseClone, which keeps the runtime type, so this cast succeeds
      // and the base fields are already handled. This Clone is not virtual: a call through a
      // ShapeBase reference copies only the base fields.
      var result = (ChartGroup)base.Clone();
      if (children != null)
      {
        // A fresh list keeps additions or removals on the copy out of the source list; each child
        // is cloned, so a null element would throw here.
        result.children = new List<GroupShape>();
        foreach (var p in children)
          result.children.Add(p.Clone());
      }
      if (shape != null)
        result.shape = shape.Clone();
      if (softEdgeLayer != null)
        result.softEdgeLayer = softEdgeLayer.Clone();
      // reflection is copied through its DeepCopy method rather than Clone.
      if (reflection != null)
        result.reflection = reflection.DeepCopy();
      if (comments != null)
      {
        result.comments = new List<ShapeIdValue>();
        foreach (var i in comments)
          result.comments.Add(i.Clone());
      }
      return result;
    }

    #endregion

    #region Properties

    public List<GroupShape> Children
    {
      get { return children; }
      set { children = value; }
    }

    public BoolFlag Shape
    {
      get { return shape; }
      set { shape = value; }
    }

    public EntryList SoftEdgeLayer
    {
      get { return softEdgeLayer; }
      set { softEdgeLayer = value; }
    }

    public ExtensionList2 Reflection
    {
      get { return reflection; }
      set { reflection = value; }
    }

    public List<ShapeIdValue> Comments
    {
      get { return comments; }
      set { comments = value; }
    }

    #endregion
  }
}
