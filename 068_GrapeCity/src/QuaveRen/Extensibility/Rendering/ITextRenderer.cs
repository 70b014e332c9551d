using System.IO;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Defines interface for report text rendering.
	/// </summary>
	public interface ITextRenderer : IRenderer
	{
		/// <summary>
		/// Render report item as text.
		/// </summary>
		/// <param name="stringWriter">String writer.</param>
		/// <param name="reportItem">Report item for rendering.</param>
		void Render(StringWriter stringWriter, IReportItem reportItem, IBookmarkService bookmarkService = null);

		/// <summary>
		/// Render layout area as text.
		/// </summary>
		/// <param name="stringWriter">String writer.</param>
		/// <param name="area">Layout area to render.</param>
		void Render(StringWriter stringWriter, ILayoutArea area, IBookmarkService bookmarkService = null);
	}
}
