/*
 * Error-diffusion dithering that quantizes ARGB pixels, or a strided line of bytes, to palette
 * indices and pushes each pixel's quantization error onto neighbours not yet processed.
 * DitherImage unpacks each channel of up to three rows into normalized float rows. DitherRow then
 * picks the nearest palette entry for every pixel and spreads the remainder with the chosen
 * kernel, and DitherImage writes the combined per-pixel indices as one byte or one nibble each.
 * After every image row the float rows of each channel rotate, and the buffer just finished is
 * refilled with the row three below. DitherBytes applies the same kernels to byte data whose
 * working values the caller puts in err0, and the PropagateError methods carry the Sierra-style
 * weights for three channels at once over int rows held in a DitherContext.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GrapeCity.Documents.Imaging;

namespace GrapeCity.Documents.Dithering
{
	/// <summary>
	/// 誤差拡散法によるディザリングを提供します。
	/// </summary>
	internal static partial class Dither
	{
		/// <summary>
		/// 誤差を周囲のピクセルへ拡散します。
		/// </summary>
		private static void PropagateErrorWide(Dither.DitherContext context, int x, int width,
			float error1, float error2, float error3)
		{
			// Spreads one pixel's three-channel error over 32 parts with the weights of
			// DitherRowSierra. The current row (context.e/f/g) gets 5 and 3 at x+1 and x+2. When
			// context.v is true, context.h/i/j get 2-4-5-4-2 across x-2..x+2. When context.w is
			// true, context.k/l/m get 2-3-2 across x-1..x+1. That totals 8 + 17 + 7 = 32, and the
			// limits drop any tap outside 0..width-1.
			int limit2 = width - 2;
			int limit1 = width - 1;

			// Dividing first makes each share a multiple of error/32; e.g. error1 = 64 gives 2 per
			// unit, so x+1 on the current row receives 10 and x+2 receives 6.
			error1 /= 32;
			error2 /= 32;
			error3 /= 32;

			float e1x5 = error1 * 5;
			float e2x5 = error2 * 5;
			float e3x5 = error3 * 5;
			float e1x4 = error1 * 4;
			float e2x4 = error2 * 4;
			float e3x4 = error3 * 4;
			float e1x3 = error1 * 3;
			float e2x3 = error2 * 3;
			float e3x3 = error3 * 3;
			float e1x2 = error1 * 2;
			float e2x2 = error2 * 2;
			float e3x2 = error3 * 2;

			int[] row1;
			int[] row2;
			int[] row3;

			row1 = context.e;
			row2 = context.f;
			row3 = context.g;

			// x+2 exists only while x < width-2; at x == width-2 only x+1 is in range, and at the
			// last column nothing on this row is touched.
			if (x < limit2)
			{
				row1[x + 1] = AddClampedError(row1[x + 1], e1x5);
				row2[x + 1] = AddClampedError(row2[x + 1], e2x5);
				row3[x + 1] = AddClampedError(row3[x + 1], e3x5);
				row1[x + 2] = AddClampedError(row1[x + 2], e1x3);
				row2[x + 2] = AddClampedError(row2[x + 2], e2x3);
				row3[x + 2] = AddClampedError(row3[x + 2], e3x3);
			}
			else if (x == limit2)
			{
				row1[x + 1] = AddClampedError(row1[x + 1], e1x5);
				row2[x + 1] = AddClampedError(row2[x + 1], e2x5);
				row3[x + 1] = AddClampedError(row3[x + 1], e3x5);
			}

			// Next-row taps run only when context.v is true; the x-2..x+2 window is trimmed on the
			// left by the x > 1 and x == 1 tests and on the right by the same limit2 tests.
			if (context.v)
			{
				row1 = context.h;
				row2 = context.i;
				row3 = context.j;

				if (x > 1)
				{
					row1[x - 2] = AddClampedError(row1[x - 2], e1x2);
					row2[x - 2] = AddClampedError(row2[x - 2], e2x2);
					row3[x - 2] = AddClampedError(row3[x - 2], e3x2);
					row1[x - 1] = AddClampedError(row1[x - 1], e1x4);
					row2[x - 1] = AddClampedError(row2[x - 1], e2x4);
					row3[x - 1] = AddClampedError(row3[x - 1], e3x4);
				}
				else if (x == 1)
				{
					row1[x - 1] = AddClampedError(row1[x - 1], e1x4);
					row2[x - 1] = AddClampedError(row2[x - 1], e2x4);
					row3[x - 1] = AddClampedError(row3[x - 1], e3x4);
				}

				row1[x] = AddClampedError(row1[x], e1x5);
				row2[x] = AddClampedError(row2[x], e2x5);
				row3[x] = AddClampedError(row3[x], e3x5);

				if (x < limit2)
				{
					row1[x + 1] = AddClampedError(row1[x + 1], e1x4);
					row2[x + 1] = AddClampedError(row2[x + 1], e2x4);
					row3[x + 1] = AddClampedError(row3[x + 1], e3x4);
					row1[x + 2] = AddClampedError(row1[x + 2], e1x2);
					row2[x + 2] = AddClampedError(row2[x + 2], e2x2);
					row3[x + 2] = AddClampedError(row3[x + 2], e3x2);
				}
				else if (x == limit2)
				{
					row1[x + 1] = AddClampedError(row1[x + 1], e1x4);
					row2[x + 1] = AddClampedError(row2[x + 1], e2x4);
					row3[x + 1] = AddClampedError(row3[x + 1], e3x4);
				}
			}

			// Third-row taps need context.w to be true; they span only x-1..x+1, so limit1 rather
			// than limit2 guards the right side.
			if (context.w)
			{
				row1 = context.k;
				row2 = context.l;
				row3 = context.m;

				if (x != 0)
				{
					row1[x - 1] = AddClampedError(row1[x - 1], e1x2);
					row2[x - 1] = AddClampedError(row2[x - 1], e2x2);
					row3[x - 1] = AddClampedError(row3[x - 1], e3x2);
				}

				row1[x] = AddClampedError(row1[x], e1x3);
				row2[x] = AddClampedError(row2[x], e2x3);
				row3[x] = AddClampedError(row3[x], e3x3);

				if (x < limit1)
				{
					row1[x + 1] = AddClampedError(row1[x + 1], e1x2);
					row2[x + 1] = AddClampedError(row2[x + 1], e2x2);
					row3[x + 1] = AddClampedError(row3[x + 1], e3x2);
				}
			}
		}

		/// <summary>
		/// 誤差を周囲のピクセルへ拡散します。
		/// </summary>
		private static void PropagateErrorMedium(Dither.DitherContext context, int x, int width,
			float error1, float error2, float error3)
		{
			// Same scheme as DitherRowTwoRowSierra over 16 parts: 4 and 3 to x+1 and x+2 on the
			// current row, and 1-2-3-2-1 across x-2..x+2 of context.h/i/j when context.v is true
			// (7 + 9 = 16). No third row is touched here.
			int limit2 = width - 2;

			error1 /= 16;
			error2 /= 16;
			error3 /= 16;

			float e1x3 = error1 * 3;
			float e2x3 = error2 * 3;
			float e3x3 = error3 * 3;
			float e1x2 = error1 * 2;
			float e2x2 = error2 * 2;
			float e3x2 = error3 * 2;

			int[] row1;
			int[] row2;
			int[] row3;

			row1 = context.e;
			row2 = context.f;
			row3 = context.g;

			if (x < limit2)
			{
				row1[x + 1] = AddClampedError(row1[x + 1], error1 * 4);
				row2[x + 1] = AddClampedError(row2[x + 1], error2 * 4);
				row3[x + 1] = AddClampedError(row3[x + 1], error3 * 4);
				row1[x + 2] = AddClampedError(row1[x + 2], e1x3);
				row2[x + 2] = AddClampedError(row2[x + 2], e2x3);
				row3[x + 2] = AddClampedError(row3[x + 2], e3x3);
			}
			else if (x == limit2)
			{
				row1[x + 1] = AddClampedError(row1[x + 1], error1 * 4);
				row2[x + 1] = AddClampedError(row2[x + 1], error2 * 4);
				row3[x + 1] = AddClampedError(row3[x + 1], error3 * 4);
			}

			if (context.v)
			{
				row1 = context.h;
				row2 = context.i;
				row3 = context.j;

				if (x > 1)
				{
					row1[x - 2] = AddClampedError(row1[x - 2], error1);
					row2[x - 2] = AddClampedError(row2[x - 2], error2);
					row3[x - 2] = AddClampedError(row3[x - 2], error3);
					row1[x - 1] = AddClampedError(row1[x - 1], e1x2);
					row2[x - 1] = AddClampedError(row2[x - 1], e2x2);
					row3[x - 1] = AddClampedError(row3[x - 1], e3x2);
				}
				else if (x == 1)
				{
					row1[x - 1] = AddClampedError(row1[x - 1], e1x2);
					row2[x - 1] = AddClampedError(row2[x - 1], e2x2);
					row3[x - 1] = AddClampedError(row3[x - 1], e3x2);
				}

				row1[x] = AddClampedError(row1[x], e1x3);
				row2[x] = AddClampedError(row2[x], e2x3);
				row3[x] = AddClampedError(row3[x], e3x3);

				if (x < limit2)
				{
					row1[x + 1] = AddClampedError(row1[x + 1], e1x2);
					row2[x + 1] = AddClampedError(row2[x + 1], e2x2);
					row3[x + 1] = AddClampedError(row3[x + 1], e3x2);
					row1[x + 2] = AddClampedError(row1[x + 2], error1);
					row2[x + 2] = AddClampedError(row2[x + 2], error2);
					row3[x + 2] = AddClampedError(row3[x + 2], error3);
				}
				else if (x == limit2)
				{
					row1[x + 1] = AddClampedError(row1[x + 1], e1x2);
					row2[x + 1] = AddClampedError(row2[x + 1], e2x2);
					row3[x + 1] = AddClampedError(row3[x + 1], e3x2);
				}
			}
		}

		/// <summary>
		/// 誤差を周囲のピクセルへ拡散します。
		/// </summary>
		private static void PropagateErrorNarrow(Dither.DitherContext context, int x, int width,
			float error1, float error2, float error3)
		{
			// Sierra Lite weights over 4 parts: half the error to x+1 on the current row, and a
			// quarter each to x-1 and x of context.h/i/j when context.v is true. At the last
			// column the right share is dropped; at column 0 the left-below share is.
			int limit1 = width - 1;

			error1 /= 4;
			error2 /= 4;
			error3 /= 4;

			int[] row1;
			int[] row2;
			int[] row3;

			row1 = context.e;
			row2 = context.f;
			row3 = context.g;

			if (x < limit1)
			{
				row1[x + 1] = AddClampedError(row1[x + 1], error1 * 2);
				row2[x + 1] = AddClampedError(row2[x + 1], error2 * 2);
				row3[x + 1] = AddClampedError(row3[x + 1], error3 * 2);
			}

			if (context.v)
			{
				row1 = context.h;
				row2 = context.i;
				row3 = context.j;

				if (x != 0)
				{
					row1[x - 1] = AddClampedError(row1[x - 1], error1);
					row2[x - 1] = AddClampedError(row2[x - 1], error2);
					row3[x - 1] = AddClampedError(row3[x - 1], error3);
				}

				row1[x] = AddClampedError(row1[x], error1);
				row2[x] = AddClampedError(row2[x], error2);
				row3[x] = AddClampedError(row3[x], error3);
			}
		}

		/// <summary>
		/// Quantizes height rows of width packed ARGB pixels at data into palette indices written
		/// to plane. Each channel with a non-null palette is dithered independently against its own
		/// palette, and the per-channel indices are concatenated into one value per pixel. Input
		/// rows are read at a stride of width pixels; output rows are written back to back.
		/// Palettes must be ascending and in the 0..1 scale UnpackChannels produces for the nearest
		/// search to work.
		/// </summary>
		internal unsafe static void DitherImage(uint* data, byte* plane, int width, int height, bool packed, bool lowNibbleFirst,
			DitheringMethod method, float[] alphaPalette, float[] redPalette, float[] greenPalette, float[] bluePalette)
		{
			// Each channel has three float rows: slot 0 is the row being dithered and slots 1 and
			// 2 are the next two, each holding the unpacked value plus error already diffused into
			// it. A channel with a null palette keeps all three null and is skipped throughout.
			float[] alpha0 = null;
			float[] alpha1 = null;
			float[] alpha2 = null;
			float[] red0 = null;
			float[] red1 = null;
			float[] red2 = null;
			float[] green0 = null;
			float[] green1 = null;
			float[] green2 = null;
			float[] blue0 = null;
			float[] blue1 = null;
			float[] blue2 = null;

			uint alphaCount = 0; // paletteAlpha数
			uint redCount = 0; // paletteRed数
			uint greenCount = 0; // paletteGreen数
			uint blueCount = 0; // paletteBlue数

			int redShift = 0; // paletteRedのshift数
			int greenShift = 0; // paletteGreenのshift数
			int blueShift = 0; // paletteBlueのshift数

			if (alphaPalette != null)
			{
				alpha0 = new float[width];

				// Rows below the image are never allocated, so the kernels see null and skip those
				// taps; e.g. height 2 leaves alpha2 null.
				if (height > 1)
					alpha1 = new float[width];

				if (height > 2)
					alpha2 = new float[width];

				// Alpha needs no shift because it is folded into each index first; every later
				// channel shifts it further left.
				alphaCount = (uint)alphaPalette.Length;
			}
			if (redPalette != null)
			{
				red0 = new float[width];

				if (height > 1)
					red1 = new float[width];

				if (height > 2)
					red2 = new float[width];

				redCount = (uint)redPalette.Length;
				// The shift is the bit width of this channel's palette. Counts that are not a
				// power of two from 2 to 128 give 0, so that channel's index is ORed into the
				// existing bits without making room.
				redShift = GetPaletteBits(redCount);
			}
			if (greenPalette != null)
			{
				green0 = new float[width];

				if (height > 1)
					green1 = new float[width];

				if (height > 2)
					green2 = new float[width];

				greenCount = (uint)greenPalette.Length;
				greenShift = GetPaletteBits(greenCount);
			}
			if (bluePalette != null)
			{
				blue0 = new float[width];

				if (height > 1)
					blue1 = new float[width];

				if (height > 2)
					blue2 = new float[width];

				blueCount = (uint)bluePalette.Length;
				blueShift = GetPaletteBits(blueCount);
			}

			// Preloads the first three image rows; data is advanced so it ends on the last row
			// loaded, which the refill at the bottom of the loop steps past.
			UnpackChannels(data, width, alpha0, red0, green0, blue0);
			if (height > 1)
				UnpackChannels(data += width, width, alpha1, red1, green1, blue1);
			if (height > 2)
				UnpackChannels(data += width, width, alpha2, red2, green2, blue2);

			uint* indices, cursor;
			// One uint per pixel (width * 4 bytes) holds the combined index of the current row;
			// this native block is released in the finally clause.
			indices = (uint*)Marshal.AllocHGlobal(width * 4);
			try
			{
				// Pinning a null palette array gives a null pointer, which is never dereferenced
				// because that channel's rows are null and DitherRow is not called for it.
				fixed (float* pAlpha = alphaPalette, pRed = redPalette, pGreen = greenPalette, pBlue = bluePalette)
				{
					// y：処理する行
					for (int y = 0; y < height; y++)
					{
						fq(indices, width, 0);

						if (alpha0 != null)
						{
							// Channels run in the fixed order alpha, red, green, blue, each
							// shifting the accumulated index left by its own bit width before
							// ORing in its index. Take red and green palettes of 4 entries, a blue
							// palette of 2, and an entry starting at zero: red 3, green 1, blue 0
							// give ((3 << 2) | 1) << 1 | 0 = 26.
							DitherRow(method, width, 0, alphaCount, pAlpha, indices, alpha0, alpha1, alpha2);

							float[] swapAlpha;
							// Rotates the rows so the next row becomes slot 0; the finished buffer
							// moves to slot 2, where it is refilled or dropped at the end of the
							// iteration.
							swapAlpha = alpha0;
							alpha0 = alpha1;
							alpha1 = alpha2;
							alpha2 = swapAlpha;
						}

						if (red0 != null)
						{
							DitherRow(method, width, redShift, redCount, pRed, indices, red0, red1, red2);
							float[] swapRed;
							swapRed = red0;
							red0 = red1;
							red1 = red2;
							red2 = swapRed;
						}

						if (green0 != null)
						{
							DitherRow(method, width, greenShift, greenCount, pGreen, indices, green0, green1, green2);
							float[] swapGreen;
							swapGreen = green0;
							green0 = green1;
							green1 = green2;
							green2 = swapGreen;
						}

						if (blue0 != null)
						{
							DitherRow(method, width, blueShift, blueCount, pBlue, indices, blue0, blue1, blue2);
							float[] swapBlue;
							swapBlue = blue0;
							blue0 = blue1;
							blue1 = blue2;
							blue2 = swapBlue;
						}

						// Emits the row's indices; plane keeps advancing across rows, so output
						// rows are contiguous with no padding.
						cursor = indices;
						int remaining = width;

						if (packed == false)
						{
							// One byte per pixel, unrolled by eight, with a plain loop for the
							// remaining zero to seven pixels; the cast keeps only the low 8 bits
							// of each index.
							while (remaining >= 8)
							{
								*plane = (byte)(*cursor);
								plane[1] = (byte)(cursor[1]);
								plane[2] = (byte)(cursor[2]);
								plane[3] = (byte)(cursor[3]);
								plane[4] = (byte)(cursor[4]);
								plane[5] = (byte)(cursor[5]);
								plane[6] = (byte)(cursor[6]);
								plane[7] = (byte)(cursor[7]);

								cursor += 8;
								plane += 8;
								remaining -= 8;
							}

							while (remaining != 0)
							{
								*plane = (byte)(*cursor);
								cursor++;
								plane++;
								remaining--;
							}
						}
						else
						{
							// Two pixels per byte: with lowNibbleFirst the first pixel goes in
							// bits 0-3 and the second in bits 4-7, otherwise the reverse. Each
							// index is expected to fit in four bits.
							if (lowNibbleFirst)
							{
								while (remaining >= 2)
								{
									*plane =
										(byte)(*cursor | cursor[1] << 4);

									cursor += 2;
									plane++;
									remaining -= 2;
								}

								// An odd width leaves one pixel, written alone in the low nibble,
								// so the next row starts on a fresh byte.
								if (remaining != 0)
								{
									*plane = (byte)(*cursor);
									cursor++;
									plane++;
								}
							}
							else
							{
								while (remaining >= 2)
								{
									*plane =
										(byte)(*cursor << 4 | cursor[1]);

									cursor += 2;
									plane++;
									remaining -= 2;
								}

								// With an odd width the lone last pixel takes the high nibble and
								// the low nibble stays zero.
								if (remaining != 0)
								{
									*plane = (byte)(*cursor << 4);
									cursor++;
									plane++;
								}
							}
						}

						// Row y+3 is loaded into the recycled slot-2 buffer, which now follows
						// rows y+1 and y+2. Past the image, slot 2 is set to null so the kernels
						// stop diffusing downward and never read stale values from the recycled
						// buffer. E.g. with height 5, rows 3 and 4 are loaded at y = 0 and 1, and
						// from y = 2 on slot 2 is null.
						if (y + 3 < height)
						{
							UnpackChannels(data = data + width, width, alpha2, red2, green2, blue2);
						}
						else
						{
							alpha2 = null;
							red2 = null;
							green2 = null;
							blue2 = null;
						}
					}
				}
			}
			finally
			{
				Marshal.FreeHGlobal((IntPtr)indices);
			}
		}

		/// <summary>
		/// Returns the number of bits an index needs for a power-of-two palette size from 2 to 128;
		/// e.g. 16 gives 4. Any other size, including 256, gives 0.
		/// </summary>
		private static int GetPaletteBits(uint count)
		{
			switch (count)
			{
				case 2: return 1;
				case 4: return 2;
				case 8: return 3;
				case 16: return 4;
				case 32: return 5;
				case 64: return 6;
				case 128: return 7;
				default: return 0;
			}
		}

		/// <summary>
		/// Converts count packed pixels into floats in 0..1, one array per channel: alpha from bits
		/// 24-31, red 16-23, green 8-15, blue 0-7, each divided by 255. E.g. 0x80FF4000 gives alpha
		/// 128/255 ≈ 0.502, red 1, green 64/255 ≈ 0.251 and blue 0. Each non-null array is filled
		/// from the same start pointer and overwritten, so any error it held is replaced.
		/// </summary>
		private unsafe static void UnpackChannels(uint* data, int count, float[] alphaErrors, float[] redErrors, float[] greenErrors, float[] blueErrors)
		{
			if (alphaErrors != null)
			{
				uint* alpha = data;

				fixed (float* alphaBase = alphaErrors)
				{
					float* alphaOut = alphaBase;
					int remaining = count;
					// Unrolled by four, then the remaining zero to three pixels one at a time.
					for (; remaining >= 4; remaining -= 4, alpha += 4, alphaOut += 4)
					{
						*alphaOut = (float)(*alpha >> 24) / 255f;
						alphaOut[1] = (float)(alpha[1] >> 24) / 255f;
						alphaOut[2] = (float)(alpha[2] >> 24) / 255f;
						alphaOut[3] = (float)(alpha[3] >> 24) / 255f;
					}
					for (; remaining != 0; remaining--, alpha++, alphaOut++)
						*alphaOut = (float)(*alpha >> 24) / 255f;
				}
			}

			if (redErrors != null)
			{
				uint* red = data;

				fixed (float* redBase = redErrors)
				{
					float* redOut = redBase;
					int remaining = count;
					for (; remaining >= 4; remaining -= 4, red += 4, redOut += 4)
					{
						*redOut = (float)((*red >> 16) & 0xff) / 255f;
						redOut[1] = (float)((red[1] >> 16) & 0xff) / 255f;
						redOut[2] = (float)((red[2] >> 16) & 0xff) / 255f;
						redOut[3] = (float)((red[3] >> 16) & 0xff) / 255f;
					}
					for (; remaining != 0; remaining--, red++, redOut++)
						*redOut = (float)((*red >> 16) & 0xff) / 255f;
				}
			}

			if (greenErrors != null)
			{
				uint* green = data;

				fixed (float* greenBase = greenErrors)
				{
					float* greenOut = greenBase;
					int remaining = count;
					for (; remaining >= 4; remaining -= 4, green += 4, greenOut += 4)
					{
						*greenOut = (float)((*green >> 8) & 0xff) / 255f;
						greenOut[1] = (float)((green[1] >> 8) & 0xff) / 255f;
						greenOut[2] = (float)((green[2] >> 8) & 0xff) / 255f;
						greenOut[3] = (float)((green[3] >> 8) & 0xff) / 255f;
					}
					for (; remaining != 0; remaining--, green++, greenOut++)
						*greenOut = (float)((*green >> 8) & 0xff) / 255f;
				}
			}

			if (blueErrors != null)
			{
				uint* blue = data;

				fixed (float* blueBase = blueErrors)
				{
					float* blueOut = blueBase;
					int remaining = count;
					for (; remaining >= 4; remaining -= 4, blue += 4, blueOut += 4)
					{
						*blueOut = (float)(*blue & 0xff) / 255f;
						blueOut[1] = (float)(blue[1] & 0xff) / 255f;
						blueOut[2] = (float)(blue[2] & 0xff) / 255f;
						blueOut[3] = (float)(blue[3] & 0xff) / 255f;
					}
					for (; remaining != 0; remaining--, blue++, blueOut++)
						*blueOut = (float)(*blue & 0xff) / 255f;
				}
			}
		}

		/// <summary>
		/// Quantizes one channel of one row. Each kernel picks the nearest palette entry for
		/// err0[i], shifts d[i] left by offset, ORs in the index and spreads the value minus the
		/// chosen entry forward. Only the rows a kernel uses are passed, and a null err1 or err2
		/// means that row lies below the image, so its share is dropped. Unknown methods throw
		/// NotImplementedException.
		/// </summary>
		private unsafe static void DitherRow(DitheringMethod ditheringMethod, int count, int offset, uint paletteCount, float* p, uint* d, float[] err0, float[] err1, float[] err2)
		{
			switch (ditheringMethod)
			{
				case DitheringMethod.NoDithering:
				{
					DitherRowNone(count, offset, paletteCount, p, d, err0);
					return;
				}
				case DitheringMethod.FloydSteinberg:
				{
					DitherRowFloydSteinberg(count, offset, paletteCount, p, d, err0, err1);
					return;
				}
				case DitheringMethod.JarvisJudiceNinke:
				{
					DitherRowJarvisJudiceNinke(count, offset, paletteCount, p, d, err0, err1, err2);
					return;
				}
				case DitheringMethod.Stucki:
				{
					DitherRowStucki(count, offset, paletteCount, p, d, err0, err1, err2);
					return;
				}
				case DitheringMethod.Atkinson:
				{
					DitherRowAtkinson(count, offset, paletteCount, p, d, err0, err1, err2);
					return;
				}
				case DitheringMethod.Burkes:
				{
					DitherRowBurkes(count, offset, paletteCount, p, d, err0, err1);
					return;
				}
				case DitheringMethod.Sierra:
				{
					DitherRowSierra(count, offset, paletteCount, p, d, err0, err1, err2);
					return;
				}
				case DitheringMethod.TwoRowSierra:
				{
					DitherRowTwoRowSierra(count, offset, paletteCount, p, d, err0, err1);
					return;
				}
				case DitheringMethod.SierraLite:
				{
					DitherRowSierraLite(count, offset, paletteCount, p, d, err0, err1);
					return;
				}
				default:
				{
					throw new NotImplementedException();
				}
			}
		}

		/// <summary>
		/// The search requires palette sorted ascending. It finds the first entry above value and
		/// compares the distance to it with the distance to the entry before, with ties going to
		/// the lower index. A value below the first entry gives 0, one at or above the last gives
		/// paletteCount - 1, and a one-entry palette gives 0.
		/// </summary>
		private unsafe static uint FindNearestPaletteIndex(float* palette, uint paletteCount, float value)
		{
			if (paletteCount == 2)
			{
				// E.g. palette {0, 1} and value 0.5: 0.5 < 0.5 is false, so the tie goes to index
				// 0.
				return ((palette[1] - value < value - *palette) ? 1u : 0u);
			}

			if (paletteCount == 4)
			{
				// Two tests pick the interval holding value, then a third picks its nearer end.
				// E.g. with {0, 1/3, 2/3, 1} and 0.4: not below 1/3, below 2/3, and 0.267 < 0.067
				// is false, so the result is 1.
				if (value < palette[1])
				{
					if (!(palette[1] - value < value - *palette))
					{
						return 0u;
					}

					return 1u;
				}

				if (value < palette[2])
				{
					if (!(palette[2] - value < value - palette[1]))
					{
						return 1u;
					}

					return 2u;
				}

				if (!(palette[3] - value < value - palette[2]))
				{
					return 2u;
				}

				return 3u;
			}

			float previous = *palette;
			palette++;

			// Linear scan for larger palettes; previous trails one entry behind palette.
			for (uint index = 1u; index < paletteCount; index++)
			{
				if (value < *palette)
				{
					if (!(*palette - value < value - previous))
					{
						return index - 1;
					}

					return index;
				}

				previous = *palette;
				palette++;
			}

			return paletteCount - 1;
		}

		/// <summary>
		/// No diffusion: each value maps straight to its nearest entry and err0 is left unchanged.
		/// </summary>
		private unsafe static void DitherRowNone(int count, int offset, uint paletteCount, float* p, uint* d, float[] err0)
		{
			for (int i = 0; i < count; i++)
			{
				*d = (*d << offset) | FindNearestPaletteIndex(p, paletteCount, err0[i]);
				d++;
			}
		}

		/// <summary>
		/// Floyd-Steinberg over 16 parts: 7 to the right, then 3, 5 and 1 below-left, below and
		/// below-right. Shares that would land outside the row are dropped, not redistributed. E.g.
		/// palette {0, 1} and value 0.3: index 0, error 0.3 / 16 = 0.01875, so err0[i+1] gains
		/// 0.13125 and err1[i] gains 0.09375.
		/// </summary>
		private unsafe static void DitherRowFloydSteinberg(int count, int offset, uint paletteCount, float* p, uint* d, float[] err0, float[] err1)
		{
			int last = count - 1;

			for (int i = 0; i < count; i++)
			{
				float error = err0[i];
				uint index = FindNearestPaletteIndex(p, paletteCount, error);
				*d = (*d << offset) | index;
				d++;
				// The error is signed: it is negative when the chosen entry lies above the working
				// value, which pulls neighbours down.
				error = (error - p[index]) / 16f;

				if (i < last)
				{
					err0[i + 1] += error * 7f;
				}

				if (err1 != null)
				{
					if (i > 0)
					{
						err1[i - 1] += error * 3f;
					}

					err1[i] += error * 5f;

					if (i < last)
					{
						err1[i + 1] += error;
					}
				}
			}
		}

		/// <summary>
		/// Jarvis-Judice-Ninke over 48 parts: 7 and 5 to the next two pixels, 3-5-7-5-3 across
		/// i-2..i+2 one row down, and 1-3-5-3-1 two rows down (12 + 23 + 13 = 48). lastButOne trims
		/// the right taps, and the i &gt; 1 and i == 1 tests trim the left ones.
		/// </summary>
		private unsafe static void DitherRowJarvisJudiceNinke(int count, int offset, uint paletteCount, float* p, uint* d, float[] err0, float[] err1, float[] err2)
		{
			int lastButOne = count - 2;

			for (int i = 0; i < count; i++)
			{
				float error = err0[i];
				uint index = FindNearestPaletteIndex(p, paletteCount, error);
				*d = (*d << offset) | index;
				d++;
				error = (error - p[index]) / 48f;
				float error7 = error * 7f;
				float error5 = error * 5f;
				float error3 = error * 3f;

				if (i < lastButOne)
				{
					err0[i + 1] += error7;
					err0[i + 2] += error5;
				}
				else if (i == lastButOne)
				{
					err0[i + 1] += error7;
				}

				if (err1 != null)
				{
					if (i > 1)
					{
						err1[i - 2] += error3;
						err1[i - 1] += error5;
					}
					else if (i == 1)
					{
						err1[i - 1] += error5;
					}

					err1[i] += error7;

					if (i < lastButOne)
					{
						err1[i + 1] += error5;
						err1[i + 2] += error3;
					}
					else if (i == lastButOne)
					{
						err1[i + 1] += error5;
					}
				}

				if (err2 != null)
				{
					if (i > 1)
					{
						err2[i - 2] += error;
						err2[i - 1] += error3;
					}
					else if (i == 1)
					{
						err2[i - 1] += error3;
					}

					err2[i] += error5;

					if (i < lastButOne)
					{
						err2[i + 1] += error3;
						err2[i + 2] += error;
					}
					else if (i == lastButOne)
					{
						err2[i + 1] += error3;
					}
				}
			}
		}

		/// <summary>
		/// Stucki over 42 parts: 8 and 4 to the right, 2-4-8-4-2 one row down, and 1-2-4-2-1 two
		/// rows down (12 + 20 + 10 = 42).
		/// </summary>
		private unsafe static void DitherRowStucki(int count, int offset, uint paletteCount, float* p, uint* d, float[] err0, float[] err1, float[] err2)
		{
			int lastButOne = count - 2;

			for (int i = 0; i < count; i++)
			{
				float error = err0[i];
				uint index = FindNearestPaletteIndex(p, paletteCount, error);
				*d = (*d << offset) | index;
				d++;
				error = (error - p[index]) / 42f;
				float error8 = error * 8f;
				float error4 = error * 4f;
				float error2 = error + error;

				if (i < lastButOne)
				{
					err0[i + 1] += error8;
					err0[i + 2] += error4;
				}
				else if (i == lastButOne)
				{
					err0[i + 1] += error8;
				}

				if (err1 != null)
				{
					if (i > 1)
					{
						err1[i - 2] += error2;
						err1[i - 1] += error4;
					}
					else if (i == 1)
					{
						err1[i - 1] += error4;
					}

					err1[i] += error8;

					if (i < lastButOne)
					{
						err1[i + 1] += error4;
						err1[i + 2] += error2;
					}
					else if (i == lastButOne)
					{
						err1[i + 1] += error4;
					}
				}

				if (err2 != null)
				{
					if (i > 1)
					{
						err2[i - 2] += error;
						err2[i - 1] += error2;
					}
					else if (i == 1)
					{
						err2[i - 1] += error2;
					}

					err2[i] += error4;

					if (i < lastButOne)
					{
						err2[i + 1] += error2;
						err2[i + 2] += error;
					}
					else if (i == lastButOne)
					{
						err2[i + 1] += error2;
					}
				}
			}
		}

		/// <summary>
		/// Atkinson: one eighth goes to each of six neighbours (i+1 and i+2; i-1, i and i+1 below;
		/// i two rows down). Only 6/8 of the error is passed on and the other quarter is discarded.
		/// </summary>
		private unsafe static void DitherRowAtkinson(int count, int offset, uint paletteCount, float* p, uint* d, float[] err0, float[] err1, float[] err2)
		{
			int lastButOne = count - 2;
			int last = count - 1;

			for (int i = 0; i < count; i++)
			{
				float error = err0[i];
				uint index = FindNearestPaletteIndex(p, paletteCount, error);
				*d = (*d << offset) | index;
				d++;
				error = (error - p[index]) / 8f;

				if (i < lastButOne)
				{
					err0[i + 1] += error;
					err0[i + 2] += error;
				}
				else if (i == lastButOne)
				{
					err0[i + 1] += error;
				}

				if (err1 != null)
				{
					if (i > 0)
					{
						err1[i - 1] += error;
					}

					err1[i] += error;

					if (i < last)
					{
						err1[i + 1] += error;
					}
				}

				if (err2 != null)
				{
					err2[i] += error;
				}
			}
		}

		/// <summary>
		/// Burkes over 32 parts: 8 and 4 to the right and 2-4-8-4-2 one row down (12 + 20 = 32); no
		/// third row.
		/// </summary>
		private unsafe static void DitherRowBurkes(int count, int offset, uint paletteCount, float* p, uint* d, float[] err0, float[] err1)
		{
			int lastButOne = count - 2;

			for (int i = 0; i < count; i++)
			{
				float error = err0[i];
				uint index = FindNearestPaletteIndex(p, paletteCount, error);
				*d = (*d << offset) | index;
				d++;
				error = (error - p[index]) / 32f;
				float error8 = error * 8f;
				float error4 = error * 4f;
				float error2 = error + error;

				if (i < lastButOne)
				{
					err0[i + 1] += error8;
					err0[i + 2] += error4;
				}
				else if (i == lastButOne)
				{
					err0[i + 1] += error8;
				}

				if (err1 != null)
				{
					if (i > 1)
					{
						err1[i - 2] += error2;
						err1[i - 1] += error4;
					}
					else if (i == 1)
					{
						err1[i - 1] += error4;
					}

					err1[i] += error8;

					if (i < lastButOne)
					{
						err1[i + 1] += error4;
						err1[i + 2] += error2;
					}
					else if (i == lastButOne)
					{
						err1[i + 1] += error4;
					}
				}
			}
		}

		/// <summary>
		/// Sierra over 32 parts: 5 and 3 to the right, 2-4-5-4-2 one row down, and 2-3-2 two rows
		/// down (8 + 17 + 7 = 32).
		/// </summary>
		private unsafe static void DitherRowSierra(int count, int offset, uint paletteCount, float* p, uint* d, float[] err0, float[] err1, float[] err2)
		{
			int lastButOne = count - 2;
			int last = count - 1;

			for (int i = 0; i < count; i++)
			{
				float error = err0[i];
				uint index = FindNearestPaletteIndex(p, paletteCount, error);
				*d = (*d << offset) | index;
				d++;
				error = (error - p[index]) / 32f;
				float error5 = error * 5f;
				float error4 = error * 4f;
				float error3 = error * 3f;
				float error2 = error + error;

				if (i < lastButOne)
				{
					err0[i + 1] += error5;
					err0[i + 2] += error3;
				}
				else if (i == lastButOne)
				{
					err0[i + 1] += error5;
				}

				if (err1 != null)
				{
					if (i > 1)
					{
						err1[i - 2] += error2;
						err1[i - 1] += error4;
					}
					else if (i == 1)
					{
						err1[i - 1] += error4;
					}

					err1[i] += error5;

					if (i < lastButOne)
					{
						err1[i + 1] += error4;
						err1[i + 2] += error2;
					}
					else if (i == lastButOne)
					{
						err1[i + 1] += error4;
					}
				}

				if (err2 != null)
				{
					if (i != 0)
					{
						err2[i - 1] += error2;
					}

					err2[i] += error3;

					if (i < last)
					{
						err2[i + 1] += error2;
					}
				}
			}
		}

		/// <summary>
		/// Two-row Sierra over 16 parts: 4 and 3 to the right and 1-2-3-2-1 one row down (7 + 9 =
		/// 16).
		/// </summary>
		private unsafe static void DitherRowTwoRowSierra(int count, int offset, uint paletteCount, float* p, uint* d, float[] err0, float[] err1)
		{
			int lastButOne = count - 2;

			for (int i = 0; i < count; i++)
			{
				float error = err0[i];
				uint index = FindNearestPaletteIndex(p, paletteCount, error);
				*d = (*d << offset) | index;
				d++;
				error = (error - p[index]) / 16f;
				float error3 = error * 3f;
				float error2 = error + error;

				if (i < lastButOne)
				{
					err0[i + 1] += error * 4f;
					err0[i + 2] += error3;
				}
				else if (i == lastButOne)
				{
					err0[i + 1] += error * 4f;
				}

				if (err1 != null)
				{
					if (i > 1)
					{
						err1[i - 2] += error;
						err1[i - 1] += error2;
					}
					else if (i == 1)
					{
						err1[i - 1] += error2;
					}

					err1[i] += error3;

					if (i < lastButOne)
					{
						err1[i + 1] += error2;
						err1[i + 2] += error;
					}
					else if (i == lastButOne)
					{
						err1[i + 1] += error2;
					}
				}
			}
		}

		/// <summary>
		/// Sierra Lite over 4 parts: 2 to the right and 1 each below-left and below (2 + 1 + 1 =
		/// 4).
		/// </summary>
		private unsafe static void DitherRowSierraLite(int count, int offset, uint paletteCount, float* p, uint* d, float[] err0, float[] err1)
		{
			int last = count - 1;

			for (int i = 0; i < count; i++)
			{
				float error = err0[i];
				uint index = FindNearestPaletteIndex(p, paletteCount, error);
				*d = (*d << offset) | index;
				d++;
				error = (error - p[index]) / 4f;

				if (i < last)
				{
					err0[i + 1] += error + error;
				}

				if (err1 != null)
				{
					if (i != 0)
					{
						err1[i - 1] += error;
					}

					err1[i] += error;
				}
			}
		}

		/// <summary>
		/// Appends count evenly spaced values from c0/255 to c1/255, ascending when c1 &gt; c0,
		/// matching the scale and order FindNearestPaletteIndex expects. Each step moves start by
		/// the remaining distance over the remaining steps, and end itself is appended last. E.g.
		/// count 4, c0 0 and c1 255 give 0, 1/3, 2/3 and 1. A count of 0 adds nothing.
		/// </summary>
		internal static void BuildGradientRamp(List<float> list, int count, uint c0, uint c1)
		{
			if (count == 0)
				return;
			count--;

			float start = c0 / 255f, end = c1 / 255f;
			list.Add(start);
				
			for (; count >= 2; count--)
			{
				start += (end - start) / count;
				list.Add(start);
			}

			list.Add(end);
		}

		#region ディザリング

		/// <summary>
		/// Dispatches the byte-buffer form of each kernel. Here i runs over height entries with buf
		/// stepping by stride, so one strided line of bytes is processed; err0 holds its working
		/// values in the 0..255 scale, and err1 and err2 the following lines. Unknown methods throw
		/// NotImplementedException.
		/// </summary>
		internal unsafe static void DitherBytes(DitheringMethod ditheringMethod, byte* buf, int width, int height, int stride, float[] err0, float[] err1, float[] err2)
		{
			switch (ditheringMethod)
			{
				case DitheringMethod.NoDithering:
				{
					QuantizeBytesNone(buf, width, height, stride);
					return;
				}
				case DitheringMethod.FloydSteinberg:
				{
					DitherBytesFloydSteinberg(buf, width, height, stride, err0, err1);
					return;
				}
				case DitheringMethod.JarvisJudiceNinke:
				{
					DitherBytesJarvisJudiceNinke(buf, width, height, stride, err0, err1, err2);
					return;
				}
				case DitheringMethod.Stucki:
				{
					es(buf, width, height, stride, err0, err1, err2);
					return;
				}
				case DitheringMethod.Atkinson:
				{
					et(buf, width, height, stride, err0, err1, err2);
					return;
				}
				case DitheringMethod.Burkes:
				{
					eu(buf, width, height, stride, err0, err1);
					return;
				}
				case DitheringMethod.Sierra:
				{
					ev(buf, width, height, stride, err0, err1, err2);
					return;
				}
				case DitheringMethod.TwoRowSierra:
				{
					ew(buf, width, height, stride, err0, err1);
					return;
				}
				case DitheringMethod.SierraLite:
				{
					ex(buf, width, height, stride, err0, err1);
					return;
				}
				default:
				{
					throw new NotImplementedException();
				}
			}
		}

		private unsafe static void QuantizeBytesNone(byte* buf, int width, int height, int stride)
		{
			// Reads and rewrites each of the height bytes spaced stride apart, passing width to
			// ey; the error arrays are not used.
			byte* p1 = buf + height * stride;

			for (; buf < p1; buf += stride)
				*buf = (byte)ey(*buf, width);
		}

		/// <summary>
		/// Floyd-Steinberg on a strided line: values come from err0, not from buf, which is only
		/// written. Values at or below 0 become 0 and values at or above 255 become 255 without
		/// calling ey; others are rounded and passed to ey with width. E.g. err0[i] = 270 gives col
		/// 255 and error 15/16 = 0.9375, so err0[i+1] gains 6.5625 and err1[i] gains 4.6875.
		/// </summary>
		private unsafe static void DitherBytesFloydSteinberg(byte* buf, int width, int height, int stride, float[] err0, float[] err1)
		{
			int height1 = height - 1;

			for (int i = 0; i < height; i++)
			{
				float err = err0[i];
				int col;

				if (err <= 0)
					col = 0;
				else if (err >= 255)
					col = 255;
				else
					col = ey((int)(err + 0.5f), width);

				*buf = (byte)col;
				buf += stride;

				// The error is measured against the value actually written, so whatever ey returns
				// is what drives the diffusion.
				err = (err - col) / 16;

				if (i < height1)
					err0[i + 1] += err * 7;
				if (err1 != null)
				{
					if (i > 0)
						err1[i - 1] += err * 3;
					err1[i] += err * 5;
					if (i < height1)
						err1[i + 1] += err;
				}
			}
		}

		/// <summary>
		/// Same clamping and rounding as DitherBytesFloydSteinberg, with the 48-part weights of
		/// DitherRowJarvisJudiceNinke along the line and into err1 and err2.
		/// </summary>
		private unsafe static void DitherBytesJarvisJudiceNinke(byte* buf, int width, int height, int stride, float[] err0, float[] err1, float[] err2)
		{
			int height2 = height - 2;

			for (int i = 0; i < height; i++)
			{
				float err = err0[i];
				int col;

				if (err <= 0)
					col = 0;
				else if (err >= 255)
					col = 255;
				else
					col = ey((int)(err + 0.5f), width);

				*buf = (byte)col;
				buf += stride;

				err = (err - col) / 48;

				var err7 = err * 7;
				var err5 = err * 5;
				var err3 = err * 3;

				if (i < height2)
				{
					err0[i + 1] += err7;
					err0[i + 2] += err5;
				}
				else if (i == height2)
				{
					err0[i + 1] += err7;
				}
				if (err1 != null)
				{
					if (i > 1)
					{
						err1[i - 2] += err3;
						err1[i - 1] += err5;
					}
					else if (i == 1)
					{
						err1[i - 1] += err5;
					}

					err1[i] += err7;

					if (i < height2)
					{
						err1[i + 1] += err5;
						err1[i + 2] += err3;
					}
					else if (i == height2)
					{
						err1[i + 1] += err5;
					}
				}
				if (err2 != null)
				{
					if (i > 1)
					{
						err2[i - 2] += err;
						err2[i - 1] += err3;
					}
					else if (i == 1)
					{
						err2[i - 1] += err3;
					}

					err2[i] += err5;

					if (i < height2)
					{
						err2[i + 1] += err3;
						err2[i + 2] += err;
					}
					else if (i == height2)
					{
						err2[i + 1] += err3;
					}
				}
			}
		}
		#endregion ディザリング
	}
}
