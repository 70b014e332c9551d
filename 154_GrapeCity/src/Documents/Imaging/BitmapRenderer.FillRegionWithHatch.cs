/*
 * Paints a region filled with a hatch pattern into a bitmap, one scanline at a time. FillHatch
 * checks the target and alpha bitmaps and flattens the region's figures with the transform. It
 * then clamps the region's box to the clip bounds and renders the rows either on the calling
 * thread or as four row bands on parallel tasks that share one worker object. RenderRows is the
 * row kernel: it samples each pixel once at its centre or with 3x3 or 5x5 coverage, fetches the
 * hatch color, optionally scales it by a grayscale mask, blends it over the source pixel into the
 * destination, and optionally updates a bilevel flag bitmap.
 */
using System;
using System.Drawing;
using System.Numerics;
using System.Threading.Tasks;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging
{
	public partial class BitmapRenderer
	{
		/// <summary>
		/// Fills rows topLine up to but excluding bottomLine, within columns left to right, with
		/// hatch colors inside the contours. It reads base pixels from source and writes results to
		/// dest at the same offsets. useBlend0 selects one sample per pixel; otherwise
		/// jitterAnalysis chooses 5x5 over 3x3 supersampling. A non-null mask feeds each hatch
		/// color through ApplyMask, and a non-null maskFlag records per pixel whether a value was
		/// written. Source, dest and mask are all addressed with dest's PixelWidth as the row
		/// stride, so their rows are taken to be that wide.
		/// </summary>
		private static unsafe void RenderRows(
			int topLine, int bottomLine, int left, int right, PointF[][] contours, HatchPattern clipper, bool fillTypeWinding, GcBitmap dest, GcBitmap source, GrayscaleBitmap mask, BilevelBitmap maskFlag, bool saveFlag, bool jitter,
			int maxIntercepts, BlendMode blendMode, bool useBlend0, bool jitterAnalysis)
		{
			//move data to local variables:
			float fleft = left;
			// The float copies of the column limits are the clamp bounds given to
			// RoundOffInterceptList and to the FillPathMasks helpers.
			float fright = right;
			// Only winding fill needs a per-intercept flag buffer; the even-odd intercept call is
			// not given one, so it stays null in that case.
			bool[] flags = null;
			if (fillTypeWinding)
				flags = new bool[maxIntercepts];
			// One intercept buffer of maxIntercepts entries is reused for every row; the intercept
			// routines return how many entries are valid for the current row.
			float[] intercepts = new float[maxIntercepts];

			// The blend operation is looked up once; it stays null for Normal mode, whose branches
			// call the PixelOps blend functions directly instead of BlendPixel.
			PixelOps.BlendOperation blendProgram = null;
			if (blendMode != BlendMode.Normal)
				blendProgram = PixelOps.GetBlendOperation(blendMode);

			// Dest's pixel width is the stride for dest, source and the grayscale mask alike; all
			// row pointers start at topLine and advance together by one stride per row.
			int stride = dest.PixelWidth;
			uint* startOfLine = dest.PixelPointer + topLine * stride;
			uint* startOfLine2 = source.PixelPointer + topLine * stride;
			// Read once before the loops: the opaque-ness of source selects between the opaque and
			// overlay variants of every blend call below.
			bool sourceOpaque = source.Opaque;
			// Without a grayscale mask the hatch color is blended as fetched; the else branch
			// repeats the same four paths with each color first passed through ApplyMask.
			if (mask == null)
			{
				// Single-sample path: each row is tested once at its pixel centre, and every pixel
				// between a pair of intercepts is painted at full weight.
				if (useBlend0)
				{
					for (int y = topLine; y < bottomLine; y++)
					{
						// Sampling at y + 0.5 uses the vertical centre of row y; winding versus
						// even-odd only changes which routine builds the crossing list.
						int tmpcnt = fillTypeWinding ? PixelOps.GetWindingIntercepts(contours, intercepts, flags, y + 0.5f) : PixelOps.GetEvenOddIntercepts(contours, intercepts, y + 0.5f);
						// Intercepts are clamped to fleft..fright, and the returned count becomes
						// the loop bound; the span loops consume entries as start/end pairs.
						tmpcnt = PixelOps.RoundOffInterceptList(intercepts, tmpcnt, fleft, fright);
						if (maskFlag == null)
						{
							for (int curInterceptIndex = 0; curInterceptIndex < tmpcnt; curInterceptIndex += 2)
							{
								// Adding 0.5 before truncation includes a pixel when its centre
								// lies inside the span: a span from 3.4 to 7.6 gives xstart 3 and
								// xend 8, so pixels 3 to 7 are painted.
								int xstart = (int)(intercepts[curInterceptIndex] + 0.5f);
								int xend = (int)(intercepts[curInterceptIndex + 1] + 0.5f);
								// Normal mode combines source pixel and hatch color with the
								// PixelOps unmultiplied blends; any other mode goes through
								// BlendPixel with the operation looked up earlier.
								if (blendMode == BlendMode.Normal)
								{
									for (int x = xstart; x < xend; x++)
									{
										// The hatch pattern is queried with absolute bitmap
										// coordinates, not with coordinates relative to the
										// region.
										uint pixelvalue1 = clipper.GetPixelColor(x, y);
										startOfLine[x] = sourceOpaque ? PixelOps.BlendOpaqueWithOpaqueWithUsagesValueUnmultiplied(startOfLine2[x], pixelvalue1) :
											PixelOps.BlendOpaqueWithOverlayWithUsagesValueUnmultiplied(startOfLine2[x], pixelvalue1);
									}
								}
								else
								{
									for (int x = xstart; x < xend; x++)
									{
										uint pixelvalue1 = clipper.GetPixelColor(x, y);
										// BlendPixel receives the precomputed operation together
										// with the opaque-ness of source.
										startOfLine[x] = BlendPixel(startOfLine2[x], pixelvalue1, sourceOpaque, blendProgram);
									}
								}
							}
						}
						else
						{
							// The flag row address is fetched once per row; bits are then set or
							// cleared by absolute column x.
							byte* maskflagAddress = maskFlag.GetAddress(y);
							for (int curInterceptIndex = 0; curInterceptIndex < tmpcnt; curInterceptIndex += 2)
							{
								int xstart = (int)(intercepts[curInterceptIndex] + 0.5f);
								int xend = (int)(intercepts[curInterceptIndex + 1] + 0.5f);
								if (blendMode == BlendMode.Normal)
								{
									for (int x = xstart; x < xend; x++)
									{
										uint pixelvalue1 = clipper.GetPixelColor(x, y);
										// Only pixels whose hatch color passes UsageMakesValue are
										// blended and have their flag bit set.
										if (PixelOps.UsageMakesValue(pixelvalue1))
										{
											startOfLine[x] = sourceOpaque ? PixelOps.BlendOpaqueWithOpaqueWithUsagesValueUnmultiplied(startOfLine2[x], pixelvalue1) :
												PixelOps.BlendOpaqueWithOverlayWithUsagesValueUnmultiplied(startOfLine2[x], pixelvalue1);
											maskFlag.SetBit(maskflagAddress, x);
										}
										else if (saveFlag)
										{
											// A non-contributing pixel is left alone unless
											// saveFlag is set. In that case dest receives the
											// source pixel save-blended with transparency, and the
											// bit is cleared with jitter passed through to
											// ClearBit.
											startOfLine[x] = PixelOps.SaveBlendOpaqueWithTransparent(startOfLine2[x], sourceOpaque);
											maskFlag.ClearBit(maskflagAddress, x, jitter);
										}
									}
								}
								else
								{
									for (int x = xstart; x < xend; x++)
									{
										uint pixelvalue1 = clipper.GetPixelColor(x, y);
										if (PixelOps.UsageMakesValue(pixelvalue1))
										{
											startOfLine[x] = BlendPixel(startOfLine2[x], pixelvalue1, sourceOpaque, blendProgram);
											maskFlag.SetBit(maskflagAddress, x);
										}
										else if (saveFlag)
										{
											startOfLine[x] = PixelOps.SaveBlendOpaqueWithTransparent(startOfLine2[x], sourceOpaque);
											maskFlag.ClearBit(maskflagAddress, x, jitter);
										}
									}
								}
							}
						}
						// Both row pointers advance by one stride; x indexes from each row's
						// start, so span columns are absolute.
						startOfLine2 += stride;
						startOfLine += stride;
					}
					// The single-sample path ends here, so execution never reaches the
					// supersampled code below.
					return;
				}

				// Supersampled path: each pixel gets a coverage count from a 3x3 sample grid, or a
				// 5x5 grid when jitterAnalysis is set.
				if (!jitterAnalysis)
				{
					// Each pixel takes three bytes in each sample buffer, so the buffers are
					// (right - left) * 3 long and maskOffset is left in the same units. For
					// example, left 10 and right 14 give len 12 and maskOffset 30.
					int maskOffset = left * 3;
					int len = (right - left) * 3;
					// The per-pixel sum reads three consecutive bytes from each of the three
					// buffers, treating them together as the pixel's 3x3 block of samples.
					byte[] newmasklineAA0 = new byte[len];
					byte[] newmasklineAA1 = new byte[len];
					byte[] newmasklineAA2 = new byte[len];
					// The buffers stay pinned for the whole row loop, so the fill helper and the
					// per-pixel sums can use raw pointers.
					fixed (byte* newmasklineAA0s = newmasklineAA0, newmasklineAA1s = newmasklineAA1, newmasklineAA2s = newmasklineAA2)
					{
						//AA program:
						for (int y = topLine; y < bottomLine; y++)
						{
							// Newly allocated arrays start zeroed, so clearing is needed only from
							// the second row onward, before FillPathMasks3x3 fills the buffers for
							// row y.
							if (y != topLine)
							{
								PixelOps.Clear(newmasklineAA0s, len, false);
								PixelOps.Clear(newmasklineAA1s, len, false);
								PixelOps.Clear(newmasklineAA2s, len, false);
							}
							// The helper receives the shared intercept and winding-flag buffers,
							// the contours, the row and the column clamp limits, and writes this
							// row's samples into the three buffers.
							FillPathMasks3x3(intercepts, newmasklineAA0s, newmasklineAA1s, newmasklineAA2s, maskOffset, contours, flags, fillTypeWinding, y, fleft, fright);
							// These pointers start at column left and advance one pixel per
							// iteration together with x, so buffer index i always belongs to pixel
							// left + i / 3.
							uint* startOfLine2AA = startOfLine2 + left;
							uint* startOfLineAA = startOfLine + left;
							int x = left;
							if (maskFlag == null)
							{
								for (int i = 0; i < len; i += 3)
								{
									// Adds the nine sample bytes of this pixel; the branches below
									// compare the sum with 9 and divide it by 9, so it is read as
									// covered samples out of nine.
									int usagep0 = newmasklineAA0s[i] + newmasklineAA0s[i + 1] + newmasklineAA0s[i + 2] + newmasklineAA1s[i] + newmasklineAA1s[i + 1] + newmasklineAA1s[i + 2] + newmasklineAA2s[i] + newmasklineAA2s[i + 1] + newmasklineAA2s[i + 2];
									uint pixelValue4 = clipper.GetPixelColor(x, y);
									if (blendMode == BlendMode.Normal)
									{
										// Full coverage takes the plain blend, a zero sum leaves
										// dest unchanged, and a partial sum weights the exact
										// blend by its fraction; for example, 6 covered samples
										// give 6 / 9 ≈ 0.667.
										if (usagep0 == 9)
										{
											*startOfLineAA = sourceOpaque ? PixelOps.BlendOpaqueWithOpaqueWithUsagesValueUnmultiplied(*startOfLine2AA, pixelValue4) :
													PixelOps.BlendOpaqueWithOverlayWithUsagesValueUnmultiplied(*startOfLine2AA, pixelValue4);
										}
										else if (usagep0 != 0)
										{
											*startOfLineAA = sourceOpaque ? PixelOps.BlendPixelExactOpaqueWithOpaque(*startOfLine2AA, pixelValue4, usagep0 / 9f) :
													PixelOps.BlendPixelExactOverlayWithOpaque(*startOfLine2AA, pixelValue4, usagep0 / 9f);
										}
									}
									else
									{
										// Non-Normal modes use BlendPixel at full coverage and
										// BlendWithAdjuster with the same fraction for partial
										// coverage.
										if (usagep0 == 9)
										{
											*startOfLineAA = BlendPixel(*startOfLine2AA, pixelValue4, sourceOpaque, blendProgram);
										}
										else if (usagep0 != 0)
										{
											*startOfLineAA = BlendWithAdjuster(*startOfLine2AA, pixelValue4, sourceOpaque, blendProgram, usagep0 / 9f);
										}
									}
									startOfLine2AA++;
									startOfLineAA++;
									x++;
								}
							}
							else
							{
								// Flag bits for this row are addressed from one row pointer,
								// indexed by absolute column x.
								byte* maskflagAddress = maskFlag.GetAddress(y);
								for (int i = 0; i < len; i += 3)
								{
									int usagep = newmasklineAA0s[i] + newmasklineAA0s[i + 1] + newmasklineAA0s[i + 2] + newmasklineAA1s[i] + newmasklineAA1s[i + 1] + newmasklineAA1s[i + 2] + newmasklineAA2s[i] + newmasklineAA2s[i + 1] + newmasklineAA2s[i + 2];
									uint pixelValue4 = clipper.GetPixelColor(x, y);
									// The color test comes before the coverage test: a
									// contributing color is blended and flagged for any nonzero
									// coverage, so a pixel touched by a single sample still gets
									// its bit set.
									if (PixelOps.UsageMakesValue(pixelValue4))
									{
										if (blendMode == BlendMode.Normal)
										{
											if (usagep == 9)
											{
												*startOfLineAA = sourceOpaque ? PixelOps.BlendOpaqueWithOpaqueWithUsagesValueUnmultiplied(*startOfLine2AA, pixelValue4) :
													PixelOps.BlendOpaqueWithOverlayWithUsagesValueUnmultiplied(*startOfLine2AA, pixelValue4);
												maskFlag.SetBit(maskflagAddress, x);
											}
											else if (usagep != 0)
											{
												*startOfLineAA = sourceOpaque ? PixelOps.BlendPixelExactOpaqueWithOpaque(*startOfLine2AA, pixelValue4, usagep / 9f) :
													PixelOps.BlendPixelExactOverlayWithOpaque(*startOfLine2AA, pixelValue4, usagep / 9f);
												maskFlag.SetBit(maskflagAddress, x);
											}
										}
										else
										{
											if (usagep == 9)
											{
												*startOfLineAA = BlendPixel(*startOfLine2AA, pixelValue4, sourceOpaque, blendProgram);
												maskFlag.SetBit(maskflagAddress, x);
											}
											else if (usagep != 0)
											{
												*startOfLineAA = BlendWithAdjuster(*startOfLine2AA, pixelValue4, sourceOpaque, blendProgram, usagep / 9f);
												maskFlag.SetBit(maskflagAddress, x);
											}
										}
									}
									else if (saveFlag && usagep != 0)
									{
										*startOfLineAA = PixelOps.SaveBlendOpaqueWithTransparent(*startOfLine2AA, sourceOpaque);
										// A non-contributing color with saveFlag writes the
										// transparent save blend and clears the bit, but only
										// where at least one sample is covered, so pixels outside
										// the shape keep their flag.
										maskFlag.ClearBit(maskflagAddress, x, jitter);
									}
									startOfLine2AA++;
									startOfLineAA++;
									x++;
								}
							}
							// The row pointers move to the next row; the AA pointers are rebuilt
							// from them at the top of the next iteration.
							startOfLine2 += stride;
							startOfLine += stride;
						}
					}
					// The 3x3 path ends here so the 5x5 branch is not run as well.
					return;
				}
				else
				{
					// The 5x5 variant uses the same layout with five bytes per pixel in each of
					// five buffers; for example, left 10 and right 14 give len 20 and maskOffset
					// 50.
					int maskOffset = left * 5;
					int len = (right - left) * 5;
					byte[] newmasklineAA0 = new byte[len];
					byte[] newmasklineAA1 = new byte[len];
					byte[] newmasklineAA2 = new byte[len];
					byte[] newmasklineAA3 = new byte[len];
					byte[] newmasklineAA4 = new byte[len];
					fixed (byte* newmasklineAA0s = newmasklineAA0, newmasklineAA1s = newmasklineAA1, newmasklineAA2s = newmasklineAA2, newmasklineAA3s = newmasklineAA3, newmasklineAA4s = newmasklineAA4)
					{
						//AA program:
						for (int y = topLine; y < bottomLine; y++)
						{
							// As with the 3x3 buffers, only rows after the first need clearing,
							// because new arrays are already zero.
							if (y != topLine)
							{
								PixelOps.Clear(newmasklineAA0s, len, false);
								PixelOps.Clear(newmasklineAA1s, len, false);
								PixelOps.Clear(newmasklineAA2s, len, false);
								PixelOps.Clear(newmasklineAA3s, len, false);
								PixelOps.Clear(newmasklineAA4s, len, false);
							}
							FillPathMasks5x5(intercepts, newmasklineAA0s, newmasklineAA1s, newmasklineAA2s, newmasklineAA3s, newmasklineAA4s, maskOffset, contours, flags, fillTypeWinding, y, fleft, fright);
							uint* startOfLine2AA = startOfLine2 + left;
							uint* startOfLineAA = startOfLine + left;
							int x = left;
							if (maskFlag == null)
							{
								for (int i = 0; i < len; i += 5)
								{
									// The 25 sample bytes are summed; 25 counts as full coverage
									// and a partial sum is divided by 25, so 10 covered samples
									// weight the blend by 0.4.
									int usagep0 = newmasklineAA0s[i] + newmasklineAA0s[i + 1] + newmasklineAA0s[i + 2] + newmasklineAA0s[i + 3] + newmasklineAA0s[i + 4]
										+ newmasklineAA1s[i] + newmasklineAA1s[i + 1] + newmasklineAA1s[i + 2] + newmasklineAA1s[i + 3] + newmasklineAA1s[i + 4]
										+ newmasklineAA2s[i] + newmasklineAA2s[i + 1] + newmasklineAA2s[i + 2] + newmasklineAA2s[i + 3] + newmasklineAA2s[i + 4]
										+ newmasklineAA3s[i] + newmasklineAA3s[i + 1] + newmasklineAA3s[i + 2] + newmasklineAA3s[i + 3] + newmasklineAA3s[i + 4]
										+ newmasklineAA4s[i] + newmasklineAA4s[i + 1] + newmasklineAA4s[i + 2] + newmasklineAA4s[i + 3] + newmasklineAA4s[i + 4];
									uint pixelValue4 = clipper.GetPixelColor(x, y);
									if (blendMode == BlendMode.Normal)
									{
										if (usagep0 == 25)
										{
											*startOfLineAA = sourceOpaque ? PixelOps.BlendOpaqueWithOpaqueWithUsagesValueUnmultiplied(*startOfLine2AA, pixelValue4) :
													PixelOps.BlendOpaqueWithOverlayWithUsagesValueUnmultiplied(*startOfLine2AA, pixelValue4);
										}
										else if (usagep0 != 0)
										{
											*startOfLineAA = sourceOpaque ? PixelOps.BlendPixelExactOpaqueWithOpaque(*startOfLine2AA, pixelValue4, usagep0 / 25f) :
													PixelOps.BlendPixelExactOverlayWithOpaque(*startOfLine2AA, pixelValue4, usagep0 / 25f);
										}
									}
									else
									{
										if (usagep0 == 25)
										{
											*startOfLineAA = BlendPixel(*startOfLine2AA, pixelValue4, sourceOpaque, blendProgram);
										}
										else if (usagep0 != 0)
										{
											*startOfLineAA = BlendWithAdjuster(*startOfLine2AA, pixelValue4, sourceOpaque, blendProgram, usagep0 / 25f);
										}
									}
									startOfLine2AA++;
									startOfLineAA++;
									x++;
								}
							}
							else
							{
								byte* maskflagAddress = maskFlag.GetAddress(y);
								for (int i = 0; i < len; i += 5)
								{
									int usagep = newmasklineAA0s[i] + newmasklineAA0s[i + 1] + newmasklineAA0s[i + 2] + newmasklineAA0s[i + 3] + newmasklineAA0s[i + 4]
											+ newmasklineAA1s[i] + newmasklineAA1s[i + 1] + newmasklineAA1s[i + 2] + newmasklineAA1s[i + 3] + newmasklineAA1s[i + 4]
											+ newmasklineAA2s[i] + newmasklineAA2s[i + 1] + newmasklineAA2s[i + 2] + newmasklineAA2s[i + 3] + newmasklineAA2s[i + 4]
											+ newmasklineAA3s[i] + newmasklineAA3s[i + 1] + newmasklineAA3s[i + 2] + newmasklineAA3s[i + 3] + newmasklineAA3s[i + 4]
											+ newmasklineAA4s[i] + newmasklineAA4s[i + 1] + newmasklineAA4s[i + 2] + newmasklineAA4s[i + 3] + newmasklineAA4s[i + 4];
									uint pixelValue4 = clipper.GetPixelColor(x, y);
									// The same flag rule as the 3x3 path: blend and set the bit
									// for any nonzero coverage of a contributing color.
									if (PixelOps.UsageMakesValue(pixelValue4))
									{
										if (blendMode == BlendMode.Normal)
										{
											if (usagep == 25)
											{
												*startOfLineAA = sourceOpaque ? PixelOps.BlendOpaqueWithOpaqueWithUsagesValueUnmultiplied(*startOfLine2AA, pixelValue4) :
														PixelOps.BlendOpaqueWithOverlayWithUsagesValueUnmultiplied(*startOfLine2AA, pixelValue4);
												maskFlag.SetBit(maskflagAddress, x);
											}
											else if (usagep != 0)
											{
												*startOfLineAA = sourceOpaque ? PixelOps.BlendPixelExactOpaqueWithOpaque(*startOfLine2AA, pixelValue4, usagep / 25f) :
														PixelOps.BlendPixelExactOverlayWithOpaque(*startOfLine2AA, pixelValue4, usagep / 25f);
												maskFlag.SetBit(maskflagAddress, x);
											}
										}
										else
										{
											if (usagep == 25)
											{
												*startOfLineAA = BlendPixel(*startOfLine2AA, pixelValue4, sourceOpaque, blendProgram);
												maskFlag.SetBit(maskflagAddress, x);
											}
											else if (usagep != 0)
											{
												*startOfLineAA = BlendWithAdjuster(*startOfLine2AA, pixelValue4, sourceOpaque, blendProgram, usagep / 25f);
												maskFlag.SetBit(maskflagAddress, x);
											}
										}
									}
									else if (saveFlag && usagep != 0)
									{
										*startOfLineAA = PixelOps.SaveBlendOpaqueWithTransparent(*startOfLine2AA, sourceOpaque);
										// The save blend and bit clear again require saveFlag and
										// at least one covered sample.
										maskFlag.ClearBit(maskflagAddress, x, jitter);
									}
									startOfLine2AA++;
									startOfLineAA++;
									x++;
								}
							}
							startOfLine2 += stride;
							startOfLine += stride;
						}
					}
					return;
				}
			}
			else
			{
				// The grayscale mask holds one byte per pixel on dest's stride; its row pointer
				// starts at topLine and advances with the bitmap rows.
				byte* masklineNessie = mask.PixelPointer + topLine * stride;
				if (useBlend0)
				{
					for (int y = topLine; y < bottomLine; y++)
					{
						int tmpcnt = fillTypeWinding ? PixelOps.GetWindingIntercepts(contours, intercepts, flags, y + 0.5f) : PixelOps.GetEvenOddIntercepts(contours, intercepts, y + 0.5f);
						tmpcnt = PixelOps.RoundOffInterceptList(intercepts, tmpcnt, fleft, fright);

						if (maskFlag == null)
						{
							for (int curInterceptIndex = 0; curInterceptIndex < tmpcnt; curInterceptIndex += 2)
							{
								int xstart = (int)(intercepts[curInterceptIndex] + 0.5f);
								int xend = (int)(intercepts[curInterceptIndex + 1] + 0.5f);
								if (blendMode == BlendMode.Normal)
								{
									for (int x = xstart; x < xend; x++)
									{
										// The mask byte is applied to the hatch color, not to the
										// source pixel, before the blend.
										uint pixelvalue1 = PixelOps.ApplyMask(clipper.GetPixelColor(x, y), masklineNessie[x]);
										startOfLine[x] = sourceOpaque ? PixelOps.BlendOpaqueWithOpaqueWithUsagesValueUnmultiplied(startOfLine2[x], pixelvalue1) :
											PixelOps.BlendOpaqueWithOverlayWithUsagesValueUnmultiplied(startOfLine2[x], pixelvalue1);
									}
								}
								else
								{
									for (int x = xstart; x < xend; x++)
									{
										uint pixelvalue1 = PixelOps.ApplyMask(clipper.GetPixelColor(x, y), masklineNessie[x]);
										startOfLine[x] = BlendPixel(startOfLine2[x], pixelvalue1, sourceOpaque, blendProgram);
									}
								}
							}
						}
						else
						{
							byte* maskflagAddress = maskFlag.GetAddress(y);
							for (int curInterceptIndex = 0; curInterceptIndex < tmpcnt; curInterceptIndex += 2)
							{
								int xstart = (int)(intercepts[curInterceptIndex] + 0.5f);
								int xend = (int)(intercepts[curInterceptIndex + 1] + 0.5f);
								if (blendMode == BlendMode.Normal)
								{
									for (int x = xstart; x < xend; x++)
									{
										uint pixelvalue1 = PixelOps.ApplyMask(clipper.GetPixelColor(x, y), masklineNessie[x]);
										// In the flagged path the contribution test sees the color
										// after ApplyMask, so the mask byte can decide whether a
										// pixel is written and flagged.
										if (PixelOps.UsageMakesValue(pixelvalue1))
										{
											startOfLine[x] = sourceOpaque ? PixelOps.BlendOpaqueWithOpaqueWithUsagesValueUnmultiplied(startOfLine2[x], pixelvalue1) :
												PixelOps.BlendOpaqueWithOverlayWithUsagesValueUnmultiplied(startOfLine2[x], pixelvalue1);
											maskFlag.SetBit(maskflagAddress, x);
										}
										else if (saveFlag)
										{
											startOfLine[x] = PixelOps.SaveBlendOpaqueWithTransparent(startOfLine2[x], sourceOpaque);
											maskFlag.ClearBit(maskflagAddress, x, jitter);
										}
									}
								}
								else
								{
									for (int x = xstart; x < xend; x++)
									{
										uint pixelvalue1 = PixelOps.ApplyMask(clipper.GetPixelColor(x, y), masklineNessie[x]);
										if (PixelOps.UsageMakesValue(pixelvalue1))
										{
											startOfLine[x] = BlendPixel(startOfLine2[x], pixelvalue1, sourceOpaque, blendProgram);
											maskFlag.SetBit(maskflagAddress, x);
										}
										else if (saveFlag)
										{
											startOfLine[x] = PixelOps.SaveBlendOpaqueWithTransparent(startOfLine2[x], sourceOpaque);
											maskFlag.ClearBit(maskflagAddress, x, jitter);
										}
									}
								}
							}
						}
						// The mask pointer must advance with the bitmap rows; otherwise every row
						// would read the first row's mask bytes.
						masklineNessie += stride;
						startOfLine2 += stride;
						startOfLine += stride;
					}
					return;
				}

				if (!jitterAnalysis)
				{
					int maskOffset = left * 3;
					int len = (right - left) * 3;
					byte[] newmasklineAA0 = new byte[len];
					byte[] newmasklineAA1 = new byte[len];
					byte[] newmasklineAA2 = new byte[len];
					fixed (byte* newmasklineAA0s = newmasklineAA0, newmasklineAA1s = newmasklineAA1, newmasklineAA2s = newmasklineAA2)
					{
						//AA program:
						for (int y = topLine; y < bottomLine; y++)
						{
							if (y != topLine)
							{
								PixelOps.Clear(newmasklineAA0s, len, false);
								PixelOps.Clear(newmasklineAA1s, len, false);
								PixelOps.Clear(newmasklineAA2s, len, false);
							}
							FillPathMasks3x3(intercepts, newmasklineAA0s, newmasklineAA1s, newmasklineAA2s, maskOffset, contours, flags, fillTypeWinding, y, fleft, fright);
							// The mask pointer walks one byte per pixel, while the sample buffers
							// advance three bytes per pixel.
							byte* masklineNessieAA = masklineNessie + left;
							uint* startOfLine2AA = startOfLine2 + left;
							uint* startOfLineAA = startOfLine + left;
							int x = left;
							if (maskFlag == null)
							{
								for (int i = 0; i < len; i += 3)
								{
									// The masked color is computed before the coverage sum, and
									// both feed the same blend call below.
									uint pixelValue4 = PixelOps.ApplyMask(clipper.GetPixelColor(x, y), *masklineNessieAA);
									int usagep0 = newmasklineAA0s[i] + newmasklineAA0s[i + 1] + newmasklineAA0s[i + 2] + newmasklineAA1s[i] + newmasklineAA1s[i + 1] + newmasklineAA1s[i + 2] + newmasklineAA2s[i] + newmasklineAA2s[i + 1] + newmasklineAA2s[i + 2];
									if (blendMode == BlendMode.Normal)
									{
										if (usagep0 == 9)
										{
											*startOfLineAA = sourceOpaque ? PixelOps.BlendOpaqueWithOpaqueWithUsagesValueUnmultiplied(*startOfLine2AA, pixelValue4) :
													PixelOps.BlendOpaqueWithOverlayWithUsagesValueUnmultiplied(*startOfLine2AA, pixelValue4);
										}
										else if (usagep0 != 0)
										{
											*startOfLineAA = sourceOpaque ? PixelOps.BlendPixelExactOpaqueWithOpaque(*startOfLine2AA, pixelValue4, usagep0 / 9f) :
													PixelOps.BlendPixelExactOverlayWithOpaque(*startOfLine2AA, pixelValue4, usagep0 / 9f);
										}
									}
									else
									{
										if (usagep0 == 9)
										{
											*startOfLineAA = BlendPixel(*startOfLine2AA, pixelValue4, sourceOpaque, blendProgram);
										}
										else if (usagep0 != 0)
										{
											*startOfLineAA = BlendWithAdjuster(*startOfLine2AA, pixelValue4, sourceOpaque, blendProgram, usagep0 / 9f);
										}
									}
									masklineNessieAA++;
									startOfLine2AA++;
									startOfLineAA++;
									x++;
								}
							}
							else
							{
								byte* maskflagAddress = maskFlag.GetAddress(y);
								for (int i = 0; i < len; i += 3)
								{
									uint pixelValue4 = PixelOps.ApplyMask(clipper.GetPixelColor(x, y), *masklineNessieAA);
									int usagep = newmasklineAA0s[i] + newmasklineAA0s[i + 1] + newmasklineAA0s[i + 2] + newmasklineAA1s[i] + newmasklineAA1s[i + 1] + newmasklineAA1s[i + 2] + newmasklineAA2s[i] + newmasklineAA2s[i + 1] + newmasklineAA2s[i + 2];
									// The contribution test again runs on the masked color;
									// partial coverage of a contributing color still sets the bit.
									if (PixelOps.UsageMakesValue(pixelValue4))
									{
										if (blendMode == BlendMode.Normal)
										{
											if (usagep == 9)
											{
												*startOfLineAA = sourceOpaque ? PixelOps.BlendOpaqueWithOpaqueWithUsagesValueUnmultiplied(*startOfLine2AA, pixelValue4) :
													PixelOps.BlendOpaqueWithOverlayWithUsagesValueUnmultiplied(*startOfLine2AA, pixelValue4);
												maskFlag.SetBit(maskflagAddress, x);
											}
											else if (usagep != 0)
											{
												*startOfLineAA = sourceOpaque ? PixelOps.BlendPixelExactOpaqueWithOpaque(*startOfLine2AA, pixelValue4, usagep / 9f) :
													PixelOps.BlendPixelExactOverlayWithOpaque(*startOfLine2AA, pixelValue4, usagep / 9f);
												maskFlag.SetBit(maskflagAddress, x);
											}
										}
										else
										{
											if (usagep == 9)
											{
												*startOfLineAA = BlendPixel(*startOfLine2AA, pixelValue4, sourceOpaque, blendProgram);
												maskFlag.SetBit(maskflagAddress, x);
											}
											else if (usagep != 0)
											{
												*startOfLineAA = BlendWithAdjuster(*startOfLine2AA, pixelValue4, sourceOpaque, blendProgram, usagep / 9f);
												maskFlag.SetBit(maskflagAddress, x);
											}
										}
									}
									else if (saveFlag && usagep != 0)
									{
										*startOfLineAA = PixelOps.SaveBlendOpaqueWithTransparent(*startOfLine2AA, sourceOpaque);
										maskFlag.ClearBit(maskflagAddress, x, jitter);
									}
									masklineNessieAA++;
									startOfLine2AA++;
									startOfLineAA++;
									x++;
								}
							}
							masklineNessie += stride;
							startOfLine2 += stride;
							startOfLine += stride;
						}
					}
					return;
				}
				else
				{
					// The masked 5x5 variant has the same buffer sizes as the unmasked one: five
					// bytes per pixel in each of five buffers.
					int maskOffset = left * 5;
					int len = (right - left) * 5;
					byte[] newmasklineAA0 = new byte[len];
					byte[] newmasklineAA1 = new byte[len];
					byte[] newmasklineAA2 = new byte[len];
					byte[] newmasklineAA3 = new byte[len];
					byte[] newmasklineAA4 = new byte[len];
					fixed (byte* newmasklineAA0s = newmasklineAA0, newmasklineAA1s = newmasklineAA1, newmasklineAA2s = newmasklineAA2, newmasklineAA3s = newmasklineAA3, newmasklineAA4s = newmasklineAA4)
					{
						//AA program:
						for (int y = topLine; y < bottomLine; y++)
						{
							if (y != topLine)
							{
								PixelOps.Clear(newmasklineAA0s, len, false);
								PixelOps.Clear(newmasklineAA1s, len, false);
								PixelOps.Clear(newmasklineAA2s, len, false);
								PixelOps.Clear(newmasklineAA3s, len, false);
								PixelOps.Clear(newmasklineAA4s, len, false);
							}
							FillPathMasks5x5(intercepts, newmasklineAA0s, newmasklineAA1s, newmasklineAA2s, newmasklineAA3s, newmasklineAA4s, maskOffset, contours, flags, fillTypeWinding, y, fleft, fright);
							byte* masklineNessieAA = masklineNessie + left;
							uint* startOfLine2AA = startOfLine2 + left;
							uint* startOfLineAA = startOfLine + left;
							int x = left;
							if (maskFlag == null)
							{
								for (int i = 0; i < len; i += 5)
								{
									// The mask byte is read through the per-pixel pointer, which
									// advances once per pixel, not once per sample.
									uint pixelValue4 = PixelOps.ApplyMask(clipper.GetPixelColor(x, y), *masklineNessieAA);
									int usagep0 = newmasklineAA0s[i] + newmasklineAA0s[i + 1] + newmasklineAA0s[i + 2] + newmasklineAA0s[i + 3] + newmasklineAA0s[i + 4]
										+ newmasklineAA1s[i] + newmasklineAA1s[i + 1] + newmasklineAA1s[i + 2] + newmasklineAA1s[i + 3] + newmasklineAA1s[i + 4]
										+ newmasklineAA2s[i] + newmasklineAA2s[i + 1] + newmasklineAA2s[i + 2] + newmasklineAA2s[i + 3] + newmasklineAA2s[i + 4]
										+ newmasklineAA3s[i] + newmasklineAA3s[i + 1] + newmasklineAA3s[i + 2] + newmasklineAA3s[i + 3] + newmasklineAA3s[i + 4]
										+ newmasklineAA4s[i] + newmasklineAA4s[i + 1] + newmasklineAA4s[i + 2] + newmasklineAA4s[i + 3] + newmasklineAA4s[i + 4];
									if (blendMode == BlendMode.Normal)
									{
										if (usagep0 == 25)
										{
											*startOfLineAA = sourceOpaque ? PixelOps.BlendOpaqueWithOpaqueWithUsagesValueUnmultiplied(*startOfLine2AA, pixelValue4) :
													PixelOps.BlendOpaqueWithOverlayWithUsagesValueUnmultiplied(*startOfLine2AA, pixelValue4);
										}
										else if (usagep0 != 0)
										{
											*startOfLineAA = sourceOpaque ? PixelOps.BlendPixelExactOpaqueWithOpaque(*startOfLine2AA, pixelValue4, usagep0 / 25f) :
													PixelOps.BlendPixelExactOverlayWithOpaque(*startOfLine2AA, pixelValue4, usagep0 / 25f);
										}
									}
									else
									{
										if (usagep0 == 25)
										{
											*startOfLineAA = BlendPixel(*startOfLine2AA, pixelValue4, sourceOpaque, blendProgram);
										}
										else if (usagep0 != 0)
										{
											*startOfLineAA = BlendWithAdjuster(*startOfLine2AA, pixelValue4, sourceOpaque, blendProgram, usagep0 / 25f);
										}
									}
									masklineNessieAA++;
									startOfLine2AA++;
									startOfLineAA++;
									x++;
								}
							}
							else
							{
								byte* maskflagAddress = maskFlag.GetAddress(y);
								for (int i = 0; i < len; i += 5)
								{
									uint pixelValue4 = PixelOps.ApplyMask(clipper.GetPixelColor(x, y), *masklineNessieAA);
									int usagep = newmasklineAA0s[i] + newmasklineAA0s[i + 1] + newmasklineAA0s[i + 2] + newmasklineAA0s[i + 3] + newmasklineAA0s[i + 4]
											+ newmasklineAA1s[i] + newmasklineAA1s[i + 1] + newmasklineAA1s[i + 2] + newmasklineAA1s[i + 3] + newmasklineAA1s[i + 4]
											+ newmasklineAA2s[i] + newmasklineAA2s[i + 1] + newmasklineAA2s[i + 2] + newmasklineAA2s[i + 3] + newmasklineAA2s[i + 4]
											+ newmasklineAA3s[i] + newmasklineAA3s[i + 1] + newmasklineAA3s[i + 2] + newmasklineAA3s[i + 3] + newmasklineAA3s[i + 4]
											+ newmasklineAA4s[i] + newmasklineAA4s[i + 1] + newmasklineAA4s[i + 2] + newmasklineAA4s[i + 3] + newmasklineAA4s[i + 4];
									// The flag rule matches the other supersampled paths, applied
									// to the masked color.
									if (PixelOps.UsageMakesValue(pixelValue4))
									{
										if (blendMode == BlendMode.Normal)
										{
											if (usagep == 25)
											{
												*startOfLineAA = sourceOpaque ? PixelOps.BlendOpaqueWithOpaqueWithUsagesValueUnmultiplied(*startOfLine2AA, pixelValue4) :
														PixelOps.BlendOpaqueWithOverlayWithUsagesValueUnmultiplied(*startOfLine2AA, pixelValue4);
												maskFlag.SetBit(maskflagAddress, x);
											}
											else if (usagep != 0)
											{
												*startOfLineAA = sourceOpaque ? PixelOps.BlendPixelExactOpaqueWithOpaque(*startOfLine2AA, pixelValue4, usagep / 25f) :
														PixelOps.BlendPixelExactOverlayWithOpaque(*startOfLine2AA, pixelValue4, usagep / 25f);
												maskFlag.SetBit(maskflagAddress, x);
											}
										}
										else
										{
											if (usagep == 25)
											{
												*startOfLineAA = BlendPixel(*startOfLine2AA, pixelValue4, sourceOpaque, blendProgram);
												maskFlag.SetBit(maskflagAddress, x);
											}
											else if (usagep != 0)
											{
												*startOfLineAA = BlendWithAdjuster(*startOfLine2AA, pixelValue4, sourceOpaque, blendProgram, usagep / 25f);
												maskFlag.SetBit(maskflagAddress, x);
											}
										}
									}
									else if (saveFlag && usagep != 0)
									{
										*startOfLineAA = PixelOps.SaveBlendOpaqueWithTransparent(*startOfLine2AA, sourceOpaque);
										maskFlag.ClearBit(maskflagAddress, x, jitter);
									}
									masklineNessieAA++;
									startOfLine2AA++;
									startOfLineAA++;
									x++;
								}
							}
							masklineNessie += stride;
							startOfLine2 += stride;
							startOfLine += stride;
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills the given region with the hatch brush after transforming it. It validates the
		/// bitmaps, computes the pixel box, then renders either on this thread or in four parallel
		/// row bands.
		/// </summary>
		private void FillHatch(Region region, HatchBrush brush, Matrix3x2 transform)
		{
			// The worker object carries every input for rendering, so all tasks started below
			// share the same settings.
			HatchWorker parms = new HatchWorker();
			parms.Clip = region;
			parms.Owner = this;
			parms.ColorBitmap = bitmap;
			// A discarded bitmap cannot be drawn into, and premultiplied data is rejected unless
			// the bitmap is opaque.
			if (parms.ColorBitmap == null)
				throw new Exception(Strings.ImageDiscarded);
			if (parms.ColorBitmap.Premultiplied && !parms.ColorBitmap.Opaque)
				throw new Exception(Strings.PremultipliedNotSupported);

			// maskBitmap, when present, must hold an image of the same pixel size; without it the
			// color bitmap also serves as the alpha bitmap, and HasAlpha records that no separate
			// one exists.
			parms.AlphaBitmap = maskBitmap;
			parms.HasAlpha = true;
			if (parms.AlphaBitmap == null)
			{
				parms.AlphaBitmap = parms.ColorBitmap;
				parms.HasAlpha = false;
			}
			else
			{
				if (!parms.AlphaBitmap.HasImage)
					throw new Exception(Strings.ImageRequired);
				if (parms.AlphaBitmap.PixelWidth != parms.ColorBitmap.PixelWidth || parms.AlphaBitmap.PixelHeight != parms.ColorBitmap.PixelHeight)
					throw new Exception(Strings.WrongSizeOfBackgroundBitmap);
				if (parms.AlphaBitmap.Premultiplied && !parms.AlphaBitmap.Opaque)
					throw new Exception(Strings.PremultipliedNotSupported);
			}

			// When FlattenFigures returns false the call ends with nothing drawn; otherwise the
			// region's MinX to MaxY values read below are used as its box.
			if (!parms.Clip.FlattenFigures(transform))
				return;

			// Clip bounds apply only when useClipBounds is set; otherwise the whole bitmap is the
			// limit.
			Rectangle bounds = useClipBounds ? clipBounds : new Rectangle(0, 0, parms.ColorBitmap.PixelWidth, parms.ColorBitmap.PixelHeight);

			// OriginY receives the left column and Count the right limit. Subtracting or adding
			// 0.995 before truncation widens the box to whole pixels: MinX 10.3 gives 9 and MaxX
			// 20.2 gives 21, and both are then clamped to bounds.
			parms.OriginY = Math.Max((int)(parms.Clip.MinX - 0.995f), bounds.X);
			parms.Count = Math.Min((int)(parms.Clip.MaxX + 0.995f), bounds.Right);
			// An empty or inverted column range means nothing can be drawn horizontally.
			if (parms.OriginY >= parms.Count)
				return;

			parms.BilevelMask = bilevelMask;
			parms.GrayMask = grayscaleMask;
			// Rows get the same widening: OriginX is the top row and Row0 the bottom limit,
			// clamped to bounds.Y and bounds.Bottom. No check for an empty range follows, but an
			// empty or negative span has a difference under 8 and takes the sequential call.
			parms.OriginX = Math.Max((int)(parms.Clip.MinY - 0.995f), bounds.Y);
			parms.Row0 = Math.Min((int)(parms.Clip.MaxY + 0.995f), bounds.Bottom);
			// A new HatchPattern is built from the brush on every call.
			parms.Paint = new HatchPattern(brush);
			// These three settings are copied into worker fields under the worker's own names and
			// are passed in this order to RenderPixels.
			parms.Smooth = !maskInverted;
			parms.Antialias = UseLightHinting;
			parms.Invert = UseFullHinting;

			// Parallel rendering is skipped when it is disabled or when fewer than 8 rows remain;
			// RenderPixels then covers all rows on the calling thread.
			if (!allowParallelRendering || parms.Row0 - parms.OriginX < 8)
			{
				RenderPixels(parms.OriginX, parms.Row0, parms.OriginY, parms.Count, parms.Paint, parms.ColorBitmap, parms.AlphaBitmap, parms.GrayMask, parms.BilevelMask,
					parms.HasAlpha, parms.Smooth, parms.Clip, blendMode, parms.Antialias, parms.Invert);
				return;
			}

			// Splits OriginX..Row0 into four bands of nearly equal height: for rows 0 to 100, Row1
			// is 25, Row2 is 25 + 75 / 3 = 50 and Row3 is 50 + 50 / 2 = 75. Rows 0 to 10 give
			// bands of 2, 2, 3 and 3, and any range of 8 or more rows gives each band at least
			// two.
			parms.Row1 = ((parms.Row0 - parms.OriginX) >> 2) + parms.OriginX;
			parms.Row2 = (parms.Row0 - parms.Row1) / 3 + parms.Row1;
			parms.Row3 = ((parms.Row0 - parms.Row2) >> 1) + parms.Row2;

			// All four band methods run on the thread pool and read the shared parms, so the band
			// boundaries must be set before the tasks start.
			var tasks = new Task[]
			{
				Task.Run(new Action(parms.RenderBand0)),
				Task.Run(new Action(parms.RenderBand1)),
				Task.Run(new Action(parms.RenderBand2)),
				Task.Run(new Action(parms.RenderBand3))
			};
			// WaitAll blocks until every band has finished, so the bitmap is complete when
			// FillHatch returns; an exception in any band is rethrown here wrapped in an
			// AggregateException.
			Task.WaitAll(tasks);
		}
	}
}
