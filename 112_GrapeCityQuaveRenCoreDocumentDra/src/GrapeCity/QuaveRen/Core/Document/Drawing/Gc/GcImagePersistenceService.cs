/*
 * Loads and saves System.Drawing images, with special handling for metafiles and for raw picture
 * bytes. On non-Windows, loading first sends the stream through a metafile conversion whose font
 * lookups go through the nested bridge to the injected font factory. Saving never writes WMF or
 * EMF output. The picture-bytes reader looks for a raster signature near the start of the data and
 * decodes from that point.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc.I;
using GrapeCity.QuaveRen.Core.Document.Utility;
using GrapeCity.Documents.Text;
using SDI = System.Drawing.Imaging;
namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc
{
	public sealed class GcImagePersistenceService : IImagePersistenceService
	{
		/// <summary>
		/// Built without a factory, so its bridge's GetFonts returns null and its Scope is the
		/// default value.
		/// </summary>
		public static readonly IImagePersistenceService Instance = new GcImagePersistenceService(null);

		private readonly IDocumentFontsFactory _fonts;

		public GcImagePersistenceService(IDocumentFontsFactory fonts)
		{
			_fonts = fonts;
		}

		public Image ImageFromStream(Stream stream)
		{
			// On Win32NT the stream reaches FromStream unchanged.
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
				stream = stream.ConvertToPngIfMetafile(Color.Transparent, new MetafilesFontResolverBridge(_fonts));
			}

			return stream.FromStream();
		}

		public void ImageToStream(Image image, ImageFormat format, Stream stream)
		{
			// The target is rewritten before the metafile branch, so SaveMetafile only receives
			// non-metafile formats; an EMF request becomes PNG.
			if (format.Guid == SDI.ImageFormat.Wmf.Guid
				|| format.Guid == SDI.ImageFormat.Emf.Guid)
			{
				format = SDI.ImageFormat.Png;
			}

			if (image.RawFormat.Guid == SDI.ImageFormat.Wmf.Guid
				|| image.RawFormat.Guid == SDI.ImageFormat.Emf.Guid)
			{
				// If SaveMetafile throws, the exception is swallowed and the ordinary Save below
				// runs with the same rewritten format.
				try
				{
					image.SaveMetafile(format, stream);
					return;
				}
				catch (Exception)
				{
				}
			}

			if (format.Guid == SDI.ImageFormat.MemoryBmp.Guid)
			{
				image.Save(stream, SDI.ImageFormat.Png);
			}
			else
			{
				image.Save(stream, format);
			}
		}

		public Image ImageFromIPictureStream(byte[] data)
		{
			if (data == null || data.Length == 0)
				return null;

			var jpg = new string(new[] { (char)0xff, (char)0xd8, (char)0xff });
			var bmp = "BM";
			var gif = "GIF8";
			var ping = $"{(char)0x89}PNG{new string(new char[] { '\r', '\n', (char)0x1a, '\n' })}";
			var tiff = $"II*{(char)0x00}";
			// it looks ok to load as much as 300 bytes to look for image format signature
			// it is possible that the image format does not allocate 300 bytes to put the format there
			// but, to the best of my knowledge metafiles (other than emf others we don't load directly into 
			// picture box) and raster images do, surely fail if this assumption fails.
			var headerString = Encoding.UTF7.GetString(data);
			if (headerString.Length < 300)
			{
				return null;
			}
			var head = headerString.Substring(0, 300);
			var offset = -1;
			// The signatures are tried in a fixed order and the first match wins, even when a
			// later signature appears earlier in the header.
			if (head.IndexOf(bmp) != -1)
			{
				offset = head.IndexOf(bmp);
			}
			else if (head.IndexOf(jpg) != -1)
			{
				offset = head.IndexOf(jpg);
			}
			else if (head.IndexOf(ping) != -1)
			{
				offset = head.IndexOf(ping);
			}
			else if (head.IndexOf(gif) != -1)
			{
				offset = head.IndexOf(gif);
			}
			else if (head.IndexOf(tiff) != -1)
			{
				offset = head.IndexOf(tiff);
			}
			else
			{
				return null;
			}

			if (offset == -1)
			{
				return null;
			}
			//Being returned from ActiveX Component in VBA
			var dataVba = new byte[Convert.ToInt32(data.Length - offset - 1L) + 1];
			Array.ConstrainedCopy(data, offset, dataVba, 0, data.Length - offset);
			return new MemoryStream(dataVba).FromStream();
		}

		private sealed class MetafilesFontResolverBridge : IFontResolver
		{
			private readonly IDocumentFontsFactory _fonts;

			public MetafilesFontResolverBridge(IDocumentFontsFactory fonts)
			{
				_fonts = fonts;
			}

			public FontCollection GetFonts(string familyName, bool isBold, bool isItalic)
			{
				if (_fonts == null)
				{
					return null;
				}
				// A temporary 8-point Font carries the family and style to the factory and is
				// disposed after the call; bold and italic together give Bold|Italic, and neither
				// gives Regular.
				using (var font = new Font(familyName, 8.0f, (isBold || isItalic) ? (FontStyle)((isBold ? FontStyle.Bold : 0) | (isItalic ? FontStyle.Italic : 0)) : FontStyle.Regular))
				{
					return _fonts.GetFonts(font);
				}
			}

			public FontFallbackScope Scope => _fonts != null ? _fonts.Scope : default(FontFallbackScope);
		}
	}
}
