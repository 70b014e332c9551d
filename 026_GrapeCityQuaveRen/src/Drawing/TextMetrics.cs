using System;

namespace GrapeCity.QuaveRen.Drawing
{
	/// <summary>
	/// Object that contains the information about a text that is going to be written on a graphic.
	/// </summary>
	public struct TextMetrics
	{
		/// <summary>
		/// Width and Height are the measured extent; LinesFilled and CharsFitted count what fit in
		/// it.
		/// </summary>
		public readonly float Width;
		public readonly float Height;
		public readonly int LinesFilled;
		public readonly int CharsFitted;
		public readonly bool Fitted;

		/// <summary>
		/// Fitted defaults to false, so callers must pass true explicitly when all text fitted.
		/// </summary>
		public TextMetrics(float width, float height, int linesFilled, int charsFitted, bool fitted = false)
		{
			Width = width;
			Height = height;
			LinesFilled = linesFilled;
			CharsFitted = charsFitted;
			Fitted = fitted;
		}
	}
}
