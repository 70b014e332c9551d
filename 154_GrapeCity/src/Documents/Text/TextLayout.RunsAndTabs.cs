/*
 * Lays out and reshapes lines of glyph runs: it splits runs, cuts a line of runs to a width and
 * appends a marker run, builds single-glyph marker runs with font fallback, turns a glyph range
 * into runs in visual order with tab stops applied, and shifts lines for paragraph, text and frame
 * alignment. LayoutGlyphRange walks the shared glyph chain (glyphs, NextGlyph, RunStart) and sets
 * each run's Offset and Length, which TrimRunsToWidth and ApplyTextAlignment then read. Fallback
 * formats are cached in FormatList, so repeated requests return the same TextFormat instance.
 * ApplyFrameAlignment reads contentWidth, contentLeft, Spacing and Stretch, which
 * ApplyTextAlignment writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Text
{
	public partial class TextLayout
	{
		// tools /////////////////////////////////////////////////////////////////////////////////////////////////////

		GlyphRun SplitLeadingRun(GlyphRun firstRun, GlyphInfo glyphAfterCut, int lastRunGlyphCount)
		{
			// Cuts firstRun just before glyphAfterCut: the returned new run takes the leading
			// GlyphCount - lastRunGlyphCount glyphs, and firstRun keeps the last lastRunGlyphCount
			// glyphs. For example, a 5-glyph run with lastRunGlyphCount 2 yields a 3-glyph new run
			// and leaves 2 glyphs in firstRun.
			GlyphInfo firstGlyph = firstRun.FirstGlyph;
			GlyphInfo lastGlyph = glyphAfterCut.PrevGlyph;
			int glyphCount = firstRun.GlyphCount - lastRunGlyphCount;
			GlyphRun lastRun = new GlyphRun(this)
			{
				FirstGlyph = firstGlyph,
				LastGlyph = lastGlyph,
				Format = firstRun.Format,
				GlyphCount = glyphCount,
				CodePointCount = lastGlyph.LastCodePointIndex - firstGlyph.CodePointIndex + 1
			};

			// Only the new run's advances are summed; the remainder's length is found by
			// subtraction, so the two lengths still add up to the original length.
			int adv = 0;
			GlyphInfo g = firstGlyph;
			for (int i = 0; i < glyphCount; i++)
			{
				adv += g.GlyphAdvance;
				g = g.NextGlyph;
			}

			lastRun.Length = firstRun.SizePerUnit * adv;
			firstRun.Length -= lastRun.Length;
			firstRun.FirstGlyph = glyphAfterCut;
			firstRun.GlyphCount = lastRunGlyphCount;
			// The code point span now runs from glyphAfterCut's first code point to the last code
			// point of the unchanged LastGlyph.
			firstRun.CodePointCount = firstRun.LastGlyph.LastCodePointIndex - glyphAfterCut.CodePointIndex + 1;
			return lastRun;
		}

		GlyphRun SplitTrailingRun(GlyphRun lastRun, GlyphInfo lastGlyph, int firstRunGlyphCount)
		{
			// Mirror of SplitLeadingRun: lastRun keeps its first firstRunGlyphCount glyphs, ending
			// at lastGlyph, and the returned run holds the glyphs after lastGlyph up to the
			// original LastGlyph.
			GlyphInfo firstGlyph = lastGlyph.NextGlyph;
			GlyphInfo lastGlyphOrg = lastRun.LastGlyph;
			int glyphCount = lastRun.GlyphCount - firstRunGlyphCount;
			GlyphRun firstRun = new GlyphRun(this)
			{
				FirstGlyph = firstGlyph,
				LastGlyph = lastGlyphOrg,
				Format = lastRun.Format,
				GlyphCount = glyphCount,
				CodePointCount = lastGlyphOrg.LastCodePointIndex - firstGlyph.CodePointIndex + 1
			};

			int adv = 0;
			GlyphInfo g = firstGlyph;
			for (int i = 0; i < glyphCount; i++)
			{
				adv += g.GlyphAdvance;
				g = g.NextGlyph;
			}

			firstRun.Length = lastRun.SizePerUnit * adv;
			// As in SplitLeadingRun, the two lengths keep the original total.
			lastRun.Length -= firstRun.Length;
			lastRun.LastGlyph = lastGlyph;
			lastRun.GlyphCount = firstRunGlyphCount;
			lastRun.CodePointCount = lastGlyph.LastCodePointIndex - lastRun.FirstGlyph.CodePointIndex + 1;
			return firstRun;
		}

		internal bool TrimRunsToWidth(List<GlyphRun> runs, float x, float maxWidth, bool vertical)
		{
			// runFinal supplies the format for the marker run. runLast becomes the index of the
			// last run that is kept.
			GlyphRun runFinal = null;

			int lastRune = runs.Count - 1;
			if (lastRune < 0)
				return false;

			int runLast = -1;
			// Scans from the end of the line for the last run that has visible content (an inline
			// object, or text with advance beyond whitespace) and starts before maxWidth; tabs and
			// zero-length runs are skipped.
			for (int i = lastRune; i >= 0; i--)
			{
				GlyphRun run = runs[i];
				if (run.Length > 0 && !run.IsTab)
				{
					bool lastRunFound = false;
					if (run.InlineObject != null)
					{
						lastRunFound = true;
					}
					else
					{
						int glyphCount = run.GetAdvanceExcludingWhitespace();
						if (glyphCount > 0)
						{
							runFinal = run;
							lastRunFound = true;
						}
					}

					// A run that starts at or past maxWidth does not stop the scan, but it can
					// still be left in runFinal, so the marker may take the format of a run that
					// is cut away.
					if (lastRunFound && run.Offset < maxWidth)
					{
						runLast = i;
						break;
					}
				}
			}

			// runFinal is still null when the scan stopped at an inline object with no text run
			// after it, or found nothing; earlier text runs are tried, then runs[Max(0, runLast)],
			// which is runs[0] when runLast is -1.
			if (runFinal == null)
			{
				for (int i = runLast - 1; i >= 0; i--)
				{
					if (runs[i].GetAdvanceExcludingWhitespace() > 0)
					{
						runFinal = runs[i];
						break;
					}
				}

				if (runFinal == null)
					runFinal = runs[Math.Max(0, runLast)];
			}

			// The marker is the single glyph for the code point in alignOffset; for vertical text
			// CreateRun picks upright or sideways metrics. If no font maps that code point, the
			// runs are left untouched and false is returned.
			GlyphRun run2 = !vertical ? CreateHorizontalRun(runFinal.Format) : CreateRun(runFinal.Format);
			if (run2 == null)
				return false;

			float width = run2.Length;
			// Drops every trailing run whose start leaves no room for the marker. With maxWidth
			// 100 and a marker 8 wide, a run at offset 95 is dropped and one at offset 90 is kept.
			for (; runLast >= 0 && runs[runLast].Offset + width >= maxWidth; runLast--)
			{
			}

			// The increment, remove and decrement leave runLast on the last kept run, or -1 if
			// none is left.
			runLast++;
			if (runLast < runs.Count)
				runs.RemoveRange(runLast, runs.Count - runLast);
			runLast--;

			float maxWidth2 = maxWidth - x;
			// If the marker alone fills the space from x to maxWidth, or nothing is left, the line
			// becomes just the marker at x.
			if (width >= maxWidth2 || runLast < 0)
			{
				runs.Clear();
				runs.Add(run2);
				run2.Offset = x;
				return true;
			}

			CodePointFlags[] codePointFlags = this.codePointFlags;
			bool trimWord = TrimGranularityFallback == TrimmingGranularity.Word;
			bool fitted = false;
			// Each pass tries to shorten the current last run so that it and the marker end before
			// maxWidth. A tab, or a run that keeps nothing, is removed and the previous run is
			// tried.
			do
			{
				GlyphRun runLast2 = runs[runLast];
				if (!runLast2.IsTab)
				{
					// maxWidth3 is the room this run may take, leaving width for the marker.
					float maxWidth3 = maxWidth - runLast2.Offset - width;
					if (runLast2.InlineObject != null)
					{
						if (runLast2.Length <= maxWidth3)
						{
							run2.Offset = runLast2.Offset + runLast2.Length;
							fitted = true;
							break;
						}
					}
					else
					{
						float deltaAdv = runLast2.SizePerUnit;
						// rtl is true when the run's direction differs from the base direction;
						// such runs are cut from their FirstGlyph end instead of their LastGlyph
						// end.
						bool rtl = ((runLast2.BidiLevel & 1) != 0) ^ baseRightToLeft;
						if (!rtl)
						{
							// Advances are totalled in font units and scaled by deltaAdv
							// (SizePerUnit) only when compared or stored.
							int adv = 0;
							GlyphInfo g = runLast2.FirstGlyph;
							int i = runLast2.GlyphCount - 1;
							for (; i >= 0; i--)
							{
								adv += g.GlyphAdvance;
								g = g.NextGlyph;
							}

							g = runLast2.LastGlyph;
							// Drops glyphs from the end until the scaled advance fits; i ends on
							// the index of the last kept glyph. E.g. advances 500, 500, 500 at
							// 0.01 per unit with room 12: 15 > 12 drops one glyph, 10 fits, so i =
							// 1.
							for (i = runLast2.GlyphCount - 1; i >= 0 && deltaAdv * adv > maxWidth3; i--)
							{
								adv -= g.GlyphAdvance;
								g = g.PrevGlyph;
							}

							// adv 0 means no glyph fits, and the run is removed below.
							if (adv != 0)
							{
								// fg is the first glyph cut away. The cut moves back until fg
								// starts both a cluster and a grapheme, so neither is split.
								GlyphInfo fg = g.NextGlyph;
								if (fg != null)
								{
									while (i >= 0 && (!fg.ClusterStart ||
										(codePointFlags[fg.CodePointIndex] & GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) == 0))
									{
										fg = g;
										adv -= g.GlyphAdvance;
										g = g.PrevGlyph;
										i--;
									}

									// At word granularity the cut moves back further, until fg
									// starts a word or is whitespace or a tab.
									if (trimWord)
									{
										while (i >= 0 && (codePointFlags[fg.CodePointIndex] & (GrapeCity.Documents.Text.CodePointFlags.WordStart |
											GrapeCity.Documents.Text.CodePointFlags.Whitespace | GrapeCity.Documents.Text.CodePointFlags.Tabulation)) == 0)
										{
											fg = g;
											adv -= g.GlyphAdvance;
											g = g.PrevGlyph;
											i--;
										}
									}
								}

								// Trailing whitespace in the kept part is dropped so that the
								// marker follows the last visible glyph.
								while (i >= 0 && (codePointFlags[g.CodePointIndex] & GrapeCity.Documents.Text.CodePointFlags.Whitespace) != 0)
								{
									adv -= g.GlyphAdvance;
									g = g.PrevGlyph;
									i--;
								}

								// The run is shortened only if something visible is left;
								// otherwise it falls through to removal.
								if (adv != 0)
								{
									runLast2.GlyphCount = i + 1;
									runLast2.LastGlyph = g;
									runLast2.CodePointCount = g.LastCodePointIndex - runLast2.CodePointIndex + 1;
									runLast2.Length = deltaAdv * adv;
									run2.Offset = runLast2.Offset + runLast2.Length;
									fitted = true;
									break;
								}
							}
						}
						else
						{
							// Same steps mirrored for a run whose direction differs from the base:
							// glyphs are dropped from FirstGlyph onward.
							int adv = 0;
							GlyphInfo g = runLast2.FirstGlyph;
							int i = runLast2.GlyphCount - 1;
							for (; i >= 0; i--)
							{
								adv += g.GlyphAdvance;
								g = g.NextGlyph;
							}

							g = runLast2.FirstGlyph;
							for (i = runLast2.GlyphCount - 1; i >= 0 && deltaAdv * adv > maxWidth3; i--)
							{
								adv -= g.GlyphAdvance;
								g = g.NextGlyph;
							}

							// The new first glyph must not be whitespace and must start both a
							// cluster and a grapheme; glyphs are skipped until one does.
							while (i >= 0 && ((codePointFlags[g.CodePointIndex] & GrapeCity.Documents.Text.CodePointFlags.Whitespace) != 0 ||
								(!g.ClusterStart || (codePointFlags[g.CodePointIndex] &
								GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) == 0)))
							{
								adv -= g.GlyphAdvance;
								g = g.NextGlyph;
								i--;
							}

							// At word granularity, glyphs are skipped further until one starts a
							// word.
							if (trimWord)
							{
								while (i >= 0 && (codePointFlags[g.CodePointIndex] & GrapeCity.Documents.Text.CodePointFlags.WordStart) == 0)
								{
									adv -= g.GlyphAdvance;
									g = g.NextGlyph;
									i--;
								}
							}

							if (adv != 0)
							{
								runLast2.GlyphCount = i + 1;
								runLast2.FirstGlyph = g;
								runLast2.CodePointCount = runLast2.LastGlyph.LastCodePointIndex - g.CodePointIndex + 1;
								runLast2.Length = deltaAdv * adv;
								run2.Offset = runLast2.Offset + runLast2.Length;
								fitted = true;
								break;
							}
						}
					}
				}

				// Reached for tabs, for inline objects that do not fit, and for runs with nothing
				// left.
				runs.RemoveAt(runLast);
				runLast--;
			} while (runLast >= 0);

			// If no run fitted, every run was removed, so the marker sits alone at x.
			if (!fitted)
				run2.Offset = x;

			runs.Add(run2);

			return true;
		}

		/// <summary>
		/// Builds a one-glyph horizontal run for the code point held in alignOffset. CodePointIndex
		/// -1 and CodePointCount 0 tie the glyph to no code point of the text.
		/// </summary>
		internal GlyphRun CreateHorizontalRun(TextFormat format)
		{
			Font font = format.Font;
			float fontSize = format.layoutScale;
			int uchar = alignOffset;
			if (!font.ContainsCodePoint(uchar))
			{
				format = FindFallbackFormat(format, uchar, false);
				if (format == null)
					return null;

				font = format.Font;
				// The scale per font unit is recomputed for the fallback font; e.g. FontSize 12,
				// FontScale 1, UnitsPerEm 1000 and Dpi 96 give 12 / 1000 * 96 / 72 = 0.016.
				fontSize = format.FontSize * FontScale / font.UnitsPerEm;
				if (!format.FontSizeInGraphicUnits)
					fontSize *= Dpi / 72;
				// These values are written into the returned format, which can be an instance
				// cached in FormatList and shared with other text.
				format.baseFontSize = fontSize;
				format.layoutScale = fontSize;
			}

			ushort glyphIndex = format.TextFontTables.MapChar(uchar);
			int adv = format.TextFontTables.GetGlyphWidth(glyphIndex);
			GlyphInfo glyph = new GlyphInfo()
			{
				GlyphIndex = glyphIndex,
				BidiLevel = (byte)(baseRightToLeft ? 1 : 0),
				GlyphAdvance = adv,
				RunIndex = adv,
				Flags = GlyphFlags.ClusterStart | GlyphFlags.RunStart | GlyphFlags.BaseClass,
				CodePointIndex = -1
			};

			GlyphRun run = new GlyphRun(this)
			{
				FirstGlyph = glyph,
				LastGlyph = glyph,
				Format = format,
				Length = fontSize * format.CharWidthFactor * adv,
				CodePointCount = 0,
				GlyphCount = 1
			};

			return run;
		}

		/// <summary>
		/// Vertical-text variant of CreateHorizontalRun: the glyph is upright when the code point
		/// is vertical-upright by Unicode data or when the format asks for upright text, and
		/// sideways otherwise.
		/// </summary>
		internal GlyphRun CreateRun(TextFormat format)
		{
			Font font = format.Font;
			float fontSize = format.layoutScale;
			int uchar = alignOffset;
			bool horiz = UnicodeTables.IsVerticalUpright(uchar);
			bool upright = horiz || format.UprightInVerticalText;

			if (!font.ContainsCodePoint(uchar))
			{
				// Upright requests pass vertical = true, so the fallback format also loads vmtx.
				format = FindFallbackFormat(format, uchar, upright);
				if (format == null)
					return null;

				font = format.Font;
				fontSize = format.FontSize * FontScale / font.UnitsPerEm;
				if (!format.FontSizeInGraphicUnits)
					fontSize *= Dpi / 72;
				format.baseFontSize = fontSize;
				format.layoutScale = fontSize;
			}

			ushort glyphIndex = format.TextFontTables.MapChar(uchar);
			byte bidiLevel;
			int adv;
			int yplace = 0;
			GlyphFlags flags = GlyphFlags.ClusterStart | GlyphFlags.RunStart | GlyphFlags.BaseClass;
			if (!upright)
			{
				adv = format.TextFontTables.GetGlyphWidth(glyphIndex);
				bidiLevel = (byte)(baseRightToLeft ? 1 : 0);
				flags |= GlyphFlags.Sideways;
			}
			else
			{
				VerticalMetricsTable vmtx = format.TextFontTables.VmtxData;
				if (vmtx != null)
				{
					adv = vmtx.GetAdvanceHeight(glyphIndex);
				}
				else
				{
					// Without vmtx the advance is one em, centred on the horizontal height; e.g.
					// UnitsPerEm 1000 and HorizontalHeight 1200 give YPlacement 100.
					adv = font.UnitsPerEm;
					int yp = font.HorizontalHeight - adv;
					if (yp > 0)
						yplace = yp / 2;
				}

				bidiLevel = IsVertical ? (byte)1 : (baseRightToLeft ? (byte)2 : (byte)0);
				flags |= GlyphFlags.Vertical;
				if (!horiz)
					flags |= GlyphFlags.EmulatedUpright;
			}

			GlyphInfo glyph = new GlyphInfo()
			{
				GlyphIndex = glyphIndex,
				BidiLevel = bidiLevel,
				GlyphAdvance = adv,
				RunIndex = adv,
				YPlacement = yplace,
				Flags = flags,
				CodePointIndex = -1
			};

			GlyphRun run = new GlyphRun(this)
			{
				FirstGlyph = glyph,
				LastGlyph = glyph,
				Format = format,
				Length = fontSize * format.CharWidthFactor * adv,
				CodePointCount = 0,
				GlyphCount = 1
			};

			return run;
		}

		/// <summary>
		/// Finds a TextFormat whose font holds codePoint, or returns null. Private-use code points
		/// with AllowFallbackToEudcFonts try the font's EUDC links and then the default EUDC font.
		/// After that come the font's linked fonts, then the layout's font collection, then the
		/// system fonts.
		/// </summary>
		TextFormat FindFallbackFormat(TextFormat textFormat, int codePoint, bool vertical)
		{
			Font font = textFormat.Font;
			FontCollection collection = fontCollection;
			SystemFontCollection systemFonts = FontCollection.SystemFonts;
			// With inline objects present, only embeddable fallback fonts are accepted.
			bool embeddableOnly = HasInlineObjects;
			bool privateUse = UnicodeTables.GetGeneralCategory(codePoint) == GeneralCategory.Co;        // private use character
			privateUse &= textFormat.AllowFallbackToEudcFonts;

			bool useCollection = false;
			bool useSystemFonts = false;
			// FallbackScope None turns off both collection and system lookups. System fonts are
			// used when there is no collection, or when the scope is Default.
			if (FallbackScope != FontFallbackScope.None)
			{
				useCollection = collection != null;
				useSystemFonts = collection == null || FallbackScope == FontFallbackScope.Default;
			}

			Font Font2 = null;
			float? ratio = null;

			if (privateUse)
			{
				if (font.HasEudcFontLinks())
				{
					FontLink link = font.ChooseEudcFontLink(codePoint, embeddableOnly);
					if (link != null)
					{
						Font2 = link.Font;
						ratio = link.ScaleFactor;
					}
				}

				if (Font2 == null)
				{
					Font FontEudc = Font.GetDefaultEudcFont();
					if (FontEudc != null)
					{
						if (FontEudc.CanEmbed || !embeddableOnly)
						{
							if (FontEudc.ContainsCodePoint(codePoint))
								Font2 = FontEudc;
						}
					}
				}
			}

			if (Font2 == null)
			{
				if (font.HasLinkedFonts())
				{
					FontLink link = font.ChooseLinkedFont(codePoint, embeddableOnly);
					if (link != null)
					{
						Font2 = link.Font;
						ratio = link.ScaleFactor;
					}
				}

				if (Font2 == null)
				{
					if (useCollection)
						Font2 = collection.ChooseFallbackFont(codePoint, font, textFormat.FontBold, textFormat.FontItalic, vertical, embeddableOnly, privateUse);

					if (Font2 == null & useSystemFonts)
						Font2 = systemFonts.ChooseFallbackFont(codePoint, font, textFormat.FontBold, textFormat.FontItalic, vertical, embeddableOnly, privateUse);

					if (Font2 == null)
						return null;    // no font contains a requested code point
				}
			}

			// The new format starts from SizeBase, not the current font size, and has its palette
			// cleared.
			TextFormat newFormat = new TextFormat(textFormat)
			{
				Font = Font2,
				FontSize = textFormat.SizeBase,
				Palette = null      // palette index is associated with a font, let the system use default
			};

			// A link's ScaleFactor wins. Otherwise the size can be matched by cap height per em:
			// old 700 of 1000 and new 1400 of 2048 give 700 * 2048 / (1400 * 1000) = 1.024.
			if (ratio.HasValue)
			{
				newFormat.FontSize *= ratio.Value;
			}
			else if (textFormat.RecalcFontSizeForFallbackFonts)
			{
				int ascenderOld = font.CapHeight;
				int ascenderNew = Font2.CapHeight;
				// Ascender values are used only when either cap height is zero or negative.
				if (ascenderOld <= 0 || ascenderNew <= 0)
				{
					if (!textFormat.UseTypoMetrics)
					{
						ascenderOld = font.HorizontalAscender;
						ascenderNew = Font2.HorizontalAscender;
					}
					else
					{
						ascenderOld = font.TypoAscenderValue;
						ascenderNew = Font2.TypoAscenderValue;
					}
				}

				newFormat.FontSize *= ((float)ascenderOld * (float)Font2.UnitsPerEm) /
					((float)ascenderNew * (float)font.UnitsPerEm);
			}

			// Returns a cached format that matches, so repeated fallbacks share one instance and
			// its font tables.
			List<TextFormat> cachedTextFormats = FormatList;
			for (int i = cachedTextFormats.Count - 1; i >= 0; i--)
			{
				TextFormat tf = cachedTextFormats[i];
				if (tf.MatchesFormat(newFormat, Font2, vertical))
					return tf;
			}

			// Vertical use also needs vmtx. A font with no cmap table raises an error, because
			// MapChar needs it.
			if (newFormat.TextFontTables == null)
			{
				// first time requesting tables
				if (!vertical)
				{
					newFormat.TextFontTables = Font2.CreateFontTables(TableTag.cmap, TableTag.hmtx);
				}
				else
				{
					newFormat.TextFontTables = Font2.CreateFontTables(TableTag.cmap, TableTag.hmtx, TableTag.vmtx);
				}

				if (newFormat.TextFontTables.CmapData == null)
					ErrorThrower.ThrowErrorText02("cmap");
			}

			cachedTextFormats.Add(newFormat);
			return newFormat;
		}

		/// <summary>
		/// Returns the distance from position to the next tab stop. Explicit stops are checked
		/// first, in list order; a stop less than half of RightIndent ahead is skipped.
		/// </summary>
		internal float GetNextTabOffset(List<TabStop> tabStops, float position)
		{
			if (tabStops != null)
			{
				float pos = RightIndent * 0.5f + position;
				for (int i = tabStops.Count, j = 0; j < i; j++)
				{
					var stop = tabStops[j];
					float offset = stop.Offset;
					if (offset >= pos)
					{
						return offset - position;
					}
				}
			}

			// With no explicit stop, stops fall on multiples of GlyphScale. E.g. GlyphScale 36 at
			// position 40 gives floor(76 / 36 + 0.001) * 36 = 72, so 32 is returned. Nothing is
			// returned unless GlyphScale exceeds RightIndent.
			float rem = GlyphScale;
			if (rem > RightIndent)
			{
				rem = (float)(Math.Floor((position + rem) / rem + 0.001f) * rem);
				return rem - position;
			}

			return 0;
		}

		/// <summary>
		/// Splits the glyphs from start to end into runs at each RunStart glyph, reusing the
		/// GlyphRun objects already in runs. It then reorders them for bidi and assigns offsets
		/// from x, with tab widths, and returns the end x of the line.
		/// </summary>
		private float LayoutGlyphRange(List<GlyphRun> runs, List<TabStop> tabStops, int start, int end, float x, bool endOfLine)
		{
			if (start == end)
			{
				runs.Clear();
				return 0;
			}

			GlyphInfo firstGlyph = glyphs[start];

			// glyphs is indexed by code point index; when end is past the last code point, the
			// walk ends at the null after the last glyph.
			GlyphInfo endGlyph = end < codePointCount ? glyphs[end] : null;

			var current = firstGlyph;
			int glyphRuns = 0;
			int glyphRunsOrg = runs.Count;
			do
			{
				current = current.NextGlyph;
				if (current == endGlyph || current.RunStart)
				{
					GlyphRun glyphRun;
					if (glyphRuns < glyphRunsOrg)
					{
						glyphRun = runs[glyphRuns];
					}
					else
					{
						glyphRun = new GlyphRun(this);
						runs.Add(glyphRun);
					}

					glyphRun.SetGlyphs(firstGlyph, current);
					glyphRuns++;
					firstGlyph = current;
				}
			} while (current != endGlyph);

			// A line that ends here gets one more run, holding the glyph from ConfigureTabRun for
			// the code point at end - 1.
			if (endOfLine)
			{
				GlyphRun eolRun;
				if (glyphRuns < glyphRunsOrg)
				{
					eolRun = runs[glyphRuns];
				}
				else
				{
					eolRun = new GlyphRun(this);
					runs.Add(eolRun);
				}

				ConfigureTabRun(eolRun, end - 1);
				glyphRuns++;
			}

			// Run objects left over from an earlier, longer layout are removed so that runs holds
			// exactly the new count.
			if (glyphRuns < glyphRunsOrg)
				runs.RemoveRange(glyphRuns, glyphRunsOrg - glyphRuns);
			glyphRunsOrg = glyphRuns;

			ReverseBidiRuns(runs, baseRightToLeft ? 1 : 0, 0, glyphRunsOrg);

			// A line that does not end here loses its last glyph's Scale in layout units from the
			// final run, unless that glyph has NoAdvance.
			if (!endOfLine)
			{
				var run = runs[glyphRunsOrg - 1];
				var g = run.LastGlyph;
				if ((g.Flags & GlyphFlags.NoAdvance) == 0)
				{
					run.Length -= g.Scale * run.SizePerUnit;
				}
			}

			float runX = x;
			float runMax = RightIndent;
			int tabStopIndex = tabStops != null ? 0 : -1;
			// tabRun is the index of the last tab with a non-leading alignment whose width is
			// still being adjusted by the runs after it.
			int tabRun = -1;
			int tabSeparator = 0;
			TabStopAlignment tabAlignment = TabStopAlignment.Leading;
			for (int i = 0; i < glyphRunsOrg; i++)
			{
				var run = runs[i];
				if (run.IsTab)
				{
					tabRun = -1;
					run.TabWithAlignment = false;
					run.TabStopLeader = TabStopLeader.None;
					run.Offset = runX;
					if (tabStopIndex >= 0)
					{
						// Skips stops that lie less than half of RightIndent past runX. If none is
						// left, tabStopIndex becomes -1 and the default grid is used for the rest
						// of the line.
						while (tabStops[tabStopIndex].Offset < runMax * 0.5f + runX)
						{
							tabStopIndex++;
							if (tabStopIndex == tabStops.Count)
							{
								tabStopIndex = -1;
								break;
							}
						}

						if (tabStopIndex >= 0)
						{
							var stop = tabStops[tabStopIndex];
							// The tab run stretches to the stop. Each stop is used at most once,
							// because the index moves past it.
							run.Length = stop.Offset - runX;
							runX = stop.Offset;
							run.TabStopLeader = stop.Leader;
							if (stop.Alignment != TabStopAlignment.Leading)
							{
								tabRun = i;
								run.TabWithAlignment = true;
								tabAlignment = stop.Alignment;
								tabSeparator = stop.Separator;
							}

							tabStopIndex++;
							if (tabStopIndex == tabStops.Count)
								tabStopIndex = -1;

							continue;
						}
					}

					// Default grid as in GetNextTabOffset. If GlyphScale does not exceed
					// RightIndent, the tab keeps its length and runX does not move.
					float rem = GlyphScale;
					if (rem > runMax)
					{
						rem = (float)(Math.Floor((runX + rem) / rem + 0.001f) * rem);
						run.Length = rem - runX;
						runX = rem;
					}

					continue;
				}

				if (tabRun < 0)
				{
					// common run
					run.Offset = runX;
					runX += run.Length;
				}
				else
				{
					// tabbed run
					run.Offset = runX;
					GlyphRun run2 = runs[tabRun];
					int runIndex = tabRun + 1;

					float runOffset = 0;
					// Trailing and Center keep the alignment active, so later runs keep pulling
					// text back. E.g. a tab from 100 to a trailing stop at 200 and a run 30 long:
					// the tab shrinks to 70, the run starts at 170 and ends at 200.
					switch (tabAlignment)
					{
						case TabStopAlignment.Trailing:
							runOffset = run.Length;
							break;
						case TabStopAlignment.Center:
							runOffset = run.Length / 2;
							break;
						case TabStopAlignment.Separator:
							// A Separator alignment ends once a run holds the separator code
							// point; the offset is mirrored when the run's direction differs from
							// the base.
							if (run.TryGetCodePointOffset(tabSeparator, out runOffset))
							{
								if (run.RightToLeft != baseRightToLeft)
									runOffset = run.Length - runOffset;

								tabRun = -1;
							}

							break;
					}

					if (runOffset > 0)
					{
						// The shift is limited to the tab's own length; when the tab reaches 0,
						// the alignment ends.
						if (run2.Length > runOffset)
						{
							run2.Length -= runOffset;
						}
						else
						{
							runOffset = run2.Length;
							tabRun = -1;
							run2.Length = 0;
						}

						// Shifts every run from just after the tab up to the current run left by
						// the same amount.
						while (runIndex <= i)
						{
							runs[runIndex].Offset -= runOffset;
							runIndex++;
						}
					}

					runX = run.Offset + run.Length;
				}
			}

			return runX;
		}

		/// <summary>
		/// Reorders runs[start..end) into visual order: each maximal stretch with BidiLevel above
		/// level is first processed at the next level, then reversed. E.g. levels 0,1,1,2,0 at
		/// level 0 give the order 0,2,1,1,0 by index.
		/// </summary>
		internal static void ReverseBidiRuns(List<GlyphRun> runs, int level, int start, int end)
		{
			int beginReverse = -1;
			level++;
			for (; start < end; start++)
			{
				GlyphRun run = runs[start];
				if (run.BidiLevel < level)
				{
					if (beginReverse >= 0)
					{
						ReverseBidiRuns(runs, level, beginReverse, start);
						int count = start - beginReverse;
						if (count > 1)
							runs.Reverse(beginReverse, count);
						beginReverse = -1;
					}
				}
				else
				{
					if (beginReverse < 0)
						beginReverse = start;
				}
			}

			if (beginReverse >= 0)
			{
				ReverseBidiRuns(runs, level, beginReverse, start);
				int count = start - beginReverse;
				if (count > 1)
					runs.Reverse(beginReverse, count);
			}
		}

		/// <summary>
		/// Sets run to a single glyph built by CreateHyphenGlyph at glyphIndex, using the format of
		/// that code point. The length is ScaledBaseSize times the glyph's advance.
		/// </summary>
		private void ConfigureTabRun(GlyphRun run, int glyphIndex)
		{
			TextFormat tf = formats[glyphIndex];
			GlyphInfo glyph = CreateHyphenGlyph(tf.TextFontTables, glyphIndex);
			run.FirstGlyph = glyph;
			run.LastGlyph = glyph;
			run.InlineObject = null;
			run.Format = tf;
			run.Length = tf.ScaledBaseSize * glyph.GlyphAdvance;
			run.CodePointCount = 1;
			run.GlyphCount = 1;
		}

		/// <summary>
		/// The glyph is mapped from SoftHyphenGlyph and flagged ConditionalHyphen. Its PrevGlyph
		/// and NextGlyph point into the chain around codePointIndex, but the neighbours' own links
		/// are not changed, so walking the chain does not reach it.
		/// </summary>
		internal GlyphInfo CreateHyphenGlyph(FontTables tables, int codePointIndex)
		{
			GlyphInfo info = glyphs[codePointIndex];
			ushort glyphIndex = tables.MapChar(SoftHyphenGlyph);
			int adv = tables.GetGlyphWidth(glyphIndex);
			GlyphInfo glyph = new GlyphInfo()
			{
				GlyphIndex = glyphIndex,
				BidiLevel = (byte)(baseRightToLeft ? 1 : 0),
				GlyphAdvance = adv,
				RunIndex = adv,
				Flags = GlyphFlags.ClusterStart | GlyphFlags.RunStart | GlyphFlags.BaseClass | 
					GlyphFlags.ConditionalHyphen,
				NextGlyph = info.NextGlyph,
				PrevGlyph = info,
				CodePointIndex = codePointIndex
			};

			if (isVertical)
				glyph.Flags |= GlyphFlags.Sideways;

			return glyph;
		}

		/// <summary>
		/// Moves lines in the block direction for the paragraph alignment. Nothing happens for
		/// Near, or before bidi is resolved.
		/// </summary>
		private void ApplyParagraphAlignment(bool applyAlignment)
		{
			List<TextLine> lines = this.lines;
			ParagraphAlignment pa = applyAlignment ? ParagraphAlign : ParagraphAlignment.Near;
			if (pa == ParagraphAlignment.Near || !IsBidiResolved)
				return;

			// deltaH is the free space left in boundsHeight after SpaceBefore, SpaceAfter and
			// Margin.
			float deltaH = boundsHeight - SpaceBefore - SpaceAfter - Margin;

			int lines2 = lines.Count;
			// Distributed acts as Center for a single line and as Justified otherwise, and does
			// nothing when the free space is below RightIndent.
			if (pa == ParagraphAlignment.Distributed)
			{
				if (deltaH < RightIndent)
					return;
				pa = lines2 < 2 ? ParagraphAlignment.Center : ParagraphAlignment.Justified;
			}

			if (pa == ParagraphAlignment.Justified)
			{
				if (deltaH < RightIndent || lines2 < 2)
					return;
				Kerning += deltaH;
				Margin += deltaH;
				for (int i = lines2 - 1; i > 0; i--)
				{
					lines[i].Position += deltaH;
					deltaH -= deltaH / i;
				}

				return;
			}

			// Center moves every line by half the free space; any other remaining alignment moves
			// them by all of it.
			if (pa == ParagraphAlignment.Center)
				deltaH /= 2;
			if (deltaH == 0)
				return;
			Tracking += deltaH;
			Kerning += deltaH;
			contentTop = SpaceBefore + deltaH;
			for (int i = 0; i < lines2; i++)
				lines[i].Position += deltaH;
		}

		/// <summary>
		/// Places each of the first count lines across the width by text alignment and direction.
		/// It justifies lines where needed, and records the text extents in contentLeft and
		/// contentWidth, and the extents including trailing whitespace in Spacing and Stretch.
		/// </summary>
		private void ApplyTextAlignment(int count, bool align, float width)
		{
			bool rtl = baseRightToLeft;
			// Ascent and Descent act here as the start and end padding; xr is their sum.
			float xr = Ascent + Descent;
			float widthEff = IsTruncated ? boundsWidth : width + xr;
			TextAlignment ta = align ? textAlignment : TextAlignment.Leading;
			float textLeft, textRight;
			// The starting extents come from the given width; with no width they collapse to a
			// point at the start edge.
			if (width > RightIndent)
			{
				switch (ta)
				{
					case TextAlignment.Leading:
					case TextAlignment.Justified:
						if (!rtl)
						{
							textLeft = Ascent;
							textRight = textLeft + width;
						}
						else
						{
							textRight = widthEff - Descent;
							textLeft = textRight - width;
						}
						break;

					case TextAlignment.Center:
					case TextAlignment.Distributed:
						textLeft = (widthEff - xr - width) / 2f + Ascent;
						textRight = textLeft + width;
						break;

					case TextAlignment.Trailing:
						if (!rtl)
						{
							textRight = widthEff - Descent;
							textLeft = textRight - width;
						}
						else
						{
							textLeft = Ascent;
							textRight = textLeft + width;
						}
						break;

					default:
						textLeft = 0;
						textRight = 0;
						break;
				}
			}
			else
			{
				if (!rtl)
					textRight = textLeft = Ascent;
				else
					textRight = textLeft = widthEff - Descent;
			}

			float xMinInk = textLeft;
			float xMaxInk = textRight;
			List<TextLine> lines = this.lines;
			for (int i = 0; i < count; i++)
			{
				TextLine line = lines[i];
				GlyphRun[] runs = line.GlyphRuns;

				if (runs != null)
				{
					float localOffset = 0;
					TextAlignment ta2 = ta;
					// Trimmed lines are not stretched: Distributed becomes Center and Justified
					// becomes Leading.
					if (line.IsTrimmed)
					{
						if (ta2 == TextAlignment.Distributed)
							ta2 = TextAlignment.Center;
						else if (ta2 == TextAlignment.Justified)
							ta2 = TextAlignment.Leading;
					}

					switch (ta2)
					{
						// JustifyLine stretches the line to the full width, and the remaining gap
						// is split evenly on both sides.
						case TextAlignment.Distributed:
							JustifyLine(line, widthEff - xr, line.LastLineInParagraph && UseKinsoku);
							localOffset = (widthEff - xr - line.Width) / 2;
							IsFontFallbackUsed = true;
							break;
						case TextAlignment.Justified:
							if (!line.LastLineInParagraph)
							{
								JustifyLine(line, widthEff - xr, false);
								IsFontFallbackUsed = true;
							}
							break;
						case TextAlignment.Center:
							localOffset = (widthEff - xr - line.Width) / 2;
							break;
						case TextAlignment.Trailing:
							localOffset = widthEff - xr - line.Width;
							break;
					}

					float lineRight, lineLeft, lineRight2, lineLeft2;
					// In right-to-left text, offsets are measured back from the right edge, and
					// each run's Offset is mirrored the same way.
					if (rtl)
					{
						localOffset = widthEff - Descent - localOffset;
						lineLeft = lineLeft2 = localOffset;
						lineRight = lineLeft - line.Width;
						lineRight2 = lineRight - line.TrailingWhitespaceLength;

						for (int k = 0; k < runs.Length; k++)
						{
							GlyphRun run = runs[k];
							run.Offset = localOffset - run.Offset;
						}
					}
					else
					{
						localOffset += Ascent;
						lineRight = lineRight2 = localOffset;
						lineLeft = lineRight + line.Width;
						lineLeft2 = lineLeft + line.TrailingWhitespaceLength;

						if (localOffset != 0)
						{
							for (int k = 0; k < runs.Length; k++)
								runs[k].Offset += localOffset;
						}
					}

					// In both branches lineRight holds the smaller x and lineLeft the larger, and
					// the 2 versions add the trailing whitespace.
					if (lineRight < textLeft)
						textLeft = lineRight;
					if (lineLeft > textRight)
						textRight = lineLeft;

					if (lineRight2 < xMinInk)
						xMinInk = lineRight2;
					if (lineLeft2 > xMaxInk)
						xMaxInk = lineLeft2;
				}
			}

			contentLeft = textLeft;
			contentWidth = textRight - textLeft;
			Spacing = xMinInk;
			Stretch = xMaxInk;
		}

		/// <summary>
		/// Places the block of lines across the frame for the paragraph alignment, using the
		/// extents left by ApplyTextAlignment. Untruncated layouts only move vertical right-to-left
		/// text past its own extent.
		/// </summary>
		private void ApplyFrameAlignment(bool applyAlignment)
		{
			FlowDirection fd = flowDirection;
			ParagraphAlignment rpa = applyAlignment ? ParagraphAlign : ParagraphAlignment.Near;
			List<TextLine> lines = this.lines;
			int numLines = lines.Count;

			float lineCorrection;
			float lineTarget;
			if (!IsTruncated)
			{
				if (fd == FlowDirection.VerticalRightToLeft)
				{
					float d = contentWidth + Ascent + Descent;
					contentLeft += d;
					Spacing += d;
					Stretch += d;

					for (int i = 0; i < numLines; i++)
						lines[i].Position += d;
				}

				return;
			}

			lineCorrection = 0;
			lineTarget = boundsWidth;
			// In vertical right-to-left flow, lineCorrection is the position of the right edge of
			// the content, measured from the frame's left side.
			if (fd == FlowDirection.VerticalRightToLeft)
			{
				bool absJust = false;

				switch (rpa)
				{
					case ParagraphAlignment.Near:
						lineCorrection = lineTarget;
						break;
					case ParagraphAlignment.Center:
						lineCorrection = (lineTarget + contentWidth + Ascent + Descent) / 2;
						break;
					case ParagraphAlignment.Far:
						lineCorrection = (contentWidth + Ascent + Descent);
						break;
					case ParagraphAlignment.Justified:
						lineCorrection = lineTarget - Ascent - Descent - contentWidth;
						// Justified needs at least RightIndent of free space and two lines;
						// otherwise the block goes to the Near position.
						if (lineCorrection < RightIndent || numLines < 2)
						{
							lineCorrection = lineTarget;
						}
						else
							absJust = true;
						break;
					case ParagraphAlignment.Distributed:
						lineCorrection = lineTarget - Ascent - Descent - contentWidth;
						if (lineCorrection < RightIndent)
						{
							lineCorrection = lineTarget;
						}
						else if (numLines < 2)
						{
							lineCorrection = (lineTarget + contentWidth + Ascent + Descent) / 2;
						}
						else
							absJust = true;
						break;
				}

				if (absJust)
				{
					contentLeft = Ascent;
					Stretch += lineCorrection;
					contentWidth += lineCorrection;

					for (int i = numLines - 1; i > 0; i--)
					{
						lines[i].Position += lineTarget - lineCorrection;
						lineCorrection -= lineCorrection / i;
					}

					lines[0].Position += lineTarget;
					return;
				}
				else
				{
					// The extents are rebuilt from the right edge; every line is then moved by
					// lineCorrection below.
					Stretch = lineCorrection - Descent;
					Spacing = contentLeft = Stretch - contentWidth;
				}
			}
			else
			{
				// For other flows, the free space is spread as in ApplyParagraphAlignment; Far
				// uses all of it and Center half.
				if (rpa == ParagraphAlignment.Near)
					return;

				lineCorrection = lineTarget - Ascent - Descent - contentWidth;

				if (rpa == ParagraphAlignment.Distributed)
				{
					if (lineCorrection < RightIndent)
						return;
					rpa = numLines < 2 ? ParagraphAlignment.Center : ParagraphAlignment.Justified;
				}

				if (rpa == ParagraphAlignment.Justified)
				{
					if (lineCorrection >= RightIndent && numLines > 1)
					{
						Stretch += lineCorrection;
						contentWidth += lineCorrection;

						for (int i = numLines - 1; i > 0; i--)
						{
							lines[i].Position += lineCorrection;
							lineCorrection -= lineCorrection / i;
						}
					}
					return;
				}
				else if (rpa == ParagraphAlignment.Center)
				{
					lineCorrection /= 2;
				}

				Spacing += lineCorrection;
				Stretch += lineCorrection;
				contentLeft = Ascent + lineCorrection;
			}

			// A correction of 0 leaves the lines where they are.
			if (lineCorrection == 0)
				return;

			for (int i = 0; i < numLines; ++i)
				lines[i].Position += lineCorrection;
		}
	}
}
