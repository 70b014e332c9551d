/*
 * Wraps a GroupShape core and supports ungrouping. Ungroup works on the outermost group that
 * contains this one. It copies that group's item list, detaches each item and removes it from the
 * group, then removes the group from the sheet. It then adds each item to the sheet's shapes and
 * returns the items as a new shape range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class GroupShape2 : ShapeBase2
  {
    public GroupShape2() { }

    public GroupShape2(GroupShape shape)
    {
      if (shape == null)
      {
        throw new ArgumentNullException();
      }
      this.owner = shape;
    }

    internal GroupShape Core
    {
      get => this.owner as GroupShape;
      set => this.owner = value;
    }

    public override IGroupShapes GroupItems => GetOrCreateExtension<GroupItems>(this.Core.GroupItems);

    public override ShapeKind Kind => ShapeKind.GroupShape;

    public override ShapeType Type => ShapeType.Group;

    public override IPictureFormat PictureFormat => (Fill as FillFormat).PictureFill;

    public override IShapeRange Ungroup()
    {
      // Example: for group C nested in B nested in A, Ungroup on C walks C, B, A, and then moves
      // A's direct items, including B, to the sheet.
      var groupShape = GetRootGroup();
      if (groupShape.GroupItems.ShapeCount == 0)
        throw new ObjectDisposedException("Group");

      // The items are copied first because MoveItemsToSheet removes them from the group's own
      // collection while looping.
      var groupItems = groupShape.GroupItems.ToList();
      MoveItemsToSheet(groupShape, groupItems);
      return CreateShapeRange(groupItems);
    }

    private IShapeRange CreateShapeRange(IReadOnlyList<ShapeBase> shapes)
    {
      var sheetShapes = this.Core.OwnerSheet.Shapes;

      IShape[] selectedShapeRange = new IShape[shapes.Count];
      for (int i = 0; i < shapes.Count; i++)
      {
        var selectedShape = ShapeConverter.ToShape(shapes[i]);

        selectedShapeRange[i] = selectedShape;
      }

      return new ShapeCollection4(selectedShapeRange, sheetShapes);
    }

    private GroupShape GetRootGroup()
    {
      var groupShape = this.Core;
      var previous = groupShape;
      while (true)
      {
        groupShape = groupShape.Parent as GroupShape;
        if (groupShape == null)
          return previous;
        previous = groupShape;
      }
    }

    private void MoveItemsToSheet(GroupShape group, List<ShapeBase> items)
    {
      var sheetShapes = this.Core.OwnerSheet.Shapes;

      foreach (var shape in items)
      {
        shape.SetParentGroup(null);
        group.GroupItems.RemoveChild(shape);
      }
      sheetShapes.RemoveShape(group);
      foreach (var shape in items)
      {
        sheetShapes.AddShapeInstance(shape);
      }
    }

    public override IShape Duplicate()
    {
      return GetOrCreateExtension<GroupShape2>(this.Core.Duplicate());
    }
  }
}
