/*
 * Builds the smart-panel wizards that the designer shows for a matrix report item. Each method
 * creates a new WizardGroup tied to the matrix report item's Site. It then appends WizardStep
 * entries, each wrapping a newly constructed page object, and returns the group. Nothing is
 * cached, so every call yields fresh page instances. The main panel covers the whole matrix, three
 * builders open a single page directly, and the row and column group builders produce the pages
 * for editing one group through a shared owner page.
 */
using System.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
    internal static class MatrixSmartPanelBuilder
    {
        /// <summary>
        /// Adds seven steps in a fixed order: general, visibility, navigation, filters, row groups,
        /// column groups and data output. The Steps list keeps the order of the Add calls. Unlike
        /// the single-page builders, each step here gets both a title and a title name before its
        /// icon.
        /// </summary>
        public static WizardGroup BuildMainSmartPanel(MatrixDesigner matrixDesigner)
        {
            // The first two constructor arguments are null, so the only matrix-specific input to
            // the group itself is the report item's Site.
            var wizardGroup = new WizardGroup(null, null, matrixDesigner.ReportItem.Site);

            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixGeneralPage(matrixDesigner), MatrixSmartPanel.MatrixGeneralPageTitle, MatrixSmartPanel.MatrixGeneralPageTitleName,  MatrixSmartPanel.General_16));
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixVisibilityPage(matrixDesigner),  MatrixSmartPanel.MatrixVisibilityPageTitle, MatrixSmartPanel.MatrixVisibilityPageTitleName, MatrixSmartPanel.Visibility_16));
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixNavigationPage(matrixDesigner),  MatrixSmartPanel.MatrixNavigationPageTitle,  MatrixSmartPanel.MatrixNavigationPageTitleName,  MatrixSmartPanel.Navigation_16));
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixFilterPage(matrixDesigner), MatrixSmartPanel.MatrixFilterPageTitle, MatrixSmartPanel.MatrixFilterPageTitleName, MatrixSmartPanel.Filters_16));
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixRowGroupsListPage(matrixDesigner), MatrixSmartPanel.MatrixRowGroupsPageTitle, MatrixSmartPanel.MatrixRowGroupsPageTitleName, MatrixSmartPanel.Row_Groups_16));
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixColumnGroupsListPage(matrixDesigner), MatrixSmartPanel.MatrixColumnGroupsPageTitle, MatrixSmartPanel.MatrixColumnGroupsPageTitleName, MatrixSmartPanel.Column_Groups_16));
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixDataOutputPage(matrixDesigner), MatrixSmartPanel.MatrixDataOutputPageTitle, MatrixSmartPanel.MatrixDataOutputPageTitleName, MatrixSmartPanel.Data_Output_16));

            return wizardGroup;
        }

        /// <summary>
        /// Produces a one-step wizard on the row groups list. selectedGroupIndex goes straight to
        /// the list page without any range check here, whereas the main panel uses the constructor
        /// without an index.
        /// </summary>
        public static WizardGroup BuildRowGroupingSmartPanel(MatrixDesigner matrixDesigner, int selectedGroupIndex)
        {
            var wizardGroup = new WizardGroup(null, null, matrixDesigner.ReportItem.Site);
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixRowGroupsListPage(matrixDesigner, selectedGroupIndex), MatrixSmartPanel.MatrixRowGroupsPageTitle, MatrixSmartPanel.Row_Groups_16));
            return wizardGroup;
        }

        /// <summary>
        /// Mirrors the row version with the column groups list page, title and icon. The index is
        /// again passed through unchecked.
        /// </summary>
        public static WizardGroup BuildColumnGroupingSmartPanel(MatrixDesigner matrixDesigner, int selectedGroupIndex)
        {
            var wizardGroup = new WizardGroup(null, null, matrixDesigner.ReportItem.Site);
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixColumnGroupsListPage(matrixDesigner, selectedGroupIndex), MatrixSmartPanel.MatrixColumnGroupsPageTitle, MatrixSmartPanel.Column_Groups_16));
            return wizardGroup;
        }

        /// <summary>
        /// Uses the same filter page type as the fourth step of the main panel, but as the group's
        /// only step and without a title name.
        /// </summary>
        public static WizardGroup BuildFiltersSmartPanel(MatrixDesigner matrixDesigner)
        {
            var wizardGroup = new WizardGroup(null, null, matrixDesigner.ReportItem.Site);
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixFilterPage(matrixDesigner),  MatrixSmartPanel.MatrixFilterPageTitle,  MatrixSmartPanel.Filters_16));
            return wizardGroup;
        }

        /// <summary>
        /// Every page receives the same designer and the same owner, so all six pages for a group
        /// work from the one owner instance the caller passes in.
        /// </summary>
        public static WizardGroup BuildRowGroupsSmartPanel(MatrixDesigner matrixDesigner, MatrixGroupsPageBase owner)
        {
            var wizardGroup = new WizardGroup(null, null, matrixDesigner.ReportItem.Site);
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixGroupsGeneralPage(matrixDesigner, owner), MatrixSmartPanel.MatrixRowGroupsGeneralPageTitle, MatrixSmartPanel.Row_Groups_16));
            // The filter, sorting and data output icons come from CommonSmartPanel, while the
            // general and visibility icons come from MatrixSmartPanel.
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixGroupsFiltersPage(matrixDesigner, owner), MatrixSmartPanel.MatrixRowGroupsFiltersPageTitle, CommonSmartPanel.Filters_16));
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixGroupsSortingPage(matrixDesigner, owner), MatrixSmartPanel.MatrixRowGroupsSortingPageTitle, CommonSmartPanel.Sorting_16));
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixGroupsVisibilityPage(matrixDesigner, owner), MatrixSmartPanel.MatrixRowGroupsVisibilityPageTitle, MatrixSmartPanel.Row_Groups_Visibility_16));
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixGroupsDataOutputPage(matrixDesigner, owner), MatrixSmartPanel.MatrixRowGroupsDataOutputPageTitle, CommonSmartPanel.Data_Output_16));
            // This layout step exists only in the row variant. It shows the same Data_Output_16
            // icon as the data output step above it.
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixGroupsLayoutPage(matrixDesigner, owner), MatrixSmartPanel.MatrixRowGroupsLayoutPageTitle, CommonSmartPanel.Data_Output_16));
            return wizardGroup;
        }

        /// <summary>
        /// Builds the same page types as the row variant, minus the layout page, for five steps.
        /// The titles are column-specific, and the visibility icon is Column_Groups_Visibility_16.
        /// </summary>
        public static WizardGroup BuildColumnGroupsSmartPanel(MatrixDesigner matrixDesigner, MatrixGroupsPageBase owner)
        {
            var wizardGroup = new WizardGroup(null, null, matrixDesigner.ReportItem.Site);
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixGroupsGeneralPage(matrixDesigner, owner), MatrixSmartPanel.MatrixColumnGroupsGeneralPageTitle, MatrixSmartPanel.Column_Groups_16));
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixGroupsFiltersPage(matrixDesigner, owner), MatrixSmartPanel.MatrixColumnGroupsFiltersPageTitle, CommonSmartPanel.Filters_16));
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixGroupsSortingPage(matrixDesigner, owner), MatrixSmartPanel.MatrixColumnGroupsSortingPageTitle, CommonSmartPanel.Sorting_16));
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixGroupsVisibilityPage(matrixDesigner, owner),  MatrixSmartPanel.MatrixColumnGroupsVisibilityPageTitle, MatrixSmartPanel.Column_Groups_Visibility_16));
            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MatrixGroupsDataOutputPage(matrixDesigner, owner), MatrixSmartPanel.MatrixColumnGroupsDataOutputPageTitle, CommonSmartPanel.Data_Output_16));
            return wizardGroup;
        }
    }
}
