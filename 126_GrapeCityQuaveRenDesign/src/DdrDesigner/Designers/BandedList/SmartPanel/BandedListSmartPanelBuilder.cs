/*
 * Assembles the wizard groups shown as the banded list's smart panels. Each Build method creates a
 * WizardGroup sited on the designer's report item and adds one WizardStep per page, and the steps
 * appear in the order they are added. The main panel and the per-group child panel each hold six
 * pages. The groups, filters and band-action panels each hold a single page. The static
 * constructor runs before any Build method and passes both resource types to
 * EmbeddedResourceManager.InjectTo.
 */
using GrapeCity.QuaveRen.Design.Annotations;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Tools;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
	[ResourcesId(typeof(BandedListSmartPanel), "BandedListSmartPanel")]
	[ResourcesId(typeof(CommonSmartPanel), "CommonSmartPanel")]
	internal static class BandedListSmartPanelBuilder
	{
		/// <summary>
		/// The runtime runs this once, before the first call to any Build method, so the resource
		/// injection always happens before the steps read their titles and icons.
		/// </summary>
		static BandedListSmartPanelBuilder()
		{
			EmbeddedResourceManager.InjectTo(typeof(BandedListSmartPanel), typeof(CommonSmartPanel));
		}

		/// <summary>
		/// Builds the full panel with six steps in this order: general, visibility, navigation,
		/// groups, filters and data output. The filters and data output icons come from
		/// CommonSmartPanel; the other four icons come from BandedListSmartPanel.
		/// </summary>
		public static WizardGroup BuildMainSmartPanel(BandedListDesigner bandedListDesigner)
		{
			// The group gets null for its first two arguments, and its site is taken from the
			// designer's report item; every Build method in this class starts the same way.
			var wizardGroup = new WizardGroup(null, null, bandedListDesigner.ReportItem.Site);

			// Each page is constructed here, so all six page constructors run when the panel is
			// built, not when a step is opened. The WizardStep arguments are the group, the page,
			// the page title, the title and the icon.
			wizardGroup.Steps.Add(new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardStep(wizardGroup, new BandedListGeneralPage(bandedListDesigner), BandedListSmartPanel.BandedListSmartPanelGeneralPageTitle, BandedListSmartPanel.BandedListSmartPanelGeneralTitle, BandedListSmartPanel.General_16));
			wizardGroup.Steps.Add(new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardStep(wizardGroup, new BandedListVisibilityPage(bandedListDesigner), BandedListSmartPanel.BandedListSmartPanelVisibilityPageTitle, BandedListSmartPanel.BandedListSmartPanelVisibilityTitle, BandedListSmartPanel.Visibility_16));
			wizardGroup.Steps.Add(new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardStep(wizardGroup, new BandedListNavigationPage(bandedListDesigner), BandedListSmartPanel.BandedListSmartPanelNavigationPageTitle, BandedListSmartPanel.BandedListSmartPanelNavigationTitle, BandedListSmartPanel.Navigation_16));
			wizardGroup.Steps.Add(new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardStep(wizardGroup, new BandedListGroupsListPage(bandedListDesigner), BandedListSmartPanel.BandedListSmartPanelGroupsPageTitle, BandedListSmartPanel.BandedListSmartPanelGroupsTitle, BandedListSmartPanel.Groups_16));
			wizardGroup.Steps.Add(new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardStep(wizardGroup, new BandedListFiltersPage(bandedListDesigner), BandedListSmartPanel.BandedListSmartPanelFiltersPageTitle, BandedListSmartPanel.BandedListSmartPanelFiltersTitle, CommonSmartPanel.Filters_16));
			wizardGroup.Steps.Add(new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardStep(wizardGroup, new BandedListDataOutputPage(bandedListDesigner), BandedListSmartPanel.BandedListSmartPanelDataOutputPageTitle, BandedListSmartPanel.BandedListSmartPanelDataOutputTitle, CommonSmartPanel.Data_Output_16));

			return wizardGroup;
		}

		/// <summary>
		/// Builds a one-step panel holding only the groups list page, with selectedGroupIndex
		/// passed through to that page.
		/// </summary>
		public static WizardGroup BuildBandedListGroupsSmartPanel(BandedListDesigner bandedListDesigner, int selectedGroupIndex)
		{
			var wizardGroup = new WizardGroup(null, null, bandedListDesigner.ReportItem.Site);

			wizardGroup.Steps.Add(new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardStep(wizardGroup, new BandedListGroupsListPage(bandedListDesigner, selectedGroupIndex), BandedListSmartPanel.BandedListSmartPanelGroupsPageTitle, BandedListSmartPanel.BandedListSmartPanelGroupsTitle, BandedListSmartPanel.Groups_16));

			return wizardGroup;
		}

		/// <summary>
		/// Builds the panel for one group. Each of its six pages receives the owner page along with
		/// the designer.
		/// </summary>
		public static WizardGroup BuildBandedListGroupsChildSmartPanel(BandedListDesigner bandedListDesigner, BandedListGroupsPageBase owner)
		{
			var wizardGroup = new WizardGroup(null, null, bandedListDesigner.ReportItem.Site);

			// These steps use the shorter WizardStep form, with a page title and an icon but no
			// separate title.
			wizardGroup.Steps.Add(new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardStep(wizardGroup, new BandedListGroupsGeneralPage(bandedListDesigner, owner), BandedListSmartPanel.BandedListSmartPanelGroupsGeneralPageTitle, BandedListSmartPanel.Groups_16));
			wizardGroup.Steps.Add(new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardStep(wizardGroup, new BandedListGroupsFiltersPage(bandedListDesigner, owner), BandedListSmartPanel.BandedListSmartPanelGroupsFiltersPageTitle, CommonSmartPanel.Filters_16));
			wizardGroup.Steps.Add(new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardStep(wizardGroup, new BandedListGroupsSortingPage(bandedListDesigner, owner), BandedListSmartPanel.BandedListSmartPanelGroupsSortingPageTitle, CommonSmartPanel.Sorting_16));
			wizardGroup.Steps.Add(new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardStep(wizardGroup, new BandedListGroupsVisibilityPage(bandedListDesigner, owner), BandedListSmartPanel.BandedListSmartPanelGroupsVisibilityPageTitle, BandedListSmartPanel.Groups_Visibility_16));
			wizardGroup.Steps.Add(new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardStep(wizardGroup, new BandedListGroupsDataOutputPage(bandedListDesigner, owner), BandedListSmartPanel.BandedListSmartPanelGroupsDataOutputPageTitle, CommonSmartPanel.Data_Output_16));
			wizardGroup.Steps.Add(new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardStep(wizardGroup, new BandedListGroupsLayoutPage(bandedListDesigner, owner), BandedListSmartPanel.BandedListSmartPanelGroupsLayoutPageTitle, CommonSmartPanel.Data_Output_16));

			return wizardGroup;
		}

		/// <summary>
		/// Builds a one-step panel with the same filters page, titles and icon as the fifth step of
		/// the main panel.
		/// </summary>
		public static WizardGroup BuildBandedListFiltersSmartPanel(BandedListDesigner bandedListDesigner)
		{
			var wizardGroup = new WizardGroup(null, null, bandedListDesigner.ReportItem.Site);

			wizardGroup.Steps.Add(new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardStep(wizardGroup, new BandedListFiltersPage(bandedListDesigner), BandedListSmartPanel.BandedListSmartPanelFiltersPageTitle, BandedListSmartPanel.BandedListSmartPanelFiltersTitle, CommonSmartPanel.Filters_16));

			return wizardGroup;
		}

		/// <summary>
		/// Builds a one-step panel around BandActionPage. That page's constructor throws when no
		/// band is selected, so this method throws in that case as well. The step reuses the
		/// navigation icon.
		/// </summary>
		public static WizardGroup BuildBandActionSmartPanel(BandedListDesigner bandedListDesigner)
		{
			var wizardGroup = new WizardGroup(null, null, bandedListDesigner.ReportItem.Site);

			wizardGroup.Steps.Add(new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.WizardStep(wizardGroup, new BandActionPage(bandedListDesigner), BandedListSmartPanel.BandSmartPanelActionPageTitle, BandedListSmartPanel.BandSmartPanelActionTitle, BandedListSmartPanel.Navigation_16));

			return wizardGroup;
		}
	}
}
