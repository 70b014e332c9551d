/*
 * Adapts the report engine's drawing calls onto a DrawCanvas page. Incoming coordinates are in
 * twips: they pass through the adapter's current transform matrix and are then divided by 1440, so
 * the page receives inches. Text is laid out with the page's TextLayoutService before being drawn,
 * and rectangles, ellipses and lines go straight to the page. Filled or stroked paths become a
 * small SVG document or, in GDI compatibility mode, a PNG bitmap drawn as an image. The adapter
 * keeps its own transform, an accumulated clip rectangle in inches and a state stack, and holds a
 * hyperlink from RenderAction until the next image or string is drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Internal;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.Documents.Svg;
using GrapeCity.QuaveRen.Core.Document;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Globalization;
using DrawNative = System.Drawing.Font;

namespace GrapeCity.QuaveRen.Document.Section.Adapter
{
	/// <summary>
	/// Only solid colours and pens with colour, width, caps, joins and dashes are carried through;
	/// gradient and hatch requests fall back to a colourless solid brush.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class RdfCanvasAdapter : IReportDrawingCanvas, IDrawingCanvas
	{
		/// <summary>
		/// Every coordinate and length handed to the page is divided by this to turn twips into
		/// inches.
		/// </summary>
		private const int TwipsPerInch = 1440;
		private const int DefaultDpi = 96;
		/// <summary>
		/// One pixel at 96 dpi is 1440 / 96 = 15 twips; this is the SVG pixel unit, the default pen
		/// width and the minimum drawable path size.
		/// </summary>
		private const int TwipsPerDefaultPixel = 15;
		private readonly DrawCanvas _page;
		private readonly IDrawingFactory _drawingFactory;
		/// <summary>
		/// The public constructor leaves this at the enum's default value; only the GDI value
		/// changes behaviour, in DrawString and DrawAndFillPath.
		/// </summary>
		private readonly CompatibilityModes _compatibilityMode;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public RdfCanvasAdapter(DrawCanvas page, IDrawingFactory drawingFactory)
		{
			this._page = page;
			this._drawingFactory = drawingFactory;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal RdfCanvasAdapter(DrawCanvas page, IDrawingFactory drawingFactory, CompatibilityModes mode)
		{
			this._page = page;
			this._drawingFactory = drawingFactory;
			this._compatibilityMode = mode;
		}

		#region IReportDrawingCanvas
		/// <summary>
		/// Rendering always proceeds. PostRender and the delayed-content hook do nothing, and
		/// delayed content is reported as unsupported, so delayed strings are drawn at once through
		/// DrawString.
		/// </summary>
		bool IReportDrawingCanvas.PreRender(ILayoutArea layoutArea) => true;

		void IReportDrawingCanvas.PostRender(ILayoutArea layoutArea)
		{
		}

		void IReportDrawingCanvas.DrawStringWithDelayedContent(FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
		{
		}

		void IReportDrawingCanvas.DrawDelayedString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
		{
			((IDrawingCanvas)this).DrawString(value, font, brush, layoutRectangle, format);
		}

		void IReportDrawingCanvas.RenderAction(IAction action, RectangleF area, int pageNumber)
		{
			// Only the URL is kept, not the area or page number. The next DrawImage or DrawString
			// attaches it and resets it to null, and a second RenderAction before any drawing
			// overwrites it.
			_link = action.HyperLink;
		}

		bool IReportDrawingCanvas.IsDrawStringWithDelayedContentSupported => false;
		#endregion IReportDrawingCanvas

		#region IDrawingCanvas
		BrushEx IDrawingCanvas.CreateSolidBrush(Color color)
		{
			return new RdfSolidBrush(color);
		}

		BrushEx IDrawingCanvas.CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend)
		{
			// Gradients are not reproduced; Color.Empty has alpha zero, so an SVG fill built from
			// this brush gets fill-opacity 0.
			return new RdfSolidBrush(Color.Empty);
		}

		BrushEx IDrawingCanvas.CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundColor)
		{
			return new RdfSolidBrush(Color.Empty);
		}

		public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, IEnumerable<GradientStopColor> stops)
		{
			return new RdfSolidBrush(Color.Empty);
		}

		public BrushEx CreateRadialGradientBrush(PointF centerPoint, PointF focusPoint, PointF centerRadius, Color centerColor, Color surroundingColor, IEnumerable<GradientStopColor> stops, RectangleF? brushBounds, Matrix3x2? brushTransform)
		{
			return new RdfSolidBrush(Color.Empty);
		}

		BrushEx IDrawingCanvas.CreateHatchBrush(HatchStyleEx style, Color foreColor, Color backColor)
		{
			return new RdfSolidBrush(Color.Empty);
		}

		PenEx IDrawingCanvas.CreatePen(Color color, float width)
		{
			return new RdfPen
			{
				Color = color,
				Width = width
			};
		}

		PenEx IDrawingCanvas.CreatePen(Color color)
		{
			// DefaultDpi / 96f * TwipsPerDefaultPixel evaluates to 15 twips, a one-pixel line at
			// 96 dpi.
			return new RdfPen
			{
				Color = color,
				Width = DefaultDpi / 96f * TwipsPerDefaultPixel
			};
		}

		/// <summary>
		/// Decoded images keyed by ImageInfo, so repeated requests for an equal ImageInfo reuse one
		/// Image; the stream is read only on the first request.
		/// </summary>
		private Dictionary<ImageInfo, Image> _images = new Dictionary<ImageInfo, Image>();

		ImageEx IDrawingCanvas.CreateImage(ImageInfo image)
		{
			if (!_images.TryGetValue(image, out var nativeImage))
				_images[image] = nativeImage = Image.FromStream(image.Stream);

			return new RdfImage(nativeImage);
		}

		ImageEx IDrawingCanvas.CreateImage(ImageInfo image, string cacheId)
		{
			// The cache id is ignored; caching is by ImageInfo alone.
			return ((IDrawingCanvas)this).CreateImage(image);
		}

		void IDrawingCanvas.DrawImage(ImageEx image, float x, float y, float width, float height, float opacity)
		{
			var rdfImage = (RdfImage)image;
			var rect = new RectangleF(x, y, width, height);
			// The rectangle is transformed while still in twips and only then scaled to inches, as
			// in every other draw method.
			this.ApplyTransform(ref rect);
			// A pending link is attached to this image and cleared, so it applies to one item
			// only.
			if (_link != null)
			{
				this._page.DrawImage(rdfImage.Image, rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch, _link);
				_link = null;
			}
			else
			{
				this._page.DrawImage(rdfImage.Image, rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
			}
		}

		void IDrawingCanvas.DrawLine(PenEx pen, PointF from, PointF to)
		{
			this.ApplyTransform(ref from);
			this.ApplyTransform(ref to);
			((RdfPen) pen).Apply(_page);
			_page.DrawLine(from.X / TwipsPerInch, from.Y / TwipsPerInch, to.X / TwipsPerInch, to.Y / TwipsPerInch);
		}

		void IDrawingCanvas.DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
		{
			// Native fonts come from the per-FontInfo cache, which lets the Equals check further
			// down skip resetting an unchanged page font.
			var drawFont = this.CreateFont(font);
			var brushEx = (RdfSolidBrush)brush;
			var alignment = format.Alignment;
			// In GDI compatibility mode, justified text is rendered near-aligned.
			if (this._compatibilityMode == CompatibilityModes.GDI && alignment == StringAlignmentEx.Justify)
			{
				alignment = StringAlignmentEx.Near;
			}
			// The transform is applied before layout, so the layout width is the transformed
			// width.
			this.ApplyTransform(ref layoutRectangle);

			var textLayouter = _page.TextLayoutService;

			// Layout works in inches, so the width and both spacings are divided by 1440. The
			// strings it returns, not the raw value, are what the page draws.
			var layoutInfo = textLayouter.Layout(value, drawFont, layoutRectangle.Width / TwipsPerInch, new TextLayoutParams
			{
				IsRtl = format.IsRightToLeft,
				HorizontalAlignment = TextAlignFromStringAlign(alignment),
				TextJustify = ConvertTextJustify(format.TextJustify),
				LineSpacing = format.LineSpacing / TwipsPerInch,
				CharacterSpacing = format.CharacterSpacing / TwipsPerInch,
				IsVertical = format.IsVertical,
				VerticalAlignment = StringAlignToVerticalTextAlign(format.LineAlignment),
				WrapMode = ConvertWrapMode(format.WrapMode),
				EnableKinsoku = format.WrapMode == Drawing.WrapMode.Character,
				MultiLine = true
			});


			string[] renderingStrings, hitTestStrings;
			// For justified text the page draws LogicalStrings when present, otherwise Strings,
			// and also receives Strings as hit-test strings; other alignments pass no hit-test
			// strings.
			if (alignment == StringAlignmentEx.Justify)
			{
				renderingStrings = layoutInfo.LogicalStrings ?? layoutInfo.Strings;
				hitTestStrings = layoutInfo.Strings;
			}
			else
			{
				renderingStrings = layoutInfo.Strings;
				hitTestStrings = null;
			}

			if (!this._page.Font.Equals(drawFont))
				this._page.Font = drawFont;

			this._page.ForeColor = brushEx.Color;
			// hitTestStrings is set only for Justify. When layout produced a single string, the
			// text is drawn left-aligned unless DistributeAllLines is requested.
			if (hitTestStrings != null && hitTestStrings.Length == 1 && alignment == StringAlignmentEx.Justify && format.TextJustify != Drawing.TextJustify.DistributeAllLines)
			{
				this._page.TextAlignment = TextAlignment.Left;
			}
			else
			{
				this._page.TextAlignment = ConvertAlignment(alignment);
				if (alignment == StringAlignmentEx.Justify)
				{
					this._page.TextJustify = ConvertTextJustify(format.TextJustify);
				}
			}

			// The page keeps text properties between draws, so each call resets all of them;
			// angle, horizontal scale and padding are forced to neutral values.
			this._page.TextRenderHint = TextRenderHint.SystemDefault;
			this._page.TextAngle = 0;
			this._page.VerticalTextAlignment = ConvertLineAlignment(format.LineAlignment);
			this._page.RightToLeft = format.IsRightToLeft;
			this._page.WrapMode = ConvertWrapMode(format.WrapMode);
			this._page.VerticalText = format.IsVertical;
			this._page.CharacterSpacing = format.CharacterSpacing / TwipsPerInch;
			this._page.LineSpacing = format.LineSpacing / TwipsPerInch;
			this._page.ScaleX = 1;
			this._page.Padding = PaddingEx.Empty;

			// Same one-shot link handling as DrawImage: attach, then clear.
			if (_link != null)
			{
				this._page.DrawTextFallback(renderingStrings, layoutRectangle.X / TwipsPerInch, layoutRectangle.Y / TwipsPerInch, layoutRectangle.Width / TwipsPerInch, layoutRectangle.Height / TwipsPerInch, _link, hitTestStrings);
				_link = null;
			}
			else
			{
				this._page.DrawTextFallback(renderingStrings, layoutRectangle.X / TwipsPerInch, layoutRectangle.Y / TwipsPerInch, layoutRectangle.Width / TwipsPerInch, layoutRectangle.Height / TwipsPerInch, hitTestStrings);
			}
		}

		/// <summary>
		/// This is only stored for the getter; DrawString sets the page hint to SystemDefault
		/// whatever this holds.
		/// </summary>
		private TextRenderingHintEx _hint;

		TextRenderingHintEx IDrawingCanvas.TextRenderingHint
		{
			get => this._hint;
			set => this._hint = value;
		}

		/// <summary>
		/// This is only stored for the getter; SVG paths are always emitted with shape-rendering
		/// geometricPrecision.
		/// </summary>
		private SmoothingModeEx _mode = Drawing.SmoothingModeEx.HighQuality;

		SmoothingModeEx IDrawingCanvas.SmoothingMode
		{
			get => _mode;
			set => _mode = value;
		}

		void IDrawingCanvas.DrawRectangle(PenEx pen, RectangleF rect)
		{
			RdfPen rdfPen = (RdfPen)pen;
			DrawCanvas page = _page;
			// The pen is applied before the shape is drawn so the page strokes with this pen's
			// settings.
			rdfPen.Apply(page);

			rect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
			this.ApplyTransform(ref rect);

			_page.DrawRect(rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
		}

		void IDrawingCanvas.FillRectangle(BrushEx brush, RectangleF rect)
		{
			RdfSolidBrush rdfBrush = (RdfSolidBrush)brush;
			DrawCanvas page = _page;
			rdfBrush.Apply(page);
			rect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
			this.ApplyTransform(ref rect);
			_page.FillRect(rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);

		}

		/// <summary>
		/// The clip is tracked in inches. A zero width or height means no clip yet, so the first
		/// rectangle is taken as is and later ones are intersected with it; the page always
		/// receives the accumulated rectangle. Example: 0,0,2,2 followed by 1,1,2,2 gives 1,1,1,1.
		/// An empty intersection has zero size, so the next call replaces it.
		/// </summary>
		void IDrawingCanvas.IntersectClip(RectangleF rect)
		{
			this.ApplyTransform(ref rect);
			float newRectX = rect.X / TwipsPerInch;
			float newRectY = rect.Y / TwipsPerInch;
			float newRectWidth = rect.Width / TwipsPerInch;
			float newRectHeight = rect.Height / TwipsPerInch;
			var newRect = new RectangleF(newRectX, newRectY, newRectWidth, newRectHeight);
			if (_clipBounds.Width == 0 || _clipBounds.Height == 0)
			{
				_clipBounds = newRect;
			}
			else
			{
				_clipBounds = RectangleF.Intersect(_clipBounds, newRect);
			}
			this._page.IntersectClip(_clipBounds);
		}

		void IDrawingCanvas.IntersectClip(PathEx path)
		{
			// Only the path's bounding box is used, so a non-rectangular path clips to its bounds.
			RectangleF rect = path.GetBounds();
			this.ApplyTransform(ref rect);
			float newRectX = rect.X / TwipsPerInch;
			float newRectY = rect.Y / TwipsPerInch;
			float newRectWidth = rect.Width / TwipsPerInch;
			float newRectHeight = rect.Height / TwipsPerInch;
			var newRect = new RectangleF(newRectX, newRectY, newRectWidth, newRectHeight);
			if (_clipBounds.Width == 0 || _clipBounds.Height == 0)
			{
				_clipBounds = newRect;
			}
			else
			{
				_clipBounds = RectangleF.Intersect(_clipBounds, newRect);
			}
			this._page.IntersectClip(_clipBounds);
		}

		void IDrawingCanvas.PushState()
		{
			// Saves the transform and clip rectangle and asks the page to save its clip. PopState
			// restores both, so calls must be paired; Stack.Pop throws on an empty stack.
			_states.Push(new State(_matrix, _clipBounds));
			_page.SaveClip();
		}

		void IDrawingCanvas.PopState()
		{
			DrawCanvas p = _page;
			State state = _states.Pop();
			_matrix = state.Matrix;
			p.RestoreClip();
			_clipBounds = state.Clip;
		}

		void IDrawingCanvas.DrawEllipse(PenEx pen, RectangleF rect)
		{
			RdfPen rdfPen = (RdfPen)pen;
			DrawCanvas page = _page;

			rdfPen.Apply(page);

			rect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
			this.ApplyTransform(ref rect);
			_page.DrawEllipse(rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
		}

		void IDrawingCanvas.FillEllipse(BrushEx brush, RectangleF rect)
		{
			// The ellipse is filled as a pen-less path so it goes through DrawAndFillPath's size
			// check and SVG or bitmap output, where the transform is applied.
			var path = new PathEx();
			path.AddEllipse(rect.X, rect.Y, rect.Width, rect.Height);
			((IDrawingCanvas)this).DrawAndFillPath(null, brush, path);
		}

		void IDrawingCanvas.DrawPolygon(PenEx pen, PointF[] point)
		{
			// Zero or one point draws nothing, two points draw one line, and more draw the
			// polyline plus a closing edge.
			switch (point.Length)
			{
				case 2:
					((IDrawingCanvas)this).DrawLine(pen, point[0], point[1]);
					break;
				default:
					if (point.Length > 2)
					{
						((IDrawingCanvas)this).DrawLines(pen, point);

						// Complete the polygon
						((IDrawingCanvas)this).DrawLine(pen, point[point.Length - 1], point[0]);
					}
					break;
			}
		}

		void IDrawingCanvas.FillPolygon(BrushEx brush, PointF[] polygon)
		{
			// Fewer than two points draw nothing.
			if (polygon.Length < 2)
			{
				return;
			}

			// An axis-aligned four-corner polygon is filled as a plain rectangle instead of an SVG
			// path.
			if (IsRectangle(polygon, out var rect))
			{
				((IDrawingCanvas)this).FillRectangle(brush, rect);
				return;
			}

			var path = new PathEx();
			path.AddPolygon(polygon);
			((IDrawingCanvas)this).DrawAndFillPath(null, brush, path);
		}

		void IDrawingCanvas.DrawLines(PenEx pen, PointF[] polyLine)
		{
			if (polyLine.Length < 2)
			{
				return;
			}

			// n points give n - 1 segments, each transformed and drawn separately.
			for (int i = 0; i < polyLine.Length - 1; i++)
			{
				((IDrawingCanvas)this).DrawLine(pen, polyLine[i], polyLine[i + 1]);
			}
		}

		/// <summary>
		/// Applied to twip coordinates before each draw; it starts as identity.
		/// </summary>
		private Matrix3x2 _matrix = Matrix3x2.Identity;

		/// <summary>
		/// Clip accumulated in inches; Empty means unclipped.
		/// </summary>
		private RectangleF _clipBounds = RectangleF.Empty;

		Matrix3x2 IDrawingCanvas.Transform
		{
			get => this._matrix;
			set
			{
				// Setting the same matrix keeps the clip. A different matrix resets it to Empty,
				// so the next IntersectClip starts over, while the page's own clip is left
				// untouched.
				if (this._matrix == value)
					return;

				this._matrix = value;
				_clipBounds = RectangleF.Empty;
			}
		}

		void IDrawingCanvas.DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path)
		{
			if (path.IsEmpty)
			{
				return;
			}

			// These bounds are in untransformed twips and drive the size check, the SVG
			// coordinates and the final placement.
			RectangleF bounds = path.GetBounds();

			// Do not render very small paths.
			if (bounds.Width < TwipsPerDefaultPixel || bounds.Height < TwipsPerDefaultPixel)
			{
				return;
			}

			// In GDI compatibility mode, draw the path into an image.
			if (_compatibilityMode == CompatibilityModes.GDI && _drawingFactory != null)
			{
				// Bounds are passed untransformed because DrawPathAsImage ends in DrawImage, which
				// applies the transform.
				this.DrawPathAsImage(pen, brush, path, bounds);
				return;
			}

			// Prepare svg path
			SvgPathBuilder pathBuilder = new SvgPathBuilder();
			// Coordinates are made relative to the bounds origin and converted to pixels rounded
			// to two decimals, so the SVG origin is the path's top-left. Example: a point at
			// bounds.X + 300 twips becomes x = 20.
			foreach (PathEx.Segment segment in path.Segments)
			{
				switch (segment.Type)
				{
					case PathEx.SegmentType.MoveTo:
						pathBuilder.AddMoveTo(false, (float)Math.Round((segment.Point1.X - bounds.X) / TwipsPerDefaultPixel, 2), (float)Math.Round((segment.Point1.Y - bounds.Y) / TwipsPerDefaultPixel, 2));
						break;
					case PathEx.SegmentType.LineTo:
						pathBuilder.AddLineTo(false, (float)Math.Round((segment.Point1.X - bounds.X) / TwipsPerDefaultPixel, 2), (float)Math.Round((segment.Point1.Y - bounds.Y) / TwipsPerDefaultPixel, 2));
						break;
					case PathEx.SegmentType.BeziersTo:
						pathBuilder.AddCurveTo(false, (float)Math.Round((segment.Point1.X - bounds.X) / TwipsPerDefaultPixel, 2), (float)Math.Round((segment.Point1.Y - bounds.Y) / TwipsPerDefaultPixel, 2), (float)Math.Round((segment.Point2.X - bounds.X) / TwipsPerDefaultPixel, 2), (float)Math.Round((segment.Point2.Y - bounds.Y) / TwipsPerDefaultPixel, 2), (float)Math.Round((segment.Point3.X - bounds.X) / TwipsPerDefaultPixel, 2), (float)Math.Round((segment.Point3.Y - bounds.Y) / TwipsPerDefaultPixel, 2));
						break;
					case PathEx.SegmentType.CloseFigure:
						// A close is emitted only while an open figure exists, so repeated
						// CloseFigure segments add nothing.
						if (pathBuilder.ContainsOpenFigures)
						{
							pathBuilder.AddClosePath(true);
						}

						break;
				}
			}

			// Build svg
			var fillMode = path.FillMode == FillModeEx.Alternate ? "evenodd" : "nonzero";
			// Alternate fill mode maps to evenodd and anything else to nonzero. A null brush
			// leaves the fill as none.
			var brushEx = (RdfSolidBrush)brush;
			var fill = "none";
			var fillOpacity = "1";
			if (brushEx != null)
			{
				// BitConverter gives dashed hex that becomes #RRGGBB, e.g. R=255, G=0, B=128 gives
				// FF-00-80 and then #FF0080. Alpha goes separately into fill-opacity, e.g. A=128
				// gives 0.50196 formatted as 0.5.
				fill = "#" + BitConverter.ToString(new byte[] { brushEx.Color.R, brushEx.Color.G, brushEx.Color.B }).Replace("-", string.Empty);
				fillOpacity = (brushEx.Color.A / 255f).ToString("0.##", CultureInfo.InvariantCulture);
			}

			RdfPen rdfPen = (RdfPen)pen;
			var stroke = "none";
			var strokeOpacity = "1";
			var strokeWidth = "1";
			string strokeLinecap = "butt";
			string strokeLinejoin = "miter";
			string strokeDasharray = "none";
			if (rdfPen != null)
			{
				stroke = "#" + BitConverter.ToString(new byte[] { rdfPen.Color.R, rdfPen.Color.G, rdfPen.Color.B }).Replace("-", string.Empty);
				strokeOpacity = (rdfPen.Color.A / 255f).ToString("0.##", CultureInfo.InvariantCulture);
				// The pen width in twips becomes pixels, e.g. 30 twips gives 2.
				strokeWidth = (rdfPen.Width / TwipsPerDefaultPixel).ToString("0.##", CultureInfo.InvariantCulture);
				// Dotted pens get round caps and dashed pens square caps; otherwise StartCap
				// decides, with anything but Round or Square becoming butt.
				switch (rdfPen.DashStyle)
				{
					case PenStyleEx.Dot:
						strokeLinecap = "round";
						break;
					case PenStyleEx.Dash:
					case PenStyleEx.DashDot:
					case PenStyleEx.DashDotDot:
						strokeLinecap = "square";
						break;
					default:
						strokeLinecap = pen.StartCap == LineCap.Round ? "round" : pen.StartCap == LineCap.Square ? "square" : "butt";
						break;
				}

				strokeLinejoin = rdfPen.LineJoin == LineJoin.Bevel ? "bevel" : rdfPen.LineJoin == LineJoin.Round ? "round" : rdfPen.LineJoin == LineJoin.MiterClipped ? "miter-clip" : "miter";

				// Patterns are in multiples of the pen width and are scaled below. Custom uses the
				// pen's DashPattern; other styles leave the dash array as none.
				float[] dashes = null;
				switch (pen.DashStyle)
				{
					case PenStyleEx.Dash:
						dashes = new[] { 3f, 1f };
						break;
					case PenStyleEx.DashDot:
						dashes = new[] { 3f, 1f, 1f, 1f };
						break;
					case PenStyleEx.DashDotDot:
						dashes = new[] { 3f, 1f, 1f, 1f, 1f };
						break;
					case PenStyleEx.Dot:
						dashes = new[] { 1f, 1f };
						break;
					case PenStyleEx.Custom:
						dashes = pen.DashPattern;
						break;
				}

				if (dashes != null && dashes.Length > 0)
				{
					var dashesStringBuilder = new StringBuilder();
					// Select appends each scaled dash to one shared StringBuilder, and Last forces
					// the whole sequence and returns that builder. Example: Dash with a 30-twip
					// pen gives 3*30/15 and 1*30/15, i.e. "6 2".
					strokeDasharray = dashes.Select(d =>
					{
						if (dashesStringBuilder.Length > 0)
						{
							dashesStringBuilder.Append(' ');
						}

						dashesStringBuilder.Append((d * rdfPen.Width / TwipsPerDefaultPixel).ToString("0.##", CultureInfo.InvariantCulture));

						return dashesStringBuilder;
					}).Last().ToString();
				}
			}

			// The SVG viewport is the bounds in pixels, matching the relative path coordinates.
			string width = (bounds.Width / TwipsPerDefaultPixel).ToString("0.##", CultureInfo.InvariantCulture);
			string height = (bounds.Height / TwipsPerDefaultPixel).ToString("0.##", CultureInfo.InvariantCulture);

			string svg = $"<svg width='{width}' height='{height}'><path " +
				$"d='{pathBuilder.ToPathData()}' " +
				$"fill-rule='{fillMode}' " +
				$"fill='{fill}' " +
				$"fill-opacity='{fillOpacity}' " +
				$"shape-rendering='geometricPrecision' " +
				$"stroke='{stroke}' " +
				$"stroke-opacity='{strokeOpacity}' " +
				$"stroke-width='{strokeWidth}' " +
				$"stroke-linecap='{strokeLinecap}' " +
				$"stroke-linejoin='{strokeLinejoin}' " +
				$"stroke-dasharray='{strokeDasharray}' " +
				$"/></svg>";

			// Apply transform
			this.ApplyTransform(ref bounds);

			// Draw svg
			_page.DrawSvg(bounds.X / TwipsPerInch, bounds.Y / TwipsPerInch, bounds.Width / TwipsPerInch, bounds.Height / TwipsPerInch, svg);
		}

		/// <summary>
		/// Rasterises at two bitmap pixels per 96-dpi pixel, e.g. bounds of 300 by 150 twips give a
		/// 40 by 20 bitmap. The path is drawn on a transparent ARGB bitmap through a factory canvas
		/// translated so the bounds start at the origin, saved as PNG, then drawn with DrawImage at
		/// the original bounds, where the adapter's transform applies.
		/// </summary>
		private void DrawPathAsImage(PenEx pen, BrushEx brush, PathEx path, RectangleF bounds)
		{
			var memStream = new MemoryStream();

			// 2 pixels per default pixel
			using (Bitmap bmp = new Bitmap((int)(bounds.Width * 2 / TwipsPerDefaultPixel), (int)(bounds.Height * 2 / TwipsPerDefaultPixel), PixelFormat.Format32bppArgb))
			{
				bmp.SetResolution(DefaultDpi, DefaultDpi);

				using (Graphics imgGraphics = Graphics.FromImage(bmp))
				{
					imgGraphics.Clear(Color.Transparent);

					// If the factory yields no IDrawingCanvas, the bitmap stays transparent and
					// that empty image is still drawn.
					if (this._drawingFactory?.CreateDrawingCanvas(imgGraphics, GraphicsUnit.Point) is IDrawingCanvas imgDrawingCanvas)
					{
						imgGraphics.PageScale *= 2;

						imgDrawingCanvas.Transform = Matrix3x2.CreateTranslation(-bounds.X, -bounds.Y);

						// Only colour and width are carried to the image canvas; a null brush or
						// pen stays null.
						using (BrushEx imgBrush = ((RdfSolidBrush)brush)?.Color is Color color ? imgDrawingCanvas.CreateSolidBrush(color) : null)
						using (PenEx imgPen = ((RdfPen)pen)?.Color is Color penColor ? imgDrawingCanvas.CreatePen(penColor, ((RdfPen)pen).Width) : null)
						{
							((IDrawingCanvas)imgDrawingCanvas).DrawAndFillPath(imgPen, imgBrush, path);
						}

						(imgDrawingCanvas as IDisposable)?.Dispose();
					}
				}

				_page.ImageService.ImageToStream(bmp, ImageFormat.Png, memStream);

				// The stream is rewound so CreateImage reads the PNG from the start.
				memStream.Position = 0;
			}

			using (var img = ((IDrawingCanvas)this).CreateImage(new ImageInfo(memStream, "image/png")))
			{
				((IDrawingCanvas)this).DrawImage(img, bounds.X, bounds.Y, bounds.Width, bounds.Height, 100);
			}
		}


		/// <summary>
		/// Holds the snapshots pushed by PushState, newest on top.
		/// </summary>
		private readonly Stack<State> _states = new Stack<State>();

		private readonly IDictionary<FontInfo, DrawNative> _fonts = new Dictionary<FontInfo, DrawNative>();

		/// <summary>
		/// Each FontInfo is converted once and the native font reused for later draws.
		/// </summary>
		private DrawNative CreateFont(FontInfo fontInfo)
		{
			if (!_fonts.TryGetValue(fontInfo, out var nativeFont))
				_fonts[fontInfo] = nativeFont = fontInfo.ToNative();
			return nativeFont;
		}

		private string _link;

		/// <summary>
		/// Same mapping as ConvertAlignment, used for layout parameters, but unknown values raise
		/// ArgumentException rather than NotSupportedException.
		/// </summary>
		private static TextAlignment TextAlignFromStringAlign(StringAlignmentEx align)
		{
			switch (align)
			{
				case StringAlignmentEx.Near:
					return TextAlignment.Left;
				case StringAlignmentEx.Far:
					return TextAlignment.Right;
				case StringAlignmentEx.Center:
					return TextAlignment.Center;
				case StringAlignmentEx.Justify:
					return TextAlignment.Justify;
				default:
					throw new ArgumentException("Unknown alignment:" + align.ToString());
			}
		}

		/// <summary>
		/// Same mapping as ConvertLineAlignment; unknown values raise ArgumentException.
		/// </summary>
		private static VerticalTextAlignment StringAlignToVerticalTextAlign(StringLineAlignmentEx alignment)
		{
			switch (alignment)
			{
				case StringLineAlignmentEx.Center:
					return VerticalTextAlignment.Middle;
				case StringLineAlignmentEx.Far:
					return VerticalTextAlignment.Bottom;
				case StringLineAlignmentEx.Near:
					return VerticalTextAlignment.Top;
				default:
					throw new ArgumentException("Unknown alignment value:" + alignment.ToString());
			}
		}
		#endregion

		#region util
		/// <summary>
		/// Matches exactly four corners forming an axis-aligned rectangle, starting with either a
		/// vertical or a horizontal edge. Example: (0,0),(0,10),(20,10),(20,0) passes the first
		/// test and gives x 0, y 0, width 20, height 10. Zero-size shapes also match.
		/// </summary>
		private static bool IsRectangle(PointF[] polyLine, out RectangleF rect)
		{
			rect = RectangleF.Empty;

			if (polyLine == null || polyLine.Length != 4)
				return false;

			if (polyLine[0].X == polyLine[1].X && polyLine[2].X == polyLine[3].X &&
				polyLine[0].Y == polyLine[3].Y && polyLine[1].Y == polyLine[2].Y)
			{
				rect = new RectangleF(
					Math.Min(polyLine[0].X, polyLine[2].X),
					Math.Min(polyLine[0].Y, polyLine[1].Y),
					Math.Abs(polyLine[0].X - polyLine[2].X),
					Math.Abs(polyLine[0].Y - polyLine[1].Y));

				return true;
			}

			if (polyLine[0].X == polyLine[3].X && polyLine[1].X == polyLine[2].X &&
				polyLine[0].Y == polyLine[1].Y && polyLine[2].Y == polyLine[3].Y)
			{
				rect = new RectangleF(
					Math.Min(polyLine[0].X, polyLine[1].X),
					Math.Min(polyLine[0].Y, polyLine[2].Y),
					Math.Abs(polyLine[0].X - polyLine[1].X),
					Math.Abs(polyLine[0].Y - polyLine[2].Y));

				return true;
			}
			return false;
		}

		/// <summary>
		/// Any value other than the three listed throws NotSupportedException.
		/// </summary>
		private TextJustify ConvertTextJustify(Drawing.TextJustify textJustify)
		{
			switch (textJustify)
			{
				case Drawing.TextJustify.Auto:
					return TextJustify.Auto;
				case Drawing.TextJustify.Distribute:
					return TextJustify.Distribute;
				case Drawing.TextJustify.DistributeAllLines:
					return TextJustify.DistributeAllLines;
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Any value other than Word, Character or NoWrap throws NotSupportedException.
		/// </summary>
		private WrapMode ConvertWrapMode(Drawing.WrapMode wrapMode)
		{
			switch (wrapMode)
			{
				case Drawing.WrapMode.Word: return WrapMode.Word;
				case Drawing.WrapMode.Character: return WrapMode.Character;
				case Drawing.WrapMode.NoWrap: return WrapMode.NoWrap;
				default:
					throw new NotSupportedException();
			}
		}

		private static TextAlignment ConvertAlignment(StringAlignmentEx alignment)
		{
			switch (alignment)
			{
				case StringAlignmentEx.Near:
					return TextAlignment.Left;
				case StringAlignmentEx.Center:
					return TextAlignment.Center;
				case StringAlignmentEx.Far:
					return TextAlignment.Right;
				case StringAlignmentEx.Justify:
					return TextAlignment.Justify;
				default:
					throw new NotSupportedException();
			}
		}

		private static VerticalTextAlignment ConvertLineAlignment(StringLineAlignmentEx alignment)
		{
			switch (alignment)
			{
				case StringLineAlignmentEx.Near:
					return VerticalTextAlignment.Top;
				case StringLineAlignmentEx.Center:
					return VerticalTextAlignment.Middle;
				case StringLineAlignmentEx.Far:
					return VerticalTextAlignment.Bottom;
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// The point goes through a one-element array because MatrixEx.TransformPoints works on
		/// arrays.
		/// </summary>
		private void ApplyTransform(ref PointF point)
		{
			var ptArray = new[] { new PointF(point.X, point.Y) };
			MatrixEx.TransformPoints(_matrix, ptArray);
			point = new PointF(ptArray[0].X, ptArray[0].Y);
		}

		/// <summary>
		/// The transformed values are written back into the caller's array.
		/// </summary>
		private void ApplyTransform(PointF[] points)
		{
			var pointsClone = Array.ConvertAll(points, p => new PointF(p.X, p.Y));
			MatrixEx.TransformPoints(_matrix, pointsClone);
			for (int i = 0; i < points.Length; i++)
				points[i] = new PointF(pointsClone[i].X, pointsClone[i].Y);
		}

		private void ApplyTransform(ref RectangleF rect)
		{
			ApplyTransform(this._matrix, ref rect);
		}
		/// <summary>
		/// Transforms the four corners using the inclusive far edge at X+Width-1 and Y+Height-1,
		/// takes the minimum X and Y as the origin, and uses the larger span plus one as each size.
		/// Example: identity on 10,20,100,50 reaches 109,69 and returns the rectangle unchanged; a
		/// uniform scale of 2 gives 20,40 and 218,138, so 20,40,199,99.
		/// </summary>
		private static void ApplyTransform(Matrix3x2 matrix, ref RectangleF rect)
		{
			var points =
				new[]
					{
						new PointF(rect.X, rect.Y),
						new PointF(rect.X + rect.Width - 1, rect.Y + rect.Height - 1),
						new PointF(rect.X + rect.Width - 1, rect.Y),
						new PointF(rect.X, rect.Y + rect.Height - 1),
					};
			MatrixEx.TransformPoints(matrix, points);
			float left = points[0].X;
			for (int j = 1; j < 4; j++)
			{
				left = Math.Min(points[j].X, left);
			}

			float top = points[0].Y;
			for (int j = 1; j < 4; j++)
			{
				top = Math.Min(points[j].Y, top);
			}

			float width = Math.Max(Math.Abs(points[1].X - points[0].X), Math.Abs(points[3].X - points[2].X)) + 1;
			float height = Math.Max(Math.Abs(points[1].Y - points[0].Y), Math.Abs(points[3].Y - points[2].Y)) + 1;
			rect = new RectangleF(left, top, width, height);
		}

		/// <summary>
		/// The snapshot pushed by PushState: the transform and the clip rectangle in inches.
		/// </summary>
		private struct State
		{
			public readonly Matrix3x2 Matrix;
			public readonly RectangleF Clip;
			public State(Matrix3x2 matrix, RectangleF clip)
			{
				Matrix = matrix;
				Clip = clip;
			}
		}
		#endregion util
	}
}
