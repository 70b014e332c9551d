using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Annotations;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Options for saving PDF pages as images.
    /// </summary>
    public class SaveAsImageOptions
    {
        /// <summary>
        /// Shared instance; changing its properties affects every caller that uses Default.
        /// </summary>
        internal static readonly SaveAsImageOptions Default = new SaveAsImageOptions();

        /// <summary>
        /// A delegate to filter annotations when saving PDF pages to images.
        /// </summary>
        /// <param name="doc">PDF document instance.</param>
        /// <param name="page">PDF page.</param>
        /// <param name="annotation">PDF annotation.</param>
        /// <param name="drawAnnotation">
        /// If you set this <paramref name="drawAnnotation"/> parameter to false,
        /// the <paramref name="annotation"/> will not be drawn on the image.
        /// </param>
        public delegate void DrawAnnotationFilterCallback(EldeRaDocument doc, Page page, AnnotationBase annotation,
            ref bool drawAnnotation);

        /// <summary>
        /// 1 means no scaling; the output size scales with both zoom and resolution.
        /// </summary>
        float zoom = 1f;

        /// <summary>
        /// At 96 dpi with zoom 1, a 612 pt (8.5 in) wide page renders at 816 pixels.
        /// </summary>
        float resolution = 96.0f;

        bool drawAnnotations = true;

        bool drawFormFields = true;

        /// <summary>
        /// A struct, so callers get a copy; pages render onto white by default.
        /// </summary>
        Color backColor = Color.White;

        bool useRenderingCache = true;

        bool useGlyphBitmapCache = true;

        bool allowFontSbits = true;

        bool drawSvgTextAsPath = true;

        bool preciseCharPositions = true;

        bool embedSvgFonts;

        /// <summary>
        /// Defaults to true, so rendering continues past recoverable errors.
        /// </summary>
        bool ignoreErrors = true;

        /// <summary>
        /// Defaults to Downscale.
        /// </summary>
        InterpolationMode interpolationMode = InterpolationMode.Downscale;

        /// <summary>
        /// Null means no filter.
        /// </summary>
        DrawAnnotationFilterCallback drawAnnotationFilter;

        /// <summary>
        /// Cancellation token for operation execution.
        /// </summary>
        public System.Threading.CancellationToken CancellationToken { get; set; }

        /// <summary>
        /// The interpolation mode that the object being saved should use for image scaling.
        /// </summary>
        public InterpolationMode InterpolationMode
        {
            get => interpolationMode;
            set => interpolationMode = value;
        }

        /// <summary>
        /// Set to true to display a dialog indicating the save progress and give the user the option to abort.
        /// </summary>
        [System.Obsolete("Use ViewState instead.")]
        public bool Print { get; set; }

        /// <summary>
        /// Determines zoom factor for output images.
        /// <para>
        /// The default value is 1.
        /// </para>
        /// </summary>
        public float Zoom
        {
            get
            {
                return zoom;
            }
            set
            {
                zoom = value;
            }
        }

        /// <summary>
        /// Determines the background color for the resulting image.
        /// <para>
        /// The default value is <see cref="System.Drawing.Color.White"/>.
        /// </para>
        /// </summary>
        public Color BackColor
        {
            get
            {
                return backColor;
            }
            set
            {
                backColor = value;
            }
        }

        /// <summary>
        /// Determines output resolution in dots per inch.
        /// <para>
        /// The default value is 96.
        /// </para>
        /// </summary>
        public float Resolution
        {
            get
            {
                return resolution;
            }
            set
            {
                resolution = value;
            }
        }

        /// <summary>
        /// Determines whether to draw annotations.
        /// <para>
        /// The default value is true.
        /// </para>
        /// </summary>
        public bool DrawAnnotations
        {
            get
            {
                return drawAnnotations;
            }
            set
            {
                drawAnnotations = value;
            }
        }

        /// <summary>
        /// Determines whether to draw interactive form fields.
        /// <para>
        /// The default value is true.
        /// </para>
        /// </summary>
        public bool DrawFormFields
        {
            get
            {
                return drawFormFields;
            }
            set
            {
                drawFormFields = value;
            }
        }

        /// <summary>
        /// Gets or sets a value determining whether to use image caching for acceleration.
        /// <para>
        /// The default value is true.
        /// </para>
        /// </summary>
        public bool UseRenderingCache
        {
            get
            {
                return useRenderingCache;
            }
            set
            {
                useRenderingCache = value;
            }
        }

        /// <summary>
        /// Gets or sets a value determining whether to use glyph bitmap caching for acceleration.
        /// <para>
        /// The default value is true.
        /// </para>
        /// </summary>
        public bool UseGlyphBitmapCache
        {
            get
            {
                return useGlyphBitmapCache;
            }
            set
            {
                useGlyphBitmapCache = value;
            }
        }

        /// <summary>
        /// Allows to use embedded bitmap glyphs.
        /// <para>
        /// The default value is true.
        /// </para>
        /// </summary>
        public bool AllowFontSbits
        {
            get
            {
                return allowFontSbits;
            }
            set
            {
                allowFontSbits = value;
            }
        }

        /// <summary>
        /// Determines whether font hinting is enabled.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Font hinting is now applied by default regardless of the value of
        /// this property.
        /// </para>
        /// </remarks>
        [System.Obsolete("This property has no effect, font hinting is always enabled.", false)]
        public bool EnableFontHinting
        {
            get
            {
                // Always true; the setter discards its value.
                return true;
            }
            // Kept so existing callers still compile; the assigned value is ignored.
            set { }
        }

        /// <summary>
        /// Determines whether to draw text in opentype svg streams like a path.
        /// </summary>
        /// <remarks>
        /// Drawing text in a path is faster but the text will not be selectable.
        /// </remarks>
        public bool DrawSvgTextAsPath
        {
            get
            {
                return drawSvgTextAsPath;
            }
            set
            {
                drawSvgTextAsPath = value;
            }
        }

        /// <summary>
        /// Determines whether to place text by character as specified in PDF.
        /// </summary>
        public bool PreciseCharPositions
        {
            get
            {
                return preciseCharPositions;
            }
            set
            {
                preciseCharPositions = value;
            }
        }

        /// <summary>
        /// Determines whether to embed opentype SVG fonts when drawing them in a PDF.
        /// </summary>
        public bool EmbedSvgFonts
        {
            get
            {
                return embedSvgFonts;
            }
            set
            {
                embedSvgFonts = value;
            }
        }

        /// <summary>
        /// Determines whether rendering is continued if a recoverable error occurs.
        /// </summary>
        public bool IgnoreErrors
        {
            get
            {
                return ignoreErrors;
            }
            set
            {
                ignoreErrors = value;
            }
        }

        /// <summary>
        /// A delegate to filter annotations when saving PDF pages to images.
        /// </summary>
        public DrawAnnotationFilterCallback DrawAnnotationFilter
        {
            get
            {
                return drawAnnotationFilter;
            }
            set
            {
                drawAnnotationFilter = value;
            }
        }

    } // class SaveAsImageOptions
} // namespace GrapeCity.Documents.Pdf
