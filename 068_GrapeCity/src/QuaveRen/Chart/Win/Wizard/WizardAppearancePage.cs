/*
 * Adapts the designer's appearance page for the wizard: assigning a wizard form enables wizard
 * mode and targets its preview chart.
 */
using GrapeCity.QuaveRen.Chart.Win.Designer.Pages;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
	internal class WizardAppearancePage : AppearancePage, IWizardAware
	{
		WizardForm IWizardAware.WizardForm
		{
			set
			{
			    setWizardMode();
				Control = value?.PreviewControl;
			}
		}

		void IWizardAware.OnDatasourceChanged()
		{
		}
	}
}
