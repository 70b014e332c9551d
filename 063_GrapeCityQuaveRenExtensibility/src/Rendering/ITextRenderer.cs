namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	using System.IO;

	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	/// <summary>
	/// Represents the service provides the capability of rendering a specified report item to text format.
	/// </summary>
	public interface ITextRenderer
	{
		/// <summary>
		/// Rearders specified report item as text to specified <see cref="StringWriter"/>.
		/// </summary>
		/// <param name="reportItem">Report item to render.</param>
		/// <param name="stringWriter">A text stream writer.</param>
		void Render(StringWriter stringWriter, IReportItem reportItem);

		/// <summary>
		/// Rearders specified layout area as text to specified <see cref="StringWriter"/>.
		/// </summary>
		/// <param name="stringWriter">A text stream writer.</param>
		/// <param name="area">Corresponding area on layout tree.</param>
		void Render(StringWriter stringWriter, ILayoutArea area);
	}
}
