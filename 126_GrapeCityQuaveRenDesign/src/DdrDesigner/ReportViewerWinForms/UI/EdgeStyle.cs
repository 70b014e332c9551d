/*
 * Chooses whether DrawBorder draws no border or the default one.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	public enum EdgeStyle
	{
		None,
		Default
	}
}
