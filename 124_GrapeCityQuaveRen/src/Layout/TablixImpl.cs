/*
 * Turns a tablix into a lazy grid layout. The constructor works out which body columns are
 * visible, their widths and the auto-merge item names. BuildLayout lays out the corner and column
 * headers as header stripes and the row hierarchy as nested rows and groups. It joins the two,
 * repeating the header when asked, and pairs every grid column with a width and a page break
 * before GridFragments are built. Row members are split into plain, header, collection and footer
 * runs by BreakIntoAdjacentGroups. When the context IsFpl and RepeatToFill is set, main groups are
 * padded with hollow filler rows whose data scopes are made on demand and cached in _dataScopes.
 */
namespace GrapeCity.QuaveRen.Layout
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
	using GrapeCity.QuaveRen.Layout.GridStructs;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix;
	using GrapeCity.QuaveRen.Rendering;
	using GrapeCity.QuaveRen.Rendering.Components;
	using GrapeCity.QuaveRen.Rendering.Tools;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using GrapeCity.QuaveRen.Core.Collections;
	using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
	using GrapeCity.Enterprise.Data.Expressions;
	using GrapeCity.Enterprise.Data.DataEngine.Extensions;

	/// <summary>
	/// Each instance serves one tablix and one LayoutScope, and the _dataScopes cache is shared by
	/// every filler row it creates.
	/// </summary>
	internal sealed class TablixImpl
	{
		// ReSharper disable InconsistentNaming
		private sealed class VisibleCells
		{
			/// <summary>
			/// Ordinal is the index among visible columns where the cell starts, and Span is the
			/// number of visible columns it covers; both index into _bodyColumnWidths.
			/// </summary>
			public class VisibleCell
			{
				public IReportItem ReportItem;
				public int Ordinal;
				public int Span;
			}

			private readonly ITablix _tablix;

			/// <summary>
			/// Has one entry per column member with a cell index, in depth-first order with
			/// children before the member itself. Each entry pairs the body column index with
			/// whether that member or any ancestor is Hidden, and GetCells walks these positions
			/// rather than the keys.
			/// </summary>
			private readonly IList<KeyValuePair<int, bool>> _columnMap = new List<KeyValuePair<int, bool>>();

			public VisibleCells(ITablix tablix)
			{
				_tablix = tablix;
				// Only the column hierarchy is mapped; row members are filtered later through
				// VisibilityFilterImpl when rows are laid out.
				CollectMembersVisibilities(tablix.ColumnHierarchy.MemberCollection, _columnMap, hiddenHierarchy: false);
			}

			/// <summary>
			/// Visible columns to layout.
			/// </summary>
			public IEnumerable<ITablixColumn> GetColumns()
			{
				// Entries are only added when MemberCellIndex >= 0, so the Key test keeps every
				// entry and visibility alone decides; the order matches _bodyColumnWidths.
				return _columnMap
					.Where(i => i.Key > -1 && !i.Value)
					.Select(i => _tablix.Body.ColumnCollection[i.Key]);
			}

			/// <summary>
			/// Visible cells to layout at given member.
			/// </summary>
			public IEnumerable<VisibleCell> GetCells(int rowMemberId)
			{
				// Lazily yields one entry per visible cell start. visibleOrder counts only visible
				// positions, so an Ordinal of 2 means the third visible column, however many
				// hidden columns come before it.
				var row = _tablix.Body.RowCollection[rowMemberId];
				var visibleOrder = 0;
				for (var i = 0; i < _columnMap.Count; i++)
				{
					var item = _columnMap[i];
					// Hidden positions are skipped before visibleOrder++, so they take no ordinal.
					if (item.Value) continue;
					var cell = row.Cells[item.Key].CellContents;
					if (cell != null)
					{
						// Span leaves out hidden columns inside the cell: with map
						// [(0,visible),(1,hidden),(2,visible)] and a ColSpan of 3 at position 0,
						// the Range from 0 holds one hidden entry, so Span is 3 - 1 = 2.
						yield return new VisibleCell
						{
							ReportItem = cell.ReportItem,
							Span = cell.ColSpan - _columnMap.Range(i, cell.ColSpan).Count(x => x.Value),
							Ordinal = visibleOrder
						};
					}
					else
					{
						// Cell is to be merged.
						if (i > 0 && _columnMap[i - 1].Value)
						{
							// Resolve cell to apply fillers if we need to.
							for (var j = i - 1; j >= 0; j--)
							{
								// Walks left to the nearest cell with contents, which is the
								// origin of any merge that could cover position i.
								var firstNotNullCell = row.Cells[_columnMap[j].Key].CellContents;
								if (firstNotNullCell != null)
								{
									// ColumnSpan defines how many cells it spans, but it may contain hidden cells inside the span.
									if (firstNotNullCell.ColSpan <= i - j || firstNotNullCell.ReportItem == null)
									{
										// The origin's span ends before position i (ColSpan <= i -
										// j) or it has no item, so nothing is yielded for this
										// position.
										break;
									}
									// A visible origin cell has been returned already, only a hidden one needs a filler here.
									if (_columnMap[j].Value)
									{
										// Example: map [(0,hidden),(1,visible)] with a ColSpan 2
										// cell at column 0. Position 0 is skipped and position 1
										// is null, so the walk finds the hidden origin and yields
										// its item with Span 2 - 1 = 1 and Ordinal 0.
										var visibileCell = new VisibleCell
										{
											ReportItem = firstNotNullCell.ReportItem
										};
										visibileCell.Span = row.Cells[_columnMap[j].Key].CellContents.ColSpan - _columnMap
											.Range(j, row.Cells[_columnMap[j].Key].CellContents.ColSpan).Count(x => x.Value);
										visibileCell.Ordinal = visibleOrder;
										yield return visibileCell;
									}
									// Only the nearest origin is looked at; a visible origin
									// already covers this position through its reduced Span.
									break;
								}
							}
						}
					}

					// Runs for every visible position, even one that yielded nothing, so later
					// ordinals stay aligned with the column widths.
					visibleOrder++;
				}
			}

			/// <summary>
			/// Hidden propagates downward: a member counts as hidden when any ancestor is, whatever
			/// its own flag says. A null collection adds nothing.
			/// </summary>
			private static void CollectMembersVisibilities(IEnumerable<ITablixMember> members, ICollection<KeyValuePair<int, bool>> map, bool hiddenHierarchy)
			{
				if (members == null) return;
				foreach (var member in members)
				{
					CollectMembersVisibilities(member, map, hiddenHierarchy || member.Hidden);
				}
			}

			private static void CollectMembersVisibilities(ITablixMember member, ICollection<KeyValuePair<int, bool>> map,
				bool hiddenHierarchy)
			{
				// Children are recorded first, so a member that has both children and a cell index
				// is placed after its descendants.
				CollectMembersVisibilities(member.Children, map, hiddenHierarchy);
				if (member.MemberCellIndex >= 0)
				{
					map.Add(new KeyValuePair<int, bool>(member.MemberCellIndex, hiddenHierarchy));
				}
			}
		}
		// ReSharper restore InconsistentNaming

		private readonly LayoutScope _context;
		private readonly ITablix _tablix;
		/// <summary>
		/// Layout-unit widths of the visible body columns, indexed by VisibleCell.Ordinal.
		/// </summary>
		private readonly int[] _bodyColumnWidths;
		/// <summary>
		/// Upper-cased item names of cells whose AutoMergeMode is not None, mapped to true for
		/// Exact; handed to CollapseRepeatingCells.
		/// </summary>
		private readonly Dictionary<string, bool> _autoMergeItemNames;

		// properties considering visibility
		private readonly VisibleCells _cells;

		/// <summary>
		/// True only when the context IsFpl and the tablix sets RepeatToFill; it turns on fillers
		/// for main groups and styled filler cells.
		/// </summary>
		private readonly bool _repeatToFill;
		/// <summary>
		/// Given to L.FillSpace; when the context supplies no IsLastPlace, every place is treated
		/// as the last one.
		/// </summary>
		private readonly Func<int, bool> _isLastChunk;
		/// <summary>
		/// Data scopes for filler rows keyed by row ordinal, seeded at -1; null until the first
		/// GetDataScope call.
		/// </summary>
		private IDictionary<int, IDataScopeInternal> _dataScopes;

		/// <summary>
		/// Lets other layout code get the adjacent-group split without running any layout.
		/// </summary>
		internal static IEnumerable<MembersGroup> BreakIntoGroups(IEnumerable<ITablixMember> children) => BreakIntoAdjacentGroups(children);

		/// <summary>
		/// Space taken by repeated headers. Width is the sum of the row hierarchy level sizes when
		/// RepeatRowHeaders is set, and height is the sum of the column hierarchy level sizes when
		/// RepeatColumnHeaders is set, otherwise 0. For example, levels of 100 and 50 give a width
		/// of 150.
		/// </summary>
		private Size<int> HeaderSize
		{
			get
			{
				var headerHeight = 0;
				var headerWidth = 0;
				if (_tablix.RepeatRowHeaders)
				{
					// A missing hierarchy or level list gives 0 through GetValueOrDefault.
					headerWidth = (_tablix.RowHierarchy?.LevelSizes?.Sum()).GetValueOrDefault();
				}

				if (_tablix.RepeatColumnHeaders)
				{
					headerHeight = (_tablix.ColumnHierarchy?.LevelSizes?.Sum()).GetValueOrDefault();
				}

				return new Size<int>(headerWidth, headerHeight);
			}
		}

		public TablixImpl(LayoutScope context, ITablix tablix)
		{
			_context = context;
			_tablix = tablix;
			_cells = new VisibleCells(tablix);
			_repeatToFill = context.IsFpl && tablix.RepeatToFill;
			_isLastChunk = _context.IsLastPlace ?? (_ => true);
			var columns = _cells.GetColumns();
			// Worked out once here, so column visibility stays fixed for the life of this
			// instance.
			_bodyColumnWidths = columns.Select(c => c.Width.ToLayoutUnits()).ToArray();
			// Only the concrete Tablix exposes its definition; any other ITablix gets an empty
			// map.
			_autoMergeItemNames =
				(tablix as GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix.Tablix)?.Definition.TablixBody.TablixRows.SelectMany(r => r.TablixCells).Where(c => c.AutoMergeMode != MergePolicy.None && c.CellContents != null)
					.ToDictionary(c => c.CellContents.ReportItem.Name.ToUpperInvariant(), c => c.AutoMergeMode == MergePolicy.Exact)
				?? new Dictionary<string, bool>();
		}

		public LFunc<LFunc<IFragment>> BuildLayout()
		{
			var tablix = _tablix;
			// Column hierarchy levels are header rows, so their sizes are row heights; row
			// hierarchy levels are header columns, so their sizes are widths.
			var cornerRowSizes = tablix.ColumnHierarchy.LevelSizes;
			var cornerColSizes = tablix.RowHierarchy.LevelSizes;
			var cornerHeader = LayoutHeader(tablix, cornerRowSizes, cornerColSizes).IfNotNull(cl => KeepTogether(L.Stack(cl, GridImpl.MakeCol)));

			// Grid columns are the row header columns followed by the visible body columns: a row
			// header of 100 and body widths 50 and 60 give [100, 50, 60].
			var allColumnWidths = cornerColSizes.Concat(_bodyColumnWidths).ToArray();
			var layerData = LayoutRowMembers(tablix.RowHierarchy.MemberCollection, isMainGroup: true);
			// With RepeatColumnHeaders and a body, L.Repeat puts the header above each body part.
			// Otherwise the header is stacked once above the body, and with no header only the
			// body is used.
			var rowLayout = cornerHeader != null
				? tablix.RepeatColumnHeaders && layerData != null
					? L.Repeat(cornerHeader, layerData, (size, r, r2) => GridImpl.MakeCol(size, r | LazyList.ConsOrNil(r2)))
					: L.Stack(cornerHeader | LazyList.Cons(layerData), GridImpl.MakeCol)
				: layerData;
			// With no rows or no columns, a single filler fragment for the tablix is still
			// returned instead of null.
			if (rowLayout == null || allColumnWidths.Count() == 0)
			{
				return Empty(tablix);
			}

			// Makes the filler fragment used where a grid position has no content.
			Func<object, LFunc<IFragment>> filler = item => L.Empty(FillFragment.New(new Filler(item as IReportItem)));
			var columnsBeforeRowHeadersCount = CalculateColumnsBeforeRowHeadersCount(tablix);
			var headerRowsCount = cornerColSizes.Count;
			var sectionWidth = (_context.SectionSize ?? Size<int>.Empty).Width;
			var isRtl = tablix.LayoutDirection == TablixLayoutDirection.RTL;
			var options = L2.GridCellsOptions.New(_context, filler, isRtl, sectionWidth, tablix.RepeatRowHeaders, headerRowsCount, columnsBeforeRowHeadersCount);
			// Gives one entry per grid column, in the same order as allColumnWidths. Row header
			// columns never break, and the rest follow the visible column members.
			var columnPageBreaks = Enumerable.Range(0, cornerColSizes.Count).Select(_ => PageBreakLocation.None).Concat(CollectPageBreaks(tablix.ColumnHierarchy.MemberCollection, PageBreakLocation.None)).ToLazyList();
			var pass1 = L.SuppressPageBreaks(rowLayout, isNeeded: false);
			// Row sections come from each first-pass result and go to every GridFragment built
			// from it.
			var rowSections = pass1.Select(pass1Result => new {pass1Result, reportSections = GridImpl.CollectionRowSections(pass1Result)});
			return rowSections.Select(a => L2.LayoutColumns(
				WithPageBreaks(GridImpl.FillColumnData(a.pass1Result, allColumnWidths, isRtl), columnPageBreaks), options,
				L2.CollapseRepeatingCells((width, list) => new GridFragment(tablix, width, a.pass1Result.Size, list, GridImpl.CollectRowHeights(a.pass1Result), a.reportSections),
				_autoMergeItemNames)));
		}

	    private IDataScopeInternal GetDataScope(int ordinal)
	    {
		    // when scroll number is too big or negative? throw exception
		    if (ordinal < -1 || ordinal > 100000)
			    throw new ArgumentException("Row index beyond reasonable boundaries");

			//when _datascopes is null, means, no rows have been initialized yet
		    if (_dataScopes == null)
			    InitRepeatDataScopes();

		    // this should not return null, since first row (-1) is initialized in InitRepeatDataScopes 
		    // but still count for possible exceptions
		    if (_dataScopes.TryGetValue(ordinal, out var scope))
			    return scope;
		    
		    // for every row after first one (-1) - create its scope as IncreaseRowNumber of the previous scope
		    // we recursively create scopes for each row upto ordinal (expensive operation in case of too many scrolls upto large number)
		    scope = HollowScope.IncreaseRowNumber(GetDataScope(ordinal - 1));
		    // Example: with only -1 cached, asking for 2 builds 0, then 1, then 2 from their
		    // predecessors and caches each one, so a later call for 3 takes a single step.
		    return _dataScopes[ordinal] = scope;
	    }

		/// <summary>
		/// Sets each stripe's break flags in place from the columnPageBreaks entry at the same
		/// position.
		/// </summary>
		private LazyList<L2.Stripe<T>> WithPageBreaks<T>(LazyList<L2.Stripe<T>> fillColumnData, LazyList<PageBreakLocation> columnPageBreaks) =>
			fillColumnData.Zip(columnPageBreaks, (column, columnPageBreak) =>
			{
				column.PageBreakBefore = HasStartBr(columnPageBreak);
				column.PageBreakAfter = HasEndBr(columnPageBreak);
				return column;
			});

		/// <summary>
		/// Yields one break per visible leaf column member, in order. A leaf yields the break of
		/// its direct parent group. A group recurses with its own PageBreak, then adds its start to
		/// the first entry and its end to the last entry of its run. For M(Start) over N(None) over
		/// leaves x and y, N gives None, None, and M turns that into Start for x and None for y.
		/// </summary>
		private static IEnumerable<PageBreakLocation> CollectPageBreaks(IEnumerable<ITablixMember> memberCollection, PageBreakLocation parentPageBreak)
		{
			foreach (var tablixMember in memberCollection)
			{
				// A hidden member adds no entries for its whole subtree, just as its columns are
				// absent from the visible widths.
				if (tablixMember.Hidden) continue;
				if (tablixMember.MemberCellIndex >= 0)
				{
					yield return parentPageBreak;
				}
				else
				{
					foreach (var br in CollectPageBreaks(tablixMember.Children, tablixMember.PageBreak).Select((br, isFirst, isLast) =>
					{
						if (isFirst)
						{
							br = GetPageBreakLocation(HasStartBr(br) || HasStartBr(tablixMember.PageBreak), HasEndBr(br));
						}

						if (isLast)
						{
							br = GetPageBreakLocation(HasStartBr(br), HasEndBr(br) || HasEndBr(tablixMember.PageBreak));
						}

						return br;
					}))
					{
						yield return br;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the enum from its two flags; it is the inverse of HasStartBr and HasEndBr.
		/// </summary>
		private static PageBreakLocation GetPageBreakLocation(bool parentPageBreakStart, bool parentPageBreakEnd)
		{
			return !parentPageBreakStart
				? !parentPageBreakEnd ? PageBreakLocation.None : PageBreakLocation.End
				: !parentPageBreakEnd ? PageBreakLocation.Start : PageBreakLocation.StartAndEnd;
		}

		private static bool HasStartBr(PageBreakLocation br)
		{
			return br == PageBreakLocation.Start || br == PageBreakLocation.StartAndEnd;
		}

		private static bool HasEndBr(PageBreakLocation br)
		{
			return br == PageBreakLocation.End || br == PageBreakLocation.StartAndEnd;
		}

		/// <summary>
		/// Counts the visible leaf columns under the first GroupsBeforeRowHeaders children of the
		/// first column member, and passes the count to GridCellsOptions as
		/// columnsBeforeRowHeadersCount. A missing or static first member gives 0.
		/// </summary>
		private static int CalculateColumnsBeforeRowHeadersCount(ITablix tablix)
		{
			var columnMembers = tablix.ColumnHierarchy.MemberCollection.FirstOrDefault();
			if (columnMembers == null || columnMembers.IsStatic)
				return 0;

			var groupsBeforeRowHeaders = tablix.GroupsBeforeRowHeaders;
			return columnMembers.Children.Take(groupsBeforeRowHeaders)
				.CollectLeafNodes(x => x.Children.Count == 0, x => x.Children, collectIntermediateMembers: false).Count(m => !m.Hidden);
		}

		/// <summary>
		/// Builds the header band. Row k joins the corner cells of row k with the column header
		/// cells of row k and takes height cornerRowSizes[k]. The whole band becomes one grid
		/// element whose first cornerColSizes.Count columns InHeader marks as header. Returns null
		/// when neither part exists or the band has no rows.
		/// </summary>
		private LazyList<LFunc<IGridElement<LFunc<IFragment>>>> LayoutHeader(ITablix tablix, IItemCollection<int> cornerRowSizes, IItemCollection<int> cornerColSizes)
		{
			var topLeftCorner = LayoutCorner(tablix.Corner, cornerRowSizes, cornerColSizes);
			var columns = LayoutColumnMembers(tablix.ColumnHierarchy.MemberCollection).CellsStripes;

			if (topLeftCorner == null && columns == null)
			{
				return null;
			}

			LazyList<LazyList<L2.Cell<LFunc<IFragment>>>> cellsStripes;
			if (topLeftCorner == null || columns == null)
			{
				cellsStripes = topLeftCorner ?? columns;
			}
			else
			{
				cellsStripes = LazyList.Zip(topLeftCorner, columns, (cornerCells, columnCells) => LazyList.Concat(cornerCells, columnCells));
			}

			var result = cellsStripes;
			// Header rows and heights are paired by position.
			var head = result.Head != null ? LazyList.Zip(result, LazyList.ToLazyList(cornerRowSizes),
				(cells, size) => new L2.Stripe<LFunc<IFragment>>(cells, size)) : null;
			var options = L2.GridCellsOptions.New(_context, Empty);

			return !(head.IsEmpty()) ? LazyList.Cons(L2.GridCells(head, options, (height, rows) => GridImpl.InHeader(rows, cornerColSizes.Count)))
					: null;
		}

		private static LFunc<LFunc<IFragment>> Empty(object item) => L.Empty(L.Empty(FillFragment.New(new Filler(item as IReportItem))));

		/// <summary>
		/// Puts each corner cell at its origin, with width and height summed over the sizes it
		/// spans. It also adds a null-layout placeholder with row span 1 in each row below, so
		/// those rows still record the cell's columns. Slots with no cell are removed by the
		/// IsEmpty filter, and with no corner every row entry stays null.
		/// </summary>
		private LazyList<LazyList<L2.Cell<LFunc<IFragment>>>> LayoutCorner(ITablixCorner corner, IItemCollection<int> cornerRowSizes, IItemCollection<int> cornerColSizes)
		{
			var dim = new LazyList<L2.Cell<LFunc<IFragment>>>[cornerRowSizes.Count];
			if (corner != null)
			{
				var rowCollection = new L2.Cell<LFunc<IFragment>>[cornerRowSizes.Count][];
				for (var i = 0; i < cornerRowSizes.Count; i++)
					rowCollection[i] = new L2.Cell<LFunc<IFragment>>[cornerColSizes.Count];

				for (var rowIndex = 0; rowIndex < cornerRowSizes.Count; rowIndex++)
				{
					var cells = corner.RowCollection[rowIndex].CellCollection;
					for (var colIndex = 0; colIndex < cornerColSizes.Count; colIndex ++)
					{
						var cell = cells[colIndex].CellContents;
						if (cell != null)
						{
							// Example: column sizes [40, 60] and a cell at column 0 with ColSpan 2
							// give w = 100.
							var w = SumRange(cornerColSizes, colIndex, cell.ColSpan);
							var h = SumRange(cornerRowSizes, rowIndex, cell.RowSpan);
							var layoutCell = ReportItemImpl.ComposeLayout(_context, cell.ReportItem, w, h, HeaderSize);
							rowCollection[rowIndex][colIndex] = new L2.Cell<LFunc<IFragment>>(layoutCell, cell.ReportItem, cell.ColSpan, cell.RowSpan, Arrangement.Both, Arrangement.None);
							for (var merges = 1; merges < cell.RowSpan; merges++)
							{
								rowCollection[rowIndex + merges][colIndex] = new L2.Cell<LFunc<IFragment>>(null, cell.ReportItem, cell.ColSpan, 1, Arrangement.Both, Arrangement.None);
							}
						}
					}
				}

				for (var rowIndex = 0; rowIndex < cornerRowSizes.Count; rowIndex++)
				{
					dim[rowIndex] = rowCollection[rowIndex].Where(cell => !cell.IsEmpty).ToLazyList();
				}
			}

			return dim.ToLazyList();
		}

		/// <summary>
		/// Sums count consecutive sizes from startIndex; [10, 20, 30] from 1 with count 2 gives 50,
		/// and count 0 gives 0. The range must lie inside sizes.
		/// </summary>
		private static int SumRange(IItemCollection<int> sizes, int startIndex, int count)
		{
			var result = 0;
			for (var i = 0; i < count; i++)
			{
				result += sizes[i + startIndex];
			}

			return result;
		}

		/// <summary>
		/// Builds layouts lazily, so a later member is only laid out when the list is walked that
		/// far. Entries may be null, and callers drop them.
		/// </summary>
		private LazyList<LFunc<IGridElement<LFunc<IFragment>>>> LayoutRowCollection(LazyList<ITablixMember> memberCollection)
		{
			if (memberCollection == null)
				return null;

			var tail = memberCollection.Tail;
			return LazyList.Cons(LayoutRowMember(memberCollection.Head), () => LayoutRowCollection(tail));
		}

		/// <summary>
		/// Lays out one row member as a row of cells: its header cell, widened by any extra-total
		/// span, next to either its body cells or the stacked layout of its children. A member with
		/// a MemberCellIndex uses body cells; others use their children. Returns null when nothing
		/// is left to show.
		/// </summary>
		private LFunc<IGridElement<LFunc<IFragment>>> LayoutRowMember(ITablixMember rowMember)
		{
			// define head func for group
			LazyList<LFunc<IGridElement<LFunc<IFragment>>>> body;
			var cellIdx = rowMember.MemberCellIndex;
			var isMostInner = cellIdx >= 0;

			var extraTotalSpan = 0;
			IEnumerable<ITablixMember> leaf = null;
			_context.RegisterBookmark(rowMember);
			if (isMostInner)
			{
				// The leaf's body row supplies the height for every cell in it.
				var trow = _tablix.Body.RowCollection[cellIdx];
				// currently we could not define if report item allows shrinking from its details
				// so it should be possible for single cell or when tablix is in fpl, or any shrink-prohibitng related property is set
				var canShrink = !_context.InsideCell && trow.Cells.All(x => x.CellContents == null || (x.CellContents.ReportItem as ITextBox)?.CanShrink == true);
				// A row can shrink only outside another cell and when every non-empty cell is a
				// CanShrink textbox. Each visible cell gets _bodyColumnWidths summed over its Span
				// columns from its Ordinal.
				body = _cells.GetCells(cellIdx)
					.ToLazyList()
					.Select(cell => new {cell, columnWidth = GridImpl.SumRange(_bodyColumnWidths, cell.Ordinal, cell.Span)})
					.Select(a => new {a, rowHeight = trow.Height.ToLayoutUnits()})
					.Select(a => new {a, contentLayout = ReportItemImpl.ComposeLayout(_context.InCell(), a.a.cell.ReportItem, a.a.columnWidth, a.rowHeight, HeaderSize)})
					.Select(a => GridImpl.InCell(a.a.a.cell.ReportItem, a.contentLayout, a.a.a.cell.Span, a.a.rowHeight, Empty, stretchContent: false, canShrink: canShrink));
			}
			else
			{
				var childMembers = rowMember.Children;
				LFunc<IGridElement<LFunc<IFragment>>> childrenLayout;
				if (!childMembers.Any())
				{
					childrenLayout = null;
				}
				else if (rowMember.IsCollection)
				{
					// Group instances are filtered for visibility, laid out lazily, given the
					// member's page break and end-section settings, and stacked; null layouts are
					// dropped.
					childrenLayout = L.ApplyPageBreak(LayoutRowCollection(VisibilityFilterImpl.VisibilityFilter(childMembers, false).ToLazyList()), rowMember.PageBreak, rowMember.EndSection)
						.Where(x => x != null)
						.IfNotNull(m => L.Stack(m, GridImpl.MakeCol));
				}
				else
				{
					childrenLayout = LayoutRowMembers(childMembers);

					// An extra-total child widens this member's header by GetMemberSpan columns,
					// and its leaves set the header height.
					var firstExtraTotal = VisibilityFilterImpl.VisibilityFilter(childMembers, false).FirstOrDefault(m => m.IsExtraTotal);
					if (firstExtraTotal != null)
					{
						extraTotalSpan = GetMemberSpan(firstExtraTotal);
						leaf = new[] { firstExtraTotal }.CollectLeafNodes(m => m.Children.Count == 0, m =>
						{
							if (!m.IsCollection)
								return m.Children.Where(x => !x.Hidden);
							return m.Children.Where(x => !x.Hidden).Take(1); // on a group scope we take all children from the 1'st row cell
						}, false);
					}
				}

				body = LazyList.ConsOrNil(childrenLayout);
			}

			// Header height is the sum of the body row heights of the member's first leaves, with
			// only the first visible child taken under a collection; header width is the header's
			// own Size.
			var withHeader = LazyList.ConsOrNil(rowMember.TablixHeader).Select(h => new { h, cell = h.CellContents })
				.Select(a => new {a, firstLeafs = leaf ?? new[]{ rowMember }.CollectLeafNodes(
					m => m.Children.Count == 0 && m.MemberCellIndex >= 0, m =>
					{
						if (!m.IsCollection)
							return m.Children.Where(x => !x.Hidden);
						return m.Children.Where(x => !x.Hidden).Take(1); // on a group scope we take all children from the 1'st row cell
					}, false)})
				.Select(a => new {a, height = a.firstLeafs.Sum(l => _tablix.Body.RowCollection[l.MemberCellIndex].Height.ToLayoutUnits())}) // row Height could be specified in cm, mm, pt, in... not in pixels 
				.Select(a => new
				{
					a,
					cellContents =
							ReportItemImpl.ComposeLayout(_context.InCell(), a.a.a.cell.ReportItem, a.a.a.h.Size.ToLayoutUnits(), a.height, default(Size<int>))
				}).Select(a => GridImpl.InCell(a.a.a.a.cell.ReportItem, a.cellContents, a.a.a.a.h.SpanCount + extraTotalSpan, 0, stretchContent: true));
			// With no header but an extra-total span, an empty cell of that span fills those
			// columns so the body starts after them.
			var oneMember = withHeader.IsEmpty() && extraTotalSpan > 0 && !rowMember.IsExtraTotal
				? LazyList.Cons(GridImpl.InCell(null, L.Empty(L.Empty<IFragment>(EmptyFragment.Instance)), extraTotalSpan, 0, stretchContent: true))
				: withHeader; // oneList member

			// A leaf with a header but no visible cells still makes a row; a non-leaf with no body
			// is dropped.
			if (body.IsEmpty() && (!isMostInner || oneMember.IsEmpty()))
				return null;

			// A single body element with no header is returned as is; otherwise header and body
			// elements are joined into one GridRow2.
			var row = oneMember.IsEmpty() && body.Tail == null ? body.Head : GridImpl.GridRow2(oneMember | body, Empty, null);

			if (rowMember.NewSection)
			{
				// NewSection wraps the row in a column tagged with the member.
				row = L.Stack(row.Cons(), (size, list) => GridImpl.MakeCol(size, list, rowMember));
			}

			// Only non-collection members with KeepTogether are wrapped.
			if (!rowMember.IsCollection && rowMember.KeepTogether && rowMember.KeepTogether)
			{
				row = KeepTogether(row);
			}

			return row;
		}

		private LFunc<IGridElement<LFunc<IFragment>>> LayoutRowMembers(IEnumerable<ITablixMember> rowMembers, bool isMainGroup = false)
		{
			// Each group adds a list of layouts; the lists are flattened and stacked vertically,
			// or null is returned when none remain.
			var memberLayouts = LayoutMemberGroups(rowMembers, isMainGroup).ToLazyList().SelectMany(t => t);
			return memberLayouts.IfNotNull(_ => L.Stack(memberLayouts, GridImpl.MakeCol));
		}

		/// <summary>
		/// itemsP.
		/// </summary>
		/// <returns>
		/// The collection of stack page to be holded by {@see LayoutRowMembers}.
		/// </returns>
		/// <param name="rowMembers">Row members.</param>
		private IEnumerable<LazyList<LFunc<IGridElement<LFunc<IFragment>>>>> LayoutMemberGroups(IEnumerable<ITablixMember> rowMembers, bool isMainGroup = false)
		{
			// A plain run yields its non-null row layouts. A collection run becomes an L.Group of
			// its kept-together header, the collection and its kept-together footer, and may then
			// be padded with fillers.
			var groups = BreakIntoAdjacentGroups(VisibilityFilterImpl.VisibilityFilter(rowMembers, false));
			foreach (var group in groups)
			{
				if (group.Members != null)
				{
					var list = group.Members.ToLazyList()
									.Where(x => x != null)
									.Select(m => LayoutRowMember(m))
									.Where(x => x != null);
					if (!list.IsEmpty())
						yield return list;
					continue;
				}

				var member = group.Collection;
				var receiver = LayoutRowMember(member);
				LFunc<IGridElement<LFunc<IFragment>>> header = null;
				LFunc<IGridElement<LFunc<IFragment>>> footer = null;
				// PrintFooterAtBottom applies only when the context IsFpl and the member or a
				// descendant asks for it.
				var options = new GroupOptions
				{
					ParallelismDegree = 0,
					PreventOrphanStepback = 5,
					PrintFooterAtBottom = _context.IsFpl && GetPrintFooterAtBottom(member),
				};
				if (group.Header != null && group.Header.Count > 0)
				{
					options.RepeatHeader = group.RepeatHeader;
					// Orphaned headers are only prevented when the collection does not already
					// break before itself; the footer rule below mirrors this for breaks after.
					options.PreventOrphanedHeader = member.PageBreak != PageBreakLocation.Start
													&& member.PageBreak != PageBreakLocation.StartAndEnd;
					var h = L.Stack(group.Header.ToLazyList().Select(m => LayoutRowMember(m)), GridImpl.MakeCol);
					header = KeepTogether(h);
				}

				if (group.Footer != null && group.Footer.Count > 0)
				{
					options.RepeatFooter = group.RepeatFooter;
					options.PreventOrphanedFooter =
						member.PageBreak != PageBreakLocation.End &&
						member.PageBreak != PageBreakLocation.StartAndEnd;
					var f = L.Stack(group.Footer.ToLazyList().Select(m => LayoutRowMember(m)), GridImpl.MakeCol);
					footer = KeepTogether(f);
				}

				if (header != null || receiver != null || footer != null)
				{
					// For main groups with repeat-to-fill, the header, body and footer results are
					// kept in a Tuple item. ApplyFillers later reads it to place filler rows next
					// to the footer.
					receiver = L.Group(header, receiver, footer, MakeFiller(member),
						groupOptions: options,
						group: (size, hr, br, fr) => GridImpl.MakeCol(
							size,
							hr.ConsOrNil() | br.ConsOrNil() | fr.ConsOrNil()
							, _repeatToFill & isMainGroup ? new Tuple(hr, br, fr) : null));
				}

				// Fillers are added only to main groups with repeat-to-fill, and not when the
				// footer is printed at the bottom.
				if (isMainGroup && _repeatToFill && !options.PrintFooterAtBottom)
				{
					if (receiver != null)
					{
						receiver = ApplyFillers(receiver, header, footer, options, member);
					}
				}

				if (receiver != null)
				{
					yield return receiver.Cons();
				}
			}
		}

		/// <summary>
		/// True when the member or a descendant sets PrintFooterAtBottom. A collection checks only
		/// its first child, other members check every child, and null gives false.
		/// </summary>
		private static bool GetPrintFooterAtBottom(ITablixMember member)
		{
			if (member == null)
				return false;

			if (member.PrintFooterAtBottom)
				return true;

			if (member.IsCollection)
				return GetPrintFooterAtBottom(member.Children.FirstOrDefault());

			return member.Children.Any(GetPrintFooterAtBottom);
		}

		/// <summary>
		/// Pads a group layout with filler rows through L.FillSpace. When the group repeats its
		/// header or footer, the filler is grouped with those repeated parts.
		/// </summary>
		private LFunc<IGridElement<LFunc<IFragment>>> ApplyFillers(LFunc<IGridElement<LFunc<IFragment>>> layout,
			LFunc<IGridElement<LFunc<IFragment>>> header, LFunc<IGridElement<LFunc<IFragment>>> footer, GroupOptions options,
			ITablixMember member)
		{
			LFunc<IGridElement<LFunc<IFragment>>> fillerRow = MakeFiller(member);
			LFunc<IGridElement<LFunc<IFragment>>> filler = fillerRow;

			if (options.RepeatHeader || options.RepeatFooter)
			{
				LFunc<IGridElement<LFunc<IFragment>>> h = options.RepeatHeader ? header : null;
				LFunc<IGridElement<LFunc<IFragment>>> f = options.RepeatFooter ? footer : null;
				var fo = new GroupOptions()
				{
					RepeatHeader = options.RepeatHeader,
					RepeatFooter = options.RepeatFooter,
				};
				filler = L.Group(h, fillerRow, f, null, fo,
					(size, hr, br, fr) => GridImpl.MakeCol(size, hr?.Body.ConsOrNil() | br?.Body.ConsOrNil() | fr?.Body.ConsOrNil()));
			}

			return L.FillSpace(layout, 0, _isLastChunk, fillerRow, filler,
				fillerRow, (size, rowsFragment, fillFragments) =>
				{
					LazyList<IGridElement<LFunc<IFragment>>> list;
					// A Tuple item comes from LayoutMemberGroups. With PrintFooterAtBottom the
					// fill rows go before the footer, otherwise after it; without a Tuple they
					// simply follow the rows.
					if (rowsFragment?.Item is Tuple fr)
					{
						var frItemsList = fr.Footer.ConsOrNil();
						var rightPartPosList = options.PrintFooterAtBottom ? fillFragments.ConsOrNil() | frItemsList : frItemsList | fillFragments.ConsOrNil();
						list = fr.Header.ConsOrNil() | fr.Body.ConsOrNil() | rightPartPosList;
					}
					else
					{
						list = rowsFragment.ConsOrNil() | fillFragments.ConsOrNil();
					}

					return GridImpl.MakeCol(size, list);
				});
		}

		/// <summary>
		/// Returns the member itself if it is a collection, otherwise the first collection found
		/// depth-first among its children, or null.
		/// </summary>
		private ITablixMember ContainsCollection(ITablixMember member)
		{
			if (!member.IsCollection)
				return member.Children.Select(ContainsCollection).FirstOrDefault(m => m != null);

			return member;
		}

		/// <summary>
		/// Collects the TablixHeaders met while going down from member. At each level it takes the
		/// first child that contains a collection, or else the first child. The member's own header
		/// is not included.
		/// </summary>
		private IEnumerable<ITablixHeader> GetMemberHeaders(ITablixMember member)
		{
			var headers = new List<ITablixHeader>();
			var child = member.Children.FirstOrDefault(m => ContainsCollection(m) != null) ?? member.Children.FirstOrDefault();
			if (child != null && child.TablixHeader != null)
			{
				headers.Add(child.TablixHeader);
			}

			if (child != null && child.Children != null && child.Children.Count > 0)
			{
				headers.AddRange(GetMemberHeaders(child));
			}

			return headers;
		}

		/// <summary>
		/// Builds filler rows on demand, each made by CreateFillRow with its replicate index;
		/// filler cells keep their style only when _repeatToFill is set.
		/// </summary>
		private LFunc<IGridElement<LFunc<IFragment>>> MakeFiller(ITablixMember member)
		{
			return L.Replicate((Func<int, LFunc<IGridElement<LFunc<IFragment>>>>)(idx => CreateFillRow(member, idx, _repeatToFill)),
				(size, list) => GridImpl.MakeCol(size, list));
		}

		private LFunc<IGridElement<LFunc<IFragment>>> CreateFillRow(ITablixMember member, int idx, bool withStyle = true)
		{
			var id = -1;
			// Each newId call moves the counter on, so the cells of one filler row are numbered 0,
			// 1, 2 in the order wrapItem is called, giving names #0, #1, #2.
			int newId() => ++id;

			return Row(member, item => CreateHollowItem(item, newId(), idx, withStyle));
		}

		/// <summary>
		/// Builds one filler row shaped like the body row found under member: the header cells
		/// along the GetMemberHeaders path, then every non-empty cell of that row, each wrapped by
		/// wrapItem. Returns L.Zero when no body row index is found.
		/// </summary>
		private LFunc<IGridElement<LFunc<IFragment>>> Row(ITablixMember member, Func<IReportItem, IReportItem> wrapItem)
		{
			var memberHeaders = GetMemberHeaders(member).ToArray();
			var withHeader = memberHeaders.Select(item => item.CellContents);
			var any = GetLastNestedGroup(member.Children);

			var cellIdx = GetMemberCellIndex(any ?? member);
			if (cellIdx < 0)
				return L.Zero<IGridElement<LFunc<IFragment>>>();

			var trow = _tablix.Body.RowCollection[cellIdx];
			withHeader = withHeader.Concat(
				from item in trow.Cells
				let content = item.CellContents
				where content != null
				select content);
			var height = trow.Height.ToLayoutUnits(); // row Height could be specified in cm, mm, pt, in... not in pixels 
			// Header cells span SpanCount columns and body cells their ColSpan; each is laid out
			// at the row's height with width 0 and cannot shrink.
			var body = withHeader.Select(cell => new
				{
					cell,
					headerCell = memberHeaders.FirstOrDefault(x => x.CellContents == cell)
				})
				.Select(a => new { a, span = a.headerCell != null ? a.headerCell.SpanCount : a.cell.ColSpan })
				.Select(a => new { a, reportItem = a.a.cell.ReportItem })
				.Select(a => new { a, contentLayout = ReportItemImpl.ComposeLayout(_context.InCell(), wrapItem(a.reportItem), 0, height, HeaderSize) })
				.Select(a => GridImpl.InCell(a.a.reportItem, a.contentLayout, a.a.a.span, height, Empty, stretchContent: false, canShrink: false));

			return GridImpl.GridRow2(body.ToLazyList(), Empty, null);
		}

		/// <summary>
		/// For internal items, builds a textbox with an empty value and the template's size, bound
		/// to the data scope of filler row idx, with background images disabled. It uses the
		/// template's style only when withStyle is set. Other items become HollowItem placeholders.
		/// </summary>
		private IReportItem CreateHollowItem(IReportItem template, int id, int idx, bool withStyle = true)
		{
			if (template is IReportItemInternal item)
			{
				var ds = GetDataScope(idx);
				var itemName = string.Format("#{0}", id);
				ExpressionInfo emptyString = ExpressionInfo.EmptyString;

				PageReportModel.TextBox pTextBox = new PageReportModel.TextBox();
				pTextBox.Name = itemName;
				pTextBox.Value = emptyString;
				pTextBox.Left = GrapeCity.QuaveRen.PageReportModel.Length.Zero;
				pTextBox.Top = GrapeCity.QuaveRen.PageReportModel.Length.Zero;
				pTextBox.Width = item.ReportItemDefinition.Width;
				pTextBox.Height = item.ReportItemDefinition.Height;
				pTextBox.Style = withStyle ? (GrapeCity.QuaveRen.PageReportModel.Style)item.ReportItemDefinition.Style : new GrapeCity.QuaveRen.PageReportModel.Style();
				var hollow = pTextBox;

				var proxy = new TextboxProxy(new GrapeCity.QuaveRen.Rendering.Components.TextBox(new GrapeCity.QuaveRen.ReportsCore.Rendering.Components.TextBoxProgram(item.Program.RenderingContext, hollow, item.DataScope.DataContent, withStyle ? item.Program.Style : null), ds), ds);
				proxy.DisableBackgroundImage();
				return proxy;
			}

			return new HollowItem(id, template);
		}

		/// <summary>
		/// Follows last children downward until one has a MemberCellIndex &gt;= 0 and returns that
		/// index. A null member or one without children gives -1, and the member's own index is
		/// never returned.
		/// </summary>
		private int GetMemberCellIndex(ITablixMember member)
		{
			if (member != null)
			{
				var lastMember = member.Children.LastOrDefault();
				if (lastMember != null)
				{
					return lastMember.MemberCellIndex >= 0 ? lastMember.MemberCellIndex : GetMemberCellIndex(lastMember);
				}
			}

			return -1;
		}

		/// <summary>
		/// Walks members in order, going down into each that has children and remembering the
		/// innermost IsCollection member met on the way. The first descent that yields a collection
		/// ends the search. Returns the passed-in collection, or null, when nothing deeper is
		/// found.
		/// </summary>
		private ITablixMember GetLastNestedGroup(IEnumerable<ITablixMember> rowHierarchy, ITablixMember collection = null)
		{
			foreach (var member in rowHierarchy)
			{
				if (member != null && member.Children != null && member.Children.Count > 0)
				{
					var nestedCollection = member.IsCollection
						? GetLastNestedGroup(member.Children, member)
						: GetLastNestedGroup(member.Children, collection);
					if (nestedCollection != null)
					{
						return nestedCollection;
					}
				}
			}

			return collection;
		}

		/// <summary>
		/// Seeds _dataScopes[-1] from the body row of the group found by GetLastNestedGroup. It
		/// uses the first visible cell whose data scope has values, else the first visible cell's
		/// scope when its item is internal. _dataScopes stays null when there are no row members,
		/// no such group or no row index.
		/// </summary>
		private void InitRepeatDataScopes()
		{
			if (_tablix.RowHierarchy.MemberCollection.Count > 0)
			{
				var maxheightMember = GetLastNestedGroup(_tablix.RowHierarchy.MemberCollection);
				if (maxheightMember != null)
				{
					var maxMemberCellIndex = GetMemberCellIndex(maxheightMember);
					if (maxMemberCellIndex >= 0)
					{
						// GetCells is lazy, so each FirstOrDefault below walks the cells again.
						var visibleCells = _cells.GetCells(maxMemberCellIndex);
						var visibleCellReportItem = visibleCells.FirstOrDefault(cell =>
							cell.ReportItem is IReportItemInternal item && item.DataScope.Scope.Values.Length > 0);
						if (visibleCellReportItem != null)
						{
							_dataScopes = new Dictionary<int, IDataScopeInternal>
							{
								{
									-1, ((IReportItemInternal) visibleCellReportItem.ReportItem).DataScope
								}
							};
						}
						else
						{
							var first = visibleCells.FirstOrDefault().ReportItem as IReportItemInternal;
							_dataScopes = new Dictionary<int, IDataScopeInternal>();
							if (first != null)
							{
								_dataScopes.Add(-1, first.DataScope);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// In GalleyMode nothing is kept together; otherwise the layout is kept together within
		/// SectionHeight.
		/// </summary>
		private LFunc<IGridElement<LFunc<IFragment>>> KeepTogether(LFunc<IGridElement<LFunc<IFragment>>> layout)
		{
			if (_context.GalleyMode) return layout;

			return L.KeepTogether(layout, _context.SectionHeight, r => r.Body);
		}

		/// <summary>
		/// Kind of a tablix member within a layout group.
		/// </summary>
		private enum MemberKind
		{
			/// <summary>
			/// The numeric order drives BreakIntoAdjacentGroups: kinds must not go down within a
			/// group, so headers come before the collection and footers after it. Quit is lowest,
			/// so the end sentinel always closes the last group.
			/// </summary>
			Quit = -1,
			Member = 0,
			Header = 1,
			Collection = 2,
			Footer = 3
		}

		/// <summary>
		/// Struct defining layout of tablix members.
		/// </summary>
		internal struct MembersGroup
		{
			/// <summary>
			/// Set for plain runs and for header or footer runs with no collection; Collection is
			/// then null.
			/// </summary>
			public IList<ITablixMember> Members;
			public IList<ITablixMember> Header;
			/// <summary>
			/// True when any header member has RepeatOnNewPage.
			/// </summary>
			public bool RepeatHeader;
			public bool RepeatFooter;
			/// <summary>
			/// Set together with Header and Footer for a collection run; Members is then null.
			/// </summary>
			public ITablixMember Collection;
			public IList<ITablixMember> Footer;
		}

		/// <summary>
		/// Break into <see cref="MembersGroup"/> according to their PageBreak and Keep settings.
		/// </summary>
		public static IEnumerable<MembersGroup> BreakIntoAdjacentGroups(IEnumerable<ITablixMember> children)
		{
			// One bucket per kind, replaced with fresh lists after each group is yielded.
			Dictionary<MemberKind, List<ITablixMember>> members = null;
			Action clean = () =>members = new[] { MemberKind.Quit, MemberKind.Member, MemberKind.Header, MemberKind.Footer, MemberKind.Collection }
				.ToDictionary(kind => kind, kind => new List<ITablixMember>());
			clean();
			var last = MemberKind.Member;
			// A null sentinel is appended so the last run is flushed as Quit.
			foreach (var member in children.Concat(new ITablixMember[1]))
			{
				var kind = member == null ? MemberKind.Quit
						     : member.KeepWithGroup == KeepWithGroup.After ? MemberKind.Header
						     : member.KeepWithGroup == KeepWithGroup.Before ? MemberKind.Footer
						     : member.IsCollection ? MemberKind.Collection : MemberKind.Member;
				// A group closes when the kind goes back in order, when a plain run meets any
				// other kind, or when a second collection arrives. Kinds Header, Collection,
				// Footer, Member, Member first give an empty Members group from the start state.
				// They then give {Header, Collection, Footer} and finally Members [Member,
				// Member], and LayoutMemberGroups yields nothing for the empty group.
				if (kind < last || (last == MemberKind.Member && kind > MemberKind.Member) || (last == MemberKind.Collection && kind == MemberKind.Collection))
				{
					if (members[MemberKind.Collection].Count > 0)
					{
						var h = members[MemberKind.Header];
						var f = members[MemberKind.Footer];
						yield return new MembersGroup
						{
							Header = h,
							RepeatHeader = h.Any(m => m.RepeatOnNewPage),
							Collection = members[MemberKind.Collection][0],
							Footer = f,
							RepeatFooter = f.Any(m => m.RepeatOnNewPage),
						};
					}
					else if (members[MemberKind.Member].Count > 0)
					{
						yield return new MembersGroup { Members = members[MemberKind.Member], };
					}
					else
					{
						// Headers and footers with no collection are treated as plain members,
						// headers first.
						var list = new[] { MemberKind.Header, MemberKind.Footer }.SelectMany(k => members[k]).ToList();
						yield return new MembersGroup { Members = list, };
					}

					clean();
				}

				// The sentinel goes into the Quit bucket, which is never yielded.
				members[kind].Add(member);
				last = kind;
			}
		}

		private struct LResult
		{
			/// <summary>
			/// Rows of header cells, top row first; null when nothing is shown.
			/// </summary>
			public LazyList<LazyList<L2.Cell<LFunc<IFragment>>>> CellsStripes;
			/// <summary>
			/// Number of leaf columns the members cover.
			/// </summary>
			public int Count;
			public static readonly LResult Empty = default(LResult);
		}

		/// <summary>
		/// Lays out the visible column members left to right and glues their header rows together.
		/// The stripes are consed in reverse and then reversed back, which keeps member order.
		/// </summary>
		private LResult LayoutColumnMembers(IItemCollection<ITablixMember> members)
		{
			if (members.Count == 0)
			{
				return LResult.Empty;
			}

			var stripeList = LazyList.Nil<LazyList<LazyList<L2.Cell<LFunc<IFragment>>>>>();
			var count = 0;
			foreach (var member in VisibilityFilterImpl.VisibilityFilter(members, false))
			{
				var r = LayoutColumnMember(member);
				count += r.Count;
				if (r.CellsStripes != null)
				{
					stripeList = LazyList.Cons(r.CellsStripes, stripeList);
				}
			}

			var cellsStripesList = stripeList.IsEmpty() ? null : GlueStripes(stripeList.Reverse());
			return new LResult { Count = count, CellsStripes = cellsStripesList, };
		}

		/// <summary>
		/// Row k of the result joins row k of each member, left to right; the recursion ends when
		/// the first member has no rows left.
		/// </summary>
		private LazyList<LazyList<L2.Cell<LFunc<IFragment>>>> GlueStripes(LazyList<LazyList<LazyList<L2.Cell<LFunc<IFragment>>>>> cellsStripesList)
		{
			if (cellsStripesList == null || cellsStripesList.Head == null)
			{
				return null;
			}

			var head = cellsStripesList.Select(x => x.Head).AsEnumerable().SelectMany(x => x.AsEnumerable()).ToLazyList();
			var tail = GlueStripes(cellsStripesList.Select(x => x.Tail));
			return LazyList.Cons(
				head,
				tail);
		}

		/// <summary>
		/// A leaf counts as one column, and a collection with no columns adds nothing. When the
		/// member has a header, its header cells are put above its children's rows, each cell as a
		/// one-cell row.
		/// </summary>
		private LResult LayoutColumnMember(ITablixMember columnMember)
		{
			var layoutResult = LayoutColumnMembers(columnMember.Children);
			if (layoutResult.Count == 0 && columnMember.IsCollection)
			{
				return layoutResult;
			}

			// A non-leaf whose children cover no columns keeps a count of 0, so its header is
			// skipped.
			var columnCount = columnMember.Children.Count == 0 ? 1 : layoutResult.Count;
			LazyList<LazyList<L2.Cell<LFunc<IFragment>>>> stripeList = layoutResult.CellsStripes;
			_context.RegisterBookmark(columnMember);
			if (columnMember.TablixHeader != null && columnCount != 0)
			{
				stripeList = HeaderCellsStripes(columnMember, columnCount)
					.Select(x => x.Cons()).ToLazyList().Concat(stripeList);
			}

			return new LResult { Count = columnCount, CellsStripes = stripeList, };
		}

		/// <summary>
		/// Yields the header cell for its first row, spanning occupiedCellsCount columns and
		/// SpanCount plus any extra-total span rows, then a null-layout placeholder for each
		/// further row it covers. Width sums the body column widths of the first leaves, so leaves
		/// over columns of 20 and 30 give 50. Height is the header's Size.
		/// </summary>
		private IEnumerable<L2.Cell<LFunc<IFragment>>> HeaderCellsStripes(ITablixMember columnMember, int occupiedCellsCount)
		{
			var span = 0;
			IEnumerable<ITablixMember> leaf = null;
			var extraTotal = VisibilityFilterImpl.VisibilityFilter(columnMember.Children, false).FirstOrDefault(m => m.IsExtraTotal);
			if (extraTotal != null)
			{
				span = GetMemberSpan(extraTotal);
				leaf = new[] { extraTotal }.CollectLeafNodes(m => m.Children.Count == 0, m =>
				{
					if (!m.IsCollection)
						return m.Children.Where(x => !x.Hidden);
					return m.Children.Where(x => !x.Hidden).Take(1); // on a group scope we take all children from the 1'st row cell
				}, false);

			}
			var th = columnMember.TablixHeader;
			var firstLeafs = (leaf ?? new[] { columnMember }.CollectLeafNodes(
				m => m.Children.Count == 0 && m.MemberCellIndex >= 0, m =>
				{
					if (!m.IsCollection)
						return m.Children.Where(x => !x.Hidden);
					return m.Children.Where(x => !x.Hidden).Take(1); // on a group scope we take all children from the 1'st row cell
				}, false));
			var width = firstLeafs.Sum(l => _tablix.Body.ColumnCollection[l.MemberCellIndex].Width.ToLayoutUnits());
			var height = th.Size.ToLayoutUnits();

			var cellLayout = ReportItemImpl.ComposeLayout(_context, th.CellContents.ReportItem, width, height, default(Size<int>));
			yield return new L2.Cell<LFunc<IFragment>>(cellLayout, th.CellContents.ReportItem, occupiedCellsCount, th.SpanCount + span, Arrangement.Both, Arrangement.None);
			for (var merges = 1; merges < th.SpanCount + span; merges++)
			{
				yield return new L2.Cell<LFunc<IFragment>>(null, th.CellContents.ReportItem, occupiedCellsCount, 1, Arrangement.Both, Arrangement.None);
			}
		}

		/// <summary>
		/// Walks down from extraTotal through each level's first visible child and counts members
		/// that have no header, are extra totals and are not zero-span. A chain with two such
		/// members gives 2.
		/// </summary>
		private static int GetMemberSpan(ITablixMember extraTotal)
		{
			var span = 0;
			for (var member = extraTotal; member != null; member = VisibilityFilterImpl.VisibilityFilter(member.Children, false).FirstOrDefault())
			{
				if (member.TablixHeader == null && member.IsExtraTotal && !member.IsZeroSpan)
				{
					span++;
				}
			}

			return span;
		}
	}
}
