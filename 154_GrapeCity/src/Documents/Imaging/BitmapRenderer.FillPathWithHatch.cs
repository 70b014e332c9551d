/*
 * Fills the pixels covered by a region or path with a sampled fill colour, writing each result
 * into a destination bitmap from the matching pixel of a background bitmap. RenderRows walks a
 * band of rows and, per pixel, maps the pixel centre through the inverse transform into the
 * sampler's space. It blends the sample by full or fractional coverage and optionally scales it by
 * a grayscale mask or records opacity in a bilevel mask. Coverage is exact spans when aliased, or
 * 3x3 or 5x5 subsamples when antialiased. FillPathWithHatch validates the bitmaps, flattens the
 * path to find its pixel bounds, and renders that area in one band or in four parallel bands of
 * disjoint rows.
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
		/// Works only on rows [minY, maxY) and columns [minX, maxX), so callers can run disjoint
		/// row bands at once. Three independent choices pick the loop: grayscale mask or not,
		/// aliased or antialiased (3x3 fast or 5x5 slow), and bilevel mask or not. Blend mode is
		/// then tested per span or per pixel. Every branch reads background pixels from src and
		/// writes results to dest at the same offset. Both are indexed with dest's PixelWidth as
		/// the row stride, so src must have the same row width.
		/// </summary>
		static unsafe void RenderRows(int minY, int maxY, int minX, int maxX, ColorSampler sampler, Matrix3x2 invTransform,
			GcBitmap dest, GcBitmap src, GrayscaleBitmap srcGrayscale,
			BilevelBitmap srcBilevel, bool scanSrc, bool scanDest, Region c, BlendMode blendMode, bool aliased, bool slowAntialiasing)
		{
			// Float copies of the column limits, handed to the scanner and mask fillers so they
			// clip spans to this band's columns.
			float fminX = minX, fmaxX = maxX;
			var cData = c.CreateScanner();

			// Looked up once before the loops and left null for Normal. Only the non-Normal
			// branches pass it on to BlendPixel or BlendWithAdjuster.
			PixelOps.BlendOperation blendOperation = null;
			if (blendMode != BlendMode.Normal)
				blendOperation = PixelOps.GetBlendOperation(blendMode);

			var pixelWidth = dest.PixelWidth;

			// Row pointers start at row minY and advance by one stride per row, so pixData[x] and
			// pixDataOpaque[x] address column x of the current row.
			var pixData = dest.PixelPointer + minY * pixelWidth;
			var pixDataOpaque = src.PixelPointer + minY * pixelWidth;

			// An opaque background is combined with PixelMultiply and friends; a background with
			// alpha uses the PixelFilter variants.
			bool opaqueBase = src.Opaque;

			// Without a grayscale mask the sampled colour is used as is; the grayscale branches
			// below repeat the same structure with the mask applied.
			if (srcGrayscale == null)
			{
				if (aliased)
				{
					// Aliased mode fills whole pixels: a pixel is painted exactly when the
					// scanner's span covers it, with no partial coverage.
					for (var y = minY; y < maxY; y++)
					{
						float yy = 0.5f + y;

						// Fills data with num floats forming [start, end) pairs of x positions
						// where this row lies inside the region; i steps by two over the pairs.
						int num = cData.Scan(out float[] data, y, fminX, fmaxX);

						if (srcBilevel == null)
						{
							for (var i = 0; i < num; i += 2)
							{
								// Span ends are rounded to the nearest pixel boundary. For
								// example, the pair 3.4, 7.6 gives w = 3 and x1 = 8, so pixels 3
								// to 7 are painted.
								var w = (int)(data[i] + 0.5f);

								var x1 = (int)(data[i + 1] + 0.5f);

								if (blendMode == BlendMode.Normal)
								{
									for (var x = w; x < x1; x++)
									{
										// Samples at the pixel centre (x + 0.5, y + 0.5), mapped
										// back through invTransform into the sampler's coordinate
										// space.
										uint p = sampler.GetColor(PixelOps.TransformPoint(.5f + x, yy, invTransform));

										pixData[x] = opaqueBase ? PixelOps.PixelMultiply(pixDataOpaque[x], p) : PixelOps.PixelFilter(pixDataOpaque[x], p);
									}
								}
								else
								{
									for (var x = w; x < x1; x++)
									{
										uint p = sampler.GetColor(PixelOps.TransformPoint(.5f + x, yy, invTransform));

										pixData[x] = BlendPixel(pixDataOpaque[x], p, opaqueBase, blendOperation);
									}
								}
							}
						}
						else
						{
							// With a bilevel mask, each painted pixel also updates that mask's bit
							// for the pixel, using the row handle fetched once per scanline.
							var row = srcBilevel.GetRow(y);

							for (var i = 0; i < num; i += 2)
							{
								var w = (int)(data[i] + 0.5f);

								var x1 = (int)(data[i + 1] + 0.5f);

								if (blendMode == BlendMode.Normal)
								{
									for (var x = w; x < x1; x++)
									{
										uint p = sampler.GetColor(PixelOps.TransformPoint(.5f + x, yy, invTransform));

										// An opaque sample is composited and marks the pixel as
										// set in the bilevel mask.
										if (PixelOps.IsOpaque(p))
										{
											pixData[x] = opaqueBase
												? PixelOps.PixelMultiply(pixDataOpaque[x], p)
												: PixelOps.PixelFilter(pixDataOpaque[x], p);
											srcBilevel.SetBit(row, x);
										}
										else if (scanSrc)
										{
											// A non-opaque sample changes the pixel only when
											// scanSrc is true: the background is rewritten through
											// OpaqueMultiply and the bit cleared, with scanDest
											// passed to ClearBit.
											pixData[x] = PixelOps.OpaqueMultiply(pixDataOpaque[x], opaqueBase);
											srcBilevel.ClearBit(row, x, scanDest);
										}
									}
								}
								else
								{
									for (var x = w; x < x1; x++)
									{
										uint p = sampler.GetColor(PixelOps.TransformPoint(.5f + x, yy, invTransform));

										if (PixelOps.IsOpaque(p))
										{
											pixData[x] = BlendPixel(pixDataOpaque[x], p, opaqueBase, blendOperation);
											srcBilevel.SetBit(row, x);
										}
										else if (scanSrc)
										{
											pixData[x] = PixelOps.OpaqueMultiply(pixDataOpaque[x], opaqueBase);
											srcBilevel.ClearBit(row, x, scanDest);
										}
									}
								}
							}
						}

						// Advance both row pointers by one stride so the next iteration addresses
						// row y + 1.
						pixDataOpaque += pixelWidth;
						pixData += pixelWidth;
					}

					return;
				}

				// Fast antialiasing: each pixel is split into 3x3 subsamples spread over three
				// byte buffers, with three bytes per pixel in each.
				if (!slowAntialiasing)
				{
					int offset = minX * 3;

					int length = (maxX - minX) * 3;

					// New arrays start zeroed, so the first row needs no clearing; later rows
					// clear all three buffers before refilling so coverage from the previous row
					// does not carry over.
					byte[] data = new byte[length];
					byte[] data1 = new byte[length];
					byte[] data2 = new byte[length];
					fixed (byte* pdata = data, pdata1 = data1, pdata2 = data2)
					{
						for (int l = minY; l < maxY; l++)
						{
							if (l != minY)
							{
								PixelOps.ClearByteBuffer(pdata, length, false);
								PixelOps.ClearByteBuffer(pdata1, length, false);
								PixelOps.ClearByteBuffer(pdata2, length, false);
							}

							// Fills the three subsample rows for scanline l. offset (minX * 3)
							// ties buffer index 0 to column minX.
							FillMasks3x3(cData, pdata, pdata1, pdata2, offset, l, fminX, fmaxX);

							uint* pCur2 = pixDataOpaque + minX;
							uint* pDest2 = pixData + minX;

							int x = minX;

							if (srcBilevel == null)
							{
								for (int k = 0; k < length; k += 3)
								{
									// Adds up the nine subsample bytes of this pixel. 9 is full
									// coverage, 0 means the region misses the pixel, and values
									// between become the fraction cntAlpha / 9 (for example 6
									// gives about 0.667).
									int cntAlpha =
										pdata[k + 0] + pdata[k + 1] + pdata[k + 2] +
										pdata1[k + 0] + pdata1[k + 1] + pdata1[k + 2] +
										pdata2[k + 0] + pdata2[k + 1] + pdata2[k + 2];

									uint p = sampler.GetColor(PixelOps.TransformPoint(.5f + x, .5f + l, invTransform));

									if (blendMode == BlendMode.Normal)
									{
										// Full coverage uses the same unweighted composite as the
										// aliased path. Partial coverage weights the sample by the
										// fraction, and zero coverage leaves the destination pixel
										// untouched.
										if (cntAlpha == 9)
										{
											*pDest2 = opaqueBase
												? PixelOps.PixelMultiply(*pCur2, p)
												: PixelOps.PixelFilter(*pCur2, p);
										}
										else if (cntAlpha != 0)
											*pDest2 = opaqueBase
												? PixelOps.PixelMul(*pCur2, p, cntAlpha / 9f)
												: PixelOps.PixelFilterAlpha(*pCur2, p, cntAlpha / 9f);
									}
									else
									{
										if (cntAlpha == 9)
										{
											*pDest2 = BlendPixel(*pCur2, p, opaqueBase, blendOperation);
										}
										else if (cntAlpha != 0)
											*pDest2 = BlendWithAdjuster(*pCur2, p, opaqueBase, blendOperation, cntAlpha / 9f);
									}

									// The pixel pointers and x move one pixel for each step of k,
									// which moves three subsample bytes.
									++pCur2;
									++pDest2;

									x++;
								}
							}
							else
							{
								var row = srcBilevel.GetRow(l);

								for (int k = 0; k < length; k += 3)
								{
									int cntAlpha =
										pdata[k + 0] + pdata[k + 1] + pdata[k + 2] +
										pdata1[k + 0] + pdata1[k + 1] + pdata1[k + 2] +
										pdata2[k + 0] + pdata2[k + 1] + pdata2[k + 2];

									uint p = sampler.GetColor(PixelOps.TransformPoint(.5f + x, .5f + l, invTransform));

									// With a bilevel mask, opacity is tested before coverage: any
									// covered pixel with an opaque sample sets its bit, whether
									// coverage is full or partial.
									if (PixelOps.IsOpaque(p))
									{
										if (blendMode == BlendMode.Normal)
										{
											if (cntAlpha == 9)
											{
												*pDest2 = opaqueBase
													? PixelOps.PixelMultiply(*pCur2, p)
													: PixelOps.PixelFilter(*pCur2, p);
												srcBilevel.SetBit(row, x);
											}
											else if (cntAlpha != 0)
											{
												*pDest2 = opaqueBase
													? PixelOps.PixelMul(*pCur2, p, cntAlpha / 9f)
													: PixelOps.PixelFilterAlpha(*pCur2, p, cntAlpha / 9f);

												srcBilevel.SetBit(row, x);
											}
										}
										else
										{
											if (cntAlpha == 9)
											{
												*pDest2 = BlendPixel(*pCur2, p, opaqueBase, blendOperation);

												srcBilevel.SetBit(row, x);
											}
											else if (cntAlpha != 0)
											{
												*pDest2 = BlendWithAdjuster(*pCur2, p, opaqueBase, blendOperation, cntAlpha / 9f);

												srcBilevel.SetBit(row, x);
											}
										}
									}
									else if (scanSrc)
									{
										// Unlike the aliased path, only pixels the region touches
										// at least partly are rewritten and cleared here; pixels
										// with no coverage keep their bit.
										if (cntAlpha != 0)
										{
											*pDest2 = PixelOps.OpaqueMultiply(*pCur2, opaqueBase);

											srcBilevel.ClearBit(row, x, scanDest);
										}
									}

									++pCur2;
									++pDest2;

									x++;
								}
							}

							pixDataOpaque += pixelWidth;
							pixData += pixelWidth;
						}
					}

					return;
				}

				{
					// Slow antialiasing: same scheme with 5x5 subsamples, five buffers and five
					// bytes per pixel, so full coverage is 25 and partial coverage is cntAlpha /
					// 25.
					int offset = minX * 5;
					int length = (maxX - minX) * 5;

					byte[] data = new byte[length];
					byte[] data1 = new byte[length];
					byte[] data2 = new byte[length];
					byte[] data3 = new byte[length];
					byte[] data4 = new byte[length];

					fixed (byte* pdata = data, pdata1 = data1, pdata2 = data2, pdata3 = data3, pdata4 = data4)
					{
						for (int l = minY; l < maxY; l++)
						{
							if (l != minY)
							{
								PixelOps.ClearByteBuffer(pdata, length, false);
								PixelOps.ClearByteBuffer(pdata1, length, false);
								PixelOps.ClearByteBuffer(pdata2, length, false);
								PixelOps.ClearByteBuffer(pdata3, length, false);
								PixelOps.ClearByteBuffer(pdata4, length, false);
							}

							FillMasks5x5(cData, pdata, pdata1, pdata2, pdata3, pdata4, offset, l, fminX, fmaxX);

							uint* pCur2 = pixDataOpaque + minX;
							uint* pDest2 = pixData + minX;

							int x = minX;

							if (srcBilevel == null)
							{
								for (int k = 0; k < length; k += 5)
								{
									int cntAlpha =
										pdata[k + 0] + pdata[k + 1] + pdata[k + 2] + pdata[k + 3] + pdata[k + 4] +
										pdata1[k + 0] + pdata1[k + 1] + pdata1[k + 2] + pdata1[k + 3] + pdata1[k + 4] +
										pdata2[k + 0] + pdata2[k + 1] + pdata2[k + 2] + pdata2[k + 3] + pdata2[k + 4] +
										pdata3[k + 0] + pdata3[k + 1] + pdata3[k + 2] + pdata3[k + 3] + pdata3[k + 4] +
										pdata4[k + 0] + pdata4[k + 1] + pdata4[k + 2] + pdata4[k + 3] + pdata4[k + 4];

									uint p = sampler.GetColor(PixelOps.TransformPoint(.5f + x, .5f + l, invTransform));

									if (blendMode == BlendMode.Normal)
									{
										// 25 covered subsamples means full coverage; for example
										// 10 of 25 blends the sample at weight 0.4.
										if (cntAlpha == 25)
										{
											*pDest2 = opaqueBase
												? PixelOps.PixelMultiply(*pCur2, p)
												: PixelOps.PixelFilter(*pCur2, p);
										}
										else if (cntAlpha != 0)
											*pDest2 = opaqueBase
												? PixelOps.PixelMul(*pCur2, p, cntAlpha / 25f)
												: PixelOps.PixelFilterAlpha(*pCur2, p, cntAlpha / 25f);
									}
									else
									{
										if (cntAlpha == 25)
										{
											*pDest2 = BlendPixel(*pCur2, p, opaqueBase, blendOperation);
										}
										else if (cntAlpha != 0)
											*pDest2 = BlendWithAdjuster(*pCur2, p, opaqueBase, blendOperation, cntAlpha / 25f);
									}

									++pCur2;
									++pDest2;

									x++;
								}
							}
							else
							{
								var row = srcBilevel.GetRow(l);

								for (int k = 0; k < length; k += 5)
								{
									int cntAlpha =
										pdata[k + 0] + pdata[k + 1] + pdata[k + 2] + pdata[k + 3] + pdata[k + 4] +
										pdata1[k + 0] + pdata1[k + 1] + pdata1[k + 2] + pdata1[k + 3] + pdata1[k + 4] +
										pdata2[k + 0] + pdata2[k + 1] + pdata2[k + 2] + pdata2[k + 3] + pdata2[k + 4] +
										pdata3[k + 0] + pdata3[k + 1] + pdata3[k + 2] + pdata3[k + 3] + pdata3[k + 4] +
										pdata4[k + 0] + pdata4[k + 1] + pdata4[k + 2] + pdata4[k + 3] + pdata4[k + 4];

									uint p = sampler.GetColor(PixelOps.TransformPoint(.5f + x, .5f + l, invTransform));

									if (PixelOps.IsOpaque(p))
									{
										if (blendMode == BlendMode.Normal)
										{
											if (cntAlpha == 25)
											{
												*pDest2 = opaqueBase
													? PixelOps.PixelMultiply(*pCur2, p)
													: PixelOps.PixelFilter(*pCur2, p);
												srcBilevel.SetBit(row, x);
											}
											else if (cntAlpha != 0)
											{
												*pDest2 = opaqueBase
													? PixelOps.PixelMul(*pCur2, p, cntAlpha / 25f)
													: PixelOps.PixelFilterAlpha(*pCur2, p, cntAlpha / 25f);

												srcBilevel.SetBit(row, x);
											}
										}
										else
										{
											if (cntAlpha == 25)
											{
												*pDest2 = BlendPixel(*pCur2, p, opaqueBase, blendOperation);

												srcBilevel.SetBit(row, x);
											}
											else if (cntAlpha != 0)
											{
												*pDest2 = BlendWithAdjuster(*pCur2, p, opaqueBase, blendOperation, cntAlpha / 25f);

												srcBilevel.SetBit(row, x);
											}
										}
									}
									else if (scanSrc)
									{
										if (cntAlpha != 0)
										{
											*pDest2 = PixelOps.OpaqueMultiply(*pCur2, opaqueBase);
											srcBilevel.ClearBit(row, x, scanDest);
										}
									}

									++pCur2;
									++pDest2;

									x++;
								}
							}

							pixDataOpaque += pixelWidth;
							pixData += pixelWidth;
						}
					}

					return;
				}
			}

			// Grayscale rows use the same stride as the bitmaps and hold one byte per pixel,
			// starting at row minY like the other pointers.
			byte* pGrayscale = srcGrayscale.PixelData + minY * pixelWidth;

			if (aliased)
			{
				for (var y = minY; y < maxY; y++)
				{
					float yy = 0.5f + y;

					int num = cData.Scan(out float[] data, y, fminX, fmaxX);

					if (srcBilevel == null)
					{
						for (var i = 0; i < num; i += 2)
						{
							var w = (int)(data[i] + 0.5f);

							var x1 = (int)(data[i + 1] + 0.5f);

							if (blendMode == BlendMode.Normal)
							{
								for (var x = w; x < x1; x++)
								{
									// The sampled colour's alpha is scaled by the grayscale mask
									// byte for this pixel before compositing, so a zero mask byte
									// gives a zero-alpha sample.
									uint p = PixelOps.MultiplyAlpha(sampler.GetColor(PixelOps.TransformPoint(.5f + x, yy, invTransform)), pGrayscale[x]);

									pixData[x] = opaqueBase ? PixelOps.PixelMultiply(pixDataOpaque[x], p) : PixelOps.PixelFilter(pixDataOpaque[x], p);
								}
							}
							else
							{
								for (var x = w; x < x1; x++)
								{
									uint p = PixelOps.MultiplyAlpha(sampler.GetColor(PixelOps.TransformPoint(.5f + x, yy, invTransform)), pGrayscale[x]);

									pixData[x] = BlendPixel(pixDataOpaque[x], p, opaqueBase, blendOperation);
								}
							}
						}
					}
					else
					{
						var row = srcBilevel.GetRow(y);

						for (var i = 0; i < num; i += 2)
						{
							var w = (int)(data[i] + 0.5f);

							var x1 = (int)(data[i + 1] + 0.5f);

							if (blendMode == BlendMode.Normal)
							{
								for (var x = w; x < x1; x++)
								{
									uint p = PixelOps.MultiplyAlpha(sampler.GetColor(PixelOps.TransformPoint(.5f + x, yy, invTransform)), pGrayscale[x]);

									if (PixelOps.IsOpaque(p))
									{
										pixData[x] = opaqueBase
											? PixelOps.PixelMultiply(pixDataOpaque[x], p)
											: PixelOps.PixelFilter(pixDataOpaque[x], p);
										srcBilevel.SetBit(row, x);
									}
									else if (scanSrc)
									{
										pixData[x] = PixelOps.OpaqueMultiply(pixDataOpaque[x], opaqueBase);
										srcBilevel.ClearBit(row, x, scanDest);
									}
								}
							}
							else
							{
								for (var x = w; x < x1; x++)
								{
									uint p = PixelOps.MultiplyAlpha(sampler.GetColor(PixelOps.TransformPoint(.5f + x, yy, invTransform)), pGrayscale[x]);

									if (PixelOps.IsOpaque(p))
									{
										pixData[x] = BlendPixel(pixDataOpaque[x], p, opaqueBase, blendOperation);
										srcBilevel.SetBit(row, x);
									}
									else if (scanSrc)
									{
										pixData[x] = PixelOps.OpaqueMultiply(pixDataOpaque[x], opaqueBase);
										srcBilevel.ClearBit(row, x, scanDest);
									}
								}
							}
						}
					}

					// All three row pointers must advance together to stay on the same scanline.
					pGrayscale += pixelWidth;
					pixDataOpaque += pixelWidth;
					pixData += pixelWidth;
				}

				return;
			}

			if (!slowAntialiasing)
			{
				int offset = minX * 3;
				int length = (maxX - minX) * 3;

				byte[] data = new byte[length];
				byte[] data1 = new byte[length];
				byte[] data2 = new byte[length];

				fixed (byte* pdata = data, pdata1 = data1, pdata2 = data2)
				{
					for (int y = minY; y < maxY; y++)
					{
						if (y != minY)
						{
							PixelOps.ClearByteBuffer(pdata, length, false);
							PixelOps.ClearByteBuffer(pdata1, length, false);
							PixelOps.ClearByteBuffer(pdata2, length, false);
						}

						// Same 3x3 coverage as the non-grayscale path; the grayscale pointer walks
						// the row alongside the pixel pointers.
						FillMasks3x3(cData, pdata, pdata1, pdata2, offset, y, fminX, fmaxX);

						byte* pCurGrayscale2 = pGrayscale + minX;
						uint* pCur2 = pixDataOpaque + minX;
						uint* pDest2 = pixData + minX;

						int x = minX;
						if (srcBilevel == null)
						{
							for (int k = 0; k < length; k += 3)
							{
								// Here the mask is applied before the opacity test, so a partly
								// masked pixel is treated as non-opaque in the bilevel branch.
								uint p = PixelOps.MultiplyAlpha(sampler.GetColor(PixelOps.TransformPoint(.5f + x, .5f + y, invTransform)), *pCurGrayscale2);

								int cntAlpha =
									pdata[k + 0] + pdata[k + 1] + pdata[k + 2] +
									pdata1[k + 0] + pdata1[k + 1] + pdata1[k + 2] +
									pdata2[k + 0] + pdata2[k + 1] + pdata2[k + 2];

								if (blendMode == BlendMode.Normal)
								{
									if (cntAlpha == 9)
									{
										*pDest2 = opaqueBase
											? PixelOps.PixelMultiply(*pCur2, p)
											: PixelOps.PixelFilter(*pCur2, p);
									}
									else if (cntAlpha != 0)
										*pDest2 = opaqueBase
											? PixelOps.PixelMul(*pCur2, p, cntAlpha / 9f)
											: PixelOps.PixelFilterAlpha(*pCur2, p, cntAlpha / 9f);
								}
								else
								{
									if (cntAlpha == 9)
									{
										*pDest2 = BlendPixel(*pCur2, p, opaqueBase, blendOperation);
									}
									else if (cntAlpha != 0)
										*pDest2 = BlendWithAdjuster(*pCur2, p, opaqueBase, blendOperation, cntAlpha / 9f);
								}

								++pCurGrayscale2;
								++pCur2;
								++pDest2;

								x++;
							}
						}
						else
						{
							var row = srcBilevel.GetRow(y);

							for (int k = 0; k < length; k += 3)
							{
								uint p = PixelOps.MultiplyAlpha(sampler.GetColor(PixelOps.TransformPoint(.5f + x, .5f + y, invTransform)), *pCurGrayscale2);

								int cntAlpha =
									pdata[k + 0] + pdata[k + 1] + pdata[k + 2] +
									pdata1[k + 0] + pdata1[k + 1] + pdata1[k + 2] +
									pdata2[k + 0] + pdata2[k + 1] + pdata2[k + 2];

								if (PixelOps.IsOpaque(p))
								{
									if (blendMode == BlendMode.Normal)
									{
										if (cntAlpha == 9)
										{
											*pDest2 = opaqueBase
												? PixelOps.PixelMultiply(*pCur2, p)
												: PixelOps.PixelFilter(*pCur2, p);
											srcBilevel.SetBit(row, x);
										}
										else if (cntAlpha != 0)
										{
											*pDest2 = opaqueBase
												? PixelOps.PixelMul(*pCur2, p, cntAlpha / 9f)
												: PixelOps.PixelFilterAlpha(*pCur2, p, cntAlpha / 9f);

											srcBilevel.SetBit(row, x);
										}
									}
									else
									{
										if (cntAlpha == 9)
										{
											*pDest2 = BlendPixel(*pCur2, p, opaqueBase, blendOperation);

											srcBilevel.SetBit(row, x);
										}
										else if (cntAlpha != 0)
										{
											*pDest2 = BlendWithAdjuster(*pCur2, p, opaqueBase, blendOperation, cntAlpha / 9f);

											srcBilevel.SetBit(row, x);
										}
									}
								}
								else if (scanSrc)
								{
									if (cntAlpha != 0)
									{
										*pDest2 = PixelOps.OpaqueMultiply(*pCur2, opaqueBase);

										srcBilevel.ClearBit(row, x, scanDest);
									}
								}

								++pCurGrayscale2;
								++pCur2;
								++pDest2;

								x++;
							}
						}

						pGrayscale += pixelWidth;
						pixDataOpaque += pixelWidth;
						pixData += pixelWidth;
					}
				}

				return;
			}

			{
				// 5x5 variant with the grayscale mask; the per-pixel logic matches the 3x3
				// grayscale branch with 25 as full coverage.
				int offset = minX * 5;
				int length = (maxX - minX) * 5;

				byte[] data = new byte[length];
				byte[] data1 = new byte[length];
				byte[] data2 = new byte[length];
				byte[] data3 = new byte[length];
				byte[] data4 = new byte[length];

				fixed (byte* pdata = data, pdata1 = data1, pdata2 = data2, pdata3 = data3, pdata4 = data4)
				{
					for (int y = minY; y < maxY; y++)
					{
						if (y != minY)
						{
							PixelOps.ClearByteBuffer(pdata, length, false);
							PixelOps.ClearByteBuffer(pdata1, length, false);
							PixelOps.ClearByteBuffer(pdata2, length, false);
							PixelOps.ClearByteBuffer(pdata3, length, false);
							PixelOps.ClearByteBuffer(pdata4, length, false);
						}

						FillMasks5x5(cData, pdata, pdata1, pdata2, pdata3, pdata4, offset, y, fminX, fmaxX);

						byte* pCurGrayscale2 = pGrayscale + minX;
						uint* pCur2 = pixDataOpaque + minX;
						uint* pDest2 = pixData + minX;

						int x = minX;
						if (srcBilevel == null)
						{
							for (int k = 0; k < length; k += 5)
							{
								uint p = PixelOps.MultiplyAlpha(sampler.GetColor(PixelOps.TransformPoint(.5f + x, .5f + y, invTransform)), *pCurGrayscale2);

								int cntAlpha =
									pdata[k + 0] + pdata[k + 1] + pdata[k + 2] + pdata[k + 3] + pdata[k + 4] +
									pdata1[k + 0] + pdata1[k + 1] + pdata1[k + 2] + pdata1[k + 3] + pdata1[k + 4] +
									pdata2[k + 0] + pdata2[k + 1] + pdata2[k + 2] + pdata2[k + 3] + pdata2[k + 4] +
									pdata3[k + 0] + pdata3[k + 1] + pdata3[k + 2] + pdata3[k + 3] + pdata3[k + 4] +
									pdata4[k + 0] + pdata4[k + 1] + pdata4[k + 2] + pdata4[k + 3] + pdata4[k + 4];

								if (blendMode == BlendMode.Normal)
								{
									if (cntAlpha == 25)
									{
										*pDest2 = opaqueBase
											? PixelOps.PixelMultiply(*pCur2, p)
											: PixelOps.PixelFilter(*pCur2, p);
									}
									else if (cntAlpha != 0)
										*pDest2 = opaqueBase
											? PixelOps.PixelMul(*pCur2, p, cntAlpha / 25f)
											: PixelOps.PixelFilterAlpha(*pCur2, p, cntAlpha / 25f);
								}
								else
								{
									if (cntAlpha == 25)
									{
										*pDest2 = BlendPixel(*pCur2, p, opaqueBase, blendOperation);
									}
									else if (cntAlpha != 0)
										*pDest2 = BlendWithAdjuster(*pCur2, p, opaqueBase, blendOperation, cntAlpha / 25f);
								}

								++pCurGrayscale2;
								++pCur2;
								++pDest2;

								x++;
							}
						}
						else
						{
							var row = srcBilevel.GetRow(y);

							for (int k = 0; k < length; k += 5)
							{
								uint p = PixelOps.MultiplyAlpha(sampler.GetColor(PixelOps.TransformPoint(.5f + x, .5f + y, invTransform)), *pCurGrayscale2);

								int cntAlpha =
									pdata[k + 0] + pdata[k + 1] + pdata[k + 2] + pdata[k + 3] + pdata[k + 4] +
									pdata1[k + 0] + pdata1[k + 1] + pdata1[k + 2] + pdata1[k + 3] + pdata1[k + 4] +
									pdata2[k + 0] + pdata2[k + 1] + pdata2[k + 2] + pdata2[k + 3] + pdata2[k + 4] +
									pdata3[k + 0] + pdata3[k + 1] + pdata3[k + 2] + pdata3[k + 3] + pdata3[k + 4] +
									pdata4[k + 0] + pdata4[k + 1] + pdata4[k + 2] + pdata4[k + 3] + pdata4[k + 4];

								if (PixelOps.IsOpaque(p))
								{
									if (blendMode == BlendMode.Normal)
									{
										if (cntAlpha == 25)
										{
											*pDest2 = opaqueBase
												? PixelOps.PixelMultiply(*pCur2, p)
												: PixelOps.PixelFilter(*pCur2, p);
											srcBilevel.SetBit(row, x);
										}
										else if (cntAlpha != 0)
										{
											*pDest2 = opaqueBase
												? PixelOps.PixelMul(*pCur2, p, cntAlpha / 25f)
												: PixelOps.PixelFilterAlpha(*pCur2, p, cntAlpha / 25f);

											srcBilevel.SetBit(row, x);
										}
									}
									else
									{
										if (cntAlpha == 25)
										{
											*pDest2 = BlendPixel(*pCur2, p, opaqueBase, blendOperation);

											srcBilevel.SetBit(row, x);
										}
										else if (cntAlpha != 0)
										{
											*pDest2 = BlendWithAdjuster(*pCur2, p, opaqueBase, blendOperation, cntAlpha / 25f);

											srcBilevel.SetBit(row, x);
										}
									}
								}
								else if (scanSrc)
								{
									if (cntAlpha != 0)
									{
										*pDest2 = PixelOps.OpaqueMultiply(*pCur2, opaqueBase);

										srcBilevel.ClearBit(row, x, scanDest);
									}
								}

								++pCurGrayscale2;
								++pCur2;
								++pDest2;

								x++;
							}
						}

						pGrayscale += pixelWidth;
						pixDataOpaque += pixelWidth;
						pixData += pixelWidth;
					}
				}
			}
		}

		/// <summary>
		/// Fills a path with a hatch brush. When a clip region is set, the work goes to FillHatch
		/// with the path intersected into the region. Otherwise the method computes the path's
		/// pixel bounds and renders them directly against the target bitmap, an optional background
		/// bitmap and the mask fields.
		/// </summary>
		private void FillPathWithHatch(GraphicsPath path, HatchBrush b)
		{
			if (clipRegion != null)
			{
				// The shared clipRegion is cloned so the intersection does not change the
				// renderer's clip for later drawing.
				var c2 = clipRegion.Clone();

				c2.CombineWithPath(path, RegionCombineMode.Intersect, transform);

				// The path was combined into the region under transform, so the region is already
				// in device space and the identity matrix is passed.
				FillHatch(c2, b, Matrix3x2.Identity);

				return;
			}

			var source = bitmap;

			// A discarded target image cannot be drawn on.
			if (source == null)
				throw new Exception(Strings.ImageDiscarded);

			// Premultiplied pixels are rejected unless the bitmap is opaque, where premultiplied
			// and straight values are the same.
			if (source.Premultiplied && !source.Opaque)
				throw new Exception(Strings.PremultipliedNotSupported);

			// maskBitmap, when present, is the background the fill is composited over; otherwise
			// the target itself is the background and hasBackground is false.
			var srcOpaque = maskBitmap;

			bool hasBackground = true;

			if (srcOpaque == null)
			{
				srcOpaque = source;
				hasBackground = false;
			}
			else
			{
				if (!srcOpaque.HasImage)
					throw new Exception(Strings.ImageRequired);

				// The background must match the target's size, because rows are read with the
				// target's stride and column offsets.
				if (srcOpaque.PixelWidth != source.PixelWidth ||
					srcOpaque.PixelHeight != source.PixelHeight)
					throw new Exception(Strings.WrongSizeOfBackgroundBitmap);

				if (srcOpaque.Premultiplied && !srcOpaque.Opaque)
					throw new Exception(Strings.PremultipliedNotSupported);
			}

			float minX, maxX, minY, maxY;
			// Zero only as a starting value; the first figure that flattens overwrites all four
			// bounds.
			minX = minY = maxX = maxY = 0;

			IFigure[] figures = path.Figures;

			var m = transform;

			int Ctransformed = 0;
			int i;
			for (i = 0; i < figures.Length; i++)
			{
				IFigure t = figures[i];

				// Flatten applies the current transform. Only figures for which it returns true
				// add to the bounds, and the union of their transformed boxes becomes the area to
				// render.
				if (t.Flatten(m))
				{
					if (Ctransformed != 0)
					{
						if (minX > t.TransformedMinX)
						{
							minX = t.TransformedMinX;
						}

						if (maxX < t.TransformedMaxX)
						{
							maxX = t.TransformedMaxX;
						}

						if (minY > t.TransformedMinY)
						{
							minY = t.TransformedMinY;
						}

						if (maxY < t.TransformedMaxY)
						{
							maxY = t.TransformedMaxY;
						}
					}
					else
					{
						minX = t.TransformedMinX;
						maxX = t.TransformedMaxX;
						minY = t.TransformedMinY;
						maxY = t.TransformedMaxY;
					}

					Ctransformed++;
				}
			}

			if (Ctransformed == 0)
			{
				// No figure produced geometry, so nothing is drawn.
				return;
			}

			// Sized by the number of flattened figures. The figures with positive MaxIntersections
			// fill it in order, so their count must not exceed that size.
			var cData = new PointF[Ctransformed][];

			int Cpoints = 0;
			int Cintersections = 0;
			for (i = 0; i < figures.Length; i++)
			{
				var fig = figures[i];

				// Figures with no intersections are skipped; the others' counts are summed into
				// Cintersections, which is passed on with the point arrays.
				var x1 = fig.MaxIntersections;

				if (x1 > 0)
				{
					cData[Cpoints] = fig.TransformedPoints;
					Cintersections += x1;
					Cpoints++;
				}
			}

			Rectangle c;

			if (!useClipBounds)
			{
				// Without clip bounds the whole bitmap is the limit.
				c = new Rectangle(0, 0, source.PixelWidth, source.PixelHeight);
			}
			else
			{
				c = clipBounds;
			}

			// Truncating after subtracting 0.995 widens the box by about one pixel. For example,
			// minX 10.2 gives 9 and maxX 20.3 gives 21. The results are then clamped to the clip
			// rectangle.
			int minXi = (int) (minX - 0.995f);
			minXi = Math.Max(minXi, c.X);

			int maxXi = (int) (maxX + 0.995f);
			maxXi = Math.Min(maxXi, c.Right);

			// An empty or inverted column range means the path lies outside the clip horizontally.
			if (minXi >= maxXi) return;

			var srcBilevel = bilevelMask;
			var srcGrayscale = grayscaleMask;

			int minYi = (int) (minY - 0.995f);
			minYi = Math.Max(minYi, c.Y);

			int maxYi = (int) (maxY + 0.995f);
			maxYi = Math.Min(maxYi, c.Bottom);

			// Built once and shared by every band, including the parallel tasks.
			var hatchPattern = new HatchPattern(b);

			// An inverted mask is passed on as a background that is not kept unmodified.
			var unmodifiedBackground = !maskInverted;

			// Winding fill mode selects the non-zero rule; otherwise the even-odd rule applies.
			var nonZero = path.FillMode == FillMode.Winding;

			var lightHinting = UseLightHinting;

			var fullHinting = UseFullHinting;

			// Bands shorter than 8 rows, or parallel rendering turned off, are drawn in one call
			// on this thread.
			if (!allowParallelRendering || (maxYi - minYi) < 8)
			{
				RenderRows(minYi, maxYi, minXi, maxXi, cData, hatchPattern, nonZero, source, srcOpaque, srcGrayscale, srcBilevel,
					hasBackground, unmodifiedBackground, Cintersections, blendMode, lightHinting, fullHinting);
			}
			else
			{
				// Splits the rows into four near-equal bands. For example, rows 0 to 100 give
				// splits 25, 50 and 75, so the bands are [0,25), [25,50), [50,75) and [75,100).
				// The bands never overlap, so the tasks write disjoint rows.
				int yleft = minYi;
				int yright = maxYi;
				int ysplit1 = (yright - yleft) / 4 + yleft;
				int ysplit2 = (yright - ysplit1) / 3 + ysplit1;
				int ysplit3 = (yright - ysplit2) / 2 + ysplit2;

				var tasks = new Task[]
				{
					Task.Run(() => RenderRows(yleft, ysplit1, minXi, maxXi, cData, hatchPattern, nonZero, source, srcOpaque,
						srcGrayscale, srcBilevel, hasBackground, unmodifiedBackground, Cintersections, blendMode,
						lightHinting, fullHinting)),
					Task.Run(() => RenderRows(ysplit1, ysplit2, minXi, maxXi, cData, hatchPattern, nonZero, source, srcOpaque,
						srcGrayscale, srcBilevel, hasBackground, unmodifiedBackground, Cintersections, blendMode,
						lightHinting, fullHinting)),
					Task.Run(() => RenderRows(ysplit2, ysplit3, minXi, maxXi, cData, hatchPattern, nonZero, source, srcOpaque,
						srcGrayscale, srcBilevel, hasBackground, unmodifiedBackground, Cintersections, blendMode,
						lightHinting, fullHinting)),
					Task.Run(() => RenderRows(ysplit3, yright, minXi, maxXi, cData, hatchPattern, nonZero, source, srcOpaque,
						srcGrayscale, srcBilevel, hasBackground, unmodifiedBackground, Cintersections, blendMode,
						lightHinting, fullHinting))
				};

				// Blocks until every band is drawn, so the bitmap is complete when the method
				// returns; an exception in any task surfaces here as an AggregateException.
				Task.WaitAll(tasks);
			}
		}
	}
}
