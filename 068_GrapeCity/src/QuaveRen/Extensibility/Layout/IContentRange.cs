using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents range of content for a report item.
	/// </summary>
	public interface IContentRange
	{
		/// <summary>
		/// Gets the report item that owns this range.
		/// </summary>
		IReportItem Owner { get; }
	}

	/// <summary>
	/// Represents content range of a composite item.
	/// </summary>
	public interface ICompositeLayoutRange : IContentRange
	{
		/// <summary>
		/// Gets or sets the start position.
		/// </summary>
		int StartPosition { get; set; }

		/// <summary>
		/// Gets or sets the end position.
		/// </summary>
		int EndPosition { get; set; }

		/// <summary>
		/// Gets or sets the horizontal offset.
		/// </summary>
		float HorizontalOffset { get; set; }

		/// <summary>
		/// Gets or sets the vertical offset.
		/// </summary>
		float VerticalOffset { get; set; }

		/// <summary>
		/// Gets or sets the vertical shift.
		/// </summary>
		float VerticalShift { get; set; }
	}

	/// <summary>
	/// Represents content range of a fixed page.
	/// </summary>
	public interface IFixedPageLayoutRange : IContentRange
	{
		/// <summary>
		/// Gets the group index.
		/// </summary>
		int GroupIndex { get; }

		/// <summary>
		/// Gets the page index.
		/// </summary>
		int PageIndex { get; }
	}
}
