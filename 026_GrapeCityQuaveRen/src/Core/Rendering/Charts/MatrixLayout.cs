/*
 * Turns a matrix report item into a paged grid layout. The constructor indexes the visible leaf
 * row and column members and converts column widths and grouping sizes to layout units.
 * BuildLayout places the corner and the column-header rows, built recursively by ColumnMembers and
 * ColumnMember, above the detail rows, built recursively by DetailRows and DetailRow. It passes
 * header and body through LayoutCombinators.Repeat and then lays out columns with row-header
 * widths before data widths. Lazy lists carry rows and cells throughout, and a bookmark is
 * registered on the rendering context for each visible member visited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using Arrangement = GrapeCity.QuaveRen.Layout.Arrangement;
using Arrangement2 = GrapeCity.QuaveRen.Layout.Arrangement2;
using MatrixLayoutCell = GrapeCity.QuaveRen.Core.Rendering.Charts.CanvasLayoutExtensions.Cell<GrapeCity.QuaveRen.Core.Rendering.Charts.PageRemainder<GrapeCity.QuaveRen.Core.Rendering.Charts.LayoutItem>>;
using MatrixLayoutRow = GrapeCity.QuaveRen.Core.Rendering.Charts.GridElement<GrapeCity.QuaveRen.Core.Rendering.Charts.PageRemainder<GrapeCity.QuaveRen.Core.Rendering.Charts.LayoutItem>>;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using FunctionalExtensions = GrapeCity.Enterprise.Data.DataEngine.Extensions.FunctionalExtensions;
	/// <summary>
	/// All sizes are computed once in the constructor; BuildLayout reads them but never changes
	/// them.
	/// </summary>
	internal sealed class MatrixLayout
	{
		private readonly RenderContext3 _renderingContext;
		private readonly IMatrix _matrix;
		/// <summary>
		/// Maps visible leaf rows and columns to cell indices; its column order defines the order
		/// of _colSizes and of each detail row's cells.
		/// </summary>
		private readonly MatrixCellIndex _cellMap;

		/// <summary>
		/// One width per visible leaf column, in layout units, taken from the first cell row.
		/// </summary>
		private readonly int[] _colSizes;
		/// <summary>
		/// Heights of the column-header rows, one per column grouping; this is also the row count
		/// of the corner.
		/// </summary>
		private readonly int[] _headerRowSizes;
		/// <summary>
		/// Widths of the row-header columns, one per row grouping; this is also the corner's column
		/// count, and these widths precede _colSizes in the final column widths.
		/// </summary>
		private readonly int[] _headerColSizes;

		public MatrixLayout(RenderContext3 context, IMatrix matrix)
		{
			_renderingContext = context;
			_matrix = matrix;
			_cellMap = new MatrixCellIndex(matrix, matrix.CellCollection);

			_colSizes = _cellMap.GetColumnWidths().Select(size => ReportItemExtensions2.ToLayoutUnits(size)).ToArray();
			_headerRowSizes = matrix.ColumnGroupings.Select(g => ReportItemExtensions2.ToLayoutUnits(g.Length)).ToArray();
			_headerColSizes = matrix.RowGroupings.Select(g => ReportItemExtensions2.ToLayoutUnits(g.Length)).ToArray();
		}

		public PageRemainder<PageRemainder<LayoutItem>> BuildLayout()
		{
			var matrix = _matrix;
			// The corner and the column headers become one column, which KeepTogether guards
			// against splitting unless galley mode is on.
			var header = KeepTogether(LayoutCombinators.Stack<MatrixLayoutRow, MatrixLayoutRow>(
				ColumnHeaderRows(matrix),
				GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>));
			var detailRows = DetailRows(matrix.RowMemberCollection);
			// With no visible detail rows there is no grid, and a single divisible empty box is
			// returned, sized to the matrix's declared width and height.
			if (detailRows.Count == 0)
			{
				return CanvasLayoutExtensions.VerticalStack(
					LazyListExtensions.Cons(CanvasLayoutExtensions.Divisible<LayoutItem>(
						ReportItemExtensions2.ToLayoutUnits(_matrix.Width),
						ReportItemExtensions2.ToLayoutUnits(_matrix.Height),
						(w, h) => EmptyBox.Instance)),
					_matrix);
			}

			var body = LayoutCombinators.SuppressPageBreaks(detailRows.CellRows, matrix.PageBreakAtStart);
			// The header is passed in with the body, so each produced piece is a column of header
			// rows followed by body rows; ConsOrNil drops whichever part is null.
			var rows = LayoutCombinators.Repeat<MatrixLayoutRow, MatrixLayoutRow, MatrixLayoutRow>(
				header,
				body,
				(size, r, r2) => GridLayoutHelper.MakeCol(size, LazyListExtensions.ConsOrNil(r) | LazyListExtensions.ConsOrNil(r2)),
				false,
				0);

			// Filler for grid positions without content: an empty zero-size box that still refers
			// to its item.
			Func<object, PageRemainder<LayoutItem>> emptyItem = item =>
				LayoutCombinators.Empty<SizedBox>(SizedBox.New(new ReportItemWrapper(item as IReportItem), 0, 0, Arrangement2.None));
			// Row-header columns come first, then data columns; e.g. row-header widths [100] and
			// data widths [50, 60] give [100, 50, 60].
			var allColumnWidths = _headerColSizes.Concat(_colSizes).ToArray();
			var columnsBeforeRowHeaders = CountColumnsBeforeRowHeaders(matrix);
			var rowHeaderColumns = _headerColSizes.Length;
			var sectionWidth = (_renderingContext.SectionSize ?? GrapeCity.QuaveRen.Layout.Size<int>.Empty).Width;
			var rtl = matrix.LayoutDirection == GrapeCity.QuaveRen.PageReportModel.LayoutDirection.RTL;
			var options = CanvasLayoutExtensions.GridCellsOptions.New<LayoutItem>(
				_renderingContext, emptyItem, rtl, sectionWidth, true, rowHeaderColumns, columnsBeforeRowHeaders);

			// Each first-pass row result is paired with its row sections, so the second pass can
			// hand both to GridLayout2.
			var sections = LayoutCombinators.Select(
				rows,
				(MatrixLayoutRow pass1Result) => new
				{
					pass1Result,
					reportSections = GridLayoutHelper.CollectionRowSections(pass1Result)
				});
			// Second pass: column widths are filled into the first-pass grid and laid out across,
			// and the final width, the rows' size and heights, and the sections are packed into
			// GridLayout2.
			return LayoutCombinators.Select(
				sections,
				b => CanvasLayoutExtensions.LayoutColumns(
					GridLayoutHelper.FillColumnData<LayoutItem>(b.pass1Result, allColumnWidths, rtl),
					options,
					(int width, IList<CanvasLayoutExtensions.StripeLayoutResult<LayoutItem>> list) => new GridLayout2(
						matrix,
						width,
						b.pass1Result.Size,
						list,
						GridLayoutHelper.CollectRowHeights(b.pass1Result),
						b.reportSections)));
		}

		/// <summary>
		/// In galley mode the layout is returned unchanged; otherwise it is kept together against
		/// the section height, measured on each row's Body.
		/// </summary>
		private PageRemainder<MatrixLayoutRow> KeepTogether(PageRemainder<MatrixLayoutRow> layout)
		{
			if (_renderingContext.GalleyMode)
			{
				return layout;
			}
			return LayoutCombinators.KeepTogether<MatrixLayoutRow, MatrixLayoutRow>(layout, _renderingContext.SectionHeight, r => r.Body);
		}

		/// <summary>
		/// Counts the visible leaf columns of the first GroupsBeforeRowHeaders top-level column
		/// groups, with a total at either end added to its neighbouring group. Example: members
		/// [Total, A, B] with one group before give spans [2, 1], so Total and A are taken and
		/// their visible leaves counted. Zero groups or a static first member gives 0.
		/// </summary>
		private static int CountColumnsBeforeRowHeaders(IMatrix matrix)
		{
			var groupsBefore = matrix.GroupsBeforeRowHeaders;
			if (groupsBefore == 0)
			{
				return 0;
			}
			var members = matrix.ColumnMemberCollection;
			var first = Enumerable.First(members);
			if (first.IsStatic)
			{
				return 0;
			}
			var last = Enumerable.Last(members);
			var count = Enumerable.Count(members, m => !m.IsTotal);
			var spans = Enumerable.Repeat(1, count).ToList();
			if (first.IsTotal)
			{
				spans[0]++;
			}
			if (last.IsTotal)
			{
				spans[count - 1]++;
			}
			// Take stops at the end of the list if more groups are asked for than exist.
			var memberCount = spans.Take(groupsBefore).Sum();
			return TablixExtensions.CollectLeafNodes<IMatrixMember>(
					Enumerable.Take(members, memberCount),
					x => x.Children == null || x.Children.Count == 0,
					x => VisibilityFilters.VisibilityFilter(x.Children, false),
					false)
				.Count(m => !m.Hidden);
		}

		/// <summary>
		/// Joins each corner row with the column-header row at the same depth and gives it the
		/// matching height from _headerRowSizes, then lays all of them out as one grid block.
		/// Returns null when ColumnHeaders yields null.
		/// </summary>
		private LazyList<PageRemainder<MatrixLayoutRow>> ColumnHeaderRows(IMatrix matrix)
		{
			var cornerColumnSizes = _headerColSizes;
			var cornerRowSizes = _headerRowSizes;
			var cornerCells = CornerCells(matrix.Corner, cornerRowSizes, cornerColumnSizes);
			var columnHeaders = ColumnHeaders(matrix.ColumnMemberCollection);
			if (columnHeaders == null)
			{
				return null;
			}
			var stripes = LazyListExtensions.Zip(
				LazyListExtensions.Zip(
					cornerCells,
					columnHeaders,
					(cornerRow, columnRow) => LazyListExtensions.Concat(cornerRow, columnRow)),
				LazyListExtensions.ToLazyList(cornerRowSizes),
				(cells, size) => new CanvasLayoutExtensions.Stripe<PageRemainder<LayoutItem>>(cells, size));
			var options = CanvasLayoutExtensions.GridCellsOptions.New<PageRemainder<LayoutItem>>(_renderingContext, EmptyCell);
			return LazyListExtensions.Cons(CanvasLayoutExtensions.GridCells<PageRemainder<LayoutItem>, MatrixLayoutRow>(
				stripes,
				options,
				(height, rows) => GridLayoutHelper.InHeader<LayoutItem>(rows, cornerColumnSizes.Length)));
		}

		/// <summary>
		/// Filler for an item with no content: an empty zero-size box, wrapped twice, that refers
		/// to the item.
		/// </summary>
		private static PageRemainder<PageRemainder<LayoutItem>> EmptyCell(object item)
		{
			return LayoutCombinators.Empty<PageRemainder<SizedBox>>(
				LayoutCombinators.Empty<SizedBox>(SizedBox.New(new ReportItemWrapper(item as IReportItem), 0, 0, Arrangement2.None)));
		}

		/// <summary>
		/// Returns one entry per header row. If a corner item exists, it is composed once at the
		/// full corner width and height into a first-row cell that spans all corner rows and
		/// columns. Later rows get content-less cells with a null layout, so the grid still sees a
		/// cell there. Without a corner item every entry stays null.
		/// </summary>
		private LazyList<LazyList<MatrixLayoutCell>> CornerCells(IReportItem corner, int[] cornerRowSizes, int[] cornerColSizes)
		{
			var rows = new LazyList<MatrixLayoutCell>[cornerRowSizes.Length];
			if (corner != null)
			{
				var width = GridLayoutHelper.SumRange(cornerColSizes, 0, cornerColSizes.Length);
				var height = GridLayoutHelper.SumRange(cornerRowSizes, 0, cornerRowSizes.Length);
				var layout = ItemLayouts.ComposeLayout(_renderingContext, corner, width, height);
				rows[0] = LazyListExtensions.Cons(new MatrixLayoutCell(layout, corner, cornerColSizes.Length, cornerRowSizes.Length, Arrangement.Both, Arrangement.None, false));
				for (int i = 1; i < cornerRowSizes.Length; i++)
				{
					rows[i] = LazyListExtensions.Cons(new MatrixLayoutCell(null, corner, cornerColSizes.Length, 1, Arrangement.Both, Arrangement.None, false));
				}
			}
			return LazyListExtensions.ToLazyList(rows);
		}

		private LazyList<LazyList<MatrixLayoutCell>> ColumnHeaders(IItemCollection<IMatrixMember> members)
		{
			// Stripes are built bottom-up, deepest header level first and a member's own top row
			// last, so reversing puts the topmost header row first.
			return LazyListExtensions.Reverse(ColumnMembers(members, 0).CellsStripes);
		}

		/// <summary>
		/// Lays out sibling column members starting at startColumn and returns how many leaf
		/// columns they cover, with their stripes merged row by row.
		/// </summary>
		private ColumnLayout ColumnMembers(IItemCollection<IMatrixMember> members, int startColumn)
		{
			if (members == null || members.Count == 0)
			{
				return ColumnLayout.Empty;
			}
			var memberStripes = LazyListExtensions.Nil<LazyList<LazyList<MatrixLayoutCell>>>();
			var column = startColumn;
			foreach (var member in VisibilityFilters.VisibilityFilter(members, false))
			{
				var layout = ColumnMember(member, column);
				column += layout.Count;
				if (layout.CellsStripes != null)
				{
					// Prepending here and reversing below keeps members in their left-to-right
					// order.
					memberStripes = layout.CellsStripes | memberStripes;
				}
			}
			memberStripes = LazyListExtensions.Reverse(memberStripes);
			// Each member's stripes are zipped row by row and their cells concatenated, so each
			// resulting stripe holds all siblings' cells at that depth side by side.
			var stripes = LazyListExtensions.IsEmpty(memberStripes)
				? null
				: LazyListExtensions.Fold(
					memberStripes.Tail,
					memberStripes.Head,
					(list, lazyList) => LazyListExtensions.Zip(list, lazyList, (cells, lazyCells) => LazyListExtensions.Concat(cells, lazyCells)));
			return new ColumnLayout
			{
				Count = column - startColumn,
				CellsStripes = stripes
			};
		}

		/// <summary>
		/// Lays out one column member and its descendants from columnIndex. Its span is the
		/// leaf-column count of its visible children, at least 1. Its own rows go after the
		/// children's stripes, content-less rows first and the real cell last, so once
		/// ColumnHeaders reverses them the real cell sits on top spanning RowSpan rows.
		/// </summary>
		private ColumnLayout ColumnMember(IMatrixMember columnMember, int columnIndex)
		{
			_renderingContext.RegisterBookmark(columnMember, _matrix, true);
			var children = ColumnMembers(columnMember.Children, columnIndex);
			var columnSpan = Math.Max(1, children.Count);
			var stripes = children.CellsStripes;
			if (columnMember.ReportItem != null)
			{
				// The layout uses the summed width of the spanned columns.
				var width = _colSizes.Skip(columnIndex).Take(columnSpan).Sum();
				var height = ReportItemExtensions2.ToLayoutUnits(columnMember.Height);
				var layout = ItemLayouts.ComposeLayout(_renderingContext, columnMember.ReportItem, width, height);
				var rowSpan = columnMember.RowSpan;
				var memberRows = LazyListExtensions.Cons(LazyListExtensions.Cons(
					new MatrixLayoutCell(layout, columnMember.ReportItem, columnSpan, rowSpan, Arrangement.Both, Arrangement.None, false)));
				for (int i = 1; i < rowSpan; i++)
				{
					memberRows = LazyListExtensions.Cons(
						LazyListExtensions.Cons(new MatrixLayoutCell(null, columnMember.ReportItem, columnSpan, 1, Arrangement.Both, Arrangement.None, false)),
						memberRows);
				}
				stripes |= memberRows;
			}
			return new ColumnLayout
			{
				Count = columnSpan,
				CellsStripes = stripes
			};
		}

		/// <summary>
		/// Lays out visible row members in order and stacks their rows into one column; Count is
		/// the total of leaf rows, and CellRows stays null when no member layouts exist.
		/// </summary>
		private RowLayout DetailRows(IEnumerable<IMatrixMember> rowMembers)
		{
			var memberRows = LazyListExtensions.Select<IMatrixMember, RowLayout>(
				LazyListExtensions.ToLazyList(VisibilityFilters.VisibilityFilter(rowMembers, false)),
				DetailRow);
			var memberLayouts = LazyListExtensions.Select(memberRows, m => m.CellRows);
			var count = memberRows == null ? 0 : Enumerable.Sum(memberRows, m => m.Count);
			var cellRows = FunctionalExtensions.IfNotNull(
				memberLayouts,
				layouts => LayoutCombinators.Stack<MatrixLayoutRow, MatrixLayoutRow>(layouts, GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>));
			return new RowLayout
			{
				CellRows = cellRows,
				Count = count
			};
		}

		/// <summary>
		/// A leaf member yields one grid row of its data cells, a group yields its children's
		/// stacked rows, and either gets the member's own header cell in front when it has a report
		/// item.
		/// </summary>
		private RowLayout DetailRow(IMatrixMember rowMember)
		{
			_renderingContext.RegisterBookmark(rowMember, _matrix, false);
			LazyList<PageRemainder<MatrixLayoutRow>> childLayout;
			int count;
			if (rowMember.Children == null || rowMember.Children.Count == 0)
			{
				// Ordinals are assigned before null cells are filtered out, so each remaining cell
				// still takes the width of its own column.
				childLayout =
					from cell in LazyListExtensions.Select(
						LazyListExtensions.ToLazyList(_cellMap.GetCells(rowMember.MemberCellIndex)),
						(IMatrixCell c, int i) => new { Contents = c, Ordinal = i })
					let c = cell.Contents
					where c != null
					let columnWidth = GridLayoutHelper.SumRange(_colSizes, cell.Ordinal, 1)
					let rowHeight = ReportItemExtensions2.ToLayoutUnits(c.Height)
					let contentLayout = ItemLayouts.ComposeLayout(_renderingContext.InCell(), c.ReportItem, columnWidth, rowHeight)
					select GridLayoutHelper.InCell<PageRemainder<LayoutItem>>(c.ReportItem, contentLayout, 1, rowHeight, EmptyCell, false, false);
				count = 1;
			}
			else
			{
				var children = DetailRows(rowMember.Children);
				childLayout = LazyListExtensions.ConsOrNil(children.CellRows);
				count = children.Count;
			}
			var columnSpan = rowMember.ColumnSpan;
			var headerLayout =
				from h in LazyListExtensions.ConsOrNil(rowMember.ReportItem)
				let clayout = ItemLayouts.ComposeLayout(
					_renderingContext.InCell(),
					h,
					ReportItemExtensions2.ToLayoutUnits(rowMember.Width),
					ReportItemExtensions2.ToLayoutUnits(rowMember.Height))
				select GridLayoutHelper.InCell<PageRemainder<LayoutItem>>(h, clayout, columnSpan, 0, null, true, false);

			// With no header cell and exactly one child layout, that layout is used as it is;
			// otherwise header and child layouts are combined into a grid row.
			var main = LazyListExtensions.IsEmpty(headerLayout) && childLayout.Tail == null
				? childLayout.Head
				: GridLayoutHelper.GridRow2<PageRemainder<LayoutItem>>(headerLayout | childLayout, EmptyCell, null);
			// A new section wraps the rows in a column tagged with this member; page breaks are
			// applied after that, outside the wrapper.
			if (rowMember.NewSection)
			{
				main = LayoutCombinators.Stack<MatrixLayoutRow, MatrixLayoutRow>(
					LazyListExtensions.Cons(main),
					(size, list) => GridLayoutHelper.MakeCol(size, list, (object)rowMember));
			}
			if (rowMember.PageBreakAtStart)
			{
				main = LayoutCombinators.PageBreakBefore(main);
			}
			if (rowMember.PageBreakAtEnd)
			{
				main = LayoutCombinators.PageBreakAfter(main);
			}

			return new RowLayout
			{
				CellRows = main,
				Count = count
			};
		}

		/// <summary>
		/// Result of laying out column members: header stripes plus the number of leaf columns they
		/// cover; Empty has null stripes and Count 0.
		/// </summary>
		private struct ColumnLayout
		{
			public static readonly ColumnLayout Empty = new ColumnLayout();

			public LazyList<LazyList<MatrixLayoutCell>> CellsStripes;
			public int Count;
		}

		/// <summary>
		/// Result of laying out row members: the stacked rows plus their leaf-row count.
		/// </summary>
		private struct RowLayout
		{
			public PageRemainder<MatrixLayoutRow> CellRows;
			public int Count;
		}

		/// <summary>
		/// Flattens the visible row and column member trees into depth-first lists of leaf cell
		/// indices, which address the cell collection by row and column.
		/// </summary>
		private sealed class MatrixCellIndex
		{
			private readonly IMatrixCellCollection _cells;
			private readonly IList<int> _rowMap = new List<int>();
			private readonly IList<int> _columnMap = new List<int>();

			public MatrixCellIndex(IMatrix matrix, IMatrixCellCollection cells)
			{
				_cells = cells;
				FillMap(matrix.RowMemberCollection, _rowMap);
				FillMap(matrix.ColumnMemberCollection, _columnMap);
			}

			public IEnumerable<Length> GetColumnWidths()
			{
				return _columnMap.Select(GetColumnWidth);
			}

			/// <summary>
			/// Returns the row's cells in leaf-column order, one per visible leaf column; DetailRow
			/// skips null entries.
			/// </summary>
			public IEnumerable<IMatrixCell> GetCells(int rowMemberId)
			{
				return _columnMap.Select(colId => _cells[rowMemberId, colId]);
			}

			private static void FillMap(IEnumerable<IMatrixMember> members, ICollection<int> map)
			{
				if (members == null)
				{
					return;
				}
				foreach (var member in members.Where(m => !m.Hidden))
				{
					AddLeafMembers(member, map);
				}
			}

			/// <summary>
			/// A member counts as a leaf when none of its children were added, including when every
			/// child is hidden; e.g. A with visible children A1 and A2 adds their indices, not A's.
			/// </summary>
			private static void AddLeafMembers(IMatrixMember member, ICollection<int> map)
			{
				var count = map.Count;
				FillMap(member.Children, map);
				if (map.Count == count)
				{
					map.Add(member.MemberCellIndex);
				}
			}

			/// <summary>
			/// Every column's width is read from cell row 0 of the collection.
			/// </summary>
			private Length GetColumnWidth(int colId)
			{
				return _cells[0, colId].Width;
			}
		}
	}
}
