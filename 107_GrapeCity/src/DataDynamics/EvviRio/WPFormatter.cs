/*
 * Lays out rich text into lines and draws them. FormatRegion walks a character range of the text
 * buffer, looks up each paragraph and text run, picks a cached GDI+ font, and measures text on a
 * 1×1 bitmap. It breaks the text into LineDesc lines of positioned text, picture and table pieces,
 * measured in inches. Tables are measured cell by cell through FormatTableRegion, which calls
 * FormatRegion again. Format must run before Render, RenderToPage or FindLinePositionLessEqual,
 * which all read the _lines list it builds. The fields _genTableStripes, _cellLines and
 * _cellAlignment carry state between nested FormatRegion calls, so the order in which they are set
 * and reset matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Text;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document.Section;
using Table = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using System.Globalization;
using System.Linq;



namespace DataDynamics.EvviRio
{
	internal sealed class WPFormatter : ICloneable
	{
		/// <summary>
		/// Holds a bullet that is waiting to be emitted: its text, the x where it starts in inches,
		/// the character format whose vPosition sets its vertical offset, its font family and a
		/// super/subscript shift. FormatRegion creates one, ApplyBullet turns it into a piece, and
		/// the caller then sets it back to null.
		/// </summary>
		class BulletInfo
		{
			public string Str;
			public float X;
			public CharFormat CharFormat;
			public FontFamily FontFamily;
			public float Width;
			public float Supersubshift;
		}

		/// <summary>
		/// Caches fonts under a string key built from face name, size and style, so one character
		/// format maps to one Font object across runs and lines. Pieces keep these fonts for
		/// drawing, so a cached font must stay alive as long as the lines that use it.
		/// </summary>
		class FontCache
		{
			readonly Hashtable _hash = new Hashtable();

			public Font GetFont(string faceName, float size, FontStyle fontStyle)
			{
				// Key example: face "Arial", size 12 and style Bold give "Arial12Bold".
				// Size.ToString uses the current culture, so a size of 10.5 can appear as "10.5"
				// or "10,5".
				var key = faceName + size.ToString() + fontStyle.ToString();
				object fontObject = _hash[key];

				if( fontObject != null )
				{
					return (Font) fontObject;
				}
				try
				{
					var font = new Font( faceName, size, fontStyle );
					_hash[key] = font;
					return font;
				}
				catch ( Exception )
				{
					// The Arial fallback is stored under the requested key. Later lookups for the
					// same face then get the fallback at once, without trying the constructor
					// again.
					var font = new Font( "Arial", size, fontStyle );
					_hash[key] = font;
					return font;
				}
			}

			/// <summary>
			/// Same lookup as the overload above, but the font is created in points with the given
			/// GDI character set. The key is built in the same way.
			/// </summary>
			public Font GetFont(string faceName, float size, FontStyle fontStyle, byte gdiCharSet)
			{
                var key = faceName + size.ToString() + fontStyle.ToString();
				object fontObject = _hash[key];

				if( fontObject != null )
				{
					return (Font) fontObject;
				}
				try
				{
					var font = new Font( faceName, size, fontStyle, GraphicsUnit.Point, gdiCharSet );
					_hash[key] = font;
					return font;
				}
				catch ( Exception )
				{
					var font = new Font( "Arial", size, fontStyle );
					_hash[key] = font;
					return font;
				}
			}
		}

		/// <summary>
		/// Bundles the text and back colors, the font size and the StringFormat that ApplyBullet
		/// needs, so each call site passes one value instead of four.
		/// </summary>
		struct FontInfo
		{
			public readonly Color BackColor;

			public readonly float FontSize;

			public readonly StringFormat StringFormat;

			public readonly Color TextColor;

			public FontInfo( Color textColor, Color backColor, float fontSize, StringFormat stringFormat )
			{
				TextColor = textColor;
				BackColor = backColor;
				FontSize = fontSize;
				StringFormat = stringFormat;
			}
		}

		/// <summary>
		/// One laid-out line: an ordered list of pieces plus the vertical metrics the renderers
		/// need. All positions and sizes are in inches. Render multiplies them by the device DPI,
		/// while RenderToPage passes them to the canvas as they are.
		/// </summary>
		internal sealed class LineDesc
		{
			readonly List<TextPiece> _pieces = new List<TextPiece>();

			/// <summary>
			/// Distance from the top of the line to the text baseline, in inches. CalcLineSpacing
			/// sets it to the tallest ascent and moves it down by any extra line spacing.
			/// FormatRegion adds the paragraph's space-before to it on paragraph-start lines.
			/// </summary>
			public float baseLinePos;

			/// <summary>
			/// True on the first line of a paragraph. The renderers read the next line's flag to
			/// tell that a distributed line is the last line of its paragraph.
			/// </summary>
			public bool bParaStart;

			/// <summary>
			/// Running width of what has been placed, in inches, including bullet indents and tab
			/// advances. Centering and right shifting subtract it from the available width.
			/// </summary>
			public float contentWidth;

			/// <summary>
			/// Set by AddTable. FindLinePositionLessEqual then reads the table index from piece 0
			/// and walks the table rows instead of treating the line as one block.
			/// </summary>
			public bool isTableLine;

			/// <summary>
			/// Copy of the paragraph jc value. The renderers center on 1 and spread words on 3. On
			/// 2 they shift pieces toward the right by the unused width.
			/// </summary>
			public byte justify;

			/// <summary>
			/// Total height in inches. The renderers add it to the running y after drawing the
			/// line. FormatRegion also folds paragraph space-after and whole table heights into it.
			/// </summary>
			public float lineHeight;

			public float rightIndent;

			/// <summary>
			/// Non-zero when the paragraph is right-to-left. The renderers then set a right-to-left
			/// direction flag or canvas property for its pieces.
			/// </summary>
			public byte righttoleft;

			/// <summary>
			/// Adds a text piece. x and width are in inches, and fontHeight is the font's line
			/// height in inches. offsetFromBaseLine is how far the piece top sits above the
			/// baseline, so the renderers draw it at baseLinePos minus this value. pictureIndex and
			/// tableIndex keep their -1 defaults, which marks the piece as text.
			/// </summary>
			public void AddPiece( string text, float x, float width, float fontHeight, float offsetFromBaseLine,
								  Font font, Color textColor, Color backColor, string hyperlink )
			{
				var piece = new TextPiece
				{
					X = x,
					width = width,
					Text = text,
					font = font,
					yOffset = offsetFromBaseLine,
					fontHeightInch = fontHeight,
					backColor = backColor,
					color = textColor,
					hyperlink = hyperlink,
				};
				_pieces.Add( piece );
			}

			public void AddPiece( string text, float x, float width, float fontHeight, float offsetFromBaseLine,
								  Font font, Color textColor, Color backColor )
			{
				AddPiece( text, x, width, fontHeight, offsetFromBaseLine, font, textColor, backColor, null );
			}

			/// <summary>
			/// Adds a picture piece. Its offsetFromBaseLine is an extra shift that the picture
			/// table combines with the baseline when drawing. Text and font stay null, so code that
			/// reads Text must handle picture pieces separately.
			/// </summary>
			public void AddPicture( float x, float offsetFromBaseLine, int pictureIndex )
			{
				var pieces = new TextPiece
				{
					X = x,
					yOffset = offsetFromBaseLine,
					pictureIndex = pictureIndex,
				};
				_pieces.Add( pieces );
			}

			/// <summary>
			/// Adds a piece that stands for a whole table at tableIndex and marks the line as a
			/// table line. The renderers hand such a piece to the table list instead of drawing it
			/// as text.
			/// </summary>
			public void AddTable( float x, int tableIndex )
			{
				isTableLine = true;

				var piece = new TextPiece
				{
					tableIndex = tableIndex,
					X = x,
					pictureIndex = -1,
				};
				_pieces.Add( piece );
			}

			public int GetPieceCount()
			{
				return _pieces.Count;
			}

			public TextPiece GetPiece( int index )
			{
				return _pieces[index];
			}

			/// <summary>
			/// Read-only view of the pieces. The first and last content searches used in justified
			/// rendering take this list.
			/// </summary>
			public IList<TextPiece> TextPieces
			{
				get
				{
					return
						_pieces.AsReadOnly();
				}
			}

			string DebugLine()
			{
				return
					string.Format(
						"pieceCount:{0};lineHeight:{1};baseLinePos:{2};", _pieces.Count, lineHeight, baseLinePos );
			}

			internal void DebugInfo()
			{
			}

			/// <summary>
			/// True when any piece is a picture. Both renderers skip word-by-word stretching for
			/// such lines.
			/// </summary>
			internal bool ContainsImages
			{
				get
				{
					foreach ( TextPiece piece in _pieces )
					{
						if ( piece != null && piece.pictureIndex != -1 )
						{
							return true;
						}
					}
					return false;
				}
			}

			/// <summary>
			/// A positioned run of text, a picture reference or a table reference, told apart by
			/// the two index fields. tableIndex not -1 with pictureIndex -1 is a table.
			/// pictureIndex -1 alone is text. Anything else is a picture.
			/// </summary>
			internal sealed class TextPiece
			{
				public Color backColor;
				public Color color;
				public Font font;
				/// <summary>
				/// Line height of the piece's font in inches. The renderers use it as the height of
				/// the piece's box and clip it at the bottom of the output.
				/// </summary>
				public float fontHeightInch;
				public string Text;
				public WpTextRun textRun;
				public float width;
				public float X;
				/// <summary>
				/// Distance from the piece top to the baseline. For text it is the ascent plus any
				/// vPosition and super/subscript shift. For pictures it is the extra shift computed
				/// by FormatRegion.
				/// </summary>
				public float yOffset;
				public string hyperlink;
                /// <summary>
                /// Set by the justified renderers on the piece before a trailing whitespace-only
                /// piece, so that its last word is treated as the last word of the line.
                /// </summary>
                public bool IsLastPiece;

				string DebugPiece()
				{
					string fontName = ( font == null ) ? "" : font.Name;
					float fontSize = ( font == null ) ? -1f : font.Size;
					int fontStyle = ( font == null ) ? -1 : (int) font.Style;
					return string.Format( "pieceX:{0};yOffset:{1};fontName:{2};fontSize:{3};fontStyle:{4};foreColor:{5};backColor:{6}",
										  X, yOffset, fontName, fontSize, fontStyle, color.Name, backColor.Name );
				}

				internal void DebugInfo()
				{
				}

				public int pictureIndex = -1;

				public int tableIndex = -1;


			}
		}

		/// <summary>
		/// Default tab interval in inches. It is used when the paragraph has no tab stop past the
		/// current position.
		/// </summary>
		const float DefaultTabWidthIn = 0.5f;

		/// <summary>
		/// Tolerance in inches. It keeps a line that ends exactly at endPos from being dropped by
		/// float rounding in RenderToPage.
		/// </summary>
		const float FloatRoundError = 0.00001f;

		/// <summary>
		/// Multiplied by the font line height to give the shift of subscript text. The product is
		/// negated before use, so the text moves below the baseline.
		/// </summary>
		const float Subscriptshiftscaler = 0.1381836f;

		/// <summary>
		/// Multiplied by the font line height to give the upward shift of superscript text.
		/// </summary>
		const float SuperscriptShiftScaler = 0.47705078f;

		/// <summary>
		/// Paragraph indents and spacing are stored in twips. Dividing by 1440 gives inches, so 720
		/// twips is 0.5 in.
		/// </summary>
		const float TwipsPerInch = 1440;

		/// <summary>
		/// Device info that tables use for layout once their cells have reported minimum sizes.
		/// </summary>
		private GrapeCity.QuaveRen.Core.Document.DeviceInfo _info;

		readonly FontCache _fontCache = new FontCache();

		float _documentHeight;

		/// <summary>
		/// True while table cells are being formatted for output. FormatRegion then also collects
		/// each new line into _cellLines. FormatTableRegion removes those lines from _lines
		/// afterwards, so each cell owns its own lines.
		/// </summary>
		bool _genTableStripes;

		/// <summary>
		/// Lines of the cell currently being formatted. FormatTableRegion sets it to null before
		/// each cell, and assigns the collected list to the cell after FormatRegion returns.
		/// </summary>
		ArrayList _cellLines;

		IList<int> _colorTable;

		readonly IList<FontEntry> _fontTable;

		/// <summary>
		/// Result of formatting, read by every renderer and by FindLinePositionLessEqual. It stays
		/// null until a FormatRegion call with bGenStripes set runs outside table formatting.
		/// </summary>
		List<LineDesc> _lines;

		WPParaList _paraList;

		RichText.PictureTable _pictureTable;

		WpStyleSheet _styleSheet;

		WPTableList _tableList;

		WpTextBuffer _textBuffer;

		WPTextRunList _textRuns;

		IList<string> _hyperlinks;

		/// <summary>
		/// Cell alignment in force while a cell is formatted. The code treats 6 as "none": the
		/// value is restored after each cell, and it is compared against before jc is overridden.
		/// </summary>
		byte _cellAlignment = 6;

		/// <summary>
		/// Creates a formatter that holds only the font table. Clone uses it and then fills the
		/// remaining fields itself.
		/// </summary>
		public WPFormatter( IList<FontEntry> fontTable )
		{
			_fontTable = fontTable;
		}

		/// <summary>
		/// Stores references to the document parts. Nothing is laid out until Format or
		/// FormatRegion is called.
		/// </summary>
		public WPFormatter( GrapeCity.QuaveRen.Core.Document.DeviceInfo info, WpStyleSheet styleSheet, IList<FontEntry> fontTable, WPParaList papList,
							WPTextRunList textRuns, WpTextBuffer text, RichText.PictureTable pictTable,
							IList<int> colors, WPTableList tableList, IList<string> hyperlinks )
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
		/// Drops the references to the document data. _lines, the font table and the hyperlinks
		/// stay, but any later FormatRegion call needs the text buffer and runs released here.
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

		public float DocumentHeight
		{
			get { return _documentHeight; }
			set { _documentHeight = value; }
		}

		/// <summary>
		/// Maps a color table index to a Color. An index past the end gives black, and one marker
		/// value becomes opaque black. Any other entry goes to Color.FromArgb unchanged.
		/// </summary>
		Color GetColorByIndex( int index )
		{
			if( index >= _colorTable.Count )
			{
				// index error
				return Color.Black;
			}
			int rgb = _colorTable[index];
			if( rgb == 0x00010101 /* wmfAuto*/ )
			{
				rgb = unchecked( (int) 0xFF000000 );
			}
			return Color.FromArgb( rgb );
		}

		/// <summary>
		/// Lays out the whole buffer, from 0 to its last character, at the origin with lines
		/// recorded, and stores the height. The renderers return at once while _lines is null, so
		/// this must run first.
		/// </summary>
		public void Format(float docWidth, bool bMultiline)
		{
			var origin = PointF.Empty;
			DocumentHeight =
				FormatRegion( origin, docWidth, 0, (int) ( _textBuffer.Length - 1 ), true, bMultiline ).Height;
		}

		/// <summary>
		/// Returns the largest y, in inches from the document top, that lies on a line boundary and
		/// does not pass pos. Plain lines count whole. For a table line the rows are walked, and
		/// inside the row that pos falls in, the lines of its tallest cell are added one by one. It
		/// changes state: it sets split flags on table rows and resets the rows after a split, so a
		/// second call for the same row takes a different branch. Before formatting it returns 0.
		/// </summary>
		public float FindLinePositionLessEqual(float pos)
		{
			if ( _lines == null ) return 0;

		    int len = _lines.Count;
		    float res = 0;

			for ( int i = 0; i < len; i++ )
			{
				LineDesc line = _lines[i];

				if ( !line.isTableLine )
				{
				    // Example: line heights 0.2, 0.2 and 0.3 with pos 0.5. The first two lines
				    // fit, so res becomes 0.4. The third line would end at 0.7, so 0.4 is
				    // returned.
				    if ( pos >= res + line.lineHeight )
				    {
				        res += line.lineHeight;
				        continue;
				    }
				    return res;
				}
				if ( pos >= res + line.lineHeight )
				{
					res += line.lineHeight;
					continue;
				}

				// A table line holds a single table piece, and its index picks the table. If the
				// table is not found, the line is passed over by its height alone.
				int tableIndex = line.GetPiece( 0 ).tableIndex;
				WPTable table = _tableList.GetTableAtPos( tableIndex );
				if ( table == null )
				{
					res += line.lineHeight;
					continue;
				}

				float currRowBackYOffset = 0;
			    for ( int j = 0; j < table.Rows.Count; j++ )
				{
				    WPTableRow row = (WPTableRow) table.Rows[j];
				    if ( !row.Visible )
				        continue;

				    int lineIndex;
				    Table.LayoutRow layoutRow = table.GetLayoutRow( j, out lineIndex );
				    // The row straddles the position: it starts before res and ends below pos, so
				    // the break must fall inside it, at one of its cell lines.
				    if ( layoutRow.Bounds.Y < res && pos < layoutRow.Bounds.Bottom )
				    {
				        float rowStart = res;
				        // Only the cell with the most lines is walked, using that cell's line
				        // heights. A row without such a cell ends the row loop.
				        WPTableCell maxLineCell = WPTable.GetCellWithMaxLines( row );
				        if ( maxLineCell == null )
				            break;

				        // Space above the first cell line: the tallest cell's bottom border, the
				        // table's row spacing, and the row's top spacing, padding and border.
				        float heightToAdd = 0;
				        heightToAdd += maxLineCell.Attributes.BorderBottomThickness;
				        // max row bottom border
				        heightToAdd += table.CellSpacingBottom; // spacing between rows
				        heightToAdd += ( (Table.Edges) row.CellSpacing ).Top.Value; // row spacing
				        heightToAdd += ( (Table.Edges) row.CellPadding ).Top.Value; // use row top cellpadding value
				        heightToAdd += row.BorderWidth.Top; // row top border
				        res += heightToAdd;
				        bool bInside = false;
				        int cellLinesCount = maxLineCell.Lines.Count;
				        // Adds cell line heights until reaching the line that pos falls in. res
				        // then stops at that line's top.
				        for ( int cellLineIndex = 0; cellLineIndex < cellLinesCount; cellLineIndex++ )
				        {
				            float lineHeight = ( (LineDesc) maxLineCell.Lines[cellLineIndex] ).lineHeight;
				            if ( pos < res + lineHeight )
				            {
				                bInside = true;
				                break;
				            }
				            res += lineHeight;
				        }

                        if ( bInside )
                        {
                            // First split of the row: mark it split, record that this was the
                            // first split, reset the rows after it, and break at the cell line. On
                            // a later call for a split row, the row start is returned once and the
                            // first-split flag is cleared. After that the cell line is returned
                            // again.
                            if (!row.hasSplit)
                            {
                                if (res < layoutRow.Bounds.Bottom)
                                {
                                    row.hasSplit = true;
                                    row.isFirstSplitDone = true;
                                    table.ResetComingRows(j);
                                    return res;
                                }
                            }
                            else if (res < layoutRow.Bounds.Bottom)
                            {
                                if (row.isFirstSplitDone)
                                {
                                    row.isFirstSplitDone = false;
                                    return rowStart;
                                }
                                return res;
                            }
                        }
				    }
				    else
				    {
				        // Row not straddled: its advance is its height plus the table's bottom
				        // spacing and the row's bottom spacing, padding and border.
				        currRowBackYOffset = 0;
				        currRowBackYOffset += layoutRow.Bounds.Height; // row height
				        currRowBackYOffset += table.CellSpacingBottom; // table spacing
				        currRowBackYOffset += ( (Table.Edges) row.CellSpacing ).Bottom.Value; // row spacing
				        currRowBackYOffset += ( (Table.Edges) row.CellPadding ).Bottom.Value; // row cellpadding
				        currRowBackYOffset += row.BorderWidth.Bottom; // row bottom border
				    }

				    // The row is passed over when pos is at or beyond its end. Otherwise the break
				    // goes at its top.
				    if ( pos >= res + currRowBackYOffset )
				        res += currRowBackYOffset;
				    else
				        return res;
				}
			}
			return res;
		}

		/// <summary>
		/// Lays out characters startFormatPos through endFormatPos (inclusive) and returns the area
		/// used, in inches. Height sums line heights, table heights and paragraph spacing; width is
		/// the widest line without tabs. bGenStripes records LineDesc lines; without it only sizes
		/// are computed, as when tab code measures the text after a tab. With bMultiline false it
		/// stops after the first completed line. It calls itself for tab measurement and, through
		/// FormatTableRegion, for every table cell.
		/// </summary>
		public SizeF FormatRegion(PointF origin, float docWidth, int startFormatPos, int endFormatPos, bool bGenStripes, bool bMultiline)
		{
			if ( _textBuffer.Length == 0 ) return SizeF.Empty;

			if ( _textRuns.Count == 0 ) return SizeF.Empty;

			// returns area after formatting
			var ret = SizeF.Empty;

			// store bullet properties
			BulletInfo bulletInfo = null;

			// lineLeft is the x for the next piece and lineStart the x where the current line's
			// text begins, both in inches from the region's left edge. texty is the height laid
			// out so far.
			float lineLeft = 0;
			float texty = 0;
			var layoutArea = SizeF.Empty;
			LineDesc curLine = null;
			bool bFirstLine = true;

			// metrics of the current font
			float fontLineHeight = 0;
			float fontAscent = 0;
			float fontDescent = 0;
			float fontLeading = 0;

			// maximum metrics of the current line
			float maxAscentOnLine = 0;
			float maxDescentOnLine = 0;
			float maxLeadingOnLine = 0;

			// shift of superscript and subscript text
			float supersubShift = 0;

			// widest line, in device units
			float maxLineWidth = 0;

			// _textFromTextBuffer holds the unplaced text of the current span, and textPos is the
			// buffer index of its first character. iBeginfLine is the index where the next run or
			// paragraph begins.
			string _textFromTextBuffer = null;
			int textPos = 0;
			int iOverallFormattedNewLines = 0;
			int iBeginfLine = 0;
			WPParaList.WPPapEntry pap = null;
			WPParaList.WPPapEntry prevPap;
			ParaFormat pFormat = null;
			CharFormat defaultCharFormat;
			CharFormat chp = null;

			Font font = null;
			FontFamily fontFamily;
			Color textColor = Color.Black;
			Color backColor = Color.Empty;

			WPTable table;

			string hyperlink = null;

			// A new line list is created only for a top-level recording pass. Cell passes append
			// to the existing list, and measuring passes never touch it.
			if ( bGenStripes && !_genTableStripes )
				_lines = new List<LineDesc>();

			// The 1×1 bitmap supplies a Graphics for measuring. MeasureString results are in its
			// device pixels and are divided by its DpiX to get inches.
			var bitmap = new Bitmap( 1, 1 );
			Graphics graphs = Graphics.FromImage( bitmap );

			// Keeps the bullet from being added more than once per paragraph. It is cleared when a
			// new paragraph starts.
			bool bSentitiveForBulleting = false;
			bool bFinished = false;

			// i advances one span at a time, not one character at a time. The loop head jumps i to
			// the next run or paragraph boundary, and the inner loop consumes that span's text
			// line by line.
			for ( int i = startFormatPos; i <= endFormatPos; )
			{
				prevPap = pap;
				pap = _paraList.GetPap( i ); // find paragraph being formatted

				// Span setup runs at the region start and whenever i has reached the boundary
				// computed for the previous span.
				if ( i == startFormatPos || i >= iBeginfLine )
				{
					// i just past the previous paragraph mark means a new paragraph begins here.
					// pFormat still holds the previous paragraph's format, because it is
					// reassigned further down, so that paragraph's space-after is used. The space
					// is added only after at least one line exists; when recording, it also goes
					// into the last line so the renderers see it.
					if ( prevPap != null && i == prevPap.cp + 1 )
					{
						// space after the previous paragraph
						if ( iOverallFormattedNewLines > 0 )
						{
							if ( bGenStripes )
							{
								_lines[_lines.Count - 1].lineHeight += pFormat.dyaAfter / TwipsPerInch;
								texty += pFormat.dyaAfter / TwipsPerInch;
							}
							else
							{
								texty += pFormat.dyaAfter / TwipsPerInch;
							}
						}
						maxAscentOnLine = 0;
						maxDescentOnLine = 0;
						maxLeadingOnLine = 0;
						bSentitiveForBulleting = false;
					}

					// Finds the run that covers i, or else the next run after it.
					WpTextRun textRun = _textRuns.FindTextRun( i );

					if ( textRun == null )
						textRun = _textRuns.FindNextRun( i );

					// No run at or after i: the boundary moves on by one character.
					if ( textRun == null )
					{
						iBeginfLine++;
					}
					else
					{
						// The span ends at the run start if i lies before the run, and at the run
						// end otherwise, but never past the paragraph mark. Example: run Start 10,
						// Len 5 and i 10 give 15. A paragraph mark at 12 cuts this to 13, so
						// characters 10 to 12 are taken.
						if ( textRun.Start > i )
						{
							iBeginfLine = textRun.Start;
						}
						else
						{
							iBeginfLine = textRun.Start + textRun.Len;
						}

						// avoid intersection of paragraph and text run
						if ( pap.cp + 1 < iBeginfLine )
						{
							iBeginfLine = pap.cp + 1;
						}
					}

					// Clipped to one past the region end, so a region that ends in the middle of a
					// run takes only its own characters.
					if ( iBeginfLine > endFormatPos + 1 ) // delimit
						iBeginfLine = endFormatPos + 1;

					if ( textRun != null )
					{
						// A run that reaches past the end of the buffer stops formatting with an
						// exception.
						if ( textRun.Start > textRun.Start + textRun.Len ||
							 textRun.Start + textRun.Len > _textBuffer.Length )
						{
							throw new RichTextException( "Incorrect textrun coordinates" );
						}
					}
					// Without a paragraph override the style's ParaFormat object is used directly
					// and not copied. A cell alignment is written to a copy of it, not to the
					// style itself.
					if ( pap.m_papmod == null ) // mod non existent
						pFormat = _styleSheet[pap.m_styleIndex].m_pap;
					else
					{
						pFormat = new ParaFormat();
						_styleSheet[pap.m_styleIndex].m_pap.CopyTo( pFormat );
						pap.m_papmod.ApplyParaFormat( pFormat );
					}

					// Text before the run start, or with no run, uses a copy of the style's
					// character format. Text inside a run gets the run's cached format, built on
					// that style format.
					defaultCharFormat = _styleSheet[pap.m_styleIndex].m_pap.m_chp;
					if ( textRun == null || i < textRun.Start )
					{
						chp = new CharFormat();
						defaultCharFormat.CopyTo( chp );
					}
					else
					{
						chp = _textRuns.GetCachedChp( defaultCharFormat, textRun );
					}

					// A back color index of 0 means no background. Color.Empty tells the renderers
					// not to fill.
					textColor = GetColorByIndex( chp.textColor );
					backColor = chp.backColor == 0 ? Color.Empty : GetColorByIndex( chp.backColor );

					font = GetFontForCharFormat( chp );

					fontFamily = font.FontFamily;
					// ppEm_1 converts font design units to inches: the size in points over 72
					// gives the em in inches, which is then divided by the em height in design
					// units. Example: 12 pt with an em of 2048 units and a line spacing of 2355
					// units gives 0.1667 / 2048 × 2355 ≈ 0.19 in.
					int lineSpacing = fontFamily.GetLineSpacing( font.Style );
					float ppEm_1 = ( font.SizeInPoints / 72f ) / fontFamily.GetEmHeight( font.Style );

					fontLineHeight = lineSpacing * ppEm_1;
					fontAscent = fontFamily.GetCellAscent( font.Style ) * ppEm_1;
					fontDescent = fontFamily.GetCellDescent( font.Style ) * ppEm_1;

					// The shift is a fraction of the font line height. A value of 1 raises the
					// text, and any other non-zero value lowers it.
					if ( chp.supersubscript != 0 )
					{
						if ( chp.supersubscript == 1 ) // superscript
							supersubShift = SuperscriptShiftScaler * fontLineHeight;
						else
							supersubShift = -Subscriptshiftscaler * fontLineHeight;
					}
					else
					{
						supersubShift = 0;
					}

					// Leading is the part of the font's line spacing beyond ascent plus descent.
					fontLeading = fontLineHeight - ( fontDescent + fontAscent );

					// The line maxima only grow until the line is completed, so a larger font
					// anywhere on the line sets the height for the whole line.
					if ( fontAscent > maxAscentOnLine )
						maxAscentOnLine = fontAscent;

					if ( fontDescent > maxDescentOnLine )
						maxDescentOnLine = fontDescent;

					if ( fontLeading > maxLeadingOnLine )
						maxLeadingOnLine = fontLeading;

					textPos = i;
					// The span's text is read now and i jumps to the boundary. textPos keeps the
					// span start for picture, table and tab lookups.
					_textFromTextBuffer = _textBuffer.GetChars( i, iBeginfLine - i );
					// A negative hrefIndex means no link. Otherwise it indexes the hyperlink list,
					// and the link travels with every piece of the span.
					hyperlink = chp.hrefIndex < 0 ? null : _hyperlinks[(int) chp.hrefIndex];

	                // Caps is applied to the text itself, using invariant rules, so measuring and
	                // drawing both see the upper-case form.
	                if ( chp.bCaps )
		                _textFromTextBuffer = _textFromTextBuffer.ToUpper( CultureInfo.InvariantCulture );

	                i += iBeginfLine - i; // skip the text of the run up to the paragraph end
					// Hidden text is skipped after i has moved past it, so it takes no space on
					// the line.
					if ( chp.bHidden )
						continue;
				}

				int charsFit = 0;
				float lineStart = 0;
				// Each pass places one piece, a tab segment, a picture or a table, or else ends a
				// line, until the span's text is used up.
				while ( _textFromTextBuffer.Length != 0 )
				{
					// First line inside a table cell: a new cell line list is started, and the
					// line begins as a paragraph start with the first-line indent.
					if ( _cellLines == null && _genTableStripes )
					{
						_cellLines = new ArrayList();
						curLine = new LineDesc();
						if ( bGenStripes )
						{
							_lines.Add( curLine );
							_cellLines.Add( curLine );
						}
						iOverallFormattedNewLines++;
						bFirstLine = true;
						if ( bFirstLine )
						{
							curLine.bParaStart = true;
							lineStart = ( pFormat.dxaLeft + pFormat.dxaFirst ) / TwipsPerInch;
							lineLeft = lineStart;
						}
						else
						{
							lineStart = pFormat.dxaLeft / TwipsPerInch;
							lineLeft = lineStart;
						}
						bFirstLine = false;
					}
					// A new line is opened after the previous one was completed. Its text starts
					// at the left indent, plus the first-line indent when it starts a paragraph.
					// Example: dxaLeft 720 and dxaFirst -360 give 0.25 in for the first line and
					// 0.5 in for the rest.
					if ( curLine == null )
					{
						curLine = new LineDesc();
						if ( bGenStripes )
						{
							_lines.Add( curLine );
							if ( _genTableStripes )
								_cellLines.Add( curLine );
						}
						iOverallFormattedNewLines++;
						if ( bFirstLine )
						{
							curLine.bParaStart = true;
							lineStart = ( pFormat.dxaLeft + pFormat.dxaFirst ) / TwipsPerInch;
							lineLeft = lineStart;
						}
						else
						{
							lineStart = pFormat.dxaLeft / TwipsPerInch;
							lineLeft = lineStart;
						}
						bFirstLine = false;
					}
					// Room left on this line in device pixels: the region width minus the current
					// x and the right indent, times DpiX. Example: 6.5 in wide, lineLeft 1 in and
					// dxaRight 720 give 5 in, which is 480 px at 96 DPI.
					layoutArea.Width = ( docWidth - lineLeft - pFormat.dxaRight / TwipsPerInch ) * graphs.DpiX;
					layoutArea.Height = font.GetHeight( graphs ) + 1;
					// Typographic format without clipping. Trailing spaces are measured, so piece
					// widths include them. LineLimit keeps a partly fitting line out of charsFit.
					StringFormat sf =
						new StringFormat( StringFormat.GenericTypographic )
						{
							FormatFlags = StringFormatFlags.NoClip | StringFormatFlags.LineLimit | StringFormatFlags.MeasureTrailingSpaces
						};
				    if ( pFormat.nowordwrap )
						sf.FormatFlags |= StringFormatFlags.NoWrap;
					sf.Alignment = StringAlignment.Near;

					// A shared style object is copied before the cell alignment is written into it.
					if ( _cellAlignment != 6 && _genTableStripes )
					{
						if ( ReferenceEquals( pFormat, _styleSheet[pap.m_styleIndex].m_pap ) )
						{
							var cellFormat = new ParaFormat();
							pFormat.CopyTo( cellFormat );
							pFormat = cellFormat;
						}
						// In a cell, the cell alignment replaces the paragraph jc, both for
						// measuring and for the justify value the lines receive.
						pFormat.jc = _cellAlignment;
					}

					// jc 1 centers and jc 2 aligns far for measuring. Any other value keeps near
					// alignment.
					switch ( pFormat.jc )
					{
						case 1: // center
							sf.Alignment |= StringAlignment.Center;
							break;
						case 2: // right
							sf.Alignment |= StringAlignment.Far;
							break;
					}

					if ( pFormat.righttoleft )
						curLine.righttoleft = 1;

					SizeF measured;
					measured = SizeF.Empty;
					var measuredImage = false;
					float yImageShift = 0;
					int linesFilled;
					// A 0x01 at the span start is where the table list holds a table. The table is
					// formatted twice. This first pass measures the cells without recording lines,
					// so the table can set minimum cell sizes and lay out. The block below then
					// formats it again and records each cell's lines.
					if ( _textBuffer.GetChar( textPos ) == 0x01 )
					{
						int countPos = textPos;
						int countIpos = i;
						table = _tableList.GetTableAtPos( textPos );
						if ( table == null )
							break;

						if ( bGenStripes )
						{
							curLine = new LineDesc();
							_lines.Add( curLine );
						}

						// Layout is suspended while the cells report their minimum sizes. It is
						// performed only when the scan reached the 0x06 end marker.
						table.SuspendLayout();
						// docWidth is in inches while dxaRight is in twips, so dxaRight is
						// converted to inches first.
						textPos = FormatTableRegion( table, origin, docWidth - pFormat.dxaRight / TwipsPerInch,
													 textPos, -1, false, true );
						if ( _textBuffer.GetChar( textPos ) == 0x06 )
						{
							table.ResumeLayout();
							table.PerformLayout( _info );
							// i and textPos are rewound to the table start, so the block below
							// sees 0x01 again and runs the recording pass. When recording, the
							// table gets its own line, holding its height and one table piece,
							// followed by a fresh empty line.
							i = countIpos; // go back where we was
							textPos = countPos;
							if ( bGenStripes )
							{
								curLine.lineHeight += table.GetHeight();
								curLine.AddTable( lineLeft, table.cp );
								curLine = new LineDesc();
								_lines.Add( curLine );
								iOverallFormattedNewLines++;
							}
						}
						else
						{
							table.ResumeLayout();
						}
					}

					// Recording pass: with _genTableStripes set, the lines made for each cell go
					// into that cell's list and are removed from _lines again by
					// FormatTableRegion.
					if ( _textBuffer.GetChar( textPos ) == 0x01 )
					{
						table = _tableList.GetTableAtPos( textPos );
						if ( table == null )
							break;

						_genTableStripes = true;
						textPos = FormatTableRegion( table, origin, docWidth - pFormat.dxaRight / TwipsPerInch,
													 textPos, -1, true, true );
						// After the end marker, formatting resumes two characters further on, the
						// span text is dropped, and the table height is added to the running
						// height. If the end marker is missing, formatting stops with an
						// exception.
						if ( _textBuffer.GetChar( textPos ) == 0x06 )
						{
							textPos++;
							i = textPos;
							i++;
							_genTableStripes = false;
							_cellLines = null;
							curLine = new LineDesc();
							_lines.Add( curLine );
							curLine.bParaStart = true;
							iOverallFormattedNewLines++;
							_textFromTextBuffer = string.Empty;
							texty += table.Bounds.Height;
						}
						else
						{
							throw new RichTextException( "Table problem: at pos " +
														 textPos.ToString() + " in m_text" );
						}
					}
					else if ( chp.fSpec != 0 && _textFromTextBuffer[0] == 0 ) // image
					{
						// A zero character in a run with fSpec set is a picture, and its size from
						// the picture table is in inches. A picture always fits at the start of a
						// line. Elsewhere it moves to the next line when it would pass the region
						// width.
						measured = _pictureTable.GetPictureSize( textPos );

						if ( lineLeft == lineStart )
						{
							charsFit = 1;
						}
						else if ( ( lineLeft + measured.Width ) > docWidth )
						{
							charsFit = 0;
						}
						else
						{
							charsFit = 1;
						}
						if ( charsFit > 0 )
						{
							RichText.PictureTable.PictItem item =
								_pictureTable.GetItemAtCharPos( textPos );
							// A picture that reaches the region edge, or one of the two metafile
							// types, raises the line ascent to its height so the line grows to
							// hold it. Any other picture leaves the ascent alone and gets
							// yImageShift, the amount by which it is taller than the current
							// ascent.
							if ( item != null &&
								 ( ( lineLeft + measured.Width ) >= docWidth ||
								   item.Info.pictType == Decoder.PictInfo.PictureType.EMF ||
								   item.Info.pictType == Decoder.PictInfo.PictureType.WMETAFILE ) )
							{
								maxAscentOnLine = Math.Max( maxAscentOnLine, measured.Height );
							}
							else
							{
								yImageShift = ( maxAscentOnLine < measured.Height )
												  ? ( measured.Height - maxAscentOnLine )
												  : 0;
							}
						}

						// Converted to device pixels so it can be compared with measured text.
						// Both sides are scaled by DpiX.
						measured.Width = measured.Width * graphs.DpiX;
						measured.Height = measured.Height * graphs.DpiX;
						measuredImage = true;
					}
					else
					{
						// add a bullet character
						var bullets = pFormat.m_bulletFormat;

						// The bullet is added once per paragraph, before the first text piece, and
						// only when the bullet level is non-zero.
						if ( bullets.pn && !bSentitiveForBulleting )
						{
							bSentitiveForBulleting = true;
							if ( bullets.pnlevel != 0 )
							{
								// A bullet format without a size takes the size of the text it
								// precedes.
								if ( pFormat.m_bulletFormat.m_pn_chp.fontSizeH == 0 )
									bullets.m_pn_chp.fontSizeH = chp.fontSizeH;
								Font fBullet = GetFontForCharFormat( bullets.m_pn_chp );

								// Add a bullet to the beginning of a line
								bulletInfo = new BulletInfo
								{
									Str = bullets.pntext,
									CharFormat = chp,
									FontFamily = fBullet.FontFamily,
									X = lineLeft
								};

								int bulletCharFit = 0;
								var fontInfo = new FontInfo( textColor, backColor, fBullet.Size, sf );

								float bulletWidth = ApplyBullet( graphs, curLine, layoutArea, bulletInfo, fontInfo,
																ref bulletCharFit,
																ref maxAscentOnLine, ref maxDescentOnLine );

								// The text is indented past the bullet by the largest of three
								// values: the bullet width, the bullet indent, and the gap to the
								// paragraph's left indent. Example: bullet 0.1 in, pnindent 360
								// twips (0.25 in), dxaLeft 720 and lineLeft 0.25 give 0.25 in, so
								// the text starts at 0.5 in.
								float leftAdj = 0.0f;
								float width = bullets.pnindent / TwipsPerInch;
								if ( width < bulletWidth )
									leftAdj = bulletWidth;
								else
									leftAdj = width;

								float tc = pFormat.dxaLeft / TwipsPerInch - lineLeft;
								if ( leftAdj < tc )
									leftAdj = tc;

								lineLeft += leftAdj;

								lineStart += leftAdj;

								curLine.contentWidth += leftAdj;
								// The room on the line shrinks by the bullet indent before the
								// text is measured.
								layoutArea.Width = ( docWidth - lineLeft - pFormat.dxaRight / TwipsPerInch ) *
												   graphs.DpiX;
								bulletInfo = null;
							}
						}
						// Line feeds become carriage returns, so the line-end checks below only
						// have to look for '\r'.
						_textFromTextBuffer = NormalizeLineFeeds( _textFromTextBuffer );

						// For this charset the format trims at word boundaries when the text does
						// not fit.
						if ( font.GdiCharSet == 128 ) // Shift JIS
						{
							sf.Trimming = StringTrimming.Word;
						}
						// charsFit receives how many characters fit in the room left. Because of
						// LineLimit, only whole fitted lines count.
						measured = graphs.MeasureString( _textFromTextBuffer, font, layoutArea, sf, out charsFit,
															out linesFilled );

					    // A carriage return before the fit limit ends the piece there, and the
					    // rest goes to a new line.
					    int crPos = _textFromTextBuffer.IndexOf( '\r' );
                        if ((crPos != -1) && (crPos < charsFit))
					    {
					        charsFit = crPos;
						}

				        // If every character fits but the piece would run past the region width
				        // from the current x, nothing is placed and the piece moves to the next
				        // line.
				        decimal areaWidthIn1440 = (decimal) ( docWidth * graphs.DpiX );
				        if ( (decimal) ( ( lineLeft * graphs.DpiX ) + measured.Width ) > areaWidthIn1440 &&
				             _textFromTextBuffer.Length == charsFit )
				        {
				            charsFit = 0;
				        }
				        if ( crPos != charsFit )
				        {
				            string cutText = _textFromTextBuffer.Substring( 0, charsFit );
				            int lastIndex = cutText.LastIndexOf( " " );
				            if ( lastIndex != -1 )
				            {
				                if ( lastIndex > charsFit )
				                    charsFit = 0;
				                else if ( cutText.Length > charsFit )
				                    charsFit = 0;
				            }
				            else if ( lineLeft != 0 && charsFit < _textFromTextBuffer.Length )
				            {
				                // The fitted part contains no space, so taking it would split a
				                // word. When the line is not at x 0 and the text does not all fit,
				                // nothing is placed and the piece moves on.
				                charsFit = 0;
				            }
				        }
					}

					// Nothing fits, or x is past the region width. A line with content is
					// completed and the same text is tried again on a new line. An empty line
					// falls through instead, so a piece too long for any line is still placed
					// rather than looping forever.
					if ( charsFit == 0 || lineLeft >= docWidth )
					{
						if ( lineLeft != lineStart )
						{
							// complete prev line and start a new
							curLine.lineHeight = maxAscentOnLine + maxDescentOnLine + maxLeadingOnLine;

							CalcLineSpacing( pFormat.lineSpacing, maxAscentOnLine, ref curLine );

							if ( curLine.bParaStart )
							{
								float sp = pFormat.dyaBefore / TwipsPerInch;
								curLine.lineHeight += sp;
								curLine.baseLinePos += sp;
							}
							texty += curLine.lineHeight;
							curLine = null;
							// Single-line mode stops at the first completed line, which the tab
							// code relies on to measure the text after a tab.
							if ( !bMultiline )
							{
								bFinished = true;
								break;
							}
							// The next line's metrics start from the current font, not from zero.
							maxAscentOnLine = fontAscent;
							maxDescentOnLine = fontDescent;
							maxLeadingOnLine = fontLeading;
							// A leading carriage return is consumed here, and the next line
							// becomes a paragraph start that takes the first-line indent.
							if ( ( _textFromTextBuffer.Length == 1 ) && ( _textFromTextBuffer[0] == '\r' ) )
							{
								bFirstLine = true;
								_textFromTextBuffer = string.Empty;
							}
							else if ( _textFromTextBuffer[0] == '\r' )
							{
								bFirstLine = true;
								_textFromTextBuffer = _textFromTextBuffer.Substring( 1 );
							}
							continue;
						}
					}

					// Looks for a tab inside the fitted part. The text before it becomes one
					// piece, and the tab then moves x to a tab stop.
					bool bIsTabIncluded = false;
					int iPosition = 0;
					for ( ; iPosition < charsFit; iPosition++ )
					{
						if ( _textFromTextBuffer[iPosition] == '\t' )
						{
							bIsTabIncluded = true;
							break;
						}
					}
					// Tracks the widest line for the returned width, in device pixels, counting
					// only pieces without tabs.
					if ( !bIsTabIncluded && measured.Width > maxLineWidth )
					{
						maxLineWidth = lineLeft * graphs.DpiX + measured.Width;
					}

					if ( bIsTabIncluded )
					{
						float yOffsetFromBaseLineV;

						// code for tabs
						if ( iPosition != 0 )
						{
							// The text before the tab is measured again on its own, since charsFit
							// and the width so far were for the whole span.
							string pieceText = _textFromTextBuffer.Substring( 0, iPosition );
							measured = graphs.MeasureString( pieceText, font, layoutArea, sf, out charsFit,
																out linesFilled ); // re-measure

							// Line metrics are set as if the line ended here. Later pieces on the
							// same line set them again.
							curLine.lineHeight = maxAscentOnLine + maxDescentOnLine + maxLeadingOnLine;

							CalcLineSpacing( pFormat.lineSpacing, maxAscentOnLine, ref curLine );

							if ( curLine.bParaStart )
							{
								float sp = pFormat.dyaBefore / TwipsPerInch;
								curLine.lineHeight += sp;
								curLine.baseLinePos += sp;
							}

							curLine.justify = pFormat.jc;
							curLine.rightIndent = pFormat.dxaRight / TwipsPerInch;

							yOffsetFromBaseLineV = CalculateYOffset( fontAscent, fontDescent,
																	 chp.vPosition, ref maxAscentOnLine,
																	 ref maxDescentOnLine );
							bool prevBulletInfoEqualNull = ( bulletInfo == null );
							float pieceWidth2 = measured.Width / graphs.DpiX;

							if ( bGenStripes )
							{
								// A piece that is exactly the one-character bullet string is
								// emitted at its own width with a trailing tab, and x moves past
								// it. Any other piece first draws a pending bullet.
								if ( IsBullet( pieceText ) )
								{
									if ( bulletInfo == null )
									{
										bulletInfo = new BulletInfo
										{
											X = lineLeft,
											Supersubshift = supersubShift,
											Str = pieceText,
											CharFormat = chp,
											FontFamily = font.FontFamily,
										};
									}

									float widthCurLine = graphs.MeasureString( bulletInfo.Str, font, layoutArea, sf,
																			   out charsFit, out linesFilled ).Width /
														 graphs.DpiX;
									float yOfssetBullet = CalculateYOffset( fontAscent, fontDescent,
																			chp.vPosition,
																			ref maxAscentOnLine, ref maxDescentOnLine );

									curLine.AddPiece( bulletInfo.Str + "\t", bulletInfo.X, widthCurLine,
													  fontLineHeight, yOfssetBullet + bulletInfo.Supersubshift, font, textColor, backColor );

									bulletInfo = null;
									prevBulletInfoEqualNull = false;
									lineLeft += widthCurLine;
								}
								else
								{
									if ( ( bulletInfo != null ) )
									{
										var fontInfo = new FontInfo( textColor, backColor, font.Size, sf );

										ApplyBullet( graphs, curLine, layoutArea, bulletInfo, fontInfo, ref charsFit,
													 ref maxAscentOnLine, ref maxDescentOnLine );

										bulletInfo = null;
										prevBulletInfoEqualNull = true;
									}
									curLine.AddPiece( pieceText + "\t", lineLeft, pieceWidth2, fontLineHeight, yOffsetFromBaseLineV + supersubShift,
													  font, textColor, backColor );
								}
							}

							// Pieces before a tab add their measured width to the line content.
							curLine.contentWidth += measured.Width / graphs.DpiX;

							// x advances by the piece width unless the bullet branch has already
							// advanced it.
							if ( prevBulletInfoEqualNull )
								lineLeft += pieceWidth2;
						}
						else
						{
							curLine.justify = pFormat.jc;
							curLine.rightIndent = pFormat.dxaRight / TwipsPerInch;

							yOffsetFromBaseLineV = CalculateYOffset( fontAscent, fontDescent,
																	 chp.vPosition, ref maxAscentOnLine,
																	 ref maxDescentOnLine );
							// A tab at the very start of the text becomes an empty tab piece of
							// zero width.
							if ( bGenStripes )
							{
								curLine.AddPiece( "\t", lineLeft, 0, fontLineHeight, yOffsetFromBaseLineV + supersubShift, font, textColor, backColor );
							}
						}

						float tabStopPos;
						byte flags;
						// Finds the first tab stop past the current x. flags holds the stop type
						// in bits 0 to 2 and the leader in bits 3 to 5. Example: flags 0x12 gives
						// type 2 (right) and leader 2 (dashes).
						if ( pFormat.FindTabStop( lineLeft + origin.X, pFormat.dxaLeft, out tabStopPos, out flags ) )
						{
						    float lineLeftSaved = lineLeft;

						    var tabType = (byte) ( flags & 0x07 );
						    var tabLead = (byte) ( ( flags >> 3 ) & 0x07 );
						    // Types 0 and 4 move x straight to the stop.
						    if ( tabType == 0 || tabType == 4 )
						    {
						        lineLeft = tabStopPos;
						    }
						    else if ( tabType == 2 /*right*/ )
						    {
						        // Right tab: the text after the tab, up to the next tab or
						        // carriage return, is measured with a single-line, non-recording
						        // FormatRegion. x is then set so that this text ends at the stop.
						        // If the text is too wide, x stays where it is.
						        int i2 = textPos + iPosition + 1;
						        for ( ; i2 < endFormatPos; i2++ )
						        {
						            if ( _textBuffer.GetChar( i2 ) == '\t' || _textBuffer.GetChar( i2 ) == '\r' )
						                break;
						        }
						        float tabPos = tabStopPos - lineStart;
						        PointF fmtSafeOrigin = origin;
						        fmtSafeOrigin.X = lineLeft;
						        // The end index steps back by one when it sits on the tab or
						        // carriage return, so that character is not measured.
						        int i2Last = ( i2 <= endFormatPos && ( _textBuffer.GetChar( i2 ) == '\t' || _textBuffer.GetChar( i2 ) == '\r' ) ) ? i2 - 1 : i2;
						        SizeF szNextPiece = FormatRegion( fmtSafeOrigin, docWidth - pFormat.dxaRight / TwipsPerInch - lineLeft,
						                                   textPos + iPosition + 1, i2Last, false, false );
						        if ( szNextPiece.Width <= tabPos - lineLeft )
						        {
						            if ( tabLead != 0 ) // fill in a blank with leader chars
						            {
						                // Leader fill: the gap between x and the start of the
						                // right-aligned text is filled with as many copies of the
						                // filler as fit. Example: a 1 in gap at 96 DPI is 96 px,
						                // and a 6 px filler gives 16 copies. The leftover pixels,
						                // converted to inches, shift the leader right so it ends
						                // at the text.
						                float fillBlank = tabPos - szNextPiece.Width - lineLeft;
						                string filler;
						                // Leader 5 uses equal signs, 2 dashes and 3 underscores.
						                // Any other non-zero value uses dots.
						                switch ( tabLead )
						                {
						                    case 5: // equal sign
						                        filler = "= ";
						                        break;
						                    case 2:
						                        filler = "- ";
						                        break;
						                    case 3:
						                        filler = "_";
						                        break;
						                    default:
						                        filler = ". ";
						                        break;
						                }
						                int chX, charsFilledLines;
						                SizeF measuredLead = graphs.MeasureString( filler, font, layoutArea, sf,
						                                                         out chX, out charsFilledLines );
						                float indentInDevPixels = fillBlank * graphs.DpiX;
						                var count = (int) ( indentInDevPixels / measuredLead.Width );
						                if ( count > 0 )
						                {
						                    var tabLeadPI = string.Empty;
						                    for ( int k = 0; k < count; k++ )
						                        tabLeadPI += filler;

						                    measuredLead = graphs.MeasureString( tabLeadPI, font, layoutArea, sf,
						                                                         out chX, out charsFilledLines );

						                    float placeLeft = indentInDevPixels - measuredLead.Width;
						                    if ( placeLeft < 0 )
						                        placeLeft = 0;
						                    else
						                        placeLeft /= graphs.DpiX;

						                    // A pending bullet is drawn before the leader, so the
						                    // pieces stay in x order.
						                    if ( bulletInfo != null )
						                    {
						                        var fontInfo = new FontInfo( textColor, backColor, font.Size, sf );
						                        ApplyBullet( graphs, curLine, layoutArea, bulletInfo, fontInfo, ref charsFit, ref maxAscentOnLine,
						                                     ref maxDescentOnLine );
						                        bulletInfo = null;
						                    }

						                    curLine.AddPiece( tabLeadPI, lineLeft + placeLeft, measuredLead.Width,
						                                      fontLineHeight,
						                                      yOffsetFromBaseLineV + supersubShift, font,
						                                      textColor, backColor );
						                }
						            }
						            lineLeft = tabPos - szNextPiece.Width;
						        }
						    }
						    else if ( tabType == 1 ) // center
						    {
						        // Center tab: the following text is measured the same way, and x
						        // is set so that the middle of the text lands on the stop.
						        int i2 = textPos + iPosition + 1;
						        for ( ; i2 < endFormatPos; i2++ )
						        {
						            if ( _textBuffer.GetChar( i2 ) == '\t' || _textBuffer.GetChar( i2 ) == '\r' )
						                break;
						        }
						        float tabPos = tabStopPos - lineStart;
						        PointF fmtSafeOrigin = origin;
						        fmtSafeOrigin.X = lineLeft;
						        SizeF szNextPiece = FormatRegion( fmtSafeOrigin, docWidth - pFormat.dxaRight / TwipsPerInch - lineLeft,
						                                   textPos + iPosition + 1, i2, false, false );
						        if ( szNextPiece.Width / 2.0f <= tabPos - lineLeft )
						        {
						            lineLeft = tabPos - szNextPiece.Width / 2.0f;
						        }
						    }
						    else if ( tabType == 3 ) // decimal
						    {
						        // Decimal tab: the characters after the tab are scanned over
						        // digits for a '.'. If one is found, the text up to and including
						        // it is measured, so the point lines up with the stop. Otherwise
						        // the text up to the next tab or carriage return is aligned like a
						        // right tab.
						        int i2 = textPos + iPosition + 1;
						        int i3 = i2;
						        bool decimalPointFound = false;

						        for ( ; i3 < endFormatPos; i3++ )
						        {
						            char curChar = _textBuffer.GetChar( i3 );
						            if ( curChar == '.' )
						            {
						                decimalPointFound = true;
						                break;
						            }
						            if ( !char.IsNumber( curChar ) )
						                break;
						        }
						        if ( !decimalPointFound )
						        {
						            for ( ; i2 < endFormatPos; i2++ )
						            {
						                if ( _textBuffer.GetChar( i2 ) == '\t' || _textBuffer.GetChar( i2 ) == '\r' )
						                    break;
						            }
						        }
						        float tabPos = tabStopPos - lineStart;
						        PointF fmtSafeOrigin = origin;
						        fmtSafeOrigin.X = lineLeft;
						        SizeF szNextPiece = FormatRegion( fmtSafeOrigin, docWidth - pFormat.dxaRight / TwipsPerInch - lineLeft,
						                                   textPos + iPosition + 1, decimalPointFound ? i3 + 1 : i2, false,
						                                   false );
						        if ( szNextPiece.Width <= tabPos - lineLeft )
						        {
						            lineLeft = tabPos - szNextPiece.Width;
						        }
						    }

						    // A forward move from the tab counts toward contentWidth. A stop that
						    // would move x backward adds nothing.
						    float tabWidth = lineLeft - lineLeftSaved;

						    if ( tabWidth > 0 )
						        curLine.contentWidth += tabWidth;
						}
						else
						{
						    float lineLeftSaved = lineLeft;
						    // Without a tab stop, x goes to the next multiple of 0.5 in strictly
						    // after it. Example: 0.7 in gives (int)(1.2 / 0.5) = 2, so 1.0 in, and
						    // 1.0 in gives 1.5 in. The DPI factors cancel out.
						    lineLeft = DefaultTabWidthIn * graphs.DpiX * (int) ( ( lineLeft + DefaultTabWidthIn ) / DefaultTabWidthIn ) / graphs.DpiX;
						    float tabWidth = lineLeft - lineLeftSaved;
						    if ( tabWidth > 0 )
						    {
						        curLine.contentWidth += tabWidth;
						    }
						}

						// The text up to and including the tab is consumed, and the loop then
						// places what follows.
						_textFromTextBuffer = _textFromTextBuffer.Substring( iPosition + 1 );
						textPos += iPosition + 1;
					}
					else
					{
						// The whole remainder fits: line metrics are set, the piece or picture is
						// added and x advances. The line stays open for the next span, so the
						// inner loop ends here.
						if ( charsFit >= _textFromTextBuffer.Length )
						{
							// the whole piece fits in the line
							curLine.lineHeight = maxAscentOnLine + maxDescentOnLine + maxLeadingOnLine;

							CalcLineSpacing( pFormat.lineSpacing, maxAscentOnLine, ref curLine );

							if ( curLine.bParaStart )
							{
								float delta = pFormat.dyaBefore / TwipsPerInch;
								curLine.lineHeight += delta;
								curLine.baseLinePos += delta;
							}
							curLine.justify = pFormat.jc;
							curLine.rightIndent = pFormat.dxaRight / TwipsPerInch;

							float yOffsetFromBaseLineV = CalculateYOffset( fontAscent, fontDescent, chp.vPosition,
																		   ref maxAscentOnLine, ref maxDescentOnLine );
							float pieceWidth = measured.Width / graphs.DpiX;
							if ( bGenStripes )
							{
								// The cell and body branches add the same pieces. Cell lines also
								// reach _cellLines through the line-opening code above.
								if ( _genTableStripes ) // paint a string in table cells
								{
									float absoluteYOffsetFontBaseline = yOffsetFromBaseLineV + supersubShift;
									if ( !measuredImage )
									{
										if ( bulletInfo != null )
										{
											var fontInfo = new FontInfo( textColor, backColor, font.Size, sf );
											ApplyBullet( graphs, curLine, layoutArea, bulletInfo, fontInfo, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine );

											bulletInfo = null;
										}
										curLine.AddPiece( _textFromTextBuffer, lineLeft, pieceWidth, fontLineHeight,
														  absoluteYOffsetFontBaseline, font, textColor, backColor, hyperlink );
									}
									else
									{
										curLine.AddPicture( lineLeft, yImageShift, _pictureTable.GetPictureIndex( textPos ) );
									}
								}
								else
								{
									if ( !measuredImage )
									{
										if ( ( bulletInfo != null ) )
										{
											var fontInfo = new FontInfo( textColor, backColor, font.Size, sf );
											ApplyBullet( graphs, curLine, layoutArea, bulletInfo, fontInfo, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine );

											bulletInfo = null;
										}

										curLine.AddPiece( _textFromTextBuffer, lineLeft, pieceWidth, fontLineHeight,
														  yOffsetFromBaseLineV + supersubShift, font, textColor, backColor, hyperlink );
									}
									else
									{
										curLine.AddPicture( lineLeft, yImageShift, _pictureTable.GetPictureIndex( textPos ) );
									}
								}
							}
							lineLeft += pieceWidth;
							curLine.contentWidth += pieceWidth;
							break;
						}

						// Part of the text fits: contentWidth grows by the measured width before
						// the line is closed.
						curLine.contentWidth += measured.Width / graphs.DpiX;

						int charsToTake = charsFit;
						bool bKeepParaStart = false;
						// A carriage return when nothing fits is taken as one character.
						// bKeepParaStart is true when more text follows it, and the
						// paragraph-start flag is then not set from this character.
						if ( charsToTake == 0 && _textFromTextBuffer.Length > 0 && _textFromTextBuffer[0] == '\r' )
						{
							charsToTake = 1;
							bKeepParaStart = _textFromTextBuffer.Length != 1;
						}

						// Only reached with an empty line, because a line with content was closed
						// earlier. The whole remaining text is placed on it at its measured width,
						// and the line is closed.
						if ( charsToTake == 0 )
						{
							// nothing fits, complete the line with the whole piece
							curLine.lineHeight = maxAscentOnLine + maxDescentOnLine + maxLeadingOnLine;

							CalcLineSpacing( pFormat.lineSpacing, maxAscentOnLine, ref curLine );

							if ( curLine.bParaStart )
							{
								float delta = pFormat.dyaBefore / TwipsPerInch;
								curLine.lineHeight += delta;
								curLine.baseLinePos += delta;
							}
							curLine.justify = pFormat.jc;
							curLine.rightIndent = pFormat.dxaRight / TwipsPerInch;

							float yOffsetInline = CalculateYOffset( fontAscent, fontDescent, chp.vPosition,
																	ref maxAscentOnLine, ref maxDescentOnLine );
							if ( bGenStripes )
							{
								if ( _genTableStripes )
								{
									float absoluteYOffsetFontBaseline = yOffsetInline + supersubShift;
									if ( !measuredImage )
									{
										if ( bulletInfo != null )
										{
											var fontInfo = new FontInfo( textColor, backColor, font.Size, sf );
											ApplyBullet( graphs, curLine, layoutArea, bulletInfo, fontInfo, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine );

											bulletInfo = null;
										}
										curLine.AddPiece( _textFromTextBuffer, lineLeft, measured.Width / graphs.DpiX, fontLineHeight,
														  absoluteYOffsetFontBaseline, font, textColor, backColor, hyperlink );
									}
									else
									{
										curLine.AddPicture( lineLeft, yImageShift, _pictureTable.GetPictureIndex( textPos ) );
									}
								}
								else
								{
									if ( !measuredImage )
									{
										if ( bulletInfo != null )
										{
											var fontInfo = new FontInfo( textColor, backColor, font.Size, sf );
											ApplyBullet( graphs, curLine, layoutArea, bulletInfo, fontInfo, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine );

											bulletInfo = null;
										}
										curLine.AddPiece( _textFromTextBuffer, lineLeft, measured.Width / graphs.DpiX, fontLineHeight,
														  yOffsetInline + supersubShift, font, textColor, backColor, hyperlink );
									}
									else
									{
										curLine.AddPicture( lineLeft, yImageShift, _pictureTable.GetPictureIndex( textPos ) );
									}
								}
							}
							texty += curLine.lineHeight;
							curLine = null;
							if ( !bMultiline )
							{
								bFinished = true;
								break;
							}
							if ( ( _textFromTextBuffer.Length == 1 ) && ( _textFromTextBuffer[0] == '\r' ) )
								bFirstLine = true;
							maxAscentOnLine = fontAscent;
							maxDescentOnLine = fontDescent;
							maxLeadingOnLine = fontLeading;
							// The inner loop is left and the next span is read at the loop head,
							// so none of this text is placed again.
							break;
						}

						// a part of the piece fits in the line
						curLine.lineHeight = maxAscentOnLine + maxDescentOnLine + maxLeadingOnLine;

						CalcLineSpacing( pFormat.lineSpacing, maxAscentOnLine, ref curLine );

						if ( curLine.bParaStart )
						{
							float sp = pFormat.dyaBefore / TwipsPerInch;
							curLine.lineHeight += sp;
							curLine.baseLinePos += sp;
						}
						curLine.justify = pFormat.jc;
						curLine.rightIndent = pFormat.dxaRight / TwipsPerInch;

						float yOffsetFromBaseLine = CalculateYOffset( fontAscent, fontDescent, chp.vPosition,
																	  ref maxAscentOnLine, ref maxDescentOnLine );
						// The fitted characters become one piece. The line is then closed, unless
						// the piece is a picture followed by more text on the same line.
						if ( bGenStripes )
						{
							if ( _genTableStripes )
							{
								float absoluteYOffsetFontBaseline = yOffsetFromBaseLine + supersubShift;
								if ( !measuredImage )
								{
									if ( ( bulletInfo != null ) )
									{
										var fontInfo = new FontInfo( textColor, backColor, font.Size, sf );

										ApplyBullet( graphs, curLine, layoutArea, bulletInfo, fontInfo, ref charsFit,
													 ref maxAscentOnLine, ref maxDescentOnLine );

										bulletInfo = null;
									}
									curLine.AddPiece( _textFromTextBuffer.Substring( 0, charsToTake ), lineLeft,
													  measured.Width / graphs.DpiX, fontLineHeight,
													  absoluteYOffsetFontBaseline, font, textColor, backColor, hyperlink );
								}
								else
								{
									curLine.AddPicture( lineLeft, yImageShift,
														_pictureTable.GetPictureIndex( textPos ) );
								}
							}
							else
							{
								if ( !measuredImage )
								{
									if ( ( bulletInfo != null ) )
									{
										var fontInfo = new FontInfo( textColor, backColor, font.Size, sf );

										ApplyBullet( graphs, curLine, layoutArea, bulletInfo, fontInfo, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine );

										bulletInfo = null;
									}
									curLine.AddPiece( _textFromTextBuffer.Substring( 0, charsToTake ), lineLeft, measured.Width / graphs.DpiX, fontLineHeight,
													  yOffsetFromBaseLine + supersubShift, font, textColor, backColor, hyperlink );
								}
								else
								{
									curLine.AddPicture( lineLeft, yImageShift, _pictureTable.GetPictureIndex( textPos ) );
								}
							}
						}
						// A picture that is not followed by a carriage return leaves the line
						// open, and x moves past it.
						if ( measuredImage && textPos < _textBuffer.Length - 1 &&
							 _textBuffer.GetChar( textPos + 1 ) != '\r' )
						{
							float pieceWidth = measured.Width / graphs.DpiX;
							lineLeft += pieceWidth;
							curLine.contentWidth += pieceWidth;
						}
						else
						{
							texty += curLine.lineHeight;
							curLine = null;
							if ( !bMultiline )
							{
								bFinished = true;
								break;
							}
							maxAscentOnLine = fontAscent;
							maxDescentOnLine = fontDescent;
							maxLeadingOnLine = fontLeading;
						}
						// If the taken part ended with a line break, the next line starts a
						// paragraph. If the character after it is a line break, that character is
						// taken too, so the following line does not begin with it. Example:
						// "ab\rcd" with 2 fitting takes 3 characters.
						if ( charsToTake > 0 )
						{
							char curChar = _textFromTextBuffer[charsToTake - 1];
							if ( ( curChar == '\n' ) || ( curChar == '\r' ) )
							{
								if ( !bKeepParaStart )
									bFirstLine = true;
							}
							else if ( charsToTake < _textFromTextBuffer.Length - 1 )
							{
								curChar = _textFromTextBuffer[charsToTake];
								if ( curChar == '\n' || curChar == '\r' )
									charsToTake++;
							}
						}

						_textFromTextBuffer = _textFromTextBuffer.Substring( charsToTake );
						textPos += charsToTake;
						// A lone remaining carriage return is dropped, and the next line is marked
						// as a paragraph start.
						if ( ( _textFromTextBuffer.Length == 1 ) && ( _textFromTextBuffer[0] == '\r' ) )
						{
							bFirstLine = true;
							_textFromTextBuffer = string.Empty;
						}
					}
				}
				if ( bFinished )
					break;
			}

			// complete the last line
			if ( curLine != null )
			{
				// The still-open last line adds the height that the last placed piece set on it.
				texty += curLine.lineHeight;
			}
			ret.Height = texty;
			// Width goes from device pixels back to inches.
			ret.Width = maxLineWidth / graphs.DpiX;
			graphs.Dispose();
			bitmap.Dispose();
			return ret;
		}

		// returns piece width
		static float ApplyBullet( Graphics g, LineDesc curLine, SizeF layoutArea, BulletInfo bulletInfo, FontInfo fontInfo,
								 ref int charsFit, ref float maxAscentOnLine, ref float maxDescentOnLine )
		{
			// Builds a font of the bullet's family at the given size, raises the line's ascent and
			// descent to its metrics, measures the bullet text, and adds it as a piece at the
			// bullet's x with a trailing tab. charsFit receives the count from this measurement.
			// Returns the bullet width in inches. The new font is handed to the piece, which keeps
			// it for drawing.
			int lines = 0;
			var font = new Font( bulletInfo.FontFamily, fontInfo.FontSize );
			float lineSpacingInDoc = font.SizeInPoints / 72f;
			float lineSpacing = lineSpacingInDoc / bulletInfo.FontFamily.GetEmHeight( font.Style );

			float lineHeight = bulletInfo.FontFamily.GetLineSpacing( font.Style ) * lineSpacing;
			float ascent = bulletInfo.FontFamily.GetCellAscent( font.Style ) * lineSpacing;
			float descent = bulletInfo.FontFamily.GetCellDescent( font.Style ) * lineSpacing;
			float test = ascent;
			if ( maxAscentOnLine < test )
				maxAscentOnLine = test;

			if ( maxDescentOnLine < descent )
				maxDescentOnLine = descent;

			float fBulletWidth = g.MeasureString( bulletInfo.Str, font, layoutArea, fontInfo.StringFormat, out charsFit, out lines ).Width / g.DpiX;
			float yOfssetBullet = CalculateYOffset( test, descent, bulletInfo.CharFormat.vPosition, ref maxAscentOnLine, ref maxDescentOnLine );

			curLine.AddPiece( bulletInfo.Str + "\t", bulletInfo.X, fBulletWidth, lineHeight, yOfssetBullet + bulletInfo.Supersubshift,
							  font, fontInfo.TextColor, fontInfo.BackColor );
			return fBulletWidth;
		}

		/// <summary>
		/// True for a one-character string whose character code is 0xB7. FormatRegion emits such a
		/// piece as a bullet.
		/// </summary>
		static bool IsBullet( String str )
		{
			return ( str.Length == 1 ) && ( ( (int) ( str[0] ) ) == 0xB7 );
		}

		/// <summary>
		/// Returns how far a piece top sits above the baseline: the ascent, moved by vPosition /
		/// 72. A raised piece lifts the line's maximum ascent and a lowered one its maximum
		/// descent, so the line grows to hold it. Example: ascent 0.15 and vPosition 6 give 0.233,
		/// and a maximum ascent of 0.2 becomes 0.233.
		/// </summary>
		static float CalculateYOffset( float lineAscentTypo, float lineDescentTypo, int vPosition, ref float maxAscentOnLine,
									   ref float maxDescentOnLine )
		{
			float ret = lineAscentTypo;
			if ( vPosition != 0 ) // modify the offset from the base line
			{
				float offsetPoints = vPosition / 72.0f;
				if ( offsetPoints > 0 )
				{
					if ( ( lineAscentTypo + offsetPoints ) > maxAscentOnLine )
						maxAscentOnLine = lineAscentTypo + offsetPoints;
				}
				else // descender
				{
					if ( ( lineDescentTypo - offsetPoints ) > maxDescentOnLine )
						maxDescentOnLine = lineDescentTypo - offsetPoints;
				}
				ret += offsetPoints;
			}
			return ret;
		}

		/// <summary>
		/// Walks the table markup after the 0x01 at startFormatPos until the 0x06 end marker. 0x02
		/// moves to the next row, 0x05 resets the column, and 0x03 moves to the next column and
		/// formats that cell's text through FormatRegion at the cell's content width. Returns the
		/// position of the end marker, or the buffer length if none is found; callers check for
		/// 0x06 there.
		/// </summary>
		int FormatTableRegion(WPTable table, PointF origin, float docWidth, int startFormatPos, int endFormatPos,
							  bool bGenStripes, bool bMultiline)
		{
			// simply find all table cells
			int column = -1;
			int row = -1;
			int linesBefore = 0;
			startFormatPos += 1;
			// In a recording pass the current line count is saved, so the lines the cells append
			// to _lines can be removed at the end. The cells keep them through cell.Lines.
			if ( _genTableStripes )
				linesBefore = _lines.Count;
			char curChar = _textBuffer.GetChar( startFormatPos );
			while ( true )
			{
				// Other 0x01 characters inside the table are passed over.
				if ( curChar != 0x01 )
				{
					if ( curChar == 0x02 )
					{
						row++;
					}
					else if ( curChar == 0x05 )
					{
						column = -1;
					}
					else if ( curChar == 0x03 )
					{
						column++;
						WPTableCell cell = table.GetCellAt( row, column );
						// A cell marker with no matching cell is skipped.
						if ( cell == null )
						{
							startFormatPos++;
							curChar = _textBuffer.GetChar( startFormatPos );
							continue;
						}
						PointF cellOrigin = origin;
						cellOrigin.X = 0;
						// The width comes from the cell. A content width of zero falls back to the
						// cell's xWidth, converted from twips.
						docWidth = cell.GetContentlayoutWidth( docWidth, table.isDesignTime );
						if ( docWidth == 0 )
						{
							docWidth = WPTableCell.CalculateValue( null, cell.TableCellInfo.xWidth,
																   Table.UnitType.twip );
						}
						// _cellLines is cleared so that the cell's first line starts a new list.
						// The cell's alignment overrides paragraph jc only for this call.
						_cellLines = null;
						_cellAlignment = cell.TableCellInfo.jc;
						SizeF sz = FormatRegion( cellOrigin, docWidth, cell.CurrentPosition, cell.EndPosition - 1,
												 bGenStripes, bMultiline );
						_cellAlignment = 6;
						// In the measuring pass, the cell's formatted size and the row height set
						// the cell's minimum size.
						if ( !_genTableStripes )
							cell.SetMinSize( sz, ( (WPTableRow) table.Rows[row] ).TableRowInfo.m_height );
						// The lines collected for this cell. They are null in the measuring pass,
						// since no list is started then.
						cell.Lines = _cellLines;
					}
				}

				startFormatPos++;
				if ( startFormatPos >= _textBuffer.Length )
					return startFormatPos;
				curChar = _textBuffer.GetChar( startFormatPos );
				if ( curChar == 0x06 )
					break;
			}
			if ( _genTableStripes )
				_lines.RemoveRange( linesBefore, _lines.Count - linesBefore );
			return startFormatPos;
		}

		/// <summary>
		/// Maps a character format to a cached font. The face comes from the font table; the style
		/// is built from bold, italic, strike and any underline; the size comes from fontSizeH. Any
		/// exception during the lookup gives 10 pt Arial Regular instead.
		/// </summary>
		Font GetFontForCharFormat( CharFormat chp )
		{
			try
			{
				FontEntry fs =
					( _fontTable == null )
						? new FontEntry()
						: _fontTable[(int) chp.iFontIndex]; // font sizes may differ for diff character runs

				var fontStyle = FontStyle.Regular;

				if ( chp.bBold )
					fontStyle |= FontStyle.Bold;
				if ( chp.bItalic )
					fontStyle |= FontStyle.Italic;
				if ( chp.bStrike )
					fontStyle |= FontStyle.Strikeout;
				if ( chp.underlineStyle != 0 )
					fontStyle |= FontStyle.Underline;

				string faceName = fs.m_faceName;
				if ( faceName == "Helvetica" )
				{
					faceName = "Arial";
				}
				else if ( faceName == "Courier" )
				{
					faceName = "Courier New";
				}

				// fontSizeH is halved to get points, and zero or less gives 1 pt. Super/subscript
				// text is drawn at 65 percent. Example: 24 gives 12 pt, or 7.8 pt as superscript.
				float fontSizeH = chp.fontSizeH <= 0 ? 1 : ( chp.fontSizeH / 2.0f );
				if ( chp.supersubscript != 0 )
					fontSizeH *= .65f;
				return _fontCache.GetFont( faceName, fontSizeH, fontStyle, (byte) fs.charSet );
			}
			catch ( Exception )
			{
				return _fontCache.GetFont( "Arial", 10, FontStyle.Regular );
			}
		}


		// recalculates line height regarding to a line spacing parameters
		static void CalcLineSpacing( LineSpace lineSpacing, float maxAscentOnLine, ref LineDesc curline )
		{
			// Expects curline.lineHeight to be set already to ascent plus descent plus leading;
			// the baseline starts at the tallest ascent. A multiple scales the height by dyaLine /
			// 240 without moving the baseline, so 360 gives 1.5 lines. Zero keeps the height. A
			// negative value sets an exact height of -dyaLine twips and moves the baseline by the
			// difference. A positive value is a minimum: 480 twips is 0.333 in, so a 0.2 in line
			// grows and its baseline moves down 0.133 in.
			curline.baseLinePos = maxAscentOnLine;

			float lineHeight;
			if ( lineSpacing.fMultLinespace ) // if there is multiplier do fMultLinespace
			{
				// 240 units is one normal line
				lineHeight = ( lineSpacing.dyaLine / 240.0f );
				curline.lineHeight *= lineHeight;
			}
			else if ( lineSpacing.dyaLine == 0 ) // auto
			{
			}
			else if ( lineSpacing.dyaLine < 0 ) // strictly a lineHeight value
			{
				lineHeight = -lineSpacing.dyaLine / TwipsPerInch;
				if ( lineHeight > curline.lineHeight )
				{
					curline.baseLinePos += ( lineHeight - curline.lineHeight );
				}
				else
				{
					curline.baseLinePos += ( lineHeight - curline.lineHeight );
				}
				curline.lineHeight = lineHeight;
			}
			else // if lineHeight is greater than calculated in current line use it else do not change it
			{
				lineHeight = lineSpacing.dyaLine / TwipsPerInch;
				if ( lineHeight > curline.lineHeight )
				{
					float diff = ( lineHeight - curline.lineHeight );
					curline.lineHeight = lineHeight;
					curline.baseLinePos += diff;
				}
			}
		}

		/// <summary>
		/// Draws the formatted lines on a Graphics. outRect and line positions are in inches and
		/// are scaled by DpiX and DpiY to pixels; startOffset and endOffset are passed on to the
		/// table list. Drawing stops once a line top passes the rectangle bottom, or the running y
		/// passes endOffset below the top.
		/// </summary>
		public void Render(Graphics g, RectangleF outRect, float startOffset, float endOffset)
		{
			float startX = outRect.Left * g.DpiX;
			float startY = outRect.Top * g.DpiY;
			float width = outRect.Width * g.DpiX;
			float height = outRect.Height * g.DpiY;

			if ( _lines == null )
				return;

			bool bHintChanged = false;

			RectangleF outRectDev = new RectangleF(startX, startY, width, height);
			TextRenderingHint oldHint = g.TextRenderingHint;
			// Low-quality or system-default text hints are switched to ClearTypeGridFit for
			// drawing and restored at the end.
			switch ( oldHint )
			{
				case TextRenderingHint.SystemDefault:
				case TextRenderingHint.SingleBitPerPixel:
				case TextRenderingHint.SingleBitPerPixelGridFit:
					{
						bHintChanged = true;
						g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
						break;
					}
			}

			var text = new RectangleF { Y = outRect.Top };
			var stringFormat = new StringFormat( StringFormat.GenericTypographic ) {FormatFlags = 0};

			int linesAmount = _lines.Count;
			text.Y = outRectDev.Top + 0;
			for ( int i = 0; i < linesAmount; ++i )
			{
				LineDesc line = _lines[i];
				if ( text.Y > outRect.Bottom * g.DpiY )
					break;
				int tfeAmount = line.GetPieceCount();

				// A distributed line is not stretched when it is the last line of its paragraph,
				// meaning the next line starts a paragraph or there is no next line. Such lines
				// are drawn left-aligned.
				bool containsTabAsLastInPara = false;
				if ( line.justify == 3 /*Distribute*/ )
				{
					if ( i < linesAmount - 1 )
					{
						if ( _lines[i + 1].bParaStart )
							containsTabAsLastInPara = true;
					}
					else if ( i == linesAmount - 1 )
					{
						// the last line of a distributed paragraph is not stretched
						containsTabAsLastInPara = true;
					}
				}


				// Stretching needs at least two pieces and no pictures. Any other line is drawn
				// piece by piece below.
				if ( line.justify == 3 /*Distribute*/ && tfeAmount > 1 && !containsTabAsLastInPara && !line.ContainsImages )
				{
					RenderJustifiedLine( g, text, stringFormat, outRectDev, line );
				}
				else
				{
					float iStartTexty = 0;
					for ( int j = 0; j < tfeAmount; ++j )
					{
						LineDesc.TextPiece p = line.GetPiece( j );
						// The first piece's x in pixels. Centering and right shifting subtract it
						// along with contentWidth.
						if ( j == 0 )
							iStartTexty = p.X * g.DpiX;

						text.X = outRectDev.Left + p.X * g.DpiX;
						text.Width = ( outRectDev.Width - p.X * g.DpiX );
						text.Height = p.fontHeightInch * g.DpiY;
						if ( ( text.Y + text.Height ) > ( outRect.Bottom * g.DpiY ) )
							text.Height = ( outRect.Bottom * g.DpiY ) - text.Y;
						stringFormat.FormatFlags = 0;
						// justify 2 moves pieces right by the unused width. The last of several
						// pieces is drawn far-aligned with FitBlackBox.
						if ( line.justify == 2 /*Justify*/ )
						{
							float areaCorrection = ( outRect.Width - line.contentWidth) * g.DpiY - iStartTexty;
							if ( j == tfeAmount - 1 )
							{
								// last
								if ( tfeAmount == 1 )
								{
									stringFormat.Alignment = StringAlignment.Near;
								}
								else
								{
									stringFormat.Alignment = StringAlignment.Far;
									stringFormat.FormatFlags |= StringFormatFlags.FitBlackBox;
								}
								text.X += areaCorrection;
								text.Width -= areaCorrection;
							}
							else
							{
								stringFormat.Alignment = StringAlignment.Near;
								text.X += areaCorrection;
								text.Width -= areaCorrection;
								text.X -= line.rightIndent;
							}
						}

						// A table piece is drawn by the table list at the piece position,
						// converted back to inches.
						if ( p.tableIndex != -1 && p.pictureIndex == -1 )
						{
							// paint table located in a table cell
							var outRectNewXY = new PointF( (text.X / g.DpiX), (text.Y / g.DpiY) );
							_tableList.RenderToGraphics( g, p.tableIndex, outRectNewXY, startOffset, endOffset );
						}
						else if ( p.pictureIndex == -1 )
						{
							float origTextY = text.Y;

							// The piece top is baseLinePos below the line top, minus the piece's
							// offset above the baseline, so pieces of different sizes share one
							// baseline. Example: baseline 0.2 in and a piece ascent of 0.15 in at
							// 96 DPI put the text 4.8 px down.
							text.Y += ( line.baseLinePos - p.yOffset ) * g.DpiY;
							// Left and unknown alignments, and the last line of a distributed
							// paragraph, are drawn at the piece's point, with the background sized
							// to the measured text.
							if ( ( line.justify != 1 /*Center*/ && line.justify != 2 /*Justify*/ && line.justify != 3 /*Distribute*/ ) ||
								 ( line.justify == 3 && containsTabAsLastInPara ) )
							{
								stringFormat.Alignment = StringAlignment.Near;
								var textRec = new PointF( text.Left, text.Top );
								Brush textForeBrush = new SolidBrush( p.color );
								if ( p.backColor != Color.Empty )
								{
									Brush textBackBrush = new SolidBrush( p.backColor );
									SizeF sz = g.MeasureString( p.Text, p.font, textRec, stringFormat );
									g.FillRectangle(textBackBrush, textRec.X, origTextY, sz.Width, sz.Height);
									textBackBrush.Dispose();
								}
								g.DrawString( p.Text, p.font, textForeBrush, textRec, stringFormat );
								textForeBrush.Dispose();
							}
							else if ( line.justify == 2 ) // justify
							{
								string pieceText = p.Text.TrimEnd();
								if ( pieceText.Length != 0 )
								{
									if ( line.righttoleft != 0 )
										stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
									Brush textForeBrush = new SolidBrush( p.color );
									if ( p.backColor != Color.Empty )
									{
										Brush textBackBrush = new SolidBrush( p.backColor );
										g.FillRectangle( textBackBrush, text.Left, origTextY, p.width,
														 line.lineHeight );
										textBackBrush.Dispose();
									}
									g.DrawString( pieceText, p.font, textForeBrush, text, stringFormat );
									textForeBrush.Dispose();
								}
							}
							else if ( line.justify == 1 ) // center
							{
								// Centered pieces are shifted by half the line's unused width. The
								// format is replaced with a fresh near-aligned one, which later
								// pieces of the line also use.
								stringFormat.Alignment = StringAlignment.Center;
								string pieceText = p.Text.TrimEnd();
								if ( pieceText.Length != 0 )
								{
									stringFormat = new StringFormat( StringFormat.GenericTypographic );
									stringFormat.Alignment = StringAlignment.Near;
									stringFormat.FormatFlags = 0;

									if ( line.righttoleft != 0 )
										stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

									float correction = ( outRectDev.Width - line.contentWidth * g.DpiX - iStartTexty ) / 2.0f;
									text.Width -= correction;
									text.X += correction;


									Brush textForeBrush = new SolidBrush( p.color );
									if ( p.backColor != Color.Empty )
									{
										Brush textBackBrush = new SolidBrush( p.backColor );
										g.FillRectangle( textBackBrush, text.Left, origTextY, p.width,
														 line.lineHeight );
										textBackBrush.Dispose();
									}
									g.DrawString( pieceText, p.font, textForeBrush, text, stringFormat );
									textForeBrush.Dispose();
								}
							}
							else if ( line.justify == 3 /*Distribute*/ ) // stretches words
							{
								// Reached for a distributed line that did not go to
								// RenderJustifiedLine, such as a single piece or a line with
								// pictures. Trailing spaces are trimmed only on the last piece.
								string pieceText = p.Text;
								if ( j == tfeAmount - 1 )
									pieceText = pieceText.TrimEnd();

								stringFormat = new StringFormat( StringFormat.GenericTypographic );
								stringFormat.Alignment = StringAlignment.Near;
								stringFormat.FormatFlags = 0;

								Brush textForeBrush = new SolidBrush( p.color );
								var range = new[] {new CharacterRange( 0, pieceText.Length )};
								stringFormat.SetMeasurableCharacterRanges( range );
								if ( pieceText.Length != 0 )
								{
									RectangleF rct = g.MeasureCharacterRanges( pieceText, p.font, text, stringFormat )[
										0].GetBounds( g );

									if ( rct.Width > outRectDev.Width )
									{
										// the piece is too long, so it is squeezed
										float widthCoef = ( rct.Width - outRectDev.Width ) / outRectDev.Width;
										Matrix matr = g.Transform.Clone();
										g.ScaleTransform( 1 + widthCoef, 1 );
										g.DrawString( pieceText, p.font, textForeBrush, text, stringFormat );
										g.Transform = matr;
									}
									else //typical case
									{
										// calc spaces:
										int numberOfSpaces = 0;
										// Each run of whitespace counts as one gap, and the width
										// left over after measuring the segments is shared equally
										// between the gaps. Example: 600 px of area and 480 px of
										// segments in 4 gaps give 30 px per gap.
										for ( int i2 = 0; i2 < pieceText.Length; ++i2 )
										{
											if ( Char.IsWhiteSpace( pieceText[i2] ) )
											{
												++numberOfSpaces;
												while ( i2 != pieceText.Length - 1 &&
														Char.IsWhiteSpace( pieceText[i2 + 1] ) )
													// to catch whiteSpace sequences
													++i2;
											}
										}

										if ( numberOfSpaces == 0 )
										{
											// A last piece without gaps, on a line of several
											// pieces, is drawn far-aligned so it ends at the right
											// edge.
											if ( tfeAmount > 1 && j == tfeAmount - 1 )
											{
												// right justify output manually
												StringFormat stringFormatRight;
												stringFormatRight = (StringFormat) ( stringFormat.Clone() );
												stringFormatRight.Alignment = StringAlignment.Far;
												g.DrawString( pieceText, p.font, textForeBrush, text,
															  stringFormatRight );
												stringFormat = stringFormatRight;
											}
											else
											{
												g.DrawString( pieceText, p.font, textForeBrush, text, stringFormat );
											}
										}
										else
										{
											// charactersIndexes holds the index of the first
											// whitespace of each gap. Segments run from one gap
											// start to the next, so every segment after the first
											// begins with its whitespace.
											var charactersIndexes = new int[numberOfSpaces];
											int tt = 0;
											for ( int i2 = 0; i2 < pieceText.Length; ++i2 )
											{
												if ( Char.IsWhiteSpace( pieceText[i2] ) )
												{
													charactersIndexes[tt++] = i2;
													while ( i2 != pieceText.Length - 1 &&
															Char.IsWhiteSpace( pieceText[i2 + 1] ) )
														// to catch whiteSpace sequences
														++i2;
												}
											}
											// output
											int prevSpacePos = 0;
											float outputAreaWidth = text.Left;
											var oldFlags = stringFormat.FormatFlags;
											stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
											float fAreaWidth;
											if (tfeAmount == 1)
												fAreaWidth = outRectDev.Width;
										    else
										    {
										        fAreaWidth = p.width*g.DpiX;
										        text.Width = fAreaWidth;
										    }
											// The first pass subtracts each segment's measured
											// width from the area. The pass after the last segment
											// draws the segments, adding addArea after each one.
											for ( int count = 0; count < numberOfSpaces; ++count )
											{
												String textPiece = pieceText.Substring( prevSpacePos,
																						charactersIndexes[count] -
																						prevSpacePos );
											    if( textPiece.Length != 0 )
											    {
											        range[0] = new CharacterRange( 0, textPiece.Length );
											        stringFormat.SetMeasurableCharacterRanges( range );
											        RectangleF pieceInnerRct =
											            g.MeasureCharacterRanges( textPiece, p.font, text, stringFormat )[0].GetBounds(
											                g );
											        fAreaWidth -= pieceInnerRct.Width;
											    }
											    prevSpacePos = charactersIndexes[count];
											}

											// process last piece of a line
											String textPieceLine = pieceText.Substring( prevSpacePos );
											if ( textPieceLine.Length != 0 ) 
											{
											    range[0] = new CharacterRange( 0, textPieceLine.Length );
											    stringFormat.SetMeasurableCharacterRanges( range );
											    RectangleF lastPieceRct =
											        g.MeasureCharacterRanges( textPieceLine, p.font, text, stringFormat )[0].GetBounds(
											            g );
											    fAreaWidth -= lastPieceRct.Width;

											    float addArea = (fAreaWidth) / numberOfSpaces;
												prevSpacePos = 0;
												for ( int count = 0; count < numberOfSpaces; ++count )
												{
													String textPiece = pieceText.Substring( prevSpacePos,
																							charactersIndexes[count] -
																							prevSpacePos );
													if ( textPiece.Length != 0 )
													{
														range[0] = new CharacterRange( 0, textPiece.Length );
														stringFormat.SetMeasurableCharacterRanges( range );
														RectangleF pieceInnerRct =
															g.MeasureCharacterRanges( textPiece, p.font, text,
																					  stringFormat )[0].GetBounds( g );
														g.DrawString( textPiece, p.font, textForeBrush,
																	  new PointF( outputAreaWidth, text.Top ),
																	  stringFormat );
														outputAreaWidth += pieceInnerRct.Width + addArea;
													}
													prevSpacePos = charactersIndexes[count];
												}

												stringFormat.FormatFlags = oldFlags;
												// The last segment is drawn flush with the right
												// edge of the area, or of the whole output when the
												// line has one piece.
												if (tfeAmount == 1)
													g.DrawString(textPieceLine, p.font, textForeBrush, new PointF(outRectDev.Right - lastPieceRct.Width, text.Top), stringFormat);
												else
													g.DrawString(textPieceLine, p.font, textForeBrush, new PointF(text.Right - lastPieceRct.Width, text.Top), stringFormat);
											}
										}
									}
								}
								textForeBrush.Dispose();
							} //line.justify == 3 /*Distribute*/
							text.Y = origTextY;
						}
						else // picture
						{
							// Pictures are placed by the picture table against the line baseline,
							// using the piece's offset converted to inches.
							float yOffset = _pictureTable.CalculateImageYOffset( p.pictureIndex,
																				 ( text.Y / g.DpiY ) + p.yOffset,
																				 line.baseLinePos );
							_pictureTable.Render( g, p.pictureIndex, text.X, yOffset * g.DpiY );
						}
					}
				}
				// The next line starts one line height lower. Table lines carry the whole table
				// height.
				text.Y += line.lineHeight * g.DpiY;
				if ( ( text.Y - outRectDev.Top ) >= endOffset * g.DpiY )
					break;
			}
			if ( bHintChanged )
				g.TextRenderingHint = oldHint;
		} //end

		/// <summary>
		/// Provides a measuring Graphics from a 1×1 bitmap, disposed after drawing, and draws the
		/// lines on the canvas.
		/// </summary>
		public void RenderToPage( DrawCanvas page, System.Drawing.PointF pageOffset, float docWidth, float startPos,
								  float endPos )
		{
			using ( var bmp = new Bitmap( 1, 1 ) )
			{
				using ( var graphics = Graphics.FromImage( bmp ) )
				{
					RenderToPage( graphics, page, pageOffset, docWidth, startPos, endPos );
				}
			}
		}

		/// <summary>
		/// Draws the lines between document positions startPos and endPos, in inches, on the
		/// canvas, with startPos mapped to pageOffset.Y. Example: startPos 10 and pageOffset.Y 0.5
		/// put the line at document y 10 at 0.5 on the page. Lines that end above the page top are
		/// skipped, and the loop stops at the first line whose top passes endPos.
		/// </summary>
		void RenderToPage( Graphics graphics, DrawCanvas page, System.Drawing.PointF pageOffset, float docWidth, float startPos,
						   float endPos )
		{
			if ( _lines == null )
				return;
			float outerX = pageOffset.X;
			float outerY = pageOffset.Y;
			float outerWidth = docWidth;
			float outerHeight = endPos - startPos;

			var outRectDev = new RectangleF( outerX, outerY, outerWidth, outerHeight );
			var text = RectangleF.Empty;
			text.Y = pageOffset.Y - startPos;

			int linesAmount = _lines.Count;
			for ( int i = 0; i < linesAmount; ++i )
			{
				LineDesc line = _lines[i];
				// skip lines above the page
				if ( ( text.Y + line.lineHeight ) < pageOffset.Y )
				{
					text.Y += line.lineHeight;
					continue;
				}

				// FloatRoundError lets a line that starts exactly at endPos through this test.
				if ( ( text.Y - pageOffset.Y + startPos + FloatRoundError ) > endPos )
					break;

				// Piece boxes are clipped at the page bottom, which is pageOffset.Y plus the span
				// being drawn.
				float bottomBoundary = ( pageOffset.Y + ( endPos - startPos ) );

				int tfeAmount = line.GetPieceCount();

				bool containsTabAsLastInPara = false;
				if ( line.justify == 3 /*Distribute*/ )
				{
					if ( i < linesAmount - 1 )
					{
						if ( _lines[i + 1].bParaStart )
							containsTabAsLastInPara = true;
					}
					else if ( i == linesAmount - 1 )
					{
						// the last line of a distributed paragraph is not stretched
						containsTabAsLastInPara = true;
					}
				}


				// Distributed lines that are not a paragraph's last and have no pictures are
				// stretched word by word. Unlike in Render, a single-piece line goes this way too.
				if ( line.justify == 3 /*Distribute*/ && !containsTabAsLastInPara && graphics != null &&
					 !line.ContainsImages )
				{
					RenderJustifiedLineToPage( text, line, graphics, outRectDev, page );
					text.Y += line.lineHeight;
					continue;
				}

				float iStartTexty = 0;
				for ( int j = 0; j < tfeAmount; ++j )
				{
					LineDesc.TextPiece p = line.GetPiece( j );
					if ( j == 0 )
						iStartTexty = p.X;

					text.X = outRectDev.Left + p.X;
					text.Width = p.width;
					text.Height = p.fontHeightInch;
					if ( ( text.Y + text.Height ) > bottomBoundary )
						text.Height = bottomBoundary - text.Y;
					if ( line.justify == 2 /*Justify*/ )
					{
						// justify 2 shifts pieces right by the unused width, never to the left,
						// then back by the right indent.
						float fixOverlapX = outRectDev.Width - line.contentWidth - iStartTexty;
						if ( fixOverlapX <= 0 )
							fixOverlapX = 0;

						text.X += fixOverlapX;
						text.X -= line.rightIndent;
					}

					if ( p.tableIndex != -1 && p.pictureIndex == -1 )
					{
						// paint table located in a table cell
						var outRectNewXY = new PointF( text.X, text.Y );
						_tableList.RenderToPage( page, p.tableIndex, pageOffset, outRectNewXY, docWidth, startPos, endPos );
					}
					else if ( p.pictureIndex == -1 )
					{
						// Moves down to the piece's top from the baseline; the shift is undone
						// after the piece so the next piece starts from the line top.
						text.Y += line.baseLinePos - p.yOffset;
						// Trailing spaces are trimmed, except on stretched distributed lines, and
						// an empty result draws nothing. The canvas itself still receives the
						// untrimmed p.Text.
						string pieceText = string.IsNullOrEmpty( p.Text ) ? string.Empty : p.Text.TrimEnd();
						if ( line.justify == 3 /*Distribute*/ && !containsTabAsLastInPara )
							pieceText = p.Text;

						if ( pieceText.Length != 0 )
						{
						    RectangleF pieceOutRect;
                            bool skipPiece = false;
						    // jc 2 maps to right alignment, and jc 1 to centered with the piece
						    // moved by half the unused width. jc 3 maps to justified, using the
						    // rest of the region width when the line has a single piece.
						    if ( ( line.justify != 1 /*Center*/ && line.justify != 2 /*Justify*/ && line.justify != 3 /*Distribute*/ ) ||
						         ( line.justify == 3 && containsTabAsLastInPara ) )
						    {
						        page.TextAlignment = TextAlignment.Left;

						        pieceOutRect = new RectangleF(text.Left, text.Top, text.Width + 0.1f, text.Height);
						    }
						    else
						    {
						        switch ( line.justify )
						        {
						            case 2: // right
						                page.TextAlignment = TextAlignment.Right;
						                pieceOutRect = new RectangleF( text.Left, text.Top, text.Width, text.Height );
						                break;
						            case 1: // center
						                float correction = ( outRectDev.Width - ( line.contentWidth ) - iStartTexty ) / 2.0f;
						                page.TextAlignment = TextAlignment.Center;
						                pieceOutRect = new RectangleF( text.Left + correction, text.Top, text.Width,
						                                               text.Height );
						                break;
						            case 3: // distribute
						                page.TextAlignment = TextAlignment.Justify;
						                pieceOutRect = tfeAmount == 1
						                                    ? new RectangleF( text.Left, text.Top, docWidth - p.X, text.Height )
						                                    : new RectangleF( text.Left, text.Top, text.Width, text.Height );
						                break;

						            default:
						                pieceOutRect = RectangleF.Empty;
                                        skipPiece = true;
						                break;
						        }
						    }
                            if ( !skipPiece )
                            {
						        // Canvas colors are changed only when they differ. Centered pieces
						        // fill their shifted box; all others fill the unshifted piece box.
						        if ( p.backColor != Color.Empty )
						        {
						            if ( page.BackColor != p.backColor )
						                page.BackColor = p.backColor;

						            if ( line.justify == 1 /*Center*/ )
						            {
						                page.FillRect( pieceOutRect.Left, pieceOutRect.Top, pieceOutRect.Width,
						                               pieceOutRect.Height );
						            }
						            else
						            {
						                page.FillRect( text.Left, text.Top, text.Width, text.Height );
						            }
						        }

						        if ( page.ForeColor != p.color )
						            page.ForeColor = p.color;
						        page.Font = p.font;
						        page.RightToLeft = ( line.righttoleft != 0 );
						        // A piece with a hyperlink passes the link to the canvas along
						        // with its text.
						        if( !string.IsNullOrEmpty( p.hyperlink ) )
						            page.DrawText( new[] { p.Text }, pieceOutRect.Left, pieceOutRect.Top, pieceOutRect.Width, pieceOutRect.Height, p.hyperlink );
						        else 
						            page.DrawText( new[] { p.Text }, pieceOutRect.Left, pieceOutRect.Top, pieceOutRect.Width, pieceOutRect.Height );
                            }
						}
						text.Y -= line.baseLinePos - p.yOffset;
					}
					else
					{
						// image
						float correction = 0;
						// Pictures on centered lines are shifted by half the unused width. The
						// picture table places them against the baseline.
						if ( line.justify == 1 /*Center*/ )
						{
							correction = ( outRectDev.Width - ( line.contentWidth ) ) / 2.0f;
						}
						float yOffset = _pictureTable.CalculateImageYOffset( p.pictureIndex, text.Y + p.yOffset,
																			 line.baseLinePos );
						_pictureTable.RenderToPage( page, p.pictureIndex, text.Left + correction, yOffset );
					}
				}
				text.Y += line.lineHeight;
			}
		}

		/// <summary>
		/// Stretches a distributed line by spreading the free width evenly over its whitespace.
		/// Widths are in pixels, with piece positions scaled by the graphics DPI. Underlined text is
		/// drawn without its underline and gets one continuous line per piece.
		/// </summary>
		static void RenderJustifiedLine( Graphics g, RectangleF textRect, StringFormat stringFormat,
										 RectangleF outRectDev, LineDesc lineDesc )
		{
			// Piece positions in inches times DpiX give pixels here. The first pass computes the
			// free width: the area after the start x, minus the width of every word. It also sums
			// the whitespace count, with the line's outer spaces trimmed. The second pass draws
			// word by word, and each whitespace character adds free / count, so spaces carry no
			// width of their own. Example: a 600 px area with 480 px of words and 4 spaces gives
			// 30 px per space.
			float tabAccountedWidth = g.DpiX;
			int textPiecesCount = lineDesc.GetPieceCount();
			if ( textPiecesCount == 0 )
				return;

			int whiteSpacesCountTotal = 0;
			SizeF szBullet = SizeF.Empty;
			StringFormatFlags savedFlags = stringFormat.FormatFlags;
			stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

			LineDesc.TextPiece bullet = lineDesc.GetPiece( 0 );
			float areaCorrection = bullet.X * tabAccountedWidth;
			// A first piece of two characters ending in a tab, followed by more pieces, is a
			// bullet as added by ApplyBullet. It is left out of the stretching, and the stretched
			// text starts at the second piece's x.
			bool specialBulletsCase = ( textPiecesCount > 1 ) && ( bullet.Text.Length == 2 ) &&
									  ( bullet.Text.Substring( 1 ) == "\t" );
			if ( specialBulletsCase )
			{
				areaCorrection =
					lineDesc.GetPiece( 1 ).X * tabAccountedWidth;
			}

			// calc the width that is left for white spaces
			float resultWidthForStrictEOL = outRectDev.Width - areaCorrection;
			int beginningContentPieceIndex = FindFirstContentIndex( lineDesc.TextPieces, specialBulletsCase );
			int endingContentPieceIndex = FindLastContentIndex( lineDesc.TextPieces, specialBulletsCase );

			for ( int i = 0; i < textPiecesCount; i++ )
			{
				if ( ( 0 == i && specialBulletsCase ) )
				    continue;

                LineDesc.TextPiece curPiece = lineDesc.GetPiece(i);
                szBullet.Width = curPiece.width*tabAccountedWidth;
                szBullet.Height = (float) Math.Ceiling(curPiece.font.GetHeight(g));

                string pieceText = GetPieceText(curPiece.Text, i, beginningContentPieceIndex, endingContentPieceIndex);
                whiteSpacesCountTotal += GetWhiteSpaceCount(pieceText);

                string textToMeasure = curPiece.Text.Trim();
                if (string.IsNullOrEmpty(textToMeasure))
                {
                    // A whitespace-only last piece marks the piece before it as the last piece.
                    if ((i == textPiecesCount - 1) && (i - 1) >= 0)
                    {
                        lineDesc.GetPiece(i - 1).IsLastPiece = true;
                    }
                    continue;
                }
                // Words come from splitting on single spaces. The empty entries that runs of
                // spaces produce are skipped.
                var words = textToMeasure.Split(' ');
                int wordsCount = words.Length;
                textRect.Width = szBullet.Width;
                textRect.Height = curPiece.font.Height;
                for (int j = 0; j < wordsCount; j++)
                {
                    var word = words[j];
                    if (string.IsNullOrEmpty(word))
                        continue;
                    var range = new[] {new CharacterRange( 0, word.Length )};
                    stringFormat.SetMeasurableCharacterRanges( range );
                    RectangleF rct = g.MeasureCharacterRanges( word, curPiece.font, textRect, stringFormat )[0].GetBounds( g );
                    resultWidthForStrictEOL -= rct.Width;
                }
            }

			float extraPixelsPerWhiteSpace;
			extraPixelsPerWhiteSpace = ( 0 == whiteSpacesCountTotal ) ? 0f : (resultWidthForStrictEOL / whiteSpacesCountTotal);

			// draw
			float textHorizontalCoordinate = outRectDev.X + bullet.X * tabAccountedWidth;

			for ( int i = 0; i < textPiecesCount; i++ )
			{
				LineDesc.TextPiece curPiece = lineDesc.GetPiece( i );
				// In the bullet case, the stretched text starts at the second piece's own x, not
				// right after the bullet.
				if ( ( i == 1 ) && ( specialBulletsCase ) )
					textHorizontalCoordinate = outRectDev.X + curPiece.X * tabAccountedWidth;

				szBullet.Width = curPiece.width * tabAccountedWidth;
				szBullet.Height = curPiece.font.Height;

				string pieceText = GetPieceText( curPiece.Text, i, beginningContentPieceIndex, endingContentPieceIndex );
				if ( pieceText.Length == 0 )
					continue;

				textRect.Width = szBullet.Width;
				textRect.Height = curPiece.font.Height;

				float beginningTextHorizontalCoordinate = textHorizontalCoordinate;
				bool isUnderlined = curPiece.font.Underline;

				// is used in underlining logic
				float tmpOffset = textRect.Y;
				// correct text offset  
				textRect.Y += ( lineDesc.baseLinePos - curPiece.yOffset ) * g.DpiY;

				// underline is drawn separately for the whole piece
				Font fontCalc;
				// Underlined pieces are drawn with an underline-free copy of the font, and one
				// line is drawn afterwards from the first word's start to the last word's end, so
				// the underline also crosses the stretched gaps.
				if ( isUnderlined )
				{
					var fStyle = FontStyle.Regular;
					if ( curPiece.font.Bold )
						fStyle |= FontStyle.Bold;
					if ( curPiece.font.Italic )
						fStyle |= FontStyle.Italic;
					if ( curPiece.font.Strikeout )
						fStyle |= FontStyle.Strikeout;
					fontCalc = new Font( curPiece.font, fStyle );
				}
				else
				{
					fontCalc = new Font( curPiece.font, curPiece.font.Style );
				}

				List<string> textWords = SplitWordsAndSingleWhiteSpace( pieceText );
				for ( int j = 0; j < textWords.Count; j++ )
				{
					// draw word by word
					string word = textWords[j];
					// Each whitespace element advances x only by the share of the free width.
					if ( word.Trim().Length == 0 )
					{
						textHorizontalCoordinate += extraPixelsPerWhiteSpace;
						continue;
					}

					var range = new[] {new CharacterRange( 0, word.Length )};
					stringFormat.SetMeasurableCharacterRanges( range );
					RectangleF rct =
						g.MeasureCharacterRanges( word, curPiece.font, textRect, stringFormat )[0].GetBounds( g );

					Brush textForeBrush = new SolidBrush( curPiece.color );
					g.DrawString( word, fontCalc, textForeBrush, new PointF( textHorizontalCoordinate, textRect.Y ),
								  stringFormat );

					textHorizontalCoordinate += rct.Width;
					textForeBrush.Dispose();
				}
				float endCoordinate = textHorizontalCoordinate;

				if ( isUnderlined )
				{
					int emHeight = curPiece.font.FontFamily.GetEmHeight( curPiece.font.Style );
					double fm = (double) curPiece.font.SizeInPoints / emHeight;
					var descent = (float) ( curPiece.font.FontFamily.GetCellDescent( curPiece.font.Style ) * fm );
					float fontHeight = curPiece.font.GetHeight( g );

					// The underline sits one font height below the text top, raised by half the
					// descent. The pen width is 8 percent of the size in points.
					float yPos = textRect.Y + fontHeight - descent / 2f;

					var underlinePen = new Pen( curPiece.color );
					underlinePen.Width = curPiece.font.SizeInPoints * 0.08f;
					Point p1 = Point.Truncate( new PointF( beginningTextHorizontalCoordinate, yPos ) );
					Point p2 = Point.Truncate( new PointF( endCoordinate, yPos ) );
					g.DrawLine( underlinePen, p1, p2 );
					underlinePen.Dispose();
				}
				textRect.Y = tmpOffset;
				fontCalc.Dispose();
			}
			// restore original formatting option flags
			stringFormat.FormatFlags = savedFlags;
		}

		/// <summary>
		/// Counts white space characters.
		/// </summary>
		internal static int GetWhiteSpaceCount( string text )
		{
			if ( text == null )
			{
				return 0;
			}

			// Every whitespace character counts, so two spaces in a row count twice. This matches
			// SplitWordsAndSingleWhiteSpace, which yields one element per whitespace character.
			return text.Count( char.IsWhiteSpace );
		}

		/// <summary>
		/// Separates text to words and single white space symbols.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		internal static List<string> SplitWordsAndSingleWhiteSpace( string text )
		{
			// Example: "a  b" gives "a", " ", " ", "b". Tabs and other whitespace also become
			// their own one-character elements.
			var result = new List<string>();
			var builder = new StringBuilder();
			foreach ( char c in text )
			{
				if ( char.IsWhiteSpace( c ) )
				{
					// End of the word.
					if ( builder.Length > 0 )
					{
						result.Add( builder.ToString() );
						builder.Length = 0; // Clear for a new word.
					}
					result.Add( c.ToString( CultureInfo.InvariantCulture ) ); // Add white space to words.
				}
				else
				{
					builder.Append( c );
				}
			}
			// End of string.
			if ( builder.Length > 0 )
			{
				result.Add( builder.ToString() );
			}
			return result;
		}
		

		/// <summary>
		/// Removes spaces at the beginning of the first content piece and at the end of the last one.
		/// </summary>
		/// <param name="originPieceText"></param>
		/// <param name="index"></param>
		/// <param name="startIndex"></param>
		/// <param name="endIndex"></param>
		/// <returns></returns>
		internal static string GetPieceText( string originPieceText, int index, int startIndex, int endIndex )
		{
			// Example: with content in pieces 1 to 3, piece 3 loses its trailing spaces, and
			// pieces 0 and 1 lose their leading ones. When no piece has content both indexes are
			// -1, so every piece has its trailing spaces removed.
			string text = originPieceText;
			if ( index <= startIndex )
			{
				text = text.TrimStart();
			}
			if ( index >= endIndex )
			{
				text = text.TrimEnd();
			}
			return text;
		}

		/// <summary>
		/// Finds the first piece that has non-space content.
		/// </summary>
		/// <param name="textPieces"></param>
		/// <param name="specialBulletsCase"></param>
		/// <returns></returns>
		internal static int FindFirstContentIndex( IList<LineDesc.TextPiece> textPieces,
												   bool specialBulletsCase )
		{
			for ( int index = 0; index < textPieces.Count; index++ )
			{
				if ( HasContent( textPieces[index].Text, specialBulletsCase, index ) )
				{
					return index;
				}
			}
			// not found any
			return -1;
		}

		static bool HasContent( string text, bool specialBulletsCase, int pieceTextIndex )
		{
			// In the bullet case piece 0 is the bullet and never counts as content, so trimming
			// starts at the first text piece.
			if ( ( 0 == pieceTextIndex ) && ( specialBulletsCase ) )
			{
				return false;
			}
			return text.Trim().Length != 0;
		}

		/// <summary>
		/// Finds the last piece that has non-space content.
		/// </summary>
		/// <param name="textPieces"></param>
		/// <param name="specialBulletsCase"></param>
		/// <returns></returns>
		internal static int FindLastContentIndex( IList<LineDesc.TextPiece> textPieces, bool specialBulletsCase )
		{
			for ( int index = textPieces.Count - 1; index >= 0; index-- )
			{
				if ( HasContent( textPieces[index].Text, specialBulletsCase, index ) )
				{
					return index;
				}
			}
			// not found any
			return -1;
		}

		internal static void RenderJustifiedLineToPage( RectangleF textRect, LineDesc lineDesc, Graphics graphics, RectangleF outRect, DrawCanvas page )
		{
			// Same two-pass stretching as RenderJustifiedLine, but for a canvas measured in
			// inches. Positions are scaled by a fixed 96 to pixels for the arithmetic, words are
			// measured with the supplied Graphics, and every horizontal value is divided by 96
			// again before it goes to the canvas. Vertical positions stay in inches, and the free
			// width starts from the output width times 96.
			const int tabAccountedWidth = 96;
			int textPiecesCount = lineDesc.GetPieceCount();
			if ( textPiecesCount == 0 )
				return;

			int whiteSpacesCountTotal = 0;
			SizeF szBullet = SizeF.Empty;
			var measuringFormat = new StringFormat( StringFormat.GenericTypographic );
			measuringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

			LineDesc.TextPiece bullet = lineDesc.GetPiece( 0 );
			float areaCorrection = bullet.X * tabAccountedWidth;
			bool specialBulletsCase = ( textPiecesCount > 1 ) && ( bullet.Text.Length == 2 ) &&
									  ( bullet.Text.Substring( 1 ) == "\t" );
			if ( specialBulletsCase )
			{
				areaCorrection =
					lineDesc.GetPiece( 1 ).X * tabAccountedWidth;
			}

			// calc the width that is left for white spaces
			float resultWidthForStrictEOL = outRect.Width * 96 - areaCorrection;

			int beginningContentPieceIndex = FindFirstContentIndex( lineDesc.TextPieces, specialBulletsCase );
			int endingContentPieceIndex = FindLastContentIndex( lineDesc.TextPieces, specialBulletsCase );

			// CALC
			for ( int i = 0; i < textPiecesCount; i++ )
			{
				if ( ( 0 == i && specialBulletsCase ) )
					continue;

				LineDesc.TextPiece curPiece = lineDesc.GetPiece( i );
				szBullet.Width = curPiece.width * tabAccountedWidth;
				szBullet.Height = ( curPiece.font.GetHeight( graphics ) ) + 1;

				string pieceText = GetPieceText( curPiece.Text, i, beginningContentPieceIndex, endingContentPieceIndex );
				whiteSpacesCountTotal += GetWhiteSpaceCount( pieceText );

				string textToMeasure = curPiece.Text.Trim();
				if ( string.IsNullOrEmpty( textToMeasure ) )
				{
					if ( ( i == textPiecesCount - 1 ) && ( i - 1 ) >= 0 )
					{
						lineDesc.GetPiece( i - 1 ).IsLastPiece = true;
					}
					continue;
				}
				var words = textToMeasure.Split( ' ' );
				int wordsCount = words.Length;
				textRect.Width = szBullet.Width;
				textRect.Height = curPiece.font.GetHeight( graphics ) + 1;
				for ( int j = 0; j < wordsCount; j++ )
				{
					string word = words[j];
					if ( string.IsNullOrEmpty( word ) )
						continue;
					SizeF width = graphics.MeasureString( word, curPiece.font, textRect.Size, measuringFormat );

					resultWidthForStrictEOL -= width.Width;
				}
			}

			// End Calc
			float extraPixelsPerWhiteSpace = (0 == whiteSpacesCountTotal)
												 ? 0f
												 : (resultWidthForStrictEOL / whiteSpacesCountTotal);

			// draw
			float textHorizontalCoordinate = ( outRect.X + bullet.X ) * 96;

			for ( int i = 0; i < textPiecesCount; i++ )
			{
				LineDesc.TextPiece curPiece = lineDesc.GetPiece( i );
				if ( ( i == 1 ) && ( specialBulletsCase ) )
					textHorizontalCoordinate = ( outRect.X + curPiece.X ) * 96;

				szBullet.Width = curPiece.width * tabAccountedWidth;
				szBullet.Height = ( curPiece.font.GetHeight( graphics ) ) + 1;

				string pieceText = GetPieceText( curPiece.Text, i, beginningContentPieceIndex, endingContentPieceIndex );
				if ( pieceText.Length == 0 )
					continue;

				textRect.Width = szBullet.Width;
				textRect.Height = curPiece.font.GetHeight( graphics ) + 1;

				float beginningTextHorizontalCoordinate = textHorizontalCoordinate;
				bool isUnderlined = curPiece.font.Underline;

				// is used in underlining logic
				float tmpOffset = textRect.Y;
				// correct text offset  
				textRect.Y += lineDesc.baseLinePos - curPiece.yOffset;

				if ( page.ForeColor != curPiece.color )
					page.ForeColor = curPiece.color;

				bool fillBackground = false;
				if ( curPiece.backColor != Color.Empty )
				{
					if ( page.BackColor != curPiece.backColor )
						page.BackColor = curPiece.backColor;
					fillBackground = true;
				}

				page.TextAlignment = TextAlignment.Justify;

				// underline is drawn separately for the whole piece
				FontStyle fStyle;
				Font fNew;
				if ( isUnderlined )
				{
					fStyle = FontStyle.Regular;
					if ( curPiece.font.Bold )
						fStyle |= FontStyle.Bold;
					if ( curPiece.font.Italic )
						fStyle |= FontStyle.Italic;
					if ( curPiece.font.Strikeout )
						fStyle |= FontStyle.Strikeout;
					fNew = new Font( curPiece.font, fStyle );
				}
				else
				{
					fNew = new Font( curPiece.font, curPiece.font.Style );
				}
				page.Font = (Font) fNew.Clone();

				float backFillCoordinate = textHorizontalCoordinate;
				List<string> textWords = SplitWordsAndSingleWhiteSpace( pieceText );
				// Index of the last word in this piece. The last word of the last piece, or of a
				// piece marked IsLastPiece, is drawn in a box as wide as the piece, and its
				// background covers only the word.
				int lastNoneSpaceElemIndex = textWords.FindLastIndex( ( word ) => word.Trim().Length != 0 );
				for ( int j = 0; j < textWords.Count; j++ )
				{
					string word = textWords[j];
					if ( word.Trim().Length == 0 )
					{
						textHorizontalCoordinate += extraPixelsPerWhiteSpace;
						continue;
					}

					SizeF szWord = graphics.MeasureString( word, curPiece.font, textRect.Size, measuringFormat );
					float wordWidth = szWord.Width;
					bool isLastWordInLine = ( lastNoneSpaceElemIndex == j );
					if ( isLastWordInLine && ( i == textPiecesCount - 1 || curPiece.IsLastPiece ) )
					{
						// the last word of the line
						RectangleF a = RectangleF.Empty;
						a.X = textHorizontalCoordinate;
						a.Y = textRect.Y;
						a.Height = curPiece.font.GetHeight( graphics ) + 1;
						if ( fillBackground )
						{
							page.FillRect( backFillCoordinate / 96.0f, textRect.Top, wordWidth / 96.0f, textRect.Height / 96.0f );
							backFillCoordinate += wordWidth;
						}
						page.DrawText( new[] {word}, a.X / 96.0f, a.Top, textRect.Width / 96.0f, a.Height / 96.0f );
					}
					else
					{
						// Other words get a background that also covers the gap after them, so the
						// fill runs unbroken across the stretched spaces.
						if ( fillBackground )
						{
							float widthN = wordWidth;
							if ( !isLastWordInLine )
							{
								widthN += extraPixelsPerWhiteSpace;
							}
							page.FillRect( backFillCoordinate / 96.0f, textRect.Top, widthN / 96.0f, textRect.Height / 96.0f );
							backFillCoordinate += widthN;
						}
						page.DrawText( new[] {word}, textHorizontalCoordinate / 96.0f, textRect.Top, ( textRect.Width + 2 ) / 96.0f, textRect.Height / 96.0f );
					}

					textHorizontalCoordinate += wordWidth;
				}
				float endCoordinate = textHorizontalCoordinate;

				if ( isUnderlined )
				{
					int emHeight = curPiece.font.FontFamily.GetEmHeight( curPiece.font.Style );
					double fm = (double) curPiece.font.SizeInPoints / emHeight;
					var descent = (float) ( curPiece.font.FontFamily.GetCellDescent( curPiece.font.Style ) * fm );
					float currentConvertedFontHeightWratio = curPiece.font.GetHeight( graphics );

					// The underline y is computed in pixels, a full descent above one font height
					// below the text top, then converted to inches. The pen width is truncated to
					// a whole number.
					float YPos = textRect.Y * 96.0f + currentConvertedFontHeightWratio - descent;

					page.PenWidth = (short) ( curPiece.font.SizeInPoints * 0.08f );

					var p1 = new PointF( beginningTextHorizontalCoordinate / 96.0f, YPos / 96.0f );
					var p2 = new PointF( endCoordinate / 96.0f, YPos / 96.0f );
					page.DrawLine( p1.X, p1.Y, p2.X, p2.Y );
				}
				textRect.Y = tmpOffset;
				fNew.Dispose();
			}
		}

		#region ICloneable Members

		/// <summary>
		/// Copies the document parts through their own Clone methods, and the color and hyperlink
		/// lists into new lists. The line list is new, but it holds the same LineDesc objects, so a
		/// change to a line through one copy shows in the other.
		/// </summary>
		public object Clone()
		{
			var copy = new WPFormatter( _fontTable );
			if ( _styleSheet != null )
				copy._styleSheet = (WpStyleSheet) _styleSheet.Clone();
			if ( _paraList != null )
				copy._paraList = (WPParaList) _paraList.Clone();
			if ( _colorTable != null )
				copy._colorTable = new List<int>( _colorTable );
			if ( _textBuffer != null )
				copy._textBuffer = (WpTextBuffer) _textBuffer.Clone();
			if ( _textRuns != null )
				copy._textRuns = (WPTextRunList) _textRuns.Clone();
			if ( _pictureTable != null )
				copy._pictureTable = (RichText.PictureTable) _pictureTable.Clone();
			if ( _tableList != null )
				copy._tableList = (WPTableList) _tableList.Clone();

			if ( _lines != null )
				copy._lines = new List<LineDesc>( _lines );

			if ( _hyperlinks != null )
				copy._hyperlinks = new List<string>( _hyperlinks );

			copy._documentHeight = _documentHeight;

			return copy;
		}

		#endregion

		/// <summary>
		/// The formatted lines, or null before formatting.
		/// </summary>
		internal List<LineDesc> Lines
		{
			get { return _lines; }
		}

		[System.Diagnostics.Conditional( "DEBUG" )]
		internal void DebugLines(LineDesc lineDesc)
		{
			int tfeAmount = lineDesc.GetPieceCount();
			for ( int j = 0; j < tfeAmount; ++j )
			{
				lineDesc.GetPiece( j );
			}
		}

		[System.Diagnostics.Conditional( "DEBUG" )]
		internal void DebugString(string message)
		{
		}

		static string NormalizeLineFeeds( string inputString )
		{
			// Fast return if string is null or empty
			if ( string.IsNullOrEmpty( inputString ) || inputString.IndexOfAny( new[] {'\n', '\r'} ) < 0 )
				return inputString;
			// Example: "a\r\nb\nc" becomes "a\rb\rc". CRLF is replaced first, so it becomes one
			// '\r' and not two.
			return inputString.Replace( "\r\n", "\r" ).Replace( "\n", "\r" );
		}
	}
}
