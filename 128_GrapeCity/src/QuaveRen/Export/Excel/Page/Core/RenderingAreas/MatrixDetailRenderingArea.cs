/*
 * Grows a matrix detail cell downward and keeps the row headers beside it in step. PushDown finds
 * this detail's position among its sibling details and climbs to the enclosing matrix. It then
 * walks that matrix's first named row group breadth-first to the leaf group at the same position.
 * If that leaf's header ends above the grown detail, that header and each grouping header above it
 * are merged down; otherwise only the following siblings are shifted.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas
{
	internal class MatrixDetailRenderingArea : ContainerRenderingArea
	{
		internal MatrixDetailRenderingArea(string name, Range range)
			: base(name, range, false)
		{
		}

		internal override ContainerRenderingArea CreateDuplicate(Range range)
		{
			return new MatrixDetailRenderingArea(Name, range)
				   {
						Parent = Parent
				   };
		}

		/// <summary>
		/// The detail grows only when the origin's new bottom lies below its own. Example:
		/// RowNumber 10 and RowHeight 2 give a bottom of 12, while an origin at row 10 with height
		/// 2 and distance 3 gives 15, so the final ReSize makes the detail 5 rows tall.
		/// </summary>
		internal override void PushDown(ComponentRenderingArea originRenderingArea, ExcelRenderingContext context, int distance)
		{
			var thisDetailBottom = RowNumber + RowHeight;
			var newBottom = originRenderingArea.RowNumber + originRenderingArea.RowHeight + distance;
			if (thisDetailBottom < newBottom)
			{
				var parent = Parent as InterlacedRenderingArea;
				if (parent != null)
				{
					var depth = GetDetailDepth(parent);
					var matrix = GetMatrixParent();
					if (matrix != null)
					{
						var rowGroup = GetRowGroup(matrix);
						if (rowGroup != null)
						{
							var correspondingRow = FindCorrespondingRow(rowGroup, depth);
							if (correspondingRow != null)
							{
								// This is the last row the detail occupies once grown: with the
								// numbers above, 10 + 2 + 3 - 1 = 14.
								var thisDatailRow = RowNumber + RowHeight + distance - 1;
								var correspondingRowHeaderBottomRow = correspondingRow.HeadingRenderingArea.RowNumber + correspondingRow.HeadingRenderingArea.RowHeight - 1;
								if (correspondingRowHeaderBottomRow < thisDatailRow)
								{
									base.PushDown(this, context, distance);
									var fined = false;
									// Walks from the leaf row group up through each grouping
									// ancestor and stretches every header that ends above the
									// detail's last row. A header ending at row 11 against row 14
									// gives offset 3, so a two-row header becomes five rows. Only
									// the first group needing this pushes down its parent's cells.
									while (correspondingRow != null && correspondingRow.HeadingRenderingArea != null)
									{
										correspondingRowHeaderBottomRow = correspondingRow.HeadingRenderingArea.RowNumber + correspondingRow.HeadingRenderingArea.RowHeight - 1;
										var offset = thisDatailRow - correspondingRowHeaderBottomRow;
										if (offset > 0)
										{
											if (!fined)
											{
												fined = true;
												// pushing down direct parent cells
												if (correspondingRow.Parent is MatrixGroupingRenderingArea && ((MatrixGroupingRenderingArea)correspondingRow.Parent).HeadingRenderingArea != null)
												{
													base.PushDown(correspondingRow, context, distance);
												}
											}

											correspondingRow.MergeHeader(0, correspondingRow.HeadingRenderingArea.RowHeight + offset, false, false, context);
										}

										correspondingRow = correspondingRow.Parent as MatrixGroupingRenderingArea;
									}
								}
								else
								{
									// The header already covers the grown detail, so only the
									// following siblings move, by the gap between the grown bottom
									// and the bottom built from Range.RowNumber.
									Utils.PushDownSiblings(this, originRenderingArea.RowNumber + originRenderingArea.RowHeight + distance - (Range.RowNumber + RowHeight));
								}
							}
						}
					}
				}

				ReSize(originRenderingArea.RowHeight + distance, ColumnWidth);
			}
		}

		/// <summary>
		/// Returns true when a detail at the same depth in any area of the parent's sibling chain
		/// already reaches the new bottom. The loop body runs at most once because of the break.
		/// </summary>
		protected override bool CanGrowWithoutPushing(int origin, int distance)
		{
			var parent = Parent as InterlacedRenderingArea;
			while (parent != null)
			{
				var depth = GetDetailDepth(parent);
				var newBottom = RowNumber + RowHeight + distance;
				foreach (var child in parent.SiblingsChain)
				{
					var detail = GetDetail(depth, child);
					if (detail == null)
						continue;
					if (detail.RowNumber + detail.RowHeight >= newBottom)
						return true;
				}

				break;
			}

			return base.CanGrowWithoutPushing(origin, distance);
		}

		/// <summary>
		/// Takes the first detail child and steps NextSibling detailDepth times. Returns null if
		/// that chain ends first or the area has no detail child.
		/// </summary>
		private MatrixDetailRenderingArea GetDetail(int detailDepth, InterlacedRenderingArea parent)
		{
			foreach (var child in parent.Children)
			{
				var detail = child as MatrixDetailRenderingArea;
				if (detail == null)
					continue;

				var n = 0;
				while (detail != null)
				{
					if (n >= detailDepth)
						break;
					n++;
					detail = detail.NextSibling as MatrixDetailRenderingArea;
				}

				return detail;
			}

			return null;
		}

		/// <summary>
		/// Counts the steps from the parent's first detail child to this one. Returns 0 if there is
		/// no detail child, and the chain length if this detail is not found.
		/// </summary>
		private int GetDetailDepth(ContainerRenderingArea parent)
		{
			MatrixDetailRenderingArea firstInParent = null;
			foreach (var component in parent.Children)
			{
				if (component is MatrixDetailRenderingArea first)
				{
					firstInParent = first;
					break;
				}
			}

			var depth = 0;
			while (firstInParent != null)
			{
				if (Utils.SameRenderingArea(this, firstInParent))
					break;
				depth++;
				firstInParent = firstInParent.NextSibling as MatrixDetailRenderingArea;
			}

			return depth;
		}

		private MatrixRenderingArea GetMatrixParent()
		{
			for (var parent = Parent; parent != null; parent = parent.Parent)
				if (parent is MatrixRenderingArea matrix)
					return matrix;
			return null;
		}

		/// <summary>
		/// Tries the row group names in order and returns the first child named
		/// "&lt;matrix&gt;.&lt;group&gt;" that is a grouping area, or null.
		/// </summary>
		private static MatrixGroupingRenderingArea GetRowGroup(MatrixRenderingArea matrix)
		{
			MatrixGroupingRenderingArea rowGroup = null;
			foreach (var rowGroupName in matrix.RowGroupNames)
			{
				var groupName = string.Format("{0}.{1}", matrix.Name, rowGroupName);
				foreach (var child in matrix.Children)
				{
					if (string.Compare(child.Name, groupName) == 0)
					{
						rowGroup = child as MatrixGroupingRenderingArea;
						if (rowGroup != null)
							break;
					}
				}

				if (rowGroup != null)
					break;
			}

			return rowGroup;
		}

		/// <summary>
		/// Goes breadth-first through the group and its NextSibling chain, numbering only groups
		/// that have no grouping children. Depth 1 returns the second such leaf; null means there
		/// are fewer leaves than that.
		/// </summary>
		private static MatrixGroupingRenderingArea FindCorrespondingRow(MatrixGroupingRenderingArea rowGroup, int detailDepth)
		{
			var queue = new Queue<MatrixGroupingRenderingArea>();
			for (var row = rowGroup; row != null; row = row.NextSibling as MatrixGroupingRenderingArea)
			{
				queue.Enqueue(row);
			}

			var n = 0;
			while (queue.Count > 0)
			{
				var currentRow = queue.Dequeue();
				var isParent = false;
				foreach (var child in currentRow.ChildrenWithSiblings)
				{
					if (child is MatrixGroupingRenderingArea matrixGroup)
					{
						queue.Enqueue(matrixGroup);
						isParent = true;
					}
				}

				if (!isParent)
				{
					if (n == detailDepth)
					{
						return currentRow;
					}

					n++;
				}
			}

			return null;
		}
	}
}
