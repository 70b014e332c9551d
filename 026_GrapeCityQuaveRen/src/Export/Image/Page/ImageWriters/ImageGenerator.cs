using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Export.Image.Page;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;

namespace GrapeCity.QuaveRen.Core.Export.Image.Page.ImageWriters
{
	/// <summary>
	/// Writes each page as one image in Format (PNG, JPEG at JpegQuality, GIF, BMP, or a one-page
	/// TIFF) to the stream the provider gives for that page.
	/// </summary>
	public sealed class ImageGenerator : BitmapGeneratorBase
	{
		private ImageGenerator(Func<int, Stream> streamProvider, IRenderersFactory renderersFactory, IFontsFactory fonts, IImageConverterService converterService)
			: base(streamProvider, renderersFactory, fonts, converterService)
		{
		}

		public static ImageGenerator Create(Func<int, Stream> streamProvider, IRenderersFactory renderersFactory, IFontsFactory fonts, IImageConverterService converterService)
		{
			return new ImageGenerator(streamProvider, renderersFactory, fonts, converterService);
		}

		public ImageFormats Format { get; set; }

		public int JpegQuality { get; set; } = 90;

		protected override void WritePage(Bitmap page, int pageNumber)
		{
			using (var stream = GetStream(pageNumber))
			{
				if (Format == ImageFormats.Jpeg)
				{
					var codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
					using (var parameters = new EncoderParameters(1))
					{
						parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)JpegQuality);
						page.Save(stream, codec, parameters);
					}
					return;
				}
				page.Save(stream, GetFormat(Format));
			}
		}

		private static ImageFormat GetFormat(ImageFormats format)
		{
			switch (format)
			{
				case ImageFormats.Gif:
					return ImageFormat.Gif;
				case ImageFormats.Bmp:
					return ImageFormat.Bmp;
				case ImageFormats.Tiff:
					return ImageFormat.Tiff;
				default:
					return ImageFormat.Png;
			}
		}
	}
}
