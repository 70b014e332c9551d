/*
 * Static factories that assemble the smart-panel wizards for a banded list designer. Each method
 * creates a WizardGroup bound to the site of the designer's report item, appends WizardStep
 * entries and returns the group without showing it. The order of the Add calls is the order of the
 * steps. Every page receives the same designer, so all the steps of a panel edit one report item.
 * Pages for a single group also receive the groups page passed as owner, while the groups and
 * filters builders give one-step panels that reuse a page of the main panel.
 */
using GrapeCity.QuaveRen.Design.Resources;
using DesignerActionUI = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
    internal static class BandedListSmartPanelBuilder
    {
        /// <summary>
        /// Main panel with six steps in this order: general, visibility, navigation, groups,
        /// filters and data output. Each step gets a page, two title strings and an icon from the
        /// resource classes.
        /// </summary>
        public static DesignerActionUI.WizardGroup BuildMainSmartPanel(BandedListDesigner bandedListDesigner)
        {
            var group = new DesignerActionUI.WizardGroup(null, null, bandedListDesigner.ReportItem.Site);
            group.Steps.Add(new DesignerActionUI.WizardStep(group, new BandedListGeneralPage(bandedListDesigner),
                                                            BandedListSmartPanel.BandedListSmartPanelGeneralPageTitle,
                                                            BandedListSmartPanel.BandedListSmartPanelGeneralTitle,
                                                            BandedListSmartPanel.General_16));
            group.Steps.Add(new DesignerActionUI.WizardStep(group, new BandedListVisibilityPage(bandedListDesigner),
                                                            BandedListSmartPanel.BandedListSmartPanelVisibilityPageTitle,
                                                            BandedListSmartPanel.BandedListSmartPanelVisibilityTitle,
                                                            BandedListSmartPanel.Visibility_16));
            group.Steps.Add(new DesignerActionUI.WizardStep(group, new BandedListNavigationPage(bandedListDesigner),
                                                            BandedListSmartPanel.BandedListSmartPanelNavigationPageTitle,
                                                            BandedListSmartPanel.BandedListSmartPanelNavigationTitle,
                                                            BandedListSmartPanel.Navigation_16));
            group.Steps.Add(new DesignerActionUI.WizardStep(group, new BandedListGroupsListPage(bandedListDesigner),
                                                            BandedListSmartPanel.BandedListSmartPanelGroupsPageTitle,
                                                            BandedListSmartPanel.BandedListSmartPanelGroupsTitle,
                                                            BandedListSmartPanel.Groups_16));
            group.Steps.Add(new DesignerActionUI.WizardStep(group, new BandedListFiltersPage(bandedListDesigner),
                                                            BandedListSmartPanel.BandedListSmartPanelFiltersPageTitle,
                                                            BandedListSmartPanel.BandedListSmartPanelFiltersTitle,
                                                            CommonSmartPanel.Filters_16));
            group.Steps.Add(new DesignerActionUI.WizardStep(group, new BandedListDataOutputPage(bandedListDesigner),
                                                            BandedListSmartPanel.BandedListSmartPanelDataOutputPageTitle,
                                                            BandedListSmartPanel.BandedListSmartPanelDataOutputTitle,
                                                            CommonSmartPanel.Data_Output_16));
            return group;
        }

        /// <summary>
        /// One-step panel holding only the groups list page, with selectedGroupIndex passed on to
        /// that page.
        /// </summary>
        public static DesignerActionUI.WizardGroup BuildBandedListGroupsSmartPanel(BandedListDesigner bandedListDesigner,
                                                                                   int selectedGroupIndex)
        {
            var group = new DesignerActionUI.WizardGroup(null, null, bandedListDesigner.ReportItem.Site);
            group.Steps.Add(new DesignerActionUI.WizardStep(group, new BandedListGroupsListPage(bandedListDesigner, selectedGroupIndex),
                                                            BandedListSmartPanel.BandedListSmartPanelGroupsPageTitle,
                                                            BandedListSmartPanel.BandedListSmartPanelGroupsTitle,
                                                            BandedListSmartPanel.Groups_16));
            return group;
        }

        /// <summary>
        /// Panel for one group with six steps: general, filters, sorting, visibility, data output
        /// and layout. Each page is built with the designer and the owner page. These steps use the
        /// WizardStep form that takes a single title string instead of two.
        /// </summary>
        public static DesignerActionUI.WizardGroup BuildBandedListGroupsChildSmartPanel(BandedListDesigner bandedListDesigner,
                                                                                        BandedListGroupsPageBase owner)
        {
            var group = new DesignerActionUI.WizardGroup(null, null, bandedListDesigner.ReportItem.Site);
            group.Steps.Add(new DesignerActionUI.WizardStep(group, new BandedListGroupsGeneralPage(bandedListDesigner, owner),
                                                            BandedListSmartPanel.BandedListSmartPanelGroupsGeneralPageTitle,
                                                            BandedListSmartPanel.Groups_16));
            group.Steps.Add(new DesignerActionUI.WizardStep(group, new BandedListGroupsFiltersPage(bandedListDesigner, owner),
                                                            BandedListSmartPanel.BandedListSmartPanelGroupsFiltersPageTitle,
                                                            CommonSmartPanel.Filters_16));
            group.Steps.Add(new DesignerActionUI.WizardStep(group, new BandedListGroupsSortingPage(bandedListDesigner, owner),
                                                            BandedListSmartPanel.BandedListSmartPanelGroupsSortingPageTitle,
                                                            CommonSmartPanel.Sorting_16));
            group.Steps.Add(new DesignerActionUI.WizardStep(group, new BandedListGroupsVisibilityPage(bandedListDesigner, owner),
                                                            BandedListSmartPanel.BandedListSmartPanelGroupsVisibilityPageTitle,
                                                            BandedListSmartPanel.Groups_Visibility_16));
            group.Steps.Add(new DesignerActionUI.WizardStep(group, new BandedListGroupsDataOutputPage(bandedListDesigner, owner),
                                                            BandedListSmartPanel.BandedListSmartPanelGroupsDataOutputPageTitle,
                                                            CommonSmartPanel.Data_Output_16));
            // The layout step reuses the data output icon.
            group.Steps.Add(new DesignerActionUI.WizardStep(group, new BandedListGroupsLayoutPage(bandedListDesigner, owner),
                                                            BandedListSmartPanel.BandedListSmartPanelGroupsLayoutPageTitle,
                                                            CommonSmartPanel.Data_Output_16));
            return group;
        }

        /// <summary>
        /// One-step panel holding only the filters page, with the same titles and icon as the
        /// filters step of the main panel.
        /// </summary>
        public static DesignerActionUI.WizardGroup BuildBandedListFiltersSmartPanel(BandedListDesigner bandedListDesigner)
        {
            var group = new DesignerActionUI.WizardGroup(null, null, bandedListDesigner.ReportItem.Site);
            group.Steps.Add(new DesignerActionUI.WizardStep(group, new BandedListFiltersPage(bandedListDesigner),
                                                            BandedListSmartPanel.BandedListSmartPanelFiltersPageTitle,
                                                            BandedListSmartPanel.BandedListSmartPanelFiltersTitle,
                                                            CommonSmartPanel.Filters_16));
            return group;
        }
    }
}
