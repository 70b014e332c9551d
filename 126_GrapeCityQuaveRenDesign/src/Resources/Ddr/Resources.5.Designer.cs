namespace GrapeCity.QuaveRen.Design.Resources.Ddr {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Resources {
        
        /// <summary>
        ///   Look up a localized string similar to The parent element of this element..
        /// </summary>
        internal static string PropertyParentDescription {
            get {
                return ResourceManager.GetString("PropertyParentDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plot Area.
        /// </summary>
        internal static string PropertyPlotArea {
            get {
                return ResourceManager.GetString("PropertyPlotArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Properties of the plot area of a chart.
        /// </summary>
        internal static string PropertyPlotAreaDescription {
            get {
                return ResourceManager.GetString("PropertyPlotAreaDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A color value of the plot area background..
        /// </summary>
        internal static string PropertyPlotBackgroundColorDescription {
            get {
                return ResourceManager.GetString("PropertyPlotBackgroundColorDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gauge Labels.
        /// </summary>
        internal static string PropertyPlotGaugeLabelsDescription {
            get {
                return ResourceManager.GetString("PropertyPlotGaugeLabelsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GaugeLabels.
        /// </summary>
        internal static string PropertyPlotGaugeLabelsName {
            get {
                return ResourceManager.GetString("PropertyPlotGaugeLabelsName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gauge Pointers.
        /// </summary>
        internal static string PropertyPlotGaugePointersDescription {
            get {
                return ResourceManager.GetString("PropertyPlotGaugePointersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GaugePointers.
        /// </summary>
        internal static string PropertyPlotGaugePointersName {
            get {
                return ResourceManager.GetString("PropertyPlotGaugePointersName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The amount by which the content of l plot area exceeds the plot area itself.
        /// </summary>
        internal static string PropertyPlotLabelOffestDescription {
            get {
                return ResourceManager.GetString("PropertyPlotLabelOffestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plot Offset.
        /// </summary>
        internal static string PropertyPlotOffestDescription {
            get {
                return ResourceManager.GetString("PropertyPlotOffestDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The transparency level to be applied to this section of the diagram.
        /// </summary>
        internal static string PropertyPlotOpacityDescription {
            get {
                return ResourceManager.GetString("PropertyPlotOpacityDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plot Rules.
        /// </summary>
        internal static string PropertyPlotRulesDescription {
            get {
                return ResourceManager.GetString("PropertyPlotRulesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plots.
        /// </summary>
        internal static string PropertyPlots {
            get {
                return ResourceManager.GetString("PropertyPlots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Properties controlling the array of plots in a bubble chart.
        /// </summary>
        internal static string PropertyPlotsDescription {
            get {
                return ResourceManager.GetString("PropertyPlotsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The transparency level to be applied to this symbol.
        /// </summary>
        internal static string PropertyPlotSymbolOpacityDescription {
            get {
                return ResourceManager.GetString("PropertyPlotSymbolOpacityDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SymbolOpacity.
        /// </summary>
        internal static string PropertyPlotSymbolOpacityName {
            get {
                return ResourceManager.GetString("PropertyPlotSymbolOpacityName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The shape of the symbol in the chart..
        /// </summary>
        internal static string PropertyPlotSymbolShapeDescription {
            get {
                return ResourceManager.GetString("PropertyPlotSymbolShapeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The size of the symbol in a chart.
        /// </summary>
        internal static string PropertyPlotSymbolSizeDescription {
            get {
                return ResourceManager.GetString("PropertyPlotSymbolSizeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SymbolSize.
        /// </summary>
        internal static string PropertyPlotSymbolSizeName {
            get {
                return ResourceManager.GetString("PropertyPlotSymbolSizeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PointWidth.
        /// </summary>
        internal static string PropertyPointWidth {
            get {
                return ResourceManager.GetString("PropertyPointWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The width of the bar points in a bar chart.
        /// </summary>
        internal static string PropertyPointWidthDescription {
            get {
                return ResourceManager.GetString("PropertyPointWidthDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position.
        /// </summary>
        internal static string PropertyPosition {
            get {
                return ResourceManager.GetString("PropertyPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The position of the map panel control on the map.
        /// </summary>
        internal static string PropertyPositionDescription {
            get {
                return ResourceManager.GetString("PropertyPositionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PreventOrphanedFooter.
        /// </summary>
        internal static string PropertyPreventOrphanedFooter {
            get {
                return ResourceManager.GetString("PropertyPreventOrphanedFooter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Returns or sets a value that indicates whether the footer content uses the orphan rule..
        /// </summary>
        internal static string PropertyPreventOrphanedFooterDescription {
            get {
                return ResourceManager.GetString("PropertyPreventOrphanedFooterDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PreventOrphanedHeader.
        /// </summary>
        internal static string PropertyPreventOrphanedHeader {
            get {
                return ResourceManager.GetString("PropertyPreventOrphanedHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Returns or sets the a value that indicates whether the header content uses the orphan rule..
        /// </summary>
        internal static string PropertyPreventOrphanedHeaderDescription {
            get {
                return ResourceManager.GetString("PropertyPreventOrphanedHeaderDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PreviewPages.
        /// </summary>
        internal static string PropertyPreviewPages {
            get {
                return ResourceManager.GetString("PropertyPreviewPages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Indicates the number of pages to display at a time.
        /// </summary>
        internal static string PropertyPreviewPagesDescription {
            get {
                return ResourceManager.GetString("PropertyPreviewPagesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to PrintAtBottom.
        /// </summary>
        internal static string PropertyPrintAtBottom {
            get {
                return ResourceManager.GetString("PropertyPrintAtBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Specifies whether the header content is printed at the bottom of the page..
        /// </summary>
        internal static string PropertyPrintAtBottomDescription {
            get {
                return ResourceManager.GetString("PropertyPrintAtBottomDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to PrintOnFirstPage.
        /// </summary>
        internal static string PropertyPrintOnFirstPage {
            get {
                return ResourceManager.GetString("PropertyPrintOnFirstPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Specifies whether the header content is printed on the first page of the report..
        /// </summary>
        internal static string PropertyPrintOnFirstPageDescription {
            get {
                return ResourceManager.GetString("PropertyPrintOnFirstPageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to PrintOnLastPage.
        /// </summary>
        internal static string PropertyPrintOnLastPage {
            get {
                return ResourceManager.GetString("PropertyPrintOnLastPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Specifies whether the header content is to be printed at the end of the last report page..
        /// </summary>
        internal static string PropertyPrintOnLastPageDescription {
            get {
                return ResourceManager.GetString("PropertyPrintOnLastPageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Radial.
        /// </summary>
        internal static string PropertyRadial {
            get {
                return ResourceManager.GetString("PropertyRadial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to A value that indicates whether you want to flip the pie along the horizon from bottom to top or top to bottom..
        /// </summary>
        internal static string PropertyRadialDescription {
            get {
                return ResourceManager.GetString("PropertyRadialDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to RepeatBlankRows.
        /// </summary>
        internal static string PropertyRepeatBlankRows {
            get {
                return ResourceManager.GetString("PropertyRepeatBlankRows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to A value that indicates whether blank rows are repeated. The default value is false..
        /// </summary>
        internal static string PropertyRepeatBlankRowsTableDescription {
            get {
                return ResourceManager.GetString("PropertyRepeatBlankRowsTableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to RepeatColumnHeaders.
        /// </summary>
        internal static string PropertyRepeatColumnHeaders {
            get {
                return ResourceManager.GetString("PropertyRepeatColumnHeaders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to A value that indicates whether repeated column header cells display on each report page. The default value is false..
        /// </summary>
        internal static string PropertyRepeatColumnHeadersDescription {
            get {
                return ResourceManager.GetString("PropertyRepeatColumnHeadersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to RepeatFooterOnNewPage.
        /// </summary>
        internal static string PropertyRepeatFooterOnNewPage {
            get {
                return ResourceManager.GetString("PropertyRepeatFooterOnNewPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Indicates whether to repeat the footer row for a group on a new page..
        /// </summary>
        internal static string PropertyRepeatFooterOnNewPageDescription {
            get {
                return ResourceManager.GetString("PropertyRepeatFooterOnNewPageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to RepeatHeaderOnNewPage.
        /// </summary>
        internal static string PropertyRepeatHeaderOnNewPage {
            get {
                return ResourceManager.GetString("PropertyRepeatHeaderOnNewPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Indicates whether to repeat the header row for a group on a new page..
        /// </summary>
        internal static string PropertyRepeatHeaderOnNewPageDescription {
            get {
                return ResourceManager.GetString("PropertyRepeatHeaderOnNewPageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to RepeatOnNewPage.
        /// </summary>
        internal static string PropertyRepeatOnNewPage {
            get {
                return ResourceManager.GetString("PropertyRepeatOnNewPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to A value that indicates that the table should start printing on a new page..
        /// </summary>
        internal static string PropertyRepeatOnNewPageDescription {
            get {
                return ResourceManager.GetString("PropertyRepeatOnNewPageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to RepeatRowHeaders.
        /// </summary>
        internal static string PropertyRepeatRowHeaders {
            get {
                return ResourceManager.GetString("PropertyRepeatRowHeaders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to A value that indicates that repeat row header cells display on each report page. The default value is false..
        /// </summary>
        internal static string PropertyRepeatRowHeadersDescription {
            get {
                return ResourceManager.GetString("PropertyRepeatRowHeadersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to A value that indicates whether the TablixMember should repeat to fill the tablix..
        /// </summary>
        internal static string PropertyRepeatToFillTablixDescription {
            get {
                return ResourceManager.GetString("PropertyRepeatToFillTablixDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to RepeatWith.
        /// </summary>
        internal static string PropertyRepeatWith {
            get {
                return ResourceManager.GetString("PropertyRepeatWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to The name of another, single, TablixMember that this cell displays instead of the value..
        /// </summary>
        internal static string PropertyRepeatWithDescription {
            get {
                return ResourceManager.GetString("PropertyRepeatWithDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to ReportName.
        /// </summary>
        internal static string PropertyReportName {
            get {
                return ResourceManager.GetString("PropertyReportName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to The name of the report..
        /// </summary>
        internal static string PropertyReportNameDescription {
            get {
                return ResourceManager.GetString("PropertyReportNameDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to ReportParameters.
        /// </summary>
        internal static string PropertyReportParameters {
            get {
                return ResourceManager.GetString("PropertyReportParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to The parameters of the report..
        /// </summary>
        internal static string PropertyReportParametersDescription {
            get {
                return ResourceManager.GetString("PropertyReportParametersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to CustomReportItems.
        /// </summary>
        internal static string PropertyReportParts {
            get {
                return ResourceManager.GetString("PropertyReportParts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to The CustomReportItems used in this report..
        /// </summary>
        internal static string PropertyReportPartsDescription {
            get {
                return ResourceManager.GetString("PropertyReportPartsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to The boundary around the object..
        /// </summary>
        internal static string PropertyReportSectionMarginsDescription {
            get {
                return ResourceManager.GetString("PropertyReportSectionMarginsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Page size of the report.
        /// </summary>
        internal static string PropertyReportSectionPageSizeDescription {
            get {
                return ResourceManager.GetString("PropertyReportSectionPageSizeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Reversed.
        /// </summary>
        internal static string PropertyReversed {
            get {
                return ResourceManager.GetString("PropertyReversed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to A value that indicates whether the x labels are to be processed in reverse..
        /// </summary>
        internal static string PropertyReversedDescription {
            get {
                return ResourceManager.GetString("PropertyReversedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RoundingRadius.
        /// </summary>
        internal static string PropertyRoundingRadius {
            get {
                return ResourceManager.GetString("PropertyRoundingRadius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The corner radius of the shape..
        /// </summary>
        internal static string PropertyRoundingRadiusDescription {
            get {
                return ResourceManager.GetString("PropertyRoundingRadiusDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RowHeight.
        /// </summary>
        internal static string PropertyRowHeight {
            get {
                return ResourceManager.GetString("PropertyRowHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The height of the sparkline..
        /// </summary>
        internal static string PropertyRowHeightDescription {
            get {
                return ResourceManager.GetString("PropertyRowHeightDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RowsOrColumnsCount.
        /// </summary>
        internal static string PropertyRowsOrColumnsCount {
            get {
                return ResourceManager.GetString("PropertyRowsOrColumnsCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets the number of rows or columns to arrange the subreports in..
        /// </summary>
        internal static string PropertyRowsOrColumnsCountDescription {
            get {
                return ResourceManager.GetString("PropertyRowsOrColumnsCountDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RulerUnits.
        /// </summary>
        internal static string PropertyRulerUnits {
            get {
                return ResourceManager.GetString("PropertyRulerUnits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets or sets the unit of measurement for the page ruler.
        /// </summary>
        internal static string PropertyRulerUnitsDescription {
            get {
                return ResourceManager.GetString("PropertyRulerUnitsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PlotRules.
        /// </summary>
        internal static string PropertyRules {
            get {
                return ResourceManager.GetString("PropertyRules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scale.
        /// </summary>
        internal static string PropertyScale {
            get {
                return ResourceManager.GetString("PropertyScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The scaling factor of the symbols on the chart..
        /// </summary>
        internal static string PropertyScaleDescription {
            get {
                return ResourceManager.GetString("PropertyScaleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SeriesGroupings.
        /// </summary>
        internal static string PropertySeriesGroupings {
            get {
                return ResourceManager.GetString("PropertySeriesGroupings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Properties controlling the array of plot groups within a chart..
        /// </summary>
        internal static string PropertySeriesGroupingsDescription {
            get {
                return ResourceManager.GetString("PropertySeriesGroupingsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SeriesLineColor.
        /// </summary>
        internal static string PropertySeriesLineColor {
            get {
                return ResourceManager.GetString("PropertySeriesLineColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The color of lines for text field values..
        /// </summary>
        internal static string PropertySeriesLineColorDescription {
            get {
                return ResourceManager.GetString("PropertySeriesLineColorDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SeriesLineStyle.
        /// </summary>
        internal static string PropertySeriesLineStyle {
            get {
                return ResourceManager.GetString("PropertySeriesLineStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The style of the line in a chart..
        /// </summary>
        internal static string PropertySeriesLineStyleDescription {
            get {
                return ResourceManager.GetString("PropertySeriesLineStyleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SeriesLineWidth.
        /// </summary>
        internal static string PropertySeriesLineWidth {
            get {
                return ResourceManager.GetString("PropertySeriesLineWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The width of the line in a chart.
        /// </summary>
        internal static string PropertySeriesLineWidthDescription {
            get {
                return ResourceManager.GetString("PropertySeriesLineWidthDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ShadowOffset.
        /// </summary>
        internal static string PropertyShadowOffset {
            get {
                return ResourceManager.GetString("PropertyShadowOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The width of the depth of a 3D  bar in a column chart..
        /// </summary>
        internal static string PropertyShadowOffsetDescription {
            get {
                return ResourceManager.GetString("PropertyShadowOffsetDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shape.
        /// </summary>
        internal static string PropertyShape {
            get {
                return ResourceManager.GetString("PropertyShape", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The shape of a  gauge pointer..
        /// </summary>
        internal static string PropertyShapeDescription {
            get {
                return ResourceManager.GetString("PropertyShapeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ShapeStyle.
        /// </summary>
        internal static string PropertyShapeStyle {
            get {
                return ResourceManager.GetString("PropertyShapeStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value that indicates the style the shape is to be drawn in..
        /// </summary>
        internal static string PropertyShapeStyleDescription {
            get {
                return ResourceManager.GetString("PropertyShapeStyleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ShowNulls.
        /// </summary>
        internal static string PropertyShowNulls {
            get {
                return ResourceManager.GetString("PropertyShowNulls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value that indicates whether to show the null values in the chart..
        /// </summary>
        internal static string PropertyShowNullsDescription {
            get {
                return ResourceManager.GetString("PropertyShowNullsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to ShowValues.
        /// </summary>
        internal static string PropertyShowValuesName {
            get {
                return ResourceManager.GetString("PropertyShowValuesName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to A value that indicates whether to display values above the bars..
        /// </summary>
        internal static string PropertyShowValuesNameDescription {
            get {
                return ResourceManager.GetString("PropertyShowValuesNameDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to ShrinkToFit.
        /// </summary>
        internal static string PropertyShrinkToFit {
            get {
                return ResourceManager.GetString("PropertyShrinkToFit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Specifies whether the size of text should be shrunk to fit in a textbox..
        /// </summary>
        internal static string PropertyShrinkToFitDescription {
            get {
                return ResourceManager.GetString("PropertyShrinkToFitDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Size.
        /// </summary>
        internal static string PropertySize {
            get {
                return ResourceManager.GetString("PropertySize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to SizeAuto.
        /// </summary>
        internal static string PropertySizeAuto {
            get {
                return ResourceManager.GetString("PropertySizeAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to A value that indicates whether the size of the bubble adjusts automatically..
        /// </summary>
        internal static string PropertySizeAutoDescription {
            get {
                return ResourceManager.GetString("PropertySizeAutoDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to The size of the control along its longest side..
        /// </summary>
        internal static string PropertySizeDescription {
            get {
                return ResourceManager.GetString("PropertySizeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to The value range of a legend..
        /// </summary>
        internal static string PropertySizeLegendRangesDescription {
            get {
                return ResourceManager.GetString("PropertySizeLegendRangesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to SizeLegendRanges.
        /// </summary>
        internal static string PropertySizeLegendRangesDisplayName {
            get {
                return ResourceManager.GetString("PropertySizeLegendRangesDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to The text that indicates the data range of the legend.
        /// </summary>
        internal static string PropertySizeLegendRangeTitleDescription {
            get {
                return ResourceManager.GetString("PropertySizeLegendRangeTitleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to The upper limit of the data value range..
        /// </summary>
        internal static string PropertySizeLegendRangeToDescription {
            get {
                return ResourceManager.GetString("PropertySizeLegendRangeToDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SizeUnit.
        /// </summary>
        internal static string PropertySizeUnit {
            get {
                return ResourceManager.GetString("PropertySizeUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The measurement unit of control size..
        /// </summary>
        internal static string PropertySizeUnitDescription {
            get {
                return ResourceManager.GetString("PropertySizeUnitDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sizing.
        /// </summary>
        internal static string PropertySizing {
            get {
                return ResourceManager.GetString("PropertySizing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specifies whether the placement moves with the content when the controls are resized..
        /// </summary>
        internal static string PropertySizingDescription {
            get {
                return ResourceManager.GetString("PropertySizingDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SnaptoGrid.
        /// </summary>
        internal static string PropertySnapToGrid {
            get {
                return ResourceManager.GetString("PropertySnapToGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value that indicates whether the snapping to grid feature is enabled..
        /// </summary>
        internal static string PropertySnapToGridDescription {
            get {
                return ResourceManager.GetString("PropertySnapToGridDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SnapToLines.
        /// </summary>
        internal static string PropertySnapToLines {
            get {
                return ResourceManager.GetString("PropertySnapToLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Indicates whether the snap-to-lines feature is enabled..
        /// </summary>
        internal static string PropertySnapToLinesDescription {
            get {
                return ResourceManager.GetString("PropertySnapToLinesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sort.
        /// </summary>
        internal static string PropertySort {
            get {
                return ResourceManager.GetString("PropertySort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The sort order of this group..
        /// </summary>
        internal static string PropertySortDescription {
            get {
                return ResourceManager.GetString("PropertySortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string stored under PropertySortExpressions.
        /// </summary>
        internal static string PropertySortExpressions {
            get {
                return ResourceManager.GetString("PropertySortExpressions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The expressions used for sorting..
        /// </summary>
        internal static string PropertySortExpressionsDescription {
            get {
                return ResourceManager.GetString("PropertySortExpressionsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string stored under PropertySortingAggregate.
        /// </summary>
        internal static string PropertySortingAggregate {
            get {
                return ResourceManager.GetString("PropertySortingAggregate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value that indicates if the sorting expression is over an aggregate value..
        /// </summary>
        internal static string PropertySortingAggregateDescription {
            get {
                return ResourceManager.GetString("PropertySortingAggregateDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string stored under PropertySortingField.
        /// </summary>
        internal static string PropertySortingField {
            get {
                return ResourceManager.GetString("PropertySortingField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The field the sorting is based on..
        /// </summary>
        internal static string PropertySortingFieldDescription {
            get {
                return ResourceManager.GetString("PropertySortingFieldDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string stored under PropertySource.
        /// </summary>
        internal static string PropertySource {
            get {
                return ResourceManager.GetString("PropertySource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The field name from underlying dataset..
        /// </summary>
        internal static string PropertySourceDescription {
            get {
                return ResourceManager.GetString("PropertySourceDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to StartAngle.
        /// </summary>
        internal static string PropertyStartAngle {
            get {
                return ResourceManager.GetString("PropertyStartAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The angle at which you want to start the pie..
        /// </summary>
        internal static string PropertyStartAngleDescription {
            get {
                return ResourceManager.GetString("PropertyStartAngleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Style.
        /// </summary>
        internal static string PropertyStyle {
            get {
                return ResourceManager.GetString("PropertyStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value that indicates whether the text is to be displayed in an italic typeface..
        /// </summary>
        internal static string PropertyStyleDescription {
            get {
                return ResourceManager.GetString("PropertyStyleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to StyleName.
        /// </summary>
        internal static string PropertyStyleName {
            get {
                return ResourceManager.GetString("PropertyStyleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name of a report stylesheet (CSS class) that defines behavior for this element..
        /// </summary>
        internal static string PropertyStyleNameDescription {
            get {
                return ResourceManager.GetString("PropertyStyleNameDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stylesheet.
        /// </summary>
        internal static string PropertyStyleSheet {
            get {
                return ResourceManager.GetString("PropertyStyleSheet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The report stylesheet..
        /// </summary>
        internal static string PropertyStyleSheetDescription {
            get {
                return ResourceManager.GetString("PropertyStyleSheetDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SubstituteThemeOnSubreport.
        /// </summary>
        internal static string PropertySubstituteThemeOnSubreport {
            get {
                return ResourceManager.GetString("PropertySubstituteThemeOnSubreport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value that indicates whether a theme should be substituted if a subreport uses a theme..
        /// </summary>
        internal static string PropertySubstituteThemeOnSubreportDescription {
            get {
                return ResourceManager.GetString("PropertySubstituteThemeOnSubreportDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reversed.
        /// </summary>
        internal static string PropertySwapAxes {
            get {
                return ResourceManager.GetString("PropertySwapAxes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value that indicates whether to reverse the X and Y axes..
        /// </summary>
        internal static string PropertySwapAxesDescription {
            get {
                return ResourceManager.GetString("PropertySwapAxesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sweep.
        /// </summary>
        internal static string PropertySweep {
            get {
                return ResourceManager.GetString("PropertySweep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The angle through which to span and plot the pie chart..
        /// </summary>
        internal static string PropertySweepDescription {
            get {
                return ResourceManager.GetString("PropertySweepDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Symbols.
        /// </summary>
        internal static string PropertySymbols {
            get {
                return ResourceManager.GetString("PropertySymbols", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The type of symbols in pie charts..
        /// </summary>
        internal static string PropertySymbolsDescription {
            get {
                return ResourceManager.GetString("PropertySymbolsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TabIndex.
        /// </summary>
        internal static string PropertyTabIndex {
            get {
                return ResourceManager.GetString("PropertyTabIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value that indicates the tab index order in which a control is selected when the TAB key is pressed..
        /// </summary>
        internal static string PropertyTabIndexDescription {
            get {
                return ResourceManager.GetString("PropertyTabIndexDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TableGroup.
        /// </summary>
        internal static string PropertyTableGroup {
            get {
                return ResourceManager.GetString("PropertyTableGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Group report object.
        /// </summary>
        internal static string PropertyTableGroupDescription {
            get {
                return ResourceManager.GetString("PropertyTableGroupDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TableGroups.
        /// </summary>
        internal static string PropertyTableGroups {
            get {
                return ResourceManager.GetString("PropertyTableGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The list of groups in the other report object of the same type..
        /// </summary>
        internal static string PropertyTableGroupsDescription {
            get {
                return ResourceManager.GetString("PropertyTableGroupsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Template.
        /// </summary>
        internal static string PropertyTemplate {
            get {
                return ResourceManager.GetString("PropertyTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The template for the description below quartiles..
        /// </summary>
        internal static string PropertyTemplateDescription {
            get {
                return ResourceManager.GetString("PropertyTemplateDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TextAlign.
        /// </summary>
        internal static string PropertyTextAlign {
            get {
                return ResourceManager.GetString("PropertyTextAlign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value that indicates the horizontal alignment of the text..
        /// </summary>
        internal static string PropertyTextAlignDescription {
            get {
                return ResourceManager.GetString("PropertyTextAlignDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TextDecoration.
        /// </summary>
        internal static string PropertyTextDecoration {
            get {
                return ResourceManager.GetString("PropertyTextDecoration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value that indicates the styles in which to draw a line under, over, or through text..
        /// </summary>
        internal static string PropertyTextDecorationDescription {
            get {
                return ResourceManager.GetString("PropertyTextDecorationDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TextIndent.
        /// </summary>
        internal static string PropertyTextIndent {
            get {
                return ResourceManager.GetString("PropertyTextIndent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The uniform left indent for text in the control..
        /// </summary>
        internal static string PropertyTextIndentDescription {
            get {
                return ResourceManager.GetString("PropertyTextIndentDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TextJustify.
        /// </summary>
        internal static string PropertyTextJustify {
            get {
                return ResourceManager.GetString("PropertyTextJustify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value that indicates the inter-character spacing in Asian languages..
        /// </summary>
        internal static string PropertyTextJustifyDescription {
            get {
                return ResourceManager.GetString("PropertyTextJustifyDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TextOrientation.
        /// </summary>
        internal static string PropertyTextOrientation {
            get {
                return ResourceManager.GetString("PropertyTextOrientation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value that indicates the orientation of text in the control..
        /// </summary>
        internal static string PropertyTextOrientationDescription {
            get {
                return ResourceManager.GetString("PropertyTextOrientationDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TextPosition.
        /// </summary>
        internal static string PropertyTextPosition {
            get {
                return ResourceManager.GetString("PropertyTextPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value that indicates the vertical placement of text in the control in control rows..
        /// </summary>
        internal static string PropertyTextPositionDescription {
            get {
                return ResourceManager.GetString("PropertyTextPositionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TextStyle.
        /// </summary>
        internal static string PropertyTextStyle {
            get {
                return ResourceManager.GetString("PropertyTextStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value that represents the style of the text..
        /// </summary>
        internal static string PropertyTextStyleDescription {
            get {
                return ResourceManager.GetString("PropertyTextStyleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Themes.
        /// </summary>
        internal static string PropertyThemes {
            get {
                return ResourceManager.GetString("PropertyThemes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The themes from the current report..
        /// </summary>
        internal static string PropertyThemesDescription {
            get {
                return ResourceManager.GetString("PropertyThemesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ThreeDProperties.
        /// </summary>
        internal static string PropertyThreeDProperties {
            get {
                return ResourceManager.GetString("PropertyThreeDProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Three-dimensional chart properties..
        /// </summary>
        internal static string PropertyThreeDPropertiesDescription {
            get {
                return ResourceManager.GetString("PropertyThreeDPropertiesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value that indicates whether to throw an exception if one or more of the place holders has no data.
        /// </summary>
        internal static string PropertyThrowIfPlaceHoldersEmptyDescription {
            get {
                return ResourceManager.GetString("PropertyThrowIfPlaceHoldersEmptyDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ThrowIfPlaceHoldersEmpty.
        /// </summary>
        internal static string PropertyThrowIfPlaceHoldersEmptyName {
            get {
                return ResourceManager.GetString("PropertyThrowIfPlaceHoldersEmptyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Title.
        /// </summary>
        internal static string PropertyTitle {
            get {
                return ResourceManager.GetString("PropertyTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The title of the chart..
        /// </summary>
        internal static string PropertyTitleDescription {
            get {
                return ResourceManager.GetString("PropertyTitleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TitlePosition.
        /// </summary>
        internal static string PropertyTitlePosition {
            get {
                return ResourceManager.GetString("PropertyTitlePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The position of the title relative to the chart..
        /// </summary>
        internal static string PropertyTitlePositionDescription {
            get {
                return ResourceManager.GetString("PropertyTitlePositionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TitleStyle.
        /// </summary>
        internal static string PropertyTitleStyle {
            get {
                return ResourceManager.GetString("PropertyTitleStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The style of the title..
        /// </summary>
        internal static string PropertyTitleStyleDescription {
            get {
                return ResourceManager.GetString("PropertyTitleStyleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to ToggleImage.
        /// </summary>
        internal static string PropertyToggleImage {
            get {
                return ResourceManager.GetString("PropertyToggleImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to The image control that acts as the toggle..
        /// </summary>
        internal static string PropertyToggleImageDescription {
            get {
                return ResourceManager.GetString("PropertyToggleImageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to ToolTip.
        /// </summary>
        internal static string PropertyToolTip {
            get {
                return ResourceManager.GetString("PropertyToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to The ToolTip for the control..
        /// </summary>
        internal static string PropertyToolTipDescription {
            get {
                return ResourceManager.GetString("PropertyToolTipDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to TopWidth.
        /// </summary>
        internal static string PropertyTopWidth {
            get {
                return ResourceManager.GetString("PropertyTopWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Width of a 3D bar top in column charts..
        /// </summary>
        internal static string PropertyTopWidthDescription {
            get {
                return ResourceManager.GetString("PropertyTopWidthDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Type.
        /// </summary>
        internal static string PropertyType {
            get {
                return ResourceManager.GetString("PropertyType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to The type associated with the object..
        /// </summary>
        internal static string PropertyTypeDescription {
            get {
                return ResourceManager.GetString("PropertyTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to UnicodeBiDi.
        /// </summary>
        internal static string PropertyUnicodeBiDi {
            get {
                return ResourceManager.GetString("PropertyUnicodeBiDi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Indicates whether to render text right to left, left to right, or to use default directionality..
        /// </summary>
        internal static string PropertyUnicodeBiDiDescription {
            get {
                return ResourceManager.GetString("PropertyUnicodeBiDiDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to UnpivotData.
        /// </summary>
        internal static string PropertyUnpivotData {
            get {
                return ResourceManager.GetString("PropertyUnpivotData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to UprightInVerticalText.
        /// </summary>
        internal static string PropertyUprightInVerticalText {
            get {
                return ResourceManager.GetString("PropertyUprightInVerticalText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to A value that indicates whether non-Asian text with a rotation of 90 or 270 degrees should remain upright..
        /// </summary>
        internal static string PropertyUprightInVerticalTextDescription {
            get {
                return ResourceManager.GetString("PropertyUprightInVerticalTextDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to UserSort.
        /// </summary>
        internal static string PropertyUserSort {
            get {
                return ResourceManager.GetString("PropertyUserSort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to The report object in which to process user drill-through sorting..
        /// </summary>
        internal static string PropertyUserSortDescription {
            get {
                return ResourceManager.GetString("PropertyUserSortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Value.
        /// </summary>
        internal static string PropertyValue {
            get {
                return ResourceManager.GetString("PropertyValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to The value output for a text box or report field..
        /// </summary>
        internal static string PropertyValueDescription {
            get {
                return ResourceManager.GetString("PropertyValueDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Values.
        /// </summary>
        internal static string PropertyValues {
            get {
                return ResourceManager.GetString("PropertyValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Header automatically changes to Values if data cannot be aggregated..
        /// </summary>
        internal static string PropertyValuesDescription {
            get {
                return ResourceManager.GetString("PropertyValuesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to VerticalAlign.
        /// </summary>
        internal static string PropertyVerticalAlign {
            get {
                return ResourceManager.GetString("PropertyVerticalAlign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to A value that indicates the vertical alignment of the text..
        /// </summary>
        internal static string PropertyVerticalAlignDescription {
            get {
                return ResourceManager.GetString("PropertyVerticalAlignDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Visibility.
        /// </summary>
        internal static string PropertyVisibility {
            get {
                return ResourceManager.GetString("PropertyVisibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to A value that determines the visibility of the element when the report is rendered..
        /// </summary>
        internal static string PropertyVisibilityDescription {
            get {
                return ResourceManager.GetString("PropertyVisibilityDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Width.
        /// </summary>
        internal static string PropertyWidth {
            get {
                return ResourceManager.GetString("PropertyWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to The width of the current report section..
        /// </summary>
        internal static string PropertyWidthDescription {
            get {
                return ResourceManager.GetString("PropertyWidthDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to WrapMode.
        /// </summary>
        internal static string PropertyWrapMode {
            get {
                return ResourceManager.GetString("PropertyWrapMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to A value that indicates if and where to allow a sparkline bar to wrap..
        /// </summary>
        internal static string PropertyWrapModeDescription {
            get {
                return ResourceManager.GetString("PropertyWrapModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Wrapping.
        /// </summary>
        internal static string PropertyWrapping {
            get {
                return ResourceManager.GetString("PropertyWrapping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Specifies whether the text should wrap or not in your cells..
        /// </summary>
        internal static string PropertyWrappingDescription {
            get {
                return ResourceManager.GetString("PropertyWrappingDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to WritingMode.
        /// </summary>
        internal static string PropertyWritingMode {
            get {
                return ResourceManager.GetString("PropertyWritingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Specifies whether the text in the text block is written vertically or horizontally..
        /// </summary>
        internal static string PropertyWritingModeDescription {
            get {
                return ResourceManager.GetString("PropertyWritingModeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to XAxis.
        /// </summary>
        internal static string PropertyXAxis {
            get {
                return ResourceManager.GetString("PropertyXAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Properties controlling the x axis of a chart..
        /// </summary>
        internal static string PropertyXAxisDescription {
            get {
                return ResourceManager.GetString("PropertyXAxisDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to YAxis.
        /// </summary>
        internal static string PropertyYAxis {
            get {
                return ResourceManager.GetString("PropertyYAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Properties that control the y-axis of the chart..
        /// </summary>
        internal static string PropertyYAxisDescription {
            get {
                return ResourceManager.GetString("PropertyYAxisDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to ZIndex.
        /// </summary>
        internal static string PropertyZIndex {
            get {
                return ResourceManager.GetString("PropertyZIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to A value that indicates the z-order relationship of overlapping controls..
        /// </summary>
        internal static string PropertyZIndexDescription {
            get {
                return ResourceManager.GetString("PropertyZIndexDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to JSON Query Designer.
        /// </summary>
        internal static string QueryDesignerTitleJson {
            get {
                return ResourceManager.GetString("QueryDesignerTitleJson", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An XML Query Designer.
        /// </summary>
        internal static string QueryDesignerTitleXml {
            get {
                return ResourceManager.GetString("QueryDesignerTitleXml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Code.
        /// </summary>
        internal static string ReportCustomCode {
            get {
                return ResourceManager.GetString("ReportCustomCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Returns a localized string similar to Custom code in report, which appear in module.
        /// </summary>
        internal static string ReportCustomCodeDescription {
            get {
                return ResourceManager.GetString("ReportCustomCodeDescription", resourceCulture);
            }
        }
    }
}
