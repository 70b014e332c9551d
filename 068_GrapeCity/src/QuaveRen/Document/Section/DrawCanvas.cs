using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.ResourceStorage;
using GrapeCity.QuaveRen.Core.Document.Support;
using GrapeCity.QuaveRen.Document.Drawing;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Defines a drawing surface.
	/// </summary>
	/// <remarks>Use this object to vector drawing records to draw or print a graphical image.</remarks>
	public sealed class DrawCanvas
    {
        /// <summary>
        /// The canvas holds no drawing state of its own. Items, units, fonts, resources and render
        /// state are all read from this page, so two canvases on one page share everything.
        /// </summary>
        private readonly Core.Document.Page _page;

        internal Core.Document.ResourceStorage.ResourceManager Resources
        {
            get { return _page.Resources; }
        }

        internal RenderState State
        {
            get { return _page.State; }
        }

        /// <summary>
        /// Gets the device information.
        /// </summary>
        public DeviceInfo DeviceInfo { get; }

        /// <summary>
        /// Gets the text layout service, used for layout texts.
        /// </summary>
        public ITextLayoutService TextLayoutService { get; }

        /// <summary>
        /// Gets the image persistence service.
        /// </summary>
        public IImagePersistenceService ImageService { get; }
        
        /// <summary>
        /// Gets or sets the fonts.
        /// </summary>
        public FontsCollection Fonts
        {
            get => _page.Fonts;
            set => _page.Fonts = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawCanvas"/> class with group collections.
        /// </summary>
        /// <param name="deviceInfo">The <see cref="DeviceInfo"/> used by current drawing surface.</param>
        /// <param name="textLayoutService">The text layout service, used for rendering texts.</param>
        /// <param name="imageService">The image persist service.</param>
        /// <param name="page">The page that provides processing of the canvas in the context of the page.</param>
        public DrawCanvas(DeviceInfo deviceInfo, ITextLayoutService textLayoutService, IImagePersistenceService imageService, Core.Document.Page page)
        {
            DeviceInfo = deviceInfo;
            // DeviceInfo is not null-checked here, but every coordinate conversion goes through
            // it.
            TextLayoutService = textLayoutService ?? throw new ArgumentNullException(nameof(textLayoutService));
            ImageService = imageService ?? throw new ArgumentNullException(nameof(imageService));
            
            _page = page ?? throw new ArgumentNullException(nameof(page));
        }

	    /// <summary>
	    /// Gets or sets a value determining the type of a background used by the drawing surface.
	    /// </summary>
	    /// <remarks>The background could be opaque or transparent.
	    /// If the Back style is Opaque, background is filled with BackColor, If Transparent, the background color is ignored.</remarks>
	    internal BackgroundStyle CanvasBackgroundStyle
		{
			get
			{
			    // The property has no backing field of its own. It reads the page render state, so
			    // it reflects changes made through BackColor as well.
			    return State.BackStyleTransparent ? BackgroundStyle.Transparent : BackgroundStyle.Opaque;
            }
			set
			{
				bool isTransparent = value == BackgroundStyle.Transparent;
				// A record is added only when the style actually changes, so repeated assignments
				// of the same style do not bloat the item list.
				if (State.BackStyleTransparent != isTransparent)
				{
                    State.BackStyleTransparent = isTransparent;
					if (value == BackgroundStyle.Opaque)
						this.CanvasItemsInternal.Add(new BackStyle(CanvasType.BackStyleOpaque));
					else
						this.CanvasItemsInternal.Add(new BackStyle(CanvasType.BackStyleTransparent));
				}
			}
		}

	    /// <summary>
	    /// The font record is emitted only when the index differs from the current one; the state
	    /// index itself is not updated here.
	    /// </summary>
	    internal void ApplyFontIndex(short index)
	    {
            if (State.CurrentFontIndex != index)
                this.CanvasItemsInternal.Add(new SelectFont(index));
        }

        /// <summary>
        /// Draws an unfilled rectangle.
        /// </summary>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the rectangle.</param>
        /// <param name="height">Height of the rectangle.</param>
        public void DrawRect(float left, float top, float width, float height)
		{
			// Units are read at each call, so changing Units between calls affects only the
			// records added afterwards.
			Units pu = _page.Units;
			this.CanvasItemsInternal.Add(
				new Rect(
                    DeviceInfo.ToInchesX(pu, left), 
                    DeviceInfo.ToInchesY(pu, top), 
                    DeviceInfo.ToInchesX(pu, width), 
                    DeviceInfo.ToInchesY(pu, height)
			));
		}

        /// <summary>
        /// Draws an unfilled rectangle.
        /// </summary>
        /// <param name="rc">The area inside this rectangle is not filled.</param>
        public void DrawRect(RectangleF rc)
		{
			Units pu = _page.Units;
			this.CanvasItemsInternal.Add(
				new Rect(
                    DeviceInfo.ToInchesX(pu, rc.X), 
                    DeviceInfo.ToInchesY(pu, rc.Y), 
                    DeviceInfo.ToInchesX(pu, rc.Width), 
                    DeviceInfo.ToInchesY(pu, rc.Height)
			));
		}

        /// <summary>
        /// Fills a rectangle with the BackColor.
        /// </summary>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the rectangle.</param>
        /// <param name="height">Height of the rectangle.</param>
        public void FillRect(float left, float top, float width, float height)
		{
			Units pu = _page.Units;
			this.CanvasItemsInternal.Add(
				new FillRect(
                    DeviceInfo.ToInchesX(pu, left), 
                    DeviceInfo.ToInchesY(pu, top), 
                    DeviceInfo.ToInchesX(pu, width), 
                    DeviceInfo.ToInchesY(pu, height)
			));
		}

        /// <summary>
        /// Fills a rectangle with the BackColor.
        /// </summary>
        /// <param name="rc">The rectangle to be filled.</param>
        public void FillRect(RectangleF rc)
		{
			Units pu = _page.Units;
			this.CanvasItemsInternal.Add(
				new FillRect(
                    DeviceInfo.ToInchesX(pu, rc.X), 
                    DeviceInfo.ToInchesY(pu, rc.Y), 
                    DeviceInfo.ToInchesX(pu, rc.Width), 
                    DeviceInfo.ToInchesY(pu, rc.Height)
			));
		}

        /// <summary>
        /// Draws an unfilled rectangle with round corners.
        /// </summary>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the rectangle.</param>
        /// <param name="height">Height of the rectangle.</param>
        /// <param name="edgeWidth">Horizontal Screen coordinate of corner arc.</param>
        /// <param name="edgeHeight">Vertical Screen coordinate of corner arc.</param>
        public void DrawRoundRect(float left, float top, float width, float height, float edgeWidth, float edgeHeight)
		{
			Units pu = _page.Units;
			this.CanvasItemsInternal.Add(
				new RoundRect(
					DeviceInfo.ToInchesX(pu, left),
					DeviceInfo.ToInchesY(pu, top),
					DeviceInfo.ToInchesX(pu, width),
					DeviceInfo.ToInchesY(pu, height),
					DeviceInfo.ToInchesX(pu, edgeWidth),
					DeviceInfo.ToInchesY(pu, edgeHeight)
				));
		}
		private static bool RectComp(float precision, float val1, float val2)
		{
		    // Both bounds are strict, so a difference exactly equal to precision counts as
		    // unequal. A precision of zero or less makes every comparison false, so the per-corner
		    // path is always taken.
		    return val1 < val2 + precision && val1 > val2 - precision;
		}
		/// <summary>
		/// Every value is compared against val1, not against its neighbour, so all values must lie
		/// within the open band around val1. An empty comps array reduces this to the single
		/// comparison of val1 and val2.
		/// </summary>
		private static bool RectComp(float precision, float val1, float val2, params float[] comps)
		{
		    if (!RectComp(precision, val1, val2))
		        return false;
		    foreach (float comp in comps)
		    {
		        if (!RectComp(precision, val1, comp))
		        {
		            return false;
		        }
		    }
		    return true;
		}
        /// <summary>
        /// Draws an unfilled rectangle in which round corners have a different radius.
        /// </summary>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the rectangle.</param>
        /// <param name="height">Height of the rectangle.</param>
        /// <param name="topLeftEdge">Horizontal Screen coordinate of top-left corner.</param>
        /// <param name="topRightEdge">Horizontal Screen coordinate of top-right corner.</param>
        /// <param name="bottomLeftEdge">Horizontal Screen coordinate of bottom-left corner.</param>
        /// <param name="bottomRightEdge">Horizontal Screen coordinate of bottom-right corner.</param>
        /// <param name="precision">Precision of coordinate comparison.</param>
		public void DrawRoundRect(float left, float top, float width, float height, float topLeftEdge, float topRightEdge, float bottomLeftEdge, float bottomRightEdge, float precision)
        {
            Units pu = _page.Units;
            // Four corner radii that all lie within the given precision of the top-left value
            // collapse into a plain RoundRect that uses the top-left value for both corner
            // dimensions; otherwise the per-corner RoundRectEx record is written. For example,
            // with precision 0.01 the radii 0.25, 0.255, 0.245 and 0.25 take the single-radius
            // path, while 0.25 and 0.3 do not.
            if (RectComp(precision, topLeftEdge, topRightEdge, bottomLeftEdge, bottomRightEdge))
            {
                this.CanvasItemsInternal.Add(
                    new RoundRect(
                       DeviceInfo.ToInchesX(pu, left),
                       DeviceInfo.ToInchesY(pu, top),
                       DeviceInfo.ToInchesX(pu, width),
                       DeviceInfo.ToInchesY(pu, height),
                       DeviceInfo.ToInchesX(pu, topLeftEdge),
                       DeviceInfo.ToInchesX(pu, topLeftEdge)
                    ));
            }
            else
            {
                this.CanvasItemsInternal.Add(
                    new RoundRectEx(
                       DeviceInfo.ToInchesX(pu, left),
                       DeviceInfo.ToInchesY(pu, top),
                       DeviceInfo.ToInchesX(pu, width),
                       DeviceInfo.ToInchesY(pu, height),
                       DeviceInfo.ToInchesX(pu, topLeftEdge),
                       DeviceInfo.ToInchesY(pu, topRightEdge),
                       DeviceInfo.ToInchesY(pu, bottomLeftEdge),
                       DeviceInfo.ToInchesX(pu, bottomRightEdge)
                    ));
            }
        }

        /// <summary>
        /// Draws an unfilled ellipse.
        /// </summary>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the ellipse.</param>
        /// <param name="height">Height of the ellipse.</param>
        public void DrawEllipse(float left, float top, float width, float height)
		{
			Units pu = _page.Units;
			this.CanvasItemsInternal.Add(
				new Ellipse(
					DeviceInfo.ToInchesX(pu, left),
					DeviceInfo.ToInchesY(pu, top),
					DeviceInfo.ToInchesX(pu, width),
					DeviceInfo.ToInchesY(pu, height)
				));
		}

        /// <summary>
        /// Draws the formatted text in the bounding rectangle specified.
        /// </summary>
        /// <param name="strText">Text string to draw.</param>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the text in the area.</param>
        /// <param name="height">Height of the text in the area.</param>
        public void DrawText(string strText, float left, float top, float width, float height)
        {
            // The clipping check runs on the caller's page-unit values before any conversion, so
            // the clipping stack holds rectangles in page units. Text that lies fully outside the
            // clip records nothing, not even the default font selection.
            if (State.ClippingStack.IsRectOutside(left, top, width, height))
                return;

            // An index of -1 means no font has been selected on this page yet. A default font is
            // selected first so that the text record that follows is preceded by a SelectFont
            // record.
            if(-1 == State.CurrentFontIndex)
                this.CreateDefaultFont();

            Units pu = _page.Units;
            var text = new RectangleF(DeviceInfo.ToInchesX(pu, left), DeviceInfo.ToInchesY(pu, top), 
                DeviceInfo.ToInchesX(pu, width), DeviceInfo.ToInchesY(pu, height));

            // The layout runs against the current state at the moment of the call. Alignment,
            // wrap, spacing, direction and kinsoku settings changed after this point do not reflow
            // text that was already recorded, because the broken lines are stored as plain
            // strings.
            TextLayoutResult layout = TextLayoutService.Layout(strText, Font, text.Width,
                new TextLayoutParams()
                {
                    HorizontalAlignment = TextAlignment,
                    VerticalAlignment = VerticalTextAlignment,
                    TextJustify = TextJustify,
                    WrapMode = this.WrapMode,
                    EnableKinsoku = State.EnableKinsoku,
                    CharacterSpacing = CharacterSpacing,
                    LineSpacing = LineSpacing,
                    IsRtl = RightToLeft,
                    MultiLine = true,
                });

		    // The rectangle was converted above, so these values go into the record unchanged.
		    this.CanvasItemsInternal.Add(new DrawText2(layout.Strings, text.Left, text.Top, text.Width, text.Height));
		}

        /// <summary>
        /// Draws the formatted text in the bounding rectangle specified.
        /// </summary>
        /// <param name="strText">Text string to draw.</param>
        /// <param name="text">A <see cref="RectangleF">RectangleF</see> that specifies the location of the text to draw.</param>
        public void DrawText(string strText, RectangleF text)
        {
            if (State.ClippingStack.IsRectOutside(text))
                return;

            if (-1 == State.CurrentFontIndex)
                this.CreateDefaultFont();

            Units pu = _page.Units;
            // Only the width is converted before layout because line breaking depends only on the
            // available width. The height and position are converted separately when the record is
            // built.
            TextLayoutResult layout = TextLayoutService.Layout(strText, Font,
                DeviceInfo.ToInchesX(pu, text.Width),
                new TextLayoutParams()
                {
                    HorizontalAlignment = TextAlignment,
                    VerticalAlignment = VerticalTextAlignment,
                    TextJustify = TextJustify,
                    WrapMode = this.WrapMode,
                    EnableKinsoku = State.EnableKinsoku,
                    CharacterSpacing = CharacterSpacing,
                    LineSpacing = LineSpacing,
                    IsRtl = RightToLeft,
                    MultiLine = true,
                });

            this.CanvasItemsInternal.Add(new DrawText2(layout.Strings, 
                DeviceInfo.ToInchesX(pu, text.Left),
                DeviceInfo.ToInchesY(pu, text.Top),
                DeviceInfo.ToInchesX(pu, text.Width),
                DeviceInfo.ToInchesY(pu, text.Height)));
        }

        /// <summary>
        /// Draws the text arranged in lines in the bounding rectangle with fallback.
        /// </summary>
        /// <param name="astrText">An array of text strings to draw.</param>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the text in the area.</param>
        /// <param name="height">Height of the text in the area.</param>
        /// <param name="astrTextFallback">An array of text strings to draw if astrText is null.</param>
        public void DrawTextFallback(string[] astrText, float left, float top, float width, float height, string[] astrTextFallback)
        {
            // The fallback array is stored with the record and is not examined here. A null
            // astrText is passed through unchanged.
            if (State.ClippingStack.IsRectOutside(left, top, width, height))
                return;

            if (-1 == State.CurrentFontIndex)
                this.CreateDefaultFont();

            Units pu = _page.Units;
            this.CanvasItemsInternal.Add(
                new DrawText2(
                    astrText,
                    DeviceInfo.ToInchesX(pu, left),
                    DeviceInfo.ToInchesY(pu, top),
                    DeviceInfo.ToInchesX(pu, width),
                    DeviceInfo.ToInchesY(pu, height),
                    astrTextFallback
                ));
        }

        /// <summary>
        /// Draws the text arranged in lines in the bounding rectangle.
        /// </summary>
        /// <param name="astrText">An array of text strings to draw.</param>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the text in the area.</param>
        /// <param name="height">Height of the text in the area.</param>
        public void DrawText(string[] astrText, float left, float top, float width, float height)
        {
            DrawTextFallback(astrText, left, top, width, height, null);
        }

        /// <summary>
        /// Draws the text arranged in lines in the bounding rectangle.
        /// </summary>
        /// <param name="astrText">An array of text strings to draw.</param>
        /// <param name="text">A <see cref="RectangleF">RectangleF</see> that specifies the location of the text to draw.</param>
        public void DrawText(string[] astrText, RectangleF text)
        {
            if (State.ClippingStack.IsRectOutside(text))
                return;

            if (-1 == State.CurrentFontIndex)
                this.CreateDefaultFont();

            Units pu = _page.Units;
            this.CanvasItemsInternal.Add(
                new DrawText2(
                    astrText, 
                    DeviceInfo.ToInchesX(pu, text.Left),
                    DeviceInfo.ToInchesY(pu, text.Top),
                    DeviceInfo.ToInchesX(pu, text.Width),
                    DeviceInfo.ToInchesY(pu, text.Height)
                ));
        }

        /// <summary>
        /// Draws the formatted text with hyperlink in the bounding rectangle.
        /// </summary>
        /// <param name="strText">Text string to draw.</param>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the text in the area.</param>
        /// <param name="height">Height of the text in the area.</param>
        /// <param name="strLink">Target URI of a link.</param>
        public void DrawText(string strText, float left, float top, float width, float height, string strLink)
        {
            if (State.ClippingStack.IsRectOutside(left, top, width, height))
                return;

            if (-1 == State.CurrentFontIndex)
                this.CreateDefaultFont();

            // Link text is stored as a single string without running it through the layout
            // service, unlike the RectangleF overload below, which breaks the text into lines
            // first.
            RectangleF text = DevicePixels(left, top, width, height);
            this.CanvasItemsInternal.Add(new DrawTextLink(new[] { strText }, text, strLink));
        }

        /// <summary>
        /// Draws the formatted text with hyperlink in the bounding rectangle.
        /// </summary>
        /// <param name="strText">Text string to draw.</param>
        /// <param name="text">A <see cref="RectangleF">RectangleF</see> that specifies the location of the text to draw.</param>
        /// <param name="strLink">Target URI of a link.</param>
        public void DrawText(string strText, RectangleF text, string strLink)
        {
            if (State.ClippingStack.IsRectOutside(text))
                return;

            if (-1 == State.CurrentFontIndex)
                this.CreateDefaultFont();

            RectangleF ptext = DevicePixels(text.Left, text.Top, text.Width, text.Height);
            TextLayoutResult layout = TextLayoutService.Layout(strText, Font, ptext.Width,
                new TextLayoutParams()
                {
                    HorizontalAlignment = TextAlignment,
                    VerticalAlignment = VerticalTextAlignment,
                    TextJustify = TextJustify,
                    WrapMode = this.WrapMode,
                    EnableKinsoku = State.EnableKinsoku,
                    CharacterSpacing = CharacterSpacing,
                    LineSpacing = LineSpacing,
                    IsRtl = RightToLeft,
                    MultiLine = true,
                });

            this.CanvasItemsInternal.Add(new DrawTextLink(layout.Strings, ptext, strLink));
        }

        /// <summary>
        /// Draws an evaluation watermark text with hyperlink.
        /// </summary>
        /// <remarks>
        /// The text is enclosed between evaluation start and end markers.
        /// </remarks>
        public void DrawEvaluationTextLink(string text, string link, RectangleF bounds)
        {
            // The start and end markers bracket whatever DrawText records. If the text is clipped
            // out, the two markers are still written with nothing between them.
            this.CanvasItemsInternal.Add(new EvaluationStart());
            this.DrawText(text, bounds, link);
            this.CanvasItemsInternal.Add(new EvaluationEnd());
        }

        /// <summary>
        /// Draws the text arranged in lines in the bounding rectangle in the other format.
        /// </summary>
        /// <param name="astrText">An array of text strings to draw.</param>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the text in the area.</param>
        /// <param name="height">Height of the text in the area.</param>
        /// <param name="strLink">Target URI of a link.</param>
        /// <param name="astrTextFallback">An array of text strings to draw if astrText is null.</param>
        public void DrawTextFallback(string[] astrText, float left, float top, float width, float height, string strLink, string[] astrTextFallback)
        {
            if (State.ClippingStack.IsRectOutside(left, top, width, height))
                return;

            if (-1 == State.CurrentFontIndex)
                this.CreateDefaultFont();

            RectangleF text = DevicePixels(left, top, width, height);
            this.CanvasItemsInternal.Add(
                new DrawTextLink(
                    astrText, 
                    text, 
                    strLink,
                    astrTextFallback
            ));
        }

        /// <summary>
        /// Draws the text arranged in lines in the bounding rectangle in the other format.
        /// </summary>
        /// <param name="astrText">An array of text strings to draw.</param>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the text in the area.</param>
        /// <param name="height">Height of the text in the area.</param>
        /// <param name="strLink">Target URI of a link.</param>
        public void DrawText(string[] astrText, float left, float top, float width, float height, string strLink)
        {
            DrawTextFallback(astrText, left, top, width, height, strLink, null);
        }

        /// <summary>
        /// Draws the text arranged in lines in the bounding rectangle in the other format.
        /// </summary>
        /// <param name="astrText">An array of text strings to draw.</param>
        /// <param name="text">A <see cref="RectangleF">RectangleF</see> that specifies the location of the text to draw.</param>
        /// <param name="strLink">Target URI of a link.</param>
        public void DrawText(string[] astrText, RectangleF text, string strLink)
        {
            if (State.ClippingStack.IsRectOutside(text))
                return;

            if (-1 == State.CurrentFontIndex)
                this.CreateDefaultFont();

            RectangleF ptext = DevicePixels(text.Left, text.Top, text.Width, text.Height);
            this.CanvasItemsInternal.Add(new DrawTextLink(astrText, ptext, strLink));
        }

        /// <summary>
        /// Draws the specified image at the position.
        /// </summary>
        /// <param name="image">An image object to be drawn.</param>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the image in the area.</param>
        /// <param name="height">Height of the image in the area.</param>
        public void DrawImage(Image image, float left, float top, float width, float height)
        {
            DrawImage(image, new RectangleF(left, top, width, height));
        }

        /// <summary>
        /// Draws the specified image at the position.
        /// </summary>
        /// <param name="image">An image object to be drawn.</param>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the image in the area.</param>
        /// <param name="height">Height of the image in the area.</param>
        /// <param name="title">The title of image.</param>
        /// <param name="description">The description of image.</param>
        public void DrawImage(Image image, float left, float top, float width, float height, string title, string description)
        {
            // The image is added to the page resources before the record exists. The record refers
            // to it only by key, and ManagedNoDispose is the storage type for every overload that
            // has no managedImage flag.
            ResourcedCanvasItem item = this.RegisterImage(image, ResourceStorageType.ManagedNoDispose,
                                                          new RectangleF(left, top, width, height));
            item.Desc = description;
            item.Title = title;
            CanvasItemsInternal.Add(item);
        }

        /// <summary>
        /// Draws the specified image at the position.
        /// </summary>
        /// <param name="image">An image object to be drawn.</param>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the image in the area.</param>
        /// <param name="height">Height of the image in the area.</param>
        /// <param name="strLink">Target URI of a link.</param>
        /// <param name="title">The title of image.</param>
        /// <param name="description">The description of image.</param>
        public void DrawImage(Image image, float left, float top, float width, float height, string strLink, string title, string description)
        {
            ResourcedCanvasItem item = this.RegisterImageLink(
                image, 
                ResourceStorageType.ManagedNoDispose, 
                new RectangleF(left, top, width, height), 
                strLink);
            item.Title = title;
            item.Desc = description;
            CanvasItemsInternal.Add(item);
        }

        /// <summary>
        /// Draws the specified image at the position.
        /// </summary>
        /// <param name="image">An image object to be drawn.</param>
        /// <param name="managedImage">Image is managed.</param>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the image in the area.</param>
        /// <param name="height">Height of the image in the area.</param>
        public void DrawImage(Image image, bool managedImage, float left, float top, float width, float height)
        {
            ResourcedCanvasItem item = RegisterImage(image, managedImage ? ResourceStorageType.ManagedNoDispose : ResourceStorageType.Unmanaged, new RectangleF(left, top, width, height));
            CanvasItemsInternal.Add(item);
        }

        /// <summary>
        /// Draws the specified image at the position.
        /// </summary>
        /// <param name="image">An image object to be drawn.</param>
        /// <param name="bounds">Rectangle where image should be drawn.</param>
        public void DrawImage(Image image, RectangleF bounds)
        {
            ResourcedCanvasItem item = this.RegisterImage(image, ResourceStorageType.ManagedNoDispose, bounds);
            CanvasItemsInternal.Add(item);
        }

        private ResourcedCanvasItem RegisterImage(Image image, ResourceStorageType managed, RectangleF bounds)
        {
            // The key returned here is what the record stores. The Image object itself is not kept
            // on the canvas item.
            Core.Document.ResourceStorage.ResourceKey key = this.Resources.Add(image, managed, ImageService);
            Units pu = _page.Units;
            var pb = new RectangleF(
                DeviceInfo.ToInchesX(pu, bounds.Left),
                DeviceInfo.ToInchesY(pu, bounds.Top),
                DeviceInfo.ToInchesX(pu, bounds.Width),
                DeviceInfo.ToInchesY(pu, bounds.Height));
            // The record type is chosen from the image's RawFormat. JPEG and EMF/WMF keep
            // dedicated records, and every other format, including bitmaps created in memory,
            // falls through to PngImage.
            if (image.RawFormat.Guid.CompareTo(ImageFormat.Jpeg.Guid) == 0)
            {
                return new JPEGImage(ImageService, key, pb.Left, pb.Top, pb.Width, pb.Height);
            }
            if (image.RawFormat.Guid.Equals(ImageFormat.Emf.Guid) || image.RawFormat.Guid.Equals(ImageFormat.Wmf.Guid))
            {
                return new EnhMeta(ImageService, key, pb.Left, pb.Top, pb.Width, pb.Height);
            }
            return new PngImage(ImageService, key, pb.Left, pb.Top, pb.Width, pb.Height);
        }

        private ResourcedCanvasItem RegisterImageLink(Image image, ResourceStorageType managed, RectangleF bounds, string navigateUrl)
        {
            Core.Document.ResourceStorage.ResourceKey key = this.Resources.Add(image, managed, ImageService);
            Units pu = _page.Units;
            var pb = new RectangleF(
                DeviceInfo.ToInchesX(pu, bounds.Left),
                DeviceInfo.ToInchesY(pu, bounds.Top),
                DeviceInfo.ToInchesX(pu, bounds.Width),
                DeviceInfo.ToInchesY(pu, bounds.Height));
            // The same format dispatch as RegisterImage, but it produces the link-carrying record
            // types.
            if (image.RawFormat.Guid.CompareTo(ImageFormat.Jpeg.Guid) == 0)
            {
                return new JPEGLink(ImageService, key, pb.Left, pb.Top, pb.Width, pb.Height, navigateUrl);
            }
            else if (image.RawFormat.Guid.Equals(ImageFormat.Emf.Guid) || image.RawFormat.Guid.Equals(ImageFormat.Wmf.Guid))
            {
                return new EnhMetaLink(ImageService, key, pb.Left, pb.Top, pb.Width, pb.Height, navigateUrl);
            }
            return new PngLink(ImageService, key, pb.Left, pb.Top, pb.Width, pb.Height, navigateUrl);
        }

        /// <summary>
        /// Draws the specified image at the position.
        /// </summary>
        /// <param name="image">An image object to be drawn.</param>
        /// <param name="managedImage">Image is managed.</param>
        /// <param name="bounds">Rectangle where image should be drawn.</param>
        public void DrawImage(Image image, bool managedImage, RectangleF bounds)
        {
            ResourcedCanvasItem item = RegisterImage(image, managedImage ? ResourceStorageType.ManagedNoDispose : ResourceStorageType.Unmanaged, bounds);
            CanvasItemsInternal.Add(item);
        }

        /// <summary>
        /// Draws the specified image at the position with hyperlink.
        /// </summary>
        /// <param name="image">An image object to be drawn.</param>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the image in the area.</param>
        /// <param name="height">Height of the image in the area.</param>
        /// <param name="strLink">Target URI of a link.</param>
        public void DrawImage(Image image, float left, float top, float width, float height, string strLink)
        {
            DrawImage(image, new RectangleF(left, top, width, height), strLink);
        }

        /// <summary>
        /// Draws the specified image at the position with hyperlink.
        /// </summary>
        /// <param name="image">An image object to be drawn.</param>
        /// <param name="managedImage">Image is managed.</param>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the image in the area.</param>
        /// <param name="height">Height of the image in the area.</param>
        /// <param name="strLink">Target URI of a link.</param>
        public void DrawImage(Image image, bool managedImage, float left, float top, float width, float height, string strLink)
        {
            ResourcedCanvasItem item = RegisterImageLink(image, managedImage ? ResourceStorageType.ManagedNoDispose : ResourceStorageType.Unmanaged, new RectangleF(left, top, width, height), strLink);
            CanvasItemsInternal.Add(item);
        }

        /// <summary>
        /// Draws the specified image at the position with hyperlink.
        /// </summary>
        /// <param name="image">An image object to be drawn.</param>
        /// <param name="bounds">Rectangle where image should be drawn.</param>
        /// <param name="strLink">Target URI of a link.</param>
        public void DrawImage(Image image, RectangleF bounds, string strLink)
        {
            ResourcedCanvasItem item = RegisterImageLink(image, ResourceStorageType.ManagedNoDispose, bounds, strLink);
            CanvasItemsInternal.Add(item);
        }

        /// <summary>
        /// Draws the specified image at the position with hyperlink.
        /// </summary>
        /// <param name="image">An image object to be drawn.</param>
        /// <param name="imageChanged">If the image is modifed.</param>
        /// <param name="text">A <see cref="RectangleF">RectangleF</see> that specifies the location of the image to draw.</param>
        /// <param name="strLink">Target URI of a link.</param>
        public void DrawImage(Image image, bool imageChanged, RectangleF text, string strLink)
        {
            DrawImage(image, text, strLink);
        }

        /// <summary>
        /// The bounds are stored as given, with no unit conversion; the Table receives DeviceInfo
        /// for its own conversions. The returned PageTable wraps the same Table instance that was
        /// just recorded, so later edits through it affect the recorded item.
        /// </summary>
        public PageTable DrawTable(RectangleF bounds)
        {
            var table = new Table(ImageService, DeviceInfo) {Bounds = bounds};
            this.CanvasItemsInternal.Add(table);
            return new PageTable(DeviceInfo, table);
        }

        /// <summary>
        /// Saves current graphics state.
        /// </summary>
        public void SaveClip()
        {
            // The clipping stack and the recorded PushClipRect must stay paired. The stack serves
            // the IsRectOutside checks here, and the record replays the push when rendering. Push
            // and restore calls must balance.
            State.ClippingStack.PushClipRect();
            this.CanvasItemsInternal.Add(new ClipRect(CanvasType.PushClipRect));
        }

        /// <summary>
        /// Restores current graphics state.
        /// </summary>
        public void RestoreClip()
        {
            // The state is popped before the record is added, which keeps the stack in step with
            // the PopClipRect record that follows.
            State.ClippingStack.PopClipRect();
            this.CanvasItemsInternal.Add(new ClipRect(CanvasType.PopClipRect));
        }

        /// <summary>
        /// Create a new clipping region from the intersection of the given region and the current clipping region.
        /// </summary>
        /// <param name="clip">The rectangular clipping region to be applied to the Graphics object.</param>
        public void IntersectClip(RectangleF clip)
        {
            Units pu = _page.Units;

            // The clip is intersected in page units first, because the clipping stack is compared
            // against unconverted text rectangles. Only the copy sent to the record is converted
            // afterwards. RectangleF is a struct, so the caller's value is not altered.
            State.ClippingStack.IntersectClipRect(clip);

            clip.X = DeviceInfo.ToInchesX(pu, clip.X);
            clip.Y = DeviceInfo.ToInchesY(pu, clip.Y);
            clip.Width = DeviceInfo.ToInchesX(pu, clip.Width);
            clip.Height = DeviceInfo.ToInchesY(pu, clip.Height);

            this.CanvasItemsInternal.Add(new IntersectClip(clip));
        }

        /// <summary>
        /// Applies the specified operation to the current clipping region and creates a new clipping
        /// region from the result of this operation. [Supports only the Intersect operation.]
        /// </summary>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the rectangle.</param>
        /// <param name="height">Height of the rectangle.</param>
        public void IntersectClip(float left, float top, float width, float height)
        {
            // Same order as the RectangleF overload: the unconverted values go to the clipping
            // stack, and the converted ones go to the record.
            State.ClippingStack.IntersectClipRect(left, top, width, height);

            Units pu = _page.Units;
            this.CanvasItemsInternal.Add(
                new IntersectClip(
                    new RectangleF(
					        DeviceInfo.ToInchesX(pu, left),
					        DeviceInfo.ToInchesY(pu, top),
					        DeviceInfo.ToInchesX(pu, width),
					        DeviceInfo.ToInchesY(pu, height)
            )));
        }

        /// <summary>
        /// Draws a line connecting the two points.
        /// </summary>
        /// <param name="x1">X-coordinate of the first point.</param>
        /// <param name="y1">Y-coordinate of the first point.</param>
        /// <param name="x2">X-coordinate of the second point.</param>
        /// <param name="y2">Y-coordinate of the second point.</param>
        public void DrawLine(float x1, float y1, float x2, float y2)
        {
            Units pu = _page.Units;
            this.CanvasItemsInternal.Add(
                new LineItem(
                    DeviceInfo.ToInchesX(pu, x1),
                    DeviceInfo.ToInchesY(pu, y1),
                    DeviceInfo.ToInchesX(pu, x2),
                    DeviceInfo.ToInchesY(pu, y2)
                ));
        }

        /// <summary>
        /// Draws the border rectangle by using the specified Border class values.
        /// </summary>
        /// <param name="border">Border class object that defines the border style.</param>
        /// <param name="left">X-coordinate of the left edge.</param>
        /// <param name="top">Y-coordinate of the top edge.</param>
        /// <param name="width">Width of the text in the border.</param>
        /// <param name="height">Height of the text in the border.</param>
        public void DrawBorder(Border border, float left, float top, float width, float height)
        {
            Units pu = _page.Units;
            this.CanvasItemsInternal.Add(
                new BorderItem(border,
                    DeviceInfo.ToInchesX(pu, left),
                    DeviceInfo.ToInchesY(pu, top),
                    DeviceInfo.ToInchesX(pu, width),
                    DeviceInfo.ToInchesY(pu, height)
                ));
        }

        /// <summary>
        /// Draws the border rectangle by using the specified Border class values.
        /// </summary>
        /// <param name="border">Border class object that defines the border style.</param>
        /// <param name="bounds">A <see cref="RectangleF">RectangleF</see> that specifies the location of the border to draw.</param>
        public void DrawBorder(Border border, RectangleF bounds)
        {
            Units pu = _page.Units;
            this.CanvasItemsInternal.Add(
                new BorderItem(border,
                    DeviceInfo.ToInchesX(pu, bounds.Left),
                    DeviceInfo.ToInchesY(pu, bounds.Top),
                    DeviceInfo.ToInchesX(pu, bounds.Width),
                    DeviceInfo.ToInchesY(pu, bounds.Height)
                ));
        }

        /// <summary>
        /// Draws the border rectangle by using the specified Border class values.
        /// Can have different widths on each side.
        /// </summary>
        /// <param name="border">Border class object that defines the border style.</param>
        /// <param name="bounds">A <see cref="RectangleF">RectangleF</see> that specifies the location of the border to draw.</param>
        /// <param name="bWidthT">The border width of the top side.</param>
        /// <param name="bWidthL">The border width of the left side.</param>
        /// <param name="bWidthB">The border width of the bottom side.</param>
        /// <param name="bWidthR">The border width of the right side.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void DrawBorder(Border border, RectangleF bounds, float bWidthT, float bWidthL, float bWidthB, float bWidthR)
        {
            Units pu = _page.Units;
            this.CanvasItemsInternal.Add(
                new BorderItem(border,
                    DeviceInfo.ToInchesX(pu, bounds.Left),
                    DeviceInfo.ToInchesY(pu, bounds.Top),
                    DeviceInfo.ToInchesX(pu, bounds.Width),
                    DeviceInfo.ToInchesY(pu, bounds.Height),
                    bWidthT,
                    bWidthL,
                    bWidthB,
                    bWidthR
                ));
        }

        /// <summary>
        /// Writes information about the text object into a section file.
        /// </summary>
        /// <param name="textInfo">An object that provides information about the text.</param>
        /// <remarks>Exporters that support writing text information in the output file use this information during file export.
        /// Before this method was called it is necessary to specify export settings.
        /// Otherwise this text information is converted into pixels and will be lost when the export process is finished.</remarks>
        public void WriteTextInfo(TextInfoItem textInfo)
        {
            // The item is added as given, without unit conversion or a clipping check.
            this.CanvasItemsInternal.Add(textInfo);
        }

        private IList<CanvasItem> CanvasItemsInternal
        {
            get { return _page.CanvasItemsInternal; }
        }

        /// <summary>
        /// Gets or sets the font assigned to the text and text fields of the section report.
        /// </summary>
        [XmlIgnore]
        public Font Font
        {
            get
            {
                // A missing state font is filled with the shared static DefaultFont without adding
                // it to Fonts or recording SelectFont. Reading this property therefore never
                // changes the item list.
                Font current = State.Font;
                if (current == null)
                    State.Font = DefaultFont;
                return State.Font;
            }
            set
            {
                // A null collection is replaced before the add, so setting a font never fails on a
                // page that has no font table yet.
                FontsCollection collection = Fonts;
                if (collection == null)
                    Fonts = new FontsCollection();
                
				// Fonts.Add returns the index stored as the current index, and the SelectFont
				// record carries that index cast to short. An index above short.MaxValue would
				// wrap when cast.
				State.CurrentFontIndex = Fonts.Add(value);
                this.CanvasItemsInternal.Add(new SelectFont((short)State.CurrentFontIndex));
                State.Font = value;
            }
        }

        /// <summary>
        /// Sets or gets foreground color for the output.
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return State.ForeColor;
            }
            set
            {
				// Colors are compared by ARGB value, so a named color and an equivalent ARGB color
				// count as equal and produce no record.
				if (State.ForeColor.ToArgb() != value.ToArgb())
				{
					State.ForeColor = value;
					// A fully transparent foreground also marks the pen as transparent in the
					// state. The PenStyle property does the same for PenStyles.Transparent, so
					// whichever setter runs last decides the flag.
					State.PenStyleTransparent = value.A == 0;
					this.CanvasItemsInternal.Add(new ForeColor(value));
				}
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of the text.
        /// </summary>
        public TextAlignment TextAlignment
        {
            get
            {
                return State.TextAlignment;
            }
            set
            {
                if (TextAlignment != value)
                {
                    State.TextAlignment = value;
                    // Any alignment other than Justify resets the justify type in the state to
                    // Auto. No Align record is written for that reset, only for the new alignment.
                    if (value != TextAlignment.Justify)
                        State.TextJustify = TextJustify.Auto;
                    this.CanvasItemsInternal.Add(new Align(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of the text strings.
        /// </summary>
        public VerticalTextAlignment VerticalTextAlignment
        {
            get
            {
                return State.VerticalTextAlignment;
            }
            set
            {
                if (VerticalTextAlignment != value)
                {
                    State.VerticalTextAlignment = value;
                    this.CanvasItemsInternal.Add(new Align(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets the justify type when the alignment type is Justify
        /// </summary>
        /// <exception cref="ArgumentException">Thrown if a value other than Auto is set while the alignment is not Justify.</exception>
        public TextJustify TextJustify
        {
            get
            {
                return State.TextJustify;
            }
            set
            {
                // A non-Auto justify type is accepted only while the alignment is Justify, so
                // TextAlignment must be set before TextJustify.
                if (this.TextAlignment != TextAlignment.Justify)
                {
                    if (value != TextJustify.Auto)
                        throw new ArgumentException(ResourceStrings.GetString(38221));
                }
                if (State.TextJustify != value)
                {
                    State.TextJustify = value;
                    this.CanvasItemsInternal.Add(new Align(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets the measurement units.
        /// </summary>
        public Units Units
        {
            get { return _page.Units; }
            set { _page.Units = value; }
        }

        [XmlIgnore]
        [Obsolete("Do not use this property, use WrapMode instead")]
        public bool WordWrap
        {
            // Any mode other than NoWrap reads as true, so CharWrap also reports true.
            get { return WrapMode != WrapMode.NoWrap; }
            set
            {
                if ( WordWrap != value )
                {
                    WrapMode = value ? WrapMode.WordWrap : WrapMode.NoWrap;
                }
            }
        }

        /// <summary>
        /// Gets or sets the text wrapping behaviour
        /// </summary>
        public WrapMode WrapMode
        {
            get
            {
                return State.WrapMode;
            }
            set
            {
                if (WrapMode != value)
                {
                    State.WrapMode = value;
                    // The second argument is true for every mode except CharWrap.
                    this.CanvasItemsInternal.Add(new WrapModeItem(value, value != WrapMode.CharWrap));
                }
            }
        }

        /// <summary>
        /// Gets or sets a spacing value between characters in canvas
        /// </summary>
        public float CharacterSpacing
        {
            get
            {
                return State.CharacterSpacing;
            }
            set
            {
                // Exact float comparison: any change, however small, adds a new record.
                if (CharacterSpacing != value)
                {
                    State.CharacterSpacing = value;
                    this.CanvasItemsInternal.Add(new SetCharacterSpacing(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets a horizontal scale of a font
        /// </summary>
        public float ScaleX
        {
            get
            {
                return State.ScaleX;
            }
            set
            {
                if (ScaleX != value)
                {
                    State.ScaleX = value;
                    this.CanvasItemsInternal.Add(new SetScaleX(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets a spacing value between lines of canvas text
        /// </summary>
        public float LineSpacing
        {
            get
            {
                return State.LineSpacing;
            }
            set
            {
                if (LineSpacing != value)
                {
                    State.LineSpacing = value;
                    this.CanvasItemsInternal.Add(new SetLineSpacing(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets the color used to fill background of text.
        /// </summary>
        public Color BackColor
        {
            get
            {
                return State.BackColor;
            }
            set
            {
                if (State.BackColor.ToArgb() != value.ToArgb())
                {
                    State.BackColor = value;
                    this.CanvasItemsInternal.Add(new BackColor(value));
                    // Any non-zero alpha makes the background opaque, and only alpha 0 makes it
                    // transparent. The style setter adds its own record only when the style flips.
                    if (value.A != 0)
                    {
                        CanvasBackgroundStyle = BackgroundStyle.Opaque;
                    }
                    else
                    {
                        CanvasBackgroundStyle = BackgroundStyle.Transparent;
                    }
                }
                
            }
        }

        /// <summary>
        /// Gets or sets a value determining is a text drawn vertically or not.
        /// </summary>
        public bool VerticalText
        {
            get
            {
                return State.VerticalText;
            }
            set
            {
                if (VerticalText != value)
                {
                    State.VerticalText = value;
                    this.CanvasItemsInternal.Add(new VerticalText(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets the pen thickness.
        /// </summary>
        public short PenWidth
        {
            get
            {
                return State.PenThickness;
            }
            set
            {
                if (PenWidth != value)
                {
                    State.PenThickness = value;
                    this.CanvasItemsInternal.Add(new PenWidth(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets the pen style.
        /// </summary>
        public PenStyles PenStyle
        {
            get
            {
                return State.PenStyle;
            }
            set
            {
                if (State.PenStyle != value)
                {
                    State.PenStyle = value;
                    State.PenStyleTransparent = value == PenStyles.Transparent;
                    this.CanvasItemsInternal.Add(new PenStyle(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets text angle.
        /// </summary>
        public int TextAngle
        {
            get
            {
                return State.TextAngle;
            }
            set
            {
                if (State.TextAngle != value)
                {
                    State.TextAngle = value;
                    this.CanvasItemsInternal.Add(new TextAngle(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets the rendering hint.
        /// </summary>
        /// <remarks>The value indicates whether text rendering involves anti-aliasing or ClearType.</remarks>
        public TextRenderHint TextRenderHint
        {
            get { return State.TextRenderingHint; }
            set
            {
                if (State.TextRenderingHint != value)
                {
                    State.TextRenderingHint = value;
                    this.CanvasItemsInternal.Add(new TextRenderHintItem(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets the current tab stops.
        /// </summary>
        /// <remarks>Rendering text tabulated.</remarks>
        public TabStopsItem.TabStop[] TabStops
        {
            get { return State.TabStops; }
            set
            {
                // Reference comparison on the array: assigning a new array with the same stops
                // still records an item, while mutating the current array in place records
                // nothing.
                if (State.TabStops != value)
                {
                    State.TabStops = value;
                    this.CanvasItemsInternal.Add(new TabStopsItem(value));
                }    
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text is drawn from right to left.
        /// </summary>
        public bool RightToLeft
        {
            get { return State.RightToLeft; }
            set 
            {
                if (State.RightToLeft != value)
                {
                    State.RightToLeft = value;
                    this.CanvasItemsInternal.Add(new RTL(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets the extra padding in device coordinates.
        /// </summary>
        public PaddingEx Padding
        {
            get { return State.Padding; }
            set
            {
                // A record is written only when the assigned padding differs from the stored one
                // under PaddingEx's own comparison.
                if (State.Padding != value)
                {
                    State.Padding = value;
                    this.CanvasItemsInternal.Add(new SetPadding(value));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether to enable kinsoku process for CJK character wrapping.
        /// </summary>
        /// <value><c>True</c> if should enable kinsoku.</value>
        public bool EnableKinsoku => State.EnableKinsoku;

        /// <summary>
        /// This method is intended for internal use and should be called only by QuaveRen.
        /// </summary>
        public void SetTextBoundsRange(float startPos, float endPos)
        {
            // An empty range, where start equals end, is ignored and adds no record.
            if (startPos != endPos)
                CanvasItemsInternal.Add(new TextBoundsRange(startPos, endPos));
        }

        /// <summary>
        /// The font is added to Fonts directly and then again through the Font setter, which adds
        /// it once more and records the SelectFont. A null Fonts collection would fail on the first
        /// add, before the setter's null check runs.
        /// </summary>
        private void CreateDefaultFont()
        {
            var defaultFont = new Font("Times New Roman", 8, FontStyle.Regular);
            Fonts.Add(defaultFont);
            Font = defaultFont;
        }

        /// <summary>
        /// Despite its name, this returns the same DeviceInfo conversion of page-unit values that
        /// the other draw methods apply inline.
        /// </summary>
        private RectangleF DevicePixels(float left, float top, float width, float height)
        {
            Units pu = _page.Units;
            return new RectangleF(
                DeviceInfo.ToInchesX(pu, left),
                DeviceInfo.ToInchesY(pu, top),
                DeviceInfo.ToInchesX(pu, width),
                DeviceInfo.ToInchesY(pu, height));
        }

		/// <summary>
		/// This single shared instance is what the Font getter falls back to. It is never added to
		/// a page's font table.
		/// </summary>
		private static readonly Font DefaultFont = new Font("Times New Roman", 8, FontStyle.Regular);
    }

}
