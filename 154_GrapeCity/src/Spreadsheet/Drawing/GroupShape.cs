/*
 * Keeps an ordered list of child shapes and runs most operations over them recursively, including
 * renaming, moving between drawings or workbooks, visibility, locking, formula bindings, painting
 * and hit testing. The group's Transform2D maps a child coordinate space (_childOffset and
 * _childExtents) onto the group's own offset and extents. Move and Resize turn sheet-space edits
 * into child-space transforms, and RecalculateAnchorPoint with UpdateChildTransform then refits
 * the group's bounds around its children. Ungroup hands the children to the parent composite, or
 * to the worksheet drawing, converting their coordinates on the way. Import and ExportCore read
 * and write the grpSp element with its nested children.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing.Internals;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;

namespace GrapeCity.Spreadsheet.Drawing
{
	/// <summary>
	/// Children live in _childShapes; most loops here read _innerArray only up to _size, since the
	/// backing array can be longer than the number of live entries.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class GroupShape : Shape, IGroupShapes, IShapeBase, IGroupShape, IShape, IDrawingObject, IShapeRange, ICompositeShape
	{
		/// <summary>
		/// Set through IsDirtyTransform, which carries the value up to ancestor groups;
		/// UpdateChildTransform skips its refit when this is false and not forced, and clears it
		/// when done.
		/// </summary>
		private bool _isDirtyTransform;
		/// <summary>
		/// Recomputed by UpdateShowRotatable: false as soon as a direct non-group child cannot
		/// rotate or a nested group has its own flag false.
		/// </summary>
		internal bool _showRotation;

		/// <summary>
		/// Legacy groups are identified in the Legacy id space; all others use the Drawing id
		/// space.
		/// </summary>
		internal override IDType IdType
		{
			get
			{
				if (!IsLegacy)
				{
					return IDType.Drawing;
				}
				return IDType.Legacy;
			}
		}

		/// <summary>
		/// The rotation handle starts enabled; UpdateShowRotatable may turn it off once children
		/// are added.
		/// </summary>
		internal GroupShape() : base((ShapeProperties)null)
		{
			this.ShapeProperties._autoShapeType = AutoShapeType.Unspecified;
			_showRotation = true;
		}

		public override bool IsLegacy
		{
			get
			{
				return base.IsLegacy;
			}
			// Writing the flag also writes it to each direct child; a child that is itself a group
			// repeats this, so the whole subtree ends up with the same value.
			internal set
			{
				base.IsLegacy = value;
				for (int count = _childShapes._size, i = 0; i < count; i++)
				{
					_childShapes._innerArray[i].IsLegacy = value;
				}
			}
		}

		/// <summary>
		/// Uses this group's own action if it has one, otherwise asks the enclosing group, and so
		/// on upward; returns null at the first ancestor that is not a GroupShape. Example: a group
		/// with no action inside a group with action X yields X.
		/// </summary>
		internal EventHandler<ShapeEventArgs> GetActionHandler()
		{
			if (_action != null)
			{
				return _action;
			}
			GroupShape parentGroup = _parent as GroupShape;
			if (parentGroup == null)
			{
				return null;
			}
			return parentGroup.GetActionHandler();
		}

		/// <summary>
		/// Same upward lookup as GetActionHandler, but for the hyperlink stored in _cNvPr; the
		/// first group up the chain that has one wins.
		/// </summary>
		public override Hyperlink GetHyperlink()
		{
			if (_cNvPr._hyperlink != null)
			{
				return _cNvPr._hyperlink;
			}
			GroupShape parentGroup = _parent as GroupShape;
			if (parentGroup == null)
			{
				return null;
			}
			return parentGroup.GetHyperlink();
		}

		/// <summary>
		/// Ungrouping is not undone through this path; the call does nothing.
		/// </summary>
		void ICompositeShape.Undo(object state)
		{
		}

		public override bool IsSupportedText()
		{
			return false;
		}

		/// <summary>
		/// Only the children are told about the workbook move; the base implementation is not
		/// called for the group itself.
		/// </summary>
		internal override void OnBeforeMoveToOtherWorkbook(Workbook workbook)
		{
			int count = _childShapes._size;
			Shape[] children = _childShapes._innerArray;
			for (int i = 0; i < count; i++)
			{
				children[i].OnBeforeMoveToOtherWorkbook(workbook);
			}
		}

		/// <summary>
		/// Each child slot is overwritten with whatever the child's OnBeforeMoveTo returns, and its
		/// _parent is pointed back here so the returned object is linked to this group.
		/// </summary>
		internal override DrawingObject OnBeforeMoveTo(WorksheetDrawing targetWorksheetDrawing)
		{
			base.OnBeforeMoveTo(targetWorksheetDrawing);
			int count = _childShapes._size;
			Shape[] children = _childShapes._innerArray;
			for (int i = 0; i < count; i++)
			{
				Shape child = children[i] = (Shape)children[i].OnBeforeMoveTo(targetWorksheetDrawing);
				child._parent = this;
			}
			return this;
		}

		/// <summary>
		/// Depth-first search with an exact, case-sensitive name match, unlike the IShapeRange name
		/// indexer, which ignores case and looks only at direct children. A nested group whose own
		/// name matches is returned before its contents are searched.
		/// </summary>
		internal bool FindChild(string name, out Shape child)
		{
			child = null;
			int count = _childShapes._size;
			Shape[] children = _childShapes._innerArray;
			for (int i = 0; i < count; i++)
			{
				Shape current = children[i];
				if (current.Name == name)
				{
					child = current;
					return true;
				}
				GroupShape group = current as GroupShape;
				if (group != null && group.FindChild(name, out child))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The index counts only shapes that carry their own hyperlink, in depth-first order. A
		/// nested group is searched whether or not the group itself has a hyperlink.
		/// </summary>
		internal Shape GetHyperlinkShape(ref int index)
		{
			int count = _childShapes._size;
			Shape[] children = _childShapes._innerArray;
			for (int i = 0; i < count; i++)
			{
				Shape child = children[i];
				// Example with index 1 and children [A(link), B, G{C(link)}]: A lowers index to 0,
				// B is skipped, G has no link of its own, and the recursion into G returns C.
				// Because index is passed by ref, decrements made inside a nested group carry on
				// to later siblings.
				if (child._cNvPr._hyperlink != null)
				{
					if (index == 0)
					{
						return child;
					}
					index = index - 1;
				}
				GroupShape group = child as GroupShape;
				if (group != null)
				{
					child = group.GetHyperlinkShape(ref index);
					if (child != null)
					{
						return child;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Clears the hyperlink on every descendant, but this group's own _cNvPr hyperlink is left
		/// as it is.
		/// </summary>
		internal void RemoveHyperlinks()
		{
			int count = _childShapes._size;
			Shape[] children = _childShapes._innerArray;
			for (int i = 0; i < count; i++)
			{
				Shape child = children[i];
				child._cNvPr._hyperlink = null;
				GroupShape group = child as GroupShape;
				if (group != null)
				{
					group.RemoveHyperlinks();
				}
			}
		}

		/// <summary>
		/// The group's own name and id are reset first, then each child's, with the same includeId
		/// choice.
		/// </summary>
		internal override void ResetNameId(bool includeId = true)
		{
			base.ResetNameId(includeId);
			int count = _childShapes._size;
			Shape[] children = _childShapes._innerArray;
			for (int i = 0; i < count; i++)
			{
				children[i].ResetNameId(includeId);
			}
		}

		/// <summary>
		/// New names and ids are generated against the target drawing, first for the group, then
		/// for each child in list order.
		/// </summary>
		internal override void GenerateNameID(WorksheetDrawing targetWorksheetDrawing)
		{
			base.GenerateNameID(targetWorksheetDrawing);
			int count = _childShapes._size;
			Shape[] children = _childShapes._innerArray;
			for (int i = 0; i < count; i++)
			{
				children[i].GenerateNameID(targetWorksheetDrawing);
			}
		}

		/// <summary>
		/// Counts leaf shapes only: a nested group adds the count of its own leaves instead of
		/// counting as one. Example: [A, G{B, C}] gives 3, and an empty nested group adds 0.
		/// </summary>
		internal int GetChildCount()
		{
			int result = 0;
			int count = _childShapes._size;
			Shape[] children = _childShapes._innerArray;
			for (int i = 0; i < count; i++)
			{
				GroupShape group = children[i] as GroupShape;
				if (group != null)
				{
					result += group.GetChildCount();
				}
				else
				{
					result++;
				}
			}
			return result;
		}

		/// <summary>
		/// This count uses the flattened leaf view, matching the flattened order of the
		/// IGroupShapes indexer.
		/// </summary>
		int IGroupShapes.Count
		{
			get
			{
				return GetChildCount();
			}
		}

		/// <summary>
		/// Walks leaves in depth-first order, decrementing index by ref for each leaf passed, so a
		/// nested group that runs out of leaves hands the remaining index on to later siblings. On
		/// success directChildIndex is the leaf's position in its immediate parent, which may be a
		/// nested group rather than this one. A negative index, or one past the last leaf, returns
		/// false with a null shape and -1.
		/// </summary>
		internal bool GetChildAt(ref int index, out Shape shape, out int directChildIndex)
		{
			shape = null;
			if (index >= 0)
			{
				int count = _childShapes._size;
				Shape[] children = _childShapes._innerArray;
				for (int i = 0; i < count; i++)
				{
					GroupShape group = children[i] as GroupShape;
					if (group != null)
					{
						if (group.GetChildAt(ref index, out shape, out directChildIndex))
						{
							return true;
						}
					}
					else
					{
						if (index == 0)
						{
							shape = children[i];
							directChildIndex = i;
							return true;
						}
						index = index - 1;
					}
				}
			}
			directChildIndex = -1;
			return false;
		}

		/// <summary>
		/// The success flag is dropped, so an index with no matching leaf yields null.
		/// </summary>
		IShape IGroupShapes.this[int index]
		{
			get
			{
				Shape shape;
				int directChildIndex;
				GetChildAt(ref index, out shape, out directChildIndex);
				return shape;
			}
		}

		public override ShapeType Type
		{
			get
			{
				return ShapeType.Group;
			}
		}

		/// <summary>
		/// Unlike IGroupShapes, this range holds the direct children only, with nested groups as
		/// single entries.
		/// </summary>
		IShapeRange IGroupShape.ShapeRange
		{
			get
			{
				return new ShapeRangeImpl(this.WorksheetDrawing, 0, _childShapes.ToArray());
			}
		}

		/// <summary>
		/// The public ungroup notifies the UI, corrects the Brush.Group fills and returns the
		/// released children as a range.
		/// </summary>
		IShapeRange IShapeBase.Ungroup(bool revertChildrenLocation)
		{
			return Ungroup(true, true, null, revertChildrenLocation, true);
		}

		/// <summary>
		/// Nested groups are handled first, from the last child down, so collapsing a nested group
		/// finishes before this group's own child count is tested.
		/// </summary>
		internal void UngroupIfNeedRecursively(Dictionary<uint, Shape.StateData> transform2Ds, bool notifyUI)
		{
			int count = _childShapes._size;
			Shape[] children = _childShapes._innerArray;
			for (int i = count - 1; i >= 0; i--)
			{
				GroupShape group = children[i] as GroupShape;
				if (group != null)
				{
					group.UngroupIfNeedRecursively(transform2Ds, notifyUI);
				}
			}
			// A group left with zero or one child is ungrouped; its state is recorded first, and
			// an id already in transform2Ds keeps its first recorded state.
			if (_childShapes._size <= 1)
			{
				if (transform2Ds != null && !transform2Ds.ContainsKey(_cNvPr._id))
				{
					transform2Ds.Add(_cNvPr._id, new Shape.StateData(this, false, false, false));
				}
				Ungroup(notifyUI, false, transform2Ds, false, true);
			}
		}

		/// <summary>
		/// Has two paths. When the parent is an ICompositeShape (a group, chart or graphic frame),
		/// the children go to that parent. Otherwise the group is at the top level and its children
		/// are added to the worksheet drawing at the group's z-order. transform2Ds, when given,
		/// collects the state of every shape touched before it changes, and only the first entry
		/// per id is kept.
		/// </summary>
		internal IShapeRange Ungroup(bool notifyUI, bool collectUngroupedChilds, Dictionary<uint, Shape.StateData> transform2Ds = null, bool revertChildrenLocation = false, bool correctGroupFill = true)
		{
			WorksheetDrawing worksheetDrawing = base.WorksheetDrawing;
			// Snapshot taken before any removal, because the group's own list changes while
			// children are moved out.
			Shape[] children = _childShapes.ToArray();
			// The group's sheet rectangle is taken now, while it is still anchored; the top-level
			// path uses it to place each child.
			Rectangle bounds = worksheetDrawing.GetRectangleFromAnchorPoints(null, this, worksheetDrawing.Worksheet.View.DisplayFormulas, true, 1d);
			if (notifyUI)
			{
				NotifyUI(false, true, true);
			}
			worksheetDrawing.Deselect(this, false, false, notifyUI);
			if (transform2Ds != null && !transform2Ds.ContainsKey(_cNvPr._id))
			{
				transform2Ds.Add(_cNvPr._id, new Shape.StateData(this, false, false, false));
			}
			Shape parentShape = worksheetDrawing.GetParentShape(this);
			ICompositeShape compositeParent = parentShape as ICompositeShape;
			if (compositeParent != null)
			{
				// Charts are left out of the recorded states, both for the parent and for its
				// children.
				if (parentShape.Type != ShapeType.Chart && transform2Ds != null && !transform2Ds.ContainsKey(parentShape._cNvPr._id))
				{
					transform2Ds.Add(parentShape._cNvPr._id, new Shape.StateData(parentShape, false, false, false));
				}
				// The parent's children are recorded before this group is removed from it, so
				// their states are from before the change.
				int siblingCount = parentShape.ChildCount;
				for (int i = 0; i < siblingCount; i++)
				{
					Shape sibling = parentShape._childShapes._innerArray[i];
					if (sibling.Type != ShapeType.Chart && transform2Ds != null && !transform2Ds.ContainsKey(sibling._cNvPr._id))
					{
						transform2Ds.Add(sibling._cNvPr._id, new Shape.StateData(sibling, false, false, false));
					}
				}
				// Removed with ungroupAuto false so the parent is not collapsed while it is losing
				// this child.
				compositeParent.Remove(this, notifyUI, false);
				ref Transform2D groupTransform = ref this.ShapeProperties._transform2D;
				for (int i = 0; i < children.Length; i++)
				{
					Shape child = children[i];
					if (transform2Ds != null && !transform2Ds.ContainsKey(child._cNvPr._id))
					{
						transform2Ds.Add(child._cNvPr._id, new Shape.StateData(child, false, false, false));
					}
					ref Transform2D childTransform = ref child.ShapeProperties._transform2D;
					double rotation = child.Rotation;
					bool flipH = child.HorizontalFlip;
					bool flipV = child.VerticalFlip;
					// Ratio of the group's on-sheet extents to its child-space extents. Example:
					// extents 200 over childExtents 100 gives 2, so each child unit becomes two
					// parent units.
					double scaleX = groupTransform._extents.X / groupTransform._childExtents.X;
					double scaleY = groupTransform._extents.Y / groupTransform._childExtents.Y;
					double angle;
					// Both centers are in the group's child space: the middle of the child frame
					// and the middle of this child's box.
					Point groupCenter = new Point(groupTransform._childOffset.X + groupTransform._childExtents.X / 2d, groupTransform._childOffset.Y + groupTransform._childExtents.Y / 2d);
					Point childCenter = new Point(childTransform._offset.X + childTransform._extents.X / 2d, childTransform._offset.Y + childTransform._extents.Y / 2d);
					// When exactly one axis is flipped, the rotation direction is mirrored, so the
					// angle is negated. Example: rotation 30 with only flipH set rotates by -30
					// degrees.
					if (groupTransform._flipH ^ groupTransform._flipV)
					{
						angle = -groupTransform.Rotation * Math.PI / 180d;
					}
					else
					{
						angle = groupTransform.Rotation * Math.PI / 180d;
					}
					// The child center is rotated about the group center, then mirrored across
					// that center for each flip using x' = 2*cx - x. Example: cx 50 and x 70 give
					// 30.
					childCenter = GeometryHelper.Rotate(groupCenter, childCenter, angle);
					if (groupTransform._flipH)
					{
						childCenter.X = groupCenter.X * 2d - childCenter.X;
					}
					if (groupTransform._flipV)
					{
						childCenter.Y = groupCenter.Y * 2d - childCenter.Y;
					}
					// A child whose fill is the Brush.Group instance drew with the group's fill,
					// so it gets a direct reference to this group's fill before it leaves.
					if (correctGroupFill && (object)child.ShapeProperties._fill == (object)Brush.Group)
					{
						child.ShapeProperties._fill = this.ShapeProperties._fill;
					}

					bool updateTransform;
					ChartObject chart = null;
					// A parent group takes the child directly and gets a converted transform. A
					// chart, or a graphic frame holding one, recomputes the child's anchors
					// through the chart. A graphic frame without a chart gets the transform update
					// only.
					GroupShape parentGroup = compositeParent as GroupShape;
					if (parentGroup != null)
					{
						parentGroup.Add(child, false, -1, false);
						updateTransform = true;
					}
					else if (compositeParent is ChartObject)
					{
						chart = (ChartObject)compositeParent;
						updateTransform = false;
					}
					else
					{
						GraphicFrame frame = compositeParent as GraphicFrame;
						chart = frame?.GraphicObject as ChartObject;
						updateTransform = frame != null && chart == null;
					}

					if (updateTransform)
					{
						// Flips are combined with the parent shape's flips by XOR, and the
						// rotation is made relative to the parent by subtracting its rotation.
						childTransform._flipH = flipH ^ parentShape.HorizontalFlip;
						childTransform._flipV = flipV ^ parentShape.VerticalFlip;
						childTransform.Rotation = rotation - parentShape.Rotation;
						// The new top-left is taken back from the center, made relative to the
						// child origin, scaled and moved to the group's offset. Example: center
						// 70, extents 20, child origin 0, scale 2 and group offset 100 give (70 -
						// 10 - 0) * 2 + 100 = 220, and the extent becomes 40.
						childTransform._offset.x = (childCenter.X - childTransform._extents.X / 2d - groupTransform._childOffset.X) * scaleX + groupTransform._offset.X;
						childTransform._offset.y = (childCenter.Y - childTransform._extents.Y / 2d - groupTransform._childOffset.Y) * scaleY + groupTransform._offset.Y;
						childTransform._extents.x = childTransform._extents.X * scaleX;
						childTransform._extents.y = childTransform._extents.Y * scaleY;
						// The released child takes on the group's Locked state.
						child.Locked = Locked;
					}
					else
					{
						if (chart != null)
						{
							// In the chart case the child's anchor is cleared, its rectangle is
							// computed relative to the chart, corrected, and turned into chart
							// anchor points.
							child._anchor = Placement.Unspecified;
							bool displayFormulas = worksheetDrawing.Worksheet.View.DisplayFormulas;
							Rectangle groupRect;
							if (worksheetDrawing.Worksheet.Type == _WorksheetType.Chart)
							{
								groupRect = worksheetDrawing.GetShapeRectInChartSheet(this, 1);
							}
							else
							{
								Rectangle chartRect = worksheetDrawing.GetRectangleFromAnchorPoints(null, chart, displayFormulas, true, 1d);
								// The chart rectangle is moved to the origin so the group
								// rectangle is relative to the chart's own area.
								chartRect.Location = default(Point);
								groupRect = chart.CalculateRect(null, this, chartRect, 1d);
							}
							// The child's rectangle is computed inside the group's rectangle and
							// rounded before it is converted to anchors.
							Rectangle childRect = ((DrawingObject)this).CalculateRect(null, child, groupRect, 1d);
							childRect.Round();
							childTransform._flipH = flipH ^ parentShape.HorizontalFlip;
							childTransform._flipV = flipV ^ parentShape.VerticalFlip;
							childTransform.Rotation = rotation - parentShape.Rotation;
							worksheetDrawing.CorrectDrawingObjectRectangle(child, ref childRect);
							chart.UpdateDrawingObjectAnchorPoints(child, ref childRect, displayFormulas, true);
						}
						compositeParent.Add(child, -1);
						worksheetDrawing.InvalidateLayout((DrawingObject)child, true, false, true);
					}
					// _oldParent records where the child came from once it is attached elsewhere.
					child._oldParent = this;
				}
				// A receiving group refreshes its rotation-handle state and refits its bounds
				// around its new children.
				GroupShape newParentGroup = compositeParent as GroupShape;
				if (newParentGroup != null)
				{
					newParentGroup.UpdateShowRotatable();
					newParentGroup.RecalculateAnchorPoint(false, false, true);
				}
				if (notifyUI)
				{
					parentShape.NotifyUI(true, true, true);
				}
			}
			else
			{
				// Top-level path: the group leaves the drawing, and its children are inserted at
				// consecutive z-orders starting from the group's. Example: a group at z-order 5
				// with three children places them at 5, 6 and 7, in list order.
				worksheetDrawing.Remove(this, false);
				int zOrder = ZOrder;
				Rectangle chartBounds;
				ChartObject chart;
				// For a legacy group the enclosing chart is found through FindChartShape, and the
				// chart sheet's full size is used as the chart bounds.
				if (IsLegacy)
				{
					Shape chartShape = FindChartShape(false);
					chart = (ChartObject)((GraphicFrame)chartShape).GraphicObject;
					double width, height;
					worksheetDrawing.GetBoundsForChartSheet(1d, out width, out height);
					chartBounds = new Rectangle(0d, 0d, width, height);
				}
				else
				{
					chart = null;
					chartBounds = Rectangle.Empty;
				}
				for (int i = 0; i < children.Length; i++)
				{
					Shape child = children[i];
					if (transform2Ds != null && !transform2Ds.ContainsKey(child._cNvPr._id))
					{
						transform2Ds.Add(child._cNvPr._id, new Shape.StateData(child, false, false, false));
					}
					// Bakes the group's geometry into the child's own transform and anchor points
					// before the child stands alone.
					UpdateChildShapeUngroupedAnchorPoints(worksheetDrawing, child, this, ref bounds);
					if (correctGroupFill && (object)child.ShapeProperties._fill == (object)Brush.Group)
					{
						child.ShapeProperties._fill = this.ShapeProperties._fill;
					}
					GraphicFrame frame = child as GraphicFrame;
					if (frame != null)
					{
						frame.UpdateGraphicObjectInfo();
					}
					// The child is dropped from the type list and lookup here; the Add or
					// AddLegacy call below registers it again as a top-level shape.
					worksheetDrawing.RemoveShapeInTypeList(child, false);
					worksheetDrawing.InvalidateLayout((DrawingObject)child, true, false, true);
					worksheetDrawing.RemoveFromLookup(child);
					if (IsLegacy)
					{
						// Legacy children become MoveAndSize and are anchored through the chart,
						// with flips and rotation made relative to this group.
						child._anchor = Placement.MoveAndSize;
						Rectangle groupRect = chart.CalculateRect(null, this, chartBounds, 1d);
						Rectangle childRect = ((DrawingObject)this).CalculateRect(null, child, groupRect, 1d);
						childRect.Round();
						ref Transform2D childTransform = ref child.ShapeProperties._transform2D;
						double rotation = child.Rotation;
						bool flipH = child.HorizontalFlip;
						bool flipV = child.VerticalFlip;
						childTransform._flipH = flipH ^ HorizontalFlip;
						childTransform._flipV = flipV ^ VerticalFlip;
						childTransform.Rotation = rotation - this.Rotation;
						worksheetDrawing.CorrectDrawingObjectRectangle(child, ref childRect);
						chart.UpdateDrawingObjectAnchorPoints(child, ref childRect, false, true);
						worksheetDrawing.AddLegacy(child, zOrder++);
					}
					else
					{
						worksheetDrawing.Add(child, zOrder++, false, true);
					}
					// Clearing _parent makes the child top-level, while _oldParent still points at
					// the dissolved group.
					child._parent = null;
					child._oldParent = this;
				}
				// The group itself leaves the drawing; its children were already re-added above.
				base.SetWorksheetDrawing(null, true);
				// When a revert is requested, the UI is notified only after the revert below, so
				// each child is notified once.
				if (!revertChildrenLocation)
				{
					for (int i = 0; i < children.Length; i++)
					{
						children[i].NotifyUI(true, true, true);
					}
				}
			}
			// RevertChildrenLocation runs after every child is re-parented, and each child is
			// notified afterwards.
			if (revertChildrenLocation)
			{
				worksheetDrawing.RevertChildrenLocation(children);
				for (int i = 0; i < children.Length; i++)
				{
					children[i].NotifyUI(true, true, true);
				}
			}
			if (!collectUngroupedChilds)
			{
				return null;
			}
			return new ShapeRangeImpl(worksheetDrawing, 0, children);
		}

		/// <summary>
		/// Places the child's rectangle inside the group bounds and stores the composed
		/// group-and-child transform as the child's own. The anchors then depend on placement.
		/// MoveAndSize ties both corners to cells. Move ties only the start and keeps the height
		/// and width in the end anchor. Any other placement keeps top and left in the start anchor
		/// and height and width in the end anchor.
		/// </summary>
		internal static void UpdateChildShapeUngroupedAnchorPoints(WorksheetDrawing worksheetDrawing, Shape shape, GroupShape groupShape, ref Rectangle bounds)
		{
			Rectangle rect = ((DrawingObject)groupShape).CalculateRect(null, shape, bounds, 1d);
			AnchorPoint origin = new AnchorPoint(0, 0d, 0, 0d);
			Transform2D transform = shape.ShapeProperties.GetComposeTransform2D(shape, ref bounds);
			shape.ShapeProperties._transform2D = transform;
			worksheetDrawing.CorrectDrawingObjectRectangle(shape, ref rect);
			if (worksheetDrawing.Worksheet.View.DisplayFormulas)
			{
				// When formulas are displayed, the rectangle is scaled by 0.5 horizontally and 1
				// vertically before the anchors are built.
				rect.Scale(0.5, 1d);
			}
			AnchorPoint start = new AnchorPoint(0, rect.top, 0, rect.left);
			AnchorPoint end = new AnchorPoint(0, rect.Height, 0, rect.Width);
			switch (shape._placement)
			{
				case Placement.MoveAndSize:
					end = worksheetDrawing.MoveBy(origin, rect.right, rect.bottom, 1d);
					start = worksheetDrawing.MoveBy(origin, rect.left, rect.top, 1d);
					break;
				case Placement.Move:
					start = worksheetDrawing.MoveBy(origin, rect.left, rect.top, 1d);
					break;
			}
			shape._startAnchorPoint = start;
			shape._endAnchorPoint = end;
		}

		/// <summary>
		/// Each child moves from its old drawing's type list to the new drawing's list. When group
		/// boxes are detected, a GroupBox or OptionButton among the direct children causes one
		/// notification, and only from a group whose parent is not a group. With a null drawing the
		/// flag is never set, so the notification is not reached.
		/// </summary>
		internal override void SetWorksheetDrawing(WorksheetDrawing value, bool autoDetectGroupBox = true)
		{
			base.SetWorksheetDrawing(value, autoDetectGroupBox);
			int count = _childShapes._size;
			Shape[] children = _childShapes._innerArray;
			bool hasGroupBoxOrOptionButton = false;
			for (int i = 0; i != count; i++)
			{
				Shape child = children[i];
				WorksheetDrawing oldDrawing = child.WorksheetDrawing;
				// The old drawing is read before the child is re-pointed, so the removal goes to
				// the list that actually holds the child.
				oldDrawing?.RemoveShapeInTypeList(child, autoDetectGroupBox);
				child.SetWorksheetDrawing(value, autoDetectGroupBox);
				if (value != null)
				{
					value.AddShapeToTypeList(child, false, false);
					if (autoDetectGroupBox)
					{
						ControlShape controlShape = child as ControlShape;
						if (controlShape != null)
						{
							if (controlShape.Control is GroupBox || controlShape.Control is OptionButton)
							{
								hasGroupBoxOrOptionButton = true;
							}
						}
					}
				}
			}
			if (hasGroupBoxOrOptionButton && !(Parent is GroupShape))
			{
				value.OnGroupBoxOrOptionButtonChanged();
			}
		}

		/// <summary>
		/// The group keeps no processing flag of its own: reading it asks whether any direct child
		/// is processing, and writing it sets every direct child.
		/// </summary>
		internal override bool Processing
		{
			get
			{
				int count = _childShapes._size;
				Shape[] children = _childShapes._innerArray;
				for (int i = 0; i != count; i++)
				{
					if (children[i].Processing)
					{
						return true;
					}
				}
				return false;
			}
			set
			{
				int count = _childShapes._size;
				Shape[] children = _childShapes._innerArray;
				for (int i = 0; i != count; i++)
				{
					children[i].Processing = value;
				}
			}
		}

		/// <summary>
		/// Counts direct children, unlike IGroupShapes.Count, which counts leaves.
		/// </summary>
		int IShapeRange.Count
		{
			get
			{
				return _childShapes._size;
			}
		}

		/// <summary>
		/// Case-insensitive match over direct children only; the first match in list order wins.
		/// </summary>
		IShape IShapeRange.this[string name]
		{
			get
			{
				Shape[] children = _childShapes._innerArray;
				for (int i = 0, count = _childShapes._size; i < count; i++)
				{
					if (string.Equals(children[i].Name, name, StringComparison.OrdinalIgnoreCase))
					{
						return children[i];
					}
				}
				return null;
			}
		}

		IShape IShapeRange.this[int index]
		{
			get
			{
				return _childShapes._innerArray[index];
			}
		}

		/// <summary>
		/// Builds a visual tree: each visible child is drawn at its rectangle within the group
		/// bounds and added as a child visual. Then the group's effects, transform and fill are
		/// applied.
		/// </summary>
		private protected override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size size)
		{
			IVisualShape visualShape = drawingContext.CreateVisualShape(this, size);
			Rectangle bounds = new Rectangle(default(Point), size);
			Shape[] children = _childShapes._innerArray;
			Brush fill;
			Pen pen;
			GrapeCity.Drawing.Effects.Effect[] effects;
			for (int i = 0, count = _childShapes._size; i != count; i++)
			{
				Shape child = children[i];
				if (child.Visible)
				{
					// Both flags come from the same drawing-context setting.
					bool retainedX = drawingContext.RetainedGraphicsMode;
					bool retainedY = drawingContext.RetainedGraphicsMode;
					Rectangle childRect = CalculateRect(drawingContext, (DrawingObject)child, bounds, retainedX, retainedY);
					this.WorksheetDrawing.RefinePaintingRectangle(child, ref childRect);
					// A child that yields no visual is skipped.
					IVisualShape childVisual = child.GetOrDrawShape(workbook, drawingContext, childRect.Size);
					if (childVisual != null)
					{
						childVisual.Bounds = childRect;
						visualShape.AddChild(childVisual);
					}
				}
			}
			GetPaintingProperties(workbook, out fill, out pen, out effects);
			visualShape.Effects = effects;
			visualShape.ApplyTransform(this, bounds);
			if (fill != null)
			{
				// A concrete fill is wrapped in an InheritedBrush that carries the group's bounds;
				// the Brush.Group instance is passed through unchanged.
				if ((object)fill != (object)Brush.Group)
				{
					InheritedBrush inheritedBrush = new InheritedBrush();
					inheritedBrush.Brush = fill;
					inheritedBrush.Bounds = bounds;
					visualShape.Fill = inheritedBrush;
				}
				else
				{
					visualShape.Fill = fill;
				}
			}
			return visualShape;
		}

		/// <summary>
		/// The group gets its own copy of its ShapeProperties, then each child does the same, and
		/// the base runs last.
		/// </summary>
		internal override void DuplicateShareObjects()
		{
			ShapeProperties properties = this.ShapeProperties.Clone(false);
			this.ShapeProperties = properties;
			int count = _childShapes._size;
			Shape[] children = _childShapes._innerArray;
			for (int i = 0; i < count; i++)
			{
				children[i].DuplicateShareObjects();
			}
			base.DuplicateShareObjects();
		}

		/// <summary>
		/// Deep-clones the group and resets its names and ids. A non-legacy group inside a chart
		/// gets new ids from that chart and is added to the chart shape; otherwise the ids come
		/// from the drawing and the clone joins the drawing. Formula bindings are loaded only after
		/// the clone is attached.
		/// </summary>
		protected internal override DrawingObject DuplicateCore(bool autoDetectGroupBox = true)
		{
			WorksheetDrawing worksheetDrawing = this.WorksheetDrawing;
			GroupShape duplicate = (GroupShape)CloneDeep(worksheetDrawing, false, false);
			Shape chartShape = FindChartShape(false);
			duplicate.ResetNameId(true);
			if (chartShape != null && !duplicate.IsLegacy)
			{
				ChartObject chart = ((GraphicFrame)chartShape).GraphicObject as ChartObject;
				chart.GenerateNameID((Shape)duplicate);
				((ICompositeShape)chartShape).Add(duplicate, -1);
			}
			else
			{
				duplicate.GenerateNameID(worksheetDrawing);
				worksheetDrawing.Add(duplicate, -1, autoDetectGroupBox, true);
			}
			duplicate.LoadFormulaBindings(true);
			return duplicate;
		}

		/// <summary>
		/// Forwards to the direct children; a nested group forwards again, so bindings load for
		/// every descendant.
		/// </summary>
		internal override void LoadFormulaBindings(bool updateText)
		{
			int count = _childShapes._size;
			if (count > 0)
			{
				Shape[] children = _childShapes._innerArray;
				for (int i = 0; i < count; i++)
				{
					children[i].LoadFormulaBindings(updateText);
				}
			}
		}

		/// <summary>
		/// Forwards to every direct child with the same flags; the group keeps no external
		/// variables of its own.
		/// </summary>
		internal override void DeleteExternalVariables(bool keepFormula = false, bool removeComplete = true)
		{
			int count = _childShapes._size;
			if (count > 0)
			{
				Shape[] children = _childShapes._innerArray;
				for (int i = 0; i < count; i++)
				{
					children[i].DeleteExternalVariables(keepFormula, removeComplete);
				}
			}
		}

		/// <summary>
		/// IsLegacy is set while the copy has no children, so its setter loop does nothing; each
		/// child keeps the value its own Copy gives it.
		/// </summary>
		internal override DrawingObject Copy(WorksheetDrawing targetWorksheetDrawing)
		{
			GroupShape copy = new GroupShape();
			copy.IsDirtyTransform = this._isDirtyTransform;
			copy.ShapeProperties = this.ShapeProperties.Clone(false);
			copy._anchor = _anchor;
			copy._placement = _placement;
			copy._cNvPr = _cNvPr;
			copy._parent = _parent;
			copy._startAnchorPoint = _startAnchorPoint;
			copy._endAnchorPoint = _endAnchorPoint;
			copy._showRotation = _showRotation;
			copy.IsLegacy = IsLegacy;
			int count = _childShapes._size;
			Shape[] children = _childShapes._innerArray;
			for (int i = 0; i < count; i++)
			{
				Shape child = children[i];
				child = (Shape)child.Copy(targetWorksheetDrawing);
				copy.Add(child, false, -1, true);
			}
			return copy;
		}

		/// <summary>
		/// Matches Copy, except that with replaceExisting any shape in the target with the same
		/// name as a child is deleted before that child is cloned.
		/// </summary>
		private protected override DrawingObject CloneDeep(WorksheetDrawing targetWorksheetDrawing, bool replaceExisting, bool option)
		{
			GroupShape clone = new GroupShape();
			clone.IsDirtyTransform = this._isDirtyTransform;
			clone.ShapeProperties = this.ShapeProperties.Clone(false);
			clone._anchor = _anchor;
			clone._placement = _placement;
			clone._cNvPr = _cNvPr;
			clone._parent = _parent;
			clone._startAnchorPoint = _startAnchorPoint;
			clone._endAnchorPoint = _endAnchorPoint;
			clone._showRotation = _showRotation;
			clone.IsLegacy = IsLegacy;
			int count = _childShapes._size;
			Shape[] children = _childShapes._innerArray;
			for (int i = 0; i < count; i++)
			{
				Shape child = children[i];
				if (replaceExisting)
				{
					Shape existing = targetWorksheetDrawing.FindShape(child.Name, false);
					if (existing != null)
					{
						existing.Delete(false, false, true, true);
					}
				}
				child = (Shape)child.Clone(targetWorksheetDrawing, replaceExisting, option);
				clone.Add(child, false, -1, true);
			}
			return clone;
		}

		internal override void OnLayoutChanged(bool applyDisplayFormulas, bool changeByRowColumn = false)
		{
			// Connectors are left out and the other children get the layout change.
			for (int i = 0; i < _childShapes.Length; i++)
			{
				Shape child = _childShapes._innerArray[i];
				if (!(child is ConnectionShape))
				{
					child.OnLayoutChanged(applyDisplayFormulas, changeByRowColumn);
				}
			}
		}

		/// <summary>
		/// Names and ids are generated against this group's drawing before the shape is added with
		/// a rotation-handle refresh.
		/// </summary>
		internal override void AddChild(DrawingObject child, int index = -1)
		{
			Shape shape = (Shape)child;
			shape.GenerateNameID(this.WorksheetDrawing);
			Add(shape, true, index, true);
		}

		/// <summary>
		/// Inserts at the given z-order (-1 is passed by callers that append). Once attached to a
		/// drawing, the shape is registered in the drawing's type list and lookup, or in the
		/// chart's lookup when FindChartShape finds a chart for a non-legacy group, and the layout
		/// is invalidated.
		/// </summary>
		internal void Add(Shape shape, bool updateRotatable, int zOrder = -1, bool autoDetectGroupBox = true)
		{
			InsertChild(shape, zOrder, autoDetectGroupBox);
			WorksheetDrawing worksheetDrawing = this.WorksheetDrawing;
			if (worksheetDrawing != null)
			{
				Shape chartShape = IsLegacy ? null : FindChartShape(false);
				if (chartShape == null)
				{
					worksheetDrawing.AddShapeToTypeList(shape, true, autoDetectGroupBox);
					worksheetDrawing.AddToLookup(shape);
				}
				else
				{
					ChartObject chart = ((GraphicFrame)chartShape).GraphicObject as ChartObject;
					chart.AddToLookup(shape);
				}
				worksheetDrawing.InvalidateLayout((DrawingObject)this, true, false, true);
			}
			if (updateRotatable)
			{
				UpdateShowRotatable();
			}
		}

		/// <summary>
		/// The new shape takes over the replaced shape's anchors, text body and properties.
		/// CanEditText is read before ShapeProperties is swapped and written back after, so the new
		/// shape keeps its own value. A control without linked-cell support takes the replaced
		/// shape's formula as its text link. The z-order is read before removal so the new shape
		/// goes into the same slot.
		/// </summary>
		internal void Replace(Shape replacedShape, Shape shape)
		{
			shape._startAnchorPoint = replacedShape._startAnchorPoint;
			shape._endAnchorPoint = replacedShape._endAnchorPoint;
			shape._anchor = replacedShape._anchor;
			shape._txBody = replacedShape._txBody;
			bool? canEditText = shape.CanEditText;
			shape.ShapeProperties = replacedShape.ShapeProperties;
			shape.CanEditText = canEditText;
			ControlShape controlShape = shape as ControlShape;
			if (controlShape != null && !controlShape.Control.IsLinkedCellSupported())
			{
				shape._textLink = replacedShape.Formula;
			}
			int zOrder = replacedShape.ZOrder;
			Remove(replacedShape);
			Add(shape, true, zOrder, false);
		}

		/// <summary>
		/// Anything other than a Shape is ignored. A shape in a drawing is unregistered from
		/// painting, lookup and type lists when it is legacy or has no chart, otherwise from the
		/// chart's lookup; with no drawing, neither happens. The UI is notified only when the group
		/// is selected and removing the child changed the rotation-handle state.
		/// </summary>
		internal override void Remove(DrawingObject drawingObject)
		{
			Shape shape = drawingObject as Shape;
			if (shape != null)
			{
				WorksheetDrawing worksheetDrawing = shape.WorksheetDrawing;
				Shape chartShape = null;
				if (worksheetDrawing != null && (shape.IsLegacy || (chartShape = shape.FindChartShape(false)) == null))
				{
					worksheetDrawing.RemoveFromPaintingLayout(shape);
					worksheetDrawing.RemoveFromLookup(shape);
					worksheetDrawing.RemoveShapeInTypeList(shape, false);
				}
				else if (chartShape != null)
				{
					ChartObject chart = (ChartObject)((GraphicFrame)chartShape).GraphicObject;
					chart.RemoveFromLookup(shape);
				}
				shape.WorksheetDrawing = null;
				shape._oldParent = this;
				_childShapes.Remove(shape);
				bool oldShowRotation = _showRotation;
				UpdateShowRotatable();
				if (oldShowRotation != _showRotation && Selected)
				{
					NotifyUI(false, true, true);
				}
			}
		}

		void ICompositeShape.Remove(IShape shape, bool notifyUI, bool ungroupAuto)
		{
			RemoveInternal((Shape)shape, notifyUI, ungroupAuto, true);
		}

		/// <summary>
		/// With ungroupAuto set, one remaining child ungroups this group. Zero children remove the
		/// group from its composite parent, which may collapse in turn, or from the drawing. Two or
		/// more refit the group's anchors; without ungroupAuto nothing is refitted.
		/// </summary>
		internal void RemoveInternal(Shape shape, bool notifyUI, bool ungroupAuto, bool correctGroupFill = true)
		{
			Remove(shape);
			int count = _childShapes.Length;
			if (ungroupAuto)
			{
				if (count == 1)
				{
					Ungroup(notifyUI, false, null, false, correctGroupFill);
					return;
				}
				if (count == 0)
				{
					ICompositeShape compositeParent = _parent as ICompositeShape;
					if (compositeParent != null)
					{
						compositeParent.Remove(this, notifyUI, ungroupAuto);
						return;
					}
					this.WorksheetDrawing.Remove(this, true);
					return;
				}
				RecalculateAnchorPoint(false, false, true);
			}
		}

		/// <summary>
		/// Moves a child by a sheet-space delta. If the child's parent is not a group, the move
		/// goes to that composite parent instead. The geometry uses the child's parent group, which
		/// need not be this one.
		/// </summary>
		internal void Move(Shape childShape, double horizontal, double vertical, bool displayFormulas = false)
		{
			DrawingObject parent = childShape.Parent;
			GroupShape parentGroup = parent as GroupShape;
			if (parentGroup == null)
			{
				ICompositeShape compositeParent = parent as ICompositeShape;
				if (compositeParent != null)
				{
					compositeParent.Move(childShape, horizontal, vertical, displayFormulas);
				}
				return;
			}
			WorksheetDrawing worksheetDrawing = this.WorksheetDrawing;
			Worksheet worksheet = worksheetDrawing.Worksheet;
			Rectangle groupRect;
			if (worksheet.Type == _WorksheetType.Chart)
			{
				groupRect = worksheetDrawing.GetShapeRectInChartSheet(parentGroup, 1);
			}
			else
			{
				groupRect = worksheetDrawing.GetRectangleFromAnchorPoints(null, parentGroup, displayFormulas, true, 1d);
			}
			// A group with zero width or height cannot map that axis into child space, so the move
			// along it is dropped.
			if (groupRect.Width == 0d)
			{
				horizontal = 0d;
			}
			if (groupRect.Height == 0d)
			{
				vertical = 0d;
			}
			ref Transform2D transform = ref childShape.ShapeProperties._transform2D;
			Rectangle childRect = ((DrawingObject)parentGroup).CalculateRect(null, childShape, groupRect, 1d);
			double signX = parentGroup.HorizontalFlip ? -1 : 1;
			double signY = parentGroup.VerticalFlip ? -1 : 1;
			// The delta is rotated by the negated group rotation into the group's unrotated frame,
			// and the flip signs below reverse it per flipped axis.
			Point delta = GeometryHelper.Rotate(new Point(0d, 0d), new Point(horizontal, vertical), -parentGroup.Rotation * Math.PI / 180d);
			// Child-space units per on-screen unit along each axis, or 1 when the on-screen size
			// is zero.
			double scaleX = childRect.Width == 0d ? 1d : transform._extents.x / childRect.Width;
			double scaleY = childRect.Height == 0d ? 1d : transform._extents.y / childRect.Height;
			double rotation = Math.Round(transform.Rotation, MidpointRounding.AwayFromZero);
			// A child flipped on exactly one axis has its rotation mirrored. Example: 90 becomes
			// 270.
			if (transform._flipV ^ transform._flipH)
			{
				rotation = 360d - GeometryHelper.ToPositiveDegree(rotation);
			}
			double octant = GeometryHelper.ToPositiveDegree(rotation) / 45d;
			// Octants 1-2 and 5-6 cover rotations in [45,135) and [225,315); there the child's
			// axes are treated as swapped, so an x delta uses the y scale. Example: 90 degrees
			// gives octant 2, swapped; 30 degrees gives 0.67, not swapped.
			bool swapped = 1d <= octant && octant < 3d || 5d <= octant && octant < 7d;
			if (displayFormulas)
			{
				// With formulas displayed, a zero-sized on-screen axis halves the scale on the
				// axis the delta is applied with.
				if (childRect.Width == 0d || childRect.Height == 0d)
				{
					if (childRect.Height == 0d && swapped)
					{
						scaleY /= 2d;
					}
					if (childRect.Width == 0d && !swapped)
					{
						scaleX /= 2d;
					}
				}
			}
			if (swapped)
			{
				transform._offset.x += delta.X * scaleY * signX;
				transform._offset.y += delta.Y * scaleX * signY;
			}
			else
			{
				transform._offset.x += delta.X * scaleX * signX;
				transform._offset.y += delta.Y * scaleY * signY;
			}
			// Connected connectors follow, then the parent group is marked dirty, refits its
			// anchors and drops its cached painting layout.
			worksheetDrawing.MoveOrLayoutConnector(childShape, horizontal, vertical, true, displayFormulas, false);
			parentGroup.IsDirtyTransform = true;
			parentGroup.RecalculateAnchorPoint(false, displayFormulas, true);
			worksheetDrawing.ClearCachePaintingLayout(parentGroup, true, true, false);
		}

		/// <summary>
		/// Converts a sheet-space resize rectangle into the child's transform in the group's child
		/// space. The rectangle is made relative to the group, its center is rotated back by the
		/// group rotation, divided by the scale and mirrored for flips. Example: group width 200
		/// with child extents 100 gives scale 2; a relative x of 40 and width 60 give center 70,
		/// new width 30, left 70/2 - 15 = 20, so the offset becomes childOffset.X + 20 with extent
		/// 30.
		/// </summary>
		internal void Resize(Shape child, Rectangle resizeRectangle, bool applyDisplayFormulas)
		{
			WorksheetDrawing worksheetDrawing = this.WorksheetDrawing;
			Worksheet worksheet = worksheetDrawing.Worksheet;
			Rectangle groupRect;
			if (worksheet.Type == _WorksheetType.Chart)
			{
				groupRect = worksheetDrawing.GetShapeRectInChartSheet(this, 1);
			}
			else
			{
				groupRect = worksheetDrawing.GetRectangleFromAnchorPoints(null, this, applyDisplayFormulas, true, 1d);
			}
			resizeRectangle.Offset(-groupRect.Location.X, -groupRect.Location.Y);
			ref Transform2D transform = ref child.ShapeProperties._transform2D;
			double rotation = Math.Round(transform.Rotation, MidpointRounding.AwayFromZero);
			double octant = GeometryHelper.ToPositiveDegree(rotation) / 45d;
			bool swapped = 1d <= octant && octant < 3d || 5d <= octant && octant < 7d;
			Point childExtents = this.ShapeProperties._transform2D._childExtents;
			double scaleX = childExtents.X == 0d ? 1d : groupRect.Width / childExtents.X;
			double scaleY = childExtents.Y == 0d ? 1d : groupRect.Height / childExtents.Y;
			// For a child rotated into the swapped octants, its own width runs along the group's y
			// axis, so the scales trade places.
			if (swapped)
			{
				double temp = scaleX;
				scaleX = scaleY;
				scaleY = temp;
			}
			Point center = new Point(resizeRectangle.X + resizeRectangle.Width / 2d, resizeRectangle.Y + resizeRectangle.Height / 2d);
			double width = resizeRectangle.Width / scaleX;
			double height = resizeRectangle.Height / scaleY;
			Point groupCenter = new Point(groupRect.Width / 2d, groupRect.Height / 2d);
			Point rotatedCenter = GeometryHelper.Rotate(groupCenter, center, -this.Rotation * Math.PI / 180d);
			double left = rotatedCenter.X / scaleX - width / 2d;
			double top = rotatedCenter.Y / scaleY - height / 2d;
			if (swapped)
			{
				left = rotatedCenter.X / scaleY - width / 2d;
				top = rotatedCenter.Y / scaleX - height / 2d;
			}
			Rectangle childRect = new Rectangle(left, top, left + width, top + height);
			// A flipped group mirrors the child across the group width in child units. Example:
			// width 200, scale 2 and right edge 50 give x = 100 - 50 = 50.
			if (HorizontalFlip)
			{
				if (swapped)
				{
					childRect.X = groupRect.Width / scaleY - childRect.Right;
				}
				else
				{
					childRect.X = groupRect.Width / scaleX - childRect.Right;
				}
			}
			if (VerticalFlip)
			{
				if (swapped)
				{
					childRect.Y = groupRect.Height / scaleX - childRect.Bottom;
				}
				else
				{
					childRect.Y = groupRect.Height / scaleY - childRect.Bottom;
				}
			}
			// The result is stored relative to the group's child origin, not to zero.
			transform._offset = this.ShapeProperties._transform2D._childOffset;
			transform._offset.Offset(childRect.X, childRect.Y);
			transform._extents.X = childRect.Width;
			transform._extents.Y = childRect.Height;
		}

		internal bool IsDirtyTransform
		{
			get
			{
				return this._isDirtyTransform;
			}
			// A change is passed to the parent group when the parent's flag differs, and so on
			// upward, so marking a child dirty marks every ancestor group, and clearing it clears
			// them too.
			set
			{
				if (this._isDirtyTransform != value)
				{
					this._isDirtyTransform = value;
					GroupShape parentGroup = Parent as GroupShape;
					if (parentGroup != null && value != parentGroup._isDirtyTransform)
					{
						parentGroup.IsDirtyTransform = value;
					}
				}
			}
		}

		/// <summary>
		/// Marks the group dirty and works on the group that FindTargetSelectedShape returns for
		/// this one. That group's current sheet rectangle becomes its offset and extents; this
		/// group's child frame is refitted and the result converted back into anchor points.
		/// Anchors are relative to the enclosing chart when the target's parent is a chart,
		/// otherwise to the worksheet; the root's layout is invalidated last.
		/// </summary>
		internal void RecalculateAnchorPoint(bool updateChildren = false, bool applyDisplayFormulas = false, bool fitBounds = true)
		{
			IsDirtyTransform = true;
			GroupShape targetGroup = this.WorksheetDrawing.FindTargetSelectedShape(this) as GroupShape;
			WorksheetDrawing worksheetDrawing = this.WorksheetDrawing;
			Worksheet worksheet = worksheetDrawing.Worksheet;
			Rectangle rect;
			if (worksheet.Type == _WorksheetType.Chart)
			{
				rect = worksheetDrawing.GetShapeRectInChartSheet(targetGroup, 1);
			}
			else
			{
				rect = this.WorksheetDrawing.GetRectangleFromAnchorPoints(null, targetGroup, applyDisplayFormulas, true, 1d);
			}
			ref Transform2D transform = ref targetGroup.ShapeProperties._transform2D;
			transform._offset.x = rect.X;
			transform._offset.y = rect.Y;
			transform._extents.x = rect.Width;
			transform._extents.y = rect.Height;
			UpdateChildTransform(updateChildren);
			// The rectangle is rebuilt from the refitted transform, since UpdateChildTransform may
			// have moved and resized the group.
			rect = new Rectangle(transform._offset.X, transform._offset.Y, transform._offset.X + transform._extents.X, transform._offset.Y + transform._extents.Y);
			double rotation = targetGroup.Rotation;
			// As in Move, a single flip mirrors the rotation before the octant test.
			if (targetGroup.HorizontalFlip ^ targetGroup.VerticalFlip)
			{
				rotation = 360d - rotation;
			}
			double octant = GeometryHelper.ToPositiveDegree(rotation) / 45d;
			bool swapped = 1d <= octant && octant < 3d || 5d <= octant && octant < 7d;
			if (applyDisplayFormulas)
			{
				// When swapped, the rectangle is turned 90 degrees, halved horizontally, and
				// turned back, so the halving falls on the on-screen width. Example: a 100x40 box
				// at 90 degrees is 40 wide on screen, and that 40 is what gets halved.
				if (swapped)
				{
					GeometryHelper.Rotate90(ref rect);
				}
				rect.Scale(0.5, 1d);
				if (swapped)
				{
					GeometryHelper.Rotate90(ref rect);
				}
			}
			worksheetDrawing.CorrectDrawingObjectRectangle(targetGroup, ref rect);
			ChartObject chart = targetGroup.Parent as ChartObject;
			if (chart != null)
			{
				Rectangle chartRect;
				if (worksheet.Type == _WorksheetType.Chart)
				{
					double width, height;
					worksheetDrawing.GetBoundsForChartSheet(1d, out width, out height);
					chartRect = new Rectangle(0d, 0d, width, height);
				}
				else
				{
					chartRect = this.WorksheetDrawing.GetRectangleFromAnchorPoints(null, chart, false, true, 1d);
				}
				// Chart-relative coordinates; with fitBounds the rectangle is also clipped to the
				// chart area at the origin.
				rect.Offset(-chartRect.X, -chartRect.Y);
				if (fitBounds)
				{
					chartRect.Location = default(Point);
					rect = Rectangle.Intersect(rect, chartRect);
				}
				chart.UpdateDrawingObjectAnchorPoints((Shape)targetGroup, ref rect, false, fitBounds);
			}
			else
			{
				worksheetDrawing.UpdateDrawingObjectAnchorPoints(targetGroup, ref rect);
			}
			worksheetDrawing.InvalidateLayout((DrawingObject)Root, true, false, true);
		}

		/// <summary>
		/// Refits the child frame to the bounding box of the children while keeping the group's
		/// scale, then moves the offset so the group center shifts through its rotation and flips.
		/// Example: scale 2, old child origin 0, new minX 10 adds 20 to the offset. Forced calls
		/// refit nested groups first; unforced calls refit the parent group afterwards.
		/// </summary>
		private void UpdateChildTransform(bool force = false)
		{
			ref Transform2D transform = ref this.ShapeProperties._transform2D;
			// A clean group is left unchanged unless the refit is forced.
			if (!this._isDirtyTransform && !force)
			{
				return;
			}
			int count = _childShapes._size;
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			Shape[] children = _childShapes._innerArray;
			for (int i = 0; i < count; i++)
			{
				if (force)
				{
					GroupShape childGroup = children[i] as GroupShape;
					if (childGroup != null)
					{
						childGroup.UpdateChildTransform(true);
					}
				}
				ref Transform2D childTransform = ref children[i].ShapeProperties._transform2D;
				Rectangle childRect = new Rectangle(childTransform._offset.X, childTransform._offset.Y, childTransform._offset.X + childTransform._extents.X, childTransform._offset.Y + childTransform._extents.Y);
				this.WorksheetDrawing.CorrectDrawingObjectRectangle(children[i], ref childRect);
				if (minX > childRect.X)
				{
					minX = childRect.X;
				}
				if (minY > childRect.Y)
				{
					minY = childRect.Y;
				}
				if (maxX < childRect.Right)
				{
					maxX = childRect.Right;
				}
				if (maxY < childRect.Bottom)
				{
					maxY = childRect.Bottom;
				}
			}
			double scaleX = transform._extents.x / transform._childExtents.x;
			double scaleY = transform._extents.y / transform._childExtents.y;
			Point oldCenter = new Point(transform._offset.x + transform._extents.x / 2d, transform._offset.y + transform._extents.y / 2d);
			transform._offset.x += (minX - transform._childOffset.x) * scaleX;
			transform._offset.y += (minY - transform._childOffset.y) * scaleY;
			transform._childOffset.x = minX;
			transform._childOffset.y = minY;
			transform._childExtents.x = maxX - minX;
			transform._childExtents.y = maxY - minY;
			transform._extents.x = transform._childExtents.x * scaleX;
			transform._extents.y = transform._childExtents.y * scaleY;
			Point newCenter = new Point(transform._offset.x + transform._extents.x / 2d, transform._offset.y + transform._extents.y / 2d);
			// The center shift is measured in the unrotated frame, sign-adjusted for flips and
			// rotated by the group rotation, so the new offset keeps the children where they
			// appeared before.
			double signX = transform._flipH ? -1 : 1;
			double signY = transform._flipV ? -1 : 1;
			Point delta = new Point((newCenter.X - oldCenter.X) * signX, (newCenter.Y - oldCenter.Y) * signY);
			Point rotatedDelta = GeometryHelper.Rotate(new Point(0d, 0d), delta, transform.Rotation * Math.PI / 180d);
			transform._offset.x = oldCenter.X + rotatedDelta.X - transform._extents.x / 2d;
			transform._offset.y = oldCenter.Y + rotatedDelta.Y - transform._extents.y / 2d;
			if (!force && _parent != null)
			{
				GroupShape parentGroup = _parent as GroupShape;
				if (parentGroup != null)
				{
					parentGroup.UpdateChildTransform(false);
				}
			}
			// Cleared directly rather than through IsDirtyTransform, so ancestors are not changed
			// by this step.
			this._isDirtyTransform = false;
		}

		internal override void Import(XmlReader reader, PackagePart packagePart, ImportContext context, Worksheet worksheet)
		{
			// Children are added during import without refreshing the rotation handle; it is
			// computed once here after all are read.
			base.Import(reader, packagePart, context, worksheet);
			UpdateShowRotatable();
		}

		/// <summary>
		/// Dispatches on the element name. A nested group that ends up empty and a graphic frame
		/// with no graphic object are dropped. AlternateContent may produce no shape and is then
		/// skipped, and any other element is read past.
		/// </summary>
		private protected override void ImportElement(XmlReader reader, PackagePart packagePart, ImportContext context, Worksheet worksheet)
		{
			Shape shape;
			switch (reader.LocalName)
			{
				case "grpSpPr":
					this.ShapeProperties.Import(reader, packagePart, context, this);
					return;
				case "sp":
					shape = new Shape((ShapeProperties)null);
					shape.Import(reader, packagePart, context, worksheet);
					Add(shape, false, -1, true);
					return;
				case "grpSp":
					GroupShape group = new GroupShape();
					group.Import(reader, packagePart, context, worksheet);
					if (group._childShapes._size <= 0)
					{
						break;
					}
					Add(group, false, -1, true);
					return;
				case "graphicFrame":
					GraphicFrame frame = new GraphicFrame((ShapeProperties)null);
					frame.Import(reader, packagePart, context, worksheet);
					if (frame.GraphicObject == null)
					{
						break;
					}
					Add(frame, false, -1, true);
					return;
				case "cxnSp":
					ConnectionShape connection = new ConnectionShape();
					connection.Import(reader, packagePart, context, worksheet);
					Add(connection, false, -1, true);
					return;
				case "pic":
					Picture picture = new Picture();
					picture.Import(reader, packagePart, context, worksheet);
					Add(picture, false, -1, true);
					return;
				case "AlternateContent":
					shape = DrawingReader.ReadAlternateContent(reader, packagePart, context, worksheet);
					if (shape == null)
					{
						break;
					}
					Add(shape, false, -1, true);
					return;
				default:
					OpenXmlHelper.IgnoreReadingElement(reader);
					break;
			}
		}

		/// <summary>
		/// Writes grpSp: nvGrpSpPr with the cNvPr data and a cNvGrpSpPr that holds locks only when
		/// any are set, then grpSpPr from the given properties, then each child in list order. rId
		/// is threaded by ref through every child.
		/// </summary>
		internal override void ExportCore(XmlWriter writer, PackagePart packagePart, ExportContext context, ref int rId, ShapeProperties shapeProperties, bool isRootShape, string drawingPrefix)
		{
			writer.WriteStartElement(drawingPrefix, "grpSp", null);
			writer.WriteStartElement(drawingPrefix, "nvGrpSpPr", null);
			_cNvPr.Export(writer, packagePart, this, ref rId, drawingPrefix);
			writer.WriteStartElement(drawingPrefix, "cNvGrpSpPr", null);
			if (_locks != 0)
			{
				ExportLocks(writer, "grpSpLocks", _locks);
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
			shapeProperties.Export(writer, packagePart, context, ref rId, this, isRootShape, "grpSpPr", drawingPrefix);
			Shape[] children = _childShapes._innerArray;
			for (int i = 0, count = _childShapes._size; i < count; i++)
			{
				Shape child = children[i];
				// Form controls are wrapped in an AlternateContent block around their own output.
				bool isFormControl = child.Type == ShapeType.FormControl;
				if (isFormControl)
				{
					OpenXmlHelper.WriteStartAlternateContent(writer);
				}
				child.ExportCore(writer, packagePart, context, ref rId, child.ShapeProperties, false, drawingPrefix);
				if (isFormControl)
				{
					OpenXmlHelper.WriteEndAlternateContent(writer);
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Nested groups recurse with updateAdjustments true and applyShowFormulas false, whatever
		/// values this call received. For a leaf, each connector whose selection target differs
		/// from this group's and that is connected at either end is laid out again; connectors
		/// sharing the target are left as they are.
		/// </summary>
		public override void AutoLayoutConnectors(bool checkDifferenceRoot, bool updateAdjustments, bool applyShowFormulas = false)
		{
			Shape target = this.WorksheetDrawing.FindTargetSelectedShape(this);
			for (int count = _childShapes.Length, i = 0; i < count; i++)
			{
				Shape child = _childShapes._innerArray[i];
				if (child is GroupShape)
				{
					child.AutoLayoutConnectors(checkDifferenceRoot, true, false);
				}
				else if (child._connectors._size > 0)
				{
					for (int j = 0; j < child._connectors._size; j++)
					{
						ConnectionShape connector = child._connectors._innerArray[j];
						if ((object)this.WorksheetDrawing.FindTargetSelectedShape(connector) != (object)target)
						{
							if (connector.IsBeginConnected() || connector.IsEndConnected())
							{
								connector.AutoLayout(updateAdjustments, applyShowFormulas, true, true, (WorksheetDrawing)null);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// If a shape is being edited, editing stops before the flip and restarts afterwards on the
		/// same shape with the same selected path and node.
		/// </summary>
		void IShapeBase.Flip(bool vertical)
		{
			Shape editingShape = IsEditing ? this.WorksheetDrawing.ShapeEditingData.Shape : null;
			int pathIndex = -1;
			int nodeIndex = -1;
			if (editingShape != null)
			{
				pathIndex = this.WorksheetDrawing.ShapeEditingData.SelectedPathIndex;
				nodeIndex = this.WorksheetDrawing.ShapeEditingData.SelectedNodeIndex;
				this.WorksheetDrawing.StopEditingShape();
			}
			Flip(vertical);
			if (editingShape != null)
			{
				this.WorksheetDrawing.StartEditingShape(editingShape, pathIndex, nodeIndex);
			}
		}

		/// <summary>
		/// Children are tested from last to first, each with coordinates local to its own
		/// rectangle, and the first result that is not -1 is returned. Only when no child is hit is
		/// the group's own visual tested, and then the result is a hit on the group or Transparent.
		/// </summary>
		public override HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
		{
			int count = _childShapes._size;
			Shape[] children = _childShapes._innerArray;
			for (int i = count - 1; i >= 0; i--)
			{
				Shape child = children[i];
				if (child.Visible)
				{
					Rectangle childRect = ((DrawingObject)this).CalculateRect(context, child, rect, 1d);
					Point location = new Point(x - childRect.X, y - childRect.Y);
					childRect.Location = default(Point);
					HitTestInfo info = child.HitTest(context, location.X, location.Y, childRect, zoomFactor);
					if (info.HitTest != -1)
					{
						return info;
					}
				}
			}
			RevertMouseLocation(ref x, ref y, rect);
			if (VisualElement != null && VisualElement.HitTest(x, y, this, rect))
			{
				return new HitTestInfo(1, (DrawingObject)this);
			}
			return HitTestInfo.Transparent;
		}

		/// <summary>
		/// Checks direct children only.
		/// </summary>
		public bool ContainsSelectedChild()
		{
			int count = _childShapes._size;
			Shape[] children = _childShapes._innerArray;
			for (int i = 0; i < count; i++)
			{
				if (children[i].Selected)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns null rather than an empty array when nothing is selected.
		/// </summary>
		public Shape[] GetSelectedChilds()
		{
			SelectionBuffer buffer;
			buffer.SelectedShapes = new DynamicArray<Shape>(0);
			CollectSelectedChildren(this, ref buffer);
			if (buffer.SelectedShapes._size != 0)
			{
				return buffer.SelectedShapes.ToArray();
			}
			return null;
		}

		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			// Each direct child's hidden flag and VisibleCore are set to match, rather than its
			// Visible property.
			set
			{
				base.Visible = value;
				Shape[] children = _childShapes._innerArray;
				if (children != null)
				{
					for (int i = 0, count = _childShapes._size; i < count; i++)
					{
						children[i]._cNvPr._hidden = !value;
						children[i].VisibleCore = value;
					}
				}
			}
		}

		bool IDrawingObject.Visible
		{
			get
			{
				return Visible;
			}
			// Repeating the current value does nothing; the UI is notified before hiding and after
			// showing, so both states are refreshed.
			set
			{
				if (Visible != value)
				{
					if (!value)
					{
						NotifyUI(false, true, true);
					}
					Visible = value;
					if (value)
					{
						NotifyUI(true, true, true);
					}
				}
			}
		}

		/// <summary>
		/// Alignment works on the direct children as a range.
		/// </summary>
		void IShapeRange.Align(AlignCommand command)
		{
			ShapeRangeImpl.AlignInternal(command, _childShapes.ToArray());
		}

		void IShapeRange.Distribute(bool horizontally)
		{
			ShapeRangeImpl.DistributeInternal(horizontally, _childShapes.ToArray());
		}

		/// <summary>
		/// A group is already grouped, so grouping or regrouping it returns the same object.
		/// </summary>
		IGroupShape IShapeRange.Group(bool notifyUI)
		{
			return this;
		}

		IShapeRange IShapeRange.Regroup(bool notifyUI)
		{
			return this;
		}

		/// <summary>
		/// Duplicates the group with group-box detection on and returns the copy as a range.
		/// </summary>
		IShapeRange IShapeRange.Duplicate()
		{
			return (IShapeRange)DuplicateCore(true);
		}

		/// <summary>
		/// A nested group never shows its own rotation handle.
		/// </summary>
		public override bool ShowRotation
		{
			get
			{
				return _showRotation && !(_parent is GroupShape);
			}
		}

		/// <summary>
		/// Rotation is always allowed; the setter ignores its value.
		/// </summary>
		public override bool CanRotate
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		bool IDrawingObject.Locked
		{
			get
			{
				return base.Locked;
			}
			// Locking is pushed down to every direct child, and nested groups pass it further
			// through their own Locked.
			set
			{
				base.Locked = value;
				int count = _childShapes._size;
				Shape[] children = _childShapes._innerArray;
				for (int i = 0; i < count; i++)
				{
					children[i].Locked = value;
				}
			}
		}

		/// <summary>
		/// Depth-first: nested groups refresh first, and the first nested group or leaf that blocks
		/// rotation sets the flag false and ends the scan.
		/// </summary>
		internal void UpdateShowRotatable()
		{
			int count = _childShapes._size;
			Shape[] children = _childShapes._innerArray;
			for (int i = 0; i < count; i++)
			{
				Shape child = children[i];
				GroupShape group = child as GroupShape;
				if (group != null)
				{
					group.UpdateShowRotatable();
					if (!group._showRotation)
					{
						_showRotation = false;
						return;
					}
				}
				else if (!child.CanRotate)
				{
					_showRotation = false;
					return;
				}
			}
			_showRotation = true;
		}

		protected internal override void PaintCore(Workbook workbook, IDrawingContext drawingContext, Rectangle rect)
		{
			PaintGroup(workbook, drawingContext, rect, true);
		}

		/// <summary>
		/// While not printing or measuring, with a child taking part in an edit: during resize,
		/// rotate or handle adjustment the visual is drawn only for a group that has a parent, and
		/// during a move it is not drawn. Every other case draws it.
		/// </summary>
		private bool ShouldDrawVisual(IDrawingContext drawingContext)
		{
			if (!drawingContext.IsPrinting && !drawingContext.IsMeasuring)
			{
				ShapeEditingData editingData = this.WorksheetDrawing.ShapeEditingData;
				if (editingData != null && ContainsProcessingChild())
				{
					ShapeEditingData.ShapeEditingType editingType = editingData.EditingType;
					if (editingType == ShapeEditingData.ShapeEditingType.ShapeResize || editingType == ShapeEditingData.ShapeEditingType.ShapeRotate || editingType == ShapeEditingData.ShapeEditingType.ShapeAdjustHandles)
					{
						return _parent != null;
					}
					if (editingType == ShapeEditingData.ShapeEditingType.ShapeMove)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// A concrete group brush is published on the drawing context as an InheritedBrush bounded
		/// to the group, so children filled with Brush.Group can draw with it. The previous brush
		/// is restored at the end, so nested groups each publish their own and then restore the
		/// outer one.
		/// </summary>
		private void PaintGroup(Workbook workbook, IDrawingContext drawingContext, Rectangle rect, bool paintChildren)
		{
			Brush oldGroupBrush = drawingContext.GroupBrush;
			Brush brush = Brush;
			if (brush != null && (object)brush != (object)Brush.Group)
			{
				InheritedBrush inheritedBrush = new InheritedBrush();
				inheritedBrush.Brush = brush;
				inheritedBrush.Bounds = rect;
				drawingContext.GroupBrush = inheritedBrush;
			}
			if (ShouldDrawVisual(drawingContext))
			{
				IVisualShape visualShape = GetOrDrawShape(workbook, drawingContext, rect.Size);
				visualShape.Bounds = rect;
				if (visualShape != null)
				{
					drawingContext.DrawEffects(visualShape, rect);
					// The context may veto painting the children after the group's visual is
					// drawn.
					paintChildren = paintChildren && drawingContext.ShouldPaintChildren(visualShape);
				}
			}
			if (paintChildren)
			{
				for (int i = 0; i < _childShapes.Length; i++)
				{
					Shape child = _childShapes._innerArray[i];
					ShapeEditingData editingData = this.WorksheetDrawing.ShapeEditingData;
					if (editingData != null)
					{
						// Children taking part in a move, resize, rotate or handle adjustment are
						// skipped here.
						if (editingData.EditingType == ShapeEditingData.ShapeEditingType.ShapeMove || editingData.EditingType == ShapeEditingData.ShapeEditingType.ShapeResize || editingData.EditingType == ShapeEditingData.ShapeEditingType.ShapeRotate || editingData.EditingType == ShapeEditingData.ShapeEditingType.ShapeAdjustHandles)
						{
							if (editingData.ProcessingShapes._size > 0)
							{
								if (editingData.ProcessingShapes.Contains(child))
								{
									continue;
								}
							}
						}
					}
					// While cropping a picture, the source image is skipped in state 1 and the
					// shape being edited in state 2; other children paint if visible and, when
					// printing, only if marked for print.
					if (editingData == null || editingData.EditingType != ShapeEditingData.ShapeEditingType.CroppingPicture || (editingData.ProcessingState != 1 || (object)child != (object)editingData.SourceImage) && (editingData.ProcessingState != 2 || (object)child != (object)editingData.Shape))
					{
						if (child.Visible)
						{
							if (child.PrintObject || !drawingContext.IsPrinting)
							{
								Rectangle childRect = ((DrawingObject)this).CalculateRect(drawingContext, child, rect, 1d);
								this.WorksheetDrawing.RefinePaintingRectangle(child, ref childRect);
								child.PaintCore(workbook, drawingContext, childRect);
							}
						}
					}
				}
			}
			drawingContext.GroupBrush = oldGroupBrush;
		}

		/// <summary>
		/// Searches nested groups recursively for any shape listed in the editing data's processing
		/// shapes.
		/// </summary>
		private bool ContainsProcessingChild()
		{
			ShapeEditingData editingData = this.WorksheetDrawing.ShapeEditingData;
			if (editingData == null)
			{
				return false;
			}
			for (int i = 0; i < _childShapes.Length; i++)
			{
				Shape child = _childShapes._innerArray[i];
				GroupShape group = child as GroupShape;
				if (group != null && group.ContainsProcessingChild())
				{
					return true;
				}
				if (editingData.ProcessingShapes._size > 0)
				{
					if (editingData.ProcessingShapes.Contains(child))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Walks up the parent chain from the shape's parent; true only when this group is found,
		/// so the group itself does not count as its own descendant.
		/// </summary>
		internal bool IsdescendentShape(Shape shape)
		{
			DrawingObject current = shape._parent;
			for (; current != null && (object)current != (object)this; current = current._parent)
			{
			}
			return (object)current == (object)this;
		}

		/// <summary>
		/// Point editing applies only when the selection within this group is a single non-group
		/// shape, and then that shape decides.
		/// </summary>
		public override bool CanEditPoints
		{
			get
			{
				Shape selected = GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.GetUniqueSelectedShape(this);
				if (selected == null || selected is GroupShape)
				{
					return false;
				}
				return selected.CanEditPoints;
			}
		}

		/// <summary>
		/// True only when GetUniqueSelectedShape returns a shape that is not a group.
		/// </summary>
		public override bool? CanEditText
		{
			get
			{
				Shape selected = GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.GetUniqueSelectedShape(this);
				return new bool?(selected != null && !(selected is GroupShape));
			}
		}

		private protected override bool IsContainer()
		{
			return true;
		}

		public override bool AutoSize
		{
			get
			{
				return base.AutoSize;
			}
			// The value goes only to the children; the group's own base AutoSize is not set.
			internal set
			{
				for (int i = 0; i < _childShapes._size; i++)
				{
					_childShapes._innerArray[i].AutoSize = value;
				}
			}
		}

		/// <summary>
		/// Counts direct children, as the ICompositeShape indexer does.
		/// </summary>
		int ICompositeShape.Count
		{
			get
			{
				return _childShapes._size;
			}
		}

		IShape ICompositeShape.this[int index]
		{
			get
			{
				return _childShapes._innerArray[index];
			}
		}

		/// <summary>
		/// Goes through AddChild, so the shape gets names and ids from this group's drawing before
		/// insertion.
		/// </summary>
		void ICompositeShape.Add(IShape shape, int index)
		{
			AddChild((Shape)shape, index);
		}

		public override bool IsSupportedFormula()
		{
			return false;
		}

		/// <summary>
		/// Paints the group's own visual and brush setup without painting the children.
		/// </summary>
		void ICompositeShape.Paint(Workbook workbook, IDrawingContext drawingContext, Rectangle rect)
		{
			PaintGroup(workbook, drawingContext, rect, false);
		}

		void ICompositeShape.Resize(Shape child, Rectangle resizeRectangle, bool applyDisplayFormulas)
		{
			Resize(child, resizeRectangle, applyDisplayFormulas);
		}

		void ICompositeShape.Move(IShape shape, double horizontal, double vertical, bool displayFormulas)
		{
			Move((Shape)shape, horizontal, vertical, displayFormulas);
		}

		string ICompositeShape.Name
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// Deselects each direct child without notifying beyond the passed flag.
		/// </summary>
		void ICompositeShape.Deselect(bool all, bool notifyUI)
		{
			int count = _childShapes._size;
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					_childShapes._innerArray[i].Deselect(false, notifyUI);
				}
			}
		}

		void ICompositeShape.Select(IShape shape)
		{
			Select((Shape)shape);
		}

		/// <summary>
		/// A selected composite that has a selected child is descended into instead of being
		/// collected; otherwise the selected shape itself is added. Example: with G selected and
		/// its child B selected, the result holds B, not G.
		/// </summary>
		private static void CollectSelectedChildren(ICompositeShape grpShape, ref SelectionBuffer buffer)
		{
			for (int count = grpShape.Count, i = 0; i < count; i++)
			{
				if (grpShape[i].Selected)
				{
					ICompositeShape composite = grpShape[i] as ICompositeShape;
					if (composite != null)
					{
						if (composite.ContainsSelectedChild())
						{
							CollectSelectedChildren(composite, ref buffer);
						}
						else
						{
							buffer.SelectedShapes.Add((Shape)composite);
						}
					}
					else
					{
						buffer.SelectedShapes.Add((Shape)grpShape[i]);
					}
				}
			}
		}

		/// <summary>
		/// Wraps the growable array so CollectSelectedChildren can pass it down by ref.
		/// </summary>
		private struct SelectionBuffer
		{
			public DynamicArray<Shape> SelectedShapes;
		}
	}
}
