/*
 * Draws a theme image into a bounding rectangle according to an ImageScaling mode and an
 * ImageAlignment. DrawScaledImage is the entry point. It returns early for the hidden, stretched,
 * tiled and nine-slice modes. For Scale or Clip it sizes a rectangle, positions it with
 * AlignRectangle, and clips the draw to the bounds when the image would spill past them.
 */
using System;
using System.Drawing;
using C1.Win.Themes;

internal static class ThemeImagePainter2
{
	/// <summary>
	/// Shifts rect by the size difference between bounds and rect; LeftTop and unlisted values
	/// leave it unmoved. Example: bounds 100 wide and rect 40 wide give a CenterTop shift of 30. A
	/// larger rect gives negative differences, which move it left or up.
	/// </summary>
	private static Rectangle AlignRectangle(Rectangle bounds, Rectangle rect, ImageAlignment alignment)
	{
		int dx = bounds.Width - rect.Width;
		int dy = bounds.Height - rect.Height;
		switch (alignment)
		{
		case ImageAlignment.RightTop:
			rect.Offset(dx, 0);
			break;
		case ImageAlignment.CenterTop:
			rect.Offset(dx / 2, 0);
			break;
		case ImageAlignment.LeftCenter:
			rect.Offset(0, dy / 2);
			break;
		case ImageAlignment.RightCenter:
			rect.Offset(dx, dy / 2);
			break;
		case ImageAlignment.CenterCenter:
			rect.Offset(dx / 2, dy / 2);
			break;
		case ImageAlignment.LeftBottom:
			rect.Offset(0, dy);
			break;
		case ImageAlignment.RightBottom:
			rect.Offset(dx, dy);
			break;
		case ImageAlignment.CenterBottom:
			rect.Offset(dx / 2, dy);
			break;
		}
		return rect;
	}

	private static void DrawTileStretched(Graphics graphics, Image image, Rectangle bounds, ImageScaling scaling)
	{
		// Each border piece is a third of the image or of the bounds, whichever is smaller, and at
		// least 1 pixel: a 30x30 image in 90x12 bounds gives 10x4.
		Size size = new Size(Math.Max(1, Math.Min(image.Width / 3, bounds.Width / 3)), Math.Max(1, Math.Min(image.Height / 3, bounds.Height / 3)));
		// The horizontal mode zeroes the height, so only the left and right columns and the centre
		// are drawn; the vertical mode zeroes the width.
		switch (scaling)
		{
		case ImageScaling.TileStretchHorizontal:
			size.Height = 0;
			break;
		case ImageScaling.TileStretchVertical:
			size.Width = 0;
			break;
		}
		// The corners are copied unscaled from the image's four corners, and only when both border
		// sizes are kept.
		if (size.Height > 0 && size.Width > 0)
		{
			Rectangle cornerDest = new Rectangle(bounds.Location, size);
			Rectangle cornerSrc = new Rectangle(Point.Empty, size);
			graphics.DrawImage(image, cornerDest, cornerSrc, GraphicsUnit.Pixel);
			cornerDest.X = bounds.Right - size.Width;
			cornerSrc.X = image.Width - size.Width;
			graphics.DrawImage(image, cornerDest, cornerSrc, GraphicsUnit.Pixel);
			cornerDest = new Rectangle(new Point(bounds.X, bounds.Bottom - size.Height), size);
			cornerSrc = new Rectangle(new Point(0, image.Height - size.Height), size);
			graphics.DrawImage(image, cornerDest, cornerSrc, GraphicsUnit.Pixel);
			cornerDest.X = bounds.Right - size.Width;
			cornerSrc.X = image.Width - size.Width;
			graphics.DrawImage(image, cornerDest, cornerSrc, GraphicsUnit.Pixel);
		}
		// The top and bottom strips stretch the image's edge rows across the width between the
		// corners.
		if (size.Height > 0)
		{
			Rectangle horzDest = new Rectangle(bounds.X + size.Width, bounds.Y, bounds.Width - 2 * size.Width, size.Height);
			Rectangle horzSrc = new Rectangle(size.Width, 0, image.Width - 2 * size.Width, size.Height);
			graphics.DrawImage(image, horzDest, horzSrc, GraphicsUnit.Pixel);
			horzDest.Y = bounds.Bottom - size.Height;
			horzSrc.Y = image.Height - size.Height;
			graphics.DrawImage(image, horzDest, horzSrc, GraphicsUnit.Pixel);
		}
		// The left and right strips stretch the image's edge columns over the height between the
		// corners.
		if (size.Width > 0)
		{
			Rectangle vertDest = new Rectangle(bounds.X, bounds.Y + size.Height, size.Width, bounds.Height - 2 * size.Height);
			Rectangle vertSrc = new Rectangle(0, size.Height, size.Width, image.Height - 2 * size.Height);
			graphics.DrawImage(image, vertDest, vertSrc, GraphicsUnit.Pixel);
			vertDest.X = bounds.Right - size.Width;
			vertSrc.X = image.Width - size.Width;
			graphics.DrawImage(image, vertDest, vertSrc, GraphicsUnit.Pixel);
		}
		// The middle of the image stretches to fill whatever remains inside the border.
		Rectangle centerDest = new Rectangle(bounds.X + size.Width, bounds.Y + size.Height, bounds.Width - 2 * size.Width, bounds.Height - 2 * size.Height);
		Rectangle centerSrc = new Rectangle(size.Width, size.Height, image.Width - 2 * size.Width, image.Height - 2 * size.Height);
		graphics.DrawImage(image, centerDest, centerSrc, GraphicsUnit.Pixel);
	}

	internal static void DrawScaledImage(Graphics graphics, Image image, Rectangle bounds, ImageScaling scaling, ImageAlignment alignment)
	{
		float scaleX = 1f;
		float scaleY = 1f;
		// Unlisted scaling values draw nothing.
		switch (scaling)
		{
		case ImageScaling.Hide:
			return;
		case ImageScaling.Stretch:
			graphics.DrawImage(image, bounds);
			return;
		case ImageScaling.TileStretch:
		case ImageScaling.TileStretchHorizontal:
		case ImageScaling.TileStretchVertical:
			DrawTileStretched(graphics, image, bounds, scaling);
			return;
		case ImageScaling.Tile:
			using (TextureBrush brush = new TextureBrush(image, System.Drawing.Drawing2D.WrapMode.Tile))
			{
				// Translating the brush makes the tiles start at the top-left of bounds rather
				// than at the surface origin.
				brush.TranslateTransform(bounds.X, bounds.Y);
				graphics.FillRectangle(brush, bounds);
				return;
			}
		case ImageScaling.Scale:
		{
			Size size = image.Size;
			// A zero-sized image keeps scale 1 and so avoids dividing by zero. Uniform fit: a
			// 200x100 image in 100x100 bounds gives 0.5, or 100x50.
			if (size.Width > 0 && size.Height > 0)
			{
				scaleX = (scaleY = Math.Min((float)bounds.Width / (float)size.Width, (float)bounds.Height / (float)size.Height));
			}
			break;
		}
		case ImageScaling.Clip:
			break;
		default:
			return;
		}
		Rectangle rectangle = bounds;
		// Rounded to the nearest pixel; Clip keeps the image at its original size.
		rectangle.Width = (int)((float)image.Width * scaleX + 0.5f);
		rectangle.Height = (int)((float)image.Height * scaleY + 0.5f);
		rectangle = AlignRectangle(bounds, rectangle, alignment);
		// An image that lies fully inside bounds needs no clipping.
		if (bounds.Contains(rectangle))
		{
			graphics.DrawImage(image, rectangle);
			return;
		}
		Bitmap converted = null;
		// Metafiles are rasterised to a Bitmap before the clipped draw; converted is disposed
		// afterwards, and it stays null for other images, so the using block disposes nothing.
		if (image is System.Drawing.Imaging.Metafile)
		{
			image = converted = new Bitmap(image);
		}
		using (converted)
		using (Region clip = graphics.Clip)
		{
			// The saved clip is narrowed to bounds for the draw, then restored.
			graphics.IntersectClip(bounds);
			graphics.DrawImage(image, rectangle);
			graphics.Clip = clip;
		}
	}
}
