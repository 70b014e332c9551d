/*
 * Draws the 42 widths as two stacked rows of 21: a top row 5 maximumWidth units tall, a one-unit
 * separator, then a lower row 7 units tall. The 13 units match CalculateContentSize. While
 * drawing, DrawBarcode records bar modules per row (estbinery for the top, terrorBlock for the
 * lower). It builds the separator from both arrays only after both rows are drawn.
 */
using System.Drawing;
using System.Linq;
using GrapeCity.Documents.Barcode;

namespace GrapeCity.Documents.DataMatrix
{
	internal class DataBarStacked : DataBarBase
	{
		private double CheckModuleSize()
		{
			return (Gs1Composite == 0) ? 50 : 57;
		}

		protected override void CalculateAutoHeight()
		{
			double iModule = CheckModuleSize();
			BarHeight = 250.0;

			if (Resolution != -1)
				ApplyDpiScaling();

			double ctrl1 = MinimumSize.Width;
			if (ctrl1 < 0)
				ctrl1 = 0;

			// Here a MinimumSize.Width of 0 keeps the default; any other value makes BarHeight
			// grow to MinimumSize.Width / modules (negative counts as 0).
			double newDPPI = (MinimumSize.Width == 0) ? BarHeight : ((ctrl1 * 10.0) / iModule / 10.0);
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

			// Height is 13 BarHeight units (14 with a composite); ScaleFactor is not used.
			double iHeight = (BarHeight * (13 + iDataRow));
			return new SizeF((int)iWidth, (int)iHeight);
		}

		protected override void DrawBarcode(IDrawingDevice g, Color color)
		{
			double scaleLeft = 0.0;
			double scaleTop = 0.0;

			double baseTop = 0.0;

			double iHeight = maximumWidth * 5.0;
			double startroll = (Gs1Composite == 0) ? 0 : BarHeight;
			double barRight = BarHeight;

			DrawRectangle(g, color, scaleLeft + barRight + baseTop, scaleTop + startroll, scaleLeft + barRight + ScalePercent(BarHeight) + baseTop, iHeight + startroll);
			barRight += BarHeight;

			bool isBlack = false;

			int offset = 0;

			// Module total of the top row's widths (46), passed to DrawBarClipped.
			int sumest = fallbackData.Take(21).Sum(p => (int)p);

			int index = 0;
			byte[] estbinery = new byte[46];
			bool isBlack2 = false;
			for (int iStep = 0; iStep < 21; iStep++)
			{
				byte iDrawCount = fallbackData[iStep];
				// Marks this bar's modules in estbinery, indexed from the first width, which sits
				// at module 2.
				if (isBlack)
				{
					for (int i = 0; i < iDrawCount; i++)
					{
						estbinery[offset + i] = 1;
					}
					DrawRectangle(g, color, scaleLeft + barRight + baseTop, scaleTop + startroll, scaleLeft + barRight + ScalePercent(BarHeight * iDrawCount) + baseTop, iHeight + startroll);
				}
				else if (Gs1Composite != 0)
				{
					int hShort = 2;
					int hExtend = 3;
					// Only the first counter (widths 8-12) gets per-module marks here, on even
					// positions.
					if ((iStep >= 8) && (iStep < 13))
					{
						double scaleLeft2 = barRight;
						for (int i = 0; i < iDrawCount; i++)
						{
							if ((i % 2) == 0)
							{
								DrawBarClipped(g, color, scaleLeft + scaleLeft2 + baseTop, scaleTop + startroll - ScalePercent(BarHeight), scaleLeft + scaleLeft2 + ScalePercent(BarHeight) + baseTop, scaleTop + startroll, sumest, index + i, 1, hShort, hExtend);
							}
							scaleLeft2 += ScalePercent(BarHeight);
						}
					}
					else
					{
						DrawBarClipped(g, color, scaleLeft + barRight + baseTop, scaleTop + startroll - ScalePercent(BarHeight), scaleLeft + barRight + ScalePercent(BarHeight * iDrawCount) + baseTop, scaleTop + startroll, sumest, index, iDrawCount, hShort, hExtend);
					}
				}
				offset += iDrawCount;
				barRight += BarHeight * iDrawCount;
				index += iDrawCount;
				isBlack = !isBlack;
			}
			DrawRectangle(g, color, scaleLeft + barRight + baseTop, scaleTop + startroll, scaleLeft + barRight + ScalePercent(BarHeight) + baseTop, iHeight + startroll);

			// Lower row starts one unit below the top row and is 7 units tall; its guard is at
			// module 0 and its elements start at module 2.
			barRight = 0.0;
			scaleTop = iHeight + maximumWidth;
			iHeight = scaleTop + maximumWidth * 7.0;
			DrawRectangle(g, color, scaleLeft + barRight + baseTop, scaleTop + startroll, scaleLeft + barRight + ScalePercent(BarHeight) + baseTop, iHeight + startroll);
			barRight += (BarHeight * 2);
			offset = 0;
			var terrorBlock = new byte[46];
			for (var iStep2 = 21; iStep2 < 42; iStep2++)
			{
				// isBlack2 starts false, so width 21 is drawn as a bar and its modules are set in
				// terrorBlock.
				if (!isBlack2)
				{
					for (var ic = 0; ic < fallbackData[iStep2]; ic++)
					{
						terrorBlock[offset + ic] = 1;
					}
					DrawRectangle(g, color, scaleLeft + barRight + baseTop, scaleTop + startroll, scaleLeft + barRight + ScalePercent(BarHeight * (int)fallbackData[iStep2]) + baseTop, iHeight + startroll);
				}

				offset += fallbackData[iStep2];
				barRight += BarHeight * (int)fallbackData[iStep2];
				isBlack2 = !isBlack2;
			}

			barRight += BarHeight;
			DrawRectangle(g, color, scaleLeft + barRight + baseTop, scaleTop + startroll, scaleLeft + barRight + ScalePercent(BarHeight) + baseTop, iHeight + startroll);

			// Separator for positions 2..43, drawn at module position + 2. Where both rows have a
			// space a mark is drawn; where both have a bar nothing is. Where they differ, marks
			// alternate from the last state. E.g. space/space draws (isBlack true), the next mixed
			// position gives none, and the one after gives a mark.
			scaleTop = maximumWidth * 5.0;
			iHeight = scaleTop + maximumWidth;
			isBlack = false;
			for (int iStep2 = 2; iStep2 < terrorBlock.Length - 2; iStep2++)
			{
				barRight = ((iStep2 + 2) * BarHeight);

				if ((terrorBlock[iStep2] == 0) && (estbinery[iStep2] == 0))
				{
					isBlack = true;
					DrawRectangle(g, color, scaleLeft + barRight + baseTop, scaleTop + startroll, scaleLeft + barRight + ScalePercent(BarHeight) + baseTop, iHeight + startroll);
				}
				else if ((terrorBlock[iStep2] == 1) && (estbinery[iStep2] == 1))
				{
					isBlack = false;
				}
				else
				{
					isBlack = !isBlack;
					if (isBlack)
					{
						DrawRectangle(g, color, scaleLeft + barRight + baseTop, scaleTop + startroll, scaleLeft + barRight + ScalePercent(BarHeight) + baseTop, iHeight + startroll);
					}
				}
			}
		}
	}
}
