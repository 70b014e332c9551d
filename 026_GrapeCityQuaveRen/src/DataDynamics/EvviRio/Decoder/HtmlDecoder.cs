using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using DataDynamics.EvviRio.Decoder.Sgml;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document.Section;
using Border=GrapeCity.QuaveRen.Border;
using BorderLineStyle = GrapeCity.QuaveRen.BorderLineStyle;
using Padding = GrapeCity.QuaveRen.Document.Section.Padding;
using Spacing = GrapeCity.QuaveRen.Document.Section.Spacing;
using Image = System.Drawing.Image;

namespace DataDynamics.EvviRio.Decoder
{
    /// <summary>
    /// Holds all state for decoding one document: the loaded XmlDocument, the target that receives
    /// text and formats, caches of font indexes, and the stacks and counters for nested formatting,
    /// lists and tables. Those stacks are pushed in the opening part of ParseHtmlNode and popped in
    /// its closing part, so they only balance when every element passes through both parts.
    /// </summary>
    internal class HtmlDecoder : IDisposable
    {
        /// <summary>
        /// Base html font size (same as h3)
        /// </summary>
        private const int BASE_FONT_SIZE = 3;
        /// <summary>
        /// used where no fonts are available for html text
        /// </summary>
        private const string DEFAULT_HTML_FONT = "Times New Roman";
        /// <summary>
        /// Fallback image length in twips (3000, a little over two inches at 1440 twips per inch),
        /// returned by ConvertImgUnitsToTwips when an img width or height is missing or cannot be
        /// parsed.
        /// </summary>
        private const float DEFAULT_IMAGE_LENGTH = 3000f;
        /// <summary>
        /// Face used for pre blocks and for the level-1 list bullet chosen in GetCurrentFontIndex.
        /// </summary>
        private const string DEFAULT_PRE_TAG_FONT = "Courier New";
        /// <summary>
        /// Size on the 1..7 html scale used for pre and small text;
        /// ConvertHTagsFontSizeToRtfFontSizeInPoints maps it to 20.
        /// </summary>
        private const int DEFAULT_PRE_TAG_FONTSIZE = 2;
        /// <summary>
        /// List indent step in inches per nesting level; ApplyListParaBounds turns it into "0.5in",
        /// which is 720 twips.
        /// </summary>
        private const float DEFAULT_TAB_STOP = 0.5f;
        /// <summary>
        /// Written after each ordered-list number or letter, before the tab that moves to the item
        /// text.
        /// </summary>
        private const string DOT = ".";
        /// <summary>
        /// the corresponding RTF font size for the html font size (in points)
        /// </summary>
        private const int HTML_FONTSIZE_TO_RTF_FONTSIZE_FACTOR = 2;
        /// <summary>
        /// Hanging indent in twips for list items, one twip less than a quarter inch (360).
        /// ApplyListParaBounds adds it to the left indent and uses its negative as the first-line
        /// indent, so the bullet starts this far left of the item text.
        /// </summary>
        private const int ListBulletMargin = 360 - 1;
        /// <summary>
        /// Default space in twips before and after a paragraph, used for p tags that have no CSS
        /// margin or line-height, and restored after pre blocks and after the last list closes.
        /// </summary>
        private const int PARAGRAPH_SPACING = 114;
        /// <summary>
        /// One inch == 72 point , Points to twips = 20 twips.
        /// </summary>
        private const int POINT_TO_TWIPS = 20;
        /// <summary>
        /// TWIPS per inch
        /// </summary>
        private const float TWIPS_PER_INCH = 1440;
        /// <summary>
        /// Quote character that RemoveSingleQuotes strips from both ends of a font-family name.
        /// </summary>
        private const char SINGLE_QUOTE = '\'';

        /// <summary>
        /// Matches any run of whitespace. ProcessInputText replaces each run with one space, so "a
        /// \r\n\t b" becomes "a b".
        /// </summary>
        private static readonly Regex __regexForStrippingWhiteSpaces = new Regex(@"(\s)+", RegexOptions.Compiled);

        /// <summary>
        /// Units that may follow the value of a font tag size
        /// </summary>
        private static readonly string[] FontSizeUnits = { "em", "%", "pt", "pc", "in", "cm", "px", "mm" };

        /// <summary>
        /// CSS properties that GetStyleAtrribute recognises. SetStyleAttributes dispatches on these
        /// values and ignores any value that has no case there, None included.
        /// </summary>
        private enum CssEnum
        {
            None,
            TextAlign,
            LineHeight,
            TextIndent,
            FontFamily,
            FontSize,
            FontStyle,
            MarginTop,
            MarginBottom,
            MarginLeft,
            MarginRight,
            Margin,
            WordSpacing,
            LetterSpacing,
            VerticalAlign,
            PaddingTop,
            PaddingRight,
            PaddingBottom,
            PaddingLeft,
            Padding,
            BorderTopWidth,
            BorderRightWidth,
            BorderBottomWidth,
            BorderLeftWidth,
            BorderWidth,
            BorderColor,
            BorderStyle,
            BorderTop,
            BorderRight,
            BorderBottom,
            BorderLeft,
            Border,
            BorderSpacing,
            Width,
            TableLayout,
            Height,
            Color,
            TextDecoration,
        }

        /// <summary>
        /// Saved counters of the enclosing table, pushed onto _cellStack when a nested table opens
        /// and popped when it closes. While _cellStack is non-empty, rows and cells produce nothing
        /// on the target.
        /// </summary>
        private struct NestedCellIndex
        {
            internal int ColI;
            internal int RowI;
            internal int TableI;
        }

        // Fields
        private Stack<short> _colorIndexStack;
        /// <summary>
        /// Cell counter, -1 outside any cell. An opening td/th adds one and a closing one subtracts
        /// one, so it tracks whether a cell is open rather than the column index. A nested table
        /// saves it and resets it to -1.
        /// </summary>
        private int _cellCounter = -1;
        /// <summary>
        /// Path of the source document. GetImageAfterException takes the text before its last
        /// backslash as the folder for relative image paths.
        /// </summary>
        private string _filePath;
        /// <summary>
        /// Text inserted most recently since the last EndParagraph, or null right after a paragraph
        /// end. ProcessInputText uses it so two adjacent text nodes do not produce a double space.
        /// </summary>
        private string _lastParaString;

        /// <summary>
        /// Stack of bold values pushed by b, strong and h1..h7. Each text node takes the last entry
        /// as its bold setting, so bold from a heading comes back after nested formatting tags
        /// close.
        /// </summary>
        private ArrayList _boldTagForHTagsList;

        /// <summary>
        /// Maps an ordered-list nesting level to the char code of its numbering type ('1', 'a',
        /// 'A', 'i' or 'I'). Each ol sets the entry for its level and its li items read it.
        /// </summary>
        private Hashtable _bulletMapPerLevel;
        /// <summary>
        /// Cell currently being filled. It is set when a top-level td/th opens and set back to null
        /// when that cell closes. Style handling uses it to tell a cell style from a table style.
        /// </summary>
        private WPTableCell _cell;
        /// <summary>
        /// NestedCellIndex entries, one for each nested table that is currently open.
        /// </summary>
        private Stack _cellStack;
        private bool _disposed;
        /// <summary>
        /// Messages collected while loading and decoding. Decode does nothing once it holds any
        /// entry. GetBorderWidthUnits and SetBorderProperties compare its count before and after a
        /// conversion to learn whether a value failed to parse.
        /// </summary>
        private HTMLErrorCollection _errors;
        /// <summary>
        /// Cache from face name to font-table index, so a face is merged into the target only once
        /// for each spelling of its name.
        /// </summary>
        private Hashtable _fontNameToIndexMap;
        /// <summary>
        /// Set while a table tag's attributes are read, once cellpadding has been seen. A style
        /// attribute later in the same tag then takes that padding as its base. The flag is reset
        /// right after the attributes.
        /// </summary>
        private bool _hasPaddingChanged;
        /// <summary>
        /// Same as _hasPaddingChanged, for cellspacing and border spacing.
        /// </summary>
        private bool _hasSpacingChanged;
        /// <summary>
        /// The loaded document as XML text. HtmlText turns a null value into an empty string.
        /// </summary>
        private string _htmlText;
        /// <summary>
        /// Receives every formatting and content call. Decode or TestInit sets it. Text and single
        /// characters are inserted through a cast to RichText, so in practice it must be a
        /// RichText.
        /// </summary>
        private ITextDecodeEvents _iRichText;
        /// <summary>
        /// True while inside an li. Text that is inside a list but not in an li gets an extra
        /// quarter-inch indent. A closing p ends its paragraph differently while this is true.
        /// </summary>
        private bool _isLiTag;

        /// <summary>
        /// True from the opening pre to its closing tag. During that time text keeps its
        /// whitespace, paragraph spacing stays zero, and p does not save the character format.
        /// </summary>
        private bool _isPreTag;
        // Tells if its a pre tag

        private bool _isTitleTag;
        /// <summary>
        /// Margin-bottom values recorded from CSS margins and line-height. An opening p applies the
        /// default spacing only when this is empty, and each closing p removes one entry.
        /// </summary>
        private ArrayList _marginBottomTracker;

        /// <summary>
        /// Left margins recorded from CSS margin and margin-left values.
        /// </summary>
        private ArrayList _marginLeftTracker;
        /// <summary>
        /// Right margins recorded from CSS margin and margin-right values.
        /// </summary>
        private ArrayList _marginRightTracker;
        /// <summary>
        /// Margin-top values recorded from CSS margins and line-height. It is used the same way as
        /// _marginBottomTracker for the space before a paragraph.
        /// </summary>
        private ArrayList _marginTopTracker;
        /// <summary>
        /// Depth of open ol elements. It is added to _ulLevel to get the indent level of list
        /// items.
        /// </summary>
        private int _olLevel;
        /// <summary>
        /// Number of items written in the current ordered list. It starts at 1, each ol resets it
        /// to 0 and each numbered li adds one. The li code reads 0 as "first item", and both the
        /// opening and the closing ol pop this many entries from _olStack.
        /// </summary>
        private int _olNumericCounter = 1;
        /// <summary>
        /// Ordered-list positions as ints. Each list pushes its start value, and each item after
        /// the first pushes the previous top plus one, so the top is always the number shown last.
        /// </summary>
        private Stack _olStack;
        /// <summary>
        /// Debug text appended by DebugPrint.
        /// </summary>
        private StringBuilder _output;
        /// <summary>
        /// Row counter, -1 outside any row. An opening tr adds one and a closing tr subtracts one;
        /// a nested table saves it and resets it.
        /// </summary>
        private int _rowCounter = -1;
        /// <summary>
        /// Current row object, replaced when a top-level row opens or ends.
        /// </summary>
        private WPTableRow _row;
        /// <summary>
        /// Table nesting counter: -1 outside any table, 0 inside a top-level table, and 1 or more
        /// inside nested tables, whose content is flattened into the enclosing cell.
        /// </summary>
        private int _tableCounter = -1;
        /// <summary>
        /// Top-level table being built. Nested tables do not replace it, and margin-left in a style
        /// moves it instead of indenting text.
        /// </summary>
        private WPTable _table;
        /// <summary>
        /// Top-level tables, pushed when they start.
        /// </summary>
        private Stack _tableStack;
        /// <summary>
        /// Tab stop in twips for the innermost list, computed by SetTabstopForListItems. It goes
        /// back to 0 when the last open list closes.
        /// </summary>
        private int _tabStopCounter;
        /// <summary>
        /// text-indent values from styles, so a closing p can restore the first-line indent of the
        /// enclosing paragraph.
        /// </summary>
        private ArrayList _textIndentList;
        /// <summary>
        /// One entry per open styled font tag. While it holds any entry, text-indent in nested
        /// styles is ignored.
        /// </summary>
        private ArrayList _textIndentListInFontTag;
        private CellAlignmentTypes _rtVAlign = CellAlignmentTypes.Center;
        /// <summary>
        /// Horizontal alignment from the current tr's align attribute. Each new cell copies it as
        /// its default, and it returns to Near when the row ends.
        /// </summary>
        private CellAlignmentTypes _trAlign;
        /// <summary>
        /// Paragraph justification code matching _trAlign: 0 left, 1 center, 2 right.
        /// </summary>
        private byte _trjc;
        /// <summary>
        /// Depth of open ul elements. It also selects the default bullet shape: items directly in
        /// the first ul get type 0.
        /// </summary>
        private int _ulLevel;
        /// <summary>
        /// Decoding width in inches, passed to Decode. Percentage lengths are taken of this width
        /// in twips, and a table style sets the table's real width to it.
        /// </summary>
        private float _width;
        /// <summary>
        /// The parsed document; its root element is the htmlRoot wrapper.
        /// </summary>
        private XmlDocument _xmlDocument;
        /// <summary>
        /// Saved copies of charFormat. Tags that change several character properties push a copy
        /// when they open and pop it when they close.
        /// </summary>
        private Stack<CharFormat> _charFormatStack;

        #region TestInit parameters - used only for internal tests

        /// <summary>
        /// Prepares the decoder for tests without a document. ParseHtml reads the document's root,
        /// so tests that parse should use the overload that takes one.
        /// </summary>
        public void TestInit()
        {
            TestInit(null);
        }

        /// <summary>
        /// Creates fresh state with a new RichText as the target and stores the given document as
        /// is, without the wrapping and verification that the constructors do.
        /// </summary>
        public void TestInit(XmlDocument doc)
        {
            Initialize();
            _iRichText = new RichText();

            _xmlDocument = doc;
        }

        /// <summary>
        /// Lets tests run the recursive node parser on one node with chosen formats and flags.
        /// </summary>
        public void TestParseHtmlNode(XmlNode node, CharFormat charFormat, ParaFormat paraFormat, bool isChpDirty, bool isParDirty, bool isUnderlined)
        {
            ParseHtmlNode(node, charFormat, paraFormat, isChpDirty, isParDirty, isUnderlined);
        }

        public string TestProcessInputText(string iString)
        {
            return ProcessInputText(iString);
        }

        public void TestParseHtml()
        {
            ParseHtml();
        }

        /// <summary>
        /// Returns the target as a RichText, or null when the target is another ITextDecodeEvents.
        /// </summary>
        public RichText RichText_ForTestsOnly { get { return _iRichText as RichText; } }

        #endregion TestInit parameters - used only for internal tests

        #region Public Methods

        /// <summary>
        /// Creates an empty decoder. Neither Initialize nor Init runs, so the collections and the
        /// document stay null until TestInit sets them up.
        /// </summary>
        public HtmlDecoder()
        {
        }

        /// <summary>
        /// Initialized HtmlDecoder with html text
        /// </summary>
        /// <param name="htmlText">
        /// The valid html text to verify and to decode
        /// </param>
        public HtmlDecoder(string htmlText)
        {
            // Initialize must come first because Init records problems in _errors, which
            // Initialize creates.
            Initialize();
            // Init returns false when the markup could not be turned into an XmlDocument; the
            // reason is only kept in _errors.
            if (!Init(htmlText))
                throw new System.ApplicationException("Couldnt initialize the HtmlDecoder");
        }

        /// <summary>
        /// Initializes HtmlDecoder with stream and encoding
        /// </summary>
        /// <param name="stream">
        /// a stream with html text
        /// </param>
        /// <param name="encoding">
        /// encoding for the strem text
        /// </param>
        public HtmlDecoder(Stream stream, Encoding encoding)
        {
            // A null encoding means UTF-8 here and in Init, which also encodes its wrapper tags
            // with it.
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }

            Initialize();
            if (!Init(stream, encoding))
                throw new System.ApplicationException("Couldnt initialize the HtmlDecoder");
        }

        /// <summary>
        /// Holds the loaded document as XML once loading has succeeded; before that it reads as an
        /// empty string.
        /// </summary>
        internal string HtmlText{ get { if(_htmlText == null) _htmlText = "";  return _htmlText;  }  }
        internal StringBuilder Output { get { return _output; } }

        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        /// <summary>
        /// Optional source of images. GetImageAfterException asks it first for image paths that
        /// could not be opened directly.
        /// </summary>
        internal ResourceLocator ResourceLocator { get; set; }

        /// <summary>
        /// Frees up the resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Parses the loaded html document into the given target.
        /// </summary>
        /// <param name="target">the source that has been passed</param>
        /// <param name="width"></param>
        public void Decode(ITextDecodeEvents target, float width)
        {
            // Any error collected while loading, or by an earlier Decode on this instance, makes
            // Decode return silently without calling the target.
            if (_errors.Count > 0)
                return;

            if (target == null)
                throw new ArgumentNullException("target", "target is null");

            // Text and character insertion in ParseHtmlNode casts this target to RichText, so any
            // other ITextDecodeEvents implementation fails at the first text node.
            _iRichText = target;
            // Width in inches. Percentage lengths are taken of it; for example, width 6.5 and
            // "50%" give 4680 twips.
            _width = width;

            ParseHtml();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the HtmlDeoder with the given text
        /// </summary>
        /// <param name="htmlText">valid html text</param>
        /// <returns>true if initialized for valid document; false if failed</returns>
        private bool Init(string htmlText)
        {
            // Dummy function to be able to work with existing code
            return Init(htmlText, null, null);
        }

        /// <summary>
        /// Copies the stream into memory between &lt;htmlRoot&gt; and &lt;/htmlRoot&gt;, encoding
        /// the wrapper tags with the same encoding as the content so all bytes agree. It then hands
        /// the result to the common Init. Content is read from the stream's current position.
        /// </summary>
        private bool Init(Stream stream, Encoding encoding)
        {
            // Prepare strings to wrap it
            byte[] head = (encoding ?? Encoding.UTF8).GetBytes("<htmlRoot>");
            byte[] tail = (encoding ?? Encoding.UTF8).GetBytes("</htmlRoot>");

            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }

            // Construct new stream with added head and tail.
            MemoryStream tempStream = new MemoryStream();
            // The buffer is sized from stream.Length, and a stream that cannot report its length
            // throws NotSupportedException here. One Read call is made for the whole length.
            byte[] bytes = new byte[(int) stream.Length];
            stream.Read(bytes, 0, bytes.Length);
            // Layout of the combined buffer: wrapper head, content, wrapper tail. With UTF-8, a
            // 5-byte body gives 10 + 5 + 11 = 26 bytes.
            byte[] b = new byte[head.Length + bytes.Length + tail.Length];
            Array.Copy(head, 0, b, 0, head.Length);
            int index = head.Length;
            Array.Copy(bytes, 0, b, index, bytes.Length);
            index += bytes.Length;
            Array.Copy(tail, 0, b, index, tail.Length);
            tempStream.Write(b, 0, b.Length);
            // Rewinds so the reader starts at the wrapper's opening tag.
            tempStream.Position = 0;

            return Init(null, tempStream, encoding);
        }

        /// <summary>
        /// Common loader for both constructors. Exactly one of htmlInput and stream is expected to
        /// be set. A null document means VerifyInput has already logged the reason.
        /// </summary>
        private bool Init(string htmlInput, Stream stream, Encoding encoding)
        {
            bool result = false;
            try
            {
                _xmlDocument = GetXmlDocument(htmlInput, stream, encoding);
                if (_xmlDocument == null)
                {
                    result = false;
                    return result;
                }
                // For string input the loaded XML is stored here; for stream input VerifyInput has
                // already set _htmlText.
                if (htmlInput != null)
                    _htmlText = _xmlDocument.OuterXml;
                result = true;
            }
            catch (XmlException xe)
            {
                // Only the stack trace is recorded; the caller just receives false.
                _errors.Add("XMLException: Error while reading and loading the doc: Init(): " + xe.StackTrace);

                StringBuilder sb = new StringBuilder();
                string st = "The document failed to load. The possible reasons could be: ";
                sb.Append(st);

                st = "<, > & should be encoded as html entity; ";
                sb.Append(st);

                st = "The tags should be enclosed within matching < and >.; ";
                sb.Append(st);

                st = "Html tags has to be closed with the end tag </tag> ;";
                sb.Append(st);

                st = "Tags are case sensitive. the start and end tag should match in case sensitivity;";
                sb.Append(st);

                st = "The error occured @lineNumber: " + xe.LineNumber + " @position: " + xe.LinePosition;
                sb.Append(st);

                result = false;
            }
            return result;
        }

        /// <summary>
        /// String input takes precedence over a stream. When both are null the result is null, and
        /// Init reports failure.
        /// </summary>
        private XmlDocument GetXmlDocument(string htmlInput, Stream stream, Encoding encoding)
        {
            XmlDocument xmlDoc = null;

            if (htmlInput != null)
                xmlDoc = VerifyInput(htmlInput);
            else if (stream != null)
            {
                if (encoding != null)
                    xmlDoc = VerifyInput(stream, encoding);
                else
                    xmlDoc = VerifyInput(stream, null);
            }

            return xmlDoc;
        }

        /// <summary>
        /// Verify if the passing html inpput string is valid
        /// Gets the valid XmlDocument.Else returns null.
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        private XmlDocument VerifyInput(string html)
        {
            // Wraps the fragment in one root element, so input with several top-level elements or
            // bare text still forms a single document. ParseHtml later walks the children of this
            // root.
            string str = "<htmlRoot>" + html + "</htmlRoot>";
            try
            {
                //Convert the htmlInput to valid XhtmlInput
                WebPage page = new WebPage(str);
                // WebPage turns the markup into an XmlDocument. Only XmlException is caught here,
                // so other exceptions reach the constructor.
                return page.Document;
            }
            catch (XmlException exception)
            {
                _errors.Add("Verification Failed: " + exception.StackTrace);
            }
            return null;
        }

        private XmlDocument VerifyInput(Stream stream, Encoding encoding)
        {
            try
            {
                //Convert the htmlInput to valid XhtmlInput
                WebPage page = new WebPage(stream, encoding);
                // Keeps the loaded text so HtmlText reflects the stream's content.
                _htmlText = page.Document.OuterXml;
                return page.Document;
            }
            catch (XmlException exception)
            {
                _htmlText = "";
                _errors.Add("Verification Failed: " + exception.StackTrace);
            }
            return null;
        }

        #region HTML Parse functions MAIN Part

        /// <summary>
        /// Parses HTML
        /// </summary>
        private void ParseHtml()
        {
            try
            {
                // Sets up the starting formats: text color black, the default face merged into the
                // target's font table and cached, font size 24 (html size 3), no paragraph
                // spacing, and one tab stop at 360 twips (a quarter inch).
                CharFormat charFormat = new CharFormat();
                ParaFormat paraFormat = new ParaFormat();

                int iIndex;
                // Black is merged into the target's color table so its index can be stored in
                // charFormat; color tags later push and pop this index.
                _iRichText.ExternalMergeColor(Color.Black, out iIndex);
                charFormat.textColor = (short) iIndex;

                int fontIndex;
                FontEntry fontEntry = new FontEntry();
                fontEntry.m_faceName = DEFAULT_HTML_FONT;
                _iRichText.ExternalMergeFont(fontEntry, out fontIndex);
                // Cached so later font tags or styles naming the same face reuse this index
                // instead of merging again.
                _fontNameToIndexMap[fontEntry.m_faceName] = fontIndex;
                charFormat.iFontIndex = (short) fontIndex;
                charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE);
                paraFormat.dyaBefore = 0;
                paraFormat.dyaAfter = 0;
                paraFormat.dxTab = new List<int>(); // _tabStopCounter
                paraFormat.tabDesc = new List<byte>();
                // dxTab and tabDesc are parallel lists with one descriptor per tab stop. List tags
                // add to both together to keep them aligned.
                paraFormat.dxTab.Add(360);
                paraFormat.tabDesc.Add(0x0000);

                // The same two format objects are handed to every top-level node in turn, so
                // whatever one node leaves in them is what the next node starts with.
                foreach (XmlNode node in _xmlDocument.DocumentElement.ChildNodes)
                {
                    ParseHtmlNode(node, charFormat, paraFormat, false, false, false);
                }
            }
            catch (XmlException exception)
            {
                // Only XmlException is caught. The HTMLDocumentException thrown for a br with
                // content, and any other exception, propagates out of Decode.
                _errors.Add("Error in ParseHtml(): " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Parses each HTML node an handle according to the required tags
        /// </summary>
        /// <param name="node"></param>
        /// <param name="charFormat"></param>
        /// <param name="paraFormat"></param>
        /// <param name="isChpDirty"></param>
        /// <param name="isParDirty"></param>
        /// <param name="wasUnderlined"></param>
        private void ParseHtmlNode(XmlNode node, CharFormat charFormat, ParaFormat paraFormat, bool isChpDirty,
                                   bool isParDirty, bool wasUnderlined)
        {
            // Handles one node in three steps. The switch applies an opening tag to charFormat,
            // paraFormat and the decoder's fields. The loop recurses into the children. The
            // if-chain after the loop undoes or closes what the opening step did. The dirty flags
            // are passed by value, so a sync done by one child does not clear them for the next.
            // wasUnderlined tells a tag that an ancestor already underlines, so it does not remove
            // that underline when it closes.
            if (null == node)
                return;

            Image wpPicture = null;
            PictInfo.PictureType pictType;

            int twips;
            string attrName, curValue;

            // Names are compared in lower case. "#text" is the name that XmlNode gives to text
            // nodes.
            string name = node.Name.ToLower(CultureInfo.InvariantCulture).Trim();

            // isColorApplied records that the opening step pushed the text color, so the color is
            // popped after the children. isUnderline records that this tag itself turned underline
            // on.
            bool isColorApplied = false, isUnderline = false;
          
            switch (name)
            {
                #region #text

                case "#text":
                    {
                        // Text inside a title element is dropped.
                        if (_isTitleTag)
                            return;
                        string iString = node.InnerText.ToString();
                        iString.ToCharArray();

                        #region Support for <B>, <I>, <STRONG> and <EM> inside <H#>

                        // Text takes its bold setting from the last b, strong or heading entry.
                        // For example, plain text after </b> inside an h2 reads the remaining h2
                        // entry and is bold again.
                        if (_boldTagForHTagsList.Count >= 1)
                        {
                            charFormat.bBold = (bool) _boldTagForHTagsList[_boldTagForHTagsList.Count - 1];
                            isChpDirty = true;
                        }

                        #endregion

                        // Text that is inside a ul or ol but outside any li gets an extra left
                        // indent of 360 twips (a quarter inch) and starts a paragraph of its own.
                        // The closing step for this same text node subtracts the 360 twips again.
                        if (_ulLevel + _olLevel > 0 && !_isLiTag)
                        {
                            twips = (int) ConvertHtmlUnitsToTwips(".25in");
                            paraFormat.dxaLeft += twips;
                            EndParagraph();
                        }

                        // With neither flag set, both formats are synced. Otherwise only the dirty
                        // ones are sent, so a text node passes on what its ancestors changed.
                        if (!isChpDirty && !isParDirty)
                        {
                            _iRichText.SyncCharFormat(charFormat);
                            _iRichText.SyncParaFormat(paraFormat);
                        }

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
                        int indx;
                        // Outside pre, whitespace runs collapse to one space, and a leading space
                        // is dropped when the previous text ended with one or a paragraph just
                        // ended. An empty result inserts nothing.
                        if (_isPreTag == false)
                        {
                            iString = ProcessInputText(iString);

                            iString = ConvertWhiteSpaces(iString);

                            if (iString.Length == 0)
                                break;

                            ((RichText) _iRichText).ExternalInsertString(iString);
                        }
                        else
                        {
                            // In pre, a CR LF right at the start is dropped, and the rest is split
                            // on CR. The first piece continues the current paragraph; later pieces
                            // are written with zero spacing before and after.
                            string stringTemp = Char.ToString((char) '\r') + Char.ToString((char) '\n');
                            iString = ConvertWhiteSpaces(iString);
                            if (iString.StartsWith(stringTemp))
                                iString = iString.Remove(0, 2);

                            string[] subStringArray = iString.Split(new char[] {'\r'});
                            for (indx = 0; indx < subStringArray.Length; indx++)
                            {
                                string subString = subStringArray[indx];
                                if (subString == null)
                                    continue;

                                // The first piece is inserted before the paragraph format is
                                // synced; later non-empty pieces sync first and then insert.
                                if (indx == 0)
                                {
                                    if (subString.Length > 0)
                                    {
                                        ((RichText) _iRichText).ExternalInsertString(subString);
                                        _iRichText.SyncParaFormat(paraFormat);
                                    }
                                }
                                else
                                {
                                    if (subString.Length > 0)
                                    {
                                        paraFormat.dyaAfter = 0;
                                        paraFormat.dyaBefore = 0;
                                        _iRichText.SyncParaFormat(paraFormat);
                                        ((RichText) _iRichText).ExternalInsertString(subString);
                                    }
                                    else
                                    {
                                        paraFormat.dyaAfter = 0;
                                        paraFormat.dyaBefore = 0;
                                        ((RichText) _iRichText).ExternalInsertString(subString);
                                        _iRichText.SyncParaFormat(paraFormat);
                                    }
                                }
                            }
                            // for loop ends here
                        }
                    }
                    break;

                #endregion

                #region Title Tag

                case "title":
                    {
                        // The closing step clears this flag again, so text is skipped only while
                        // the title's own subtree is parsed.
                        _isTitleTag = true;
                    }
                    break;

                #endregion

                #region Body

                case "body":
                    {
                        // The body's text attribute may change the text color, so the current
                        // color is saved and restored after the body.
                        isColorApplied = true;

                        _colorIndexStack.Push(charFormat.textColor);

                        pictType = PictInfo.PictureType.None;

                        PictInfo picInfo = new PictInfo();

                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            attrName = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (attrName)
                            {
                                case "bgcolor":
                                    GetColorValues(attribute.Value);
                                    break;

                                case "background":
                                    wpPicture = GetImageInfoFromImgTag(attribute, out pictType);
                                    picInfo.pictType = pictType;
                                    break;

                                // A color that does not parse leaves the current color unchanged,
                                // but the character format is still marked dirty.
                                case "text":
                                    Color color = GetColorValues(attribute.Value);

                                    if (color != Color.Empty)
                                    {
                                        int iIndex;
                                        _iRichText.ExternalMergeColor(color, out iIndex);
                                        charFormat.textColor = (short) iIndex;
                                    }
                                    isChpDirty = true;
                                    break;

                                case "topmargin":
                                    twips = (int) ConvertHtmlUnitsToTwips(attribute.Value);
                                    break;

                                // leftmargin sets a left margin on the whole target in twips; a
                                // plain number counts as pixels, so "20" becomes 300.
                                case "leftmargin":
                                    twips = (int) ConvertHtmlUnitsToTwips(attribute.Value);
                                    _iRichText.SetLeftMargin(twips);
                                    break;
                            }
                        }
                    }
                    break;

                #endregion

                #region Font

                case "font":
                    {
                        FontEntry fontEntry = new FontEntry();

                        // Both the color index and a full copy of the character format are saved.
                        // The closing step pops the copy, so face, size and color changes end with
                        // the tag.
                        _colorIndexStack.Push(charFormat.textColor);

                        isColorApplied = true;
                        PushCharFormatState(charFormat);

                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            string attName = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (attName)
                            {
                                // Face names are cached exactly as written, so "Arial" and "arial"
                                // are separate cache entries and each spelling is merged into the
                                // target separately.
                                case "face":
                                    fontEntry.m_faceName = attribute.Value;
                                    if (_fontNameToIndexMap.Contains(fontEntry.m_faceName))
                                    {
                                        int iFontIndex = (int) _fontNameToIndexMap[fontEntry.m_faceName];
                                        charFormat.iFontIndex = (short) iFontIndex;
                                        isChpDirty = true;
                                    }
                                    else
                                    {
                                        int iFontIndex = 0;
                                        _iRichText.ExternalMergeFont(fontEntry, out iFontIndex);
                                        _fontNameToIndexMap[fontEntry.m_faceName] = iFontIndex;
                                        charFormat.iFontIndex = (short) iFontIndex;
                                        isChpDirty = true;
                                    }
                                    break;

                                // Reads the size on the 1..7 scale relative to size 3. For
                                // example, "+1" becomes 4 (27), "-5" is held at 1 (15), and any
                                // value above 7 becomes 72.
                                case "size":
                                    charFormat.fontSizeH =
                                        (short)
                                        ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(attribute.Value, BASE_FONT_SIZE,
                                                                                     charFormat);
                                    break;

                                case "color":
                                    HandleMiscellaneous(CssEnum.Color, attribute.Value, ref charFormat,
                                                        ref isChpDirty, ref paraFormat, ref isParDirty);
                                    break;

                                // After a style on font, the current left indent is recorded. That
                                // blocks text-indent in styles nested inside this font until the
                                // font closes.
                                case "style":
                                    SetStyleAttributes(attribute, BASE_FONT_SIZE, paraFormat, charFormat,
                                                       fontEntry, out isChpDirty, out isParDirty, out isUnderline, "font");
                                    _textIndentListInFontTag.Add(paraFormat.dxaLeft);
                                    isParDirty = true;
                                    break;
                            }
                        }

                        // Marked dirty whatever the attributes were, so the next text node syncs
                        // the changed character format.
                        isChpDirty = true;
                    }
                    break;

                #endregion

                #region Break

                case "br":
                    {
                        // br inserts a CR into the current text. Its closing step then ends the
                        // paragraph with zero space after it, keeping the previous space-after for
                        // the next paragraph.
                        isParDirty = true;
                        ((RichText)_iRichText).ExternalInsertChar('\r');
                    }
                    break;

                #endregion

                #region Bold

                case "b":
                    {
                        charFormat.bBold = true;
                        isChpDirty = true;

                        // Recorded so text nodes below, and the closing b step, can recover bold
                        // inside headings.
                        _boldTagForHTagsList.Add(charFormat.bBold);
                    }
                    break;

                    #endregion

                    #region Strong

                case "strong":
                    {
                        charFormat.bBold = true;
                        isChpDirty = true;

                        _boldTagForHTagsList.Add(charFormat.bBold);
                    }
                    break;

                    #endregion

                    #region Italic

                case "i":
                    {
                        charFormat.bItalic = true;
                        isChpDirty = true;
                    }
                    break;

                    #endregion

                #region Span

                case "span":
                    {
                        // The copy is pushed before the style check. The closing span step always
                        // pops, so the stack stays balanced even when the span has no style.
                        PushCharFormatState(charFormat);

                        XmlAttribute xmlAttribute = node.Attributes["style"];

                        if (xmlAttribute == null)
                            break;

                        SetStyleAttributes(xmlAttribute, BASE_FONT_SIZE, paraFormat, charFormat, null,
                                           out isChpDirty, out isParDirty, out isUnderline, "span");

                        // SetStyleAttributes resets its out flags to false, so the character flag
                        // is set again here to make the next text node sync.
                        isChpDirty = true;
                    }
                    break;

                    #endregion

                    #region Emphasis

                case "em":
                    {
                        charFormat.bItalic = true;
                        isChpDirty = true;
                    }
                    break;

                    #endregion

                    #region Big

                case "big":
                    {
                        PushCharFormatState(charFormat);
                        // Moves one step up the scale 15, 20, 24, 27, 36, 48, 72. For example, 24
                        // becomes 27, and any size above 48 becomes 24.
                        charFormat.fontSizeH = (short) GetNextFontSizeforHTags(charFormat.fontSizeH);
                        isChpDirty = true;
                    }
                    break;

                    #endregion

                    #region Small

                case "small":
                    {
                        // Sets html size 2 (20). The closing small step sets the base size 24
                        // instead of restoring the size in effect before.
                        charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(DEFAULT_PRE_TAG_FONTSIZE);
                        isChpDirty = true;
                    }
                    break;

                    #endregion

                    #region Underline

                case "u":
                    {
                        // isUnderline reaches the children through wasUnderlined, so a nested u
                        // does not clear the outer underline when it closes.
                        charFormat.underlineStyle = 0x0001;
                        isChpDirty = true;
                        isUnderline = true;
                    }
                    break;

                    #endregion

                    #region H1 (Heading HTML TAGs)

                case "h1":
                    {
                        // A heading first sends the formats in effect and ends the current
                        // paragraph, then switches to bold at the heading size, so the heading
                        // starts a paragraph of its own.
                        _iRichText.SyncParaFormat(paraFormat);
                        _iRichText.SyncCharFormat(charFormat);
                        EndParagraph();
                        PushCharFormatState(charFormat);

                        // Heading sizes: h1 48, h2 36, h3 27, h4 24, h5 20, h6 and h7 15.
                        charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(6);
                        charFormat.bBold = true;

                        _boldTagForHTagsList.Add(charFormat.bBold);

                        isChpDirty = true;
                    }
                    break;

                    #endregion

                    #region H2

                case "h2":
                    {
                        _iRichText.SyncParaFormat(paraFormat);
                        _iRichText.SyncCharFormat(charFormat);
                        EndParagraph();
                        PushCharFormatState(charFormat);

                        charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(5);
                        charFormat.bBold = true;

                        _boldTagForHTagsList.Add(charFormat.bBold);

                        isChpDirty = true;
                    }
                    break;

                    #endregion

                    #region H3

                case "h3":
                    {
                        _iRichText.SyncParaFormat(paraFormat);
                        _iRichText.SyncCharFormat(charFormat);
                        EndParagraph();
                        PushCharFormatState(charFormat);

                        charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(4);
                        charFormat.bBold = true;

                        _boldTagForHTagsList.Add(charFormat.bBold);

                        isChpDirty = true;
                    }
                    break;

                    #endregion

                    #region H4

                case "h4":
                    {
                        _iRichText.SyncParaFormat(paraFormat);
                        _iRichText.SyncCharFormat(charFormat);
                        EndParagraph();
                        PushCharFormatState(charFormat);

                        charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(3);
                        charFormat.bBold = true;

                        _boldTagForHTagsList.Add(charFormat.bBold);

                        isChpDirty = true;
                    }
                    break;

                    #endregion

                    #region H5

                case "h5":
                    {
                        _iRichText.SyncParaFormat(paraFormat);
                        _iRichText.SyncCharFormat(charFormat);
                        EndParagraph();
                        PushCharFormatState(charFormat);

                        charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(2);
                        charFormat.bBold = true;

                        _boldTagForHTagsList.Add(charFormat.bBold);

                        isChpDirty = true;
                    }
                    break;

                    #endregion

                    #region H6

                case "h6":
                    {
                        _iRichText.SyncParaFormat(paraFormat);
                        _iRichText.SyncCharFormat(charFormat);
                        EndParagraph();
                        PushCharFormatState(charFormat);

                        charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(1);
                        charFormat.bBold = true;

                        _boldTagForHTagsList.Add(charFormat.bBold);

                        isChpDirty = true;
                    }
                    break;

                    #endregion

                    #region H7

                case "h7":
                    {
                        _iRichText.SyncParaFormat(paraFormat);
                        _iRichText.SyncCharFormat(charFormat);
                        EndParagraph();
                        PushCharFormatState(charFormat);

                        charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(1);
                        charFormat.bBold = true;

                        _boldTagForHTagsList.Add(charFormat.bBold);

                        isChpDirty = true;
                    }
                    break;

                    #endregion

                    #region Paragraphing Tags

                    #region Paragraph

                case "p":
                    {
                        isColorApplied = true;

                        // A style on the p may change the color, so the color is saved and popped
                        // after the paragraph.
                        _colorIndexStack.Push(charFormat.textColor);

                        // Inside pre no copy is pushed, and the closing p pops only outside pre.
                        // The two stay paired as long as _isPreTag does not change within the p.
                        if (_isPreTag == false)
                        {
                            PushCharFormatState(charFormat);
                        }
                        // Starts the paragraph with the default spacing of 114 twips before and
                        // after.
                        ResetParaformatAfterBefore(ref paraFormat, -1);

                        #region Fix for - HTMLText: "Paragraph Before Paragraph after table BottomAnchor"

                        // Decides whether the preceding paragraph must be ended. A p followed by
                        // another p ends it when the previous sibling exists and is not a p.
                        // Otherwise, a p whose previous sibling is neither a p nor a list ends it.
                        // A first-child p ends it only outside li and before any table has
                        // started. A p that follows another p does not end it, because that p's
                        // closing step already did.
                        if (node.NextSibling != null && node.NextSibling.Name == "p")
                        {
                            if (node.PreviousSibling != null && node.PreviousSibling.Name != "p")
                            {
                                _iRichText.SyncParaFormat(paraFormat);
                                _iRichText.SyncCharFormat(charFormat);
                                EndParagraph();

                                // Inside a list item, the paragraph starts without the hanging
                                // first-line indent.
                                if (_isLiTag)
                                    paraFormat.dxaFirst = 0;
                            }
                        }
                        else if (node.PreviousSibling != null)
                        {
                            if (node.PreviousSibling.Name != ("p") && !HasSiblingListTag(node, false))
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
                        #endregion

                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            attrName = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (attrName)
                            {
                                case "align":
                                    {
                                        curValue = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                        paraFormat.jc = (byte) GetParaAlignment(curValue);
                                        break;
                                    }
                                case "style":
                                    {
                                        SetStyleAttributes(attribute, BASE_FONT_SIZE, paraFormat, charFormat,
                                                           null, out isChpDirty, out isParDirty, out isUnderline, "p");
                                        isChpDirty = true;
                                        break;
                                    }
                            }
                        }

                        // Default tag setting for paragraph
                        if (_marginTopTracker.Count < 1)
                        {
                            // Default spacing applies only when no CSS margin or line-height has
                            // been recorded. The closing p removes one recorded entry per
                            // paragraph.
                            paraFormat.dyaBefore = PARAGRAPH_SPACING;
                        }
                        if (_marginBottomTracker.Count < 1)
                        {
                            paraFormat.dyaAfter = PARAGRAPH_SPACING;
                        }

                        // Paragraphs inside pre keep zero spacing.
                        if (_isPreTag == true)
                        {
                            paraFormat.dyaBefore = 0;
                            paraFormat.dyaAfter = 0;
                        }

                        isParDirty = true;
                        isChpDirty = true;
                        break;
                    }

                    #endregion Paragraph

                    #region Center

                case "center":
                    {
                        // center ends the current paragraph with zero spacing and centers (jc 1)
                        // everything up to </center>, where alignment returns to left.
                        paraFormat.dyaBefore = 0;
                        paraFormat.dyaAfter = 0;
                        EndParagraph();
                        paraFormat.jc = 1;
                        isParDirty = true;
                        isChpDirty = true;
                    }
                    break;

                    #endregion

                    #endregion

                    #region IMG Tags

                case "img":
                    {
                        // -1 marks a size that was not given, so the picture's own pixel size is
                        // used below.
                        PictInfo picInfo = new PictInfo();
                        picInfo.goalHeight = -1;
                        picInfo.goalWidth = -1;

                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            attrName = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (attrName)
                            {
                                case "src":
                                    // The picture is loaded from its file or URL right away, while
                                    // decoding runs.
                                    wpPicture = GetImageInfoFromImgTag(attribute, out pictType);
                                    picInfo.pictType = pictType;
                                    break;

                                case "align":
                                    curValue = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    paraFormat.jc = (byte) GetParaAlignment(curValue);
                                    isParDirty = true;
                                    break;

                                case "height":
                                    curValue = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    // height and width count as pixels at 15 twips each, so "120"
                                    // becomes 1800.
                                    twips = ConvertImgUnitsToTwips(curValue, BASE_FONT_SIZE);
                                    picInfo.goalHeight = twips;
                                    break;

                                case "width":
                                    curValue = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    twips = ConvertImgUnitsToTwips(curValue, BASE_FONT_SIZE);
                                    picInfo.goalWidth = twips;
                                    break;

                                case "hspace":
                                    curValue = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    twips = ConvertImgUnitsToTwips(curValue, BASE_FONT_SIZE);
                                    break;

                                case "vspace":
                                    curValue = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    twips = ConvertImgUnitsToTwips(curValue, BASE_FONT_SIZE);
                                    break;
                            }
                        }

                        // A picture that cannot be loaded only adds an error. Decoding goes on and
                        // the img inserts nothing.
                        if (wpPicture == null)
                            _errors.Add("img == null");

                        if (wpPicture != null)
                        {
                            // Missing sizes come from the picture in pixels at 15 twips each; 200
                            // x 100 pixels becomes 3000 x 1500 twips.
                            if (picInfo.goalWidth == -1)
                                picInfo.goalWidth = wpPicture.Width*15;

                            if (picInfo.goalHeight == -1)
                                picInfo.goalHeight = wpPicture.Height*15;

                            // fSpec is set to 1 for the picture insertion; the closing img step
                            // sets it back to 0.
                            charFormat.fSpec = 1;
                            _iRichText.SyncCharFormat(charFormat);
                            _iRichText.SyncParaFormat(paraFormat);
                            _iRichText.InsertPicture(wpPicture, picInfo);
                        }
                    }
                    break;

                    #endregion

                    #region Superscript

                case "sup":
                    {
                        //We support it only in text blocks
                        //As for table cells this tag is currently not supported
                        charFormat.supersubscript = (int) Superscript.Super;

                        isChpDirty = true;
                    }
                    break;

                    #endregion

                    #region Subscript

                case "sub":
                    {
                        //We support it only in text blocks
                        //As for table cells this tag is currently not supported
                        charFormat.supersubscript = (int) Superscript.Sub;

                        isChpDirty = true;
                    }
                    break;

                    #endregion

                    #region Pre

                case "pre":
                    {
                        // pre ends the paragraph, saves the character format and switches to
                        // DEFAULT_PRE_TAG_FONT at size 20. That face is merged but not stored in
                        // _fontNameToIndexMap.
                        _isPreTag = true;
                        _iRichText.SyncCharFormat(charFormat);
                        EndParagraph();
                        PushCharFormatState(charFormat);

                        FontEntry fontEntry = new FontEntry();
                        fontEntry.m_faceName = DEFAULT_PRE_TAG_FONT;

                        int fontIndex = 0;
                        _iRichText.ExternalMergeFont(fontEntry, out fontIndex);
                        charFormat.iFontIndex = (short) fontIndex;
                        charFormat.fontSizeH = (short)
                                               ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(
                                                   DEFAULT_PRE_TAG_FONTSIZE.ToString(
                                                       CultureInfo.InvariantCulture), DEFAULT_PRE_TAG_FONTSIZE,
                                                   charFormat);
                        isChpDirty = true;
                        isParDirty = true;
                    }
                    break;

                    #endregion

                    #region Strikethrough

                case "strike":
                    {
                        charFormat.bStrike = true;
                        isChpDirty = true;
                    }
                    break;

                    #endregion

                    #region List tags

                    #region li

                case "li":
                    {
                        int curIndex, bulletType;

                        // Set before any text of the item is parsed, so text inside the item skips
                        // the indent that applies to loose text in a list.
                        _isLiTag = true;
                        // Items have no spacing of their own. Each one starts a new paragraph with
                        // the indent of the current list level.
                        ResetParaformatAfterBefore(ref paraFormat, 0);
                        EndParagraph();
                        ApplyListParaBounds(paraFormat);
                        // The font index is saved because the bullet is written in a bullet font.
                        // It is restored after the bullet so the item text uses the normal font.
                        curIndex = charFormat.iFontIndex;

                        bulletType = -1;
                        int existingCounter = -1;
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            attrName = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (attrName)
                            {
                                case "type":
                                    {
                                        bulletType = GetBulletTypeForLITag(attribute.Value);
                                        break;
                                    }
                                case "value":
                                    {
                                        existingCounter = ValidateOLStartTypeAttribute(attribute.Value);
                                        break;
                                    }
                            }
                        }
                        // A value attribute pushes value - 1, and the ordinary increment below
                        // adds one again. On an item that is not the first of its list, value="5"
                        // therefore shows 5.
                        if(-1 != existingCounter)
                        {
                            _olStack.Push(existingCounter - 1);
                        }

                        // Without a type, the shape follows the ul depth: items in the first ul
                        // get 0, a nested ul gives 1 and a third level gives 2. Deeper levels use
                        // the level-2 face. An li in an ol alone gets -1, which uses the level-0
                        // form.
                        if (bulletType == -1)
                            bulletType = _ulLevel - 1;

                        if (node.ParentNode != null)
                        {
                            if (node.ParentNode.Name == "ul")
                            {
                                char outChar;
                                // The bullet character is written in its own font, followed by a
                                // tab to the list's tab stop.
                                int index = GetCurrentFontIndex(bulletType, out outChar);
                                charFormat.iFontIndex = (short) index;
                                _iRichText.SyncCharFormat(charFormat);
                                ((RichText) _iRichText).ExternalInsertChar(outChar);
                                ((RichText) _iRichText).ExternalInsertChar('\t');
                            }
                            else if (node.ParentNode.Name == "ol")
                            {
                                int position = 0;

                                // The first item of a list (counter 0) shows the list's start
                                // entry as it is. Later items push the top plus one, so the top is
                                // always the number just shown.
                                if (_olNumericCounter == 0)
                                {
                                    if (_olStack.Count > 0)
                                        position = (int)_olStack.Peek();
                                }
                                else
                                {
                                    if (_olStack.Count > 0)
                                    {
                                        position = (int)_olStack.Peek();
                                        position++;
                                        _olStack.Push(position);
                                    }
                                }
                                // '1' is the default numbering type when no ol has set a type for
                                // this level.
                                int bullet = '1';
                                if (_bulletMapPerLevel.Count > 0 && _bulletMapPerLevel.ContainsKey(_olLevel))
                                {
                                    bullet = (int)_bulletMapPerLevel[_olLevel];
                                }
                                if (isChpDirty)
                                {
                                    _iRichText.SyncCharFormat(charFormat);
                                    isChpDirty = false;
                                }
                                // Roman numbers are built from the distance between the position
                                // and the type code; see GetInputStringForRomanNumbering.
                                if ('I' == bullet || 'i' == bullet)
                                {
                                    //for I -> Roman capital

                                    //for i -> small roman case
                                    string result = GetInputStringForRomanNumbering(position, bullet);
                                    ((RichText) _iRichText).ExternalInsertString(result);
                                }
                                else if ('1' == bullet)
                                {
                                    // position holds a char code. Without a start the list begins
                                    // at '1' (49), so items 1 to 9 are the characters '1' to '9',
                                    // and the tenth gives 58 - 49 + 1 = 10. A start value such as
                                    // 5 is below the code of '1', so it is printed as the number
                                    // itself.
                                    char num = (char)position;
                                    if (Char.IsDigit(num))
                                    {
                                        //regular 1..9
                                        ((RichText)_iRichText).ExternalInsertChar(num);
                                    }
                                    else
                                    {
                                        //10...onwards and corresponding AA...AAA ... onwards
                                        string result = null;

                                        // Positions at or below the type code are numeric start
                                        // values printed as they are; higher positions are char
                                        // codes turned back into item numbers.
                                        if ((position - bullet) <= 0)
                                        {
                                            //start returned
                                            result = Convert.ToString(position);
                                        }
                                        else
                                        {
                                            //overriden start
                                            result = Convert.ToString(position - bullet + 1);
                                        }
                                        ((RichText) _iRichText).ExternalInsertString(result);
                                    }
                                }
                                else
                                {
                                    // for a or A
                                    char curNum = (char)position;
                                    // Without a start, positions are the letter codes themselves
                                    // ('a' is 97), so the first 26 items are 'a' to 'z'. Other
                                    // values go through GetCurrentBulletFromChar; for example, 123
                                    // gives "aa".
                                    if (Char.IsLetter(curNum))
                                    {
                                        //basic bullets for 'a...z' and 'A...Z'
                                        ((RichText)_iRichText).ExternalInsertChar(curNum);
                                    }
                                    else
                                    {
                                        //add any other number as currentBullet + dominantOccurance of 'a' or 'A'
                                        string currentBullet = GetCurrentBulletFromChar(position, bullet);
                                        ((RichText) _iRichText).ExternalInsertString(currentBullet);
                                    }                                    
                                }

                                ((RichText) _iRichText).ExternalInsertString(DOT);
                                ((RichText) _iRichText).ExternalInsertChar('\t');
                                // Counts the items of this list, so the closing ol, or an ol
                                // nested next, knows how many entries this list pushed.
                                _olNumericCounter++;
                            }
                            else
                            {
                                char outChar;
                                int index = GetCurrentFontIndex(bulletType, out outChar);
                                charFormat.iFontIndex = (short) index;
                                _iRichText.SyncCharFormat(charFormat);
                                ((RichText) _iRichText).ExternalInsertChar(outChar);
                                ((RichText) _iRichText).ExternalInsertChar('\t');
                            }
                        }

                        // Puts back the font saved before the bullet.
                        charFormat.iFontIndex = (short) curIndex;

                        // Both flags are set so the item's first text sends the list indent and
                        // the normal font.
                        isParDirty = true;
                        isChpDirty = true;
                        break;
                    }

                    #endregion Character

                    #region ul

                case "ul":
                    {
                        // A ul clears spacing, raises the bullet level, adds a tab stop for that
                        // level (1080, then 1800, 2520, and so on) and indents by the new level.
                        ResetParaformatAfterBefore(ref paraFormat, 0);
                        _ulLevel++;

                        _tabStopCounter = SetTabstopForListItems(0.5f, _tabStopCounter);
                        // The new stop is added only once; every stop added to dxTab gets a
                        // matching tabDesc entry.
                        if (!paraFormat.dxTab.Contains((short) _tabStopCounter))
                        {
                            paraFormat.dxTab.Add((short) _tabStopCounter);
                            paraFormat.tabDesc.Add(0x0000);
                        }
                        ApplyListParaBounds(paraFormat);
                        isChpDirty = true;
                        isParDirty = true;
                        break;
                    }

                    #endregion

                    #region ol

                case "ol":
                    {
                        // An ol clears spacing and raises the numbering level before reading its
                        // type and start.
                        ResetParaformatAfterBefore(ref paraFormat, 0);

                        _olLevel++;

                        char c = '1';
                        int counter = -1;

                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            attrName = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (attrName)
                            {
                                case "type":
                                    c = ValidateOLTagTypeAttribute(attribute.Value);
                                    break;
                                case "start":
                                    counter = ValidateOLStartTypeAttribute(attribute.Value);
                                    break;
                            }
                        }

                        // The type is stored per level, so items of this list use it, including
                        // items that follow a nested list after it closes.
                        if (!_bulletMapPerLevel.ContainsKey(_olLevel))
                        {
                            _bulletMapPerLevel.Add(_olLevel, (int) c);
                        }
                        else
                        {
                            _bulletMapPerLevel[_olLevel] = (int) c;
                        }

                        // A non-zero counter means this ol is nested in a list that has already
                        // pushed item entries. Those entries are popped and replaced by one entry
                        // holding the last number shown, so the outer list continues from it
                        // later. For example, outer items 1 and 2 leave [0, 49, 50] with counter
                        // 2, and the inner ol reduces that to [0, 50] before pushing its own
                        // start.
                        if (_olNumericCounter > 0)
                        {
                            int lastNumber = 0;

                            if (_olStack.Count > 0)
                                lastNumber = (int)_olStack.Peek();

                            int i = 0;
                            for (; i < _olNumericCounter; i++)
                            {
                                //delete the latest '_olNumericCounter' occurances from stack
                                if (_olStack.Count > 0)
                                    _olStack.Pop();
                            }
                            _olStack.Push(lastNumber);
                        }

                        // The start value is pushed as given (start="3" pushes 3); without a
                        // start, the type code is pushed, so 'a' pushes 97.
                        if (-1 != counter) // got the start value
                        {
                            _olStack.Push(counter);
                        }
                        else
                        {
                            _olStack.Push((int) c);
                        }
                        // 0 marks that no item of this list has been written yet.
                        _olNumericCounter = 0;

                        // Adds the tab stop for this level, as for ul, then indents by the new
                        // depth.
                        _tabStopCounter = SetTabstopForListItems(0.5f, _tabStopCounter);
                        if (!paraFormat.dxTab.Contains((short) _tabStopCounter))
                        {
                            paraFormat.dxTab.Add((short) _tabStopCounter);
                            paraFormat.tabDesc.Add(0x0000);
                        }
                        ApplyListParaBounds(paraFormat);
                        isChpDirty = true;
                        isParDirty = true;
                        break;
                    }

                    #endregion

                    #endregion

                    #region TABLE

                #region table

                case "table":
                    {
                        // Counts table depth. The first table raises the counter from -1 to 0; a
                        // table opened inside a cell, or while another is open, counts as nested.
                        _tableCounter++;

                        if (_cell != null || _tableCounter >= 1)
                        {
                            // We have here nested table
                            NestedCellIndex nestedCell;
                            // A nested table only saves and resets the counters. It creates no
                            // table on the target and its rows and cells are skipped, so its text
                            // flows into the enclosing cell.
                            nestedCell.RowI = _rowCounter;
                            nestedCell.ColI = _cellCounter;
                            nestedCell.TableI = _tableCounter;
                            _cellStack.Push(nestedCell);

                            _rowCounter = -1;
                            _cellCounter = -1;
                            break;
                        }

                        // A top-level table ends the current paragraph and saves the character
                        // format, which is restored at </table>.
                        EndParagraph();
                        PushCharFormatState(charFormat);

                        _table = new WPTable(true);

                        float fUnitValue;

                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            attrName = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (attrName)
                            {
                                // align="left"|"center"|"right" (Align table on page)
                                case "align":
                                    {
                                        curValue = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                        _table.Justification = (byte) GetParaAlignment(curValue);
                                        break;
                                    }

                                // width="integer"|"integer percentage" table width
                                case "width":
                                    {
                                        // width is converted to inches, with percentages taken of
                                        // the decoding width: "50%" with width 6.5 gives 4680
                                        // twips, which is 3.25 in.
                                        fUnitValue = ConvertHtmlUnitsToTwips(attribute.Value)/TWIPS_PER_INCH;
                                        _table.Attributes.Width.Value = fUnitValue;
                                        _table.Attributes.Width.Type = UnitType.Inches;

                                        _table.RealWidth.Value = fUnitValue;
                                        _table.RealWidth.Type = UnitType.Inches;

                                        break;
                                    }

                                // cellspacing="integer" space between table cells 
                                case "cellspacing":
                                    {
                                        _hasSpacingChanged = true;
                                        // Percentages here are taken of 3 twips, not of the page
                                        // width. A plain number counts as pixels, so "2" gives 30
                                        // twips, about 0.021 in.
                                        fUnitValue = ConvertHtmlUnitsToTwips(attribute.Value, BASE_FONT_SIZE)/
                                                     TWIPS_PER_INCH;
                                        _table.Attributes.CellSpacing.Value = fUnitValue;
                                        break;
                                    }

                                // cellpadding="integer"| "integer%" white space between cell borders and its contents 
                                case "cellpadding":
                                    {
                                        _table.m_bUpdateCellPadding = true;
                                        _hasPaddingChanged = true;
                                        // The padding stored is twice the converted value: "5"
                                        // gives 75 twips, 0.052 in, doubled to about 0.104 in.
                                        fUnitValue = ConvertHtmlUnitsToTwips(attribute.Value, BASE_FONT_SIZE)/
                                                     TWIPS_PER_INCH*2;
                                        _table.Attributes.CellPadding.Value = fUnitValue;
                                        break;
                                    }

                                // border="integer"| "integer%" border pixel width of table
                                case "border":
                                    {
                                        // See SetTableBorder: a number gives a solid border of
                                        // that many pixels and 0 gives none.
                                        _table.updateBorderForCells = true;
                                        SetTableBorder(attribute.Value.ToLower(CultureInfo.InvariantCulture), false);
                                        break;
                                    }

                                // height="integer"|"integer%" | "*%" | "*" (table height)
                                case "height":
                                    {
                                        fUnitValue = ConvertHtmlUnitsToTwips(attribute.Value);
                                        // Percentage heights become 0, which is stored as
                                        // automatic height.
                                        if (attribute.Value != null && attribute.Value.TrimEnd().EndsWith("%"))
                                            fUnitValue = 0;
                                        else
                                            fUnitValue /= TWIPS_PER_INCH;

                                        _table.Attributes.Height.Value = fUnitValue;
                                        if (fUnitValue == 0)
                                            _table.Attributes.Height.Type = UnitType.Auto;
                                        else
                                            _table.Attributes.Height.Type = UnitType.Inches;
                                        break;
                                    }

                                // A style sees the cellpadding and cellspacing values only when
                                // those attributes come before style in the tag.
                                case "style":
                                    SetStyleAttributes(attribute, BASE_FONT_SIZE, paraFormat, charFormat, null,
                                                       out isChpDirty, out isParDirty, out isUnderline, "table");
                                    break;
                            }
                        }

                        // Resetting to default value
                        _hasPaddingChanged = _hasSpacingChanged = false;

                        // The table is announced to the target only after all attributes are read,
                        // and rows and cells that follow belong to it.
                        _iRichText.ExternalTableStart(_table);
                        if (_tableStack != null)
                        {
                            _tableStack.Push(_table);
                        }
                        break;
                    }

                    #endregion table

                    #region tr

                case "tr":
                    {
                        // Rows of nested tables produce nothing on the target, but their children
                        // are still parsed.
                        if (_cellStack.Count > 0 || _tableCounter >= 1)
                        {
                            break;
                        }
                        _row = new WPTableRow();
                        _rowCounter++;

                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            attrName = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (attrName)
                            {
                                case "align":
                                    {
                                        curValue = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                        // Row alignment becomes the default for each cell of the
                                        // row; values other than left, right and center leave it
                                        // unchanged.
                                        if (curValue == "left")
                                        {
                                            _trAlign = CellAlignmentTypes.Near;
                                            _trjc = 0;
                                        }
                                        else if (curValue == "right")
                                        {
                                            _trAlign = CellAlignmentTypes.Far;
                                            _trjc = 2;
                                        }
                                        else if (curValue == "center")
                                        {
                                            _trAlign = CellAlignmentTypes.Center;
                                            _trjc = 1;
                                        }
                                    }
                                    break;
                            }
                        }
                        _iRichText.ExternalInsertTableRow(_row);
                        break;
                    }

                    #endregion tr

                    #region td/th

                case "td":
                case "th":
                    {
                        if (_cellStack.Count > 0 || _tableCounter >= 1)
                        {
                            break;
                        }
                        // Nested-table cells return above, so only cells of the top-level table
                        // reach the target.
                        _cellCounter++;
                        _cell = new WPTableCell(true);

                        // Set default alignment
                        _cell.Attributes.Align = _trAlign;
                        _cell.TableCellInfo.jc = _trjc;

                        // Saved here and restored when the cell closes, so a cell's style does not
                        // carry over to the next cell.
                        PushCharFormatState(charFormat);

                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            attrName = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (attrName)
                            {
                                case "align":
                                    curValue = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    if (curValue == "left")
                                    {
                                        _cell.Attributes.Align = CellAlignmentTypes.Near;
                                        _cell.TableCellInfo.jc = 0;
                                    }
                                    else if (curValue == "right")
                                    {
                                        _cell.Attributes.Align = CellAlignmentTypes.Far;
                                        _cell.TableCellInfo.jc = 2;
                                    }
                                    else if (curValue == "center")
                                    {
                                        _cell.Attributes.Align = CellAlignmentTypes.Center;
                                        _cell.TableCellInfo.jc = 1;
                                    }
                                    break;

                                case "valign":
                                    curValue = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    if (curValue == "top")
                                    {
                                        _cell.Attributes.VAlign = CellAlignmentTypes.Near;
                                    }
                                    else if (curValue == "bottom")
                                    {
                                        _cell.Attributes.VAlign = CellAlignmentTypes.Far;
                                    }
                                    else if (curValue == "middle" || curValue == "center")
                                    {
                                        _cell.Attributes.VAlign = CellAlignmentTypes.Center;
                                    }
                                    break;

                                case "style":
                                    SetStyleAttributes(attribute, BASE_FONT_SIZE, paraFormat, charFormat, null,
                                                       out isChpDirty, out isParDirty, out isUnderline, "td");
                                    break;

                                case "rowspan":
                                    try
                                    {
                                        // A rowspan of 0, or one that is not a number or
                                        // overflows, becomes 1.
                                        _cell.Attributes.RowSpan =
                                            int.Parse(attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim(),
                                                      CultureInfo.InvariantCulture);
                                        if (_cell.Attributes.RowSpan == 0)
                                            _cell.Attributes.RowSpan = 1;
                                        break;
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
                                        // colspan follows the same rules as rowspan: 0,
                                        // non-numbers and overflows become 1.
                                        _cell.Attributes.ColSpan =
                                            int.Parse(attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim(),
                                                      CultureInfo.InvariantCulture);
                                        if (_cell.Attributes.ColSpan == 0)
                                            _cell.Attributes.ColSpan = 1;
                                        break;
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
                                    curValue = attribute.Value.ToLower(CultureInfo.InvariantCulture).Trim();
                                    // The width is stored in inches; percentages are taken of the
                                    // decoding width.
                                    _cell.Attributes.Width.Type = UnitType.Inches;
                                    _cell.Attributes.Width.Value = ConvertHtmlUnitsToTwips(curValue)/TWIPS_PER_INCH;

                                    try
                                    {
                                        int.Parse(curValue, CultureInfo.InvariantCulture);
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    break;
                            }
                        }

                        // th always centers its content, overriding its align attribute and the
                        // row default.
                        if (name == "th")
                        {
                            _cell.Attributes.Align = CellAlignmentTypes.Center;
                            _cell.TableCellInfo.jc = 1;
                        }
                        // The cell goes to the target only after its attributes are set, so the
                        // target sees the final settings.
                        _iRichText.ExternalInsertTableCell(_cell);
                        break;
                    }

                #endregion td/th

                #endregion

                #region Hyper Link

                case "a":
                    {
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            attrName = attribute.Name.ToLower(CultureInfo.InvariantCulture).Trim();
                            switch (attrName)
                            {
                                case "href":
                                    string url = attribute.Value.Trim();
                                    // Every text node below gets this hyperlink index until the
                                    // closing a sets it back to -1.
                                    charFormat.hrefIndex = _iRichText.AddHyperlink(url);
                                    break;
                            }
                        }
                        break;
                    }

                    #endregion

                    #region Default

                default:
                    {
                        //parsing an unknown tag
                        break;
                    }

                    #endregion
            }

            //HTML Processing
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (null != name)
                {
                    // A br with any child, text included, records an error and throws, which stops
                    // the whole decode.
                    if (name.ToLower(CultureInfo.InvariantCulture).Trim() == "br" && node.ChildNodes.Count >= 1)
                    {
                        _errors.Add("<br> tag should not enclose any text. ");
                        throw new HTMLDocumentException("<br> tag should not enclose any text");
                    }

                    // Children get the flags as they stand after the opening step, and inherit
                    // this tag's underline through wasUnderlined.
                    ParseHtmlNode(childNode, charFormat, paraFormat, isChpDirty, isParDirty, wasUnderlined | isUnderline);
                }
            }

            //HTML Post Processing
            if (isColorApplied)
                charFormat.textColor = _colorIndexStack.Pop();

            // A closing title only turns text output back on.
            if (name == "title")
            {
                _isTitleTag = false;
                return;
            }

            // Closing b: the last bold entry is removed and bBold is set from what remains.
            if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "b")
            {
                #region Support for <B>, <I>, <STRONG> and <EM> inside <H#>

                bool bold = false;

                if (_boldTagForHTagsList.Count >= 1)
                {
                    _boldTagForHTagsList.RemoveAt(_boldTagForHTagsList.Count - 1);

                    // Bold is kept only while more than one entry remains. For </b> inside an h1,
                    // the list goes from two entries to one, so bBold is turned off here, but the
                    // next text node reads the remaining h1 entry and is bold again.
                    if (_boldTagForHTagsList.Count > 1)
                    {
                        bold = (bool) _boldTagForHTagsList[_boldTagForHTagsList.Count - 1];
                    }
                    else
                    {
                        bold = false;
                    }
                }
                else
                {
                    bold = false;
                }

                charFormat.bBold = bold;

                #endregion

                return;
            }


            if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "i")
            {
                // Italic is switched off rather than restored to its earlier value.
                charFormat.bItalic = false;
                return;
            }


            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "center")
            {
                // </center> ends the centered paragraph and returns to left alignment.
                EndParagraph();
                paraFormat.jc = (byte) WPParaAlign.paLeft;
                _iRichText.SyncParaFormat(paraFormat);
                return;
            }

            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "p")
            {
                // Removes underline only when this p's style turned it on and no ancestor
                // underlines.
                if (!wasUnderlined && isUnderline)
                    charFormat.underlineStyle = 0x0000;

                _iRichText.SyncCharFormat(charFormat);

                if (!_isPreTag)
                {
                    // Pairs with the push done by the opening p outside pre.
                    PopCharFormatState(charFormat);
                }

                if (_isLiTag)
                {
                    #region Fix for HTMLText: "Bullets and Lists" < P >-tag appended at end of para

                    // Inside a list item, a closing p ends the paragraph only when a sibling
                    // follows and that sibling is not a list; the next paragraph then starts
                    // without the hanging indent. The rest of the closing p is skipped.
                    if (node.NextSibling != null && !HasSiblingListTag(node, true))
                    {
                        EndParagraph();
                        paraFormat.dxaFirst = 0;
                    }

                    #endregion

                    return;
                }

                // Removes this paragraph's text-indent entry and restores the enclosing one, or 0
                // when none is left.
                if (_textIndentList.Count > 0)
                {
                    _textIndentList.RemoveAt(_textIndentList.Count - 1);
                    if (_textIndentList.Count > 0)
                        paraFormat.dxaFirst = (int) _textIndentList[_textIndentList.Count - 1];
                    else
                        paraFormat.dxaFirst = 0;
                }

                paraFormat.jc = (byte) WPParaAlign.paLeft;
                EndParagraph();

                // Each closing p removes one recorded margin-top entry and one margin-bottom
                // entry. The next paragraph then gets 0 on that side, or 114 when nothing was
                // recorded.
                if (_marginTopTracker.Count >= 1)
                {
                    _marginTopTracker.RemoveAt(_marginTopTracker.Count - 1);
                    paraFormat.dyaBefore = 0;
                }
                else
                {
                    paraFormat.dyaBefore = PARAGRAPH_SPACING;
                }

                if (_marginBottomTracker.Count >= 1)
                {
                    _marginBottomTracker.RemoveAt(_marginBottomTracker.Count - 1);
                    paraFormat.dyaAfter = 0;
                }
                else
                {
                    paraFormat.dyaAfter = PARAGRAPH_SPACING;
                }

                // Line spacing, indents and alignment go back to their defaults for the next
                // paragraph.
                paraFormat.lineSpacing.SetAtLeast(0);
                paraFormat.dxaLeft = 0;
                paraFormat.dxaRight = 0;

                if (_isPreTag && _isPreTag == true)
                {
                    paraFormat.dyaAfter = 0;
                    paraFormat.dyaBefore = 0;
                }

                // Until a table has been started, every paragraph ends with zero spacing,
                // overriding the values above.
                if (_table == null)
                {
                    paraFormat.dyaAfter = 0;
                    paraFormat.dyaBefore = 0;
                }

                _iRichText.SyncParaFormat(paraFormat);

                return;
            }


            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "br")
            {
                int paraSpacing;

                // The current space-after is held back so the break's paragraph ends without it,
                // while the following paragraph gets it back.
                paraSpacing = paraFormat.dyaAfter;
                paraFormat.dyaAfter = 0;
                _iRichText.SyncParaFormat(paraFormat);
                EndParagraph();
                paraFormat.dyaBefore = 0;
                paraFormat.dyaAfter = paraSpacing;
                return;
            }

            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "u")
            {
                if (!wasUnderlined && isUnderline)
                    charFormat.underlineStyle = 0x0000;
                return;
            }

            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "hr")
            {
                // hr has no opening case; its closing step only clears underline.
                charFormat.underlineStyle = 0x0000;
                return;
            }

            else if (name != null && (name.ToLower(CultureInfo.InvariantCulture).Trim() == "h1") || 
                (name.ToLower(CultureInfo.InvariantCulture).Trim() == "h2") || 
                (name.ToLower(CultureInfo.InvariantCulture).Trim() == "h3") || 
                (name.ToLower(CultureInfo.InvariantCulture).Trim() == "h4") || 
                (name.ToLower(CultureInfo.InvariantCulture).Trim() == "h5") || 
                (name.ToLower(CultureInfo.InvariantCulture).Trim() == "h6") || 
                (name.ToLower(CultureInfo.InvariantCulture).Trim() == "h7"))
            {
                // Closing a heading removes its bold entry in the same way as </b>.
                if (_boldTagForHTagsList.Count >= 1)
                {
                    bool bold = false;
                    _boldTagForHTagsList.RemoveAt(_boldTagForHTagsList.Count - 1);

                    if (_boldTagForHTagsList.Count > 1)
                    {
                        bold = (bool) _boldTagForHTagsList[_boldTagForHTagsList.Count - 1];
                    }
                    charFormat.bBold = bold;
                }
                else
                {
                    charFormat.bBold = false;
                }

                // Restores the size and other character settings saved when the heading opened.
                PopCharFormatState(charFormat);
                _iRichText.SyncCharFormat(charFormat);

                #region fix for improper formatting of DataTypesHTMLText

                // A heading followed directly by another heading leaves the paragraph open,
                // because the next heading's opening step ends it.
                if (node.NextSibling != null)
                {
                    string tmp = node.NextSibling.Name.Trim();
                    if (tmp != "h1"
                        && tmp != "h2"
                        && tmp != "h3"
                        && tmp != "h4"
                        && tmp != "h5"
                        && tmp != "h6"
                        && tmp != "h7")
                    {
                        EndParagraph();
                    }
                }
                else
                {
                    EndParagraph();
                }

                #endregion
            }

            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "font")
            {
                // Clears underline only if this font's style set it and no ancestor underlines,
                // then restores the saved character format.
                if (!wasUnderlined && isUnderline)
                    charFormat.underlineStyle = 0x0000;
                PopCharFormatState(charFormat);
                // Removes the indent entry that this font's style added.
                if (_textIndentListInFontTag.Count > 0)
                    _textIndentListInFontTag.RemoveAt(_textIndentListInFontTag.Count - 1);
                return;
            }

            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "big")
            {
                // Restores the size in effect before big.
                PopCharFormatState(charFormat);
                return;
            }
            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "small")
            {
                // Sets the base size 24, whatever the size was before small.
                charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE);
                return;
            }
            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "body")
            {
                return;
            }
            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "img")
            {
                // Ends the picture insertion that set fSpec to 1.
                charFormat.fSpec = 0;

                #region Fix for paragraph with picture is not aligned left but the text after it is.

                // A picture aligned by its align attribute sets the paragraph back to left
                // afterwards, so following text is not aligned like the picture.
                if (paraFormat.jc != 0)
                {
                    paraFormat.jc = (byte) GetParaAlignment("left");
                    _iRichText.SyncParaFormat(paraFormat);
                    return;
                }

                #endregion
            }


            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "strong")
            {
                #region Support for <B>, <I>, <STRONG> and <EM> inside <H#>
                bool bold = false;

                if (_boldTagForHTagsList.Count >= 1)
                {
                    _boldTagForHTagsList.RemoveAt(_boldTagForHTagsList.Count - 1);

                    if (_boldTagForHTagsList.Count > 1)
                    {
                        bold = (bool) _boldTagForHTagsList[_boldTagForHTagsList.Count - 1];

                    }
                    charFormat.bBold = bold;
                    return;
                }
                else
                {
                    charFormat.bBold = false;
                    return;
                }

                #endregion
            }

            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "span")
            {
                // Same underline rule as font, then restores the format saved by the opening span.
                if (!wasUnderlined && isUnderline)
                    charFormat.underlineStyle = 0x0000;
                PopCharFormatState(charFormat);
                return;
            }


            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "em")
            {
                // Italic is switched off rather than restored, as for i.
                charFormat.bItalic = false;
                return;
            }
            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "sub")
            {
                // Sub and sup both reset to normal baseline on close.
                charFormat.supersubscript = 0x0000;
                return;
            }
            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "sup")
            {
                charFormat.supersubscript = 0x0000;
                return;
            }
            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "pre")
            {
                // Leaving pre restores whitespace handling, ends the block, sets default spacing
                // again and restores the saved font.
                _isPreTag = false;

                EndParagraph();
                paraFormat.dyaAfter = PARAGRAPH_SPACING;
                paraFormat.dyaBefore = PARAGRAPH_SPACING;
                _iRichText.SyncParaFormat(paraFormat);

                PopCharFormatState(charFormat);
                _iRichText.SyncCharFormat(charFormat);
                return;
            }
            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "strike")
            {
                charFormat.bStrike = false;
                return;
            }
            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "li")
            {
                // When a text node follows an li, a CR is inserted and that text is still treated
                // as list-item text; the text node's own closing step then clears the flag.
                _isLiTag = false;

                if (node.NextSibling != null && node.NextSibling.Name == "#text")
                {
                    _iRichText.ExternalInsertChar('\r');
                    _isLiTag = true;
                    return;
                }
            }
            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "ul")
            {
                // Closing a ul lowers the bullet level; if an outer list is still open its indent
                // is applied again.
                _ulLevel--;

                if (_ulLevel + _olLevel > 0)
                {
                    ApplyListParaBounds(paraFormat);
                }

                // When the last open list closes, spacing returns to 114, the paragraph ends, the
                // indents reset and tab-stop counting restarts.
                if (_ulLevel + _olLevel <= 0)
                {
                    ResetParaformatAfterBefore(ref paraFormat, -1);
                    EndParagraph();
                    ResetListParaBounds(paraFormat);
                    _iRichText.SyncParaFormat(paraFormat);
                    _tabStopCounter = 0;
                    return;
                }
            }
            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "ol")
            {
                // Pops as many entries as this list's counter, leaving what the enclosing list
                // had. For example, an inner list with counter 2 over [0, 50, 49, 50] leaves [0,
                // 50], so the next outer item shows 51 - 49 + 1, that is 3.
                for (int index = 0; index < _olNumericCounter; index++)
                {
                    if (_olStack.Count >= 1)
                    {
                        _olStack.Pop();
                    }
                }

                if (_olStack.Count >= 1)
                    _olStack.Peek();

                // 1 means the enclosing list already has items. The next ol nested at this level
                // then collapses entries again, and the next outer li increments from the top of
                // the stack.
                _olNumericCounter = 1;

                _olLevel--;

                if (_ulLevel + _olLevel > 0)
                {
                    ApplyListParaBounds(paraFormat);
                }

                if (_ulLevel + _olLevel <= 0)
                {
                    ResetParaformatAfterBefore(ref paraFormat, -1);
                    ResetListParaBounds(paraFormat);
                    EndParagraph();
                    _tabStopCounter = 0;
                    return;
                }
            }
            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "table")
            {
                // Clears underline only if this table's style set it and no ancestor underlines.
                if (!wasUnderlined && isUnderline)
                    charFormat.underlineStyle = 0x0000;

                // A closing nested table only pops its saved counters; a top-level table is ended
                // on the target.
                if (_cellStack.Count > 0)
                {
                    _cellStack.Pop();
                }
                else
                {
                    _iRichText.ExternalTableEnd();
                }

                // Only the top-level table pushed a character format, so only it pops one.
                if (_tableCounter <= 0)
                {
                    PopCharFormatState(charFormat);
                    _iRichText.SyncCharFormat(charFormat);
                }

                _tableCounter--;
            }
            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "tr")
            {
                // Only top-level rows end a row on the target; a fresh row object replaces the
                // finished one.
                if (_cellStack.Count <= 0)
                {
                    _rowCounter--;
                    _iRichText.ExternalTableRowEnd();
                    _row = new WPTableRow();
                }

                // Row alignment defaults go back to left for the next row.
                _trAlign = CellAlignmentTypes.Near;
                _trjc = 0;
                _rtVAlign = CellAlignmentTypes.Center;
                return;
            }
            else if ((name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "td") || (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "th"))
            {
                if (!wasUnderlined && isUnderline)
                    charFormat.underlineStyle = 0x0000;

                // Only top-level cells end a cell on the target and clear _cell, which tells later
                // styles that no cell is open.
                if (_cellStack.Count <= 0)
                {
                    _cellCounter--;
                    _iRichText.ExternalTableCellEnd();
                    _cell = null;
                }

                // Only top-level cells pushed a character format, so only they pop one.
                if (_tableCounter <= 0)
                {
                    PopCharFormatState(charFormat);
                    _iRichText.SyncCharFormat(charFormat);
                }
            }
            else if (name != null && name.ToLower(CultureInfo.InvariantCulture).Trim() == "#text")
            {
                if (_isTitleTag)
                    return;

                // Takes back the 360-twip indent that the opening step added to text lying loose
                // in a list.
                if (_ulLevel + _olLevel > 0 && !_isLiTag)
                {
                    twips =
                        (int)
                        ConvertHtmlUnitsToTwips(".25in",
                                                BASE_FONT_SIZE);
                    paraFormat.dxaLeft -= twips;
                }

                // Ends the list-item state that the closing li kept on for this text node.
                if ((node.PreviousSibling != null) &&
                    (node.PreviousSibling.Name == "li" && _isLiTag == true))
                {
                    _isLiTag = false;
                    return;
                }
            }
            else if (name != null && (name.ToLower(CultureInfo.InvariantCulture).Trim() == "a"))
            {
                charFormat.hrefIndex = -1; //-1 is used to reset hyerlink Index
            }
        }

        #endregion HTML Parse functions MAIN Part

        #region Support for <B>, <I>, <STRONG> and <EM> inside <H#>

        /// <summary>
        /// Saves a copy of charFormat rather than the object itself, so later changes to charFormat
        /// do not alter the saved state. Each push needs a matching PopCharFormatState.
        /// </summary>
        internal void PushCharFormatState(CharFormat charFormat)
        {
            CharFormat charFormat1 = new CharFormat();
            charFormat.CopyTo(charFormat1);
            _charFormatStack.Push(charFormat1);
        }

        /// <summary>
        /// Copies the saved state back into the caller's object, so every holder of that object
        /// sees the restored values. Popping an empty stack throws InvalidOperationException.
        /// </summary>
        internal void PopCharFormatState(CharFormat charFormat)
        {
            CharFormat charFormat1 = _charFormatStack.Pop();
            charFormat1.CopyTo(charFormat);
        }

        #endregion

        /// <summary>
        /// Returns the live stack, not a copy.
        /// </summary>
        internal Stack<CharFormat> GetCharFormatStack()
        {
            return _charFormatStack;
        }

        /// <summary>
        /// Tracks the list (Unorder/Order) counts.
        /// </summary>
        /// <param name="paraFormat">Updates the para left indentation for all the list.</param>
        private void ResetListParaBounds(ParaFormat paraFormat)
        {
            // Clears the list indents once no list is open, so later paragraphs start at the
            // margin.
            paraFormat.dxaLeft = 0;
            paraFormat.dxaFirst = 0;
        }

        /// <summary>
        /// It is used to determine whether the siblings of the given node is list (or) not
        /// </summary>
        /// <param name="node">the sibling of the specified input/returned by the Function.Current node (node)</param>
        /// <param name="nextSilbling">An indicator, which determines whether to check for nextsibling (or) prevsibling</param>
        /// <return>returns true, for list sibling and false for not.</return>
        private bool HasSiblingListTag(XmlNode node, bool nextSilbling)
        {
            XmlNode silbling;
            if (nextSilbling)
                silbling = node.NextSibling;
            else
                silbling = node.PreviousSibling;

            if (silbling == null)
                return false;

            // Only ul and ol count as list siblings; an li sibling does not.
            string name = silbling.Name.ToLower(CultureInfo.InvariantCulture).Trim();
            if (name == "ul" || name == "ol")
                return true;
            return false;
        }

        /// <summary>
        /// Reads the value in the "style" attribute of the XmlNode. Formats the data based on the attribute type.
        /// Level 5.3
        ///		isChpDirty,
        ///		isParDirty, 
        ///		isColorApplied,
        ///		isFontApplied 
        /// </summary>
        private void SetStyleAttributes(XmlAttribute xmlAttribute, int BASE_FONT_SIZE, ParaFormat paraFormat,
                                        CharFormat charFormat, FontEntry fontEntry, out bool isChpDirty,
                                        out bool isParDirty, out bool isUnderlined, string tagName)
        {
            // The out flags start false on every call and overwrite the caller's values, so
            // callers that need a tag to stay dirty set the flags again after the call.
            isChpDirty = false;
            isParDirty = false;
            isUnderlined = false;

            if (xmlAttribute.Value == null)
                return;

            if (xmlAttribute.Value.Length == 0)
                return;

            // Border widths, colors and styles, padding and spacing are collected in these locals
            // and copied to the cell or table at the end, depending on tagName. For other tags
            // they are discarded.
            WPBorderWidth borderWidthInfo = new WPBorderWidth();

            Border borderColorInfo = new Border();
            borderColorInfo.TopColor = Color.Empty;
            borderColorInfo.RightColor = Color.Empty;
            borderColorInfo.BottomColor = Color.Empty;
            borderColorInfo.LeftColor = Color.Empty;

            BorderLineStyle borderLineStyle = BorderLineStyle.None;

            Padding paddingInfo = new Padding();
            Spacing borderSpacing = new Spacing();
            // Padding and spacing start with Value 0.002 in for properties the style does not set.
            paddingInfo.Value = 0.002f;
            borderSpacing.Value = 0.002f;

            // -1 marks that no width was given, and 0 that no height was given.
            float cellWidth = -1, cellHeight = 0;

            char[] sep1 = { ';' };
            char[] sep2 = { ':' };

            // Declarations are split on ';' and then on ':', and only the first two parts are
            // used, so a value that contains ':' is cut there. Names and values are lowercased and
            // trimmed.
            string[] styleValues = xmlAttribute.Value.Split(sep1);
            int count = styleValues.Length;
            for (int i = 0; i < count; i++)
            {
                string[] inputValues = styleValues[i].Split(sep2);
                // A declaration without ':' is skipped, as are empty names and values.
                if (inputValues != null && inputValues.Length <= 1) continue;

                string inValue = inputValues[0].ToLower(CultureInfo.InvariantCulture).Trim();
                if (inValue == null || inValue.Length == 0) continue;

                string curValue = inputValues[1].ToLower(CultureInfo.InvariantCulture).Trim();
                if (curValue == null || curValue.Length == 0) continue;

                

                CssEnum eAttribute = GetStyleAtrribute(inValue);
                switch (eAttribute)
                {
                    // Paragraph Formatting:
                    case CssEnum.TextAlign:
                        paraFormat.jc = (byte) GetParaAlignment(curValue);
                        isParDirty = true;
                        break;

                    case CssEnum.LineHeight:
                        // line-height sets the line spacing and splits the same amount between the
                        // space before and after. For example, "24pt" gives 480 twips of line
                        // spacing and 240 before and after; these are recorded in the margin
                        // trackers so the p default spacing does not replace them.
                        int lineHeightInTwips = GetLineHeightInTwips(curValue, BASE_FONT_SIZE, charFormat);

                        paraFormat.lineSpacing.dyaLine = lineHeightInTwips;

                        int dyaButton = lineHeightInTwips/2;
                        paraFormat.dyaBefore = dyaButton;
                        _marginTopTracker.Add(paraFormat.dyaBefore);
                        paraFormat.dyaAfter = dyaButton;
                        _marginBottomTracker.Add(paraFormat.dyaAfter);
                        isParDirty = true;
                        break;

                    case CssEnum.TextIndent:
                        // text-indent becomes the first-line indent, for example "2em" gives 480
                        // twips. It is ignored inside a styled font tag.
                        int indent = (int) ConvertHtmlUnitsToTwips(curValue);
                        if (_textIndentListInFontTag.Count < 1)
                        {
                            paraFormat.dxaFirst = indent;
                            _textIndentList.Add(paraFormat.dxaFirst);
                            isParDirty = true;
                        }
                        break;



                        // Character Formatting:

                    case CssEnum.FontFamily:
                        // Only the first family of a comma-separated list is used, and single
                        // quotes around it are removed: "'arial', sans-serif" gives arial, already
                        // lowercased. Double quotes are kept.
                        int firstValueIndex = curValue.IndexOf(',');
                        string fontName = null;
                        if (firstValueIndex == -1)
                        {
                            fontName = curValue;
                        }
                        else
                        {
                            fontName = curValue.Substring(0, firstValueIndex); 
                        }

                        fontName = RemoveSingleQuotes(fontName);

                        if (fontName.Length == 0)
                            break;

                        // A new entry is created when the caller passed none, as span, p, td and
                        // table do.
                        if (fontEntry == null)
                        {
                            fontEntry = new FontEntry();
                        }

                        fontEntry.m_faceName = fontName;

                        int fontIndex = 0;

                        if (_fontNameToIndexMap.Contains(fontEntry.m_faceName))
                        {
                            fontIndex = (int) _fontNameToIndexMap[fontEntry.m_faceName];
                            charFormat.iFontIndex = (short) fontIndex;
                            isChpDirty = true;
                        }
                        else
                        {
                            fontIndex = 0;
                            _iRichText.ExternalMergeFont(fontEntry, out fontIndex);
                            _fontNameToIndexMap[fontEntry.m_faceName] = fontIndex;
                            charFormat.iFontIndex = (short) fontIndex;
                            isChpDirty = true;
                        }
                        break;

                    case CssEnum.FontSize:
                        // The size in twips is divided by 10. "12pt" gives 240 and then 24.
                        // Percentages are of the current size in tenths of twips, so "150%" of 24
                        // gives 360 and then 36. "2em" always gives 480 and then 48, whatever the
                        // current size.
                        float quarterPointSize = ConvertHtmlUnitsToTwips(curValue, (charFormat.fontSizeH*10));
                        quarterPointSize *= 0.75f;
                        quarterPointSize /= 7.5f;
                        charFormat.fontSizeH = (short) quarterPointSize;
                        isChpDirty = true;
                        break;

                    case CssEnum.FontStyle:
                        // Only italic and normal change the format; any other font-style value is
                        // ignored.
                        switch (curValue)
                        {
                            case "italic":
                                charFormat.bItalic = true;
                                isChpDirty = true;
                                break;

                            case "normal":
                                charFormat.bItalic = false;
                                isChpDirty = true;
                                break;

                            default:
                                break;
                        }
                        break;

                    #region Margins

                    case CssEnum.MarginTop:
                    case CssEnum.MarginBottom:
                    case CssEnum.MarginLeft:
                    case CssEnum.MarginRight:
                    case CssEnum.Margin:
                        HandleMargins(eAttribute, curValue, ref paraFormat, ref isParDirty);
                        break;

                    #endregion Margins

                    #region Padding

                    case CssEnum.PaddingTop:
                    case CssEnum.PaddingRight:
                    case CssEnum.PaddingBottom:
                    case CssEnum.PaddingLeft:
                    case CssEnum.Padding:

                        // A cell is flagged as having its own padding only while both a table and
                        // a cell are current.
                        if(_table != null && _cell != null) { _cell.HasOwnPadding = true; }
                        HandlePadding(eAttribute, curValue, ref paddingInfo);
                        break;

                    #endregion Padding

                    #region Border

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
                        if(_cell != null) _cell.ShouldUpdateBorder = false;
                        HandleBorder(eAttribute, curValue, borderColorInfo, borderWidthInfo, ref borderLineStyle);
                        break;

                    #endregion Border

                    #region Spacing

                    case CssEnum.BorderSpacing:
                        HandleSpacing(eAttribute, curValue, ref borderSpacing);
                        break;

                    #endregion Spacing

                    #region Height & Width

                    // The width is held in inches and applied only to a td or table at the end.
                    case CssEnum.Width:
                        cellWidth = ConvertHtmlUnitsToTwips(curValue);
                        cellWidth /= TWIPS_PER_INCH;
                        break;

                    case CssEnum.Height:
                        cellHeight = ConvertHtmlUnitsToTwips(curValue);
                        // Percentage heights become 0, which the table branch below treats as not
                        // set.
                        if (curValue != null && curValue.TrimEnd().EndsWith("%"))
                        {
                            cellHeight = 0;
                        }
                        else
                        {
                            cellHeight /= TWIPS_PER_INCH;
                        }
                        break;

                    case CssEnum.TableLayout:
                        // table-layout applies to the current table whenever one exists, even when
                        // the style belongs to a cell.
                        if (_table != null)
                        {
                            switch (curValue)
                            {
                                case "fixed":
                                    _table.TableLayout = TableLayoutType.FixedLayout;
                                    break;

                                case "auto":
                                    _table.TableLayout = TableLayoutType.AutoLayout;
                                    break;
                            }
                        }
                        break;

                    #endregion Spacing

                    case CssEnum.Color:
                        HandleMiscellaneous(eAttribute, curValue, ref charFormat, ref isChpDirty, ref paraFormat, ref isParDirty);
                        break;

                    case CssEnum.TextDecoration:
                        // Only "underline" turns underline on, and isUnderlined lets the tag's
                        // closing step remove it; other text-decoration values do nothing.
                        if (curValue == "underline")
                        {
                            charFormat.underlineStyle = 0x0001;
                            isUnderlined = true;
                            isChpDirty = true;
                        }
                        break;

                    default:
                        break;

                }
            }

            // For td, only values the style actually set replace the cell's: widths above 0,
            // colors other than Empty and styles other than None. Padding is always copied, so a
            // cell style without padding still overwrites the cell's padding with the starting
            // values.
            if (tagName == "td" && _table != null && _cell != null)
            {
                if (cellWidth != -1)
                {
                    _cell.Attributes.Width.Value = cellWidth;
                    _cell.Attributes.Width.Type = UnitType.Inches;
                }

                if (borderWidthInfo.Top > 0)
                    _cell.BorderWidth.Top = borderWidthInfo.Top;
                if (borderWidthInfo.Left > 0)
                    _cell.BorderWidth.Left = borderWidthInfo.Left;
                if (borderWidthInfo.Bottom > 0)
                    _cell.BorderWidth.Bottom = borderWidthInfo.Bottom;
                if (borderWidthInfo.Right > 0)
                    _cell.BorderWidth.Right = borderWidthInfo.Right;

                if (borderColorInfo.TopColor != Color.Empty)
                    _cell.Attributes.Border.TopColor = borderColorInfo.TopColor;
                if (borderColorInfo.RightColor != Color.Empty)
                    _cell.Attributes.Border.RightColor = borderColorInfo.RightColor;
                if (borderColorInfo.BottomColor != Color.Empty)
                    _cell.Attributes.Border.BottomColor = borderColorInfo.BottomColor;
                if (borderColorInfo.LeftColor != Color.Empty)
                    _cell.Attributes.Border.LeftColor = borderColorInfo.LeftColor;


                if (borderColorInfo.TopStyle != BorderLineStyle.None)
                    _cell.Attributes.Border.TopStyle = borderColorInfo.TopStyle;
                if (borderColorInfo.LeftStyle != BorderLineStyle.None)
                    _cell.Attributes.Border.LeftStyle = borderColorInfo.LeftStyle;
                if (borderColorInfo.BottomStyle != BorderLineStyle.None)
                    _cell.Attributes.Border.BottomStyle = borderColorInfo.BottomStyle;
                if (borderColorInfo.RightStyle != BorderLineStyle.None)
                    _cell.Attributes.Border.RightStyle = borderColorInfo.RightStyle;

                _cell.Attributes.Padding.Top.Value = paddingInfo.Top.Value;
                _cell.Attributes.Padding.Right.Value = paddingInfo.Right.Value;
                _cell.Attributes.Padding.Bottom.Value = paddingInfo.Bottom.Value;
                _cell.Attributes.Padding.Left.Value = paddingInfo.Left.Value;
            }
            else if (tagName == "table" && _table != null && _cell == null)
            {
                if (cellWidth != -1)
                {
                    _table.Attributes.Width.Value = cellWidth;
                    _table.Attributes.Width.Type = UnitType.Inches;
                }
                // For a table style the real width is always set to the decoding width, and the
                // height only when one was given and was not a percentage.
                _table.RealWidth.Value = _width;
                _table.RealWidth.Type = UnitType.Inches;

                if (cellHeight != 0)
                {
                    _table.Attributes.Height.Value = cellHeight;
                    _table.Attributes.Height.Type = UnitType.Inches;
                }

                if (borderWidthInfo.Top > 0)
                    _table.BorderWidth.Top = borderWidthInfo.Top;
                if (borderWidthInfo.Left > 0)
                    _table.BorderWidth.Left = borderWidthInfo.Left;
                if (borderWidthInfo.Bottom > 0)
                    _table.BorderWidth.Bottom = borderWidthInfo.Bottom;
                if (borderWidthInfo.Right > 0)
                    _table.BorderWidth.Right = borderWidthInfo.Right;

                if (borderColorInfo.TopColor != Color.Empty)
                    _table.Border.TopColor = borderColorInfo.TopColor;
                if (borderColorInfo.RightColor != Color.Empty)
                    _table.Border.RightColor = borderColorInfo.RightColor;
                if (borderColorInfo.BottomColor != Color.Empty)
                    _table.Border.BottomColor = borderColorInfo.BottomColor;
                if (borderColorInfo.LeftColor != Color.Empty)
                    _table.Border.LeftColor = borderColorInfo.LeftColor;

                if (borderColorInfo.TopStyle != BorderLineStyle.None)
                    _table.Border.TopStyle = borderColorInfo.TopStyle;
                if (borderColorInfo.LeftStyle != BorderLineStyle.None)
                    _table.Border.LeftStyle = borderColorInfo.LeftStyle;
                if (borderColorInfo.BottomStyle != BorderLineStyle.None)
                    _table.Border.BottomStyle = borderColorInfo.BottomStyle;
                if (borderColorInfo.RightStyle != BorderLineStyle.None)
                    _table.Border.RightStyle = borderColorInfo.RightStyle;

                // When cellpadding came earlier in the same tag, its value is assigned to the
                // collected padding before the four sides are copied.
                if (_hasPaddingChanged)
                    paddingInfo.Value = _table.Attributes.CellPadding.Value;

                _table.Attributes.CellPadding.Top.Value = paddingInfo.Top.Value;
                _table.Attributes.CellPadding.Right.Value = paddingInfo.Right.Value;
                _table.Attributes.CellPadding.Bottom.Value = paddingInfo.Bottom.Value;
                _table.Attributes.CellPadding.Left.Value = paddingInfo.Left.Value;

                // Same rule for cellspacing and the collected border spacing.
                if (_hasSpacingChanged)
                    borderSpacing.Value = _table.Attributes.CellSpacing.Value;

                _table.Attributes.CellSpacing.Top.Value = borderSpacing.Top.Value;
                _table.Attributes.CellSpacing.Right.Value = borderSpacing.Right.Value;
                _table.Attributes.CellSpacing.Bottom.Value = borderSpacing.Bottom.Value;
                _table.Attributes.CellSpacing.Left.Value = borderSpacing.Left.Value;
            }
        }

        private void ApplyListParaBounds(ParaFormat paraFormat)
        {
            // Indent per level is 720 twips plus the 359-twip hanging part. At level 1 the left
            // indent is 1079 and the first line starts at 720 for the bullet, and the tab jumps to
            // the list tab stop at 1080.
            int twips = (int) ConvertHtmlUnitsToTwips(DEFAULT_TAB_STOP.ToString(CultureInfo.InvariantCulture) + "in");
            paraFormat.dxaLeft = (_ulLevel + _olLevel) * twips + ListBulletMargin;
            paraFormat.dxaFirst = -ListBulletMargin;
        }

        private void EndParagraph()
        {
            // After a paragraph end, the next text's leading space is dropped, because
            // _lastParaString is reset here.
            _iRichText.ExternalEndParagraph();
            _lastParaString = null;
        }

        /// <summary>
        /// Handles the Border.
        /// </summary>
        /// <param name="eBorder"></param>
        /// <param name="attVal"></param>
        /// <param name="border"></param>
        /// <param name="borderWidth"></param>
        /// <param name="borderLineStyle"></param>
        private void HandleBorder(CssEnum eBorder, string attVal, Border border, WPBorderWidth borderWidth, ref BorderLineStyle borderLineStyle)
        {
            // The whole value is converted once up front for the single-side cases; the
            // border-width shorthand converts each space-separated token again.
            float curF = GetBorderWidthUnits(attVal, ref borderLineStyle);
            switch (eBorder)
            {
                #region 4

                case CssEnum.BorderWidth:
                    int i;
                    // Values follow CSS order: one value sets all sides, a second sets right and
                    // left, a third sets bottom and a fourth sets left. So "1px 2px 3px" gives top
                    // 1px, right and left 2px and bottom 3px, each at 15 twips per pixel,
                    // converted to inches.
                    StringCollection borderValues = GetValuesFromParameter(attVal);
                    for (i = 0; i < borderValues.Count; i++)
                    {
                        curF = GetBorderWidthUnits(borderValues[i], ref borderLineStyle);
                        switch (i + 1)
                        {
                            case 4:
                                if (curF == -1)
                                {
                                    border.LeftStyle = borderLineStyle;
                                }
                                else
                                {
                                    borderWidth.Left = curF;
                                }
                                break;

                            case 3:
                                if (curF == -1)
                                {
                                    border.BottomStyle = borderLineStyle;
                                }
                                else
                                {
                                    borderWidth.Bottom = curF;
                                }
                                break;

                            case 2:
                                if (curF == -1)
                                {
                                    border.RightStyle = borderLineStyle;
                                    border.LeftStyle = borderLineStyle;
                                }
                                else
                                {
                                    borderWidth.Right = curF;
                                    borderWidth.Left = curF;
                                }
                                break;

                            case 1:
                                if (curF == -1)
                                {
                                    border.TopStyle = borderLineStyle;
                                    border.RightStyle = borderLineStyle;
                                    border.BottomStyle = borderLineStyle;
                                    border.LeftStyle = borderLineStyle;
                                }
                                else
                                {
                                    borderWidth.Top = curF;
                                    borderWidth.Right = curF;
                                    borderWidth.Bottom = curF;
                                    borderWidth.Left = curF;
                                }
                                break;
                        }
                    }
                    break;

                #endregion 4

                #region TopWidth

                case CssEnum.BorderTopWidth:
                    {
                        if (curF == -1)
                        {
                            border.TopStyle = borderLineStyle;
                        }
                        else
                        {
                            borderWidth.Top = curF;
                        }
                        break;
                    }

                #endregion TopWidth

                #region RightWidth

                case CssEnum.BorderRightWidth:
                    curF = GetBorderWidthUnits(attVal, ref borderLineStyle);
                    if (curF == -1)
                    {
                        border.RightStyle = borderLineStyle;
                    }
                    else
                    {
                        borderWidth.Right = curF;
                    }
                    break;

                #endregion RightWidth

                #region BottomWidth

                case CssEnum.BorderBottomWidth:
                    {
                        if (curF == -1)
                        {
                            border.BottomStyle = borderLineStyle;
                        }
                        else
                        {
                            borderWidth.Bottom = curF;
                        }
                        break;
                    }

                #endregion BottomWidth

                #region LeftWidth

                case CssEnum.BorderLeftWidth:
                    {
                        if (curF == -1)
                        {
                            border.LeftStyle = borderLineStyle;
                        }
                        else
                        {
                            borderWidth.Left = curF;
                        }
                        break;
                    }

                #endregion LeftWidth

                #region BorderColor

                case CssEnum.BorderColor:
                    {
                        // Colors use the same CSS order. A color that does not parse becomes
                        // Color.Empty, which the final copy in SetStyleAttributes treats as not
                        // set.
                        StringCollection values = GetValuesFromParameter(attVal);
                        for (i = 0; i < values.Count; i++)
                        {
                            Color color = GetColorValues(values[i]);
                            switch (i + 1)
                            {
                                case 4:
                                    #region Border Left 

                                    border.LeftColor = color;

                                    #endregion "Border Left"
                                    break;

                                case 3:
                                    #region Border Bottom 

                                    border.BottomColor = color;

                                    #endregion "Border Bottom"
                                    break;

                                case 2:
                                    #region Border Right and Left

                                    border.RightColor = color;
                                    border.LeftColor = color;

                                    #endregion "Border Right and Left"
                                    break;

                                case 1:
                                    #region Border Top, Bottom, Right & left

                                    border.TopColor = color;
                                    border.RightColor = color;
                                    border.BottomColor = color;
                                    border.LeftColor = color;

                                    #endregion "Border"
                                    break;
                            }
                        }
                        break;
                    }

                #endregion BorderColor

                #region BorderStyle

                case CssEnum.BorderStyle:
                    // Only a single keyword is understood, and it applies to all four sides; a
                    // value such as "dotted dashed" matches no keyword and changes nothing.
                    if (GetBorderLineStyle(-1, attVal, ref borderLineStyle))
                        SetBorderLineStyle(borderLineStyle, CssEnum.Border, border);
                    break;

                #endregion BorderStyle

                #region Border

                case CssEnum.BorderTop:
                case CssEnum.BorderRight:
                case CssEnum.BorderBottom:
                case CssEnum.BorderLeft:
                case CssEnum.Border:
                    // Shorthand border properties are taken apart token by token in
                    // SetBorderProperties.
                    SetBorderProperties(eBorder, attVal, border, borderWidth, ref borderLineStyle);
                    break;

                    #endregion Border
            }
        }

        /// <summary>
        /// Handles the Margins.
        /// </summary>
        /// <param name="eMargins"></param>
        /// <param name="attVal"></param>
        /// <param name="paraFormat"></param>
        private void HandleMargins(CssEnum eMargins, string attVal, ref ParaFormat paraFormat, ref bool isParDirty)
        {
            // The whole value is converted for the single-side cases, and the shorthand converts
            // each token again. Every value set is also added to the tracker for its side.
            int twips = (int) ConvertHtmlUnitsToTwips(attVal);

            switch (eMargins)
            {
                #region All Margins

                case CssEnum.Margin:
                    int i;
                    // Values follow CSS order: "10px 20px" first sets all four sides to 150 twips,
                    // then sets right and left to 300.
                    StringCollection valuesList = GetValuesFromParameter(attVal);
                    for (i = 0; i < valuesList.Count; i++)
                    {
                        twips = (int) ConvertHtmlUnitsToTwips(valuesList[i]);
                        switch (i + 1)
                        {
                            case 4:
                                // LEFT
                                paraFormat.dxaLeft = twips;
                                _marginLeftTracker.Add(paraFormat.dxaLeft);
                                break;

                            case 3:
                                // BOTTOM
                                paraFormat.dyaAfter = twips;
                                _marginBottomTracker.Add(paraFormat.dyaAfter);
                                break;

                            case 2:
                                // RIGHT
                                paraFormat.dxaRight = twips;
                                _marginRightTracker.Add(paraFormat.dxaRight);

                                // LEFT
                                paraFormat.dxaLeft = twips;
                                _marginLeftTracker.Add(paraFormat.dxaLeft);
                                break;

                            case 1:
                                // TOP
                                paraFormat.dyaBefore = twips;
                                _marginTopTracker.Add(paraFormat.dyaBefore);

                                // RIGHT
                                paraFormat.dxaRight = twips;
                                _marginRightTracker.Add(paraFormat.dxaRight);

                                // BOTTOM
                                paraFormat.dyaAfter = twips;
                                _marginBottomTracker.Add(paraFormat.dyaAfter);

                                // LEFT
                                paraFormat.dxaLeft = twips;
                                _marginLeftTracker.Add(paraFormat.dxaLeft);
                                break;
                        }
                    }
                    break;

                    #endregion All Margins

                    #region Margin Top

                case CssEnum.MarginTop:
                    paraFormat.dyaBefore = twips;
                    _marginTopTracker.Add(paraFormat.dyaBefore);
                    isParDirty = true;
                    break;

                    #endregion Margin Top

                    #region Margin Bottom

                case CssEnum.MarginBottom:
                    paraFormat.dyaAfter = twips;
                    _marginBottomTracker.Add(paraFormat.dyaAfter);
                    isParDirty = true;
                    break;

                    #endregion Margin Bottom

                    #region Margin Left

                case CssEnum.MarginLeft:
                    // Inside a table, margin-left moves the table to the right by the margin in
                    // inches instead of indenting the paragraph; "72pt" moves it 1 in.
                    if (_tableCounter >= 0)
                    {
                        if (_table != null)
                            _table.Location = new PointF(_table.Location.X + twips / TWIPS_PER_INCH, _table.Location.Y);
                        break;
                    }
                    else
                    {
                        paraFormat.dxaLeft = twips;
                        _marginLeftTracker.Add(paraFormat.dxaLeft);
                        isParDirty = true;
                        break;
                    }

                    #endregion Margin Left

                    #region Maring Right

                case CssEnum.MarginRight:
                    paraFormat.dxaRight = twips;
                    _marginRightTracker.Add(paraFormat.dxaRight);
                    isParDirty = true;
                    break;

                    #endregion Maring Right
            }
        }

        /// <summary>
        /// Handles Padding
        /// </summary>
        /// <param name="ePadding"></param>
        /// <param name="attVal"></param>
        /// <param name="padding"></param>
        private void HandlePadding(CssEnum ePadding, string attVal, ref Padding padding)
        {
            // Padding is stored in inches. "padding: 10px" sets all four sides to 150 / 1440,
            // about 0.104 in.
            float curF = ConvertHtmlUnitsToTwips(attVal);

            switch (ePadding)
            {
                #region All Padding

                case CssEnum.Padding:
                    int i;
                    // Tokens follow the same CSS order as the margin shorthand.
                    StringCollection paddingValues = GetValuesFromParameter(attVal);
                    for (i = 0; i < paddingValues.Count; i++)
                    {
                        curF = ConvertHtmlUnitsToTwips(paddingValues[i]);
                        switch (i + 1)
                        {
                            case 4:
                                padding.Left.Value = (curF / TWIPS_PER_INCH);
                                break;

                            case 3:
                                padding.Bottom.Value = (curF / TWIPS_PER_INCH);
                                break;

                            case 2:
                                padding.Right.Value = (curF / TWIPS_PER_INCH);
                                padding.Left.Value = (curF / TWIPS_PER_INCH);
                                break;

                            case 1:
                                padding.Top.Value = (curF / TWIPS_PER_INCH);
                                padding.Right.Value = (curF / TWIPS_PER_INCH);
                                padding.Bottom.Value = (curF / TWIPS_PER_INCH);
                                padding.Left.Value = (curF / TWIPS_PER_INCH);
                                break;
                        }
                    }
                    break;

                    #endregion All Padding

                    #region Padding Top

                case CssEnum.PaddingTop:
                    padding.Top.Value = (curF / TWIPS_PER_INCH);
                    break;

                    #endregion Padding Top

                    #region Padding Right

                case CssEnum.PaddingRight:
                    padding.Right.Value = (curF / TWIPS_PER_INCH);
                    break;

                #endregion Padding Right

                #region Padding Bottom

                case CssEnum.PaddingBottom:
                    padding.Bottom.Value = (curF / TWIPS_PER_INCH);
                    break;

                #endregion Padding Bottom

                #region Padding Left
                case CssEnum.PaddingLeft:
                    padding.Left.Value = (curF / TWIPS_PER_INCH);
                    break;

                    #endregion Padding Left
            }
        }

        private void HandleSpacing(CssEnum eSpacing, string attVal, ref Spacing spacing)
        {
            switch (eSpacing)
            {
                #region Spacing

                case CssEnum.BorderSpacing:
                    int i;
                    StringCollection paddingValues = GetValuesFromParameter(attVal);

                    // More than two values are replaced by a fixed 0.02 in.
                    if (paddingValues.Count > 2)
                    {
                        spacing.Value = 0.02f;
                        break;
                    }

                    for (i = 0; i < paddingValues.Count; i++)
                    {
                        // Each value is halved. "10px" gives 75 twips, about 0.052 in, on every
                        // side. With "10px 20px", the second value then sets top and bottom to 150
                        // twips, about 0.104 in.
                        float curF = ConvertHtmlUnitsToTwips(paddingValues[i])/2;
                        switch (i + 1)
                        {
                            case 4: // Left
                                break;

                            case 3: // Bottom
                                continue;

                            case 2:
                                spacing.Top.Value = curF/TWIPS_PER_INCH;
                                spacing.Bottom.Value = curF/TWIPS_PER_INCH;
                                continue;

                            case 1:
                            default:
                                spacing.Left.Value = curF/TWIPS_PER_INCH;
                                spacing.Top.Value = curF/TWIPS_PER_INCH;
                                spacing.Right.Value = curF/TWIPS_PER_INCH;
                                spacing.Bottom.Value = curF/TWIPS_PER_INCH;
                                break;
                        }
                    }
                    break;

                    #endregion Spacing
            }
        }

        private void HandleMiscellaneous(CssEnum eMisc, string attVal, ref CharFormat charFormat, ref bool isChpDirty, ref ParaFormat paraFormat, ref bool isParDirty)
        {
            switch (eMisc)
            {
                #region Color

                case CssEnum.Color:
                    {
                        // Only color is handled. A valid color is merged into the target's color
                        // table and its index stored; an invalid one keeps the current color but
                        // still marks the format dirty.
                        Color color = GetColorValues(attVal);

                        if (color != Color.Empty)
                        {
                            int iIndex;
                            _iRichText.ExternalMergeColor(color, out iIndex);
                            charFormat.textColor = (short) iIndex;
                        }
                        isChpDirty = true;
                        break;
                    }

                    #endregion Color
            }
        }

        #region Unit conversions

        /// <summary>
        /// Converts the value of the size attribute of a font tag (1..7) to the rich text font size.
        /// </summary>
        private int ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(string input, int BASE_FONT_SIZE, CharFormat charFormat)
        {
            // The parameter shadows the class constant of the same name, so the caller's base
            // counts here. For pre the base is 2, so an empty input gives 20.
            int defaultFontSize = ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE);
            if (String.IsNullOrEmpty(input))
                return defaultFontSize;

            input = input.Trim().ToLower(CultureInfo.InvariantCulture);
            try
            {
                string number = input;
                // A trailing unit is only cut off, and the number is still read on the 1..7 scale,
                // so "12pt" counts as 12 and becomes 72.
                foreach (string unit in FontSizeUnits)
                {
                    if (input.EndsWith(unit))
                    {
                        number = input.Substring(0, input.IndexOf(unit));
                        break;
                    }
                }

                float htmlSize = float.Parse(number, CultureInfo.InvariantCulture);
                // Relative sizes apply only without a unit: "+2" becomes 5 (36), and "-4" would be
                // -1 and is held at 1 (15).
                if (number == input && (input.StartsWith("+") || input.StartsWith("-")))
                    htmlSize = Math.Max(1, htmlSize + BASE_FONT_SIZE);
                if (htmlSize > 7f)
                    return ConvertHTagsFontSizeToRtfFontSizeInPoints(7);

                // Fractions are truncated, and sizes outside 1..7 fall to 24 in the size table;
                // for example, "2.9" gives 20 and "0" gives 24.
                return ConvertHTagsFontSizeToRtfFontSizeInPoints((int) htmlSize);
            }
            catch (FormatException fe)
            {
                _errors.Add("Error ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(): " + fe.Message);
                return defaultFontSize;
            }
            catch (HTMLDocumentException de)
            {
                _errors.Add("Error ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(): " + de.Message);
                return defaultFontSize;
            }
        }

        /// <summary>
        /// Converts an html length to twips, percentages relate to the decoding width.
        /// </summary>
        private float ConvertHtmlUnitsToTwips(string input)
        {
            // The base for percentages is the decoding width in twips: width 6.5 gives 9360, so
            // "25%" is 2340.
            return ConvertHtmlUnitsToTwips(input, _width * TWIPS_PER_INCH);
        }

        /// <summary>
        /// Converts an html length to twips, percentages relate to the given base size.
        /// </summary>
        private float ConvertHtmlUnitsToTwips(string input, float baseSizeUnit)
        {
            // A null length counts as one inch. Parse failures also return one inch and record an
            // error, which GetBorderWidthUnits and SetBorderProperties detect through the error
            // count.
            if (input == null)
                return TWIPS_PER_INCH;

            input = input.Trim().ToLower(CultureInfo.InvariantCulture);
            try
            {
                // em ignores the base argument and uses the base font size: 24 * 10 = 240 twips
                // per em, so "1.5em" is 360.
                if (input.EndsWith("em"))
                    return ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE) * 10 * ParseNumberBeforeUnit(input, "em");

                if (input.EndsWith("%"))
                    return baseSizeUnit * ParseNumberBeforeUnit(input, "%") / 100f;

                // Factors per unit: pt 20, pc 240, in 1440, cm 567, px 15 and mm 56.7 twips.
                if (input.EndsWith("pt"))
                    return POINT_TO_TWIPS * ParseNumberBeforeUnit(input, "pt");

                if (input.EndsWith("pc"))
                    return 240f * ParseNumberBeforeUnit(input, "pc");

                if (input.EndsWith("in"))
                    return TWIPS_PER_INCH * ParseNumberBeforeUnit(input, "in");

                if (input.EndsWith("cm"))
                    return 567f * ParseNumberBeforeUnit(input, "cm");

                if (input.EndsWith("px"))
                    return 15f * ParseNumberBeforeUnit(input, "px");

                if (input.EndsWith("mm"))
                    return 567f * ParseNumberBeforeUnit(input, "mm") / 10f;

                // named sizes, the longer names are checked first
                if (input.EndsWith("xx-large"))
                    return 540f;

                // Named sizes are checked by suffix, so names that end with a shorter name are
                // tested before it: "x-large" must come before "large", and "x-small" before
                // "small".
                if (input.EndsWith("x-large"))
                    return 360f;

                if (input.EndsWith("larger"))
                    return 180f;

                if (input.EndsWith("large"))
                    return 270f;

                if (input.EndsWith("medium"))
                    return 202.5f;

                if (input.EndsWith("xx-small"))
                    return 112.5f;

                if (input.EndsWith("x-small"))
                    return 150f;

                if (input.EndsWith("smaller"))
                    return 127.5f;

                if (input.EndsWith("small"))
                    return 180f;

                // plain numbers are pixels
                return float.Parse(input, CultureInfo.InvariantCulture) * 15f;
            }
            catch (FormatException fe)
            {
                _errors.Add("Error ConvertHtmlUnitsToTwips(): " + fe.Message);
                return TWIPS_PER_INCH;
            }
            catch (HTMLDocumentException de)
            {
                _errors.Add("Error ConvertHtmlUnitsToTwips(): " + de.Message);
                return TWIPS_PER_INCH;
            }
        }

        /// <summary>
        /// Converts the width or height of an img tag (pixels) to twips.
        /// </summary>
        private int ConvertImgUnitsToTwips(string input, int BASE_FONT_SIZE)
        {
            // Only pixels are understood. A percentage or any other unit fails to parse, records
            // an error and gives 3000 twips.
            if (input == null)
                return (int) DEFAULT_IMAGE_LENGTH;

            input = input.Trim().ToLower(CultureInfo.InvariantCulture);
            try
            {
                if (input.EndsWith("px"))
                    return (int) (15f * ParseNumberBeforeUnit(input, "px"));

                float length = float.Parse(input, CultureInfo.InvariantCulture);
                return (int) (length * 15f);
            }
            catch (FormatException fe)
            {
                _errors.Add("Error ConvertImgUnitsToTwips(): the width and height in img tag are specified as numbers only" + fe.Message);
                return (int) DEFAULT_IMAGE_LENGTH;
            }
            catch (HTMLDocumentException de)
            {
                _errors.Add("Error ConvertImgUnitsToTwips(): the width and height in img tag are specified as numbers only" + de.Message);
                return (int) DEFAULT_IMAGE_LENGTH;
            }
        }

        /// <summary>
        /// Maps the html font size (1..7) to the rich text font size.
        /// </summary>
        private static int ConvertHTagsFontSizeToRtfFontSizeInPoints(int sizeValueFrom1To7)
        {
            // Sizes use the same unit as fontSizeH, one per ten twips, so 24 is 12 pt. Any value
            // outside 1..7 gives 24.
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

                default:
                    return 24;
            }
        }

        /// <summary>
        /// Gets the next bigger font size of the html font size scale.
        /// </summary>
        private static int GetNextFontSizeforHTags(int fontSize)
        {
            // Returns the next size up on the html scale, for example 20 for anything up to 15 and
            // 72 for 37 to 48. Sizes above 48 go back to 24.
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
        /// Converts the css line-height value to twips.
        /// </summary>
        private int GetLineHeightInTwips(string input, int BASE_FONT_SIZE, CharFormat charFormat)
        {
            // em counts 20 twips per unit here, so "2em" gives 40. A unitless number multiplies
            // the current size in tenths of twips, so 1.5 at size 24 gives 360. A unitless value
            // that does not parse gives 0.
            if (input == null)
                return 0;

            input = input.ToLower(CultureInfo.InvariantCulture).Trim();

            float lineHeight = 0f;
            if (input.EndsWith("em"))
            {
                lineHeight = POINT_TO_TWIPS * ParseNumberBeforeUnit(input, "em");
            }
            else if (input.EndsWith("%"))
            {
                return (int) (_width * ParseNumberBeforeUnit(input, "%") / 100f);
            }
            else if (input.EndsWith("pt"))
            {
                lineHeight = POINT_TO_TWIPS * ParseNumberBeforeUnit(input, "pt");
            }
            else if (input.EndsWith("pc"))
            {
                lineHeight = 240f * ParseNumberBeforeUnit(input, "pc");
            }
            else if (input.EndsWith("in"))
            {
                lineHeight = TWIPS_PER_INCH * ParseNumberBeforeUnit(input, "in");
            }
            else if (input.EndsWith("cm"))
            {
                lineHeight = 567f * ParseNumberBeforeUnit(input, "cm");
            }
            else if (input.EndsWith("px"))
            {
                lineHeight = 15f * ParseNumberBeforeUnit(input, "px");
            }
            else if (input.EndsWith("mm"))
            {
                lineHeight = 567f * ParseNumberBeforeUnit(input, "mm") / 10f;
            }
            else
            {
                try
                {
                    return (int) (float.Parse(input, CultureInfo.InvariantCulture) * charFormat.fontSizeH * 10);
                }
                catch (FormatException)
                {
                    return 0;
                }
                catch (HTMLDocumentException)
                {
                    return 0;
                }
            }
            return (int) lineHeight;
        }

        /// <summary>
        /// Parses the number in front of the given unit.
        /// </summary>
        private static float ParseNumberBeforeUnit(string input, string unit)
        {
            // Reads the text before the first occurrence of the unit. A missing or malformed
            // number throws FormatException, which ConvertHtmlUnitsToTwips and the font and image
            // converters catch.
            return float.Parse(input.Substring(0, input.IndexOf(unit)), CultureInfo.InvariantCulture);
        }

        #endregion Unit conversions

        /// <summary>
        /// Parses an html color value (name, #rrggbb or rgb(r,g,b)).
        /// </summary>
        /// <param name="htmlColorString"></param>
        /// <returns></returns>
        private Color GetColorValues(string htmlColorString)
        {
            // An empty string returns Color.Empty without an error. rgb(...) values go to
            // ParseRGBValues, which also returns Empty without recording anything. Names and
            // #rrggbb go through ColorTranslator.FromHtml, where a failure is recorded;
            // SetBorderProperties relies on that record to tell colors from line styles.
            if (htmlColorString.Length == 0)
                return Color.Empty;

            string colorString = htmlColorString.Trim().ToLower(CultureInfo.InvariantCulture);
            if (colorString.StartsWith("rgb") == true)
                return ParseRGBValues(colorString);

            try
            {
                return ColorTranslator.FromHtml(colorString);
            }
            catch (Exception)
            {
                _errors.Add("Unknown color in GetColorValues(): " + colorString);
            }
            return Color.Empty;
        }

        /// <summary>
        /// Queues the image object from path
        /// </summary>
        /// <param name="xmlAtt">the XmlAttribute that contains the image path</param>
        /// <param name="pictType">the Type of image source. Currently we have only FromFile</param>
        /// <returns>Gets the wp.Image object from the path given</returns>
        private Image GetImageInfoFromImgTag(XmlAttribute xmlAtt, out PictInfo.PictureType pictType)
        {
            Image wpPicture = null;
            pictType = PictInfo.PictureType.None;

            string pictureSource = xmlAtt.Value.Trim();
            Uri uri = null;

            try
            {
                // new Uri throws UriFormatException for a relative path such as "pics/a.png",
                // which sends it to GetImageAfterException.
                uri = new Uri(pictureSource);
                if (uri.IsFile == true)
                {
                    if (pictureSource.StartsWith("file:///", StringComparison.OrdinalIgnoreCase))
                    {
                        pictureSource = pictureSource.Substring(8);
                    }
                    else if (pictureSource.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    {
                        pictureSource = pictureSource.Substring(7);
                    }

                    pictureSource = pictureSource.Replace("|", ":");
                    wpPicture = Image.FromFile(pictureSource);
                }
                else // not a file uri, trying to load from web url
                {
                    // The whole response is copied into a MemoryStream that stays open, because an
                    // Image made from a stream needs that stream for as long as the image is used.
                    WebResponse webResponse = WebRequest.Create(uri).GetResponse();
                    Stream curres = webResponse.GetResponseStream();
                    MemoryStream imageStream = new MemoryStream();
                    curres.CopyTo(imageStream);
                    imageStream.Position = 0;
                    wpPicture = Image.FromStream(imageStream);
                    curres.Close();
                    webResponse.Close();
                }
            }
            catch (UriFormatException)
            {
                // Relative paths and missing files get a second try through the resource locator
                // and the document's folder; web errors and anything else give no image.
                wpPicture = GetImageAfterException(pictureSource);
            }
            catch (WebException)
            {
                wpPicture = null;
            }
            catch (FileNotFoundException)
            {
                wpPicture = GetImageAfterException(pictureSource);
            }
            catch (Exception)
            {
                wpPicture = null;
            }
            if (wpPicture != null)
            {
                // Every loaded picture is tagged EMF, whatever its actual format.
                pictType = PictInfo.PictureType.EMF;
            }
            return wpPicture;
        }

        /// <summary>
        /// Emergency function to base various inputs.
        /// </summary>
        /// <param name="uriPath">path to images.</param>
        /// <remarks>
        /// This works in the following situation.
        /// 1] If the option given in the path is already a valid
        ///		uri (www.c-sharpcorner.com/index.gif)
        ///		a) When we save it to doc, it just image file name (index.gif) gets 
        ///		   concatinated to the typed path. If you are in a proxy situation,
        ///		   then this will fail!
        /// 2] If you give us a filename alone, with absolute path!
        /// 3] If it valid file in the directory where this exe this! 
        ///		a). We are using System.Environment.CurrentWorkingDirectory
        /// 4] Tired with these? We just offer services at the form level!
        ///		We accept the the image file directory.
        /// </remarks>
        private Image GetImageAfterException(string uriPath)
        {
            Image pic;
            // Possibility 2, 3, 4
            try
            {
                string directoryToCheck;
                // Order of attempts: the ResourceLocator first, then the folder of _filePath, then
                // the path as given.
                if (ResourceLocator != null)
                {
                    Resource resource = ResourceLocator.GetResource(new ResourceInfo(uriPath, ResourceType.Image));
                    if (resource.Value != null)
                    {
                        return Image.FromStream(resource.Value);
                    }
                }

                directoryToCheck = _filePath;
                if (null != directoryToCheck)
                {
                    // The folder is the text before the last backslash of _filePath; a path
                    // without a backslash is used whole as the folder.
                    int i = directoryToCheck.LastIndexOf("\\");

                    if (i != -1)
                    {
                        try
                        {
                            directoryToCheck = directoryToCheck.Substring(0, i);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                if (null != directoryToCheck)
                {
                    // A bare name gets a separator, so folder "docs" and "a.png" give "docs" +
                    // separator + "a.png". A path that contains a backslash is appended with no
                    // separator, so "\img\a.png" gives "docs\img\a.png".
                    int j = uriPath.IndexOf("\\");

                    if (j == -1)
                    {
                        uriPath = directoryToCheck + Path.DirectorySeparatorChar + uriPath;
                    }
                    else
                    {
                        if (j != -1)
                        {
                            uriPath = directoryToCheck + uriPath;
                        }
                    }
                }

                // Without a folder, Image.FromFile resolves a relative path against the process's
                // current directory.
                pic = Image.FromFile(uriPath);
            }
            catch (Exception)
            {
                // relative path may be invalid
                pic = null;
            }
            return pic;
        }

        /// <summary>
        /// MicroMiscs that effects all the other styles.
        /// </summary>
        private static void ResetParaformatAfterBefore(
            ref ParaFormat paraFormat,
            int value)
        {
            // 0 clears the spacing; any other value, such as the -1 used by p and by closing
            // lists, sets the default 114 twips.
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
        /// Gives the list tag font index depending on the current list index.
        /// </summary>
        /// <param name="currentIndex">
        /// Tells the level index of the list, positive integer (zero) based
        /// </param>
        /// <returns>the font entry index for the list</returns>	
        private int GetCurrentFontIndex(int currentIndex, out char outChar)
        {
            // Type 0 and negative types use the face stored first with '·', 1 uses
            // DEFAULT_PRE_TAG_FONT with 'o', and 2 and above use the other face with '§'. Each
            // face is merged once and cached by name.
            int iFontIndex;
            FontEntry fontE = new FontEntry();
            switch (currentIndex)
            {
                case 0:
                    fontE.m_faceName = "Symbol";
                    fontE.charSet = 2;
                    outChar = '·';
                    break;

                case 1:
                    fontE.m_faceName = DEFAULT_PRE_TAG_FONT;
                    outChar = 'o';
                    break;

                case 2:
                    fontE.m_faceName = "Wingdings";
                    fontE.charSet = 2;
                    outChar = '§';
                    break;

                    // Let us base currentIndex for values > 2
                default:
                    if (currentIndex > 2)
                    {
                        fontE.m_faceName = "Wingdings";
                        outChar = '§';
                    }
                    else
                    {
                        fontE.m_faceName = "Symbol";
                        outChar = '·';
                    }
                    fontE.charSet = 2;
                    break;
            }
            if (_fontNameToIndexMap.Contains(fontE.m_faceName))
            {
                iFontIndex = (int) _fontNameToIndexMap[fontE.m_faceName];
            }
            else
            {
                _iRichText.ExternalMergeFont(fontE, out iFontIndex);
                _fontNameToIndexMap[fontE.m_faceName] = iFontIndex;
            }
            return iFontIndex;
        }

        /// <summary>
        /// to assign the tabstop for tabs in list ...
        /// </summary>
        /// <param name="defaultTabWidth"></param>
        /// <param name="tabCounter"></param>
        private static int SetTabstopForListItems(float defaultTabWidth, int tabCounter)
        {
            //if tabcounter reaches int.max then no more tab setting will be done
            if (tabCounter >= Int32.MaxValue)
                return tabCounter;
            // Quarter-inch steps add 360 twips, jumping from 720 to 1080. Half-inch steps start at
            // 1080 and then add 720 (1080, 1800, 2520). Any other width adds 360.
            if (defaultTabWidth == 0.25)
            {
                tabCounter = tabCounter + (int) (TWIPS_PER_INCH*0.25f);
                if (tabCounter == 720)
                    tabCounter = 1080;
                return tabCounter;
            }
            if (defaultTabWidth == 0.5)
            {
                if (tabCounter < 1080)
                    tabCounter = 1080;
                else
                    tabCounter = tabCounter + 720;

                return tabCounter;
            }
            tabCounter = tabCounter + (int) (TWIPS_PER_INCH*0.25f);
            return tabCounter;
        }

        /// <summary>
        /// Check the OL list tag type attribute
        /// </summary>
        /// <param name="bulletType"></param>
        /// <returns>
        /// returns '1' if there is no bullet-type attribute
        /// returns 'a' if no proper bullet type
        ///  returns '1' if contains numeric bullets
        ///  returns 'A' if contains Upper case alphabets
        ///  Returns 'a' if lowercase alphabets
        ///  returns 'i' roman small 
        ///  returns 'I' roman Capital
        /// </returns>
        private static char ValidateOLTagTypeAttribute(string bulletType)
        {
            //returns the default '1' if the type is empty or has nothing
            if (null == bulletType || bulletType.Length < 1)
                return '1';

            // Only the first character counts, and case matters: 'I' and 'i' differ, "iv" reads as
            // 'i', and "circle" falls to 'a'.
            char c = bulletType[0];
            switch (c)
            {
                case '1':
                    return c; // For the default Numeric value!
                case 'a':
                    return c; //for lowercase alphabetic   
                case 'A':
                    return c; //for Uppercase alphabetic
                case 'i':
                    return c; //for roman smaller caseletters
                case 'I':
                    return c; //for roman capital letters
            }
            return 'a'; //Set as default case.
        }

        /// <summary>
        /// Check the OL list tag start attribute
        /// determine the starting position for items in order
        /// </summary>
        /// <param name="startValue"></param>
        /// <returns>
        /// returns the number, if the start value is a number
        /// returns the code of the first char, if it is a letter or a digit
        /// returns -1 otherwise
        /// </returns>
        private static int ValidateOLStartTypeAttribute(string startValue)
        {
            if(null == startValue || startValue.Length < 1)
            {
                return -1;
            }
            // start="3" gives 3. "c" gives 99, the code of 'c', which a list of type 'a' shows as
            // c. "3x" is not a number and gives 51, the code of '3'. "#" gives -1, meaning no
            // start.
            try
            {
                //returns the default numeric value if number is mentions in number
                int number = Int32.Parse(startValue, CultureInfo.InvariantCulture);
                return number;
            }
            catch(Exception)
            {
                char c = startValue[0];
                if(Char.IsLetterOrDigit(c) || Char.IsNumber(c))
                {
                    return (Int32)c;
                }
            }
            return -1; //Set as default case.
        }

        /// <summary>
        /// Check the LI tag bullet type attribute 
        /// </summary>
        /// <param name="attributeName"></param>
        /// <returns>
        /// Type of bullet for the list attribute
        ///	disc - 0
        ///	circle - 1
        ///	square - 2
        /// default   - -1
        /// </returns>
        private static int GetBulletTypeForLITag(string attributeName)
        {
            if (attributeName == null)
                return -1;

            // Values are trimmed but case-sensitive, so "Disc" gives -1 and the depth-based
            // default shape.
            attributeName = attributeName.Trim();
            switch (attributeName)
            {
                case "disc":
                    return 0;

                case "circle":
                    return 1;

                case "square":
                    return 2;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// greedy algorithm to find the roman I,II,III,IV,V,..., i,ii,iii,iv,v,... corrensponding equivalent
        /// </summary>
        /// <param name="counter"></param>
        /// <param name="romanType"></param>
        /// <returns></returns>
        private static string GetInputStringForRomanNumbering(int counter, int romanType)
        {
            string result = null;
            // diff is the item number counted from 1: the position minus the type code plus 1, so
            // position 105 with 'i' (105) gives 1. A start value below the code, such as 3, first
            // gives -101, which is turned into 105 - 101 - 1 = 3.
            int diff = counter - romanType + 1;
            if(diff <= 0)
            {
                diff = romanType + diff - 1;
            }

            char roman1 = (char)romanType; // corresponds to 'i' or 'I'
            char roman5 = 'v';
            char roman10 = 'x';
            // For 'I', the v and x letters are shifted 32 code points to upper case.
            if(romanType == (int)'I')
            {
                // to cinvert letters to capital letters
                roman5 = (char)(roman5 - 32);
                roman10 = (char)(roman10 - 32);
            }

            //numbersInTens: 10,20, 30, 40, ....
            result += new String(roman10, diff/10);

            //numbersInSingles: 9, 4, 5, 6, 7, 8, 1, 2, 3
            if(diff % 10 == 9)
            {
                // Tens are written as repeated x, then the units follow: 14 gives x plus iv, and
                // 27 gives xx plus vii.
                result += roman1.ToString() + roman10.ToString();
            }
            else if(diff % 10 == 4)
            {
                result += roman1.ToString() + roman5.ToString();
            }
            else
            {
                if(diff % 10 >= 5)
                {
                    result += roman5.ToString();
                }
                result += new String(roman1, diff % 10 % 5); 
            }
            return result;
        }
        /// <summary>
        /// greedy algorithm to get the equivalent alphabet series bullets for integers
        /// </summary>
        /// <param name="number"></param>
        /// <param name="baseChar"></param>
        /// <returns></returns>
        private static string GetCurrentBulletFromChar(int number, int baseChar)
        {
            string result = null;
            // Positions below the base letter are numeric start values: 3 with 'a' becomes 'c' (97
            // + 3 - 1). 30 becomes 126, past z, and continues below.
            if (number < baseChar)
            {
                // numeric start values count from the first letter
                number = baseChar + number - 1;
                if (number - baseChar < 26)
                    return Char.ToString((char)number);
            }
            // Past z, the base letter is repeated once for each full 26 and followed by the letter
            // for the remainder: 123 with 'a' gives "aa", and 126 gives "ad".
            int quotient = (number - baseChar) / 26;
            int remainder = (number - baseChar) % 26; // correct offset for alphabetical index
            if(quotient == 0)
            {
                // return nuber similar to 0...9
                result = Convert.ToString(number); 
            }
            else
            {            
                //prefix N-times
                for (int i = 0; i < quotient; i++)
                {
                    result+=Char.ToString((char)baseChar);
                }
                //suffix the alphabet
                result += Char.ToString((char)(baseChar + remainder));
            }
            return result;
        }

        /// <summary>
        /// Escape hatch for the table - Reset
        /// </summary>
        /// <param name="borderWidthString"></param>
        private void SetTableBorder(string borderWidthString, bool isTableCell)
        {
            // border="2" counts as 2 pixels, 30 twips, about 0.021 in on every side with a solid
            // line. A non-number gives 0.1 in with a solid line, and "0" gives no line.
            borderWidthString = (borderWidthString ?? "").Trim();
            int borderWidth;
            WPBorderWidth borderWidthInInches = new WPBorderWidth();
            BorderLineStyle lineStyle;

            try
            {
                borderWidth = int.Parse(borderWidthString, CultureInfo.InvariantCulture);
                borderWidthString += "px";
                
                float f = (ConvertHtmlUnitsToTwips(borderWidthString)) / TWIPS_PER_INCH;
                borderWidthInInches.SetAll(f);
            }
            catch (FormatException)
            {
                borderWidth = 1;
                borderWidthInInches.SetAll(0.1f);
            }
            catch (OverflowException)
            {
                borderWidth = 1;
                borderWidthInInches.SetAll(0.1f);
            }

            if (borderWidth == 0)
            {
                lineStyle = BorderLineStyle.None;
            }
            else
            {
                lineStyle = BorderLineStyle.Solid;
            }
            if (isTableCell == true)
            {
                if (_cell != null)
                {
                    _cell.BorderWidth = borderWidthInInches;

                    _cell.Attributes.Border.TopStyle = lineStyle;
                    _cell.Attributes.Border.LeftStyle = lineStyle;
                    _cell.Attributes.Border.BottomStyle = lineStyle;
                    _cell.Attributes.Border.RightStyle = lineStyle;
                }
            }
            else
            {
                if (_table != null)
                {
                    _table.BorderWidth = borderWidthInInches;

                    _table.Border.TopStyle = lineStyle;
                    _table.Border.LeftStyle = lineStyle;
                    _table.Border.BottomStyle = lineStyle;
                    _table.Border.RightStyle = lineStyle;

                    // A table border gets system control colors, with the darker one on top.
                    _table.Border.TopColor = SystemColors.ControlDark;
                    _table.Border.LeftColor = SystemColors.Control;
                    _table.Border.BottomColor = SystemColors.Control;
                    _table.Border.RightColor = SystemColors.Control;
                }
            }
        }

        /// <summary>
        /// The Conditional attribute removes calls to this method from builds where DEBUG is not
        /// defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void DebugPrint(string str)
        {
            Output.AppendLine(str);
        }

        #region Methods to extract data from the Html string - HtmlDecoder 4.0

        #region Methods for <BODY>, <P>, <TR>, <TABLE>

        /// <summary>
        /// Gets the CssEnum and compares to string.
        /// </summary>
        /// <param name="attributeName">the string needs to be compared with CssEnum type</param>
        /// <returns>returns the integer type for each </returns>
        private static CssEnum GetStyleAtrribute(string attributeName)
        {
            if (attributeName == null)
                return CssEnum.None;

            // Names must already be lowercased and trimmed, as SetStyleAttributes does.
            // word-spacing, letter-spacing and vertical-align are recognised here but have no case
            // in SetStyleAttributes, so they are ignored.
            switch (attributeName)
            {
                // Paragraph

                #region Paragraph

                case "text-align":
                    return CssEnum.TextAlign;

                case "line-height":
                    return CssEnum.LineHeight;

                case "text-indent":
                    return CssEnum.TextIndent;

                    #endregion Paragraph

                    // Character

                    #region Character

                case "font-family":
                    return CssEnum.FontFamily;

                case "font-size":
                    return CssEnum.FontSize;

                case "font-style":
                    return CssEnum.FontStyle;

                    #endregion Character

                    // Margins

                    #region Margins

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

                    #endregion Margins

                    #region Spacing

                case "word-spacing":
                    return CssEnum.WordSpacing;

                case "letter-spacing":
                    return CssEnum.LetterSpacing;

                case "vertical-align":
                    return CssEnum.VerticalAlign;

                    #endregion Spacing

                    // Padding

                    #region Padding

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

                    #endregion Padding

                    // Border

                    #region Border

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

                    #endregion Border

                    #region Border Spacing

                case "border-spacing":
                    return CssEnum.BorderSpacing;

                    #endregion Border Spacing

                    // Height & Width

                    #region Height & Width

                case "width":
                    return CssEnum.Width;

                case "height":
                    return CssEnum.Height;

                    #endregion Height & Width

                    // Display

                    #region Display

                case "table-layout":
                    return CssEnum.TableLayout;

                    #endregion Display

                    // Miscellaneous

                    #region  Miscellaneous

                case "color":
                    return CssEnum.Color;

                case "text-decoration":
                    return CssEnum.TextDecoration;

                    #endregion Miscellaeous

                default:
                    return CssEnum.None;
            }
        }

        /// <summary>
        /// Get the values for specified parameter (say the values for css attributes as bordewidth,margins, border and background
        /// </summary>
        /// <param name="paramValues">the parameter row value to extract</param>
        /// <returns>returns StringCollection containing all the values</returns>
        private static StringCollection GetValuesFromParameter(string paramValues)
        {
            StringCollection stringValues = new StringCollection();

            if (paramValues == null)
                return stringValues;

            if (paramValues.Length == 0)
                return stringValues;

            // Splits only on spaces. Empty pieces from repeated spaces are dropped, but tabs stay
            // inside a value.
            char[] sep = new char[] {' '};
            string[] values = paramValues.Split(sep);

            if (values.Length < 1)
                return stringValues;

            int count = values.Length;
            int i;
            for (i = 0; i < count; i++)
            {
                string curValue = values[i];
                if (curValue == null)
                    continue;

                if (curValue.Length == 0)
                    continue;

                stringValues.Add(curValue.Trim());
            }
            return stringValues;
        }

        /// <summary>
        /// Handles the border width unit transformations. GetsBorderWidth by CssEnum.
        /// </summary>
        /// <param name="attVal"></param>
        /// <param name="borderLineStyle"></param>
        /// <returns>gets the border width in the corresponding css cased tags</returns>
        private float GetBorderWidthUnits(string attVal, ref BorderLineStyle borderLineStyle)
        {
            float borderWidth = 0.0f;
            // The error count is read first so a failed conversion can be told apart from a zero
            // width: a color or style keyword such as "red" records an error and returns 0.
            int i = _errors.Count;
            switch (attVal)
            {
                case "thin":
                    borderLineStyle = BorderLineStyle.Solid;
                    borderWidth = ConvertHtmlUnitsToTwips("1px");
                    return borderWidth/TWIPS_PER_INCH;

                case "medium":
                    borderLineStyle = BorderLineStyle.ThickSolid;
                    borderWidth = ConvertHtmlUnitsToTwips("3px");
                    return borderWidth/TWIPS_PER_INCH;

                case "thick":
                    borderLineStyle = BorderLineStyle.ExtraThickSolid;
                    borderWidth = ConvertHtmlUnitsToTwips("5px");
                    return borderWidth/TWIPS_PER_INCH;

                default:
                    borderLineStyle = BorderLineStyle.None;
                    borderWidth = ConvertHtmlUnitsToTwips(attVal);
                    if (_errors.Count > i)
                    {
                        // not a width, the value may be a color or a line style
                        return 0.0f;
                    }
                    if (borderWidth <= 0.0)
                    {
                        borderLineStyle = BorderLineStyle.None;
                        return 0.0f;
                    }

                    break;
            }
            // A converted width sets a style by thickness: up to 1 pixel (15 twips) Solid, up to 2
            // pixels ThickSolid, and more ExtraThickSolid. The result is in inches, so "2px" gives
            // 30 twips, about 0.021 in, with ThickSolid.
            if (0 < borderWidth && borderWidth <= 1f*15)
            {
                borderLineStyle = BorderLineStyle.Solid;
                borderWidth = borderWidth/TWIPS_PER_INCH;
            }
            else if (1f*15 < borderWidth && borderWidth <= 2f*15)
            {
                borderLineStyle = BorderLineStyle.ThickSolid;
                borderWidth = borderWidth/TWIPS_PER_INCH;
            }
            else if (2f*15 < borderWidth && borderWidth <= 3f*15)
            {
                borderLineStyle = BorderLineStyle.ExtraThickSolid;
                borderWidth = borderWidth/TWIPS_PER_INCH;
            }
            else
            {
                borderLineStyle = BorderLineStyle.ExtraThickSolid;
                borderWidth = borderWidth/TWIPS_PER_INCH;
            }

            return borderWidth;
        }

        /// <summary>
        /// Gets the border lineStyle by css cased tags
        /// </summary>
        /// <param name="borderWidth">the borderwidth is passed to assign corresponding line styling differently</param>
        /// <param name="attVal">css cased</param>
        /// <param name="borderLineStyle"></param>
        /// <returns></returns>
        private static bool GetBorderLineStyle(float borderWidth, string attVal, ref BorderLineStyle borderLineStyle)
        {
            bool status = true;
            // groove, ridge, inset and outset are all drawn as solid. An unknown keyword returns
            // false and sets None.
            switch (attVal)
            {
                case "none":
                    borderLineStyle = BorderLineStyle.None;
                    break;

                case "dotted":
                    borderLineStyle = BorderLineStyle.Dot;
                    break;

                case "dashed":
                    borderLineStyle = BorderLineStyle.Dash;
                    break;

                case "solid":
                    borderLineStyle = BorderLineStyle.Solid;
                    break;

                case "double":
                    borderLineStyle = BorderLineStyle.Double;
                    break;

                case "groove":
                    borderLineStyle = BorderLineStyle.Solid;
                    break;

                case "ridge":
                    borderLineStyle = BorderLineStyle.Solid;
                    break;

                case "inset":
                    borderLineStyle = BorderLineStyle.Solid;
                    break;

                case "outset":
                    borderLineStyle = BorderLineStyle.Solid;
                    break;

                default:
                    status = false;
                    borderLineStyle = BorderLineStyle.None;
                    break;
            }
            return status;
        }

        /// <summary>
        /// Assigns the border color.
        /// </summary>
        /// <param name="color"></param>
        /// <param name="borderType"></param>
        /// <param name="border"></param>
        private static void SetBorderColor(Color color, CssEnum borderType, Border border)
        {
            // Side-specific properties set one side's color; the border shorthand sets all four.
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

        /// <summary>
        /// Sets the border line style forborders with position.
        /// </summary>
        /// <param name="borderLineStyle"></param>
        /// <param name="borderType"></param>
        /// <param name="border"></param>
        private static void SetBorderLineStyle(BorderLineStyle borderLineStyle, CssEnum borderType, Border border)
        {
            // Side-specific properties set one side's style; the border shorthand sets all four.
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
        /// Sets the border colorproperties.
        /// </summary>
        private void SetBorderProperties(CssEnum attribute, string attVal, Border border,
                                         WPBorderWidth borderWidth, ref BorderLineStyle borderLineStyle)
        {
            // Each token of a border shorthand is tried as a width, then as a color, then as a
            // line style, using the error count to see each failure. For example, "border-top: 1px
            // solid red" sets the top width to 15 twips in inches, the top style to Solid and the
            // top color to red. Every failed attempt leaves an entry in _errors.
            StringCollection values = GetValuesFromParameter(attVal);
            int i = _errors.Count;
            for (int j = 0; j < values.Count; j++)
            {
                float width = GetBorderWidthUnits(values[j], ref borderLineStyle);
                if (_errors.Count > i)
                {
                    //could be because a color is specified
                    i = _errors.Count;

                    // The error count is read again before the color attempt, so only a failure of
                    // this attempt counts.
                    Color color = GetColorValues(values[j]);
                    if (_errors.Count > i)
                    {
                        i = _errors.Count;

                        // not a color either, the value may be a line style
                        bool ret = GetBorderLineStyle(width, values[j], ref borderLineStyle);
                        if (ret)
                        {
                            SetBorderLineStyle(borderLineStyle, attribute, border);
                        }
                    }
                    else
                    {
                        if(color != Color.Empty)
                        {
                            // The color is merged into the target's color table so the target
                            // knows it; the returned index is not kept.
                            int iColor;
                            _iRichText.ExternalMergeColor(color, out iColor);
                        }
                        SetBorderColor(color, attribute, border);
                    }
                }
                else
                {
                    if (width == -1)
                    {
                        border.TopStyle = borderLineStyle;
                        border.RightStyle = borderLineStyle;
                        border.BottomStyle = borderLineStyle;
                        border.LeftStyle = borderLineStyle;
                    }
                    else
                    {
                        // A width applies to the side named by the property, or to all four sides
                        // for the border shorthand.
                        switch (attribute)
                        {
                            case CssEnum.BorderTop:
                                borderWidth.Top = width;
                                break;

                            case CssEnum.BorderRight:
                                borderWidth.Right = width;
                                break;

                            case CssEnum.BorderBottom:
                                borderWidth.Bottom = width;
                                break;

                            case CssEnum.BorderLeft:
                                borderWidth.Left = width;
                                break;

                            case CssEnum.Border:
                                borderWidth.SetAll(width);
                                break;
                        }
                    }
                }
            }
        }

        #endregion Methods for P

        #endregion Methods to extract data from the Html string - HtmlDecoder 4.0

        /// <summary>
        /// Initializes all the required fields.
        /// </summary>
        private void Initialize()
        {
            // Creates fresh collections. _iRichText stays null until Decode or TestInit sets a
            // target.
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

        private string ProcessInputText(string iString)
        {
            // Whitespace runs become single spaces; see the regex field.
            string result = __regexForStrippingWhiteSpaces.Replace(iString, " ");

            // The leading space is dropped when no text has been inserted since the last paragraph
            // end, or when that text ended with a space. For example, after "Hello ", the text "
            // world" becomes " world" and then "world".
            bool lastParaEndsWithSpace = _lastParaString == null || _lastParaString.EndsWith(" ");
            bool currentParaStartsWithSpace = result.StartsWith(" ");

            if (lastParaEndsWithSpace && currentParaStartsWithSpace)
            {
                result = result.TrimStart();
            }
            _lastParaString = result;

            return result;
        }

        /// <summary>
        /// returns the paragraph alignment for css attribute value
        /// </summary>
        /// <param name="attVal">the css attribute text to compare text-align css</param>
        /// <returns>the value for type = text-align; or 0 - default alignment (left)</returns>
        private static int GetParaAlignment(string attVal)
        {
            // Expects a lowercased value. Anything unknown, including an empty string, gives left
            // alignment.
            switch (attVal)
            {
                case "left":
                    return (int) WPParaAlign.paLeft;

                case "center":
                    return (int) WPParaAlign.paCenter;

                case "right":
                    return (int) WPParaAlign.paRight;

                case "justify":
                    return (int) WPParaAlign.paJustify;

                default:
                    return (int) WPParaAlign.paLeft;
            }
        }

        /// <summary>
        /// Parse the rgb color of (r,g,b)
        /// </summary>
        /// <param name="rgbColor"></param>
        /// <returns></returns>
        private static Color ParseRGBValues(string rgbColor)
        {
            // For "rgb(255, 0, 0)" the text after "rgb" loses its parentheses and spaces and
            // becomes "255,0,0", which gives red.
            if (rgbColor.Length <= 3)
                return Color.Empty;
            StringBuilder sb = new StringBuilder(rgbColor.Substring(3).Trim()); // remove rgb from beginning
            sb.Replace("(", string.Empty); // removes braces
            sb.Replace(")", string.Empty); // removes braces
            sb.Replace(" ", string.Empty); // remove space

            // Anything other than exactly three parts, such as the four values of "rgba(1,2,3,4)",
            // or a component outside 0..255, gives Color.Empty.
            string[] rgbValue = sb.ToString().Split(new[] {','});
            if (rgbValue.Length != 3)
            {
                return Color.Empty;
            }
            try
            {
                int red = Int32.Parse(rgbValue[0], CultureInfo.InvariantCulture);
                int green = Int32.Parse(rgbValue[1], CultureInfo.InvariantCulture);
                int blue = Int32.Parse(rgbValue[2], CultureInfo.InvariantCulture);
                return Color.FromArgb(red, green, blue);
            }
            catch (FormatException)
            {
                return Color.Empty;
            }
            catch (ArgumentException)
            {
                return Color.Empty;
            }
        }

        private static string ConvertWhiteSpaces(string str)
        {
            // Replaces each occurrence of the five characters "&#160" with a plain space; null
            // becomes an empty string.
            return str != null ? str.Replace("&#160", " ") : string.Empty;
        }

        private static string RemoveSingleQuotes(string str)
        {
            // Quotes are removed only when both ends are single quotes and the trimmed text has at
            // least two characters; otherwise the input is returned unchanged, untrimmed.
            if(!String.IsNullOrEmpty(str))
            {
                string retVal = str.Trim();

                if(retVal.Length > 1)
                {
                    char first = retVal[0], last = retVal[retVal.Length-1];
                    if(first == SINGLE_QUOTE &&
                        last == SINGLE_QUOTE)
                    {
                        return retVal.Substring(1, retVal.Length-2);
                    }
                }
            }
            return str;
        }
        #endregion

        #region IDisposable Implementation

        protected virtual void Dispose(bool disposing)
        {
            // Drops references to the document, target and collections; after this the instance
            // can no longer decode. Later calls do nothing more.
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_xmlDocument != null)
                    {
                        _xmlDocument = null;
                    }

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
            }
            _disposed = true;
        }

        #endregion
    }
}
