/*
 * Holds a named theme image together with its design image and raw bytes, and renders it into a
 * bordered thumbnail that keeps the aspect ratio. GetImageThumbnail picks a drawing callback by
 * image kind and passes it to GetThumbnail. GetThumbnail sizes the bitmap, works out the fitted
 * rectangle and draws the border.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Drawing.Core;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ThemeEditor
{
	internal class ThemeDesignImage
	{
		public DesignImage Image { get; set; }

		public string Name { get; set; }

		public byte[] ImageData { get; set; }

		/// <summary>
		/// Supports SVG and raster design images only; any other kind throws NotSupportedException.
		/// </summary>
		public Image GetImageThumbnail(int width, int height, Color borderColor)
		{
			if (Image is DesignImage.SvgDesignImage svg)
			{
				return GetThumbnail(svg, width, height, borderColor, VerticalAlignment.Center, delegate(Graphics g, int x, int y, int w, int h)
				{
					svg.Draw(g, TextMetricsProvider.Default, new RectangleF(x * 15, y * 15, w * 15, h * 15));
				});
			}
			if (Image is DesignImage.DesignRasterImage raster)
			{
				return GetThumbnail(raster, width, height, borderColor, VerticalAlignment.Center, delegate(Graphics g, int x, int y, int w, int h)
				{
					g.DrawImage(raster.Image, x, y, w, h);
				});
			}
			throw new NotSupportedException("Unknown design image type");
		}

		/// <summary>
		/// The design image is copied through its own Copy and the byte array is cloned into a new
		/// array, so edits to the copy do not reach this instance.
		/// </summary>
		public ThemeDesignImage Copy()
		{
			return new ThemeDesignImage
			{
				Image = Image.Copy(),
				Name = Name,
				ImageData = (byte[])ImageData.Clone()
			};
		}

		private static Image GetThumbnail(DesignImage originalImage, int imgWidth, int imgHeight, Color penColor, VerticalAlignment alignment, Action<Graphics, int, int, int, int> draw)
		{
			// The original size is used only when both dimensions truncate to a positive integer;
			// otherwise the requested size is kept as is.
			bool flag = (int)originalImage.Size.Width > 0 && (int)originalImage.Size.Height > 0;
			// Clamping to the original size keeps small images from being enlarged.
			imgWidth = Math.Min(imgWidth, flag ? ((int)originalImage.Size.Width) : int.MaxValue);
			imgHeight = Math.Min(imgHeight, flag ? ((int)originalImage.Size.Height) : int.MaxValue);
			Bitmap bitmap = new Bitmap(imgWidth, imgHeight, PixelFormat.Format64bppPArgb);
			Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
			int num = imgWidth;
			int num2 = imgHeight;
			if (flag)
			{
				// Fits the longer side and scales the other: a 400x200 image in a 100x100 box
				// gives a 100x50 rectangle, centered at (0, 25). Square images fill the whole box.
				if (originalImage.Size.Width > originalImage.Size.Height)
				{
					num2 = (int)((originalImage.Size.Height / originalImage.Size.Width) * (float)num);
				}
				else if (originalImage.Size.Width < originalImage.Size.Height)
				{
					num = (int)((originalImage.Size.Width / originalImage.Size.Height) * (float)num2);
				}
			}
			int num3 = 0;
			int num4 = 0;
			// Only Center and Bottom set offsets; any other alignment draws from the top-left
			// corner.
			switch (alignment)
			{
			case VerticalAlignment.Center:
				num3 = imgWidth / 2 - num / 2;
				num4 = imgHeight / 2 - num2 / 2;
				break;
			case VerticalAlignment.Bottom:
				num3 = imgWidth / 2 - num / 2;
				num4 = imgHeight - num2;
				break;
			}
			graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
			graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			draw(graphics, num3, num4, num, num2);
			Pen pen = new Pen(penColor, 1f);
			// Subtracting 1 keeps the one-pixel border inside the bitmap.
			graphics.DrawRectangle(pen, 0, 0, bitmap.Size.Width - 1, bitmap.Size.Height - 1);
			graphics.Dispose();
			return bitmap;
		}
	}
}
