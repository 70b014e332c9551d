/*
 * Adapts chart drawing requests onto an IDrawingCanvas by turning lines, fill styles and text
 * styles into pens, brushes, string formats and transforms made by that canvas. Each drawing call
 * first rejects invisible or too-small input. If a registered drawing session is open, it then
 * records its shape into a shared path and region, and only then paints. Text uses the same
 * geometry in two ways: MeasureTextEx computes the anchored, rotated box, and DrawText builds a
 * transform that puts the text's pivot on the anchor. Clipping and text drawing use the canvas
 * state stack, so every PushState must be matched by a PopState.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.DataVisualization.Chart;
using FontStyle = GrapeCity.QuaveRen.Drawing.FontStyle;
using Matrix3x2 = System.Numerics.Matrix3x2;
using Vector2d = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Vector2d;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Devices
{
	internal sealed class CanvasAdapter : Canvas
	{
		/// <summary>
		/// Target of every draw call; pens, brushes and images are also created through it.
		/// </summary>
		private readonly IDrawingCanvas _canvas;

		/// <summary>
		/// Measures strings for MeasureTextEx, DrawText and CalcInternalBounds.
		/// </summary>
		private readonly ITextMetricsProvider _textMetricsProvider;

		/// <summary>
		/// Non-<para>null</para> only when registered drawing is active
		/// </summary>
		private RegionEx _currentInteractiveRegion = null;

		/// <summary>
		/// Non-<para>null</para> only when registered drawing active
		/// </summary>
		private PathEx _currentInteractivePath = null;

		public CanvasAdapter(IDrawingCanvas canvas, ITextMetricsProvider textMetricsProvider)
		{
			_canvas = canvas;
			_textMetricsProvider = textMetricsProvider;
		}

		#region Lines drawing

		/// <summary>
		/// Fewer than two points or a null or invisible line means nothing is drawn and nothing is
		/// registered.
		/// </summary>
		internal override void DrawPolyline(Line line, PointF[] polyLine, bool isClosed, bool isCentered)
		{
			if (GraphicUtils.LineIsNullOrInvisible(line))
				return;
			if (polyLine == null || polyLine.Length < 2)
				return;
			PenEx pen = PreparePen(line);
			// In a registered session, a closed shape adds its filled area to the hit region. An
			// open one is widened by the pen width so the stroke itself can be hit.
			if (_currentInteractiveRegion != null)
			{
				var polygon = new PathEx();
				polygon.AddLines(polyLine);
				if (isClosed)
					polygon.CloseAllFigures();
				else
					polygon.Widen(pen.Width);
				_currentInteractivePath.AddPath(polygon);
				_currentInteractiveRegion.Union(polygon);
			}
			// A fully transparent pen still registers its shape above but paints nothing. The pen
			// is disposed here because the using block below is skipped on this path.
			if (pen.Color.A == 0)
			{
				pen.Dispose();
				return;
			}
			using (pen)
			{
				if (isClosed)
				{
					RectangleF tmpRect;
					// Axis-aligned four-point shapes are drawn with DrawRectangle instead of
					// DrawPolygon.
					if (IsRectangle(polyLine, out tmpRect))
					{
						// Not centered means the stroke must stay inside the outline, so the
						// rectangle shrinks by half the pen width on each side. For example, width
						// 4 turns 0,0,100,50 into 2,2,96,46.
						if (!isCentered)
						{
							float inflateWidth = pen.Width / 2;
							tmpRect.Inflate(new SizeF(-inflateWidth, -inflateWidth));
						}
						_canvas.DrawRectangle(pen, tmpRect);
					}
					else
					{
						if (!isCentered)
						{
							// If it not center draw line and it rectangle don't fill it region
							pen.Width *= 2;
							// The doubled pen is clipped to the polygon interior, so only its
							// inner half remains, as wide as the original pen. PopState below
							// removes that clip again.
							_canvas.PushState();
							var polygon = new PathEx();
							polygon.AddLines(polyLine);
							polygon.CloseAllFigures();
							_canvas.IntersectClip(polygon);
						}
						_canvas.DrawPolygon(pen, polyLine);
						if (!isCentered)
						{
							_canvas.PopState();
						}
					}
				}
				else
				{
					_canvas.DrawLines(pen, polyLine);
				}
			}
		}

		/// <summary>
		/// Needs at least three points. The closed polygon joins the hit region even when the fill
		/// style yields no brush.
		/// </summary>
		public override void FillPolygon(FillStyleDescriptor fillStyle, PointF[] polygon)
		{
			if (polygon == null || polygon.Length < 3)
				return;

			if (_currentInteractiveRegion != null)
			{
				var tempPath = new PathEx();
				tempPath.AddLines(polygon);
				tempPath.CloseAllFigures();
				_currentInteractivePath.AddPath(tempPath);
				_currentInteractiveRegion.Union(tempPath);
			}

			using (BrushEx brush = PrepareBrush(fillStyle))
			{
				// PrepareBrush returns null for a missing fill style or a transparent solid
				// backdrop, and then nothing is painted.
				if (brush != null)
				{
					RectangleF tmpRect;
					if (IsRectangle(polygon, out tmpRect))
						_canvas.FillRectangle(brush, tmpRect);
					else
						_canvas.FillPolygon(brush, polygon);
				}
			}
		}

		/// <summary>
		/// Returns early only for an empty path, or when there is neither a visible line nor a
		/// fill.
		/// </summary>
		public override void FillAndDrawPath(FillStyleDescriptor fillStyle, Line line, PathEx path)
		{
			if (path == null || path.IsEmpty)
				return;
			if (GraphicUtils.LineIsNullOrInvisible(line) && fillStyle == null)
				return;

			if (_currentInteractiveRegion != null)
			{
				// With a fill, the whole path area can be hit. With only an outline, a clone
				// widened by the line weight becomes the hit area, while the unwidened path still
				// feeds the bounds.
				if (fillStyle != null)
				{
					_currentInteractivePath.AddPath(path);
					_currentInteractiveRegion.Union(path);
				}
				else
				{
					PathEx tmpPath = path.Clone();
					tmpPath.FillMode = FillModeEx.Alternate;
					tmpPath.Widen(line.Weight);
					_currentInteractivePath.AddPath(path);
					_currentInteractiveRegion.Union(tmpPath);
				}
			}

			using (var brush = PrepareBrush(fillStyle))
			{
				using (var pen = PreparePen(line))
				{
					// PreparePen always returns a pen, transparent for an invisible line, so the
					// alpha test decides whether a stroke is wanted.
					if (brush != null || pen.Color.A > 0)
					{
						_canvas.DrawAndFillPath(pen, brush, path);
					}
				}
			}
		}

		#endregion

		#region rectangles drawing

		/// <summary>
		/// The hit region uses the bounds before they are shrunk for the stroke.
		/// </summary>
		public override void DrawRectangle(Line line, RectangleF bounds, bool isCentered)
		{
			if (GraphicUtils.LineIsNullOrInvisible(line))
				return;

			if (_currentInteractiveRegion != null)
			{
				_currentInteractivePath.AddRectangle(bounds);
				_currentInteractiveRegion.Union(bounds);
			}

			using (var pen = PreparePen(line))
			{
				// Same inward shrink as in DrawPolyline, keeping the stroke within bounds.
				if (!isCentered)
				{
					float inflateWidth = pen.Width / 2;
					bounds.Inflate(new SizeF(-inflateWidth, -inflateWidth));
				}
				if (pen.Color.A > 0)
				{
					_canvas.DrawRectangle(pen, bounds);
				}
			}
		}

		public override void FillRectangle(FillStyleDescriptor fillStyle, RectangleF bounds)
		{
			// A null fill style draws and registers nothing.
			if (fillStyle == null)
				return;

			if (_currentInteractiveRegion != null)
			{
				_currentInteractivePath.AddRectangle(bounds);
				_currentInteractiveRegion.Union(bounds);
			}
			// Picture backdrops skip brushes and draw the image stretched to the bounds. Alpha on
			// a 0–255 scale becomes 0–100, so 255 gives 100 and 128 gives about 50.2.
			if (fillStyle.Backdrop != null && fillStyle.Backdrop.GraphicsBackdropStyle == BackdropStyle.Picture)
			{
				using (ImageEx image = _canvas.CreateImage(fillStyle.Backdrop.Picture))
				{
					_canvas.DrawImage(
						image, bounds.X, bounds.Y, bounds.Width, bounds.Height,
						fillStyle.Backdrop.Alpha * 100.0f / 255.0f);
				}
			}
			else
			{
				using (var brush = PrepareBrush(fillStyle))
				{
					if (brush != null)
						_canvas.FillRectangle(brush, bounds);
				}
			}
		}

		#endregion

		/// <summary>
		/// Each SetClip pushes canvas state and intersects with the current clip, so nested clips
		/// narrow further and must be undone in reverse order by ResetClip.
		/// </summary>
		protected override void SetClip(RectangleF clipRectangle)
		{
			_canvas.PushState();
			_canvas.IntersectClip(clipRectangle);
		}

		protected override void ResetClip() => _canvas.PopState();

		/// <summary>
		/// Antialiasing modes are not passed to the canvas; both calls do nothing.
		/// </summary>
		public override void PushAAMode(AntiAliasMode mode)
		{
		}

		public override void PopAAMode()
		{
		}

		/// <summary>
		/// Returns the four corners of the anchored text box, rotated about the anchor, together
		/// with the unrotated location rectangle.
		/// </summary>
		public override MeasureTextInfoEx MeasureTextEx(string text, PointF anchorPoint, TextStyle textStyle)
		{
			// For example, "ABC" becomes "A\nB\nC", one character per line.
			if (textStyle.IsVertical)
			{
				// Split lines by char is temporary workaround.
				// Soon it should be reworked as layout block.
				text = string.Join("\n", text.ToCharArray().Select(x => x.ToString()).ToArray());
			}

			// rotate not default max width and max height and set BOUNDING BOX (antialiasing)
			double angle = textStyle.Angle * 2f * Math.PI / 360; // GetAngleInRadian
			// Cos and sin are rounded to whole numbers before scaling. At 0° the limits stay
			// MaxWidth by MaxHeight, and at 90° they become -MaxHeight by MaxWidth; absolute
			// values go to the measurer.
			int maxW = (int)(textStyle.MaxWidth * Convert.ToInt32(Math.Cos(angle)) - textStyle.MaxHeight * Convert.ToInt32(Math.Sin(angle)));
			int maxH = (int)(textStyle.MaxWidth * Convert.ToInt32(Math.Sin(angle)) + textStyle.MaxHeight * Convert.ToInt32(Math.Cos(angle)));
			// sf - инструмент позиционирования
			StringFormatEx sf = StringFormatEx.GetGenericTypographic;
			CanvasAdapter.FillStringFormat(sf, textStyle);
			var measures = this._textMetricsProvider
				.MeasureString(textStyle.Font, text, sf, Math.Abs(maxW), Math.Abs(maxH));

			SizeF size = new SizeF(measures.Width, measures.Height);

			// Vertical text height is capped at MaxHeight when it is non-zero; zero means no cap.
			if (textStyle.IsVertical && textStyle.MaxHeight != 0)
			{
				size.Height = Math.Min(size.Height, textStyle.MaxHeight);
			}

			/* Binding text to Anchor ( Alignment of Internal Bounds Content)*/
			// Points of text in boundaryRectangle(locationRectangle)
			float dx = 0;
			float dy = 0;

			// Each anchor names the point of the box that lands on anchorPoint, and its offset is
			// subtracted. For example, BottomRight with size 40×10 at (100,50) gives a box at
			// (60,40). An unlisted anchor behaves like TopLeft.
			switch (textStyle.Anchor)
			{
				case TextAnchor.TopLeft: /* TOP LEFT */
					dx = 0;
					dy = 0;
					break;

				case TextAnchor.TopMiddle: /* TOP CENTER */
					dx = size.Width / 2;
					dy = 0;
					break;

				case TextAnchor.TopRight: /* TOP RIGHT */
					dx = size.Width;
					dy = 0;
					break;

				case TextAnchor.MiddleLeft: /* CENTER LEFT */
					dx = 0;
					dy = size.Height / 2;
					break;

				case TextAnchor.Center: /* CENTER CENTER */
					dx = size.Width / 2;
					dy = size.Height / 2;
					break;

				case TextAnchor.MiddleRight: /* CENTER RIGHT */
					dx = size.Width;
					dy = size.Height / 2;
					break;

				case TextAnchor.BottomLeft: /* BOTTOM LEFT */
					dx = 0;
					dy = size.Height;
					break;

				case TextAnchor.BottomMiddle: /* BOTTOM CENTER */
					dx = size.Width / 2;
					dy = size.Height;
					break;

				case TextAnchor.BottomRight: /* BOTTOM RIGHT */
					dx = size.Width;
					dy = size.Height;
					break;
			}

			PointF locationPoint = new PointF(anchorPoint.X - dx, anchorPoint.Y - dy);
			var locationRectangle = new RectangleF(locationPoint, size);

			// corner points of boundaryRectangle
			var polyLine = new[]{
							new PointF(locationRectangle.Left, locationRectangle.Top),
							new PointF(locationRectangle.Right, locationRectangle.Top),
							new PointF(locationRectangle.Right, locationRectangle.Bottom),
							new PointF(locationRectangle.Left, locationRectangle.Bottom)
						};
			// rotate text in rectangle depend on 
			if (textStyle.Angle != 0)
			{
				// array of points is changing inside
				MatrixEx.TransformPoints(
					MatrixEx.RotateAt(
						Matrix3x2.Identity,
						textStyle.Angle * 2 * (float)Math.PI / 360,
						anchorPoint.ToVector(),
						MatrixOrderEx.Prepend),
					polyLine);
			}
			// The corners are rotated but locationRectangle is not, so the rotated extent is only
			// in the point array.
			return new MeasureTextInfoEx(polyLine, locationRectangle);
		}

		/// <summary>
		/// Opens a registered session: each drawing call until RegisteredDrawEnd adds its shape to
		/// this fresh region and path.
		/// </summary>
		internal override void RegisteredDrawStart()
		{
			_currentInteractiveRegion = RegionEx.CreateRegion();
			_currentInteractivePath = new PathEx();
		}

		/// <summary>
		/// Hands over the collected region and the bounds of the recorded path, then ends the
		/// session. It must follow RegisteredDrawStart, because it reads the path without a null
		/// check.
		/// </summary>
		internal override void RegisteredDrawEnd(out RegionEx region, out RectangleF bounds)
		{
			var rect = _currentInteractivePath.GetBounds();
			bounds = new RectangleF(rect.Left, rect.Top, rect.Width, rect.Height);
			region = _currentInteractiveRegion;
			_currentInteractivePath = null;
			_currentInteractiveRegion = null;
		}

		public override void DrawText(string contentText, TextStyle textStyle, PointF anchorPoint)
		{
			var externalBounds = textStyle.ExternalBounds;
			float rotationAngle = textStyle.Angle;
			TextAnchor position = textStyle.Anchor;

			SizeF internalBounds = CalcInternalBounds(
				contentText, textStyle, textStyle.Font, _textMetricsProvider, rotationAngle, externalBounds);

			// Height can be negative when internalBounds height is calculated taking into account wordwrap, but text is rotated
			// In this case we need rectangle, bounding box of prospective rectangle [0, 0, width, height], rotated
			// So first we create rectangle [0, 0, width, height] and then apply to it these transformations:
			// - rotate to orientation of textbox (rotation composed of rotation to textstyle angle and to flip of textbox (vertical or horizontal)
			// - rotate from bottom to left corner pivot point (used next time)
			// - apply text anchor rotation
			// in this sequence
			// After this we can draw rectangle [0, 0, aWidth, aHeight] to achieve desired text placement
			RectangleF drawRect = internalBounds.Height > 0 ?
				new RectangleF(new PointF(0, 0), internalBounds) :
				new RectangleF(0, internalBounds.Height, internalBounds.Width, -internalBounds.Height);

			// Each step is prepended, so points are moved by -pivot first, then rotated, then
			// moved to the anchor. The result is that the pivot of the internal box sits on
			// anchorPoint, with the box turned around it, on top of the canvas's existing
			// transform.
			var transform = this._canvas.Transform;
			transform = MatrixEx.Translate(transform, anchorPoint.X, anchorPoint.Y, MatrixOrderEx.Prepend);
			if (rotationAngle != 0)
				transform = MatrixEx.RotateDeg(transform, rotationAngle, MatrixOrderEx.Prepend);
			var pivot = GetRotationPoint(internalBounds, position);
			transform = MatrixEx.Translate(transform, -pivot.X, -pivot.Y, MatrixOrderEx.Prepend);

			// The canvas transform is replaced only between PushState and the PopState in finally,
			// so it is restored even if drawing throws.
			this._canvas.PushState();
			try
			{
				this._canvas.Transform = transform;
				using(var brush = this._canvas.CreateSolidBrush(textStyle.Color))
				{
					var sf = StringFormatEx.GetGenericDefault;
					CanvasAdapter.FillStringFormat(sf, textStyle);
					// A zero-width box is replaced by the unbounded measured width, centred on x =
					// 0. For example, a 30-wide string gets X reduced by 15 and Width 30.
					if (drawRect.Width == 0)
					{
						var width = this._textMetricsProvider
							.MeasureString(textStyle.Font, contentText, null, sf, float.PositiveInfinity, float.PositiveInfinity, null).Width;
						drawRect.X -= width / 2;
						drawRect.Width = width;
					}
					this._canvas.DrawString(contentText, textStyle.Font, brush, drawRect, sf);
				}
			}
			finally
			{
				this._canvas.PopState();
			}
		}

		/* calculate Internal bounds size of text */
		internal SizeF CalcInternalBounds(string contentText, TextStyle textStyle, FontInfo font, ITextMetricsProvider textMetricsProvider, float rotationAngle, SizeF externalBounds)
		{
			// Let's find flip of textbox 
			var angle = (Math.IEEERemainder((double)rotationAngle, 90));

			SizeF aInternalBounds;
			// Multiples of 90° need no measuring. Odd multiples such as 90, 270 or -90 swap width
			// and height; even ones such as 0 or 180 keep the external bounds.
			if (Math.Abs((float)angle) <= float.Epsilon)
			{
				if (Math.Abs((int)Math.Round((double)(rotationAngle / 90))) % 2 == 1)
				{
					aInternalBounds = new SizeF(externalBounds.Height, externalBounds.Width);
				}
				else
				{
					aInternalBounds = externalBounds;
				}
			}
			else
			{
				// For other angles, the single-line text height is measured without limits. The
				// width becomes the length of a line of that height that still fits across the
				// external box when tilted.
				StringFormatEx sf = StringFormatEx.GetGenericDefault;
				CanvasAdapter.FillStringFormat(sf, textStyle);
				var measures = textMetricsProvider
					.MeasureString(font, contentText, null, sf, float.PositiveInfinity, float.PositiveInfinity, null);
				var tHeight = measures.Height;
				// Whole half turns are removed, so 200° gives k = 1 and a relative 20°. Up to 90°
				// the fit is limited by the external width, and beyond that by the height.
				int k = (int)(rotationAngle / 180);
				var relativeAngle = rotationAngle - 180 * k;
				float height;
				if (relativeAngle <= 90)
				{
					relativeAngle = 90 - relativeAngle;
					double angleRadian = Math.PI * relativeAngle / 180;
					// Example: 30° gives a relative 60°, so with width 100 and tHeight 10 the
					// length is (100 − 10·0.5)/0.866 ≈ 109.7. It goes negative when tHeight·cos is
					// larger than the width.
					height = (float)((externalBounds.Width - tHeight * Math.Abs(Math.Cos(angleRadian))) / Math.Abs(Math.Sin(angleRadian)));
				}
				else
				{
					double angleRadian = Math.PI * relativeAngle / 180;
					height = (float)((externalBounds.Height - tHeight * Math.Abs(Math.Cos(angleRadian))) / Math.Abs(Math.Sin(angleRadian)));
				}
				// Width is the computed length and height is the text height, matching the
				// [0,0,w,h] box that DrawText rotates.
				aInternalBounds = new SizeF(height, tHeight);
			}
			return aInternalBounds;
		}

		/* Find pivot Point */
		internal static PointF GetRotationPoint(SizeF internalBounds, TextAnchor position)
		{
			// The pivot is the anchor's point on the internal box in the box's own coordinates,
			// from (0,0) for TopLeft to (Width,Height) for BottomRight. Unlisted anchors give
			// (0,0).
			float x = 0, y = 0;
			switch (position)
			{
				case TextAnchor.Center:  // CENTER CENTER
					x = internalBounds.Width / 2; y = internalBounds.Height / 2;
					break;
				case TextAnchor.TopMiddle: // TOP CENTER
					x = internalBounds.Width / 2;
					break;
				case TextAnchor.MiddleLeft: // CENTER LEFT
					y = internalBounds.Height / 2;
					break;
				case TextAnchor.MiddleRight: // CENTER RIGHT
					x = internalBounds.Width;
					y = internalBounds.Height / 2; break;

				case TextAnchor.TopRight: // TOP RIGHT
					x = internalBounds.Width; break;
				case TextAnchor.BottomLeft: // BOTTOM LEFT											
					y = internalBounds.Height; break;
				case TextAnchor.BottomMiddle: // BOTTOM CENTER
					x = internalBounds.Width / 2;
					y = internalBounds.Height;
					break;
				case TextAnchor.BottomRight: // BOTTOM RIGHT
					x = internalBounds.Width;
					y = internalBounds.Height;
					break;
				case TextAnchor.TopLeft: // TOP LEFT
					break;
			}
			return new PointF(x, y);
		}

		/* Alignment of Text inside cell*/
		internal static void FillStringFormat(StringFormatEx sf, TextStyle textStyle)
		{
			// Only alignment and line alignment come from the style. Direction, line limit,
			// clipping and trailing-space options are set off, and trimming is set to character,
			// for both measuring and drawing.
			sf.IsVertical = false;
			sf.IsRightToLeft = false;
			sf.LineLimit = false;
			sf.NoClip = false;
			sf.MeasureTrailingSpaces = false;

			sf.Alignment = textStyle.Alignment;
			sf.LineAlignment = textStyle.LineAlignment;

			sf.Trimming = StringTrimmingEx.Character; // Default trimming
		}

		/// <summary>
		/// Always returns a new pen that the caller must dispose. A null or invisible line gives a
		/// transparent zero-width pen, so callers test Color.A instead of checking for null.
		/// </summary>
		private PenEx PreparePen(Line line)
		{
			PenEx pen;
			if (GraphicUtils.LineIsNullOrInvisible(line))
			{
				pen = _canvas.CreatePen(Color.Transparent, 0);
			}
			else
			{
				pen = _canvas.CreatePen(line.Color, line.Weight);
				// The cast needs line styles and pen dash styles to share numeric values.
				pen.DashStyle = (PenStyleEx)line.Style;
			}
			return pen;
		}

		/// <summary>
		/// Returns null for a null fill style. Otherwise FillType picks the brush, and any type
		/// other than the two gradient kinds is treated as a backdrop.
		/// </summary>
		private BrushEx PrepareBrush(FillStyleDescriptor fillStyle)
		{
			if (fillStyle == null)
				return null;

			BrushEx brush;
			if (fillStyle.FillType == FillStyleType.LinearBrush)
			{
				Vector2d gradientPoint1 = (Vector2d)fillStyle.Point1;
				Vector2d gradientPoint2 = (Vector2d)fillStyle.Point2;
				Vector2d gradientLine = gradientPoint2 - gradientPoint1;
				// The operator ! is taken here as a perpendicular of the gradient line, scaled to
				// half its length and set off from the start point. After the transform, the end point is projected onto that
				// transformed perpendicular, so the gradient stays at right angles to its stripes
				// under skew.
				var normal = gradientPoint1 + (double)(gradientLine.Length / 2) * !gradientLine;
				var gradients = new Vector2d[] { gradientPoint1, gradientPoint2, normal }.Select(ToVector).ToArray();
				Matrix3x2 inverse;
				// The fill transform is applied to all three points only when it exists and can be
				// inverted; otherwise they stay as given.
				if (fillStyle.Transform.HasValue && Matrix3x2.Invert(fillStyle.Transform.Value, out inverse))
				{
					gradients = gradients
						.Select(p => Vector2.Transform(p, fillStyle.Transform.Value))
						.ToArray();
				}
				var gradientArray = gradients.Select(v => new PointF(v.X, v.Y)).ToArray();
				Vector2d unitNormal = !((Vector2d)gradientArray[2] - gradientArray[0]);
				gradientArray[1] = (PointF)((double)(((Vector2d)gradientArray[1] - gradientArray[0]) * unitNormal) * unitNormal + gradientArray[0]);
				if (fillStyle.Blend != null)
				{
					brush = _canvas.CreateLinearGradientBrush(
						gradientArray[0],
						gradientArray[1],
						fillStyle.Color1,
						fillStyle.Color2,
						fillStyle.Blend);
				}
				else
				{
					brush = _canvas.CreateLinearGradientBrush(gradientArray[0], gradientArray[1], fillStyle.Color1, fillStyle.Color2, null);
				}
			}
			else if (fillStyle.FillType == FillStyleType.PathGradientBrush)
			{
				// Radial gradients use half the path bounds as their two radii, centred on
				// CenterPoint.
				var bounds = fillStyle.Path.GetBounds();
				brush = _canvas.CreateRadialGradientBrush(fillStyle.CenterPoint, bounds.Width / 2, bounds.Height / 2, fillStyle.CenterColor, fillStyle.SurroundingColor);
			}
			else
			{
				// A missing transform counts as identity, so backdrop gradients then use their
				// bounds unchanged.
				brush = PrepareBackdropBrush(fillStyle.Backdrop, fillStyle.Transform ?? Matrix3x2.Identity);
			}
			return brush;
		}

		private BrushEx PrepareBackdropBrush(Backdrop fillStyle, Matrix3x2 brushTransform)
		{
			// Solid style, or a style value of zero, gives a solid brush, or null when it is fully
			// transparent.
			if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Solid || (int)fillStyle.GraphicsBackdropStyle == 0)
			{
				if (fillStyle.Color.A == 0)
					return null;
				return _canvas.CreateSolidBrush(fillStyle.Color);
			}
			if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Pattern)
			{
				return _canvas.CreateHatchBrush((HatchStyleEx)fillStyle.Pattern, fillStyle.Color, fillStyle.Color2);
			}
			if (fillStyle.GraphicsBackdropStyle == BackdropStyle.Gradient)
			{
				RectangleF bounds = fillStyle.Bounds;
				// Corners are listed top-left, top-right, bottom-right, bottom-left. Inverted Y
				// swaps the top pair with the bottom pair, so the later index choices refer to
				// flipped sides.
				var gradientPoints = new[]
				{
					new PointF(bounds.X,bounds.Y),
					new PointF(bounds.X+bounds.Width,bounds.Y),
					new PointF(bounds.X+bounds.Width,bounds.Y+bounds.Height),
					new PointF(bounds.X,bounds.Y+bounds.Height)
				};
				if (fillStyle.IsInvertedY)
				{
					var tmp = gradientPoints[0];
					gradientPoints[0] = gradientPoints[3];
					gradientPoints[3] = tmp;
					tmp = gradientPoints[1];
					gradientPoints[1] = gradientPoints[2];
					gradientPoints[2] = tmp;
				}

				// Corners are transformed before the gradient ends are chosen, so the gradient
				// follows any rotation or skew of the fill.
				MatrixEx.TransformPoints(brushTransform, gradientPoints);

				if (fillStyle.Gradient == GradientType.DiagonalLeft || fillStyle.Gradient == GradientType.DiagonalRight ||
					fillStyle.Gradient == GradientType.LeftRight || fillStyle.Gradient == GradientType.TopBottom ||
					fillStyle.Gradient == GradientType.HorizontalCenter || fillStyle.Gradient == GradientType.VerticalCenter)
				{
					bool doMove = false;
					var ptStart = PointF.Empty;
					var ptEnd = PointF.Empty;
					var ptMove = PointF.Empty;
					GradientType grad = fillStyle.Gradient;
					// For diagonals, a value from the diagonal and an adjacent edge, divided by
					// the diagonal length, picks the case. At or below 0, or at or above the
					// diagonal length, it switches to a straight gradient, except DiagonalRight
					// below 0, which uses the bottom edge moved from corner 1.
					if (grad == GradientType.DiagonalLeft || grad == GradientType.DiagonalRight)
					{
						if (grad == GradientType.DiagonalLeft)
						{
							ptStart = gradientPoints[0];
							ptEnd = gradientPoints[2];
							Vector2d d = ((Vector2d)ptEnd - ptStart);
							var cross = d * ((Vector2d)gradientPoints[1] - gradientPoints[0]) / d.Length;
							if (cross <= 0)
							{
								// convert to Top-Bottom case
								grad = GradientType.TopBottom;
							}
							else if (cross >= d.Length)
							{
								// convert to Left-Right case
								grad = GradientType.LeftRight;
							}
						}
						else
						{
							ptStart = gradientPoints[1];
							ptEnd = gradientPoints[3];
							Vector2d d = (Vector2d)ptEnd - ptStart;
							var cross = d * ((Vector2d)gradientPoints[2] - gradientPoints[1]) / d.Length;
							if (cross <= 0)
							{
								ptStart = gradientPoints[2];
								ptEnd = gradientPoints[3];
								ptMove = gradientPoints[1];
								doMove = true;
							}
							else if (cross >= d.Length)
							{
								// convert to Top-Bottom case
								grad = GradientType.TopBottom;
							}
						}
					}

					// Straight cases use one edge as the axis and the corner next to its start as
					// ptMove. LeftRight and VerticalCenter use the top edge; TopBottom and
					// HorizontalCenter use the right edge.
					switch (grad)
					{
						case GradientType.LeftRight:
						case GradientType.VerticalCenter:
							ptStart = gradientPoints[0];
							ptEnd = gradientPoints[1];
							ptMove = gradientPoints[3];
							doMove = true;
							break;
						case GradientType.TopBottom:
						case GradientType.HorizontalCenter:
							ptStart = gradientPoints[1];
							ptEnd = gradientPoints[2];
							ptMove = gradientPoints[0];
							doMove = true;
							break;
					}

					// Using the ! operator as described above, the end point is projected onto the
					// perpendicular of the edge from ptMove to ptStart. This keeps the stripes
					// parallel to that edge even under skew.
					if (doMove)
					{
						Vector2d vMove = !((Vector2d)ptStart - ptMove);
						Vector2d vMoveLength = (Vector2d)ptEnd - ptStart;
						vMoveLength = (double)(vMoveLength * vMove) * vMove;
						ptEnd = (PointF)((Vector2d)ptStart + vMoveLength);
					}
					BlendEx blend = null;
					// The two centre gradients get a symmetric blend with factor 1 at the midpoint
					// and 0 at both ends, so the colour change mirrors about the middle of the
					// axis.
					if (fillStyle.Gradient == GradientType.HorizontalCenter || fillStyle.Gradient == GradientType.VerticalCenter)
					{
						blend = new BlendEx(3);
						blend.Positions[0] = 0.0f;
						blend.Positions[1] = 0.5f;
						blend.Positions[2] = 1.0f;
						blend.Factors[0] = 0.0f;
						blend.Factors[1] = 1.0f;
						blend.Factors[2] = 0.0f;
					}
					if (blend != null)
						return _canvas.CreateLinearGradientBrush(ptStart, ptEnd, fillStyle.Color, fillStyle.Color2, blend);
					else
						return _canvas.CreateLinearGradientBrush(ptStart, ptEnd, fillStyle.Color, fillStyle.Color2, null);
				}
				else if (fillStyle.Gradient == GradientType.Center || fillStyle.Gradient == GradientType.Center)
				{
					// Centre gradients are radial, centred halfway between corners 0 and 2.
					var centerPoint = new PointF((gradientPoints[0].X + gradientPoints[2].X) / 2, (gradientPoints[0].Y + gradientPoints[2].Y) / 2);
					RectangleF rectF = GraphicUtils.GetPolygonBounds(gradientPoints);

					// Circle radius solved to cover rectangle using: x^2 - r^2 + x^2 - r^2 = D^2, where r (radius), x (side) and D (diagonal) 
					float t = (float)(Math.Sqrt(2) - 1) / 2;
					// t = (√2 − 1)/2 ≈ 0.207 grows each side by that fraction, making the box √2
					// times larger. For example, 100×100 becomes about 141.4 wide with radius
					// 70.7, which reaches the corners.
					rectF.Inflate(rectF.Width * t, rectF.Height * t);

					return _canvas.CreateRadialGradientBrush(centerPoint, rectF.Width / 2, rectF.Height / 2, fillStyle.Color, fillStyle.Color2);
				}
			}
			// Any other backdrop or gradient style falls back to a solid brush of Color, or null
			// when it is transparent.
			if (fillStyle.Color.A != 0)
			{
				return _canvas.CreateSolidBrush(fillStyle.Color);
			}
			return null;
		}

		/// <summary>
		/// Converts to float System.Numerics vectors so that Vector2.Transform can apply the fill
		/// matrix.
		/// </summary>
		private static Vector2 ToVector(Vector2d point) => new Vector2(point.X, point.Y);

		/// <summary>
		/// Checks if given polygon is actually a rectangle.
		/// </summary>
		private static bool IsRectangle(PointF[] polyLine, out RectangleF rect)
		{
			// Accepts only four points with axis-aligned edges, in either vertex order. For
			// example, (0,0),(10,0),(10,5),(0,5) passes the second test and yields 0,0,10,5.
			rect = RectangleF.Empty;
			if (polyLine == null || polyLine.Length != 4)
				return false;

			if (polyLine[0].X == polyLine[1].X && polyLine[2].X == polyLine[3].X &&
			    polyLine[0].Y == polyLine[3].Y && polyLine[1].Y == polyLine[2].Y)
			{
				rect = new RectangleF(
					Math.Min(polyLine[0].X, polyLine[2].X), Math.Min(polyLine[0].Y, polyLine[1].Y), Math.Abs(polyLine[0].X - polyLine[2].X),
					Math.Abs(polyLine[0].Y - polyLine[1].Y));
				return true;
			}
			
			if (polyLine[0].X == polyLine[3].X && polyLine[1].X == polyLine[2].X &&
			    polyLine[0].Y == polyLine[1].Y && polyLine[2].Y == polyLine[3].Y)
			{
				rect = new RectangleF(
					Math.Min(polyLine[0].X, polyLine[1].X), Math.Min(polyLine[0].Y, polyLine[2].Y), Math.Abs(polyLine[0].X - polyLine[1].X),
					Math.Abs(polyLine[0].Y - polyLine[2].Y));
				return true;
			}

			return false;
		}
	}
}
