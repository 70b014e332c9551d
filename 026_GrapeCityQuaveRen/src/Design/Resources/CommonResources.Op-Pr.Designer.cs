namespace GrapeCity.QuaveRen.Design.Resources
{
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class CommonResources
    {

        /// <summary>
        ///   Looks up a localized string similar to In.
        /// </summary>
        internal static string Op_In {
            get {
                return ResourceManager.GetString("Op_In", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to LessThan.
        /// </summary>
        internal static string Op_LessThan {
            get {
                return ResourceManager.GetString("Op_LessThan", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to LessThanOrEqual.
        /// </summary>
        internal static string Op_LessThanOrEqual {
            get {
                return ResourceManager.GetString("Op_LessThanOrEqual", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Like.
        /// </summary>
        internal static string Op_Like {
            get {
                return ResourceManager.GetString("Op_Like", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to NotEqual.
        /// </summary>
        internal static string Op_NotEqual {
            get {
                return ResourceManager.GetString("Op_NotEqual", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Top N.
        /// </summary>
        internal static string Op_TopN {
            get {
                return ResourceManager.GetString("Op_TopN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Top Percent.
        /// </summary>
        internal static string Op_TopPercent {
            get {
                return ResourceManager.GetString("Op_TopPercent", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open....
        /// </summary>
        internal static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open As Library....
        /// </summary>
        internal static string OpenAsLibrary {
            get {
                return ResourceManager.GetString("OpenAsLibrary", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Available Formats (*.dsx)|*.dsx|All Files (*.*)|*.*.
        /// </summary>
        internal static string OpenDataSourceDialogFilter {
            get {
                return ResourceManager.GetString("OpenDataSourceDialogFilter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The '{0}' file will now be opened for edit.
        ///This Report will need to be reloaded..
        /// </summary>
        internal static string OpenFileEditorAction {
            get {
                return ResourceManager.GetString("OpenFileEditorAction", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open-High-Low-Close.
        /// </summary>
        internal static string OpenHighLowClose {
            get {
                return ResourceManager.GetString("OpenHighLowClose", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open Image From file.
        /// </summary>
        internal static string OpenImageFromFileDialogTitle {
            get {
                return ResourceManager.GetString("OpenImageFromFileDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Available Formats (*.rdlx)|*.rdlx|Available Formats (*.rdlx-master)|*.rdlx-master|Available Formats (*.rdl)|*.rdl|Available Formats (*.rdlc)|*.rdlc|All Files (*.*)|*.*.
        /// </summary>
        internal static string OpenReportDialogFilter {
            get {
                return ResourceManager.GetString("OpenReportDialogFilter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open with Smart Panel](becomesmart_panel).
        /// </summary>
        internal static string OpenSmartPanelLinkText {
            get {
                return ResourceManager.GetString("OpenSmartPanelLinkText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Available Formats (*.rdlx)|*.rdlx|Available Formats (*.rdlx-master)|*.rdlx-master|Available Formats (*.rdl)|*.rdl|Available Formats (*.rpx)|*.rpx|All Files (*.*)|*.*.
        /// </summary>
        internal static string OpenSubreportDialogFilter {
            get {
                return ResourceManager.GetString("OpenSubreportDialogFilter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open Subreport From File.
        /// </summary>
        internal static string OpenSubreportFromFileCaption {
            get {
                return ResourceManager.GetString("OpenSubreportFromFileCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Expression&apos;s content length is out of range..
        /// </summary>
        internal static string OutOfRangeExpressionLength {
            get {
                return ResourceManager.GetString("OutOfRangeExpressionLength", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &apos;{0}&apos; has an invalid Culture for LCID lookup..
        /// </summary>
        internal static string OutputFormatDialogGetCurrencySymbolCaptionError {
            get {
                return ResourceManager.GetString("OutputFormatDialogGetCurrencySymbolCaptionError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &lt;b&gt;Num&lt;/b&gt;.
        /// </summary>
        internal static string OutputFormatDialogSettings {
            get {
                return ResourceManager.GetString("OutputFormatDialogSettings", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap OverflowPlaceHolderToolboxIcon {
            get {
                object obj = ResourceManager.GetObject("OverflowPlaceHolderToolboxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Page-Based Report.
        /// </summary>
        internal static string PageBasedReport {
            get {
                return ResourceManager.GetString("PageBasedReport", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The following report elements have the Page Breaks set to &apos;Local&apos;, which will be ignored.
        ///Inserted page-breaks will not function in page mode..
        /// </summary>
        internal static string PageBreakDisabledDescription {
            get {
                return ResourceManager.GetString("PageBreakDisabledDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Page Breaks Ignored.
        /// </summary>
        internal static string PageBreaksIgnored {
            get {
                return ResourceManager.GetString("PageBreaksIgnored", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Page {0}.
        /// </summary>
        internal static string PageNameFormat {
            get {
                return ResourceManager.GetString("PageNameFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to [&amp;[Page]].
        /// </summary>
        internal static string PageNumberFakeSymbol {
            get {
                return ResourceManager.GetString("PageNumberFakeSymbol", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap PageReport {
            get {
                object obj = ResourceManager.GetObject("PageReport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to rdlx.
        /// </summary>
        internal static string PageReportDefaultExt {
            get {
                return ResourceManager.GetString("PageReportDefaultExt", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Untitled Page Report.
        /// </summary>
        internal static string PageReportDefaultTitle {
            get {
                return ResourceManager.GetString("PageReportDefaultTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Available Formats (*.rdlx)|*.rdlx|Available Formats (*.rdlx-master)|*.rdlx-master|Available Formats (*.rdl)|*.rdl|Open ActiveReport in SmartPanel](becomesmart_panel)|.
        /// </summary>
        internal static string PageReportLoadFilter {
            get {
                return ResourceManager.GetString("PageReportLoadFilter", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap PageSettings {
            get {
                object obj = ResourceManager.GetObject("PageSettings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Page Setup.
        /// </summary>
        internal static string PageSetup {
            get {
                return ResourceManager.GetString("PageSetup", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pan.
        /// </summary>
        internal static string PanMouseMode {
            get {
                return ResourceManager.GetString("PanMouseMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Parameter Count Mismatch.
        ///There are {0} report parameters and {1} values in the property &apos;{2}&apos;..
        /// </summary>
        internal static string ParameterCountMismatch {
            get {
                return ResourceManager.GetString("ParameterCountMismatch", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string ParameterEditor_RebindGrid_Name {
            get {
                return ResourceManager.GetString("ParameterEditor_RebindGrid_Name", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Omit.
        /// </summary>
        internal static string ParameterEditor_RebindGrid_Omit {
            get {
                return ResourceManager.GetString("ParameterEditor_RebindGrid_Omit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        internal static string ParameterEditor_RebindGrid_Value {
            get {
                return ResourceManager.GetString("ParameterEditor_RebindGrid_Value", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Parameters.
        /// </summary>
        internal static string Parameters {
            get {
                return ResourceManager.GetString("Parameters", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to GrapeCity.QuaveRen.Design.VisualStudio.ParseConnectionString.
        /// </summary>
        internal static string ParseConnectionString {
            get {
                return ResourceManager.GetString("ParseConnectionString", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Paste.
        /// </summary>
        internal static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pasting controls..
        /// </summary>
        internal static string PastingControls {
            get {
                return ResourceManager.GetString("PastingControls", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value of PDF417 Cols should be between 0 and 30..
        /// </summary>
        internal static string PDF417ColOutOfRange {
            get {
                return ResourceManager.GetString("PDF417ColOutOfRange", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value of PDF417 Error Level should be between 0 and 8..
        /// </summary>
        internal static string PDF417ErrorLevelOutOfRange {
            get {
                return ResourceManager.GetString("PDF417ErrorLevelOutOfRange", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value of PDF417 Rows should be between 3 and 90..
        /// </summary>
        internal static string PDF417RowOutOfRange {
            get {
                return ResourceManager.GetString("PDF417RowOutOfRange", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Exports the report to PDF and Displays the report with the default viewer. 
        ///Cursor will switch back to edit mode after exporting..
        /// </summary>
        internal static string PdfExportDesc {
            get {
                return ResourceManager.GetString("PdfExportDesc", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Percent Stacked.
        /// </summary>
        internal static string PercentStacked {
            get {
                return ResourceManager.GetString("PercentStacked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pie.
        /// </summary>
        internal static string Pie {
            get {
                return ResourceManager.GetString("Pie", resourceCulture);
            }
        }

        internal static byte[] PkgCmd {
            get {
                object obj = ResourceManager.GetObject("PkgCmd", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Plain.
        /// </summary>
        internal static string Plain {
            get {
                return ResourceManager.GetString("Plain", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Plus {
            get {
                object obj = ResourceManager.GetObject("Plus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Point and Figure.
        /// </summary>
        internal static string PointAndFigure {
            get {
                return ResourceManager.GetString("PointAndFigure", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Pointer {
            get {
                object obj = ResourceManager.GetObject("Pointer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Polar.
        /// </summary>
        internal static string Polar {
            get {
                return ResourceManager.GetString("Polar", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to QuaveRen Preferences Schema.
        /// </summary>
        internal static string PreferenceSchema {
            get {
                return ResourceManager.GetString("PreferenceSchema", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Preferences Table To Extract is null.
        ///{0}..
        /// </summary>
        internal static string PreferencesTableToExtractIsNull {
            get {
                return ResourceManager.GetString("PreferencesTableToExtractIsNull", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The call to GetPreferencesToSave returned null for language: &apos;{0}&apos;.\nCheck to make sure that you have loaded QuaveRen VisualStudio.2013 package.
        ///If you can&apos;t correct this problem. Please uninstall and reinstall QuaveRen v7 for Visual Studio. If problem persists, contact support..
        /// </summary>
        internal static string PreferencesToSaveIsNullMessage {
            get {
                return ResourceManager.GetString("PreferencesToSaveIsNullMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Preview.
        /// </summary>
        internal static string Preview {
            get {
                return ResourceManager.GetString("Preview", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Preview Pages Count out of range..
        /// </summary>
        internal static string PreviewPagesOutOfRangeMessage {
            get {
                return ResourceManager.GetString("PreviewPagesOutOfRangeMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Preview.
        /// </summary>
        internal static string PreviewTabPage {
            get {
                return ResourceManager.GetString("PreviewTabPage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Preview Report.
        /// </summary>
        internal static string PreviewTooltip {
            get {
                return ResourceManager.GetString("PreviewTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        internal static string PRINTERDEFAULT {
            get {
                return ResourceManager.GetString("PRINTERDEFAULT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Printer Settings.
        /// </summary>
        internal static string PrinterSettings {
            get {
                return ResourceManager.GetString("PrinterSettings", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap PrinterSettings_image {
            get {
                object obj = ResourceManager.GetObject("PrinterSettings_image", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Action.
        /// </summary>
        internal static string PropertyAction {
            get {
                return ResourceManager.GetString("PropertyAction", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hyperlink. This can be a URL, bookmark or reportname.
        ///Example:  #FirstPage, ../anotherreport.rptx.
        /// </summary>
        internal static string PropertyActionDescription {
            get {
                return ResourceManager.GetString("PropertyActionDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Author.
        /// </summary>
        internal static string PropertyAuthor {
            get {
                return ResourceManager.GetString("PropertyAuthor", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Report Author. Not Displayed by Viewer.
        /// </summary>
        internal static string PropertyAuthorDescription {
            get {
                return ResourceManager.GetString("PropertyAuthorDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to AutoMergeMode.
        /// </summary>
        internal static string PropertyAutoMergeMode {
            get {
                return ResourceManager.GetString("PropertyAutoMergeMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specifies the merging mode of the rendered reports.
        /// </summary>
        internal static string PropertyAutoMergeModeDescription {
            get {
                return ResourceManager.GetString("PropertyAutoMergeModeDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to AutoRefresh.
        /// </summary>
        internal static string PropertyAutoRefresh {
            get {
                return ResourceManager.GetString("PropertyAutoRefresh", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Number of seconds between refreshes. Where zero implies not refreshing.
        /// </summary>
        internal static string PropertyAutoRefreshDescription {
            get {
                return ResourceManager.GetString("PropertyAutoRefreshDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to BackgroundColor.
        /// </summary>
        internal static string PropertyBackgroundColor {
            get {
                return ResourceManager.GetString("PropertyBackgroundColor", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Background color of the report element.
        /// </summary>
        internal static string PropertyBackgroundColorDescription {
            get {
                return ResourceManager.GetString("PropertyBackgroundColorDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to BackgroundGradientEndColor.
        /// </summary>
        internal static string PropertyBackgroundGradientEndColor {
            get {
                return ResourceManager.GetString("PropertyBackgroundGradientEndColor", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates the ending color for the element background gradient.
        /// </summary>
        internal static string PropertyBackgroundGradientEndColorDescription {
            get {
                return ResourceManager.GetString("PropertyBackgroundGradientEndColorDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to BackgroundGradientType.
        /// </summary>
        internal static string PropertyBackgroundGradientType {
            get {
                return ResourceManager.GetString("PropertyBackgroundGradientType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates the direction of the background color gradient between BackgroundColor and BackgroundGradientEndColor.
        /// </summary>
        internal static string PropertyBackgroundGradientTypeDescription {
            get {
                return ResourceManager.GetString("PropertyBackgroundGradientTypeDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to BackgroundImage.
        /// </summary>
        internal static string PropertyBackgroundImage {
            get {
                return ResourceManager.GetString("PropertyBackgroundImage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to An image used as the background of the selected report element.
        /// </summary>
        internal static string PropertyBackgroundImageDescription {
            get {
                return ResourceManager.GetString("PropertyBackgroundImageDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CanGrow.
        /// </summary>
        internal static string PropertyBandCanGrow {
            get {
                return ResourceManager.GetString("PropertyBandCanGrow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to When true the band will expand to fit as much data as is necessary.
        /// </summary>
        internal static string PropertyBandCanGrowDescription {
            get {
                return ResourceManager.GetString("PropertyBandCanGrowDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CanShrink.
        /// </summary>
        internal static string PropertyBandCanShrink {
            get {
                return ResourceManager.GetString("PropertyBandCanShrink", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to When true the band height will shrink if the report elements do not require that much vertical space.
        /// </summary>
        internal static string PropertyBandCanShrinkDescription {
            get {
                return ResourceManager.GetString("PropertyBandCanShrinkDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DataSetName.
        /// </summary>
        internal static string PropertyBandedListDataSetName {
            get {
                return ResourceManager.GetString("PropertyBandedListDataSetName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Name of the Report Data element for Detail.
        /// </summary>
        internal static string PropertyBandedListDataSetNameDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListDataSetNameDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Detail.
        /// </summary>
        internal static string PropertyBandedListDetail {
            get {
                return ResourceManager.GetString("PropertyBandedListDetail", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The Detail been to be repeated across the report.
        /// </summary>
        internal static string PropertyBandedListDetailDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListDetailDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Footer.
        /// </summary>
        internal static string PropertyBandedListFooter {
            get {
                return ResourceManager.GetString("PropertyBandedListFooter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The Footer is printed at the end of the report.
        /// </summary>
        internal static string PropertyBandedListFooterDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListFooterDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Groups.
        /// </summary>
        internal static string PropertyBandedListGroups {
            get {
                return ResourceManager.GetString("PropertyBandedListGroups", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The Groups specific call outs.
        /// </summary>
        internal static string PropertyBandedListGroupsDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListGroupsDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Header.
        /// </summary>
        internal static string PropertyBandedListHeader {
            get {
                return ResourceManager.GetString("PropertyBandedListHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The Header is printed at the beginning of the report.
        /// </summary>
        internal static string PropertyBandedListHeaderDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListHeaderDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to KeepTogether.
        /// </summary>
        internal static string PropertyBandedListKeepTogether {
            get {
                return ResourceManager.GetString("PropertyBandedListKeepTogether", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specifies if the report body should be kept together during a pagebreak, when not possible body will move to new page.
        /// </summary>
        internal static string PropertyBandedListKeepTogetherDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListKeepTogetherDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PageBreakAtEnd.
        /// </summary>
        internal static string PropertyBandedListPageBreakAtEnd {
            get {
                return ResourceManager.GetString("PropertyBandedListPageBreakAtEnd", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates if an automatic page break moves to a new page just after the last item in the table.
        /// </summary>
        internal static string PropertyBandedListPageBreakAtEndDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListPageBreakAtEndDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PageBreakAtStart.
        /// </summary>
        internal static string PropertyBandedListPageBreakAtStart {
            get {
                return ResourceManager.GetString("PropertyBandedListPageBreakAtStart", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates if a new page is required just before first element of the table.
        /// </summary>
        internal static string PropertyBandedListPageBreakAtStartDescription {
            get {
                return ResourceManager.GetString("PropertyBandedListPageBreakAtStartDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Height.
        /// </summary>
        internal static string PropertyBandHeight {
            get {
                return ResourceManager.GetString("PropertyBandHeight", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Height of the band.
        /// </summary>
        internal static string PropertyBandHeightDescription {
            get {
                return ResourceManager.GetString("PropertyBandHeightDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to KeepTogether.
        /// </summary>
        internal static string PropertyBandKeepTogether {
            get {
                return ResourceManager.GetString("PropertyBandKeepTogether", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates if the band should be kept together during a pagebreak, when not possible band will move to new page.
        /// </summary>
        internal static string PropertyBandKeepTogetherDescription {
            get {
                return ResourceManager.GetString("PropertyBandKeepTogetherDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PageBreakAtEnd.
        /// </summary>
        internal static string PropertyBandPageBreakAtEnd {
            get {
                return ResourceManager.GetString("PropertyBandPageBreakAtEnd", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates if an automatic page break occurs after last item in the band.
        /// </summary>
        internal static string PropertyBandPageBreakAtEndDescription {
            get {
                return ResourceManager.GetString("PropertyBandPageBreakAtEndDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PageBreakAtStart.
        /// </summary>
        internal static string PropertyBandPageBreakAtStart {
            get {
                return ResourceManager.GetString("PropertyBandPageBreakAtStart", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates if an automatic page break occurs before first item in the band.
        /// </summary>
        internal static string PropertyBandPageBreakAtStartDescription {
            get {
                return ResourceManager.GetString("PropertyBandPageBreakAtStartDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PrintAtBottom.
        /// </summary>
        internal static string PropertyBandPrintAtBottom {
            get {
                return ResourceManager.GetString("PropertyBandPrintAtBottom", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to When true the footer band will be printed immediately following the data in the header band (i.e.  Not at the end of the page.
        /// </summary>
        internal static string PropertyBandPrintAtBottomDescription {
            get {
                return ResourceManager.GetString("PropertyBandPrintAtBottomDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to RepeatOnNewPage.
        /// </summary>
        internal static string PropertyBandRepeatOnNewPage {
            get {
                return ResourceManager.GetString("PropertyBandRepeatOnNewPage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates whether the band should be repeated on a new page.
        /// </summary>
        internal static string PropertyBandRepeatOnNewPageDescription {
            get {
                return ResourceManager.GetString("PropertyBandRepeatOnNewPageDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Bookmark.
        /// </summary>
        internal static string PropertyBookmark {
            get {
                return ResourceManager.GetString("PropertyBookmark", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The display bookmark for that report element in the Table of Contents. Not Displayed by Viewer.
        /// </summary>
        internal static string PropertyBookmarkDescription {
            get {
                return ResourceManager.GetString("PropertyBookmarkDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to BorderColor.
        /// </summary>
        internal static string PropertyBorderColor {
            get {
                return ResourceManager.GetString("PropertyBorderColor", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates the outline color of the report element.
        /// </summary>
        internal static string PropertyBorderColorDescription {
            get {
                return ResourceManager.GetString("PropertyBorderColorDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to BorderStyle.
        /// </summary>
        internal static string PropertyBorderStyle {
            get {
                return ResourceManager.GetString("PropertyBorderStyle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates the line style for around the report element.
        /// </summary>
        internal static string PropertyBorderStyleDescription {
            get {
                return ResourceManager.GetString("PropertyBorderStyleDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to BorderWidth.
        /// </summary>
        internal static string PropertyBorderWidth {
            get {
                return ResourceManager.GetString("PropertyBorderWidth", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates the width of the border.
        /// </summary>
        internal static string PropertyBorderWidthDescription {
            get {
                return ResourceManager.GetString("PropertyBorderWidthDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Calendar.
        /// </summary>
        internal static string PropertyCalendar {
            get {
                return ResourceManager.GetString("PropertyCalendar", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specifies or returns the calendar used when you specify a thai culture for a report element that renders dates.
        /// </summary>
        internal static string PropertyCalendarDescription {
            get {
                return ResourceManager.GetString("PropertyCalendarDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CanGrow.
        /// </summary>
        internal static string PropertyCanGrow {
            get {
                return ResourceManager.GetString("PropertyCanGrow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates the report element will expand as needed to accommodate all data in the report element.
        /// </summary>
        internal static string PropertyCanGrowDescription {
            get {
                return ResourceManager.GetString("PropertyCanGrowDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CanShrink.
        /// </summary>
        internal static string PropertyCanShrink {
            get {
                return ResourceManager.GetString("PropertyCanShrink", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates if the height will be adjusted to the minimum needed to display the report element contents.
        /// </summary>
        internal static string PropertyCanShrinkDescription {
            get {
                return ResourceManager.GetString("PropertyCanShrinkDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Groupings.
        /// </summary>
        internal static string PropertyCategoryGroupings {
            get {
                return ResourceManager.GetString("PropertyCategoryGroupings", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Groupings of points on the charts category axis.
        /// </summary>
        internal static string PropertyCategoryGroupingsDescription {
            get {
                return ResourceManager.GetString("PropertyCategoryGroupingsDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CellDataElementName.
        /// </summary>
        internal static string PropertyCellDataElementName {
            get {
                return ResourceManager.GetString("PropertyCellDataElementName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Name of element that contains the cell data.
        /// </summary>
        internal static string PropertyCellDataElementNameDescription {
            get {
                return ResourceManager.GetString("PropertyCellDataElementNameDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CellDataElementOutput.
        /// </summary>
        internal static string PropertyCellDataElementOutput {
            get {
                return ResourceManager.GetString("PropertyCellDataElementOutput", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates whether the cell will be shown in the rendered report.
        /// </summary>
        internal static string PropertyCellDataElementOutputDescription {
            get {
                return ResourceManager.GetString("PropertyCellDataElementOutputDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CustomPaletteColors.
        /// </summary>
        internal static string PropertyChartCustomPaletteColors {
            get {
                return ResourceManager.GetString("PropertyChartCustomPaletteColors", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Colors to cast series data in order.
        /// </summary>
        internal static string PropertyChartCustomPaletteColorsDescription {
            get {
                return ResourceManager.GetString("PropertyChartCustomPaletteColorsDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ChartData.
        /// </summary>
        internal static string PropertyChartData {
            get {
                return ResourceManager.GetString("PropertyChartData", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data used to create values on axes.
        /// </summary>
        internal static string PropertyChartDataDescription {
            get {
                return ResourceManager.GetString("PropertyChartDataDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Palette.
        /// </summary>
        internal static string PropertyChartPalette {
            get {
                return ResourceManager.GetString("PropertyChartPalette", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specifies or returns the color scheme applied to points in a chart.
        /// </summary>
        internal static string PropertyChartPaletteDescription {
            get {
                return ResourceManager.GetString("PropertyChartPaletteDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Subtype.
        /// </summary>
        internal static string PropertyChartSubtype {
            get {
                return ResourceManager.GetString("PropertyChartSubtype", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specifies the sub-type of the chart.
        /// </summary>
        internal static string PropertyChartSubtypeDescription {
            get {
                return ResourceManager.GetString("PropertyChartSubtypeDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string PropertyChartType {
            get {
                return ResourceManager.GetString("PropertyChartType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Type of chart to render.
        /// </summary>
        internal static string PropertyChartTypeDescription {
            get {
                return ResourceManager.GetString("PropertyChartTypeDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CheckAlignment.
        /// </summary>
        internal static string PropertyCheckAlignment {
            get {
                return ResourceManager.GetString("PropertyCheckAlignment", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates the alignment of the checkbox within the available space of the check box control.
        /// </summary>
        internal static string PropertyCheckAlignmentDescription {
            get {
                return ResourceManager.GetString("PropertyCheckAlignmentDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Checked.
        /// </summary>
        internal static string PropertyChecked {
            get {
                return ResourceManager.GetString("PropertyChecked", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Return a bool indicating if the check box is checked.
        /// </summary>
        internal static string PropertyCheckedDescription {
            get {
                return ResourceManager.GetString("PropertyCheckedDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Classes.
        /// </summary>
        internal static string PropertyClasses {
            get {
                return ResourceManager.GetString("PropertyClasses", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to  A list of classes applied to this report element.
        /// </summary>
        internal static string PropertyClassesDescription {
            get {
                return ResourceManager.GetString("PropertyClassesDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CodeModules.
        /// </summary>
        internal static string PropertyCodeModules {
            get {
                return ResourceManager.GetString("PropertyCodeModules", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Stores inline code or reference to .NET assemblies.
        /// </summary>
        internal static string PropertyCodeModulesDescription {
            get {
                return ResourceManager.GetString("PropertyCodeModulesDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CollateBy.
        /// </summary>
        internal static string PropertyCollateBy {
            get {
                return ResourceManager.GetString("PropertyCollateBy", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Collates data into subsets of included data prior to rendering or paging.
        /// </summary>
        internal static string PropertyCollateByDescription {
            get {
                return ResourceManager.GetString("PropertyCollateByDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Color.
        /// </summary>
        internal static string PropertyColor {
            get {
                return ResourceManager.GetString("PropertyColor", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Color of the symbol used to mark each Key Performance Indicator state.
        /// </summary>
        internal static string PropertyColorDescription {
            get {
                return ResourceManager.GetString("PropertyColorDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Columns.
        /// </summary>
        internal static string PropertyColumns {
            get {
                return ResourceManager.GetString("PropertyColumns", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specifies the number of columns the report contents display on.
        /// </summary>
        internal static string PropertyColumnsDescription {
            get {
                return ResourceManager.GetString("PropertyColumnsDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ColumnSpacing.
        /// </summary>
        internal static string PropertyColumnSpacing {
            get {
                return ResourceManager.GetString("PropertyColumnSpacing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specifies the spacing between columns (in thousandths of an inch).
        /// </summary>
        internal static string PropertyColumnSpacingDescription {
            get {
                return ResourceManager.GetString("PropertyColumnSpacingDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ColumnWidth.
        /// </summary>
        internal static string PropertyColumnWidth {
            get {
                return ResourceManager.GetString("PropertyColumnWidth", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Width of the report&apos;s column (in thousandths of an inch).
        /// </summary>
        internal static string PropertyColumnWidthDescription {
            get {
                return ResourceManager.GetString("PropertyColumnWidthDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ConsumeWhiteSpace.
        /// </summary>
        internal static string PropertyConsumeWhiteSpace {
            get {
                return ResourceManager.GetString("PropertyConsumeWhiteSpace", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specifies whether to condense leading and trailing white space when rendering an assembly value in a report element.
        /// </summary>
        internal static string PropertyConsumeWhiteSpaceDescription {
            get {
                return ResourceManager.GetString("PropertyConsumeWhiteSpaceDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ContentText.
        /// </summary>
        internal static string PropertyContentText {
            get {
                return ResourceManager.GetString("PropertyContentText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The text to display on the control. Example:(foo=True?bar:foobar).
        /// </summary>
        internal static string PropertyContentTextDescription {
            get {
                return ResourceManager.GetString("PropertyContentTextDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DataElementName.
        /// </summary>
        internal static string PropertyDataElementName {
            get {
                return ResourceManager.GetString("PropertyDataElementName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specifies the XML element name used in the rendered report.
        /// </summary>
        internal static string PropertyDataElementNameDescription {
            get {
                return ResourceManager.GetString("PropertyDataElementNameDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DataElementOutput.
        /// </summary>
        internal static string PropertyDataElementOutput {
            get {
                return ResourceManager.GetString("PropertyDataElementOutput", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to  Specifies whether to output the element as XML in the rendered report.
        /// </summary>
        internal static string PropertyDataElementOutputDescription {
            get {
                return ResourceManager.GetString("PropertyDataElementOutputDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DataElementStyle.
        /// </summary>
        internal static string PropertyDataElementStyle {
            get {
                return ResourceManager.GetString("PropertyDataElementStyle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specifies whether to output data as attributes or elements in the rendered report.
        /// </summary>
        internal static string PropertyDataElementStyleDescription {
            get {
                return ResourceManager.GetString("PropertyDataElementStyleDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DataInstanceElementOutput.
        /// </summary>
        internal static string PropertyDataInstanceElementOutput {
            get {
                return ResourceManager.GetString("PropertyDataInstanceElementOutput", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates whether the report instance data will appear in an XML-rendered report.
        /// </summary>
        internal static string PropertyDataInstanceElementOutputDescription {
            get {
                return ResourceManager.GetString("PropertyDataInstanceElementOutputDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DataInstanceName.
        /// </summary>
        internal static string PropertyDataInstanceName {
            get {
                return ResourceManager.GetString("PropertyDataInstanceName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specifies the name to use for instance Data in an XML-rendered report.
        /// </summary>
        internal static string PropertyDataInstanceNameDescription {
            get {
                return ResourceManager.GetString("PropertyDataInstanceNameDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DataSchema.
        /// </summary>
        internal static string PropertyDataSchema {
            get {
                return ResourceManager.GetString("PropertyDataSchema", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specify the name of an XML schema (.xsd) file that defines the structure of the data.
        /// </summary>
        internal static string PropertyDataSchemaDescription {
            get {
                return ResourceManager.GetString("PropertyDataSchemaDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DataSetName.
        /// </summary>
        internal static string PropertyDataSetName {
            get {
                return ResourceManager.GetString("PropertyDataSetName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Name of the Report Data element.
        /// </summary>
        internal static string PropertyDataSetNameDescription {
            get {
                return ResourceManager.GetString("PropertyDataSetNameDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DataTransform.
        /// </summary>
        internal static string PropertyDataTransform {
            get {
                return ResourceManager.GetString("PropertyDataTransform", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specify the name of an Extensible Stylesheet Language doc with the extension .xsl that transforms the XML data before rending.
        /// </summary>
        internal static string PropertyDataTransformDescription {
            get {
                return ResourceManager.GetString("PropertyDataTransformDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string PropertyDescription {
            get {
                return ResourceManager.GetString("PropertyDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Report Description. Not Displayed by Viewer.
        /// </summary>
        internal static string PropertyDescriptionDescription {
            get {
                return ResourceManager.GetString("PropertyDescriptionDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DetailDataCollectionName.
        /// </summary>
        internal static string PropertyDetailDataCollectionName {
            get {
                return ResourceManager.GetString("PropertyDetailDataCollectionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specifies the container name for Detail Record instance in the rendered report. The container name is rendered only when the Detail Record or its fields are rendered..
        /// </summary>
        internal static string PropertyDetailDataCollectionNameDescription {
            get {
                return ResourceManager.GetString("PropertyDetailDataCollectionNameDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DetailDataElementName.
        /// </summary>
        internal static string PropertyDetailDataElementName {
            get {
                return ResourceManager.GetString("PropertyDetailDataElementName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specifies the name for the Detail Record element in the rendered report..
        /// </summary>
        internal static string PropertyDetailDataElementNameDescription {
            get {
                return ResourceManager.GetString("PropertyDetailDataElementNameDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DetailDataElementOutput.
        /// </summary>
        internal static string PropertyDetailDataElementOutput {
            get {
                return ResourceManager.GetString("PropertyDetailDataElementOutput", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates whether the Detail Element element will appear in an XML rendered report..
        /// </summary>
        internal static string PropertyDetailDataElementOutputDescription {
            get {
                return ResourceManager.GetString("PropertyDetailDataElementOutputDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Details.
        /// </summary>
        internal static string PropertyDetails {
            get {
                return ResourceManager.GetString("PropertyDetails", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to One-dimensional sets of detail cells used to separate rows or columns of data.
        /// </summary>
        internal static string PropertyDetailsDescription {
            get {
                return ResourceManager.GetString("PropertyDetailsDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DimensionLines.
        /// </summary>
        internal static string PropertyDimensionLines {
            get {
                return ResourceManager.GetString("PropertyDimensionLines", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Direction.
        /// </summary>
        internal static string PropertyDirection {
            get {
                return ResourceManager.GetString("PropertyDirection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specifies or returns the text flow direction, horizontal or vertical, of a report element.
        /// </summary>
        internal static string PropertyDirectionDescription {
            get {
                return ResourceManager.GetString("PropertyDirectionDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DrawGrid.
        /// </summary>
        internal static string PropertyDrawGrid {
            get {
                return ResourceManager.GetString("PropertyDrawGrid", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Whether to draw grid lines behind chart content or not (default:False).
        /// </summary>
        internal static string PropertyDrawGridDescription {
            get {
                return ResourceManager.GetString("PropertyDrawGridDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EmbeddedImages.
        /// </summary>
        internal static string PropertyEmbeddedImages {
            get {
                return ResourceManager.GetString("PropertyEmbeddedImages", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Images embedded inside of the report.
        /// </summary>
        internal static string PropertyEmbeddedImagesDescription {
            get {
                return ResourceManager.GetString("PropertyEmbeddedImagesDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Style Sheets embedded inside of the report.
        /// </summary>
        internal static string PropertyEmbeddedStyleSheetsDescription {
            get {
                return ResourceManager.GetString("PropertyEmbeddedStyleSheetsDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EndPoint.
        /// </summary>
        internal static string PropertyEndPoint {
            get {
                return ResourceManager.GetString("PropertyEndPoint", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Where in the sort order to stop if Column = TopCount or Row = TopCount.
        /// </summary>
        internal static string PropertyEndPointDescription {
            get {
                return ResourceManager.GetString("PropertyEndPointDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FillPage.
        /// </summary>
        internal static string PropertyFillPage {
            get {
                return ResourceManager.GetString("PropertyFillPage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to If true, the table stretches to fill the whole page. Otherwise, it stretches to fill all its columns..
        /// </summary>
        internal static string PropertyFillPageDescription {
            get {
                return ResourceManager.GetString("PropertyFillPageDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FilterExpression.
        /// </summary>
        internal static string PropertyFilterExpression {
            get {
                return ResourceManager.GetString("PropertyFilterExpression", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FilterOperator.
        /// </summary>
        internal static string PropertyFilterOperator {
            get {
                return ResourceManager.GetString("PropertyFilterOperator", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Filters.
        /// </summary>
        internal static string PropertyFilters {
            get {
                return ResourceManager.GetString("PropertyFilters", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A filter expression applied to data. When rendering, only the portions of data that pass all filters are used.
        /// </summary>
        internal static string PropertyFiltersDescription {
            get {
                return ResourceManager.GetString("PropertyFiltersDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FilterValues.
        /// </summary>
        internal static string PropertyFilterValues {
            get {
                return ResourceManager.GetString("PropertyFilterValues", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Font.
        /// </summary>
        internal static string PropertyFont {
            get {
                return ResourceManager.GetString("PropertyFont", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Indicates the font of the report element.
        /// </summary>
        internal static string PropertyFontDescription {
            get {
                return ResourceManager.GetString("PropertyFontDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Footer.
        /// </summary>
        internal static string PropertyFooter {
            get {
                return ResourceManager.GetString("PropertyFooter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The footer of the report region.
        /// </summary>
        internal static string PropertyFooterDescription {
            get {
                return ResourceManager.GetString("PropertyFooterDescription", resourceCulture);
            }
        }
    }
}
