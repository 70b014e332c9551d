using System;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	/// <summary>
	/// This interface is optionally implemented by a CoreDesigner, while the IWizardProvider is implemented by components to supply the wizard.
	/// </summary>
	[Obsolete("Use IWizardProviderEx instead")]
	public interface IAdvancedWizardProvider
	{
		/// <summary>
		/// Superseded by IWizardProviderEx.
		/// </summary>
		IWizardNavigator CreateAdvancedWizard();
	}
}
