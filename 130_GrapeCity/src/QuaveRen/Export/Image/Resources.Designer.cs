namespace GrapeCity.QuaveRen.Export.Image {
    /// <summary>
    ///   Provides strongly-typed access to localized resource strings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Export.Image.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ArgumentCannotBeEmpty {
            get {
                return ResourceManager.GetString("ArgumentCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string BadRelativePath {
            get {
                return ResourceManager.GetString("BadRelativePath", resourceCulture);
            }
        }
        
        internal static string BigTiffExceptionMessage {
            get {
                return ResourceManager.GetString("BigTiffExceptionMessage", resourceCulture);
            }
        }
        
        internal static string Category_TiffExport_CompressionScheme {
            get {
                return ResourceManager.GetString("Category_TiffExport_CompressionScheme", resourceCulture);
            }
        }
        
        internal static string Category_TiffExport_Dither {
            get {
                return ResourceManager.GetString("Category_TiffExport_Dither", resourceCulture);
            }
        }
        
        internal static string Category_TiffExport_DpiX {
            get {
                return ResourceManager.GetString("Category_TiffExport_DpiX", resourceCulture);
            }
        }
        
        internal static string Category_TiffExport_DpiY {
            get {
                return ResourceManager.GetString("Category_TiffExport_DpiY", resourceCulture);
            }
        }
        
        internal static string ColorDepthName {
            get {
                return ResourceManager.GetString("ColorDepthName", resourceCulture);
            }
        }
        
        internal static string Compression_Ccitt3 {
            get {
                return ResourceManager.GetString("Compression_Ccitt3", resourceCulture);
            }
        }
        
        internal static string Compression_Lzw {
            get {
                return ResourceManager.GetString("Compression_Lzw", resourceCulture);
            }
        }
        
        internal static string Compression_None {
            get {
                return ResourceManager.GetString("Compression_None", resourceCulture);
            }
        }
        
        internal static string Compression_Rle {
            get {
                return ResourceManager.GetString("Compression_Rle", resourceCulture);
            }
        }
        
        internal static string CompressionName {
            get {
                return ResourceManager.GetString("CompressionName", resourceCulture);
            }
        }
        
        internal static string Create_Bitmap_Exception {
            get {
                return ResourceManager.GetString("Create_Bitmap_Exception", resourceCulture);
            }
        }
        
        internal static string DataVisualizerResourceNotFound {
            get {
                return ResourceManager.GetString("DataVisualizerResourceNotFound", resourceCulture);
            }
        }
        
        internal static string Description_TiffExport {
            get {
                return ResourceManager.GetString("Description_TiffExport", resourceCulture);
            }
        }
        
        internal static string Description_TiffExport_CompressionScheme {
            get {
                return ResourceManager.GetString("Description_TiffExport_CompressionScheme", resourceCulture);
            }
        }
        
        internal static string Description_TiffExport_Dither {
            get {
                return ResourceManager.GetString("Description_TiffExport_Dither", resourceCulture);
            }
        }
        
        internal static string Description_TiffExport_DpiX {
            get {
                return ResourceManager.GetString("Description_TiffExport_DpiX", resourceCulture);
            }
        }
        
        internal static string Description_TiffExport_DpiY {
            get {
                return ResourceManager.GetString("Description_TiffExport_DpiY", resourceCulture);
            }
        }
        
        internal static string Description_TiffExport_Pagination {
            get {
                return ResourceManager.GetString("Description_TiffExport_Pagination", resourceCulture);
            }
        }
        
        internal static string DitherName {
            get {
                return ResourceManager.GetString("DitherName", resourceCulture);
            }
        }
        
        internal static string DpiXName {
            get {
                return ResourceManager.GetString("DpiXName", resourceCulture);
            }
        }
        
        internal static string DpiYName {
            get {
                return ResourceManager.GetString("DpiYName", resourceCulture);
            }
        }
        
        internal static string Draw_Bitmap_Exception {
            get {
                return ResourceManager.GetString("Draw_Bitmap_Exception", resourceCulture);
            }
        }
        
        internal static string EndPageName {
            get {
                return ResourceManager.GetString("EndPageName", resourceCulture);
            }
        }
        
        internal static string ErrorPreparingDocument {
            get {
                return ResourceManager.GetString("ErrorPreparingDocument", resourceCulture);
            }
        }
        
        internal static string False {
            get {
                return ResourceManager.GetString("False", resourceCulture);
            }
        }
        
        internal static string Image_ColorDepth {
            get {
                return ResourceManager.GetString("Image_ColorDepth", resourceCulture);
            }
        }
        
        internal static string Image_Compression {
            get {
                return ResourceManager.GetString("Image_Compression", resourceCulture);
            }
        }
        
        internal static string Image_Dither {
            get {
                return ResourceManager.GetString("Image_Dither", resourceCulture);
            }
        }
        
        internal static string Image_DpiX {
            get {
                return ResourceManager.GetString("Image_DpiX", resourceCulture);
            }
        }
        
        internal static string Image_DpiY {
            get {
                return ResourceManager.GetString("Image_DpiY", resourceCulture);
            }
        }
        
        internal static string Image_EndPage {
            get {
                return ResourceManager.GetString("Image_EndPage", resourceCulture);
            }
        }
        
        internal static string Image_ImageType {
            get {
                return ResourceManager.GetString("Image_ImageType", resourceCulture);
            }
        }
        
        internal static string Image_LayoutMode {
            get {
                return ResourceManager.GetString("Image_LayoutMode", resourceCulture);
            }
        }
        
        internal static string Image_PageHeight {
            get {
                return ResourceManager.GetString("Image_PageHeight", resourceCulture);
            }
        }
        
        internal static string Image_PageWidth {
            get {
                return ResourceManager.GetString("Image_PageWidth", resourceCulture);
            }
        }
        
        internal static string Image_Pagination {
            get {
                return ResourceManager.GetString("Image_Pagination", resourceCulture);
            }
        }
        
        internal static string Image_Quality {
            get {
                return ResourceManager.GetString("Image_Quality", resourceCulture);
            }
        }
        
        internal static string Image_SizeToFit {
            get {
                return ResourceManager.GetString("Image_SizeToFit", resourceCulture);
            }
        }
        
        internal static string Image_StartPage {
            get {
                return ResourceManager.GetString("Image_StartPage", resourceCulture);
            }
        }
        
        internal static string Image_WatermarkAngle {
            get {
                return ResourceManager.GetString("Image_WatermarkAngle", resourceCulture);
            }
        }
        
        internal static string Image_WatermarkColor {
            get {
                return ResourceManager.GetString("Image_WatermarkColor", resourceCulture);
            }
        }
        
        internal static string Image_WatermarkFont {
            get {
                return ResourceManager.GetString("Image_WatermarkFont", resourceCulture);
            }
        }
        
        internal static string Image_WatermarkFontSize {
            get {
                return ResourceManager.GetString("Image_WatermarkFontSize", resourceCulture);
            }
        }
        
        internal static string Image_WatermarkFontStyle {
            get {
                return ResourceManager.GetString("Image_WatermarkFontStyle", resourceCulture);
            }
        }
        
        internal static string Image_WatermarkTitle {
            get {
                return ResourceManager.GetString("Image_WatermarkTitle", resourceCulture);
            }
        }
        
        internal static string ImageType_BMP {
            get {
                return ResourceManager.GetString("ImageType_BMP", resourceCulture);
            }
        }
        
        internal static string ImageType_EMF {
            get {
                return ResourceManager.GetString("ImageType_EMF", resourceCulture);
            }
        }
        
        internal static string ImageType_GIF {
            get {
                return ResourceManager.GetString("ImageType_GIF", resourceCulture);
            }
        }
        
        internal static string ImageType_JPEG {
            get {
                return ResourceManager.GetString("ImageType_JPEG", resourceCulture);
            }
        }
        
        internal static string ImageType_PNG {
            get {
                return ResourceManager.GetString("ImageType_PNG", resourceCulture);
            }
        }
        
        internal static string ImageType_TIFF {
            get {
                return ResourceManager.GetString("ImageType_TIFF", resourceCulture);
            }
        }
        
        internal static string ImageType_XML {
            get {
                return ResourceManager.GetString("ImageType_XML", resourceCulture);
            }
        }
        
        internal static string ImageTypeName {
            get {
                return ResourceManager.GetString("ImageTypeName", resourceCulture);
            }
        }
        
        internal static string Invalid_Resolution_Value_Exception {
            get {
                return ResourceManager.GetString("Invalid_Resolution_Value_Exception", resourceCulture);
            }
        }
        
        internal static string LastPageLessStartPage {
            get {
                return ResourceManager.GetString("LastPageLessStartPage", resourceCulture);
            }
        }
        
        internal static string NoPages {
            get {
                return ResourceManager.GetString("NoPages", resourceCulture);
            }
        }
        
        internal static string NoPagesMessage {
            get {
                return ResourceManager.GetString("NoPagesMessage", resourceCulture);
            }
        }
        
        internal static string PageCannotBeObtainedMessage {
            get {
                return ResourceManager.GetString("PageCannotBeObtainedMessage", resourceCulture);
            }
        }
        
        internal static string PageHeightName {
            get {
                return ResourceManager.GetString("PageHeightName", resourceCulture);
            }
        }
        
        internal static string PageWidthName {
            get {
                return ResourceManager.GetString("PageWidthName", resourceCulture);
            }
        }
        
        internal static string PaginationName {
            get {
                return ResourceManager.GetString("PaginationName", resourceCulture);
            }
        }
        
        internal static string PrintLayoutMode_BookletMode {
            get {
                return ResourceManager.GetString("PrintLayoutMode_BookletMode", resourceCulture);
            }
        }
        
        internal static string PrintLayoutMode_EightLogicalPagesOnSinglePhysicalPage {
            get {
                return ResourceManager.GetString("PrintLayoutMode_EightLogicalPagesOnSinglePhysicalPage", resourceCulture);
            }
        }
        
        internal static string PrintLayoutMode_FourLogicalPagesOnSinglePhysicalPage {
            get {
                return ResourceManager.GetString("PrintLayoutMode_FourLogicalPagesOnSinglePhysicalPage", resourceCulture);
            }
        }
        
        internal static string PrintLayoutMode_OneLogicalPageOnSinglePhysicalPage {
            get {
                return ResourceManager.GetString("PrintLayoutMode_OneLogicalPageOnSinglePhysicalPage", resourceCulture);
            }
        }
        
        internal static string PrintLayoutMode_TwoLogicalPagesOnSinglePhysicalPage {
            get {
                return ResourceManager.GetString("PrintLayoutMode_TwoLogicalPagesOnSinglePhysicalPage", resourceCulture);
            }
        }
        
        internal static string PrintLayoutModeName {
            get {
                return ResourceManager.GetString("PrintLayoutModeName", resourceCulture);
            }
        }
        
        internal static string QualityName {
            get {
                return ResourceManager.GetString("QualityName", resourceCulture);
            }
        }
        
        internal static string SizeToFitName {
            get {
                return ResourceManager.GetString("SizeToFitName", resourceCulture);
            }
        }
        
        internal static string StartPageName {
            get {
                return ResourceManager.GetString("StartPageName", resourceCulture);
            }
        }
        
        internal static string StartPageOverEndPage {
            get {
                return ResourceManager.GetString("StartPageOverEndPage", resourceCulture);
            }
        }
        
        internal static string True {
            get {
                return ResourceManager.GetString("True", resourceCulture);
            }
        }
        
        internal static string WatermarkAngleName {
            get {
                return ResourceManager.GetString("WatermarkAngleName", resourceCulture);
            }
        }
        
        internal static string WatermarkColorName {
            get {
                return ResourceManager.GetString("WatermarkColorName", resourceCulture);
            }
        }
        
        internal static string WatermarkFontName {
            get {
                return ResourceManager.GetString("WatermarkFontName", resourceCulture);
            }
        }
        
        internal static string WatermarkFontSize {
            get {
                return ResourceManager.GetString("WatermarkFontSize", resourceCulture);
            }
        }
        
        internal static string WatermarkFontStyle {
            get {
                return ResourceManager.GetString("WatermarkFontStyle", resourceCulture);
            }
        }
        
        internal static string WatermarkTitleName {
            get {
                return ResourceManager.GetString("WatermarkTitleName", resourceCulture);
            }
        }
    }
}
