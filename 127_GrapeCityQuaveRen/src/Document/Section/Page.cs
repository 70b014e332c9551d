/*
 * Implements a drawing page that creates a DrawCanvas on first use and passes its drawing,
 * clipping, form-field, text-style and image-loading calls on to it. The canvas is built from a
 * shared reference device info, the page's text layout and image persistence services, and the
 * page itself; setting either service discards the canvas, so the next access builds a new one.
 * Text measurement goes through the canvas's layout service, except for a GDI+ path taken on
 * Windows NT platforms when that service is not a GcTextLayoutService. Cloning copies the core
 * page data, deep-copies the canvas font collection and clones the page state.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Xml.Serialization;

using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi;
using GrapeCity.QuaveRen.Core.Document.Drawing;
using GrapeCity.QuaveRen.Document.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Class <c>Page</c> is a canvas.
	/// </summary>
	public class Page : GrapeCity.QuaveRen.Core.Document.Page
	{
		/// <summary>
		/// Creates <c>Page</c>.
		/// </summary>
		public Page()
		{
			// Both services are set here, before anything touches Canvas. Each setter clears
			// _canvas, so setting them later would throw away a canvas that had already been
			// built.
			TextLayoutService = GdiTextLayoutService.Instance;
			ImagePersistenceService = GdiImagePersistenceService.Instance;
		}

		/// <inheritdoc/>
		public Page(GrapeCity.QuaveRen.Core.Document.Page corePage) :this()
		{
			// this() runs first, so the GDI services are already in place when the core page
			// copies its data into this instance.
			corePage.FillCloneCore(this);
		}

		/// <summary>
		/// One static instance is shared by every Page. It is returned by the DeviceInfo override
		/// and handed to each DrawCanvas this class creates.
		/// </summary>
		private static readonly GrapeCity.QuaveRen.Core.Document.DeviceInfo _deviceInfo = DeviceInfoDefaults.ReferenceDeviceInfo;

		/// <inheritdoc/>
		protected override GrapeCity.QuaveRen.Core.Document.DeviceInfo DeviceInfo => _deviceInfo;

		private const float InchToPoint = 72;                    // inch in normal (100%) zoom.
		private const float MinBorderSizeInPoints = 2;          // min border size in points.

		private ITextLayoutService _textLayoutService;
		private IImagePersistenceService _imagePersistenceService;

		private DrawCanvas _canvas;

		/// <summary>
		/// Gets or sets <c>ITextLayoutService</c>.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), XmlIgnore]
		public ITextLayoutService TextLayoutService
		{
			get => _textLayoutService;
			// The setter is internal, so only this assembly can swap the layout service.
			internal set
			{
				// Clearing _canvas makes the next Canvas access build a new DrawCanvas around this
				// service. This class does not copy font, colour or pen values set on the old
				// canvas over to the new one.
				_textLayoutService = value;
				//we need to renew the DrawCanvas to reset its cached textboxproperties.
				_canvas = null; 
			}
		}

		/// <summary>
		/// Gets or sets <c>IImagePersistenceService</c>.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), XmlIgnore]
		public IImagePersistenceService ImagePersistenceService
		{
			get => _imagePersistenceService;
			internal set
			{
				// As with TextLayoutService, the canvas is rebuilt on next access so that it holds
				// the new image service.
				_imagePersistenceService = value;
				//we need to renew the DrawCanvas to set the new image service into its state.
				_canvas = null;
			}
		}

		internal DrawCanvas Canvas
		{
			// The canvas is created lazily: the first read builds it with the current services,
			// and later reads return the same object until a service setter clears it.
			get
			{
				return _canvas ??
					(_canvas = new DrawCanvas(_deviceInfo, TextLayoutService, ImagePersistenceService, this));
			}
		}

		/// <inheritdoc/>
		public SizeF MeasureText(string strText)
		{
			// This overload measures with the canvas's current Font.
			return MeasureText(strText, Font);
		}

		/// <inheritdoc/>
		public SizeF MeasureText(string strText, Font font)
		{
			// A GcTextLayoutService, or any platform other than Win32NT, takes the layout-service
			// branch. Only a non-Gc service on Windows NT falls through to GDI+ measuring.
			var ts = Canvas.TextLayoutService as GrapeCity.QuaveRen.Core.Document.Drawing.Gc.GcTextLayoutService;
			if (ts != null || Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
				// The text is laid out on a single 48-unit-wide line with no wrapping, but line
				// breaks are still honoured. Line feeds are normalised first so that "\r\n" counts
				// as one break.
				var s = Canvas.TextLayoutService.Layout(NormalizeLineFeeds(strText), font, 48f,
					new TextLayoutParams() { WrapMode = WrapMode.NoWrap, EnableKinsoku = true, MultiLine = true }).Size;
				// A margin of 1/36 is added to both dimensions. For example, a 2 by 0.25 layout is
				// reported as about 2.0278 by 0.2778. The GDI+ branch adds no such margin.
				return new SizeF(s.Width + 1f / 36f, s.Height + 1f / 36f);
			}
			using (var format = new StringFormat(StringFormat.GenericDefault))
			{
				// FitBlackBox and MeasureTrailingSpaces make the size include glyph overhangs and
				// trailing blanks. LineLimit keeps only whole lines in the measured height.
				format.FormatFlags |= StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.LineLimit;
				// A 1×1 bitmap exists only to supply a Graphics object and its DPI for measuring;
				// both are disposed on return.
				using (var bmp = new Bitmap(1, 1))
				using (var g = Graphics.FromImage(bmp))
				{
					// The layout width is 48 inches turned into pixels at the bitmap's horizontal
					// DPI. At 96 DPI this gives 4608 pixels.
					SizeF s = g.MeasureString(strText, font, (int)(48f * g.DpiX), format);
					// Dividing by DpiX and DpiY turns the pixel result back into inches. For
					// example, 192×24 pixels at 96 DPI becomes 2×0.25. Line feeds are not
					// normalised on this path.
					s.Width = s.Width / g.DpiX;
					s.Height = s.Height / g.DpiY;
					return s;
				}
			}
		}

		/// <inheritdoc/>
		public SizeF MeasureParagraphHeight(string strText, float width)
		{
			// This overload measures with the canvas's current Font and no StringFormat.
			return MeasureParagraphHeight(strText, width, Font, null);
		}

		/// <inheritdoc/>
		public SizeF MeasureParagraphHeight(string strText, float width, Font textFont, StringFormat strFormat = null)
		{
			// The same 1/36 margin that MeasureText adds is taken off the available width. A width
			// of 1/36 or less leaves nothing, and SizeF.Empty is returned.
			width -= 1f / 36f;
			if (width <= 0) return SizeF.Empty;
			// Alignment, justification, angle, wrap mode, spacing and direction come from the
			// canvas's current text settings, and the kinsoku flag comes from State. The strFormat
			// argument is not used. The full laid-out size is returned, not just its height.
			var tl = Canvas.TextLayoutService.Layout(NormalizeLineFeeds(strText), textFont, width, new TextLayoutParams()
				{
					HorizontalAlignment = TextAlignment,
					TextJustify = TextJustify,
					TextAngle = TextAngle,
					WrapMode = WrapMode,
					EnableKinsoku = State.EnableKinsoku,
					CharacterSpacing = CharacterSpacing,
					LineSpacing = LineSpacing,
					IsRtl = RightToLeft,
					MultiLine =  true
				});

			return tl.Size;
		}

		private static string NormalizeLineFeeds(string inputString)
		{
			// Null and empty strings are returned unchanged. A string with no CR or LF is returned
			// as the same instance.
			if (string.IsNullOrEmpty(inputString)) return inputString;
			// "\r\n" is replaced before a lone "\r", so each CRLF becomes one "\n" rather than
			// two. For example, "a\r\nb\rc" becomes "a\nb\nc".
			return inputString.IndexOfAny(new char[] { '\n', '\r' }) >= 0
			? inputString.Replace("\r\n", "\n").Replace("\r", "\n") : inputString;
		}

		/// <inheritdoc/>
		public void SetTextBoundsRange(float startPos, float endPos)
		{
			// Each drawing call from here on goes through Canvas, so the first one creates the
			// canvas if it does not exist yet.
			Canvas.SetTextBoundsRange(startPos, endPos);
		}

		/// <inheritdoc/>
		public void DrawRect(float left, float top, float width, float height)
		{
			Canvas.DrawRect(left, top, width, height);
		}

		/// <inheritdoc/>
		public void DrawRect(RectangleF rc)
		{
			Canvas.DrawRect(rc);
		}

		/// <inheritdoc/>
		public void FillRect(float left, float top, float width, float height)
		{
			Canvas.FillRect(left, top, width, height);
		}

		/// <inheritdoc/>
		public void FillRect(RectangleF rc)
		{
			Canvas.FillRect(rc);
		}

		/// <inheritdoc/>
		public void DrawRoundRect(float left, float top, float width, float height, float edgeWidth, float edgeHeight)
		{
			Canvas.DrawRoundRect(left, top, width, height, edgeWidth, edgeHeight);
		}

		/// <inheritdoc/>
		public void DrawRoundRect(float left, float top, float width, float height,
			float topLeftEdge, float topRightEdge, float bottomLeftEdge, float bottomRightEdge, float precision)
		{
			Canvas.DrawRoundRect(left, top, width, height, topLeftEdge, topRightEdge, bottomLeftEdge, bottomRightEdge, precision);
		}

		/// <inheritdoc/>
		public void DrawEllipse(float left, float top, float width, float height)
		{
			Canvas.DrawEllipse(left, top, width, height);
		}
		
		/// <inheritdoc/>
		public void DrawText(string strText, float left, float top, float width, float height)
		{
			Canvas.DrawText(strText, left, top, width, height);
		}

		/// <inheritdoc/>
		public void DrawText(string strText, RectangleF text)
		{
			Canvas.DrawText(strText, text);
		}
		
		/// <inheritdoc/>
		public void DrawTextFallback(string[] astrText, float left, float top, float width, float height, string[] astrTextFallback)
		{
			Canvas.DrawTextFallback(astrText, left, top, width, height, astrTextFallback);
		}
		
		/// <inheritdoc/>
		public void DrawText(string[] astrText, float left, float top, float width, float height)
		{
			Canvas.DrawText(astrText, left, top, width, height);
		}

		/// <inheritdoc/>
		public void DrawText(string[] astrText, RectangleF text)
		{
			Canvas.DrawText(astrText, text);
		}

		/// <inheritdoc/>
		public void DrawText(string strText, float left, float top, float width, float height, string strLink)
		{
			Canvas.DrawText(strText, left, top, width, height, strLink);
		}

		/// <inheritdoc/>
		public void DrawText(string strText, RectangleF text, string strLink)
		{
			Canvas.DrawText(strText, text, strLink);
		}

		/// <inheritdoc/>
		public void DrawTextFallback(string[] astrText, float left, float top, float width, float height, string strLink, string[] astrTextFallback)
		{
			Canvas.DrawTextFallback(astrText, left, top, width, height, strLink, astrTextFallback);
		}

		/// <inheritdoc/>
		public void DrawText(string[] astrText, float left, float top, float width, float height, string strLink)
		{
			Canvas.DrawText(astrText, left, top, width, height, strLink);
		}

		/// <inheritdoc/>
		public void DrawText(string[] astrText, RectangleF text, string strLink)
		{
			Canvas.DrawText(astrText, text, strLink);
		}

		/// <inheritdoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public void DrawEvaluationTextLink(string text, string link, RectangleF bounds)
		{
			Canvas.DrawEvaluationTextLink(text, link, bounds);
		}

		/// <inheritdoc/>
		public void DrawImage(Image image, float left, float top, float width, float height)
		{
			Canvas.DrawImage(image, left, top, width, height);
		}

		/// <inheritdoc/>
		public void DrawImage(Image image, float left, float top, float width, float height, string title, string description)
		{
			Canvas.DrawImage(image, left, top, width, height, title, description);
		}

		/// <inheritdoc/>
		public void DrawImage(Image image, bool managedImage, float left, float top, float width, float height)
		{
			Canvas.DrawImage(image, managedImage, left, top, width, height);
		}

		/// <inheritdoc/>
		public void DrawImage(Image image, RectangleF bounds)
		{
			Canvas.DrawImage(image, bounds);
		}

		/// <inheritdoc/>
		public void DrawImage(Image image, bool managedImage, RectangleF bounds)
		{
			Canvas.DrawImage(image, managedImage, bounds);
		}

		/// <inheritdoc/>
		public void DrawImage(Image image, float left, float top, float width, float height, string strLink)
		{
			Canvas.DrawImage(image, left, top, width, height, strLink);
		}

		/// <inheritdoc/>
		public void DrawImage(Image image, float left, float top, float width, float height, string strLink, string title, string description)
		{
			Canvas.DrawImage(image, left, top, width, height, strLink, title, description);
		}

		/// <inheritdoc/>
		public void DrawImage(Image image, bool managedImage, float left, float top, float width, float height, string strLink)
		{
			Canvas.DrawImage(image, managedImage, left, top, width, height, strLink);
		}

		/// <inheritdoc/>
		public void DrawImage(Image image, RectangleF bounds, string strLink)
		{
			Canvas.DrawImage(image, bounds, strLink);
		}

		/// <inheritdoc/>
		public void DrawImage(Image image, bool imageChanged, RectangleF text, string strLink)
		{
			Canvas.DrawImage(image, imageChanged, text, strLink);
		}

		/// <inheritdoc/>
		public PageTable DrawTable(RectangleF bounds)
		{
			// The table object comes from the canvas; this method only returns it.
			return Canvas.DrawTable(bounds);
		}

		/// <inheritdoc/>
		public void SaveClip()
		{
			// Clip calls also go to the canvas, so SaveClip and RestoreClip act on the canvas's
			// clip state, which is discarded if a service is replaced.
			Canvas.SaveClip();
		}

		/// <inheritdoc/>
		public void RestoreClip()
		{
			Canvas.RestoreClip();
		}

		/// <inheritdoc/>
		public void IntersectClip(RectangleF clip)
		{
			Canvas.IntersectClip(clip);
		}

		/// <inheritdoc/>
		public void IntersectClip(float left, float top, float width, float height)
		{
			Canvas.IntersectClip(left, top, width, height);
		}

		/// <inheritdoc/>
		public void DrawLine(float x1, float y1, float x2, float y2)
		{
			Canvas.DrawLine(x1, y1, x2, y2);
		}

		/// <inheritdoc/>
		public void DrawBorder(Border border, float left, float top, float width, float height)
		{
			// The overloads without explicit widths leave border sizing to the canvas. The
			// six-argument form passes separate top, left, bottom and right widths.
			Canvas.DrawBorder(border, left, top, width, height);
		}

		/// <inheritdoc/>
		public void DrawBorder(Border border, RectangleF bounds)
		{
			Canvas.DrawBorder(border, bounds);
		}

		/// <inheritdoc/>
		public void DrawBorder(Border border, RectangleF bounds, float bWidthT, float bWidthL, float bWidthB, float bWidthR)
		{
			Canvas.DrawBorder(border, bounds, bWidthT, bWidthL, bWidthB, bWidthR);
		}

		/// <inheritdoc/>
		protected sealed override string[] BuildEvalMessage(float docWidth)
		{
			// The resource chosen depends on IsPro. It is then formatted with two fixed arguments.
			string watermarkLine =
				IsPro ? CommonResources.EvaluationNoticePro : CommonResources.EvaluationNotice;
			var layoutParams = new TextLayoutParams()
			{
				WrapMode = WrapMode.WordWrap,
				MultiLine = true
			};
			// This line uses TextLayoutService directly rather than Canvas. It word-wraps the
			// formatted text in 9-point Arial at docWidth, and the wrapped lines are returned as
			// the message.
			var wmTextResult = TextLayoutService.Layout(string.Format(watermarkLine, "16", "2022"), new Font("Arial", 9), docWidth, layoutParams);
			return wmTextResult.Strings;
		}

		// properties

		/// <inheritdoc cref="DrawCanvas.Font"/>
		public Font Font
		{
			// This property and every one below it read and write the canvas, not a field on the
			// page. Touching any of them creates the canvas, and the values are lost to this class
			// if a service setter replaces the canvas.
			get => Canvas.Font;
			set => Canvas.Font = value;
		}

		/// <inheritdoc cref="DrawCanvas.ForeColor"/>
		public Color ForeColor
		{
			get => Canvas.ForeColor;
			set => Canvas.ForeColor = value;
		}

		/// <inheritdoc cref="DrawCanvas.TextAlignment"/>
		public TextAlignment TextAlignment
		{
			get => Canvas.TextAlignment;
			set => Canvas.TextAlignment = value;
		}

		/// <inheritdoc cref="DrawCanvas.TextJustify"/>
		public TextJustify TextJustify
		{
			get => Canvas.TextJustify;
			set => Canvas.TextJustify = value;
		}
		
		/// <inheritdoc cref="DrawCanvas.VerticalTextAlignment"/>
		public VerticalTextAlignment VerticalTextAlignment
		{
			get => Canvas.VerticalTextAlignment;
			set => Canvas.VerticalTextAlignment = value;
		}

		/// <inheritdoc cref="DrawCanvas.WordWrap"/>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), Obsolete("Do not use this property, use WrapMode instead")]
		public bool WordWrap
		{
			get => Canvas.WordWrap;
			set => Canvas.WordWrap = value;
		}

		/// <summary>
		/// Gets or sets text WrapMode.
		/// </summary>
		public WrapMode WrapMode
		{
			// WrapMode also feeds MeasureParagraphHeight, and Clone uses State.WrapMode to decide
			// the kinsoku flag.
			get => Canvas.WrapMode;
			set => Canvas.WrapMode = value;
		}

		/// <inheritdoc cref="DrawCanvas.CharacterSpacing"/>
		public float CharacterSpacing
		{
			get => Canvas.CharacterSpacing;
			set => Canvas.CharacterSpacing = value;
		}

		/// <inheritdoc cref="DrawCanvas.ScaleX"/>
		public float ScaleX
		{
			get => Canvas.ScaleX;
			set => Canvas.ScaleX = value;
		}

		/// <inheritdoc cref="DrawCanvas.LineSpacing"/>
		public float LineSpacing
		{
			get => Canvas.LineSpacing;
			set => Canvas.LineSpacing = value;
		}

		/// <inheritdoc cref="DrawCanvas.BackColor"/>
		public Color BackColor
		{
			get => Canvas.BackColor;
			set => Canvas.BackColor = value;
		}

		/// <inheritdoc cref="DrawCanvas.VerticalText"/>
		public bool VerticalText
		{
			get => Canvas.VerticalText;
			set => Canvas.VerticalText = value;
		}

		/// <inheritdoc cref="DrawCanvas.PenWidth "/>
		public short PenWidth
		{
			get => Canvas.PenWidth;
			set => Canvas.PenWidth = value;
		}

		/// <inheritdoc cref="DrawCanvas.PenStyle "/>
		public PenStyles PenStyle
		{
			get => Canvas.PenStyle;
			set => Canvas.PenStyle = value;
		}

		/// <inheritdoc cref="DrawCanvas.TextAngle "/>
		public int TextAngle
		{
			get => Canvas.TextAngle;
			set => Canvas.TextAngle = value;
		}

		/// <inheritdoc cref="DrawCanvas.TextRenderHint "/>
		public TextRenderHint TextRenderHint
		{
			get => Canvas.TextRenderHint;
			set => Canvas.TextRenderHint = value;
		}

		/// <inheritdoc cref="DrawCanvas.TabStops "/>
		public TabStopsItem.TabStop[] TabStops
		{
			get => Canvas.TabStops;
			set => Canvas.TabStops = value;
		}

		/// <inheritdoc cref="DrawCanvas.RightToLeft "/>
		public bool RightToLeft
		{
			get => Canvas.RightToLeft;
			set => Canvas.RightToLeft = value;
		}

		/// <inheritdoc cref="DrawCanvas.Padding "/>
		public PaddingEx Padding
		{
			get => Canvas.Padding;
			set => Canvas.Padding = value;
		}

		/// <inheritdoc/>
		public void DrawDoubleLine(float x1, float y1, float x2, float y2)
		{
			// The double-line drawing calls are forwarded to the canvas with their arguments
			// unchanged.
			this.Canvas.DrawDoubleLine(x1, y1, x2, y2);
		}

		/// <inheritdoc/>
		public void DrawEllipseDoubleLine(float left, float top, float width, float height)
		{
			this.Canvas.DrawEllipseDoubleLine(left, top, width, height);
		}

		/// <inheritdoc/>
		public void DrawRoundRectDoubleLine(float left, float top, float width, float height,
			float topLeftEdge, float topRightEdge, float bottomLeftEdge, float bottomRightEdge, float precision)
		{
			this.Canvas.DrawRoundRectDoubleLine(left, top, width, height, topLeftEdge, topRightEdge, bottomLeftEdge, bottomRightEdge, precision);
		}

		/// <inheritdoc/>
		public void DrawTextInputField(RectangleF bounds,
			string fieldName, bool readOnly, bool required,
			InputBorderStyle borderStyle, float borderWidth, Color borderColor,
			int maxLength, bool multiline, bool password, bool spellCheck, InputTextAlign alignment, string[] textArray)
		{
			// Form-field drawing passes every field option through unchanged. Interpreting them is
			// left to the canvas.
			Canvas.DrawTextInputField(bounds, fieldName, readOnly, required,
				borderStyle, borderWidth, borderColor,
				maxLength, multiline, password, spellCheck, alignment, textArray);
		}

		/// <inheritdoc/>
		public void DrawCheckBoxInputField(RectangleF bounds,
			string fieldName, bool readOnly, bool required,
			InputBorderStyle borderStyle, float borderWidth, Color borderColor,
			bool @checked, float checkSize, InputCheckStyle checkStyle)
		{
			Canvas.DrawCheckBoxInputField(bounds, fieldName, readOnly, required,
				borderStyle, borderWidth, borderColor,
				@checked, checkSize, checkStyle);
		}

		/// <inheritdoc/>
		public bool Load(string strFileName)
		{
			// Both Load overloads pass the canvas's ImageService to the inherited Load, so loading
			// also creates the canvas if needed.
			return Load(strFileName, Canvas.ImageService);
		}

		/// <inheritdoc/>
		public bool Load(System.IO.Stream stm)
		{
			return Load(stm, Canvas.ImageService);
		}

		/// <inheritdoc/>
		public override object Clone()
		{
			// The clone starts from the parameterless constructor, so it gets the default GDI
			// services, not whatever services this page holds.
			var clone = new Page();
			FillCloneCore(clone);
			var arialFonts = Canvas.Fonts;
			// Each font is cloned into a new FontsCollection, so disposing a font on one page does
			// not affect the other. If this canvas has no collection, the clone's canvas keeps its
			// own default.
			if (arialFonts != null)
			{
				clone.Canvas.Fonts = new FontsCollection();
				foreach (Font f in Canvas.Fonts)
				{
					clone.Canvas.Fonts.Add(f.Clone() as Font);
				}
			}
			// State is replaced after FillCloneCore. EnableKinsoku is then set again from the
			// source's wrap mode: true for every mode except CharWrap.
			clone.State = State.Clone();
			//restore the correct value.
			clone.State.EnableKinsoku = State.WrapMode != WrapMode.CharWrap;
			return clone;
		}
	}

}
