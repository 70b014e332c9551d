/*
 * Lets a chart wizard page react to a step change, given the previous page and whether the move
 * goes back.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	internal interface IChartWizardPage
	{
		void SelectedStepChanging(DesignerActionPage oldPage, bool stepBack);
	}
}
