/*
 * Lays out rich text into a list of LayoutLine objects and draws those lines, either to a GDI+
 * Graphics or to a DrawCanvas page. The input is a character buffer plus paragraph, run, style,
 * picture, color and table lists, all given to the constructor. Format, or FormatRegion with
 * bGenStripes true, must run before Render, RenderToPage or FindLinePositionLessEqual. Those three
 * read the _lines list that formatting fills, and they do nothing or return 0 while it is null.
 * FormatRegion measures with a 1x1 bitmap Graphics, breaks lines, and places tabs, bullets and
 * pictures; it hands table text to FormatTableRegion, which calls FormatRegion back for each cell.
 * Stored positions and sizes are in inches, and the _genTableStripes, _cellLines and
 * _cellAlignment fields carry table state between these recursive calls.
 */
namespace GrapeCity.QuaveRen.Win.Internal
{
	#region Using directives

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
	using System.Linq;
	using System.Text;

	using DeviceInfo = GrapeCity.QuaveRen.Core.Document.DeviceInfo;
	using DrawCanvas = GrapeCity.QuaveRen.Document.Section.DrawCanvas;
	using TextAlignment = GrapeCity.QuaveRen.Document.Section.TextAlignment;
	using LayoutRow = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.LayoutRow;
	using UnitType = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.UnitType;

	#endregion

	/// <summary>
	/// Clone gives an independent copy for formatting. Dispose only drops references; the class
	/// declares ICloneable alone.
	/// </summary>
	internal sealed class LayoutEngine : ICloneable
	{
		#region Fields

		/// <summary>
		/// Default tab stops fall every half inch; when no tab stop is found, lineX moves to the
		/// next multiple of this width.
		/// </summary>
		private const float DefaultTabWidthIn = 0.5f;
		/// <summary>
		/// Tolerance in inches used by RenderToPage. A line whose top is within this distance of
		/// endPos already counts as past the limit and is not drawn.
		/// </summary>
		private const float FloatRoundError   = 0.00001f;

		/// <summary>
		/// Both scalers are multiplied by the run's line spacing in inches to get the vertical
		/// shift: superscript moves up by the larger factor, and subscript moves down by this one
		/// as a negative shift.
		/// </summary>
		private const float Subscriptshiftscaler = 0.1381836f;   // Scaling factor for Subscript/ Superscript Height
		private const float SuperscriptShiftScaler = 0.47705078f;   // Scaling factor for Subscript/ Superscript Height
		/// <summary>
		/// Twip values from paragraph properties are divided by this to get inches; for example 720
		/// becomes 0.5 inch.
		/// </summary>
		private const float TwipsPerInch = 1440.0f;

		// Control characters of the text buffer that mark table structure.
		private const char TableMarkChar = '\u0001';
		private const char RowMarkChar = '\u0002';
		/// <summary>
		/// FormatTableRegion reads these one character at a time. RowMarkChar advances the row,
		/// CellMarkChar advances the column and formats that cell, RowEndMarkChar resets the
		/// column, and TableEndMarkChar ends the scan.
		/// </summary>
		private const char CellMarkChar = '\u0003';
		private const char RowEndMarkChar = '\u0005';
		private const char TableEndMarkChar = '\u0006';

		// Tab stop kinds.
		private const byte TabLeft = 0;
		/// <summary>
		/// FindTabStop returns a type byte whose low three bits hold one of these values; bits 3 to
		/// 5 hold the leader style.
		/// </summary>
		private const byte TabCenter = 1;
		private const byte TabRight = 2;
		private const byte TabDecimal = 3;
		private const byte TabBar = 4;

		/// <summary>
		/// Compared with Font.GdiCharSet in FormatRegion; fonts with this char set are measured
		/// with word trimming.
		/// </summary>
		private const byte ShiftJisCharSet = 128;

		/// <summary>
		/// Passed to ReportTable.PerformLayout after a table's measuring pass.
		/// </summary>
		private DeviceInfo _info;
		private readonly FontCache _fontCache = new FontCache();

		private float _documentHeight;
		/// <summary>
		/// True while FormatRegion is building the lines of table cells. It keeps _lines from being
		/// recreated by nested calls, sends new lines into _cellLines, and makes FormatTableRegion
		/// cut those cell lines back out of _lines.
		/// </summary>
		private bool _genTableStripes;

		/// <summary>
		/// The value 6 means no cell alignment override. FormatTableRegion sets the cell's jc here
		/// before formatting a cell and puts 6 back afterwards, and FormatRegion overrides the
		/// paragraph jc only when this value differs from 6.
		/// </summary>
		private byte _cellAlignment = 6; //QPC10223

		/// <summary>
		/// Lines of the cell being formatted. FormatTableRegion sets it to null before each cell,
		/// so FormatRegion starts a new list, and then hands the list to the cell as its Lines.
		/// </summary>
		private System.Collections.ArrayList _cellLines = null;

		private StyleSheet _styleSheet;

		/// <summary>
		/// Indexed by a character format's iFontIndex. When it is null, GetFontForCharFormat uses a
		/// default FontInfo2 instead.
		/// </summary>
		private readonly System.Collections.Generic.IList<FontInfo2> _fontTable;
		private System.Collections.Generic.IList<int>            _colorTable;
		/// <summary>
		/// Output of formatting with bGenStripes set; positions and heights in each entry are in
		/// inches.
		/// </summary>
		private System.Collections.Generic.List<LayoutLine>            _lines;

		private ParagraphList _paraList;

		private RichTextDocument.PictureTable  _pictureTable;

		private TableList _tableList;

		private TextBuffer _textBuffer;
		private TextRunList _textRuns;

		/// <summary>
		/// Indexed by a character format's hrefIndex; negative indexes carry no hyperlink.
		/// </summary>
		private System.Collections.Generic.IList<string> _hyperlinks;

		#endregion // Fields

		#region Constructor & Destructor

		/// <summary>
		/// Only the font table is set; Clone uses this constructor and fills the other fields
		/// itself.
		/// </summary>
		public LayoutEngine(System.Collections.Generic.IList<FontInfo2> fontTable)
		{
			this._fontTable = fontTable;
		}

		/// <summary>
		/// Every list is kept by reference, so later changes to them show up in the next Format
		/// call.
		/// </summary>
		public LayoutEngine(DeviceInfo info, StyleSheet styleSheet, System.Collections.Generic.IList<FontInfo2> fontTable, ParagraphList papList, TextRunList textRuns, TextBuffer text, RichTextDocument.PictureTable pictTable, System.Collections.Generic.IList<int> colors, TableList tableList, System.Collections.Generic.IList<string> hyperlinks)
		{
			_info = info;
			_styleSheet = styleSheet;
			_paraList = papList;
			_textRuns = textRuns;
			_textBuffer = text;
			_fontTable = fontTable;
			_colorTable = colors;
			_pictureTable = pictTable;
			_tableList = tableList;
			_hyperlinks = hyperlinks;
		}

		/// <summary>
		/// Drops references to the document data and leaves the other fields as they are.
		/// FormatRegion reads _textBuffer first, so Format must not be called after this.
		/// </summary>
		public void Dispose()
		{
			_styleSheet = null;
			_paraList = null;
			_colorTable = null;
			_textBuffer = null;
			_textRuns = null;
			_pictureTable = null;
			_tableList = null;
		}

		#endregion // Constructor

		#region Public properties

		/// <summary>
		/// Height in inches set by the last Format call.
		/// </summary>
		public float DocumentHeight
		{
			get { return this._documentHeight; }
			set { this._documentHeight = value; }
		}

		/// <summary>
		/// Turns a color table index into a Color, and indexes past the end of the table give
		/// black. A table value of 0x010101 is replaced by 0 before Color.FromArgb builds the
		/// color.
		/// </summary>
		private Color GetColorByIndex(int index)
		{
			if (index >= _colorTable.Count)
			{
				return Color.Black;
			}
			int argb = _colorTable[index];
			switch (argb)
			{
				case 0x010101:
					argb = 0;
					break;
			}
			return Color.FromArgb(argb);
		}

		#endregion // Public properties

		#region Formatting and render

		/// <summary>
		/// Performs formatting of given RichText buffer.
		/// </summary>
		/// <param name="docWidth">Formatting Virtual Document Width.</param>
		/// <param name="bMultiline">Format multiline flag.</param>
		public void Format(float docWidth, bool bMultiline)
		{
			PointF pt = PointF.Empty;

			// Formats the whole buffer, from index 0 through Length - 1, storing lines, and keeps
			// the height that results.
			SizeF szf = FormatRegion(pt, docWidth, 0, (int)(_textBuffer.Length - 1), true, bMultiline);

			DocumentHeight = szf.Height;
		}

		public float FindLinePositionLessEqual(float pos)
		{
			if (_lines == null)
				return 0;

			int count = this._lines.Count;

			float currPos = 0;
			for (int i = 0; i < count; i++)
			{
				LayoutLine line = _lines[i];

				if (!line.isTableLine)
				{
					if (pos < currPos + line.lineHeight)
					{
						return currPos;
					}
					else
					{
						currPos += line.lineHeight;
					}
				}
				else
				{
					if (pos < currPos + line.lineHeight)
					{
						// The table is found by the char position that AddTable stored in the
						// line's first piece. If no table is found, the table line is stepped over
						// as one block.
						ReportTable table = _tableList.GetTableAtPos(line.GetPiece(0).tableIndex);
						if (table == null)
						{
							currPos += line.lineHeight;
							continue;
						}

						float height = 0;
						for (int j = 0; j < table.Rows.Count; j++)
						{
							SplitTableRow rowInfo = (SplitTableRow)table.Rows[j];
							// Hidden rows add no height.
							if (!rowInfo.Visible) continue;

							int realRowIndex;
							LayoutRow layoutRow = table.GetLayoutRow(j, out realRowIndex);

							bool isBreakFound = false;
							bool isRowCut = false;

							// A row that starts above the running position and ends below pos
							// can't be stepped over whole. The break is looked for inside it,
							// using the cell with the most lines as the guide.
							if (layoutRow.Bounds.Y < currPos)
							{
								if (pos < layoutRow.Bounds.Bottom)
								{
									isRowCut = true;
									// Position before the row's border, spacing and padding are
									// added; it is returned on the second call for a split row.
									float firstChunkheight = currPos;

									// We need to cut table row in some way.
									ReportTableCell cellWithMaxLines = ReportTable.GetCellWithMaxLines(rowInfo);
									if (cellWithMaxLines == null) { break; }
									float rowBorderAndSpaceHeight = 0;
									rowBorderAndSpaceHeight += cellWithMaxLines.Attributes.BorderBottomThickness;
									rowBorderAndSpaceHeight += table.CellSpacingBottom;
									rowBorderAndSpaceHeight += rowInfo.CellSpacing.Top.Value;
									rowBorderAndSpaceHeight += rowInfo.CellPadding.Top.Value;
									rowBorderAndSpaceHeight += rowInfo.BorderWidth.Top; 
									currPos += rowBorderAndSpaceHeight;

									// Steps through that cell's lines up to the one that contains
									// pos.
									for (int lineIndex = 0; lineIndex < cellWithMaxLines.Lines.Count; lineIndex++)
									{
										float cellLineHeight = ((LayoutLine)cellWithMaxLines.Lines[lineIndex]).lineHeight;
										if (pos < currPos + cellLineHeight)
										{
											isBreakFound = true;
											break;
										}
										else
										{
											currPos += cellLineHeight;
										}
									}

									if (isBreakFound)
									{
										// First split of this row: the row is flagged, the rows
										// after it are reset through ResetComingRows, and the top
										// of the line containing pos is returned.
										if (!rowInfo.hasSplit && currPos < layoutRow.Bounds.Bottom)
										{
											rowInfo.hasSplit = true;
											rowInfo.isFirstSplitDone = true;
											table.ResetComingRows(j);
											return currPos;
										}

										// The first call after a split returns the position from
										// before the row border and clears isFirstSplitDone; later
										// calls return the line position again.
										if (rowInfo.hasSplit && currPos < layoutRow.Bounds.Bottom)
										{
											if (rowInfo.isFirstSplitDone)
											{
												rowInfo.isFirstSplitDone = false;
												return firstChunkheight;
											}
											else
												return currPos;
										}
									}
								}
							}

							if (!isRowCut)
							{
								// Height of a whole row: its bounds height plus the bottom
								// spacing, padding and border that follow it.
								height = 0;
								height += layoutRow.Bounds.Height;
								height += table.CellSpacingBottom;
								height += rowInfo.CellSpacing.Bottom.Value;
								height += rowInfo.CellPadding.Bottom.Value;
								height += rowInfo.BorderWidth.Bottom;
							}

							if (pos < currPos + height)
							{
								return currPos;
							}
							else
							{
								currPos += height;
							}

						}
					}
					else
					{
						currPos += line.lineHeight;
					}
				}
			}

			return currPos;
		}

		/// <summary>
		/// Performs formatting and clipping by height of given RichText buffer.
		/// </summary>
		/// <param name="origin">Document coordinates relative to the original document.</param>
		/// <param name="docWidth">Formatting Virtual Document Width.</param>
		/// <param name="startFormatPos">Position of the First Character in the RichText buffer to be formatted.</param>
		/// <param name="endFormatPos">Position of the Last Character in the RichText buffer to be formatted.</param>
		/// <param name="bGenStripes">Whether the formatted lines are stored.</param>
		/// <param name="bMultiline">MultiLine Flag.</param>
		/// <returns>Size of the formatted region.</returns>
		public SizeF FormatRegion(PointF origin, float docWidth, int startFormatPos, int endFormatPos, bool bGenStripes, bool bMultiline)
		{			
			// Returns an empty size when there is no text or there are no runs. Two nested loops
			// do the work. The outer loop takes a segment of text that shares one run and one
			// paragraph, and the inner loop fits that segment onto lines, adding pieces to curLine
			// and closing lines as it goes. With bGenStripes false nothing is added to _lines, so
			// the call only measures. The tab code uses this with bMultiline false to get the
			// width of the text after a tab, and the table code uses it for each cell.
			if (this._textBuffer.Length == 0 || this._textRuns.Count == 0)
				return SizeF.Empty;

			SizeF szFormatted = SizeF.Empty;
			BulletInfo Pn = null;
			
			float lineX = 0, docHeight = 0;

			SizeF textRect = SizeF.Empty;
			LayoutLine curLine = null;
			bool bParaStart = true;

			// Line spacing, ascent and descent of the current run.
			float lineLeadingTypo = 0;
			float lineAscentTypo = 0;
			float lineDescentTypo = 0;
			float lineTypoExcludingExternalLeading = 0;
			// bounds to ajust vertical position.
			float maxAscentOnLine = 0;
			float maxDescentOnLine = 0;
			float maxLeadingOnLine = 0;

			float supersubshift = 0;
			float maxLineWidth = 0;

			string str = null;

			int startRun = 0;
			int curLineCount = 0;
			int endEntryPos = 0;

			//variables that hold parameters of Paragraph
			ParagraphList.ParagraphEntry pap = null;
			ParagraphList.ParagraphEntry currentPap;

			ParagraphProperties pf = null;

			//variables that hold parameters of TextRun
			CharacterProperties pchpFromStyle;
			CharacterProperties chp = null;

			Font font = null;
			FontFamily fontFamily;

			//Variables that hold Colors
			Color foreColor = Color.Black;
			Color textBackColor = Color.Empty;

			string hyperlink = null;
			bool formatStopped = false;
	
			// _lines is recreated only by a storing call outside table cell generation; while
			// _genTableStripes is set, nested calls append to the same list.
			if (bGenStripes && !_genTableStripes)
                _lines = new List<LayoutLine>();

			// A 1x1 bitmap supplies a Graphics for MeasureString and its DpiX; both are disposed
			// at the end of the method.
			Bitmap bmp = new Bitmap(1, 1);
			Graphics g = Graphics.FromImage(bmp);

			// Keeps the paragraph numbering bullet from being added more than once per paragraph;
			// it is cleared when a new paragraph begins.
			bool bulletApplied = false;

			for (int textIndex = startFormatPos; textIndex <= endFormatPos;)
			{
				// currentPap keeps the previous segment's paragraph, and a new segment is read
				// once textIndex reaches endEntryPos. When textIndex is exactly one past the
				// previous paragraph's CharPosition, that paragraph has just ended. Its dyaAfter,
				// divided by 1440 to get inches, is added to docHeight and to the last stored
				// line, and the line maxima and the bullet flag are reset.
				currentPap = pap;

				pap = this._paraList.GetPap(textIndex);

				//Take Paragraph parameters from current pap.
				if (textIndex == startFormatPos || textIndex >= endEntryPos)
				{
					//if previous textIndex points to end of paragraph character.
					if (currentPap != null && textIndex == (currentPap.CharPosition + 1))
					{
						// Add line-spacing After
						if (curLineCount > 0)
						{
							if (bGenStripes)
							{
								_lines[_lines.Count - 1].lineHeight += ((float)pf.dyaAfter / TwipsPerInch);
								docHeight += ((float)pf.dyaAfter / TwipsPerInch);
							}
							else
							{
								docHeight += ((float)pf.dyaAfter / TwipsPerInch);
							}
						}
	
						maxAscentOnLine = 0;
						maxDescentOnLine = 0;
						maxLeadingOnLine = 0;

						bulletApplied = false;
					}

					// Uses the run that covers textIndex, or else the next run after it. Between
					// runs the style's character format applies until that next run starts.
					TextRun run = _textRuns.FindTextRun(textIndex) ?? _textRuns.FindNextRun(textIndex);

					// endEntryPos ends the segment at the first of these: the run start when
					// textIndex lies before it, the run end, one past the paragraph mark, and one
					// past endFormatPos. Example: a run starting at 10 with Len 5, textIndex 12, a
					// paragraph mark at 13 and endFormatPos 20. The run end gives 15, the
					// paragraph mark cuts it to 14, and 14 stays.
					if (run == null)
					{
						endEntryPos++;
					}
					else
					{
						// Calculate run boundaries
						if (run.Start > textIndex)
						{
							endEntryPos = run.Start;
						}
						else
						{
							endEntryPos = ( run.Start + run.Len );
						}

						// if end of Chp run is outside of par - do not change pap
						if (((pap.CharPosition + 1) < endEntryPos))
						{
							endEntryPos = (pap.CharPosition + 1);
						}
					}

					if (endEntryPos > (endFormatPos + 1))
					{
						endEntryPos = endFormatPos + 1;
					}

					if (run != null)
					{
						// Rejects a run with negative length, or one reaching past the buffer,
						// before any text is read from it.
						if (run.Start > (run.Start + run.Len) || (run.Start + run.Len) > _textBuffer.Length)
						{
							throw new RenderException("Incorrect textrun coordinates");
						}
					}

					//Take paragraph parameters
					if (pap.m_papmod == null)
					{
						// Without modifications, the style sheet's own ParagraphProperties object
						// is used, which is why code below copies pf before changing it.
						pf = _styleSheet[pap.m_styleIndex].m_pap;
					}
					else
					{
						// Modifications are applied to a copy so the style sheet entry stays
						// unchanged.
						pf = new ParagraphProperties();
						_styleSheet[pap.m_styleIndex].m_pap.CopyTo(pf);
						pap.m_papmod.ApplyParaFormat(pf);
					}

					//Take chp parameters first from current pChp 
					pchpFromStyle = _styleSheet[pap.m_styleIndex].m_pap.m_chp;
					
					if (run == null || textIndex < run.Start)
					{
						chp = new CharacterProperties();
						// This is the area that does not belong to any Run, so we copy the paragraph style's character format
						pchpFromStyle.CopyTo(chp);
					}
					else
					{
						// Character format for text inside a run, built by GetCachedChp from the
						// style format and the run.
						chp = this._textRuns.GetCachedChp(pchpFromStyle, run);
					}

					//determine new colors for this span
					foreColor = GetColorByIndex(chp.textColor);
					// A backColor of 0 means no background; Color.Empty makes the render code skip
					// the fill.
					textBackColor = (chp.backColor == 0) ? Color.Empty : GetColorByIndex(chp.backColor);

					font = GetFontForCharFormat(chp);

					// font properties
					fontFamily = font.FontFamily;

					// Calculate the line height
					int nLineSpacing = fontFamily.GetLineSpacing(font.Style);
					// Font design units are turned into inches: points divided by 72, then per em
					// unit. Example: a 12 pt font with em height 2048 gives 12 / 72 / 2048 inch
					// per unit, so a line spacing of 2355 units becomes about 0.192 inch.
					float mul = font.SizeInPoints / 72.0f / fontFamily.GetEmHeight(font.Style);

					lineLeadingTypo = nLineSpacing * mul;

					// Calculate line ascent height (Gdi+ cell ascent)
					lineAscentTypo = fontFamily.GetCellAscent(font.Style) * mul;

					// Calculate line descent height (Gdi+ cell descent)
					lineDescentTypo = fontFamily.GetCellDescent(font.Style) * mul;

					// Calculate supersub shift 
					if (chp.supersubscript != 0)
					{
						if(chp.supersubscript == 1)
						{
							// Example: with 0.2 inch line spacing, a superscript moves up 0.0954
							// inch and a subscript moves down 0.0276 inch.
							supersubshift = (SuperscriptShiftScaler * lineLeadingTypo);
						}
						else
						{
							supersubshift = (-Subscriptshiftscaler * lineLeadingTypo);
						}
					}
					else
					{
						supersubshift = 0;
					}

					// Space in the font's line spacing beyond ascent plus descent.
					lineTypoExcludingExternalLeading = (lineLeadingTypo - (lineDescentTypo + lineAscentTypo));

					// A line's height is built from the largest ascent, descent and extra leading
					// of all segments placed on it; these maxima restart when a line closes.
					if (lineAscentTypo > maxAscentOnLine)
					{
						maxAscentOnLine = lineAscentTypo;
					}

					if (lineDescentTypo > maxDescentOnLine)
					{
						maxDescentOnLine = lineDescentTypo;
					}

					if (lineTypoExcludingExternalLeading > maxLeadingOnLine)
					{
						maxLeadingOnLine = lineTypoExcludingExternalLeading;
					}

					//Format and layout textruns untill run end index
					startRun = textIndex;
					//get new text

					str = _textBuffer.GetChars(textIndex, (endEntryPos - textIndex));
					// -1 means normal text, not belonging to any hyperlink.
					hyperlink = (chp.hrefIndex < 0) ? null : this._hyperlinks[(int)chp.hrefIndex];

					// Caps text is upper-cased with the invariant culture, and that text is both
					// measured and stored.
					if (chp.bCaps)
					{
						str = str.ToUpper(CultureInfo.InvariantCulture);
					}

					// textIndex jumps to the segment end here. The inner loop then works on str
					// and startRun, and only the table code changes textIndex again.
					textIndex += (endEntryPos - textIndex);

					//if hidden text, skip
					if (chp.bHidden)
						continue;
				}

				// charsFit counts the characters that fit on the current line. lineStartX is the
				// line's left edge in inches after paragraph indents and any bullet, and lineX is
				// where the next piece goes.
				int charsFit = 0;
				float lineStartX = 0;

				while (str.Length != 0)
				{
					int linesFilled;

					// At the first piece of a cell during the table line pass, the cell's line
					// list and its first line are created. That line starts a paragraph, so the
					// first-line indent applies.
					if (_cellLines == null && _genTableStripes)
					{
						_cellLines = new System.Collections.ArrayList();

						// Create a new line
						curLine = new LayoutLine();
						if (bGenStripes)
						{
							_lines.Add(curLine);
							_cellLines.Add(curLine);
						}

						// Count # of lines
						++curLineCount;

						bParaStart = true;

						if (bParaStart)
						{
							//set para start indent
							curLine.bParaStart = true;

							lineStartX = ((float)(pf.dxaLeft + pf.dxaFirst) / TwipsPerInch);

							lineX = lineStartX;
						}
						else
						{
							lineStartX = ((float)pf.dxaLeft / TwipsPerInch);

							lineX = lineStartX;
						}

						bParaStart = false;
					}

					// A new line begins whenever the previous one was closed. A paragraph's first
					// line starts at dxaLeft plus dxaFirst, later lines start at dxaLeft, and both
					// are divided by 1440. Example: dxaLeft 720 and dxaFirst 360 start the first
					// line at 0.75 inch and the others at 0.5 inch.
					if (curLine == null)
					{
						// Create a new line
						curLine = new LayoutLine();
						if (bGenStripes)
						{
							this._lines.Add(curLine);
							if (this._genTableStripes)
								this._cellLines.Add(curLine);
						}

						// Count # of lines
						curLineCount++;

						if (bParaStart)
						{
							//set para start indent
							curLine.bParaStart = true;

							lineStartX = (((float)(pf.dxaLeft + pf.dxaFirst) / TwipsPerInch));
							lineX = lineStartX;
						}
						else
						{
							lineStartX = (((float)pf.dxaLeft / TwipsPerInch));
							lineX = lineStartX;
						}
						bParaStart = false;
					}
	
					//Set textrun rectangle width to available document width
					textRect.Width = (docWidth - lineX - pf.dxaRight / TwipsPerInch) * g.DpiX;

					//Set textrun rectangle height to text height
					textRect.Height = font.GetHeight(g) + 1;

					// Layout textrun
					StringFormat format = new StringFormat(StringFormat.GenericTypographic);
	
					//available horizontal space fits in charactersFitted number of letters
					format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;

					if (pf.nowordwrap)
					{
						format.FormatFlags |= StringFormatFlags.NoWrap;
					}
					format.Alignment = StringAlignment.Near;

					// QPC10223
					if (_cellAlignment != 6 && _genTableStripes && pf.jc != _cellAlignment)
					{
						ParagraphProperties cellPf = new ParagraphProperties();
						pf.CopyTo(cellPf);
						cellPf.jc = _cellAlignment;
						pf = cellPf;
					}

					// During measuring, jc 1 centers and jc 2 aligns right. The renderers read jc
					// again from LayoutLine.justify, where 3 means justified.
					switch (pf.jc)
					{
						case 1:
							format.Alignment |=  StringAlignment.Center;
							break;
						case 2:
							format.Alignment |= StringAlignment.Far;
							break;
					}

					if (pf.righttoleft)
					{
						curLine.righttoleft = 1;
					}

					SizeF textSize = Size.Empty;

					bool fIsPicture = false;
					float yDiff = 0;

					// A table mark at the segment start leads to two passes. This first pass
					// formats every cell without storing lines, so each cell records a minimum
					// size, and then lays out the table with PerformLayout. When storing, a table
					// line holding one table piece is added, followed by a fresh line. textIndex
					// and startRun are put back, so the check after this block finds the same
					// table mark.
					if (_textBuffer.GetChar(startRun) == TableMarkChar)
					{
						int oldStartRun = startRun;
						int oldTextIndex = textIndex;

						// There is a sub-table
						ReportTable childTable = _tableList.GetTableAtPos(startRun);
                        // When no table exists for this mark, the inner loop ends and the segment
                        // is left as it is.
                        if(childTable == null) { break; }
						if (bGenStripes)
						{
							curLine = new LayoutLine();
							this._lines.Add(curLine);
						}

						childTable.SuspendLayout();

						// Cells are laid out within docWidth less the right indent.
						startRun = FormatTableRegion(childTable, origin, docWidth - pf.dxaRight / TwipsPerInch, startRun, -1, false, true);

						if (_textBuffer.GetChar(startRun) == TableEndMarkChar)
						{
							childTable.ResumeLayout();
							childTable.PerformLayout(_info);

							// Change positions which made by Nested-Table back to parent
							textIndex = oldTextIndex;
							startRun = oldStartRun;

							if (bGenStripes)
							{
								curLine.lineHeight += childTable.GetHeight();
								curLine.AddTable(lineX, childTable.CharPosition);

								// Create a new line
								curLine = new LayoutLine();
								this._lines.Add(curLine);

								// Count # of lines
								curLineCount++;
							}
						}
						else
						{
							childTable.ResumeLayout();
						}
					}

					// Second pass: cells are formatted again, this time with their lines stored in
					// each cell's list. The returned position must be the table end mark, or a
					// RenderException is thrown. The end mark and the character after it are
					// skipped, the table's height is added to docHeight, and a new paragraph-start
					// line is added to _lines.
					if (_textBuffer.GetChar(startRun) == TableMarkChar)
					{
						ReportTable childTable = _tableList.GetTableAtPos(startRun);
                        if(childTable == null) { break; }
						_genTableStripes = true;

						startRun = FormatTableRegion(childTable, origin, docWidth - pf.dxaRight / TwipsPerInch, startRun, -1, true, true);

						if (_textBuffer.GetChar(startRun) == TableEndMarkChar)
						{
							startRun++;

							textIndex = startRun;
							textIndex++;

							this._genTableStripes = false;
							this._cellLines = null;

							curLine = new LayoutLine();
							this._lines.Add(curLine);
							curLine.bParaStart = true;
							curLineCount++;

							str = string.Empty;

							docHeight += childTable.Bounds.Height;
						}
						else
						{
							throw new RenderException("Table problem: at pos " + startRun.ToString() + " in m_text");
						}
					}
					else if (chp.fSpec != 0 && str[0] == '\0')
					{
						textSize = _pictureTable.GetPictureSize(startRun);

						fIsPicture = true;

						if (lineX == lineStartX)
						{
							charsFit = 1;
						}
						else if ((lineX + textSize.Width) > docWidth)
						{
							charsFit = 0;
						}
						else
						{
							charsFit = 1;
						}

						if (charsFit > 0)
						{
							//Check if the image has to be moved to the new line
							RichTextDocument.PictureTable.PictureEntry pictureEntry = this._pictureTable.GetItemAtCharPos(startRun);

							// Pictures that reach the right edge, and metafile pictures, raise the
							// line's ascent to their height. Other pictures keep the line metrics
							// and record in yDiff how much taller than the ascent they are.
							if (pictureEntry != null && ((lineX + textSize.Width) >= docWidth || pictureEntry.Info.pictType == PictureInfo.PictureType.EMF || pictureEntry.Info.pictType == PictureInfo.PictureType.WMETAFILE))
							{
								maxAscentOnLine = Math.Max(maxAscentOnLine, textSize.Height);
							}
							else
							{
								yDiff = maxAscentOnLine < textSize.Height ? textSize.Height - maxAscentOnLine : 0;
							}
						}

						// convert size into pixels
						textSize.Width = textSize.Width * g.DpiX;
						textSize.Height = textSize.Height * g.DpiX;
					}
					else
					{
						ParagraphNumbering pn = pf.m_bulletFormat;

						// The paragraph's numbering bullet is placed before the first text of the
						// paragraph, and only when its level is not 0.
						if (pn.pn && !bulletApplied)
						{
							bulletApplied = true;
							if (pn.pnlevel != 0)
							{
								if (pf.m_bulletFormat.m_pn_chp.fontSizeH == 0)
								{
									pn.m_pn_chp.fontSizeH = chp.fontSizeH;
								}
								Font bulletFont = GetFontForCharFormat(pn.m_pn_chp);
								// add bullet
								Pn = new BulletInfo { Str = pn.pntext, CharFormat = chp, FontFamily = bulletFont.FontFamily, X = lineX };
								int charsFitBullet = 0;
							
								var bulletFontInfo = new BulletFontInfo(foreColor, textBackColor, bulletFont.Size, format);
								
								float bulletWidth = ApplyBullet(g, curLine, textRect, Pn, bulletFontInfo, ref charsFitBullet, ref maxAscentOnLine, ref maxDescentOnLine);
								float indent = 0f;

								// Text starts at the largest of three distances: the numbering
								// indent, the bullet width, and the distance from lineX to
								// dxaLeft. Example: pnindent 360 gives 0.25 inch and the bullet is
								// 0.1 inch wide, while dxaLeft 720 with lineX 0 gives 0.5, so the
								// text moves 0.5 inch right.
								float pnIndent = ((float)pn.pnindent) / TwipsPerInch;
								if (pnIndent < bulletWidth)
								{
									indent = bulletWidth;
								}
								else
								{
									indent = pnIndent;
								}
								float offset = ((float)pf.dxaLeft / TwipsPerInch - lineX); 
								if (indent < offset)
								{
									indent = offset;
								}
								lineX += indent;
								lineStartX += indent;

								curLine.contentWidth += indent;
								// Set textrun rectangle width to available document width minus margins.
								textRect.Width = (docWidth - lineX - pf.dxaRight / TwipsPerInch) * g.DpiX;
								Pn = null;
							}
						}

						// CR LF and LF become single CRs, so the break checks below only look for
						// '\r'.
						str = NormalizeLineFeeds(str);

						if(font.GdiCharSet == ShiftJisCharSet)
						{
							format.Trimming = StringTrimming.Word;
						}

						textSize = g.MeasureString(str, font, textRect, format, out charsFit, out linesFilled);

						// MeasureString can count text past a line break, so charsFit is cut at
						// the first CR.
						int lineBreakIndex = str.IndexOf('\r');

						if (lineBreakIndex != -1 && lineBreakIndex < charsFit)
						{
							charsFit = lineBreakIndex;
						}

						if (lineX != lineStartX && charsFit < str.Length)
						{
							int breakIndex = str.IndexOf('\r');
							if (charsFit >= str.Length && breakIndex != -1)
							{
								charsFit = breakIndex;
							}
						}
						// When MeasureString reports that the whole string fits but its right edge
						// would pass docWidth, nothing fits on this line; the comparison is done
						// in decimal.
						if ((decimal)(lineX * g.DpiX + textSize.Width) > (decimal)(docWidth * g.DpiX) && str.Length == charsFit)
						{
							charsFit = 0;
						}

						// This handles fitted text that does not end at the line break and holds
						// no space, which would cut a word in two. Unless the line starts at x 0
						// or the whole string fits, charsFit becomes 0 and the word moves to the
						// next line.
						if (lineBreakIndex != charsFit)
						{
							string fittedText = str.Substring(0, charsFit);
							int lastSpaceIndex = fittedText.LastIndexOf(" ");
							if (lastSpaceIndex != -1)
							{
								if (lastSpaceIndex > charsFit)
								{
									charsFit = 0;
								}
								else if (fittedText.Length > charsFit)
								{
									charsFit = 0;
								}
							}
							//QPC 8638
							else if (lineX != 0 && charsFit < str.Length)
							{
								charsFit = 0;
							}
						}
					}

					// Nothing fits, or x is past the width. A line that holds content is closed
					// here: its height comes from the maxima plus line spacing, plus dyaBefore on
					// a paragraph's first line. With bMultiline false, formatting stops after this
					// line. The maxima restart from the current run, and a CR at the front of str
					// is consumed as a paragraph end. An empty line, with x still at its start,
					// falls through so something is placed on it.
					if ((0 == charsFit) || (lineX >= docWidth))
					{
						if (lineX != lineStartX)
						{
							curLine.lineHeight = maxAscentOnLine + maxDescentOnLine + maxLeadingOnLine;
							CalcLineSpacing(pf.lineSpacing, maxAscentOnLine, ref curLine);

							if (curLine.bParaStart)
							{
								float indent = ((float)pf.dyaBefore / (float)TwipsPerInch);
								curLine.lineHeight += indent;
								curLine.baseLinePos += indent;
							}

							docHeight += curLine.lineHeight;
							
							curLine = null;
							if (!bMultiline)
							{
								formatStopped = true;
								break;
							}

							// Reset max Ascent, Descent, Leading
							maxAscentOnLine = lineAscentTypo;
							maxDescentOnLine = lineDescentTypo;
							maxLeadingOnLine = lineTypoExcludingExternalLeading;

							if (str.Length == 1 && str[0] == '\r')
							{
								bParaStart = true;
								str = string.Empty;
								continue;
							}

							if (str.Length > 0 && str[0] == '\r')
							{
								bParaStart = true;
								str = str.Substring(1);
								continue;
							}
							if (textRect.Width <= 0)
							{
								curLine = null;
							}
							continue;
						}
					}
					//Next, check if there are TABs in the line of text
					bool bContainsTabs = false;
					int tabPos = 0;
					for (; tabPos < charsFit; tabPos++)
					{
						if (str.Length > tabPos && str[tabPos] == '\t')
						{
							bContainsTabs = true;
							break;
						}
					}
					// The width FormatRegion returns is the largest right edge, in pixels, of
					// pieces without tabs.
					if (!bContainsTabs)
					{
						if (lineX * (float)g.DpiX + textSize.Width > maxLineWidth)
						{
							maxLineWidth = lineX * (float)g.DpiX + textSize.Width;
						}
					}

					if (bContainsTabs)
					{
						float baseLinePos;

						if (tabPos != 0)
						{
							// find string before tab for adding to line
							string sBeforeTab = str.Substring(0, tabPos);

							SizeF size = g.MeasureString(sBeforeTab, font, textRect, format, out charsFit, out linesFilled);

							curLine.lineHeight = maxAscentOnLine + maxDescentOnLine + maxLeadingOnLine;
							CalcLineSpacing(pf.lineSpacing, maxAscentOnLine, ref curLine);

							if (curLine.bParaStart)
							{
								float indent = ((float)pf.dyaBefore / (float)TwipsPerInch);
								curLine.lineHeight += indent;
								curLine.baseLinePos += indent;
							}

							curLine.justify = pf.jc;
            
							curLine.rightIndent = ((float)pf.dxaRight / (float)TwipsPerInch);

							baseLinePos = CalculateYOffset(lineAscentTypo, lineDescentTypo, chp.vPosition, ref maxAscentOnLine, ref maxDescentOnLine);

							// lineX moves by the text width unless the piece was drawn as a
							// bullet, which has already moved lineX by its own width.
							bool advanceLineX = Pn == null;
							float wordWidth = size.Width / (float)g.DpiX;
							
							if (bGenStripes)
							{
								// A piece that is exactly a middle dot before a tab is treated as
								// a bullet. It is stored with a tab appended at the bullet's x and
								// measured on its own.
								if (IsBullet(sBeforeTab))
								{
									if (Pn == null)
									{
										Pn = new BulletInfo
										     {
											     X = lineX, 
												 Supersubshift = supersubshift, 
												 Str = sBeforeTab, 
												 CharFormat = chp, 
												 FontFamily = font.FontFamily
										     };
									}

									float bulletWidth = g.MeasureString(Pn.Str, font, textRect, format, out charsFit, out linesFilled).Width / (float)g.DpiX;
									float bulletYShift = CalculateYOffset(lineAscentTypo, lineDescentTypo, chp.vPosition, ref maxAscentOnLine, ref maxDescentOnLine);

									curLine.AddPiece(Pn.Str + "\t", Pn.X, bulletWidth, lineLeadingTypo, bulletYShift + Pn.Supersubshift, font, foreColor, textBackColor);

									Pn = null;
									advanceLineX = false;

									lineX += bulletWidth;
								}
								else
								{
									// A bullet still waiting in Pn is added before the text piece.
									if (Pn != null)
									{
										var fontInfo = new BulletFontInfo(foreColor, textBackColor, font.Size, format);
										ApplyBullet(g, curLine, textRect, Pn, fontInfo, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine);
										Pn = null;

										advanceLineX = true;
									}

									curLine.AddPiece(sBeforeTab + "\t", lineX, wordWidth, lineLeadingTypo, baseLinePos + supersubshift, font, foreColor, textBackColor);
								}
							}

							curLine.contentWidth += size.Width / (float)g.DpiX;
							
							if (advanceLineX)
							{
								lineX += wordWidth;
							}
						}
						else
						{
							// set but only for the tab
							curLine.justify = pf.jc;
            
							curLine.rightIndent = ((float)pf.dxaRight / (float)TwipsPerInch);

							baseLinePos = CalculateYOffset(lineAscentTypo, lineDescentTypo, chp.vPosition, ref maxAscentOnLine, ref maxDescentOnLine);

							if (bGenStripes)
							{
								curLine.AddPiece("\t", lineX, 0, lineLeadingTypo, baseLinePos + supersubshift, font, foreColor, textBackColor);
							}
						}

						float stop;
						byte tabtype;
						float prevLineX;

						// FindTabStop gets lineX plus origin.X, where nested measuring calls pass
						// the outer lineX as origin.X. It returns the stop position and its type
						// byte.
						if (pf.FindTabStop(lineX + origin.X, pf.dxaLeft, out stop, out tabtype))
						{
							prevLineX = lineX;
							byte stoptype = (byte)(tabtype & 7);
							// Example: a type byte of 18 gives stop type 18 & 7 = 2, which is
							// right, and leader (18 >> 3) & 7 = 2, which is drawn with "- ".
							byte leaderType = (byte)((tabtype >> 3) & 7);

							// Left and bar stops only move x to the stop.
							if (stoptype == TabLeft || stoptype == TabBar)
							{
								lineX = stop;
							}
							else if (stoptype == TabRight)
							{
								// determine end of textstring
								int j = (startRun + tabPos + 1);
								// j ends at the next tab or CR after this tab, or at endFormatPos.
								// The text in between is measured with a one-line FormatRegion
								// call that stores nothing.
								for(; j < endFormatPos; j++)
								{
									if (_textBuffer.GetChar(j) == '\t' || _textBuffer.GetChar(j) == '\r') break;
								}

								float realspace = stop - lineStartX;

								PointF pointf = origin;
								pointf.X = lineX;

								SizeF remainSize = FormatRegion(pointf, (docWidth - pf.dxaRight / TwipsPerInch - lineX), (startRun + tabPos + 1), j, false, false);
								// Right stop: the following text ends at the stop if it fits
								// before it. Example: stop 4 inch, lineStartX 0, lineX 1 and
								// following text 1 inch wide give lineX 3. When it does not fit, x
								// stays where it is.
								if (remainSize.Width <= realspace - lineX)
								{
									if (leaderType != 0)
									{
										// Gap in inches between the current x and the start of the
										// right-aligned text, which the leader fills.
										float codeSize = (realspace - remainSize.Width - lineX);

										string leaderAlign;
										switch (leaderType)
										{
											case 5:
												leaderAlign = "= ";
												break;
											case 2:
												leaderAlign = "- ";
												break;
											case 3:
												leaderAlign = "_";
												break;
											default:
												leaderAlign = ". ";
												break;
										}
										int leaderCharsFit;
										int leaderLinesFilled;
										SizeF wordSize = g.MeasureString(leaderAlign, font, textRect, format, out leaderCharsFit, out leaderLinesFilled);
							
										// convert float to pixel
										float tmpTabSize = codeSize * (float)g.DpiX;

										// The leader count is the gap in pixels divided by the
										// width of one leader unit, rounded down. Example: a 1
										// inch gap at 96 DPI over an 8 pixel unit gives 12 copies.
										// The leftover, tmp, shifts the leader right so it ends
										// against the text.
										int tmpGenStr = (int)((tmpTabSize) / wordSize.Width);
										if (tmpGenStr > 0)
										{
											string tabStr = string.Empty;
											for (int i = 0; i < tmpGenStr; i++)
											{
												tabStr += leaderAlign;
											}
											wordSize = g.MeasureString(tabStr, font, textRect, format, out leaderCharsFit, out leaderLinesFilled);

											float tmp = tmpTabSize - wordSize.Width;
											if (tmp < 0)
											{
												tmp = 0;
											}
											else
											{
												tmp /= (float)g.DpiX;
											}
											if (Pn != null)
											{
												var fontInfo = new BulletFontInfo(foreColor, textBackColor, font.Size, format);
												ApplyBullet(g, curLine, textRect, Pn, fontInfo, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine);
												Pn = null;
											}

											curLine.AddPiece(tabStr, lineX + tmp, wordSize.Width, lineLeadingTypo, baseLinePos + supersubshift, font, foreColor, textBackColor);
										}
									}

									lineX = realspace - remainSize.Width;
								}
							}
							else if (stoptype == TabCenter)
							{
								int j = (startRun + tabPos + 1);
								for(; j < endFormatPos; j++)
								{
									if (_textBuffer.GetChar(j) == '\t' || _textBuffer.GetChar(j) == '\r') break;
								}

								float realspace = stop - lineStartX;

								PointF pointf = origin;
								pointf.X = lineX;

								SizeF remainSize = FormatRegion(pointf, (docWidth - pf.dxaRight / TwipsPerInch - lineX), (startRun + tabPos + 1), j, false, false);
								// Center stop: the following text is centered on the stop when
								// half its width fits. Example: stop 3, lineStartX 0 and text 1
								// inch wide give lineX 2.5.
								if (remainSize.Width / 2.0f <= (realspace - lineX))
								{
									lineX = realspace - (remainSize.Width / 2.0f);
								}
							}
							else if (stoptype == TabDecimal)
							{
								int j = (startRun + tabPos + 1);
								int decimalindex = j;
								bool decimalfound = false;

								// Scans the characters after the tab for a '.', and the search
								// stops at the first character that is not a digit.
								for (; decimalindex < endFormatPos; decimalindex++)
								{
									if (_textBuffer.GetChar(decimalindex) == '.')
									{
										decimalfound = true;
										break;
									}
									else if (!Char.IsNumber(_textBuffer.GetChar(decimalindex)))
									{
										break;
									}
								}

								for (; j < endFormatPos; j++)
								{
									if (_textBuffer.GetChar(j) == '\t' || _textBuffer.GetChar(j) == '\r') break;
								}

								float realspace = stop - lineStartX;

								PointF pointf = origin;
								pointf.X = lineX;

								SizeF remainSize;
								// When a point is found, the measured range ends at decimalindex +
								// 1, inclusive, so it takes the point and one character after it.
								// Otherwise the text up to the next tab or CR is measured, as for
								// a right stop.
								if (decimalfound)
								{
									remainSize = FormatRegion(pointf, (docWidth - pf.dxaRight / TwipsPerInch - lineX), (startRun + tabPos + 1), (decimalindex + 1), false, false);
								}
								else
								{
									remainSize = FormatRegion(pointf, (docWidth - pf.dxaRight / TwipsPerInch - lineX), (startRun + tabPos + 1), j, false, false);
								}
								if (remainSize.Width <= realspace - lineX)
								{
									lineX = realspace - remainSize.Width;
								}
							}

							// add contentwidth
							float width = lineX - prevLineX;

							// Only forward moves add to contentWidth.
							if (width > 0)
								curLine.contentWidth += width;
						}
						else
						{
							prevLineX = lineX;

							// default tab tabsize
							lineX = DefaultTabWidthIn * g.DpiX * (int)((lineX + DefaultTabWidthIn) / DefaultTabWidthIn) / g.DpiX;

							// add contentwidth
							float width = lineX - prevLineX;

							if (width > 0) curLine.contentWidth += width;
						}

						// The text through the tab is consumed, and the inner loop measures the
						// rest from the new x.
						str = str.Substring(tabPos + 1);
						startRun = (startRun + tabPos + 1);
					}
					else
					{
						// The rest of the segment fits. It is stored as one piece, the line stays
						// open for the next segment, and the inner loop ends.
						if (charsFit >= str.Length)
						{
							curLine.lineHeight = maxAscentOnLine + maxDescentOnLine + maxLeadingOnLine;
							CalcLineSpacing(pf.lineSpacing, maxAscentOnLine, ref curLine);

							if (curLine.bParaStart)
							{
								// The amount in twips to be added before the paragraph.
								float indent = ((float)pf.dyaBefore / (float)TwipsPerInch);
								curLine.lineHeight += indent;
								curLine.baseLinePos += indent;
							}

							curLine.justify = pf.jc;
            
							curLine.rightIndent = ((float)pf.dxaRight / (float)TwipsPerInch);
							
							float baseLinePos = CalculateYOffset(lineAscentTypo, lineDescentTypo, chp.vPosition, ref maxAscentOnLine, ref maxDescentOnLine);

							float wordWidth = textSize.Width / (float)g.DpiX;

							if (bGenStripes)
							{
								if (_genTableStripes)
								{
									float yPos = baseLinePos + supersubshift;

									if (!fIsPicture)
									{
										if (Pn != null)
										{
											var fontInfo = new BulletFontInfo(foreColor, textBackColor, font.Size, format);
											ApplyBullet(g, curLine, textRect, Pn, fontInfo, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine);
											Pn = null;
										}

										curLine.AddPiece(str, lineX, wordWidth, lineLeadingTypo, yPos, font, foreColor, textBackColor, hyperlink);
									}
									else
									{
										curLine.AddPicture(lineX, yDiff, _pictureTable.GetPictureIndex(startRun));
									}
								}
								else if (!fIsPicture)
								{
									if (Pn != null)
									{
										var fontInfo = new BulletFontInfo(foreColor, textBackColor, font.Size, format);
										ApplyBullet(g, curLine, textRect, Pn, fontInfo, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine);
										Pn = null;
									}
									curLine.AddPiece(str, lineX, wordWidth, lineLeadingTypo, baseLinePos + supersubshift, font, foreColor, textBackColor, hyperlink);
								}
								else
								{
									curLine.AddPicture(lineX, yDiff, _pictureTable.GetPictureIndex(startRun));
								}
							}

							lineX += wordWidth;
							curLine.contentWidth += wordWidth;
							break;
						}

						//add chunk that fits
						curLine.contentWidth += (textSize.Width / (float)g.DpiX);

						// Kept apart from charsFit because the ApplyBullet calls below overwrite
						// charsFit through their ref parameter.
						int nFitCharsCont = charsFit;
						bool needTruncate = false;

						// text with \r at the start is not split into lines by MeasureString
						if (nFitCharsCont == 0 && str.Length > 0 && str[0] == '\r')
						{
							nFitCharsCont = 1;
							needTruncate = str.Length != 1;
						}

						// Nothing fits even at the start of a line. The whole rest of the segment
						// is stored on this line, the line closes, and the inner loop ends. A
						// vPosition raises the line maxima and offsets the piece in the same way
						// as CalculateYOffset.
						if (nFitCharsCont == 0)
						{
							curLine.lineHeight = maxAscentOnLine + maxDescentOnLine + maxLeadingOnLine;
							CalcLineSpacing(pf.lineSpacing, maxAscentOnLine, ref curLine);

							if (curLine.bParaStart)
							{
								float indent = ((float)pf.dyaBefore / (float)TwipsPerInch);
								curLine.lineHeight += indent;
								curLine.baseLinePos += indent;
							}

							curLine.justify = pf.jc;
							
							curLine.rightIndent = ((float)pf.dxaRight / (float)TwipsPerInch);

							float dDiffAuto = lineAscentTypo;

							// Calculate Y-offset by vPosition property.
							if (chp.vPosition != 0)
							{
								float vPos = (float)chp.vPosition / 72f;

								//QPC 8048
								if (vPos > 0)
								{
									if ((lineAscentTypo + vPos) > maxAscentOnLine)
									{
										maxAscentOnLine = lineAscentTypo + vPos;
									}
								}
								else
								{
									if ((lineDescentTypo - vPos) > maxDescentOnLine)
									{
										maxDescentOnLine = lineDescentTypo - vPos;
									}
								}
								dDiffAuto += vPos;
							}

							if (bGenStripes)
							{
								if (_genTableStripes)
								{
									float yPos = dDiffAuto + supersubshift;
									
									if (!fIsPicture)
									{
										if (Pn != null)
										{
											var fontInfo = new BulletFontInfo(foreColor, textBackColor, font.Size, format);
											ApplyBullet(g, curLine, textRect, Pn, fontInfo, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine);
											Pn = null;
										}

										curLine.AddPiece(str, lineX, textSize.Width / (float)g.DpiX, lineLeadingTypo, yPos, font, foreColor, textBackColor, hyperlink);
									}
									else
									{
										curLine.AddPicture(lineX, yDiff, _pictureTable.GetPictureIndex(startRun));
									}
								}
								else if (!fIsPicture)
								{
									if (Pn != null)
									{
										var fontInfo = new BulletFontInfo(foreColor, textBackColor, font.Size, format);
										ApplyBullet(g, curLine, textRect, Pn, fontInfo, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine);
										Pn = null;
									}

									curLine.AddPiece(str, lineX, textSize.Width / (float)g.DpiX, lineLeadingTypo, dDiffAuto + supersubshift, font, foreColor, textBackColor, hyperlink);
								}
								else
								{
									curLine.AddPicture(lineX, yDiff, _pictureTable.GetPictureIndex(startRun));
								}
							}

							docHeight += curLine.lineHeight;

							curLine = null;
							if (!bMultiline)
							{
								formatStopped = true;
								break;
							}

							if (str.Length == 1 && str[0] == '\r')
							{
								bParaStart = true;
							}

							// Reset max Ascent, Descent, Leading
							maxAscentOnLine = lineAscentTypo;
							maxDescentOnLine = lineDescentTypo;
							maxLeadingOnLine = lineTypoExcludingExternalLeading;
							break;
						}
						else
						{
							// Part of the segment fits: the fitted characters become a piece and
							// the line closes. A picture that is not followed by a CR keeps the
							// line open instead and moves x by its width.
							curLine.lineHeight = maxAscentOnLine + maxDescentOnLine + maxLeadingOnLine;
							CalcLineSpacing(pf.lineSpacing, maxAscentOnLine, ref curLine);

							if (curLine.bParaStart)
							{
								// The amount in twips to be added before the paragraph.
								float indent = ((float)pf.dyaBefore / (float)TwipsPerInch);
								curLine.lineHeight += indent;
								curLine.baseLinePos += indent;
							}

							curLine.justify = pf.jc;
            
							curLine.rightIndent = ((float)pf.dxaRight / (float)TwipsPerInch);

							float baseLinePos = CalculateYOffset(lineAscentTypo, lineDescentTypo, chp.vPosition, ref maxAscentOnLine, ref maxDescentOnLine);

							if (bGenStripes)
							{
								if (_genTableStripes)
								{
									float yPos = baseLinePos + supersubshift;

									if (!fIsPicture)
									{
										if (Pn != null)
										{
											var fontInfo = new BulletFontInfo(foreColor, textBackColor, font.Size, format);
											ApplyBullet(g, curLine, textRect, Pn, fontInfo, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine);
											Pn = null;
										}

										curLine.AddPiece(str.Substring(0, nFitCharsCont), lineX, textSize.Width / (float)g.DpiX, lineLeadingTypo, yPos, font, foreColor, textBackColor, hyperlink);
									}
									else
									{
										curLine.AddPicture(lineX, yDiff, _pictureTable.GetPictureIndex(startRun));
									}
								}
								else if (!fIsPicture)
								{
									if (Pn != null)
									{
										var fontInfo = new BulletFontInfo(foreColor, textBackColor, font.Size, format);
										ApplyBullet(g, curLine, textRect, Pn, fontInfo, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine);
										Pn = null;
									}

									curLine.AddPiece(str.Substring(0, nFitCharsCont), lineX, textSize.Width / (float)g.DpiX, lineLeadingTypo, baseLinePos + supersubshift, font, foreColor, textBackColor, hyperlink);
								}
								else
								{
									curLine.AddPicture(lineX, yDiff, _pictureTable.GetPictureIndex(startRun));
								}
							}

							docHeight += curLine.lineHeight;

							if(fIsPicture && startRun < _textBuffer.Length - 1 && _textBuffer.GetChar(startRun + 1) != '\r')
							{
								float pictureWidth = textSize.Width / (float)g.DpiX;
								lineX += pictureWidth;
								curLine.contentWidth += pictureWidth;
							}
							else
							{
								curLine = null;
								if (!bMultiline)
								{
									formatStopped = true;
									break;
								}
								// Reset max Ascent, Descent, Leading
								maxAscentOnLine = lineAscentTypo;
								maxDescentOnLine = lineDescentTypo;
								maxLeadingOnLine = lineTypoExcludingExternalLeading;
							}
						}

						// When the last fitted character ends a line, the next line starts a
						// paragraph, unless it was a leading CR with more text after it. Otherwise
						// a CR or LF right after the fitted text is consumed too, so the next line
						// does not begin with it.
						if (nFitCharsCont > 0)
						{
							char ch = str[nFitCharsCont - 1];
							if (ch == '\n' || ch == '\r')
							{
								if (!needTruncate)
								{
									bParaStart = true;
								}
							}
							else
							{
								// Truncate one more character, if following character is '\r'
								if ((nFitCharsCont < (str.Length - 1)))
								{
									ch = str[nFitCharsCont];

									if (ch == '\n' || ch == '\r')
									{
										nFitCharsCont++;
									}
								}
							}
						}

						str = str.Substring(nFitCharsCont);
						startRun += nFitCharsCont;

						if (str.Length == 1 && str[0] == '\r')
						{
							bParaStart = true;
							str = string.Empty;
						}
					}
				}

				if (formatStopped)
				{
					break;
				}
			}

			// The last line is still open after the loops, so its height is added here.
			if (curLine != null)
			{
				docHeight += curLine.lineHeight;
			}
			szFormatted.Height = docHeight;
			// maxLineWidth is in pixels; the returned width and height are both in inches.
			szFormatted.Width = maxLineWidth / (float)g.DpiX;

			g.Dispose();
			bmp.Dispose();
			
			return szFormatted;
		}

		/// <summary>
		/// Adds the pending bullet as a piece, with a tab appended, at bulletInfo.X, using the
		/// bullet's font family at fontInfo.FontSize, and returns its width in inches. The line
		/// maxima grow to the bullet's ascent and descent, and MeasureString's count overwrites the
		/// caller's charsFit.
		/// </summary>
		private static float ApplyBullet(Graphics g, LayoutLine curLine, SizeF layoutArea, BulletInfo bulletInfo, BulletFontInfo fontInfo, ref int charsFit, ref float maxAscentOnLine, ref float maxDescentOnLine)
		{
			var fontAdj = new Font(bulletInfo.FontFamily, fontInfo.FontSize);
			float scale = fontAdj.SizeInPoints / 72f / bulletInfo.FontFamily.GetEmHeight(fontAdj.Style);

			// Calculate the line height
			float textHeight = bulletInfo.FontFamily.GetLineSpacing(fontAdj.Style) * scale;

			// Calculate line ascent height (Gdi+ cell ascent)
			float textAscent = bulletInfo.FontFamily.GetCellAscent(fontAdj.Style) * scale;

			// Calculate line descent height (Gdi+ cell descent)
			float textDescent = bulletInfo.FontFamily.GetCellDescent(fontAdj.Style) * scale;

			if (maxAscentOnLine < textAscent)
			{
				maxAscentOnLine = textAscent;
			}

			if (maxDescentOnLine < textDescent)
			{
				maxDescentOnLine = textDescent;
			}

			// Measure the bullet
			int linesFilled;
			float width = (g.MeasureString(bulletInfo.Str, fontAdj, layoutArea, fontInfo.StringFormat, out charsFit, out linesFilled).Width / g.DpiX);

			float baseLinePos = CalculateYOffset(textAscent, textDescent, bulletInfo.CharFormat.vPosition, ref maxAscentOnLine, ref maxDescentOnLine);

			curLine.AddPiece(bulletInfo.Str + "\t", bulletInfo.X, width, textHeight, baseLinePos + bulletInfo.Supersubshift, fontAdj, fontInfo.TextColor, fontInfo.BackColor);
			return width;
		}

		private static bool IsBullet(string str)
		{
			// True only for a one-character string holding a middle dot (U+00B7).
			return str.Length == 1 && str[0] == '\u00B7'; 
		}

		private static float CalculateYOffset(float lineAscentTypo, float lineDescentTypo, int vPosition, ref float maxAscentOnLine, ref float maxDescentOnLine)
		{
			// Returns a piece's baseline offset in inches: the run's ascent plus vPosition / 72. A
			// positive shift can raise the line's max ascent, and a negative one its max descent.
			// Example: ascent 0.15 and vPosition 6 give 0.15 + 0.0833 = 0.2333, and the max ascent
			// rises to at least that.
			float baseLinePos = lineAscentTypo;
			if (vPosition != 0)
			{
				var vOffset = vPosition / 72f;

				if (vOffset > 0)
				{
					if ((lineAscentTypo + vOffset) > maxAscentOnLine)
					{
						maxAscentOnLine = lineAscentTypo + vOffset;
					}
				}
				else
				{
					if ((lineDescentTypo - vOffset) > maxDescentOnLine)
					{
						maxDescentOnLine = lineDescentTypo - vOffset;
					}
				}

				baseLinePos += vOffset;
			}
			return baseLinePos;
		}

		/// <summary>
		/// Scans a table's structure characters, starting after the table mark at startFormatPos,
		/// keeping track of row and column, and formats each cell's text range through
		/// FormatRegion. In the measuring pass, with _genTableStripes false, each cell gets a
		/// minimum size from the result and the row height. In the line pass, the cell keeps the
		/// lines gathered in _cellLines. Returns the index of the table end mark, or the buffer
		/// length when no end mark is found.
		/// </summary>
		private int FormatTableRegion(ReportTable table, PointF origin, float docWidth, int startFormatPos, int endFormatPos, bool bGenStripes, bool bMultiline)
		{
			int currentColumn = -1;
			int currentRow = -1;
			int line = 0;
			startFormatPos++;

			// Lines appended to _lines while cells are formatted are removed at the end; this
			// count marks where they begin.
			if (_genTableStripes)
				line = this._lines.Count;

			char cElmt = this._textBuffer.GetChar(startFormatPos);

			while (true)
			{
				switch (cElmt)
				{
					case RowMarkChar:
						currentRow++;
						break;
					case RowEndMarkChar:
						currentColumn = -1;
						break;
					case CellMarkChar:
						currentColumn++;
						
						ReportTableCell cell = table.GetCellAt(currentRow, currentColumn);
						
						// A cell mark with no matching cell is skipped.
						if (cell == null)
						{
							startFormatPos++;
							cElmt = _textBuffer.GetChar(startFormatPos);
							continue;
						}
						PointF orig = origin;
						orig.X = 0;
						// The width from the cell replaces docWidth. A result of 0 falls back to
						// the cell's xWidth converted to inches.
						docWidth = cell.GetContentlayoutWidth(docWidth, table.isDesignTime);
						//QPC10516
						if (docWidth == 0)
						{
							docWidth = ReportTableCell.CalculateValue(null, cell.TableCellInfo.xWidth, UnitType.Inch);
						}

						_cellLines = null;

						//QPC 8453
						_cellAlignment = cell.TableCellInfo.jc;

						SizeF cellSize = FormatRegion(orig, docWidth, (int)cell.CurrentPosition,
							(int)(cell.EndPosition - 1), bGenStripes, bMultiline);

						_cellAlignment = 6; //Reset cellAlignment to default

						if (!_genTableStripes)
						{
							cell.SetMinSize(cellSize, ((SplitTableRow)table.Rows[currentRow]).TableRowInfo.m_height);
						}

						cell.Lines = _cellLines;

						break;
				}

				startFormatPos++;

				if (startFormatPos >= this._textBuffer.Length)
					return startFormatPos;

				cElmt = this._textBuffer.GetChar(startFormatPos);
				if (cElmt == TableEndMarkChar)
				{
					if (_genTableStripes)
					{
						// The nested FormatRegion calls added the cell lines to _lines. They are
						// removed here and kept only in each cell's Lines list.
						this._lines.RemoveRange(line, this._lines.Count - line);
					}
					break;
				}
			}

			return startFormatPos;
		}

		/// <summary>
		/// Builds the GDI+ font for a character format. The face comes from the font table, or from
		/// a default FontInfo2 when there is no table, and the style from the bold, italic, strike
		/// and underline flags. The size is fontSizeH halved: 24 gives 12 pt, and 0 or less gives 1
		/// pt. Super- and subscript text takes 65% of that, so 12 pt becomes 7.8 pt. Any exception
		/// gives Arial 10 regular from the cache.
		/// </summary>
		private Font GetFontForCharFormat(CharacterProperties chp)
		{
			try
			{
				FontInfo2 font = null;

				// Get Font from charFormat's fontIndex
			    if (_fontTable == null)
			    {
			        font = new FontInfo2();
			    }
			    else
			    {
			        font = _fontTable[(int)chp.iFontIndex];
			    }

                FontStyle fontStyle = FontStyle.Regular;
				if (chp.bBold)
				{
					fontStyle |= FontStyle.Bold;
				}

				if (chp.bItalic)
				{
					fontStyle |= FontStyle.Italic;
				}

				if (chp.bStrike)
				{
					fontStyle |= FontStyle.Strikeout;
				}

				if (chp.underlineStyle != 0)
				{
					fontStyle |= FontStyle.Underline;
				}

				string fontFaceName = font.m_faceName;

				//Helvetica and Courier are replaced by installed fonts
				if (string.IsNullOrEmpty(fontFaceName) || fontFaceName == "Helvetica")
				{
					fontFaceName = "Arial";
				}
				else if (fontFaceName == "Courier")
				{
					fontFaceName = "Courier New";
				}

				float fontSize = (chp.fontSizeH <= 0) ? 1f : chp.fontSizeH / 2f;

				//Calculate sub/super script text sizes
				if (chp.supersubscript != 0)
				{
				    fontSize *= 0.65f;
				}

			    return _fontCache.GetFont(fontFaceName, fontSize, fontStyle, (byte)font.charSet);
			}
			catch (Exception)
			{
				return _fontCache.GetFont("Arial", 10f, FontStyle.Regular);
			}
		}

		/// <summary>
		/// Sets the baseline at the line's max ascent, then applies the paragraph's line spacing to
		/// the lineHeight already built from ascent, descent and leading. Multiple spacing scales
		/// the height by dyaLine / 240, so 360 gives 1.5 times, and leaves the baseline where it
		/// is. A value of 0 changes nothing. A negative value sets the exact height |dyaLine| /
		/// 1440 inch and moves the baseline by the change. A positive value is a minimum: a 0.2
		/// inch line with dyaLine 360 becomes 0.25 inch, and its baseline moves down 0.05.
		/// </summary>
		private static void CalcLineSpacing(LineSpacing lineSpacing, float maxAscentOnLine, ref LayoutLine curline)
		{
			curline.baseLinePos = maxAscentOnLine;

			if (lineSpacing.fMultLinespace)
			{
				float multiple = (((float)lineSpacing.dyaLine) / 240f);

				curline.lineHeight *= multiple;
				return;
			}

			if (lineSpacing.dyaLine == 0)
			{
				return;
			}

			if (lineSpacing.dyaLine < 0)
			{
				// If the dyaLine field is negative, the line spacing is the absolute value of this member, 
				// regardless of the font size.

				var abs = -lineSpacing.dyaLine;
				var absInch = abs / TwipsPerInch;
				if (absInch > curline.lineHeight)
				{
					curline.baseLinePos += absInch - curline.lineHeight;
				}
				else
				{
					curline.baseLinePos += absInch - curline.lineHeight;
				}

				curline.lineHeight = absInch;
				return;
			}

			// Only move back and add if provided linespacing exceeds current linespacing
			float newLineHeight = (((float)lineSpacing.dyaLine) / TwipsPerInch);

			if (newLineHeight <= curline.lineHeight) 
			{
				return;
			}

			float dLineShift = newLineHeight - curline.lineHeight;

			curline.lineHeight = newLineHeight;

			curline.baseLinePos += dLineShift;
		}

		/// <summary>
		/// Render specified area
		/// </summary>
		/// <param name="g">Graphics where to render</param>
		/// <param name="outRect">Area in inches</param>
		/// <param name="startOffset">Start offset in inches</param>
		/// <param name="endOffset">End offset in inches</param>
		public void Render(Graphics g, RectangleF outRect, float startOffset, float endOffset)
		{
			// outRect is in inches, and textRect is the same area in device pixels. Lines are
			// drawn top down from outRect.Top. Drawing stops when a line would start below
			// outRect, or once endOffset inches have been drawn. startOffset is only passed on to
			// table rendering.
			RectangleF textRect = new RectangleF(outRect.Left * g.DpiX, outRect.Top * g.DpiY, outRect.Width * g.DpiX, outRect.Height * g.DpiY);

			if (null == this._lines)
			{
				return;
			}

			bool bRestoreTextRendering = false;
			System.Drawing.Text.TextRenderingHint oldTextRenderingHint = g.TextRenderingHint;
			// Single-bit and system-default hints are switched to ClearTypeGridFit for drawing and
			// restored at the end.
			switch (oldTextRenderingHint)
			{
				case System.Drawing.Text.TextRenderingHint.SystemDefault:
				case System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit:
				case System.Drawing.Text.TextRenderingHint.SingleBitPerPixel:
					bRestoreTextRendering = true;
					g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
					break;
			}

			RectangleF textRectF = RectangleF.Empty;
			textRectF.Y = outRect.Top;

			StringFormat format = new StringFormat(StringFormat.GenericTypographic) {FormatFlags = 0};

			int lineCount = this._lines.Count;

			textRectF.Y = textRect.Top;

			for (int i = 0; i < lineCount; i++)
			{
				LayoutLine curline = this._lines[i];
				
				float outRectYDevBottom = outRect.Bottom * g.DpiY;
				// check if top is outside of clipping area
				if( textRectF.Y > outRectYDevBottom )
				{
					break;
				}

				int pieceCount = curline.GetPieceCount();

				bool bLastParagraphLine = false;
				// The line is the last one of its paragraph when the next line starts a paragraph
				// or there is no next line.
				if (curline.justify == 3)
				{
					if (i < lineCount-1)
					{
						if (this._lines[i+1].bParaStart)
						{
							bLastParagraphLine = true;
						}
					}
					else if (i == lineCount-1)
					{
						bLastParagraphLine = true;
					}
				}

				// Justified lines that are not a paragraph's last line, have more than one piece
				// and hold no pictures are drawn word by word by RenderJustifiedLine.
				if (curline.justify == 3 && pieceCount > 1 && !bLastParagraphLine && !curline.ContainsImages)
				{
					RenderJustifiedLine(g, textRectF, format, textRect, curline);
				}
				else
				{
					float firstX = 0;
					for (int j = 0; j < pieceCount; j++)
					{
						LayoutLine.LinePiece piece = curline.GetPiece(j);

						if (0 == j)
						{
							firstX = piece.X * g.DpiX;
						}
						textRectF.X = textRect.Left + (piece.X * g.DpiX);
						textRectF.Width = textRect.Width - (piece.X * g.DpiX);
	
						// The box height is the piece's line spacing, cut at the bottom of
						// outRect.
						textRectF.Height = piece.fontHeightInch * g.DpiY;

						// clipping will occur later - we prefer DrawString to clip
						if( textRectF.Y + textRectF.Height > outRectYDevBottom ) 
						{
							textRectF.Height = outRectYDevBottom - textRectF.Y;
						}

						format.FormatFlags = 0;

						if (curline.justify == 2)
						{
							// Right-aligned lines are shifted by the width left over after their
							// content, measured from the first piece's x.
							float offset = (outRect.Width - curline.contentWidth) * g.DpiY - firstX;
							if (j == (pieceCount - 1))
							{
								//QPC 6988
    							if (pieceCount == 1)
									format.Alignment = StringAlignment.Near;
								else
								{
									//align right, no clipping
									format.Alignment = StringAlignment.Far;
									format.FormatFlags |= StringFormatFlags.FitBlackBox;
								}

								textRectF.X += offset;
								textRectF.Width -= offset;
							}
							else
							{
								//QPC 6988
    							format.Alignment = StringAlignment.Near;

								textRectF.X += offset;
								textRectF.Width -= offset;
								textRectF.X -= curline.rightIndent;
							}
						}
						
						// Pieces added by AddTable carry a table char position and are drawn by
						// the table list at the piece's origin in inches.
						if (piece.tableIndex != -1 && piece.pictureIndex == -1)
						{
							PointF tmpOrigin2 = new PointF(textRectF.X / g.DpiX, textRectF.Y / g.DpiY);
							this._tableList.RenderToGraphics(g, piece.tableIndex, tmpOrigin2, startOffset, endOffset);
						}
						else if (piece.pictureIndex == -1)
						{
							float ty = textRectF.Y;
							// A piece's top is the line's baseline less the piece's own offset
							// from it; ty puts the line top back afterwards.
							textRectF.Y += (curline.baseLinePos - piece.yOffset) * g.DpiY;

							if (curline.justify != 1 && curline.justify != 2 && (curline.justify != 3 || (curline.justify == 3 && bLastParagraphLine)))
							{
								format.Alignment = StringAlignment.Near;

								PointF tmpPoint = new PointF(textRectF.Left, textRectF.Top);

								// For left-aligned text, the background is filled at the measured
								// size of the piece, starting from the line top.
								Brush fontBrush = new SolidBrush(piece.color);

								if (piece.backColor != Color.Empty)
								{
									Brush fillBrush = new SolidBrush(piece.backColor);
							
									var sz = (g.MeasureString(piece.Text, piece.font, tmpPoint, format));
									g.FillRectangle(fillBrush, tmpPoint.X, ty, sz.Width, sz.Height);
									fillBrush.Dispose();
								}

								g.DrawString(piece.Text, piece.font, fontBrush, tmpPoint, format);
								fontBrush.Dispose();
							}
							else if (curline.justify == 2)
							{
								string text = piece.Text.TrimEnd();
								if (text.Length != 0)
								{
									if (curline.righttoleft != 0)
										format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

									Brush fontBrush = new SolidBrush(piece.color);

									if (piece.backColor != Color.Empty)
									{
										Brush fillBrush = new SolidBrush(piece.backColor);
										g.FillRectangle(fillBrush, textRectF.Left, ty, piece.width * g.DpiX, curline.lineHeight * g.DpiY);
										fillBrush.Dispose();
									}
									
									g.DrawString(text, piece.font, fontBrush, textRectF, format);

									fontBrush.Dispose();
								}
							}
							else if (curline.justify == 1)
							{
								format.Alignment = StringAlignment.Center;
								
								string text = piece.Text.TrimEnd();
								if (text.Length != 0)
								{
									format = new StringFormat(StringFormat.GenericTypographic);
									format.Alignment = StringAlignment.Near;
									format.FormatFlags = 0;

									if (curline.righttoleft != 0)
										format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

									// Centering shift: half of what the line's width leaves after
									// the content and the first piece's x.
									float usedWidth = (textRect.Width - curline.contentWidth * g.DpiX - firstX) / 2;
									textRectF.Width -= usedWidth;
									textRectF.X += usedWidth;
									Brush fontBrush = new SolidBrush(piece.color);

									if (piece.backColor != Color.Empty)
									{
										Brush fillBrush = new SolidBrush(piece.backColor);
										g.FillRectangle(fillBrush, textRectF.Left, ty, piece.width * g.DpiX, curline.lineHeight * g.DpiY);
										fillBrush.Dispose();
									}
									g.DrawString(text, piece.font, fontBrush, textRectF, format);
									fontBrush.Dispose();
								}
							}
							else if (curline.justify == 3)
							{
								// Reached for justified lines drawn piece by piece, such as a
								// single piece or a line with pictures; each piece is spread over
								// its own space.
								string text = piece.Text;
								// Trailing blanks of the last piece are not drawn.
								if ( j == (pieceCount -1) ) 
								{
									 text = text.TrimEnd();
								}

								format = new StringFormat(StringFormat.GenericTypographic);
								format.Alignment = StringAlignment.Near;
								format.FormatFlags = 0;
								Brush fontBrush = new SolidBrush(piece.color);

								CharacterRange[] characters = new CharacterRange[1];
								characters[0] = new CharacterRange(0, text.Length);
								format.SetMeasurableCharacterRanges(characters);

								if (text.Length != 0)
								{
									RectangleF layoutRect = g.MeasureCharacterRanges(text, piece.font, textRectF, format)[0].GetBounds(g);

									if (layoutRect.Width > textRect.Width)
									{
										// scale the text horizontally so that it fits the available width
										float extraSpace = (layoutRect.Width - textRect.Width) / textRect.Width;
										System.Drawing.Drawing2D.Matrix transform = g.Transform.Clone();
										
										g.ScaleTransform(1.0f + extraSpace,1.0f);
										g.DrawString(text, piece.font, fontBrush, textRectF, format);
										g.Transform = transform;
									}
									else
									{
										// A run of white space counts once, so "a  b c" gives 2.
										int numSpaces = 0;
										for (int idx = 0; idx < text.Length; ++idx)
										{
											if (Char.IsWhiteSpace(text[idx]))
											{
												++numSpaces;
												// skip duplicate white spaces
												for (; idx != text.Length - 1 && Char.IsWhiteSpace(text[idx + 1]);
													++idx);
											}
										}

										if (numSpaces == 0)
										{
											if (pieceCount > 1 && j == (pieceCount - 1))
											{
												StringFormat stringFormat = (StringFormat) format.Clone();
												stringFormat.Alignment = StringAlignment.Far;
												g.DrawString(text, piece.font, fontBrush, textRectF, stringFormat);
												format = stringFormat;
											}
											else
												g.DrawString(text, piece.font, fontBrush, textRectF, format);
										}
										else
										{
											int[] spaceIndex = new int[numSpaces];
											int counter = 0;
											for (int idx = 0; idx < text.Length; ++idx)
											{
												if (Char.IsWhiteSpace(text[idx]))
												{
													spaceIndex[counter++] = idx;
													for (; idx != text.Length - 1 && Char.IsWhiteSpace(text[idx + 1]);
														++idx);
												}
											}
											// Free space is the available width minus every word's
											// width, spread equally after each word. Example:
											// width 600 and words of 100, 150 and 110 leave 240,
											// so with two gaps each word is followed by 120 extra
											// pixels. The last word is drawn against the right
											// edge.
											int curIndex = 0;
											float curX = textRectF.Left;
											StringFormatFlags tmpFlags = format.FormatFlags;
											format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
											float freeSpace;
											if (pieceCount == 1)
												freeSpace = textRect.Width;
											else
											{
												freeSpace = piece.width*g.DpiX;
												textRectF.Width = freeSpace;
											}
											for (int idx = 0; idx < numSpaces; ++idx)
											{
												string word = text.Substring(curIndex, (spaceIndex[idx] - curIndex));
												if (word.Length != 0)
												{
													characters[0] = new CharacterRange(0, word.Length);
													format.SetMeasurableCharacterRanges(characters);
													layoutRect = g.MeasureCharacterRanges(word, piece.font, textRectF, format)
														[0].GetBounds(g);
													freeSpace -= layoutRect.Width;
												}
												curIndex = spaceIndex[idx];
											}

											string lastWord = text.Substring(curIndex);
											if (lastWord.Length != 0)
											{
												characters[0] = new CharacterRange(0, lastWord.Length);
												format.SetMeasurableCharacterRanges(characters);
												layoutRect = g.MeasureCharacterRanges(lastWord, piece.font, textRectF, format)
													[0].GetBounds(g);
												freeSpace -= layoutRect.Width;
												curIndex = 0;
											
												for (int idx = 0; idx < numSpaces; ++idx)
												{
													string word = text.Substring(curIndex,
														(spaceIndex[idx] - curIndex));
													if (word.Length != 0)
													{
														characters[0] = new CharacterRange(0, word.Length);
														format.SetMeasurableCharacterRanges(characters);
														RectangleF spaceRect = g.MeasureCharacterRanges(word, piece.font, textRectF, 
															format)[0].GetBounds(g);
														g.DrawString(word, piece.font, fontBrush, 
															new PointF(curX, textRectF.Top), format);
														curX += spaceRect.Width + freeSpace / numSpaces;
													}
													curIndex = spaceIndex[idx];
												}

												format.FormatFlags = tmpFlags;
												
												if (pieceCount == 1)
													g.DrawString(lastWord, piece.font, fontBrush, 
													new PointF(textRect.Right - layoutRect.Width, textRectF.Top), format);
												else
													g.DrawString(lastWord, piece.font, fontBrush,
													new PointF(textRectF.Right - layoutRect.Width, textRectF.Top), format);
											}
										}
									}
								}
								fontBrush.Dispose();
							}

							textRectF.Y = ty;
						}
						else
						{
							// The picture table works out the image's vertical position from the
							// piece top in inches and the line's baseline.
							float yPosition = this._pictureTable.CalculateImageYOffset(piece.pictureIndex, (textRectF.Y / g.DpiY) + piece.yOffset, curline.baseLinePos);

							//Render the image.
							this._pictureTable.Render(g, piece.pictureIndex, textRectF.X, yPosition * g.DpiY);
						}
					}
				}

				textRectF.Y += curline.lineHeight * g.DpiY;

				// endOffset is measured in inches from the top of the drawn area.
				if ((textRectF.Y - textRect.Top) >= (endOffset * g.DpiY))
				{
					// No need to render further
					break;
				}
			}

			if (bRestoreTextRendering)
			{
				g.TextRenderingHint = oldTextRenderingHint;
			}
		}

		public void RenderToPage(DrawCanvas page, PointF pageOffset, float docWidth, float startPos, float endPos)
		{
			// A 1x1 bitmap Graphics is made only for measuring the text of justified lines.
			using (var bmp = new Bitmap(1, 1))
			using (var g = Graphics.FromImage(bmp))
			{
				RenderToPage(g, page, pageOffset, docWidth, startPos, endPos);
			}
		}

		private void RenderToPage(Graphics graphics, DrawCanvas page, PointF pageOffset, float docWidth, float startPos, float endPos)
		{
			// Page units are inches. textRect.Y starts at pageOffset.Y - startPos, so the line at
			// document offset startPos lands on pageOffset.Y, and lines that end above it are
			// stepped over. Drawing stops at the first line whose document offset, plus
			// FloatRoundError, passes endPos.
			if (_lines == null)
			{
				return;
			}

			var outRect = new RectangleF(pageOffset.X, pageOffset.Y, docWidth, endPos - startPos);

			RectangleF textRect = RectangleF.Empty;
			textRect.Y = pageOffset.Y - startPos;

			int lineCount = _lines.Count;
			for (int i = 0; i < lineCount; i++)
			{
				LayoutLine curline = _lines[i];
				if( textRect.Y + curline.lineHeight < pageOffset.Y )
				{
					textRect.Y += curline.lineHeight;
				}
				else
				{
					if ((textRect.Y - pageOffset.Y + startPos + FloatRoundError) > endPos)
					{
						break;
					}

					// Bottom edge of the page area; text boxes that reach past it are cut to it.
					float clipBottomBorder = pageOffset.Y + endPos - startPos;

					int pieceCount = curline.GetPieceCount();

					bool bLastParagraphLine = false;

					// The line is the last one of its paragraph when the next line starts a paragraph
					// or there is no next line.
					if (curline.justify == 3)
					{
						if (i < lineCount-1)
						{
							if (_lines[i + 1].bParaStart)
								bLastParagraphLine = true;
						}
						else if (i == lineCount -1)
							bLastParagraphLine = true;
					}

					if (curline.justify == 3 && !bLastParagraphLine && graphics != null && !curline.ContainsImages)
					{
						RenderJustifiedLineToPage(textRect, curline, graphics, outRect, page);
					}
					else
					{
						float firstX = 0;
						for (int j = 0; j < pieceCount; j++)
						{
							LayoutLine.LinePiece piece = curline.GetPiece(j);

							if (0 == j)
							{
								firstX = piece.X;
							}
							textRect.X = outRect.Left + piece.X;
							textRect.Width = piece.width;
							textRect.Height = piece.fontHeightInch;

							//clipping will occur later --- we prefer DrawString to clip
							if( textRect.Y + textRect.Height > clipBottomBorder )
							{
								textRect.Height = clipBottomBorder - textRect.Y;
							}
							if (curline.justify == 2)
							{
								// Right alignment never moves a piece left of its own x: a
								// negative offset becomes 0, and then the right indent is taken
								// off.
								float offset = outRect.Width - curline.contentWidth - firstX;
								if (offset <= 0)
								{
									offset = 0;
								}

								textRect.X += offset;
								textRect.X -= curline.rightIndent;
							}

							if (piece.tableIndex != -1 && piece.pictureIndex == -1)
							{
								PointF tmpOrigin = new PointF(textRect.X, textRect.Y);
								this._tableList.RenderToPage(page, piece.tableIndex, pageOffset, tmpOrigin, docWidth, startPos, endPos);
							}
							else if (piece.pictureIndex == -1)
							{
								textRect.Y += curline.baseLinePos - piece.yOffset;
								// Trailing blanks are dropped before the empty check, so a blank
								// piece draws nothing.
								string pieceText = string.IsNullOrEmpty(piece.Text) ? string.Empty : piece.Text.TrimEnd();

								// Trailing blanks are kept for justified lines that are not the last of the paragraph.
								if (curline.justify == 3 && !bLastParagraphLine)
								{
									pieceText = piece.Text;
								}

								if (pieceText.Length != 0)
								{
									RectangleF layoutRect;

									bool isMarginLeftRight = false;

									if ((curline.justify != 1 && curline.justify != 2 && curline.justify != 3) || (curline.justify == 3 && bLastParagraphLine))
									{
										page.TextAlignment = TextAlignment.Left;
										// Left-aligned text gets a layout box 0.1 inch wider than
										// the piece.
										layoutRect = new RectangleF(textRect.Left, textRect.Top, textRect.Width + 0.1f, textRect.Height);
									}
									else
									{
										switch (curline.justify)
										{
											case 2: //right
												{
													page.TextAlignment = TextAlignment.Right;
													layoutRect = new RectangleF(textRect.Left, textRect.Top, textRect.Width, textRect.Height);
													break;
												}
											case 1: //center
												{
													float usedWidthInInch = (outRect.Width - curline.contentWidth - firstX) / 2;
													page.TextAlignment = TextAlignment.Center;
													layoutRect = new RectangleF(textRect.Left + usedWidthInInch, textRect.Top, textRect.Width, textRect.Height);
													break;
												}
											case 3: //justify
												{
													page.TextAlignment = TextAlignment.Justify;
													if (pieceCount == 1)
													{
														// A lone piece on a justified line is given the
														// width from its x to docWidth.
														layoutRect = new RectangleF(textRect.Left, textRect.Top, (docWidth - piece.X), textRect.Height);
													}
													else
													{
														layoutRect = new RectangleF(textRect.Left, textRect.Top, textRect.Width, textRect.Height);
													}

													break;
												}
											default:
												{
													layoutRect = new RectangleF();
													isMarginLeftRight = true;
													break;
												}
										}
									}


									if (!isMarginLeftRight)
									{
										// The page's back and fore colors are only set when they
										// differ from the piece's colors; centered text is filled
										// over its shifted layout box.
										if (piece.backColor != Color.Empty)
										{
											if (page.BackColor != piece.backColor)
												page.BackColor = piece.backColor;

											if (curline.justify == 1)
											{
												page.FillRect(layoutRect.Left, layoutRect.Top, layoutRect.Width, layoutRect.Height);
											}
											else
											{
												//QPC 9420
												page.FillRect(textRect.Left, textRect.Top, textRect.Width, textRect.Height);
											}
										}

										if (page.ForeColor != piece.color)
											page.ForeColor = piece.color;

										page.Font = GdiConversions.ToSection(piece.font);
										page.RightToLeft = curline.righttoleft != 0;
										// A piece with a hyperlink passes it on to DrawText with
										// the text.
										if(!string.IsNullOrEmpty(piece.hyperlink))
											page.DrawText(new []{piece.Text}, layoutRect.Left, layoutRect.Top, layoutRect.Width, layoutRect.Height, piece.hyperlink);
										else
											page.DrawText(new []{piece.Text}, layoutRect.Left, layoutRect.Top, layoutRect.Width, layoutRect.Height);
									}
								}

								// The baseline shift is undone so the next piece starts from the
								// line top.
								textRect.Y -= curline.baseLinePos - piece.yOffset;
							}
							else
							{
								// Pictures on centered lines are shifted by half the space left
								// after the content.
								float shiftX = 0;
								if (curline.justify == 1)
								{
									//center
									shiftX = (outRect.Width - curline.contentWidth) / 2;
								}

								float yPosition = this._pictureTable.CalculateImageYOffset(piece.pictureIndex, textRect.Y + piece.yOffset, curline.baseLinePos);
								this._pictureTable.RenderToPage(page, piece.pictureIndex, textRect.Left + shiftX, yPosition);
							}
						}
					}

					textRect.Y += curline.lineHeight;
				}
			}
		}

		/// <summary>
		/// Draws one justified line on a Graphics word by word, so the gaps between words grow to
		/// fill the line. Piece positions and widths are inches scaled by a fixed 96. The first
		/// loop takes every word's width off freeSpace, and the second draws the words and moves x
		/// by spaceWidth for each white space character. A first piece of one character plus a tab,
		/// followed by more pieces, is a bullet: it is left out of the space count, and the text
		/// after it starts at its own x.
		/// </summary>
		private static void RenderJustifiedLine(Graphics g, RectangleF textRect, StringFormat stringFormat, RectangleF outRectDev, LayoutLine lineDesc)
		{
			int pieceCount = lineDesc.GetPieceCount();
			if (pieceCount == 0)
				return;  // Unexpected

			#region Compute spaceWidth

			int whiteSpaceCount = 0;
			SizeF fittedPieceSize = SizeF.Empty;

			var oldFormatFlags = stringFormat.FormatFlags;
			stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

			var tmp = lineDesc.GetPiece(0);
			var tmpOriginX = tmp.X * 96;
			
			bool containsBulletRow = pieceCount > 1 && tmp.Text.Length == 2 && tmp.Text.Substring(1) == "\t";
			if (containsBulletRow)
			{
				tmpOriginX = lineDesc.GetPiece(1).X * 96;
			}

			// freeSpace starts as the width to the right of the first text piece's x. Example: 600
			// less an x of 48, less words totalling 312, leaves 240, and with 4 white space
			// characters spaceWidth is 60.
			float freeSpace = outRectDev.Width - tmpOriginX;

			//QPC 9647
			int startIndexOfPiece = FindFirstContentIndex(lineDesc.TextPieces, containsBulletRow);
			int endIndexOfPiece = FindLastContentIndex(lineDesc.TextPieces, containsBulletRow);

			for (int pieceIdx = 0; pieceIdx < pieceCount; pieceIdx++)
			{
				if (pieceIdx == 0 && containsBulletRow == true)
					continue;

				var piece = lineDesc.GetPiece(pieceIdx);

				fittedPieceSize.Width = piece.width * 96;
				fittedPieceSize.Height = (float)(int)Math.Ceiling((double)piece.font.GetHeight(g));

				string pieceString = GetPieceText(piece.Text, pieceIdx, startIndexOfPiece, endIndexOfPiece);

				// Allocate spaces for pieces from the free Space.
				whiteSpaceCount += GetWhiteSpaceCount(pieceString);

				var tmp2 = piece.Text.Trim();
				if (tmp2.Length == 0)
				{
					// A blank final piece marks the piece before it as the last piece, which
					// RenderJustifiedLineToPage reads.
					if (pieceIdx == pieceCount - 1 && (pieceIdx - 1) >=0 )
					{
						lineDesc.GetPiece(pieceIdx - 1).IsLastPiece = true;
					}
					continue;
				}

				string[] words = tmp2.Split(' ');
				int wordCount = words.Length;
				textRect.Width = fittedPieceSize.Width;
				textRect.Height = piece.font.Height;

				for (int i = 0; i < wordCount; i += 1)
				{
					string word = words[i];
					if (word.Length == 0)
						continue;

					CharacterRange[] neededWidthCCs = { new CharacterRange(0, word.Length) };
					stringFormat.SetMeasurableCharacterRanges(neededWidthCCs);
					neededWidthCCs[0] = new CharacterRange(0, word.Length);

					RectangleF layoutRect = g.MeasureCharacterRanges(word, piece.font, textRect, stringFormat)[0].GetBounds(g);
					freeSpace -= layoutRect.Width;
				}
			}
			
			// spaceWidth : free blank width in a row.
			float spaceWidth = 0;

			// If there are no white spaces, there are no gaps to distribute the extra space across.
			if (whiteSpaceCount == 0)
				spaceWidth = 0;
			else
				spaceWidth = freeSpace / whiteSpaceCount;

			#endregion // Compute spaceWidth

			#region Render text

			float tmpX = outRectDev.X + tmp.X * 96;
			int charsFitted = 0;

			for (int pieceIdx = 0; pieceIdx < pieceCount; pieceIdx++)
			{
				var piece = lineDesc.GetPiece(pieceIdx);

				// If containsBulletRow, the text after the bullet starts at its own position.
				if (pieceIdx == 1 && containsBulletRow == true)
					tmpX = outRectDev.X + piece.X * 96;

				fittedPieceSize.Width = piece.width * 96;
				fittedPieceSize.Height = piece.font.Height;

				string pieceString = GetPieceText(piece.Text, pieceIdx, startIndexOfPiece, endIndexOfPiece);

				if( pieceString.Length != 0 )
				{
					// We adjust dimension of text rect.
					textRect.Width = fittedPieceSize.Width;
					textRect.Height = piece.font.Height;

					float underlineStart = tmpX;
					float underlineEnd = 0;

					bool isTextUnderline = piece.font.Underline;
					float tmpY = textRect.Y;
					textRect.Y += (lineDesc.baseLinePos - piece.yOffset) * g.DpiY;

					Font layoutFont;

					// The underline style is removed from the drawing font and a line is drawn
					// instead, so the underline also runs under the widened gaps.
					if (isTextUnderline)
					{
						FontStyle style = FontStyle.Regular;
						if (piece.font.Bold)
							style |= FontStyle.Bold;
						if (piece.font.Italic)
							style |= FontStyle.Italic;
						if (piece.font.Strikeout)
							style |= FontStyle.Strikeout;

						layoutFont = new Font(piece.font, style);
					}
					else
					{
						layoutFont = new Font(piece.font, piece.font.Style);
					}

					var subTextSplited = SplitWordsAndSingleWhiteSpace(pieceString);
					for (int i = 0; i < subTextSplited.Count; i++)
					{
						var curText = subTextSplited[i];

						if (curText.Trim().Length == 0)
						{
							tmpX += spaceWidth;
							charsFitted++;
						}
						else
						{
							CharacterRange[] characters = { new CharacterRange(0, curText.Length) };
							stringFormat.SetMeasurableCharacterRanges(characters);
							characters[0] = new CharacterRange(0, curText.Length);

							RectangleF layoutRect = g.MeasureCharacterRanges(curText, piece.font, textRect, stringFormat)[0].GetBounds(g);

							Brush fontBrush = new SolidBrush(piece.color);
							g.DrawString(curText, layoutFont, fontBrush, new PointF(tmpX, textRect.Y), stringFormat);

							tmpX += layoutRect.Width;
							charsFitted++;
							fontBrush.Dispose();
						}
					}

					underlineEnd = tmpX;

					if (isTextUnderline)
					{
						int emHeight = piece.font.FontFamily.GetEmHeight(piece.font.Style);
						double scale = (double)piece.font.SizeInPoints / emHeight;
						float descent = (float)(piece.font.FontFamily.GetCellDescent(piece.font.Style) * scale);

						float lineHeight = piece.font.GetHeight(g);

						// The underline's y is the piece top plus the font height less half the
						// descent, and the pen width is 8% of the point size.
						float shifty2 = textRect.Y + lineHeight - descent / 2;
						Pen linePen = new Pen(piece.color) {Width = piece.font.SizeInPoints * 0.08f};

						Point startPoint = Point.Truncate(new PointF(underlineStart, shifty2));
						Point endPoint = Point.Truncate(new PointF(underlineEnd, shifty2));

						g.DrawLine(linePen, startPoint, endPoint);
						linePen.Dispose();
					}
					textRect.Y = tmpY;
					layoutFont.Dispose();
				}
			}
			
			#endregion // Render text

			// The caller's StringFormat gets back the flags it had before MeasureTrailingSpaces
			// was added.
			stringFormat.FormatFlags = oldFormatFlags;
		}

		internal static int GetWhiteSpaceCount(string text)
		{
			// Counts each white space character, repeated ones included, so "a b  c" gives 3; null
			// gives 0.
			return text != null ? text.Count(char.IsWhiteSpace) : 0;
		}

		/// <summary>
		/// Split words and separate any white space into single char
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		internal static List<string> SplitWordsAndSingleWhiteSpace(string text)
		{
			// Example: "ab  c" gives "ab", " ", " " and "c", and an empty string gives an empty
			// list.
			List<string> result = new List<string>();

			StringBuilder word = new StringBuilder();

			string tmpText = text;

			for (int i = 0; i < tmpText.Length; i++)
			{
				char c = tmpText[i];
				if (Char.IsWhiteSpace(c))
				{
					if (word.Length != 0)
					{
						result.Add(word.ToString());
						word.Length = 0;
					}

					result.Add(c.ToString(CultureInfo.InvariantCulture));
				}
				else
				{
					word.Append(c);
				}
			}

			if (word.Length != 0)
				result.Add(word.ToString());

			return result;
		}

		/// <summary>
		/// Returns the piece text with leading white space removed for pieces up to <paramref name="startIndex"/>
		/// and trailing white space removed for pieces from <paramref name="endIndex"/>.
		/// </summary>		
		internal static string GetPieceText(string originPieceText, int index, int startIndex, int endIndex)
		{
			// With no content piece both indexes are -1, so only TrimEnd applies. Example: index 0
			// with startIndex 1 and endIndex 3 trims only the start.
			string tmpText = originPieceText;

			if (index <= startIndex)
			{
				// This is first or single piece. Just TrimStart
				tmpText = tmpText.TrimStart();
			}

			if (index >= endIndex)
			{
				// This is last or single piece. 
				tmpText = tmpText.TrimEnd();
			}
			return tmpText;
		}

		/// <summary>
		/// Finds the index of the first piece that contains non-white-space text.
		/// If <paramref name="specialBulletsCase"/> is true, the first piece (the bullet) is skipped.
		/// </summary>
		/// <param name="textPieces"></param>
		/// <param name="specialBulletsCase"></param>
		/// <returns>The index, or -1 if there is none.</returns>
		internal static int FindFirstContentIndex(IList<LayoutLine.LinePiece> textPieces, bool specialBulletsCase)
		{
			for (int i = 0; i < textPieces.Count; ++i)
			{
				if (HasContent(textPieces[i].Text, specialBulletsCase, i))
					return i;
			}
			return -1;
		}

		private static bool HasContent(string text, bool specialBulletsCase, int pieceTextIndex)
		{
			// In the bullet case the first piece always counts as empty.
			if (pieceTextIndex == 0 && specialBulletsCase)
				return false;
			else
				return text.Trim().Length != 0;
		}

		/// <summary>
		/// Finds the index of the last piece that contains non-white-space text.
		/// (It is similar to FindFirstContentIndex) 
		/// </summary>
		/// <param name="textPieces"></param>
		/// <param name="specialBulletsCase"></param>
		/// <returns>The index, or -1 if there is none.</returns>
		internal static int FindLastContentIndex(IList<LayoutLine.LinePiece> textPieces, bool specialBulletsCase)
		{
			for (int i = textPieces.Count - 1; i >= 0; --i)
			{
				if (HasContent(textPieces[i].Text, specialBulletsCase, i)) 
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Page version of RenderJustifiedLine. Words are measured with MeasureString and drawn
		/// through DrawCanvas.DrawText; the work is in inches times 96, divided by 96 when calling
		/// the page. With a background color each word is filled together with the gap after it, so
		/// the fill is continuous. The last word of the last piece, or of a piece flagged
		/// IsLastPiece, is filled without a gap.
		/// </summary>
		internal static void RenderJustifiedLineToPage(RectangleF textRect, LayoutLine lineDesc, Graphics graphics, RectangleF outRect, DrawCanvas page)
		{
			int pieceCount = lineDesc.GetPieceCount();
			if (pieceCount == 0)
				return;  // Unexpected

			#region Compute spaceWidth

			int whiteSpaceCount = 0;
			SizeF fittedPieceSize = SizeF.Empty;

			StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
			stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

			var tmp = lineDesc.GetPiece(0);
			var tmpOriginX = tmp.X * 96;  // Location uses inch.

			bool containsFirstBulletString = pieceCount > 1 && tmp.Text.Length == 2 && tmp.Text.Substring(1) == "\t";
			if (containsFirstBulletString)
			{
				tmpOriginX = lineDesc.GetPiece(1).X * 96;
			}

			float freeSpace = (outRect.Width * 96) - tmpOriginX;
			int startIndexOfPiece = FindFirstContentIndex(lineDesc.TextPieces, containsFirstBulletString);
			int endIndexOfPiece = FindLastContentIndex(lineDesc.TextPieces, containsFirstBulletString);

			for (int pieceIdx = 0; pieceIdx < pieceCount; pieceIdx++)
			{
				if (pieceIdx == 0 && containsFirstBulletString == true)
					continue;

				var piece = lineDesc.GetPiece(pieceIdx);

				fittedPieceSize.Width = piece.width * 96;
				fittedPieceSize.Height = piece.font.GetHeight(graphics) + 1;

				string pieceString = GetPieceText(piece.Text, pieceIdx, startIndexOfPiece, endIndexOfPiece);

				// Allocate spaces for pieces from the free Space.
				whiteSpaceCount += GetWhiteSpaceCount(pieceString);

				var tmp2 = piece.Text.Trim();
				if (tmp2.Length == 0)
				{
					if (pieceIdx == pieceCount - 1 && (pieceIdx - 1) >= 0)
					{
						lineDesc.GetPiece(pieceIdx - 1).IsLastPiece = true;
					}
					continue;
				}

				string[] words = tmp2.Split(' ');
				int wordCount = words.Length;
				textRect.Width = fittedPieceSize.Width;
				textRect.Height = piece.font.GetHeight(graphics) + 1;

				for (int i = 0; i < wordCount; i += 1)
				{
					string word = words[i];

					if (word.Length == 0)
						continue;
					
					float wordWidth = graphics.MeasureString(word, piece.font, textRect.Size, stringFormat).Width;

					freeSpace -= wordWidth;
				}
			}
			
			// spaceWidth : free blank width in a row.
			float spaceWidth = 0;

			// If there are no white spaces, there are no gaps to distribute the extra space across.
			if (whiteSpaceCount == 0)
				spaceWidth = 0;
			else
				spaceWidth = freeSpace / whiteSpaceCount;

			#endregion // Compute spaceWidth

			#region Render text

			// tmpX is in 96ths of an inch, starting at outRect.X plus the first piece's x.
			float tmpX = (outRect.X + tmp.X) * 96;
			int charsFitted = 0;

			for (int pieceIdx = 0; pieceIdx < pieceCount; pieceIdx++)
			{
				var piece = lineDesc.GetPiece(pieceIdx);

				// If containsFirstBulletString, the text after the bullet starts at its own position.
				if (pieceIdx == 1 && containsFirstBulletString == true)
					tmpX = (outRect.X + piece.X) * 96;

				fittedPieceSize.Width = piece.width * 96;
				fittedPieceSize.Height = piece.font.GetHeight(graphics) + 1;

				string pieceString = GetPieceText(piece.Text, pieceIdx, startIndexOfPiece, endIndexOfPiece);

				if (pieceString.Length != 0)
				{
					// We adjust dimension of text rect.
					textRect.Width = fittedPieceSize.Width;
					textRect.Height = piece.font.GetHeight(graphics) + 1;

					float underlineStart = tmpX;
					float underlineEnd = 0;

					bool isTextUnderline = piece.font.Underline;
					float tmpY = textRect.Y;
					textRect.Y += lineDesc.baseLinePos - piece.yOffset;

					// Colors are only set on the page when they change.
					if (page.ForeColor != piece.color)
						page.ForeColor = piece.color;

					if (piece.backColor != Color.Empty && page.BackColor != piece.backColor)
						page.BackColor = piece.backColor;

					bool useRowBrush = false;
					if (piece.backColor != Color.Empty)
					{
						if (page.BackColor != piece.backColor)
							page.BackColor = piece.backColor;
						useRowBrush = true;
					}

					page.TextAlignment = TextAlignment.Justify;

					Font layoutFont;

					if (isTextUnderline)
					{
						FontStyle style = FontStyle.Regular;
						if (piece.font.Bold)
							style |= FontStyle.Bold;
						if (piece.font.Italic)
							style |= FontStyle.Italic;
						if (piece.font.Strikeout)
							style |= FontStyle.Strikeout;

						layoutFont = new Font(piece.font, style);
					}
					else
					{
						layoutFont = new Font(piece.font, piece.font.Style);
					}

					page.Font = GdiConversions.ToSection((Font)layoutFont.Clone());

					float beforeTextXPos = tmpX;

					var subText = SplitWordsAndSingleWhiteSpace(pieceString);
					// Index of the last non-blank item, used for the last-word case below.
					int lastIndexOfWord = subText.FindLastIndex(word => word.Trim().Length != 0);

					for (int i = 0; i < subText.Count; ++i)
					{
						string curText = subText[i];
						if (curText.Trim().Length == 0)
						{
							tmpX += spaceWidth;
							charsFitted++;
						}
						else
						{
							var wordWidth = graphics.MeasureString(curText, piece.font, textRect.Size, stringFormat).Width;

							Brush fontBrush = new SolidBrush(piece.color);
							
							bool isLastWord = lastIndexOfWord == i;
							if (isLastWord && ((pieceIdx == pieceCount - 1) || (piece.IsLastPiece == true)))
							{
								RectangleF rectF = RectangleF.Empty;
								rectF.X = tmpX;
								rectF.Y = textRect.Y;
								rectF.Width = outRect.Right * 96 - tmpX;
								rectF.Height = piece.font.GetHeight(graphics) + 1;
								if (useRowBrush)
								{
									page.FillRect(beforeTextXPos / 96, textRect.Top, wordWidth / 96, textRect.Height / 96);
									beforeTextXPos += wordWidth;
								}
								page.DrawText(new[] { curText }, rectF.X / 96f, rectF.Top, textRect.Width / 96f, rectF.Height / 96f);
							}
							else
							{
								if (useRowBrush)
								{
									var cachedWidth = wordWidth;
									if (!isLastWord)
									{
										// The fill also covers the following gap.
										cachedWidth += spaceWidth;
									}
									page.FillRect(beforeTextXPos / 96, textRect.Top, cachedWidth / 96, textRect.Height / 96);
									beforeTextXPos += cachedWidth;
								}
								page.DrawText(new[] { curText }, tmpX / 96f, textRect.Top, (textRect.Width + 2) / 96f, textRect.Height / 96f);
							}

							tmpX += wordWidth;
							charsFitted++;
							fontBrush.Dispose();
						}
					}

					underlineEnd = tmpX;

					if (isTextUnderline)
					{
						int emHeight = piece.font.FontFamily.GetEmHeight(piece.font.Style);
						double scale = (double)piece.font.SizeInPoints / emHeight;
						float descent = (float)(piece.font.FontFamily.GetCellDescent(piece.font.Style) * scale);

						float lineHeight = piece.font.GetHeight(graphics);

						// The underline's y is in 96ths of an inch: the piece top plus the font
						// height less the descent.
						float shifty2 = (textRect.Y * 96) + lineHeight - descent;
						// The pen width is 8% of the point size, cast to short.
						page.PenWidth = (short)(piece.font.SizeInPoints * 0.08f);

						PointF newPointf1 = new PointF(underlineStart / 96, shifty2 / 96);
						PointF newPointf2 = new PointF(underlineEnd / 96, shifty2 / 96);

						page.DrawLine(newPointf1.X , newPointf1.Y , newPointf2.X , newPointf2.Y  );
					}

					textRect.Y = tmpY;

					layoutFont.Dispose();
				}
			}
			#endregion // Render text
		}

		#endregion // Formatting and render

		#region ICloneable implementation

		/// <summary>
		/// Copies the document data so the copy can be formatted and rendered on its own. The style
		/// sheet, paragraph list, text, runs, pictures and tables are cloned, while colors,
		/// hyperlinks and lines go into new lists holding the same items. The font table and _info
		/// are shared. The copy starts with its own empty font cache and the default table state.
		/// </summary>
		public object Clone()
		{
			LayoutEngine copy = new LayoutEngine(this._fontTable);
			copy._info = this._info;
			if (this._styleSheet != null)
				copy._styleSheet = (StyleSheet)this._styleSheet.Clone();
			if (this._paraList != null)
			{
				copy._paraList = (ParagraphList)this._paraList.Clone();
			}

			if (this._colorTable != null)
			{
				copy._colorTable = new List<int>(this._colorTable);
			}

			if (this._textBuffer != null)
				copy._textBuffer = (TextBuffer)this._textBuffer.Clone();
			if (this._textRuns != null)
				copy._textRuns = (TextRunList)this._textRuns.Clone();
			if (this._pictureTable != null)
				copy._pictureTable = (RichTextDocument.PictureTable)this._pictureTable.Clone();
			if (this._tableList != null)
				copy._tableList = (TableList)this._tableList.Clone();

			if (this._lines != null)
				copy._lines = new List<LayoutLine>(this._lines);

			if (this._hyperlinks != null)
				copy._hyperlinks = new List<string>(this._hyperlinks);

			copy._documentHeight = this._documentHeight;
			return copy;
		}

		#endregion

		#region Internals

		/// <summary>
		/// Lines from the last storing FormatRegion call, or null before any such call.
		/// </summary>
		internal List<LayoutLine> Lines
		{
			get { return this._lines; }
		}
		#endregion // Internals

		#region Debugging

		/// <summary>
		/// Calls to this method are compiled only when DEBUG is defined.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		internal void DebugLines(LayoutLine lineDesc)
		{
			int count = lineDesc.GetPieceCount();

			for (int i = 0; i < count; i++)
			{
				var piece = lineDesc.GetPiece(i);
			}
		}

		[System.Diagnostics.Conditional("DEBUG")]
		internal void DebugString(string message)
		{
		}

		#endregion // Debugging

		/// <summary>
		/// Strings without a CR or LF come back unchanged. Example: a, CR LF, b, LF, c becomes a,
		/// CR, b, CR, c.
		/// </summary>
		private static string NormalizeLineFeeds(string inputString)
		{
			return string.IsNullOrEmpty(inputString) || inputString.IndexOfAny(new[] {'\n', '\r'}) < 0
				? inputString
				: inputString.Replace("\r\n", "\r").Replace("\n", "\r");
		}

		#region Nested types

		/// <summary>
		/// A bullet that waits to be added as a piece once its line's text is placed; X is the line
		/// x where it goes.
		/// </summary>
		private class BulletInfo
		{
			public CharacterProperties CharFormat;
			public FontFamily FontFamily;
			public string Str;
			public float Supersubshift;
			public float Width;
			public float X;
		}

		/// <summary>
		/// Stores created fonts under a key made by joining face name, size and style as text, so
		/// Arial at 12 bold uses the key Arial12Bold. A face that fails to load is replaced by
		/// Arial and cached under the requested key, so later requests for it get Arial at once.
		/// </summary>
		private class FontCache
		{
			public Font GetFont(string faceName, float size, FontStyle fontStyle)
			{
				var hashKey = faceName + size + fontStyle;
				if (_hash.Contains(hashKey))
				{
					return (Font)_hash[hashKey];
				}
				else
				{
					try
					{
						var newFont = new Font(faceName, size, fontStyle);
						_hash[hashKey] = newFont;
						return newFont;
					}
					catch (Exception)
					{
						var newFont = new Font("Arial", size, fontStyle);
						_hash[hashKey] = newFont;
						return newFont;
					}
				}
			}

			/// <summary>
			/// gdiCharSet is not part of the key, so a cached font comes back with whatever char
			/// set it was first made with.
			/// </summary>
			public Font GetFont(string faceName, float size, FontStyle fontStyle, byte gdiCharSet)
			{
				var hashKey = faceName + size + fontStyle;
				if (_hash.Contains(hashKey))
				{
					return (Font)_hash[hashKey];
				}
				else
				{
					try
					{
						var newFont = new Font(faceName, size, fontStyle, GraphicsUnit.Point, gdiCharSet);
						_hash[hashKey] = newFont;
						return newFont;
					}
					catch (Exception)
					{
						var newFont = new Font("Arial", size, fontStyle);
						_hash[hashKey] = newFont;
						return newFont;
					}
				}
			}

			private readonly Hashtable _hash = new Hashtable();
		}

		/// <summary>
		/// Colors, size and StringFormat that ApplyBullet receives together.
		/// </summary>
		private struct BulletFontInfo
		{
			public readonly Color BackColor;
			public readonly float FontSize;
			public readonly StringFormat StringFormat;
			public readonly Color TextColor;

			public BulletFontInfo(Color textColor, Color backColor, float fontSize, StringFormat stringFormat)
			{
				TextColor = textColor;
				BackColor = backColor;
				FontSize = fontSize;
				StringFormat = stringFormat;
			}
		}

		/// <summary>
		/// One formatted line: its pieces, its height and its baseline in inches from the line top,
		/// its content width, and the alignment the renderers read. justify 1 is center, 2 is right
		/// and 3 is justified; other values draw left. isTableLine marks a line holding a table
		/// piece, which FindLinePositionLessEqual walks row by row.
		/// </summary>
		internal sealed class LayoutLine
		{
			public float baseLinePos;
			public bool bParaStart;
			public float contentWidth;
			public bool isTableLine;
			public byte justify;
			public float lineHeight;
			public float rightIndent;
			/// <summary>
			/// Set to 1 for right-to-left paragraphs; the renderers add the right-to-left direction
			/// when it is not 0.
			/// </summary>
			public byte righttoleft;

			/// <summary>
			/// x and width are in inches; renderers subtract offsetFromBaseLine from the line's
			/// baseLinePos to place the piece's top.
			/// </summary>
			public void AddPiece(string text, float x, float width, float fontHeight, float offsetFromBaseLine, Font font, Color textColor, Color backColor, string hyperlink)
			{
				var piece = new LinePiece
				{
					X = x,
					width = width,
					Text = text,
					font = font,
					fontHeightInch = fontHeight,
					yOffset = offsetFromBaseLine,
					color = textColor, 
					backColor = backColor,
					hyperlink = hyperlink
				};
				_pieces.Add(piece);
			}

			public void AddPiece(string text, float x, float width, float fontHeight, float offsetFromBaseLine, Font font, Color textColor, Color backColor)
			{
				AddPiece(text, x, width, fontHeight, offsetFromBaseLine, font, textColor, backColor, null);
			}

			/// <summary>
			/// Picture pieces keep tableIndex -1 and have no text or font.
			/// </summary>
			public void AddPicture(float x, float offsetFromBaseLine, int pictureIndex)
			{
				var piece = new LinePiece
				            	{
				            		X = x,
				            		yOffset = offsetFromBaseLine,
				            		pictureIndex = pictureIndex
				            	};
				_pieces.Add(piece);
			}

			public void AddTable(float x, int tableIndex)
			{
				this.isTableLine = true;
				var piece = new LinePiece
				            	{
				            		pictureIndex = -1,
				            		tableIndex = tableIndex,
				            		X = x
				            	};
				_pieces.Add(piece);
			}

			public int GetPieceCount()
			{
				return _pieces.Count;
			}

			public LinePiece GetPiece(int index)
			{
				return _pieces[index];
			}

			/// <summary>
			/// Read-only view of the pieces; the IsLastPiece flag on the items can still be set
			/// through GetPiece.
			/// </summary>
			public System.Collections.Generic.IList<LinePiece> TextPieces { get { return _pieces.AsReadOnly(); } }

			private string DebugLine()
			{
				return string.Format("pieceCount:{0};lineHeight:{1};baseLinePos:{2};", _pieces.Count, lineHeight,
				                     baseLinePos);
			}

			internal void DebugInfo()
			{
			}

			/// <summary>
			/// True if any piece is a picture; such lines are never drawn word by word as justified
			/// text.
			/// </summary>
			internal bool ContainsImages
			{
				get
				{
					foreach (LinePiece piece in _pieces)
					{
						if (piece == null)
							continue;

						if (piece.pictureIndex != -1)
							return true;
					}

					return false;
				}
			}

			private readonly System.Collections.Generic.List<LinePiece> _pieces = new System.Collections.Generic.List<LinePiece>();

			/// <summary>
			/// The renderers choose a piece's kind from the indexes: a table when tableIndex is set
			/// and pictureIndex is -1, text when both are -1, and a picture when pictureIndex is
			/// set.
			/// </summary>
			internal sealed class LinePiece
			{
				public System.Drawing.Color backColor;
				public System.Drawing.Color color;
				public Font font;
				public float fontHeightInch;
				public string Text;
				public TextRun textRun;
				public float width;
				public float X;
				public float yOffset;
				public int pictureIndex = -1;
				public int tableIndex = -1;
				public string hyperlink;
				/// <summary>
				/// Set by the justified renderers on the piece that comes before a blank last
				/// piece.
				/// </summary>
				public bool IsLastPiece = false;

				private string DebugPiece()
				{
					string fontName = "";
					float size = -1;
					int style = -1;
					if (font != null)
					{
						fontName = font.Name;
						size = font.Size;
						style = (int)font.Style;
					}

					return string.Format(
						"pieceX:{0};yOffset:{1};fontName:{2};fontSize:{3};fontStyle:{4};foreColor:{5};backColor:{6}",
						X, yOffset, fontName, size, style, color.Name, backColor.Name);
				}

				internal void DebugInfo()
				{
				}
			}
		}

		#endregion // Nested types
	}
}
