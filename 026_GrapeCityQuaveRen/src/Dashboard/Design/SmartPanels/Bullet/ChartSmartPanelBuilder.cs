/*
 * Assembles the wizard navigators for the bullet chart smart panel. Both navigators get their
 * services from the site of the designer's report item. The home wizard adds eight pages in a
 * fixed order, from General through Data Output. The range wizard holds just the ranges page.
 */
namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Bullet
{
	using System;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
	using GrapeCity.QuaveRen.Design.Resources.Dashboard;

	internal static class ChartSmartPanelBuilder
	{
		public static IWizardNavigator CreateHomePageWizard(BulletChartDesigner designer)
		{
			IServiceProvider serviceProvider = designer.ReportItem.Site;
			// A navigator is created with null first arguments. Each call builds new page
			// instances bound to the given designer.
			IWizardNavigator navigator = WizardStep.CreateaWizardNavigator(null, null, serviceProvider);

			navigator.Steps.Add(new WizardStep(navigator, new ChartGeneralPage(designer), Resources.BulletChartSmartPanelGeneralPageTitle, Resources.BulletChartSmartPanelGeneralTitle, Resources.General_16));
			navigator.Steps.Add(new WizardStep(navigator, new ChartDataPage(designer), Resources.BulletChartSmartPanelDataPageTitle, Resources.BulletChartSmartPanelDataTitle, Resources.Data_16));
			navigator.Steps.Add(new WizardStep(navigator, new ChartAppearancePage(designer), Resources.BulletChartSmartPanelAppearancePageTitle, Resources.BulletChartSmartPanelAppearanceTitle, Resources.Appearance_16));
			navigator.Steps.Add(new WizardStep(navigator, new ChartRangesPage(designer), Resources.BulletChartSmartPanelRangesPageTitle, Resources.BulletChartSmartPanelRangesTitle, Resources.Range_16));
			navigator.Steps.Add(new WizardStep(navigator, new ChartLabelsPage(designer), Resources.BulletChartSmartPanelLabelsPageTitle, Resources.BulletChartSmartPanelLabelsTitle, Resources.Labels_16));
			navigator.Steps.Add(new WizardStep(navigator, new ChartNavigationPage(designer), Resources.BulletChartSmartPanelNavigationPageTitle, Resources.BulletChartSmartPanelNavigationTitle, Resources.Navigation_16));
			navigator.Steps.Add(new WizardStep(navigator, new ChartVisibilityPage(designer), Resources.BulletChartSmartPanelVisibilityPageTitle, Resources.BulletChartSmartPanelVisibilityTitle, Resources.Visibility_16));
			navigator.Steps.Add(new WizardStep(navigator, new ChartDataOutputPage(designer), Resources.BulletChartSmartPanelDataOutputPageTitle, Resources.BulletChartSmartPanelDataOutputTitle, Resources.Data_Output_16));

			return navigator;
		}

		/// <summary>
		/// Used for range editing alone, it reuses the same ranges page type and titles as the home
		/// wizard's ranges step.
		/// </summary>
		public static IWizardNavigator CreateEditRangeWizard(BulletChartDesigner designer)
		{
			IServiceProvider serviceProvider = designer.ReportItem.Site;
			IWizardNavigator navigator = WizardStep.CreateaWizardNavigator(null, null, serviceProvider);

			navigator.Steps.Add(new WizardStep(navigator, new ChartRangesPage(designer), Resources.BulletChartSmartPanelRangesPageTitle, Resources.BulletChartSmartPanelRangesTitle, Resources.Range_16));

			return navigator;
		}
	}
}
