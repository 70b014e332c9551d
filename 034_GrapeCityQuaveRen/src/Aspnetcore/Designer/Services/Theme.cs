using System.ComponentModel;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Services
{
    /// <summary>
    ///     Represents the theme info.
    /// </summary>
    public sealed class Theme
    {
        /// <summary>
        ///     Theme colors.
        /// </summary>
        public ThemeColors
            Colors
        { get; set; }

        /// <summary>
        ///     Theme fonts.
        /// </summary>
        public ThemeFonts
            Fonts
        { get; set; }

        /// <summary>
        ///     Theme images.
        /// </summary>
        public
            ThemeImage[
            ]
            Images
        { get; set; }

        /// <summary>
        ///     Theme constants.
        /// </summary>
        public
            ThemeConstant[
            ]
            Constants
        { get; set; }
    }

    /// <summary>
    ///     Represents the theme colors.
    /// </summary>
    public sealed class ThemeColors
    {
        /// <summary>
        ///     Gets or sets the dark1.
        /// </summary>
        public
            string
            Dark1
        { get; set; }

        /// <summary>
        ///     Gets or sets the dark2.
        /// </summary>
        public
            string
            Dark2
        { get; set; }

        /// <summary>
        ///     Gets or sets the light1.
        /// </summary>
        public
            string
            Light1
        { get; set; }

        /// <summary>
        ///     Gets or sets the light2.
        /// </summary>
        public
            string
            Light2
        { get; set; }

        /// <summary>
        ///     Gets or sets the accent1.
        /// </summary>
        public
            string
            Accent1
        { get; set; }

        /// <summary>
        ///     Gets or sets the accent2.
        /// </summary>
        public
            string
            Accent2
        { get; set; }

        /// <summary>
        ///     Gets or sets the accent3.
        /// </summary>
        public
            string
            Accent3
        { get; set; }

        /// <summary>
        ///     Gets or sets the accent4.
        /// </summary>
        public
            string
            Accent4
        { get; set; }

        /// <summary>
        ///     Gets or sets the accent5.
        /// </summary>
        public
            string
            Accent5
        { get; set; }

        /// <summary>
        ///     Gets or sets the accent6.
        /// </summary>
        public
            string
            Accent6
        { get; set; }

        /// <summary>
        ///     Gets or sets the hyperlink color.
        /// </summary>
        public
            string
            Hyperlink
        { get; set; }

        /// <summary>
        ///     Gets or sets the followed hyperlink color.
        /// </summary>
        public
            string
            HyperlinkFollowed
        { get; set; }
    }

    /// <summary>
    ///     Represents the theme fonts.
    /// </summary>
    public sealed class ThemeFonts
    {
        /// <summary>
        ///     Gets or sets the <see cref="ThemeFont" />.
        /// </summary>
        public
            ThemeFont
            MajorFont
        { get; set; }

        /// <summary>
        ///     Gets or sets the <see cref="ThemeFont" />.
        /// </summary>
        public
            ThemeFont
            MinorFont
        { get; set; }
    }

    /// <summary>
    ///     Represents the theme font.
    /// </summary>
    public sealed class ThemeFont
    {
        /// <summary>
        ///     Gets or sets the font family.
        /// </summary>
        public
            string
            Family
        { get; set; }

        /// <summary>
        ///     Gets or sets the font style.
        /// </summary>
        public
            string
            Style
        { get; set; }

        /// <summary>
        ///     Gets or sets the font size.
        /// </summary>
        public
            string
            Size
        { get; set; }

        /// <summary>
        ///     Gets or sets the font weight.
        /// </summary>
        public
            string
            Weight
        { get; set; }
    }

    /// <summary>
    ///     Represents the theme image.
    /// </summary>
    public sealed class ThemeImage
    {
        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        public
            string
            Name
        { get; set; }

        /// <summary>
        ///     Gets or sets the mime type.
        /// </summary>
        public
            string
            MIMEType
        { get; set; }

        /// <summary>
        ///     Gets or sets the image data.
        /// </summary>
        public
            string
            ImageData
        { get; set; }
    }

    /// <summary>
    ///     Represents the theme constant.
    /// </summary>
    public sealed class ThemeConstant
    {
        /// <summary>
        ///     Gets or sets the key.
        /// </summary>
        public
            string
            Key
        { get; set; }

        /// <summary>
        ///     Gets or sets the value.
        /// </summary>
        public
            string
            Value
        { get; set; }
    }
}
