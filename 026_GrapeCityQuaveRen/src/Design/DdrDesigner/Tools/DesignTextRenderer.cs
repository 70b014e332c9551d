/*
 * Draws design-time previews of a check box glyph and of formatted, optionally rotated text onto a
 * GDI+ Graphics. RenderCheck draws the glyph inside the padded bounds and then grows the caller's
 * paddings so that text drawn afterwards stays clear of it. CalculateCheckLocation and
 * ApplyExtraPaddings read the same CheckAlignment, so the glyph position and the reserved space
 * agree. RenderText converts pixel bounds to twips, builds a StringFormatEx from TextSettings and
 * draws through a twips canvas. For a non-zero angle it measures the text, and
 * AdjustGraphicsForAngledText appends a rotation to the Graphics transform using
 * CalcRectRotation's bounding box, with the Graphics state restored afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal static class DesignTextRenderer
	{
		/// <summary>
		/// Glyph side used when CheckSizeTwips is null; both constants are in twips and are
		/// converted to display units before use.
		/// </summary>
		private const int DefaultCheckSizeTwips = 180;
		/// <summary>
		/// Gap between the glyph and the text; ApplyExtraPaddings adds it to the glyph size when it
		/// reserves space.
		/// </summary>
		private const int CheckSpacingTwips = 36;

		/// <summary>
		/// Draws the glyph and, only if it fits, enlarges the ref paddings by the space it takes.
		/// When it does not fit, the method returns before touching them, so the caller's text
		/// keeps the whole area.
		/// </summary>
		public static void RenderCheck(
			Graphics graphics, 
			Rectangle bounds, 
			CheckSettings settings, 
			ConversionService conversionService,
			ref float paddingLeft, 
			ref float paddingTop, 
			ref float paddingRight, 
			ref float paddingBottom)
		{
			var checkSize = conversionService.HorizontalTwipsToDisplayUnits(settings.CheckSizeTwips ?? DefaultCheckSizeTwips);

			// Rectangle is a value type, so shrinking bounds by the current paddings changes only
			// this local copy and not the caller's rectangle.
			bounds.X += (int)Math.Round(paddingLeft);
			bounds.Y += (int)Math.Round(paddingTop);
			bounds.Width -= (int)Math.Round(paddingLeft + paddingRight);
			bounds.Height -= (int)Math.Round(paddingTop + paddingBottom);

			// The glyph needs a checkSize square inside the padded area; otherwise nothing is
			// drawn and no padding is reserved.
			if (bounds.Width < checkSize || bounds.Height < checkSize)
			{
				return;
			}

			Point checkLocation = CalculateCheckLocation(settings, bounds, checkSize);

			using (Pen pen = new Pen(settings.Color))
			{
				if (settings.NeedBorder)
				{
					graphics.DrawRectangle(pen, checkLocation.X, checkLocation.Y, checkSize, checkSize);
				}

				if (settings.IsChecked)
				{
					// The tick uses a thicker pen than the border; it is the same Pen object, so
					// the border above is drawn first at the default width.
					pen.Width = 2;

					// The tick is a two-segment line scaled to checkSize. With checkSize 12 the
					// points are (x+2.4, y+6), (x+4, y+9.6) and (x+9.6, y+2.4): down to a low
					// point near the left, then up to the top right.
					float halfHeight = checkSize / 2f;
					float thirdHeight = checkSize / 3f;
					float fifthHeight = checkSize / 5f;

					var p1 = new PointF(checkLocation.X + fifthHeight, checkLocation.Y + checkSize - halfHeight);
					var p2 = new PointF(checkLocation.X + thirdHeight, checkLocation.Y + checkSize - fifthHeight);
					var p3 = new PointF(checkLocation.X + checkSize - fifthHeight, checkLocation.Y + fifthHeight);

					// Saving the state keeps the smoothing change local to the tick, and the
					// finally restores it even if drawing throws.
					var gState = graphics.Save();

					try
					{
						graphics.SmoothingMode = SmoothingMode.HighQuality;
						graphics.DrawLine(pen, p1, p2);
						graphics.DrawLine(pen, p2, p3);
					}
					finally
					{
						graphics.Restore(gState);
					}
				}
			}

			// Padding grows only after drawing, because the glyph position above was computed from
			// the paddings as they were on entry.
			ApplyExtraPaddings(
				settings,
				conversionService,
				ref paddingLeft,
				ref paddingTop,
				ref paddingRight,
				ref paddingBottom);
		}

		/// <summary>
		/// Places the glyph's top-left corner: the first switch picks X from the column and the
		/// second picks Y from the row. Left, right, top and bottom placements are inset by the
		/// matching border width; centred ones are not. For example, Left 10, Width 100 and
		/// checkSize 12 give a centred X of 10 + 50 - 6 = 54, using integer division.
		/// </summary>
		private static Point CalculateCheckLocation(CheckSettings settings, Rectangle bounds, int checkSize)
		{
			Point location = new Point();

			switch (settings.CheckAlignment)
			{
				case CheckAlignment.BottomLeft:
				case CheckAlignment.MiddleLeft:
				case CheckAlignment.TopLeft:
					location.X = bounds.Left + settings.LeftWidthBorder;
					break;

				case CheckAlignment.BottomCenter:
				case CheckAlignment.MiddleCenter:
				case CheckAlignment.TopCenter:
					location.X = bounds.Left + bounds.Width / 2 - checkSize / 2;
					break;

				case CheckAlignment.BottomRight:
				case CheckAlignment.MiddleRight:
				case CheckAlignment.TopRight:
					location.X = bounds.Right - settings.RightWidthBorder - checkSize;
					break;
			}

			switch (settings.CheckAlignment)
			{
				case CheckAlignment.TopCenter:
				case CheckAlignment.TopLeft:
				case CheckAlignment.TopRight:
					location.Y = bounds.Top + settings.TopWidthBorder;
					break;

				case CheckAlignment.MiddleCenter:
				case CheckAlignment.MiddleLeft:
				case CheckAlignment.MiddleRight:
					location.Y = bounds.Top + bounds.Height / 2 - checkSize / 2;
					break;

				case CheckAlignment.BottomCenter:
				case CheckAlignment.BottomLeft:
				case CheckAlignment.BottomRight:
					location.Y = bounds.Bottom - settings.BottomWidthBorder - checkSize;
					break;
			}

			return location;
		}

		/// <summary>
		/// Reserves room for the glyph plus spacing on the side where it sits, adding the matching
		/// border width. Centre columns add no left or right padding and middle rows add no top or
		/// bottom padding. So MiddleCenter reserves nothing, while TopLeft grows both paddingLeft
		/// and paddingTop.
		/// </summary>
		private static void ApplyExtraPaddings(
			CheckSettings settings,
			ConversionService conversionService,
			ref float paddingLeft,
			ref float paddingTop,
			ref float paddingRight,
			ref float paddingBottom)
		{
			// Size and gap are summed in twips before conversion; the defaults give 180 + 36 = 216
			// twips.
			var overallCheckSpace = conversionService.HorizontalTwipsToDisplayUnits((settings.CheckSizeTwips ?? DefaultCheckSizeTwips) + CheckSpacingTwips);

			switch (settings.CheckAlignment)
			{
				case CheckAlignment.BottomLeft:
				case CheckAlignment.MiddleLeft:
				case CheckAlignment.TopLeft:
					paddingLeft += overallCheckSpace + settings.LeftWidthBorder;
					break;

				case CheckAlignment.BottomRight:
				case CheckAlignment.MiddleRight:
				case CheckAlignment.TopRight:
					paddingRight += overallCheckSpace + settings.RightWidthBorder;
					break;
			}

			switch (settings.CheckAlignment)
			{
				case CheckAlignment.BottomCenter:
				case CheckAlignment.BottomLeft:
				case CheckAlignment.BottomRight:
					paddingBottom += overallCheckSpace + settings.BottomWidthBorder;
					break;

				case CheckAlignment.TopCenter:
				case CheckAlignment.TopLeft:
				case CheckAlignment.TopRight:
					paddingTop += overallCheckSpace + settings.TopWidthBorder;
					break;
			}
		}

		/// <summary>
		/// Maps vertical alignment to Near, Center or Far; Top and any other value fall to Near.
		/// </summary>
		private static GrapeCity.QuaveRen.Drawing.StringAlignmentEx VertAlignToStringAlign(ComponentVerticalAlignment vertAlign)
		{
			switch (vertAlign)
			{
				case ComponentVerticalAlignment.Middle:
					return GrapeCity.QuaveRen.Drawing.StringAlignmentEx.Center;
				case ComponentVerticalAlignment.Bottom:
					return GrapeCity.QuaveRen.Drawing.StringAlignmentEx.Far;
				default:
					return GrapeCity.QuaveRen.Drawing.StringAlignmentEx.Near;
			}
		}
		/// <summary>
		/// Maps horizontal alignment to Near, Center or Far; Left, Justify and any other value fall
		/// to Near, and justification is set separately through IsJustified.
		/// </summary>
		private static GrapeCity.QuaveRen.Drawing.StringAlignmentEx HorizAlignToStringAlign(ComponentAlignment vertAlign)
		{
			switch (vertAlign)
			{
				case ComponentAlignment.Center:
					return GrapeCity.QuaveRen.Drawing.StringAlignmentEx.Center;
				case ComponentAlignment.Right:
					return GrapeCity.QuaveRen.Drawing.StringAlignmentEx.Far;
				default:
					return GrapeCity.QuaveRen.Drawing.StringAlignmentEx.Near;
			}
		}

		/// <summary>
		/// Draws text in the canvas bounds minus the paddings from settings. Coordinates are
		/// converted to twips before drawing. For angled text, the Graphics transform is changed
		/// inside a saved state that the finally restores.
		/// </summary>
		public static void RenderText(Graphics graphics, Rectangle canvasBounds, TextSettings settings, string text)
		{
			// The text area starts one unit right of the left padding and is the canvas minus all
			// four paddings.
			var textBounds = new RectangleF(canvasBounds.Left + settings.PaddingLeft + 1,
				canvasBounds.Top + settings.PaddingTop,
				canvasBounds.Width - settings.PaddingLeft - settings.PaddingRight,
				canvasBounds.Height - settings.PaddingBottom - settings.PaddingTop);

			// When canvas and settings sizes differ by more than zero but less than one (canvas
			// 101 and settings 100.6 differ by 0.4), the settings size is used so the area is not
			// off by rounding. Equal sizes, or a gap of one or more, keep the canvas value.
			if (Math.Abs(canvasBounds.Width - settings.Width) > 0 && Math.Abs(canvasBounds.Width - settings.Width) < 1)
				textBounds.Width = settings.Width - settings.PaddingLeft - settings.PaddingRight;

			if (Math.Abs(canvasBounds.Height - settings.Height) > 0 && Math.Abs(canvasBounds.Height - settings.Height) < 1)
				textBounds.Height = settings.Height - settings.PaddingTop - settings.PaddingBottom;

			var sf = new StringFormatEx
			{
				Trimming = StringTrimmingEx.Character,
				LineAlignment = (GrapeCity.QuaveRen.Drawing.StringLineAlignmentEx)VertAlignToStringAlign(settings.VerticalAlignment),
				Alignment = HorizAlignToStringAlign(settings.HorizontalAlignment),
				LineSpacing = settings.LineSpacing,
				CharacterSpacing = settings.CharacterSpacing,
				TextJustify = settings.Justify,
				IsJustified = settings.HorizontalAlignment == ComponentAlignment.Justify
			};

			// Clears the direction flags before setting direction from the settings, so no
			// default direction carries over.
			sf.FormatFlags &= ~(StringFormatFlagsEx.DirectionRightToLeft | StringFormatFlagsEx.DirectionVertical);
			if (settings.IsRightToLeft)
				sf.FormatFlags |= StringFormatFlagsEx.DirectionRightToLeft;

			if (settings.IsVertical)
				sf.FormatFlags |= StringFormatFlagsEx.DirectionVertical;

			// Only CharWrap and NoWrap pass through; every other wrap mode becomes WordWrap.
			sf.WrapMode = settings.WrapMode == GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap
							? GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap
							: settings.WrapMode == GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap ? GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap : GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap;

			// Converts pixels to twips at 1440 per inch using the Graphics DPI; 100 px at 96 DPI
			// becomes 1500 twips.
			var textTwips = new RectangleF(textBounds.Left * 1440 / graphics.DpiX,
				textBounds.Top * 1440 / graphics.DpiY,
				textBounds.Width * 1440 / graphics.DpiX,
				textBounds.Height * 1440 / graphics.DpiY);

			var gState = graphics.Save();
			try
			{
				var canvas = GrapeCity.QuaveRen.Drawing.Gdi.GraphicsCanvasFactory.Create(graphics.TwipsUnit());

				var brush = canvas.CreateSolidBrush(settings.ForeColor);

				// Unrotated text is drawn straight into the twips rectangle; returning here still
				// runs the finally that restores the state.
				if (settings.Angle == 0)
				{
					canvas.DrawString(text, settings.FontInfo, brush, textTwips, sf);
					return;
				}

				// At 90 or 270 degrees the text runs along the box's height, so width and height
				// are swapped for measuring.
				var size = settings.Angle == 90 || settings.Angle == 270
					? new SizeF(textTwips.Height, textTwips.Width)
					: textTwips.Size;

				var textMetricsProvider = new TextMetricsProvider(DesignTimeFontFactory.Instance, true);

				// The measured size replaces the box size below, so rotation and alignment offsets
				// use the text's actual extent rather than the whole item.
				var bounds = textMetricsProvider.MeasureString(settings.FontInfo, text, sf, size.Width, size.Height);
				var textSize = new SizeF(bounds.Width, bounds.Height);

				float offsetY, offsetX;
				// The angle is negated here and then normalised by the callee, so 90 becomes 270.
				// The callee appends the rotation to the Graphics transform and returns offsets in
				// the text's rotated frame.
				AdjustGraphicsForAngledText(graphics,
					-settings.Angle,
					settings.HorizontalAlignment,
					settings.VerticalAlignment,
					textTwips,
					textSize,
					out offsetX,
					out offsetY);

				textTwips.Width = textSize.Width;
				textTwips.Height = textSize.Height;

				textTwips.Offset(offsetX, offsetY);

				canvas.DrawString(text, settings.FontInfo, brush, textTwips, sf);
			}
			finally
			{
				graphics.Restore(gState);
			}
		}

		/// <summary>
		/// Appends translate, rotate and translate to the Graphics transform, so text drawn at the
		/// box location is turned by the normalised angle about that location. The origin of the
		/// rotated bounding box from CalcRectRotation shifts the text back inside the box. Its
		/// extents dx and dy set the Right/Center and Bottom/Middle offsets.
		/// </summary>
		private static void AdjustGraphicsForAngledText(
			Graphics graphics,
			float textAngle,
			ComponentAlignment horizontalAlignment,
			ComponentVerticalAlignment verticalAlignment,
			RectangleF reportItemBounds,
			SizeF textBounds,
			out float offsetX,
			out float offsetY)
		{
			RectangleF bounds = reportItemBounds;

			// Normalises into [0, 360): C# % keeps the sign, so -90 % 360 is -90, which becomes
			// 270.
			var angle = textAngle % 360;
			if (angle < 0)
			{
				angle += 360;
			}

			float textRotationWidth;
			float textRotationHeight;

			// The measured size is clamped to the box, so a long string does not push the rotated
			// bounding box past it; at 90 and 270 the box axes are swapped.
			if (angle == 90 || angle == 270)
			{
				textRotationWidth = Math.Min(textBounds.Width, bounds.Height);
				textRotationHeight = Math.Min(textBounds.Height, bounds.Width);
			}
			else
			{
				textRotationWidth = Math.Min(textBounds.Width, bounds.Width);
				textRotationHeight = Math.Min(textBounds.Height, bounds.Height);
			}

			float leftMostX;
			float topMostY;
			float dx;
			float dy;

			CalcRectRotation(
				textRotationWidth,
				textRotationHeight,
				angle,
				out leftMostX,
				out topMostY,
				out dx,
				out dy);

			PointF newOrigin = new PointF(leftMostX, topMostY);

			// The location, and the location minus the bounding-box origin, are mapped from world
			// to page space. Their difference is the origin shift in page units under the current
			// transform.
			PointF[] points = { bounds.Location, bounds.Location - new SizeF(newOrigin) };

			graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, points);

			PointF p0 = points[0];
			newOrigin = p0 - new SizeF(points[1]);

			offsetY = 0;
			offsetX = 0;

			// Bottom leaves all of the free height (box height minus dy) above the text and Middle
			// leaves half of it. The shift is then rotated by -angle into the text's own frame,
			// because the text rectangle is drawn after the rotation.
			if (verticalAlignment != ComponentVerticalAlignment.Top)
			{
				var cos = Math.Cos(-angle * Math.PI / 180);
				var sin = Math.Sin(-angle * Math.PI / 180);

				var bnds = reportItemBounds;

				if (verticalAlignment == ComponentVerticalAlignment.Bottom)
				{
					offsetY = bnds.Height - dy;
				}
				else if (verticalAlignment == ComponentVerticalAlignment.Middle)
				{
					offsetY = (bnds.Height - dy) / 2;
				}

				offsetX = -(float)(offsetY * sin);
				offsetY = (float)(offsetY * cos);
			}

			var textOffsetX = 0f;

			// Horizontal alignment uses the rotated width dx the same way; Left and Justify leave
			// the offset at zero.
			if (horizontalAlignment == ComponentAlignment.Right)
			{
				textOffsetX = reportItemBounds.Width - dx;
			}
			else if (horizontalAlignment == ComponentAlignment.Center)
			{
				textOffsetX = (reportItemBounds.Width - dx) / 2;
			}

			// Transforming both the offset and the origin and then subtracting turns the offset
			// into a page-space vector without the transform's translation.
			PointF[] points2 = { new PointF(textOffsetX, 0), PointF.Empty };

			graphics.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, points2);
			points2[0] -= new SizeF(points2[1]);

			// Applied in this order: move the box location to the origin, rotate, then move back,
			// adjusted by the bounding-box origin and the horizontal offset.
			graphics.TranslateTransform(-p0.X, -p0.Y, MatrixOrder.Append);
			graphics.RotateTransform(angle, MatrixOrder.Append);
			graphics.TranslateTransform(p0.X - newOrigin.X + points2[0].X, p0.Y - newOrigin.Y, MatrixOrder.Append);
		}

		/// <summary>
		/// Rotates the rectangle (0,0)-(width,height) about (0,0) and returns the top-left and size
		/// of its axis-aligned bounding box, with (0,0) included through the Min and Max with 0.
		/// For example, width 100, height 20 and angle 90 give corners (0,100), (-20,0) and
		/// (-20,100), so leftMostX is -20, dx 20, topMostY 0 and dy 100.
		/// </summary>
		private static void CalcRectRotation(float width, float height, float angle,
			out float leftMostX, out float topMostY,
			out float dx, out float dy)
		{
			PointF p1 = new PointF(width, 0);
			PointF p2 = new PointF(0, height);
			PointF p3 = new PointF(width, height);

			PointF p1R = new PointF();
			PointF p2R = new PointF();
			PointF p3R = new PointF();

			double cosTheta = Math.Cos(angle * Math.PI / 180);
			double sinTheta = Math.Sin(angle * Math.PI / 180);

			p1R.X = (float)(p1.X * cosTheta - p1.Y * sinTheta);
			p1R.Y = (float)(p1.X * sinTheta + p1.Y * cosTheta);

			p2R.X = (float)(p2.X * cosTheta - p2.Y * sinTheta);
			p2R.Y = (float)(p2.X * sinTheta + p2.Y * cosTheta);

			p3R.X = (float)(p3.X * cosTheta - p3.Y * sinTheta);
			p3R.Y = (float)(p3.X * sinTheta + p3.Y * cosTheta);

			leftMostX = Math.Min(0, Math.Min(p1R.X, Math.Min(p2R.X, p3R.X)));
			dx = Math.Max(0, Math.Max(p1R.X, Math.Max(p2R.X, p3R.X))) - leftMostX;

			topMostY = Math.Min(0, Math.Min(p1R.Y, Math.Min(p2R.Y, p3R.Y)));
			dy = Math.Max(0, Math.Max(p1R.Y, Math.Max(p2R.Y, p3R.Y))) - topMostY;
		}
	}
}
