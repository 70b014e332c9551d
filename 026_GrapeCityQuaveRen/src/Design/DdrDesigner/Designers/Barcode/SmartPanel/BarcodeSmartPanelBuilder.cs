/*
 * Assembles the barcode smart panel's home wizard as a WizardGroup of seven steps. The steps are
 * General, Settings (the symbology page), Appearance, Format, Visibility, Navigation and Data
 * Output, shown in the order they are added. Each step wraps one page for the given designer with
 * a page title, a title and a 16-pixel icon from the barcode resources. The service provider is
 * the report item's Site.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.PageReportModel;
using BarcodeResources = GrapeCity.QuaveRen.Design.Resources.BarcodeSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal static class BarcodeSmartPanelBuilder
	{
		/// <summary>
		/// Each call creates new page instances, so two wizards built for the same designer share
		/// no page controls.
		/// </summary>
		public static IWizardNavigator CreateHomePageWizard(BarcodeDesigner designer)
		{
			var serviceProvider = designer.ReportItem.Site;

			var wizard = new WizardGroup(null, null, serviceProvider);
			wizard.Steps.Add(new WizardStep(wizard, new BarcodeGeneralPage(designer),
				BarcodeResources.BarcodeSmartPanelGeneralPageTitle, BarcodeResources.BarcodeSmartPanelGeneralTitle,
				BarcodeResources.General_16));
			// The Settings step hosts BarcodeSymbologyPage, so its title and icon come from the
			// Settings resources.
			wizard.Steps.Add(new WizardStep(wizard, new BarcodeSymbologyPage(designer),
				BarcodeResources.BarcodeSmartPanelSettingsPageTitle, BarcodeResources.BarcodeSmartPanelSettingsTitle,
				BarcodeResources.Settings_16));
			wizard.Steps.Add(new WizardStep(wizard, new BarcodeAppearancePage(designer),
				BarcodeResources.BarcodeSmartPanelAppearancePageTitle, BarcodeResources.BarcodeSmartPanelAppearanceTitle,
				BarcodeResources.Appearance_16));
			wizard.Steps.Add(new WizardStep(wizard, new BarcodeFormatPage(designer),
				BarcodeResources.BarcodeSmartPanelFormatPageTitle, BarcodeResources.BarcodeSmartPanelFormatTitle,
				BarcodeResources.Format_16));
			wizard.Steps.Add(new WizardStep(wizard, new BarcodeVisibilityPage(designer),
				BarcodeResources.BarcodeSmartPanelVisibilityPageTitle, BarcodeResources.BarcodeSmartPanelVisibilityTitle,
				BarcodeResources.Visibility_16));
			wizard.Steps.Add(new WizardStep(wizard, new BarcodeNavigationPage(designer),
				BarcodeResources.BarcodeSmartPanelNavigationPageTitle, BarcodeResources.BarcodeSmartPanelNavigationTitle,
				BarcodeResources.Navigation_16));			
			wizard.Steps.Add(new WizardStep(wizard, new BarcodeDataOutputPage(designer),
				BarcodeResources.BarcodeSmartPanelDataOutputPageTitle, BarcodeResources.BarcodeSmartPanelDataOutputTitle, BarcodeResources.DataOutput_16));
			
			// The group is returned as IWizardNavigator, so callers move between steps through
			// that interface.
			return wizard;
		}
	}
}
