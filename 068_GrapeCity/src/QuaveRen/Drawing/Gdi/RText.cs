using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.VisualStudio.Internal;
using System.Collections;
using System.Text;

#pragma warning disable

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	/// <summary>
	/// Defines the virtual document run for the Truetype font supported text support.
	/// </summary>
	public partial class RText
	{
		#region Enums, structures and constants

		public partial struct SelectionRange : IComparable
		{
			public static readonly SelectionRange Empty = new SelectionRange(0, 0);

			public readonly int Start;

			public readonly int Length;

			/// <summary>
			/// End is inclusive, so an empty range has End = Start - 1. For example, (3, 4) covers
			/// 3 to 6.
			/// </summary>
			public int End { get { return Start + Length - 1; } }

			public bool IsEmpty { get { return Length == 0; } }

			public SelectionRange Intersect(SelectionRange other)
			{
				// The intersection uses inclusive ends. Disjoint or empty ranges give Empty.
				var start = Math.Max(Start, other.Start);
				var end = Math.Min(End, other.End);
				if (start > end)
					return Empty;

				return new SelectionRange(start, end - start + 1);
			}

			public SelectionRange(int start, int length)
			{
				if (start < 0)
					throw new ArgumentOutOfRangeException("start");
				if (length < 0)
					throw new ArgumentOutOfRangeException("length");

				Start = start;
				Length = length;
			}

			public override string ToString()
			{
				return IsEmpty
					? "Empty"
					: string.Format(CultureInfo.CurrentUICulture, "{0}-{1}", Start, End)
					;
			}
		};
		#endregion

		#region Protected var
		/// <summary>
		/// Virtual tab size (multiplied by _fontSize, in pixels).
		/// </summary>
		protected const float TabSize = 0.5f;
		private const float PrintingDeviceXAndY = 100f;
		private const float HeightPadding = 0.999f;
		private const float WidthPadding = 0.999f;
		private const float INCHTOPOINT = 72;

		protected WrapMode _wrapMode = WrapMode.WordWrap;
		protected float _characterSpacing = 0f;
		private float _lineSpacing = 0f;
		private float _textAngle = 0f;
		private bool _verticalText = false;
		protected bool _enableKinsoku = true;

		#endregion

		#region Protected fields
		protected bool _isRightToLeft = false;
		protected TextAlignment _align = 0;
		private VerticalTextAlignment _vertAlignment = 0;
		protected TextJustify _textJustify = 0;
		private bool _printing = false;
		private bool _isMultiLine = true;

		internal bool _isSearch;

		private readonly List<TabStop> _tabStops;

		#endregion

		#region Text formatting and selection public fields and properies

		public bool m_bFormatted = false;
		protected float m_formattedWidth = 0;
		public SizeF m_outputSize = new SizeF(0, 0);
		protected List<Line> m_lines;

		private string _text;
		private Font _font;
		private int _fontIndex = 0;
		private Color _textColor = Color.Transparent;
		private Color _backColor = Color.Transparent;
		private SelectionRange _selectionRange = SelectionRange.Empty;
		private Color _selectionBackColor = SystemColors.Highlight;
		private Color _selectionForeColor = SystemColors.HighlightText;

		private GrapeCity.QuaveRen.VisualStudio.Internal.gco _digitState;

		/// <summary>
		/// Indicates multi-paragraph processing.
		/// </summary>
		[BrowsableAttribute(false)]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public bool MultiParagraphProcessing = true;

		/// <summary>
		/// Min font size in Points for ShrinkToFit task.
		/// </summary>
		protected const float ShrinkToFitMinFontSize = 2;

		private const float ShrinkToFitPresicion = 2f / INCHTOPOINT;

		protected PaddingEx _padding = PaddingEx.Empty;

		#endregion Text formatting and selection public fields and properties

		#region Constructor

		/// <summary>
		/// Construct a string to be printed. You must call FormatText first
		/// to properly position the text.
		/// </summary>
		/// <param name="text">The text to be drawn</param>
		public RText(string text, Font font, Color textColor)
		{
			if (text == null)
				throw new ArgumentNullException("text");
			if (font == null)
				throw new ArgumentNullException("font");

			_text = text;
			_font = font;
			_textColor = textColor;
		}

		public RText(string text, Font font, Color textColor, IEnumerable<TabStop> tabStops)
			: this(text, font, textColor)
		{
			// Null tab stops are stored as an empty list. The three-argument constructor leaves
			// _tabStops null, which HasCustomTabs treats as no stops.
			_tabStops = new List<TabStop>(tabStops ?? Enumerable.Empty<TabStop>());
		}
		#endregion

		#region Public properties

		public string Text
		{
			get { return _text; }
			// Changing the text clears the selection, since its indexes no longer apply.
			set { UpdateWithFormattingClear(ref _text, value); _selectionRange = SelectionRange.Empty; }
		}

		public Font Font
		{
			get { return _font; }
			set
			{
				UpdateRefWithFormattingClear(ref _font, value);
			}
		}
		public int FontIndex
		{
			get { return _fontIndex; }
			set { UpdateWithFormattingClear(ref _fontIndex, value); }
		}
		public Color TextColor
		{
			get { return _textColor; }
			set { _textColor = value; }
		}
		public Color BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}

		/// <summary>
		/// Gets or sets the custom selection highlight for the text.
		/// </summary>
		public SelectionRange Selection
		{
			get
			{
				return _selectionRange;
			}
			set
			{
				UpdateWithFormattingClear(ref _selectionRange, value);
				// Any non-empty selection is taken as a search highlight.
				_isSearch = !value.IsEmpty;
			}
		}

		/// <summary>
		/// Sets the custom selection highlight colors for the text.
		/// </summary>
		public void SetSelectionColors(Color backColor, Color foreColor)
		{
			_selectionBackColor = backColor;
			_selectionForeColor = foreColor;
		}


		/// <summary>Specifies the additional space between characters</summary>
		public float CharacterSpacing
		{
			get { return _characterSpacing; }
			set { UpdateWithFormattingClear(ref _characterSpacing, value); }
		}

		/// <summary>Specifies the additional space between lines</summary>
		public float LineSpacing
		{
			get { return _lineSpacing; }
			set { _lineSpacing = value; }
		}

		/// <summary>Specifies whether the text is rendered vertically</summary>
		public bool VerticalText
		{
			get { return _verticalText; }
			set { UpdateWithFormattingClear(ref _verticalText, value); }
		}

		/// <summary>Specifies the angle of rendered text in degrees</summary>
		public float TextAngle
		{
			get { return _textAngle; }
			set { UpdateWithFormattingClear(ref _textAngle, value); }
		}

		/// <summary>Selects the wrapping mode for destination strings on text formatting and rendering (WordWrap, NoWrap etc.)</summary>
		public WrapMode WrapMode
		{
			get { return _wrapMode; }
			set { UpdateWithFormattingClear(ref _wrapMode, value); }
		}

		/// <summary>Kinsoku spacing Kinsoku soacing mode, applies to the complete strings in RText unit.</summary>
		public bool Kinsoku
		{
			get { return _enableKinsoku; }
			set { UpdateWithFormattingClear(ref _enableKinsoku, value); }
		}

		/// <summary>Specify whether the text is right to left.</summary>
		public bool RightToLeft
		{
			get { return _isRightToLeft; }
			set
			{
				UpdateWithFormattingClear(ref _isRightToLeft, value);
			}
		}

		/// <summary>Gets or sets whether the text should be formatted in single or multi-line mode.</summary>
		public bool MultiLine
		{
			get { return _isMultiLine; }
			set { UpdateWithFormattingClear(ref _isMultiLine, value); }
		}

		/// <summary>Specifies the horizontal alignment (Left,Center,Right)</summary>
		public TextAlignment Alignment
		{
			get { return _align; }
			set { UpdateWithFormattingClear(ref _align, value); }
		}
		/// <summary>Specifies the vertical alignment (Top,Middle,Bottom)</summary>
		public VerticalTextAlignment VertAlignment
		{
			get
			{
				return _vertAlignment;
			}
			set
			{
				_vertAlignment = value;
			}
		}

		/// <summary>Specifies the justification of the text</summary>
		public TextJustify TextJustify
		{
			get { return _textJustify; }
			set { UpdateWithFormattingClear(ref _textJustify, value); }
		}

		/// <summary>Assign a printer Graphics for increased WYSWYG accuracy</summary>
		public bool Printing
		{
			get { return _printing; }
			set { _printing = value; }
		}

		/// <summary>
		/// Gets or sets padding for the text.
		/// </summary>
		public PaddingEx Padding
		{
			get { return _padding; }
			set { _padding = value; }
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Clears all text runs, causing FormatText to be called when drawing.
		/// </summary>
		public void ClearRuns()
		{
			if (m_lines != null)
				m_lines.Clear();

			// Clearing the runs also turns off vertical text and search highlighting, and marks
			// the formatting stale.
			_verticalText = false;
			m_bFormatted = false;

			_isSearch = false;
		}

		/// <summary>
		/// Gets formatted paragraph size.
		/// </summary>
		public SizeF GetParagraphSize(GraphicsCache cache, float width)
		{
			// The text is formatted again when the width changes, because lines depend on wrap
			// width.
			if (m_formattedWidth != width)
				m_bFormatted = false;
			if (!m_bFormatted)
				FormatText(cache, Font, width);
			return m_outputSize;
		}

		public IEnumerable<Line> GetBlocks()
		{
			return m_lines != null ? new List<Line>(m_lines) : null;
		}

		public string[] GetLines()
		{
			if (m_lines == null) return null;
			string[] res = new string[m_lines.Count];
			for (int i = 0; i < m_lines.Count; ++i)
				res[i] = m_lines[i].GetText().TrimEnd('\n', '\r');
			return res;
		}

		/// <summary>
		/// Gets indexes of last lines of each paragraph.
		/// </summary>
		public IEnumerable<int> GetLastLinesIndexes()
		{
			// A paragraph's last line is the line just before the next paragraph start, and the
			// final line always counts.
			if (m_lines != null && m_lines.Count != 0)
			{
				for (var i = 1; i < m_lines.Count; ++i)
				{
					if (m_lines[i].IsParaStart)
					{
						yield return i - 1;
					}
				}
				yield return m_lines.Count - 1;
			}
		}

		public string[] GetLogicalLines(int clipLineCutoff)
		{
			if (m_lines == null) return null;
			int paragraphCount = 0;
			for (int i = 0; i < m_lines.Count; ++i)
			{
				var line = m_lines[i];
				if (line != null && line.IsParaStart)
					paragraphCount++;
			}
			// There is always at least one slot, so text whose first line is not marked as a
			// paragraph start still has a place.
			if (paragraphCount == 0)
				paragraphCount = 1;
			var res = new string[paragraphCount];
			int j = 0;
			for (int i = clipLineCutoff; i < m_lines.Count; ++i)
			{
				var line = m_lines[i];
				if (line == null) continue;
				var s = line.GetText();
				if (s.Length == 0) continue;
				// A new paragraph starts a new slot, except at index 0. Starting after
				// clipLineCutoff still counts paragraphs from the whole text, so earlier slots
				// stay null.
				if (i != 0 && line.IsParaStart) j++;
				if (s[s.Length - 1] == '\r')
					res[j] += s.Substring(0, s.Length - 1);
				else if (s[s.Length - 1] == '\n')
				{
					if (s.Length >= 2 && s[s.Length - 2] == '\r')
						res[j] += s.Substring(0, s.Length - 2);
					else
						res[j] += s.Substring(0, s.Length - 1);
				}
				else
					res[j] += s;
			}
			return res;
		}

		/// <summary>
		/// Format the text for ShrinkToFit mode.
		/// </summary>
		/// <param name="cache"></param>
		/// <param name="initialFont"></param>
		/// <param name="docWidth"></param>
		/// <param name="docHeight"></param>
		/// <returns></returns>
		public Font FormatTextShrinkToFit(GraphicsCache cache, Font initialFont, float docWidth, float docHeight)
		{
			return FormatTextShrinkToFit(cache, initialFont, docWidth, docHeight, true);
		}

		/// <summary>
		/// Format the text for ShrinkToFit mode with specified output document width and height.
		/// </summary>
		public Font FormatTextShrinkToFit(GraphicsCache cache, Font initialFont, float docWidth, float docHeight, bool needSubtractPadding)
		{
			// The padding is in points, so dividing by 72 gives inches, the unit of docWidth and
			// docHeight. For example, 12pt of horizontal padding removes 0.1667in.
			docWidth -= Padding.Horizontal / INCHTOPOINT;
			docHeight -= Padding.Vertical / INCHTOPOINT;
			return ShrinkToFit(fontToFit =>
			{
				// In NoWrap mode the width is unlimited, so only the measured size decides whether
				// the text fits; line breaks are never driven by the width.
				FormatText(cache, fontToFit, _wrapMode != WrapMode.NoWrap ? docWidth : float.MaxValue, false);
				return m_outputSize;
			}, initialFont, docWidth, docHeight, _wrapMode, _isMultiLine);
		}

		/// <summary>
		/// Format the text with specified output document width.
		/// </summary>
		/// <param name="cache"></param>
		/// <param name="docWidth"></param>
		public void FormatText(GraphicsCache cache, float docWidth)
		{
			FormatText(cache, Font, docWidth, true);
		}

		/// <summary>
		/// Format the text with specified output document width and font.
		/// </summary>
		/// <param name="cache"></param>
		/// <param name="font"></param>
		/// <param name="docWidth"></param>
		protected void FormatText(GraphicsCache cache, Font font, float docWidth)
		{
			FormatText(cache, font, docWidth, true);
		}

		/// <summary>
		/// Format the text with specified output document width and font.
		/// </summary>
		/// <param name="cache"></param>
		/// <param name="font"></param>
		/// <param name="docWidth"></param>
		/// <remarks>
		/// When docWidth set or calculated too small, the text will 
		/// have no room to display.
		/// </remarks>
		protected void FormatText(GraphicsCache cache, Font font, float docWidth, bool needSubtractPadding)
		{
			m_outputSize = SizeF.Empty;
			m_formattedWidth = docWidth;
			m_bFormatted = true;

			if (needSubtractPadding)
				docWidth -= _padding.Horizontal / INCHTOPOINT;

			// Do nothing if text is empty

			if (string.IsNullOrEmpty(_text))
				return;

			// Do nothing if document width is too small

			if (docWidth <= 0)
				return;

			string text = NumberSubstitution(_text, cache.StringFormat);
			int textLength = text.Length;

			if (m_lines == null)
				m_lines = new List<Line>();
			else
				m_lines.Clear();

			// Track x-coordinate of last glyph (resets to 0 on newline)
			float x = 0f;

			TabPiece lastTab = null;

			// Track y-coordinate of block (sum of heights)
			float yTextEnd = 0f;

			SizeF sizeF = SizeF.Empty;

			// First formatting line
			var currentLine = new Line();

			// Track range block height (max of heights)
			float rangeBlockHeight = 0f;

			// Subrange offset on TextOffset within current block
			var textOffset = 0;

			// Track what amount of text has been processed (bytes)
			int currentFormatted = 0;

			// Track index of current text run (formatted as subrange)
			int currentIndex = 0;

			// Set up default (single) subrange
			IList<TextRun> textRuns = new[] { new TextRun(0, textLength) };
			TextRun drun = null;

			float fDpiX = GetEffectiveDpiX(cache);

			// Track maximum line width

			float xMax = 0;

			// Set when single-line formatting is complete
			bool formattingStopped = false;

			Action addLine = () =>
			{
				xMax = Math.Max(xMax, currentLine._contentWidth);
				currentLine = new Line();
				m_lines.Add(currentLine);
			};

			Action<string, float> addTextPiece = (pieceText, width) =>
			{
				if (lastTab != null)
				{
					if (width > 0 && lastTab.Tab != null)
					{
						float start;
						if (lastTab.Tab.Type == TabType.Left)
							start = 0;
						else if (lastTab.Tab.Type == TabType.Center)
							start = width / 2;
						else if (lastTab.Tab.Type == TabType.Right)
							start = width;
						else
							start = 0;

						// A custom tab stop is placed after its following text is known. A center
						// tab centers the piece on the anchor and a right tab ends it there, but
						// never moves left of the current x. The width is in pixels and is
						// converted by fDpiX.
						x = Math.Max(x, lastTab.Anchor - (start / fDpiX));
						lastTab.SetWidth(x - lastTab.X);
					}
					lastTab = null;
				}
				currentLine.AddPiece(new TextPiece(x, pieceText));
				if (currentLine.GetPieceCount() == 1)
					currentLine.UpdateTextOffset(textOffset);
				x += width / fDpiX;
			};

			Action<float, float, TabStop> addTab = (start, end, tab) =>
			{
				currentLine.AddPiece(lastTab = new TabPiece(start, end, tab));
			};

			Func<int, float, float> mapTab = (fromTab, tabSize) =>
			{
				var preX = x;
				var nearest = LookupNearestTab(fromTab, x);
				float end;

				if (nearest == null)
					x = end = tabSize * (int)((x + tabSize) / tabSize);
				else if (nearest.Type == TabType.Left)
					x = end = nearest.Position;
				else
					end = nearest.Position;

				addTab(preX, end, nearest);

				return end;
			};

			//
			// Set up default values, iterate text in textruns
			//
			addLine();
			currentLine.IsParaStart = true;

			// Set one-length count of last text line

			float y = font.GetHeight(cache.Graphics);

			while (currentFormatted < textLength && !formattingStopped)
			{
				// Set up text for current iteration (textRuns rendering preparation especially)
				if (currentFormatted == 0 || currentFormatted >= drun.end)
				{
					drun = textRuns[currentIndex++];

					if (drun.start > drun.end || drun.end > textLength)
						throw new Exception("Incorrect textrun coordinates");

					var fontFamily = font.FontFamily;
					var lineSpacing = fontFamily.GetLineSpacing(font.Style);
					var size = font.SizeInPoints;
					// Line height in inches is the family line spacing divided by its em height,
					// times the size in points divided by 72, plus the user line spacing. For
					// example, 2355/2048 × 12/72 gives about 0.19in.
					rangeBlockHeight = (float)lineSpacing / (float)fontFamily.GetEmHeight(font.Style) * (size / INCHTOPOINT);
					rangeBlockHeight += _lineSpacing;

					textOffset = drun.start;
					currentFormatted += drun.end - drun.start;
				}

				using (var sf = (StringFormat)cache.StringFormat.Clone())
				{
					sf.FormatFlags = StringFormatFlags.LineLimit;

					if (_wrapMode == WrapMode.NoWrap)
						sf.FormatFlags |= StringFormatFlags.NoWrap;

					sf.Alignment = StringAlignment.Near;

					switch (Alignment)
					{
						case TextAlignment.Center: sf.Alignment |= StringAlignment.Center; break;
						case TextAlignment.Right:
							{
								sf.Alignment |= StringAlignment.Far;
								break;
							}
					}

					sf.FormatFlags |= StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces;

					var lineFormatted = text.Substring(drun.start, drun.end - drun.start);
					// Only trailing blank segments are merged back into the last non-blank
					// segment. The loop walks backward, collecting whitespace-only pieces until it
					// reaches text. If there are none it stops, and if it reaches index 0 the
					// whole run is kept unsplit.
					var splittedLineFormatted = lineFormatted.Split(new[] { '\n' }, StringSplitOptions.None);
					var additionalLines = new List<string>(splittedLineFormatted.Length);
					for (var i = splittedLineFormatted.Length - 1; i >= 0; i--)
					{
						var lf = splittedLineFormatted[i];
						if (!string.IsNullOrWhiteSpace(lf) && i > 0)
						{
							if (additionalLines.Count <= 0)
								break;

							splittedLineFormatted = splittedLineFormatted
								.Take(i)
								.Concat(new[] { splittedLineFormatted[i] + "\n" + string.Join("\n", additionalLines.ToArray()) })
								.ToArray();
							break;
						}

						if (i == 0)
						{
							splittedLineFormatted = new[] { lineFormatted };
							break;
						}

						additionalLines.Insert(0, lf);
					}

					// Split the line to the parts
					for (var i = 0; i < splittedLineFormatted.Length; i++)
					{
						var splittedLine = splittedLineFormatted[i];
						// Every segment except the last gets its "\n" back, so newline handling
						// below still sees paragraph ends. An empty last segment, which comes
						// after a trailing newline, is skipped.
						if (i < splittedLineFormatted.Length - 1) splittedLine += "\n";
						else if (string.IsNullOrEmpty(splittedLine)) continue;

						while (splittedLine.Length != 0)
						{
							switch (_wrapMode)
							{
								case WrapMode.CharWrap:
									sf.Trimming = StringTrimming.Character; break;
								default: sf.Trimming = StringTrimming.None; break;
							}

							// The remaining room on the line is converted from inches to device
							// pixels. x is in inches from the line start.
							sizeF.Width = (docWidth - x) * fDpiX;

							// Add height to trigger measuring big top-aligned text when autoHeight switched on
							sizeF.Height = y + 1;

							int charactersFilled, linesFilled = 0;

							var sizeFMeasured = MeasureString(cache, splittedLine, font, sizeF,
								sf, out charactersFilled, out linesFilled);

							// With NoWrap, a line too wide for the box fits zero characters. It is
							// measured again with a very wide area up to and including the next
							// newline, so the line is kept whole and clipped when drawn.
							if (_wrapMode == WrapMode.NoWrap && charactersFilled == 0)
							{
								var index = splittedLine.IndexOf('\n');
								if (index != -1)
								{
									sizeFMeasured = MeasureString(cache, splittedLine.Substring(0, index + 1), font, sizeF, sf, out charactersFilled, out linesFilled);
									if (charactersFilled == 0)
									{
										charactersFilled = index + 1;
										var sizeFWithMaxWidth = sizeF;
										sizeFWithMaxWidth.Width = 100000f;
										sizeFMeasured = MeasureString(cache, splittedLine.Substring(0, index + 1), font, sizeFWithMaxWidth, sf, out charactersFilled, out linesFilled);
									}
								}
								else
								{
									var sizeFWithMaxWidth = sizeF;
									sizeFWithMaxWidth.Width = 100000f;
									sizeFMeasured = MeasureString(cache, splittedLine, font, sizeFWithMaxWidth, sf, out charactersFilled, out linesFilled);
								}
							}

							// Nothing fits, or x has reached the right edge. If the line already
							// has content, the line is either ended on a leading newline or closed
							// and retried on a new line. At x == 0 it falls through, which
							// prevents an endless loop on a glyph wider than the box.
							if (charactersFilled == 0 || Math.Abs(x * fDpiX - docWidth * cache.DpiX) < 0.00001 || x > docWidth)
							{
								if (x != 0.0f)
								{
									// Process newlines
									if (splittedLine.Substring(0, 1) == "\n")
									{
										addTextPiece("\n", 0);
										splittedLine = splittedLine.Substring(1);
										continue;
									}
									else
									{
										x = 0;
										yTextEnd += currentLine._lineHeight;
										addLine();
										continue;
									}
								}
							}

							var tabIndex = splittedLine.IndexOf('\t', 0, charactersFilled);
							var isTabPresent = tabIndex >= 0;
							var newlineIndex = splittedLine.IndexOfAny(new[] { '\r', '\n' });

							// With word wrap and Kinsoku off, the text is measured again with
							// character trimming so that a word longer than the line can break,
							// unless the break lands on a tab.
							if (_wrapMode == WrapMode.WordWrap && !_enableKinsoku && charactersFilled > 0
								&& splittedLine.Length > charactersFilled && splittedLine[charactersFilled] != '\t')
							{
								sf.Trimming = StringTrimming.Character;
								sizeFMeasured = MeasureString(cache, splittedLine, font, sizeF, sf,
									out charactersFilled, out linesFilled);
							}

							if (isTabPresent)
							{
								if (tabIndex != 0)
								{
									var prevTabSubstring = splittedLine.Substring(0, tabIndex);

									// This measure overwrites charactersFilled and linesFilled
									// with values for the text before the tab. The code after that
									// uses only tabIndex.
									var leftBlockSize = MeasureString(cache, prevTabSubstring,
										font, sizeF, sf, out charactersFilled, out linesFilled);

									// Adjust max height of all blocks
									currentLine._lineHeight = Math.Max(currentLine._lineHeight, rangeBlockHeight);

									// Add text block to line
									addTextPiece(prevTabSubstring, leftBlockSize.Width);

									// Get actual char-width only
									currentLine._contentWidth += (leftBlockSize.Width) / fDpiX;
								}

								// The tab sets x and contentWidth to the tab's end, which replaces
								// the width accumulated so far. Tabs are counted per line, and
								// LookupNearestTab skips that many custom stops.
								currentLine._contentWidth = mapTab(currentLine.Pieces.OfType<TabPiece>().Count(), TabSize);

								// Get text after current '\t' to process after
								splittedLine = splittedLine.Substring(tabIndex + 1);

								// textOffset tracks the index, in the substituted text, of the
								// start of splittedLine. A line's TextOffset is taken from its
								// first piece and used for mapping selection.
								textOffset += (tabIndex + 1);

								// In NoWrap mode, once a tab has pushed x past the width, the rest
								// of the segment is added as one zero-width piece and left to
								// clipping.
								if (_wrapMode == WrapMode.NoWrap && x >= docWidth)
								{
									addTextPiece(splittedLine, 0);
									break;
								}

								// process remaining text (if possible) on the next iteration
								continue;
							}
							else if (charactersFilled >= splittedLine.Length && newlineIndex == -1)
							{
								currentLine._lineHeight = Math.Max(currentLine._lineHeight, rangeBlockHeight);

								addTextPiece(splittedLine, sizeFMeasured.Width);

								// Get actual char-width only
								currentLine._contentWidth += (sizeFMeasured.Width) / fDpiX;
								break;
							}
							else
							{
								// Get actual char-width only
								currentLine._contentWidth += (sizeFMeasured.Width) / fDpiX;
								int indexFormattedTo;

								if (charactersFilled >= splittedLine.Length && newlineIndex != -1)
									indexFormattedTo = newlineIndex;
								else
								{
									// Breaking at a newline rather than at the fitted count only
									// applies when MultiParagraphProcessing is false.
									var wrapAnyWordPart = _align != TextAlignment.Justify
														  && _wrapMode != WrapMode.NoWrap && !_verticalText;

									indexFormattedTo =
										newlineIndex >= 0 && charactersFilled < newlineIndex && wrapAnyWordPart &&
										!MultiParagraphProcessing ? newlineIndex : charactersFilled;
								}

								var wordWrap = _wrapMode != WrapMode.WordWrap || newlineIndex < 0 || charactersFilled < newlineIndex;
								var charWrap = _wrapMode == WrapMode.CharWrap;
								// Kinsoku moves the break point so that line-start and line-end
								// prohibited characters stay attached. The last flag says whether
								// the line is still empty, which allows a forced break.
								indexFormattedTo = GrapeCity.QuaveRen.Rendering.Tools.Kinsoku.GetLineBreak(splittedLine, indexFormattedTo, wordWrap && _enableKinsoku && !charWrap, charWrap, !currentLine.Pieces.Any());

								/* Skip empty string on the end of line */
								if (indexFormattedTo == 0 && !currentLine.Pieces.Any())
								{
									currentLine._lineHeight = Math.Max(currentLine._lineHeight, rangeBlockHeight);
									var substring = splittedLine;
									if (!string.IsNullOrEmpty(substring))
										substring = substring.Substring(0, substring.StartsWith("\r\n") ? 2 : 1);
									addTextPiece(substring, 0);
									currentLine.IsParaStart = true; // for last line in paragraph check

									if (!string.IsNullOrEmpty(splittedLine))
									{
										splittedLine = splittedLine.Substring(substring.Length,
											splittedLine.Length - substring.Length);
										// This advances by one even when "\r\n" was consumed, so
										// offsets after a CRLF are off by one compared with the
										// text.
										textOffset += 1;
									}

									// In single-line mode formatting ends after the first line,
									// and the rest of the text is ignored.
									if (!_isMultiLine)
									{
										formattingStopped = true;
										break;
									}

									x = 0;
									yTextEnd += currentLine._lineHeight;
									addLine();

									if (splittedLine.Length == 0)
									{
										currentLine.IsParaStart = true;
										break;
									}

									continue;
								}
								else
								{
									currentLine._lineHeight = Math.Max(currentLine._lineHeight, rangeBlockHeight);
									if (indexFormattedTo > 0)
										addTextPiece(splittedLine.Substring(0, indexFormattedTo), sizeFMeasured.Width);

									if (!_isMultiLine)
									{
										formattingStopped = true;
										break;
									}

									x = 0;
									yTextEnd += currentLine._lineHeight;
									addLine();

									// Last char was line-breaking
									if (indexFormattedTo != 0)
									{
										var c = splittedLine[indexFormattedTo - 1];
										if (c == '\r' || c == '\n')
											currentLine.IsParaStart = true;
									}

									splittedLine = splittedLine.Substring(indexFormattedTo);

									textOffset += indexFormattedTo;

									// A lone "\n" left over belongs to the break just made, so it
									// is dropped rather than starting another empty line.
									if (splittedLine.Length == 0 || (splittedLine.Length == 1 && splittedLine[0] == '\n'))
										break;
								}
							}
						}

						if (formattingStopped)
							break;
					}
				}
			}

			yTextEnd += currentLine._lineHeight;

			//
			// Calculate output dimensions
			//
			m_outputSize.Height = yTextEnd - _lineSpacing;

			m_outputSize.Width = Math.Max(xMax, currentLine._contentWidth);

			var selection = Selection;
			if (!selection.IsEmpty)
			{
				foreach (var line in m_lines)
				{
					selection = Selection;
					// The selection is given in text indexes. Each line keeps only its own part,
					// relative to the line.
					var intersection = selection.Intersect(new SelectionRange(line.TextOffset, line.GetText().Length));
					if (!intersection.IsEmpty)
						line.UpdateSelection(new SelectionRange(intersection.Start - line.TextOffset, intersection.Length));
				}
			}
		}

		static RectangleF Scale(RectangleF rc, float scaleX, float scaleY)
		{
			return new RectangleF(rc.X * scaleX, rc.Y * scaleY, rc.Width * scaleX, rc.Height * scaleY);
		}

		public void RenderWithGraphics(System.Drawing.Graphics g, RectangleF rect)
		{
			using (var cache = new GraphicsCache(g))
				Render(cache, rect);
		}

		/// <summary>
		/// Format the paragraph (respecting kinsoku) and returning device coordinates of it. Used in RichText class.
		/// </summary>
		/// <param name="cache"></param>
		/// <param name="outRect"></param>
		/// <param name="outRectDev"></param>
		public virtual void FormatText(GraphicsCache cache, RectangleF outRect, ref RectangleF outRectDev)
		{
			bool rotate90 = TextAngle == 90 || TextAngle == 270;
			FormatText(cache, Font, rotate90 ? outRect.Height : outRect.Width, false);
		}

		/// <summary>
		/// Measures width of the specified text without any wrapping.
		/// </summary>
		private float MeasureTextWidth(GraphicsCache graphicsCache, string text, SizeF area, StringFormat stringFormat)
		{
			int charactersFilled, linesFilled;
			return MeasureString(graphicsCache, text, Font, area,
				stringFormat, out charactersFilled, out linesFilled).Width;
		}

		private bool HasCustomTabs
		{
			get { return _tabStops != null && _tabStops.Count > 0; }
		}

		private TabStop LookupNearestTab(int fromTab, float offset)
		{
			// Stops before fromTab are skipped in list order before sorting, so the n-th tab on a
			// line can only use stops from the n-th in the list onward.
			return !HasCustomTabs ? null :
				(from x in _tabStops.Skip(fromTab).OrderBy(x => x.Position) where offset <= x.Position select x).FirstOrDefault();
		}

		private void DrawUsingCustomTabs(GraphicsCache cache, RectangleF textRect, Line line, Brush textBrush, StringFormat stringFormat)
		{
			var g = cache.Graphics;
			var dpi = GetEffectiveDpiX(cache);

			// Position of the pieces within line
			var textPieceWidths = new float[line.GetPieceCount()];

			// Render non-tab pieces & determine width of tab pieces, calculate total width too
			for (int i = 0; i < textPieceWidths.Length; i++)
			{
				var piece = line.GetPiece(i);
				var tab = piece as TabPiece;
				if (tab != null)
					textPieceWidths[i] = (tab.Anchor - tab.X) * dpi;
				var textPiece = piece as TextPiece;
				if (textPiece != null)
				{
					textPieceWidths[i] = MeasureTextWidth(cache, textPiece.Text, textRect.Size, stringFormat);
					// Adjust width of previous tab only if it overlaps
					var t = i - 1 > 0 ? line.GetPiece(i - 1) as TabPiece : null;
					if (t != null && t.X < textPiece.X)
						textPieceWidths[i - 1] = (textPiece.X - t.X) * dpi;
				}
			}

			// Calculate shift for current text alignment
			var textPiecesWidth = textPieceWidths.DefaultIfEmpty().Sum();
			var tabShift = 0f;
			switch (Alignment)
			{
				case TextAlignment.Center: if (textPiecesWidth <= textRect.Width)
						tabShift = (textRect.Width - textPiecesWidth) / 2;
					break;
				case TextAlignment.Right: tabShift = textRect.Width - textPiecesWidth; break;
			}

			for (var i = 0; i < line.GetPieceCount(); i++)
			{
				var p = line.GetPiece(i);
				var rcPiece = new RectangleF(textRect.X + tabShift + (p.X * dpi), textRect.Y, textPieceWidths[i],
					textRect.Height);

				// Draw piece
				if (p is TextPiece)
					g.DrawString(p.Text, Font, textBrush, rcPiece, stringFormat);

				// Check if dotted line drawing required

				var t = p as TabPiece;

				if (t == null || t.Tab == null || t.Tab.LeadingChar == null)
					continue;

				if (!(rcPiece.Width > 0f))
					continue;

				var c = t.Tab.LeadingChar;

				if (string.IsNullOrEmpty(c))
					continue;

				var cw = MeasureTextWidth(cache, c, textRect.Size, stringFormat);
				var cnt = (int)Math.Floor(rcPiece.Width / cw);

				if (cnt <= 0)
					continue;

				// Leader characters fill the tab gap. The leftover is spread between them. For
				// example, a width of 50 with cw 6 gives 8 characters, a remainder of 2 and a
				// delta of 2/7.
				var rem = rcPiece.Width - (cnt * cw);
				// Space evenly the chars if multiple chars & there is nonzero space left
				var delta = cnt > 1 ? rem / (cnt - 1) : rem;

				for (var j = 0; j < cnt; j++)
				{
					g.DrawString(c, Font, textBrush, new RectangleF(rcPiece.X, rcPiece.Y, cw, rcPiece.Height), stringFormat);
					rcPiece.X += cw;
					if (rem > 0)
					{
						// Add extra delta to x offset to fill the space (even if insufficient to draw a char)
						rcPiece.X += Math.Min(delta, rem);
						// Continue filling free space
						rem -= delta;
					}
				}
			}
		}

		/// <summary>
		/// Renders the text on device coordinates.
		/// </summary>
		/// <param name="cache">The graphics cache.</param>
		/// <param name="outRect">The rectangle.</param>
		public void Render(GraphicsCache cache, RectangleF outRect)
		{
			RenderImpl(cache, outRect);
		}

		/// <summary>
		/// Renders the text on device coordinates internal. Emits DrawString() from TextRenderer.
		/// </summary>
		/// <param name="cache">The graphics cache.</param>
		/// <param name="outRect">The rectangle.</param>
		protected virtual void RenderImpl(GraphicsCache cache, RectangleF outRect)
		{
			var g = cache.Graphics;
			var preMatrix = g.Transform.Clone();

			if (outRect.Width != m_formattedWidth)
				m_bFormatted = false;

			float dpix = GetEffectiveDpiX(cache);
			float dpiy = GetEffectiveDpiY(cache);

			// Applying padding
			outRect = DeflateRect(outRect, _padding);

			// Scale the Page to suit the printer:
			var outRectDev = Scale(outRect, dpix, dpiy);

			//
			//  Get the rect aspect
			//
			var sideways = ((TextAngle == 90 || TextAngle == 270));

			// Get bounds for the text (count kinsoku stuff etc)

			if (!m_bFormatted)
				FormatText(cache, outRect, ref outRectDev);

			if (m_lines == null || m_lines.Count == 0)
				return;

			// One extra pixel stops GDI+ from dropping a last line that ends exactly on the edge.
			outRectDev.Height += 1f;
			float topShift = 0.0f;
			float leftShift = 0.0f;
			float top = 0.0f;
			// Clip padding
			var origClip = default(Region);
			var didSetClip = false;

			// Text taller than the box is clipped to the box only when not top-aligned, or when
			// justified, since only then could it spill above the top. This is done for unrotated
			// text only.
			if (m_outputSize.Height > outRect.Height)
			{
				if (VertAlignment != VerticalTextAlignment.Top || Alignment == TextAlignment.Justify)
				{
					if (TextAngle == 0)
					{
						origClip = g.Clip.Clone();
						var rgnNew = new Region(RectangleF.FromLTRB(outRectDev.Left, (int)(Math.Floor(outRectDev.Top) - 1),
							(int)Math.Ceiling(outRectDev.Right) + 1, outRectDev.Bottom));
						g.IntersectClip(rgnNew);
						didSetClip = true;
					}
				}
			}

			Matrix matrix = null;
			if (TextAngle != 0)
			{
				// Rotate the about the centre of the top of the rect
				origClip = g.Clip.Clone();
				matrix = g.Transform.Clone();

				var outRectDev2 = outRectDev;
				g.IntersectClip(outRectDev2);
				didSetClip = true;
				float aRW = 0, aRH = 0;

				float outSize2RotatedWidth, outSize2RotatedHeight;
				if (sideways)
				{
					outSize2RotatedWidth = Math.Min(m_outputSize.Width * dpix, outRectDev2.Height);
					outSize2RotatedHeight = Math.Min(m_outputSize.Height * dpiy, outRectDev2.Width);
				}
				else
				{
					outSize2RotatedWidth = Math.Min(m_outputSize.Width * dpix, outRectDev2.Width);
					outSize2RotatedHeight = Math.Min(m_outputSize.Height * dpiy, outRectDev2.Height);
				}

				float rotLeft, rotTop;
				// The text block is rotated by -TextAngle to get its bounding box, whose origin
				// shift gives rotLeft and rotTop and whose size gives aRW and aRH. This box is
				// used to keep the rotated text inside the rectangle.
				CalcRectRotation(outSize2RotatedWidth, outSize2RotatedHeight, -TextAngle, out rotLeft, out rotTop, out aRW, out aRH);

				var dstAligner = new PointF(rotLeft, rotTop);
				var tmpArr = new[] { outRectDev2.Location, outRectDev2.Location - new SizeF(dstAligner) };
				g.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, tmpArr);
				var t1 = tmpArr[0];
				var shift = t1 - new SizeF(tmpArr[1]);

				// If TextAngle != 0 - execute Rotate translation with alignment shift
				if (VertAlignment != 0)
				{
					var CosAngle = Math.Cos((TextAngle * Math.PI) / 180);
					var SinAngle = Math.Sin((TextAngle * Math.PI) / 180);

					if (VertAlignment == VerticalTextAlignment.Bottom)
						topShift = outRect.Height * dpiy - aRH;
					else if (VertAlignment == VerticalTextAlignment.Middle)
						topShift = (outRect.Height * dpiy - aRH) / 2;

					// Vertical alignment for rotated text is a shift along the rotated axis, so it
					// is split into x and y parts by sin and cos.
					leftShift = 0 - (float)(topShift * SinAngle);
					topShift = (float)(topShift * CosAngle);
				}

				float tiltedTextLeft;
				if (Alignment == TextAlignment.Right)
					tiltedTextLeft = outRectDev.Width - aRW;
				else if (Alignment == TextAlignment.Center)
					tiltedTextLeft = (outRectDev.Width - aRW) / 2;
				else tiltedTextLeft = 0;

				if (TextAngle == 180)
					tiltedTextLeft = outRectDev.Width - aRW;

				var resultAlignment = new[] { new PointF(tiltedTextLeft, 0), PointF.Empty };
				g.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, resultAlignment);
				resultAlignment[0] -= new SizeF(resultAlignment[1]);

				// The translations move the origin to the box corner, rotate, then move back with
				// the alignment shifts. Append order applies these after the existing page
				// transform.
				g.TranslateTransform(-t1.X, -t1.Y, MatrixOrder.Append);
				g.RotateTransform(-TextAngle, MatrixOrder.Append);
				g.TranslateTransform(t1.X - shift.X + resultAlignment[0].X, t1.Y - shift.Y, MatrixOrder.Append);
			}
			else
			{
				if (VertAlignment != VerticalTextAlignment.Top)
				{
					if (VertAlignment == VerticalTextAlignment.Bottom)
						topShift = (outRect.Height - m_outputSize.Height) * dpiy;
					else if (VertAlignment == VerticalTextAlignment.Middle)
						topShift = ((outRect.Height - m_outputSize.Height) * dpiy) / 2;
				}
			}

			var drawingFormat = (StringFormat)cache.StringFormat.Clone();
			SetTabStops(cache, drawingFormat);
			if (_verticalText)
				drawingFormat.FormatFlags = StringFormatFlags.DirectionVertical;
			else
			{
				if (_wrapMode == WrapMode.NoWrap)
					drawingFormat.FormatFlags = StringFormatFlags.NoWrap;
				else
				{
					var wrapAnyWordPart = _align != TextAlignment.Justify;
					// NoWrap for drawing is only set when MultiParagraphProcessing is false;
					// otherwise each stored line is drawn with wrapping allowed.
					drawingFormat.FormatFlags = (wrapAnyWordPart && !MultiParagraphProcessing ? StringFormatFlags.NoWrap : 0);
				}
			}

			var textRect = RectangleF.Empty;
			textRect.Y = outRectDev.Top + topShift + top;
			var textBrush = new SolidBrush(TextColor);
			var backColorBrush = new SolidBrush(BackColor);
			var font = Font;
			var ySingleLineHeight = font.GetHeight(cache.Graphics);
			var emHeight = font.FontFamily.GetEmHeight(font.Style);
			var singleLineHeight = ySingleLineHeight / emHeight * font.FontFamily.GetLineSpacing(font.Style);

			for (var i = 0; i < m_lines.Count; i++)
			{
				var line = m_lines[i];
				// Text contained within range
				var text = line.GetText();

				// Chars except trailing white space
				var extendedTrim = text.TrimEnd();

				// Raster-clip effect
				var bottomEdge = outRect.Bottom * dpiy;

				// Lines starting below the box bottom are not drawn. The last visible line is cut
				// to the bottom edge below.
				if (textRect.Y > bottomEdge)
					break;

				textRect.X = outRectDev.Left + leftShift;

				if (sideways)
				{
					textRect.Height = outRectDev.Height;
					textRect.Width = textRect.Height;
				}
				else
				{
					textRect.Width = outRectDev.Width;
					textRect.Height = Math.Max(singleLineHeight, ySingleLineHeight);
				}

				if (textRect.Bottom > bottomEdge)
					textRect.Height = bottomEdge - textRect.Y + 1;

				Rectangle textRect2;

				if (Alignment == TextAlignment.Right)
				{
					drawingFormat.Alignment = _isRightToLeft ? StringAlignment.Near : StringAlignment.Far;
					// Use FormatFlags.FitBlackBox to avoid DrawString clipping glyphs (pretty common with italic text).
					drawingFormat.FormatFlags |= StringFormatFlags.FitBlackBox;
				}
				else if (_isRightToLeft)
				{
					drawingFormat.Alignment = StringAlignment.Far;
				}

				if (_isRightToLeft)
					drawingFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

				textRect2 = new Rectangle(
					(int)(textRect.Left + 0.5f),
					(int)textRect.Top,
					(int)(textRect.Width + WidthPadding),
					(int)(textRect.Height + HeightPadding)
					);

				// With DistributeAllLines, paragraph-ending lines are also justified; otherwise
				// they are drawn as left-aligned.
				var lastLineInParagraph = IsLastLineInParagraph(i) && (Alignment != TextAlignment.Justify || this.TextJustify != TextJustify.DistributeAllLines);

				if (HasCustomTabs)
				{
					if (BackColor != Color.Transparent)
						g.FillRectangle(backColorBrush, textRect2);

					var tabDrawingFormat = (StringFormat)drawingFormat.Clone();
					tabDrawingFormat.FormatFlags |= StringFormatFlags.NoClip;
					tabDrawingFormat.Trimming = StringTrimming.Character;
					using (tabDrawingFormat)
						DrawUsingCustomTabs(cache, textRect2, line, textBrush, tabDrawingFormat);
				}
				else if (Alignment == TextAlignment.Left || (Alignment == TextAlignment.Justify && (lastLineInParagraph || (TextAngle != 0 && TextAngle != 180))))
				{
					if (_isRightToLeft)
					{
						drawingFormat.Alignment = StringAlignment.Near;
						drawingFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
					}

					if (BackColor != Color.Transparent)
						g.FillRectangle(backColorBrush, textRect2);

					DrawString(cache, text, Font, textBrush, textRect2, drawingFormat, Justify.None, line.Selection);

				}
				else if (Alignment == TextAlignment.Right)
				{
					drawingFormat.Dispose();
					drawingFormat = TuneStringFormat(StringFormatProvider.GetGenericTypographic(), cache.StringFormat);

					SetTabStops(cache, drawingFormat);

					if (TextAngle == 0 || TextAngle == 180)
						drawingFormat.Alignment = StringAlignment.Far;
					else
						drawingFormat.Alignment = StringAlignment.Near;

					drawingFormat.FormatFlags = (StringFormatFlags)0;
					// Use FormatFlags.FitBlackBox to avoid DrawString clipping glyphs (pretty common with italic text).
					drawingFormat.FormatFlags |= StringFormatFlags.FitBlackBox;

					if (_isRightToLeft)
						drawingFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

					if (_wrapMode == WrapMode.NoWrap)
						drawingFormat.FormatFlags |= StringFormatFlags.NoWrap;

					if (TextAngle != 0 && TextAngle != 180)
					{
						if (BackColor != Color.Transparent)
							g.FillRectangle(backColorBrush, textRect2);
						DrawString(cache, extendedTrim, Font, textBrush, textRect2, drawingFormat, Justify.None, line.Selection);
					}
					else if (_wrapMode == WrapMode.NoWrap)
					{
						var saveWidth = textRect.Width;
						textRect.Width = 100000;

						var extendedTrimmedTextBounds = RectangleF.Empty;
						if (extendedTrim.Length != 0)
						{
							var ext = new[] { new CharacterRange(0, extendedTrim.Length) };
							drawingFormat.SetMeasurableCharacterRanges(ext);
							var tmp = g.MeasureCharacterRanges(extendedTrim, Font, textRect, drawingFormat);
							extendedTrimmedTextBounds = tmp[0].GetBounds(g);
						}

						if (extendedTrimmedTextBounds.Width > outRectDev.Width)
						{
							// Defensive clipping [do not clip second time if text is too long since we are clipping it already]
							if (!didSetClip)
							{
								origClip = g.Clip.Clone();
								var cr = new Region(outRectDev);
								g.IntersectClip(cr);
								didSetClip = true;
							}

							var right = outRectDev.Right;
							textRect.X = right - extendedTrimmedTextBounds.Width + 1;
							textRect.Width = extendedTrimmedTextBounds.Width + 1;
						}
						else
						{
							textRect.Width = saveWidth;
						}
					}

					if (extendedTrim.Length != 0)
					{
						var rtClone = (RectangleF)textRect2;
						// The background covers only the line's measured content, set against the
						// right edge.
						rtClone.X = outRectDev.Left + leftShift + outRectDev.Width - (line._contentWidth * dpix);
						rtClone.Width = (line._contentWidth * dpix) - WidthPadding;

						if (BackColor != Color.Transparent)
							g.FillRectangle(backColorBrush, rtClone);

						DrawString(cache, extendedTrim, Font, textBrush, textRect2, drawingFormat, Justify.None, line.Selection);
					}
				}
				else if (Alignment == TextAlignment.Center)
				{
					drawingFormat.Dispose();
					drawingFormat = TuneStringFormat(StringFormatProvider.GetGenericTypographic(), cache.StringFormat);

					SetTabStops(cache, drawingFormat);

					drawingFormat.Alignment = StringAlignment.Near;
					drawingFormat.FormatFlags = _wrapMode == WrapMode.NoWrap && !_verticalText ? StringFormatFlags.NoWrap : 0;

					if (_isRightToLeft)
					{
						drawingFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
						drawingFormat.Alignment = StringAlignment.Far;
					}

					if (TextAngle != 0 && TextAngle != 180)
					{
						if (BackColor != Color.Transparent)
							g.FillRectangle(backColorBrush, textRect2);

						DrawString(cache, extendedTrim, Font, textBrush, textRect2, drawingFormat, Justify.None, line.Selection);
					}
					else if (extendedTrim.Length != 0)
					{
						drawingFormat.Alignment = StringAlignment.Center;

						if (BackColor != Color.Transparent)
							g.FillRectangle(backColorBrush, textRect2);

						DrawString(cache, extendedTrim, Font, textBrush, textRect2, drawingFormat, Justify.None, line.Selection);
					}

				}
				else if (Alignment == TextAlignment.Justify)
				{
					RenderJustifiedPiece(cache, line, outRectDev, textRect, backColorBrush, textBrush, ref textRect2);
				}

				textRect.Y += line._lineHeight * dpiy;
			}

			drawingFormat.Dispose();

			textBrush.Dispose();

			backColorBrush.Dispose();

			// The clip is restored before the transform, because the rotated branch saved origClip
			// after any earlier clip was applied.
			if (didSetClip)
				g.Clip = origClip;
			if (TextAngle != 0)
			{
				g.Transform = matrix;
				g.Clip = origClip;
			}

			g.Transform = preMatrix;
		}

		private static StringFormat TuneStringFormat(StringFormat formatToTune, StringFormat settingsFormat)
		{
			formatToTune.SetDigitSubstitution(settingsFormat.DigitSubstitutionLanguage, settingsFormat.DigitSubstitutionMethod);
			float firstTabOffset;
			var tabStops = settingsFormat.GetTabStops(out firstTabOffset);
			formatToTune.SetTabStops(firstTabOffset, tabStops);
			formatToTune.HotkeyPrefix = settingsFormat.HotkeyPrefix;
			return formatToTune;
		}

		/// <summary>
		/// Resets the formatting (if member was changed).
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="member">The member.</param>
		/// <param name="value">The value.</param>
		private void UpdateWithFormattingClear<T>(ref T member, T value) where T : IComparable
		{
			// Formatting is invalidated only when the value actually changes, so setting the same
			// value keeps the cached lines.
			if (member.CompareTo(value) != 0)
			{
				member = value;
				m_bFormatted = false;
			}
		}

		/// <summary>
		/// Resets the formatting (if member was changed).
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="member">The member.</param>
		/// <param name="value">The value.</param>
		private void UpdateRefWithFormattingClear<T>(ref T member, T value)
		{
			// Fonts are compared by reference, so an equal but different Font object still forces
			// formatting again.
			if ((object)member != (object)value)
			{
				member = value;
				m_bFormatted = false;
			}
		}

		private static float _displayDpiX = 0f;

		private float GetLogicalCharacterSpacing(GraphicsCache cache, float characterSpacing)
		{
			var errorFixBuildTextDpiChange = _displayDpiX != 0f;

			if (!errorFixBuildTextDpiChange)
			{
				_displayDpiX = SafeGraphics.ReferenceGraphics.DpiX;
			}

			// The spacing is first floored to whole display pixels, using the DPI of the first
			// reference Graphics, cached for the process. It is then converted to device pixels
			// for the target (100 when printing). For example, 0.02in at 96dpi gives floor(1.92) =
			// 1px, which is 1/96in, and then floor(1.04) = 1 device pixel.
			characterSpacing = (float)Math.Floor(characterSpacing * _displayDpiX) / _displayDpiX;

			float dpi = _printing ? PrintingDeviceXAndY : cache.DpiX;

			return (float)Math.Floor(characterSpacing * dpi);
		}

		SizeF MeasureString(GraphicsCache cache, string text, Font font, SizeF layoutArea, StringFormat stringFormat, out int charactersFilled, out int linesFilled)
		{
			string noIvs;
			var ivsChars = RemoveIvsCharacters(text, out noIvs);
			int filled = 0;
			SizeF result;

			if (_characterSpacing == 0f || text.Length == 0)
				result = cache.Graphics.MeasureString(noIvs, font, layoutArea, stringFormat, out filled, out linesFilled);
			else
				result = MeasureStringWithCharSpacing(cache, noIvs, font, layoutArea, stringFormat, _characterSpacing, out filled, out linesFilled);

			// Update the charactersFilled to match the original string
			charactersFilled = IncludeFittedIvsChars(filled, ivsChars);
			return result;
		}

		/// <summary>
		/// GDI+ measured the string with the variation selectors taken out. Each selector pair at
		/// or before the fitted count adds two characters back, so the count indexes the original
		/// text. For example, 5 fitted with one selector at index 3 gives 7.
		/// </summary>
		private int IncludeFittedIvsChars(int characterFilled, List<int> ivsCharpositions)
		{
			var result = characterFilled;
			for (var i = 0; i < ivsCharpositions.Count; i += 2)
			{
				var start = ivsCharpositions[i];
				var end = result;

				if (start <= end)
				{
					result += 2;
				}
				else
					break;
			}

			return result;
		}

		private List<int> RemoveIvsCharacters(string text, out string noIvs)
		{
			// Variation selector containing positions of the noIvs string: first point is start, second point is end
			var result = new List<int>();
			noIvs = text;
			for (var i = 0; i < text.Length; i++)
			{
				if (char.IsSurrogatePair(text, i) && GrapeCity.QuaveRen.VisualStudio.Internal.eve.IsIvs(text, i))
				{
					// Removing two characters per earlier selector keeps later indexes pointing
					// into the shortened string. result.Count equals twice the number already
					// removed, which is the shift.
					noIvs = noIvs.Remove(i - result.Count, /*Ivs length*/ 2);
					result.Add(i);
					result.Add(i + 1);
					i++;
				}
			}

			return result;
		}

		/// <summary>
		/// Measures the string using the specified charater spacing in 1/1440 inch (char spacing is buggy when charactersFilled and linesFilled requested).
		/// </summary>
		private SizeF MeasureStringWithCharSpacing(GraphicsCache cache, string text, Font font, SizeF layoutArea, StringFormat stringFormat,
			float characterSpacing, out int charactersFilled, out int linesFilled)
		{
			var result = SizeF.Empty;

			charactersFilled = 0;
			linesFilled = 0;

			var srcText = text;

			var sf = TuneStringFormat(StringFormatProvider.GetGenericDefault(), stringFormat);
			sf.Alignment = stringFormat.Alignment;
			sf.FormatFlags = stringFormat.FormatFlags;
			sf.LineAlignment = stringFormat.LineAlignment;
			sf.Trimming = stringFormat.Trimming;

			// GDI+ measurement ignores the extra spacing, so the text is trimmed from the end, one
			// character or one surrogate pair at a time, until the measured width plus (glyph
			// count - 1) × spacing fits the area.
			while (srcText.Length > 0)
			{
				result = cache.Graphics.MeasureString(srcText, font, layoutArea, sf, out charactersFilled,
					out linesFilled);

				if (charactersFilled < srcText.Length)
				{
					srcText = srcText.Substring(0, charactersFilled);
				}

				// then newline is the last char in string, don't consider it in as an input
				if (srcText.EndsWith("\n"))
				{
					text = srcText;
					srcText = srcText.Substring(0, srcText.Length - 1);
					result = cache.Graphics.MeasureString(srcText, font, layoutArea, sf);
				}

				var prevText = srcText.TrimEnd();

				result.Width += MeasureCharacterSpacing(cache, prevText, characterSpacing);

				// Fits the layout area
				if (result.Width <= layoutArea.Width)
					break;

				// Decrease string to fit it
				if (srcText.Length > 0)
				{
					srcText = srcText.Substring(0,
						srcText.Length -
						(GrapeCity.QuaveRen.VisualStudio.Internal.gcp.zcq(srcText[srcText.Length - 1]) && srcText.Length > 1 && GrapeCity.QuaveRen.VisualStudio.Internal.gcp.zcp(srcText[srcText.Length - 2]) ? 2 : 1));
				}
				else
					break;
			}

			sf.Dispose();

			// With NoWrap, every character of `text` counts as filled even if it was clipped for
			// width. This makes callers consume the whole remainder as one line.
			if ((stringFormat.FormatFlags & StringFormatFlags.NoWrap) == StringFormatFlags.NoWrap)
			{
				charactersFilled = text.Length;
			}

			return result;
		}

		/// <summary>
		/// Calculates space width according to the current dpi, character spacing and count of characters.
		/// </summary>
		protected float MeasureCharacterSpacing(GraphicsCache cache, string text, float characterSpacing)
		{
			return (GetLogicalCharacterSpacing(cache, characterSpacing) * GetCharSpaceCount(text));
		}

		private static int GetCharPlaces(String text)
		{
			if (string.IsNullOrEmpty(text))
				return 0;

			// Used as special newline indicator
			text = text.Replace("\n", "");

			// Count in text elements
			return StringInfo.ParseCombiningCharacters(text).Length;
		}

		/// <summary>
		/// Gets the space segements count of the string.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <returns></returns>
		/// <example>
		/// H * e * l * l * o - there are 4 segments, *s are between chars and thus counted.
		/// </example>
		private static int GetCharSpaceCount(String text)
		{
			var count = GetCharPlaces(text);

			// Spacing goes between glyphs, so n text elements have n - 1 gaps, and an empty string
			// has none.
			if (count > 0) count--;

			return count;
		}

		/// <summary>
		/// Aligns a value to pixel boundary with a given DPI. 
		/// </summary>
		protected static float AlignValue(float value, float dpi)
		{
			return (float)Math.Floor(value * dpi) / dpi;
		}

		/// <summary>
		/// Set tabs spaced at half $em (this is the default rule) in the current TextDevice for correct TAB chars display.
		/// </summary>
		internal void SetTabStops(GraphicsCache cache, StringFormat sf)
		{
			float fITabSize = TabSize * GetEffectiveDpiX(cache);

			float[] arrayTabSpaces;
			// The tab arrays are shared across instances in a static cache, one per tab size in
			// pixels. The lock keeps concurrent renders from corrupting the dictionary.
			lock (__tabStops)
			{
				if (!__tabStops.TryGetValue(fITabSize, out arrayTabSpaces))
				{
					// Ten equal stops cover up to ten tabs; GDI+ repeats the last interval beyond
					// them.
					arrayTabSpaces = new float[10];
					for (int i = 0; i < arrayTabSpaces.Length; ++i)
						arrayTabSpaces[i] = fITabSize;
					__tabStops[fITabSize] = arrayTabSpaces;
				}
			}
			sf.SetTabStops(0.0f, arrayTabSpaces);
		}

		private void DrawString(GraphicsCache cache, string text, Font font, Brush brush, RectangleF rect, StringFormat stringFormat, Justify justify,
			SelectionRange selection)
		{
			// The selection is clamped to the drawn string, which may have had trailing space
			// trimmed.
			if (!selection.IsEmpty && selection.End >= text.Length)
			{
				selection = new SelectionRange(selection.Start, text.Length - selection.Start);
			}

			bool hasRTLChars = GrapeCity.QuaveRen.VisualStudio.Internal.gcn.HasRTLChars(text);

			// GDI+ drawing is forced for right-to-left text with a selection. Otherwise GDI+ is
			// used only with no spacing, no justify and text that does not prefer GDI.
			bool useGPRenderer = !selection.IsEmpty && _isRightToLeft && hasRTLChars;

			bool rendered = !GraphicsExtensions.PreferGdiRendering(text) && CharacterSpacing == 0.0f && justify == Justify.None || useGPRenderer;

			if (rendered)
			{
				try
				{
					var g = cache.Graphics;

					SetTabStops(cache, stringFormat);
					g.DrawString(text, font, brush, rect, stringFormat);

					if (!selection.IsEmpty)
					{
						var range = new[] { new CharacterRange(selection.Start, selection.Length) };
						using (Brush selectionBackColor = new SolidBrush(_selectionBackColor))
						using (Brush selectionForeColor = new SolidBrush(_selectionForeColor))
						{
							stringFormat.SetMeasurableCharacterRanges(range);
							var regions = g.MeasureCharacterRanges(text, font, rect, stringFormat);
							g.FillRegion(selectionBackColor, regions[0]);

							var clip = g.Clip;
							try
							{
								if (clip != null)
									regions[0].Intersect(clip);

								// The text is drawn again in the selection colour, clipped to the
								// selected characters' region, and the clip is restored even if
								// drawing fails.
								g.Clip = regions[0];
								g.DrawString(text, font, selectionForeColor, rect, stringFormat);
							}
							finally
							{
								g.Clip = clip;
							}
						}
					}
				}
				catch (ExternalException) { }
				return;
			}

			if (CharacterSpacing == 0.0f && justify == Justify.Justify && !hasRTLChars && !GraphicsExtensions.PreferGdiRendering(text))
			{
				DrawJustifiedString(cache.Graphics, text, font, brush, rect, stringFormat);
				return;
			}

			var gdi = new GrapeCity.QuaveRen.VisualStudio.Internal.gbd(cache.Graphics, Printing);

			// The DC state is saved so that it can be restored after drawing, because the GDI
			// wrapper changes the shared device context.
			var mm = gdi.MapMode;
			var fc = gdi.TextColor;
			var tsp = gdi.CharacterSpacing;
			var bk = gdi.BkMode;
			var al = gdi.Align;

			// Set mapmode units
			gdi.MapMode = GrapeCity.QuaveRen.VisualStudio.Internal.gbd.MapModes.MM_TEXT;

			// Set font
			gdi.SetFont(font);

			// Set RText TextAngle -> World xform angle
			gdi.Angle = TextAngle * 10f;

			// Set RText Color -> DC color
			var fontBrush = brush as SolidBrush;
			if (fontBrush != null)
				gdi.TextColor = fontBrush.Color;

			// Set RText CharacterSpacing -> DC text-character-spacing
			var charSpacing = GetLogicalCharacterSpacing(cache, _characterSpacing);
			gdi.CharacterSpacing = charSpacing;

			if (BackColor.A == 255)
			{
				gdi.BkMode = GrapeCity.QuaveRen.VisualStudio.Internal.gbd.BkModes.OPAQUE;
				gdi.SetBackColor(BackColor);
			}
			else
				gdi.BkMode = GrapeCity.QuaveRen.VisualStudio.Internal.gbd.BkModes.TRANSPARENT;

			if (rect.Width > 0.0f && rect.Height > 0.0f)
				gdi.Clip = rect;

			int x;
			var isRightToLeftText = (stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;

			uint align = 0u;

			if (stringFormat.Alignment == StringAlignment.Center)
			{
				x = (int)(rect.Left + rect.Width / 2);
				align |= 0x00000006u;
			}
			else if (stringFormat.Alignment == StringAlignment.Near && !isRightToLeftText ||
					 stringFormat.Alignment == StringAlignment.Far && isRightToLeftText)
			{
				x = (int)rect.Left;
				align |= 0x00000000u;
			}
			else
			{
				x = (int)rect.Right;
				align |= 0x00000002u;
			}

			if (isRightToLeftText)
				align |= 0x00000100u; // TA_RTLREADING

			gdi.Align = align;

			// Newlines are removed because GDI would draw them as glyphs.
			text = text.Replace("\n", "");

			if (!selection.IsEmpty)
				gdi.SetSelection(selection.Start, selection.Length, _selectionBackColor, _selectionForeColor);

			gdi.TxtJustify = (GrapeCity.QuaveRen.VisualStudio.Internal.gbd.Justify)((int)justify);

			gdi.DrawString(x, rect.Top, rect.Size.ToSize(), text);

			gdi.MapMode = mm;
			gdi.TextColor = fc;
			gdi.CharacterSpacing = tsp;
			gdi.BkMode = bk;
			gdi.Align = al;

			gdi.Dispose();
		}

		private string NumberSubstitution(string text, StringFormat stringFormat)
		{
			if (_digitState == null)
				_digitState = new gco();

			StringDigitSubstitute sub = stringFormat.DigitSubstitutionMethod;
			if (sub == StringDigitSubstitute.None)
				return text;

			var nLanguageID = stringFormat.DigitSubstitutionLanguage;
			if (nLanguageID == 0)
				return text;

			// Every character is mapped through the digit table for the substitution language.
			// Substitution is off when the method is None or the language is 0.
			var ciNew = _digitState.zci(new CultureInfo(stringFormat.DigitSubstitutionLanguage));
			var dss = new gcp(ciNew);

			char[] outText = text.ToCharArray();
			for (int i = 0; i < outText.Length; ++i)
				outText[i] = (char)dss[outText[i]];
			text = new string(outText);
			return text;
		}

		/// <summary>
		/// Draws the string with justification.
		/// </summary>
		internal static void DrawJustifiedString(System.Drawing.Graphics g, string text, Font font, Brush brush, RectangleF bounds, StringFormat stringFormat)
		{
			if (string.IsNullOrEmpty(text))
				return;

			var sf = (StringFormat)stringFormat.Clone();
			// turn off FormatFlags.LineLimit (it's on by default for RT.Render but it breaks the justified string rendering)
			unchecked
			{
				var removeFlags = (int)sf.FormatFlags & ~(int)StringFormatFlags.LineLimit;
				sf.FormatFlags = (StringFormatFlags)removeFlags;
			}

			// split measurable text ranges in batches of 32 ranges
			// because DrawString and MeasureCharacterRanges APIs restrict the count of measurable ranges
			var textRanges = new List<CharacterRange>(SplitByWhitespaces(text));

			var rangesLeftCount = textRanges.Count;

			var batchIndex = 0;

			var batchCount = (int)Math.Ceiling(textRanges.Count / (float)BatchSize);

			var currentX = bounds.X;

			for (var i = 0; i < textRanges.Count; i += BatchSize)
			{
				var currentRanges = Math.Min(rangesLeftCount, BatchSize);

				var range = textRanges.GetRange(i, currentRanges);

				var lastRange = range[range.Count - 1];

				// The batch width is its share of the box by character count. For example, 40 of
				// 100 characters in 500px gives 200px.
				var batchTextWidth = bounds.Width * (lastRange.First - range[0].First + lastRange.Length) / text.Length;

				var batchBounds = new RectangleF(currentX, bounds.Y, batchTextWidth, bounds.Height);

				if (batchCount == 1)
					batchBounds = bounds;
				else if (batchIndex == batchCount - 1)
					batchBounds = new RectangleF(batchBounds.X, batchBounds.Y, bounds.Right - batchBounds.X, bounds.Height);

				if (batchIndex != batchCount - 1)
					batchBounds.Width -= 2; // make up a difference introduced by justify reverse transformal math

				sf.SetMeasurableCharacterRanges(range.ToArray());

				var textBounds = g.MeasureCharacterRanges(text, font, bounds, sf);
				var result = new RangeBounds[range.Count];

				for (var i2 = 0; i2 < range.Count; i2++)
				{
					var tempBounds = textBounds[i2].GetBounds(g);
					result[i2] = new RangeBounds(range[i2], tempBounds);
				}

				// amount of space in pixels which will be distributed over whitespace in the string
				var whiteSpaceAmount = batchBounds.Width;
				foreach (var region in textBounds) whiteSpaceAmount -= region.GetBounds(g).Width;

				// Words that are wider than the batch leave no space to spread, so the batch is
				// drawn plainly and the remaining batches are skipped.
				if (whiteSpaceAmount < 0)
				{
					// means GDI+ drew more characters than we asked for in the width of batchBounds, fall back to left aligned formatting for this line
					g.DrawString(text, font, brush, batchBounds, sf);
					break;
				}
				else
				{
					// render the string in bits
					sf.Alignment = StringAlignment.Near;
					// The whitespace pixels are spread over the gaps between words. The last word
					// is drawn right-aligned in the batch so that it ends flush.
					var wscIterator = GrapeCity.QuaveRen.VisualStudio.Internal.gbd.yuy((int)whiteSpaceAmount, result.Length - 1).GetEnumerator();
					var xPosition = batchBounds.Left;

					for (var i2 = 0; i2 < result.Length; i2++)
					{
						var r = result[i2];
						var lastRun = i2 > 0 && i2 == result.Length - 1;

						var str = text.Substring(r.Range.First, r.Range.Length);
						if (lastRun)
						{
							// set right alignment to ensure this part is rendered flush right within batchBounds
							sf.Alignment = StringAlignment.Far;
							g.DrawString(str, font, brush, batchBounds, sf);
						}
						else
						{
							g.DrawString(str, font, brush, xPosition, batchBounds.Top, sf);
							wscIterator.MoveNext();
							xPosition += r.Bounds.Width + wscIterator.Current;
						}

					}

				}

				currentX += batchTextWidth;
				batchIndex++;
				rangesLeftCount -= currentRanges;

			}
			sf.Dispose();

		}

		internal class TextRun
		{
			public readonly int start;
			public readonly int end;
			public TextRun(int start, int end) { this.start = start; this.end = end; }
		}
		private const int BatchSize = 32;

		/// <summary>
		/// Splits the string by whitespaces.
		/// </summary>

		private static IEnumerable<CharacterRange> SplitByWhitespaces(string text)
		{
			var start = 0;

			for (var end = start; end < text.Length; end++)
			{
				// A range ends at whitespace only after some text has been seen. A run of
				// whitespace is skipped, so leading and repeated spaces never produce empty
				// ranges.
				if (char.IsWhiteSpace(text[end]) && text.Substring(start, end - start).Trim().Length != 0)
				{
					yield return new CharacterRange(start, end - start);

					while (end < text.Length && char.IsWhiteSpace(text[end])) end++;

					start = end;
				}
			}

			if (start >= text.Length) yield break;

			if (text.Substring(start).Trim().Length == 0) yield break;

			yield return new CharacterRange(start, text.Length - start);
		}

		/// <summary>
		/// Sanitizes RTF line feeds to Unix-style (Rich text control produces roll of severe \r\n\r\n problems if not used on input).
		/// </summary>
		public static string NormalizeLineFeeds(string inputString)
		{
			if (string.IsNullOrEmpty(inputString))
				return inputString;
			// "\r\n" is replaced before "\r", so CRLF becomes a single "\n" rather than two.
			return inputString.IndexOfAny(new char[] { '\n', '\r' }) < 0 ? inputString : inputString.Replace("\r\n", "\n").Replace("\r", "\n");
		}

		/// <summary>
		/// Calculates the size of rectangle after rotation by angle
		/// </summary>
		public static void CalcRectRotation(float width, float height, float angle, out float leftMostX, out float topMostY, out float dx, out float dy)
		{
			var a = new PointF(width, 0);
			var b = new PointF(0, height);
			var c = new PointF(width, height);

			// (a.X*cos(angle) - a.Y * sin (angle), a.Y * cos (angle) + a.X * sin(angle)) etc for abc variables
			var cA = Math.Cos((angle * Math.PI) / 180);
			var cB = Math.Sin((angle * Math.PI) / 180);

			var ra = new PointF((float)(a.X * cA - a.Y * cB), (float)(a.Y * cA + a.X * cB));
			var rb = new PointF((float)(b.X * cA - b.Y * cB), (float)(b.Y * cA + b.X * cB));
			var rc = new PointF((float)(c.X * cA - c.Y * cB), (float)(c.Y * cA + c.X * cB));

			// The origin corner is included, so the results are the bounding box of all four
			// rotated corners. For example, 10×5 at 90° gives dx 5, dy 10, and leftMostX -5.
			leftMostX = Math.Min(0, Math.Min(ra.X, Math.Min(rb.X, rc.X)));
			dx = (Math.Max(0, Math.Max(ra.X, Math.Max(rb.X, rc.X))) - leftMostX);

			topMostY = Math.Min(0, Math.Min(ra.Y, Math.Min(rb.Y, rc.Y)));
			dy = (Math.Max(0, Math.Max(ra.Y, Math.Max(rb.Y, rc.Y))) - topMostY);
		}
		#endregion Public methods

		private void RenderJustifiedPiece(GraphicsCache cache, Line lineDesc, RectangleF outRectDev, RectangleF textRect,
										  Brush backColorBrush, Brush textBrush, ref Rectangle textRect2)
		{
			var g = cache.Graphics;

			var lineText = lineDesc.GetText();
			var textWithoutStarSpaces = lineText.TrimStart();
			var starSpacesCount = lineText.Length - textWithoutStarSpaces.Length;
			var textWithoutEndSpaces = lineText.TrimEnd();

			if (textWithoutEndSpaces.Length == 0)
				return;

			// selection should be adjusted to new length of text
			var selection = lineDesc.Selection;
			// Leading spaces are still drawn, so the selection keeps its start and is clamped to
			// the trimmed length when the text had trailing space trimmed.
			if (!selection.IsEmpty && textWithoutEndSpaces != lineText)
			{
				if (selection.End >= textWithoutEndSpaces.Length)
					selection = new SelectionRange(selection.Start, Math.Max(0, textWithoutEndSpaces.Length - selection.Start));
			}

			var format = CharacterSpacing == 0.0f
							 ? TuneStringFormat(StringFormatProvider.GetGenericTypographic(), cache.StringFormat)
							 : TuneStringFormat(StringFormatProvider.GetGenericDefault(), cache.StringFormat);

			format.Alignment = StringAlignment.Near;
			format.FormatFlags = 0;

			if (_isRightToLeft)
				format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

			// Firstly estimate exact part is it fully fits in width
			var range = new[] { new CharacterRange(0, textWithoutEndSpaces.Length) };
			format.SetMeasurableCharacterRanges(range);
			var textBounds = g.MeasureCharacterRanges(textWithoutEndSpaces, Font, textRect, format);
			var tmpBounds = textBounds[0].GetBounds(g);
			if (CharacterSpacing != 0f)
				tmpBounds.Width += MeasureCharacterSpacing(cache, textWithoutEndSpaces, _characterSpacing);

			// Fit the text in one single bit
			if (tmpBounds.Width > outRectDev.Width)
			{
				var newClip = (tmpBounds.Width - outRectDev.Width) / outRectDev.Width;

				var origMatrix = g.Transform.Clone();

				g.TranslateTransform(textRect.Left, 0);
				g.ScaleTransform(1f / (1f + newClip), 1f);
				g.TranslateTransform(-textRect.Left, 0);

				textRect2 = new Rectangle((int)(textRect.Left + 0.5f),
					(int)textRect.Top,
					(int)(textRect.Width * (1f + newClip) + WidthPadding),
					(int)(textRect.Height + HeightPadding));

				if (BackColor != Color.Transparent)
					g.FillRectangle(backColorBrush, textRect2);

				DrawString(cache, textWithoutEndSpaces, Font, textBrush, textRect2, format, Justify.None, selection);

				g.Transform = origMatrix;

				format.Dispose();
				return;
			}

			textRect2 = new Rectangle((int)(textRect.Left + 0.5f),
				(int)textRect.Top,
				(int)(textRect.Width + WidthPadding),
				(int)(textRect.Height + HeightPadding));

			// Any TextJustify other than 0 selects distribute mode for the GDI drawing path.
			var loFlags = _textJustify != 0 ? Justify.JustifyDistribute : Justify.Justify;
			DrawString(cache, textWithoutEndSpaces, Font, textBrush, textRect2, format, loFlags, selection);
			format.Dispose();
		}

		/// <summary>
		/// Returns true if line specified is last line in paragraph.
		/// </summary>
		public bool IsLastLineInParagraph(int line)
		{
			var c = m_lines.Count;

			// Only justified text needs this check; for any other alignment every line counts as
			// last.
			if (Alignment != TextAlignment.Justify)
				return true;

			if (c <= 1)
				return true;

			// If current is last anyway return true
			if (line == c - 1)
				return true;

			var result = false;
			int i = line + 1;

			var linesheck = line + 1;
			for (; linesheck < c; linesheck++)
			{
				var tempLine = m_lines[linesheck];
				// Skip missing line
				if (tempLine == null)
					continue;

				// Skip line if paragraph is empty
				if (tempLine.GetPieceCount() == 0)
				{
					i++;
					continue;
				}

				i = -1;
				string firstText = null;
				if (tempLine.GetPieceCount() > 0)
					firstText = tempLine.GetPiece(0).Text;

				if (tempLine.GetPieceCount() != 1 || firstText == null)
					break;

				switch (firstText)
				{
					case "\r\n": result = true; break;
					default:
						if (firstText.EndsWith("\r\n") || tempLine.IsParaStart)
							result = true;
						break;
				}
				break;
			}

			// i stays equal to linesheck only when every remaining line was empty, so trailing
			// empty lines also end the paragraph. Otherwise the first non-empty line decides: a
			// single piece that is "\r\n", ends with "\r\n", or starts a paragraph.
			return i == linesheck || result;
		}

		/// <summary>
		/// Caches values of tab arrays.
		/// </summary>
		private static readonly Dictionary<float, float[]> __tabStops = new Dictionary<float, float[]>();

		internal float GetEffectiveDpiX(GraphicsCache cache)
		{
			if (!_printing) return cache.DpiX;

			return PrintingDeviceXAndY;
		}
		internal float GetEffectiveDpiY(GraphicsCache cache)
		{
			if (!_printing) return cache.DpiY;

			return PrintingDeviceXAndY;
		}

		private static RectangleF DeflateRect(RectangleF rect, PaddingEx padding)
		{
			// Padding is in points and the rectangle is in inches, so values are divided by 72.
			rect.X += padding.Left / INCHTOPOINT;
			rect.Y += padding.Top / INCHTOPOINT;
			rect.Width -= padding.Horizontal / INCHTOPOINT;
			rect.Height -= padding.Vertical / INCHTOPOINT;
			return rect;
		}

		/// <summary>
		/// Possible tab stop alignments.
		/// </summary>
		public enum TabType : byte
		{
			Left = 0,
			Center = 1,
			Right = 2,
		}

		/// <summary>
		/// TabStop
		/// </summary>
		public sealed class TabStop
		{
			public TabStop(float position, TabType type)
			{
				Position = position;
				Type = type;
				LeadingChar = null;
			}

			public TabStop(float position, TabType type, string leadingChar)
			{
				Position = position;
				Type = type;
				LeadingChar = leadingChar;
			}

			public float Position { get; private set; }
			public string LeadingChar { get; private set; }
			public TabType Type { get; private set; }
		};

		/// <summary>Line</summary>
		public sealed class Line
		{
			/// <summary>
			/// height of line = max height of RT per lines
			/// </summary>
			public float _lineHeight = 0f;

			/// <summary>
			/// width of the text piece itself
			/// </summary>
			public float _contentWidth = 0f;

			// Cached start of line for recognizing empty paragraphs

			public bool IsParaStart;

			/// <summary>
			/// Adds the piece of line.
			/// </summary>
			/// <param name="piece">The piece.</param>
			public void AddPiece(LinePiece piece)
			{
				_pieces.Add(piece);
			}

			private readonly List<LinePiece> _pieces = new List<LinePiece>();
			private SelectionRange _selection = SelectionRange.Empty;
			private int _textOffset = 0;

			/// <summary>
			/// Gets whole text of line.
			/// </summary>
			public string GetText()
			{
				if (_pieces.Count == 0)
					return "";
				if (_pieces.Count == 1)
					return _pieces[0].Text;
				return _pieces.Aggregate(new StringBuilder(), (acc, p) => acc.Append(p.Text)).ToString();
			}

			/// <summary>
			/// Gets pieces of text that needs to be formatted in different ways (like string with tabs).
			/// </summary>
			public IEnumerable<LinePiece> Pieces
			{
				get { return _pieces; }
			}

			public LinePiece GetPiece(int index)
			{
				return _pieces[index];
			}

			public int GetPieceCount()
			{
				return _pieces.Count;
			}

			public SelectionRange Selection
			{
				get { return _selection; }
			}

			public int TextOffset
			{
				get { return _textOffset; }
			}

			internal void UpdateTextOffset(int offset)
			{
				_textOffset = offset;
			}

			internal void UpdateSelection(SelectionRange selection)
			{
				_selection = selection;
			}
		};

		public abstract class LinePiece
		{
			public readonly float X;
			public readonly string Text;

			protected LinePiece(float x, string text)
			{
				X = x;
				Text = text;
			}
		}

		/// <summary>
		/// Text run.
		/// </summary>
		public sealed class TextPiece : LinePiece
		{
			public TextPiece(float x, string text)
				: base(x, text)
			{ }
		}

		/// <summary>
		/// Tab run.
		/// </summary>
		public sealed class TabPiece : LinePiece
		{
			public readonly float Anchor;

			public readonly TabStop Tab;

			public TabPiece(float x, float anchor, TabStop tab)
				: base(x, "\t")
			{
				Anchor = anchor;
				Tab = tab;
				SetWidth(anchor - x);
			}

			public float Width { get; private set; }

			internal void SetWidth(float width)
			{
				// A negative width, from an anchor left of x, is stored as zero.
				Width = width > 0 ? width : 0;
			}
		}

		/// <summary>
		/// Justification mode
		/// </summary>
		internal enum Justify : int
		{
			/// <summary>
			/// No justify, left aligned.
			/// </summary>
			None = 0,
			Justify = 1,
			JustifyDistribute = 2,
		};

		private struct RangeBounds
		{
			public readonly CharacterRange Range;
			public readonly RectangleF Bounds;

			public RangeBounds(CharacterRange range, RectangleF bounds) { Range = range; Bounds = bounds; }

			public override string ToString()
			{
				return string.Format("[{0}-{1}]", Range.First, Range.First + Range.Length);
			}
		}

		public struct PaddingEx : IEquatable<PaddingEx>
		{
			public static readonly PaddingEx Empty = new PaddingEx(0);
			private bool _set;

			private int _top;
			private int _left;
			private int _right;
			private int _bottom;

			public PaddingEx(int all)
			{
				_set = false;
				_top = _left = _right = _bottom = all;
			}

			public PaddingEx(int left, int top, int right, int bottom)
			{
				_left = left;
				_top = top;
				_right = right;
				_bottom = bottom;
				// _set marks padding set per side. With uniform values the getters return _top and
				// All reports it; otherwise All is -1.
				var isSet = _top != _left || _top != _right || _top != _bottom;
				_set = isSet;
			}

			public int All
			{
				get
				{
					if (!_set)
						return _top;

					// defined individually.
					return -1;
				}
				set
				{
					if (All == value)
						return;

					_set = false;
					_left = _top = _right = _bottom = value;
				}
			}

			public int Bottom
			{
				get
				{
					if (!_set)
						return _top;

					return _bottom;
				}
				set
				{
					if (Bottom == value)
						return;

					_bottom = value;
					_set = _top != _left || _top != _right || _top != _bottom;
				}
			}

			public int Left
			{
				get
				{
					if (!_set)
						return _top;

					return _left;
				}
				set
				{
					if (Left == value)
						return;

					_left = value;
					_set = _top != _left || _top != _right || _top != _bottom;
				}
			}

			public int Right
			{
				get
				{
					if (!_set)
						return _top;

					return _right;
				}
				set
				{
					if (Right == value)
						return;

					_right = value;
					_set = _top != _left || _top != _right || _top != _bottom;
				}
			}

			public int Top
			{
				get
				{
					return _top;
				}
				set
				{
					if (_top == value)
						return;

					_top = value;
					_set = _top != _left || _top != _right || _top != _bottom;
				}
			}

			public int Horizontal
			{
				get
				{
					return Left + Right;
				}
			}

			public int Vertical
			{
				get
				{
					return Top + Bottom;
				}
			}

			public Size Size
			{
				get
				{
					return new Size(Horizontal, Vertical);
				}
			}

			public static bool operator ==(PaddingEx p1, PaddingEx p2)
			{
				return p1.Left == p2.Left &&
						p1.Top == p2.Top &&
						p1.Right == p2.Right &&
						p1.Bottom == p2.Bottom;
			}

			public static bool operator !=(PaddingEx p1, PaddingEx p2)
			{
				return !(p1 == p2);
			}

			public bool Equals(PaddingEx paddingExEx)
			{
				return paddingExEx == this;
			}

			public override bool Equals(object obj)
			{
				return obj is PaddingEx && (PaddingEx)obj == this;
			}

			public override int GetHashCode()
			{
				// The hash uses raw fields while equality uses the getters. These agree because
				// the getters fall back to _top only when all sides are equal.
				var result = _top;
				result = 29 * result + _left;
				result = 29 * result + _right;
				result = 29 * result + _bottom;
				return result;
			}
		}

		/// <summary>
		/// Gives access to the formatted lines.
		/// </summary>
		internal IList<Line> LinesForTests { get { return m_lines; } }

		#region ShrinkToFit methods

		/// <summary>
		/// Implements the ShrinkToFit functionality.
		/// </summary>
		/// <remarks>
		/// Will try to reduce current font size, until the text fits the document width or - 
		/// in the case current wrapping mode is WordWrap - the document height.
		/// </remarks>
		/// <returns>
		/// The font the text was formatted with.
		/// If provided rect has too small values, returns text formatted with initial font value.
		/// </returns>
		internal static Font ShrinkToFit(Func<Font, SizeF> formatText, Font font, float docWidth, float docHeight, WrapMode wrapMode, bool multiLine)
		{
			// Widths or heights under two points count as zero, to avoid floating-point noise; the
			// text is still formatted once with the starting font so that m_outputSize and the
			// lines stay valid.
			if (docWidth < ShrinkToFitPresicion)
			{
				// Compare as 0.0f, to avoid FP inaccuracies
				formatText(font);
				return font;
			}

			if (docHeight < ShrinkToFitPresicion)
			{
				formatText(font);
				return font;
			}

			if (wrapMode == WrapMode.NoWrap)
			{
				return ShrinkToFitNoWrap(formatText, font, docWidth, docHeight);
			}
			return ShrinkToFitWithWrap(formatText, font, docHeight);
		}

		private static Font ShrinkToFitNoWrap(Func<Font, SizeF> formatText, Font font, float docWidth, float docHeight)
		{
			Font initialFont = font;
			SizeF textSize = formatText(font);

			while (textSize.Height > docHeight || textSize.Width > docWidth)
			{
				// The no-wrap path shrinks in 0.5pt steps until the text fits both ways or reaches
				// 2pt. Each discarded intermediate font is disposed, but never the caller's font.
				if (font.SizeInPoints <= ShrinkToFitMinFontSize) break;
				Font oldFont = font;
				font = new Font(font.FontFamily, font.SizeInPoints - 0.5f, font.Style, GraphicsUnit.Point, font.GdiCharSet, font.GdiVerticalFont);
				if (oldFont != initialFont)
					oldFont.Dispose();
				textSize = formatText(font);
			}
			return font;
		}

		private static Font ShrinkToFitWithWrap(Func<Font, SizeF> formatText, Font font, float docHeight)
		{
			// Sizes are tracked in whole half-points. For example, 10.3pt gives floor(20.6) = 20,
			// so the search runs over 20, 19, 18 and so on, and a font is built as size / 2f
			// points.
			int initialSize = (int)Math.Floor(font.SizeInPoints * 2);
			var count = 0;
			return ShrinkToFitWordWrapRecursive(formatText, docHeight, font, font, null,
				initialSize, initialSize, 0, false, ref count);
		}

		private static Font ShrinkToFitWordWrapRecursive(Func<Font, SizeF> formatText, float docHeight,
			Font initialFont, Font font, Font lastFont,
			int initialSize, int size, int lastSizeStep,
			bool lastTuning, ref int count)
		{
			count++;
			SizeF textSize = formatText(font);

			// Avoid floating point problems
			if (textSize.Height < ShrinkToFitPresicion)
				return font;

			// Estimated size (in half points) at which the text fits the height
			int fitSize = (int)(size / textSize.Height * docHeight);
			int sizeStep;

			if (fitSize >= size)
			{
				if (fitSize == size)
				{
					sizeStep = 0;
				}
				else
				{
					// When growing, the step is two half-points, or one once tuning has begun. It
					// is clamped so the font never gets larger than the starting size.
					sizeStep = (fitSize - size >= 2 && !lastTuning) ? 2 : 1;

					if (size + sizeStep > initialSize)
						sizeStep = initialSize - size;
				}
			}
			else
			{
				// When shrinking, the search jumps straight to the estimate unless it is within
				// three half-points or a previous font exists; after that it steps down one
				// half-point at a time.
				sizeStep = (size - fitSize < 3 || lastFont != null) ? -1 : fitSize - size;

				// Never aims below four half-points (2pt), which matches ShrinkToFitMinFontSize.
				if (fitSize < 4)
					sizeStep = 4 - size;
			}

			// Stops when the text fits exactly, when the first probe already fits (the font never
			// grows past its start), when the leftover height is under the precision, or when the
			// 2pt floor is reached.
			if (sizeStep == 0 // fits all height && wrapped to width
				|| (sizeStep > 0 && lastFont == null) // start enlarge state
				|| (sizeStep > 0 && docHeight >= textSize.Height && docHeight - textSize.Height < ShrinkToFitPresicion)
				|| (sizeStep < 0 && size <= ShrinkToFitMinFontSize * 2)) // add some boundary checks
			{
				DisposeIntermediateFont(initialFont, font, lastFont);
				return font;
			}

			// A grow step followed by a shrink step means the answer lies between the two sizes.
			// After a single half-point step, the previous larger font is the one that fit, so the
			// text is formatted again with it before returning, leaving m_lines to match the font
			// returned.
			if (lastFont != null && sizeStep < 0 && lastSizeStep > 0)
			{
				// avoid stucking in the cycle
				if (lastSizeStep == 1)
				{
					// 1-size step has ended, we must return more zoomed variant
					DisposeIntermediateFont(initialFont, lastFont, font);

					count++;
					formatText(lastFont);

					return lastFont;
				}

				lastTuning = true;
			}

			// After a one half-point shrink, growing again would swing back and forth forever, so
			// the current font is kept.
			if (lastSizeStep < 0 && lastTuning && sizeStep > 0) // if we must enlarge size
			{
				// avoid stucking in the cycle
				if (lastSizeStep == -1) // lead to cycle
				{
					DisposeIntermediateFont(initialFont, font, lastFont);

					return font;
				}
			}

			DisposeIntermediateFont(initialFont, font, lastFont);

			lastFont = font;

			// The previous lastFont has just been disposed unless it is the initial or current
			// font. The current font becomes lastFont, so at most one intermediate font is alive
			// besides the initial one.
			font = new Font(font.FontFamily, (size + sizeStep) / 2f, font.Style, GraphicsUnit.Point, font.GdiCharSet, font.GdiVerticalFont);
			return ShrinkToFitWordWrapRecursive(formatText, docHeight, initialFont, font, lastFont,
				initialSize, size + sizeStep, sizeStep, lastTuning, ref count);
		}

		private static void DisposeIntermediateFont(Font font1, Font font2, Font fontToDispose)
		{
			Font f = fontToDispose;
			while (f != null)
			{
				// Disposes only a font that is neither of the two kept fonts; the initial font
				// belongs to the caller. The loop runs at most once.
				if ((fontToDispose != font1) && (fontToDispose != font2))
					fontToDispose.Dispose();
				break;
			}
		}
		#endregion
	}
}
