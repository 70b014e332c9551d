/*
 * Holds a matrix group together with its heading area and stretches the heading to span the
 * group's members. The heading is looked up by name among this group's children on first use and
 * then cached. MergeHeader merges the heading right or down, grows the group if the heading
 * outgrows it, and fits a single heading child to the heading. For a downward merge it also moves
 * an aligned subtotal area.
 */
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator;
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas
{
	internal class MatrixGroupingRenderingArea : ContainerRenderingArea
	{
	    public MatrixGroupingRenderingArea(string name, Range range, string headingName)
			: base(name, range, false)
		{
			_headingName = headingName;
		}

	    public MatrixGroupingRenderingArea(string name, Range range)
			: base(name, range, false)
		{
	    }

	    /// <summary>
	    /// A null lookup result is not cached, so a missing heading is searched for again on every
	    /// access.
	    /// </summary>
	    public ComponentRenderingArea HeadingRenderingArea
		{
			get
			{
			    if (_headingRenderingArea == null)
			    {
			        _headingRenderingArea = ExcelRenderingContext.FindChildRenderingArea(_headingName, this);
			    }

			    return _headingRenderingArea;
			}
		}

		internal bool MergedToCoverSkippedAreas
		{
			get { return _mergedDown; }
			set { _mergedDown = value; }
		}
		/// <summary>
		/// The copy keeps the name, heading name and parent, but starts with no cached heading and
		/// resolves its own.
		/// </summary>
		internal override ContainerRenderingArea CreateDuplicate(Range range)
		{
			return new MatrixGroupingRenderingArea(Name, range, _headingName)
				   {
						Parent = Parent
				   };
		}

		/// <summary>
		/// detailRowIndex 0 forces a merge even when the span does not exceed the heading.
		/// calculateMerge replaces memberSpan with the distance from this group's start to the
		/// furthest edge of ChildrenWithSiblings.
		/// </summary>
		internal void MergeHeader(int detailRowIndex, int memberSpan, bool directionRight, bool calculateMerge, ExcelRenderingContext context)
		{
			if (directionRight)
			{
				var columnSpan = memberSpan;
				var headerColumnSpan = HeadingRenderingArea.ColumnWidth;
				if (columnSpan > headerColumnSpan || detailRowIndex == 0)
				{
					if (calculateMerge)
					{
						var newSpan = 0;
						foreach (var childDetail in ChildrenWithSiblings)
							newSpan = Math.Max(childDetail.ColumnNumber + childDetail.ColumnWidth, newSpan);
						memberSpan = newSpan - ColumnNumber;
					}

					// The heading is merged only when it is a plain area, an empty container, or a
					// container with exactly one non-container child.
					if (HeadingRenderingArea is ContainerRenderingArea container)
					{
						if (container.Children.Count == 0)
						{
							HeadingRenderingArea.MergeRight(memberSpan);
						}
						else if (container.Children.Count == 1 && !(container.Children[0] is ContainerRenderingArea))
						{
							HeadingRenderingArea.MergeRight(memberSpan);
						}
					}
					else
					{
						HeadingRenderingArea.MergeRight(memberSpan);
					}
					if (HeadingRenderingArea.ColumnWidth > ColumnWidth)
						ReSize(RowHeight, HeadingRenderingArea.ColumnWidth);

					if (HeadingRenderingArea is ContainerRenderingArea container2 && container2.Children.Count == 1)
					{
						container2.Children[0].ReSize(HeadingRenderingArea.RowHeight, HeadingRenderingArea.ColumnWidth);
					}
				}
			}
			else
			{
				// This is computed before calculateMerge can change memberSpan. Example: heading
				// height 2 and memberSpan 5 give rowSpan 3, so the heading is merged to 5 rows and
				// an aligned subtotal moves by 2.
				var rowSpan = memberSpan - HeadingRenderingArea.RowHeight;
				if (rowSpan > 0 || detailRowIndex == 0)
				{
					if (calculateMerge)
					{
						var newSpan = 0;
						foreach (var childDetail in ChildrenWithSiblings)
							newSpan = Math.Max(childDetail.RowNumber + childDetail.RowHeight, newSpan);
						memberSpan = newSpan - RowNumber;
					}

					if (HeadingRenderingArea is ContainerRenderingArea container)
					{
						if (container.Children.Count == 0)
						{
							HeadingRenderingArea.MergeDown(memberSpan);
						}
						else if (container.Children.Count == 1 && !(container.Children[0] is ContainerRenderingArea))
						{
							HeadingRenderingArea.MergeDown(memberSpan);
						}
					}
					else
					{
						HeadingRenderingArea.MergeDown(memberSpan);
					}

					if (HeadingRenderingArea.RowHeight > RowHeight)
						ReSize(HeadingRenderingArea.RowHeight, ColumnWidth);

					if (HeadingRenderingArea is ContainerRenderingArea container2 && container2.Children.Count == 1)
					{
						container2.Children[0].ReSize(HeadingRenderingArea.RowHeight, HeadingRenderingArea.ColumnWidth);
					}

					var subtotalArea = context.FindChildRenderingArea(Name + ".Subtotal"); // The subtotal can not be handled with this method, so move directly
					if (subtotalArea != null && rowSpan > 1 && subtotalArea.ColumnNumber == HeadingRenderingArea.ColumnNumber && subtotalArea.ColumnWidth == HeadingRenderingArea.ColumnWidth)
						subtotalArea.Shift(rowSpan - 1, 0); // There is subtotal in the cell and adding the length
				}
			}
		}

		private ComponentRenderingArea _headingRenderingArea;
		private bool                   _mergedDown;
		private readonly string _headingName;
	}
}
