using System.Drawing.Drawing2D;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics.Devices;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
	/// <summary>
	/// The simple drawing surface with fixed orientation.
	/// Canvas uses device coordinate system: x axe grows rightwards and Y axe grows downwards
	/// All canvas methods just draw something in the location you pass.
	/// </summary>
	internal abstract class Canvas
	{
		internal abstract void SetClip(System.Drawing.RectangleF rect);
		
		/// <summary>
		/// Draws polyline using specified <see cref="System.Drawing.Pen"/>.
		/// </summary>
		/// <param name="pen">Pen.</param>
		/// <param name="polyline">Polyline points.</param>
		/// <param name="isClosed">Joints first and last point to build closed shape.</param>
		/// <param name="isCentered">Specifies if the line width must be centered or not.</param>
		public abstract void DrawPolyline(System.Drawing.Pen pen, System.Drawing.PointF[] polyline, 
			bool isClosed, bool isCentered);
		
		/// <summary>
		/// Draws polygon using specified pen.
		/// </summary>
		/// <param name="pen">Pen.</param>
		/// <param name="polygon">Polygon points.</param>
		public abstract void DrawPolygon(System.Drawing.Pen pen, System.Drawing.PointF[] polygon);
		
		/// <summary>
		/// Draws filled polygon using specified <see cref="System.Drawing.Brush"/>.
		/// </summary>
		/// <param name="brush">Brush.</param>
		/// <param name="polygon">Polygon points.</param>
		public abstract void FillPolygon(System.Drawing.Brush brush, System.Drawing.PointF[] polygon);

		public abstract void DrawPath(System.Drawing.Pen pen, GraphicsPath path);

		public abstract void FillPath(System.Drawing.Brush brush, GraphicsPath path);

		public abstract void PushAAMode(AntiAliasMode mode);

		public abstract void PopAAMode();

        public abstract MeasureTextInfoEx MeasureTextEx(string text, PointF anchorPoint, TextStyle textStyle);

		/// <summary>
		/// Draws text.
		/// </summary>
		/// <param name="text">The text to be rendered.</param>
		/// <param name="style">Text style.</param>
		/// <param name="anchorPoint">Location of upper-left corner.</param>
		public abstract void DrawText(string text, TextStyle style, PointF anchorPoint);

		internal abstract void RegisteredDrawStart();

		internal abstract void RegisteredDrawEnd(out Region region, out RectangleF bounds);

		internal static Pen PreparePen(Line lineStyle)
		{
			return PreparePen(lineStyle, true, System.Drawing.Drawing2D.LineJoin.Round);
		}
	
		internal static Pen PreparePen(Line lineStyle, bool isCentered)
		{
			return PreparePen(lineStyle, isCentered, System.Drawing.Drawing2D.LineJoin.Round);
		}
		
		internal static Pen PreparePen(Line lineStyle, bool isCentered, System.Drawing.Drawing2D.LineJoin lineJoin)
		{
			// A null pen means nothing is stroked: no style, style None, zero weight or a fully
			// transparent colour all end here.
			if (lineStyle == null || lineStyle.Style == LineStyle.None || 
				lineStyle.Weight == 0 || 
				lineStyle.Color == Color.Transparent)
			{
				return null;
			}

			// Createing pen.
			Pen pen = new Pen(lineStyle.Color, (float)lineStyle.Weight);
			pen.LineJoin = lineJoin;

			// Invisible is drawn with a solid pen; only the dashed styles take a dash pattern.
			if (lineStyle.Style == LineStyle.Solid || lineStyle.Style == LineStyle.Invisible)
			{
				pen.DashStyle = DashStyle.Solid;
			}
			else
			{
				// Dash lengths are multiples of the pen width, so a Dash line of weight 2 gives
				// dashes of 10 and gaps of 2.
				pen.DashPattern = GetDashArray(lineStyle.Style);
			}
			if (!isCentered)
			{
				// Inset keeps the whole stroke inside the shape instead of half on each side of
				// the outline.
				pen.Alignment = PenAlignment.Inset;
			}
			return pen;
		}

		/// <summary>
		/// Maps a dashed style to a dash/gap array; None and Solid yield null, and any other style
		/// throws.
		/// </summary>
		private static float[] GetDashArray(LineStyle style)
		{
			float[] dashData;
			switch(style)
			{
				case LineStyle.Dash: 
					dashData = new float[] {5, 1};
					break;
				case LineStyle.DashDot:
					dashData = new float[] {5, 1, 1, 1};
					break;
				case LineStyle.DashDotDot:
					dashData = new float[] {5, 1, 1, 1, 1, 1};
					break;
				case LineStyle.Dot:
					dashData = new float[] {1, 1};
					break;
				case LineStyle.None:
				case LineStyle.Solid:
					dashData = null;
					break;
				default:
					// This can not be.
					throw new System.Exception("invalid line style");
			}
			return dashData;
		}

		/// <summary>
		/// Creates brush according to filling style.
		/// </summary>
		/// <param name="fillStyle">Desired filling style.</param>
		/// <returns>
		///  Brush with required configuration or
		///  Null if fillStyle == null or size of filled shape is zero.
		/// </returns>
		internal static Brush PrepareBrush(Backdrop fillStyle)
		{
			return PrepareBrush(fillStyle, IdentityMatrix);
		}
	
		private static readonly Matrix IdentityMatrix = new System.Drawing.Drawing2D.Matrix();


		/// <summary>
		/// Builds a brush for the backdrop's own bounds, then appends brushTransform so the fill
		/// moves with the shape.
		/// </summary>
		internal static Brush PrepareBrush(Backdrop fillStyle, Matrix brushTransform)
		{
			if (fillStyle == null)
			{
				return null;
			}

            var bounds = fillStyle.Bounds;
            // Shapes narrower or shorter than one unit get no brush; callers must handle a null
            // result, which also comes back for a null style.
            if (bounds.Width < 1f || bounds.Height < 1f)
			{
				return null;
			}

			switch (fillStyle.GraphicsBackdropStyle)
			{
				// Invisible backdrops still get a solid brush in the first colour; hiding them is
				// left to the caller.
				case BackdropStyle.Invisible:
				case BackdropStyle.Solid:
				{
					return new SolidBrush(fillStyle.GraphicsColor1);
				}
				case BackdropStyle.Pattern:
				{
					return new HatchBrush(fillStyle.Pattern, fillStyle.GraphicsColor1, fillStyle.GraphicsColor2);
				}
				case BackdropStyle.Gradient:
				{
					switch (fillStyle.Gradient)
					{
						case GradientType.DiagonalDown:
						case GradientType.DiagonalUp:
						case GradientType.Horizontal:
						case GradientType.Vertical:
						{
							float angle;
							switch(fillStyle.Gradient)
							{
								case GradientType.DiagonalDown:	angle = 45; break;
								case GradientType.DiagonalUp:	angle = -45; break;
								case GradientType.Horizontal:	angle = 0; break;
								case GradientType.Vertical:		angle = 90; break;
								default:
									throw new System.InvalidOperationException("unknown GradientType");
							}
							// With an inverted Y axis the angle is mirrored, so a DiagonalDown
							// gradient of 45 degrees becomes -45 and still looks downward on
							// screen.
							if (fillStyle.IsInvertedY)
							{
								angle = -angle;
							}

							LinearGradientBrush brush = new LinearGradientBrush(bounds, fillStyle.GraphicsColor1, fillStyle.GraphicsColor2, angle);
							// A singular transform cannot be appended and is skipped, leaving the
							// gradient in untransformed bounds.
							if (brushTransform.IsInvertible)
							{
								brush.MultiplyTransform(brushTransform, MatrixOrder.Append);
							}

							return brush;
						}
						case GradientType.FromCenter:
						case GradientType.FromCorner:
						{
							PointF	center = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
							// Half the diagonal, so the ellipse reaches the corners: a 30 by 40
							// box gives a radius of 25.
							float radius = (float)System.Math.Sqrt(bounds.Width * bounds.Width + bounds.Height * bounds.Height)/2;
							// Guards the ellipse against a zero radius.
							if (radius <= 0) { radius = 1.0f; }
							System.Drawing.Drawing2D.GraphicsPath cgp = new System.Drawing.Drawing2D.GraphicsPath();
							cgp.AddEllipse(center.X - radius, center.Y - radius, 2*radius, 2*radius);
							// Any failure while building the radial brush yields null, so the
							// shape is simply not filled.
							try
							{
								PathGradientBrush brush = new PathGradientBrush(cgp);
								brush.CenterPoint = center;
								brush.CenterColor = fillStyle.GraphicsColor1;
								brush.SurroundColors = new Color[]{fillStyle.GraphicsColor2};
								// Unlike the linear and picture cases this appends the transform
								// without an invertibility check; a failure is caught below and
								// returns null.
								brush.MultiplyTransform(brushTransform, MatrixOrder.Append);
								return brush;
							}
							catch
							{
								return null;
							}
						}
					}
					// A gradient type not listed above falls out of the switch and ends in the
					// NotImplementedException.
					break;
				}
				case BackdropStyle.Picture:
				{
					TextureBrush brush = new TextureBrush(fillStyle.GraphicsPicture);
					switch (fillStyle.PictureAlignment)
					{
						case PicturePutStyle.Stretched:
						{
							brush.WrapMode = System.Drawing.Drawing2D.WrapMode.Clamp;
							// Scales the picture to the bounds: a 100 by 50 image in a 200 by 200
							// box is scaled by 2 and 4.
							System.Drawing.Drawing2D.Matrix scaling = new System.Drawing.Drawing2D.Matrix(
								bounds.Width/fillStyle.GraphicsPicture.Width, 
								0, 
								0, 
								bounds.Height/fillStyle.GraphicsPicture.Height, 
								0, 
								0);
							brush.MultiplyTransform(scaling, MatrixOrder.Append);
							break;
						}
						case PicturePutStyle.Tiled:
						{
							brush.WrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
							break;
						}
						default:
						{
							brush.WrapMode = System.Drawing.Drawing2D.WrapMode.Clamp;
							break;
						}
					}
					// The picture is mirrored about the box's horizontal centre line, then shifted
					// to the box, so the image reads upright when Y is inverted.
					if (fillStyle.IsInvertedY)
					{
						System.Drawing.Drawing2D.Matrix flipping = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, 2*bounds.Y+bounds.Height);
						brush.MultiplyTransform(flipping, MatrixOrder.Append);
						brush.TranslateTransform(bounds.Location.X, -bounds.Location.Y, MatrixOrder.Append);
					}
					else
					{
						// Moves the texture origin to the box corner so tiles and stretched images
						// start at the shape rather than at the surface origin.
						brush.TranslateTransform(bounds.Location.X, bounds.Location.Y, MatrixOrder.Append);
					}
					if (brushTransform.IsInvertible)
					{
						brush.MultiplyTransform(brushTransform, MatrixOrder.Append);
					}
					return brush;
				}
				default:
				{
					break;
				}
			}
			throw new System.NotImplementedException("PrepareBrush: this backdrop style is not supported!");
		}

		public virtual MeasureTextInfo MeasureText(string text, PointF anchorPoint, TextStyle textStyle)
		{
			var measureTextInfo = this.MeasureTextEx(text, anchorPoint, textStyle);
			return new MeasureTextInfo(measureTextInfo.TextBounds.GetBoundingRectangle(), measureTextInfo.TextRectangle);
		}

		protected Matrix transform = new System.Drawing.Drawing2D.Matrix();
	}

	/// <summary>
	/// This <see cref="IColorMapper"/> implementation return the style unchanged.
	/// Used as null object.
	/// </summary>
	internal class NullColorMapper : IColorMapper
	{
		private NullColorMapper()
		{
		}
		public static IColorMapper Instance
		{
			get { return instance; }
		}

		#region IColorMapper Members

		public Backdrop Translate(Backdrop originalBackdrop, bool preserveColor)
		{
			return originalBackdrop;
		}

		public Line Translate(Line originalLine, bool preserveColor)
		{
			return originalLine;
		}

		public TextStyle Translate(TextStyle ts, bool preserveColor)
		{
			return ts;
		}

		public void ResetMap()
		{
		}

		#endregion

		/// <summary>
		/// Single shared instance; the constructor is private so every caller gets this one object.
		/// </summary>
		private static NullColorMapper instance = new NullColorMapper();
	}
    
    /// <summary>
	/// Maps colors to black and white. Variant for Canvas.
	/// </summary>
	internal sealed class MonochromeColorMapper : IColorMapper
	{
		/// <summary>
		/// Maps colours to black and white. Line styles and hatch patterns are handed out in turn
		/// and remembered per input until ResetMap, so equal inputs keep the same look within one
		/// drawing.
		/// </summary>
		private const int INITIAL_HASHSIZE = 8;
		private static LineStyle[] bwLineStyles;
		
		private System.Collections.Hashtable hashedSolidLineStyles;
		private System.Collections.Hashtable hashedLineStyles;
		private System.Collections.Hashtable mapLineInfoToStyle;
		private int nextBwLineStyle;
		
		static MonochromeColorMapper()
		{
			// Order in which distinct line colours receive dash styles; after the fifth the
			// sequence starts over.
			bwLineStyles = new LineStyle[]
				{
					LineStyle.Solid, LineStyle.Dash, LineStyle.DashDot, LineStyle.Dot, LineStyle.DashDotDot, 
				};

			bwBackdrops = new System.Collections.ArrayList(32);
			// Hatch patterns handed out in this order; Cross appears twice, so two backdrops can
			// share it.
			HatchStyle[] bwBrushStyles = new HatchStyle[] {
   HatchStyle.LightDownwardDiagonal,HatchStyle.DiagonalCross,HatchStyle.HorizontalBrick,
	HatchStyle.DashedHorizontal,HatchStyle.Percent30,HatchStyle.DashedVertical,
	HatchStyle.SmallCheckerBoard,HatchStyle.ZigZag,HatchStyle.DiagonalBrick,
	HatchStyle.SmallGrid,HatchStyle.Percent60,HatchStyle.BackwardDiagonal,
	HatchStyle.Cross,HatchStyle.LargeCheckerBoard,HatchStyle.Horizontal,
	HatchStyle.ForwardDiagonal,HatchStyle.Cross,HatchStyle.Percent05,
	HatchStyle.DarkHorizontal,HatchStyle.LightUpwardDiagonal,HatchStyle.Divot,
	HatchStyle.WideDownwardDiagonal,HatchStyle.Percent10,HatchStyle.WideUpwardDiagonal,
	HatchStyle.LightVertical,HatchStyle.SmallConfetti,HatchStyle.LightHorizontal,
	HatchStyle.DarkDownwardDiagonal,HatchStyle.Plaid,HatchStyle.DashedDownwardDiagonal,
	HatchStyle.Percent50,HatchStyle.LargeConfetti,HatchStyle.Wave,	
	HatchStyle.Weave,HatchStyle.DashedUpwardDiagonal,HatchStyle.Percent20,
	HatchStyle.DarkUpwardDiagonal,HatchStyle.DottedGrid,HatchStyle.Percent40,
	HatchStyle.NarrowHorizontal,HatchStyle.DottedDiamond,HatchStyle.Shingle,
	HatchStyle.SolidDiamond
};
			foreach (HatchStyle hatch in bwBrushStyles)
			{
				bwBackdrops.Add(new Backdrop(hatch, Color.Black, Color.White));	
			}
		}
	
		/// <summary>
		/// Clears all remembered mappings and restarts both sequences; call it before drawing a new
		/// chart so assignments start from the first style again.
		/// </summary>
		public void ResetMap()
		{
			hashedSolidLineStyles = new System.Collections.Hashtable(INITIAL_HASHSIZE);
			hashedLineStyles = new System.Collections.Hashtable(INITIAL_HASHSIZE);
			nextBwLineStyle = 0;
			
			nextBwBackdrop = 0;
			hashedBackdrops = new System.Collections.Hashtable(INITIAL_HASHSIZE);
			mapLineInfoToStyle = new System.Collections.Hashtable(INITIAL_HASHSIZE);
		}

		private static Backdrop whiteBackdrop = new Backdrop(Color.White);
		private static System.Collections.ArrayList bwBackdrops;
		private int nextBwBackdrop;
		private System.Collections.Hashtable hashedBackdrops;

		/// <summary>
		/// Initializes a new instance of the <see cref="MonochromeColorMapper"/> class.
		/// </summary>
		public MonochromeColorMapper()
		{
			ResetMap();			
		}
		/// <summary>
		/// Transforms the specified <see cref="Backdrop"/> object to black and white variant.
		/// </summary>
		/// <param name="bk">Backdrop object to be transformed.</param>
		/// <returns>The transformed object.</returns>
		public Backdrop Translate(Backdrop bk, bool preserveColor)
		{
			Backdrop newBk = null;
			// Nothing to map: missing, invisible, fully transparent, or already black or
			// transparent solid fills pass through as they are.
			if (bk == null ||
				bk.Style == BackdropStyle.Invisible ||	
				bk.Alpha == 0 ||
				(bk.Style == BackdropStyle.Solid && 
					(bk.Color == Color.Black || bk.Color == Color.Transparent)))
			{
				newBk = bk;
			}
			else if (preserveColor)
			{
				// Keyed by the backdrop object itself, so equal look depends on Backdrop's
				// equality and hash code.
				if (!hashedBackdrops.Contains(bk))
				{
					hashedBackdrops.Add(bk, bwBackdrops[nextBwBackdrop++]);
					// Wraps round, so the 44th distinct backdrop reuses the first pattern.
					if (nextBwBackdrop >= bwBackdrops.Count)
					{
						nextBwBackdrop = 0;
					}
				}
				newBk = hashedBackdrops[bk] as Backdrop;
			}
			else
			{
				// Without colour preservation every other fill becomes plain white.
				newBk = whiteBackdrop;
			}
			return newBk;
		}

		/// <summary>
		/// Transforms the specified <see cref="Line"/> object to black and white variant.
		/// </summary>
		/// <param name="li">The Line object to be transformed.</param>
		/// <returns>The transformed object.</returns>
		public Line Translate(Line li, bool preserveColor)
		{
			Line newLi = null;
			// Ignore weight-zero lines here
			if (li == null ||	
				li.Style == LineStyle.None || 
				li.Weight == 0 ||
				li.Color == Color.Transparent ||
				li.Color == Color.White)
			{
				newLi = li;
			}
			else if (preserveColor)
			{
				// Have we seen samples of this Line.Style?  If not,
				// take the next B/W wrinkle...
				object k = getLineKey(li);
				if (!mapLineInfoToStyle.Contains(k))
				{
					mapLineInfoToStyle.Add(k, bwLineStyles[nextBwLineStyle++]);
					if (nextBwLineStyle >= bwLineStyles.Length)
					{
						nextBwLineStyle = 0;
					}
				}
				LineStyle ls = (LineStyle)mapLineInfoToStyle[k];
			
				// Ok, map the line color to Black, and line style to the B/W
				// wrinkle...
				if (!hashedLineStyles.Contains(li))
				{
					hashedLineStyles.Add(li, new Line(Color.Black,
						li.Weight,
						ls));
				}
				newLi = hashedLineStyles[li] as Line;
			}
			else
			{
				// Just map the line color to Black.
				if (!hashedSolidLineStyles.Contains(li.Weight))
				{
					hashedSolidLineStyles.Add(li.Weight, new Line(Color.Black, li.Weight));
				}
				newLi = hashedSolidLineStyles[li.Weight] as Line;
			}
			return newLi;
		}

		public TextStyle Translate(TextStyle ts, bool preserveColor)
		{
			// With colour preservation text keeps its colour; otherwise a copy is made black so
			// the shared style is not changed.
			if (preserveColor || 
				ts == null || 
				ts.Color == Color.Transparent)
			{
				return ts;
			}
			TextStyle newTs = ts.Clone() as TextStyle;
			newTs.Color = Color.Black;
			return newTs;			
		}
        /// <summary>
		/// Gets the lines hash key.
		/// </summary>
		/// <param name="line">The line.</param>
		/// <returns></returns>
		private object getLineKey(Line line)
		{
			// Style and colour joined into a string so equal pairs give equal keys.
			return line.Style.ToString() + "@" + line.Color.ToString();
		}
    }
}
