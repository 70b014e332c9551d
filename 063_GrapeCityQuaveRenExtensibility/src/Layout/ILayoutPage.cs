namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	using GrapeCity.QuaveRen.Extensibility.Drawing;

	/// <summary>
	/// Represents a page of the layout tree.
	/// </summary>
	public interface ILayoutPage
	{
		/// <summary>
		/// Gets or sets a value indicating whether the page is dirty.
		/// </summary>
		bool IsDirty { get; set; }

		/// <summary>
		/// Gets the page number.
		/// </summary>
		int PageNumber { get; }

		/// <summary>
		/// Gets the body area of the page.
		/// </summary>
		ILayoutArea BodyArea { get; }

		/// <summary>
		/// Gets the width of the page.
		/// </summary>
		float Width { get; }

		/// <summary>
		/// Gets the height of the page.
		/// </summary>
		float Height { get; }

		/// <summary>
		/// Gets the header area of the page.
		/// </summary>
		ILayoutArea Header { get; }

		/// <summary>
		/// Gets the footer area of the page.
		/// </summary>
		ILayoutArea Footer { get; }

		/// <summary>
		/// Performs a hit test at the specified point.
		/// </summary>
		/// <param name="point">Point to test.</param>
		/// <returns>Hit test information.</returns>
		HitTestInfo HitTest(PointFEx point);

		/// <summary>
		/// Gets or sets a value indicating whether the page is horizontal.
		/// </summary>
		bool IsHorizontal { get; set; }

		/// <summary>
		/// Gets index of the report instance producing the page.
		/// </summary>
		int GroupIndex { get; }
	}
}
