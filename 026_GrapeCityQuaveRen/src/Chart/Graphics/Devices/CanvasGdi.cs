using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace GrapeCity.QuaveRen.Chart.Graphics.Devices {

	///<summary>
	///The CanvasGdi class implements the logic for working with the Canvas via classic Win32 GDI
	///</summary>
	internal sealed class CanvasGdi : Canvas {

		///<summary> .Net Win32 GDI Graphics </summary>
		private System.Drawing.Graphics g;

		///<summary> Stack of previously used anti-aliasing modes </summary>
		private System.Collections.Stack aaStack = new System.Collections.Stack();

		///<summary>Constructs CanvasGdi instance with basic parameters</summary>
		///<param name="g">.Net Win32 GDI Graphics</param>
		public CanvasGdi(System.Drawing.Graphics g) {
			// The AAMode setter writes to this Graphics, so the field must be assigned before the
			// mode is set on the next line.
			this.g = g;
			// Starts with smoothing off and single-bit grid-fit text, so the canvas never inherits
			// the caller's rendering settings.
			AAMode = AntiAliasMode.None;
		}

		///<summary>Sets clip area</summary>
		///<param name="rect">Rectangle which defines select area. Otherwise if it's equal RectangleF.Empty, reset drawing area to the reference value</param>
		internal override void SetClip(RectangleF rect) {
			// An empty rectangle means "no clip", so passing RectangleF.Empty removes any clip
			// instead of clipping everything away.
			if (rect.Equals(RectangleF.Empty)) {
				g.ResetClip();
			}
			else {
				g.SetClip(rect);
			}
		}

		///<summary>Draws a polyline</summary>
		///<param name="pen">The brush for drawing</param>
		///<param name="polyline">Array of points in the form of which the polyline will be drawn</param>
		///<param name="isClosed">A sign about whether the few first and last points should be connected together</param>
		///<param name="isCentered">A sign about whether polyline will be correctly located within a rectangular area</param>
		public override void DrawPolyline(Pen pen, PointF[] polyline, bool isClosed, bool isCentered) {
			// A null pen draws nothing and records nothing in the drawing region.
			if (pen == null)
				return;
			if (isClosed) {
				g.DrawPolygon(pen, polyline);
				if (drawingRegion != null) {
					var gp = new GraphicsPath();
					using (gp) {
						gp.AddPolygon(polyline);
						drawingRegion.Union(gp);
					}
				}
			}
			else {
				//Here the restriction of GDI API are takeing to account.
				//And if the count of dividing polyline segments is more than 8191 then we transform polyline to path.
				if (polyline.Length <= 8125) {
					g.DrawLines(pen, polyline);
				}
				else {
					using (GraphicsPath path = new GraphicsPath()) {
						path.AddLines(polyline);
						g.DrawPath(pen, path);
					}
				}
				// Open polylines have no area, so each segment is recorded as a 4-unit-wide band,
				// 2 units on each side. For a segment from (0,0) to (10,0) the normal is (0,1) and
				// the band is (0,-2), (0,2), (10,2), (10,-2).
				if (drawingRegion != null) {
					var gp = new GraphicsPath();
					for (int i = 1; i < polyline.Length; i++) {
						var p1 = polyline[i - 1];
						var p2 = polyline[i];
						var dx = p2.X - p1.X;
						var dy = p2.Y - p1.Y;
						// Two equal consecutive points give n = 0 and no direction, so they add
						// no band.
						var n = (float)Math.Sqrt(dx * dx + dy * dy);
						if (n == 0)
							continue;
						var nx = -dy / n;
						var ny = dx / n;
						var p = new PointF[4];
						p[0].X = p1.X - 2f * nx;
						p[0].Y = p1.Y - 2f * ny;
						p[1].X = p1.X + 2f * nx;
						p[1].Y = p1.Y + 2f * ny;
						p[2].X = p2.X + 2f * nx;
						p[2].Y = p2.Y + 2f * ny;
						p[3].X = p2.X - 2f * nx;
						p[3].Y = p2.Y - 2f * ny;
						gp.AddPolygon(p);
					}
					// One union for all segment bands, rather than one per segment.
					drawingRegion.Union(gp);
				}
			}
		}

		///<summary>Draws a polygon</summary>
		///<param name="pen">The brush for drawing</param>
		///<param name="polygon">Polygon points array</param>
		public override void DrawPolygon(Pen pen, PointF[] polygon) {
			g.DrawPolygon(pen, polygon);
			if (drawingRegion != null) {
				var gp = new GraphicsPath();
				using (gp) {
					gp.AddPolygon(polygon);
					drawingRegion.Union(gp);
				}
			}
		}

		///<summary>Fills a polygon</summary>
		///<param name="brush">The brush for filling</param>
		///<param name="polygon">Polygon points array</param>
		public override void FillPolygon(Brush brush, PointF[] polygon) {
			g.FillPolygon(brush, polygon);
			if (drawingRegion != null) {
				var gp = new GraphicsPath();
				using (gp) {
					gp.AddPolygon(polygon);
					drawingRegion.Union(gp);
				}
			}
		}

		///<summary>Draws a GraphicsPath</summary>
		///<param name="pen">The brush for drawing</param>
		///<param name="path">GraphicsPath-array</param>
		public override void DrawPath(Pen pen, GraphicsPath path) {
			g.DrawPath(pen, path);
			if (drawingRegion != null) drawingRegion.Union(path);
		}

		///<summary>Fills a GraphicsPath</summary>
		///<param name="brush">The brush for filling</param>
		///<param name="path">GraphicsPath-array</param>
		public override void FillPath(Brush brush, GraphicsPath path) {
			g.FillPath(brush, path);
			if (drawingRegion != null) drawingRegion.Union(path);
		}

		///<summary>Changes an anti-aliasing measurement mode and save the previous mode</summary>
		///<param name="mode">An anti-aliasing mode</param>
		public override void PushAAMode(AntiAliasMode mode) {
			// Every push needs a matching PopAAMode; popping an empty stack throws
			// InvalidOperationException.
			aaStack.Push(AAMode);
			AAMode = mode;
		}

		///<summary>Returns an anti-aliasing measurement mode, which was earlier installed by method PushAAMode</summary>
		public override void PopAAMode() {
			AAMode = (AntiAliasMode)aaStack.Pop();
		}

		///<summary> An anti-aliasing measurement mode getter/setter </summary>
		private AntiAliasMode AAMode {
			get { return aaMode; }

			set {
				aaMode = value;
				// Each mode sets geometry smoothing and text hinting independently, so Graphics
				// affects only shapes and Text affects only strings.
				switch (value) {
					case AntiAliasMode.None:
						g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
						g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
						break;
					case AntiAliasMode.Graphics:
						g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
						g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
						break;
					case AntiAliasMode.Text:
						g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
						g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
						break;
					case AntiAliasMode.Both:
						g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
						g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
						break;
				}
			}
		}
		private AntiAliasMode aaMode;

		///<summary> Returns information about the size, aperture and orientation of the rectangular area text string, if it is displayed on the device, using the specified parameters </summary>
		///<param name="text">String view text</param>
		///<param name="anchorPoint">A reference point of the text. The position of the text aligned relative to the top left corner of the rectangle</param>
		///<param name="textStyle">A set of text rendering</param>
		///<returns>Size, aperture and orientation of the rectangular area of text</returns>
		public override MeasureTextInfoEx MeasureTextEx(string text, PointF anchorPoint, TextStyle textStyle) {
			return TextHelper.MeasureTextEx(text, anchorPoint, textStyle, g);
		}

		///<summary>Draws the text via specific device taking into account text style</summary>
		///<param name="text">Text</param>
		///<param name="style">Text style</param>
		///<param name="anchorPoint">Text anchor point</param>
		public override void DrawText(string text, TextStyle style, PointF anchorPoint) {
			if (text == null || text.Length == 0)
				return;
			// The current transform is saved so a rotation made for this string does not carry
			// over to later drawing.
			Matrix oldMx = g.Transform;
			if (style.Angle != 0) {
				// The rotation replaces the whole transform and does not compose with it, so any
				// transform set before the call is ignored while this text is drawn.
				Matrix m = new Matrix();
				m.RotateAt(style.Angle, anchorPoint);
				g.Transform = m;
			}
			// Measurement runs after the rotation is applied, so r is in unrotated coordinates
			// around the anchor.
			var r = TextHelper.MeasureText(text, anchorPoint, style, g);
			using (Brush brush = new SolidBrush(style.Color)) {
				StringFormat stringFormat = TextHelper.GetStringFormat(style);
				g.DrawString(text, style.Font, brush, r, stringFormat);
			}
			if (drawingRegion != null) {
				var gp = new GraphicsPath();
				gp.AddRectangle(r);
				// The rectangle is mapped through the rotation so the recorded region covers the
				// text as it appears on screen.
				gp.Transform(g.Transform);
				drawingRegion.Union(gp);
			}
			g.Transform = oldMx;
		}

		/// <summary>
		/// Recording starts from an empty region; every draw call that follows unions its area into
		/// it until RegisteredDrawEnd.
		/// </summary>
		internal override void RegisteredDrawStart() {
			drawingRegion = new Region();
			drawingRegion.MakeEmpty();
		}

		/// <summary>
		/// With no recording in progress the outputs are a null region and RectangleF.Empty.
		/// </summary>
		internal override void RegisteredDrawEnd(out Region region, out RectangleF bounds) {
			region = null;
			bounds = RectangleF.Empty;
			if (drawingRegion != null) {
				// The caller gets a clone, and the original is disposed, so recording stops until
				// RegisteredDrawStart is called again.
				region = drawingRegion.Clone();
				bounds = drawingRegion.GetBounds(g);
				drawingRegion.Dispose();
				drawingRegion = null;
			}
		}

		/// <summary>
		/// Null when nothing is being recorded; every draw method checks this before adding to the
		/// region.
		/// </summary>
		private Region drawingRegion;
	}
}
