/*
 * Assembles smart panel wizard groups for a matrix designer, each built the same way. Each builder
 * creates a WizardGroup tied to the matrix report item's site, then adds WizardStep entries that
 * pair a page with title resources and an icon resource. The main panel covers the whole matrix,
 * while the narrower builders hold the page for row groups, column groups or filters. The row and
 * column group builders take an owner page and pass it to every group page they create, so all of
 * those pages share it.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	internal static class MatrixSmartPanelBuilder
	{
		/// <summary>
		/// Builds seven steps in a fixed order: general, visibility, navigation, filters, row
		/// groups, column groups and data output. Each step here gets two string resources besides
		/// its icon, unlike the other builders, which pass one.
		/// </summary>
		public static WizardGroup BuildMainSmartPanel(MatrixDesigner matrixDesigner)
		{
			// The group is created first because each step is constructed with a reference to it.
			// Every builder passes the same two null arguments.
			var wg = new WizardGroup(null, null, matrixDesigner.ReportItem.Site);
			wg.Steps.Add(new WizardStep(wg, new MatrixGeneralPage(matrixDesigner), MatrixSmartPanel.MatrixGeneralPageTitle, MatrixSmartPanel.MatrixGeneralPageTitleName, MatrixSmartPanel.General_16));
			wg.Steps.Add(new WizardStep(wg, new MatrixVisibilityPage(matrixDesigner), MatrixSmartPanel.MatrixVisibilityPageTitle, MatrixSmartPanel.MatrixVisibilityPageTitleName, MatrixSmartPanel.Visibility_16));
			wg.Steps.Add(new WizardStep(wg, new MatrixNavigationPage(matrixDesigner), MatrixSmartPanel.MatrixNavigationPageTitle, MatrixSmartPanel.MatrixNavigationPageTitleName, MatrixSmartPanel.Navigation_16));
			wg.Steps.Add(new WizardStep(wg, new MatrixFilterPage(matrixDesigner), MatrixSmartPanel.MatrixFilterPageTitle, MatrixSmartPanel.MatrixFilterPageTitleName, MatrixSmartPanel.Filters_16));
			wg.Steps.Add(new WizardStep(wg, new MatrixRowGroupsListPage(matrixDesigner), MatrixSmartPanel.MatrixRowGroupsPageTitle, MatrixSmartPanel.MatrixRowGroupsPageTitleName, MatrixSmartPanel.Row_Groups_16));
			wg.Steps.Add(new WizardStep(wg, new MatrixColumnGroupsListPage(matrixDesigner), MatrixSmartPanel.MatrixColumnGroupsPageTitle, MatrixSmartPanel.MatrixColumnGroupsPageTitleName, MatrixSmartPanel.Column_Groups_16));
			wg.Steps.Add(new WizardStep(wg, new MatrixDataOutputPage(matrixDesigner), MatrixSmartPanel.MatrixDataOutputPageTitle, MatrixSmartPanel.MatrixDataOutputPageTitleName, MatrixSmartPanel.Data_Output_16));
			return wg;
		}

		/// <summary>
		/// Single-step panel whose list page is constructed with selectedGroupIndex. The main panel
		/// builds the same page type without an index.
		/// </summary>
		public static WizardGroup BuildRowGroupingSmartPanel(MatrixDesigner matrixDesigner, int selectedGroupIndex)
		{
			var wg = new WizardGroup(null, null, matrixDesigner.ReportItem.Site);
			wg.Steps.Add(new WizardStep(wg, new MatrixRowGroupsListPage(matrixDesigner, selectedGroupIndex), MatrixSmartPanel.MatrixRowGroupsPageTitle, MatrixSmartPanel.Row_Groups_16));
			return wg;
		}

		/// <summary>
		/// Mirrors the row grouping builder for column groups and forwards selectedGroupIndex to
		/// the column group list page.
		/// </summary>
		public static WizardGroup BuildColumnGroupingSmartPanel(MatrixDesigner matrixDesigner, int selectedGroupIndex)
		{
			var wg = new WizardGroup(null, null, matrixDesigner.ReportItem.Site);
			wg.Steps.Add(new WizardStep(wg, new MatrixColumnGroupsListPage(matrixDesigner, selectedGroupIndex), MatrixSmartPanel.MatrixColumnGroupsPageTitle, MatrixSmartPanel.Column_Groups_16));
			return wg;
		}

		/// <summary>
		/// Single filter step using the same page type as the fourth step of the main panel.
		/// </summary>
		public static WizardGroup BuildFiltersSmartPanel(MatrixDesigner matrixDesigner)
		{
			var wg = new WizardGroup(null, null, matrixDesigner.ReportItem.Site);
			wg.Steps.Add(new WizardStep(wg, new MatrixFilterPage(matrixDesigner), MatrixSmartPanel.MatrixFilterPageTitle, MatrixSmartPanel.Filters_16));
			return wg;
		}

		/// <summary>
		/// Six steps for one row group, each page built with the same owner. The filters, sorting,
		/// data output and layout icons come from CommonSmartPanel rather than MatrixSmartPanel.
		/// </summary>
		public static WizardGroup BuildRowGroupsSmartPanel(MatrixDesigner matrixDesigner, MatrixGroupsPageBase owner)
		{
			var wg = new WizardGroup(null, null, matrixDesigner.ReportItem.Site);
			wg.Steps.Add(new WizardStep(wg, new MatrixGroupsGeneralPage(matrixDesigner, owner), MatrixSmartPanel.MatrixRowGroupsGeneralPageTitle, MatrixSmartPanel.Row_Groups_16));
			wg.Steps.Add(new WizardStep(wg, new MatrixGroupsFiltersPage(matrixDesigner, owner), MatrixSmartPanel.MatrixRowGroupsFiltersPageTitle, CommonSmartPanel.Filters_16));
			wg.Steps.Add(new WizardStep(wg, new MatrixGroupsSortingPage(matrixDesigner, owner), MatrixSmartPanel.MatrixRowGroupsSortingPageTitle, CommonSmartPanel.Sorting_16));
			wg.Steps.Add(new WizardStep(wg, new MatrixGroupsVisibilityPage(matrixDesigner, owner), MatrixSmartPanel.MatrixRowGroupsVisibilityPageTitle, MatrixSmartPanel.Row_Groups_Visibility_16));
			wg.Steps.Add(new WizardStep(wg, new MatrixGroupsDataOutputPage(matrixDesigner, owner), MatrixSmartPanel.MatrixRowGroupsDataOutputPageTitle, CommonSmartPanel.Data_Output_16));
			// The layout step exists only in the row group panel, and it reuses the data output
			// icon.
			wg.Steps.Add(new WizardStep(wg, new MatrixGroupsLayoutPage(matrixDesigner, owner), MatrixSmartPanel.MatrixRowGroupsLayoutPageTitle, CommonSmartPanel.Data_Output_16));
			return wg;
		}

		/// <summary>
		/// Same as the row group panel without the layout step, giving five steps with
		/// column-specific titles and icons.
		/// </summary>
		public static WizardGroup BuildColumnGroupsSmartPanel(MatrixDesigner matrixDesigner, MatrixGroupsPageBase owner)
		{
			var wg = new WizardGroup(null, null, matrixDesigner.ReportItem.Site);
			wg.Steps.Add(new WizardStep(wg, new MatrixGroupsGeneralPage(matrixDesigner, owner), MatrixSmartPanel.MatrixColumnGroupsGeneralPageTitle, MatrixSmartPanel.Column_Groups_16));
			wg.Steps.Add(new WizardStep(wg, new MatrixGroupsFiltersPage(matrixDesigner, owner), MatrixSmartPanel.MatrixColumnGroupsFiltersPageTitle, CommonSmartPanel.Filters_16));
			wg.Steps.Add(new WizardStep(wg, new MatrixGroupsSortingPage(matrixDesigner, owner), MatrixSmartPanel.MatrixColumnGroupsSortingPageTitle, CommonSmartPanel.Sorting_16));
			wg.Steps.Add(new WizardStep(wg, new MatrixGroupsVisibilityPage(matrixDesigner, owner), MatrixSmartPanel.MatrixColumnGroupsVisibilityPageTitle, MatrixSmartPanel.Column_Groups_Visibility_16));
			wg.Steps.Add(new WizardStep(wg, new MatrixGroupsDataOutputPage(matrixDesigner, owner), MatrixSmartPanel.MatrixColumnGroupsDataOutputPageTitle, CommonSmartPanel.Data_Output_16));
			return wg;
		}
	}
}
