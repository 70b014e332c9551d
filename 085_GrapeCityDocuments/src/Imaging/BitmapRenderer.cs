/*
 * Turns shaped glyph runs with glyf outlines into PathBuilder figures, and draws COLR layered
 * color glyphs. GetGlyphRunPath first tries a GlyphRasterizer sized at ten times the target scale.
 * GetGlyphContours writes one glyph's scaled points, plus four phantom points, into the
 * rasterizer's glyfPoints and onCurveFlags buffers. An AddScaledGlyphContours variant then reads
 * them back and divides by ten. Those buffers are reused for every glyph, so each contour set must
 * be consumed before the next GetGlyphContours call. Without a usable rasterizer, AddGlyphOutline
 * reads outlines straight from the glyph headers in font units.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Dithering;
using PointF = System.Drawing.PointF;
using Pen = GrapeCity.Documents.Drawing.Pen;

namespace GrapeCity.Documents.Imaging
{
	public partial class BitmapRenderer
	{
		/// <summary>
		/// Returns the run's path. It prefers rasterizer-prepared points when useRasterizer is set,
		/// and falls back to metric-based outlines when that route is skipped, cannot be built or
		/// yields nothing. A rasterizer is first looked up by font and size, and is created only
		/// when none is found.
		/// </summary>
		private static PathBuilder GetGlyphRunPath(GlyphRun glyphRun, Font font, FontTables tables, bool useRasterizer, float scale)
		{
			PathBuilder pathBuilder = null;
			if (useRasterizer)
			{
				// The rasterizer is sized at ten times the run's pixel size per em, rounded. For
				// example, scale 0.01 with 2048 units per em gives 0.01 * 2048 * 10 + 0.5 = 205.3,
				// which truncates to 205. The matching factor 10 is passed as scaleDown below so
				// that coordinates return to run scale.
				int rasterSize = (int)(scale * font.UnitsPerEm * 10f + 0.5f);
				var rasterizer = GlyphRasterizer.GetCached(font, rasterSize);
				if (rasterizer == null)
				{
					// A rasterizer that cannot be built or sized is disposed and dropped. This
					// sends the run to the outline fallback instead of letting the exception
					// escape.
					try
					{
						rasterizer = new GlyphRasterizer(tables);
						rasterizer.SetSize(rasterSize);
					}
					catch (Exception)
					{
						rasterizer?.Dispose();
						rasterizer = null;
					}
				}
				if (rasterizer != null)
				{
					try
					{
						// A rasterizer flagged MakingFailed is still released in the finally block
						// but builds nothing, so pathBuilder stays null and the fallback runs.
						if (!rasterizer.MakingFailed)
						{
							ClearGlyphCache(tables);
							// Offsets start at zero, and the scaleDown of 10 undoes the tenfold
							// raster size chosen above.
							pathBuilder = BuildRunPathHorizontal(glyphRun, rasterizer, tables, scale, 0, 0, 10);
						}
					}
					finally
					{
						// The per-font glyph cache is freed even if building throws, whether the
						// rasterizer came from the cache or was just created.
						rasterizer.FreeGlyphCache(font);
					}
				}
			}

			// This fallback covers both a disabled and a failed rasterizer. PostScript fonts go to
			// BuildVerticalCffPath and all others to BuildRunPathWithMetrics.
			if (pathBuilder == null)
				pathBuilder = font.PostScript ?
					BuildVerticalCffPath(glyphRun, tables, scale) :
					BuildRunPathWithMetrics(glyphRun, tables, scale);
			return pathBuilder;
		}

		/// <summary>
		/// Lays a run out from rasterizer points. Each glyph is offset by its placement plus
		/// shifts, and the pen moves by the glyph advance along y. Glyphs without contours add
		/// nothing but still advance the pen. Each GetGlyphContours call is followed directly by
		/// AddScaledGlyphContours because both work on the rasterizer's single point buffer.
		/// </summary>
		private static PathBuilder BuildRunPathHorizontal(
			GlyphRun glyphRun, GlyphRasterizer rasterizer, FontTables tables, float scale, float x, float y, int scaleDown)
		{
			var glyphCount = glyphRun.GlyphCount;
			var outBuilder = new PathBuilder(glyphCount << 1, false);
			var gTable = tables.GlyfTable;
			var vmtxTable = tables.VmtxTable;
			int xShift = 0;
			// Without a vmtx table every glyph uses the font's DefaultTsb as its vertical shift.
			// With one, the shift is recomputed for each glyph from that glyph's own metrics.
			int yShift = tables.Font.DefaultTsb;
			var glyphInfo = glyphRun.FirstGlyph;
			for (var i = 0; i < glyphCount; i++)
			{
				var renrevo = glyphInfo.GlyphIndex;

				var lcContours = GetGlyphContours(tables, renrevo, rasterizer);

				if (lcContours != null)
				{
					// Upright-emulated glyphs are pulled left by half their raw advance, so a
					// glyph spanning its advance straddles x. A raw advance of 1000 units gives an
					// xShift of -500.
					if ((glyphInfo.Flags & GlyphFlags.EmulatedUpright) != 0)
						xShift = -glyphInfo.RawAdvance / 2;

					// The shift is YMax plus the top side bearing, in font units; it is multiplied
					// by scale when the offset is passed on below.
					if (vmtxTable != null)
						yShift = gTable.GlyphHeaders[renrevo].YMax + vmtxTable.GetTopSideBearing(renrevo);

					// Positions are passed in run units. AddScaledGlyphContours multiplies them by
					// scaleDown, rounds them to whole raster pixels and then divides back.
					AddScaledGlyphContours(rasterizer, outBuilder, lcContours,
						x + (glyphInfo.XPlacement + xShift) * scale,
						y + (glyphInfo.YPlacement + yShift) * scale, scaleDown);
				}

				// The pen advances along y, so glyphs stack one advance apart toward increasing y.
				y += scale * glyphInfo.GlyphAdvance;
				glyphInfo = glyphInfo.NextGlyph;
			}
			return outBuilder;
		}

		/// <summary>
		/// Same layout as BuildRunPathHorizontal turned through a half turn. Placement offsets are
		/// subtracted, the pen moves toward decreasing y, and AddScaledGlyphContoursMirrorX negates
		/// both components of every point.
		/// </summary>
		private static PathBuilder BuildRunPathHorizontalReversed(
		   GlyphRun glyphRun, GlyphRasterizer rasterizer, FontTables tables, float scale, float x, float y, int scaleDown)
		{
			var glyphCount = glyphRun.GlyphCount;
			var outBuilder = new PathBuilder(glyphCount << 1, false);
			var gTable = tables.GlyfTable;
			var vmtxTable = tables.VmtxTable;
			int xShift = 0;
			int yShift = tables.Font.DefaultTsb;
			var glyphInfo = glyphRun.FirstGlyph;
			for (var i = 0; i < glyphCount; i++)
			{
				var renrevo = glyphInfo.GlyphIndex;

				var lcContours = GetGlyphContours(tables, renrevo, rasterizer);

				if (lcContours != null)
				{
					if ((glyphInfo.Flags & GlyphFlags.EmulatedUpright) != 0)
						xShift = -glyphInfo.RawAdvance / 2;

					if (vmtxTable != null)
						yShift = gTable.GlyphHeaders[renrevo].YMax + vmtxTable.GetTopSideBearing(renrevo);

					AddScaledGlyphContoursMirrorX(rasterizer, outBuilder, lcContours,
						x - (glyphInfo.XPlacement + xShift) * scale,
						y - (glyphInfo.YPlacement + yShift) * scale, scaleDown);
				}

				y -= scale * glyphInfo.GlyphAdvance;
				glyphInfo = glyphInfo.NextGlyph;
			}

			return outBuilder;
		}

		/// <summary>
		/// Lays glyphs along x toward decreasing values. Placements move onto the other axis:
		/// YPlacement and yShift move x, while XPlacement and xShift move y.
		/// AddScaledGlyphContoursSwapped exchanges each point's X and Y to match.
		/// </summary>
		private static PathBuilder BuildRunPathVerticalUp(
		   GlyphRun glyphRun, GlyphRasterizer rasterizer, FontTables tables, float scale, float x, float y, int scaleDown)
		{
			var glyphCount = glyphRun.GlyphCount;
			var outBuilder = new PathBuilder(glyphCount << 1, false);
			var gTable = tables.GlyfTable;
			var vmtxTable = tables.VmtxTable;
			int xShift = 0;
			int yShift = tables.Font.DefaultTsb;
			var glyphInfo = glyphRun.FirstGlyph;

			for (var i = 0; i < glyphCount; i++)
			{
				var renrevo = glyphInfo.GlyphIndex;

				var lcContours = GetGlyphContours(tables, renrevo, rasterizer);

				if (lcContours != null)
				{
					if ((glyphInfo.Flags & GlyphFlags.EmulatedUpright) != 0)
						xShift = -glyphInfo.RawAdvance / 2;

					if (vmtxTable != null)
						yShift = gTable.GlyphHeaders[renrevo].YMax + vmtxTable.GetTopSideBearing(renrevo);

					AddScaledGlyphContoursSwapped(rasterizer, outBuilder, lcContours,
						x - (glyphInfo.YPlacement + yShift) * scale,
						y + (glyphInfo.XPlacement + xShift) * scale, scaleDown);
				}

				x -= scale * glyphInfo.GlyphAdvance;
				glyphInfo = glyphInfo.NextGlyph;
			}

			return outBuilder;
		}

		/// <summary>
		/// Counterpart of BuildRunPathVerticalUp. The pen moves toward increasing x, the swapped
		/// offsets change sign, and AddScaledGlyphContoursSwappedMirror negates the swapped point
		/// components.
		/// </summary>
		private static PathBuilder BuildRunPathVerticalDown(
		   GlyphRun glyphRun, GlyphRasterizer rasterizer, FontTables tables, float scale, float x, float y, int scaleDown)
		{
			var glyphCount = glyphRun.GlyphCount;
			var outBuilder = new PathBuilder(glyphCount << 1, false);
			var gTable = tables.GlyfTable;
			var vmtxTable = tables.VmtxTable;
			int xShift = 0;
			int yShift = tables.Font.DefaultTsb;
			var glyphInfo = glyphRun.FirstGlyph;

			for (var i = 0; i < glyphCount; i++)
			{
				var renrevo = glyphInfo.GlyphIndex;

				var lcContours = GetGlyphContours(tables, renrevo, rasterizer);

				if (lcContours != null)
				{
					if ((glyphInfo.Flags & GlyphFlags.EmulatedUpright) != 0)
						xShift = -glyphInfo.RawAdvance / 2;

					if (vmtxTable != null)
						yShift = gTable.GlyphHeaders[renrevo].YMax + vmtxTable.GetTopSideBearing(renrevo);

					AddScaledGlyphContoursSwappedMirror(rasterizer, outBuilder, lcContours,
						x + (glyphInfo.YPlacement + yShift) * scale,
						y - (glyphInfo.XPlacement + xShift) * scale, scaleDown);
				}

				x += scale * glyphInfo.GlyphAdvance;
				glyphInfo = glyphInfo.NextGlyph;
			}

			return outBuilder;
		}

		/// <summary>
		/// Loads one glyph and fills the rasterizer's glyfPoints and onCurveFlags with its points
		/// in pixel units, followed by four phantom points: left, right, top and bottom. It returns
		/// the glyph's contour ranges, which index into those buffers. It returns null for a
		/// missing header or a glyph with no contours. The buffers are overwritten on every call,
		/// so the result is valid only until the next call on the same rasterizer.
		/// </summary>
		internal static unsafe GlyfTable.ContourRange[] GetGlyphContours(FontTables tables, int glyphIndex, GlyphRasterizer rasterizer)
		{
			var gTable = tables.GlyfTable;
			var gl = gTable.GlyphHeaders[glyphIndex];
			if (gl == null)
				return null;
			gl.LoadGlyph();
			var glyfContours = gl.allContours;
			if (glyfContours.Length == 0)
				return null;

			var hmtx = tables.HorizontalMetrics;
			var vmtx = tables.VmtxTable;
			int yMax = 0;
			int yMin = 0;
			// When there is no vmtx table, the top and bottom phantom points fall back to
			// font-wide extents. These are the typo ascender and negated typo descender when typo
			// metrics exist, otherwise the hhea ascender and descender as stored.
			if (vmtx == null)
			{
				var fnt = tables.Font;
				if (fnt.HasTypoMetrics)
				{
					yMax = fnt.HorizontalAscender;
					yMin = -fnt.HorizontalDescender;
				}
				else
				{
					yMax = tables.HheaTable.Ascender;
					yMin = tables.HheaTable.Descender;
				}
			}

			// Four extra flag bits cover the phantom points that follow the glyph's last outline
			// point. A glyph of 10 points copies enough bytes for 14 flags.
			var coordCount = gl.PointCount + 4;
			var coordByteCount = Dither.GetByteCountFor1BitBooleans(coordCount);
			// Both flag arrays are pinned so the raw copy can run, which means the rasterizer's
			// array must hold at least coordByteCount bytes.
			fixed (uint* pbOnCurve = gl.onCurveFlagsWords, pbRasterOnCurve = rasterizer.onCurveFlags)
				Dither.CopyMemory(pbOnCurve, pbRasterOnCurve, coordByteCount);

			// Points are written into the rasterizer's own array. Every coordinate is multiplied
			// by runCommonScale before passing through GetRealPixel.
			var glyfRelCoords = rasterizer.glyfPoints;
			var runCommonScale = rasterizer.fontUnitsToPixels;

			int phantomIndex;
			int contPos = 0;
			// For a simple glyph, every contour's points from FirstPointIndex through
			// LastPointIndex are copied in pixel units.
			if (gl is GlyfTable.SimpleGlyphOutline)
			{
				for (var ci = 0; ci < glyfContours.Length; ci++)
				{
					var gc = glyfContours[ci];
					var lastPointIndex = gc.LastPointIndex + 1;
					for (var pi = gc.FirstPointIndex; pi < lastPointIndex; pi++)
						glyfRelCoords[pi] = new PointF(Dither.GetRealPixel(gl.X(pi) * runCommonScale),
							Dither.GetRealPixel(gl.Y(pi) * runCommonScale));
				}
			}
			else if (gl is GlyfTable.CompositeGlyphOutline compositeGlyph)
			{
				// Composite glyphs walk their components in order. Each component's contours are
				// the next cCount entries of the composite's combined contour list, tracked by
				// contourOffset. Point coordinates are still read from the composite itself
				// through gl.X and gl.Y.
				var components = compositeGlyph.components;
				int contourOffset = 0;
				for (int i = 0; i < components.Count; i++)
				{
					var comp = components[i];
					var compGlyphIndex = comp.GlyphIndex;
					var compGlyph = gTable.GlyphHeaders[compGlyphIndex];
					if (compGlyph == null)
						continue;
					// The component's contour count comes from its own header, which is how the
					// composite's combined contour list is split by component.
					var cCount = compGlyph.allContours.Length;
					for (var ci = 0; ci < cCount; ci++)
					{
						var gc = glyfContours[ci + contourOffset];
						var lastPointIndex = gc.LastPointIndex + 1;
						for (var pi = gc.FirstPointIndex; pi < lastPointIndex; pi++)
							glyfRelCoords[pi] = new PointF(Dither.GetRealPixel(gl.X(pi) * runCommonScale),
								Dither.GetRealPixel(gl.Y(pi) * runCommonScale));
					}
					// Each component gets its own four phantom slots placed after its point count,
					// shifted by contPos. contPos carries the previous component's phantom index
					// forward.
					phantomIndex = compGlyph.PointCount + contPos;
					if (compGlyph.Coordinates.Length != 0)
					{
						// Component phantom points combine the composite's XMin and YMax with the
						// component's own side bearings and advances, then pass through the
						// component transform. Only the X of left and right and the Y of top and
						// bottom are set; the other component stays 0.
						int left = gl.XMin - hmtx.GetLeftSideBearing(compGlyphIndex);
						int right = left + hmtx.GetAdvanceWidth(compGlyphIndex);
						int top, bottom;
						if (vmtx != null)
						{
							top = gl.YMax + vmtx.GetTopSideBearing(compGlyphIndex);
							bottom = top - vmtx.GetAdvanceHeight(compGlyphIndex);
						}
						else
						{
							top = yMax;
							bottom = yMin;
						}
						glyfRelCoords[phantomIndex] = new PointF(Dither.GetRealPixel(comp.TransformX(left) * runCommonScale), 0f);
						glyfRelCoords[phantomIndex + 1] = new PointF(Dither.GetRealPixel(comp.TransformX(right) * runCommonScale), 0f);
						glyfRelCoords[phantomIndex + 2] = new PointF(0f, Dither.GetRealPixel(comp.TransformY(top) * runCommonScale));
						glyfRelCoords[phantomIndex + 3] = new PointF(0f, Dither.GetRealPixel(comp.TransformY(bottom) * runCommonScale));
						// The component's FlipX and FlipY are passed to SetPhantomPointFlags along
						// with its phantom offset.
						rasterizer.SetPhantomPointFlags(compGlyph, contPos, comp.FlipX, comp.FlipY);
					}
					contPos = phantomIndex;
					contourOffset += cCount;
				}
			}

			// The glyph's own phantom points sit right after its last outline point. Left is XMin
			// minus the left side bearing, and right adds the advance width: XMin 50, bearing 50
			// and advance 600 give 0 and 600. With vmtx, top is YMax plus the top side bearing and
			// bottom is top minus the advance height: YMax 700, bearing 100 and height 1000 give
			// 800 and -200.
			if (gl.Coordinates.Length != 0)
			{
				phantomIndex = gl.PointCount;
				int left = gl.XMin - hmtx.GetLeftSideBearing(glyphIndex);
				int right = left + hmtx.GetAdvanceWidth(glyphIndex);
				int top, bottom;
				if (vmtx != null)
				{
					top = gl.YMax + vmtx.GetTopSideBearing(glyphIndex);
					bottom = top - vmtx.GetAdvanceHeight(glyphIndex);
				}
				else
				{
					top = yMax;
					bottom = yMin;
				}
				glyfRelCoords[phantomIndex] = new PointF(Dither.GetRealPixel(runCommonScale * left), 0f);
				glyfRelCoords[phantomIndex + 1] = new PointF(Dither.GetRealPixel(runCommonScale * right), 0f);
				glyfRelCoords[phantomIndex + 2] = new PointF(0f, Dither.GetRealPixel(runCommonScale * top));
				glyfRelCoords[phantomIndex + 3] = new PointF(0f, Dither.GetRealPixel(runCommonScale * bottom));
				rasterizer.SetPhantomPointFlags(gl, 0, false, false);
			}

			return glyfContours;
		}

		/// <summary>
		/// Builds figures from the rasterizer buffers in their pixel units, with no offset or
		/// scale, only negating Y. Each contour starts on an on-curve point. That is the first
		/// point if it is on-curve; otherwise the last point, which is then left out of the loop;
		/// otherwise the midpoint of the first and last points. Example, before the Y flip, with P0
		/// off (0,0), P1 on (10,0), P2 off (10,10) and P3 off (0,10): start at (0,5), curve via P0
		/// to P1, via P2 to the implied (5,10), then via P3 back to (0,5).
		/// </summary>
		internal static void AddGlyphContours(
			GlyphRasterizer rasterizer, PathBuilder Output, GlyfTable.ContourRange[] LineContours)
		{
			var glyphOnCurveFlags = rasterizer.onCurveFlags;
			var glyphPoints = rasterizer.glyfPoints;
			for (int ci = 0; ci < LineContours.Length; ci++)
			{
				var lc = LineContours[ci];

				var startPoiIndex = lc.FirstPointIndex;
				var lastPoiIndex = lc.LastPointIndex;

				float firstPoiX, firstPoiY;
				if (Dither.IsBitSet(glyphOnCurveFlags, startPoiIndex))
				{
					var poi = glyphPoints[startPoiIndex];
					firstPoiX = poi.X;
					firstPoiY = -poi.Y;
					startPoiIndex++;
				}
				else if (Dither.IsBitSet(glyphOnCurveFlags, lastPoiIndex))
				{
					var poi = glyphPoints[lastPoiIndex];
					firstPoiX = poi.X;
					firstPoiY = -poi.Y;
					lastPoiIndex--;
				}
				else
				{
					var poi = glyphPoints[startPoiIndex];
					var lpoi = glyphPoints[lastPoiIndex];
					firstPoiX = (poi.X + lpoi.X) * 0.5F;
					firstPoiY = (poi.Y + lpoi.Y) * -0.5F;
				}
				Output.BeginFigure(firstPoiX, firstPoiY);

				//Contours of single points are ignored
				for (int pi = startPoiIndex; pi <= lastPoiIndex; pi++)
				{
					var poi = glyphPoints[pi];
					var x1 = poi.X;
					var y1 = -poi.Y;
					if (Dither.IsBitSet(glyphOnCurveFlags, pi))
						Output.AddLine(x1, y1);
					else
					{
						// An off-curve point followed by an on-curve one is the control of a curve
						// ending there. Two off-curve points in a row get an implied end point at
						// their midpoint. An off-curve point at the end curves back to the
						// figure's start.
						if (pi < lastPoiIndex)
						{
							var npoi = glyphPoints[pi + 1];
							var x2 = npoi.X;
							var y2 = -npoi.Y;
							if (Dither.IsBitSet(glyphOnCurveFlags, pi + 1))
							{
								Output.AddQuadraticBezier(
									new PointF(x1, y1),
									new PointF(x2, y2));
								pi++; //advance to skip the next point
							}
							else
								Output.AddQuadraticBezier(
									new PointF(x1, y1),
									new PointF((x1 + x2) / 2f, (y1 + y2) / 2f)); //create an "implied" point
						}
						else     //last dummy point of a point contour
							Output.AddQuadraticBezier(
								new PointF(x1, y1),
								new PointF(firstPoiX, firstPoiY));
					}
				}
				// Every contour becomes one figure closed back to its start point.
				Output.EndFigure(true);
			}
		}

		/// <summary>
		/// Uses the same point-to-curve rules as AddGlyphContours, for buffers sized at scale times
		/// the target. The offset is multiplied by scale and rounded to whole raster pixels, so
		/// every glyph starts on the raster grid. Each point is then offset, Y-flipped and
		/// multiplied by 1/scale. With scale 10 and x = 3.27, 32.7 rounds to 33, and a point at X
		/// 20 lands at (33 + 20) * 0.1 = 5.3.
		/// </summary>
		internal static void AddScaledGlyphContours(
			GlyphRasterizer rasterizer, PathBuilder Output, GlyfTable.ContourRange[] LineContours, float x, float y, float scale)
		{
			var glyphOnCurveFlags = rasterizer.onCurveFlags;
			var glyphPoints = rasterizer.glyfPoints;

			// Rounds half away from zero: 2.5 becomes 3 and -2.5 becomes -3, while -2.4 becomes
			// -2.
			x *= scale;
			x = (int)(x >= 0 ? x + 0.5f : x - 0.5f);
			y *= scale;
			y = (int)(y >= 0 ? y + 0.5f : y - 0.5f);
			// From here on scale holds the reciprocal, so points are combined in raster units and
			// then shrunk back.
			scale = 1f / scale;

			for (int ci = 0; ci < LineContours.Length; ci++)
			{
				var lc = LineContours[ci];

				var startPoiIndex = lc.FirstPointIndex;
				var lastPoiIndex = lc.LastPointIndex;

				float firstPoiX, firstPoiY;
				if (Dither.IsBitSet(glyphOnCurveFlags, startPoiIndex))
				{
					var poi = glyphPoints[startPoiIndex];
					firstPoiX = x + poi.X;
					firstPoiY = y - poi.Y;
					startPoiIndex++;
				}
				else if (Dither.IsBitSet(glyphOnCurveFlags, lastPoiIndex))
				{
					var poi = glyphPoints[lastPoiIndex];
					firstPoiX = x + poi.X;
					firstPoiY = y - poi.Y;
					lastPoiIndex--;
				}
				else
				{
					var poi = glyphPoints[startPoiIndex];
					var lpoi = glyphPoints[lastPoiIndex];
					firstPoiX = x + (poi.X + lpoi.X) * 0.5f;
					firstPoiY = y - (poi.Y + lpoi.Y) * 0.5F;
				}
				// The start point is scaled like the loop points, so a closing curve from a final
				// off-curve point returns exactly to it.
				firstPoiX *= scale;
				firstPoiY *= scale;
				Output.BeginFigure(firstPoiX, firstPoiY);

				//Contours of single points are ignored
				for (int pi = startPoiIndex; pi <= lastPoiIndex; pi++)
				{
					var poi = glyphPoints[pi];
					var x1 = (x + poi.X) * scale;
					var y1 = (y - poi.Y) * scale;
					if (Dither.IsBitSet(glyphOnCurveFlags, pi))
						Output.AddLine(x1, y1);
					else
					{
						if (pi < lastPoiIndex)
						{
							var npoi = glyphPoints[pi + 1];
							var x2 = (x + npoi.X) * scale;
							var y2 = (y - npoi.Y) * scale;
							if (Dither.IsBitSet(glyphOnCurveFlags, pi + 1))
							{
								Output.AddQuadraticBezier(
									new PointF(x1, y1),
									new PointF(x2, y2));
								pi++; //advance to skip the next point
							}
							else
								Output.AddQuadraticBezier(
									new PointF(x1, y1),
									new PointF((x1 + x2) / 2f, (y1 + y2) / 2f)); //create an "implied" point
						}
						else     //last dummy point of a point contour
							Output.AddQuadraticBezier(
								new PointF(x1, y1),
								new PointF(firstPoiX, firstPoiY));
					}
				}
				Output.EndFigure(true);
			}
		}

		/// <summary>
		/// Variant of AddScaledGlyphContours that adds each point as (x - X, y + Y) instead of (x +
		/// X, y - Y). This turns the glyph through a half turn around the offset.
		/// </summary>
		internal static void AddScaledGlyphContoursMirrorX(
			GlyphRasterizer rasterizer, PathBuilder Output, GlyfTable.ContourRange[] LineContours, float x, float y, float scale)
		{
			var glyphOnCurveFlags = rasterizer.onCurveFlags;
			var glyphPoints = rasterizer.glyfPoints;

			x *= scale;
			x = (int)(x >= 0 ? x + 0.5f : x - 0.5f);
			y *= scale;
			y = (int)(y >= 0 ? y + 0.5f : y - 0.5f);
			scale = 1f / scale;

			for (int ci = 0; ci < LineContours.Length; ci++)
			{
				var lc = LineContours[ci];

				var startPoiIndex = lc.FirstPointIndex;
				var lastPoiIndex = lc.LastPointIndex;

				float firstPoiX, firstPoiY;
				if (Dither.IsBitSet(glyphOnCurveFlags, startPoiIndex))
				{
					var poi = glyphPoints[startPoiIndex];
					firstPoiX = x - poi.X;
					firstPoiY = y + poi.Y;
					startPoiIndex++;
				}
				else if (Dither.IsBitSet(glyphOnCurveFlags, lastPoiIndex))
				{
					var poi = glyphPoints[lastPoiIndex];
					firstPoiX = x - poi.X;
					firstPoiY = y + poi.Y;
					lastPoiIndex--;
				}
				else
				{
					var poi = glyphPoints[startPoiIndex];
					var lpoi = glyphPoints[lastPoiIndex];
					firstPoiX = x - (poi.X + lpoi.X) * 0.5f;
					firstPoiY = y + (poi.Y + lpoi.Y) * 0.5F;
				}
				firstPoiX *= scale;
				firstPoiY *= scale;
				Output.BeginFigure(firstPoiX, firstPoiY);

				//Contours of single points are ignored
				for (int pi = startPoiIndex; pi <= lastPoiIndex; pi++)
				{
					var poi = glyphPoints[pi];
					var x1 = (x - poi.X) * scale;
					var y1 = (y + poi.Y) * scale;
					if (Dither.IsBitSet(glyphOnCurveFlags, pi))
						Output.AddLine(x1, y1);
					else
					{
						if (pi < lastPoiIndex)
						{
							var npoi = glyphPoints[pi + 1];
							var x2 = (x - npoi.X) * scale;
							var y2 = (y + npoi.Y) * scale;
							if (Dither.IsBitSet(glyphOnCurveFlags, pi + 1))
							{
								Output.AddQuadraticBezier(
									new PointF(x1, y1),
									new PointF(x2, y2));
								pi++; //advance to skip the next point
							}
							else
								Output.AddQuadraticBezier(
									new PointF(x1, y1),
									new PointF((x1 + x2) / 2f, (y1 + y2) / 2f)); //create an "implied" point
						}
						else     //last dummy point of a point contour
							Output.AddQuadraticBezier(
								new PointF(x1, y1),
								new PointF(firstPoiX, firstPoiY));
					}
				}
				Output.EndFigure(true);
			}
		}

		/// <summary>
		/// Variant that exchanges axes: a point's Y moves along x and its X along y, as (x + Y, y +
		/// X). Compared with the (x + X, y - Y) output of AddScaledGlyphContours, this is a quarter
		/// turn.
		/// </summary>
		internal static void AddScaledGlyphContoursSwapped(
			GlyphRasterizer rasterizer, PathBuilder Output, GlyfTable.ContourRange[] LineContours, float x, float y, float scale)
		{
			var glyphOnCurveFlags = rasterizer.onCurveFlags;
			var glyphPoints = rasterizer.glyfPoints;

			x *= scale;
			x = (int)(x >= 0 ? x + 0.5f : x - 0.5f);
			y *= scale;
			y = (int)(y >= 0 ? y + 0.5f : y - 0.5f);
			scale = 1f / scale;

			for (int ci = 0; ci < LineContours.Length; ci++)
			{
				var lc = LineContours[ci];

				var startPoiIndex = lc.FirstPointIndex;
				var lastPoiIndex = lc.LastPointIndex;

				float firstPoiX, firstPoiY;
				if (Dither.IsBitSet(glyphOnCurveFlags, startPoiIndex))
				{
					var poi = glyphPoints[startPoiIndex];
					firstPoiX = x + poi.Y;
					firstPoiY = y + poi.X;
					startPoiIndex++;
				}
				else if (Dither.IsBitSet(glyphOnCurveFlags, lastPoiIndex))
				{
					var poi = glyphPoints[lastPoiIndex];
					firstPoiX = x + poi.Y;
					firstPoiY = y + poi.X;
					lastPoiIndex--;
				}
				else
				{
					var poi = glyphPoints[startPoiIndex];
					var lpoi = glyphPoints[lastPoiIndex];
					firstPoiX = x + (poi.Y + lpoi.Y) * 0.5f;
					firstPoiY = y + (poi.X + lpoi.X) * 0.5F;
				}
				firstPoiX *= scale;
				firstPoiY *= scale;
				Output.BeginFigure(firstPoiX, firstPoiY);

				//Contours of single points are ignored
				for (int pi = startPoiIndex; pi <= lastPoiIndex; pi++)
				{
					var poi = glyphPoints[pi];
					var x1 = (x + poi.Y) * scale;
					var y1 = (y + poi.X) * scale;
					if (Dither.IsBitSet(glyphOnCurveFlags, pi))
						Output.AddLine(x1, y1);
					else
					{
						if (pi < lastPoiIndex)
						{
							var npoi = glyphPoints[pi + 1];
							var x2 = (x + npoi.Y) * scale;
							var y2 = (y + npoi.X) * scale;
							if (Dither.IsBitSet(glyphOnCurveFlags, pi + 1))
							{
								Output.AddQuadraticBezier(
									new PointF(x1, y1),
									new PointF(x2, y2));
								pi++; //advance to skip the next point
							}
							else
								Output.AddQuadraticBezier(
									new PointF(x1, y1),
									new PointF((x1 + x2) / 2f, (y1 + y2) / 2f)); //create an "implied" point
						}
						else     //last dummy point of a point contour
							Output.AddQuadraticBezier(
								new PointF(x1, y1),
								new PointF(firstPoiX, firstPoiY));
					}
				}
				Output.EndFigure(true);
			}
		}

		/// <summary>
		/// Axis-exchanging variant with both components negated, (x - Y, y - X). It gives the
		/// opposite quarter turn to AddScaledGlyphContoursSwapped.
		/// </summary>
		internal static void AddScaledGlyphContoursSwappedMirror(
			GlyphRasterizer rasterizer, PathBuilder Output, GlyfTable.ContourRange[] LineContours, float x, float y, float scale)
		{
			var glyphOnCurveFlags = rasterizer.onCurveFlags;
			var glyphPoints = rasterizer.glyfPoints;

			x *= scale;
			x = (int)(x >= 0 ? x + 0.5f : x - 0.5f);
			y *= scale;
			y = (int)(y >= 0 ? y + 0.5f : y - 0.5f);
			scale = 1f / scale;

			for (int ci = 0; ci < LineContours.Length; ci++)
			{
				var lc = LineContours[ci];

				var startPoiIndex = lc.FirstPointIndex;
				var lastPoiIndex = lc.LastPointIndex;

				float firstPoiX, firstPoiY;
				if (Dither.IsBitSet(glyphOnCurveFlags, startPoiIndex))
				{
					var poi = glyphPoints[startPoiIndex];
					firstPoiX = x - poi.Y;
					firstPoiY = y - poi.X;
					startPoiIndex++;
				}
				else if (Dither.IsBitSet(glyphOnCurveFlags, lastPoiIndex))
				{
					var poi = glyphPoints[lastPoiIndex];
					firstPoiX = x - poi.Y;
					firstPoiY = y - poi.X;
					lastPoiIndex--;
				}
				else
				{
					var poi = glyphPoints[startPoiIndex];
					var lpoi = glyphPoints[lastPoiIndex];
					firstPoiX = x - (poi.Y + lpoi.Y) * 0.5f;
					firstPoiY = y - (poi.X + lpoi.X) * 0.5F;
				}
				firstPoiX *= scale;
				firstPoiY *= scale;
				Output.BeginFigure(firstPoiX, firstPoiY);

				//Contours of single points are ignored
				for (int pi = startPoiIndex; pi <= lastPoiIndex; pi++)
				{
					var poi = glyphPoints[pi];
					var x1 = (x - poi.Y) * scale;
					var y1 = (y - poi.X) * scale;
					if (Dither.IsBitSet(glyphOnCurveFlags, pi))
						Output.AddLine(x1, y1);
					else
					{
						if (pi < lastPoiIndex)
						{
							var npoi = glyphPoints[pi + 1];
							var x2 = (x - npoi.Y) * scale;
							var y2 = (y - npoi.X) * scale;
							if (Dither.IsBitSet(glyphOnCurveFlags, pi + 1))
							{
								Output.AddQuadraticBezier(
									new PointF(x1, y1),
									new PointF(x2, y2));
								pi++; //advance to skip the next point
							}
							else
								Output.AddQuadraticBezier(
									new PointF(x1, y1),
									new PointF((x1 + x2) / 2f, (y1 + y2) / 2f)); //create an "implied" point
						}
						else     //last dummy point of a point contour
							Output.AddQuadraticBezier(
								new PointF(x1, y1),
								new PointF(firstPoiX, firstPoiY));
					}
				}
				Output.EndFigure(true);
			}
		}

		/// <summary>
		/// Builds a horizontal run path directly from glyph headers in font units, loading the glyf
		/// drawing tables on demand if they are not present.
		/// </summary>
		private static PathBuilder GetGlyphRunOutlinePath(GlyphRun glyphRun, FontTables tables, float scale)
		{
			var glyphCount = glyphRun.GlyphCount;
			var outBuilder = new PathBuilder(glyphCount << 1, false);
			var gTable = tables.GlyfTable;
			if (gTable == null)
			{
				tables.LoadTables(TableTag.GlyfDraw);
				gTable = tables.GlyfTable;
			}
			var glyphInfo = glyphRun.FirstGlyph;
			// y holds the horizontal pen position. Each glyph's x origin, x0, is taken from it
			// before it moves.
			var y = 0f;
			var rtl = glyphRun.RightToLeft;
			for (var i = 0; i < glyphCount; i++)
			{
				// Left-to-right, the glyph sits at the old pen position and the pen moves right.
				// Right-to-left, the pen moves left by the advance, the origin is the old pen
				// minus the scaled LSB, and XPlacement is applied with its sign reversed. Example,
				// right-to-left with pen 0, advance 500, LSB 40 and scale 0.01: the pen becomes -5
				// and x0 becomes -0.4.
				var x0 = y;
				var xShift = scale * glyphInfo.XPlacement;
				if (!rtl)
					y += scale * glyphInfo.GlyphAdvance;
				else
				{
					y -= scale * glyphInfo.GlyphAdvance;
					x0 -= scale * glyphInfo.LSB;
					xShift = -xShift;
				}

				// A missing glyph header adds nothing, but the pen has already advanced past it.
				var gl = gTable.GlyphHeaders[(int)glyphInfo.GlyphIndex];
				if (gl != null)
					AddGlyphOutline(gl, outBuilder, scale, x0 + xShift, -scale * glyphInfo.YPlacement);
				glyphInfo = glyphInfo.NextGlyph;
			}
			return outBuilder;
		}

		/// <summary>
		/// Stacks glyphs along y using vertical metrics. Each glyph is offset sideways by its
		/// placement plus any upright shift, and its top is positioned from YMax plus the top side
		/// bearing. Example with scale 0.01, pen 0, YPlacement 0, YMax 700 and bearing 100: the
		/// base y is 8, so a point at Y 700 lands at 8 - 7 = 1, one scaled bearing below the pen.
		/// </summary>
		private static PathBuilder BuildRunPathWithMetrics(GlyphRun glyphRun, FontTables tables, float scale)
		{
			var glyphCount = glyphRun.GlyphCount;
			var outBuilder = new PathBuilder(glyphCount << 1, false);
			var gTable = tables.GlyfTable;
			var vmtxTable = tables.VmtxTable;
			// A missing glyf table loads the glyf drawing data and vmtx together. If glyf exists
			// but vmtx does not, vmtx is loaded only for fonts flagged FontPdfType1C.
			if (gTable == null)
			{
				tables.LoadTables(TableTag.GlyfDraw, TableTag.vmtx);
				gTable = tables.GlyfTable;
				vmtxTable = tables.VmtxTable;
			}
			else if (vmtxTable == null && tables.Font.FontPdfType1C)
			{
				tables.LoadTables(TableTag.vmtx);
				vmtxTable = tables.VmtxTable;
			}

			var glyphInfo = glyphRun.FirstGlyph;
			int vMetricsShift = 0;
			int yShift = tables.Font.DefaultTsb;
			var y = 0f;
			for (var i = 0; i < glyphCount; i++)
			{
				// Upright-emulated glyphs move left by half their raw advance in font units before
				// scaling.
				if ((glyphInfo.Flags & GlyphFlags.EmulatedUpright) != 0)
					vMetricsShift = -glyphInfo.RawAdvance / 2;

				var renrevo = glyphInfo.GlyphIndex;
				var gl = gTable.GlyphHeaders[(int)renrevo];

				if (gl != null)
				{
					if (vmtxTable != null)
						yShift = vmtxTable.GetTopSideBearing(renrevo) + gl.YMax;
					AddGlyphOutline(gl, outBuilder, scale, (glyphInfo.XPlacement + vMetricsShift) * scale, (glyphInfo.YPlacement + yShift) * scale + y);
				}

				// The pen advances even for glyphs without a header.
				y += scale * glyphInfo.GlyphAdvance;
				glyphInfo = glyphInfo.NextGlyph;
			}

			return outBuilder;
		}

		/// <summary>
		/// Adds one glyph's contours read directly from its font-unit coordinates. Each point
		/// becomes (x + X * scale, y - Y * scale), so Y is flipped and (x, y) is the glyph origin
		/// in output units. The start-point and curve rules match AddGlyphContours. LoadGlyph runs
		/// first because allContours and onCurveFlagsWords are read right after it.
		/// </summary>
		internal static void AddGlyphOutline(GlyfTable.GlyphOutline Glyph, PathBuilder Output, float scale, float x, float y)
		{
			Glyph.LoadGlyph();
			var contours = Glyph.allContours;
			var onCurveFlags = Glyph.onCurveFlagsWords;
			for (int ci = 0; ci < contours.Length; ci++)
			{
				var lc = contours[ci];

				var firstPoiIndex = lc.FirstPointIndex;
				var lastPoiIndex = lc.LastPointIndex;

				float firstPoiX, firstPoiY;
				if (Dither.IsBitSet(onCurveFlags, firstPoiIndex))
				{
					firstPoiX = x + Glyph.X(firstPoiIndex) * scale;
					firstPoiY = y - Glyph.Y(firstPoiIndex) * scale;
					firstPoiIndex++;
				}
				else if (Dither.IsBitSet(onCurveFlags, lastPoiIndex))
				{
					firstPoiX = x + Glyph.X(lastPoiIndex) * scale;
					firstPoiY = y - Glyph.Y(lastPoiIndex) * scale;
					lastPoiIndex--;
				}
				else
				{
					// When neither end point is on-curve, the figure starts at the implied point
					// midway between them, and the final off-curve point closes back to it.
					firstPoiX = x + (Glyph.X(firstPoiIndex) + Glyph.X(lastPoiIndex)) * scale / 2f;
					firstPoiY = y - (Glyph.Y(firstPoiIndex) + Glyph.Y(lastPoiIndex)) * scale / 2f;
				}
				Output.BeginFigure(firstPoiX, firstPoiY);
				//Contours of single points are ignored
				for (int pi = firstPoiIndex; pi <= lastPoiIndex; pi++)
				{
					var x1 = x + Glyph.X(pi) * scale;
					var y1 = y - Glyph.Y(pi) * scale;
					if (Dither.IsBitSet(onCurveFlags, pi))
						Output.AddLine(x1, y1);
					else
					{
						if (pi < lastPoiIndex)
						{
							var x2 = x + Glyph.X(pi + 1) * scale;
							var y2 = y - Glyph.Y(pi + 1) * scale;
							if (Dither.IsBitSet(onCurveFlags, pi + 1))
							{
								Output.AddQuadraticBezier(
									new PointF(x1, y1),
									new PointF(x2, y2));
								pi++; //advance to skip the next point
							}
							else
								Output.AddQuadraticBezier(
									new PointF(x1, y1),
									new PointF((x1 + x2) / 2f, (y1 + y2) / 2f)); //create an "implied" point
						}
						else     //last dummy point of a point contour
							Output.AddQuadraticBezier(
								new PointF(x1, y1),
								new PointF(firstPoiX, firstPoiY));
					}
				}
				Output.EndFigure(true);
			}
		}

		/// <summary>
		/// Draws a run of color glyphs. A glyph without a COLR base record is drawn as a plain
		/// outline in the foreground color with outlinePen. A glyph with one is drawn as its layer
		/// glyphs in record order, each with its palette color and no pen. Positions follow the pen
		/// rules of GetGlyphRunOutlinePath, with YPlacement negated as the vertical offset. The
		/// same outBuilder is handed to every DrawGlyphOutline call.
		/// </summary>
		private void DrawColoredGlyphRun(GlyphRun glyphRun, FontTables tables, float scale,
				uint fgColor, CpalPalette palette, Matrix3x2 transform, Pen outlinePen)
		{
			var outBuilder = new PathBuilder(16, false);
			var gTable = tables.GlyfTable;
			var colrTable = tables.ColrTable;
			// Glyf and COLR are loaded together when COLR is not present yet, and the glyf table
			// is then read again as well.
			if (colrTable == null)
			{
				tables.LoadTables(TableTag.GlyfDraw, TableTag.COLR);
				gTable = tables.GlyfTable;
				colrTable = tables.ColrTable;
			}
			var layerRecords = colrTable.LayerRecords;
			var paletteColors = palette.Colors;
			var cpalCount = paletteColors.Length;
			var glyphInfo = glyphRun.FirstGlyph;
			var y = 0f;
			var glyphCount = glyphRun.GlyphCount;
			var rtl = glyphRun.RightToLeft;
			for (var i = 0; i < glyphCount; i++)
			{
				var x0 = y;
				var yShift = scale * glyphInfo.XPlacement;
				if (!rtl)
					y += scale * glyphInfo.GlyphAdvance;
				else
				{
					y -= scale * glyphInfo.GlyphAdvance;
					x0 -= scale * glyphInfo.LSB;
					yShift = -yShift;
				}
				// Here yShift holds the horizontal placement, reversed for right-to-left runs, and
				// it is folded into x0.
				x0 += yShift;
				var yShift2 = -scale * glyphInfo.YPlacement;

				// A negative result means the glyph has no COLR base record.
				var baseGlyphIndex = colrTable.FindBaseGlyph(glyphInfo.GlyphIndex);
				if (baseGlyphIndex < 0)
					DrawGlyphOutline(gTable.GlyphHeaders[(int)glyphInfo.GlyphIndex], outBuilder, scale,
						x0, yShift2, fgColor, transform, outlinePen);
				else
				{
					// Layers are the LayerCount consecutive records starting at FirstLayerIndex. A
					// base glyph with 3 layers starting at index 10 draws records 10, 11 and 12.
					var baseGlyph = colrTable.BaseGlyphRecords[baseGlyphIndex];
					var layerStart = baseGlyph.FirstLayerIndex;
					var lastLayerIndex = layerStart + baseGlyph.LayerCount;
					for (var layerIndex = layerStart; layerIndex < lastLayerIndex; layerIndex++)
					{
						var layer = layerRecords[layerIndex];
						var paletteIndex = layer.PaletteIndex;
						uint color;
						// Other indexes must be below the palette's color count. An index of 5 in
						// a 4-color palette throws, which stops the rest of the run.
						if (paletteIndex == 0xFFFF)     //foreground color
							color = fgColor;
						else if (paletteIndex < cpalCount)
							color = paletteColors[paletteIndex];
						else
							throw new Exception(string.Format(Localization.Strings.PaletteIndexOutOfRange, paletteIndex, cpalCount));

						// Layers receive a null pen, whereas plain glyphs receive outlinePen.
						DrawGlyphOutline(gTable.GlyphHeaders[layer.GlyphIndex], outBuilder, scale,
							x0, yShift2, color, transform, null);
					}
				}
				glyphInfo = glyphInfo.NextGlyph;
			}
		}
	}
}
