/*
 * Base node of the rendering-area tree: a named worksheet range with a link to its parent. Layout
 * operations such as shifting, resizing, merging, styling and deleting act on the range itself.
 * Push requests climb Parent links until an override, such as the body's, handles them. Delete
 * removes the cells and the node from the tree, then asks the body to close the gap in the areas
 * that remain.
 */
using System;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas
{
	internal class ComponentRenderingArea
	{
        private readonly string _name;
		private Range _range;

	    private ComponentRenderingArea _parent;

        internal ComponentRenderingArea(string name, Range range)
		{
			_name = name;
			_range = range;
		}

	    internal string Name { get { return _name; } }
	    
		/// <summary>
		/// Cell and Range return the same range; Cell is the name used when the area is treated as
		/// a single leaf cell.
		/// </summary>
		internal Range Cell { get { return _range; } }

		internal Range Range { get { return _range; } set { _range = value; } }

		internal int RowNumber { get { return _range.RowNumber; } }

		internal int ColumnNumber { get { return _range.ColumnNumber; } }

		internal virtual int RowHeight { get { return _range.RowsHeight; } }

		internal virtual int ColumnWidth { get { return _range.ColumnWidth; } }

		/// <summary>
		/// With moveContents the range's cells are moved, and without it they are copied to the
		/// offset position. shiftChildren is not used here and exists for overrides that also move
		/// children.
		/// </summary>
		internal virtual void Shift(int rowOffset, int columnOffset, bool shiftChildren, bool moveContents)
		{
			if (moveContents) _range = _range.MoveCells(rowOffset, columnOffset);
			else _range = _range.CopyCells(rowOffset, columnOffset);
		}

		/// <summary>
		/// These overloads default to copying (moveContents false), and the short form also asks
		/// overrides to shift children.
		/// </summary>
		internal void Shift(int rowOffset, int columnOffset, bool shiftChildren)
		{
			Shift(rowOffset, columnOffset, shiftChildren, false);
		}

		internal void Shift(int rowOffset, int columnOffset)
		{
			Shift(rowOffset, columnOffset, true);
		}

		/// <summary>
		/// The duplicate holds a copied range at the offset and keeps the name, but has no parent
		/// until one is assigned.
		/// </summary>
		internal virtual ComponentRenderingArea CreateDuplicateRenderingArea(int offsetRow, int offsetColumn)
		{
			return new ComponentRenderingArea(_name, _range.Copy(offsetRow, offsetColumn));
		}

		internal void ReSize(int rows, int columns)
		{
			// Resizing is skipped when the range already has the requested row height and column
			// width.
			if (!(Range.RowsHeight == rows && Range.ColumnWidth == columns))
			{
				Range.ReSize(rows, columns);
			}
		}

		/// <summary>
		/// No-op in the base, and only overrides merge anything.
		/// </summary>
		internal virtual void MergeDown(int count)
		{
		}

		internal virtual void MergeRight(int count)
		{
		}

		internal void Merge()
		{
			_range.Merge();
		}

		internal void UnMerge()
		{
			_range.UnMerge();
		}

		internal virtual void PushDown(ComponentRenderingArea originRenderingArea, ExcelRenderingContext context, int distance)
		{
			if (Parent != null)
				Parent.PushDown(originRenderingArea, context, distance);
		}

		internal virtual void PushRight(ComponentRenderingArea originRenderingArea, ExcelRenderingContext context, int distance)
		{
			if (Parent != null)
				Parent.PushRight(originRenderingArea, context, distance);
		}

		/// <summary>
		/// Order matters: the cells are deleted first, and the node is then removed from its
		/// parent, so it is no longer among the children when the body adjusts the remaining areas
		/// for the gap.
		/// </summary>
		internal void Delete(ExcelRenderingContext context, bool fillFromBottom)
		{
			Range.Delete(fillFromBottom);
			RemoveFromParent();
			context.Body.AdjustForRemovedRenderingArea(this, fillFromBottom);
		}

		internal void RemoveFromParent()
		{
			// A parent that is not a container, or a null parent, leaves the tree unchanged. The
			// Parent field itself is not cleared.
			ContainerRenderingArea containerRenderingArea = Parent as ContainerRenderingArea;
			if (containerRenderingArea != null)
			{
				containerRenderingArea.Children.Remove(this);
			}
		}

		internal virtual void AdjustForRemovedRenderingArea(ComponentRenderingArea removedRenderingArea, bool shiftUp)
		{
			// Only areas wholly past the removed block move, and they move by its size with
			// contents moved. For example, a removed area at row 5 with height 3 covers rows 5 to
			// 7, so an area at row 9 moves up 3 to row 6, while one at row 7 stays. The column
			// branch works the same way to the left.
			if (shiftUp)
			{
				if (RowNumber > removedRenderingArea.RowNumber + removedRenderingArea.RowHeight - 1)
					Shift(-removedRenderingArea.RowHeight, 0, false, true);
			}
			else
			{
				if (ColumnNumber > removedRenderingArea.ColumnNumber + removedRenderingArea.ColumnWidth - 1)
					Shift(0, -removedRenderingArea.ColumnWidth, false, true);
			}
		}

		internal bool Merged => Range.Merged;

	    internal ComponentRenderingArea Parent { get { return _parent; } set { _parent = value; } }

		internal void SetStyle(Style style)
		{
			_range.SetStyle(style);
		}

		internal void CopyColumnWidths(ComponentRenderingArea componentRenderingArea)
		{
			_range.CopyColumnWidths(componentRenderingArea.Range);
		}

		internal void CopyRowHeights(ComponentRenderingArea componentRenderingArea, bool shiftRowHeights)
		{
			_range.CopyRowHeights(componentRenderingArea.Range, shiftRowHeights);
		}

		internal void ShiftRowHeights(int count, bool down)
		{
			_range.ShiftRowHeights(count, down);
		}

		internal void Clear()
		{
			_range.Clear();
		}
	}
}
