/*
 * Wraps a group's ShapeCollection as the public list of group members. Lookups by index or name
 * and enumeration pass each core shape through WrapShape, which picks the wrapper class from the
 * core type. Add keeps its own list of added child wrappers. It also points the child's fill,
 * line, 3-D, picture fill and picture format at the group's matching objects as parents.
 */
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class GroupItems : ExtensionFactory, IGroupShapes
  {
    private List<IShape> children;

    private ShapeCollection Core
    {
      get => owner as ShapeCollection;
      set => owner = value;
    }

    private List<IShape> Children
    {
      get
      {
        if (children == null)
          children = new List<IShape>();
        return children;
      }
    }

    /// <summary>
    /// Gets an item at the specified index.
    /// </summary>
    /// <param name="index">Zero based index.</param>
    public IShape this[int index] => WrapShape(this.Core[index]);

    /// <summary>
    /// Type tests run in order and the first match picks the wrapper; a core shape of any other
    /// type yields null, so the indexers and enumeration can return null.
    /// </summary>
    private IShape WrapShape(ShapeBase shape)
    {
      if (shape is AutoShape2) return GetOrCreateExtension<AutoShape3>(shape);
      if (shape is ChartShape) return GetOrCreateExtension<ChartShape2>(shape);
      if (shape is ConnectorShape) return GetOrCreateExtension<AutoShapeConnector>(shape);
      if (shape is CommentShape) return GetOrCreateExtension<CommentShape2>(shape);
      if (shape is ThreadedCommentShape) return GetOrCreateExtension<ThreadedCommentShape2>(shape);
      if (shape is GroupShape) return GetOrCreateExtension<GroupShape2>(shape);
      if (shape is PictureShape) return GetOrCreateExtension<PictureShape3>(shape);
      if ((object)shape is GroupModel) return GetOrCreateExtension<SlicerShape>(shape);
      return null;
    }

    /// <summary>
    /// Gets an item with the specified name.
    /// </summary>
    /// <param name="name">The name of the item.</param>
    public IShape this[string name] => WrapShape(this.Core[name]);

    internal void Add(IShape child, IShape parent)
    {
      Children.Add(child);
      // Chart children are recorded in the list but keep their own formats; no parent linking is
      // done for them.
      if (child is ChartShape2)
        return;
      var group = parent as ShapeBase2;
      var child0 = child as ShapeBase2;
      var details = child0.ShapeDetails;

      // Each parent is set only when the child has that format object, so a child without a fill
      // or line format is left as is.
      if (details.FillFormat != null)
      {
        details.FillFormat.Parent = group.Fill as FillFormat;
      }
      if (details.LineFormat != null)
      {
        details.LineFormat.Parent = group.Line as LineFormatImpl;
      }
      var childThreeD = child0.ThreeD as ShapeThreeDFormat;
      if (childThreeD != null)
      {
        childThreeD.Parent = group.ThreeD as ShapeThreeDFormat;
      }
      var childFill = (child0.Fill as FillFormat).PictureFill as PictureFormat;
      if (childFill != null)
        childFill.Parent = (group.Fill as FillFormat).PictureFill;
      var childPictureFormat = child0.PictureFormat as PictureFormat;
      if (childPictureFormat != null)
      {
        childPictureFormat.Parent = group.PictureFormat as PictureFormat;
      }
    }

    /// <summary>
    /// Gets the number of elements contained.
    /// </summary>
    public int Count => this.Core.ShapeCount;

    public IEnumerator GetEnumerator()
    {
      foreach (var childShape in this.Core)
      {
        // Graphic frame shapes are not yielded.
        if (childShape is GraphicFrameShape)
          continue;

        yield return WrapShape(childShape);
      }
    }
  }
}
