using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.ResourceStorage;
using GrapeCity.QuaveRen.Document.Drawing;
using Font = GrapeCity.QuaveRen.Document.Drawing.Font;
using FontStyle = GrapeCity.QuaveRen.Document.Drawing.FontStyle;
using Image = GrapeCity.QuaveRen.Document.Drawing.Image;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Main API class for storing information about section rendering.
	/// </summary>
	public sealed class DrawCanvas
	{
        private readonly Core.Document.Page _page;
        internal ResourceManager Resources => _page.Resources;
        internal RenderState State => _page.State;

        /// <summary>
        /// Gets device information.
        /// </summary>
        public DeviceInfo DeviceInfo { get; }

        /// <summary>
        /// Gets text layout service.
        /// </summary>
        public ITextLayoutService TextLayoutService { get; }

        /// <summary>
        /// Gets image converting service.
        /// </summary>
        public IImageConverterService ImageConverterService { get; }

        /// <summary>
        /// This is the shared fallback used by the Font getter when State has no font yet.
        /// </summary>
        private static readonly Font DefaultFont = new Font("Arial", 8f, FontStyle.Regular);

        /// <summary>
        /// Create class instance.
        /// </summary>
        /// <param name="deviceInfo">Current device info.</param>
        /// <param name="textLayoutService">Text layout service.</param>
        /// <param name="imageConverterService">Image convert service.</param>
        /// <param name="page"> Container for storing content.</param>
        public DrawCanvas(DeviceInfo deviceInfo, ITextLayoutService textLayoutService, IImageConverterService imageConverterService, GrapeCity.QuaveRen.Core.Document.Page page)
        {
            DeviceInfo = deviceInfo;
            // The services and the page are required. The device info is not checked, although
            // every coordinate conversion goes through it.
            TextLayoutService = textLayoutService ?? throw new ArgumentNullException(nameof(textLayoutService));
            ImageConverterService = imageConverterService ?? throw new ArgumentNullException(nameof(imageConverterService));
	        _page = page ?? throw new ArgumentNullException(nameof(page));
        }

        /// <summary>
        /// The getter is derived from State.BackStyleTransparent. The setter records an item only
        /// when the transparency flag actually changes, so repeated assignments of the same style
        /// add nothing to the page.
        /// </summary>
        internal BackgroundStyle BackgroundStyle
        {
            get => State.BackStyleTransparent ? BackgroundStyle.Transparent : BackgroundStyle.Opaque;
            set
            {
                bool v = value == BackgroundStyle.Transparent;
                if(State.BackStyleTransparent != v)
                {
                    State.BackStyleTransparent = v;
                    switch(value)
                    {
                        case BackgroundStyle.Transparent:
                            this.CanvasItems.Add(new BackStyle(CanvasType.BackStyleTransparent));
                            break;
                        case BackgroundStyle.Opaque:
                            this.CanvasItems.Add(new BackStyle(CanvasType.BackStyleOpaque));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// An item is recorded only when the requested index differs from State.CurrentFontIndex.
        /// State itself is not updated here.
        /// </summary>
        internal void SelectFont(short selectFontIn)
        {
            if(State.CurrentFontIndex != selectFontIn)
            {
                this.CanvasItems.Add(new SelectFont(selectFontIn));
            }
        }

        /// <summary>
        /// Draw rectangle.
        /// </summary>
        /// <param name="left">Left edge of rectangle.</param>
        /// <param name="top">Top edge of rectangle.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        public void DrawRect(float left, float top, float width, float height)
        {
            // Every coordinate is converted from the page's current Units to inches, with X and Y
            // handled separately. Changing Units afterwards does not alter items that are already
            // recorded.
            Units unitsSource = _page.Units;            
            this.CanvasItems.Add(new Rect(
				DeviceInfo.ConvertUnitsToInchesX(unitsSource, left), 
				DeviceInfo.ConvertUnitsToInchesY(unitsSource, top), 
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, width), 
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, height))
				);
        }

        /// <summary>
        /// Draw rectangle.
        /// </summary>
        /// <param name="rc">Rectangle properties (in current units).</param>
        public void DrawRect(RectangleF rc)
        {
			Units unitsSource = _page.Units;
            this.CanvasItems.Add(new Rect(
				DeviceInfo.ConvertUnitsToInchesX(unitsSource, rc.X), 
				DeviceInfo.ConvertUnitsToInchesY(unitsSource, rc.Y), 
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, rc.Width), 
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, rc.Height))
				);
        }


        /// <summary>
        /// Fill rectangle.
        /// </summary>
        /// <param name="left">Left edge of rectangle.</param>
        /// <param name="top">Top edge of rectangle.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        public void FillRect(float left, float top, float width, float height)
        {
            Units unitsSource = _page.Units;
            this.CanvasItems.Add(new FillRect(
				DeviceInfo.ConvertUnitsToInchesX(unitsSource, left), 
				DeviceInfo.ConvertUnitsToInchesY(unitsSource, top), 
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, width), 
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, height))
                );
        }

        /// <summary>
        /// Draw rectangle filled with background color.
        /// </summary>
        /// <param name="rc">Rectangle properties (in current units).</param>
        public void FillRect(RectangleF rc)
        {
            Units unitsSource = _page.Units;
            this.CanvasItems.Add(new FillRect(
				DeviceInfo.ConvertUnitsToInchesX(unitsSource, rc.X),
				DeviceInfo.ConvertUnitsToInchesY(unitsSource, rc.Y),
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, rc.Width),
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, rc.Height))
                );
        }


        /// <summary>
        /// Draw rectangle with rounded corners.
        /// </summary>
        /// <param name="left">Left edge of rectangle.</param>
        /// <param name="top">Top edge of rectangle.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        /// <param name="edgeWidth">Width of roundness.</param>
        /// <param name="edgeHeight">Height of roundness.</param>
        public void DrawRoundRect(float left, float top, float width, float height, float edgeWidth, float edgeHeight)
        {
            Units unitsSource = _page.Units;
            this.CanvasItems.Add(new RoundRect(
				DeviceInfo.ConvertUnitsToInchesX(unitsSource, left), 
				DeviceInfo.ConvertUnitsToInchesY(unitsSource, top), 
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, width),
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, height),
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, edgeWidth), 
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, edgeHeight))
                );
        }

        /// <summary>
        /// This is true when value1 lies strictly inside the open interval (value2 - precision,
        /// value2 + precision). A precision of zero or less is always false.
        /// </summary>
        private static bool IsAlmostEqual(float precision, float value1, float value2)
        {
            return value1 < value2 + precision && value1 > value2 - precision;
        }

        /// <summary>
        /// Every extra value is compared with value1, not with its neighbour. The spread is
        /// therefore bounded by precision around value1. An empty params array reduces the check to
        /// the first pair.
        /// </summary>
        private static bool IsAlmostEqual(float precision, float value1, float value2, params float[] values)
        {
            if (!IsAlmostEqual(precision, value1, value2))
            {
                return false;
            }

            foreach (float t in values)
            {
                if (!IsAlmostEqual(precision, value1, t))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Draw rectangle with rounded corners.
        /// </summary>
        /// <param name="left">Left edge of rectangle.</param>
        /// <param name="top">Top edge of rectangle.</param>
        /// <param name="width">Rectangle width.</param>
        /// <param name="height">Rectangle height.</param>
        /// <param name="topLeftEdge">Top left corner roundness</param>
        /// <param name="topRightEdge">Top right corner roundness</param>
        /// <param name="bottomLeftEdge">Bottom left corner roundness</param>
        /// <param name="bottomRightEdge">Bottom right corner roundness</param>
        /// <param name="precision">Use for roundness comparison</param>
        public void DrawRoundRect(float left, float top, float width, float height, float topLeftEdge, float topRightEdge,
            float bottomLeftEdge, float bottomRightEdge, float precision)
        {
            Units unitsSource = _page.Units;

            // When all four corner radii are within precision of the top-left one, a plain
            // RoundRect is recorded instead of the extended form. For example, with precision
            // 0.01, radii of 0.2, 0.205, 0.195 and 0.2 all pass. The comparison is strict, so a
            // difference exactly equal to precision fails.
            if (IsAlmostEqual(precision, topLeftEdge, topRightEdge, bottomLeftEdge, bottomRightEdge))
            {
                this.CanvasItems.Add(new RoundRect(
                    DeviceInfo.ConvertUnitsToInchesX(unitsSource, left),
                    DeviceInfo.ConvertUnitsToInchesY(unitsSource, top),
                    DeviceInfo.ConvertUnitsToInchesX(unitsSource, width),
                    DeviceInfo.ConvertUnitsToInchesY(unitsSource, height),
                    DeviceInfo.ConvertUnitsToInchesX(unitsSource, topLeftEdge),
                    DeviceInfo.ConvertUnitsToInchesX(unitsSource, topLeftEdge))
                );
                return;
            }

            this.CanvasItems.Add(new RoundRectEx(
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, left),
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, top),
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, width),
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, height),
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, topLeftEdge),
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, topRightEdge),
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, bottomLeftEdge),
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, bottomRightEdge))
            );
        }

        /// <summary>
        /// Draw ellipse.
        /// </summary>
        /// <param name="left">Left edge of ellipse.</param>
        /// <param name="top">Top edge of ellipse.</param>
        /// <param name="width">Ellipse width.</param>
        /// <param name="height">Ellipse height.</param>
        public void DrawEllipse(float left, float top, float width, float height)
        {
            Units unitsSource = _page.Units;
			this.CanvasItems.Add(new Ellipse(
				DeviceInfo.ConvertUnitsToInchesX(unitsSource, left), 
				DeviceInfo.ConvertUnitsToInchesY(unitsSource, top), 
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, width), 
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, height))
				);
        }

		/// <summary>
		/// Draw SVG image.
		/// </summary>
		/// <param name="left">Left edge of back rectangle.</param>
		/// <param name="top">Top edge of back rectangle.</param>
		/// <param name="width">Back rectangle width.</param>
		/// <param name="height">Back rectangle height.</param>
		/// <param name="svg">SVG script.</param>
		public void DrawSvg(float left, float top, float width, float height, string svg)
		{
		    Units unitsSource = _page.Units;
		    var svgItem = new SVG(
		        DeviceInfo.ConvertUnitsToInchesX(unitsSource, left), 
		        DeviceInfo.ConvertUnitsToInchesY(unitsSource, top), 
		        DeviceInfo.ConvertUnitsToInchesX(unitsSource, width), 
		        DeviceInfo.ConvertUnitsToInchesY(unitsSource, height),
		        svg);

		    this.CanvasItems.Add(svgItem);
		}

		/// <summary>
		/// Draw text.
		/// </summary>
		/// <param name="strText">Text string.</param>
		/// <param name="left">Left side of text rectangle.</param>
		/// <param name="top">Top side of text rectangle.</param>
		/// <param name="width">Text rectangle width.</param>
		/// <param name="height">Text rectangle height.</param>
        public void DrawText(string strText, float left, float top, float width, float height)
        {
            // The clipping stack is checked with the caller's own units, before any conversion to
            // inches, because the clip rectangles pushed by IntersectClip are stored in those same
            // units. Text wholly outside the current clip is dropped and no item is recorded.
            if (this.State.ClippingStack.IsRectOutside(left, top, width, height))
                return;

            // The font must be in place before layout, because the layout below reads this.Font
            // and the stored text depends on the font selected at that point.
            EnsureFontWasInitialized(-1 != this.State.CurrentFontIndex);

            Units unitsSource = _page.Units;
            RectangleF rect = new RectangleF(
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, left),
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, top),
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, width),
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, height));

            // The text is wrapped against the width in inches, so the layout service always works
            // in inches whatever Units the page uses. It returns the lines that the DrawText2 item
            // stores.
            TextLayoutResult result = TextLayoutService.Layout(strText, this.Font, rect.Width, new TextLayoutParams
            {
                HorizontalAlignment = this.TextAlignment,
                VerticalAlignment = this.VerticalTextAlignment,
                TextJustify = this.TextJustify,
                WrapMode = this.WrapMode,
                EnableKinsoku = State.EnableKinsoku,
                CharacterSpacing = this.CharacterSpacing,
                LineSpacing = this.LineSpacing,
                IsRtl = this.RightToLeft,
                MultiLine = true,
            });

            this.CanvasItems.Add(new DrawText2(result.Strings, rect.Left, rect.Top, rect.Width, rect.Height));
        }

		/// <summary>
		/// Draw text.
		/// </summary>
		/// <param name="strText">Text string.</param>
		/// <param name="text">Text properties (in current units).</param>
		public void DrawText(string strText, RectangleF text)
		{
            if (this.State.ClippingStack.IsRectOutside(text))
                return;

            EnsureFontWasInitialized(-1 != this.State.CurrentFontIndex);

            Units unitsSource = _page.Units;
            // Only the width is converted here, because the layout needs it alone. The position
            // and height are converted separately when the item is built below.
            TextLayoutResult result = this.TextLayoutService.Layout(strText, this.Font, DeviceInfo.ConvertUnitsToInchesX(unitsSource, text.Width), new TextLayoutParams()
            {
                HorizontalAlignment = this.TextAlignment,
                VerticalAlignment = this.VerticalTextAlignment,
                TextJustify = this.TextJustify,
                WrapMode = this.WrapMode,
                EnableKinsoku = State.EnableKinsoku,
                CharacterSpacing = this.CharacterSpacing,
                LineSpacing = this.LineSpacing,
                IsRtl = this.RightToLeft,
                MultiLine = true,
            });

			this.CanvasItems.Add(new DrawText2(result.Strings,
				DeviceInfo.ConvertUnitsToInchesX(unitsSource, text.Left), 
				DeviceInfo.ConvertUnitsToInchesY(unitsSource, text.Top), 
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, text.Width), 
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, text.Height)));
		}

        /// <summary>
        /// Draw text with fallback.
        /// </summary>
        /// <param name="astrText">Text lines.</param>
        /// <param name="left">Left border of text rectangle.</param>
        /// <param name="top">Top border of text rectangle.</param>
        /// <param name="width">Text rectangle width.</param>
        /// <param name="height">Text rectangle height.</param>
        /// <param name="astrTextFallback">String to be draw in case of overflow.</param>
        public void DrawTextFallback(string[] astrText, float left, float top, float width, float height, string[] astrTextFallback)
        {
            if (this.State.ClippingStack.IsRectOutside(left, top, width, height))
                return;

            EnsureFontWasInitialized(-1 != this.State.CurrentFontIndex);

            Units unitsSource = _page.Units;
            DrawText2 drawText2 = new DrawText2(astrText,
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, left),
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, top),
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, width),
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, height),
                astrTextFallback);
            this.CanvasItems.Add(drawText2);
        }

        /// <summary>
        /// Writes parameters of Text Input Field to RenderedPage
        /// </summary>
        /// <param name="bounds">Bounds of Text Input Field.</param>
        /// <param name="fieldName">Name of Text Input Field used when exporting.</param>
        /// <param name="readOnly">Read only property of Text Input Field.</param>
        /// <param name="required">Required property of Text Input Field.</param>
        /// <param name="borderStyle">Border style property of Text Input Field.</param>
        /// <param name="borderWidth">Border width property of Text Input Field.</param>
        /// <param name="borderColor">Border color property of Text Input Field.</param>
        /// <param name="maxLength">Max length property of Text Input Field.</param>
        /// <param name="multiline">Multiline property of Text Input Field.</param>
        /// <param name="password">Password property of Text Input Field.</param>
        /// <param name="spellCheck">Spell check property of Text Input Field.</param>
        /// <param name="alignment">Text alignment property of Text Input Field.</param>
        /// <param name="textArray">Text array of Text Input Field.</param>
        public void DrawTextInputField(RectangleF bounds, string fieldName, bool readOnly, bool required,
            InputBorderStyle borderStyle, float borderWidth, Color borderColor,int maxLength, bool multiline,
            bool password, bool spellCheck, InputTextAlign alignment, string[] textArray)
        {
            // Only the bounds are converted to inches. The border width and check size are passed
            // through unchanged.
            var points = new RectangleF
            {
                X = DeviceInfo.ConvertUnitsToInchesX(this._page.Units, bounds.X),
                Y = DeviceInfo.ConvertUnitsToInchesY(this._page.Units, bounds.Y),
                Width = DeviceInfo.ConvertUnitsToInchesX(this._page.Units, bounds.Width),
                Height = DeviceInfo.ConvertUnitsToInchesY(this._page.Units, bounds.Height)
            };
            var inputTextFieldItem = new InputFieldTextItem(points, fieldName, readOnly, required, borderStyle, borderWidth,
                borderColor, maxLength, multiline, password, spellCheck, alignment, textArray);

            this.CanvasItems.Add(inputTextFieldItem);
        }

        /// <summary>
        /// Writes parameters of Text Input Field to RenderedPage with given TabIndex.
        /// </summary>
        /// <param name="bounds">Bounds of Text Input Field.</param>
        /// <param name="fieldName">Name of Text Input Field used when exporting.</param>
        /// <param name="readOnly">Read only property of Text Input Field.</param>
        /// <param name="required">Required property of Text Input Field.</param>
        /// <param name="borderStyle">Border style property of Text Input Field.</param>
        /// <param name="borderWidth">Border width property of Text Input Field.</param>
        /// <param name="borderColor">Border color property of Text Input Field.</param>
        /// <param name="maxLength">Max length property of Text Input Field.</param>
        /// <param name="multiline">Multiline property of Text Input Field.</param>
        /// <param name="password">Password property of Text Input Field.</param>
        /// <param name="spellCheck">Spell check property of Text Input Field.</param>
        /// <param name="alignment">Text alignment property of Text Input Field.</param>
        /// <param name="textArray">Text array of Text Input Field.</param>
        /// <param name="tabIndex">Tab index of Text Input Field to make it accessible via "Tab" key.</param>
        public void DrawTextInputField(RectangleF bounds, string fieldName, bool readOnly, bool required,
            InputBorderStyle borderStyle, float borderWidth, Color borderColor, int maxLength, bool multiline,
            bool password, bool spellCheck, InputTextAlign alignment, string[] textArray, int tabIndex)
        {
            // The tab index item is recorded immediately before the field it applies to. Consumers
            // of the stream rely on this order to associate the two.
            var tabIndexItem = new InputFieldTabIndexItem(tabIndex);
            this.CanvasItems.Add(tabIndexItem);

            this.DrawTextInputField(bounds, fieldName, readOnly, required, borderStyle, borderWidth,
                borderColor, maxLength, multiline, password, spellCheck, alignment, textArray);
        }

        /// <summary>
        /// Writes parameters of CheckBox Input Field to RenderedPage
        /// </summary>
        /// <param name="bounds">Bounds of CheckBox Input Field.</param>
        /// <param name="fieldName">Name of CheckBox Input Field used when exporting.</param>
        /// <param name="readOnly">Read only property of CheckBox Input Field.</param>
        /// <param name="required">Required property of CheckBox Input Field.</param>
        /// <param name="borderStyle">Border style property of CheckBox Input Field.</param>
        /// <param name="borderWidth">Border width property of CheckBox Input Field.</param>
        /// <param name="borderColor">Border color property of CheckBox Input Field.</param>
        /// <param name="checked">CheckBox Input Field checked flag.</param>
        /// <param name="checkSize">Size of CheckBox Input Field inner check graphic item.</param>
        /// <param name="checkStyle">Style of CheckBox Input Field inner check graphic item.</param>
        public void DrawCheckBoxInputField(RectangleF bounds, string fieldName, bool readOnly, bool required,
            InputBorderStyle borderStyle, float borderWidth, Color borderColor, bool @checked, float checkSize,
            InputCheckStyle checkStyle)
        {
            var points = new RectangleF
            {
                X = DeviceInfo.ConvertUnitsToInchesX(this._page.Units, bounds.X),
                Y = DeviceInfo.ConvertUnitsToInchesY(this._page.Units, bounds.Y),
                Width = DeviceInfo.ConvertUnitsToInchesX(this._page.Units, bounds.Width),
                Height = DeviceInfo.ConvertUnitsToInchesY(this._page.Units, bounds.Height)
            };
            var inputTextFieldItem = new InputFieldCheckBoxItem(points, fieldName, readOnly, required, borderStyle, borderWidth,
                borderColor, @checked, checkSize, checkStyle);

            this.CanvasItems.Add(inputTextFieldItem);
        }

        /// <summary>
        /// Writes parameters of CheckBox Input Field to RenderedPage with given TabIndex.
        /// </summary>
        /// <param name="bounds">Bounds of CheckBox Input Field.</param>
        /// <param name="fieldName">Name of CheckBox Input Field used when exporting.</param>
        /// <param name="readOnly">Read only property of CheckBox Input Field.</param>
        /// <param name="required">Required property of CheckBox Input Field.</param>
        /// <param name="borderStyle">Border style property of CheckBox Input Field.</param>
        /// <param name="borderWidth">Border width property of CheckBox Input Field.</param>
        /// <param name="borderColor">Border color property of CheckBox Input Field.</param>
        /// <param name="checked">CheckBox Input Field checked flag.</param>
        /// <param name="checkSize">Size of CheckBox Input Field inner check graphic item.</param>
        /// <param name="checkStyle">Style of CheckBox Input Field inner check graphic item.</param>
        /// <param name="tabIndex">Tab index of CheckBox Input Field to make it accessible via "Tab" key.</param>
        public void DrawCheckBoxInputField(RectangleF bounds, string fieldName, bool readOnly, bool required,
            InputBorderStyle borderStyle, float borderWidth, Color borderColor, bool @checked, float checkSize,
            InputCheckStyle checkStyle, int tabIndex)
        {
            // As with text fields, the tab index item must come right before the check box item it
            // belongs to.
            var tabIndexItem = new InputFieldTabIndexItem(tabIndex);
            this.CanvasItems.Add(tabIndexItem);

            this.DrawCheckBoxInputField(bounds, fieldName, readOnly, required, borderStyle, borderWidth,
                borderColor, @checked, checkSize, checkStyle);
        }

        /// <summary>
        /// Draw text.
        /// </summary>
        /// <param name="astrText">Text lines.</param>
        /// <param name="left">Left border of text rectangle.</param>
        /// <param name="top">Top border of text rectangle.</param>
        /// <param name="width">Text rectangle width.</param>
        /// <param name="height">Text rectangle height.</param>
        public void DrawText(string[] astrText, float left, float top, float width, float height)
    	{
            // A plain text array is the fallback form with no fallback lines, so it follows the
            // same clip and font checks.
            DrawTextFallback(astrText, left, top, width, height, null);
	    }

		/// <summary>
		/// Draw text.
		/// </summary>
		/// <param name="astrText">Text lines.</param>
		/// <param name="text">Text rectangle properties (in current units).</param>
		public void DrawText(string[] astrText, RectangleF text)
		{
			if (this.State.ClippingStack.IsRectOutside(text))
				return;

            EnsureFontWasInitialized(-1 != this.State.CurrentFontIndex);

            Units unitsSource = _page.Units;
            this.CanvasItems.Add(new DrawText2(astrText,
				DeviceInfo.ConvertUnitsToInchesX(unitsSource, text.Left), 
				DeviceInfo.ConvertUnitsToInchesY(unitsSource, text.Top), 
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, text.Width), 
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, text.Height)));
		}

		/// <summary>
		/// Draw text with hyperlink (only for HTML format).
		/// </summary>
		/// <param name="strText">Text.</param>
		/// <param name="left">Left side of text rectangle.</param>
		/// <param name="top">Top side of text rectangle.</param>
		/// <param name="width">Text rectangle width.</param>
		/// <param name="height">Text rectangle height.</param>
		/// <param name="strLink">Hyperlink text.</param>

		public void DrawText(string strText, float left, float top, float width, float height, string strLink)
		{
            if (this.State.ClippingStack.IsRectOutside(left, top, width, height))
                return;

            EnsureFontWasInitialized(-1 != this.State.CurrentFontIndex);

            var bounds = ToInches(left, top, width, height);
            // The single string is stored as one line without layout, unlike the RectangleF
            // overload, which wraps the text with the layout service.
            var strArText = new[] {strText};

		    this.CanvasItems.Add(new DrawTextLink(strArText, bounds, strLink));
        }


		/// <summary>
		/// Draw text with hyperlink (only for HTML format).
		/// </summary>
		/// <param name="strText">Text.</param>
		/// <param name="text">Text properties (in current units).</param>
		/// <param name="strLink">Hyperlink text.</param>

		public void DrawText(string strText, RectangleF text, string strLink)
		{
			if (this.State.ClippingStack.IsRectOutside(text))
				return;

            EnsureFontWasInitialized(-1 != this.State.CurrentFontIndex);

			var bounds = ToInches(text.Left, text.Top, text.Width, text.Height);

		    // Layout uses the width in inches, and the resulting lines become the link text.
		    var result = this.TextLayoutService.Layout(strText, this.Font, bounds.Width, new TextLayoutParams
		    {
		        HorizontalAlignment = this.TextAlignment,
		        VerticalAlignment = this.VerticalTextAlignment,
		        TextJustify = this.TextJustify,
		        WrapMode = this.WrapMode,
		        EnableKinsoku = State.EnableKinsoku,
		        CharacterSpacing = this.CharacterSpacing,
		        LineSpacing = this.LineSpacing,
		        IsRtl = this.RightToLeft,
		        MultiLine = true,
		    });

		    this.CanvasItems.Add(new DrawTextLink(result.Strings, bounds, strLink));
		}

        public void DrawEvaluationTextLink(string text, string link, RectangleF bounds)
	    {
	        // The text is wrapped in evaluation start and end markers. The markers are recorded
	        // even when the clip check inside DrawText drops the text, so a pair may be left with
	        // nothing between them.
	        this.CanvasItems.Add(new EvaluationStart());
	        DrawText(text, bounds, link);
	        this.CanvasItems.Add(new EvaluationEnd());
	    }

		/// <summary>
		/// Draw text with hyperlink and fallback (only for HTML format).
		/// </summary>
		/// <param name="astrText">Text lines.</param>
		/// <param name="left">Left border of text rectangle.</param>
		/// <param name="top">Top border of text rectangle.</param>
		/// <param name="width">Text rectangle width.</param>
		/// <param name="height">Text rectangle height.</param>
		/// <param name="strLink">Hyperlink text.</param>
        /// <param name="astrTextFallback">String to be draw in case of overflow</param>

	    public void DrawTextFallback(string[] astrText, float left, float top, float width, float height, string strLink, string[] astrTextFallback)
		{
            if (this.State.ClippingStack.IsRectOutside(left, top, width, height))
                return;

            EnsureFontWasInitialized(-1 != this.State.CurrentFontIndex);

            var bounds = ToInches(left, top, width, height);

		    this.CanvasItems.Add(new DrawTextLink(astrText, bounds, strLink, astrTextFallback));
        }

        /// <summary>
        /// Draw text with hyperlink (only for HTML format).
        /// </summary>
        /// <param name="astrText">Text lines.</param>
        /// <param name="left">Left border of text rectangle.</param>
        /// <param name="top">Top border of text rectangle.</param>
        /// <param name="width">Text rectangle width.</param>
        /// <param name="height">Text rectangle height.</param>
        /// <param name="strLink">Hyperlink text.</param>
        public void DrawText(string[] astrText, float left, float top, float width, float height, string strLink)
        {
            // This is the linked fallback form with no fallback lines.
            DrawTextFallback(astrText, left, top, width, height, strLink, null);
        }

		/// <summary>
		/// Draw text with hyperlink (only for HTML format).
		/// </summary>
		/// <param name="astrText">Text lines.</param>
		/// <param name="text">Text properties (in current units).</param>
		/// <param name="strLink">Hyperlink text.</param>

		public void DrawText(string[] astrText, RectangleF text, string strLink)
		{
			if (this.State.ClippingStack.IsRectOutside(text))
				return;

            EnsureFontWasInitialized(-1 != this.State.CurrentFontIndex);

            var bounds = ToInches(text.Left, text.Top, text.Width, text.Height);

		    this.CanvasItems.Add(new DrawTextLink(astrText, bounds, strLink));
        }

        /// <summary>
        /// Draw image.
        /// </summary>
        /// <param name="image">Image.</param>
        /// <param name="left">Left side of image rectangle.</param>
        /// <param name="top">Top side of image rectangle.</param>
        /// <param name="width">Image rectangle width.</param>
        /// <param name="height">Image rectangle height.</param>
        /// <param name="strLink">Hyperlink text (only for HTML format).</param>
        /// <param name="title">Image title.</param>
        /// <param name="description">Image description.</param>
        public void DrawImage(Image image, float left, float top, float width, float height, string strLink = "", string title = "", string description = "")
        {
            DrawImageImpl(image, new RectangleF(left, top, width, height), strLink, title, description);
		}

        /// <summary>
        /// Draw image.
        /// </summary>
        /// <param name="image">Image.</param>
        /// <param name="bounds">Image rectangle properties (in current units).</param>
        /// <param name="strLink">Hyperlink text (only for HTML format).</param>
        /// <param name="title">Image title.</param>
        /// <param name="description">Image description.</param>
        public void DrawImage(Image image, RectangleF bounds, string strLink = "", string title = "", string description = "")
        {
            DrawImageImpl(image, bounds, strLink, title, description);
        }

        private void DrawImageImpl(Image image, RectangleF bounds, string strLink = "", string title = "", string description = "")
        {
            var imageItem = CreateImageItem(new ResourceManager.ImageResource(image), bounds, strLink);

            // Title and description are set only when they are non-empty, so the default
            // empty-string arguments leave the item's values as they were created.
            if (!string.IsNullOrEmpty(title))
                imageItem.Title = title;

            if (!string.IsNullOrEmpty(description))
                imageItem.Desc = description;

            this.CanvasItems.Add(imageItem);
        }

        private ResourcedCanvasItem CreateImageItem(ResourceManager.ImageResource image, RectangleF bounds, string link = "")
        {
            // The image is added to the page resources first, and the item keeps only the returned
            // key rather than the image itself.
            var key = _page.Resources.Add(image);
            
            Units unitsSource = _page.Units;

            float left = DeviceInfo.ConvertUnitsToInchesX(unitsSource, bounds.Left);
            float top = DeviceInfo.ConvertUnitsToInchesY(unitsSource, bounds.Top);
            float width = DeviceInfo.ConvertUnitsToInchesX(unitsSource, bounds.Width);
            float height = DeviceInfo.ConvertUnitsToInchesY(unitsSource, bounds.Height);

            // The stored item type depends on the image format. JPEG data gets JPEG items, EMF and
            // WMF get metafile items, and every other format falls through to the PNG items. A
            // non-empty link selects the linked variant of each.
            if (image.ImageFormatGuid.CompareTo(Drawing.Imaging.ImageFormat.Jpeg.Guid) == 0)
            {
                if (!String.IsNullOrEmpty(link))
                    return new JPEGLink(ImageConverterService, key, left, top, width, height, link);
                return new JPEGImage(ImageConverterService, key, left, top, width, height);
            }
            else if (image.ImageFormatGuid.Equals(Drawing.Imaging.ImageFormat.Emf.Guid) ||
                     image.ImageFormatGuid.Equals(Drawing.Imaging.ImageFormat.Wmf.Guid))
            {
                if (!String.IsNullOrEmpty(link))
                    return new EnhMetaLink(ImageConverterService, key, left, top, width, height, link);
                return new EnhMeta(ImageConverterService, key, left, top, width, height);
            }
            else
            {
                if (!String.IsNullOrEmpty(link))
                    return new PngLink(ImageConverterService, key, left, top, width, height, link);
                return new PngImage(ImageConverterService, key, left, top, width, height);
            }
        }

        /// <summary>
        /// Draw table.
        /// </summary>
        /// <param name="bounds">Table rectangle properties (in current units).</param>
        /// <returns>An instance of <see cref="PageTable"/> class derived from <see cref="IPageTable"/> interface.</returns>
		public PageTable DrawTable(RectangleF bounds)
		{
            // The table keeps the caller's bounds unconverted, unlike the other items here. The
            // returned PageTable wraps the same Table instance already added to the page, so later
            // changes made through it appear in the recorded item.
            var table = new Table(this.ImageConverterService, DeviceInfo)
            {
                Bounds = bounds
            };
            this.CanvasItems.Add(table);
			return new PageTable(DeviceInfo, table);
		}

		/// <summary>
		/// Don't use this method with <see cref="IntersectClip(float,float,float,float)"/>.
		/// In each SaveClip-RestoreClip block decide ONLY for one method of clipping (result is undefined, but mostly will not work).
		/// </summary>
		public void SaveClip()
		{
            // The state stack and the recorded item list are pushed together so that the clip used
            // for skipping text matches the clip the exporter replays. Every SaveClip needs a
            // matching RestoreClip.
            this.State.ClippingStack.PushClipRect();
            this.CanvasItems.Add(new ClipRect(CanvasType.PushClipRect));
		}

        /// <summary>
        /// Restore previously saved clip region.
        /// </summary>
        public void RestoreClip()
        {
            // This pops both the state stack and the recorded stream, keeping them at the same
            // depth as SaveClip left them.
            this.State.ClippingStack.PopClipRect();
            this.CanvasItems.Add(new ClipRect(CanvasType.PopClipRect));
        }

		/// <summary>
		/// Don't use this method with <see cref="IntersectClip(float,float,float,float)"/>.
		/// In each SaveClip-RestoreClip block decide ONLY for one method of clipping (result is undefined, but mostly will not work).
		/// </summary>
		public void IntersectClip(RectangleF clip)
		{
            Units unitsSource = _page.Units;
            // The clipping stack is given the rectangle in page units before the X, Y, Width and
            // Height fields are overwritten with inches. RectangleF is a struct passed by value,
            // so the caller's rectangle is not changed. Reversing these two steps would put inches
            // into the stack, while DrawText compares page-unit rectangles against it.
            this.State.ClippingStack.IntersectClipRect(clip);

            clip.X = DeviceInfo.ConvertUnitsToInchesX(unitsSource, clip.X);
            clip.Y = DeviceInfo.ConvertUnitsToInchesY(unitsSource, clip.Y);
            clip.Width = DeviceInfo.ConvertUnitsToInchesX(unitsSource, clip.Width);
            clip.Height = DeviceInfo.ConvertUnitsToInchesY(unitsSource, clip.Height);
            this.CanvasItems.Add(new IntersectClip(clip));
		}

		/// <summary>
		/// Don't use this method with <see cref="IntersectClip(System.Drawing.RectangleF)"/>.
		/// In each SaveClip-RestoreClip block decide ONLY for one method of clipping (result is undefined, but mostly will not work).
		/// </summary>
		public void IntersectClip(float left, float top, float width, float height)
		{
            // The state stack takes page units and the recorded item takes inches. The two must
            // stay in their own units so that IsRectOutside checks in DrawText agree with the
            // exported clip.
            this.State.ClippingStack.IntersectClipRect(left, top, width, height);

            Units unitsSource = _page.Units;            
            this.CanvasItems.Add(new IntersectClip(new RectangleF(
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, left),
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, top),
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, width),
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, height))
                ));
		}

		/// <summary>
		/// Draw a line between points.
		/// </summary>
		/// <param name="x1">X coordinate of start point.</param>
		/// <param name="y1">Y coordinate of start point.</param>
		/// <param name="x2">X coordinate of end point.</param>
		/// <param name="y2">Y coordinate of end point.</param>
        public void DrawLine(float x1, float y1, float x2, float y2)
		{
            Units unitsSource = _page.Units;            
            this.CanvasItems.Add(new LineItem(
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, x1),
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, y1),
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, x2),
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, y2)));
        }

		/// <summary>
		/// Draw border around rectangle area.
		/// </summary>
		/// <param name="border">Border properties.</param>
		/// <param name="left">Left edge of rectangle.</param>
		/// <param name="top">Top edge of rectangle.</param>
		/// <param name="width">Rectangle width.</param>
		/// <param name="height">Rectangle height.</param>
		public void DrawBorder(Border border, float left, float top, float width, float height)
		{
            Units unitsSource = _page.Units;

            this.CanvasItems.Add(new BorderItem(border,
				DeviceInfo.ConvertUnitsToInchesX(unitsSource, left), 
				DeviceInfo.ConvertUnitsToInchesY(unitsSource, top), 
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, width), 
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, height)));
		}

		/// <summary>
		/// Draw border around rectangle area.
		/// </summary>
		/// <param name="border">Border properties.</param>
		/// <param name="bounds">Rectangle properties (in current units).</param>
		public void DrawBorder(Border border, RectangleF bounds)
		{
            Units unitsSource = _page.Units;
            this.CanvasItems.Add(new BorderItem(border,
				DeviceInfo.ConvertUnitsToInchesX(unitsSource, bounds.Left), 
				DeviceInfo.ConvertUnitsToInchesY(unitsSource, bounds.Top), 
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, bounds.Width), 
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, bounds.Height)));
		}

		/// <summary>
		/// Draw border around rectangle area.
		/// </summary>
		/// <param name="border">Border properties.</param>
		/// <param name="bounds">Rectangle properties (in current units).</param>
        /// <param name="bWidthT">Top border thickness (in inches).</param>
        /// <param name="bWidthL">Left border thickness (in inches).</param>
        /// <param name="bWidthB">Bottom border thickness (in inches).</param>
        /// <param name="bWidthR">Right border thickness (in inches).</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public void DrawBorder(Border border, RectangleF bounds, float bWidthT, float bWidthL, float bWidthB, float bWidthR)
		{
		    Units unitsSource = _page.Units;
            this.CanvasItems.Add(new BorderItem(border,
				DeviceInfo.ConvertUnitsToInchesX(unitsSource, bounds.Left), 
				DeviceInfo.ConvertUnitsToInchesY(unitsSource, bounds.Top), 
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, bounds.Width), 
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, bounds.Height),
                bWidthT, bWidthL, bWidthB, bWidthR));
		}

        /// <summary>
        /// Writes text information item to the page.
        /// </summary>
        public void WriteTextInfo(TextInfoItem textInfo)
        {
            this.CanvasItems.Add(textInfo);
        }

        /// <summary>
        /// Items are appended in call order to the page's own list. The order is the drawing order,
        /// and state changes apply to the items that follow them.
        /// </summary>
        private IList<CanvasItem> CanvasItems => _page.CanvasItemsInternal;

        /// <summary>
        /// Gets or sets current font
        /// </summary>
        [XmlIgnore]
        public Font Font
        {
            get
            {
                // If no font has been assigned, reading Font fills State.Font with the shared 8 pt
                // Arial default. This does not add the font to the page collection or record a
                // SelectFont item.
                if(this.State.Font == null)
                    this.State.Font = DefaultFont;

                return State.Font;
            }
            set
            {
                // The font collection is created on first use. The index returned by Add becomes
                // the current font index and is recorded as a short, so it must fit in a short.
                if (_page.Fonts == null)
                    _page.Fonts = new FontsCollection();

                // The index is stored before the SelectFont item is recorded, so the recorded item
                // and State.CurrentFontIndex always carry the same index.
                State.CurrentFontIndex = _page.Fonts.Add(value);
                this.CanvasItems.Add(new SelectFont((short)State.CurrentFontIndex));
                State.Font = value;
            }
        }

		/// <summary>
		/// Gets or sets text color.
		/// </summary>
		public Color ForeColor
		{
			get => State.ForeColor;
			set
			{
			    var currentForeColor = State.ForeColor;

			    // An ARGB comparison is used, as for BackColor, so only a real colour change adds
			    // a ForeColor item.
			    if (currentForeColor.ToArgb() != value.ToArgb())
				{
				    State.ForeColor = value;
				    // A fully transparent text colour also marks the pen as transparent. The same
				    // State flag is set by PenStyle when it becomes PenStyles.Transparent, so the
				    // last of the two setters decides the flag.
				    State.PenStyleTransparent = value.A == 0;
				    this.CanvasItems.Add(new ForeColor(value));
				}
			}
		}

		/// <summary>
		/// Gets or sets alignment of a text.
		/// </summary>
		public TextAlignment TextAlignment
		{
			get => State.TextAlignment;
			set
			{
				if (State.TextAlignment != value)
				{
					State.TextAlignment = value;
				    // Any alignment other than Justify resets the justify mode to Auto in State.
				    // This keeps the rule enforced by the TextJustify setter, which allows a
				    // non-Auto mode only while alignment is Justify. No separate justify item is
				    // recorded for this reset.
				    if (value != TextAlignment.Justify)
				    {
				        State.TextJustify = TextJustify.Auto;
				    }
				    this.CanvasItems.Add(new Align(value));
				}
			}
		}

		/// <summary>
		/// Gets or sets vertical alignment of a text.
		/// </summary>
		public VerticalTextAlignment VerticalTextAlignment
		{
			get => State.VerticalTextAlignment;
			set
			{
				if (State.VerticalTextAlignment != value)
				{
					State.VerticalTextAlignment = value;
				    this.CanvasItems.Add(new Align(value));
				}
			}
		}

        /// <summary>
        /// Gets or sets the justifying mode of the text.
        /// </summary>
        public TextJustify TextJustify
        {
            get => State.TextJustify;
            set
            {
                // Order matters here. TextAlignment must be set to Justify first, otherwise any
                // value but Auto throws. Setting Auto is always allowed.
                if (TextAlignment != TextAlignment.Justify && value != TextJustify.Auto)
                    throw new ArgumentException("TextJustify options must be set after setting Alignment to Justify");
                if (State.TextJustify != value)
                {
                    State.TextJustify = value;
                    this.CanvasItems.Add(new Align(value));
                }
            }
        }

		/// <summary>
		/// Gets or sets text measurement used in API.
		/// </summary>
		public Units Units
		{
            // The units are held on the page, so every DrawCanvas on the same page shares them.
            // Changing them affects only how later calls are converted.
            get => _page.Units;
			set => _page.Units = value;
		}

	    /// <summary>
	    /// WordWrap support of text on page
	    /// </summary>
	    [XmlIgnore]
	    [Obsolete("Do not use this property, use WrapMode instead")]
	    public bool WordWrap
	    {
	        // Any mode other than None counts as word wrap. Setting true maps to WrapMode.WordWrap
	        // and false maps to None. A CharWrap setting therefore reads back as true and is left
	        // alone when true is assigned again.
	        get => WrapMode != WrapMode.None;
            set
	        {
                if(this.WordWrap != value)
	                this.WrapMode = value ? WrapMode.WordWrap : WrapMode.None;
	        }
	    }

        /// <summary>
        /// WrapMode support of text on page
        /// </summary>
        public WrapMode WrapMode
	    {
            get => State.WrapMode;
            set
            {
                if(this.WrapMode != value)
                {
                    State.WrapMode = value;
                    // The second argument is true for every mode except CharWrap.
                    CanvasItems.Add(new WrapModeItem(value, value != WrapMode.CharWrap));
                }
            }
	    }

        /// <summary>
        /// Character spacing.
        /// </summary>
        public float CharacterSpacing
        {
            get => State.CharacterSpacing;
            set
            {
                // Floats are compared exactly, so any tiny difference records a new item.
                if (State.CharacterSpacing != value)
                {
                    State.CharacterSpacing = value;
                    this.CanvasItems.Add(new SetCharacterSpacing(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets text scaling (in percent).
        /// </summary>
        public float ScaleX
        {
            get => State.ScaleX;
            set
            {
                if (State.ScaleX != value)
                {
                    State.ScaleX = value;
                    this.CanvasItems.Add(new SetScaleX(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets line spacing.
        /// </summary>
        public float LineSpacing
        {
            get => State.LineSpacing;
            set
            {
                if (State.LineSpacing != value)
                {
                    State.LineSpacing = value;
                    this.CanvasItems.Add(new SetLineSpacing(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets background color.
        /// </summary>
        public Color BackColor
        {
            get => this.State.BackColor;
            set
            {
                var currentBackColor = this.State.BackColor;
                // Colours are compared by ARGB value, not by Color equality. A named colour and an
                // unnamed colour with the same components therefore count as the same, and no item
                // is recorded.
                if (currentBackColor.ToArgb() != value.ToArgb())
                {
                    this.State.BackColor = value;
                    this.CanvasItems.Add(new BackColor(value));

                    // The background style follows the alpha channel. Alpha 0 makes the background
                    // transparent, and any other alpha makes it opaque. The BackgroundStyle setter
                    // records its own item only when this changes the flag.
                    if (value.A != 0)
                    {
                        this.BackgroundStyle = BackgroundStyle.Opaque;
                    }
                    else
                    {
                        this.BackgroundStyle = BackgroundStyle.Transparent;
                    }
                }
            }
        }

		/// <summary>
		/// Gets or sets value indicating whether text should be drawn vertically.
		/// </summary>
		public bool VerticalText
		{
			get => State.VerticalText;
			set
			{
				if (State.VerticalText != value)
				{
					State.VerticalText = value;
				    this.CanvasItems.Add(new VerticalText(value));
				}
			}
		}

		/// <summary>
		/// Gets or sets pen width.
		/// </summary>
		public short PenWidth
		{
			get => State.PenThickness;
			set
			{
				if (State.PenThickness != value)
				{
					State.PenThickness = value;
				    this.CanvasItems.Add(new PenWidth(value));
				}
			}
		}

        /// <summary>
        /// Gets or sets value defining pen style
        /// </summary>
        public PenStyles PenStyle
        {
            get => State.PenStyle;
            set
            {
                if (State.PenStyle != value)
                {
                    State.PenStyle = value;
                    State.PenStyleTransparent = value == PenStyles.Transparent;
                    this.CanvasItems.Add(new PenStyle(value));
                }
            }
        }

		/// <summary>
		/// Gets or sets the angle of text.
		/// </summary>
		public int TextAngle
		{
			get => State.TextAngle;
			set
			{
				if (State.TextAngle != value)
				{
					State.TextAngle = value;
				    this.CanvasItems.Add(new TextAngle(value));
				}
			}
		}

		/// <summary>
		/// Gets or sets the TextRenderHint.
		/// </summary>
		public TextRenderHint TextRenderHint
		{
			get => State.TextRenderingHint;
			set
			{
				if (State.TextRenderingHint != value)
				{
					State.TextRenderingHint = value;
				    this.CanvasItems.Add(new TextRenderHintItem(value));
				}
			}
		}

		/// <summary>
		/// Tab-stops definition.
		/// </summary>
		public TabStopsItem.TabStop[] TabStops
		{
			get => State.TabStops;
			set
			{
				// Arrays are compared by reference. Assigning a new array with the same stops
				// still records an item, while changing the contents of the current array in place
				// records nothing.
				if (State.TabStops != value)
				{
					State.TabStops = value;
				    this.CanvasItems.Add(new TabStopsItem(value));
				}
			}
		}

		/// <summary>
		/// Gets or sets right to left mode.
		/// </summary>
		public bool RightToLeft
		{
			get => State.RightToLeft;
			set
			{
				if (State.RightToLeft != value)
				{
					State.RightToLeft = value;
				    this.CanvasItems.Add(new RTL(value));
				}
			}
		}

		/// <summary>
		/// Gets or sets paddings.
		/// </summary>
		public PaddingEx Padding
		{
			get => State.Padding;
			set
			{
				// A new item is recorded only when Padding compares unequal to the current value.
				if (State.Padding != value)
				{
					State.Padding = value;
				    this.CanvasItems.Add(new SetPadding(value));
				}
			}
		}

        /// <summary>
        /// Kinsoku-shori is on or off (apply line breaking rules).
        /// </summary>
        public bool EnableKinsoku => State.EnableKinsoku;

        /// <summary>
        /// Equal start and end positions describe an empty range, so nothing is recorded for them.
        /// </summary>
        public void SetTextBoundsRange(float startPos, float endPos)
        {
            if (startPos != endPos)
            {
                this.CanvasItems.Add(new TextBoundsRange(startPos, endPos));
            }
        }

        /// <summary>
        /// Runs before every text command so that a text item is never stored while no font is
        /// selected. A CurrentFontIndex of -1 means no font has been chosen for this page yet. In
        /// that case an 8 pt Arial regular font is registered and selected through the Font setter,
        /// which also records a SelectFont item ahead of the text.
        /// </summary>
        private void EnsureFontWasInitialized( bool hasFont )
        {
            // A true value means a font is already selected, so nothing needs to be registered.
            if( true == hasFont)
                return;

            // A new instance with the same settings as DefaultFont is created here and registered
            // in the page's font collection.
            var font = new Font("Arial", 8f, FontStyle.Regular);
            Fonts.Add(font);
            // The Font setter stores the index returned by the page's font collection in
            // State.CurrentFontIndex, so later calls see a selected font and return at once.
            Font = font;
        }

        /// <summary>
        /// Gets or sets collection of current fonts.
        /// </summary>
        public FontsCollection Fonts
        {
            get => _page.Fonts;
            set => _page.Fonts = value;
        }

        /// <summary>
        /// This converts a rectangle from the page's current Units to inches, applying the X
        /// conversion to left and width and the Y conversion to top and height.
        /// </summary>
        private RectangleF ToInches(float left, float top, float width, float height)
        {
            Units unitsSource = this._page.Units;
            return new RectangleF(
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, left),
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, top),
                DeviceInfo.ConvertUnitsToInchesX(unitsSource, width),
                DeviceInfo.ConvertUnitsToInchesY(unitsSource, height));
        }
    }
}
