/*
 * RText lays a string out into lines with GDI+ measurement and then draws those lines on a
 * Graphics, handling alignment, rotation, tab stops, selection highlighting, character spacing and
 * shrink-to-fit. FormatText walks the text, splits it at line feeds, measures each piece against
 * the room left on the current line, picks break points through Kinsoku.GetLineBreak, and fills
 * m_lines with Line objects made of TextPiece and TabPiece entries, plus m_outputSize in layout
 * units (measured pixels divided by the effective DPI, padding points divided by 72). Property
 * setters that change layout clear m_bFormatted, and GetParagraphSize and RenderImpl reformat
 * whenever that flag is false or the width changed. RenderImpl then chooses a StringFormat per
 * alignment and sends each line to DrawString, which draws with GDI+, with DrawJustifiedString, or
 * through a GdiTextCanvas. The default tab-stop arrays and the display DPI are static and shared
 * by every instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Core.Drawing.Gdi.Canvases;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
    ///<summary>
    ///Represents a text formatting and rendering functionality.
    ///</summary>
	public partial class RText
	{
		/// <summary>
		/// Set by the Selection setter to whether the assigned range is non-empty, and reset to
		/// false by ClearRuns.
		/// </summary>
		internal bool _isSearch;

		#region Static fields
		/// <summary>
		/// Display DPI shared by all instances; zero means it has not been read yet, and
		/// GetLogicalCharacterSpacing fills it from SafeGraphics.ReferenceGraphics on first use.
		/// </summary>
		private static float _displayDpiX = 0f;
		/// <summary>
		/// Default tab-stop arrays keyed by the tab interval in device units, each holding ten
		/// equal stops; SetTabStops reads and fills it under a lock because every instance shares
		/// the dictionary.
		/// </summary>
		private static readonly Dictionary<float, float[]> __tabStops = new Dictionary<float, float[]>();
		#endregion
		#region Constants
		/// <summary>
		/// Resolution used in place of the cache DPI whenever Printing is true, so printer layout
		/// is computed in hundredths of an inch in both directions.
		/// </summary>
		private const float PrintingDeviceXAndY = 100f;
		/// <summary>
		/// Added before a float is truncated to int when building pixel rectangles, so a fractional
		/// height rounds up: (int)(20.3 + 0.999) is 21 while (int)(20.0 + 0.999) stays 20.
		/// </summary>
		private const float HeightPadding = 0.999f;
		/// <summary>
		/// Same near-ceiling rounding as HeightPadding, applied to rectangle widths.
		/// </summary>
		private const float WidthPadding = 0.999f;
		/// <summary>
		/// Padding values are in points and are divided by this to become layout units; for example
		/// Left 9 plus Right 9 gives 18 / 72 = 0.25.
		/// </summary>
		private const float INCHTOPOINT = 72;
		#endregion
		#region Fields
		/// <summary>
		/// Word wrapping is the default; NoWrap and CharWrap change the StringFormat flags and
		/// trimming used during measurement.
		/// </summary>
		protected WrapMode _wrapMode = WrapMode.WordWrap;
		protected float _characterSpacing;
		private float _lineSpacing;
		private float _textAngle;
		private bool _verticalText;
		/// <summary>
		/// Controls both whether Kinsoku.GetLineBreak applies its rules and whether WordWrap
		/// remeasures a cut fragment with character trimming in FormatText.
		/// </summary>
		protected bool _enableKinsoku = true;
		protected bool _isRightToLeft;
		private bool _isMultiLine = true;
		protected TextAlignment _align;
		private VerticalTextAlignment _vertAlignment;
		protected TextJustify _textJustify;
		private bool _printing;
		/// <summary>
		/// Stays null when the three-argument constructor is used; HasCustomTabs treats null and
		/// empty alike.
		/// </summary>
		private readonly List<TabStop> _tabStops;
		protected PaddingEx _padding = PaddingEx.Empty;
		/// <summary>
		/// Created lazily by NumberSubstitution the first time a nonzero digit-substitution
		/// language is seen.
		/// </summary>
		private DigitCultureResolver _digitState;
		#endregion

		#region Properties
		private string _text;
		private Font _font;
		private int _fontIndex;
		private Color _textColor;
		private Color _backColor;
		/// <summary>
		/// Range over the whole text; FormatText projects it onto each line's own Selection.
		/// </summary>
		private SelectionRange _selectionRange = SelectionRange.Empty;
		private Color _selectionBackColor = SystemColors.Highlight;
		private Color _selectionForeColor = SystemColors.HighlightText;

		/// <summary>
		/// Controls whether a paragraph can be broken on an ending \n or should be wrapped by \r\n.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public bool MultiParagraphProcessing = true;
		#endregion
		#region Constructors

		///<summary>
		///Initializes a new instance of the <see cref="RText"/> class with the specified text, font and tab stops.
		///</summary>
		///<param name="text">The text of formatted.</param>
		///<param name="font">The text font.</param>
		///<param name="textColor">The text color.</param>
		///<exception cref="ArgumentNullException"><paramref name="text"/> is null.-and-<paramref name="font"/> is null.</exception>
		public RText(string text, Font font, Color textColor)
		{
			// Null text or font is rejected here; this constructor leaves _tabStops null, so
			// layout uses only the default half-inch tab interval.
			if (text == null)
				throw new ArgumentNullException("text");
			if (font == null)
				throw new ArgumentNullException("font");

			_text = text;
			_font = font;
			_textColor = textColor;
		}

		///<param name="tabStops">The custom tab stops.</param>
		public RText(string text, Font font, Color textColor, IEnumerable<TabStop> tabStops)
            : this(text, font, textColor)
		{
			// The tab stops are copied into a new list, and a null sequence becomes an empty one,
			// so later changes to the caller's collection do not affect layout.
			_tabStops = new List<TabStop>(tabStops ?? Enumerable.Empty<TabStop>());
		}

		#endregion

		#region RText Properties

		///<summary>
		///Represents a text to format.
		///</summary>
		public string Text
		{
			get { return _text; }
			set
			{
				// An equal string keeps the cached layout, but the selection is always cleared
				// because its offsets refer to the old text.
				UpdateWithFormattingClear(ref _text, value);
				_selectionRange = SelectionRange.Empty;
			}
		}

		///<summary>
		///Represents a font of the text
		///</summary>
		public Font Font
		{
			get { return _font; }
			// Font is not IComparable, so change is detected by reference; a different Font object
			// with identical settings still forces a reformat.
			set { UpdateRefWithFormattingClear(ref _font, value); }
		}

		///<summary>
		///Represents an index of the font of the text
		///</summary>
		public int FontIndex
		{
			get { return _fontIndex; }
			set { UpdateWithFormattingClear(ref _fontIndex, value); }
		}

		///<summary>
		///Represents a color of the text.
		///</summary>
		public Color TextColor
		{
			get { return _textColor; }
			// Color does not affect measured layout, so the formatted state is left alone.
			set { _textColor = value; }
		}

		///<summary>
		///Represents a background color of the text.
		///</summary>
		public Color BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}

		/// <summary>
		/// Replacing the range marks the layout stale because FormatText is what maps the range
		/// onto per-line selections.
		/// </summary>
		public SelectionRange Selection
		{
			get { return _selectionRange; }
			set
			{
				// Ranges are compared with SelectionRange.CompareTo, so only a different start or
				// length clears m_bFormatted.
				UpdateWithFormattingClear(ref _selectionRange, value);

				_isSearch = !value.IsEmpty;
			}
		}

		/// <summary>
		/// These colors fill the highlighted region and redraw the selected text in DrawString and
		/// in the GdiTextCanvas path.
		/// </summary>
		public void SetSelectionColors(Color backColor, Color foreColor)
		{
			_selectionBackColor = backColor;
			_selectionForeColor = foreColor;
		}
		#endregion

		#region Layout properties
		///<summary>
		///Represents an additional space between characters of the text.
		///</summary>
		public float CharacterSpacing
		{
			get { return _characterSpacing; }
			set { UpdateWithFormattingClear(ref _characterSpacing, value); }
		}
		///<summary>
		///Represents a distance between the baselines of two adjacent lines of text.
		///</summary>
		public float LineSpacing
		{
			get { return _lineSpacing; }
			// Assigning this leaves m_bFormatted untouched; FormatText adds the value to every
			// line height and subtracts it once from the total height.
			set { _lineSpacing = value; }
		}

		/// <summary>
		/// If <code>true</code>, text is placed from right to left and from top to bottom,
		/// otherwise, text is placed from top to bottom and from left to right.
		/// </summary>
		public bool VerticalText
		{
			get { return _verticalText; }
			// When true, RenderImpl uses StringFormatFlags.DirectionVertical for every row;
			// ClearRuns sets the field back to false directly.
			set { UpdateWithFormattingClear(ref _verticalText, value); }
		}

		///<summary>
		///Represents an angle of text rotation.
		///</summary>
		public float TextAngle
		{
			get { return _textAngle; }
			// Angles of 90 and 270 make FormatText use the rectangle height as the line width, and
			// any nonzero angle makes RenderImpl rotate the Graphics.
			set { UpdateWithFormattingClear(ref _textAngle, value); }
		}

    ///<summary>
    ///Represents a wrapping mode of the text.
    ///</summary>
    public WrapMode WrapMode
		{
			get { return _wrapMode; }
			set { UpdateWithFormattingClear(ref _wrapMode, value); }
		}

    ///<summary>
    ///Specifies whether rendering of special characters is allowed at the end of the line.
    ///</summary>
    public bool Kinsoku
		{
			get { return _enableKinsoku; }
			set { UpdateWithFormattingClear(ref _enableKinsoku, value); }
		}

    ///<summary>
    ///Specifies whether text direction is right to left.
    ///</summary>
    ///<remarks>If <code>true</code>, text is placed from right to left,
    ///otherwise text is placed from left to right.</remarks>
    public bool RightToLeft
		{
			get { return _isRightToLeft; }
			set { UpdateWithFormattingClear(ref _isRightToLeft, value); }
		}

		/// <summary>
		/// Specifies whether layout inside multiline mode, i.e. in the case of more then one line of text,
		/// should be performed in multiline or single line mode.
		/// </summary>
		public bool MultiLine
		{
			get { return _isMultiLine; }
			set { UpdateWithFormattingClear(ref _isMultiLine, value); }
		}

    ///<summary>
    ///Represents an alignment of the text.
    ///</summary>
    public TextAlignment Alignment
		{
			get { return _align; }
			set { UpdateWithFormattingClear(ref _align, value); }
		}

    ///<summary>
    ///Represents a vertical alignment of the text.
    ///</summary>
    public VerticalTextAlignment VertAlignment
		{
			get { return _vertAlignment; }
			// Used only while rendering to offset rows vertically, so it does not clear the
			// formatted state.
			set { _vertAlignment = value; }
		}

    ///<summary>
    ///Represents a method that control text justification.
    ///</summary>
    public TextJustify TextJustify
		{
			get { return _textJustify; }
			set { UpdateWithFormattingClear(ref _textJustify, value); }
		}

    ///<summary>
    ///Represents a flag indicating whether a string being measured is printer text.
    ///</summary>
    public bool Printing
		{
			get { return _printing; }
			// Switches both DPI helpers and the font-height source to the fixed printing
			// resolution; setting it does not clear m_bFormatted.
			set { _printing = value; }
		}

		/// <summary>
		/// Padding in points; FormatText and FormatTextShrinkToFit subtract it from the width, and
		/// RenderImpl deflates the output rectangle by it through DeflateRect.
		/// </summary>
		public PaddingEx Padding
		{
			get { return _padding; }
			set { _padding = value; }
		}

		#endregion

		#region Public methods
		///<summary>
		///Removes cached runs.
		///</summary>
		public void ClearRuns()
		{
			// Clears the cached lines and forces the next GetParagraphSize or RenderImpl to
			// reformat; it also switches vertical text off without going through the VerticalText
			// setter.
			if (m_lines != null)
				m_lines.Clear();
			_verticalText = false;
			m_bFormatted = false;
			_isSearch = false;
		}

		///<summary>
		///Calculates the size of this paragraph.
		///</summary>
		///<param name="cache">A <see cref="GraphicsCache"/>. See also <see cref="RenderingStage"/>.</param>
		///<param name="width">The paragraph width.</param>
		///<returns>Paragraph size.</returns>
		public SizeF GetParagraphSize(GraphicsCache cache, float width)
		{
			// The layout is reused only when the same width was formatted last and nothing has
			// cleared m_bFormatted; otherwise the text is reformatted with the current Font and
			// padding is subtracted from the width. The returned size is in the same layout units
			// as width.
			if (m_formattedWidth != width)
				m_bFormatted = false;
			if (!m_bFormatted)
				FormatText(cache, Font, width);
			return m_outputSize;
		}

    ///<summary>
    ///Returns a list of text blocks.
    ///</summary>
    ///<returns>A list of text blocks, or null if the text has not been formatted.</returns>
    public IEnumerable<Line> GetBlocks()
		{
			// The list itself is copied, so callers cannot add or remove lines from m_lines, but
			// the Line objects are the same instances the renderer uses.
			return m_lines == null ? null : new List<Line>(m_lines);
		}
    #endregion

    #region Rendering methods

		///<summary>
		///Returns an array of lines
		///</summary>
		///<returns>An array of lines</returns>
		public string[] GetLines()
		{
			// Returns null before the first format; each line's trailing CR and LF characters are
			// removed, because FormatText keeps the line-break characters inside the pieces.
			if (m_lines == null)
				return null;

			var result = new string[m_lines.Count];
			for (int i = 0; i < m_lines.Count; i++)
				result[i] = m_lines[i].GetText().TrimEnd('\n', '\r');
			return result;
		}

	  ///<summary>
	  ///Returns the indexes of the last line of each paragraph.
	  ///</summary>
	  ///<returns>The indexes of the last lines</returns>
	  public IEnumerable<int> GetLastLinesIndexes()
	  {
		  // A line ends a paragraph when the next line has IsParaStart set, and the final line
		  // always ends one; for flags [true, false, true, false] the indexes 1 and 3 are
		  // produced. No lines yields nothing.
		  if (m_lines == null || m_lines.Count == 0)
		  {
			  yield break;
		  }

		  for (int i = 1; i < m_lines.Count; i++)
		  {
			  if (m_lines[i].IsParaStart)
			  {
				  yield return i - 1;
			  }
		  }

		  yield return m_lines.Count - 1;
	  }

	  ///<summary>
	  ///Returns the text of each paragraph, starting from the specified line.
	  ///</summary>
	  ///<returns>An array of lines</returns>
	  public string[] GetLogicalLines(int clipLineCutoff)
	  {
	      // Paragraphs are counted from IsParaStart flags, with at least one slot so text whose
	      // lines carry no flag still returns its text.
	      if (m_lines == null)
	          return null;

	      int logicalLineCount = 0;
	      for (int i = 0; i < m_lines.Count; i++)
	      {
	          var line = m_lines[i];
	          if (line != null && line.IsParaStart)
	              logicalLineCount++;
	      }

	      if (logicalLineCount == 0)
	      {
	          logicalLineCount = 1;
	      }
	      var result = new string[logicalLineCount];
	      int resIndex = 0;
	      // Lines before clipLineCutoff are skipped, but resIndex still advances at each later
	      // paragraph start, so slots are indexed as if counting continued from the first kept
	      // line.
	      for (int i = clipLineCutoff; i < m_lines.Count; i++)
	      {
              var line = m_lines[i];
              if (line == null)
              {
                  continue;
              }
              var text = line.GetText();
              var textLen = text.Length;
              if (textLen == 0)
                  continue;
              if (i != 0 && line.IsParaStart)
              {
                  resIndex++;
              }
              // Line-break characters are dropped before appending; "abc\r\n", "abc\r" and "abc\n"
              // all contribute "abc". Slots start null and C# concatenation treats null as empty.
              if (text[textLen - 1] == '\r')
              {
                  result[resIndex] += text.Substring(0, textLen - 1);
                  continue;
              }
              if (text[textLen - 1] == '\n')
              {
                  // Only a line longer than two characters has its CR LF pair removed here;
                  // otherwise just the final LF is cut.
                  if (textLen > 2 && text[textLen - 2] == '\r')
                  {
                      result[resIndex] += text.Substring(0, textLen - 2);
                      continue;
                  }
                  result[resIndex] += text.Substring(0, textLen - 1);
                  continue;
              }
              result[resIndex] += text;
	      }
	      return result;
	  }

	    ///<summary>
		///Shrinks the font size so that the text fits in the layout area specified by dimensions.
		///</summary>
		///<param name="cache">The GDI drawing surface caches.</param>
		///<param name="initialFont">An initial font.</param>
		///<param name="docWidth">Represents a text width.</param>
		///<param name="docHeight">Represents a text height.</param>
		///<returns>An updated font of the text.</returns>
		public Font FormatTextShrinkToFit(GraphicsCache cache, Font initialFont, float docWidth, float docHeight)
		{
			// Delegates with padding subtraction requested.
			return FormatTextShrinkToFit(cache, initialFont, docWidth, docHeight, true);
		}

		///<summary>
		///Shrinks the font size so that the text fits in the layout area specified by dimensions.
		///</summary>
		///<param name="cache">The GDI drawing surface caches.</param>
		///<param name="initialFont">An initial font.</param>
		///<param name="docWidth">Represents a text width.</param>
		///<param name="docHeight">Represents a text height.</param>
		///<param name="needSubtractPadding">Determines whether padding should be updated.</param>
		///<returns>An updated font of the text.</returns>
		public Font FormatTextShrinkToFit(GraphicsCache cache, Font initialFont, float docWidth, float docHeight, bool needSubtractPadding)
		{
			// Padding is taken off the target area once here, so the formatting lambda passes
			// false to avoid subtracting it again inside FormatText.
			docWidth -= Padding.Horizontal / INCHTOPOINT;
			docHeight -= Padding.Vertical / INCHTOPOINT;

			// Each trial font is laid out by this lambda and its m_outputSize returned; with
			// NoWrap the width is float.MaxValue so lines never wrap and ShrinkToFitNoWrap can
			// compare the true line width with docWidth. The last trial leaves m_lines matching
			// the returned font.
			return ShrinkToFit(fontToFit =>
			{
				FormatText(cache, fontToFit, _wrapMode != WrapMode.NoWrap ? docWidth : float.MaxValue, false);
				return m_outputSize;
			}, initialFont, docWidth, docHeight, _wrapMode, _isMultiLine);
		}

		///<summary>
		///Formats the text using the specified width.
		///</summary>
		///<param name="cache">A <see cref="GraphicsCache"/>.<see cref="RenderingStage"/>.</param>
		///<param name="docWidth">Represents a text width.</param>
		public void FormatText(GraphicsCache cache, float docWidth)
		{
			// Uses the current Font and subtracts padding.
			FormatText(cache, Font, docWidth);
		}

        ///<summary>
        ///Formats the text using the specified font and output width.
        ///</summary>
		///<param name="cache">A <see cref="GraphicsCache"/>.<see cref="RenderingStage"/>.</param>
        ///<param name="font">Represents a text font.</param>
        ///<param name="docWidth">Represents a text width.</param>
        protected void FormatText(GraphicsCache cache, Font font, float docWidth)
		{
			// Padding is subtracted from docWidth before layout.
			FormatText(cache, font, docWidth, true);
		}

		///<summary>
		///Formats the text using the specified font and output width.
		///</summary>
		///<param name="cache">A <see cref="GraphicsCache"/>.<see cref="RenderingStage"/>.</param>
		///<param name="font">Represents a text font.</param>
		///<param name="docWidth">Represents a text width.</param>
		///<param name="needSubtractPadding">Determines whether padding should be updated.</param>
		protected void FormatText(GraphicsCache cache, Font font, float docWidth, bool needSubtractPadding)
		{
			// The size is reset and the width recorded before padding is taken off, so callers
			// compare against the same width they passed; both early returns below therefore leave
			// a formatted, zero-sized result.
			m_outputSize = SizeF.Empty;
			m_formattedWidth = docWidth;
			m_bFormatted = true;

			if (needSubtractPadding)
			{
				// Padding points become layout units; for example Left 18 plus Right 18 removes
				// 0.5 from docWidth.
				docWidth -= _padding.Horizontal / INCHTOPOINT;
			}

			if (string.IsNullOrEmpty(_text))
				return;
			if (docWidth <= 0)
				return;

			// convert to the internal format
			var text = NumberSubstitution(_text, cache.StringFormat);

			int textLength = text.Length;

			#region Clear old LayoutDesc
			if (m_lines == null)
				m_lines = new List<Line>();
			else
				m_lines.Clear();
			#endregion

			// Horizontal position in layout units: measured pixel widths are divided by dpiX
			// before being added.
			float x = 0f; // x position of the next fragment
			float curY = 0f; // y position of the next fragment
			TabPiece lastTab = null;

			SizeF curSize = SizeF.Empty; // size of the next fragment
			Line currentLine = new Line();
			float lineHeightAdd = 0f;

			// Holds the text of the current run while it is split and measured.
			string force = null;
			int textOffset = 0;
			int curText = 0;        // current char
			int curTextRun = 0;
			// A single run spans the whole string, so the run block below executes on the first
			// pass, curText jumps to textLength, and the outer loop finishes after that one pass.
			var textRuns = new[] { new TextRun(0, textLength) };
			var curTextRn = (TextRun)null;
			float dpiX = GetEffectiveDpiX(cache);
			float maxWidth = 0;

			// Records the widest finished line before starting a new one; the new line is appended
			// to m_lines immediately, so the list always ends with the line being filled.
			var addLineAction = new Action(() =>
			{
				maxWidth = Math.Max(maxWidth, currentLine._contentWidth);
				currentLine = new Line();
				m_lines.Add(currentLine);
			});

			// Places a text piece at the current x and advances x by its pixel width converted to
			// layout units, first settling any pending aligned tab.
			var addTextAction = new Action<string, float>((pieceText, width) =>
			{
				if (lastTab != null)
				{
					if (width > 0 && lastTab.Tab != null)
					{
						// X coordinates are adjusted for tab pieces when the text
						// following an aligned tab is added.
						// Tab width is calculated as difference between the line anchor X coordinates.
						// Line anchor X coordinate is calculated as:
						//
						// lineCoord[i] = Max( stringCoord[i - 1] + aligned_string_width, defaultTabCoord[i] )

						float alignedStringWidth = 0;

						// Right tabs pull the following text back by its full width and center
						// tabs by half, so the text ends at or is centred on the stop. For a right
						// tab at 3.0 with 96 px of text at 96 DPI, x becomes max(x, 3.0 - 1.0) =
						// 2.0.
						if (lastTab.Tab.Type == TabType.Right)
							alignedStringWidth = width;

						if (lastTab.Tab.Type == TabType.Center)
							alignedStringWidth = width / 2;

						x = Math.Max(x, lastTab.Anchor - alignedStringWidth / dpiX);
						// The tab piece width becomes the gap between where the tab began and
						// where the aligned text now starts; SetWidth clamps a negative gap to
						// zero.
						lastTab.SetWidth(x - lastTab.X);
					}

					lastTab = null;
				}

				currentLine.AddPiece(new TextPiece(x, pieceText));

				// The first piece fixes the line's offset into the text, which FormatText uses at
				// the end to map the selection onto this line.
				if (currentLine.GetPieceCount() == 1)
				{
					currentLine.UpdateTextOffset(textOffset);
				}

				x = x + width / dpiX;
			});

			var addTabAction = new Action<float, float, TabStop>((start, end, tab) =>
			{
				currentLine.AddPiece(lastTab = new TabPiece(start, end, tab));
			});

			// Advances to the next tab position and records a TabPiece; left and default stops
			// move x at once, while center and right stops leave x in place until addTextAction
			// knows the width of the following text. The stop position is returned.
			var lookupTabAction = new Func<int, float, float>((fromTab, tabSize) =>
			{
				var oldX = x;
				TabStop foundTab = LookupNearestTab(fromTab, x);
				float toX;

				if (foundTab == null)
				{
					// default tab stops are evenly distributed
					// using the tabSize as an interval
					x = toX = tabSize * (int)((x + tabSize) / tabSize);
				}
				else if (foundTab.Type == TabType.Left)
				{
					// Left tabs
					x = toX = foundTab.Position;
				}
				else
				{
					// Aligned tabs
					toX = foundTab.Position;
				}

				addTabAction(oldX, toX, foundTab);
				return toX;
			});

			// The first line exists before any text is measured and is marked as the start of a
			// paragraph.
			addLineAction();
			currentLine.IsParaStart = true;

			// The measuring box is this height plus one pixel, and LineLimit keeps GDI+ from
			// counting partial lines, so each measurement reports what fits on one line.
			float fontHeight = GetFontHeight(cache, font);
			bool singleLineFilled = false;
			while (curText < textLength)
			{
				if ((curText == 0) || (curText >= curTextRn.end))
				{
					curTextRn = textRuns[curTextRun++];
					// A run must lie inside the converted text; anything else is rejected with an
					// exception.
					if ((curTextRn.start > curTextRn.end) || (curTextRn.end > textLength))
					{
						throw new Exception("Incorrect textrun coordinates");
					}

					var fontFamily = font.FontFamily;
					var lineSpacing = fontFamily.GetLineSpacing(font.Style);
					var fontSize = font.SizeInPoints;

					// Line height in layout units is the font's line spacing over its em height
					// times the point size over 72; a font with line spacing 1.15 em at 12 pt
					// gives 1.15 * 12 / 72 = 0.1917.
					lineHeightAdd = lineSpacing / (float)fontFamily.GetEmHeight(font.Style) * (fontSize / INCHTOPOINT);

					// The user line spacing is added to every line here and subtracted once from
					// the total height after the loop.
					lineHeightAdd += _lineSpacing;

					textOffset = curTextRn.start;
					force = text.Substring(curTextRn.start, curTextRn.end - curTextRn.start);
					curText += curTextRn.end - curTextRn.start;
				}

				// form a fragment according to the format
				using (StringFormat curStringFormat = (StringFormat)((StringFormat)cache.StringFormat).Clone())
				{
					// set rich-text parameters
					curStringFormat.FormatFlags = StringFormatFlags.LineLimit;

					if (_wrapMode == WrapMode.NoWrap)
						curStringFormat.FormatFlags |= StringFormatFlags.NoWrap;

					curStringFormat.Alignment = StringAlignment.Near;
					switch (Alignment)
					{
						case (TextAlignment.Center):
							// Near is the zero value of StringAlignment, so OR-ing yields exactly
							// Center or Far.
							curStringFormat.Alignment |= StringAlignment.Center;
							break;

						case (TextAlignment.Right):
							curStringFormat.Alignment |= StringAlignment.Far;
							break;
					}

					// Trailing spaces are counted in measured widths, so a piece ending in spaces
					// advances x by their width too.
					curStringFormat.FormatFlags |= StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces;

					// get fragment up to a possible \n
					var strings = force.Split('\n');
					var clippedStrings = new List<string>(strings.Length);
					// Scanning from the end, trailing blank pieces are joined onto the last
					// non-blank one: "ab\ncd\n \n" splits into ab, cd, a space and an empty
					// string, and becomes ab followed by "cd\n \n".
					for (var i = strings.Length - 1; i >= 0; i--)
					{
						var s = strings[i];
						if (!string.IsNullOrWhiteSpace(s) && i > 0)
						{
							if (clippedStrings.Count > 0)
							{
								// join the trailing blank fragments to the last non-blank one
								strings = strings.Take(i).Concat(new[] { (strings[i] + "\n" + string.Join("\n", clippedStrings.ToArray())) }).ToArray();
							}
							break;
						}
						else if (i == 0)
						{
							// When no non-blank piece follows the first one, the whole run is kept
							// as a single string.
							strings = new[] { force }; //make sure there is at least one string
							break;
						}

						clippedStrings.Insert(0, s);
					}

					// An empty last piece only exists when the text ended with LF, and it is
					// skipped so no empty line is produced for it.
					for (var index = 0; index < strings.Length; index++)
					{
						var str = strings[index];
						if (index < strings.Length - 1)
						{
							str += "\n";
						}
						else if (string.IsNullOrEmpty(str))
						{
							// the last fragment after a trailing \n is empty
							break;
						}

						while (str.Length != 0)
						{
							switch (_wrapMode)
							{
								// Character trimming lets GDI+ cut inside a word for CharWrap;
								// other modes measure with no trimming.
								case WrapMode.CharWrap:
									curStringFormat.Trimming = StringTrimming.Character;
									break;

								default:
									curStringFormat.Trimming = StringTrimming.None;
									break;
							}

							// measure the fragment
							int charactersFilled;
							int linesFilled;
							// The room left on the line in pixels; with docWidth 2, x 0.5 and 96
							// DPI the box is 144 px wide.
							curSize.Width = (docWidth - x) * dpiX; // relative universal coordinates in pixels
							curSize.Height = fontHeight + 1;
							SizeF sz = MeasureString(cache, str, font, curSize, curStringFormat,
								out charactersFilled, out linesFilled);

							// when noWrap and nothing fits:
							// measure text before a possible '\n'
							if (_wrapMode == WrapMode.NoWrap && charactersFilled == 0)
							{
								int pos;
								if ((pos = str.IndexOf('\n')) != -1)
								{
									sz = MeasureString(cache, str.Substring(0, pos + 1), font, curSize, curStringFormat,
										out charactersFilled, out linesFilled);
									if (charactersFilled == 0)
									{
										//remeasure a single fragment using big width
										charactersFilled = pos + 1;
										var a = curSize;
										a.Width = 100000f;
										sz = MeasureString(cache, str.Substring(0, pos + 1), font, a, curStringFormat,
											out charactersFilled, out linesFilled);
									}
								}
								else
								{
									var a = curSize;
									a.Width = 100000f; //remeasure a single fragment using big width
									sz = MeasureString(cache, str, font, a, curStringFormat,
										out charactersFilled, out linesFilled);
								}
							}

							// No room is left when nothing fits, when x sits at the right edge, or
							// when x has passed it. Away from the line start a leading LF is
							// appended to the current line as a zero-width piece; any other text
							// starts a new line and the same string is measured again at x = 0.
							if (charactersFilled == 0 || Math.Abs(x * dpiX - docWidth * cache.DpiX) < 0.00001 || x > docWidth)
							{
								if (x != 0)
								{
									if (str.Substring(0, 1) == "\n")
									{
										addTextAction("\n", 0);
										str = str.Substring(1);
										continue;
									}
									x = 0;
									curY += currentLine._lineHeight;
									addLineAction();
									continue;
								}
							}

							// change the size of the fragment according to the number of filled chars
							var tabIndex = str.IndexOf('\t', 0, charactersFilled);

							var tabFound = tabIndex >= 0;

							// First CR or LF anywhere in the string, whether or not it fits.
							int wrapPos = str.IndexOfAny(new[] { '\r', '\n' });

							// With WordWrap and Kinsoku off, a fragment cut anywhere except just
							// before a tab is remeasured with character trimming, which can change
							// the fitted count GDI+ reports.
							if (_wrapMode == WrapMode.WordWrap && !_enableKinsoku && charactersFilled > 0 && str.Length > charactersFilled && str[charactersFilled] != '\t')
							{
								curStringFormat.Trimming = StringTrimming.Character;
								sz = MeasureString(cache, str, font, curSize, curStringFormat, out charactersFilled, out linesFilled);
							}

							if (tabFound)
							{
								// Text before the tab is measured on its own and placed as a
								// piece.
								if (tabIndex != 0)
								{
									var strToWrite = str.Substring(0, tabIndex);
									var strSize = MeasureString(cache, strToWrite, font, curSize, curStringFormat,
										out charactersFilled, out linesFilled);
									currentLine._lineHeight = Math.Max(currentLine._lineHeight, lineHeightAdd);
									addTextAction(strToWrite, strSize.Width);
									currentLine._contentWidth += strSize.Width / dpiX;
								}

								// After a tab, the content width becomes the tab's target
								// position. Tabs are counted per line, so LookupNearestTab skips
								// custom stops that are already used.
								currentLine._contentWidth = lookupTabAction(currentLine.Pieces.OfType<TabPiece>().Count(), 0.5f);

								// Processing continues with the text after the tab, and textOffset
								// moves past the consumed characters and the tab itself.
								str = str.Substring(tabIndex + 1);
								textOffset += (tabIndex + 1);

								// Once a NoWrap line has run past the width, the rest of the
								// string is placed as one zero-width piece and the fragment ends.
								if (_wrapMode == WrapMode.NoWrap && x >= docWidth)
								{
									addTextAction(str, 0);
									break; // next fragment
								}
								continue;
							}

							// Everything fits and there is no line break, so the piece is added
							// and the line stays open for the next fragment.
							if (charactersFilled >= str.Length && wrapPos == -1)
							{
								currentLine._lineHeight = Math.Max(currentLine._lineHeight, lineHeightAdd);
								addTextAction(str, sz.Width);
								currentLine._contentWidth += sz.Width / dpiX;
								break; // next fragment
							}

							// text doesn't fit the formatting area
							currentLine._contentWidth += sz.Width / dpiX;

							int fitLength;
							// All characters fit but a CR or LF is present, so the line breaks at
							// that character; the break character stays at the front of the
							// remainder.
							if (charactersFilled >= str.Length && wrapPos != -1)
							{
								fitLength = wrapPos;
							}
							else
							{
								var allowProcessing = _align != TextAlignment.Justify &&
												   _wrapMode != WrapMode.NoWrap && !_verticalText;

								// With MultiParagraphProcessing off, and for non-justified,
								// wrapping, horizontal text, a line runs to its CR or LF even past
								// the measured fit; RenderImpl draws the same settings with
								// NoWrap.
								fitLength = wrapPos >= 0 && charactersFilled < wrapPos && allowProcessing && !MultiParagraphProcessing
									? wrapPos
									: charactersFilled;
							}

							// In WordWrap, Kinsoku is applied only when there is no line break or
							// the break lies beyond what fits.
							var allowKinsoku = _wrapMode != WrapMode.WordWrap || wrapPos < 0 || charactersFilled < wrapPos;
							var charWrap = _wrapMode == WrapMode.CharWrap;
							// The chosen length, the Kinsoku and character-wrap switches, and
							// whether the line is still empty are handed to Kinsoku.GetLineBreak,
							// whose result replaces fitLength.
							fitLength = global::GrapeCity.QuaveRen.Rendering.Tools.Kinsoku.GetLineBreak(str, fitLength, allowKinsoku && _enableKinsoku && !charWrap, charWrap, !currentLine.Pieces.Any());

							// Nothing can be placed on an empty line, so the first character, or a
							// leading CR LF pair, is emitted as a zero-width piece to guarantee
							// progress; for "\r\nxyz" the token is the CR LF pair.
							if (fitLength == 0 && !currentLine.Pieces.Any())
							{
								currentLine._lineHeight = Math.Max(currentLine._lineHeight, lineHeightAdd);

								var token = str;
								if (!string.IsNullOrEmpty(token))
								{
									token = token.Substring(0, token.StartsWith("\r\n") ? 2 : 1);
								}

								addTextAction(token, 0);
								currentLine.IsParaStart = true;
								if (!string.IsNullOrEmpty(str))
								{
									str = str.Substring(token.Length, str.Length - token.Length);
									textOffset += 1;
								}
								// In single-line mode layout stops after this line.
								if (!_isMultiLine)
								{
									singleLineFilled = true;
									break;
								}
								x = 0;
								curY += currentLine._lineHeight;
								addLineAction();

								// The remainder continues on the new line; when nothing is left,
								// the new line is flagged as a paragraph start and the fragment
								// ends.
								if (str.Length != 0)
									continue;

								currentLine.IsParaStart = true;
								break; // next fragment
							}

							currentLine._lineHeight = Math.Max(currentLine._lineHeight, lineHeightAdd);

							// A zero length can reach here only when the line already has pieces;
							// the line is then closed without adding text.
							if (fitLength > 0)
							{
								addTextAction(str.Substring(0, fitLength), sz.Width);
							}

							if (!_isMultiLine)
							{
								singleLineFilled = true;
								break;
							}
							x = 0;
							curY += currentLine._lineHeight;
							addLineAction();

							// A line whose kept text ended in CR or LF makes the following line a
							// paragraph start, which GetLastLinesIndexes and IsLastLineInParagraph
							// rely on.
							if (fitLength != 0 && str[fitLength - 1] is var ch && (ch == '\r' || ch == '\n'))
							{
								currentLine.IsParaStart = true;
							}

							str = str.Substring(fitLength);
							textOffset += fitLength;
							// An empty remainder, or one holding only a line feed, ends the
							// fragment without opening another line for it.
							if (str.Length == 0 || (str.Length == 1 && str[0] == '\n'))
								break; // next fragment
						}

						// Single-line mode stops the fragment loop here and the run loop just
						// below.
						if (singleLineFilled)
							break;
					}

					if (singleLineFilled)
						break;
				} // using StringFormat
			}

			// The open last line's height is added here because addLineAction adds heights only
			// when a line is closed.
			curY += currentLine._lineHeight;

			// Each line height includes _lineSpacing, so one copy is removed: three lines of 0.2
			// plus 0.05 spacing give 0.75 - 0.05 = 0.70.
			m_outputSize.Height = curY - _lineSpacing;
			m_outputSize.Width = Math.Max(maxWidth, currentLine._contentWidth);

			// The text-wide selection is clipped to each line and stored relative to the line
			// start: a selection starting at 5 with length 5 against a line at offset 8 of length
			// 6 intersects at 8..9, stored as start 0, length 2.
			if (!Selection.IsEmpty)
			{
				foreach (var line in m_lines)
				{
					var intersection = Selection.Intersect(new SelectionRange(line.TextOffset, line.GetText().Length));
					if (!intersection.IsEmpty)
					{
						line.UpdateSelection(new SelectionRange(intersection.Start - line.TextOffset, intersection.Length));
					}
				}
			}
		}

    #region Rendering
    ///<summary>
    ///Renders text with GDI+. 
    ///</summary>
    ///<param name="g">Represents the drawing surface.</param>
    ///<param name="rect">Represents an element layout area.</param>
        public void RenderWithGraphics(Graphics g, RectangleF rect)
        {
            // A temporary GraphicsCache wraps the Graphics for this one render and is disposed
            // afterwards.
            using (GraphicsCache cache = new GraphicsCache(g))
            {
                Render(cache, rect);
            }
        }

    ///<summary>
    ///Formats a text.
    ///</summary>
		///<param name="cache">A <see cref="GraphicsCache"/>.<see cref="RenderingStage"/>.</param>
    ///<param name="outRect">Represents the output rectangle.</param>
    ///<param name="outRectDev">Represents the output rectangle dimensions in pixels for the device.</param>
    public
        virtual void FormatText(GraphicsCache cache, RectangleF outRect, ref RectangleF outRectDev)
        {
            // For 90 and 270 degrees the text runs along the rectangle's height, so that becomes
            // the line width; padding is passed as already removed because RenderImpl deflated the
            // rectangle first.
            float width = TextAngle == 90 || TextAngle == 270 ? outRect.Height : outRect.Width;
            FormatText(cache, Font, width, false);
        }

		/// <summary>
		/// Measures with the current Font, discarding the fitted-character and line counts.
		/// </summary>
		private float MeasureTextWidth(GraphicsCache graphicsCache, string text, SizeF area, StringFormat stringFormat)
		{
			return MeasureString(graphicsCache, text, Font, area, stringFormat, out _, out _).Width;
		}

		/// <summary>
		/// True only when at least one custom tab stop was supplied.
		/// </summary>
		private bool HasCustomTabs => _tabStops != null && _tabStops.Count > 0;

		/// <summary>
		/// Stops already used on the line are skipped in list order, then the remaining ones are
		/// sorted by position and the first at or beyond offset wins; null sends the caller to the
		/// default interval. With stops 1, 2, 3, fromTab 1 and offset 2.5, the result is 3.
		/// </summary>
		private TabStop LookupNearestTab(int fromTab, float offset)
		{
			if (!HasCustomTabs)
				return null;
			return _tabStops.Skip(fromTab).OrderBy(x => x.Position).FirstOrDefault(x => offset <= x.Position);
		}

		/// <summary>
		/// Draws one line piece by piece: each piece gets a pixel length, the whole line is shifted
		/// for alignment, text pieces are drawn at their layout X, and tab gaps with a leading
		/// string are filled with repeated copies of it.
		/// </summary>
		private void DrawUsingCustomTabs(GraphicsCache cache, RectangleF textRect, Line line, Brush textBrush,
			StringFormat stringFormat)
		{
			var g = cache.Graphics;

			float effectiveDpiX = GetEffectiveDpiX(cache);

			int piecesCount = line.GetPieceCount();
			var lengths = new float[piecesCount];

			for (int i = 0; i < piecesCount; i++)
			{
				LinePiece piece = line.GetPiece(i);

				// A tab's length is the distance from where it started to its target stop, in
				// pixels.
				if (piece is TabPiece tabPiece)
					lengths[i] = (tabPiece.Anchor - tabPiece.X) * effectiveDpiX;

				if (piece is TextPiece textPiece)
				{
					lengths[i] = MeasureTextWidth(cache, textPiece.Text, textRect.Size, stringFormat);

					// For a text piece at index 2 or later that follows a tab, the tab's length is
					// reset to the distance up to this piece's X, which includes any shift made by
					// aligned tabs.
					var previousPiece = (i - 1 > 0) ? line.GetPiece(i - 1) as TabPiece : null;
					if (previousPiece != null && previousPiece.X < textPiece.X)
						lengths[i - 1] = (textPiece.X - previousPiece.X) * effectiveDpiX;
				}
			}

			// Right alignment moves the line so its end meets the right edge, possibly going
			// negative; centring is applied only when the line fits. With 300 px available and 240
			// used, the offsets are 60 and 30.
			float xOffset = 0, fullLength = lengths.DefaultIfEmpty().Sum();

			switch (Alignment)
			{
				case TextAlignment.Right:
					xOffset = textRect.Width - fullLength;
					break;

				case TextAlignment.Center:
					if (fullLength <= textRect.Width)
						xOffset = (textRect.Width - fullLength) / 2;
					break;
			}

			for (int i = 0; i < line.GetPieceCount(); i++)
			{
				LinePiece piece = line.GetPiece(i);
				// Piece X positions are in layout units, so multiplying by the DPI gives their
				// pixel offset from the row start.
				RectangleF r = new RectangleF(textRect.X + xOffset + piece.X * effectiveDpiX, textRect.Y,
					lengths[i], textRect.Height);

				if (piece is TextPiece)
					g.DrawString(piece.Text, Font, textBrush, r, stringFormat);

				if (piece is TabPiece { Tab: { LeadingChar: { } } } tab && r.Width > 0)
				{
					var leadingChar = tab.Tab.LeadingChar;

					if (string.IsNullOrEmpty(leadingChar))
						continue;

					var leadingCharWidth = MeasureTextWidth(cache, leadingChar, textRect.Size, stringFormat);
					// As many whole copies as fit are drawn and the leftover is spread between
					// them: a 100 px gap with a 12 px leader gives 8 copies, 4 px spare and about
					// 0.57 px after each copy.
					var charCount = (int)Math.Floor(r.Width / leadingCharWidth);

					if (charCount <= 0)
						continue;

					var spaceToDistribute = r.Width - charCount * leadingCharWidth;
					var spacerWidth = charCount > 1 ? spaceToDistribute / (charCount - 1) : spaceToDistribute;

					for (var j = 0; j < charCount; j++)
					{
						g.DrawString(leadingChar, Font, textBrush,
							new RectangleF(r.X, r.Y, leadingCharWidth, r.Height), stringFormat);

						r.X += leadingCharWidth;
						if (spaceToDistribute > 0)
						{
							r.X += Math.Min(spacerWidth, spaceToDistribute);
							spaceToDistribute -= spacerWidth;
						}
					}
				}
			}
		}

		/// <summary>
    ///Renders text (with rotation and alignment).
    ///</summary>
	  ///<param name="cache">A <see cref="GraphicsCache"/>.<see cref="RenderingStage"/>.</param>
    ///<param name="outRect">Represents the element layout area.</param>
    public void Render(GraphicsCache cache, RectangleF outRect)
        {
            // Rendering goes through the virtual RenderImpl so derived classes can replace it.
            RenderImpl(cache, outRect);
		}

		/// <summary>
		/// Reformats when needed, sets up clipping and a rotation transform for angled text, works
		/// out vertical and horizontal offsets, then draws each line with a StringFormat chosen by
		/// alignment until the rows pass the bottom of the area. Clip and transform are restored at
		/// the end.
		/// </summary>
		protected virtual void RenderImpl(GraphicsCache cache, RectangleF outRect)
		{
			Graphics g = cache.Graphics;

			bool isVert = TextAngle == 90 || TextAngle == 270;

			// The entry transform is cloned so it can be restored last, whatever rotation is
			// applied below.
			var transform = g.Transform.Clone();

			// update cached info if size has been changed
			if (outRect.Width != m_formattedWidth)
				m_bFormatted = false;

			float dpiX = GetEffectiveDpiX(cache);
			float dpiY = GetEffectiveDpiY(cache);

			// Padding is removed in layout units before the rectangle is scaled to device pixels.
			outRect = DeflateRect(outRect, _padding);

			RectangleF curRect = Scale(outRect, dpiX, dpiY);

			if (!m_bFormatted)
				FormatText(cache, outRect, ref curRect);

			if (m_lines == null || m_lines.Count == 0)
				return;

			// One extra pixel of height is added to the device rectangle.
			curRect.Height += 1;

			float yOffset = 0;
			float xOffset = 0;

			Region oldRegion = null;
			bool regionChanged = false;

            // Text taller than the area needs clipping when it is not top-aligned or is justified,
            // since it could otherwise draw outside the box; at angle 0 the clip is widened by
            // about one pixel on the top, left and right.
            bool needsClip = m_outputSize.Height > outRect.Height && (VertAlignment != VerticalTextAlignment.Top || Alignment == TextAlignment.Justify);
            if (needsClip)
            {
                if (TextAngle == 0)
                {
					oldRegion = g.Clip.Clone();
                    var region = new Region(RectangleF.FromLTRB(curRect.Left, (int)Math.Floor(curRect.Top) - 1, (int)Math.Ceiling(curRect.Right) + 1, curRect.Bottom));
                    g.IntersectClip(region);
					regionChanged = true;
 				}
			}

			Matrix oldTransform = null;
			if (TextAngle != 0)
			{
				// Rotated text is always clipped to the device rectangle, and both the clip and
				// the transform are saved for restoring.
				oldRegion = g.Clip.Clone();
				oldTransform = g.Transform.Clone();
				RectangleF r = curRect;
				g.IntersectClip(r);
				regionChanged = true;

				float leftMostX = 0;
				float topMostY = 0;
				float currentScaleX = 0;
				float currentScaleY = 0;

				// Rotated extents are capped by the rectangle; for 90 and 270 degrees width and
				// height swap roles.
				if (isVert)
				{
					currentScaleX = Math.Min(m_outputSize.Width * dpiX, r.Height); // set limit for text rectangle, and regulate formatted text size according to it
					currentScaleY = Math.Min(m_outputSize.Height * dpiY, r.Width);
				}
				else
				{
					currentScaleX = Math.Min(m_outputSize.Width * dpiX, r.Width);
					currentScaleY = Math.Min(m_outputSize.Height * dpiY, r.Height);
				}

				float sx, sy;
				// The out parameters are not in the order their local names suggest: sx and sy
				// receive the negative minimum X and Y of the rotated box, while leftMostX and
				// topMostY receive its width and height.
				CalcRectRotation(currentScaleX, currentScaleY, -TextAngle, out sx, out sy, out leftMostX, out topMostY);
				PointF delta = new PointF(sx, sy);

				var pts = new[] { r.Location, r.Location - new SizeF(delta) };
				// The rectangle origin and the shifted origin are converted from page to world
				// space so the offset is expressed in the current transform's coordinates.
				g.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, pts);

				PointF oldPt = pts[0];
				delta = oldPt - new SizeF(pts[1]);

				// Vertical alignment is applied along the rotated normal: for Bottom with 300 px
				// of height and a rotated height of 100, the offset is 200, and at 90 degrees it
				// becomes xOffset -200 and yOffset 0.
				if (VertAlignment != VerticalTextAlignment.Top)
				{
					// align to the normal direction
					double cos = Math.Cos(TextAngle * Math.PI / 180);
					double sin = Math.Sin(TextAngle * Math.PI / 180);

					if (VertAlignment == VerticalTextAlignment.Bottom)
						yOffset = outRect.Height * dpiY - topMostY;
					else if (VertAlignment == VerticalTextAlignment.Middle)
						yOffset = (outRect.Height * dpiY - topMostY) / 2;

					xOffset = -(float)(yOffset * sin);
					yOffset = (float)(yOffset * cos);
				}

				// Horizontal alignment uses the rotated width; 180 degrees always uses the
				// right-aligned offset because the rotation flips the text.
				float off = 0;
				if (Alignment == TextAlignment.Right)
				{
					off = curRect.Width - leftMostX;
				}
				else if (Alignment == TextAlignment.Center)
					off = (curRect.Width - leftMostX) / 2;

				if (TextAngle == 180)
					off = curRect.Width - leftMostX;

				// The offset vector is converted to world space as the difference of two
				// transformed points, removing any translation.
				pts = new[] { new PointF(off, 0), PointF.Empty };
				g.TransformPoints(CoordinateSpace.Page, CoordinateSpace.World, pts);
				pts[0] -= new SizeF(pts[1]);

				// The rotation is built around the rectangle origin: move it to the origin, rotate
				// by the negative angle, then move back with the rotation delta and alignment
				// offset applied.
				g.TranslateTransform(-oldPt.X, -oldPt.Y, MatrixOrder.Append);
				g.RotateTransform(-TextAngle, MatrixOrder.Append);
				g.TranslateTransform(oldPt.X - delta.X + pts[0].X, oldPt.Y - delta.Y, MatrixOrder.Append);
			}
			else if (VertAlignment != VerticalTextAlignment.Top)
			{
				// Without rotation, Bottom and Middle move the rows by the unused height, all of
				// it or half of it.
				if (VertAlignment == VerticalTextAlignment.Bottom)
					yOffset = (outRect.Height - m_outputSize.Height) * dpiY;
				else if (VertAlignment == VerticalTextAlignment.Middle)
					yOffset = (outRect.Height - m_outputSize.Height) * dpiY / 2;
			}

			StringFormat genStrFormat = (StringFormat)cache.StringFormat.Clone();
			SetTabStops(cache, genStrFormat);

			// Vertical text takes DirectionVertical; otherwise NoWrap is used for NoWrap mode or,
			// matching FormatText, when MultiParagraphProcessing is off and alignment is not
			// Justify. These flags replace the ones from the cache format.
			genStrFormat.FormatFlags = _verticalText
				? StringFormatFlags.DirectionVertical
				: _wrapMode == WrapMode.NoWrap
					? StringFormatFlags.NoWrap
					: (_align != TextAlignment.Justify)
					  && !MultiParagraphProcessing
						? StringFormatFlags.NoWrap
						: 0;

			RectangleF rc = RectangleF.Empty;

			rc.Y = curRect.Top + yOffset;

			// Both brushes are disposed after the row loop.
			var textBrush = new SolidBrush(TextColor);
			var backColorBrush = new SolidBrush(BackColor);
			Font txtFont = Font;

			float charHeight = GetFontHeight(cache, txtFont);

			float emHeight = txtFont.FontFamily.GetEmHeight(txtFont.Style);
			float lineSpacing = txtFont.FontFamily.GetLineSpacing(txtFont.Style);
			// Font height scaled by the font's line-spacing to em-height ratio; rows are drawn at
			// the larger of this and the plain font height.
			float maxHeight = charHeight / emHeight * lineSpacing;

			for (int i = 0; i < m_lines.Count; i++)
			{
				Line lineDesc = m_lines[i];
				string strFragment = lineDesc.GetText();
				string trimmed = strFragment.TrimEnd();

				float lastClippedPosY = outRect.Bottom * dpiY;

				// Drawing stops at the first row whose top lies below the bottom of the area, and
				// the last visible row is cut to end there.
				if (rc.Y > lastClippedPosY)
					break;

				rc.X = curRect.Left + xOffset;
				// For 90 and 270 degrees each row box is a square the height of the device
				// rectangle.
				if (isVert)
				{
					rc.Height = curRect.Height;
					rc.Width = rc.Height;
				}
				else
				{
					rc.Width = curRect.Width;
					rc.Height = Math.Max(maxHeight, charHeight);
				}

				if (rc.Bottom > lastClippedPosY)
					rc.Height = lastClippedPosY - rc.Y + 1;

				// These flags are OR-ed into the shared format on every row, so they accumulate
				// across the loop.
				if (Alignment == TextAlignment.Right)
				{
					genStrFormat.Alignment = _isRightToLeft
						? StringAlignment.Near
						: StringAlignment.Far;

					genStrFormat.FormatFlags |= StringFormatFlags.FitBlackBox;
				}
				else if (_isRightToLeft)
				{
					genStrFormat.Alignment = StringAlignment.Far;
				}

				if (_isRightToLeft)
					genStrFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

				// Integer rectangle for GDI drawing: the left edge is rounded and width and height
				// use the near-ceiling paddings.
				var textRect2 = new Rectangle(
					(int)(rc.Left + 0.5f),
					(int)rc.Top,
					(int)(rc.Width + WidthPadding),
					(int)(rc.Height + HeightPadding));

				// DistributeAllLines treats no line as a paragraph's last, so every justified line
				// is stretched.
				bool isLastInParagraph = IsLastLineInParagraph(i)
					 && !(Alignment == TextAlignment.Justify && this.TextJustify == TextJustify.DistributeAllLines);

				// Custom tab stops take priority over all alignment branches; the clone adds
				// NoClip and character trimming only for these lines.
				if (HasCustomTabs)
				{
					if (BackColor != Color.Transparent)
						g.FillRectangle(backColorBrush, textRect2);

					using (var sf = (StringFormat)genStrFormat.Clone())
					{
						sf.FormatFlags |= StringFormatFlags.NoClip;
						sf.Trimming = StringTrimming.Character;

						DrawUsingCustomTabs(cache, textRect2, lineDesc, textBrush, sf);
					}
				}
				else if (Alignment == TextAlignment.Left
						|| (Alignment == TextAlignment.Justify
							&& (isLastInParagraph || TextAngle != 0 && TextAngle != 180)))
				{
					if ((_isRightToLeft))
					{
						genStrFormat.Alignment = StringAlignment.Near;
						genStrFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
					}

					if (BackColor != Color.Transparent)
						g.FillRectangle(backColorBrush, textRect2);
					DrawString(cache, strFragment, Font, textBrush, textRect2, genStrFormat, Justify.None, lineDesc.Selection);
				}
				else if (Alignment == TextAlignment.Right)
				{
					// The shared format is replaced by a typographic one tuned from the cache
					// format, and the replacement is used by every later row.
					genStrFormat.Dispose();
					genStrFormat = TuneStringFormat(StringFormatProvider.GetGenericTypographic(), cache.StringFormat);
					SetTabStops(cache, genStrFormat);

					if (TextAngle == 0 || TextAngle == 180)
						genStrFormat.Alignment = StringAlignment.Far;
					else
						genStrFormat.Alignment = StringAlignment.Near;

					genStrFormat.FormatFlags = 0;
					//need FitBlackBox to properly displaying left bearing of italic fonts
					genStrFormat.FormatFlags |= StringFormatFlags.FitBlackBox;


					if (_isRightToLeft)
					{
						genStrFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
					}
					if (_wrapMode == WrapMode.NoWrap)
						genStrFormat.FormatFlags |= StringFormatFlags.NoWrap;

					// Rotated right-aligned text is drawn with Near alignment into the row box.
					if (TextAngle != 0 && TextAngle != 180)
					{
						if (BackColor != Color.Transparent)
							g.FillRectangle(backColorBrush, textRect2);
						DrawString(cache, trimmed, Font, textBrush, textRect2, genStrFormat, Justify.None, lineDesc.Selection);
					}
					else if (_wrapMode == WrapMode.NoWrap)
					{
						var oldRectWidth = rc.Width;
						rc.Width = 100000f;
						var strBounds = RectangleF.Empty;
						if (trimmed.Length != 0)
						{
							var crArr = new[] { new CharacterRange(0, trimmed.Length) };
							genStrFormat.SetMeasurableCharacterRanges(crArr);
							var rRegions = g.MeasureCharacterRanges(trimmed, Font, rc, genStrFormat);
							strBounds = rRegions[0].GetBounds(g);
						}
						if (strBounds.Width > curRect.Width)
						{
							if (!regionChanged)
							{
								oldRegion = g.Clip.Clone();
								var regionOuterRect = new Region(curRect);
								g.IntersectClip(regionOuterRect);
								regionChanged = true;
							}

							float right = curRect.Right;
							rc.X = right - strBounds.Width + 1;
							rc.Width = strBounds.Width + 1;
						}
						else
						{
							rc.Width = oldRectWidth;
						}
					}

					// The background is filled only behind the line's measured content, anchored
					// to the right edge, while the text itself is drawn Far-aligned in the full
					// row box.
					if (trimmed.Length != 0)
					{
						var textRect3 = (RectangleF)textRect2;
						textRect3.X = curRect.Left + xOffset + curRect.Width - lineDesc._contentWidth * dpiX;
						textRect3.Width = lineDesc._contentWidth * dpiX - HeightPadding;

						if (BackColor != Color.Transparent)
							g.FillRectangle(backColorBrush, textRect3);
						DrawString(cache, trimmed, Font, textBrush, textRect2, genStrFormat, Justify.None, lineDesc.Selection);
					}
				}
				else if (Alignment == TextAlignment.Center)
				{
					// Centred rows also switch to a tuned typographic format that later rows keep
					// using; at 0 and 180 degrees rows with only whitespace are skipped entirely.
					genStrFormat.Dispose();
					genStrFormat = TuneStringFormat(StringFormatProvider.GetGenericTypographic(), cache.StringFormat);
					SetTabStops(cache, genStrFormat);
					genStrFormat.Alignment = StringAlignment.Near;
					genStrFormat.FormatFlags = _wrapMode == WrapMode.NoWrap && !_verticalText ? StringFormatFlags.NoWrap : 0;

					if (_isRightToLeft)
					{
						genStrFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
						genStrFormat.Alignment = StringAlignment.Far;
					}

					if (TextAngle == 0 || TextAngle == 180)
					{
						if (trimmed.Length != 0)
						{
							genStrFormat.Alignment = StringAlignment.Center;
							if (BackColor != Color.Transparent)
								g.FillRectangle(backColorBrush, textRect2);
							DrawString(cache, trimmed, Font, textBrush, textRect2, genStrFormat, Justify.None, lineDesc.Selection);
						}
					}
					else
					{
						if (BackColor != Color.Transparent)
							g.FillRectangle(backColorBrush, textRect2);
						DrawString(cache, trimmed, Font, textBrush, textRect2, genStrFormat, Justify.None, lineDesc.Selection);
					}
				}
				else if (Alignment == TextAlignment.Justify)
				{
					// RenderJustifiedPiece can replace textRect2 with its own rectangle for this
					// row.
					RenderJustifiedPiece(cache, lineDesc, curRect, rc, backColorBrush, textBrush, ref textRect2);
				}

				// Rows advance by each line's own height in device pixels.
				rc.Y += lineDesc._lineHeight * dpiY;
			}

			genStrFormat.Dispose();
			textBrush.Dispose();
			backColorBrush.Dispose();

			// The saved clip is restored first, then for rotated text the saved transform and
			// clip, and finally the transform captured on entry.
			if (regionChanged)
				g.Clip = oldRegion;
			if (TextAngle != 0)
			{
				g.Transform = oldTransform;
				g.Clip = oldRegion;
			}
			g.Transform = transform;
		}

		/// <summary>
		/// Copies digit substitution, tab stops and hotkey prefix from the settings format onto
		/// formatToTune and returns that same instance; the caller owns it and must dispose it.
		/// </summary>
		private static StringFormat TuneStringFormat(StringFormat formatToTune, StringFormat settingsFormat)
		{
			// format tuning
			formatToTune.SetDigitSubstitution(settingsFormat.DigitSubstitutionLanguage,
				settingsFormat.DigitSubstitutionMethod);
			var tabStops = settingsFormat.GetTabStops(out var firstTabOffset);
			formatToTune.SetTabStops(firstTabOffset, tabStops);

			formatToTune.HotkeyPrefix = settingsFormat.HotkeyPrefix;
			return formatToTune;
		}

		#endregion
		#endregion
		#region Private parts

		/// <summary>
		/// Update properties that require format flushing
		/// </summary>
		private void UpdateWithFormattingClear<T>(ref T member, T value) where T: IComparable
		{
			// Assigns and marks the layout stale only when the value compares unequal, so
			// redundant assignments keep the cached lines.
			if (member.CompareTo(value) != 0)
			{
				member = value;
				m_bFormatted = false;
			}
		}

		/// <summary>
		/// Reference comparison for types without IComparable.
		/// </summary>
		private void UpdateRefWithFormattingClear<T>(ref T member, T value)
		{
			if (!ReferenceEquals(member, value))
			{
				member = value;
				m_bFormatted = false;
			}
		}

		#region Rendering

		public partial struct SelectionRange: IComparable
		{
			/// <summary>
			/// Start is the first selected character index and Length the count; both are checked
			/// to be non-negative in the constructor.
			/// </summary>
			public readonly int Start;
			public readonly int Length;

			/// <summary>
			/// Inclusive last index: start 3 with length 4 ends at 6, and an empty range ends one
			/// before its start.
			/// </summary>
			public int End => Start + Length - 1;

			public bool IsEmpty => Length == 0;

			/// <summary>
			/// Overlap of two inclusive ranges: (2,5) spanning 2..6 with (5,10) spanning 5..14
			/// gives (5,2); disjoint ranges and any empty range give Empty because start exceeds
			/// end.
			/// </summary>
			public SelectionRange Intersect(SelectionRange other)
			{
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
				// Prints the inclusive bounds, so start 3 with length 4 shows as 3-6.
				return IsEmpty ? "Empty" : string.Format(System.Globalization.CultureInfo.CurrentUICulture, "{0}-{1}", Start, End);
			}

			/// <summary>
			/// Orders ranges by start, then by length.
			/// </summary>
			public int CompareTo(object obj)
			{
				// Any argument that is not a SelectionRange fails in the cast.
				var other = (SelectionRange)obj;
				return Start != other.Start ? Start.CompareTo(other.Start) : Length.CompareTo(other.Length);
			}

			/// <summary>
			/// Zero start and zero length; IsEmpty depends only on Length.
			/// </summary>
			public static readonly SelectionRange Empty = new SelectionRange(0, 0);
		}

		/// <summary>
		/// Spacing in layout units is first floored to whole display pixels, then converted to
		/// device pixels and floored again: 0.02 at display 96 gives floor(1.92) = 1, so 1/96, and
		/// a 600 DPI device gives floor(6.25) = 6 px.
		/// </summary>
		private float GetLogicalCharacterSpacing(GraphicsCache cache, float characterSpacing)
		{
			// The original value of _displayDpiX is initialized to 0,
			// so this statement is executed on rendering of the first text block.
			if (_displayDpiX == 0)
			{
				_displayDpiX = SafeGraphics.ReferenceGraphics.DpiX;
			}

			// character spacing is aligned to whole display pixels
			characterSpacing = (float)Math.Floor(characterSpacing * _displayDpiX) / _displayDpiX;

			// When printing, the fixed printing resolution replaces the cache DPI.
			var cacheDpiX = _printing
				? PrintingDeviceXAndY
				: cache.DpiX;

			return (float)Math.Floor(characterSpacing * cacheDpiX);
		}

		/// <summary>
		/// Measures the text without its ideographic variation selectors,
		/// applying the character spacing when it is set.
		/// </summary>
		private SizeF MeasureString(GraphicsCache cache, string text, Font font, SizeF layoutArea,
			StringFormat stringFormat, out int charactersFilled, out int linesFilled)
		{
			// Variation selector pairs are taken out before measuring and added back to the fitted
			// count afterwards, so their presence does not change where lines break.
			var ivsCharpositions = RemoveIvsCharacters(text, out string noIvs);

			charactersFilled = 0;
			// The GDI+ measurement is used directly unless character spacing is set and the
			// original text is non-empty.
			var size = _characterSpacing == 0 || text.Length == 0
				? cache.Graphics.MeasureString(noIvs, font, layoutArea, stringFormat, out charactersFilled, out linesFilled)
				: MeasureStringWithCharSpacing(cache, noIvs, font, layoutArea, stringFormat, _characterSpacing, out charactersFilled, out linesFilled);

			charactersFilled = IncludeFittedIvsChars(charactersFilled, ivsCharpositions);
			return size;
		}

		/// <summary>
		/// Each removed pair at or before the end of the fitted text adds two characters: with a
		/// pair at 1..2 after "A" and one fitted character, the count becomes 3, keeping the
		/// selector with its base character; with zero fitted it stays 0.
		/// </summary>
		private int IncludeFittedIvsChars(int characterFilled, List<int> ivsCharpositions)
		{
			var fitted = characterFilled;

			int offset = 0;
			for (var i = 0; i < ivsCharpositions.Count; i += 2)
			{
				var ivsStart = ivsCharpositions[i];
				var myStart = fitted + offset;
				if (ivsStart <= myStart)
				{
					offset += 2;
				}
				else
				{
					break;
				}
			}
			fitted += offset;
			return fitted;
		}

		/// <summary>
		/// Records the original indexes of each removed surrogate-pair selector, two per pair, and
		/// builds the string without them.
		/// </summary>
		private List<int> RemoveIvsCharacters(string text, out string noIvs)
		{
			var charPositions = new List<int>();
			noIvs = text;
			for (int i = 0; i < text.Length; i++)
			{
				var isSurrogatePair = char.IsSurrogatePair(text, i);
				if (isSurrogatePair && text.IsIvs(i))
				{
					// Removal indexes shift left by the characters already removed, which equals
					// the count of recorded positions: pairs at 3 and 7 are cut at 3 and 5.
					noIvs = noIvs.Remove(i - charPositions.Count, 2);
					// We save to remember their position and to add them back whenever allowed by the lines width.
					// The effect of not doing it is that the appearance of fonts line '逛'(sample) with ivs is its width changes depending on the Width property set.
					charPositions.Add(i);
					charPositions.Add(i + 1);
					i++;
					continue;
				}
				// The low half of an ordinary surrogate pair is skipped so it is not tested as a
				// pair start.
				if (isSurrogatePair)
				{
					i++;
				}
			}
			return charPositions;
		}

		/// <summary>
		/// GDI+ measures without the custom spacing, so the string is cut to what GDI+ fits, the
		/// spacing for its character gaps is added, and one character is dropped at a time until
		/// the total fits the layout width.
		/// </summary>
		private SizeF MeasureStringWithCharSpacing(GraphicsCache cache, string text, Font font, SizeF layoutArea,
			StringFormat stringFormat, float characterSpacing, out int charactersFilled, out int linesFilled)
		{
			var size = SizeF.Empty;

			charactersFilled = 0;
			linesFilled = 0;

			var allText = text;
			var format = TuneStringFormat(StringFormatProvider.GetGenericDefault(), stringFormat);

			format.Alignment = stringFormat.Alignment;
			format.FormatFlags = stringFormat.FormatFlags;
			format.LineAlignment = stringFormat.LineAlignment;
			format.Trimming = stringFormat.Trimming;

			while (allText.Length > 0)
			{
				// Each pass reports the fitted count from GDI+ and cuts the candidate to it.
				size = cache.Graphics.MeasureString(allText, font, layoutArea, format, out charactersFilled, out linesFilled);

				if (charactersFilled < allText.Length)
				{
					allText = allText.Substring(0, charactersFilled);
				}
				// A trailing LF is kept in text for the NoWrap count below but left out of the
				// width measurement.
				if (allText.EndsWith("\n"))
				{
					text = allText;
					allText = allText.Substring(0, allText.Length - 1);
					size = cache.Graphics.MeasureString(allText, font, layoutArea, format);
				}
				var newLineText = allText.TrimEnd();
				// For example, 90 px measured plus 10 gaps of 2 px gives 110, which exceeds a 100
				// px box and removes one more character.
				size.Width += MeasureCharacterSpacing(cache, newLineText, characterSpacing);

				if (size.Width <= layoutArea.Width)
					break;
				// reduce the keeping string length, keeping surrogate pairs whole
				if (allText.Length > 0)
					allText = allText.Substring(0, allText.Length
						- (NativeDigitMapper.IsLowSurrogate(allText[allText.Length - 1])
						&& allText.Length > 1
						&& NativeDigitMapper.IsHighSurrogate(allText[allText.Length - 2])
						? 2 : 1));
			}
			format.Dispose();

			// NoWrap reports every character as fitted.
			if ((stringFormat.FormatFlags & StringFormatFlags.NoWrap) == StringFormatFlags.NoWrap)
				charactersFilled = text.Length;
			return size;
		}

		protected float MeasureCharacterSpacing(GraphicsCache cache, string text, float characterSpacing)
		{
			// Device-pixel spacing per gap times the number of gaps between characters.
			return GetLogicalCharacterSpacing(cache, characterSpacing) * GetCharSpaceCount(text);
		}
		/// <summary>
		/// Counts text elements, so a base letter with a combining mark is one place; line feeds
		/// are ignored. "e" with a combining acute accent followed by "x" and LF gives 2.
		/// </summary>
		private static int GetCharPlaces(string text)
		{
			if (string.IsNullOrEmpty(text))
				return 0;
			text = text.Replace("\n", "");
			return StringInfo.ParseCombiningCharacters(text).Length;
		}
		/// <summary>
		/// n places have n - 1 gaps; zero places stay zero.
		/// </summary>
		private static int GetCharSpaceCount(string text)
		{
			var charPlaces = GetCharPlaces(text);
			var length = charPlaces;
			if (length > 0)
				length--;

			return length;
		}

		/// <summary>
		/// Floors a length to a whole device pixel: 0.53 at 96 DPI gives floor(50.88) / 96 =
		/// 0.5208.
		/// </summary>
		protected static float AlignValue(float value, float dpi)
		{
			return (float)Math.Floor(value * dpi) / dpi;
		}

		internal void SetTabStops(GraphicsCache cache, StringFormat sf)
		{
			// The default tab interval is half an inch in device units, 48 px at 96 DPI.
			float def_part = 0.5f * GetEffectiveDpiX(cache);
			float[] tabList;
			// The static cache is shared across instances and threads, so lookup and insertion are
			// locked together.
			lock (__tabStops)
			{
				if (!__tabStops.TryGetValue(def_part, out tabList))
				{
					tabList = new float[10];
					for (int i = 0; i < tabList.Length; i++)
						tabList[i] = def_part;
					__tabStops[def_part] = tabList;
				}
			}

			sf.SetTabStops(0, tabList);
		}

		private void DrawString(GraphicsCache cache, string text, Font font, Brush brush,
			RectangleF rect, StringFormat stringFormat, Justify justify, SelectionRange selection)
		{
			// A selection running past the text is cut to it: for a 5-character string, start 3
			// with length 4 becomes start 3 with length 2.
			if (!selection.IsEmpty && selection.End > text.Length)
			{
				selection = new SelectionRange(selection.Start, text.Length - selection.Start);
			}

			var hasRtlChars = text.HasRTLChars();

			bool selectionIsRTL = !selection.IsEmpty && _isRightToLeft && hasRtlChars;

			bool useJustifiedString = CharacterSpacing == 0 && justify == Justify.Justify && !hasRtlChars
				&& !GraphicsExtensions.PreferGdiRendering(text);

			// Plain GDI+ drawing is used when the text does not prefer GDI, no character spacing
			// is set and no justification is wanted, and also for any RTL selection; the selection
			// is then filled and the text redrawn in the selection color clipped to the filled
			// region.
			if ((!GraphicsExtensions.PreferGdiRendering(text) && CharacterSpacing == 0 && justify == Justify.None) || selectionIsRTL)
			{
				try
				{
					var g = cache.Graphics;
					SetTabStops(cache, stringFormat);
					g.DrawString(text, font, brush, rect, stringFormat);

					if (!selection.IsEmpty)
					{
						using (Brush selectionBrush = new SolidBrush(_selectionBackColor))
						using (Brush selectionTextBrush = new SolidBrush(_selectionForeColor))
						{
							stringFormat.SetMeasurableCharacterRanges(new[] { new CharacterRange(selection.Start, selection.Length) });
							var region = g.MeasureCharacterRanges(text, font, rect, stringFormat)[0];

							g.FillRegion(selectionBrush, region);

							var oldClip = g.Clip;
							try
							{
								if (oldClip != null)
									region.Intersect(oldClip);

								g.Clip = region;
								g.DrawString(text, font, selectionTextBrush, rect, stringFormat);
							}
							finally
							{
								g.Clip = oldClip;
							}
						}
					}
				}
				catch (System.Runtime.InteropServices.ExternalException)
				{
					// the line is skipped when GDI+ fails to draw it
				}
				return;
			}

			// Justification without spacing, RTL characters or a GDI preference is drawn by
			// DrawJustifiedString.
			if (useJustifiedString)
			{
				DrawJustifiedString(cache.Graphics, text, font, brush, rect, stringFormat);
				return;
			}

			// RTL text, character spacing and justification are drawn with GDI
			var canvas = new GdiTextCanvas(cache.Graphics, Printing);
			var oldMapMode = canvas.MapMode;
			var oldTextColor = canvas.TextColor;
			var oldCharacterSpacing = canvas.CharacterSpacing;
			var oldBkMode = canvas.BkMode;
			var oldAlign = canvas.Align;

			canvas.MapMode = GdiTextCanvas.MapModes.MM_TEXT;
			canvas.SetFont(font);
			// The angle is multiplied by ten, so 90 degrees becomes 900.
			canvas.Angle = TextAngle * 10f;

			if (brush is SolidBrush solidBrush)
				canvas.TextColor = solidBrush.Color;

			canvas.CharacterSpacing = GetLogicalCharacterSpacing(cache, _characterSpacing);

			// Only a fully opaque back color is painted by the canvas; anything else draws
			// transparently.
			if (BackColor.A == 255)
			{
				canvas.BkMode = GdiTextCanvas.BkModes.OPAQUE;
				canvas.SetBackColor(BackColor);
			}
			else
			{
				canvas.BkMode = GdiTextCanvas.BkModes.TRANSPARENT;
			}

			if (rect.Width > 0 && rect.Height > 0)
				canvas.Clip = rect;

			int startX;
			bool isRtl = (stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;
			uint align = 0;
			// StringAlignment and direction become GDI anchor flags and an anchor X: centred text
			// anchors at the middle, so a rect at 10 with width 200 anchors at 110; Near LTR or
			// Far RTL anchors at the left edge, and the rest at the right edge.
			if (stringFormat.Alignment == StringAlignment.Center)
			{
				startX = (int)(rect.Left + rect.Width / 2);
				align |= TA_CENTER;
			}
			else if (stringFormat.Alignment == StringAlignment.Near && !isRtl
				|| stringFormat.Alignment == StringAlignment.Far && isRtl)
			{
				startX = (int)rect.Left;
				align |= TA_LEFT;
			}
			else
			{
				startX = (int)rect.Right;
				align |= TA_RIGHT;
			}

			if (isRtl)
				align |= TA_RTLREADING;

			canvas.Align = align;

			// Line feeds are removed because the canvas draws the row as one line.
			text = text.Replace("\n", "");

			if (!selection.IsEmpty)
				canvas.SetSelection(selection.Start, selection.Length, _selectionBackColor, _selectionForeColor);

			// The cast relies on Justify having the same members in the same order as the canvas
			// enum.
			canvas.TxtJustify = (GdiTextCanvas.Justify)justify;
			canvas.DrawString(startX, rect.Top, rect.Size.ToSize(), text);

			canvas.MapMode = oldMapMode;
			canvas.TextColor = oldTextColor;
			canvas.CharacterSpacing = oldCharacterSpacing;
			canvas.BkMode = oldBkMode;
			canvas.Align = oldAlign;
			canvas.Dispose();
		}
		#endregion

		private string NumberSubstitution(string text, StringFormat stringFormat)
		{
			// Digits are converted only for the Traditional substitution method with a nonzero
			// language; otherwise the text is returned unchanged.
			if (stringFormat.DigitSubstitutionMethod != StringDigitSubstitute.Traditional)
				return text;

			int language = stringFormat.DigitSubstitutionLanguage;
			if (language != 0)
			{
				// cache check
				if (_digitState == null)
					_digitState = new DigitCultureResolver();

				// The language value is used as a culture identifier, and the resolver chooses
				// which culture supplies the native digits.
				CultureInfo dc = _digitState.ResolveDigitCulture(new CultureInfo(stringFormat.DigitSubstitutionLanguage));
				var decMap = new NativeDigitMapper(dc);

				// Each character is mapped one for one, so the result keeps the input length.
				char[] chars = text.ToCharArray();
				for (int i = 0; i < chars.Length; i++)
				{
					chars[i] = (char)decMap[chars[i]];
				}

				text = new string(chars);
			}
			return text;
		}

		// use GDI+ to draw justified text
		internal static void DrawJustifiedString(Graphics g, string text, Font font, Brush brush,
			RectangleF bounds, StringFormat stringFormat)
		{
			// Words are placed one by one so the spare width becomes equal gaps between them, in
			// batches, because GDI+ accepts at most 32 measurable character ranges per
			// StringFormat.
			if (string.IsNullOrEmpty(text))
				return;

			const int ranges_limit = 32;

			var sf = (StringFormat)stringFormat.Clone();
			// The RTL flag is cleared on the clone, so words are placed left to right.
			sf.FormatFlags &= ~StringFormatFlags.DirectionRightToLeft;

			var ranges = new List<CharacterRange>(SplitByWhitespaces(text));

			var pCount = ranges.Count;
			var nStart = 0;
			const int nLimit = ranges_limit;

			// Number of batches: 70 words give 3 batches of 32, 32 and 6.
			var pieceCount = (int)Math.Ceiling((float)pCount / nLimit);
			var curPiece = 0;
			var curRect = bounds;
			var curSubText = curRect.X;
			for (; pCount > 0; pCount -= ranges_limit)
			{
				var pCountcur = Math.Min(pCount, ranges_limit);
				var curRanges = ranges.GetRange(nStart, pCountcur);
				// Each batch gets a share of the width proportional to the characters it spans; 40
				// of 100 characters in a 500 px box gives 200 px.
				var tLength = curRanges[curRanges.Count - 1].First - curRanges[0].First + curRanges[curRanges.Count - 1].Length;
				var w = bounds.Width * tLength / text.Length;
				var newRect = new RectangleF(curSubText, bounds.Y, w, bounds.Height);

				// A single batch uses the full bounds, the last batch stretches to the right edge,
				// and every other batch loses 2 px.
				if (pieceCount == 1)
					newRect = bounds;
				else if (curPiece == pieceCount - 1)
					newRect = new RectangleF(newRect.X, newRect.Y, bounds.Right - newRect.X, bounds.Height);

				if (curPiece != pieceCount - 1)
					newRect.Width -= 2;

				sf.SetMeasurableCharacterRanges(curRanges.ToArray());
				// Ranges are measured against the whole line's bounds, so their widths come from
				// the full-line layout.
				Region[] bnds = g.MeasureCharacterRanges(text, font, bounds, sf);

				var chunks = new Chunk[curRanges.Count];

				for (var j = 0; j < curRanges.Count; j++)
				{
					var bnd = bnds[j].GetBounds(g);
					chunks[j] = new Chunk(curRanges[j], bnd);
				}

				var totalWidth = newRect.Width;
				foreach (var rgn in bnds)
				{
					totalWidth -= rgn.GetBounds(g).Width;
				}

				// When the words alone are wider than the batch box, the whole text is drawn
				// normally and no further batches are processed.
				if (totalWidth < 0)
				{
					g.DrawString(text, font, brush, newRect, sf);
					break;
				}

				sf.Alignment = StringAlignment.Near;
				// Yields the width of each gap between the batch's words out of the spare width.
				var simple = GdiTextCanvas.SplitTo((int)totalWidth, chunks.Length - 1).GetEnumerator();

				var curW = newRect.Left;
				for (var j = 0; j < chunks.Length; j++)
				{
					var chunk = chunks[j];

					var isLast = j > 0 && j == chunks.Length - 1;
					var str = text.Substring(chunk.Range.First, chunk.Range.Length);

					// The last word of a batch with more than one word is drawn Far-aligned so it
					// ends exactly at the batch's right edge.
					if (isLast)
					{
						sf.Alignment = StringAlignment.Far;
						g.DrawString(str, font, brush, newRect, sf);
					}
					else
					{
						// Other words are drawn at a running X that advances by each word's
						// measured width plus the next gap.
						g.DrawString(str, font, brush, curW, newRect.Top, sf);
						simple.MoveNext();
						curW += chunk.Bounds.Width + simple.Current;
					}
				}

				nStart += pCountcur;
				curPiece++;
				curSubText += w;
			}

			sf.Dispose();
		}

		/// <summary>
		/// Pairs a word's character range with its measured bounds.
		/// </summary>
		private struct Chunk
		{
			public readonly CharacterRange Range;
			public readonly RectangleF Bounds;

			public Chunk(CharacterRange range, RectangleF bounds)
			{
				Range = range;
				Bounds = bounds;
			}

			public override string ToString()
			{
				return string.Format("[{0}-{1}]", Range.First, Range.First + Range.Length);
			}
		}

		// whitespaces is a rare case so non-efficient string mechanism used
		private static IEnumerable<CharacterRange> SplitByWhitespaces(string text)
		{
			// Produces ranges of non-blank runs; leading whitespace becomes part of the first
			// range, so "ab  cd" gives (0,2) and (4,2).
			int idx = 0;
			for (int i = 0; i < text.Length; i++)
			{
				if (!char.IsWhiteSpace(text[i]) || text.Substring(idx, i - idx).Trim().Length == 0)
					continue;

				yield return new CharacterRange(idx, i - idx);
				while (i < text.Length && char.IsWhiteSpace(text[i]))
					i++;
				idx = i;
			}
			// A final run without trailing whitespace is produced after the loop.
			if (idx < text.Length && text.Substring(idx).Trim().Length > 0)
				yield return new CharacterRange(idx, text.Length - idx);
		}

		/// <summary>
		/// CR LF pairs and lone CRs become LF: "a\r\nb\rc" becomes "a\nb\nc"; null, empty and
		/// break-free strings are returned as they are.
		/// </summary>
		public static string NormalizeLineFeeds(string inputString)
		{
			if (!string.IsNullOrEmpty(inputString) && inputString.IndexOfAny(new char[] { '\n', '\r' }) >= 0)
				return inputString.Replace("\r\n", "\n").Replace("\r", "\n");
			else
				return inputString;
		}

		// calculate the farthest topMost point after rotation and negate it
		public static void CalcRectRotation(float width, float height, float angle, out float leftMostX,
			out float topMostY, out float dx, out float dy)
		{
			// The corners of a box at the origin are rotated; the minimum X and Y are capped at
			// zero and the extents measured from them. For 100 by 50 at -90 degrees the results
			// are leftMostX 0, dx 50, topMostY -100 and dy 100.
			var p1 = new PointF(width, 0);
			var p2 = new PointF(0, height);
			var p3 = new PointF(width, height);

			var cos = Math.Cos(angle * Math.PI / 180);
			var sin = Math.Sin(angle * Math.PI / 180);

			PointF pr1 = new PointF((float)(p1.X * cos - p1.Y * sin), (float)(p1.X * sin + p1.Y * cos));
			PointF pr2 = new PointF((float)(p2.X * cos - p2.Y * sin), (float)(p2.X * sin + p2.Y * cos));
			PointF pr3 = new PointF((float)(p3.X * cos - p3.Y * sin), (float)(p3.X * sin + p3.Y * cos));

			leftMostX = Math.Min(0, Math.Min(pr1.X, Math.Min(pr2.X, pr3.X)));
			dx = Math.Max(0, Math.Max(pr1.X, Math.Max(pr2.X, pr3.X))) - leftMostX;
			topMostY = Math.Min(0, Math.Min(pr1.Y, Math.Min(pr2.Y, pr3.Y)));
			dy = Math.Max(0, Math.Max(pr1.Y, Math.Max(pr2.Y, pr3.Y))) - topMostY;
		}

		/// <summary>
		/// Draws one justified row: the trailing whitespace is trimmed and the text measured; text
		/// wider than the area is squeezed horizontally by a scale transform and drawn unjustified,
		/// otherwise it is drawn through DrawString with Justify or JustifyDistribute.
		/// </summary>
		private void RenderJustifiedPiece(GraphicsCache cache, Line lineDesc, RectangleF outRectDev, RectangleF textRect,
			Brush backColorBrush, Brush textBrush, ref Rectangle textRect2)
		{
			Graphics g = cache.Graphics;

			//the first char is fixed to prevent text offset
			var curPieceText = lineDesc.GetText();
			var curPieceTextTrimmed = curPieceText.TrimStart();
			var indentLength = curPieceText.Length - curPieceTextTrimmed.Length;

			curPieceTextTrimmed = curPieceText.TrimEnd();

			if (curPieceTextTrimmed.Length == 0)
				return;

			var updatedText = curPieceTextTrimmed;

			var selection = lineDesc.Selection;
			// The text drawn is only trimmed at the end, so the selection keeps its start and is
			// clamped to the trimmed length.
			if (!selection.IsEmpty && updatedText != curPieceText)
			{
				// Selected characters cut off by the trim are dropped: trimmed length 4 with start
				// 2 and length 5 becomes start 2 with length 2.
				if (selection.End >= updatedText.Length)
					selection = new SelectionRange(selection.Start, Math.Max(0, updatedText.Length - selection.Start));
			}

			StringFormat curFormat;
			// The typographic format is used without character spacing and the default format with
			// it, which changes how GDI+ pads the measured bounds.
			if (_characterSpacing == 0)
			{
				curFormat =
					TuneStringFormat(StringFormatProvider.GetGenericTypographic(), cache.StringFormat);
			}
			else
			{
				curFormat = TuneStringFormat(StringFormatProvider.GetGenericDefault(), cache.StringFormat);
			}

			curFormat.Alignment = StringAlignment.Near;
			curFormat.FormatFlags = 0;
			if (_isRightToLeft)
				curFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

			var crArr = new[] { new CharacterRange(0, updatedText.Length) };
			curFormat.SetMeasurableCharacterRanges(crArr);

			var rRegions = g.MeasureCharacterRanges(updatedText, Font, textRect, curFormat);
			var bounds = rRegions[0].GetBounds(g);

			//add custom character spacings to text bounds as they weren't recognized by string format's MeasurableCharacterRanges method
			if (CharacterSpacing != 0)
			{
				bounds.Width += MeasureCharacterSpacing(cache, updatedText, _characterSpacing);
			}

			if (bounds.Width > outRectDev.Width)
			{
				// The overflow ratio sets the squeeze: 330 px of text in 300 px gives diff 0.1, a
				// scale of 1 / 1.1, and a drawing box 1.1 times wider.
				var diff = (bounds.Width - outRectDev.Width) / outRectDev.Width;
				// Clone of the transform before scaling, restored once the row is drawn.
				var newTransform = g.Transform.Clone();
				g.TranslateTransform(textRect.Left, 0);
				g.ScaleTransform(1 / (1 + diff), 1);
				g.TranslateTransform(-textRect.Left, 0);

				textRect2 = new Rectangle(
					(int)(textRect.Left + 0.5f),
					(int)textRect.Top,
					(int)(textRect.Width * (1 + diff) + WidthPadding),
					(int)(textRect.Height + HeightPadding));
				if (BackColor != Color.Transparent)
					g.FillRectangle(backColorBrush, textRect2);

				DrawString(cache, updatedText, Font, textBrush, textRect2, curFormat, Justify.None, selection);
				g.Transform = newTransform;
				curFormat.Dispose();
				return;
			}
			else
			{
				textRect2 = new Rectangle(
					(int)(textRect.Left + 0.5f),
					(int)textRect.Top,
					(int)(textRect.Width + WidthPadding),
					(int)(textRect.Height + HeightPadding));
				// TextJustify.Auto maps to Justify; every other setting maps to JustifyDistribute.
				DrawString(cache, updatedText, Font, textBrush, textRect2, curFormat,
					(_textJustify != TextJustify.Auto) ? Justify.JustifyDistribute : Justify.Justify, selection);
			}
			curFormat.Dispose();
		}

		/// <summary>
		/// Decides whether justification should skip a line: always true for non-justified text,
		/// single lines and the final line. Otherwise the next line with pieces decides, after
		/// skipping lines without pieces; it ends the paragraph only if it has exactly one piece
		/// that is CR LF, ends with CR LF, or starts a paragraph.
		/// </summary>
		public bool IsLastLineInParagraph(int line)
		{
			var linesCount = m_lines.Count;
			if (Alignment != TextAlignment.Justify)
				return true;
			if (linesCount <= 1)
				return true;
			if (line == linesCount - 1)
				return true;

			var next = line + 1;
			bool forceBreak = false;
			int i;
			for (i = line + 1; i < linesCount; i++)
			{
				var curLine = m_lines[i];
				if (curLine == null)
					continue;

				if (curLine.GetPieceCount() == 0)
				{
					next++;
					continue;
				}

				next = -1;
				string text = null;
				if (curLine.GetPieceCount() > 0)
					text = curLine.GetPiece(0).Text;
				if (curLine.GetPieceCount() != 1 || text == null || !(text == "\r\n" || text.EndsWith("\r\n") || curLine.IsParaStart))
					break;

				forceBreak = true;
				break;
			}

			// Reaching the end with only empty lines after this one leaves next equal to i, so the
			// line counts as a paragraph end.
			if (next == i)
				return true;
			return forceBreak;
		}

		/// <summary>
		/// Printing uses 100 units per inch in place of the cache DPI.
		/// </summary>
		internal float GetEffectiveDpiX(GraphicsCache cache) => _printing ? PrintingDeviceXAndY : cache.DpiX;

		// On a printer the line height is in hundredths of an inch too, whatever page unit its graphics has.
		private float GetFontHeight(GraphicsCache cache, Font font) => _printing ? font.GetHeight(PrintingDeviceXAndY) : font.GetHeight(cache.Graphics);

		/// <summary>
		/// Vertical counterpart of GetEffectiveDpiX.
		/// </summary>
		internal float GetEffectiveDpiY(GraphicsCache cache) => _printing ? PrintingDeviceXAndY : cache.DpiY;

		/// <summary>
		/// Converts layout units to device pixels by multiplying each coordinate by its axis DPI.
		/// </summary>
		private static RectangleF Scale(RectangleF rc, float scaleX, float scaleY)
		{
			return new RectangleF(rc.X * scaleX, rc.Y * scaleY, rc.Width * scaleX, rc.Height * scaleY);
		}

		/// <summary>
		/// Padding in points becomes layout units: a left padding of 36 moves X by 0.5.
		/// </summary>
		private static RectangleF DeflateRect(RectangleF rect, PaddingEx padding)
		{
			rect.X += padding.Left / INCHTOPOINT;
			rect.Y += padding.Top / INCHTOPOINT;

			rect.Width -= padding.Horizontal / INCHTOPOINT;
			rect.Height -= padding.Vertical / INCHTOPOINT;

			return rect;
		}

		#endregion

		/// <summary>
		/// Represents a tab stop type
		/// </summary>
		public enum TabType : byte
		{
			/// <summary>
			/// Left snaps the position to the stop at once, while Center and Right shift the
			/// following text back by half or all of its width.
			/// </summary>
			Left,
			Center,
			Right
		}

		/// <summary>
		/// Represents a tab stop.
		/// </summary>
		public sealed class TabStop
		{
			/// <summary>
			/// Position is in the same layout units as FormatText's x; a null leading string draws
			/// no leader in the tab gap.
			/// </summary>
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

			/// <summary>
			/// Represents the position of the tab stop.
			/// </summary>
			public float Position { get; private set; }

			/// <summary>
			/// Represents the characters that fill the tab space.
			/// </summary>
			public string LeadingChar { get; private set; }

			/// <summary>
			/// Represents tab stop alignment. 
			/// </summary>
			public TabType Type { get; private set; }
		}

		/// <summary>
		/// Represents a text row of the text.
		/// </summary>
		public sealed class Line
		{
			/// <summary>
			/// A line is an ordered list of text and tab pieces plus the height, content width and
			/// paragraph flag that FormatText fills in.
			/// </summary>
			public void AddPiece(LinePiece piece)
			{
				_pieces.Add(piece);
			}

			/// <summary>
			/// Concatenates the pieces' text; tab pieces contribute a tab character, so the result
			/// matches the source characters on the line.
			/// </summary>
			public string GetText()
			{
				switch (_pieces.Count)
				{
					case 0 : return "";
					case 1 : return _pieces[0].Text;
					default: return _pieces.Aggregate(new StringBuilder(), (acc, p) => acc.Append(p.Text)).ToString();
				}	
			}
			/// <summary>
			/// Exposes the live list typed as a sequence.
			/// </summary>
			public IEnumerable<LinePiece> Pieces { get { return _pieces;} }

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

			/// <summary>
			/// Set by FormatText from the first piece added to the line.
			/// </summary>
			internal void UpdateTextOffset(int offset)
			{
				_textOffset = offset;
			}

			internal void UpdateSelection(SelectionRange selection)
			{
				_selection = selection;
			}

			private readonly List<LinePiece> _pieces = new List<LinePiece>();
			private SelectionRange _selection = SelectionRange.Empty;
			/// <summary>
			/// Public fields that FormatText writes directly: height in layout units, including
			/// line spacing, and content width in layout units.
			/// </summary>
			public float _lineHeight;
			public float _contentWidth;
			public bool IsParaStart;
			private int _textOffset;
		}

		/// <summary>
		/// X is the piece's start in layout units from the line's left edge.
		/// </summary>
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

		public sealed class TextPiece : LinePiece
		{
			public TextPiece(float x, string text) : base(x, text) { }
		}

		/// <summary>
		/// Text is a tab character so line text keeps its tabs; Anchor is the stop the tab aims at.
		/// </summary>
		public sealed class TabPiece : LinePiece
		{
			public readonly float Anchor;
			public readonly TabStop Tab;
			
			public TabPiece(float x, float anchor, TabStop tab) : base(x, "\t")
			{
				Anchor = anchor;
				Tab = tab;

				SetWidth(anchor - x);
			}

			public float Width { get; private set; }

			/// <summary>
			/// Negative widths are clamped to zero: anchor 1.0 with X 1.3 gives width 0.
			/// </summary>
			internal void SetWidth(float width)
			{
				Width = width > 0 ? width : 0;
			}
		}

		/// <summary>
		/// Represents a choice of output text alignment.
		/// </summary>
		internal enum Justify
		{
			/// <summary>
			/// The order must match GdiTextCanvas.Justify because DrawString casts between the two.
			/// </summary>
			None,
			Justify,
			JustifyDistribute
		}

		// GDI text alignment flags
		private const uint TA_LEFT = 0;
		/// <summary>
		/// Standard GDI text-alignment values passed to the canvas.
		/// </summary>
		private const uint TA_RIGHT = 2;
		private const uint TA_CENTER = 6;
		private const uint TA_RTLREADING = 256;

		protected const float TabSize = 0.5f;

		#region ShrinkToFit implementation
		/// <summary>
		/// Chooses a font small enough for the formatted text to fit; an area below the precision
		/// threshold is formatted once with the original font and that font is returned.
		/// </summary>
		internal static Font ShrinkToFit(Func<Font, SizeF> formatText, Font font,
			float docWidth, float docHeight, WrapMode wrapMode, bool multiLine)
		{
			// the area is too small to shrink into
			if (docWidth < ShrinkToFitPresicion || docHeight < ShrinkToFitPresicion)
			{
				formatText.Invoke(font);
				return font;
			}

			return wrapMode == WrapMode.NoWrap ? ShrinkToFitNoWrap(formatText, font, docWidth, docHeight)
			: ShrinkToFitWithWrap(formatText, font, docHeight);
		}

		/// <summary>
		/// Smallest size in points the shrink loops go down to.
		/// </summary>
		protected const float ShrinkToFitMinFontSize = 2.0f;
		private const float ShrinkToFitPresicion = 0.027777778f;

		/// <summary>
		/// Shrinks half a point at a time until both dimensions fit or the minimum size is reached,
		/// disposing each intermediate font but never the caller's.
		/// </summary>
		private static Font ShrinkToFitNoWrap(Func<Font, SizeF> formatText, Font font, float docWidth, float docHeight)
		{
			var initialFont = font;
			while (true)
			{
				var size = formatText.Invoke(font);

				// shrink until the size fits
				if (size.Height <= docHeight && size.Width <= docWidth || font.SizeInPoints <= ShrinkToFitMinFontSize)
				{
					return font;
				}

				if (!ReferenceEquals(font, initialFont))
				{
					font.Dispose();
				}
				// For example, 10 pt that does not fit becomes 9.5, then 9, and so on.
				font = new Font(font.FontFamily, font.SizeInPoints - .5f, font.Style, GraphicsUnit.Point, font.GdiCharSet, font.GdiVerticalFont);
			}
		}

		/// <summary>
		/// Sizes are handled in whole half-points: 11.3 pt gives floor(22.6) = 22.
		/// </summary>
		private static Font ShrinkToFitWithWrap(Func<Font, SizeF> formatText, Font font, float docHeight)
		{
			var initialSize = (int)Math.Floor(font.SizeInPoints * 2);
			var size = initialSize;
			var curFont = font;
			var count = 0;
			return ShrinkToFitWordWrapRecursive(formatText, docHeight, font, curFont, null, initialSize, size, 0, false, ref count);
		}

		/// <summary>
		/// Searches sizes in half-points: each pass formats at the current size and estimates the
		/// fitting size by assuming height grows with size, moves toward it, and tunes by single
		/// steps around the boundary; the font returned is the last one formatted.
		/// </summary>
		private static Font ShrinkToFitWordWrapRecursive(Func<Font, SizeF> formatText, float docHeight, Font initialFont, Font font, Font lastFont,
			int initialSize, int size, int lastSizeStep, bool lastTuning, ref int count)
		{
			count++;

			var size2 = formatText.Invoke(font);
			var sizeValue = size2.Height;

			if (sizeValue < ShrinkToFitPresicion)
				return font;

			int step;
			// Estimate of the fitting size: size 20 with a formatted height of 2.0 and docHeight
			// 1.5 gives (int)(20 / 2.0 * 1.5) = 15.
			var normalized = (int)(size / size2.Height * docHeight);
			if (normalized < size)
			{
				//increase resulting step to prevent very long recursion
				step = size - normalized >= 3 && lastFont == null ? normalized - size : -1;
				if (normalized < ShrinkToFitMinFontSize * 2)
				{
					// Estimates below the minimum go directly to the minimum, 4 half-points.
					step = (int)(ShrinkToFitMinFontSize * 2) - size;
				}
			}
			else if (normalized == size)
			{
				step = 0;
			}
			else
			{
				// Growth is 2 half-points when there is room and not yet fine-tuning, otherwise 1,
				// and never above the initial size.
				step = (normalized - size) >= 2 && !lastTuning ? 2 : 1;
				if (size + step > initialSize)
					step = initialSize - size;
			}

			// Stops on no change, on growth from the first font, on growth when the height is
			// already within precision of fitting, or on a shrink at the minimum size.
			if (step == 0 || step > 0 && lastFont == null || step > 0 && docHeight >= size2.Height
				&& docHeight - size2.Height < ShrinkToFitPresicion || step < 0 && size <= ShrinkToFitMinFontSize * 2)
			{
				DisposeIntermediateFont(initialFont, font, lastFont);
				return font;
			}

			// A shrink after growing means the boundary was crossed; after a 1 half-point step the
			// previous, fitting font is reformatted and returned, otherwise fine-tuning starts.
			if (lastFont != null && step < 0 && lastSizeStep > 0)
			{
				if (lastSizeStep == 1)
				{
					//dispose last and return font with last tested size
					DisposeIntermediateFont(initialFont, lastFont, font);

					//format again so that the layout matches the returned font
					count++;
					formatText.Invoke(lastFont);
					return lastFont;
				}
				lastTuning = true;
			}

			// Growing right after a 1 half-point shrink during tuning means the current size fits
			// and is as large as allowed.
			if (step > 0 && lastSizeStep < 0 && lastTuning && lastSizeStep == -1)
			{
				DisposeIntermediateFont(initialFont, font, lastFont);
				return font;
			}

			DisposeIntermediateFont(initialFont, font, lastFont);
			lastFont = font;

			// The next font is built from the half-point size, so 15 becomes 7.5 pt.
			font = new Font(font.FontFamily, (size + step) / 2f, font.Style, GraphicsUnit.Point, font.GdiCharSet, font.GdiVerticalFont);
			return ShrinkToFitWordWrapRecursive(formatText, docHeight, initialFont, font, lastFont, initialSize, size + step, step, lastTuning, ref count);
		}

		/// <summary>
		/// Disposes the third font unless it is null or the same object as either of the first two.
		/// </summary>
		private static void DisposeIntermediateFont(Font font1, Font font2, Font fontToDispose)
		{
			if (fontToDispose != null)
			{
				if (!ReferenceEquals(fontToDispose, font1) && !ReferenceEquals(fontToDispose, font2))
				{
					fontToDispose.Dispose();
				}
			}
		}

		#endregion

		#region Formatting fields

		/// <summary>
		/// False means the next GetParagraphSize or RenderImpl must reformat; property setters
		/// clear it and FormatText sets it.
		/// </summary>
		public bool m_bFormatted;
		/// <summary>
		/// Width passed to the last FormatText call, before padding was taken off.
		/// </summary>
		protected float m_formattedWidth;
		/// <summary>
		/// Size of the last layout in layout units.
		/// </summary>
		public SizeF m_outputSize;
		/// <summary>
		/// Lines of the last layout, created on first format and reused afterwards.
		/// </summary>
		protected List<Line> m_lines;

		/// <summary>
		/// Exposes the live list without copying it.
		/// </summary>
		internal IList<Line> LinesForTests => m_lines;

		/// <summary>
		/// Half-open span [start, end) of the converted text; FormatText throws when start exceeds
		/// end or end passes the text length.
		/// </summary>
		internal class TextRun
		{
			public readonly int start;
			public readonly int end;

			public TextRun(int start, int end)
			{
				this.start = start;
				this.end = end;
			}
		}
		#endregion

		/// <summary>
		/// Represents the padding of the text.
		/// </summary>
		public struct PaddingEx : IEquatable<PaddingEx>
		{
			/// <summary>
			/// When false, all four sides equal _top and the getters read it; when true each side
			/// keeps its own field.
			/// </summary>
			private bool _set;
			private int _top;
			private int _left;
			private int _right;
			private int _bottom;

			/// <summary>
			/// All sides zero.
			/// </summary>
			public static readonly PaddingEx Empty = new PaddingEx(0);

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
				// Sides that differ mark the padding as set: (4, 4, 4, 8) gives All = -1 and
				// Bottom = 8.
				_set = _top != _left || _top != _right || _top != _bottom;
			}

			public int All
			{
				// Returns -1 when the sides differ.
				get { return _set ? -1 : _top; }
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
				get { return _set ? _bottom : _top; }
				set
				{
					if (Bottom == value)
						return;
					_bottom = value;
					// Each side setter recomputes whether the sides still differ, so restoring
					// equal values clears the flag.
					_set = _top != _left || _top != _right || _top != _bottom;
				}
			}

			public int Left
			{
				get { return _set ? _left : _top; }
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
				get { return _set ? _right : _top; }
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
				get { return _top; }
				set
				{
					if (_top == value)
						return;
					_top = value;
					_set = _top != _left || _top != _right || _top != _bottom;
				}
			}

			/// <summary>
			/// Left plus right in points; callers divide by 72 to get layout units.
			/// </summary>
			public int Horizontal
			{
				get { return Left + Right; }
			}

			public int Vertical
			{
				get { return Top + Bottom; }
			}

			public Size Size
			{
				get { return new Size(Horizontal, Vertical); }
			}

			/// <summary>
			/// Compares the effective side values, not the set flag.
			/// </summary>
			public static bool operator ==(PaddingEx p1, PaddingEx p2)
			{
				return p1.Left == p2.Left && p1.Top == p2.Top && p1.Right == p2.Right && p1.Bottom == p2.Bottom;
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
				// Mixes the four raw fields with a multiplier of 29.
				int hash = _top;
				hash = 29 * hash + _left;
				hash = 29 * hash + _right;
				hash = 29 * hash + _bottom;
				return hash;
			}
		}
	}
}
