/*
 * Supplies a fixed catalogue of named Guid values through static read-only properties on a class
 * that cannot be instantiated, so callers reach each value through the type name, as in
 * SmartPanelHelpConstants.TableSPHomeContext. Each getter builds a new Guid from its own string
 * literal on every read, so nothing is cached and the properties share no static state. Results
 * from repeated reads are still equal, because Guid is a value type compared by its 128 bits. No
 * call order applies: any property may be read at any time, and its result depends only on its
 * literal.
 */
using System;

/// <summary>
/// The class is sealed and has only a private constructor, so it can be neither subclassed nor
/// created from outside. Every member is internal and static, which keeps the catalogue visible
/// only inside its own assembly.
/// </summary>
internal sealed class SmartPanelHelpConstants
{
    /// <summary>
    /// Declaring this empty private constructor stops the compiler from adding a public
    /// parameterless one. Without it, other code could write new SmartPanelHelpConstants() and get
    /// an instance with no instance members at all.
    /// </summary>
    private SmartPanelHelpConstants()
    {
    }

    /// <summary>
    /// Every property in the class uses the same pattern: a getter with no backing field that runs
    /// the Guid(string) constructor on a hyphenated 32-hex-digit literal. That constructor throws
    /// FormatException for a malformed string. A typo in any literal therefore shows up only when
    /// that property is first read, not when the type is loaded, and it does not affect any other
    /// property.
    /// </summary>
    internal static Guid DvChartDataFieldValuesPageContext { get { return new Guid("9f53bfdf-3864-4f57-9e44-1d8989373276"); } }
    /// <summary>
    /// Each read parses the string again, because the getter keeps no copy. Code that uses one of
    /// these values many times in a loop can read it once into a local variable to avoid repeated
    /// parsing; the result is identical either way.
    /// </summary>
    internal static Guid DvChartDataFieldEditPageContext { get { return new Guid("bb15859d-1eb4-4a08-99fb-cc42ba4c943f"); } }
    /// <summary>
    /// Values are compared by content, so a == b and a.Equals(b) hold for two reads of the same
    /// property. The value is a struct, so a read produces no heap object unless it is boxed, for
    /// example by storing it in an object-typed collection.
    /// </summary>
    internal static Guid DvChartPlotEncodingPageContext { get { return new Guid("978af380-df6f-4a83-9dd6-0fb578cce042"); } }
    internal static Guid DvChartPlotDetailFieldsContext { get { return new Guid("11c7ae0b-efc0-4688-b019-6e76cbe39b55"); } }
    internal static Guid DvChartPlotTextFieldsContext { get { return new Guid("50b6c357-d51f-418b-aece-8dc57866eba8"); } }
    internal static Guid DvChartPlotRulePropertiesContext { get { return new Guid("9994dd75-044e-434a-8b9a-ee0fb51547c7"); } }
    /// <summary>
    /// The DvChartPlot properties, including the rule, overlay and label groups, are not in
    /// alphabetical order. Where a property sits in the class does not matter: adding, moving or
    /// removing one changes no other value, because each getter depends only on its own literal.
    /// </summary>
    internal static Guid DvChartPlotRuleGeneralContext { get { return new Guid("4fef408e-6bdf-4938-800c-5c0e0653b25a"); } }
    internal static Guid DvChartPlotRuleListContext { get { return new Guid("3b87c9ad-2f6c-404a-8f92-7ea940b366dd"); } }
    internal static Guid DvChartPlotOverlayListContext { get { return new Guid("8cdd0ae5-61f8-4610-adf4-599eb5b7c758"); } }
    internal static Guid DvChartPlotOverlayGeneralContext { get { return new Guid("97f3cdc1-9a83-44b8-8594-e9b068ca1422"); } }
    internal static Guid DvChartPlotOverlayAppearanceContext { get { return new Guid("c2633965-3770-487a-a800-7fe9e5370b51"); } }
    internal static Guid DvChartPlotOverlayLayoutContext { get { return new Guid("51ca3c2d-8d8f-469b-86f2-8cf3f297d1e5"); } }
    /// <summary>
    /// The Guid is what callers receive, not the property name. Renaming a property keeps its value
    /// but breaks every caller that uses the old name. Editing a literal keeps the name but changes
    /// the value, so any stored copy of the old value, such as one written to a file or a table, no
    /// longer matches.
    /// </summary>
    internal static Guid DvChartPlotGeneralContext { get { return new Guid("1de4c832-b01b-4575-9616-91b93ed0aaab"); } }
    internal static Guid DvChartPlotDataFieldsContext { get { return new Guid("0d0c5e62-c2bc-45fc-a220-94034029c14b"); } }
    internal static Guid DvChartPlotCategoriesContext { get { return new Guid("70b77a84-1030-4a7a-8322-ad05c42d3630"); } }
    internal static Guid DvChartPlotGaugeRangesContext { get { return new Guid("6e990a95-d242-4cad-aece-eb6b775cfe3a"); } }
    internal static Guid DvChartPlotCustomLabelsContext { get { return new Guid("85bc1fad-bc9e-44da-9757-78befdaa311c"); } }
    internal static Guid DvChartPlotRangesContext { get { return new Guid("e3f9c9fa-fe3d-4a82-985a-e6a60b588826"); } }
    /// <summary>
    /// DvChartPlotEncodingsContext and DvChartPlotEncodingPageContext have similar names but
    /// different literals, so they are separate keys. Choosing the wrong name compiles without
    /// error and silently returns the other value.
    /// </summary>
    internal static Guid DvChartPlotEncodingsContext { get { return new Guid("96b96809-7802-4319-9d18-b378d00bb592"); } }
    internal static Guid DvChartPlotActionContext { get { return new Guid("bc4ebb6f-db66-4737-b00c-723cca905a8a"); } }
    internal static Guid DvChartPlotEncodingActionContext { get { return new Guid("9e176960-71f7-42e1-8ac3-ecc450af95ee"); } }
    internal static Guid DvChartPlotAppearanceContext { get { return new Guid("6b1b8944-589c-4285-85bc-996a9349e0f2"); } }
    internal static Guid DvChartPlotLabelsContext { get { return new Guid("9a280f4b-4e0c-4891-b19c-140089997fb6"); } }
    internal static Guid DvChartPlotLabelsGeneralContext { get { return new Guid("49dd4a51-9536-4486-a686-dfef70bb1c47"); } }
    internal static Guid DvChartPlotLabelsAppearanceContext { get { return new Guid("221ffe5c-5223-4448-a655-2765691f327b"); } }
    internal static Guid DvChartPlotRulesContext { get { return new Guid("473b6f3f-12bb-4ba6-818a-4d74834a595b"); } }
    /// <summary>
    /// The DvChartAxis group gives each aspect of an axis, such as title, scale and minor and major
    /// gridlines, its own value. This set has no X or Y split; the separate per-axis properties
    /// appear later under the ChartXAxis and ChartYAxis names.
    /// </summary>
    internal static Guid DvChartAxisGeneralContext { get { return new Guid("9641f5f7-41e8-46f1-95f4-d4e43a150593"); } }
    internal static Guid DvChartAxisLabelsContext { get { return new Guid("7eb84e5d-42cc-4b58-bcce-0dff3a81b23c"); } }
    internal static Guid DvChartAxisLineContext { get { return new Guid("7c181f40-fd47-4e55-a26b-8a8e24bb2693"); } }
    internal static Guid DvChartAxisLayoutContext { get { return new Guid("c98d1dd1-6ea4-408e-9c13-11e614780e21"); } }
    internal static Guid DvChartAxisTitleContext { get { return new Guid("0b741c91-b8dd-44a8-8cf2-e0c52bef2e12"); } }
    internal static Guid DvChartAxisMinorGridlineContext { get { return new Guid("05bda80b-ba91-4603-aca2-b3a69a50fe5d"); } }
    internal static Guid DvChartAxisMajorGridlineContext { get { return new Guid("c9e2b779-ab9b-4d4e-a73e-cfabeadf8073"); } }
    internal static Guid DvChartAxisScaleContext { get { return new Guid("9dd302fe-b145-465c-ae27-b6aab22e2cc9"); } }
    /// <summary>
    /// The whole-chart, palette, area, legend, header and footer properties come next. Header and
    /// footer have parallel names for the general, alignment, font and appearance aspects, and each
    /// of the eight has its own literal, so a caller must pick the right side.
    /// </summary>
    internal static Guid DvChartGeneralContext { get { return new Guid("cab3421e-da1c-4260-8f8f-7efba5b992c4"); } }
    internal static Guid DvChartPaletteContext { get { return new Guid("2fcd7d03-b916-49be-88a9-72cea94a1a2d"); } }
    internal static Guid DvChartAreaContext { get { return new Guid("5f7b4558-457a-4c67-a5e3-aa42cc6974b7"); } }
    internal static Guid DvChartPlotAreaContext { get { return new Guid("ae288139-383b-48e0-854a-62bade48913c"); } }
    internal static Guid DvChartLegendTitleContext { get { return new Guid("4386631b-1433-4751-b52a-e853087396e5"); } }
    internal static Guid DvChartLegendAppearanceContext { get { return new Guid("3289eb3f-773b-440d-9b3e-2fb025684699"); } }
    internal static Guid DvChartLegendLayoutContext { get { return new Guid("c9e6778f-6d7d-4e59-a75f-e4850104957b"); } }
    internal static Guid DvChartFooterGeneralContext { get { return new Guid("5043ada6-2a28-474e-87e2-0584be2e7fd6"); } }
    internal static Guid DvChartHeaderGeneralContext { get { return new Guid("26b9c508-53b6-46ab-af2b-a1b8b8f74a17"); } }
    internal static Guid DvChartFooterAlignmentContext { get { return new Guid("62a61e08-e413-49f4-9d3b-de55fe59d65c"); } }
    internal static Guid DvChartHeaderAlignmentContext { get { return new Guid("9b686673-6eb4-4c30-8b50-ea03b0a2d86d"); } }
    internal static Guid DvChartFooterFontContext { get { return new Guid("932461cd-7df8-4646-888c-7fcdf58510e9"); } }
    internal static Guid DvChartHeaderFontContext { get { return new Guid("b2cc647d-8cae-4aa5-a8cf-02ad6df30b86"); } }
    internal static Guid DvChartFooterAppearanceContext { get { return new Guid("11558cbc-7c45-48ed-9953-e6e904bd3c83"); } }
    internal static Guid DvChartHeaderAppearanceContext { get { return new Guid("5d4f6b13-d7ef-4935-87fb-91d7523a30f8"); } }
    /// <summary>
    /// The ReportDataSource, SharedDataSource, Dataset and ReportProperties properties put "SP"
    /// inside the name rather than at the end. They follow the same getter pattern, so the position
    /// of "SP" has no effect on the value returned.
    /// </summary>
    internal static Guid ReportDataSourceHomeSPContext { get { return new Guid("7d6a4e16-93ba-49b4-93b7-d4e4f37dd792"); } }
    internal static Guid ReportDataSourceSPGeneralContext { get { return new Guid("c150f66e-e6d2-4038-909c-c901d36680c5"); } }
    /// <summary>
    /// The connection string, connection properties and advanced settings properties each have
    /// their own literal, even though their names share the ReportDataSourceSPGeneral prefix. None
    /// of them derives its value from ReportDataSourceSPGeneralContext.
    /// </summary>
    internal static Guid ReportDataSourceSPGeneralConnectionStringContext { get { return new Guid("725c910a-4fae-48b4-870b-37faf417e57d"); } }
    internal static Guid ReportDataSourceSPGeneralConnectionPropertiesContext { get { return new Guid("bd17e46b-34d7-4e01-b030-63447d4584b5"); } }
    internal static Guid ReportDataSourceSPGeneralAdvancedSettingsContext { get { return new Guid("42abdb87-9782-4628-966a-df87f32c69d2"); } }
    internal static Guid ReportDataSourceSPCredentialsContext { get { return new Guid("197f000f-60c2-4b0e-b2f3-ccc6051a409a"); } }
    internal static Guid SharedDataSourceSPContext { get { return new Guid("05227f62-4757-4856-9817-3523680b4b03"); } }
    internal static Guid SharedDataSourceSPGeneralContext { get { return new Guid("d482c266-bb34-48ee-8d3c-dc7262046523"); } }
    /// <summary>
    /// This name starts with the plural SharedDataSources, unlike the two SharedDataSourceSP
    /// properties before it. Callers must use the spelling exactly as it stands here.
    /// </summary>
    internal static Guid SharedDataSourcesSPCredentialsContext { get { return new Guid("71d39c2f-16be-4976-9ac3-9b715d1c1ac3"); } }
    internal static Guid DatasetSPContext { get { return new Guid("85bafc8a-c846-40e7-8d31-ab2b7dc09094"); } }
    internal static Guid DatasetSPGeneralContext { get { return new Guid("ed90e32f-c616-4b69-bc45-76c11b421c65"); } }
    internal static Guid DatasetSPQueryContext { get { return new Guid("90a6dd42-244b-41f6-9fd7-5524c5fd25af"); } }
    internal static Guid DatasetSPOptionsContext { get { return new Guid("a274e927-39e3-477e-8cc6-2a32684dfc30"); } }
    internal static Guid DatasetSPFieldsContext { get { return new Guid("7b397bc0-ce4c-46ce-9b30-aefea4cfa5af"); } }
    internal static Guid DatasetSPParametersContext { get { return new Guid("da10985a-1fae-4199-92a2-4bc50d757029"); } }
    internal static Guid DatasetSPFiltersContext { get { return new Guid("a9c4f019-1078-45e5-8765-e22d866c9cf6"); } }
    internal static Guid ReportParametersSPContext { get { return new Guid("39ed3f1a-fccb-4fe2-a239-d4dd8e18972a"); } }
    internal static Guid ReportEmbeddedImagesSPContext { get { return new Guid("aadb643e-1b6b-4f09-a1aa-38b613608f15"); } }
    internal static Guid ReportPropertiesSPContext { get { return new Guid("f664c292-af89-4fb6-86ac-c663b9719c0b"); } }
    internal static Guid ReportPropertiesSPGeneralContext { get { return new Guid("5e615464-d518-44c7-a4c8-f31103c3c2e6"); } }
    internal static Guid ReportPropertiesSPAppearanceContext { get { return new Guid("aa0546bd-dd63-430b-81d3-04609e2f77dd"); } }
    internal static Guid ReportPropertiesSPReferencesContext { get { return new Guid("563d000b-d120-4d1a-a5ce-f5a03269bec3"); } }
    internal static Guid ReportPropertiesSPDataOutputContext { get { return new Guid("348b5acd-55e0-4ad9-9cd7-3f956cebd651"); } }
    /// <summary>
    /// ExpressionEditorDialogContext stands alone and does not belong to any of the groups around
    /// it. It has the same getter form as the others.
    /// </summary>
    internal static Guid ExpressionEditorDialogContext { get { return new Guid("c61aba7f-db17-4473-b7c7-1744529db18e"); } }
    /// <summary>
    /// The ChartSP properties form a tree of names: ChartSPDataContext, then
    /// ChartDataSPValuesContext, then ChartDataValuesSP entries for each sub-page. The tree exists
    /// only in the names; no property reads or combines another, so a parent and its children are
    /// unrelated Guid values.
    /// </summary>
    internal static Guid ChartSPHomeContext { get { return new Guid("d1afb548-70de-44be-90dd-32ac7a0a3bee"); } }
    internal static Guid ChartSPGalleryContext { get { return new Guid("fad72c48-5039-4e57-922c-cf8a6b948d67"); } }
    internal static Guid ChartSPDataContext { get { return new Guid("7778c85e-52ff-4632-967b-7f0ef368a571"); } }
    internal static Guid ChartDataSPValuesContext { get { return new Guid("25f65e8f-0767-4b0d-80da-06fa0c3111a7"); } }
    internal static Guid ChartDataValuesSPGeneralContext { get { return new Guid("7b6bf226-41ba-4c42-bed7-83a811eca880"); } }
    internal static Guid ChartDataValuesSPSeriesStyleContext { get { return new Guid("dc9e67a3-e8ed-4237-bade-3780f96a57c6"); } }
    internal static Guid ChartDataValuesSPDataMarkersContext { get { return new Guid("0dfc356f-1582-49d5-b82a-e6bd1fdd4a4f"); } }
    internal static Guid ChartDataValuesSPPointLabelsContext { get { return new Guid("2b190e8c-2075-46cd-bd7d-88fc5d32eee5"); } }
    internal static Guid ChartDataValuesSPActionContext { get { return new Guid("abab8187-62ce-47f5-9a54-c4f4c2a4435a"); } }
    internal static Guid ChartDataValuesSPDataOutputContext { get { return new Guid("48ad4a27-136c-4d7b-9729-dda7217ef9bb"); } }
    /// <summary>
    /// The category-group and series-group families each have general, filters, sorting and
    /// data-output variants with distinct literals. Code that switches between category and series
    /// can pair the properties by name, but not by any arithmetic on the values.
    /// </summary>
    internal static Guid ChartDataSPCategoryGroupsContext { get { return new Guid("5911a989-bff9-43ec-a73c-68e82269f442"); } }
    internal static Guid ChartDataCategoryGroupsSPGeneralContext { get { return new Guid("45b82b86-33fe-47eb-a43a-c01bbc8a9e4a"); } }
    internal static Guid ChartDataCategoryGroupsSPFiltersContext { get { return new Guid("d084f911-e86f-4815-88ea-5eb097d28072"); } }
    internal static Guid ChartDataCategoryGroupsSPSortingContext { get { return new Guid("690ba280-0403-4b96-bd21-c69e2c1475c2"); } }
    internal static Guid ChartDataCategoryGroupsSPDataOutputContext { get { return new Guid("bb689007-bab5-453a-ba25-24d07273e2ed"); } }
    internal static Guid ChartDataSPSeriesGroupsContext { get { return new Guid("767da915-6301-4243-a054-cc919d7d447d"); } }
    internal static Guid ChartDataSeriesGroupsSPGeneralContext { get { return new Guid("20c8e7b8-fff3-4f2a-8d86-f4aaa6ee1024"); } }
    internal static Guid ChartDataSeriesGroupsSPFiltersContext { get { return new Guid("10f42480-f34d-4af9-82af-4347b63f951f"); } }
    internal static Guid ChartDataSeriesGroupsSPSortingContext { get { return new Guid("575f364c-c3bd-45c2-bae6-3ee314b3b5cb"); } }
    internal static Guid ChartDataSeriesGroupsSPDataOutputContext { get { return new Guid("69ab51d2-acfd-41e7-9831-0e66e9741a6d"); } }
    internal static Guid ChartDataSPGroupFiltersContext { get { return new Guid("dbae34db-74e1-4112-8602-3cd1d7c6d8a0"); } }
    /// <summary>
    /// The appearance properties for the chart title, palette, chart area, plot area and 3D effect
    /// are separate from the DvChart palette, area and plot-area properties above. The two sets
    /// return different values even where their names overlap.
    /// </summary>
    internal static Guid ChartSPAppearanceContext { get { return new Guid("1f1d8292-0d8e-4e4c-a086-ac52ae164bcf"); } }
    internal static Guid ChartAppearanceSPTitleContext { get { return new Guid("6229e96e-467c-4f22-bbb9-63b34cea2896"); } }
    internal static Guid ChartAppearanceSPPaletteContext { get { return new Guid("048bc27f-f343-4bc3-bf08-5ade6acc438e"); } }
    internal static Guid ChartAppearanceSPChartAreaContext { get { return new Guid("816d1bf0-34d9-42b1-983a-d62a707905d9"); } }
    internal static Guid ChartAppearanceSPPlotAreaContext { get { return new Guid("9e074ccd-7519-4eee-b8d5-5d705d9e3149"); } }
    internal static Guid ChartAppearanceSP3DEffectContext { get { return new Guid("1f556e20-73b5-4073-a180-411f65dc2752"); } }
    internal static Guid ChartSPAxesContext { get { return new Guid("75af0063-9c96-478f-bbef-918d0bb963be"); } }
    /// <summary>
    /// The X-axis and Y-axis families have the same six sub-properties (title, labels, major and
    /// minor gridlines, scale, other). Each X entry has a literal different from its Y counterpart,
    /// so each axis gets its own key.
    /// </summary>
    internal static Guid ChartAxesSPXAxisContext { get { return new Guid("08ba85da-c8c9-4118-8add-3fbe47402b7a"); } }
    internal static Guid ChartXAxisSPTitleContext { get { return new Guid("19be405f-5cfb-4296-a966-d1285705ab12"); } }
    internal static Guid ChartXAxisSPLabelsContext { get { return new Guid("3a12849a-eb65-4b3f-8c18-1c79ab6f6d0d"); } }
    internal static Guid ChartXAxisSPMajorGridLinesContext { get { return new Guid("a359bba7-4d9a-4451-a729-bf0e6ca77e8d"); } }
    internal static Guid ChartXAxisSPMinorGridLinesContext { get { return new Guid("85947c0a-6843-4030-963d-4d3017d20eee"); } }
    internal static Guid ChartXAxisSPScaleContext { get { return new Guid("2598f56a-4c33-4f08-94bf-b0af577e3fa9"); } }
    internal static Guid ChartXAxisSPOtherContext { get { return new Guid("1c80e50d-889c-46b3-95e4-01fcd4bdd1ad"); } }
    internal static Guid ChartAxesSPYAxisContext { get { return new Guid("644d9aa2-26ec-40cf-a401-ddfb24099500"); } }
    internal static Guid ChartYAxisSPTitleContext { get { return new Guid("91b33b2e-0b40-4a43-8791-ade5d323a381"); } }
    internal static Guid ChartYAxisSPLabelsContext { get { return new Guid("822ce174-40ae-4d73-b636-0dd96bb54517"); } }
    internal static Guid ChartYAxisSPMajorGridLinesContext { get { return new Guid("3eb9de4d-d777-4750-8316-d46fdf3bda07"); } }
    internal static Guid ChartYAxisSPMinorGridLinesContext { get { return new Guid("e34cb683-bdb5-413c-9d2f-c81a3ef519c7"); } }
    internal static Guid ChartYAxisSPScaleContext { get { return new Guid("06495d2f-f612-41b2-9e83-3b4c3f7e3c75"); } }
    internal static Guid ChartYAxisSPOtherContext { get { return new Guid("a919f26b-5737-422a-8f7d-6bc0bc3ac5ec"); } }
    /// <summary>
    /// The legend properties end the chart tree. After this, the names switch to individual report
    /// items, each usually with a Home or plain root entry followed by General, Visibility and
    /// Navigation variants.
    /// </summary>
    internal static Guid ChartSPLegendContext { get { return new Guid("9ea811c0-9938-4353-b787-3b315e6662fd"); } }
    internal static Guid ChartLegendSPGeneralContext { get { return new Guid("f16ef85d-2299-499a-a7cd-2ff04941e8fc"); } }
    internal static Guid ChartLegendSPStyleContext { get { return new Guid("55513d02-213e-4e30-a6c9-1f2e2f5d5a70"); } }
    internal static Guid ImageSPHomeContext { get { return new Guid("bb58ae56-7c06-4466-997d-739f7c82f5ed"); } }
    internal static Guid ImageSPGeneralContext { get { return new Guid("fdb9200a-3e04-4b67-9c21-afc5d1697a65"); } }
    internal static Guid ImageSPVisibilityContext { get { return new Guid("7771da6f-164e-447a-8f92-1d52c5ffb7f8"); } }
    internal static Guid ImageSPNavigationContext { get { return new Guid("b3a2924e-ecf9-4a90-9cb2-2b1b238f4503"); } }
    /// <summary>
    /// LineSPContext has no Home suffix, unlike ImageSPHomeContext and most other roots. The root
    /// of each item family must be looked up by its exact name rather than built from a pattern.
    /// </summary>
    internal static Guid LineSPContext { get { return new Guid("26706ae8-936b-4fe8-a8cd-dccbee3a53fc"); } }
    internal static Guid LineSPGeneralContext { get { return new Guid("0f30f935-22a4-4e9b-bcb5-9ae3786e7a4b"); } }
    internal static Guid LineSPVisibilityContext { get { return new Guid("d9917cf7-fe9f-4de6-920a-94ee47e4331e"); } }
    internal static Guid LineSPNavigationContext { get { return new Guid("b2f35a9f-a2cd-4695-9b12-84905782243e"); } }
    /// <summary>
    /// The List family adds a DetailGrouping level with its own general, filters, visibility and
    /// data-output entries. Those four live under ListDetailGroupingSP, not ListSP, so a ListSP...
    /// name does not reach them.
    /// </summary>
    internal static Guid ListSPHomeContext { get { return new Guid("ef3d5a3c-7969-4401-b822-5e2e50a38755"); } }
    internal static Guid ListSPGeneralContext { get { return new Guid("7674514f-3229-4af6-9da5-4221b2e239a1"); } }
    internal static Guid ListSPDetailGroupingContext { get { return new Guid("5fed6f7d-7bfe-4d4e-8834-b52839ebb68d"); } }
    internal static Guid ListDetailGroupingSPGeneralContext { get { return new Guid("2ff12a1e-5f51-47f1-aded-c263c15e6664"); } }
    internal static Guid ListDetailGroupingSPFiltersContext { get { return new Guid("a64b12d6-619d-442a-8cae-96d26639e5a3"); } }
    internal static Guid ListDetailGroupingSPVisibilityContext { get { return new Guid("c9d40ae5-5f6c-4919-a223-656b940aafce"); } }
    internal static Guid ListDetailGroupingSPDataOutputContext { get { return new Guid("021ef6b5-db4f-459c-8cef-80bbdb3d6fb1"); } }
    internal static Guid ListSPVisibilityContext { get { return new Guid("c220e33b-1a7c-454a-a0de-54b7897f41b6"); } }
    internal static Guid ListSPNavigationContext { get { return new Guid("ede16e7f-195f-45df-b8ff-0e0fe8100419"); } }
    internal static Guid ListSPFiltersContext { get { return new Guid("3a2175b5-d04f-47fd-a275-9821696250ed"); } }
    internal static Guid ListSPSortingContext { get { return new Guid("ae9be558-d11e-4812-af8d-68eb4dab0dec"); } }
    internal static Guid ListSPDataOutputContext { get { return new Guid("80c49ecb-5cae-4b9e-9a06-471b217c219c"); } }
    /// <summary>
    /// The Matrix family gives row groups and column groups matching sets of five sub-properties.
    /// Each of the ten has its own literal, so row and column variants of the same aspect differ in
    /// value.
    /// </summary>
    internal static Guid MatrixSPHomeContext { get { return new Guid("be582f6c-d1b9-4924-885b-e82cb6806113"); } }
    internal static Guid MatrixSPGeneralContext { get { return new Guid("ad83df6a-b183-4e30-b35e-53cad8e06f25"); } }
    internal static Guid MatrixSPVisibilityContext { get { return new Guid("4a3a5ca0-deed-4e5c-9367-fc03751f4647"); } }
    internal static Guid MatrixSPNavigationContext { get { return new Guid("6c5b8d08-dd7c-4c04-a334-6954237b57d0"); } }
    internal static Guid MatrixSPFiltersContext { get { return new Guid("67d0cf8d-0cb0-4518-a3c7-f9f707e106f2"); } }
    internal static Guid MatrixSPRowGroupsContext { get { return new Guid("993fd0d7-bd66-4db6-833a-741525de2b1d"); } }
    internal static Guid MatrixRowGroupsSPGeneralContext { get { return new Guid("94d72eb2-26ed-4034-829b-5fc5e76012dc"); } }
    internal static Guid MatrixRowGroupsSPFiltersContext { get { return new Guid("5d685191-0ee7-4797-a785-bf786381f56d"); } }
    internal static Guid MatrixRowGroupsSPSortingContext { get { return new Guid("54f09d00-643a-49d0-bb40-8b95eb00152b"); } }
    internal static Guid MatrixRowGroupsSPVisibilityContext { get { return new Guid("65804afb-f872-44a5-8244-d0f51c9d7612"); } }
    internal static Guid MatrixRowGroupsSPDataOutputContext { get { return new Guid("acdaecb1-49cd-4082-9a88-a3e89e148ac4"); } }
    internal static Guid MatrixSPColumnGroupsContext { get { return new Guid("d6030740-278c-4fb6-8dab-3ec41161ea52"); } }
    internal static Guid MatrixColumnGroupsSPGeneralContext { get { return new Guid("3a6f7caa-1e93-4639-baa6-7e65cbe5dfb6"); } }
    internal static Guid MatrixColumnGroupsSPFiltersContext { get { return new Guid("75ccc3e5-f5a4-49f7-867d-d96b0140d288"); } }
    internal static Guid MatrixColumnGroupsSPSortingContext { get { return new Guid("c3aeac57-7116-4d6e-bd21-f2d8d2f4a2fc"); } }
    internal static Guid MatrixColumnGroupsSPVisibilityContext { get { return new Guid("16a5910b-93b2-4f5c-a1b2-2b46734ddd85"); } }
    internal static Guid MatrixColumnGroupsSPDataOutputContext { get { return new Guid("6eb25edd-0047-437b-b0f5-0f65a318ad0e"); } }
    internal static Guid MatrixSPDataOutputContext { get { return new Guid("47c1179c-a5de-4e2d-b2bc-f3105e6ae7ae"); } }
    /// <summary>
    /// Rectangle and Subreport follow the Home, General, Visibility, Navigation and DataOutput
    /// pattern. Subreport also adds a Parameters entry, which Rectangle does not have.
    /// </summary>
    internal static Guid RectangleSPHomeContext { get { return new Guid("458a923b-b9c6-45f7-a0f6-9c31c0f3d031"); } }
    internal static Guid RectangleSPGeneralContext { get { return new Guid("8b5de537-f1a5-4b90-b77a-e02c20410b12"); } }
    internal static Guid RectangleSPVisibilityContext { get { return new Guid("71b1cd15-8432-4a61-b5e9-623e41fc9d07"); } }
    internal static Guid RectangleSPNavigationContext { get { return new Guid("d4fdc112-a1a9-41a0-92de-6b0d8e7eed13"); } }
    internal static Guid RectangleSPDataOutputContext { get { return new Guid("b2997a4b-0920-49ce-9566-5145bbea6280"); } }
    internal static Guid SubreportSPHomeContext { get { return new Guid("4ab6f12e-ff32-4183-adfd-17ab771f69e0"); } }
    internal static Guid SubreportSPGeneralContext { get { return new Guid("6bf6cec2-c6b6-4697-83a4-85154f362364"); } }
    internal static Guid SubreportSPVisibilityContext { get { return new Guid("3c580655-8532-47a3-91df-4125e46ab605"); } }
    internal static Guid SubreportSPNavigationContext { get { return new Guid("4853a7ce-27c5-46ae-8a5c-5041a0cb21d2"); } }
    internal static Guid SubreportSPParametersContext { get { return new Guid("5ca5745e-c719-4f30-90fd-6d4a61e61ebd"); } }
    internal static Guid SubreportSPDataOutputContext { get { return new Guid("c739666f-7a79-40f0-a6c5-94b5fd835925"); } }
    /// <summary>
    /// The Table family is the largest item family here. It has a root set, a Groups level and a
    /// DetailGrouping level. The DetailGrouping level has no sorting entry, while the Groups level
    /// has one, so not every group aspect exists at every level.
    /// </summary>
    internal static Guid TableSPHomeContext { get { return new Guid("ba70d996-2868-49df-b596-14f610221764"); } }
    internal static Guid TableSPGeneralContext { get { return new Guid("3eb33e9b-6c82-49f4-9f8b-cc7823a40f4e"); } }
    internal static Guid TableSPVisibilityContext { get { return new Guid("6a153621-57ef-4ce1-9c40-881102c95741"); } }
    internal static Guid TableSPNavigationContext { get { return new Guid("988a663b-8069-4e09-adaf-5190771a95a9"); } }
    internal static Guid TableSPSortingContext { get { return new Guid("adb25d97-917d-4d56-8461-96318b14c943"); } }
    internal static Guid TableSPGroupsContext { get { return new Guid("45c5d33c-a496-470a-8f85-34a112f2855a"); } }
    internal static Guid TableGroupsSPGeneralContext { get { return new Guid("57a9184b-af6d-439c-a214-e5fb299c428a"); } }
    internal static Guid TableGroupsSPFiltersContext { get { return new Guid("b8f346ec-6a16-4ec2-bba5-6565a6bcd68f"); } }
    internal static Guid TableGroupsSPSortingContext { get { return new Guid("559d5046-04e0-48ce-b6f8-418d0b747922"); } }
    internal static Guid TableGroupsSPVisibilityContext { get { return new Guid("dbc7efda-af79-444c-90ff-578ffb767698"); } }
    internal static Guid TableGroupsSPDataOutputContext { get { return new Guid("b301e6e5-2428-4be5-a7da-3315abc2f234"); } }
    internal static Guid TableSPDetailGroupingContext { get { return new Guid("5e06cccc-8fbb-4a89-a08d-1a3e66e4bc5a"); } }
    internal static Guid TableDetailGroupingSPGeneralContext { get { return new Guid("2752e799-c23e-4ad8-8dbf-84c5c23ef88b"); } }
    internal static Guid TableDetailGroupingSPFiltersContext { get { return new Guid("d2e11e48-d718-4504-b656-437885c6fb4d"); } }
    internal static Guid TableDetailGroupingSPVisibilityContext { get { return new Guid("cea14e31-b3c7-432a-98b5-b92bffaa7263"); } }
    internal static Guid TableDetailGroupingSPDataOutputContext { get { return new Guid("36e74073-0dd0-443f-bd79-a90739fa5c69"); } }
    internal static Guid TableSPFiltersContext { get { return new Guid("0da28a7f-5f64-47a7-ad1f-c26d0f8047e1"); } }
    internal static Guid TableSPDataOutputContext { get { return new Guid("66506493-c04c-409e-bd3b-3b4e9f2af87d"); } }
    /// <summary>
    /// The TextBox family adds appearance, font, format and interactive-sort entries to the common
    /// item pattern. TextBoxSPInteractiveSortContext is the only interactive-sort property in the
    /// class.
    /// </summary>
    internal static Guid TextBoxSPHomeContext { get { return new Guid("2e1e3cfb-6a33-4183-b42d-dd59df4a96c7"); } }
    internal static Guid TextBoxSPGeneralContext { get { return new Guid("4dc0db0f-71c4-4abf-83e1-de813b502f8a"); } }
    internal static Guid TextBoxSPVisibilityContext { get { return new Guid("8714eca6-de6a-4f0b-aa4b-e13256f1ecd1"); } }
    internal static Guid TextBoxSPNavigationContext { get { return new Guid("ac522191-1ed6-4bd3-9004-b556b2c92460"); } }
    internal static Guid TextBoxSPAppearanceContext { get { return new Guid("296e8d58-53f6-441b-9daa-cc33631bdecc"); } }
    internal static Guid TextBoxSPFontContext { get { return new Guid("e333ef5f-4a66-4e18-b05e-acbea1404bc9"); } }
    internal static Guid TextBoxSPFormatContext { get { return new Guid("e6b49a92-b316-4fd0-b88e-1062b28cf94e"); } }
    internal static Guid TextBoxSPInteractiveSortContext { get { return new Guid("55f8c172-d748-4885-80a6-72b3a8862bcd"); } }
    internal static Guid TextBoxSPDataOutputContext { get { return new Guid("700751bd-833d-4eb8-bea9-c77aaa84401e"); } }
    /// <summary>
    /// BandedList repeats the Table-style Groups level, with general, filters, sorting, visibility
    /// and data-output entries, but it has no detail-grouping level.
    /// </summary>
    internal static Guid BandedListSPHomeContext { get { return new Guid("9fc1fb6c-5807-4e5b-b838-912f68217e7b"); } }
    internal static Guid BandedListSPGeneralContext { get { return new Guid("fb1f5cde-c7ea-4929-b182-cfb1ba80b78b"); } }
    internal static Guid BandedListSPVisibilityContext { get { return new Guid("c40af00d-be1b-4251-9ce3-bc60b206fc50"); } }
    internal static Guid BandedListSPNavigationContext { get { return new Guid("77aa5381-1c48-4f44-9acc-d9f9570c2655"); } }
    internal static Guid BandedListSPGroupsContext { get { return new Guid("cba778d1-0ec5-4a21-9769-96ade3fba764"); } }
    internal static Guid BandedListGroupsSPGeneralContext { get { return new Guid("39d6b733-781d-4dec-9085-6fb0c3e658e8"); } }
    internal static Guid BandedListGroupsSPFiltersContext { get { return new Guid("e91decf9-c2ef-49eb-a3cc-c70b495f91cd"); } }
    internal static Guid BandedListGroupsSPSortingContext { get { return new Guid("3722222c-0ab0-4325-8cb7-c7f70dd7bb10"); } }
    internal static Guid BandedListGroupsSPVisibilityContext { get { return new Guid("fb70abf5-bc55-4212-a058-7114516a9858"); } }
    internal static Guid BandedListGroupsSPDataOutputContext { get { return new Guid("724ea563-b070-4441-9b87-40b606fbff52"); } }
    internal static Guid BandedListSPFiltersContext { get { return new Guid("3be507a9-49b6-4979-9a11-ba3204b214c1"); } }
    internal static Guid BandedListSPDataOutputContext { get { return new Guid("7ffcddb1-17d9-4a23-967d-84600ce20ae1"); } }
    /// <summary>
    /// FormattedTextSPContext is the only property for its item and has no sub-pages. Barcode,
    /// which follows, has the fullest set of sub-pages among the items that use lower-case
    /// literals.
    /// </summary>
    internal static Guid FormattedTextSPContext { get { return new Guid("9f3d46d8-718e-4e19-a87b-38dd1534d668"); } }
    internal static Guid BarcodeSPHomeContext { get { return new Guid("4d012f2e-350a-43ed-a13f-43518b6f7dfe"); } }
    internal static Guid BarcodeSPGeneralContext { get { return new Guid("a4cbf00d-33e3-4f92-809b-c77cbce2578f"); } }
    internal static Guid BarcodeSPSymbologyContext { get { return new Guid("e08416ea-bd0a-4452-a86c-8b0cfee7ae5b"); } }
    internal static Guid BarcodeSPSettingsContext { get { return new Guid("85640907-72ff-4d77-9430-bf92144954c1"); } }
    internal static Guid BarcodeSPAppearanceContext { get { return new Guid("82987da3-8c38-4b96-bd07-e2c8389a91a3"); } }
    internal static Guid BarcodeSPFormatContext { get { return new Guid("7e303fdc-9c85-4714-89ff-376cec0543be"); } }
    internal static Guid BarcodeSPVisibilityContext { get { return new Guid("651a2713-535b-4a43-b5dc-71c8de5014cf"); } }
    internal static Guid BarcodeSPNavigationContext { get { return new Guid("5f37fdc1-8d67-4533-94c2-8a73a57c24c3"); } }
    internal static Guid BarcodeSPDataOutputContext { get { return new Guid("a47695b3-dc18-4aab-b1fb-0c8550cfbd5e"); } }
    /// <summary>
    /// The SR properties are written in upper-case hex, with lower case in the fourth group. Guid
    /// parsing ignores case, so the value equals the one produced by an all-lower-case spelling.
    /// For example, ToString() on this result gives 34e60f61-66f6-4ee8-b131-3320c95d9ce1, not the
    /// string as written, so compare the values rather than the text.
    /// </summary>
    internal static Guid SRLineSPGeneralContext { get { return new Guid("34E60F61-66F6-4ee8-B131-3320C95D9CE1"); } }
    internal static Guid SRLineSPAppearanceContext { get { return new Guid("D07778C0-FC1C-4ae7-B9C6-74AE41468FBF"); } }
    internal static Guid SRCrossSectionLineSPGeneralContext { get { return new Guid("86D489D2-8047-48bb-9F10-FCF79973504E"); } }
    internal static Guid SRCrossSectionLineSPAppearanceContext { get { return new Guid("ABDE51BE-772D-40be-9152-A94CD7540502"); } }
    internal static Guid SRShapeSPGeneralContext { get { return new Guid("D99E8329-CF3F-4139-9DD2-D40C1C844437"); } }
    internal static Guid SRShapeSPAppearanceContext { get { return new Guid("542A1353-1028-44c5-B646-5B4C0FED138E"); } }
    /// <summary>
    /// In the SR families, Textbox and Label have parallel general, appearance, font, format and
    /// alignment entries, and Textbox alone has a Summary entry. The literals are interleaved in
    /// pairs, so reading neighbouring lines quickly can mix up which literal belongs to which
    /// control.
    /// </summary>
    internal static Guid SRTextboxSPGeneralContext { get { return new Guid("22B2B8D5-A440-41ad-B4D6-BAE8E805FD6B"); } }
    internal static Guid SRLabelSPGeneralContext { get { return new Guid("63D9249F-3C85-40f9-8890-C75DF2A55B15"); } }
    internal static Guid SRTextboxSPAppearanceContext { get { return new Guid("79F757B3-D162-4035-A50D-DC8B4603DAB9"); } }
    internal static Guid SRLabelSPAppearanceContext { get { return new Guid("3C67C7B5-FAAD-41fa-B180-FE32FD16638E"); } }
    internal static Guid SRTextboxSPFontContext { get { return new Guid("4742652A-9306-4e3a-81AB-1CF17BA2C8D5"); } }
    internal static Guid SRLabelSPFontContext { get { return new Guid("AE7341BF-1F92-486e-BDB5-BD0652F098CC"); } }
    internal static Guid SRTextboxSPFormatContext { get { return new Guid("28A596D2-EE29-4c1f-ADC5-83178E3C0C89"); } }
    internal static Guid SRLabelSPFormatContext { get { return new Guid("A18A731F-FDA2-41d1-8FD6-9297FEC7305A"); } }
    internal static Guid SRTextboxSPAlignmentContext { get { return new Guid("04EE219C-51AC-43b4-A8CC-599B43F53A2E"); } }
    internal static Guid SRLabelSPAlignmentContext { get { return new Guid("A81D384C-BE1C-4d69-BA96-84B0DBD738BB"); } }
    internal static Guid SRTextboxSPSummaryContext { get { return new Guid("745C1088-768F-4cdc-A94C-0495503746ED"); } }
    internal static Guid SRCrossSectionBoxSPGeneralContext { get { return new Guid("89A04B72-0C25-40b1-880F-606AB0462D3B"); } }
    internal static Guid SRCrossSectionBoxSPAppearanceContext { get { return new Guid("89A04B72-0C25-40b1-880F-606AB0462D3B"); } }
    /// <summary>
    /// SRReportInfo has the same six aspects as SRTextbox, including Summary, each with its own
    /// literal. SRCheckBox, which follows, uses four of those aspects and has no format or summary
    /// entry.
    /// </summary>
    internal static Guid SRReportInfoSPGeneralContext { get { return new Guid("90930EF8-2D0A-46ba-BAF4-BBE06E926927"); } }
    internal static Guid SRReportInfoSPAppearanceContext { get { return new Guid("3FD8F695-3328-4454-9E6E-63764167A8C6"); } }
    internal static Guid SRReportInfoSPFontContext { get { return new Guid("47D3D734-40A0-4030-BE3D-5DC8A9114E8F"); } }
    internal static Guid SRReportInfoSPFormatContext { get { return new Guid("4CB0C82D-AABD-4a3e-B17F-6544E3A3A8C6"); } }
    internal static Guid SRReportInfoSPAlignmentContext { get { return new Guid("7E615411-DB59-4361-86C0-6C4083FD8A4B"); } }
    internal static Guid SRReportInfoSPSummaryContext { get { return new Guid("855BF2E7-4803-4251-AC78-2A890B0F9BB5"); } }
    internal static Guid SRCheckBoxSPGeneralContext { get { return new Guid("C2644E2D-F315-4202-BFC2-07A03F4C5B5F"); } }
    internal static Guid SRCheckBoxSPAppearanceContext { get { return new Guid("D67B5C88-A1BD-4453-8D20-49583D05DCCD"); } }
    internal static Guid SRCheckBoxSPFontContext { get { return new Guid("B72978BA-3018-49d0-8A61-1026AF1CF5D1"); } }
    internal static Guid SRCheckBoxSPAlignmentContext { get { return new Guid("095BAAEF-FED9-4ed0-BC1E-F94BD1A4517D"); } }
    /// <summary>
    /// The rich text, page break, subreport, barcode and picture SR entries have fewer aspects
    /// each. SRPageBreak has only a General entry, so code that asks for another aspect of it has
    /// no property to use.
    /// </summary>
    internal static Guid SRRichTextBoxSPGeneralContext { get { return new Guid("F592133A-3EB8-40cc-91E2-DEC3963A1A20"); } }
    internal static Guid SRRichTextBoxSPAppearanceContext { get { return new Guid("C5FEA030-0205-411e-BE83-74F50E9F9F8B"); } }
    internal static Guid SRRichTextBoxSPFormatContext { get { return new Guid("9707C45B-EC8E-4bfd-9278-FE748B794A04"); } }
    internal static Guid SRPageBreakSPGeneralContext { get { return new Guid("5DBE2163-A309-4007-9ACA-A66495D03151"); } }
    internal static Guid SRSubReportSPGeneralContext { get { return new Guid("11F95CE3-7C88-4480-A731-1443E08BC436"); } }
    internal static Guid SRSubReportSPFormatContext { get { return new Guid("78163C3B-F693-43a5-9547-3BE3144F9961"); } }
    internal static Guid SRBarcodeSPGeneralContext { get { return new Guid("BC973B02-D630-4d14-BA09-645A7858E8D5"); } }
    internal static Guid SRBarcodeSPAppearanceContext { get { return new Guid("9893B149-ADA9-45bc-A802-85873E2F3BA0"); } }
    internal static Guid SRBarcodeSPFontContext { get { return new Guid("F868D8E6-EFC6-4ebe-94DC-B099A97FAFE2"); } }
    internal static Guid SRBarcodeSPSymbologyContext { get { return new Guid("5ECE8CF6-FC11-4aca-A7B2-1E622EDEC500"); } }
    internal static Guid SRPictureSPGeneralContext { get { return new Guid("6C7044E7-1C58-4a3a-87ED-8771801E9982"); } }
    internal static Guid SRPictureSPAppearanceContext { get { return new Guid("B4E2F63D-6DBC-4d5b-B28C-053991A5F737"); } }
    /// <summary>
    /// The SR section properties give Detail, ReportHeader, ReportFooter, GroupHeader and
    /// GroupFooter a Layout entry alongside General and Appearance. PageHeader and PageFooter have
    /// only General and Appearance.
    /// </summary>
    internal static Guid SRDetailSPGeneralContext { get { return new Guid("E8845A6F-D0C0-4bb4-A884-B1B19D1802BA"); } }
    internal static Guid SRDetailSPAppearanceContext { get { return new Guid("091E6C02-E84A-4dca-8AA3-1013665FBC66"); } }
    internal static Guid SRDetailSPLayoutContext { get { return new Guid("070BA4A1-4CB1-4c13-9400-0583B609EAFC"); } }
    internal static Guid SRPageHeaderSPGeneralContext { get { return new Guid("4EA3EB6C-577F-484d-964D-C63F9D9F158E"); } }
    internal static Guid SRPageHeaderSPAppearanceContext { get { return new Guid("DE67F479-21FE-41c0-9A71-391B6E305F70"); } }
    internal static Guid SRPageFooterSPGeneralContext { get { return new Guid("BEFDC3FB-C0E9-4e89-82D6-6B77910C8799"); } }
    internal static Guid SRPageFooterSPAppearanceContext { get { return new Guid("CE896DDA-8788-4b7d-BE86-DCE4309BC69A"); } }
    internal static Guid SRReportHeaderSPGeneralContext { get { return new Guid("40E3C522-D90F-4008-ADDF-650F585A2077"); } }
    internal static Guid SRReportHeaderSPAppearanceContext { get { return new Guid("CE896DDA-8788-4b7d-BE86-DCE4309BC69A"); } }
    internal static Guid SRReportHeaderSPLayoutContext { get { return new Guid("B215F910-96D8-4af7-93D3-0E56F36E13DC"); } }
    internal static Guid SRReportFooterSPGeneralContext { get { return new Guid("202158CE-6EB4-4878-9C72-FDA15E50D3AA"); } }
    internal static Guid SRReportFooterSPAppearanceContext { get { return new Guid("C76A5F91-F685-4af5-A0D6-8D15A1D22BC2"); } }
    internal static Guid SRReportFooterSPLayoutContext { get { return new Guid("3CB41746-704A-4c01-B122-BA9591599FBE"); } }
    internal static Guid SRGroupHeaderSPGeneralContext { get { return new Guid("1E6DD55C-5062-4813-A740-A088ADE4AA01"); } }
    internal static Guid SRGroupHeaderSPAppearanceContext { get { return new Guid("2D2F3C03-DBED-46f6-A1E2-77AEC727B1A3"); } }
    internal static Guid SRGroupHeaderSPLayoutContext { get { return new Guid("6567FAC7-73F0-4e2b-8461-1354338B6721"); } }
    internal static Guid SRGroupFooterSPGeneralContext { get { return new Guid("72C26C36-3DBA-4c99-8610-B95980890885"); } }
    internal static Guid SRGroupFooterSPAppearanceContext { get { return new Guid("CCCE0884-7787-498d-9DA9-D9D0BEA4B992"); } }
    internal static Guid SRGroupFooterSPLayoutContext { get { return new Guid("E7CEB561-A6D4-49a1-9AAC-CAF9E42BAC7C"); } }
    /// <summary>
    /// The three ChartWizard properties go back to lower-case literals and close the class. A new
    /// entry can go anywhere in the class, but its literal must be well-formed so that reading it
    /// does not throw.
    /// </summary>
    internal static Guid ChartWizardGeneralContext { get { return new Guid("b5042b49-ed41-430b-b9cc-d1396c8a43e1"); } }
    internal static Guid ChartWizardDataFieldsContext { get { return new Guid("2aee136d-f1ec-4556-ac26-8f77f61a1439"); } }
    internal static Guid ChartWizardPreviewContext { get { return new Guid("18df9855-9a1f-4c52-b5e5-d1afd8bd08ef"); } }
}
