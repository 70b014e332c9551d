/*
 * Draws one side of a report item's border in the designer, with rounded corners, dash patterns
 * and two-tone 3D styles, and holds designer helpers for clipping, focus, colors, fonts and
 * keyboard input. RenderBorder picks the line endpoints, corner radii and clip polygon for a side,
 * CreateBorderPen and CalculatePenColors set up the pen, and DrawBorderSide draws the straight
 * segment and two 45-degree corner arcs. GetParentDesigner, GetParentClip, GetParentClipPath and
 * IsBound walk up the designer parents to find the area a glyph must be clipped to. The remaining
 * helpers are independent and hold no shared state.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.PageReportModel;
using BorderStyle = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums.BorderStyle;

namespace GrapeCity.QuaveRen.Design
{
	internal static partial class Utils
	{
		/// <summary>
		/// Returns the two corner radii, in display units, that touch one border side. Width holds
		/// the radius of the corner the side's arc starts at and Height the one it ends at, going
		/// clockwise around the shape: Left gives (BottomLeft, TopLeft) and Top gives (TopLeft,
		/// TopRight). Designers that are not IRoundedShapeDesigner get Size.Empty, so no arcs are
		/// drawn.
		/// </summary>
		private static Size GetRadiusesForBorder(ReportComponentDesigner.Border border, ReportComponentDesigner roundedShapeDesigner)
		{
			if (!(roundedShapeDesigner is IRoundedShapeDesigner designerInterface))
				return Size.Empty;

			// The designer's default rounding radius, in twips, is passed to GetCornerRounding for
			// every corner.
			float defaultRadius = roundedShapeDesigner.Evaluator.EvaluateAsLength(designerInterface.RoundingRadius.Default).ToTwips();

			Length borderCornerForWidth = null;
			Length borderCornerForHeight = null;

			switch (border)
			{
				case ReportComponentDesigner.Border.Left:
					borderCornerForWidth = GetCornerRounding(Corner.BottomLeft, defaultRadius, roundedShapeDesigner);
					borderCornerForHeight = GetCornerRounding(Corner.TopLeft, defaultRadius, roundedShapeDesigner);
					break;
				case ReportComponentDesigner.Border.Top:
					borderCornerForWidth = GetCornerRounding(Corner.TopLeft, defaultRadius, roundedShapeDesigner);
					borderCornerForHeight = GetCornerRounding(Corner.TopRight, defaultRadius, roundedShapeDesigner);
					break;
				case ReportComponentDesigner.Border.Right:
					borderCornerForWidth = GetCornerRounding(Corner.TopRight, defaultRadius, roundedShapeDesigner);
					borderCornerForHeight = GetCornerRounding(Corner.BottomRight, defaultRadius, roundedShapeDesigner);
					break;
				case ReportComponentDesigner.Border.Bottom:
					borderCornerForWidth = GetCornerRounding(Corner.BottomRight, defaultRadius, roundedShapeDesigner);
					borderCornerForHeight = GetCornerRounding(Corner.BottomLeft, defaultRadius, roundedShapeDesigner);
					break;
			}
			// Left and Right radii are converted with the width conversion and Top and Bottom
			// radii with the height conversion, so both corners of one side use the same axis.
			int width = border == ReportComponentDesigner.Border.Left || border == ReportComponentDesigner.Border.Right
				? roundedShapeDesigner.ConversionService.ToDisplayWidth(borderCornerForWidth)
				: roundedShapeDesigner.ConversionService.ToDisplayHeight(borderCornerForWidth);

			int height = border == ReportComponentDesigner.Border.Left || border == ReportComponentDesigner.Border.Right
				? roundedShapeDesigner.ConversionService.ToDisplayWidth(borderCornerForHeight)
				: roundedShapeDesigner.ConversionService.ToDisplayHeight(borderCornerForHeight);

			return new Size(width, height);
		}

		/// <summary>
		/// Paints one border side in up to three passes: the primary line, a half-width secondary
		/// line for two-tone styles, and a 1-pixel dark line for WindowInset. A side whose display
		/// width is 0 draws nothing. The alpha argument caps each pen color's alpha, so a faded
		/// glyph cannot become more opaque than the border color.
		/// </summary>
		private static void RenderBorder(Graphics graphics, ReportComponentDesigner designer, Rectangle clientRect, Rectangle displayRect,
			ReportComponentDesigner.Border border, int alpha)
		{
			var allData = new Data();

			int displayWidth = designer.BorderStyles.GetWidth(border);

			if (displayWidth == 0)
				return;

			Rectangle controlGlyphRect = designer.ControlGlyph.ControlBounds;
			allData.from = new Point();

			Point to = new Point();
			Point[] clip = null;

			// Width is the radius at the 'from' end of the side and Height the one at the 'to'
			// end.
			var bordwerRadiuses = GetRoundingsFromDesigner(designer, border);

			allData.fromRadius = bordwerRadiuses.Width;
			allData.toRadius = bordwerRadiuses.Height;

			int fromAngle = 0;
			PointsDerive arcPointsDerivativeMethod = null;
			PointsDerive sidePointsDerivativeMethod = null;

			// Even widths shift Bottom and Right lines by one pixel. A 4-pixel pen is centered
			// between pixels, and the shift keeps it on the same side of the edge as an odd-width
			// pen.
			int borderOffset = displayWidth % 2 == 0 ? 1 : 0;

			int coordinate;

			switch (border)
			{
				case ReportComponentDesigner.Border.Top:
					// Lines wider than one pixel span the whole client rectangle and are clipped
					// to a trapezoid. The trapezoid runs from the outer edge to the display
					// rectangle, and its inner corners are pulled in by half of each radius, so
					// adjacent sides meet on a diagonal. A 1-pixel line just follows the control
					// glyph bounds.
					if (displayWidth > 1)
					{
						allData.from = new Point(clientRect.Left, controlGlyphRect.Top);
						to = new Point(clientRect.Right, controlGlyphRect.Top);

						clip = new[]
						{
							new Point(clientRect.Left, clientRect.Top),
							new Point(clientRect.Right, clientRect.Top),
							new Point(
									Math.Min(clientRect.Right - (allData.toRadius / 2), displayRect.Right),
									Math.Max(clientRect.Top + (allData.toRadius / 2), displayRect.Top)),
							new Point(
									Math.Max(clientRect.Left + (allData.fromRadius / 2), displayRect.Left),
									Math.Max(clientRect.Top + (allData.fromRadius / 2), displayRect.Top))
						};
					}
					else
					{
						allData.from = new Point(controlGlyphRect.Left, controlGlyphRect.Top);
						to = new Point(controlGlyphRect.Right, controlGlyphRect.Top);
					}

					// Arc start angles follow GDI+ clockwise degrees with y pointing down: 225
					// sweeps the upper-left corner toward the top, and the 'to' arc then continues
					// from 270 to 315.
					fromAngle = 225;
					arcPointsDerivativeMethod = new PointsDerive(allData.TopArcPoints);
					sidePointsDerivativeMethod = new PointsDerive(allData.TopSidePoints);
					break;
				case ReportComponentDesigner.Border.Left:
					if (displayWidth > 1)
					{
						allData.from = new Point(controlGlyphRect.Left, clientRect.Top);
						to = new Point(controlGlyphRect.Left, clientRect.Bottom);

						clip = new[]
						{
							new Point(clientRect.Left, clientRect.Top),

							new Point(Math.Max(clientRect.Left + (allData.toRadius / 2), displayRect.Left),
									Math.Max(clientRect.Top + (allData.toRadius / 2), displayRect.Top)),
							new Point(
									Math.Max(clientRect.Left + (allData.fromRadius / 2), displayRect.Left),
									Math.Min(clientRect.Bottom - (allData.fromRadius / 2), displayRect.Bottom)),
							new Point(clientRect.Left, clientRect.Bottom),
						};
					}
					else
					{
						allData.from = new Point(controlGlyphRect.Left, controlGlyphRect.Top);
						to = new Point(controlGlyphRect.Left, controlGlyphRect.Bottom);
					}

					fromAngle = 135;
					arcPointsDerivativeMethod = new PointsDerive(allData.LeftArcPoints);
					sidePointsDerivativeMethod = new PointsDerive(allData.LeftSidePoints);
					break;
				case ReportComponentDesigner.Border.Bottom:
					coordinate = controlGlyphRect.Bottom + borderOffset;

					if (displayWidth > 1)
					{
						allData.from = new Point(clientRect.Left, coordinate);
						to = new Point(clientRect.Right, coordinate);

						clip = new[]
						{
							new Point(clientRect.Left, clientRect.Bottom),
							new Point(
									Math.Max(clientRect.Left + (allData.toRadius / 2), displayRect.Left),
									Math.Min(clientRect.Bottom - (allData.toRadius / 2), displayRect.Bottom)),
							new Point(
									Math.Min(clientRect.Right - (allData.fromRadius / 2), displayRect.Right),
									Math.Min(clientRect.Bottom - (allData.fromRadius / 2), displayRect.Bottom)),
							new Point(clientRect.Right, clientRect.Bottom),
						};
					}
					else
					{
						allData.from = new Point(controlGlyphRect.Left, coordinate);
						to = new Point(controlGlyphRect.Right, coordinate);
					}

					fromAngle = 45;
					arcPointsDerivativeMethod = new PointsDerive(allData.BottomArcPoints);
					sidePointsDerivativeMethod = new PointsDerive(allData.BottomSidePoints);
					break;
				case ReportComponentDesigner.Border.Right:
					coordinate = controlGlyphRect.Right + borderOffset;

					if (displayWidth > 1)
					{
						allData.from = new Point(coordinate, clientRect.Top);
						to = new Point(coordinate, clientRect.Bottom);

						clip = new[]
						{
							new Point(clientRect.Right, clientRect.Bottom),
							new Point(
									Math.Min(clientRect.Right - (allData.toRadius / 2), displayRect.Right),
									Math.Min(clientRect.Bottom - (allData.toRadius / 2), displayRect.Bottom)),
							new Point(
									Math.Min(clientRect.Right - (allData.fromRadius / 2), displayRect.Right),
									Math.Max(clientRect.Top + (allData.fromRadius / 2), displayRect.Top)),
							new Point(clientRect.Right, clientRect.Top),
						};
					}
					else
					{
						allData.from = new Point(coordinate, controlGlyphRect.Top);
						to = new Point(coordinate, controlGlyphRect.Bottom);
					}

					fromAngle = 315;
					arcPointsDerivativeMethod = new PointsDerive(allData.RightArcPoints);
					sidePointsDerivativeMethod = new PointsDerive(allData.RightSidePoints);
					break;
			}

			BorderStyle borderStyle = designer.BorderStyles.GetStyle(border);
			Color borderColor = designer.BorderStyles.GetColor(border);

			using (Pen pen = CreateBorderPen(borderStyle, borderColor, displayWidth))
			{
				Color startColor, endColor;
				CalculatePenColors(borderStyle, border, borderColor, out startColor, out endColor);

				Region oldClip = null;
				GraphicsPath path = null;

				// The clip polygon is applied only for widths above 2. The previous clip is saved
				// here and restored after the colored passes.
				if (displayWidth > 2 && clip != null)
				{
					oldClip = graphics.Clip;

					path = new GraphicsPath();
					path.AddPolygon(clip);
					graphics.SetClip(path, CombineMode.Intersect);
				}

				// Alpha is the smaller of the requested alpha and the color's own, keeping
				// transparent colors transparent.
				pen.Color = Color.FromArgb(Math.Min(alpha, startColor.A), startColor);

				DrawBorderSide(graphics, pen, allData.from, to, allData.fromRadius, allData.toRadius, fromAngle, arcPointsDerivativeMethod, sidePointsDerivativeMethod);

				// A second pass runs only when CalculatePenColors produced a secondary color,
				// which happens for Groove and Ridge. It draws a pen of half the width, centered a
				// quarter width outside the display rectangle.
				if (displayWidth > 1 && endColor != Color.Empty)
				{
					int width = displayWidth / 2;
					int width2 = width / 2;

					switch (border)
					{
						case ReportComponentDesigner.Border.Top:
							// Top and Left move out one extra pixel when (width + 2) % 4 is 0 or
							// 1. For width 6: half width 3, quarter 1, (6+2)%4 = 0, so the line
							// sits at displayRect.Top - 2. For width 4: (4+2)%4 = 2, so it stays
							// at Top - 1.
							if ((displayWidth + 2) % 4 <= 1)
								width2 += 1;

							allData.from.Y = to.Y = displayRect.Top - width2;
							break;
						case ReportComponentDesigner.Border.Left:
							if ((displayWidth + 2) % 4 <= 1)
								width2 += 1;

							allData.from.X = to.X = displayRect.Left - width2;
							break;
						case ReportComponentDesigner.Border.Bottom:
							allData.from.Y = to.Y = displayRect.Bottom + width2;
							break;
						case ReportComponentDesigner.Border.Right:
							allData.from.X = to.X = displayRect.Right + width2;
							break;
					}

					pen.Color = Color.FromArgb(Math.Min(alpha, endColor.A), endColor);
					pen.Width = width;

					DrawBorderSide(graphics, pen, allData.from, to, allData.fromRadius, allData.toRadius, fromAngle, arcPointsDerivativeMethod, sidePointsDerivativeMethod);
				}

				// The clip is restored before the WindowInset pass, so that line can be drawn on
				// the client edge outside the trapezoid.
				if (oldClip != null)
					graphics.Clip = oldClip;

				if (path != null)
					path.Dispose();

				// WindowInset adds a 1-pixel darker line along the outer client edge. The Right
				// and Bottom coordinates are Right - 1 and Bottom - 1 so the line stays inside the
				// rectangle.
				if (borderStyle == BorderStyle.WindowInset)
				{
					switch (border)
					{
						case ReportComponentDesigner.Border.Top:
							to.X = clientRect.Right - 1;
							allData.from.Y = to.Y = clientRect.Top;
							break;
						case ReportComponentDesigner.Border.Left:
							allData.from.X = to.X = clientRect.Left;
							to.Y = clientRect.Bottom - 1;
							break;
						case ReportComponentDesigner.Border.Bottom:
							to.X = clientRect.Right - 1;
							allData.from.Y = to.Y = clientRect.Bottom - 1;
							break;
						case ReportComponentDesigner.Border.Right:
							allData.from.X = to.X = clientRect.Right - 1;
							to.Y = clientRect.Bottom - 1;
							break;
					}

					Color darker = ControlPaint.Dark(borderColor, 0f);

					pen.Color = Color.FromArgb(Math.Min(alpha, darker.A), darker);
					pen.Width = 1;

					DrawBorderSide(graphics, pen, allData.from, to, allData.fromRadius, allData.toRadius, fromAngle, arcPointsDerivativeMethod, sidePointsDerivativeMethod);
				}
			}
		}

		/// <summary>
		/// Draws a straight side plus up to two 45-degree arcs. The delegates turn the same from/to
		/// pair into arc bounding-box origins and trimmed side endpoints. If no arc delegate was
		/// set, because the border value matched no case, nothing is drawn. A radius of 0 skips
		/// that arc.
		/// </summary>
		private static void DrawBorderSide(Graphics canvas, Pen pen, Point from, Point to, int fromRadius, int toRadius, int fromAngle,
			PointsDerive arcDeriveMethod, PointsDerive sideDeriveMethod)
		{
			if (arcDeriveMethod == null)
				return;

			Point arcStart;
			Point arcEnd;

			arcDeriveMethod(from, to, out arcStart, out arcEnd);

			Point sideStart;
			Point sideEnd;

			sideDeriveMethod(from, to, out sideStart, out sideEnd);

			canvas.DrawLine(pen, sideStart, sideEnd);

			if (fromRadius > 0)
			{
				// draw from arc
				GraphicsPath arcPath = new GraphicsPath();
				// The 'from' arc covers fromAngle to fromAngle + 45, the half of the corner next
				// to this side. The neighboring side draws the other half.
				arcPath.AddArc(arcStart.X, arcStart.Y, fromRadius, fromRadius, fromAngle, 45);
				canvas.DrawPath(pen, arcPath);
			}

			if (toRadius > 0)
			{
				// draw to arc
				GraphicsPath arcPath = new GraphicsPath();
				arcPath.AddArc(arcEnd.X, arcEnd.Y, toRadius, toRadius, fromAngle + 45, 45);
				canvas.DrawPath(pen, arcPath);
			}
		}

		/// <summary>
		/// Creates a pen of the given pixel width whose dash pattern matches the border style.
		/// Styles with no case here, such as Groove, Ridge, Inset and Outset, keep a solid pen and
		/// get their look from colors instead. The caller disposes the pen.
		/// </summary>
		private static Pen CreateBorderPen(BorderStyle style, Color color, int width)
		{
			var pen = new Pen(color, width);

			switch (style)
			{
				case BorderStyle.Dotted:
					pen.DashStyle = DashStyle.Dot;
					pen.DashCap = DashCap.Round;
					break;
				case BorderStyle.Dashed:
					pen.DashStyle = DashStyle.Dash;
					break;
				case BorderStyle.DashDot:
					pen.DashStyle = DashStyle.DashDot;
					break;
				case BorderStyle.DashDotDot:
					pen.DashStyle = DashStyle.DashDotDot;
					break;
				case BorderStyle.Double:
					// The compound array splits the pen into three equal bands and paints only the
					// outer two, giving a double line inside a single stroke.
					pen.CompoundArray = new[] { 0f, 0.33f, 0.67f, 1f };
					break;
				case BorderStyle.Solid:
					break;
			}

			return pen;
		}

		/// <summary>
		/// Picks the primary color and an optional secondary color for a style and side.
		/// Color.Empty as the secondary tells RenderBorder to skip the second pass. Groove darkens
		/// the primary on Top and Left and uses a second shade there. Ridge does the reverse on
		/// Bottom and Right, so the two styles mirror each other. Inset and WindowInset darken Top
		/// and Left only, and Outset darkens Bottom and Right only.
		/// </summary>
		private static void CalculatePenColors(BorderStyle style, ReportComponentDesigner.Border border, Color borderColor,
			out Color primaryColor, out Color secondaryColor)
		{
			primaryColor = borderColor;
			secondaryColor = Color.Empty;

			switch (style)
			{
				case BorderStyle.None:
					// A transparent primary means the None style produces an invisible stroke
					// rather than an early return.
					primaryColor = Color.Transparent;
					break;

				case BorderStyle.Groove:
					secondaryColor = ControlPaint.Dark(borderColor, 0.2f);
					if (border == ReportComponentDesigner.Border.Top || border == ReportComponentDesigner.Border.Left)
					{
						primaryColor = secondaryColor;
						secondaryColor = ControlPaint.Dark(borderColor, -0.1f);
					}
					break;

				case BorderStyle.Ridge:
					secondaryColor = ControlPaint.Dark(borderColor, 0.2f);
					if (border == ReportComponentDesigner.Border.Bottom || border == ReportComponentDesigner.Border.Right)
					{
						primaryColor = secondaryColor;
						secondaryColor = ControlPaint.Dark(borderColor, -0.1f);
					}
					break;

				case BorderStyle.Inset:
				case BorderStyle.WindowInset:
					if (border == ReportComponentDesigner.Border.Top || border == ReportComponentDesigner.Border.Left)
					{
						primaryColor = ControlPaint.Dark(borderColor, 0.2f);
					}
					break;

				case BorderStyle.Outset:
					if (border == ReportComponentDesigner.Border.Bottom || border == ReportComponentDesigner.Border.Right)
					{
						primaryColor = ControlPaint.Dark(borderColor, 0.2f);
					}
					break;
			}
		}

		/// <summary>
		/// Finds the designer of the glyph's parent. It first uses the designer's own Parent, then
		/// falls back to asking the component site's IDesignerHost for the designer of the report
		/// item's Parent. It returns null when the glyph has no designer, its component is not a
		/// ReportItem, or the found parent has no control glyph.
		/// </summary>
		public static ReportComponentDesigner GetParentDesigner(Glyph glyph)
		{
			ReportComponentDesigner parentDesigner = null;

			ReportItem component;

			if (glyph == null ||
				glyph.ComponentDesigner == null ||
				(component = glyph.Component as ReportItem) == null)
			{
				return null;
			}

			if ((parentDesigner = glyph.ComponentDesigner.Parent as ReportComponentDesigner) == null &&
				component.Site != null &&
				component.Parent != null)
			{
				if (component.Site.GetService(typeof(IDesignerHost)) is IDesignerHost host)
				{
					parentDesigner = host.GetDesigner(component.Parent) as ReportComponentDesigner;
				}
			}

			if (parentDesigner == null || parentDesigner.ControlGlyph == null)
				return null;

			return parentDesigner;
		}


		/// <summary>
		/// Starts from the parent's client rectangle and narrows it to the outer client rectangle
		/// of the designer that IsBound finds. The bindingDesigner argument is replaced by
		/// IsBound's out value before use.
		/// </summary>
		public static Rectangle GetParentClip(Glyph glyph, ReportComponentDesigner parentDesigner, ReportItemDesigner bindingDesigner)
		{
			Rectangle parentClip = GetClientRectangle(parentDesigner);

			if (IsBound(glyph, out bindingDesigner))
			{
				if (bindingDesigner != null)
				{
					// ignore protected container clip if it is only one selected
					if (bindingDesigner != glyph.ComponentDesigner || !IsItemProtected(glyph.ComponentDesigner as ReportComponentDesigner))
					{
						parentClip.Intersect(GetOuterClientRectangle(bindingDesigner));
					}
				}
			}

			return parentClip;
		}

		/// <summary>
		/// Produces exactly one of a clip path or a clip rectangle for drawing a glyph, or both
		/// null when no path exists and the rectangle is empty. When the direct parent yields no
		/// path, ancestors are tried in turn, each using its own control glyph's ClipBounds, until
		/// one yields a path. The last rectangle tried is kept as the rectangle fallback.
		/// </summary>
		public static void GetParentClipPath(ReportComponentDesigner parentDesigner, ReportItemDesigner bindingDesigner, Glyph glyph, Graphics graphics, out GraphicsPath clipPath, out Rectangle? clipRectangle)
		{
			Rectangle parentClip = parentDesigner == null ? new Rectangle() : GetParentClip(glyph, parentDesigner, bindingDesigner);
			GraphicsPath path = GetClipPathForDesigner(parentDesigner as ReportItemDesigner, graphics, parentClip);
			if (parentDesigner != null)
			{
				parentDesigner = parentDesigner.Parent;
				while (path == null && parentDesigner != null)
				{
					// if a parent item clips the glyph then use this clip to display UI correctly
					Glyph compGlyph = parentDesigner.ControlGlyph;
					if (compGlyph != null)
					{
						parentClip = compGlyph.ClipBounds;
						path = GetClipPathForDesigner(parentDesigner as ReportItemDesigner, graphics, parentClip);
					}
					parentDesigner = parentDesigner.Parent;
				}
			}

			if (path == null && parentClip.IsEmpty == false)
			{
				clipPath = null;
				clipRectangle = parentClip;
			}
			else
			{
				clipPath = path;
				clipRectangle = null;
			}
		}

		/// <summary>
		/// Walks up the designer parents until it finds a glyph whose behavior does not allow
		/// moving it. That glyph's designer is returned as the binding designer. The walk returns
		/// false when a glyph or behavior is missing or a parent is not a ReportItemDesigner.
		/// </summary>
		public static bool IsBound(Glyph glyph, out ReportItemDesigner bindingDesigner)
		{
			bindingDesigner = null;
			if (glyph == null || glyph.Behavior == null)
			{
				return false;
			}

			// When selection glyph is ReportItemDesigner return designer for UI correction
			if (!glyph.Behavior.CanMoveGlyph(glyph))
			{
				bindingDesigner = glyph.ComponentDesigner as ReportItemDesigner;
				return bindingDesigner != null;
			}

			// Return true only if designer is bound to some UI clipping element.
			ReportItemDesigner parentDesigner = glyph.ComponentDesigner == null ? null : glyph.ComponentDesigner.Parent as ReportItemDesigner;
			return parentDesigner != null && IsBound(parentDesigner.ControlGlyph, out bindingDesigner);
		}

		/// <summary>
		/// Known colors are returned unchanged. Any other color is rebuilt by passing "#" plus its
		/// Name to ColorTranslator.FromHtml.
		/// </summary>
		public static Color CheckKnownColors(Color selectedColor)
		{
			if (!selectedColor.IsKnownColor)
			{
				selectedColor = ColorTranslator.FromHtml("#" + selectedColor.Name);
			}

			return selectedColor;
		}

		public static Color DefaultTransparentColor => Color.FromArgb(0, 254, 0);

		public static Color DefaultDisabledBackgroundColor => Color.FromKnownColor(KnownColor.ControlLight);

		/// <summary>
		/// Returns true when a focused TextBoxEditor or TextEditor is hosted in a non-container
		/// ReportComponentDesigner whose glyph bounds contain the point. Child controls are
		/// searched recursively. The editor check applies only when the designer has exactly one
		/// child control. Controls that are not ReportComponentDesigner, or are containers, return
		/// false at once without their children being searched.
		/// </summary>
		public static bool ContainsFocusedEditor(Control control, Point point)
		{
			if (control == null || control.Controls.Count == 0)
				return false;

			if (!(control is ReportComponentDesigner cp) || cp.ControlGlyph == null)
				return false;

			if (control is IReportItemContainerDesigner)
				return false;

			if (control.Controls.Count == 1)
			{
				if (control.Controls[0] is TextBoxEditor || control.Controls[0] is TextEditor)
				{
					if (control.Controls[0].Focused)
					{
						if (cp.ControlGlyph.Bounds.Contains(point))
						{
							return true;
						}
					}
				}
			}

			foreach (Control child in control.Controls)
			{
				if (ContainsFocusedEditor(child, point))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Unlike HasFocusedControl, this checks only the control and its direct children, not
		/// deeper descendants.
		/// </summary>
		public static bool ContainsFocus(Control control)
		{
			if (control == null)
				return false;

			if (control.Focused)
			{
				return true;
			}

			foreach (Control child in control.Controls)
			{
				if (child.Focused)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Depth-first search that reports the first focused control found, checking the control
		/// itself before its children. On a miss focusedControl is null.
		/// </summary>
		public static bool HasFocusedControl(Control control, out Control focusedControl)
		{
			focusedControl = null;
			if (control == null)
				return false;

			if (control.Focused)
			{
				focusedControl = control;
				return true;
			}

			foreach (Control child in control.Controls)
			{
				if (HasFocusedControl(child, out focusedControl))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Parsed anew on each access, so callers get a separate empty expression instance.
		/// </summary>
		private static Enterprise.Data.Expressions.ExpressionInfo EmptyExpressionString => Enterprise.Data.Expressions.ExpressionInfo.Parse(string.Empty);

		/// <summary>
		/// Null, empty and "Inherit" map to Transparent, as does any string FromHtml rejects. HTML
		/// hex forms such as "#FF0000" and named colors such as "Red" parse normally.
		/// </summary>
		public static Color ColorFromString(string color)
		{
			if (string.IsNullOrEmpty(color) || color == "Inherit")
				return Color.Transparent;

			try
			{
				return ColorTranslator.FromHtml(color);
			}
			catch (Exception)
			{
				return Color.Transparent;
			}
		}

		/// <summary>
		/// Treats null, an empty expression and a quoted empty string literal as empty, comparing
		/// with whatever equality ExpressionInfo defines.
		/// </summary>
		public static bool IsEmptyExpression(Enterprise.Data.Expressions.ExpressionInfo expression)
		{
			return expression == null || expression == Enterprise.Data.Expressions.ExpressionInfo.FromString(string.Empty) ||
				expression == Enterprise.Data.Expressions.ExpressionInfo.FromString("\"\"");
		}

		/// <summary>
		/// Builds the display font from the designer's computed style, evaluating each font
		/// expression. Text decoration comes from the TextDecoration shadow property when present,
		/// otherwise from an empty expression, and is lower-cased. An empty family falls back to
		/// DefaultFontFamily. Sizes that fail to parse, are Length.Empty, or are under 1 point in
		/// magnitude fall back to DefaultFontHeight: "0.5pt" gives the default, and "10pt" gives
		/// 10. The size is then scaled by the conversion service.
		/// </summary>
		public static GrapeCity.QuaveRen.Drawing.FontInfo CreateFontFromComponentStyles(ReportComponentDesigner designer)
		{
			if (designer == null)
				throw new ArgumentNullException(nameof(designer));

			IFont font = designer.StyleDesigner.ComputedStyle.Font;

			string weight = designer.Evaluator.EvaluateAsString(font.FontWeight);
			string style = designer.Evaluator.EvaluateAsString(font.FontStyle);

			Enterprise.Data.Expressions.ExpressionInfo textDecoration;

			var shadowProp = designer.ShadowProperties["TextDecoration"];
			if (shadowProp != null)
			{
				textDecoration = shadowProp.GetComputedValue(designer.Component) as Enterprise.Data.Expressions.ExpressionInfo;
			}
			else
			{
				textDecoration = EmptyExpressionString;
			}

			string decoration = designer.Evaluator.EvaluateAsString(textDecoration).ToLowerInvariant();

			string name = "";
			if (font.FontFamily != null && font.FontFamily.Expression.Length > 0)
			{
				name = designer.Evaluator.EvaluateAsString(font.FontFamily);
			}

			if (string.IsNullOrEmpty(name))
			{
				name = DefaultFontFamily;
			}

			float size = 0f;
			if (font.FontSize != null && font.FontSize.Expression.Length > 0)
			{
				var value = new Length(designer.Evaluator.EvaluateAsString(font.FontSize));
				if (value.IsValid)
				{
					var empty = Length.Empty;
					if (!empty.Equals(value))
						size = value.ToPoints();
				}
			}

			if (Math.Abs(size) < 1.0f)
			{
				size = DefaultFontHeight;
			}

			return new GrapeCity.QuaveRen.Drawing.FontInfo(name, designer.ConversionService.ScaleFontSize(size), style, weight, decoration);
		}

		/// <summary>
		/// Numeric weights 600 and above count as bold, as do the listed names, so "500" and
		/// "medium" do not. Matching ignores case.
		/// </summary>
		public static bool IsBold(string weight)
		{
			if (string.IsNullOrEmpty(weight))
				return false;

			switch (weight.ToLower(CultureInfo.InvariantCulture))
			{
				case "heavy":
				case "900":
				case "800":
				case "700":
				case "600":
				case "extrabold":
				case "bolder":
				case "bold":
				case "semibold":
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Chooses the 32-bit or 64-bit variant by process bitness, since the Win32 INPUT structure
		/// layout differs between them.
		/// </summary>
		public static void ReSendInput(KeyEventArgs e)
		{
			if (NativeMethods.Is64BitProcess())
			{
				ReSendInput64(e);
			}
			else
			{
				ReSendInput32(e);
			}
		}

		/// <summary>
		/// Sends one keyboard event for the key code. Type 1 is the Win32 INPUT_KEYBOARD value, and
		/// zero flags make it a key press rather than a release. SendInput requires the structure
		/// size, which Marshal.SizeOf supplies.
		/// </summary>
		private static void ReSendInput32(KeyEventArgs e)
		{
			NativeMethods.INPUT input = new NativeMethods.INPUT();
			input.type = 1;
			input.ki.wScan = 0;
			input.ki.time = 0;
			input.ki.dwFlags = 0;
			input.ki.dwExtraInfo = 0;
			input.ki.wVk = (ushort)e.KeyCode;

			var result = NativeMethods.SendInput(1, ref input, Marshal.SizeOf(input));
		}
	}
}
