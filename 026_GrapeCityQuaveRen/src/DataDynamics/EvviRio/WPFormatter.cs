namespace DataDynamics.EvviRio
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Collections;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using GrapeCity.QuaveRen.Document.Section;
    using CharRange = System.Drawing.CharacterRange;
    using System.Text;
    using System.Globalization;

    /// <summary>
    /// Holds the formatting state for one document: the document parts given to the full
    /// constructor, the line list built by layout, and a per-instance font cache. Format or
    /// FormatRegion with line generation must run before Render, RenderToPage or
    /// FindLinePositionLessEqual have any lines to use; while _lines is null these return early,
    /// and the position lookup returns 0.
    /// </summary>
    internal sealed class WPFormatter : ICloneable
	{
        /// <summary>
        /// Stores Font objects per formatter, so repeated chunks with the same face, size and style
        /// reuse one GDI+ font instead of creating a new one for each measurement. The cached fonts
        /// are handed to TextPiece entries, which keep referring to them, and nothing here disposes
        /// them.
        /// </summary>
        private class FontCache
        {
            private readonly Hashtable _hash = new Hashtable();

            /// <summary>
            /// Looks the font up by a string key and creates it on a miss. If the Font constructor
            /// throws for the requested face, a font of a fixed fallback face with the same size
            /// and style is created and stored under the original key, so the failing face is not
            /// tried again.
            /// </summary>
            public Font GetFont(string faceName, float size, FontStyle fontStyle)
            {
                // The key is the three values joined as text: face "F", size 12 and Bold give
                // "F12Bold". The size is formatted with the current culture.
                var key = faceName + size + fontStyle;

                if (_hash.Contains(key))
                    return (Font) _hash[key];

                try
                {
                    var font = new Font(faceName, size, fontStyle);
                    _hash[key] = font;
                    return font;
                }
                catch (Exception)
                {
                    var font = new Font("Arial", size, fontStyle);
                    _hash[key] = font;
                    return font;
                }
            }

            /// <summary>
            /// Works like the overload above, with the key built the same way, but creates the font
            /// in points with the given GDI character set. The fallback path leaves out the
            /// character set and uses the fixed face.
            /// </summary>
            public Font GetFont(string faceName, float size, FontStyle fontStyle, byte gdiCharSet)
            {
                var key = faceName + size + fontStyle;

                if (_hash.Contains(key))
                    return (Font) _hash[key];

                try
                {
                    var font = new Font(faceName, size, fontStyle, GraphicsUnit.Point, gdiCharSet);
                    _hash[key] = font;
                    return font;
                }
                catch (Exception)
                {
                    var font = new Font("Arial", size, fontStyle);
                    _hash[key] = font;
                    return font;
                }
            }
        }

        /// <summary>
        /// Holds one laid-out line: its vertical metrics in inches, the alignment and direction
        /// copied from its paragraph, and an ordered list of pieces (text, pictures or a whole
        /// table), each placed by X. FormatRegion fills the line while it is the current line, and
        /// the render methods read it back and step down by lineHeight.
        /// </summary>
        internal sealed class LineDesc
        {
            private readonly List<TextPiece> _pieces = new List<TextPiece>();
            /// <summary>
            /// Gives the distance in inches from the top of the line to the text baseline.
            /// CalcLineSpacing sets it to the largest ascent on the line and then shifts it for
            /// extra line spacing or for space before a paragraph. The renderers place each piece
            /// at the line top + baseLinePos - yOffset.
            /// </summary>
            public float baseLinePos;
            public bool bParaStart;
            /// <summary>
            /// Keeps a running width in inches of what the line holds: piece widths, bullet
            /// indentation and tab advances. For right and centre alignment, both render paths
            /// subtract this value from the available width to find the free space.
            /// </summary>
            public float contentWidth;
            public bool isTableLine;
            /// <summary>
            /// Holds the paragraph alignment code. The renderers treat 1 as centred, 2 as right
            /// aligned, 3 as justified and any other value as left aligned.
            /// </summary>
            public byte justify;
            public float lineHeight;
            public float rightIndent;
            public byte righttoleft;

            /// <summary>
            /// Appends a text piece at horizontal position x, in inches. FormatRegion passes the
            /// font's line spacing as fontHeight, and the renderers use it as the height of the
            /// drawing rectangle. offsetFromBaseLine becomes the piece's distance from its top to
            /// the baseline.
            /// </summary>
            public void AddPiece(string text, float x, float width, float fontHeight, float offsetFromBaseLine, Font font, Color textColor, Color backColor, string hyperlink)
            {
                var textPiece = new TextPiece
                {
                    color = textColor, 
                    backColor = backColor, 
                    yOffset = offsetFromBaseLine, 
                    X = x, 
                    width = width, 
                    Text = text, 
                    font = font, 
                    fontHeightInch = fontHeight,
                    hyperlink = hyperlink
                };
                _pieces.Add(textPiece);
            }

            public void AddPiece(string text, float x, float width, float fontHeight, float offsetFromBaseLine, Font font, Color textColor, Color backColor)
            {
                AddPiece(text, x, width, fontHeight, offsetFromBaseLine, font, textColor, backColor, null);
            }

            /// <summary>
            /// Appends a picture piece, which has no text or font; pictureIndex selects the
            /// picture-table entry that the renderers draw. FormatRegion passes as
            /// offsetFromBaseLine the height by which the picture stands above the line's ascent.
            /// </summary>
            public void AddPicture(float x, float offsetFromBaseLine, int pictureIndex)
            {
                var textPiece = new TextPiece {pictureIndex = pictureIndex, X = x, yOffset = offsetFromBaseLine};
                _pieces.Add(textPiece);
            }

            /// <summary>
            /// Marks the whole line as a table line and records the table by its character
            /// position. FindLinePositionLessEqual uses isTableLine to step into the table rows.
            /// pictureIndex is set to -1 so that the renderers' test (table index set and no
            /// picture) sends the piece to the table list.
            /// </summary>
            public void AddTable(float x, int tableIndex)
            {
                isTableLine = true;
                var textPiece = new TextPiece {pictureIndex = -1, tableIndex = tableIndex, X = x};
                _pieces.Add(textPiece);
            }

            public int GetPieceCount()
            {
                return _pieces.Count;
            }

            public TextPiece GetPiece(int index)
            {
                return _pieces[index];
            }

            /// <summary>
            /// Returns a read-only view over the live piece list. The justification helpers use it
            /// to find the first and last pieces that have visible text.
            /// </summary>
            public IList<TextPiece> TextPieces
            {
                get { return _pieces.AsReadOnly(); }
            }

            /// <summary>
            /// Builds a one-line summary of the piece count, the height and the baseline.
            /// </summary>
            private string DebugLine()
            {
                return string.Format("pieceCount:{0};lineHeight:{1};baseLinePos:{2};", 
                    _pieces.Count, 
                    lineHeight, 
                    baseLinePos);
                 
            }

            internal void DebugInfo()
            {
            }

            #region Nested type: TextPiece

            /// <summary>
            /// Holds one positioned fragment of a line. pictureIndex and tableIndex use -1 to mean
            /// "none": a piece with a table index and no picture is drawn as a table, a piece with
            /// neither is drawn as text, and a piece with a picture index is drawn as a picture.
            /// </summary>
            internal sealed class TextPiece
            {
                public Color backColor;
                public Color color;
                public Font font;
                /// <summary>
                /// Height in inches of the rectangle the text is drawn in; FormatRegion stores the
                /// font's line spacing here.
                /// </summary>
                public float fontHeightInch;
                public string Text;
                public int pictureIndex = -1;
                public int tableIndex = -1;
                public WpTextRun textRun;
                public float width;
                public float X;
                /// <summary>
                /// For text, the distance in inches from the piece's top to its baseline: the font
                /// ascent plus any vertical shift. For pictures, the extra height above the line's
                /// ascent. Renderers subtract it from the line's baseLinePos to find where the
                /// piece's top goes.
                /// </summary>
                public float yOffset;
                public string hyperlink;
                /// <summary>
                /// Set by the justification routines when the next piece, the line's last one,
                /// holds only whitespace. The page variant then stretches this piece's last word to
                /// the right edge.
                /// </summary>
                public bool IsLastPiece;

                /// <summary>
                /// Builds a summary of position, font and colours. When no font is attached, as for
                /// picture and table pieces, the font fields are reported as an empty name and -1.
                /// </summary>
                private string DebugPiece()
                {
                    var fontName = "";
                    var fontsize = -1.0f;
                    var fontstyle = -1; 

                    if (font != null)
                    {
                        fontName = font.Name;
                        fontsize = font.Size;
                        fontstyle = (int) font.Style;
                    }

                    return string.Format("pieceX:{0};yOffset:{1};fontName:{2};fontSize:{3};fontStyle:{4};foreColor:{5};backColor:{6}",
                        X,
                        yOffset, 
                        fontName, 
                        fontsize, 
                        fontstyle,
                        color.Name, 
                        backColor.Name);
                        
                }

                internal void DebugInfo()
                {
                }
            }

            #endregion

            /// <summary>
            /// True when any piece is a picture. Both render paths then skip word spreading and
            /// draw the line piece by piece, because the spreading routines measure and draw only
            /// text pieces.
            /// </summary>
            internal bool ContainsImages
            {

                get
                {
                    foreach (var piece in _pieces)
                    {
                        if (piece != null && piece.pictureIndex != -1)
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Holds bullet text waiting to be drawn, together with its format. FormatRegion creates
        /// one for a lone bullet character before a tab; the next place that emits text passes it
        /// to ApplyBullet and then clears it, so each bullet is drawn once.
        /// </summary>
        private class BulletInfo
        {
            public CharFormat CharFormat;

            public FontFamily FontFamily;
            
            public string Str;
            
            public float Supersubshift;
            
            public float Width;
            
            public float X;
        }

        /// <summary>
        /// Bundles the colours, size and string format for ApplyBullet, which builds its own font
        /// from the bullet's family and this size.
        /// </summary>
        private struct FontInfo
        {
            public readonly Color BackColor;
            public readonly float FontSize;
            public readonly StringFormat StringFormat;
            public readonly Color TextColor;

            public FontInfo(Color textColor, Color backColor, float fontSize, StringFormat stringFormat)
            {
                TextColor = textColor;
                BackColor = backColor;
                FontSize = fontSize;
                StringFormat = stringFormat;
            }
        }

        /// <summary>
        /// Width of the default tab grid in inches. It applies when the paragraph has no tab stop
        /// to the right of the current position.
        /// </summary>
        private const float DefaultTabWidthIn = 0.5f;
        /// <summary>
        /// Tolerance that RenderToPage adds when it compares an accumulated line top with endPos. A
        /// line whose top lies within this distance of the end is left out rather than drawn as a
        /// sliver.
        /// </summary>
        private const float FloatRoundError = 0.00001f; // 1e-5
        /// <summary>
        /// These multipliers are applied to the current font's line spacing to shift superscript
        /// text up or subscript text down; see the supersubshift step in FormatRegion.
        /// </summary>
        private const float Subscriptshiftscaler = 0.1381836f;
        private const float SuperscriptShiftScaler = 0.47705078f;
        private const float TwipsPerInch = 1440.0f;
        private readonly FontCache _fontCache = new FontCache();
        private float _documentHeight;
        /// <summary>
        /// Alignment override for text inside a table cell; 6 means no override. FormatTableRegion
        /// sets it to the cell's alignment for the FormatRegion call on that cell and puts 6 back
        /// afterwards. FormatRegion applies it only while _genTableStripes is set.
        /// </summary>
        private byte _cellAlignment = 6;
        
        /// <summary>
        /// True while the second table pass builds lines for the cells. During that pass each new
        /// line is also collected in _cellLines, and FormatTableRegion later removes from _lines
        /// the lines the cells added.
        /// </summary>
        private bool _genTableStripes;
        /// <summary>
        /// Lines of the cell being formatted. FormatTableRegion resets it to null for each cell and
        /// then assigns it to the cell's Lines.
        /// </summary>
        private ArrayList _cellLines;
        private IList<int> _colorTable;
        private readonly IList<FontEntry> _fontTable;
        /// <summary>
        /// Lines of the whole document. A top-level FormatRegion call with line generation rebuilds
        /// the list, and Render, RenderToPage and FindLinePositionLessEqual read it.
        /// </summary>
        private List<LineDesc> _lines;
        private WPParaList _paraList;
        private RichText.PictureTable _pictureTable;
        private WpStyleSheet _styleSheet;
        private WPTableList _tableList;
        private WpTextBuffer _textBuffer;
        private WPTextRunList _textRuns;
        private IList<string> _hyperlinks;

        /// <summary>
        /// Creates a formatter that holds only a font table. Clone uses it and then fills in copies
        /// of the other parts.
        /// </summary>
        public WPFormatter(IList<FontEntry> fontTable)
        {
            _fontTable = fontTable;
        }

        /// <summary>
        /// Stores the document parts as given, without copying them; the DOP argument is not
        /// stored. Formatting reads every part through these references.
        /// </summary>
        public WPFormatter(DOP documentProp,
                           WpStyleSheet styleSheet,
                           IList<FontEntry> fontTable,
                           WPParaList papList,
                           WPTextRunList textRuns,
                           WpTextBuffer text,
                           RichText.PictureTable pictTable,
                           IList<int> colors,
                           WPTableList tableList,
                           IList<string> hyperlinks)
        {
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
        /// Drops the references to the document parts. The line list, the font table and the
        /// hyperlinks are kept.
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
        /// Maps a colour-table index to a Color. An index at or past the end of the table gives
        /// black.
        /// </summary>
        private Color GetColorByIndex(int index)
        {
            if (index >= _colorTable.Count)
                return Color.Black;
            var c = _colorTable[index];
            // The colour 0x010101 is mapped to opaque black. The colour table's integers are passed
            // to Color.FromArgb unchanged, so alpha comes from the high byte.
            if (c == 0x010101)
                c = unchecked((int)0xFF000000);
            return Color.FromArgb(c);
        }

        /// <summary>
        /// Lays out the whole buffer, from position 0 to the last character, at the given width
        /// with line generation on, and stores the resulting height. With bMultiline false, layout
        /// stops after the first line.
        /// </summary>
        public void Format(float docWidth, bool bMultiline)
        {
            var orig = PointF.Empty;
            DocumentHeight = FormatRegion(orig, docWidth, 0, (int)_textBuffer.Length-1, true, bMultiline).Height;
        }

        /// <summary>
        /// Finds where a break near vertical position pos (inches from the document top) should
        /// fall, so that no line is cut. It adds up line heights and returns the top of the line
        /// that contains pos: with heights 0.2, 0.2 and 0.3 and pos 0.45, it returns 0.4. Table
        /// lines are walked row by row and, inside a row, line by line, and this walk changes the
        /// split flags on the rows.
        /// </summary>
        public float FindLinePositionLessEqual(float pos)
        {
            if (_lines == null)
                return 0;
            var lineCount = _lines.Count;
            var y = 0.0f;
            for (var i = 0; i < lineCount; i++)
            {
                var line = _lines[i];
                // For a plain line, if pos falls inside it, the line's top is the answer;
                // otherwise the walk steps past it.
                if (!line.isTableLine)
                {
                    if (pos < y + line.lineHeight)
                    {
                        return y;
                    }
                    
                    y += line.lineHeight;

                }
                else
                {
                    // A table line that ends at or above pos is passed in one step. Otherwise the
                    // table is looked up by the character position stored in the line's first
                    // piece.
                    if (pos >= y + line.lineHeight)
                    {
                        y += line.lineHeight;
                    }
                    else
                    {
                        var tbl = _tableList.GetTableAtPos(line.GetPiece(0).tableIndex);
                        if (tbl == null)
                        {
                            y += line.lineHeight;
                        }
                        else
                        {
                            var rowHeight = 0.0f;
                            // Walks the visible rows. A row that starts above the current y and
                            // ends below pos is entered and scanned using the line heights of its
                            // fullest cell. Any other row counts as one block whose height adds
                            // its bottom spacing, padding and border.
                            for (var r = 0; r < tbl.Rows.Count; r++)
                            {
                                var row = (WPTableRow)tbl.Rows[r];
                                if (row.Visible)
                                {
                                    var lr = false;
                                    int cc;
                                    var layoutRow = tbl.GetLayoutRow(r, out cc);
                                    if (layoutRow.Bounds.Y < y && pos < layoutRow.Bounds.Bottom)
                                    {
                                        var oldY = y;

                                        var cell = WPTable.GetCellWithMaxLines(row);
                                        
                                        if (cell == null)
                                            break;

                                        // Before the cell lines are walked, y moves past the row's
                                        // top border, spacing and padding, the cell's bottom
                                        // border and the table's bottom spacing. The per-line sums
                                        // then start where the cell text starts.
                                        var extra = 0.0f;
                                        extra += cell.Attributes.BorderBottomThickness;
                                        extra += tbl.CellSpacingBottom;
                                        extra += row.CellSpacing.Top.Value;
                                        extra += row.CellPadding.Top.Value;
                                        extra += row.BorderWidth.Top;

                                        y += extra;

                                        var cellLineCount = cell.Lines.Count;
                                        for (var l = 0; l < cellLineCount; l++)
                                        {
                                            var ln = ((LineDesc)cell.Lines[l]).lineHeight;
                                            if (pos < y + ln)
                                            {
                                                lr = true;
                                                break;
                                            }
                                            y += ln;
                                        }
                                        // pos falls on a cell line that is still inside the row.
                                        // The first time, the row is marked as split, the rows
                                        // after it are reset, and the line top is returned. On the
                                        // next call for that row the position before the row's top
                                        // extras (oldY) is returned once, and later calls return
                                        // the line top.
                                        if (lr)
                                        {
                                            if (!row.hasSplit)
                                            {
                                                if (y < layoutRow.Bounds.Bottom)
                                                {
                                                    row.hasSplit = true;
                                                    row.isFirstSplitDone = true;
                                                    tbl.ResetComingRows(r);
                                                    return y;
                                                }
                                            }
                                            if (row.hasSplit && y < layoutRow.Bounds.Bottom)
                                            {
                                                if (row.isFirstSplitDone)
                                                {
                                                    row.isFirstSplitDone = false;
                                                    return oldY;
                                                }
                                                return y;    
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Height of a whole row: its layout height plus bottom
                                        // spacing, padding and border.
                                        rowHeight = 0.0f;
                                        rowHeight += layoutRow.Bounds.Height;
                                        rowHeight += tbl.CellSpacingBottom;
                                        rowHeight += row.CellSpacing.Bottom.Value;
                                        rowHeight += row.CellPadding.Bottom.Value;
                                        rowHeight += row.BorderWidth.Bottom;
                                    }

                                    // If pos lies within this step, the break goes at the top of
                                    // the step.
                                    if (pos < y + rowHeight)
                                    {
                                        return y;
                                    }
                                    y += rowHeight;
                                }
                            }
                        }
                    }

                }
            }
            // pos lies below all lines, so the total height is returned.
            return y;
        }

        /// <summary>
        /// Lays out the characters from startFormatPos to endFormatPos inclusive and returns their
        /// width and height in inches. The outer loop takes one chunk at a time, ending it at the
        /// next text-run edge, the end of the paragraph or endFormatPos, and sets up formats and
        /// font metrics for it. The inner loop places the chunk on lines, splitting it at the
        /// width, at tabs and at paragraph breaks. With bGenStripes the lines and pieces are
        /// recorded; without it the call only measures, which tab alignment relies on. With
        /// bMultiline false, layout stops once the first line closes.
        /// </summary>
        public SizeF FormatRegion(PointF origin,
                                  float docWidth,
                                  int startFormatPos,
                                  int endFormatPos,
                                  bool bGenStripes,
                                  bool bMultiline)
        {
            // An empty buffer or run list gives an empty size and leaves _lines unchanged.
            if (_textBuffer.Length == 0 || _textRuns.Count == 0)
            {
                return SizeF.Empty;
            }
            var docRange = SizeF.Empty;

            BulletInfo bulletInfo = null;

            // x is the current horizontal position in inches from the layout origin. maxLineWidth
            // is kept in pixels of the reference graphics and converted to inches at the end.
            float x = 0, /* Horizontal offset - used while layouting */
                  yPixels,
                  maxLineWidth = 0;

            var layoutArea = SizeF.Empty;
            LineDesc curLine = null;
            var firstLine = true;

            /* the heights of various line descriptions that make up the paragraph line */
            var fontHeightInch = 0.0f;
            // These hold the current font's metrics in inches: its ascent, its descent and, in
            // fontHeightInch, the leading left over from its line spacing. The line maxima decide
            // the height of the line being built when it closes.
            var lineAscentTypo = 0.0f;
            var lineDescentTypo = 0.0f;
            float maxDescentOnLine = 0.0f;
            var maxAscentOnLine = 0.0f;
            var maxLeadingOnLine = 0.0f;
            var lineSpacing = 0.0f;
            var supersubshift = 0.0f;

            // thisProcStr is the text of the chunk still to be placed and curPos is its buffer
            // position. thisProcessedPos is where the next chunk starts, and nextProcessedPos is
            // where the current one ends (exclusive).
            var thisProcStr = "";
            var curPos = 0;
            var thisProcessedPos = startFormatPos;
            var nextProcessedPos = 0;
            var paraCount = 0;

            WPParaList.WPPapEntry prevPap = null,
                                  curPap = null;
            ParaFormat currentParaFormat = null;
            CharFormat currentCharFormat = null;
            Font curCurTypeface = null;
            Color curDrawColorChp = Color.Black,
                  curDrawBackColorChp = Color.Empty;
            string href = null;
            bool processedBulletInfo = false,
                 stopLayout = false;
            // A top-level layout starts a new line list. Measuring calls and the cell pass of a
            // table keep the existing list.
            if (bGenStripes && !_genTableStripes)
                _lines = new List<LineDesc>();


            // This reference graphics is used for all measuring in this call. Its DPI converts
            // inch widths to the pixel sizes that MeasureString works in, and it is disposed at
            // the end.
            var g = GrapeCity.QuaveRen.Drawing.Gdi.SafeGraphics.CreateReferenceGraphics();

            // Outer loop over buffer positions. A pass whose position has reached the end of the
            // previous chunk loads the next chunk and its formats.
            while (thisProcessedPos <= endFormatPos)
            {
                prevPap = curPap;
                curPap = _paraList.GetPap(thisProcessedPos);
                // A new chunk is loaded at the first position and whenever the previous chunk has
                // been used up; otherwise the current chunk and its formats carry over.
                if (thisProcessedPos == startFormatPos || thisProcessedPos >= nextProcessedPos)
                {
                    // This step runs when layout moves into the paragraph after prevPap, whose
                    // CharPos is its last character. The previous paragraph's space after
                    // (dyaAfter, in twips) is added to the last line and to the height; 240 twips
                    // add 240/1440 ≈ 0.167 in. The line maxima and the bullet flag are then reset.
                    if (prevPap != null && thisProcessedPos == prevPap.CharPos + 1)
                    {

#region Adding after paragraph spacing
                        if (paraCount > 0)
                        {
                            if (bGenStripes)
                            {
                                _lines[_lines.Count - 1].lineHeight += currentParaFormat.dyaAfter/TwipsPerInch;
                                docRange.Height += currentParaFormat.dyaAfter/TwipsPerInch;
                            }
                            else
                            {
                                docRange.Height += currentParaFormat.dyaAfter/TwipsPerInch;
                            }
                        }

#endregion Adding after paragraph spacing
                        
                        maxAscentOnLine = 0;
                        maxDescentOnLine = 0.0f;
                        maxLeadingOnLine = 0.0f;
                        processedBulletInfo = false;
                    }

                    // Takes the run that covers this position, or failing that the next run after
                    // it. The chunk ends at the run's start when the position lies in a gap before
                    // the run, and at the run's end otherwise.
                    var currentRun = _textRuns.FindTextRun(thisProcessedPos) ?? _textRuns.FindNextRun(thisProcessedPos);

#region Extracting the longest text or paragraph text block as one text run

                    // If no text run is found, advance by one position
                    if (currentRun == null)
                    {
                        nextProcessedPos++;
                    }
                    else
                    {
                        // If the current textrun starts after current processed position
                        // Use the textrun start as the procedding position
                        // Otherwise use textrun end as the procedding position
                        if (currentRun.Start > thisProcessedPos)
                        {
                            nextProcessedPos = currentRun.Start;
                        }
                        else
                        {
                            nextProcessedPos = currentRun.Start + currentRun.Len;
                        }

                        //Finishes current paragraph
                        if (curPap.CharPos + 1 < nextProcessedPos)
                            nextProcessedPos = (curPap.CharPos + 1);
                    }
                    // The chunk never extends past endFormatPos, so a measuring call for the text
                    // after a tab stops at its range end.
                    if (nextProcessedPos > (endFormatPos + 1))
                        nextProcessedPos = (endFormatPos + 1);

                    if (currentRun != null)
                    {
                        // Run bounds that fall outside the buffer raise a RichTextException.
                        if ((currentRun.Start > (currentRun.Start + currentRun.Len))
                            || (currentRun.Start + currentRun.Len > _textBuffer.Length))
                        {
                            throw new RichTextException("Incorrect textrun coordinates");
                        }
                    }
#endregion 

                    // With no paragraph changes, the stylesheet's format object is used directly
                    // and is shared. With changes, a copy of it receives them, so the stylesheet
                    // entry stays as it is.
                    if (curPap.m_papmod == null)
                        currentParaFormat = _styleSheet[curPap.m_styleIndex].m_pap;
                    else
                    {
                        currentParaFormat = new ParaFormat();
                        _styleSheet[curPap.m_styleIndex].m_pap.CopyTo(currentParaFormat);
                        curPap.m_papmod.ApplyParaFormat(currentParaFormat);
                    }

                    var templateCharFormat = _styleSheet[curPap.m_styleIndex].m_pap.m_chp;

                    // Text before the run's start, or text with no run, uses a copy of the style's
                    // character format. Text inside a run uses the run list's cached combined
                    // format.
                    if (currentRun == null || thisProcessedPos < currentRun.Start)
                    {
                        currentCharFormat = new CharFormat();
                        templateCharFormat.CopyTo(currentCharFormat);
                    }
                    else
                    {
                        currentCharFormat = _textRuns.GetCachedChp(templateCharFormat, currentRun);
                    }

                    curDrawColorChp = GetColorByIndex(currentCharFormat.textColor);
                    // A back-colour index of 0 means no background (Color.Empty); any other index
                    // is looked up in the colour table.
                    curDrawBackColorChp = currentCharFormat.backColor == 0 ? Color.Empty : GetColorByIndex(currentCharFormat.backColor);

                    curCurTypeface = GetFontForCharFormat(currentCharFormat);

                    var fontFamily = curCurTypeface.FontFamily;
                    var ls = fontFamily.GetLineSpacing(curCurTypeface.Style);
                    // Converts font design units to inches: the point size / 72 gives inches per
                    // em, and dividing by the em height in design units gives inches per unit. For
                    // a 12 pt font with em height 2048 and line spacing 2355, the line spacing is
                    // 2355 × 12 / 72 / 2048 ≈ 0.192 in.
                    float designGridsNumber = curCurTypeface.SizeInPoints / 72.0f / fontFamily.GetEmHeight(curCurTypeface.Style);
                    lineSpacing = ls * designGridsNumber;
                    lineAscentTypo = fontFamily.GetCellAscent(curCurTypeface.Style) * designGridsNumber;
                    lineDescentTypo = fontFamily.GetCellDescent(curCurTypeface.Style) * designGridsNumber;

                    // Superscript (value 1) shifts text up by a fraction of the line spacing, and
                    // any other non-zero value shifts it down. The sign is carried into each
                    // piece's yOffset.
                    if (currentCharFormat.supersubscript != 0)
                    {
                        if (currentCharFormat.supersubscript == 1)
                            supersubshift = SuperscriptShiftScaler * lineSpacing;
                        else
                            supersubshift = -1.0f * Subscriptshiftscaler * lineSpacing;
                    }
                    else supersubshift = 0;

                    // Leading is the line spacing minus ascent and descent. When a line closes,
                    // its height is the sum of the largest ascent, descent and leading seen on it.
                    fontHeightInch = lineSpacing - (lineDescentTypo + lineAscentTypo);
                    if (lineAscentTypo > maxAscentOnLine)
                        maxAscentOnLine = lineAscentTypo;
                    if (lineDescentTypo > maxDescentOnLine)
                        maxDescentOnLine = lineDescentTypo;
                    if (fontHeightInch > maxLeadingOnLine)
                        maxLeadingOnLine = fontHeightInch;

                    curPos = thisProcessedPos;
                    // Copies the chunk's characters. An hrefIndex below 0 means no hyperlink;
                    // otherwise it indexes the hyperlink list. Caps formatting upper-cases only
                    // the copy, so buffer positions still line up with the text.
                    thisProcStr = _textBuffer.GetChars(thisProcessedPos, (nextProcessedPos - thisProcessedPos));
                    href = currentCharFormat.hrefIndex < 0 ? null : _hyperlinks[(int)currentCharFormat.hrefIndex];
                    if (currentCharFormat.bCaps) {
                        thisProcStr = thisProcStr.ToUpper(CultureInfo.InvariantCulture);
                    }

                    // The scan position moves to the chunk end before layout, so the continue
                    // below skips hidden text without placing it.
                    thisProcessedPos += nextProcessedPos - thisProcessedPos;

                    if (currentCharFormat.bHidden)
                        continue; /* the entire pass... */
                }


                // charsFit is how many characters of thisProcStr fit on the current line.
                // lineStartX is where text on the current line may start, after indentation and
                // any bullet.
                var charsFit = 0;
                var lineStartX = 0.0f;



                // Inner loop: each pass places part of the chunk on the current line or closes the
                // line. It ends when the chunk is empty or a break leaves it to fetch the next
                // chunk.
                while (thisProcStr.Length != 0)
                {

                    // The first line of a table cell in the cell pass creates the cell's line list
                    // and the line itself. That line starts at the left indent plus the first-line
                    // indent.
                    if (_cellLines == null && _genTableStripes)
                    {
                        _cellLines = new ArrayList();
                        curLine = new LineDesc();
                        if (bGenStripes)
                        {
                            _lines.Add(curLine);
                            _cellLines.Add(curLine);
                        }

                        paraCount ++;
                        firstLine = true;

                        if (firstLine)
                        {
                            curLine.bParaStart = true;
                            lineStartX = (currentParaFormat.dxaLeft + currentParaFormat.dxaFirst)/TwipsPerInch;
                            x = lineStartX;
                        }
                        else
                        {
                            lineStartX = currentParaFormat.dxaLeft/TwipsPerInch;
                            x = lineStartX;
                        }

                        firstLine = false;
                    }

                    // Starts a new line after the previous one closed. The first line of a
                    // paragraph is indented by dxaLeft + dxaFirst twips and later lines by dxaLeft
                    // alone: dxaLeft 720 with dxaFirst -360 puts the first line at 0.25 in and the
                    // rest at 0.5 in.
                    if (curLine == null)
                    {
                        curLine = new LineDesc();
                        if (bGenStripes)
                        {
                            _lines.Add(curLine);
                            if (_genTableStripes)
                            {
                                _cellLines.Add(curLine);
                            }                              
                        }
                        
						paraCount ++;
						if (firstLine)
						{
							curLine.bParaStart = true;
							lineStartX = (currentParaFormat.dxaLeft + currentParaFormat.dxaFirst)/TwipsPerInch;
							x = lineStartX;
						}
						else
						{
							lineStartX = currentParaFormat.dxaLeft/TwipsPerInch;
							x = lineStartX;
						}

						firstLine = false;
					}

					/* measure how many characters will fit in available width */
					layoutArea.Width = (docWidth - x - (currentParaFormat.dxaRight/TwipsPerInch))*g.DpiX;
					layoutArea.Height = curCurTypeface.GetHeight(g) + 1.0F;

					// Each pass gets a fresh typographic format. MeasureTrailingSpaces makes
					// spaces count in widths, LineLimit counts only characters on lines that fit
					// fully, and NoClip turns off clipping. Paragraphs with word wrap off add
					// NoWrap.
					var sf = (StringFormat) StringFormat.GenericTypographic.Clone();
					sf.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.LineLimit |
									 StringFormatFlags.NoClip;
					if (currentParaFormat.nowordwrap)
						sf.FormatFlags |= StringFormatFlags.NoWrap;
					sf.Alignment = StringAlignment.Near;

                    // Inside a cell, the cell's alignment replaces the paragraph's. If the format
                    // is still the stylesheet's shared object, it is copied first so the
                    // stylesheet keeps its own alignment.
                    if (_cellAlignment != 6 && _genTableStripes)
                    {
                        if (ReferenceEquals(currentParaFormat, _styleSheet[curPap.m_styleIndex].m_pap))
                        {
                            var cellFormat = new ParaFormat();
                            currentParaFormat.CopyTo(cellFormat);
                            currentParaFormat = cellFormat;
                        }
                        currentParaFormat.jc = _cellAlignment;
                    }
                    // Centre (1) and right (2) alignment are also set on the measuring format;
                    // other values keep near alignment.
                    switch (currentParaFormat.jc)
					{
						case 1:
							sf.Alignment |= StringAlignment.Center;
							break;
						case 2:
							sf.Alignment |= StringAlignment.Far;
							break;
					}

					if (currentParaFormat.righttoleft)
						curLine.righttoleft = 1;

					int linesFilled;

					var result = SizeF.Empty;

					var hasPictureContent = false;

					var pictureInfosequenceHeight = 0.0f;

                    // Flow point to initiate the text run layout
					//******************************************************************************
					// 1st:
					//   Process the text to clasify the text to fall into one of the possible  processign and format needs
					//      InLine Table Content
					//      Ordinary text
					//      Imbedded Pictures
					//******************************************************************************//

                    #region Processing InLine Table fragments
                    if (_textBuffer.GetChar(curPos) == 0x0001)
                    {
                        // A table-start character at the current position is first formatted
                        // without line generation, to size the table's cells. Table layout is
                        // suspended for this pass and resumed after it.
                        int textRunStart = curPos;

                        int tmpThisProcesedPosition = thisProcessedPos;
                        var table = _tableList.GetTableAtPos(curPos);
                        
                        // If no table is registered at this position, the rest of this chunk is
                        // not placed.
                        if (table == null) break;


                        if (bGenStripes)
                        {
                            curLine = new LineDesc();
                            _lines.Add(curLine);
                        }
                        table.SuspendLayout();

                        // FormatTableRegion returns the position of the table's terminating
                        // character, or the buffer length if it finds none.
                        curPos = FormatTableRegion(table, origin, docWidth - currentParaFormat.dxaRight/TwipsPerInch, curPos, -1, false, true);
                        // The table ends the paragraph but the text of the paragraph is not finished yet
                        if (_textBuffer.GetChar(curPos) == 0x0006)
                        {
                            // When the table ended at its terminator, the table is laid out and
                            // both scan positions go back to where they were, so the second check
                            // below finds the table start again. With line generation, the table
                            // is also recorded as a line of its own height and a new empty line
                            // follows it.
                            table.ResumeLayout();
                            table.PerformLayout();
                            thisProcessedPos = tmpThisProcesedPosition;
                            curPos = textRunStart; // restore the textbuffer position to the first character of the paragraph
                            if (bGenStripes)
                            {
                                curLine.lineHeight += table.GetHeight();
                                curLine.AddTable(x, table.CharacterPosition);
                                curLine = new LineDesc();
                                _lines.Add(curLine);
                                paraCount ++;
                            }
                        }
                        else
                        {
                            table.ResumeLayout();
                        }
                    }

                    // Second pass over the same table with _genTableStripes set. The cells now
                    // produce lines, which each cell keeps and which are removed from _lines once
                    // the table is done.
                    if (_textBuffer.GetChar(curPos) == 0x0001)
                    {
                        var table = _tableList.GetTableAtPos(curPos);
                        if (table == null) break;
                        _genTableStripes = true;
                        curPos = FormatTableRegion(table, origin, docWidth - currentParaFormat.dxaRight/TwipsPerInch, curPos, -1, true, true);
                        // After the terminator, scanning resumes two positions further on and the
                        // table flags are cleared. A new paragraph-start line is opened, the rest
                        // of the chunk is dropped, and the table's height is added to the total.
                        if (_textBuffer.GetChar(curPos) == 0x0006)
                        {
                            curPos++;
                            thisProcessedPos = curPos;
                            thisProcessedPos++;
                            _genTableStripes = false;
                            _cellLines = null;
                            curLine = new LineDesc();
                            _lines.Add(curLine);
                            curLine.bParaStart = true;

                            paraCount ++;

                            thisProcStr = string.Empty;
                            docRange.Height += table.Bounds.Height;
                        }
                        else
                        {
                            // A table that its terminator does not close is reported with the
                            // buffer position where the scan stopped.
                            throw new RichTextException("Table problem: at pos " + curPos.ToString() + " in m_text");
                        }
                    }

                    #endregion Processing InLine Table fragments
                    #region Processing Image Pictures contents
                    //******************************************************************************//
                    // 2nd
                    //     Pictures falling into the textRun
                    //******************************************************************************//
                    else if (currentCharFormat.fSpec != 0 && thisProcStr[0] == 0)
                    {
                        /* handle picture */
                        result = _pictureTable.GetPictureSize(curPos);
                        // A picture placeholder is a zero character with a special character
                        // format; the picture table gives its size in inches. The picture fits if
                        // it is first on the line or ends within docWidth; otherwise charsFit
                        // stays 0 and it moves to the next line.
                        if (x == lineStartX)
                        {
                            charsFit = 1;
                        }
                        else
                        {
                            if ((x + result.Width) > docWidth)
                            {
                                charsFit = 0;
                            }
                            else
                            {
                                charsFit = 1;
                            }
                        }
                        if (charsFit > 0)
                        {

                            var imbededPictInfo = _pictureTable.GetItemAtCharPos(curPos);
                            // Metafile pictures, and pictures that reach the right edge, raise the
                            // line's ascent to their height. Other pictures keep the ascent and
                            // record in pictureInfosequenceHeight how far they stand above it: a
                            // 0.5 in picture on a line with a 0.15 in ascent records 0.35 in.
                            if (imbededPictInfo != null
                                && ((x + result.Width >= docWidth) 
                                    || (imbededPictInfo.Info.pictType == DataDynamics.EvviRio.Decoder.PictInfo.PictureType.EMF 
                                        || imbededPictInfo.Info.pictType == DataDynamics.EvviRio.Decoder.PictInfo.PictureType.WMETAFILE)))
                            {
                                maxAscentOnLine = Math.Max(maxAscentOnLine, result.Height);
                            }
                            else
                            {
                                if (maxAscentOnLine < result.Height)
                                    pictureInfosequenceHeight = result.Height - maxAscentOnLine;
                                else
                                    pictureInfosequenceHeight = 0;
                            }
                        }
                        // Converts the picture size to pixels, so the shared code below can treat
                        // result like a measured text size.
                        result.Width = result.Width*g.DpiX;
                        result.Height = result.Height*g.DpiX;

                        hasPictureContent = true;
                    }

                    #endregion Processing Image Pictures contents

                    #region Processing current TextRun text into fragments to be rendered individually

                    //******************************************************************************//
                    // 3rd
                    //     Processing current TextRun text into fragments to be rendered individually
                    //     while taking into consideration TAB stops to start new line
                    //******************************************************************************//
                    else
                    {
                        /* handle paragraph formatted text */

                        #region Process Bullet data
                        var bullet = currentParaFormat.m_bulletFormat;
                        // A paragraph bullet is handled once per paragraph and drawn at x with its
                        // own format. When the bullet's size is not set, it takes the text's size.
                        if (bullet.pn && !processedBulletInfo)
                        {
                            processedBulletInfo = true;

                            if (bullet.pnlevel != 0)
                            {
                                if (currentParaFormat.m_bulletFormat.m_pn_chp.fontSizeH == 0)
                                    bullet.m_pn_chp.fontSizeH = currentCharFormat.fontSizeH;

                                // Get the font parameters for the text to layout
                                var font = GetFontForCharFormat(bullet.m_pn_chp);

                                bulletInfo = new BulletInfo();
                                bulletInfo.Str = bullet.pntext;
                                bulletInfo.CharFormat = currentCharFormat;
                                bulletInfo.FontFamily = font.FontFamily;
                                bulletInfo.X = x;
                                
                                var charsFit2 = 0;
                                var fontInfo = new FontInfo(curDrawColorChp, curDrawBackColorChp, font.Size, sf);

                                var bulletLength = ApplyBullet(g, curLine, layoutArea, bulletInfo, 
                                                               fontInfo, ref 
                                                               charsFit2, ref 
                                                               maxAscentOnLine, ref
                                                               maxDescentOnLine);

                                // The indent after the bullet is the larger of the bullet width
                                // and pnindent, and at least enough to reach the paragraph's left
                                // indent. Example: a 0.1 in bullet, pnindent 360 twips (0.25 in),
                                // x at 0.25 in and dxaLeft 720 twips: the distance to dxaLeft is
                                // 0.25 in, so text starts at 0.5 in.
                                var paraIdentation = 0.0f;
                                var quotedIdentation = bullet.pnindent/TwipsPerInch;

                                if (quotedIdentation < bulletLength)
                                    paraIdentation = bulletLength;
                                else
                                    paraIdentation = quotedIdentation;


                                var quotedXCoordinate = currentParaFormat.dxaLeft/TwipsPerInch - x;

                                if (paraIdentation < quotedXCoordinate)
                                    paraIdentation = quotedXCoordinate;

                                // The text start, content width and free width all move past the
                                // bullet, so the chunk is measured from the new x.
                                x += paraIdentation;
                                lineStartX += paraIdentation;
                                curLine.contentWidth += paraIdentation;
                                layoutArea.Width = (docWidth - x - (currentParaFormat.dxaRight/TwipsPerInch))*g.DpiX;
                                bulletInfo = null;
                            }
                        }

                        #endregion Process Bullet data

                        // Makes '\r' the only paragraph-break character in the chunk; the checks
                        // below look only for '\r'.
                        thisProcStr = NormalizeLineFeeds(thisProcStr);

                        // Fonts whose GDI character set is 128 are measured with word trimming.
                        if (curCurTypeface.GdiCharSet == 128)
                        {
                            sf.Trimming = StringTrimming.Word;
                        }

                        // GDI+ fills in charsFit and linesFilled; with LineLimit, only characters
                        // on lines that fit the layout height are counted.
                        result = g.MeasureString(thisProcStr, curCurTypeface, layoutArea, sf, out charsFit, out linesFilled);

                        // use \r to identify if new para
                        var cPosCarriageReturn = thisProcStr.IndexOf('\r');
                        // A paragraph break inside the fitting text ends the fitting part just
                        // before the break.
                        if (cPosCarriageReturn != -1 && cPosCarriageReturn < charsFit)
                            charsFit = cPosCarriageReturn;

						if (x != lineStartX && charsFit < thisProcStr.Length)
						{
							var pc = thisProcStr.IndexOf('\r');
							if (charsFit >= thisProcStr.Length && pc != -1)
								charsFit = pc;
						}



						/* ensure that not even a single character will not fit in width */
						var docWidthPixels = (decimal)(docWidth*g.DpiX);
						// If every character was counted but the measured end, compared as
						// decimals, lies past the column in pixels, nothing counts as fitting.
						if ((decimal)((x*g.DpiX) + result.Width) > docWidthPixels)
						{
							if (thisProcStr.Length == charsFit)
								charsFit = 0;
						}


						// Unless the fit ends exactly at a paragraph break, the fitting text is
						// checked for a word boundary.
						if (cPosCarriageReturn != charsFit)
						{
							var strp = thisProcStr.Substring(0, charsFit);
							var pos = strp.LastIndexOf(" ");
							if (pos != -1)
							{
								if (pos > charsFit)
									charsFit = 0;
								else if (strp.Length > charsFit)
									charsFit = 0;
							}
							else
							{
								// If the fitting part has no space, the line is not at x = 0 and
								// text would remain, the whole chunk moves to a new line rather
								// than being cut inside a word.
								if ((x != 0) && (charsFit < thisProcStr.Length))
								{
									charsFit = 0;
								}
							}
						}
                    }

					#endregion Processing current TextRun text into fragments to be rendered individually
                	#region Handling TextRuns with no enough space in the layoutArea
					//******************************************************************************//
					// 4 phase
					//     Handling TextRuns without enough space in the layoutArea to be layout on the existing text line
					//     Then it has to be laid out on a new line.
					//******************************************************************************//

					if (charsFit == 0 || x >= docWidth)
					{
						// Nothing fits, or x is already past the column, on a line that has
						// content: the line closes with a height built from the maxima, its line
						// spacing and, for a paragraph's first line, the space before. Its height
						// is then counted. A single-line layout stops here; otherwise the maxima
						// restart from the current font and the same text is tried again on the
						// next line.
						if (x != lineStartX)
						{
							curLine.lineHeight = maxAscentOnLine + maxDescentOnLine + maxLeadingOnLine;
							CalcLineSpacing(currentParaFormat.lineSpacing, maxAscentOnLine, ref curLine);
							if (curLine.bParaStart)
							{
								var space = currentParaFormat.dyaBefore/TwipsPerInch;
								curLine.lineHeight += space;
								curLine.baseLinePos += space;
							}

							docRange.Height += curLine.lineHeight;
							curLine = null;
							if (!bMultiline)
							{
								stopLayout = true;
								break;
							}
							maxAscentOnLine = lineAscentTypo;
							maxDescentOnLine = lineDescentTypo;
							maxLeadingOnLine = fontHeightInch;
							// A leading '\r' ends the paragraph: it is consumed, and the next line
							// starts as a first line.
							if (thisProcStr.Length == 1 && thisProcStr[0] == '\r')
							{
								firstLine = true;
                                // Restart for new paragraph
                                thisProcStr = string.Empty;
								continue;
                            }
							if (thisProcStr[0] == '\r')
							{
                                // Restart vertical position and height for a new paragraph  line
								firstLine = true; 
								thisProcStr = thisProcStr.Substring(1);
								continue;
							}
							continue;
						}
					}

					#endregion Handling TextRuns with no enough space in the layoutArea

					#region Processing TabStops
					// Looks for a tab among the fitting characters. tabIndex ends as the index of
					// the first tab, or as charsFit if there is none.
					var tabStop = false;
					int tabIndex;
					for (tabIndex = 0; tabIndex < charsFit; tabIndex++)
					{
						if (thisProcStr[tabIndex] == '\t')
						{
							tabStop = true;
							break;
						}
					}

					// Line width is tracked, in pixels, only for text without a tab.
					if (!tabStop && (x*g.DpiX) + result.Width > maxLineWidth)
					{
						maxLineWidth = (x*g.DpiX) + result.Width;
					}

					if (tabStop) /* the text has a tab stop */
					{
						// The text before the tab becomes its own piece with the tab appended. The
						// line's height and baseline are worked out now because the piece's y
						// offset depends on the maxima.
						if (tabIndex != 0)
						{
							/* first output text before tab */
                            var textBeforeTab = thisProcStr.Substring(0, tabIndex);
							var res = g.MeasureString(textBeforeTab, curCurTypeface, layoutArea, sf, out charsFit, out linesFilled);
							curLine.lineHeight = maxAscentOnLine + maxDescentOnLine + maxLeadingOnLine;
							CalcLineSpacing (currentParaFormat.lineSpacing, maxAscentOnLine, ref curLine);
							if (curLine.bParaStart)
							{
								var space = currentParaFormat.dyaBefore/TwipsPerInch;
								curLine.lineHeight += space;
								curLine.baseLinePos += space;
							}
							curLine.justify = currentParaFormat.jc;
							curLine.rightIndent = currentParaFormat.dxaRight/TwipsPerInch;
							yPixels  = CalculateYOffset(lineAscentTypo, lineDescentTypo, currentCharFormat.vPosition, 
															   ref maxAscentOnLine,ref maxDescentOnLine);
							var addTabBullet = (bulletInfo == null);
							var xLen = res.Width/g.DpiX;
							if (bGenStripes)
							{
								// A lone bullet character before the tab becomes a bullet piece at
								// its own x, and x moves on by the bullet width. Setting
								// addTabBullet to false keeps x from moving a second time.
								if (IsBullet(textBeforeTab))
								{
									if (bulletInfo == null)
									{
										bulletInfo = new BulletInfo();
										bulletInfo.X = x;
										bulletInfo.Supersubshift = supersubshift;
										bulletInfo.Str = textBeforeTab;
										bulletInfo.CharFormat = currentCharFormat;
										bulletInfo.FontFamily = curCurTypeface.FontFamily;
									}

									var bulletWidth = g.MeasureString(bulletInfo.Str, curCurTypeface, layoutArea,
																	  sf, out charsFit, out linesFilled).Width/g.DpiX;

									var bulletYOffset = CalculateYOffset(lineAscentTypo, lineDescentTypo, currentCharFormat.vPosition, 
                                                                           ref maxAscentOnLine, ref maxDescentOnLine);

									curLine.AddPiece(bulletInfo.Str + "\t", bulletInfo.X, 
                                                            bulletWidth, lineSpacing, bulletYOffset + 
                                                            bulletInfo.Supersubshift, 
                                                            curCurTypeface, 
                                                            curDrawColorChp, 
                                                            curDrawBackColorChp);
									bulletInfo = null;
									addTabBullet = false;
									x += bulletWidth;
								}
								else
								{
									// For ordinary text, any pending bullet is emitted first and
									// then the text piece at x.
									if (bulletInfo != null)
									{
										var info = new FontInfo(curDrawColorChp, curDrawBackColorChp,
																curCurTypeface.Size, sf);
										ApplyBullet(g, curLine, layoutArea, bulletInfo, info, ref charsFit, ref maxAscentOnLine,
															  ref maxDescentOnLine);
										bulletInfo = null;
										addTabBullet = true;
									}

									curLine.AddPiece(textBeforeTab + "\t", x, xLen, lineSpacing,
														   yPixels + supersubshift, curCurTypeface, curDrawColorChp,
														   curDrawBackColorChp);
								}
							}
							// The width of the text before the tab counts toward the content width
							// even when x has already moved past a bullet.
							curLine.contentWidth += res.Width/g.DpiX;
                            if (addTabBullet)
							    x += xLen;
						}
						else
						{
							// A tab at the very start of the text gets an empty tab piece that
							// marks the position.
							curLine.justify = currentParaFormat.jc;
							curLine.rightIndent = currentParaFormat.dxaRight/TwipsPerInch;
							yPixels = CalculateYOffset(lineAscentTypo, lineDescentTypo, currentCharFormat.vPosition, ref maxAscentOnLine, ref maxDescentOnLine);
							if (bGenStripes)
							{
								curLine.AddPiece("\t", x, 0, lineSpacing, yPixels + supersubshift, 
                                                        curCurTypeface,
														curDrawColorChp, 
                                                        curDrawBackColorChp);
							}
						}
						/* find if there is a tab to the right of us */
						float newX;
						byte tabType;
						// Searches the paragraph's tab stops to the right of x, offset by the
						// origin. tabType packs the stop kind in bits 0-2 and the leader in bits
						// 3-5: 0x0A gives kind 2 and leader 1.
						if (currentParaFormat.FindTabStop(x + origin.X, currentParaFormat.dxaLeft, out newX, out tabType))
						{
							var origx = x;
							var typ = (byte)(tabType & 7);
							var leader = (byte)((tabType >> 3) & 7);
							// Kinds 0 and 4 move x straight to the stop.
							if (typ == 0 || typ == 4)
							{
								x = newX;
							}
							else if (typ == 2)
							{
								// Kind 2 aligns right. The text after the tab, up to the next tab
								// or '\r', is measured by a nested single-line FormatRegion
								// without line generation, and x moves so that this text ends at
								// the stop.
								var endIndexOfNextTabChar = curPos + tabIndex + 1;
								for (; endIndexOfNextTabChar < endFormatPos; endIndexOfNextTabChar++)
								{
									if (_textBuffer.GetChar(endIndexOfNextTabChar) == '\t' || _textBuffer.GetChar(endIndexOfNextTabChar) == '\r')
										break;
								}

								// Stop position relative to the line's text start; the text fits
								// if its width is no more than this value minus x.
								var rightHandTextWidth = newX - lineStartX;

                                var pt = origin;
								pt.X = x;

								// Leaves the closing tab or '\r' out of the measured range when
								// the scan stopped on one.
								var lastIndex = (endIndexOfNextTabChar <= endFormatPos && (_textBuffer.GetChar(endIndexOfNextTabChar) == '\t' || _textBuffer.GetChar(endIndexOfNextTabChar) == '\r')) ? endIndexOfNextTabChar - 1 : endIndexOfNextTabChar;
								// The nested call's available width is what remains after x and
								// the right indent.
								var sizeTextIn = FormatRegion(pt, docWidth - currentParaFormat.dxaRight/TwipsPerInch - x, curPos + tabIndex + 1, lastIndex, false, false); 

								if (sizeTextIn.Width <= rightHandTextWidth - x)
								{
									if (leader != 0)
									{
										// The leader fill covers the gap between x and the start
										// of the right-aligned text. The fill string repeats as
										// many whole times as fit: a 96 px gap and a 6 px string
										// give 16 copies.
										var xWidth = rightHandTextWidth - sizeTextIn.Width - x;
										float fillCharTotalWidth;
										string fillCharacters;

										// Leader codes 5, 2 and 3 select their own fill strings;
										// code 1 and unknown codes use the dot pattern.
										switch (leader)
										{
											case 5:
												fillCharacters = "= ";
												break;
											case 2:
												fillCharacters = "- ";
												break;
											case 3:
												fillCharacters = "_";
												break;
											case 1: 
											default:
												fillCharacters = ". ";
												break;
										}

										int fillCharsFit, fillLinesFilled;
										var txtSize = g.MeasureString(fillCharacters, curCurTypeface, layoutArea, sf, out fillCharsFit, out fillLinesFilled);
										var totalSpace = xWidth*g.DpiX;
										var num = (int)(totalSpace/txtSize.Width);

										if (num > 0)
										{
											var fillText = string.Empty;
											for (var i = 0; i < num; i++)
											{
												fillText += fillCharacters;
											}

											txtSize = g.MeasureString(fillText, curCurTypeface, layoutArea, sf, out fillCharsFit, out fillLinesFilled);
											// The space left over after the whole copies moves the
											// fill right, so the fill ends against the text; a
											// negative remainder counts as 0.
											fillCharTotalWidth = totalSpace - txtSize.Width;

                                            // Guard against rounding errors
											if (fillCharTotalWidth < 0)
											{
												fillCharTotalWidth = 0;
											}
											else
											{
												fillCharTotalWidth /= g.DpiX;
                                            }
											// Any pending bullet is drawn before the leader fill,
											// so it keeps its place on the line.
											if (bulletInfo != null)
											{
												var info = new FontInfo(curDrawColorChp, curDrawBackColorChp, curCurTypeface.Size, sf);
												ApplyBullet(g, curLine, layoutArea, bulletInfo, info, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine);
												bulletInfo = null;
											}

											curLine.AddPiece(fillText, x + fillCharTotalWidth, txtSize.Width, lineSpacing, yPixels + supersubshift, curCurTypeface, 
                                                                    curDrawColorChp, curDrawBackColorChp);
										}
									}
									// x moves to where the right-aligned text starts.
									x = rightHandTextWidth - sizeTextIn.Width;
								}
							}
							else if (typ == 1)
							{
								// Kind 1 centres. The text up to the next tab or '\r' is measured
								// the same way and its middle is placed on the stop: with a stop 2
								// in from the text start and 0.6 in of text, x becomes 1.7 in.
								var endIndexOfNextTabChar = curPos + tabIndex + 1;
								for (; endIndexOfNextTabChar < endFormatPos; endIndexOfNextTabChar++)
								{
									if (_textBuffer.GetChar(endIndexOfNextTabChar) == '\t' || _textBuffer.GetChar(endIndexOfNextTabChar) == '\r')
										break;
								}

								var rightHandTextWidth = newX - lineStartX;

                                var pt = origin;
								pt.X = x;

								var sizeTextIn = FormatRegion(pt, docWidth - currentParaFormat.dxaRight/TwipsPerInch - x, curPos + tabIndex + 1, endIndexOfNextTabChar, false, false);

                                // Beginning of the layout area for the next text fragment to layout starting after TAB stop
                                if (sizeTextIn.Width/2f <= rightHandTextWidth - x)
								{
									x = rightHandTextWidth - sizeTextIn.Width/2f;
								}
							}
							else if (typ == 3)
							{
								// Kind 3 aligns on a decimal point. The digits after the tab are
								// scanned for '.'; if one is found, only the text up to just past
								// it is measured, otherwise the text up to the next tab or '\r'.
								// The end of the measured text is placed on the stop.
								var intTabIndex = curPos + tabIndex + 1;
								var nextIndex = intTabIndex;
								var bFind = false;
								for (; nextIndex < endFormatPos; nextIndex++)
								{
									if (_textBuffer.GetChar(nextIndex) == '.')
									{
										bFind = true;
										break;
									}
									if (!char.IsNumber(_textBuffer.GetChar(nextIndex)))
										break;
								}

								for (; intTabIndex < endFormatPos; intTabIndex++)
								{
									if (_textBuffer.GetChar(intTabIndex) == '\t' || _textBuffer.GetChar(intTabIndex) == '\r')
										break; 
								}

								var rightHandTextWidth = newX - lineStartX;

								var curPt = origin;
								curPt.X = x;
								var sizeTextIn = bFind ? FormatRegion(curPt, docWidth - currentParaFormat.dxaRight/TwipsPerInch - x, curPos + tabIndex + 1, nextIndex+1, false, false) : 
														FormatRegion(curPt, docWidth - currentParaFormat.dxaRight/TwipsPerInch - x, curPos + tabIndex + 1, intTabIndex, false, false);

								if (sizeTextIn.Width <= rightHandTextWidth - x)
									x = rightHandTextWidth - sizeTextIn.Width;
							}

							// Only forward moves of x are added to the content width.
							var diff = x - origx;
							if (diff > 0)
								curLine.contentWidth += diff;
						}
						else
						{
							// With no tab stop, x moves to the next multiple of the default tab
							// width. x = 0.7 in gives (int)(1.2 / 0.5) = 2, so 1.0 in, and an x
							// already at 1.0 in moves on to 1.5 in.
							var origx = x;
							x = DefaultTabWidthIn * g.DpiX * (int)((x + DefaultTabWidthIn) / DefaultTabWidthIn) / g.DpiX;
							var diff = x - origx;
							if (diff > 0)
								curLine.contentWidth += diff;
						}

						/* now remove text up to and including tab */
                        thisProcStr = thisProcStr.Substring(tabIndex + 1);
						// The chunk continues after the tab, and the next pass places the rest on
						// the same line.
						curPos += tabIndex + 1;
						continue;
                    }

					#endregion Processing TabStops
					#region Handling Embedded Imaged Hyerlinks and Images
					// No tab stop -- so output this piece of text
					else if (charsFit >= thisProcStr.Length)
					{
						// The rest of the chunk fits: it is placed at x, x and the content width
						// advance, and the line stays open so the next chunk can continue on it.
						curLine.lineHeight = maxAscentOnLine + maxDescentOnLine + maxLeadingOnLine;
						CalcLineSpacing(currentParaFormat.lineSpacing, maxAscentOnLine, ref curLine);
						if (curLine.bParaStart)
						{
							var space = currentParaFormat.dyaBefore/TwipsPerInch;
							curLine.lineHeight += space;
							curLine.baseLinePos += space;
						}
						curLine.justify = currentParaFormat.jc;
						curLine.rightIndent = currentParaFormat.dxaRight/TwipsPerInch;
						yPixels = CalculateYOffset(lineAscentTypo, lineDescentTypo, currentCharFormat.vPosition, ref maxAscentOnLine, ref maxDescentOnLine);
						var xLen = result.Width/g.DpiX;
						if (bGenStripes)
						{
							// Cell text and ordinary text are placed the same way: text gets any
							// pending bullet first and then its piece, and a picture gets a
							// picture piece.
							if (_genTableStripes)
							{
								var yPos = yPixels + supersubshift;
								if (!hasPictureContent)
								{
									if (bulletInfo != null)
									{
										var info = new FontInfo(curDrawColorChp, curDrawBackColorChp, curCurTypeface.Size, sf);
										ApplyBullet(g, curLine, layoutArea, bulletInfo, info, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine);
										bulletInfo = null;
									}
									curLine.AddPiece(thisProcStr, x, xLen, lineSpacing, yPos, curCurTypeface, curDrawColorChp, curDrawBackColorChp, href);
								}
								else
								{
									curLine.AddPicture(x, pictureInfosequenceHeight, _pictureTable.GetPictureIndex(curPos));
								}
							}
							else
							{
								if (!hasPictureContent)
								{
									if (bulletInfo != null)
									{
										var info = new FontInfo(curDrawColorChp, curDrawBackColorChp, curCurTypeface.Size, sf);
										ApplyBullet(g, curLine, layoutArea, bulletInfo, info, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine);
										bulletInfo = null;
									}
									curLine.AddPiece(thisProcStr, x, xLen, lineSpacing, yPixels + supersubshift, curCurTypeface, curDrawColorChp, curDrawBackColorChp, href);
								}
								else
								{
									curLine.AddPicture(x, pictureInfosequenceHeight, _pictureTable.GetPictureIndex(curPos));
								}
							}
						}
						x += xLen;

						curLine.contentWidth += xLen;
						break; // should exit for loop which means we have finished this run
					}

					#endregion Handling Embedded Imaged Hyerlinks and Images

					#region Controlling charsFit
					// Only part of the chunk fits, and its measured width is added to the line.
					curLine.contentWidth += result.Width/g.DpiX;

					var contentCharsFit = charsFit;
					var mark = false;
					// A chunk that starts with '\r' and fits nothing counts the break as one
					// character. mark records that text follows the break, which stops the break
					// from starting a first line below.
					if (contentCharsFit == 0 && thisProcStr.Length > 0 && thisProcStr[0] == '\r')
					{
						contentCharsFit = 1;
						mark = thisProcStr.Length != 1;
					}
					// When nothing fits on an empty line, the whole remaining chunk becomes one
					// piece, the line closes, and the loop ends to take the next chunk.
					if (contentCharsFit == 0)
					{
						curLine.lineHeight = maxAscentOnLine + maxDescentOnLine + maxLeadingOnLine;
						CalcLineSpacing(currentParaFormat.lineSpacing, maxAscentOnLine, ref curLine);
						if (curLine.bParaStart)
						{
							var space = currentParaFormat.dyaBefore/TwipsPerInch;
							curLine.lineHeight += space;
							curLine.baseLinePos += space;
						}
						curLine.justify = currentParaFormat.jc;
						curLine.rightIndent = currentParaFormat.dxaRight/TwipsPerInch;
						float yOffset = CalculateYOffset(lineAscentTypo, lineDescentTypo, currentCharFormat.vPosition, ref maxAscentOnLine, ref maxDescentOnLine);
						if (bGenStripes)
						{
							if (_genTableStripes)
							{

								var yPos = yOffset + supersubshift;
								if (!hasPictureContent)
								{
									if (bulletInfo != null)
									{
										var info = new FontInfo(curDrawColorChp, curDrawBackColorChp, curCurTypeface.Size, sf);
										ApplyBullet(g, curLine, layoutArea, bulletInfo, info, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine);
										bulletInfo = null;
									}
									curLine.AddPiece(thisProcStr, x, result.Width/g.DpiX,
													 lineSpacing, yPos, curCurTypeface, curDrawColorChp, curDrawBackColorChp, href);
								}
								else
								{
									curLine.AddPicture(x, pictureInfosequenceHeight, _pictureTable.GetPictureIndex(curPos));
								}
							}
							else
							{
								if (!hasPictureContent)
								{
									if (bulletInfo != null)
									{
										var info = new FontInfo(curDrawColorChp, curDrawBackColorChp, curCurTypeface.Size, sf);
										ApplyBullet(g, curLine, layoutArea, bulletInfo, info, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine);
										bulletInfo = null;
									}
									curLine.AddPiece(thisProcStr,
													 x, 
                                                     result.Width/g.DpiX, 
                                                     lineSpacing,
													 yOffset + supersubshift, 
                                                     curCurTypeface, 
                                                     curDrawColorChp, 
                                                     curDrawBackColorChp, 
                                                     href);
								}
								else
								{
									curLine.AddPicture(x, pictureInfosequenceHeight, _pictureTable.GetPictureIndex(curPos));
								}
							}
						}
						docRange.Height += curLine.lineHeight;

						/* we don't have enough space and we cannot fit even a single character */
						curLine = null;
						if (!bMultiline)
						{
							stopLayout = true;
							break;
						}
						// A lone '\r' ends the paragraph, so the next line starts as a first line.
						if (thisProcStr.Length == 1 && thisProcStr[0] == '\r')
						{
							firstLine = true;
						}
						maxAscentOnLine = lineAscentTypo;
						maxDescentOnLine = lineDescentTypo;
						maxLeadingOnLine = fontHeightInch;
						break;
					}
					#endregion Controlling charsFit
					#region Normal processing of content to layout

					// Normal split: the fitting part is placed and its line metrics are set.
					curLine.lineHeight = maxAscentOnLine + maxDescentOnLine + maxLeadingOnLine;
					CalcLineSpacing(currentParaFormat.lineSpacing, maxAscentOnLine, ref curLine);
					if (curLine.bParaStart)
					{
						var space = currentParaFormat.dyaBefore/TwipsPerInch;
						curLine.lineHeight += space;
						curLine.baseLinePos += space;
					}
					curLine.justify = currentParaFormat.jc;
					curLine.rightIndent = currentParaFormat.dxaRight/TwipsPerInch;

					/* adjust for vertical position */
                    float yOffset2 = CalculateYOffset(lineAscentTypo, lineDescentTypo, currentCharFormat.vPosition, 
                                                        ref maxAscentOnLine, 
                                                        ref maxDescentOnLine);
                    if (bGenStripes)
					{
						if (_genTableStripes)
						{
							var yPos = yOffset2 + supersubshift;
							if (!hasPictureContent)
							{
								if (bulletInfo != null)
								{
									var info = new FontInfo(curDrawColorChp, curDrawBackColorChp, curCurTypeface.Size, sf);
									ApplyBullet(g, curLine, layoutArea, bulletInfo, info, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine);
									bulletInfo = null;
								}
								curLine.AddPiece(thisProcStr.Substring(0, contentCharsFit), x, result.Width/g.DpiX,
												 lineSpacing, yPos, curCurTypeface, curDrawColorChp, curDrawBackColorChp, href);
							}
							else
							{
								curLine.AddPicture(x, pictureInfosequenceHeight, _pictureTable.GetPictureIndex(curPos));
							}
						}
						else
						{
							if (!hasPictureContent)
							{
								if (bulletInfo != null)
								{
									var info = new FontInfo(curDrawColorChp, curDrawBackColorChp, curCurTypeface.Size, sf);
									ApplyBullet(g, curLine, layoutArea, bulletInfo, info, ref charsFit, ref maxAscentOnLine, ref maxDescentOnLine);
									bulletInfo = null;
								}
								curLine.AddPiece(thisProcStr.Substring(0, contentCharsFit), x, result.Width/g.DpiX, lineSpacing,
												 yOffset2 + supersubshift, curCurTypeface, curDrawColorChp, curDrawBackColorChp, href);
							}
							else
							{
								curLine.AddPicture(x, pictureInfosequenceHeight, _pictureTable.GetPictureIndex(curPos));
							}
						}
					}

					// A picture followed by more text in the same paragraph keeps the line open
					// and moves x past the picture; in every other case the line closes here.
					if (hasPictureContent && curPos < _textBuffer.Length - 1 && _textBuffer.GetChar(curPos + 1) != '\r')
					{
						var xLen2 = result.Width/g.DpiX;
						x += xLen2;
						curLine.contentWidth += xLen2;
					}
					else
					{
						docRange.Height += curLine.lineHeight;
						curLine = null;

						if (!bMultiline)
						{
							stopLayout = true;
							break;
						}

						maxAscentOnLine = lineAscentTypo;
						maxDescentOnLine = lineDescentTypo;
						maxLeadingOnLine = fontHeightInch;
					}

					// If the consumed part ended with a break, the next line starts a paragraph.
					// If it did not, and a break follows immediately with more text after it, that
					// break is consumed as well so it does not produce an empty line.
					if (contentCharsFit > 0)
					{
						var c = thisProcStr[contentCharsFit - 1];
						if (c == '\n' || c == '\r')
						{
							if (!mark)
								firstLine = true;
						}
						else if (contentCharsFit < thisProcStr.Length - 1)
						{
							c = thisProcStr[contentCharsFit];
							if (c == '\n' || c == '\r')
								contentCharsFit++;
						}
					}
					// Drops the placed characters. A lone '\r' left over ends the paragraph and
					// empties the chunk.
					thisProcStr = thisProcStr.Substring(contentCharsFit);
					curPos += contentCharsFit;
					if (thisProcStr.Length == 1 && thisProcStr[0] == '\r')
					{
						firstLine = true;
                        thisProcStr = string.Empty;
                    }
                    #endregion Normal processing of content to layout

                }

                // A single-line layout that has closed its line leaves both loops.
                if (stopLayout)
                    break;
			}

            // The last line, still open, adds its height.
            if (curLine != null)
                docRange.Height += curLine.lineHeight;


            // The width is the widest line seen, converted from pixels back to inches.
            docRange.Width = maxLineWidth/g.DpiX;
            g.Dispose();
			return docRange;
        }
        /// <summary>
        /// Places a bullet piece at bulletInfo.X with a tab appended and returns its width in
        /// inches. The font is built from the bullet's family at fontInfo's size in the default
        /// style, and its metrics widen the line's ascent and descent. charsFit is overwritten by
        /// the measurement. The new piece keeps the font, so it is not disposed here.
        /// </summary>
        private static float ApplyBullet(Graphics g,
                                        LineDesc curLine, 
                                        SizeF layoutArea, 
                                        BulletInfo bulletInfo, 
                                        FontInfo fontInfo, 
                                        ref int charsFit,
                                        ref float maxAscentOnLine,
                                        ref float maxDescentOnLine)
		{
            int linesFilled;
            var font = new Font(bulletInfo.FontFamily, fontInfo.FontSize);
            var designGridsNumber = font.SizeInPoints / 72.0f / bulletInfo.FontFamily.GetEmHeight(font.Style);
            var lineSpacing = bulletInfo.FontFamily.GetLineSpacing(font.Style) * designGridsNumber;
            var lineAscentTypo = bulletInfo.FontFamily.GetCellAscent(font.Style) * designGridsNumber;
            var lineDescentTypo = bulletInfo.FontFamily.GetCellDescent(font.Style) * designGridsNumber;

            if (maxAscentOnLine < lineAscentTypo)
                maxAscentOnLine = lineAscentTypo;
            if (maxDescentOnLine < lineDescentTypo)
                maxDescentOnLine = lineDescentTypo;
            var bulletWidth = g.MeasureString(bulletInfo.Str, font, layoutArea, 
                                              fontInfo.StringFormat, out charsFit, out linesFilled).Width/g.DpiX;

			var yOffset = CalculateYOffset(lineAscentTypo, lineDescentTypo,
                                           bulletInfo.CharFormat.vPosition,
                                           ref maxAscentOnLine,
                                           ref maxDescentOnLine);

			curLine.AddPiece(bulletInfo.Str + "\t", bulletInfo.X, bulletWidth, lineSpacing, yOffset + bulletInfo.Supersubshift, 
                                                    font, fontInfo.TextColor, fontInfo.BackColor);

            return bulletWidth;
        }


        /// <summary>
        /// A bullet here is a string of exactly one character whose code is 183. FormatRegion turns
        /// such text before a tab into a bullet piece.
        /// </summary>
        private static bool IsBullet(string str)
        {
            return (str.Length == 1 && str[0] == (char)183);
        }

        /// <summary>
        /// Returns a piece's distance from its top to the baseline: the font ascent, plus vPosition
        /// / 72 when vPosition is set (vPosition 6 adds 0.083). A raised piece widens the line's
        /// ascent and a lowered one widens its descent, so the closed line has room for it.
        /// </summary>
        private static float CalculateYOffset(float lineAscentTypo, 
                                              float lineDescentTypo, 
                                              int vPosition ,
                                              ref float maxAscentOnLine, 
                                              ref float maxDescentOnLine
            )
        {
            var yOffset = lineAscentTypo;
            if (vPosition != 0)
            {
                var offset = vPosition/72.0f;

                if (offset > 0)
                {
                    if ((lineAscentTypo + offset) > maxAscentOnLine)
                        maxAscentOnLine = lineAscentTypo + offset;
                }
                else
                {
                    if ((lineDescentTypo - offset) > maxDescentOnLine)
                        maxDescentOnLine = lineDescentTypo - offset;
                }

               yOffset += offset;
            }

            return yOffset;
        }

        /// <summary>
        /// Walks a table's control characters, starting after the table-start character at
        /// startFormatPos. Row marks advance the row index; cell starts advance the cell index and
        /// format that cell's text range with FormatRegion; end-cell marks reset the cell index. It
        /// returns the position of the terminating character 6, or the buffer length if it finds
        /// none.
        /// </summary>
        private int FormatTableRegion(WPTable table, PointF origin, 
                                      float docWidth, int startFormatPos, 
                                      int endFormatPos, 
                                      bool bGenStripes, 
                                      bool bMultiline)
        {
            var r = -1;
            var t = -1;
            var numLinees = 0;
            startFormatPos++;
            // In the cell pass, records the current length of _lines so the lines the cells add
            // can be removed at the end.
            if (_genTableStripes)
                numLinees = _lines.Count;
            var c = _textBuffer.GetChar(startFormatPos);
            while (true)
            {
                switch (c)
                {
                    case (char)1:
                        /* begin paragraph text */
                        break;
                    case (char)2:
                        /* table row mark */
                        t++;
                        break;
                    case (char)5:
                        /* end cell mark */
                        r = -1;
                        break;
                    case (char)3:
                        /* begin cell mark */
                        r++;
                        // A cell missing at this row and index is skipped one character at a time
                        // without being formatted.
                        var cell = table.GetCellAt(t, r);
                        if (cell == null)
                        {
                            startFormatPos ++;
                            c = _textBuffer.GetChar(startFormatPos);
                            continue;
                        }
                        var curPt = origin;
                        // Each cell is laid out from x = 0 at its content width, or at its
                        // declared width in inches when the content width is 0.
                        curPt.X = 0;
                        docWidth = cell.GetContentlayoutWidth(docWidth, table.isDesignTime);
                        if (docWidth == 0)
                            docWidth = WPTableCell.CalculateValue(null, cell.TableCellInfo.xWidth, UnitType.Inches);
						// Each cell gets its own line list and alignment override; the override is
						// cleared again after the call.
						_cellLines = null;
						_cellAlignment = cell.TableCellInfo.jc;
						var range = FormatRegion(curPt, docWidth, cell.CurrentPosition, cell.EndPosition - 1, bGenStripes, bMultiline);
						_cellAlignment = 6;
						// In the sizing pass, the measured size and the row's height set the
						// cell's minimum size. The cell then receives the lines collected for it,
						// which are null in the sizing pass.
						if (!_genTableStripes)
							cell.SetMinSize(range, ((WPTableRow)table.Rows[t]).TableRowInfo.m_height);
                        cell.Lines = _cellLines;
                        break;
                    default:
                        break;
                }
                startFormatPos ++;
                // If the scan runs off the end of the buffer, the buffer length is returned and
                // _lines is not trimmed.
                if (startFormatPos >= _textBuffer.Length)
                {
                    return startFormatPos;
                }
                c = _textBuffer.GetChar(startFormatPos);
                if (c == (char)6)
                    break;
            }
			// Removes the lines the cells added from the document list; each cell keeps its own in
			// Lines.
			if (_genTableStripes)
				_lines.RemoveRange(numLinees, _lines.Count - numLinees);
			return startFormatPos;
        }


        /// <summary>
        /// Builds the font for a character format through the cache. The style comes from bold,
        /// italic, strike and any underline style; the face comes from the font table, or from a
        /// default entry when there is no table; the size is fontSizeH halved. Any exception falls
        /// back to a 10 pt regular font of the fixed face.
        /// </summary>
        private Font GetFontForCharFormat(CharFormat chp)
		{
			try
			{
				FontEntry font;
				if (_fontTable == null)
				{
					font = new FontEntry();
				}
				else
				{
					font = _fontTable[(int)chp.iFontIndex];
				}
				var style = FontStyle.Regular;
				if (chp.bBold)
					style |= FontStyle.Bold;
				if (chp.bItalic)
					style |= FontStyle.Italic;
				if (chp.bStrike)
					style |= FontStyle.Strikeout;
				if (chp.underlineStyle != 0)
					style |= FontStyle.Underline;
				var faceName = font.m_faceName;
				// Two face names are swapped for substitutes before the font is created.
				if (faceName == "Helvetica")
				{
					faceName = "Arial";
				}
				else if (faceName == "Courier")
				{
					faceName = "Courier New";
				}
				// fontSizeH 24 gives 12, and 0 or less gives 1. Superscript and subscript are
				// scaled to 65%, so 12 becomes 7.8.
				var size = (chp.fontSizeH <= 0 ? 1.0f : (chp.fontSizeH)/2.0f);
				if (chp.supersubscript != 0)
					size *= 0.65f;
				return _fontCache.GetFont(faceName, size, style, (byte)font.charSet);
			}
			catch (Exception)
			{
				return _fontCache.GetFont("Arial", 10.0f, FontStyle.Regular);
			}
		}

        /// <summary>
        /// Sets the baseline to the line's largest ascent, then applies the paragraph's line
        /// spacing to the height already computed from ascent, descent and leading.
        /// </summary>
        private static void CalcLineSpacing(LineSpace lineSpacing, float maxAscentOnLine, ref LineDesc curline)
        {
            curline.baseLinePos = maxAscentOnLine;
            if (lineSpacing.fMultLinespace)
            {
                // Multiple spacing scales the height by dyaLine / 240: 360 turns a 0.2 in line
                // into 0.3 in. The baseline does not move in this case.
                var mul = lineSpacing.dyaLine * 1.0f / 240.0f;
                curline.lineHeight *= mul;
                return;
            }
            if (lineSpacing.dyaLine != 0)
            {
                // A negative dyaLine sets an exact height of -dyaLine twips and moves the baseline
                // by the difference. -360 on a 0.2 in line gives 0.25 in and a baseline 0.05 in
                // lower; on a 0.3 in line the baseline rises by 0.05 in.
                if (lineSpacing.dyaLine < 0)
                {
                    float nv = (-1) * lineSpacing.dyaLine / TwipsPerInch;
                    if (nv > curline.lineHeight)
                        curline.baseLinePos += (nv - curline.lineHeight);
                    else 
                        curline.baseLinePos += (nv - curline.lineHeight);
                    curline.lineHeight = nv;
                }
                else
                {
                    // A positive dyaLine is a minimum: 360 lifts a 0.2 in line to 0.25 in and
                    // lowers the baseline by 0.05 in, while a 0.3 in line is left as it is.
                    float nv = lineSpacing.dyaLine / TwipsPerInch;
                    if (nv > curline.lineHeight)
                    {
                        float diff = nv - curline.lineHeight;
                        curline.lineHeight = nv;
                        curline.baseLinePos += diff;
                    }
                }
            }
        }


		/// <summary>
		/// Draws the laid-out lines to a Graphics. outRect is in inches and is converted to device
		/// pixels with the graphics DPI. Lines are drawn from the first one down until one starts
		/// below outRect or the drawn height reaches endOffset; startOffset and endOffset are also
		/// passed on to table rendering.
		/// </summary>
		public void Render(Graphics g, RectangleF outRect, float startOffset, float endOffset)
		{
            // convert to device size
			var outRectDev = new RectangleF(outRect.Left * g.DpiX, outRect.Top * g.DpiY, outRect.Width * g.DpiX, outRect.Height * g.DpiY);

            if (_lines == null)
                return;

            // Default and single-bit text hints are switched to ClearType grid fitting while
            // drawing, and the caller's hint is restored at the end.
            var hintChanged = false;
            var originalHint = g.TextRenderingHint;
            switch (originalHint)
            {
                case System.Drawing.Text.TextRenderingHint.SystemDefault:
                case System.Drawing.Text.TextRenderingHint.SingleBitPerPixel:
                case System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit:
                    hintChanged = true;
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    break;
            }
            var textRect = RectangleF.Empty;
            textRect.Y = outRect.Top;

            var stringFormat = (StringFormat) StringFormat.GenericTypographic.Clone();
            stringFormat.FormatFlags = 0;
            var lineCount = _lines.Count;
            textRect.Y = outRectDev.Top + 0.0f;
            for(var i = 0; i < lineCount; i++)
			{
                var line = _lines[i];
                var y = (outRect.Bottom) * g.DpiY;

                // Stops at the first line whose top lies below the output rectangle.
                if (textRect.Y > y)
                    break;

                var pieceCount = line.GetPieceCount();
				var isLastLine  = false;
				// A justified line counts as its paragraph's last line when the next line starts a
				// paragraph or when it is the final line. Only other justified lines with more
				// than one piece and no pictures go to RenderJustifiedLine.
				if (line.justify == 3)
				{
					if (i < lineCount - 1)
					{
						if (_lines[i+1].bParaStart)
						{
							isLastLine = true;
						}
					}
					else if (i == lineCount - 1)
						isLastLine = true;
				}
				if (line.justify == 3
					&& pieceCount > 1 
					&& !isLastLine && !line.ContainsImages)
				{
					RenderJustifiedLine(g, textRect, stringFormat, outRectDev, line);
				}
				else
				{
					// firstX is the first piece's position in pixels; right and centre alignment
					// subtract it when working out the free space.
					var firstX = 0.0f;
					for (var p = 0; p < pieceCount; p++)
					{
						var piece = line.GetPiece(p);

						if (p == 0)
							firstX = piece.X*g.DpiX;

						textRect.X = outRectDev.Left + piece.X*g.DpiX;
						textRect.Width = outRectDev.Width - piece.X * g.DpiX;
						textRect.Height = piece.fontHeightInch*g.DpiY;
						// A piece that reaches below outRect is clipped at its bottom.
						if (textRect.Y + textRect.Height > y)
							textRect.Height = y - textRect.Y;

					    stringFormat.FormatFlags = 0;

						if (line.justify == 2)
						{
							// Right alignment shifts each piece by the free space (output width
							// less content width) minus the first piece's x. The last piece of a
							// line with several pieces is drawn far-aligned.
							var indent = (outRect.Width - line.contentWidth)*g.DpiY - firstX;
							if (p == pieceCount - 1)
							{
								if (pieceCount == 1)
								{
									stringFormat.Alignment = StringAlignment.Near;
								}
                                else
                                {
                                    stringFormat.Alignment = StringAlignment.Far;
                                    stringFormat.FormatFlags |= StringFormatFlags.FitBlackBox;
                                }

                                textRect.X += indent;
								textRect.Width -= indent;
							}
							else
							{
                                stringFormat.Alignment = StringAlignment.Near;
                                textRect.X += indent;
								textRect.Width -= indent;
								textRect.X -= line.rightIndent;
							}
						}

						// The table list draws table pieces at the piece position converted back
						// to inches.
						if (piece.tableIndex != -1 && piece.pictureIndex == -1)
						{
							var pt = new PointF(textRect.X/g.DpiX, textRect.Y/g.DpiY);
							_tableList.RenderToGraphics(g, piece.tableIndex, pt, startOffset, endOffset);
						}
						else
						{
							if (piece.pictureIndex == -1)
							{
								var oldY = textRect.Y;

								// The piece's top goes at the baseline minus its yOffset;
								// textRect.Y is restored after the piece.
								textRect.Y += (line.baseLinePos - piece.yOffset)*g.DpiY;
								if ((line.justify != 1 && line.justify != 2 && line.justify != 3) || (line.justify == 3 && isLastLine))
								{
                                    stringFormat.Alignment = StringAlignment.Near;
                                    var p2 = new PointF(textRect.Left, textRect.Top);
                                    var textBrush = new SolidBrush(piece.color);

                                    // For left-aligned text, the background is filled behind the
                                    // measured text from the line top, then the text is drawn at
                                    // the point.
                                    if (piece.backColor != Color.Empty)
									{
										Brush backBrush = new SolidBrush(piece.backColor);
										var txtSize = g.MeasureString(piece.Text, piece.font, p2, stringFormat);
										g.FillRectangle(backBrush, p2.X, oldY, txtSize.Width, txtSize.Height);
										backBrush.Dispose();
									}
									g.DrawString(piece.Text, piece.font, textBrush, p2, stringFormat);
									textBrush.Dispose();
								} 
								else if (line.justify == 2)
								{
									// Right-aligned text drops trailing whitespace before drawing
									// and fills the background across the piece width and the line
									// height.
									var txt = piece.Text.TrimEnd(Array.Empty<char>());
									if (txt.Length != 0)
									{
										if (line.righttoleft != 0)
											stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
										var textBrush = new SolidBrush(piece.color);
										if (piece.backColor != Color.Empty)
										{
											var backBrush = new SolidBrush(piece.backColor);
											g.FillRectangle(backBrush, textRect.Left, oldY, piece.width*g.DpiX, line.lineHeight*g.DpiY);
											backBrush.Dispose();
										}
										g.DrawString(txt, piece.font, textBrush, textRect, stringFormat);
										textBrush.Dispose();
									}
								}
								else if (line.justify == 1)
								{
                                    stringFormat.Alignment = StringAlignment.Center;
                                    var txt = piece.Text.TrimEnd(Array.Empty<char>());
									if (txt.Length != 0)
									{
										stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
										stringFormat.Alignment = StringAlignment.Near;
										stringFormat.FormatFlags = 0;
										if (line.righttoleft != 0)
											stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
										// Centring moves the rectangle by half the free space,
										// e.g. (600 - 300 - 24) / 2 = 138 px, and draws the text
										// near-aligned from there with a fresh format.
										var indent = ((outRectDev.Width - line.contentWidth*g.DpiX - firstX)/2.0f);
										textRect.Width -= indent;
										textRect.X += indent;
										var textBrush = new SolidBrush(piece.color);
										if (piece.backColor != Color.Empty)
										{
											var backBrush = new SolidBrush(piece.backColor);
											g.FillRectangle(backBrush, textRect.Left, oldY, piece.width*g.DpiX, line.lineHeight*g.DpiY);
											backBrush.Dispose();
										}
										g.DrawString(txt, piece.font, textBrush, textRect, stringFormat);
										textBrush.Dispose();
									}
								}
								else if (line.justify == 3)
								{
									// Justified text drawn piece by piece; the last piece on the
									// line loses its trailing whitespace.
									var pieceText = piece.Text;
									if (p == pieceCount - 1)
									{
										pieceText = pieceText.TrimEnd(Array.Empty<char>());
									}
									stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
									stringFormat.Alignment = StringAlignment.Near;
									stringFormat.FormatFlags = 0;
									var textBrush = new SolidBrush(piece.color);
									var chars = new[] { new CharRange(0, pieceText.Length) };
									stringFormat.SetMeasurableCharacterRanges(chars);
									if (pieceText.Length != 0)
									{
										var ranges = g.MeasureCharacterRanges(pieceText, piece.font, textRect, stringFormat);
										var curSize = ranges[0].GetBounds(g);
										// Text measured wider than the output is drawn with a
										// horizontal scale of 1 + (width - output) / output, e.g.
										// 660 px in 600 px gives 1.1, and the transform is
										// restored afterwards.
										if (curSize.Width > outRectDev.Width)
										{
											var scaleX = ((curSize.Width - outRectDev.Width)/outRectDev.Width);
											var oldmatrix = g.Transform.Clone();
											g.ScaleTransform(1.0f + scaleX, 1.0f);
											g.DrawString(pieceText, piece.font, textBrush, textRect, stringFormat);
											g.Transform = oldmatrix;
										}
										else
										{
											// Counts runs of whitespace rather than characters, so
											// consecutive whitespace counts once.
											var num = 0;
											for (var n = 0; n < pieceText.Length; n++)
											{
												if (char.IsWhiteSpace(pieceText[n]))
												{
													num++;
													while (n != pieceText.Length - 1 && char.IsWhiteSpace(pieceText[n + 1]))
														n++;
												}
											}
											// Text without whitespace is drawn as it is,
											// far-aligned when it is the last of several pieces.
											if (num == 0)
											{
												if (pieceCount > 1 && p == pieceCount - 1)
												{
													var sf = (StringFormat)stringFormat.Clone();
													sf.Alignment = StringAlignment.Far;
													g.DrawString(pieceText, piece.font, textBrush, textRect, sf);
													stringFormat = sf;
												}
												else
												{
													g.DrawString(pieceText, piece.font, textBrush, textRect, stringFormat);
												}
											}
											else
											{
												// wsIndex holds the index of the first character of
												// each whitespace run. The free space is the
												// available width (the whole output for a single
												// piece, otherwise the piece width) minus the
												// measured width of every segment.
												var wsIndex = new int[num];
												var index = 0;
												for (var n = 0; n < pieceText.Length; n++)
												{
													if (char.IsWhiteSpace(pieceText[n]))
													{
														wsIndex[index++] = n;
														while (n != pieceText.Length - 1 && char.IsWhiteSpace(pieceText[n + 1]))
															n++;
													}
												}
												var startOfSubstring = 0;
												var clonedx = textRect.Left;
												var oldFlags = stringFormat.FormatFlags;
												stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
												float xWidthWhiteSpaces;
												if (pieceCount == 1)
													xWidthWhiteSpaces = outRectDev.Width;
												else
												{
													xWidthWhiteSpaces = piece.width * g.DpiX;
													textRect.Width = xWidthWhiteSpaces;
												}
												// Each segment runs from the start of one whitespace
												// run to the next, so every segment after the first
												// includes its leading whitespace in its measured
												// width.
												for (var n = 0; n < num; n++)
												{
													var text = pieceText.Substring(startOfSubstring, wsIndex[n] - startOfSubstring);
													if (text.Length != 0)
													{
														chars[0] = new CharRange(0, text.Length);
														stringFormat.SetMeasurableCharacterRanges(chars);
														var sizi = g.MeasureCharacterRanges(text, piece.font, textRect, stringFormat);
														var sizerect = sizi[0].GetBounds(g);
														xWidthWhiteSpaces -= sizerect.Width;
													}
													startOfSubstring = wsIndex[n];
												}
												var remainingText = pieceText.Substring(startOfSubstring);
												if (remainingText.Length != 0)
												{
													chars[0] = new CharRange(0, remainingText.Length);
													stringFormat.SetMeasurableCharacterRanges(chars);
													var sizerect2 = g.MeasureCharacterRanges(remainingText, piece.font, textRect, stringFormat)[0].GetBounds(g);
													xWidthWhiteSpaces -= sizerect2.Width;
													startOfSubstring = 0;
													// Each segment is drawn at clonedx, which then moves
													// on by the segment width plus an equal share of the
													// free space: 230 px over 2 runs adds 115 px per
													// gap. The last segment is drawn against the right
													// edge.
													for (var n = 0; n < num; n++)
													{
														var text = pieceText.Substring(startOfSubstring, wsIndex[n] - startOfSubstring);
														if (text.Length != 0)
														{
															chars[0] = new CharRange(0, text.Length);
															stringFormat.SetMeasurableCharacterRanges(chars);
															var sizerect = g.MeasureCharacterRanges(text, piece.font, textRect, stringFormat)[0].GetBounds(g);
															var pt = new PointF(clonedx, textRect.Top);
															g.DrawString(text, piece.font, textBrush, pt, stringFormat);
															clonedx += sizerect.Width + (xWidthWhiteSpaces/num);
														}
														startOfSubstring = wsIndex[n];
													}
													stringFormat.FormatFlags = oldFlags;

													if (pieceCount == 1)
														g.DrawString(remainingText, piece.font, textBrush, new PointF(outRectDev.Right - sizerect2.Width, textRect.Top), stringFormat);
													else
														g.DrawString(remainingText, piece.font, textBrush, new PointF(textRect.Right - sizerect2.Width, textRect.Top), stringFormat);
												}
											}
										}
									}
									textBrush.Dispose();
								}
								textRect.Y = oldY;
							}
							else
							{
								// The picture table positions a picture from the line top in
								// inches, the piece offset and the baseline.
								var offsetY = _pictureTable.CalculateImageYOffset(piece.pictureIndex, textRect.Y/g.DpiY + piece.yOffset, line.baseLinePos);

								_pictureTable.Render(g, piece.pictureIndex, textRect.X, offsetY * g.DpiY );
							}
						}
					}
				}
                // Moves down by the line height and stops once the drawn height from the top
                // reaches endOffset.
                textRect.Y += line.lineHeight * g.DpiY;
                if (textRect.Y - outRectDev.Top >= endOffset*g.DpiY)
                    break;
            }
            if (hintChanged)
                g.TextRenderingHint = originalHint;
        }

        /// <summary>
        /// Renders to a page with no Graphics, so justified lines take the per-piece path with
        /// justify alignment instead of word spreading.
        /// </summary>
        public void RenderToPage(Page page, PointF pageOffset, float docWidth, float startPos, float endPos)
		{
            RenderToPage(null, page, pageOffset, docWidth, startPos, endPos);
        }

        /// <summary>
        /// Draws the lines between startPos and endPos of the document, in inches, onto the page,
        /// with startPos mapped to pageOffset.Y. Coordinates stay in inches throughout. Text goes
        /// through the page's text calls with its alignment, while pictures and tables go to their
        /// own renderers.
        /// </summary>
        public void RenderToPage(Graphics graphics, Page page, PointF pageOffset, float docWidth, float startPos, float endPos)
        {
            if (_lines == null)
                return;

            var area = new RectangleF(pageOffset.X, pageOffset.Y, docWidth, endPos - startPos);
            
            var range = RectangleF.Empty;
            // range.Y is the line top on the page. It starts startPos above pageOffset.Y, so lines
            // before startPos fall above the page area.
            range.Y = pageOffset.Y - startPos;
            var count = _lines.Count;
            int i;
            for (i = 0; i < count; i++)
            {
                var line = _lines[i];
                // Lines that end above the page area are skipped; a line that crosses the top is
                // still drawn.
                if (range.Y + line.lineHeight < pageOffset.Y)
                {
                    range.Y += line.lineHeight;
                    continue;
                }
                // Stops at the first line whose top reaches endPos, allowing for rounding.
                if (range.Y - pageOffset.Y + startPos + FloatRoundError > endPos)
                {
                    break;
                }
                // oldDrawTo is the bottom of the page area; pieces are clipped to it.
                var oldDrawTo = pageOffset.Y + endPos - startPos;
                var pieceCount = line.GetPieceCount();
				var isLastLine  = false;
				if (line.justify == 3)
				{
					if (i < count - 1)
					{
						if (_lines[i+1].bParaStart)
						{
							isLastLine = true;
						}
					}
					else if (i == count - 1)
						isLastLine = true;
				}
				// Word spreading needs a Graphics for measuring. Without one, and for
				// paragraph-last lines and lines with pictures, justified lines go through the
				// piece loop.
				if (line.justify == 3
					&& !isLastLine && graphics != null && !line.ContainsImages)
				{
					RenderJustifiedLineToPage(range, line, graphics, area, page);
				}
				else
				{
					var firstX = 0.0f;
					for (var j = 0; j < pieceCount; j++)
					{
						var piece = line.GetPiece(j);

						if (j == 0)
							firstX = piece.X;

						range.X = area.Left + piece.X;
						range.Width = piece.width;
						range.Height = piece.fontHeightInch;
						if (range.Y + range.Height > oldDrawTo)
						{
							range.Height = oldDrawTo - range.Y;
						}

						// Right alignment shifts pieces by the free width, never by a negative
						// amount, then moves them left by the right indent.
						if (line.justify == 2)
						{
							var indent = (docWidth - line.contentWidth - firstX);
							if (indent <= 0)
								indent = 0.0f;
							range.X += indent;
							range.X -= line.rightIndent;
						}

						if (piece.tableIndex != -1 && piece.pictureIndex == -1)
						{
							var oldpt = new PointF(range.X, range.Y);
							_tableList.RenderToPage(page, piece.tableIndex, pageOffset, oldpt, docWidth, startPos, endPos);
						}
						else
						{
							if (piece.pictureIndex == -1)
							{
								range.Y += line.baseLinePos - piece.yOffset;

								// Trailing whitespace is dropped except on justified lines that do
								// not end their paragraph. The full piece.Text is what gets drawn;
								// the trimmed text only decides whether anything is drawn.
								string text = string.IsNullOrEmpty(piece.Text) ? string.Empty : piece.Text.TrimEnd(Array.Empty<char>());
								if (line.justify == 3 && !isLastLine)
								{
									text = piece.Text;
								}
								if (text.Length != 0)
								{
                                    RectangleF r;
                                    var dontExecute = false;
                                    // Left-aligned pieces get 0.1 in of extra width, centred ones
                                    // move right by half the free width, and a single justified
                                    // piece spans to the right edge of the document width.
                                    if ((line.justify != 1 && line.justify != 2 && line.justify != 3) || (line.justify == 3 && isLastLine))
									{
										page.TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Left;
										r = new RectangleF(range.Left, range.Top, range.Width + 0.1f, range.Height);
									}
                                    else
                                    {
                                        switch (line.justify)
                                        {
                                            case 2:
                                                page.TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Right;
                                                r = new RectangleF(range.Left, range.Top, range.Width, range.Height);
                                                break;
                                            case 1:
                                                var indent = ((docWidth - line.contentWidth - firstX)/2.0f);
                                                page.TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Center;
                                                r = new RectangleF(range.Left + indent, range.Top, range.Width, range.Height);
                                                break;
                                            case 3:
                                                page.TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Justify;
                                                r = (pieceCount == 1 
                                                    ? new RectangleF(range.Left, range.Top, docWidth - piece.X, range.Height) 
                                                    : new RectangleF(range.Left, range.Top, range.Width, range.Height));
                                                break;
                                            default:
                                                r = new RectangleF();
                                                dontExecute = true;
                                                break;
                                        }
                                    }
                                    
                                    if (!dontExecute)
                                    {
    									// The background fills the centred rectangle for centred
    									// lines and the piece range otherwise. Colours are set on
    									// the page only when they differ from its current ones.
    									if (piece.backColor != Color.Empty)
    									{
    										if (page.BackColor != piece.backColor)
    											page.BackColor = piece.backColor;
    										if (line.justify == 1)
    											page.FillRect(r.Left, r.Top, r.Width, r.Height);
    										else
    											page.FillRect(range.Left, range.Top, range.Width, range.Height);
    									}
    									if (page.ForeColor != piece.color)
    										page.ForeColor = piece.color;
    									page.Font = piece.font;
    									page.RightToLeft = (line.righttoleft != 0);

    									// Pieces with a hyperlink pass it along with their text.
    									if (!String.IsNullOrEmpty(piece.hyperlink)) 
    										page.DrawText(new [] { piece.Text }, r.Left, r.Top, r.Width, r.Height, piece.hyperlink);
    									else
    										page.DrawText(new [] { piece.Text }, r.Left, r.Top, r.Width, r.Height);
                                    }
								}
								// Undoes the baseline offset so the next piece starts from the
								// line top.
								range.Y -= line.baseLinePos - piece.yOffset;
							}
							else
							{
								// Pictures on centred lines shift right by half the free width;
								// other pictures are drawn at the piece x.
								var dx = 0.0f;
								if (line.justify == 1)
								{
									dx = (docWidth - line.contentWidth) / 2.0f;
								}
								var imageOffset = _pictureTable.CalculateImageYOffset(piece.pictureIndex,
                                                                                      range.Y + piece.yOffset, 
                                                                                      line.baseLinePos);
                                _pictureTable.RenderToPage(page, piece.pictureIndex, range.Left + dx, imageOffset);
							}
						}
					}
				}
				range.Y += line.lineHeight;
			}
		}

        /// <summary>
        /// Draws one justified line to a Graphics by spreading the free space over the whitespace.
        /// The free width is the output width minus the text start and the measured width of every
        /// word. Dividing it by the number of whitespace characters gives the gap added per
        /// character: 60 px over 4 gives 15 px. Words are drawn one at a time; underlined fonts are
        /// recreated without underline, and one line is drawn under the whole span, gaps included.
        /// </summary>
        private static void RenderJustifiedLine(Graphics g, RectangleF textRect, StringFormat stringFormat, RectangleF outRectDev, LineDesc lineDesc)
        {
            var pieceCount = lineDesc.GetPieceCount();
            
            if (pieceCount == 0)
                return;

            var whiteSpaceCount = 0;
            var textSize = SizeF.Empty;
            var originalFlags = stringFormat.FormatFlags;
            stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

            var firstLinePiece = lineDesc.GetPiece(0);

            // Positions are converted to device units with the graphics DPI.
            var sumWidth = firstLinePiece.X*g.DpiX;
            
            // A first piece of two characters ending in a tab is treated as a bullet. It is left
            // out of the spreading, and the second piece's x becomes the text start.
            var leftIndentDiffers = pieceCount > 1 && firstLinePiece.Text.Length == 2 && firstLinePiece.Text.Substring(1) == "\t";

            if (leftIndentDiffers)
            {
                sumWidth = lineDesc.GetPiece(1).X * g.DpiX;
            }

            var layoutAreaX = outRectDev.Width - sumWidth;
            var firstTraverseTextPieceIndex = FindFirstContentIndex(lineDesc.TextPieces, leftIndentDiffers);
            var lastTraverseTextPieceIndex = FindLastContentIndex(lineDesc.TextPieces, leftIndentDiffers);
            
            for (var i = 0; i < pieceCount; i++)
            {
                // First pass: counts whitespace characters in text trimmed at the first and last
                // content pieces, and subtracts each space-separated word's measured width from
                // the free width.
                var isFirstBulletPiece = (i == 0 & leftIndentDiffers);
                if (isFirstBulletPiece)
                    continue;

                var piece = lineDesc.GetPiece(i);
                textSize.Width = piece.width*g.DpiX;
                textSize.Height = (int) Math.Ceiling(piece.font.GetHeight(g));
                
                var text = GetPieceText(piece.Text, i, firstTraverseTextPieceIndex, lastTraverseTextPieceIndex);
                
                whiteSpaceCount += GetWhiteSpaceCount(text);

                #region Compute left space available on each TextPiece

                var noWhiteSpacePieceText = piece.Text.Trim();

                if (noWhiteSpacePieceText.Length == 0)
                {
                    // A whitespace-only last piece marks the piece before it as the end of the
                    // text.
                    if (i == pieceCount - 1 && i - 1 >= 0)
                    {
                        //Last piece is only tabs --> justify the end of the last text.
                        lineDesc.GetPiece(i - 1).IsLastPiece = true;
                    }
                }
                else
                {
                    var wordsInText = noWhiteSpacePieceText.Split(' ');
                    var length = wordsInText.Length;
                    textRect.Width = textSize.Width;
                    textRect.Height = piece.font.Height;
                    for (var j = 0; j < length; j++)
                    {
                        var s = wordsInText[j];
                        if (s.Length != 0)
                        {
                            var chars = new[] {new CharRange(0, s.Length)};
                            stringFormat.SetMeasurableCharacterRanges(chars);
                            chars[0] = new CharRange(0, s.Length);
                            var csfColl = g.MeasureCharacterRanges(s, piece.font, textRect, stringFormat);
                            var dims = csfColl[0].GetBounds(g);
                            layoutAreaX -= dims.Width;
                        }
                    }
                }

                #endregion Compute space available on each TextPice
            }
            // Gap per whitespace character; when there is no whitespace it is 0, so the words keep
            // their natural spacing.
            var xIncrement = whiteSpaceCount == 0 ? 0.0f : (layoutAreaX)/whiteSpaceCount;

            var pieceRange = outRectDev.X + firstLinePiece.X * g.DpiX;

            var numWhiteSpaces = 0;
            for (var i = 0; i < pieceCount; i++)
            {

                var piece = lineDesc.GetPiece(i);
                // After a bullet, drawing restarts at the second piece's own x.
                if (i == 1 & leftIndentDiffers)
                    pieceRange = outRectDev.X + piece.X*g.DpiX;
                
                textSize.Width = piece.width*g.DpiX;
                textSize.Height = (float)piece.font.Height;

                var text = GetPieceText(piece.Text, i, firstTraverseTextPieceIndex, lastTraverseTextPieceIndex);

                if (text.Length == 0) continue;

                textRect.Width = textSize.Width;
                textRect.Height = (float)piece.font.Height;
                var oldX = pieceRange;
                var oldUnderline = piece.font.Underline;
                var oldRange = textRect.Y;
                textRect.Y += (lineDesc.baseLinePos - piece.yOffset)*g.DpiY;

                Font newFont1;
                // The words are drawn with a copy of the font that has no underline; the underline
                // itself is drawn after them.
                if (oldUnderline)
                {
                    var fs2 = FontStyle.Regular;
                    if (piece.font.Bold)
                        fs2 |= FontStyle.Bold;
                    if (piece.font.Italic)
                        fs2 |= FontStyle.Italic;
                    if (piece.font.Strikeout)
                        fs2 |= FontStyle.Strikeout;
                    newFont1 = new Font(piece.font, fs2);
                }
                else
                {
                    newFont1 = new Font(piece.font, piece.font.Style);
                }

                // Each whitespace character moves on by the gap; each word is drawn and moves on
                // by its measured width.
                var collection = SplitWordsAndSingleWhiteSpace(text);
                for (var ii = 0; ii < collection.Count; ii++)
                {
                    var fragment = collection[ii];
                    if (fragment.Trim().Length == 0)
                    {
                        pieceRange += xIncrement;
                        numWhiteSpaces++;
                    }
                    else
                    {
                        var chs = new[] { new CharRange(0, fragment.Length) };
                        stringFormat.SetMeasurableCharacterRanges(chs);
                        chs[0] = new CharRange(0, fragment.Length);
                        var ctr = g.MeasureCharacterRanges(fragment, piece.font, textRect, stringFormat);
                        var r = ctr[0].GetBounds(g);

                        var textBrush = new SolidBrush(piece.color);
                        g.DrawString(fragment, newFont1, textBrush, new PointF(pieceRange, textRect.Y), stringFormat);
                        pieceRange += r.Width;
                        numWhiteSpaces++;
                        textBrush.Dispose();
                    }
                }
                var x2 = pieceRange;

                // The underline sits at the text top plus the font height minus half the descent.
                // The pen width is 8% of the point size: 0.96 for 12 pt.
                if (oldUnderline)
                {
                    var fEmHeight = piece.font.FontFamily.GetEmHeight(piece.font.Style);
                    var scale = (double)piece.font.SizeInPoints / fEmHeight;
                    var descent = (float)(piece.font.FontFamily.GetCellDescent(piece.font.Style) * scale);
                    var yRef = piece.font.GetHeight(g);
                    var yOffset2 = textRect.Y + yRef - descent / 2f;
                    var op = new Pen(piece.color);
                    op.Width = piece.font.SizeInPoints * 0.08f;
                    var x = Point.Truncate(new PointF(oldX, yOffset2));
                    var o = Point.Truncate(new PointF(x2, yOffset2));
                    g.DrawLine(op, x, o);
                    op.Dispose();
                }
                textRect.Y = oldRange;
                newFont1.Dispose();
            }
            stringFormat.FormatFlags = originalFlags;
        }

        /// <summary>
        /// Counts every whitespace character, so "a  b" gives 2. SplitWordsAndSingleWhiteSpace
        /// returns one fragment per whitespace character, so each fragment receives one share of
        /// the free width. Null gives 0.
        /// </summary>
        internal static int GetWhiteSpaceCount(string text)
        {
            return text == null ? 0 : text.Count(char.IsWhiteSpace);
        }

        /// <summary>
        /// Splits text into words and single whitespace characters, in order: "a  b c" gives "a", "
        /// ", " ", "b", " ", "c". Empty text gives an empty list.
        /// </summary>
        internal static List<string> SplitWordsAndSingleWhiteSpace(string text)
        {
            var collection = new List<string>();
            var textBuffer = new StringBuilder();

            foreach (var ch in text)
            {
                if (!char.IsWhiteSpace(ch))
                {
                    textBuffer.Append(ch);
                    continue;
                }

                if (textBuffer.Length != 0)
                {
                    collection.Add(textBuffer.ToString());
                    textBuffer.Length = 0;
                }

                collection.Add(ch.ToString(CultureInfo.InvariantCulture));
            }

            if (textBuffer.Length != 0)
            {
                collection.Add(textBuffer.ToString());
            }
            return collection;
        }

        /// <summary>
        /// Trims leading whitespace from pieces at or before the first content piece, and trailing
        /// whitespace from pieces at or after the last one. With no content pieces both indices are
        /// -1, so every piece is end-trimmed and none is start-trimmed.
        /// </summary>
        internal static string GetPieceText(string originPieceText, int index, int startIndex, int endIndex)
        {
            var pieceText = originPieceText;
            if (index <= startIndex)
            {
                pieceText = pieceText.TrimStart(Array.Empty<char>());
            }
            if (index >= endIndex)
            {
                pieceText = pieceText.TrimEnd(Array.Empty<char>());
            }
            return pieceText;
        }

        /// <summary>
        /// Returns the index of the first piece with non-whitespace text, skipping piece 0 when it
        /// is a bullet, or -1 if there is none.
        /// </summary>
        internal static int FindFirstContentIndex(IList<LineDesc.TextPiece> textPieces, bool specialBulletsCase)
        {
            for (var i = 0; i < textPieces.Count; i++)
            {
                if (HasContent(textPieces[i].Text, specialBulletsCase, i))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Content means non-whitespace text; when specialBulletsCase is set, the piece at index 0
        /// never counts.
        /// </summary>
        static bool HasContent( string text, bool specialBulletsCase, int pieceTextIndex)
        {
            if (pieceTextIndex == 0 & specialBulletsCase)
            {
                return false;
            }
            return text.Trim().Length != 0;
        }

        /// <summary>
        /// Returns the index of the last piece with content under the same rule, or -1 if there is
        /// none.
        /// </summary>
        internal static int FindLastContentIndex(IList<LineDesc.TextPiece> textPieces, bool specialBulletsCase)
        {
            for (var i = textPieces.Count - 1; i >= 0; i--)
            {
                if (HasContent(textPieces[i].Text, specialBulletsCase, i))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Page version of RenderJustifiedLine. It uses the same spacing arithmetic, measuring with
        /// the graphics and using a fixed 96 units per inch to convert between the line's inches
        /// and measured widths; textRect holds the line top in inches. The line's last word, or the
        /// last word of a piece flagged IsLastPiece, is drawn in a rectangle reaching the right
        /// edge of outRect. Other words go at their spread positions, and backgrounds are filled
        /// word by word, each with its following gap.
        /// </summary>
        internal static void RenderJustifiedLineToPage(RectangleF textRect, LineDesc lineDesc, Graphics graphics, RectangleF outRect, Page page)
        {
            var pieceCount = lineDesc.GetPieceCount();
            
            if (pieceCount == 0)
                return;

            var whiteSpaceCount = 0;
            var textSize = SizeF.Empty;

            var stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
            stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

            var firstLinePiece = lineDesc.GetPiece(0);

            // Text start in units of 1/96 in: a piece at 0.5 in gives 48.
            var sumWidth = firstLinePiece.X*96;

            var leftIndentDiffers = pieceCount > 1 && firstLinePiece.Text.Length == 2 && firstLinePiece.Text.Substring(1) == "\t";

            if (leftIndentDiffers)
            {
                sumWidth = lineDesc.GetPiece(1).X*96;
            }

            // Free width in the same units: a 6 in area starting at 0.5 in leaves 576 - 48 = 528
            // before the word widths are subtracted.
            var layoutAreaX = outRect.Width*96 - sumWidth;

            var firstTraverseTextPieceIndex = FindFirstContentIndex(lineDesc.TextPieces, leftIndentDiffers);
            var lastTraverseTextPieceIndex = FindLastContentIndex(lineDesc.TextPieces, leftIndentDiffers);

            for (var i = 0; i < pieceCount; i++)
            {
                var isFirstBulletPiece = (i == 0 & leftIndentDiffers);
                if (isFirstBulletPiece)
                    continue;

                var piece = lineDesc.GetPiece(i);
                textSize.Width = piece.width*96;
                textSize.Height = piece.font.GetHeight(graphics) + 1f;
                var text = GetPieceText(piece.Text, i, firstTraverseTextPieceIndex, lastTraverseTextPieceIndex);

                // calculating white spaces occurrences
                whiteSpaceCount += GetWhiteSpaceCount(text);

                #region Compute left space available on each TextPiece

                var noWhiteSpacePieceText = piece.Text.Trim();

                if (noWhiteSpacePieceText.Length == 0)
                {
                    if (i == pieceCount - 1 && i - 1 >= 0)
                    {
                        //Last piece is only tabs --> justify the end of the last text.
                        lineDesc.GetPiece(i - 1).IsLastPiece = true;
                    }
                }
                else
                {
                    var wordsInText = noWhiteSpacePieceText.Split(' ');
                    var length = wordsInText.Length;
                    textRect.Width = textSize.Width;
                    textRect.Height = piece.font.GetHeight(graphics) + 1f;
                    for (var j = 0; j < length; j++)
                    {
                        var word = wordsInText[j];
                        if (word.Length != 0)
                        {
                            var dims = graphics.MeasureString(word, piece.font, textRect.Size, stringFormat);
                            layoutAreaX -= dims.Width;
                        }
                    }
                }

                #endregion Compute space available on each TextPice
            }
            var xIncrement = whiteSpaceCount == 0 ? 0.0f : (layoutAreaX)/whiteSpaceCount;

            // Drawing starts at the area's left edge plus the first piece's x, in 1/96 in units.
            var pieceRange = (outRect.X + firstLinePiece.X)*96;

            var numWhiteSpaces = 0;
            for (var i = 0; i < pieceCount; i++)
            {
                var piece = lineDesc.GetPiece(i);
                if (i == 1 & leftIndentDiffers)
                    pieceRange =  (outRect.X + piece.X)*96;

                textSize.Width = piece.width * 96;
                textSize.Height = piece.font.GetHeight(graphics) + 1f;

                var text = GetPieceText(piece.Text, i, firstTraverseTextPieceIndex, lastTraverseTextPieceIndex);

                if (text.Length == 0) continue;

                textRect.Width = textSize.Width;
                textRect.Height = piece.font.GetHeight(graphics) + 1f;
                var oldX = pieceRange;
                float xWidth;
                var oldUnderline = piece.font.Underline;
                var oldRange = textRect.Y;
                // The line top in inches plus the piece's baseline offset gives the piece top.
                // Page calls take Y in inches, so X positions and sizes are divided by 96.
                textRect.Y += lineDesc.baseLinePos - piece.yOffset;

                if (page.ForeColor != piece.color)
                    page.ForeColor = piece.color;

                if (piece.backColor != Color.Empty && page.BackColor != piece.backColor)
                    page.BackColor = piece.backColor;

                var hasAddedBackColor = false;
                if (piece.backColor != Color.Empty)
                {
                    if (page.BackColor != piece.backColor)
                        page.BackColor = piece.backColor;
                    hasAddedBackColor = true;
                }

                page.TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment.Justify;
                // Underline is drawn separately
                Font newFont;
                if (oldUnderline)
                {
                    var fs = FontStyle.Regular;
                    if (piece.font.Bold)
                        fs |= FontStyle.Bold;
                    if (piece.font.Italic)
                        fs |= FontStyle.Italic;
                    if (piece.font.Strikeout)
                        fs |= FontStyle.Strikeout;
                    newFont = new Font(piece.font, fs);
                }
                else
                {
                    newFont = new Font(piece.font, piece.font.Style);
                }

                // The page gets its own copy of the font, and the local copy is disposed at the
                // end of the piece.
                page.Font = (Font) newFont.Clone();

                xWidth = pieceRange;
                var collection = SplitWordsAndSingleWhiteSpace(text);

                // Index of the last word in the piece; it decides which word is fitted to the
                // right edge.
                var lastIndex = collection.FindLastIndex(word => word.Trim().Length != 0);
                for (var k = 0; k < collection.Count; k++)
                {
                    var fragment = collection[k];
                    if (fragment.Trim().Length == 0)
                    {
                        pieceRange += xIncrement;
                        numWhiteSpaces++;
                    }
                    else
                    {
                        var sizef = graphics.MeasureString(fragment, piece.font, textRect.Size, stringFormat);
                        SolidBrush textBrush = new SolidBrush(piece.color);

                        var isLastPieceToDraw = k == lastIndex;
                        // The final word of the line is drawn from its spread position in a
                        // rectangle that stretches to the right edge, and its background covers
                        // only the word.
                        if (isLastPieceToDraw && (i == pieceCount - 1 || piece.IsLastPiece))
                        {
                            var finalTextRectangle = RectangleF.Empty;
                            finalTextRectangle.X = pieceRange;
                            finalTextRectangle.Y = textRect.Y;
                            finalTextRectangle.Width = (outRect.Right * 96) - pieceRange;
                            finalTextRectangle.Height = piece.font.GetHeight(graphics) + 1f;
                            if (hasAddedBackColor)
                            {
                                page.FillRect(xWidth/96f, textRect.Top, sizef.Width/96f, textRect.Height/96f);
                                xWidth += sizef.Width;
                            }
                            page.DrawText(new[] {fragment}, finalTextRectangle.X/96f, finalTextRectangle.Top,
                                          textRect.Width/96f, finalTextRectangle.Height/96f);
                        }
                        else
                        {
                            // Other words fill a background of their width plus one gap; the last
                            // word of a piece fills only its own width.
                            if (hasAddedBackColor)
                            {
                                var width = sizef.Width;
                                if (!isLastPieceToDraw)
                                    width += xIncrement;

                                page.FillRect(xWidth/96f, textRect.Top, width/96f, textRect.Height/96f);
                                xWidth += width;
                            }

                            page.DrawText(new[] {fragment}, pieceRange/96f, textRect.Top, (textRect.Width + 2)/96f, textRect.Height/96f);
                        }

                        pieceRange += sizef.Width;
                        numWhiteSpaces++;
                        textBrush.Dispose();
                    }
                }
                var x = pieceRange;

                // The underline is drawn as a single page line from the piece start to the last
                // drawn position. The pen width is the point size times 0.08, cast to short.
                if (oldUnderline)
                {
                    var fEmHeight = piece.font.FontFamily.GetEmHeight(piece.font.Style);
                    var scale = (double)piece.font.SizeInPoints/fEmHeight;
                    var descent = (float)(piece.font.FontFamily.GetCellDescent(piece.font.Style)*scale);
                    var yRef = piece.font.GetHeight(graphics);
                    var yOffset2 = textRect.Y*96f + yRef - descent;
                    page.PenWidth = (short)(piece.font.SizeInPoints*0.08f);
                    var p = new PointF(oldX/96f, yOffset2/96f);
                    var p2 = new PointF(x/96f, yOffset2/96f);
                    page.DrawLine(p.X, p.Y, p2.X, p2.Y);
                }
                textRect.Y = oldRange;
                newFont.Dispose();
            }
        }
		
        #region ICloneable Members

		/// <summary>
		/// Builds a formatter that shares the font table and holds clones of the stylesheet,
		/// paragraph list, text buffer, runs, pictures and tables, plus new lists for colours and
		/// hyperlinks. The line list is a new list over the same LineDesc objects, so both
		/// formatters share the lines. The font cache starts empty.
		/// </summary>
		public object Clone()
		{
			var formatter = new WPFormatter(_fontTable);
			if (_styleSheet != null)
			{
				formatter._styleSheet = (WpStyleSheet) _styleSheet.Clone();
			}
			if (_paraList != null)
			{
				formatter._paraList = (WPParaList) _paraList.Clone();
			}
			if (_colorTable != null)
			{
				formatter._colorTable = new List<int>(_colorTable);
			}
			if (_textBuffer != null)
			{
				formatter._textBuffer = (WpTextBuffer) _textBuffer.Clone();
			}
			if (_textRuns != null)
			{
				formatter._textRuns = (WPTextRunList) _textRuns.Clone();
			}
            if (_pictureTable != null)
            {
                formatter._pictureTable = (RichText.PictureTable) _pictureTable.Clone();
            }
            if (_tableList != null)
            {
                formatter._tableList = (WPTableList) _tableList.Clone();
            }
            if (_lines != null)
            {
                formatter._lines = new List<LineDesc>(_lines);
            }
            if (_hyperlinks != null)
            {
                formatter._hyperlinks = new List<string>(_hyperlinks);
            }
            formatter._documentHeight = _documentHeight;
			return formatter;
		}

		#endregion

        #region Internal methods used for debug

        /// <summary>
        /// Returns the live line list, not a copy.
        /// </summary>
        internal List<LineDesc> Lines
        {
            get { return _lines; }
        }

        /// <summary>
        /// Calls to this method, including the evaluation of their arguments, are removed from
        /// builds without the DEBUG symbol.
        /// </summary>
        [Conditional("DEBUG")]
        internal void DebugLines(LineDesc lineDesc)
        {
            var piecesCount = lineDesc.GetPieceCount();
            var i = 0;
            while (i < piecesCount)
            {
                lineDesc.GetPiece(i);
                i++;
            }
        }

        [Conditional("DEBUG")]
        internal void DebugString(string message)
        {
        }

		#endregion

		/// <summary>
		/// Turns "\r\n" and a lone "\n" into "\r": "a\r\nb\nc" becomes "a\rb\rc". Replacing "\r\n"
		/// first keeps each pair from becoming two breaks. Null, empty or break-free input is
		/// returned unchanged.
		/// </summary>
		private static string NormalizeLineFeeds(string inputString)
		{
			if (string.IsNullOrEmpty(inputString) || inputString.IndexOfAny(new[] {'\n', '\r'}) < 0)
				return inputString;

			return inputString.Replace("\r\n", "\r")
				.Replace("\n", "\r");
		}
    }
}
