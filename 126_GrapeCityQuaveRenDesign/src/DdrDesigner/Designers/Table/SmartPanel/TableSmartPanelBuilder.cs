/*
 * Builds the table designer's smart panels. Each public method creates a WizardGroup tied to the
 * table report item's Site and appends WizardStep pages, each page constructed with the same
 * TableDesigner. The main panel gathers every table-level page, while the other builders produce
 * narrower panels for a single area such as the groups list, detail grouping, filters or row
 * actions. The two child builders also pass a TableGroupsPageBase owner through to every page they
 * create. Steps keep the order in which they are added, so moving an Add call changes where that
 * page sits in the panel.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
	internal static class TableSmartPanelBuilder
	{
		/// <summary>
		/// Builds the full table panel with steps in this order: General, Visibility, Navigation,
		/// Sorting, Groups, Detail Grouping, Filters, Data Output. The Sorting and Detail Grouping
		/// steps are dropped when the table has no Details, so such a table gets six steps instead
		/// of eight.
		/// </summary>
		public static WizardGroup BuildMainSmartPanel(TableDesigner tableDesigner)
		{
			var mainSmartPanel = new WizardGroup(null, null, tableDesigner.ReportItem.Site);

			mainSmartPanel.Steps.Add(new WizardStep(mainSmartPanel, new TableGeneralPage(tableDesigner),
				TableSmartPanel.TableSmartPanelGeneralPageTitle, TableSmartPanel.TableSmartPanelGeneralTitle, TableSmartPanel.General_16));
			mainSmartPanel.Steps.Add(new WizardStep(mainSmartPanel, new TableVisibilityPage(tableDesigner),
				TableSmartPanel.TableSmartPanelVisibilityPageTitle, TableSmartPanel.TableSmartPanelVisibilityTitle, TableSmartPanel.Visibility_16));
			mainSmartPanel.Steps.Add(new WizardStep(mainSmartPanel, new TableNavigationPage(tableDesigner),
				TableSmartPanel.TableSmartPanelNavigationPageTitle, TableSmartPanel.TableSmartPanelNavigationTitle, TableSmartPanel.Navigation_16));

			// Sorting is added only when the table has Details. The same check is repeated before
			// the detail grouping step rather than merged, so the Groups step stays between these
			// two.
			if (tableDesigner.ReportItem.Details != null)
				mainSmartPanel.Steps.Add(new WizardStep(mainSmartPanel, new TableSortingPage(tableDesigner),
					TableSmartPanel.TableSmartPanelSortingPageTitle, TableSmartPanel.TableSmartPanelSortingTitle, CommonSmartPanel.Sorting_16));

			mainSmartPanel.Steps.Add(new WizardStep(mainSmartPanel, new TableGroupsListPage(tableDesigner),
				TableSmartPanel.TableSmartPanelGroupsPageTitle, TableSmartPanel.TableSmartPanelGroupsTitle, TableSmartPanel.Groups_16));

			// This uses the same null check as the sorting step, so these two steps appear
			// together or not at all.
			if (tableDesigner.ReportItem.Details != null)
				mainSmartPanel.Steps.Add(new WizardStep(mainSmartPanel, new TableDetailGroupsPage(tableDesigner),
					TableSmartPanel.TableSmartPanelDetailGroupingPageTitle, TableSmartPanel.TableSmartPanelDetailGroupingTitle, TableSmartPanel.Detail_Grouping_16));

			mainSmartPanel.Steps.Add(new WizardStep(mainSmartPanel,
				new TableFiltersPage(tableDesigner), TableSmartPanel.TableSmartPanelFiltersPageTitle, TableSmartPanel.TableSmartPanelFiltersTitle, CommonSmartPanel.Filters_16));
			mainSmartPanel.Steps.Add(new WizardStep(mainSmartPanel, new TableDataOutputPage(tableDesigner),
				TableSmartPanel.TableSmartPanelDataOutputPageTitle, TableSmartPanel.TableSmartPanelDataOutputTitle, CommonSmartPanel.Data_Output_16));

			return mainSmartPanel;
		}

		/// <summary>
		/// Builds a one-step panel showing only the groups list. selectedGroupIndex is forwarded to
		/// the list page, whereas the main panel builds that page without an index.
		/// </summary>
		public static WizardGroup BuildTableGroupsSmartPanel(TableDesigner tableDesigner, int selectedGroupIndex)
		{
			var groupsSmartPanel = new WizardGroup(null, null, tableDesigner.ReportItem.Site);
			groupsSmartPanel.Steps.Add(new WizardStep(groupsSmartPanel, new TableGroupsListPage(tableDesigner, selectedGroupIndex),
				TableSmartPanel.TableSmartPanelGroupsPageTitle, TableSmartPanel.Groups_16));
			return groupsSmartPanel;
		}

		/// <summary>
		/// Builds a single-step detail grouping panel. Unlike the main panel, this builder does not
		/// check whether Details is null.
		/// </summary>
		public static WizardGroup BuildDetailGroupSmartPanel(TableDesigner tableDesigner)
		{
			var groupsSmartPanel = new WizardGroup(null, null, tableDesigner.ReportItem.Site);
			groupsSmartPanel.Steps.Add(new WizardStep(groupsSmartPanel, new TableDetailGroupsPage(tableDesigner),
				TableSmartPanel.TableSmartPanelDetailGroupingPageTitle, TableSmartPanel.Detail_Grouping_16));
			return groupsSmartPanel;
		}

		/// <summary>
		/// Builds a single-step panel holding only the table filters page.
		/// </summary>
		public static WizardGroup BuildFiltersSmartPanel(TableDesigner tableDesigner)
		{
			var groupsSmartPanel = new WizardGroup(null, null, tableDesigner.ReportItem.Site);
			groupsSmartPanel.Steps.Add(new WizardStep(groupsSmartPanel, new TableFiltersPage(tableDesigner),
				TableSmartPanel.TableSmartPanelFiltersPageTitle, CommonSmartPanel.Filters_16));
			return groupsSmartPanel;
		}

		/// <summary>
		/// Builds the child panel for a detail group, with steps General, Filters, Visibility, Data
		/// Output and Layout, each given the owner page. This panel has no sorting step, unlike the
		/// table group child panel.
		/// </summary>
		public static WizardGroup BuildDetailGroupChildSmartPanel(TableDesigner tableDesigner,TableGroupsPageBase owner)
		{
			var groupsSmartPanel = new WizardGroup(null, null, tableDesigner.ReportItem.Site);
			// The true argument is the only difference from the general page built for table
			// groups, which passes false.
			groupsSmartPanel.Steps.Add(new WizardStep(groupsSmartPanel, new TableGroupsGeneralPage(tableDesigner, owner, true),
				TableSmartPanel.TableSmartPanelDetailGroupingGeneralPageTitle, TableSmartPanel.Detail_Grouping_16));
			groupsSmartPanel.Steps.Add(new WizardStep(groupsSmartPanel, new TableGroupsFiltersPage(tableDesigner, owner),
				TableSmartPanel.TableSmartPanelDetailGroupingFiltersPageTitle, CommonSmartPanel.Filters_16));
			groupsSmartPanel.Steps.Add(new WizardStep(groupsSmartPanel, new TableGroupsVisibilityPage(tableDesigner, owner),
				TableSmartPanel.TableSmartPanelDetailGroupingVisibilityPageTitle, TableSmartPanel.Groups_Visibility_16));
			groupsSmartPanel.Steps.Add(new WizardStep(groupsSmartPanel, new TableGroupsDataOutputPage(tableDesigner, owner),
				TableSmartPanel.TableSmartPanelDetailGroupingDataOutputPageTitle, CommonSmartPanel.Data_Output_16));
			groupsSmartPanel.Steps.Add(new WizardStep(groupsSmartPanel, new TableGroupsLayoutPage(tableDesigner, owner), TableSmartPanel.TableSmartPanelDetailGroupingLayoutPageTitle, CommonSmartPanel.Data_Output_16));
			return groupsSmartPanel;
		}

		/// <summary>
		/// Builds the child panel for a table group: the same steps as the detail group child, plus
		/// Sorting between Filters and Visibility, for six in all.
		/// </summary>
		public static WizardGroup BuildTableGroupsChildSmartPanel(TableDesigner tableDesigner, TableGroupsPageBase owner)
		{
			var groupsSmartPanel = new WizardGroup(null, null, tableDesigner.ReportItem.Site);
			groupsSmartPanel.Steps.Add(new WizardStep(groupsSmartPanel, new TableGroupsGeneralPage(tableDesigner, owner, false),
				TableSmartPanel.TableSmartPanelGroupsGeneralPageTitle, TableSmartPanel.TableSmartPanelGroupsGeneralPageTitle, TableSmartPanel.Groups_16));
			groupsSmartPanel.Steps.Add(new WizardStep(groupsSmartPanel, new TableGroupsFiltersPage(tableDesigner, owner),
				TableSmartPanel.TableSmartPanelGroupsFiltersPageTitle, CommonSmartPanel.Filters_16));
			groupsSmartPanel.Steps.Add(new WizardStep(groupsSmartPanel, new TableGroupsSortingPage(tableDesigner, owner),
				TableSmartPanel.TableSmartPanelGroupsSortingPageTitle, CommonSmartPanel.Sorting_16));
			groupsSmartPanel.Steps.Add(new WizardStep(groupsSmartPanel, new TableGroupsVisibilityPage(tableDesigner, owner),
				TableSmartPanel.TableSmartPanelGroupsVisibilityPageTitle, TableSmartPanel.Groups_Visibility_16));
			groupsSmartPanel.Steps.Add(new WizardStep(groupsSmartPanel, new TableGroupsDataOutputPage(tableDesigner, owner),
				TableSmartPanel.TableSmartPanelGroupsDataOutputPageTitle, CommonSmartPanel.Data_Output_16));
			groupsSmartPanel.Steps.Add(new WizardStep(groupsSmartPanel, new TableGroupsLayoutPage(tableDesigner, owner),
				TableSmartPanel.TableSmartPanelGroupsLayoutPageTitle, CommonSmartPanel.Data_Output_16));

			return groupsSmartPanel;
		}

		/// <summary>
		/// Builds a one-step panel holding the row action page, shown with the navigation icon.
		/// </summary>
		public static WizardGroup BuildTableRowActionSmartPanel(TableDesigner tableDesigner)
		{
			var mainSmartPanel = new WizardGroup(null, null, tableDesigner.ReportItem.Site);
			mainSmartPanel.Steps.Add(new WizardStep(mainSmartPanel, new TableRowActionPage(tableDesigner),
				TableSmartPanel.TableRowSmartPanelActionPageTitle, TableSmartPanel.TableRowSmartPanelActionTitle, TableSmartPanel.Navigation_16));
			return mainSmartPanel;
		}
	}
}
