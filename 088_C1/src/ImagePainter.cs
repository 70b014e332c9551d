/*
 * Draws an image into a rectangle under a scaling mode. DrawScaledImage handles stretch and tile
 * modes directly. For Scale and Clip it computes a size, places it with AlignRectangle and narrows
 * the clip when the image spills over. DrawTileStretched cuts the image into a three-by-three
 * grid, so corners keep their pixel size while the edges and middle stretch.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using C1.Win.Themes.Shared;

internal static class ImagePainter
{
	/// <summary>
	/// Offsets rect, which arrives positioned at the bounds origin, by the free space. Example:
	/// bounds width 100 and rect width 40 with CenterCenter move it 30 to the right. A larger image
	/// gives a negative dx, which moves it left. Alignments not listed leave rect unchanged.
	/// </summary>
	private static Rectangle AlignRectangle(Rectangle bounds, Rectangle rect, ImageAlignment alignment)
	{
		int dx = bounds.Width - rect.Width;
		int dy = bounds.Height - rect.Height;
		switch (alignment)
		{
		case ImageAlignment.LeftTop:
			break;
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

	private static void DrawTileStretched(Graphics g, Image image, Rectangle bounds, ImageScaling scaling)
	{
		// Corners are a third of the image or a third of the bounds, whichever is smaller, and at
		// least 1. Example: a 30x30 image in 100x60 bounds gets 10x10 corners.
		Size size = new Size(Math.Max(1, Math.Min(image.Width / 3, bounds.Width / 3)), Math.Max(1, Math.Min(image.Height / 3, bounds.Height / 3)));
		// Zeroing one dimension drops the corners and one pair of edges. With Height zeroed, only
		// the left and right columns and the middle are drawn.
		switch (scaling)
		{
		case ImageScaling.TileStretchHorizontal:
			size.Height = 0;
			break;
		case ImageScaling.TileStretchVertical:
			size.Width = 0;
			break;
		}
		if (size.Height > 0 && size.Width > 0)
		{
			Rectangle destRect = new Rectangle(bounds.Location, size);
			Rectangle srcRect = new Rectangle(Point.Empty, size);
			g.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			destRect.X = bounds.Right - size.Width;
			srcRect.X = image.Width - size.Width;
			g.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			destRect = new Rectangle(new Point(bounds.X, bounds.Bottom - size.Height), size);
			srcRect = new Rectangle(new Point(0, image.Height - size.Height), size);
			g.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			destRect.X = bounds.Right - size.Width;
			srcRect.X = image.Width - size.Width;
			g.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
		}
		if (size.Height > 0)
		{
			// Top and bottom edges stretch between the corners. In the example above, 10 source
			// pixels fill 80.
			Rectangle destRect = new Rectangle(bounds.X + size.Width, bounds.Y, bounds.Width - 2 * size.Width, size.Height);
			Rectangle srcRect = new Rectangle(size.Width, 0, image.Width - 2 * size.Width, size.Height);
			g.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			destRect.Y = bounds.Bottom - size.Height;
			srcRect.Y = image.Height - size.Height;
			g.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
		}
		if (size.Width > 0)
		{
			Rectangle destRect = new Rectangle(bounds.X, bounds.Y + size.Height, size.Width, bounds.Height - 2 * size.Height);
			Rectangle srcRect = new Rectangle(0, size.Height, size.Width, image.Height - 2 * size.Height);
			g.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			destRect.X = bounds.Right - size.Width;
			srcRect.X = image.Width - size.Width;
			g.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
		}
		Rectangle destRect2 = new Rectangle(bounds.X + size.Width, bounds.Y + size.Height, bounds.Width - 2 * size.Width, bounds.Height - 2 * size.Height);
		Rectangle srcRect2 = new Rectangle(size.Width, size.Height, image.Width - 2 * size.Width, image.Height - 2 * size.Height);
		g.DrawImage(image, destRect2, srcRect2, GraphicsUnit.Pixel);
	}

	internal static void DrawScaledImage(Graphics g, Image image, Rectangle bounds, ImageScaling scaling, ImageAlignment alignment)
	{
		float scaleX = 1f;
		float scaleY = 1f;
		Size size = default(Size);
		Rectangle rectangle = default(Rectangle);
		switch (scaling)
		{
		// Unknown modes and Hide draw nothing.
		default:
			return;
		case ImageScaling.Hide:
			return;
		case ImageScaling.Stretch:
			g.DrawImage(image, bounds);
			return;
		case ImageScaling.TileStretch:
		case ImageScaling.TileStretchHorizontal:
		case ImageScaling.TileStretchVertical:
			ImagePainter.DrawTileStretched(g, image, bounds, scaling);
			return;
		case ImageScaling.Tile:
			using (TextureBrush textureBrush = new TextureBrush(image, WrapMode.Tile))
			{
				// Moves the texture origin to the corner of the bounds so the tiles line up with
				// it.
				textureBrush.TranslateTransform((float)bounds.X, (float)bounds.Y);
				g.FillRectangle(textureBrush, bounds);
			}
			return;
		case ImageScaling.Scale:
			size = image.Size;
			if (size.Width > 0 && size.Height > 0)
			{
				// One factor for both axes keeps the aspect ratio and fits the image inside the
				// bounds. Example: a 200x100 image in 100x100 bounds gets min(0.5, 1.0) = 0.5, so
				// it is drawn at 100x50. An image with a zero side keeps scale 1.
				scaleX = (scaleY = Math.Min((float)bounds.Width / (float)size.Width, (float)bounds.Height / (float)size.Height));
			}
			break;
		case ImageScaling.Clip:
			break;
		}
		rectangle = bounds;
		// Clip arrives here with both factors at 1, so the image keeps its natural size. Adding
		// 0.5 rounds to the nearest pixel.
		rectangle.Width = (int)((float)image.Width * scaleX + 0.5f);
		rectangle.Height = (int)((float)image.Height * scaleY + 0.5f);
		rectangle = ImagePainter.AlignRectangle(bounds, rectangle, alignment);
		if (bounds.Contains(rectangle))
		{
			g.DrawImage(image, rectangle);
			return;
		}
		// A metafile is first turned into a bitmap before it is drawn under the narrowed clip. The
		// Bitmap created here is disposed after the draw.
		Bitmap converted = null;
		if (image is Metafile)
		{
			image = converted = new Bitmap(image);
		}
		using (converted)
		using (Region clip = g.Clip)
		{
			// The saved clip is restored afterwards so later painting on g is not confined to
			// bounds.
			g.IntersectClip(bounds);
			g.DrawImage(image, rectangle);
			g.Clip = clip;
		}
	}
}
