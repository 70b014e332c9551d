using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Document.Annotation;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.FontResolver;
using GrapeCity.QuaveRen.Internal;
using GrapeCity.QuaveRen.Tools;
using DocumentImage = GrapeCity.QuaveRen.Document.Drawing.Image;


namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Represents a page built from document elements and used by the viewer and exporting components.
    /// </summary>
    public class Page : GrapeCity.QuaveRen.Core.Document.Page
    {
        //<summary>
        //Points per inch.
        //</summary>
        private const float InchToPoint = 72f;

        // Minimum border size in points.
        private const float MinBorderSizeInPoints = 2f;

        // Tolerance added to measured text sizes, in inches.
        private const float TextTolerance = MinBorderSizeInPoints / InchToPoint;

        /// <summary>
        /// All pages share one device description of 96 by 96 resolution, so layout results from
        /// the canvas are in that fixed device space whatever the output target.
        /// </summary>
        private static readonly GrapeCity.QuaveRen.Core.Document.DeviceInfo _deviceInfo = new GrapeCity.QuaveRen.Core.Document.DeviceInfo(96,96, 1);
        /// <summary>
        /// Chosen once per process by the static constructor and handed to every page built with
        /// the public constructors.
        /// </summary>
        private static readonly IImageConverterService _imageConverterCached;
        private static readonly ITextLayoutService _textLayoutCached;
        /// <summary>
        /// Per-page services start as the shared ones but can be replaced; the canvas is built from
        /// them lazily, so they must be set before the first use of Canvas.
        /// </summary>
        private ITextLayoutService _textLayoutService;
        private IImageConverterService _imageConverterService;

        /// <summary>
        /// Created on first access to Canvas and dropped whenever a service changes; every drawing
        /// setting below lives on it, so dropping it also drops the current font, colors and other
        /// drawing settings.
        /// </summary>
        private DrawCanvas _canvas;

        protected override GrapeCity.QuaveRen.Core.Document.DeviceInfo DeviceInfo
        {
            get { return _deviceInfo; }
        }

        /// <summary>
        /// Gets or sets the text layout service used in the specific document.
        /// </summary>
        /// <seealso cref="Page.ImageConverterService"/>
        /// <seealso cref="PageDocument.TextLayoutService"/>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.Xml.Serialization.XmlIgnore]
        public ITextLayoutService TextLayoutService
        {
            get
            {
                return _textLayoutService;
            }
            internal set
            {
                _textLayoutService = value;
                // Without this the old canvas would keep drawing with the previous service,
                // because the canvas captures the services when it is created.
                _canvas = null; // force creation of the new drawing canvas
            }
        }

        /// <summary>
        /// Gets or sets the image convert service used in the specific document.
        /// </summary>
        /// <seealso cref="Page.TextLayoutService"/>
        /// <seealso cref="PageDocument.ImageConverterService"/>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.Xml.Serialization.XmlIgnore]
        public IImageConverterService ImageConverterService
        {
            get
            {
                return _imageConverterService;
            }
            internal set
            {
                _imageConverterService = value;
                // Same reason as for the text layout service: the canvas holds the converter it
                // was built with.
                _canvas = null; // force creation of the new drawing canvas
            }
        }

        /// <summary>
        /// On Windows the GDI-based services are tried first; the Gc services are used when the
        /// platform is not Windows, either factory is missing, either service comes back null, or
        /// any step throws.
        /// </summary>
        static Page()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                try {
                    IGdiTextLayoutServiceFactory gdiTextLayoutServiceFactory = WinCoreTools.GetGdiTextLayoutServiceFactory();
                    IGdiImageConvertServiceFactory gdiImageConvertServiceFactory = WinCoreTools.GetGdiImageConvertServiceFactory();
                    // Both services are created only as a pair, so text layout and image
                    // conversion come from the same engine.
                    if (gdiTextLayoutServiceFactory != null && gdiImageConvertServiceFactory != null) {
                        _textLayoutCached = gdiTextLayoutServiceFactory.Create();
                        _imageConverterCached = gdiImageConvertServiceFactory.Create();
                    }
                    // Returning here skips the Gc fallback; if only one of the pair was created,
                    // both fields are overwritten below.
                    if (_textLayoutCached != null && _imageConverterCached != null)
                        return;
                }
                catch (Exception)
                {
                }

            // Both Gc services share one fonts factory so measured text and converted images
            // resolve fonts the same way.
            CustomDocumentFontsFactory documentFontsFactory = new CustomDocumentFontsFactory((IFontsFactory)FontsFactory.Instance);
            _textLayoutCached = (ITextLayoutService)new GcTextLayoutService((IDocumentFontsFactory)documentFontsFactory, default(GcTextLayoutService.TextSettings));
            _imageConverterCached = (IImageConverterService)new GcImageConverterService((IDocumentFontsFactory)documentFontsFactory);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Page"/> class with the given text and image convert services.
        /// </summary>
        private Page(ITextLayoutService textLayoutService, IImageConverterService imageConverterService) : this()
        {
            // Runs after the chained parameterless constructor, so these arguments replace the
            // shared defaults; a null argument leaves the field null rather than falling back.
            _textLayoutService = textLayoutService;
            _imageConverterService = imageConverterService;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Page"/> class.
        /// </summary>
        public Page()
        {
            // The fields are always null at this point in a fresh object, so this simply takes the
            // shared services.
            _textLayoutService = _textLayoutService ?? _textLayoutCached;
            _imageConverterService = _imageConverterService ?? _imageConverterCached;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Page"/> class wrapping the given instance of the core <see cref="GrapeCity.QuaveRen.Core.Document.Page"/> class.
        /// </summary>
        /// <remarks>
        /// Copies contents of the given instance of the core <see cref="GrapeCity.QuaveRen.Core.Document.Page"/>
        /// class to the new instance of this class.
        /// </remarks>
        public Page(GrapeCity.QuaveRen.Core.Document.Page corePage) : this()
        {
            // The core page copies its own content into this page; the services remain the shared
            // defaults from the chained constructor.
            corePage.FillCloneCore(this);
        }

        internal DrawCanvas Canvas
        {
            // Built lazily from whatever services are set at first access, so changing a service
            // afterwards only takes effect on the next canvas.
            get { return _canvas ?? (_canvas = new DrawCanvas(_deviceInfo, TextLayoutService, ImageConverterService, this)); }
        }

        /// <summary>
        /// Measures the bounds the given text would occupy if it was written on this page.
        /// </summary>
        /// <param name="strText">The text to measure.</param>
        /// <returns>Size of the text bounds.</returns>
        public SizeF MeasureText(string strText)
        {
            return MeasureText(strText, Font);
        }

        /// <summary>
        /// Measures the bounds the given text would occupy if it was written on this page.
        /// </summary>
        /// <param name="strText">The text to measure.</param>
        /// <param name="font">The <see cref="GrapeCity.QuaveRen.Document.Drawing.Font"/> to use to measure the text parameter.</param>
        /// <returns>Size of the text bounds.</returns>
        public SizeF MeasureText(string strText, Document.Drawing.Font font)
        {
            // Three measuring paths: Gc layout first, then the GDI text metrics on Windows, then
            // the layout service of any other kind. The first and last give the same result.
            GcTextLayoutService textLayoutService = Canvas.TextLayoutService as GcTextLayoutService;
            if (textLayoutService != null)
            {
                // The width argument of 48 is a limit that does not wrap text because WrapMode is
                // NoWrap; only explicit line feeds start new lines.
                var wrapedText = Canvas.TextLayoutService.Layout(NormalizeLineFeeds(strText), font, 48, new TextLayoutParams{ WrapMode = WrapMode.NoWrap, EnableKinsoku = true, MultiLine = true});
                var sizeF = wrapedText.Size;
                // TextTolerance is 2 / 72 inch, about 0.0278, added to both sides; a measured 1.0
                // by 0.2 becomes about 1.0278 by 0.2278.
                return new SizeF(sizeF.Width + TextTolerance, sizeF.Height + TextTolerance);
            }
            // The GDI path returns the raw measurement with no tolerance added, so results differ
            // slightly between the two paths.
            if (ControlAttributeWriter.IsWindows)
            {
                IGdiTextMetrics textMetrics = WinCoreTools.GetTextService();
                // Without the Windows GDI assembly, measuring on Windows with a non-Gc service
                // fails here rather than falling back to the layout path below.
                if (textMetrics == null)
                    throw new InvalidOperationException("GrapeCity.QuaveRen.Win.dll is not available.");
                return textMetrics.MeasureString((Document.Drawing.Font)font, strText);
            }
            var result = Canvas.TextLayoutService.Layout(NormalizeLineFeeds(strText), font, 48, new TextLayoutParams { WrapMode = WrapMode.NoWrap, EnableKinsoku=true, MultiLine = true });
            var measureSize = result.Size;
            return new SizeF(measureSize.Width + TextTolerance, measureSize.Height + TextTolerance);
        }

        public SizeF MeasureParagraphHeight(string strText, float width)
        {
            return MeasureParagraphHeight(strText, width, Font);
        }

        public SizeF MeasureParagraphHeight(string strText, float width, Document.Drawing.Font textFont)
        {
            // The tolerance is taken off the width so wrapping leaves room for the tolerance that
            // MeasureText adds. For example, a width of 2.0 inches lays out in about 1.9722.
            width -= TextTolerance;
            // A width at or below the tolerance, about 0.0278 inch, would leave no room to lay
            // out, so an empty size is returned instead of calling layout.
            if (width <= 0)
                return SizeF.Empty;
            // Unlike MeasureText, this uses the page's current alignment, wrap, spacing, angle and
            // direction settings, so the result depends on settings made earlier.
            var result = Canvas.TextLayoutService.Layout(
                NormalizeLineFeeds(strText),
                (GrapeCity.QuaveRen.Core.Document.Drawing.Font)textFont,
                width,
                new TextLayoutParams
            {
                HorizontalAlignment = TextAlignment,
                TextJustify = TextJustify,
                TextAngle = TextAngle,
                WrapMode = WrapMode,
                EnableKinsoku = State.EnableKinsoku,
                CharacterSpacing = CharacterSpacing,
                LineSpacing = LineSpacing,
                IsRtl = RightToLeft,
                MultiLine = true
            });
            // The size is returned without the tolerance added back.
            return result.Size;
        }

        /// <summary>
        /// Turns CRLF and lone CR into LF so layout sees one line break per break. "a\r\nb\rc"
        /// becomes "a\nb\nc". Null, empty or break-free input is returned unchanged.
        /// </summary>
        static string NormalizeLineFeeds(string inputString)
        {
            if (!string.IsNullOrEmpty(inputString)
                && inputString.IndexOfAny(new[] { '\n', '\r' }) >= 0)
                return inputString.Replace("\r\n", "\n").Replace("\r", "\n");
            return inputString;
        }

        #region Draw methods.

        /// <summary>
        /// Passed straight to the canvas; the meaning of the range is defined there.
        /// </summary>
        public void SetTextBoundsRange(float startPos, float endPos)
        {
            Canvas.SetTextBoundsRange(startPos, endPos);
        }

        /// <summary>
        /// Draws a recangle using the supplied parameters.
        /// </summary>
        /// <param name="left">
        /// The left position of the rectangle
        /// </param>
        /// <param name="top">
        /// The top position of the rectangle
        /// </param>
        /// <param name="width">
        /// The width.
        /// </param>
        /// <param name="height">
        /// The height.
        /// </param>
        public void DrawRect(float left, float top, float width, float height)
        {
            Canvas.DrawRect(left, top, width, height);
        }

        /// <summary>
        /// Draws a recangle using the supplied rectangle parameters.
        /// </summary>
        /// <param name="rc">
        /// A RectangleF that defines the outline to draw.
        /// </param>
        public void DrawRect(RectangleF rc)
        {
            Canvas.DrawRect(rc);
        }

        /// <summary>
        /// Draws a filled recangle using the supplied parameters.
        /// </summary>
        /// <param name="left">
        /// The left position of the rectangle
        /// </param>
        /// <param name="top">
        /// The top position of the rectangle
        /// </param>
        /// <param name="width">
        /// The width.
        /// </param>
        /// <param name="height">
        /// The height.
        /// </param>
        public void FillRect(float left, float top, float width, float height)
        {
            Canvas.FillRect(left, top, width, height);
        }

        /// <summary>
        /// Draws a filled recangle using the supplied rectangle parameters.
        /// </summary>
        /// <param name="rc">
        /// A RectangleF that defines the outline to draw.
        /// </param>
        public void FillRect(RectangleF rc)
        {
            Canvas.FillRect(rc);
        }

        /// <summary>
        /// Draws a rounded rectangle using the supplied parameters.
        /// </summary>
        /// <param name="left">
        /// The left position of the rectangle
        /// </param>
        /// <param name="top">
        /// The top position of the rectangle
        /// </param>
        /// <param name="width">
        /// The width of the rectangle
        /// </param>
        /// <param name="height">
        /// The height of the rectangle
        /// </param>
        /// <param name="edgeWidth">
        /// The width of the rectangle edge
        /// </param>
        /// <param name="edgeHeight">
        /// The height of the rectangle edge
        /// </param>
        public void DrawRoundRect(float left, float top, float width, float height, float edgeWidth, float edgeHeight)
        {
            Canvas.DrawRoundRect(left, top, width, height, edgeWidth, edgeHeight);
        }

        /// <summary>
        /// Draws a rounded rectangle using the supplied RectangleEdgeF structure.
        /// </summary>
        /// <param name="left">
        /// The left position of the rectangle
        /// </param>
        /// <param name="top">
        /// The top position of the rectangle
        /// </param>
        /// <param name="width">
        /// The width of the rectangle
        /// </param>
        /// <param name="height">
        /// The height of the rectangle
        /// </param>
        /// <param name="topLeftEdge">
        /// The width and height of the top-left corner arc
        /// </param>
        /// <param name="topRightEdge">
        /// The width and height of the top-right corner arc
        /// </param>
        /// <param name="bottomLeftEdge">
        /// The width and height of the bottom-left corner arc
        /// </param>
        /// <param name="bottomRightEdge">
        /// The width and height of the bottom-right corner arc
        /// </param>
        /// <param name="precision">
        /// the precision
        /// </param>
        public void DrawRoundRect(float left, float top, float width, float height, float topLeftEdge, float topRightEdge, float bottomLeftEdge, float bottomRightEdge, float precision)
        {
            Canvas.DrawRoundRect(left, top, width, height, topLeftEdge, topRightEdge, bottomLeftEdge, bottomRightEdge, precision);
        }

        /// <summary>
        /// Draws an ellipse using the supplied parameters.
        /// </summary>
        /// <param name="left">
        /// The left position of the rectangle
        /// </param>
        /// <param name="top">
        /// The top position of the rectangle
        /// </param>
        /// <param name="width">
        /// The width of the rectangle
        /// </param>
        /// <param name="height">
        /// The height of the rectangle.
        /// </param>
        public void DrawEllipse(float left, float top, float width, float height)
        {
            Canvas.DrawEllipse(left, top, width, height);
        }

        /// <summary>
        /// Writes a string to the specified device using the current Font, TextAlign and ForeColor properties.
        /// </summary>
        /// <param name="strText">
        /// The string to write.
        /// </param>
        /// <param name="left">
        /// The left position of the rectangle
        /// </param>
        /// <param name="top">
        /// The top position of the rectangle
        /// </param>
        /// <param name="width">
        /// The width of the rectangle
        /// </param>
        /// <param name="height">
        /// The height of the rectangle.
        /// </param>
        public void DrawText(string strText, float left, float top, float width, float height)
        {
            Canvas.DrawText(strText, left, top, width, height);
        }

        /// <summary>
        /// Writes a string to the specified device using the current Font, TextAlign and ForeColor properties.
        /// </summary>
        /// <param name="strText">
        /// The string to write.
        /// </param>
        /// <param name="text">
        /// A rectangle that defines the output area for the text.
        /// </param>
        public void DrawText(string strText, RectangleF text)
        {
            Canvas.DrawText(strText, text);
        }

        /// <summary>
        /// Writes a string to the specified device using the current Font, TextAlign, ForeColor and Minor fallback fonts.
        /// </summary>
        /// <param name="left">
        /// The left position of the rectangle
        /// </param>
        /// <param name="top">
        /// The top position of the rectangle
        /// </param>
        /// <param name="width">
        /// The width of the rectangle
        /// </param>
        /// <param name="height">
        /// The height of the rectangle.
        /// </param>
        /// <param name="astrText">
        /// Array of strings containing the text to be written for each level of script.
        /// </param>
        /// <param name="astrTextFallback">
        /// Array of fonts to use for fallback rendering of script. One for each level of scripty.
        /// </param>
        public void DrawTextFallback(string[] astrText, float left, float top, float width, float height, string[] astrTextFallback)
        {
            Canvas.DrawTextFallback(astrText, left, top, width, height, astrTextFallback);
        }

        /// <summary>
        /// Write the supplied strings to the device one over the other using the current Font, TextAlign and ForeColor properties.
        /// </summary>
        /// <param name="left">Left position</param>
        /// <param name="top">Top position</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="astrText">A string collection containing the text to write.</param>
        public void DrawText(string[] astrText, float left, float top, float width, float height)
        {
            Canvas.DrawText(astrText, left, top, width, height);
        }

        /// <summary>
        /// Write the supplied strings to the device one over the other using the current Font, TextAlign and ForeColor properties.
        /// </summary>
        /// <param name="astrText">A string collection containing the text to write.</param>
        /// <param name="text">A RectangleF that defines the string position on the device.</param>
        public void DrawText(string[] astrText, RectangleF text)
        {
            Canvas.DrawText(astrText, text);
        }

        /// <summary>
        /// Writes a string to the specified device as a link using the current Font, TextAlign and ForeColor properties.
        /// </summary>
        /// <param name="left">
        /// The left position of the rectangle
        /// </param>
        /// <param name="top">
        /// The top position of the rectangle
        /// </param>
        /// <param name="width">
        /// The width of the rectangle
        /// </param>
        /// <param name="height">
        /// The height of the rectangle.
        /// </param>
        /// <param name="strText">
        /// The string to write.
        /// </param>
        /// <param name="strLink">
        /// The bookmark of the report to open when the text is clicked.
        /// </param>
        public void DrawText(string strText, float left, float top, float width, float height, string strLink)
        {
            Canvas.DrawText(strText, left, top, width, height, strLink);
        }

        /// <summary>
        /// Writes a string to the specified device as a link using the current Font, TextAlign and ForeColor properties.
        /// </summary>
        /// <param name="strText">
        /// The string to write.
        /// </param>
        /// <param name="text">
        /// A rectangle tel defines the output area for the text.
        /// </param>
        /// <param name="strLink">
        /// The bookmark of the report to open when the text is clicked.
        /// </param>
        public void DrawText(string strText, RectangleF text, string strLink)
        {
            Canvas.DrawText(strText, text, strLink);
        }

        /// <summary>
        /// Writes a string to the specified device using the current Font, TextAlign, ForeColor and MinorFont properties.
        /// </summary>
        /// <param name="left">Left position of the rectangle</param>
        /// <param name="top">Top position of the rectangle</param>
        /// <param name="width">Width of the rectangle</param>
        /// <param name="height">Height of the rectangle.</param>
        /// <param name="strLink">The bookmark of the report to open when the text is clicked.</param>
        /// <param name="astrText">Array of strings containing the text to be written for each level of script.</param>
        /// <param name="astrTextFallback">Array of fonts to use for fallback rendering of script. One for each level of script</param>
        public void DrawTextFallback(string[] astrText, float left, float top, float width, float height, string strLink, string[] astrTextFallback)
        {
            Canvas.DrawTextFallback(astrText, left, top, width, height, strLink, astrTextFallback);
        }

        /// <summary>
        /// Write the supplied strings to the device one over the other as a link using the current Font, TextAlign and ForeColor properties.
        /// </summary>
        /// <param name="left">Left position</param>
        /// <param name="top">Top position</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="strLink">The bookmark of the report to open when the text is clicked.</param>
        /// <param name="astrText">A string collection containing the text to write.</param>
        public void DrawText(string[] astrText, float left, float top, float width, float height, string strLink)
        {
            Canvas.DrawText(astrText, left, top, width, height, strLink);
        }

        /// <summary>
        /// Write the supplied strings to the device one over the other as a link using the current Font, TextAlign and ForeColor properties.
        /// </summary>
        /// <param name="astrText">A string collection containing the text to write.</param>
        /// <param name="text">A RectangleF that defines the string position on the device.</param>
        /// <param name="strLink">The bookmark of the report to open when the text is clicked.</param>
        public void DrawText(string[] astrText, RectangleF text, string strLink)
        {
            Canvas.DrawText(astrText, text, strLink);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void DrawEvaluationTextLink(string text, string link, RectangleF bounds)
        {
            Canvas.DrawEvaluationTextLink(text, link, bounds);
        }

        public void DrawImage(DocumentImage image, float left, float top, float width, float height)
        {
            // An empty link string is passed for a plain image.
            Canvas.DrawImage(image, left, top, width, height, "");
        }

        public void DrawImage(DocumentImage image, float left, float top, float width, float height, string title, string description)
        {
            Canvas.DrawImage(image, left, top, width, height, "", title, description);
        }

        /// <summary>
        /// The flag is accepted but not passed on, so this draws the same as the overload without
        /// it.
        /// </summary>
        public void DrawImage(DocumentImage image, Boolean managedImage, float left, float top, float width, float height)
        {
            Canvas.DrawImage(image, left, top, width, height, "");
        }

        public void DrawImage(DocumentImage image, RectangleF bounds)
        {
            Canvas.DrawImage(image, bounds, "");
        }

        /// <summary>
        /// The flag is accepted but not passed on.
        /// </summary>
        public void DrawImage(DocumentImage image, Boolean managedImage, RectangleF bounds)
        {
            Canvas.DrawImage(image, bounds, "");
        }

        public void DrawImage(DocumentImage image, float left, float top, float width, float height, string strLink)
        {
            Canvas.DrawImage(image, left, top, width, height, strLink);
        }

        public void DrawImage(DocumentImage image, float left, float top, float width, float height, string strLink, string title, string description)
        {
            Canvas.DrawImage(image, left, top, width, height, strLink, title, description);
        }

        /// <summary>
        /// The flag is accepted but not passed on.
        /// </summary>
        public void DrawImage(DocumentImage image, Boolean managedImage, float left, float top, float width, float height, string strLink)
        {
            Canvas.DrawImage(image, left, top, width, height, strLink);
        }

        public void DrawImage(DocumentImage image, RectangleF bounds, string strLink)
        {
            Canvas.DrawImage(image, bounds, strLink);
        }

        /// <summary>
        /// The flag is accepted but not passed on; the rectangle is used as the image bounds.
        /// </summary>
        public void DrawImage(DocumentImage image, Boolean imageChanged, RectangleF text, string strLink)
        {
            Canvas.DrawImage(image, text, strLink);
        }

        /// <summary>
        /// Returns the table the canvas creates so the caller can fill it.
        /// </summary>
        public PageTable DrawTable(RectangleF bounds)
        {
            return Canvas.DrawTable(bounds);
        }

        /// <summary>
        /// Saves the current clip region state.
        /// </summary>
        public void SaveClip()
        {
            // Pair each save with a RestoreClip so later drawing is not limited by an older
            // intersection.
            Canvas.SaveClip();
        }

        /// <summary>
        /// Restores the current clip region to its previous state.
        /// </summary>
        public void RestoreClip()
        {
            Canvas.RestoreClip();
        }

        /// <summary>
        /// Updates the current clip region to its intersection with the given clip.
        /// </summary>
        /// <param name="clip">The clip.</param>
        public void IntersectClip(RectangleF clip)
        {
            Canvas.IntersectClip(clip);
        }

        /// <summary>
        /// Updates the current clip region to its intersection with the given clip.
        /// </summary>
        /// <param name="left">Left position of the rectangle</param>
        /// <param name="top">Top position of the rectangle</param>
        /// <param name="width">Width of the rectangle</param>
        /// <param name="height">Height of the rectangle.</param>
        public void IntersectClip(float left, float top, float width, float height)
        {
            Canvas.IntersectClip(left, top, width, height);
        }

        public void DrawLine(float x1, float y1, float x2, float y2)
        {
            Canvas.DrawLine(x1, y1, x2, y2);
        }

        /// <summary>
        /// Draws a border with current border style properties.
        /// Note: Should be called after controls drawing - overlaps controls now!
        /// </summary>
        /// <param name="border">The border.</param>
        /// <param name="left">Left position of the rectangle</param>
        /// <param name="top">Top position of the rectangle</param>
        /// <param name="width">Width of the rectangle</param>
        /// <param name="height">Height of the rectangle.</param>
        public void DrawBorder(Border border, float left, float top, float width, float height)
        {
            Canvas.DrawBorder(border, left, top, width, height);
        }

        /// <summary>
        /// Draws a border with current border style properties.
        /// Note: Should be called after controls drawing - overlaps controls now!
        /// </summary>
        /// <param name="border">The border.</param>
        /// <param name="bounds">The bounds.</param>
        public void DrawBorder(Border border, RectangleF bounds)
        {
            Canvas.DrawBorder(border, bounds);
        }

        /// <summary>
        /// Draws a border with current border style properties.
        /// Note: Should be called after controls drawing - overlaps controls now!
        /// </summary>
        /// <param name="border">The border.</param>
        /// <param name="bounds">The bounds.</param>
        /// <param name="bWidthT">The width of the top border.</param>
        /// <param name="bWidthL">The width of the left border.</param>
        /// <param name="bWidthB">The width of the bottom border.</param>
        /// <param name="bWidthR">The width of the right border.</param>
        public void DrawBorder(Border border, RectangleF bounds, float bWidthT, float bWidthL, float bWidthB, float bWidthR)
        {
            Canvas.DrawBorder(border, bounds, bWidthT, bWidthL, bWidthB, bWidthR);
        }

        /// <summary>
        /// Builds the notice from a resource template and wraps it at docWidth using a fixed
        /// 9-point Arial, so the line count depends on the document width and not on the page font.
        /// </summary>
        protected sealed override string[] BuildEvalMessage(float docWidth)
        {
            // The second resource is chosen when IsPro is true.
            string str = !IsPro 
                ? GrapeCity.QuaveRen.AR.CommonResources.EvaluationNotice 
                : GrapeCity.QuaveRen.AR.CommonResources.EvaluationNoticePro;
            str = string.Format(str, VersionInfo.MajorVersion, VersionInfo.Copyright, "sales@vendor.example");
            // Uses the property directly rather than the canvas, so no canvas is created just to
            // build the notice.
            var result = TextLayoutService.Layout(str, new GrapeCity.QuaveRen.Document.Drawing.Font("Arial", 9), docWidth,
                new TextLayoutParams { MultiLine = true, WrapMode = WrapMode.WordWrap });
            return result.Strings;
        }

        /// <summary>
        /// Gets or sets the current Font.
        /// </summary>
        /// <seealso cref="GrapeCity.QuaveRen.Document.Drawing.Font"/>
        public GrapeCity.QuaveRen.Document.Drawing.Font Font
        {
            // Reading any drawing setting creates the canvas if needed; setting a service later
            // discards the value.
            get { return (GrapeCity.QuaveRen.Document.Drawing.Font) Canvas.Font; }
            set{ Canvas.Font = value;}
        }

        /// <summary>
        /// Gets or sets the current text foreground color
        /// </summary>
        public Color ForeColor
        {
            get { return Canvas.ForeColor; }
            set { Canvas.ForeColor = value; }
        }

        /// <summary>
        /// Gets or sets the TextAlign to use when writing text.
        /// </summary>
        /// <seealso cref="GrapeCity.QuaveRen.TextAlignment"/>
        public TextAlignment TextAlignment
        {
            get { return Canvas.TextAlignment; }
            set { Canvas.TextAlignment = value; }
        }

        /// <summary>
        /// Gets or sets the TextJustify to use when writing text.
        /// </summary>
        /// <seealso cref="GrapeCity.QuaveRen.TextJustify"/>
        public TextJustify TextJustify {
            get { return Canvas.TextJustify; }
            set { Canvas.TextJustify = value; }
        }

        public VerticalTextAlignment VerticalTextAlignment
        {
            get { return Canvas.VerticalTextAlignment; }
            set { Canvas.VerticalTextAlignment = value; }
        }

        /// <summary>
        /// Gets or sets the contents will wrap inside the element's bounding rectangle when its text reaches the edge of its containing box or not.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Do not use this property, use WrapMode instead")]
        public bool WordWrap
        {
            get { return Canvas.WordWrap; }
            set { Canvas.WordWrap = value; }
        }

        /// <summary>
        /// Gets or sets ShrinkToFit, NoWrap, or WordWrap now only affects text inside table and list.
        /// </summary>
        public WrapMode WrapMode
        {
            get { return Canvas.WrapMode; }
            set { Canvas.WrapMode = value; }
        }

        /// <summary>
        /// Gets or sets the space between characters in 1/20th of points
        /// </summary>
        public float CharacterSpacing
        {
            get { return Canvas.CharacterSpacing; }
            set { Canvas.CharacterSpacing = value; }
        }

        /// <summary>
        /// Gets or sets a value which specifying whether wide (> normal height) text is squished to fit in cell
        /// </summary>
        public float ScaleX
        {
            get { return Canvas.ScaleX; }
            set { Canvas.ScaleX = value; }
        }

        /// <summary>
        /// Gets or sets the space between lines in 1/20th of points
        /// </summary>
        public float LineSpacing
        {
            get { return Canvas.LineSpacing; }
            set { Canvas.LineSpacing = value; }
        }

        /// <summary>
        /// Gets or sets the current text background color
        /// </summary>
        public Color BackColor
        {
            get { return Canvas.BackColor; }
            set { Canvas.BackColor = value; }
        }

        /// <summary>
        /// Gets or sets the TextRotation to use when writing text.
        /// </summary>
        public bool VerticalText
        {
            get { return Canvas.VerticalText; }
            set { Canvas.VerticalText = value; }
        }

        /// <summary>
        /// Gets or sets the width of the drawing pen.
        /// </summary>
        public short PenWidth
        {
            get { return Canvas.PenWidth; }
            set { Canvas.PenWidth = value; }
        }

        /// <summary>
        /// Gets or sets the style of the drawing pen.
        /// </summary>
        /// <seealso cref="PenStyles"/>
        public PenStyles PenStyle
        {
            get { return Canvas.PenStyle; }
            set { Canvas.PenStyle = value; }
        }

        /// <summary>
        /// Gets or sets the text angle used when writing text
        /// </summary>
        public int TextAngle
        {
            get { return Canvas.TextAngle; }
            set { Canvas.TextAngle = value; }
        }

        /// <summary>
        /// Gets or sets the text rendering mode
        /// </summary>
        public TextRenderHint TextRenderHint
        {
            get { return Canvas.TextRenderHint; }
            set { Canvas.TextRenderHint = value; }
        }

        /// <summary>
        /// Gets or sets tab stops
        /// </summary>
        public TabStopsItem.TabStop[] TabStops
        {
            get { return Canvas.TabStops; }
            set { Canvas.TabStops = value; }
        }

        /// <summary>
        /// Gets or sets the value which specifies, whether the text has right to left direction.
        /// </summary>
        public bool RightToLeft
        {
            get { return Canvas.RightToLeft; }
            set { Canvas.RightToLeft = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="PaddingEx"/> value which defines what is indent between border of this page and text.
        /// </summary>
        public PaddingEx Padding
        {
            get { return Canvas.Padding; }
            set { Canvas.Padding = value; }
        }

        /// <summary>
        /// Draws a double line using the supplied parameters.
        /// </summary>
        /// <param name="x1">X-coordinate of the start point</param>
        /// <param name="y1">Y-coordinate of the start point</param>
        /// <param name="x2">X-coordinate of the end point</param>
        /// <param name="y2">Y-coordinate of the end point</param>
        /// <example>
        /// <code>
        /// this.secDetail.Height = 1;
        /// page.DrawDoubleLine(0, 0, 720, 20);
        /// </code>
        /// </example>
        public void DrawDoubleLine(float x1, float y1, float x2, float y2)
        {
            PageDoubleLineExtensions.DrawDoubleLine(Canvas, x1, y1, x2, y2);
        }

        /// <summary>
        /// Draws an ellipse double line using the supplied parameters.
        /// </summary>
        /// <param name="left">The left position of the ellipse double line</param>
        /// <param name="top">The top position of the ellipse double line</param>
        /// <param name="width">The width of the ellipse double line</param>
        /// <param name="height">The height of the ellipse double line.</param>
        public void DrawEllipseDoubleLine(float left, float top, float width, float height)
        {
            PageDoubleLineExtensions.DrawEllipseDoubleLine(Canvas, left, top, width, height);
        }

        /// <summary>
        /// Draws a rounded rectangle double line using the supplied parameters.
        /// </summary>
        /// <param name="left">The left position of the rectangle.</param>
        /// <param name="top">The top position of the rectangle.</param>
        /// <param name="width">The width of the rectangle.</param>
        /// <param name="height">The height of the rectangle.</param>
        /// <param name="topLeftEdge">The width and height of the top-left corner arc.</param>
        /// <param name="topRightEdge">The width and height of the top-right corner arc</param>
        /// <param name="bottomLeftEdge">The width and height of the bottom-left corner arc</param>
        /// <param name="bottomRightEdge">The width and height of the bottom-right corner arc</param>
        /// <param name="precision">The precision of the rounded rectangle double line.</param>
        public void DrawRoundRectDoubleLine(float left, float top, float width, float height, float topLeftEdge, float topRightEdge, float bottomLeftEdge, float bottomRightEdge, float precision)
        {
            PageDoubleLineExtensions.DrawRoundRectDoubleLine(Canvas, left, top, width, height, topLeftEdge, topRightEdge, bottomLeftEdge, bottomRightEdge, precision);
        }

        /// <summary>
        /// Draws an input text box field using the specified parameters.
        /// </summary>
        /// <param name="bounds">The bounds of the specified text box rectangle</param>
        /// <param name="fieldName">The name of the input field</param>
        /// <param name="readOnly">Whether the field is read only or not</param>
        /// <param name="required">Whether an entry is required in this field or not</param>
        /// <param name="borderStyle">The border style</param>
        /// <param name="borderWidth">The width of the border</param>
        /// <param name="borderColor">The color of the border color</param>
        /// <param name="maxLength">The maximum length of the input field</param>
        /// <param name="multiline">Whether the field is for multiline input text or not</param>
        /// <param name="password">Whether the field is for a password or not</param>
        /// <param name="spellCheck">Whether spell check is to be performed or not</param>
        /// <param name="alignment">The container alignment</param>
        /// <param name="textArray">The contained text array.</param>
        public void DrawTextInputField(RectangleF bounds, string fieldName, bool readOnly, bool required, InputBorderStyle borderStyle, float borderWidth, Color borderColor, int maxLength, bool multiline, bool password, bool spellCheck, InputTextAlign alignment, string[] textArray)
        {
            this.Canvas.DrawTextInputField(bounds, fieldName, readOnly, required, borderStyle, borderWidth, borderColor, maxLength, multiline, password, spellCheck, alignment, textArray);
        }

        /// <summary>
        /// Draws a check box input field using the supplied parameters.
        /// </summary>
        /// <param name="bounds">The bounds of the rectangle</param>
        /// <param name="fieldName">The name of the input field</param>
        /// <param name="readOnly">Whether the checkbox is read only or not</param>
        /// <param name="required">Whether an entry is required in this field or not</param>
        /// <param name="borderStyle">The border style</param>
        /// <param name="borderWidth">The width of the border</param>
        /// <param name="borderColor">The border color</param>
        /// <param name="checked">Whether the checkbox is checked or not checked</param>
        /// <param name="checkSize">The size of the check</param>
        /// <param name="checkStyle">The style of the check</param>
        public void DrawCheckBoxInputField(RectangleF bounds, string fieldName, bool readOnly, bool required, InputBorderStyle borderStyle, float borderWidth, Color borderColor, bool @checked, float checkSize, InputCheckStyle checkStyle)
        {
            this.Canvas.DrawCheckBoxInputField(bounds, fieldName, readOnly, required, borderStyle, borderWidth, borderColor, @checked, checkSize, checkStyle);
        }

        #endregion // ~ Draw methods.

        /// <summary>
        /// Loads this report  page from  the specified file.
        /// </summary>
        /// <param name="strFileName">File containing page data </param>
        /// <returns>True if load succeeded, false otherwise </returns>
        /// <seealso cref="Page.Save(string)"/>
        public bool Load(string strFileName)
        {
            return Load(strFileName, this.Canvas.ImageConverterService);
        }

        /// <summary>
        /// Loads this report  page from  the specified Stream.
        /// </summary>
        /// <param name="stm">File containing page data </param>
        /// <returns>True if load succeeded, false otherwise </returns>
        /// <seealso cref="Page.Save(System.IO.Stream)"/>
        public bool Load(System.IO.Stream stm)
        {
            return Load(stm, this.Canvas.ImageConverterService);
        }

        /// <summary>
        /// Creates a new Page instance from the existing one
        /// </summary>
        public override object Clone()
        {
            // The copy shares this page's service instances rather than getting its own.
            Section.Page docPage = new Section.Page(this._textLayoutService, this._imageConverterService);

            // core members
            base.FillCloneCore(docPage);

            // gcEngine members
            if (Canvas.Fonts != null)
            {
                docPage.Canvas.Fonts = new FontsCollection();
                foreach (Document.Drawing.Font f in Canvas.Fonts)
                {
                    docPage.Canvas.Fonts.Add(f.Clone() as Document.Drawing.Font);
                }
            }
            // document.Page members
            docPage.State = base.State.Clone();
            // Kinsoku follows the wrap mode: on for every mode except character wrapping.
            docPage.State.EnableKinsoku = base.State.WrapMode != WrapMode.CharWrap;
            
            return docPage;
        }
    }
}
