/*
 * Two immutable value holders for text layout. DeviceCaps records whether the output device
 * supports interactivity and interactive sorting; the measuring code reads it to reserve icon
 * width. TextMetrics carries the outcome of one measurement.
 */
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Layout
{
	internal struct DeviceCaps
	{
		public readonly bool SupportsInteractivity;
		public readonly bool SupportsInteractiveSorting;

		public DeviceCaps(bool supportsInteractivity, bool supportsInteractiveSorting)
		{
			SupportsInteractivity = supportsInteractivity;
			SupportsInteractiveSorting = supportsInteractiveSorting;
		}
	}

	internal struct TextMetrics
	{
		public readonly int Width;
		public readonly int Height;
		public readonly int CharactersFitted;
		public readonly int LinesFilled;
		/// <summary>
		/// Fitted is false when the text did not fit the bounds, and also on the early bail-out
		/// paths of the measuring methods.
		/// </summary>
		public readonly bool Fitted;

		public TextMetrics(int width, int height, int charactersFitted, int linesFilled, bool fitted)
		{
			Width = width;
			Height = height;
			CharactersFitted = charactersFitted;
			LinesFilled = linesFilled;
			Fitted = fitted;
		}
	}
}
