/*
 * Builds the wizard groups behind the chart designer's smart panels, one static factory method per
 * panel. Each method creates a WizardGroup over the chart report item's Site, wraps newly
 * constructed page controls bound to the given ChartDesigner in WizardSteps, and appends them to
 * Steps in display order. Several builders read ChartDesigner.SmartPanelTarget to choose the
 * initial CurrentStep. The same target values are mapped again at each deeper level, so the main,
 * axes and X axis panels each open on the page for that one target. Child builders for series
 * values and groupings also take a list page, which they pass to every page they create.
 */
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
    /// <summary>
    /// Keeps no fields, so each call returns an independent group with fresh page instances; any
    /// state shared between pages comes only from the ChartDesigner and list page arguments.
    /// </summary>
    internal static class ChartSmartPanelBuilder
    {
        /// <summary>
        /// Builds the top-level panel with seven steps: home, gallery, data, appearance, axes,
        /// legend and data output, in that order. The home step passes its title resource for both
        /// string arguments, while the others pass separate title and name resources.
        /// chartDesigner.ReportItem must be non-null because its Site is read first.
        /// </summary>
        public static WizardGroup BuildMainSmartPanel(ChartDesigner chartDesigner)
        {
            // The two leading nulls go unchanged to WizardGroup, and only the Site from the
            // chart's report item is supplied; every builder here starts this way.
            var builder = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            var page1 = new WizardStep(builder, new ChartHomePage(chartDesigner), ChartHomeSmartPanel.ChartSmartPanelHomePageTitle, ChartHomeSmartPanel.ChartSmartPanelHomePageTitle, CommonSmartPanel.Home);
            builder.Steps.Add(page1);
            var page2 = new WizardStep(builder, new ChartGalleryPage(chartDesigner), ChartHomeSmartPanel.ChartSmartPanelGalleryTitle, ChartHomeSmartPanel.ChartSmartPanelGalleryName, ChartHomeSmartPanel.Chart_Gallery_16);
            builder.Steps.Add(page2);
            var page3 = new WizardStep(builder, new ChartDataHomePage(chartDesigner), ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartDataSmartPanel.ChartSmartPanelDataName, ChartHomeSmartPanel.Data_16);
            builder.Steps.Add(page3);
            var page4 = new WizardStep(builder, new ChartAppearanceHomePage(chartDesigner), ChartAppearanceSmartPanel.ChartSmartPanelAppearanceTitle, ChartAppearanceSmartPanel.ChartSmartPanelAppearanceName, ChartHomeSmartPanel.Appearance_16);
            builder.Steps.Add(page4);
            var page5 = new WizardStep(builder, new ChartAxesHomePage(chartDesigner), ChartAxesSmartPanel.ChartSmartPanelAxesTitle, ChartAxesSmartPanel.ChartSmartPanelAxesName, ChartHomeSmartPanel.Axes_16);
            builder.Steps.Add(page5);
            var page6 = new WizardStep(builder, new ChartLegendHomePage(chartDesigner), ChartLegendSmartPanel.ChartSmartPanelLegendTitle, ChartLegendSmartPanel.ChartSmartPanelLegendName, ChartHomeSmartPanel.Legend_16);
            builder.Steps.Add(page6);

            // SmartPanelTarget picks the opening step: Legend opens legend, PlotArea or Title
            // opens appearance, and any X or Y axis label, line or title target, or ReferenceLine,
            // opens axes. Other targets set nothing, so CurrentStep keeps whatever WizardGroup
            // holds by default. For example, AxisYLine fails the first two tests, matches the
            // third and gives page5.
            if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.Legend)
            {
                builder.CurrentStep = page6;
            }
            else if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.PlotArea
                || chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.Title)
            {
                builder.CurrentStep = page4;
            }
            else if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisXLabel
                || chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisXLine
                || chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisXTitle
                || chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisYLabel
                || chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisYLine
                || chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisYTitle
                || chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.ReferenceLine)
            {
                builder.CurrentStep = page5;
            }

            // Appended after the CurrentStep choice, so it still lands last in Steps, and no
            // target in this method selects it.
            var page7 = new WizardStep(builder, new ChartDataOutputPage(chartDesigner), ChartDataSmartPanel.ChartSmartPanelDataOutputPageTitle, ChartDataSmartPanel.ChartSmartPanelDataOutputName, CommonSmartPanel.Data_Output_16);
            builder.Steps.Add(page7);
            return builder;
        }

        /// <summary>
        /// Single-step panel holding only the chart filters page. Its title passes the data title
        /// resource to string.Format as the format string, with the filters label as the argument.
        /// </summary>
        public static WizardGroup BuildFiltersSmartPanel(ChartDesigner chartDesigner)
        {
            var builder = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            var page2 = new WizardStep(builder, new ChartDataFiltersPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartHomeSmartPanel.ChartFiltersLabelTitle), ChartHomeSmartPanel.ChartFiltersLabelTitle, CommonSmartPanel.Filters_16);
            builder.Steps.Add(page2);
            return builder;
        }


        /// <summary>
        /// Single-step panel for the series grouping list, built like the filters panel; the series
        /// groups label is both the format argument and the step name.
        /// </summary>
        public static WizardGroup BuildSeriesGroupingSmartPanel(ChartDesigner chartDesigner)
        {
            var builder = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            var page2 = new WizardStep(builder, new ChartSeriesGroupingListPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartDataSmartPanel.ChartSeriesGroupsLabelTitle), ChartDataSmartPanel.ChartSeriesGroupsLabelTitle, ChartDataSmartPanel.SeriesGroups_16);
            builder.Steps.Add(page2);
            return builder;
        }

        /// <summary>
        /// Category counterpart of the series grouping panel, using the category groups label and
        /// icon.
        /// </summary>
        public static WizardGroup BuildCategoryGroupingSmartPanel(ChartDesigner chartDesigner)
        {
            var builder = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            var page2 = new WizardStep(builder, new ChartCategoryGroupingListPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartDataSmartPanel.ChartCategoryGroupsLabelTitle), ChartDataSmartPanel.ChartCategoryGroupsLabelTitle, ChartDataSmartPanel.CategoryGroups_16);
            builder.Steps.Add(page2);
            return builder;
        }

        /// <summary>
        /// Single-step panel over ChartSeriesListPage, titled from the series values label.
        /// </summary>
        public static WizardGroup BuildDataValuesSmartPanel(ChartDesigner chartDesigner)
        {
            var builder = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            var page2 = new WizardStep(builder, new ChartSeriesListPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartDataSmartPanel.ChartSmartPanelSeriesValuesTitle), ChartDataSmartPanel.ChartSmartPanelSeriesValuesTitle, ChartDataSmartPanel.Values_16);
            builder.Steps.Add(page2);
            return builder;
        }

        /// <summary>
        /// Combines a general page with the series values, category groups, series groups and
        /// filters pages from the single-step builders above, plus data output, into six steps.
        /// Those four steps get the same formatted titles as in their single-step panels. No
        /// CurrentStep is set.
        /// </summary>
        public static WizardGroup BuildDataChildSmartPanel(ChartDesigner chartDesigner)
        {
            var builder = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            // Only this step takes its icon from the table panel resources; the general label
            // comes from the common resources.
            var page1 = new WizardStep(builder, new ChartGeneralPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, CommonSmartPanel.General), CommonSmartPanel.General, TableSmartPanel.General_16);
            builder.Steps.Add(page1);
            var page2 = new WizardStep(builder, new ChartSeriesListPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartDataSmartPanel.ChartSmartPanelSeriesValuesTitle), ChartDataSmartPanel.ChartSmartPanelSeriesValuesTitle, ChartDataSmartPanel.Values_16);
            builder.Steps.Add(page2);
            var page3 = new WizardStep(builder, new ChartCategoryGroupingListPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartDataSmartPanel.ChartCategoryGroupsLabelTitle), ChartDataSmartPanel.ChartCategoryGroupsLabelTitle, ChartDataSmartPanel.CategoryGroups_16);
            builder.Steps.Add(page3);
            var page4 = new WizardStep(builder, new ChartSeriesGroupingListPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartDataSmartPanel.ChartSeriesGroupsLabelTitle), ChartDataSmartPanel.ChartSeriesGroupsLabelTitle, ChartDataSmartPanel.SeriesGroups_16);
            builder.Steps.Add(page4);
            var page5 = new WizardStep(builder, new ChartDataFiltersPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartHomeSmartPanel.ChartFiltersLabelTitle), ChartHomeSmartPanel.ChartFiltersLabelTitle, CommonSmartPanel.Filters_16);
            builder.Steps.Add(page5);
            // This data output title is formatted from the data output name, while the main panel
            // passes its separate data output page title without formatting.
            var page6 = new WizardStep(builder, new ChartDataOutputPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartDataSmartPanel.ChartSmartPanelDataOutputName), ChartDataSmartPanel.ChartSmartPanelDataOutputName, CommonSmartPanel.Data_Output_16);
            builder.Steps.Add(page6);

            return builder;
        }

        /// <summary>
        /// Edit panel for an entry of the series values list, with six steps: values, style,
        /// markers, point labels, action and data output. Every page gets the same listPage, so all
        /// six work from that one list page instance. These steps use the WizardStep overload that
        /// takes one title and an icon, with no separate name.
        /// </summary>
        public static WizardGroup BuildSeriesValuesChildSmartPanel(ChartSeriesListPage listPage, ChartDesigner chartDesigner)
        {
            var builder = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            var page1 = new WizardStep(builder, new ChartDataSeriesValuesEditPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSmartPanelSeriesValuesValuesTitle, ChartDataSmartPanel.Values_16);
            builder.Steps.Add(page1);
            var page2 = new WizardStep(builder, new ChartDataSeriesValuesStylePage(chartDesigner, listPage), ChartDataSmartPanel.ChartSmartPanelSeriesValuesStyleTitle, ChartDataSmartPanel.Values_Style_16);
            builder.Steps.Add(page2);
            var page3 = new WizardStep(builder, new ChartDataSeriesValuesMarkersPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSmartPanelSeriesValuesMarkersTitle, ChartDataSmartPanel.Values_DataMarkers_16);
            builder.Steps.Add(page3);
            var page4 = new WizardStep(builder, new ChartDataSeriesValuesPointLabelsPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSmartPanelSeriesValuesLablesTitle, ChartDataSmartPanel.Values_PointLabels_16);
            builder.Steps.Add(page4);
            var page5 = new WizardStep(builder, new ChartDataSeriesValuesActionPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSmartPanelSeriesValuesActionTitle, CommonSmartPanel.Action_16);
            builder.Steps.Add(page5);
            var page6 = new WizardStep(builder, new ChartDataSeriesValuesDataOutputPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSmartPanelSeriesValuesDataOutputTitle, CommonSmartPanel.Data_Output_16);
            builder.Steps.Add(page6);
            return builder;
        }

        /// <summary>
        /// Four-step edit panel for a category group: general, filters, sorting and data output.
        /// The group page types are shared with BuildSeriesGroupingChildSmartPanel. The two
        /// builders differ only in the list page type passed and in their category or series titles
        /// and first icon.
        /// </summary>
        public static WizardGroup BuildCategoryGroupingChildSmartPanel(ChartCategoryGroupingListPage listPage, ChartDesigner chartDesigner)
        {
            var builder = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            var page1 = new WizardStep(builder, new ChartGroupsGeneralPage(chartDesigner, listPage), ChartDataSmartPanel.ChartCategoryGroupsGeneralLabelTitle, ChartDataSmartPanel.CategoryGroups_16);
            builder.Steps.Add(page1);
            var page2 = new WizardStep(builder, new ChartGroupsFiltersPage(chartDesigner, listPage), ChartDataSmartPanel.ChartCategoryGroupsFiltersLabelTitle, CommonSmartPanel.Filters_16);
            builder.Steps.Add(page2);
            var page3 = new WizardStep(builder, new ChartGroupsSortingPage(chartDesigner, listPage), ChartDataSmartPanel.ChartCategoryGroupsSortingLabelTitle, CommonSmartPanel.Sorting_16);
            builder.Steps.Add(page3);
            var page4 = new WizardStep(builder, new ChartGroupsDataOutputPage(chartDesigner, listPage), ChartDataSmartPanel.ChartCategoryGroupsDataOutputLabelTitle, CommonSmartPanel.Data_Output_16);
            builder.Steps.Add(page4);
            return builder;
        }

        /// <summary>
        /// Series counterpart of BuildCategoryGroupingChildSmartPanel, with the same four page
        /// types in the same order, each given this listPage.
        /// </summary>
        public static WizardGroup BuildSeriesGroupingChildSmartPanel(ChartSeriesGroupingListPage listPage, ChartDesigner chartDesigner)
        {
            var builder = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            var page1 = new WizardStep(builder, new ChartGroupsGeneralPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSeriesGroupsGeneralLabelTitle, ChartDataSmartPanel.SeriesGroups_16);
            builder.Steps.Add(page1);
            var page2 = new WizardStep(builder, new ChartGroupsFiltersPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSeriesGroupsFiltersLabelTitle, CommonSmartPanel.Filters_16);
            builder.Steps.Add(page2);
            var page3 = new WizardStep(builder, new ChartGroupsSortingPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSeriesGroupsSortingLabelTitle, CommonSmartPanel.Sorting_16);
            builder.Steps.Add(page3);
            var page4 = new WizardStep(builder, new ChartGroupsDataOutputPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSeriesGroupsDataOutputLabelTitle, CommonSmartPanel.Data_Output_16);
            builder.Steps.Add(page4);
            return builder;
        }

        /// <summary>
        /// Six appearance steps: gallery, title, palette, chart area, plot area and 3D effect. Each
        /// title formats the appearance title resource with that page's name. The gallery step uses
        /// the same page type as the main panel's gallery step.
        /// </summary>
        public static WizardGroup BuildAppearanceChildSmartPanel(ChartDesigner chartDesigner)
        {
            var builder = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            var page1 = new WizardStep(builder, new ChartGalleryPage(chartDesigner), string.Format(ChartAppearanceSmartPanel.ChartSmartPanelAppearanceTitle, ChartHomeSmartPanel.ChartSmartPanelGalleryName), ChartHomeSmartPanel.ChartSmartPanelGalleryName, ChartHomeSmartPanel.Chart_Gallery_16);
            builder.Steps.Add(page1);
            var page2 = new WizardStep(builder, new ChartAppearanceTitlePage(chartDesigner), string.Format(ChartAppearanceSmartPanel.ChartSmartPanelAppearanceTitle, ChartAppearanceSmartPanel.ChartAppearanceTitlePageTitle), ChartAppearanceSmartPanel.ChartAppearanceTitlePageTitle, ChartAppearanceSmartPanel.Title_16);
            builder.Steps.Add(page2);
            var page3 = new WizardStep(builder, new ChartAppearancePalettePage(chartDesigner), string.Format(ChartAppearanceSmartPanel.ChartSmartPanelAppearanceTitle, ChartAppearanceSmartPanel.ChartAppearancePalettePageTitle), ChartAppearanceSmartPanel.ChartAppearancePalettePageTitle, ChartAppearanceSmartPanel.Palette_16);
            builder.Steps.Add(page3);
            var page4 = new WizardStep(builder, new ChartAppearanceChartAreaPage(chartDesigner), string.Format(ChartAppearanceSmartPanel.ChartSmartPanelAppearanceTitle, ChartAppearanceSmartPanel.ChartAppearanceChartAreaPageTitle), ChartAppearanceSmartPanel.ChartAppearanceChartAreaPageTitle, ChartAppearanceSmartPanel.Chart_Area_16);
            builder.Steps.Add(page4);
            var page5 = new WizardStep(builder, new ChartAppearancePlotAreaPage(chartDesigner), string.Format(ChartAppearanceSmartPanel.ChartSmartPanelAppearanceTitle, ChartAppearanceSmartPanel.ChartAppearancePlotAreaPageTitle), ChartAppearanceSmartPanel.ChartAppearancePlotAreaPageTitle, ChartAppearanceSmartPanel.Plot_Area_16);
            builder.Steps.Add(page5);
            var page6 = new WizardStep(builder, new ChartAppearance3DEffectPage(chartDesigner), string.Format(ChartAppearanceSmartPanel.ChartSmartPanelAppearanceTitle, ChartAppearanceSmartPanel.ChartAppearance3DEffectPageTitle), ChartAppearanceSmartPanel.ChartAppearance3DEffectPageTitle, ChartAppearanceSmartPanel._3D_Effect_16);
            builder.Steps.Add(page6);
            // A narrower mapping than the main panel's: PlotArea opens the plot area step and
            // Title opens the title step, and other targets leave CurrentStep unset. The main
            // panel sends both targets to its appearance step, so a Title target selects page4
            // there and page2 here.
            if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.PlotArea)
            {
                builder.CurrentStep = page5;
            }
            else if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.Title)
            {
                builder.CurrentStep = page2;
            }
            return builder;
        }

        /// <summary>
        /// Two home steps, one per axis. Both use ChartAxisHomePage and differ only in the
        /// TargetAxis passed.
        /// </summary>
        public static WizardGroup BuildAxesChildSmartPanel(ChartDesigner chartDesigner)
        {
            var builder = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            var page1 = new WizardStep(builder, new ChartAxisHomePage(chartDesigner, TargetAxis.X), ChartAxesSmartPanel.ChartXAxisHomePageTitle, ChartAxesGeneralSmartPanel.Axes_X_16);
            builder.Steps.Add(page1);
            var page2 = new WizardStep(builder, new ChartAxisHomePage(chartDesigner,TargetAxis.Y), ChartAxesSmartPanel.ChartYAxisHomePageTitle, ChartAxesGeneralSmartPanel.Axes_Y_16);
            builder.Steps.Add(page2);

            // Splits the same seven targets the main panel sends to its axes step: X label, line
            // and title open the X step, while Y label, line, title and ReferenceLine open the Y
            // step.
            if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisXLabel
                || chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisXLine
                || chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisXTitle)
            {
                builder.CurrentStep = page1;
            }
            else if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisYLabel
                || chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisYLine
                || chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisYTitle
                || chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.ReferenceLine)
            {
                builder.CurrentStep = page2;
            }

            return builder;

        }

        /// <summary>
        /// Seven X axis steps: title, line style, labels, major gridlines, minor gridlines, scale
        /// and other. Each title formats the axes title resource with two arguments, the X axis
        /// home title and the page's own title.
        /// </summary>
        public static WizardGroup BuildXAxisChildSmartPanel(ChartDesigner chartDesigner)
        {
            var builder = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            // Every X axis page gets true as its flag argument, and the title page also gets null
            // as a third argument.
            var page1 = new WizardStep(builder, new ChartAxisTitlePage(chartDesigner, true, null), string.Format(ChartAxesSmartPanel.ChartSmartPanelAxesTitle, ChartAxesSmartPanel.ChartXAxisHomePageTitle, ChartAxesSmartPanel.ChartXAxisTitlePageTitle), ChartAxesSmartPanel.ChartXAxisTitlePageTitle, ChartAxesSmartPanel.Title_16);
            builder.Steps.Add(page1);

            // xAxis holds the chart report item itself. The axis comes from its CategoryAxis.Axis,
            // which is wrapped in a DesignAxis so its Style can back a StyleDesigner.
            var xAxis = chartDesigner.ReportItem;
            // The report item's Site is copied into the style designer. This one instance is
            // passed to both the line style and labels steps, so both pages hold the same
            // StyleDesigner.
            var axisStyleDesigner = new StyleDesigner(new DesignAxis(xAxis.CategoryAxis.Axis, xAxis as ReportItem).Style, xAxis as ReportComponent) { Site = xAxis.Site };

            var page2 = new WizardStep(builder, new ChartAxisStylePage(axisStyleDesigner, chartDesigner, true), string.Format(ChartAxesSmartPanel.ChartSmartPanelAxesTitle, ChartAxesSmartPanel.ChartXAxisHomePageTitle, ChartAxesSmartPanel.ChartXAxisLineStylePageTitle), ChartAxesSmartPanel.ChartXAxisLineStylePageTitle, ChartAxesSmartPanel.LineStyle_16);
            builder.Steps.Add(page2);
            var page3 = new WizardStep(builder, new ChartAxisLabelsPage(axisStyleDesigner, chartDesigner, true), string.Format(ChartAxesSmartPanel.ChartSmartPanelAxesTitle, ChartAxesSmartPanel.ChartXAxisHomePageTitle, ChartAxesSmartPanel.ChartXAxisLabelsPageTitle), ChartAxesSmartPanel.ChartXAxisLabelsPageTitle, ChartAxesSmartPanel.Labels_16);
            builder.Steps.Add(page3);
            var page4 = new WizardStep(builder, new ChartAxisMajorGridlinesPage(chartDesigner, true), string.Format(ChartAxesSmartPanel.ChartSmartPanelAxesTitle, ChartAxesSmartPanel.ChartXAxisHomePageTitle, ChartAxesSmartPanel.ChartXAxisMajorGridLinesPageTitle), ChartAxesSmartPanel.ChartXAxisMajorGridLinesPageTitle, ChartAxesSmartPanel.Major_Gridlines_16);
            builder.Steps.Add(page4);
            var page5 = new WizardStep(builder, new ChartAxisMinorGridlinesPage(chartDesigner, true), string.Format(ChartAxesSmartPanel.ChartSmartPanelAxesTitle, ChartAxesSmartPanel.ChartXAxisHomePageTitle, ChartAxesSmartPanel.ChartXAxisMinorGridLinesPageTitle), ChartAxesSmartPanel.ChartXAxisMinorGridLinesPageTitle, ChartAxesSmartPanel.Minor_Gridlines_16);
            builder.Steps.Add(page5);
            var page6 = new WizardStep(builder, new ChartAxisScalePage(chartDesigner, true), string.Format(ChartAxesSmartPanel.ChartSmartPanelAxesTitle, ChartAxesSmartPanel.ChartXAxisHomePageTitle, ChartAxesSmartPanel.ChartXAxisScalePageTitle), ChartAxesSmartPanel.ChartXAxisScalePageTitle, ChartAxesSmartPanel.Scale_16);
            builder.Steps.Add(page6);
            var page7 = new WizardStep(builder, new ChartAxisOtherPage(chartDesigner, true), string.Format(ChartAxesSmartPanel.ChartSmartPanelAxesTitle, ChartAxesSmartPanel.ChartXAxisHomePageTitle, ChartAxesSmartPanel.ChartXAxisOtherPageTitle), ChartAxesSmartPanel.ChartXAxisOtherPageTitle, ChartAxesSmartPanel.Other_16);
            builder.Steps.Add(page7);

            // AxisXTitle opens the title step, AxisXLabel the labels step (page3) and AxisXLine
            // the line style step (page2), because style was added before labels. The gridline,
            // scale and other steps are never preselected.
            if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisXTitle)
            {
                builder.CurrentStep = page1;
            }
            else if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisXLabel)
            {
                builder.CurrentStep = page3;
            }
            else if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisXLine)
            {
                builder.CurrentStep = page2;
            }


            return builder;
        }


        /// <summary>
        /// One step over ChartYAxesListPage, built with the title-only overload. It is made current
        /// directly, without reading SmartPanelTarget.
        /// </summary>
        public static WizardGroup BuildYAxisChildSmartPanel(ChartDesigner chartDesigner)
        {
            var builder = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            var yAxesPage = new ChartYAxesListPage(chartDesigner);

            var page1 = new WizardStep(builder, yAxesPage, ChartAxesSmartPanel.ChartYAxisPageTitle);
            builder.Steps.Add(page1);
            builder.CurrentStep = page1;

            return builder;
        }

        /// <summary>
        /// General and style steps for the legend. A Legend target opens the style step, page2, and
        /// any other target leaves CurrentStep unset.
        /// </summary>
        public static WizardGroup BuildLegendChildSmartPanel(ChartDesigner chartDesigner)
        {
            var builder = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            var page1 = new WizardStep(builder, new ChartLegendGeneralPage(chartDesigner), string.Format(ChartLegendSmartPanel.ChartSmartPanelLegendTitle, ChartLegendSmartPanel.ChartLegendGeneralPageTitle), ChartLegendSmartPanel.ChartLegendGeneralPageTitle, ChartLegendSmartPanel.Legend_16);
            builder.Steps.Add(page1);
            var page2 = new WizardStep(builder, new ChartLegendStylePage(chartDesigner), string.Format(ChartLegendSmartPanel.ChartSmartPanelLegendTitle, ChartLegendSmartPanel.ChartLegendStylePageTitle), ChartLegendSmartPanel.ChartLegendStylePageTitle, ChartLegendSmartPanel.Style_16);
            builder.Steps.Add(page2);
            if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.Legend)
            {
                builder.CurrentStep = page2;
            }
            return builder;
        }

        /// <summary>
        /// Single step for custom palette colors, titled by formatting the appearance title
        /// resource and reusing the palette icon from the appearance palette step.
        /// </summary>
        public static WizardGroup BuildCustomPaletteColorsPanel(ChartDesigner chartDesigner)
        {
            var builder = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            var page1 = new WizardStep(builder, new ChartCustomPaletteColorsPage(chartDesigner), string.Format(ChartAppearanceSmartPanel.ChartSmartPanelAppearanceTitle, ChartAppearanceSmartPanel.ChartAppearanceCustomPaletteColorsPageTitle), ChartAppearanceSmartPanel.ChartAppearanceCustomPaletteColorsPageTitle, ChartAppearanceSmartPanel.Palette_16);
            builder.Steps.Add(page1);
            return builder;
        }
    }
}
