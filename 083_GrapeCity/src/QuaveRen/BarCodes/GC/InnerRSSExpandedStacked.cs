using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
	/// <summary>
	/// Renders the stacked variant of the expanded RSS (GS1 DataBar) symbology.
	/// </summary>
	internal class InnerRSSExpandedStacked : InnerRSSExpanded
	{
		public int RowCount = 2;

		/// <summary>
		/// Returns the row width in modules, or 0 when the symbol is drawn unstacked and the base
		/// class should handle it. It can also lower RowCount, so call it before any RowCount-based
		/// math.
		/// </summary>
		double GetElementCount()
		{
			int elementWidth = 21; //Symbol character data structure
			// bha holds 21 element widths per symbol character, so this gives the number of
			// characters; any trailing remainder is dropped.
			int columnCount = bha.Length / elementWidth;
			// For linear symbols, never ask for more rows than there are characters. This keeps
			// colCount at least 1.
			if (GS1CompositeType == BarcodeGS1Composite.Linear && RowCount > columnCount)
				RowCount = columnCount;
			// Ceiling division. For example, 7 characters on 3 rows gives 3 per row.
			int colCount = columnCount / RowCount;
			colCount += ((columnCount % RowCount == 0) ? 0 : 1);
			if (GS1CompositeType != BarcodeGS1Composite.Linear)
			{
				//RSS databars Expanded stacked Stacked only
				if (RowCount == 1 || columnCount <= 2)
					return 0;
				//Each row between stacking shall contain 2 or more data characters  and a row cannot store less than 2 data characters
				// a row cannot store more characters than total count of characters 
				colCount = colCount > 2 ? colCount : 2;
				if (RowCount > columnCount)
					RowCount = columnCount;
			}
			// Do not leave an isolated character on the last row.
			// if the last row has an isolated character, decrement the number of rows
			while (colCount * RowCount - columnCount >= colCount)
				RowCount--;
			// Each symbol character takes 49 modules in width, plus 4 for the guard bars. For
			// example, 3 characters per row gives 3 * 49 + 4 = 151 modules.
			return colCount * 49 + 4/*data*/;
		}

		protected override void CalculateAutoModuleSize()
		{
			double dataCount = GetElementCount();
			// A result of 0 means no stacking, so sizing falls back to the single-row base
			// behaviour.
			if (dataCount == 0)
			{
				base.CalculateAutoModuleSize();
				return;
			}
			// This is the minimum module size before any DPI conversion. The fitted size below is
			// never allowed to fall under it.
			InnerModuleSize = 250.0;

			if (DpiX != -1)
				ConvertModuleSize();

			double autoModuleSize;
			double width = ClipSize.Width;
			if (width < 0) width = 0;
			double height = ClipSize.Height;
			if (height < 0) height = 0;

			if (ClipSize.Width != -1)
				autoModuleSize = (width * 10) / dataCount / 10;
			else
				autoModuleSize = InnerModuleSize;
			if (ClipSize.Height != -1)
			{
				// Each row is 10 modules high, with a 3-module gap between rows. For example, 2
				// rows need 23 modules.
				double val = (height * 10) / ((RowCount - 1) * 3 + 10 * RowCount) / 10;
				if (val < autoModuleSize)
					autoModuleSize = val;
			}
			// The clip area may only enlarge the module, never shrink it below the minimum.
			if (autoModuleSize < InnerModuleSize) 
				autoModuleSize = InnerModuleSize;
			InnerModuleSize = autoModuleSize;
		}

		protected override SizeF OnCalculateSize()
		{
			double elementCount = GetElementCount();
			if (elementCount == 0)
				return base.OnCalculateSize();
			// Non-linear (composite) rows reserve 34 modules of height, while linear rows need
			// only 10; the value is the lower bound for MinHeight in modules.
			double columnHeight = ((GS1CompositeType == BarcodeGS1Composite.Linear) ? 10 : 34);
			double separatorPad = ((GS1CompositeType == BarcodeGS1Composite.Linear) ? 0 : 1);


			m_DataWidth = elementCount * InnerModuleSize;
			double width = m_DataWidth;

			m_yModule = InnerModuleSize;
			// Keeps modules physically square when the horizontal and vertical DPI differ.
			if (DpiX != -1)
				m_yModule = m_yModule * DpiY / DpiX;
			if (m_yModule < 1) m_yModule = 1;

			double minHeightMin = m_yModule * 34;
			double minHeightMax = m_yModule * columnHeight;
			if (MinHeight == -1)
				MinHeight = minHeightMin;
			if (MinHeight < minHeightMax)
				MinHeight = minHeightMax;

			// Adds the rows, a 3-module separator band between each pair of rows, and one extra
			// module for composite symbols.
			double height = MinHeight * RowCount + (RowCount - 1) * 3 * m_yModule + m_yModule * separatorPad;
			return new SizeF((float)(int)width, (float)(int)height);
		}

		protected override void OnRender(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.IDrawingDevice dc)
		{
			double xModule = InnerModuleSize;
			double yModule = m_yModule;
			double x = 0, y = 0;
			int elementWidth = 21; //Symbol character data structure
			int columnCount = bha.Length / elementWidth;
			int colCount = columnCount / RowCount;
			// This must match the row split from GetElementCount, which has already fixed
			// RowCount.
			colCount += ((columnCount % RowCount == 0) ? 0 : 1);
			double barRatio = ((GS1CompositeType == BarcodeGS1Composite.Linear) ? 0 : CalcBarRatio(InnerModuleSize));

			if (GS1CompositeType != BarcodeGS1Composite.Linear)
			{
				//RSS databars Expanded stacked Stacked only
				if (RowCount == 1 || columnCount <= 2)
				{
					base.OnRender(dc);
					return;
				}
				//Each row between stacking shall contain 2 or more data characters  and a row cannot store less than 2 data characters
				colCount = colCount > 2 ? colCount : 2;
			}
			bool bar = false;
			for (int row = 0; row < RowCount; row++)
			{
				// The last row takes whatever characters remain.
				int colMax = (row + 1 < RowCount) ? colCount : columnCount - row * colCount;
				//correct right guard bar when the last row odd and odd columns presents
				bool oddRow = row % 2 == 1;
				bool oddCol = colMax % 2 == 0;
				bool oddRowOddCol = oddRow && oddCol; 
				//calculate element positions
				int elementMin = row * 21 * colCount;
				int elementMax =  elementMin + colMax * 21;
				// direction multipliers
				double directionM1 = oddRowOddCol ? -xModule : xModule;
				double directionM2 = oddRowOddCol ? (colMax * 49 + 4) * xModule : 0;
				// positions limits
				double rssLeftBorder = xModule * 4;
				double rssRightBorder = xModule * (colMax * 49);
				// First we draw a left guard bar or right guard bar on odd rows.
				if (bar)
					DrawBar(dc, x + directionM2, y + barRatio, x + directionM2 + CalcBarRatio(directionM1), y + MinHeight + barRatio);
				bar = !bar;
				// Next we Draw a finder patterns, 2 element quiet zone and second guard bar
				directionM2 += directionM1;
				if (bar)
					DrawBar(dc, x + directionM2, y + barRatio , x + directionM2 + CalcBarRatio(directionM1), y + MinHeight + barRatio);
				bar = !bar;
				directionM2 += directionM1;
				// Then we draw a row of elements
				for (int er = elementMin; er < elementMax; er++)
				{
					int esIndex = bha[er]; // element size index
					// if = black we draw a bar and process a next element
					if (bar)
					{
						DrawBar(dc, x + directionM2, y + barRatio, x + directionM2 + CalcBarRatio(directionM1 * esIndex), y + MinHeight + barRatio);
					}
					else // if (white) we should check rectangle overlapping on the split guard bars of a line stacking
					{
						// Elements 8 to 12 of each 21-element character form the finder pattern.
						// Its separator is drawn as alternating modules instead of a solid block.
						int element = er % 21;
						double rectangleLeftBorder = 0;
						double rectangleRightBorder = 0;
						// if element is a middle finder pattern, we should take care and redraw borders that markes lines
						if (element >= 8 && element < 13)
						{
							double shiftM3 = directionM2;
							for (int y3 = 0; y3 < esIndex; y3 += 2)
							{
								// draw a bar on all but the last row
								if (row + 1 < RowCount)
								{
									DrawBar(dc, x + shiftM3, y + MinHeight + barRatio,
										x + shiftM3 + directionM1, y + MinHeight + yModule + barRatio);
									// on omnidirectional draw line between rows
									if (GS1CompositeType != BarcodeGS1Composite.Linear)
										DrawBar(dc, x + shiftM3, y + barRatio - CalcBarRatio(InnerModuleSize),
											x + shiftM3 + directionM1, y + barRatio);
								}
								if (row > 0)
									// draw line between rows
									DrawBar(dc, x + shiftM3, y - yModule + barRatio,
										x + shiftM3 + directionM1, y + barRatio);
								shiftM3 += directionM1 * 2;
							}
						}
						else
						{
							rectangleLeftBorder = directionM2;
							rectangleRightBorder = directionM2 + (directionM1 * esIndex);
							if (rectangleRightBorder < rectangleLeftBorder)
							{
								double t = rectangleLeftBorder;
								rectangleLeftBorder = rectangleRightBorder;
								rectangleRightBorder = t;
							}
						}
						// A left border of 0 means either a finder element or a space starting at
						// the row origin. In both cases the separator block is skipped.
						if (rectangleLeftBorder != 0)
						{
							// Separator blocks are clipped to stay inside the guard bars.
							if (rectangleLeftBorder < rssLeftBorder)
								rectangleLeftBorder = rssLeftBorder;
							if (rectangleRightBorder > rssRightBorder)
								rectangleRightBorder = rssRightBorder;

							if (rectangleRightBorder > rectangleLeftBorder)
							{
								// draw a bar on all but the last row
								if (row + 1 < RowCount)
								{
									DrawBar(dc, x + rectangleLeftBorder, y + MinHeight + barRatio,x + rectangleRightBorder, y + MinHeight + yModule + barRatio);
									// on omnidirectional draw line between rows
									if (GS1CompositeType != BarcodeGS1Composite.Linear)
										DrawBar(dc, x + rectangleLeftBorder, y - CalcBarRatio(InnerModuleSize) + barRatio,
											x + rectangleRightBorder, y + barRatio);
								}
								if (row > 0)
									// draw line between rows
									DrawBar(dc, x + rectangleLeftBorder, y - yModule + barRatio, x + rectangleRightBorder, y  + barRatio);
							}
						}
						
					}
					directionM2 += directionM1 * esIndex;
					bar = !bar;
				}
				//Last element completion
				if (!bar)
					directionM2 += directionM1;
				DrawBar(dc, x + directionM2, y + barRatio, x + directionM2 + CalcBarRatio(directionM1), y + MinHeight + barRatio);
				y += MinHeight + yModule;
				// Next we double process
				if (row + 1 < RowCount)
				{
					// Draws the alternating-module separator pattern between this row and the
					// next.
					for (directionM2 = rssLeftBorder + InnerModuleSize; directionM2 < rssRightBorder; directionM2 += InnerModuleSize * 2)
						DrawBar(dc, x + directionM2, y + barRatio, x + directionM2 + InnerModuleSize, y + yModule + barRatio );
				}
				// Together with the earlier yModule, this advances past the 3-module separator
				// band.
				y += 2 * yModule;
			} 
		}
	}
}
