/*
 * Reuses the appearance editor page as a wizard step. Assigning the wizard form switches the page
 * into wizard mode and binds it to the form's preview chart. Data source changes need no action
 * here.
 */
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Designer.Pages;
using GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars;
using GrapeCity.QuaveRen.Chart.Win.Designer.ToolWindows;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Win.Properties;
using GrapeCity.QuaveRen.Chart.Win.Styles;
using GrapeCity.QuaveRen.Chart.Win.Styles.Fills;
using GrapeCity.QuaveRen.Chart.Win.Styles.Font;
using GrapeCity.QuaveRen.Chart.Win.Styles.Line;

namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
	internal class WizardAppearancePage : AppearancePage, IWizardPage
	{
		WizardForm IWizardPage.WizardForm
		{
			set
			{
				setWizardMode();
				// A null form sets Control to null rather than throwing.
				Control = value?.PreviewControl;
			}
		}
		
		void IWizardPage.OnDatasourceChanged() {}
	}
}
