/*
 * Models a report container as a rectangular block of worksheet cells that holds child rendering
 * areas, and lets that block be repeated below or to the right as a chain of siblings sharing one
 * list. Children added through Children get this area as their parent. Adding a child container
 * sets HasSubContainers and can resize the range to RowHeight and ColumnWidth, which then span the
 * children and their sibling chains. Duplication copies the range at an offset and duplicates
 * every child recursively. Shift moves the range and, when asked, each child and its later
 * siblings, unmerging before the move and merging again after it.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections;
using System.Collections.Generic;
using Gcef.Data.ExpressionInfo;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas
{
	class ContainerRenderingArea : ComponentRenderingArea
	{
		/// <summary>
		/// Holds a RenderingAreaCollection, so adds made through the Children interface run the
		/// collection's parent and resize logic, while calls on this List-typed field itself go to
		/// plain List methods.
		/// </summary>
		readonly List<ComponentRenderingArea> _children;
		ContainerRenderingArea _nextSibling;
		/// <summary>
		/// One list shared by every area in a chain, so appending on any member is seen by all of
		/// them.
		/// </summary>
		List<ComponentRenderingArea> _siblingsChain;
		private readonly bool _resizeRangeIfChildren;
		/// <summary>
		/// Caches NeedsShiftAdjacentStyles after its first read; null means not yet computed.
		/// </summary>
		private bool? _shiftOuterStyles;

		internal ContainerRenderingArea(string name, ExcelGenerator.Range range)
			: this(name, range, true)
		{
		}

		protected ContainerRenderingArea(string name, ExcelGenerator.Range range, bool resizeRangeIfChildren)
			: base(name, range)
		{
			_children = new RenderingAreaCollection(this);
			_resizeRangeIfChildren = resizeRangeIfChildren;
		}

		/// <summary>
		/// Builds one child area for each report item. Null items are skipped, and so are items for
		/// which the context returns no area. The name is empty when the container is not a
		/// ReportItem.
		/// </summary>
		internal ContainerRenderingArea(IRdlContainer container, ExcelRenderingContext context, ExcelGenerator.Range range)
			: this(container is ReportItem ? context.GetName(container as ReportItem) : string.Empty, range)
		{
			foreach (PageReportModel.ReportItem reportItem in container.ReportItems)
			{
				if (reportItem == null) continue;
				var childRndArea = context.CreateRenderingArea(reportItem, range);
				if (childRndArea != null) Children.Add(childRndArea);
			}
		}

		#region Children

		internal IList<ComponentRenderingArea> Children
		{
			get { return _children; }
		}

		/// <summary>
		/// Builds a new list on each read, putting each child container's whole sibling chain in
		/// that child's place; other children are added as they are.
		/// </summary>
		internal IList<ComponentRenderingArea> ChildrenWithSiblings
		{
			get
			{
				var childrenWithSiblings = new List<ComponentRenderingArea>();
				foreach (ComponentRenderingArea child in _children)
				{
					var childContainer = child as ContainerRenderingArea;
					if (childContainer == null)
						childrenWithSiblings.Add(child);
					else
						childrenWithSiblings.AddRange(childContainer.SiblingsChain);
				}
				return childrenWithSiblings;
			}
		}

		#endregion

		#region SiblingsChain

		internal List<ComponentRenderingArea> SiblingsChain
		{
			get
			{
				// Created on first read with this area as its only member, so a container that was
				// never repeated forms a chain of one.
				if (_siblingsChain == null)
				{
					_siblingsChain = new List<ComponentRenderingArea>();
					_siblingsChain.Add(this);
				}

				return _siblingsChain;
			}
			set { _siblingsChain = value; }
		}

		/// <summary>
		/// Null sorts before any area, and then areas are ordered by row and then by column; for
		/// example (row 3, col 5) comes before (row 4, col 1).
		/// </summary>
		private static int CompareComponentRenderingAreasByLocation(ComponentRenderingArea x, ComponentRenderingArea y)
		{
			if (x == null)
			{
				if (y == null)
					return 0;
				else
					return -1;
			}
			else
			{
				if (y == null)
					return 1;
			}
			int retval = x.RowNumber.CompareTo(y.RowNumber);
			if (retval != 0)
				return retval;
			return x.ColumnNumber.CompareTo(y.ColumnNumber);
		}
		#endregion

		#region Create

		/// <summary>
		/// Each child is copied with the same row and column offsets, and is added through Children
		/// so its Parent becomes the new container.
		/// </summary>
		internal override ComponentRenderingArea CreateDuplicateRenderingArea(int offsetRow, int offsetColumn)
		{
			var newContainer = CreateDuplicate(Range.Copy(offsetRow, offsetColumn));
			foreach (var rndArea in _children)
				newContainer.Children.Add(rndArea.CreateDuplicateRenderingArea(offsetRow, offsetColumn));
			return newContainer;
		}

		internal void CreateSiblingBelow(ExcelRenderingContext context)
		{
			CreateSiblingBelow(context, true, true);
		}

		/// <summary>
		/// Asks each container ancestor in turn; with no container ancestor the answer is false.
		/// </summary>
		protected virtual bool CanGrowWithoutPushing(int origin, int distance)
		{
			var parent = Parent as ContainerRenderingArea;
			if (parent != null)
				return parent.CanGrowWithoutPushing(origin, distance);
			return false;
		}

		/// <summary>
		/// Pushes neighbours down by this area's height first so the copy has free rows. Row
		/// heights are shifted only when requested and no ancestor can grow without pushing.
		/// Children are copied one block height lower, and the copy then joins and shares the
		/// chain. NextSibling keeps only the newest copy made from this area.
		/// </summary>
		internal void CreateSiblingBelow(ExcelRenderingContext context, bool pushAdjacentRenderingAreas, bool shiftRowHeights)
		{
			if (pushAdjacentRenderingAreas)
				PushDown(this, context, Range.RowsHeight);
			var deltaRange = Range.DuplicateBelow(shiftRowHeights && !CanGrowWithoutPushing(Range.RowNumber + Range.RowsHeight, Range.RowsHeight));
			_nextSibling = CreateDuplicate(deltaRange);
			foreach (ComponentRenderingArea child in Children)
				_nextSibling.Children.Add(child.CreateDuplicateRenderingArea(Range.RowsHeight, 0));
			SiblingsChain.Add(_nextSibling);
			_nextSibling.SiblingsChain = SiblingsChain;
		}

		/// <summary>
		/// Does the same as CreateSiblingBelow but to the right, always pushing neighbours and
		/// offsetting children by the column width.
		/// </summary>
		internal void CreateSiblingRight(ExcelRenderingContext context)
		{
			PushRight(this, context, Range.ColumnWidth);
			var deltaRange = Range.DuplicateRight(NeedsShiftAdjacentStyles);
			_nextSibling = CreateDuplicate(deltaRange);
			foreach (ComponentRenderingArea child in Children)
				_nextSibling.Children.Add(child.CreateDuplicateRenderingArea(0, Range.ColumnWidth));
			SiblingsChain.Add(_nextSibling);
			_nextSibling.SiblingsChain = SiblingsChain;
		}

		/// <summary>
		/// Subclasses override this to keep their own type. The copy gets the same Parent but is
		/// not added to that parent's Children.
		/// </summary>
		internal virtual ContainerRenderingArea CreateDuplicate(ExcelGenerator.Range range)
		{
			return new ContainerRenderingArea(Name, range) { Parent = Parent };
		}

		internal ContainerRenderingArea NextSibling
		{
			get { return _nextSibling; }
		}

		/// <summary>
		/// Taken from the nearest container ancestor and false at the top; the result is computed
		/// once and cached.
		/// </summary>
		protected virtual bool NeedsShiftAdjacentStyles
		{
			get
			{
				if (!_shiftOuterStyles.HasValue)
				{
					var parent = Parent as ContainerRenderingArea;
					_shiftOuterStyles = parent != null && parent.NeedsShiftAdjacentStyles;
				}
				return _shiftOuterStyles.Value;
			}
		}

		#endregion

		/// <summary>
		/// The range is unmerged before it moves and merged again at its new position. Children are
		/// sorted by location and then visited from last to first; for each child container, its
		/// later siblings are shifted from the end of the chain back, before the child itself. The
		/// sort leaves _children permanently in location order.
		/// </summary>
		internal override void Shift(int rowOffset, int columnOffset, bool shiftChildren, bool moveContents)
		{
			bool mergedState = Range.Merged;
			if (mergedState)
				Range.UnMerge();
			if (moveContents)
			{
				Range = Range.Copy(rowOffset, columnOffset);
				if (shiftChildren)
				{
					_children.Sort(CompareComponentRenderingAreasByLocation);
					for (int index = _children.Count - 1; index >= 0; index--)
					{
						if (_children[index] is ContainerRenderingArea)
						{
							ContainerRenderingArea containerRenderingArea = ((ContainerRenderingArea)_children[index]).NextSibling;
							Stack<ContainerRenderingArea> siblings = new Stack<ContainerRenderingArea>();
							while (containerRenderingArea != null)
							{
								siblings.Push(containerRenderingArea);
								containerRenderingArea = containerRenderingArea.NextSibling;
							}
							while (siblings.Count > 0)
							{
								ContainerRenderingArea sibling = siblings.Pop();
								sibling.Shift(rowOffset, columnOffset, shiftChildren, moveContents);
							}
						}
						_children[index].Shift(rowOffset, columnOffset, shiftChildren, moveContents);
					}
				}
			}
			if (mergedState)
				Range.Merge();
		}

		internal override void MergeDown(int count)
		{
			Range.MergeDown(count);
		}

		internal override void MergeRight(int count)
		{
			Range.MergeRight(count);
		}

		/// <summary>
		/// Without sub-containers this is the base height. Otherwise it is the lowest bottom edge
		/// among this area, its children and their siblings, minus its top row; for example, top
		/// row 5 with height 2 and a child at row 6 with height 4 gives 10 − 5 = 5.
		/// </summary>
		internal override int RowHeight
		{
			get
			{
				if (!HasSubContainers)
					return base.RowHeight;

				int maxRow = RowNumber + base.RowHeight;
				foreach (ComponentRenderingArea child in ChildrenWithSiblings)
				{
					maxRow = Math.Max(maxRow, child.RowNumber + child.RowHeight);
				}
				return maxRow - RowNumber;
			}
		}

		internal override int ColumnWidth
		{
			get
			{
				if (!HasSubContainers)
					return base.ColumnWidth;

				int maxCol = ColumnNumber + base.ColumnWidth;
				foreach (ComponentRenderingArea child in ChildrenWithSiblings)
				{
					maxCol = Math.Max(maxCol, child.ColumnNumber + child.ColumnWidth);
				}
				return maxCol - ColumnNumber;
			}
		}

		/// <summary>
		/// Children go first, then NextSibling, which carries the call along the rest of the chain,
		/// and finally this area itself.
		/// </summary>
		internal override void AdjustForRemovedRenderingArea(ComponentRenderingArea removedRenderingArea, bool shiftUp)
		{
			foreach (ComponentRenderingArea child in _children)
			{
				child.AdjustForRemovedRenderingArea(removedRenderingArea, shiftUp);
			}
			if (NextSibling != null)
			{
				NextSibling.AdjustForRemovedRenderingArea(removedRenderingArea, shiftUp);
			}
			base.AdjustForRemovedRenderingArea(removedRenderingArea, shiftUp);
		}

		/// <summary>
		/// Set by the collection when a container child is added and never cleared here; it
		/// switches RowHeight and ColumnWidth to their extent calculation.
		/// </summary>
		internal bool HasSubContainers { get; set; }

		private class RenderingAreaCollection : List<ComponentRenderingArea>, ICollection<ComponentRenderingArea>
		{
			private readonly ContainerRenderingArea _owner;

			internal RenderingAreaCollection(ContainerRenderingArea owner)
			{
				_owner = owner;
			}

			/// <summary>
			/// As an explicit interface member this runs only for calls made through ICollection or
			/// IList, such as Children.Add.
			/// </summary>
			void ICollection<ComponentRenderingArea>.Add(ComponentRenderingArea area)
			{
				Add(area);
				area.Parent = _owner;
				if (area is ContainerRenderingArea)
				{
					_owner.HasSubContainers = true;
					// Resizing is skipped for an empty range or when the owner was built with
					// resizing turned off. A merged owner is unmerged around ReSize, and the new
					// size comes from RowHeight and ColumnWidth, which now include the new child.
					if (_owner.Range != ExcelGenerator.Range.Empty && _owner._resizeRangeIfChildren)
					{
						bool mergedState = _owner.Merged;
						if (mergedState)
							_owner.UnMerge();
						_owner.ReSize(_owner.RowHeight, _owner.ColumnWidth);
						if (mergedState)
							_owner.Merge();
					}
				}
			}
		}
	}
}
