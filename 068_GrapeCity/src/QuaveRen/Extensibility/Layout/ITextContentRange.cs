namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents content range of a text/RTF report item.
	/// </summary>
	public interface ITextContentRange : IContentRange
	{
		/// <summary>
		/// Gets the start position in text buffer represented by this range.
		/// </summary>
		int StartPosition { get; }

		/// <summary>
		/// Gets the end position in text buffer represented by this range.
		/// </summary>
		int EndPosition { get; }

		/// <summary>
		/// Gets the text content of this range of report item.
		/// </summary>
		string Text { get; }

		/// <summary>
		/// Gets offset of the first line in this range relative to container area left border. 
		/// </summary>
		int HorizontalOffset { get; }

		/// <summary>
		/// Gets the width that was taken by this range of text.
		/// </summary>
		int Width { get; }

		/// <summary>
		/// Gets the height that was taken by this range of text.
		/// </summary>
		int Height { get; }

		/// <summary>
		/// Gets a value indicating whether the content in this range consists of single line (true) or multiline item.
		/// </summary>
		bool IsSingleLine { get; }

		/// <summary>
		/// Gets the horizontal scale portion of text body that was taken by text fit
		/// </summary>
		float ScaleX { get; }

	}
}
