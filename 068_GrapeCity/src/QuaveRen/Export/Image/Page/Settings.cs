/*
 * Holds the options for exporting a report to images and moves them between typed properties and a
 * string-keyed NameValueCollection. The constructor and ApplySettings both run
 * DeserializeSettings, which parses each known key into the backing fields. GetSettings and the
 * implicit conversion run SerializeSettings, which builds a fresh collection from those fields.
 * GetImageRenderingSettings loads a collection into a new instance and copies its values into the
 * renderer's ImageRenderingSettings, converting enums by name and resolution to short. The
 * fixed-page-layout flag never comes from the collection, and in this class it only changes what
 * Pagination returns.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using GrapeCity.QuaveRen.Export.Image.Page.AssemblyResources;
using GrapeCity.QuaveRen.Export.Image.Page.Renderers;

namespace GrapeCity.QuaveRen.Export.Image.Page
{
    /// <summary>
    /// Provides methods for get or set report settings for rendering to image.
    /// </summary>
    [TypeConverter(typeof(ImageSettingsConverter))]
    public class Settings : Extensibility.Rendering.ISettings
    {

        /// <summary>
        /// Constructs a <see cref="Settings"/> object.
        /// </summary>
        public Settings() : this(null, false) { }

        /// <summary>
        ///  <see cref="Settings"/> class constructor.
        /// </summary>
        public Settings(NameValueCollection settings, bool fpl)
        {
            // DeserializeSettings never reads or writes this flag, so the value passed here lasts
            // until FixedPageLayout is set.
            _fixedPageLayout = fpl;
            // A null collection returns at once, so the parameterless constructor leaves every
            // field at its initializer default.
            DeserializeSettings(settings);
        }

        /// <summary>
        /// These constants feed both the field initializers and the DefaultValue attributes, so
        /// changing one changes both the starting value and what a property grid treats as the
        /// default.
        /// </summary>
        private const bool PaginationDefault = true;
        private const ImageType ImageTypeDefault = ImageType.BMP;
        private const string MarginsValueDefault = "";
        private const float DpiDefault = 200;
        internal const Compression CompressionDefault = Compression.Ccitt3;
        internal const bool DitherDefault = false;
        private const int QualityDefault = 50;
        private const PrintLayoutMode DefaultLayoutMode = PrintLayoutMode.OneLogicalPageOnSinglePhysicalPage;
        private const float DefaultWatermarkAngle = 0f;
        private const bool DefaulSizeToFit = false;
        /// <summary>
        /// The StartPage and EndPage setters treat 0 as "no bound" and skip their range checks for
        /// it, so 0 is both the default and an accepted value for either end.
        /// </summary>
        private const int DefaultEndPage = 0;
        private const int DefaultStartPage = 0;

        /// <summary>
        /// DeserializeSettings overwrites this with CommonMethods.GetColor, and SerializeSettings
        /// stores it as a single ARGB integer.
        /// </summary>
        private System.Drawing.Color _watermarkColor = InternalConstants.DefaultWatermarkColor;
        private bool _pagination = PaginationDefault;
        private bool _fixedPageLayout;
        private ImageType _imageType = ImageTypeDefault;
        private string _marginLeft = MarginsValueDefault;
        private string _marginTop = MarginsValueDefault;
        private string _marginRight = MarginsValueDefault;
        private string _marginBottom = MarginsValueDefault;
        private float _dpiX = DpiDefault;
        private float _dpiY = DpiDefault;
        private Compression _compression = CompressionDefault;
        private bool _dither = DitherDefault;
        private int _quality = QualityDefault;
        private int _startPage = DefaultStartPage;
        private int _endPage = DefaultEndPage;
        /// <summary>
        /// The page size and watermark title have no default and stay null until set or read from a
        /// collection.
        /// </summary>
        private string _pageWidth;
        private string _pageHeight;
        private string _waterMarkTitle;
        private PrintLayoutMode _layoutMode = DefaultLayoutMode;
        private float _watermarkAngle = DefaultWatermarkAngle;
        private bool _sizeToFit = DefaulSizeToFit;

        /// <summary>
        /// Gets or sets the value indicating whether pagination is on or off.
        /// </summary>
        /// <value>Default value is <see langword="true" />.</value>
        [DefaultValue(PaginationDefault)]
        [RefreshProperties(RefreshProperties.All)]
        [ResourceDescription(ResourceKey.Image_Pagination)]
        [ResourceDisplayName(ResourceKey.PaginationName)]
        [TypeConverter(typeof(ResourceBooleanConverter))]
        public bool Pagination
        {
            // When the fixed-page-layout flag is on, this reads true whatever was stored. The
            // setter still keeps the raw value, so turning the flag off brings back the earlier
            // choice, and SerializeSettings writes the raw field rather than this result.
            get { return _fixedPageLayout || _pagination; }
            set { _pagination = value; }
        }

        /// <summary>
        /// Fake property used to force FPL-reports work properly.
        /// </summary>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [Description("FPL invisible property. Really.")]
        [ResourceDisplayName(ResourceKey.FixedPageLayout)]
        [TypeConverter(typeof(ResourceBooleanConverter))]
        internal bool FixedPageLayout
        {
            get { return _fixedPageLayout; }
            set { _fixedPageLayout = value; }
        }

        /// <summary>
        /// Gets or sets the type of the resulting file.
        /// </summary>
        /// <value>Default value is <see cref="Renderers.ImageType.BMP"/>.</value>
        [DefaultValue(ImageTypeDefault)]
        [ResourceDescription(ResourceKey.Image_ImageType)]
        [RefreshProperties(RefreshProperties.All)]
        [ResourceDisplayName(ResourceKey.ImageTypeName)]
        public ImageType ImageType
        {
            get { return _imageType; }
            set { _imageType = value; }
        }

        /// <summary>
        /// Gets or sets left margin of the rendering report as string.  
        /// </summary>
        /// <value>Default value is an empty string.</value>
        [DefaultValue(MarginsValueDefault)]
        [ResourceDescription(ResourceKey.Image_MarginLeft)]
        [ResourceDisplayName(ResourceKey.MarginLeftName)]
        public string MarginLeft
        {
            // Margins are kept as unparsed strings and passed unchanged to PageControllerSettings.
            // A non-null collection that lacks a margin key sets that margin to null, not to the
            // empty default.
            get { return _marginLeft; }
            set { _marginLeft = value; }
        }

        /// <summary>
        /// Gets or sets top margin of the rendering report as string.
        /// </summary>
        /// <value>Default value is an empty string.</value>
        [DefaultValue(MarginsValueDefault)]
        [ResourceDescription(ResourceKey.Image_MarginTop)]
        [ResourceDisplayName(ResourceKey.MarginTopName)]
        public string MarginTop
        {
            get { return _marginTop; }
            set { _marginTop = value; }
        }

        /// <summary>
        /// Gets or sets right margin of the rendering report as string.
        /// </summary>
        /// <value>Default value is an empty string.</value>
        [DefaultValue(MarginsValueDefault)]
        [ResourceDescription(ResourceKey.Image_MarginRight)]
        [ResourceDisplayName(ResourceKey.MarginRightName)]
        public string MarginRight
        {
            get { return _marginRight; }
            set { _marginRight = value; }
        }

        /// <summary>
        /// Gets or sets bottom margin of the rendering report as string.
        /// </summary>
        /// <value>Default value is an empty string.</value>
        [DefaultValue(MarginsValueDefault)]
        [ResourceDescription(ResourceKey.Image_MarginBottom)]
        [ResourceDisplayName(ResourceKey.MarginBottomName)]
        public string MarginBottom
        {
            get { return _marginBottom; }
            set { _marginBottom = value; }
        }

        /// <summary>
        /// Gets or sets the horizontal resolution of the output in dots per inch (DPI).
        /// </summary>
        /// <value>Default value is 200.</value>
        [DefaultValue(DpiDefault)]
        [ResourceDescription(ResourceKey.Image_DpiX)]
        [ResourceDisplayName(ResourceKey.DpiXName)]
        public float DpiX
        {
            // Nothing checks the range here. GetImageRenderingSettings casts the value to short,
            // which drops the fraction, so 200.7 becomes 200.
            get { return _dpiX; }
            set { _dpiX = value; }
        }

        /// <summary>
        /// Gets or sets the vertical resolution of the output in dots per inch (DPI).
        /// </summary>
        /// <value>Default value is 200.</value>
        [DefaultValue(DpiDefault)]
        [ResourceDescription(ResourceKey.Image_DpiY)]
        [ResourceDisplayName(ResourceKey.DpiYName)]
        public float DpiY
        {
            get { return _dpiY; }
            set { _dpiY = value; }
        }

        /// <summary>
        /// Gets or sets the compression method for <see cref="ImageType.TIFF"/> image format.
        /// </summary>
        /// <value>Default value is <see cref="Renderers.Compression.Ccitt3"/>.</value>
        [DefaultValue(CompressionDefault)]
        [ResourceDescription(ResourceKey.Image_Compression)]
        [ResourceDisplayName(ResourceKey.CompressionName)]
        public Compression Compression
        {
            // GetImageRenderingSettings converts this to TiffCompressionType by member name,
            // ignoring case, so each member used needs a same-named counterpart there.
            get { return _compression; }
            set { _compression = value; }
        }

        /// <summary>
        /// Gets or sets the image quality.
        /// </summary>
        /// <remarks>This option applies to the output <see cref="ImageType.JPEG"/> and <see cref="ImageType.TIFF"/> formats, where 1
        /// means very bad quality but high compression, and 100 means maximal quality but big file size.
        /// </remarks>
        /// <value>Default value is 50.</value>
        [DefaultValue(QualityDefault)]
        [ResourceDescription(ResourceKey.Image_Quality)]
        [ResourceDisplayName(ResourceKey.QualityName)]
        public int Quality
        {
            // No range check is made here or when deserializing, so values such as 0 or 500 are
            // stored as given and passed on as JpegQuality.
            get { return _quality; }
            set { _quality = value; }
        }

        /// <summary>
        /// Gets or sets rendering start page.
        /// </summary>
        /// <value>Default value is 0.</value>
        [DefaultValue(DefaultStartPage)]
        [ResourceDescription(ResourceKey.Image_StartPage)]
        [ResourceDisplayName(ResourceKey.StartPageName)]
        public int StartPage
        {
            get { return _startPage; }
            set
            {
                // This throws only when all three hold: the new start is past the current end, the
                // start is not 0, and the end is not 0. With end 5, start 7 throws; with end 0,
                // start 7 is accepted; start 0 is always accepted. Because each setter checks
                // against the other, changing a range from 1–2 to 5–9 must set EndPage first.
                if (value > _endPage && value != DefaultStartPage && _endPage != DefaultEndPage)
                {
                    throw new ArgumentException(Resources.StartPageOverEndPage);
                }
                _startPage = value;
            }
        }

        /// <summary>
        /// Gets or sets rendering end page.
        /// </summary>
        /// <value>Default value is 0.</value>
        [DefaultValue(DefaultEndPage)]
        [ResourceDescription(ResourceKey.Image_EndPage)]
        [ResourceDisplayName(ResourceKey.EndPageName)]
        public int EndPage
        {
            get { return _endPage; }
            set
            {
                // This throws when the new end is below the current start, unless the new end is
                // 0. With start 3, end 2 throws, while end 0 clears the bound. With start 0, a
                // negative end still throws.
                if (value < _startPage && value != DefaultEndPage)
                {
                    throw new ArgumentException(Resources.LastPageLessStartPage);
                }
                _endPage = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the physical page in inches.
        /// </summary>
        [ResourceDescription(ResourceKey.Image_PageHeight)]
        [ResourceDisplayName(ResourceKey.PageHeightName)]
        public string PageHeight
        {
            // Page size strings, like margins, are passed unchanged to PageControllerSettings, and
            // deserializing sets them to null when the key is absent.
            get { return _pageHeight; }
            set { _pageHeight = value; }
        }

        /// <summary>
        /// Gets or sets the width of the physical page in inches.
        /// </summary>
        [ResourceDescription(ResourceKey.Image_PageWidth)]
        [ResourceDisplayName(ResourceKey.PageWidthName)]
        public string PageWidth
        {
            get { return _pageWidth; }
            set { _pageWidth = value; }
        }

        /// <summary>
        /// Gets or sets the watermark's title.
        /// </summary>
        [ResourceDescription(ResourceKey.Image_WatermarkTitle)]
        [ResourceDisplayName(ResourceKey.WatermarkTitleName)]
        public string WatermarkTitle
        {
            // The title goes unchanged into WatermarkSettings.Title and is null when the
            // collection has no title key.
            get { return _waterMarkTitle; }
            set { _waterMarkTitle = value; }
        }

        /// <summary>
        /// Gets or sets the watermark's name of font.
        /// </summary>
        [ResourceDescription(ResourceKey.Image_WatermarkFont)]
        [ResourceDisplayName(ResourceKey.WatermarkFontName)]
        [Editor("System.Drawing.Design.FontNameEditor, System.Drawing.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public string WatermarkFontName { get; set; } = InternalConstants.DefaultWatermarkFontName;

        /// <summary>
        /// Gets or sets the watermark's size of font.
        /// </summary>
        [ResourceDescription(ResourceKey.Image_WatermarkFont)]
        [ResourceDisplayName(ResourceKey.WatermarkFontSize)]
        public float WatermarkFontSize { get; set; } = InternalConstants.DefaultWatermarkFontSize;

        /// <summary>
        /// Gets or sets the watermark's style of font.
        /// </summary>
        [ResourceDescription(ResourceKey.Image_WatermarkFont)]
        [ResourceDisplayName(ResourceKey.WatermarkFontStyle)]
        public FontStyle WatermarkFontStyle { get; set; } = InternalConstants.DefaultWatermarkFontStyle;

        /// <summary>
        /// Gets or sets the watermark's color.
        /// </summary>
        [ResourceDescription(ResourceKey.Image_WatermarkColor)]
        [ResourceDisplayName(ResourceKey.WatermarkColorName)]
        public System.Drawing.Color WatermarkColor
        {
            // The color round-trips through ToArgb on write and CommonMethods.GetColor on read.
            get { return _watermarkColor; }
            set { _watermarkColor = value; }
        }

        /// <summary>
        /// Gets or sets the watermark's angle.
        /// </summary>
        [ResourceDescription(ResourceKey.Image_WatermarkAngle)]
        [ResourceDisplayName(ResourceKey.WatermarkAngleName)]
        public float WatermarkAngle
        {
            // Serialized with the invariant culture and read back through CommonMethods.GetValue,
            // with DefaultWatermarkAngle as the fallback argument.
            get { return _watermarkAngle; }
            set { _watermarkAngle = value; }
        }

        /// <summary>
        /// Gets or sets the image layout mode.
        /// </summary>
        [ResourceDescription(ResourceKey.Image_LayoutMode)]
        [ResourceDisplayName(ResourceKey.PrintLayoutModeName)]
        public PrintLayoutMode PrintLayoutMode
        {
            // Serialized as the enum name and read back through CommonMethods.ParseLayoutMode.
            get { return _layoutMode; }
            set { _layoutMode = value; }
        }

        /// <summary>
        /// Gets or sets fit image size.
        /// </summary>
        [ResourceDescription(ResourceKey.Image_SizeToFit)]
        [ResourceDisplayName(ResourceKey.SizeToFitName)]
        [TypeConverter(typeof(ResourceBooleanConverter))]
        public bool SizeToFit
        {
            // On deserialize this is true only when the stored text equals "True", ignoring case.
            // Any other text, or a missing key, gives false.
            get { return _sizeToFit; }
            set { _sizeToFit = value; }
        }

        /// <summary>
        /// Gets or sets dithering.
        /// </summary>
        [DefaultValue(false)]
        [ResourceDescription(ResourceKey.Image_Compression)]
        [ResourceDisplayName(ResourceKey.DitherName)]
        [TypeConverter(typeof(ResourceBooleanConverter))]
        public bool Dither
        {
            // Passed on as TiffDithering and read back under the same case-insensitive "True" rule
            // as SizeToFit.
            get { return _dither; }
            set { _dither = value; }
        }

        /// <summary>
        /// Gets the output format options.
        /// </summary>
        /// <returns>Returns a <see cref="NameValueCollection"/> containing the output format options.</returns>
        public NameValueCollection GetSettings()
        {
            // Each call builds a new collection, so changes made to it later do not flow back into
            // this object.
            return SerializeSettings();
        }

        /// <summary>
        /// Applies the output format options.
        /// </summary>
        /// <param name="settings"><see cref="NameValueCollection"/> containing the simple text options.</param>
        public void ApplySettings(NameValueCollection settings)
        {
            // A missing key does not always mean "keep the current value". Image type, resolution,
            // compression, quality and page range are kept when their key is empty. Pagination
            // becomes true. Dither and size-to-fit become false. Margins, page size and title
            // become null.
            DeserializeSettings(settings);
        }

        /// <summary>
        /// Gets image format properties.
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="isFpl">true for fixed page layout reports.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static ImageRenderingSettings GetImageRenderingSettings(NameValueCollection settings, bool isFpl)
        {
            // A new instance starts from the defaults with its fixed-page-layout flag off. The
            // isFpl argument is applied only in IsPaginated, where it forces pagination off,
            // unlike the instance getter, which forces it on.
            Settings settings1 = new Settings();
            settings1.ApplySettings(settings);
            // Enum.Parse throws ArgumentException if an ImageType or Compression name has no
            // counterpart in ImageFormats or TiffCompressionType, so both enums must share names.
            // The background is fixed to white, and the font weight and decoration are always
            // regular and none.
            return new ImageRenderingSettings
            {
                PageSettings = new PageControllerSettings
                {
                    IsPaginated = settings1.Pagination && !isFpl,
                    StartPage = settings1.StartPage,
                    EndPage = settings1.EndPage,
                    SizeToFit = settings1.SizeToFit,
                    PrintLayoutMode = settings1.PrintLayoutMode,
                    MarginBottom = settings1.MarginBottom,
                    MarginLeft = settings1.MarginLeft,
                    MarginRight = settings1.MarginRight,
                    MarginTop = settings1.MarginTop,
                    PageHeight = settings1.PageHeight,
                    PageWidth = settings1.PageWidth
                },
                Watermark = new WatermarkSettings
                {
                    Angle = settings1.WatermarkAngle,
                    Color = settings1.WatermarkColor,
                    Font = new FontInfo(settings1.WatermarkFontName, settings1.WatermarkFontSize, settings1.WatermarkFontStyle, FontWeight.Regular, FontDecoration.None),
                    Title = settings1.WatermarkTitle,
                },
                BackgroundColor = System.Drawing.Color.White,
                OutputFormat = (ImageFormats)Enum.Parse(typeof(ImageFormats), settings1.ImageType.ToString(), true),
                DpiX = (short)settings1.DpiX,
                DpiY = (short)settings1.DpiY,
                TiffCompression = (TiffCompressionType)Enum.Parse(typeof(TiffCompressionType), settings1.Compression.ToString(), true),
                JpegQuality = settings1.Quality,
                TiffDithering = settings1.Dither
            };
        }

        /// <summary>
        /// Splits a "name,size,style" string on commas and starts every output at its default. Each
        /// part replaces its default only when it is present, non-blank and parses, and parts after
        /// the third are ignored. For "Arial,14pt,x", name becomes "Arial", size becomes 14, and
        /// style stays at styleDefault if "x" does not name a member.
        /// </summary>
        private static void ParseFont(string font, out string name, string nameDefault, out float size, float sizeDefault, out FontStyle style, FontStyle styleDefault)
        {
            name = nameDefault;
            size = sizeDefault;
            style = styleDefault;

            // A null or blank string returns all three defaults unchanged.
            if (string.IsNullOrWhiteSpace(font))
                return;

            var fontParams = font.Split(',');

            if (fontParams.Length != 0 && !string.IsNullOrWhiteSpace(fontParams[0]))
            {
                name = fontParams[0];
            }

            // The size part loses any trailing run of 'p' and 't' characters, so "12pt" parses as
            // 12. float.TryParse writes 0 into size when it fails, which is why the default is put
            // back. Because && stops early, a missing or blank part never reaches TryParse and
            // keeps the default set above.
            if (fontParams.Length > 1 && !string.IsNullOrWhiteSpace(fontParams[1]) && !float.TryParse(fontParams[1].TrimEnd('p', 't'), out size))
            {
                size = sizeDefault;
            }
            // Enum.TryParse likewise overwrites style on failure, so the default is restored after
            // an unparsable style name.
            if (fontParams.Length > 2 && !string.IsNullOrWhiteSpace(fontParams[2]) && !Enum.TryParse(fontParams[2], true, out style))
            {
                style = styleDefault;
            }
        }

        /// <summary>
        /// Numbers are written with the invariant culture, matching the invariant parsing in
        /// DeserializeSettings, so a value such as 96.5 survives the round trip in any locale.
        /// Booleans become "True"/"False", which the readers compare case-insensitively. The font
        /// is written as separate name, style and size keys, and no combined font string is
        /// written.
        /// </summary>
        private NameValueCollection SerializeSettings()
        {
            NameValueCollection collection = new NameValueCollection
            {
                [InternalConstants.Pagination] = _pagination ? "true" : "false",
                [InternalConstants.ImageType] = _imageType.ToString(),
                [InternalConstants.MarginLeft] = _marginLeft,
                [InternalConstants.MarginTop] = _marginTop,
                [InternalConstants.MarginRight] = _marginRight,
                [InternalConstants.MarginBottom] = _marginBottom,
                [InternalConstants.DpiX] = _dpiX.ToString(CultureInfo.InvariantCulture),
                [InternalConstants.DpiY] = _dpiY.ToString(CultureInfo.InvariantCulture),
                [InternalConstants.Compression] = _compression.ToString(),
                [InternalConstants.Dither] = _dither.ToString(),
                [InternalConstants.ImageQuality] = _quality.ToString(CultureInfo.InvariantCulture),
                [InternalConstants.StartPage] = StartPage.ToString(CultureInfo.InvariantCulture),
                [InternalConstants.EndPage] = EndPage.ToString(CultureInfo.InvariantCulture),
                [InternalConstants.PageWidth] = _pageWidth,
                [InternalConstants.PageHeight] = _pageHeight,
                [InternalConstants.WaterMarkTitle] = _waterMarkTitle,
                [InternalConstants.WaterMarkAngle] = _watermarkAngle.ToString(CultureInfo.InvariantCulture),
                [InternalConstants.WaterMarkFontName] = WatermarkFontName,
                [InternalConstants.WaterMarkFontStyle] = WatermarkFontStyle.ToString(),
                [InternalConstants.WaterMarkFontSize] = WatermarkFontSize.ToString(CultureInfo.InvariantCulture),
                [InternalConstants.LayoutMode] = _layoutMode.ToString(),
                [InternalConstants.WaterMarkColor] = _watermarkColor.ToArgb().ToString(CultureInfo.InvariantCulture),
                [InternalConstants.SizeToFit] = _sizeToFit.ToString()
            };

            // For ImageType.BMP the extension becomes "BMP" and the filter "BMP files
            // (*BMP)|*BMP|All files (*.*)|*.*". DeserializeSettings reads neither of these two
            // keys back.
            string upperCaseImageTypeString = _imageType.ToString().ToUpper(CultureInfo.InvariantCulture);
            string saveDialogFilter = $"{_imageType} files (*{upperCaseImageTypeString})|*{upperCaseImageTypeString}|All files (*.*)|*.*";
            collection[InternalConstants.DefaultExtension] = upperCaseImageTypeString;
            collection[InternalConstants.SaveDialogFilter] = saveDialogFilter;

            return collection;
        }

        /// <summary>
        /// Reads every known key from the collection into the backing fields, and is shared by the
        /// constructor and ApplySettings. Parse failures for image type, resolution, compression,
        /// quality and page range are traced as warnings and leave the old value. An
        /// ArgumentException thrown by the page range setters is not caught and leaves this method.
        /// </summary>
        private void DeserializeSettings(NameValueCollection settings)
        {
            // A null collection changes nothing, which differs from an empty collection; an empty
            // one resets the fields described on ApplySettings.
            if (settings == null)
                return;

            // Fill pagination option.
            string strParam = settings[InternalConstants.Pagination];
            // A missing or empty value, "on" or "true" in any case gives true. Anything else, such
            // as "off", "1" or "yes", gives false.
            if (string.IsNullOrEmpty(strParam) || string.Equals(strParam, "on", StringComparison.InvariantCultureIgnoreCase)
                || string.Equals(strParam, "true", StringComparison.InvariantCultureIgnoreCase))
            { _pagination = true; }
            else { _pagination = false; }

            // Fill ImageType option.
            string passingString = settings[InternalConstants.ImageType];
            // Enum.Parse throws ArgumentException for an unknown name, and the catch then keeps
            // whatever image type was already set.
            try
            {
                if (!string.IsNullOrEmpty(passingString))
                {
                    _imageType = (ImageType)Enum.Parse(typeof(ImageType), passingString, true);
                }
            }
            catch (ArgumentException)
            {
                Trace.TraceWarning("Coud not resolve specified image type. Default value will be used.");
            }

            // Fill margins options.
            _marginLeft = settings[InternalConstants.MarginLeft];
            // Like the left margin above, each margin takes the raw string from the collection,
            // including null when its key is absent.
            _marginTop = settings[InternalConstants.MarginTop];
            _marginRight = settings[InternalConstants.MarginRight];
            _marginBottom = settings[InternalConstants.MarginBottom];

            // Fill resolution options.
            string passingStringX = settings[InternalConstants.DpiX];
            string passingStringY = settings[InternalConstants.DpiY];
            // Both resolutions share one try block, so the order matters. If X is "abc" and Y is
            // "300", X fails first and Y is never parsed, so both keep their old values. If X
            // parses and Y fails, the new X is kept.
            try
            {
                if (!string.IsNullOrEmpty(passingStringX))
                {
                    _dpiX = float.Parse(passingStringX, CultureInfo.InvariantCulture);
                }
                if (!string.IsNullOrEmpty(passingStringY))
                {
                    _dpiY = float.Parse(passingStringY, CultureInfo.InvariantCulture);
                }
            }
            catch (FormatException exceptionObject)
            {
                Trace.TraceWarning("Coud not resolve specified resolution. Default value will be used. The error is " + exceptionObject.Message);
            }
            catch (OverflowException exceptionObject)
            {
                Trace.TraceWarning("Coud not resolve specified resolution. Default value will be used. The error is " + exceptionObject.Message);
            }

            // Fill compression option.
            passingString = settings[InternalConstants.Compression];
            // Handled like the image type: an empty value keeps the current compression and an
            // unknown name is traced and ignored.
            try
            {
                if (!string.IsNullOrEmpty(passingString))
                {
                    _compression = (Compression)Enum.Parse(typeof(Compression), passingString, true);
                }
            }
            catch (ArgumentException)
            {
                Trace.TraceWarning("Coud not resolve specified compression. Default value will be used.");
            }

            // Only "true" in any case turns dithering on. Unlike pagination, "on" or a missing key
            // gives false, because comparing null with "True" is non-zero.
            _dither = string.Compare(settings[InternalConstants.Dither], bool.TrueString, true, CultureInfo.InvariantCulture) == 0;

            // Fill quality option.
            string quality = settings[InternalConstants.ImageQuality];
            // Only format and overflow errors are caught. A parsed number is stored without any
            // range check.
            try
            {
                if (!string.IsNullOrEmpty(quality))
                {
                    _quality = int.Parse(quality, CultureInfo.InvariantCulture);
                }
            }
            catch (FormatException exceptionObject)
            {
                Trace.TraceWarning("Coud not resolve specified quality. Default value will be used. The error is {0}",
                                   exceptionObject.Message);
            }
            catch (OverflowException exceptionObject)
            {
                Trace.TraceWarning("Coud not resolve specified quality. Default value will be used. The error is {0}",
                                   exceptionObject.Message);
            }

            // Fill page range options.
            string startPage = settings[InternalConstants.StartPage];
            string endPage = settings[InternalConstants.EndPage];
            try
            {
                if (!string.IsNullOrEmpty(startPage))
                {
                    // The start is parsed before anything is assigned, so a malformed start leaves
                    // both page fields untouched.
                    int newStartPage = int.Parse(startPage, CultureInfo.InvariantCulture);
                    // A new end page replaces the current one, so the start is not checked against it.
                    if (!string.IsNullOrEmpty(endPage))
                    {
                        // Clearing the end first makes the StartPage setter skip its end check. A
                        // stored range of 1–2 can then take start 5 and end 9: without the clear,
                        // setting start 5 would throw because 5 > 2. The EndPage setter still
                        // validates the new end against the new start.
                        _endPage = DefaultEndPage;
                    }
                    // If no end key came in, this still checks the new start against the existing
                    // end and may throw an ArgumentException that the catches below do not handle.
                    StartPage = newStartPage;
                }
                if (!string.IsNullOrEmpty(endPage))
                {
                    // An end below the new start, such as start 5 with end 3, throws from the
                    // setter. If the end text does not parse after a start was applied, the end
                    // stays at 0 because of the clear above.
                    EndPage = int.Parse(endPage, CultureInfo.InvariantCulture);
                }
            }
            catch (FormatException exceptionObject)
            {
                Trace.TraceWarning("Coud not resolve specified page range. Default value will be used. The error is {0}",
                                   exceptionObject.Message);
            }
            catch (OverflowException exceptionObject)
            {
                Trace.TraceWarning("Coud not resolve specified page range. Default value will be used. The error is {0}",
                                   exceptionObject.Message);
            }

            // Page size and title are copied as raw strings and become null when their keys are
            // absent.
            _pageWidth = settings[InternalConstants.PageWidth];
            _pageHeight = settings[InternalConstants.PageHeight];
            _waterMarkTitle = settings[InternalConstants.WaterMarkTitle];
            // The angle is read through CommonMethods.GetValue with DefaultWatermarkAngle as its
            // fallback argument.
            _watermarkAngle = CommonMethods.GetValue(settings, InternalConstants.WaterMarkAngle, DefaultWatermarkAngle);


            // The separate name, size and style keys set the defaults first. A non-blank name key
            // wins over InternalConstants.DefaultWatermarkFontName. The combined font string then
            // overrides any part it gives validly. With a name key of "Tahoma" and a combined
            // value of ",18pt", the first part is blank, so the name stays "Tahoma" and the size
            // becomes 18.
            ParseFont(settings[InternalConstants.WaterMarkFont], out string name, string.IsNullOrWhiteSpace(settings[InternalConstants.WaterMarkFontName]) ? InternalConstants.DefaultWatermarkFontName : settings[InternalConstants.WaterMarkFontName],
                out float size, CommonMethods.GetValue(settings, InternalConstants.WaterMarkFontSize,
                InternalConstants.DefaultWatermarkFontSize), out FontStyle style,
                CommonMethods.GetValue(settings, InternalConstants.WaterMarkFontStyle,
                InternalConstants.DefaultWatermarkFontStyle));

            // The three font properties are always overwritten here. If both the combined font and
            // the name key are blank, the name goes back to
            // InternalConstants.DefaultWatermarkFontName.
            WatermarkFontName = name;
            WatermarkFontSize = size;
            WatermarkFontStyle = style;

            // Unlike the other fields, the color is resolved by passing the whole collection to
            // CommonMethods.GetColor rather than a single looked-up value.
            _watermarkColor = CommonMethods.GetColor(settings);

            string layoutMode = settings[InternalConstants.LayoutMode];
            // The raw text, possibly null, is handed to CommonMethods.ParseLayoutMode with
            // DefaultLayoutMode as the fallback argument.
            _layoutMode = CommonMethods.ParseLayoutMode(layoutMode, DefaultLayoutMode);

            // Follows the same rule as dither: only "true" in any case gives true, and a missing
            // key gives false.
            _sizeToFit = string.Compare(settings[InternalConstants.SizeToFit], bool.TrueString, true, CultureInfo.InvariantCulture) == 0;
        }

        /// <summary>
        /// Overrides the default cast behaviour to NameValueCollection.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static implicit operator NameValueCollection(Settings settings)
        {
            // Lets a Settings be passed wherever a NameValueCollection is expected. Each
            // conversion is a new snapshot built by SerializeSettings, and converting a null
            // reference throws NullReferenceException because an instance method is called on it.
            return settings.GetSettings();
        }
    }
}
