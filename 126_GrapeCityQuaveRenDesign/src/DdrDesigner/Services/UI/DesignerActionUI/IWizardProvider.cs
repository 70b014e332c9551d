/*
 * Creates the wizard navigator that a component supplies.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	public interface IWizardProvider
	{
		IWizardNavigator CreateWizard();
	}
}
