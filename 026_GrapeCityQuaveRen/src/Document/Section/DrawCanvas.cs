using System;
using System.ComponentModel;
using System.Drawing;
using FontStyle = System.Drawing.FontStyle;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// The default implementation of the <see cref="IDrawCanvas"/> interface.
    /// </summary>
    internal sealed class DrawCanvas : IDrawCanvas
    {
        private FontsCollection _fonts;
        private RenderContext _renderContext;
        /// <summary>
        /// These start values match the render state assumed before any item is recorded. Units
        /// default to inches, meaning no conversion.
        /// </summary>
        private BackgroundStyle _backgroundStyle = BackgroundStyle.Opaque;
		private Units _units = Units.Inches;
        /// <summary>
        /// The stack holds rectangles in caller units and is used only to skip text that falls
        /// outside the current clip.
        /// </summary>
        private readonly ClippingStack _clippingStack = new ClippingStack();

        private readonly Page _page;
        /// <summary>
        /// Instructions are appended in call order and replayed in that order, so style, font and
        /// clip items must come before the drawing they affect.
        /// </summary>
        private readonly System.Collections.Generic.IList<CanvasItem> _canvasItems;

        /// <summary>
        /// Creates a new instance of DrawCanvas class.
        /// </summary>
        /// <param name="page">A page that contains resources for a document.</param>
        /// <param name="canvasItems"> A list that accumulates canvas instructions. </param>
        internal DrawCanvas(Page page, System.Collections.Generic.IList<CanvasItem> canvasItems)
        {
            // Both arguments are required. The page supplies image resources and the list receives
            // every recorded instruction, in call order.
            if (page == null) { throw new ArgumentNullException("page"); }
            if (canvasItems == null) { throw new ArgumentNullException("canvasItems"); }
            _page = page;
            _canvasItems = canvasItems;
            _renderContext = new RenderContext();
        }

        /// <summary>
        /// Gets or sets the render context.
        /// </summary>
        internal RenderContext Context
        {
            get { return _renderContext; }
            set { _renderContext = value; }
        }

        /// <summary>
        /// Gets or sets the background painting mode.
        /// </summary>
        internal BackgroundStyle BackgroundStyle
        {
            get { return _backgroundStyle; }
            set
            {
                // The field starts as Opaque, so setting Opaque first records nothing. Only a real
                // change adds a BackStyle item.
                if (_backgroundStyle != value)
                {
                    _backgroundStyle = value;
					switch (value) {
						case BackgroundStyle.Transparent:
                            _canvasItems.Add(new BackStyle(CanvasType.BackStyleTransparent));
							break;
						case BackgroundStyle.Opaque:
                            _canvasItems.Add(new BackStyle(CanvasType.BackStyleOpaque));
							break;
					}
				}
			}
		}

        /// <summary>
        /// Selects the font to be used during text rendering.
        /// </summary>
        /// <param name="selectFontIn">Font index in the <see cref="PageRenderer.Fonts"/>.</param>
        internal void SelectFont(short selectFontIn)
        {
			// Only a change of index is recorded, and the comparison uses the context's current
			// font index.
			if (Context.CurrentFontIndex != selectFontIn)
				_canvasItems.Add(new SelectFont(selectFontIn));
		}

		#region Content definition implementation

		/// <summary>
		/// Inches, and any unit not listed, fall through unchanged. Every drawing call converts
		/// through these helpers, so recorded items are always in inches.
		/// </summary>
		internal static float ConvertUnitsToInchesX(Units units, float fx)
		{
			switch(units) {
				case Units.Centimeters:
					fx = Globals.CentimetersToInches(fx);
					break;
				case Units.Document:
					fx = Globals.DocumentToInches(fx);
					break;
				case Units.Pixels:
					fx = Globals.PixelToInchesX(fx);
					break;
			}
			return fx;
		}
		/// <summary>
		/// This is the reverse of ConvertUnitsToInchesX. Inches are returned unchanged.
		/// </summary>
		internal static float ConvertInchesToUnitsX(Units units, float fx)
		{
			switch(units) {
				case Units.Centimeters:
					fx = Globals.InchesToCentimeters(fx);
					break;
				case Units.Document:
					fx = Globals.InchesToDocument(fx);
					break;
				case Units.Pixels:
					fx = Globals.InchesToDeviceX(fx);
					break;
			}
			return fx;
		}
		internal static float ConvertUnitsToInchesY(Units units, float fy)
		{
			switch(units) {
				case Units.Centimeters:
					fy = Globals.CentimetersToInches(fy);
					break;
				case Units.Document:
					fy = Globals.DocumentToInches(fy);
					break;
				case Units.Pixels:
					fy = Globals.PixelToInchesY(fy);
					break;
			}
			return fy;
		}
		internal static float ConvertInchesToUnitsY(Units units, float fy)
		{
			switch(units) {
				case Units.Centimeters:
					fy = Globals.InchesToCentimeters(fy);
					break;
				case Units.Document:
					fy = Globals.InchesToDocument(fy);
					break;
				case Units.Pixels:
					fy = Globals.InchesToDeviceX(fy);
					break;
			}
			return fy;
		}
		/// <summary>
		/// Draws a rature at the specified position.
		/// </summary>
		public void DrawRect(float left, float top, float width, float height)
		{
            // Position and size are each converted, so a rectangle given in pixels is recorded
            // wholly in inches.
            _canvasItems.Add(
				new Rect(ConvertUnitsToInchesX(_units, left), ConvertUnitsToInchesY(_units, top),
						 ConvertUnitsToInchesX(_units, width), ConvertUnitsToInchesY(_units, height)));
		}
		/// <summary>
		/// Draws a rature at the specified position.
		/// </summary>
		public void DrawRect(RectangleF rc)
		{
            _canvasItems.Add(
				new Rect(ConvertUnitsToInchesX(_units, rc.X), ConvertUnitsToInchesY(_units, rc.Y),
						 ConvertUnitsToInchesX(_units, rc.Width), ConvertUnitsToInchesY(_units, rc.Height)));
		}
		public void FillRect(float left, float top, float width, float height)
		{
            _canvasItems.Add(
				new FillRect(ConvertUnitsToInchesX(_units, left), ConvertUnitsToInchesY(_units, top),
							 ConvertUnitsToInchesX(_units, width), ConvertUnitsToInchesY(_units, height)));
		}
		public void FillRect(RectangleF rc)
		{
            _canvasItems.Add(
				new FillRect(ConvertUnitsToInchesX(_units, rc.X), ConvertUnitsToInchesY(_units, rc.Y),
							 ConvertUnitsToInchesX(_units, rc.Width), ConvertUnitsToInchesY(_units, rc.Height)));
		}

		/// <summary>
		/// Draws the round rectangle.
		/// </summary>
		/// <param name="left">Position on X-axis.</param>
		/// <param name="top">Position on Y-axis.</param>
		/// <param name="width">Width of the rectangle.</param>
		/// <param name="height">Height of the rectangle.</param>
		/// <param name="edgeWidth">A horizontal ellipse that forms rounded corners.</param>
		/// <param name="edgeHeight">A vertical ellipse that forms rounded corners.</param>
		public void DrawRoundRect(float left, float top, float width, float height, float edgeWidth, float edgeHeight)
		{
            // The corner ellipse width follows the X conversion and its height the Y conversion.
            _canvasItems.Add(new RoundRect(ConvertUnitsToInchesX(_units, left), ConvertUnitsToInchesY(_units, top),
												  ConvertUnitsToInchesX(_units, width), ConvertUnitsToInchesY(_units, height),
												  ConvertUnitsToInchesX(_units, edgeWidth), ConvertUnitsToInchesY(_units, edgeHeight)));
		}

		#region precision algorithm
		/// <summary>
		/// This functionality decides whether given values (edge value, for example, value1)
		/// and base value (for example, value2) are almost equal. 
		/// </summary>
		/// <param name="precision">The maximum allowed deviation between the given value and the basic value.</param>
		/// <param name="value1">The edge value.</param>
		/// <param name="value2">The base value.</param>
		/// <returns>True if given values are equal or almost equal. False otherwise.</returns>
		private static bool IsAlmostEqual(float precision, float value1, float value2)
		{
			// Both bounds are strict. With precision 0.01 and value2 1.0, 1.005 is equal but 1.01
			// is not. A precision of 0 or less never matches, even for identical values.
			return value1 < value2 + precision && value1 > value2 - precision;
		}
		/// <summary>
		/// This functionality decides whether given values (edge values, for example, value1, value2, values)
		/// and basic value (for example, value1) are almost equal.
		/// </summary>
		/// <param name="precision">The maximum allowed deviation between the given values and the basic value. </param>
		/// <param name="value1">The basic value.</param>
		/// <param name="value2">The edge value.</param>
		/// <param name="values">The other edge values.</param>
		/// <returns>True if given values are equal or almost equal. False otherwise.</returns>
		private static bool IsAlmostEqual(float precision, float value1, float value2, params float[] values)
		{
			// Each value is compared with value1 only, not with the others. With precision 0.1,
			// the values 1.0, 0.95 and 1.05 pass, although 0.95 and 1.05 differ by 0.1.
			if (!IsAlmostEqual(precision, value1, value2)) return false;
			foreach (float value in values)
			{
				if (!IsAlmostEqual(precision, value1, value)) return false;
			}
			return true;
		}
		#endregion
		/// <summary>
		/// Draws a rounded rectangle.
		/// </summary>
		/// <param name="left">Position on X-axis.</param>
		/// <param name="top">Position on Y-axis.</param>
		/// <param name="width">Width of the rectangle.</param>
		/// <param name="height">Height of the rectangle.</param>
		/// <param name="topLeftEdge">A topLeftEdge ellipse that forms rounded corners.</param>
		/// <param name="topRightEdge">A topRightEdge ellipse that forms rounded corners.</param>
		/// <param name="bottomLeftEdge">A bottomLeftEdge ellipse that forms rounded corners.</param>
		/// <param name="bottomRightEdge">A bottomRightEdge ellipse that forms rounded corners.</param>
		/// <param name="precision">The maximum allowed deviation between the given values during comparing each other.</param>
		public void DrawRoundRect(float left, float top, float width, float height, float topLeftEdge, float topRightEdge, float bottomLeftEdge, float bottomRightEdge, float precision)
		{
			// When all four corner values are within precision of the top-left one, a plain
			// RoundRect is recorded using the top-left value. Otherwise a RoundRectEx keeps each
			// corner separately.
			if (IsAlmostEqual(precision, topLeftEdge, topRightEdge, bottomLeftEdge, bottomRightEdge))
			{
				_canvasItems.Add(new RoundRect(
					ConvertUnitsToInchesX(_units, left), ConvertUnitsToInchesY(_units, top),
					ConvertUnitsToInchesX(_units, width), ConvertUnitsToInchesY(_units, height),
					ConvertUnitsToInchesX(_units, topLeftEdge), ConvertUnitsToInchesX(_units, topLeftEdge)));
			}
			else
			{
				_canvasItems.Add(new RoundRectEx(
					ConvertUnitsToInchesX(_units, left), ConvertUnitsToInchesY(_units, top),
					ConvertUnitsToInchesX(_units, width), ConvertUnitsToInchesY(_units, height),
					ConvertUnitsToInchesX(_units, topLeftEdge), ConvertUnitsToInchesY(_units, topRightEdge),
					ConvertUnitsToInchesY(_units, bottomLeftEdge), ConvertUnitsToInchesX(_units, bottomRightEdge)));
			}
		}

		/// <summary>
		/// Draws an ellipse.
		/// </summary>
		/// <param name="left">Position on X-axis.</param>
		/// <param name="top">Position on Y-axis.</param>
		/// <param name="width">Width of the rectangle bounding the ellipse.</param>
		/// <param name="height">Height of the rectangle bounding the ellipse.</param>
        public void DrawEllipse(float left, float top, float width, float height)
		{
            _canvasItems.Add(
				new Ellipse(ConvertUnitsToInchesX(_units, left), ConvertUnitsToInchesY(_units, top),
							ConvertUnitsToInchesX(_units, width), ConvertUnitsToInchesY(_units, height)));
		}
		/// <summary>
		/// Draws text.
		/// </summary>
		public void DrawText(string strText, float left, float top, float width, float height)
		{
			// The clip test runs on the caller's units, before conversion, because the clipping
			// stack receives rectangles unconverted from IntersectClip. Text wholly outside the
			// current clip records nothing, and no default font is chosen for it.
			if (_clippingStack.IsRectOutside(left, top, width, height))
				return;
            // This must run before the RText is built, because the RText reads Font. When the
            // current font index is -1, no font has been selected, so an 8 pt Arial is added and
            // selected, which records a SelectFont item.
            EnsureFontWasInitialized(!(-1 == _renderContext.renderState.currentFontIndex));

			RText text = new RText(strText, Font, ForeColor) {
				Alignment = TextAlignment,
				VertAlignment = VerticalTextAlignment,
				TextJustify = TextJustify,
				MultiLine = true,
				TextAngle = 0.0F,
				WrapMode = this.WrapMode,
				Kinsoku = Context.EnableKinsoku,
				CharacterSpacing = CharacterSpacing,
				LineSpacing = LineSpacing,
				RightToLeft = RightToLeft
			};
			RectangleF rect = new RectangleF(
				ConvertUnitsToInchesX(_units, left), ConvertUnitsToInchesY(_units, top),
				ConvertUnitsToInchesX(_units, width), ConvertUnitsToInchesY(_units, height));
			// Text format
			using (GraphicsCache graphicsCache = new GraphicsCache(SafeGraphics.ReferenceGraphics))
				text.FormatText(graphicsCache, rect.Width);

			string[] textLines = text.GetLines();
			// When formatting yields no lines, nothing is recorded. Any default font picked above
			// stays selected.
			if (textLines != null)
                _canvasItems.Add(new DrawText2(textLines, rect.Left, rect.Top, rect.Width, rect.Height));
		}

		/// <summary>
		/// Draws text.
		/// </summary>
		public void DrawText(string strText, RectangleF text)
		{
			if (_clippingStack.IsRectOutside(text))
				return;

            EnsureFontWasInitialized(!(-1 == _renderContext.renderState.currentFontIndex));

			RText rtext = new RText(strText, Font, ForeColor) {
				Alignment = TextAlignment,
				VertAlignment = VerticalTextAlignment,
				TextJustify = TextJustify,
				MultiLine = true,
				TextAngle = 0.0F,
				WrapMode = this.WrapMode,
				Kinsoku = Context.EnableKinsoku,
				CharacterSpacing = CharacterSpacing,
				LineSpacing = LineSpacing,
				RightToLeft = RightToLeft
			};
			RectangleF rect = new RectangleF(ConvertUnitsToInchesX(_units, text.Left),
				ConvertUnitsToInchesY(_units, text.Top),
				ConvertUnitsToInchesX(_units, text.Width),
				ConvertUnitsToInchesY(_units, text.Height));
			// Text format
			using (GraphicsCache graphicsCache = new GraphicsCache(SafeGraphics.ReferenceGraphics))
				rtext.FormatText(graphicsCache, rect.Width);

			string[] textLines = rtext.GetLines();
			if (textLines != null)
				_canvasItems.Add(new DrawText2(textLines, ConvertUnitsToInchesX(_units, text.Left), ConvertUnitsToInchesY(_units, text.Top), ConvertUnitsToInchesX(_units, text.Width), ConvertUnitsToInchesY(_units, text.Height)));
		}

		public void DrawTextFallback(
            string[] astrText, float left, float top, float width, float height, string[] astrTextFallback)
		{
			if (_clippingStack.IsRectOutside(left, top, width, height))
				return;

			EnsureFontWasInitialized(!(-1 == _renderContext.renderState.currentFontIndex));

			// The lines are recorded as given, with no wrapping, because the caller formatted them
			// in advance.
			_canvasItems.Add(new DrawText2(astrText, ConvertUnitsToInchesX(_units, left), ConvertUnitsToInchesY(_units, top), ConvertUnitsToInchesX(_units, width), ConvertUnitsToInchesY(_units, height), astrTextFallback));
		}

		/// <summary>
		/// Draws a preformatted text. This functionality should be used if it is required to format the text in advance.
		/// </summary>
		/// <param name="astrText">The formatted text.</param>
		/// <param name="left">X coordinate of the top-left corner of the rectangle that bounds the text.</param>
		/// <param name="top">Y coordinate of the top-left corner of the rectangle that bounds the text.</param>
		/// <param name="width">The width of the rectangle that bounds the text.</param>
		/// <param name="height">The height of the rectangle that bounds the text.</param>
		public void DrawText(string[] astrText, float left, float top, float width, float height)
		{
            // Passing null means no fallback text.
            DrawTextFallback(astrText, left, top, width, height, null);
		}

		/// <summary>
		/// Draws a preformatted text. This functionality should be used if it is required to format the text in advance.
		/// </summary>
		/// <param name="astrText">The formatted text.</param>
		/// <param name="text">Rectangle that bounds the drawn text.</param>
		public void DrawText(string[] astrText, RectangleF text)
		{
			if (_clippingStack.IsRectOutside(text))
				return;

			EnsureFontWasInitialized(!(-1 == _renderContext.renderState.currentFontIndex));

			_canvasItems.Add(new DrawText2(astrText, ConvertUnitsToInchesX(_units, text.Left), ConvertUnitsToInchesY(_units, text.Top), ConvertUnitsToInchesX(_units, text.Width), ConvertUnitsToInchesY(_units, text.Height)));
		}
		
		public void DrawText(string strText, float left, float top, float width, float height, string strLink)
		{
			if (_clippingStack.IsRectOutside(left, top, width, height))
				return;

			EnsureFontWasInitialized(!(-1 == _renderContext.renderState.currentFontIndex));

			// No formatting is done here. The whole string becomes one line of the recorded text,
			// whatever the width.
			RectangleF wrcText = ToInches(left, top, width, height);

			// No need in formatting
			string[] astr = new string[] { strText };
			_canvasItems.Add(new DrawTextLink(astr, wrcText, strLink));
		}

		/// <summary>
		/// Draws text that is linked to particular URL.
		/// </summary>
		public void DrawText(string strText, RectangleF text, string strLink)
		{
			if (_clippingStack.IsRectOutside(text))
				return;

			EnsureFontWasInitialized(!(-1 == _renderContext.renderState.currentFontIndex));

			RText rtext = new RText(strText, Font, ForeColor) {
				Alignment = TextAlignment,
				TextJustify = TextJustify,
				VertAlignment = VerticalTextAlignment,
				MultiLine = true,
				TextAngle = 0.0F,
				WrapMode = this.WrapMode,
				Kinsoku = Context.EnableKinsoku,
				CharacterSpacing = CharacterSpacing,
				LineSpacing = LineSpacing,
				RightToLeft = RightToLeft
			};
			// Unlike the overload taking a single string and separate coordinates, this text is
			// wrapped to the width in inches before recording.
			RectangleF rect = ToInches(text.Left, text.Top, text.Width, text.Height);

			// Text format
			using (GraphicsCache graphicsCache = new GraphicsCache(SafeGraphics.ReferenceGraphics))
				rtext.FormatText(graphicsCache, rect.Width);

			string[] textLines = rtext.GetLines();
			_canvasItems.Add(new DrawTextLink(textLines, rect, strLink));
		}

		public void DrawEvaluationTextLink(string text, string link, RectangleF bounds)
		{
			// The EvaluationStart and EvaluationEnd markers are recorded even when the text is
			// clipped away and DrawText adds nothing between them.
			_canvasItems.Add(new EvaluationStart());
			DrawText(text, bounds, link);
			_canvasItems.Add(new EvaluationEnd());
		}

		public void DrawTextFallback(string[] astrText, float left, float top, float width, float height, string strLink, string[] astrTextFallback)
		{
			if (_clippingStack.IsRectOutside(left, top, width, height))
				return;

			EnsureFontWasInitialized(!(-1 == _renderContext.CurrentFontIndex));

			RectangleF wrcText = ToInches(left, top, width, height);

			// A fallback array is recorded alongside the preformatted lines. A null fallback comes
			// from the overload without one.
			_canvasItems.Add(new DrawTextLink(astrText, wrcText, strLink, astrTextFallback));
		}

		/// <summary>
		/// Draws a preformatted text as a hyperlink. This functionality should be used if it is required to format the text in advance.
		/// </summary>
		/// <param name="astrText">The formatted text.</param>
		/// <param name="left">X coordinate of the top-left corner of the rectangle that bounds the text.</param>
		/// <param name="top">Y coordinate of the top-left corner of the rectangle that bounds the text.</param>
		/// <param name="width">The width of the rectangle that bounds the text.</param>
		/// <param name="height">The height of the rectangle that bounds the text.</param>
		/// <param name="strLink">The URL.</param>
		public void DrawText(string[] astrText, float left, float top, float width, float height, string strLink)
		{
            // Passing null means no fallback text for the link.
            DrawTextFallback(astrText, left, top, width, height, strLink, null);
		}

		/// <summary>
		/// Draws a preformatted text as a hyperlink. This functionality should be used if it is required to format the text in advance.
		/// </summary>
		/// <param name="astrText">The formatted text.</param>
		/// <param name="text">Rectangle that bounds the drawn text.</param>
		/// <param name="strLink">The URL.</param>
		public void DrawText(string[] astrText, RectangleF text, string strLink)
		{
			if (_clippingStack.IsRectOutside(text))
				return;

			EnsureFontWasInitialized(!(-1 == _renderContext.CurrentFontIndex));

			RectangleF rect = ToInches(text.Left, text.Top, text.Width, text.Height);
			
			_canvasItems.Add(new DrawTextLink(astrText, rect, strLink));
		}

        /// <summary>
        /// Draws an image in the document.
        /// </summary>
        /// <param name="image">The image to be placed in the document.</param>
        /// <param name="left">X coordinate of the top-left corner of the image.</param>
        /// <param name="top">Y coordinate of the top-left corner of the image.</param>
        /// <param name="width">Width of the image.</param>
        /// <param name="height">Height of the image.</param>
        public void DrawImage(Image image, float left, float top, float width, float height)
        {
            // This builds the rectangle in caller units. CreateImageItem does the conversion to
            // inches.
            DrawImage(image, new RectangleF(left, top, width, height));
        }

        public void DrawImage(Image image, float left, float top, float width, float height, string title, string description)
        {
            var ici = CreateImageItem(image, ResourceStorage.ResourceStorageType.ManagedNoDispose, new RectangleF(left, top, width, height));
            ici.Desc = description;
            ici.Title = title;
            _canvasItems.Add(ici);
        }

        public void DrawImage(Image image, float left, float top, float width, float height, string strLink, string title, string description)
        {
            var ici = CreateImageItem(image, ResourceStorage.ResourceStorageType.ManagedNoDispose, new RectangleF(left, top, width, height), strLink);
            ici.Title = title;
            ici.Desc = description;
			_canvasItems.Add(ici);
		}

		/// <summary>
		/// Draws an image in the document in the specified location.
		/// </summary>
		/// <param name="image">The image to be placed in the document.</param>
		/// <param name="managedImage">
		/// Determines whether the image should be disposed by the report or by the host application.
		/// True in case the image should be disposed by the report, false otherwise.
		/// </param>
		/// <param name="left">X coordinate of the top-left corner of the image.</param>
		/// <param name="top">Y coordinate of the top-left corner of the image.</param>
		/// <param name="width">Width of the image.</param>
		/// <param name="height">Height of the image.</param>
		public void DrawImage(Image image, bool managedImage, float left, float top, float width, float height)
        {
            // Passing true stores the image as Managed, so the report disposes it. Passing false
            // stores it as Native, left to the host.
            var ici = CreateImageItem(image,
                managedImage ? ResourceStorage.ResourceStorageType.Managed : ResourceStorage.ResourceStorageType.Native,
                new RectangleF(left, top, width, height));
            _canvasItems.Add(ici);
		}

		/// <summary>
		/// Draws an image in the document.
		/// </summary>
		/// <param name="image">The image to be placed in the document.</param>
		/// <param name="bounds"></param>
		public void DrawImage(Image image, RectangleF bounds)
        {
            // Overloads without a managed flag use ManagedNoDispose.
            var ici = CreateImageItem(image, ResourceStorage.ResourceStorageType.ManagedNoDispose, bounds);
            _canvasItems.Add(ici);
        }
        
        private ResourcedCanvasItem CreateImageItem(Image image, ResourceStorage.ResourceStorageType stgType, RectangleF bounds)
        {
            // The image is added to the page resources before the item is built. Each call adds an
            // entry, even for an image already drawn, and the returned key ties the item to it.
            ResourceStorage.ResourceKey ri = _page.Resources.Add(image, stgType);
            float left = ConvertUnitsToInchesX(_units, bounds.Left);
            float top = ConvertUnitsToInchesY(_units, bounds.Top);
            float width = ConvertUnitsToInchesX(_units, bounds.Width);
            float height = ConvertUnitsToInchesY(_units, bounds.Height);
            // The item type is picked from Image.RawFormat. JPEG gives a JPEG item, EMF or WMF
            // gives a metafile item, and any other format, including in-memory bitmaps, gives a
            // PNG item.
            if (image.RawFormat.Guid.CompareTo(System.Drawing.Imaging.ImageFormat.Jpeg.Guid) == 0)
                return new JPEGImage(ri, left, top, width, height);
            if (image.RawFormat.Guid.Equals(System.Drawing.Imaging.ImageFormat.Emf.Guid) || image.RawFormat.Guid.Equals(System.Drawing.Imaging.ImageFormat.Wmf.Guid))
                return new EnhMeta(ri, left, top, width, height);
            return new PngImage(ri, left, top, width, height);
        }

        private ResourcedCanvasItem CreateImageItem(Image image, ResourceStorage.ResourceStorageType stgType, RectangleF bounds, string link)
        {
            ResourceStorage.ResourceKey ri = _page.Resources.Add(image, stgType);
            float left = ConvertUnitsToInchesX(_units, bounds.Left);
            float top = ConvertUnitsToInchesY(_units, bounds.Top);
            float width = ConvertUnitsToInchesX(_units, bounds.Width);
            float height = ConvertUnitsToInchesY(_units, bounds.Height);
            // These are the same format rules as the overload without a link, but each branch
            // builds the linked variant that carries link.
            if (image.RawFormat.Guid.CompareTo(System.Drawing.Imaging.ImageFormat.Jpeg.Guid) == 0)
                return new JPEGLink(ri, left, top, width, height, link);
            if (image.RawFormat.Guid.Equals(System.Drawing.Imaging.ImageFormat.Emf.Guid) || image.RawFormat.Guid.Equals(System.Drawing.Imaging.ImageFormat.Wmf.Guid))
                return new EnhMetaLink(ri, left, top, width, height, link);
            return new PngLink(ri, left, top, width, height, link);
        }

		/// <summary>
		/// Draws an image in the document in the specified location.
		/// </summary>
		/// <param name="image">The image to be placed in the document.</param>
		/// <param name="managedImage">
		/// Determines whether the image should be disposed by the report or by the host application.
		/// True in case the image should be disposed by the report, false otherwise.
		/// </param>
		/// <param name="bounds"></param>
		public void DrawImage(Image image, bool managedImage, RectangleF bounds)
        {
            var ici = CreateImageItem(image,
                managedImage ? ResourceStorage.ResourceStorageType.Managed : ResourceStorage.ResourceStorageType.Native,
                bounds);
            _canvasItems.Add(ici);
		}
		
		/// <summary>
		/// Draws an image as a hyperlink in the document.
		/// </summary>
		/// <param name="image">The image to be placed in the document.</param>
		/// <param name="left">X coordinate of the top-left corner of the image.</param>
		/// <param name="top">Y coordinate of the top-left corner of the image.</param>
		/// <param name="width">Width of the image.</param>
		/// <param name="height">Height of the image.</param>
		/// <param name="strLink">The URL.</param>
		public void DrawImage(Image image, float left, float top, float width, float height, string strLink)
		{
            // This delegates with ManagedNoDispose storage, like the other overloads without a
            // managed flag.
            DrawImage(image, new RectangleF(left, top, width, height), strLink);
        }

		/// <summary>
		/// Draws an image in the document in the specified location.
		/// </summary>
		/// <param name="image">The image to be placed in the document.</param>
		/// <param name="managedImage">
		/// Determines whether the image should be disposed by the report or by the host application.
		/// True in case the image should be disposed by the report, false otherwise.
		/// </param>
		/// <param name="left">X coordinate of the top-left corner of the image.</param>
		/// <param name="top">Y coordinate of the top-left corner of the image.</param>
		/// <param name="width">Width of the image.</param>
		/// <param name="height">Height of the image.</param>
		/// <param name="strLink">The URL.</param>
		public void DrawImage(Image image, bool managedImage, float left, float top, float width, float height, string strLink)
        {
            var ici = CreateImageItem(image,
                managedImage ? ResourceStorage.ResourceStorageType.Managed : ResourceStorage.ResourceStorageType.Native,
                new RectangleF(left, top, width, height), strLink);
            _canvasItems.Add(ici);
		}

		/// <summary>
		/// Draws an image in the document.
		/// </summary>
		/// <param name="image">The image to be placed in the document.</param>
		/// <param name="bounds"></param>
		/// <param name="strLink">The URL.</param>
		public void DrawImage(Image image, RectangleF bounds, string strLink)
        {
			ResourcedCanvasItem ici = CreateImageItem(image, ResourceStorage.ResourceStorageType.ManagedNoDispose, bounds, strLink);
            _canvasItems.Add(ici);		
		}

		public void DrawImage(Image image, bool imageChanged, RectangleF text, string strLink)
		{
			DrawImage(image, text, strLink);
		}

		/// <summary>
		/// Draws a table en.
		/// </summary>
		/// <returns>Returns a <see cref="PageTable"/>.</returns>
		public PageTable DrawTable(RectangleF bounds)
		{
			Table table = new Table();
			table.Bounds = bounds;
			_canvasItems.Add(table);
			// The returned PageTable wraps the Table already added, so later changes made through
			// it reach the recorded item.
			return new PageTable(table);
		}

        /// <summary>
        /// Saves the canvas state.
        /// </summary>
        public void SaveClip()
        {
            // The in-memory stack and the recorded PushClipRect item are changed together, so clip
            // tests made here stay in step with the clip the recorded instructions rebuild.
            _clippingStack.PushClipRect();
            _canvasItems.Add(new ClipRect(CanvasType.PushClipRect));
        }

        /// <summary>
        /// Restores the canvas state.
        /// </summary>
        public void RestoreClip()
        {
            // Every PopClipRect should pair with an earlier SaveClip, so the stack and the
            // recorded push and pop items stay balanced.
            _clippingStack.PopClipRect();
            _canvasItems.Add(new ClipRect(CanvasType.PopClipRect));
        }

		/// <summary>
		/// Performs intersection of the part of canvas that is being drawn and the visibility region.
		/// Useful if there are several objects to be drawn in their bounds and additional limitation
		/// is required.
		/// </summary>
		/// <param name="clip">A rectangle - the result of intersection of the provided rectangle and current visibility region. The part of canvas that is being drawn.</param>
		public void IntersectClip(RectangleF clip)
		{
			// The clipping stack gets the rectangle in caller units, matching the unconverted
			// rectangles later passed to IsRectOutside. Only the recorded IntersectClip item is
			// converted to inches. RectangleF is a struct, so changing clip below does not affect
			// the stack's copy.
			_clippingStack.IntersectClipRect(clip);
			clip.X = ConvertUnitsToInchesX(_units, clip.X);
			clip.Y = ConvertUnitsToInchesY(_units, clip.Y);
			clip.Width = ConvertUnitsToInchesX(_units, clip.Width);
			clip.Height = ConvertUnitsToInchesY(_units, clip.Height);
            _canvasItems.Add(new IntersectClip(clip));
		}

		public void IntersectClip(float left, float top, float width, float height)
		{
			// This keeps the same split as the RectangleF overload: caller units go to the stack
			// and inches go to the recorded item.
			_clippingStack.IntersectClipRect(left, top, width, height);
            _canvasItems.Add(new IntersectClip(
                new RectangleF(ConvertUnitsToInchesX(_units, left), ConvertUnitsToInchesY(_units, top),
                ConvertUnitsToInchesX(_units, width), ConvertUnitsToInchesY(_units, height))));
        }

        /// <summary>
        /// Draws a line on the document.
        /// </summary>
        public void DrawLine(float x1, float y1, float x2, float y2)
		{
            // Both end points are converted separately, so a line is recorded in inches whatever
            // Units says.
            _canvasItems.Add(
				new LineItem(ConvertUnitsToInchesX(_units, x1), ConvertUnitsToInchesY(_units, y1),
							 ConvertUnitsToInchesX(_units, x2), ConvertUnitsToInchesY(_units, y2)));
		}

		///<summary>
		///Draws a border.
		///<param name="border">Known borders as an instance of the <see cref="Border"/> class.</param>
		///<param name="left"><see cref="float"/>. The horizontal position of the upper left corner of the defined rectangle (at 100% zoom).</param>
		///<param name="top"><see cref="float"/>. vPosition								The vertical position of the upper left corner of the defined rectangle (at 100% zoom).</param>
		///<param name="width"><see cref="float"/>. The width of the defined rectangle (at 100% zoom).</param>
		///<param name="height"><see cref="float"/>. The height of the defined rectangle (at 100% zoom)</param>
		///</summary>
        public void DrawBorder(Border border, float left, float top, float width, float height)
		{
            _canvasItems.Add(
                new BorderItem(border, ConvertUnitsToInchesX(_units, left), ConvertUnitsToInchesY(_units, top),
							   ConvertUnitsToInchesX(_units, width), ConvertUnitsToInchesY(_units, height)));
		}

		///<summary>
		///Draws a border.
		///<param name="border">Known borders as an instance of the <see cref="Border"/> class.</param>
		///<param name="bounds">The rectangle that highlights the output.</param>
		///</summary>
        public void DrawBorder(Border border, RectangleF bounds)
		{
            _canvasItems.Add(
                new BorderItem(border, ConvertUnitsToInchesX(_units, bounds.Left),
							   ConvertUnitsToInchesY(_units, bounds.Top),
							   ConvertUnitsToInchesX(_units, bounds.Width),
							   ConvertUnitsToInchesY(_units, bounds.Height)));
		}

		///<summary>
		///Draws a border.
		///<param name="border">Known borders as an instance of the <see cref="Border"/> class.</param>
		///<param name="bounds">The rectangle that highlights the output.</param>
		///<param name="bWidthT"><see cref="float"/>. BorderWidthTop		The border width of the top border.</param>
		///<param name="bWidthL"><see cref="float"/>. BorderWidthLeft	The border width of the left border.</param>
		///<param name="bWidthB"><see cref="float"/>. BorderWidthBottom	The border width of the bottom border.</param>
		///<param name="bWidthR"><see cref="float"/>. BorderWidthRight	The border width of the right border.</param>
		///</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public void DrawBorder(Border border, RectangleF bounds, float bWidthT, float bWidthL, float bWidthB,
							   float bWidthR)
		{
            _canvasItems.Add(
                new BorderItem(border, ConvertUnitsToInchesX(_units, bounds.Left),
							   ConvertUnitsToInchesY(_units, bounds.Top),
							   ConvertUnitsToInchesX(_units, bounds.Width),
							   ConvertUnitsToInchesY(_units, bounds.Height), bWidthT, bWidthL, bWidthB, bWidthR));
		}
		#endregion

		#region Rendering context

		/// <summary>
		/// Gets the collection of fonts that are used during the document rendering.
		/// </summary>
		public FontsCollection Fonts
		{
			get
			{
				// The collection is created on first read, so Fonts never returns null unless null
				// is assigned through the setter.
				if (_fonts == null)
				{
					_fonts = new FontsCollection();
				}
				return _fonts;
			}
			set { _fonts = value; }
		}

		/// <summary>
		/// Gets or sets the current font.
		/// </summary>
        [XmlIgnore]
        public Font Font
		{
		    get { return _renderContext.Font; }
			set
			{
				// This ensures a collection exists before Fonts.Add below, even after null was
				// assigned through the Fonts setter.
				if (_fonts == null)
				{
					_fonts = new FontsCollection();
				}
				// The index returned by Fonts.Add becomes the current font and is narrowed to
				// short for SelectFont. A SelectFont item is recorded on every set, even for the
				// font already in use.
				_renderContext.renderState.currentFontIndex = Fonts.Add(value);
                _canvasItems.Add(new SelectFont((short)(_renderContext.renderState.currentFontIndex)));
				_renderContext.SetFont(value);
			}
	}
		/// <summary>
		/// Gets or sets the text color.
		/// </summary>
		public Color ForeColor
		{
			get { return _renderContext.ForeColor; }
			set
			{
				// Every style setter records an item only on a real change, so repeated identical
				// sets add nothing to the list.
				if (_renderContext.ForeColor != value)
				{
					_renderContext.ForeColor = value;
                    _canvasItems.Add(new ForeColor(value));
				}
			}
		}
 		/// <summary>
		/// Gets or sets the horizontal alignment of text.
		/// </summary>
		public TextAlignment TextAlignment
		{
			get { return _renderContext.TextAlignment; }
			set
			{
				if (_renderContext.TextAlignment != value)
				{
					_renderContext.TextAlignment = value;
					// Leaving Justify resets TextJustify to Auto in the context only. No
					// Align(TextJustify) item is recorded for this reset.
					if (value != TextAlignment.Justify)
						_renderContext.TextJustify = TextJustify.Auto;

                    _canvasItems.Add(new Align(value));
				}
			}
		}

		/// <summary>
		/// Gets or sets the vertical alignment of the text.
		/// </summary>
		public VerticalTextAlignment VerticalTextAlignment
		{
			get { return _renderContext.VerticalTextAlignment; }
			set
			{
				if (_renderContext.VerticalTextAlignment != value)
				{
					_renderContext.VerticalTextAlignment = value;

                    _canvasItems.Add(new Align(value));
				}
			}
		}

		/// <summary>
		/// Gets of sets text justify options
		/// </summary>
		public TextJustify TextJustify
		{
			get { return _renderContext.TextJustify; }
			set
			{
				// Order matters. TextAlignment must already be Justify before any value other than
				// Auto is set, or an ArgumentException is thrown. Auto is always accepted.
				if (TextAlignment != TextAlignment.Justify && value != TextJustify.Auto)
					throw new ArgumentException(
						"TextJustify options must be set after setting Alignment to Justify");

				if (_renderContext.TextJustify != value)
				{
					_renderContext.TextJustify = value;

                    _canvasItems.Add(new Align(value));
				}
			}
		}

		/// <summary>
		/// Changing Units affects only later calls. Items already recorded stay in inches.
		/// </summary>
		public Units Units
		{
			get { return _units; }
			set { _units = value; }
		}

		[XmlIgnore, Obsolete("Do not use this property, use WrapMode instead")]
		public bool WordWrap { get { return WrapMode != WrapMode.NoWrap; } set { if (WordWrap != value) WrapMode = value ? WrapMode.WordWrap : WrapMode.NoWrap; } }
		public WrapMode WrapMode
		{
			get { return Context.WrapMode; }
			set
			{
				if (WrapMode != value)
				{
					Context.WrapMode = value;
					// The second argument is true for every mode except CharWrap.
					_canvasItems.Add(new WrapModeItem(value, value != WrapMode.CharWrap));
				}
			}
		}

		public float CharacterSpacing
		{
			get { return Context.CharacterSpacing; }
			set
			{
				if (Context.CharacterSpacing != value)
				{
					Context.CharacterSpacing = value;
					_canvasItems.Add(new SetCharacterSpacing(value));
				}
			}
		}

		public float ScaleX
		{
			get { return Context.ScaleX; }
			set
			{
				if (Context.ScaleX != value)
				{
					Context.ScaleX = value;
                    _canvasItems.Add(new SetScaleX(value));
				}
			}
		}

		public float LineSpacing
		{
			get { return Context.LineSpacing; }
			set
			{
				if (Context.LineSpacing != value)
				{
					Context.LineSpacing = value;
                    _canvasItems.Add(new SetLineSpacing(value));
				}
			}
		}

		public Color BackColor
		{
			get
			{
                return Context.BackColor;
			}
			set
			{
				if (Context.BackColor != value)
				{
					Context.BackColor = value;
                    _canvasItems.Add(new BackColor(value));

					// An alpha of 0 switches the background mode to Transparent, and any other
					// alpha switches it to Opaque. BackgroundStyle records a BackStyle item only
					// when the mode actually changes, so the same alpha twice records one item.
					if (value.A == 0)
						this.BackgroundStyle = BackgroundStyle.Transparent;
					else
						this.BackgroundStyle = BackgroundStyle.Opaque;
				}
			}
		}

        public bool VerticalText
        {
            get { return Context.VerticalText; }
            set
            {
                if (Context.VerticalText != value)
                {
                    Context.VerticalText = value;
                    _canvasItems.Add(new VerticalText(value));
                }
            }
        }

		public short PenWidth
		{
			get { return Context.PenThickness; }
			set
			{
				if (Context.PenThickness != value)
				{
					Context.PenThickness = value;
                    _canvasItems.Add(new PenWidth(value));
				}
			}
		}

		public PenStyles PenStyle
		{
			get { return Context.PenStyle; }
			set
			{
				if (Context.PenStyle != value)
				{
					Context.PenStyle = value;
                    _canvasItems.Add(new PenStyle(value));
				}
			}
		}

        public int TextAngle
        {
            get { return Context.TextAngle; }
            set
            {
                if (Context.TextAngle != value)
                {
                    Context.TextAngle = value;
                    _canvasItems.Add(new TextAngle(value));
                }
            }
        }

		public TextRenderHint TextRenderHint
		{
			get { return Context.TextRenderHint; }
			set
			{
				if (Context.TextRenderHint != value)
				{
					Context.TextRenderHint = value;
					_canvasItems.Add(new TextRenderHintItem(value));
				}
			}
		}

		public TabStopsItem.TabStop[] TabStops
		{
			get { return Context.TabStops; }
			set
			{
				// Arrays are compared by reference, so a new array with the same stops still
				// records a TabStopsItem, while changing the elements of the current array records
				// nothing.
				if (Context.TabStops != value)
				{
					Context.TabStops = value;
					_canvasItems.Add(new TabStopsItem(value));
				}
			}
		}

		public bool RightToLeft
		{
			get { return Context.renderState.rightToLeft; }
			set
			{
				if (Context.renderState.rightToLeft != value)
				{
					Context.renderState.rightToLeft = value;
					_canvasItems.Add(new RTL(value));
				}
			}
		}

		public PaddingEx Padding
		{
			get { return Context.Padding; }
			set
			{
				if (Context.Padding != value)
				{
					Context.Padding = value;
					_canvasItems.Add(new SetPadding(value));
				}
			}
		}

		#endregion

		#region Text

		public void SetTextBoundsRange(float startPos, float endPos)
		{
			// Equal start and end positions record nothing.
			if(startPos != endPos)
				_canvasItems.Add(new TextBoundsRange(startPos, endPos));
		}

		#endregion

		private void EnsureFontWasInitialized(bool hasFont)
		{
			if (hasFont)
				return;

            // The index check before this call is what triggers the fallback; it applies only
            // while no font has been selected. Assigning Font then records the SelectFont item and
            // updates the render context.
            Font f = new Font("Arial", 8f, FontStyle.Regular);
			Fonts.Add(f);
			Font = f;
		}

		/// <summary>
		/// Converts a caller rectangle to inches using the current Units, X helpers for left and
		/// width, Y helpers for top and height.
		/// </summary>
		private RectangleF ToInches(float left, float top, float width, float height)
		{
			return new RectangleF(
				ConvertUnitsToInchesX(_units, left),
				ConvertUnitsToInchesY(_units, top),
				ConvertUnitsToInchesX(_units, width),
				ConvertUnitsToInchesY(_units, height));
		}
	}
}
