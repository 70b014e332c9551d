/*
 * Supplies fixed Guid values used as help-context identifiers, one read-only static property per
 * context, grouped by regions. The regions cover report and shared data sources, datasets,
 * parameters, embedded images, report properties, the expression editor, each report item kind
 * and, after the ReportItems and ReportSections regions, a set of SR-prefixed items and sections.
 * Each getter builds a new Guid from its own string literal on every read, so the class holds no
 * state and needs no order of calls. Callers compare the returned values with Equals or ==, which
 * compare all 16 bytes.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.WebUI
{
  /// <summary>
  /// Contains GUIDs for the SmartPanel help context
  /// </summary>
  internal sealed class SmartPanelHelpConstants
  {
    /// <summary>
    /// A private constructor means no code outside the class can create an instance. Since every
    /// member is static, an instance would carry nothing anyway; members are read through the type
    /// name, as in SmartPanelHelpConstants.ReportDataSourceHomeSPContext.
    /// </summary>
    private SmartPanelHelpConstants()
    {
    }

    #region Report Data Source
    /// <summary>
    /// Guid is a struct, so each read hands back its own copy built from the literal below. Two
    /// reads of this property give values that are equal by Equals and ==, though neither is a
    /// cached field. Code that reads it in a tight loop parses the string each time, so a local
    /// variable holds one result when that matters.
    /// </summary>
    internal static Guid ReportDataSourceHomeSPContext
    {
      // The literal uses the hyphenated 8-4-4-4-12 form that the Guid(string) constructor accepts.
      // A literal that loses a digit or a hyphen still compiles. It throws FormatException only
      // when this getter runs, not when the class loads, so a test that reads every property is
      // the way to catch such an edit.
      get { return new System.Guid("7d6a4e16-93ba-49b4-93b7-d4e4f37dd792"); }
    }

    /// <summary>
    /// Each property in this region returns its own literal. None is computed from another, so a
    /// new context here means a new property with a new literal, not a value derived from a
    /// neighbour.
    /// </summary>
    internal static Guid ReportDataSourceSPGeneralContext
    {
      get { return new System.Guid("c150f66e-e6d2-4038-909c-c901d36680c5"); }
    }

    /// <summary>
    /// Connection string, connection properties and advanced settings sit beside the General entry
    /// as separate values. A caller choosing among them must name the exact property, because
    /// nothing in this class maps one name to another.
    /// </summary>
    internal static Guid ReportDataSourceSPGeneralConnectionStringContext
    {
      get { return new System.Guid("725c910a-4fae-48b4-870b-37faf417e57d"); }
    }

    internal static Guid ReportDataSourceSPGeneralConnectionPropertiesContext
    {
      get { return new System.Guid("bd17e46b-34d7-4e01-b030-63447d4584b5"); }
    }

    internal static Guid ReportDataSourceSPGeneralAdvancedSettingsContext
    {
      get { return new System.Guid("42abdb87-9782-4628-966a-df87f32c69d2"); }
    }

    internal static Guid ReportDataSourceSPCredentialsContext
    {
      // Credentials closes the report data source region. The shared data source region below has
      // its own credentials property with a different literal, so the two cannot stand in for each
      // other.
      get { return new System.Guid("197f000f-60c2-4b0e-b2f3-ccc6051a409a"); }
    }
    #endregion

    #region Shared Data Source
    /// <summary>
    /// The shared data source region holds three properties, separate from the report data source
    /// ones above even where their names line up.
    /// </summary>
    internal static Guid SharedDataSourceSPContext
    {
      get { return new System.Guid("05227f62-4757-4856-9817-3523680b4b03"); }
    }

    internal static Guid SharedDataSourceSPGeneralContext
    {
      get { return new System.Guid("d482c266-bb34-48ee-8d3c-dc7262046523"); }
    }
  
    /// <summary>
    /// The name reads SharedDataSources, with an s, unlike its two neighbours. A text search for
    /// SharedDataSourceSP therefore misses this property; use the name as it stands.
    /// </summary>
    internal static Guid SharedDataSourcesSPCredentialsContext
    {
      get { return new System.Guid("71d39c2f-16be-4976-9ac3-9b715d1c1ac3"); }
    }
    #endregion

    #region Report Dataset
    /// <summary>
    /// The Dataset region follows a plain pattern: one property ending in SPContext, then one per
    /// page name such as General, Query, Options, Fields, Parameters and Filters. Each page name
    /// has its own literal.
    /// </summary>
    internal static Guid DatasetSPContext
    {
      get { return new System.Guid("85bafc8a-c846-40e7-8d31-ab2b7dc09094"); }
    }

    internal static Guid DatasetSPGeneralContext
    {
      get { return new System.Guid("ed90e32f-c616-4b69-bc45-76c11b421c65"); }
    }

    /// <summary>
    /// Like every entry, this value exists only as the literal in its getter. Changing the string
    /// changes the identifier that every caller receives. Renaming the property changes only the
    /// name that callers compile against, not the value.
    /// </summary>
    internal static Guid DatasetSPQueryContext
    {
      get { return new System.Guid("90a6dd42-244b-41f6-9fd7-5524c5fd25af"); }
    }

    internal static Guid DatasetSPOptionsContext
    {
      get { return new System.Guid("a274e927-39e3-477e-8cc6-2a32684dfc30"); }
    }

    internal static Guid DatasetSPFieldsContext
    {
      get { return new System.Guid("7b397bc0-ce4c-46ce-9b30-aefea4cfa5af"); }
    }

    internal static Guid DatasetSPParametersContext
    {
      get { return new System.Guid("da10985a-1fae-4199-92a2-4bc50d757029"); }
    }

    internal static Guid DatasetSPFiltersContext
    {
      get { return new System.Guid("a9c4f019-1078-45e5-8765-e22d866c9cf6"); }
    }
    #endregion

    #region Report Parameters
    /// <summary>
    /// Report Parameters has a single entry, so it has no General or other sub-page properties in
    /// this class.
    /// </summary>
    internal static Guid ReportParametersSPContext
    {
      get { return new System.Guid("39ed3f1a-fccb-4fe2-a239-d4dd8e18972a"); }
    }
    #endregion

    #region Report Embedded Images
    /// <summary>
    /// Embedded images also have a single entry. Its literal is separate from the Image report item
    /// region further down.
    /// </summary>
    internal static Guid ReportEmbeddedImagesSPContext
    {
      get { return new System.Guid("aadb643e-1b6b-4f09-a1aa-38b613608f15"); }
    }
    #endregion

    #region Report Properties
    /// <summary>
    /// The report properties region pairs one SPContext entry with General, Appearance, References
    /// and DataOutput. Each of the five reads its own literal.
    /// </summary>
    internal static Guid ReportPropertiesSPContext
    {
      get { return new System.Guid("f664c292-af89-4fb6-86ac-c663b9719c0b"); }
    }

    internal static Guid ReportPropertiesSPGeneralContext
    {
      get { return new System.Guid("5e615464-d518-44c7-a4c8-f31103c3c2e6"); }
    }

    internal static Guid ReportPropertiesSPAppearanceContext
    {
      get { return new System.Guid("aa0546bd-dd63-430b-81d3-04609e2f77dd"); }
    }

    internal static Guid ReportPropertiesSPReferencesContext
    {
      get { return new System.Guid("563d000b-d120-4d1a-a5ce-f5a03269bec3"); }
    }

    internal static Guid ReportPropertiesSPDataOutputContext
    {
      get { return new System.Guid("348b5acd-55e0-4ad9-9cd7-3f956cebd651"); }
    }
    #endregion

    #region Expression Editor
    /// <summary>
    /// This is the only property whose name ends in DialogContext rather than SPContext. Take it by
    /// that name; no other property in the class shares its value.
    /// </summary>
    internal static Guid ExpressionEditorDialogContext
    {
      get { return new System.Guid("c61aba7f-db17-4473-b7c7-1744529db18e"); }
    }
    #endregion

    #region Chart
    /// <summary>
    /// The Chart region is the largest group. Its names nest page names after Chart: Data, then
    /// Values, CategoryGroups and SeriesGroups, then General, Filters, Sorting or DataOutput.
    /// Appearance and Axes follow, then Legend.
    /// </summary>
    internal static Guid ChartSPHomeContext
    {
      get { return new System.Guid("d1afb548-70de-44be-90dd-32ac7a0a3bee"); }
    }

    internal static Guid ChartSPGalleryContext
    {
      get { return new System.Guid("fad72c48-5039-4e57-922c-cf8a6b948d67"); }
    }

    /// <summary>
    /// Because Guid cannot be a C# const, none of these values can appear as a switch case label or
    /// an attribute argument. Code that dispatches on them compares with Equals or == in an if/else
    /// chain, or uses them as dictionary keys, which also relies on value equality.
    /// </summary>
    internal static Guid ChartSPDataContext
    {
      get { return new System.Guid("7778c85e-52ff-4632-967b-7f0ef368a571"); }
    }

    /// <summary>
    /// The name places SP after Data (ChartDataSPValuesContext), while the entries that follow put
    /// it after Values (ChartDataValuesSPGeneralContext). Each property must be spelled exactly as
    /// written; there is no alias.
    /// </summary>
    internal static Guid ChartDataSPValuesContext
    {
      get { return new System.Guid("25f65e8f-0767-4b0d-80da-06fa0c3111a7"); }
    }

    internal static Guid ChartDataValuesSPGeneralContext
    {
      get { return new System.Guid("7b6bf226-41ba-4c42-bed7-83a811eca880"); }
    }

    internal static Guid ChartDataValuesSPSeriesStyleContext
    {
      get { return new System.Guid("dc9e67a3-e8ed-4237-bade-3780f96a57c6"); }
    }

    internal static Guid ChartDataValuesSPDataMarkersContext
    {
      get { return new System.Guid("0dfc356f-1582-49d5-b82a-e6bd1fdd4a4f"); }
    }

    internal static Guid ChartDataValuesSPPointLabelsContext
    {
      get { return new System.Guid("2b190e8c-2075-46cd-bd7d-88fc5d32eee5"); }
    }

    internal static Guid ChartDataValuesSPActionContext
    {
      get { return new System.Guid("abab8187-62ce-47f5-9a54-c4f4c2a4435a"); }
    }

    internal static Guid ChartDataValuesSPDataOutputContext
    {
      get { return new System.Guid("48ad4a27-136c-4d7b-9729-dda7217ef9bb"); }
    }

    /// <summary>
    /// The category group entries repeat the shape of the value entries: one ChartDataSP entry,
    /// then General, Filters, Sorting and DataOutput. Each has a fresh literal.
    /// </summary>
    internal static Guid ChartDataSPCategoryGroupsContext
    {
      get { return new System.Guid("5911a989-bff9-43ec-a73c-68e82269f442"); }
    }

    internal static Guid ChartDataCategoryGroupsSPGeneralContext
    {
      get { return new System.Guid("45b82b86-33fe-47eb-a43a-c01bbc8a9e4a"); }
    }

    internal static Guid ChartDataCategoryGroupsSPFiltersContext
    {
      get { return new System.Guid("d084f911-e86f-4815-88ea-5eb097d28072"); }
    }

    internal static Guid ChartDataCategoryGroupsSPSortingContext
    {
      get { return new System.Guid("690ba280-0403-4b96-bd21-c69e2c1475c2"); }
    }

    internal static Guid ChartDataCategoryGroupsSPDataOutputContext
    {
      get { return new System.Guid("bb689007-bab5-453a-ba25-24d07273e2ed"); }
    }

    /// <summary>
    /// Series groups mirror the category groups name for name with their own literals. An edit to
    /// one of the two sets is not carried over to the other.
    /// </summary>
    internal static Guid ChartDataSPSeriesGroupsContext
    {
      get { return new System.Guid("767da915-6301-4243-a054-cc919d7d447d"); }
    }

    internal static Guid ChartDataSeriesGroupsSPGeneralContext
    {
      get { return new System.Guid("20c8e7b8-fff3-4f2a-8d86-f4aaa6ee1024"); }
    }

    internal static Guid ChartDataSeriesGroupsSPFiltersContext
    {
      get { return new System.Guid("10f42480-f34d-4af9-82af-4347b63f951f"); }
    }

    internal static Guid ChartDataSeriesGroupsSPSortingContext
    {
      get { return new System.Guid("575f364c-c3bd-45c2-bae6-3ee314b3b5cb"); }
    }

    internal static Guid ChartDataSeriesGroupsSPDataOutputContext
    {
      get { return new System.Guid("69ab51d2-acfd-41e7-9831-0e66e9741a6d"); }
    }

    /// <summary>
    /// Group filters is a single chart data entry with no sub-pages of its own in this class.
    /// </summary>
    internal static Guid ChartDataSPGroupFiltersContext
    {
      get { return new System.Guid("dbae34db-74e1-4112-8602-3cd1d7c6d8a0"); }
    }

    /// <summary>
    /// The appearance entries cover title, palette, chart area, plot area and 3D effect. The last
    /// name contains a digit (ChartAppearanceSP3DEffectContext), so it must be typed in exactly
    /// that form.
    /// </summary>
    internal static Guid ChartSPAppearanceContext
    {
      get { return new System.Guid("1f1d8292-0d8e-4e4c-a086-ac52ae164bcf"); }
    }

    internal static Guid ChartAppearanceSPTitleContext
    {
      get { return new System.Guid("6229e96e-467c-4f22-bbb9-63b34cea2896"); }
    }

    internal static Guid ChartAppearanceSPPaletteContext
    {
      get { return new System.Guid("048bc27f-f343-4bc3-bf08-5ade6acc438e"); }
    }

    internal static Guid ChartAppearanceSPChartAreaContext
    {
      get { return new System.Guid("816d1bf0-34d9-42b1-983a-d62a707905d9"); }
    }

    internal static Guid ChartAppearanceSPPlotAreaContext
    {
      get { return new System.Guid("9e074ccd-7519-4eee-b8d5-5d705d9e3149"); }
    }

    internal static Guid ChartAppearanceSP3DEffectContext
    {
      get { return new System.Guid("1f556e20-73b5-4073-a180-411f65dc2752"); }
    }

    /// <summary>
    /// Axes branch into an X axis and a Y axis set. The properties under each are named
    /// ChartXAxisSP... and ChartYAxisSP..., without the word Axes.
    /// </summary>
    internal static Guid ChartSPAxesContext
    {
      get { return new System.Guid("75af0063-9c96-478f-bbef-918d0bb963be"); }
    }

    internal static Guid ChartAxesSPXAxisContext
    {
      get { return new System.Guid("08ba85da-c8c9-4118-8add-3fbe47402b7a"); }
    }

    internal static Guid ChartXAxisSPTitleContext
    {
      get { return new System.Guid("19be405f-5cfb-4296-a966-d1285705ab12"); }
    }

    internal static Guid ChartXAxisSPLabelsContext
    {
      get { return new System.Guid("3a12849a-eb65-4b3f-8c18-1c79ab6f6d0d"); }
    }

    internal static Guid ChartXAxisSPMajorGridLinesContext
    {
      get { return new System.Guid("a359bba7-4d9a-4451-a729-bf0e6ca77e8d"); }
    }

    internal static Guid ChartXAxisSPMinorGridLinesContext
    {
      get { return new System.Guid("85947c0a-6843-4030-963d-4d3017d20eee"); }
    }

    internal static Guid ChartXAxisSPScaleContext
    {
      get { return new System.Guid("2598f56a-4c33-4f08-94bf-b0af577e3fa9"); }
    }

    internal static Guid ChartXAxisSPOtherContext
    {
      get { return new System.Guid("1c80e50d-889c-46b3-95e4-01fcd4bdd1ad"); }
    }

    /// <summary>
    /// The Y axis properties match the X axis ones name for name: Title, Labels, MajorGridLines,
    /// MinorGridLines, Scale and Other. Their literals differ, so code that picks a context from
    /// the axis must branch between the two sets.
    /// </summary>
    internal static Guid ChartAxesSPYAxisContext
    {
      get { return new System.Guid("644d9aa2-26ec-40cf-a401-ddfb24099500"); }
    }

    internal static Guid ChartYAxisSPTitleContext
    {
      get { return new System.Guid("91b33b2e-0b40-4a43-8791-ade5d323a381"); }
    }

    internal static Guid ChartYAxisSPLabelsContext
    {
      get { return new System.Guid("822ce174-40ae-4d73-b636-0dd96bb54517"); }
    }

    internal static Guid ChartYAxisSPMajorGridLinesContext
    {
      get { return new System.Guid("3eb9de4d-d777-4750-8316-d46fdf3bda07"); }
    }

    internal static Guid ChartYAxisSPMinorGridLinesContext
    {
      get { return new System.Guid("e34cb683-bdb5-413c-9d2f-c81a3ef519c7"); }
    }

    internal static Guid ChartYAxisSPScaleContext
    {
      get { return new System.Guid("06495d2f-f612-41b2-9e83-3b4c3f7e3c75"); }
    }

    internal static Guid ChartYAxisSPOtherContext
    {
      get { return new System.Guid("a919f26b-5737-422a-8f7d-6bc0bc3ac5ec"); }
    }

    /// <summary>
    /// The legend closes the Chart region with one SP entry plus General and Style.
    /// </summary>
    internal static Guid ChartSPLegendContext
    {
      get { return new System.Guid("9ea811c0-9938-4353-b787-3b315e6662fd"); }
    }

    internal static Guid ChartLegendSPGeneralContext
    {
      get { return new System.Guid("f16ef85d-2299-499a-a7cd-2ff04941e8fc"); }
    }

    internal static Guid ChartLegendSPStyleContext
    {
      get { return new System.Guid("55513d02-213e-4e30-a6c9-1f2e2f5d5a70"); }
    }
    #endregion

    #region Image
    /// <summary>
    /// Image, Line, List, Matrix, Rectangle, Subreport, Table, TextBox and BandedList repeat the
    /// same page names: General, Visibility, Navigation and, for several of them, Filters, Sorting
    /// and DataOutput. Every literal is still distinct. A caller cannot build one name from
    /// another; it must use each property directly.
    /// </summary>
    internal static Guid ImageSPHomeContext
    {
      get { return new System.Guid("bb58ae56-7c06-4466-997d-739f7c82f5ed"); }
    }

    internal static Guid ImageSPGeneralContext
    {
      get { return new System.Guid("fdb9200a-3e04-4b67-9c21-afc5d1697a65"); }
    }

    internal static Guid ImageSPVisibilityContext
    {
      get { return new System.Guid("7771da6f-164e-447a-8f92-1d52c5ffb7f8"); }
    }

    internal static Guid ImageSPNavigationContext
    {
      get { return new System.Guid("b3a2924e-ecf9-4a90-9cb2-2b1b238f4503"); }
    }
    #endregion

    #region Line
    /// <summary>
    /// Line starts with LineSPContext, while most report item regions here start with a Home entry
    /// such as ImageSPHomeContext. Use the name that each region actually defines.
    /// </summary>
    internal static Guid LineSPContext
    {
      get { return new System.Guid("26706ae8-936b-4fe8-a8cd-dccbee3a53fc"); }
    }

    internal static Guid LineSPGeneralContext
    {
      get { return new System.Guid("0f30f935-22a4-4e9b-bcb5-9ae3786e7a4b"); }
    }

    internal static Guid LineSPVisibilityContext
    {
      get { return new System.Guid("d9917cf7-fe9f-4de6-920a-94ee47e4331e"); }
    }

    internal static Guid LineSPNavigationContext
    {
      get { return new System.Guid("b2f35a9f-a2cd-4695-9b12-84905782243e"); }
    }
    #endregion

    #region List
    internal static Guid ListSPHomeContext
    {
      get { return new System.Guid("ef3d5a3c-7969-4401-b822-5e2e50a38755"); }
    }

    internal static Guid ListSPGeneralContext
    {
      get { return new System.Guid("7674514f-3229-4af6-9da5-4221b2e239a1"); }
    }

    #region detail grouping
    /// <summary>
    /// This nested region sits inside List. Its entries start with ListDetailGrouping, apart from
    /// the first, which is named ListSPDetailGroupingContext.
    /// </summary>
    internal static Guid ListSPDetailGroupingContext
    {
      get { return new System.Guid("5fed6f7d-7bfe-4d4e-8834-b52839ebb68d"); }
    }

    internal static Guid ListDetailGroupingSPGeneralContext
    {
      get { return new System.Guid("2ff12a1e-5f51-47f1-aded-c263c15e6664"); }
    }

    internal static Guid ListDetailGroupingSPFiltersContext
    {
      get { return new System.Guid("a64b12d6-619d-442a-8cae-96d26639e5a3"); }
    }

    internal static Guid ListDetailGroupingSPVisibilityContext
    {
      get { return new System.Guid("c9d40ae5-5f6c-4919-a223-656b940aafce"); }
    }

    internal static Guid ListDetailGroupingSPDataOutputContext
    {
      get { return new System.Guid("021ef6b5-db4f-459c-8cef-80bbdb3d6fb1"); }
    }
    #endregion

    /// <summary>
    /// These List properties come after the nested region closes but still belong to the List
    /// region. Region directives only fold code in the editor and have no effect on access or
    /// naming.
    /// </summary>
    internal static Guid ListSPVisibilityContext
    {
      get { return new System.Guid("c220e33b-1a7c-454a-a0de-54b7897f41b6"); }
    }

    internal static Guid ListSPNavigationContext
    {
      get { return new System.Guid("ede16e7f-195f-45df-b8ff-0e0fe8100419"); }
    }

    internal static Guid ListSPFiltersContext
    {
      get { return new System.Guid("3a2175b5-d04f-47fd-a275-9821696250ed"); }
    }

    internal static Guid ListSPSortingContext
    {
      get { return new System.Guid("ae9be558-d11e-4812-af8d-68eb4dab0dec"); }
    }

    internal static Guid ListSPDataOutputContext
    {
      get { return new System.Guid("80c49ecb-5cae-4b9e-9a06-471b217c219c"); }
    }
    #endregion

    #region Matrix
    internal static Guid MatrixSPHomeContext
    {
      get { return new System.Guid("be582f6c-d1b9-4924-885b-e82cb6806113"); }
    }

    internal static Guid MatrixSPGeneralContext
    {
      get { return new System.Guid("ad83df6a-b183-4e30-b35e-53cad8e06f25"); }
    }

    internal static Guid MatrixSPVisibilityContext
    {
      get { return new System.Guid("4a3a5ca0-deed-4e5c-9367-fc03751f4647"); }
    }

    internal static Guid MatrixSPNavigationContext
    {
      get { return new System.Guid("6c5b8d08-dd7c-4c04-a334-6954237b57d0"); }
    }

    internal static Guid MatrixSPFiltersContext
    {
      get { return new System.Guid("67d0cf8d-0cb0-4518-a3c7-f9f707e106f2"); }
    }

    #region Row Groups
    /// <summary>
    /// Matrix has two nested regions, row groups and column groups, each with General, Filters,
    /// Sorting, Visibility and DataOutput. MatrixSPDataOutputContext after them covers the matrix
    /// as a whole.
    /// </summary>
    internal static Guid MatrixSPRowGroupsContext
    {
      get { return new System.Guid("993fd0d7-bd66-4db6-833a-741525de2b1d"); }
    }

    internal static Guid MatrixRowGroupsSPGeneralContext
    {
      get { return new System.Guid("94d72eb2-26ed-4034-829b-5fc5e76012dc"); }
    }

    internal static Guid MatrixRowGroupsSPFiltersContext
    {
      get { return new System.Guid("5d685191-0ee7-4797-a785-bf786381f56d"); }
    }

    internal static Guid MatrixRowGroupsSPSortingContext
    {
      get { return new System.Guid("54f09d00-643a-49d0-bb40-8b95eb00152b"); }
    }

    internal static Guid MatrixRowGroupsSPVisibilityContext
    {
      get { return new System.Guid("65804afb-f872-44a5-8244-d0f51c9d7612"); }
    }

    internal static Guid MatrixRowGroupsSPDataOutputContext
    {
      get { return new System.Guid("acdaecb1-49cd-4082-9a88-a3e89e148ac4"); }
    }
    #endregion

    #region Column Groups

    /// <summary>
    /// The column group entries match the row group entries page for page with their own literals.
    /// Picking the wrong axis returns a valid Guid, not an error, so a mix-up shows up only at the
    /// point where the value is used.
    /// </summary>
    internal static Guid MatrixSPColumnGroupsContext
    {
      get { return new System.Guid("d6030740-278c-4fb6-8dab-3ec41161ea52"); }
    }

    internal static Guid MatrixColumnGroupsSPGeneralContext
    {
      get { return new System.Guid("3a6f7caa-1e93-4639-baa6-7e65cbe5dfb6"); }
    }

    internal static Guid MatrixColumnGroupsSPFiltersContext
    {
      get { return new System.Guid("75ccc3e5-f5a4-49f7-867d-d96b0140d288"); }
    }

    internal static Guid MatrixColumnGroupsSPSortingContext
    {
      get { return new System.Guid("c3aeac57-7116-4d6e-bd21-f2d8d2f4a2fc"); }
    }

    internal static Guid MatrixColumnGroupsSPVisibilityContext
    {
      get { return new System.Guid("16a5910b-93b2-4f5c-a1b2-2b46734ddd85"); }
    }

    internal static Guid MatrixColumnGroupsSPDataOutputContext
    {
      get { return new System.Guid("6eb25edd-0047-437b-b0f5-0f65a318ad0e"); }
    }
    #endregion

    internal static Guid MatrixSPDataOutputContext
    {
      get { return new System.Guid("47c1179c-a5de-4e2d-b2bc-f3105e6ae7ae"); }
    }
    #endregion

    #region Rectangle
    internal static Guid RectangleSPHomeContext
    {
      get { return new System.Guid("458a923b-b9c6-45f7-a0f6-9c31c0f3d031"); }
    }

    internal static Guid RectangleSPGeneralContext
    {
      get { return new System.Guid("8b5de537-f1a5-4b90-b77a-e02c20410b12"); }
    }

    internal static Guid RectangleSPVisibilityContext
    {
      get { return new System.Guid("71b1cd15-8432-4a61-b5e9-623e41fc9d07"); }
    }

    internal static Guid RectangleSPNavigationContext
    {
      get { return new System.Guid("d4fdc112-a1a9-41a0-92de-6b0d8e7eed13"); }
    }

    internal static Guid RectangleSPDataOutputContext
    {
      get { return new System.Guid("b2997a4b-0920-49ce-9566-5145bbea6280"); }
    }
    #endregion

    #region Subreport
    internal static Guid SubreportSPHomeContext
    {
      get { return new System.Guid("4ab6f12e-ff32-4183-adfd-17ab771f69e0"); }
    }

    internal static Guid SubreportSPGeneralContext
    {
      get { return new System.Guid("6bf6cec2-c6b6-4697-83a4-85154f362364"); }
    }

    internal static Guid SubreportSPVisibilityContext
    {
      get { return new System.Guid("3c580655-8532-47a3-91df-4125e46ab605"); }
    }

    internal static Guid SubreportSPNavigationContext
    {
      get { return new System.Guid("4853a7ce-27c5-46ae-8a5c-5041a0cb21d2"); }
    }

    internal static Guid SubreportSPParametersContext
    {
      get { return new System.Guid("5ca5745e-c719-4f30-90fd-6d4a61e61ebd"); }
    }

    internal static Guid SubreportSPDataOutputContext
    {
      get { return new System.Guid("c739666f-7a79-40f0-a6c5-94b5fd835925"); }
    }
    #endregion

    #region Table
    /// <summary>
    /// The Table region holds two nested regions, Groups and Detail Grouping. Filters and
    /// DataOutput for the table itself come after both.
    /// </summary>
    internal static Guid TableSPHomeContext
    {
      get { return new System.Guid("ba70d996-2868-49df-b596-14f610221764"); }
    }

    internal static Guid TableSPGeneralContext
    {
      get { return new System.Guid("3eb33e9b-6c82-49f4-9f8b-cc7823a40f4e"); }
    }

    internal static Guid TableSPVisibilityContext
    {
      get { return new System.Guid("6a153621-57ef-4ce1-9c40-881102c95741"); }
    }

    internal static Guid TableSPNavigationContext
    {
      get { return new System.Guid("988a663b-8069-4e09-adaf-5190771a95a9"); }
    }

    internal static Guid TableSPSortingContext
    {
      get { return new System.Guid("adb25d97-917d-4d56-8461-96318b14c943"); }
    }

    #region Groups
    internal static Guid TableSPGroupsContext
    {
      get { return new System.Guid("45c5d33c-a496-470a-8f85-34a112f2855a"); }
    }

    internal static Guid TableGroupsSPGeneralContext
    {
      get { return new System.Guid("57a9184b-af6d-439c-a214-e5fb299c428a"); }
    }

    internal static Guid TableGroupsSPFiltersContext
    {
      get { return new System.Guid("b8f346ec-6a16-4ec2-bba5-6565a6bcd68f"); }
    }

    internal static Guid TableGroupsSPSortingContext
    {
      get { return new System.Guid("559d5046-04e0-48ce-b6f8-418d0b747922"); }
    }

    internal static Guid TableGroupsSPVisibilityContext
    {
      get { return new System.Guid("dbc7efda-af79-444c-90ff-578ffb767698"); }
    }

    internal static Guid TableGroupsSPDataOutputContext
    {
      get { return new System.Guid("b301e6e5-2428-4be5-a7da-3315abc2f234"); }
    }
    #endregion

    #region Detail Grouping
    /// <summary>
    /// Table detail grouping has no Sorting entry, unlike the Table groups region just above it.
    /// Code that asks for a sorting context here has to take another property.
    /// </summary>
    internal static Guid TableSPDetailGroupingContext
    {
      get { return new System.Guid("5e06cccc-8fbb-4a89-a08d-1a3e66e4bc5a"); }
    }

    internal static Guid TableDetailGroupingSPGeneralContext
    {
      get { return new System.Guid("2752e799-c23e-4ad8-8dbf-84c5c23ef88b"); }
    }

    internal static Guid TableDetailGroupingSPFiltersContext
    {
      get { return new System.Guid("d2e11e48-d718-4504-b656-437885c6fb4d"); }
    }

    internal static Guid TableDetailGroupingSPVisibilityContext
    {
      get { return new System.Guid("cea14e31-b3c7-432a-98b5-b92bffaa7263"); }
    }

    internal static Guid TableDetailGroupingSPDataOutputContext
    {
      get { return new System.Guid("36e74073-0dd0-443f-bd79-a90739fa5c69"); }
    }
    #endregion

    internal static Guid TableSPFiltersContext
    {
      get { return new System.Guid("0da28a7f-5f64-47a7-ad1f-c26d0f8047e1"); }
    }

    internal static Guid TableSPDataOutputContext
    {
      get { return new System.Guid("66506493-c04c-409e-bd3b-3b4e9f2af87d"); }
    }
    #endregion

    #region Textbox
    /// <summary>
    /// The region is titled Textbox, but every property in it is spelled TextBox. Searches and
    /// references use the property spelling.
    /// </summary>
    internal static Guid TextBoxSPHomeContext
    {
      get { return new System.Guid("2e1e3cfb-6a33-4183-b42d-dd59df4a96c7"); }
    }

    internal static Guid TextBoxSPGeneralContext
    {
      get { return new System.Guid("4dc0db0f-71c4-4abf-83e1-de813b502f8a"); }
    }

    internal static Guid TextBoxSPVisibilityContext
    {
      get { return new System.Guid("8714eca6-de6a-4f0b-aa4b-e13256f1ecd1"); }
    }

    internal static Guid TextBoxSPNavigationContext
    {
      get { return new System.Guid("ac522191-1ed6-4bd3-9004-b556b2c92460"); }
    }

    internal static Guid TextBoxSPAppearanceContext
    {
      get { return new System.Guid("296e8d58-53f6-441b-9daa-cc33631bdecc"); }
    }

    internal static Guid TextBoxSPFontContext
    {
      get { return new System.Guid("e333ef5f-4a66-4e18-b05e-acbea1404bc9"); }
    }

    internal static Guid TextBoxSPFormatContext
    {
      get { return new System.Guid("e6b49a92-b316-4fd0-b88e-1062b28cf94e"); }
    }

    /// <summary>
    /// InteractiveSort appears only in the TextBox region among these report items. No other item
    /// here has an entry with that page name.
    /// </summary>
    internal static Guid TextBoxSPInteractiveSortContext
    {
      get { return new System.Guid("55f8c172-d748-4885-80a6-72b3a8862bcd"); }
    }

    internal static Guid TextBoxSPDataOutputContext
    {
      get { return new System.Guid("700751bd-833d-4eb8-bea9-c77aaa84401e"); }
    }
    #endregion

    #region BandedList
    /// <summary>
    /// BandedList follows the Table layout with a nested Groups region, but it has no detail
    /// grouping entries.
    /// </summary>
    internal static Guid BandedListSPHomeContext
    {
      get { return new System.Guid("9fc1fb6c-5807-4e5b-b838-912f68217e7b"); }
    }

    internal static Guid BandedListSPGeneralContext
    {
      get { return new System.Guid("fb1f5cde-c7ea-4929-b182-cfb1ba80b78b"); }
    }

    internal static Guid BandedListSPVisibilityContext
    {
      get { return new System.Guid("c40af00d-be1b-4251-9ce3-bc60b206fc50"); }
    }

    internal static Guid BandedListSPNavigationContext
    {
      get { return new System.Guid("77aa5381-1c48-4f44-9acc-d9f9570c2655"); }
    }

    #region Groups
    internal static Guid BandedListSPGroupsContext
    {
      get { return new System.Guid("cba778d1-0ec5-4a21-9769-96ade3fba764"); }
    }

    internal static Guid BandedListGroupsSPGeneralContext
    {
      get { return new System.Guid("39d6b733-781d-4dec-9085-6fb0c3e658e8"); }
    }

    internal static Guid BandedListGroupsSPFiltersContext
    {
      get { return new System.Guid("e91decf9-c2ef-49eb-a3cc-c70b495f91cd"); }
    }

    internal static Guid BandedListGroupsSPSortingContext
    {
      get { return new System.Guid("3722222c-0ab0-4325-8cb7-c7f70dd7bb10"); }
    }

    internal static Guid BandedListGroupsSPVisibilityContext
    {
      get { return new System.Guid("fb70abf5-bc55-4212-a058-7114516a9858"); }
    }

    internal static Guid BandedListGroupsSPDataOutputContext
    {
      get { return new System.Guid("724ea563-b070-4441-9b87-40b606fbff52"); }
    }
    #endregion

    internal static Guid BandedListSPFiltersContext
    {
      get { return new System.Guid("3be507a9-49b6-4979-9a11-ba3204b214c1"); }
    }

    internal static Guid BandedListSPDataOutputContext
    {
      get { return new System.Guid("7ffcddb1-17d9-4a23-967d-84600ce20ae1"); }
    }
    #endregion

    #region FormattedText
    /// <summary>
    /// FormattedText has a single entry, named FormattedTextSPContext rather than Home or General.
    /// </summary>
    internal static Guid FormattedTextSPContext
    {
      get { return new System.Guid("9f3d46d8-718e-4e19-a87b-38dd1534d668"); }
    }
    #endregion

    #region Barcode
    /// <summary>
    /// This Barcode set is separate from the SRBarcode set further down. Both have a Symbology
    /// entry, and their literals differ.
    /// </summary>
    internal static Guid BarcodeSPHomeContext
    {
      get { return new System.Guid("4d012f2e-350a-43ed-a13f-43518b6f7dfe"); }
    }

    internal static Guid BarcodeSPGeneralContext
    {
      get { return new System.Guid("a4cbf00d-33e3-4f92-809b-c77cbce2578f"); }
    }

    internal static Guid BarcodeSPSymbologyContext
    {
      get { return new System.Guid("e08416ea-bd0a-4452-a86c-8b0cfee7ae5b"); }
    }

    internal static Guid BarcodeSPSettingsContext
    {
      get { return new System.Guid("85640907-72ff-4d77-9430-bf92144954c1"); }
    }

    internal static Guid BarcodeSPAppearanceContext
    {
      get { return new System.Guid("82987da3-8c38-4b96-bd07-e2c8389a91a3"); }
    }

    internal static Guid BarcodeSPFormatContext
    {
      get { return new System.Guid("7e303fdc-9c85-4714-89ff-376cec0543be"); }
    }

    internal static Guid BarcodeSPVisibilityContext
    {
      get { return new System.Guid("651a2713-535b-4a43-b5dc-71c8de5014cf"); }
    }

    internal static Guid BarcodeSPNavigationContext
    {
      get { return new System.Guid("5f37fdc1-8d67-4533-94c2-8a73a57c24c3"); }
    }

    internal static Guid BarcodeSPDataOutputContext
    {
      get { return new System.Guid("a47695b3-dc18-4aab-b1fb-0c8550cfbd5e"); }
    }

    #endregion // Barcode
    #region ReportItems 
    #region SRLine
    /// <summary>
    /// From here on the literals mix upper- and lower-case hex digits. The Guid(string) constructor
    /// ignores case, so equality is unaffected. ToString() returns lower case, so new
    /// Guid("34E60F61-66F6-4ee8-B131-3320C95D9CE1").ToString() yields
    /// "34e60f61-66f6-4ee8-b131-3320c95d9ce1". A text comparison against the literal would
    /// therefore fail where Equals succeeds.
    /// </summary>
    internal static Guid SRLineSPGeneralContext
    {
      get { return new System.Guid("34E60F61-66F6-4ee8-B131-3320C95D9CE1"); }
    }
    internal static Guid SRLineSPAppearanceContext
    {
      get { return new System.Guid("D07778C0-FC1C-4ae7-B9C6-74AE41468FBF"); }
    }
    #endregion

    #region SRCrossSectionLine
    /// <summary>
    /// The SR item regions mostly hold General and Appearance entries, with Font, Format,
    /// Alignment, Summary or Symbology added for some items.
    /// </summary>
    internal static Guid SRCrossSectionLineSPGeneralContext
    {
      get { return new System.Guid("86D489D2-8047-48bb-9F10-FCF79973504E"); }
    }
    internal static Guid SRCrossSectionLineSPAppearanceContext
    {
      get { return new System.Guid("ABDE51BE-772D-40be-9152-A94CD7540502"); }
    }
    #endregion

    #region SRShape
    internal static Guid SRShapeSPGeneralContext
    {
      get { return new System.Guid("D99E8329-CF3F-4139-9DD2-D40C1C844437"); }
    }
    internal static Guid SRShapeSPAppearanceContext
    {
      get { return new System.Guid("542A1353-1028-44c5-B646-5B4C0FED138E"); }
    }
    #endregion

    #region SRTextbox
    /// <summary>
    /// The SRTextbox region also holds the SRLabel properties, interleaved page by page. The
    /// SRLabel entries sit here only by placement, since regions do not group members in any way
    /// the code can see.
    /// </summary>
    internal static Guid SRTextboxSPGeneralContext
    {
      get { return new System.Guid("22B2B8D5-A440-41ad-B4D6-BAE8E805FD6B"); }
    }
    internal static Guid SRLabelSPGeneralContext
    {
      get { return new System.Guid("63D9249F-3C85-40f9-8890-C75DF2A55B15"); }
    }
    internal static Guid SRTextboxSPAppearanceContext
    {
      get { return new System.Guid("79F757B3-D162-4035-A50D-DC8B4603DAB9"); }
    }
    internal static Guid SRLabelSPAppearanceContext
    {
      get { return new System.Guid("3C67C7B5-FAAD-41fa-B180-FE32FD16638E"); }
    }
    internal static Guid SRTextboxSPFontContext
    {
      get { return new System.Guid("4742652A-9306-4e3a-81AB-1CF17BA2C8D5"); }
    }
    internal static Guid SRLabelSPFontContext
    {
      get { return new System.Guid("AE7341BF-1F92-486e-BDB5-BD0652F098CC"); }
    }
    internal static Guid SRTextboxSPFormatContext
    {
      get { return new System.Guid("28A596D2-EE29-4c1f-ADC5-83178E3C0C89"); }
    }
    internal static Guid SRLabelSPFormatContext
    {
      get { return new System.Guid("A18A731F-FDA2-41d1-8FD6-9297FEC7305A"); }
    }
    internal static Guid SRTextboxSPAlignmentContext
    {
      get { return new System.Guid("04EE219C-51AC-43b4-A8CC-599B43F53A2E"); }
    }
    internal static Guid SRLabelSPAlignmentContext
    {
      get { return new System.Guid("A81D384C-BE1C-4d69-BA96-84B0DBD738BB"); }
    }
    /// <summary>
    /// Summary has a textbox entry but no SRLabel counterpart in this region, so a label caller has
    /// no summary context to read from this class.
    /// </summary>
    internal static Guid SRTextboxSPSummaryContext
    {
      get { return new System.Guid("745C1088-768F-4cdc-A94C-0495503746ED"); }
    }
    #endregion

    #region SRCrossSectionBox
    /// <summary>
    /// SRCrossSectionBox has General and Appearance entries like the other SR items. Read each
    /// through its own name.
    /// </summary>
    internal static Guid SRCrossSectionBoxSPGeneralContext
    {
      get { return new System.Guid("89A04B72-0C25-40b1-880F-606AB0462D3B"); }
    }
    internal static Guid SRCrossSectionBoxSPAppearanceContext
    {
      get { return new System.Guid("89A04B72-0C25-40b1-880F-606AB0462D3B"); }
    }
    #endregion

    #region SRReportInfo
    /// <summary>
    /// SRReportInfo has the widest SR item set: General, Appearance, Font, Format, Alignment and
    /// Summary.
    /// </summary>
    internal static Guid SRReportInfoSPGeneralContext
    {
      get { return new System.Guid("90930EF8-2D0A-46ba-BAF4-BBE06E926927"); }
    }
    internal static Guid SRReportInfoSPAppearanceContext
    {
      get { return new System.Guid("3FD8F695-3328-4454-9E6E-63764167A8C6"); }
    }
    internal static Guid SRReportInfoSPFontContext
    {
      get { return new System.Guid("47D3D734-40A0-4030-BE3D-5DC8A9114E8F"); }
    }
    internal static Guid SRReportInfoSPFormatContext
    {
      get { return new System.Guid("4CB0C82D-AABD-4a3e-B17F-6544E3A3A8C6"); }
    }
    internal static Guid SRReportInfoSPAlignmentContext
    {
      get { return new System.Guid("7E615411-DB59-4361-86C0-6C4083FD8A4B"); }
    }
    internal static Guid SRReportInfoSPSummaryContext
    {
      get { return new System.Guid("855BF2E7-4803-4251-AC78-2A890B0F9BB5"); }
    }
    #endregion

    #region SRCheckBox
    /// <summary>
    /// SRCheckBox has Font and Alignment entries but no Format entry.
    /// </summary>
    internal static Guid SRCheckBoxSPGeneralContext
    {
      get { return new System.Guid("C2644E2D-F315-4202-BFC2-07A03F4C5B5F"); }
    }
    internal static Guid SRCheckBoxSPAppearanceContext
    {
      get { return new System.Guid("D67B5C88-A1BD-4453-8D20-49583D05DCCD"); }
    }
    internal static Guid SRCheckBoxSPFontContext
    {
      get { return new System.Guid("B72978BA-3018-49d0-8A61-1026AF1CF5D1"); }
    }
    internal static Guid SRCheckBoxSPAlignmentContext
    {
      get { return new System.Guid("095BAAEF-FED9-4ed0-BC1E-F94BD1A4517D"); }
    }
    #endregion

    #region SRRichTextBox
    /// <summary>
    /// SRRichTextBox has Format but no Font entry.
    /// </summary>
    internal static Guid SRRichTextBoxSPGeneralContext
    {
      get { return new System.Guid("F592133A-3EB8-40cc-91E2-DEC3963A1A20"); }
    }
    internal static Guid SRRichTextBoxSPAppearanceContext
    {
      get { return new System.Guid("C5FEA030-0205-411e-BE83-74F50E9F9F8B"); }
    }
    internal static Guid SRRichTextBoxSPFormatContext
    {
      get { return new System.Guid("9707C45B-EC8E-4bfd-9278-FE748B794A04"); }
    }
    #endregion

    #region SRPageBreak
    /// <summary>
    /// SRPageBreak has only a General entry.
    /// </summary>
    internal static Guid SRPageBreakSPGeneralContext
    {
      get { return new System.Guid("5DBE2163-A309-4007-9ACA-A66495D03151"); }
    }
    #endregion

    #region SRSubReport
    /// <summary>
    /// The spelling is SRSubReport, with a capital R, while the report item region above uses
    /// Subreport. Member names in C# are case-sensitive, so these are separate properties with
    /// separate literals.
    /// </summary>
    internal static Guid SRSubReportSPGeneralContext
    {
      get { return new System.Guid("11F95CE3-7C88-4480-A731-1443E08BC436"); }
    }
    internal static Guid SRSubReportSPFormatContext
    {
      get { return new System.Guid("78163C3B-F693-43a5-9547-3BE3144F9961"); }
    }
    #endregion

    #region SRBarcode
    /// <summary>
    /// SRBarcode adds Font and Symbology to General and Appearance.
    /// </summary>
    internal static Guid SRBarcodeSPGeneralContext
    {
      get { return new System.Guid("BC973B02-D630-4d14-BA09-645A7858E8D5"); }
    }
    internal static Guid SRBarcodeSPAppearanceContext
    {
      get { return new System.Guid("9893B149-ADA9-45bc-A802-85873E2F3BA0"); }
    }
    internal static Guid SRBarcodeSPFontContext
    {
      get { return new System.Guid("F868D8E6-EFC6-4ebe-94DC-B099A97FAFE2"); }
    }
    internal static Guid SRBarcodeSPSymbologyContext
    {
      get { return new System.Guid("5ECE8CF6-FC11-4aca-A7B2-1E622EDEC500"); }
    }
    #endregion

    #region SRPicture
    /// <summary>
    /// SRPicture closes the nested ReportItems region with General and Appearance.
    /// </summary>
    internal static Guid SRPictureSPGeneralContext
    {
      get { return new System.Guid("6C7044E7-1C58-4a3a-87ED-8771801E9982"); }
    }
    internal static Guid SRPictureSPAppearanceContext
    {
      get { return new System.Guid("B4E2F63D-6DBC-4d5b-B28C-053991A5F737"); }
    }
    #endregion
    #endregion

    #region ReportSections
    #region SRDetail
    /// <summary>
    /// In ReportSections, Detail, ReportHeader, ReportFooter, GroupHeader and GroupFooter each add
    /// a Layout entry to General and Appearance.
    /// </summary>
    internal static Guid SRDetailSPGeneralContext
    {
      get { return new System.Guid("E8845A6F-D0C0-4bb4-A884-B1B19D1802BA"); }
    }
    internal static Guid SRDetailSPAppearanceContext
    {
      get { return new System.Guid("091E6C02-E84A-4dca-8AA3-1013665FBC66"); }
    }
    internal static Guid SRDetailSPLayoutContext
    {
      get { return new System.Guid("070BA4A1-4CB1-4c13-9400-0583B609EAFC"); }
    }
    #endregion

    #region SRPageHeader
    /// <summary>
    /// The page header and page footer regions have General and Appearance only, with no Layout
    /// entry, so Layout can be read only for the other five sections.
    /// </summary>
    internal static Guid SRPageHeaderSPGeneralContext
    {
      get { return new System.Guid("4EA3EB6C-577F-484d-964D-C63F9D9F158E"); }
    }
    internal static Guid SRPageHeaderSPAppearanceContext
    {
      get { return new System.Guid("DE67F479-21FE-41c0-9A71-391B6E305F70"); }
    }
    #endregion

    #region SRPageFooter
    internal static Guid SRPageFooterSPGeneralContext
    {
      get { return new System.Guid("BEFDC3FB-C0E9-4e89-82D6-6B77910C8799"); }
    }
    internal static Guid SRPageFooterSPAppearanceContext
    {
      get { return new System.Guid("CE896DDA-8788-4b7d-BE86-DCE4309BC69A"); }
    }
    #endregion

    #region SRReportHeader
    /// <summary>
    /// The report header region has General, Appearance and Layout, each read through its own
    /// getter.
    /// </summary>
    internal static Guid SRReportHeaderSPGeneralContext
    {
      get { return new System.Guid("40E3C522-D90F-4008-ADDF-650F585A2077"); }
    }
    internal static Guid SRReportHeaderSPAppearanceContext
    {
      get { return new System.Guid("CE896DDA-8788-4b7d-BE86-DCE4309BC69A"); }
    }
    internal static Guid SRReportHeaderSPLayoutContext
    {
      get { return new System.Guid("B215F910-96D8-4af7-93D3-0E56F36E13DC"); }
    }
    #endregion

    #region SRReportFooter
    /// <summary>
    /// The report footer's three entries each parse their own literal on every read, like every
    /// other getter in the class.
    /// </summary>
    internal static Guid SRReportFooterSPGeneralContext
    {
      get { return new System.Guid("202158CE-6EB4-4878-9C72-FDA15E50D3AA"); }
    }
    internal static Guid SRReportFooterSPAppearanceContext
    {
      get { return new System.Guid("C76A5F91-F685-4af5-A0D6-8D15A1D22BC2"); }
    }
    internal static Guid SRReportFooterSPLayoutContext
    {
      get { return new System.Guid("3CB41746-704A-4c01-B122-BA9591599FBE"); }
    }
    #endregion

    #region SRGroupHeader
    /// <summary>
    /// The group header and group footer regions have the same three page names. The property names
    /// differ only in Header and Footer, so check that word when choosing between them.
    /// </summary>
    internal static Guid SRGroupHeaderSPGeneralContext
    {
      get { return new System.Guid("1E6DD55C-5062-4813-A740-A088ADE4AA01"); }
    }
    internal static Guid SRGroupHeaderSPAppearanceContext
    {
      get { return new System.Guid("2D2F3C03-DBED-46f6-A1E2-77AEC727B1A3"); }
    }
    internal static Guid SRGroupHeaderSPLayoutContext
    {
      get { return new System.Guid("6567FAC7-73F0-4e2b-8461-1354338B6721"); }
    }
    #endregion

    #region SRGroupFooter
    /// <summary>
    /// The group footer entries close both the SRGroupFooter region and the enclosing
    /// ReportSections region.
    /// </summary>
    internal static Guid SRGroupFooterSPGeneralContext
    {
      get { return new System.Guid("72C26C36-3DBA-4c99-8610-B95980890885"); }
    }
    internal static Guid SRGroupFooterSPAppearanceContext
    {
      get { return new System.Guid("CCCE0884-7787-498d-9DA9-D9D0BEA4B992"); }
    }
    internal static Guid SRGroupFooterSPLayoutContext
    {
      get { return new System.Guid("E7CEB561-A6D4-49a1-9AAC-CAF9E42BAC7C"); }
    }
    #endregion
    #endregion
  }
}
