/*
 * Builds the wizard-style smart panels for a table designer. Each method creates a WizardGroup on
 * the table's site and adds WizardSteps in order, each pairing a page with its title text and an
 * icon resource. The main panel covers the whole table, and its Sorting and Detail Grouping steps
 * appear only when the table has Details. The single-step builders open one page on its own. The
 * two child builders create group editing pages that all share one owner TableGroupsPageBase. The
 * sorting and visibility pages follow the selected group through that owner's
 * SelectedTableGroupChanged event.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    /// <summary>
    /// Create table smart panel.
    /// </summary>
    internal static class TableSmartPanelBuilder
    {
        /// <summary>
        /// Build smart panel wizard
        /// </summary>
        public static WizardGroup BuildMainSmartPanel(TableDesigner tableDesigner)
        {
            // The first two arguments are null and only the table's site is passed; every step
            // then receives this group as its parent.
            WizardGroup smartPanelItems = new WizardGroup(null, null, tableDesigner.ReportItem.Site);

            // Steps keep the order they are added in: General, Visibility, Navigation, optional
            // Sorting, Groups, optional Detail Grouping, Filters and Data Output. That gives eight
            // steps at most and six when the table has no Details.
            smartPanelItems.Steps.Add(new WizardStep(smartPanelItems,
             new TableGeneralPage(tableDesigner),
               TableSmartPanel.TableSmartPanelGeneralPageTitle,
               TableSmartPanel.TableSmartPanelGeneralTitle,
               GrapeCity.QuaveRen.Design.Resources.TableSmartPanel.General_16));

            smartPanelItems.Steps.Add(new WizardStep(smartPanelItems,
             new TableVisibilityPage(tableDesigner),
               TableSmartPanel.TableSmartPanelVisibilityPageTitle,
               TableSmartPanel.TableSmartPanelVisibilityTitle,
               GrapeCity.QuaveRen.Design.Resources.TableSmartPanel.Visibility_16));

            smartPanelItems.Steps.Add(new WizardStep(smartPanelItems,
                                    new TableNavigationPage(tableDesigner),
                                    TableSmartPanel.TableSmartPanelNavigationPageTitle,
                                    TableSmartPanel.TableSmartPanelNavigationTitle,
                                    GrapeCity.QuaveRen.Design.Resources.TableSmartPanel.Navigation_16));

            // This step is skipped when ReportItem.Details is null, so a table without Details
            // gets no Sorting step.
            if (tableDesigner.ReportItem.Details != null)
                smartPanelItems.Steps.Add(new WizardStep(smartPanelItems,
                                        new TableSortingPage(tableDesigner),
                                        TableSmartPanel.TableSmartPanelSortingPageTitle,
                                        TableSmartPanel.TableSmartPanelSortingTitle,
                                        GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Sorting_16));

            // Here the groups list page is created without a selected index, unlike in
            // BuildTableGroupsSmartPanel.
            smartPanelItems.Steps.Add(new WizardStep(smartPanelItems,
                                    new TableGroupsListPage(tableDesigner),
                                    TableSmartPanel.TableSmartPanelGroupsPageTitle,
                                    TableSmartPanel.TableSmartPanelGroupsTitle,
                                    GrapeCity.QuaveRen.Design.Resources.TableSmartPanel.Groups_16));

            // This uses the same Details check as the sorting step, and the detail grouping page's
            // IsDetailGrouping also requires Details to be non-null.
            if (tableDesigner.ReportItem.Details != null)
                smartPanelItems.Steps.Add(new WizardStep(smartPanelItems,
                  new TableDetailGroupsPage(tableDesigner),
                  TableSmartPanel.TableSmartPanelDetailGroupingPageTitle,
                  TableSmartPanel.TableSmartPanelDetailGroupingTitle,
                  GrapeCity.QuaveRen.Design.Resources.TableSmartPanel.Detail_Grouping_16));

            // The filters and data output steps are added whether or not Details exists.
            smartPanelItems.Steps.Add(new WizardStep(smartPanelItems,
                                   new TableFiltersPage(tableDesigner),
                                   TableSmartPanel.TableSmartPanelFiltersPageTitle,
                                   TableSmartPanel.TableSmartPanelFiltersTitle,
                                   GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Filters_16));

            smartPanelItems.Steps.Add(new WizardStep(smartPanelItems,
                                    new TableDataOutputPage(tableDesigner),
                                    TableSmartPanel.TableSmartPanelDataOutputPageTitle,
                                    TableSmartPanel.TableSmartPanelDataOutputTitle,
                                    GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Data_Output_16));
            return smartPanelItems;
        }

        /// <summary>
        /// Builds a one-step panel holding the groups list page and passes selectedGroupIndex on to
        /// that page's constructor.
        /// </summary>
        public static WizardGroup BuildTableGroupsSmartPanel(TableDesigner tableDesigner, int selectedGroupIndex)
        {
            WizardGroup panelItems = new WizardGroup(null, null, tableDesigner.ReportItem.Site);

            // Single-step panels pass only one title text, where the main panel's steps pass both
            // a page title and a title.
            panelItems.Steps.Add(new WizardStep(panelItems,
                                    new TableGroupsListPage(tableDesigner, selectedGroupIndex),
                                    TableSmartPanel.TableSmartPanelGroupsPageTitle,
                                    GrapeCity.QuaveRen.Design.Resources.TableSmartPanel.Groups_16));
            return panelItems;
        }

        /// <summary>
        /// Builds a one-step panel holding only the detail grouping page for this table.
        /// </summary>
        public static WizardGroup BuildDetailGroupSmartPanel(TableDesigner tableDesigner)
        {
            WizardGroup panelItems = new WizardGroup(null, null, tableDesigner.ReportItem.Site);

            panelItems.Steps.Add(new WizardStep(panelItems,
              new TableDetailGroupsPage(tableDesigner),
              TableSmartPanel.TableSmartPanelDetailGroupingPageTitle,
              GrapeCity.QuaveRen.Design.Resources.TableSmartPanel.Detail_Grouping_16));
            return panelItems;
        }

        /// <summary>
        /// Builds a one-step panel holding only the table filters page.
        /// </summary>
        public static WizardGroup BuildFiltersSmartPanel(TableDesigner tableDesigner)
        {
            WizardGroup panelItems = new WizardGroup(null, null, tableDesigner.ReportItem.Site);

            panelItems.Steps.Add(new WizardStep(panelItems,
                                   new TableFiltersPage(tableDesigner),
                                   TableSmartPanel.TableSmartPanelFiltersPageTitle,
                                   GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Filters_16));
            return panelItems;
        }

        /// <summary>
        /// Builds the detail grouping child panel: five pages that all take the same owner. The
        /// visibility page reads owner.IsDetailGrouping while it is constructed, so the owner's
        /// table state at that moment decides what it edits.
        /// </summary>
        public static WizardGroup BuildDetailGroupChildSmartPanel(TableDesigner tableDesigner, TableGroupsPageBase owner)
        {
            WizardGroup panelItems = new WizardGroup(null, null, tableDesigner.ReportItem.Site);

            // Passes true as the third argument, where BuildTableGroupsChildSmartPanel passes
            // false for the same page type.
            panelItems.Steps.Add(new WizardStep(panelItems,
                                  new TableGroupsGeneralPage(tableDesigner, owner, true),
                                   TableSmartPanel.TableSmartPanelDetailGroupingGeneralPageTitle,
                                   GrapeCity.QuaveRen.Design.Resources.TableSmartPanel.Detail_Grouping_16));
            // Unlike the table groups child panel, this panel has no sorting step.
            panelItems.Steps.Add(new WizardStep(panelItems,                                
                                   new TableGroupsFiltersPage(tableDesigner, owner),
                                   TableSmartPanel.TableSmartPanelDetailGroupingFiltersPageTitle,
                                   GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Filters_16));
            // With a detail grouping owner, this page stays bound to the table's Details
            // visibility and ignores selection changes.
            panelItems.Steps.Add(new WizardStep(panelItems,                                  
                                    new TableGroupsVisibilityPage(tableDesigner, owner),
                                   TableSmartPanel.TableSmartPanelDetailGroupingVisibilityPageTitle,
                                   GrapeCity.QuaveRen.Design.Resources.TableSmartPanel.Groups_Visibility_16));
            panelItems.Steps.Add(new WizardStep(panelItems,                                 
                                    new TableGroupsDataOutputPage(tableDesigner, owner),
                                   TableSmartPanel.TableSmartPanelDetailGroupingDataOutputPageTitle,
                                   GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Data_Output_16));
            panelItems.Steps.Add(new WizardStep(panelItems,                                 
                                    new TableGroupsLayoutPage(tableDesigner, owner),
                                   TableSmartPanel.TableSmartPanelDetailGroupingLayoutPageTitle,
                                   GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Data_Output_16));
            return panelItems;
        }

        /// <summary>
        /// Builds the table groups child panel: six pages that share owner. The sorting and
        /// visibility pages subscribe to owner.SelectedTableGroupChanged in their constructors and
        /// show empty placeholders until the owner raises that event.
        /// </summary>
        public static WizardGroup BuildTableGroupsChildSmartPanel(TableDesigner tableDesigner, TableGroupsPageBase owner)
        {
            WizardGroup panelItems = new WizardGroup(null, null, tableDesigner.ReportItem.Site);

            // Uses the five-argument form, giving the same resource string as both page title and
            // title.
            panelItems.Steps.Add(new WizardStep(panelItems,
                                  new TableGroupsGeneralPage(tableDesigner, owner, false),
                                   TableSmartPanel.TableSmartPanelGroupsGeneralPageTitle,
                                   TableSmartPanel.TableSmartPanelGroupsGeneralPageTitle,
                                   GrapeCity.QuaveRen.Design.Resources.TableSmartPanel.Groups_16));
            panelItems.Steps.Add(new WizardStep(panelItems,
                                   new TableGroupsFiltersPage(tableDesigner, owner),
                                   TableSmartPanel.TableSmartPanelGroupsFiltersPageTitle,
                                   GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Filters_16));
            // This page edits the selected group's Sorting collection and is disabled while the
            // owner has no selected group.
            panelItems.Steps.Add(new WizardStep(panelItems,
                                   new TableGroupsSortingPage(tableDesigner, owner),
                                   TableSmartPanel.TableSmartPanelGroupsSortingPageTitle,
                                   GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Sorting_16));
            // This page is rebound to the selected group's Visibility on each selection change,
            // because this owner is not doing detail grouping.
            panelItems.Steps.Add(new WizardStep(panelItems,                                
                                    new TableGroupsVisibilityPage(tableDesigner, owner),
                                   TableSmartPanel.TableSmartPanelGroupsVisibilityPageTitle,
                                   GrapeCity.QuaveRen.Design.Resources.TableSmartPanel.Groups_Visibility_16));
            // The data output and layout pages also receive owner, so every step in this panel
            // refers to the same groups page.
            panelItems.Steps.Add(new WizardStep(panelItems,                                
                                    new TableGroupsDataOutputPage(tableDesigner, owner),
                                   TableSmartPanel.TableSmartPanelGroupsDataOutputPageTitle,
                                   GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Data_Output_16));
            panelItems.Steps.Add(new WizardStep(panelItems,
                                   new TableGroupsLayoutPage(tableDesigner, owner),
                                   TableSmartPanel.TableSmartPanelGroupsLayoutPageTitle,
                                   GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Data_Output_16));
            return panelItems;
        }
    }
}
