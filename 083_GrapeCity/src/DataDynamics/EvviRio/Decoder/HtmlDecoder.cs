/*
 * Converts an HTML fragment or stream into a series of formatting and content calls on an
 * ITextDecodeEvents target: paragraph and character format syncs, inserted text, pictures,
 * hyperlinks, list bullets and table start, row, cell and end events. A constructor wraps the
 * input in an htmlRoot element, parses it through WebPage into an XmlDocument and records any
 * failure in an error collection. Decode then walks that tree with the recursive ParseHtmlNode.
 * For each element it changes one CharFormat and one ParaFormat on the way in, recurses into the
 * children, and undoes its changes on the way out. Stacks, lists and counters shared across the
 * recursion hold saved formats, colors, bold state, margins, list numbering and table nesting, so
 * start and end steps must stay paired. Helper methods turn HTML and CSS lengths, font sizes,
 * colors and border shorthands into twips (1440 per inch), inches or format fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing.Imaging;
using GrapeCity.QuaveRen.Extensibility;
using Image = System.Drawing.Image;

using DataDynamics.EvviRio.Decoder.Sgml;
using System.Diagnostics;

// theDocumentation: Hope the code will look less confusing if we use the following nomenclature
// "element" and "tag" used interchangeably
// "attribute" only refers to xml attributes ,unless specifically mentioned.
// "attributeValue" refers to whatever value is assigned to a given xmlAttribute 
namespace DataDynamics.EvviRio.Decoder
{
    /// <summary>
    /// One instance carries all state for a single walk; the counters, stacks and trackers are set
    /// up by Initialize in the text and stream constructors, and nothing in Decode resets them
    /// between calls.
    /// </summary>
    internal class HtmlDecoder : IDisposable
    {
        /// <summary>
        /// Internal code for each CSS property name GetStyleAtrribute recognises;
        /// SetStyleAttributes switches on it. WordSpacing, LetterSpacing and VerticalAlign have no
        /// case in that switch, so those properties are read and dropped, as is None for any
        /// unknown name.
        /// </summary>
        private enum CssEnum
        {
            None = 0,
            TextAlign = 1,
            LineHeight = 2,
            TextIndent = 3,
            FontFamily = 4,
            FontSize = 5,
            FontStyle = 6,
            MarginTop = 7,
            MarginBottom = 8,
            MarginLeft = 9,
            MarginRight = 10,
            Margin = 11,
            WordSpacing = 12,
            LetterSpacing = 13,
            VerticalAlign = 14,
            PaddingTop = 15,
            PaddingRight = 16,
            PaddingBottom = 17,
            PaddingLeft = 18,
            Padding = 19,
            BorderTopWidth = 20,
            BorderRightWidth = 21,
            BorderBottomWidth = 22,
            BorderLeftWidth = 23,
            BorderWidth = 24,
            BorderColor = 25,
            BorderStyle = 26,
            BorderTop = 27,
            BorderRight = 28,
            BorderBottom = 29,
            BorderLeft = 30,
            Border = 31,
            BorderSpacing = 32,
            Width = 33,
            TableLayout = 34,
            Height = 35,
            Color = 36,
            TextDecoration = 37,
        }

        /// <summary>
        /// Snapshot of the row, cell and table counters pushed on _cellStack when a table opens
        /// inside a cell or inside another table; a non-empty _cellStack is what makes the tr, td
        /// and th handlers skip building rows and cells for the inner table.
        /// </summary>
        struct NestedCellIndex
        {
            internal int RowI;
            internal int ColI;
            internal int TableI;
        }

        /// <summary>
        /// HTML size step on the 1–7 scale used as the default;
        /// ConvertHTagsFontSizeToRtfFontSizeInPoints maps 3 to 24, which is also the value 12pt CSS
        /// text ends up with in fontSizeH.
        /// </summary>
        private const int BASE_FONT_SIZE = 3;
        private const string DEFAULT_HTML_FONT = "Times New Roman";
        /// <summary>
        /// Twips returned by ConvertImgUnitsToTwips when an img size is missing or cannot be
        /// parsed; 3000 twips is about 2.08 inches.
        /// </summary>
        private const float DEFAULT_IMAGE_LENGTH = 3000f;
        private const string DEFAULT_PRE_TAG_FONT = "Courier New";
        /// <summary>
        /// HTML size step for pre text and for small; step 2 maps to 20 in fontSizeH.
        /// </summary>
        private const int DEFAULT_PRE_TAG_FONTSIZE = 2;
        /// <summary>
        /// Inches between list nesting levels; ApplyListParaBounds turns 0.5 into 720 twips, and
        /// SetTabstopForListItems has a branch keyed to exactly 0.5.
        /// </summary>
        private const float DEFAULT_TAB_STOP = 0.5f;
        /// <summary>
        /// Written after each ordered list number, before the tab that separates it from the item
        /// text.
        /// </summary>
        private const string DOT = ".";
        private const int HTML_FONTSIZE_TO_RTF_FONTSIZE_FACTOR = 2;
        /// <summary>
        /// Twips of hanging indent for list items: the left indent gets this amount added and the
        /// first line is pulled back by the same amount, so bullets sit in the gap.
        /// </summary>
        private const int ListBulletMargin = 359;
        /// <summary>
        /// Twips before and after a p paragraph by default, roughly 0.08 inch;
        /// ResetParaformatAfterBefore with any value other than 0 also applies it.
        /// </summary>
        private const int PARAGRAPH_SPACING = 114;
        private const int POINT_TO_TWIPS = 20;
        /// <summary>
        /// Divides twip results wherever a table, cell, border, padding or spacing field expects
        /// inches; for example 9000 twips becomes 6.25.
        /// </summary>
        private const float TWIPS_PER_INCH = 1440.0f;
        private const char SINGLE_QUOTE = '\'';

        /// <summary>
        /// Text color indices saved by the body, font and p start steps; each of those sets
        /// mustPopCharFormat so the matching pop happens after the children are parsed.
        /// </summary>
        private Stack<short> _colorIndexStack;
        /// <summary>
        /// Cell index within the current top-level row; -1 means no cell is open. Incremented at td
        /// or th start and decremented at its end.
        /// </summary>
        private int _cellCounter = -1;
        /// <summary>
        /// Current top-level cell, non-null only between a td or th start and its end. While set, a
        /// nested table start is treated as nested, and SetStyleAttributes sends padding and border
        /// values to this cell.
        /// </summary>
        private WPTableCell _cell;

        // For tables
        private Stack _cellStack;
        /// <summary>
        /// Full copies of CharFormat taken by PushCharFormatState; every push in ParseHtmlNode has
        /// a matching PopCharFormatState at the element's end, and an unmatched pop would fail on
        /// the empty stack.
        /// </summary>
        private Stack<CharFormat> _charFormatStack;
        private bool _disposed;
        private GrapeCity.QuaveRen.CellAlignmentTypes _rtVAlign = GrapeCity.QuaveRen.CellAlignmentTypes.Center;
        /// <summary>
        /// Error text collected during parsing and conversion. Decode does nothing while it holds
        /// entries from construction, and several helpers compare its count before and after a
        /// conversion to learn whether a token failed to parse.
        /// </summary>
        private HTMLErrorCollection _errors;

        /// <summary>
        /// Path of the HTML source; GetImageAfterException uses the part before its last backslash
        /// as the folder for relative image paths.
        /// </summary>
        private string _filePath;
        /// <summary>
        /// Maps a font face name to the index ExternalMergeFont returned for it, so each face is
        /// merged into the target's font table once and later uses reuse the index.
        /// </summary>
        private Hashtable _fontNameToIndexMap;
        /// <summary>
        /// Set by the table cellpadding attribute so that a later style attribute on the same table
        /// keeps the cellpadding value instead of its own; cleared once the table's attributes are
        /// read.
        /// </summary>
        private bool _hasPaddingChanged;
        /// <summary>
        /// Same role as _hasPaddingChanged, for cellspacing versus the style's border-spacing.
        /// </summary>
        private bool _hasSpacingChanged;

        /// <summary>
        /// Markup text kept after parsing; for string input it is the parsed document's OuterXml,
        /// for stream input it is set by VerifyInput.
        /// </summary>
        private string _htmlText;

        // Contents
        private ITextDecodeEvents _iRichText;

        /// <summary>
        /// True while list item content is being parsed; it stops text nodes from getting the extra
        /// loose-list indent and changes how p elements break paragraphs.
        /// </summary>
        private bool _isLiTag;

        /// <summary>
        /// True inside pre; text keeps its line breaks and p elements inside get no paragraph
        /// spacing.
        /// </summary>
        private bool _isPreTag;
        /// <summary>
        /// True between a title start and end; text nodes are dropped while it is set.
        /// </summary>
        private bool _isTitleTag;

        /// <summary>
        /// for keeping track of what margin is set for which paragraph
        /// </summary>
        private ArrayList _marginBottomTracker;

        /// <summary>
        /// Like the other margin trackers, holds one entry per margin value set by a style; the p
        /// handler tests the top and bottom tracker counts to decide whether default spacing
        /// applies, and pops them at the p end.
        /// </summary>
        private ArrayList _marginLeftTracker;
        private ArrayList _marginRightTracker;
        private ArrayList _marginTopTracker;

        /// <summary>
        /// for keeping track of current work
        /// </summary>
        private int _olLevel;

        /// <summary>
        /// Number of _olStack entries the current ordered list has pushed. The ol start sets it to
        /// 0 so the first li reads the top of the stack instead of pushing; each li then adds one.
        /// It is 1 outside any ordered list.
        /// </summary>
        private int _olNumericCounter = 1;
        /// <summary>
        /// Numbering values for ordered lists; the top entry is the last number issued, stored as
        /// an int that may be a character code such as 49 for '1'.
        /// </summary>
        private Stack _olStack;
        /// <summary>
        /// Text last inserted in the current paragraph, or null right after EndParagraph;
        /// ProcessInputText uses it to drop a leading space at the start of a paragraph or after
        /// text ending in a space.
        /// </summary>
        private string _lastParaString;
        /// <summary>
        /// Maps an ordered list nesting level to the character code of its numbering type ('1',
        /// 'a', 'A', 'i' or 'I').
        /// </summary>
        private Hashtable _bulletMapPerLevel;
        /// <summary>
        /// Text buffer that DebugPrint appends to.
        /// </summary>
        private StringBuilder _output;
        /// <summary>
        /// Row object for the current top-level tr; replaced with a fresh one at each tr end.
        /// </summary>
        private WPTableRow _row;
        /// <summary>
        /// Row index within the current top-level table; -1 means no row is open.
        /// </summary>
        private int _rowCounter = -1;
        /// <summary>
        /// One true entry per open b, strong or heading element; text nodes take their bold flag
        /// from the last entry, so bold from &lt;h1&gt;&lt;b&gt;x&lt;/b&gt; y&lt;/h1&gt; survives
        /// for y.
        /// </summary>
        private ArrayList _boldTagForHTagsList;
        /// <summary>
        /// Current top-level table, or null outside tables; SetStyleAttributes and HandleMargins
        /// write table settings to it.
        /// </summary>
        private WPTable _table;
        /// <summary>
        /// Table depth: -1 outside tables, 0 inside a top-level table, 1 or more inside nested
        /// ones.
        /// </summary>
        private int _tableCounter = -1;
        /// <summary>
        /// Top-level tables in the order they were started.
        /// </summary>
        private Stack _tableStack;
        /// <summary>
        /// text-indent values from style attributes; a p end removes the last and restores the one
        /// before it, or 0 when none is left.
        /// </summary>
        private ArrayList _textIndentList;
        /// <summary>
        /// One entry per open font element that has a style attribute; while any entry exists,
        /// text-indent in a style is ignored.
        /// </summary>
        private ArrayList _textIndentListInFontTag;
        /// <summary>
        /// Alignment from the current tr's align attribute, copied into each new cell; _trjc holds
        /// the matching paragraph justification code (0 left, 1 center, 2 right). Both reset at tr
        /// end.
        /// </summary>
        private GrapeCity.QuaveRen.CellAlignmentTypes _trAlign;
        private byte _trjc;
        /// <summary>
        /// Nesting depth of ul elements; added to the ol depth to get the total list depth.
        /// </summary>
        private int _ulLevel;
        /// <summary>
        /// Available width in inches, given to Decode; percentages of lengths are taken from it, as
        /// _width × 1440 twips.
        /// </summary>
        private float _width;
        /// <summary>
        /// Parsed markup, rooted at the htmlRoot wrapper element.
        /// </summary>
        private XmlDocument _xmlDocument;
        /// <summary>
        /// Twip position of the tab stop for the current list depth, produced by
        /// SetTabstopForListItems; set back to 0 when the outermost list ends.
        /// </summary>
        private int _tabStopCounter;

        public HtmlDecoder()
        {
        }

        /// <summary>
        /// Parses the markup at once; if parsing fails the constructor throws ApplicationException,
        /// and the detailed reason stays in the private error list.
        /// </summary>
        public HtmlDecoder(string htmlText)
        {
            Initialize();
            if (!Init(htmlText))
                throw new ApplicationException("Couldnt initialize the HtmlDecoder");
        }


        /// <summary>
        /// A null encoding falls back to UTF-8; the stream is read in full and wrapped in an
        /// htmlRoot element before parsing.
        /// </summary>
        public HtmlDecoder(Stream stream, Encoding encoding)
        {
            if (encoding == null)
                encoding = Encoding.UTF8;
            Initialize();
            if (!Init(stream, encoding))
                throw new ApplicationException("Couldnt initialize the HtmlDecoder");
        }

        /// <summary>
        /// Returns an empty string rather than null when no markup text has been stored.
        /// </summary>
        internal string HtmlText
        {
            get
            {
                if (_htmlText == null)
                    _htmlText = "";
                return _htmlText;
            }
        }

        /// <summary>
        /// Debug text gathered by DebugPrint.
        /// </summary>
        internal StringBuilder Output
        {
            get { return _output; }
        }

        /// <summary>
        /// Setting this before Decode lets relative image paths resolve against the folder of the
        /// HTML source.
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }
        /// <summary>
        /// Consulted first when an image path is not an absolute URI or the file is not found; a
        /// resource with a stream wins over the file system.
        /// </summary>
        internal ResourceLocator ResourceLocator { get; set; }
        #region IDisposable Members

        /// <summary>
        /// Releases references through Dispose(true) and tells the garbage collector no finalizer
        /// work is needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Returns without emitting anything when construction recorded errors; otherwise stores
        /// the target and width and walks the whole document, sending every format change and
        /// content piece to target.
        /// </summary>
        public void Decode(ITextDecodeEvents target, float width)
        {
            if (_errors.Count > 0)
                return;
            if (target == null)
                throw new ArgumentNullException("target", "target is null");
            _iRichText = target;
            _width = width;
            ParseHtml();
        }

        /// <summary>
        /// String input goes to the three-argument Init with no stream; VerifyInput adds the
        /// htmlRoot wrapper.
        /// </summary>
        private bool Init(string htmlText)
        {
            return Init(htmlText, null, null);
        }
        /// <summary>
        /// Builds a new byte buffer of wrapper start tag, input bytes and wrapper end tag, each
        /// encoded with the same encoding, then parses that.
        /// </summary>
        private bool Init(Stream stream, Encoding encoding)
        {

            // The wrapper tags are encoded with the caller's encoding so that their bytes match
            // the rest of the buffer; with UTF-16, for example, each tag character takes two
            // bytes.
            var htmlRootStart = (encoding ?? Encoding.UTF8).GetBytes("<htmlRoot>");
            var htmlRootEnd = (encoding ?? Encoding.UTF8).GetBytes("</htmlRoot>");
            if (encoding == null)
                encoding = Encoding.UTF8;
            var defaultStream = new MemoryStream();
            // The buffer is sized from Stream.Length, so the stream has to support Length, and it
            // is filled with a single Read call.
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            var newBuffer = new byte[htmlRootStart.Length + buffer.Length + htmlRootEnd.Length];

            Array.Copy(htmlRootStart, 0, newBuffer, 0, htmlRootStart.Length);
            var destinationIndex = htmlRootStart.Length;

            Array.Copy(buffer, 0, newBuffer, destinationIndex, buffer.Length);
            destinationIndex += buffer.Length;

            Array.Copy(htmlRootEnd, 0, newBuffer, destinationIndex, htmlRootEnd.Length);


            defaultStream.Write(newBuffer, 0, newBuffer.Length);
            defaultStream.Position = 0;
            // htmlInput is null here, so the stream path is taken and VerifyInput(stream) stores
            // _htmlText.
            return Init(null, defaultStream, encoding);
        }
        /// <summary>
        /// Returns true only when a document was produced; a null document or an XmlException
        /// yields false, which the constructors turn into an exception.
        /// </summary>
        private bool Init(string htmlInput, Stream stream, Encoding encoding)
        {
            var retVal = false;
            try
            {
                _xmlDocument = GetXmlDocument(htmlInput, stream, encoding);
                if (_xmlDocument == null)
                {
                    retVal = false;
                    return retVal;
                }
                // For string input the stored text is the parsed document's OuterXml, so it
                // includes the htmlRoot wrapper and the parser's normalised markup.
                if (htmlInput != null)
                    _htmlText = _xmlDocument.OuterXml;
                retVal = true;
            }
            catch (XmlException ex1)
            {
                // Only the stack trace goes into the error list; the line and position of the
                // XmlException are not added to it.
                _errors.Add("XMLException: Error while reading and loading the doc: Init(): " +
                            ex1.StackTrace);
                var topMsg = new StringBuilder();
                var myMessage = "The document failed to load. The possible reasons could be: ";
                topMsg.Append(myMessage);
                myMessage = "<, > & should be encoded as html entity; ";
                topMsg.Append(myMessage);
                myMessage = "The tags should be enclosed within matching < and >.; ";
                topMsg.Append(myMessage);
                myMessage = "Html tags has to be closed with the end tag </tag> ;";
                topMsg.Append(myMessage);
                myMessage =
                    "Tags are case sensitive. the start and end tag should match in case sensitivity;";
                topMsg.Append(myMessage);
                myMessage = "The error occured @lineNumber: " + ex1.LineNumber + " @position: " +
                            ex1.LinePosition;
                topMsg.Append(myMessage);
                retVal = false;
            }
            return retVal;
        }
        /// <summary>
        /// String input takes priority; the stream is used only when htmlInput is null, and a null
        /// result means verification failed.
        /// </summary>
        private XmlDocument GetXmlDocument(string htmlInput, Stream stream, Encoding encoding)
        {
            XmlDocument xmlDocument = null;

            //added this for verifying that the markup is well formed and to convert it into 
            // only lower case..will use the instance variable to read attributes..saves 
            // tokenizing time, altho comparison is case sensitive.
            if (htmlInput != null)
                xmlDocument = VerifyInput(htmlInput);
            else if (stream != null)
            {
                //if encoding is not specified
                if (encoding != null)
                    xmlDocument = VerifyInput(stream, encoding);
                else
                    xmlDocument = VerifyInput(stream, null);
            }
            return xmlDocument;
        }
        /// <summary>
        /// Wrapping the fragment in htmlRoot gives one root element even when the input has several
        /// top-level elements or loose text.
        /// </summary>
        private XmlDocument VerifyInput(string html)
        {
            // instead of whitespace we can put our own container tag.
            // with this we wouldnt have to create an xml
            var xmlString = "<htmlRoot>" + html + "</htmlRoot>";
            WebPage webPage;
            try
            {
                webPage = new WebPage(xmlString);
                return webPage.Document;
            }
            catch (XmlException exception)
            {
                // The failure is kept as an error entry and null is returned, so Init reports
                // false.
                _errors.Add("Verification Failed: " + exception.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Parses the already wrapped stream and keeps its OuterXml as the markup text; on an
        /// XmlException the text is cleared and null is returned.
        /// </summary>
        private XmlDocument VerifyInput(Stream stream, Encoding encoding)
        {
            WebPage webPage;
            try
            {
                webPage = new WebPage(stream, encoding);
                _htmlText = webPage.Document.OuterXml;
                return webPage.Document;
            }
            catch (XmlException exception)
            {
                _htmlText = "";
                _errors.Add("Verification Failed: " + exception.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Sets up the starting character and paragraph formats, then parses each top-level node
        /// under the wrapper element with both formats and all dirty flags false.
        /// </summary>
        private void ParseHtml()
        {
            try
            {
                var charFormat = new CharFormat();
                var paraFormat = new ParaFormat();

                // set deault font color
                _iRichText.ExternalMergeColor(Color.Black, out var color);

                charFormat.textColor = (short)color;
                // set default font face of html
                var defaultFontEntry = new FontEntry();
                defaultFontEntry.m_faceName = DEFAULT_HTML_FONT;
                // The default face is merged and cached so a later font face="..." with the same
                // name reuses the index.
                _iRichText.ExternalMergeFont(defaultFontEntry, out var mergedIndex);
                _fontNameToIndexMap[defaultFontEntry.m_faceName] = mergedIndex;
                charFormat.iFontIndex = (short)mergedIndex;
                // set default font size of html
                charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE);
                // set default vertical spacing of paragraphs
                paraFormat.dyaBefore = 0;
                paraFormat.dyaAfter = 0;
                // set deault tabstop
                paraFormat.dxTab = new List<int>();
                paraFormat.tabDesc = new List<byte>();
                paraFormat.dxTab.Add(360);
                paraFormat.tabDesc.Add(0);

                // DocumentElement is the htmlRoot wrapper added during construction, so these are
                // the fragment's own top-level nodes.
                foreach (XmlNode node in _xmlDocument.DocumentElement.ChildNodes)
                    ParseHtmlNode(node, charFormat, paraFormat, false, false, false);
            }
            catch (XmlException exception)
            {
                // Only XmlException is turned into an error entry here; other exception types
                // leave Decode.
                _errors.Add("Error in ParseHtml(): " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Handles one node in three phases: a start step that changes charFormat and paraFormat or
        /// emits content for this element, a recursive call for every child, and an end step that
        /// restores what the start step changed. isChpDirty and isParDirty say that a format change
        /// has not yet been sent to the target; they are passed by value, so a child clearing them
        /// does not affect its parent. wasUnderlined is true when an ancestor set the underline, so
        /// inner end steps leave it on.
        /// </summary>
        private void ParseHtmlNode(XmlNode node, CharFormat charFormat, ParaFormat paraFormat,
                                   bool isChpDirty, bool isParDirty, bool wasUnderlined)
        {
            if (node == null)
                return;

            // Lower-cased, trimmed node name, "#text" for text nodes; both the start switch and
            // the end chain below compare against it.
            var imageName = node.Name.ToLower(CultureInfo.InvariantCulture).Trim();
            // Set by body, font and p, which push the current text color; the color is popped once
            // the children are done.
            var mustPopCharFormat = false;
            // Set when this element turned underline on (u, or text-decoration: underline in a
            // style), so its end step may turn it off.
            var isUnderlined = false;
            switch (imageName)
            {
                case "#text":
                    {
                        // Text inside title never reaches the target.
                        if (_isTitleTag)
                            break;

                        var text = node.InnerText.ToString();
                        var chArrayTxt = text.ToCharArray();
                        // An open b, strong or heading forces the bold flag from the last entry of
                        // the bold list onto this text.
                        if (_boldTagForHTagsList.Count >= 1)
                        {
                            charFormat.bBold = (bool)_boldTagForHTagsList[_boldTagForHTagsList.Count - 1];
                            isChpDirty = true;
                        }

                        // Handling li
                        if (_ulLevel + _olLevel > 0 && !_isLiTag)
                        {
                            var listIndent = (int)ConvertHtmlUnitsToTwips(".25in");
                            paraFormat.dxaLeft += listIndent;
                            EndParagraph();
                        }


                        // Check text
                        if ((!isChpDirty) && (!isParDirty))
                        {
                            _iRichText.SyncCharFormat(charFormat);
                            _iRichText.SyncParaFormat(paraFormat);
                        }

                        // Sync formats.
                        if (isChpDirty)
                        {
                            _iRichText.SyncCharFormat(charFormat);
                            isChpDirty = false;
                        }

                        if (isParDirty)
                        {
                            _iRichText.SyncParaFormat(paraFormat);
                            isParDirty = false;
                        }

                        // Outside pre, whitespace runs collapse to one space and a leading space
                        // is dropped at the start of a paragraph; an empty result inserts nothing.
                        if (!_isPreTag)
                        {
                            text = ProcessInputText(text);
                            text = ConvertWhiteSpaces(text);
                            if (text.Length != 0)
                                _iRichText.ExternalInsertString(text);
                        }
                        else
                        {
                            // In pre, a leading CRLF is removed and the text is split at carriage
                            // returns; the first piece uses the current spacing, and every later
                            // piece zeroes the before and after spacing before it is inserted.
                            var lineBreak = string.Concat(char.ToString('\r'), char.ToString('\n'));
                            text = ConvertWhiteSpaces(text);
                            if (text.StartsWith(lineBreak))
                                text = text.Remove(0, 2);

                            var subStrings = text.Split(('\r'));
                            for (var i = 0; i < subStrings.Length; i++)
                            {
                                var val = subStrings[i];
                                if (val == null) continue;
                                if (i == 0)
                                {
                                    if (val.Length != 0)
                                    {
                                        _iRichText.ExternalInsertString(val);
                                        _iRichText.SyncParaFormat(paraFormat);
                                    }
                                }
                                else
                                {
                                    if (val.Length != 0)
                                    {
                                        paraFormat.dyaAfter = 0;
                                        paraFormat.dyaBefore = 0;
                                        _iRichText.SyncParaFormat(paraFormat);
                                        _iRichText.ExternalInsertString(val);
                                    }
                                    else
                                    {
                                        paraFormat.dyaAfter = 0;
                                        paraFormat.dyaBefore = 0;
                                        _iRichText.ExternalInsertString(val);
                                        _iRichText.SyncParaFormat(paraFormat);
                                    }
                                }
                            }
                        }
                        break;
                    }
                case "title":
                    // Only marks the title as open; its text is dropped by the #text case and the
                    // flag clears at the title end.
                    _isTitleTag = true;
                    break;
                case "body":
                    {
                        // The text color is saved so the body's text attribute applies only to its
                        // own content.
                        mustPopCharFormat = true;
                        _colorIndexStack.Push(charFormat.textColor);
                        var backPictInfo = new PictInfo();
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            var addBorderColor = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (addBorderColor)
                            {
                                case "bgcolor":
                                    var bgColor = GetColorValues(attribute.Value);
                                    break;
                                case "background":
                                    PictInfo.PictureType pType;
                                    var backImage = GetImageInfoFromImgTag(attribute, out pType);
                                    backPictInfo.pictType = pType;
                                    break;
                                // The text attribute merges the color into the target's color
                                // table and uses its index; an unknown color leaves the current
                                // color in place.
                                case "text":
                                    var textColor = GetColorValues(attribute.Value);
                                    if (textColor != Color.Empty)
                                    {
                                        _iRichText.ExternalMergeColor(textColor, out var merge);
                                        charFormat.textColor = (short)merge;
                                    }
                                    isChpDirty = true;
                                    break;
                                case "topmargin":
                                    var topMarginInTwips = (int)ConvertHtmlUnitsToTwips(attribute.Value);
                                    break;
                                // leftmargin is converted to twips and passed to the target as the
                                // left margin; a bare number counts as pixels, so 10 gives 150.
                                case "leftmargin":
                                    var leftMarginInTwips = (int)ConvertHtmlUnitsToTwips(attribute.Value);
                                    _iRichText.SetLeftMargin(leftMarginInTwips);
                                    break;
                            }
                        }
                    }
                    break;
                // Saves both the text color and the whole character format, so everything a font
                // element changes is undone at its end.
                case "font":
                    {
                        var tagFontEntry = new FontEntry();
                        // the font color tag should be pushed to the stack
                        // because the end tag might not occur in the end
                        _colorIndexStack.Push(charFormat.textColor);
                        mustPopCharFormat = true;
                        PushCharFormatState(charFormat);

                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            var addBorderColor = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (addBorderColor)
                            {
                                // The face name is looked up in the font cache; a new face is
                                // merged into the target once and cached, so repeated faces share
                                // one index.
                                case "face":
                                    tagFontEntry.m_faceName = attribute.Value;
                                    if (_fontNameToIndexMap.Contains(tagFontEntry.m_faceName))
                                    {
                                        var index = (int)_fontNameToIndexMap[tagFontEntry.m_faceName];
                                        charFormat.iFontIndex = (short)index;
                                        isChpDirty = true;
                                    }
                                    else
                                    {
                                        var mergeIndex = 0;
                                        _iRichText.ExternalMergeFont(tagFontEntry, out mergeIndex);
                                        _fontNameToIndexMap[tagFontEntry.m_faceName] = mergeIndex;
                                        charFormat.iFontIndex = (short)mergeIndex;
                                        isChpDirty = true;
                                    }
                                    break;
                                // Uses the 1–7 size scale with relative forms: "+1" becomes 3 + 1
                                // = 4 and maps to 27, "-5" is clamped to step 1 and maps to 15,
                                // and anything above 7 maps to 72.
                                case "size":
                                    charFormat.fontSizeH = (short)ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(attribute.Value, BASE_FONT_SIZE, charFormat);
                                    break;
                                case "color":
                                    {
                                        HandleMiscellaneous(CssEnum.Color, attribute.Value, ref charFormat, ref isChpDirty, ref paraFormat, ref isParDirty);
                                        break;
                                    }
                                // SetStyleAttributes sets all three flags to false before parsing,
                                // so dirty flags are set again afterwards; the dxaLeft entry marks
                                // an open styled font, which makes nested text-indent values be
                                // ignored.
                                case "style":
                                    SetStyleAttributes(attribute, BASE_FONT_SIZE, paraFormat, charFormat, tagFontEntry, out isChpDirty, out isParDirty, out isUnderlined, tagName: imageName);
                                    _textIndentListInFontTag.Add(paraFormat.dxaLeft);
                                    isParDirty = true;
                                    break;
                            }
                        }

                        // The character format is marked dirty in every case, so the next text run
                        // syncs the font's changes.
                        isChpDirty = true;

                        break;
                    }

                // basefont is accepted but has no effect.
                case "basefont":
                    break;
                // Inserts a carriage return; the end step then closes the paragraph with zero
                // spacing after it.
                case "br":
                    isParDirty = true;
                    _iRichText.ExternalInsertChar('\r');
                    break;
                case "b":
                    // Bold is set on the current format and recorded in the bold list, which the
                    // end step pops.
                    charFormat.bBold = true;
                    isChpDirty = true;
                    // for tags which look like <h1><b>Main</b> Topic</h1>
                    _boldTagForHTagsList.Add(charFormat.bBold);
                    break;
                case "strong":
                    charFormat.bBold = true;
                    isChpDirty = true;
                    // for tags which look like <h1><strong>Main</strong> Topic</h1>
                    _boldTagForHTagsList.Add(charFormat.bBold);
                    break;
                case "i":
                    charFormat.bItalic = true;
                    isChpDirty = true;
                    break;
                case "span":
                    // The saved format is restored at the span end whether or not a style
                    // attribute was present.
                    PushCharFormatState(charFormat);
                    var spanStyleAttribute = node.Attributes["style"];
                    if (spanStyleAttribute != null)
                    {
                        SetStyleAttributes(spanStyleAttribute, BASE_FONT_SIZE, paraFormat, charFormat, null, out isChpDirty, out isParDirty, out isUnderlined, tagName: imageName);
                        isChpDirty = true;
                    }
                    break;
                case "em":
                    charFormat.bItalic = true;
                    isChpDirty = true;
                    break;
                // tt is accepted but leaves the format unchanged.
                case "tt":
                    break;
                // Steps the current size to the next one in the size table, for example 24 to 27;
                // the saved format restores the old size at the end.
                case "big":
                    PushCharFormatState(charFormat);
                    charFormat.fontSizeH = (short)GetNextFontSizeforHTags(charFormat.fontSizeH);
                    isChpDirty = true;
                    break;
                case "small":
                    // small sets size step 2 (20); the end step sets the base size 24 again rather
                    // than the earlier size.
                    charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(DEFAULT_PRE_TAG_FONTSIZE);
                    isChpDirty = true;
                    break;
                case "u":
                    // underlineStyle 1 turns underline on.
                    charFormat.underlineStyle = 1;
                    isChpDirty = true;
                    // if u is the enclosing element then dont remove the underline when then end tag is hit
                    isUnderlined = true;
                    break;
                case "hr":
                    // is an empty element. dont remove the tag at /hr
                    break;
                // Every heading syncs both formats and ends the paragraph so it starts on its own
                // line, saves the character format and turns bold on; the size step is 6 for h1
                // down to 1 for h6 and h7, which maps to 48, 36, 27, 24, 20, 15 and 15.
                case "h1":
                    _iRichText.SyncParaFormat(paraFormat);
                    _iRichText.SyncCharFormat(charFormat);
                    EndParagraph();
                    PushCharFormatState(charFormat);
                    charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(6);
                    charFormat.bBold = true;
                    _boldTagForHTagsList.Add(charFormat.bBold);
                    isChpDirty = true;
                    break;
                case "h2":
                    _iRichText.SyncParaFormat(paraFormat);
                    _iRichText.SyncCharFormat(charFormat);
                    EndParagraph();
                    PushCharFormatState(charFormat);
                    charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(5);
                    charFormat.bBold = true;
                    _boldTagForHTagsList.Add(charFormat.bBold);
                    isChpDirty = true;
                    break;
                case "h3":
                    _iRichText.SyncParaFormat(paraFormat);
                    _iRichText.SyncCharFormat(charFormat);
                    EndParagraph();
                    PushCharFormatState(charFormat);
                    charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(4);
                    charFormat.bBold = true;
                    _boldTagForHTagsList.Add(charFormat.bBold);
                    isChpDirty = true;
                    break;
                case "h4":
                    _iRichText.SyncParaFormat(paraFormat);
                    _iRichText.SyncCharFormat(charFormat);
                    EndParagraph();
                    PushCharFormatState(charFormat);
                    charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(3);
                    charFormat.bBold = true;
                    _boldTagForHTagsList.Add(charFormat.bBold);
                    isChpDirty = true;
                    break;
                case "h5":
                    _iRichText.SyncParaFormat(paraFormat);
                    _iRichText.SyncCharFormat(charFormat);
                    EndParagraph();
                    PushCharFormatState(charFormat);
                    charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(2);
                    charFormat.bBold = true;
                    _boldTagForHTagsList.Add(charFormat.bBold);
                    isChpDirty = true;
                    break;
                case "h6":
                    _iRichText.SyncParaFormat(paraFormat);
                    _iRichText.SyncCharFormat(charFormat);
                    EndParagraph();
                    PushCharFormatState(charFormat);
                    charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(1);
                    charFormat.bBold = true;
                    _boldTagForHTagsList.Add(charFormat.bBold);
                    isChpDirty = true;
                    break;
                case "h7":
                    _iRichText.SyncParaFormat(paraFormat);
                    _iRichText.SyncCharFormat(charFormat);
                    EndParagraph();
                    PushCharFormatState(charFormat);
                    charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(1);
                    charFormat.bBold = true;
                    _boldTagForHTagsList.Add(charFormat.bBold);
                    isChpDirty = true;
                    break;
                // Saves the text color and, outside pre, the whole character format; before and
                // after spacing are first reset to the default paragraph spacing.
                case "p":
                    {
                        // the font color tag should be pushed to the stack
                        // because the end tag might not occur in the end
                        mustPopCharFormat = true;
                        _colorIndexStack.Push(charFormat.textColor);
                        if (!_isPreTag)
                            PushCharFormatState(charFormat);
                        ResetParaformatAfterBefore(ref paraFormat, -1);

                        // The paragraph break before a p depends on its siblings: when the next
                        // sibling is a p and a previous non-p sibling exists, or when a previous
                        // sibling exists that is neither p nor a list, the current paragraph is
                        // ended; a p with no previous sibling ends it only outside lists and
                        // tables.
                        if (node.NextSibling != null && node.NextSibling.Name == "p")
                        {
                            if (node.PreviousSibling != null && node.PreviousSibling.Name != "p")
                            {
                                _iRichText.SyncParaFormat(paraFormat);
                                _iRichText.SyncCharFormat(charFormat);
                                EndParagraph();
                                // Inside a list item the first-line offset is cleared, so only the
                                // first paragraph of the item hangs under the bullet.
                                if (_isLiTag)
                                    paraFormat.dxaFirst = 0;
                            }
                        }
                        else if (node.PreviousSibling != null)
                        {
                            if (node.PreviousSibling.Name != "p" && (!HasSiblingListTag(node, false)))
                            {
                                _iRichText.SyncParaFormat(paraFormat);
                                _iRichText.SyncCharFormat(charFormat);
                                EndParagraph();
                                if (_isLiTag)
                                    paraFormat.dxaFirst = 0;
                            }
                        }
                        else if (!_isLiTag && _table == null)
                        {
                            _iRichText.SyncParaFormat(paraFormat);
                            _iRichText.SyncCharFormat(charFormat);
                            EndParagraph();
                        }
                        // align sets justification (left 0, center 1, right 2, justify 3); style
                        // may set margins, which add tracker entries and so suppress the default
                        // spacing below.
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            var addBorderColor = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (addBorderColor)
                            {
                                case "align":
                                    var alignment = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    paraFormat.jc = (byte)GetParaAlignment(alignment);
                                    break;
                                case "style":
                                    SetStyleAttributes(attribute, BASE_FONT_SIZE, paraFormat, charFormat, null, out isChpDirty, out isParDirty, out isUnderlined, tagName: imageName);
                                    isChpDirty = true;
                                    break;
                            }
                        }

                        // Default spacing applies only when no style has recorded a top or bottom
                        // margin that is still tracked.
                        if (_marginTopTracker.Count < 1)
                            paraFormat.dyaBefore = PARAGRAPH_SPACING;
                        if (_marginBottomTracker.Count < 1)
                            paraFormat.dyaAfter = PARAGRAPH_SPACING;
                        // Inside pre the paragraph spacing is always forced to zero.
                        if (_isPreTag)
                        {
                            paraFormat.dyaBefore = 0;
                            paraFormat.dyaAfter = 0;
                        }
                        isParDirty = true;
                        isChpDirty = true;

                        break;
                    }
                // Zeroes paragraph spacing, ends the current paragraph and centers what follows;
                // the end step closes it and sets left alignment again.
                case "center":
                    paraFormat.dyaBefore = 0;
                    paraFormat.dyaAfter = 0;
                    EndParagraph();
                    paraFormat.jc = 1;
                    isParDirty = true;
                    isChpDirty = true;
                    break;
                case "img":
                    {
                        var pictInfo = new PictInfo();
                        Image image = null;
                        // -1 marks a size that was not given; after the attribute loop such sizes
                        // come from the loaded image.
                        pictInfo.goalHeight = -1;
                        pictInfo.goalWidth = -1;
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            var addBorderColor = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (addBorderColor)
                            {
                                // Loads the image from a file path, URL or resource; the picture
                                // type is set only when loading succeeds.
                                case "src":
                                    PictInfo.PictureType pictType;
                                    image = GetImageInfoFromImgTag(attribute, out pictType);
                                    pictInfo.pictType = pictType;
                                    break;
                                // align on img sets paragraph justification; the end step sets
                                // left alignment again when it is not already 0.
                                case "align":
                                    var alignment = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    paraFormat.jc = (byte)GetParaAlignment(alignment);
                                    isParDirty = true;
                                    break;
                                // height and width are read as pixels, with or without a px
                                // suffix: "120" gives 1800 twips; any other unit fails to parse
                                // and gives 3000.
                                case "height":
                                    var heightTwips = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    var imgHeight = ConvertImgUnitsToTwips(heightTwips, BASE_FONT_SIZE);
                                    pictInfo.goalHeight = imgHeight;
                                    break;
                                case "width":
                                    var widthTwips = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    var imgWidth = ConvertImgUnitsToTwips(widthTwips, BASE_FONT_SIZE);
                                    pictInfo.goalWidth = imgWidth;
                                    break;
                                case "hspace":
                                    var marginRight = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    var marginRightTwips = ConvertImgUnitsToTwips(marginRight, BASE_FONT_SIZE);
                                    break;
                                case "vspace":
                                    var marginTop = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    var marginRightTops = ConvertImgUnitsToTwips(marginTop, BASE_FONT_SIZE);
                                    break;
                            }
                        }
                        if (image == null)
                            _errors.Add("img == null");

                        if (image != null)
                        {
                            // Missing sizes are taken from the image at 15 twips per pixel, so a
                            // 200 × 100 pixel image becomes 3000 × 1500 twips.
                            if (pictInfo.goalWidth == -1)
                                pictInfo.goalWidth = (int)(image.Width * 15);

                            if (pictInfo.goalHeight == -1)
                                pictInfo.goalHeight = (int)(image.Height * 15);

                            // fSpec 1 marks the character format for the inserted picture; the end
                            // step sets it back to 0.
                            charFormat.fSpec = 1;
                            _iRichText.SyncCharFormat(charFormat);
                            _iRichText.SyncParaFormat(paraFormat);
                            _iRichText.InsertPicture(image, pictInfo);
                        }
                        else
                        {
                        }
                    }
                    break;
                case "sup":
                    // supersubscript 1 raises the text and 2 (in sub) lowers it; both end steps
                    // set it to 0.
                    charFormat.supersubscript = 1;
                    isChpDirty = true;
                    break;
                case "sub":
                    charFormat.supersubscript = 2;
                    isChpDirty = true;
                    break;
                case "pre":
                    {
                        // Marks pre mode, ends the current paragraph, saves the character format
                        // and switches to the monospace default face at size step 2 (20).
                        _isPreTag = true;
                        _iRichText.SyncCharFormat(charFormat);
                        EndParagraph();
                        PushCharFormatState(charFormat);
                        var preTagFontEntry = new FontEntry();
                        preTagFontEntry.m_faceName = DEFAULT_PRE_TAG_FONT;
                        var mergeIndex = 0;
                        _iRichText.ExternalMergeFont(preTagFontEntry, out mergeIndex);
                        charFormat.iFontIndex = (short)mergeIndex;
                        // The string "2" with base 2 parses to step 2, which maps to 20.
                        charFormat.fontSizeH = (short)ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(DEFAULT_PRE_TAG_FONTSIZE.ToString(CultureInfo.InvariantCulture), DEFAULT_PRE_TAG_FONTSIZE, charFormat);

                        isChpDirty = true;
                        isParDirty = true;
                    }
                    break;
                case "strike":
                    // The end step clears strike-through by setting false rather than restoring an
                    // earlier value.
                    charFormat.bStrike = true;
                    isChpDirty = true;
                    break;
                case "li":
                    {
                        // Opens a list item: spacing is zeroed, the previous paragraph ends and
                        // the hanging indent for the current depth is applied before the bullet or
                        // number is written.
                        _isLiTag = true;
                        ResetParaformatAfterBefore(ref paraFormat, 0);
                        EndParagraph();
                        ApplyListParaBounds(paraFormat);

                        // The font index is saved because bullets may switch to a symbol font; it
                        // is restored after the bullet so item text keeps its face.
                        var charFontIndex = charFormat.iFontIndex;
                        int bulletType = -1;
                        int startOfOrderedList = -1;
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            var addBorderColor = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (addBorderColor)
                            {
                                // type accepts disc, circle or square (bullet kinds 0, 1, 2);
                                // value is parsed like an ol start.
                                case "type":
                                    bulletType = GetBulletTypeForLITag(attribute.Value);
                                    break;
                                case "value":
                                    startOfOrderedList = ValidateOLStartTypeAttribute(attribute.Value);
                                    break;
                            }
                        }

                        // A value attribute pushes one less than the parsed number as the new top
                        // of the numbering stack.
                        if (-1 != startOfOrderedList)
                            _olStack.Push(startOfOrderedList - 1);
                        // Without a type the bullet kind follows the ul depth: depth 1 gives 0,
                        // depth 2 gives 1, depth 3 gives 2.
                        if (bulletType == -1)
                            bulletType = _ulLevel - 1;

                        if (node.ParentNode != null)
                            if (node.ParentNode.Name == "ul")
                            {
                                // Unordered item: the bullet character is written in its own font,
                                // followed by a tab to the list tab stop.
                                var fontIndex = GetCurrentFontIndex(bulletType, out var returnChar);
                                charFormat.iFontIndex = Convert.ToInt16(fontIndex);
                                _iRichText.SyncCharFormat(charFormat);
                                _iRichText.ExternalInsertChar(returnChar);
                                _iRichText.ExternalInsertChar('\t');
                            }
                            else if (node.ParentNode.Name == "ol")
                            {
                                // The first item after an ol start reads the top of the stack,
                                // which is the start value or the type's character code; later
                                // items push top + 1. For type '1' the first item reads 49,
                                // written as '1'; the tenth gets 58, which is not a digit, so 58 -
                                // 49 + 1 = 10 is written.
                                var num = 0;
                                if (_olNumericCounter == 0)
                                {
                                    if (_olStack.Count > 0)
                                        num = (int)_olStack.Peek();
                                }
                                else if (_olStack.Count > 0)
                                {
                                    num = (int)_olStack.Peek();
                                    num = num + 1;
                                    _olStack.Push(num);
                                }

                                // The numbering type for this ol depth, '1' when the depth has no
                                // entry.
                                int defChar = '1';
                                if (_bulletMapPerLevel.Count > 0 && _bulletMapPerLevel.ContainsKey(_olLevel))
                                    defChar = (int)_bulletMapPerLevel[_olLevel];
                                if (isChpDirty)
                                {
                                    _iRichText.SyncCharFormat(charFormat);
                                    isChpDirty = false;
                                }
                                if (defChar == 'I' || defChar == 'i')
                                {
                                    // Roman types turn the number into a numeral, for example 108
                                    // with type 'i' (105) gives "iv".
                                    var romanString = GetInputStringForRomanNumbering(num, defChar);
                                    _iRichText.ExternalInsertString(romanString);
                                }
                                else if (defChar == '1')
                                {
                                    // With a start value the number is small, such as 3; (char)3
                                    // is not a digit and 3 - 49 is not positive, so "3" is written
                                    // as is.
                                    var defValue = (char)num;
                                    if (char.IsDigit(defValue))
                                        _iRichText.ExternalInsertChar(defValue);
                                    else
                                    {
                                        var val = -1;
                                        val = num - defChar;
                                        string output;
                                        if (val <= 0) output = num.ToString();
                                        else output = (num - defChar + 1).ToString();
                                        _iRichText.ExternalInsertString(output);
                                    }
                                }
                                else
                                {
                                    // Letter types write the number as a character when it is a
                                    // letter (97 gives 'a'); past 'z' or with small start values
                                    // GetCurrentBulletFromChar builds the label, for example 123
                                    // gives "aa".
                                    var defValue = (char)num;
                                    if (char.IsLetter(defValue)) _iRichText.ExternalInsertChar(defValue);
                                    else
                                    {
                                        var bullet = GetCurrentBulletFromChar(num, defChar);
                                        _iRichText.ExternalInsertString(bullet);
                                    }
                                }
                                // Each number is followed by a dot and a tab, and the item count
                                // for this list goes up by one.
                                _iRichText.ExternalInsertString(DOT);
                                _iRichText.ExternalInsertChar('\t');
                                _olNumericCounter++;
                            }
                            else
                            {
                                // An li whose parent is neither ul nor ol gets a bullet chosen the
                                // same way as in an unordered list.
                                var fontIndex = GetCurrentFontIndex(bulletType, out var returnChar);
                                charFormat.iFontIndex = Convert.ToInt16(fontIndex);
                                _iRichText.SyncCharFormat(charFormat);
                                _iRichText.ExternalInsertChar(returnChar);
                                _iRichText.ExternalInsertChar('\t');
                            }
                        // Restores the face saved before the bullet so the item's text uses the
                        // surrounding font.
                        charFormat.iFontIndex = Convert.ToInt16(charFontIndex);

                        isParDirty = true;
                        isChpDirty = true;

                        break;
                    }
                case "ul":
                    // Entering a ul zeroes paragraph spacing, raises the depth, moves the tab stop
                    // one level in and applies the hanging indent for the new depth.
                    ResetParaformatAfterBefore(ref paraFormat, 0);
                    _ulLevel++;
                    // With the half-inch default the stop goes to 1080 twips for the first level,
                    // then 1800, 2520 and so on; it is added to the tab list only once.
                    _tabStopCounter = SetTabstopForListItems(DEFAULT_TAB_STOP, _tabStopCounter);

                    if (!paraFormat.dxTab.Contains((short)_tabStopCounter))
                    {
                        paraFormat.dxTab.Add((short)_tabStopCounter);
                        paraFormat.tabDesc.Add(0);
                    }

                    // At depth 1 the left indent is 720 + 359 = 1079 and the first line starts 359
                    // earlier, at 720: the bullet sits at 720, the tab reaches 1080, and wrapped
                    // lines start at 1079.
                    ApplyListParaBounds(paraFormat);
                    isChpDirty = true;
                    isParDirty = true;

                    break;

                case "ol":
                    {
                        // Entering an ol zeroes spacing and raises the ordered depth; type is
                        // limited to 1, a, A, i or I, and start is a number or a character code.
                        ResetParaformatAfterBefore(ref paraFormat, 0);

                        _olLevel++;

                        char typeOfOrderedList = '1';
                        int startOfOrderedList = -1;
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            var addBorderColor = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (addBorderColor)
                            {
                                case "type":
                                    typeOfOrderedList = ValidateOLTagTypeAttribute(attribute.Value);
                                    break;
                                case "start":
                                    startOfOrderedList = ValidateOLStartTypeAttribute(attribute.Value);
                                    break;
                            }
                        }

                        // The numbering type is stored per depth, replacing any type left by an
                        // earlier list at the same depth.
                        if (!_bulletMapPerLevel.ContainsKey(_olLevel))
                            _bulletMapPerLevel.Add(_olLevel, (int)typeOfOrderedList);
                        else
                            _bulletMapPerLevel[_olLevel] = (int)typeOfOrderedList;

                        // When an enclosing list is numbering, its entries are collapsed into one
                        // holding its current number: an outer list with entries [49, 50] becomes
                        // [50]. After the inner list ends, the outer counter is 1, so the next
                        // outer item pushes 51 and prints "3".
                        if (_olNumericCounter > 0)
                        {
                            int tempstack = 0;
                            if (_olStack.Count > 0)
                                tempstack = (int)_olStack.Peek();

                            for (int i = 0; i < _olNumericCounter; i++)
                                if (_olStack.Count > 0)
                                    _ = (int)_olStack.Pop();

                            // At top level the stack is empty, so a 0 is pushed as a floor that
                            // the outer ol end leaves in place.
                            _olStack.Push(tempstack);

                        }
                        // The start value, or the type's character code, becomes the number the
                        // first li reads.
                        if (startOfOrderedList != -1)
                            _olStack.Push(startOfOrderedList);
                        else
                            _olStack.Push((int)typeOfOrderedList);
                        // Counter 0 tells the first li to read the top of the stack without
                        // pushing.
                        _olNumericCounter = 0;
                        _tabStopCounter = SetTabstopForListItems(DEFAULT_TAB_STOP, _tabStopCounter);

                        if (!paraFormat.dxTab.Contains((short)_tabStopCounter))
                        {
                            paraFormat.dxTab.Add((short)_tabStopCounter);
                            paraFormat.tabDesc.Add(0);
                        }

                        ApplyListParaBounds(paraFormat);
                        isChpDirty = true;
                        isParDirty = true;

                        break;
                    }
                case "table":
                    // Depth goes from -1 to 0 for a top-level table; a table opening while a cell
                    // is open or at depth 1 or more is treated as nested.
                    _tableCounter++;
                    if (_cell != null || _tableCounter >= 1)
                    {
                        // For a nested table the current counters are saved and reset, and no
                        // table object is created; the inner rows and cells are skipped, so their
                        // content goes into the enclosing cell.
                        var index = new NestedCellIndex { RowI = _rowCounter, ColI = _cellCounter, TableI = _tableCounter };
                        _cellStack.Push(index);
                        _rowCounter = -1;
                        _cellCounter = -1;
                    }
                    else
                    {
                        // A top-level table ends the current paragraph and saves the character
                        // format, which the table end restores.
                        EndParagraph();
                        PushCharFormatState(charFormat);
                        _table = new WPTable(true);

                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            var addBorderColor = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (addBorderColor)
                            {
                                case "align":
                                    var alignment = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    _table.jc = (byte)GetParaAlignment(alignment);
                                    break;
                                // Width becomes inches from twips: "600" is read as pixels, 9000
                                // twips, 6.25 inches; "50%" with a 6.5-inch decode width gives
                                // 4680 twips, 3.25 inches.
                                case "width":
                                    var width = ConvertHtmlUnitsToTwips(attribute.Value) / TWIPS_PER_INCH;
                                    _table.Attributes.Width.Value = width;
                                    _table.Attributes.Width.Type = GrapeCity.QuaveRen.UnitType.Inches;
                                    _table.RealWidth.Value = width;
                                    _table.RealWidth.Type = GrapeCity.QuaveRen.UnitType.Inches;
                                    break;
                                case "cellspacing":
                                    _hasSpacingChanged = true;
                                    // cellspacing "2" gives 30 twips, about 0.021 inch.
                                    var borderSpacing = ConvertHtmlUnitsToTwips(attribute.Value, BASE_FONT_SIZE) / TWIPS_PER_INCH;
                                    _table.Attributes.CellSpacing.Value = borderSpacing;
                                    break;
                                case "cellpadding":
                                    _table.m_bUpdateCellPadding = true;
                                    _hasPaddingChanged = true;
                                    // cellpadding is doubled: "4" gives 60 twips, times 2 is 120,
                                    // about 0.083 inch.
                                    var borderPadding = 2f * ConvertHtmlUnitsToTwips(attribute.Value, BASE_FONT_SIZE) /
                                                        TWIPS_PER_INCH;
                                    _table.Attributes.CellPadding.Value = borderPadding;
                                    break;
                                case "border":
                                    _table.updateBorderForCells = true;
                                    // The border attribute sets one width and a solid or no line
                                    // style on all four table sides.
                                    SetTableBorder(attribute.Value.ToLower(CultureInfo.InvariantCulture), false);
                                    break;
                                case "height":
                                    // A fixed height becomes inches ("200" gives about 2.08); a
                                    // percentage becomes 0, which sets the height type to Auto.
                                    var height = ConvertHtmlUnitsToTwips(attribute.Value);
                                    if (attribute.Value == null || (!attribute.Value.TrimEnd().EndsWith("%")))
                                        height = height / TWIPS_PER_INCH;
                                    else
                                        height = 0;
                                    _table.Attributes.Height.Value = height;
                                    if (height == 0)
                                        _table.Attributes.Height.Type = GrapeCity.QuaveRen.UnitType.Auto;
                                    else
                                        _table.Attributes.Height.Type = GrapeCity.QuaveRen.UnitType.Inches;
                                    break;
                                case "style":
                                    // Table style values go through the "table" branch at the end
                                    // of SetStyleAttributes; cellpadding or cellspacing given
                                    // earlier in the attribute order take precedence over the
                                    // style's values.
                                    SetStyleAttributes(attribute, BASE_FONT_SIZE, paraFormat, charFormat, null, out isChpDirty, out isParDirty, out isUnderlined, tagName: imageName);
                                    break;
                            }
                        }

                        _hasPaddingChanged = false;
                        _hasSpacingChanged = false;

                        // Only a top-level table reaches the target; nested ones were handled
                        // above.
                        _iRichText.ExternalTableStart(_table);

                        if (_tableStack != null)
                            _tableStack.Push(_table);
                        else
                        {
                        }
                    }
                    break;
                case "tr":
                    // Rows are built only for a top-level table with no nested table open.
                    if (_cellStack.Count <= 0 && _tableCounter < 1)
                    {
                        _row = new WPTableRow();
                        _rowCounter++;
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            var addBorderColor = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (addBorderColor)
                            {
                                // Row alignment becomes the default for the cells of this row;
                                // other values keep the previous setting.
                                case "align":
                                    var hAlignment = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    if (hAlignment == "left")
                                    {
                                        _trAlign = GrapeCity.QuaveRen.CellAlignmentTypes.Near;
                                        _trjc = 0;
                                    }
                                    else if (hAlignment == "right")
                                    {
                                        _trAlign = GrapeCity.QuaveRen.CellAlignmentTypes.Far;
                                        _trjc = 2;
                                    }
                                    else if (hAlignment == "center")
                                    {
                                        _trAlign = GrapeCity.QuaveRen.CellAlignmentTypes.Center;
                                        _trjc = 1;
                                    }
                                    break;
                                case "valign":
                                    break;
                            }
                        }
                        _iRichText.ExternalInsertTableRow(_row);
                    }
                    else
                    {
                    }
                    break;
                case "td":
                case "th":
                    // Cells are built only for a top-level table; td and th inside a nested table
                    // add nothing and their content flows into the open outer cell.
                    if (_cellStack.Count <= 0 && _tableCounter < 1)
                    {
                        ++_cellCounter;
                        _cell = new WPTableCell(true);
                        // New cells take the row's alignment, which align on the cell can
                        // override.
                        _cell.Attributes.Align = _trAlign;
                        _cell.TableCellInfo.jc = _trjc;
                        // The character format is saved so style changes inside the cell are
                        // undone at the cell end.
                        PushCharFormatState(charFormat);

                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            var hAlignment = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (hAlignment)
                            {
                                case "align":
                                    var hAlignment1 = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    if (hAlignment1 == "left")
                                    {
                                        _cell.Attributes.Align = GrapeCity.QuaveRen.CellAlignmentTypes.Near;
                                        _cell.TableCellInfo.jc = 0;
                                    }
                                    else if (hAlignment1 == "right")
                                    {
                                        _cell.Attributes.Align = GrapeCity.QuaveRen.CellAlignmentTypes.Far;
                                        _cell.TableCellInfo.jc = 2;
                                    }
                                    else if (hAlignment1 == "center")
                                    {
                                        _cell.Attributes.Align = GrapeCity.QuaveRen.CellAlignmentTypes.Center;
                                        _cell.TableCellInfo.jc = 1;
                                    }
                                    else
                                    {
                                    }
                                    break;
                                case "valign":
                                    // valign maps top to Near, bottom to Far, and middle or center
                                    // to Center; other values leave the default.
                                    var vAlignment = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    if (vAlignment == "top")
                                        _cell.Attributes.VAlign = GrapeCity.QuaveRen.CellAlignmentTypes.Near;
                                    else if (vAlignment == "bottom")
                                        _cell.Attributes.VAlign = GrapeCity.QuaveRen.CellAlignmentTypes.Far;
                                    else if (vAlignment == "middle" || vAlignment == "center")
                                        _cell.Attributes.VAlign = GrapeCity.QuaveRen.CellAlignmentTypes.Center;
                                    else
                                    {
                                    }
                                    break;
                                case "style":
                                    // The tag name "td" is passed for th too, so both route style
                                    // values to the current cell.
                                    SetStyleAttributes(attribute, BASE_FONT_SIZE, paraFormat, charFormat, null, out isChpDirty, out isParDirty, out isUnderlined, tagName: "td");
                                    break;
                                // A span of 0, an empty or non-numeric value, or one too large for
                                // int becomes 1.
                                case "rowspan":
                                    try
                                    {
                                        _cell.Attributes.RowSpan = int.Parse(attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim(), CultureInfo.InvariantCulture);
                                        if (_cell.Attributes.RowSpan == 0)
                                            _cell.Attributes.RowSpan = 1;
                                    }
                                    catch (ArgumentNullException)
                                    {
                                        _cell.Attributes.RowSpan = 1;
                                    }
                                    catch (FormatException)
                                    {
                                        _cell.Attributes.RowSpan = 1;
                                    }
                                    catch (OverflowException)
                                    {
                                        _cell.Attributes.RowSpan = 1;
                                    }
                                    break;
                                case "colspan":
                                    try
                                    {
                                        _cell.Attributes.ColSpan = int.Parse(attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim(), CultureInfo.InvariantCulture);
                                        if (_cell.Attributes.ColSpan == 0)
                                            _cell.Attributes.ColSpan = 1;
                                    }
                                    catch (ArgumentNullException)
                                    {
                                        _cell.Attributes.ColSpan = 1;
                                    }
                                    catch (FormatException)
                                    {
                                        _cell.Attributes.ColSpan = 1;
                                    }
                                    catch (OverflowException)
                                    {
                                        _cell.Attributes.ColSpan = 1;
                                    }

                                    break;
                                case "width":
                                    var widthTwips = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();

                                    // Width goes to inches the same way as the table width: "150"
                                    // is 2250 twips, about 1.56 inches.
                                    var cellWidthInTwips = ConvertHtmlUnitsToTwips(widthTwips);

                                    _cell.Attributes.Width.Type = GrapeCity.QuaveRen.UnitType.Inches;
                                    _cell.Attributes.Width.Value = cellWidthInTwips / TWIPS_PER_INCH;

                                    try
                                    {
                                        int width1 = int.Parse(widthTwips, CultureInfo.InvariantCulture);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                            }
                        }

                        // A header cell is always centered, whatever align said.
                        if (imageName == "th")
                        {
                            _cell.Attributes.Align = GrapeCity.QuaveRen.CellAlignmentTypes.Center;
                            _cell.TableCellInfo.jc = 1;
                        }
                        _iRichText.ExternalInsertTableCell(_cell);
                    }
                    else
                    {
                    }
                    break;
                case "a":
                    // Only the first href attribute is used; the target returns a hyperlink index
                    // that stays on the character format until the a end sets it to -1.
                    foreach (XmlAttribute attribute in node.Attributes)
                    {
                        if (attribute.Name.ToLower(CultureInfo.InvariantCulture) == "href")
                        {
                            var hrefURI = attribute.Value.Trim();
                            charFormat.hrefIndex = _iRichText.AddHyperlink(hrefURI);
                            break;
                        }
                    }
                    break;
            }

            foreach (XmlNode subNode in node.ChildNodes)
            {
                // A br with child nodes records an error and throws, stopping the walk.
                if (string.Equals(imageName, "br", StringComparison.InvariantCultureIgnoreCase) && node.ChildNodes.Count >= 1)
                {
                    _errors.Add("<br> tag should not enclose any text. ");
                    throw new HTMLDocumentException("<br> tag should not enclose any text");
                }
                // Once any ancestor set the underline, every descendant gets wasUnderlined true
                // and so does not clear it at its own end.
                if (wasUnderlined)
                    ParseHtmlNode(subNode, charFormat, paraFormat, isChpDirty, isParDirty, true);
                else
                    ParseHtmlNode(subNode, charFormat, paraFormat, isChpDirty, isParDirty, isUnderlined);
            }

            // Restores the text color saved by body, font or p, whatever the children changed.
            if (mustPopCharFormat)
                charFormat.textColor = _colorIndexStack.Pop();

            if (imageName == "title")
            {
                _isTitleTag = false;
                return;
            }

            // Closing b removes the last bold entry and takes the bold flag from the list.
            if (imageName == "b")
            {
                var tempBold = false;
                if (_boldTagForHTagsList.Count >= 1)
                {
                    _boldTagForHTagsList.RemoveAt(_boldTagForHTagsList.Count - 1);
                    if (_boldTagForHTagsList.Count > 1)
                        tempBold = (bool)
                                   _boldTagForHTagsList[_boldTagForHTagsList.Count - 1];

                    else
                        tempBold = false;
                }
                else
                    tempBold = false;
                charFormat.bBold = tempBold;
                return;
            }
            if (imageName == "i")
            {
                // Closing i sets italic off rather than restoring an outer value.
                charFormat.bItalic = false;
                return;
            }
            if (imageName == "center")
            {
                // Closing center ends the paragraph and syncs left alignment.
                EndParagraph();
                paraFormat.jc = 0;
                _iRichText.SyncParaFormat(paraFormat);
                return;
            }
            if (imageName == "p")
            {
                // Clears underline only when this p turned it on and no ancestor did.
                if (!wasUnderlined)
                {
                    if (isUnderlined)
                        charFormat.underlineStyle = 0;
                }
                _iRichText.SyncCharFormat(charFormat);
                if (!_isPreTag)
                    PopCharFormatState(charFormat);

                // Inside a list item the paragraph ends only when another sibling follows that is
                // not a list, and the next one starts without the hanging offset.
                if (_isLiTag)
                {
                    if ((node.NextSibling != null) && (!HasSiblingListTag(node, true)))
                    {
                        EndParagraph();
                        paraFormat.dxaFirst = 0;
                    }
                }
                else
                {
                    // Outside list items the text-indent stack is popped and the previous indent,
                    // or 0, is restored.
                    if (_textIndentList.Count > 0)
                    {
                        _textIndentList.RemoveAt(_textIndentList.Count - 1);
                        if (_textIndentList.Count > 0)
                            paraFormat.dxaFirst = (int)_textIndentList[_textIndentList.Count - 1];
                        else
                            paraFormat.dxaFirst = 0;
                    }

                    paraFormat.jc = 0;
                    EndParagraph();

                    // Tracked margins are consumed: each popped top or bottom margin leaves 0,
                    // otherwise the default paragraph spacing is set.
                    if (_marginTopTracker.Count >= 1)
                    {
                        _marginTopTracker.RemoveAt(_marginTopTracker.Count - 1);
                        paraFormat.dyaBefore = 0;
                    }
                    else
                        paraFormat.dyaBefore = PARAGRAPH_SPACING;

                    if (_marginBottomTracker.Count >= 1)
                    {
                        _marginBottomTracker.RemoveAt(_marginBottomTracker.Count - 1);
                        paraFormat.dyaAfter = 0;
                    }
                    else
                        paraFormat.dyaAfter = PARAGRAPH_SPACING;

                    // Line spacing, left and right indents are reset for whatever follows the
                    // paragraph.
                    paraFormat.lineSpacing.SetAtLeast(0);
                    paraFormat.dxaLeft = 0;
                    paraFormat.dxaRight = 0;
                    if (_isPreTag)
                    {
                        paraFormat.dyaAfter = 0;
                        paraFormat.dyaBefore = 0;
                    }

                    // Outside a table the spacing is zeroed again, so the default spacing set
                    // above remains only inside tables.
                    if (_table == null)
                    {
                        paraFormat.dyaAfter = 0;
                        paraFormat.dyaBefore = 0;
                    }
                    _iRichText.SyncParaFormat(paraFormat);
                }
                return;
            }
            if (imageName == "br")
            {
                // A line break keeps its paragraph free of after-spacing, then restores the saved
                // after-spacing with zero before-spacing for the next paragraph.
                var afterParaSpace = paraFormat.dyaAfter;
                paraFormat.dyaAfter = 0;
                _iRichText.SyncParaFormat(paraFormat);
                EndParagraph();
                paraFormat.dyaBefore = 0;
                paraFormat.dyaAfter = afterParaSpace;
                return;
            }
            if (imageName == "u")
            {
                // Underline is cleared only when this u set it and no ancestor had.
                if ((wasUnderlined) || (!isUnderlined))
                {
                    return;
                }
                charFormat.underlineStyle = 0;
                return;
            }
            if (imageName == "hr")
            {
                charFormat.underlineStyle = 0;
                return;
            }
            if (imageName == "h1" || imageName == "h2" || imageName == "h3" || imageName == "h4" ||
                imageName == "h5" || imageName == "h6" || imageName == "h7")
            {
                // The bold flag is taken from the bold list after this heading's entry is removed,
                // then the saved format restores the size.
                if (_boldTagForHTagsList.Count >= 1)
                {
                    var tempBold = false;
                    _boldTagForHTagsList.RemoveAt(_boldTagForHTagsList.Count - 1);
                    if (_boldTagForHTagsList.Count > 1)
                        tempBold = (bool)_boldTagForHTagsList[_boldTagForHTagsList.Count - 1];
                    charFormat.bBold = tempBold;
                }
                else
                    charFormat.bBold = false;

                PopCharFormatState(charFormat);
                _iRichText.SyncCharFormat(charFormat);
                // Consecutive headings do not end an extra paragraph; any other following sibling,
                // or none, ends the heading's paragraph.
                if (node.NextSibling != null)
                {
                    var nextTag = node.NextSibling.Name.Trim();
                    if (nextTag == "h1" || nextTag == "h2" || nextTag == "h3" || nextTag == "h4" ||
                        nextTag == "h5" || nextTag == "h6" || nextTag == "h7")
                    {
                        return;
                    }
                    EndParagraph();
                    return;
                }
                EndParagraph();
                return;
            }
            if (imageName == "font")
            {
                if (!wasUnderlined)
                {
                    if (isUnderlined)
                        charFormat.underlineStyle = 0;
                }
                // Restores the format saved at the font start and drops this font's entry from the
                // styled-font list, if any.
                PopCharFormatState(charFormat);
                if (_textIndentListInFontTag.Count < 1)
                    return;
                _textIndentListInFontTag.RemoveAt(_textIndentListInFontTag.Count - 1);
                return;
            }
            if (imageName == "big")
            {
                PopCharFormatState(charFormat);
                return;
            }
            if (imageName == "small")
            {
                // Returns to the base size 24, not to the size before small.
                charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE);
                return;
            }
            if (imageName == "body")
                return;
            if (imageName == "img")
            {
                // Clears the picture marker and sets left alignment again when the img set another
                // alignment.
                charFormat.fSpec = 0;
                if (paraFormat.jc == (byte)0)
                {
                }
                else
                {
                    paraFormat.jc = (byte)GetParaAlignment("left");
                    _iRichText.SyncParaFormat(paraFormat);
                }
                return;
            }
            if (imageName == "strong")
            {
                // Same bold-list handling as the b end step.
                if (_boldTagForHTagsList.Count >= 1)
                {
                    var tempBold = false;
                    _boldTagForHTagsList.RemoveAt(_boldTagForHTagsList.Count - 1);
                    if (_boldTagForHTagsList.Count > 1)
                        tempBold = (bool)_boldTagForHTagsList[_boldTagForHTagsList.Count - 1];
                    charFormat.bBold = tempBold;
                }
                else
                    charFormat.bBold = false;

                return;
            }
            if (imageName == "span")
            {
                // Clears the span's own underline, then restores the saved format.
                if (!wasUnderlined)
                {
                    if (isUnderlined)
                        charFormat.underlineStyle = 0;
                }
                PopCharFormatState(charFormat);
                return;
            }
            if (imageName == "em")
            {
                charFormat.bItalic = false;
                return;
            }
            if (imageName == "sub")
            {
                charFormat.supersubscript = 0;
                return;
            }
            if (imageName == "sup")
            {
                charFormat.supersubscript = 0;
                return;
            }
            if (imageName == "pre")
            {
                // Leaves pre mode, ends its paragraph, restores default spacing and the saved
                // format, and syncs both to the target.
                _isPreTag = false;
                EndParagraph();
                paraFormat.dyaAfter = PARAGRAPH_SPACING;
                paraFormat.dyaBefore = PARAGRAPH_SPACING;
                _iRichText.SyncParaFormat(paraFormat);
                PopCharFormatState(charFormat);
                _iRichText.SyncCharFormat(charFormat);
                return;
            }
            if (imageName == "strike")
            {
                charFormat.bStrike = false;
                return;
            }
            if (imageName == "li")
            {
                // After an item, a following text sibling gets a carriage return, and _isLiTag is
                // set again so that text is not given the loose-list indent; the #text end step
                // clears it.
                _isLiTag = false;
                if (node.NextSibling != null)
                    if (node.NextSibling.Name == "#text")
                    {
                        _iRichText.ExternalInsertChar('\r');
                        _isLiTag = true;
                    }
                return;
            }
            if (imageName == "ul")
            {
                // While an enclosing list remains, only the indent for the lower depth is applied;
                // after the outermost list, default spacing returns, the paragraph ends, indents
                // and tab counter go back to 0.
                _ulLevel--;
                if (_ulLevel + _olLevel > 0)
                    ApplyListParaBounds(paraFormat);

                if (_ulLevel + _olLevel > 0)
                    return;
                ResetParaformatAfterBefore(ref paraFormat, -1);

                EndParagraph();
                ResetListParaBounds(paraFormat);
                _iRichText.SyncParaFormat(paraFormat);
                _tabStopCounter = 0;
                return;
            }
            if (imageName == "ol")
            {
                // Pops the entries this list pushed (its count of items), so an enclosing list's
                // number is back on top; the counter goes back to 1.
                for (int i = 0; i < _olNumericCounter; i++)
                    if (_olStack.Count >= 1)
                        _olStack.Pop();

                if (_olStack.Count >= 1)
                    _ = (int)_olStack.Peek();
                _olNumericCounter = 1;
                _olLevel--;

                // As for ul: nested lists re-indent to the remaining depth, and the outermost list
                // resets spacing, indents and the tab counter.
                if (_ulLevel + _olLevel > 0)
                    ApplyListParaBounds(paraFormat);

                if (_ulLevel + _olLevel > 0)
                    return;

                ResetParaformatAfterBefore(ref paraFormat, -1);
                ResetListParaBounds(paraFormat);
                EndParagraph();
                _tabStopCounter = 0;
                return;
            }
            if (imageName == "table")
            {
                // A nested table only drops its saved counters; a top-level table sends the table
                // end to the target.
                if ((!wasUnderlined) && (isUnderlined))
                    charFormat.underlineStyle = 0;
                if (_cellStack.Count > 0)
                    _ = (NestedCellIndex)_cellStack.Pop();
                else
                    _iRichText.ExternalTableEnd();
                // Only the top-level table restores the character format it saved, and the depth
                // then goes down by one.
                if (_tableCounter <= 0)
                {
                    PopCharFormatState(charFormat);
                    _iRichText.SyncCharFormat(charFormat);
                }

                _tableCounter--;
                return;
            }
            if (imageName == "tr")
            {
                // Top-level rows are closed on the target and replaced with a fresh row object;
                // row alignment goes back to defaults for every tr.
                if (_cellStack.Count <= 0)
                {
                    _rowCounter--;
                    _iRichText.ExternalTableRowEnd();
                    _row = new WPTableRow();
                }
                _trAlign = GrapeCity.QuaveRen.CellAlignmentTypes.Near;
                _trjc = 0;
                _rtVAlign = GrapeCity.QuaveRen.CellAlignmentTypes.Center;
                return;
            }
            if (imageName == "td" || imageName == "th")
            {
                if (!wasUnderlined)
                {
                    if (isUnderlined)
                        charFormat.underlineStyle = 0;
                }
                // Top-level cells are closed on the target and _cell is cleared; within nested
                // tables nothing was saved, so nothing is restored.
                if (_cellStack.Count <= 0)
                {
                    --_cellCounter;
                    _iRichText.ExternalTableCellEnd();
                    _cell = null;
                }
                if (_tableCounter > 0)
                    return;

                PopCharFormatState(charFormat);
                _iRichText.SyncCharFormat(charFormat);
                return;
            }
            if (imageName == "#text")
            {
                // Undoes the loose-list indent added at the text start, and ends list-item mode
                // when this text follows an li.
                if (_isTitleTag)
                    return;
                if (_ulLevel + _olLevel > 0 && !_isLiTag)
                {
                    var listIndent = (int)ConvertHtmlUnitsToTwips(".25in", BASE_FONT_SIZE);
                    paraFormat.dxaLeft -= listIndent;
                }
                if (node.PreviousSibling == null)
                    return;
                if (node.PreviousSibling.Name != "li")
                    return;
                if (!_isLiTag)
                    return;
                _isLiTag = false;
                return;
            }
            if (imageName == "a")
                charFormat.hrefIndex = -1;
        }
        /// <summary>
        /// Pushes a copy, so later changes to charFormat do not alter the saved state.
        /// </summary>
        private void PushCharFormatState(CharFormat charFormat)
        {
            var currState = new CharFormat();
            charFormat.CopyTo(currState);
            _charFormatStack.Push(currState);
        }
        /// <summary>
        /// Copies the saved state back into the given object; the stack must not be empty.
        /// </summary>
        private void PopCharFormatState(CharFormat charFormat)
        {
            var prevState = _charFormatStack.Pop();
            prevState.CopyTo(charFormat);
        }
        /// <summary>
        /// Clears the list indents set by ApplyListParaBounds.
        /// </summary>
        private void ResetListParaBounds(ParaFormat paraFormat)
        {
            paraFormat.dxaLeft = 0;
            paraFormat.dxaFirst = 0;
        }
        /// <summary>
        /// Checks only the one adjacent sibling, next or previous as asked, for a ul or ol name.
        /// </summary>
        private bool HasSiblingListTag(XmlNode node, bool nextSilbling)
        {
            var siblingNode = nextSilbling ? node.NextSibling : node.PreviousSibling;
            if (siblingNode == null)
                return false;
            var siblingTagName = siblingNode.Name.ToLower(CultureInfo.InvariantCulture).Trim();
            if (siblingTagName == "ul" || siblingTagName == "ol")
                return true;
            return false;
        }
        /// <summary>
        /// Parses an inline style such as "font-size:12pt; margin:10px 20px" and applies each known
        /// property to the formats, trackers, table or cell. The three out flags start false and
        /// report what changed. Border, padding, spacing, width and height go into local
        /// accumulators that are applied to the current cell when tagName is "td", or to the
        /// current table when tagName is "table" and no cell is open.
        /// </summary>
        private void SetStyleAttributes(XmlAttribute xmlAttribute, int BASE_FONT_SIZE, ParaFormat paraFormat, CharFormat charFormat,
                                        FontEntry fontEntry, out bool isChpDirty, out bool isParDirty, out bool isUnderlined, string tagName)
        {
            isChpDirty = false;
            isParDirty = false;
            isUnderlined = false;
            if (xmlAttribute.Value == null)
                return;
            if (xmlAttribute.Value.Length == 0)
                return;

            // there are 2 things we should look into-
            // 1. value of the attribute
            // 2. number of values in a single attribute like <table border="1 1 1 1">
            var bWidths = new WPBorderWidth();
            var border = new GrapeCity.QuaveRen.Border();
            border.TopColor = Color.Empty;
            border.RightColor = Color.Empty;
            border.BottomColor = Color.Empty;
            border.LeftColor = Color.Empty;
            var borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.None;
            var padding = new GrapeCity.QuaveRen.Padding();
            var spacing = new GrapeCity.QuaveRen.Spacing();
            // Padding and spacing start at 0.002 inch, used for any side the style does not set.
            padding.Value = 0.002f;
            spacing.Value = 0.002f;
            // width -1 means not given; height 0 means not given or a percentage.
            float width = -1;
            float height = 0;

            char[] delimeters = { ';' };
            char[] delimeters1 = { ':' };

            // Declarations are split on ';' and then on ':'; only the first two parts are used, so
            // everything after a second colon in a value is dropped.
            var cssStatements = xmlAttribute.Value.Split(delimeters);
            int cssStatementsLen = cssStatements.Length;
            for (int i = 0; i < cssStatementsLen; i++)
            {
                var cssProperty = cssStatements[i].Split(delimeters1);
                // A declaration with no colon is skipped.
                if ((cssProperty != null) && (cssProperty.Length <= 1))
                    continue;
                var attributeName = cssProperty[0].ToLower(CultureInfo.InvariantCulture).Trim();
                if (attributeName == null)
                    continue;
                if (attributeName.Length == 0)
                    continue;

                // Values are lower-cased, so font names and colors are passed on in lower case.
                var attributeValue = cssProperty[1].ToLower(CultureInfo.InvariantCulture).Trim();
                if (attributeValue == null)
                    continue;
                if (attributeValue.Length == 0)
                    continue;
                var cssValue = GetStyleAtrribute(attributeName);

                switch (cssValue)
                {
                    case CssEnum.TextAlign:
                        paraFormat.jc = (byte)GetParaAlignment(attributeValue);
                        isParDirty = true;
                        break;
                    // line-height sets the line spacing and half of it before and after the
                    // paragraph, both tracked as margins: "18pt" gives 360 twips, 180 before and
                    // 180 after; a bare 1.5 with size 24 gives 1.5 × 240 = 360.
                    case CssEnum.LineHeight:
                        var lineHeight = GetLineHeightInTwips(attributeValue, BASE_FONT_SIZE, charFormat);
                        var currentFontSize = charFormat.fontSizeH;
                        paraFormat.lineSpacing.dyaLine = lineHeight;
                        paraFormat.dyaBefore = lineHeight / 2;
                        _marginTopTracker.Add(paraFormat.dyaBefore);
                        paraFormat.dyaAfter = lineHeight / 2;
                        _marginBottomTracker.Add(paraFormat.dyaAfter);
                        isParDirty = true;
                        break;
                    case CssEnum.TextIndent:
                        var textIndentInTwips = (int)ConvertHtmlUnitsToTwips(attributeValue);
                        // text-indent is ignored inside a styled font element; otherwise it sets
                        // the first-line offset and is pushed for the p end step to pop.
                        if (_textIndentListInFontTag.Count >= 1)
                            break;
                        paraFormat.dxaFirst = textIndentInTwips;
                        _textIndentList.Add(paraFormat.dxaFirst);
                        isParDirty = true;
                        break;
                    case CssEnum.FontFamily:
                        // Only the first family in a comma list is used, with surrounding single
                        // quotes removed; the face is merged once and cached.
                        var indexValue = attributeValue.IndexOf(',');
                        string fontName = null;
                        if (indexValue == -1)
                            fontName = attributeValue;
                        else
                            fontName = attributeValue.Substring(0, indexValue);
                        fontName = RemoveSingleQuotes(fontName);
                        if (fontName.Length == 0)
                            break;
                        if (fontEntry == null)
                            fontEntry = new FontEntry();
                        fontEntry.m_faceName = fontName;

                        var mergedFontIndex = 0;
                        if (_fontNameToIndexMap.Contains(fontEntry.m_faceName))
                        {
                            mergedFontIndex = (int)_fontNameToIndexMap[fontEntry.m_faceName];
                            charFormat.iFontIndex = (short)mergedFontIndex;
                            isChpDirty = true;
                        }
                        else
                        {
                            mergedFontIndex = 0;
                            _iRichText.ExternalMergeFont(fontEntry, out mergedFontIndex);
                            _fontNameToIndexMap[fontEntry.m_faceName] = mergedFontIndex;
                            charFormat.iFontIndex = (short)mergedFontIndex;
                            isChpDirty = true;
                        }
                        break;
                    case CssEnum.FontSize:
                        // The value goes to twips with 10 × the current size as the 100% base,
                        // then × 0.75 ÷ 7.5: "12pt" gives 240 → 24, "150%" at size 24 gives 360 →
                        // 36, and "2em" gives 480 → 48 since em is based on the default size.
                        float cssFontsize = ConvertHtmlUnitsToTwips(attributeValue, charFormat.fontSizeH * 10);
                        cssFontsize *= 0.75f;
                        cssFontsize /= 7.5f;
                        charFormat.fontSizeH = (short)cssFontsize;
                        isChpDirty = true;
                        break;
                    case CssEnum.FontStyle:
                        // Only italic and normal are handled; other values change nothing.
                        switch (attributeValue)
                        {
                            case "italic":
                                charFormat.bItalic = true;
                                isChpDirty = true;
                                break;
                            case "normal":
                                charFormat.bItalic = false;
                                isChpDirty = true;
                                break;
                        }
                        break;
                    case CssEnum.MarginTop:
                    case CssEnum.MarginBottom:
                    case CssEnum.MarginLeft:
                    case CssEnum.MarginRight:
                    case CssEnum.Margin:
                        {
                            HandleMargins(cssValue, attributeValue, ref paraFormat, ref isParDirty);
                            break;
                        }
                    case CssEnum.PaddingTop:
                    case CssEnum.PaddingRight:
                    case CssEnum.PaddingBottom:
                    case CssEnum.PaddingLeft:
                    case CssEnum.Padding:
                        // Inside a table cell, any padding property marks the cell as having its
                        // own padding.
                        if (_table != null && _cell != null)
                            _cell.HasOwnPadding = true;
                        HandlePadding(cssValue, attributeValue, ref padding);
                        break;
                    case CssEnum.BorderTopWidth:
                    case CssEnum.BorderRightWidth:
                    case CssEnum.BorderBottomWidth:
                    case CssEnum.BorderLeftWidth:
                    case CssEnum.BorderWidth:
                    case CssEnum.BorderColor:
                    case CssEnum.BorderStyle:
                    case CssEnum.BorderTop:
                    case CssEnum.BorderRight:
                    case CssEnum.BorderBottom:
                    case CssEnum.BorderLeft:
                    case CssEnum.Border:
                        {
                            // Any border property on a cell turns off the cell's
                            // ShouldUpdateBorder.
                            if (_cell != null)
                                _cell.ShouldUpdateBorder = false;

                            HandleBorder(cssValue, attributeValue, border, bWidths, ref borderLineStyle);
                        }
                        break;
                    case CssEnum.BorderSpacing:
                        HandleSpacing(cssValue, attributeValue, ref spacing);
                        break;
                    case CssEnum.Width:
                        // Width in inches: "300px" is 4500 twips, 3.125 inches.
                        width = ConvertHtmlUnitsToTwips(attributeValue);
                        width /= TWIPS_PER_INCH;
                        break;
                    case CssEnum.Height:
                        // A percentage height becomes 0, which the apply steps treat as not given.
                        height = ConvertHtmlUnitsToTwips(attributeValue);
                        if (attributeValue == null || (!attributeValue.TrimEnd().EndsWith("%")))
                        {
                            height /= TWIPS_PER_INCH;
                        }
                        else
                            height = 0;
                        break;
                    case CssEnum.TableLayout:
                        // table-layout applies only while a table is open; fixed and auto are the
                        // only values read.
                        if (_table == null)
                            break;
                        switch (attributeValue)
                        {
                            case "fixed":
                                _table.TableLayout = GrapeCity.QuaveRen.TableLayoutType.FixedLayout;
                                break;
                            case "auto":
                                _table.TableLayout = GrapeCity.QuaveRen.TableLayoutType.AutoLayout;
                                break;
                        }
                        break;
                    case CssEnum.Color:
                        {
                            HandleMiscellaneous(cssValue, attributeValue, ref charFormat, ref isChpDirty, ref paraFormat, ref isParDirty);
                            break;
                        }
                    case CssEnum.TextDecoration:
                        // Only underline is handled; it also marks this element as the owner of
                        // the underline for its end step.
                        switch (attributeValue)
                        {
                            case "underline":
                                charFormat.underlineStyle = 1;
                                isUnderlined = true;
                                isChpDirty = true;
                                break;
                        }
                        break;
                }
            }

            if (("td" == tagName) && (_table != null) && (_cell != null))
            {
                // Only sides, colors and styles the style actually set are copied; padding is
                // copied for all four sides in every case, so unset sides get 0.002 inch.
                if (width != -1)
                {
                    _cell.Attributes.Width.Value = width;
                    _cell.Attributes.Width.Type = GrapeCity.QuaveRen.UnitType.Inches;
                }
                if (bWidths.Top > 0)
                    _cell.BorderWidth.Top = bWidths.Top;
                if (bWidths.Left > 0)
                    _cell.BorderWidth.Left = bWidths.Left;
                if (bWidths.Bottom > 0)
                    _cell.BorderWidth.Bottom = bWidths.Bottom;
                if (bWidths.Right > 0)
                    _cell.BorderWidth.Right = bWidths.Right;

                if (border.TopColor != Color.Empty)
                    _cell.Attributes.Border.TopColor = border.TopColor;
                if (border.RightColor != Color.Empty)
                    _cell.Attributes.Border.RightColor = border.RightColor;
                if (border.BottomColor != Color.Empty)
                    _cell.Attributes.Border.BottomColor = border.BottomColor;
                if (border.LeftColor != Color.Empty)
                    _cell.Attributes.Border.LeftColor = border.LeftColor;

                if (border.TopStyle != 0)
                    _cell.Attributes.Border.TopStyle = border.TopStyle;
                if (border.LeftStyle != 0)
                    _cell.Attributes.Border.LeftStyle = border.LeftStyle;
                if (border.BottomStyle != 0)
                    _cell.Attributes.Border.BottomStyle = border.BottomStyle;
                if (border.RightStyle != 0)
                    _cell.Attributes.Border.RightStyle = border.RightStyle;

                _cell.Attributes.Padding.Top.Value = padding.Top.Value;
                _cell.Attributes.Padding.Right.Value = padding.Right.Value;
                _cell.Attributes.Padding.Bottom.Value = padding.Bottom.Value;
                _cell.Attributes.Padding.Left.Value = padding.Left.Value;
            }
            if (("table" == tagName) && (_table != null) && (_cell == null))
            {
                // The table's real width is always set to the decode width, and the style width
                // only when given.
                if (width != -1)
                {
                    _table.Attributes.Width.Value = width;
                    _table.Attributes.Width.Type = GrapeCity.QuaveRen.UnitType.Inches;
                }
                _table.RealWidth.Value = _width;
                _table.RealWidth.Type = GrapeCity.QuaveRen.UnitType.Inches;
                if (height != 0)
                {
                    _table.Attributes.Height.Value = height;
                    _table.Attributes.Height.Type = GrapeCity.QuaveRen.UnitType.Inches;
                }
                if (bWidths.Top > 0)
                    _table.BorderWidth.Top = bWidths.Top;
                if (bWidths.Left > 0)
                    _table.BorderWidth.Left = bWidths.Left;
                if (bWidths.Bottom > 0)
                    _table.BorderWidth.Bottom = bWidths.Bottom;
                if (bWidths.Right > 0)
                    _table.BorderWidth.Right = bWidths.Right;

                if (border.TopColor != Color.Empty)
                    _table.Border.TopColor = border.TopColor;
                if (border.RightColor != Color.Empty)
                    _table.Border.RightColor = border.RightColor;
                if (border.BottomColor != Color.Empty)
                    _table.Border.BottomColor = border.BottomColor;
                if (border.LeftColor != Color.Empty)
                    _table.Border.LeftColor = border.LeftColor;

                if (border.TopStyle != 0)
                    _table.Border.TopStyle = border.TopStyle;
                if (border.LeftStyle != 0)
                    _table.Border.LeftStyle = border.LeftStyle;
                if (border.BottomStyle != 0)
                    _table.Border.BottomStyle = border.BottomStyle;
                if (border.RightStyle != 0)
                    _table.Border.RightStyle = border.RightStyle;

                // A cellpadding attribute read earlier on the same table overrides the style's
                // padding, and cellspacing overrides border-spacing.
                if (_hasPaddingChanged)
                    padding.Value = _table.Attributes.CellPadding.Value;

                _table.Attributes.CellPadding.Top.Value = padding.Top.Value;
                _table.Attributes.CellPadding.Right.Value = padding.Right.Value;
                _table.Attributes.CellPadding.Bottom.Value = padding.Bottom.Value;
                _table.Attributes.CellPadding.Left.Value = padding.Left.Value;

                if (_hasSpacingChanged)
                    spacing.Value = _table.Attributes.CellSpacing.Value;

                _table.Attributes.CellSpacing.Top.Value = spacing.Top.Value;
                _table.Attributes.CellSpacing.Right.Value = spacing.Right.Value;
                _table.Attributes.CellSpacing.Bottom.Value = spacing.Bottom.Value;
                _table.Attributes.CellSpacing.Left.Value = spacing.Left.Value;
            }
        }
        /// <summary>
        /// Left indent is total list depth × 720 + 359 twips and the first line is pulled back 359:
        /// depth 2 gives 1799, with the bullet at 1440.
        /// </summary>
        private void ApplyListParaBounds(ParaFormat paraFormat)
        {
            var tabStopWidth = (int)ConvertHtmlUnitsToTwips(DEFAULT_TAB_STOP.ToString(CultureInfo.InvariantCulture) + "in");
            // if _ulLevel ==0, it still is part of ol..
            paraFormat.dxaLeft = ((_ulLevel + _olLevel) * tabStopWidth) + ListBulletMargin;
            paraFormat.dxaFirst = -ListBulletMargin;
        }
        /// <summary>
        /// Clearing the last text makes the next paragraph's leading space be trimmed.
        /// </summary>
        private void EndParagraph()
        {
            _iRichText.ExternalEndParagraph();
            _lastParaString = null;
        }
        /// <summary>
        /// Applies one border property to the local border and width accumulators; widths come back
        /// in inches from GetBorderWidthUnits.
        /// </summary>
        private void HandleBorder(CssEnum eBorder, string attVal, GrapeCity.QuaveRen.Border border,
                                  WPBorderWidth borderWidth, ref GrapeCity.QuaveRen.BorderLineStyle borderLineStyle)
        {
            var borderWidth1 = GetBorderWidthUnits(attVal, ref borderLineStyle);

            // beware that we could be dealing with a cell too...
            switch (eBorder)
            {
                // border-width follows the CSS side order: one value sets all four, the second
                // overrides right and left, the third bottom, the fourth left. "1px 3px" gives top
                // and bottom 15 twips, right and left 45, each then in inches.
                case CssEnum.BorderWidth:
                    var borderWidths = GetValuesFromParameter(attVal);
                    for (var i = 0; i < borderWidths.Count; i++)
                    {
                        borderWidth1 = GetBorderWidthUnits(borderWidths[i], ref borderLineStyle);
                        switch (i + 1)
                        {
                            case 4:
                                if (borderWidth1 == -1)
                                    border.LeftStyle = borderLineStyle;
                                else
                                    borderWidth.Left = borderWidth1;
                                break;
                            case 3:
                                if (borderWidth1 == -1)
                                    border.BottomStyle = borderLineStyle;
                                else
                                    borderWidth.Bottom = borderWidth1;
                                break;
                            case 2:
                                if (borderWidth1 == -1)
                                {
                                    border.RightStyle = borderLineStyle;
                                    border.LeftStyle = borderLineStyle;
                                }
                                else
                                {
                                    borderWidth.Right = borderWidth1;
                                    borderWidth.Left = borderWidth1;
                                }
                                break;
                            case 1:
                                if (borderWidth1 == -1)
                                {
                                    border.TopStyle = borderLineStyle;
                                    border.RightStyle = borderLineStyle;
                                    border.BottomStyle = borderLineStyle;
                                    border.LeftStyle = borderLineStyle;
                                }
                                else
                                {
                                    borderWidth.Top = borderWidth1;
                                    borderWidth.Right = borderWidth1;
                                    borderWidth.Bottom = borderWidth1;
                                    borderWidth.Left = borderWidth1;
                                }
                                break;
                        }
                    }
                    break;
                case CssEnum.BorderTopWidth:
                    if (borderWidth1 == -1)
                        border.TopStyle = borderLineStyle;
                    else
                        borderWidth.Top = borderWidth1;
                    break;
                case CssEnum.BorderRightWidth:
                    borderWidth1 = GetBorderWidthUnits(attVal, ref borderLineStyle);
                    if (borderWidth1 == -1)
                        border.RightStyle = borderLineStyle;
                    else
                        borderWidth.Right = borderWidth1;
                    break;
                case CssEnum.BorderBottomWidth:
                    if (borderWidth1 == -1)
                        border.BottomStyle = borderLineStyle;
                    else
                        borderWidth.Bottom = borderWidth1;
                    break;
                case CssEnum.BorderLeftWidth:
                    if (borderWidth1 == -1)
                        border.LeftStyle = borderLineStyle;
                    else
                        borderWidth.Left = borderWidth1;
                    break;
                // border-color uses the same side order; a color that fails to parse is
                // Color.Empty, which the apply step skips.
                case CssEnum.BorderColor:
                    var borderColors = GetValuesFromParameter(attVal);
                    for (var i = 0; i < borderColors.Count; i++)
                    {
                        var color = GetColorValues(borderColors[i]);
                        switch (i + 1)
                        {
                            case 4:
                                border.LeftColor = color;
                                break;
                            case 3:
                                border.BottomColor = color;
                                break;
                            case 2:
                                border.RightColor = color;
                                border.LeftColor = color;
                                break;
                            case 1:
                                border.TopColor = color;
                                border.RightColor = color;
                                border.BottomColor = color;
                                border.LeftColor = color;
                                break;
                        }
                    }
                    break;
                case CssEnum.BorderStyle:
                    // border-style applies one recognised style to all four sides; an unknown
                    // value changes nothing.
                    if (GetBorderLineStyle(-1, attVal, ref borderLineStyle))
                        SetBorderLineStyle(borderLineStyle, CssEnum.Border, border);
                    break;
                case CssEnum.BorderTop:
                case CssEnum.BorderRight:
                case CssEnum.BorderBottom:
                case CssEnum.BorderLeft:
                case CssEnum.Border:
                    // border and border-top/right/bottom/left shorthands are split into width,
                    // color and style tokens by SetBorderProperties.
                    SetBorderProperties(eBorder, attVal, border, borderWidth, ref borderLineStyle);
                    break;
            }
        }
        /// <summary>
        /// Converts the margin to twips against the decode width and sets the matching paragraph
        /// indent or spacing, recording each value in its tracker.
        /// </summary>
        private void HandleMargins(CssEnum eMargins, string attVal, ref ParaFormat paraFormat, ref bool isParDirty)
        {
            var margin = (int)ConvertHtmlUnitsToTwips(attVal);
            switch (eMargins)
            {
                case CssEnum.MarginTop:
                    paraFormat.dyaBefore = margin;
                    _marginTopTracker.Add(paraFormat.dyaBefore);
                    isParDirty = true;
                    break;
                case CssEnum.MarginBottom:
                    paraFormat.dyaAfter = margin;
                    _marginBottomTracker.Add(paraFormat.dyaAfter);
                    isParDirty = true;
                    break;
                case CssEnum.MarginLeft:
                    // Outside tables margin-left indents the paragraph; inside a table it moves
                    // the current table right by the margin in inches, for example 20px shifts it
                    // 300 / 1440 ≈ 0.21 inch.
                    if (_tableCounter < 0)
                    {
                        paraFormat.dxaLeft = margin;
                        _marginLeftTracker.Add(paraFormat.dxaLeft);
                        isParDirty = true;
                    }
                    else
                    {
                        if (_table == null)
                            break;
                        _table.Location = new PointF(_table.Location.X + margin / TWIPS_PER_INCH,
                                                     _table.Location.Y);
                    }
                    break;

                case CssEnum.MarginRight:
                    paraFormat.dxaRight = margin;
                    _marginRightTracker.Add(paraFormat.dxaRight);
                    isParDirty = true;
                    break;
                case CssEnum.Margin:
                    // margin shorthand uses the CSS side order: "10px 20px" sets top and bottom
                    // 150 and left and right 300, adding two entries to the left and right
                    // trackers and one each to top and bottom.
                    var margins = GetValuesFromParameter(attVal);
                    for (var i = 0; i < margins.Count; i++)
                    {
                        margin = (int)ConvertHtmlUnitsToTwips(margins[i]);
                        switch (i + 1)
                        {
                            case 4:
                                paraFormat.dxaLeft = margin;
                                _marginLeftTracker.Add(paraFormat.dxaLeft);
                                break;
                            case 3:
                                paraFormat.dyaAfter = margin;
                                _marginBottomTracker.Add(paraFormat.dyaAfter);
                                break;
                            case 2:
                                paraFormat.dxaRight = margin;
                                _marginRightTracker.Add(paraFormat.dxaRight);
                                paraFormat.dxaLeft = margin;
                                _marginLeftTracker.Add(paraFormat.dxaLeft);
                                break;
                            case 1:
                                paraFormat.dyaBefore = margin;
                                _marginTopTracker.Add(paraFormat.dyaBefore);
                                paraFormat.dxaRight = margin;
                                _marginRightTracker.Add(paraFormat.dxaRight);
                                paraFormat.dyaAfter = margin;
                                _marginBottomTracker.Add(paraFormat.dyaAfter);
                                paraFormat.dxaLeft = margin;
                                _marginLeftTracker.Add(paraFormat.dxaLeft);
                                break;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Same side order as margins, with results in inches: "4px" gives 60 twips, about 0.042
        /// inch on every side.
        /// </summary>
        private void HandlePadding(CssEnum ePadding, string attVal, ref GrapeCity.QuaveRen.Padding padding)
        {
            var padWidth = ConvertHtmlUnitsToTwips(attVal);
            switch (ePadding)
            {
                case CssEnum.Padding:
                    var paddings = GetValuesFromParameter(attVal);
                    for (var i = 0; i < paddings.Count; i++)
                    {
                        padWidth = ConvertHtmlUnitsToTwips(paddings[i]);
                        switch (i + 1)
                        {
                            case 4:
                                padding.Left.Value = padWidth / TWIPS_PER_INCH;
                                break;
                            case 3:
                                padding.Bottom.Value = padWidth / TWIPS_PER_INCH;
                                break;
                            case 2:
                                padding.Right.Value = padWidth / TWIPS_PER_INCH;
                                padding.Left.Value = padWidth / TWIPS_PER_INCH;
                                break;
                            case 1:
                                padding.Top.Value = padWidth / TWIPS_PER_INCH;
                                padding.Right.Value = padWidth / TWIPS_PER_INCH;
                                padding.Bottom.Value = padWidth / TWIPS_PER_INCH;
                                padding.Left.Value = padWidth / TWIPS_PER_INCH;
                                break;
                        }
                    }
                    break;
                case CssEnum.PaddingTop:
                    padding.Top.Value = padWidth / TWIPS_PER_INCH;
                    break;
                case CssEnum.PaddingRight:
                    padding.Right.Value = padWidth / TWIPS_PER_INCH;
                    break;
                case CssEnum.PaddingBottom:
                    padding.Bottom.Value = padWidth / TWIPS_PER_INCH;
                    break;
                case CssEnum.PaddingLeft:
                    padding.Left.Value = padWidth / TWIPS_PER_INCH;
                    break;
            }
        }
        private void HandleSpacing(CssEnum eSpacing, string attVal, ref GrapeCity.QuaveRen.Spacing spacing)
        {
            switch (eSpacing)
            {
                case CssEnum.BorderSpacing:
                    // create spacing instance before calling this function
                    var spacingArray = GetValuesFromParameter(attVal);
                    // More than two values fall back to 0.02 inch; each value is halved, so "10px"
                    // gives 75 twips (about 0.052 inch) on all sides, and a second value sets top
                    // and bottom.
                    if (spacingArray.Count > 2)
                    {
                        spacing.Value = 0.02f;
                        break;
                    }
                    for (var i = 0; i < spacingArray.Count; i++)
                    {
                        var spacingInTwips = ConvertHtmlUnitsToTwips(spacingArray[i]) / 2.0f;
                        switch (i + 1)
                        {
                            case 3:
                                break;
                            case 4:
                                break;
                            case 2:
                                spacing.Top.Value = spacingInTwips / TWIPS_PER_INCH;
                                spacing.Bottom.Value = spacingInTwips / TWIPS_PER_INCH;
                                break;
                            case 1:
                                spacing.Left.Value = spacingInTwips / TWIPS_PER_INCH;
                                spacing.Top.Value = spacingInTwips / TWIPS_PER_INCH;
                                spacing.Right.Value = spacingInTwips / TWIPS_PER_INCH;
                                spacing.Bottom.Value = spacingInTwips / TWIPS_PER_INCH;
                                break;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Only Color is handled: a parsed color is merged into the target's color table and its
        /// index used; an unknown color keeps the current one but still marks the format dirty.
        /// </summary>
        private void HandleMiscellaneous(CssEnum eMisc, string attVal, ref CharFormat charFormat, ref bool isChpDirty, ref ParaFormat paraFormat, ref bool isParDirty)
        {
            switch (eMisc)
            {
                case CssEnum.Color:
                    var color = GetColorValues(attVal);
                    if (color != Color.Empty)
                    {
                        _iRichText.ExternalMergeColor(color, out var merge);
                        charFormat.textColor = (short)merge;
                    }
                    isChpDirty = true;
                    break;
            }
        }
     
        /// <summary>
        /// Turns a font element size into the fontSizeH value. A unit suffix is stripped and only
        /// the number used; a bare number with a sign is relative to the base step and at least 1;
        /// anything above 7 becomes step 7 (72), and the integer part of the rest goes through the
        /// size table. "12pt" gives 72, "2.9" gives 20, "0" gives the default 24.
        /// </summary>
        private int ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(string input, int BASE_FONT_SIZE, CharFormat charFormat)
        {
            var returnVal = ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE);
            if (string.IsNullOrEmpty(input)) return returnVal;
            input = input.Trim().ToLower(CultureInfo.InvariantCulture);
            try
            {
                float lval;
                var fontSize = 0;
                var scaleVal = 0;
                if (input.EndsWith("em"))
                    lval = float.Parse(input.Substring(0, input.IndexOf("em")), CultureInfo.InvariantCulture);
                else if (input.EndsWith("%"))
                    lval = float.Parse(input.Substring(0, input.IndexOf("%")), CultureInfo.InvariantCulture);
                else if (input.EndsWith("pt"))
                    lval = float.Parse(input.Substring(0, input.IndexOf("pt")), CultureInfo.InvariantCulture);
                else if (input.EndsWith("pc"))
                    lval = float.Parse(input.Substring(0, input.IndexOf("pc")), CultureInfo.InvariantCulture);
                else if (input.EndsWith("in"))
                    lval = float.Parse(input.Substring(0, input.IndexOf("in")), CultureInfo.InvariantCulture);
                else if (input.EndsWith("cm"))
                    lval = float.Parse(input.Substring(0, input.IndexOf("cm")), CultureInfo.InvariantCulture);
                else if (input.EndsWith("px"))
                    lval = float.Parse(input.Substring(0, input.IndexOf("px")), CultureInfo.InvariantCulture);
                else if (input.EndsWith("mm"))
                    lval = float.Parse(input.Substring(0, input.IndexOf("mm")), CultureInfo.InvariantCulture);
                else
                {
                    lval = float.Parse(input, CultureInfo.InvariantCulture);
                    if (input.StartsWith("+") || input.StartsWith("-"))
                        lval = Math.Max(1, lval + BASE_FONT_SIZE);
                }

                if (lval > 7)
                {
                    scaleVal = 7;
                    fontSize = ConvertHTagsFontSizeToRtfFontSizeInPoints(scaleVal);
                }
                else
                    fontSize = ConvertHTagsFontSizeToRtfFontSizeInPoints((int)lval);
                return fontSize;
            }
            catch (FormatException exception)
            {
                _errors.Add("Error ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(): " +
                            exception.Message.ToString());
                return returnVal;
            }
            catch (HTMLDocumentException exception1)
            {
                _errors.Add("Error ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(): " +
                            exception1.Message.ToString());
                return returnVal;
            }
        }
        /// <summary>
        /// Percentages are taken of the decode width in twips, so with 6.5 inches "50%" gives 4680.
        /// </summary>
        private float ConvertHtmlUnitsToTwips(string input)
        {
            return ConvertHtmlUnitsToTwips(input, _width * TWIPS_PER_INCH);
        }
        /// <summary>
        /// Converts an HTML or CSS length to twips, with baseSizeUnit as the 100% value;
        /// unparseable input records an error and returns 1440.
        /// </summary>
        private float ConvertHtmlUnitsToTwips(string input, float baseSizeUnit)
        {
            //if no value is given it returns one inch in the converted value
            if (input == null)
                return TWIPS_PER_INCH;

            input = input.Trim().ToLower(CultureInfo.InvariantCulture);
            try
            {
                // 1em is 10 × the default size 24, so "1.5em" gives 360 twips.
                if (input.EndsWith("em"))
                    // 1em is the base font size
                    return ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE) * 10 * float.Parse(
                                    input.Substring(0, input.IndexOf("em")), CultureInfo.InvariantCulture);
                else if (input.EndsWith("%"))
                {
                    var length = float.Parse(input.Substring(0, input.IndexOf("%")), CultureInfo.InvariantCulture);
                    return baseSizeUnit * length / 100;
                }
                else if (input.EndsWith("pt"))
                    // 1pt = 20 twips
                    return 20 * float.Parse(
                                    input.Substring(0, input.IndexOf("pt")), CultureInfo.InvariantCulture);
                else if (input.EndsWith("pc"))
                    // 1pc = 240 twips
                    return 240 * float.Parse(input.Substring(0, input.IndexOf("pc")), CultureInfo.InvariantCulture);
                else if (input.EndsWith("in"))
                    // 1inch = 1440 twips
                    return TWIPS_PER_INCH * float.Parse(
                                    input.Substring(0, input.IndexOf("in")), CultureInfo.InvariantCulture);
                else if (input.EndsWith("cm"))
                    // 1cm = 567 twips
                    return 567 * float.Parse(
                                     input.Substring(0, input.IndexOf("cm")), CultureInfo.InvariantCulture);
                else if (input.EndsWith("px"))
                    // 1px = 15 twips
                    return 15 * float.Parse(
                                    input.Substring(0, input.IndexOf("px")), CultureInfo.InvariantCulture);
                else if (input.EndsWith("mm"))
                    // 1 mm = 56.7 twips
                    return 567 * float.Parse(
                                     input.Substring(0, input.IndexOf("mm")), CultureInfo.InvariantCulture) / 10.0f;
                else if (input.EndsWith("xx-large"))
                    return 540;
                else if (input.EndsWith("x-large"))
                    return 360;
                else if (input.EndsWith("large"))
                    return 270;
                else if (input.EndsWith("larger"))
                    return 180;
                else if (input.EndsWith("medium"))
                    return 202.5f;
                else if (input.EndsWith("xx-small"))
                    return 112.5f;
                else if (input.EndsWith("x-small"))
                    return 150;
                else if (input.EndsWith("small"))
                    return 180;
                else if (input.EndsWith("smaller"))
                    return 127.5f;
                else
                {
                    // A bare number counts as pixels: "20" gives 300.
                    var length = float.Parse(input, CultureInfo.InvariantCulture);

                    // 1px = 15 twips
                    return length * 15;
                }
            }
            catch (FormatException exception)
            {
                _errors.Add("Error ConvertHtmlUnitsToTwips(): " + exception.Message.ToString());
                return TWIPS_PER_INCH;
            }
            catch (HTMLDocumentException exception1)
            {
                _errors.Add("Error ConvertHtmlUnitsToTwips(): " + exception1.Message.ToString());
                return TWIPS_PER_INCH;
            }
        }
        /// <summary>
        /// Image sizes are read only as pixels, bare or with px, at 15 twips per pixel; null or
        /// unparseable input gives the 3000-twip default.
        /// </summary>
        private int ConvertImgUnitsToTwips(string input, int BASE_FONT_SIZE)
        {
            var convertedVal = DEFAULT_IMAGE_LENGTH;
            if (input == null)
                return (int)convertedVal;
            input = input.Trim().ToLower(CultureInfo.InvariantCulture);

            try
            {
                if (input.EndsWith("px"))
                    // 1px = 15 twips
                    return (int)(15 * float.Parse(
                                    input.Substring(0, input.IndexOf("px")), CultureInfo.InvariantCulture));
                else
                {
                    var length = float.Parse(input, CultureInfo.InvariantCulture);

                    // 1px = 15 twips
                    return (int)(length * 15);
                }
            }
            catch (FormatException exception)
            {
                _errors.Add(
                    "Error ConvertImgUnitsToTwips(): the width and height in img tag are specified as numbers only" +
                    exception.Message.ToString());
                return (int)DEFAULT_IMAGE_LENGTH;
            }
            catch (HTMLDocumentException exception1)
            {
                _errors.Add(
                    "Error ConvertImgUnitsToTwips(): the width and height in img tag are specified as numbers only" +
                    exception1.Message.ToString());
                return (int)DEFAULT_IMAGE_LENGTH;
            }
        }
        /// <summary>
        /// Maps the HTML 1–7 size scale to fontSizeH values; any other step gives 24.
        /// </summary>
        private static int ConvertHTagsFontSizeToRtfFontSizeInPoints(int sizeValueFrom1To7)
        {
            switch (sizeValueFrom1To7)
            {
                case 1:
                    return 15;
                case 2:
                    return 20;
                case 3:
                    return 24;
                case 4:
                    return 27;
                case 5:
                    return 36;
                case 6:
                    return 48;
                case 7:
                    return 72;
            }
            return 24;
        }
        /// <summary>
        /// Steps a size up to the next table entry: 15 to 20, 24 to 27, 48 to 72.
        /// </summary>
        private static int GetNextFontSizeforHTags(int fontSize)
        {
            if (fontSize <= 15)
                return 20;
            if (fontSize <= 20)
                return 24;
            if (fontSize <= 24)
                return 27;
            if (fontSize <= 27)
                return 36;
            if (fontSize <= 36)
                return 48;
            if (fontSize <= 48)
                return 72;

            return 24;
        }
        /// <summary>
        /// Converts a line-height to twips: units as in ConvertHtmlUnitsToTwips, and a bare number
        /// multiplies the current size × 10, so 1.2 at size 20 gives 240; a non-numeric bare value
        /// gives 0.
        /// </summary>
        private int GetLineHeightInTwips(string input, int BASE_FONT_SIZE, CharFormat charFormat)
        {
            input = input.ToLower(CultureInfo.InvariantCulture).Trim();
            if (input == null)
                return 0;

            float length = 0;
            int convertedVal;
            if (input.EndsWith("em"))
                length = 20 * float.Parse(input.Substring(0, input.IndexOf("em")), CultureInfo.InvariantCulture);
            else if (input.EndsWith("%"))
            {
                length = float.Parse(input.Substring(0, input.IndexOf("%")), CultureInfo.InvariantCulture);
                return (int)(_width * length / 100);
            }
            else if (input.EndsWith("pt"))
                length = 20 * float.Parse(input.Substring(0, input.IndexOf("pt")), CultureInfo.InvariantCulture);
            else if (input.EndsWith("pc"))
                length = 240 * float.Parse(input.Substring(0, input.IndexOf("pc")), CultureInfo.InvariantCulture);
            else if (input.EndsWith("in"))
                length = TWIPS_PER_INCH * float.Parse(input.Substring(0, input.IndexOf("in")), CultureInfo.InvariantCulture);
            else if (input.EndsWith("cm"))
                length = 567 * float.Parse(input.Substring(0, input.IndexOf("cm")), CultureInfo.InvariantCulture);
            else if (input.EndsWith("px"))
                length = 15 * float.Parse(input.Substring(0, input.IndexOf("px")), CultureInfo.InvariantCulture);
            else if (input.EndsWith("mm"))
                length = 567 * float.Parse(input.Substring(0, input.IndexOf("mm")), CultureInfo.InvariantCulture) / 10.0f;
            else
            {
                try
                {
                    length = float.Parse(input, CultureInfo.InvariantCulture);
                    convertedVal = (int)(length * charFormat.fontSizeH * 10);
                }
                catch (FormatException)
                {
                    convertedVal = (int)length;
                }
                catch (HTMLDocumentException)
                {
                    convertedVal = (int)length;
                }
                return convertedVal;
            }
            return (int)length;
        }
        /// <summary>
        /// Empty input gives Color.Empty; "rgb(...)" is parsed by ParseRGBValues; anything else
        /// goes to ColorTranslator.FromHtml, which reads hex and named colors. A failure records an
        /// error and returns Color.Empty, which callers use as "no color".
        /// </summary>
        private Color GetColorValues(string htmlColorString)
        {
            if (htmlColorString.Length == 0)
                return Color.Empty;

            string fixedColorString = htmlColorString.Trim().ToLower(CultureInfo.InvariantCulture);
            if (fixedColorString.StartsWith("rgb"))
                return ParseRGBValues(fixedColorString);
            try
            {
                var color = ColorTranslator.FromHtml(fixedColorString);
                return color;
            }
            catch (Exception)
            {
                _errors.Add("Unknown color in GetColorValues(): " + fixedColorString);
            }
            return System.Drawing.Color.Empty;
        }

        /// <summary>
        /// An absolute file URI has its scheme prefix removed and '|' turned into ':' before the
        /// file is loaded; other absolute URIs are downloaded with WebRequest into memory. A
        /// relative path or a missing file falls back to GetImageAfterException, and any other
        /// failure gives null; every image loaded is tagged EMF.
        /// </summary>
        private Image GetImageInfoFromImgTag(XmlAttribute xmlAtt, out PictInfo.PictureType pictType)
        {
            Image img = null;
            pictType = PictInfo.PictureType.None;
            var absPath = xmlAtt.Value.Trim();
            Uri _uriPath = null;
            try
            {
                _uriPath = new Uri(absPath);
                if (_uriPath.IsFile)
                {
                    if (absPath.StartsWith("file:///", StringComparison.OrdinalIgnoreCase))
                        absPath = absPath.Substring(8);
                    else if (absPath.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                        absPath = absPath.Substring(7);
                    absPath = absPath.Replace("|", ":");
                    img = Image.FromFile(absPath);
                }
                else
                {
                    var HttpWReq = WebRequest.Create(_uriPath);
                    var httpWebResponse = HttpWReq.GetResponse();
                    var stream = httpWebResponse.GetResponseStream();
                    // The response is copied into a memory stream first, so the image does not
                    // depend on the network stream after it is closed.
                    var imageStream = new MemoryStream();
                    stream.CopyTo(imageStream);
                    imageStream.Position = 0;
                    img = Image.FromStream(imageStream);
                    stream.Close();
                    httpWebResponse.Close();
                }
            }
            catch (UriFormatException)
            {
                img = GetImageAfterException(absPath);
            }
            catch (WebException)
            {
                img = null;
            }
            catch (FileNotFoundException)
            {
                img = GetImageAfterException(absPath);
            }
            catch (Exception)
            {
                img = null;
            }
            if (img != null)
                pictType = PictInfo.PictureType.EMF;
            return img;
        }
        /// <summary>
        /// Tries the ResourceLocator first, then the file system: a path without a backslash is
        /// joined to the folder of FilePath with a separator, one with a backslash is appended
        /// directly. With FilePath docs\page.htm, "a.png" becomes docs\a.png. Any failure returns
        /// null.
        /// </summary>
        private Image GetImageAfterException(string uriPath)
        {
            Image image;
            try
            {
                if (ResourceLocator != null)
                {
                    var resouce = ResourceLocator.GetResource(new ResourceInfo(uriPath));
                    if (resouce.Value != null)
                        return Image.FromStream(resouce.Value);
                }
                var localPath = _filePath;
                if (localPath != null)
                {
                    var index = localPath.LastIndexOf("\\");
                    if (index != -1)
                    {
                        try
                        {
                            localPath = localPath.Substring(0, index);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                if (localPath != null)
                {
                    var index = uriPath.IndexOf("\\");
                    if (index == -1)
                        uriPath = localPath + Path.DirectorySeparatorChar + uriPath;
                    else if (index != -1)
                        uriPath = localPath + uriPath;
                }
                image = Image.FromFile(uriPath);
            }
            catch (Exception)
            {
                image = null;
            }
            return image;
        }

        /// <summary>
        /// 0 zeroes before and after spacing; any other value sets both to the default paragraph
        /// spacing.
        /// </summary>
        private static void ResetParaformatAfterBefore(ref ParaFormat paraFormat, int value)
        {
            if (value == 0)
            {
                paraFormat.dyaBefore = 0;
                paraFormat.dyaAfter = 0;
            }
            else
            {
                paraFormat.dyaBefore = PARAGRAPH_SPACING;
                paraFormat.dyaAfter = PARAGRAPH_SPACING;
            }
        }
        /// <summary>
        /// Chooses the bullet font and character for a bullet kind: 0 and negatives use the first
        /// symbol face, 1 the monospace default face with 'o', 2 and above the second symbol face.
        /// The face index is merged once and cached.
        /// </summary>
        private int GetCurrentFontIndex(int currentIndex, out char outChar)
        {
            var returnVal = -1;
            var tempFont = new FontEntry();

            switch (currentIndex)
            {
                case 0:
                    tempFont.m_faceName = "Symbol";
                    tempFont.charSet = 2;
                    outChar = '·';
                    break;
                case 1:
                    tempFont.m_faceName = DEFAULT_PRE_TAG_FONT;
                    outChar = 'o';
                    break;
                case 2:
                    tempFont.m_faceName = "Wingdings";
                    tempFont.charSet = 2;
                    outChar = '§';
                    break;
                default:
                    if (currentIndex > 2)
                    {
                        tempFont.m_faceName = "Wingdings";
                        outChar = '§';
                    }
                    else
                    {
                        tempFont.m_faceName = "Symbol";
                        outChar = '·';
                    }
                    tempFont.charSet = 2;
                    break;
            }


            if (!_fontNameToIndexMap.Contains(tempFont.m_faceName))
            {
                _iRichText.ExternalMergeFont(tempFont, out returnVal);
                _fontNameToIndexMap[tempFont.m_faceName] = returnVal;
            }
            else
                returnVal = (int)_fontNameToIndexMap[tempFont.m_faceName];
            return returnVal;
        }
        /// <summary>
        /// Returns the next list tab position in twips. For 0.5 inch the first level goes to 1080
        /// and each further level adds 720, so 1080, 1800, 2520; for 0.25 the steps are 360, then
        /// 1080 in place of 720, then +360; other widths add 360.
        /// </summary>
        private static int SetTabstopForListItems(float defaultTabWidth, int tabCounter)
        {
            const int max = int.MaxValue;
            if (tabCounter >= max)
                return tabCounter;
            if (defaultTabWidth == 0.25)
            {
                tabCounter += 360;
                if (tabCounter == 720)
                    tabCounter = 1080;
                return tabCounter;
            }
            if (defaultTabWidth == 0.5)
            {
                if (tabCounter < 1080)
                    tabCounter = 1080;
                else
                    tabCounter += 720;
                return tabCounter;
            }
            tabCounter += 360;
            return tabCounter;
        }
        private static char ValidateOLTagTypeAttribute(string bulletType)
        {
            if ((bulletType == null) || (bulletType.Length < 1))
                return '1';
            var checkType = bulletType[0];
            if ((checkType == '1') || (checkType == 'a') || (checkType == 'A') || (checkType == 'i') ||
                (checkType == 'I'))
                return checkType;
            return 'a';
        }
        /// <summary>
        /// A whole number is returned as is; otherwise the code of the first character is used when
        /// it is a letter or digit, so "c" gives 99. Empty, null or other text gives -1, meaning
        /// not set.
        /// </summary>
        private static int ValidateOLStartTypeAttribute(string startValue)
        {
            if ((startValue == null) || (startValue.Length < 1))
                return -1;

            int retNum;

            try
            {
                retNum = int.Parse(startValue, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                var retChar = startValue[0];
                if (char.IsLetterOrDigit(retChar) || char.IsNumber(retChar))
                    retNum = retChar;
                else
                    return -1;
            }
            return retNum;
        }
        /// <summary>
        /// Matching is case-sensitive after trimming: disc 0, circle 1, square 2, anything else -1.
        /// </summary>
        private static int GetBulletTypeForLITag(string attributeName)
        {
            if (attributeName == null)
                return -1;
            attributeName = attributeName.Trim();
            switch (attributeName)
            {
                case "disc":
                    return 0;
                case "circle":
                    return 1;
                case "square":
                    return 2;
            }
            return -1;
        }
        /// <summary>
        /// counter is either a start-based number or the type's code plus an offset. finalCounter =
        /// counter - romanType + 1, so 108 with 'i' (105) gives 4; a small start value such as 3
        /// gives -101, which becomes 105 - 101 - 1 = 3. Tens are written with the x character, then
        /// 9 as ix, 4 as iv, or v plus repeats of i: 14 gives "xiv". For 'I' the helper characters
        /// are shifted to upper case by 32.
        /// </summary>
        private static string GetInputStringForRomanNumbering(int counter, int romanType)
        {
            string retVal = null;
            var finalCounter = (counter - romanType) + 1;
            if (finalCounter <= 0)
                finalCounter = romanType + finalCounter - 1;
            var baseChar = (char)romanType;
            var modifierChar = 'v';
            var specChar = 'x';

            // for upper case roman numbers use the modifier to convert to upper case
            if (romanType == 'I')
            {
                modifierChar = (char)(modifierChar - 32);
                specChar = (char)(specChar - 32);
            }

            retVal += new string(specChar, (finalCounter) / 10);

            if (finalCounter % 10 == 9)
            {
                retVal += baseChar;
                retVal += specChar;
            }
            else if (finalCounter % 10 == 4)
            {
                retVal += baseChar;
                retVal += modifierChar;
            }
            else
            {
                if (finalCounter % 10 >= 5)
                    retVal += modifierChar;
                retVal += new string(baseChar, ((finalCounter % 10) % 5));
            }
            return retVal;
        }
        /// <summary>
        /// For a number below the base letter code, a start value such as 3 becomes 97 + 3 - 1 =
        /// 99, 'c'. Past 'z' the letter is repeated: 123 with base 97 gives divisor 1 and remainder
        /// 0, "aa", and 124 gives "ab".
        /// </summary>
        private static string GetCurrentBulletFromChar(int number, int baseChar)
        {
            string output = null;
            if (number < baseChar)
            {
                // numeric start values count from the first letter
                number = baseChar + number - 1;
                if (number - baseChar < 26)
                    return Convert.ToString(Convert.ToChar(number));
            }
            var divisor = (number - baseChar) / 26;
            var remainder = (number - baseChar) % 26;
            if (divisor == 0)
                output = Convert.ToString(number);
            else
            {
                for (var i = 0; i < divisor; i++)
                    output += Convert.ToChar(baseChar);
                output += Convert.ToChar(baseChar + remainder);
            }
            return output;
        }
        /// <summary>
        /// A numeric border such as "2" becomes 2px, 30 twips, about 0.021 inch on every side, with
        /// a solid line unless the number is 0. Non-numeric text gives a solid 0.1-inch border. The
        /// table's top edge takes a darker system color than the other three.
        /// </summary>
        private void SetTableBorder(string borderWidthString, bool isTableCell)
        {
            borderWidthString = (borderWidthString ?? "").Trim();

            int borderLineStyle;
            var bWidths = new WPBorderWidth();
            try
            {
                borderLineStyle = int.Parse(borderWidthString, CultureInfo.InvariantCulture);
                borderWidthString += "px";
                var wdthInTwips =
                    ConvertHtmlUnitsToTwips(borderWidthString) / TWIPS_PER_INCH;
                bWidths.SetAll(wdthInTwips);
            }
            catch (FormatException)
            {
                borderLineStyle = 1;
                bWidths.SetAll(0.1f);
            }
            catch (OverflowException)
            {
                borderLineStyle = 1;
                bWidths.SetAll(0.1f);
            }
            var style = borderLineStyle == 0 ? GrapeCity.QuaveRen.BorderLineStyle.None : GrapeCity.QuaveRen.BorderLineStyle.Solid;
            // If intended to added table borders to table cells look before you act ...
            if (isTableCell)
            {
                if (_cell == null)
                    return;
                _cell.BorderWidth = bWidths;
                _cell.Attributes.Border.TopStyle = style;
                _cell.Attributes.Border.LeftStyle = style;
                _cell.Attributes.Border.BottomStyle = style;
                _cell.Attributes.Border.RightStyle = style;
            }
            else if (_table != null)
            {
                _table.BorderWidth = bWidths;
                _table.Border.TopStyle = style;
                _table.Border.LeftStyle = style;
                _table.Border.BottomStyle = style;
                _table.Border.RightStyle = style;
                _table.Border.TopColor = SystemColors.ControlDark;
                _table.Border.LeftColor = SystemColors.Control;
                _table.Border.BottomColor = SystemColors.Control;
                _table.Border.RightColor = SystemColors.Control;
            }
        }
        /// <summary>
        /// Calls are removed by the compiler unless DEBUG is defined, so release builds write
        /// nothing to Output.
        /// </summary>
        [Conditional("DEBUG")]
        private void DebugPrint(string str)
            => Output.AppendLine(str);
        /// <summary>
        /// Exact, already lower-cased CSS property names only; anything else maps to None.
        /// </summary>
        private static CssEnum GetStyleAtrribute(string attributeName)
        {
            if (attributeName == null)
                return CssEnum.None;
            switch (attributeName)
            {
                case "text-align":
                    return CssEnum.TextAlign;
                case "line-height":
                    return CssEnum.LineHeight;
                case "text-indent":
                    return CssEnum.TextIndent;
                case "font-family":
                    return CssEnum.FontFamily;
                case "font-size":
                    return CssEnum.FontSize;
                case "font-style":
                    return CssEnum.FontStyle;
                case "margin-top":
                    return CssEnum.MarginTop;
                case "margin-bottom":
                    return CssEnum.MarginBottom;
                case "margin-left":
                    return CssEnum.MarginLeft;
                case "margin-right":
                    return CssEnum.MarginRight;
                case "margin":
                    return CssEnum.Margin;
                case "word-spacing":
                    return CssEnum.WordSpacing;
                case "letter-spacing":
                    return CssEnum.LetterSpacing;
                case "vertical-align":
                    return CssEnum.VerticalAlign;
                case "padding-top":
                    return CssEnum.PaddingTop;
                case "padding-right":
                    return CssEnum.PaddingRight;
                case "padding-bottom":
                    return CssEnum.PaddingBottom;
                case "padding-left":
                    return CssEnum.PaddingLeft;
                case "padding":
                    return CssEnum.Padding;
                case "border-top-width":
                    return CssEnum.BorderTopWidth;
                case "border-right-width":
                    return CssEnum.BorderRightWidth;
                case "border-bottom-width":
                    return CssEnum.BorderBottomWidth;
                case "border-left-width":
                    return CssEnum.BorderLeftWidth;
                case "border-width":
                    return CssEnum.BorderWidth;
                case "border-color":
                    return CssEnum.BorderColor;
                case "border-style":
                    return CssEnum.BorderStyle;
                case "border-top":
                    return CssEnum.BorderTop;
                case "border-right":
                    return CssEnum.BorderRight;
                case "border-bottom":
                    return CssEnum.BorderBottom;
                case "border-left":
                    return CssEnum.BorderLeft;
                case "border":
                    return CssEnum.Border;
                case "border-spacing":
                    return CssEnum.BorderSpacing;
                case "width":
                    return CssEnum.Width;
                case "height":
                    return CssEnum.Height;
                case "table-layout":
                    return CssEnum.TableLayout;
                case "color":
                    return CssEnum.Color;
                case "text-decoration":
                    return CssEnum.TextDecoration;
                default:
                    return CssEnum.None;
            }
        }
        /// <summary>
        /// Splits on single spaces and drops empty pieces, so "1px  solid" gives two values.
        /// </summary>
        private static StringCollection GetValuesFromParameter(string paramValues)
        {
            var tempValues = new StringCollection();
            if (paramValues == null)
                return tempValues;
            if (paramValues.Length == 0)
                return tempValues;
            char[] delimeters = { ' ' };
            var paramSplit = paramValues.Split(delimeters);
            if (paramSplit.Length < 1)
                return tempValues;

            foreach (var value in paramSplit)
                if ((value != null) && (value.Length != 0))
                    tempValues.Add(value.Trim());

            return tempValues;
        }
        /// <summary>
        /// Returns a border width in inches and sets a line style. thin, medium and thick are 1, 3
        /// and 5 pixels. Other values are converted to twips; up to 15 gives Solid, up to 30
        /// ThickSolid, above 30 ExtraThickSolid, and 0 or less gives no line and 0. "2px" gives 30
        /// twips, ThickSolid, about 0.021 inch. A token that does not parse adds an error and
        /// yields width 0.
        /// </summary>
        private float GetBorderWidthUnits(string attVal, ref GrapeCity.QuaveRen.BorderLineStyle borderLineStyle)
        {
            float borderWidth = 0;
            var currentErrorCnt = _errors.Count;
            switch (attVal)
            {
                case "thin":
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.Solid;
                    borderWidth = ConvertHtmlUnitsToTwips("1px");
                    return borderWidth / TWIPS_PER_INCH;
                case "medium":
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.ThickSolid;
                    borderWidth = ConvertHtmlUnitsToTwips("3px");
                    return borderWidth / TWIPS_PER_INCH;
                case "thick":
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.ExtraThickSolid;
                    borderWidth = ConvertHtmlUnitsToTwips("5px");
                    return borderWidth / TWIPS_PER_INCH;
            }
            borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.None;
            borderWidth = ConvertHtmlUnitsToTwips(attVal);

            if (_errors.Count <= currentErrorCnt)
            {
                if (borderWidth <= 0)
                {
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.None;
                    borderWidth = 0;
                }
                else if ((borderWidth > 0) && (borderWidth <= 15))
                {
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.Solid;
                    borderWidth = borderWidth / TWIPS_PER_INCH;
                }
                else if ((borderWidth > 15) && (borderWidth <= 30))
                {
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.ThickSolid;
                    borderWidth = borderWidth / TWIPS_PER_INCH;
                }
                else if ((borderWidth > 30) && (borderWidth <= 45))
                {
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.ExtraThickSolid;
                    borderWidth = borderWidth / TWIPS_PER_INCH;
                }
                else
                {
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.ExtraThickSolid;
                    // return value in inches
                    borderWidth = borderWidth / TWIPS_PER_INCH;
                }
                return borderWidth;
            }
            else
            {
                if (_errors.Count > currentErrorCnt)
                {
                    switch (attVal)
                    {
                        case "thin":
                            borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.Solid;
                            borderWidth = ConvertHtmlUnitsToTwips("1px") / TWIPS_PER_INCH;
                            break;
                        case "medium":
                            borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.ThickSolid;
                            borderWidth = ConvertHtmlUnitsToTwips("3px") / TWIPS_PER_INCH;
                            break;
                        case "thick":
                            borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.ExtraThickSolid;
                            borderWidth = ConvertHtmlUnitsToTwips("5px") / TWIPS_PER_INCH;
                            break;
                        default:
                            if (borderLineStyle == GrapeCity.QuaveRen.BorderLineStyle.None)
                                borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.None;
                            borderWidth = 0;
                            break;
                    }
                }
            }

            return borderWidth;
        }
        /// <summary>
        /// groove, ridge, inset and outset are all drawn as Solid; an unknown value sets None and
        /// returns false so callers leave the border unchanged.
        /// </summary>
        private static bool GetBorderLineStyle(float borderWidth, string attVal, ref GrapeCity.QuaveRen.BorderLineStyle borderLineStyle)
        {
            var success = true;
            switch (attVal)
            {
                case "none":
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.None;
                    break;
                case "dotted":
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.Dot;
                    break;
                case "dashed":
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.Dash;
                    break;
                case "solid":
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.Solid;
                    break;
                case "double":
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.Double;
                    break;
                case "groove":
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.Solid;
                    break;
                case "ridge":
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.Solid;
                    break;
                case "inset":
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.Solid;
                    break;
                case "outset":
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.Solid;
                    break;
                default:
                    success = false;
                    borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.None;
                    break;
            }
            return success;
        }
        /// <summary>
        /// Border gives all four sides the color; a side enum gives only that side.
        /// </summary>
        private static void SetBorderColor(Color color, CssEnum borderType, GrapeCity.QuaveRen.Border border)
        {
            switch (borderType)
            {
                case CssEnum.BorderTop:
                    border.TopColor = color;
                    break;
                case CssEnum.BorderRight:
                    border.RightColor = color;
                    break;
                case CssEnum.BorderBottom:
                    border.BottomColor = color;
                    break;
                case CssEnum.BorderLeft:
                    border.LeftColor = color;
                    break;
                case CssEnum.Border:
                    border.TopColor = color;
                    border.RightColor = color;
                    border.BottomColor = color;
                    border.LeftColor = color;
                    break;
            }
        }
        private static void SetBorderLineStyle(GrapeCity.QuaveRen.BorderLineStyle borderLineStyle, CssEnum borderType,
                                               GrapeCity.QuaveRen.Border border)
        {
            switch (borderType)
            {
                case CssEnum.BorderTop:
                    border.TopStyle = borderLineStyle;
                    break;
                case CssEnum.BorderRight:
                    border.RightStyle = borderLineStyle;
                    break;
                case CssEnum.BorderBottom:
                    border.BottomStyle = borderLineStyle;
                    break;
                case CssEnum.BorderLeft:
                    border.LeftStyle = borderLineStyle;
                    break;
                case CssEnum.Border:
                    border.TopStyle = borderLineStyle;
                    border.RightStyle = borderLineStyle;
                    border.BottomStyle = borderLineStyle;
                    border.LeftStyle = borderLineStyle;
                    break;
            }
        }
        /// <summary>
        /// Classifies each token of a border shorthand by trying parses in turn and watching the
        /// error count: a width first, then a color, then a line style. For "1px solid red", 1px
        /// sets the width, solid fails width and color and sets the style, and red fails width but
        /// merges as a color. The error count is moved forward after each failed try so the next
        /// test sees only its own failure.
        /// </summary>
        private void SetBorderProperties(CssEnum attribute, string attVal, GrapeCity.QuaveRen.Border border,
                                         WPBorderWidth borderWidth, ref GrapeCity.QuaveRen.BorderLineStyle borderLineStyle)
        {
            float borderWidth1;
            var values = GetValuesFromParameter(attVal);
            var initialErrorCount = _errors.Count;
            for (var i = 0; i < values.Count; i++)
            {
                borderWidth1 = GetBorderWidthUnits(values[i], ref borderLineStyle);
                if (_errors.Count > initialErrorCount)
                {
                    // this may be a value for setting a border color
                    initialErrorCount = _errors.Count;
                    var colorValue = GetColorValues(values[i]);
                    if (_errors.Count > initialErrorCount)
                    {
                        // this may be the border line style
                        initialErrorCount = _errors.Count;
                        if (GetBorderLineStyle(borderWidth1, values[i], ref borderLineStyle))
                            SetBorderLineStyle(borderLineStyle, attribute, border);
                        continue;
                    }
                    if (colorValue != Color.Empty)
                    {
                        _iRichText.ExternalMergeColor(colorValue, out var _);
                    }
                    SetBorderColor(colorValue, attribute, border);
                }
                else if (borderWidth1 == -1)
                {
                    border.TopStyle = borderLineStyle;
                    border.RightStyle = borderLineStyle;
                    border.BottomStyle = borderLineStyle;
                    border.LeftStyle = borderLineStyle;
                }
                else
                {
                    switch (attribute)
                    {
                        case CssEnum.BorderTop:
                            borderWidth.Top = borderWidth1;
                            break;
                        case CssEnum.BorderRight:
                            borderWidth.Right = borderWidth1;
                            break;
                        case CssEnum.BorderBottom:
                            borderWidth.Bottom = borderWidth1;
                            break;
                        case CssEnum.BorderLeft:
                            borderWidth.Left = borderWidth1;
                            break;
                        case CssEnum.Border:
                            borderWidth.SetAll(borderWidth1);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Creates every stack, list and map the walk uses and clears the table state; both parsing
        /// constructors call it before Init.
        /// </summary>
        private void Initialize()
        {
            _output = new StringBuilder();
            _errors = new HTMLErrorCollection();
            _iRichText = null;
            _colorIndexStack = new Stack<short>();
            _fontNameToIndexMap = new Hashtable();
            _boldTagForHTagsList = new ArrayList();
            _textIndentList = new ArrayList();
            _textIndentListInFontTag = new ArrayList();
            _olStack = new Stack();
            _marginTopTracker = new ArrayList();
            _marginBottomTracker = new ArrayList();
            _marginLeftTracker = new ArrayList();
            _marginRightTracker = new ArrayList();
            _bulletMapPerLevel = new Hashtable();

            _table = null;
            _row = null;
            _cell = null;
            _tableStack = new Stack();
            _cellStack = new Stack();
            _charFormatStack = new Stack<CharFormat>();
        }
        /// <summary>
        /// Replaces each whitespace run with one space and drops the leading space when the
        /// paragraph is empty or the last text ended with a space: "\n  Hello   world\n" at
        /// paragraph start gives "Hello world ".
        /// </summary>
        private string ProcessInputText(string iString)
        {
            var describe = _regexForStrippingWhiteSpaces.Replace(iString, " ");
            var isEmptyPara = _lastParaString == null || _lastParaString.EndsWith(" ");
            var startsWithSpace = describe.StartsWith(" ");
            if (isEmptyPara && startsWithSpace)
                describe = describe.TrimStart();
            _lastParaString = describe;
            return describe;
        }
        private static readonly Regex _regexForStrippingWhiteSpaces = new Regex("(\\s)+", RegexOptions.Compiled);
        /// <summary>
        /// Maps align values to justification codes: left 0, center 1, right 2, justify 3; anything
        /// else is 0.
        /// </summary>
        private static int GetParaAlignment(string attVal)
        {
            switch (attVal)
            {
                case "left":
                    return 0;
                case "center":
                    return 1;
                case "right":
                    return 2;
                case "justify":
                    return 3;
            }
            return 0;
        }
        /// <summary>
        /// Drops the first three characters, parentheses and spaces, then needs exactly three
        /// comma-separated integers: "rgb(255, 128, 0)" becomes "255,128,0". "rgba(...)" leaves
        /// four parts and gives Color.Empty, as do non-numeric parts.
        /// </summary>
        private static Color ParseRGBValues(string rgbColor)
        {
            if (rgbColor.Length <= 3)
                return Color.Empty;
            var rgbValues = rgbColor.Substring(3);
            var stringBuilder = new StringBuilder(rgbValues.Trim());
            stringBuilder.Replace("(", string.Empty);
            stringBuilder.Replace(")", string.Empty);
            stringBuilder.Replace(" ", string.Empty);
            rgbValues = stringBuilder.ToString();

            char[] delimeters = { ',' };
            var colorNumbering = rgbValues.Split(delimeters);
            if (colorNumbering.Length != 3)
                return Color.Empty;
            try
            {
                var red = int.Parse(colorNumbering[0], CultureInfo.InvariantCulture);
                var green = int.Parse(colorNumbering[1], CultureInfo.InvariantCulture);
                var blue = int.Parse(colorNumbering[2], CultureInfo.InvariantCulture);

                var returnColor = Color.FromArgb(red, green, blue);
                return returnColor;
            }
            catch (FormatException)
            {
            }
            return Color.Empty;
        }
        /// <summary>
        /// Replaces the literal text "&amp;#160" with a space; null gives an empty string.
        /// </summary>
        private static string ConvertWhiteSpaces(string str)
        {
            if (str != null)
                return str.Replace("&#160", " ");
            return string.Empty;
        }
        /// <summary>
        /// "'my font'" becomes "my font"; a value without quotes at both ends comes back unchanged,
        /// untrimmed.
        /// </summary>
        private static string RemoveSingleQuotes(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                var str1 = str.Trim();
                if (str1.Length > 1)
                {
                    var first = str1[0];
                    var last = str1[str1.Length - 1];
                    if (first == SINGLE_QUOTE && last == SINGLE_QUOTE)
                        return str1.Substring(1, str1.Length - 2);
                }
            }
            return str;
        }

        /// <summary>
        /// Drops references to the document, collections, table objects and target once; later
        /// calls do nothing because of the disposed flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_xmlDocument != null)
                        _xmlDocument = null;
                    _output = null;
                    _errors = null;
                    _iRichText = null;
                    _fontNameToIndexMap = null;
                    _boldTagForHTagsList = null;
                    _textIndentList = null;
                    _textIndentListInFontTag = null;
                    _olStack = null;
                    _marginTopTracker = null;
                    _marginBottomTracker = null;
                    _marginLeftTracker = null;
                    _marginRightTracker = null;
                    _bulletMapPerLevel = null;
                    _table = null;
                    _row = null;
                    _cell = null;
                    _tableStack = null;
                    _cellStack = null;
                    _charFormatStack = null;
                }
                _disposed = true;
            }
        }
    }
}
