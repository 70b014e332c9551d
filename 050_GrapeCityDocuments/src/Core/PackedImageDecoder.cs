/*
 * Decodes packed samples of 1, 2, 4, 8 or 16 bits with any number of components, reading rows
 * straight from the stream. DecodeBytes produces one byte per pixel through a table of 1 <<
 * bitsPerComponent levels and the Unpack routines. DecodeBitmap fills a 32-bit bitmap by one of
 * four routes. Eight-bit three-component data with no Decode array and a matching converter is
 * copied directly. A single component uses a per-level color table. Three components use the
 * per-depth DecodeRgb routines. Other component counts use DecodeState's row delegates. Each row
 * loop stops at the first short read, and later rows are left unwritten.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
	/// <summary>
	///     Decoder for packed 1, 2, 4, 8 and 16 bpc formats with any number of components.
	///     We always convert to 32bpp.
	/// </summary>
	internal class PackedImageDecoder : ImageDecoder
	{
		/// <summary>
		/// Each row is read into buffer and its bits are expanded high bit first into palette
		/// entries, so palette needs 2 entries. When width is not a multiple of 8, the byte after
		/// the whole bytes supplies the top bits for the remaining pixels.
		/// </summary>
		private static unsafe void Unpack1<T>(Stream stream, T* dst, int width, int height, int stride, T[] palette)
			where T : unmanaged
		{
			byte[] buffer = new byte[stride];

			fixed (byte* bufferPtr = buffer)
			{
				int fullBytes = width >> 3;
				int fullPixels = fullBytes << 3;

				for (int y = 0; y < height; y++)
				{
					// A row counts only when a single Read call returns all stride bytes;
					// otherwise decoding stops and the rest of dst stays unwritten.
					int read = stream.Read(buffer, 0, stride);
					if (read < stride)
					{
						break;
					}

					byte* src = bufferPtr;

					int x = 0;
					while (x < fullBytes)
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

						x++;
						src++;
					}

					if (fullPixels < width)
					{
						byte last = *src;
						int pixel = fullPixels;
						while (pixel < width)
						{
							*dst = palette[(last & 128) >> 7];
							pixel++;
							last <<= 1;
							dst++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Each byte holds four 2-bit samples, top pair first, and palette needs 4 entries.
		/// Example: width 6 gives stride (12 + 7) / 8 = 2, fullBytes 1 and fullPixels 4. Pixels 4
		/// and 5 then come from bits 7-6 and 5-4 of the second byte.
		/// </summary>
		private static unsafe void Unpack2<T>(Stream stream, T* dst, int width, int height, int stride, T[] palette)
			where T : unmanaged
		{
			byte[] buffer = new byte[stride];

			fixed (byte* bufferPtr = buffer)
			{
				int fullBytes = width >> 2;
				int fullPixels = fullBytes << 2;

				for (int y = 0; y < height; y++)
				{
					int read = stream.Read(buffer, 0, stride);
					if (read < stride)
					{
						break;
					}

					byte* src = bufferPtr;
					int x = 0;
					while (x < fullBytes)
					{
						byte value = *src;
						*dst = palette[value >> 6 & 3];
						dst++;
						*dst = palette[value >> 4 & 3];
						dst++;
						*dst = palette[value >> 2 & 3];
						dst++;
						*dst = palette[value & 3];
						dst++;

						x++;
						src++;
					}

					if (fullPixels < width)
					{
						byte last = *src;
						int pixel = fullPixels;
						while (pixel < width)
						{
							*dst = palette[(last & 192) >> 6];
							pixel++;
							last <<= 2;
							dst++;
						}
					}
				}
			}
		}

		/// <summary>
		/// The high nibble comes first, and palette needs 16 entries. For an odd width, the last
		/// pixel takes the high nibble of the final byte, and that byte's low nibble is padding.
		/// </summary>
		private static unsafe void Unpack4<T>(Stream stream, T* dst, int width, int height, int stride, T[] palette)
			where T : unmanaged
		{
			byte[] buffer = new byte[stride];

			fixed (byte* bufferPtr = buffer)
			{
				int fullBytes = width >> 1;
				int fullPixels = fullBytes << 1;
				for (int y = 0; y < height; y++)
				{
					int read = stream.Read(buffer, 0, stride);
					if (read < stride)
					{
						break;
					}

					byte* src = bufferPtr;

					int x = 0;
					while (x < fullBytes)
					{
						byte value = *src;
						*dst = palette[value >> 4];
						dst++;
						*dst = palette[value & 15];
						dst++;

						x++;
						src++;
					}

					if (fullPixels < width)
					{
						byte last = *src;
						*dst = palette[last >> 4];
						dst++;
					}
				}
			}
		}

		/// <summary>
		/// Each sample byte indexes the palette directly, so palette needs 256 entries.
		/// </summary>
		private static unsafe void Unpack8<T>(Stream stream, T* dst, int width, int height, int stride, T[] palette)
			where T : unmanaged
		{
			byte[] buffer = new byte[stride];

			fixed (byte* bufferPtr = buffer)
			{
				for (int y = 0; y < height; y++)
				{
					int read = stream.Read(buffer, 0, stride);
					if (read < stride)
					{
						break;
					}

					byte* src = bufferPtr;

					int x = 0;
					while (x < width)
					{
						*dst = palette[*src];
						x++;
						src++;
						dst++;
					}
				}
			}
		}

		/// <summary>
		/// Samples are big-endian: bytes 0x12 and 0x34 form 0x1234 = 4660. The palette therefore
		/// needs 65536 entries, which is what callers build with 1 &lt;&lt; 16 levels.
		/// </summary>
		private static unsafe void Unpack16<T>(Stream stream, T* dst, int width, int height, int stride, T[] palette)
			where T : unmanaged
		{
			byte[] buffer = new byte[stride];

			fixed (byte* bufferPtr = buffer)
			{
				for (int y = 0; y < height; y++)
				{
					int read = stream.Read(buffer, 0, stride);
					if (read < stride)
					{
						break;
					}

					byte* src = bufferPtr;

					int x = 0;
					while (x < width)
					{
						int value = *src << 8;
						src++;
						value |= *src;
						src++;

						*dst = palette[value];
						x++;
						dst++;
					}
				}
			}
		}

		/// <summary>
		/// One color is computed for each possible sample value, so the converter runs once per
		/// level rather than once per pixel; at 4 bits that means 16 colors. Levels matched by the
		/// color key take maskedColor. The table is then passed to the Unpack routine for the
		/// depth, which writes the bitmap's pixels.
		/// </summary>
		private static unsafe void DecodeSingleComponent(Stream stream, GcBitmap bitmap, int width, int height,
														 int bitsPerComponent, DecodeRange[] ranges,
														 IColorKeyMask colorKey, uint maskedColor,
														 ColorSpace2.ColorConverter converter)
		{
			int levelCount = 1 << bitsPerComponent;
			uint[] colors = new uint[levelCount];

			float min = ranges[0].DecodeMin;
			float step = ranges[0].DecodeStep;
			float[] components = new float[1];

			for (int level = 0; level < levelCount; level++)
			{
				if (colorKey != null && colorKey.a(level))
				{
					colors[level] = maskedColor;
				}
				else
				{
					components[0] = min + level * step;
					converter.jx(components, out colors[level]);
				}
			}

			uint* dst = bitmap.u;

			// The row stride rounds up to whole bytes: width 10 at 2 bits gives (20 + 7) / 8 = 3.
			int stride = checked(width * bitsPerComponent + 7) / 8;

			if (bitsPerComponent == 1)
			{
				PackedImageDecoder.Unpack1<uint>(stream, dst, width, height, stride, colors);
			}
			else if (bitsPerComponent == 2)
			{
				PackedImageDecoder.Unpack2<uint>(stream, dst, width, height, stride, colors);
			}
			else if (bitsPerComponent == 4)
			{
				PackedImageDecoder.Unpack4<uint>(stream, dst, width, height, stride, colors);
			}
			else if (bitsPerComponent == 8)
			{
				PackedImageDecoder.Unpack8<uint>(stream, dst, width, height, stride, colors);
			}
			else if (bitsPerComponent == 16)
			{
				PackedImageDecoder.Unpack16<uint>(stream, dst, width, height, stride, colors);
			}
		}

		/// <summary>
		/// Returns one byte per pixel, row-major, width * height bytes in total. Depths outside 1,
		/// 2, 4, 8 and 16 throw before anything is read.
		/// </summary>
		protected override unsafe byte[] DecodeBytes(EldeRaDocument document, PdfImage2 image, PdfStreamInfo streamInfo,
													 int width, int height)
		{
			int bitsPerComponent = image.BitsPerComponent;

			if (bitsPerComponent != 1 && bitsPerComponent != 2 && bitsPerComponent != 4 && bitsPerComponent != 8 &&
				bitsPerComponent != 16)
			{
				throw new Exception(string.Format(Strings.aj, bitsPerComponent));
			}

			float[] decode = image.GetDecode();

			byte[] result;
			// With no Decode array and 8 bits, the stream bytes are returned as they are if all
			// width * height bytes arrive. Otherwise ReadBytes returns null and decoding continues
			// through the lookup table below.
			if (decode == null && bitsPerComponent == 8)
			{
				result = PackedImageDecoder.ReadBytes(streamInfo.Stream, width, height);
				if (result != null)
				{
					return result;
				}
			}

			// levels[L] is ScaleToByte(L, min, step) for every possible sample value L, and each
			// Unpack routine maps samples through this table. At 16 bits the table has 65536
			// entries.
			DecodeRange[] ranges = ComputeDecodeRanges(decode, il.aay.b, 1, bitsPerComponent);

			float min = ranges[0].DecodeMin;
			float step = ranges[0].DecodeStep;
			int levelCount = 1 << bitsPerComponent;
			byte[] levels = new byte[levelCount];

			for (int level = 0; level < levelCount; level++)
			{
				levels[level] = ScaleToByte(level, min, step);
			}

			result = new byte[checked(width * height)];

			fixed (byte* resultPtr = result)
			{
				int stride = checked(width * bitsPerComponent + 7) / 8;

				if (bitsPerComponent == 1)
				{
					PackedImageDecoder.Unpack1<byte>(streamInfo.Stream, resultPtr, width, height, stride, levels);
				}
				else if (bitsPerComponent == 2)
				{
					PackedImageDecoder.Unpack2<byte>(streamInfo.Stream, resultPtr, width, height, stride, levels);
				}
				else if (bitsPerComponent == 4)
				{
					PackedImageDecoder.Unpack4<byte>(streamInfo.Stream, resultPtr, width, height, stride, levels);
				}
				else if (bitsPerComponent == 8)
				{
					PackedImageDecoder.Unpack8<byte>(streamInfo.Stream, resultPtr, width, height, stride, levels);
				}
				else if (bitsPerComponent == 16)
				{
					PackedImageDecoder.Unpack16<byte>(streamInfo.Stream, resultPtr, width, height, stride, levels);
				}
			}

			return result;
		}

		protected override GcBitmap DecodeBitmap(EldeRaDocument document, PdfImage2 image, PdfStreamInfo streamInfo,
												 int width, int height, IColorKeyMask colorKey, ColorSpace2 colorSpace,
												 uint fillColor, uint maskedColor)
		{
			// DecodeState carries the parameters and scratch buffers that the row delegates read
			// for component counts other than 1 and 3. The fields set before the try are also
			// passed to the single- and three-component routines.
			PackedImageDecoder.DecodeState state = new();
			state.ColorKey = colorKey;
			state.MaskedColor = maskedColor;
			state.Width = width;

			if (colorSpace == null)
			{
				throw new Exception(Strings.v);
			}

			state.ComponentCount = colorSpace.bg;

			if (state.ComponentCount <= 0)
			{
				throw new Exception(string.Format(Strings.t, colorSpace.GetType().Name));
			}

			state.BitsPerComponent = image.BitsPerComponent;

			if (state.BitsPerComponent != 1 && state.BitsPerComponent != 2 && state.BitsPerComponent != 4 &&
				state.BitsPerComponent != 8 && state.BitsPerComponent != 16)
			{
				throw new Exception(string.Format(Strings.aj, state.BitsPerComponent));
			}

			state.ColorConverter = colorSpace.js();

			if (state.ColorConverter == null)
			{
				throw new Exception(string.Format(Strings.t, colorSpace.GetType().Name));
			}

			// The bitmap is created before the try so that the catch can dispose it on any later
			// failure.
			state.Bitmap = DocumentUtils.CreateLicensedRgbBitmap(state.Width, height, false);

			try
			{
				float[] decode = image.GetDecode();

				// The direct copy applies only to three-component samples whose converter is the
				// shared constant itself.
				if (state.BitsPerComponent == 8 && decode == null && state.ComponentCount == 3)
				{
					// When this branch returns, no decode ranges are computed and the converter is
					// not called. Pixels are packed straight from the stream bytes.
					if ((ReferenceEquals(state.ColorConverter, @in.ColorSpaceConstants.b) ||
						 (state.ColorConverter is io.IndexedColorSpace indexed &&
						  ReferenceEquals(indexed.g, @in.ColorSpaceConstants.b))) &&
						PackedImageDecoder.TryCopyRgb8(streamInfo.Stream, state.Bitmap, state.ColorKey))
					{
						return state.Bitmap;
					}
				}

				state.DecodeRanges = ComputeDecodeRanges(decode, state.ColorConverter, state.ComponentCount,
														 state.BitsPerComponent);

				// Bits per row are rounded up to whole bytes. Example: width 3 at 2 bits with 2
				// components is 12 bits, and 12 / 8 = 1 with a remainder, so rowBytes becomes 2.
				int rowBits = checked(state.Width * state.BitsPerComponent * state.ComponentCount);

				int rowBytes = rowBits / 8;
				if (rowBits % 8 != 0)
				{
					rowBytes++;
				}

				// The extra byte lets UnpackBitRows load RowBuffer[index] after stepping past the
				// last data byte without going out of range.
				state.RowBuffer = new byte[rowBytes + 1];
				state.ComponentValues = new int[state.ComponentCount];
				state.DecodedValues = new float[state.ComponentCount];
				state.Column = 0;

				// Subtraction binds before the shift, so this is 255 >> (8 - bits): 1 bit gives 1,
				// 2 bits give 3 and 4 bits give 15. SamplesPerByte is then 8, 4 or 2. Only
				// UnpackBitRows reads these two fields.
				state.SampleMask = (byte)(byte.MaxValue >> 8 - state.BitsPerComponent);
				state.SamplesPerByte = 8 / state.BitsPerComponent;

				// most common case, there's a dedicated algorithm

				if (state.ComponentCount == 1)
				{
					PackedImageDecoder.DecodeSingleComponent(streamInfo.Stream, state.Bitmap, state.Width, height,
															 state.BitsPerComponent, state.DecodeRanges, state.ColorKey,
															 state.MaskedColor, state.ColorConverter);

					return state.Bitmap;
				}

				if (state.ComponentCount == 3)
				{
					PackedImageDecoder.DecodeRgb(streamInfo.Stream, state.Bitmap, state.Width, height,
												 state.BitsPerComponent, state.DecodeRanges, state.ColorKey,
												 state.MaskedColor, state.ColorConverter);

					return state.Bitmap;
				}

				// Depths 1, 2 and 4 share the bit unpacker, while 8 and 16 copy whole bytes or
				// big-endian byte pairs. Each delegate decodes the current RowBuffer into bitmap
				// row state.Column.
				Action decodeRow = state.BitsPerComponent switch
				{
					1 => new Action(state.UnpackBitRows),
					2 => new Action(state.UnpackBitRows),
					4 => new Action(state.UnpackBitRows),
					8 => new Action(state.CopyByteRows),
					16 => new Action(state.CopyWordRows),
					_ => null
				};

				// Column serves as the row index here. Each pass reads one row of rowBytes,
				// decodes it into that row and then advances, and a short read ends the loop with
				// later rows unwritten.
				state.Column = 0;

				while (state.Column < height)
				{
					int read = streamInfo.Stream.Read(state.RowBuffer, 0, rowBytes);
					if (read < rowBytes)
					{
						break;
					}

					decodeRow();
					state.Column++;
				}

				return state.Bitmap;
			}
			catch
			{
				state.Bitmap.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Each R, G, B byte triple is packed as 0xFF000000 | R &lt;&lt; 16 | G &lt;&lt; 8 | B; for
		/// example, bytes 0x10, 0x20, 0x30 give 0xFF102030. The method returns true even when rows
		/// end early, so the caller never falls back once this method is called.
		/// </summary>
		private static unsafe bool TryCopyRgb8(Stream stream, GcBitmap bitmap, IColorKeyMask colorKey)
		{
			int height = bitmap.PixelHeight;
			int width = bitmap.PixelWidth;

			int stride = checked(3 * bitmap.PixelWidth);

			byte[] row = new byte[stride];
			fixed (byte* rowPtr = row)
			{
				uint* dst = bitmap.u;

				// Without a color key, no per-pixel test is needed. With a key, a pixel whose
				// three raw bytes match is stored as 0, which zeroes alpha as well, instead of
				// maskedColor.
				if (colorKey is null)
				{
					// RGB
					for (int y = 0; y < height; y++)
					{
						int read = stream.Read(row, 0, stride);
						if (read < stride)
						{
							break;
						}

						byte* src = rowPtr;
						for (int x = 0; x < width; ++x)
						{
							uint pixel = 0xFF00_0000;
							pixel |= (uint)*src << 16;
							src++;
							pixel |= (uint)*src << 8;
							src++;
							pixel |= *src;
							src++;
							*dst = pixel;
							dst++;
						}
					}
				}
				else
				{
					// RGB with color key masking
					for (int y = 0; y < height; y++)
					{
						int read = stream.Read(row, 0, stride);
						if (read < stride)
						{
							break;
						}

						byte* src = rowPtr;
						for (int x = 0; x < width; x++)
						{
							uint pixel = 0xFF00_0000;
							int red = *src;
							src++;
							int green = *src;
							src++;
							int blue = *src;
							src++;

							if (colorKey != null && colorKey.b(red, green, blue))
							{
								pixel = 0;
							}
							else
							{
								pixel |= (uint)red << 16;
								pixel |= (uint)green << 8;
								pixel |= (uint)blue;
							}

							*dst = pixel;
							dst++;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Returns null unless the stream delivers all width * height bytes, which makes
		/// the caller fall back to the general path.
		/// </summary>
		private static byte[] ReadBytes(Stream stream, int width, int height)
		{
			int length = checked(width * height);

			byte[] data = new byte[length];
			int read = 0;
			int chunk;
			// The loop keeps reading until length bytes are filled or Read returns 0. This way
			// data arriving in several chunks still counts as complete.
			while (read < length && (chunk = stream.Read(data, read, length - read)) > 0)
			{
				read += chunk;
			}

			if (read != length)
			{
				return null;
			}

			return data;
		}

		/// <summary>
		/// PackedImageDecoder declares no instance fields, so this single instance can serve every
		/// caller.
		/// </summary>
		public static readonly PackedImageDecoder Instance = new();

		/// <summary>
		/// The color key is tested on the raw integer samples before any decoding. Otherwise each
		/// sample c becomes min + c * step for its component, and the converter's color is stored
		/// without changing alpha. dst advances by one pixel either way, and components is
		/// caller-owned scratch space reused for every pixel.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static unsafe void WritePixel(ref uint* dst, int c0, int c1, int c2, IColorKeyMask colorKey,
											  ColorSpace2.ColorConverter converter, uint maskedColor,
											  float[] components, float min0, float step0, float min1, float step1,
											  float min2, float step2)
		{
			if (colorKey != null && colorKey.b(c0, c1, c2))
			{
				*dst = maskedColor;
			}
			else
			{
				components[2] = min2 + c2 * step2;
				components[1] = min1 + c1 * step1;
				components[0] = min0 + c0 * step0;
				converter.jx(components, out uint color);
				*dst = color;
			}

			dst++;
		}

		/// <summary>
		/// Returns bit shift of the current byte, then moves to the next byte after bit 0, with
		/// shift reset to 7. Callers start with shift 7 on a byte boundary.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static unsafe int ReadBit(ref byte* src, ref int shift)
		{
			int value = *src >> shift & 1;
			shift--;
			if (shift < 0)
			{
				shift = 7;
				src++;
			}

			return value;
		}

		/// <summary>
		/// Three 1-bit samples per pixel means 8 pixels fill exactly 24 bits, or 3 bytes. Each
		/// group unrolls those 8 pixels, and pixels 2 and 5 of the group take bits across a byte
		/// boundary. Because groups end on a byte boundary, leftover pixels are read with ReadBit
		/// from bit 7 of the next byte. Example: width 9 gives stride (27 + 7) / 8 = 4, one group
		/// over bytes 0 to 2, and pixel 8 from bits 7 to 5 of byte 3.
		/// </summary>
		private static unsafe void DecodeRgb1(Stream stream, uint* dst, int width, int height, int stride,
											  IColorKeyMask colorKey, ColorSpace2.ColorConverter converter,
											  uint maskedColor, float min0, float step0, float min1, float step1,
											  float min2, float step2)
		{
			byte[] buffer = new byte[stride];

			float[] components = new float[3];
			fixed (byte* bufferPtr = buffer)
			{
				int groups = width >> 3;
				int groupPixels = groups << 3;

				for (int y = 0; y < height; y++)
				{
					int read = stream.Read(buffer, 0, stride);
					if (read < stride)
					{
						break;
					}

					byte* src = bufferPtr;

					int c0, c1, c2;

					for (int group = 0; group < groups; group++)
					{
						byte value = *src;
						c0 = value >> 7 & 1;
						c1 = value >> 6 & 1;
						c2 = value >> 5 & 1;
						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);

						c0 = value >> 4 & 1;
						c1 = value >> 3 & 1;
						c2 = value >> 2 & 1;
						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);

						c0 = value >> 1 & 1;
						c1 = value & 1;

						src++;
						value = *src;
						c2 = value >> 7 & 1;
						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);

						c0 = value >> 6 & 1;
						c1 = value >> 5 & 1;
						c2 = value >> 4 & 1;
						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);

						c0 = value >> 3 & 1;
						c1 = value >> 2 & 1;
						c2 = value >> 1 & 1;
						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);

						c0 = value & 1;

						src++;
						value = *src;
						c1 = value >> 7 & 1;
						c2 = value >> 6 & 1;
						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);

						c0 = value >> 5 & 1;
						c1 = value >> 4 & 1;
						c2 = value >> 3 & 1;
						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);

						c0 = value >> 2 & 1;
						c1 = value >> 1 & 1;
						c2 = value & 1;

						src++;

						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);
					}

					if (groupPixels < width)
					{
						int shift = 7;
						for (int x = groupPixels; x < width; x++)
						{
							c0 = PackedImageDecoder.ReadBit(ref src, ref shift);
							c1 = PackedImageDecoder.ReadBit(ref src, ref shift);
							c2 = PackedImageDecoder.ReadBit(ref src, ref shift);
							PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor,
														  components, min0, step0, min1, step1, min2, step2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Same as ReadBit for 2-bit samples: shift steps through 6, 4, 2 and 0, then wraps to 6 on
		/// the next byte.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static unsafe int ReadBits2(ref byte* src, ref int shift)
		{
			int value = *src >> shift & 3;
			shift -= 2;
			if (shift < 0)
			{
				shift = 6;
				src++;
			}

			return value;
		}

		/// <summary>
		/// Three 2-bit samples per pixel means 4 pixels fill 24 bits, or 3 bytes. Within a group,
		/// pixel 1 takes its first sample from byte 0 and pixel 2 takes its last sample from byte
		/// 2. Leftover pixels use ReadBits2 starting at the top pair of the next byte.
		/// </summary>
		private static unsafe void DecodeRgb2(Stream stream, uint* dst, int width, int height, int stride,
											  IColorKeyMask colorKey, ColorSpace2.ColorConverter converter,
											  uint maskedColor, float min0, float step0, float min1, float step1,
											  float min2, float step2)
		{
			byte[] buffer = new byte[stride];

			float[] components = new float[3];

			fixed (byte* bufferPtr = buffer)
			{
				int groups = width >> 2;
				int groupPixels = groups << 2;

				for (int y = 0; y < height; y++)
				{
					int read = stream.Read(buffer, 0, stride);
					if (read < stride)
					{
						break;
					}

					byte* src = bufferPtr;

					int c0, c1, c2;

					for (int group = 0; group < groups; group++)
					{
						byte value = *src;
						c0 = value >> 6 & 3;
						c1 = value >> 4 & 3;
						c2 = value >> 2 & 3;
						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);

						c0 = value & 3;
						src++;
						value = *src;

						c1 = value >> 6 & 3;
						c2 = value >> 4 & 3;
						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);

						c0 = value >> 2 & 3;
						c1 = value & 3;
						src++;
						value = *src;

						c2 = value >> 6 & 3;
						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);

						c0 = value >> 4 & 3;
						c1 = value >> 2 & 3;
						c2 = value & 3;

						src++;

						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);
					}

					if (groupPixels < width)
					{
						int shift = 6;
						for (int x = groupPixels; x < width; x++)
						{
							c0 = PackedImageDecoder.ReadBits2(ref src, ref shift);
							c1 = PackedImageDecoder.ReadBits2(ref src, ref shift);
							c2 = PackedImageDecoder.ReadBits2(ref src, ref shift);
							PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor,
														  components, min0, step0, min1, step1, min2, step2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Three 4-bit samples per pixel means 2 pixels fill 3 bytes. Pixel 0 takes both nibbles of
		/// byte 0 and the high nibble of byte 1, and pixel 1 takes the low nibble of byte 1 and
		/// both nibbles of byte 2.
		/// </summary>
		private static unsafe void DecodeRgb4(Stream stream, uint* dst, int width, int height, int stride,
											  IColorKeyMask colorKey, ColorSpace2.ColorConverter converter,
											  uint maskedColor, float min0, float step0, float min1, float step1,
											  float min2, float step2)
		{
			byte[] buffer = new byte[stride];

			float[] components = new float[3];
			fixed (byte* bufferPtr = buffer)
			{
				int groups = width >> 1;
				int groupPixels = groups << 1;

				for (int y = 0; y < height; y++)
				{
					int read = stream.Read(buffer, 0, stride);
					if (read < stride)
					{
						break;
					}

					byte* src = bufferPtr;

					int c0, c1, c2;

					for (int group = 0; group < groups; group++)
					{
						byte value = *src;
						c0 = value >> 4;
						c1 = value & 15;
						src++;
						value = *src;
						c2 = value >> 4;
						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);

						c0 = value & 15;
						src++;
						value = *src;
						c1 = value >> 4;
						c2 = value & 15;
						src++;
						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);
					}

					// For an odd width, the last pixel spans one and a half bytes. Example: width
					// 3 gives stride (36 + 7) / 8 = 5, with one group over bytes 0 to 2 and the
					// last pixel over bytes 3 and 4.
					if (groupPixels < width)
					{
						byte last = *src;
						c0 = last >> 4;
						c1 = last & 15;
						src++;
						last = *src;
						c2 = last >> 4;
						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);
					}
				}
			}
		}

		/// <summary>
		/// Three bytes per pixel go through WritePixel. This route is reached when the direct copy
		/// in DecodeBitmap was not taken, for example because a Decode array is present or the
		/// converter is a different one.
		/// </summary>
		private static unsafe void DecodeRgb8(Stream stream, uint* dst, int width, int height, int stride,
											  IColorKeyMask colorKey, ColorSpace2.ColorConverter converter,
											  uint maskedColor, float min0, float step0, float min1, float step1,
											  float min2, float step2)
		{
			byte[] buffer = new byte[stride];

			float[] components = new float[3];

			fixed (byte* bufferPtr = buffer)
			{
				for (int y = 0; y < height; y++)
				{
					int read = stream.Read(buffer, 0, stride);
					if (read < stride)
					{
						break;
					}

					byte* src = bufferPtr;

					for (int x = 0; x < width; x++)
					{
						int c0 = *src++;
						int c1 = *src++;
						int c2 = *src++;
						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);
					}
				}
			}
		}

		/// <summary>
		/// Six bytes per pixel, with each component read big-endian as a high byte then a low byte.
		/// </summary>
		private static unsafe void DecodeRgb16(Stream stream, uint* dst, int width, int height, int stride,
											   IColorKeyMask colorKey, ColorSpace2.ColorConverter converter,
											   uint maskedColor, float min0, float step0, float min1, float step1,
											   float min2, float step2)
		{
			byte[] buffer = new byte[stride];

			float[] components = new float[3];

			fixed (byte* bufferPtr = buffer)
			{
				for (int y = 0; y < height; y++)
				{
					int read = stream.Read(buffer, 0, stride);
					if (read < stride)
					{
						break;
					}

					byte* src = bufferPtr;

					for (int x = 0; x < width; x++)
					{
						int c0 = *src++ << 8;
						c0 |= *src++;
						int c1 = *src++ << 8;
						c1 |= *src++;
						int c2 = *src++ << 8;
						c2 |= *src++;

						PackedImageDecoder.WritePixel(ref dst, c0, c1, c2, colorKey, converter, maskedColor, components,
													  min0, step0, min1, step1, min2, step2);
					}
				}
			}
		}

		/// <summary>
		/// The per-depth routines receive the three decode ranges as separate min and step values,
		/// so ranges must hold at least three entries.
		/// </summary>
		private static unsafe void DecodeRgb(Stream stream, GcBitmap bitmap, int width, int height,
											 int bitsPerComponent, DecodeRange[] ranges, IColorKeyMask colorKey,
											 uint maskedColor, ColorSpace2.ColorConverter converter)
		{
			float min0 = ranges[0].DecodeMin;
			float step0 = ranges[0].DecodeStep;
			float min1 = ranges[1].DecodeMin;
			float step1 = ranges[1].DecodeStep;
			float min2 = ranges[2].DecodeMin;
			float step2 = ranges[2].DecodeStep;

			uint* dst = bitmap.u;

			// Three components share the row: width 5 at 4 bits gives (60 + 7) / 8 = 8 bytes per
			// row.
			int stride = checked(width * bitsPerComponent * 3 + 7) / 8;

			if (bitsPerComponent == 1)
			{
				PackedImageDecoder.DecodeRgb1(stream, dst, width, height, stride, colorKey, converter, maskedColor,
											  min0, step0, min1, step1, min2, step2);
			}
			else if (bitsPerComponent == 2)
			{
				PackedImageDecoder.DecodeRgb2(stream, dst, width, height, stride, colorKey, converter, maskedColor,
											  min0, step0, min1, step1, min2, step2);
			}
			else if (bitsPerComponent == 4)
			{
				PackedImageDecoder.DecodeRgb4(stream, dst, width, height, stride, colorKey, converter, maskedColor,
											  min0, step0, min1, step1, min2, step2);
			}
			else if (bitsPerComponent == 8)
			{
				PackedImageDecoder.DecodeRgb8(stream, dst, width, height, stride, colorKey, converter, maskedColor,
											  min0, step0, min1, step1, min2, step2);
			}
			else if (bitsPerComponent == 16)
			{
				PackedImageDecoder.DecodeRgb16(stream, dst, width, height, stride, colorKey, converter, maskedColor,
											   min0, step0, min1, step1, min2, step2);
			}
		}

		/// <summary>
		/// Scratch state for the general path. ComponentValues holds the raw samples of the current
		/// pixel, and DecodedValues holds their decoded values for the converter.
		/// </summary>
		private sealed class DecodeState
		{
			public IColorKeyMask ColorKey;
			public uint MaskedColor;
			public int ComponentCount;
			public ColorSpace2.ColorConverter ColorConverter;
			public GcBitmap Bitmap;
			public int BitsPerComponent;
			public int Width;
			public int[] ComponentValues;
			public DecodeRange[] DecodeRanges;
			public float[] DecodedValues;
			/// <summary>
			/// Row index into Bitmap used by WritePixelRow, advanced by DecodeBitmap after each
			/// row.
			/// </summary>
			public int Column;
			public int SamplesPerByte;
			public byte[] RowBuffer;
			public byte SampleMask;

			/// <summary>
			/// Writes pixel x of row Column. Color key matching uses the raw samples, and a match
			/// stores MaskedColor unchanged.
			/// </summary>
			internal void WritePixelRow(int x)
			{
				uint color;
				if (ColorKey != null && ColorKey.d(ComponentValues))
				{
					color = MaskedColor;
				}
				else
				{
					for (int component = 0; component < ComponentCount; component++)
					{
						DecodeRange range = DecodeRanges[component];
						DecodedValues[component] = range.DecodeMin + ComponentValues[component] * range.DecodeStep;
					}

					ColorConverter.jx(DecodedValues, out color);
					// Alpha is forced to 0xFF on converted colors here.
					color |= 0xFF00_0000;
				}

				Bitmap[x, Column] = color;
			}

			/// <summary>
			/// slot counts down from SamplesPerByte - 1 to 0, and each sample is (value &gt;&gt;
			/// slot * BitsPerComponent) &amp; SampleMask. Samples run continuously through the row,
			/// so a pixel can span two bytes. Example at 2 bits with 3 components: pixel 0 uses
			/// slots 3, 2 and 1 of byte 0, while pixel 1 uses slot 0 of byte 0 and slots 3 and 2 of
			/// byte 1.
			/// </summary>
			internal void UnpackBitRows()
			{
				int index = 0;
				int slot = SamplesPerByte - 1;
				byte value = RowBuffer[index];

				for (int x = 0; x < Width; x++)
				{
					for (int component = 0; component < ComponentCount; component++)
					{
						ComponentValues[component] = value >> slot * BitsPerComponent & SampleMask;
						slot--;
						if (slot < 0)
						{
							slot = SamplesPerByte - 1;
							index++;
							value = RowBuffer[index];
						}
					}

					WritePixelRow(x);
				}
			}

			/// <summary>
			/// One byte per sample, with each pixel's components stored next to each other.
			/// </summary>
			internal void CopyByteRows()
			{
				int index = 0;
				for (int x = 0; x < Width; x++)
				{
					int component = 0;
					while (component < ComponentCount)
					{
						ComponentValues[component] = RowBuffer[index];
						component++;
						index++;
					}

					WritePixelRow(x);
				}
			}

			/// <summary>
			/// Two bytes per sample, high byte first, so bytes 0x01 and 0x00 give 256.
			/// </summary>
			internal void CopyWordRows()
			{
				int index = 0;
				for (int x = 0; x < Width; x++)
				{
					int component = 0;
					while (component < ComponentCount)
					{
						ComponentValues[component] = RowBuffer[index] << 8 | RowBuffer[index + 1];
						component++;
						index += 2;
					}

					WritePixelRow(x);
				}
			}
		}
	}
}
