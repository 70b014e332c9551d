namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents a piece of content is being processed as single line of text.
	/// </summary>
	public interface ITextContentRange: IContentRange
	{
		/// <summary>
		/// Gets the start position of the range within the text.
		/// </summary>
		int StartPosition { get; }

		/// <summary>
		/// Gets the end position of the range within the text.
		/// </summary>
		int EndPosition { get; }

		/// <summary>
		/// Gets the text of this range to be displayed within a range.
		/// </summary>
		string Text { get; }

		/// <summary>
		/// The left offset of a text toward the right side of body area of text.
		/// </summary>
		int HorizontalOffset { get; }

		/// <summary>
		/// Gets the width of a range.
		/// </summary>
		int Width { get; }

		/// <summary>
		/// Gets the height of a range.
		/// </summary>
		int Height { get; }
	}
}
