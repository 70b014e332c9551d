/*
 * Builds the wizard groups that the chart designer's smart panels display: one group for each area
 * of the chart (appearance, legend, axis, header, footer, plot, filters, actions), the child
 * panels opened from list pages, and the chart creation wizard. Every builder creates a new
 * WizardGroup bound to the report item's Site, wraps designer pages in WizardSteps, and adds them
 * to the group's Steps in the order the panel shows them. Step titles come from resource format
 * strings filled with a page heading. The plot builders set step visibility from the current chart
 * template and rebuild the step list when the user picks another template. IsLabelsSupported
 * decides which templates get a labels step.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI;
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using System.Drawing;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel.DV;
using TemplateManager = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI.TemplateManager;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    /// <summary>
    /// Holds no state, so every call returns a new group with new page instances that share nothing
    /// with groups from earlier calls.
    /// </summary>
    internal static class DvChartSmartPanelBuilder
    {
        /// <summary>
        /// Builds the chart-level panel with five steps: general, filters, palette, appearance and
        /// plot area.
        /// </summary>
        public static WizardGroup BuildAppearancePanel(DvChartDesigner chartDesigner)
        {
            // Both leading arguments are null in every builder here; only the designer's Site is
            // passed, so all groups are bound to the report item being edited.
            var appearancePanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            // Each title fills the general-panel format with the step's heading, and the same
            // heading is also passed on its own as the step's short label, followed by a 16-pixel
            // icon resource.
            var generalStep = new WizardStep(appearancePanel,
                new ChartGeneralPage(chartDesigner),
                string.Format(DvChartSmartPanel.CharGeneralPanelTitleFormat, DvChartSmartPanel.GeneralPageHeading),
                DvChartSmartPanel.GeneralPageHeading,
                CommonSmartPanel.Home);

            var chartFilterStep = new WizardStep(appearancePanel, new ChartDataFiltersPage(chartDesigner),
            string.Format(DvChartSmartPanel.CharGeneralPanelTitleFormat, ChartHomeSmartPanel.ChartFiltersLabelTitle),
            ChartHomeSmartPanel.ChartFiltersLabelTitle,
            CommonSmartPanel.Filters_16);

            var appearanceStep = new WizardStep(appearancePanel,
                new ChartAppearancePage(chartDesigner),
                string.Format(DvChartSmartPanel.CharGeneralPanelTitleFormat, DvChartSmartPanel.AppearancePageHeading),
                DvChartSmartPanel.AppearancePageHeading,
                ChartHomeSmartPanel.Appearance_16);

            var plotAreaStep = new WizardStep(appearancePanel,
                new ChartPlotAreaPage(chartDesigner),
                string.Format(DvChartSmartPanel.CharGeneralPanelTitleFormat, DvChartSmartPanel.PlotAreaPageHeading),
                DvChartSmartPanel.PlotAreaPageHeading,
                ChartAppearanceSmartPanel.Plot_Area_16);

            var paletteStep = new WizardStep(appearancePanel,
                new ChartPalettePage(chartDesigner),
                string.Format(DvChartSmartPanel.CharGeneralPanelTitleFormat, DvChartSmartPanel.PalettePageHeading),
                DvChartSmartPanel.PalettePageHeading,
                ChartAppearanceSmartPanel.Palette_16);

            // The steps are added in a different order from the one they were created in, and the
            // Add calls set the order shown: palette comes before appearance and plot area, even
            // though it was created last.
            appearancePanel.Steps.Add(generalStep);
            appearancePanel.Steps.Add(chartFilterStep);
            appearancePanel.Steps.Add(paletteStep);
            appearancePanel.Steps.Add(appearanceStep);
            appearancePanel.Steps.Add(plotAreaStep);
            return appearancePanel;
        }
        /// <summary>
        /// Builds the reduced appearance panel for the chart wizard, with only the appearance and
        /// plot-area steps. It uses new page instances, separate from those in
        /// BuildAppearancePanel.
        /// </summary>
        public static WizardGroup BuildChartWizardAppearancePanel(DvChartDesigner chartDesigner)
        {
            var appearancePanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            var appearanceStep = new WizardStep(appearancePanel,
              new ChartAppearancePage(chartDesigner),
              string.Format(DvChartSmartPanel.CharGeneralPanelTitleFormat, DvChartSmartPanel.AppearancePageHeading),
              DvChartSmartPanel.AppearancePageHeading,
              ChartHomeSmartPanel.Appearance_16);

            var plotAreaStep = new WizardStep(appearancePanel,
                new ChartPlotAreaPage(chartDesigner),
                string.Format(DvChartSmartPanel.CharGeneralPanelTitleFormat, DvChartSmartPanel.PlotAreaPageHeading),
                DvChartSmartPanel.PlotAreaPageHeading,
                ChartAppearanceSmartPanel.Plot_Area_16);

            appearancePanel.Steps.Add(appearanceStep);
            appearancePanel.Steps.Add(plotAreaStep);

            return appearancePanel;
        }
        /// <summary>
        /// Builds the panel for the selected legend. Its title format and its step count depend on
        /// the legend type: Size legends get a fourth ranges step, and every other type gets three
        /// steps.
        /// </summary>
        public static WizardGroup BuildLegendPanel(DvChartDesigner chartDesigner)
        {
            var legendPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            // The explicit cast throws InvalidCastException when the designer's SelectedItem is
            // not a LegendDesigner, so callers must invoke this only while a legend is selected.
            var component = (LegendDesigner)chartDesigner.SelectedItem;
            // The generic legend format is kept for any LegendType other than Color, Shape or
            // Size, because the switch has no default branch.
            string label = DvChartSmartPanel.ChartLegendPanelTitleFormat;
            switch (component.Component.Type)
            {
                case LegendType.Color:
                    label = DvChartSmartPanel.ChartColorLegendPanelTitleFormat;
                    break;
                case LegendType.Shape:
                    label = DvChartSmartPanel.ChartShapeLegendPanelTitleFormat;
                    break;
                case LegendType.Size:
                    label = DvChartSmartPanel.ChartSizeLegendPanelTitleFormat;
                    break;
            }

            // The type-specific format chosen above is reused for every step title. For a Shape
            // legend, each title is the shape legend format filled with that step's heading.
            var titleStep = new WizardStep(legendPanel, new ChartLegendTitlePage(chartDesigner), string.Format(label, DvChartSmartPanel.TitlePageHeading),
                DvChartSmartPanel.TitlePageHeading, ChartAppearanceSmartPanel.Title_16);

            var appearanceStep = new WizardStep(legendPanel, new ChartLegendAppearancePage(chartDesigner, false), string.Format(label, DvChartSmartPanel.AppearancePageHeading),
                DvChartSmartPanel.AppearancePageHeading, ChartHomeSmartPanel.Appearance_16);

            // The false flag passed to the appearance and layout pages here is the counterpart of
            // the true flag that BuildGlobalLegendPanel passes to the same page types.
            var layoutStep = new WizardStep(legendPanel, new ChartLegendLayoutPage(chartDesigner, false), string.Format(label, DvChartSmartPanel.LayoutPageHeading),
                DvChartSmartPanel.LayoutPageHeading, TextBoxSmartPanel.Format_16);
            legendPanel.Steps.Add(titleStep);
            legendPanel.Steps.Add(appearanceStep);
            legendPanel.Steps.Add(layoutStep);

            // The ranges step is added last and only for Size legends, so Color and Shape legends
            // end with the layout step.
            if (component.Component.Type == LegendType.Size)
            {
                var rangesStep = new WizardStep(legendPanel,
                    new ChartLegendRangesListPage(chartDesigner),
                    string.Format(label, DvChartSmartPanel.RangesPageHeading),
                    DvChartSmartPanel.RangesPageHeading,
                    ChartDataSmartPanel.Values_16);
                legendPanel.Steps.Add(rangesStep);
            }
            return legendPanel;
        }

        /// <summary>
        /// Builds the panel for the chart-wide legend. It has only appearance and layout steps, and
        /// both pages are built with the flag set to true, unlike the per-legend panel.
        /// </summary>
        public static WizardGroup BuildGlobalLegendPanel(DvChartDesigner chartDesigner)
        {
            var legendPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            var appearanceStep = new WizardStep(legendPanel, new ChartLegendAppearancePage(chartDesigner, true), string.Format(DvChartSmartPanel.ChartGlobalLegendPanelTitleFormat, DvChartSmartPanel.AppearancePageHeading),
                DvChartSmartPanel.AppearancePageHeading, ChartHomeSmartPanel.Appearance_16);

            var layoutStep = new WizardStep(legendPanel, new ChartLegendLayoutPage(chartDesigner, true), string.Format(DvChartSmartPanel.ChartGlobalLegendPanelTitleFormat, DvChartSmartPanel.LayoutPageHeading),
                DvChartSmartPanel.LayoutPageHeading, TextBoxSmartPanel.Format_16);

            legendPanel.Steps.Add(appearanceStep);
            legendPanel.Steps.Add(layoutStep);

            return legendPanel;
        }

        /// <summary>
        /// Builds the axis panel with seven steps in a fixed order: title, layout, labels, line,
        /// minor gridlines, major gridlines and scale. All titles use the axis format.
        /// </summary>
        public static WizardGroup BuildAxisPanel(DvChartDesigner chartDesigner)
        {
            var axisPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            var titleStep = new WizardStep(axisPanel, new ChartAxisTitlePage(chartDesigner), string.Format(DvChartSmartPanel.CharAxisPanelTitleFormat, DvChartSmartPanel.TitlePageHeading),
                DvChartSmartPanel.TitlePageHeading, ChartAppearanceSmartPanel.Title_16);

            var layoutStep = new WizardStep(axisPanel, new ChartAxisLayoutPage(chartDesigner), string.Format(DvChartSmartPanel.CharAxisPanelTitleFormat, DvChartSmartPanel.LayoutPageHeading),
                DvChartSmartPanel.LayoutPageHeading, TextBoxSmartPanel.Format_16);

            var labelsStep = new WizardStep(axisPanel, new ChartAxisLabelsPage(chartDesigner), string.Format(DvChartSmartPanel.CharAxisPanelTitleFormat, DvChartSmartPanel.LabelsPageHeading),
                DvChartSmartPanel.LabelsPageHeading, ChartAxesSmartPanel.Labels_16);

            var lineStep = new WizardStep(axisPanel, new ChartAxisLinePage(chartDesigner), string.Format(DvChartSmartPanel.CharAxisPanelTitleFormat, DvChartSmartPanel.LinePageHeading),
                DvChartSmartPanel.LinePageHeading, ChartAxesSmartPanel.LineStyle_16);

            // Minor and major gridlines use the same page type. The bool argument tells them
            // apart: false for minor here, and true for major below.
            var minorGridlineStep = new WizardStep(axisPanel, new ChartAxisAxisGridLinePage(chartDesigner, false), string.Format(DvChartSmartPanel.CharAxisPanelTitleFormat, DvChartSmartPanel.MinorGridlinePageHeading),
                DvChartSmartPanel.MinorGridlinePageHeading, ChartAxesSmartPanel.Minor_Gridlines_16);

            var majorGridlineStep = new WizardStep(axisPanel, new ChartAxisAxisGridLinePage(chartDesigner, true), string.Format(DvChartSmartPanel.CharAxisPanelTitleFormat, DvChartSmartPanel.MajorGridlinePageHeading),
                DvChartSmartPanel.MajorGridlinePageHeading, ChartAxesSmartPanel.Major_Gridlines_16);

            var scaleStep = new WizardStep(axisPanel, new ChartAxisScalePage(chartDesigner), string.Format(DvChartSmartPanel.CharAxisPanelTitleFormat, DvChartSmartPanel.ScalePageHeading),
                DvChartSmartPanel.ScalePageHeading, ChartAxesSmartPanel.Scale_16);

            axisPanel.Steps.Add(titleStep);
            axisPanel.Steps.Add(layoutStep);
            axisPanel.Steps.Add(labelsStep);
            axisPanel.Steps.Add(lineStep);
            axisPanel.Steps.Add(minorGridlineStep);
            axisPanel.Steps.Add(majorGridlineStep);
            axisPanel.Steps.Add(scaleStep);

            return axisPanel;
        }

        /// <summary>
        /// Child panel for axis labels. It uses the shorter WizardStep constructor, which takes
        /// only a heading and no separate title or icon.
        /// </summary>
        public static WizardGroup BuildAxisLabelsChildSmartPanel(DvChartDesigner chartDesigner)
        {
            var axisLabelsChildSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            axisLabelsChildSmartPanel.Steps.Add(new WizardStep(axisLabelsChildSmartPanel, new ChartAxisLabelsGeneralPage(chartDesigner), DvChartSmartPanel.GeneralPageHeading));
            axisLabelsChildSmartPanel.Steps.Add(new WizardStep(axisLabelsChildSmartPanel, new ChartAxisLabelsAppearancePage(chartDesigner), DvChartSmartPanel.AppearancePageHeading));
            return axisLabelsChildSmartPanel;
        }

        /// <summary>
        /// Builds the header panel from the four header/footer page types, each given true.
        /// BuildFooterPanel builds the same four page types with false and uses the footer title
        /// format.
        /// </summary>
        public static WizardGroup BuildHeaderPanel(DvChartDesigner chartDesigner)
        {
            var headerPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            var generalStep = new WizardStep(headerPanel, new ChartHeaderFooterGeneralPage(chartDesigner, true), string.Format(DvChartSmartPanel.ChartHeaderPanelTitleFormat, DvChartSmartPanel.GeneralPageHeading),
                DvChartSmartPanel.GeneralPageHeading, CommonSmartPanel.Home);

            var appearanceStep = new WizardStep(headerPanel, new ChartHeaderFooterAppearancePage(chartDesigner, true), string.Format(DvChartSmartPanel.ChartHeaderPanelTitleFormat, DvChartSmartPanel.AppearancePageHeading),
                DvChartSmartPanel.AppearancePageHeading, ChartHomeSmartPanel.Appearance_16);

            var fontStep = new WizardStep(headerPanel, new ChartHeaderFooterFontPage(chartDesigner, true), string.Format(DvChartSmartPanel.ChartHeaderPanelTitleFormat, DvChartSmartPanel.FontPageHeading),
                DvChartSmartPanel.FontPageHeading, TextBoxSmartPanel.Font_16);

            var alignmentStep = new WizardStep(headerPanel, new ChartHeaderFooterAlignmentPage(chartDesigner, true), string.Format(DvChartSmartPanel.ChartHeaderPanelTitleFormat, DvChartSmartPanel.AlignmentPageHeading),
                DvChartSmartPanel.AlignmentPageHeading, TextBoxSmartPanel.Format_16);

            headerPanel.Steps.Add(generalStep);
            headerPanel.Steps.Add(appearanceStep);
            headerPanel.Steps.Add(fontStep);
            headerPanel.Steps.Add(alignmentStep);

            return headerPanel;
        }
        /// <summary>
        /// Footer counterpart of BuildHeaderPanel: same steps in the same order, but the pages get
        /// false and the titles use the footer format.
        /// </summary>
        public static WizardGroup BuildFooterPanel(DvChartDesigner chartDesigner)
        {
            var footerPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            var generalStep = new WizardStep(footerPanel, new ChartHeaderFooterGeneralPage(chartDesigner, false), string.Format(DvChartSmartPanel.ChartFooterPanelTitleFormat, DvChartSmartPanel.GeneralPageHeading),
                DvChartSmartPanel.GeneralPageHeading, CommonSmartPanel.Home);

            var appearanceStep = new WizardStep(footerPanel, new ChartHeaderFooterAppearancePage(chartDesigner, false), string.Format(DvChartSmartPanel.ChartFooterPanelTitleFormat, DvChartSmartPanel.AppearancePageHeading),
                DvChartSmartPanel.AppearancePageHeading, ChartHomeSmartPanel.Appearance_16);

            var fontStep = new WizardStep(footerPanel, new ChartHeaderFooterFontPage(chartDesigner, false), string.Format(DvChartSmartPanel.ChartFooterPanelTitleFormat, DvChartSmartPanel.FontPageHeading),
                DvChartSmartPanel.FontPageHeading, TextBoxSmartPanel.Font_16);

            var alignmentStep = new WizardStep(footerPanel, new ChartHeaderFooterAlignmentPage(chartDesigner, false), string.Format(DvChartSmartPanel.ChartFooterPanelTitleFormat, DvChartSmartPanel.AlignmentPageHeading),
                DvChartSmartPanel.AlignmentPageHeading, TextBoxSmartPanel.Format_16);

            footerPanel.Steps.Add(generalStep);
            footerPanel.Steps.Add(appearanceStep);
            footerPanel.Steps.Add(fontStep);
            footerPanel.Steps.Add(alignmentStep);

            return footerPanel;
        }
        /// <summary>
        /// Builds the plot panel. It creates all twelve steps up front, hides the ones that do not
        /// fit the current template, and then keeps the step list in sync when the template
        /// changes. The step objects are reused across changes, so each page instance lasts as long
        /// as the panel does.
        /// </summary>
        public static WizardGroup BuildPlotPanel(DvChartDesigner chartDesigner)
        {
            var plotPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            // The callback captures plotPanel and acts on whatever Steps holds at the moment it
            // runs. If it finds a step whose page is a ChartPlotLabelsPage, it sets that step's
            // visibility from IsLabelsSupported for the plot type it receives.
            var plotGeneralpage = new ChartPlotGeneralPage(chartDesigner, plotType =>
            {
                if (plotPanel.Steps.TryFindByPageType<ChartPlotLabelsPage>(out var labelsStep))
                {
                    labelsStep.Visible = IsLabelsSupported(plotType);
                }
            });

            // Each step is added right after it is created, so the initial order is: general,
            // appearance, data fields, encodings, categories, pointers, ranges, labels list,
            // rules, overlays, action, labels.
            var generalStep = new WizardStep(plotPanel, plotGeneralpage, string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.GeneralPageHeading),
                DvChartSmartPanel.GeneralPageHeading, CommonSmartPanel.Home);
            plotPanel.Steps.Add(generalStep);

            var appearanceStep = new WizardStep(plotPanel, new ChartPlotAppearancePage(chartDesigner), string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.AppearancePageHeading),
                DvChartSmartPanel.AppearancePageHeading, ChartHomeSmartPanel.Appearance_16);
            plotPanel.Steps.Add(appearanceStep);

            var dataFieldStep = new WizardStep(plotPanel, new ChartPlotDataFieldsListPage(chartDesigner), string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.PlotDataFieldsPageHeading),
                DvChartSmartPanel.PlotDataFieldsPageHeading, ChartHomeSmartPanel.Data_16);
            plotPanel.Steps.Add(dataFieldStep);

            var encodingStep = new WizardStep(plotPanel, new ChartPlotEncodingsPage(chartDesigner), string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.PlotEncodingsPageHeading),
                DvChartSmartPanel.PlotEncodingsPageHeading, ChartLegendSmartPanel.Style_16);
            plotPanel.Steps.Add(encodingStep);

            var categoryStep = new WizardStep(plotPanel, new ChartPlotCategoriesListPage(chartDesigner), string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.PlotCategoriesPageHeading),
                DvChartSmartPanel.PlotCategoriesPageHeading, ChartDataSmartPanel.CategoryGroups_16);
            plotPanel.Steps.Add(categoryStep);

            var pointerStep = new WizardStep(plotPanel, new ChartPlotPointersListPage(chartDesigner), string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.PlotDataFieldsPageHeading),
                DvChartSmartPanel.PlotDataFieldsPageHeading, ChartHomeSmartPanel.Data_16);
            plotPanel.Steps.Add(pointerStep);

            var rangesStep = new WizardStep(plotPanel, new ChartPlotDataFieldsListPage(chartDesigner), string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.RangesPageHeading),
                DvChartSmartPanel.RangesPageHeading, ChartHomeSmartPanel.Ranges_16);
            plotPanel.Steps.Add(rangesStep);

            var labelsListStep = new WizardStep(plotPanel, new ChartPlotGaugeLabelsListPage(chartDesigner), string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.LabelsPageHeading),
                DvChartSmartPanel.LabelsPageHeading, ChartDataSmartPanel.Values_PointLabels_16);
            plotPanel.Steps.Add(labelsListStep);

            var rulesStep = new WizardStep(plotPanel, new ChartPlotRulesListPage(chartDesigner), string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.PlotRulesPageHeading),
                DvChartSmartPanel.PlotRulesPageHeading, ChartLegendSmartPanel.Legend_16);
            plotPanel.Steps.Add(rulesStep);

            var overlayStep = new WizardStep(plotPanel, new ChartPlotOverlaysListPage(chartDesigner), string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.PlotOverlaysPageHeading),
                DvChartSmartPanel.PlotOverlaysPageHeading, ChartDataSmartPanel.Values_Style_16);
            plotPanel.Steps.Add(overlayStep);

            var actionStep = new WizardStep(plotPanel, new ChartPlotActionPage(chartDesigner), string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.PlotActionPageHeading),
                DvChartSmartPanel.PlotActionPageHeading, TextBoxSmartPanel.Navigation_16);
            plotPanel.Steps.Add(actionStep);

            var labelsStep = new WizardStep(plotPanel, new ChartPlotLabelsPage(chartDesigner), string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.LabelsPageHeading),
                DvChartSmartPanel.LabelsPageHeading, ChartDataSmartPanel.Values_PointLabels_16);
            plotPanel.Steps.Add(labelsStep);

            // The template is resolved once, when the panel is built. Later template changes
            // arrive only through the PlotTemplateChanged handler below.
            var templateType = TemplateManager.ResolveCurrentTemplateType(chartDesigner);
            // For a gauge, the data-field, category, encoding, overlay and per-point labels steps
            // are hidden. The gauge-only pointer, ranges and labels-list steps stay visible, along
            // with general, appearance, rules and action.
            if (templateType == DvChartTemplateType.Gauge)
            {
                dataFieldStep.Visible = false;
                categoryStep.Visible = false;
                encodingStep.Visible = false;
                overlayStep.Visible = false;
                labelsStep.Visible = false;
            }
            else
            {
                // For any other template, the three gauge-only steps are hidden. The labels step
                // follows IsLabelsSupported: a Scatterplot gives false, so the step is hidden,
                // while any template outside the three listed there keeps it visible.
                pointerStep.Visible = false;
                rangesStep.Visible = false;
                labelsListStep.Visible = false;
                labelsStep.Visible = IsLabelsSupported(templateType);
            }


            // When the template changes, the handler does more than toggle visibility. It clears
            // Steps and adds back only the steps that fit the new template, so any code that
            // searches Steps afterwards sees just those steps.
            plotGeneralpage.PlotTemplateChanged += (obj, args) =>
            {
                // Every template other than Gauge takes the default branch.
                switch (args.SelectedTemplate)
                {
                    case DvChartTemplateType.Gauge:
                        // The data-oriented steps are hidden before Steps is cleared. The labels
                        // step stays hidden and is left out of the rebuilt list, so a later lookup
                        // of ChartPlotLabelsPage in Steps finds nothing while a gauge is selected.
                        dataFieldStep.Visible = false;
                        categoryStep.Visible = false;
                        encodingStep.Visible = false;
                        overlayStep.Visible = false;
                        labelsStep.Visible = false;
                        rulesStep.Visible = false;
                        actionStep.Visible = false;
                        // The gauge list is rebuilt with seven steps: general, appearance,
                        // pointers, ranges, labels list, rules and action.
                        plotPanel.Steps.Clear();
                        plotPanel.Steps.Add(generalStep);
                        plotPanel.Steps.Add(appearanceStep);
                        plotPanel.Steps.Add(pointerStep);
                        plotPanel.Steps.Add(rangesStep);
                        plotPanel.Steps.Add(labelsListStep);
                        plotPanel.Steps.Add(rulesStep);
                        plotPanel.Steps.Add(actionStep);
                        // Rules and action were hidden above and are shown again here. The general
                        // step's visibility is never changed by this handler.
                        appearanceStep.Visible = true;
                        pointerStep.Visible = true;
                        rangesStep.Visible = true;
                        labelsListStep.Visible = true;
                        rulesStep.Visible = true;
                        actionStep.Visible = true;
                        break;
                    default:
                        // All ten optional steps are hidden first, so the gauge-only steps end up
                        // hidden as well as being dropped from the list.
                        dataFieldStep.Visible = false;
                        categoryStep.Visible = false;
                        encodingStep.Visible = false;
                        overlayStep.Visible = false;
                        labelsStep.Visible = false;
                        rulesStep.Visible = false;
                        actionStep.Visible = false;
                        pointerStep.Visible = false;
                        rangesStep.Visible = false;
                        labelsListStep.Visible = false;
                        // The non-gauge list places categories before encodings, which is the
                        // reverse of the order used when the panel was first built.
                        plotPanel.Steps.Clear();
                        plotPanel.Steps.Add(generalStep);
                        plotPanel.Steps.Add(appearanceStep);
                        plotPanel.Steps.Add(dataFieldStep);
                        plotPanel.Steps.Add(categoryStep);
                        plotPanel.Steps.Add(encodingStep);
                        plotPanel.Steps.Add(rulesStep);
                        plotPanel.Steps.Add(overlayStep);
                        plotPanel.Steps.Add(actionStep);
                        // The labels step is added only for templates that support labels.
                        // Switching to RadarPlot, for example, gives eight steps and no labels
                        // step, while most other templates give nine.
                        if (IsLabelsSupported(args.SelectedTemplate))
                        {
                            plotPanel.Steps.Add(labelsStep);
                        }
                        // The labels step is marked visible even on the branch where it was not
                        // added back to Steps.
                        appearanceStep.Visible = true;
                        dataFieldStep.Visible = true;
                        categoryStep.Visible = true;
                        encodingStep.Visible = true;
                        rulesStep.Visible = true;
                        overlayStep.Visible = true;
                        actionStep.Visible = true;
                        labelsStep.Visible = true;
                        break;
                }
            };
            return plotPanel;
        }
        /// <summary>
        /// Builds a single-step panel for chart data filters. Its step matches the filters step in
        /// BuildAppearancePanel but uses a new page instance.
        /// </summary>
        public static WizardGroup BuildFiltersPanel(DvChartDesigner chartDesigner)
        {
            var filtersPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            var chartFilterStep = new WizardStep(filtersPanel, new ChartDataFiltersPage(chartDesigner),
            string.Format(DvChartSmartPanel.CharGeneralPanelTitleFormat, ChartHomeSmartPanel.ChartFiltersLabelTitle),
            ChartHomeSmartPanel.ChartFiltersLabelTitle,
            CommonSmartPanel.Filters_16);
            filtersPanel.Steps.Add(chartFilterStep);
            return filtersPanel;
        }
        /// <summary>
        /// Builds a one-step panel for the plot action page. Unlike most steps here, it passes the
        /// fully formatted title as both the title and the short label.
        /// </summary>
        public static WizardGroup BuildPlotActionPanel(DvChartDesigner chartDesigner)
        {
            var actionPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            var actionStep = new WizardStep(actionPanel, new ChartPlotActionPage(chartDesigner), string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.PlotActionPageHeading),
                string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.PlotActionPageHeading), TextBoxSmartPanel.Navigation_16);

            actionPanel.Steps.Add(actionStep);

            return actionPanel;
        }
        /// <summary>
        /// Builds the action panel for one encoding type. The type fills the first placeholder of
        /// the encoding title format and the action heading fills the second.
        /// </summary>
        public static WizardGroup BuildEncodingActionPanel(DvChartDesigner chartDesigner, LegendType type)
        {
            var actionPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            // string.Format turns the LegendType value into its enum member name, so the title
            // contains that name, for example Color. As with the plot action panel, the formatted
            // text is used for both title and label.
            var actionStep = new WizardStep(actionPanel, new ChartPlotEncodingActionPage(chartDesigner, type), string.Format(DvChartSmartPanel.PlotEncodingPanelTitleFormat, type, DvChartSmartPanel.PlotActionPageHeading),
                string.Format(DvChartSmartPanel.PlotEncodingPanelTitleFormat, type, DvChartSmartPanel.PlotActionPageHeading), TextBoxSmartPanel.Navigation_16);

            actionPanel.Steps.Add(actionStep);

            return actionPanel;
        }

        /// <summary>
        /// Builds the plot panel for the chart wizard. It starts with appearance, rules, overlays
        /// and action, and may add labels. It has no general, data-field or gauge steps and no
        /// handler for template changes.
        /// </summary>
        public static WizardGroup BuildChartWizardPlotPanel(DvChartDesigner chartDesigner)
        {
            var plotPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            var plotGeneralpage = new ChartPlotGeneralPage(chartDesigner, plotType =>
            {
                if (plotPanel.Steps.TryFindByPageType<ChartPlotLabelsPage>(out var labelsStep))
                {
                    labelsStep.Visible = IsLabelsSupported(plotType);
                }
            });

            var appearanceStep = new WizardStep(plotPanel, new ChartPlotAppearancePage(chartDesigner), string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.AppearancePageHeading),
                DvChartSmartPanel.AppearancePageHeading, ChartHomeSmartPanel.Appearance_16);

            var rulesStep = new WizardStep(plotPanel, new ChartPlotRulesListPage(chartDesigner), string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.PlotRulesPageHeading),
                DvChartSmartPanel.PlotRulesPageHeading, ChartLegendSmartPanel.Legend_16);

            var overlayStep = new WizardStep(plotPanel, new ChartPlotOverlaysListPage(chartDesigner), string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.PlotOverlaysPageHeading),
                DvChartSmartPanel.PlotOverlaysPageHeading, ChartDataSmartPanel.Values_Style_16);

            var actionStep = new WizardStep(plotPanel, new ChartPlotActionPage(chartDesigner), string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.PlotActionPageHeading),
                DvChartSmartPanel.PlotActionPageHeading, TextBoxSmartPanel.Navigation_16);

            plotPanel.Steps.Add(appearanceStep);
            plotPanel.Steps.Add(rulesStep);
            plotPanel.Steps.Add(overlayStep);
            plotPanel.Steps.Add(actionStep);

            var templateType = TemplateManager.ResolveCurrentTemplateType(chartDesigner);
            // The explicit Gauge check is needed because IsLabelsSupported returns true for Gauge.
            // Without it, a gauge would get a per-point labels step.
            if (IsLabelsSupported(templateType) && templateType != DvChartTemplateType.Gauge)
            {
                // The labels page is created only inside this branch, so unsupported templates
                // never construct a ChartPlotLabelsPage here.
                var labelsPage = new ChartPlotLabelsPage(chartDesigner);

                var labelsStep = new WizardStep(plotPanel, labelsPage, string.Format(DvChartSmartPanel.ChartPlotPanelTitleFormat, DvChartSmartPanel.LabelsPageHeading),
                DvChartSmartPanel.LabelsPageHeading, ChartDataSmartPanel.Values_PointLabels_16);
                plotPanel.Steps.Add(labelsStep);
            }

            // Only the overlay step's visibility depends on the template in this panel. It is
            // hidden for gauges and shown for every other template.
            if (templateType == DvChartTemplateType.Gauge)
            {
                overlayStep.Visible = false;
            }
            else
            {
                overlayStep.Visible = true;
            }

            return plotPanel;
        }
        /// <summary>
        /// Child panel for one data field. Both of its pages receive the data-fields list page
        /// passed in, along with the designer.
        /// </summary>
        public static WizardGroup BuildPlotChildSmartPanel(ChartPlotDataFieldsListPage plotPage, DvChartDesigner chartDesigner)
        {
            var plotChildSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            plotChildSmartPanel.Steps.Add(new WizardStep(plotChildSmartPanel, new ChartDataFieldEditPage(chartDesigner, plotPage), DvChartSmartPanel.GeneralTabLabel));
            plotChildSmartPanel.Steps.Add(new WizardStep(plotChildSmartPanel, new ChartDataFieldValuesPage(chartDesigner, plotPage), DvChartSmartPanel.ValuesTabLabel));
            return plotChildSmartPanel;
        }
        /// <summary>
        /// Child panel for one rule, with a general tab and a rule-properties tab. Both pages get
        /// the rules list page passed in.
        /// </summary>
        public static WizardGroup BuildRuleChildSmartPanel(ChartPlotRulesListPage rulesPage, DvChartDesigner chartDesigner)
        {
            var ruleChildSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            ruleChildSmartPanel.Steps.Add(new WizardStep(ruleChildSmartPanel, new ChartRuleGeneralPage(chartDesigner, rulesPage), DvChartSmartPanel.GeneralTabLabel));
            ruleChildSmartPanel.Steps.Add(new WizardStep(ruleChildSmartPanel, new ChartRulePropertiesListPage(chartDesigner, rulesPage), DvChartSmartPanel.RulePropertiesTabLabel));
            return ruleChildSmartPanel;
        }
        /// <summary>
        /// Child panel for one overlay, with general, appearance and configuration tabs. Each page
        /// receives the overlays list page passed in.
        /// </summary>
        public static WizardGroup BuildOverlayChildSmartPanel(ChartPlotOverlaysListPage overlaysPage, DvChartDesigner chartDesigner)
        {
            var overlayChildSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            overlayChildSmartPanel.Steps.Add(new WizardStep(overlayChildSmartPanel, new ChartPlotOverlayGeneralPage(chartDesigner, overlaysPage), DvChartSmartPanel.GeneralTabLabel));
            overlayChildSmartPanel.Steps.Add(new WizardStep(overlayChildSmartPanel, new ChartPlotOverlayAppearancePage(chartDesigner, overlaysPage), DvChartSmartPanel.AppearancePageHeading));
            overlayChildSmartPanel.Steps.Add(new WizardStep(overlayChildSmartPanel, new ChartPlotOverlayConfigPage(chartDesigner, overlaysPage), DvChartSmartPanel.ConfigTabLabel));
            return overlayChildSmartPanel;
        }
        /// <summary>
        /// Child panel for the selected plot's encodings: detail and text lists, followed by one
        /// list page each for color, shape and size.
        /// </summary>
        public static WizardGroup BuildEncodingChildSmartPanel(DvChartDesigner chartDesigner)
        {
            WizardGroup encodingChildSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            // SelectedPlot is dereferenced here with no null check, so a plot must be selected
            // before this is called, or a NullReferenceException is thrown.
            var encodings = chartDesigner.SelectedPlot.Encodings;
            encodingChildSmartPanel.Steps.Add(new WizardStep(encodingChildSmartPanel, new ChartPlotEncodingDetailListPage(chartDesigner), DvChartSmartPanel.DetailTabLabel));
            encodingChildSmartPanel.Steps.Add(new WizardStep(encodingChildSmartPanel, new ChartPlotEncodingTextsListPage(chartDesigner), DvChartSmartPanel.TextTabLabel));
            // The three encoding tabs share one page type. Each receives its own collection from
            // Encodings, the matching EncodingType and a distinct panel name string.
            encodingChildSmartPanel.Steps.Add(new WizardStep(encodingChildSmartPanel, new ChartPlotEncodingListPage(chartDesigner, encodings.Color, EncodingType.Color, "ColorEncoding_Panel"), DvChartSmartPanel.ColorTabLabel));
            encodingChildSmartPanel.Steps.Add(new WizardStep(encodingChildSmartPanel, new ChartPlotEncodingListPage(chartDesigner, encodings.Shape, EncodingType.Shape, "ShapeEncoding_Panel"), DvChartSmartPanel.ShapeTabLabel));
            encodingChildSmartPanel.Steps.Add(new WizardStep(encodingChildSmartPanel, new ChartPlotEncodingListPage(chartDesigner, encodings.Size, EncodingType.Size, "SizeEncoding_Panel"), DvChartSmartPanel.SizeTabLabel));

            return encodingChildSmartPanel;
        }
        /// <summary>
        /// Child panel for plot labels, with general and appearance pages. It uses the short
        /// WizardStep constructor with no icon.
        /// </summary>
        public static WizardGroup BuildPlotLabelsChildSmartPanel(DvChartDesigner chartDesigner)
        {
            var plotLabelsChildSmartPanel = new WizardGroup(null, null, chartDesigner.ReportItem.Site);
            plotLabelsChildSmartPanel.Steps.Add(new WizardStep(plotLabelsChildSmartPanel, new ChartPlotLabelsGeneralPage(chartDesigner), DvChartSmartPanel.GeneralPageHeading));
            plotLabelsChildSmartPanel.Steps.Add(new WizardStep(plotLabelsChildSmartPanel, new ChartPlotLabelsAppearancePage(chartDesigner), DvChartSmartPanel.AppearancePageHeading));
            return plotLabelsChildSmartPanel;
        }

        /// <summary>
        /// Builds the three-step chart creation wizard from a shared ChartWizardContext, in the
        /// order general, data fields, preview. The designer's Site comes from the context rather
        /// than from a parameter.
        /// </summary>
        public static WizardGroup BuildWizardPanel(ChartWizardContext context)
        {
            WizardGroup panel = new WizardGroup(null, null, context.ChartDesigner.ReportItem.Site);
            // The wizard steps pass an empty short label and a null icon. The data step reuses the
            // general heading in its title, so only the preview step has a different title.
            var generalStep = new WizardStep(panel, new ChartWizardGeneralPage(context), string.Format(DvChartSmartPanel.CharWizardGeneralPanelTitleFormat, DvChartSmartPanel.CharWizardGeneralPageHeading), string.Empty, null);
            var dataStep = new WizardStep(panel, new ChartWizardDataFieldsListPage(context), string.Format(DvChartSmartPanel.CharWizardGeneralPanelTitleFormat, DvChartSmartPanel.CharWizardGeneralPageHeading), string.Empty, null);
            var previewStep = new WizardStep(panel, new ChartWizardPreviewPage(context), string.Format(DvChartSmartPanel.CharWizardGeneralPanelTitleFormat, DvChartSmartPanel.CharWizardPreviewPageHeading), string.Empty, null);
            panel.Steps.Add(generalStep);
            panel.Steps.Add(dataStep);
            panel.Steps.Add(previewStep);
            return panel;
        }

        /// <summary>
        /// Labels are turned off for exactly three templates. Every other DvChartTemplateType,
        /// including Gauge, returns true, which is why gauge handling elsewhere checks for Gauge
        /// separately.
        /// </summary>
        internal static bool IsLabelsSupported(DvChartTemplateType plotType)
        {
            switch (plotType)
            {
                case DvChartTemplateType.Scatterplot:
                case DvChartTemplateType.RadarPlot:
                case DvChartTemplateType.RandomScatterPlot:
                    return false;
            }
            // Any value not listed above, including one added to the enum later, falls through to
            // true.
            return true;
        }
    }

}
