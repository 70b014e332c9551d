using System;

namespace GrapeCity.QuaveRen.Drawing
{
	/// <summary>
	/// Object that contains the font metrics info.
	/// </summary>
	public struct FontMetrics
	{
		public readonly int LineSpacing;
		public readonly int BaseLine;
		public readonly int MaxCharWidth;

		/// <summary>
		/// All values are whole numbers, so callers receive already rounded font measurements.
		/// </summary>
		public FontMetrics(int lineSpacing, int baseLine, int maxCharWidth)
		{
			LineSpacing = lineSpacing;
			BaseLine = baseLine;
			MaxCharWidth = maxCharWidth;
		}
	}
}
