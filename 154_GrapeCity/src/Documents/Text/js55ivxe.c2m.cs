/*
 * Breaks a shaped glyph sequence into TextLine objects and, when a line overflows while trimming
 * is on, cuts its glyph runs back and may add an ellipsis. When object rectangles exist,
 * LayoutLines hands the work to a LineBreaker and copies its metrics. Otherwise it scans
 * code-point flags for break opportunities, measures each candidate segment with LayoutGlyphRange,
 * and keeps extending the line while it fits. Horizontal and vertical flows share this scan but
 * differ in which bounds set the limit, which way line positions advance, and which alignment
 * helpers run at the end. TrimLineEnd is called from the scan on overflow. When its collapse path
 * changes a glyph advance it sets IsFontFallbackUsed, and the next LayoutLines call uses that flag
 * to restore glyph adjustments first.
 */
using GrapeCity.Documents.OpenType;
using System;
using System.Collections.Generic;
using CpFlags = GrapeCity.Documents.Text.CodePointFlags;

namespace GrapeCity.Documents.Text;

public partial class TextLayout
{
	/// <summary>
	/// Returns false early when the space left is below RightIndent, and false when text remains
	/// that did not fit. Otherwise it returns ContentHeightFitsInBounds or
	/// ContentWidthFitsInBounds.
	/// </summary>
	bool LayoutLines()
	{
		var flags = codePointFlags;
		var glyphs = this.glyphs;
		var formats = this.formats;
		var codes = codePoints;
		var lineGlyphs = new List<GlyphRun>();
		var allLineGlyphs = new List<GlyphRun>();
		var flowDirection = this.flowDirection;
		int codePointCount = this.codePointCount;
		contentWidth = 0;
		Margin = 0;
		// Content and ink metrics are reset before layout; the VerticalRightToLeft tail derives
		// contentLeft and Spacing from Stretch, so Stretch must start from Ascent here.
		contentLeft = Spacing = Stretch = Ascent;
		contentTop = Tracking = Kerning = SpaceBefore;
		IsBreakingDisabled = false;
		float maxLineWidth = 0;
		lines.Clear();
		RemoveKashidas();

		// The collapse path in TrimLineEnd rewrites a glyph advance, so every glyph on the
		// NextGlyph chain from glyphs[0] gets its adjustments restored before being measured
		// again.
		if (IsFontFallbackUsed)
		{
			IsFontFallbackUsed = false;
			var g = glyphs[0];
			while (g != null)
			{
				g.RestoreAdjustments();
				g = g.NextGlyph;
			}
		}

		List<TabStop> tabStops = null;
		if (this.tabStops != null && this.tabStops.Count > 0)
		{
			// The field's list is copied so filtering and sorting never change the caller's tab
			// stops.
			tabStops = new List<TabStop>(this.tabStops);
			// drop tab stops outside the layout area, then sort the rest
			bool hasLimit = false;
			// The upper limit applies only in truncated layouts, taken from the height when
			// vertical and from the width otherwise, e.g. boundsWidth 200, Ascent 10, Descent 10,
			// RightIndent 0 gives a limit of 180, so a stop at 180 is dropped and one at 179 is
			// kept.
			float limit = 0;
			if (isVertical)
			{
				if (IsBidiResolved)
				{
					limit = boundsHeight - SpaceBefore - SpaceAfter + RightIndent;
					hasLimit = true;
				}
			}
			else
			{
				if (IsTruncated)
				{
					limit = boundsWidth - Ascent - Descent + RightIndent;
					hasLimit = true;
				}
			}

			int count = tabStops.Count;
			// The loop walks backwards so RemoveAt never shifts an index that has not been visited
			// yet; stops before RightIndent are dropped too.
			for (var i = count - 1; i >= 0; i--)
			{
				var offset = tabStops[i].Offset;
				if (offset < RightIndent || (hasLimit && offset >= limit))
				{
					tabStops.RemoveAt(i);
					count--;
				}
			}
			// Stops end up in ascending offset order, and an emptied list becomes null so later
			// code treats it like having no tab stops.
			if (count > 1)
			{
				tabStops.Sort((a, b) => a.Offset.CompareTo(b.Offset));
			}
			else if (count == 0)
			{
				tabStops = null;
			}
		}

		// thisParaStart is the code-point index where the next line begins; lastHyphenLine is the
		// index of the last line that ended at a soft hyphen, or -1.
		int thisParaStart = 0, lastHyphenLine = -1;
		float startY;
		float endY = 0;
		bool atParagraphStart = startsParagraph;
		bool charWrapping = false;
		bool wrapping = false;
		bool trimming = TrimGranularity != TrimmingGranularity.None;
		// forceTrim asks for an ellipsis on the text's last line; alignOffset > 0 is also what
		// makes TrimLineEnd create an ellipsis run.
		bool forceTrim = TrimGranularityFallback != TrimmingGranularity.None && alignOffset > 0;
		bool firstPass = IsFirstPass;
		bool resetStartPos = false;
		bool layout = true;

		// layout horizontally
		if (flowDirection == FlowDirection.HorizontalTopToBottom)
		{
			// With object rectangles the LineBreaker lays out everything; if it could not finish,
			// the text from breaker.CharIndex becomes one overflow line below, and resetStartPos
			// keeps the scan loop from running.
			if (objectRects != null)
			{
				var breaker = new LineBreaker(this, lineGlyphs, forceTrim);
				breaker.LayoutHorizontal(tabStops);
				startY = Math.Max(boundsHeight - SpaceAfter + RightIndent, breaker.CurrentY);
				contentLeft = breaker.ContentLeft;
				contentTop = breaker.ContentTop;
				contentWidth = breaker.ContentWidth;
				Margin = breaker.ContentHeight;
				Spacing = breaker.InkLeft;
				Stretch = breaker.InkRight;
				Tracking = breaker.InkTop;
				Kerning = breaker.InkBottom;
				if (breaker.IsComplete)
				{
					return ContentHeightFitsInBounds;
				}

				thisParaStart = breaker.CharIndex;
				atParagraphStart = breaker.StartsParagraph;
				IsBreakingDisabled = breaker.HasForcedBreak;
				lineGlyphs.Clear();
				resetStartPos = true;
				layout = false;
			}
			else
			{
				// Without a breaker, lines start at SpaceBefore and stop once a line's end passes
				// endY, which is infinite unless IsBidiResolved.
				startY = SpaceBefore;
				if (IsBidiResolved)
				{
					endY = boundsHeight - SpaceAfter;
				}
				else
				{
					endY = float.PositiveInfinity;
				}
			}

			// maxWidth stays unlimited unless wrapping or trimming applies in a truncated layout.
			var maxWidth = float.MaxValue;
			if ((trimming || WrapPolicy != WrapMode.NoWrap)
				&& IsTruncated)
			{
				maxWidth = boundsWidth - Ascent - Descent;
				// For example boundsWidth 100 with Ascent and Descent of 10 leaves 80; with
				// RightIndent 0 that stays 80, while a result below RightIndent makes the whole
				// layout fail.
				if (maxWidth < RightIndent)
				{
					return false;
				}

				maxWidth += RightIndent;
				charWrapping = WrapPolicy == WrapMode.CharWrap;
				wrapping = WrapPolicy != WrapMode.NoWrap;
			}

			// Each pass builds one TextLine starting at thisParaStart.
			while (thisParaStart < codePointCount && !resetStartPos)
			{
				float lineIndent = 0;
				bool justify = false;
				// A positive ClipWidth indents the first line of a paragraph, and only that line
				// can use justify; a negative ClipWidth indents every other line instead.
				if (atParagraphStart)
				{
					if (ClipWidth > 0)
					{
						// first line indent
						lineIndent = ClipWidth;
						justify = autoBreak;
					}
				}
				else
				{
					if (ClipWidth < 0)
					{
						// hanging indent
						lineIndent = -ClipWidth;
					}
				}

				float wsWidth;
				float trailingWSWidth = 0;
				int scanPoint = thisParaStart, thisScanPoint = thisParaStart;
				bool endsWithHyphen = false;
				// A soft-hyphen break is refused while the last hyphenated line lies within
				// OverflowIndex lines, e.g. lastHyphenLine 3, OverflowIndex 2 and lines.Count 5
				// gives 5−3 = 2, which counts as recent, but with Count 6 it no longer does.
				bool recentHyphen = lastHyphenLine >= 0 && !(lines.Count - lastHyphenLine > OverflowIndex);
				bool lineBreakFound = false, nextLineSep = false, nextKeepWithNext = false, foundBreak = false;
				bool forceAddEllip = false, ellipAdded = false;
				// Each pass adds one more segment to the candidate line; an accepted segment is
				// swapped into allLineGlyphs, so that list holds the last layout that fit.
				do
				{
					// thisCodePointIndex is the scan position, while glyphIndex marks the end of
					// the measured content, so trailing whitespace is left out of the measured
					// width.
					int thisCodePointIndex = thisScanPoint, glyphIndex = scanPoint;
					var softHyphen = false;
					while (true)
					{ /* scan for break opportunity */
						var thisGlyph = glyphs[thisCodePointIndex];
						// Jumping to the glyph's last code point and then one past it takes a
						// multi-code-point cluster in a single step.
						thisCodePointIndex = thisGlyph.LastCodePointIndex;
						var flag = flags[thisCodePointIndex];
						thisCodePointIndex++;
						// Non-whitespace moves the content end forward; without wrapping,
						// whitespace that is not HiddenWhitespace counts as content as well.
						// softHyphen records whether the content ends with U+00AD.
						if ((flag & (CpFlags.Whitespace | CpFlags.Tabulation)) == 0 || (!wrapping && (flag & CpFlags.HiddenWhitespace) == 0))
						{
							glyphIndex = thisCodePointIndex;
							if (SoftHyphenGlyph != 0)
							{
								softHyphen = codes[thisCodePointIndex - 1] == 0xad;
							}
						}
						nextLineSep = (flag & CpFlags.LineSeparator) != 0;
						nextKeepWithNext = (flag & CpFlags.KeepWithNext) != 0;
						flag = flag & (CpFlags.CanBreak | CpFlags.MustBreak);
						// The end of the text ends both the segment and the line; with forceTrim
						// an ellipsis is requested for this last line.
						if (thisCodePointIndex == codePointCount)
						{
							lineBreakFound = true;
							nextLineSep = false;
							nextKeepWithNext = false;
							if (!forceTrim)
							{
								// last was last cp
								break;
							}
							forceAddEllip = true;
							break;
						}

						// start a new line
						if (flag == CpFlags.MustBreak)
						{
							// A mandatory break ends the line; a form feed also sets
							// IsBreakingDisabled, which stops the line loop after this line and
							// sends the remaining text to the overflow line.
							lineBreakFound = true;
							var cv = codes[thisCodePointIndex - 1];
							// form feed
							if (cv != 0xc)
							{
								break;
							}
							IsBreakingDisabled = true;
							break;
						}

						if (wrapping)
						{
							// A break opportunity ends the segment unless it is a soft hyphen too
							// soon after the last hyphenated line; in that case the hyphen is
							// dropped and scanning goes on.
							if (flag == CpFlags.CanBreak)
							{
								if (softHyphen && recentHyphen)
								{
									softHyphen = false;
								}
								else
								{
									foundBreak = true;
									break;
								}
							}
							// In word wrap, once a break has been found, and on justified or
							// first-pass lines, the scan runs on to the next break opportunity.
							// Otherwise the segment ends at the next grapheme start that is not
							// whitespace, which lets an unbreakable run be cut between graphemes.
							if (!charWrapping)
							{
								if (foundBreak)
								{
									continue;
								}
								if (justify)
								{
									continue;
								}
								if (firstPass)
								{
									continue;
								}
							}

							// one pass:
							// - end scanning grapheme if it's a ws grapheme
							// - end scanning line if this grapheme starts a new one
							flag = flags[thisCodePointIndex];
							if ((flag & (CpFlags.Whitespace | CpFlags.Tabulation)) == 0
								&& (flag & CpFlags.GraphemeStart) != 0)
							{
								break;
							}
						}
					}

					// The whole line from thisParaStart to glyphIndex is laid out again on each
					// pass, and its width comes back as wsWidth.
					wsWidth = LayoutGlyphRange(lineGlyphs, tabStops, thisParaStart, glyphIndex, lineIndent, softHyphen);
					// When the forced ellipsis is asked for but nothing was laid out, a lone
					// ellipsis run stands in for the line.
					if (forceAddEllip && lineGlyphs.Count == 0 && glyphIndex < codePointCount)
					{
						GlyphRun run = CreateHorizontalRun(formats[glyphIndex]);
						if (run != null)
						{
							run.Offset = lineIndent;
							lineGlyphs.Add(run);
							ellipAdded = true;
						}
					}
					else if (wsWidth > maxWidth && thisScanPoint > thisParaStart | justify)
					{
						// line too long then back off
						lineBreakFound = false;
						// A segment that overflows is dropped when an earlier segment was already
						// accepted or the line is justified. The break leaves allLineGlyphs and
						// thisScanPoint at the last fit; a first segment that overflows is
						// otherwise kept.
						forceAddEllip = false;
						IsBreakingDisabled = false;
						break;
					}

					// The swap moves the accepted layout into allLineGlyphs and hands the older
					// list back for the next measurement.
					var tmp = lineGlyphs;
					lineGlyphs = allLineGlyphs;
					allLineGlyphs = tmp;

					endsWithHyphen = softHyphen;
					scanPoint = glyphIndex;
					thisScanPoint = thisCodePointIndex;
					trailingWSWidth = 0;
					if (!ellipAdded)
					{
						// An overflowing line is cut to maxWidth here; since wsWidth stays at or
						// above maxWidth, the do loop ends after this segment.
						if (trimming && wsWidth > maxWidth)
						{
							TrimLineEnd(allLineGlyphs, lineIndent, maxWidth, false);
							ellipAdded = true;
						}
						else if (forceAddEllip && TrimRunsToWidth(allLineGlyphs, lineIndent, maxWidth, false))
						{
							ellipAdded = true;
						}
						else
						{
							// The skipped trailing whitespace is added to the width, with tabs
							// advancing to the next tab stop, e.g. two spaces with advance 500 at
							// ScaledBaseSize 0.01 add 10.
							var glyph = glyphIndex < codePointCount ? glyphs[glyphIndex] : null;
							while (glyph != null && glyph.CodePointIndex < thisCodePointIndex)
							{
								if (glyph.IsTab)
								{
									trailingWSWidth += GetNextTabOffset(tabStops, wsWidth + trailingWSWidth);
								}
								else if ((glyph.Flags & GlyphFlags.NoAdvance) == 0)
								{
									var f = formats[glyph.CodePointIndex];
									trailingWSWidth += f.ScaledBaseSize * glyph.GlyphAdvance;
								}
								glyph = glyph.NextGlyph;
							}
							wsWidth += trailingWSWidth;
						}
					}

				} while (!lineBreakFound && wsWidth < maxWidth);

				// Hyphen lines are tracked only when OverflowIndex is positive, because otherwise
				// recentHyphen can never be true.
				if (endsWithHyphen && OverflowIndex > 0)
				{
					lastHyphenLine = lines.Count;
				}

				var textLine = new TextLine(this, glyphs[thisParaStart], allLineGlyphs, atParagraphStart, false, lineIndent)
				{
					TrailingWhitespaceLength = trailingWSWidth,
					IsTrimmed = ellipAdded
				};
				lines.Add(textLine);
				// The widest line feeds ApplyTextAlignment.
				maxLineWidth = Math.Max(maxLineWidth, textLine.Width);
				var lineHeight = textLine.Height;
				// The last line of the text gets no added spacing unless HasHyphenation is set.
				if (thisScanPoint == codePointCount && !HasHyphenation)
				{
					textLine.LastLineInParagraph = endsParagraph;
				}
				else
				{
					// MinHeight replaces the line advance outright. Otherwise ExtraLength is
					// scaled by baselineFactor−1 and MaxHeight2 sets a floor, e.g. Height 20,
					// ExtraLength 10, factor 1.5 gives 25, raised to 30 by MaxHeight2 30.
					if (MinHeight.HasValue)
					{
						lineHeight = MinHeight.Value;
					}
					else
					{
						lineHeight += (baselineFactor - 1) * textLine.ExtraLength;
						if (MaxHeight2.HasValue)
						{
							lineHeight = Math.Max(lineHeight, MaxHeight2.Value);
						}
					}
					atParagraphStart = false;
					// A hard break that is not a line separator ends the paragraph, adding
					// ClipHeight and starting the next line as a paragraph start; line separators
					// keep the paragraph going.
					if (lineBreakFound)
					{
						if (!nextLineSep)
						{
							// don't add paraSpacing to the last line
							if (thisScanPoint < codePointCount || endsParagraph)
							{
								lineHeight += ClipHeight;
								textLine.LastLineInParagraph = true;
								textLine.KeepWithNext = nextKeepWithNext;
							}
							atParagraphStart = true;
						}
					}
					// Spacing keeps only the part of the advance beyond the line's own Height.
					textLine.Spacing = lineHeight - textLine.Height;
				}
				thisParaStart = thisScanPoint;
				// The first line loses its LineGap unless KeepAllWords is set, and its baseline
				// and every run move up by the same amount so the glyphs stay aligned.
				if (lines.Count == 1 && !KeepAllWords)
				{
					// remove line gap on the first line
					var lg = textLine.LineGap;
					if (lg > 0)
					{
						textLine.LineGap = 0;
						textLine.Height -= lg;
						textLine.BaselineOffset -= lg;
						lineHeight -= lg;
						var runs = textLine.GlyphRuns;
						if (runs != null)
						{
							foreach (var run in runs)
							{
								run.BaselineOffset -= lg;
								run.OriginOffset -= lg;
							}
						}
					}
				}
				textLine.Position = startY;
				startY += lineHeight;
				// Lines are placed until the next position passes endY or a form feed turned
				// breaking off.
				if (startY > endY || IsBreakingDisabled)
				{
					break;
				}
			}

			int lineCount = lines.Count;
			// Margin becomes the height used from SpaceBefore, and Kerning the bottom edge.
			Margin = startY - SpaceBefore;
			Kerning = startY;
			// Text that did not fit goes into one unmeasured trailing line carrying
			// IsBreakingDisabled, and the result is marked as not fitting.
			if (thisParaStart < codePointCount)
			{
				var textLine = new TextLine(this, glyphs[thisParaStart], allLineGlyphs, atParagraphStart, IsBreakingDisabled, 0);
				lines.Add(textLine);
				textLine.LastLineInParagraph = endsParagraph;
				textLine.Height += RightIndent;
				textLine.Position = startY;
				Margin += textLine.Height;
				Kerning += textLine.Height;
				layout = false;
			}

			// Alignment runs only on the scanner path, since the breaker path has already placed
			// its lines.
			if (objectRects == null)
			{
				ApplyParagraphAlignment(layout);
				ApplyTextAlignment(lineCount, layout, maxLineWidth);
			}

			// Each inline object's rectangle comes from its run: X is the run offset and Y is the
			// line position plus the run's origin offset; right-to-left runs extend leftwards from
			// that X.
			var objs = inlineObjects;
			for (int i = 0; i < objs.Count; i++)
			{
				var obj = objs[i];
				var run = obj.GlyphRun;
				if (run != null)
				{
					var rect = new ObjectRect(run.Offset, run.TextLine.Position + run.OriginOffset, obj.Width, obj.Height);
					if (run.RightToLeft)
					{
						rect.X -= rect.Width;
					}

					obj.ObjectRect = rect;
				}
			}

			if (layout)
			{
				layout = ContentHeightFitsInBounds;
			}
		}
		else
		{
			if (objectRects != null)
			{
				var breaker = new LineBreaker(this, lineGlyphs, forceTrim);
				// VerticalRightToLeft uses negative positions that grow leftwards, so the smaller
				// of the bound and the breaker position is taken.
				if (flowDirection == FlowDirection.VerticalRightToLeft)
				{
					breaker.LayoutVerticalRightToLeft(tabStops);
					startY = Math.Min(-boundsWidth + Ascent - RightIndent, breaker.CurrentY);
				}
				else
				{
					breaker.LayoutVerticalLeftToRight(tabStops);
					startY = Math.Max(boundsWidth - Descent + RightIndent, breaker.CurrentY);
				}
				contentLeft = breaker.ContentLeft;
				contentTop = breaker.ContentTop;
				contentWidth = breaker.ContentWidth;
				Margin = breaker.ContentHeight;
				Spacing = breaker.InkLeft;
				Stretch = breaker.InkRight;
				Tracking = breaker.InkTop;
				Kerning = breaker.InkBottom;
				if (breaker.IsComplete)
				{
					return ContentWidthFitsInBounds;
				}

				thisParaStart = breaker.CharIndex;
				atParagraphStart = breaker.StartsParagraph;
				IsBreakingDisabled = breaker.HasForcedBreak;
				lineGlyphs.Clear();
				resetStartPos = true;
				layout = false;
			}
			else
			{
				// Right-to-left columns start at −Descent and stop at −boundsWidth + Ascent when
				// truncated; left-to-right columns run from Ascent towards boundsWidth − Descent.
				if (flowDirection == FlowDirection.VerticalRightToLeft)
				{
					startY = -Descent;
					if (IsTruncated)
					{
						endY = -boundsWidth + Ascent;
					}
					else
					{
						endY = float.NegativeInfinity;
					}
				}
				else
				{
					startY = Ascent;
					if (IsTruncated)
					{
						endY = boundsWidth - Descent;
					}
					else
					{
						endY = float.PositiveInfinity;
					}
				}
			}

			// In vertical flow the line length is limited by the height, and only when
			// IsBidiResolved.
			float maxHeight = float.MaxValue;
			if ((trimming || WrapPolicy != WrapMode.NoWrap)
				&& IsBidiResolved)
			{
				maxHeight = boundsHeight - SpaceBefore - SpaceAfter;
				if (maxHeight < RightIndent)
				{
					return false;
				}

				maxHeight += RightIndent;
				charWrapping = WrapPolicy == WrapMode.CharWrap;
				wrapping = WrapPolicy != WrapMode.NoWrap;
			}

			// This loop repeats the horizontal scan with maxHeight as the limit, vertical ellipsis
			// runs from CreateRun, and Width as the advance across columns.
			while (thisParaStart < codePointCount && !resetStartPos)
			{
				float lineIndent = 0, trailingWSWidth = 0;
				bool justify = false;
				if (atParagraphStart)
				{
					if (ClipWidth > 0)
					{
						// first line indent
						lineIndent = ClipWidth;
						justify = autoBreak;
					}
				}
				else
				{
					if (ClipWidth < 0)
					{
						// hanging indent
						lineIndent = -ClipWidth;
					}
				}

				float wsWidth;
				int scanPoint = thisParaStart, thisScanPoint = thisParaStart;
				bool foundBreak = false, lineBreakFound = false,
					endsWithHyphen = false, nextLineSep = false, nextKeepWithNext = false;
				bool forceAddEllip = false, ellipAdded = false;
				bool recentHyphen = lastHyphenLine >= 0 && !(lines.Count - lastHyphenLine > OverflowIndex);
				do
				{
					int thisCodePointIndex = thisScanPoint, glyphIndex = scanPoint;
					bool softHyphen = false;
					while (true)
					{ /* scan for break opportunity */
						var thisGlyph = glyphs[thisCodePointIndex];
						thisCodePointIndex = thisGlyph.LastCodePointIndex;
						var flag = flags[thisCodePointIndex];
						thisCodePointIndex++;
						if ((flag & (CpFlags.Whitespace | CpFlags.Tabulation)) == 0 || (!wrapping && (flag & CpFlags.HiddenWhitespace) == 0))
						{
							glyphIndex = thisCodePointIndex;
							if (SoftHyphenGlyph != 0)
							{
								softHyphen = codes[thisCodePointIndex - 1] == 0xad;
							}
						}
						nextLineSep = (flag & CpFlags.LineSeparator) != 0;
						nextKeepWithNext = (flag & CpFlags.KeepWithNext) != 0;
						flag = flag & (CpFlags.CanBreak | CpFlags.MustBreak);
						if (thisCodePointIndex == codePointCount)
						{
							lineBreakFound = true;
							nextLineSep = false;
							nextKeepWithNext = false;
							if (!forceTrim)
							{
								// last was last cp
								break;
							}
							forceAddEllip = true;
							break;
						}

						if (flag == CpFlags.MustBreak)
						{
							lineBreakFound = true;
							var cv = codes[thisCodePointIndex - 1];
							if (cv != '\f')
							{
								break;
							}
							IsBreakingDisabled = true;
							break;
						}

						if (wrapping)
						{
							if (flag == CpFlags.CanBreak)
							{
								if (softHyphen && recentHyphen)
								{
									softHyphen = false;
								}
								else
								{
									foundBreak = true;
									break;
								}
							}
							if (!charWrapping)
							{
								if (foundBreak)
								{
									continue;
								}
								if (justify)
								{
									continue;
								}
								if (firstPass)
								{
									continue;
								}
							}

							// one pass:
							// - end scanning grapheme if it's a ws grapheme
							// - end scanning line if this grapheme starts a new one
							flag = flags[thisCodePointIndex];
							if ((flag & (CpFlags.Whitespace | CpFlags.Tabulation)) == 0
								&& (flag & CpFlags.GraphemeStart) != 0)
							{
								break;
							}
						}
					}

					wsWidth = LayoutGlyphRange(lineGlyphs, tabStops, thisParaStart, glyphIndex, lineIndent, softHyphen);
					if (forceAddEllip && lineGlyphs.Count == 0 && glyphIndex < codePointCount)
					{
						GlyphRun run = CreateRun(formats[glyphIndex]);
						if (run != null)
						{
							run.Offset = lineIndent;
							lineGlyphs.Add(run);
							ellipAdded = true;
						}
					}
					else if (wsWidth > maxHeight && thisScanPoint > thisParaStart | justify)
					{
						// line too long then back off
						lineBreakFound = false;
						forceAddEllip = false;
						IsBreakingDisabled = false;
						break;
					}

					var tmp = lineGlyphs;
					lineGlyphs = allLineGlyphs;
					allLineGlyphs = tmp;
					endsWithHyphen = softHyphen;
					scanPoint = glyphIndex;
					thisScanPoint = thisCodePointIndex;
					trailingWSWidth = 0;
					if (!ellipAdded)
					{
						if (trimming && wsWidth > maxHeight)
						{
							TrimLineEnd(allLineGlyphs, lineIndent, maxHeight, true);
							ellipAdded = true;
						}
						else if (forceAddEllip && TrimRunsToWidth(allLineGlyphs, lineIndent, maxHeight, true))
						{
							ellipAdded = true;
						}
						else
						{
							var glyph = glyphIndex < codePointCount ? glyphs[glyphIndex] : null;
							while (glyph != null && glyph.CodePointIndex < thisCodePointIndex)
							{
								if (glyph.IsTab)
								{
									trailingWSWidth += GetNextTabOffset(tabStops, wsWidth + trailingWSWidth);
								}
								else if ((glyph.Flags & GlyphFlags.NoAdvance) == 0)
								{
									var gef = formats[glyph.CodePointIndex];
									trailingWSWidth += gef.ScaledBaseSize * glyph.GlyphAdvance;
								}
								glyph = glyph.NextGlyph;
							}
							wsWidth += trailingWSWidth;
						}
					}
				} while (!lineBreakFound && wsWidth < maxHeight);
				if (endsWithHyphen && OverflowIndex > 0)
				{
					lastHyphenLine = lines.Count;
				}

				var textLine = new TextLine(this, glyphs[thisParaStart], allLineGlyphs, atParagraphStart, false, lineIndent)
				{
					TrailingWhitespaceLength = trailingWSWidth,
					IsTrimmed = ellipAdded
				};

				lines.Add(textLine);
				// maxLineWidth tracks Height here, the extent along each vertical line.
				maxLineWidth = Math.Max(maxLineWidth, textLine.Height);
				var lineWidth = textLine.Width;
				if (thisScanPoint == codePointCount && !HasHyphenation)
				{
					textLine.LastLineInParagraph = endsParagraph;
				}
				else
				{
					if (MinHeight.HasValue)
					{
						lineWidth = MinHeight.Value;
					}
					else
					{
						lineWidth += (baselineFactor - 1) * textLine.ExtraLength;
						if (MaxHeight2.HasValue)
						{
							lineWidth = Math.Max(lineWidth, MaxHeight2.Value);
						}
					}
					atParagraphStart = false;
					if (lineBreakFound)
					{
						if (!nextLineSep)
						{
							// don't add paraSpacing to the last line
							if (thisScanPoint < codePointCount || endsParagraph)
							{
								lineWidth += ClipHeight;
								textLine.LastLineInParagraph = true;
								textLine.KeepWithNext = nextKeepWithNext;
							}
							atParagraphStart = true;
						}
					}
					textLine.Spacing = lineWidth - textLine.Width;
				}

				thisParaStart = thisScanPoint;
				if (lines.Count == 1 && !KeepAllWords)
				{
					// remove line gap on the first line
					var lg = textLine.LineGap;
					if (lg > 0)
					{
						textLine.LineGap = 0;
						// The line gap is removed from Width, but baselines and runs shift only in
						// left-to-right vertical flow.
						textLine.Width -= lg;
						lineWidth -= lg;
						if (flowDirection == FlowDirection.VerticalLeftToRight)
						{
							textLine.BaselineOffset -= lg;
							var runs = textLine.GlyphRuns;
							if (runs != null)
							{
								foreach (GlyphRun run in runs)
								{
									run.BaselineOffset -= lg;
									run.OriginOffset -= lg;
								}
							}
						}
					}
				}
				if (flowDirection == FlowDirection.VerticalRightToLeft)
				{
					// A right-to-left column's Position is its left edge, e.g. startY −5 and Width
					// 20 give −25; startY then moves left by the full advance.
					textLine.Position = startY - textLine.Width;
					startY -= lineWidth;
					if (startY < endY || IsBreakingDisabled)
					{
						break;
					}
				}
				else
				{
					textLine.Position = startY;
					startY += lineWidth;
					if (startY > endY || IsBreakingDisabled)
					{
						break;
					}
				}
			}

			int lineCount = lines.Count;
			if (flowDirection == FlowDirection.VerticalRightToLeft)
			{
				// For example Descent 5 and a final startY of −65 give contentWidth 60, and
				// contentLeft and Spacing become Stretch − 60.
				contentWidth = -Descent - startY;
				Spacing = contentLeft = Stretch - contentWidth;
			}
			else
			{
				contentWidth = startY - Ascent;
				Stretch = startY;
			}

			if (thisParaStart < codePointCount)
			{
				// The trailing overflow column is placed to the left of startY in right-to-left
				// flow, and otherwise extends Stretch.
				var textLine = new TextLine(this, glyphs[thisParaStart], allLineGlyphs, atParagraphStart, IsBreakingDisabled, 0);
				lines.Add(textLine);
				textLine.LastLineInParagraph = endsParagraph;
				textLine.Width += RightIndent;
				contentWidth += textLine.Width;
				if (flowDirection == FlowDirection.VerticalRightToLeft)
				{
					textLine.Position = startY - textLine.Width;
					Spacing = contentLeft = Stretch - contentWidth;
				}
				else
				{
					textLine.Position = startY;
					Stretch += textLine.Width;
				}
				layout = false;
			}

			if (objectRects == null)
			{
				ApplyFrameAlignment(layout);
				AlignLines(lineCount, layout, maxLineWidth);
			}

			// Axes are swapped for vertical lines: X comes from the line position and Y from the
			// run offset, and width and height swap for runs that are not Vertical.
			var objs = inlineObjects;
			var reverseRunX = IsVertical;
			for (int i = 0; i < objs.Count; i++)
			{
				var obj = objs[i];
				var run = obj.GlyphRun;
				if (run != null)
				{
					float w, h;
					if (run.Vertical)
					{
						w = obj.Width;
						h = obj.Height;
					}
					else
					{
						w = obj.Height;
						h = obj.Width;
					}

					var rect = new ObjectRect(run.TextLine.Position + run.OriginOffset, run.Offset, w, h);
					// Y moves up by the height when the run's right-to-left state differs from
					// IsVertical, and X moves left only when neither IsVertical nor the run is
					// vertical.
					if (run.RightToLeft ^ reverseRunX)
					{
						rect.Y -= h;
					}

					if (!reverseRunX && !run.Vertical)
					{
						rect.X -= w;
					}

					obj.ObjectRect = rect;
				}
			}

			if (layout)
			{
				layout = ContentWidthFitsInBounds;
			}
		}
		return layout;
	}

	/// <summary>
	/// Cuts one line's runs so they end before end, measured from start. Runs after a counted
	/// marker are kept as a tail; the rest is trimmed glyph by glyph back to a grapheme, or a word
	/// with Word granularity, before an optional ellipsis is placed and the tail follows it.
	/// </summary>
	void TrimLineEnd(List<GlyphRun> runs, float start, float end, bool vertical)
	{
		List<GlyphRun> tail = null;
		int remainingMarks = LineLimit;
		int markCode = MaxLineCount;
		int last = runs.Count - 1;
		// The tail search runs only when both LineLimit and MaxLineCount are positive; it looks
		// for the LineLimit-th code point equal to MaxLineCount, counting from the end of the
		// line.
		if (remainingMarks > 0 && markCode > 0)
		{
			var codes = codePoints;
			var prevIndex = -1;
			for (var i = last; i >= 0; i--)
			{
				var run = runs[i];
				var remaining = run.GlyphCount - 1;
				// Runs whose bidi parity differs from baseRightToLeft are walked from FirstGlyph
				// forwards, the others from LastGlyph backwards.
				if ((run.BidiLevel & 1) != 0 ^ baseRightToLeft)
				{
					var glyph = run.FirstGlyph;
					while (remaining >= 0)
					{
						remaining--;
						var cp = glyph.CodePointIndex;
						// prevIndex makes a code point drawn by several glyphs count only once.
						if (codes[cp] == markCode && cp != prevIndex)
						{
							prevIndex = cp;
							remainingMarks--;
							if (remainingMarks == 0)
							{
								// A marker inside an inline object or a tab run is not split;
								// breaking out sends the whole run to the tail below.
								if (run.InlineObject != null || run.IsTab)
								{
									break;
								}
								// The remaining glyphs of the marker's own code point are skipped
								// so the split falls after its whole cluster; if nothing is left,
								// the whole run goes to the tail.
								for (; remaining >= 0; remaining--)
								{
									glyph = glyph.NextGlyph;
									if (glyph.CodePointIndex != cp)
									{
										break;
									}
								}
								if (remaining < 0)
								{
									break;
								}
								// The run piece from SplitLeadingRun starts the tail, followed by
								// every run after i, and those runs are taken out of the line.
								tail = new List<GlyphRun>(last - i + 1) { SplitLeadingRun(run, glyph, remaining + 1) };
								if (i >= last)
								{
									break;
								}
								for (var k = i + 1; k <= last; k++)
								{
									tail.Add(runs[k]);
								}
								runs.RemoveRange(i + 1, last - i);
								last = i;
								break;
							}
						}
						glyph = glyph.NextGlyph;
					}
				}
				else
				{
					var glyph = run.LastGlyph;
					while (remaining >= 0)
					{
						remaining--;
						var cp = glyph.CodePointIndex;
						if (codes[cp] == markCode && cp != prevIndex)
						{
							prevIndex = cp;
							remainingMarks--;
							if (remainingMarks == 0)
							{
								if (run.InlineObject != null || run.IsTab)
								{
									break;
								}
								for (; remaining >= 0; remaining--)
								{
									glyph = glyph.PrevGlyph;
									if (glyph.CodePointIndex != cp)
									{
										break;
									}
								}
								if (remaining < 0)
								{
									break;
								}
								tail = new List<GlyphRun>(last - i + 1) { SplitTrailingRun(run, glyph, remaining + 1) };
								if (i >= last)
								{
									break;
								}
								for (var k = i + 1; k <= last; k++)
								{
									tail.Add(runs[k]);
								}
								runs.RemoveRange(i + 1, last - i);
								last = i;
								break;
							}
						}
						glyph = glyph.PrevGlyph;
					}
				}
				// Without a split, runs i through last make up the tail. Tail offsets are rebased
				// from 0 and end shrinks by the tail's length, e.g. lengths 10 and 15 with end 100
				// give offsets 0 and 10 and end 75.
				if (remainingMarks == 0)
				{
					if (tail == null)
					{
						tail = new List<GlyphRun>(last - i + 1);
						for (var k = i; k <= last; k++)
						{
							tail.Add(runs[k]);
						}
						runs.RemoveRange(i, last - i + 1);
						last = i - 1;
					}
					float offset = 0;
					for (var k = 0; k < tail.Count; k++)
					{
						var tailRun = tail[k];
						tailRun.Offset = offset;
						end -= tailRun.Length;
						offset += tailRun.Length;
					}
					break;
				}
			}
		}

		GlyphRun formatRun = null;
		var index = -1;
		// The search finds the last visible run that starts before end, where visible means an
		// inline object or a non-zero advance excluding whitespace. A visible text run that
		// crosses end becomes the ellipsis format.
		for (var i = last; i >= 0; i--)
		{
			var run = runs[i];
			if (run.Length > 0 && !run.IsTab)
			{
				var visible = false;
				if (run.InlineObject != null)
				{
					visible = true;
				}
				else
				{
					var advance = run.GetAdvanceExcludingWhitespace();
					if (advance > 0)
					{
						visible = true;
						if (run.SizePerUnit * advance + run.Offset > end)
						{
							formatRun = run;
						}
					}
				}
				if (visible && run.Offset < end)
				{
					index = i;
					break;
				}
			}
		}

		var available = end - start;
		// When no visible run fits, the line is cleared unless a tail exists.
		if (index < 0)
		{
			if (tail == null)
			{
				runs.Clear();
				return;
			}
			if (available <= 0)
			{
				runs.Clear();
			}
			else if (last >= 0)
			{
				// The remaining runs collapse into the first run, reduced to a single glyph whose
				// advance fills the available room, e.g. 40 at ScaledBaseSize 0.5 gives 80.
				// IsFontFallbackUsed then makes the next layout restore that glyph.
				if (last > 0)
				{
					runs.RemoveRange(1, last);
				}
				var first = runs[0];
				first.Offset = start;
				first.Length = available;
				first.GlyphCount = 1;
				var firstGlyph = first.FirstGlyph;
				first.LastGlyph = firstGlyph;
				first.CodePointCount = firstGlyph.LastCodePointIndex - firstGlyph.CodePointIndex + 1;
				firstGlyph.GlyphAdvance = (int)(available / first.Format.ScaledBaseSize);
				IsFontFallbackUsed = true;
				for (var k = 0; k < tail.Count; k++)
				{
					tail[k].Offset += end;
				}
			}
			runs.AddRange(tail);
			return;
		}

		// When no run crossed end, the ellipsis takes the format of the nearest earlier run with
		// visible advance, or else of the run that was found.
		if (formatRun == null)
		{
			for (var k = index - 1; k >= 0; k--)
			{
				if (runs[k].GetAdvanceExcludingWhitespace() > 0)
				{
					formatRun = runs[k];
					break;
				}
			}
			if (formatRun == null)
			{
				formatRun = runs[index];
			}
		}

		GlyphRun ellipsis = null;
		// An ellipsis run exists only when alignOffset is positive; vertical lines use CreateRun.
		if (alignOffset > 0)
		{
			ellipsis = !vertical ? CreateHorizontalRun(formatRun.Format) : CreateRun(formatRun.Format);
		}
		float ellipsisLength = 0;
		if (ellipsis != null)
		{
			ellipsisLength = ellipsis.Length;
			// When the ellipsis alone does not fit in the room, the line becomes just the ellipsis
			// followed by the tail.
			if (ellipsisLength >= available)
			{
				runs.Clear();
				runs.Add(ellipsis);
				ellipsis.Offset = start;
				start += ellipsisLength;
				if (tail != null)
				{
					for (var k = 0; k < tail.Count; k++)
					{
						tail[k].Offset += start;
					}
					runs.AddRange(tail);
				}
				return;
			}
		}

		// Runs starting where the ellipsis would no longer fit are dropped, e.g. with end 100 and
		// an ellipsis of 12 a run at 90 goes and one at 85 stays; index is then left on the last
		// run kept.
		while (index >= 0 && runs[index].Offset + ellipsisLength >= end)
		{
			index--;
		}
		index++;
		if (index < runs.Count)
		{
			runs.RemoveRange(index, runs.Count - index);
		}
		index--;

		var flags = codePointFlags;
		// lineEnd starts at the ellipsis length, so adding a kept run's end gives the position
		// just past the ellipsis.
		var lineEnd = ellipsisLength;
		var byWord = TrimGranularity == TrimmingGranularity.Word;
		while (true)
		{
			// With no run left, the ellipsis sits at start.
			if (index < 0)
			{
				lineEnd += start;
				if (ellipsis != null)
				{
					ellipsis.Offset = start;
				}
				break;
			}
			var run = runs[index];
			if (!run.IsTab)
			{
				var room = end - run.Offset - ellipsisLength;
				// An inline object is kept only when it fits whole; otherwise the loop removes it
				// and tries the run before it.
				if (run.InlineObject != null)
				{
					if (run.Length <= room)
					{
						lineEnd += run.Offset + run.Length;
						if (ellipsis != null)
						{
							ellipsis.Offset = lineEnd - ellipsisLength;
						}
						break;
					}
				}
				else
				{
					var unit = run.SizePerUnit;
					var reversed = (run.BidiLevel & 1) != 0 ^ baseRightToLeft;
					// Glyphs are taken off the end until the run fits the room, e.g. unit 0.01 and
					// advances 500, 600, 700 total 18, and with room 12 dropping the 700 leaves
					// 11.
					if (!reversed)
					{
						var advance = 0;
						var glyph = run.FirstGlyph;
						var j = run.GlyphCount - 1;
						for (; j >= 0; j--)
						{
							advance += glyph.GlyphAdvance;
							glyph = glyph.NextGlyph;
						}
						glyph = run.LastGlyph;
						j = run.GlyphCount - 1;
						for (; j >= 0 && unit * advance > room; j--)
						{
							advance -= glyph.GlyphAdvance;
							glyph = glyph.PrevGlyph;
						}
						if (advance != 0)
						{
							// nextGlyph is the first glyph dropped; more glyphs are dropped until
							// it starts both a cluster and a grapheme, and with Word granularity
							// until it also starts a word or is whitespace.
							var nextGlyph = glyph.NextGlyph;
							if (nextGlyph != null)
							{
								for (; j >= 0 && (!nextGlyph.ClusterStart || (flags[nextGlyph.CodePointIndex] & CpFlags.GraphemeStart) == 0); j--)
								{
									nextGlyph = glyph;
									advance -= glyph.GlyphAdvance;
									glyph = glyph.PrevGlyph;
								}
								if (byWord)
								{
									for (; j >= 0 && (flags[nextGlyph.CodePointIndex] & (CpFlags.WordStart | CpFlags.Whitespace | CpFlags.Tabulation)) == 0; j--)
									{
										nextGlyph = glyph;
										advance -= glyph.GlyphAdvance;
										glyph = glyph.PrevGlyph;
									}
								}
							}
							// Trailing whitespace is dropped too, so the ellipsis follows the last
							// visible glyph.
							for (; j >= 0 && (flags[glyph.CodePointIndex] & CpFlags.Whitespace) != 0; j--)
							{
								advance -= glyph.GlyphAdvance;
								glyph = glyph.PrevGlyph;
							}
							// The run's glyph count, last glyph, code point count and length are
							// rewritten to the part that was kept, and the ellipsis is placed
							// right after it.
							if (advance != 0)
							{
								run.GlyphCount = j + 1;
								run.LastGlyph = glyph;
								run.CodePointCount = glyph.LastCodePointIndex - run.CodePointIndex + 1;
								run.Length = unit * advance;
								lineEnd += run.Offset + run.Length;
								if (ellipsis != null)
								{
									ellipsis.Offset = lineEnd - ellipsisLength;
								}
								break;
							}
						}
					}
					else
					{
						// Reversed runs are cut from FirstGlyph forwards, and the new first glyph
						// must be non-whitespace, a cluster start and a grapheme start, or with
						// Word granularity a word start.
						var advance = 0;
						var glyph = run.FirstGlyph;
						var j = run.GlyphCount - 1;
						for (; j >= 0; j--)
						{
							advance += glyph.GlyphAdvance;
							glyph = glyph.NextGlyph;
						}
						glyph = run.FirstGlyph;
						j = run.GlyphCount - 1;
						for (; j >= 0 && unit * advance > room; j--)
						{
							advance -= glyph.GlyphAdvance;
							glyph = glyph.NextGlyph;
						}
						for (; j >= 0 && ((flags[glyph.CodePointIndex] & CpFlags.Whitespace) != 0 || !glyph.ClusterStart || (flags[glyph.CodePointIndex] & CpFlags.GraphemeStart) == 0); j--)
						{
							advance -= glyph.GlyphAdvance;
							glyph = glyph.NextGlyph;
						}
						if (byWord)
						{
							for (; j >= 0 && (flags[glyph.CodePointIndex] & CpFlags.WordStart) == 0; glyph = glyph.NextGlyph, j--)
							{
								advance -= glyph.GlyphAdvance;
							}
						}
						if (advance != 0)
						{
							run.GlyphCount = j + 1;
							run.FirstGlyph = glyph;
							run.CodePointCount = run.LastGlyph.LastCodePointIndex - glyph.CodePointIndex + 1;
							run.Length = unit * advance;
							lineEnd += run.Offset + run.Length;
							if (ellipsis != null)
							{
								ellipsis.Offset = lineEnd - ellipsisLength;
							}
							break;
						}
					}
				}
			}
			// A run left with no advance is removed, and the run before it is tried next.
			runs.RemoveAt(index);
			index--;
		}

		if (ellipsis != null)
		{
			runs.Add(ellipsis);
		}
		// The tail is moved to follow the trimmed content and its ellipsis.
		if (tail != null)
		{
			for (var k = 0; k < tail.Count; k++)
			{
				tail[k].Offset += lineEnd;
			}
			runs.AddRange(tail);
		}
	}
}
