/*
 * Builds a lazy, page-splittable layout for a table by treating the table itself as a root group
 * and laying out its groups recursively as header, body and footer columns. Leaf groups lay out
 * their detail rows instead of subgroups. BuildLayout computes the visible column widths, lays out
 * the root group, and turns the resulting grid rows into grid cells wrapped in a GridFragment,
 * with page breaks suppressed. Row sections go through GetLayoutRows, where LayoutRows and
 * SpanContext place cells that span rows or columns into a per-row array before they are stacked.
 * When blank rows must fill the page, LayoutGroup adds filler rows built by MakeFiller around the
 * root group's content.
 */
using GrapeCity.QuaveRen.Core.Collections;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Layout.GridStructs;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Table;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Layout
{

	internal sealed class TableImpl
	{
		private readonly LayoutScope _context;
		private readonly ITable _table;
		private readonly ITableGroup _rootTableGroup;
		private readonly Func<int, bool> _isLastChunk;
		private readonly bool _repeatToFill;
		private readonly bool _isFillerLayout;
		/// <summary>
		/// Keyed by the upper-cased name of the first report item in each detail cell whose
		/// auto-merge mode is not None; the value is true for Inner merging. ToDictionary throws if
		/// two such cells share a name.
		/// </summary>
		private readonly Dictionary<string, bool> _autoMergeItemNames;

		/// <summary>
		/// Has zero width, and a height only when the table header repeats on each page; every cell
		/// layout receives it.
		/// </summary>
		private Size<int> HeaderSize
		{
			get
			{
				int height = 0;
				if (_table.Header?.RepeatOnNewPage ?? false)
				{
					height = _table.Header?.Sum(row => row.Height.ToLayoutUnits()) ?? 0;
				}

				return new Size<int>(0, height);
			}
		}

		public TableImpl(LayoutScope context, ITable table, Func<int, bool> isLastChunk)
		{
			_context = context;
			_table = table;
			_rootTableGroup = new TableGroupAdapter(table);
			_isLastChunk = isLastChunk;
			// Blank-row filling needs a fixed-page layout, a concrete table with RepeatBlankRows
			// other than None, and no galley mode.
			_repeatToFill = context.IsFpl && (table is ITableInternal ti && ti.RepeatBlankRows != RepeatBlankRows.None) && !context.GalleyMode;
			_isFillerLayout = context.IsFillerLayout;
			_autoMergeItemNames = table is Rendering.Components.Table.Table tbl && tbl.Definition.Details != null ?
				tbl.Definition.Details
					.TableRows
					.SelectMany(r => r.TableCells)
					.Where(c => c.AutoMergeMode != MergePolicy.None)
					.ToDictionary(c => c.ReportItems.FirstOrDefault().Name.ToUpperInvariant(), c => c.AutoMergeMode == MergePolicy.Inner) :
				new Dictionary<string, bool>();
		}

		/// <summary>
		/// The result is an empty layout when nothing in the root group is visible or when no
		/// column is visible.
		/// </summary>
		public LFunc<LFunc<IFragment>> BuildLayout()
		{
			int[] allColumnWidths = GetColumnWidths();

			var root = LayoutGroup(_rootTableGroup);
			if (root == null || allColumnWidths.Count() == 0)
			{
				return Empty(_table);
			}

			// Zero-sized filler fragment that the grid cells use for empty space, tagged with the
			// given item as a report item.
			Func<object, LFunc<IFragment>> fill = item => L.Empty<FillFragment>(FillFragment.New(new Filler(item as IReportItem), 0, 0, Arrangement2.None));
			var options = L2.GridCellsOptions.New(_context, fill);

			// The first Select pairs the grid rows with their row sections. The second builds
			// cells over the column widths, collapses repeating cells using the auto-merge names,
			// and packs each page's cells into a GridFragment.
			return L.SuppressPageBreaks(L.Select(L.Select(root, gridRows => new { gridRows, reportSections = GridImpl.CollectionRowSections(gridRows) }),
				cell => L2.GridCells(
					GridImpl.FillColumnData(cell.gridRows, allColumnWidths, false),
					options,
					L2.CollapseRepeatingCells((width, list) => new GridFragment(_table, width, cell.gridRows.Size, list, GridImpl.CollectRowHeights(cell.gridRows), cell.reportSections), _autoMergeItemNames))), _table.PageBreakAtStart);
		}

		/// <summary>
		/// Example: a table 1000 wide with visible columns 200, 300 (auto) and 100 (auto) has free
		/// space 400 and 400 taken by auto columns. The widths become 200, 300+400*0.75=600 and
		/// 100+400*0.25=200, so they add up to 1000. Negative free space shrinks the auto columns.
		/// </summary>
		private int[] GetColumnWidths()
		{
			int freeSpace = _table.Width.ToLayoutUnits() - _table.Columns.VisibilityFilter(false).Select(column => column.Width.ToLayoutUnits()).ToArray().Sum();
			int occupiedByAutoWidthColumns = _table.Columns.VisibilityFilter(false).Where(column => column.AutoWidth == AutoWidth.Yes)
				.Select(column => column.Width.ToLayoutUnits()).ToArray().Sum();

			int[] allColumnWidths = _table.Columns.VisibilityFilter(false).Select(column =>
			{
				int width = column.Width.ToLayoutUnits();
				// Free space is distributed among auto-width columns in proportion to their width.
				int cellWidth = column.AutoWidth == AutoWidth.No ? width : width + (int) (freeSpace * ((float) width / occupiedByAutoWidthColumns));
				return cellWidth;
			}).ToArray();
			return allColumnWidths;
		}

		/// <summary>
		/// Stacks the elements vertically into one column, and tags that column with the optional
		/// item, such as a section or the table.
		/// </summary>
		private static LFunc<IGridElement<LFunc<IFragment>>> Stack(
			LazyList<LFunc<IGridElement<LFunc<IFragment>>>> items, object item = null)
			=> L.Stack(items, (size, list) => GridImpl.MakeCol(size, list, item));

		/// <summary>
		/// The page break and end section of the first group apply to the whole list. Groups that
		/// produce no layout are dropped.
		/// </summary>
		private LazyList<LFunc<IGridElement<LFunc<IFragment>>>> LayoutGroups(IItemCollection<ITableGroup> groups)
		{
			var groupsData = groups?.FirstOrDefault();
			var lay = groups
				.VisibilityFilter(_context.IncludeCollapsibleRows)
				.Select(subgroup => new { subgroup, g = LayoutGroup(subgroup) })
				.Where(a => a.g != null)
				.Select(a => a.subgroup.KeepTogether ? KeepTogether(a.g) : a.g)
				.ToLazyList().ApplyPageBreak(groupsData?.PageBreak ?? PageBreakLocation.None, groupsData?.EndSection ?? EndSection.None);
			return lay;
		}

		private LFunc<IGridElement<LFunc<IFragment>>> LayoutGroup(ITableGroup tg)
		{
			// A data element name containing "_para_" sets a parallelism degree of 8. Any other
			// name, or none, gives 0.
			int parallelismDegree = (tg.DataElementName ?? "").Contains("_para_") ? 8 : 0;
			bool isLeafGroup = tg.SubGroups.Count == 0;
			var nestedGroup = tg as TableGroupAdapter;
			// Filling with blank rows happens only at the root adapter, meaning the table level,
			// and not inside real groups.
			bool repeatToFill = _repeatToFill && nestedGroup != null;
			var content = isLeafGroup ? LayoutDetails(tg.Details) : LayoutGroups(tg.SubGroups);
			LFunc<IGridElement<LFunc<IFragment>>> header = GroupSection(tg.Header);
			LFunc<IGridElement<LFunc<IFragment>>> footer = GroupSection(tg.Footer);
			// In a filler layout the body is left out, so only the header, footer and filler
			// remain.
			var body = _isFillerLayout || LazyList.IsEmpty(content) ? null : Stack(content);

			// Callers drop null layouts, so a group that shows nothing disappears completely.
			if (header == null && body == null && footer == null)
			{
				return null;
			}

			var options = new GroupOptions
			{
				RepeatHeader = tg.Header?.RepeatOnNewPage ?? false,
				RepeatFooter = tg.Footer?.RepeatOnNewPage ?? false,
				PreventOrphanedFooter = tg.PreventOrphanedFooter,
				ParallelismDegree = parallelismDegree,
				PreventOrphanStepback = 5,
				PrintFooterAtBottom = _context.IsFpl && GetPrintFooterAtBottom(tg),
				OptimismEnabled = nestedGroup == null
					|| !string.IsNullOrEmpty(nestedGroup.Table.OverflowName)
					|| !_context.IsFpl
					|| nestedGroup.SubGroups.FirstOrDefault(g => g.PageBreak == PageBreakLocation.Start || g.PageBreak == PageBreakLocation.StartAndEnd) != null,
			};

			// When filling, a Tuple of the header, body and footer fragments is attached to the
			// column so that FillSpace can later put filler rows before the footer. With no header
			// and no body, the first fragment goes in the footer slot.
			var layout = L.Group(header, body, footer, MakeFiller(tg), options, (sz, hr, br, fr) =>
				GridImpl.MakeCol(sz, hr.ConsOrNil() | br.ConsOrNil() | fr.ConsOrNil(), repeatToFill ? new Tuple(body == null && header == null ? null : hr, br, body == null && header == null ? hr : fr) : null));

			// layout1 fills later pages and repeats only the headers or footers marked to repeat.
			// layout2 ends the filling with the footer when the footer does not repeat.
			if (repeatToFill && !options.PrintFooterAtBottom)
			{
				var fill = MakeFiller(tg);
				var layout1 = fill;
				if (options.RepeatHeader || options.RepeatFooter)
				{
					layout1 = L.Group(
						options.RepeatHeader ? header : null,
						fill,
						options.RepeatFooter ? footer : null,
						null,
						new GroupOptions { RepeatHeader = options.RepeatHeader, RepeatFooter = options.RepeatFooter },
						(sz, h, b, f) => GridImpl.MakeCol(sz,
							h?.Body.ConsOrNil() | b?.Body.ConsOrNil() | f?.Body.ConsOrNil()));

				}
				var layout2 = !options.RepeatFooter ? L.Group(
					options.RepeatHeader ? header : null,
					fill,
					footer,
					null,
					new GroupOptions { RepeatHeader = options.RepeatHeader, RepeatFooter = true },
					(sz, h, b, f) => GridImpl.MakeCol(sz,
						h?.Body.ConsOrNil() | b?.Body.ConsOrNil() | f?.Body.ConsOrNil())) : layout1;

				// The combiner rebuilds the column as header, body, filler and then footer. On a
				// chunk that is not last, a footer that does not repeat is swapped for blank fill
				// of the same size.
				layout = L.FillSpace(layout, 0, _isLastChunk, fill, layout1, layout2, (size, rowsFragment, fillFragments) =>
				{
					var tmpLay3 = rowsFragment?.Item as Tuple;

					var emptyRow = !options.RepeatFooter && !_isLastChunk(0) && tmpLay3 != null && tmpLay3.Footer != null
						? fill(tmpLay3.Footer.Size)
						: null;
					var lazyList = tmpLay3 != null ? tmpLay3.Header.ConsOrNil() | tmpLay3.Body.ConsOrNil() | fillFragments.ConsOrNil() | (emptyRow != null ? emptyRow.Body.ConsOrNil() : tmpLay3.Footer.ConsOrNil()) : rowsFragment.ConsOrNil() | fillFragments.ConsOrNil();

					return GridImpl.MakeCol(size, lazyList);
				});
			}

			if (nestedGroup == null)
			{
				// The root adapter is skipped here; only real groups register bookmarks.
				_context.RegisterBookmark(tg); // Register even when not a visible new section
			}

			// At the root the column is tagged with the table. A real group is tagged only when it
			// starts a new section.
			object splitItem = nestedGroup?.Table ?? (tg.NewSection ? (object) tg : null);
			if (splitItem != null)
			{
				layout = Stack(layout.Cons(), splitItem);
			}

			return layout;
		}

		/// <summary>
		/// The fill-row factory is created on first use. For a table that is not the concrete Table
		/// it is null, and TableRow then yields zero elements.
		/// </summary>
		private LFunc<IGridElement<LFunc<IFragment>>> MakeFiller(ITableGroup tg)
		{
			// Create blank rows used to fill the container to the bottom.
			Lazy<Func<int, ITableRow>> fillRows = new Lazy<Func<int, ITableRow>>(() =>
				(_table as Rendering.Components.Table.Table)?.CreateFillRows(tg));

			return L.Replicate(index => TableRow(fillRows.Value?.Invoke(index)),
				(size, list) => GridImpl.MakeCol(size, list), true);
		}

		/// <summary>
		/// Returns true if the group should print its footer at the bottom of a page.
		/// </summary>
		private static bool GetPrintFooterAtBottom(ITableGroup tg)
		{
			// The root returns true if any group in the definition prints its footer at the
			// bottom. A concrete group uses its own flag. Otherwise the check moves into the first
			// subgroup, but only when orphaned footers are prevented.
			if (tg is TableGroupAdapter ta)
			{
				if (ta.Table is Rendering.Components.Table.Table t)
				{
					if (t.Definition.TableGroups.Any(g => g.Footer.PrintAtBottom))
					{
						return true;
					}
				}
			}
			if (tg is Rendering.Components.Table.TableGroup tgg)
			{
				if (tgg.Definition.Footer.PrintAtBottom)
				{
					return true;
				}
			}

			if (tg.PreventOrphanedFooter && tg.SubGroups.Count > 0)
			{
				return GetPrintFooterAtBottom(tg.SubGroups.First());
			}

			return false;
		}

		/// <summary>
		/// Works like LayoutGroups: the first detail's page break and end section apply to the
		/// whole list, and details with no layout are dropped.
		/// </summary>
		private LazyList<LFunc<IGridElement<LFunc<IFragment>>>> LayoutDetails(IItemCollection<ITableDetail> details)
		{
			var detailsData = details?.FirstOrDefault();
			var lay = details
				.VisibilityFilter(_context.IncludeCollapsibleRows)
				.Select(detail => new {detail, r = LayoutDetail(detail)})
				.Where(a => a.r != null)
				.Select(a => a.r)
				.ToLazyList().ApplyPageBreak(detailsData?.PageBreak ?? PageBreakLocation.None, detailsData?.EndSection ?? EndSection.None);
			return lay;
		}

		private LFunc<IGridElement<LFunc<IFragment>>> LayoutDetail(ITableDetail detail)
		{
			if (_table.Columns.Count == 0 || !detail.Rows.Any())
			{
				return null;
			}

			LazyList<LFunc<IGridElement<LFunc<IFragment>>>> opt = GetLayoutRows(detail.Rows);
			if (opt.IsEmpty())
			{
				return null;
			}

			// A null Tail means a single grid element, which is returned without a wrapping column
			// unless it must carry the section tag.
			bool single = opt.Tail == null;
			ITableDetail sectionReference = detail.NewSection ? detail : null;
			LFunc<IGridElement<LFunc<IFragment>>> layout = single && sectionReference == null ? opt.Head : Stack(opt, sectionReference);
			if (detail.KeepTogether)
			{
				layout = KeepTogether(layout);
			}

			if (detail.Rows.Count > 0)
			{
				_context.RegisterBookmark(detail.Rows.First());
			}

			return layout;
		}

		/// <summary>
		/// Header and footer rows are always kept together as one block.
		/// </summary>
		private LFunc<IGridElement<LFunc<IFragment>>> GroupSection(IEnumerable<ITableRow> section)
		{
			var opt = GetLayoutRows(section.ToItemCollection());
			var layout = opt.IsEmpty() ? null : Stack(opt);
			return layout != null ? KeepTogether(layout) : null;
		}

		/// <summary>
		/// Galley mode has no pages, so rows are not kept together. Otherwise the height is limited
		/// to the section height.
		/// </summary>
		private LFunc<IGridElement<LFunc<IFragment>>> KeepTogether(LFunc<IGridElement<LFunc<IFragment>>> layout)
		{
			if (_context.GalleyMode)
			{
				return layout;
			}
			return L.KeepTogether(layout, _context.SectionHeight, r => r.Body);
		}

		/// <summary>
		/// Builds one filler row. Cell positions come from the column spans only, and cells that
		/// span only hidden columns are dropped.
		/// </summary>
		private LFunc<IGridElement<LFunc<IFragment>>> TableRow(ITableRow row)
		{
			if (row == null)
			{
				return L.Zero<IGridElement<LFunc<IFragment>>>();
			}

			// As user is also allowed to use CanShrink, we need to take in account he property also (from top level).
			bool rowCanShrink = !_context.InsideCell && row.CanShrink;

			int height = row.Height.ToLayoutUnits();

			var row_ = (from td in GetCellsPositions(row)
					let startColumn = td.Key
					let cell = td.Value
					let span = cell.ColSpan == 1 ? _table.Columns[startColumn].Hidden ? 0 : 1 : _table.Columns.Skip(startColumn).Take(cell.ColSpan).VisibilityFilter(false).Count()
					where span > 0
					let cellImpl = cell as Rendering.Components.Table.TableCell
					let reportItem = cellImpl != null ? cellImpl.ReportItem : cell.ReportItems.First()
					let contentLayout = ReportItemImpl.ComposeLayout(_context.InCell(), reportItem, CellWidth(cell, startColumn), height, HeaderSize)
					select GridImpl.InCell(reportItem, contentLayout, span, height, Empty, false, rowCanShrink))
				.ToLazyList();

			return GridImpl.GridRow2(row_, Empty, null);
		}

		/// <summary>
		/// Example: cells with spans 2, 1 and 3 start at columns 0, 2 and 3. Rows spanned from
		/// earlier rows are not taken into account here.
		/// </summary>
		private IEnumerable<KeyValuePair<int, ITableCell>> GetCellsPositions(ITableRow row)
		{
			int startColumn = 0;
			foreach (var cell in row.Cells)
			{
				yield return new KeyValuePair<int, ITableCell>(startColumn, cell);
				startColumn += cell.ColSpan;
			}
		}

		/// <summary>
		/// Adds the declared widths of the visible columns in the span, not the widened auto
		/// widths. The float sum is truncated to an int.
		/// </summary>
		private int CellWidth(ITableCell cell, int startColumn)
		{
            var table = _table;
            int endColumn = startColumn + cell.ColSpan;
			float width = 0f;
			for (int i = startColumn; i < endColumn; i++)
			{
				var col = table.Columns[i];
				width += col.Hidden ? 0f : col.Width.ToLayoutUnits();
			}

			return (int) width;
		}

		private static LFunc<LFunc<IFragment>> Empty(object item)
		{
			return L.Empty(L.Empty(FillFragment.New(new Filler(item as IReportItem), 0, 0, Arrangement2.None)));
		}

		/// <summary>
		/// Hidden rows get height 0. LayoutRows keeps only rows with positive height, so zipping
		/// with the positive heights keeps rows and heights aligned. The result is a single grid
		/// element in a list, or null.
		/// </summary>
		private LazyList<LFunc<IGridElement<LFunc<IFragment>>>> GetLayoutRows(IItemCollection<ITableRow> rows)
		{
			if (rows == null || rows.Count() == 0)
			{
				return null;
			}
			var heights = rows.Select(r => r.Hidden ? 0 : r.Height.ToLayoutUnits()).ToItemCollection();
			var list = LayoutRows(rows, heights);
			if (list.Count() == 0)
			{
				return null;
			}

			var xy = list.Zip(heights.Where(r => r > 0), (cells, size) => new L2.Stripe<LFunc<IFragment>>(cells, size));

			var options = L2.GridCellsOptions.New<LFunc<IFragment>>(_context, Empty);
			if (xy != null && xy.Count() != 0)
			{
				return L2.GridCells(xy.ToLazyList(),
					options, (height, r) => GridImpl.InHeader(r, _table.Columns.Count)).Cons();
			}
			return null;
		}

		/// <summary>
		/// Fills a rows-by-columns array. Each cell sits at its anchor slot, and the slots below it
		/// in a row span get placeholder cells with a null layout. Slots left empty are dropped at
		/// the end.
		/// </summary>
		private List<List<L2.Cell<LFunc<IFragment>>>> LayoutRows(IItemCollection<ITableRow> section, IItemCollection<int> rowSizes)
		{
			var result = new List<List<L2.Cell<LFunc<IFragment>>>>();
			if (section != null)
			{
				L2.Cell<LFunc<IFragment>>[][] rows = new L2.Cell<LFunc<IFragment>>[rowSizes.Count][];
				for (int i = 0; i < rowSizes.Count; i++)
				{
					rows[i] = new L2.Cell<LFunc<IFragment>>[_table.Columns.Count];
				}

				var spanContext = new SpanContext(_table.Columns.Count);
				foreach (var row in section.AsIndexed())
				{
					int realColumnIndex = 0;
					foreach (var cell in row.Item.Cells)
					{
						// Moves past columns still held by row-spanning cells from earlier rows.
						realColumnIndex = spanContext.GetColumnIndex(realColumnIndex, cell.RowSpan, cell.ColSpan);
                        int cellWidth = CellWidth(cell, realColumnIndex);
						// The height is the sum of the spanned rows' heights, where hidden rows
						// count as 0.
						int cellHeight = SumRange(rowSizes, row.Index, cell.RowSpan);
						var cellImpl = cell as Rendering.Components.Table.TableCell;
						IReportItem ri = cellImpl != null ? cellImpl.ReportItem : cell.ReportItems.First();
						var colSpan = cell.ColSpan == 1 ? _table.Columns[realColumnIndex].Hidden ? 0 : 1 : _table.Columns.Skip(realColumnIndex).Take(cell.ColSpan).VisibilityFilter(false).Count();
						var rowSpan = cell.RowSpan == 1 ? row.Item.Hidden ? 0 : 1 : section.Skip(row.Index).Take(cell.RowSpan).VisibilityFilter(false).Count();
						if (colSpan > 0 && rowSpan > 0)
						{
							int hiddenRowsBefore = 0;
							// A hidden anchor row moves the cell down to the first visible row of
							// its span. Example: for RowSpan 3 with row 0 hidden and row 1
							// visible, the cell goes to row 1 and a placeholder to row 2.
							if (row.Item.Hidden && cell.RowSpan > 1)
							{
								for (int i = row.Index; i < row.Index + cell.RowSpan; i++)
								{
									if (!section[i].Hidden)
									{
										break;
									}
									hiddenRowsBefore++;
								}
							}

							var layout = ReportItemImpl.ComposeLayout(_context.InCell(), ri, cellWidth, cellHeight, HeaderSize);

							rows[row.Index + hiddenRowsBefore][realColumnIndex] =
								new L2.Cell<LFunc<IFragment>>(layout, ri, colSpan, rowSpan, Arrangement.Both, Arrangement.None, false);
							for (int restOfRows = 1 + hiddenRowsBefore; restOfRows < cell.RowSpan; restOfRows++)
							{
								rows[row.Index + restOfRows][realColumnIndex] =
									new L2.Cell<LFunc<IFragment>>(null, ri, colSpan, 1, Arrangement.Both, Arrangement.None, false);
							}
						}
						// Advances by the declared span even when the cell was skipped, so that
						// later cells keep their columns.
						realColumnIndex += cell.ColSpan;
					}

					// A short row never reaches the trailing columns, so their span counters are
					// lowered here so they stay in step with the row count.
					if (realColumnIndex != _table.Columns.Count)
					{
						spanContext.ReduceRowSpan(realColumnIndex);
					}
				}

				// Rows of zero height are left out, matching the heights zipped in GetLayoutRows.
				for (int i = 0; i < rowSizes.Count; i++)
				{
					if (rowSizes[i] > 0)
					{
						result.Add(rows[i].Where(cell => !cell.IsEmpty).ToList());
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Tracks, for each column, the remaining rows and the column span of the row-spanning cell
		/// anchored there. The arrays are allocated only once a cell spans more than one row.
		/// </summary>
		private class SpanContext
		{
			private readonly int _columnCount;

			private int[] _rowSpanInfo;
			private int[] _colSpanInfo;

			public SpanContext(int columnCount)
			{
				_columnCount = columnCount;
			}

			private void InitArrays()
			{
				_rowSpanInfo = new int[_columnCount];
				_colSpanInfo = new int[_columnCount];
			}

			public int GetColumnIndex(int columnIndex, int rowSpan, int colSpan)
			{
				if (_rowSpanInfo == null)
				{
					if (rowSpan <= 1)
					{
						return columnIndex;
					}

					InitArrays();
				}

				// Example: a cell at column 0 with rowSpan 2 and colSpan 2 stores 2 and 2. In the
				// next row a cell asking for column 0 lowers the count to 1 and jumps to column 2.
				// A count of 1 or less means the column is free.
				while (_rowSpanInfo[columnIndex] > 1)
				{
					_rowSpanInfo[columnIndex]--;
					columnIndex += _colSpanInfo[columnIndex];
				}

				if (rowSpan > 1)
				{
					_colSpanInfo[columnIndex] = colSpan;
					_rowSpanInfo[columnIndex] = rowSpan;
				}

				return columnIndex;
			}

			/// <summary>
			/// Counters may drop to 0 or below, and GetColumnIndex treats those as free.
			/// </summary>
			public void ReduceRowSpan(int columnIndex)
			{
				if (_rowSpanInfo == null)
				{
					InitArrays();
				}

				for (int i = columnIndex; i < _rowSpanInfo.Length; i++)
				{
					_rowSpanInfo[i]--;
				}
			}
		}

		/// <summary>
		/// Example: sizes [10, 0, 20] with start 0 and count 3 give 30.
		/// </summary>
		private static int SumRange(IItemCollection<int> sizes, int startIndex, int count)
		{
			int result = 0;
			for (int i = 0; i < count; i++)
			{
				int size = sizes[i+startIndex];
				result += size;
			}

			return result;
		}

		/// <summary>
		/// Presents the table as the root group. Subgroups, header, footer and details come from
		/// the table. It has no toggle, is never hidden, has no page break and is not kept
		/// together. Its type marks the root in LayoutGroup and GetPrintFooterAtBottom.
		/// </summary>
		private sealed class TableGroupAdapter :
			ITableGroup
		{
			private readonly ITable _table;
			public TableGroupAdapter(ITable table)
			{
				_table = table;
			}

			public string ToggleItem => string.Empty;
			public bool Hidden => false;
			public ITable Table => _table;
			public IItemCollection<ITableGroup> SubGroups => _table.TableGroups;
			public ITableHeaderFooterRows Header => _table.Header;
			public ITableHeaderFooterRows Footer => _table.Footer;
			public IItemCollection<ITableDetail> Details => _table.Details;
			public string DataCollectionName => string.Empty;
			public string DataElementName => _table.DataElementName;
			public PageBreakLocation PageBreak => PageBreakLocation.None;
            public EndSection EndSection => EndSection.None;
            public string Label => string.Empty;
            public DataElementOutput DetailDataElementOutput => DataElementOutput.Output;
			public string DetailDataCollectionName => string.Empty;
			public string DetailDataElementName => string.Empty;
			public bool KeepTogether => false;
			public bool NewSection => _table.NewSection;
			public bool PreventOrphanedFooter => _table.PreventOrphanedFooter;
		}
    }
}
