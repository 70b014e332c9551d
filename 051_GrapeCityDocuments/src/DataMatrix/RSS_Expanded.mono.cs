/*
 * Draws the 42 widths from Validate as two rows of 21, 50 modules wide, or 57 with a composite.
 * The top row sits above a band of separator marks under its spaces, then a band of alternating
 * single modules, then the lower row with marks above its spaces. That stack matches
 * CalculateContentSize: two ScaleFactor rows plus three maximumWidth bands. Bar colour carries
 * over between rows, so the lower row begins with a bar.
 */
using GrapeCity.Documents.Barcode;
using System.Drawing;
using System.Linq;

namespace GrapeCity.Documents.DataMatrix
{
	internal class DataBarExpanded : DataBarBase
	{
		private double CheckModuleSize()
		{
			return (Gs1Composite == 0) ? 50 : 57;
		}

		/// <summary>
		/// As in the base, BarHeight starts at 250 and only grows, to MinimumSize.Width / 50 (or /
		/// 57).
		/// </summary>
		protected override void CalculateAutoHeight()
		{
			double iModule = CheckModuleSize();
			BarHeight = 250.0;

			if (Resolution != -1)
				ApplyDpiScaling();

			double newDPPI;
			double ctrl1 = MinimumSize.Width;
			if (ctrl1 < 0)
				ctrl1 = 0;

			if (MinimumSize.Width != -1.0f)
				newDPPI = (ctrl1 * 10.0) / iModule / 10.0;
			else
				newDPPI = BarHeight;

			BarHeight = (newDPPI < BarHeight) ? BarHeight : newDPPI;
		}

		protected override SizeF CalculateContentSize()
		{
			double iModule = CheckModuleSize();
			int iDataRow = (Gs1Composite != 0) ? 1 : 0;
			minimumWidth = iModule * BarHeight;
			double iWidth = minimumWidth;

			maximumWidth = BarHeight;
			if (Resolution != -1)
				maximumWidth = maximumWidth * TargetResolution / Resolution;

			if (maximumWidth < 1.0)
				maximumWidth = 1.0;

			if (ScaleFactor == -1)
				ScaleFactor = maximumWidth * 33.0;

			if (ScaleFactor < maximumWidth * 10.0)
				ScaleFactor = maximumWidth * 10.0;

			// Two rows of ScaleFactor, three bands of maximumWidth, plus one more band with a
			// composite.
			double iHeight = ScaleFactor * 2.0 + maximumWidth * 3.0 + iDataRow * maximumWidth;
			return new SizeF((int)iWidth, (int)iHeight);
		}

		protected override void DrawBarcode(IDrawingDevice g, Color color)
		{
			double scaleLeft = 0.0;
			double baseTop = 0.0;
			double startroll = (Gs1Composite == 0) ? 0 : BarHeight;
			double barRight = BarHeight;
			double scaleTop = 0.0;

			DrawRectangle(g, color, scaleLeft + barRight + baseTop, scaleTop + startroll, scaleLeft + barRight + ScalePercent(BarHeight) + baseTop, ScaleFactor + startroll);
			barRight += BarHeight;

			bool isBlack = false;

			// Module total of the top row's 21 widths (16 + 15 + 15 = 46), passed with the running
			// index to DrawBarClipped.
			int sumest = fallbackData.Take(21).Sum(p => (int)p);

			int index = 0;
			for (int iStep = 0; iStep < 21; iStep++)
			{
				byte iDrawCount = fallbackData[iStep];
				if (isBlack)
				{
					DrawRectangle(g, color, scaleLeft + barRight + baseTop, scaleTop + startroll, scaleLeft + barRight + ScalePercent(BarHeight * iDrawCount) + baseTop, scaleTop + ScaleFactor + startroll);
				}
				else
				{
					int hShort = 2;
					int hExtend = 3;
					int startIndex = 0;
					int endIndex = 0;
					double sepLeft = 0.0;
					double sepRight = 0.0;
					// Under the first block the separator starts no earlier than module 4, and
					// startIndex becomes 2 when it is clamped; if clamping leaves nothing, sepLeft
					// 0 suppresses it.
					if (iStep < 8)
					{
						sepLeft = barRight;
						startIndex = index;
						sepRight = barRight + BarHeight * iDrawCount;
						endIndex = index + iDrawCount;
						if (sepLeft < BarHeight * 4.0)
						{
							sepLeft = BarHeight * 4.0;
							startIndex = 2;
						}
						if (sepRight <= sepLeft)
						{
							sepLeft = 0.0;
							startIndex = 0;
						}
					}
					else if (iStep < 11)
					{
						double scaleLeft2 = barRight;
						for (int i = 0; i < iDrawCount; i += 2)
						{
							DrawRectangle(g, color, scaleLeft + scaleLeft2 + baseTop, scaleTop + ScaleFactor + startroll, scaleLeft + scaleLeft2 + BarHeight + baseTop, scaleTop + ScaleFactor + maximumWidth + startroll);
							if (Gs1Composite != 0)
							{
								DrawBarClipped(g, color, scaleLeft + scaleLeft2 + baseTop, scaleTop + startroll - ScalePercent(BarHeight), scaleLeft + scaleLeft2 + BarHeight + baseTop, scaleTop + startroll, sumest, index + i, 1, hShort, hExtend);
							}
							scaleLeft2 += BarHeight * 2.0;
						}
					}
					else
					{
						sepLeft = barRight;
						startIndex = index;
						sepRight = barRight + BarHeight * iDrawCount;
						endIndex = index + iDrawCount;
						// Later spaces are clipped at module 46, and endIndex then becomes 44.
						if (sepRight > BarHeight * 46.0)
						{
							sepRight = BarHeight * 46.0;
							endIndex = 44;
						}
						if (sepRight <= sepLeft)
						{
							sepLeft = 0.0;
							startIndex = 0;
						}
					}

					if (sepLeft != 0.0)
					{
						DrawRectangle(g, color, scaleLeft + sepLeft + baseTop, scaleTop + ScaleFactor + startroll, scaleLeft + sepRight + baseTop, scaleTop + ScaleFactor + maximumWidth + startroll);
						if (Gs1Composite != 0)
						{
							DrawBarClipped(g, color, scaleLeft + sepLeft + baseTop, scaleTop + startroll - ScalePercent(BarHeight), scaleLeft + sepRight + baseTop, scaleTop + startroll, sumest, startIndex, endIndex - startIndex + 1, hShort, hExtend);
						}
					}
				}
				barRight += BarHeight * iDrawCount;
				index += iDrawCount;
				isBlack = !isBlack;
			}
			DrawRectangle(g, color, scaleLeft + barRight + baseTop, scaleTop + startroll, scaleLeft + barRight + ScalePercent(BarHeight) + baseTop, scaleTop + ScaleFactor + startroll);

			// Middle band: 21 single-module marks at modules 5, 7, ..., 45.
			barRight = BarHeight * 5.0;
			scaleTop = ScaleFactor + maximumWidth;
			for (int iSep = 4; iSep < 46; iSep += 2)
			{
				DrawRectangle(g, color, scaleLeft + barRight + baseTop, scaleTop + startroll, scaleLeft + barRight + BarHeight + baseTop, scaleTop + maximumWidth + startroll);
				barRight += BarHeight * 2.0;
			}

			// Lower row begins two bands further down, with its guard at module 0 and its elements
			// from module 2. After 21 toggles isBlack is true, so width 21 is a bar.
			barRight = 0.0;
			scaleTop += maximumWidth * 2.0;
			DrawRectangle(g, color, scaleLeft + barRight + baseTop, scaleTop + startroll, scaleLeft + barRight + ScalePercent(BarHeight) + baseTop, scaleTop + ScaleFactor + startroll);
			barRight += BarHeight * 2.0;

			// Same separator rules as the top row, but the marks go in the band just above, with
			// no composite marks.
			for (int iStep2 = 21; iStep2 < 42; iStep2++)
			{
				byte iDrawCount = fallbackData[iStep2];
				if (isBlack)
				{
					DrawRectangle(g, color, scaleLeft + barRight + baseTop, scaleTop + startroll, scaleLeft + barRight + ScalePercent(BarHeight * iDrawCount) + baseTop, scaleTop + ScaleFactor + startroll);
				}
				else
				{
					double sepLeft = 0.0;
					double sepRight = 0.0;
					if (iStep2 < 31)
					{
						sepLeft = barRight;
						sepRight = barRight + BarHeight * iDrawCount;
						if (sepLeft < BarHeight * 4.0)
							sepLeft = BarHeight * 4.0;
						if (sepRight <= sepLeft)
							sepLeft = 0.0;
					}
					else if (iStep2 < 34)
					{
						double scaleLeft2 = barRight;
						for (int i = 0; i < iDrawCount; i += 2)
						{
							DrawRectangle(g, color, scaleLeft + scaleLeft2 + baseTop, scaleTop - maximumWidth + startroll, scaleLeft + scaleLeft2 + BarHeight + baseTop, scaleTop + startroll);
							scaleLeft2 += BarHeight * 2.0;
						}
					}
					else
					{
						sepLeft = barRight;
						sepRight = barRight + BarHeight * iDrawCount;
						if (sepRight > BarHeight * 46.0)
							sepRight = BarHeight * 46.0;
						if (sepRight <= sepLeft)
							sepLeft = 0.0;
					}

					if (sepLeft != 0.0)
					{
						DrawRectangle(g, color, scaleLeft + sepLeft + baseTop, scaleTop - maximumWidth + startroll, scaleLeft + sepRight + baseTop, scaleTop + startroll);
					}
				}
				barRight += BarHeight * iDrawCount;
				isBlack = !isBlack;
			}

			// One-module gap, then the closing guard at module 49, for 50 modules.
			barRight += BarHeight;
			DrawRectangle(g, color, scaleLeft + barRight + baseTop, scaleTop + startroll, scaleLeft + barRight + ScalePercent(BarHeight) + baseTop, scaleTop + ScaleFactor + startroll);
		}
	}
}
