/*
 * Fills a worksheet template for a matrix report item by finding pre-laid-out rendering areas by
 * name and rendering the corner, row headers, column headers and detail cells into them. Render
 * handles the corner and then starts a recursion over the row members. Each row member renders its
 * header and recurses into its child rows. A leaf row then walks the whole column member tree, and
 * its leaf columns render the detail cells for that row's cell index. Areas for dynamic members
 * are repeated by creating siblings below (rows) or to the right (columns). Where a level has no
 * member at some group depth, the parent header is merged over the skipped levels' widths or
 * heights.
 */
using System;

using GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core
{
	/// <summary>
	/// Stateless between calls: every piece of layout state lives in the rendering areas and the
	/// context passed through the recursion.
	/// </summary>
	internal sealed class MatrixExcelRenderer : ReportItemExcelRenderer
	{
		/// <summary>
		/// Placeholder text of the form "&lt;#name props#&gt;", written into a subtotal detail cell
		/// whose styles are overridden.
		/// </summary>
		private const string DefaultStyleProperitesFormat = "<#{0} {1}#>";

		/// <summary>
		/// Returns without output when the area is not a MatrixRenderingArea. Area names are built
		/// from context.GetName(matrix), so every lookup below depends on that name.
		/// </summary>
		public override void Render(ExcelRenderingContext context, ComponentRenderingArea componentRenderingArea, IReportItem reportItem)
		{
			MatrixRenderingArea matrixRenderingArea = componentRenderingArea as MatrixRenderingArea;
			if (matrixRenderingArea == null)
				return;

			IMatrix matrix = reportItem as IMatrix;
			// With no row members nothing can be rendered, so the template area is cleared instead
			// of leaving its placeholder content behind.
			if (matrix.RowMemberCollection.Count == 0)
			{
				matrixRenderingArea.Clear();
				return;
			}

			if (matrix.Corner != null)
			{
				// The corner is a two-level lookup: first the "<matrix>.Corner" area, then the
				// corner item's own area inside it. It is skipped quietly if either is absent.
				ComponentRenderingArea cornerRenderingArea = ExcelRenderingContext.FindChildRenderingArea(
					string.Format("{0}.Corner", context.GetName(matrix)),
					componentRenderingArea);

				if (cornerRenderingArea != null)
				{
					ComponentRenderingArea cornerValueRenderingArea = ExcelRenderingContext.FindChildRenderingArea(context.GetName(matrix.Corner), cornerRenderingArea);

					if (cornerValueRenderingArea != null)
						context.RenderReportItem(matrix.Corner, cornerValueRenderingArea);
				}
			}

			// The recursion starts at the matrix area itself, with detail row 0, outside any
			// subtotal, at group depth 0.
			RenderMatrixRowMemberCollection(
				context,
				matrix.RowMemberCollection,
				matrix,
				matrixRenderingArea,
				matrixRenderingArea, 0, false, 0);
		}

		/// <summary>
		/// Renders one level of row members into the areas under parentRenderingArea. groupDepth is
		/// the index into RowGroupNames of the level currently being rendered.
		/// </summary>
		private void RenderMatrixRowMemberCollection(
			ExcelRenderingContext context,
			IItemCollection<IMatrixMember> memberCollection,
			IMatrix matrix,
			MatrixRenderingArea matrixRenderingArea,
			ComponentRenderingArea parentRenderingArea,
			int detailRowIndex,
			bool renderingSubtotal,
			int groupDepth)
		{
			// checking existing grouping rowHeaderAreas and merge them if any not presented yet
			if (memberCollection.Count > 0)
			{
				// An unnamed first member is looked up as "StaticGroup". If its name is not in
				// RowGroupNames, IndexOf gives -1 and no levels are treated as skipped.
				var rowGroupName = memberCollection[0].Name;
				if (string.IsNullOrEmpty(rowGroupName))
					rowGroupName = "StaticGroup";
				var rowGroupIndex = matrixRenderingArea.RowGroupNames.IndexOf(rowGroupName);
				int offsetX = 0;
				MatrixGroupingRenderingArea prevHeaderArea =
					parentRenderingArea as MatrixGroupingRenderingArea;
				// Walks the group levels between the current depth and the level this collection
				// belongs to, and adds the column width of each skipped level's heading when the
				// level above it also has one. For example, at depth 0 with the first member in
				// level 2, and levels 0 and 1 with widths 2 and 3, offsetX becomes 5. The loop
				// advances groupDepth itself, so the calls below receive the deeper depth.
				for (; rowGroupIndex > groupDepth; groupDepth++)
				{
					var groupName = matrixRenderingArea.RowGroupNames[groupDepth];
					if (string.IsNullOrEmpty(groupName))
						groupName = "StaticRow_1";
					else if (renderingSubtotal)
						groupName = $"{context.GetName(matrix)}.{groupName}.Subtotal";
					else
						groupName = $"{context.GetName(matrix)}.{groupName}";
					MatrixGroupingRenderingArea headerArea =
						ExcelRenderingContext.FindChildRenderingArea(
							groupName,
							parentRenderingArea) as MatrixGroupingRenderingArea;
					if (headerArea?.HeadingRenderingArea != null &&
					    prevHeaderArea?.HeadingRenderingArea != null)
					{
						offsetX += headerArea.HeadingRenderingArea.ColumnWidth;
					}

					prevHeaderArea = headerArea;
				}

				if (offsetX > 0)
				{
					// The parent header is widened to its own width plus the skipped widths, so it
					// spans the columns those missing levels would have used.
					prevHeaderArea = parentRenderingArea as MatrixGroupingRenderingArea;
					prevHeaderArea?.MergeHeader(detailRowIndex,
						prevHeaderArea.HeadingRenderingArea.ColumnWidth + offsetX, true, false, context);
				}
			}

			// sibling is the area the next dynamic member renders into. first stays true until one
			// dynamic member has been rendered, and it decides whether column headings are
			// rendered for that row.
			ContainerRenderingArea sibling = null;
			bool first = true;
			for (int i = 0; i < memberCollection.Count; i++)
			{
				IMatrixMember member = memberCollection[i];

				if (member.Hidden)
				{
					ComponentRenderingArea hiddenMemberArea =
						ExcelRenderingContext.FindChildRenderingArea(
							string.Format("{0}.{1}", context.GetName(matrix), member.Name),
							parentRenderingArea);
					if (hiddenMemberArea != null)
						hiddenMemberArea.Delete(context, true);
				}

				if (member.IsTotal)
				{
					// A total's area is named "<matrix>.<member>.Subtotal", followed by the
					// 1-based position of its nearest static ancestor when it has one. For
					// example, an ancestor at position 1 gives the suffix "2".
					string staticRowName = string.Format("{0}.{1}.Subtotal", context.GetName(matrix), member.Name);
					int staticRowIndex = GetParentStaticRowIndex(member, matrix);
					if (staticRowIndex >= 0)
						staticRowName += (staticRowIndex + 1).ToString();

					ContainerRenderingArea staticRowHeaderCell = ExcelRenderingContext.FindChildRenderingArea(
						staticRowName,
						parentRenderingArea) as ContainerRenderingArea;

					if (staticRowHeaderCell == null)
						continue;

					// Totals always recurse with renderingSubtotal true, whatever the caller
					// passed.
					RenderMatrixRowMember(
						context,
						matrix,
						member,
						matrixRenderingArea,
						staticRowHeaderCell,
						first,
						detailRowIndex,
						true,
						groupDepth);
				}
				else if (member.IsStatic)
				{
					// Static rows are found by 1-based position ("StaticRow_3" for i = 2), and
					// that position is passed on as the detail row index.
					sibling = ExcelRenderingContext.FindChildRenderingArea(
						string.Format("{0}.StaticRow_{1}", context.GetName(matrix), i + 1),
						parentRenderingArea) as ContainerRenderingArea;

					if (sibling == null)
						continue;

					RenderMatrixRowMember(
						context,
						matrix,
						member,
						matrixRenderingArea,
						sibling,
						first,
						i,
						renderingSubtotal,
						groupDepth);
				}
				else
				{
					// Only the first dynamic member looks up its area by name; later ones reuse
					// the NextSibling chain built below.
					if (sibling == null)
					{
						sibling =
							ExcelRenderingContext.FindChildRenderingArea(
								string.Format("{0}.{1}", context.GetName(matrix), member.Name),
								parentRenderingArea) as ContainerRenderingArea;

						if (sibling == null)
							continue;
					}

					// When another non-total member follows and no area exists for it yet, the
					// content below is pushed down by one row height and a copy of this area is
					// created beneath it. This gives the next iteration an area to move to.
					if (i < memberCollection.Count - 1)
					{
						if (!memberCollection[i + 1].IsTotal)
						{
							if (sibling.NextSibling == null)
							{
								if (!member.IsStatic)
								{
									sibling.PushDown(sibling, context, sibling.RowHeight);
									sibling.CreateSiblingBelow(context, false, true);
								}
							}
						}
					}

					RenderMatrixRowMember(
						context,
						matrix,
						member,
						matrixRenderingArea,
						sibling,
						first,
						detailRowIndex,
						renderingSubtotal,
						groupDepth);

					first = false;

					// Moves on to the area made for the next member. If none was created, sibling
					// becomes null and the next dynamic member falls back to a name lookup.
					sibling = sibling.NextSibling;
				}
			}
		}

		/// <summary>
		/// Renders one row member. A leaf row, or a row whose parent area is not a grouping area,
		/// renders its header first. A grouping row with children renders it last, after its
		/// children and the header merge.
		/// </summary>
		private void RenderMatrixRowMember(
			ExcelRenderingContext context,
			IMatrix matrix,
			IMatrixMember member,
			MatrixRenderingArea matrixRenderingArea,
			ComponentRenderingArea parentRenderingArea,
			bool renderHeadings,
			int detailRowIndex,
			bool renderingSubtotal,
			int groupDepth)
		{
			// A null child collection and an empty one are treated the same.
			IItemCollection<IMatrixMember> children = member.Children;
			bool hasChildren = children != null && children.Count > 0;
			if (!hasChildren || !(parentRenderingArea is MatrixGroupingRenderingArea))
			{
				ComponentRenderingArea containerArea = ExcelRenderingContext.FindChildRenderingArea(
					context.GetName(member.ReportItem), parentRenderingArea);
				if (containerArea != null)
					context.RenderReportItem(member.ReportItem, containerArea);
			}

			if (hasChildren)
			{
				// Child rows keep the same detail row index and subtotal flag, one group level
				// deeper.
				RenderMatrixRowMemberCollection(
					context,
					children,
					matrix,
					matrixRenderingArea,
					parentRenderingArea,
					detailRowIndex,
					renderingSubtotal,
					groupDepth + 1);

				var pareHeaderArea = parentRenderingArea as MatrixGroupingRenderingArea;
				if (pareHeaderArea == null)
					return;

				// The grouping header is merged over the member's ColumnSpan only after its
				// children have been laid out, so the merge covers the rows they produced.
				pareHeaderArea.MergeHeader(
					detailRowIndex,
					member.ColumnSpan,
					false,
					true,
					context);

				// The header is rendered only now, into the merged area.
				ComponentRenderingArea containerArea2 =
					ExcelRenderingContext.FindChildRenderingArea(context.GetName(member.ReportItem),
						parentRenderingArea);
				if (containerArea2 != null)
					context.RenderReportItem(member.ReportItem, containerArea2);

				return;
			}

			// A leaf row that sits above the last group level has no deeper headers. The widths of
			// those deeper levels are summed so that this header can be stretched over them. For
			// example, with 3 group names at depth 1, only level 2 is checked.
			int offsetX = 0;
			while (groupDepth < matrixRenderingArea.RowGroupNames.Count - 1)
			{
				groupDepth++;
				string name = matrixRenderingArea.RowGroupNames[groupDepth];
				if (string.IsNullOrEmpty(name))
					name = "StaticRow_1";
				else
					name = $"{context.GetName(matrix)}.{name}";
				var headerArea =
					ExcelRenderingContext.FindChildRenderingArea(
						name,
						parentRenderingArea) as MatrixGroupingRenderingArea;
				if (headerArea?.HeadingRenderingArea != null)
				{
					var prevHeaderArea = parentRenderingArea as MatrixGroupingRenderingArea;
					if (prevHeaderArea?.HeadingRenderingArea != null)
					{
						offsetX += headerArea.HeadingRenderingArea.ColumnWidth;
					}

				}
			}

			MatrixGroupingRenderingArea pHeaderArea = parentRenderingArea as MatrixGroupingRenderingArea;
			if (offsetX > 0)
			{
				pHeaderArea?.MergeHeader(detailRowIndex,
					pHeaderArea.HeadingRenderingArea.ColumnWidth + offsetX, true, false, context);
			}

			// Every leaf row walks the whole column tree for its own cell index, which serves as
			// both start and end row. It begins again at the matrix area, at column depth 0 and
			// outside any column subtotal.
			RenderMatrixColumnMemberCollection(
				context,
				matrix.ColumnMemberCollection,
				member.MemberCellIndex,
				member.MemberCellIndex,
				matrix,
				matrixRenderingArea,
				matrixRenderingArea,
				renderHeadings,
				detailRowIndex,
				false,
				renderingSubtotal, 0);

			// Runs after the column pass, so the detail areas are resized once all cells for this
			// row are filled.
			matrixRenderingArea.ResizeDetails(member.MemberCellIndex, detailRowIndex);
		}

		/// <summary>
		/// Column counterpart of the row collection method. It works with heights and
		/// ColumnGroupNames, merges only while headings are rendered, and creates repeated areas to
		/// the right.
		/// </summary>
		private void RenderMatrixColumnMemberCollection(
			ExcelRenderingContext context,
			IItemCollection<IMatrixMember> columnMemberCollection,
			int startRow,
			int endRow,
			IMatrix matrix,
			MatrixRenderingArea matrixRenderingArea,
			ComponentRenderingArea parentRenderingArea,
			bool renderHeadings,
			int detailRowIndex,
			bool renderingColumnSubtotal,
			bool renderingSubtotalDetail,
			int groupDepth)
		{
			if (renderHeadings)
			{
				// checking existing grouping columnHeaderAreas and merge them if any not presented yet
				if (columnMemberCollection.Count > 0)
				{
					var columnGroupName = columnMemberCollection[0].Name;
					if (string.IsNullOrEmpty(columnGroupName))
						columnGroupName = "StaticGroup";
					var columnGroupIndex = matrixRenderingArea.ColumnGroupNames.IndexOf(columnGroupName);
					int offsetY = 0;
					MatrixGroupingRenderingArea prevHeaderArea =
						parentRenderingArea as MatrixGroupingRenderingArea;
					// As for rows, each skipped level adds the row height of its heading when the
					// level above it also has a heading, and groupDepth is advanced in place.
					for (; columnGroupIndex > groupDepth; groupDepth++)
					{
						var groupName = matrixRenderingArea.ColumnGroupNames[groupDepth];
						if (string.IsNullOrEmpty(groupName))
							groupName = "StaticColumn_1";
						else if (renderingColumnSubtotal)
							groupName = $"{context.GetName(matrix)}.{groupName}.Subtotal";
						else
							groupName = $"{context.GetName(matrix)}.{groupName}";
						MatrixGroupingRenderingArea colHeaderArea =
							ExcelRenderingContext.FindChildRenderingArea(
								groupName,
								parentRenderingArea) as MatrixGroupingRenderingArea;
						if (colHeaderArea?.HeadingRenderingArea != null &&
						    prevHeaderArea?.HeadingRenderingArea != null)
						{
							offsetY += colHeaderArea.HeadingRenderingArea.RowHeight;
						}

						prevHeaderArea = colHeaderArea;
					}

					if (offsetY > 0)
					{
						prevHeaderArea = parentRenderingArea as MatrixGroupingRenderingArea;
						// MergedToCoverSkippedAreas keeps a parent header from being merged a
						// second time if this collection is visited again.
						if (prevHeaderArea != null && !prevHeaderArea.MergedToCoverSkippedAreas)
						{
							prevHeaderArea.MergedToCoverSkippedAreas = true;
							prevHeaderArea.MergeHeader(
								detailRowIndex,
								prevHeaderArea.HeadingRenderingArea.RowHeight + offsetY,
								false, false,
								context);
						}
					}
				}
			}


			ContainerRenderingArea sibling = null;
			for (int col = 0; col < columnMemberCollection.Count; col++)
			{
				IMatrixMember columnMember = columnMemberCollection[col];

				if (columnMember.Hidden)
				{
					ComponentRenderingArea hiddenMemberArea =
						ExcelRenderingContext.FindChildRenderingArea(
							string.Format("{0}.{1}", context.GetName(matrix), columnMember.Name),
							parentRenderingArea);
					if (hiddenMemberArea != null)
						hiddenMemberArea.Delete(context, false);
				}

				if (columnMember.IsTotal)
				{
					// The subtotal area name follows the same scheme as for rows, with the suffix
					// taken from the nearest static column ancestor.
					string staticColumnName = string.Format("{0}.{1}.Subtotal", context.GetName(matrix),
						columnMember.Name);
					int staticColumnIndex = GetParentStaticColumnIndex(columnMember, matrix);
					if (staticColumnIndex >= 0)
						staticColumnName += (staticColumnIndex + 1).ToString();

					ContainerRenderingArea staticRowHeaderCell = ExcelRenderingContext.FindChildRenderingArea(
						staticColumnName,
						parentRenderingArea) as ContainerRenderingArea;

					if (staticRowHeaderCell == null)
						continue;

					// A total column renders both as a column subtotal and as subtotal detail,
					// which turns on the style override for its cells.
					this.RenderMatrixColumnMember(
						context,
						matrix,
						columnMember,
						startRow,
						endRow,
						matrixRenderingArea,
						staticRowHeaderCell,
						renderHeadings,
						detailRowIndex,
						true,
						true,
						groupDepth);
				}
				else if (columnMember.IsStatic)
				{
					// Static columns are found by 1-based position ("StaticColumn_n").
					sibling = ExcelRenderingContext.FindChildRenderingArea(
						string.Format("{0}.StaticColumn_{1}", context.GetName(matrix), col + 1),
						parentRenderingArea) as ContainerRenderingArea;

					if (sibling == null)
						continue;

					this.RenderMatrixColumnMember(
						context,
						matrix,
						columnMember,
						startRow,
						endRow,
						matrixRenderingArea,
						sibling,
						renderHeadings,
						detailRowIndex,
						renderingColumnSubtotal,
						renderingSubtotalDetail,
						groupDepth);
				}
				else
				{
					if (sibling == null)
					{
						sibling =
							ExcelRenderingContext.FindChildRenderingArea(
									string.Format("{0}.{1}", context.GetName(matrix), columnMember.Name),
									parentRenderingArea) as
								ContainerRenderingArea;

						if (sibling == null)
							continue;
					}

					// When another non-total member follows and has no area, a copy is created to
					// the right. Unlike rows, nothing is pushed aside first.
					if (col < columnMemberCollection.Count - 1)
					{
						if (!columnMemberCollection[col + 1].IsTotal)
						{
							if (sibling.NextSibling == null)
							{
								sibling.CreateSiblingRight(context);
							}
						}
					}

					this.RenderMatrixColumnMember(
						context,
						matrix,
						columnMember,
						startRow,
						endRow,
						matrixRenderingArea,
						sibling,
						renderHeadings,
						detailRowIndex,
						renderingColumnSubtotal,
						renderingSubtotalDetail,
						groupDepth);

					sibling = sibling.NextSibling;
				}
			}
		}

		/// <summary>
		/// Renders one column member for the row cell indices startRow to endRow. A member with
		/// children renders a header and recurses. A leaf member fills the detail cells.
		/// </summary>
		private void RenderMatrixColumnMember(
			ExcelRenderingContext context,
			IMatrix matrix,
			IMatrixMember member,
			int startRow,
			int endRow,
			MatrixRenderingArea matrixRenderingArea,
			ComponentRenderingArea parentRenderingArea,
			bool renderHeadings,
			int detailRowIndex,
			bool renderingColumnSubtotal,
			bool renderingSubtotalDetail,
			int groupDepth)
		{
			var children = member.Children;
			bool hasChildren = children != null && children.Count > 0;
			// Headers are rendered only in the heading pass, which is set for the first dynamic
			// row.
			if (renderHeadings &&
				(!hasChildren || !(parentRenderingArea is MatrixGroupingRenderingArea)))
			{
				ComponentRenderingArea containerArea = ExcelRenderingContext.FindChildRenderingArea(
					context.GetName(member.ReportItem), parentRenderingArea);
				if (containerArea != null)
					context.RenderReportItem(member.ReportItem, containerArea);
			}

			if (hasChildren)
			{
				// The header's bottom border is kept so it can be redrawn beneath the merged
				// header after the merge.
				GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.Border borderInfo = null;
				if (renderHeadings)
				{
					groupDepth++;
					ComponentRenderingArea childArea = ExcelRenderingContext.FindChildRenderingArea(
						context.GetName(member.ReportItem), parentRenderingArea);
					if (childArea != null)
					{
						context.RenderReportItem(member.ReportItem, childArea);
						borderInfo = childArea.Range.GetBorder(BorderIndex.Bottom);
					}
				}

				// The children are rendered before the merge, like rows. groupDepth has already
				// been advanced here only in the heading pass.
				this.RenderMatrixColumnMemberCollection(
					context,
					children,
					startRow,
					endRow,
					matrix,
					matrixRenderingArea,
					parentRenderingArea,
					renderHeadings,
					detailRowIndex,
					renderingColumnSubtotal,
					renderingSubtotalDetail,
					groupDepth);

				// applying the type of border as the header has had
				MatrixGroupingRenderingArea pHeaderArea = parentRenderingArea as MatrixGroupingRenderingArea;
				if (pHeaderArea != null)
				{
					// The merge height is RowSpan times the width of the "<matrix>.Detail_0" area,
					// or 1 when that area is missing. For example, a RowSpan of 2 with a detail
					// width of 3 gives 6.
					int columnWidth = 1;
					ContainerRenderingArea detailParentHeader =
						ExcelRenderingContext.FindChildRenderingArea(
							$"{context.GetName(matrix)}.Detail_0",
							pHeaderArea) as ContainerRenderingArea;
					if (detailParentHeader != null)
					{
						columnWidth = detailParentHeader.Range.ColumnWidth;
					}

					pHeaderArea.MergeHeader(detailRowIndex, member.RowSpan * columnWidth, true, true, context);
					if (borderInfo != null)
					{
						var headerRange = pHeaderArea.HeadingRenderingArea.Range;
						// The first row below the merged header. For a header at row 3 with height
						// 2 and a column range of 5 to 8, the border is drawn on row 5 across
						// columns 5 to 8.
						int startRows = headerRange.RowNumber + headerRange.RowsHeight;
						context.Worksheet
							.CreateRange(startRows, startRows,
								headerRange.ColumnNumber, headerRange.ColumnNumber + headerRange.ColumnWidth - 1)
							.FillBorderStyle(BorderIndex.Top, borderInfo);
					}
				}
			}
			else
			{
				int offsetY = 0;
				// Deeper header levels are merged only in the heading pass and only when startRow
				// is 0.
				while (renderHeadings && startRow == 0 && groupDepth < matrixRenderingArea.ColumnGroupNames.Count - 1)
				{
					groupDepth++;
					string name = matrixRenderingArea.ColumnGroupNames[groupDepth];
					if (string.IsNullOrEmpty(name))
						name = "StaticColumn_1";
					else
						name = $"{context.GetName(matrix)}.{name}";
					var headerArea =
						ExcelRenderingContext.FindChildRenderingArea(
							name,
							parentRenderingArea) as MatrixGroupingRenderingArea;
					if (headerArea?.HeadingRenderingArea != null)
					{
						var prevHeaderArea = parentRenderingArea as MatrixGroupingRenderingArea;
						if (prevHeaderArea?.HeadingRenderingArea != null)
						{
							offsetY += headerArea.HeadingRenderingArea.RowHeight;
						}

					}
				}

				MatrixGroupingRenderingArea pHeaderArea = parentRenderingArea as MatrixGroupingRenderingArea;
				if (offsetY > 0)
				{
					pHeaderArea?.MergeHeader(detailRowIndex, pHeaderArea.HeadingRenderingArea.RowHeight + offsetY,
						false, false,
						context);
				}


				// Detail cells are filled only when the parent area is an InterlacedRenderingArea;
				// otherwise the leaf column renders nothing more.
				InterlacedRenderingArea detailHeaderArea = parentRenderingArea as InterlacedRenderingArea;
				if (detailHeaderArea == null)
					return;
				// The arguments are cell rows per matrix row, using integer division, and this
				// member's column within a cell block. For example, CellRows 4 and Rows 2 give 2,
				// and MemberCellIndex 5 with CellColumns 3 gives 2.
				ContainerRenderingArea detail = detailHeaderArea.GetNextDetail(
					detailRowIndex,
					matrix.CellRows / matrix.Rows,
					member.MemberCellIndex % matrix.CellColumns,
					context);
				if (detail == null)
					return;

				// A row member passes the same index for start and end, so this loop runs once per
				// leaf column.
				for (int row = startRow; row <= endRow; row++)
				{
					IMatrixCell cell = matrix.CellCollection[row, member.MemberCellIndex];

					// ReportItem can be null if it's hidden or no data available for this cell.
					ComponentRenderingArea childArea = ExcelRenderingContext.FindChildRenderingArea(
						context.GetName(cell.ReportItem), detail);

					if (childArea == null)
						continue;

					// For subtotal cells whose styles are overridden, the item's derived style is
					// converted against its definition. The placeholder is written into the cell
					// and the style is applied before the item is rendered.
					if (renderingSubtotalDetail)
					{
						var childName = context.GetName(cell.ReportItem);
						// some options are already set from the subtotals options
						if (matrixRenderingArea.OverrideSubtotalStyles(childName))
						{
							GrapeCity.QuaveRen.PageReportModel.Style derivedStyle =
								GrapeCity.QuaveRen.PageReportModel.Style.Merge(Utils.DeriveRomStyle(cell.ReportItem.Style), null);
							var romBasedReportItem = context.GetReportItemDefinition(childName) as TextBox;
							string styleSplicedProps;
							GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.Style textBoxStyle = GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.StyleTransformer
								.Convert(derivedStyle, romBasedReportItem, out styleSplicedProps);
							childArea.Cell.SetValue(string.Format(DefaultStyleProperitesFormat, childArea.Name,
								styleSplicedProps));
							childArea.SetStyle(textBoxStyle);
						}
					}

					context.RenderReportItem(cell.ReportItem, childArea);
				}
			}
		}

		/// <summary>
		/// Finds the nearest static member, starting with the member itself and moving up through
		/// its parents. If that member has no parent, its position in the matrix's
		/// ColumnMemberCollection is returned. In any other case, and when no static member exists,
		/// the result is -1.
		/// </summary>
		private static int GetParentStaticColumnIndex(IMatrixMember member, IMatrix matrix)
		{
			IMatrixMember staticRoot = null;
			IMatrixMember parent = member;
			while (staticRoot == null && parent != null)
			{
				if (parent.IsStatic)
				{
					staticRoot = parent;
					break;
				}
				parent = parent.Parent;
			}

			if (staticRoot != null)
			{
				if (staticRoot.Parent != null)
				{
					for (int i = 0; i < staticRoot.Children.Count; i++)
					{
						if (staticRoot.Children[i] == staticRoot)
							return i;
					}
				}
				else
				{
					for (int i = 0; i < matrix.ColumnMemberCollection.Count; i++)
					{
						if (matrix.ColumnMemberCollection[i] == staticRoot)
							return i;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Row counterpart of GetParentStaticColumnIndex, searching RowMemberCollection for a
		/// parentless static member. The result is used as the subtotal name suffix after adding 1.
		/// </summary>
		private static int GetParentStaticRowIndex(IMatrixMember member, IMatrix matrix)
		{
			IMatrixMember staticRoot = null;
			IMatrixMember parent = member;
			while (staticRoot == null && parent != null)
			{
				if (parent.IsStatic)
				{
					staticRoot = parent;
					break;
				}
				parent = parent.Parent;
			}

			if (staticRoot != null)
			{
				if (staticRoot.Parent != null)
				{
					for (int i = 0; i < staticRoot.Children.Count; i++)
					{
						if (staticRoot.Children[i] == staticRoot)
							return i;
					}
				}
				else
				{
					for (int i = 0; i < matrix.RowMemberCollection.Count; i++)
					{
						if (matrix.RowMemberCollection[i] == staticRoot)
							return i;
					}
				}
			}

			return -1;
		}

	}
}
