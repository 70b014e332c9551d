/*
 * Converts an incoming image stream into a PNG by drawing it onto a new bitmap. WMF and EMF inputs
 * whose resolution is below 96 dpi are enlarged by a whole-number factor, and each side of the
 * output is then capped near 5000 pixels. Any failure yields an empty ImageInfo. The finally block
 * rewinds the source stream whether or not conversion succeeds, so the caller can read it again.
 * The constructor is private, so the static Instance is the only way to reach the converter.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;

namespace GrapeCity.QuaveRen.Win.Services
{
	/// <exclude/>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class EmfImageConverterService : IImageConverterService
	{
		private EmfImageConverterService()
		{
			// Evaluating typeof(Metafile) makes the runtime load the Metafile type when the
			// instance is built; the string itself is not kept.
			var dummy1 = typeof(Metafile).AssemblyQualifiedName;
		}

		public ImageInfo Convert(ImageInfo imageInfo)
		{

			try
			{
				using (var sourceImage = Image.FromStream(imageInfo.Stream))
				{
					float xScale = 1.0f, yScale = 1.0f;
					var isMetafile = imageInfo.MimeType == MimeWmf || imageInfo.MimeType == MimeEmf || imageInfo.MimeType == MimeXWmf || imageInfo.MimeType == MimeXEmf;
					// A reported resolution of zero is treated as 96 dpi, so the scale and
					// SetResolution below never divide by or set zero.
					var xResolution = sourceImage.HorizontalResolution == 0 ? DefaultResolution : sourceImage.HorizontalResolution;
					var yResolution = sourceImage.VerticalResolution == 0 ? DefaultResolution : sourceImage.VerticalResolution;

					if (isMetafile)
					{
						if (xResolution < DefaultResolution)
						{
							// Worked example: a 72 dpi metafile gives 96 / 72 = 1.33, rounded up
							// to a scale of 2.
							xScale = (int)Math.Ceiling(DefaultResolution / xResolution);
						}

						if (yResolution < DefaultResolution)
						{
							yScale = (int)Math.Ceiling(DefaultResolution / yResolution);
						}
					}

					// The cap can lower the scale below 1. For example, a 3000 pixel wide source
					// with scale 2 gets min(2, 5000 / 3000 = 1.67), which gives 5000 pixels.
					xScale = Math.Min(xScale, 5000f / sourceImage.Width);
					yScale = Math.Min(yScale, 5000f / sourceImage.Height);

					using (var result = new Bitmap((int)(sourceImage.Width * xScale), (int)(sourceImage.Height * yScale)))
					{
						// The resolution is multiplied by the same factor as the pixel count, so
						// the image keeps its physical size in inches.
						result.SetResolution(xResolution * xScale, yResolution * yScale);
						using (var gfx = Graphics.FromImage(result))
						{
							gfx.Clear(Color.Transparent);
							gfx.DrawImage(
								sourceImage,
								0, 0,
								(int)(sourceImage.Width * xScale),
								(int)(sourceImage.Height * yScale));

							var outputStream = new MemoryStream();
							result.Save(outputStream, ImageFormat.Png);
							outputStream.Position = 0;
							return new ImageInfo(outputStream, MimePng);
						}
					}
				}
			}
			catch (Exception)
			{
				return new ImageInfo();
			}
			finally
			{
				imageInfo.Stream.Position = 0;
			}

		}

		public static readonly IImageConverterService Instance = new EmfImageConverterService();

		private const string MimeBitmap = "image/bmp";
		private const string MimeGif = "image/gif";
		private const string MimePng = "image/png";
		private const string MimeJpeg = "image/jpeg";
		private const string MimeSvgXml = "image/svg+xml";
		private const string MimeWmf = "image/wmf";
		private const string MimeEmf = "image/emf";
		private const string MimeXWmf = "image/x-wmf";
		private const string MimeXEmf = "image/x-emf";
		private const float DefaultResolution = 96;
	}
}
