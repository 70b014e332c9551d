using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Export.Image.Page;
using GrapeCity.QuaveRen.Export.Image.Unsafe.Section.Imaging;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;
using Encoder = System.Drawing.Imaging.Encoder;

namespace GrapeCity.QuaveRen.Core.Export.Image.Page.ImageWriters
{
	/// <summary>
	/// Writes all pages as the frames of one TIFF through GDI+ (the writer used where WIC is not
	/// available), as the section TIFF export does: the first page is saved with MultiFrame, each
	/// later one added with FrameDimensionPage, then the file is flushed. The bilevel schemes (CCITT3,
	/// RLE) take a 1 bpp copy of each page, dithered when Dithering is set.
	/// </summary>
	public sealed class TiffGenerator : BitmapGeneratorBase
	{
		private Stream _stream;
		private Bitmap _firstFrame;

		public TiffGenerator(Func<int, Stream> streamProvider, IRenderersFactory renderersFactory, IFontsFactory fonts, IImageConverterService converterService)
			: base(streamProvider, renderersFactory, fonts, converterService)
		{
		}

		public TiffCompressionType Compression { get; set; } = TiffCompressionType.Lzw;

		public bool Dithering { get; set; }

		protected override void WritePage(Bitmap page, int pageNumber)
		{
			var frame = IsBilevel ? MonochromeBitmapTool.RgbBmpTo1BppIndexed(page, Dithering) : new Bitmap(page);
			if (_firstFrame == null)
			{
				_stream = GetStream(pageNumber);
				_firstFrame = frame;
				_firstFrame.Save(_stream, ImageEncoding.GetImageCodecInfo("image/tiff"), CreateParameters(EncoderValue.MultiFrame));
				return;
			}
			using (frame)
				_firstFrame.SaveAdd(frame, CreateParameters(EncoderValue.FrameDimensionPage));
		}

		protected override void Finish()
		{
			if (_firstFrame == null)
				return;
			try
			{
				_firstFrame.SaveAdd(CreateParameters(EncoderValue.Flush));
			}
			finally
			{
				_firstFrame.Dispose();
				_firstFrame = null;
				_stream.Dispose();
			}
		}

		private bool IsBilevel => Compression == TiffCompressionType.Ccitt3 || Compression == TiffCompressionType.Rle;

		private EncoderParameters CreateParameters(EncoderValue frameStep)
		{
			var parameters = new EncoderParameters(2);
			parameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)frameStep);
			parameters.Param[1] = new EncoderParameter(Encoder.Compression, (long)GetCompression(Compression));
			return parameters;
		}

		private static EncoderValue GetCompression(TiffCompressionType compression)
		{
			switch (compression)
			{
				case TiffCompressionType.Ccitt3:
					return EncoderValue.CompressionCCITT3;
				case TiffCompressionType.Rle:
					return EncoderValue.CompressionRle;
				case TiffCompressionType.Lzw:
					return EncoderValue.CompressionLZW;
				default:
					return EncoderValue.CompressionNone;
			}
		}
	}
}
