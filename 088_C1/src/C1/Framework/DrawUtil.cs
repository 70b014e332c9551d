/*
 * Builds GraphicsPath shapes for rounded and bordered rectangles, and paints a short highlight bar
 * and a fill in the nearest ancestor's background color. CreatePath and CreateBorderPath trace
 * their corners through CreatePathCore, which sizes each corner arc with CalcBar.
 * CreateRoundedRect draws its arcs directly from the radii.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// Provides some utility methods for shape drawing.
	/// </summary>
	internal class DrawUtil
	{
		/// <summary>
		/// Creates path by the corners.
		/// </summary>
		public static GraphicsPath CreatePath(Corners corners, bool rightToLeft, Rectangle bounds)
		{
			var path = new GraphicsPath();

			if (!corners.IsEmpty)
			{
				CreatePathCore(corners, rightToLeft, path, bounds, Thickness.Empty);
			}
			else
			{
				path.AddRectangle(bounds);
			}

			return path;
		}

		public static GraphicsPath CreateBorderPath(Corners corners, bool rightToLeft, Rectangle bounds, Thickness border)
		{
			var path = new GraphicsPath();

			// The path holds an outer and an inner figure, so under the default Alternate fill
			// mode a fill paints only the ring between them. The inner figure is added only when
			// the border leaves a positive area.
			if (corners.IsEmpty)
			{
				path.AddRectangle(bounds);
				bounds = border.Deflate(bounds);
				if (bounds.Width > 0 && bounds.Height > 0)
					path.AddRectangle(bounds);
			}
			else
			{
				CreatePathCore(corners, rightToLeft, path, bounds, Thickness.Empty);
				bounds = border.Deflate(bounds);
				if (bounds.Width > 0 && bounds.Height > 0)
				{
					path.CloseFigure();
					CreatePathCore(corners, rightToLeft, path, bounds, border);
				}
			}

			return path;
		}

		static void CreatePathCore(Corners corners, bool rightToLeft, GraphicsPath path, Rectangle bounds, Thickness border)
		{
			if (rightToLeft)
				corners = corners.SwapLeftRight();
			// Any non-empty border becomes one pixel on every side, so each corner of the inner
			// figure is sized from the radius minus one.
			border = !border.IsEmpty ? 1 : 0;

			var rectLeftTop = CalcBar(bounds, corners.LeftTop - border.Left, corners.LeftTop - border.Top);
			var rectRightTop = CalcBar(bounds, corners.RightTop - border.Right, corners.RightTop - border.Top);
			var rectLeftBottom = CalcBar(bounds, corners.LeftBottom - border.Left, corners.LeftBottom - border.Bottom);
			var rectRightBottom = CalcBar(bounds, corners.RightBottom - border.Right, corners.RightBottom - border.Bottom);

			// CalcBar keeps the top-left of the bounds, so the right and bottom corner boxes are
			// moved here to touch the right and bottom edges.
			rectRightTop.X = bounds.Right - rectRightTop.Width;
			rectRightBottom.X = bounds.Right - rectRightBottom.Width;
			rectLeftBottom.Y = bounds.Bottom - rectLeftBottom.Height;
			rectRightBottom.Y = bounds.Bottom - rectRightBottom.Height;

			// left top
			path.AddLine(rectLeftTop.X + rectLeftTop.Width / 2, rectLeftTop.Y, rectRightTop.X + rectRightTop.Width / 2, rectRightTop.Y);
			// right top
			if (rectRightTop.Width > 1 && rectRightTop.Height > 0)
				path.AddArc(rectRightTop.X, rectRightTop.Y, rectRightTop.Width - 1, rectRightTop.Height, 270, 90);

			// Edges join the midpoints of neighbouring corner boxes. An arc is added only when its
			// box is big enough, so a zero radius leaves a square corner, and the right-side arcs
			// are one pixel narrower so they end at Right minus one.
			path.AddLine(rectRightTop.Right, rectRightTop.Y + rectRightTop.Height / 2, rectRightBottom.Right, rectRightBottom.Bottom - rectRightBottom.Height / 2);
			// right bottom
			if (rectRightBottom.Width > 1 && rectRightBottom.Height > 1)
				path.AddArc(rectRightBottom.X, rectRightBottom.Y, rectRightBottom.Width - 1, rectRightBottom.Height - 1, 0, 90);

			path.AddLine(rectRightBottom.Right - rectRightBottom.Width / 2, rectRightBottom.Bottom, rectLeftBottom.X + rectLeftBottom.Width / 2, rectLeftBottom.Bottom);
			// left bottom
			if (rectLeftBottom.Width > 0 && rectLeftBottom.Height > 1)
				path.AddArc(rectLeftBottom.X, rectLeftBottom.Y, rectLeftBottom.Width, rectLeftBottom.Height - 1, 90, 90);

			path.AddLine(rectLeftBottom.X, rectLeftBottom.Bottom - rectLeftBottom.Height / 2, rectLeftTop.X, rectLeftTop.Y + rectLeftTop.Height / 2);
			// left top
			if (rectLeftTop.Width > 0 && rectLeftTop.Height > 0)
				path.AddArc(rectLeftTop.X, rectLeftTop.Y, rectLeftTop.Width, rectLeftTop.Height, 180, 90);
		}

		static Rectangle CalcBar(Rectangle bounds, int width, int height)
		{
			// A radius r asks for a 2r box, capped at half the bounds and floored at zero: bounds
			// of 100x20 with r = 15 give min(50, 30) = 30 by min(10, 30) = 10.
			bounds.Width = Math.Max(0, Math.Min(bounds.Width / 2, 2 * width));
			bounds.Height = Math.Max(0, Math.Min(bounds.Height / 2, 2 * height));

			return bounds;
		}

		/// <summary>
		/// Creates rounded rectangle path by the corners.
		/// </summary>
		public static GraphicsPath CreateRoundedRect(Rectangle bounds, Corners corners)
		{
			// Each radius r becomes a 2r arc at its corner, and consecutive arcs are joined by
			// straight lines. A zero radius still adds a 1x1 arc, so that corner keeps a point in
			// the figure.
			var path = new GraphicsPath();

			if (corners.IsEmpty)
			{
				path.AddRectangle(bounds);
				path.CloseFigure();
				return path;
			}

			// left top
			if (corners.LeftTop > 0)
				path.AddArc(bounds.X, bounds.Y, corners.LeftTop * 2, corners.LeftTop * 2, 180, 90);
			else
				path.AddArc(bounds.X, bounds.Y, 1, 1, 180, 90);

			// right top
			if (corners.RightTop > 0)
				path.AddArc(bounds.Right - corners.RightTop * 2, bounds.Y, corners.RightTop * 2, corners.RightTop * 2, 270, 90);
			else
				path.AddArc(bounds.Right - corners.RightTop * 2, bounds.Y, 1, 1, 270, 90);

			// right bottom
			if (corners.RightBottom > 0)
				path.AddArc(bounds.Right - corners.RightBottom * 2, bounds.Bottom - corners.RightBottom * 2, corners.RightBottom * 2, corners.RightBottom * 2, 0, 90);
			else
				path.AddArc(bounds.Right - corners.RightBottom * 2, bounds.Bottom - corners.RightBottom * 2, 1, 1, 0, 90);

			// left bottom
			if (corners.LeftBottom > 0)
				path.AddArc(bounds.X, bounds.Bottom - corners.LeftBottom * 2, corners.LeftBottom * 2, corners.LeftBottom * 2, 90, 90);
			else
				path.AddArc(bounds.X, bounds.Bottom - corners.LeftBottom * 2, 1, 1, 90, 90);

			path.CloseFigure();
			return path;
		}

		/// <summary>
		/// Draws the highlight selector.
		/// </summary>
		public static void DrawHighlightSelector(Rectangle bounds, Graphics g, Brush selectorBrush, bool rightToLeft, bool isHotPressed)
		{
			// The bar is three pixels wide on the leading edge and inset from top and bottom by a
			// quarter of its height, or a third when hot-pressed: a height of 24 gives a 12-pixel
			// bar, or 8 when pressed.
			int selectorWidth = 3;
			int x = rightToLeft ? bounds.Right - selectorWidth : bounds.X;
			int indent = isHotPressed ? bounds.Height / 3 : bounds.Height / 4;
			int y = bounds.Y + indent;
			int height = bounds.Height - indent * 2;
			var indicatorRect = new Rectangle(x, y, selectorWidth, height);
			// A radius of 1 rounds the bar's ends, and the previous smoothing mode is restored
			// after the fill.
			using (var path = DrawUtil.CreatePath(1, false, indicatorRect))
			{
				var smoothing = g.SmoothingMode;
				g.SmoothingMode = SmoothingMode.HighQuality;
				g.FillPath(selectorBrush, path);
				g.SmoothingMode = smoothing;
			}
		}

		public static void DrawParentBackground(Control control, Graphics graphics)
		{
			Control parent = control.Parent;

			// Skips ancestors whose BackColor is empty or transparent and stops at the first one
			// with a usable color.
			while ((parent != null) && (parent.BackColor.IsEmpty || (parent.BackColor == Color.Transparent)))
				parent = parent.Parent;

			if (parent == null || !control.IsHandleCreated)
				return;

			C1.Util.Win.Win32.RECT rect = new C1.Util.Win.Win32.RECT(0, 0, 0, 0);
			// Only the size from GetWindowRect is used, giving a rectangle at the origin. The clip
			// is reset so the whole area is filled, and then restored.
			if (C1.Util.Win.Win32.GetWindowRect(control.Handle, ref rect))
			{
				Region oldClip = graphics.Clip;
				graphics.ResetClip();
				Rectangle rectClip = new Rectangle(0, 0, rect.right - rect.left, rect.bottom - rect.top);
				using (SolidBrush brush = new SolidBrush(parent.BackColor))
					graphics.FillRectangle(brush, rectClip);
				graphics.Clip = oldClip;
			}
		}
	} // end of DrawUtil
}
