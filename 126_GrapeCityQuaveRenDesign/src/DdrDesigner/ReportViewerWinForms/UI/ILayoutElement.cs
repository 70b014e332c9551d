/*
 * Lets an element report the size it wants within an available size.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	public interface ILayoutElement
	{
		Size GetDesiredSize(Size availableSize);
	}
}
