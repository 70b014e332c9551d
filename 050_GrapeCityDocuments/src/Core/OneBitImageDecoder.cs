/*
 * Decodes images stored at one bit per sample, either image masks or color images with a single
 * component, into one byte per pixel (DecodeBytes) or into a 32-bit bitmap (DecodeBitmap). Both
 * paths check the sample depth, let the subclass's ReadRawData supply the packed rows, and build a
 * two-entry palette for sample values 0 and 1. ExpandBits then writes one palette entry per pixel.
 * DecodeRaw returns the packed bytes from ReadRawData as they are.
 */
using System;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
	/// <summary>
	///     Base for 1 bpc formats: image masks and single-component color spaces.
	/// </summary>
	internal abstract class OneBitImageDecoder : ImageDecoder
	{
		/// <summary>
		/// Implementations fill data with packed rows, each starting on a byte boundary: width / 8
		/// whole bytes plus one partial byte when width is not a multiple of 8. Every call in this
		/// class passes false for flag.
		/// </summary>
		protected abstract void ReadRawData(EldeRaDocument document, PdfStreamInfo streamInfo, int width, int height,
											bool flag, out byte[] data);

		/// <summary>
		/// An image mask that reports BitsPerComponent 0 is treated as 1. Any depth other than 1
		/// throws, including 0 on an image that is not a mask.
		/// </summary>
		private void ValidateBitsPerComponent(PdfImage2 image, out int bitsPerComponent)
		{
			bitsPerComponent = image.BitsPerComponent;
			if (bitsPerComponent == 0 && image.ImageMask)
			{
				bitsPerComponent = 1;
			}

			if (bitsPerComponent != 1)
			{
				throw new Exception(string.Format(Strings.aj, bitsPerComponent));
			}
		}

		/// <summary>
		/// Bits are read high bit first, and each one selects palette[0] or palette[1]. Example:
		/// width 10 gives fullBytes 1 and fullPixels 8, so each row uses one whole byte for pixels
		/// 0 to 7, then the top two bits of a second byte for pixels 8 and 9. The low six bits of
		/// that second byte are skipped. dst must hold width * height elements, and pixels past the
		/// end of the source data are not written.
		/// </summary>
		private unsafe void ExpandBits<T>(byte* src, int srcLength, T* dst, int width, int height, T[] palette)
			where T : unmanaged
		{
			int fullBytes = width >> 3;
			int fullPixels = fullBytes << 3;

			byte* srcEnd = src + srcLength;

			for (int row = 0; row < height && src < srcEnd; row++)
			{
				for (int col = 0; col < fullBytes && src < srcEnd; col++, src++)
				{
					byte value = *src;
					*dst = palette[value >> 7 & 1];
					dst++;
					*dst = palette[value >> 6 & 1];
					dst++;
					*dst = palette[value >> 5 & 1];
					dst++;
					*dst = palette[value >> 4 & 1];
					dst++;
					*dst = palette[value >> 3 & 1];
					dst++;
					*dst = palette[value >> 2 & 1];
					dst++;
					*dst = palette[value >> 1 & 1];
					dst++;
					*dst = palette[value & 1];
					dst++;
				}

				// The partial byte is consumed only when the row needs pixels beyond the last
				// whole byte, which keeps the next row aligned to a byte boundary.
				if (fullPixels < width && src < srcEnd)
				{
					byte last = *src;
					int x = fullPixels;
					while (x < width)
					{
						*dst = palette[(last & 128) >> 7];
						x++;
						last <<= 1;
						dst++;
					}

					src++;
				}
			}
		}

		protected override unsafe byte[] DecodeBytes(EldeRaDocument document, PdfImage2 image, PdfStreamInfo streamInfo,
													 int width, int height)
		{
			this.ValidateBitsPerComponent(image, out int bitsPerComponent);

			DecodeRange[] ranges = ComputeDecodeRanges(image.GetDecode(), il.aay.b, 1, bitsPerComponent);

			this.ReadRawData(document, streamInfo, width, height, false, out byte[] raw);

			byte[] result = new byte[checked(width * height)];

			fixed (byte* rawPtr = raw)
			{
				fixed (byte* resultPtr = result)
				{
					byte* src = rawPtr;
					byte* dst = resultPtr;

					float min = ranges[0].DecodeMin;
					float step = ranges[0].DecodeStep;
					byte[] levels = new byte[2];
					for (int level = 0; level < 2; level++)
					{
						levels[level] = ScaleToByte(level, min, step);
					}

					this.ExpandBits<byte>(src, raw.Length, dst, width, height, levels);
				}
			}

			return result;
		}

		protected override byte[] DecodeRaw(EldeRaDocument document, PdfImage2 image, PdfStreamInfo streamInfo, int width,
											int height)
		{
			this.ReadRawData(document, streamInfo, width, height, false, out byte[] raw);
			return raw;
		}

		protected override unsafe GcBitmap DecodeBitmap(EldeRaDocument document, PdfImage2 image, PdfStreamInfo streamInfo,
														int width, int height, IColorKeyMask colorKey,
														ColorSpace2 colorSpace, uint fillColor, uint maskedColor)
		{
			this.ValidateBitsPerComponent(image, out int bitsPerComponent);

			float[] decode = image.GetDecode();
			bool isMask = image.ImageMask;

			byte[] data;
			int componentCount;
			DecodeRange[] ranges;
			ColorSpace2.ColorConverter converter;

			if (isMask)
			{
				// Masks ignore the color space, the decode ranges and the color key. Pixels take
				// only fillColor for bit 0 and maskedColor for bit 1, as assigned below.
				colorSpace = null;
				componentCount = 1;
				ranges = null;
				colorKey = null;
				converter = null;

				// mask-specific case: treat as 1bpp indexed with value 0 to color
				if (decode != null && decode.Length == 2 && FloatComparer.e(decode[0], 1f) &&
					FloatComparer.e(decode[1], 0f))
				{
					// inverted decode: swap colors
					BitFlags.bp(ref fillColor, ref maskedColor);
				}
			}
			else
			{
				if (colorSpace == null)
				{
					throw new Exception(Strings.v);
				}

				// Only single-component color spaces are accepted. A count of 0 or less throws one
				// message, and any other count above 1 throws another.
				componentCount = colorSpace.bg;
				if (componentCount <= 0)
				{
					throw new Exception(string.Format(Strings.t, colorSpace.GetType().Name));
				}

				if (componentCount != 1)
				{
					throw new Exception(string.Format(Strings.s, colorSpace.GetType().Name, componentCount));
				}

				converter = colorSpace.js();
				if (converter == null)
				{
					throw new Exception(string.Format(Strings.t, colorSpace.GetType().Name));
				}

				ranges = ComputeDecodeRanges(decode, converter, componentCount, bitsPerComponent);
			}

			this.ReadRawData(document, streamInfo, width, height, false, out data);

			// If anything below throws, the catch disposes the bitmap, so it is returned only
			// after a successful decode.
			GcBitmap bitmap = DocumentUtils.CreateLicensedRgbBitmap(width, height, false);
			try
			{
				fixed (byte* dataPtr = data)
				{
					byte* src = dataPtr;
					uint* dst = bitmap.u;

					// colors for 0 and 1 of mask, color for indexed
					uint[] colors = new uint[2];
					if (isMask)
					{
						colors[0] = fillColor;
						colors[1] = maskedColor;
					}
					else
					{
						float[] components = new float[componentCount];
						float min = ranges[0].DecodeMin;
						float step = ranges[0].DecodeStep;

						for (int index = 0; index < 2; index++)
						{
							// A color key that matches sample value 0 or 1 gives that entry
							// maskedColor. Otherwise the converter receives min + index * step;
							// for example, min 1 and step -1 pass 1 for index 0 and 0 for index 1.
							if (colorKey != null && colorKey.a(index))
							{
								colors[index] = maskedColor;
							}
							else
							{
								components[0] = min + index * step;
								converter.jx(components, out colors[index]);
							}
						}
					}

					this.ExpandBits<uint>(src, data.Length, dst, width, height, colors);
				}

				return bitmap;
			}
			catch
			{
				bitmap.Dispose();
				throw;
			}
		}
	}
}
