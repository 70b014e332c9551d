/*
 * Chooses which side of a control its button is placed on.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	public enum ButtonAlign
	{
		Left,
		Right
	}
}
