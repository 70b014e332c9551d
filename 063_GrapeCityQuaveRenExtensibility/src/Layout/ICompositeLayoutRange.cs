namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents a range of content composed of several parts.
	/// </summary>
	public interface ICompositeLayoutRange : IContentRange
	{
		/// <summary>
		/// Gets or sets the start position of the range.
		/// </summary>
		int StartPosition { get; set; }

		/// <summary>
		/// Gets or sets the end position of the range.
		/// </summary>
		int EndPosition { get; set; }

		/// <summary>
		/// Gets or sets the horizontal offset of the range.
		/// </summary>
		float HorizontalOffset { get; set; }

		/// <summary>
		/// Gets or sets the vertical offset of the range.
		/// </summary>
		float VerticalOffset { get; set; }

		/// <summary>
		/// Gets or sets the vertical shift of the range.
		/// </summary>
		float VerticalShift { get; set; }
	}
}
