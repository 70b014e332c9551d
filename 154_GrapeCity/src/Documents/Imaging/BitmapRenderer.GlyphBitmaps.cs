/*
 * Draws glyph coverage masks into the renderer's bitmap. The run methods walk a GlyphRun's linked
 * glyphs alongside an array of GlyphEntry masks and turn scaled advances and placements into pen
 * positions. Each rendered mask goes to RenderGlyphBitmap, or to RenderGlyphBitmapRotated for the
 * rotated layout. Those methods convert the subpixel position to whole destination pixels, clip to
 * clipBounds or the bitmap, and build a per-pixel coverage buffer on the stack. When a clipRegion
 * is set they hand that buffer to RenderBrushFill; otherwise they blend the color straight into
 * the pixels, choosing a loop from the renderer's blendMode, grayscaleMask, bilevelMask and
 * maskBitmap and from whether the source is opaque.
 */
using System.Numerics;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Text;
using GlyphRun = GrapeCity.Documents.Text.GlyphRun;
using GlyphInfo = GrapeCity.Documents.Text.GlyphInfo;

namespace GrapeCity.Documents.Imaging
{
	public partial class BitmapRenderer
	{
		#region Normal Mask
		/// <summary>
		/// Places the mask, whose coordinates are in 1/Quality pixel units, at (xoff, yoff) in
		/// destination pixels and blends color through it. Mask columns count from the right edge
		/// and rows from the bottom edge. For that reason the loops read the mask in reverse while
		/// they walk the destination left to right and top to bottom.
		/// </summary>
		internal unsafe void RenderGlyphBitmap(GlyphEntry mask, uint color, float xoff, float yoff)
		{
			// ptSz is the number of subpixels per pixel on each axis; a value of 1 maps the mask
			// pixel for pixel.
			int ptSz = mask.Quality;
			// xoff becomes the mask's right edge in subpixels: the pixel offset scaled up, less
			// the mask's Left.
			xoff = xoff * ptSz - mask.Left;

			// Rounds half away from zero. A right edge left of zero puts the whole glyph off the
			// bitmap, so nothing is drawn.
			int x1 = (int)(xoff >= 0 ? (xoff + 0.5f) : (xoff - 0.5f));
			if (x1 < 0)
				return;
			// xOffX is how many subpixels land in the rightmost destination pixel; an edge exactly
			// on a boundary counts as a full pixel, not zero.
			int xOffX = x1 % ptSz;
			if (xOffX == 0)
				xOffX = ptSz;

			int mw = mask.Width;
			// x1 now holds the left edge. xOffR is the distance from it up to the next multiple of
			// ptSz, which is the subpixel count of the leftmost pixel; for a negative remainder
			// its magnitude is that distance.
			x1 -= mw;
			int xOffR = x1 % ptSz;
			if (xOffR != 0)
				xOffR = xOffR < 0 ? -xOffR : ptSz - xOffR;
			else
				xOffR = ptSz;

			// The column count is the full cells between the two partial edge cells, plus those
			// two cells. Example with ptSz 4, right edge 10 and width 9: xOffX = 2, left edge 1,
			// xOffR = 3, c1 = (9 - 2 - 3) / 4 + 2 = 3, covering subpixels 1–3, 4–7 and 8–9.
			int c1 = (mw - xOffX - xOffR) / ptSz + 2;

			// Integer division truncates toward zero, so a negative left edge is first lowered to
			// get a floor. With ptSz 4, -3 becomes -6 and then pixel -1 rather than 0.
			if (x1 < 0)
				x1 -= (ptSz - 1);

			x1 /= ptSz;

			// The vertical axis repeats the same steps with Top added. y starts at the larger
			// edge, and yOffT is the subpixel count at that edge; after y -= mh, yOffB is the
			// count at the other edge.
			yoff = yoff * ptSz + mask.Top;

			int y = (int)(yoff >= 0 ? (yoff + 0.5f) : (yoff - 0.5f));
			if (y < 0)
				return;
			int yOffT = y % ptSz;
			if (yOffT == 0)
				yOffT = ptSz;

			int mh = mask.Height;
			y -= mh;
			int yOffB = y % ptSz;
			if (yOffB != 0)
				yOffB = yOffB < 0 ? -yOffB : ptSz - yOffB;
			else
				yOffB = ptSz;

			// rc rows are counted the same way as the c1 columns.
			int rc = (mh - yOffT - yOffB) / ptSz + 2;

			if (y < 0)
				y -= (ptSz - 1);
			y /= ptSz;

			// hdX and hdY count mask columns and rows cut at the right and bottom. Because mask
			// indexing starts from those edges, they become the offsets into dstMask. Left and top
			// clipping only shrink maskPW and maskPH.
			int hdX = 0, hdY = 0;
			int maskPW = c1, maskPH = rc;

			// With useClipBounds the visible area is clipBounds; otherwise it is the whole bitmap.
			if (useClipBounds)
			{
				if (x1 < clipBounds.X)
				{
					maskPW += (x1 - clipBounds.X);
					x1 = clipBounds.X;
				}
				if (x1 + maskPW > clipBounds.Right)
				{
					hdX = x1 + maskPW - clipBounds.Right;
					maskPW -= hdX;
				}
				if (y < clipBounds.Y)
				{
					maskPH += (y - clipBounds.Y);
					y = clipBounds.Y;
				}
				if (y + maskPH > clipBounds.Bottom)
				{
					hdY = y + maskPH - clipBounds.Bottom;
					maskPH -= hdY;
				}
			}
			else
			{
				if (x1 < 0)
				{
					maskPW += x1;
					x1 = 0;
				}
				if (x1 + maskPW > bitmap.PixelWidth)
				{
					hdX = x1 + maskPW - bitmap.PixelWidth;
					maskPW -= hdX;
				}
				if (y < 0)
				{
					maskPH += y;
					y = 0;
				}
				if (y + maskPH > bitmap.PixelHeight)
				{
					hdY = y + maskPH - bitmap.PixelHeight;
					maskPH -= hdY;
				}
			}
			// A fully clipped glyph stops here, before any buffer is built.
			if (maskPW <= 0 || maskPH <= 0)
				return;

			// One coverage byte per destination pixel, c1 wide and rc high with row stride c1. The
			// buffer lives on this call's stack and is valid only until the method returns.
			byte* dstMask = stackalloc byte[c1 * rc];
			// With Quality 1 the mask is unpacked directly. Otherwise PackBilevelRows gathers
			// subpixels into ptSz by ptSz cells, using the partial edge widths xOffX and yOffT and
			// the stride c1.
			if (ptSz == 1)
			{
				UnpackBilevelMask(mask, dstMask);
			}
			else
			{
				PackBilevelRows(mask, dstMask, xOffX, yOffT, c1);
			}

			// A fully covered pixel spans ptSz² subpixels, so from here ptSz is the full-coverage
			// value. Smaller values are weighted by k * ax = ax / ptSz²; for example, 6 of 16
			// gives 0.375.
			ptSz *= ptSz;

			#region regionClip
			// With a clip region, the glyph rectangle is intersected with a clone of clipRegion,
			// which leaves the shared region unchanged for later glyphs. The result is filled
			// through a sampler that reads dstMask with the same skips and full-coverage value.
			if (clipRegion != null)
			{
				Region regionClip = new Region(new IFigure[] { new RectangularFigure(x1, y, maskPW, maskPH) });
				Region regionSrc_after = clipRegion.Clone();
				regionSrc_after.CombineWithRegion(regionClip, RegionCombineMode.Intersect, Matrix3x2.Identity);
				RenderBrushFill(regionSrc_after, new MaskColorSamplerFlipXY(dstMask, c1, hdX, hdY, x1, y, maskPW, maskPH, color, ptSz),
					null, null, Matrix3x2.Identity, Matrix3x2.Identity);
				return;
			}
			#endregion

			// Without maskBitmap, pixels are read from and written to the destination itself, and
			// a color that PixelOps.cb rejects draws nothing. With maskBitmap, source pixels come
			// from it and results go to bitmap.
			GcBitmap dst = bitmap;
			BilevelBitmap alpha = bilevelMask;
			bool bitValue = !maskInverted;
			bool fillAlpha = true;
			GcBitmap bmAlpha = maskBitmap;
			if (bmAlpha == null)
			{
				if (!PixelOps.cb(color))
					return;
				bmAlpha = dst;
				fillAlpha = false;
			}
			// The same offset and stride dpw index both bitmaps, so maskBitmap is addressed as if
			// it had the destination's width.
			int dpw = dst.PixelWidth;
			int offset = x1;
			offset += y * dpw;

			uint* pFirst = bmAlpha.PixelPointer + offset;
			uint* pRender = dst.PixelPointer + offset;
			float k = 1.0f / ptSz;
			// Every variant below skips zero coverage, uses the weighted call for partial coverage
			// and the plain call for full coverage. Non-Normal blend modes go through
			// BlendWithAdjuster and BlendPixel with the function from PixelOps.ak.
			if (grayscaleMask == null)
			{
				if (blendMode != Drawing.BlendMode.Normal)
				{
					var blend = PixelOps.ak(blendMode);
					bool opaque = bmAlpha.Opaque;
					// i runs from the last mask row downward while the pointers move down the
					// destination, matching the bottom-up row order of dstMask.
					for (int i = maskPH - 1; i >= 0; i--)
					{
						uint* pFirstSrc = pFirst;
						uint* pRenderSrc = pRender;
						// Without bilevelMask only color pixels change. With it, each touched
						// pixel also updates the bilevel row for the current destination row.
						if (alpha == null)
						{
							for (int j = maskPW - 1; j >= 0; j--)
							{
								int ax = dstMask[(i + hdY) * c1 + j + hdX];
								if (ax != 0)
								{
									if (ax < ptSz)
										*pRenderSrc = BlendWithAdjuster(*pFirstSrc, color, opaque, blend, k * ax);
									else
										*pRenderSrc = BlendPixel(*pFirstSrc, color, opaque, blend);
								}
								pFirstSrc++;
								pRenderSrc++;
							}
						}
						else
						{
							// y tracks the destination row only for alpha.c, so it advances only
							// in this branch; offset restarts at x1 on every row.
							byte* alphaRow = alpha.c(y);
							offset = x1;
							if (PixelOps.cb(color))
							{
								for (int j = maskPW - 1; j >= 0; j--)
								{
									int ax = dstMask[(i + hdY) * c1 + j + hdX];
									if (ax != 0)
									{
										if (ax < ptSz)
											*pRenderSrc = BlendWithAdjuster(*pFirstSrc, color, opaque, blend, k * ax);
										else
											*pRenderSrc = BlendPixel(*pFirstSrc, color, opaque, blend);
										alpha.f(alphaRow, offset);
									}
									pFirstSrc++;
									pRenderSrc++;
									offset++;
								}
							}
							else
							{
								// This branch runs only when maskBitmap is set, since the method
								// returned earlier otherwise. Covered pixels take the source pixel
								// through PixelOps.cc, and their bilevel bit is set to bitValue,
								// the inverse of maskInverted.
								for (int j = maskPW - 1; j >= 0; j--)
								{
									if (dstMask[(i + hdY) * c1 + j + hdX] != 0)
									{
										*pRenderSrc = PixelOps.cc(*pFirstSrc, opaque);
										alpha.e(alphaRow, offset, bitValue);
									}
									pFirstSrc++;
									pRenderSrc++;
									offset++;
								}
							}
							y++;
						}
						// Both pointers step one full destination row.
						pFirst += dpw;
						pRender += dpw;
					}
					return;
				}
				// Normal blend with an opaque source uses PixelOps.bx for partial coverage and by
				// for full coverage.
				if (bmAlpha.Opaque)
				{
					for (int i = maskPH - 1; i >= 0; i--)
					{
						uint* pFirstSrc = pFirst;
						uint* pRenderSrc = pRender;
						if (alpha == null)
						{
							for (int j = maskPW - 1; j >= 0; j--)
							{
								int ax = dstMask[(i + hdY) * c1 + j + hdX];
								if (ax != 0)
								{
									if (ax < ptSz)
										*pRenderSrc = PixelOps.bx(*pFirstSrc, color, k * ax);
									else
										*pRenderSrc = PixelOps.by(*pFirstSrc, color);
								}
								pFirstSrc++;
								pRenderSrc++;
							}
						}
						else
						{
							byte* alphaRow = alpha.c(y);
							offset = x1;
							if (PixelOps.cb(color))
							{
								for (int j = maskPW - 1; j >= 0; j--)
								{
									int ax = dstMask[(i + hdY) * c1 + j + hdX];
									if (ax != 0)
									{
										if (ax < ptSz)
											*pRenderSrc = PixelOps.bx(*pFirstSrc, color, k * ax);
										else
											*pRenderSrc = PixelOps.by(*pFirstSrc, color);
										alpha.f(alphaRow, offset);
									}
									pFirstSrc++;
									pRenderSrc++;
									offset++;
								}
							}
							else
							{
								// For a rejected color, the source pixel is copied with its top
								// byte forced to 0xff.
								for (int j = maskPW - 1; j >= 0; j--)
								{
									if (dstMask[(i + hdY) * c1 + j + hdX] != 0)
									{
										*pRenderSrc = ((*pFirstSrc) | 0xff000000);
										alpha.e(alphaRow, offset, bitValue);
									}
									pFirstSrc++;
									pRenderSrc++;
									offset++;
								}
							}
							y++;
						}
						pFirst += dpw;
						pRender += dpw;
					}
					return;
				}
				// Normal blend with a non-opaque source uses bv and bw, and copies the source
				// pixel unchanged in the rejected-color case.
				for (int i = maskPH - 1; i >= 0; i--)
				{
					uint* pFirstSrc = pFirst;
					uint* pRenderSrc = pRender;
					if (alpha == null)
					{
						for (int j = maskPW - 1; j >= 0; j--)
						{
							int ax = dstMask[(i + hdY) * c1 + j + hdX];
							if (ax != 0)
							{
								if (ax < ptSz)
									*pRenderSrc = PixelOps.bv(*pFirstSrc, color, k * ax);
								else
									*pRenderSrc = PixelOps.bw(*pFirstSrc, color);
							}
							pFirstSrc++;
							pRenderSrc++;
						}
					}
					else
					{
						byte* alphaRow = alpha.c(y);
						offset = x1;
						if (PixelOps.cb(color))
						{
							for (int j = maskPW - 1; j >= 0; j--)
							{
								int ax = dstMask[(i + hdY) * c1 + j + hdX];
								if (ax != 0)
								{
									if (ax < ptSz)
										*pRenderSrc = PixelOps.bv(*pFirstSrc, color, k * ax);
									else
										*pRenderSrc = PixelOps.bw(*pFirstSrc, color);
									alpha.f(alphaRow, offset);
								}
								pFirstSrc++;
								pRenderSrc++;
								offset++;
							}
						}
						else
						{
							for (int j = maskPW - 1; j >= 0; j--)
							{
								if (dstMask[(i + hdY) * c1 + j + hdX] != 0)
								{
									*pRenderSrc = *pFirstSrc;
									alpha.e(alphaRow, offset, bitValue);
								}
								pFirstSrc++;
								pRenderSrc++;
								offset++;
							}
						}
						y++;
					}
					pFirst += dpw;
					pRender += dpw;
				}
				return;
			}
			#region Lcd Alpha
			// In the grayscale path, grayscaleMask supplies one byte per destination pixel at the
			// same offset and stride dpw. PixelOps.v merges that byte with color into adj for each
			// covered pixel.
			byte* AlphaRow = grayscaleMask.fm_ + offset;
			if (blendMode != Drawing.BlendMode.Normal)
			{
				var blend = PixelOps.ak(blendMode);
				bool opaque = bmAlpha.Opaque;
				for (int i = maskPH - 1; i >= 0; i--)
				{
					byte* pRowAlpha = AlphaRow;
					uint* pFirstSrc = pFirst;
					uint* pRenderSrc = pRender;
					if (alpha == null)
					{
						for (int j = maskPW - 1; j >= 0; j--)
						{
							int ax = dstMask[(i + hdY) * c1 + j + hdX];
							if (ax != 0)
							{
								uint adj = PixelOps.v(color, *pRowAlpha);
								if (ax < ptSz)
									*pRenderSrc = BlendWithAdjuster(*pFirstSrc, adj, opaque, blend, k * ax);
								else
									*pRenderSrc = BlendPixel(*pFirstSrc, adj, opaque, blend);
							}
							pRowAlpha++;
							pFirstSrc++;
							pRenderSrc++;
						}
					}
					else
					{
						// Here PixelOps.cb is tested per pixel on adj rather than once on color. A
						// rejected pixel is copied from the source only when maskBitmap is set
						// (fillAlpha).
						byte* alphaRow = alpha.c(y);
						offset = x1;
						for (int j = maskPW - 1; j >= 0; j--)
						{
							int ax = dstMask[(i + hdY) * c1 + j + hdX];
							if (ax != 0)
							{
								uint adj = PixelOps.v(color, *pRowAlpha);
								if (PixelOps.cb(adj))
								{
									if (ax < ptSz)
										*pRenderSrc = BlendWithAdjuster(*pFirstSrc, adj, opaque, blend, k * ax);
									else
										*pRenderSrc = BlendPixel(*pFirstSrc, adj, opaque, blend);
									alpha.f(alphaRow, offset);
								}
								else if (fillAlpha)
								{
									*pRenderSrc = PixelOps.cc(*pFirstSrc, opaque);
									alpha.e(alphaRow, offset, bitValue);
								}
							}
							pRowAlpha++;
							pFirstSrc++;
							pRenderSrc++;
							offset++;
						}
						y++;
					}
					// The grayscale row pointer advances together with the color rows.
					AlphaRow += dpw;
					pFirst += dpw;
					pRender += dpw;
				}
				return;
			}
			// The same opaque and non-opaque split as the non-grayscale path, applied to adj
			// instead of color.
			if (bmAlpha.Opaque)
			{
				for (int i = maskPH - 1; i >= 0; i--)
				{
					byte* pRowAlpha = AlphaRow;
					uint* pFirstSrc = pFirst;
					uint* pRenderSrc = pRender;
					if (alpha == null)
					{
						for (int j = maskPW - 1; j >= 0; j--)
						{
							int ax = dstMask[(i + hdY) * c1 + j + hdX];
							if (ax != 0)
							{
								uint adj = PixelOps.v(color, *pRowAlpha);
								if (ax < ptSz)
									*pRenderSrc = PixelOps.bx(*pFirstSrc, adj, k * ax);
								else
									*pRenderSrc = PixelOps.by(*pFirstSrc, adj);
							}
							pRowAlpha++;
							pFirstSrc++;
							pRenderSrc++;
						}
					}
					else
					{
						byte* alphaRow = alpha.c(y);
						offset = x1;
						for (int j = maskPW - 1; j >= 0; j--)
						{
							int ax = dstMask[(i + hdY) * c1 + j + hdX];
							if (ax != 0)
							{
								uint adj = PixelOps.v(color, *pRowAlpha);
								if (PixelOps.cb(adj))
								{
									if (ax < ptSz)
										*pRenderSrc = PixelOps.bx(*pFirstSrc, adj, k * ax);
									else
										*pRenderSrc = PixelOps.by(*pFirstSrc, adj);
									alpha.f(alphaRow, offset);
								}
								else if (fillAlpha)
								{
									*pRenderSrc = ((*pFirstSrc) | 0xff000000);
									alpha.e(alphaRow, offset, bitValue);
								}
							}
							pRowAlpha++;
							pFirstSrc++;
							pRenderSrc++;
							offset++;
						}
						y++;
					}
					AlphaRow += dpw;
					pFirst += dpw;
					pRender += dpw;
				}
				return;
			}
			// Non-opaque source: covered pixels go through bv and bw, and a rejected pixel is
			// copied unchanged when fillAlpha holds.
			for (int i = maskPH - 1; i >= 0; i--)
			{
				byte* pRowAlpha = AlphaRow;
				uint* pFirstSrc = pFirst;
				uint* pRenderSrc = pRender;
				if (alpha == null)
				{
					for (int j = maskPW - 1; j >= 0; j--)
					{
						int ax = dstMask[(i + hdY) * c1 + j + hdX];
						if (ax != 0)
						{
							uint adj = PixelOps.v(color, *pRowAlpha);
							if (ax < ptSz)
								*pRenderSrc = PixelOps.bv(*pFirstSrc, adj, k * ax);
							else
								*pRenderSrc = PixelOps.bw(*pFirstSrc, adj);
						}
						pRowAlpha++;
						pFirstSrc++;
						pRenderSrc++;
					}
				}
				else
				{
					byte* alphaRow = alpha.c(y);
					offset = x1;
					for (int j = maskPW - 1; j >= 0; j--)
					{
						int ax = dstMask[(i + hdY) * c1 + j + hdX];
						if (ax != 0)
						{
							uint adj = PixelOps.v(color, *pRowAlpha);
							if (PixelOps.cb(adj))
							{
								if (ax < ptSz)
									*pRenderSrc = PixelOps.bv(*pFirstSrc, adj, k * ax);
								else
									*pRenderSrc = PixelOps.bw(*pFirstSrc, adj);
								alpha.f(alphaRow, offset);
							}
							else if (fillAlpha)
							{
								*pRenderSrc = *pFirstSrc;
								alpha.e(alphaRow, offset, bitValue);
							}
						}
						pRowAlpha++;
						pFirstSrc++;
						pRenderSrc++;
						offset++;
					}
					y++;
				}
				AlphaRow += dpw;
				pFirst += dpw;
				pRender += dpw;
			}
			#endregion
		}

		/// <summary>
		/// masks[i] pairs with the i-th glyph of the list from FirstGlyph, so masks needs at least
		/// GlyphCount entries. Left-to-right runs move the pen by subtracting each scaled advance;
		/// right-to-left runs add it. Glyphs without a rendered mask still move the pen.
		/// </summary>
		private void RenderGlyphRunHorizontal(GlyphEntry[] masks, GlyphRun glyphs,
			uint color, float x, float y, float size)
		{
			float px = x;

			GlyphInfo g = glyphs.FirstGlyph;
			bool rtl = glyphs.RightToLeft;

			for (int i = 0; i < glyphs.GlyphCount; i++)
			{
				// rx is the pen before this glyph's advance. For right-to-left runs it also shifts
				// by size times RunIndex, and XPlacement is negated.
				float rx = px;
				float xa = size * g.XPlacement;
				if (!rtl)
				{
					px -= size * g.GlyphAdvance;
				}
				else
				{
					px += size * g.GlyphAdvance;
					rx += size * g.RunIndex;
					xa = -xa;
				}

				GlyphEntry mask = masks[i];
				if (mask.IsRendered)
				{
					// Emboldened masks are drawn half a pixel further toward smaller x.
					if (mask.IsEmboldened)
					{
						xa += 0.5f;
					}
					// The vertical offset is y plus the scaled YPlacement.
					RenderGlyphBitmap(mask, color, rx - xa, y + size * g.YPlacement);
				}

				g = g.NextGlyph;
			}
		}

		/// <summary>
		/// After each glyph, rendered or not, its scaled advance is subtracted from y. Each mask is
		/// drawn through RenderGlyphBitmap with placements and offsets subtracted from the pen.
		/// </summary>
		private void RenderGlyphRunVertical(GlyphEntry[] masks, GlyphRun glyphs,
			FontTables tables, uint color, float x, float y, float size)
		{
			// The vmtx table is loaded on demand when absent and tables.Font.cq holds. If it is
			// still missing, every glyph uses the offset def.
			VerticalMetricsTable tab = tables.VmtxData;
			if (tab == null && tables.Font.cq)
			{
				tables.LoadTables(new TableTag[] { TableTag.vmtx });
				tab = tables.VmtxData;
			}

			GlyphInfo g = glyphs.FirstGlyph;

			// def, the font's cx scaled by size, serves as the vertical offset when there is no
			// vmtx data.
			float def = size * tables.Font.cx;

			for (int i = 0; i < glyphs.GlyphCount; i++)
			{
				GlyphEntry mask = masks[i];
				if (mask.IsRendered)
				{
					float xa = 0;
					// Glyphs flagged EmulatedUpright shift by half of size times ClusterIndex.
					if ((g.Flags & GlyphFlags.EmulatedUpright) != 0)
					{
						xa = -size * g.ClusterIndex / 2f;
					}

					float ya = def;
					if (tab != null)
					{
						// With vmtx data the offset is the scaled top side bearing plus the mask's
						// Top converted from subpixels to pixels; for example, Top 12 at Quality 4
						// adds 3.
						ya = size * tab.GetTopSideBearing(g.GlyphIndex);
						ya += (float)mask.Top / mask.Quality;
					}
					// Emboldened masks shift half a pixel on both axes.
					if (mask.IsEmboldened)
					{
						xa += 0.5f; ya += 0.5f;
					}
					RenderGlyphBitmap(mask, color,
						x - (size * g.XPlacement + xa),
						y - (size * g.YPlacement + ya));
				}

				y -= size * g.GlyphAdvance;

				g = g.NextGlyph;
			}
		}
		#endregion

		#region Rotated Mask
		/// <summary>
		/// Rotated variant: the mask's Height spans destination columns, with Top setting the
		/// horizontal offset, and its Width spans destination rows, with Left setting the vertical
		/// one. dstMask is transposed: one stored run of rc entries per destination column, with
		/// columns counted from the right and rows from the top.
		/// </summary>
		internal unsafe void RenderGlyphBitmapRotated(GlyphEntry mask, uint color, float xoff, float yoff)
		{
			int ptSz = mask.Quality;
			// The horizontal axis follows RenderGlyphBitmap with Top and Height in place of Left
			// and Width. x1 starts at the right edge, and the glyph is dropped when that edge is
			// below zero.
			xoff = xoff * ptSz + mask.Top;

			int x1 = (int)(xoff >= 0 ? (xoff + 0.5f) : (xoff - 0.5f));
			if (x1 < 0)
				return;
			int xOffX = x1 % ptSz;
			if (xOffX == 0)
				xOffX = ptSz;

			int mh = mask.Height;
			x1 -= mh;
			int xOffR = x1 % ptSz;
			if (xOffR != 0)
				xOffR = xOffR < 0 ? -xOffR : ptSz - xOffR;
			else
				xOffR = ptSz;

			int c1 = (mh - xOffX - xOffR) / ptSz + 2;

			if (x1 < 0)
				x1 -= (ptSz - 1);

			x1 /= ptSz;

			yoff = yoff * ptSz + mask.Left;

			// Here y starts at the top edge and grows by mw. yOffT counts subpixels from y up to
			// the next boundary, and yOffB those in the last row. Example with ptSz 4, y 6 and
			// width 9: yOffT 2, yOffB 15 % 4 = 3, rc = (9 - 2 - 3) / 4 + 2 = 3, then y becomes
			// pixel 1.
			int y = (int)(yoff >= 0 ? (yoff + 0.5f) : (yoff - 0.5f));
			int yOffT = y % ptSz;
			if (yOffT != 0)
				yOffT = yOffT < 0 ? -yOffT : ptSz - yOffT;
			else
				yOffT = ptSz;

			int mw = mask.Width;
			// A negative remainder occurs only when the bottom edge lies above zero, and then
			// nothing is drawn.
			int yOffB = (y + mw) % ptSz;
			if (yOffB < 0)
				return;
			if (yOffB == 0)
				yOffB = ptSz;

			int rc = (mw - yOffT - yOffB) / ptSz + 2;

			if (y < 0)
				y -= (ptSz - 1);
			y /= ptSz;

			// skipTop counts rows cut at the top, which are the first stored entries of each
			// column; skipRight counts columns cut at the right. Bottom clipping just shortens
			// maskPH.
			int skipTop = 0, skipRight = 0;
			int maskPW = c1, maskPH = rc;

			if (useClipBounds)
			{
				if (x1 < clipBounds.X)
				{
					maskPW += (x1 - clipBounds.X);
					x1 = clipBounds.X;
				}
				if (x1 + maskPW > clipBounds.Right)
				{
					skipRight = x1 + maskPW - clipBounds.Right;
					maskPW -= skipRight;
				}
				if (y < clipBounds.Y)
				{
					// y briefly holds the number of cut rows before it is set to the bound.
					y = clipBounds.Y - y;
					maskPH -= y;
					skipTop = y;
					y = clipBounds.Y;
				}
				if (y + maskPH > clipBounds.Bottom)
				{
					maskPH = clipBounds.Bottom - y;
				}
			}
			else
			{
				if (x1 < 0)
				{
					maskPW += x1;
					x1 = 0;
				}
				if (x1 + maskPW > bitmap.PixelWidth)
				{
					skipRight = x1 + maskPW - bitmap.PixelWidth;
					maskPW -= skipRight;
				}
				if (y < 0)
				{
					maskPH += y;
					skipTop = -y;
					y = 0;
				}
				if (y + maskPH > bitmap.PixelHeight)
				{
					maskPH = bitmap.PixelHeight - y;
				}
			}
			if (maskPW <= 0 || maskPH <= 0)
				return;

			// The buffer holds c1 columns of rc entries. PackBilevelRows gets the edge widths
			// swapped (yOffT, xOffX) and the stride rc.
			byte* dstMask = stackalloc byte[rc * c1];
			if (ptSz == 1)
			{
				UnpackBilevelMask(mask, dstMask);
			}
			else
			{
				PackBilevelRows(mask, dstMask, yOffT, xOffX, rc);
			}

			// As in RenderGlyphBitmap, ptSz² is the full-coverage value from here on.
			ptSz *= ptSz;

			#region regionClip
			// Same region fill as the unrotated path, but the sampler receives skipTop and
			// skipRight and the stride rc.
			if (clipRegion != null)
			{
				Region regionClip = new Region(new IFigure[] { new RectangularFigure(x1, y, maskPW, maskPH) });
				Region regionSrc_after = clipRegion.Clone();
				regionSrc_after.CombineWithRegion(regionClip, RegionCombineMode.Intersect, Matrix3x2.Identity);
				RenderBrushFill(regionSrc_after, new MaskColorSamplerFlipX(dstMask, rc, skipTop, skipRight, x1, y, maskPW, maskPH, color, ptSz),
					null, null, Matrix3x2.Identity, Matrix3x2.Identity);
				return;
			}
			#endregion

			GcBitmap dst = bitmap;
			BilevelBitmap alpha = bilevelMask;
			bool bitValue = !maskInverted;
			bool fillAlpha = true;
			GcBitmap bmAlpha = maskBitmap;
			if (bmAlpha == null)
			{
				if (!PixelOps.cb(color))
					return;
				bmAlpha = dst;
				fillAlpha = false;
			}
			int dpw = dst.PixelWidth;
			int offset = x1;
			offset += y * dpw;

			uint* pFirst = bmAlpha.PixelPointer + offset;
			uint* pRender = dst.PixelPointer + offset;
			float k = 1.0f / ptSz;
			// maskPH becomes an end index, so i runs from skipTop over the visible rows; skipTop 2
			// with 5 visible rows gives i = 2 to 6.
			maskPH += skipTop;
			if (grayscaleMask == null)
			{
				if (blendMode != Drawing.BlendMode.Normal)
				{
					var blend = PixelOps.ak(blendMode);
					bool opaque = bmAlpha.Opaque;
					// The branches mirror RenderGlyphBitmap; only the lookup differs, with each
					// destination column stepping rc entries through dstMask.
					for (int i = skipTop; i < maskPH; i++)
					{
						uint* pFirstSrc = pFirst;
						uint* pRenderSrc = pRender;
						if (alpha == null)
						{
							for (int j = maskPW - 1; j >= 0; j--)
							{
								int ax = dstMask[(j + skipRight) * rc + i];
								if (ax != 0)
								{
									if (ax < ptSz)
										*pRenderSrc = BlendWithAdjuster(*pFirstSrc, color, opaque, blend, k * ax);
									else
										*pRenderSrc = BlendPixel(*pFirstSrc, color, opaque, blend);
								}
								pFirstSrc++;
								pRenderSrc++;
							}
						}
						else
						{
							byte* alphaRow = alpha.c(y);
							offset = x1;
							if (PixelOps.cb(color))
							{
								for (int j = maskPW - 1; j >= 0; j--)
								{
									int ax = dstMask[(j + skipRight) * rc + i];
									if (ax != 0)
									{
										if (ax < ptSz)
											*pRenderSrc = BlendWithAdjuster(*pFirstSrc, color, opaque, blend, k * ax);
										else
											*pRenderSrc = BlendPixel(*pFirstSrc, color, opaque, blend);
										alpha.f(alphaRow, offset);
									}
									pFirstSrc++;
									pRenderSrc++;
									offset++;
								}
							}
							else
							{
								for (int j = maskPW - 1; j >= 0; j--)
								{
									if (dstMask[(j + skipRight) * rc + i] != 0)
									{
										*pRenderSrc = PixelOps.cc(*pFirstSrc, opaque);
										alpha.e(alphaRow, offset, bitValue);
									}
									pFirstSrc++;
									pRenderSrc++;
									offset++;
								}
							}
							y++;
						}
						pFirst += dpw;
						pRender += dpw;
					}
					return;
				}
				// Normal blend, opaque source: bx and by, with 0xff forced into the copied pixel's
				// top byte in the rejected-color case.
				if (bmAlpha.Opaque)
				{
					for (int i = skipTop; i < maskPH; i++)
					{
						uint* pFirstSrc = pFirst;
						uint* pRenderSrc = pRender;
						if (alpha == null)
						{
							for (int j = maskPW - 1; j >= 0; j--)
							{
								int ax = dstMask[(j + skipRight) * rc + i];
								if (ax != 0)
								{
									if (ax < ptSz)
										*pRenderSrc = PixelOps.bx(*pFirstSrc, color, k * ax);
									else
										*pRenderSrc = PixelOps.by(*pFirstSrc, color);
								}
								pFirstSrc++;
								pRenderSrc++;
							}
						}
						else
						{
							byte* alphaRow = alpha.c(y);
							offset = x1;
							if (PixelOps.cb(color))
							{
								for (int j = maskPW - 1; j >= 0; j--)
								{
									int ax = dstMask[(j + skipRight) * rc + i];
									if (ax != 0)
									{
										if (ax < ptSz)
											*pRenderSrc = PixelOps.bx(*pFirstSrc, color, k * ax);
										else
											*pRenderSrc = PixelOps.by(*pFirstSrc, color);
										alpha.f(alphaRow, offset);
									}
									pFirstSrc++;
									pRenderSrc++;
									offset++;
								}
							}
							else
							{
								for (int j = maskPW - 1; j >= 0; j--)
								{
									if (dstMask[(j + skipRight) * rc + i] != 0)
									{
										*pRenderSrc = ((*pFirstSrc) | 0xff000000);
										alpha.e(alphaRow, offset, bitValue);
									}
									pFirstSrc++;
									pRenderSrc++;
									offset++;
								}
							}
							y++;
						}
						pFirst += dpw;
						pRender += dpw;
					}
					return;
				}
				// Normal blend, non-opaque source: bv and bw, with a plain copy in the
				// rejected-color case.
				for (int i = skipTop; i < maskPH; i++)
				{
					uint* pFirstSrc = pFirst;
					uint* pRenderSrc = pRender;
					if (alpha == null)
					{
						for (int j = maskPW - 1; j >= 0; j--)
						{
							int ax = dstMask[(j + skipRight) * rc + i];
							if (ax != 0)
							{
								if (ax < ptSz)
									*pRenderSrc = PixelOps.bv(*pFirstSrc, color, k * ax);
								else
									*pRenderSrc = PixelOps.bw(*pFirstSrc, color);
							}
							pFirstSrc++;
							pRenderSrc++;
						}
					}
					else
					{
						byte* alphaRow = alpha.c(y);
						offset = x1;
						if (PixelOps.cb(color))
						{
							for (int j = maskPW - 1; j >= 0; j--)
							{
								int ax = dstMask[(j + skipRight) * rc + i];
								if (ax != 0)
								{
									if (ax < ptSz)
										*pRenderSrc = PixelOps.bv(*pFirstSrc, color, k * ax);
									else
										*pRenderSrc = PixelOps.bw(*pFirstSrc, color);
									alpha.f(alphaRow, offset);
								}
								pFirstSrc++;
								pRenderSrc++;
								offset++;
							}
						}
						else
						{
							for (int j = maskPW - 1; j >= 0; j--)
							{
								if (dstMask[(j + skipRight) * rc + i] != 0)
								{
									*pRenderSrc = *pFirstSrc;
									alpha.e(alphaRow, offset, bitValue);
								}
								pFirstSrc++;
								pRenderSrc++;
								offset++;
							}
						}
						y++;
					}
					pFirst += dpw;
					pRender += dpw;
				}
				return;
			}
			#region Lcd Alpha
			// Grayscale path with the transposed lookup; the grayscale byte still follows
			// destination order.
			byte* AlphaRow = grayscaleMask.fm_ + offset;
			if (blendMode != Drawing.BlendMode.Normal)
			{
				var blend = PixelOps.ak(blendMode);
				bool opaque = bmAlpha.Opaque;
				for (int i = skipTop; i < maskPH; i++)
				{
					byte* pRowAlpha = AlphaRow;
					uint* pFirstSrc = pFirst;
					uint* pRenderSrc = pRender;
					if (alpha == null)
					{
						for (int j = maskPW - 1; j >= 0; j--)
						{
							int ax = dstMask[(j + skipRight) * rc + i];
							if (ax != 0)
							{
								uint adj = PixelOps.v(color, *pRowAlpha);
								if (ax < ptSz)
									*pRenderSrc = BlendWithAdjuster(*pFirstSrc, adj, opaque, blend, k * ax);
								else
									*pRenderSrc = BlendPixel(*pFirstSrc, adj, opaque, blend);
							}
							pRowAlpha++;
							pFirstSrc++;
							pRenderSrc++;
						}
					}
					else
					{
						byte* alphaRow = alpha.c(y);
						offset = x1;
						for (int j = maskPW - 1; j >= 0; j--)
						{
							int ax = dstMask[(j + skipRight) * rc + i];
							if (ax != 0)
							{
								uint adj = PixelOps.v(color, *pRowAlpha);
								if (PixelOps.cb(adj))
								{
									if (ax < ptSz)
										*pRenderSrc = BlendWithAdjuster(*pFirstSrc, adj, opaque, blend, k * ax);
									else
										*pRenderSrc = BlendPixel(*pFirstSrc, adj, opaque, blend);
									alpha.f(alphaRow, offset);
								}
								else if (fillAlpha)
								{
									*pRenderSrc = PixelOps.cc(*pFirstSrc, opaque);
									alpha.e(alphaRow, offset, bitValue);
								}
							}
							pRowAlpha++;
							pFirstSrc++;
							pRenderSrc++;
							offset++;
						}
						y++;
					}
					AlphaRow += dpw;
					pFirst += dpw;
					pRender += dpw;
				}
				return;
			}
			// Opaque source in the grayscale path.
			if (bmAlpha.Opaque)
			{
				for (int i = skipTop; i < maskPH; i++)
				{
					byte* pRowAlpha = AlphaRow;
					uint* pFirstSrc = pFirst;
					uint* pRenderSrc = pRender;
					if (alpha == null)
					{
						for (int j = maskPW - 1; j >= 0; j--)
						{
							int ax = dstMask[(j + skipRight) * rc + i];
							if (ax != 0)
							{
								uint adj = PixelOps.v(color, *pRowAlpha);
								if (ax < ptSz)
									*pRenderSrc = PixelOps.bx(*pFirstSrc, adj, k * ax);
								else
									*pRenderSrc = PixelOps.by(*pFirstSrc, adj);
							}
							pRowAlpha++;
							pFirstSrc++;
							pRenderSrc++;
						}
					}
					else
					{
						byte* alphaRow = alpha.c(y);
						offset = x1;
						for (int j = maskPW - 1; j >= 0; j--)
						{
							int ax = dstMask[(j + skipRight) * rc + i];
							if (ax != 0)
							{
								uint adj = PixelOps.v(color, *pRowAlpha);
								if (PixelOps.cb(adj))
								{
									if (ax < ptSz)
										*pRenderSrc = PixelOps.bx(*pFirstSrc, adj, k * ax);
									else
										*pRenderSrc = PixelOps.by(*pFirstSrc, adj);
									alpha.f(alphaRow, offset);
								}
								else if (fillAlpha)
								{
									*pRenderSrc = ((*pFirstSrc) | 0xff000000);
									alpha.e(alphaRow, offset, bitValue);
								}
							}
							pRowAlpha++;
							pFirstSrc++;
							pRenderSrc++;
							offset++;
						}
						y++;
					}
					AlphaRow += dpw;
					pFirst += dpw;
					pRender += dpw;
				}
				return;
			}
			// Non-opaque source in the grayscale path.
			for (int i = skipTop; i < maskPH; i++)
			{
				byte* pRowAlpha = AlphaRow;
				uint* pFirstSrc = pFirst;
				uint* pRenderSrc = pRender;
				if (alpha == null)
				{
					for (int j = maskPW - 1; j >= 0; j--)
					{
						int ax = dstMask[(j + skipRight) * rc + i];
						if (ax != 0)
						{
							uint adj = PixelOps.v(color, *pRowAlpha);
							if (ax < ptSz)
								*pRenderSrc = PixelOps.bv(*pFirstSrc, adj, k * ax);
							else
								*pRenderSrc = PixelOps.bw(*pFirstSrc, adj);
						}
						pRowAlpha++;
						pFirstSrc++;
						pRenderSrc++;
					}
				}
				else
				{
					byte* alphaRow = alpha.c(y);
					offset = x1;
					for (int j = maskPW - 1; j >= 0; j--)
					{
						int ax = dstMask[(j + skipRight) * rc + i];
						if (ax != 0)
						{
							uint adj = PixelOps.v(color, *pRowAlpha);
							if (PixelOps.cb(adj))
							{
								if (ax < ptSz)
									*pRenderSrc = PixelOps.bv(*pFirstSrc, adj, k * ax);
								else
									*pRenderSrc = PixelOps.bw(*pFirstSrc, adj);
								alpha.f(alphaRow, offset);
							}
							else if (fillAlpha)
							{
								*pRenderSrc = *pFirstSrc;
								alpha.e(alphaRow, offset, bitValue);
							}
						}
						pRowAlpha++;
						pFirstSrc++;
						pRenderSrc++;
						offset++;
					}
					y++;
				}
				AlphaRow += dpw;
				pFirst += dpw;
				pRender += dpw;
			}
			#endregion
		}

		/// <summary>
		/// Glyphs step along y, increasing for left-to-right runs and decreasing for right-to-left
		/// runs. YPlacement shifts x and XPlacement shifts y, and each mask goes through
		/// RenderGlyphBitmapRotated.
		/// </summary>
		private void RenderGlyphRunRotated(GlyphEntry[] masks, GlyphRun glyphs,
			uint color, float x, float y, float size)
		{
			float py = y;

			GlyphInfo g = glyphs.FirstGlyph;
			bool rtl = glyphs.RightToLeft;

			for (int i = 0; i < glyphs.GlyphCount; i++)
			{
				// ry is the pen before the advance. For right-to-left runs it moves back by size
				// times RunIndex, and the placement is negated.
				float ry = py;
				float ya = size * g.XPlacement;
				if (!rtl)
				{
					py += size * g.GlyphAdvance;
				}
				else
				{
					py -= size * g.GlyphAdvance;
					ry -= size * g.RunIndex;
					ya = -ya;
				}

				GlyphEntry mask = masks[i];
				if (mask.IsRendered)
				{
					// Emboldened masks shift half a pixel along y.
					if (mask.IsEmboldened)
					{
						ya += 0.5f;
					}
					RenderGlyphBitmapRotated(mask, color, x + size * g.YPlacement, ry + ya);
				}

				g = g.NextGlyph;
			}
		}
		#endregion
	}
}
