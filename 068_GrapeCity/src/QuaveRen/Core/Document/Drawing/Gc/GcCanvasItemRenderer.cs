/*
 * Draws the canvas items of a page onto a GcGraphics surface. Each item's inch-based bounds are
 * converted to device units, and the inherited render State supplies colors, pen, font, alignment
 * and text angle. Render picks a drawing path by item type: shapes and borders go straight to the
 * canvas, images are converted once and cached by key in the caller's dictionary, and tables
 * render each visible cell's page recursively while saving and restoring the current page and
 * state. Text items are laid out through GcTextLayoutService and drawn by DrawTextLayout, which
 * handles clipping and rotation. Clip regions are tracked on two stacks, and Reset disposes
 * whatever is still recorded at the end of each page or on a ResetContext item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Numerics;
using System.Text;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Adapters;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Text;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using Pen = GrapeCity.Documents.Drawing.Pen;
using TextAlignment = GrapeCity.QuaveRen.Document.Section.TextAlignment;
using TextLayout = GrapeCity.Documents.Text.TextLayout;
using VerticalTextAlignment = GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc
{
	/// <summary>
	/// @~japanese-noconvert
	/// <summary>GcGraphicsで描画します。
	/// この機能は内部専用です。クラス、メソッド、プロパティ、
	/// コンストラクターは予告なく変更または削除されます。</summary>
	/// @~english
	/// <summary>Renders to GcGraphics.
	/// This functionality is for internal use only. Classes, methods, properties,
	/// constructors are subject to change or removal without notice. </summary>
	public sealed class GcCanvasItemRenderer : CanvasItemRenderer
	{
		/// <summary>
		/// Device-unit threshold for RoundRectEx corners. A corner whose width or height is at or
		/// below this gets no Bezier, and the path runs straight on to the next edge's point.
		/// </summary>
		private const float MinCornerSize = 0.01f;
		/// <summary>
		/// Cache of converted images keyed by a resourced item's InnerKey. Render adds to it on a
		/// miss, so entries stay in the caller's dictionary across pages and later renderers can
		/// reuse them.
		/// </summary>
		private readonly IDictionary<int, IImage> _images;
		/// <summary>
		/// May be null. It is passed unchanged to FontResolver when Fonts is first read.
		/// </summary>
		private readonly string[] _fallbackFonts;
		private FontResolver _fontResolver;
		private ITextLayoutService _textLayoutService;
		private readonly GcGraphics _graphics;
		/// <summary>
		/// May be null. When set, it receives the link text and a device rectangle for link images
		/// and text links.
		/// </summary>
		private readonly Action<string, RectangleF> _onLink;

		private GcGraphics Canvas {
			get {
				return _graphics;
			}
		}

		private Action<string, RectangleF> LinkHandler {
			get {
				return _onLink;
			}
		}

		/// <summary>
		/// Built on first access from the WithEudc value at that moment. Later changes to WithEudc
		/// do not reach the cached resolver.
		/// </summary>
		private FontResolver Fonts {
			get
			{
				if (_fontResolver == null)
				{
					_fontResolver = new FontResolver(WithEudc, _fallbackFonts);
				}
				return _fontResolver;
			}
		}
		/// <summary>
		/// @~english
		/// <summary>Indicates whether or not EUDC fonts are also used by fonts.</summary>
		/// @~japanese-noconvert
		/// <summary>フォントに対して EUDC を使用するかどうかを示します。</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool WithEudc { get; set; } = true;
		/// <summary>
		/// @~english
		/// <summary>Indicates whether or not to emulate font bold and italic.</summary>
		/// @~japanese-noconvert
		/// <summary>フォントの bold と italic と低解像度エミュレートを使用するかどうかを示します。</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool FontStyleEmulation { get; set; } = true;
		/// <summary>
		/// @~english
		/// <summary>Indicates whether or not variation selectors will be handled as documented.</summary>
		/// @~japanese-noconvert
		/// <summary>フォントに対してバリエーションセレクトを使用するかどうかを示します。</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool AllowIvs { get; set; } = true;

		/// <summary>
		/// @~english
		/// <summary>Defines the service that provides the text layout functions.</summary>
		/// @~japanese-noconvert
		/// <summary>テキストレイアウトを提供するサービスを定義します。</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ITextLayoutService TextLayoutService {
			// Built once from DeviceInfo, Fonts and FontStyleEmulation as they are on first
			// access. Render's own text drawing calls the static GcTextLayoutService methods
			// directly rather than using this instance.
			get {
				if (_textLayoutService == null)
				{
					_textLayoutService = new GcTextLayoutService(this.DeviceInfo, Fonts, FontStyleEmulation);
				}

				return _textLayoutService;
			}
		}

		/// <summary>
		/// @~english
		/// <summary>Defines the service that converts image to stream.</summary>
		/// @~japanese-noconvert
		/// <summary>画像からストリームへの変換をするサービスを定義します。</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IImagePersistenceService ImagePersistenceService { get; } = GcImagePersistenceService.Instance;

		/// <summary>
		/// @~english
		/// <summary>Represents method invoked at the beginning of item rendering.</summary>
		/// @~japanese-noconvert
		/// <summary>アイテムのレンダリング開始時に呼ばれるのメソッドを表します。</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Action<CanvasItem> OnItemStart { get; set; } = null;

		/// <summary>
		/// @~english
		/// <summary>Represents method invoked at the end of item rendering.</summary>
		/// @~japanese-noconvert
		/// <summary>アイテムのレンダリング終了時に呼ばれるのメソッドを表します。</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Action<CanvasItem> OnItemEnd { get; set; } = null;

		/// <summary>
		/// @~english
		/// <summary>Converts image format to optimize rendering performance.</summary>
		/// @~japanese-noconvert
		/// <summary>画像フォーマットを描画のパフォーマンス向上のために変換します。</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ConvertToOpaque { get; set; } = false;
		/// <summary>
		/// Every clip region pushed by an IntersectClip item, in push order. Entries are popped
		/// from the canvas and disposed when a clip-pop item unwinds past them, and disposed by
		/// Reset otherwise.
		/// </summary>
		private readonly Stack<IClipRegion> _clipRegions = new Stack<IClipRegion>();
		/// <summary>
		/// Each PushClipRect records the current depth of _clipRegions so that the matching pop can
		/// unwind to it. Example: at depth 2 a push records 2, two IntersectClip items raise the
		/// depth to 4, and the pop removes and disposes the top two regions.
		/// </summary>
		private readonly Stack<int> _clipCounts = new Stack<int>();

		/// <summary>
		/// Uses integer division by 10, so a TextAngle of 900 gives 90 and 455 gives 45.
		/// DrawTextLayout then normalizes the result into 0–359.
		/// </summary>
		private int RotationAngle {
			get {
				return State.TextAngle / 10;
			}
		}

		/// <summary>
		/// Builds a new snapshot of the current State on every read. Each text case reads it while
		/// creating its format and layout, so the snapshot reflects the state at the moment the
		/// item is drawn.
		/// </summary>
		private TextLayoutParams LayoutParams {
			get {
				return new TextLayoutParams
				{
					IsRtl = State.RightToLeft,
					HorizontalAlignment = State.TextAlignment,
					VerticalAlignment = State.VerticalTextAlignment,
					WrapMode = State.WrapMode,
					IsVertical = State.VerticalText,
					TextJustify = State.TextJustify,
					LineSpacing = State.LineSpacing,
					CharacterSpacing = State.CharacterSpacing
				};
			}
		}

		/// <summary>
		/// @~english
		/// <summary>Initializes a new instance of the <see cref="GcCanvasItemRenderer"/>.</summary>
		/// <param name="graphics">Graphics provider.</param>
		/// <param name="images">A dictionary of images to be drawn.</param>
		/// <param name="onLink">An action to invoke for each link.</param>
		/// <param name="fallbackFonts">Array of fallback font names.</param>
		/// @~japanese-noconvert
		/// <summary><see cref="GcCanvasItemRenderer"/> の新しいインスタンスを初期化します。</summary>
		/// <param name="graphics">グラフィック プロバイダー。</param>
		/// <param name="images">コードとイメージのディクショナリ。</param>
		/// <param name="onLink">リンクごとに起動するアクションを指定します。</param>
		/// <param name="fallbackFonts">見つからないフォントを置き換えるためのフォント名の配列。</param>
		public GcCanvasItemRenderer(GcGraphics graphics, IDictionary<int, IImage> images, Action<string, RectangleF> onLink = null, string[] fallbackFonts = null)
		{
			// Both images and graphics must be non-null. DeviceInfo takes the canvas resolution
			// for both axes and a third argument of 1, so every inch-to-device conversion follows
			// the canvas resolution.
			_fallbackFonts = fallbackFonts;
			_images = images ?? throw new ArgumentNullException(nameof(images));
			_graphics = graphics ?? throw new ArgumentNullException(nameof(graphics));
			this.DeviceInfo = new DeviceInfo(graphics.Resolution, graphics.Resolution, 1);
			_onLink = onLink;
		}

		/// <summary>
		/// On a GdiGraphicsAdapter canvas, the System.Drawing image is wrapped as it is. On any
		/// other canvas it is encoded to memory and decoded into a GcBitmap: BMP, GIF and JPEG keep
		/// their format, and every other format, such as TIFF or EMF, is written as PNG.
		/// </summary>
		private IImage ConvertImage(System.Drawing.Image image)
		{
			if (Canvas is GdiGraphicsAdapter)
			{
				return new GdiGraphicsAdapter.ImageWrapper(image);
			}

			MemoryStream ms = new MemoryStream();
			var format = image.RawFormat;
			if (format.Guid != ImageFormat.Bmp.Guid
				&& format.Guid != ImageFormat.Gif.Guid && format.Guid != ImageFormat.Jpeg.Guid)
			{
				format = ImageFormat.Png;
			}

			ImagePersistenceService.ImageToStream(image, format, ms);
			// The stream must be rewound after writing, or Load would start reading at its end.
			ms.Position = 0;
			var img = new GcBitmap();
#pragma warning disable CS0618
			img.ApplyLicenseKey(Licenser.LicenseKey);
#pragma warning restore CS0618
			img.Load(ms);
			if (ConvertToOpaque)
			{
				// Only when ConvertToOpaque is set, white becomes the background for any
				// transparency in the bitmap.
				img.ConvertToOpaque(Color.White);
			}

			return img;
		}

		/// <summary>
		/// Scales by DpiY/144. At DpiY 72 a value of 2 becomes 1, and at DpiY 144 values pass
		/// through unchanged. Pen thicknesses and border widths all go through this conversion.
		/// </summary>
		private float PixelsToDevice(float px)
		{
			return px * DeviceInfo.DpiY / 144;
		}

		/// <summary>
		/// An edge with no color (Color.Empty) and a Solid style gets a plain black pen with the
		/// default dash. Any other edge gets a pen in the edge's own color, with its dash style
		/// converted from the GDI pen style.
		/// </summary>
		private Pen CreateBorderPen(Border border, BorderEdge edge)
		{
			bool noColor = border.ColorOfEdges((int)edge) == Color.Empty;
			if (noColor && border.LineStyleOfEdges[(int)edge] == BorderLineStyle.Solid)
			{
				return new Pen(Color.Black);
			}

			var pen = new Pen(border.ColorOfEdges((int)edge));
			pen.DashStyle = GraphicsExtensions2.ToDashStyleFromGdi(border.PenStyle((int)edge));
			return pen;
		}

		/// <summary>
		/// Draws the top or bottom edge, plus a second parallel line for double styles. A width of
		/// zero or less means the style's default width from Border.GetBorderLineWidth; otherwise
		/// the width is divided by PageScale. Either way the result then goes through
		/// PixelsToDevice.
		/// </summary>
		private void DrawHorizontalBorder(Border border, float width, PointF from, PointF to, BorderEdge edge)
		{
			if (border.LineStyleOfEdges[(int)edge] == BorderLineStyle.None)
			{
				return;
			}

			float pixelsScale = this.DeviceInfo.PageScale;
			Pen pen = CreateBorderPen(border, edge);
			width = width <= 0 ? Border.GetBorderLineWidth(border.LineStyleOfEdges[(int)edge], pixelsScale) : width / pixelsScale;
			pen.Width = PixelsToDevice(width);
			// Square caps extend each end by half the pen width, so the line reaches into the
			// corners where the vertical edges meet it.
			pen.LineCap = PenLineCap.Square;
			float xOffset = 0f;
			// When a right edge is drawn and this pen is wider than that edge's line width, the
			// end of the line is pulled back by one device unit.
			if (border.LineStyleOfEdges[(int)BorderEdge.Right] != BorderLineStyle.None && pen.Width != Border.GetBorderLineWidth(border.LineStyleOfEdges[(int)BorderEdge.Right], pixelsScale)
				 && pen.Width > Border.GetBorderLineWidth(border.LineStyleOfEdges[(int)BorderEdge.Right], pixelsScale))
			{
				xOffset = -1f;
			}

			float dashOffset = 0f;
			// When a left edge is drawn and this pen is wider than that edge's line width, the
			// start of the line moves in by one device unit.
			if (border.LineStyleOfEdges[(int)BorderEdge.Left] != BorderLineStyle.None && pen.Width > Border.GetBorderLineWidth(border.LineStyleOfEdges[(int)BorderEdge.Left], pixelsScale))
			{
				dashOffset = 1f;
			}

			Canvas.DrawLine(from.X + dashOffset, from.Y, to.X + xOffset, from.Y, pen);
			// Double styles draw a second line with the same pen. It is moved outward by twice the
			// pen width (up for Top, down for Bottom) and lengthened by that amount at both ends.
			// Example: pen width 1 on a top edge at y=10 gives a second line at y=8 running from
			// from.X−2 to to.X+2.
			switch (border.LineStyleOfEdges[(int)edge])
			{
				case BorderLineStyle.Double:
				case BorderLineStyle.ThickDouble:
				{
					if (edge == BorderEdge.Top)
					{
						from.Y -= 2 * pen.Width;
					}
					else
					{
						from.Y += 2 * pen.Width;
					}

					from.X -= 2 * pen.Width;
					to.X += 2 * pen.Width;
					Canvas.DrawLine(from.X + dashOffset, from.Y, to.X + xOffset, from.Y, pen);
					break;
				}
			}
		}

		/// <summary>
		/// Mirrors DrawHorizontalBorder for the left and right edges. The bottom edge controls the
		/// end trim, the top edge controls the start offset, and the second line of a double style
		/// moves left for Left and right for Right.
		/// </summary>
		private void DrawVerticalBorder(Border border, float width, PointF from, PointF to, BorderEdge edge)
		{
			if (border.LineStyleOfEdges[(int)edge] == BorderLineStyle.None)
			{
				return;
			}

			float pixelsScale = this.DeviceInfo.PageScale;
			Pen pen = CreateBorderPen(border, edge);
			width = width <= 0 ? Border.GetBorderLineWidth(border.LineStyleOfEdges[(int)edge], pixelsScale) : width / pixelsScale;
			pen.Width = PixelsToDevice(width);
			pen.LineCap = PenLineCap.Square;
			float xOffset = 0f;
			if (border.LineStyleOfEdges[(int)BorderEdge.Bottom] != BorderLineStyle.None && pen.Width != Border.GetBorderLineWidth(border.LineStyleOfEdges[(int)BorderEdge.Bottom], pixelsScale)
					 && pen.Width > Border.GetBorderLineWidth(border.LineStyleOfEdges[(int)BorderEdge.Bottom], pixelsScale))
			{
				xOffset = -1f;
			}

			float dashOffset = 0f;
			if (border.LineStyleOfEdges[(int)BorderEdge.Top] != BorderLineStyle.None && pen.Width > Border.GetBorderLineWidth(border.LineStyleOfEdges[(int)BorderEdge.Top], pixelsScale))
			{
				dashOffset = 1f;
			}

			Canvas.DrawLine(from.X, from.Y + dashOffset, from.X, to.Y + xOffset, pen);
			switch (border.LineStyleOfEdges[(int)edge])
			{
				case BorderLineStyle.Double:
				case BorderLineStyle.ThickDouble:
				{
					if (edge == BorderEdge.Left)
					{
						from.X -= 2 * pen.Width;
					}
					else
					{
						from.X += 2 * pen.Width;
					}

					from.Y -= 2 * pen.Width;
					to.Y += 2 * pen.Width;
					Canvas.DrawLine(from.X, from.Y + dashOffset, from.X, to.Y + xOffset, pen);
					break;
				}
			}
		}

		/// <summary>
		/// Draws the four edges in the order top, bottom, left, right, each with its own width
		/// property. Each vertical edge spans the full height, so it overlaps the ends of the
		/// horizontal edges at the corners.
		/// </summary>
		private void DrawBorder(BorderItem item)
		{
			RectangleF bounds = InchesToDevice(item.Bounds);
			PointF start = new System.Drawing.PointF(bounds.X, bounds.Y); // top line from left to right
			PointF end = new System.Drawing.PointF(bounds.Right, bounds.Y);
			DrawHorizontalBorder(item.InternalBorder, item.TopBorderWidth, start, end, BorderEdge.Top);
			float topCornerPixelCompenstation = 0;
			start = new System.Drawing.PointF(bounds.X, bounds.Bottom - topCornerPixelCompenstation); // bottom line from left to right
			end = new System.Drawing.PointF(bounds.Right, bounds.Bottom - topCornerPixelCompenstation);
			DrawHorizontalBorder(item.InternalBorder, item.BottomBorderWidth, start, end, BorderEdge.Bottom);
			start = new System.Drawing.PointF(bounds.X, bounds.Y); // left line from top to bottom
			end = new System.Drawing.PointF(bounds.X, bounds.Bottom - topCornerPixelCompenstation);
			DrawVerticalBorder(item.InternalBorder, item.LeftBorderWidth, start, end, BorderEdge.Left);
			start = new System.Drawing.PointF(bounds.Right, bounds.Y); // right line from top to bottom
			end = new System.Drawing.PointF(bounds.Right, bounds.Bottom - topCornerPixelCompenstation);
			DrawVerticalBorder(item.InternalBorder, item.RightBorderWidth, start, end, BorderEdge.Right);
		}

		/// <summary>
		/// @~english
		/// <summary>Called after rendering each page. <see cref="Reset"/> is invoked.</summary>
		/// @~japanese-noconvert
		/// <summary>各ページをレンダした後呼ばれます。<see cref="Reset"/> が呼ばれます。</summary>
		public override void EndPage()
		{
			// Reset runs before base.EndPage, so clip regions recorded on this page are disposed
			// before the page ends.
			Reset();
			base.EndPage();
		}
		/// <summary>
		/// @~english
		/// <summary>Resets internal caches.</summary>
		/// @~japanese-noconvert
		/// <summary>キャッシュをリセットします。</summary>
		public void Reset()
		{
			// Each recorded region is disposed and both stacks are cleared. Any later clip-pop
			// item then finds _clipCounts empty and does nothing.
			foreach (IClipRegion cr in _clipRegions)
			{
				cr.Dispose();
			}

			_clipRegions.Clear();
			_clipCounts.Clear();
		}

		/// <summary>
		/// @~english
		/// <summary>Renders item.</summary>
		/// <param name="item">CanvasItem to render.</param>
		/// @~japanese-noconvert
		/// <summary>CanvasItem をレンダします。</summary>
		/// <param name="item">レンダする CanvasItem。</param>
		public override void Render(CanvasItem item)
		{
			// OnItemStart and base.Render both run before the type switch. OnItemEnd runs after
			// any case that reaches the end of the switch.
			OnItemStart?.Invoke(item);
			base.Render(item);
			// Cases are matched from top to bottom, so an item that matches several of the listed
			// types is handled only by the first of them.
			switch (item)
			{
				case ResetContext _:
				{
					Reset();
					break;
				}

				// PushClipRect records a depth. Any other ClipRect type is treated as a pop, and a
				// pop with no recorded depth is ignored.
				case ClipRect clip:
					if (CanvasType.PushClipRect == clip.Type)
					{
						_clipCounts.Push(_clipRegions.Count); // store current clip regions count
					}
					else if (_clipCounts.Count > 0)
					{
						int desiredClipCount = _clipCounts.Pop(); // retrieve clip regions count to return to
						while (_clipRegions.Count > desiredClipCount)
						{
							IClipRegion cr = _clipRegions.Pop();
							// Each region is removed from the canvas before it is disposed.
							Canvas.PopClip(cr);
							cr.Dispose();
						}
					}

					break;
				case IntersectClip iclip:
				{
					// The region is created in device units, pushed onto the canvas and recorded.
					// It stays active until a matching pop or a Reset.
					RectangleF rect = InchesToDevice(iclip.Bounds);
					IClipRegion current = Canvas.CreateClipRegion(rect);
					_clipRegions.Push(current);
					Canvas.PushClip(current);
					break;
				}

				// The fill covers the full bounds. The outline is inset by half the pen width so
				// the stroke stays inside the bounds. Example: thickness 4 at DpiY 144 gives ew=4,
				// which shrinks the rectangle by 2 on every side.
				case Ellipse ellipse:
				{
					RectangleF rc = InchesToDevice(ellipse.Bounds);
					if (!this.State.BackStyleTransparent)
					{
						Canvas.FillEllipse(rc, this.State.BackColor);
					}

					if (!this.State.PenStyleTransparent)
					{
						float ew = PixelsToDevice(this.State.PenThickness);
						rc.Inflate(-ew / 2, -ew / 2);
						Canvas.DrawEllipse(rc, this.State.ForeColor, ew, GraphicsExtensions2.ToDashStyle(this.State.PenStyle));
					}

					break;
				}

				// R1 is converted along the X axis and R2 along the Y axis. As with the ellipse,
				// the outline is inset by half the pen width.
				case RoundRect roundRect:
				{
					RectangleF rc = InchesToDevice(roundRect.Bounds);
					if (!this.State.BackStyleTransparent)
					{
						Canvas.FillRoundRect(rc, InchesToDeviceX(roundRect.R1), InchesToDeviceY(roundRect.R2), this.State.BackColor);
					}

					if (!this.State.PenStyleTransparent)
					{
						float rrw = PixelsToDevice(this.State.PenThickness);
						rc.Inflate(-rrw / 2, -rrw / 2);
						Canvas.DrawRoundRect(rc, InchesToDeviceX(roundRect.R1), InchesToDeviceY(roundRect.R2), this.State.ForeColor, rrw, GraphicsExtensions2.ToDashStyle(this.State.PenStyle));
					}

					break;
				}

				// Each corner size is half the given width and height, limited to the rectangle's
				// size. When all four corners are empty, a plain rectangle is drawn. Otherwise a
				// closed path runs clockwise from the top edge near the top-right corner, and each
				// rounded corner is a quadratic Bezier whose control point is the rectangle's own
				// corner.
				case RoundRectEx roundRectEx:
				{
					RectangleF rc = InchesToDevice(roundRectEx.Bounds);
					SizeF corner0 = InchesToDevice(new SizeF(roundRectEx.TopLeftCornerWidth / 2, roundRectEx.TopLeftCornerHeight / 2));
					SizeF corner1 = InchesToDevice(new SizeF(roundRectEx.BottomLeftCornerWidth / 2, roundRectEx.BottomLeftCornerHeight / 2));
					SizeF corner2 = InchesToDevice(new SizeF(roundRectEx.TopRightCornerWidth / 2, roundRectEx.TopRigthCornerHeight / 2));
					SizeF corner3 = InchesToDevice(new SizeF(roundRectEx.BottomRightCornerWidth / 2, roundRectEx.BottomRightCornerHeight / 2));
					corner0.Width = Math.Min(corner0.Width, rc.Width);
					corner0.Height = Math.Min(corner0.Height, rc.Height);
					corner1.Width = Math.Min(corner1.Width, rc.Width);
					corner1.Height = Math.Min(corner1.Height, rc.Height);
					corner2.Width = Math.Min(corner2.Width, rc.Width);
					corner2.Height = Math.Min(corner2.Height, rc.Height);
					corner3.Width = Math.Min(corner3.Width, rc.Width);
					corner3.Height = Math.Min(corner3.Height, rc.Height);
					// SizeF.IsEmpty is true only when both width and height are zero, so this
					// branch needs every corner to be exactly zero.
					if (corner0.IsEmpty && corner1.IsEmpty && corner2.IsEmpty && corner3.IsEmpty)
					{
						if (!this.State.BackStyleTransparent)
						{
							Canvas.FillRectangle(rc, this.State.BackColor);
						}

						if (!this.State.PenStyleTransparent)
						{
							float w = PixelsToDevice(this.State.PenThickness);
							rc.Inflate(-w / 2, -w / 2);
							Canvas.DrawRectangle(rc, this.State.ForeColor, w, GraphicsExtensions2.ToDashStyle(this.State.PenStyle));
						}
					}
					else
					{
						// The same path is used for both fill and stroke and is disposed once both
						// are done.
						IPath path = Canvas.CreatePath();
						path.BeginFigure(new System.Drawing.PointF(rc.Right - corner2.Width, rc.Top));
						if (corner2.Width > MinCornerSize && corner2.Height > MinCornerSize)
						{
							path.AddQuadraticBezier(new System.Drawing.PointF(rc.Right, rc.Top), new System.Drawing.PointF(rc.Right, rc.Top + corner2.Height));
						}

						path.AddLine(new System.Drawing.PointF(rc.Right, rc.Bottom - corner3.Height));
						if (corner3.Width > MinCornerSize && corner3.Height > MinCornerSize)
						{
							path.AddQuadraticBezier(new System.Drawing.PointF(rc.Right, rc.Bottom), new System.Drawing.PointF(rc.Right - corner3.Width, rc.Bottom));
						}

						path.AddLine(new System.Drawing.PointF(rc.Left + corner1.Width, rc.Bottom));
						if (corner1.Width > MinCornerSize && corner1.Height > MinCornerSize)
						{
							path.AddQuadraticBezier(new System.Drawing.PointF(rc.Left, rc.Bottom), new System.Drawing.PointF(rc.Left, rc.Bottom - corner1.Height));
						}

						path.AddLine(new System.Drawing.PointF(rc.Left, rc.Top + corner0.Height));
						if (corner0.Width > MinCornerSize && corner0.Height > MinCornerSize)
						{
							path.AddQuadraticBezier(new System.Drawing.PointF(rc.Left, rc.Top), new System.Drawing.PointF(rc.Left + corner0.Width, rc.Top));
						}

						path.EndFigure(FigureEnd.Closed);
						if (!this.State.BackStyleTransparent)
						{
							Canvas.FillPath(path, this.State.BackColor);
						}

						if (!this.State.PenStyleTransparent)
						{
							float w = PixelsToDevice(this.State.PenThickness);
							rc.Inflate(-w / 2, -w / 2);
							Canvas.DrawPath(path, this.State.ForeColor, w, GraphicsExtensions2.ToDashStyle(this.State.PenStyle));
						}

						path.Dispose();
					}

					break;
				}

				// Unlike the other shapes, the outline is not inset, so the stroke is centred on
				// the bounds.
				case Rect rect:
				{
					RectangleF rc = InchesToDevice(rect.Bounds);
					if (!this.State.BackStyleTransparent)
					{
						Canvas.FillRectangle(rc, this.State.BackColor);
					}

					if (!this.State.PenStyleTransparent)
					{
						Canvas.DrawRectangle(rc, this.State.ForeColor, PixelsToDevice(this.State.PenThickness), GraphicsExtensions2.ToDashStyle(this.State.PenStyle));
					}

					break;
				}

				// On a cache miss, the image is built from the page, converted and stored under
				// InnerKey. For EnhMetaLink, JPEGLink and PINGLink items, the item is cast to
				// LinkItem and its link is reported with the device rectangle before the image is
				// stretched over the bounds.
				case ResourcedCanvasItem rci:
				{
					if (!_images.TryGetValue(rci.InnerKey, out var image))
					{
						using (var iw = this.Page.CreateSyncImage(rci, ImagePersistenceService))
						{
							image = ConvertImage(iw.Image);
							_images[rci.InnerKey] = image;
						}
					}

					RectangleF rc = InchesToDevice(rci.Bounds);
					if (rci.Type == CanvasType.EnhMetaLink || rci.Type == CanvasType.JPEGLink || rci.Type == CanvasType.PINGLink)
					{
						var pi = (LinkItem)rci;
						LinkHandler?.Invoke(pi.Link, rc);
					}

					Canvas.DrawImage(image, rc, null, ImageAlign.StretchImage, 1f);
					break;
				}

				// A transparent pen skips the line entirely, since a line has nothing to fill.
				case LineItem line:
				{
					if (this.State.PenStyleTransparent)
					{
						break;
					}

					PointF start = InchesToDevice(new PointF(line.X1, line.Y1));
					PointF end = InchesToDevice(new PointF(line.X2, line.Y2));
					Canvas.DrawLine(start, end, this.State.ForeColor, PixelsToDevice(this.State.PenThickness), GraphicsExtensions2.ToDashStyle(this.State.PenStyle));
					break;
				}

				case BorderItem bi:
				{
					DrawBorder(bi);
					break;
				}

				// BackColor is always filled here, with no check of BackStyleTransparent.
				case FillRect fillRect:
				{
					Canvas.FillRectangle(InchesToDevice(fillRect.Bounds), this.State.BackColor);
					break;
				}

				// The canvas transform is translated to the table's device origin, so cell items
				// are placed relative to the table. For each visible cell, the current page and a
				// clone of State are saved, the cell's page is rendered through EndPage and
				// BeginPage, and the finally block restores both. Because EndPage calls Reset,
				// clip regions recorded before the table are disposed and no longer tracked once a
				// visible cell has been rendered.
				case Table t:
				{
					RectangleF absBounds = InchesToDevice(t.Bounds);
					Matrix3x2 matrixOrigin = Canvas.Transform;
					try
					{
						Canvas.Transform = matrixOrigin * Matrix3x2.CreateTranslation(absBounds.X, absBounds.Y);
						foreach (JaldaFen.Table.Row row in t.Rows)
						{
							foreach (PageCell cell in row.Cells)
							{
								cell.Page.UserPreferences = this.Page.UserPreferences;
								if (((JaldaFen.Table.ITableCell)cell).Visible)
								{
									Page page = this.Page;
									RenderState state = this.State.Clone();
									try
									{
										EndPage();
										BeginPage(cell.Page);
										foreach (CanvasItem ci in cell.Page.CanvasItems)
										{
											Render(ci);
										}

										EndPage();
									}
									finally
									{
										BeginPage(page);
										this.State = state;
									}
								}
							}
						}

						// Border line coordinates are multiplied by the canvas resolution in the
						// translated space rather than going through InchesToDevice. One pen is
						// reused, with its color, width and dash changed for each line. Example:
						// at resolution 96, a start point of (1, 0.5) becomes (96, 48).
						float scaling = Canvas.Resolution;
						Pen p = new Pen(Color.Black);
						p.LineCap = PenLineCap.Square;
						foreach (Core.Document.Utility.BorderLine b in t.BorderLines)
						{
							PointF start = new PointF(b.StartPoint.X * scaling, b.StartPoint.Y * scaling);
							PointF end = new PointF(b.EndPoint.X * scaling, b.EndPoint.Y * scaling);
							p.Color = b.Color;
							p.Width = b.Thickness * scaling;
							p.DashStyle = GraphicsExtensions2.ToDashStyleFromGdi(b.Style);
							Canvas.DrawLine(start, end, p);
						}

						// The break leaves from inside the try, and the finally block still
						// restores the original transform.
						break;
					}
					finally
					{
						Canvas.Transform = matrixOrigin;
					}
				}

				// A ScaleX at or below float.Epsilon counts as 1. With scaling, the rectangle is
				// mapped through the current transform combined with the inverse horizontal scale,
				// and the canvas transform is replaced by a pure horizontal scale. The layout
				// width becomes width/scale, so a 200-wide box at scale 2 is laid out at 100 and
				// drawn 200 wide.
				case DrawText2 text:
				{
					if (string.IsNullOrEmpty(text.Text))
					{
						break;
					}

					Matrix3x2 matrix = Canvas.Transform;
					float scale = State.ScaleX <= float.Epsilon ? 1 : State.ScaleX;
					RectangleF rect = InchesToDevice(text.Bounds);
					float width = rect.Width;
					if (scale != 1)
					{
						rect = OffsetScaled(Canvas.Transform * Matrix3x2.CreateScale(1 / scale, 1), rect);
						Canvas.Transform = Matrix3x2.CreateScale(scale, 1);
					}

					TextFormat f = GcTextLayoutService.CreateTextFormat(State.Font, State.ForeColor, this.DeviceInfo.DpiX, Fonts, LayoutParams, FontStyleEmulation);
					TextLayout l = GcTextLayoutService.CreateTextLayout(AllowIvs ? text.Text : StripVariationSelectors(text.Text), State.Font, f, width / scale, this.DeviceInfo.DpiX, Fonts, LayoutParams);
					// The flag is used once. The item's height grows to the measured content
					// height and never shrinks, and because it is stored back on the item, later
					// renders use it without measuring again.
					if (text.MeasureTextHeight)
					{
						text.MeasureTextHeight = false;
						GcTextLayoutService.ApplyLayoutAdjustments(l, true);
						text.Height = Math.Max(DeviceXToInches(l.ContentHeight), text.Height);
					}

					l.MaxHeight = InchesToDeviceY(text.Height);

					// Adjustments are applied again after MaxHeight changes, so the final layout
					// respects the new height limit.
					GcTextLayoutService.ApplyLayoutAdjustments(l, true);
					bool rotated = DrawTextLayout(l, rect, scale != 1);
					// Only scaling or rotation changes the canvas transform, so the saved matrix
					// is restored only in those cases.
					if (!(scale != 1 || rotated))
					{
						break;
					}

					Canvas.Transform = matrix;
					break;
				}

				// When the document's hyperlink settings are on, they replace the foreground and
				// background colors. If HyperLinkUnderline differs from the font's underline flag,
				// a new font is built with Underline added to the existing style.
				case DrawTextLink dtl:
				{
					Color fc = this.State.ForeColor, bc = this.State.BackColor;
					Font f = this.State.Font;
					if (dtl.Page.Pages.Document.UserPreferences != null && dtl.Page.Pages.Document.UserPreferences.UseHyperLinkSettings)
					{
						var userPref = dtl.Page.Pages.Document.UserPreferences;
						fc = userPref.HyperLinkForeColor;
						bc = userPref.HyperLinkBackColor;
						if (userPref.HyperLinkUnderline != this.State.Font.Underline)
						{
							FontStyle style = FontStyle.Underline | this.State.Font.Style;
							f = new System.Drawing.Font(this.State.Font, style);
						}
					}

					RectangleF rc = InchesToDevice(dtl.Bounds), rcorig = rc;
					// The background is filled before the empty-text check, so a link with no text
					// still paints its rectangle.
					Canvas.FillRectangle(rc, bc);
					if (string.IsNullOrEmpty(dtl.Text))
					{
						break;
					}

					Matrix3x2 matrix = Canvas.Transform;
					float scale = State.ScaleX <= float.Epsilon ? 1 : State.ScaleX;
					float width = rc.Width;
					if (scale != 1)
					{
						rc = OffsetScaled(Canvas.Transform * Matrix3x2.CreateScale(1 / scale, 1), rc);
						Canvas.Transform = Matrix3x2.CreateScale(scale, 1);
					}

					// The handler gets the unscaled device rectangle, while the text itself is
					// drawn in the rectangle remapped for ScaleX.
					LinkHandler?.Invoke(dtl.Link, rcorig);
					TextFormat tf = GcTextLayoutService.CreateTextFormat(f, fc, this.DeviceInfo.DpiX, Fonts, LayoutParams, FontStyleEmulation);
					TextLayout tl = GcTextLayoutService.CreateTextLayout(AllowIvs ? dtl.Text : StripVariationSelectors(dtl.Text), f, tf, width / scale, this.DeviceInfo.DpiX, Fonts, LayoutParams);
					tl.MaxHeight = rc.Height;
					GcTextLayoutService.ApplyLayoutAdjustments(tl, true);
					bool rotated = DrawTextLayout(tl, rc, scale != 1);
					if (!(scale != 1 || rotated))
					{
						break;
					}

					Canvas.Transform = matrix;
					break;
				}

				// There is no ScaleX handling and no height measuring here. The layout is sized to
				// the bounds, and the transform is restored only when DrawTextLayout rotated it.
				case DrawText text:
				{
					if (string.IsNullOrEmpty(text.Text))
					{
						break;
					}

					RectangleF rect = InchesToDevice(text.Bounds);
					TextFormat f = GcTextLayoutService.CreateTextFormat(State.Font, State.ForeColor, this.DeviceInfo.DpiX, Fonts, LayoutParams, FontStyleEmulation);
					TextLayout l = GcTextLayoutService.CreateTextLayout(AllowIvs ? text.Text : StripVariationSelectors(text.Text), State.Font, f, rect.Width, this.DeviceInfo.DpiX, Fonts, LayoutParams);
					l.MaxHeight = rect.Height;
					GcTextLayoutService.ApplyLayoutAdjustments(l, true);
					Matrix3x2 matrix = Canvas.Transform;
					var rotated = DrawTextLayout(l, rect);
					if (!rotated)
					{
						break;
					}

					Canvas.Transform = matrix;
					break;
				}

				// The layout box is 10000 inches wide and tall, far beyond a page. The text is
				// drawn straight at Location, bypassing DrawTextLayout, so no rotation or clipping
				// applies.
				case TextOut text:
				{
					if (string.IsNullOrEmpty(text.Text))
					{
						break;
					}

					TextFormat f = GcTextLayoutService.CreateTextFormat(State.Font, State.ForeColor, this.DeviceInfo.DpiX, Fonts, LayoutParams, FontStyleEmulation);
					TextLayout l = GcTextLayoutService.CreateTextLayout(AllowIvs ? text.Text : StripVariationSelectors(text.Text), State.Font, f, InchesToDeviceX(10000), this.DeviceInfo.DpiX, Fonts, LayoutParams);
					l.MaxHeight = InchesToDeviceY(10000);
					GcTextLayoutService.ApplyLayoutAdjustments(l, true);
					Canvas.DrawTextLayout(l, InchesToDevice(text.Location));
					break;
				}
			}

			OnItemEnd?.Invoke(item);
		}

		/// <summary>
		/// Removes code points U+E0100–U+E01EF (Unicode Variation Selectors Supplement), which
		/// UTF-16 stores as surrogate pairs. When nothing is removed, the same string instance is
		/// returned. Example: "A" followed by U+E0100 and then "B" becomes "AB".
		/// </summary>
		private static string StripVariationSelectors(string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return str;
			}

			StringBuilder sb = null;
			for (int i = 0; i < str.Length; ++i)
			{
				if (char.IsSurrogatePair(str, i))
				{
					int code = char.ConvertToUtf32(str, i);
					if (code >= 0xE0100 && code <= 0xE01EF)
					{
						if (sb == null)
						{
							// The builder is created only at the first selector, seeded with the
							// text before it. Until then, nothing is copied.
							sb = i > 0 ? new StringBuilder(str, 0, i, str.Length) : new StringBuilder(str.Length);
						}

						// This increment, plus the loop's own, skips both halves of the selector's
						// surrogate pair.
						++i;
					}
					else
					{
						// Any other surrogate pair is copied whole, with both halves appended
						// before the index moves past them.
						sb?.Append(str[i]);
						++i;
						sb?.Append(str[i]);
					}

					continue;
				}

				sb?.Append(str[i]);
			}

			return sb == null
				? str
				: sb.ToString();
		}

		/// <summary>
		/// @~english
		/// <summary>Displays the text in the area taking layout, anchoring and rotation into account.</summary>
		/// <param name="textLayout">Prepared text layout with all the decorations.</param>
		/// <param name="area">The area to draw the text in.</param>
		/// <param name="justLock"><see langword="true"/> to always clip the text to the area.</param>
		/// @~japanese-noconvert
		/// <summary>レイアウト、アンカリング、回転を考慮して、指定したエリアにテキストを表示します。</summary>
		/// <param name="textLayout">装飾つきレイアウトが完成したテキスト。</param>
		/// <param name="area">テキストを表示する長方形のエリア。</param>
		/// <param name="justLock">常にエリアでクリップするには <see langword="true"/>。</param>
		private bool DrawTextLayout(TextLayout textLayout, RectangleF area, bool justLock = false)
		{
			IClipRegion clip = null;
			// Normalizes any integer angle into 0–359, so −90 becomes 270 and 450 becomes 90.
			int degree = (RotationAngle % 360 + 360) % 360;
			// A clip is pushed when justLock is set, when the text is rotated, or when the content
			// overflows the area in either direction. It is popped and disposed after drawing.
			if (justLock || degree != 0 || textLayout.ContentWidth > area.Width || textLayout.ContentHeight > area.Height)
			{
				Canvas.PushClip(clip = Canvas.CreateClipRegion(area));
			}

			if (degree != 0)
			{
				// For 90 and 270 degrees, the maximum width and height are swapped and the layout
				// is rerun, so lines wrap against the turned box.
				bool sideways = degree == 90 || degree == 270;
				if (sideways)
				{
					(textLayout.MaxHeight, textLayout.MaxWidth) = (textLayout.MaxWidth, textLayout.MaxHeight);
					textLayout.PerformLayout(true);
				}

				// Points are mapped through the original transform, that transform's translation
				// is taken off, and the rotation from CalcRotationTransform is applied in device
				// space. The layout is then drawn at the area's location mapped through the
				// original transform. The transform is left changed, which is why true is returned
				// for the caller to restore it.
				Matrix3x2 matrixOrigin = Canvas.Transform;
				Canvas.Transform = Canvas.Transform *
					Matrix3x2.CreateTranslation(-matrixOrigin.Translation.X, -matrixOrigin.Translation.Y) *
					CalcRotationTransform(degree, this.State.TextAlignment, this.State.VerticalTextAlignment,
						OffsetScaled(matrixOrigin, area),
						OffsetScaled(matrixOrigin, new SizeF(textLayout.ContentWidth, textLayout.ContentHeight)),
						sideways);
				Canvas.DrawTextLayout(textLayout, Offset(matrixOrigin, area.Location));
			}
			else
			{
				Canvas.DrawTextLayout(textLayout, area.Location);
			}

			if (clip != null)
			{
				Canvas.PopClip(clip);
				clip.Dispose();
			}

			return degree != 0;
		}

		/// <summary>
		/// @~english
		/// <summary>Calculates rotation matrix.</summary>
		/// <param name="angle">Rotation angle.</param>
		/// <param name="align">Text alignment.</param>
		/// <param name="valign">Vertical text alignment.</param>
		/// <param name="area">Area covered by the rectangular.</param>
		/// <param name="content">Area covered by the rectangular including all the characters.</param>
		/// <param name="sideways"><see langword="true"/> for sideways text.</param>
		/// @~japanese-noconvert
		/// <summary>回転行列を計算します。</summary>
		/// <param name="angle">回転角度。</param>
		/// <param name="align">テキストの配置。</param>
		/// <param name="valign">テキストの垂直方向配置。</param>
		/// <param name="area">矩形に含まれる領域。</param>
		/// <param name="content">矩形内部の文字全てを囲む領域。</param>
		/// <param name="sideways">縦に配置するには <see langword="true"/></param>
		private static Matrix3x2 CalcRotationTransform(float angle, TextAlignment align, VerticalTextAlignment valign, RectangleF area, SizeF content, bool sideways)
		{
			// The content is limited to the area (with axes swapped when sideways), its rotated
			// bounding box is found, and alignment shifts it within the area: Right moves it by
			// area.Width−bbox.Width and Center by half of that. The matrix rotates about the
			// area's corner, then subtracts bbox.Location so the rotated box starts at that
			// corner.
			float width = sideways ? Math.Min(content.Width, area.Height) : Math.Min(content.Width, area.Width);
			float height = sideways ? Math.Min(content.Height, area.Width) : Math.Min(content.Height, area.Height);
			// Example: at 90 degrees, content of 100×20 rotates to a box at x=−20, y=0 with size
			// 20×100. Subtracting loc.X then moves it 20 units right, back inside the area.
			var bbox = CalcRotatedBounds(width, height, angle);
			var loc = bbox.Location;
			float hshift = align == TextAlignment.Right ? area.Width - bbox.Width :
				align == TextAlignment.Center ? (area.Width - bbox.Width) / 2
				: 0;
			float vshift = valign == VerticalTextAlignment.Bottom ? area.Height - bbox.Height :
				valign == VerticalTextAlignment.Middle ? (area.Height - bbox.Height) / 2
				: 0;
			var orig = area.Location;
			return Matrix3x2.CreateTranslation(-orig.X, -orig.Y) *
				Matrix3x2.CreateRotation((float)(angle * Math.PI / 180)) *
				Matrix3x2.CreateTranslation(orig.X - loc.X + hshift, orig.Y - loc.Y + vshift);
		}

		private static RectangleF CalcRotatedBounds(float w, float h, float ang)
		{
			PointF a = new PointF(0, 0);
			PointF b = new PointF(w, 0);
			PointF c = new PointF(w, h);
			PointF d = new PointF(0, h);

			PointF aa = new PointF(0, 0);
			PointF bb = new PointF(0, 0);
			PointF cc = new PointF(0, 0);
			PointF dd = new PointF(0, 0);

			// Converts degrees to radians and rotates each corner of the w×h rectangle about the
			// origin.
			double cos = Math.Cos(ang * Math.PI / 180);
			double sin = Math.Sin(ang * Math.PI / 180);

			aa.X = (float)((a.X * cos) - (a.Y * sin));
			aa.Y = (float)((a.X * sin) + (a.Y * cos));
			bb.X = (float)((b.X * cos) - (b.Y * sin));
			bb.Y = (float)((b.X * sin) + (b.Y * cos));
			cc.X = (float)((c.X * cos) - (c.Y * sin));
			cc.Y = (float)((c.X * sin) + (c.Y * cos));
			dd.X = (float)((d.X * cos) - (d.Y * sin));
			dd.Y = (float)((d.X * sin) + (d.Y * cos));

			// Corner a stays at the origin, so the extra zero terms never change the minimum or
			// maximum.
			float x = Math.Min(0, Math.Min(dd.X, Math.Min(aa.X, Math.Min(bb.X, cc.X))));
			float width = Math.Max(0, Math.Max(dd.X, Math.Max(aa.X, Math.Max(bb.X, cc.X)))) - x;
			float y = Math.Min(0, Math.Min(dd.Y, Math.Min(aa.Y, Math.Min(bb.Y, cc.Y))));
			float height = Math.Max(0, Math.Max(dd.Y, Math.Max(aa.Y, Math.Max(bb.Y, cc.Y)))) - y;
			return new RectangleF(x, y, width, height);
		}

		private static SizeF OffsetScaled(Matrix3x2 transform, SizeF size)
		{
			// The rectangle starts at the origin, so the translation cancels out in the size.
			// Example: scale 2 with translation (5,5) turns 10×4 into 20×8.
			return OffsetScaled(transform, new RectangleF(PointF.Empty, size)).Size;
		}

		/// <summary>
		/// @~english
		/// <summary>Calculates a real-world coordinates of a rectangle that is scaled by the specified transform. </summary>
		/// <param name="transform"><see cref="Matrix3x2"/> for transforming area coordinates.</param>
		/// <param name="area">Area to transform.</param>
		/// @~japanese-noconvert
		/// <summary>指定したトランスフォーム倍率によって拡大された長方形の実世界座標を取得します。</summary>
		/// <param name="transform">エリアの座標を変換する<see cref="Matrix3x2"/>。</param>
		/// <param name="area">変換するエリア。</param>
		private static RectangleF OffsetScaled(Matrix3x2 transform, RectangleF area)
		{
			// Only the top-left and bottom-right corners are mapped, and the rectangle is rebuilt
			// from those two points.
			PointF p1 = Offset(transform, area.Location);
			PointF p2 = Offset(transform, new PointF(area.X + area.Width, area.Y + area.Height));
			return RectangleF.FromLTRB(p1.X, p1.Y, p2.X, p2.Y);
		}

		/// <summary>
		/// @~english
		/// <summary>Calculates real-world coordinates of a point that is transformed by the specified transform. </summary>
		/// <param name="transform"><see cref="Matrix3x2"/> for transforming area coordinates.</param>
		/// <param name="pt">Point to transform.</param>
		/// @~japanese-noconvert
		/// <summary>指定した<see cref="Matrix3x2"/>変換によって作成された点の実世界座標を計算します。</summary>
		/// <param name="transform">点の座標を変換する<see cref="Matrix3x2"/>。</param>
		/// <param name="pt">変換する点。</param>
		private static PointF Offset(Matrix3x2 transform, PointF pt)
		{
			// Same row-vector product as Vector2.Transform, including the M31 and M32 translation.
			// Example: scale 2 with translation (10,0) maps (3,4) to (16,8).
			return new PointF(
				pt.X * transform.M11 + pt.Y * transform.M21 + transform.M31,
				pt.X * transform.M12 + pt.Y * transform.M22 + transform.M32);
		}

		/// <summary>
		/// Values are cast to int to index Border's per-edge arrays and methods, so reordering them
		/// would change which entry each edge reads.
		/// </summary>
		private enum BorderEdge
		{
			Top,
			Left,
			Right,
			Bottom
		}
	}
}
