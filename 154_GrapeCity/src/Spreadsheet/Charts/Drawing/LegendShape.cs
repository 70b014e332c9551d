/*
 * Sizes and places a chart legend's entries, which are the children of the legend's first child
 * shape. GetAutoSize measures each entry. For top or bottom legends it tries a row layout;
 * otherwise, or when that yields an empty size, it stacks entries in one column. Both layouts
 * write entry bounds and _itemsPerRow. Layout reads these to spread leftover space between columns
 * and rows, so GetAutoSize comes first.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
	class LegendShape : ChartElementShape
	{
		private Legend _legend;
		/// <summary>
		/// Columns per row from the last auto-size; 1 for the column layout.
		/// </summary>
		private int _itemsPerRow;
		/// <summary>
		/// Gap used around and between entries in the row layout; GetAutoSize subtracts it twice
		/// from each dimension of the maximum size.
		/// </summary>
		internal double Padding;
		internal Size PreferredSize { get; set; }

		internal Position Position { get { return _legend.Position; } }

		public LegendShape(Legend legend, ShapeProperties shapeProperties, AutoShapeType type) : base(shapeProperties, type, ChartElement.Legend)
		{
			_legend = legend;
		}

		internal Shape[] EntryShapes { get { var shape = _childShapes._innerArray[0] as ChartElementShape; return shape._childShapes._innerArray; } }

		/// <summary>
		/// Returns the legend size and items per row, or (Size.Empty, 0) when there is no width,
		/// which sends GetAutoSize to the column layout. Needs at least one entry.
		/// </summary>
		private (Size, int) LayoutHorizontalLegendItems(ref DynamicArray<Shape> legendEntryShapes, Size[] entrySizes, double maxWidth, double maxHeight)
		{
			if (maxWidth <= 0)
			{
				return (Size.Empty, 0);
			}
			var padding = this.Padding;

			var shapes = legendEntryShapes._innerArray;
			var totalHeight = ((LegendEntryShape)shapes[0]).LineHeight;
			var singleItemHeight = entrySizes[0].Height;
			var singleItemWidth = entrySizes[0].Width;
			// Example: padding 2, widths 40, 30, 30 and maxWidth 100 give 44, then 76, then 108,
			// which exceeds 100 and forces rows.
			var accumX = singleItemWidth + padding * 2;
			int i, n = entrySizes.Length;
			for (i = 1; i < n; i++)
			{
				totalHeight = Math.Max(totalHeight, ((LegendEntryShape)shapes[i]).LineHeight);
				double entryWidth = entrySizes[i].Width;
				if (singleItemWidth < entryWidth)
				{
					singleItemWidth = entryWidth;
				}
				accumX += entryWidth + padding;
				if (accumX > maxWidth || (accumX == maxWidth && i < n - 1))
				{
					// An exact fit with entries still left is pushed over maxWidth so the
					// multi-row branch runs. The remaining widths are scanned so every column is
					// as wide as the widest entry.
					accumX++;
					i++;
					for (; i < n; i++)
					{
						singleItemWidth = Math.Max(singleItemWidth, entrySizes[i].Width);
					}
					break;
				}
				else
				{
					singleItemHeight = Math.Max(singleItemHeight, entrySizes[i].Height);
				}
			}
			// Single row: entries run left to right, each centered vertically on the tallest
			// LineHeight.
			if (accumX <= maxWidth)
			{
				// one row
				var startX = padding;
				for (int ii = 0; ii < n; ii++)
				{
					var endX = startX + entrySizes[ii].Width;
					var top = padding + (totalHeight - ((LegendEntryShape)shapes[ii]).LineHeight) / 2;
					var rect = shapes[ii].BoundsCore;
					var size = rect.Size;
					shapes[ii].BoundsCore = new Rectangle(startX, top, startX + size.Width, top + size.Height);
					startX = endX + padding;
				}
				return (new Size(accumX, singleItemHeight +  padding * 2), n);
			}
			else
			{
				// Example: maxWidth 100, padding 2 and widest entry 40 give 98 / 42, so 2 per row;
				// five entries then make 3 rows and ceil(5 / 3) = 2 per row.
				double dblvMax = (maxWidth - padding) / (padding + singleItemWidth);

				int itemsPerRow = Math.Max((int)dblvMax, 1);
				int rowCount;
				// 行数を計算 & itemsPerRowを再計算
				rowCount = (n + itemsPerRow - 1) / itemsPerRow;
				itemsPerRow = (int)Math.Ceiling((double)n / rowCount);

				// 各行の高さを計算して配置
				double totalHeight1 = 0;
				int maxItemsPerRow = (n + itemsPerRow - 1) / itemsPerRow;
				// Runs once per row. Columns advance by singleItemWidth, so every row shares the
				// same column positions.
				for (int row = 0; row < maxItemsPerRow; row++)
				{
					singleItemHeight = 0;
					totalHeight = 0;

					int start = row * itemsPerRow;
					int end = Math.Min(start + itemsPerRow, n);
					for (int i1 = start; i1 < end; i1++)
					{
						totalHeight = Math.Max(totalHeight, ((LegendEntryShape)shapes[i1]).LineHeight);
						singleItemHeight = Math.Max(singleItemHeight, entrySizes[i1].Height);
					}
					double startX = padding;
					double top1 = totalHeight1;
					for (int i1 = start; i1 < end; i1++)
					{
						var top2 = top1 + (totalHeight - ((LegendEntryShape)shapes[i1]).LineHeight) / 2;
						var rect = shapes[i1].BoundsCore;
						var size = rect.Size;
						shapes[i1].BoundsCore = new Rectangle(startX, top2, startX + size.Width, top2 + size.Height);
						startX += singleItemWidth + padding;
					}
					totalHeight1 += (singleItemHeight + padding);
					// The current row is kept even if it crosses maxHeight; every entry after it
					// is removed from the list.
					if (totalHeight1 >= maxHeight)
					{
						// but previously shapes may be layouted
						legendEntryShapes.RemoveRange(end, legendEntryShapes.Length - end);
						break;
					}
				}
				return (new Size((padding + singleItemWidth) * itemsPerRow + padding, totalHeight1), itemsPerRow);
			}
		}

		internal override Size GetAutoSize(IDrawingContext context, WorksheetDrawing drawing, Size maxSize)
		{
			var shape = _childShapes._innerArray[0];
			var shapes = shape._childShapes._innerArray;
			var n = shape._childShapes._size;
			var entrySizes = new Size[n];
			var maxHeight = 0D;
			// Padding is reserved on both sides before entries are measured.
			maxSize.Width -= 2 * this.Padding;
			maxSize.Height -= 2 * this.Padding;
			for (int i = 0; i < n; i++)
			{
				var entryShape = (LegendEntryShape)shapes[i];
				Size parentProposedSize;
				entryShape.GetAutoRotatedSize(context, drawing, maxSize, out parentProposedSize);
				// Each entry is at least one line tall and is placed at the origin until a layout
				// moves it.
				parentProposedSize.Height = Math.Max(entryShape.LineHeight, parentProposedSize.Height);
				entryShape.BoundsCore = new Rectangle(new Point(0, 0), parentProposedSize);
				entrySizes[i] = parentProposedSize;
				maxHeight = Math.Max(maxHeight, parentProposedSize.Height);
			}
			Size legendSize;
			if (this.Position == Position.Bottom || this.Position == Position.Top)
			{
				(legendSize, _itemsPerRow) = LayoutHorizontalLegendItems(ref shape._childShapes, entrySizes, maxSize.Width, maxSize.Height);
				if (!legendSize.IsEmpty)
				{
					return legendSize;
				}
			}
			var maxWidth = 0D;
			for (int i = 0; i < n; i++)
			{
				if (maxWidth < entrySizes[i].Width)
				{
					maxWidth = entrySizes[i].Width;
				}
			}

			// Column layout uses a 7-unit margin and a 5-unit gap, scaled by zoom and DPI; the
			// width adds 7 on each side.
			var zoom = Utils.ZoomScaleIncludeDpi(context);
			var left = 7 * zoom;
			var top = 7 * zoom;
			var padding = 5 * zoom;

			// Entries wider than the space are measured again within it and stacked at their
			// measured heights.
			if (maxWidth > maxSize.Width)
			{
				maxWidth = maxSize.Width;
				legendSize = new Size(maxWidth, maxSize.Height);
				for (int i = 0; i < n; i++)
				{
					Size parentProposedSize;
					var size = ((LegendEntryShape)shapes[i]).GetAutoRotatedSize(context, drawing, legendSize, out parentProposedSize);
					var entryTop = top + size.Height;
					shapes[i].BoundsCore = new Rectangle(left, top, left + size.Width, entryTop);
					top += parentProposedSize.Height;
				}
			}
			else
			{
				for (int i = 0; i < n; i++)
				{
					var size = shapes[i].BoundsCore.Size;
					// Every slot is as tall as the tallest entry, and shorter entries are centered
					// in it.
					var entryTop = size.Height < maxHeight ? top + (maxHeight - size.Height) / 2 : top;
					shapes[i].BoundsCore = new Rectangle(left, entryTop, left + size.Width, entryTop + size.Height);
					top = top + maxHeight + padding;
				}
			}
			_itemsPerRow = 1;
			legendSize = new Size(maxWidth + 14 * zoom, top);

			return legendSize;
		}

        /// <summary>
        /// Leftover space is split into _itemsPerRow + 1 horizontal gaps and rows + 1 vertical
        /// gaps. Example: width 200, preferred 140 and 2 per row give dx 20, so column 0 moves 20
        /// and column 1 moves 40.
        /// </summary>
        internal override void Layout(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle rect)
        {
			var shape = _childShapes._innerArray[0];
            var legendLayoutRect = new Rectangle(0, 0, rect.Width, rect.Height);
            var childCount = shape._childShapes._size;
            var dx = (rect.Width - this.PreferredSize.Width) / (_itemsPerRow + 1);
            var dy = (rect.Height - PreferredSize.Height) / (childCount / _itemsPerRow + 1);
			var shapes = shape._childShapes._innerArray;

            for (var i = 0; i < childCount; i++)
            {
                var entryShape = (LegendEntryShape)shape._childShapes._innerArray[i];
                var entryShapeRect = entryShape.BoundsCore;
				var j = Math.DivRem(i, _itemsPerRow, out var index);
                entryShapeRect.Offset(dx * (index + 1), dy * (j + 1));
                
				var symbol = entryShape.SymbolShape;
                if (symbol != null)
                {
					var rr = symbol.BoundsCore;
                    var xOffset = (entryShape.SymbolWidth - rr.Width) / 2;
                    var maxHeight = entryShape.BoundsCore.Height;
                    // The symbol is centered within LineHeight, or within the entry height when
                    // the two differ by at most 1, so it lines up with the first line of a wrapped
                    // entry.
                    var isAutoWrap = Math.Abs(maxHeight - entryShape.LineHeight) <= 1;
                    var yOffset = Math.Max(0, (isAutoWrap ? maxHeight : entryShape.LineHeight) - rr.Height) / 2;
                    rr = new Rectangle(xOffset, yOffset, xOffset + rr.Width, yOffset + rr.Height);
                    symbol.BoundsCore = rr.RelativeTo(new Rectangle(new Point(), entryShapeRect.Size));
                }

                // Entry bounds are stored relative to the legend, and the legend's bounds relative
                // to its parent.
                entryShape.BoundsCore = entryShapeRect.ComputeRelativeTo(ref legendLayoutRect);
            }

            var parentSize = this.Parent.BoundsCore.Size;
			this.BoundsCore = rect.RelativeToSize(parentSize);
        }
    }
}
