/*
 * Stands for a text range with no characters that keeps only its owner item and box size, so an
 * item can keep its space while showing no text.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Layout
{
	internal sealed class EmptyTextRange : ITextContentRange, IContentRange
	{
		public EmptyTextRange(IReportItem item, int width, int height)
		{
			Owner = item;
			Width = width;
			Height = height;
		}

		public IReportItem Owner { get; private set; }

		public int StartPosition => 0;

		public int EndPosition => -1;

		public string Text => string.Empty;

		public int HorizontalOffset => 0;

		public int Width { get; private set; }

		public int Height { get; private set; }

		public bool IsSingleLine => true;

		/// <summary>
		/// ScaleX of 1 leaves widths unchanged when Measure divides by it.
		/// </summary>
		public float ScaleX => 1f;
	}
}
