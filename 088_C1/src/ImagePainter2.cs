/*
 * Draws an image into a rectangle under one of several scaling modes. Stretch and tile modes fill
 * the bounds directly, tile-stretch modes draw a nine-slice image, and Scale and Clip size the
 * image, align it and clip it to the bounds when it overflows.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using C1.Win.Themes.Shared;

internal static class ImagePainter2
{
	private static Rectangle AlignRectangle(Rectangle bounds, Rectangle imageRect, ImageAlignment2 alignment)
	{
		// Free space on each axis; it is negative when the image is larger, so centring then
		// overflows evenly on both sides. With a bounds width of 100 and an image width of 40, dx
		// is 60 and a centred image moves 30 right.
		int dx = bounds.Width - imageRect.Width;
		int dy = bounds.Height - imageRect.Height;
		switch (alignment)
		{
		case ImageAlignment2.RightTop:
			imageRect.Offset(dx, 0);
			break;
		case ImageAlignment2.CenterTop:
			imageRect.Offset(dx / 2, 0);
			break;
		case ImageAlignment2.LeftCenter:
			imageRect.Offset(0, dy / 2);
			break;
		case ImageAlignment2.RightCenter:
			imageRect.Offset(dx, dy / 2);
			break;
		case ImageAlignment2.CenterCenter:
			imageRect.Offset(dx / 2, dy / 2);
			break;
		case ImageAlignment2.LeftBottom:
			imageRect.Offset(0, dy);
			break;
		case ImageAlignment2.RightBottom:
			imageRect.Offset(dx, dy);
			break;
		case ImageAlignment2.CenterBottom:
			imageRect.Offset(dx / 2, dy);
			break;
		}
		// Alignments without a case keep the rectangle at the bounds' top-left corner.
		return imageRect;
	}

	private static void DrawTileStretched(Graphics graphics, Image image, Rectangle bounds, ImageScaling2 scaling)
	{
		// Corners take a third of the smaller of image and bounds on each axis, at least 1: a
		// 30x30 image in 200x60 bounds gives 10x10 corners.
		Size cornerSize = new Size(Math.Max(1, Math.Min(image.Width / 3, bounds.Width / 3)), Math.Max(1, Math.Min(image.Height / 3, bounds.Height / 3)));
		switch (scaling)
		{
		case ImageScaling2.TileStretchHorizontal:
			// With zero corner height only the left and right strips and the centre are drawn, so
			// the edge columns keep their width and stretch vertically.
			cornerSize.Height = 0;
			break;
		case ImageScaling2.TileStretchVertical:
			cornerSize.Width = 0;
			break;
		}
		// The four corners are copied at source size, one pixel to one pixel.
		if (cornerSize.Height > 0 && cornerSize.Width > 0)
		{
			Rectangle destRect = new Rectangle(bounds.Location, cornerSize);
			Rectangle srcRect = new Rectangle(Point.Empty, cornerSize);
			graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			destRect.X = bounds.Right - cornerSize.Width;
			srcRect.X = image.Width - cornerSize.Width;
			graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			destRect = new Rectangle(new Point(bounds.X, bounds.Bottom - cornerSize.Height), cornerSize);
			srcRect = new Rectangle(new Point(0, image.Height - cornerSize.Height), cornerSize);
			graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			destRect.X = bounds.Right - cornerSize.Width;
			srcRect.X = image.Width - cornerSize.Width;
			graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
		}
		if (cornerSize.Height > 0)
		{
			// Top and bottom edges keep their height and stretch horizontally across the space
			// between the corners.
			Rectangle destRect = new Rectangle(bounds.X + cornerSize.Width, bounds.Y, bounds.Width - 2 * cornerSize.Width, cornerSize.Height);
			Rectangle srcRect = new Rectangle(cornerSize.Width, 0, image.Width - 2 * cornerSize.Width, cornerSize.Height);
			graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			destRect.Y = bounds.Bottom - cornerSize.Height;
			srcRect.Y = image.Height - cornerSize.Height;
			graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
		}
		if (cornerSize.Width > 0)
		{
			Rectangle destRect = new Rectangle(bounds.X, bounds.Y + cornerSize.Height, cornerSize.Width, bounds.Height - 2 * cornerSize.Height);
			Rectangle srcRect = new Rectangle(0, cornerSize.Height, cornerSize.Width, image.Height - 2 * cornerSize.Height);
			graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			destRect.X = bounds.Right - cornerSize.Width;
			srcRect.X = image.Width - cornerSize.Width;
			graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
		}
		// The centre slice stretches to fill what remains: with 10x10 corners in 200x60 bounds, a
		// 10x10 source fills 180x40.
		Rectangle centerDest = new Rectangle(bounds.X + cornerSize.Width, bounds.Y + cornerSize.Height, bounds.Width - 2 * cornerSize.Width, bounds.Height - 2 * cornerSize.Height);
		Rectangle centerSrc = new Rectangle(cornerSize.Width, cornerSize.Height, image.Width - 2 * cornerSize.Width, image.Height - 2 * cornerSize.Height);
		graphics.DrawImage(image, centerDest, centerSrc, GraphicsUnit.Pixel);
	}

	internal static void DrawScaledImage(Graphics graphics, Image image, Rectangle bounds, ImageScaling2 scaling, ImageAlignment2 alignment)
	{
		float scaleX = 1f;
		float scaleY = 1f;
		switch (scaling)
		{
		case ImageScaling2.Hide:
			return;
		case ImageScaling2.Stretch:
			graphics.DrawImage(image, bounds);
			return;
		case ImageScaling2.TileStretch:
		case ImageScaling2.TileStretchHorizontal:
		case ImageScaling2.TileStretchVertical:
			ImagePainter2.DrawTileStretched(graphics, image, bounds, scaling);
			return;
		case ImageScaling2.Tile:
			// The brush is shifted to the bounds' origin so tiles start at its top-left corner,
			// not at the surface origin.
			using (TextureBrush textureBrush = new TextureBrush(image))
			{
				textureBrush.TranslateTransform(bounds.X, bounds.Y);
				graphics.FillRectangle(textureBrush, bounds);
			}
			return;
		case ImageScaling2.Scale:
		case ImageScaling2.Clip:
			break;
		// Modes without a case draw nothing.
		default:
			return;
		}
		if (scaling == ImageScaling2.Scale)
		{
			Size size = image.Size;
			if (size.Width > 0 && size.Height > 0)
			{
				// One factor for both axes keeps the aspect ratio: a 200x100 image in 100x100
				// bounds gets 0.5 and draws at 100x50. Clip, or a zero-sized image, keeps the
				// factor at 1.
				scaleX = (scaleY = Math.Min((float)bounds.Width / (float)size.Width, (float)bounds.Height / (float)size.Height));
			}
		}
		Rectangle imageRect = bounds;
		// Sizes are rounded to the nearest pixel by adding 0.5 before truncation.
		imageRect.Width = (int)((float)image.Width * scaleX + 0.5f);
		imageRect.Height = (int)((float)image.Height * scaleY + 0.5f);
		imageRect = ImagePainter2.AlignRectangle(bounds, imageRect, alignment);
		// When the aligned image fits within the bounds it is drawn without touching the clip.
		if (bounds.Contains(imageRect))
		{
			graphics.DrawImage(image, imageRect);
			return;
		}
		Bitmap converted = null;
		// A metafile is drawn as a bitmap copy here; the copy is disposed after drawing, while
		// other images are drawn as given.
		if (image is System.Drawing.Imaging.Metafile)
		{
			image = converted = new Bitmap(image);
		}
		using (converted)
		using (Region clip = graphics.Clip)
		{
			graphics.IntersectClip(bounds);
			graphics.DrawImage(image, imageRect);
			// Restores the saved clip so the caller's clipping region is not left narrowed to the
			// bounds.
			graphics.Clip = clip;
		}
	}
}
