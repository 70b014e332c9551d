namespace GrapeCity.QuaveRen.Design.Resources {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class BandedListSmartPanel {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal BandedListSmartPanel() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.BandedListSmartPanel", typeof(BandedListSmartPanel).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string BandedListSmartPanelDataOutputPageTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelDataOutputPageTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelDataOutputSubtitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelDataOutputSubtitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelDataOutputTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelDataOutputTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelFiltersPageTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelFiltersPageTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelFiltersSubtitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelFiltersSubtitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelFiltersTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelFiltersTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelGeneralPageTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelGeneralSubtitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelGeneralSubtitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelGeneralTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelGeneralTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelGroupsDataOutputPageTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelGroupsDataOutputPageTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelGroupsFiltersPageTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelGroupsFiltersPageTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelGroupsGeneralPageTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelGroupsGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelGroupsLayoutPageTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelGroupsLayoutPageTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelGroupsPageTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelGroupsPageTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelGroupsSortingPageTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelGroupsSortingPageTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelGroupsSubtitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelGroupsSubtitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelGroupsTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelGroupsTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelGroupsVisibilityPageTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelGroupsVisibilityPageTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelHomePageTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelHomePageTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelNavigationPageTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelNavigationPageTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelNavigationSubtitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelNavigationSubtitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelNavigationTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelNavigationTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelVisibilityPageTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelVisibilityPageTitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelVisibilitySubtitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelVisibilitySubtitle", resourceCulture);
            }
        }
        
        internal static string BandedListSmartPanelVisibilityTitle {
            get {
                return ResourceManager.GetString("BandedListSmartPanelVisibilityTitle", resourceCulture);
            }
        }
        
        internal static string ConsumeWhiteSpace {
            get {
                return ResourceManager.GetString("ConsumeWhiteSpace", resourceCulture);
            }
        }
        
        internal static string FitBandedListOnSinglePage {
            get {
                return ResourceManager.GetString("FitBandedListOnSinglePage", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap General_16 {
            get {
                object obj = ResourceManager.GetObject("General_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap General_32 {
            get {
                object obj = ResourceManager.GetObject("General_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Groups_16 {
            get {
                object obj = ResourceManager.GetObject("Groups_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Groups_32 {
            get {
                object obj = ResourceManager.GetObject("Groups_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Groups_Visibility_16 {
            get {
                object obj = ResourceManager.GetObject("Groups_Visibility_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string IncludeGroupFooterBand {
            get {
                return ResourceManager.GetString("IncludeGroupFooterBand", resourceCulture);
            }
        }
        
        internal static string IncludeGroupHeaderBand {
            get {
                return ResourceManager.GetString("IncludeGroupHeaderBand", resourceCulture);
            }
        }
        
        internal static string InsertPageBreakAfterBandedList {
            get {
                return ResourceManager.GetString("InsertPageBreakAfterBandedList", resourceCulture);
            }
        }
        
        internal static string InsertPageBreakBeforeBandedList {
            get {
                return ResourceManager.GetString("InsertPageBreakBeforeBandedList", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Navigation_16 {
            get {
                object obj = ResourceManager.GetObject("Navigation_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Navigation_32 {
            get {
                object obj = ResourceManager.GetObject("Navigation_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string PreventOrphanedFooter {
            get {
                return ResourceManager.GetString("PreventOrphanedFooter", resourceCulture);
            }
        }
        
        internal static string PreventOrphanedHeader {
            get {
                return ResourceManager.GetString("PreventOrphanedHeader", resourceCulture);
            }
        }
        
        internal static string PrintAtBottomFooter {
            get {
                return ResourceManager.GetString("PrintAtBottomFooter", resourceCulture);
            }
        }
        
        internal static string RepeatFooterBand {
            get {
                return ResourceManager.GetString("RepeatFooterBand", resourceCulture);
            }
        }
        
        internal static string RepeatGroupFooterBand {
            get {
                return ResourceManager.GetString("RepeatGroupFooterBand", resourceCulture);
            }
        }
        
        internal static string RepeatGroupHeaderBand {
            get {
                return ResourceManager.GetString("RepeatGroupHeaderBand", resourceCulture);
            }
        }
        
        internal static string RepeatHeaderBand {
            get {
                return ResourceManager.GetString("RepeatHeaderBand", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Visibility_16 {
            get {
                object obj = ResourceManager.GetObject("Visibility_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Visibility_32 {
            get {
                object obj = ResourceManager.GetObject("Visibility_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}

namespace GrapeCity.QuaveRen.Design.Resources {
    
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class BarcodeSmartPanel {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal BarcodeSmartPanel() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.BarcodeSmartPanel", typeof(BarcodeSmartPanel).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static global::System.Drawing.Bitmap Appearance_16 {
            get {
                object obj = ResourceManager.GetObject("Appearance_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Appearance_32 {
            get {
                object obj = ResourceManager.GetObject("Appearance_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string AutosizeLabel {
            get {
                return ResourceManager.GetString("AutosizeLabel", resourceCulture);
            }
        }
        
        internal static string BarcodeAppearancePageTitle {
            get {
                return ResourceManager.GetString("BarcodeAppearancePageTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeAppearanceTitle {
            get {
                return ResourceManager.GetString("BarcodeAppearanceTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeFontPageTitle {
            get {
                return ResourceManager.GetString("BarcodeFontPageTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeFontTitle {
            get {
                return ResourceManager.GetString("BarcodeFontTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeGeneralPageTitle {
            get {
                return ResourceManager.GetString("BarcodeGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeGeneralTitle {
            get {
                return ResourceManager.GetString("BarcodeGeneralTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelAppearancePageTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelAppearancePageTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelAppearanceSubTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelAppearanceSubTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelAppearanceTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelAppearanceTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelDataOutputPageTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelDataOutputPageTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelDataOutputSubTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelDataOutputSubTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelDataOutputTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelDataOutputTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelFormatPageTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelFormatPageTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelFormatSubTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelFormatSubTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelFormatTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelFormatTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelGeneralPageTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelGeneralPageTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelGeneralSubTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelGeneralSubTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelGeneralTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelGeneralTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelHomePageTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelHomePageTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelNavigationPageTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelNavigationPageTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelNavigationSubTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelNavigationSubTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelNavigationTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelNavigationTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelSettingsPageTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelSettingsPageTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelSettingsSubTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelSettingsSubTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelSettingsTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelSettingsTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelSymbologyPageTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelSymbologyPageTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelSymbologySubTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelSymbologySubTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelSymbologyTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelSymbologyTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelVisibilityPageTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelVisibilityPageTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelVisibilitySubTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelVisibilitySubTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSmartPanelVisibilityTitle {
            get {
                return ResourceManager.GetString("BarcodeSmartPanelVisibilityTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSymbologyPageTitle {
            get {
                return ResourceManager.GetString("BarcodeSymbologyPageTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeSymbologyTitle {
            get {
                return ResourceManager.GetString("BarcodeSymbologyTitle", resourceCulture);
            }
        }
        
        internal static string BarcodeValue {
            get {
                return ResourceManager.GetString("BarcodeValue", resourceCulture);
            }
        }
        
        internal static string BarHeight {
            get {
                return ResourceManager.GetString("BarHeight", resourceCulture);
            }
        }
        
        internal static string BarWidthLabel {
            get {
                return ResourceManager.GetString("BarWidthLabel", resourceCulture);
            }
        }
        
        internal static string Caption {
            get {
                return ResourceManager.GetString("Caption", resourceCulture);
            }
        }
        
        internal static string CaptionGrouping {
            get {
                return ResourceManager.GetString("CaptionGrouping", resourceCulture);
            }
        }
        
        internal static string CaptionGroupingLabel {
            get {
                return ResourceManager.GetString("CaptionGroupingLabel", resourceCulture);
            }
        }
        
        internal static string CaptionLabel {
            get {
                return ResourceManager.GetString("CaptionLabel", resourceCulture);
            }
        }
        
        internal static string CaptionLocation {
            get {
                return ResourceManager.GetString("CaptionLocation", resourceCulture);
            }
        }
        
        internal static string Checksum {
            get {
                return ResourceManager.GetString("Checksum", resourceCulture);
            }
        }
        
        internal static string ChecksumLabel {
            get {
                return ResourceManager.GetString("ChecksumLabel", resourceCulture);
            }
        }
        
        internal static string Code49Options {
            get {
                return ResourceManager.GetString("Code49Options", resourceCulture);
            }
        }
        
        internal static string Code49OptionsGrouping {
            get {
                return ResourceManager.GetString("Code49OptionsGrouping", resourceCulture);
            }
        }
        
        internal static string Code49OptionsGroupNumber {
            get {
                return ResourceManager.GetString("Code49OptionsGroupNumber", resourceCulture);
            }
        }
        
        internal static string ComputeChecksum {
            get {
                return ResourceManager.GetString("ComputeChecksum", resourceCulture);
            }
        }
        
        internal static string DataMatrixOptions {
            get {
                return ResourceManager.GetString("DataMatrixOptions", resourceCulture);
            }
        }
        
        internal static string DataMatrixOptionsEcc000_140SymbolSize {
            get {
                return ResourceManager.GetString("DataMatrixOptionsEcc000_140SymbolSize", resourceCulture);
            }
        }
        
        internal static string DataMatrixOptionsEcc200EncodingMode {
            get {
                return ResourceManager.GetString("DataMatrixOptionsEcc200EncodingMode", resourceCulture);
            }
        }
        
        internal static string DataMatrixOptionsEcc200SymbolSize {
            get {
                return ResourceManager.GetString("DataMatrixOptionsEcc200SymbolSize", resourceCulture);
            }
        }
        
        internal static string DataMatrixOptionsEccMode {
            get {
                return ResourceManager.GetString("DataMatrixOptionsEccMode", resourceCulture);
            }
        }
        
        internal static string DataMatrixOptionsEncoding {
            get {
                return ResourceManager.GetString("DataMatrixOptionsEncoding", resourceCulture);
            }
        }
        
        internal static string DataMatrixOptionsFileIdentifier {
            get {
                return ResourceManager.GetString("DataMatrixOptionsFileIdentifier", resourceCulture);
            }
        }
        
        internal static string DataMatrixOptionsStructuredAppend {
            get {
                return ResourceManager.GetString("DataMatrixOptionsStructuredAppend", resourceCulture);
            }
        }
        
        internal static string DataMatrixOptionsStructureNumber {
            get {
                return ResourceManager.GetString("DataMatrixOptionsStructureNumber", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap DataOutput_16 {
            get {
                object obj = ResourceManager.GetObject("DataOutput_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap DataOutput_32 {
            get {
                object obj = ResourceManager.GetObject("DataOutput_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string DisplayChecksum {
            get {
                return ResourceManager.GetString("DisplayChecksum", resourceCulture);
            }
        }
        
        internal static string Ean128Fnc1Options {
            get {
                return ResourceManager.GetString("Ean128Fnc1Options", resourceCulture);
            }
        }
        
        internal static string Ean128Fnc1OptionsBarAdjust {
            get {
                return ResourceManager.GetString("Ean128Fnc1OptionsBarAdjust", resourceCulture);
            }
        }
        
        internal static string Ean128Fnc1OptionsModuleSize {
            get {
                return ResourceManager.GetString("Ean128Fnc1OptionsModuleSize", resourceCulture);
            }
        }
        
        internal static string EanSupplementOptions {
            get {
                return ResourceManager.GetString("EanSupplementOptions", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Font_16 {
            get {
                object obj = ResourceManager.GetObject("Font_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Font_32 {
            get {
                object obj = ResourceManager.GetObject("Font_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ForeColorLable {
            get {
                return ResourceManager.GetString("ForeColorLable", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Format_16 {
            get {
                object obj = ResourceManager.GetObject("Format_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Format_32 {
            get {
                object obj = ResourceManager.GetObject("Format_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap General_16 {
            get {
                object obj = ResourceManager.GetObject("General_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap General_32 {
            get {
                object obj = ResourceManager.GetObject("General_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string GS1CompositeOptions {
            get {
                return ResourceManager.GetString("GS1CompositeOptions", resourceCulture);
            }
        }
        
        internal static string GS1CompositeOptionsType {
            get {
                return ResourceManager.GetString("GS1CompositeOptionsType", resourceCulture);
            }
        }
        
        internal static string GS1CompositeOptionsValue {
            get {
                return ResourceManager.GetString("GS1CompositeOptionsValue", resourceCulture);
            }
        }
        
        internal static string GS1QRCodeOptions {
            get {
                return ResourceManager.GetString("GS1QRCodeOptions", resourceCulture);
            }
        }
        
        internal static string InvalidBarcodeText {
            get {
                return ResourceManager.GetString("InvalidBarcodeText", resourceCulture);
            }
        }
        
        internal static string LocationLabel {
            get {
                return ResourceManager.GetString("LocationLabel", resourceCulture);
            }
        }
        
        internal static string MaxiCodeOptions {
            get {
                return ResourceManager.GetString("MaxiCodeOptions", resourceCulture);
            }
        }
        
        internal static string MaxiCodeOptionsMode {
            get {
                return ResourceManager.GetString("MaxiCodeOptionsMode", resourceCulture);
            }
        }
        
        internal static string MicroPDF417Options {
            get {
                return ResourceManager.GetString("MicroPDF417Options", resourceCulture);
            }
        }
        
        internal static string MicroPDF417OptionsCompactionMode {
            get {
                return ResourceManager.GetString("MicroPDF417OptionsCompactionMode", resourceCulture);
            }
        }
        
        internal static string MicroPDF417OptionsFileID {
            get {
                return ResourceManager.GetString("MicroPDF417OptionsFileID", resourceCulture);
            }
        }
        
        internal static string MicroPDF417OptionsSegmentCount {
            get {
                return ResourceManager.GetString("MicroPDF417OptionsSegmentCount", resourceCulture);
            }
        }
        
        internal static string MicroPDF417OptionsSegmentIndex {
            get {
                return ResourceManager.GetString("MicroPDF417OptionsSegmentIndex", resourceCulture);
            }
        }
        
        internal static string MicroPDF417OptionsVersion {
            get {
                return ResourceManager.GetString("MicroPDF417OptionsVersion", resourceCulture);
            }
        }
        
        internal static string MicroQRCodeOptions {
            get {
                return ResourceManager.GetString("MicroQRCodeOptions", resourceCulture);
            }
        }
        
        internal static string NarrowBarWidth {
            get {
                return ResourceManager.GetString("NarrowBarWidth", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Navigation_16 {
            get {
                object obj = ResourceManager.GetObject("Navigation_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Navigation_32 {
            get {
                object obj = ResourceManager.GetObject("Navigation_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string NWRatio {
            get {
                return ResourceManager.GetString("NWRatio", resourceCulture);
            }
        }
        
        internal static string Pdf417Options {
            get {
                return ResourceManager.GetString("Pdf417Options", resourceCulture);
            }
        }
        
        internal static string Pdf417OptionsColumns {
            get {
                return ResourceManager.GetString("Pdf417OptionsColumns", resourceCulture);
            }
        }
        
        internal static string Pdf417OptionsCompactionMode {
            get {
                return ResourceManager.GetString("Pdf417OptionsCompactionMode", resourceCulture);
            }
        }
        
        internal static string Pdf417OptionsErrorCorrectionLevel {
            get {
                return ResourceManager.GetString("Pdf417OptionsErrorCorrectionLevel", resourceCulture);
            }
        }
        
        internal static string Pdf417OptionsRows {
            get {
                return ResourceManager.GetString("Pdf417OptionsRows", resourceCulture);
            }
        }
        
        internal static string Pdf417OptionsType {
            get {
                return ResourceManager.GetString("Pdf417OptionsType", resourceCulture);
            }
        }
        
        internal static string QRCodeOptions {
            get {
                return ResourceManager.GetString("QRCodeOptions", resourceCulture);
            }
        }
        
        internal static string QRCodeOptionsConnection {
            get {
                return ResourceManager.GetString("QRCodeOptionsConnection", resourceCulture);
            }
        }
        
        internal static string QRCodeOptionsConnectionNumber {
            get {
                return ResourceManager.GetString("QRCodeOptionsConnectionNumber", resourceCulture);
            }
        }
        
        internal static string QRCodeOptionsEncoding {
            get {
                return ResourceManager.GetString("QRCodeOptionsEncoding", resourceCulture);
            }
        }
        
        internal static string QRCodeOptionsErrorLevel {
            get {
                return ResourceManager.GetString("QRCodeOptionsErrorLevel", resourceCulture);
            }
        }
        
        internal static string QRCodeOptionsMask {
            get {
                return ResourceManager.GetString("QRCodeOptionsMask", resourceCulture);
            }
        }
        
        internal static string QRCodeOptionsModel {
            get {
                return ResourceManager.GetString("QRCodeOptionsModel", resourceCulture);
            }
        }
        
        internal static string QRCodeOptionsVersion {
            get {
                return ResourceManager.GetString("QRCodeOptionsVersion", resourceCulture);
            }
        }
        
        internal static string QuietZone {
            get {
                return ResourceManager.GetString("QuietZone", resourceCulture);
            }
        }
        
        internal static string QuietZoneBottom {
            get {
                return ResourceManager.GetString("QuietZoneBottom", resourceCulture);
            }
        }
        
        internal static string QuietZoneLeft {
            get {
                return ResourceManager.GetString("QuietZoneLeft", resourceCulture);
            }
        }
        
        internal static string QuietZoneRight {
            get {
                return ResourceManager.GetString("QuietZoneRight", resourceCulture);
            }
        }
        
        internal static string QuietZoneTop {
            get {
                return ResourceManager.GetString("QuietZoneTop", resourceCulture);
            }
        }
        
        internal static string Resolution {
            get {
                return ResourceManager.GetString("Resolution", resourceCulture);
            }
        }
        
        internal static string Rotation {
            get {
                return ResourceManager.GetString("Rotation", resourceCulture);
            }
        }
        
        internal static string RotationLabel {
            get {
                return ResourceManager.GetString("RotationLabel", resourceCulture);
            }
        }
        
        internal static string RssExpandedStackedOptions {
            get {
                return ResourceManager.GetString("RssExpandedStackedOptions", resourceCulture);
            }
        }
        
        internal static string RssExpandedStackedOptionsRowCount {
            get {
                return ResourceManager.GetString("RssExpandedStackedOptionsRowCount", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Settings_16 {
            get {
                object obj = ResourceManager.GetObject("Settings_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Settings_32 {
            get {
                object obj = ResourceManager.GetObject("Settings_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string StyleLabel {
            get {
                return ResourceManager.GetString("StyleLabel", resourceCulture);
            }
        }
        
        internal static string SupplementBarHeight {
            get {
                return ResourceManager.GetString("SupplementBarHeight", resourceCulture);
            }
        }
        
        internal static string SupplementCaptionLocation {
            get {
                return ResourceManager.GetString("SupplementCaptionLocation", resourceCulture);
            }
        }
        
        internal static string SupplementDataField {
            get {
                return ResourceManager.GetString("SupplementDataField", resourceCulture);
            }
        }
        
        internal static string SupplementSpacing {
            get {
                return ResourceManager.GetString("SupplementSpacing", resourceCulture);
            }
        }
        
        internal static string SupplementValue {
            get {
                return ResourceManager.GetString("SupplementValue", resourceCulture);
            }
        }
        
        internal static string Symbology {
            get {
                return ResourceManager.GetString("Symbology", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Symbology_16 {
            get {
                object obj = ResourceManager.GetObject("Symbology_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Symbology_32 {
            get {
                object obj = ResourceManager.GetObject("Symbology_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string TextAlignment {
            get {
                return ResourceManager.GetString("TextAlignment", resourceCulture);
            }
        }
        
        internal static string TextAlignmentLabel {
            get {
                return ResourceManager.GetString("TextAlignmentLabel", resourceCulture);
            }
        }
        
        internal static string TextLabel {
            get {
                return ResourceManager.GetString("TextLabel", resourceCulture);
            }
        }
        
        internal static string UpcSupplementOptions {
            get {
                return ResourceManager.GetString("UpcSupplementOptions", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Visibility_16 {
            get {
                object obj = ResourceManager.GetObject("Visibility_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Visibility_32 {
            get {
                object obj = ResourceManager.GetObject("Visibility_32", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
