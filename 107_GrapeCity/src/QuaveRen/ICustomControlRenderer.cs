using System.ComponentModel;
using System.Drawing;

using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen
{

	/// <summary>
	/// Provides rendering routine CustomControl report items.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface ICustomControlRenderer
	{

		/// <summary>
		/// Renders the control to the specified report page.
		/// </summary>
		/// <param name="page">Report page to render to.</param>
		/// <param name="control">Control to render.</param>
		/// <param name="pageOffset">Offset on the page to render to.</param>
		/// <param name="startPos">Start coordinate of the control (without offset).</param>
		/// <param name="endPos">End coordinate of the control (without offset).</param>
		/// <param name="isFullTrust">Whether rendering runs with full trust.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		void Render(DrawCanvas page, CustomControl control, PointF pageOffset, float startPos, float endPos, bool isFullTrust);

	}
}
