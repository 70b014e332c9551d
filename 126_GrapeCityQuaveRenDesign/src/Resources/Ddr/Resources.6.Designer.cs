namespace GrapeCity.QuaveRen.Design.Resources.Ddr {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Resources {

        /// <summary>
        ///   Looks up a localized string similar to Shows or hides ReportSlicers collection browser in designer.
        /// </summary>
        internal static string ReportDesignerProperties_ReportSlicers_Description {
            get {
                return ResourceManager.GetString("ReportDesignerProperties_ReportSlicers_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ReportSlicers.
        /// </summary>
        internal static string ReportDesignerProperties_ReportSlicers_DisplayName {
            get {
                return ResourceManager.GetString("ReportDesignerProperties_ReportSlicers_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Report Section.
        /// </summary>
        internal static string ReportMenuAddReportSection {
            get {
                return ResourceManager.GetString("ReportMenuAddReportSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change Master Report.
        /// </summary>
        internal static string ReportMenuChangeMasterReport {
            get {
                return ResourceManager.GetString("ReportMenuChangeMasterReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fixed Layout Properties.
        /// </summary>
        internal static string ReportMenuFixedLayoutProperties {
            get {
                return ResourceManager.GetString("ReportMenuFixedLayoutProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page Footer.
        /// </summary>
        internal static string ReportMenuPageFooter {
            get {
                return ResourceManager.GetString("ReportMenuPageFooter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page Header.
        /// </summary>
        internal static string ReportMenuPageHeader {
            get {
                return ResourceManager.GetString("ReportMenuPageHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Emebded Images.
        /// </summary>
        internal static string ReportMenuReportImages {
            get {
                return ResourceManager.GetString("ReportMenuReportImages", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Report Parameters.
        /// </summary>
        internal static string ReportMenuReportParams {
            get {
                return ResourceManager.GetString("ReportMenuReportParams", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Parts.
        /// </summary>
        internal static string ReportMenuReportParts {
            get {
                return ResourceManager.GetString("ReportMenuReportParts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Properties.
        /// </summary>
        internal static string ReportMenuReportProperties {
            get {
                return ResourceManager.GetString("ReportMenuReportProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Slicers.
        /// </summary>
        internal static string ReportMenuReportSlicers {
            get {
                return ResourceManager.GetString("ReportMenuReportSlicers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set as Master Report.
        /// </summary>
        internal static string ReportMenuSetMasterReport {
            get {
                return ResourceManager.GetString("ReportMenuSetMasterReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Style Sheet Editor.
        /// </summary>
        internal static string ReportMenuStyleSheetEditor {
            get {
                return ResourceManager.GetString("ReportMenuStyleSheetEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View.
        /// </summary>
        internal static string ReportMenuView {
            get {
                return ResourceManager.GetString("ReportMenuView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A description of the report part..
        /// </summary>
        internal static string ReportPart_Description_Description {
            get {
                return ResourceManager.GetString("ReportPart_Description_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string ReportPart_Description_DisplayName {
            get {
                return ResourceManager.GetString("ReportPart_Description_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user-defined name of the report part..
        /// </summary>
        internal static string ReportPart_DisplayName_Description {
            get {
                return ResourceManager.GetString("ReportPart_DisplayName_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display Name.
        /// </summary>
        internal static string ReportPart_DisplayName_DisplayName {
            get {
                return ResourceManager.GetString("ReportPart_DisplayName_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name of the shared report item within the report page which is defining the report part..
        /// </summary>
        internal static string ReportPart_Name_Description {
            get {
                return ResourceManager.GetString("ReportPart_Name_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Item Name.
        /// </summary>
        internal static string ReportPart_Name_DisplayName {
            get {
                return ResourceManager.GetString("ReportPart_Name_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name of the report part..
        /// </summary>
        internal static string ReportPart_ReportItemName_Description {
            get {
                return ResourceManager.GetString("ReportPart_ReportItemName_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string ReportPart_ReportItemName_DisplayName {
            get {
                return ResourceManager.GetString("ReportPart_ReportItemName_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An integer specifying the size mode of the report part..
        /// </summary>
        internal static string ReportPart_SizeMode_Description {
            get {
                return ResourceManager.GetString("ReportPart_SizeMode_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Size Mode.
        /// </summary>
        internal static string ReportPart_SizeMode_DisplayName {
            get {
                return ResourceManager.GetString("ReportPart_SizeMode_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The category name of the report part..
        /// </summary>
        internal static string ReportPartProperty_Category_Description {
            get {
                return ResourceManager.GetString("ReportPartProperty_Category_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Category.
        /// </summary>
        internal static string ReportPartProperty_Category_DisplayName {
            get {
                return ResourceManager.GetString("ReportPartProperty_Category_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The default value of the report part property  parameter..
        /// </summary>
        internal static string ReportPartProperty_DefaultValue_Description {
            get {
                return ResourceManager.GetString("ReportPartProperty_DefaultValue_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Value.
        /// </summary>
        internal static string ReportPartProperty_DefaultValue_DisplayName {
            get {
                return ResourceManager.GetString("ReportPartProperty_DefaultValue_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The description of the report part property parameter..
        /// </summary>
        internal static string ReportPartProperty_Description_Description {
            get {
                return ResourceManager.GetString("ReportPartProperty_Description_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string ReportPartProperty_Description_DisplayName {
            get {
                return ResourceManager.GetString("ReportPartProperty_Description_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user-defined name of the report part property parameter..
        /// </summary>
        internal static string ReportPartProperty_DisplayName_Description {
            get {
                return ResourceManager.GetString("ReportPartProperty_DisplayName_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display Name.
        /// </summary>
        internal static string ReportPartProperty_DisplayName_DisplayName {
            get {
                return ResourceManager.GetString("ReportPartProperty_DisplayName_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name of the report part property parameter..
        /// </summary>
        internal static string ReportPartProperty_Name_Description {
            get {
                return ResourceManager.GetString("ReportPartProperty_Name_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string ReportPartProperty_Name_DisplayName {
            get {
                return ResourceManager.GetString("ReportPartProperty_Name_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The data type of the report part property parameter..
        /// </summary>
        internal static string ReportPartProperty_PropertyType_Description {
            get {
                return ResourceManager.GetString("ReportPartProperty_PropertyType_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Property Type.
        /// </summary>
        internal static string ReportPartProperty_PropertyType_DisplayName {
            get {
                return ResourceManager.GetString("ReportPartProperty_PropertyType_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An integer indicating the type of the report part property..
        /// </summary>
        internal static string ReportPartProperty_Type_Description {
            get {
                return ResourceManager.GetString("ReportPartProperty_Type_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string ReportPartProperty_Type_DisplayName {
            get {
                return ResourceManager.GetString("ReportPartProperty_Type_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specifies the user-defined name of the report section..
        /// </summary>
        internal static string ReportSection_Label_Description {
            get {
                return ResourceManager.GetString("ReportSection_Label_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Label.
        /// </summary>
        internal static string ReportSection_Label_DisplayName {
            get {
                return ResourceManager.GetString("ReportSection_Label_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string ResourceIsEmpty {
            get {
                return ResourceManager.GetString("ResourceIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ShapeExpressionCollection Editor.
        /// </summary>
        internal static string ShapeExpressionDesigner_CollectionEditorTitle {
            get {
                return ResourceManager.GetString("ShapeExpressionDesigner_CollectionEditorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 6.
        /// </summary>
        internal static string Six {
            get {
                return ResourceManager.GetString("Six", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SizeExpression Editor.
        /// </summary>
        internal static string SizeExpressionDesigner_CollectionEditorTitle {
            get {
                return ResourceManager.GetString("SizeExpressionDesigner_CollectionEditorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An expression, fixed, and rule sizes are aggregated to form a data-specific measurement for a chart plot or scale..
        /// </summary>
        internal static string SizeRuleDesigner_DataValue_Description {
            get {
                return ResourceManager.GetString("SizeRuleDesigner_DataValue_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DataValue.
        /// </summary>
        internal static string SizeRuleDesigner_DataValue_DisplayName {
            get {
                return ResourceManager.GetString("SizeRuleDesigner_DataValue_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Determines the mapping between a scale’s Value property and the scale’s size along the dimension..
        /// </summary>
        internal static string SizeRuleDesigner_DistributionType_Description {
            get {
                return ResourceManager.GetString("SizeRuleDesigner_DistributionType_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Distribution Type.
        /// </summary>
        internal static string SizeRuleDesigner_DistributionType_DisplayName {
            get {
                return ResourceManager.GetString("SizeRuleDesigner_DistributionType_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Determines if the rule is enabled..
        /// </summary>
        internal static string SizeRuleDesigner_Enabled_Description {
            get {
                return ResourceManager.GetString("SizeRuleDesigner_Enabled_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        internal static string SizeRuleDesigner_Enabled_DisplayName {
            get {
                return ResourceManager.GetString("SizeRuleDesigner_Enabled_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An expression to evaluate and sort by, typically referencing a data field..
        /// </summary>
        internal static string SortBy_Direction_Description {
            get {
                return ResourceManager.GetString("SortBy_Direction_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Direction.
        /// </summary>
        internal static string SortBy_Direction_DisplayName {
            get {
                return ResourceManager.GetString("SortBy_Direction_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An expression to evaluate and sort by, typically referencing a data field..
        /// </summary>
        internal static string SortBy_SortExpression_Description {
            get {
                return ResourceManager.GetString("SortBy_SortExpression_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sort Expression.
        /// </summary>
        internal static string SortBy_SortExpression_DisplayName {
            get {
                return ResourceManager.GetString("SortBy_SortExpression_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SortingCollection Editor.
        /// </summary>
        internal static string SortingDesigner_CollectionEditorTitle {
            get {
                return ResourceManager.GetString("SortingDesigner_CollectionEditorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The unique name of the dataset defined within the report definition..
        /// </summary>
        internal static string SpatialDataDesigner_DataSetName_Description {
            get {
                return ResourceManager.GetString("SpatialDataDesigner_DataSetName_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dataset Name.
        /// </summary>
        internal static string SpatialDataDesigner_DataSetName_DisplayName {
            get {
                return ResourceManager.GetString("SpatialDataDesigner_DataSetName_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specifies the maximum amount of data which will be used within a Report-Definition editing mode..
        /// </summary>
        internal static string SpatialDataDesigner_DesignerMaxRowCount_Description {
            get {
                return ResourceManager.GetString("SpatialDataDesigner_DesignerMaxRowCount_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Designer Max Row Count.
        /// </summary>
        internal static string SpatialDataDesigner_DesignerMaxRowCount_DisplayName {
            get {
                return ResourceManager.GetString("SpatialDataDesigner_DesignerMaxRowCount_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An object defining the fields to use as coordinates into the data. Each field should be an instance of FieldDefinition to define the field's Name and DataType..
        /// </summary>
        internal static string SpatialDataDesigner_FieldDefinitions_Description {
            get {
                return ResourceManager.GetString("SpatialDataDesigner_FieldDefinitions_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field Definitions.
        /// </summary>
        internal static string SpatialDataDesigner_FieldDefinitions_DisplayName {
            get {
                return ResourceManager.GetString("SpatialDataDesigner_FieldDefinitions_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An array containing the names of the data to be provided by the DataSet..
        /// </summary>
        internal static string SpatialDataDesigner_FieldNames_Description {
            get {
                return ResourceManager.GetString("SpatialDataDesigner_FieldNames_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field Names.
        /// </summary>
        internal static string SpatialDataDesigner_FieldNames_DisplayName {
            get {
                return ResourceManager.GetString("SpatialDataDesigner_FieldNames_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Identifies the source of features which make up the spatial data set..
        /// </summary>
        internal static string SpatialDataDesigner_Source_Description {
            get {
                return ResourceManager.GetString("SpatialDataDesigner_Source_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source.
        /// </summary>
        internal static string SpatialDataDesigner_Source_DisplayName {
            get {
                return ResourceManager.GetString("SpatialDataDesigner_Source_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specifies the SpatialElementType which identifies the type of spatial data set..
        /// </summary>
        internal static string SpatialDataDesigner_Type_Description {
            get {
                return ResourceManager.GetString("SpatialDataDesigner_Type_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string SpatialDataDesigner_Type_DisplayName {
            get {
                return ResourceManager.GetString("SpatialDataDesigner_Type_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value which uniquely identifies a StyleTyped style definition on a chart or element..
        /// </summary>
        internal static string StyleTypedDesigner_Name_Description {
            get {
                return ResourceManager.GetString("StyleTypedDesigner_Name_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to StyleTyped Name.
        /// </summary>
        internal static string StyleTypedDesigner_Name_DisplayName {
            get {
                return ResourceManager.GetString("StyleTypedDesigner_Name_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An Integer specifying the maximum number of detail rows which will appear on each page of a tablix..
        /// </summary>
        internal static string Table_MaxDetailsPerPage_Description {
            get {
                return ResourceManager.GetString("Table_MaxDetailsPerPage_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max Details Per Page.
        /// </summary>
        internal static string Table_MaxDetailsPerPage_DisplayName {
            get {
                return ResourceManager.GetString("Table_MaxDetailsPerPage_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An boolean identifying if a page break should appear at the end of the Table of Contents..
        /// </summary>
        internal static string TableOfContents_PageBreakAtEnd_Description {
            get {
                return ResourceManager.GetString("TableOfContents_PageBreakAtEnd_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page Break At End.
        /// </summary>
        internal static string TableOfContents_PageBreakAtEnd_DisplayName {
            get {
                return ResourceManager.GetString("TableOfContents_PageBreakAtEnd_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  An boolean identifying if a page break should appear at the beginning of the Table of Contents..
        /// </summary>
        internal static string TableOfContents_PageBreakAtStart_Description {
            get {
                return ResourceManager.GetString("TableOfContents_PageBreakAtStart_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page Break At Start.
        /// </summary>
        internal static string TableOfContents_PageBreakAtStart_DisplayName {
            get {
                return ResourceManager.GetString("TableOfContents_PageBreakAtStart_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An expression for supplying the bound data value to the Table of Contents Level..
        /// </summary>
        internal static string TableOfContentsLevel_DataElementName_Description {
            get {
                return ResourceManager.GetString("TableOfContentsLevel_DataElementName_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Element Name.
        /// </summary>
        internal static string TableOfContentsLevel_DataElementName_DisplayName {
            get {
                return ResourceManager.GetString("TableOfContentsLevel_DataElementName_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A unique name given to Table of Contents levels..
        /// </summary>
        internal static string TableOfContentsLevel_Name_Description {
            get {
                return ResourceManager.GetString("TableOfContentsLevel_Name_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string TableOfContentsLevel_Name_DisplayName {
            get {
                return ResourceManager.GetString("TableOfContentsLevel_Name_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An enumeration indicating the Auto Merge behavior applied to cell..
        /// </summary>
        internal static string TablixCell_AutoMergeMode_Description {
            get {
                return ResourceManager.GetString("TablixCell_AutoMergeMode_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Merge Mode.
        /// </summary>
        internal static string TablixCell_AutoMergeMode_DisplayName {
            get {
                return ResourceManager.GetString("TablixCell_AutoMergeMode_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3.
        /// </summary>
        internal static string Three {
            get {
                return ResourceManager.GetString("Three", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 75.
        /// </summary>
        internal static string ThreeQuarter {
            get {
                return ResourceManager.GetString("ThreeQuarter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The URL to a server that hosts the images (tiles)..
        /// </summary>
        internal static string TileLayerDesigner_Source_Description {
            get {
                return ResourceManager.GetString("TileLayerDesigner_Source_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source.
        /// </summary>
        internal static string TileLayerDesigner_Source_DisplayName {
            get {
                return ResourceManager.GetString("TileLayerDesigner_Source_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Identifies the way the tiles will be displayed..
        /// </summary>
        internal static string TileLayerDesigner_TileStyle_Description {
            get {
                return ResourceManager.GetString("TileLayerDesigner_TileStyle_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tile Style.
        /// </summary>
        internal static string TileLayerDesigner_TileStyle_DisplayName {
            get {
                return ResourceManager.GetString("TileLayerDesigner_TileStyle_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specifies whether to use a secure connection (HTTPS protocol) for the delivery of the map tiles. Only applies when the tile source specifies a hostname as opposed to an address..
        /// </summary>
        internal static string TileLayerDesigner_UseSecureConnection_Description {
            get {
                return ResourceManager.GetString("TileLayerDesigner_UseSecureConnection_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Secure Connection.
        /// </summary>
        internal static string TileLayerDesigner_UseSecureConnection_DisplayName {
            get {
                return ResourceManager.GetString("TileLayerDesigner_UseSecureConnection_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The content of the tooltip which supports any valid Tooltip Template..
        /// </summary>
        internal static string TooltipConfig_Template_Description {
            get {
                return ResourceManager.GetString("TooltipConfig_Template_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Template.
        /// </summary>
        internal static string TooltipConfig_Template_DisplayName {
            get {
                return ResourceManager.GetString("TooltipConfig_Template_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to True.
        /// </summary>
        internal static string True {
            get {
                return ResourceManager.GetString("True", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2.25.
        /// </summary>
        internal static string TwoAndQuarter {
            get {
                return ResourceManager.GetString("TwoAndQuarter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Blank.
        /// </summary>
        internal static string ValueBlank {
            get {
                return ResourceManager.GetString("ValueBlank", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ValueDictionaryWrapper Editor.
        /// </summary>
        internal static string ValueDictionaryWrapperDesigner_CollectionEditorTitle {
            get {
                return ResourceManager.GetString("ValueDictionaryWrapperDesigner_CollectionEditorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expression.
        /// </summary>
        internal static string ValueExpression {
            get {
                return ResourceManager.GetString("ValueExpression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ValueExpression Editor.
        /// </summary>
        internal static string ValueExpressionDesigner_CollectionEditorTitle {
            get {
                return ResourceManager.GetString("ValueExpressionDesigner_CollectionEditorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ValueValueAggregateEncoding Editor.
        /// </summary>
        internal static string ValueValueAggregateEncodingDesigner_CollectionEditorTitle {
            get {
                return ResourceManager.GetString("ValueValueAggregateEncodingDesigner_CollectionEditorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An enumeration that describes how the viewport will be docked in the viewport's parent element..
        /// </summary>
        internal static string ViewportDesigner_Docked_Description {
            get {
                return ResourceManager.GetString("ViewportDesigner_Docked_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Docked.
        /// </summary>
        internal static string ViewportDesigner_Docked_DisplayName {
            get {
                return ResourceManager.GetString("ViewportDesigner_Docked_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An optional element that defines the geographic limits of the viewport..
        /// </summary>
        internal static string ViewportDesigner_Limits_Description {
            get {
                return ResourceManager.GetString("ViewportDesigner_Limits_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Limits.
        /// </summary>
        internal static string ViewportDesigner_Limits_DisplayName {
            get {
                return ResourceManager.GetString("ViewportDesigner_Limits_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An optional element that specifies coordinates to use as the viewport's location (latitude and longitude)..
        /// </summary>
        internal static string ViewportDesigner_Location_Description {
            get {
                return ResourceManager.GetString("ViewportDesigner_Location_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Location.
        /// </summary>
        internal static string ViewportDesigner_Location_DisplayName {
            get {
                return ResourceManager.GetString("ViewportDesigner_Location_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An enumeration identifying the coordinate system used to interpret location data..
        /// </summary>
        internal static string ViewportDesigner_MapCoordinateSystem_Description {
            get {
                return ResourceManager.GetString("ViewportDesigner_MapCoordinateSystem_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Map Coordinate System.
        /// </summary>
        internal static string ViewportDesigner_MapCoordinateSystem_DisplayName {
            get {
                return ResourceManager.GetString("ViewportDesigner_MapCoordinateSystem_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An element of the viewport which identifies the amount of space above, below, left, and right of the map in percentage terms to reserve for labels..
        /// </summary>
        internal static string ViewportDesigner_Margin_Description {
            get {
                return ResourceManager.GetString("ViewportDesigner_Margin_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Margin.
        /// </summary>
        internal static string ViewportDesigner_Margin_DisplayName {
            get {
                return ResourceManager.GetString("ViewportDesigner_Margin_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Displays meridian lines at a regular interval which is defined in Latitude degrees..
        /// </summary>
        internal static string ViewportDesigner_Meridians_Description {
            get {
                return ResourceManager.GetString("ViewportDesigner_Meridians_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meridians.
        /// </summary>
        internal static string ViewportDesigner_Meridians_DisplayName {
            get {
                return ResourceManager.GetString("ViewportDesigner_Meridians_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Displays parallel lines at a regular interval which is defined in Longitude degrees..
        /// </summary>
        internal static string ViewportDesigner_Parallels_Description {
            get {
                return ResourceManager.GetString("ViewportDesigner_Parallels_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parallels.
        /// </summary>
        internal static string ViewportDesigner_Parallels_DisplayName {
            get {
                return ResourceManager.GetString("ViewportDesigner_Parallels_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An element that identifies the width and height of the viewport..
        /// </summary>
        internal static string ViewportDesigner_Size_Description {
            get {
                return ResourceManager.GetString("ViewportDesigner_Size_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Size.
        /// </summary>
        internal static string ViewportDesigner_Size_DisplayName {
            get {
                return ResourceManager.GetString("ViewportDesigner_Size_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An optional element that specifies a view to use for the viewport. A "view" is a map layer that references tile imagery and allows the viewport to perform binding to a background polygon..
        /// </summary>
        internal static string ViewportDesigner_View_Description {
            get {
                return ResourceManager.GetString("ViewportDesigner_View_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View.
        /// </summary>
        internal static string ViewportDesigner_View_DisplayName {
            get {
                return ResourceManager.GetString("ViewportDesigner_View_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An optional element that defines which data fields in the bound dataset should be used to assign visual appearance values to background polygons..
        /// </summary>
        internal static string ViewportViewDesigner_BindingFields_Description {
            get {
                return ResourceManager.GetString("ViewportViewDesigner_BindingFields_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Binding Fields.
        /// </summary>
        internal static string ViewportViewDesigner_BindingFields_DisplayName {
            get {
                return ResourceManager.GetString("ViewportViewDesigner_BindingFields_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An Double specifying the horizontal coordinate (Latitude) of the view's anchor. This element should only be specified in the fixed view types (GeneralFixed and DynamicFixed)..
        /// </summary>
        internal static string ViewportViewDesigner_CenterX_Description {
            get {
                return ResourceManager.GetString("ViewportViewDesigner_CenterX_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Center X.
        /// </summary>
        internal static string ViewportViewDesigner_CenterX_DisplayName {
            get {
                return ResourceManager.GetString("ViewportViewDesigner_CenterX_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An Double specifying the vertical coordinate (Longitude) of the view's anchor. This element should only be specified in the fixed view types (GeneralFixed and DynamicFixed)..
        /// </summary>
        internal static string ViewportViewDesigner_CenterY_Description {
            get {
                return ResourceManager.GetString("ViewportViewDesigner_CenterY_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Center Y.
        /// </summary>
        internal static string ViewportViewDesigner_CenterY_DisplayName {
            get {
                return ResourceManager.GetString("ViewportViewDesigner_CenterY_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An string specifies the name of this layer (correspond to XML attribute named "uuid").
        /// </summary>
        internal static string ViewportViewDesigner_LayerName_Description {
            get {
                return ResourceManager.GetString("ViewportViewDesigner_LayerName_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layer Name.
        /// </summary>
        internal static string ViewportViewDesigner_LayerName_DisplayName {
            get {
                return ResourceManager.GetString("ViewportViewDesigner_LayerName_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An enumeration specifying the projection to use to interpret data on the map..
        /// </summary>
        internal static string ViewportViewDesigner_ViewType_Description {
            get {
                return ResourceManager.GetString("ViewportViewDesigner_ViewType_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Type.
        /// </summary>
        internal static string ViewportViewDesigner_ViewType_DisplayName {
            get {
                return ResourceManager.GetString("ViewportViewDesigner_ViewType_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An Integer that identifies the zoom value. = 1GPixel.
        /// </summary>
        internal static string ViewportViewDesigner_Zoom_Description {
            get {
                return ResourceManager.GetString("ViewportViewDesigner_Zoom_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom.
        /// </summary>
        internal static string ViewportViewDesigner_Zoom_DisplayName {
            get {
                return ResourceManager.GetString("ViewportViewDesigner_Zoom_DisplayName", resourceCulture);
            }
        }
    }
}
