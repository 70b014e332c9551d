namespace GrapeCity.QuaveRen.Chart.Wizard
{
	//***************************************
	//* IWizardPage Interface
	//***************************************
	internal interface IWizardPage
	{
		/// <summary>
		/// Set-only: a page receives the wizard form but exposes no getter for it.
		/// </summary>
		WizardForm	WizardForm {set;}

		// called when a corresponding datasource was changed
		void				OnDatasourceChanged();
	}
}
