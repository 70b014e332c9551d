/*
 * Assembles the wizard groups shown in the report smart panel. Each public Build method starts a
 * new WizardGroup on the report component's site and adds one or more WizardStep pages. Each step
 * pairs a page object with resource titles and an icon. Private extension methods each append one
 * page and return the same group, so calls can be chained, and the order of the calls is the order
 * of the steps. The main panel chains every report page, while the other builders produce panels
 * with a single page or the three pages for one parameter.
 */
using DesignerActionUI = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal static class ReportSmartPanelBuilder
	{
		/// <summary>
		/// A static constructor runs before the first use of any builder, so the resource classes
		/// are injected before any step reads their titles or icons.
		/// </summary>
		static ReportSmartPanelBuilder()
		{
			EmbeddedResourceManager.InjectTo(new[] { typeof(ReportSmartPanel), typeof(CommonSmartPanel) });
		}

		public static DesignerActionUI.WizardGroup BuildMainSmartPanel(ReportDesigner designer)
		{
			// The General step is added directly and then registered with the designer's document
			// map. The map receives the group while it holds only this step, before the remaining
			// pages are chained on.
			var wizard = new DesignerActionUI.WizardGroup(null, null, designer.Component.Site);
			wizard.Steps.Add(new DesignerActionUI.WizardStep(wizard, new ReportGeneralPage(designer), ReportSmartPanel.ReportSmartPanelGeneralPageTitle, ReportSmartPanel.ReportSmartPanelGeneralTitle, CommonResources.ReportSmartPanelGeneralIconSmall));
			designer.DocumentMap.AddStep(wizard);

			wizard = wizard.AddReportAppearancePage(designer);
			wizard = wizard.AddReportParametersPage(designer, null);
			// The slicers page appears only when the designer has slicers enabled. With slicers
			// disabled, Parameters is followed directly by Resources. The main panel passes no
			// preselected parameter or slicer.
			if (designer.SlicersEnabled) wizard = wizard.AddReportSlicersPage(designer, null);

			// This fixes the tail order of the main panel as Resources, References, Data Output,
			// then Themes.
			return wizard.AddReportResourcesPage(designer)
						 .AddReportReferencesPage(designer)
						 .AddReportDataOutputPage(designer)
						 .AddReportThemesSmartPanel(designer);
		}

		private static DesignerActionUI.WizardGroup AddReportAppearancePage(
			this DesignerActionUI.WizardGroup group,
			ReportDesigner report)
		{
			return group.Add(new DesignerActionUI.WizardStep(group,
				new ReportAppearancePage(report),
				ReportSmartPanel.ReportSmartPanelAppearancePageTitle,
				ReportSmartPanel.ReportSmartPanelAppearanceTitle,
				ReportSmartPanel.Appearance_16));
		}

		private static DesignerActionUI.WizardGroup AddReportDataOutputPage(
			this DesignerActionUI.WizardGroup group,
			ReportDesigner report)
		{
			return group.Add(new DesignerActionUI.WizardStep(group,
				new ReportDataOutputPage(report),
				ReportSmartPanel.ReportSmartPanelDataOutputPageTitle,
				ReportSmartPanel.ReportSmartPanelDataOutputTitle,
				ReportSmartPanel.Data_Output_16));
		}

		private static DesignerActionUI.WizardGroup AddReportSlicersPage(
			this DesignerActionUI.WizardGroup wizard,
			ReportDesigner report, ReportSlicer selectedSlicer)
		{
			return wizard.Add(new DesignerActionUI.WizardStep(wizard,
				new ReportSlicersPage(report, selectedSlicer),
				ReportSmartPanel.ReportSmartPanelSlicersPageTitle,
				ReportSmartPanel.ReportSmartPanelSlicersTitle,
				CommonResources.ReportSmartPanelSlicersIconSmall));
		}

		public static DesignerActionUI.WizardGroup BuildReportParametersSmartPanel(ReportDesigner report)
		{
			// This overload opens the parameters list with no parameter preselected.
			return BuildReportParametersSmartPanel(report, null);
		}
		public static DesignerActionUI.WizardGroup BuildReportSlicersSmartPanel(ReportDesigner report, ReportSlicer selectedSlicer = null)
		{
			// A selectedSlicer of null opens the slicers page with no slicer chosen, the same
			// state as in the main panel.
			return (new DesignerActionUI.WizardGroup(null, null, report.Component.Site)).AddReportSlicersPage(report, selectedSlicer);
		}

		public static DesignerActionUI.WizardGroup BuildReportParametersSmartPanel(ReportDesigner report, ReportParameter selectedParameter)
		{
			return (new DesignerActionUI.WizardGroup(null, null, report.Component.Site)).AddReportParametersPage(report, selectedParameter);
		}

		private static DesignerActionUI.WizardGroup AddReportParametersPage(
			this DesignerActionUI.WizardGroup group,
			ReportDesigner report, ReportParameter selectedParameter)
		{
			return group.Add(new DesignerActionUI.WizardStep(group,
				new ReportParametersListPage(report, selectedParameter),
				ReportSmartPanel.ReportSmartPanelParametersPageTitle,
				ReportSmartPanel.ReportSmartPanelParametersTitle,
				CommonResources.ReportSmartPanelParametersIconSmall));
		}

		/// <summary>
		/// Builds the General, Valid Values and Default Values steps for one parameter. All three
		/// receive the same parameters list page, which lets them share that list page. These steps
		/// use the step constructor that takes a single title.
		/// </summary>
		public static DesignerActionUI.WizardGroup BuildReportParameterChildSmartPanel(
			ReportParametersListPage parametersList,
			ReportDesigner report)
		{
			var wizard = new DesignerActionUI.WizardGroup(null, null, report.Component.Site);
			wizard.Steps.Add(new DesignerActionUI.WizardStep(wizard,
				new ReportParameterGeneralPage(parametersList, report),
				ReportSmartPanel.ReportSmartPanelParametersGeneralPageTitle,
				ReportSmartPanel.General_16));

			wizard.Steps.Add(new DesignerActionUI.WizardStep(wizard,
				new ReportParametersValidValuesPage(parametersList, report),
				ReportSmartPanel.ReportSmartPanelParametersValidValuesPageTitle,
				ReportSmartPanel.Data_Output_16));
			wizard.Steps.Add(new DesignerActionUI.WizardStep(wizard,
				new ReportParametersDefaultValuesPage(parametersList, report),
				ReportSmartPanel.ReportSmartPanelParametersDefaultValuesPageTitle,
				CommonResources.ReportSmartPanelParametersIconSmall));
			return wizard;
		}

		public static DesignerActionUI.WizardGroup BuildReportResourcesSmartPanel(ReportDesigner report)
		{
			return new DesignerActionUI.WizardGroup(null, null, report.Component.Site).AddReportResourcesPage(report);
		}

		private static DesignerActionUI.WizardGroup AddReportResourcesPage(
			this DesignerActionUI.WizardGroup group,
			ReportDesigner report)
		{
			return group.Add(new DesignerActionUI.WizardStep(group,
				new ReportResourcesPage(report),
				ReportSmartPanel.ReportSmartPanelResourcesPageTitle,
				ReportSmartPanel.ReportSmartPanelResourcesTitle,
				CommonResources.ReportSmartPanelResourcesIconSmall));
		}

		/// <summary>
		/// This appends to the existing group rather than copying it. Returning the same instance
		/// is what lets the chained Add calls accumulate their steps in one group.
		/// </summary>
		private static DesignerActionUI.WizardGroup Add(
			this DesignerActionUI.WizardGroup group,
			DesignerActionUI.WizardStep step)
		{
			group.Steps.Add(step);
			return group;
		}

		public static DesignerActionUI.WizardGroup BuildReportReferencesSmartPanel(ReportDesigner report)
		{
			return (new DesignerActionUI.WizardGroup(null, null, report.Component.Site)).AddReportReferencesPage(report);
		}

		private static DesignerActionUI.WizardGroup AddReportReferencesPage(
			this DesignerActionUI.WizardGroup group,
			ReportDesigner report)
		{
			return group.Add(new DesignerActionUI.WizardStep(group,
				new ReportReferencesPage(report),
				ReportSmartPanel.ReportSmartPanelReferencesPageTitle,
				ReportSmartPanel.ReportSmartPanelReferencesTitle,
				ReportSmartPanel.References_16));
		}

		public static DesignerActionUI.WizardGroup BuildReportThemesSmartPanel(ReportDesigner report)
		{
			return new DesignerActionUI.WizardGroup(null, null, report.Component.Site).AddReportThemesSmartPanel(report);
		}

		private static DesignerActionUI.WizardGroup AddReportThemesSmartPanel(
			this DesignerActionUI.WizardGroup group,
			ReportDesigner report)
		{
			return group.Add(new DesignerActionUI.WizardStep(group,
				new ReportThemesListPage(report),
				ReportSmartPanel.ReportSmartPanelThemePageTitle,
				ReportSmartPanel.ReportSmartPanelThemeTitle,
				CommonResources.ReportSmartPanelResourcesIconSmall));
		}
	}
}
