/*
 * Rasterizes one line of a TextLayout whose text flows down the device Y axis, with the line's
 * baseline given as an X coordinate. Horizontal glyph runs are turned a quarter turn, in the
 * direction set by RotateSidewaysCounterclockwise, and vertical runs are placed unrotated.
 * DrawTextLayout2 first merges neighbouring underline and strikethrough runs into shared
 * DecorationRun entries, then draws each run and its decorations in a second pass. Glyphs take the
 * first route that applies: cached glyph bitmaps, then hinted outlines built directly in device
 * pixels, then a generic outline filled through the current transform; color glyphs and hollow
 * text bypass these. The static helpers build tab-leader and straight decoration lines, load the
 * font tables that hinted outlines need, and build a run's outline with or without a hinting
 * interpreter obtained through HintingInterpreter.Acquire and handed back with CacheInstance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Text;
using Font = GrapeCity.Documents.Text.Font;
using Brush = GrapeCity.Documents.Drawing.Brush;
using Pen = GrapeCity.Documents.Drawing.Pen;
using SolidBrush = GrapeCity.Documents.Drawing.SolidBrush;
using GlyphRun = GrapeCity.Documents.Text.GlyphRun;
using GlyphInfo = GrapeCity.Documents.Text.GlyphInfo;

namespace GrapeCity.Documents.Imaging
{
	public partial class BitmapRenderer
	{
		/// <summary>
		/// Draws a single TextLine. baseX is added to the scaled line and baseline offset to give
		/// each run's baseline X, and baseY to the scaled run offset to give its start Y. The
		/// strikethroughs and underlines lists are scratch lists owned by the caller: they are
		/// cleared here, filled in the first pass, then walked in step with the runs in the second
		/// pass. bounds is used only for brush fills.
		/// </summary>
		private void DrawTextLayout2(TextLayout layout, float scale, TextLine line, float baseX, float baseY, RectangleF bounds, List<GcGraphics.DecorationRun> strikethroughs, List<GcGraphics.DecorationRun> underlines)
		{
			// Scratch buffers for the bitmap-cache route. All runs of this call share them, and
			// they are reallocated only when a run has more glyphs than bufferSize.
			GlyphEntry[] glyphEntries = null;
			ushort[] glyphIndices = null;
			var codePointFlags = layout.CodePointFlags;
			int bufferSize = 0;
			// Oversampling factor passed to the glyph cache and the hinting interpreter: 3 by
			// default, 1 for light hinting and 5 for full hinting. Light hinting wins if both
			// flags are set.
			int hintingFactor = 3;
			if (UseLightHinting)
				hintingFactor = 1;
			else if (UseFullHinting)
				hintingFactor = 5;

			// The decoration entry open for merging. Null means the next decorated run starts a
			// new entry.
			GcGraphics.DecorationRun strikethrough = null;
			GcGraphics.DecorationRun underline = null;

			strikethroughs.Clear();
			underlines.Clear();

			// Line section and baseline offset of the last decorated run, used to decide whether
			// the next run may extend the open entry.
			LineSection lastSection = null;
			float lastBaselineOffset = 0;

			bool counterclockwise = layout.RotateSidewaysCounterclockwise;
			// A cluster on either side of a run boundary always breaks decoration merging.
			bool prevCluster = false;
			// Upright flag of the open underline. A change between upright and normal underline
			// placement forces a new underline entry.
			bool prevUprightUnderline = false;
			var runs = line.GlyphRuns;
			// First pass draws nothing. It groups consecutive decorated runs into DecorationRun
			// entries that record the first and last run index, plus a length-weighted position
			// and thickness.
			for (int runIndex = 0; runIndex < runs.Length; runIndex++)
			{
				GlyphRun run = runs[runIndex];
				// Empty runs are skipped in both passes, so the run indices recorded here match
				// those checked when drawing.
				if (0 >= run.Length)
					continue;
				TextFormat format = run.Format;
				// A cluster is an upright-emulated run that the format treats as one unit; its
				// decorations are built per glyph in the second pass.
				bool cluster = format.TextRunAsCluster && run.EmulatedUpright;

				if (format.UnderlineOrDoubleUnderline || format.Strikethrough)
				{
					Font font = format.Font;
					// Converts font design units to device pixels, so every position and thickness
					// stored in a DecorationRun is in device pixels.
					float unitScale = run.FontUnitsToSize * scale;

					if (!format.Strikethrough)
						strikethrough = null;
					else
					{
						float strikePos;
						// Horizontal runs use the font's strikethrough offset. It is negated for
						// counterclockwise rotation, because that rotation flips which way the
						// glyphs' up direction points along X.
						if (!run.Vertical)
						{
							strikePos = font.StrikethroughPosition * unitScale;
							if (counterclockwise)
								strikePos = -strikePos;
						}
						else if (cluster)
						{
							strikePos = font.StrikethroughPosition * unitScale;
						}
						else
						{
							// Non-cluster vertical runs are struck through at the run's vertical
							// baseline offset.
							strikePos = run.VerticalBaselineOffset * scale;
						}

						float strikeThickness = font.StrikethroughThickness * unitScale;

						// create a new combined strikethrough if either the new run is between cluster runs,
						// or the line parameters are different
						if (strikethrough == null || run.LineSection != lastSection || Math.Abs(run.BaselineOffset - lastBaselineOffset) >= 0.5f || cluster || prevCluster)
						{
							// Baseline offsets less than 0.5 layout units apart count as equal, so
							// tiny shifts don't split the line.
							strikethrough = new GcGraphics.DecorationRun() { startIndex = runIndex, endIndex = runIndex, position = strikePos, thickness = strikeThickness, length = run.Length };
							strikethroughs.Add(strikethrough);
						}
						else
						{
							// Extends the open entry with a length-weighted average. For example,
							// an entry of length 30 at position 4 joined by a run of length 10 at
							// position 8 moves to (4·30 + 8·10) / 40 = 5. Thickness is averaged
							// the same way, so every run in the entry draws at the same offset.
							float totalLength = strikethrough.length;
							float lengthToAdd = run.Length;
							float lengthFactor = 1f / (totalLength + lengthToAdd);
							strikethrough.position = (strikethrough.position * totalLength + strikePos * lengthToAdd) * lengthFactor;
							strikethrough.thickness = (strikethrough.thickness * totalLength + strikeThickness * lengthToAdd) * lengthFactor;
							strikethrough.length = totalLength + lengthToAdd;
							strikethrough.endIndex = runIndex;
						}
					}

					// A run with only one kind of decoration closes the other kind, so later runs
					// cannot join across it.
					if (!format.UnderlineOrDoubleUnderline)
						underline = null;
					else
					{
						float underlinePos;
						bool uprightUnderline = false;
						if (!run.Vertical)
						{
							underlinePos = font.UnderlinePosition * unitScale;
							if (counterclockwise)
								underlinePos = -underlinePos;
						}
						else if (cluster)
						{
							underlinePos = font.UnderlinePosition * unitScale;
						}
						else
						{
							// Non-cluster vertical runs place the underline half an em from the
							// vertical baseline offset. When the first glyph is upright-emulated
							// and its placement term is larger, that term is used instead. The
							// sign follows the rotation direction, as in the horizontal case.
							GlyphInfo firstGlyph = run.FirstGlyph;
							underlinePos = font.UnitsPerEm * unitScale * 0.5f;
							if (firstGlyph.EmulatedUpright)
								underlinePos = Math.Max(underlinePos, (firstGlyph.XPlacement + firstGlyph.ClusterIndex / 2) * unitScale);
							if (counterclockwise)
								underlinePos = -underlinePos;
							underlinePos += run.VerticalBaselineOffset * scale;
							// Marks the underline as upright so it never merges with underlines
							// placed the other way.
							uprightUnderline = true;
						}

						float underlineThickness = font.UnderlineThickness * unitScale;

						// create a new combined underline if either the new run is between cluster runs,
						// or the line parameters are different
						if (underline == null || run.LineSection != lastSection || Math.Abs(run.BaselineOffset - lastBaselineOffset) >= 0.5f || prevUprightUnderline != uprightUnderline || cluster || prevCluster)
						{
							// The flag is updated only when an entry starts; merged runs share it
							// by construction.
							underline = new GcGraphics.DecorationRun() { startIndex = runIndex, endIndex = runIndex, position = underlinePos, thickness = underlineThickness, length = run.Length };
							underlines.Add(underline);
							prevUprightUnderline = uprightUnderline;
						}
						else
						{
							// Same length-weighted merge as for strikethroughs.
							float totalLength = underline.length;
							float lengthToAdd = run.Length;
							float lengthFactor = 1f / (totalLength + lengthToAdd);
							underline.position = (underline.position * totalLength + underlinePos * lengthToAdd) * lengthFactor;
							underline.thickness = (underline.thickness * totalLength + underlineThickness * lengthToAdd) * lengthFactor;
							underline.length = totalLength + lengthToAdd;
							underline.endIndex = runIndex;
						}
					}
					// Updated only for decorated runs. Undecorated runs close both open entries
					// instead, so their values are never compared.
					lastBaselineOffset = run.BaselineOffset;
					lastSection = run.LineSection;
				}
				else
				{
					strikethrough = null;
					underline = null;
				}
				// Recorded for every non-empty run, whether decorated or not.
				prevCluster = cluster;
			}

			// Second pass: each decorated run finds its entry by advancing these cursors until an
			// entry's endIndex reaches the run index. This works because entries were added in run
			// order.
			int strikeIndex = 0;
			int underlineIndex = 0;
			strikethrough = strikethroughs.Count > 0 ? strikethroughs[0] : null;
			underline = underlines.Count > 0 ? underlines[0] : null;

			for (int runIndex = 0; runIndex < runs.Length; runIndex++)
			{
				GlyphRun run = runs[runIndex];
				if (0 >= run.Length)
					continue;
				TextFormat format = run.Format;
				Font font = format.Font;
				// No tags are requested here; the tables that hinted outlines need are loaded
				// later through EnsureFontTables.
				FontTables tables = font.CreateFontTables(Array.Empty<TableTag>());

				Brush brush = format.FillBrush;
				Pen pen = format.StrokePen;

				// A fully transparent stroke pen is treated as no pen.
				if (pen != null)
				{
					if (pen.Color.A == 0)
						pen = null;
				}

				// Colors are packed ARGB. A color with zero alpha is stored as 0, which later
				// means "not set", both when picking the fill color and when deciding whether to
				// draw decorations.
				uint brushColor = 0;
				uint foreColor = (uint)format.ForeColor.ToArgb();
				bool hasColor = false;

				if ((foreColor & 0xff000000) != 0)
					hasColor = true;
				else
					foreColor = 0;

				// Color glyphs need a palette and a color font. A solid brush, a non-solid brush
				// or hollow text turns them off.
				bool useColorGlyphs = format.Palette != null && font.IsColorFont;

				// A solid brush is reduced to its packed color and cleared, so from here on brush
				// is non-null only for brushes other than SolidBrush.
				SolidBrush solidBrush = brush as SolidBrush;
				if (solidBrush != null)
				{
					brushColor = (uint)solidBrush.Color.ToArgb();
					if ((brushColor & 0xff000000) != 0)
						hasColor = true;
					else
						brushColor = 0;

					// ignore the palette if the fill brush is a solid brush
					useColorGlyphs = false;

					brush = null;
				}

				// Hollow text is only stroked. Without a usable pen it gets a pen in the fore
				// color, using the format's stroke width if a pen was given (even a transparent
				// one) and PixelOps.GetHollowStrokeWidth otherwise. With no fore color either, the
				// run and its decorations are skipped.
				if (format.Hollow)
				{
					useColorGlyphs = false;
					if (pen == null)
					{
						if (foreColor == 0)
							continue;
						pen = new Pen(format.ForeColor, format.StrokePen != null ? format.StrokePen.Width : PixelOps.GetHollowStrokeWidth(format, layout));
					}
				}
				else
				{
					// A non-solid brush disables color glyphs. Non-hollow runs with no color, no
					// color glyphs and no pen are skipped, decorations included.
					if (brush != null)
						useColorGlyphs = false;
					else if (!hasColor && !useColorGlyphs && pen == null)
						continue;
				}

				var inlineObject = run.InlineObject;
				float fontScale = run.FontUnitsToSize * scale;               // font size in device pixels
				// Run length in device pixels, used to shift right-to-left starts and to size
				// straight decorations.
				float runLength = run.Length * scale;
				float baseline = (line.Position + run.BaselineOffset) * scale + baseX;   // baseline position in device pixels
				float position = run.Offset * scale + baseY;            // start position in device pixels
				bool vertical = run.Vertical;

				// Italic and bold are synthesized only when the chosen font lacks them. Synthetic
				// bold is skipped for stroked text and for fonts with weight class 600 or more.
				bool emulateItalic = format.FontItalic && !font.IsItalicOrOblique;
				bool emulateBold = pen == null && format.FontBold && !font.FontBold && font.WeightClass < 600;
				bool rightToLeft = run.RightToLeft;

				// glyph run
				if (inlineObject == null && !run.IsTab)
				{
					if (!vertical)
					{
						// The rotation is applied first, then the translation to (baseline,
						// position). System.Numerics applies the left factor first, so factors
						// multiplied on the left below act in glyph space before the rotation.
						Matrix3x2 matrix = Matrix3x2.CreateRotation(counterclockwise ? (float)(-Math.PI / 2) : (float)(Math.PI / 2));
						matrix *= Matrix3x2.CreateTranslation(baseline, position);

						if (format.HasCharWidthScaling)
							matrix = Matrix3x2.CreateScale(format.CharWidthFactor, 1) * matrix;

						if (emulateItalic)
							matrix = Matrix3x2.CreateSkew(font.ItalicAngle * (float)(Math.PI / 180), 0) * matrix;

						Pen boldPen = null;
						if (emulateBold)
						{
							// Synthetic bold widens the outline with a pen 1/50 of the font size
							// in pixels. For example, 12 pt at 96 dpi with scale factor 1 is 16
							// px, giving a 0.32 px pen.
							float fontSize = format.FontSize * layout.FontScaleFactor;
							if (!format.FontSizeInGraphicUnits)
								fontSize *= layout.Resolution / 72;
							boldPen = new Pen(fontSize * (50 / 2500f));
						}

						GraphicsPath path = null;
						// Hinting needs both the font and the format to allow it.
						bool hinting = font.EnableHinting && format.EnableFontHinting;

						if (!format.Hollow)
						{
							if (!useColorGlyphs)
							{
								bool done = false;

								if (hinting || format.UseBitmapCache)
								{
									// Maps glyph space to device space; its translation M31/M32 is
									// the run origin in device pixels.
									Matrix3x2 deviceMatrix = matrix * transform;

									GlyphBitmapDrawer drawer = null;
									GlyphPathBuilder builder = null;

									float pixelScale = 0;

									int ppem = 0;

									// The fast routes need a plain solid color with no brush, no
									// synthetic bold and no pen.
									if (hasColor && brush == null && !emulateBold && pen == null)
									{
										// Only a near-uniform scale or a quarter-turn rotation
										// qualifies, and the sign picks mirrored drawer and
										// builder pairs. With an identity transform and clockwise
										// rotation, CreateRotation(π/2) gives M11 = M22 = 0, M12 =
										// 1 and M21 = -1, so the second test matches with
										// pixelScale 1 before font scaling. Any other matrix
										// leaves ppem at 0 and falls through to the generic route.
										if (Math.Abs(deviceMatrix.M12) < 0.0001f && Math.Abs(deviceMatrix.M21) < 0.0001f && Math.Abs(deviceMatrix.M11 - deviceMatrix.M22) < 0.02f)
										{
											if (deviceMatrix.M11 > 0.0001f)
											{
												drawer = DrawGlyphRunHorizontal;
												builder = BuildGlyphRunOutline;
												pixelScale = deviceMatrix.M11;
											}
											else if (deviceMatrix.M11 < -0.0001f)
											{
												drawer = RenderGlyphRunHorizontal;
												builder = BuildHorizontalRunPath;
												pixelScale = -deviceMatrix.M11;
											}
										}
										else if (Math.Abs(deviceMatrix.M11) < 0.0001f && Math.Abs(deviceMatrix.M22) < 0.0001f && Math.Abs(deviceMatrix.M12 + deviceMatrix.M21) < 0.02f)
										{
											if (deviceMatrix.M12 > 0.0001f)
											{
												drawer = RenderGlyphRunRotated;
												builder = BuildVerticalRunPath;
												pixelScale = deviceMatrix.M12;
											}
											else if (deviceMatrix.M12 < -0.0001f)
											{
												drawer = DrawHorizontalGlyphs;
												builder = BuildVerticalRunPathReversed;
												pixelScale = -deviceMatrix.M12;
											}
										}
										pixelScale *= fontScale;
										// Pixels per em, rounded. For example, a 2048-unit font at
										// fontScale 16/2048 gives 16.
										ppem = (int)(pixelScale * font.UnitsPerEm + 0.5f);
									}

									if (ppem != 0)
									{
										int firstCodePoint = run.FirstGlyph.CodePointIndex;
										// The bitmap cache is bypassed for width-scaled text, for
										// sizes it can't cache, and for runs whose first code
										// point is flagged Arabic. A negative code point index
										// skips the Arabic check.
										if (!format.HasCharWidthScaling && format.UseBitmapCache && font.UseBitmapCache && GlyphCache.IsCacheablePpem(ppem) && (firstCodePoint < 0 || (codePointFlags[firstCodePoint] & CodePointFlags.Arabic) == 0))
										{
											// The cache is stored on the font and created on first
											// use.
											GlyphCache cache = font.CacheObject as GlyphCache ?? font.GetOrCreateCacheObject(() => new GlyphCache(1200, 400)) as GlyphCache;
											if (cache != null)
											{
												int glyphCount = run.GlyphCount;

												// Buffers grow to the larger of the run's glyph
												// count and 1.5 times the old size. For example,
												// with a buffer size of 10, a 12-glyph run grows the
												// buffers to 15.
												if (glyphCount > bufferSize)
												{
													bufferSize = Math.Max(glyphCount, bufferSize / 2 * 3);
													glyphEntries = new GlyphEntry[bufferSize];
													glyphIndices = new ushort[bufferSize];
												}

												// Copies glyph indices from the run's linked glyph
												// list into the shared buffer; only the first
												// glyphCount slots are meaningful.
												GlyphInfo glyph = run.FirstGlyph;
												for (int i = 0; i < glyphCount; i++)
												{
													glyphIndices[i] = glyph.GlyphIndex;
													glyph = glyph.NextGlyph;
												}

												cache.LoadGlyphs(tables, ppem, hintingFactor, hinting, format.AllowFontSbits, glyphIndices, glyphEntries, glyphCount);
												// Draws the cached glyphs at the run's device
												// origin. The brush color takes precedence over the
												// fore color when it is set.
												drawer(glyphEntries, run, brushColor != 0 ? brushColor : foreColor, deviceMatrix.M31, deviceMatrix.M32, pixelScale);
												done = true;
											}
										}

										if (!done && hinting)
										{
											// Hinting runs at ppem times the oversampling factor.
											// A cached interpreter for that size is reused when
											// Acquire returns one.
											HintingInterpreter interpreter = HintingInterpreter.Acquire(font, ppem * hintingFactor);
											if (interpreter == null)
											{
												// If construction throws, interpreter stays null and
												// this route is skipped. If Initialize throws, the
												// instance is invalidated and the check below skips
												// it.
												try
												{
													interpreter = new HintingInterpreter(tables);
													interpreter.Initialize(ppem * hintingFactor);
												}
												catch (Exception)
												{
													interpreter?.Invalidate();
												}
											}

											if (interpreter != null)
											{
												try
												{
													if (!interpreter.IsInvalidated)
													{
														// Glyph outlines and metric tables must be loaded
														// before the hinted builder reads them.
														EnsureFontTables(tables);
														// The builder emits the outline already in device
														// pixels at the run origin. The renderer's transform
														// is therefore swapped for identity during the fill,
														// and the finally block restores it even if filling
														// throws.
														var hintedPath = builder(run, interpreter, tables, pixelScale, deviceMatrix.M31, deviceMatrix.M32, hintingFactor);
														path = hintedPath.ToPath(FillMode.Winding, Matrix3x2.Identity);
														var savedTransform = transform;
														transform = Matrix3x2.Identity;
														try
														{
															FillPath(path, brushColor != 0 ? brushColor : foreColor);
														}
														finally
														{
															transform = savedTransform;
														}
														done = true;
													}
												}
												finally
												{
													// The interpreter is handed back to the font whether
													// or not building succeeded, invalidated ones
													// included.
													interpreter.CacheInstance(font);
												}
											}
										}
									}
								}
								// Generic route, used when no fast route finished: the outline is
								// built in run-local units and mapped by matrix, so the renderer's
								// transform still applies during the fill.
								if (!done && (hasColor || brush != null))
								{
									var glyphPath = BuildGlyphRunPath(run, font, tables, hinting, fontScale);
									path = glyphPath.ToPath(FillMode.Winding, matrix);
									if (!emulateBold)
									{
										if (brush == null)
											FillPath(path, brushColor != 0 ? brushColor : foreColor);
										else
											FillPath(path, brush, bounds);
									}
									else
									{
										// Synthetic bold unions the widened outline with the
										// original, so the glyph grows by half the pen width on
										// each side and keeps its interior filled.
										Region region = new Region(path.Widen(boldPen), false);
										region.CombineWithPath(path, RegionCombineMode.Union, false);

										if (brush == null)
											FillRegion(region, brushColor != 0 ? brushColor : foreColor);
										else
											FillRegion(region, brush, bounds);
									}
								}
							}
							else if (!font.PostScript)
							{
								// Color glyph runs use separate drawers for TrueType and
								// PostScript outlines. boldPen is null unless bold is synthesized.
								DrawColorGlyphRun(run, tables,
											 fontScale, foreColor, format.Palette, matrix, boldPen);
							}
							else
							{
								DrawColorGlyphRunCff(run, tables,
											 fontScale, foreColor, format.Palette, matrix, boldPen);
							}

						}
						// Stroking reuses the fill path when one exists. The device-space hinted
						// path never reaches here, because that route requires pen == null, so
						// path is always in run-local units mapped by matrix.
						if (pen != null)
						{
							Region strokeRegion;
							if (path == null)
							{
								var strokePath = BuildGlyphRunPath(run, font, tables, hinting, fontScale);
								path = strokePath.ToPath(FillMode.Winding, matrix);
							}
							strokeRegion = new Region(path.Widen(pen), false);
							FillRegion(strokeRegion, pen.Color);
						}

						// For right-to-left runs rotated clockwise, or left-to-right runs rotated
						// counterclockwise, the start moves back by the run length. The decoration
						// lines below then span from position to position + runLength over the
						// run.
						if (rightToLeft ^ counterclockwise)
							position -= runLength;
					}
					else
					{
						// Vertical runs are shifted along X by the run's vertical baseline offset.
						// Runs that aren't upright-emulated are also shifted back by half an em in
						// pixels.
						float verticalOffset = run.VerticalBaselineOffset * scale;
						if (!run.EmulatedUpright)
							verticalOffset -= font.UnitsPerEm * fontScale * 0.5f;

						Matrix3x2 matrix = Matrix3x2.CreateTranslation(baseline + verticalOffset, position);
						// Width scaling stretches X for upright-emulated glyphs and Y for all
						// others.
						if (format.HasCharWidthScaling)
						{
							if (run.EmulatedUpright)
								matrix = Matrix3x2.CreateScale(format.CharWidthFactor, 1) * matrix;
							else
								matrix = Matrix3x2.CreateScale(1, format.CharWidthFactor) * matrix;
						}

						// Synthetic italic shears along Y here, about the point (-verticalOffset,
						// 0) in glyph space, using the negated italic angle.
						if (emulateItalic)
							matrix = Matrix3x2.CreateSkew(0, -font.ItalicAngle * (float)(Math.PI / 180), new Vector2(-verticalOffset, 0)) * matrix;

						Pen boldPen = null;
						if (emulateBold)
						{
							float fontSize = format.FontSize * layout.FontScaleFactor;
							if (!format.FontSizeInGraphicUnits)
								fontSize *= layout.Resolution / 72;
							boldPen = new Pen(fontSize * (50 / 2500f));
						}

						GraphicsPath path = null;
						bool hinting = font.EnableHinting && format.EnableFontHinting;
						if (!format.Hollow)
						{
							if (!useColorGlyphs)
							{
								bool done = false;
								if (hinting || format.UseBitmapCache)
								{
									Matrix3x2 deviceMatrix = matrix * transform;

									// Same route selection as the horizontal branch, but with
									// drawers and builders for vertical placement; the drawer here
									// also receives the font tables.
									GlyphRenderCallback drawer = null;
									GlyphOutlineFactory builder = null;

									float pixelScale = 0;
									int ppem = 0;
									if (hasColor && brush == null && !emulateBold && pen == null)
									{
										if (Math.Abs(deviceMatrix.M12) < 0.0001f && Math.Abs(deviceMatrix.M21) < 0.0001f && Math.Abs(deviceMatrix.M11 - deviceMatrix.M22) < 0.02f)
										{
											if (deviceMatrix.M11 > 0.0001f)
											{
												drawer = DrawGlyphRunVertical;
												builder = AppendHintedRunPath;
												pixelScale = deviceMatrix.M11;
											}
											else if (deviceMatrix.M11 < -0.0001f)
											{
												drawer = RenderGlyphRunVertical;
												builder = AppendHintedRunPathReversed;
												pixelScale = -deviceMatrix.M11;
											}
										}
										else if (Math.Abs(deviceMatrix.M11) < 0.0001f && Math.Abs(deviceMatrix.M22) < 0.0001f && Math.Abs(deviceMatrix.M12 + deviceMatrix.M21) < 0.02f)
										{
											if (deviceMatrix.M12 > 0.0001f)
											{
												drawer = DrawVerticalGlyphs;
												builder = AppendHintedVerticalRunPath;
												pixelScale = deviceMatrix.M12;
											}
											else if (deviceMatrix.M12 < -0.0001f)
											{
												drawer = DrawVerticalGlyphsReversed;
												builder = AppendHintedVerticalRunPathReversed;
												pixelScale = -deviceMatrix.M12;
											}
										}
										pixelScale *= fontScale;
										ppem = (int)(pixelScale * font.UnitsPerEm + 0.5f);
									}
									if (ppem != 0)
									{
										// Unlike the horizontal branch, no Arabic code point check
										// is made here.
										if (!format.HasCharWidthScaling && format.UseBitmapCache && font.UseBitmapCache && GlyphCache.IsCacheablePpem(ppem))
										{
											// create the cache if it doesn't exist
											GlyphCache cache = font.CacheObject as GlyphCache ?? font.GetOrCreateCacheObject(() => new GlyphCache(1200, 400)) as GlyphCache;
											if (cache != null)
											{
												int glyphCount = run.GlyphCount;
												if (glyphCount > bufferSize)
												{
													bufferSize = Math.Max(glyphCount, bufferSize / 2 * 3);
													glyphEntries = new GlyphEntry[bufferSize];
													glyphIndices = new ushort[bufferSize];
												}
												GlyphInfo glyph = run.FirstGlyph;
												for (int i = 0; i < glyphCount; i++)
												{
													glyphIndices[i] = glyph.GlyphIndex;
													glyph = glyph.NextGlyph;
												}

												cache.LoadGlyphs(tables, ppem, hintingFactor, hinting, format.AllowFontSbits, glyphIndices, glyphEntries, glyphCount);
												drawer(glyphEntries, run, tables, brushColor != 0 ? brushColor : foreColor, deviceMatrix.M31, deviceMatrix.M32, pixelScale);
												done = true;
											}
										}

										if (!done && hinting)
										{
											HintingInterpreter interpreter = HintingInterpreter.Acquire(font, ppem * hintingFactor);
											if (interpreter == null)
											{
												try
												{
													interpreter = new HintingInterpreter(tables);
													interpreter.Initialize(ppem * hintingFactor);
												}
												catch (Exception)
												{
													interpreter?.Invalidate();
												}
											}

											if (interpreter != null)
											{
												try
												{
													if (!interpreter.IsInvalidated)
													{
														EnsureFontTables(tables);
														var hintedPath = builder(run, interpreter, tables, pixelScale, deviceMatrix.M31, deviceMatrix.M32, hintingFactor);
														path = hintedPath.ToPath(FillMode.Winding, Matrix3x2.Identity);
														var savedTransform = transform;
														transform = Matrix3x2.Identity;
														try
														{
															FillPath(path, brushColor != 0 ? brushColor : foreColor);
														}
														finally
														{
															transform = savedTransform;
														}
														done = true;
													}
												}
												finally
												{
													interpreter.CacheInstance(font);
												}
											}
										}
									}
								}
								if (!done && (hasColor || brush != null))
								{
									// Generic route for vertical runs, with the outline built by
									// CreateRunPath instead of BuildGlyphRunPath.
									var glyphPath = CreateRunPath(run, font, tables, hinting, fontScale);
									path = glyphPath.ToPath(FillMode.Winding, matrix);
									if (!emulateBold)
									{
										if (brush == null)
											FillPath(path, brushColor != 0 ? brushColor : foreColor);
										else
											FillPath(path, brush, bounds);
									}
									else
									{
										Region region = new Region(path.Widen(boldPen), false);
										region.CombineWithPath(path, RegionCombineMode.Union, false);
										if (brush == null)
											FillRegion(region, brushColor != 0 ? brushColor : foreColor);
										else
											FillRegion(region, brush, bounds);
									}
								}
							}
							else if (!font.PostScript)
							{
								DrawVerticalColorGlyphRun(run, tables, fontScale, foreColor, format.Palette, matrix, boldPen);
							}
							else
							{
								DrawVerticalColorGlyphRunCff(run, tables, fontScale, foreColor, format.Palette, matrix, boldPen);
							}
						}
						// Strokes as in the horizontal branch, rebuilding the outline with
						// CreateRunPath when no fill path was made.
						if (pen != null)
						{
							Region strokeRegion;
							if (path == null)
							{
								var strokePath = CreateRunPath(run, font, tables, hinting, fontScale);
								path = strokePath.ToPath(FillMode.Winding, matrix);
							}
							strokeRegion = new Region(path.Widen(pen), false);
							FillRegion(strokeRegion, pen.Color);
						}
					}
				}
				else
				{
					// Tabs and inline objects draw nothing here, but still get the start shift so
					// their decorations line up the same way.
					if (!vertical && (rightToLeft ^ counterclockwise))
						position -= runLength;
				}
				// Decorations use only the fore color. With an unset or transparent fore color
				// they are skipped, even if a brush filled the glyphs.
				if (foreColor != 0)
				{
					if (format.Strikethrough)
					{
						// Advances to the entry covering this run. The first pass gave every
						// non-empty run with this format flag an entry ending at or after its
						// index.
						while (strikethrough.endIndex < runIndex)
							strikethrough = strikethroughs[++strikeIndex];

						GraphicsPath strikePath;

						// Cluster runs draw the decoration per glyph through a line builder,
						// translated like the run along its vertical baseline offset.
						if (format.TextRunAsCluster && run.EmulatedUpright)
						{
							Matrix3x2 decorationMatrix = Matrix3x2.CreateTranslation(run.VerticalBaselineOffset * scale + baseline, position);
							if (format.HasCharWidthScaling)
								decorationMatrix = Matrix3x2.CreateScale(format.CharWidthFactor, 1) * decorationMatrix;

							PathBuilder lineBuilder;
							if (!font.PostScript)
								lineBuilder = BuildGlyphLinePath(run, tables, fontScale, strikethrough.position);
							else
								lineBuilder = BuildVerticalCffLinePath(run, tables, fontScale, strikethrough.position);

							strikePath = lineBuilder.ToPath(FillMode.Winding, decorationMatrix).Widen(new Pen(strikethrough.thickness));
						}
						else
						{
							// Other runs get one straight line parallel to Y, at the baseline plus
							// the entry's offset, running the run's length from its start.
							float strikeX = strikethrough.position + baseline;
							strikePath = CreateLinePath(new PointF(strikeX, position), new PointF(strikeX, position + runLength), strikethrough.thickness);
						}

						FillPath(strikePath, foreColor);
					}

					if (format.UnderlineOrDoubleUnderline)
					{
						while (underline.endIndex < runIndex)
							underline = underlines[++underlineIndex];

						GraphicsPath underlinePath;
						if (format.TextRunAsCluster && run.EmulatedUpright)
						{
							Matrix3x2 decorationMatrix = Matrix3x2.CreateTranslation(run.VerticalBaselineOffset * scale + baseline, position);
							if (format.HasCharWidthScaling)
								decorationMatrix = Matrix3x2.CreateScale(format.CharWidthFactor, 1) * decorationMatrix;

							PathBuilder lineBuilder;
							if (!format.DoubleUnderline)
							{
								if (!font.PostScript)
									lineBuilder = BuildGlyphLinePath(run, tables, fontScale, underline.position);
								else
									lineBuilder = BuildVerticalCffLinePath(run, tables, fontScale, underline.position);
								underlinePath = lineBuilder.ToPath(FillMode.Winding, decorationMatrix).Widen(new Pen(underline.thickness));
							}
							else
							{
								// Double underline: two lines, each half the thickness, centred
								// 0.75 thickness either side of the position. With thickness 2 at
								// position 10 they are 1 pixel wide and centred at 8.5 and 11.5,
								// leaving a 2-pixel gap.
								float halfThickness = underline.thickness * 0.5f;
								float linePos = underline.position - halfThickness * 1.5f;

								if (!font.PostScript)
									lineBuilder = BuildGlyphLinePath(run, tables, fontScale, linePos);
								else
									lineBuilder = BuildVerticalCffLinePath(run, tables, fontScale, linePos);
								underlinePath = lineBuilder.ToPath(FillMode.Winding, decorationMatrix).Widen(new Pen(halfThickness));
								// The first line is filled here; the second is filled by the
								// shared FillPath after the branch.
								FillPath(underlinePath, foreColor);

								linePos += halfThickness * 3;
								if (!font.PostScript)
									lineBuilder = BuildGlyphLinePath(run, tables, fontScale, linePos);
								else
									lineBuilder = BuildVerticalCffLinePath(run, tables, fontScale, linePos);
								underlinePath = lineBuilder.ToPath(FillMode.Winding, decorationMatrix).Widen(new Pen(halfThickness));
							}
						}
						else
						{
							float underlineX = underline.position + baseline;
							if (!format.DoubleUnderline)
								underlinePath = CreateLinePath(new PointF(underlineX, position), new PointF(underlineX, position + runLength), underline.thickness);
							else
							{
								// Same two-line layout as the cluster case, drawn as straight
								// lines.
								float halfThickness = underline.thickness * 0.5f;
								float firstX = underlineX - halfThickness * 1.5f;
								float secondX = underlineX + halfThickness * 1.5f;
								underlinePath = CreateLinePath(new PointF(firstX, position), new PointF(firstX, position + runLength), halfThickness);
								FillPath(underlinePath, foreColor);
								underlinePath = CreateLinePath(new PointF(secondX, position), new PointF(secondX, position + runLength), halfThickness);
							}
						}

						FillPath(underlinePath, foreColor);
					}
				}
			}
		}
		
		/// <summary>
		/// Builds the filled outline of a tab leader running from start across width on a
		/// horizontal line, or returns null when the font metric gives zero thickness or the span
		/// ends up too short. Dot leaders and any unlisted leader value use round-capped dots twice
		/// the underline thickness wide. Hyphen leaders use the strikethrough metrics, and
		/// underline leaders a solid line at the underline position.
		/// </summary>
		private static GraphicsPath CreateTabLeaderPath(Font font, TabStopLeader leader, bool reversed, float scale, float width, float start, float baseline)
		{
			Pen pen;
			float thickness;
			float y;

			switch (leader)
			{
				case TabStopLeader.Dot:
					thickness = font.UnderlineThickness * scale;
					pen = new Pen(thickness * 2)
					{
						LineCap = PenLineCap.Round,
						DashPattern = DotDashPattern,
					};
					// Dot leaders sit one thickness above the baseline; the default case places
					// its dots at strikethrough height instead.
					y = baseline - thickness;
					break;
				case TabStopLeader.Hyphen:
					thickness = font.StrikethroughThickness * scale;
					pen = new Pen(thickness)
					{
						DashPattern = HyphenDashPattern,
					};
					y = baseline - font.StrikethroughPosition * scale;
					break;
				case TabStopLeader.Underline:
					thickness = font.UnderlineThickness * scale;
					pen = new Pen(thickness);
					y = baseline - font.UnderlinePosition * scale;
					break;
				default:
					thickness = font.UnderlineThickness * scale;
					pen = new Pen(thickness * 2)
					{
						LineCap = PenLineCap.Round,
						DashPattern = DotDashPattern,
					};
					y = baseline - font.StrikethroughPosition * scale - thickness;
					break;
			}
			if (thickness == 0)
				return null;

			// Both ends are inset by three thicknesses, then snapped to a grid of five
			// thicknesses. For example, with thickness 1, start 3 and width 40: startX 6 is nudged
			// to 10.995 and floors to 10, endX 40 stays at 40, and the leader is 30 units long.
			float step = thickness * 3;
			float startX = start + step;
			float endX = start + width - step;
			step = thickness * 5;

			// Reversed leaders extend to the left of start by the same width.
			if (reversed)
			{
				startX -= width;
				endX -= width;
			}

			// For non-negative starts, adding just under one step before flooring rounds up to the
			// next grid line, keeping the first mark inside the inset.
			if (startX >= 0)
				startX += step * 0.999f;
			if (endX < 0)
				endX -= step * 0.999f;

			startX = (float)Math.Floor(startX / step) * step;
			endX = (float)Math.Floor(endX / step) * step;
			// Snapping can bring the ends together or past each other; spans shorter than one
			// thickness produce no leader.
			if (endX - startX < thickness)
				return null;

			PathFigure figure = new PathFigure(new PointF(startX, y))
			{
				Segments = new List<IPathSegment>(1)
				{
					new PointSegment(new PointF(endX, y))
				}
			};
			// Widening by the leader pen turns its dash pattern and caps into fill geometry.
			return new GraphicsPath(FillMode.Winding, new IFigure[] { figure }).Widen(pen);
		}

		/// <summary>
		/// Builds the filled outline of a straight line of the given width by widening a single
		/// segment. The decoration code calls it with X held fixed, so the lines run down the Y
		/// axis.
		/// </summary>
		private static GraphicsPath CreateLinePath(PointF start, PointF
			end, float width)
		{
			PathFigure figure = new PathFigure(start)
			{
				Segments = new List<IPathSegment>(1)
				{
					new PointSegment(end)
				}
			};
			return new GraphicsPath(new IFigure[] { figure }).Widen(new Pen(width));
		}
		/// <summary>
		/// Loads font tables on demand before hinted outlines are built. The first missing table
		/// decides which set is loaded, and the call returns after that one load. When only
		/// vertical metrics are missing, vmtx is loaded if the font has a vhea table; otherwise
		/// hhea is loaded if it is absent.
		/// </summary>
		internal static void EnsureFontTables(FontTables tables)
		{
			if (tables.GlyfDrawData == null)
			{
				tables.LoadTables(new TableTag[] { TableTag.GlyfDraw, TableTag.hmtx, TableTag.vmtx, TableTag.hhea });
				return;
			}
			if (tables.HmtxData == null)
			{
				tables.LoadTables(new TableTag[] { TableTag.hmtx, TableTag.vmtx, TableTag.hhea });
				return;
			}
			if (tables.VmtxData == null)
			{
				if (tables.Font.HasVheaTable)
					tables.LoadTables(new TableTag[] { TableTag.vmtx });
				else
				{
					if (tables.HheaData == null)
						tables.LoadTables(new TableTag[] { TableTag.hhea });
				}
			}
		}

		/// <summary>
		/// Builds a run's outline in run-local pixels with its origin at (0, 0), for callers to map
		/// with their own matrix. With hinting, the interpreter runs at ten times the pixel size
		/// (16 px in a 2048-unit font becomes ppem 160) and the outline is built with factor 10. If
		/// no interpreter can be made or it is invalidated, the unhinted TrueType builder or the
		/// CFF builder is used instead.
		/// </summary>
		private static PathBuilder BuildGlyphRunPath(GlyphRun run, Font font, FontTables tables, bool hinting, float scale)
		{
			PathBuilder builder = null;
			if (hinting)
			{
				int ppem = (int)(scale * font.UnitsPerEm * 10 + 0.5f);
				var interpreter = HintingInterpreter.Acquire(font, ppem);
				if (interpreter == null)
				{
					try
					{
						interpreter = new HintingInterpreter(tables);
						interpreter.Initialize(ppem);
					}
					catch (Exception)
					{
						interpreter?.Invalidate();
					}
				}

				if (interpreter != null)
				{
					try
					{
						if (!interpreter.IsInvalidated)
						{
							EnsureFontTables(tables);
							builder = BuildGlyphRunOutline(run, interpreter, tables, scale, 0, 0, 10);
						}
					}
					finally
					{
						// Handed back to the font even when building throws.
						interpreter.CacheInstance(font);
					}
				}
			}
			if (builder == null)
			{
				builder = font.PostScript ? BuildCffPath(run, tables, scale) : BuildUnhintedRunPath(run, tables, scale);
			}
			return builder;
		}

		/// <summary>
		/// Walks the run's glyph list with a pen position that starts at (x, y) and moves by each
		/// advance times scale. Left-to-right glyphs sit at the pen position before their advance.
		/// Right-to-left glyphs sit at that position less RunIndex times scale, with their X
		/// placement mirrored, and the pen moves left. Y placement is subtracted from y. Glyphs
		/// whose point data comes back null add no figure but still advance the pen.
		/// </summary>
		private static PathBuilder BuildGlyphRunOutline(GlyphRun run, HintingInterpreter interpreter, FontTables tables, float scale, float x, float y, int factor)
		{
			int glyphCount = run.GlyphCount;
			// Capacity hint of two entries per glyph.
			PathBuilder builder = new PathBuilder(glyphCount << 1, false);
			GlyphInfo glyph = run.FirstGlyph;
			bool rightToLeft = run.RightToLeft;
			for (int i = 0; i < glyphCount; i++)
			{
				float glyphX = x;
				float placement = scale * glyph.XPlacement;
				if (!rightToLeft)
				{
					x += scale * glyph.GlyphAdvance;
				}
				else
				{
					x -= scale * glyph.GlyphAdvance;
					glyphX -= scale * glyph.RunIndex;
					placement = -placement;
				}
				GlyphLoader.ContourRange[] contours = FillGlyphPoints(tables, glyph.GlyphIndex, interpreter);
				if (contours != null)
					AddScaledContourFigures(interpreter, builder, contours, glyphX + placement, y - scale * glyph.YPlacement, factor);
				glyph = glyph.NextGlyph;
			}
			return builder;
		}
	}
}
