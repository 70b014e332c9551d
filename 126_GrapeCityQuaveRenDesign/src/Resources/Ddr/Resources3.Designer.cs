namespace GrapeCity.QuaveRen.Design.Resources.Ddr {
    internal partial class Resources {
        
        internal static string MapViewport_ProjectionCenterY_DisplayName {
            get {
                return ResourceManager.GetString("MapViewport_ProjectionCenterY_DisplayName", resourceCulture);
            }
        }
        
        internal static string MapViewport_RightMargin_Description {
            get {
                return ResourceManager.GetString("MapViewport_RightMargin_Description", resourceCulture);
            }
        }
        
        internal static string MapViewport_RightMargin_DisplayName {
            get {
                return ResourceManager.GetString("MapViewport_RightMargin_DisplayName", resourceCulture);
            }
        }
        
        internal static string MapViewport_SimplificationResolution_Description {
            get {
                return ResourceManager.GetString("MapViewport_SimplificationResolution_Description", resourceCulture);
            }
        }
        
        internal static string MapViewport_SimplificationResolution_DisplayName {
            get {
                return ResourceManager.GetString("MapViewport_SimplificationResolution_DisplayName", resourceCulture);
            }
        }
        
        internal static string MapViewport_TopMargin_Description {
            get {
                return ResourceManager.GetString("MapViewport_TopMargin_Description", resourceCulture);
            }
        }
        
        internal static string MapViewport_TopMargin_DisplayName {
            get {
                return ResourceManager.GetString("MapViewport_TopMargin_DisplayName", resourceCulture);
            }
        }
        
        internal static string MarkerDesigner_CollectionEditorTitle {
            get {
                return ResourceManager.GetString("MarkerDesigner_CollectionEditorTitle", resourceCulture);
            }
        }
        
        internal static string MarkerDesigner_MarkerStyle_Description {
            get {
                return ResourceManager.GetString("MarkerDesigner_MarkerStyle_Description", resourceCulture);
            }
        }
        
        internal static string MarkerDesigner_MarkerStyle_DisplayName {
            get {
                return ResourceManager.GetString("MarkerDesigner_MarkerStyle_DisplayName", resourceCulture);
            }
        }
        
        internal static string MarkerRuleDesigner_DataValue_Description {
            get {
                return ResourceManager.GetString("MarkerRuleDesigner_DataValue_Description", resourceCulture);
            }
        }
        
        internal static string MarkerRuleDesigner_DataValue_DisplayName {
            get {
                return ResourceManager.GetString("MarkerRuleDesigner_DataValue_DisplayName", resourceCulture);
            }
        }
        
        internal static string MarkerRuleDesigner_DistributionType_Description {
            get {
                return ResourceManager.GetString("MarkerRuleDesigner_DistributionType_Description", resourceCulture);
            }
        }
        
        internal static string MarkerRuleDesigner_DistributionType_DisplayName {
            get {
                return ResourceManager.GetString("MarkerRuleDesigner_DistributionType_DisplayName", resourceCulture);
            }
        }
        
        internal static string MarkerRuleDesigner_Enabled_Description {
            get {
                return ResourceManager.GetString("MarkerRuleDesigner_Enabled_Description", resourceCulture);
            }
        }
        
        internal static string MarkerRuleDesigner_Enabled_DisplayName {
            get {
                return ResourceManager.GetString("MarkerRuleDesigner_Enabled_DisplayName", resourceCulture);
            }
        }
        
        internal static string MarkerRuleDesigner_Markers_Description {
            get {
                return ResourceManager.GetString("MarkerRuleDesigner_Markers_Description", resourceCulture);
            }
        }
        
        internal static string MarkerRuleDesigner_Markers_DisplayName {
            get {
                return ResourceManager.GetString("MarkerRuleDesigner_Markers_DisplayName", resourceCulture);
            }
        }
        
        internal static string MarkerTemplateDesigner_Action_Description {
            get {
                return ResourceManager.GetString("MarkerTemplateDesigner_Action_Description", resourceCulture);
            }
        }
        
        internal static string MarkerTemplateDesigner_Action_DisplayName {
            get {
                return ResourceManager.GetString("MarkerTemplateDesigner_Action_DisplayName", resourceCulture);
            }
        }
        
        internal static string MarkerTemplateDesigner_Marker_Description {
            get {
                return ResourceManager.GetString("MarkerTemplateDesigner_Marker_Description", resourceCulture);
            }
        }
        
        internal static string MarkerTemplateDesigner_Marker_DisplayName {
            get {
                return ResourceManager.GetString("MarkerTemplateDesigner_Marker_DisplayName", resourceCulture);
            }
        }
        
        internal static string MarkerTemplateDesigner_TextColor_Description {
            get {
                return ResourceManager.GetString("MarkerTemplateDesigner_TextColor_Description", resourceCulture);
            }
        }
        
        internal static string MarkerTemplateDesigner_TextColor_DisplayName {
            get {
                return ResourceManager.GetString("MarkerTemplateDesigner_TextColor_DisplayName", resourceCulture);
            }
        }
        
        internal static string NotAllowedInsideReportPart {
            get {
                return ResourceManager.GetString("NotAllowedInsideReportPart", resourceCulture);
            }
        }
        
        internal static string NotUniqueItemName {
            get {
                return ResourceManager.GetString("NotUniqueItemName", resourceCulture);
            }
        }
        
        internal static string NotUniquePlotName {
            get {
                return ResourceManager.GetString("NotUniquePlotName", resourceCulture);
            }
        }
        
        internal static string One {
            get {
                return ResourceManager.GetString("One", resourceCulture);
            }
        }
        
        internal static string OneAndHalf {
            get {
                return ResourceManager.GetString("OneAndHalf", resourceCulture);
            }
        }
        
        internal static string OneHalf {
            get {
                return ResourceManager.GetString("OneHalf", resourceCulture);
            }
        }
        
        internal static string OneQuarter {
            get {
                return ResourceManager.GetString("OneQuarter", resourceCulture);
            }
        }
        
        internal static string Op_Between {
            get {
                return ResourceManager.GetString("Op_Between", resourceCulture);
            }
        }
        
        internal static string Op_BottomN {
            get {
                return ResourceManager.GetString("Op_BottomN", resourceCulture);
            }
        }
        
        internal static string Op_BottomPercent {
            get {
                return ResourceManager.GetString("Op_BottomPercent", resourceCulture);
            }
        }
        
        internal static string Op_Equal {
            get {
                return ResourceManager.GetString("Op_Equal", resourceCulture);
            }
        }
        
        internal static string Op_GreaterThan {
            get {
                return ResourceManager.GetString("Op_GreaterThan", resourceCulture);
            }
        }
        
        internal static string Op_GreaterThanOrEqual {
            get {
                return ResourceManager.GetString("Op_GreaterThanOrEqual", resourceCulture);
            }
        }
        
        internal static string Op_In {
            get {
                return ResourceManager.GetString("Op_In", resourceCulture);
            }
        }
        
        internal static string Op_LessThan {
            get {
                return ResourceManager.GetString("Op_LessThan", resourceCulture);
            }
        }
        
        internal static string Op_LessThanOrEqual {
            get {
                return ResourceManager.GetString("Op_LessThanOrEqual", resourceCulture);
            }
        }
        
        internal static string Op_Like {
            get {
                return ResourceManager.GetString("Op_Like", resourceCulture);
            }
        }
        
        internal static string Op_NotEqual {
            get {
                return ResourceManager.GetString("Op_NotEqual", resourceCulture);
            }
        }
        
        internal static string Op_TopN {
            get {
                return ResourceManager.GetString("Op_TopN", resourceCulture);
            }
        }
        
        internal static string Op_TopPercent {
            get {
                return ResourceManager.GetString("Op_TopPercent", resourceCulture);
            }
        }
        
        internal static string PageBreak_BreakLocation_Description {
            get {
                return ResourceManager.GetString("PageBreak_BreakLocation_Description", resourceCulture);
            }
        }
        
        internal static string PageBreak_BreakLocation_DisplayName {
            get {
                return ResourceManager.GetString("PageBreak_BreakLocation_DisplayName", resourceCulture);
            }
        }
        
        internal static string PageBreak_Disabled_Description {
            get {
                return ResourceManager.GetString("PageBreak_Disabled_Description", resourceCulture);
            }
        }
        
        internal static string PageBreak_Disabled_DisplayName {
            get {
                return ResourceManager.GetString("PageBreak_Disabled_DisplayName", resourceCulture);
            }
        }
        
        internal static string PageBreak_ResetPageNumber_Description {
            get {
                return ResourceManager.GetString("PageBreak_ResetPageNumber_Description", resourceCulture);
            }
        }
        
        internal static string PageBreak_ResetPageNumber_DisplayName {
            get {
                return ResourceManager.GetString("PageBreak_ResetPageNumber_DisplayName", resourceCulture);
            }
        }
        
        internal static string PlotAction_BookmarkLink_Description {
            get {
                return ResourceManager.GetString("PlotAction_BookmarkLink_Description", resourceCulture);
            }
        }
        
        internal static string PlotAction_Drillthrough_Description {
            get {
                return ResourceManager.GetString("PlotAction_Drillthrough_Description", resourceCulture);
            }
        }
        
        internal static string PlotAction_Hyperlink_Description {
            get {
                return ResourceManager.GetString("PlotAction_Hyperlink_Description", resourceCulture);
            }
        }
        
        internal static string PlotAction_Name_Description {
            get {
                return ResourceManager.GetString("PlotAction_Name_Description", resourceCulture);
            }
        }
        
        internal static string PlotAction_Omit_Description {
            get {
                return ResourceManager.GetString("PlotAction_Omit_Description", resourceCulture);
            }
        }
        
        internal static string PlotAction_Type_Description {
            get {
                return ResourceManager.GetString("PlotAction_Type_Description", resourceCulture);
            }
        }
        
        internal static string PlotAction_Value_Description {
            get {
                return ResourceManager.GetString("PlotAction_Value_Description", resourceCulture);
            }
        }
        
        internal static string PointDesigner_CollectionEditorTitle {
            get {
                return ResourceManager.GetString("PointDesigner_CollectionEditorTitle", resourceCulture);
            }
        }
        
        internal static string PointDesigner_Name_Description {
            get {
                return ResourceManager.GetString("PointDesigner_Name_Description", resourceCulture);
            }
        }
        
        internal static string PointDesigner_Name_DisplayName {
            get {
                return ResourceManager.GetString("PointDesigner_Name_DisplayName", resourceCulture);
            }
        }
        
        internal static string PointDesigner_PointTemplate_Description {
            get {
                return ResourceManager.GetString("PointDesigner_PointTemplate_Description", resourceCulture);
            }
        }
        
        internal static string PointDesigner_PointTemplate_DisplayName {
            get {
                return ResourceManager.GetString("PointDesigner_PointTemplate_DisplayName", resourceCulture);
            }
        }
        
        internal static string PointDesigner_UseCustomPointTemplate_Description {
            get {
                return ResourceManager.GetString("PointDesigner_UseCustomPointTemplate_Description", resourceCulture);
            }
        }
        
        internal static string PointDesigner_UseCustomPointTemplate_DisplayName {
            get {
                return ResourceManager.GetString("PointDesigner_UseCustomPointTemplate_DisplayName", resourceCulture);
            }
        }
        
        internal static string PointDesigner_VectorData_Description {
            get {
                return ResourceManager.GetString("PointDesigner_VectorData_Description", resourceCulture);
            }
        }
        
        internal static string PointDesigner_VectorData_DisplayName {
            get {
                return ResourceManager.GetString("PointDesigner_VectorData_DisplayName", resourceCulture);
            }
        }
        
        internal static string PointDesigner_X_Description {
            get {
                return ResourceManager.GetString("PointDesigner_X_Description", resourceCulture);
            }
        }
        
        internal static string PointDesigner_X_DisplayName {
            get {
                return ResourceManager.GetString("PointDesigner_X_DisplayName", resourceCulture);
            }
        }
        
        internal static string PointDesigner_Y_Description {
            get {
                return ResourceManager.GetString("PointDesigner_Y_Description", resourceCulture);
            }
        }
        
        internal static string PointLayerDesigner_LayerData_Description {
            get {
                return ResourceManager.GetString("PointLayerDesigner_LayerData_Description", resourceCulture);
            }
        }
        
        internal static string PointLayerDesigner_LayerData_DisplayName {
            get {
                return ResourceManager.GetString("PointLayerDesigner_LayerData_DisplayName", resourceCulture);
            }
        }
        
        internal static string PointLayerDesigner_PointRules_Description {
            get {
                return ResourceManager.GetString("PointLayerDesigner_PointRules_Description", resourceCulture);
            }
        }
        
        internal static string PointLayerDesigner_PointRules_DisplayName {
            get {
                return ResourceManager.GetString("PointLayerDesigner_PointRules_DisplayName", resourceCulture);
            }
        }
        
        internal static string PointLayerDesigner_PointTemplate_Description {
            get {
                return ResourceManager.GetString("PointLayerDesigner_PointTemplate_Description", resourceCulture);
            }
        }
        
        internal static string PointLayerDesigner_PointTemplate_DisplayName {
            get {
                return ResourceManager.GetString("PointLayerDesigner_PointTemplate_DisplayName", resourceCulture);
            }
        }
        
        internal static string PointLayerDesigner_SpatialData_Description {
            get {
                return ResourceManager.GetString("PointLayerDesigner_SpatialData_Description", resourceCulture);
            }
        }
        
        internal static string PointLayerDesigner_SpatialData_DisplayName {
            get {
                return ResourceManager.GetString("PointLayerDesigner_SpatialData_DisplayName", resourceCulture);
            }
        }
        
        internal static string PointLayerSpatialDataDesigner_Points_Description {
            get {
                return ResourceManager.GetString("PointLayerSpatialDataDesigner_Points_Description", resourceCulture);
            }
        }
        
        internal static string PointLayerSpatialDataDesigner_Points_DisplayName {
            get {
                return ResourceManager.GetString("PointLayerSpatialDataDesigner_Points_DisplayName", resourceCulture);
            }
        }
        
        internal static string PointRulesDesigner_ColorRule_Description {
            get {
                return ResourceManager.GetString("PointRulesDesigner_ColorRule_Description", resourceCulture);
            }
        }
        
        internal static string PointRulesDesigner_ColorRule_DisplayName {
            get {
                return ResourceManager.GetString("PointRulesDesigner_ColorRule_DisplayName", resourceCulture);
            }
        }
        
        internal static string PointRulesDesigner_MarkerRule_Description {
            get {
                return ResourceManager.GetString("PointRulesDesigner_MarkerRule_Description", resourceCulture);
            }
        }
        
        internal static string PointRulesDesigner_MarkerRule_DisplayName {
            get {
                return ResourceManager.GetString("PointRulesDesigner_MarkerRule_DisplayName", resourceCulture);
            }
        }
        
        internal static string PointRulesDesigner_SizeRule_Description {
            get {
                return ResourceManager.GetString("PointRulesDesigner_SizeRule_Description", resourceCulture);
            }
        }
        
        internal static string PointRulesDesigner_SizeRule_DisplayName {
            get {
                return ResourceManager.GetString("PointRulesDesigner_SizeRule_DisplayName", resourceCulture);
            }
        }
        
        internal static string PolygonDesigner_CollectionEditorTitle {
            get {
                return ResourceManager.GetString("PolygonDesigner_CollectionEditorTitle", resourceCulture);
            }
        }
        
        internal static string PolygonLayerDesigner_CenterPointRules_Description {
            get {
                return ResourceManager.GetString("PolygonLayerDesigner_CenterPointRules_Description", resourceCulture);
            }
        }
        
        internal static string PolygonLayerDesigner_CenterPointRules_DisplayName {
            get {
                return ResourceManager.GetString("PolygonLayerDesigner_CenterPointRules_DisplayName", resourceCulture);
            }
        }
        
        internal static string PolygonLayerDesigner_CenterPointTemplate_Description {
            get {
                return ResourceManager.GetString("PolygonLayerDesigner_CenterPointTemplate_Description", resourceCulture);
            }
        }
        
        internal static string PolygonLayerDesigner_CenterPointTemplate_DisplayName {
            get {
                return ResourceManager.GetString("PolygonLayerDesigner_CenterPointTemplate_DisplayName", resourceCulture);
            }
        }
        
        internal static string PolygonLayerDesigner_LayerData_Description {
            get {
                return ResourceManager.GetString("PolygonLayerDesigner_LayerData_Description", resourceCulture);
            }
        }
        
        internal static string PolygonLayerDesigner_LayerData_DisplayName {
            get {
                return ResourceManager.GetString("PolygonLayerDesigner_LayerData_DisplayName", resourceCulture);
            }
        }
        
        internal static string PolygonLayerDesigner_PolygonRules_Description {
            get {
                return ResourceManager.GetString("PolygonLayerDesigner_PolygonRules_Description", resourceCulture);
            }
        }
        
        internal static string PolygonLayerDesigner_PolygonRules_DisplayName {
            get {
                return ResourceManager.GetString("PolygonLayerDesigner_PolygonRules_DisplayName", resourceCulture);
            }
        }
        
        internal static string PolygonLayerDesigner_PolygonTemplate_Description {
            get {
                return ResourceManager.GetString("PolygonLayerDesigner_PolygonTemplate_Description", resourceCulture);
            }
        }
        
        internal static string PolygonLayerDesigner_PolygonTemplate_DisplayName {
            get {
                return ResourceManager.GetString("PolygonLayerDesigner_PolygonTemplate_DisplayName", resourceCulture);
            }
        }
        
        internal static string PolygonLayerDesigner_SpatialData_Description {
            get {
                return ResourceManager.GetString("PolygonLayerDesigner_SpatialData_Description", resourceCulture);
            }
        }
        
        internal static string PolygonLayerDesigner_SpatialData_DisplayName {
            get {
                return ResourceManager.GetString("PolygonLayerDesigner_SpatialData_DisplayName", resourceCulture);
            }
        }
        
        internal static string PolygonLayerSpatialDataDesigner_Polygons_Description {
            get {
                return ResourceManager.GetString("PolygonLayerSpatialDataDesigner_Polygons_Description", resourceCulture);
            }
        }
        
        internal static string PolygonLayerSpatialDataDesigner_Polygons_DisplayName {
            get {
                return ResourceManager.GetString("PolygonLayerSpatialDataDesigner_Polygons_DisplayName", resourceCulture);
            }
        }
        
        internal static string PolygonRulesDesigner_ColorRule_Description {
            get {
                return ResourceManager.GetString("PolygonRulesDesigner_ColorRule_Description", resourceCulture);
            }
        }
        
        internal static string PolygonRulesDesigner_ColorRule_DisplayName {
            get {
                return ResourceManager.GetString("PolygonRulesDesigner_ColorRule_DisplayName", resourceCulture);
            }
        }
        
        internal static string PolygonTemplateDesigner_Action_Description {
            get {
                return ResourceManager.GetString("PolygonTemplateDesigner_Action_Description", resourceCulture);
            }
        }
        
        internal static string PolygonTemplateDesigner_Action_DisplayName {
            get {
                return ResourceManager.GetString("PolygonTemplateDesigner_Action_DisplayName", resourceCulture);
            }
        }
        
        internal static string PolygonTemplateDesigner_TextColor_Description {
            get {
                return ResourceManager.GetString("PolygonTemplateDesigner_TextColor_Description", resourceCulture);
            }
        }
        
        internal static string PolygonTemplateDesigner_TextColor_DisplayName {
            get {
                return ResourceManager.GetString("PolygonTemplateDesigner_TextColor_DisplayName", resourceCulture);
            }
        }
        
        internal static string PropertyAccessibleDescriptionDescription {
            get {
                return ResourceManager.GetString("PropertyAccessibleDescriptionDescription", resourceCulture);
            }
        }
        
        internal static string PropertyAccessibleDescriptionName {
            get {
                return ResourceManager.GetString("PropertyAccessibleDescriptionName", resourceCulture);
            }
        }
        
        internal static string PropertyAction {
            get {
                return ResourceManager.GetString("PropertyAction", resourceCulture);
            }
        }
        
        internal static string PropertyActionDescription {
            get {
                return ResourceManager.GetString("PropertyActionDescription", resourceCulture);
            }
        }
        
        internal static string PropertyAggregate {
            get {
                return ResourceManager.GetString("PropertyAggregate", resourceCulture);
            }
        }
        
        internal static string PropertyAggregateDescription {
            get {
                return ResourceManager.GetString("PropertyAggregateDescription", resourceCulture);
            }
        }
        
        internal static string PropertyAngle {
            get {
                return ResourceManager.GetString("PropertyAngle", resourceCulture);
            }
        }
        
        internal static string PropertyAngleDescription {
            get {
                return ResourceManager.GetString("PropertyAngleDescription", resourceCulture);
            }
        }
        
        internal static string PropertyAuthor {
            get {
                return ResourceManager.GetString("PropertyAuthor", resourceCulture);
            }
        }
        
        internal static string PropertyAuthorDescription {
            get {
                return ResourceManager.GetString("PropertyAuthorDescription", resourceCulture);
            }
        }
        
        internal static string PropertyAutoRefresh {
            get {
                return ResourceManager.GetString("PropertyAutoRefresh", resourceCulture);
            }
        }
        
        internal static string PropertyAutoRefreshDescription {
            get {
                return ResourceManager.GetString("PropertyAutoRefreshDescription", resourceCulture);
            }
        }
        
        internal static string PropertyAxes {
            get {
                return ResourceManager.GetString("PropertyAxes", resourceCulture);
            }
        }
        
        internal static string PropertyAxesDescription {
            get {
                return ResourceManager.GetString("PropertyAxesDescription", resourceCulture);
            }
        }
        
        internal static string PropertyAxisColor {
            get {
                return ResourceManager.GetString("PropertyAxisColor", resourceCulture);
            }
        }
        
        internal static string PropertyAxisColorDescription {
            get {
                return ResourceManager.GetString("PropertyAxisColorDescription", resourceCulture);
            }
        }
        
        internal static string PropertyAxisEndCap {
            get {
                return ResourceManager.GetString("PropertyAxisEndCap", resourceCulture);
            }
        }
        
        internal static string PropertyAxisEndCapDescription {
            get {
                return ResourceManager.GetString("PropertyAxisEndCapDescription", resourceCulture);
            }
        }
        
        internal static string PropertyAxisLine {
            get {
                return ResourceManager.GetString("PropertyAxisLine", resourceCulture);
            }
        }
        
        internal static string PropertyAxisLineDescription {
            get {
                return ResourceManager.GetString("PropertyAxisLineDescription", resourceCulture);
            }
        }
        
        internal static string PropertyAxisStyle {
            get {
                return ResourceManager.GetString("PropertyAxisStyle", resourceCulture);
            }
        }
        
        internal static string PropertyAxisStyleDescription {
            get {
                return ResourceManager.GetString("PropertyAxisStyleDescription", resourceCulture);
            }
        }
        
        internal static string PropertyAxisTitle {
            get {
                return ResourceManager.GetString("PropertyAxisTitle", resourceCulture);
            }
        }
        
        internal static string PropertyAxisTitleDescription {
            get {
                return ResourceManager.GetString("PropertyAxisTitleDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundColor {
            get {
                return ResourceManager.GetString("PropertyBackgroundColor", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundColorDescription {
            get {
                return ResourceManager.GetString("PropertyBackgroundColorDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundGradientEndColor {
            get {
                return ResourceManager.GetString("PropertyBackgroundGradientEndColor", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundGradientEndColorDescription {
            get {
                return ResourceManager.GetString("PropertyBackgroundGradientEndColorDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundGradientType {
            get {
                return ResourceManager.GetString("PropertyBackgroundGradientType", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundGradientTypeDescription {
            get {
                return ResourceManager.GetString("PropertyBackgroundGradientTypeDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundImage {
            get {
                return ResourceManager.GetString("PropertyBackgroundImage", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundImageDescription {
            get {
                return ResourceManager.GetString("PropertyBackgroundImageDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBackgroundRepeatDescription {
            get {
                return ResourceManager.GetString("PropertyBackgroundRepeatDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandCanGrow {
            get {
                return ResourceManager.GetString("PropertyBandCanGrow", resourceCulture);
            }
        }
        
        internal static string PropertyBandCanGrowDescription {
            get {
                return ResourceManager.GetString("PropertyBandCanGrowDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandCanShrink {
            get {
                return ResourceManager.GetString("PropertyBandCanShrink", resourceCulture);
            }
        }
        
        internal static string PropertyBandCanShrinkDescription {
            get {
                return ResourceManager.GetString("PropertyBandCanShrinkDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListDataSetName {
            get {
                return ResourceManager.GetString("PropertyBandedListDataSetName", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListDataSetNameDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListDataSetNameDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListDetail {
            get {
                return ResourceManager.GetString("PropertyBandedListDetail", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListDetailDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListDetailDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListFooter {
            get {
                return ResourceManager.GetString("PropertyBandedListFooter", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListFooterDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListFooterDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListGroups {
            get {
                return ResourceManager.GetString("PropertyBandedListGroups", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListGroupsDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListGroupsDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListHeader {
            get {
                return ResourceManager.GetString("PropertyBandedListHeader", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListHeaderDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListHeaderDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListKeepTogether {
            get {
                return ResourceManager.GetString("PropertyBandedListKeepTogether", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListKeepTogetherDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListKeepTogetherDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListPageBreakAtEnd {
            get {
                return ResourceManager.GetString("PropertyBandedListPageBreakAtEnd", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListPageBreakAtEndDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListPageBreakAtEndDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListPageBreakAtStart {
            get {
                return ResourceManager.GetString("PropertyBandedListPageBreakAtStart", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListPageBreakAtStartDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListPageBreakAtStartDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListPreventOrphanedFooter {
            get {
                return ResourceManager.GetString("PropertyBandedListPreventOrphanedFooter", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListPreventOrphanedFooterDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListPreventOrphanedFooterDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListPreventOrphanedHeader {
            get {
                return ResourceManager.GetString("PropertyBandedListPreventOrphanedHeader", resourceCulture);
            }
        }
        
        internal static string PropertyBandedListPreventOrphanedHeaderDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListPreventOrphanedHeaderDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandHeight {
            get {
                return ResourceManager.GetString("PropertyBandHeight", resourceCulture);
            }
        }
        
        internal static string PropertyBandHeightDescription {
            get {
                return ResourceManager.GetString("PropertyBandHeightDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandKeepTogether {
            get {
                return ResourceManager.GetString("PropertyBandKeepTogether", resourceCulture);
            }
        }
        
        internal static string PropertyBandKeepTogetherDescription {
            get {
                return ResourceManager.GetString("PropertyBandKeepTogetherDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandPageBreakAtEnd {
            get {
                return ResourceManager.GetString("PropertyBandPageBreakAtEnd", resourceCulture);
            }
        }
        
        internal static string PropertyBandPageBreakAtEndDescription {
            get {
                return ResourceManager.GetString("PropertyBandPageBreakAtEndDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandPageBreakAtStart {
            get {
                return ResourceManager.GetString("PropertyBandPageBreakAtStart", resourceCulture);
            }
        }
        
        internal static string PropertyBandPageBreakAtStartDescription {
            get {
                return ResourceManager.GetString("PropertyBandPageBreakAtStartDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBandRepeatOnNewPage {
            get {
                return ResourceManager.GetString("PropertyBandRepeatOnNewPage", resourceCulture);
            }
        }
        
        internal static string PropertyBandRepeatOnNewPageDescription {
            get {
                return ResourceManager.GetString("PropertyBandRepeatOnNewPageDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBar {
            get {
                return ResourceManager.GetString("PropertyBar", resourceCulture);
            }
        }
        
        internal static string PropertyBarDescription {
            get {
                return ResourceManager.GetString("PropertyBarDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBarLines {
            get {
                return ResourceManager.GetString("PropertyBarLines", resourceCulture);
            }
        }
        
        internal static string PropertyBarLinesDescription {
            get {
                return ResourceManager.GetString("PropertyBarLinesDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBarLinesStyleDescription {
            get {
                return ResourceManager.GetString("PropertyBarLinesStyleDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBookmark {
            get {
                return ResourceManager.GetString("PropertyBookmark", resourceCulture);
            }
        }
        
        internal static string PropertyBookmarkDescription {
            get {
                return ResourceManager.GetString("PropertyBookmarkDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBorder {
            get {
                return ResourceManager.GetString("PropertyBorder", resourceCulture);
            }
        }
        
        internal static string PropertyBorderColor {
            get {
                return ResourceManager.GetString("PropertyBorderColor", resourceCulture);
            }
        }
        
        internal static string PropertyBorderColorDescription {
            get {
                return ResourceManager.GetString("PropertyBorderColorDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBorderDescription {
            get {
                return ResourceManager.GetString("PropertyBorderDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBorderStyle {
            get {
                return ResourceManager.GetString("PropertyBorderStyle", resourceCulture);
            }
        }
        
        internal static string PropertyBorderStyleDescription {
            get {
                return ResourceManager.GetString("PropertyBorderStyleDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBorderWidth {
            get {
                return ResourceManager.GetString("PropertyBorderWidth", resourceCulture);
            }
        }
        
        internal static string PropertyBorderWidthDescription {
            get {
                return ResourceManager.GetString("PropertyBorderWidthDescription", resourceCulture);
            }
        }
        
        internal static string PropertyBottomWidth {
            get {
                return ResourceManager.GetString("PropertyBottomWidth", resourceCulture);
            }
        }
    }
}
