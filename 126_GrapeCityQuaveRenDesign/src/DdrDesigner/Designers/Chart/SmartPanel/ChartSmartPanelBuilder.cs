/*
 * Builds the wizard groups that make up the chart designer's smart panel: a main group with one
 * step per top-level page, and smaller groups for data, grouping, series values, appearance, axes,
 * legend and palette pages. Every builder follows the same pattern: it creates a WizardGroup on
 * the chart report item's Site, appends WizardStep objects that each wrap a page built around the
 * same ChartDesigner, and returns the group. Several builders read chartDesigner.SmartPanelTarget
 * to choose CurrentStep, so the panel opens on the page for the chart element the user picked. The
 * main, axes and X-axis groups resolve the same target at each level, so one click leads to the
 * same page all the way down. The static constructor registers the resource classes once, before
 * any builder runs.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Tools;
using System;
using GrapeCity.QuaveRen.Design.UI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	/// <summary>
	/// Stateless factory: nothing is cached between calls, so each call returns a new group with
	/// new page instances.
	/// </summary>
	internal static class ChartSmartPanelBuilder
	{
		/// <summary>
		/// A static constructor runs once, before the first call to any builder, so these five
		/// resource types are handed to EmbeddedResourceManager.InjectTo before any builder reads
		/// their strings or images.
		/// </summary>
		static ChartSmartPanelBuilder()
		{
			EmbeddedResourceManager.InjectTo(new Type[] {
				typeof(GrapeCity.QuaveRen.Design.Resources.ChartHomeSmartPanel),
				typeof(GrapeCity.QuaveRen.Design.Resources.ChartDataSmartPanel),
				typeof(GrapeCity.QuaveRen.Design.Resources.ChartAppearanceSmartPanel),
				typeof(GrapeCity.QuaveRen.Design.Resources.ChartAxesSmartPanel),
				typeof(GrapeCity.QuaveRen.Design.Resources.ChartLegendSmartPanel),
			});
		}

		/// <summary>
		/// Step order here is Home, Gallery, Data, Appearance, Axes, Legend, then Data Output, and
		/// it sets the panel's order. The Appearance, Axes and Legend steps are kept in locals
		/// because the target check below may select them.
		/// </summary>
		public static WizardGroup BuildMainSmartPanel(ChartDesigner chartDesigner)
		{
			WizardGroup mainSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

			// The Home step passes the same title resource in both string slots, where the other
			// steps pass separate title and name resources.
			mainSmartPanel.Steps.Add(new WizardStep(mainSmartPanel, new ChartHomePage(chartDesigner), ChartHomeSmartPanel.ChartSmartPanelHomePageTitle, ChartHomeSmartPanel.ChartSmartPanelHomePageTitle, CommonSmartPanel.Home));
			mainSmartPanel.Steps.Add(new WizardStep(mainSmartPanel, new ChartGalleryPage(chartDesigner), ChartHomeSmartPanel.ChartSmartPanelGalleryTitle, ChartHomeSmartPanel.ChartSmartPanelGalleryName, ChartHomeSmartPanel.Chart_Gallery_16));
			mainSmartPanel.Steps.Add(new WizardStep(mainSmartPanel, new ChartDataHomePage(chartDesigner), ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartDataSmartPanel.ChartSmartPanelDataName, ChartHomeSmartPanel.Data_16));

			WizardStep appearanceStep = new WizardStep(mainSmartPanel, new ChartAppearanceHomePage(chartDesigner), ChartAppearanceSmartPanel.ChartSmartPanelAppearanceTitle, ChartAppearanceSmartPanel.ChartSmartPanelAppearanceName, ChartHomeSmartPanel.Appearance_16);
			mainSmartPanel.Steps.Add(appearanceStep);

			WizardStep axesStep = new WizardStep(mainSmartPanel, new ChartAxesHomePage(chartDesigner), ChartAxesSmartPanel.ChartSmartPanelAxesTitle, ChartAxesSmartPanel.ChartSmartPanelAxesName, ChartHomeSmartPanel.Axes_16);
			mainSmartPanel.Steps.Add(axesStep);

			WizardStep legendStep = new WizardStep(mainSmartPanel, new ChartLegendHomePage(chartDesigner), ChartLegendSmartPanel.ChartSmartPanelLegendTitle, ChartLegendSmartPanel.ChartSmartPanelLegendName, ChartHomeSmartPanel.Legend_16);
			mainSmartPanel.Steps.Add(legendStep);

			// Maps the clicked chart element to a top-level step. For example, a target of
			// AxisYLine matches the axes branch and selects axesStep. BuildAxesChildSmartPanel
			// then picks the Y-axis step for that same target. Any target not listed here, such as
			// the home page, leaves CurrentStep unset, so the group uses whatever default
			// WizardGroup has.
			if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.Legend)
				mainSmartPanel.CurrentStep = legendStep;
			else if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.PlotArea || chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.Title)
				mainSmartPanel.CurrentStep = appearanceStep;
			else if (
				chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisXLabel
				|| chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisXLine
				|| chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisXTitle
				|| chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisYLabel
				|| chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisYLine
				|| chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisYTitle
				|| chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.ReferenceLine)
				mainSmartPanel.CurrentStep = axesStep;

			// Data Output is added after CurrentStep is chosen and ends up as the seventh and last
			// step. No target maps to it, so this ordering does not affect which step is selected.
			mainSmartPanel.Steps.Add(new WizardStep(mainSmartPanel, new ChartDataOutputPage(chartDesigner), ChartDataSmartPanel.ChartSmartPanelDataOutputPageTitle, ChartDataSmartPanel.ChartSmartPanelDataOutputName, CommonSmartPanel.Data_Output_16));

			return mainSmartPanel;
		}

		/// <summary>
		/// Single-step group for data filters. ChartSmartPanelDataTitle is used here as a format
		/// pattern, and the filters label fills its placeholder. The main panel passes the same
		/// resource unformatted.
		/// </summary>
		public static WizardGroup BuildFiltersSmartPanel(ChartDesigner chartDesigner)
		{
			WizardGroup filtersSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

			filtersSmartPanel.Steps.Add(new WizardStep(filtersSmartPanel, new ChartDataFiltersPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartHomeSmartPanel.ChartFiltersLabelTitle), ChartHomeSmartPanel.ChartFiltersLabelTitle, CommonSmartPanel.Filters_16));

			return filtersSmartPanel;
		}

		/// <summary>
		/// Single-step group for the series groups list, with its title formatted the same way as
		/// the filters group.
		/// </summary>
		public static WizardGroup BuildSeriesGroupingSmartPanel(ChartDesigner chartDesigner)
		{
			WizardGroup groupingSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

			groupingSmartPanel.Steps.Add(new WizardStep(groupingSmartPanel, new ChartSeriesGroupingListPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartDataSmartPanel.ChartSeriesGroupsLabelTitle), ChartDataSmartPanel.ChartSeriesGroupsLabelTitle, ChartDataSmartPanel.SeriesGroups_16));

			return groupingSmartPanel;
		}

		/// <summary>
		/// Single-step group for the category groups list; only the page class, label and image
		/// differ from the series version.
		/// </summary>
		public static WizardGroup BuildCategoryGroupingSmartPanel(ChartDesigner chartDesigner)
		{
			WizardGroup groupingSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

			groupingSmartPanel.Steps.Add(new WizardStep(groupingSmartPanel, new ChartCategoryGroupingListPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartDataSmartPanel.ChartCategoryGroupsLabelTitle), ChartDataSmartPanel.ChartCategoryGroupsLabelTitle, ChartDataSmartPanel.CategoryGroups_16));

			return groupingSmartPanel;
		}

		/// <summary>
		/// Single-step group for the series values list. It uses the same page class as the second
		/// step of BuildDataChildSmartPanel, but each call creates a new page instance.
		/// </summary>
		public static WizardGroup BuildDataValuesSmartPanel(ChartDesigner chartDesigner)
		{
			WizardGroup valuesSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

			valuesSmartPanel.Steps.Add(new WizardStep(valuesSmartPanel, new ChartSeriesListPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartDataSmartPanel.ChartSmartPanelSeriesValuesTitle), ChartDataSmartPanel.ChartSmartPanelSeriesValuesTitle, ChartDataSmartPanel.Values_16));

			return valuesSmartPanel;
		}

		/// <summary>
		/// Gathers the data pages into one six-step group: General, values, category groups, series
		/// groups, filters, then data output. No target check is made, so the group opens on its
		/// default step. Each title uses the data title as a format pattern with the page's own
		/// label.
		/// </summary>
		public static WizardGroup BuildDataChildSmartPanel(ChartDesigner chartDesigner)
		{
			WizardGroup dataChildSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

			dataChildSmartPanel.Steps.Add(new WizardStep(dataChildSmartPanel, new ChartGeneralPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, CommonSmartPanel.General), CommonSmartPanel.General, TableSmartPanel.General_16));
			dataChildSmartPanel.Steps.Add(new WizardStep(dataChildSmartPanel, new ChartSeriesListPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartDataSmartPanel.ChartSmartPanelSeriesValuesTitle), ChartDataSmartPanel.ChartSmartPanelSeriesValuesTitle, ChartDataSmartPanel.Values_16));
			dataChildSmartPanel.Steps.Add(new WizardStep(dataChildSmartPanel, new ChartCategoryGroupingListPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartDataSmartPanel.ChartCategoryGroupsLabelTitle), ChartDataSmartPanel.ChartCategoryGroupsLabelTitle, ChartDataSmartPanel.CategoryGroups_16));
			dataChildSmartPanel.Steps.Add(new WizardStep(dataChildSmartPanel, new ChartSeriesGroupingListPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartDataSmartPanel.ChartSeriesGroupsLabelTitle), ChartDataSmartPanel.ChartSeriesGroupsLabelTitle, ChartDataSmartPanel.SeriesGroups_16));
			dataChildSmartPanel.Steps.Add(new WizardStep(dataChildSmartPanel, new ChartDataFiltersPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartHomeSmartPanel.ChartFiltersLabelTitle), ChartHomeSmartPanel.ChartFiltersLabelTitle, CommonSmartPanel.Filters_16));
			// Unlike the main panel's Data Output step, this title is formatted from the data
			// output name resource rather than the data output page title resource.
			dataChildSmartPanel.Steps.Add(new WizardStep(dataChildSmartPanel, new ChartDataOutputPage(chartDesigner), string.Format(ChartDataSmartPanel.ChartSmartPanelDataTitle, ChartDataSmartPanel.ChartSmartPanelDataOutputName), ChartDataSmartPanel.ChartSmartPanelDataOutputName, CommonSmartPanel.Data_Output_16));

			return dataChildSmartPanel;
		}

		/// <summary>
		/// Each of the six pages receives both the designer and the caller's listPage, so every
		/// page in this group holds a reference to the same list page instance. These steps use the
		/// four-argument WizardStep form, with one string and an image and no formatted title.
		/// </summary>
		public static WizardGroup BuildSeriesValuesChildSmartPanel(ChartSeriesListPage listPage, ChartDesigner chartDesigner)
		{
			WizardGroup seriesValuesChildSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

			seriesValuesChildSmartPanel.Steps.Add(new WizardStep(seriesValuesChildSmartPanel, new ChartDataSeriesValuesEditPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSmartPanelSeriesValuesValuesTitle, ChartDataSmartPanel.Values_16));
			seriesValuesChildSmartPanel.Steps.Add(new WizardStep(seriesValuesChildSmartPanel, new ChartDataSeriesValuesStylePage(chartDesigner, listPage), ChartDataSmartPanel.ChartSmartPanelSeriesValuesStyleTitle, ChartDataSmartPanel.Values_Style_16));
			seriesValuesChildSmartPanel.Steps.Add(new WizardStep(seriesValuesChildSmartPanel, new ChartDataSeriesValuesMarkersPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSmartPanelSeriesValuesMarkersTitle, ChartDataSmartPanel.Values_DataMarkers_16));
			seriesValuesChildSmartPanel.Steps.Add(new WizardStep(seriesValuesChildSmartPanel, new ChartDataSeriesValuesPointLabelsPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSmartPanelSeriesValuesLablesTitle, ChartDataSmartPanel.Values_PointLabels_16));
			seriesValuesChildSmartPanel.Steps.Add(new WizardStep(seriesValuesChildSmartPanel, new ChartDataSeriesValuesActionPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSmartPanelSeriesValuesActionTitle, CommonSmartPanel.Action_16));
			seriesValuesChildSmartPanel.Steps.Add(new WizardStep(seriesValuesChildSmartPanel, new ChartDataSeriesValuesDataOutputPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSmartPanelSeriesValuesDataOutputTitle, CommonSmartPanel.Data_Output_16));

			return seriesValuesChildSmartPanel;
		}

		/// <summary>
		/// The four pages (general, filters, sorting, data output) are the shared ChartGroups*Page
		/// classes, which also accept a ChartSeriesGroupingListPage in the builder below. This
		/// builder differs from that one only in its list page type, strings and first image.
		/// </summary>
		public static WizardGroup BuildCategoryGroupingChildSmartPanel(ChartCategoryGroupingListPage listPage, ChartDesigner chartDesigner)
		{
			WizardGroup groupingChildSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

			groupingChildSmartPanel.Steps.Add(new WizardStep(groupingChildSmartPanel, new ChartGroupsGeneralPage(chartDesigner, listPage), ChartDataSmartPanel.ChartCategoryGroupsGeneralLabelTitle, ChartDataSmartPanel.CategoryGroups_16));
			groupingChildSmartPanel.Steps.Add(new WizardStep(groupingChildSmartPanel, new ChartGroupsFiltersPage(chartDesigner, listPage), ChartDataSmartPanel.ChartCategoryGroupsFiltersLabelTitle, CommonSmartPanel.Filters_16));
			groupingChildSmartPanel.Steps.Add(new WizardStep(groupingChildSmartPanel, new ChartGroupsSortingPage(chartDesigner, listPage), ChartDataSmartPanel.ChartCategoryGroupsSortingLabelTitle, CommonSmartPanel.Sorting_16));
			groupingChildSmartPanel.Steps.Add(new WizardStep(groupingChildSmartPanel, new ChartGroupsDataOutputPage(chartDesigner, listPage), ChartDataSmartPanel.ChartCategoryGroupsDataOutputLabelTitle, CommonSmartPanel.Data_Output_16));

			return groupingChildSmartPanel;
		}

		/// <summary>
		/// Mirrors BuildCategoryGroupingChildSmartPanel with series resources. The page classes,
		/// their order and the shared listPage argument are the same.
		/// </summary>
		public static WizardGroup BuildSeriesGroupingChildSmartPanel(ChartSeriesGroupingListPage listPage, ChartDesigner chartDesigner)
		{
			WizardGroup groupingChildSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

			groupingChildSmartPanel.Steps.Add(new WizardStep(groupingChildSmartPanel, new ChartGroupsGeneralPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSeriesGroupsGeneralLabelTitle, ChartDataSmartPanel.SeriesGroups_16));
			groupingChildSmartPanel.Steps.Add(new WizardStep(groupingChildSmartPanel, new ChartGroupsFiltersPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSeriesGroupsFiltersLabelTitle, CommonSmartPanel.Filters_16));
			groupingChildSmartPanel.Steps.Add(new WizardStep(groupingChildSmartPanel, new ChartGroupsSortingPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSeriesGroupsSortingLabelTitle, CommonSmartPanel.Sorting_16));
			groupingChildSmartPanel.Steps.Add(new WizardStep(groupingChildSmartPanel, new ChartGroupsDataOutputPage(chartDesigner, listPage), ChartDataSmartPanel.ChartSeriesGroupsDataOutputLabelTitle, CommonSmartPanel.Data_Output_16));

			return groupingChildSmartPanel;
		}

		/// <summary>
		/// Six appearance pages in order: gallery, title, palette, chart area, plot area, 3D
		/// effect. The title and plot-area steps are kept in locals for the target check at the
		/// end. Each title formats the appearance title pattern with the page's own title.
		/// </summary>
		public static WizardGroup BuildAppearanceChildSmartPanel(ChartDesigner chartDesigner)
		{
			WizardGroup appearanceChildSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

			appearanceChildSmartPanel.Steps.Add(new WizardStep(appearanceChildSmartPanel, new ChartGalleryPage(chartDesigner), string.Format(ChartAppearanceSmartPanel.ChartSmartPanelAppearanceTitle, ChartHomeSmartPanel.ChartSmartPanelGalleryName), ChartHomeSmartPanel.ChartSmartPanelGalleryName, ChartHomeSmartPanel.Chart_Gallery_16));

			var titleStep = new WizardStep(appearanceChildSmartPanel, new ChartAppearanceTitlePage(chartDesigner), string.Format(ChartAppearanceSmartPanel.ChartSmartPanelAppearanceTitle, ChartAppearanceSmartPanel.ChartAppearanceTitlePageTitle), ChartAppearanceSmartPanel.ChartAppearanceTitlePageTitle, ChartAppearanceSmartPanel.Title_16);
			appearanceChildSmartPanel.Steps.Add(titleStep);
			appearanceChildSmartPanel.Steps.Add(new WizardStep(appearanceChildSmartPanel, new ChartAppearancePalettePage(chartDesigner), string.Format(ChartAppearanceSmartPanel.ChartSmartPanelAppearanceTitle, ChartAppearanceSmartPanel.ChartAppearancePalettePageTitle), ChartAppearanceSmartPanel.ChartAppearancePalettePageTitle, ChartAppearanceSmartPanel.Palette_16));
			appearanceChildSmartPanel.Steps.Add(new WizardStep(appearanceChildSmartPanel, new ChartAppearanceChartAreaPage(chartDesigner), string.Format(ChartAppearanceSmartPanel.ChartSmartPanelAppearanceTitle, ChartAppearanceSmartPanel.ChartAppearanceChartAreaPageTitle), ChartAppearanceSmartPanel.ChartAppearanceChartAreaPageTitle, ChartAppearanceSmartPanel.Chart_Area_16));

			var plotAreaStep = new WizardStep(appearanceChildSmartPanel, new ChartAppearancePlotAreaPage(chartDesigner), string.Format(ChartAppearanceSmartPanel.ChartSmartPanelAppearanceTitle, ChartAppearanceSmartPanel.ChartAppearancePlotAreaPageTitle), ChartAppearanceSmartPanel.ChartAppearancePlotAreaPageTitle, ChartAppearanceSmartPanel.Plot_Area_16);
			appearanceChildSmartPanel.Steps.Add(plotAreaStep);

			appearanceChildSmartPanel.Steps.Add(new WizardStep(appearanceChildSmartPanel, new ChartAppearance3DEffectPage(chartDesigner), string.Format(ChartAppearanceSmartPanel.ChartSmartPanelAppearanceTitle, ChartAppearanceSmartPanel.ChartAppearance3DEffectPageTitle), ChartAppearanceSmartPanel.ChartAppearance3DEffectPageTitle, ChartAppearanceSmartPanel._3D_Effect_16));

			// Completes the routing that began in BuildMainSmartPanel, which sent both PlotArea
			// and Title to its appearance step. Here PlotArea selects the fifth step and Title
			// selects the second. Any other target leaves the default step.
			if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.PlotArea)
				appearanceChildSmartPanel.CurrentStep = plotAreaStep;
			else if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.Title)
				appearanceChildSmartPanel.CurrentStep = titleStep;

			return appearanceChildSmartPanel;
		}

		/// <summary>
		/// Two steps that both use ChartAxisHomePage and differ only in the TargetAxis value passed
		/// in. The X step comes first.
		/// </summary>
		public static WizardGroup BuildAxesChildSmartPanel(ChartDesigner chartDesigner)
		{
			WizardGroup axesChildSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

			var xAxisStep = new WizardStep(axesChildSmartPanel, new ChartAxisHomePage(chartDesigner, TargetAxis.X), ChartAxesSmartPanel.ChartXAxisHomePageTitle, ChartAxesGeneralSmartPanel.Axes_X_16);
			axesChildSmartPanel.Steps.Add(xAxisStep);

			var yAxisStep = new WizardStep(axesChildSmartPanel, new ChartAxisHomePage(chartDesigner, TargetAxis.Y), ChartAxesSmartPanel.ChartYAxisHomePageTitle, ChartAxesGeneralSmartPanel.Axes_Y_16);
			axesChildSmartPanel.Steps.Add(yAxisStep);

			// The switch has no default case, so targets outside these seven leave CurrentStep
			// unchanged. ReferenceLine is grouped with the Y-axis targets and so opens the Y step.
			switch (chartDesigner.SmartPanelTarget)
			{
			case ChartDesigner.SmartPanelPage.AxisXLabel:
			case ChartDesigner.SmartPanelPage.AxisXLine:
			case ChartDesigner.SmartPanelPage.AxisXTitle:
				axesChildSmartPanel.CurrentStep = xAxisStep;
				break;
			case ChartDesigner.SmartPanelPage.AxisYLabel:
			case ChartDesigner.SmartPanelPage.AxisYLine:
			case ChartDesigner.SmartPanelPage.AxisYTitle:
			case ChartDesigner.SmartPanelPage.ReferenceLine:
				axesChildSmartPanel.CurrentStep = yAxisStep;
				break;
			}

			return axesChildSmartPanel;
		}

		/// <summary>
		/// X-axis detail pages in order: title, line style, labels, major gridlines, minor
		/// gridlines, scale, other. Every page receives true as an argument. Titles use the axes
		/// title resource as a two-placeholder pattern, filled with the X-axis home title and the
		/// page's own title.
		/// </summary>
		public static WizardGroup BuildXAxisChildSmartPanel(ChartDesigner chartDesigner)
		{
			WizardGroup xAxisChildSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

			// The title page takes null as its third argument. The step is kept so an AxisXTitle
			// target can select it.
			var titlePageStep = new WizardStep(xAxisChildSmartPanel, new ChartAxisTitlePage(chartDesigner, true, null), string.Format(ChartAxesSmartPanel.ChartSmartPanelAxesTitle, ChartAxesSmartPanel.ChartXAxisHomePageTitle, ChartAxesSmartPanel.ChartXAxisTitlePageTitle), ChartAxesSmartPanel.ChartXAxisTitlePageTitle, ChartAxesSmartPanel.Title_16);
			xAxisChildSmartPanel.Steps.Add(titlePageStep);

			// Wraps the chart's category axis in a DesignAxis and builds a StyleDesigner over that
			// axis's Style. The StyleDesigner gets the chart's Site, the same Site every group in
			// this class is created with.
			var chart = chartDesigner.ReportItem;
			var xAxis = new DesignAxis(chart.CategoryAxis.Axis, chart);
			StyleDesigner xAxisDesigner = new StyleDesigner(xAxis.Style, chart);
			xAxisDesigner.Site = chart.Site;

			// The line-style page and the labels page below share the one xAxisDesigner instance.
			// The gridline, scale and other pages receive only the chartDesigner.
			var axisLineStep = new WizardStep(xAxisChildSmartPanel, new ChartAxisStylePage(xAxisDesigner, chartDesigner, true), string.Format(ChartAxesSmartPanel.ChartSmartPanelAxesTitle, ChartAxesSmartPanel.ChartXAxisHomePageTitle, ChartAxesSmartPanel.ChartXAxisLineStylePageTitle), ChartAxesSmartPanel.ChartXAxisLineStylePageTitle, ChartAxesSmartPanel.LineStyle_16);
			xAxisChildSmartPanel.Steps.Add(axisLineStep);

			var tickLabelStep = new WizardStep(xAxisChildSmartPanel, new ChartAxisLabelsPage(xAxisDesigner, chartDesigner, true), string.Format(ChartAxesSmartPanel.ChartSmartPanelAxesTitle, ChartAxesSmartPanel.ChartXAxisHomePageTitle, ChartAxesSmartPanel.ChartXAxisLabelsPageTitle), ChartAxesSmartPanel.ChartXAxisLabelsPageTitle, ChartAxesSmartPanel.Labels_16);
			xAxisChildSmartPanel.Steps.Add(tickLabelStep);

			xAxisChildSmartPanel.Steps.Add(new WizardStep(xAxisChildSmartPanel, new ChartAxisMajorGridlinesPage(chartDesigner, true), string.Format(ChartAxesSmartPanel.ChartSmartPanelAxesTitle, ChartAxesSmartPanel.ChartXAxisHomePageTitle, ChartAxesSmartPanel.ChartXAxisMajorGridLinesPageTitle), ChartAxesSmartPanel.ChartXAxisMajorGridLinesPageTitle, ChartAxesSmartPanel.Major_Gridlines_16));
			xAxisChildSmartPanel.Steps.Add(new WizardStep(xAxisChildSmartPanel, new ChartAxisMinorGridlinesPage(chartDesigner, true), string.Format(ChartAxesSmartPanel.ChartSmartPanelAxesTitle, ChartAxesSmartPanel.ChartXAxisHomePageTitle, ChartAxesSmartPanel.ChartXAxisMinorGridLinesPageTitle), ChartAxesSmartPanel.ChartXAxisMinorGridLinesPageTitle, ChartAxesSmartPanel.Minor_Gridlines_16));
			xAxisChildSmartPanel.Steps.Add(new WizardStep(xAxisChildSmartPanel, new ChartAxisScalePage(chartDesigner, true), string.Format(ChartAxesSmartPanel.ChartSmartPanelAxesTitle, ChartAxesSmartPanel.ChartXAxisHomePageTitle, ChartAxesSmartPanel.ChartXAxisScalePageTitle), ChartAxesSmartPanel.ChartXAxisScalePageTitle, ChartAxesSmartPanel.Scale_16));
			xAxisChildSmartPanel.Steps.Add(new WizardStep(xAxisChildSmartPanel, new ChartAxisOtherPage(chartDesigner, true), string.Format(ChartAxesSmartPanel.ChartSmartPanelAxesTitle, ChartAxesSmartPanel.ChartXAxisHomePageTitle, ChartAxesSmartPanel.ChartXAxisOtherPageTitle), ChartAxesSmartPanel.ChartXAxisOtherPageTitle, ChartAxesSmartPanel.Other_16));

			// Final level of X-axis routing. For example, clicking an X-axis label sets the target
			// to AxisXLabel: the main group selects the axes step, the axes group selects the X
			// step, and this group selects the labels step. The gridline, scale and other steps
			// are never preselected.
			if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisXTitle)
				xAxisChildSmartPanel.CurrentStep = titlePageStep;
			else if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisXLabel)
				xAxisChildSmartPanel.CurrentStep = tickLabelStep;
			else if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisXLine)
				xAxisChildSmartPanel.CurrentStep = axisLineStep;

			return xAxisChildSmartPanel;
		}

		/// <summary>
		/// Holds a single ChartYAxesListPage step, built with the three-argument WizardStep form
		/// that passes no image. CurrentStep is set unconditionally, so the Y-axis group always
		/// opens on this list page whatever the target.
		/// </summary>
		public static WizardGroup BuildYAxisChildSmartPanel(ChartDesigner chartDesigner)
		{
			WizardGroup yAxisChildSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

			ChartYAxesListPage yLRListPage = new ChartYAxesListPage(chartDesigner);
			var yLeftStep = new WizardStep(yAxisChildSmartPanel, yLRListPage, ChartAxesSmartPanel.ChartYAxisPageTitle);
			yAxisChildSmartPanel.Steps.Add(yLeftStep);
			yAxisChildSmartPanel.CurrentStep = yLeftStep;

			return yAxisChildSmartPanel;
		}

		/// <summary>
		/// Two legend steps, general then style, with titles formatted from the legend title
		/// pattern.
		/// </summary>
		public static WizardGroup BuildLegendChildSmartPanel(ChartDesigner chartDesigner)
		{
			WizardGroup legendChildSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

			var generalPageStep = new WizardStep(legendChildSmartPanel, new ChartLegendGeneralPage(chartDesigner), string.Format(ChartLegendSmartPanel.ChartSmartPanelLegendTitle, ChartLegendSmartPanel.ChartLegendGeneralPageTitle), ChartLegendSmartPanel.ChartLegendGeneralPageTitle, ChartLegendSmartPanel.Legend_16);
			legendChildSmartPanel.Steps.Add(generalPageStep);

			var stylePageStep = new WizardStep(legendChildSmartPanel, new ChartLegendStylePage(chartDesigner), string.Format(ChartLegendSmartPanel.ChartSmartPanelLegendTitle, ChartLegendSmartPanel.ChartLegendStylePageTitle), ChartLegendSmartPanel.ChartLegendStylePageTitle, ChartLegendSmartPanel.Style_16);
			legendChildSmartPanel.Steps.Add(stylePageStep);

			// A Legend target selects the style page, the second step, not the first. Any other
			// target leaves the default.
			if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.Legend)
				legendChildSmartPanel.CurrentStep = stylePageStep;

			return legendChildSmartPanel;
		}

		/// <summary>
		/// Single-step group for editing custom palette colors. It reuses the palette image from
		/// the appearance group, and its title is formatted from the appearance title pattern.
		/// </summary>
		public static WizardGroup BuildCustomPaletteColorsPanel(ChartDesigner chartDesigner)
		{
			WizardGroup childSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

			childSmartPanel.Steps.Add(new WizardStep(childSmartPanel, new ChartCustomPaletteColorsPage(chartDesigner), string.Format(ChartAppearanceSmartPanel.ChartSmartPanelAppearanceTitle, ChartAppearanceSmartPanel.ChartAppearanceCustomPaletteColorsPageTitle), ChartAppearanceSmartPanel.ChartAppearanceCustomPaletteColorsPageTitle, ChartAppearanceSmartPanel.Palette_16));

			return childSmartPanel;
		}
	}

}
