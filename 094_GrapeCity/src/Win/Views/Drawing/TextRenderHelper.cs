/*
 * Measures, line-breaks, hit-tests and draws text on a GDI device context, through Uniscribe when
 * Script.IsSupported and OSInfo allow it, and otherwise through GDI tabbed extents, TextRenderer
 * or TextFlyer. Most public methods select the caller's font into the shared Graphics.Default
 * device context, work there and then reselect the previous font, so the context is left as it was
 * found. Line breaking yields TextLineInfo records of start, length and width; a trailing newline
 * is stripped before measuring and added back to the length of the line that ends at it.
 * MeasureStringSingleLine and XToCharPosition handle long strings in chunks cut back to the last
 * CharStop, so no character is split between chunks. DrawEllipsis builds on Measure,
 * MeasureStringSingleLine and FindCaretStop to shorten a label before drawing it with
 * DrawStringSingleLine.
 */
namespace GrapeCity.Win.Views.Drawing
{
	using System;
	using System.Drawing;

	internal static class TextRenderHelper
	{
		private const char Tab = '\t';
		/// <summary>
		/// Character-count limits for a single Uniscribe call; longer text or runs are split into
		/// pieces of at most UniscribeMeasureAPILimit characters by UniscribeMeasure,
		/// XToCharPosition and MeasureStringSingleLine.
		/// </summary>
		internal const int UniscribeDrawAPILimit = 5120;
		internal const int UniscribeMeasureAPILimit = 40960;

		/// <summary>
		/// Static and shared by every caller: when true, the Uniscribe branches of both
		/// DrawStringSingleLine overloads and of DrawDisplayHAlign add TextAnalyseFlags.Metafile to
		/// their analysis flags.
		/// </summary>
		internal static bool PrintMetafile;

		/// <summary>
		/// Breaks text into lines no wider than maxWidth using the font in safeFontHandle, which is
		/// selected into the shared default context for both measuring paths. The Uniscribe path
		/// rounds tabs up to multiples of tabSizeInPixel; the GDI path passes that value as the
		/// only entry of its tab-stop array.
		/// </summary>
		public static TextLineInfo[] Measure(string text, SafeFontHandle safeFontHandle,
			int maxWidth, int tabSizeInPixel, WrapPolicy wrapPolicy)
		{
			var g = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default;
			var hfont = g.DeviceContext.SelectObject(safeFontHandle.Handle);
			TextLineInfo[] result = null;
			var osInfo = GrapeCity.Framework.Spread.InputMan.CellType.OSInfo.Current;
			// Uniscribe measuring needs both the script library and OSInfo.IsAvailable; otherwise
			// the GDI overload runs. The paths differ on empty text: UniscribeMeasure returns no
			// lines, while the GDI path returns one zero-length line.
			if (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Script.IsSupported && osInfo.IsAvailable)
			{
				result = UniscribeMeasure(g.DeviceContext, text, tabSizeInPixel, maxWidth, wrapPolicy);
			}
			else
			{
				result = Measure(g.DeviceContext, text,
					new int[] { tabSizeInPixel },
					maxWidth, wrapPolicy);
			}
			// Reselecting the previous font leaves the shared default context as it was before the
			// call.
			g.DeviceContext.SelectObject(hfont);
			return result;
		}

		/// <summary>
		/// GDI line breaker. For each line starting at iStr it finds the largest character count
		/// whose tabbed extent fits maxWidth, then moves the break back to a space or full-width
		/// character (wrapPolicy 0) or to num1 from PickUpCharacter, and records
		/// TextLineInfo(start, length, width).
		/// </summary>
		public static TextLineInfo[] Measure(
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext deviceContext,
			string text, int[] tabSpacing, int maxWidth, WrapPolicy wrapPolicy)
		{
			var textLineInformationList = new System.Collections.Generic.List<TextLineInfo>();

			int iStr = 0;
			int nEndPos = text.Length;
			bool newLine = false;
			int nFit;
			int nChars1, nChars2;
			int split;

			// nFit is the first guess at how many characters fit: maxWidth divided by the width of
			// "i", a narrow glyph, so it tends to overshoot and is searched downward. Example:
			// maxWidth 100 and "i" 4 pixels wide give 25. The & 0xFFFF keeps only the low 16 bits
			// of a width, as every extent comparison below does; a zero width leaves the guess at
			// 1.
			var sizeOfI = deviceContext.TextExtent("i");
			nFit = 1;
			if (sizeOfI.Width > 0)
			{
				nFit = maxWidth / (sizeOfI.Width & 0xFFFF);
			}

			//改行コードが末尾にあったら、改行コードの存在と、それを避けたサイズを使用。
			if (nEndPos >= GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength)
				if (GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.StartsWith(text.Substring(nEndPos - GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength), GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLine))
				{
					// A trailing newline is cut off before measuring so it never widens a line;
					// newLine remembers it so the last line's length can include it again.
					newLine = true;
					nEndPos -= GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.NewLineLength;
				}

			// Text that is empty, or only a newline, skips the loop and gets a single line at 0 of
			// length 2 or 0 and width 0.
			if (iStr < nEndPos)
			{
				while (iStr < nEndPos)
				{
					// nFit only ever shrinks, when capped to the characters left; every line
					// starts its search from it.
					if (nFit > (nEndPos - iStr))
					{
						nFit = nEndPos - iStr;
					}

					// nChars1 is the candidate character count for this line, refined by the steps
					// below.
					nChars1 = nFit;

					// 文字列のチェック
					int extentWidth;
					// If the guess is too wide and longer than one character, the steps below
					// narrow it; otherwise the else branch grows it one character at a time.
					if ((extentWidth = TabbedTextExtent(deviceContext, text.Substring(iStr, nChars1), tabSpacing).Width & 0xFFFF) > maxWidth && nChars1 > 1)
					{
						// Halve nChars2 until its prefix fits while nChars1 keeps the last count
						// that was still too wide, so the answer lies between them. Example: 40
						// too wide, 20 too wide, 10 fits gives nChars1 20 and nChars2 10.
						nChars2 = nChars1 / 2;
						while (maxWidth < (TabbedTextExtent(deviceContext, text.Substring(iStr, nChars2), tabSpacing).Width & 0xFFFF))
						{
							nChars1 = nChars2; nChars2 /= 2;
						}

						// Probe upward from nChars2 toward nChars1 by ever smaller fractions:
						// nChars1 - nChars1/4, then nChars1 - nChars1/8, and so on, until a probe
						// no longer fits strictly inside maxWidth. Continuing the example, probes
						// are 15, then 18, and so on.
						split = 2;
						while (maxWidth > (TabbedTextExtent(deviceContext, text.Substring(iStr, nChars2), tabSpacing).Width & 0xFFFF))
						{
							split *= 2;
							nChars2 = nChars1 - nChars1 / split;
						}
						// Step back from the failed probe by one step of the current fraction.
						// Example: probe 18 failing at split 8 gives 18 - 20/8 = 16. If the probe
						// reached nChars1 and split exceeds nChars1, the fraction is zero
						// characters, so one character is taken off instead.
						if (nChars1 != nChars2)
						{
							nChars1 = nChars2 - nChars1 / split;
						}
						else if (split > nChars1)
						{
							nChars1--;
						}
						// The estimate is now refined linearly: if it fits, extend one character
						// at a time until the extent exceeds maxWidth or the second-to-last
						// character is reached; otherwise the else branch shrinks it one character
						// at a time.
						if (maxWidth > (extentWidth = TabbedTextExtent(deviceContext, text.Substring(iStr, nChars1), tabSpacing).Width & 0xFFFF))
						{
							nChars2 = nChars1;
							if (iStr + nChars1 < nEndPos)
							{
								// nChars2 is set equal to nChars1 only when the loop stops at the
								// text end, so the check after the loop removes the overflowing
								// character in every other case and keeps the full count in that
								// one.
								while (true)
								{
									if (iStr + nChars1 < nEndPos - 1)
									{
										nChars1++;
									}
									else
									{
										nChars2 = nChars1;
										break;
									}
									extentWidth = TabbedTextExtent(deviceContext, text.Substring(iStr, nChars1), tabSpacing).Width & 0xFFFF;
									if (maxWidth < extentWidth)
									{
										break;
									}
								}
							}
							if (nChars2 != nChars1)
							{
								nChars1--;
							}
						}
						else
						{
							// Shrink until the prefix fits or one character is left; a single
							// character wider than maxWidth still gets a line of its own.
							while ((extentWidth = TabbedTextExtent(deviceContext, text.Substring(iStr, nChars1), tabSpacing).Width & 0xFFFF) > maxWidth && nChars1 > 1)
							{
								nChars1--;
							}
						}
					}
					else
					{
						// The guess fits: grow while the prefix fits and the end is not reached;
						// the decrement after the loop undoes the last increment.
						nChars1++;
						while (iStr + nChars1 < nEndPos && maxWidth >= (extentWidth = TabbedTextExtent(deviceContext, text.Substring(iStr, nChars1), tabSpacing).Width & 0xFFFF))
						{
							nChars1++;
						}
						nChars1--;
					}

					char[] spaceChars = new char[] { ' ', '\t' };
					// At least one character per line, so the loop always advances even when one
					// character is wider than maxWidth.
					if (nChars1 <= 0)
					{
						nChars1++;
					}
					// Only a line ending before the text end needs a break position; the last line
					// keeps its measured count.
					if ((iStr + nChars1) < nEndPos)
					{
						if ((iStr + nChars1 + 1) < nEndPos)
						{
							// A space or tab right after the fitted part is pulled onto this line
							// instead of starting the next one, and the width is then reported as
							// maxWidth; this is skipped when that blank is the final character.
							if (text[iStr + nChars1].ToString().IndexOfAny(spaceChars) != -1)
							{
								nChars1++;
								extentWidth = maxWidth;
							}
						}
						int nChars;
						// wrapPolicy 0 looks for a break after the last space or full-width
						// character in the text from position 0 up to the fitted end, so the hit
						// can lie on an earlier line; any other policy keeps the fitted count.
						if ((int)wrapPolicy == 0)
						{
							nChars = GetSpacePosition(text.Substring(0, iStr + nChars1));
						}
						else
						{
							nChars = -1;
						}
						// A result below iStr means no break character on this line. The break
						// then stays at the fitted end, moved back to num1 from PickUpCharacter
						// when num1 lies strictly inside the line.
						if (nChars < iStr)
						{
							nChars = iStr + nChars1;
							int num1, num2;
							GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.PickUpCharacter(text,
								nChars, out num1, out num2);
							if (num1 > iStr && num1 < nChars)
							{
								nChars = num1;
							}
						}
						else if (nChars < text.Length)
						{
							// Otherwise break just after the found character so it stays on this
							// line. Example: a line starting at 0, fitted to 4, with a break
							// character at index 2, gives nChars 3 and a 3-character line.
							nChars++;
						}
						// Re-measure only when the break moved, so extentWidth always matches the
						// recorded length.
						if ((nChars - iStr) != nChars1)
						{
							nChars1 = nChars - iStr;
							extentWidth = TabbedTextExtent(deviceContext, text.Substring(iStr, nChars1), tabSpacing).Width & 0xFFFF;
						}
					}

					//改行文字列末尾で行に格納
					if ((iStr + nChars1) < nEndPos)
					{
						// Lines before the text end are recorded as they are.
						textLineInformationList.Add(new TextLineInfo(iStr, nChars1, extentWidth));
					}
					else
					{
						// At the end, a count that ran past nEndPos is cut by one, and the
						// stripped newline is added back as 2 characters.
						if (iStr + nChars1 > nEndPos)
						{
							nChars1--;
						}
						if (newLine)
						{
							nChars1 += 2;
						}
						textLineInformationList.Add(new TextLineInfo(iStr, nChars1, extentWidth));
					}

					// The next line starts right after this one; the added newline on the last
					// line pushes iStr past nEndPos and ends the loop.
					iStr += nChars1;
				}
			}
			else
			{
				textLineInformationList.Add(new TextLineInfo(0, (newLine ? 2 : 0), 0));
			}
			return textLineInformationList.ToArray();
		}

		/// <summary>
		/// Wraps the context's tabbed extent call and returns only the size; callers mask its width
		/// to 16 bits.
		/// </summary>
		private static Size TabbedTextExtent(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext dc, string text, int[] tabSpacing)
		{
			Size result = Size.Empty;
			dc.TabbedTextExtent(text, tabSpacing, out result);
			return result;
		}

		/// <summary>
		/// Returns the index of the last break candidate in text: the last character from
		/// TextFlyer.SpaceChars, or a later full-width character if one follows it, or -1 when
		/// there is neither. Example: last space at 3 and full-width characters at 5 and 7 give 7,
		/// because the scan runs from the end.
		/// </summary>
		private static int GetSpacePosition(string text)
		{
			int num = text.LastIndexOfAny(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.SpaceChars);
			for (int i = text.Length - 1; i > num; i--)
			{
				if (GrapeCity.Framework.Spread.InputMan.CellType.CharHelper.IsFullWidth(text[i]))
				{
					num = i;
					break;
				}
			}
			return num;
		}

		/// <summary>
		/// Uniscribe line breaker. The text minus a trailing newline is itemized into runs; tab
		/// runs jump to the next tab stop, and other runs are shaped and either appended to the
		/// current line or split with FitLine over their per-character logical widths. A line is
		/// recorded whenever it overflows, and the newline length is added to whichever line ends
		/// exactly at the stripped newline.
		/// </summary>
		public static TextLineInfo[] UniscribeMeasure(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext deviceContext,
			string text, int tabSizeInPixel, int maxWidth, WrapPolicy wrapPolicy)
		{
			// Empty text gives no lines; text that is only a newline gives one zero-width line
			// holding it.
			if (string.IsNullOrEmpty(text))
			{
				return new TextLineInfo[0];
			}

			if (text == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.NewLine)
				return new TextLineInfo[] { new TextLineInfo(0, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.NewLineLength, 0) };

			bool newLine = false;

			int begin = 0;
			int end = text.Length;

			// The newline is removed from the itemized range only; begin and end bound what
			// Itemize sees.
			if (text.EndsWith(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.NewLine))
			{
				newLine = true;
				end -= GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.NewLineLength;
			}

			var textLines = new System.Collections.Generic.List<TextLineInfo>();

			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Item[] items;
			// Itemize fills items with itemCount + 1 entries, so items[i + 1].CharacterPosition
			// gives the end of run i even for the last run.
			int itemCount = Itemize(text, begin, end, out items);

			// documentPosition is where the current line starts; sizeInCurrentLine and
			// lengthInCurrentLine are the width and character count gathered on it so far.
			int documentPosition = begin;
			int sizeInCurrentLine = 0;
			int lengthInCurrentLine = 0;
			const string TabString = "\t";

			for (int i = 0; i < itemCount; i++)
			{
				string runString = text.Substring(
					items[i].CharacterPosition,
					items[i + 1].CharacterPosition - items[i].CharacterPosition);

				if (runString == TabString)
				{
					lengthInCurrentLine++;
					// A tab moves to the next multiple of tabSizeInPixel, which has to be greater
					// than 0 here. Example: size 32 with 40 pixels used gives (40 / 32 + 1) * 32 =
					// 64.
					sizeInCurrentLine = (sizeInCurrentLine / tabSizeInPixel + 1) * tabSizeInPixel;
					// If the tab passes maxWidth the line ends including the tab and is recorded
					// as exactly maxWidth wide.
					if (sizeInCurrentLine > maxWidth)
					{
						if (documentPosition + lengthInCurrentLine == end && newLine)
						{
							textLines.Add(new TextLineInfo(documentPosition, lengthInCurrentLine + GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.NewLineLength, maxWidth));
						}
						else
						{
							textLines.Add(new TextLineInfo(documentPosition, lengthInCurrentLine, maxWidth));
						}
						// The next line starts after the tab, with width and length back at 0.
						documentPosition += lengthInCurrentLine;
						lengthInCurrentLine = 0;
						sizeInCurrentLine = 0;
					}
				}
				else
				{
					// A line filled to exactly maxWidth is closed before the next run so that run
					// starts a fresh line; with maxWidth 0 this step is skipped.
					if (sizeInCurrentLine == maxWidth && maxWidth != 0)
					{
						textLines.Add(new TextLineInfo(documentPosition, lengthInCurrentLine, sizeInCurrentLine));
						documentPosition += lengthInCurrentLine;
						lengthInCurrentLine = 0;
						sizeInCurrentLine = 0;
					}

					int runLength = runString.Length;
					// Runs under the limit are shaped in one call; longer runs go to the chunked
					// branch below.
					if (runLength < UniscribeMeasureAPILimit)
					{
						var textContext = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext();
						Analyse(textContext, deviceContext, runString,
							GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Fallback
							| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Break
							| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Glyphs
							| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Link,
							0, null);
						// runWidth is the shaped width of the whole run; a run that still fits is
						// simply appended to the line.
						int runWidth = MeasureRun(textContext);
						if (sizeInCurrentLine + runWidth > maxWidth)
						{
							//行内溢れの場合
							int[] logicalWidths;
							GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.LogicalAttribute[] logicalAttributes;

							//SparkleXのFormattedTextBlockではBreak関数がメモリーリークするためverifyOSで32[bit]、64[bit]に割り振る
							//verifyOS = 32と64で固定にする
							if (IntPtr.Size == 4 || (int)GrapeCity.Framework.Spread.InputMan.CellType.OSInfo.Current.Name >= 257)
								BreakRun(textContext, out logicalWidths, out logicalAttributes);
							else
							{
								// In a 64-bit process with OSInfo.Current.Name below 257, break
								// data comes from a separate context analysed directly with
								// ScriptStringAnalyse, passing one and a half times the run length
								// plus one as the glyph count, and that context is disposed right
								// after BreakRun; otherwise it comes from textContext.
								var tempContext = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext();
								var pTabDef = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab();
								GrapeCity.Framework.Spread.InputMan.CellType.Platform.Usp.ScriptStringAnalyse(deviceContext.Handle, runString, runString.Length + 1,
									runString.Length * 3 / 2 + 1, -1,
									GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Fallback
										| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Break
										| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Glyphs
										| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Link,
									0, null, null, null, ref pTabDef, null,
									ref tempContext.TextAnalysis);

								BreakRun(tempContext, out logicalWidths, out logicalAttributes);
								tempContext.Dispose();
							}
							int startIndexInRun = 0;
							int length;
							int runLineWidth;

							// The first piece fills the room left on the current line. needCluster
							// is true only for an empty line, so an overlong run still places at
							// least one character there; on a non-empty line FitLine may return 0
							// characters, which just closes the line.
							FitLine(runString, logicalWidths, logicalAttributes, startIndexInRun,
								maxWidth - sizeInCurrentLine, wrapPolicy, lengthInCurrentLine == 0,
								out length, out runLineWidth);
							lengthInCurrentLine += length;
							sizeInCurrentLine += runLineWidth;
							// The line that reaches the stripped newline gets NewLineLength added;
							// recorded widths are capped at maxWidth because FitLine can include a
							// hanging blank past it.
							if (documentPosition + lengthInCurrentLine == end && newLine)
							{
								textLines.Add(new TextLineInfo(documentPosition, lengthInCurrentLine + GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.NewLineLength, sizeInCurrentLine < maxWidth ? sizeInCurrentLine : maxWidth));
							}
							else
							{
								textLines.Add(new TextLineInfo(documentPosition, lengthInCurrentLine,
								sizeInCurrentLine < maxWidth ? sizeInCurrentLine : maxWidth));
							}

							documentPosition += lengthInCurrentLine;
							lengthInCurrentLine = 0;
							sizeInCurrentLine = 0;
							// Whole lines are cut from the rest of the run while it is wider than
							// maxWidth. Example: run 250 wide, maxWidth 100, first piece 60: 190
							// remain, one full line takes up to 100, and the rest stays on the
							// current line.
							int restOfRunWidth = runWidth - runLineWidth;
							startIndexInRun += length;

							while (restOfRunWidth > maxWidth)
							{
								FitLine(runString, logicalWidths, logicalAttributes, startIndexInRun,
									maxWidth, wrapPolicy, true, out length, out runLineWidth);
								if (documentPosition + length == end && newLine)
								{
									textLines.Add(new TextLineInfo(documentPosition, length + GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.NewLineLength, runLineWidth < maxWidth ? runLineWidth : maxWidth));

								}
								else
								{
									textLines.Add(new TextLineInfo(documentPosition, length,
									runLineWidth < maxWidth ? runLineWidth : maxWidth));
								}
								documentPosition += length;
								startIndexInRun += length;
								restOfRunWidth -= runLineWidth;
							}

							// The leftover characters stay open as the current line, to be joined
							// by later runs or recorded after the loop.
							sizeInCurrentLine = restOfRunWidth;
							lengthInCurrentLine = runString.Length - startIndexInRun;

						}
						else
						{
							//行内の通常の場合
							sizeInCurrentLine += runWidth;
							lengthInCurrentLine += runLength;
						}
						textContext.Dispose();
					}
					else
					{
						//検索上限値、超えたら分割して計算
						int indexInRun = 0;
						// Chunked branch: each pass shapes up to UniscribeMeasureAPILimit
						// characters starting at indexInRun and breaks them as the short branch
						// does, ending the pass early once more than bufferSize characters have
						// been placed so the next pass analyses again.
						int bufferSize = 38400;

						while (indexInRun < runLength || runLength - indexInRun < 2560)
						{
							// Each pass starts with an empty line.
							sizeInCurrentLine = 0;
							lengthInCurrentLine = 0;
							if (textLines.Count > 0)
							{
								// A pass resumes right after the last recorded line, if there is
								// one.
								indexInRun = textLines[textLines.Count - 1].Start + textLines[textLines.Count - 1].Length;
							}
							bool buffering = false;
							int lengthBuff = 0;

							var sReturn = runString.Substring(indexInRun, Math.Min(UniscribeMeasureAPILimit, runLength - indexInRun));
							var textContext = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext();
							Analyse(textContext, deviceContext, sReturn,
								GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Fallback
								| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Break
								| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Glyphs
								| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Link, 0, null);
							var width = MeasureRun(textContext);

							if (sizeInCurrentLine + width > maxWidth)
							{
								//行内溢れの場合
								int[] logicalWidths;
								GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.LogicalAttribute[] logicalAttributes;

								//SparkleXのFormattedTextBlockではBreak関数がメモリーリークするためverifyOSで32[bit]、64[bit]に割り振る
								//verifyOS = 32と64で固定にする
								if (IntPtr.Size == 4 || (int)GrapeCity.Framework.Spread.InputMan.CellType.OSInfo.Current.Name >= 257)
									BreakRun(textContext, out logicalWidths, out logicalAttributes);
								else
								{
									var tempContext = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext();
									var pTabDef = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab();
									GrapeCity.Framework.Spread.InputMan.CellType.Platform.Usp.ScriptStringAnalyse(deviceContext.Handle, sReturn, sReturn.Length + 1,
										runString.Length * 3 / 2 + 1, -1,
										GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Fallback
											| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Break
											| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Glyphs
											| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Link,
										0, null, null, null, ref pTabDef, null,
										ref tempContext.TextAnalysis);

									BreakRun(tempContext, out logicalWidths, out logicalAttributes);
									tempContext.Dispose();
								}

								int startIndexInRun = 0;
								int length;
								int runLineWidth;

								FitLine(sReturn, logicalWidths, logicalAttributes, startIndexInRun,
									maxWidth - sizeInCurrentLine, wrapPolicy, lengthInCurrentLine == 0,
									out length, out runLineWidth);
								lengthBuff += length;
								lengthInCurrentLine += length;
								sizeInCurrentLine += runLineWidth;

								if (documentPosition + lengthInCurrentLine == end && newLine)
								{
									textLines.Add(new TextLineInfo(documentPosition, lengthInCurrentLine + GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.NewLineLength, sizeInCurrentLine < maxWidth ? sizeInCurrentLine : maxWidth));
								}
								else
								{
									textLines.Add(new TextLineInfo(documentPosition, lengthInCurrentLine,
									sizeInCurrentLine < maxWidth ? sizeInCurrentLine : maxWidth));
								}

								documentPosition += lengthInCurrentLine;
								lengthInCurrentLine = 0;
								sizeInCurrentLine = 0;
								// Whole lines are cut from the remaining chunk width as in the
								// short branch, counting placed characters in lengthBuff.
								int restOfRunWidth = width - runLineWidth;
								startIndexInRun += length;

								while (restOfRunWidth > maxWidth)
								{
									FitLine(sReturn, logicalWidths, logicalAttributes, startIndexInRun,
										maxWidth, wrapPolicy, true, out length, out runLineWidth);
									lengthBuff += length;
									if (documentPosition + length == end && newLine)
									{
										textLines.Add(new TextLineInfo(documentPosition, length + GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.NewLineLength, runLineWidth < maxWidth ? runLineWidth : maxWidth));
									}
									else
									{
										textLines.Add(new TextLineInfo(documentPosition, length,
										runLineWidth < maxWidth ? runLineWidth : maxWidth));

										if (lengthBuff > bufferSize)
										{
											buffering = true;
											break;
										}
									}
									documentPosition += length;
									startIndexInRun += length;
									restOfRunWidth -= runLineWidth;
								}
								if (buffering)
								{
									textContext.Dispose();
									continue;
								}


								sizeInCurrentLine = restOfRunWidth;
								lengthInCurrentLine = sReturn.Length - startIndexInRun;
							}
							else
							{
								//行内の通常の場合
								sizeInCurrentLine += width;
								// A chunk that fits is appended to the current line and ends the
								// chunked loop.
								lengthInCurrentLine += Math.Min(UniscribeMeasureAPILimit, runLength - indexInRun);
								textContext.Dispose();
								break;
							}
							indexInRun += lengthBuff;

							textContext.Dispose();
						}
					}
				}
			}

			// Whatever is still open becomes the last line, with the stripped newline added back
			// unless an earlier line already reached end and took it.
			if (documentPosition < end)
			{
				if (newLine)
				{
					lengthInCurrentLine += GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.NewLineLength;
				}

				textLines.Add(
					new TextLineInfo(documentPosition,
									 lengthInCurrentLine,
									sizeInCurrentLine));
			}
			return textLines.ToArray();
		}

		/// <summary>
		/// Forwards to Text.Analyse with the remaining arguments fixed to -1 and null, so callers
		/// differ only in flags, requested width and tab definition.
		/// </summary>
		private static void Analyse(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext textContext, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext deviceContext, string text, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags flags, int requiredWidth, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab? tabDef)
		{
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.Analyse(textContext, deviceContext, text, -1, flags, requiredWidth, null, null, tabDef);
		}

		/// <summary>
		/// Splits s from start to end into script items with numeric override, digit substitution
		/// and the current culture's LCID as default language. Returns 0 when itemizing fails,
		/// which leaves UniscribeMeasure with no runs.
		/// </summary>
		private static int Itemize(string s, int start, int end, out GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Item[] items)
		{
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Control scriptControl = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Control();
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.State scriptState = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.State();
			scriptControl.NumericOverride = true;
			scriptState.DigitSubstitute = true;
			scriptControl.DefualtLanguage = (ushort)(System.Globalization.CultureInfo.CurrentCulture.LCID);
			int itemCount;
			string itemizeTarget = s.Substring(start, end - start);
			if (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Script.Itemize(itemizeTarget, scriptControl, scriptState, out items, out itemCount))
			{
				if (start != 0)
				{
					// i runs to itemCount inclusive so the end entry is shifted too, keeping every
					// position an index into s.
					for (int i = 0; i <= itemCount; i++)
					{
						items[i].CharacterPosition += start;
					}
				}
				return itemCount;
			}
			return 0;
		}

		/// <summary>
		/// Width of the analysed string as reported by Text.GetSize.
		/// </summary>
		private static int MeasureRun(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext textContext)
		{
			return GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetSize(textContext).Width;
		}

		/// <summary>
		/// Per-character logical widths and attributes, both indexed by position within the
		/// analysed run; FitLine reads them in step.
		/// </summary>
		private static void BreakRun(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext context, out int[] logicalWidths, out GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.LogicalAttribute[] logicalAttributes)
		{
			logicalWidths = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalWidths(context);
			logicalAttributes = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalAttributes(context);
		}

		//論理幅の表示測幅に対する差の最小値を求める
		private static void FitLine(string run, int[] logicalWidths, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.LogicalAttribute[]
			logicalAttributes, int start, int maxWidth, WrapPolicy wrapPolicy,
			bool needCluster, out int length, out int width)
		{
			// Chooses how many characters of run from start go on a line with maxWidth room,
			// returning length and width. First every character whose running logical width stays
			// within maxWidth is taken. Example: widths of 10 each with maxWidth 45 give charCount
			// 4 and baseWidth 40.
			int baseWidth = 0;
			int charCount = 0;
			while (baseWidth + logicalWidths[start + charCount] <= maxWidth)
			{
				baseWidth += logicalWidths[start + charCount];
				charCount++;
			}

			// A whitespace character right after the fit hangs on this line even though it
			// overshoots; callers cap the recorded width at maxWidth.
			if (logicalAttributes[start + charCount].WhiteSpace)
			{
				length = charCount + 1;
				width = baseWidth + logicalWidths[start + charCount];
				return;
			}

			int widthOfBehind = 0;
			int lengthOfBehind = 0;

			// With wrapPolicy 0, walk back from the overflow position to the nearest SoftBreak,
			// dropping the widths of characters after it. Continuing the example, a SoftBreak at
			// start + 2 gives lengthOfBehind 2 and widthOfBehind 20, so the line is 2 characters,
			// 20 wide.
			if ((int)wrapPolicy == 0)
			{
				lengthOfBehind = charCount;
				for (; lengthOfBehind > 0; --lengthOfBehind)
				{
					if (logicalAttributes[start + lengthOfBehind].SoftBreak)
					{
						break;
					}
					widthOfBehind += logicalWidths[(start + lengthOfBehind) - 1];
				}
			}

			// With no soft break, an empty line or the Char policy takes the fitted characters,
			// cut back to i1 from PickUpCharacter when i1 falls inside them, subtracting the
			// dropped widths; a non-empty line under another policy gets nothing, so the run moves
			// to a fresh line.
			if (lengthOfBehind == 0)
			{
				if (needCluster || wrapPolicy == WrapPolicy.Char)
				{
					length = charCount;
					width = baseWidth;

					int i1, i2;
					GrapeCity.Win.Views.Documents.TextHelper.PickUpCharacter(run, (start + length), out i1, out i2);
					if (i1 >= start && i1 < start + length)
					{
						length = i1 - start;
						for (int i = 0; i < charCount - length; i++)
						{
							width = width - logicalWidths[start + length + i];
						}
					}

					//length == 0; nCluster = 1
					if ((length == 0) && needCluster)
					{
						// An empty line never gets zero characters: one is forced even when wider
						// than maxWidth, so callers always advance.
						length = 1;
						width = logicalWidths[start];
						return;
					}
				}
				else
				{
					length = 0;
					width = 0;
					return;
				}
			}
			else
			{
				length = lengthOfBehind;
				width = baseWidth - widthOfBehind;
			}
		}

		/// <summary>
		/// Maps pixel offset x to a character index in text on the font already in deviceContext;
		/// negative x gives 0. The Uniscribe path also needs OSInfo.Current.Name of at least 131,
		/// otherwise TextFlyer does the hit test.
		/// </summary>
		public static int XToCharPosition(
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext deviceContext,
			string text, int x, int tabSizeInPixel)
		{
			if (x < 0)
			{
				return 0;
			}

			var osInfo = GrapeCity.Framework.Spread.InputMan.CellType.OSInfo.Current;
			if (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Script.IsSupported && osInfo.IsAvailable && (int)osInfo.Name >= 131)
			{
				int length = text.Length;
				if (length < UniscribeMeasureAPILimit)
				{
					var textContext = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext();
					var tabDef = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab();
					tabDef.Scale = 4;
					tabDef.TabStops = new int[] { tabSizeInPixel };
					Analyse(textContext, deviceContext, text,
						GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Tab
						| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Fallback
						| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Break
						| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Glyphs
						| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Link, 0, tabDef);
					bool fTrailing;
					// XToCP gives the character under x and whether x is in its trailing half; for
					// the trailing half the index moves on to the next CharStop, or the text end,
					// so the result is the boundary after the whole character.
					int charPosition = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.XToCP(textContext, x, out fTrailing);
					if (fTrailing)
					{
						var attributes = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalAttributes(textContext);
						charPosition++;
						for (; charPosition < attributes.Length; charPosition++)
						{
							if (attributes[charPosition].CharStop)
							{
								break;
							}
						}
					}
					textContext.Dispose();
					return charPosition;
				}
				else
				{

					//SparkleXのAnalyze関数が検索上限を超えないよう制限をつけて計算
					//指定された位置のアイテム、文字を超えても行内、テキスト末までは計算を続ける
					int startIndex = 0, sumWidth = 0;
					// Long text is analysed in chunks of up to UniscribeMeasureAPILimit
					// characters. When x lies beyond a chunk, the characters after the chunk's
					// last CharStop are dropped, startIndex moves to that CharStop and x is
					// reduced by the width kept, so the cut character is measured whole in the
					// next chunk.
					while (startIndex < length)
					{
						var textContext = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext();
						var tabDef = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab();
						tabDef.Scale = 4;
						tabDef.TabStops = new int[] { tabSizeInPixel };
						tabDef.TabOrigin = sumWidth;
						Analyse(textContext, deviceContext, text.Substring(startIndex, Math.Min(UniscribeMeasureAPILimit, length - startIndex)),
							GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Tab
							| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Fallback
							| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Break
							| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Glyphs
							| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Link, 0, tabDef);
						var textSize = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetSize(textContext);

						if (x > textSize.Width)
						{
							// x beyond the final chunk lies past the text, so the loop ends and
							// the text length is returned.
							if (length - startIndex <= UniscribeMeasureAPILimit)
							{
								textContext.Dispose();
								break;
							}
							//指定された位置20480文字に計算が達していない場合、最大の20480文字までで切れるので、分割してインデックスをずらして計算する
							var attributes = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalAttributes(textContext);
							var widths = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalWidths(textContext);
							var tempStartIndex = attributes.Length;
							var tempSumWidth = 0;
							for (var i = attributes.Length - 1; i >= 0; i--)
							{
								tempStartIndex--;//残りの文字数分インデックスをずらす
								tempSumWidth = tempSumWidth + widths[i];
								if (attributes[i].CharStop)//文字の区切りで止める
								{
									break;
								}
							}
							textContext.Dispose();
							startIndex = startIndex + tempStartIndex;//余りで計算したインデックスを足す
							x = x - (textSize.Width - tempSumWidth);//文字位置の幅は余りを引く
						}
						else
						{
							//指定された位置の文字が、20480文字以内で見つかった場合
							bool isTrailing;
							int characterPosition = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.XToCP(textContext, x, out isTrailing)/*指定位置の文字(LogicalAttributesの添字)*/;
							if (isTrailing)
							{
								var attr = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalAttributes(textContext);
								characterPosition++;
								for (; characterPosition < attr.Length; characterPosition++)
								{
									if (attr[characterPosition].CharStop)
									{
										break;
									}
								}
							}
							textContext.Dispose();
							// The chunk-relative index is turned back into an index into text.
							return startIndex + characterPosition;

						}
					}

					return length;
				}
			}

			return GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.XToCharPosition(deviceContext, text, x, tabSizeInPixel);
		}

		/// <summary>
		/// Empty text gives 0; otherwise font is selected into the shared default context for the
		/// hit test and the previous font reselected.
		/// </summary>
		public static int XToCharPosition(string text, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font font, int x, int tabSizeInPixel)
		{
			if (string.IsNullOrEmpty(text))
			{
				return 0;
			}

			var dc = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext;
			var oldFont = dc.SelectObject(font.Handle);
			int result = XToCharPosition(dc, text, x, tabSizeInPixel);
			dc.SelectObject(oldFont);
			return result;
		}

		/// <summary>
		/// Measures text as one unbroken line with deviceContext's current font; empty text gives
		/// Size.Empty. Tabs expand only when expandTab adds TextAnalyseFlags.Tab. Without
		/// Uniscribe, TextFlyer.Measure is used with tab offset 0.
		/// </summary>
		public static Size MeasureStringSingleLine(string text,
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext deviceContext, bool expandTab, int tabSizeInPixel)
		{
			if (string.IsNullOrEmpty(text))
			{
				return Size.Empty;
			}

			var osInfo = GrapeCity.Framework.Spread.InputMan.CellType.OSInfo.Current;
			// Unlike the drawing and hit-test methods, this check has no minimum for OSInfo.Name.
			if (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Script.IsSupported && osInfo.IsAvailable)
			{
				var analyzeF = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Fallback
					 | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Glyphs
					| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Link;
				if (expandTab)
				{
					analyzeF |= GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Tab;
				}

				int length = text.Length;
				if (length <= UniscribeMeasureAPILimit)
				{
					var textContext = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext();
					var tab = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab();

					tab.Scale = 4;
					tab.TabStops = new int[] { tabSizeInPixel };

					Analyse(textContext, deviceContext, text, analyzeF, int.MaxValue, tab);
					var result = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetSize(textContext);
					textContext.Dispose();
					return result;
				}
				else
				{
					// Break is added only in the chunked branch, where the logical attributes are
					// read to find CharStops.
					analyzeF |= GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Break;

					//SparkleXのAnalyze関数が検索上限を超えないよう制限をつけて計算
					//指定された位置のアイテム、文字を超えても行内、テキスト末までは計算を続ける
					int startIndex = 0, sumWidth = 0, height = 0;
					// Each chunk adds its width minus the part after its last CharStop, and the
					// next chunk starts at that CharStop. Example: if the last CharStop in a full
					// chunk is at 40958, the widths of characters 40958 and 40959 are left out and
					// measured again in the next chunk. The height returned is that of the last
					// chunk.
					while (startIndex < length)
					{
						var textContext = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext();
						var tab = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab();
						tab.Scale = 4;
						tab.TabStops = new int[] { tabSizeInPixel };
						tab.TabOrigin = sumWidth;
						Analyse(textContext, deviceContext, text.Substring(startIndex, Math.Min(length - startIndex, UniscribeMeasureAPILimit)), analyzeF, int.MaxValue, tab);
						var textSize = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetSize(textContext);
						height = textSize.Height;

						// A chunk with fewer than UniscribeMeasureAPILimit characters left is the
						// last one and is counted whole.
						if (length - startIndex < UniscribeMeasureAPILimit)
						{
							sumWidth += textSize.Width;
							textContext.Dispose();
							break;
						}
						else
						{
							//指定された位置20480文字に計算が達していない場合、最大の20480文字までで切れるので、分割してインデックスをずらして計算する
							var attributes = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalAttributes(textContext);
							var widths = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetLogicalWidths(textContext);
							var tempStartIndex = attributes.Length;
							var tempSumWidth = 0;
							for (var i = attributes.Length - 1; i >= 0; i--)
							{
								tempStartIndex--;//残りの文字数分インデックスをずらす
								tempSumWidth = tempSumWidth + widths[i];
								if (attributes[i].CharStop)//文字の区切りで止める
								{
									break;
								}
							}
							textContext.Dispose();
							startIndex = startIndex + tempStartIndex;//余りで計算したインデックスを足す
							sumWidth = sumWidth + (textSize.Width - tempSumWidth);//文字位置の幅は余りを引く
						}
					}
					return new Size(sumWidth, height);
				}
			}
			return GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.Measure(deviceContext, text,
				tabSizeInPixel, 0);
		}

		/// <summary>
		/// Draws text as one line at point with deviceContext's current font. Uniscribe drawing
		/// needs OSInfo.Current.Name of at least 131; otherwise TextFlyer draws it flat, with tab
		/// size 0 when expandTab is false.
		/// </summary>
		public static void DrawStringSingleLine(string text,
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext deviceContext,
			Point point, bool expandTab, int tabSizeInPixel)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}

			var osInfo = GrapeCity.Framework.Spread.InputMan.CellType.OSInfo.Current;
			if (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Script.IsSupported && osInfo.IsAvailable && (int)osInfo.Name >= 131)
			{
				var analyzeF = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Fallback
					| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Glyphs
					| GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Link;
				if (expandTab)
				{
					analyzeF |= GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Tab;
				}
				if (PrintMetafile)
				{
					analyzeF |= GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Metafile;
				}

				var textContext = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext();
				var tab = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab();

				tab.Scale = 4;
				tab.TabStops = new int[] { tabSizeInPixel };

				Analyse(textContext, deviceContext, text, analyzeF, Int32.MaxValue, tab);
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.TextOut(textContext, point);
				textContext.Dispose();
			}
			else
			{
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.Draw(deviceContext,
					text, point, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect.Flat, expandTab ? tabSizeInPixel : 0, 0, null);
			}
		}

		/// <summary>
		/// Draws one line with a band 65535 pixels wide and preferredFontHeight tall starting at
		/// point, highlighting selectionStart to selectionStart + selectionLength when
		/// drawSelection is set and the length is positive. Uniscribe handles the selection in its
		/// TextOut call; the GDI branch draws the text twice, the second time clipped to the
		/// selected part.
		/// </summary>
		public static void DrawStringSingleLine(string text,
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext deviceContext,
			Point point, int selectionStart, int selectionLength, bool drawSelection, bool disbled, int tabSizeInPixel,
			int preferredFontHeight)
		{
			var osInfo = GrapeCity.Framework.Spread.InputMan.CellType.OSInfo.Current;
			if (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Script.IsSupported && osInfo.IsAvailable && ((int)osInfo.Name >= 131))
			{
				var textContext = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext();
				var tab = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab();
				tab.TabStops = new int[] { tabSizeInPixel };
				tab.Scale = 4;

				var analyzeF = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Tab |
					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Fallback
											 | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Glyphs
											 | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Link;
				if (PrintMetafile)
				{
					analyzeF |= GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Metafile;
				}

				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.Analyse(textContext, deviceContext, text, -1, analyzeF, 0,
					null, null, tab);

				Rectangle rect = new Rectangle(point.X, point.Y, 65535, preferredFontHeight);
				if (drawSelection && (selectionLength > 0))
				{
					int selectionEnd = selectionStart + selectionLength;
					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.TextOut(textContext, point, rect, selectionStart, selectionEnd,
						false, disbled);
				}
				else
				{
					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.TextOut(textContext, point, rect);
				}

				textContext.Dispose();
				tab.Dispose();
			}
			else
			{
				// The current clip region is saved and then intersected with the band; it is
				// reselected and the saved region object deleted at the end.
				var oldRegion = deviceContext.ClippingRegion;

				var clipRectangle = new Rectangle(point.X, point.Y, 65535,
					preferredFontHeight);
				deviceContext.Clip(clipRectangle,
					System.Drawing.Drawing2D.CombineMode.Intersect);

				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.Draw(deviceContext, text,
					point,
					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect.Flat, tabSizeInPixel, 0, null);

				if (drawSelection && (selectionLength > 0))
				{
					// The selection rectangle starts at the width of the text before the
					// selection; its size comes from measuring the selected text with that width
					// as tab offset, so tabs inside it land on the same stops.
					int size = (selectionStart == 0)
						? 0
						: GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.Measure(deviceContext, text.Substring(0, selectionStart), tabSizeInPixel, 0).Width;

					var rcSelected = new Rectangle(new Point(point.X + size, point.Y),

						GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.Measure(
						deviceContext, text.Substring(selectionStart, selectionLength), tabSizeInPixel, size));

					// With the clip narrowed to the selection, the whole string is drawn again
					// opaque in highlight colours so only the selected part changes. When disbled
					// is set the foreground colour is not changed, and oldForeColor holds the
					// current one so restoring it leaves it as it is.
					deviceContext.Clip(rcSelected, System.Drawing.Drawing2D.CombineMode.Intersect);

					var oldBkg = deviceContext.SetBackgroundMode(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.BackgroundMode.Opaque);
					var oldColor = deviceContext.SetBackgroundColor(SystemColors.Highlight);
					var oldForeColor = (disbled
						 ? deviceContext.ForegroundColor
						 : deviceContext.SetForegroundColor(SystemColors.HighlightText));

					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.Draw(deviceContext, text,
						point,
						GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect.Flat, tabSizeInPixel, 0, null);

					deviceContext.SetBackgroundMode(oldBkg);
					deviceContext.SetForegroundColor(oldForeColor);
					deviceContext.SetBackgroundColor(oldColor);
				}

				deviceContext.ClippingRegion = oldRegion;

				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext.DeleteObject(
					oldRegion);
			}
		}

		/// <summary>
		/// Measures one line, expanding each tab to the next multiple of tabSizeInPixel counted
		/// from tabOffset: segments between tabs are measured without tab expansion and summed, and
		/// the height is that of the tallest segment. Three paths: Uniscribe through
		/// MeasureStringSingleLine, TextRenderer with NoPadding and SingleLine, or TextFlyer when
		/// OSInfo is not available.
		/// </summary>
		public static Size Measure(string text, SafeFontHandle safeFontHandle, int tabSizeInPixel, int tabOffset)
		{
			if (string.IsNullOrEmpty(text))
			{
				return Size.Empty;
			}

			GrapeCity.Framework.Spread.InputMan.CellType.OSInfo current = GrapeCity.Framework.Spread.InputMan.CellType.OSInfo.Current;
			if (current.IsAvailable)
			{
				if (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Script.IsSupported)
				{
					Size result = Size.Empty;
					int startIndex = 0;
					int index = text.IndexOf('\t');
					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext deviceContext = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext;
					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext deviceContext2 = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext;
					IntPtr intPtr = deviceContext2.SelectObject(safeFontHandle.Handle);
					if (tabSizeInPixel > 0)
					{
						while (index != -1)
						{
							Size size2 = MeasureStringSingleLine(text.Substring(startIndex, index - startIndex), deviceContext, false, 0);
							if (result.Height < size2.Height)
							{
								result.Height = size2.Height;
							}
							result.Width += size2.Width;
							// Advance to the next tab stop measured from tabOffset. Example: size
							// 32, offset 10 and 40 pixels so far give 40 + 32 - (50 % 32) = 54,
							// and 54 + 10 = 64 is a stop. A width already on a stop moves a full
							// tab further.
							result.Width += tabSizeInPixel - (result.Width + tabOffset) % tabSizeInPixel;
							startIndex = index + 1;
							index = text.IndexOf('\t', startIndex);
						}
						Size size3 = MeasureStringSingleLine(text.Substring(startIndex), deviceContext, false, 0);
						if (result.Height < size3.Height)
						{
							result.Height = size3.Height;
						}
						result.Width += size3.Width;
					}
					deviceContext2.SelectObject(intPtr);
					return result;
				}
				else
				{
					Size result = Size.Empty;
					int startIndex = 0;
					int index = text.IndexOf('\t');
					if (tabSizeInPixel > 0)
					{
						while (index != -1)
						{
							// Here segments are measured by TextRenderer on safeFontHandle.Font,
							// so no font is selected into a device context.
							Size size5 = System.Windows.Forms.TextRenderer.MeasureText(text.Substring(startIndex, index - startIndex), safeFontHandle.Font, new Size(int.MaxValue, int.MaxValue), System.Windows.Forms.TextFormatFlags.NoPadding | System.Windows.Forms.TextFormatFlags.SingleLine);
							if (result.Height < size5.Height)
							{
								result.Height = size5.Height;
							}
							result.Width += size5.Width;
							result.Width += tabSizeInPixel - (result.Width + tabOffset) % tabSizeInPixel;
							startIndex = index + 1;
							index = text.IndexOf('\t', startIndex);
						}
						Size size6 = System.Windows.Forms.TextRenderer.MeasureText(text.Substring(startIndex), safeFontHandle.Font, new Size(int.MaxValue, int.MaxValue), System.Windows.Forms.TextFormatFlags.NoPadding | System.Windows.Forms.TextFormatFlags.SingleLine);
						if (result.Height < size6.Height)
						{
							result.Height = size6.Height;
						}
						result.Width += size6.Width;
					}
					return result;
				}

			}
			else
			{
				// When OSInfo is not available, TextFlyer.Measure takes the tab size and tabOffset
				// itself on the default context.
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext deviceContext3 = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext;
				IntPtr intPtr2 = deviceContext3.SelectObject(safeFontHandle.Handle);
				Size result2 = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFlyer.Measure(deviceContext3, text, tabSizeInPixel, tabOffset);
				deviceContext3.SelectObject(intPtr2);
				return result2;
			}
		}

		//TextHandle代替コード
		public static void DrawEllipsis(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics graphics,
			string s, SafeFontHandle safeFontHandle, Rectangle rectangle, Color color,
			string ellipsis, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment vertical, int tabSizeInPixel,
			GrapeCity.Win.Spread.InputMan.CellType.EllipsisMode ellipsisMode)
		{
			// Draws s in rectangle, shortened with ellipsis when its single-line width exceeds the
			// rectangle. The font is selected into the shared default context for all measuring
			// and separately into graphics' context around each draw. Horizontal alignment is
			// always left; vertical comes from vertical.
			var dc = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext;
			var oldFont = dc.SelectObject(safeFontHandle.Handle);
			var sz = MeasureStringSingleLine(s, dc,
				ellipsisMode != GrapeCity.Win.Spread.InputMan.CellType.EllipsisMode.EllipsisPath, tabSizeInPixel);

			// A negative rectangle width counts as 0 for line breaking and every width comparison
			// below.
			if (rectangle.Width < 0)//¬⇒0　affect TH to GDI
			{
				rectangle.Width = 0;
			}
			// Char-policy breaking of s at the rectangle width gives, as its first line, the
			// longest prefix that fits; both modes start their label from it. Path mode passes tab
			// size 1.
			TextLineInfo[] textLineInfoArray = Measure(s, safeFontHandle,
				rectangle.Width,
				ellipsisMode == GrapeCity.Win.Spread.InputMan.CellType.EllipsisMode.EllipsisPath ? 1 : tabSizeInPixel,
				WrapPolicy.Char);

			Point p = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.Align(rectangle.Size, sz,
				GetContentAlignment(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left, vertical));

			p.Offset(rectangle.Location);

			// A null ellipsis is treated as empty so both modes can still shorten the label.
			if (ellipsis == null)
				ellipsis = String.Empty;

			// Shortening happens only when the full single-line width is wider than the rectangle.
			if (textLineInfoArray != null && sz.Width > rectangle.Width)
			{
				string sLabel = null;
				switch (ellipsisMode)
				{
					case GrapeCity.Win.Spread.InputMan.CellType.EllipsisMode.EllipsisEnd:
						// EllipsisEnd: start from the first fitted line, or all of s when there is
						// only one line, and remove one character stop at a time from its end
						// until label plus ellipsis fits. Once the label is empty, characters are
						// taken off the front of the ellipsis until it fits or is empty.
						if (textLineInfoArray.Length > 1)
						{
							sLabel = s.Substring(0, textLineInfoArray[0].Length);
						}
						else
						{
							sLabel = s;
						}

						int ewidth;
						while (true)
						{
							// Both label and ellipsis are measured again on every round, since
							// either may have been shortened.
							ewidth = MeasureStringSingleLine(ellipsis, dc, false, tabSizeInPixel).Width;
							sz = MeasureStringSingleLine(sLabel, dc, true, tabSizeInPixel);

							if (sz.Width <= (rectangle.Width - ewidth))
								break;

							//## labelInfo分を削り取る
							int pos = FindCaretStop(sLabel, sLabel.Length, true);
							if (pos < 0)
								break;

							if (!string.IsNullOrEmpty(sLabel))
							{
								sLabel = sLabel.Remove(pos);
							}
							else
							{
								if (string.IsNullOrEmpty(ellipsis))
									break;
								ellipsis = ellipsis.Remove(0, 1);
							}
						}
						sLabel += ellipsis;

						IntPtr hOldFont = graphics.DeviceContext.SelectObject(safeFontHandle.Handle);
						DrawStringSingleLine(sLabel, graphics.DeviceContext, p, true, tabSizeInPixel);
						graphics.DeviceContext.SelectObject(hOldFont);
						break;
					case GrapeCity.Win.Spread.InputMan.CellType.EllipsisMode.EllipsisPath:
						// EllipsisPath: the cut point is the later of just before the last
						// backslash and the last '、'. The tail is ellipsis plus the text after
						// startPos, so a backslash stays in the tail while a '、' is dropped.
						char[] chArray = new char[]{'\\'};

						int startPos = -1;
						foreach (char ch in chArray)
						{
							int pos = s.LastIndexOf(ch) - 1;
							startPos = Math.Max(startPos, pos);
						}

						chArray = new char[] {'、'};//## UTF-8の区切り文字シーケンス対応
						foreach (char ch in chArray)
						{
							int pos = s.LastIndexOf(ch);
							startPos = Math.Max(startPos, pos);
						}

						if (startPos != -1)
						{
							string end = ellipsis + s.Substring(startPos + 1);

							sz = MeasureStringSingleLine(end, dc, false, tabSizeInPixel);
							// A tail at least as wide as the rectangle gives up the split and
							// falls back to the middle ellipsis below.
							if (sz.Width >= rectangle.Width)
							{
								startPos = -1;
							}
							else
							{
								string start = s.Substring(0, startPos);
								start = s.Substring(0, textLineInfoArray[0].Length);
								// The head starts as the first fitted line and loses one character
								// stop at a time until head plus tail is narrower than the
								// rectangle or no further stop can be removed.
								for (; ; )
								{
									sLabel = start + end;
									sz = MeasureStringSingleLine(sLabel, dc, false, tabSizeInPixel);
									if (sz.Width < rectangle.Width)
										break;

									int pos = FindCaretStop(start, start.Length, true);
									if (pos <= 0)
										break;

									start = start.Remove(pos);
								}
							}
						}

						// Middle ellipsis: half of the width beside the ellipsis goes to a prefix,
						// and what is left after the prefix and ellipsis is filled from the end of
						// s. Example: rectangle 100 and ellipsis 10 give 45 for the prefix; a
						// 40-pixel prefix leaves 50 for the suffix.
						if (startPos == -1)
						{
							sLabel = ellipsis;
							ewidth = MeasureStringSingleLine(sLabel, dc, false, tabSizeInPixel).Width;
							int sw = (rectangle.Width - ewidth) / 2;
							if (sw > 0)
							{
								int ofs = 0;
								int pos = 0;
								int prevPos = 0;
								int prevOfs = 0;
								while (ofs <= sw)
								{
									prevPos = pos;
									prevOfs = ofs;
									// The prefix grows by one character stop per round; pos and
									// ofs trail by one step so the last prefix within sw is kept.
									pos = FindCaretStop(s, pos, false);
									sz = MeasureStringSingleLine(s.Substring(0, pos), dc, false, tabSizeInPixel);
									ofs = sz.Width;
								}
								ofs = prevOfs;
								pos = prevPos;

								sLabel = s.Substring(0, pos) + ellipsis;

								sw = rectangle.Width - (ewidth + ofs);
								if (sw > 0)
								{
									ofs = 0;
									pos = s.Length;
									int prevPos2 = 0;
									while (ofs <= sw)
									{
										prevPos2 = pos;
										pos = FindCaretStop(s, pos, true);

										sz = MeasureStringSingleLine(s.Substring(pos), dc, false, tabSizeInPixel);
										ofs = sz.Width;
									}
									// prevPos2 is the last start whose suffix still fitted, so the
									// suffix never exceeds the space left.
									sLabel = sLabel + s.Substring(prevPos2);
								}
							}
							else
							{
								// No room beside the ellipsis: the ellipsis itself is trimmed from
								// its end until it is narrower than the rectangle or empty.
								do
								{
									sz = MeasureStringSingleLine(sLabel, dc, true, tabSizeInPixel);
									if (sz.Width < rectangle.Width)
										break;

									int pos = FindCaretStop(sLabel, sLabel.Length, true);
									sLabel = sLabel.Remove(pos);
								}
								while (sLabel.Length != 0);
							}
						}
						hOldFont = graphics.DeviceContext.SelectObject(safeFontHandle.Handle);
						DrawStringSingleLine(sLabel, graphics.DeviceContext, p, false, tabSizeInPixel);
						graphics.DeviceContext.SelectObject(hOldFont);
						break;
					default:
						throw new ArgumentException("Inalid EllipsisMode value.");
				}
			}
			else
			{
				// Text that fits is drawn unchanged, with tabs expanded except in path mode.
				IntPtr hOldFont = graphics.DeviceContext.SelectObject(safeFontHandle.Handle);

				DrawStringSingleLine(s, graphics.DeviceContext, p,
					ellipsisMode != GrapeCity.Win.Spread.InputMan.CellType.EllipsisMode.EllipsisPath, tabSizeInPixel);

				graphics.DeviceContext.SelectObject(hOldFont);
			}

			// Reselect the font that was in the default context before the measurements.
			dc.SelectObject(oldFont);
		}


		/// <summary>
		/// Combines a horizontal and a vertical alignment into the matching ContentAlignment; a
		/// value outside the three cases handled for either argument throws
		/// InvalidEnumArgumentException naming that argument.
		/// </summary>
		internal static System.Drawing.ContentAlignment GetContentAlignment(
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment horizontal,
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment vertical)
		{
			switch (horizontal)
			{
				case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left:
					switch (vertical)
					{
						case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top:
							return ContentAlignment.TopLeft;

						case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle:
							return ContentAlignment.MiddleLeft;

						case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom:
							return ContentAlignment.BottomLeft;

						default:
							throw new System.ComponentModel.InvalidEnumArgumentException("vertical", (int)vertical, typeof(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment));
					}
				case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center:
					switch (vertical)
					{
						case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top:
							return ContentAlignment.TopCenter;

						case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle:
							return ContentAlignment.MiddleCenter;

						case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom:
							return ContentAlignment.BottomCenter;

						default:
							throw new System.ComponentModel.InvalidEnumArgumentException("vertical", (int)vertical, typeof(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment));
					}
				case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right:
					switch (vertical)
					{
						case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top:
							return ContentAlignment.TopRight;

						case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle:
							return ContentAlignment.MiddleRight;

						case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom:
							return ContentAlignment.BottomRight;

						default:
							throw new System.ComponentModel.InvalidEnumArgumentException("vertical", (int)vertical, typeof(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment));
					}
				default:
					throw new System.ComponentModel.InvalidEnumArgumentException("horizontal", (int)horizontal, typeof(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment));
			}
		}

		/// <summary>
		/// Inverse of GetContentAlignment: splits each of the nine ContentAlignment values into its
		/// horizontal and vertical parts and throws for anything else.
		/// </summary>
		internal static void SetContentAlignment(
			System.Drawing.ContentAlignment contentAlignment,
			out GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment horizontal,
			out GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment vertical)
		{
			switch (contentAlignment)
			{
				case ContentAlignment.BottomCenter:
					horizontal = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center;
					vertical = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom;
					return;
				case ContentAlignment.BottomLeft:
					horizontal = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left;
					vertical = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom;
					return;
				case ContentAlignment.BottomRight:
					horizontal = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right;
					vertical = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom;
					return;
				case ContentAlignment.MiddleCenter:
					horizontal = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center;
					vertical = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle;
					return;
				case ContentAlignment.MiddleLeft:
					horizontal = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left;
					vertical = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle;
					return;
				case ContentAlignment.MiddleRight:
					horizontal = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right;
					vertical = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle;
					return;
				case ContentAlignment.TopCenter:
					horizontal = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center;
					vertical = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top;
					return;
				case ContentAlignment.TopLeft:
					horizontal = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left;
					vertical = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top;
					return;
				case ContentAlignment.TopRight:
					horizontal = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right;
					vertical = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top;
					return;
				default:
					throw new System.ComponentModel.InvalidEnumArgumentException("contentAlignment", (int)contentAlignment, typeof(System.Drawing.ContentAlignment));
			}
		}

		// A character can be expressed with one or more unicode
		// characters. Such a set of unicode characters is called
		// as a "character stop".
		//
		// It means, pressing right arrow key from a caret position just
		// before a character moves the caret just after the character.
		// This function stands for what caret position means "after
		// the character".
		//
		private static int FindCaretStop(string s, int currentPosition, bool isPrevious)
		{
			// Steps one code unit back or forward and then adjusts the position with
			// PickUpCharStop, passing the direction. At the string start going back, or the end
			// going forward, the position is returned unchanged, which callers test to stop
			// trimming.
			if (isPrevious)
			{
				if (currentPosition == 0)
					return currentPosition;
				currentPosition--;
			}
			else
			{
				if (currentPosition == s.Length)
					return currentPosition;
				currentPosition++;
			}

			GrapeCity.Win.Views.Documents.TextHelper.PickUpCharStop(s, ref currentPosition, isPrevious);

			return currentPosition;
		}

		//TextHandle代替コード
		internal static void DrawDisplayHAlign(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics g32, SafeFontHandle safeFontHandle,
			string text, Rectangle rectangle, Color color, GrapeCity.Win.Spread.InputMan.CellType.DisplayAlignment displayHAlign, int tabSizeInPixel,
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment vertical)
		{
			// Draws text in rectangle with distributed alignment support. Distributed modes add
			// TextAnalyseFlags.Fit so the glyphs are spread over rectangle.Width;
			// DistributedWithWhiteSpace first shrinks the rectangle by one inter-character gap on
			// each side and analyses again. Without Uniscribe the text is drawn at the rectangle's
			// corner with no alignment.
			if (string.IsNullOrEmpty(text))
			{
				return;
			}

			if (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Script.IsSupported)
			{
				var textContext = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext();
				var tab = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Tab();
				tab.Scale = 4;
				tab.TabStops = new int[] { tabSizeInPixel };
				IntPtr oldFont = g32.DeviceContext.SelectObject(safeFontHandle.Handle);

				var analyseFlags = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Tab
					   | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Fallback
					   | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Glyphs
					   | GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Link;

				if (displayHAlign == GrapeCity.Win.Spread.InputMan.CellType.DisplayAlignment.Distributed
					|| displayHAlign == GrapeCity.Win.Spread.InputMan.CellType.DisplayAlignment.DistributedWithWhiteSpace)
				{
					analyseFlags |= GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Fit;
				}
				if (PrintMetafile)
				{
					analyseFlags |= GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextAnalyseFlags.Metafile;
				}

				// rectangle.Width is the width requested from the library, which Fit uses in the
				// distributed modes.
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.Analyse(textContext, g32.DeviceContext, text, -1, analyseFlags, rectangle.Width, null, null, tab);

				if (displayHAlign == GrapeCity.Win.Spread.InputMan.CellType.DisplayAlignment.DistributedWithWhiteSpace)
				{
					int count = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetOutChars(textContext);
					int width = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.GetSize(textContext).Width;
					// Gap = free width divided by the output character count plus one. Example:
					// width 200, text 140 wide, 5 characters give 60 / 6 = 10, so the rectangle
					// becomes 180 wide starting 10 further right.
					int space = (int)((rectangle.Width - width) / (count + 1) + 0.5f);
					rectangle.Inflate(-space, 0);
					// The first context is disposed and replaced, so only the second, narrower
					// analysis is drawn.
					textContext.Dispose();
					textContext = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.TextContext();
					GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.Analyse(textContext, g32.DeviceContext, text, -1, analyseFlags, rectangle.Width, null, null, tab);
				}
				tab.Dispose();

				//左揃えのつもりで計算する。
				var dc = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext;
				// The draw position aligns the natural single-line size within the rectangle using
				// only vertical; the Fit analysis spreads the glyphs from there.
				var hOldFont = dc.SelectObject(safeFontHandle.Handle);
				var sz = MeasureStringSingleLine(text, dc, true, tabSizeInPixel);
				dc.SelectObject(hOldFont);
				var p = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.Align(rectangle.Size, sz,
					GetContentAlignment(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left, vertical));
				p.Offset(rectangle.Location);
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe.Text.TextOut(textContext, p);

				g32.DeviceContext.SelectObject(oldFont);
				textContext.Dispose();
			}
			else
			{
				DrawStringSingleLine(text, g32.DeviceContext, rectangle.Location, true, tabSizeInPixel);
			}
		}

		/// <summary>
		/// Width of a single tab as reported by the default context's tabbed extent with no tab
		/// stops given, on fontHandle's font.
		/// </summary>
		public static int GetDefaultTabSizeInPixel(SafeFontHandle fontHandle)
		{
			IntPtr oldFont = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext.SelectObject(fontHandle.Handle);
			var size = System.Drawing.Size.Empty;
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext.TabbedTextExtent("\t", null, out size);
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext.SelectObject(oldFont);

			return size.Width;
		}

		/// <summary>
		/// Reads the TEXTMETRIC of fontHandle's font through the raw HDC of the shared default
		/// context, reselecting the previous font before releasing the HDC. The attribute demands
		/// unmanaged-code permission from callers.
		/// </summary>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
		public static GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.TEXTMETRIC GetTextMetrics(SafeFontHandle fontHandle)
		{
			System.Drawing.IDeviceContext dc = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext;
			IntPtr hdc = dc.GetHdc();
			IntPtr oldFont = GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.SelectObject(hdc, fontHandle.Handle);
			GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.TEXTMETRIC tm;

			GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.GetTextMetrics(hdc, out tm);
			GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.SelectObject(hdc, oldFont);
			dc.ReleaseHdc();
			return tm;
		}

		/// <summary>
		/// Single-line size with tabs expanded; empty text still reports the font's TEXTMETRIC
		/// height with width 0, so an empty line keeps a line height.
		/// </summary>
		public static Size MeasureText(SafeFontHandle fontHandle, string text, int tabSizeInPixel)
		{
			if (string.IsNullOrEmpty(text))
			{
				return new Size(0, GetTextMetrics(fontHandle).Height);
			}
			var dc = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext;
			IntPtr oldFont = dc.SelectObject(fontHandle.Handle);
			var result = MeasureStringSingleLine(text, dc, true, tabSizeInPixel);
			dc.SelectObject(oldFont);
			return result;
		}

		/// <summary>
		/// Same as the Font overload, but selecting a SafeFontHandle for the hit test.
		/// </summary>
		public static int XToCharPosition(SafeFontHandle fontHandle, string text, int x, int tabSizeInPixel)
		{
			if (string.IsNullOrEmpty(text))
			{
				return 0;
			}

			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext dc = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext;
			var hOldFont = dc.SelectObject(fontHandle.Handle);
			int result = XToCharPosition(dc, text, x, tabSizeInPixel);
			dc.SelectObject(hOldFont);
			return result;
		}

		/// <summary>
		/// Caret x for charIndex: the tab-expanded width of the first charIndex characters.
		/// charIndex has to lie within 0 to text.Length for Substring; 0 gives 0 because empty text
		/// measures as Size.Empty.
		/// </summary>
		public static int CharPositionToX(SafeFontHandle fontHandle, string text, int charIndex, int tabSizeInPixel)
		{
			if (string.IsNullOrEmpty(text))
			{
				return 0;
			}

			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.DeviceContext dc = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext;

			var hOldFont = dc.SelectObject(fontHandle.Handle);
			int result = MeasureStringSingleLine(text.Substring(0, charIndex), dc, true, tabSizeInPixel).Width;
			dc.SelectObject(hOldFont);
			return result;
		}
	}
}
