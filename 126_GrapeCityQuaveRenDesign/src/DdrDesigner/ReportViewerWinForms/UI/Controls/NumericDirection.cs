/*
 * Gives the direction a numeric control steps: up or down.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	internal enum NumericDirection
	{
		Up,
		Down
	}
}
