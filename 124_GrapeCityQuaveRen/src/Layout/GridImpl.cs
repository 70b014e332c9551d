/*
 * Turns a tree of grid elements (single cells, lists that run in row or column direction, and
 * custom elements such as header blocks) into layout data: the section regions that start at each
 * row, the height of each row, and a stripe of cells for each column. CollectRowHeights and
 * FillColumnData walk the same tree the same way. A row list keeps all its children on one offset,
 * a column list stacks them, and custom elements handle themselves through GetHeights and
 * FillColumns. MakeCol, GridRow2, InCell and MinimalSize build elements that are laid out lazily,
 * and GridRow2 decides what continues each item of a row after a slice is split.
 */
namespace GrapeCity.QuaveRen.Layout
{
	using System.Collections.Generic;
	using System.Linq;
	using GrapeCity.QuaveRen.Core.Collections;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Layout.GridStructs;
	using GrapeCity.Enterprise.Data.DataEngine.Extensions;

	internal static class GridImpl
	{
		/// <summary>
		/// Maps row index to each region marked NewSection. Both passes give every element the same
		/// row index and differ only in visit order; the reverse pass runs second, so its write
		/// wins where two regions share an index.
		/// </summary>
		public static IDictionary<int, ISectionRegion> CollectionRowSections(IGridElement<LFunc<IFragment>> r)
		{
			var rslt = new Dictionary<int, ISectionRegion>();
			CollectionRowSections(r, rslt, 0, true);
			CollectionRowSections(r, rslt, 0, false);
			return rslt;
		}

		private static void CollectionRowSections(IGridElement<LFunc<IFragment>> r, IDictionary<int, ISectionRegion> sections, int rowIndex, bool isReverse = false)
		{
			if (r is GridElementList<LFunc<IFragment>> g)
			{
				if (g.Item is ISectionRegion region && region.NewSection)
				{
					sections[rowIndex] = region;
				}
				if (isReverse)
				{
					// In reverse, the index first jumps past all children, then each child
					// subtracts its own span before recursing, so a child ends up at the same
					// start row as in the forward pass.
					rowIndex += g.Cells.Sum(cell => cell.RowSpan);
				}
				foreach (var child in isReverse ? g.Cells.Reverse() : g.Cells)
				{
					if (isReverse)
					{
						rowIndex -= child.RowSpan;
					}
					CollectionRowSections(child, sections, rowIndex, isReverse);
					if (!isReverse)
					{
						rowIndex += child.RowSpan;
					}
				}
			}
		}

		/// <summary>
		/// The result has one slot per row of the root element. Slots start at zero and only ever
		/// grow, except under custom elements, whose heights are copied over what is there.
		/// </summary>
		public static int[] CollectRowHeights(IGridElement<LFunc<IFragment>> r)
		{
			int[] rslt = new int[r.RowSpan];
			CollectHeights(r, rslt, 0);
			return rslt;
		}

		private static void CollectHeights(IGridElement<LFunc<IFragment>> r, int[] heights, int rowIndex)
		{
			if (r is GridCellElement<LFunc<IFragment>>)
			{
				if (r.RowSpan == 1)
				{
					// A single-row cell raises its row to its own size, so the row ends up as tall
					// as its tallest cell.
					heights[rowIndex] = System.Math.Max(heights[rowIndex], r.Size);
				}
				else if (r.RowSpan > 1)
				{
					// A multi-row cell only adds what the rows it spans lack, and puts all of it
					// on its last row: rows [10,20] and a two-row cell of 50 give 30 so far, so
					// the last row becomes 40.
					var current = SumRange(heights, rowIndex, r.RowSpan);
					var increase = r.Size - current;
					if (increase > 0)
					{
						var lastCellIndex = rowIndex + r.RowSpan - 1;
						heights[lastCellIndex] += increase;
					}
				}
			}
			else if (r is GridElementList<LFunc<IFragment>> g)
			{
				var offset = rowIndex;
				if (g.Direction == GridDirection.Row)
				{
					// Children of a row list all start at the same row. Order matters because a
					// spanning cell reads the heights its siblings have already set.
					foreach (var child in g.Cells.Reverse())
					{
						CollectHeights(child, heights, offset);
					}
				}
				else if (g.Direction == GridDirection.Column)
				{
					foreach (var child in g.Cells)
					{
						CollectHeights(child, heights, offset);
						offset += child.RowSpan;
					}
				}
			}
			else if (r is CustomGridElement<LFunc<IFragment>> ce)
			{
				// Header rows carry fixed sizes, so they are written in directly rather than
				// compared with what is already there.
				var h = ce.GetHeights();
				h.CopyTo(heights, rowIndex);
			}
		}

		/// <summary>
		/// Reads widths[start] through widths[start + spanCount - 1]. A count of zero or less
		/// returns 0, and a range past the array end throws.
		/// </summary>
		public static int SumRange(int[] widths, int start, int spanCount)
		{
			var s = 0;
			for (var i = 0; i < spanCount; i++)
			{
				s += widths[start + i];
			}
			return s;
		}

		/// <summary>
		/// Creates one list per column of the root, fills them in tree order, then pairs each list
		/// with its width. Under right-to-left the widths are reversed to match the mirrored column
		/// indexes.
		/// </summary>
		public static LazyList<L2.Stripe<T>> FillColumnData<T>(IGridElement<LFunc<T>> data, int[] widths, bool rtl = false)
		{
			var initialColumns = Enumerable.Range(0, data.ColSpan).Select(i => new List<L2.Cell<T>>()).ToArray();
			AddCellImpl(initialColumns, 0, 0, data, rtl);
			var enumWidths = rtl ? widths.Reverse() : widths;
			var filledColumns = initialColumns.ZipEx(enumWidths, (list, width) => new L2.Stripe<T>(list, width)).ToLazyList();
			return filledColumns;
		}

		private static void AddCellImpl<T>(List<L2.Cell<T>>[] columns, int r, int c, IGridElement<LFunc<T>> cell, bool rtl)
		{
			if (cell is GridCellElement<LFunc<T>> lCell)
			{
				// The cell must fit inside the column range that remains from c, and both spans
				// must be positive.
				if (cell.ColSpan <= 0 || c + cell.ColSpan > columns.Length || cell.RowSpan <= 0)
				{
					throw new System.ArgumentOutOfRangeException("cell");
				}
				var gridCell = lCell;
				// Under right-to-left this simplifies to columns.Length - ColSpan - c: with 5
				// columns, a cell at c=1 spanning 2 starts at column 2 and covers columns 2 and 3.
				var originColumnIndex = rtl ? columns.Length - cell.ColSpan + 1 - c - 1 : c;
				columns[originColumnIndex].Add(new L2.Cell<T>(gridCell.Content, gridCell.Item, cell.RowSpan, cell.ColSpan, Arrangement.Both, gridCell.Arrangement, false));

				// The extra columns of a wide cell get a single shared placeholder with no content
				// and a column span of 1, so every column list records the rows the cell occupies.
				var placeholderCell = new L2.Cell<T>(null, gridCell.Item, cell.RowSpan, 1, Arrangement.Both, gridCell.Arrangement, false);
				for (var j = 1; j < cell.ColSpan; j++)
				{
					columns[originColumnIndex + j].Add(placeholderCell);
				}
			}
			else if (cell is GridElementList<LFunc<T>> gelCell)
			{
				var gridRow = gelCell;
				foreach (var part in gridRow.Cells)
				{
					AddCellImpl(columns, r, c, part, rtl);
					// A column list moves the row position down by each child's row span, and a
					// row list moves the column position right by each child's column span.
					if (gridRow.Direction == GridDirection.Column)
					{
						r += part.RowSpan;
					}
					else
					{
						c += part.ColSpan;
					}
				}
			}
			else if (cell is CustomGridElement<LFunc<T>> ceCell)
			{
				ceCell.FillColumns(columns, layout => layout, rtl);
			}
		}

		public static IGridElement<T> MakeCol<T>(int size, LazyList<IResult<IGridElement<T>>> rr)
		{
			return MakeCol(size, rr, null);
		}

		public static IGridElement<T> MakeCol<T>(int size, LazyList<IResult<IGridElement<T>>> rr, object item)
		{
			return MakeCol(size, rr.Select(r => r.Body), item);
		}

		public static IGridElement<T> MakeCol<T>(int size, LazyList<IGridElement<T>> rr, object item = null)
		{
			if (rr == null)
			{
				return null;
			}
			// A column stacks its parts, so row spans add up while the width is the widest part.
			var rowspan = rr.Sum(r => r.RowSpan);
			var colspan = rr.Max(r => r.ColSpan);
			return new GridElementList<T>(rr, GridDirection.Column, size, rowspan, colspan, item);
		}

		public static LFunc<IGridElement<T>> GridRow2<T>(LazyList<LFunc<IGridElement<T>>> items, System.Func<object, LFunc<T>> filler, object item = null)
		{
			if (items == null)
			{
				return null;
			}
			// The first lambda chooses what comes after each item's slice. A split cell continues
			// with its tail as Last and not repeatable. A finished repeatable cell is laid out
			// again from its original layout. Any other finished cell is replaced by filler
			// content with the same spans. A finished nested element becomes a row of filler
			// cells, and a split nested element continues with its tail.
			return items.Chop(slices => slices.Zip(items, (slice, layout) => {
				if (slice.Body is GridCellElement<T> cell)
				{
					if (slice.IsSplit)
					{
						return slice.Tail.Select(r => ((GridCellElement<T>)r.Body).UpdateArrangementAndRepeatable(Arrangement.Last, false));
					}
					else if (cell.Repeatable) {
						return layout.Select(r => r.Body);
					}
					else
					{
						return filler(cell.Item).Select(r => new GridCellElement<T>(r.Body, r.Size, cell.RowSpan, cell.ColSpan, cell.Item, Arrangement.Last, false));
					}
				}
				else if (!slice.IsSplit)
				{
					return GridRow2(CreateFillerCells(slice.Body, filler).ToLazyList(), filler);
				}
				else
				{
					return slice.Tail;
				}
			}), (size, slices) => {
				var colspan = slices.Sum(s => s.Body.ColSpan);
				var rowspan = slices.Max(s => s.Body.RowSpan);
				bool allCompleted = slices.All(r => r.IsCompleted);
				return new GridElementList<T>(slices.Select(s => {
					var part = s.Body.UpdateRowSpan(rowspan);
					if (part is GridCellElement<T> g)
					{
						// A repeatable cell that finished in this slice is kept as it is. While
						// any item is still unfinished, every other part drops its closing
						// arrangement.
						var withDummyHeader = !s.IsSplit && g.Repeatable;
						if (!allCompleted && !withDummyHeader)
						{
							return g.UpdateArrangement(g.Arrangement & Arrangement.First);
						}
					}
					else if (!allCompleted && !s.IsSplit)
					{
						return RemoveLastArrangement(part);
					}
					return part;
				}), GridDirection.Row, size, rowspan, colspan, item);
			});
		}

		/// <summary>
		/// A row list yields fillers for all its children. A column list yields fillers only for
		/// its last child, the part that meets the next slice.
		/// </summary>
		private static IEnumerable<LFunc<IGridElement<TI>>> CreateFillerCells<TI>(IGridElement<TI> gridElement, System.Func<object, LFunc<TI>> filler)
		{
			if (gridElement is GridElementList<TI> ge)
			{
				if (ge.Direction == GridDirection.Row)
				{
					var fillerCells = ge.Cells.SelectMany(element => CreateFillerCells(element, filler), (element, fillerCell) => fillerCell);
					foreach (var fillerCell in fillerCells)
					{
						yield return fillerCell;
					}
				}
				else if (ge.Direction == GridDirection.Column)
				{
					var fillerCells = CreateFillerCells(ge.Cells.Last().Head, filler);
					foreach (var fillerCell in fillerCells)
					{
						yield return fillerCell;
					}
				}
			}
			else if (gridElement is GridCellElement<TI> cell)
			{
					yield return filler(cell.Item).Select(r => new GridCellElement<TI>(r.Body, r.Size, cell.RowSpan, cell.ColSpan, cell.Item, Arrangement.Last, false));
			}
		}

		/// <summary>
		/// Clears the closing arrangement along the trailing edge. A cell keeps only the First
		/// flag, a row list recurses into every child, and a column list recurses only into its
		/// last child.
		/// </summary>
		private static IGridElement<TI> RemoveLastArrangement<TI>(IGridElement<TI> gridElement)
		{
			if (gridElement is GridElementList<TI> ge)
			{
				// instead of switch (ge.Direction) {...}
				if (ge.Direction == GridDirection.Row)
				{
					var cells = ge.Cells.Select(RemoveLastArrangement);
					return ge.UpdateElements(cells);
				}
				else if (ge.Direction == GridDirection.Column)
				{
					var lastCell = ge.Cells.Last().Head;
					var cells = ge.Cells.Take(ge.Cells.Count() - 1) | LazyList.Cons(RemoveLastArrangement(lastCell));
					return ge.UpdateElements(cells);
				}
			}
			else if (gridElement is GridCellElement<TI> cell)
			{
				return cell.UpdateArrangement(cell.Arrangement & Arrangement.First);
			}
			return gridElement;
		}

		public static LFunc<IGridElement<T>> InCell<T>(object item, LFunc<T> layout, int hspan, int minSize = 0, System.Func<object, LFunc<T>> filler = null, bool repeatable = true, bool canShrink = false)
		{
			var layout2 = layout.Select(r => new GridCellElement<T>(r.Body, r.Size, 1, hspan, item, Arrangement.Both, repeatable));
			// A zero minimum or a shrinkable cell skips the minimum-size wrapper.
			if (minSize == 0 || canShrink)
			{
				return layout2;
			}
			return MinimalSize(layout2, filler, minSize);
		}

		/// <summary>
		/// Pads a cell up to minSize, spreading it over pages when needed. Failed and page-break
		/// results pass through unchanged.
		/// </summary>
		private static LFunc<IGridElement<TI>> MinimalSize<TI>(LFunc<GridCellElement<TI>> layout, System.Func<object, LFunc<TI>> filler, int minSize)
		{
			return space => {
				var r = layout(space);
				if (r.IsFailed || r.IsPageBreak)
				{
					return r;
				}
				var cell = r.Body;
				if (cell.Size >= minSize)
				{
					return r;
				}
				else
				{
					// The minimum does not fit here, so the slice takes all the available space
					// and the rest of the minimum moves on. With minSize 100, space 60 and a
					// finished cell of 40, the slice is 60 and filler content must supply 40 more.
					if (space < minSize)
					{
						if (r.IsCompleted)
						{
							return LResult.Split(space, cell.UpdateSize(space),
								r.IsPageBreakAfter ?
									MinimalSize(filler(cell.Item).Select(rr => cell.UpdateContentAndSize(rr.Body, rr.Size)), filler, minSize - space).PageBreakAfter(EndSection.PageBreak) :
									MinimalSize(filler(cell.Item).Select(rr => cell.UpdateContentAndSize(rr.Body, rr.Size)), filler, minSize - space), EndSection.None);
						}
						return LResult.Split(space, cell.UpdateSize(space), MinimalSize(r.Tail, filler, minSize - space), EndSection.None);
					}
					else
					{
						// The minimum fits, so the cell is raised to exactly minSize. A split
						// keeps its tail with no remaining minimum.
						if (r.IsCompleted)
						{
							return r.IsPageBreakAfter ?
								LResult.PageBreakAfter(minSize, cell.UpdateSize(minSize), r.EndSection) :
								LResult.Complete(minSize, cell.UpdateSize(minSize), r.EndSection);
						}
						return LResult.Split(minSize, cell.UpdateSize(minSize), r.Tail, EndSection.None);
					}
				}
			};
		}

		/// <summary>
		/// headerRows must not be empty. Each header row becomes one grid row, and the width is
		/// counted from the first row.
		/// </summary>
		public static IGridElement<LFunc<T>> InHeader<T>(IList<L2.StripeLayoutResult<LFunc<T>>> headerRows, int cornerColumnCount)
		{
			var headerWidth = headerRows[0].Cells.Sum(cell => cell.RowSpan);
			return new GridHeaderElement<T>(headerRows, cornerColumnCount, 0, headerRows.Count, headerWidth);
		}

		/// <summary>
		/// Places rows of header stripes into the grid. In these stripes a cell's RowSpan measures
		/// its horizontal extent, which is why spans are swapped when cells are built here.
		/// </summary>
		private class GridHeaderElement<T> : CustomGridElement<LFunc<T>>
		{
			private readonly IList<L2.StripeLayoutResult<LFunc<T>>> _headerRows;
			private readonly int _cornerColumnCount;

			public GridHeaderElement(IList<L2.StripeLayoutResult<LFunc<T>>> headerRows, int cornerColumnCount, int size, int rowSpan, int colSpan) : base(size, rowSpan, colSpan)
			{
				_headerRows = headerRows;
				_cornerColumnCount = cornerColumnCount;
			}

			public override IGridElement<LFunc<T>> UpdateRowSpan(int rowSpan)
			{
				return new GridHeaderElement<T>(_headerRows, _cornerColumnCount, Size, rowSpan, ColSpan);
			}

			public override int[] GetHeights()
			{
				return _headerRows.Select(result => result.Size).ToArray();
			}

			public override void FillColumns<TR>(List<L2.Cell<TR>>[] columns, System.Func<LFunc<T>, LFunc<TR>> mk, bool rtl)
			{
				// Fills a grid of columns by header rows first, then appends each column's
				// non-empty cells in row order. Slots covered by holes are never written.
				var columnCount = _headerRows[0].Cells.Sum(cell => cell.RowSpan);
				var rowCount = _headerRows.Count;
				var cellGrid = new L2.Cell<TR>[columnCount][];
				for (var i = 0; i < columnCount; i++)
				{
					cellGrid[i] = new L2.Cell<TR>[rowCount];
				}

				for (var i = 0; i < _headerRows.Count; i++)
				{
					var headerRow = _headerRows[i];
					var gridColumn = 0;
					foreach (var cell in headerRow.Cells)
					{
						if (!cell.IsHole())
						{
							// Mirrors the start column for right-to-left layout, as AddCellImpl
							// does: columnCount - span - gridColumn.
							var originColumnIndex = rtl ? columnCount - (cell.RowSpan - 1) - gridColumn - 1 : gridColumn;
							// The last argument is true for cells that start at or beyond the
							// corner columns.
							cellGrid[originColumnIndex][i] = new L2.Cell<TR>(mk(cell.Body), cell.Item, cell.ColSpan, cell.RowSpan, Arrangement.Both, cell.Arrangement, gridColumn >= _cornerColumnCount);
							for (int j = 1; j < cell.RowSpan; j++)
							{
								cellGrid[originColumnIndex + j][i] = new L2.Cell<TR>(null, cell.Item, cell.ColSpan, 1, Arrangement.Both, cell.Arrangement, gridColumn >= _cornerColumnCount);
							}
						}
						// Holes still take up their width, so the cells after them stay in the
						// correct columns.
						gridColumn += cell.RowSpan;
					}
				}

				for (int i = 0; i < columnCount; i++)
				{
					for (int j = 0; j < rowCount; j++)
					{
						var cell = cellGrid[i][j];
						if (!cell.IsEmpty)
						{
							columns[i].Add(cell);
						}
					}
				}
			}

			public override string ToString()
			{
				return $"Header len={Size} ({string.Join(",", _headerRows.Select(r => r.ToString()))})";
			}
		}

	}
}
