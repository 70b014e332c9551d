/*
 * Provides the base for component renderers along with static GDI+ helpers they share. Subclasses
 * implement Draw for a target rectangle, using the lazily defaulted Theme and the public State
 * field that callers set. The helpers paint flat and 3D borders, bevels, solid fills and two-stage
 * gradients. The 3D border is built from FillRectangle, so opaque colors there go through the
 * device's nearest-color mapping. In the border and bevel helpers a thickness of zero draws
 * nothing, and a negative thickness takes a separate branch.
 */
using System.Drawing;using System.Drawing.Drawing2D;using System.Windows.Forms;using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders{
internal abstract class ComponentRender
{
	private Theme _theme;
	/// <summary>
	/// Set by the first getter call or by any setter call. Once it is true the getter returns
	/// _theme as is, so assigning null keeps null rather than reloading Theme.Default.
	/// </summary>
	private bool _isThemeInitialized;
	public ComponentState State;

	public Theme Theme
	{
		get
		{
			if (_theme == null && !_isThemeInitialized)
			{
				_theme = Theme.Default;
				_isThemeInitialized = true;
			}
			return _theme;
		}
		set
		{
			_theme = value;
			_isThemeInitialized = true;
		}
	}

	/// <summary>
	/// A rectangle is drawable only when both sides are positive, so empty or inverted rectangles
	/// fail.
	/// </summary>
	public static bool IsValidBounds(Rectangle bounds)
	{
		return bounds.Width > 0 && bounds.Height > 0;
	}

	public abstract void Draw(Graphics graphics, Rectangle bounds);

	public static void DrawBorder3D(Graphics graphics, Color lightColor, Color shadeColor, Rectangle rectangle)
	{
		DrawBorder3D(graphics, lightColor, shadeColor, rectangle, 1);
	}

	public static void DrawBorder(Graphics graphics, Color color, Rectangle rectangle)
	{
		DrawBorder(graphics, color, rectangle, 1);
	}

	/// <summary>
	/// Fills four strips of thickness pixels: light along the top and left first, then shade along
	/// the bottom and right. The shade strips are drawn last, so they cover the top-right and
	/// bottom-left corners. Example: a 10x10 rectangle at (0,0) with thickness 2 gets light strips
	/// at y 0..2 and x 0..2, and shade strips at y 8..10 and x 8..10.
	/// </summary>
	public static void DrawBorder3D(Graphics graphics, Color lightColor, Color shadeColor, Rectangle rectangle, int thickness)
	{
		if (thickness == 0)
		{
			return;
		}
		if (thickness < 0)
		{
			int left = rectangle.Left;
			int top = rectangle.Top;
			int right = rectangle.Right;
			int bottom = rectangle.Bottom;
			FillRectangle(graphics, lightColor, Rectangle.FromLTRB(left - thickness, top - thickness, right + thickness, top));
			FillRectangle(graphics, lightColor, Rectangle.FromLTRB(left - thickness, top - thickness, left, bottom + thickness));
			FillRectangle(graphics, shadeColor, Rectangle.FromLTRB(left, bottom, right + thickness, bottom + thickness));
			FillRectangle(graphics, shadeColor, Rectangle.FromLTRB(right, top, right + thickness, bottom + thickness));
		}
		else
		{
			int left = rectangle.Left;
			int top = rectangle.Top;
			int right = rectangle.Right;
			int bottom = rectangle.Bottom;
			FillRectangle(graphics, lightColor, Rectangle.FromLTRB(left, top, right, top + thickness));
			FillRectangle(graphics, lightColor, Rectangle.FromLTRB(left, top, left + thickness, bottom));
			FillRectangle(graphics, shadeColor, Rectangle.FromLTRB(left, bottom - thickness, right, bottom));
			FillRectangle(graphics, shadeColor, Rectangle.FromLTRB(right - thickness, top, right, bottom));
		}
	}

	/// <summary>
	/// Draws nested one-pixel rectangles, one per unit of thickness, all with a single pen.
	/// </summary>
	public static void DrawBorder(Graphics graphics, Color color, Rectangle rectangle, int thickness)
	{
		if (thickness == 0)
		{
			return;
		}
		using Pen pen = new Pen(color);
		if (thickness < 0)
		{
			// Since DrawRectangle covers Width+1 pixels, ring 0 lies one pixel outside the
			// rectangle, and each further ring grows by one pixel per side. A thickness of -2
			// therefore draws rings 1 and 2 pixels outside.
			for (int i = 0; i > thickness; i--)
			{
				Rectangle rect = new Rectangle(rectangle.X - 1 + i, rectangle.Y - 1 + i, rectangle.Width + 1 - (i + i), rectangle.Height + 1 - (i + i));
				if (rect.Width <= 0)
				{
					rect.Width = 1;
				}
				if (rect.Height <= 0)
				{
					rect.Height = 1;
				}
				graphics.DrawRectangle(pen, rect);
			}
			return;
		}
		// Inward rings stop after thickness rings or once they reach the middle. Example: a 10x6
		// rectangle with thickness 5 stops after j=3 because 6/2+1 is 4. Ring 3 would have height
		// -1, so its height is clamped to 1.
		for (int j = 0; j < thickness && j < rectangle.Height / 2 + 1 && j < rectangle.Width / 2 + 1; j++)
		{
			Rectangle rect2 = new Rectangle(rectangle.X + j, rectangle.Y + j, rectangle.Width - 1 - (j + j), rectangle.Height - 1 - (j + j));
			if (rect2.Width <= 0)
			{
				rect2.Width = 1;
			}
			if (rect2.Height <= 0)
			{
				rect2.Height = 1;
			}
			graphics.DrawRectangle(pen, rect2);
		}
	}

	/// <summary>
	/// Fills two six-point polygons: light over the top and left bevels and shade over the bottom
	/// and right, meeting on the corner diagonals.
	/// </summary>
	public static void DrawBevel(Graphics graphics, Color lightColor, Color shadeColor, Rectangle rectangle, int thickness)
	{
		if (thickness == 0)
		{
			return;
		}
		int num = 0;
		// Thickness is capped at half the width, then at half the height. num keeps the leftover
		// pixel of an odd side and pulls the inner right and bottom edges in by it. Example: width
		// 7 with thickness 5 gives thickness 3 and num 1.
		if (thickness > rectangle.Width >> 1)
		{
			thickness = rectangle.Width >> 1;
			num = rectangle.Width - (thickness << 1);
		}
		if (thickness > rectangle.Height >> 1)
		{
			thickness = rectangle.Height >> 1;
			num = rectangle.Height - (thickness << 1);
		}
		int left = rectangle.Left;
		int top = rectangle.Top;
		int right = rectangle.Right;
		int bottom = rectangle.Bottom;
		int x = left + thickness;
		int y = top + thickness;
		int x2 = right - thickness - num;
		int y2 = bottom - thickness - num;
		Point[] points;
		Point[] points2;
		// With a negative thickness the inner corners x,y,x2,y2 lie outside the rectangle, so the
		// polygons use the rectangle's corners as their inner edge.
		if (thickness < 0)
		{
			points = new Point[6]
			{
				new Point(x, y),
				new Point(x, y2),
				new Point(left, bottom),
				new Point(left, top),
				new Point(right, top),
				new Point(x2, y)
			};
			points2 = new Point[6]
			{
				new Point(x, y2),
				new Point(x2, y2),
				new Point(x2, y),
				new Point(right, top),
				new Point(right, bottom),
				new Point(left, bottom)
			};
		}
		else
		{
			points = new Point[6]
			{
				new Point(left, top),
				new Point(left, bottom),
				new Point(x, y2),
				new Point(x, y),
				new Point(x2, y),
				new Point(right, top)
			};
			points2 = new Point[6]
			{
				new Point(left, bottom),
				new Point(right, bottom),
				new Point(right, top),
				new Point(x2, y),
				new Point(x2, y2),
				new Point(x, y2)
			};
		}
		using (Brush brush = new SolidBrush(lightColor))
		{
			graphics.FillPolygon(brush, points);
		}
		using Brush brush2 = new SolidBrush(shadeColor);
		graphics.FillPolygon(brush2, points2);
	}

	public static void DrawRectangle(Graphics graphics, Color color, Rectangle rectangle)
	{
		using Pen pen = new Pen(color);
		graphics.DrawRectangle(pen, rectangle);
	}

	public static void FillRectangle(Graphics graphics, Color color, Rectangle rectangle)
	{
		// Opaque colors are replaced by the nearest color the device can show; translucent colors
		// are used unchanged.
		if (color.A == byte.MaxValue)
		{
			color = graphics.GetNearestColor(color);
		}
		using Brush brush = new SolidBrush(color);
		graphics.FillRectangle(brush, rectangle);
	}

	/// <summary>
	/// Along x for Horizontal, or along y for any other mode, paints begin-to-middle over the first
	/// band, middle-to-end over the last band, and middleColor in between.
	/// </summary>
	public static void FillWithDoubleGradient(Graphics g, Rectangle bounds, Color beginColor, Color middleColor, Color endColor, int firstGradientWidth, int secondGradientWidth, LinearGradientMode mode, bool flipHorizontal)
	{
		if (bounds.Width == 0 || bounds.Height == 0)
		{
			return;
		}
		Rectangle rect = bounds;
		Rectangle rect2 = bounds;
		bool flag = true;
		if (mode == LinearGradientMode.Horizontal)
		{
			// The color swap happens only in horizontal mode.
			if (flipHorizontal)
			{
				Color color = endColor;
				endColor = beginColor;
				beginColor = color;
			}
			rect2.Width = firstGradientWidth;
			rect.Width = secondGradientWidth + 1;
			rect.X = bounds.Right - rect.Width;
			// Example: width 100 with bands of 20 and 30 passes, since 100 > 50. The second band
			// starts at x 69 with width 31.
			flag = bounds.Width > firstGradientWidth + secondGradientWidth;
		}
		else
		{
			rect2.Height = firstGradientWidth;
			rect.Height = secondGradientWidth + 1;
			rect.Y = bounds.Bottom - rect.Height;
			flag = bounds.Height > firstGradientWidth + secondGradientWidth;
		}
		// If the bands would meet or overlap, a single begin-to-end gradient fills everything
		// instead.
		if (!flag)
		{
			using Brush brush2 = new LinearGradientBrush(bounds, beginColor, endColor, mode);
			g.FillRectangle(brush2, bounds);
			return;
		}
		FillRectangle(g, middleColor, bounds);
		using (Brush brush2 = new LinearGradientBrush(rect2, beginColor, middleColor, mode))
		{
			g.FillRectangle(brush2, rect2);
		}
		// The brush spans one pixel more than the fill, which skips that first pixel. In the
		// example above the painted band runs from x 70 to 100 and ends at the right edge.
		using (LinearGradientBrush brush = new LinearGradientBrush(rect, middleColor, endColor, mode))
		{
			if (mode == LinearGradientMode.Horizontal)
			{
				rect.X++;
				rect.Width--;
			}
			else
			{
				rect.Y++;
				rect.Height--;
			}
			g.FillRectangle(brush, rect);
		}
	}

	/// <summary>
	/// Centers the glyph for the button type in a Marlett font sized to three quarters of the
	/// shorter side; other button types draw an empty string.
	/// </summary>
	internal static void DrawCaptionButtonSymbol(Graphics graphics, Rectangle bounds, CaptionButton buttonType, Color foreColor)
	{
		string text = string.Empty;
		switch (buttonType)
		{
		case CaptionButton.Close:
			text = char.ConvertFromUtf32(114);
			break;
		case CaptionButton.Restore:
			text = char.ConvertFromUtf32(115);
			break;
		case CaptionButton.Maximize:
			text = char.ConvertFromUtf32(49);
			break;
		case CaptionButton.Minimize:
			text = char.ConvertFromUtf32(48);
			break;
		case CaptionButton.Help:
			text = char.ConvertFromUtf32(50);
			break;
		}
		int num = ((bounds.Width > bounds.Height) ? bounds.Height : bounds.Width);
		using Font font = new Font("Marlett", num * 0.75f);
		TextRender.Draw(graphics, text, font, bounds, ContentAlignment.MiddleCenter, TextFormat.Default, Color.Black);
	}
}
}
