/*
 * Holds a tree of box layout records used when a box's content continues onto a later layout page.
 * Each node carries start, end and maximum positions plus a status. Child nodes hang under a
 * parent in a list that is created only when first needed. Cloning copies the whole tree
 * recursively.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.FormattedText;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  /// <summary>
  /// Box static status (in situations there is more content remaining between two layout pages)
  /// </summary>
  internal class BoxLayoutNode : System.ICloneable
  {
    private List<BoxLayoutNode> _children;
    /// <summary>
    /// Fixed at construction; only the start, end and status can change afterwards.
    /// </summary>
    private readonly int _maxPosition;
    private int _endPosition;
    private int _startPosition;
    private BoxLayoutStatus _status;
    /// <summary>
    /// A new node has no child list; one is allocated on the first read of Children.
    /// </summary>
    internal BoxLayoutNode(int startPosition, int endPosition, int maxPosition, BoxLayoutStatus status)
    {
      this._maxPosition = maxPosition;
      this.EndPosition = endPosition;
      this.StartPosition = startPosition;
      this.Status = status;
    }

    internal int MaxPosition
    {
      get
      {
        return this._maxPosition;
      }
    }

    internal int EndPosition
    {
      get
      {
        return this._endPosition;
      }
      set
      {
        this._endPosition = value;
      }
    }

    internal int StartPosition
    {
      get
      {
        return this._startPosition;
      }
      set
      {
        this._startPosition = value;
      }
    }

    internal BoxLayoutStatus Status
    {
      get
      {
        return this._status;
      }
      set
      {
        this._status = value;
      }
    }

    internal List<BoxLayoutNode> Children
    {
      get
      {
        List<BoxLayoutNode> obj;
        // Reading Children always allocates the list if it is missing, so callers that only test
        // for children should use HasChildren.
        if ((obj = this._children) == null)
        {
          obj = this._children = new List<BoxLayoutNode>();
        }
        return obj;
      }
    }

    internal bool HasChildren
    {
      get
      {
        // Reads the field directly, so a node that never had children is not given an empty list;
        // null and empty both give false.
        if (this._children != null)
          return this._children.Count > 0;
        return false;
      }
    }

    public object Clone()
    {
      BoxLayoutNode newChild = new BoxLayoutNode(this.StartPosition, this.EndPosition, this.MaxPosition, this.Status);
      // Each child is cloned through this same method, so the copy shares no nodes with the
      // source. Status is copied by plain assignment.
      if (this.HasChildren)
      {
        foreach (BoxLayoutNode childStatus in this._children)
          newChild.Children.Add((BoxLayoutNode) childStatus.Clone());
      }
      return (object) newChild;
    }
  }
}
