/*
 * Three variants of the symbol reuse the 42 element widths that the base class's PrepareValue
 * stores in RawBytes. Each variant changes only the module count, the height and the row layout.
 * ComputeModules sets InnerModuleSize, and ComputeBarcodeSize and DrawBarcode both read it, so it
 * has to run first. Rss14TruncatedBarcode keeps the base single-row drawing with a shorter height.
 * The other two variants split the widths into a top row (elements 0–20) and a bottom row (21–41),
 * joined by separator strips. A composite type shifts the drawing down one module and emits
 * DrawModuleBar pieces above the top row.
 */
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class Rss14TruncatedBarcode : Rss14Barcode
	{
		private double TotalModules()
		{
			// Width in modules: 96 without a composite part and 101 with one, the same as the base
			// class.
			return GS1CompositeType == GS1CompositeType.None ? 96 : 101;
		}

		protected override void ComputeModules()
		{
			double totalModules = TotalModules();
			int composite = GS1CompositeType == GS1CompositeType.None ? 0 : 1;
			InnerModuleSize = 250;
			// A DpiX of -1 means no resolution was given, so scaling is skipped.
			if (DpiX != -1)
				ApplyDpiScaling();
			// MinHeight is fixed here from the module size before any clip-based growth. For
			// example, 250 gives 3250, or 3500 with a composite part.
			MinHeight = InnerModuleSize * (13 + composite);
			double clipWidth = ClipSize.Width;
			if (clipWidth < 0)
				clipWidth = 0;
			// The clip width is shared evenly across the modules, because multiplying and dividing
			// by 10 cancels out. For example, a clip width of 48000 over 96 modules gives 500. A
			// width of -1 means there is no clip; any other negative width is clamped to 0 and
			// then raised to the floor below.
			double maximumInnerModuleSize = ClipSize.Width != -1 ?
				clipWidth * 10 / totalModules / 10 : InnerModuleSize;
			// A narrow clip never shrinks modules below the base or DPI-scaled size; it can only
			// enlarge them.
			if (maximumInnerModuleSize < InnerModuleSize)
				maximumInnerModuleSize = InnerModuleSize;
			InnerModuleSize = maximumInnerModuleSize;
		}

		protected override SizeF ComputeBarcodeSize()
		{
			double totalModules = TotalModules();
			int composite = GS1CompositeType == GS1CompositeType.None ? 0 : 1;
			// For example, 96 modules × 250 gives a width of 24000.
			NominalBarWidth = totalModules * InnerModuleSize;
			double width = NominalBarWidth;
			BarHeight = InnerModuleSize;
			if (DpiX != -1)
				BarHeight = BarHeight * DpiY / DpiX;
			if (BarHeight < 1)
				BarHeight = 1;
			// The height is raised to at least 13 bar heights, or 14 with a composite part. A
			// MinHeight of -1 means unset.
			double minimalHeight = BarHeight * (13 + composite);
			if (MinHeight == -1)
				MinHeight = minimalHeight;
			if (MinHeight < minimalHeight)
				MinHeight = minimalHeight;
			return new SizeF((int)width, (int)MinHeight);
		}
	}

	internal class Rss14StackedBarcode : Rss14Barcode
	{
		private double TotalModules()
		{
			// Each stacked row is 50 modules wide, or 57 with a composite part.
			return GS1CompositeType == GS1CompositeType.None ? 50 : 57;
		}

		protected override void ComputeModules()
		{
			double totalModules = TotalModules();
			InnerModuleSize = 250;
			if (DpiX != -1)
				ApplyDpiScaling();
			double clipWidth = ClipSize.Width;
			if (clipWidth < 0)
				clipWidth = 0;
			double maximumInnerModuleSize = ClipSize.Width != -1 ?
				clipWidth * 10 / totalModules / 10 : InnerModuleSize;
			if (maximumInnerModuleSize < InnerModuleSize)
				maximumInnerModuleSize = InnerModuleSize;
			InnerModuleSize = maximumInnerModuleSize;
		}

		protected override SizeF ComputeBarcodeSize()
		{
			double totalModules = TotalModules();
			int composite = GS1CompositeType == GS1CompositeType.None ? 0 : 1;
			NominalBarWidth = totalModules * InnerModuleSize;
			double width = NominalBarWidth;
			BarHeight = InnerModuleSize;
			if (DpiX != -1)
				BarHeight = BarHeight * DpiY / DpiX;
			if (BarHeight < 1)
				BarHeight = 1;

			// The height ignores MinHeight. It is 13 modules: a 5-high top row, a 1-module
			// separator and a 7-high bottom row, plus one module for a composite part.
			double height = InnerModuleSize * (13 + composite);
			return new SizeF((int)width, (int)height);
		}

		protected override void DrawBarcode(IDrawingDevice dc)
		{
			// With a composite part, everything moves down one module so the strip at topOffset
			// minus one module fits above the top row.
			double topOffset = GS1CompositeType == GS1CompositeType.None ? 0 : InnerModuleSize;
			double left = InnerModuleSize;
			double top = 0;
			double bottom = BarHeight * 5;

			DrawBar(dc, left, top + topOffset, left + ApplyBarRatio(InnerModuleSize), bottom + topOffset);
			left += InnerModuleSize;
			int digitOrder = 0;
			// Marks each top-row module that lies under a bar, so the separator row can compare it
			// with the bottom row.
			byte[] digits = new byte[46];
			bool isBar = false;
			// Total module width of the top-row elements, passed to every DrawModuleBar call.
			int nRow = RawBytes.Take(21).Sum(module => module);
			int rightDigitOrder = 0;

			// Elements alternate starting with a space, and each RawBytes value is a width in
			// modules.
			for (int i = 0; i < 21; i++)
			{
				byte moduleLength = RawBytes[i];
				if (isBar)
				{
					for (int j = 0; j < moduleLength; j++)
						digits[digitOrder + j] = 1;
					DrawBar(dc, left, top + topOffset, left + ApplyBarRatio(InnerModuleSize * moduleLength), bottom + topOffset);
				}
				else
				{
					if (GS1CompositeType != GS1CompositeType.None)
					{
						int leftMarginInRow = 2;
						int rightMarginInRow = 3;
						// Elements 8–12 are the checksum group from the base class's Width. Their
						// strip is drawn one module on and one off, so a width-5 space gives
						// pieces at modules 0, 2 and 4.
						if (i >= 8 && i < 13)
						{
							double currentLeft = left;
							var visible = true;
							for (int j = 0; j < moduleLength; j++)
							{
								if (visible)
									DrawModuleBar(dc,
										currentLeft,
										topOffset - ApplyBarRatio(InnerModuleSize),
										currentLeft + ApplyBarRatio(InnerModuleSize),
										topOffset,
										nRow,
										rightDigitOrder + j, 1, leftMarginInRow, rightMarginInRow);
								visible = !visible;
								currentLeft += ApplyBarRatio(InnerModuleSize);
							}
						}
						else
							DrawModuleBar(dc, left,
								topOffset - ApplyBarRatio(InnerModuleSize),
								left + ApplyBarRatio(InnerModuleSize * moduleLength),
								topOffset,
								nRow,
								rightDigitOrder, moduleLength, leftMarginInRow, rightMarginInRow);
					}
				}
				// The counters advance for bars and spaces alike, so they always hold the module
				// index where the next element starts.
				digitOrder += moduleLength;
				left += InnerModuleSize * moduleLength;
				rightDigitOrder += moduleLength;
				isBar = !isBar;
			}

			DrawBar(dc, left, top + topOffset, left + ApplyBarRatio(InnerModuleSize), bottom + topOffset);

			left = 0;
			// The bottom row starts one module below the top row, leaving room for the separator.
			top = bottom + InnerModuleSize;
			bottom = top + BarHeight * 7;

			DrawBar(dc, left, top + topOffset, left + ApplyBarRatio(InnerModuleSize), bottom + topOffset);
			left += InnerModuleSize * 2;
			digitOrder = 0;
			// isBar is not reset here. After 21 toggles it is true, so element 21 is drawn as a
			// bar.
			byte[] digits2 = new byte[46];

			for (int k = 21; k < 42; k++)
			{
				if (isBar)
				{
					for (int j = 0; j < RawBytes[k]; j++)
						digits2[digitOrder + j] = 1;
					DrawBar(dc, left, top + topOffset, left + ApplyBarRatio(InnerModuleSize * RawBytes[k]), bottom + topOffset);
				}
				digitOrder += RawBytes[k];
				left += InnerModuleSize * RawBytes[k];
				isBar = !isBar;
			}

			left += InnerModuleSize;
			DrawBar(dc, left, top + topOffset, left + ApplyBarRatio(InnerModuleSize), bottom + topOffset);
			// The separator row sits between the rows and is one BarHeight tall.
			top = BarHeight * 5;
			bottom = top + BarHeight;
			isBar = false;
			// At each module column, the separator is filled where both rows are spaces and left
			// empty where both are bars. Where the rows differ, it toggles. For example, a
			// both-space column sets isBar true, so the next mixed column turns it false and is
			// skipped, and the one after that is drawn.
			for (int i = 2; i < digits.Length - 2; i++)
			{
				// The offset of 2 matches the 2-module start of both rows, so digits[i] lines up
				// with this x position.
				left = (i + 2) * InnerModuleSize;
				if (digits[i] == 0 && digits2[i] == 0)
				{
					isBar = true;
					DrawBar(dc, left, top + topOffset, left + ApplyBarRatio(InnerModuleSize), bottom + topOffset);
				}
				else
					if (digits[i] == 1 && digits2[i] == 1)
						isBar = false;
					else
					{
						isBar = !isBar;
						if (isBar)
							DrawBar(dc, left, top + topOffset, left + ApplyBarRatio(InnerModuleSize), bottom + topOffset);
					}
			}
		}
	}

	internal class Rss14ExpandedBarcode : Rss14Barcode
	{
		private double TotalModules()
		{
			return GS1CompositeType == GS1CompositeType.None ? 50 : 57;
		}

		protected override void ComputeModules()
		{
			double totalModules = TotalModules();
			InnerModuleSize = 250;
			if (DpiX != -1)
				ApplyDpiScaling();
			double clipWidth = ClipSize.Width;
			if (clipWidth < 0)
				clipWidth = 0;
			double maximumInnerModuleSize = ClipSize.Width != -1 ?
				clipWidth * 10 / totalModules / 10 : InnerModuleSize;
			if (maximumInnerModuleSize < InnerModuleSize)
				maximumInnerModuleSize = InnerModuleSize;
			InnerModuleSize = maximumInnerModuleSize;
		}

		protected override SizeF ComputeBarcodeSize()
		{
			double totalModules = TotalModules();
			int composite = GS1CompositeType == GS1CompositeType.None ? 0 : 1;
			NominalBarWidth = totalModules * InnerModuleSize;
			double width = NominalBarWidth;
			BarHeight = InnerModuleSize;
			if (DpiX != -1)
				BarHeight = BarHeight * DpiY / DpiX;
			if (BarHeight < 1)
				BarHeight = 1;
			if (MinHeight == -1)
				MinHeight = BarHeight * 33;
			if (MinHeight < BarHeight * 10)
				MinHeight = BarHeight * 10;
			// The height is two rows plus three bar heights of separators, plus one more with a
			// composite part. For example, BarHeight 250 with MinHeight unset gives 8250×2 + 750 =
			// 17250.
			double height = MinHeight * 2 + BarHeight * 3 + composite * BarHeight;
			return new SizeF((int)width, (int)height);
		}

		protected override void DrawBarcode(IDrawingDevice dc)
		{
			double topOffset = GS1CompositeType == GS1CompositeType.None ? 0 : InnerModuleSize;
			double left = InnerModuleSize;
			double top = 0;
			DrawBar(dc, left, top + topOffset, left + ApplyBarRatio(InnerModuleSize), MinHeight + topOffset);
			left += InnerModuleSize;
			bool isBar = false;
			int nRow = RawBytes.Take(21).Sum(module => module);
			int digitOrder = 0;

			for (int i = 0; i < 21; i++)
			{
				byte moduleLength = RawBytes[i];
				if (isBar)
				{
					DrawBar(dc, left, top + topOffset, left + ApplyBarRatio(InnerModuleSize * RawBytes[i]), top + MinHeight + topOffset);
				}
				else
				{
					int leftMarginInRow = 2;
					int rightMarginInRow = 3;
					int firstDigit = 0;
					int lastDigit = 0;
					double spaceLeft = 0;
					double spaceRight = 0;
					// Separator pieces under the first eight spaces are clipped to start at 4
					// modules. A piece left empty by the clip is marked for skipping by setting
					// spaceLeft to 0.
					if (i < 8)
					{
						spaceLeft = left;
						firstDigit = digitOrder;
						spaceRight = left + InnerModuleSize * moduleLength;
						lastDigit = digitOrder + moduleLength;
						if (spaceLeft < InnerModuleSize * 4)
						{
							spaceLeft = InnerModuleSize * 4;
							firstDigit = 2;
						}
						if (spaceRight <= spaceLeft)
						{
							spaceLeft = 0;
							firstDigit = 0;
						}
					}
					else if (i < 11)
					{
						double currentLeft = left;
						for (int j = 0; j < moduleLength; j += 2)
						{
							// Spaces 9 and 11 (i is 9 or 11 here) get a one-on one-off separator,
							// one module wide every two modules.
							DrawBar(dc, currentLeft, top + MinHeight + topOffset, currentLeft + InnerModuleSize, top + MinHeight + BarHeight + topOffset);
							if (GS1CompositeType != GS1CompositeType.None)
								DrawModuleBar(dc, currentLeft, top + topOffset - ApplyBarRatio(InnerModuleSize),
									currentLeft + InnerModuleSize, top + topOffset,
									nRow, digitOrder + j, 1, leftMarginInRow, rightMarginInRow);
							currentLeft += InnerModuleSize * 2;
						}
					}
					else
					{
						spaceLeft = left;
						firstDigit = digitOrder;
						spaceRight = left + InnerModuleSize * moduleLength;
						lastDigit = digitOrder + moduleLength;
						// Spaces from element 11 on are clipped to end at 46 modules, with the
						// last marked module index capped at 44.
						if (spaceRight > InnerModuleSize * 46)
						{
							spaceRight = InnerModuleSize * 46;
							lastDigit = 44;
						}
						if (spaceRight <= spaceLeft)
						{
							spaceLeft = 0;
							firstDigit = 0;
						}
					}
					// A spaceLeft of 0 marks either a clipped-out piece or no piece at all,
					// because a real space never starts at x = 0.
					if (spaceLeft != 0)
					{
						DrawBar(dc, spaceLeft, top + MinHeight + topOffset, spaceRight, top + MinHeight + BarHeight + topOffset);
						if (GS1CompositeType != GS1CompositeType.None)
							DrawModuleBar(dc, spaceLeft, top + topOffset - ApplyBarRatio(InnerModuleSize),
								spaceRight, top + topOffset,
								nRow, firstDigit, lastDigit - firstDigit + 1, leftMarginInRow, rightMarginInRow);
					}
				}
				left += InnerModuleSize * moduleLength;
				digitOrder += moduleLength;
				isBar = !isBar;
			}

			DrawBar(dc, left, top + topOffset, left + ApplyBarRatio(InnerModuleSize), top + MinHeight + topOffset);

			// The middle separator has 21 single-module pieces, every 2 modules from x = 5
			// modules.
			left = InnerModuleSize * 5;
			top = MinHeight + InnerModuleSize;
			for (int k = 4; k < 46; k += 2)
			{
				DrawBar(dc, left, top + topOffset, left + InnerModuleSize, top + BarHeight + topOffset);
				left += InnerModuleSize * 2;
			}

			left = 0;
			// The bottom row starts three modules below the top row's height.
			top += InnerModuleSize * 2;
			DrawBar(dc, left, top + topOffset, left + ApplyBarRatio(InnerModuleSize), top + MinHeight + topOffset);
			left += InnerModuleSize * 2;

			for (int k = 21; k < 42; k++)
			{
				if (isBar)
				{
					DrawBar(dc, left, top + topOffset, left + ApplyBarRatio(InnerModuleSize * RawBytes[k]), top + MinHeight + topOffset);
				}
				else
				{
					// Bottom-row spaces draw their separator pieces in the strip just above the
					// bottom row, using the same left clip at 4 modules and right clip at 46.
					double spaceLeft = 0;
					double spaceRight = 0;
					if (k < 31)
					{
						spaceLeft = left;
						spaceRight = left + InnerModuleSize * RawBytes[k];
						if (spaceLeft < InnerModuleSize * 4)
							spaceLeft = InnerModuleSize * 4;
						if (spaceRight <= spaceLeft)
							spaceLeft = 0;
					}
					else if (k < 34)
					{
						double currentLeft = left;
						for (int j = 0; j < RawBytes[k]; j += 2)
						{
							DrawBar(dc, currentLeft, top - BarHeight + topOffset, currentLeft + InnerModuleSize, top + topOffset);
							currentLeft += InnerModuleSize * 2;
						}
					}
					else
					{
						spaceLeft = left;
						spaceRight = left + InnerModuleSize * RawBytes[k];
						if (spaceRight > InnerModuleSize * 46)
							spaceRight = InnerModuleSize * 46;
						if (spaceRight <= spaceLeft)
							spaceLeft = 0;
					}
					if (spaceLeft != 0)
						DrawBar(dc, spaceLeft, top - BarHeight + topOffset, spaceRight, top + topOffset);
				}
				left += InnerModuleSize * RawBytes[k];
				isBar = !isBar;
			}

			left += InnerModuleSize;
			DrawBar(dc, left, top + topOffset, left + ApplyBarRatio(InnerModuleSize), top + MinHeight + topOffset);
		}
	}
}
