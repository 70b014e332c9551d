using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GrapeCity.Documents.Imaging.Windows;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Export.Image.Page;
using GrapeCity.QuaveRen.Export.Image.Unsafe.Section.Imaging;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;

namespace GrapeCity.QuaveRen.Core.Export.Image.Page.ImageWriters
{
	/// <summary>
	/// Writes all pages as the frames of one TIFF through the document library's WIC writer (used
	/// where GcWicBitmap.IsSupported: Windows); the bilevel schemes (CCITT3, RLE) take a 1 bpp copy of
	/// each page, dithered when Dithering is set.
	/// </summary>
	public sealed class TiffPageGenerator : BitmapGeneratorBase
	{
		private GcWicTiffWriter _writer;

		public TiffPageGenerator(Func<int, Stream> streamProvider, IRenderersFactory renderersFactory, IFontsFactory fonts, IImageConverterService converterService)
			: base(streamProvider, renderersFactory, fonts, converterService)
		{
		}

		public TiffCompressionType Compression { get; set; } = TiffCompressionType.Lzw;

		public bool Dithering { get; set; }

		protected override void WritePage(Bitmap page, int pageNumber)
		{
			if (_writer == null)
				_writer = new GcWicTiffWriter(GetStream(pageNumber), true) { CompressionMethod = GetCompression(Compression), Resolution = DpiX };

			var bilevel = Compression == TiffCompressionType.Ccitt3 || Compression == TiffCompressionType.Rle;
			using (var frame = bilevel ? MonochromeBitmapTool.RgbBmpTo1BppIndexed(page, Dithering) : new Bitmap(page))
			using (var png = new MemoryStream())
			{
				frame.Save(png, ImageFormat.Png);
				using (var wicBitmap = new GcWicBitmap(png.ToArray()))
					_writer.AppendFrame(wicBitmap);
			}
		}

		protected override void Finish()
		{
			_writer?.Dispose();
			_writer = null;
		}

		private static WicTiffCompression GetCompression(TiffCompressionType compression)
		{
			switch (compression)
			{
				case TiffCompressionType.Ccitt3:
					return WicTiffCompression.CCITT3;
				case TiffCompressionType.Rle:
					return WicTiffCompression.RLE;
				case TiffCompressionType.Lzw:
					return WicTiffCompression.LZW;
				default:
					return WicTiffCompression.None;
			}
		}
	}
}
