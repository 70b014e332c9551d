/*
 * Derives arrowhead geometry from a line-end size, a line-end length and a line width: each enum
 * picks an index from 0 to 2, and the pair selects a preset angle, a slanted side length and two
 * offsets.
 */
using System;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.ViewModel
{
	internal class ArrowSizing
	{
		public double Angle;

		public double Length;

		/// <summary>
		/// Index sizeIndex*3+lengthIndex holds atan2(ratios[sizeIndex], d), where d is 2, 3 or 5
		/// for length index 0, 1 or 2.
		/// </summary>
		private readonly double[] angles = new double[9]
		{
			Math.Atan2(1.0, 2.0),
			Math.Atan2(1.0, 3.0),
			Math.Atan2(1.0, 5.0),
			Math.Atan2(1.5, 2.0),
			Math.Atan2(1.5, 3.0),
			Math.Atan2(1.5, 5.0),
			Math.Atan2(2.5, 2.0),
			Math.Atan2(2.5, 3.0),
			Math.Atan2(2.5, 5.0)
		};

		private readonly double[] ratios = new double[3] { 1.0, 1.5, 2.5 };

		public double[] Offsets = new double[2];

		public ArrowSizing(LineEndSize size, LineEndLength length, long lineWidth)
		{
			int sizeIndex;
			switch (size)
			{
			case LineEndSize.sm:
				sizeIndex = 0;
				break;
			case LineEndSize.Medium2:
				sizeIndex = 1;
				break;
			case LineEndSize.lg:
				sizeIndex = 2;
				break;
			default:
				sizeIndex = 1;
				break;
			}
			int lengthIndex;
			switch (length)
			{
			case LineEndLength.sm:
				lengthIndex = 0;
				break;
			case LineEndLength.Medium2:
				lengthIndex = 1;
				break;
			case LineEndLength.lg:
				lengthIndex = 2;
				break;
			default:
				lengthIndex = 1;
				break;
			}
			Angle = angles[sizeIndex * 3 + lengthIndex];
			// ratio/sin(atan2(ratio, d)) equals sqrt(ratio²+d²), so lg size with sm length gives
			// the width times sqrt(2.5²+2²), about 3.2.
			Length = FormulaUtil.PointsToEmu(FormulaUtil.EmuToPoints(lineWidth) * ratios[sizeIndex] / Math.Sin(Angle));
			Offsets[0] = (double)lineWidth * ratios[lengthIndex];
			Offsets[1] = (double)lineWidth * ratios[sizeIndex];
		}
	}
}
