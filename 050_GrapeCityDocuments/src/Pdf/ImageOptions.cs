using System;
using System.Linq;

namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// Defines the settings used for saving PDF file images.
	/// </summary>
	public class ImageOptions
	{
		private const int DefaultJpegQuality = 75;
		/// <summary>
		/// 255 is the highest byte value, so by default the cut-off sits at the top of the alpha
		/// range.
		/// </summary>
		private const byte DefaultAlphaThreshold = (byte)255;
		private const bool DefaultCompressColors = false;
		private const ImageFormat DefaultFormat = ImageFormat.Auto;

		private int _jpegQuality = DefaultJpegQuality;
		private byte _alphaThreshold = DefaultAlphaThreshold;
		private bool _compressColors = DefaultCompressColors;
		private ImageFormat _format = DefaultFormat;

		/// <summary>
		/// Resets the properties to their default values.
		/// </summary>
		public void Reset()
		{
			// Going through the setters keeps Reset subject to the same checks as callers; the
			// default quality of 75 lies within range.
			JpegQuality = DefaultJpegQuality;
			AlphaThreshold = DefaultAlphaThreshold;
			CompressColors = DefaultCompressColors;
			Format = DefaultFormat;
		}

		/// <summary>
		/// Copies through the property setters, so a quality outside 0 to 100 in the source would
		/// throw here; a null source throws on the first read.
		/// </summary>
		public void AssignFrom(ImageOptions source)
		{
			JpegQuality = source.JpegQuality;
			AlphaThreshold = source.AlphaThreshold;
			CompressColors = source.CompressColors;
			Format = source.Format;
		}

		/// <summary>
		/// Specifies the image format.
		/// </summary>
		public ImageFormat Format
		{
			get
			{
				return _format;
			}
			set
			{
				_format = value;
			}
		}

		/// <summary>
		/// Specifies whether to save all images as Jpeg format (not only opaque ones).
		/// </summary>
		[Obsolete("Use Format instead.")]
		public bool SaveAllImagesAsJpeg
		{
			get
			{
				return Format == ImageFormat.Jpeg;
			}
			set
			{
				Format = value ? ImageFormat.Jpeg : (Format == ImageFormat.Jpeg ? DefaultFormat : Format);
			}
		}

		/// <summary>
		/// The JPEG image quality, a value between 0 and 100, where 0 corresponds to the lowest quality and highest compression and 100 - to the highest quality and lowest compression.
		/// </summary>
		/// <remarks><see cref="Format"/> property must be <see cref="ImageFormat.Jpeg"/>.</remarks>
		public int JpegQuality
		{
			get
			{
				return _jpegQuality;
			}
			set
			{
				// Both ends are inclusive, so 0 and 100 are accepted and 101 or -1 throws before
				// the field changes, leaving the old value in place.
				if ((value < 0) || (value > 100))
					throw new System.Exception("Invalid value (must be from 0 to 100)");
				_jpegQuality = value;
			}
		}

		/// <summary>
		/// Specifies the alpha threshold for color-keyed transparency image images.
		/// </summary>
		/// <remarks><see cref="Format"/> property must be <see cref="ImageFormat.Raw"/>.</remarks>
		public byte AlphaThreshold
		{
			get
			{
				return _alphaThreshold;
			}
			set
			{

				_alphaThreshold = value;
			}
		}

		/// <summary>
		/// Specifies whether the image's color palette is compressed.
		/// </summary>
		/// <remarks><see cref="Format"/> property must be <see cref="ImageFormat.Raw"/>.</remarks>
		public bool CompressColors
		{
			get
			{
				return _compressColors;
			}
			set
			{
				_compressColors = value;
			}
		}

		/// <summary>
		/// The image format used for saving images embedded in a PDF file.
		/// </summary>
		public enum ImageFormat
		{
			/// <summary>
			/// Save images in the optimal format.
			/// </summary>
			Auto,

			/// <summary>
			/// Save images in JPEG format.
			/// </summary>
			Jpeg,

			/// <summary>
			/// Save images in raw compressed format.
			/// </summary>
			Raw
		}
	}
}
