/*
 * Paints each side of a report item's border on the design surface, with rounded corners, dash and
 * double styles and two-tone shading, and supplies helpers for parent clipping, focus lookup,
 * color parsing and font creation. RenderBorder picks the side's end points and clip polygon,
 * builds the pen with CreateBorderPen, picks colors with CalculatePenColors, and then calls
 * DrawBorderSide up to three times: the main stroke, a narrower secondary-color stroke, and a
 * one-pixel dark line for WindowInset. GetParentClipPath climbs the designer parent chain until
 * some ancestor yields a clip path, and otherwise falls back to a clip rectangle. The helpers
 * share no state, and RenderBorder puts back the Graphics clip it changes before its last stroke.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportComponentDesigner;
using BorderStyle = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums.BorderStyle;


namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// Contains a utilities class for designer.
	/// </summary>
	internal static partial class Utils
	{
		/// <summary>
		/// Returns the side's start-corner rounding as Width and its end-corner rounding as Height,
		/// in display units. The corners run clockwise, so Top goes TopLeft to TopRight and Left
		/// goes BottomLeft to TopLeft. Designers that are not IRoundedShapeDesigner get Size.Empty.
		/// </summary>
		private static Size GetRadiusesForBorder(ReportComponentDesigner.Border border, ReportComponentDesigner roundedShapeDesigner)
		{
			if (!(roundedShapeDesigner is IRoundedShapeDesigner designer))
				return Size.Empty;

			// The default rounding radius, evaluated to twips, is handed to GetCornerRounding with
			// each corner.
			var r = roundedShapeDesigner.Evaluator.EvaluateAsLength(designer.RoundingRadius.Default).ToTwips();

			Length from = null;
			Length to = null;
			switch (border)
			{
				case ReportComponentDesigner.Border.Left:
					from = GetCornerRounding(Corner.BottomLeft, r, roundedShapeDesigner);
					to = GetCornerRounding(Corner.TopLeft, r, roundedShapeDesigner);
					break;
				case ReportComponentDesigner.Border.Top:
					from = GetCornerRounding(Corner.TopLeft, r, roundedShapeDesigner);
					to = GetCornerRounding(Corner.TopRight, r, roundedShapeDesigner);
					break;
				case ReportComponentDesigner.Border.Right:
					from = GetCornerRounding(Corner.TopRight, r, roundedShapeDesigner);
					to = GetCornerRounding(Corner.BottomRight, r, roundedShapeDesigner);
					break;
				case ReportComponentDesigner.Border.Bottom:
					from = GetCornerRounding(Corner.BottomRight, r, roundedShapeDesigner);
					to = GetCornerRounding(Corner.BottomLeft, r, roundedShapeDesigner);
					break;
			}

			// Left and Right sides convert their radii with ToDisplayWidth, and Top and Bottom
			// with ToDisplayHeight.
			var fromRadius = (border == ReportComponentDesigner.Border.Left || border == ReportComponentDesigner.Border.Right)
				? roundedShapeDesigner.ConversionService.ToDisplayWidth(from)
				: roundedShapeDesigner.ConversionService.ToDisplayHeight(from);

			var toRadius = (border == ReportComponentDesigner.Border.Left || border == ReportComponentDesigner.Border.Right)
				? roundedShapeDesigner.ConversionService.ToDisplayWidth(to)
				: roundedShapeDesigner.ConversionService.ToDisplayHeight(to);

			return new Size(fromRadius, toRadius);
		}

		/// <summary>
		/// Draws one side of the designer's border. alpha is an upper limit on every pen color's
		/// alpha, through Math.Min, so it can fade a border but never make a translucent color more
		/// opaque.
		/// </summary>
		private static void RenderBorder(
			Graphics graphics,
			ReportComponentDesigner designer,
			Rectangle clientRect,
			Rectangle displayRect,
			ReportComponentDesigner.Border border,
			int alpha)
		{
			var args = new BorderDrawState();

			var width = designer.BorderStyles.GetWidth(border);

			// Do not draw border, if it's width is 0.
			if (width == 0)
				return;

			// Even widths move the Bottom and Right lines outward by one pixel. Width 4 puts the
			// Bottom line at controlBounds.Bottom + 1, while width 3 leaves it at
			// controlBounds.Bottom.
			const int EvenWidthOffset = 1;
			var controlBounds = designer.ControlGlyph.ControlBounds;

			args.from = new Point();
			var to = new Point();
			Point[] pathPoints = null;

			// Width carries the rounding at the side's start point and Height the rounding at its
			// end point.
			var roundings = GetRoundingsFromDesigner(designer, border);
			args.fromRadius = roundings.Width;
			args.toRadius = roundings.Height;

			int fromAngle = 0;
			PointsDerive arcDeriveMethod = null;
			PointsDerive sideDeriveMethod = null;

			int offset = (width % 2 == 0) ? EvenWidthOffset : 0;
			int correctionLengthTo;

			switch (border)
			{
				case ReportComponentDesigner.Border.Top:
					// When wider than one pixel, the line spans the client rectangle, and
					// pathPoints becomes a four-point polygon: the client edge's two corners plus
					// two inner points, each pulled in by half of a radius but never past
					// displayRect. With clientRect.Left 10, fromRadius 8 and displayRect.Left 12,
					// the inner x is Max(14, 12) = 14.
					if (width > 1)
					{
						args.from = new Point(clientRect.Left, controlBounds.Top);
						to = new Point(clientRect.Right, controlBounds.Top);
						pathPoints = new[]
						{
							new Point(clientRect.Left, clientRect.Top),
							new Point(clientRect.Right, clientRect.Top),
							new Point(Math.Min(clientRect.Right - args.toRadius / 2, displayRect.Right), Math.Max(clientRect.Top + args.toRadius / 2, displayRect.Top)),
							new Point(Math.Max(clientRect.Left + args.fromRadius / 2, displayRect.Left), Math.Max(clientRect.Top + args.fromRadius / 2, displayRect.Top)),
						};
					}
					else
					{
						// A one-pixel side runs exactly between the control-bounds corners and
						// gets no clip polygon.
						args.from = new Point(controlBounds.Left, controlBounds.Top);
						to = new Point(controlBounds.Right, controlBounds.Top);
					}

					// DrawBorderSide sweeps the start arc from fromAngle and the end arc from
					// fromAngle + 45, 45 degrees each. For Top that is 225–270 and 270–315, the
					// upper halves of the two top corners. The delegates turn from/to into arc
					// origins and straight-segment end points.
					fromAngle = 225;
					arcDeriveMethod = new PointsDerive(args.ShiftEndX);
					sideDeriveMethod = new PointsDerive(args.ShiftBothXByHalfRadii);
					break;
				case ReportComponentDesigner.Border.Left:
					if (width > 1)
					{
						args.from = new Point(controlBounds.Left, clientRect.Top);
						to = new Point(controlBounds.Left, clientRect.Bottom);
						pathPoints = new[]
						{
							new Point(clientRect.Left, clientRect.Top),
							new Point(Math.Max(clientRect.Left + args.toRadius / 2, displayRect.Left), Math.Max(clientRect.Top + args.toRadius / 2, displayRect.Top)),
							new Point(Math.Max(clientRect.Left + args.fromRadius / 2, displayRect.Left), Math.Min(clientRect.Bottom - args.fromRadius / 2, displayRect.Bottom)),
							new Point(clientRect.Left, clientRect.Bottom),
						};
					}
					else
					{
						args.from = new Point(controlBounds.Left, controlBounds.Top);
						to = new Point(controlBounds.Left, controlBounds.Bottom);
					}

					fromAngle = 135;
					// Left uses 135, so it draws 135–180 and 180–225, and shares the top-left
					// corner's quarter circle with Top's 225–270.
					arcDeriveMethod = new PointsDerive(args.SwapAndShiftStartY);
					sideDeriveMethod = new PointsDerive(args.ShiftBothYByHalfRadii);
					break;
				case ReportComponentDesigner.Border.Bottom:
					// Bottom and Right place their line at the control bound plus the even-width
					// offset.
					correctionLengthTo = controlBounds.Bottom + offset;
					if (width > 1)
					{
						args.from = new Point(clientRect.Left, correctionLengthTo);
						to = new Point(clientRect.Right, correctionLengthTo);
						pathPoints = new[]
						{
							new Point(clientRect.Left, clientRect.Bottom),
							new Point(Math.Max(clientRect.Left + args.toRadius / 2, displayRect.Left), Math.Min(clientRect.Bottom - args.toRadius / 2, displayRect.Bottom)),
							new Point(Math.Min(clientRect.Right - args.fromRadius / 2, displayRect.Right), Math.Min(clientRect.Bottom - args.fromRadius / 2, displayRect.Bottom)),
							new Point(clientRect.Right, clientRect.Bottom),
						};
					}
					else
					{
						args.from = new Point(controlBounds.Left, correctionLengthTo);
						to = new Point(controlBounds.Right, correctionLengthTo);
					}

					fromAngle = 45;
					arcDeriveMethod = new PointsDerive(args.ShiftCrossDiagonal);
					sideDeriveMethod = new PointsDerive(args.ShiftBothXByOppositeHalfRadii);
					break;
				case ReportComponentDesigner.Border.Right:
					correctionLengthTo = controlBounds.Right + offset;
					if (width > 1)
					{
						args.from = new Point(correctionLengthTo, clientRect.Top);
						to = new Point(correctionLengthTo, clientRect.Bottom);
						pathPoints = new[]
						{
							new Point(clientRect.Right, clientRect.Bottom),
							new Point(Math.Min(clientRect.Right - args.toRadius / 2, displayRect.Right), Math.Min(clientRect.Bottom - args.toRadius / 2, displayRect.Bottom)),
							new Point(Math.Min(clientRect.Right - args.fromRadius / 2, displayRect.Right), Math.Max(clientRect.Top + args.fromRadius / 2, displayRect.Top)),
							new Point(clientRect.Right, clientRect.Top),
						};
					}
					else
					{
						args.from = new Point(correctionLengthTo, controlBounds.Top);
						to = new Point(correctionLengthTo, controlBounds.Bottom);
					}

					fromAngle = 315;
					arcDeriveMethod = new PointsDerive(args.ShiftStartFromAnchorAndEndDiagonal);
					sideDeriveMethod = new PointsDerive(args.ShiftBothYByOppositeHalfRadii);
					break;
			}

			BorderStyle style = designer.BorderStyles.GetStyle(border);
			var borderColor = designer.BorderStyles.GetColor(border);
			using (var pen = CreateBorderPen(style, borderColor, width))
			{
				Color color;
				Color backgroundColor;
				// secondaryColor stays Color.Empty except for Groove and Ridge, and that decides
				// below whether the second stroke is drawn.
				CalculatePenColors(style, border, borderColor, out color, out backgroundColor);

				Region clipRegion = null;
				GraphicsPath clipPath = null;
				// Only borders wider than two pixels with a polygon are clipped. The current clip
				// is saved first so it can be restored, and the polygon is intersected with it, so
				// nothing is drawn outside the earlier clip.
				if (width > 2 && pathPoints != null)
				{
					clipRegion = graphics.Clip;
					clipPath = new GraphicsPath();
					clipPath.AddPolygon(pathPoints);
					graphics.SetClip(clipPath, CombineMode.Intersect);
				}

				pen.Color = Color.FromArgb(Math.Min(alpha, color.A), color);
				// First pass draws the full-width stroke in the primary color.
				DrawBorderSide(graphics, pen, args.from, to, args.fromRadius, args.toRadius, fromAngle, arcDeriveMethod, sideDeriveMethod);
				// Second pass for Groove or Ridge draws a half-width stroke in the secondary color
				// along the inner half of the border.
				if (width > 1 && backgroundColor != Color.Empty)
				{
					int widthMin = width / 2;
					// widthMinSquare is roughly a quarter of the width. For Top and Left it is
					// bumped by one when (width + 2) % 4 <= 1. Width 6 gives widthMin 3 and
					// widthMinSquare 1, bumped to 2, so the line sits at displayRect.Top - 2.
					// Width 4 gives 6 % 4 = 2, so there is no bump.
					int widthMinSquare = widthMin / 2;

					switch (border)
					{
						case ReportComponentDesigner.Border.Top:
							if ((width + 2) % 4 <= 1)
								widthMinSquare++;
							args.from.Y = to.Y = displayRect.Top - widthMinSquare;
							break;

						case ReportComponentDesigner.Border.Left:
							if ((width + 2) % 4 <= 1)
								widthMinSquare++;
							args.from.X = to.X = displayRect.Left - widthMinSquare;
							break;

						case ReportComponentDesigner.Border.Bottom:
							// Bottom and Right add the quarter width outward from displayRect with
							// no adjustment.
							args.from.Y = to.Y = displayRect.Bottom + widthMinSquare;
							break;

						case ReportComponentDesigner.Border.Right:
							args.from.X = to.X = displayRect.Right + widthMinSquare;
							break;
					}

					pen.Color = Color.FromArgb(Math.Min(alpha, backgroundColor.A), backgroundColor);
					pen.Width = widthMin;
					DrawBorderSide(graphics, pen, args.from, to, args.fromRadius, args.toRadius, fromAngle, arcDeriveMethod, sideDeriveMethod);
				}

				// The clip is restored before the WindowInset line so that this line is not
				// trimmed by the side's polygon. The path is disposed after the strokes that used
				// it.
				if (clipRegion != null)
					graphics.Clip = clipRegion;
				if (clipPath != null)
					clipPath.Dispose();

				// WindowInset adds a one-pixel line in a darker shade of the border color along
				// the client rectangle's edge. The Right and Bottom coordinates subtract 1 because
				// Rectangle.Right and Bottom lie one past the last pixel.
				if (style == BorderStyle.WindowInset)
				{
					switch (border)
					{
						case ReportComponentDesigner.Border.Top:
							to.X = clientRect.Right - 1;
							args.from.Y = to.Y = clientRect.Top;
							break;

						case ReportComponentDesigner.Border.Left:
							args.from.X = to.X = clientRect.Left;
							to.Y = clientRect.Bottom - 1;
							break;

						case ReportComponentDesigner.Border.Bottom:
							to.X = clientRect.Right - 1;
							args.from.Y = to.Y = clientRect.Bottom - 1;
							break;

						case ReportComponentDesigner.Border.Right:
							args.from.X = to.X = clientRect.Right - 1;
							to.Y = clientRect.Bottom - 1;
							break;
					}

					var darkColor = ControlPaint.Dark(borderColor, 0);
					pen.Color = Color.FromArgb(Math.Min(alpha, darkColor.A), darkColor);
					pen.Width = 1;
					DrawBorderSide(graphics, pen, args.from, to, args.fromRadius, args.toRadius, fromAngle, arcDeriveMethod, sideDeriveMethod);
				}
			}
		}

		/// <summary>
		/// Draws a straight segment and then up to two 45-degree arcs. Each radius is used as the
		/// width and height of its arc's bounding square. A zero radius skips that arc, and a null
		/// arcDerive, left when the border matched none of the four sides, draws nothing.
		/// </summary>
		private static void DrawBorderSide(
			Graphics canvas,
			Pen pen,
			Point from,
			Point to,
			int fromRadius,
			int toRadius,
			int fromAngle,
			PointsDerive arcDerive,
			PointsDerive sideDerive)
		{
			if (arcDerive == null)
				return;

			// The derive delegates work on copies of from and to, so the caller's points are not
			// changed here.
			arcDerive(from, to, out var arcFrom, out var arcTo);
			sideDerive(from, to, out var sideFrom, out var sideTo);
			canvas.DrawLine(pen, sideFrom, sideTo);

			if (fromRadius > 0)
			{
				var path = new GraphicsPath();
				path.AddArc(arcFrom.X, arcFrom.Y, fromRadius, fromRadius, fromAngle, 45);
				canvas.DrawPath(pen, path);
			}

			if (toRadius > 0)
			{
				var path = new GraphicsPath();
				path.AddArc(arcTo.X, arcTo.Y, toRadius, toRadius, fromAngle + 45, 45);
				canvas.DrawPath(pen, path);
			}
		}

		/// <summary>
		/// Builds a pen of the given width, and the caller owns and disposes it. Styles without a
		/// case, such as solid, groove or inset, keep the default solid pen.
		/// </summary>
		private static Pen CreateBorderPen(BorderStyle style, Color color, int width)
		{
			var pen = new Pen(color, width);
			switch (style)
			{
				case BorderStyle.Dotted:
					pen.DashStyle = DashStyle.Dot;
					pen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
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
					// CompoundArray splits the stroke into the outer and inner thirds with an
					// empty middle third, which gives two parallel lines.
					pen.CompoundArray = new float[] { 0f, .33f, .67f, 1f };
					break;
			}

			return pen;
		}

		/// <summary>
		/// Chooses the main and secondary colors for a side. None makes the main color transparent.
		/// Inset and WindowInset darken Top and Left, and Outset darkens Bottom and Right. Groove
		/// and Ridge set a secondary color and swap the two shades on opposite sides, so the
		/// shading mirrors between Top/Left and Bottom/Right.
		/// </summary>
		private static void CalculatePenColors(
			BorderStyle style,
			ReportComponentDesigner.Border border,
			Color borderColor,
			out Color primaryColor,
			out Color secondaryColor)
		{
			primaryColor = borderColor;
			secondaryColor = Color.Empty;
			switch (style)
			{
				case BorderStyle.None:
					primaryColor = Color.Transparent;
					break;

				case BorderStyle.Groove:
					secondaryColor = ControlPaint.Dark(borderColor, .2f);
					if (border == ReportComponentDesigner.Border.Top || border == ReportComponentDesigner.Border.Left)
					{
						primaryColor = secondaryColor;
						secondaryColor = ControlPaint.Dark(borderColor, -.1f);
					}

					break;

				case BorderStyle.Ridge:
					secondaryColor = ControlPaint.Dark(borderColor, .2f);
					if (border == ReportComponentDesigner.Border.Bottom || border == ReportComponentDesigner.Border.Right)
					{
						primaryColor = secondaryColor;
						secondaryColor = ControlPaint.Dark(borderColor, -.1f);
					}

					break;

				case BorderStyle.Inset:
				case BorderStyle.WindowInset:
					if (border == ReportComponentDesigner.Border.Top || border == ReportComponentDesigner.Border.Left)
						primaryColor = ControlPaint.Dark(borderColor, .2f);
					break;

				case BorderStyle.Outset:
					if (border == ReportComponentDesigner.Border.Bottom || border == ReportComponentDesigner.Border.Right)
						primaryColor = ControlPaint.Dark(borderColor, .2f);
					break;
			}
		}

		/// <summary>
		/// Returns designer for item that contains current item.
		/// </summary>
		/// <param name="glyph">
		/// Current glyph.
		/// </param>
		/// <returns>
		///	Designer.
		/// </returns>
		public static ReportComponentDesigner GetParentDesigner(Glyph glyph)
		{
			// When the component designer's Parent is not a ReportComponentDesigner, the designer
			// of the report item's Parent is looked up through the site's IDesignerHost. A parent
			// without a ControlGlyph counts as no parent.
			ReportComponentDesigner parentDesigner = null;
			if (glyph == null || glyph.ComponentDesigner == null || !(glyph.Component is ReportItem reportItem))
				return null;

			if ((parentDesigner = glyph.ComponentDesigner.Parent as ReportComponentDesigner) == null && reportItem.Site != null && reportItem.Parent != null)
			{
				if (reportItem.Site.GetService(typeof(IDesignerHost)) is IDesignerHost host)
					parentDesigner = host.GetDesigner(reportItem.Parent) as ReportComponentDesigner;
			}

			if (parentDesigner == null || parentDesigner.ControlGlyph == null)
				return null;

			return parentDesigner;
		}

		/// <summary>
		/// Starts from the parent's client rectangle and, when the glyph is bound, intersects it
		/// with the binding designer's outer client rectangle. The incoming bindingDesigner
		/// argument is replaced by IsBound's output. The intersection is skipped when the glyph's
		/// own designer is the binding one and its item is protected.
		/// </summary>
		public static Rectangle GetParentClip(Glyph glyph, ReportComponentDesigner parentDesigner, ReportItemDesigner bindingDesigner)
		{
			Rectangle rect = GetClientRectangle(parentDesigner);
			if (IsBound(glyph, out bindingDesigner) && bindingDesigner != null)
			{
				if (!(bindingDesigner == glyph.ComponentDesigner && IsItemProtected(glyph.ComponentDesigner as ReportComponentDesigner)))
					rect.Intersect(GetOuterClientRectangle(bindingDesigner));
			}

			return rect;
		}

		public static void GetParentClipPath(
			ReportComponentDesigner parentDesigner,
			ReportItemDesigner bindingDesigner,
			Glyph glyph,
			Graphics graphics,
			out GraphicsPath clipPath,
			out Rectangle? clipRectangle)
		{
			// With no parent designer, the rectangle starts empty.
			var rect = parentDesigner != null ? GetParentClip(glyph, parentDesigner, bindingDesigner) : Rectangle.Empty;
			clipPath = GetClipPathForDesigner(parentDesigner as ReportItemDesigner, graphics, rect);

			parentDesigner = parentDesigner?.Parent;
			// Walks up the ancestors, using each one's glyph ClipBounds as the rectangle, until
			// one of them yields a clip path.
			while ((clipPath == null) && (parentDesigner != null))
			{
				var parentGlyph = parentDesigner.ControlGlyph;
				if (parentGlyph != null)
				{
					rect = parentGlyph.ClipBounds;
					clipPath = GetClipPathForDesigner(parentDesigner as ReportItemDesigner, graphics, rect);
				}
				parentDesigner = parentDesigner.Parent;
			}

			// At most one output is set. If no path was found, the last rectangle tried, possibly
			// an ancestor's ClipBounds, is returned instead, and if that is empty too, both
			// outputs are null.
			if (clipPath == null && !rect.IsEmpty)
			{
				clipPath = null;
				clipRectangle = rect;
			}
			else
			{
				clipRectangle = null;
			}
		}

		/// <summary>
		/// A glyph is bound when its behavior refuses to move it, and its own designer is then the
		/// binding designer. Otherwise the check recurses into the parent designer's glyph. It ends
		/// false when a glyph or its behavior is missing, or when a parent is not a
		/// ReportItemDesigner.
		/// </summary>
		public static bool IsBound(Glyph glyph, out ReportItemDesigner bindingDesigner)
		{
			bindingDesigner = null;

			if (glyph == null || glyph.Behavior == null)
				return false;

			if (!glyph.Behavior.CanMoveGlyph(glyph))
			{
				bindingDesigner = glyph.ComponentDesigner as ReportItemDesigner;
				return bindingDesigner != null;
			}

			var reportItemDesigner = glyph.ComponentDesigner?.Parent as ReportItemDesigner;
			return reportItemDesigner != null && IsBound(reportItemDesigner.ControlGlyph, out bindingDesigner);
		}

		/// <summary>
		/// Method checks if the color has standard color name, and returns corrected balue.
		/// </summary>
		/// <param name="selectedColor">
		/// Color to check.
		/// </param>
		/// <returns>
		/// Returns corrected color.
		/// </returns>
		public static Color CheckKnownColors(Color selectedColor)
		{
			// Colors that are not known colors are rebuilt by ColorTranslator.FromHtml from "#"
			// plus their Name. Known colors come back unchanged.
			if (selectedColor.IsKnownColor == false)
			{
				selectedColor = ColorTranslator.FromHtml("#" + selectedColor.Name);
			}

			return selectedColor;
		}

		/// <summary>
		/// Tests if control has focused editors(modal windows excluded).
		/// </summary>
		/// <param name="control">
		/// Control to get focus from.
		/// </param>
		/// <param name="point">
		/// Point to check if it is placed outside of the focused editor.
		/// </param>
		/// <returns>
		/// True if one of the controls in the control's tree has focus.
		/// </returns>
		public static bool ContainsFocusedEditor(Control control, Point point)
		{
			// Only ReportComponentDesigner controls with a glyph and child controls are examined.
			// Item containers return false at once, without searching their children.
			if (control == null || control.Controls.Count == 0)
				return false;

			var designer = control as ReportComponentDesigner;
			if (designer == null || designer.ControlGlyph == null)
				return false;
			
			if (control is IReportItemContainerDesigner)
				return false;

			// A hit needs a single child that is a TextBoxEditor or TextEditor, has focus, and the
			// point inside the designer glyph's bounds. Otherwise every child is searched
			// recursively.
			if (control.Controls.Count == 1 && (control.Controls[0] is TextBoxEditor || control.Controls[0] is TextEditor))
				if (control.Controls[0].Focused && designer.ControlGlyph.Bounds.Contains(point))
					return true;

			foreach (Control child in control.Controls)
			{
				if (ContainsFocusedEditor(child, point))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Tests if one of the controls in the designer's tree has focus.
		/// </summary>
		/// <param name="control">
		/// Control to get focus from.
		/// </param>
		/// <returns>
		/// True if one of the controls has focus.
		/// </returns>
		public static bool ContainsFocus(Control control)
		{
			// Unlike HasFocusedControl, this looks only at the control and its direct children,
			// not at deeper descendants.
			if (control == null)
				return false;

			if (control.Focused)
				return true;

			foreach (Control child in control.Controls)
			{
				if (child.Focused)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Depth-first search of the whole tree that returns the first focused control found. A
		/// failed recursive call resets focusedControl to null, so it is null whenever the result
		/// is false.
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
					return true;
			}

			return false;
		}

		/// <summary>
		/// Each access parses a new empty string-typed expression.
		/// </summary>
		private static ExpressionInfo EmptyExpressionString
		{
			get { return ExpressionInfo.Parse(string.Empty, ExpressionResultType.String); }
		}

		#region Color
		/// <summary>
		/// The three-argument FromArgb takes red, green and blue with alpha 255, so this color is
		/// opaque.
		/// </summary>
		public static Color DefaultTransparentColor => Color.FromArgb(0, 254, 0);

		public static Color DefaultDisabledBackgroundColor => Color.FromKnownColor(KnownColor.ControlLight);

		/// <summary>
		/// Null, empty, "Inherit" and any string ColorTranslator.FromHtml cannot parse all give
		/// Color.Transparent instead of an exception.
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
		#endregion

		/// <summary>
		/// Creates <see cref="FontInfo"/> object with font properties specified in designer's style object.
		/// </summary>
		/// <param name="designer">An instance of <see cref="ReportComponentDesigner"/>.</param>
		/// <returns>An instance of <see cref="FontInfo"/> corresponding to the font settings specified in style.</returns>
		public static FontInfo CreateFontFromComponentStyles(ReportComponentDesigner designer)
		{
			// Throws ArgumentNullException for a null designer.
			if (designer == null)
				throw new ArgumentNullException(nameof(designer));

			IFont styleFont = designer.StyleDesigner.ComputedStyle.Font;

			string fontWeight = designer.Evaluator.EvaluateAsString(styleFont.FontWeight);
			string fontStyle = designer.Evaluator.EvaluateAsString(styleFont.FontStyle);
			
			// Text decoration comes from the "TextDecoration" shadow property when one exists, and
			// otherwise from an empty expression. It is lower-cased after evaluation.
			PropertyDescriptor textDecDescriptor = designer.ShadowProperties["TextDecoration"];
			ExpressionInfo textDecoration = textDecDescriptor != null
				? textDecDescriptor.GetComputedValue(designer.Component) as ExpressionInfo
				: EmptyExpressionString;
			string fontDecoration = designer.Evaluator.EvaluateAsString(textDecoration).ToLowerInvariant();
			
			string fontName = "";

			// An absent or empty font-family expression, or one that evaluates to an empty string,
			// falls back to DefaultFontFamily.
			if (styleFont.FontFamily != null && styleFont.FontFamily.Expression.Length > 0)
			{
				fontName = designer.Evaluator.EvaluateAsString(styleFont.FontFamily);
			}

			if (string.IsNullOrEmpty(fontName))
			{
				fontName = DefaultFontFamily;
			}

			float fontSize = 0;
			// The size expression is evaluated, parsed as a Length and converted to points.
			// Invalid or empty lengths leave the size at 0.
			if (styleFont.FontSize != null && styleFont.FontSize.Expression.Length > 0)
			{
				var length = new Length(designer.Evaluator.EvaluateAsString(styleFont.FontSize));
				if (length.IsValid && !Length.Empty.Equals(length))
				{
					fontSize = length.ToPoints();
				}
			}

			// Any size whose absolute value is below 1 point, including the 0 left above, becomes
			// DefaultFontHeight. "10pt" stays 10, while "0.5pt" is replaced.
			if (Math.Abs(fontSize) < 1)
			{
				fontSize = DefaultFontHeight;
			}

			// The point size is scaled through the designer's ConversionService before the
			// FontInfo is built.
			FontInfo baseFont = new FontInfo(fontName, designer.ConversionService.ScaleFontSize(fontSize), fontStyle, fontWeight, fontDecoration);
			return baseFont;
		}
	}
}
