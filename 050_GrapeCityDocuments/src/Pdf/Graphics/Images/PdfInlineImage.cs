using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.Graphics.Images
{
	/// <summary>
	/// Represents an inline image in PDF.
	/// </summary>
	public class PdfInlineImage : PdfImageBase,
		IImageSource
	{
		/// <summary>
		/// Owning document, used to decode the bitmap and to resolve or cache color space objects
		/// parsed from the image dictionary.
		/// </summary>
		internal readonly EldeRaDocument Document;
		/// <summary>
		/// Page resources used only to look up color spaces that the image dictionary names by
		/// resource key; may be null, in which case such names resolve to null.
		/// </summary>
		private PageResources _csFromPdf;
		/// <summary>
		/// Raw bytes between ID and EI, kept exactly as read so WriteTo can write them back byte
		/// for byte.
		/// </summary>
		private byte[] _imageData;
		
		// store everything else in the dictionary
		// the image data, though, is stored separately
		private PdfInlineImage(EldeRaDocument document, PdfDict dict, PageResources csFromPdf, byte[] imageData) : base(dict)
		{
			Document = document;
			_csFromPdf = csFromPdf;
			_imageData = imageData;
		}

		private protected override PdfWrapperBase CreateWrapper(MergeDocumentsData data)
		{
			return null;
		}

		/// <summary>
		/// Copies up to imageDataLength bytes from the stream's current position. A negative length
		/// counts as zero, and on a seekable stream the length is capped at what remains. For
		/// example, with 100 bytes left and a request of 500, only 100 bytes are read.
		/// </summary>
		internal static PdfInlineImage ReadInline(
			EldeRaDocument document,
			PdfDict dict, 
			Stream stream, long imageDataLength, 
			PageResources csFromPdf)
		{
			var length = Math.Max(0L, imageDataLength);
			if (stream.CanSeek)
				length = Math.Min(length, Math.Max(0L, stream.Length - stream.Position));

			// byte[] carries full copy of image data
			using (var ms = new MemoryStream())
			{
				// Reads in chunks of at most 80 KiB, which also keeps the buffer below the large
				// object heap threshold. When length is 0 the buffer is empty, the loop never
				// runs, and the image gets an empty data array.
				var buffer = new byte[(int) Math.Min(length, 81920L)];
				var remaining = length;
				while (remaining > 0)
				{
					var read = stream.Read(buffer, 0, (int) Math.Min(remaining, buffer.Length));
					// A zero read means the stream ended early, so the image keeps whatever bytes
					// arrived instead of failing.
					if (read <= 0)
						break;
					ms.Write(buffer, 0, read);
					remaining -= read;
				}
				return new PdfInlineImage(document, dict, csFromPdf, ms.ToArray());
			}
		}

		internal void WriteTo(ContentWriter writer)
		{
			writer.WriteCRLF();

			writer.WriteSeparator();
			writer.WriteOperator(PdfTokens.BI);
			writer.WriteCRLF();

			// Each entry is written with the key name exactly as stored, so abbreviated keys such
			// as /W or /F round-trip unchanged.
			foreach (var e in m_PdfObject.Dict)
			{
				e.Key.WriteKey(writer);
				e.Value.Write(writer);
				writer.WriteCRLF();
			}

			writer.WriteSeparator();
			writer.WriteOperator(PdfTokens.ID);
			// Exactly one delimiter follows ID, and the data starts right after it.
			writer.WriteDelim();
			writer.Write(_imageData);

			// Inline images may use the abbreviated /F in place of /Filter. The full key is
			// checked first.
			if (!m_PdfObject.TryGetNameArray(PdfName.Std.Filter, out var filter, true))
			{
				m_PdfObject.TryGetNameArray(PdfName.Std.F, out filter, true);
			}
			
			// Only the last filter in the chain decides whether an end-of-line must come before
			// EI, since that filter is the one that encodes the stored bytes.
			if (filter != null && filter.Length > 0 && FilterUtilities.RequiresEol(filter[filter.Length - 1]))
				writer.WriteCRLF();

			writer.WriteSeparator();
			writer.WriteOperator(PdfTokens.EI);
			writer.WriteCRLF();
		}

		internal override bool IsSameImage(PdfImageBase p)
		{
			if (!(p is PdfInlineImage o))
				return false;
			return IsContentEqualTo(o);
		}

		internal bool IsContentEqualTo(PdfInlineImage image)
		{
			// Two inline images are the same only when both the dictionaries and the raw data
			// bytes match, because inline images have no object identity to compare.
			return m_PdfObject.IsContentEqual(image.m_PdfObject) 
			       && BitFlags.ArraysEqual(_imageData, image._imageData);
		}

		internal static bool AreEqual(PdfInlineImage im1, PdfInlineImage im2)
		{
			if (im1 == null)
				return im2 == null;
			if (im2 == null)
				return false;
			return im1.IsContentEqualTo(im2);
		}

		internal override GcBitmap CreateBitmap(Color fillColor, Color backColor, out bool canCache)
		{
			// The bitmap depends only on this image's data and dictionary, so the result may be
			// cached.
			canCache = true;
			return ImageDecoder.CreateBitmap(
				Document, this, fillColor, backColor);
		}
		
		/// <summary>
		/// Gets a <see cref="GroupKind"/> object associated with this image.
		/// </summary>
		/// <returns>A <see cref="GroupKind"/> object associated with this image, or <c>null</c> if the image has no color space.</returns>
		/// <remarks>The image may use abbreviated device color space names (for example /RGB), in which case the device color space is returned.</remarks>
		internal GroupKind ResolveColorSpace()
		{
			// The full /ColorSpace key takes precedence over the abbreviated /CS key.
			if (!m_PdfObject.TryGet<IPdfObject>(PdfName.Std.ColorSpace, out IPdfObject cs, true) &&
			    !m_PdfObject.TryGet<IPdfObject>(PdfName.Std.CS, out cs, true))
				return null;
			if (cs is IPdfName name)
			{
				var nname = name.Name;
				if (nname == PdfName.Std.DeviceGray || nname == PdfName.Std.G)
					return GroupKind.GrayColorSpace;
				if (nname == PdfName.Std.DeviceRGB || nname == PdfName.Std.RGB)
					return GroupKind.RgbColorSpace;
				if (nname == PdfName.Std.DeviceCMYK || nname == PdfName.Std.CMYK)
					return GroupKind.CmykColorSpace;
				// Any other name is treated as a key into the page's ColorSpace resources.
				return _csFromPdf?.GetColorSpace(nname);
			}
			// Array color spaces are parsed once per document object and then reused through the
			// resolver.
			return GrapeCity.Documents.OpenType.PdfResolveHelpers.ResolveObject<GroupKind, IPdfObject>(Document, cs, null, GroupKind.Parse);
		}

		/// <summary>
		/// Returns <c>true</c> since this is an inline image.
		/// </summary>
		public override bool InlineImage
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the number of bits per color component.
		/// </summary>
		public int BitsPerComponent
		{
			get
			{
				if (m_PdfObject.TryGetInt(PdfName.Std.BitsPerComponent, out var bpc))
					return bpc;
				if (m_PdfObject.TryGetInt(PdfName.Std.BPC, out bpc))
					return bpc;
				// Image masks are 1 bit per component by definition, so a missing BPC defaults to
				// 1. For any other image a missing BPC yields 0.
				if (ImageMask)
					return 1;
				return 0;
			}
		}
	
		/// <summary>
		/// Returns <c>true</c> if the image is an image mask.
		/// </summary>
		public override bool ImageMask
		{
			get
			{
				if (!m_PdfObject.TryGetBool(PdfName.Std.ImageMask, out bool res))
					res = m_PdfObject.GetBool(PdfName.Std.IM, false);
				return res;
			}
		}
		
		/// <summary>
		/// The number of bits per color component of a raw image, or the number of bits per pixel for an image mask.
		/// Returns <c>0</c> if the color space of the image cannot be determined.
		/// </summary>
		public override int BitsPerPixel
		{
			get
			{
				if (ImageMask)
					return BitsPerComponent;
				var cs = ResolveColorSpace();
				if (cs == null)
					return 0;
				// For example, 8 bits per component in an RGB space with 3 components gives 24
				// bits per pixel.
				return BitsPerComponent * cs.ComponentCount;
			}
		}
		
		/// <summary>
		/// Gets image width, in pixels.
		/// </summary>
		/// <returns>Image width.</returns>
		public override int Width
		{
			get
			{
				if (!m_PdfObject.TryGetInt(PdfName.Std.Width, out var width))
				{
					if (!m_PdfObject.TryGetInt(PdfName.Std.W, out width))
					{
						return 0;
					}
				}

				return width;
			}
		}

		/// <summary>
		/// Gets image height, in pixels.
		/// </summary>
		/// <returns>Image height.</returns>
		public override int Height
		{
			get
			{
				if (!m_PdfObject.TryGetInt(PdfName.Std.Height, out var height))
				{
					if (!m_PdfObject.TryGetInt(PdfName.Std.H, out height))
					{
						return 0;
					}
				}

				return height;
			}
		}

		/// <summary>
		/// Gets horizontal resolution of raw images, in pixels per inch, or dots per inch (DPI).
		/// </summary>
		public override float HorizontalResolution
		{
			// Inline images carry no resolution information, so this is always 0.
			get { return 0; }
		}
		
		/// <summary>
		/// Gets vertical resolution of raw images, in pixels per inch, or dots per inch (DPI).
		/// </summary>
		public override float VerticalResolution
		{
			get { return 0; }
		}

		/// <summary>
		/// Gets an array of decode values.
		/// </summary>
		/// <returns>An array of decode values.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float[] GetDecode()
		{
			if (m_PdfObject.TryGetFloatArray(PdfName.Std.Decode, out var res, false))
				return res;
			if (m_PdfObject.TryGetFloatArray(PdfName.Std.D, out res, false))
				return res;
			return null;
		}

		/// <summary>
		/// Gets the image stream information.
		/// </summary>
		public override PdfStreamInfo GetImageStreamInfo()
		{
			if (!m_PdfObject.TryGetNameArray(PdfName.Std.Filter, out var flt, true))
			{
				m_PdfObject.TryGetNameArray(PdfName.Std.F, out flt, true);
			}

			if (!m_PdfObject.TryGetArray<IPdfDict>(PdfName.Std.DecodeParms, out var parms, true))
			{
				m_PdfObject.TryGetArray<IPdfDict>(PdfName.Std.DP, out parms, true);
			}

			// The stream wraps _imageData directly without copying it. Filter streams read from
			// this same buffer.
			var dataStm = new MemoryStream(_imageData);
			
			Stream stm;
			PdfName filterName;
			IPdfDict filterParms;
			bool lastFilterImage;
			IPdfDict jbig2Globals;
			
			if (flt != null && flt.Length > 0)
			{
				// Builds the decode chain from the filter names and parameters. It reports the
				// last filter separately, along with whether that filter produces image-format
				// data such as DCT or JBIG2, so a caller can handle that format directly.
				stm = FilterUtilities.CreateFilterStream(
					dataStm, 
					_imageData.Length, 
					flt, parms, 
					out filterName, out filterParms, out lastFilterImage, out jbig2Globals);
			}
			else
			{
				stm = dataStm;
				filterName = null;
				filterParms = null;
				lastFilterImage = false;
				jbig2Globals = null;
			}
			
			// A null stream means the filter chain could not be built. The data stream is disposed
			// here because no caller will own it.
			if (stm == null)
			{
				dataStm.Dispose();
				return null;
			}
			
			// The returned stream is rewound so that callers always start reading from the first
			// decoded byte.
			stm.Seek(0, SeekOrigin.Begin);
			var si = new PdfStreamInfo(filterName, filterParms, lastFilterImage, jbig2Globals, stm, stm.Length);
			
			// If a filter stream wraps dataStm, the filter stream owns it; the raw stream is
			// disposed only when it is not the one being returned.
			if (stm != dataStm) 
				dataStm.Dispose(); 
			
			return si;
		}

		public override object GetCacheKey()
		{
			// A null key means inline images are never cached by key. Identical images are matched
			// by content through IsSameImage instead.
			return null;
		}

		GroupKind IImageSource.GetColorSpace()
		{
			return ResolveColorSpace();
		}

		PdfWrapperBase IImageSource.GetSMaskRef()
		{
			return null;
		}

		PdfImage IImageSource.GetSoftMask()
		{
			return null;
		}

		float[] IImageSource.GetMatte()
		{
			return null;
		}
	}
}
