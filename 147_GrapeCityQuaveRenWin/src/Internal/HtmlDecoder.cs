/*
 * Converts an HTML fragment or stream into rich text by wrapping it in an htmlRoot element,
 * loading it as an XmlDocument through HtmlLoader, and then walking the nodes recursively. Along
 * the way it pushes text, pictures, hyperlinks, list markers and tables into an IRichText2 target.
 * The constructors load and check the markup, recording any problem in _errors. Decode then runs
 * ParseHtml, which sets the base formatting and hands each top-level node to ParseHtmlNode. That
 * method applies a tag's formatting on entry, recurses into the children with the same mutable
 * CharacterProperties and ParagraphProperties objects, and undoes the tag in a closing chain.
 * Shared stacks and lists carry formatting, list counters and table nesting between those calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using CellAlignmentTypes = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.CellAlignmentTypes;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.Win.Internal
{
	/// <summary>
	/// This is an implementation of HTMLDecoder.
	/// Conversion of Html to rich text will be done from this class.
	/// </summary>
	internal class HtmlDecoder : IDisposable
	{
		/// <summary>
		/// CSS property kinds that GetStyleAtrribute recognises. SetStyleAttributes switches on
		/// them, and None, WordSpacing, LetterSpacing and VerticalAlign have no branch there, so
		/// those declarations are parsed and then ignored.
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
			TextDecoration
		}

		#region Declarations for Enum types, Constants and Structures

		/// <summary>
		/// A size on the HTML 1 to 7 scale. ConvertHTagsFontSizeToRtfFontSizeInPoints maps 3 to 24
		/// half-points, which is 12 pt, and that is the starting text size.
		/// </summary>
		private const int	BASE_FONT_SIZE						= 3;
		private const string DEFAULT_HTML_FONT					= "Times New Roman";
		/// <summary>
		/// The twips value that ConvertImgUnitsToTwips returns for null or unparsable image
		/// dimensions.
		/// </summary>
		private const float DEFAULT_IMAGE_LENGTH				= 3000f;
		private const string DEFAULT_PRE_TAG_FONT				= "Courier New";
		/// <summary>
		/// A size on the 1 to 7 scale used by pre and small. Level 2 maps to 20 half-points, which
		/// is 10 pt.
		/// </summary>
		private const int	DEFAULT_PRE_TAG_FONTSIZE			= 2;
		/// <summary>
		/// A list indent step in inches. ApplyListParaBounds turns "0.5in" into 720 twips, and
		/// SetTabstopForListItems has a dedicated branch for exactly 0.5.
		/// </summary>
		private const float DEFAULT_TAB_STOP					= 0.5f;
		private const string DOT								= ".";
		private const int	HTML_FONTSIZE_TO_RTF_FONTSIZE_FACTOR = 2;
		/// <summary>
		/// The hanging indent for list items, in twips. ApplyListParaBounds adds it to the left
		/// indent and uses its negative as the first-line indent, so the marker sits this far to
		/// the left of the item text.
		/// </summary>
		private const int	ListBulletMargin					= 359;
		/// <summary>
		/// Default space before and after a paragraph, in twips. It is applied by p, pre and
		/// ResetParaformatAfterBefore whenever no explicit margin has been recorded.
		/// </summary>
		private const int	PARAGRAPH_SPACING					= 114;
		private const int	POINT_TO_TWIPS						= 20;
		/// <summary>
		/// Twips per inch. Table, cell, padding and border sizes are stored in inches by dividing a
		/// twips value by this constant.
		/// </summary>
		private const float TWIPS_PER_INCH						= 1440f;
		private const char SINGLE_QUOTE							= '\'';
		#endregion

		#region Declarations for Member Variables

		/// <summary>
		/// Text colour indexes saved by body, font and p on entry. They are popped after the
		/// children when isPushRequired is set, which restores the colour the tag replaced.
		/// </summary>
		private Stack<short> _colorIndexStack;
		private string _filePath;
		/// <summary>
		/// The last text run produced by ProcessInputText. EndParagraph clears it, so the first run
		/// of a new paragraph has its leading space trimmed.
		/// </summary>
		private string _lastParaString;
		/// <summary>
		/// Bold flags pushed by b, strong and h1 to h7. Every #text node reapplies the top entry,
		/// which lets bold come back after an inner closing tag has cleared it.
		/// </summary>
		private ArrayList _boldTagForHTagsList;
		/// <summary>
		/// Maps an ordered-list nesting level to its numbering type character ('1', 'a', 'A', 'i'
		/// or 'I'), stored as an int. The li branch reads it to pick the marker style.
		/// </summary>
		private Hashtable _bulletMapPerLevel;
		private ReportTableCell _cell;
		/// <summary>
		/// A value of -1 means no cell is open. The counter is incremented by td and th and
		/// decremented by their closing branch, but only in the outermost table.
		/// </summary>
		private int _cellCounter = -1;
		/// <summary>
		/// Holds a TableCellPosition for each nested table that is open. While it is not empty, tr,
		/// td and th skip their work, so the rows and cells of a nested table are not emitted as
		/// table structure.
		/// </summary>
		private Stack _cellStack;
		private bool _disposed;
		private ErrorLog _errors;
		private Hashtable _fontNameToIndexMap;
        private bool _hasPaddingChanged;
        private bool _hasSpacingChanged;
		private string _htmlText;
		private IRichText2 _iRichText;
		private bool _isLiTag;
		private bool _isPreTag;
		private bool _isTitleTag;
		/// <summary>
		/// Record explicit bottom, left, right and top spacing from margin and line-height styles.
		/// The p branch only looks at whether the top and bottom lists are empty, to decide between
		/// explicit and default spacing, and the closing of p drops one entry from each.
		/// </summary>
		private ArrayList _marginBottomTracker;
		private ArrayList _marginLeftTracker;
		private ArrayList _marginRightTracker;
		private ArrayList _marginTopTracker;
		private int _olLevel;
		/// <summary>
		/// Counts the items emitted in the current ordered list. The li branch increments it, and
		/// it is zero right after &lt;ol&gt;. The closing of ol and any nested &lt;ol&gt; use it to
		/// know how many counter entries to pop from _olStack.
		/// </summary>
		private int _olNumericCounter = 1;
		/// <summary>
		/// The ordered-list counters, stored as int. After &lt;ol&gt; the top holds the start value
		/// or the type character code. Each li after the first pushes the next value, so the top is
		/// always the last number emitted.
		/// </summary>
		private Stack _olStack;
		private StringBuilder _output;
		private SplitTableRow _row;
		private int _rowCounter = -1;
		private ReportTable _table;
		private int _tableCounter = -1;
		private Stack _tableStack;
		/// <summary>
		/// The rightmost list tab stop in twips, as computed by SetTabstopForListItems. It is reset
		/// to 0 when the outermost list closes.
		/// </summary>
		private int _tabStopCounter;
        /// <summary>
        /// text-indent values from style attributes. At &lt;/p&gt; the last one is removed and the
        /// previous one, or 0, becomes the first-line indent again.
        /// </summary>
        private ArrayList _textIndentList;
		/// <summary>
		/// Has one entry per open font tag that carries a style attribute. While it is not empty,
		/// text-indent in any style is ignored.
		/// </summary>
		private ArrayList _textIndentListInFontTag;
		private CellAlignmentTypes _rtVAlign = CellAlignmentTypes.Center;
		/// <summary>
		/// Row alignment from tr align. Each td and th starts with these values, and the closing of
		/// tr resets them to left.
		/// </summary>
		private CellAlignmentTypes _trAlign;
		private byte _trjc;
		private int _ulLevel;
		/// <summary>
		/// The width passed to Decode. Percentage lengths in ConvertHtmlUnitsToTwips(string),
		/// GetLineHeightInTwips and the table style use it as their base.
		/// </summary>
		private float _width;
		private XmlDocument _xmlDocument;
		/// <summary>
		/// Snapshots taken by PushCharFormatState. Every push in ParseHtmlNode is paired with a
		/// PopCharFormatState in the matching closing branch.
		/// </summary>
		private Stack<CharacterProperties> _charFormatStack;

		#endregion

		#region Test Support

		/// <summary>
		/// Prepares a decoder with fresh collections and a new RichTextDocument target but no
		/// document, so only helpers that do not read _xmlDocument can run.
		/// </summary>
		public void TestInit()
		{
			TestInit(null);
		}

		/// <summary>
		/// Initialize must come first, because it replaces every collection and sets _iRichText to
		/// null before the test target is assigned.
		/// </summary>
		public void TestInit(XmlDocument doc)
		{
			Initialize();
			_iRichText = new RichTextDocument();
			_xmlDocument = doc;
		}

		public void TestParseHtmlNode(XmlNode node, CharacterProperties charFormat, ParagraphProperties paraFormat, bool isChpDirty, bool isParDirty, bool isUnderlined)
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
		/// Returns null when the target is some other IRichText2 implementation.
		/// </summary>
		public RichTextDocument RichText_ForTestsOnly
		{
			get { return _iRichText as RichTextDocument; }
		}

		#endregion

		#region Declarations for Methods

		/// <summary>
		/// Leaves every collection unset. Only the other constructors and TestInit call Initialize,
		/// so an instance built this way has no _errors list or stacks.
		/// </summary>
		public HtmlDecoder()
		{
		}

		/// <summary>
		/// Constructor to be called with htmlText
		/// </summary>
		/// <param name="htmlText">string to be parsed and which corresponds to the {html}...{/html} section of the HTML document</param>
		public HtmlDecoder(string htmlText)
		{
			// Initialize has to run before Init, because Init and the verification helpers write
			// failures into _errors.
			Initialize();
			if (!Init(htmlText))
				throw new ApplicationException("Couldnt initialize the HtmlDecoder");
		}

		/// <summary>
		/// Constructor to be called with stream and encoding
		/// </summary>
		/// <param name="stream">HTML stream to be parsed</param>
		/// <param name="encoding">Encoding of HTML stream</param>
		public HtmlDecoder(Stream stream, Encoding encoding)
		{
			// The stream constructor falls back to UTF-8, and Init(Stream, Encoding) uses that
			// encoding to build the wrapper bytes.
			if (encoding == null)
				encoding = Encoding.UTF8;
			Initialize();
			if (!Init(stream, encoding))
				throw new ApplicationException("Couldnt initialize the HtmlDecoder");
		}

		/// <summary>
		/// To get the HTML text to parse
		/// </summary>
		internal string HtmlText
		{
			get
			{
				// Replaces a null value with an empty string on first read, so callers never see
				// null.
				if (_htmlText == null)
					_htmlText = "";
				return _htmlText;
			}
		}

		internal StringBuilder Output
		{
			get
			{
				return _output;
			}
		}

		/// <summary>
		/// Returns the file path where the HTML file is present
		/// </summary>
		public string FilePath
		{
			get
			{
				return _filePath;
			}
			set
			{
				_filePath = value;
			}
		}

		/// <summary>
		/// Consulted first by GetImageAfterException when an image source is not an absolute URI or
		/// the file was not found.
		/// </summary>
		internal ResourceLocator ResourceLocator { get; set; }

		/// <summary>
		/// Implementation of IDisposable Interface
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// A repeated call does nothing. Disposing only drops references so the collections and
			// the target can be collected.
			if (_disposed)
				return;
			if (disposing)
			{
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

		/// <summary>
		/// Converts an HTML string into the Rich Text Format.
		/// </summary>
		/// <param name="target">IrichText object to which output will be sent to</param>
		/// <param name="width">length in twips in which the rich text will be formatted</param>
		public void Decode(IRichText2 target, float width)
		{
			// Any error recorded while loading or verifying the markup turns Decode into a no-op,
			// and in that case target is not even checked for null.
			if (_errors.Count > 0)
				return;
			_iRichText = target ?? throw new ArgumentNullException("target", "target is null");
			_width = width;
			// _width has to be set before parsing, because percentage conversions read it.
			ParseHtml();
		}

		/// <summary>
		/// Initializes the variables for non-stream Constructors
		/// </summary>
		private bool Init(string htmlText)
		{
			return Init(htmlText, null, null);
		}

		/// <summary>
		/// Initializes the variables for stream constructor  
		/// </summary>
		private bool Init(Stream stream, Encoding encoding)
		{
			char[] bodyStart;
			char[] bodyEnd;

			// The start and end tags are encoded with the same encoding as the payload, so the
			// three byte arrays can be joined into one valid stream. With UTF-8 the tags take 10
			// and 11 bytes.
			bodyStart = new char[] { '<', 'h', 't', 'm', 'l', 'R', 'o', 'o', 't', '>' };
			bodyEnd = new char[] { '<', '/', 'h', 't', 'm', 'l', 'R', 'o', 'o', 't', '>' };
			byte[] bRootStart = (encoding ?? Encoding.UTF8).GetBytes(bodyStart);
			byte[] bRootEnd = (encoding ?? Encoding.UTF8).GetBytes(bodyEnd);
			Encoding encodingReader = encoding;
			if (encodingReader == null)
				encoding = Encoding.UTF8;
			MemoryStream memStream;
			{
				memStream = new MemoryStream();
				// The whole stream is read at once into a buffer sized from Length, so the stream
				// has to report its length.
				byte[] bStream = new byte[(int)stream.Length];
				stream.Read(bStream, 0, bStream.Length);
				// Builds start tag, payload and end tag in one array. The stream path is wrapped
				// here, while the string path is wrapped in VerifyInput(string).
				byte[] b = new byte[bRootStart.Length + bStream.Length + bRootEnd.Length];
				Array.Copy(bRootStart, 0, b, 0, bRootStart.Length);
				int ret = bRootStart.Length;
				Array.Copy(bStream, 0, b, ret, bStream.Length);
				ret += bStream.Length;
				Array.Copy(bRootEnd, 0, b, ret, bRootEnd.Length);
				memStream.Write(b, 0, b.Length);
				// Rewinds so HtmlLoader reads the combined bytes from the start.
				memStream.Position = 0;
			}
			return Init(null, memStream, encoding);
		}

		/// <summary>
		/// Initializes the variables for non-stream and stream constructors
		/// </summary>
		private bool Init(string htmlInput, Stream stream, Encoding encoding)
		{
			var isInitSuccessful = false;
			try
			{
				// A null result means verification failed and the error is already in _errors. The
				// constructors then throw ApplicationException.
				_xmlDocument = GetXmlDocument(htmlInput, stream, encoding);
				if (_xmlDocument == null)
					return false;

				// For string input _htmlText becomes the parsed XML. The stream path sets it
				// inside VerifyInput(Stream, Encoding).
				if (htmlInput != null)
					_htmlText = _xmlDocument.OuterXml;

				isInitSuccessful = true;
			}
			catch (XmlException e)
			{
				// Only the stack trace reaches _errors. Returning false makes the calling
				// constructor throw ApplicationException.
				_errors.Add("XMLException: Error while reading and loading the doc: Init(): " + e.StackTrace);
				StringBuilder sb = new StringBuilder();
				string errorMessage = "The document failed to load. The possible reasons could be: ";
				sb.Append(errorMessage);

				errorMessage = "<, > & should be encoded as html entity; ";
				sb.Append(errorMessage);

				errorMessage = "The tags should be enclosed within matching < and >.; ";
				sb.Append(errorMessage);

				errorMessage = "Html tags has to be closed with the end tag </tag> ;";
				sb.Append(errorMessage);

				errorMessage = "Tags are case sensitive. the start and end tag should match in case sensitivity;";
				sb.Append(errorMessage);

				errorMessage = "The error occured @lineNumber: " + e.LineNumber + " @position: " + e.LinePosition;
				sb.Append(errorMessage);
				isInitSuccessful = false;
			}

			return isInitSuccessful;
		}

		/// <summary>
		/// Verifies whether htmlInput is enclosed within <htmlroot> ..</htmlroot>
		/// and ensures that the doc is well formed
		/// </summary>
		private XmlDocument GetXmlDocument(string htmlInput, Stream stream, Encoding encoding)
		{
			XmlDocument xmlDoc = null;

			// If both a string and a stream are given, the string wins. If both are null the
			// result is null, and Init reports failure.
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
		/// Handles the verification of HTML block (the string as passed to the constructor)
		/// </summary>
		private XmlDocument VerifyInput(string html)
		{
			// The wrapper gives fragments with several top-level elements or plain text a single
			// root, which XmlDocument requires.
			string strHtml = "<htmlRoot>" + html + "</htmlRoot>";
			try
			{
				HtmlLoader utils = new HtmlLoader(strHtml);
				return utils.Document;
			}
			catch (XmlException e)
			{
				_errors.Add("Verification Failed: " + e.StackTrace);
			}
			return null;
		}

		/// <summary>
		/// Handles the verification of strem data and makes the same to a XmlDocument
		/// </summary>
		private XmlDocument VerifyInput(Stream stream, Encoding encoding)
		{
			try
			{
				HtmlLoader utils = new HtmlLoader(stream, encoding);
				// The stream was already wrapped in htmlRoot by Init(Stream, Encoding). On failure
				// _htmlText becomes empty and null is returned.
				_htmlText = utils.Document.OuterXml;
				return utils.Document;
			}
			catch (XmlException e)
			{
				_htmlText = "";
				_errors.Add("Verification Failed: " + e.StackTrace);
			}
			return null;
		}

		/// <summary>
		/// Parses the HTML Node and creates the appropriate Rich Text output
		/// This method is selectively made recursive
		/// </summary>
		private void ParseHtml()
		{
			// Sets up the base formatting before any node is visited. Black text and
			// DEFAULT_HTML_FONT are merged into the target's colour and font tables, the font
			// index is cached, and the size is set to 24 half-points. Paragraphs start with no
			// spacing and one tab stop. Each child of htmlRoot, but not the root itself, is then
			// parsed with the same two format objects. Only XmlException is caught, so an
			// HtmlParseException thrown for a br that has children escapes from Decode.
			try
			{
				CharacterProperties charFormat = new CharacterProperties();
				ParagraphProperties paraFormat = new ParagraphProperties();
				IRichText2 rtc = _iRichText;
				Color textColor = Color.Black;
				int colorIndex;
				rtc.ExternalMergeColor(textColor, out colorIndex);
				charFormat.textColor = (short)colorIndex;
				FontInfo2 entry = new FontInfo2();
				FontInfo2 fontEntry = entry;
				fontEntry.m_faceName = DEFAULT_HTML_FONT;
				IRichText2 rtc1 = _iRichText;
				FontInfo2 entry1 = entry;
				rtc1.ExternalMergeFont(entry1, out int fontIndex);
				// The cache lets later font and font-family lookups reuse the index without
				// merging again.
				_fontNameToIndexMap[entry.m_faceName] = fontIndex;
				charFormat.iFontIndex = (short)fontIndex;
				// BASE_FONT_SIZE 3 maps to 24 half-points, which is 12 pt.
				charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE);
				paraFormat.dyaBefore = 0;
				paraFormat.dyaAfter = 0;
				paraFormat.dxTab = new List<int>();
				paraFormat.tabDesc = new List<byte>();
				// 360 twips is a quarter inch. Each added tab stop needs a matching entry in
				// tabDesc, so the two lists stay the same length.
				paraFormat.dxTab.Add(360);
				paraFormat.tabDesc.Add(0);

				//process the childnodes of the documentelement
				//root node is not processed
				foreach (XmlNode node in _xmlDocument.DocumentElement.ChildNodes)
					ParseHtmlNode(node, charFormat, paraFormat, false, false, false);
			}
			catch (XmlException e)
			{
				_errors.Add("Error in ParseHtml(): " + e.StackTrace);
			}
		}

		/// <summary>
		/// Note: To keep track of the underline style
		/// Implements the internal logic to convert HTML to Rtf format
		/// </summary>
		private void ParseHtmlNode(XmlNode node, CharacterProperties charFormat, ParagraphProperties paraFormat, bool isChpDirty, bool isParDirty, bool wasUnderlined)
		{
			// Works in two phases around the recursion. The switch applies a tag's formatting or
			// emits its markers, the children are parsed with the same charFormat and paraFormat
			// objects, and the closing if-chain undoes what the tag set. isChpDirty and isParDirty
			// are passed by value and tell the descendants whether they must sync formatting
			// before inserting text. wasUnderlined carries underline from ancestors, so a closing
			// tag clears only the underline it introduced itself.
			Image img = null;
			if (node == null)
				return;

			PictureInfo.PictureType imageStorageType;
			// Names are lower-cased and trimmed, so tag matching here does not depend on case.
			// Text and comment nodes arrive as "#text" and "#comment".
			string nodeName = node.Name.ToLower(CultureInfo.InvariantCulture).Trim();
			// Set by body, font and p, which push the current text colour. After the children the
			// colour is popped back into charFormat.
			var isPushRequired = false;
			var isUnderlined = false;
			switch (nodeName)
			{
				case "table":
					{
						// The first table raises the counter from -1 to 0. If a cell is already
						// open, or the counter reaches 1 or more, the table is nested. Its
						// position is saved on _cellStack and the row and cell counters are reset.
						// The nested table's own attributes are skipped, and its rows and cells
						// are not emitted as table structure.
						_tableCounter++;
						if (_cell != null || _tableCounter >= 1)
						{
							TableCellPosition pushDataForCell = new TableCellPosition();
							pushDataForCell.RowI = _rowCounter;
							pushDataForCell.ColI = _cellCounter;
							pushDataForCell.TableI = _tableCounter;
							_cellStack.Push(pushDataForCell);
							_rowCounter = -1;
							_cellCounter = -1;
							break;
						}
						// The outermost table ends the current paragraph and snapshots the
						// character format. The closing branch restores that snapshot when the
						// counter is back at 0 or below.
						EndParagraph();
						PushCharFormatState(charFormat);
						_table = new ReportTable(true);
						foreach (XmlAttribute att in node.Attributes)
						{
							string attributeName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
							switch (attributeName)
							{
								case "align":
									string attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
									_table.jc = (byte)GetParaAlignment(attVal);
									break;
								case "width":
									// The width is stored in inches, calculated as twips divided
									// by 1440. For example, width="300" is a bare number treated
									// as pixels: 300 × 15 = 4500 twips, or 3.125. A value of "50%"
									// gives half of _width.
									float inches = ConvertHtmlUnitsToTwips(att.Value) / TWIPS_PER_INCH;
									_table.Attributes.Width.Value = inches;
									_table.Attributes.Width.Type = UnitType.Points;
									_table.RealWidth.Value = inches;
									_table.RealWidth.Type = UnitType.Points;
									break;
								case "style":
									// With tagName "table" and no open cell, SetStyleAttributes
									// writes width, height, borders, padding and spacing onto
									// _table.
									SetStyleAttributes(att, BASE_FONT_SIZE, paraFormat, charFormat, null, out isChpDirty, out isParDirty, out isUnderlined, "table");
									break;
								case "cellspacing":
                                    // The flag is only read while a style attribute is processed.
                                    // It therefore changes the style's spacing only when
                                    // cellspacing comes before style in attribute order.
                                    _hasSpacingChanged = true;
									float borderSpacing = ConvertHtmlUnitsToTwips(att.Value, BASE_FONT_SIZE) / TWIPS_PER_INCH;
									_table.Attributes.CellSpacing.Value = borderSpacing;
									break;
								case "cellpadding":
									_table.m_bUpdateCellPadding = true;
									_hasPaddingChanged = true;
									// The padding is doubled. For example, cellpadding="4" gives 4
									// × 15 = 60 twips, doubled to 120, which is about 0.083
									// inches.
									_table.Attributes.CellPadding.Value = 2 * ConvertHtmlUnitsToTwips(att.Value, BASE_FONT_SIZE) / TWIPS_PER_INCH;
									break;
								case "border":
									_table.updateBorderForCells = true;
									// SetTableBorder sets every side's width and line style
									// together with fixed system colours.
									SetTableBorder(att.Value.ToLower(CultureInfo.InvariantCulture), false);
									break;
								case "height":
									// A percentage height becomes 0 and is typed as Pixels. Any
									// other height is converted to inches and typed as Points.
									float dim = ConvertHtmlUnitsToTwips(att.Value);
									if (att.Value == null || !att.Value.TrimEnd().EndsWith("%"))
										dim /= TWIPS_PER_INCH;
									else
										dim = 0;
									_table.Attributes.Height.Value = dim;
									if (dim == 0)
										_table.Attributes.Height.Type = UnitType.Pixels;
									else
										_table.Attributes.Height.Type = UnitType.Points;
									break;
							}
						}
						// Both flags are cleared so the next table's style is not affected by this
						// table's attributes.
						_hasPaddingChanged = false;
                        _hasSpacingChanged = false;
						// The table is registered with the target before any of its rows or cells
						// are inserted.
						_iRichText.ExternalTableStart(_table);
						if (_tableStack != null)
							_tableStack.Push(_table);
						break;
					}

				case "#comment":
					break;

				case "basefont":
					break;

				case "tt":
					break;

				case "title":
					// While this flag is set, #text nodes are skipped, so the title text never
					// reaches the output. It is cleared in the closing branch.
					_isTitleTag = true;
					break;

				case "sup":
					// 1 marks superscript and 2 subscript. The closing branch sets the value back
					// to 0.
					charFormat.supersubscript = 1;
					isChpDirty = true;
					break;

				case "sub":
					charFormat.supersubscript = 2;
					isChpDirty = true;
					break;

				case "small":
					// Sets size level 2, which is 20 half-points. The closing branch sets the base
					// size of 24 rather than the size that was in effect before.
					charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(DEFAULT_PRE_TAG_FONTSIZE);
					isChpDirty = true;
					break;

				case "span":
					// The snapshot is restored at </span>. isChpDirty is forced on even when the
					// style changed nothing, so the following text syncs the format.
					PushCharFormatState(charFormat);
					var attributeSpan = node.Attributes["style"];	
					if (attributeSpan != null)
					{
						SetStyleAttributes(attributeSpan, BASE_FONT_SIZE, paraFormat, charFormat, null, out isChpDirty, out isParDirty, out isUnderlined, "span");
						isChpDirty = true;
					}
					break;

				case "big":
					// Steps up one size on the 1 to 7 scale. For example, 24 half-points becomes
					// 27. The snapshot taken just before is restored at </big>.
					PushCharFormatState(charFormat);
					charFormat.fontSizeH = (short)GetNextFontSizeforHTags(charFormat.fontSizeH);
					isChpDirty = true;
					break;

				case "meta":
					break;

				case "head":
					break;

				case "body":
					// The colour pushed here is popped after the children. The text attribute is
					// merged into the colour table, and leftmargin is converted to twips and
					// passed to SetLeftMargin.
					isPushRequired = true;
					_colorIndexStack.Push(charFormat.textColor);
					PictureInfo backgroundPicture = new PictureInfo();
					foreach (XmlAttribute att in node.Attributes)
					{
						string attributeName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
						switch (attributeName)
						{
							case "bgcolor":
								Color resultingColor = GetColorValues(att.Value);
								break;

							case "background":
								img = GetImageInfoFromImgTag(att, out imageStorageType);
								backgroundPicture.pictType = imageStorageType;
								break;

							case "text":
								int textColorIndex;
								Color resultingColor2 = GetColorValues(att.Value);
								if (resultingColor2 != Color.Empty)
								{
									_iRichText.ExternalMergeColor(resultingColor2, out textColorIndex);
									charFormat.textColor = (short)textColorIndex;
								}
								isChpDirty = true;
								break;

							case "topmargin":
								int topMargin = (int)ConvertHtmlUnitsToTwips(att.Value);
								break;

							case "leftmargin":
								int leftMargin = (int)ConvertHtmlUnitsToTwips(att.Value);
								_iRichText.SetLeftMargin(leftMargin);
								break;
						}
					}
					break;

				case "br":
					// The carriage return is inserted right away. The closing branch then ends the
					// paragraph without spacing after it, and the child loop throws if the br
					// element has any children.
					isParDirty = true;
					((RichTextDocument)_iRichText).ExternalInsertChar('\x0d');
					break;

				case "tr":
					// Rows of nested tables are skipped. For the outermost table a new row is
					// started and its align value is stored so each following cell inherits it.
					if (_cellStack.Count > 0 || _tableCounter >= 1)
						break;
					_row = new SplitTableRow();
					_rowCounter++;
					foreach (XmlAttribute att in node.Attributes)
					{
						string attributeName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
						switch (attributeName)
						{
							// jc codes follow GetParaAlignment: 0 for left, 1 for center and 2 for
							// right. Other values leave the previous row alignment unchanged.
							case "align":
								string attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
								if (attVal == "left")
								{
									_trAlign = CellAlignmentTypes.Left;
									_trjc = 0;
								}
								else if (attVal == "right")
								{
									_trAlign = CellAlignmentTypes.Right;
									_trjc = 2;
								}
								else if (attVal == "center")
								{
									_trAlign = CellAlignmentTypes.Center;
									_trjc = 1;
								}
								break;

							case "valign":
								break;
						}
					}
					_iRichText.ExternalInsertTableRow(_row);
					break;

				case "a":
					{
						foreach (XmlAttribute att in node.Attributes)
						{
							string attributeName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
							// The hyperlink index applies to all text inside the anchor. The
							// closing branch resets it to -1.
							if (attributeName == "href")
							{
								string hrefPath = att.Value.Trim();
								charFormat.hrefIndex = _iRichText.AddHyperlink(hrefPath);
							}
						}
					}
					break;

				case "font":
					// Saves the colour and a format snapshot, which are both restored when the
					// font tag closes. The entry object is also passed to SetStyleAttributes, so a
					// font-family in the style reuses it.
					FontInfo2 entry = new FontInfo2();
					_colorIndexStack.Push(charFormat.textColor);
					isPushRequired = true;
					PushCharFormatState(charFormat);
					foreach (XmlAttribute att in node.Attributes)
					{
						string attributeName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
						switch (attributeName)
						{
							// Face names are looked up in _fontNameToIndexMap first. A new name is
							// merged into the target's font table and cached.
							case "face":
								entry.m_faceName = att.Value;
								if (_fontNameToIndexMap.Contains(entry.m_faceName))
								{
									int mappedFontIndex = (int)_fontNameToIndexMap[entry.m_faceName];
									charFormat.iFontIndex = (short)mappedFontIndex;
									isChpDirty = true;
								}
								else
								{
									int fontIndex = 0;
									_iRichText.ExternalMergeFont(entry, out fontIndex);
									_fontNameToIndexMap[entry.m_faceName] = fontIndex;
									charFormat.iFontIndex = (short)fontIndex;
									isChpDirty = true;
								}
								break;

							case "size":
								// Interprets size on the HTML 1 to 7 scale, including +n and -n
								// relative to the base size.
								charFormat.fontSizeH = (short)ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(att.Value, BASE_FONT_SIZE, charFormat);
								break;

							case "color":
								HandleMiscellaneous(CssEnum.Color, att.Value, ref charFormat, ref isChpDirty, ref paraFormat, ref isParDirty);
								break;

							case "style":
								// The out flags are reset inside SetStyleAttributes, so isChpDirty
								// is set again after the loop. Pushing onto
								// _textIndentListInFontTag after the style makes text-indent
								// ignored in descendant styles until </font>.
								SetStyleAttributes(att, BASE_FONT_SIZE, paraFormat, charFormat, entry, out isChpDirty, out isParDirty, out isUnderlined, "font");
								_textIndentListInFontTag.Add(paraFormat.dxaLeft);
								isParDirty = true;
								break;
						}
					}
					isChpDirty = true;
					break;

				case "i":
					// The closing branch clears italic without checking, so a nested i or em turns
					// italic off for the rest of an outer italic run.
					charFormat.bItalic = true;
					isChpDirty = true;
					break;

				case "b":
					// The flag is also added to _boldTagForHTagsList so that text after an inner
					// closing tag can get bold back.
					charFormat.bBold = true;
					isChpDirty = true;
					_boldTagForHTagsList.Add(charFormat.bBold);
					break;

				case "em":
					charFormat.bItalic = true;
					isChpDirty = true;
					break;

				case "u":
					// isUnderlined only lives for this call. The closing branch clears underline
					// only if no ancestor had underlined, which is what wasUnderlined reports.
					charFormat.underlineStyle = 1;
					isChpDirty = true;
					isUnderlined = true;
					break;

				case "strong":
					charFormat.bBold = true;
					isChpDirty = true;
					_boldTagForHTagsList.Add(charFormat.bBold);
					break;

				case "strike":
					charFormat.bStrike = true;
					isChpDirty = true;
					break;

				case "h1":
					// Syncs the pending formats and ends the paragraph so the heading starts its
					// own. Sizes are 6 for h1 (48 half-points) down to 1 for h6 and h7, h4 uses
					// the base size, and every heading is bold.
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
					charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE);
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

				case "img":
					PictureInfo imageInfo = new PictureInfo();
					// -1 marks a dimension that was not given, and it is replaced by the image's
					// own size after the attribute loop.
					imageInfo.goalHeight = -1;
					imageInfo.goalWidth = -1;
					foreach (XmlAttribute att in node.Attributes)
					{
						string attributeName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
						switch (attributeName)
						{
							case "src":
								img = GetImageInfoFromImgTag(att, out imageStorageType);
								imageInfo.pictType = imageStorageType;
								break;

							case "align":
								string attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
								paraFormat.jc = (byte)GetParaAlignment(attVal);
								isParDirty = true;
								break;

							case "height":
								attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
								// Only px or bare numbers convert. Other units log an error and
								// give DEFAULT_IMAGE_LENGTH.
								imageInfo.goalHeight = ConvertImgUnitsToTwips(attVal, BASE_FONT_SIZE);
								break;

							case "width":
								attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
								imageInfo.goalWidth = ConvertImgUnitsToTwips(attVal, BASE_FONT_SIZE);
								break;

							case "hspace":
							case "vspace":
								attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
								ConvertImgUnitsToTwips(attVal, BASE_FONT_SIZE);
								break;
						}
					}

					// If the image could not be loaded, only an error is logged and nothing is
					// inserted. The children are still walked.
					if (img == null)
					{
						_errors.Add("img == null");
						break;
					}
					// The intrinsic size is taken in pixels at 15 twips each. For example, a 100 ×
					// 50 image becomes 1500 × 750 twips.
					if (imageInfo.goalWidth == -1)
						imageInfo.goalWidth = img.Width * 15;
					if (imageInfo.goalHeight == -1)
						imageInfo.goalHeight = img.Height * 15;
					// fSpec stays 1 while the picture is inserted. The closing branch clears it
					// and sets a non-left alignment back to left.
					charFormat.fSpec = 1;
					_iRichText.SyncCharFormat(charFormat);
					_iRichText.SyncParaFormat(paraFormat);
					_iRichText.InsertPicture(img, imageInfo);
					break;

				case "p":
					// The snapshot is skipped inside pre, and the closing branch skips the
					// matching pop. Both sides check _isPreTag, so the stack stays balanced.
					isPushRequired = true;
					_colorIndexStack.Push(charFormat.textColor);
					if (!_isPreTag)
						PushCharFormatState(charFormat);
					// Starts with the default 114 twips before and after. Explicit margins from
					// the style below can override it.
					ResetParaformatAfterBefore(ref paraFormat, -1);
					// Decides whether to end the current paragraph before this p. The first p in a
					// run of p siblings ends the paragraph when it follows other content. A p that
					// follows non-p content that is not a ul or ol does the same. A p with no
					// previous sibling ends it only outside a list item and before any table
					// exists.
					if (node.NextSibling != null && node.NextSibling.Name == "p")
					{
						if (node.PreviousSibling != null && node.PreviousSibling.Name != "p")
						{
							_iRichText.SyncParaFormat(paraFormat);
							_iRichText.SyncCharFormat(charFormat);
							EndParagraph();
							if (_isLiTag)
								paraFormat.dxaFirst = 0;
						}
					}
					else if ((node.PreviousSibling == null) == false)
					{
						if (node.PreviousSibling.Name != "p" && HasSiblingListTag(node, false) == false)
						{
							_iRichText.SyncParaFormat(paraFormat);
							_iRichText.SyncCharFormat(charFormat);
							EndParagraph();
							if (_isLiTag)
								paraFormat.dxaFirst = 0;
						}
					}
					else if (_isLiTag == false && _table == null)
					{
						// This branch is reached only when p is the first child and its next
						// sibling is not a p.
						_iRichText.SyncParaFormat(paraFormat);
						_iRichText.SyncCharFormat(charFormat);
						EndParagraph();
					}

					foreach (XmlAttribute att in node.Attributes)
					{
						string attributeName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
						switch (attributeName)
						{
							case "align":
								string attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
								paraFormat.jc = (byte)GetParaAlignment(attVal);
								break;

							case "style":
								SetStyleAttributes(att, BASE_FONT_SIZE, paraFormat, charFormat, null, out isChpDirty, out isParDirty, out isUnderlined, "p");
								isChpDirty = true;
								break;
						}
					}


					// Default spacing applies only when a style has not recorded an explicit top
					// or bottom margin, or a line-height, in the trackers.
					if (_marginTopTracker.Count < 1)
						paraFormat.dyaBefore = PARAGRAPH_SPACING;

					if (_marginBottomTracker.Count < 1)
						paraFormat.dyaAfter = PARAGRAPH_SPACING;

					// Inside pre, paragraphs get no spacing regardless of margins.
					if (_isPreTag)
					{
						paraFormat.dyaBefore = 0;
						paraFormat.dyaAfter = 0;
					}
					isParDirty = true;
					isChpDirty = true;
					break;

				case "center":
					// Centers the content and ends the paragraph so it starts on a fresh line. The
					// closing branch ends the paragraph again and sets jc back to 0 rather than
					// the previous alignment.
					paraFormat.dyaBefore = 0;
					paraFormat.dyaAfter = 0;
					EndParagraph();
					paraFormat.jc = 1;

					isParDirty = true;
					isChpDirty = true;
					break;

				case "li":
					{
						// Marks that list-item content is active. The #text branch then skips its
						// extra list indent, and a p inside the item takes the list path at its
						// closing.
						_isLiTag = true;
						ResetParaformatAfterBefore(ref paraFormat, 0);
						EndParagraph();
						// Sets the left indent to the combined list level × 720 + 359 twips, with
						// a first-line indent of -359. At level 1 that gives 1079 and -359, so the
						// marker starts at 720.
						ApplyListParaBounds(paraFormat);
						int currFontIndex = charFormat.iFontIndex;
						var bulletType = -1;
						int startTagNumber = -1;
						foreach (XmlAttribute att in node.Attributes)
						{
							string attributeName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
							switch (attributeName)
							{
								case "type":
									// disc, circle and square map to 0, 1 and 2. Other values,
									// including values that differ only in case, give -1.
									bulletType = GetBulletTypeForLITag(att.Value);
									break;

								case "value":
									startTagNumber = ValidateOLStartTypeAttribute(att.Value);
									break;
							}
						}

						// The value is stored one lower than given. The ol branch reads the stack
						// top and adds one, except for the first item of a list, which uses the
						// top as it is.
						if (-1 != startTagNumber)
							_olStack.Push(startTagNumber - 1);

						// Without a type attribute, the bullet follows ul depth. Level 1 gives 0,
						// level 2 gives 1, level 3 gives 2, and deeper levels take
						// GetCurrentFontIndex's default branch.
						if (bulletType == -1)
							bulletType = _ulLevel - 1;

						if (node.ParentNode != null)
						{
							// The bullet character is inserted in its bullet font, followed by a
							// tab. The item's own font index is restored after the marker.
							if (node.ParentNode.Name == "ul")
							{
								var currChar = '\0';
								int index = GetCurrentFontIndex(bulletType, out currChar);
								charFormat.iFontIndex = (short)index;
								_iRichText.SyncCharFormat(charFormat);

								((RichTextDocument)_iRichText).ExternalInsertChar(currChar);
								((RichTextDocument)_iRichText).ExternalInsertChar('\t');
							}
							else if (node.ParentNode.Name == "ol")
							{
								// The first item after <ol> uses the stack top as it is, and later
								// items push top + 1. For type '1' the top is 49, the character
								// code for '1'. Item 1 shows '1' and item 2 (50) shows '2'. Item
								// 10 (58) is not a digit, so 58 - 49 + 1 gives "10".
								int counter = 0;
								if (_olNumericCounter == 0)
								{
									if (_olStack.Count > 0)
										counter = (int)_olStack.Peek();
								}
								else
								{
									if (_olStack.Count > 0)
									{
										counter = (int)_olStack.Peek();
										counter++;
										_olStack.Push(counter);
									}
								}

								// Falls back to decimal numbering when no ol level entry exists,
								// for example for a li directly under an ol that this method did
								// not open.
								int currentChar = '1';
								if (_bulletMapPerLevel.Count > 0 && _bulletMapPerLevel.ContainsKey(_olLevel))
									currentChar = (int)_bulletMapPerLevel[_olLevel];

								if (isChpDirty)
								{
									_iRichText.SyncCharFormat(charFormat);
									isChpDirty = false;
								}
								// Roman numbering works from the counter relative to the type
								// character. For type 'i' (105), a counter of 108 becomes 4, which
								// is written as "iv".
								if (currentChar == 'I' || currentChar == 'i')
								{
									string inputString = GetInputStringForRomanNumbering(counter, currentChar);
									((RichTextDocument)_iRichText).ExternalInsertString(inputString);
								}
								else if (currentChar == '1')
								{
									// A plain numeric start such as start="3" gives counter 3,
									// which is not a digit character. Since 3 - 49 is 0 or less,
									// the number is written as "3".
									var input = (char)counter;
									if (char.IsDigit(input))
									{
										((RichTextDocument)_iRichText).ExternalInsertChar(input);
									}
									else
									{
										string strCounter = null;
										if (counter - currentChar <= 0)
											strCounter = Convert.ToString(counter);
										else
										{
											int numConversion = counter - currentChar + 1;
											strCounter = Convert.ToString(numConversion);
										}
										((RichTextDocument)_iRichText).ExternalInsertString(strCounter);
									}
								}
								else
								{
									// A counter inside the letter range is inserted as that
									// letter. For type 'a', 97 is 'a'. Past 'z', 123 is written as
									// "aa" by GetCurrentBulletFromChar.
									var convToChar = (char)counter;
									if (char.IsLetter(convToChar))
									{
										((RichTextDocument)_iRichText).ExternalInsertChar(convToChar);
									}
									else
									{
										string strCounter = GetCurrentBulletFromChar(counter, currentChar);
										((RichTextDocument)_iRichText).ExternalInsertString(strCounter);
									}
								}
								((RichTextDocument)_iRichText).ExternalInsertString(DOT);
								((RichTextDocument)_iRichText).ExternalInsertChar('\t');
								// This count is how many stack entries </ol>, or a nested <ol>,
								// will pop.
								_olNumericCounter++;
							}
							else
							{
								// A li whose parent is neither ul nor ol still gets a bullet,
								// chosen the same way as for ul.
								char currChar;
								int index = GetCurrentFontIndex(bulletType, out currChar);
								charFormat.iFontIndex = (short)index;
								_iRichText.SyncCharFormat(charFormat);

								((RichTextDocument)_iRichText).ExternalInsertChar(currChar);
								((RichTextDocument)_iRichText).ExternalInsertChar('\t');
							}
						}
						// The font index was switched to the bullet font only for the marker, so
						// the item text goes back to the font it had.
						charFormat.iFontIndex = (short)currFontIndex;
						isParDirty = true;
						isChpDirty = true;
						break;
					}

				case "ul":
					ResetParaformatAfterBefore(ref paraFormat, 0);
					// The tab stop moves to 1080 twips for the first list, then adds 720 for each
					// deeper list: 1800, 2520 and so on. A stop is added to paraFormat only if it
					// is not there already, and it stays in place after the list closes.
					_ulLevel++;
					_tabStopCounter = SetTabstopForListItems(DEFAULT_TAB_STOP, _tabStopCounter);
					if (!paraFormat.dxTab.Contains(_tabStopCounter))
					{
						paraFormat.dxTab.Add(_tabStopCounter);
						paraFormat.tabDesc.Add(0);
					}
					ApplyListParaBounds(paraFormat);
					isChpDirty = true;
					isParDirty = true;
					break;

				case "ol":
					ResetParaformatAfterBefore(ref paraFormat, 0);
					// Records the validated type for this level and then prepares the counter
					// stack. When items of an outer list have been pushed, those entries are
					// collapsed into one entry holding the latest number, and the start value or
					// type code is pushed above it. On an empty stack, with the counter at its
					// initial 1, a 0 is pushed first.
					_olLevel++;
					var olTagType = '1';
					var startAttribValue = -1;
					foreach (XmlAttribute att in node.Attributes)
					{
						string attributeName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
						switch (attributeName)
						{
							case "type":
								olTagType = ValidateOLTagTypeAttribute(att.Value);
								break;

							case "start":
								startAttribValue = ValidateOLStartTypeAttribute(att.Value);
								break;
						}
					}

					if (_bulletMapPerLevel.ContainsKey(_olLevel) == false)
						_bulletMapPerLevel.Add(_olLevel, (int)olTagType);
					else
						_bulletMapPerLevel[_olLevel] = (int)olTagType;

					if (_olNumericCounter > 0)
					{
						var counterContent = 0;
						if (_olStack.Count > 0)
							counterContent = (int)_olStack.Peek();
						for (int index = 0; index < _olNumericCounter; index++)
						{
							if (_olStack.Count > 0)
								_olStack.Pop();
						}
						_olStack.Push(counterContent);
					}

					if (startAttribValue != -1)
						_olStack.Push(startAttribValue);
					else
						_olStack.Push((int)olTagType);

					// Zero marks that no item has been emitted yet, so the first li shows the
					// start value without adding one.
					_olNumericCounter = 0;
					_tabStopCounter = SetTabstopForListItems(DEFAULT_TAB_STOP, _tabStopCounter);
					if (!paraFormat.dxTab.Contains(_tabStopCounter))
					{
						paraFormat.dxTab.Add(_tabStopCounter);
						paraFormat.tabDesc.Add(0);
					}
					ApplyListParaBounds(paraFormat);
					isChpDirty = true;
					isParDirty = true;
					break;

				case "td":
				case "th":
					// Cells of nested tables are skipped entirely, including their attributes.
					// Their closing branch also skips the pop, because no snapshot was taken here.
					if (_cellStack.Count > 0 || _tableCounter >= 1)
						break;

					_cellCounter++;
					_cell = new ReportTableCell(true);
					// The cell inherits the row's alignment before its own align attribute, and
					// th, can replace it.
					_cell.Attributes.Align = _trAlign;
					_cell.TableCellInfo.jc = _trjc;
					PushCharFormatState(charFormat);
					foreach (XmlAttribute att in node.Attributes)
					{
						string attributeName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
						switch (attributeName)
						{
							case "align":
								string attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
								if (attVal == "left")
								{
									_cell.Attributes.Align = CellAlignmentTypes.Left;
									_cell.TableCellInfo.jc = 0;
								}
								else if (attVal == "right")
								{
									_cell.Attributes.Align = CellAlignmentTypes.Right;
									_cell.TableCellInfo.jc = 2;
								}
								else if (attVal == "center")
								{
									_cell.Attributes.Align = CellAlignmentTypes.Center;
									_cell.TableCellInfo.jc = 1;
								}
								break;

							case "style":
								// With tagName "td", the style's width, borders and padding go
								// onto _cell. Padding is always written, so a style without
								// padding sets the default small value.
								SetStyleAttributes(att, BASE_FONT_SIZE, paraFormat, charFormat, null, out isChpDirty, out isParDirty, out isUnderlined, "td");
								break;

							case "width":
								// The width is stored in inches. The int.Parse attempt after it
								// only writes a debug message for values that are not plain
								// integers, and the stored width does not depend on it.
								attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
								_cell.Attributes.Width.Type = UnitType.Points;
								_cell.Attributes.Width.Value = ConvertHtmlUnitsToTwips(attVal) / TWIPS_PER_INCH;
								try
								{
									int.Parse(attVal, CultureInfo.InvariantCulture);
								}
								catch (Exception ex)
								{
									Debug.WriteLine(ex);
								}
								break;

							case "valign":
								attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
								// Vertical alignment reuses CellAlignmentTypes: top becomes Left,
								// bottom becomes Right, and middle or center becomes Center.
								if (attVal == "top")
								{
									_cell.Attributes.VAlign = CellAlignmentTypes.Left;
								}
								else if (attVal == "bottom")
								{
									_cell.Attributes.VAlign = CellAlignmentTypes.Right;
								}
								else if (attVal == "middle" || attVal == "center")
								{
									_cell.Attributes.VAlign = CellAlignmentTypes.Center;
								}
								break;

							case "border":
								break;

							case "rowspan":
								// A span of 0, or one that cannot be parsed or overflows, becomes
								// 1.
								try
								{
									_cell.Attributes.RowSpan = Convert.ToInt32(att.Value.ToLower(CultureInfo.InvariantCulture).Trim(), CultureInfo.InvariantCulture);
									if (_cell.Attributes.RowSpan == 0)
										_cell.Attributes.RowSpan = 1;
								}
								catch (ArgumentNullException ex)
								{
									_cell.Attributes.RowSpan = 1;
									Debug.WriteLine(ex);
								}
								catch (FormatException ex)
								{
									_cell.Attributes.RowSpan = 1;
									Debug.WriteLine(ex);
								}
								catch (OverflowException ex)
								{
									_cell.Attributes.RowSpan = 1;
									Debug.WriteLine(ex);
								}
								break;

							case "colspan":
								try
								{
									_cell.Attributes.ColSpan = Convert.ToInt32(att.Value.ToLower(CultureInfo.InvariantCulture).Trim(), CultureInfo.InvariantCulture);
									if (_cell.Attributes.ColSpan == 0)
										_cell.Attributes.ColSpan = 1;
								}
								catch (ArgumentNullException ex)
								{
									_cell.Attributes.ColSpan = 1;
									Debug.WriteLine(ex);
								}
								catch (FormatException ex)
								{
									_cell.Attributes.ColSpan = 1;
									Debug.WriteLine(ex);
								}
								catch (OverflowException ex)
								{
									_cell.Attributes.ColSpan = 1;
									Debug.WriteLine(ex);
								}
								break;
						}
					}

					//Note: keeps HTML & Rich behaviour consistent
					if (nodeName == "th")
					{
						// Header cells are always centered, whatever their align attribute says.
						_cell.Attributes.Align = CellAlignmentTypes.Center;
						_cell.TableCellInfo.jc = 1;
					}

					_iRichText.ExternalInsertTableCell(_cell);
					break;

				case "pre":
					// While _isPreTag is set, whitespace is kept, p uses zero spacing and skips
					// its snapshot, and text goes through the line-splitting path. The monospace
					// font is merged at size level 2, which is 20 half-points.
					_isPreTag = true;
					_iRichText.SyncCharFormat(charFormat);
					EndParagraph();
					PushCharFormatState(charFormat);
					FontInfo2 entry3 = new FontInfo2();
					entry3.m_faceName = DEFAULT_PRE_TAG_FONT;

					int trash = 0;
					_iRichText.ExternalMergeFont(entry3, out trash);
					charFormat.iFontIndex = (short)trash;
					charFormat.fontSizeH = (short)ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(DEFAULT_PRE_TAG_FONTSIZE.ToString(CultureInfo.InvariantCulture), DEFAULT_PRE_TAG_FONTSIZE, charFormat);

					isChpDirty = true;
					isParDirty = true;
					break;

				case "#text":
					// Text inside title is dropped. Its closing branch still runs, but the list
					// checks there are guarded by the same flag.
					if (_isTitleTag)
						break;

					string str = node.InnerText.ToString();
					str.ToCharArray();
					// Reapplies the innermost bold flag, so bold comes back after a nested b or
					// strong has closed.
					if (_boldTagForHTagsList.Count >= 1)
					{
						charFormat.bBold = (bool)_boldTagForHTagsList[_boldTagForHTagsList.Count - 1];
						isChpDirty = true;
					}
					// Text directly inside ul or ol but outside a li gets an extra 360-twip indent
					// and its own paragraph. The #text closing branch subtracts the indent again.
					if (_ulLevel + _olLevel > 0 && !_isLiTag)
					{
						int indent = (int)ConvertHtmlUnitsToTwips(".25in");
						paraFormat.dxaLeft = paraFormat.dxaLeft + indent;
						EndParagraph();
					}
					// Both formats are synced when neither flag is set, and only the dirty ones
					// otherwise. The cleared flags only affect this call, because they are passed
					// by value.
					if (!isChpDirty && !isParDirty)
					{
						_iRichText.SyncCharFormat(charFormat);
						_iRichText.SyncParaFormat(paraFormat);
					}
					else
					{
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
					}

					if (!_isPreTag)
					{
						// Whitespace is collapsed and any leading space at the start of a
						// paragraph is trimmed. A run that becomes empty inserts nothing.
						str = ProcessInputText(str);
						str = ConvertWhiteSpaces(str);
						if (str.Length == 0)
							break;
						((RichTextDocument)_iRichText).ExternalInsertString(str);
					}
					else
					{
						// In pre, a leading CRLF is dropped and the text is split on carriage
						// returns. Each piece is inserted with zero paragraph spacing, and empty
						// pieces are inserted as well.
						var strTmp = char.ToString('\x0d') + char.ToString('\x0a');
						str = ConvertWhiteSpaces(str);
						if (str.StartsWith(strTmp))
							str = str.Remove(0, 2);

						string[] tokens = str.Split('\x0d');

						for (int index = 0; index < tokens.Length; index++)
						{
							strTmp = tokens[index];
							if (strTmp == null)
								continue;

							if (index == 0)
							{
								if (strTmp.Length != 0)
								{
									((RichTextDocument)_iRichText).ExternalInsertString(strTmp);
									_iRichText.SyncParaFormat(paraFormat);
								}
							}
							else if (strTmp.Length != 0)
							{
								paraFormat.dyaAfter = 0;
								paraFormat.dyaBefore = 0;
								_iRichText.SyncParaFormat(paraFormat);
								((RichTextDocument)_iRichText).ExternalInsertString(strTmp);
							}
							else
							{
								paraFormat.dyaAfter = 0;
								paraFormat.dyaBefore = 0;
								((RichTextDocument)_iRichText).ExternalInsertString(strTmp);
								_iRichText.SyncParaFormat(paraFormat);
							}

						}
					}
					break;
			}

			// Children always receive the same format objects. Underline from this node is passed
			// down through wasUnderlined | isUnderlined.
			foreach (XmlNode child in node.ChildNodes)
			{
				// The check runs only when a br has children, and the HtmlParseException it throws
				// is not caught by ParseHtml.
				if ((nodeName.ToLower(CultureInfo.InvariantCulture).Trim() == "br") && (node.ChildNodes.Count >= 1))
				{
					_errors.Add("<br> tag should not enclose any text. ");
					throw new HtmlParseException("<br> tag should not enclose any text");
				}
				ParseHtmlNode(child, charFormat, paraFormat, isChpDirty, isParDirty, wasUnderlined | isUnderlined);
			}

			// Restores the text colour pushed by body, font or p, so colour changes inside the tag
			// do not leak out.
			if (isPushRequired)
				charFormat.textColor = _colorIndexStack.Pop();

			#region Handling post tag closure before returning out of this method
			// The closing phase runs after all children and undoes the effects of the opening
			// switch for the same tag name.
			if (nodeName == "title")
			{
				_isTitleTag = false;
			}
			else if (nodeName == "b")
			{
				// Removes this tag's flag. The entry below becomes current only if more than one
				// entry remains, otherwise bold is turned off. The next #text node reapplies the
				// top entry in any case.
				var boldFlag = false;
				if (_boldTagForHTagsList.Count >= 1)
				{
					_boldTagForHTagsList.RemoveAt(_boldTagForHTagsList.Count - 1);
					if (_boldTagForHTagsList.Count > 1)
						boldFlag = (bool)_boldTagForHTagsList[_boldTagForHTagsList.Count - 1];
					else
						boldFlag = false;
				}
				else
					boldFlag = false;
				charFormat.bBold = boldFlag;
			}
			else if (nodeName == "i")
			{
				charFormat.bItalic = false;
			}
			else if (nodeName == "center")
			{
				// Ends the centered paragraph and sets alignment to left, syncing it so the
				// following text is not centered.
				EndParagraph();
				paraFormat.jc = 0;
				_iRichText.SyncParaFormat(paraFormat);
			}
			else if (nodeName == "p")
			{
				// Clears underline only if this p introduced it, syncs, and restores the snapshot
				// taken on entry unless inside pre.
				if (!wasUnderlined & isUnderlined)
					charFormat.underlineStyle = 0;
				_iRichText.SyncCharFormat(charFormat);
				if (!_isPreTag)
					PopCharFormatState(charFormat);
				// Inside a list item, the paragraph ends only when the next sibling is not a
				// nested ul or ol, which keeps a nested list attached to its item.
				if (_isLiTag)
				{
					if (node.NextSibling != null)
					{
						if (!HasSiblingListTag(node, true))
						{
							EndParagraph();
							paraFormat.dxaFirst = 0;
						}
					}
				}
				else
				{
					// Drops this paragraph's text-indent and falls back to the previous one, or 0.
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
					// Each closing p consumes one margin record. Spacing is 0 after an explicit
					// margin and the default otherwise, then pre and the no-table case both force
					// it to 0.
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
					// Line spacing and side indents return to defaults, so a paragraph's style
					// does not carry over to the next one.
					paraFormat.lineSpacing.SetAtLeast(0);
					paraFormat.dxaLeft = 0;
					paraFormat.dxaRight = 0;

					if (_isPreTag)
					{
						paraFormat.dyaAfter = 0;
						paraFormat.dyaBefore = 0;
					}

					// _table is only null until the first table starts, because Initialize and
					// Dispose are the only places that clear it.
					if (_table == null)
					{
						paraFormat.dyaAfter = 0;
						paraFormat.dyaBefore = 0;
					}
					_iRichText.SyncParaFormat(paraFormat);
				}
			}
			else if (nodeName == "br")
			{
				// The paragraph the br closes gets no space after it. The new paragraph gets no
				// space before it, and the saved after-spacing is restored for later paragraphs.
				int dyaAfter = paraFormat.dyaAfter;
				paraFormat.dyaAfter = 0;
				_iRichText.SyncParaFormat(paraFormat);
				EndParagraph();
				paraFormat.dyaBefore = 0;
				paraFormat.dyaAfter = dyaAfter;
			}
			else if (nodeName == "u")
			{
				// hr has no opening case, so its closing branch only clears underline.
				if (!wasUnderlined & isUnderlined)
					charFormat.underlineStyle = 0;
			}
			else if (nodeName == "hr")
			{
				charFormat.underlineStyle = 0;
			}
			else if (nodeName == "h1" || nodeName == "h2" || nodeName == "h3" || nodeName == "h4" || nodeName == "h5" || nodeName == "h6" || nodeName == "h7")
			{
				// The snapshot pop that follows replaces charFormat, including bold, with the
				// state from before the heading.
				if (_boldTagForHTagsList.Count >= 1)
				{
					var boldFlag = false;
					_boldTagForHTagsList.RemoveAt(_boldTagForHTagsList.Count - 1);
					if (_boldTagForHTagsList.Count > 1)
						boldFlag = (bool)_boldTagForHTagsList[_boldTagForHTagsList.Count - 1];
					charFormat.bBold = boldFlag;
				}
				else
				{
					charFormat.bBold = false;
				}
				PopCharFormatState(charFormat);
				_iRichText.SyncCharFormat(charFormat);
				// Consecutive headings skip the end here, because the next heading's opening
				// already ends the paragraph.
				if (node.NextSibling != null)
				{
					string tmp = node.NextSibling.Name.Trim();
					if (tmp != "h1" && tmp != "h2" && tmp != "h3" && tmp != "h4" && tmp != "h5" && tmp != "h6" && tmp != "h7")
					{
						EndParagraph();
					}
				}
				else
				{
					EndParagraph();
				}
			}
			else if (nodeName == "font")
			{
				// Clears underline only if this font tag introduced it. The indent entry pushed
				// for a styled font tag is also dropped, so text-indent works again outside it.
				if (!wasUnderlined & isUnderlined)
					charFormat.underlineStyle = 0;
				PopCharFormatState(charFormat);
				if (_textIndentListInFontTag.Count > 0)
					_textIndentListInFontTag.RemoveAt(_textIndentListInFontTag.Count - 1);
			}
			else if (nodeName == "big")
			{
				PopCharFormatState(charFormat);
			}
			else if (nodeName == "small")
			{
				// Resets to the base size rather than restoring the size that small replaced.
				charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE);
			}
			else if (nodeName == "body")
			{
			}
			else if (nodeName == "img")
			{
				// Clears the picture flag, and a non-left alignment set by the img align attribute
				// is set back to left.
				charFormat.fSpec = 0;
				if (paraFormat.jc != 0)
				{
					paraFormat.jc = (byte)GetParaAlignment("left");
					_iRichText.SyncParaFormat(paraFormat);
				}
			}
			else if (nodeName == "sub")
			{
				// sub and sup set the value to 0 rather than restoring an outer setting.
				charFormat.supersubscript = 0;
			}
			else if (nodeName == "sup")
			{
				charFormat.supersubscript = 0;
			}
			else if (nodeName == "strong")
			{
				// Same bookkeeping as b: drop this tag's flag and take the one below only when
				// more than one remains.
				if (_boldTagForHTagsList.Count >= 1)
				{
					var boldFlag = false;
					_boldTagForHTagsList.RemoveAt(_boldTagForHTagsList.Count - 1);
					if (_boldTagForHTagsList.Count > 1)
						boldFlag = (bool)_boldTagForHTagsList[_boldTagForHTagsList.Count - 1];
					charFormat.bBold = boldFlag;
				}
				else
					charFormat.bBold = false;
			}
			else if (nodeName == "span")
			{
				// Clears underline only if this span's style introduced it, then restores the
				// span's snapshot.
				if (!wasUnderlined & isUnderlined)
					charFormat.underlineStyle = 0;

				PopCharFormatState(charFormat);
			}
			else if (nodeName == "em")
			{
				charFormat.bItalic = false;
			}
			else if (nodeName == "pre")
			{
				// Leaving pre ends the paragraph, restores default paragraph spacing and the
				// format from before pre, then syncs both.
				_isPreTag = false;

				//reset para format
				EndParagraph();
				paraFormat.dyaAfter = PARAGRAPH_SPACING;
				paraFormat.dyaBefore = PARAGRAPH_SPACING;
				_iRichText.SyncParaFormat(paraFormat);

				PopCharFormatState(charFormat);
				_iRichText.SyncCharFormat(charFormat);
			}
			else if (nodeName == "strike")
			{
				charFormat.bStrike = false;
			}
			else if (nodeName == "li")
			{
				// If text follows the item, a carriage return separates it. _isLiTag stays set so
				// that text is not indented as list-level text, and the #text closing branch
				// clears the flag.
				_isLiTag = false;
				if (node.NextSibling != null)
				{
					if (node.NextSibling.Name == "#text")
					{
						_iRichText.ExternalInsertChar('\x0d');
						_isLiTag = true;
					}
				}

			}
			else if (nodeName == "ul")
			{
				// When lists are still open, the indent is recomputed for the remaining combined
				// depth. When the outermost list closes, spacing and indents are reset and the tab
				// counter returns to 0.
				_ulLevel--;
				if (_ulLevel + _olLevel > 0)
				{
					ApplyListParaBounds(paraFormat);
				}
				if (_ulLevel + _olLevel <= 0)
				{
					ResetParaformatAfterBefore(ref paraFormat, -1);
					EndParagraph();
					ResetListParaBounds(paraFormat);
					_iRichText.SyncParaFormat(paraFormat);
					_tabStopCounter = 0;
				}
			}
			else if (nodeName == "ol")
			{
				// A list with n items pushed n - 1 counters from li plus one start entry from
				// <ol>. Popping n entries leaves the outer list's collapsed counter on top.
				for (int count = 0; count < _olNumericCounter; count++)
				{
					if (_olStack.Count >= 1)
						_olStack.Pop();
				}
				int counter = 0;
				if (_olStack.Count >= 1)
					counter = (int)_olStack.Peek();
				// Set to 1 so the outer list's next li adds one to that counter instead of reusing
				// it.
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
				}
			}
			else if (nodeName == "table")
			{
				if (!wasUnderlined & isUnderlined)
					charFormat.underlineStyle = 0;
				// A nested table only pops its saved position. The outermost table calls
				// ExternalTableEnd and restores the snapshot taken when it opened.
				if (_cellStack.Count > 0)
				{
					TableCellPosition pushedDataFromStack = (TableCellPosition)_cellStack.Pop();
				}
				else
					_iRichText.ExternalTableEnd();

				if (_tableCounter <= 0)
				{
					PopCharFormatState(charFormat);
					_iRichText.SyncCharFormat(charFormat);
				}
				_tableCounter--;
			}
			else if (nodeName == "tr")
			{
				// Outermost rows end in the target and a fresh row object is prepared. Row
				// alignment defaults go back to left for the next row.
				if (_cellStack.Count <= 0)
				{
					_rowCounter--;
					_iRichText.ExternalTableRowEnd();
					_row = new SplitTableRow();
				}
				_trAlign = CellAlignmentTypes.Left;
				_trjc = 0;
				_rtVAlign = CellAlignmentTypes.Center;
			}
			else if (nodeName == "td" || nodeName == "th")
			{
				if (!wasUnderlined & isUnderlined)
					charFormat.underlineStyle = 0;
				// Only cells of the outermost table are ended in the target. _cell becomes null,
				// so a later table is not treated as nested inside a cell.
				if (_cellStack.Count <= 0)
				{
					_cellCounter--;
					_iRichText.ExternalTableCellEnd();
					_cell = null;
				}
				if (_tableCounter <= 0)
				{
					PopCharFormatState(charFormat);
					_iRichText.SyncCharFormat(charFormat);
				}
			}
			else if (nodeName == "#text")
			{
				if (!_isTitleTag)
				{
					// Undoes the extra list-level indent applied on entry. The same 360 twips is
					// subtracted, because inches do not depend on the base size.
					if (_ulLevel + _olLevel > 0 && !_isLiTag)
					{
						int listIndent = (int)ConvertHtmlUnitsToTwips(".25in", BASE_FONT_SIZE);
						paraFormat.dxaLeft -= listIndent;
					}
					// A text node directly after a li ends the extended list-item state set in the
					// li closing branch.
					if (node.PreviousSibling != null && node.PreviousSibling.Name == "li" && _isLiTag)
						_isLiTag = false;
				}
			}
			else if (nodeName == "a")
			{
				// Text after the anchor is no longer linked.
				charFormat.hrefIndex = -1;
			}
			#endregion
		}

		/// <summary>
		/// Stores a copy made with CopyTo, so later changes to charFormat do not alter the saved
		/// state.
		/// </summary>
		internal void PushCharFormatState(CharacterProperties charFormat)
		{
			var copyVariable = new CharacterProperties();
			charFormat.CopyTo(copyVariable);
			_charFormatStack.Push(copyVariable);
		}

		/// <summary>
		/// Copies into the caller's object instead of replacing it, so every recursion level
		/// holding that reference sees the restored values. An unmatched pop throws, because
		/// Stack.Pop fails on an empty stack.
		/// </summary>
		internal void PopCharFormatState(CharacterProperties charFormat)
		{
			CharacterProperties oldVariable = _charFormatStack.Pop();
			oldVariable.CopyTo(charFormat);
		}

		/// <summary>
		/// Returns the live stack, not a copy.
		/// </summary>
		internal Stack<CharacterProperties> GetCharFormatStack()
		{
			return _charFormatStack;
		}

		/// <summary>
		/// Clears the list indents when no list remains open.
		/// </summary>
		private void ResetListParaBounds(ParagraphProperties paraFormat)
		{
			paraFormat.dxaLeft = 0;
			paraFormat.dxaFirst = 0;
		}

		/// <summary>
		/// Checks the next or previous sibling for ul or ol, ignoring case. A missing sibling
		/// counts as no list.
		/// </summary>
		private bool HasSiblingListTag(XmlNode node, bool nextSilbling)
		{
			XmlNode sibling = nextSilbling ? node.NextSibling : node.PreviousSibling;
			if (sibling == null)
				return false;
			switch (sibling.Name.ToLower(CultureInfo.InvariantCulture).Trim())
			{
				case "ul":
				case "ol":
					return true;
			}
			return false;
		}

		/// <summary>
		/// Parses an inline style of the form "name: value; name: value". Each pair is lower-cased
		/// and dispatched by CssEnum. Paragraph and character settings are written directly into
		/// paraFormat and charFormat. Border, padding, spacing, width and height are collected in
		/// locals and written to _cell or _table at the end, according to tagName. Callers that
		/// need a dirty flag after the call set it again themselves.
		/// </summary>
		private void SetStyleAttributes(XmlAttribute xmlAttribute, int BASE_FONT_SIZE, ParagraphProperties paraFormat, CharacterProperties charFormat, FontInfo2 fontEntry,
			out bool isChpDirty, out bool isParDirty, out bool isUnderlined, string tagName)
		{
			// The out flags always start false, so any flag a caller set before the call is lost.
			isChpDirty = false;
			isParDirty = false;
			isUnderlined = false;
			if (xmlAttribute.Value == null)
				return;
			if (xmlAttribute.Value.Length == 0)
				return;

			BorderWidths borderWidth = new BorderWidths();
			Border border = new Border();
			border.TopColor = Color.Empty;
			border.RightColor = Color.Empty;
			border.BottomColor = Color.Empty;
			border.LeftColor = Color.Empty;
			BorderLineStyle borderLineStyle = BorderLineStyle.None;
			Padding htmlPadding = new Padding();
			Spacing htmlBorderSpacing = new Spacing();
			// A small default padding and spacing, used when the style gives none. The td and
			// table branches write it to every side.
			htmlPadding.Value = 0.002f;
			htmlBorderSpacing.Value = 0.002f;
			float width = -1;
			float height = 0;
			char[] tokenSeparator = new char[] { ';' };
			char[] splitVal = new char[] { ':' };
			// Splits on ';' and then on ':'. An entry without a colon is skipped, and anything
			// after a second colon is ignored.
			string[] styleValues = xmlAttribute.Value.Split(tokenSeparator);
			for (int index = 0, count = styleValues.Length; index < count; index++)
			{
				string[] splitValues = styleValues[index].Split(splitVal);
				if (splitValues != null && splitValues.Length <= 1)
					continue;
				string attributeName = splitValues[0].ToLower(CultureInfo.InvariantCulture).Trim();
				if (attributeName == null || attributeName.Length == 0)
					continue;
				// Values are lower-cased, so font family names reach the font table in lower case.
				string attVal = splitValues[1].ToLower(CultureInfo.InvariantCulture).Trim();
				if (attVal == null || attVal.Length == 0)
					continue;
				CssEnum cssValue = GetStyleAtrribute(attributeName);
				switch (cssValue)
				{
					case CssEnum.TextAlign:
						paraFormat.jc = (byte)GetParaAlignment(attVal);
						isParDirty = true;
						break;

					case CssEnum.LineHeight:
						// Line height sets the line spacing and half of it as space before and
						// after. For example, "24pt" gives 480 twips, with 240 before and 240
						// after. Both halves are recorded in the margin trackers, so p does not
						// apply its default spacing.
						int dyaLine = GetLineHeightInTwips(attVal, BASE_FONT_SIZE, charFormat);
						int minFontSize = charFormat.fontSizeH;
						paraFormat.lineSpacing.dyaLine = dyaLine;
						paraFormat.dyaBefore = dyaLine / 2;
						_marginTopTracker.Add(paraFormat.dyaBefore);
						paraFormat.dyaAfter = dyaLine / 2;
						_marginBottomTracker.Add(paraFormat.dyaAfter);
						isParDirty = true;
						break;

					case CssEnum.TextIndent:
						int indent = (int)ConvertHtmlUnitsToTwips(attVal);
						// While a styled font tag is open, text-indent is ignored.
						if (_textIndentListInFontTag.Count >= 1)
							break;
						paraFormat.dxaFirst = indent;
						_textIndentList.Add(paraFormat.dxaFirst);
						isParDirty = true;
						break;

					case CssEnum.FontFamily:
						// Only the first family in a comma list is used, and single quotes around
						// it are removed. The font index comes from the cache or from a new merge.
						int commaPresent = attVal.IndexOf(',');
						string fontFamily = null;
						if (commaPresent == -1)
							fontFamily = attVal;
						else
							fontFamily = attVal.Substring(0, commaPresent);
						fontFamily = RemoveSingleQuotes(fontFamily);
						if (fontFamily.Length == 0)
							break;
						if (fontEntry == null)
							fontEntry = new FontInfo2();
						fontEntry.m_faceName = fontFamily;
						int fontIndex = 0;
						if (_fontNameToIndexMap.Contains(fontEntry.m_faceName))
						{
							fontIndex = (int)_fontNameToIndexMap[fontEntry.m_faceName];
							charFormat.iFontIndex = (short)fontIndex;
							isChpDirty = true;
						}
						else
						{
							fontIndex = 0;
							_iRichText.ExternalMergeFont(fontEntry, out fontIndex);
							_fontNameToIndexMap[fontEntry.m_faceName] = fontIndex;
							charFormat.iFontIndex = (short)fontIndex;
							isChpDirty = true;
						}
						break;

					case CssEnum.FontSize:
						// Converts to twips with a percentage base of the current size in twips,
						// then multiplies by 0.75 and divides by 7.5, which is the same as
						// dividing by 10 to get half-points. For example, "12pt" gives 240 twips
						// and 24 half-points, and "150%" at 24 half-points gives 360 twips and 36.
						float fontSize = ConvertHtmlUnitsToTwips(attVal, charFormat.fontSizeH * 10);
						fontSize = fontSize * 0.75f;
						fontSize = fontSize / 7.5f;
						charFormat.fontSizeH = (short)fontSize;
						isChpDirty = true;
						break;

					case CssEnum.FontStyle:
						if (attVal == "italic")
						{
							charFormat.bItalic = true;
							isChpDirty = true;
						}
						else if (attVal == "normal")
						{
							charFormat.bItalic = false;
							isChpDirty = true;
						}
						break;

					case CssEnum.MarginTop:
					case CssEnum.MarginBottom:
					case CssEnum.MarginLeft:
					case CssEnum.MarginRight:
					case CssEnum.Margin:
						HandleMargins(cssValue, attVal, ref paraFormat, ref isParDirty);
						break;

					case CssEnum.PaddingTop:
					case CssEnum.PaddingRight:
					case CssEnum.PaddingBottom:
					case CssEnum.PaddingLeft:
					case CssEnum.Padding:
						// Padding on a cell style marks the cell as having its own padding.
						if (_table != null && _cell != null)
							_cell.HasOwnPadding = true;
						HandlePadding(cssValue, attVal, ref htmlPadding);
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
						// A border in a cell style turns off ShouldUpdateBorder on that cell.
						if (_cell != null)
						{
							_cell.ShouldUpdateBorder = false;
						}
						HandleBorder(cssValue, attVal, border, borderWidth, ref borderLineStyle);
						break;

					case CssEnum.BorderSpacing:
						HandleSpacing(cssValue, attVal, ref htmlBorderSpacing);
						break;

					case CssEnum.Width:
						// Width is kept in inches. -1 means no width was given, so the default is
						// left alone.
						width = ConvertHtmlUnitsToTwips(attVal);
						width /= TWIPS_PER_INCH;
						break;

					case CssEnum.Height:
						height = ConvertHtmlUnitsToTwips(attVal);
						if (attVal != null && attVal.TrimEnd().EndsWith("%"))
							height = 0;
						else
							height /= TWIPS_PER_INCH;
						break;

					case CssEnum.TableLayout:
						// Without a table, continue simply moves on to the next declaration.
						if (_table == null)
							continue;
						if (attVal == "fixed")
						{
							_table.TableLayout = TableLayoutType.Fixed;
						}
						else if (attVal == "auto")
						{
							_table.TableLayout = TableLayoutType.Auto;
						}
						break;

					case CssEnum.Color:
						HandleMiscellaneous(cssValue, attVal, ref charFormat, ref isChpDirty, ref paraFormat, ref isParDirty);
						break;

					case CssEnum.TextDecoration:
						// Only "underline" has an effect, and it also sets isUnderlined so the
						// closing tag can clear it.
						if (attVal == "underline")
						{
							charFormat.underlineStyle = 1;
							isUnderlined = true;
							isChpDirty = true;
						}
						break;
				}
			}

			// Widths and styles are copied only if positive or not None, and colours only if not
			// Empty, so the style overrides only the sides it named.
			if ("td" == tagName)
			{
				if (_table != null && _cell != null)
				{
					if (width != -1)
					{
						_cell.Attributes.Width.Value = width;
						_cell.Attributes.Width.Type = UnitType.Points;
					}
					if (borderWidth.Top > 0)
						_cell.BorderWidth.Top = borderWidth.Top;
					if (borderWidth.Left > 0)
						_cell.BorderWidth.Left = borderWidth.Left;
					if (borderWidth.Bottom > 0)
						_cell.BorderWidth.Bottom = borderWidth.Bottom;
					if (borderWidth.Right > 0)
						_cell.BorderWidth.Right = borderWidth.Right;
					if (border.TopColor != Color.Empty)
						_cell.Attributes.Border.TopColor = border.TopColor;
					if (border.RightColor != Color.Empty)
						_cell.Attributes.Border.RightColor = border.RightColor;
					if (border.BottomColor != Color.Empty)
						_cell.Attributes.Border.BottomColor = border.BottomColor;
					if (border.LeftColor != Color.Empty)
						_cell.Attributes.Border.LeftColor = border.LeftColor;
					if (border.TopStyle != BorderLineStyle.None)
						_cell.Attributes.Border.TopStyle = border.TopStyle;
					if (border.LeftStyle != BorderLineStyle.None)
						_cell.Attributes.Border.LeftStyle = border.LeftStyle;
					if (border.BottomStyle != BorderLineStyle.None)
						_cell.Attributes.Border.BottomStyle = border.BottomStyle;
					if (border.RightStyle != BorderLineStyle.None)
						_cell.Attributes.Border.RightStyle = border.RightStyle;

					_cell.Attributes.Padding.Top.Value = htmlPadding.Top.Value;
					_cell.Attributes.Padding.Right.Value = htmlPadding.Right.Value;
					_cell.Attributes.Padding.Bottom.Value = htmlPadding.Bottom.Value;
					_cell.Attributes.Padding.Left.Value = htmlPadding.Left.Value;
				}
			}
			else if ("table" == tagName)
			{
				// Applies only while a table is being opened and no cell is open.
				if (_table != null && _cell == null)
				{
					if (width != -1)
					{
						_table.Attributes.Width.Value = width;
						_table.Attributes.Width.Type = UnitType.Points;
					}
					// RealWidth is always set to the width passed to Decode, replacing the value
					// set by the width attribute.
					_table.RealWidth.Value = (float)_width;
					_table.RealWidth.Type = UnitType.Points;
					if (height != 0)
					{
						_table.Attributes.Height.Value = (float)height;
						_table.Attributes.Height.Type = UnitType.Points;
					}
					if (borderWidth.Top > 0)
						_table.BorderWidth.Top = borderWidth.Top;
					if (borderWidth.Left > 0)
						_table.BorderWidth.Left = borderWidth.Left;
					if (borderWidth.Bottom > 0)
						_table.BorderWidth.Bottom = borderWidth.Bottom;
					if (borderWidth.Right > 0)
						_table.BorderWidth.Right = borderWidth.Right;
					if (border.TopColor != Color.Empty)
						_table.Border.TopColor = border.TopColor;
					if (border.RightColor != Color.Empty)
						_table.Border.RightColor = border.RightColor;
					if (border.BottomColor != Color.Empty)
						_table.Border.BottomColor = border.BottomColor;
					if (border.LeftColor != Color.Empty)
						_table.Border.LeftColor = border.LeftColor;
					if (border.TopStyle != BorderLineStyle.None)
						_table.Border.TopStyle = border.TopStyle;
					if (border.LeftStyle != BorderLineStyle.None)
						_table.Border.LeftStyle = border.LeftStyle;
					if (border.BottomStyle != BorderLineStyle.None)
						_table.Border.BottomStyle = border.BottomStyle;
					if (border.RightStyle != BorderLineStyle.None)
						_table.Border.RightStyle = border.RightStyle;
					// If a cellpadding attribute came before the style, its value replaces the
					// style's padding on every side.
					if (_hasPaddingChanged)
					{
						htmlPadding.Value = _table.Attributes.CellPadding.Value;
					}
					_table.Attributes.CellPadding.Top.Value = htmlPadding.Top.Value;
					_table.Attributes.CellPadding.Right.Value = htmlPadding.Right.Value;
					_table.Attributes.CellPadding.Bottom.Value = htmlPadding.Bottom.Value;
					_table.Attributes.CellPadding.Left.Value = htmlPadding.Left.Value;

                    // Likewise, a cellspacing attribute that came before the style replaces the
                    // style's border-spacing.
                    if (_hasSpacingChanged)
                    {
                        htmlBorderSpacing.Value = _table.Attributes.CellSpacing.Value;
                    }
					_table.Attributes.CellSpacing.Top.Value = htmlBorderSpacing.Top.Value;
					_table.Attributes.CellSpacing.Right.Value = htmlBorderSpacing.Right.Value;
					_table.Attributes.CellSpacing.Bottom.Value = htmlBorderSpacing.Bottom.Value;
					_table.Attributes.CellSpacing.Left.Value = htmlBorderSpacing.Left.Value;
				}
			}
		}

		/// <summary>
		/// The left indent is the combined list depth × 720 twips + 359, and the first-line indent
		/// is -359. At depth 2 that gives 1799 and -359.
		/// </summary>
		private void ApplyListParaBounds(ParagraphProperties paraFormat)
		{
			var currentIndent = (int)ConvertHtmlUnitsToTwips(DEFAULT_TAB_STOP.ToString(CultureInfo.InvariantCulture) + "in");
			{
				paraFormat.dxaLeft = ((_ulLevel + _olLevel) * (currentIndent)) + ListBulletMargin;
			}
			paraFormat.dxaFirst = -ListBulletMargin;
		}

		/// <summary>
		/// Also clears _lastParaString, so leading whitespace in the next paragraph's first text
		/// run is trimmed.
		/// </summary>
		private void EndParagraph()
		{
			_iRichText.ExternalEndParagraph();
			_lastParaString = null;
		}

		/// <summary>
		/// Sorts a border declaration into widths, colours and line styles. The shorthand cases are
		/// handed to SetBorderProperties.
		/// </summary>
		private void HandleBorder(CssEnum eBorder, string attVal, Border border, BorderWidths borderWidth, ref BorderLineStyle borderLineStyle)
		{
			var borderWidthValue = GetBorderWidthUnits(attVal, ref borderLineStyle);
			switch (eBorder)
			{
				// Each token is converted on its own, and the values are applied in order as in
				// the CSS shorthand. The first sets all sides, the second right and left, the
				// third bottom and the fourth left. For example, "1px 2px 3px 4px" gives top 1,
				// right 2, bottom 3 and left 4.
				case CssEnum.BorderWidth:
					{
						StringCollection widthValues = GetValuesFromParameter(attVal);
						for (int index = 0; index < widthValues.Count; index++)
						{
							borderWidthValue = GetBorderWidthUnits(widthValues[index], ref borderLineStyle);
							switch (index + 1)
							{
								case 1:
									if (borderWidthValue == -1)
									{
										border.TopStyle = borderLineStyle;
										border.RightStyle = borderLineStyle;
										border.BottomStyle = borderLineStyle;
										border.LeftStyle = borderLineStyle;
									}
									else
									{
										borderWidth.Top = borderWidthValue;
										borderWidth.Right = borderWidthValue;
										borderWidth.Bottom = borderWidthValue;
										borderWidth.Left = borderWidthValue;
									}
									break;

								case 2:
									if (borderWidthValue == -1)
									{
										border.RightStyle = borderLineStyle;
										border.LeftStyle = borderLineStyle;
									}
									else
									{
										borderWidth.Right = borderWidthValue;
										borderWidth.Left = borderWidthValue;
									}
									break;

								case 3:
									if (borderWidthValue == -1)
									{
										border.BottomStyle = borderLineStyle;
									}
									else
									{
										borderWidth.Bottom = borderWidthValue;
									}
									break;

								case 4:
									if (borderWidthValue == -1)
									{
										border.LeftStyle = borderLineStyle;
									}
									else
									{
										borderWidth.Left = borderWidthValue;
									}
									break;
							}
						}
						break;
					}

				case CssEnum.BorderTopWidth:
					if (borderWidthValue == -1)
					{
						border.TopStyle = borderLineStyle;
						break;
					}
					borderWidth.Top = borderWidthValue;
					break;

				case CssEnum.BorderRightWidth:
					borderWidthValue = GetBorderWidthUnits(attVal, ref borderLineStyle);
					if (borderWidthValue == -1)
					{
						border.RightStyle = borderLineStyle;
						break;
					}
					borderWidth.Right = borderWidthValue;
					break;

				case CssEnum.BorderBottomWidth:
					if (borderWidthValue == -1)
					{
						border.BottomStyle = borderLineStyle;
						break;
					}
					borderWidth.Bottom = borderWidthValue;
					break;

				case CssEnum.BorderLeftWidth:
					if (borderWidthValue == -1)
					{
						border.LeftStyle = borderLineStyle;
						break;
					}
					borderWidth.Left = borderWidthValue;
					break;

				// Colours use the same 1 to 4 value shorthand. A token that cannot be read becomes
				// Color.Empty, and the td and table branches then skip that side.
				case CssEnum.BorderColor:
					StringCollection values = GetValuesFromParameter(attVal);
					for (int index = 0; index < values.Count; index++)
					{
						Color color = GetColorValues(values[index]);
						switch (index + 1)
						{
							case 1:
								border.TopColor = color;
								border.RightColor = color;
								border.BottomColor = color;
								border.LeftColor = color;
								break;

							case 2:
								border.RightColor = color;
								border.LeftColor = color;
								break;

							case 3:
								border.BottomColor = color;
								break;

							case 4:
								border.LeftColor = color;
								break;
						}
					}
					break;

				// A single recognised style keyword goes to all four sides. An unknown keyword
				// changes nothing.
				case CssEnum.BorderStyle:
					if (GetBorderLineStyle(-1, attVal, ref borderLineStyle))
						SetBorderLineStyle(borderLineStyle, CssEnum.Border, border);
					break;

				case CssEnum.BorderTop:
				case CssEnum.BorderRight:
				case CssEnum.BorderBottom:
				case CssEnum.BorderLeft:
				case CssEnum.Border:
					SetBorderProperties(eBorder, attVal, border, borderWidth, ref borderLineStyle);
					break;
			}
		}

		/// <summary>
		/// Margins are converted to twips. Top, bottom, left and right margins are also recorded in
		/// their trackers, and p reads the top and bottom trackers to choose between explicit and
		/// default spacing.
		/// </summary>
		private void HandleMargins(CssEnum eMargins, string attVal, ref ParagraphProperties paraFormat, ref bool isParDirty)
		{
			int margin = (int)ConvertHtmlUnitsToTwips(attVal);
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
					// While any table is open (the counter is 0 or more), margin-left moves the
					// table right by the margin in inches instead of indenting the paragraph.
					if (_tableCounter >= 0)
					{
						if (_table != null)
							_table.Location = new PointF(_table.Location.X + margin / TWIPS_PER_INCH, _table.Location.Y);
					}
					else
					{
						paraFormat.dxaLeft = margin;
						_marginLeftTracker.Add(paraFormat.dxaLeft);
						isParDirty = true;
					}
					break;

				case CssEnum.MarginRight:
					paraFormat.dxaRight = margin;
					_marginRightTracker.Add(paraFormat.dxaRight);
					isParDirty = true;
					break;

				case CssEnum.Margin:
					// The same 1 to 4 value shorthand as CSS. Every value is recorded in the
					// trackers, so one closing p removes only part of what a full margin added.
					StringCollection values = GetValuesFromParameter(attVal);
					for (int index = 0; index < values.Count; index++)
					{
						margin = (int)ConvertHtmlUnitsToTwips(values[index]);
						switch (index + 1)
						{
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

							case 2:
								paraFormat.dxaRight = margin;
								_marginRightTracker.Add(paraFormat.dxaRight);
								paraFormat.dxaLeft = margin;
								_marginLeftTracker.Add(paraFormat.dxaLeft);
								break;

							case 3:
								paraFormat.dyaAfter = margin;
								_marginBottomTracker.Add(paraFormat.dyaAfter);
								break;

							case 4:
								paraFormat.dxaLeft = margin;
								_marginLeftTracker.Add(paraFormat.dxaLeft);
								break;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Converts padding to inches using the same 1 to 4 value shorthand as margins. The
		/// single-side forms set only their own side.
		/// </summary>
		private void HandlePadding(CssEnum ePadding, string attVal, ref Padding padding)
		{
			float padd = ConvertHtmlUnitsToTwips(attVal);
			switch (ePadding)
			{
				case CssEnum.Padding:
					{
						// For example, "10px 20px" sets every side to 150 twips and then right and
						// left to 300, giving 0.104 inches for top and bottom and 0.208 for the
						// sides.
						StringCollection values = GetValuesFromParameter(attVal);
						for (int index = 0; index < values.Count; index++)
						{
							padd = ConvertHtmlUnitsToTwips(values[index]);
							switch (index + 1)
							{
								case 1:
									padding.Top.Value = padd / TWIPS_PER_INCH;
									padding.Right.Value = padd / TWIPS_PER_INCH;
									padding.Bottom.Value = padd / TWIPS_PER_INCH;
									padding.Left.Value = padd / TWIPS_PER_INCH;
									break;

								case 2:
									padding.Right.Value = padd / TWIPS_PER_INCH;
									padding.Left.Value = padd / TWIPS_PER_INCH;
									break;

								case 3:
									padding.Bottom.Value = padd / TWIPS_PER_INCH;
									break;

								case 4:
									padding.Left.Value = padd / TWIPS_PER_INCH;
									break;
							}
						}
						break;
					}

				case CssEnum.PaddingTop:
					padding.Top.Value = padd / TWIPS_PER_INCH;
					break;

				case CssEnum.PaddingRight:
					padding.Right.Value = padd / TWIPS_PER_INCH;
					break;

				case CssEnum.PaddingBottom:
					padding.Bottom.Value = padd / TWIPS_PER_INCH;
					break;

				case CssEnum.PaddingLeft:
					padding.Left.Value = padd / TWIPS_PER_INCH;
					break;
			}
		}

		/// <summary>
		/// border-spacing takes one or two values, and each value is halved.
		/// </summary>
		private void HandleSpacing(CssEnum eSpacing, string attVal, ref Spacing spacing)
		{
			StringCollection values;
			float spacingValue;
			if (eSpacing == CssEnum.BorderSpacing)
			{
				values = GetValuesFromParameter(attVal);
				int count = values.Count;
				// More than two values ignores the declaration and sets a fixed 0.02 instead.
				int maxValidCount = 2;
				if (count <= maxValidCount)
				{
					for (int index = 0; index < values.Count; index++)
					{
						// For example, "10px" gives 150 / 2 = 75 twips, or about 0.052 inches on
						// every side. A second value sets only top and bottom.
						spacingValue = ConvertHtmlUnitsToTwips(values[index]) / 2;
						switch (index + 1)
						{
							case 1:
								spacing.Left.Value = spacingValue / TWIPS_PER_INCH;
								spacing.Top.Value = spacingValue / TWIPS_PER_INCH;
								spacing.Right.Value = spacingValue / TWIPS_PER_INCH;
								spacing.Bottom.Value = spacingValue / TWIPS_PER_INCH;
								break;
							case 2:
								spacing.Top.Value = spacingValue / TWIPS_PER_INCH;
								spacing.Bottom.Value = spacingValue / TWIPS_PER_INCH;
								break;
							case 3:
								break;
							case 4:
								break;
						}
					}
				}
				else
				{
					spacing.Value = 0.02f;
				}
			}
		}

		/// <summary>
		/// Only Color is handled. The colour is merged into the target's colour table, and its
		/// index becomes the text colour.
		/// </summary>
		private void HandleMiscellaneous(CssEnum eMisc, string attVal, ref CharacterProperties charFormat, ref bool isChpDirty, ref ParagraphProperties paraFormat, ref bool isParDirty)
		{
			switch (eMisc)
			{
				case CssEnum.Color:
					Color color = GetColorValues(attVal);
					// An unknown colour keeps the current text colour, but the format is still
					// marked dirty.
					if (color != Color.Empty)
					{
						_iRichText.ExternalMergeColor(color, out int resultantColor);
						charFormat.textColor = (short)resultantColor;
					}
					isChpDirty = true;
					break;
			}
		}

		/// <summary>
		/// Reads a font-tag size on the 1 to 7 scale. Unit suffixes are stripped and the number is
		/// used as the level. A leading + or - is added to the base level with a floor of 1, and
		/// anything above 7 is clamped to 7. For example, "+2" gives level 5 (36 half-points), "-5"
		/// gives level 1 (15), and "12pt" gives level 7 (72).
		/// </summary>
		private int ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(string input, int BASE_FONT_SIZE, CharacterProperties charFormat)
		{
			// Returned for empty input, and for text that cannot be parsed after the error is
			// logged.
			int defaultFontSize = ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE);
			if (string.IsNullOrEmpty(input))
				return defaultFontSize;
			input = input.Trim().ToLower(CultureInfo.InvariantCulture);
			try
			{
				float value = 0;
				if (input.EndsWith("em"))
				{
					value = float.Parse(input.Substring(0, input.IndexOf("em")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("%"))
				{
					value = float.Parse(input.Substring(0, input.IndexOf("%")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("pt"))
				{
					value = float.Parse(input.Substring(0, input.IndexOf("pt")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("pc"))
				{
					value = float.Parse(input.Substring(0, input.IndexOf("pc")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("in"))
				{
					value = float.Parse(input.Substring(0, input.IndexOf("in")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("cm"))
				{
					value = float.Parse(input.Substring(0, input.IndexOf("cm")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("px"))
				{
					value = float.Parse(input.Substring(0, input.IndexOf("px")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("mm"))
				{
					value = float.Parse(input.Substring(0, input.IndexOf("mm")), CultureInfo.InvariantCulture);
				}
				else
				{
					// Levels that are not whole numbers are truncated. Level 0 falls through to
					// the default mapping, which is 24 half-points.
					value = float.Parse(input, CultureInfo.InvariantCulture);
					if (input.StartsWith("+") || input.StartsWith("-"))
						value = Math.Max(1, value + BASE_FONT_SIZE);
				}
				int resultFontSize = 0;
				if (value > 7)
					resultFontSize = ConvertHTagsFontSizeToRtfFontSizeInPoints(7);
				else
					resultFontSize = ConvertHTagsFontSizeToRtfFontSizeInPoints((int)value);
				return resultFontSize;
			}
			catch (FormatException e)
			{
				_errors.Add("Error ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(): " + e.Message.ToString(CultureInfo.InvariantCulture));
				return defaultFontSize;
			}
			catch (HtmlParseException e)
			{
				_errors.Add("Error ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(): " + e.Message.ToString(CultureInfo.InvariantCulture));
				return defaultFontSize;
			}
		}

		/// <summary>
		/// Uses the Decode width, multiplied by 1440, as the base for percentages.
		/// </summary>
		private float ConvertHtmlUnitsToTwips(string input)
		{
			return ConvertHtmlUnitsToTwips(input, _width * TWIPS_PER_INCH);
		}

		/// <summary>
		/// Converts a CSS or HTML length to twips. Fixed factors are 20 per pt, 240 per pc, 1440
		/// per in, 567 per cm, 56.7 per mm and 15 per px, and a bare number is taken as px.
		/// Percentages use baseSizeUnit. Keyword sizes are checked with EndsWith in the listed
		/// order, so the first matching suffix decides.
		/// </summary>
		private float ConvertHtmlUnitsToTwips(string input, float baseSizeUnit)
		{
			// Null input gives one inch.
			if (input == null)
				return TWIPS_PER_INCH;
			input = input.Trim().ToLower(CultureInfo.InvariantCulture);
			try
			{
				if (input.EndsWith("em"))
				{
					// An em is always 24 half-points × 10 = 240 twips, whatever the current font
					// size. So "2em" is 480.
					return ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE) * 10 * float.Parse(input.Substring(0, input.IndexOf("em")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("%"))
				{
					float percentValue = float.Parse(input.Substring(0, input.IndexOf("%")), CultureInfo.InvariantCulture);
					return (baseSizeUnit * percentValue) / 100;
				}
				else if (input.EndsWith("pt"))
				{
					return 20 * float.Parse(input.Substring(0, input.IndexOf("pt")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("pc"))
				{
					return 240 * float.Parse(input.Substring(0, input.IndexOf("pc")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("in"))
				{
					return TWIPS_PER_INCH * float.Parse(input.Substring(0, input.IndexOf("in")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("cm"))
				{
					return 567 * float.Parse(input.Substring(0, input.IndexOf("cm")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("px"))
				{
					// For example, "2px" gives 30 twips.
					return 15 * float.Parse(input.Substring(0, input.IndexOf("px")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("mm"))
				{
					return 567 * float.Parse(input.Substring(0, input.IndexOf("mm")), CultureInfo.InvariantCulture) / 10;
				}
				else if (input.EndsWith("large"))
				{
					return 270;
				}
				else if (input.EndsWith("larger"))
				{
					return 180;
				}
				else if (input.EndsWith("x-large"))
				{
					return 360;
				}
				else if (input.EndsWith("xx-large"))
				{
					return 540;
				}
				else if (input.EndsWith("medium"))
				{
					return 202.5f;
				}
				else if (input.EndsWith("small"))
				{
					return 180;
				}
				else if (input.EndsWith("smaller"))
				{
					return 127.5f;
				}
				else if (input.EndsWith("x-small"))
				{
					return 150;
				}
				else if (input.EndsWith("xx-small"))
				{
					return 112.5f;
				}
				// For example, a bare "100" gives 1500 twips.
				float value = float.Parse(input, CultureInfo.InvariantCulture);
				return value * 15;
			}
			catch (FormatException e)
			{
				// An unparsable value is logged and gives 1440. GetBorderWidthUnits and
				// SetBorderProperties compare _errors.Count before and after the call to tell that
				// the value was not a length.
				_errors.Add("Error ConvertHtmlUnitsToTwips(): " + e.Message.ToString(CultureInfo.InvariantCulture));
				return TWIPS_PER_INCH;
			}
			catch (HtmlParseException e)
			{
				_errors.Add("Error ConvertHtmlUnitsToTwips(): " + e.Message.ToString(CultureInfo.InvariantCulture));
				return TWIPS_PER_INCH;
			}
		}

		/// <summary>
		/// Only px and bare numbers convert, at 15 twips per pixel, and the result is truncated.
		/// For example, "120px" gives 1800. Other units fail to parse, log an error and give
		/// DEFAULT_IMAGE_LENGTH.
		/// </summary>
		private int ConvertImgUnitsToTwips(string input, int BASE_FONT_SIZE)
		{
			float val = DEFAULT_IMAGE_LENGTH;
			if (input == null)
				return (int)val;
			input = input.Trim().ToLower(CultureInfo.InvariantCulture);
			try
			{
				if (input.EndsWith("px"))
				{
					return (int)(15 * float.Parse(input.Substring(0, input.IndexOf("px")), CultureInfo.InvariantCulture));
				}
				val = float.Parse(input, CultureInfo.InvariantCulture);
				return (int)(val * 15);
			}
			catch (FormatException e)
			{
				_errors.Add("Error ConvertImgUnitsToTwips(): the width and height in img tag are specified as numbers only" + e.Message.ToString(CultureInfo.InvariantCulture));
				return (int)DEFAULT_IMAGE_LENGTH;
			}
			catch (HtmlParseException e)
			{
				_errors.Add("Error ConvertImgUnitsToTwips(): the width and height in img tag are specified as numbers only" + e.Message.ToString(CultureInfo.InvariantCulture));
				return (int)DEFAULT_IMAGE_LENGTH;
			}
		}

		/// <summary>
		/// The result is in half-points, as the inline note says. Levels 1 to 7 give 15, 20, 24,
		/// 27, 36, 48 and 72, which is 7.5 pt to 36 pt. Any other level gives 24.
		/// </summary>
		private static int ConvertHTagsFontSizeToRtfFontSizeInPoints(int sizeValueFrom1To7)
		{
			switch (sizeValueFrom1To7)
			{
				//font size is in half points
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
					return 24;  // currently we dont support htmlfontsize to the profound levels.
			}
		}

		/// <summary>
		/// Moves to the next size on the HTML scale. For example, 27 becomes 36 and 36 becomes 48.
		/// Sizes above 48 drop back to 24.
		/// </summary>
		private static int GetNextFontSizeforHTags(int fontSize)
		{
			if (fontSize <= 15)
				return 20;
			else if (fontSize <= 20)
				return 24;
			else if (fontSize <= 24)
				return 27;
			else if (fontSize <= 27)
				return 36;
			else if (fontSize <= 36)
				return 48;
			else if (fontSize <= 48)
				return 72;
			else
				return 24;
		}

		/// <summary>
		/// Converts a line-height to twips. A bare number multiplies the current font size in
		/// twips, which is half-points × 10. For example, "1.5" at 24 half-points gives 360.
		/// Unparsable input gives 0.
		/// </summary>
		private int GetLineHeightInTwips(string input, int BASE_FONT_SIZE, CharacterProperties charFormat)
		{
			input = input.ToLower(CultureInfo.InvariantCulture).Trim();
			if (input == null)
				return 0;
			try
			{
				float val = 0;
				if (input.EndsWith("em"))
				{
					val = 20 * float.Parse(input.Substring(0, input.IndexOf("em")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("%"))
				{
					// Percentages use _width directly as their base.
					val = float.Parse(input.Substring(0, input.IndexOf("%")), CultureInfo.InvariantCulture);
					return (int)(_width * val / 100);
				}
				else if (input.EndsWith("pt"))
				{
					val = 20 * float.Parse(input.Substring(0, input.IndexOf("pt")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("pc"))
				{
					val = 240 * float.Parse(input.Substring(0, input.IndexOf("pc")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("in"))
				{
					val = TWIPS_PER_INCH * float.Parse(input.Substring(0, input.IndexOf("in")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("cm"))
				{
					val = 567 * float.Parse(input.Substring(0, input.IndexOf("cm")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("px"))
				{
					val = 15 * float.Parse(input.Substring(0, input.IndexOf("px")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("mm"))
				{
					val = 567 * float.Parse(input.Substring(0, input.IndexOf("mm")), CultureInfo.InvariantCulture) / 10;
				}
				else
				{
					val = float.Parse(input, CultureInfo.InvariantCulture);
					return (int)(val * charFormat.fontSizeH * 10);
				}
				return (int)val;
			}
			catch (FormatException)
			{
				return 0;
			}
			catch (HtmlParseException)
			{
				return 0;
			}
		}

		/// <summary>
		/// Handles "rgb(...)" itself and passes everything else to ColorTranslator.FromHtml, which
		/// accepts #rrggbb and named colours. Failures are logged and return Color.Empty, which
		/// callers treat as no colour, and SetBorderProperties also reads the error count.
		/// </summary>
		private Color GetColorValues(string htmlColorString)
		{
			int length = htmlColorString.Length;
			if (length == 0)
				return Color.Empty;
			string htmlColor = htmlColorString.Trim().ToLower(CultureInfo.InvariantCulture);
			if (htmlColor.StartsWith("rgb"))
				return ParseRGBValues(htmlColor);
			try
			{
				var color = ColorTranslator.FromHtml(htmlColor);
				return color;
			}
			catch (Exception)
			{
				_errors.Add("Unknown color in GetColorValues(): " + htmlColor);
			}
			return Color.Empty;
		}

		/// <summary>
		/// Gets the image for the file or internet URL specified from the img tag's src attribute
		/// </summary>
		/// <param name="xmlAtt"></param>
		/// <returns>img: Valid .bmp image if src exists else null img is retrived</returns>
		private Image GetImageInfoFromImgTag(XmlAttribute xmlAtt, out PictureInfo.PictureType pictType)
		{
			// Loads the image named by an img src or body background attribute. An absolute file
			// URI is read from disk and any other absolute URI is downloaded. A relative path, or
			// a file that is not found, is handed to GetImageAfterException. A download failure or
			// an unreadable image gives null.
			Image img = null;
			pictType = default(PictureInfo.PictureType);
			string value = xmlAtt.Value.Trim();
			Uri imageUri = null;
			string src = value;
			{
				try
				{
					// A relative path makes the Uri constructor throw UriFormatException, and that
					// sends the path to the fallback lookup.
					imageUri = new Uri(src);
					if (imageUri.IsFile)
					{
						if (src.StartsWith("file:///", StringComparison.OrdinalIgnoreCase))
						{
							src = src.Substring(8);
						}
						else if (src.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
						{
							src = src.Substring(7);
						}
						// Turns the '|' drive separator form into ':'.
						src = src.Replace("|", ":");
						img = Image.FromFile(src);
					}
					else
					{
						// The response is copied into a MemoryStream first, because
						// Image.FromStream needs the data to stay available.
						var request = System.Net.WebRequest.Create(imageUri);
						var response = request.GetResponse();
						var responseStream = response.GetResponseStream();
						var imageStream = new System.IO.MemoryStream();
						responseStream.CopyTo(imageStream);
						imageStream.Position = 0;
						img = Image.FromStream(imageStream);
						responseStream.Close();
						response.Close();
					}
				}
				catch (UriFormatException)
				{
					// Relative paths and missing files both get the resource and folder lookup.
					img = GetImageAfterException(src);
				}
				catch (System.Net.WebException)
				{
					img = null;
				}
				catch (FileNotFoundException)
				{
					img = GetImageAfterException(src);
				}
				catch (Exception) //required when file is a generic file / not an image file
				{
					img = null;
				}
			}

			// Every loaded image is tagged as EMF, whatever its real format.
			if (img != null)
				pictType = PictureInfo.PictureType.EMF;

			return img;
		}

		private Image GetImageAfterException(string uriPath)
		{
			// Looks for a relative image first through ResourceLocator, then next to the HTML
			// file. For example, with _filePath "dir\page.htm", "pic.png" becomes "dir\pic.png"
			// and "\img\pic.png" becomes "dir\img\pic.png". Any exception gives null.
			Image img;
			try
			{
				// A locator result with a null stream falls through to the file lookup.
				ResourceLocator rl = ResourceLocator;
				if (rl != null)
				{
					Resource r = ResourceLocator.GetResource(new ResourceInfo(uriPath, ResourceType.Image));
					Stream stream = r.Value;
					if (stream != null)
					{
						img = Image.FromStream(r.Value);
						return img;
					}
				}
				if (_filePath != null)
				{
					string res = _filePath;
					int idx = res.LastIndexOf("\\");
					if (idx != -1)
					{
						try
						{
							res = res.Substring(0, idx);
						}
						catch (Exception)
						{
						}
					}

					if (res != null)
					{
						// A path with no backslash gets a directory separator added. A path that
						// contains one is appended as it is, so it needs to start with a
						// backslash.
						int idx1 = uriPath.IndexOf("\\");
						if (idx1 == -1)
						{
							uriPath = res + Path.DirectorySeparatorChar.ToString() + uriPath;
						}
						else
						{
							if (idx1 != -1)
								uriPath = res + uriPath;
						}
					}
				}
				img = Image.FromFile(uriPath);
			}
			catch (Exception)
			{
				img = null;
			}

			return img;
		}

		private static void ResetParaformatAfterBefore(ref ParagraphProperties paraFormat, int value)
		{
            // 0 removes spacing before and after. Any other value sets both to PARAGRAPH_SPACING.
            switch(value)
            {
                case 0:
                    {
                        paraFormat.dyaBefore = 0;
                        paraFormat.dyaAfter = 0;
                        return;
                    }

                default:
                    {
                        paraFormat.dyaBefore = PARAGRAPH_SPACING;
                        break;
                    }
            }

            paraFormat.dyaAfter = PARAGRAPH_SPACING;
		}

		private int GetCurrentFontIndex(int currentIndex, out char outChar)
		{
			// Maps a bullet type to a bullet font and character. 0 uses Symbol, 1 uses
			// DEFAULT_PRE_TAG_FONT with 'o', and 2 or more uses Wingdings, while negative types
			// use Symbol. The symbol fonts get charSet 2. The font index comes from
			// _fontNameToIndexMap or from a new merge.
			int fontIndex;
			FontInfo2 entry = new FontInfo2();
			switch (currentIndex)
			{
				case 0:
					entry.m_faceName = "Symbol";
					entry.charSet = 2;
					outChar = '·';
					break;

				case 1:
					entry.m_faceName = DEFAULT_PRE_TAG_FONT;
					outChar = 'o';
					break;

				case 2:
					entry.m_faceName = "Wingdings";
					entry.charSet = 2;
					outChar = '§';
					break;

				default:
					if (currentIndex > 2)
					{
						entry.m_faceName = "Wingdings";
						outChar = '§';
					}
					else
					{
						entry.m_faceName = "Symbol";
						outChar = '·';
					}
					entry.charSet = 2;
					break;
			}

			if (_fontNameToIndexMap.Contains(entry.m_faceName))
			{
				fontIndex = (int)_fontNameToIndexMap[entry.m_faceName];
			}
			else
			{
				_iRichText.ExternalMergeFont(entry, out fontIndex);
			}
			_fontNameToIndexMap[entry.m_faceName] = fontIndex;
			return fontIndex;
		}

		private static int SetTabstopForListItems(float defaultTabWidth, int tabCounter)
		{
			// Computes the next list tab stop in twips. Int32.MaxValue is returned unchanged.
			int oldTabWidth = tabCounter;
			if (oldTabWidth == Int32.MaxValue)
				return tabCounter;
			// With a 0.5-inch step the first stop is 1080 twips and each later one adds 720: 1080,
			// 1800, 2520. The 0.25-inch branch adds 360 and jumps from 720 to 1080.
			if (defaultTabWidth == 0.5)
			{
				if (tabCounter < 1080)
				{
					tabCounter = 1080;
				}
				else
				{
					tabCounter = tabCounter + 720;
				}
			}
			else if (defaultTabWidth == 0.25)
			{
				tabCounter = tabCounter + 360;
				if (tabCounter == 720)
					tabCounter = 1080;
			}
			else
			{
				tabCounter = tabCounter + 360;
			}
			return tabCounter;
		}

		private static char ValidateOLTagTypeAttribute(string bulletType)
		{
			if (bulletType == null || bulletType.Length < 1)
				return '1';
			char charType = bulletType[0];
			switch (charType)
			{
				case '1':
				case 'a':
				case 'A':
				case 'i':
				case 'I':
					break;

				default:
					return 'a';
			}
			return charType;
		}

		private static int ValidateOLStartTypeAttribute(string startValue)
		{
			// -1 means no value was given, so a literal start of -1 looks the same as no start.
			if (startValue == null || startValue.Length < 1)
				return -1;

			int resultInt = -1;
			try
			{
				resultInt = int.Parse(startValue, CultureInfo.InvariantCulture);
			}
			catch
			{
				// A start that is not an integer uses the character code of its first letter or
				// digit. For example, "c" gives 99, which list type 'a' then shows as 'c'.
				char startChar = startValue[0];
				if (char.IsLetterOrDigit(startChar) || char.IsNumber(startChar))
					return startChar;
			}

			return resultInt;
		}

		private static int GetBulletTypeForLITag(string attributeName)
		{
			// Matching is case-sensitive after trimming. Null or an unknown type gives -1, and the
			// caller then falls back to the nesting depth.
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

		private static string GetInputStringForRomanNumbering(int counter, int romanType)
		{
			// Builds a roman numeral using only the ones letter, 'v' and 'x'.
			string resultString = null;
			// Counters at or above the type code count from it, so 105 for 'i' is 1. Smaller
			// counters come from numeric start values and are used as they are. For example,
			// start="3" gives 3, written "iii".
			int toModifyCounter = counter - romanType + 1;
			if (toModifyCounter <= 0)
				toModifyCounter = romanType + toModifyCounter - 1;

			char romanChar = (char)romanType;
			char charA = 'v';
			char charB = 'x';
			if (romanType == 'I')
			{
				charA -= (char)32;
				charB -= (char)32;
			}

			// Tens are written as repeated x's, then 9 becomes ones-letter + x, 4 becomes
			// ones-letter + v, and 5 to 8 start with v. For example, 14 gives "xiv" and 29 gives
			// "xxix".
			resultString += new string(charB, toModifyCounter / 10);
			if (toModifyCounter % 10 == 9)
			{
				resultString += romanChar.ToString(CultureInfo.InvariantCulture);
				resultString += charB.ToString(CultureInfo.InvariantCulture);
				return resultString;
			}
			if (toModifyCounter % 10 == 4)
			{
				resultString += romanChar.ToString(CultureInfo.InvariantCulture);
				resultString += charA.ToString(CultureInfo.InvariantCulture);
				return resultString;
			}
			if (toModifyCounter % 10 >= 5)
				resultString += charA.ToString(CultureInfo.InvariantCulture);

			resultString += new string(romanChar, (toModifyCounter % 10) % 5);
			return resultString;
		}

		private static string GetCurrentBulletFromChar(int number, int baseChar)
		{
			string resultString = null;
			// Numeric start values count from the first letter. For example, number 3 with base
			// 'a' (97) gives 99, which is 'c'.
			if (number < baseChar)
			{
				// numeric start values count from the first letter
				number = baseChar + number - 1;
				if (number - baseChar < 26)
					return char.ToString((char)number);
			}
			// Past the alphabet, the base letter is repeated once per 26 and then the remainder
			// letter is added. For example, 123 gives "aa" and 150 gives "aab".
			int numberOfIterations = (number - baseChar) / 26;
			int remainder = (number - baseChar) % 26;
			if (numberOfIterations == 0)
			{
				resultString = Convert.ToString(number);
				return resultString;
			}

			for (int index = 0; index < numberOfIterations; index++)
			{
				resultString += char.ToString((char)baseChar);
			}
			resultString += char.ToString((char)(baseChar + remainder));

			return resultString;
		}

		private void SetTableBorder(string borderWidthString, bool isTableCell)
		{
			// Parses the border attribute as whole pixels and converts them to inches for every
			// side. Empty or non-integer values become width 0.1 inch with a single line. Zero
			// gives line style None.
			borderWidthString = borderWidthString ?? "";
			borderWidthString = borderWidthString.Trim();
			int borderwidth;
			BorderWidths width = new BorderWidths();
			try
			{
				borderwidth = int.Parse(borderWidthString, CultureInfo.InvariantCulture);
				borderWidthString = borderWidthString + "px";
				float borderInTwips = ConvertHtmlUnitsToTwips(borderWidthString) / TWIPS_PER_INCH;
				width.SetAll(borderInTwips);
			}
			catch (FormatException)
			{
				borderwidth = 1;
				width.SetAll(0.1f);
			}
			catch (OverflowException)
			{
				borderwidth = 1;
				width.SetAll(0.1f);
			}
			var borderLineStyle = (borderwidth == 0) ? BorderLineStyle.None : BorderLineStyle.Single;

			if (isTableCell)
			{
				if (_cell != null)
				{
					_cell.BorderWidth = width;
					_cell.Attributes.Border.TopStyle = borderLineStyle;
					_cell.Attributes.Border.LeftStyle = borderLineStyle;
					_cell.Attributes.Border.BottomStyle = borderLineStyle;
					_cell.Attributes.Border.RightStyle = borderLineStyle;
				}
			}
			else
			{
				if (_table != null)
				{
					_table.BorderWidth = width;
					_table.Border.TopStyle = borderLineStyle;
					_table.Border.LeftStyle = borderLineStyle;
					_table.Border.BottomStyle = borderLineStyle;
					_table.Border.RightStyle = borderLineStyle;
					// Table borders always use fixed system colours here, with a darker top side.
					_table.Border.TopColor = SystemColors.ControlDark;
					_table.Border.LeftColor = SystemColors.Control;
					_table.Border.BottomColor = SystemColors.Control;
					_table.Border.RightColor = SystemColors.Control;
				}
			}
		}

		/// <summary>
		/// Because of Conditional("DEBUG"), calls to this method are removed unless DEBUG is
		/// defined.
		/// </summary>
		[Conditional("DEBUG")]
		private void DebugPrint(string str)
		{
			Output.AppendLine(str);
		}

		/// <summary>
		/// Gets the Css Enum value for the attribute name
		/// </summary>
		private static CssEnum GetStyleAtrribute(string attributeName)
		{
			// Dispatches first on the length of the name, then on one character, before comparing
			// the whole string. The name must already be lower-cased and trimmed. A new property
			// needs an enum member and a case under the right length.
			if (attributeName == null)
				return CssEnum.None;
			switch (attributeName.Length)
			{
				case 10: //text-align //font-style //margin-top //border-top
					switch (attributeName[0])
					{
						case 'b':
							if (attributeName == "border-top")
								return CssEnum.BorderTop;
							else
								break;

						case 'f':
							if (attributeName == "font-style")
								return CssEnum.FontStyle;
							else
								break;

						case 'm':
							if (attributeName == "margin-top")
								return CssEnum.MarginTop;
							else
								break;

						case 't':
							if (attributeName == "text-align")
								return CssEnum.TextAlign;
							else
								break;
					}
					break;

				case 11:// margin-left // line-height // border-left // padding-top // font-family // text-indent
					switch (attributeName[0])
					{
						case 'b':
							if (attributeName == "border-left")
								return CssEnum.BorderLeft;
							else
								break;

						case 'f':
							if (attributeName == "font-family")
								return CssEnum.FontFamily;
							else
								break;

						case 'l':
							if (attributeName == "line-height")
								return CssEnum.LineHeight;
							else
								break;

						case 'm':
							if (attributeName == "margin-left")
								return CssEnum.MarginLeft;
							else
								break;

						case 'p':
							if (attributeName == "padding-top")
								return CssEnum.PaddingTop;
							else
								break;

						case 't':
							if (attributeName == "text-indent")
								return CssEnum.TextIndent;
							else
								break;
					}
					break;

				case 13: //margin-bottom //padding-right //border-bottom
					switch (attributeName[0])
					{
						case 'b':
							if (attributeName == "border-bottom")
								return CssEnum.BorderBottom;
							else
								break;

						case 'm':
							if (attributeName == "margin-bottom")
								return CssEnum.MarginBottom;
							else
								break;

						case 'p':
							if (attributeName == "padding-right")
								return CssEnum.PaddingRight;
							else
								break;
					}
					break;

				case 12: //margin-right //border-right
					// Names with 12 characters differ at index 9. For example, "border-width" has
					// 'd' there and "padding-left" has 'e', while "margin-right" and
					// "border-right" share 'g' and are told apart by the full comparison.
					switch (attributeName[9])
					{
						case 'd':
							if (attributeName == "border-width")
								return CssEnum.BorderWidth;
							else
								break;

						case 'e':
							if (attributeName == "padding-left")
								return CssEnum.PaddingLeft;
							else
								break;

						case 'g':
							if (attributeName == "margin-right")
								return CssEnum.MarginRight;
							else if (attributeName == "border-right")
								return CssEnum.BorderRight;
							else
								break;

						case 'i':
							if (attributeName == "word-spacing")
								return CssEnum.WordSpacing;
							else
								break;

						case 'l':
							if (attributeName == "border-color")
								return CssEnum.BorderColor;
							else
								break;

						case 'o':
							if (attributeName == "table-layout")
								return CssEnum.TableLayout;
							else
								break;

						case 'y':
							if (attributeName == "border-style")
								return CssEnum.BorderStyle;
							else
								break;
					}
					break;

				case 14: //letter-spacing //vertical-align //padding-bottom //border-spacing
					switch (attributeName[0])
					{
						case 'b':
							if (attributeName == "border-spacing")
								return CssEnum.BorderSpacing;
							else
								break;

						case 'l':
							if (attributeName == "letter-spacing")
								return CssEnum.LetterSpacing;
							else
								break;

						case 'p':
							if (attributeName == "padding-bottom")
								return CssEnum.PaddingBottom;
							else
								break;

						case 'v':
							if (attributeName == "vertical-align")
								return CssEnum.VerticalAlign;
							else
								break;
					}
					break;

				case 6: //border //height //margin
					switch (attributeName[0])
					{
						case 'm':
							if (attributeName == "margin")
								return CssEnum.Margin;
							else
								break;

						case 'b':
							if (attributeName == "border")
								return CssEnum.Border;
							else
								break;

						case 'h':
							if (attributeName == "height")
								return CssEnum.Height;
							else
								break;
					}
					break;

				case 5: //width //color
					switch (attributeName[0])
					{
						case 'c':
							if (attributeName == "color")
								return CssEnum.Color;
							else
								break;

						case 'w':
							if (attributeName == "width")
								return CssEnum.Width;
							else
								break;
					}
					break;

				case 9: //font-size
					if (attributeName == "font-size")
						return CssEnum.FontSize;
					break;

				case 7: //padding
					if (attributeName == "padding")
						return CssEnum.Padding;
					break;

				case 16: //border-top-width
					if (attributeName == "border-top-width")
						return CssEnum.BorderTopWidth;
					break;

				case 18: //border-right-width
					if (attributeName == "border-right-width")
						return CssEnum.BorderRightWidth;
					break;

				case 19: //border-bottom-width
					if (attributeName == "border-bottom-width")
						return CssEnum.BorderBottomWidth;
					break;

				case 17: //border-left-width
					if (attributeName == "border-left-width")
						return CssEnum.BorderLeftWidth;
					break;

				case 15: //text-decoration
					if (attributeName == "text-decoration")
						return CssEnum.TextDecoration;
					break;

				default:
					break;
			}
			return CssEnum.None;
		}

		/// <summary>
		/// Gets the collection of values after splitting them using a single space
		/// </summary>
		private static StringCollection GetValuesFromParameter(string paramValues)
		{
			// Splits a shorthand value on single spaces and skips empty entries, so "1px  2px"
			// gives two values. Tabs are not treated as separators.
			StringCollection rsrtdValues = new StringCollection();
			if (paramValues == null)
				return rsrtdValues;
			if (paramValues.Length == 0)
				return rsrtdValues;
			char[] singleSpace = new char[] { ' ' };
			string[] values = paramValues.Split(singleSpace);
			if (values.Length < 1)
				return rsrtdValues;
			foreach (string str in values)
			{
				if (str == null || str.Length == 0)
					continue;
				rsrtdValues.Add(str.Trim());
			}
			return rsrtdValues;
		}

		/// <summary>
		/// Gets the border widths from the string passed for RSRTD and Html maps them appropriately
		/// </summary>
		private float GetBorderWidthUnits(string attVal, ref BorderLineStyle borderLineStyle)
		{
			// The error count is taken at the start so the default branch can tell that
			// ConvertHtmlUnitsToTwips logged a failure.
			int errorCount = _errors.Count;
			switch (attVal)
			{
				// thin, medium and thick map to 1, 3 and 5 px, with Single, HeavyHairLine and
				// TripleLine styles.
				case "thin":
					{
						borderLineStyle = BorderLineStyle.Single;
						float widthInTwips = ConvertHtmlUnitsToTwips("1px");
						return widthInTwips / TWIPS_PER_INCH;
					}

				case "medium":
					{
						borderLineStyle = BorderLineStyle.HeavyHairLine;
						float widthInTwips = ConvertHtmlUnitsToTwips("3px");
						return widthInTwips / TWIPS_PER_INCH;
					}

				case "thick":
					{
						borderLineStyle = BorderLineStyle.TripleLine;
						float widthInTwips = ConvertHtmlUnitsToTwips("5px");
						return widthInTwips / TWIPS_PER_INCH;
					}

				default:
					{
						// A length is mapped to a style by its size in twips: 0 or less is None,
						// up to 15 (1 px) is Single, up to 30 is HeavyHairLine, and more is
						// TripleLine. The width is returned in inches. For example, "2px" gives 30
						// twips, HeavyHairLine and about 0.021 inches.
						float widthInTwips;
						borderLineStyle = BorderLineStyle.None;
						widthInTwips = ConvertHtmlUnitsToTwips(attVal);
						//the value was not parsable as a width
						if (_errors.Count > errorCount)
							return 0;

						if (widthInTwips <= 0)
						{
							borderLineStyle = BorderLineStyle.None;
							widthInTwips = 0;
						}
						else if (widthInTwips > 0 && widthInTwips <= 15)
						{
							borderLineStyle = BorderLineStyle.Single;
							widthInTwips = widthInTwips / TWIPS_PER_INCH;
						}
						else if (widthInTwips > 15 && widthInTwips <= 30)
						{
							borderLineStyle = BorderLineStyle.HeavyHairLine;
							widthInTwips = widthInTwips / TWIPS_PER_INCH;
						}
						else if (widthInTwips > 30 && widthInTwips <= 45)
						{
							borderLineStyle = BorderLineStyle.TripleLine;
							widthInTwips = widthInTwips / TWIPS_PER_INCH;
						}
						else
						{
							borderLineStyle = BorderLineStyle.TripleLine;
							widthInTwips = widthInTwips / TWIPS_PER_INCH;
						}
						return widthInTwips;
					}
			}
		}

		/// <summary>
		/// Gets the LineStyle for the attribute with value passed
		/// </summary>
		private static bool GetBorderLineStyle(float borderWidth, string attVal, ref BorderLineStyle borderLineStyle)
		{
			// Maps a CSS border-style keyword to a BorderLineStyle. It returns false, with style
			// None, for unknown keywords, and that is how SetBorderProperties knows the token was
			// not a style.
			bool foundBorderLineStyle = true;
			switch (attVal)
			{
				case "dashed":
					borderLineStyle = BorderLineStyle.Dotted;
					break;

				case "dotted":
					borderLineStyle = BorderLineStyle.Dashed;
					break;

				case "double":
					borderLineStyle = BorderLineStyle.FineDottedLine;
					break;

				case "groove":
					borderLineStyle = BorderLineStyle.Single;
					break;

				case "outset":
					borderLineStyle = BorderLineStyle.Single;
					break;

				case "ridge":
					borderLineStyle = BorderLineStyle.Single;
					break;

				case "inset":
					borderLineStyle = BorderLineStyle.Single;
					break;

				case "none":
					borderLineStyle = BorderLineStyle.None;
					break;

				case "solid":
					borderLineStyle = BorderLineStyle.Single;
					break;

				default:
					foundBorderLineStyle = false;
					borderLineStyle = BorderLineStyle.None;
					break;
			}

			return foundBorderLineStyle;
		}

		/// <summary>
		/// Gets the border color
		/// </summary>
		private static void SetBorderColor(Color color, CssEnum borderType, Border border)
		{
			// Border sets all four sides. Any other CssEnum value changes nothing.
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
					border.TopColor = border.RightColor = border.BottomColor = border.LeftColor = color;
					break;
			}
		}

		/// <summary>
		/// Gets the border line style
		/// </summary>
		private static void SetBorderLineStyle(BorderLineStyle borderLineStyle, CssEnum borderType, Border border)
		{
			// As in SetBorderColor, Border means every side and other values are ignored.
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
					border.TopStyle = border.RightStyle = border.BottomStyle = border.LeftStyle = borderLineStyle;
					break;
			}
		}

		/// <summary>
		/// sets the border properties for the border type specified
		/// </summary>
		private void SetBorderProperties(CssEnum attribute, string attVal, Border border, BorderWidths borderWidth, ref BorderLineStyle borderLineStyle)
		{
			// Reads each token of a border shorthand such as "1px solid red" in turn. It is tried
			// as a width, then as a colour, then as a line style, and each failed try is detected
			// by a rise in _errors.Count. The error baseline is reset between tries, and the
			// logged messages stay in _errors.
			var values = GetValuesFromParameter(attVal);
			var errorCount = _errors.Count;
			for (int index = 0; index < values.Count; index++)
			{
				// A width only sets the side widths. The style worked out from the width is
				// applied to the sides only when a style keyword follows.
				var borderWithTwips = GetBorderWidthUnits(values[index], ref borderLineStyle);
				if (_errors.Count > errorCount)
				{
					//not a width, try a color
					errorCount = _errors.Count;
					var borderOrColor = GetColorValues(values[index]);
					if (_errors.Count > errorCount)
					{
						//not a color, try a line style
						errorCount = _errors.Count;
						if (GetBorderLineStyle(borderWithTwips, values[index], ref borderLineStyle))
						{
							SetBorderLineStyle(borderLineStyle, attribute, border);
						}
						continue;
					}

					if (borderOrColor != Color.Empty)
					{
						_iRichText.ExternalMergeColor(borderOrColor, out int resultantColor);
					}
					SetBorderColor(borderOrColor, attribute, border);
					continue;
				}

				// Border fills every side's width through SetAll, while the side forms set just
				// their own side.
				if (borderWithTwips == -1)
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
							borderWidth.Top = borderWithTwips;
							break;

						case CssEnum.BorderRight:
							borderWidth.Right = borderWithTwips;
							break;

						case CssEnum.BorderBottom:
							borderWidth.Bottom = borderWithTwips;
							break;

						case CssEnum.BorderLeft:
							borderWidth.Left = borderWithTwips;
							break;

						case CssEnum.Border:
							borderWidth.SetAll(borderWithTwips);
							break;
					}
				}
			}
		}
		#endregion

		#region Integration Code Changes - Support
		/// <summary>
		/// Creates every collection and clears the table references. Counters and flags such as
		/// _tableCounter, _ulLevel and _isPreTag keep their current values.
		/// </summary>
		private void Initialize()
		{
			// Output is the buffer that DebugPrint appends to.
			_output = new StringBuilder();
			_errors = new ErrorLog();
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
			_charFormatStack = new Stack<CharacterProperties>();
		}

		/// <summary>
		/// Collapses each run of whitespace to one space. A leading space is dropped at the start
		/// of a paragraph, or when the previous run already ended with a space. For example, "
		/// Hello\n  world" at a paragraph start becomes "Hello world".
		/// </summary>
		private string ProcessInputText(string iString)
		{
			string resultString = __regexForStrippingWhiteSpaces.Replace(iString, " ");
			// Remembering the run lets spaces between separate text nodes collapse as well.
			if ((_lastParaString == null || _lastParaString.EndsWith(" ")) && resultString.StartsWith(" "))
				resultString = resultString.TrimStart();
			_lastParaString = resultString;
			return resultString;
		}

		/// <summary>
		/// Alignment codes are 0 for left, 1 for center, 2 for right and 3 for justify. Unknown
		/// values give 0.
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

				default:
					return 0;
			}
		}

		private static Color ParseRGBValues(string rgbColor)
		{
			int length = rgbColor.Length;
			const int rgbPrefixLength = 3;
			if (length <= rgbPrefixLength)
				return Color.Empty;
			// Strips the prefix, parentheses and spaces, so "rgb(255, 0, 0)" becomes "255,0,0".
			// Exactly three integer parts are required.
			StringBuilder s = new StringBuilder(rgbColor.Substring(3).Trim());
			s.Replace("(", string.Empty);
			s.Replace(")", string.Empty);
			s.Replace(" ", string.Empty);

			string[] rgbValues = s.ToString().Split(',');
			if (rgbValues.Length != 3)
				return Color.Empty;

			try
			{
				// A component outside 0 to 255 makes FromArgb throw ArgumentException, and the
				// result is then Color.Empty.
				int r = int.Parse(rgbValues[0], CultureInfo.InvariantCulture);
				int g = int.Parse(rgbValues[1], CultureInfo.InvariantCulture);
				int b = int.Parse(rgbValues[2], CultureInfo.InvariantCulture);
				return Color.FromArgb(r, g, b);
			}
			catch (FormatException ex)
			{
				Debug.WriteLine(ex);
			}
			catch (ArgumentException ex)
			{
				Debug.WriteLine(ex);
			}

			return Color.Empty;
		}

		/// <summary>
		/// Replaces the literal text "&amp;#160" left in the string with a plain space. Null
		/// becomes an empty string.
		/// </summary>
		private static string ConvertWhiteSpaces(string str)
		{
			if (str == null)
			{
				return string.Empty;
			}
			return str.Replace("&#160", " ");
		}

		/// <summary>
		/// Removes quotes only when the trimmed value both starts and ends with a single quote.
		/// Double quotes are left as they are.
		/// </summary>
		private static string RemoveSingleQuotes(string str)
		{
			if (string.IsNullOrEmpty(str) == false)
			{
				str = str.Trim();
				if (str.Length > 1)
				{
					char start = str[0];
					char end = str[str.Length - 1];
					if (start == SINGLE_QUOTE && end == SINGLE_QUOTE)
					{
						return str.Substring(1, str.Length - 2);
					}
				}
			}
			return str;
		}

		/// <summary>
		/// Shared and compiled once, since every text node is run through it.
		/// </summary>
		private static readonly Regex __regexForStrippingWhiteSpaces = new Regex(@"(\s)+", RegexOptions.Compiled);

		#endregion
		
		/// <summary>
		/// Holds the row, cell and nesting counters at the moment a nested table starts. The nested
		/// table's closing branch pops it off _cellStack.
		/// </summary>
		private struct TableCellPosition { internal int ColI; internal int RowI; internal int TableI; }
	}
}
