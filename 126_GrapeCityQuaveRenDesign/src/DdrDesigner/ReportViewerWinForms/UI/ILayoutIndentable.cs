/*
 * Exposes a settable indentation count; ILayoutContainer and ILayoutControl both inherit it.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	public interface ILayoutIndentable
	{
		int Indentions { get; set; }
	}
}
