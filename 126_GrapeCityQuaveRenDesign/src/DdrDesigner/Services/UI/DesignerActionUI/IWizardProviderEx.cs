/*
 * Creates a wizard navigator from parameters supplied by the caller.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	internal interface IWizardProviderEx
	{
		IWizardNavigator CreateWizard(object[] parameters);
	}
}
