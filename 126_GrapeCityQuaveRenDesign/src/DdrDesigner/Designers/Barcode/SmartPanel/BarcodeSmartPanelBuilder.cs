/*
 * Assembles the home-page wizard of the barcode smart panel from seven steps. Each step holds a
 * page bound to the same designer, with titles and an icon taken from the BarcodeSmartPanel
 * resources. The static constructor prepares those resources once, before the builder's method
 * first runs, and callers navigate the returned group.
 */
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Extensibility.Design;
using GrapeCity.QuaveRen.Extensibility.Document;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal static class BarcodeSmartPanelBuilder
	{
		static BarcodeSmartPanelBuilder()
		{
			// Runs once per application domain before CreateHomePageWizard first executes, so
			// every resource lookup below follows this injection.
			EmbeddedResourceManager.InjectTo(typeof(BarcodeSmartPanel));
		}

		public static IWizardNavigator CreateHomePageWizard(BarcodeDesigner designer)
		{
			// The report item's site is the context handed to the wizard group.
			var ctx = designer.ReportItem.Site;

			WizardGroup wizardGroup = new WizardGroup(null, null, ctx);

			// Options
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new BarcodeGeneralPage(designer), 
				BarcodeSmartPanel.BarcodeSmartPanelGeneralPageTitle, BarcodeSmartPanel.BarcodeSmartPanelGeneralTitle, BarcodeSmartPanel.General_16));
			// The symbology page is listed with the Settings titles and icon rather than a
			// Symbology resource.
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new BarcodeSymbologyPage(designer), 
				BarcodeSmartPanel.BarcodeSmartPanelSettingsPageTitle, BarcodeSmartPanel.BarcodeSmartPanelSettingsTitle, BarcodeSmartPanel.Settings_16));
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new BarcodeAppearancePage(designer), 
				BarcodeSmartPanel.BarcodeSmartPanelAppearancePageTitle, BarcodeSmartPanel.BarcodeSmartPanelAppearanceTitle, BarcodeSmartPanel.Appearance_16));
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new BarcodeFormatPage(designer), 
				BarcodeSmartPanel.BarcodeSmartPanelFormatPageTitle, BarcodeSmartPanel.BarcodeSmartPanelFormatTitle, BarcodeSmartPanel.Format_16));
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new BarcodeVisibilityPage(designer), 
				BarcodeSmartPanel.BarcodeSmartPanelVisibilityPageTitle, BarcodeSmartPanel.BarcodeSmartPanelVisibilityTitle, BarcodeSmartPanel.Visibility_16));
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new BarcodeNavigationPage(designer), 
				BarcodeSmartPanel.BarcodeSmartPanelNavigationPageTitle, BarcodeSmartPanel.BarcodeSmartPanelNavigationTitle, BarcodeSmartPanel.Navigation_16));
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, new BarcodeDataOutputPage(designer), 
				BarcodeSmartPanel.BarcodeSmartPanelDataOutputPageTitle, BarcodeSmartPanel.BarcodeSmartPanelDataOutputTitle, BarcodeSmartPanel.DataOutput_16));

			// Returned as IWizardNavigator, so callers see only the navigation interface of the
			// group holding all seven steps.
			return wizardGroup;
		}
	}
}
