namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	/// <summary>
	/// Represents the service provides the capability of rendering a specified report item to image format.
	/// </summary>
	public interface IImageRenderer
	{
		/// <summary>
		/// Gets the image rendered at the current time for the specified report item.
		/// </summary>
		/// <param name="reportItem">The report item to render.</param>
		/// <returns>An instance of ImageInfo that contains all necessary information about image rendered.</returns>
		ImageInfo Render(IReportItem reportItem);

		/// <summary>
		/// Gets the image rendered at the current time for the specified report item and its corresponding area.
		/// </summary>
		/// <param name="reportItem">The report item to render.</param>
		/// <param name="layoutArea">The area on layout tree corresponding to the report item.</param>
		/// <returns>An instance of ImageInfo that contains all necessary information about image rendered.</returns>
		/// <exception cref="System.ArgumentException">The report item and layout area do not belong to the same report.</exception>
		ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea);

		/// <summary>
		/// Gets the image rendered in specified image format for the specified report item.
		/// </summary>
		/// <param name="reportItem">The report item to render.</param>
		/// <param name="mimeType">Format of the image rendered.</param>
		/// <returns>An instance of ImageInfo that contains all necessary information about image rendered.</returns>
		ImageInfo Render(IReportItem reportItem, string mimeType);

		/// <summary>
		/// Gets the image rendered with specified format for the specified report item and its corresponding area.
		/// </summary>
		/// <param name="reportItem">The report item to render.</param>
		/// <param name="layoutArea">The area on layout tree corresponding to the report item.</param>
		/// <param name="mimeType">Format of the image rendered.</param>
		/// <returns>An instance of ImageInfo that contains all necessary information about image rendered.</returns>
		/// <exception cref="System.ArgumentException">The report item and layout area do not belong to the same report.</exception>
		ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType);

		/// <summary>
		/// Gets the image rendered with specified format and resolution for the specified report item and its corresponding area.
		/// </summary>
		/// <param name="reportItem">The report item to render.</param>
		/// <param name="layoutArea">The area on layout tree corresponding to the report item.</param>
		/// <param name="mimeType">Format of the image rendered.</param>
		/// <param name="dpi">Resolution of the image during rendering.</param>
		/// <returns>An instance of ImageInfo that contains all necessary information about image rendered.</returns>
		/// <exception cref="System.ArgumentException">The report item and layout area do not belong to the same report.</exception>
		ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType, System.Drawing.SizeF dpi);
	}
}
