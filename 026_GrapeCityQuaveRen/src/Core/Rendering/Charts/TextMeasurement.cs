/*
 * Immutable result of a text measurement: its size rounded up in whole units with margins added
 * back, the characters and lines that fit, and whether the text fitted.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	struct TextMeasurement
	{
		public readonly int Width;
		public readonly int Height;
		public readonly int CharactersFitted;
		public readonly int LinesFilled;
		public readonly bool Fitted;

		public TextMeasurement(
			int width,
			int height,
			int charactersFitted,
			int linesFilled,
			bool fitted)
		{
			Width = width;
			Height = height;
			CharactersFitted = charactersFitted;
			LinesFilled = linesFilled;
			Fitted = fitted;
		}
	}
}
