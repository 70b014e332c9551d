/*
 * Plain mutable data holders describing a theme: a palette of named colors, major and minor fonts,
 * named images and key/value constants. They have no behavior, defaults or validation, so any
 * property may be null until a caller sets it.
 */
namespace GrapeCity.QuaveRen.Aspnet.Designer.Services
{
    public sealed class Theme
    {
        public ThemeColors Colors { get; set; }
        public ThemeFonts Fonts { get; set; }
        /// <summary>
        /// Nothing here enforces unique image names or constant keys, or requires the arrays to be
        /// non-null.
        /// </summary>
        public ThemeImage[] Images { get; set; }
        public ThemeConstant[] Constants { get; set; }
    }

    public sealed class ThemeColors
    {
        public string Dark1 { get; set; }
        public string Dark2 { get; set; }
        public string Light1 { get; set; }
        public string Light2 { get; set; }
        public string Accent1 { get; set; }
        public string Accent2 { get; set; }
        public string Accent3 { get; set; }
        public string Accent4 { get; set; }
        public string Accent5 { get; set; }
        public string Accent6 { get; set; }
        public string Hyperlink { get; set; }
        public string HyperlinkFollowed { get; set; }
    }

    public sealed class ThemeFonts
    {
        public ThemeFont MajorFont { get; set; }
        public ThemeFont MinorFont { get; set; }
    }

    public sealed class ThemeFont
    {
        public string Family { get; set; }
        public string Style { get; set; }
        /// <summary>
        /// Size and Weight are held as strings and are not parsed or checked here.
        /// </summary>
        public string Size { get; set; }
        public string Weight { get; set; }
    }

    public sealed class ThemeImage
    {
        public string Name { get; set; }
        public string MIMEType { get; set; }
        /// <summary>
        /// The image content itself is kept as a string next to its MIME type.
        /// </summary>
        public string ImageData { get; set; }
    }

    public sealed class ThemeConstant
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
