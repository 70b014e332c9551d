/*
 * Builds the report's smart panels as WizardGroups tied to the report component's site. Each step
 * wraps one page for the given ReportDesigner, with titles and an icon taken from resources. The
 * main panel holds all report pages in one group. The other builders return a group with one
 * section's page, or with the three detail pages for a single report parameter. Each call creates
 * new groups and pages.
 */
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal static class ReportSmartPanelBuilder
	{
		#region Main SmartPanel
		/// <summary>
		/// Steps appear in the order they are added. General comes first, then the group is handed
		/// to the report's DocumentMap through AddStep, then Appearance, Parameters, Resources,
		/// References, Data Output and Themes follow. Moving the AddStep call changes where
		/// anything it adds falls relative to the other steps.
		/// </summary>
		public static WizardGroup BuildMainSmartPanel(ReportDesigner report)
		{
			WizardGroup wizard = new WizardGroup(null, null, report.Component.Site);
			wizard.Steps.Add(new WizardStep(wizard, new ReportGeneralPage(report),
				ReportSmartPanel.ReportSmartPanelGeneralPageTitle,
				ReportSmartPanel.ReportSmartPanelGeneralTitle,
				CommonResources.ReportSmartPanelGeneralIconSmall));

			report.DocumentMap.AddStep(wizard);

			wizard.Steps.Add(new WizardStep(wizard, new ReportAppearancePage(report),
				ReportSmartPanel.ReportSmartPanelAppearancePageTitle,
				ReportSmartPanel.ReportSmartPanelAppearanceTitle,
				ReportSmartPanel.Appearance_16));

			wizard.Steps.Add(new WizardStep(wizard, new ReportParametersListPage(report),
				ReportSmartPanel.ReportSmartPanelParametersPageTitle,
				ReportSmartPanel.ReportSmartPanelParametersTitle,
				CommonResources.ReportSmartPanelParametersIconSmall));

			wizard.Steps.Add(new WizardStep(wizard, new ReportResourcesPage(report),
				ReportSmartPanel.ReportSmartPanelResourcesPageTitle,
				ReportSmartPanel.ReportSmartPanelResourcesTitle,
				CommonResources.ReportSmartPanelResourcesIconSmall));

			wizard.Steps.Add(new WizardStep(wizard, new ReportReferencesPage(report),
				ReportSmartPanel.ReportSmartPanelReferencesPageTitle,
				ReportSmartPanel.ReportSmartPanelReferencesTitle,
				ReportSmartPanel.References_16));

			wizard.Steps.Add(new WizardStep(wizard, new ReportDataOutputPage(report),
				ReportSmartPanel.ReportSmartPanelDataOutputPageTitle,
				ReportSmartPanel.ReportSmartPanelDataOutputTitle,
				ReportSmartPanel.Data_Output_16));

			// The Themes step reuses the Resources icon from CommonResources rather than an icon
			// of its own.
			wizard.Steps.Add(new WizardStep(wizard, new ReportThemesListPage(report),
				ReportSmartPanel.ReportSmartPanelThemePageTitle,
				ReportSmartPanel.ReportSmartPanelThemeTitle,
				CommonResources.ReportSmartPanelResourcesIconSmall));

			return wizard;
		}
		#endregion

		#region Parameters
		public static WizardGroup BuildReportParametersSmartPanel(ReportDesigner report)
		{
			// Delegates with a null selectedParameter, so both overloads build the same one-step
			// panel.
			return BuildReportParametersSmartPanel(report, null);
		}
		/// <summary>
		/// selectedParameter goes straight to the list page constructor, and null is accepted, as
		/// the overload above shows.
		/// </summary>
		public static WizardGroup BuildReportParametersSmartPanel(ReportDesigner report, GrapeCity.QuaveRen.PageReportModel.ReportParameter selectedParameter)
		{
			WizardGroup wizard = new WizardGroup(null, null, report.Component.Site);

			wizard.Steps.Add(new WizardStep(wizard, new ReportParametersListPage(report, selectedParameter),
				ReportSmartPanel.ReportSmartPanelParametersPageTitle,
				ReportSmartPanel.ReportSmartPanelParametersTitle,
				CommonResources.ReportSmartPanelParametersIconSmall));

			return wizard;
		}

		/// <summary>
		/// All three steps receive the same parameters list page along with the designer. Unlike
		/// the other builders, each step here passes only a page title and an icon, with no second
		/// title.
		/// </summary>
		public static WizardGroup BuildReportParameterChildSmartPanel(ReportParametersListPage parametersList, ReportDesigner report)
		{
			WizardGroup wizard = new WizardGroup(null, null, report.Component.Site);

			wizard.Steps.Add(new WizardStep(wizard, new ReportParametersGeneralPage(parametersList, report),
				ReportSmartPanel.ReportSmartPanelParametersGeneralPageTitle,
				ReportSmartPanel.General_16));

			wizard.Steps.Add(new WizardStep(wizard, new ReportParametersValidValuesPage(parametersList, report),
				ReportSmartPanel.ReportSmartPanelParametersValidValuesPageTitle,
				ReportSmartPanel.Data_Output_16));

			wizard.Steps.Add(new WizardStep(wizard, new ReportParametersDefaultValuesPage(parametersList, report),
				ReportSmartPanel.ReportSmartPanelParametersDefaultValuesPageTitle,
				CommonResources.ReportSmartPanelParametersIconSmall));

			return wizard;
		}
		#endregion

		#region Resources
		/// <summary>
		/// Uses the same page, titles and icon as the Resources step of the main panel, but in a
		/// group of its own.
		/// </summary>
		public static WizardGroup BuildReportResourcesSmartPanel(ReportDesigner report)
		{
			WizardGroup wizard = new WizardGroup(null, null, report.Component.Site);

			wizard.Steps.Add(new WizardStep(wizard, new ReportResourcesPage(report),
				ReportSmartPanel.ReportSmartPanelResourcesPageTitle,
				ReportSmartPanel.ReportSmartPanelResourcesTitle,
				CommonResources.ReportSmartPanelResourcesIconSmall));

			return wizard;
		}
		#endregion

		#region References
		/// <summary>
		/// Mirrors the References step of the main panel as a single-step group.
		/// </summary>
		public static WizardGroup BuildReportReferencesSmartPanel(ReportDesigner report)
		{
			WizardGroup wizard = new WizardGroup(null, null, report.Component.Site);

			wizard.Steps.Add(new WizardStep(wizard, new ReportReferencesPage(report),
				ReportSmartPanel.ReportSmartPanelReferencesPageTitle,
				ReportSmartPanel.ReportSmartPanelReferencesTitle,
				ReportSmartPanel.References_16));

			return wizard;
		}
		#endregion

		#region Themes
		/// <summary>
		/// Mirrors the Themes step of the main panel, including the borrowed Resources icon, as a
		/// single-step group.
		/// </summary>
		public static WizardGroup BuildReportThemesSmartPanel(ReportDesigner report)
		{
			WizardGroup wizard = new WizardGroup(null, null, report.Component.Site);

			wizard.Steps.Add(new WizardStep(wizard, new ReportThemesListPage(report),
				ReportSmartPanel.ReportSmartPanelThemePageTitle,
				ReportSmartPanel.ReportSmartPanelThemeTitle,
				CommonResources.ReportSmartPanelResourcesIconSmall));

			return wizard;
		}
		#endregion
	}
}
