/*
 * Builds the worksheet layout for a matrix report item as a tree of rendering areas, taking its
 * positions from named ranges whose names are built from the matrix name. The constructor lays out
 * the optional corner, then the column groupings, then the row groupings. Each axis is handled in
 * two recursive passes. The first pass creates the header, subtotal and detail areas for each
 * grouping level. The second pass looks those areas up again by the names the first pass
 * registered, and then positions the subtotals and adds copies for subtotal cells. Every area
 * created is registered in a name-keyed cache, so the first pass must finish before the second
 * starts. The class also records group names per axis and the detail cells flagged for subtotal
 * styling. Its push and resize overrides pass growth on to the parent areas.
 */
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using DataRegion = GrapeCity.QuaveRen.PageReportModel.DataRegion;
using Style = GrapeCity.QuaveRen.PageReportModel.Style;
using System.Linq;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas
{
	/// <summary>
	/// An interlaced area that owns the matrix's child layout. Its constructor builds the whole
	/// subtree, so an instance is complete as soon as it is created.
	/// </summary>
	internal sealed class MatrixRenderingArea : InterlacedRenderingArea
	{
		/// <summary>
		/// Supplies item names, the worksheet's named ranges and the factory for report item areas,
		/// and receives the inserted row and column counts.
		/// </summary>
		private readonly ExcelRenderingContext _context;

		private readonly Matrix _matrix;

		/// <summary>
		/// Names of rendering areas in detail rows whose cell text contains
		/// TemplateSubtotalApplyText; OverrideSubtotalStyles answers membership queries against
		/// this list.
		/// </summary>
		private readonly List<string> _subtotalOverrides = new List<string>();

		/// <summary>
		/// One entry per column grouping level in nesting order: StaticGroup for a static level, or
		/// the grouping name for a dynamic level. A dynamic name is added only when
		/// staticColumnIndex is below 1, so a level repeated under several static columns is listed
		/// once.
		/// </summary>
		private readonly List<string> _columnGroups = new List<string>();

		/// <summary>
		/// Row-axis counterpart of _columnGroups, filled by the same rule using staticRowIndex.
		/// </summary>
		private readonly List<string> _rowGroups = new List<string>();

		/// <summary>
		/// Matched as a substring of a detail cell's text, not as a whole value.
		/// </summary>
		private const string TemplateSubtotalApplyText = " SubtotalStyle=\"apply\"";

		/// <summary>
		/// Tells the shared recursion which pass is running. Grouping is the layout pass.
		/// RowSubtotal and ColumnSubtotal mark subtotal copies and choose how
		/// CreateDetailRenderingArea aligns a new detail area.
		/// </summary>
		private enum DetailType
		{
			Grouping,

			RowSubtotal,

			ColumnSubtotal
		}

		/// <summary>
		/// Placeholder put into the group name lists for a static level, which has no grouping name
		/// of its own.
		/// </summary>
		internal const string StaticGroup = "StaticGroup";

		/// <summary>
		/// Returns the live list itself, so callers see later additions and could change it.
		/// </summary>
		internal IList<string> ColumnGroupNames => _columnGroups;

		internal IList<string> RowGroupNames => _rowGroups;

		/// <summary>
		/// Every area created while building the matrix, keyed by Name. Registering a second area
		/// with the same name replaces the first.
		/// </summary>
		private readonly IDictionary<string, ComponentRenderingArea> _renderingAreaCache = new Dictionary<string, ComponentRenderingArea>();

		/// <summary>
		/// The public constructor names the area after the matrix and builds all child areas
		/// straight away.
		/// </summary>
		internal MatrixRenderingArea(Matrix matrix, ExcelRenderingContext context, ExcelGenerator.Range namedRange)
			: base(context.GetName(matrix), context.GetName(matrix), namedRange)
		{
			_context = context;
			_matrix = matrix;
			GenerateChildRenderingAreas();
		}

		/// <summary>
		/// Used only by CreateDuplicate. It keeps the original's Name and copies the group name
		/// lists and the subtotal override list. It does not rebuild children, and the new
		/// instance's area cache starts empty.
		/// </summary>
		private MatrixRenderingArea(Matrix matrix, ExcelRenderingContext context, ExcelGenerator.Range namedRange, MatrixRenderingArea originalMatrixRenderingArea)
			: base(originalMatrixRenderingArea.Name, context.GetName(matrix), namedRange)
		{
			_context = context;
			_matrix = matrix;
			_columnGroups.AddRange(originalMatrixRenderingArea._columnGroups);
			_rowGroups.AddRange(originalMatrixRenderingArea._rowGroups);
			_subtotalOverrides.AddRange(originalMatrixRenderingArea._subtotalOverrides);
		}

		/// <summary>
		/// The column passes run before the row passes. The column base case is what creates the
		/// detail areas. The subtotal passes depend on areas cached by the layout passes that run
		/// before them.
		/// </summary>
		private void GenerateChildRenderingAreas()
		{
			// A corner is built only when it has items and its "<matrix>.Corner" named range
			// exists. The container is merged when its first child is merged, so the merged corner
			// shape is kept.
			if (_matrix.Corner != null && _matrix.Corner.ReportItems.Count > 0)
			{
				ExcelGenerator.Range range = _context.Worksheet.GetNamedRange($"{_context.GetName(_matrix)}.Corner");
				if (!range.IsEmpty())
				{
					ContainerRenderingArea containerRenderingArea3 = new ContainerRenderingArea(range.Name, range);
					CreateReportItemCollectionTemplate(_matrix.Corner.ReportItems, range, containerRenderingArea3, alreadyExists: false);
					base.Children.Add(containerRenderingArea3);
					AddRenderingArea(containerRenderingArea3);
					if (containerRenderingArea3.Children.Count > 0 && containerRenderingArea3.Children[0].Merged)
					{
						containerRenderingArea3.Merge();
					}
				}
			}
			if (_matrix.ColumnGroupings.Count > 0)
			{
				// A staticColumnIndex of -1 means no static column encloses the current level.
				CreateMatrixColumnGroupRenderingAreas(0, -1, this);
				// Running total of the widths of subtotal areas already placed. Subtotals placed
				// later are offset by this amount.
				int subtotalsWidth = 0;
				CreateMatrixColumnGroupSubtotalRenderingAreas(0, -1, this, DetailType.Grouping, ref subtotalsWidth);
			}
			if (_matrix.RowGroupings.Count > 0)
			{
				CreateMatrixRowGroupRenderingAreas(0, -1, this);
				int subtotalsHeight = 0;
				CreateMatrixRowGroupSubtotalRenderingAreas(0, -1, this, DetailType.Grouping, ref subtotalsHeight);
			}
		}

		/// <summary>
		/// Adds an area for each non-null report item to the container. When alreadyExists is true,
		/// an item whose area is already cached is copied at zero offset instead of created again,
		/// and the copy is not re-cached. Newly created areas are cached and added; a null result
		/// from the factory is skipped.
		/// </summary>
		private void CreateReportItemCollectionTemplate(ReportItemCollection reportItems, ExcelGenerator.Range range, ContainerRenderingArea containerRenderingArea, bool alreadyExists)
		{
			foreach (ReportItem reportItem in reportItems)
			{
				if (reportItem != null)
				{
					bool flag = alreadyExists;
					if (flag)
					{
						ComponentRenderingArea renderingArea3 = FindRenderingArea(_context.GetName(reportItem));
						if (renderingArea3 != null)
						{
							containerRenderingArea.Children.Add(renderingArea3.CreateDuplicateRenderingArea(0, 0));
							continue;
						}
					}
					ComponentRenderingArea renderingArea2 = _context.CreateRenderingArea(reportItem, range);
					if (renderingArea2 != null)
					{
						AddRenderingArea(renderingArea2);
						containerRenderingArea.Children.Add(renderingArea2);
					}
				}
			}
		}

		/// <summary>
		/// Recurses one column grouping level per call, and the call past the last level builds the
		/// detail areas inside the innermost parent. A static level creates one header per static
		/// column and recurses once per column, passing that column's index. A dynamic level builds
		/// a header and an optional subtotal from its named ranges and recurses once.
		/// </summary>
		private void CreateMatrixColumnGroupRenderingAreas(int columnGroupIndex, int staticColumnIndex, ContainerRenderingArea parentContainer)
		{
			if (columnGroupIndex >= _matrix.ColumnGroupings.Count)
			{
				CreateDetailRenderingArea(staticColumnIndex, parentContainer, DetailType.Grouping);
				return;
			}
			ColumnGrouping columnGrouping = _matrix.ColumnGroupings[columnGroupIndex];
			if (columnGrouping.StaticColumns != null && columnGrouping.StaticColumns.Count != 0)
			{
				if (columnGrouping.StaticColumns != null)
				{
					// The running start column for the static columns. It starts at the column of
					// the first non-null item and grows by each static column's width. Example:
					// first item at column 5 with width 2, so the next static column starts at
					// column 7.
					int? value = null;
					_columnGroups.Add(StaticGroup);
					for (int i = 0; i < columnGrouping.StaticColumns.Count; i++)
					{
						StaticRowColumn staticRowColumn = columnGrouping.StaticColumns[i];
						// Each static column's area is built from its first report item only,
						// inside the matrix's own named range.
						ComponentRenderingArea componentRenderingArea = _context.CreateRenderingArea(staticRowColumn.ReportItems[0], _context.Worksheet.GetNamedRange(_context.GetName(_matrix)));
						AddRenderingArea(componentRenderingArea);
						if (componentRenderingArea == null)
						{
							continue;
						}
						if (!value.HasValue)
						{
							value = componentRenderingArea.ColumnNumber;
						}
						string text = _context.GetName(_matrix);
						// Static areas are named "<matrix>.StaticColumn_N" with N counted from 1.
						// The second pass looks them up by these names.
						ContainerRenderingArea containerRenderingArea = new ContainerRenderingArea($"{text}.StaticColumn_{i + 1}.Header", componentRenderingArea.Range);
						InterlacedRenderingArea interlacedRenderingArea = new InterlacedRenderingArea($"{text}.StaticColumn_{i + 1}", _context.GetName(_matrix), componentRenderingArea.Range, containerRenderingArea.Name);
						AddRenderingArea(containerRenderingArea);
						AddRenderingArea(interlacedRenderingArea);
						// The item moves to the running column, and the interlaced and header
						// areas then take the item's row, that column and the item's size.
						componentRenderingArea.Shift(0, value.Value - componentRenderingArea.ColumnNumber);
						interlacedRenderingArea.Shift(componentRenderingArea.RowNumber - interlacedRenderingArea.RowNumber, value.Value - interlacedRenderingArea.ColumnNumber);
						interlacedRenderingArea.ReSize(componentRenderingArea.RowHeight, componentRenderingArea.ColumnWidth);
						containerRenderingArea.Shift(componentRenderingArea.RowNumber - containerRenderingArea.RowNumber, value.Value - containerRenderingArea.ColumnNumber);
						containerRenderingArea.ReSize(componentRenderingArea.RowHeight, componentRenderingArea.ColumnWidth);
						containerRenderingArea.Children.Add(componentRenderingArea);
						interlacedRenderingArea.Children.Add(containerRenderingArea);
						// Nested groupings go inside this static column, with i passed on so that
						// deeper levels know which column encloses them.
						CreateMatrixColumnGroupRenderingAreas(columnGroupIndex + 1, i, interlacedRenderingArea);
						// Ranges grow after nesting so that each parent covers its new descendants
						// before the next static column is measured.
						ExpandRangesForChildren(_context, interlacedRenderingArea);
						parentContainer.Children.Add(interlacedRenderingArea);
						ExpandRangesForChildren(_context, parentContainer);
						value = value + interlacedRenderingArea.ColumnWidth;
					}
				}
			}
			else
			{
				string text2 = $"{_context.GetName(_matrix)}.{columnGrouping.DynamicColumns.Grouping.Name}";
				ExcelGenerator.Range namedRange = _context.Worksheet.GetNamedRange(text2);
				// A dynamic column grouping cannot be laid out without its "<matrix>.<grouping>"
				// named range, so a missing range throws.
				if (namedRange.IsEmpty())
				{
					throw new ArgumentException($"Named range '{text2}' does not exist.");
				}
				if (staticColumnIndex < 1)
				{
					_columnGroups.Add(columnGrouping.DynamicColumns.Grouping.Name);
				}
				string text3 = text2 + ".Header";
				ContainerRenderingArea containerRenderingArea2 = new ContainerRenderingArea(text3, namedRange);
				InterlacedRenderingArea interlacedRenderingArea2 = new InterlacedRenderingArea(namedRange.Name, _context.GetName(_matrix), namedRange, containerRenderingArea2.Name);
				AddRenderingArea(containerRenderingArea2);
				AddRenderingArea(interlacedRenderingArea2);
				// Under the second or a later static column, the header items already exist, so
				// they are copied from the cache rather than created again.
				CreateReportItemCollectionTemplate(columnGrouping.DynamicColumns.ReportItems, namedRange, containerRenderingArea2, staticColumnIndex > 0);
				// Under a static column, each header item is aligned to the parent's column and
				// width. A merged item is unmerged while it moves and is merged again only if it
				// still spans more than one cell.
				if (staticColumnIndex >= 0)
				{
					foreach (ComponentRenderingArea child in containerRenderingArea2.Children)
					{
						bool merged = child.Merged;
						if (merged)
						{
							child.UnMerge();
						}
						child.Shift(0, parentContainer.ColumnNumber - child.ColumnNumber);
						child.ReSize(child.RowHeight, parentContainer.ColumnWidth);
						if (merged && (child.ColumnWidth > 1 || child.RowHeight > 1))
						{
							child.Merge();
						}
					}
					// The grouping area is aligned to the parent without moving its siblings.
					interlacedRenderingArea2.Shift(0, parentContainer.ColumnNumber - interlacedRenderingArea2.ColumnNumber, shiftSiblings: false);
					interlacedRenderingArea2.ReSize(interlacedRenderingArea2.RowHeight, parentContainer.ColumnWidth);
				}
				CreateMatrixColumnGroupRenderingAreas(columnGroupIndex + 1, staticColumnIndex, interlacedRenderingArea2);
				// After nesting, the grouping and header areas take the width of the first header
				// item, so the header needs at least one item at this point.
				if (staticColumnIndex >= 0)
				{
					interlacedRenderingArea2.ReSize(interlacedRenderingArea2.RowHeight, containerRenderingArea2.Children[0].ColumnWidth);
					containerRenderingArea2.Shift(0, parentContainer.ColumnNumber - containerRenderingArea2.ColumnNumber, shiftSiblings: false);
					containerRenderingArea2.ReSize(containerRenderingArea2.RowHeight, containerRenderingArea2.Children[0].ColumnWidth);
				}
				interlacedRenderingArea2.Children.Add(containerRenderingArea2);
				ExpandRangesForChildren(_context, interlacedRenderingArea2);
				parentContainer.Children.Add(interlacedRenderingArea2);
				ExpandRangesForChildren(_context, parentContainer);
				// The subtotal is optional and is built only when its "<grouping>.Subtotal" named
				// range exists.
				if (columnGrouping.DynamicColumns.Subtotal != null)
				{
					string text4 = $"{text2}.Subtotal";
					ExcelGenerator.Range namedRange2 = _context.Worksheet.GetNamedRange($"{text4}");
					if (!namedRange2.IsEmpty())
					{
						// Under a static column, the 1-based column index is appended to the name.
						// For example, index 1 gives "<matrix>.<grouping>.Subtotal2", so each
						// static column has its own subtotal entry in the cache.
						if (staticColumnIndex >= 0)
						{
							text4 += $"{staticColumnIndex + 1}";
						}
						ContainerRenderingArea containerRenderingArea3 = new ContainerRenderingArea($"{text4}.Header", namedRange2);
						InterlacedRenderingArea interlacedRenderingArea3 = new InterlacedRenderingArea(text4, _context.GetName(_matrix), namedRange2, containerRenderingArea3.Name);
						AddRenderingArea(containerRenderingArea3);
						AddRenderingArea(interlacedRenderingArea3);
						CreateReportItemCollectionTemplate(columnGrouping.DynamicColumns.Subtotal.ReportItems, namedRange2, containerRenderingArea3, staticColumnIndex > 0);
						if (staticColumnIndex >= 0)
						{
							foreach (ComponentRenderingArea child2 in containerRenderingArea3.Children)
							{
								// Under a static column, the subtotal items and areas start just
								// right of the parent: at parent.ColumnNumber +
								// parent.ColumnWidth.
								child2.Shift(0, parentContainer.ColumnNumber + parentContainer.ColumnWidth - child2.ColumnNumber);
							}
							containerRenderingArea3.Shift(0, parentContainer.ColumnNumber + parentContainer.ColumnWidth - containerRenderingArea3.ColumnNumber, shiftSiblings: false);
							containerRenderingArea3.ReSize(containerRenderingArea3.RowHeight, containerRenderingArea3.Children[0].ColumnWidth);
							interlacedRenderingArea3.Shift(0, parentContainer.ColumnNumber + parentContainer.ColumnWidth - interlacedRenderingArea3.ColumnNumber, shiftSiblings: false);
							interlacedRenderingArea3.ReSize(interlacedRenderingArea3.RowHeight, containerRenderingArea3.ColumnWidth);
						}
						// The subtotal's column widths are copied from the heading of the grouping
						// area cached under text2.
						if (FindRenderingArea(text2) is InterlacedRenderingArea interlacedRenderingArea)
						{
							interlacedRenderingArea3.CopyColumnWidths(interlacedRenderingArea.HeadingRenderingArea);
						}
						interlacedRenderingArea3.Children.Add(containerRenderingArea3);
						parentContainer.Children.Add(interlacedRenderingArea3);
						ExpandRangesForChildren(_context, parentContainer);
					}
				}
			}
		}

		/// <summary>
		/// The second column pass. It walks the same levels as the layout pass and looks up the
		/// areas that pass cached. In Grouping mode it positions each dynamic subtotal and then
		/// recurses in ColumnSubtotal mode to add copies of the static columns and detail cells
		/// beneath that subtotal.
		/// </summary>
		private void CreateMatrixColumnGroupSubtotalRenderingAreas(int columnGroupIndex, int staticColumnIndex, ContainerRenderingArea parentContainer, DetailType detailType, ref int subtotalsWidth)
		{
			if (columnGroupIndex >= _matrix.ColumnGroupings.Count)
			{
				// Detail areas for the plain grouping were already made by the layout pass, so
				// only subtotal modes create them here.
				if (detailType != DetailType.Grouping)
				{
					CreateDetailRenderingArea(staticColumnIndex, parentContainer, detailType);
				}
				return;
			}
			ColumnGrouping columnGrouping = _matrix.ColumnGroupings[columnGroupIndex];
			if (columnGrouping.StaticColumns != null && columnGrouping.StaticColumns.Count != 0)
			{
				if (columnGrouping.StaticColumns != null)
				{
					// Running column for the copies, starting at the parent's column.
					int columnNumber = parentContainer.ColumnNumber;
					for (int i = 0; i < columnGrouping.StaticColumns.Count; i++)
					{
						StaticRowColumn staticRowColumn = columnGrouping.StaticColumns[i];
						ComponentRenderingArea componentRenderingArea = null;
						// The static item, header and grouping areas are all copies of the areas
						// cached by the layout pass, made at zero offset. A static column whose
						// lookups fail is skipped.
						ComponentRenderingArea componentRenderingArea2 = FindRenderingArea(_context.GetName(staticRowColumn.ReportItems[0]));
						if (componentRenderingArea2 != null)
						{
							componentRenderingArea = componentRenderingArea2.CreateDuplicateRenderingArea(0, 0);
						}
						if (componentRenderingArea == null)
						{
							continue;
						}
						string text = _context.GetName(_matrix);
						ContainerRenderingArea containerRenderingArea = FindRenderingArea($"{text}.StaticColumn_{i + 1}.Header") as ContainerRenderingArea;
						InterlacedRenderingArea interlacedRenderingArea = FindRenderingArea($"{text}.StaticColumn_{i + 1}") as InterlacedRenderingArea;
						if (containerRenderingArea == null || interlacedRenderingArea == null)
						{
							continue;
						}
						containerRenderingArea = containerRenderingArea.CreateDuplicateRenderingArea(0, 0) as ContainerRenderingArea;
						interlacedRenderingArea = interlacedRenderingArea.CreateDuplicateRenderingArea(0, 0) as InterlacedRenderingArea;
						// In subtotal mode, the copies drop the inner dynamic group header items
						// and move to the running column. They are cached, which replaces the
						// originals under the same names, and they are attached to the parent.
						if (detailType != DetailType.Grouping && interlacedRenderingArea != null && containerRenderingArea != null)
						{
							RemoveGroupHeaderReportItems(columnGroupIndex, interlacedRenderingArea);
							int num = columnNumber - interlacedRenderingArea.ColumnNumber;
							if (num != 0)
							{
								interlacedRenderingArea.Shift(0, num);
								componentRenderingArea.Shift(0, num);
								containerRenderingArea.Shift(0, num);
							}
							// The running column advances by the item's width, so the static
							// copies sit side by side.
							columnNumber += componentRenderingArea.ColumnWidth;
							AddRenderingArea(containerRenderingArea);
							AddRenderingArea(interlacedRenderingArea);
							interlacedRenderingArea.ReSize(componentRenderingArea.RowHeight, componentRenderingArea.ColumnWidth);
							containerRenderingArea.Shift(componentRenderingArea.RowNumber - containerRenderingArea.RowNumber, componentRenderingArea.ColumnNumber - containerRenderingArea.ColumnNumber);
							containerRenderingArea.ReSize(componentRenderingArea.RowHeight, componentRenderingArea.ColumnWidth);
							CreateMatrixColumnGroupSubtotalRenderingAreas(columnGroupIndex + 1, i, interlacedRenderingArea, detailType, ref subtotalsWidth);
							ExpandRangesForChildren(_context, interlacedRenderingArea);
							parentContainer.Children.Add(interlacedRenderingArea);
						}
						else
						{
							// In Grouping mode, the copy serves only as the parent for the
							// recursion and is not attached anywhere.
							CreateMatrixColumnGroupSubtotalRenderingAreas(columnGroupIndex + 1, i, interlacedRenderingArea, detailType, ref subtotalsWidth);
						}
					}
				}
				return;
			}
			// In subtotal mode, dynamic levels add nothing and are passed through, so a subtotal
			// holds no nested subtotals.
			if (detailType != DetailType.Grouping)
			{
				CreateMatrixColumnGroupSubtotalRenderingAreas(columnGroupIndex + 1, staticColumnIndex, parentContainer, detailType, ref subtotalsWidth);
				return;
			}
			string text2 = $"{_context.GetName(_matrix)}.{columnGrouping.DynamicColumns.Grouping.Name}";
			ExcelGenerator.Range namedRange = _context.Worksheet.GetNamedRange(text2);
			InterlacedRenderingArea interlacedRenderingArea2 = null;
			if (!namedRange.IsEmpty())
			{
				interlacedRenderingArea2 = FindRenderingArea(namedRange.Name) as InterlacedRenderingArea;
			}
			if (interlacedRenderingArea2 != null && columnGrouping.DynamicColumns.Subtotal != null)
			{
				// For a Before subtotal, inner levels are handled before this subtotal is placed.
				// For an After subtotal, they are handled once it is placed.
				if (columnGrouping.DynamicColumns.Subtotal.Position == SubtotalPosition.Before)
				{
					CreateMatrixColumnGroupSubtotalRenderingAreas(columnGroupIndex + 1, staticColumnIndex, interlacedRenderingArea2, detailType, ref subtotalsWidth);
				}
				string text3 = $"{text2}.Subtotal";
				if (!_context.Worksheet.GetNamedRange(text3).IsEmpty())
				{
					if (staticColumnIndex >= 0)
					{
						text3 += $"{staticColumnIndex + 1}";
					}
					ContainerRenderingArea containerRenderingArea2 = FindRenderingArea(text3 + ".Header") as ContainerRenderingArea;
					InterlacedRenderingArea interlacedRenderingArea3 = FindRenderingArea(text3) as InterlacedRenderingArea;
					if (containerRenderingArea2 != null && interlacedRenderingArea3 != null)
					{
						// Once earlier subtotals have been placed, the areas around this subtotal
						// are shifted right by its width to make room.
						if (subtotalsWidth > 0)
						{
							Utils.ShiftRenderingAreasRight(interlacedRenderingArea3, BuildRenderingAreaList(interlacedRenderingArea3), interlacedRenderingArea3.ColumnWidth);
						}
						// A subtotal narrower than the grouping heading is widened to the
						// heading's width, its header is merged across that width, and the context
						// is told how many columns were inserted. Example: heading width 3,
						// subtotal width 1, so 2 columns are inserted.
						if (interlacedRenderingArea3.ColumnWidth < interlacedRenderingArea2.HeadingRenderingArea.ColumnWidth)
						{
							int num2 = interlacedRenderingArea2.HeadingRenderingArea.ColumnWidth - interlacedRenderingArea3.ColumnWidth;
							interlacedRenderingArea3.ReSize(interlacedRenderingArea3.RowHeight, interlacedRenderingArea2.HeadingRenderingArea.ColumnWidth);
							interlacedRenderingArea3.MergeHeader(0, interlacedRenderingArea2.HeadingRenderingArea.ColumnWidth, adjustColumns: true, addColumns: false, _context);
							interlacedRenderingArea3.CopyColumnWidths(interlacedRenderingArea2.HeadingRenderingArea);
							_context.InsertedColumns(this, interlacedRenderingArea3.ColumnNumber, num2);
						}
						if (columnGrouping.DynamicColumns.Subtotal.Position == SubtotalPosition.Before)
						{
							// Only a top-level Before subtotal is offset by the widths of the
							// subtotals already placed.
							if (staticColumnIndex == -1)
							{
								interlacedRenderingArea3.Shift(0, subtotalsWidth, adjustColumns: true, adjustRows: true);
								if (subtotalsWidth > 0)
								{
									interlacedRenderingArea3.CopyColumnWidths(interlacedRenderingArea2.HeadingRenderingArea);
								}
							}
						}
						else
						{
							// For After, the grouping moves right by the subtotal's width, and the
							// subtotal moves to the column where the grouping started. Example:
							// grouping at column 3 and subtotal width 2, so the grouping goes to
							// column 5 and the subtotal to column 3.
							int columnNumber2 = interlacedRenderingArea2.ColumnNumber;
							interlacedRenderingArea2.Shift(0, interlacedRenderingArea3.ColumnWidth);
							int distance = columnNumber2 - interlacedRenderingArea3.ColumnNumber;
							interlacedRenderingArea3.Shift(0, distance);
						}
						// Fills the subtotal with copies of the inner static columns and detail
						// cells.
						CreateMatrixColumnGroupSubtotalRenderingAreas(columnGroupIndex + 1, staticColumnIndex, interlacedRenderingArea3, DetailType.ColumnSubtotal, ref subtotalsWidth);
						ExpandRangesForChildren(_context, this);
						int num3 = 0;
						// Counts the dynamic groupings directly inside this one, stopping at the
						// first static level. Example: two inner dynamic levels and then a static
						// one give 2, so the header merge is called with a span of 3.
						for (int j = columnGroupIndex + 1; j < _matrix.ColumnGroupings.Count && (_matrix.ColumnGroupings[j].StaticColumns == null || _matrix.ColumnGroupings[j].StaticColumns.Count <= 0); j++)
						{
							num3++;
						}
						if (num3 > 0)
						{
							interlacedRenderingArea3.MergeHeader(0, num3 + 1, adjustColumns: false, addColumns: false, _context);
							ExpandRangesForChildren(_context, interlacedRenderingArea3);
						}
						// Adds this subtotal's width so that later Before subtotals are offset
						// past it.
						subtotalsWidth += interlacedRenderingArea3.ColumnWidth;
					}
				}
				if (columnGrouping.DynamicColumns.Subtotal.Position == SubtotalPosition.After)
				{
					CreateMatrixColumnGroupSubtotalRenderingAreas(columnGroupIndex + 1, staticColumnIndex, interlacedRenderingArea2, detailType, ref subtotalsWidth);
				}
			}
			else
			{
				CreateMatrixColumnGroupSubtotalRenderingAreas(columnGroupIndex + 1, staticColumnIndex, interlacedRenderingArea2, detailType, ref subtotalsWidth);
			}
		}

		/// <summary>
		/// Walks down from a copied static area through the later dynamic groupings, skipping
		/// static levels. For each one it steps into the child named after the grouping and then
		/// into its ".Header" child, and removes the header item named after the grouping's first
		/// report item. If a child is found but is not a container, the walk stops.
		/// </summary>
		private void RemoveGroupHeaderReportItems(int columnGroupIndex, ContainerRenderingArea staticRenderingArea)
		{
			for (int i = columnGroupIndex + 1; i < _matrix.ColumnGroupings.Count; i++)
			{
				if (_matrix.ColumnGroupings[i].StaticColumns != null && _matrix.ColumnGroupings[i].StaticColumns.Count != 0)
				{
					continue;
				}
				string text = $"{_context.GetName(_matrix)}.{_matrix.ColumnGroupings[i].DynamicColumns.Grouping.Name}";
				foreach (ComponentRenderingArea child in staticRenderingArea.Children)
				{
					if (child.Name == text)
					{
						staticRenderingArea = child as ContainerRenderingArea;
						break;
					}
				}
				if (staticRenderingArea == null)
				{
					break;
				}
				text += ".Header";
				foreach (ComponentRenderingArea child2 in staticRenderingArea.Children)
				{
					if (child2.Name == text)
					{
						staticRenderingArea = child2 as ContainerRenderingArea;
						break;
					}
				}
				if (staticRenderingArea == null)
				{
					break;
				}
				int num = 0;
				while (num < staticRenderingArea.Children.Count && staticRenderingArea.Children[num].Name != _context.GetName(_matrix.ColumnGroupings[i].DynamicColumns.ReportItems[0]))
				{
					num++;
				}
				if (num < staticRenderingArea.Children.Count)
				{
					staticRenderingArea.Children.RemoveAt(num);
				}
			}
		}

		/// <summary>
		/// Creates one detail area per matrix row. Every detail area comes from the same
		/// "&lt;matrix&gt;.Detail" named range and is named with the row index appended, for
		/// example "_0". A missing range throws.
		/// </summary>
		private void CreateDetailRenderingArea(int staticColumnIndex, ContainerRenderingArea parentContainer, DetailType detailType)
		{
			for (int i = 0; i < _matrix.MatrixRows.Count; i++)
			{
				string text = $"{_context.GetName(_matrix)}.Detail";
				ExcelGenerator.Range namedRange = _context.Worksheet.GetNamedRange(text);
				if (namedRange.IsEmpty())
				{
					throw new ArgumentException($"Named range '{text}' does not exist.");
				}
				MatrixDetailRenderingArea matrixDetailRenderingArea = new MatrixDetailRenderingArea($"{namedRange.Name}_{i}", namedRange);
				AddRenderingArea(matrixDetailRenderingArea);
				// With no enclosing static column, the detail takes every cell of the row.
				// Otherwise it takes only the cell whose index equals the static column's index.
				if (staticColumnIndex == -1)
				{
					CreateMatrixRowTemplate(_matrix.MatrixRows[i], namedRange, matrixDetailRenderingArea, detailType != DetailType.Grouping);
				}
				else
				{
					CreatePartialMatrixRowTemplate(_matrix.MatrixRows[i], namedRange, matrixDetailRenderingArea, staticColumnIndex, detailType != DetailType.Grouping);
				}
				// Any area in the detail whose cell text contains the marker is recorded for
				// OverrideSubtotalStyles.
				foreach (ComponentRenderingArea flatListOfChild in GetFlatListOfChildren(matrixDetailRenderingArea))
				{
					if (flatListOfChild.Cell != null && flatListOfChild.Cell.Text.Contains(TemplateSubtotalApplyText))
					{
						_subtotalOverrides.Add(flatListOfChild.Name);
					}
				}
				// Each branch first moves the detail onto its first child's cell. The detail then
				// follows the parent: its column for subtotal copies in the column direction and
				// for plain details, or its row for row subtotals.
				if (detailType == DetailType.ColumnSubtotal)
				{
					if (matrixDetailRenderingArea.Children.Count > 0)
					{
						matrixDetailRenderingArea.Shift(matrixDetailRenderingArea.Children[0].RowNumber - matrixDetailRenderingArea.RowNumber, matrixDetailRenderingArea.Children[0].ColumnNumber - matrixDetailRenderingArea.ColumnNumber, shiftSiblings: false);
					}
					int distance = parentContainer.ColumnNumber - matrixDetailRenderingArea.ColumnNumber;
					matrixDetailRenderingArea.Shift(0, distance, adjustColumns: true);
				}
				else if (detailType == DetailType.RowSubtotal)
				{
					if (matrixDetailRenderingArea.Children.Count > 0)
					{
						matrixDetailRenderingArea.Shift(matrixDetailRenderingArea.Children[0].RowNumber - matrixDetailRenderingArea.RowNumber, matrixDetailRenderingArea.Children[0].ColumnNumber - matrixDetailRenderingArea.ColumnNumber, shiftSiblings: false);
					}
					int distance2 = parentContainer.RowNumber - matrixDetailRenderingArea.RowNumber;
					matrixDetailRenderingArea.Shift(distance2, 0, adjustColumns: true);
				}
				else
				{
					if (matrixDetailRenderingArea.Children.Count > 0)
					{
						matrixDetailRenderingArea.Shift(matrixDetailRenderingArea.Children[0].RowNumber - matrixDetailRenderingArea.RowNumber, matrixDetailRenderingArea.Children[0].ColumnNumber - matrixDetailRenderingArea.ColumnNumber, shiftSiblings: false);
					}
					matrixDetailRenderingArea.Shift(0, parentContainer.ColumnNumber - matrixDetailRenderingArea.ColumnNumber);
				}
				// The detail takes the size of its first child only.
				if (matrixDetailRenderingArea.Children.Count > 0)
				{
					matrixDetailRenderingArea.ReSize(matrixDetailRenderingArea.Children[0].RowHeight, matrixDetailRenderingArea.Children[0].ColumnWidth);
				}
				parentContainer.Children.Add(matrixDetailRenderingArea);
				ExpandRangesForChildren(_context, matrixDetailRenderingArea);
			}
		}

		/// <summary>
		/// The row-axis counterpart of the column layout pass. Its base case creates no detail
		/// areas, because those come from the column pass. Static rows use
		/// MatrixGroupingRenderingArea areas named "&lt;matrix&gt;.StaticRow_N".
		/// </summary>
		private void CreateMatrixRowGroupRenderingAreas(int rowGroupIndex, int staticRowIndex, ContainerRenderingArea parentContainer)
		{
			if (rowGroupIndex >= _matrix.RowGroupings.Count)
			{
				return;
			}
			RowGrouping rowGrouping = _matrix.RowGroupings[rowGroupIndex];
			if (rowGrouping.StaticRows != null && rowGrouping.StaticRows.Count > 0)
			{
				if (rowGrouping.StaticRows != null)
				{
					_rowGroups.Add(StaticGroup);
					// All static row items are created and cached before any of them is laid out.
					// They are then stacked from the row of the first non-null item, each starting
					// below the one before.
					ComponentRenderingArea[] array = new ComponentRenderingArea[rowGrouping.StaticRows.Count];
					StaticRowColumn staticRowColumn;
					for (int i = 0; i < rowGrouping.StaticRows.Count; i++)
					{
						staticRowColumn = rowGrouping.StaticRows[i];
						array[i] = _context.CreateRenderingArea(staticRowColumn.ReportItems[0], _context.Worksheet.GetNamedRange(_context.GetName(_matrix)));
						AddRenderingArea(array[i]);
					}
					int? num = null;
					for (int j = 0; j < rowGrouping.StaticRows.Count; j++)
					{
						ComponentRenderingArea componentRenderingArea = array[j];
						if (componentRenderingArea == null)
						{
							continue;
						}
						if (!num.HasValue)
						{
							num = componentRenderingArea.RowNumber;
						}
						else
						{
							componentRenderingArea.Shift(num.Value - componentRenderingArea.RowNumber, 0);
						}
						string text = _context.GetName(_matrix);
						ContainerRenderingArea containerRenderingArea = new ContainerRenderingArea($"{text}.StaticRow_{j + 1}.Header", componentRenderingArea.Range);
						MatrixGroupingRenderingArea matrixGroupingRenderingArea = new MatrixGroupingRenderingArea($"{text}.StaticRow_{j + 1}", componentRenderingArea.Range, containerRenderingArea.Name);
						AddRenderingArea(containerRenderingArea);
						AddRenderingArea(matrixGroupingRenderingArea);
						componentRenderingArea.Shift(num.Value - componentRenderingArea.RowNumber, 0);
						matrixGroupingRenderingArea.Shift(num.Value - matrixGroupingRenderingArea.RowNumber, componentRenderingArea.ColumnNumber - matrixGroupingRenderingArea.ColumnNumber);
						matrixGroupingRenderingArea.ReSize(componentRenderingArea.RowHeight, componentRenderingArea.ColumnWidth);
						containerRenderingArea.Shift(num.Value - containerRenderingArea.RowNumber, componentRenderingArea.ColumnNumber - containerRenderingArea.ColumnNumber);
						containerRenderingArea.ReSize(componentRenderingArea.RowHeight, componentRenderingArea.ColumnWidth);
						containerRenderingArea.Children.Add(componentRenderingArea);
						matrixGroupingRenderingArea.Children.Add(containerRenderingArea);
						// Nested row groupings go inside this static row, with j passed on so that
						// deeper levels know which row encloses them.
						CreateMatrixRowGroupRenderingAreas(rowGroupIndex + 1, j, matrixGroupingRenderingArea);
						ExpandRangesForChildren(_context, matrixGroupingRenderingArea);
						parentContainer.Children.Add(matrixGroupingRenderingArea);
						ExpandRangesForChildren(_context, parentContainer);
						num = num + matrixGroupingRenderingArea.RowHeight;
					}
				}
			}
			else
			{
				string text2 = $"{_context.GetName(_matrix)}.{rowGrouping.DynamicRows.Grouping.Name}";
				ExcelGenerator.Range namedRange = _context.Worksheet.GetNamedRange(text2);
				if (namedRange.IsEmpty())
				{
					throw new ArgumentException($"Named range '{text2}' does not exist.");
				}
				if (staticRowIndex < 1)
				{
					_rowGroups.Add(rowGrouping.DynamicRows.Grouping.Name);
				}
				string text3 = namedRange.Name + ".Header";
				ContainerRenderingArea containerRenderingArea2 = new ContainerRenderingArea(text3, namedRange);
				MatrixGroupingRenderingArea matrixGroupingRenderingArea2 = new MatrixGroupingRenderingArea(namedRange.Name, namedRange, containerRenderingArea2.Name);
				AddRenderingArea(containerRenderingArea2);
				AddRenderingArea(matrixGroupingRenderingArea2);
				CreateReportItemCollectionTemplate(rowGrouping.DynamicRows.ReportItems, namedRange, containerRenderingArea2, staticRowIndex > 0);
				if (staticRowIndex >= 0)
				{
					// Under a static row, each header item moves to the header's row plus
					// staticRowIndex and takes the parent's height. A merged item is unmerged
					// while it moves and merged again only if it still spans more than one cell.
					foreach (ComponentRenderingArea child in containerRenderingArea2.Children)
					{
						bool merged = child.Merged;
						if (merged)
						{
							child.UnMerge();
						}
						child.Shift(containerRenderingArea2.RowNumber + staticRowIndex - child.RowNumber, 0);
						child.ReSize(parentContainer.RowHeight, child.ColumnWidth);
						if (merged && (child.ColumnWidth > 1 || child.RowHeight > 1))
						{
							child.Merge();
						}
					}
				}
				CreateMatrixRowGroupRenderingAreas(rowGroupIndex + 1, staticRowIndex, matrixGroupingRenderingArea2);
				if (staticRowIndex >= 0)
				{
					// The shift is the larger of staticRowIndex and the gap between the parent's
					// row and the grouping's row. Example: index 1, parent at row 10 and grouping
					// at row 8 give a shift of 2.
					int num2 = Math.Max(staticRowIndex, parentContainer.RowNumber - matrixGroupingRenderingArea2.RowNumber);
					foreach (ComponentRenderingArea child2 in containerRenderingArea2.Children)
					{
						// Header items that sit above the parent are moved down to the parent's
						// row. Items already at or below it stay where they are.
						int distance = parentContainer.RowNumber - child2.RowNumber;
						if (distance > 0)
						{
							child2.Shift(distance, 0);
						}
					}
					matrixGroupingRenderingArea2.Shift(num2, 0, shiftSiblings: false);
					// The grouping and header areas take the first header item's height, so the
					// header needs at least one item.
					matrixGroupingRenderingArea2.ReSize(containerRenderingArea2.Children[0].RowHeight, matrixGroupingRenderingArea2.ColumnWidth);
					containerRenderingArea2.Shift(num2, 0, shiftSiblings: false);
					containerRenderingArea2.ReSize(containerRenderingArea2.Children[0].RowHeight, containerRenderingArea2.ColumnWidth);
				}
				matrixGroupingRenderingArea2.Children.Add(containerRenderingArea2);
				parentContainer.Children.Add(matrixGroupingRenderingArea2);
				ExpandRangesForChildren(_context, matrixGroupingRenderingArea2);
				if (rowGrouping.DynamicRows.Subtotal != null)
				{
					string text4 = $"{text2}.Subtotal";
					ExcelGenerator.Range namedRange2 = _context.Worksheet.GetNamedRange(text4);
					if (!namedRange2.IsEmpty())
					{
						if (staticRowIndex >= 0)
						{
							text4 += $"{staticRowIndex + 1}";
						}
						ContainerRenderingArea containerRenderingArea3 = new ContainerRenderingArea(text4 + ".Header", namedRange2);
						InterlacedRenderingArea interlacedRenderingArea = new InterlacedRenderingArea(text4, _context.GetName(_matrix), namedRange2, containerRenderingArea3.Name);
						AddRenderingArea(containerRenderingArea3);
						AddRenderingArea(interlacedRenderingArea);
						CreateReportItemCollectionTemplate(rowGrouping.DynamicRows.Subtotal.ReportItems, namedRange2, containerRenderingArea3, staticRowIndex > 0);
						if (staticRowIndex >= 0)
						{
							foreach (ComponentRenderingArea child3 in containerRenderingArea3.Children)
							{
								// Under a static row, the subtotal starts just below the parent.
								// Example: parent at row 4 with height 2, so the subtotal goes to
								// row 6.
								child3.Shift(parentContainer.RowNumber + parentContainer.RowHeight - child3.RowNumber, 0);
							}
							containerRenderingArea3.Shift(parentContainer.RowNumber + parentContainer.RowHeight - containerRenderingArea3.RowNumber, 0, shiftSiblings: false);
							containerRenderingArea3.ReSize(containerRenderingArea3.RowHeight, containerRenderingArea3.Children[0].ColumnWidth);
							interlacedRenderingArea.Shift(parentContainer.RowNumber + parentContainer.RowHeight - interlacedRenderingArea.RowNumber, 0, shiftSiblings: false);
							interlacedRenderingArea.ReSize(interlacedRenderingArea.RowHeight, containerRenderingArea3.ColumnWidth);
						}
						interlacedRenderingArea.Children.Add(containerRenderingArea3);
						parentContainer.Children.Add(interlacedRenderingArea);
						ExpandRangesForChildren(_context, parentContainer);
					}
				}
			}
		}

		/// <summary>
		/// The second row pass, mirroring the column version. It places each dynamic row subtotal,
		/// keeps the context's count of unprocessed rows in step as the matrix grows, and recurses
		/// in RowSubtotal mode to add static row copies beneath the subtotal.
		/// </summary>
		private void CreateMatrixRowGroupSubtotalRenderingAreas(int rowGroupIndex, int staticRowIndex, ContainerRenderingArea parentContainer, DetailType detailType, ref int subtotalsHeight)
		{
			if (rowGroupIndex >= _matrix.RowGroupings.Count)
			{
				return;
			}
			RowGrouping rowGrouping = _matrix.RowGroupings[rowGroupIndex];
			if (rowGrouping.StaticRows == null || rowGrouping.StaticRows.Count == 0)
			{
				if (detailType != DetailType.Grouping)
				{
					CreateMatrixRowGroupSubtotalRenderingAreas(rowGroupIndex + 1, staticRowIndex, parentContainer, detailType, ref subtotalsHeight);
					return;
				}
				string text = $"{_context.GetName(_matrix)}.{rowGrouping.DynamicRows.Grouping.Name}";
				ExcelGenerator.Range namedRange = _context.Worksheet.GetNamedRange(text);
				MatrixGroupingRenderingArea matrixGroupingRenderingArea = null;
				if (!namedRange.IsEmpty())
				{
					matrixGroupingRenderingArea = FindRenderingArea(namedRange.Name) as MatrixGroupingRenderingArea;
				}
				if (matrixGroupingRenderingArea != null && rowGrouping.DynamicRows.Subtotal != null)
				{
					if (rowGrouping.DynamicRows.Subtotal.Position == SubtotalPosition.Before)
					{
						CreateMatrixRowGroupSubtotalRenderingAreas(rowGroupIndex + 1, staticRowIndex, matrixGroupingRenderingArea, detailType, ref subtotalsHeight);
					}
					string text2 = $"{text}.Subtotal";
					if (!_context.Worksheet.GetNamedRange(text2).IsEmpty())
					{
						if (staticRowIndex >= 0)
						{
							text2 += $"{staticRowIndex + 1}";
						}
						ContainerRenderingArea containerRenderingArea = FindRenderingArea(text2 + ".Header") as ContainerRenderingArea;
						InterlacedRenderingArea interlacedRenderingArea = FindRenderingArea(text2) as InterlacedRenderingArea;
						if (containerRenderingArea != null && interlacedRenderingArea != null)
						{
							// Rows are made for this subtotal only at the top level and only after
							// earlier subtotals exist.
							if (subtotalsHeight > 0 && staticRowIndex == -1)
							{
								Utils.ShiftRenderingAreasDown(interlacedRenderingArea, BuildRenderingAreaList(interlacedRenderingArea), interlacedRenderingArea.RowHeight);
							}
							// A subtotal shorter than the grouping heading is made as tall as the
							// heading, and the extra rows are reported to the context.
							if (interlacedRenderingArea.RowHeight < matrixGroupingRenderingArea.HeadingRenderingArea.RowHeight)
							{
								int num = matrixGroupingRenderingArea.HeadingRenderingArea.RowHeight - interlacedRenderingArea.RowHeight;
								interlacedRenderingArea.ReSize(matrixGroupingRenderingArea.HeadingRenderingArea.RowHeight, interlacedRenderingArea.ColumnWidth);
								interlacedRenderingArea.MergeHeader(0, matrixGroupingRenderingArea.HeadingRenderingArea.RowHeight, adjustColumns: false, addColumns: false, _context);
								interlacedRenderingArea.CopyRowHeights(matrixGroupingRenderingArea.HeadingRenderingArea, true);
								_context.InsertedRows(this, interlacedRenderingArea.RowNumber, num);
							}
							// The matrix height before the subtotal moves. It is used below to
							// work out how many rows the matrix grew by.
							int rowHeight = base.RowHeight;
							if (rowGrouping.DynamicRows.Subtotal.Position == SubtotalPosition.Before)
							{
								if (staticRowIndex == -1)
								{
									interlacedRenderingArea.Shift(subtotalsHeight, 0, adjustColumns: true, adjustRows: true);
									if (subtotalsHeight > 0)
									{
										interlacedRenderingArea.CopyRowHeights(matrixGroupingRenderingArea.HeadingRenderingArea, true);
									}
								}
							}
							else
							{
								// For After, the rows below the matrix are first adjusted by the
								// subtotal's height, because the subtotal and grouping are about
								// to swap places.
								int num2 = interlacedRenderingArea.RowHeight;
								_context.AdjustUnprocessedRows(base.RowNumber + base.RowHeight - 1, num2);
								int rowNumber = interlacedRenderingArea.RowNumber;
								// Merged areas inside the grouping are unmerged before anything
								// moves and merged again afterwards, so each merge is rebuilt at
								// its new position.
								List<ComponentRenderingArea> mergedAreas = GetMergedAreas(matrixGroupingRenderingArea);
								foreach (ComponentRenderingArea item3 in mergedAreas)
								{
									item3.UnMerge();
								}
								interlacedRenderingArea.Shift(interlacedRenderingArea.RowHeight, 0);
								int rowNumber2 = matrixGroupingRenderingArea.RowNumber;
								bool merged = matrixGroupingRenderingArea.Merged;
								if (merged)
								{
									matrixGroupingRenderingArea.UnMerge();
								}
								matrixGroupingRenderingArea.Shift(interlacedRenderingArea.RowHeight, 0);
								// The distance is the grouping's original row minus the subtotal's
								// row before the moves, minus one. Example: grouping at row 3 and
								// subtotal at row 5 give a distance of -3.
								interlacedRenderingArea.Shift(rowNumber2 - (rowNumber + 1), 0, adjustColumns: true, adjustRows: true);
								foreach (ComponentRenderingArea item4 in mergedAreas)
								{
									item4.Merge();
								}
								if (merged)
								{
									matrixGroupingRenderingArea.Merge();
								}
								if (subtotalsHeight > 0 && staticRowIndex == -1)
								{
									matrixGroupingRenderingArea.CopyRowHeights(interlacedRenderingArea.HeadingRenderingArea, false);
								}
								// If the matrix grew by a different amount than the subtotal's
								// height, the rows below the new bottom are adjusted by the
								// difference.
								int num3 = base.RowHeight - rowHeight;
								if (num3 != num2)
								{
									_context.AdjustUnprocessedRows(base.RowNumber + base.RowHeight, num3 - num2);
								}
							}
							// Any growth of the matrix height is reported as rows inserted at the
							// subtotal.
							if (rowHeight < base.RowHeight)
							{
								int distance = base.RowHeight - rowHeight;
								_context.InsertedRows(this, interlacedRenderingArea.RowNumber, distance);
							}
							CreateMatrixRowGroupSubtotalRenderingAreas(rowGroupIndex + 1, staticRowIndex, interlacedRenderingArea, DetailType.RowSubtotal, ref subtotalsHeight);
							ExpandRangesForChildren(_context, this);
							int num4 = 0;
							// Adds up the header widths of the dynamic row groupings directly
							// inside this one, up to the first static level. Each of those headers
							// must be in the cache. Example: heading width 1 and two inner headers
							// of width 1 give a merge span of 3.
							for (int j = rowGroupIndex + 1; j < _matrix.RowGroupings.Count && (_matrix.RowGroupings[j].StaticRows == null || _matrix.RowGroupings[j].StaticRows.Count <= 0); j++)
							{
								string text3 = $"{_context.GetName(_matrix)}.{_matrix.RowGroupings[j].DynamicRows.Grouping.Name}.Header";
								ComponentRenderingArea componentRenderingArea = FindRenderingArea(text3);
								num4 += componentRenderingArea.ColumnWidth;
							}
							if (num4 > 0)
							{
								interlacedRenderingArea.MergeHeader(0, num4 + interlacedRenderingArea.HeadingRenderingArea.ColumnWidth, adjustColumns: true, addColumns: false, _context);
								ExpandRangesForChildren(_context, interlacedRenderingArea);
							}
							// Adds this subtotal's height so that later top-level subtotals are
							// offset past it.
							subtotalsHeight += interlacedRenderingArea.RowHeight;
						}
					}
					if (rowGrouping.DynamicRows.Subtotal.Position == SubtotalPosition.After)
					{
						CreateMatrixRowGroupSubtotalRenderingAreas(rowGroupIndex + 1, staticRowIndex, matrixGroupingRenderingArea, detailType, ref subtotalsHeight);
					}
				}
				else
				{
					CreateMatrixRowGroupSubtotalRenderingAreas(rowGroupIndex + 1, staticRowIndex, matrixGroupingRenderingArea, detailType, ref subtotalsHeight);
				}
				return;
			}
			if (rowGrouping.StaticRows != null)
			{
				// Running row for the static row copies, starting at the parent's row.
				int rowNumber3 = parentContainer.RowNumber;
				for (int k = 0; k < rowGrouping.StaticRows.Count; k++)
				{
					StaticRowColumn staticRowColumn = rowGrouping.StaticRows[k];
					ComponentRenderingArea componentRenderingArea2 = null;
					ComponentRenderingArea componentRenderingArea3 = FindRenderingArea(_context.GetName(staticRowColumn.ReportItems[0]));
					if (componentRenderingArea3 != null)
					{
						componentRenderingArea2 = componentRenderingArea3.CreateDuplicateRenderingArea(0, 0);
					}
					if (componentRenderingArea2 == null)
					{
						continue;
					}
					string text4 = _context.GetName(_matrix);
					if (!(FindRenderingArea($"{text4}.StaticRow_{k + 1}.Header") is ContainerRenderingArea containerRenderingArea4))
					{
						continue;
					}
					if (!(FindRenderingArea($"{text4}.StaticRow_{k + 1}") is MatrixGroupingRenderingArea matrixGroupingRenderingArea2))
					{
						continue;
					}
					containerRenderingArea4 = containerRenderingArea4.CreateDuplicateRenderingArea(0, 0) as ContainerRenderingArea;
					matrixGroupingRenderingArea2 = matrixGroupingRenderingArea2.CreateDuplicateRenderingArea(0, 0) as MatrixGroupingRenderingArea;
					// In subtotal mode, the copies are stacked from the running row, with the item
					// aligned separately from its grouping and header. They are cached and
					// attached. In Grouping mode, the copy only carries the recursion.
					if (detailType != DetailType.Grouping && matrixGroupingRenderingArea2 != null && containerRenderingArea4 != null)
					{
						int num5 = rowNumber3 - matrixGroupingRenderingArea2.RowNumber;
						if (num5 != 0)
						{
							matrixGroupingRenderingArea2.Shift(num5, 0);
							containerRenderingArea4.Shift(num5, 0);
						}
						num5 = rowNumber3 - componentRenderingArea2.RowNumber;
						if (num5 != 0)
						{
							componentRenderingArea2.Shift(num5, 0);
						}
						rowNumber3 += componentRenderingArea2.RowHeight;
						AddRenderingArea(containerRenderingArea4);
						AddRenderingArea(matrixGroupingRenderingArea2);
						matrixGroupingRenderingArea2.ReSize(componentRenderingArea2.RowHeight, componentRenderingArea2.ColumnWidth);
						containerRenderingArea4.Shift(componentRenderingArea2.RowNumber - containerRenderingArea4.RowNumber, componentRenderingArea2.ColumnNumber - containerRenderingArea4.ColumnNumber);
						containerRenderingArea4.ReSize(componentRenderingArea2.RowHeight, componentRenderingArea2.ColumnWidth);
						CreateMatrixRowGroupSubtotalRenderingAreas(rowGroupIndex + 1, k, matrixGroupingRenderingArea2, detailType, ref subtotalsHeight);
						ExpandRangesForChildren(_context, matrixGroupingRenderingArea2);
						parentContainer.Children.Add(matrixGroupingRenderingArea2);
					}
					else
					{
						CreateMatrixRowGroupSubtotalRenderingAreas(rowGroupIndex + 1, k, matrixGroupingRenderingArea2, detailType, ref subtotalsHeight);
					}
				}
			}
		}

		/// <summary>
		/// Returns every merged area in the subtree, the given container included, because the flat
		/// list contains its root.
		/// </summary>
		private List<ComponentRenderingArea> GetMergedAreas(ContainerRenderingArea componentRenderingArea)
		{
			List<ComponentRenderingArea> list = new List<ComponentRenderingArea>();
			foreach (ComponentRenderingArea flatListOfChild in GetFlatListOfChildren(componentRenderingArea))
			{
				if (flatListOfChild.Merged)
				{
					list.Add(flatListOfChild);
				}
			}
			return list;
		}

		/// <summary>
		/// Collects the child and sibling lists of every container ancestor, nearest first, and
		/// then the body's. This is the set of areas shifted to make room for a subtotal.
		/// </summary>
		private List<ComponentRenderingArea> BuildRenderingAreaList(ComponentRenderingArea containerRenderingArea)
		{
			List<ComponentRenderingArea> list = new List<ComponentRenderingArea>();
			ComponentRenderingArea parent = containerRenderingArea.Parent;
			while (parent != null)
			{
				if (parent is ContainerRenderingArea containerRenderingArea2)
				{
					list.AddRange(containerRenderingArea2.ChildrenWithSiblings);
				}
				parent = parent.Parent;
			}
			list.AddRange(_context.Body.ChildrenWithSiblings);
			return list;
		}

		private void CreateMatrixRowTemplate(MatrixRow matrixRow, ExcelGenerator.Range range, ContainerRenderingArea containerRenderingArea, bool alreadyExists)
		{
			foreach (MatrixCell matrixCell in matrixRow.MatrixCells)
			{
				if (matrixCell != null && matrixCell.ReportItems.Count > 0)
				{
					CreateReportItemCollectionTemplate(matrixCell.ReportItems, range, containerRenderingArea, alreadyExists);
				}
			}
		}

		private void CreatePartialMatrixRowTemplate(MatrixRow matrixRow, ExcelGenerator.Range range, ContainerRenderingArea containerRenderingArea, int index, bool alreadyExists)
		{
			if (index >= 0 && index < matrixRow.MatrixCells.Count)
			{
				MatrixCell matrixCell = matrixRow.MatrixCells[index];
				if (matrixCell.ReportItems.Count > 0)
				{
					CreateReportItemCollectionTemplate(matrixCell.ReportItems, range, containerRenderingArea, alreadyExists);
				}
			}
		}

		/// <summary>
		/// Visits every container in the subtree. A container's range is replaced with the union of
		/// its own subtree only when its current range does not already contain that union, so
		/// ranges never shrink here.
		/// </summary>
		private static void ExpandRangesForChildren(ExcelRenderingContext context, ContainerRenderingArea containerRenderingArea)
		{
			Stack<ContainerRenderingArea> stack = new Stack<ContainerRenderingArea>();
			stack.Push(containerRenderingArea);
			while (stack.Count > 0)
			{
				ContainerRenderingArea containerRenderingArea2 = stack.Pop();
				ExcelGenerator.Range range = context.UnionRanges(GetFlatListOfChildren(containerRenderingArea2));
				if (!containerRenderingArea2.Range.Contains(range))
				{
					containerRenderingArea2.Range = range;
				}
				foreach (ComponentRenderingArea child in containerRenderingArea2.Children)
				{
					if (child is ContainerRenderingArea item)
					{
						stack.Push(item);
					}
				}
			}
		}

		/// <summary>
		/// Lists the container and all its descendants in depth-first pre-order. Because of the
		/// stack, the children of a node come out in reverse order.
		/// </summary>
		private static List<ComponentRenderingArea> GetFlatListOfChildren(ContainerRenderingArea containerRenderingArea)
		{
			List<ComponentRenderingArea> list = new List<ComponentRenderingArea>();
			Stack<ComponentRenderingArea> stack = new Stack<ComponentRenderingArea>();
			stack.Push(containerRenderingArea);
			while (stack.Count > 0)
			{
				ComponentRenderingArea componentRenderingArea = stack.Pop();
				list.Add(componentRenderingArea);
				if (!(componentRenderingArea is ContainerRenderingArea containerRenderingArea2))
				{
					continue;
				}
				foreach (ComponentRenderingArea child in containerRenderingArea2.Children)
				{
					stack.Push(child);
				}
			}
			return list;
		}

		/// <summary>
		/// Uses the dictionary indexer, so a name that was never registered throws
		/// KeyNotFoundException rather than returning null.
		/// </summary>
		private ComponentRenderingArea FindRenderingArea(string name)
		{
			return _renderingAreaCache[name];
		}

		private void AddRenderingArea(ComponentRenderingArea componentRenderingArea)
		{
			// Null areas from CreateRenderingArea are passed in by some callers; they are not
			// cached.
			if (componentRenderingArea == null)
			{
				return;
			}
			// Registering the same name again replaces the earlier entry, which is how second-pass
			// copies take the place of the originals.
			_renderingAreaCache[componentRenderingArea.Name] = componentRenderingArea;
		}

		/// <summary>
		/// True only for names recorded while detail areas were built.
		/// </summary>
		internal bool OverrideSubtotalStyles(string componentAreaName)
		{
			return _subtotalOverrides.Contains(componentAreaName);
		}

		/// <summary>
		/// If the pushed child would reach past the matrix's bottom, the parent is pushed once by
		/// the shortfall. Example: matrix at row 2 with height 5 ends at 7; a child at row 4,
		/// height 2, pushed 3 reaches 9, so the parent is pushed by 2. The siblings then move. If
		/// the parent was not already pushed, any growth of the matrix height is passed up instead.
		/// </summary>
		internal override void PushDown(ComponentRenderingArea originRenderingArea, ExcelRenderingContext context, int distance)
		{
			bool flag = false;
			if (RowNumber + RowHeight < originRenderingArea.RowNumber + originRenderingArea.RowHeight + distance)
			{
				for (ComponentRenderingArea parent = Parent; parent != null; parent = parent.Parent)
				{
					Parent.PushDown(this, context, originRenderingArea.RowNumber + originRenderingArea.RowHeight + distance - (RowNumber + RowHeight));
					flag = true;
					break;
				}
			}
			int rowHeight = base.RowHeight;
			Utils.ShiftRenderingAreasDown(originRenderingArea, Utils.GetRenderingAreaSiblings(this, originRenderingArea), distance);
			if (!flag && rowHeight < base.RowHeight)
			{
				if (Parent != null)
				{
					Parent.PushDown(this, context, base.RowHeight - rowHeight);
				}
			}
		}

		/// <summary>
		/// The column counterpart of PushDown. It compares right edges, shifts siblings to the
		/// right and passes any growth in width on to the parent.
		/// </summary>
		internal override void PushRight(ComponentRenderingArea originRenderingArea, ExcelRenderingContext context, int distance)
		{
			bool flag = false;
			if (ColumnNumber + ColumnWidth < originRenderingArea.ColumnNumber + originRenderingArea.ColumnWidth + distance)
			{
				for (ComponentRenderingArea parent = Parent; parent != null; parent = parent.Parent)
				{
					Parent.PushRight(this, context, originRenderingArea.ColumnNumber + originRenderingArea.ColumnWidth + distance - (ColumnNumber + ColumnWidth));
					flag = true;
					break;
				}
			}
			int columnWidth = base.ColumnWidth;
			Utils.ShiftRenderingAreasRight(originRenderingArea, Utils.GetRenderingAreaSiblings(this, originRenderingArea), distance);
			if (!flag && columnWidth < base.ColumnWidth && Parent != null)
			{
				Parent.PushRight(this, context, base.ColumnWidth - columnWidth);
			}
		}

		/// <summary>
		/// Makes detail rows the same height. It visits breadth-first the interlaced areas reached
		/// from the direct children and their next-sibling chains, and collects the detail areas,
		/// keeping only names ending in staticRow when staticRow is 0 or more. It then takes the
		/// largest height found detailDepth siblings further along each detail.
		/// </summary>
		internal void ResizeDetails(int detailDepth, int staticRow)
		{
			List<MatrixDetailRenderingArea> list = new List<MatrixDetailRenderingArea>();
			Queue<InterlacedRenderingArea> queue = new Queue<InterlacedRenderingArea>();
			foreach (ComponentRenderingArea child in Children)
			{
				for (InterlacedRenderingArea interlacedRenderingArea = child as InterlacedRenderingArea; interlacedRenderingArea != null; interlacedRenderingArea = interlacedRenderingArea.NextSibling as InterlacedRenderingArea)
				{
					queue.Enqueue(interlacedRenderingArea);
				}
			}
			int val = 0;
			while (queue.Count > 0)
			{
				foreach (ComponentRenderingArea child2 in queue.Dequeue().Children)
				{
					if (child2 is InterlacedRenderingArea item2)
					{
						queue.Enqueue(item2);
					}
					else if (child2 is MatrixDetailRenderingArea && (staticRow < 0 || child2.Name.EndsWith(staticRow.ToString())))
					{
						list.Add((MatrixDetailRenderingArea)child2);
						int num = 0;
						MatrixDetailRenderingArea matrixDetailRenderingArea = (MatrixDetailRenderingArea)child2;
						// This walk stops at the last sibling when the chain is shorter than
						// detailDepth, so that sibling's height still counts toward the maximum.
						for (; matrixDetailRenderingArea.NextSibling != null && num < detailDepth; num++)
						{
							matrixDetailRenderingArea = (MatrixDetailRenderingArea)matrixDetailRenderingArea.NextSibling;
						}
						val = Math.Max(val, matrixDetailRenderingArea.RowHeight);
					}
				}
			}
			foreach (MatrixDetailRenderingArea item3 in list)
			{
				int num2 = 0;
				MatrixDetailRenderingArea matrixDetailRenderingArea;
				// This walk can run off the end of the chain and give null, and a null target is
				// left unchanged.
				for (matrixDetailRenderingArea = item3; num2 < detailDepth; num2++)
				{
					if (matrixDetailRenderingArea == null)
					{
						break;
					}
					matrixDetailRenderingArea = (matrixDetailRenderingArea.NextSibling as MatrixDetailRenderingArea);
				}
				// The siblings below are pushed down by the difference before the detail grows.
				// Example: height 1 and maximum 3 push the siblings down by 2.
				if (matrixDetailRenderingArea != null && matrixDetailRenderingArea.RowHeight < val)
				{
					Utils.PushDownSiblings(matrixDetailRenderingArea, val - matrixDetailRenderingArea.RowHeight);
					matrixDetailRenderingArea.ReSize(val, matrixDetailRenderingArea.ColumnWidth);
				}
			}
		}

		/// <summary>
		/// Returns a new matrix area over the given range through the copying constructor, so the
		/// copy has no rebuilt children and its area cache starts empty.
		/// </summary>
		internal override ContainerRenderingArea CreateDuplicate(ExcelGenerator.Range range)
		{
			return new MatrixRenderingArea(_matrix, _context, range, this);
		}
	}
}
