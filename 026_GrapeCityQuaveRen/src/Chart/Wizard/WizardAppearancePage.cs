using GrapeCity.QuaveRen.Chart.Designer;

namespace GrapeCity.QuaveRen.Chart.Wizard
{
	/// <summary>
	/// UI that manages chart and plot area appearance.
	/// </summary>
	[System.Reflection.Obfuscation(Feature="renaming", Exclude=true)]
	internal class WizardAppearancePage : AppearancePage, IWizardPage
	{
		#region IWizardPage Members

		WizardForm IWizardPage.WizardForm
		{
            // Wizard mode is set before the preview is attached, so the chart's dock cannot be
            // changed here. A null form attaches no control.
            set
            {
                // in wizard, should not let chart change dock
                setWizardMode();
                Control = value?.PreviewControl;
            }
		}

		void IWizardPage.OnDatasourceChanged()
		{
			//do nothing
		}

		#endregion

        public WizardAppearancePage()
        {
            
        }
	}
}
