/*
 * Maps a fixed set of enum keys to localized strings. GetString turns a ResourceKey into its
 * member name and looks that name up, for the current UI culture, in the resource manager exposed
 * by Export.Image.Resources. The numeric values of the enum play no part in the lookup.
 */
namespace GrapeCity.QuaveRen.Export.Image.Page.AssemblyResources
{
    internal class Resources
    {
        /// <summary>
        /// Evaluated on each access, so it always delegates to the shared Export.Image.Resources
        /// manager instead of holding its own.
        /// </summary>
        internal static global::System.Resources.ResourceManager StringsManager => Export.Image.Resources.ResourceManager;

        /// <summary>
        /// The private constructor blocks instances, so only the static members are used.
        /// </summary>
        private Resources()
        {
        }

        public static string GetString(ResourceKey key)
        {
            // For example, Image_DpiX gives "Image_DpiX", while an undefined cast value such as
            // (ResourceKey)99 gives "99".
            var resourceName = key.ToString();
            // ResourceManager.GetString returns null when no resource carries that name.
            return StringsManager.GetString(resourceName, global::System.Globalization.CultureInfo.CurrentUICulture);
        }
    }

    /// <summary>
    /// Renaming a member changes the name that is looked up, so member names must match the
    /// resource entry names.
    /// </summary>
    internal enum ResourceKey
    {
        Image_ColorDepth = 0,
        Image_Pagination = 1,
        Image_ImageType = 2,
        Image_MarginLeft = 3,
        Image_MarginTop = 4,
        Image_MarginRight = 5,
        Image_MarginBottom = 6,
        Image_DpiX = 7,
        Image_DpiY = 8,
        Image_Compression = 9,
        Image_Dither = 10,
        Image_Quality = 11,
        Image_StartPage = 12,
        Image_EndPage = 13,
        Image_PageHeight = 14,
        Image_PageWidth = 15,
        Image_WatermarkTitle = 16,
        Image_WatermarkAngle = 17,
        Image_WatermarkFont = 18,
        Image_WatermarkFontSize = 19,
        Image_WatermarkFontStyle = 20,
        Image_WatermarkColor = 21,
        Image_LayoutMode = 22,
        Image_SizeToFit = 23,
        NoPagesMessage = 24,
        PageCannotBeObtainedMessage = 25,
        ColorDepthName = 26,
        PaginationName = 27,
        ImageTypeName = 28,
        MarginLeftName = 29,
        MarginTopName = 30,
        MarginRightName = 31,
        MarginBottomName = 32,
        DpiXName = 33,
        DpiYName = 34,
        CompressionName = 35,
        DitherName = 36,
        QualityName = 37,
        StartPageName = 38,
        EndPageName = 39,
        PageHeightName = 40,
        PageWidthName = 41,
        WatermarkTitleName = 42,
        WatermarkAngleName = 43,
        WatermarkFontName = 44,
        WatermarkFontSize = 45,
        WatermarkFontStyle = 46,
        WatermarkColorName = 47,
        PrintLayoutModeName = 48,
        SizeToFitName = 49,
        Watermark = 50,
    }
}
