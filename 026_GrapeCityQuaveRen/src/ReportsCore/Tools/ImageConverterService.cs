/*
 * Passes PNG, JPEG, GIF and BMP images through unchanged. Any other format is decoded with GDI+
 * and redrawn onto a transparent PNG. Metafiles below 96 dpi are upscaled first, and both axes are
 * capped at 5000 pixels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
	/// <summary>
	/// Helper for work with images
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class ImageConverterService : IImageConverterService
	{
		/// <summary>
		/// IImageConverterService implementation instance.
		/// </summary>
		public static readonly IImageConverterService Instance = new ImageConverterService();

		private ImageConverterService()
		{
		}

		ImageInfo IImageConverterService.Convert(ImageInfo imageInfo)
		{
			if (imageInfo == null || imageInfo.Stream == null)
			{
				// Null input or a missing stream yields an empty ImageInfo rather than null.
				return new ImageInfo();
			}

			var supportedFormats = new List<string>
			{
				"image/png",
				"image/jpeg",
				"image/gif",
				"image/bmp"
			};

			if (supportedFormats.IndexOf(imageInfo.MimeType) != -1)
			{
				return imageInfo;
			}

			try
			{
				using (Image image = Image.FromStream(imageInfo.Stream))
				{
					float kx = 1, ky = 1;
					if (imageInfo.MimeType == "image/wmf" || imageInfo.MimeType == "image/emf" ||
						imageInfo.MimeType == "image/x-wmf" || imageInfo.MimeType == "image/x-emf")
					{
						// The scale factors are whole numbers: a 72 dpi metafile gives ceil(96 /
						// 72) = 2, so it is drawn at twice its size.
						if (image.HorizontalResolution < 96)
							kx = (int)Math.Ceiling(96 / image.HorizontalResolution);
						if (image.VerticalResolution < 96)
							ky = (int)Math.Ceiling(96 / image.VerticalResolution);
					}
					// the generated png should not be too large.
					kx = Math.Min(kx, 5000f / image.Width);
					ky = Math.Min(ky, 5000f / image.Height);
					using (Bitmap bitmap = new Bitmap((int)(image.Width * kx), (int)(image.Height * ky)))
					{
						bitmap.SetResolution(image.HorizontalResolution * kx, image.VerticalResolution * ky);
						using (Graphics graphic = Graphics.FromImage(bitmap))
						{
							graphic.Clear(Color.Transparent);
							graphic.DrawImage(image, 0, 0, (int)(image.Width * kx), (int)(image.Height * ky));
							var stream = new MemoryStream();
							bitmap.Save(stream, ImageFormat.Png);
							stream.Position = 0;
							return new ImageInfo(stream, "image/png");
						}
					}
				}
			}
			catch (Exception)
			{
				// Any decoding or drawing failure returns null, unlike the empty ImageInfo
				// returned for missing input.
				return null;
			}
		}
	}
}
