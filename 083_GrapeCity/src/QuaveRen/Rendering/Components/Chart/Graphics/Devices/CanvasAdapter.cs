/*
 * Adapts the chart's Canvas drawing calls to an IDrawingCanvas. Points, rectangles and colors are
 * converted from System.Drawing types into the Ex types the target accepts, and pens and brushes
 * are built from the chart's line and fill descriptors. Between RegisteredDrawStart and
 * RegisteredDrawEnd, each line, polygon, path or rectangle that actually gets drawn is also added
 * to an interactive path and region. RegisteredDrawEnd returns that region and the path's bounding
 * box, then clears both. Rotated text is drawn by sizing the box the string is laid out in, taking
 * a pivot on that box from the anchor, and drawing under a temporary transform. Hatch fills become
 * cached 8x8 bitmaps, and font heights are measured and cached by a private singleton.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Devices
{
	internal sealed class CanvasAdapter : Canvas
	{
		/// <summary>
		/// Target of every draw, clip, state and object-creation call. Pens, brushes, paths, fonts
		/// and string formats are all created through it.
		/// </summary>
		private readonly IDrawingCanvas _canvas;
		/// <summary>
		/// Non-null only between RegisteredDrawStart and RegisteredDrawEnd. The draw methods test
		/// this field alone to decide whether to record geometry, so it must be set together with
		/// _currentInteractivePath.
		/// </summary>
		private RegionEx _currentInteractiveRegion;
		/// <summary>
		/// Collects the geometry recorded during a registered draw. RegisteredDrawEnd reads only
		/// its bounds.
		/// </summary>
		private IPathEx _currentInteractivePath;
		/// <summary>
		/// Used as the brush transform when a fill style has no Transform of its own.
		/// </summary>
		private static readonly Matrix IdentityMatrix = new Matrix();

		/// <summary>
		/// Singleton that measures the height of a block of text lines. It uses a 1x1 off-screen
		/// Graphics and caches the per-font line height under a lock.
		/// </summary>
		private sealed class FontMeasurer
		{
			private static readonly FontMeasurer instance = new FontMeasurer();
			private readonly System.Drawing.Graphics gDummy;
			/// <summary>
			/// The explicit static constructor keeps the type from being marked beforefieldinit, so
			/// the singleton is created when the class is first used.
			/// </summary>
			static FontMeasurer()
			{
			}

			/// <summary>
			/// Maps a Font to its GetHeight result on gDummy. Reads and writes happen under
			/// syncRootCache, because the singleton is shared by all callers.
			/// </summary>
			private readonly Hashtable cache = new Hashtable();
			private readonly object syncRootCache = new object();

			private FontMeasurer()
			{
				// Measurement needs a Graphics, and a 1x1 bitmap is enough to get one. Heights
				// come back in the unit and scale set on the next two lines.
				gDummy = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
				gDummy.PageUnit = GraphicsUnit.Point;
				gDummy.PageScale = .05f;
			}

			public static FontMeasurer Instance
			{
				get { return instance; }
			}

			/// <summary>
			/// Returns the height of numberOfLines lines: full line heights for all but the last,
			/// plus ascent and descent for the last one. For example, with line height 12 and
			/// scaled ascent plus descent of 10.5, three lines give 2*12 + 10.5 = 34.5. A count of
			/// 0 gives asc - h, which is negative.
			/// </summary>
			public float MeasureTextHeight(IFontInfo fontInfo, int numberOfLines)
			{
				// Map yields a Font that must be handed back through Unmap after use, which
				// happens once the height is computed.
				Font font = fontInfo.Map();
				float h;
				lock (syncRootCache)
				{
					if (!cache.Contains(font))
						cache[font] = font.GetHeight(gDummy);
					h = (float)cache[font];
				}
				// Line spacing, ascent and descent are font-family design units. Dividing the
				// measured height by the spacing gives the size of one design unit in measured
				// units.
				float linespacing = font.FontFamily.GetLineSpacing(font.Style);
				float lsRatio = h / linespacing;
				// Ascent plus descent excludes the extra leading between lines, so the last line
				// counts only its own glyph height.
				float asc = lsRatio *
							(font.FontFamily.GetCellAscent(font.Style) + font.FontFamily.GetCellDescent(font.Style));

				float fontHeight = (numberOfLines - 1) * h + asc;
				fontInfo.Unmap(font);
				return fontHeight;
			}
		}

		/// <summary>
		/// Wraps the given canvas and starts with no interactive recording active.
		/// </summary>
		public CanvasAdapter(IDrawingCanvas canvas)
		{
			_canvas = canvas;
		}

		/// <summary>
		/// Draws an open or closed polyline. A null or invisible line, a null array or fewer than
		/// two points draws and records nothing. isCentered selects whether the pen is centered on
		/// the line or outset.
		/// </summary>
		internal override void DrawPolyline(Line line, PointF[] polyLine, bool isClosed, bool isCentered)
		{
			if (GraphicUtils.LineIsNullOrInvisible(line)) return;
			if (polyLine == null || polyLine.Length < 2) return;

			PenEx pen = PreparePen(line, isCentered);

			// While recording, the shape is added to the interactive path and region. A closed
			// shape counts as its filled area, and an open one counts as the stroke area.
			if (_currentInteractiveRegion != null)
			{
				IPathEx path = _canvas.CreatePath();
				path.AddLines(ToPointsFEx(polyLine));
				if (isClosed)
					path.CloseAllFigures();
				else
				{
					// An open line has no area, so it is widened by the pen width to give a hit
					// area. If Widen throws, the exception is ignored and the unwidened path is
					// still recorded.
					try
					{
						using (Pen p = new Pen(Color.Transparent, pen.Width))
						{
							path.Path.Widen(p);
						}
					}
					catch
					{ }
				}

				// The widened path is stored in both the interactive path and the region, so the
				// returned bounds include the stroke width.
				_currentInteractivePath.AddPath(path);
				_currentInteractiveRegion.Union(path);
			}

			// The pen comes from PreparePen and belongs to this method, which disposes it after
			// drawing.
			using (pen)
				if (isClosed)
					_canvas.DrawPolygon(pen, ToPointsFEx(polyLine));
				else
					_canvas.DrawLines(pen, ToPointsFEx(polyLine));
		}

		/// <summary>
		/// Draws a polygon using the given line style
		/// </summary>
		/// <remarks>The polygon is automatically closed</remarks>
		public override void DrawPolygon(Line pen, PointF[] polygon)
		{
			// Closed and centered: the polygon is closed, and its outline straddles the edges.
			DrawPolyline(pen, polygon, true, true);
		}

		/// <summary>
		/// Fills a polygon - use this method to fill pie slices as well
		/// </summary>
		public override void FillPolygon(FillStyleDescriptor fillStyle, PointF[] polygon)
		{
			// Fewer than three points enclose no area, so nothing is filled or recorded.
			if (polygon == null || polygon.Length < 3)
				return;

			// The brush is built before recording, so a failure in PrepareBrush leaves the
			// interactive state untouched.
			BrushEx brush = PrepareBrush(fillStyle);
			if (_currentInteractiveRegion != null)
			{
				IPathEx path = _canvas.CreatePath();
				path.AddLines(ToPointsFEx(polygon));
				path.CloseAllFigures();
				_currentInteractivePath.AddPath(path);
				_currentInteractiveRegion.Union(path);
			}
			using (brush)
				_canvas.FillPolygon(brush, ToPointsFEx(polygon));
		}

		/// <summary>
		/// Strokes a GraphicsPath copy with no fill. While recording, the unwidened copy goes into
		/// the interactive path and a widened clone into the region. The returned bounds therefore
		/// exclude the stroke width here, unlike in DrawPolyline.
		/// </summary>
		public override void DrawPath(Line line, GraphicsPath path)
		{
			if (GraphicUtils.LineIsNullOrInvisible(line)) return;

			// The caller's GraphicsPath is copied into a canvas path with connect set to false, so
			// its figures stay separate and the caller's path is left unchanged.
			IPathEx p1 = _canvas.CreatePath();
			p1.Path.AddPath(path, false);
			if (_currentInteractiveRegion != null)
			{
				IPathEx p2 = p1.Clone();
				using (Pen p = new Pen(Color.Transparent, line.Weight))
				{
					p2.Path.Widen(p);
				}

				_currentInteractivePath.AddPath(p1);
				_currentInteractiveRegion.Union(p2);
			}
			using (PenEx pen = PreparePen(line, true))
				_canvas.DrawAndFillPath(pen, (BrushEx)null, p1);
		}

		/// <summary>
		/// Fills a copy of the path with the fill style's brush and no outline. A null fill style
		/// does nothing.
		/// </summary>
		public override void FillPath(FillStyleDescriptor fillStyle, GraphicsPath path)
		{
			if (fillStyle == null)
				return;

			IPathEx p1 = _canvas.CreatePath();
			p1.Path.AddPath(path, false);
			if (_currentInteractiveRegion != null)
			{
				_currentInteractivePath.AddPath(p1);
				_currentInteractiveRegion.Union(p1);
			}
			using (BrushEx brush = PrepareBrush(fillStyle))
				_canvas.DrawAndFillPath((PenEx)null, brush, p1);
		}


		/// <summary>
		/// Outlines the rectangle. While recording, the bare rectangle is added to the interactive
		/// path and region without accounting for the stroke width.
		/// </summary>
		public override void DrawRectangle(Line line, RectangleF bounds, bool isCentered)
		{
			if (GraphicUtils.LineIsNullOrInvisible(line)) return;
			if (_currentInteractiveRegion != null)
			{
				_currentInteractivePath.Path.AddRectangle(bounds);
				_currentInteractiveRegion.Region.Union(bounds);
			}
			using (PenEx pen = PreparePen(line, isCentered))
				_canvas.DrawRectangle(pen, ToRectangleFEx(bounds));
		}

		/// <summary>
		/// Fills the rectangle. A null fill style does nothing and records nothing.
		/// </summary>
		public override void FillRectangle(FillStyleDescriptor fillStyle, RectangleF bounds)
		{
			if (fillStyle == null)
				return;

			if (_currentInteractiveRegion != null)
			{
				_currentInteractivePath.Path.AddRectangle(bounds);
				_currentInteractiveRegion.Region.Union(bounds);
			}
			using (BrushEx brush = PrepareBrush(fillStyle))
				_canvas.FillRectangle(brush, ToRectangleFEx(bounds));
		}

		/// <summary>
		/// Saves the canvas state before intersecting the clip, so each SetClip must be matched by
		/// one ResetClip. Nested calls narrow the clip further.
		/// </summary>
		protected override void SetClip(RectangleF clipRectangle)
		{
			_canvas.PushState();
			_canvas.IntersectClip(ToRectangleFEx(clipRectangle));
		}

		/// <summary>
		/// Restores the state saved by the matching SetClip, which removes that clip along with any
		/// other state changed since.
		/// </summary>
		protected override void ResetClip()
		{
			_canvas.PopState();
		}

		public override void PushAAMode(AntiAliasMode mode)
		{
			// NA
		}

		public override void PopAAMode()
		{
			// NA
		}

		public override MeasureTextInfo MeasureText(string text, PointF anchorPoint, TextStyle textStyle)
		{
			return new MeasureTextInfo(RectangleF.Empty, RectangleF.Empty);
		}

		public override MeasureTextInfoEx MeasureTextEx(string text, PointF anchorPoint, TextStyle textStyle)
		{
			return new MeasureTextInfoEx();
		}

		/// <summary>
		/// Starts recording interactive geometry. The region is emptied so that the unions made by
		/// the draw methods begin from nothing.
		/// </summary>
		internal override void RegisteredDrawStart()
		{
			_currentInteractiveRegion = RegionEx.CreateRegion();
			_currentInteractivePath = _canvas.CreatePath();
			_currentInteractiveRegion.MakeEmpty();
		}

		/// <summary>
		/// Must follow RegisteredDrawStart, since it reads both interactive fields. It returns the
		/// recorded region and the bounds of the recorded path. Clearing the fields afterwards
		/// makes later draws stop recording.
		/// </summary>
		internal override void RegisteredDrawEnd(out Region region, out RectangleF bounds)
		{
			var rectangle = _currentInteractivePath.GetBounds();
			bounds = new RectangleF(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height);
			// Relies on RegionEx's explicit conversion to Region. The returned region belongs to
			// the caller.
			region = (Region)_currentInteractiveRegion;
			_currentInteractivePath = null;
			_currentInteractiveRegion = null;
		}

		/// <summary>
		/// Copies the alpha, red, green and blue channels unchanged.
		/// </summary>
		private static ColorEx ToColorEx(Color color)
		{
			return ColorEx.FromArgb(color.A, color.R, color.G, color.B);
		}

		private static ColorEx[] ToColorsEx(Color[] colors)
		{
			var result = new ColorEx[colors.Length];
			for (var i = 0; i < colors.Length; i++)
				result[i] = ToColorEx(colors[i]);
			return result;
		}

		private static BlendEx ToBlendEx(Blend blend)
		{
			var blendEx = new BlendEx();
			blendEx.Positions = blend.Positions;
			blendEx.Factors = blend.Factors;
			return blendEx;
		}

		private static ColorBlendEx ToColorBlendEx(ColorBlend colorBlend)
		{
			var colorBlendEx = new ColorBlendEx();
			colorBlendEx.Colors = ToColorsEx(colorBlend.Colors);
			colorBlendEx.Positions = colorBlend.Positions;
			return colorBlendEx;
		}

		private static PointFEx ToPointFEx(PointF point)
		{
			return new PointFEx(point.X, point.Y);
		}

		private static PointFEx[] ToPointsFEx(PointF[] points)
		{
			var pointFExs = new PointFEx[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				pointFExs[i] = new PointFEx(points[i].X, points[i].Y);
			}
			return pointFExs;
		}

		private static RectangleFEx ToRectangleFEx(RectangleF rect)
		{
			return new RectangleFEx(rect.X, rect.Y, rect.Width, rect.Height);
		}
		/// <summary>
		/// Draws text rotated by textStyle.Angle, so that the point on its layout box chosen by
		/// textStyle.Anchor lands on anchorPoint. The canvas transform and state are restored
		/// afterwards, even if drawing throws.
		/// </summary>
		public override void DrawText(string contentText, TextStyle textStyle, PointF anchorPoint)
		{
		    SizeF externalBounds = textStyle.ExternalBounds;
		    float rotationAngle = textStyle.Angle;
		    TextAnchor textAnchor = textStyle.Anchor;

            SizeF internalBounds = CalcInternalBounds(contentText, textStyle.Font, rotationAngle, externalBounds);
		    // A layout box with positive height starts at the origin. Otherwise a box of the same
		    // width and height abs(h) is built from (0, h) down to the origin, so its height is
		    // never negative.
		    RectangleF transformedBounds = internalBounds.Height > 0 ?
				new RectangleF(new PointF(0, 0), internalBounds) :
                new RectangleF(0, internalBounds.Height, internalBounds.Width, -internalBounds.Height);
		    PointF rotatePoint = GetRotationPoint(internalBounds, textAnchor);

		    // The three steps move the origin to anchorPoint, rotate about it, then shift back by
		    // the pivot. For a Center anchor on a 100x20 box, the pivot is (50,10), so the box's
		    // center sits on anchorPoint.
		    var newMatrix = _canvas.Transform.Clone();
		    newMatrix.Translate(anchorPoint.X, anchorPoint.Y);
		    newMatrix.Rotate(rotationAngle);
		    newMatrix.Translate(-rotatePoint.X, -rotatePoint.Y);

		    // The current transform is kept so the finally block can set it back before popping
		    // the state pushed on the next line.
		    var mtx = _canvas.Transform;
		    _canvas.PushState();
		    _canvas.Transform = newMatrix;
		    try
		    {
			    // Set inside the pushed state, so the PopState in the finally block undoes it.
			    _canvas.TextRenderingHint = TextRenderingHintEx.GrayscaleAntiAlias;
			    using (StringFormat sfAdapter = GetStringFormat(textStyle))
			    using (var font = _canvas.CreateFont(textStyle.Font))
			    using (StringFormatEx sf = _canvas.CreateStringFormat(sfAdapter))
			    using (BrushEx br = _canvas.CreateSolidBrush(ToColorEx(textStyle.Color)))
                    _canvas.DrawString(contentText, font, br, ToRectangleFEx(transformedBounds), sf);
            }
		    finally
		    {
		        _canvas.Transform = mtx;
		        _canvas.PopState();
		    }
        }

        /// <summary>
	    /// Calculates the rectangle to be dumped into StringFormat.
	    /// </summary>
	    /// <param name="contentText">Text that will be drawn</param>
	    /// <param name="font">The font used to draw</param>
	    /// <param name="rotationAngle">Rotation angle in degrees</param>
	    /// <param name="externalBounds">The external bounds as defined by the meta</param>
	    /// <returns>The calculated internal bounds</returns>
        internal static SizeF CalcInternalBounds(string contentText, IFontInfo font, float rotationAngle, SizeF externalBounds)
	    {
		    SizeF internalBounds;
		    // The remainder is 0 only for exact multiples of 90. Because the test below uses
		    // float.Epsilon, any other angle, however close to a multiple, takes the trigonometric
		    // branch.
		    float angle = (float)Math.IEEERemainder(rotationAngle, 90);
		    if (Math.Abs(angle) <= float.Epsilon)
		    {
			    int a = (int)Math.Round(rotationAngle/90);

				if (Math.Abs(a) % 2 == 1)
					internalBounds = new SizeF(externalBounds.Height, externalBounds.Width);
				else
					internalBounds = externalBounds;
		    }
		    else
		    {
			    // Lines are counted by splitting on line feeds, so text with no line feed counts
			    // as one line.
			    int ndashes = contentText.Split('\n').Length;
			    float fontHeight = FontMeasurer.Instance.MeasureTextHeight(font, ndashes);
			    // This reduces the angle by whole half-turns toward zero. For example, 200 gives
			    // k=1 and aa=20, and -30 gives k=0 and aa=-30, which the next test treats like the
			    // range up to 90.
			    int k = (int)(rotationAngle/180);
				float aa = (rotationAngle - 180*k);

			    float intWid;
			    // At 30 degrees, aa becomes 60, and the width is (W - 0.5h)/0.866 for external
			    // width W and text height h. At 120 degrees, the else branch uses the external
			    // height H instead: (H - 0.5h)/0.866.
			    if (aa <= 90)
			    {
				    aa = 90 - aa;
				    double x = Math.PI*aa/180;
				    intWid = (float)((externalBounds.Width - fontHeight*Math.Abs(Math.Cos(x)))/Math.Abs(Math.Sin(x)));
			    }
			    else
			    {
				    double x = Math.PI*aa/180;
				    intWid = (float)((externalBounds.Height - fontHeight*Math.Abs(Math.Cos(x)))/Math.Abs(Math.Sin(x)));
			    }
				internalBounds = new SizeF(intWid, fontHeight);
			}
		    return internalBounds;
	    }

	    /// <summary>
	    /// Returns the offset, inside a box of the given size, of the point named by the anchor.
	    /// TopLeft and any anchor not listed give (0,0).
	    /// </summary>
	    internal static PointF GetRotationPoint(SizeF internalBounds, TextAnchor position)
	    {
		    float dx = 0;
		    float dy = 0;

		    switch (position)
		    {
		        case TextAnchor.Center:
		            dx = internalBounds.Width/2;
		            dy = internalBounds.Height/2;
		            break;
		        case TextAnchor.TopMiddle:
		            dx = internalBounds.Width/2;
                    break;
		        case TextAnchor.MiddleLeft:
		            dy = internalBounds.Height/2;
                    break;
		        case TextAnchor.MiddleRight:
                    dx = internalBounds.Width;
                    dy = internalBounds.Height / 2;
		            break;
		        case TextAnchor.TopRight:
		            dx = internalBounds.Width;
                    break;
		        case TextAnchor.BottomLeft:
		            dy = internalBounds.Height;
                    break;
		        case TextAnchor.BottomMiddle:
		            dx = internalBounds.Width/2;
		            dy = internalBounds.Height;
                    break;
		        case TextAnchor.BottomRight:
		            dx = internalBounds.Width;
		            dy = internalBounds.Height;
                    break;
                case TextAnchor.TopLeft:
		            break;
		    }
		    return new PointF(dx, dy);
	    }

        
	    /// <summary>
	    /// Builds a new StringFormat for DrawText from the text style's alignments. The caller owns
	    /// it and must dispose it.
	    /// </summary>
	    internal static StringFormat GetStringFormat(TextStyle textStyle)
	    {
		    var sf = new StringFormat(StringFormat.GenericTypographic);
	        // Clears the flags carried over from the GenericTypographic copy, so wrapping and
	        // clipping fall back to the defaults.
	        sf.FormatFlags = 0;
            sf.Alignment = textStyle.Alignment;
		    sf.LineAlignment = textStyle.LineAlignment;
		    // Text that does not fit the layout box is trimmed at a character boundary and ends
		    // with an ellipsis.
		    sf.Trimming = StringTrimming.EllipsisCharacter;
		    
		    return sf;
	    }

		/// <summary>
		/// Returns a new pen that the caller must dispose. An invisible or null line gives a
		/// transparent zero-width pen rather than null, so callers can always dispose the result.
		/// With centerLine false, the stroke is outset from the shape's edge.
		/// </summary>
		private PenEx PreparePen(Line line, bool centerLine)
		{
		    PenEx pen;
			if (GraphicUtils.LineIsNullOrInvisible(line))
				pen = _canvas.CreatePen(ToColorEx(Color.Transparent), 0);
			else
			{
				pen = _canvas.CreatePen(ToColorEx(line.Color), line.Weight);
				pen.DashStyle = line.Style;
                if(!centerLine)
                    pen.Alignment = GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.PenAlignment.Outset;
			}
		    return pen;
		}

		/// <summary>
		/// Returns a new brush that the caller must dispose. Linear and path-gradient fill types
		/// are built here. Every other fill type goes through the Backdrop overload, with the
		/// fill's transform or the identity matrix.
		/// </summary>
		private BrushEx PrepareBrush(FillStyleDescriptor fillStyle)
		{
			if (fillStyle.FillType == FillStyleType.LinearBrush)
			{
				// Three points are placed in fill-style space: both gradient end points and a
				// third point derived from w, the vector between them. All three pass through the
				// fill transform together.
				Vector2d v0 = fillStyle.Point1, v1 = fillStyle.Point2;
				Vector2d w = v1 - v0;
				Vector2d center = v0 + w.Length / 2 * !w;
				PointF[] ps = { v0, v1, center };
				// The transform is applied in place, and only when it is invertible. Otherwise the
				// untransformed points are used.
				if (fillStyle.Transform != null && fillStyle.Transform.IsInvertible)
					fillStyle.Transform.TransformPoints(ps);
				// The end point is rebuilt from ps[0]. The scalar from (ps[1] - ps[0]) times nw
				// then scales nw, and nw comes from the transformed third point.
				Vector2d nw = !((Vector2d)ps[2] - ps[0]);
				ps[1] = (((Vector2d)ps[1] - ps[0]) * nw) * nw + ps[0];

				// A ColorBlend takes precedence over a Blend. With neither, a plain two-color
				// gradient is used.
				if (fillStyle.ColorBlend != null)
					return _canvas.CreateLinearGradientBrush(ToPointFEx(ps[0]), ToPointFEx(ps[1]), ToColorEx(fillStyle.Color1),
						ToColorEx(fillStyle.Color2), ToColorBlendEx(fillStyle.ColorBlend));
				if (fillStyle.Blend != null)
					return _canvas.CreateLinearGradientBrush(ToPointFEx(ps[0]), ToPointFEx(ps[1]), ToColorEx(fillStyle.Color1),
                        ToColorEx(fillStyle.Color2), ToBlendEx(fillStyle.Blend));
				return _canvas.CreateLinearGradientBrush(ToPointFEx(ps[0]), ToPointFEx(ps[1]), ToColorEx(fillStyle.Color1),
                    ToColorEx(fillStyle.Color2));
			}
			if (fillStyle.FillType == FillStyleType.PathGradientBrush)
			{
				var path = _canvas.CreatePath();
				// The descriptor's path is copied with connect set to false, so the brush owns its
				// own path.
				path.Path.AddPath(fillStyle.Path, false);
				if (fillStyle.Blend != null)
					return _canvas.CreatePathGradientBrush(path, ToPointFEx(fillStyle.CenterPoint), ToColorEx(fillStyle.CenterColor),
                        ToColorsEx(fillStyle.SurroundColors), ToBlendEx(fillStyle.Blend));
				return _canvas.CreatePathGradientBrush(path, ToPointFEx(fillStyle.CenterPoint), ToColorEx(fillStyle.CenterColor), 
					ToColorsEx(fillStyle.SurroundColors));
			}

			return PrepareBrush(fillStyle.Backdrop, fillStyle.Transform ?? IdentityMatrix);
		}

        /// <summary>
        /// Maps a Backdrop to a brush. A null backdrop gives a null brush. An unrecognized style,
        /// or a gradient type matching no case, is traced as an error and falls back to a solid
        /// brush in GraphicsColor1.
        /// </summary>
        private BrushEx PrepareBrush(Backdrop fillStyle, Matrix brushTransform)
        {
            if (fillStyle == null)
                return null;

            // A style value of zero is treated as Solid.
            if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Solid || (int) fillStyle.GraphicsBackdropStyle == 0)
            {
                return _canvas.CreateSolidBrush(ToColorEx(fillStyle.GraphicsColor1));
            }

            if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Pattern)
            {
                // Equal pattern and color pairs share one cached 8x8 bitmap, which is used as the
                // texture.
                return _canvas.CreateTextureBrush(GetHatchBitmap(new HatchBrushDescriptor(
                    fillStyle.Pattern, fillStyle.GraphicsColor1, fillStyle.GraphicsColor2)));
            }

            if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Gradient)
            {
                // Apply transformation
                RectangleF bounds = fillStyle.Bounds;
                // Corners of the bounds, in order: top-left, top-right, bottom-right, bottom-left.
                // The gradient cases below choose edges and diagonals by these indices.
                PointF[] rect = new[] { 
					new PointF(bounds.X, bounds.Y),
					new PointF(bounds.X+bounds.Width, bounds.Y),
					new PointF(bounds.X+bounds.Width, bounds.Y+bounds.Height),
					new PointF(bounds.X, bounds.Y+bounds.Height)
                };

                // Swaps 0 with 3 and 1 with 2, which mirrors the corners vertically so that index
                // 0 becomes the bottom-left.
                if (fillStyle.IsInvertedY)
                {
                    PointF pp = rect[0];
                    rect[0] = rect[3];
                    rect[3] = pp;
                    pp = rect[1];
                    rect[1] = rect[2];
                    rect[2] = pp;
                }

                // TransformPoints changes the rect array in place and leaves the matrix itself
                // unchanged.
                brushTransform.TransformPoints(rect);

                // Create linear brush
                if (fillStyle.Gradient == GradientType.DiagonalLeft || fillStyle.Gradient == GradientType.DiagonalRight ||
                    fillStyle.Gradient == GradientType.LeftRight || fillStyle.Gradient == GradientType.TopBottom ||
                    fillStyle.Gradient == GradientType.HorizontalCenter || fillStyle.Gradient == GradientType.VerticalCenter)
                {
                    // Calculate linear gradient brush points
                    bool ort = false;
                    // p1 and p2 are the gradient end points. p0 is a third corner that is used
                    // only when ort is set.
                    PointF p1 = PointF.Empty, p2 = PointF.Empty, p0 = PointF.Empty;
                    GradientType curGrad = fillStyle.Gradient;
                    if (curGrad == GradientType.DiagonalLeft || curGrad == GradientType.DiagonalRight)
                    {
                        if (curGrad == GradientType.DiagonalLeft)
                        {
                            p1 = rect[0];
                            p2 = rect[2];
                            Vector2d w = (Vector2d)p2 - p1;
                            // len is the scalar from the diagonal w and the top edge, divided by
                            // the diagonal's length. When it falls outside the range 0 to |w|, the
                            // left diagonal falls back to TopBottom or LeftRight.
                            float len = w*((Vector2d)rect[1] - rect[0])/w.Length;
                            if (len <= 0)
							{
                                curGrad = GradientType.TopBottom;
                            }
							else if (len >= w.Length)
							{
                                curGrad = GradientType.LeftRight;
							}
                        }
                        else
                        {
                            p1 = rect[1];
                            p2 = rect[3];
                            Vector2d w = (Vector2d)p2 - p1;
                            // The same test on the right diagonal uses the edge from corner 1 to
                            // corner 2. At or below zero, it switches to the edge from corner 2 to
                            // corner 3 with corner 1 as p0. At or above |w|, it falls back to
                            // TopBottom.
                            float len = w*((Vector2d)rect[2] - rect[1])/w.Length;
                            if (len <= 0)
                            {
                                p1 = rect[2];
                                p2 = rect[3];
                                p0 = rect[1];
                                ort = true;
                            }
                            else if (len >= w.Length)
							{
                                curGrad = GradientType.TopBottom;
							}
                        }
                    }
                    // Keyed on curGrad, so a diagonal that fell back to LeftRight or TopBottom
                    // takes these edges too. A diagonal that did not fall back matches no case and
                    // keeps its own end points.
                    switch (curGrad)
                    {
                        case GradientType.LeftRight:
                        case GradientType.VerticalCenter:
                            p1 = rect[0];
                            p2 = rect[1];
                            p0 = rect[3];
                            ort = true;
                            break;
                        case GradientType.TopBottom:
                        case GradientType.HorizontalCenter:
                            p1 = rect[1];
                            p2 = rect[2];
                            p0 = rect[0];
                            ort = true;
                            break;
                    }
                    // p2 is rebuilt from p1. The scalar from (p2 - p1) times the vector from !
                    // applied to (p1 - p0) then scales that same vector.
                    if (ort)
                    {
                        Vector2d p1p0 = !((Vector2d)p1 - p0);
                        Vector2d vP2;
                        vP2 = (Vector2d)p2 - p1;
                        vP2 = (vP2 * p1p0)*p1p0;
                        p2 = (PointF)(p1 + vP2);
                    }
                    Blend blend = null;
                    // The centered gradients use a blend that goes from Color1 at both ends to
                    // Color2 at the midpoint.
                    if (fillStyle.Gradient == GradientType.HorizontalCenter ||
                        fillStyle.Gradient == GradientType.VerticalCenter)
                    {
                        blend = new Blend(3);
                        blend.Positions[0] = 0.0f;
                        blend.Positions[1] = 0.5f;
                        blend.Positions[2] = 1.0f;
                        blend.Factors[0] = 0.0f;
                        blend.Factors[1] = 1.0f;
                        blend.Factors[2] = 0.0f;
                    }
                    if (blend != null)
                        return _canvas.CreateLinearGradientBrush(ToPointFEx(p1), ToPointFEx(p2), ToColorEx(fillStyle.GraphicsColor1),
                            ToColorEx(fillStyle.GraphicsColor2), ToBlendEx(blend));
                    return _canvas.CreateLinearGradientBrush(ToPointFEx(p1), ToPointFEx(p2), ToColorEx(fillStyle.GraphicsColor1),
                        ToColorEx(fillStyle.GraphicsColor2));
                }

                // Create path gradient brush
                if (fillStyle.Gradient == GradientType.Center || fillStyle.Gradient == GradientType.Center)
                {
                    // The center of the path gradient is the midpoint of the first and third
                    // transformed corners.
                    PointF pr = new PointF((rect[0].X + rect[2].X) / 2, (rect[0].Y + rect[2].Y) / 2);
                    var path = _canvas.CreatePath();
                    var b = GraphicUtils.GetPolygonBounds(rect);
                    // The box grows by (sqrt 2 - 1) / 2 of its size on each side. This makes the
                    // ellipse just cover the corners of the rectangle, so the whole area gets
                    // a gradient color.
                    b.Inflate(b.Width * ((float)Math.Sqrt(2) - 1) / 2, b.Height * ((float)Math.Sqrt(2) - 1) / 2);
                    // For a 100 by 50 box, the inflation is about 20.7 and 10.4 on each side,
                    // giving an ellipse of about 141.4 by 70.7. Color1 sits at the center and
                    // Color2 at the rim.
                    path.AddEllipse(b.X, b.Y, b.Width, b.Height);
                    return _canvas.CreatePathGradientBrush(path, ToPointFEx(pr), ToColorEx(fillStyle.GraphicsColor1), 
                        ToColorsEx(new[] { fillStyle.GraphicsColor2 }));
                }
            }

            if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Picture)
            {
                // The backdrop's picture is used directly as the texture.
                return _canvas.CreateTextureBrush(fillStyle.GraphicsPicture);
            }

			DiagContext.ReportObjectModel.TraceError("Fill style is not implemented!");
            return _canvas.CreateSolidBrush(ToColorEx(fillStyle.GraphicsColor1));
        }

        /// <summary>
        /// Cache key for hatch bitmaps. Two descriptors are equal when style, foreground and
        /// background colors all match, and the hash combines the same three fields.
        /// </summary>
        private struct HatchBrushDescriptor
        {
            public readonly HatchStyle Style;
            public readonly Color ForeColor;
            public readonly Color BackColor;

            public HatchBrushDescriptor(HatchStyle style, Color foreColor, Color backColor)
            {
                Style = style;
                ForeColor = foreColor;
                BackColor = backColor;
            }

            public override int GetHashCode()
            {
                return Style.GetHashCode() ^ ForeColor.GetHashCode() ^ BackColor.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                if (!(obj is HatchBrushDescriptor))
                    return false;
                HatchBrushDescriptor tobj = (HatchBrushDescriptor)obj;
                if (tobj.Style == Style && tobj.ForeColor == ForeColor && tobj.BackColor == BackColor)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Hatch bitmaps by descriptor. Entries are added only in GetHatchBitmap and are kept for
        /// the life of the process.
        /// </summary>
        private static readonly Hashtable _hatchBitmapCache = new Hashtable();
        /// <summary>
        /// Style-to-mask table, built on the first GetHatchBitmap call under the lock.
        /// </summary>
        private static Hashtable _hatchMask = null;
        /// <summary>
        /// Guards both hatch tables. It is separate from the lock inside FontMeasurer.
        /// </summary>
        private static readonly object syncRootCache = new object();

        /// <summary>
        /// Returns the cached 8x8 bitmap for the descriptor, building it on first request. The same
        /// instance is returned for equal descriptors. A style with no 8-byte mask raises a
        /// diagnostic and returns null.
        /// </summary>
        private static Bitmap GetHatchBitmap(HatchBrushDescriptor descriptor)
        {
			lock (syncRootCache)
			{
				if (_hatchMask == null)
				{
					_hatchMask = new Hashtable();
					_hatchMask[HatchStyle.Horizontal] = new byte[] { 255, 0, 0, 0, 0, 0, 0, 0 };
					_hatchMask[HatchStyle.Vertical] = new byte[] { 128, 128, 128, 128, 128, 128, 128, 128 };
					_hatchMask[HatchStyle.ForwardDiagonal] = new byte[] { 128, 64, 32, 16, 8, 4, 2, 1 };
					_hatchMask[HatchStyle.BackwardDiagonal] = new byte[] { 1, 2, 4, 8, 16, 32, 64, 128 };
					_hatchMask[HatchStyle.Cross] = new byte[] { 255, 128, 128, 128, 128, 128, 128, 128 };
					_hatchMask[HatchStyle.DiagonalCross] = new byte[] { 129, 66, 36, 24, 24, 36, 66, 129 };
					_hatchMask[HatchStyle.Percent05] = new byte[] { 128, 0, 0, 0, 8, 0, 0, 0 };
					_hatchMask[HatchStyle.Percent10] = new byte[] { 128, 0, 8, 0, 128, 0, 8, 0 };
					_hatchMask[HatchStyle.Percent20] = new byte[] { 136, 0, 34, 0, 136, 0, 34, 0 };
					_hatchMask[HatchStyle.Percent25] = new byte[] { 136, 34, 136, 34, 136, 34, 136, 34 };
					_hatchMask[HatchStyle.Percent30] = new byte[] { 170, 68, 170, 17, 170, 68, 170, 17 };
					_hatchMask[HatchStyle.Percent40] = new byte[] { 170, 85, 170, 81, 170, 85, 170, 21 };
					_hatchMask[HatchStyle.Percent50] = new byte[] { 170, 85, 170, 85, 170, 85, 170, 85 };
					_hatchMask[HatchStyle.Percent60] = new byte[] { 238, 85, 187, 85, 238, 85, 187, 85 };
					_hatchMask[HatchStyle.Percent70] = new byte[] { 119, 221, 119, 221, 119, 221, 119, 221 };
					_hatchMask[HatchStyle.Percent75] = new byte[] { 119, 255, 221, 255, 119, 255, 221, 255 };
					_hatchMask[HatchStyle.Percent80] = new byte[] { 239, 255, 254, 255, 239, 255, 254, 255 };
					_hatchMask[HatchStyle.Percent90] = new byte[] { 255, 255, 255, 247, 255, 255, 255, 127 };
					_hatchMask[HatchStyle.LightDownwardDiagonal] = new byte[] { 136, 68, 34, 17, 136, 68, 34, 17 };
					_hatchMask[HatchStyle.LightUpwardDiagonal] = new byte[] { 17, 34, 68, 136, 17, 34, 68, 136 };
					_hatchMask[HatchStyle.DarkDownwardDiagonal] = new byte[] { 204, 102, 51, 153, 204, 102, 51, 153 };
					_hatchMask[HatchStyle.DarkUpwardDiagonal] = new byte[] { 51, 102, 204, 153, 51, 102, 204, 153 };
					_hatchMask[HatchStyle.WideDownwardDiagonal] = new byte[] { 193, 224, 112, 56, 28, 14, 7, 131 };
					_hatchMask[HatchStyle.WideUpwardDiagonal] = new byte[] { 131, 7, 14, 28, 56, 112, 224, 193 };
					_hatchMask[HatchStyle.LightVertical] = new byte[] { 136, 136, 136, 136, 136, 136, 136, 136 };
					_hatchMask[HatchStyle.LightHorizontal] = new byte[] { 255, 0, 0, 0, 255, 0, 0, 0 };
					_hatchMask[HatchStyle.NarrowVertical] = new byte[] { 85, 85, 85, 85, 85, 85, 85, 85 };
					_hatchMask[HatchStyle.NarrowHorizontal] = new byte[] { 255, 0, 255, 0, 255, 0, 255, 0 };
					_hatchMask[HatchStyle.DarkVertical] = new byte[] { 204, 204, 204, 204, 204, 204, 204, 204 };
					_hatchMask[HatchStyle.DarkHorizontal] = new byte[] { 255, 255, 0, 0, 255, 255, 0, 0 };
					_hatchMask[HatchStyle.DashedDownwardDiagonal] = new byte[] { 0, 0, 136, 68, 34, 17, 0, 0 };
					_hatchMask[HatchStyle.DashedUpwardDiagonal] = new byte[] { 0, 0, 17, 34, 68, 136, 0, 0 };
					_hatchMask[HatchStyle.DashedHorizontal] = new byte[] { 240, 0, 0, 0, 15, 0, 0, 0 };
					_hatchMask[HatchStyle.DashedVertical] = new byte[] { 128, 128, 128, 128, 8, 8, 8, 8 };
					_hatchMask[HatchStyle.SmallConfetti] = new byte[] { 128, 8, 64, 2, 16, 1, 32, 4 };
					_hatchMask[HatchStyle.LargeConfetti] = new byte[] { 177, 48, 3, 27, 216, 192, 12, 141 };
					_hatchMask[HatchStyle.ZigZag] = new byte[] { 129, 66, 36, 24, 129, 66, 36, 24 };
					_hatchMask[HatchStyle.Wave] = new byte[] { 0, 24, 37, 192, 0, 24, 37, 192 };
					_hatchMask[HatchStyle.DiagonalBrick] = new byte[] { 1, 2, 4, 8, 24, 36, 66, 129 };
					_hatchMask[HatchStyle.HorizontalBrick] = new byte[] { 255, 128, 128, 128, 255, 8, 8, 8 };
					_hatchMask[HatchStyle.Weave] = new byte[] { 136, 84, 34, 69, 136, 20, 34, 81 };
					_hatchMask[HatchStyle.Plaid] = new byte[] { 170, 85, 170, 85, 240, 240, 240, 240 };
					_hatchMask[HatchStyle.Divot] = new byte[] { 0, 16, 8, 16, 0, 128, 1, 128 };
					_hatchMask[HatchStyle.DottedGrid] = new byte[] { 170, 0, 128, 0, 128, 0, 128, 0 };
					_hatchMask[HatchStyle.DottedDiamond] = new byte[] { 128, 0, 34, 0, 8, 0, 34, 0 };
					_hatchMask[HatchStyle.Shingle] = new byte[] { 3, 132, 72, 48, 12, 2, 1, 1 };
					_hatchMask[HatchStyle.Trellis] = new byte[] { 255, 102, 255, 153, 255, 102, 255, 153 };
					_hatchMask[HatchStyle.Sphere] = new byte[] { 119, 137, 143, 143, 119, 152, 248, 248 };
					_hatchMask[HatchStyle.SmallGrid] = new byte[] { 255, 136, 136, 136, 255, 136, 136, 136 };
					_hatchMask[HatchStyle.SmallCheckerBoard] = new byte[] { 153, 102, 102, 153, 153, 102, 102, 153 };
					_hatchMask[HatchStyle.LargeCheckerBoard] = new byte[] { 240, 240, 240, 240, 15, 15, 15, 15 };
					_hatchMask[HatchStyle.OutlinedDiamond] = new byte[] { 130, 68, 40, 16, 40, 68, 130, 1 };
					_hatchMask[HatchStyle.SolidDiamond] = new byte[] { 16, 56, 124, 254, 124, 56, 16, 0 };
				}

				// On a cache hit, the mask table and pixel loop are skipped entirely.
				if (_hatchBitmapCache.Contains(descriptor))
					return (Bitmap)_hatchBitmapCache[descriptor];

				byte[] hmask = (byte[])_hatchMask[descriptor.Style];
				if (hmask == null || hmask.Length != 8)
				{
					DiagContext.RaiseException("wrong HatchStyle");
					return null;
				}

				Bitmap bmp = new Bitmap(8, 8);
				// Each of the 8 mask bytes makes one row of 8 pixels. Bit 128 goes to x=0 and each
				// right shift moves one pixel to the right, so a byte of 128 sets only the
				// leftmost pixel to ForeColor.
				for (int up = 0; up < 8; up++)
				{
					byte mask = hmask[up];
					byte bit = 128;
					for (int right = 0; right < 8; right++)
					{
						var setPixel = (mask & bit) == 0 ? false : true;
						// The bit index is passed as x and the mask index as y. Each byte is
						// therefore written as a row of the bitmap.
						bmp.SetPixel(right, up, setPixel ? descriptor.ForeColor : descriptor.BackColor);
						bit >>= 1;
					}
				}

				// The bitmap is cached while the lock is still held, so concurrent callers cannot
				// build two bitmaps for one descriptor.
				_hatchBitmapCache[descriptor] = bmp;
				return bmp;
			}
        }

     }
}
