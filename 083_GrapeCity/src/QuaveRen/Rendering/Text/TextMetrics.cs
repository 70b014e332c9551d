/*
 * Immutable value grouping the float Width and Height with the LinesFilled and CharsFitted counts,
 * all set once by the constructor.
 */
namespace GrapeCity.QuaveRen.Rendering.Text
{
	internal struct TextMetrics
	{
		public readonly float Width;
		public readonly float Height;
		public readonly int LinesFilled;
		public readonly int CharsFitted;

		public TextMetrics(float width, float height, int linesFilled, int charsFitted)
		{
			Width = width;
			Height = height;
			LinesFilled = linesFilled;
			CharsFitted = charsFitted;
		}
	}
}
