/*
 * Sizes a single row drawn by the inherited DrawBarcode: 96 modules wide (101 with a composite),
 * with height floored at 13 maximumWidth units (14 with a composite).
 */
using GrapeCity.Documents.Barcode;
using System.Drawing;

namespace GrapeCity.Documents.DataMatrix
{
	internal class DataBarLimited : DataBarBase
	{
		private double CheckModuleSize()
		{
			return (Gs1Composite == 0) ? 96 : 101;
		}

		protected override void CalculateAutoHeight()
		{
			double iModule = CheckModuleSize();
			int iDataRow = (Gs1Composite != 0) ? 1 : 0;
			BarHeight = 250.0;

			if (Resolution != -1)
				ApplyDpiScaling();

			// ScaleFactor comes from BarHeight before the MinimumSize.Width widening, so that
			// widening does not change it; CalculateContentSize only raises it to its floor.
			ScaleFactor = BarHeight * (13 + iDataRow);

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

			double minHeight = maximumWidth * (13 + iDataRow);
			if (ScaleFactor == -1)
				ScaleFactor = minHeight;

			if (ScaleFactor < minHeight)
				ScaleFactor = minHeight;

			double iHeight = ScaleFactor;
			return new SizeF((int)iWidth, (int)iHeight);
		}
	}
}
