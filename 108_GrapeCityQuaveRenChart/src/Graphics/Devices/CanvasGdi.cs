using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace GrapeCity.QuaveRen.Chart.Graphics.Devices
{
	/// <summary>
	/// This canvas uses .NET GDI+ Graphics to draw using rendering pipeline.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CanvasGdi : Canvas
	{
		System.Drawing.Graphics graphics;
		AntiAliasMode aaMode;
		System.Collections.Stack antialiasing=new System.Collections.Stack();

		Region clipBoundsMap;

		/// <summary>
		/// Initializes a new instance of the <see cref="CanvasGdi"/> class.
		/// </summary>
		/// <param name="g">Graphics context to be used for rendering.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public CanvasGdi(System.Drawing.Graphics g)
		{
			graphics = g;
			// Setting the property, not the field, forces the graphics object into a known
			// smoothing and text state from the start.
			this.AAMode = AntiAliasMode.None;
		}

		#region IRenderer interface members

		internal override void SetClip(RectangleF rect)
		{
			// An empty rectangle means no clipping at all rather than clipping everything away.
			if(rect.Equals(RectangleF.Empty))
			{
				graphics.ResetClip();
			}
			else
			{
				graphics.SetClip(rect);
			}
		}

		internal override void DrawPolyline(Pen pen, PointF[] points, bool closed)
		{
			if (pen==null) return;
			if (closed)
			{
				// Closed outlines are recorded as the full polygon area, not as a stroke band, so
				// clicks inside the shape also hit.
				graphics.DrawPolygon(pen,points); 
				if (clipBoundsMap!=null)
				{
					using(GraphicsPath gp=new GraphicsPath())
					{
						gp.AddPolygon(points);
						clipBoundsMap.Union(gp);
					}
				}
				return;
			}

			// GDI+ has limitation on number of points that can be supplied to graphics.DrawLines,
			// @see http://stackoverflow.com/questions/3012484/c-sharp-gdi-possible-overflow-exception-with-16385-points/3046209
			// To pass this limitation for long polylines, render them as a path
			if (points.Length<=8125)
			{
				graphics.DrawLines(pen,points);
			}
			else
			{
				using(GraphicsPath gp=new GraphicsPath())
				{
					gp.AddLines(points);
					graphics.DrawPath(pen,gp);
				}
			}

			if (clipBoundsMap!=null)
			{
				using(GraphicsPath gp=new GraphicsPath())
				{
					// All segment boxes are collected into one path and unioned once, rather than
					// unioning the region once per segment.
					for (int i=1;i<points.Length;i++)
					{
						var p1=points[i-1];
						var p2=points[i];
						var vx=p2.X-p1.X;
						var vy=p2.Y-p1.Y;
						// A zero-length segment (two equal consecutive points) gives length 0 and
						// has no direction, so it adds no box.
						var length= (float) Math.Sqrt(vx*vx+vy*vy);
						if (length==0) continue;
						var vnx=-vy/length;
						var vny=vx/length;
						var boxPts=new PointF[4];
						// Each segment is widened into a 4-pixel-wide quadrilateral, 2 units
						// either side along the unit normal, so thin lines still give a hit area.
						// Example: a horizontal segment from (0,0) to (10,0) gives the box
						// (0,-2),(0,2),(10,2),(10,-2).
						boxPts[0].X=p1.X-2*vnx;
						boxPts[0].Y=p1.Y-2*vny;
						boxPts[1].X=p1.X+2*vnx;
						boxPts[1].Y=p1.Y+2*vny;
						boxPts[2].X=p2.X+2*vnx;
						boxPts[2].Y=p2.Y+2*vny;
						boxPts[3].X=p2.X-2*vnx;
						boxPts[3].Y=p2.Y-2*vny;
						gp.AddPolygon(boxPts);
					}
					clipBoundsMap.Union(gp);
				}
			}
		}

		internal override void FillPolygon(Brush brush, PointF[] points)
		{
			graphics.FillPolygon(brush, points);
			if (clipBoundsMap!=null)
			{
				using (GraphicsPath gp=new GraphicsPath())
				{
					gp.AddPolygon(points);
					clipBoundsMap.Union(gp);
				}
			}
		}

		internal override void DrawPath(Pen pen, GraphicsPath path)
		{
			graphics.DrawPath(pen, path);
			if (clipBoundsMap!=null)
			{
				clipBoundsMap.Union(path);
			}
		}

		internal override void FillPath(Brush brush, GraphicsPath path)
		{
			graphics.FillPath(brush, path);
			if (clipBoundsMap!=null)
			{
				clipBoundsMap.Union(path);
			}
		}

		internal override void PushAntiAlias(AntiAliasMode mode)
		{
			// The current mode is saved before switching, so every Push must be matched by exactly
			// one Pop; an extra Pop throws because the stack is empty.
			this.antialiasing.Push(AAMode);
			AAMode=mode;
		}

		internal override void PopAntiAlias()
		{
			AAMode=(AntiAliasMode) this.antialiasing.Pop();
		}

		/// <summary>
		/// Control AntiAliasing mode.
		/// </summary>
		private AntiAliasMode AAMode
		{
			get	{ return aaMode; }
			set
			{
				// The field is stored before the switch, so an unknown value is remembered while
				// the graphics settings stay as they were.
				aaMode = value;
				switch (value)
				{
					case AntiAliasMode.None:
						graphics.SmoothingMode = SmoothingMode.None;
						graphics.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
						break;
					case AntiAliasMode.Graphics:
						graphics.SmoothingMode = SmoothingMode.AntiAlias;
						graphics.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
						break;
					case AntiAliasMode.Text:
						graphics.SmoothingMode = SmoothingMode.None;
						graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
						break;
					case AntiAliasMode.Both:
						graphics.SmoothingMode = SmoothingMode.AntiAlias;
						graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
						break;
					default:
						break;
				}
			}
		}

		internal override PointF[] MeasureString(string text, PointF location, TextStyle textStyle)
		{
			if (string.IsNullOrEmpty(text))
			{
				// Empty text measures as a degenerate quad of four identical points at the anchor,
				// so callers always get four corners.
				return new [] { location, location, location, location };
			}

			var bounds = TransformTextBounds(text, location, textStyle);
			var corners = new PointF[4];
			corners[0].X = bounds.Left; corners[0].Y = bounds.Top;
			corners[1].X = bounds.Right; corners[1].Y = bounds.Top;
			corners[2].X = bounds.Right; corners[2].Y = bounds.Bottom;
			corners[3].X = bounds.Left; corners[3].Y = bounds.Bottom;
			// Rotation is about the anchor location, the same pivot DrawText uses, so the measured
			// corners match the drawn text.
			if (textStyle.Angle != 0)
			{
				using (var m = new Matrix())
				{
					m.RotateAt(textStyle.Angle, location);
					m.TransformPoints(corners);
				}
			}
			return corners;
		}

		/// <summary>
		/// Measures the text.
		/// </summary>
		/// <param name="text">The text to measure.</param>
		/// <param name="textStyle">The text style to be used.</param>
		/// <returns>Returns <see cref="SizeF" />structure that defines the rendered text dimensions. If MaxWidth & MaxHeight
		/// are used the result will contain with <b>whole lines</b>, thus the size is different with the one returned
		/// by <see cref="System.Drawing.Graphics.MeasureString(System.String,System.Drawing.Font)" /> call.</returns>
		/// <remarks>Encapsulates complications with Graphics.MeasureString calls therefore
		/// can not be used directly with Graphics.DrawString.</remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual SizeF MeasureTextInternal(string text, TextStyle textStyle)
		{
			var stringFormat = GetGdiStringFormat(textStyle);
			// A MaxWidth of 0 lets GDI+ measure without a width limit.
			var sf = graphics.MeasureString(text, textStyle.Font, textStyle.MaxWidth, stringFormat);
			// determine height if MaxHeight specified
			if (textStyle.MaxHeight != 0)
			{
				// The height is clamped to MaxHeight because the measured height can exceed the
				// space the text is given.
				sf.Height = Math.Min(sf.Height, textStyle.MaxHeight); // Measure is not precise, the real pixel height can be off by some percentage
			}

			return sf;
		}

		/// <summary>
		/// Draws the text.
		/// </summary>
		/// <param name="text">The text to draw.</param>
		/// <param name="location">The origin point for the text.</param>
		/// <param name="textStyle">Style settings for the text.</param>
		internal override void DrawText(string text, PointF location, TextStyle textStyle)
		{
			if (string.IsNullOrEmpty(text)) return;
			// The caller's transform is saved here and restored at the end, so a rotated label
			// does not leave later drawing rotated.
			var transform = graphics.Transform;

			if (textStyle.Angle != 0)
			{
				using (Matrix m = new Matrix())
				{
					m.RotateAt(textStyle.Angle, location);
					// This replaces the current transform rather than combining with it, so any
					// existing transform is not applied while rotated text is drawn.
					graphics.Transform = m;
				}
			}

			// Bounds are computed unrotated; the rotation comes only from the graphics transform.
			var bounds = TransformTextBounds(text, location, textStyle);
			DrawTextInternal(text, textStyle, bounds);

			if (clipBoundsMap!=null)
			{
				using (var explicitOutline=new GraphicsPath())
				{
					explicitOutline.AddRectangle(bounds);
					// The outline is mapped through the active transform so the image map covers
					// the rotated text, not its unrotated box.
					explicitOutline.Transform(graphics.Transform);
					clipBoundsMap.Union(explicitOutline);
				}
			}
			graphics.Transform = transform;
		}

		/// <summary>
		/// Called internally to draw text.
		/// </summary>
		/// <param name="text">Text to draw.</param>
		/// <param name="textStyle">Parameters of text.</param>
		/// <param name="bounds">Rectangle the text is drawn into.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void DrawTextInternal(string text, TextStyle textStyle, RectangleF bounds)
		{
			using (var brush = new SolidBrush(textStyle.Color))
			{
				var textFormat = GetGdiStringFormat(textStyle);
				graphics.DrawString(text, textStyle.Font, brush, bounds, textFormat);
			}
		}

		/// <summary>
		/// Gets <see cref="StringFormat"/> corresponding to <see cref="TextStyle"/>.
		/// </summary>
		/// <param name="textStyle">Style of the text.</param>
		/// <returns>StringFormat corresponding to TextStyle.</returns>
		private static StringFormat GetGdiStringFormat(TextStyle textStyle)
		{
			var stringFormat = new StringFormat();
			StringFormatFlags flags = 0;

			switch (textStyle.Align)
			{
				case TextAlign.Center:
					stringFormat.Alignment = StringAlignment.Center;
					break;
				case TextAlign.Left:
					stringFormat.Alignment = StringAlignment.Near;
					break;
				case TextAlign.Right:
					stringFormat.Alignment = StringAlignment.Far;
					break;
			}

			if (textStyle.IsVertical)
			{
				flags |= StringFormatFlags.DirectionVertical;
			}

			// Without any size limit, clipping is switched off so glyph overhangs are not cut at
			// the measured bounds.
			if (textStyle.MaxWidth == 0 && textStyle.MaxHeight == 0)
			{
				flags |= StringFormatFlags.NoClip;
			}

			stringFormat.FormatFlags = flags;
			return stringFormat;
		}

		/// <summary>
		/// Maps TextStyle anchor point to the rectangle corner to pass to DrawString.
		/// Passing only 'location' &amp; anchor point to the glyph is not enough, since GDI
		/// uses 'Baseline' to calculate the glyph bounds which is badly-enough related 
		/// to the glyph padding (which doesn't actually exist).
		/// </summary>
		/// <param name="text">String rendered.</param>
		/// <param name="location">Location passed to the Render call.</param>
		/// <param name="textStyle">Text style parameters.</param>
		/// <returns>Rectangle to be passed to DrawString as DrawString(text, font, brush, textBounds).</returns>
		private RectangleF TransformTextBounds(string text, PointF location, TextStyle textStyle)
		{
			// The anchor offset is taken from the measured size. Example: Center with a 40x10 size
			// at (100,50) gives a rectangle starting at (80,45).
			var textSize = MeasureTextInternal(text, textStyle);

			float dX, dY;
			switch (textStyle.Anchor)
			{
				case TextAnchor.TopLeft:
					dX = 0;
					dY = 0;
					break;
				case TextAnchor.TopMiddle:
					dX = textSize.Width / 2;
					dY = 0;
					break;
				case TextAnchor.TopRight:
					dX = textSize.Width;
					dY = 0;
					break;
				case TextAnchor.BottomLeft:
					dX = 0;
					dY = textSize.Height;
					break;
				case TextAnchor.BottomMiddle:
					dX = textSize.Width / 2;
					dY = textSize.Height;
					break;
				case TextAnchor.BottomRight:
					dX = textSize.Width;
					dY = textSize.Height;
					break;
				case TextAnchor.MiddleLeft:
					dX = 0;
					dY = textSize.Height / 2;
					break;
				case TextAnchor.Center:
					dX = textSize.Width / 2;
					dY = textSize.Height / 2;
					break;
				case TextAnchor.MiddleRight:
					dX = textSize.Width;
					dY = textSize.Height / 2;
					break;
				default:
					dX = 0;
					dY = 0;
					break;
			}

			return new RectangleF(new PointF(location.X - dX, location.Y - dY), textSize);
		}

		

		/// <summary>
		/// Initializies image map canvas.
		/// </summary>
		internal override void InitializeImageMap()
		{
			clipBoundsMap = new Region();
			// A newly created Region is infinite, so it must be emptied before unions or every
			// point would count as a hit.
			clipBoundsMap.MakeEmpty();//! otherwise infinite
		}

		/// <summary>
		/// Completes building image map.
		/// </summary>
		/// <param name="imageMap">Set to image map built so far.</param>
		/// <param name="clipBounds">Set to ClipBounds of the image.</param>
		internal override void CompleteImageMap(out Region imageMap, out RectangleF clipBounds)
		{
			// A clone is returned because the working region is disposed right after.
			imageMap=clipBoundsMap==null?null:clipBoundsMap.Clone();
			// Bounds are measured against the current graphics to give the drawn extent of all
			// recorded shapes; with no map they are empty.
			clipBounds = clipBoundsMap == null ? RectangleF.Empty : clipBoundsMap.GetBounds(graphics);
			if (clipBoundsMap != null)
				clipBoundsMap.Dispose();
			// Clearing the field stops recording, so later draw calls add nothing until
			// InitializeImageMap is called again.
			clipBoundsMap=null;
		}
		#endregion
	}
}
