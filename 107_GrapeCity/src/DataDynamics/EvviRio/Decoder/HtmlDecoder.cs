/*
 * Turns an HTML fragment or stream into a sequence of calls on an ITextDecodeEvents target, which
 * builds the rich text. The input is first wrapped in a synthetic htmlRoot element and parsed into
 * an XmlDocument through WebPage. Decode then walks that tree depth-first. Each element's opening
 * effects run before its children and its closing effects run after them, while one CharFormat and
 * one ParaFormat are threaded through the recursion. Tag nesting state is kept in fields that
 * Initialize creates: bold, char-format and color stacks, margin and indent trackers, list levels,
 * ordered-list counters and table counters. Length conversions produce twips (1440 per inch).
 * Conversion failures are appended to _errors instead of being thrown.
 */
using System;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Net;
using System.Xml;
using DataDynamics.EvviRio.Decoder.Sgml;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using System.Diagnostics;
using System.Resources;
using System.Collections.Specialized;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Globalization;


namespace DataDynamics.EvviRio.Decoder
{
	/// <summary>
	/// Keeps mutable parsing state for one Decode pass. Decode never calls Initialize, so stacks,
	/// counters and caches left by an earlier pass are still present on a second call.
	/// </summary>
	internal class HtmlDecoder : IDisposable
	{
		#region Internal ------------------------------------------------------

		/// <summary>
		/// Leaves every collection field unset because Initialize is not called. TestInit must run
		/// before any parsing member is used on an instance built this way.
		/// </summary>
		public HtmlDecoder()
		{

		}

		/// <summary>
		/// Initialize runs first because Init writes to _errors when parsing fails. An
		/// ApplicationException is thrown when no XmlDocument could be produced, so a constructed
		/// decoder always holds a document.
		/// </summary>
		public HtmlDecoder(string htmlText)
		{
			Initialize();
			if (!Init(htmlText))
			{
				throw new ApplicationException("Couldnt initialize the HtmlDecoder");
			}
		}

		/// <summary>
		/// A null encoding becomes UTF-8 before the stream is read. The same encoding is then used
		/// both for the wrapper tags and for parsing the content.
		/// </summary>
		public HtmlDecoder(Stream stream, Encoding encoding)
		{
			if (encoding == null)
			{
				encoding = Encoding.UTF8;
			}
			Initialize();
			if (!Init(stream, encoding))
			{
				throw new ApplicationException("Couldnt initialize the HtmlDecoder");
			}
		}

		/// <summary>
		/// Returns an empty string, and caches it, when no text was captured. For string input the
		/// text is the normalized OuterXml of the parsed document, not the caller's original
		/// markup.
		/// </summary>
		internal string HtmlText
		{
			get
			{
				return _htmlText ?? (_htmlText = "");
			}
		}

		/// <summary>
		/// Collects the lines written by DebugPrint. That method is conditional on DEBUG, so in
		/// other builds the builder stays empty.
		/// </summary>
		internal StringBuilder Output
		{
			get { return _output; }
		}
		#endregion Internal ----------------------------------------------------

		#region Public --------------------------------------------------------
		public string FilePath
		{
			get { return this._filePath; }
			set { this._filePath = value; }
		}

		/// <summary>
		/// Consulted first by GetImageAfterException when an image source cannot be opened as an
		/// absolute URI or local file.
		/// </summary>
		internal ResourceLocator ResourceLocator { get; set; }


		// IDisposable
		public void Dispose()
		{
			this.Dispose(true);

			// Prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Does nothing when any error was recorded during construction, for example a failed XML
		/// parse. The width is taken in inches: ConvertHtmlUnitsToTwips multiplies it by 1440 to
		/// resolve percentages, and tables receive it as RealWidth in inches. For example, width
		/// 6.5 makes "50%" equal to 4680 twips.
		/// </summary>
		public void Decode(ITextDecodeEvents target, float width)
		{
			if (_errors.Count > 0)
				return ;

			if (target == null)
				throw new ArgumentNullException("target", "target is null");
			_iRichText = target;
			_width = width;
			ParseHtml();
		}
		#endregion Public -----------------------------------------------------

		#region Testing -------------------------------------------------------
		public void TestInit()
		{
			TestInit(null);
		}
		/// <summary>
		/// Prepares a fresh RichText target and the given document so single nodes can be driven
		/// through TestParseHtmlNode. TestParseHtml also needs a non-null document, because
		/// ParseHtml reads its DocumentElement.
		/// </summary>
		public void TestInit(XmlDocument doc)
		{
			Initialize();
			_iRichText = new RichText();
			_xmlDocument = doc;
		}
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
		/// Is null whenever the current target is some other ITextDecodeEvents implementation.
		/// </summary>
		public RichText RichText_ForTestsOnly
		{
			get { return (_iRichText as RichText); }
		}
		#endregion Testing ----------------------------------------------------


		#region Implementation ------------------------------------------------
		private bool Init(string htmlText)
		{
			return Init(htmlText, null, null);
		}

		/// <summary>
		/// Reads the whole stream into memory and places it between encoded htmlRoot tags, so
		/// several top-level elements or bare text still form one XML document. The buffer is sized
		/// from stream.Length, so the stream must report its length. The memory stream is rewound
		/// before it is passed on, so that WebPage reads from the first byte.
		/// </summary>
		private bool Init(Stream stream, Encoding encoding)
		{
			// The wrapper tags are encoded with the content's encoding so that the combined byte
			// sequence decodes consistently.
			Byte[] openingTag = (encoding ?? Encoding.UTF8).GetBytes("<htmlRoot>");
			Byte[] closingTag = (encoding ?? Encoding.UTF8).GetBytes("</htmlRoot>");
			if (encoding == null)
			{
				encoding = Encoding.UTF8;
			}

			MemoryStream memStr = new MemoryStream();

			Byte[] streamByteArray = new Byte[stream.Length];
			stream.Read(streamByteArray, 0, streamByteArray.Length);

			Byte[] newStream = new Byte[openingTag.Length + streamByteArray.Length + closingTag.Length];

			System.Array.Copy(openingTag, 0, newStream, 0, openingTag.Length);
			int index = openingTag.Length;
			System.Array.Copy(streamByteArray, 0, newStream, index, streamByteArray.Length);
			index = index + streamByteArray.Length;
			System.Array.Copy(closingTag, 0, newStream, index, closingTag.Length);
			memStr.Write(newStream, 0, newStream.Length);
			memStr.Position = 0;
			return Init(null, memStr, encoding);
		}

		/// <summary>
		/// Both public entry paths end here. A non-null htmlInput takes precedence over the stream.
		/// The method returns false when GetXmlDocument yields null or when an XmlException
		/// escapes. Any other exception type passes through to the constructor's caller.
		/// </summary>
		private bool Init(string htmlInput, Stream stream, Encoding encoding)
		{
			bool success = false;
			try
			{
				_xmlDocument = GetXmlDocument(htmlInput, stream, encoding);
				if (_xmlDocument == null)
				{
					success = false;
					return success;
				}
				if (htmlInput != null)
				{
					_htmlText = _xmlDocument.OuterXml;
				}
				success = true;
			}
			catch (System.Xml.XmlException xe)
			{
				// Recording the stack trace here also turns every later Decode call into a no-op.
				_errors.Add("XMLException: Error while reading and loading the doc: Init(): " + xe.StackTrace);
				StringBuilder strBuilder = new StringBuilder();
				string strErr = "The document failed to load. The possible reasons could be: ";
				strBuilder.Append(strErr);
				strErr = "<, > & should be encoded as html entity; ";
				strBuilder.Append(strErr);
				strErr = "The tags should be enclosed within matching < and >.; ";
				strBuilder.Append(strErr);
				strErr = "Html tags has to be closed with the end tag </tag> ;";
				strBuilder.Append(strErr);
				strErr = "Tags are case sensitive. the start and end tag should match in case sensitivity;";
				strBuilder.Append(strErr);
				strErr = "The error occured @lineNumber: " + xe.LineNumber.ToString() + " @position: " + xe.LinePosition.ToString();
				strBuilder.Append(strErr);
				success = false;
			}
			return success;
		}



		/// <summary>
		/// Chooses the string path when text is given and the stream path otherwise. Both encoding
		/// branches call the same overload, and a null stream with null text yields null.
		/// </summary>
		private XmlDocument GetXmlDocument(string htmlInput, Stream stream, Encoding encoding)
		{
			XmlDocument xmlDocument = null;
			if (htmlInput != null)
			{
				xmlDocument = VerifyInput(htmlInput);
			}
			else if (stream != null)
			{
				if (encoding != null)
				{
					xmlDocument = VerifyInput(stream, encoding);
				}
				else
				{
					xmlDocument = VerifyInput(stream, null);
				}
			}
			
			return xmlDocument;

		}


		/// <summary>
		/// Adds the same htmlRoot wrapper as the stream path, so ParseHtml can always iterate
		/// DocumentElement.ChildNodes. Only XmlException is turned into a recorded error and a null
		/// result.
		/// </summary>
		private XmlDocument VerifyInput(string html)
		{
			const string encloseAllInARootNodeStart = "<htmlRoot>";
			const string encloseAllInARootNodeEnd = "</htmlRoot>";

			StringBuilder sb = new StringBuilder();
			sb.Append(encloseAllInARootNodeStart);
			sb.Append(html);
			sb.Append(encloseAllInARootNodeEnd);
			string sourceString = sb.ToString();
			try
			{
				var webPage = new WebPage(sourceString);
				return webPage.Document;
			}
			catch (XmlException xe)
			{
				_errors.Add("Verification Failed: " + xe.StackTrace.ToString());
			}
			return null;
		}

		/// <summary>
		/// Does not add the root wrapper itself, because Init(Stream, Encoding) has already done
		/// so. On success _htmlText becomes the document's OuterXml; on failure it is cleared.
		/// </summary>
		private XmlDocument VerifyInput(Stream stream, Encoding encoding)
		{
			try
			{
				WebPage webPage = new WebPage(stream, encoding);
				this._htmlText = webPage.Document.OuterXml;
				return webPage.Document;
			}
			catch (System.Xml.XmlException xe)
			{
				_htmlText = "";
				_errors.Add("Verification Failed: " + xe.StackTrace.ToString());
			}
			return null;
		}
		#endregion Implementation ---------------------------------------------


		#region Parser Implementation -----------------------------------------
		/// <summary>
		/// ParseHTML acts as a pseudo RTF generator
		/// instead of generating RTF it makes the 
		/// respective IRichText calls. 
		/// RichText objects overrides only a super 
		/// set of IRichText class.
		/// </summary>
		private void ParseHtml()
		{
			// Sets up the baseline formats that every top-level node inherits. Black is merged as
			// the text color, the default font is merged and cached, and the size is that of HTML
			// size 3. Paragraph spacing is zero, and one 360-twip (quarter-inch) tab stop is
			// added. Only XmlException is caught, so the HTMLDocumentException thrown for a br
			// with content leaves Decode.
			try
			{
				// create charFormat structures
				CharFormat charFormat = new CharFormat();
				ParaFormat paraFormat = new ParaFormat();
				ITextDecodeEvents recipient = this._iRichText;

				// Default text color
				int colorIndex;
				recipient.ExternalMergeColor(System.Drawing.Color.Black, out colorIndex);
				charFormat.textColor = (short)colorIndex;

				FontEntry fontEntry = new FontEntry();
				fontEntry.m_faceName = DEFAULT_HTML_FONT;
				int fontIndex;
				recipient.ExternalMergeFont(fontEntry, out fontIndex);
				// Caching the index lets a later font face or font-family with the same name reuse
				// it without merging the font again.
				_fontNameToIndexMap[fontEntry.m_faceName] = fontIndex;
				charFormat.iFontIndex = (short)fontIndex;
				
				// HTML size 3 maps to 24, the same value that a CSS font-size of 12pt produces in
				// SetStyleAttributes (240 twips × 0.75 / 7.5).
				charFormat.fontSizeH = (short)ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE);
				paraFormat.dyaBefore = 0;
				paraFormat.dyaAfter = 0;

				paraFormat.dxTab = new List<int>();
				paraFormat.tabDesc = new List<byte>();
				// dxTab and tabDesc are parallel lists, so each added stop is paired with a
				// descriptor byte of 0. 360 twips is a quarter inch.
				paraFormat.dxTab.Add(360);
				paraFormat.tabDesc.Add((byte)0);
				foreach (XmlNode node in this._xmlDocument.DocumentElement.ChildNodes)
				{
					ParseHtmlNode(node, charFormat, paraFormat, false, false, false);
				}
			}
			catch (System.Xml.XmlException xe)
			{
				_errors.Add("Error in ParseHtml(): " + xe.StackTrace.ToString());
			}
		}

		/// <summary>
		/// ParseHtmlNode parses the tree structure
		/// of the input xml (self contained html -- xhtml)
		/// generates the respective dynamic calls to IRichText
		/// </summary>
		/// <param name="node">The node that has to be parsed</param>
		/// <param name="charFormat">The characFormat that has to be passed to  IRichText operations</param>
		/// <param name="paraFormat">The paraFormat that has to be passed to IRichText operations</param>
		/// <param name="isChpDirty">Does the char format has to be synched</param>
		/// <param name="isParDirty">Does the para format has to be synched</param>
		/// <param name="wasUnderlined">Is underlined</param>
		private void ParseHtmlNode(XmlNode node, CharFormat charFormat, ParaFormat paraFormat, bool isChpDirty, bool isParDirty, bool wasUnderlined)
		{
			// Works in three phases. The switch applies a tag's opening effects to the shared
			// formats and fields. The children are then parsed with the possibly changed formats
			// and dirty flags. Finally, a chain of tag-specific blocks undoes those effects.
			// charFormat is restored only by those explicit pops and resets, so every push in the
			// switch needs a matching pop below. The dirty flags are local copies, which tell the
			// first text node under this element to resend its formats.
			Image tempImage = null;
			PictInfo picInfo = null;
			if (node == null)
				return;
			// XmlNode names for text and comment nodes are "#text" and "#comment". Lowercasing and
			// trimming make tag matching case-insensitive.
			string tagName = node.Name.ToLower(CultureInfo.InvariantCulture).Trim();
			// Set only by tags that push _colorIndexStack (body, font, p), so that exactly those
			// tags pop the color after their children.
			bool handled = false;
			// Set when this element itself starts underlining, through u or a text-decoration of
			// underline. It is combined with wasUnderlined so that closing blocks clear underline
			// only when no ancestor had turned it on.
			bool isUnderlined = false;
			switch (tagName)
			{
				case "#text":
					// Text inside title produces nothing. The flag is cleared again in the title
					// closing block.
					if (_isTitleTag)
						break;
					
					string inputStr = node.InnerText.ToString();
					char[] charArr = inputStr.ToCharArray();
					
					// Bold from an enclosing b, strong or heading is re-read from the top of the
					// bold list. This lets text that follows a closed inner b inside a heading
					// become bold again.
					if (_boldTagForHTagsList.Count >= 1)
					{
						charFormat.bBold = (bool)_boldTagForHTagsList[_boldTagForHTagsList.Count - 1];
						isChpDirty = true;
					}

					// Text placed directly inside ul or ol but outside an li is indented a quarter
					// inch (".25in" becomes 1440 × 0.25 = 360 twips) and starts a new paragraph.
					// The #text closing block subtracts the same 360.
					if (_ulLevel + _olLevel > 0 && !_isLiTag)
					{
						int bulletdxaLeft = (int)ConvertHtmlUnitsToTwips(".25in");
						paraFormat.dxaLeft += bulletdxaLeft;
						EndParagraph();
					}

					// Together with the next two checks, this sends both formats when nothing is
					// dirty, and otherwise only the dirty ones. Every text node therefore syncs at
					// least one format before inserting.
					if (!isChpDirty && !isParDirty)
					{
						this._iRichText.SyncCharFormat(charFormat);
						this._iRichText.SyncParaFormat(paraFormat);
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
					// Outside pre, whitespace runs collapse to one space and a leading space is
					// dropped when the previous text ended with one. The literal "&#160" sequence
					// is replaced by a space. Text that becomes empty inserts nothing.
					if (!_isPreTag)
					{
						inputStr = ProcessInputText(inputStr);
						inputStr = ConvertWhiteSpaces(inputStr);
						if (inputStr.Length == 0)
							break;
                        ((RichText) _iRichText).ExternalInsertString(inputStr);
					}
					else
					{
						// Inside pre, one leading CRLF is dropped and the rest is split on '\r'.
						// The pieces after the first keep the '\n' that followed each '\r'. For
						// example, "\r\nab\r\ncd" becomes "ab" and "\ncd".
						string cr = char.ToString('\r') + char.ToString('\n');
						inputStr = ConvertWhiteSpaces(inputStr);
						if (inputStr.StartsWith(cr))
							inputStr = inputStr.Remove(0, 2);
						string[] paraStrings = inputStr.Split('\r');
						for (int j = 0; j < paraStrings.Length; j++)
						{
							string paraString = paraStrings[j];
							if (paraString == null)
								continue;
							// Note::: 
							// In <pre> tags the text terminated by a 
							// '\r' or envirionment.newline should not 
							// be split into different paragraphs
							if (j == 0)
							{
								if (paraString.Length != 0)
								{
                                    ((RichText) _iRichText).ExternalInsertString(paraString);
									_iRichText.SyncParaFormat(paraFormat);
								}
							}
							else
							{
								// Pieces after the first are written with zero spacing before and
								// after. A non-empty piece syncs before inserting, while an empty
								// piece inserts and then syncs.
								if (paraString.Length != 0)
								{
									paraFormat.dyaAfter = 0;
									paraFormat.dyaBefore = 0;
									_iRichText.SyncParaFormat(paraFormat);
                                    ((RichText) _iRichText).ExternalInsertString(paraString);

								}
								else
								{
									paraFormat.dyaAfter = 0;
									paraFormat.dyaBefore = 0;
                                    ((RichText) _iRichText).ExternalInsertString(paraString);
									_iRichText.SyncParaFormat(paraFormat);
								}
							}

						}
					}
					break;
				// Each heading sends the pending formats and ends the current paragraph so that
				// the heading starts fresh. It saves the char format for the closing block and
				// sets bold through the bold list. Sizes come from the 1–7 table: h1 is size 6
				// (48), h2 is 5 (36), h3 is 4 (27), h4 is 3 (24), h5 is 2 (20), and h6 and h7 are
				// 1 (15).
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
				// h7 uses the same size as h6, since size 1 is the smallest entry in the table.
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

				case "title":
					_isTitleTag = true;
					break;
				// Comment, meta and head produce nothing themselves. The children of head, such as
				// title, are still walked by the loop below.
				case "#comment":
					break;

				case "meta":
					break;
				case "head":
					break;
				// Inserts a carriage return and marks the paragraph format dirty. The closing
				// block then ends the paragraph with zero space after it. A br with any child node
				// makes the child loop throw.
				case "br":
					isParDirty = true;
					((RichText)_iRichText).ExternalInsertChar('\r');
					break;

				// Pushes the current color so the closing phase can pop it. The text attribute
				// becomes the current color through ExternalMergeColor. leftmargin is converted to
				// twips and sent to SetLeftMargin.
				case "body":
					handled = true;
					_colorIndexStack.Push(charFormat.textColor);
					picInfo = new PictInfo();
					foreach (XmlAttribute att in node.Attributes)
					{
						string attName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
						if (attName == "bgcolor")
						{
							Color bgColor = GetColorValues(att.Value);
						}
						else if (attName == "text")
						{
							Color textColor = GetColorValues(att.Value);
							if (textColor != Color.Empty)
							{
								int colorIndex;
								_iRichText.ExternalMergeColor(textColor, out colorIndex);
								charFormat.textColor = (short)colorIndex;
							}
							isChpDirty = true;
						}
						else if (attName == "topmargin")
						{
							int topMargin = (int)ConvertHtmlUnitsToTwips(att.Value);
						}
						else if (attName == "leftmargin")
						{
							int leftMargin = (int)ConvertHtmlUnitsToTwips(att.Value);
							_iRichText.SetLeftMargin(leftMargin);
						}
						else if (attName == "background")
						{
							tempImage = GetImageInfoFromImgTag(att, out picInfo.pictType);
						}
					}

					break;

				// Saves both the color and the whole char format, so that the closing block
				// restores face, size and color together. A face name that is already cached
				// reuses its index; otherwise the font is merged once and then cached.
				case "font":
					FontEntry fontEnt = new FontEntry();
					_colorIndexStack.Push(charFormat.textColor);
					handled = true;
					PushCharFormatState(charFormat);
					foreach (XmlAttribute att in node.Attributes)
					{
						string attName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
						if (attName == "face")
						{
							fontEnt.m_faceName = att.Value;
							if (_fontNameToIndexMap.Contains(fontEnt.m_faceName))
							{
								charFormat.iFontIndex = (short)(int)_fontNameToIndexMap[fontEnt.m_faceName];
								isChpDirty = true;
							}
							else
							{
								int tempIndex = 0;
								_iRichText.ExternalMergeFont(fontEnt, out tempIndex);
								_fontNameToIndexMap[fontEnt.m_faceName] = tempIndex;
								charFormat.iFontIndex = (short)tempIndex;
								isChpDirty = true;
							}
						}
						else if (attName == "size")
						{
							// Treats the number as an HTML size 1–7. "+1" becomes 3 + 1 = 4, which
							// is 27. "10" is clamped to 7, which is 72.
							charFormat.fontSizeH = (short)ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(att.Value, BASE_FONT_SIZE, charFormat);
						}
						else if (attName == "color")
						{
							this.HandleMiscellaneous(CssEnum.Color, att.Value, ref charFormat, ref isChpDirty, ref paraFormat, ref isParDirty);
						}
						else if (attName == "style")
						{
							// A style on font records the current left indent in
							// _textIndentListInFontTag. While that list is not empty, text-indent
							// in any nested style is ignored.
							this.SetStyleAttributes(att, BASE_FONT_SIZE, paraFormat, charFormat, fontEnt, out isChpDirty, out isParDirty, out isUnderlined, "font");
							_textIndentListInFontTag.Add(paraFormat.dxaLeft);
							isParDirty = true;
						}
					}
					// Forced on because SetStyleAttributes resets its out flags to false before it
					// applies anything.
					isChpDirty = true;
					break;

				// The char format is saved even without a style attribute, because the span
				// closing block always pops it.
				case "span":
					PushCharFormatState(charFormat);
					XmlAttribute styleAttribute = node.Attributes["style"];
					if (styleAttribute != null)
					{
						SetStyleAttributes(styleAttribute, BASE_FONT_SIZE, paraFormat, charFormat, null, out isChpDirty, out isParDirty, out isUnderlined, "span");
						isChpDirty = true;
					}
					break;

				// The char format is saved only outside pre, and the closing block pops it under
				// the same condition, so the stack stays balanced. The paragraph break before a p
				// depends on its siblings. A run of consecutive p elements breaks only before the
				// first. Later ones rely on the EndParagraph in the previous p's closing block.
				case "p":
					handled = true;
					_colorIndexStack.Push(charFormat.textColor);
					if (!_isPreTag)
					{
						PushCharFormatState(charFormat);
					}
					ResetParaformatAfterBefore(ref paraFormat, -1);
					if(node.NextSibling != null && node.NextSibling.Name == "p")
					{
						if (node.PreviousSibling != null && node.PreviousSibling.Name != "p")
						{
							_iRichText.SyncParaFormat(paraFormat);
							_iRichText.SyncCharFormat(charFormat);
							EndParagraph();

							if (_isLiTag)
							{
								paraFormat.dxaFirst = 0;
							}
						}
					}
					else if (node.PreviousSibling != null )
					{
						if (node.PreviousSibling.Name != "p" && !HasSiblingListTag(node,false))
						{
							_iRichText.SyncParaFormat(paraFormat);
							_iRichText.SyncCharFormat(charFormat);
							EndParagraph();

							if (_isLiTag)
							{
								paraFormat.dxaFirst = 0;
							}
						}
					}
					else if (!_isLiTag && _table == null)
					{
						_iRichText.SyncParaFormat(paraFormat);
						_iRichText.SyncCharFormat(charFormat);
						EndParagraph();
					}
					foreach (XmlAttribute att in node.Attributes)
					{
						string attName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
						string attVal;
						switch(attName)
						{
							case "align":
								attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
								paraFormat.jc = (byte) GetParaAlignment(attVal);
								break;

							case "style":
								SetStyleAttributes(att, BASE_FONT_SIZE, paraFormat, charFormat, null, out isChpDirty, out isParDirty, out isUnderlined, "p");
								isChpDirty = true;
								break;
						}
					}
					// Spacing defaults to PARAGRAPH_SPACING (114 twips) unless a margin or
					// line-height style has left an entry in a tracker list. Inside pre it is
					// forced to zero.
					if (_marginTopTracker.Count < 1)
					{
						paraFormat.dyaBefore = PARAGRAPH_SPACING;
					}
					if (_marginBottomTracker.Count < 1)
					{
						paraFormat.dyaAfter = PARAGRAPH_SPACING;
					}
					if (_isPreTag)
					{
						paraFormat.dyaBefore = 0;
						paraFormat.dyaAfter = 0;
					}

					isParDirty = true;
					isChpDirty = true;

					break;
				// Ends the current paragraph and centers (jc 1) everything up to the closing tag.
				// The closing block ends that paragraph and returns jc to 0.
				case "center":
					paraFormat.dyaBefore = 0;
					paraFormat.dyaAfter = 0;
					EndParagraph();
					paraFormat.jc = 1;
					isParDirty = true;
					isChpDirty = true;
					break;

				// A goal size of -1 means the natural size of the image is used. That size is
				// pixels × 15 twips, so a 200-pixel-wide image becomes 3000 twips. When no image
				// could be loaded, an error is recorded and nothing is inserted.
				case "img":
					picInfo = new PictInfo();
					picInfo.goalHeight = -1;
					picInfo.goalWidth = -1;
					foreach (XmlAttribute att in node.Attributes)
					{
						string attName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
						string attVal;
						switch (attName)
						{
							case "src":
								tempImage = GetImageInfoFromImgTag(att, out picInfo.pictType);
								break;

							case "align":
								attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
								paraFormat.jc = (byte) GetParaAlignment(attVal);
								isParDirty = true;
								break;

							case "height":
								attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
								// A bare number and a number with px are both read as pixels:
								// "100" becomes 1500 twips. Any other form records an error and
								// yields 3000.
								int height = ConvertImgUnitsToTwips(attVal, BASE_FONT_SIZE);
								picInfo.goalHeight = height;
								break;

							case "width":
								attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
								int width = ConvertImgUnitsToTwips(attVal, BASE_FONT_SIZE);
								picInfo.goalWidth = width;
								break;

							case "hspace":
								attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
								int hspace = ConvertImgUnitsToTwips(attVal, BASE_FONT_SIZE);
								break;

							case "vspace":
								attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
								int vspace = ConvertImgUnitsToTwips(attVal, BASE_FONT_SIZE);
								break;
						}
					}
					if (tempImage == null)
					{
						_errors.Add("img == null");
						break;
					}
					if (picInfo.goalWidth == -1)
					{
						picInfo.goalWidth = tempImage.Width * 15;
					}
					if (picInfo.goalHeight == -1)
					{
						picInfo.goalHeight = tempImage.Height * 15;
					}
					// fSpec stays 1 while the picture is inserted. The img closing block sets it
					// back to 0 and returns a non-left alignment to left.
					charFormat.fSpec = 1;
					_iRichText.SyncCharFormat(charFormat);
					_iRichText.SyncParaFormat(paraFormat);
					_iRichText.InsertPicture(tempImage, picInfo);
					break;

				// start of small tag tag
				case "small" :
					// Nothing is pushed here. The closing block sets the size back to HTML size 3
					// instead of restoring the size that was in effect before.
					charFormat.fontSizeH = (short) ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE - 1);
					isChpDirty = true;
					break;

				// start of <big> tag
				case "big":
					// Steps up one entry in the ladder 15, 20, 24, 27, 36, 48, 72. The closing
					// block pops the saved format.
					PushCharFormatState(charFormat);
					charFormat.fontSizeH = (short) GetNextFontSizeforHTags(charFormat.fontSizeH);
					isChpDirty = true;
					break;

				case "sup":
					// supersubscript is 1 for superscript and 2 for subscript. The closing blocks
					// reset it to 0.
					charFormat.supersubscript = 1;
					isChpDirty = true;
					break;

				case "sub":
					charFormat.supersubscript = 2;
					isChpDirty = true;
					break;

				case "pre":
					// All tags that are in this scope should
					// act like they are literals and should not be evaluated
					// as Tags
					_isPreTag = true;
					// While the flag is set, text keeps its line structure, and p neither pushes
					// nor pops the char format. The font switches to the pre-tag font at HTML size
					// 2, which is 20. That font index is merged but not added to the name cache.
					_iRichText.SyncCharFormat(charFormat);
					EndParagraph();
					
					PushCharFormatState(charFormat);
					FontEntry fontEntry = new FontEntry();
					fontEntry.m_faceName = DEFAULT_PRE_TAG_FONT;
					int tempVal = 0;
					_iRichText.ExternalMergeFont(fontEntry, out tempVal);
					charFormat.iFontIndex = (short) tempVal;
					charFormat.fontSizeH = (short) ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(DEFAULT_PRE_TAG_FONTSIZE.ToString(CultureInfo.InvariantCulture), DEFAULT_PRE_TAG_FONTSIZE, charFormat);
					isChpDirty = true;
					isParDirty = true;

					break;

				case "u":
					// The closing blocks for u, p, span, font, table and td clear underline only
					// when this element began it.
					charFormat.underlineStyle = 1;
					isChpDirty = true;
					isUnderlined = true;
					break;

				case "strike":
					charFormat.bStrike = true;
					isChpDirty = true;
					break;

				case "strong":
					// strong and b push true onto the bold list. Their closing blocks remove that
					// entry.
					charFormat.bBold = true;
					isChpDirty = true;
					_boldTagForHTagsList.Add(charFormat.bBold);
					break;
				case "b":
					charFormat.bBold = true;
					isChpDirty = true;
					_boldTagForHTagsList.Add(charFormat.bBold);
					break;
				case "i":
				case "em":
					// The closing block turns italic off rather than restoring it, so italic set
					// by an outer element also ends there.
					charFormat.bItalic = true;
					isChpDirty = true;
					break;

				case "li":
					// Starts a list item. Spacing is zeroed, the previous paragraph is ended, and
					// the hanging indent for the current nesting depth is applied. A type
					// attribute of disc, circle or square selects bullet 0, 1 or 2. Without one,
					// the bullet follows the ul depth: level 1 uses 0, level 2 uses 1, level 3
					// uses 2.
					_isLiTag = true;
					ResetParaformatAfterBefore(ref paraFormat, 0);
					EndParagraph();
					ApplyListParaBounds(paraFormat);
					int fontIndex;
					fontIndex = charFormat.iFontIndex;
					// See if there is a type attribute present
					// If type attribute is present, see if it is valid
					int bulletType = -1;
					int startNumber = -1;
					foreach (XmlAttribute att in node.Attributes)
					{
						string attName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
						switch (attName)
						{
							case "type":
								bulletType = GetBulletTypeForLITag(att.Value);
								break;

							case "value":
								startNumber = ValidateOLStartTypeAttribute(att.Value);
								break;
						}
					}
					// Pushes one less than the value attribute, so that the next increment in the
					// numbering code lands on the requested number.
					if (-1 != startNumber)
					{
						_olStack.Push(startNumber - 1);
					}
					if (bulletType == -1)
					{
						bulletType = _ulLevel - 1;
					}
					if (node.ParentNode != null)
					{
						if (node.ParentNode.Name == "ul")
						{
							char bullet;
							int bulletFontIndex = GetCurrentFontIndex(bulletType, out bullet);
							charFormat.iFontIndex = (short) bulletFontIndex;
							_iRichText.SyncCharFormat(charFormat);
							((RichText)_iRichText).ExternalInsertChar(bullet);
							((RichText)_iRichText).ExternalInsertChar('\t');

						}
						else if (node.ParentNode.Name == "ol")
						{
							// Should take care of number sequences
							int temp = 0;
							// The first item after an ol (counter 0) uses the top of _olStack as
							// it stands. Each later item peeks, adds one and pushes, so the stack
							// grows by one entry per item. _olNumericCounter tracks how many
							// entries must be popped when the list closes.
							if (_olNumericCounter == 0)
							{
								if (_olStack.Count > 0)
								{
									temp = (int)_olStack.Peek();
								}
							}
							else
							{
								if (_olStack.Count > 0)
								{
									temp = (int)_olStack.Peek();
									temp++;
									_olStack.Push(temp);
								}
							}

							// 49 is the code of '1'. The type map can replace it with 'a', 'A',
							// 'i' or 'I' for the current level.
							int baseChar = 49;  // Start with Integer typeType
							if (_bulletMapPerLevel.Count > 0)
							{
								if (_bulletMapPerLevel.ContainsKey(_olLevel))
								{
									baseChar = (int)_bulletMapPerLevel[_olLevel];
								}
							}
							if (isChpDirty)
							{
								_iRichText.SyncCharFormat(charFormat);
								isChpDirty = false;
							}

                            // Values are stored as character codes. With type 1, the first item is
                            // 49, shown as '1'. The tenth item is 58, which is not a digit, so 58
                            // − 49 + 1 = 10 is written out. A numeric start such as 3 is below 49
                            // and is written as "3".
                            if(baseChar == 'I' || baseChar == 'i')
                            {
                                string tempStr = GetInputStringForRomanNumbering(temp, baseChar);
                                ((RichText)_iRichText).ExternalInsertString(tempStr);
                            }
                            else if(baseChar == 49 )
                            {
                                char tempChar = (char)temp;
                                if(char.IsDigit(tempChar))
                                    ((RichText)_iRichText).ExternalInsertChar(tempChar);
                                else
                                {
                                    string tempStr = null;
                                    if(temp - baseChar <= 0)
                                    tempStr = Convert.ToString(temp);
                                    else
                                        tempStr = Convert.ToString(temp - baseChar + 1);
                                    ((RichText)_iRichText).ExternalInsertString(tempStr);
                                }
                                    
                            }
                            else
                            {
                                // With type a, items 97 to 122 are inserted directly as letters.
                                // Item 123 is not a letter, so it goes to
                                // GetCurrentBulletFromChar, which returns "aa".
                                char tempChar = (char)temp;
                                if(char.IsLetter(tempChar))
                                    ((RichText)_iRichText).ExternalInsertChar(tempChar);
                                else
                                {
                                    string tempStr = GetCurrentBulletFromChar(temp, baseChar);
                                    ((RichText)_iRichText).ExternalInsertString(tempStr);
                                }
                            }
							((RichText)_iRichText).ExternalInsertString(".");
							((RichText)_iRichText).ExternalInsertChar('\t');

							// Counts the items of the current ol, including the first one, which
							// pushed nothing.
							_olNumericCounter = _olNumericCounter + 1;
						}
						else
						{
							char bullet;
							int bulletFontIndex = GetCurrentFontIndex(bulletType, out bullet);
							charFormat.iFontIndex = (short) bulletFontIndex;
							_iRichText.SyncCharFormat(charFormat);
							((RichText)_iRichText).ExternalInsertChar(bullet);
							((RichText)_iRichText).ExternalInsertChar('\t');
						}
					}
					// Restores the font that was replaced for the bullet glyph, so the item's text
					// keeps the surrounding font.
					charFormat.iFontIndex = (short)fontIndex;
					isParDirty = true;
					isChpDirty = true;
					break;

				// Opens an ordered list. The level is raised and the validated type character is
				// stored per level. The value entries of any enclosing list are collapsed to its
				// last value. Then either the start number or the type character is pushed as this
				// list's base.
				case "ol":
					ResetParaformatAfterBefore(ref paraFormat, 0);
					_olLevel = _olLevel + 1;
					int bType = '1';
					startNumber = -1;
					foreach (XmlAttribute att in node.Attributes)
					{
						string attName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
						switch (attName)
						{
							case "type":
								// Take char type and store it 
								// in the appropriate hashtable
								bType = ValidateOLTagTypeAttribute(att.Value);
								break;

							case "start":
								startNumber = ValidateOLStartTypeAttribute(att.Value);
								break;
						}
					}
					if (!_bulletMapPerLevel.ContainsKey(_olLevel))
					{
						_bulletMapPerLevel.Add(_olLevel, bType);
					}
					else
					{
						_bulletMapPerLevel[_olLevel] = bType;
					}
					// Example: an outer list with two items has stack [49, 50] and counter 2. Both
					// entries are popped and 50 is pushed back, so the outer list can continue
					// from 2 after this list closes.
					if (_olNumericCounter > 0)
					{
						// Save the number
						int tempPreviousValue = 0;
						if (_olStack.Count > 0)
							tempPreviousValue = (int)_olStack.Peek();
						for (int p = 0; p < _olNumericCounter; p++)
						{
							if (_olStack.Count > 0)
							{
								_olStack.Pop();
							}
						}
						_olStack.Push(tempPreviousValue);			// Push the previous value back to the stack
					}
					if (startNumber != -1)
					{
						_olStack.Push(startNumber);
					}
					else
					{
						_olStack.Push(bType);
					}

					_olNumericCounter = 0;	// Reset string counter

					// With the default half-inch step, the first list stop is 1080 twips and each
					// further one adds 720 (1800, 2520). A stop is added only when it is not
					// already present.
					_tabStopCounter = SetTabstopForListItems(DEFAULT_TAB_STOP, _tabStopCounter);
					if (!paraFormat.dxTab.Contains((short)_tabStopCounter))
					{
						paraFormat.dxTab.Add((short)_tabStopCounter);
						paraFormat.tabDesc.Add((byte)0);
					}
					ApplyListParaBounds(paraFormat);
					isChpDirty = true;
					isParDirty = true;
					break;

				case "ul":
					ResetParaformatAfterBefore(ref paraFormat, 0);
					_ulLevel = _ulLevel + 1;
					_tabStopCounter = SetTabstopForListItems(DEFAULT_TAB_STOP, _tabStopCounter);
					if (!paraFormat.dxTab.Contains((short)_tabStopCounter))
					{
						paraFormat.dxTab.Add((short)_tabStopCounter);
						paraFormat.tabDesc.Add((byte)0);
					}
					ApplyListParaBounds(paraFormat);
					isChpDirty = true;
					isParDirty = true;
					break;

				// _tableCounter is -1 outside tables, so the outermost table raises it to 0 and
				// takes the else branch. A table inside a cell or another table is not emitted as
				// a table. Its indices are saved on _cellStack, and its rows and cells are
				// skipped, so its text flows into the enclosing cell.
				case "table":
					_tableCounter = _tableCounter + 1;
					if (_cell != null || _tableCounter >= 1)
					{
						NestedCellIndex temp;
						temp.RowI = _rowCounter;
						temp.ColI = _cellCounter;
						temp.TableI = _tableCounter;
						_cellStack.Push(temp);
						_rowCounter = -1;
						_cellCounter = -1;
					}
					else
					{
						// For the outermost table, the paragraph is ended and the char format
						// saved before the attributes are applied. ExternalTableStart runs only
						// after all attributes are set.
						EndParagraph();
						PushCharFormatState(charFormat);
						_table = new WPTable(true);
						foreach (XmlAttribute att in node.Attributes)
						{
							string attName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
							string attVal;
							switch (attName)
							{
								case "align":
									attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
									_table.jc = (byte) GetParaAlignment(attVal);
									break;

								case "width":
									// With table
									float width = ConvertHtmlUnitsToTwips(att.Value) / TWIPS_PER_INCH;
									_table.Attributes.Width.Value = width;
									_table.Attributes.Width.Type = UnitType.Inch;
									_table.RealWidth.Value = width;
									_table.RealWidth.Type = UnitType.Inch;
									break;

								case "cellspacing":
									_hasSpacingChanged = true;
									// Percentages here use BASE_FONT_SIZE (3) as the base, and
									// pixel values become inches: "2" gives 30 twips, about 0.021
									// inch.
									float inches = ConvertHtmlUnitsToTwips(att.Value, BASE_FONT_SIZE) / TWIPS_PER_INCH;
									this._table.Attributes.CellSpacing.Value = inches;
									break;

								case "cellpadding":
									_table.m_bUpdateCellPadding = true;
									_hasPaddingChanged = true;
									// The converted value is doubled: "2" gives 2 × 30 = 60 twips,
									// about 0.042 inch.
									this._table.Attributes.CellPadding.Value = (2 * ConvertHtmlUnitsToTwips(att.Value, BASE_FONT_SIZE)) / TWIPS_PER_INCH;
									break;

								case "border":
									_table.updateBorderForCells = true;
									SetTableBorder(att.Value.ToLower(CultureInfo.InvariantCulture), false);
									break;
								case "height":
									// With table
									float height = ConvertHtmlUnitsToTwips(att.Value);
									// A percentage height becomes 0 and is marked Auto. Other
									// heights are stored in inches, so "2in" becomes 2.
									if(att.Value == null || !att.Value.TrimEnd().EndsWith("%"))
										height = height / TWIPS_PER_INCH;
									else
										height = 0;
									_table.Attributes.Height.Value = height;
									if(height == 0)
									{
										_table.Attributes.Height.Type = UnitType.Auto;
									}
									else
									{
										_table.Attributes.Height.Type = UnitType.Inch;
									}
									break;
								case "style":
									SetStyleAttributes(att, BASE_FONT_SIZE, paraFormat, charFormat, null, out isChpDirty, out isParDirty, out isUnderlined, "table");
									break;
							}
						}
						// The padding and spacing flags affect only a style attribute handled
						// later in this same attribute loop. They are cleared before the next
						// table opens.
						this._hasPaddingChanged = false;
						this._hasSpacingChanged = false;
						this._iRichText.ExternalTableStart(_table);
						if (_tableStack != null)
							_tableStack.Push(_table);

					}

					break;
				// Row tags of nested tables are ignored. align is stored as a default for the
				// cells that follow and is reset in the tr closing block.
				case "tr":
					// Row is common for Tables and Cells. So Check!
					if (_cellStack.Count > 0 || _tableCounter >= 1)
						break;
					_row = new WPTableRow();
					_rowCounter = _rowCounter + 1;
					foreach (XmlAttribute att in node.Attributes)
					{
						string attName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
						string attVal;
						switch(attName)
						{
							case "align":
								attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
								if(attVal == "left")
								{
									_trAlign = CellAlignmentTypes.Left;
									_trjc = 0;
								}
								else if(attVal == "right")
								{
									_trAlign = CellAlignmentTypes.Right;
									_trjc = 2;
								}
								else if(attVal == "center")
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
				case "td":
				case "th":
					// A cell starts from the row's alignment and saves the char format, which the
					// closing block pops. For valign, the CellAlignmentTypes values are reused:
					// top maps to Left, bottom to Right, and middle or center to Center.
					if (!(_cellStack.Count > 0 || _tableCounter >= 1))
					{
						_cellCounter = _cellCounter+1;
						_cell = new WPTableCell( true );
						_cell.Attributes.Align = _trAlign;
						_cell.TableCellInfo.jc = _trjc;
						PushCharFormatState(charFormat);
						foreach (XmlAttribute att in node.Attributes)
						{
							string attName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
							string attVal;
							switch(attName)
							{
								case "align":
									attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
									if(attVal == "left")
									{
										this._cell.Attributes.Align = CellAlignmentTypes.Left;
										_cell.TableCellInfo.jc = 0;
									}
									else if(attVal == "right")
									{
										this._cell.Attributes.Align = CellAlignmentTypes.Right;
										_cell.TableCellInfo.jc = 2;
									}
									else if(attVal == "center")
									{
										this._cell.Attributes.Align = CellAlignmentTypes.Center;
										_cell.TableCellInfo.jc = 1;
									}
									break;

								case "valign":
									attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
									if(attVal == "top")
									{
										this._cell.Attributes.VAlign = CellAlignmentTypes.Left;
									}
									else if(attVal == "bottom")
									{
										this._cell.Attributes.VAlign = CellAlignmentTypes.Right;
									}
									else if (attVal == "middle" || attVal == "center")
									{
										this._cell.Attributes.VAlign = CellAlignmentTypes.Center;
									}
									break;
								case "border":
									break;
								case "style":
									SetStyleAttributes(att, BASE_FONT_SIZE, paraFormat, charFormat, null, out isChpDirty, out isParDirty, out isUnderlined, "td");
									break;

								// A rowspan that is zero, missing, not a number or too large
								// becomes 1. colspan below uses the same rule.
								case "rowspan":
									try
									{
										_cell.Attributes.RowSpan = int.Parse(att.Value.ToLower(CultureInfo.InvariantCulture).Trim(), CultureInfo.InvariantCulture);
										if (_cell.Attributes.RowSpan == 0)
										{
											_cell.Attributes.RowSpan = 1;
										}
										break;
									}
									catch (ArgumentNullException)
									{
										_cell.Attributes.RowSpan = 1;
										break;
									}
									catch (FormatException)
									{
										_cell.Attributes.RowSpan = 1;
										break;
									}
									catch (OverflowException)
									{
										_cell.Attributes.RowSpan = 1;
										break;
									}
								case "colspan":
									try
									{
										_cell.Attributes.ColSpan = int.Parse(att.Value.ToLower(CultureInfo.InvariantCulture).Trim(), CultureInfo.InvariantCulture);
										if (_cell.Attributes.ColSpan == 0)
										{
											_cell.Attributes.ColSpan = 1;
										}
										break;
									}
									catch (ArgumentNullException)
									{
										_cell.Attributes.ColSpan = 1;
										break;
									}
									catch (FormatException)
									{
										_cell.Attributes.ColSpan = 1;
										break;
									}
									catch (OverflowException)
									{
										_cell.Attributes.ColSpan = 1;
										break;
									}
								case "width":
									attVal = att.Value.ToLower(CultureInfo.InvariantCulture).Trim();
									_cell.Attributes.Width.Type = UnitType.Inch;
									_cell.Attributes.Width.Value = ConvertHtmlUnitsToTwips(attVal) / TWIPS_PER_INCH;
									try
									{
										int temp = int.Parse(attVal, CultureInfo.InvariantCulture);
									}
									catch (Exception)
									{
									}
									break;
							}
						}
						// A header cell is centered after its attributes are read, which overrides
						// any align attribute.
						if (tagName == "th")
						{
							// Set the Defaults for a header cell
							_cell.Attributes.Align = CellAlignmentTypes.Center;
							_cell.TableCellInfo.jc = 1;
						}
						_iRichText.ExternalInsertTableCell(_cell);
					}
					break;

				// The hyperlink index is stored on the char format, so all text beneath the
				// element carries the link. The closing block sets it back to -1.
				case "a":
					foreach (XmlAttribute att in node.Attributes)
					{
						string attName = att.Name.ToLower(CultureInfo.InvariantCulture).Trim();
						if (attName == "href")
						{
							string hrefString = att.Value.Trim();
							charFormat.hrefIndex = this._iRichText.AddHyperlink(hrefString);
						}
					}
					break;
			}

			// Handle all the nested nodes
			foreach (XmlNode currentNode in node.ChildNodes)
			{
				// The check runs only when the node has at least one child. Any content under br
				// therefore throws HTMLDocumentException, which ParseHtml does not catch.
				if (tagName.ToLower(CultureInfo.InvariantCulture).Trim() == "br" )
				{
					if(node.ChildNodes.Count >= 1)
					{
						_errors.Add("<br> tag should not enclose any text. ");
						throw new HTMLDocumentException("<br> tag should not enclose any text");
					}
				}
				// Underline state is passed down as an OR, so nested closing blocks know whether
				// an ancestor already underlined.
				ParseHtmlNode(currentNode, charFormat, paraFormat, isChpDirty, isParDirty, wasUnderlined || isUnderlined);

			}

			// Reset certain attributes to go back to the previous state
			if (handled)
			{
				// Balances the push made by body, font or p in the switch above.
				charFormat.textColor = _colorIndexStack.Pop();
			}


			if (tagName == "title")
			{
				_isTitleTag = false;
				return;
			}

			// Removes this element's bold entry. The new top is used only when more than one entry
			// remains; with zero or one left, bold is turned off. For example, a b inside an h1
			// leaves [true], so bold goes off. Text that follows inside the heading re-reads the
			// list and becomes bold again.
			if (tagName == "b")
			{
				bool tempBool = false;
				if (_boldTagForHTagsList.Count >= 1)
				{
					_boldTagForHTagsList.RemoveAt(_boldTagForHTagsList.Count - 1);
					if (_boldTagForHTagsList.Count > 1)
					{
						tempBool = (bool)_boldTagForHTagsList[_boldTagForHTagsList.Count - 1];
					}
					else
					{
						tempBool = false;
					}
				}
				else
				{
					tempBool = false;
				}
				charFormat.bBold = tempBool;
				return;
			}

			if (tagName == "i")
			{
				charFormat.bItalic = false;
				return;
			}

			if (tagName == "center")
			{
				EndParagraph();
				paraFormat.jc = 0;
				_iRichText.SyncParaFormat(paraFormat);
				return;
			}

			// Closes a paragraph. Underline this element began is cleared, the char format is
			// sent, and it is popped outside pre. Inside a list item, the paragraph ends only when
			// a next sibling exists that is not a list. Otherwise the text indent, alignment,
			// spacing and side indents are reset, and the paragraph ends.
			if (tagName == "p")
			{
				if (!wasUnderlined && isUnderlined)
					charFormat.underlineStyle = 0;
				_iRichText.SyncCharFormat(charFormat);
				if (!_isPreTag)
				{
					PopCharFormatState(charFormat);
				}

				if (_isLiTag)
				{
					if (node.NextSibling != null && !HasSiblingListTag(node,true))
					{
						EndParagraph();
						paraFormat.dxaFirst = 0;
					}
					return;
				}
				if (_textIndentList.Count > 0)
				{
					_textIndentList.RemoveAt(_textIndentList.Count - 1);
					if (_textIndentList.Count > 0)
					{
						paraFormat.dxaFirst = (int)_textIndentList[_textIndentList.Count - 1];
					}
					else
					{
						paraFormat.dxaFirst = 0;
					}
				}
				paraFormat.jc = 0;
				EndParagraph();
				
				// Each p that used a margin or line-height style consumes one tracker entry here,
				// which keeps the trackers in step with the number of styled paragraphs.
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
				paraFormat.lineSpacing.SetAtLeast(0);
				paraFormat.dxaLeft = 0;
				paraFormat.dxaRight = 0;
				if (_isPreTag)
				{
					paraFormat.dyaAfter = 0;
					paraFormat.dyaBefore = 0;
				}
				// Outside a table, the spacing just computed is replaced by zero before it is
				// sent.
				if (_table == null)
				{
					paraFormat.dyaAfter = 0;
					paraFormat.dyaBefore = 0;
				}
				_iRichText.SyncParaFormat(paraFormat);
				
				return;
			}
			if (tagName == "br")
			{
				// Ends the line with zero space after it. The saved space-after value is then
				// restored for the following text, and space before is zeroed.
				int temppara = paraFormat.dyaAfter;
				paraFormat.dyaAfter = 0;
				_iRichText.SyncParaFormat(paraFormat);
				EndParagraph();
				paraFormat.dyaBefore = 0;
				paraFormat.dyaAfter = temppara;
				return;
			}
			if (tagName == "u")
			{
				if (!wasUnderlined && isUnderlined)
					charFormat.underlineStyle = 0;
				return;
			}
			// hr has no opening case; its only effect is to clear underline.
			if (tagName == "hr")
			{
				charFormat.underlineStyle = 0;
				return;
			}

			// Removes the heading's bold entry and pops the saved format, which restores the size.
			// The paragraph ends unless the next sibling is another heading, so adjacent headings
			// do not add an extra break here.
			if (tagName == "h1" || tagName == "h2" || tagName == "h3" || tagName == "h4" || tagName == "h5" || tagName == "h6" || tagName == "h7")
			{
				if (_boldTagForHTagsList.Count >= 1)
				{
					bool tempBool = false;
					_boldTagForHTagsList.RemoveAt(_boldTagForHTagsList.Count - 1);
					if (_boldTagForHTagsList.Count > 1)
					{
						tempBool = (bool)_boldTagForHTagsList[_boldTagForHTagsList.Count - 1];
					}
					charFormat.bBold = tempBool;
				}
				else
				{
					charFormat.bBold = false;
				}
				PopCharFormatState(charFormat);
				_iRichText.SyncCharFormat(charFormat);
				if (node.NextSibling != null)
				{
					string tag = node.NextSibling.Name.Trim();
					if (tag == "h1" || tag == "h2" || tag == "h3" || tag == "h4" || tag == "h5" || tag == "h6" || tag == "h7")
					{
					}
					else
					{
						EndParagraph();
					}
				}
				else
				{
					EndParagraph();
				}
				return;
			}

			// Pops the state saved when font opened and drops one indent entry, which re-enables
			// text-indent once no font-with-style remains open.
			if (tagName == "font")
			{
				if (!wasUnderlined && isUnderlined)
					charFormat.underlineStyle = 0;
				PopCharFormatState(charFormat);
				if(_textIndentListInFontTag.Count > 0)
				{
					_textIndentListInFontTag.RemoveAt(_textIndentListInFontTag.Count-1);
				}
				return;
			}

			if (tagName == "big")
			{
				PopCharFormatState(charFormat);
				return;
			}

			if (tagName == "small")
			{
				charFormat.fontSizeH = (short) ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE);
				return;
			}

			if (tagName == "body")
			{
				return;
			}

			// Clears the picture flag. A non-left alignment set by the image's align attribute
			// goes back to left so that following text is not aligned the same way.
			if (tagName == "img")
			{
				charFormat.fSpec = 0;
				if(paraFormat.jc != 0)
                {
					paraFormat.jc = (byte)GetParaAlignment("left");
					_iRichText.SyncParaFormat(paraFormat);
				}
				return;
			}

			if (tagName == "strong")
			{
				if (_boldTagForHTagsList.Count >= 1)
				{
					bool tempBool = false;
					_boldTagForHTagsList.RemoveAt(_boldTagForHTagsList.Count - 1);
					if (_boldTagForHTagsList.Count > 1)
					{
						tempBool = (bool)_boldTagForHTagsList[_boldTagForHTagsList.Count - 1];
					}
					charFormat.bBold = tempBool;
					return;
				}
				else
				{
					charFormat.bBold = false;
				}
				return;
			}

			if (tagName == "span")
			{
				if (!wasUnderlined && isUnderlined)
					charFormat.underlineStyle = 0;
				PopCharFormatState(charFormat);
				return;
			}

			if (tagName == "em")
			{
				charFormat.bItalic = false;
				return;
			}

			if (tagName == "sub")
			{
				charFormat.supersubscript = 0;
				return;
			}

			if (tagName == "sup")
			{
				charFormat.supersubscript = 0;
				return;
			}

			// Ends the preformatted block, restores normal paragraph spacing and the saved font,
			// and sends both formats.
			if (tagName == "pre")
			{
				_isPreTag = false;
				EndParagraph();
                paraFormat.dyaAfter = PARAGRAPH_SPACING;
                paraFormat.dyaBefore = PARAGRAPH_SPACING;
				_iRichText.SyncParaFormat(paraFormat);
				PopCharFormatState(charFormat);
				_iRichText.SyncCharFormat(charFormat);
				return;
			}

			if (tagName == "strike")
			{
				charFormat.bStrike = false;
				return;
			}


			// Clears the item flag. When text follows the li directly, a carriage return is
			// inserted and the flag is kept, so that text gets no extra list indent. The #text
			// closing block clears the flag afterwards.
			if (tagName == "li")
			{
				_isLiTag = false;
				if (node.NextSibling != null && node.NextSibling.Name == "#text")
				{
					this._iRichText.ExternalInsertChar('\r');
					_isLiTag = true;
				}
				return;
			}

			// Re-applies the indent for the remaining nesting. Leaving the outermost list restores
			// paragraph spacing, ends the paragraph, clears the indents and resets the tab
			// counter, so the next list starts again at 1080.
			if (tagName == "ul")
			{
				this._ulLevel = this._ulLevel - 1;
				if (this._ulLevel + this._olLevel > 0)
				{
					ApplyListParaBounds(paraFormat);
				}

				if (this._ulLevel + this._olLevel > 0)
				{
				}
				else
				{
					// Restore the paraSpacings that were set in the beginning
					ResetParaformatAfterBefore(ref paraFormat, -1);
					EndParagraph();
					ResetListParaBounds(paraFormat);
					_iRichText.SyncParaFormat(paraFormat);
					this._tabStopCounter = 0;
				}

				return;
			}

			// Pops the entries this list's items pushed, which leaves the enclosing list's last
			// value on top. Setting the counter to 1 makes the next outer li increment it. For
			// example, after outer items 1 and 2 and a nested list, the next outer item shows 3.
			if (tagName == "ol")
			{
				for (int i = 0; i < this._olNumericCounter; i++)
				{
					if (_olStack.Count >= 1)
					{
						_olStack.Pop();
					}
				}
				if (_olStack.Count >= 1)
					_olStack.Peek();
				this._olNumericCounter = 1;
				this._olLevel = this._olLevel - 1;
				if (this._ulLevel + this._olLevel > 0)
				{
					ApplyListParaBounds(paraFormat);
				}

				if (this._ulLevel + this._olLevel > 0)
				{
				}
				else
				{
					// Restore the paraSpacings that were set in the beginning
					ResetParaformatAfterBefore(ref paraFormat, -1);
					ResetListParaBounds(paraFormat);
					EndParagraph();
					this._tabStopCounter = 0;

				}
				return;
			}

			// A nested table only pops its saved indices; the outermost one calls
			// ExternalTableEnd. The char format is popped only while _tableCounter is still 0 or
			// less, which matches the push made by the outermost table.
			if (tagName == "table")
			{
				if (!wasUnderlined && isUnderlined)
					charFormat.underlineStyle = 0;
				if (_cellStack.Count > 0)
					_cellStack.Pop();
				else
					_iRichText.ExternalTableEnd();
				if (_tableCounter <= 0)
				{
					PopCharFormatState(charFormat);
					_iRichText.SyncCharFormat(charFormat);
				}
				_tableCounter = _tableCounter - 1;
				return;
			}
			// Row end is reported only for outer tables. The row alignment defaults are reset in
			// all cases.
			if (tagName == "tr")
			{
				if(_cellStack.Count <= 0)
				{
					_rowCounter = _rowCounter - 1;
					_iRichText.ExternalTableRowEnd();
					_row = new WPTableRow();
				}
				_trAlign = CellAlignmentTypes.Left;
				_trjc = 0;
				_rtVAlign = CellAlignmentTypes.Center;
				return;
			}

			// Cell end is reported, and _cell cleared, only when no nested table is open. This
			// keeps _cell set while a nested table's content is parsed.
			if (tagName == "td" || tagName == "th")
			{
				if (!wasUnderlined && isUnderlined)
					charFormat.underlineStyle = 0;
				if (_cellStack.Count <= 0)
				{
					_cellCounter = _cellCounter - 1;
					_iRichText.ExternalTableCellEnd();
					_cell = null;
				}

				if (_tableCounter <= 0)
				{
					PopCharFormatState(charFormat);
					_iRichText.SyncCharFormat(charFormat);
				}
				return;
			}

			// Undoes the quarter-inch indent added when this text opened outside an li. Both sides
			// compute 360, because the in unit ignores the base argument.
			if (tagName == "#text")
			{
				if (_isTitleTag)
					return;
				if (_ulLevel + _olLevel > 0 && !_isLiTag)
				{
					int bulletdxaLeft = (int)ConvertHtmlUnitsToTwips(".25in", BASE_FONT_SIZE);
					paraFormat.dxaLeft -= bulletdxaLeft;
				}
				if (node.PreviousSibling != null && node.PreviousSibling.Name == "li" && _isLiTag)
				{
					_isLiTag = false;
				}
				return;
			}

			if (tagName == "a")
			{
				charFormat.hrefIndex = -1;
			}
		}

		/// <summary>
		/// Stores a copy, so later changes to the live format do not alter the saved state.
		/// </summary>
		internal void PushCharFormatState(CharFormat charFormat)
		{
            var temp = new CharFormat();
            charFormat.CopyTo(temp);
			_charFormatStack.Push(temp);
		}

		/// <summary>
		/// Copies the saved values into the caller's existing object, so every ancestor holding
		/// that instance sees the restored state. Popping an empty Stack&lt;T&gt; throws
		/// InvalidOperationException.
		/// </summary>
		internal void PopCharFormatState(CharFormat charFormat)
		{
			_charFormatStack.Pop().CopyTo(charFormat);
		}

		internal Stack<CharFormat> GetCharFormatStack()
		{
			return _charFormatStack;
		}

		private void ResetListParaBounds(ParaFormat paraFormat)
		{
			paraFormat.dxaLeft = 0;
			paraFormat.dxaFirst = 0;
		}

		/// <summary>
		/// Reports whether the chosen sibling is a ul or ol. A missing sibling counts as false.
		/// </summary>
		private bool HasSiblingListTag(XmlNode node, bool nextSilbling)
		{
			XmlNode xmlNode;
			string tagName;
			if (nextSilbling)
			{
				xmlNode = node.NextSibling;
			}
			else
			{
				xmlNode = node.PreviousSibling;
			}

			if (xmlNode == null)
				return false;

			tagName = xmlNode.Name.ToLower(CultureInfo.InvariantCulture).Trim();
			switch (tagName)
			{
				case "ul" :
					return true;
				case "ol" :
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Parses an inline style of name:value pairs separated by ';'. Names and values are
		/// lowercased, and only the text between the first and second colon is kept as the value.
		/// Unknown names map to None and are ignored. Character and paragraph properties are
		/// applied at once. Border, padding, spacing, width and height are collected locally and
		/// applied at the end to the current cell (td) or table.
		/// </summary>
		private void SetStyleAttributes(XmlAttribute xmlAttribute, int BASE_FONT_SIZE, ParaFormat paraFormat, CharFormat charFormat, FontEntry fontEntry,
										out bool isChpDirty, out bool isParDirty, out bool isUnderlined, string tagName)
		{
			isChpDirty = false;
			isParDirty = false;
			isUnderlined = false;
            if (xmlAttribute.Value == null)
                return;
            if (xmlAttribute.Value.Length == 0)
                return ;
			WPBorderWidth borderWidth = new WPBorderWidth();
			GrapeCity.QuaveRen.Border border = new GrapeCity.QuaveRen.Border();
			border.TopColor = Color.Empty;
			border.RightColor = Color.Empty;
			border.BottomColor = Color.Empty;
			border.LeftColor = Color.Empty;
			GrapeCity.QuaveRen.BorderLineStyle borderLineStyle = GrapeCity.QuaveRen.BorderLineStyle.None;
			Padding padding = new Padding();
			Spacing spacing = new Spacing();

			// Padding and spacing default to 0.002 inch on every side when the style gives none.
			padding.Value = 0.002f;
			spacing.Value = 0.002f;
			float cellWidth = -1;
			float tableHeight = 0;
			char[] separator1 = {';'};
			char[] separator2 = {':'};
			string[] styleAttributes = xmlAttribute.Value.Split(separator1);
			for(int i = 0; i < styleAttributes.Length; i++)
			{
				string[] styleValuePair = styleAttributes[i].Split(separator2);
				// Entries without a colon, including the empty entry after a trailing ';', are
				// skipped.
				if(styleValuePair != null && styleValuePair.Length <= 1)
				{
					continue;
				}
				string attName = styleValuePair[0].ToLower(CultureInfo.InvariantCulture).Trim();
				if(attName == null || attName.Length == 0)
				{
					continue;
				}
				string attVal = styleValuePair[1].ToLower(CultureInfo.InvariantCulture).Trim();
				if(attVal == null || attVal.Length == 0)
				{
					continue;
				}
				CssEnum cssEnum = GetStyleAtrribute(attName);
				switch (cssEnum)
				{
					case CssEnum.TextAlign:
						paraFormat.jc = (byte) GetParaAlignment(attVal);
						isParDirty = true;
						break;
					// The line height is also split evenly into space before and after. With size
					// 24, "1.5" gives 1.5 × 24 × 10 = 360 twips, so 180 before and 180 after.
					// Tracker entries are added so the p closing block knows a style set the
					// spacing.
					case CssEnum.LineHeight:
						int lineSpaceValue = GetLineHeightInTwips(attVal, BASE_FONT_SIZE, charFormat);
						paraFormat.lineSpacing.dyaLine = lineSpaceValue;
						paraFormat.dyaBefore = lineSpaceValue / 2;
						_marginTopTracker.Add(paraFormat.dyaBefore);
						paraFormat.dyaAfter = lineSpaceValue / 2;
						_marginBottomTracker.Add(paraFormat.dyaAfter);
						isParDirty = true;
						break;
					case CssEnum.TextIndent:
						int indent = (int)ConvertHtmlUnitsToTwips(attVal);
						if(_textIndentListInFontTag.Count >= 1)
						{
							break;
						}
						paraFormat.dxaFirst = indent;
						_textIndentList.Add(paraFormat.dxaFirst);
						isParDirty = true;
						break;
					// Only the first family before a comma is used, and surrounding single quotes
					// are removed. Because the value was lowercased, the name is merged in
					// lowercase.
					case CssEnum.FontFamily:
						int whereIsComma = attVal.IndexOf(',');
						string fontname;
						if(whereIsComma == -1)
						{
							fontname = attVal;
						}
						else
						{
							fontname = attVal.Substring(0, whereIsComma);
						}
						fontname = RemoveSingleQuotes(fontname);
						if(fontname.Length == 0)
						{
							break;
						}
						if(fontEntry == null)
						{
							fontEntry = new FontEntry();
						}
						fontEntry.m_faceName = fontname;
						int index = 0;
						if(_fontNameToIndexMap.Contains(fontEntry.m_faceName))
						{
							index = (int)_fontNameToIndexMap[fontEntry.m_faceName];
							charFormat.iFontIndex = (short)index;
							isChpDirty = true;
						}
						else
						{
							index = 0;
							_iRichText.ExternalMergeFont(fontEntry, out index);
							_fontNameToIndexMap[fontEntry.m_faceName] = index;
							charFormat.iFontIndex = (short)index;
							isChpDirty = true;
						}
						break;
					case CssEnum.FontSize:
						// The result is twips ÷ 10. "12pt" is 240 twips, giving 24. A percentage
						// uses the current size × 10 as its base, so "150%" of 24 gives 36. em
						// always uses HTML size 3, so "2em" gives 48.
						float fontSize = ConvertHtmlUnitsToTwips(attVal, (charFormat.fontSizeH * 10)); 
                        fontSize = fontSize * 0.75f;
                        fontSize = fontSize / 7.5f;
                        charFormat.fontSizeH = (short) fontSize;		// Set the font height to the acheived value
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
						HandleMargins(cssEnum, attVal, ref paraFormat, ref isParDirty);
						break;

					case CssEnum.WordSpacing:
					case CssEnum.LetterSpacing:
					case CssEnum.VerticalAlign:
						break;
					case CssEnum.PaddingTop:
					case CssEnum.PaddingRight:
					case CssEnum.PaddingBottom:
					case CssEnum.PaddingLeft:
					case CssEnum.Padding:
                        // Marks a cell inside a table as having its own padding, so the values
                        // collected below are not treated as defaults.
                        if (this._table != null && this._cell != null)
                        {
                            this._cell.HasOwnPadding = true;
                        }
						HandlePadding(cssEnum, attVal, ref padding);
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
						// A border property on a cell turns off ShouldUpdateBorder, so the cell
						// keeps the border given in its style.
						if (_cell != null)
							_cell.ShouldUpdateBorder = false;
						HandleBorder(cssEnum, attVal, border, borderWidth, ref borderLineStyle);
						break;
					case CssEnum.BorderSpacing:
						HandleSpacing(cssEnum, attVal, ref spacing);
						break;
					case CssEnum.Width:
						cellWidth = ConvertHtmlUnitsToTwips(attVal);
						cellWidth = cellWidth / TWIPS_PER_INCH;
						break;
					case CssEnum.TableLayout:
						if(this._table != null)
						{
							if(attVal == "fixed")
							{
								this._table.TableLayout = TableLayoutType.Fixed;
							}
							else if(attVal == "auto")
							{
								this._table.TableLayout = TableLayoutType.Auto;
							}
						}
						break;
					case CssEnum.Height:
						tableHeight = ConvertHtmlUnitsToTwips(attVal);
						if(attVal != null && !attVal.TrimEnd().EndsWith("%"))
							tableHeight /= TWIPS_PER_INCH;
						else
							tableHeight = 0;
						break;
					case CssEnum.Color:
						HandleMiscellaneous(cssEnum, attVal, ref charFormat, ref isChpDirty, ref paraFormat, ref isParDirty);
						break;
					case CssEnum.TextDecoration:
						if(attVal == "underline")
						{
							charFormat.underlineStyle = 1;
							isUnderlined = true;
							isChpDirty = true;
						}
						break;
				}
			}
			// Update cell's Properties
			if(tagName == "td" && this._table != null && this._cell != null)
			{
				if(cellWidth != -1)
				{
					this._cell.Attributes.Width.Value = cellWidth;
					this._cell.Attributes.Width.Type = UnitType.Inch;
				}

				if(borderWidth.Top > 0)
				{
					this._cell.BorderWidth.Top = borderWidth.Top;
				}
				if(borderWidth.Left > 0)
				{
					this._cell.BorderWidth.Left = borderWidth.Left;
				}
				if(borderWidth.Bottom > 0)
				{
					this._cell.BorderWidth.Bottom = borderWidth.Bottom;
				}
				if(borderWidth.Right > 0)
				{
					this._cell.BorderWidth.Right = borderWidth.Right;
				}
				if(border.TopColor != Color.Empty)
				{
					this._cell.Attributes.Border.TopColor = border.TopColor;
				}
				if(border.RightColor != Color.Empty)
				{
					this._cell.Attributes.Border.RightColor = border.RightColor;
				}
				if(border.BottomColor != Color.Empty)
				{
					this._cell.Attributes.Border.BottomColor = border.BottomColor;
				}
				if(border.LeftColor != Color.Empty)
				{
					this._cell.Attributes.Border.LeftColor = border.LeftColor;
				}
				if(border.TopStyle != BorderLineStyle.None)
				{
					this._cell.Attributes.Border.TopStyle = border.TopStyle;
				}
				if(border.LeftStyle != BorderLineStyle.None)
				{
					this._cell.Attributes.Border.LeftStyle = border.LeftStyle;
				}
				if(border.BottomStyle != BorderLineStyle.None)
				{
					this._cell.Attributes.Border.BottomStyle = border.BottomStyle;
				}
				if(border.RightStyle != BorderLineStyle.None)
				{
					this._cell.Attributes.Border.RightStyle = border.RightStyle;
				}
				this._cell.Attributes.Padding.Top.Value = padding.Top.Value;
				this._cell.Attributes.Padding.Right.Value = padding.Right.Value;
				this._cell.Attributes.Padding.Bottom.Value = padding.Bottom.Value;
				this._cell.Attributes.Padding.Left.Value = padding.Left.Value;
			}
			else if(tagName == "table" && this._table != null && this._cell == null)
			{
				if(cellWidth != -1)
				{
					this._table.Attributes.Width.Value = cellWidth;
					this._table.Attributes.Width.Type = UnitType.Inch;
				}
				this._table.RealWidth.Value = _width;
				this._table.RealWidth.Type = UnitType.Inch;

				if(tableHeight != 0)
				{
					this._table.Attributes.Height.Value = tableHeight;
					this._table.Attributes.Height.Type = UnitType.Inch;
				}

				if(borderWidth.Top > 0)
				{
					this._table.BorderWidth.Top = borderWidth.Top;
				}
				if(borderWidth.Left > 0)
				{
					this._table.BorderWidth.Left = borderWidth.Left;
				}
				if(borderWidth.Bottom > 0)
				{
					this._table.BorderWidth.Bottom = borderWidth.Bottom;
				}
				if(borderWidth.Right > 0)
				{
					this._table.BorderWidth.Right = borderWidth.Right;
				}
				if(border.TopColor != Color.Empty)
				{
					this._table.Border.TopColor = border.TopColor;
				}
				if(border.RightColor != Color.Empty)
				{
					this._table.Border.RightColor = border.RightColor;
				}
				if(border.BottomColor != Color.Empty)
				{
					this._table.Border.BottomColor = border.BottomColor;
				}
				if(border.LeftColor != Color.Empty)
				{
					this._table.Border.LeftColor = border.LeftColor;
				}
				if(border.TopStyle != BorderLineStyle.None)
				{
					this._table.Border.TopStyle = border.TopStyle;
				}
				if(border.LeftStyle != BorderLineStyle.None)
				{
					this._table.Border.LeftStyle = border.LeftStyle;
				}
				if(border.BottomStyle != BorderLineStyle.None)
				{
					this._table.Border.BottomStyle = border.BottomStyle;
				}
				if(border.RightStyle != BorderLineStyle.None)
				{
					this._table.Border.RightStyle = border.RightStyle;
				}
				if(_hasPaddingChanged)
				{
					padding.Value = this._table.Attributes.CellPadding.Value;
				}
				this._table.Attributes.CellPadding.Top.Value = padding.Top.Value;
				this._table.Attributes.CellPadding.Right.Value = padding.Right.Value;
				this._table.Attributes.CellPadding.Bottom.Value = padding.Bottom.Value;
				this._table.Attributes.CellPadding.Left.Value = padding.Left.Value;

				if(_hasSpacingChanged)
				{
					spacing.Value = this._table.Attributes.CellSpacing.Value;
				}
				this._table.Attributes.CellSpacing.Top.Value = spacing.Top.Value;
				this._table.Attributes.CellSpacing.Right.Value = spacing.Right.Value;
				this._table.Attributes.CellSpacing.Bottom.Value = spacing.Bottom.Value;
				this._table.Attributes.CellSpacing.Left.Value = spacing.Left.Value;
			}
		}

		/// <summary>
		/// Each nesting level adds half an inch (720 twips), plus a 359-twip hanging indent. At
		/// level 1 the left edge is 1079 and the first line starts 359 to the left, at 720, where
		/// the bullet sits. The tab then moves to the 1080 stop.
		/// </summary>
		private void ApplyListParaBounds(ParaFormat paraFormat)
		{
			int dxaLeft = (int)ConvertHtmlUnitsToTwips(0.5f.ToString(CultureInfo.InvariantCulture) + "in");
			paraFormat.dxaLeft = (_ulLevel + _olLevel) * dxaLeft + ListBulletMargin;
			paraFormat.dxaFirst = -ListBulletMargin;
		}

		/// <summary>
		/// Clearing _lastParaString makes ProcessInputText trim a leading space from the next
		/// paragraph's first text.
		/// </summary>
		private void EndParagraph()
		{
			this._iRichText.ExternalEndParagraph();
			_lastParaString = null;
		}

		/// <summary>
		/// Applies one border property to the collected border and width objects. Multi-value forms
		/// follow the CSS order: one value sets all sides, a second sets right and left, a third
		/// sets bottom, and a fourth sets left. For example, "1px 2px" gives 1px on top and bottom
		/// and 2px on the sides.
		/// </summary>
		private void HandleBorder(CssEnum eBorder, string attVal, GrapeCity.QuaveRen.Border border, WPBorderWidth borderWidth, ref GrapeCity.QuaveRen.BorderLineStyle borderLineStyle)
		{
			float borderWidthValue = GetBorderWidthUnits(attVal, ref borderLineStyle);
			switch (eBorder)
			{
				case CssEnum.BorderWidth:
					StringCollection borderWidthValues = GetValuesFromParameter(attVal);
					for (int k = 0; k < borderWidthValues.Count; k++)
					{
						borderWidthValue = GetBorderWidthUnits(borderWidthValues[k], ref borderLineStyle);
						switch (k + 1)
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

				case CssEnum.BorderTopWidth:
					if (borderWidthValue == -1)
					{
						border.TopStyle = borderLineStyle;
					}
					else
					{
						borderWidth.Top = borderWidthValue;
					}
					break;

				case CssEnum.BorderRightWidth:
					borderWidthValue = GetBorderWidthUnits(attVal, ref borderLineStyle);
					if (borderWidthValue == -1)
					{
						border.RightStyle = borderLineStyle;
					}
					else
					{
						borderWidth.Right = borderWidthValue;
					}
					break;

				case CssEnum.BorderBottomWidth:
					if (borderWidthValue == -1)
					{
						border.BottomStyle = borderLineStyle;
					}
					else
					{
						borderWidth.Bottom = borderWidthValue;
					}
					break;

				case CssEnum.BorderLeftWidth:
					if (borderWidthValue == -1)
					{
						border.LeftStyle = borderLineStyle;
					}
					else
					{
						borderWidth.Left = borderWidthValue;
					}
					break;

				case CssEnum.BorderColor:
					StringCollection colors = GetValuesFromParameter(attVal);
					for (int k = 0; k < colors.Count; k++)
					{
						Color color = this.GetColorValues(colors[k]);
						switch (k + 1)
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

				case CssEnum.BorderStyle:
					if (GetBorderLineStyle(-1, attVal, ref borderLineStyle))
						SetBorderLineStyle(borderLineStyle, CssEnum.Border, border);
					break;

				case CssEnum.BorderTop:
				case CssEnum.BorderRight:
				case CssEnum.BorderBottom:
				case CssEnum.BorderLeft:
				case CssEnum.Border:
					this.SetBorderProperties(eBorder, attVal, border, borderWidth, ref borderLineStyle);
					break;
			}
		}

		/// <summary>
		/// Converts the value to twips and records each applied margin in its tracker. Inside any
		/// table, margin-left moves the table's location instead of indenting the paragraph:
		/// "0.5in" is 720 twips, which shifts it half an inch. The margin shorthand follows the
		/// same one-to-four-value pattern as borders.
		/// </summary>
		private void HandleMargins(CssEnum eMargins, string attVal, ref ParaFormat paraFormat, ref bool isParDirty)
		{
			int marginTopTwips = (int)ConvertHtmlUnitsToTwips(attVal);
			switch (eMargins)
			{
				case CssEnum.MarginTop:
					paraFormat.dyaBefore = marginTopTwips;
					_marginTopTracker.Add(paraFormat.dyaBefore);
					isParDirty = true;
					break;
				case CssEnum.MarginBottom:
					paraFormat.dyaAfter = marginTopTwips;
					_marginBottomTracker.Add(paraFormat.dyaAfter);
					isParDirty = true;
					break;
				case CssEnum.MarginLeft:
					if (_tableCounter >= 0)
					{
						if (_table != null)
						{
							_table.Location = new PointF(_table.Location.X + marginTopTwips / TWIPS_PER_INCH, _table.Location.Y);
						}
					}
					else
					{
						paraFormat.dxaLeft = marginTopTwips;
						_marginLeftTracker.Add(paraFormat.dxaLeft);
						isParDirty = true;
					}
					break;
				case CssEnum.MarginRight:
					paraFormat.dxaRight = marginTopTwips;
					_marginRightTracker.Add(paraFormat.dxaRight);
					isParDirty = true;
					break;
				case CssEnum.Margin:
					StringCollection margins = GetValuesFromParameter(attVal);
					for (int k = 0; k < margins.Count; k++)
					{
						marginTopTwips = (int)ConvertHtmlUnitsToTwips(margins[k]);
						switch (k + 1)
						{
							case 1:
								paraFormat.dyaBefore = marginTopTwips;
								_marginTopTracker.Add(paraFormat.dyaBefore);
								paraFormat.dxaRight = marginTopTwips;
								_marginRightTracker.Add(paraFormat.dxaRight);
								paraFormat.dyaAfter = marginTopTwips;
								_marginBottomTracker.Add(paraFormat.dyaAfter);
								paraFormat.dxaLeft = marginTopTwips;
								_marginLeftTracker.Add(paraFormat.dxaLeft);
								break;
							case 2:
								paraFormat.dxaRight = marginTopTwips;
								_marginRightTracker.Add(paraFormat.dxaRight);
								paraFormat.dxaLeft = marginTopTwips;
								_marginLeftTracker.Add(paraFormat.dxaLeft);
								break;
							case 3:
								paraFormat.dyaAfter = marginTopTwips;
								_marginBottomTracker.Add(paraFormat.dyaAfter);
								break;
							case 4:
								paraFormat.dxaLeft = marginTopTwips;
								_marginLeftTracker.Add(paraFormat.dxaLeft);
								break;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Stores padding in inches, so "10px" (150 twips) becomes about 0.104 inch. The padding
		/// shorthand uses the same one-to-four-value pattern.
		/// </summary>
		private void HandlePadding(CssEnum ePadding, string attVal, ref Padding padding)
		{
			float marginTopTwips = ConvertHtmlUnitsToTwips(attVal);
			switch (ePadding)
			{
				case CssEnum.PaddingTop:
					padding.Top.Value = marginTopTwips / TWIPS_PER_INCH;
					break;

				case CssEnum.PaddingRight:
					padding.Right.Value = marginTopTwips / TWIPS_PER_INCH;
					break;

				case CssEnum.PaddingBottom:
					padding.Bottom.Value = marginTopTwips / TWIPS_PER_INCH;
					break;

				case CssEnum.PaddingLeft:
					padding.Left.Value = marginTopTwips / TWIPS_PER_INCH;
					break;

				case CssEnum.Padding:
					StringCollection paddings = GetValuesFromParameter(attVal);
					for(int k = 0; k < paddings.Count; k++)
					{
						marginTopTwips = ConvertHtmlUnitsToTwips(paddings[k]);
						switch(k + 1)
						{
							case 1:
								padding.Top.Value = marginTopTwips / TWIPS_PER_INCH;
								padding.Right.Value = marginTopTwips / TWIPS_PER_INCH;
								padding.Bottom.Value = marginTopTwips / TWIPS_PER_INCH;
								padding.Left.Value = marginTopTwips / TWIPS_PER_INCH;
								break;

							case 2:
								padding.Right.Value = marginTopTwips / TWIPS_PER_INCH;
								padding.Left.Value = marginTopTwips / TWIPS_PER_INCH;
								break;

							case 3:
								padding.Bottom.Value = marginTopTwips / TWIPS_PER_INCH;
								break;
							case 4:
								padding.Left.Value = marginTopTwips / TWIPS_PER_INCH;
								break;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Halves each spacing value between the two neighbouring cells. "4px" is 60 twips, so each
		/// side gets 30, about 0.021 inch. A second value sets top and bottom. More than two values
		/// fall back to 0.02 inch.
		/// </summary>
		private void HandleSpacing(CssEnum eSpacing, string attVal, ref Spacing spacing)
		{
			switch (eSpacing)
			{
				default:
					break;
				case CssEnum.BorderSpacing:
					StringCollection spacings = GetValuesFromParameter(attVal);
					int totalNoOfValues = spacings.Count;
					if (totalNoOfValues <= 2)
					{
						for (int k = 0; k < spacings.Count; k++)
						{
							float twipValue = ConvertHtmlUnitsToTwips(spacings[k]) / 2;
							switch (k + 1)
							{
								case 1:
									spacing.Left.Value = twipValue / TWIPS_PER_INCH;
									spacing.Top.Value = twipValue / TWIPS_PER_INCH;
									spacing.Right.Value = twipValue / TWIPS_PER_INCH;
									spacing.Bottom.Value = twipValue / TWIPS_PER_INCH;
									break;
								case 2:
									spacing.Top.Value = twipValue / TWIPS_PER_INCH;
									spacing.Bottom.Value = twipValue / TWIPS_PER_INCH;
									break;
							}
						}
					}
					else
					{
						spacing.Value = 0.02f;
					}

					break;
			}
		}

		/// <summary>
		/// An unrecognized color leaves the color index unchanged, but the char format is still
		/// marked dirty.
		/// </summary>
		private void HandleMiscellaneous(CssEnum eMisc, string attVal, ref CharFormat charFormat, ref bool isChpDirty, ref ParaFormat paraFormat, ref bool isParDirty)
		{
			switch (eMisc)
			{
				default:
					break;
				case CssEnum.Color:
					Color textColor = GetColorValues(attVal);
					if (textColor != Color.Empty)
					{
						int colorIndex;
						this._iRichText.ExternalMergeColor(textColor, out colorIndex);
						charFormat.textColor = (short)colorIndex;
					}
					isChpDirty = true;
					break;
			}
		}

		/// <summary>
		/// Convert the html units (defined in <see cref="http://www.w3schools.com/html/html_units.asp"/>) to NRtfTree line units in terms of font size.
		/// </summary>
		/// <param name="input">input whose NRtfTree equivalent is required.	The user should not pass the unit (e.g. px) as this method will consider the argument passed as a unit.	It will eventually result in an errornous result.</param>
		/// <param name="BASE_FONT_SIZE">BASE_FONT_SIZE for the purpose.</param>
		/// <returns>NRtfTree units for the equivalent.</returns>
		private int ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(string input, int BASE_FONT_SIZE, CharFormat charFormat)
		{
			// Any unit suffix is stripped and the number is read as an HTML size 1–7. "+2" is
			// relative to the base: 3 + 2 = 5, giving 36. "-5" gives max(1, −2) = 1, giving 15.
			// Values above 7 clamp to 72. Other numbers are truncated and looked up, so values
			// that fall outside 1–7 give the default of 24. Unparsable input records an error and
			// returns the default.
			int defaultSizeValue = ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE);
			if (string.IsNullOrEmpty(input))
			{
				return defaultSizeValue;
			}
			else
			{
				input = input.Trim().ToLower(CultureInfo.InvariantCulture);
			}
			try
			{
				float retVal = 0.0f;	// Declare a temporary variable that will hold the result
										// Check endings and accordingly concatenate the substring

				if (input.EndsWith("em"))
				{
					retVal = float.Parse(input.Substring(0, input.IndexOf("em")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("%"))
				{
					retVal = float.Parse(input.Substring(0, input.IndexOf("%")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("pt"))
				{
					retVal = float.Parse(input.Substring(0, input.IndexOf("pt")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("pc"))
				{
					retVal = float.Parse(input.Substring(0, input.IndexOf("pc")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("in"))
				{
					retVal = float.Parse(input.Substring(0, input.IndexOf("in")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("cm"))
				{
					retVal = float.Parse(input.Substring(0, input.IndexOf("cm")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("px"))
				{
					retVal = float.Parse(input.Substring(0, input.IndexOf("px")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("mm"))
				{
					retVal = float.Parse(input.Substring(0, input.IndexOf("mm")), CultureInfo.InvariantCulture);
				}
				else
				{
					retVal = float.Parse(input, CultureInfo.InvariantCulture);
					if (input.StartsWith("+") || input.StartsWith("-"))
						retVal = Math.Max(1, retVal + BASE_FONT_SIZE);
				}
				int fontSize = 0;
				if (retVal > 7)
				{
					fontSize = ConvertHTagsFontSizeToRtfFontSizeInPoints(7);
				}
				else
				{
					fontSize = ConvertHTagsFontSizeToRtfFontSizeInPoints((int)retVal);
				}
				return fontSize;
			}
			catch (FormatException fe)
			{
				_errors.Add("Error ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(): " + fe.Message.ToString());
				return defaultSizeValue;
			}
			catch (HTMLDocumentException he)
			{
				_errors.Add("Error ConvertHtmlUnitsToRtfUnitsInPointsForFontTag(): " + he.Message.ToString());
				return defaultSizeValue;
			}
		}

		/// <summary>
		/// Convert the html units (defined in <see cref="http://www.w3schools.com/html/html_units.asp"/>) to NRtfTree line units in terms of font size.
		/// </summary>
		/// <param name="input">input whose NRtfTree equivalent is required.	The user should not pass the unit (e.g. px) as this method will consider the argument passed as a unit.	It will eventually result in an errornous result.</param>
		/// <returns>NRtfTree units for the equivalent.</returns>
		private float ConvertHtmlUnitsToTwips(string input)
		{
			// Percentages are resolved against the Decode width in twips.
			return ConvertHtmlUnitsToTwips(input, this._width * TWIPS_PER_INCH);
		}

		/// <summary>
		/// Convert the html units (defined in <see cref="http://www.w3schools.com/html/html_units.asp"/>) to NRtfTree line units in terms of font size.
		/// </summary>
		/// <param name="input">input whose NRtfTree equivalent is required.	The user should not pass the unit (e.g. px) as this method will consider the argument passed as a unit.	It will eventually result in an errornous result.</param>
		/// <param name="baseSizeUnit">baseSizeUnit is used while calculating width and height attributes for table tags</param>
		/// <returns>NRtfTree units for the equivalent.</returns>
		private float ConvertHtmlUnitsToTwips(string input, float baseSizeUnit)
		{
			// Converts a length to twips. pt ×20, pc ×240, in ×1440, cm ×567, mm ×56.7, px ×15. An
			// em is 240, the twips of HTML size 3. A bare number is read as pixels. Size keywords
			// map to fixed values. Null or unparsable input returns 1440; in the unparsable case
			// an error is also recorded, and callers compare _errors.Count to detect that.
			if (input == null)
			{
				return TWIPS_PER_INCH;
			}
			input = input.Trim().ToLower(CultureInfo.InvariantCulture);	// Trim the input string and set it to lowerCase
			try
			{
				if (input.EndsWith("em"))
				{
					return ConvertHTagsFontSizeToRtfFontSizeInPoints(BASE_FONT_SIZE) * 10 * float.Parse(input.Substring(0, input.IndexOf("em")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("%"))
				{
					float retVal = float.Parse(input.Substring(0, input.IndexOf("%")), CultureInfo.InvariantCulture);
					return (baseSizeUnit) * retVal / 100;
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
					return 15 * float.Parse(input.Substring(0, input.IndexOf("px")), CultureInfo.InvariantCulture);
				}
				else if (input.EndsWith("mm"))
				{
					return (567 * float.Parse(input.Substring(0, input.IndexOf("mm")), CultureInfo.InvariantCulture)) / 10;
				}
				else
				{
					if (input.EndsWith("xx-large"))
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
					float retVal = float.Parse(input, CultureInfo.InvariantCulture);
					return retVal * 15;
				}
			}
			catch (FormatException fe)
			{
				_errors.Add("Error ConvertHtmlUnitsToTwips(): " + fe.Message.ToString());
				return TWIPS_PER_INCH;	// 1440 is the twips equivalent of length 1 inch.
			}
			catch (HTMLDocumentException he)
			{
				_errors.Add("Error ConvertHtmlUnitsToTwips(): " + he.Message.ToString());
				return TWIPS_PER_INCH;	// 1440 is the twips equivalent of length 1 inch.
			}
		}

		/// <summary>
		/// Convert the html units (defined in <see cref="http://www.w3schools.com/html/html_units.asp"/>) to NRtfTree line units.
		/// </summary>
		/// <param name="input">input whose NRtfTree equivalent is required.	The user should not pass the unit (e.g. px) as this method will consider the argument passed as a unit.	It will eventually result in an errornous result.</param>
		/// <param name="BASE_FONT_SIZE">BASE_FONT_SIZE for the purpose.</param>
		/// <returns>NRtfTree units for the equivalent.</returns>
		private int ConvertImgUnitsToTwips(string input, int BASE_FONT_SIZE)
		{
			// Only px and bare numbers are accepted, both read as pixels. Other forms such as
			// percentages record an error and return 3000.
			float retVal = DEFAULT_IMAGE_LENGTH;
			if (input == null)
			{
				return (int)retVal;
			}
			input = input.Trim().ToLower(CultureInfo.InvariantCulture);	// Trim the input string and set it to lowerCase
			try
			{
				if (input.EndsWith("px"))
				{
					return (int)(15 * float.Parse(input.Substring(0, input.IndexOf("px")), CultureInfo.InvariantCulture));
				}
				else
				{
					retVal = float.Parse(input, CultureInfo.InvariantCulture);
					return (int)(retVal * 15);
				}
			}
			catch (FormatException fe)
			{
				_errors.Add("Error ConvertImgUnitsToTwips(): the width and height in img tag are specified as numbers only" + fe.Message.ToString());
				return 3000;
			}
			catch (HTMLDocumentException he)
			{
				_errors.Add("Error ConvertImgUnitsToTwips(): the width and height in img tag are specified as numbers only" + he.Message.ToString());
				return 3000;
			}
		}

		/// <summary>
		/// Maps HTML sizes 1–7 to 15, 20, 24, 27, 36, 48 and 72. Any other value gives 24, the
		/// size-3 value.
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
				default:
					return 24;
			}
		}

		/// <summary>
		/// Returns the next size above the given one on the 1–7 ladder. Any size above 48 returns
		/// 24.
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
		/// Returns twips for a line height. Absolute units use the same factors as
		/// ConvertHtmlUnitsToTwips. A bare number is a multiple of the current size × 10, so "1.5"
		/// at size 24 gives 360. A bare value that cannot be parsed gives 0.
		/// </summary>
		private int GetLineHeightInTwips(string input, int BASE_FONT_SIZE, CharFormat charFormat)
		{
			string tempupperInput = input.ToLower(CultureInfo.InvariantCulture).Trim();
			if (input == null)
				return 0;
			else
				input = input.Trim().ToLower(CultureInfo.InvariantCulture);	// Trim the input string and set it to lowerCase

			float retVal = 0.0f;	// Declare a temporary variable that will hold the result
			// Check endings and accordingly concatenate the substring

			if (input.EndsWith("em"))
			{
				retVal = 20 * float.Parse(input.Substring(0, input.IndexOf("em")), CultureInfo.InvariantCulture);
				return (int)retVal;
			}
			else if (input.EndsWith("%"))
			{
				retVal = float.Parse(input.Substring(0, input.IndexOf("%")), CultureInfo.InvariantCulture);
				return (int)(this._width * retVal / 100);
			}
			else if (input.EndsWith("pt"))
			{
				retVal = 20 * float.Parse(input.Substring(0, input.IndexOf("pt")), CultureInfo.InvariantCulture);
				return (int)retVal;
			}
			else if (input.EndsWith("pc"))
			{
				retVal = 240 * float.Parse(input.Substring(0, input.IndexOf("pc")), CultureInfo.InvariantCulture);
				return (int)retVal;
			}
			else if (input.EndsWith("in"))
			{
				retVal = TWIPS_PER_INCH * float.Parse(input.Substring(0, input.IndexOf("in")), CultureInfo.InvariantCulture);
				return (int)retVal;
			}
			else if (input.EndsWith("cm"))
			{
				retVal = 567 * float.Parse(input.Substring(0, input.IndexOf("cm")), CultureInfo.InvariantCulture);
				return (int)retVal;
			}
			else if (input.EndsWith("px"))
			{
				retVal = 15 * float.Parse(input.Substring(0, input.IndexOf("px")), CultureInfo.InvariantCulture);
				return (int)retVal;
			}
			else if (input.EndsWith("mm"))
			{
				retVal = (567 * float.Parse(input.Substring(0, input.IndexOf("mm")), CultureInfo.InvariantCulture)) / 10;
				return (int)retVal;
			}
			else
			{
				try
				{
					retVal = float.Parse(input, CultureInfo.InvariantCulture);
					return (int)(retVal * charFormat.fontSizeH * 10);
				}
				catch (FormatException)
				{
					return (int)retVal;
				}
				catch (HTMLDocumentException)
				{
					return (int)retVal;
				}
			}
		}
		/// <summary>
		/// Forms starting with "rgb" go to ParseRGBValues. Anything else, such as names or hex
		/// values, goes to ColorTranslator.FromHtml. A failure records an error and returns
		/// Color.Empty. SetBorderProperties uses that error to tell a color token from a style
		/// word. An empty string returns Color.Empty without an error.
		/// </summary>
		private Color GetColorValues(string htmlColorString)
		{
			if(htmlColorString.Length == 0)
				return Color.Empty;
			string tempcolor = htmlColorString.Trim().ToLower(CultureInfo.InvariantCulture);	// Trim and set the color String to lower case
			if (tempcolor.StartsWith("rgb"))	// IE supports "rgb(0,0,0)" style color strings
			{
				return ParseRGBValues(tempcolor);

			}
			else	// IE supports HTML color specification of name of the color (e.g. "blue") and also the RGB values (e.g. "0000FF")
			{
				
				try
				{
					return ColorTranslator.FromHtml(tempcolor);
				}
				catch (Exception)
				{
					_errors.Add("Unknown color in GetColorValues(): " + tempcolor);
				}

				return Color.Empty;
			}
		}

		private System.Drawing.Image GetImageInfoFromImgTag(XmlAttribute xmlAtt, out PictInfo.PictureType pictType)
		{
			System.Drawing.Image img = null;

			pictType = default(PictInfo.PictureType);
			string path = xmlAtt.Value.Trim();
			Uri uri = null;

			try
			{
				uri = new Uri(path);

				if (uri.IsFile)
				{
					// Strip the HREF of any url specific prefix
					if (path.StartsWith("file:///", StringComparison.OrdinalIgnoreCase))
					{
						path = path.Substring(8);
					}
						// There's no separate block as files can be referenced as file://path or file:///path
					else if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
					{
						path = path.Substring(7);
					}

					path = path.Replace("|", ":");

					img = System.Drawing.Image.FromFile(path);
				}
				else
				{
					WebResponse response = WebRequest.Create(uri).GetResponse();
					Stream stream = response.GetResponseStream();
					MemoryStream imageStream = new MemoryStream();
					stream.CopyTo(imageStream);
					imageStream.Position = 0;
					img = System.Drawing.Image.FromStream(imageStream);
					stream.Close();
					response.Close();
				}
			}
			catch (UriFormatException)
			{
				img = GetImageAfterException(path);
			}
			catch (WebException)
			{
				img = null;
			}
			catch (FileNotFoundException)
			{
				img = GetImageAfterException(path);
			}
			catch (Exception)
			{
				img = null;
			}

			if (img != null)
			{
				pictType = PictInfo.PictureType.EMF;
			}

			return img;
		}

		/// <summary>
		/// Tries the ResourceLocator first, then a path relative to the directory of FilePath,
		/// which is the text before its last backslash. A path without a backslash is joined with
		/// the directory separator, so "dir\page.htm" plus "a.png" becomes "dir\a.png". A path with
		/// a backslash is appended directly. Any failure returns null.
		/// </summary>
		private Image GetImageAfterException(string uriPath)
		{
			Image image;
			try
			{
				var locator = ResourceLocator;
				if (locator != null)
				{
					var info = new ResourceInfo(uriPath);
					var resource = this.ResourceLocator.GetResource(info);
					if (resource.Value != null)
						return System.Drawing.Image.FromStream(resource.Value);
				}
				if (_filePath != null)
				{
					string tempPath = _filePath;
					int tempIndex = tempPath.LastIndexOf("\\");
					if (tempIndex != -1)
					{
						try
						{
							tempPath = tempPath.Substring(0, tempIndex);
						}
						catch (Exception)
						{
						}
					}
					if (tempPath != null)
					{
						int tempindex = uriPath.IndexOf("\\");
						if (tempindex == -1)
						{
							uriPath = tempPath + Path.DirectorySeparatorChar.ToString() + uriPath;
						}
						if (tempindex != -1)
						{
							uriPath = tempPath + uriPath;
						}
					}
				}
				image = System.Drawing.Image.FromFile(uriPath);
			}
			catch (Exception)
			{
				image = null;
			}
			return image;
		}
		/// <summary>
		/// A value of 0 zeroes both spacings; any other value sets both to PARAGRAPH_SPACING.
		/// </summary>
		private static void ResetParaformatAfterBefore(ref ParaFormat paraFormat, int value)
		{
			switch (value)
			{
				case 0:
					paraFormat.dyaBefore = 0;
					paraFormat.dyaAfter = 0;
					break;
				default:
					paraFormat.dyaBefore = PARAGRAPH_SPACING;
					paraFormat.dyaAfter = PARAGRAPH_SPACING;
					break;
			}
		}

		/// <summary>
		/// Maps a bullet index to a font and glyph. Index 0 and negative indexes use the first
		/// symbol font, 1 uses the pre-tag font with 'o', and 2 or more use the second symbol font.
		/// The symbol fonts get charSet 2. The font index is cached by face name, so each font is
		/// merged at most once here.
		/// </summary>
		private int GetCurrentFontIndex(int currentIndex, out char outChar)
		{
			int retVal;
			FontEntry tempFont = new FontEntry();
			switch (currentIndex)
			{
				case 0:
					tempFont.m_faceName = "Symbol";
					outChar = '·';
					tempFont.charSet = 2;
					break;
				case 1:
					tempFont.m_faceName = DEFAULT_PRE_TAG_FONT;
					outChar = 'o';
					break;
				case 2:
					tempFont.m_faceName = "Wingdings";
					outChar = '§';
					tempFont.charSet = 2;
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
			if (_fontNameToIndexMap.Contains(tempFont.m_faceName))
			{
				retVal = (int)_fontNameToIndexMap[tempFont.m_faceName];
			}
			else
			{
				_iRichText.ExternalMergeFont(tempFont, out retVal);
			}
			_fontNameToIndexMap[tempFont.m_faceName] = retVal;
			return retVal;
		}

		/// <summary>
		/// The loop runs only once. With a 0.25 step the stops go 360, then 1080 (720 is skipped),
		/// then 1440. With 0.5 they go 1080, 1800, 2520. Any other step adds 360.
		/// </summary>
		private static int SetTabstopForListItems(float defaultTabWidth, int tabCounter)
		{
			while (tabCounter < Int32.MaxValue)
			{
				double defaultTabWidthL = defaultTabWidth;
				if (defaultTabWidthL == 0.25)
				{
					tabCounter = tabCounter + 360;
					if (tabCounter == 720)
					{
						tabCounter = 1080;
					}
					break;
				}
				else if (defaultTabWidth == 0.5)
				{
					// If counter is less than 1080 make it 1080
					if (tabCounter < 1080)
						tabCounter = 1080;
					// else
					// add 720 to the present value of tabCounter
					else
						tabCounter = tabCounter + 720;
					break;
				}
				else
				{
					tabCounter = tabCounter + 360;
					break;
				}
			}
			return tabCounter;
		}

		private static char ValidateOLTagTypeAttribute(string bulletType)
		{
			if (null == bulletType)
			{
				return '1';
			}
			if (bulletType.Length >= 1)
			{
				char firstChar = bulletType[0];
				switch (firstChar)
				{
					case '1':
					case 'a':
					case 'A':
					case 'i':
					case 'I':
						return firstChar;
					default:
						return 'a';
				}
			}
			return '1';
		}

		/// <summary>
		/// Returns an integer start value. Otherwise it returns the code of a leading letter or
		/// digit, so "c" gives 99. That code matches type-a numbering, and the first item is
		/// displayed as 'c'. Empty or unusable input gives -1.
		/// </summary>
		private static int ValidateOLStartTypeAttribute(string startValue)
		{
			if (null == startValue || startValue.Length < 1)
			{
				return -1;
			}
			try
			{
				return int.Parse(startValue, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				char firstChar = startValue[0];
				if (Char.IsLetterOrDigit(firstChar) || Char.IsNumber(firstChar))
				{
					return firstChar;
				}
			}
			return -1;
		}

		/// <summary>
		/// Matches disc, circle and square case-sensitively after trimming. Anything else gives -1,
		/// so the bullet falls back to the list depth.
		/// </summary>
		private static int GetBulletTypeForLITag(string attributeName)
		{
			// Return if attributeName is null
			if (null == attributeName)
			{
				return -1;
			}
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
		/// Returns roman numberal equivalent
		/// for a given number.
		/// </summary>
		/// <param name="counter">the integer that is to be converted</param>
		/// <param name="romanType">The roman start type (i or I)</param>
		/// <returns>the roman equivalent string</returns>
		private static string GetInputStringForRomanNumbering(int counter, int romanType)
		{
			// number is the position relative to the base letter: item 108 with base 'i' (105)
			// gives 4. When the result is zero or less, the value was a plain numeric start and is
			// used unchanged.
			string retVal = null;

			int number = counter - romanType + 1;
			if (number <= 0)
			{
				number = number + romanType - 1;
			}

			char unit = (char)romanType;
			char five = 'v';
			char ten = 'x';
			// Subtracting 32 turns the lowercase letter codes into uppercase ones.
			if (romanType == 'I')
			{
				five = (char)(five - 32);
				ten = (char)(ten - 32);
			}

			// Tens are written as repeated ten-characters, then the units digit follows the usual
			// patterns: 9 gives "ix", 4 gives "iv", 14 gives "xiv".
			retVal = retVal + new string(ten, number / 10);

			if (number % 10 == 9)
			{
				retVal = retVal + unit + ten;
			}
			else if (number % 10 == 4)
			{
				retVal = retVal + unit + five;
			}

			else
			{
				if (number % 10 >= 5)
				{
					retVal = retVal + five;
				}
				retVal = retVal + new string(unit, number % 10 % 5);
			}
			return retVal;
		}
		/// <summary>
		/// Returns the character equivalent for the 
		/// number passed as parameter. The basechar
		/// A or a is used to roll over for everytime
		/// 26 marks.
		/// </summary>
		/// <param name="number">integer to be converted</param>
		/// <param name="baseChar">base character to start with (A or a)</param>
		/// <returns>character corresponding to an integer</returns>
		private static string GetCurrentBulletFromChar(int number, int baseChar)
		{
			string returnString = null;
			// A value below the base letter is a numeric start and becomes that letter position: 3
			// with 'a' gives 'c'.
			if (number < baseChar)
			{
				// numeric start values count from the first letter
				number = baseChar + number - 1;
				if (number - baseChar < 26)
					return char.ToString((char)number);
			}
			// Past the alphabet, each full 26 adds a leading base letter and the remainder picks
			// the last letter. 123 with 'a' gives j = 1, m = 0, which produces "aa".
			int j = (number - baseChar) / 26;
			int m = (number - baseChar) % 26;
			if (j == 0)
			{
				returnString = Convert.ToString(number);
				return returnString;
			}
			for (int i = 0; i < j; i++)
			{
				returnString = returnString + char.ToString((char)baseChar);
			}
			returnString = returnString + char.ToString((char)(baseChar + m));
			return returnString;
		}

		/// <summary>
		/// An integer border is read as pixels: "2" gives 30 twips, about 0.021 inch. A value of 0
		/// means no line, and any other value means a solid line. A non-integer or overflowing
		/// value gives 0.1 inch solid. Table borders also receive fixed system colors, darker on
		/// top.
		/// </summary>
		private void SetTableBorder(string borderWidthString, bool isTableCell)
		{
            if (borderWidthString != null)
                borderWidthString = borderWidthString.Trim();
            else
                borderWidthString = "";
            int borderValue;
            WPBorderWidth borderWidth = new WPBorderWidth();
			BorderLineStyle lineStyle;

			// if style name is not passed parse the style width
			try
			{
				borderValue = int.Parse(borderWidthString, CultureInfo.InvariantCulture);
				borderWidthString += "px";	// All style attribute must provide units
				float borderWidthInches = ConvertHtmlUnitsToTwips(borderWidthString) / TWIPS_PER_INCH;
				borderWidth.SetAll(borderWidthInches);
			}
			catch (FormatException)
			{
				borderValue = 1;
				borderWidth.SetAll(0.1f);
			}
			catch (OverflowException)
			{
				borderValue = 1;
				borderWidth.SetAll(0.1f);
			}
			lineStyle = (BorderLineStyle)(borderValue == 0 ? (byte)BorderLineStyle.None : (byte)BorderLineStyle.Solid);
			if (isTableCell)
			{
				if (_cell != null)
				{
					_cell.BorderWidth = borderWidth;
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
					_table.BorderWidth = borderWidth;
					_table.Border.TopStyle = lineStyle;
					_table.Border.LeftStyle = lineStyle;
					_table.Border.BottomStyle = lineStyle;
					_table.Border.RightStyle = lineStyle;
					_table.Border.TopColor = SystemColors.ControlDark;
					_table.Border.LeftColor = SystemColors.Control;
					_table.Border.BottomColor = SystemColors.Control;
					_table.Border.RightColor = SystemColors.Control;
				}
			}
		}
		/// <summary>
		/// The Conditional attribute removes calls to this method unless DEBUG is defined.
		/// </summary>
		[Conditional("DEBUG")]
		private void DebugPrint(string str)
		{
			Output.AppendLine(str);
		}

		/// <summary>
		/// None, the default, is what GetStyleAtrribute returns for unknown names.
		/// SetStyleAttributes ignores it.
		/// </summary>
		private enum CssEnum
		{
			None = 0,

			// all font styles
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

			// all padding styles
			PaddingTop,
			PaddingRight,
			PaddingBottom,
			PaddingLeft,
			Padding,

			// all border styles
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
		/// The caller has already lowercased and trimmed the name, so the matches are exact.
		/// </summary>
		private static CssEnum GetStyleAtrribute(string attributeName)
		{
			if (attributeName == null)
				return CssEnum.None;
			switch (attributeName)
			{
				#region fontAttributes_aka_paraAttributes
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
				#endregion fontAttributes_aka_paraAttributes

				#region PaddingAttributes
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
				#endregion PaddingAttributes
				#region BorderAttributes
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
				#endregion BorderAttributes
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
			}
			return CssEnum.None;
		}

		/// <summary>
		/// This method accepts space delimited <see paramref="paramValues"/> and returns a collection of those strings, trimmed.
		/// </summary>
		/// <param name="paramValues">String of space delimited <see paramref="paramValues"/>.</param>
		/// <returns>Collection of the <see paramref="paramValues"/>, trimmed if any exist in the tokenized string, or empty <see cref="System.Collections.Specialized.StringCollection"/>.</returns>
		private static StringCollection GetValuesFromParameter(string paramValues)
		{
			StringCollection stringCollection = new StringCollection();
			if (paramValues == null)
				return stringCollection;
			if (paramValues.Length == 0)
				return stringCollection;
			char[] delim = {' '};
			string[] buffer = paramValues.Split(delim);
			if (buffer.Length < 1)
			{
				return stringCollection;
			}
			foreach (string s in buffer)
			{
				if (s == null)
					continue;
				if (s.Length == 0)
					continue;
				stringCollection.Add(s.Trim());
			}
			return stringCollection;
		}

		/// <summary>
		/// The keywords thin, medium and thick give 1, 3 and 5 pixels with increasingly thick
		/// styles. Other tokens are converted to twips. A token that does not parse, such as a
		/// color or style word, adds an error and yields width 0 with no line style. Positive
		/// widths choose the style by thickness: up to 15 twips is Solid, up to 30 ThickSolid, and
		/// more ExtraThickSolid. The result is returned in inches, so "2px" gives ThickSolid and
		/// about 0.021 inch.
		/// </summary>
		private float GetBorderWidthUnits(string attVal, ref BorderLineStyle borderLineStyle)
		{
			float retVal = 0.0f;
			int errorCount = _errors.Count;
			switch (attVal)
			{
				case "thin":
					borderLineStyle = BorderLineStyle.Solid;
					retVal = ConvertHtmlUnitsToTwips("1px") / TWIPS_PER_INCH;
					break;

				case "medium":
					borderLineStyle = BorderLineStyle.ThickSolid;
					retVal = ConvertHtmlUnitsToTwips("3px") / TWIPS_PER_INCH;
					break;

				case "thick":
					borderLineStyle = BorderLineStyle.ExtraThickSolid;
					retVal = ConvertHtmlUnitsToTwips("5px") / TWIPS_PER_INCH;
					break;

				default:
					borderLineStyle = BorderLineStyle.None;
					retVal = ConvertHtmlUnitsToTwips(attVal);
					if (!(_errors.Count > errorCount))
					{
						if (retVal <= 0)
						{
							borderLineStyle = BorderLineStyle.None;
							retVal = 0;
						}
						else
						{
							if (retVal > 0 && retVal <= 15)
							{
								borderLineStyle = BorderLineStyle.Solid;
							}
							else if (retVal > 15 && retVal <= 30)
							{
								borderLineStyle = BorderLineStyle.ThickSolid;
							}
							else if (retVal > 30 && retVal <= 45)
							{
								borderLineStyle = BorderLineStyle.ExtraThickSolid;
							}
							else
							{
								borderLineStyle = BorderLineStyle.ExtraThickSolid;
							}
							retVal = retVal / TWIPS_PER_INCH;
							break;
						}
					}
					else
					{
						if (_errors.Count > errorCount)
						{
							switch (attVal)
							{
								case "thin":
									borderLineStyle = BorderLineStyle.Solid;
									retVal = ConvertHtmlUnitsToTwips("1px") / TWIPS_PER_INCH;
									break;
								case "medium":
									borderLineStyle = BorderLineStyle.ThickSolid;
									retVal = ConvertHtmlUnitsToTwips("3px") / TWIPS_PER_INCH;
									break;
								case "thick":
									borderLineStyle = BorderLineStyle.ExtraThickSolid;
									retVal = ConvertHtmlUnitsToTwips("5px") / TWIPS_PER_INCH;
									break;
								default:
									if (borderLineStyle != BorderLineStyle.None)
									{
										borderLineStyle = BorderLineStyle.None;
									}
									retVal = 0;
									break;
							}
						}
						else
						{
							borderLineStyle = BorderLineStyle.None;
							retVal = 0;
						}
					}
					break;
			}
			return retVal;
		}

		// Returns false if the line style is not recognized.
		private static bool GetBorderLineStyle(float borderWidth, string attVal, ref BorderLineStyle borderLineStyle)
		{
			switch (attVal)
			{
				case "dashed":
					borderLineStyle = BorderLineStyle.Dash;
					break;
				case "solid":
					borderLineStyle = BorderLineStyle.Solid;
					break;
				case "double":
					borderLineStyle = BorderLineStyle.Double;
					break;
				case "dotted":
					borderLineStyle = BorderLineStyle.Dot;
					break;
				case "none":
					borderLineStyle = BorderLineStyle.None;
					break;
				case "inset":
					borderLineStyle = BorderLineStyle.Solid;
					break;
				case "groove":
					borderLineStyle = BorderLineStyle.Solid;
					break;
				case "ridge":
					borderLineStyle = BorderLineStyle.Solid;
					break;
				case "outset":
					borderLineStyle = BorderLineStyle.Solid;
					break;
				default:
					borderLineStyle = BorderLineStyle.None;
					return false;
			}
			return true;
		}

		/// <summary>
		/// The Border case sets every side. Other enum values leave the border unchanged.
		/// </summary>
		private static void SetBorderColor(Color color, CssEnum borderType, GrapeCity.QuaveRen.Border border)
		{
			switch (borderType)
			{
				default:
					break;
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

		private static void SetBorderLineStyle(BorderLineStyle borderLineStyle, CssEnum borderType, GrapeCity.QuaveRen.Border border)
		{
			switch (borderType)
			{
				default:
					break;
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
		/// Classifies each space-separated token by trying, in order, a width, then a color, then a
		/// line style. Growth of _errors signals each failure. For "1px solid red", "1px" becomes
		/// the width of every side. "solid" fails as a width and as a color, then sets the style.
		/// "red" fails as a width, is merged into the color table and sets the color.
		/// </summary>
		private void SetBorderProperties(CssEnum attribute, string attVal, GrapeCity.QuaveRen.Border border, WPBorderWidth borderWidth, ref BorderLineStyle borderLineStyle)
		{
			StringCollection borderPropertyValues = GetValuesFromParameter(attVal);
			int errorCount = _errors.Count;
			for (int k = 0; k < borderPropertyValues.Count; k++)
			{
				float borderWidthValue = GetBorderWidthUnits(borderPropertyValues[k], ref borderLineStyle);
				if (_errors.Count > errorCount)
				{
					errorCount = _errors.Count;
					Color color = GetColorValues(borderPropertyValues[k]);
					if (_errors.Count > errorCount)
					{
						errorCount = _errors.Count;
						if (GetBorderLineStyle(borderWidthValue, borderPropertyValues[k], ref borderLineStyle))
						{
							SetBorderLineStyle(borderLineStyle, attribute, border);
						}
					}
					else
					{
						if (color != Color.Empty)
						{
							int index;
							this._iRichText.ExternalMergeColor(color, out index);
						}
						SetBorderColor(color, attribute, border);
					}
				}
				else
				{
					if (borderWidthValue == -1)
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
								borderWidth.Top = borderWidthValue;
								break;
							case CssEnum.BorderRight:
								borderWidth.Right = borderWidthValue;
								break;
							case CssEnum.BorderBottom:
								borderWidth.Bottom = borderWidthValue;
								break;
							case CssEnum.BorderLeft:
								borderWidth.Left = borderWidthValue;
								break;
							case CssEnum.Border:
								borderWidth.SetAll(borderWidthValue);
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Creates every collection used during parsing and clears the table, row, cell and target
		/// references. Both constructors call it before Init.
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
		/// Collapses each whitespace run to one space. It then removes a leading space when the
		/// previous text ended with one, or when no text has been written since the last paragraph
		/// end. For example, "Hello " followed by "\n  world" gives "world". The result is
		/// remembered for the next call.
		/// </summary>
		private string ProcessInputText(string iString)
		{
			// Strip off whitespaces
			string retVal = __regexForStrippingWhiteSpaces.Replace(iString, " ");

			// Another hack to strip off extra space characters
			bool endsWithSpace = this._lastParaString == null || this._lastParaString.EndsWith(" ");
			bool startsWithSpace = retVal.StartsWith(" ");

			if ((endsWithSpace) && (startsWithSpace))
			{
				retVal = retVal.TrimStart();
			}
			_lastParaString = retVal;

			return retVal;
		}

		/// <summary>
		/// Returns the jc alignment code: 0 left, 1 center, 2 right, 3 justify. Unknown values give
		/// 0.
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

		/// <summary>
		/// Strips "rgb", the parentheses and the spaces, then expects exactly three comma-separated
		/// integers. "rgb(255, 0, 0)" gives red. Any other count, or a non-integer part, gives
		/// Color.Empty.
		/// </summary>
		private static Color ParseRGBValues(string rgbColor)
		{
			if(rgbColor.Length < 4)
				return Color.Empty;
			// Example of the CHM output rgb(0,0,0)
			StringBuilder strBuilder = new StringBuilder(rgbColor.Substring(3).Trim());
			strBuilder.Replace("(", String.Empty);
			strBuilder.Replace(")", String.Empty);
			strBuilder.Replace(" ", string.Empty);

			string[] rgbValues = strBuilder.ToString().Split(',');	// Split the above strings into three
			// RGB components
			if (rgbValues.Length != 3)
			{
				return Color.Empty;
			}
			else
			{
				try
				{
					int color1 = int.Parse(rgbValues[0], CultureInfo.InvariantCulture);	// RGB value for Red
					int color2 = int.Parse(rgbValues[1], CultureInfo.InvariantCulture);	// RGB value for Green
					int color3 = int.Parse(rgbValues[2], CultureInfo.InvariantCulture);	// RGB value for Blue
					return Color.FromArgb(color1, color2, color3);
				}
				catch (FormatException)
				{
				}
			}
			return Color.Empty;
		}

		/// <summary>
		/// Null becomes an empty string, so callers can test Length without a null check.
		/// </summary>
		private static string ConvertWhiteSpaces(string str)
		{
			if (str != null)
			{
				return str.Replace("&#160", " ");
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Removes one pair of enclosing single quotes from the trimmed text, so "'x'" gives "x".
		/// Otherwise the original, untrimmed string is returned.
		/// </summary>
		private static string RemoveSingleQuotes(string str)
		{
			string @string = string.IsNullOrEmpty(str) ? null : str.Trim();
			if (@string != null && @string.Length > 1 && @string[0] == SINGLE_QUOTE && @string[@string.Length-1] == SINGLE_QUOTE)
				return @string.Substring(1, @string.Length - 2);
			else
				return str;
		}

		/// <summary>
		/// Drops the references to the document, target and state collections, so further decoding
		/// on this instance is not possible. The _disposed flag makes repeated calls do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
				return;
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
			_disposed = true;
		}

		#endregion Parser Implementation --------------------------------------


		#region Data Members --------------------------------------------------

		/// <summary>
		/// BASE_FONT_SIZE is on the HTML 1–7 scale, and size 3 maps to 24.
		/// </summary>
		private const int BASE_FONT_SIZE = 3;
		private const string DEFAULT_HTML_FONT = "Times New Roman";
		private const float DEFAULT_IMAGE_LENGTH = 3000f;
		private const string DEFAULT_PRE_TAG_FONT = "Courier New";
		private const int DEFAULT_PRE_TAG_FONTSIZE = 2;
		private const float DEFAULT_TAB_STOP = 0.5f;
		private const string DOT = ".";
		private const int HTML_FONTSIZE_TO_RTF_FONTSIZE_FACTOR = 2;
		private const int ListBulletMargin = 359;
		/// <summary>
		/// Space before and after paragraphs, in twips.
		/// </summary>
		private const int PARAGRAPH_SPACING = 114;
		private const int POINT_TO_TWIPS = 20;
		private const float TWIPS_PER_INCH = 1440f;
		private const char SINGLE_QUOTE = '\'';

		/// <summary>
		/// Matches any run of whitespace, including line breaks. ProcessInputText replaces each run
		/// with a single space.
		/// </summary>
		private static readonly Regex __regexForStrippingWhiteSpaces =
			new Regex(@"(\s)+", RegexOptions.Compiled);

		/// <summary>
		/// Holds the color index to restore for each open body, font or p element.
		/// </summary>
		private Stack<short> _colorIndexStack;
		private string _filePath;
		private string _lastParaString;  //to handle nbsp and \n\t\r white space combinatiosn for entire p text
		/// <summary>
		/// Used as a stack of bold values from b, strong and heading tags. Text nodes read its top.
		/// </summary>
		private ArrayList _boldTagForHTagsList;
		// Holds the bullet character for the given list level
		private Hashtable _bulletMapPerLevel;
		/// <summary>
		/// The current cell of the outermost table, or null outside cells. While it is set, a new
		/// table tag is handled as nested.
		/// </summary>
		private WPTableCell _cell;
		/// <summary>
		/// Not empty while a nested table is open. The row and cell handlers skip their work in
		/// that state.
		/// </summary>
		private Stack _cellStack;
		private int _cellCounter = -1;
		private bool _disposed;
		/// <summary>
		/// Recording any error before Decode makes Decode return immediately. Errors added during
		/// parsing do not stop that parse. Several helpers also compare its count before and after
		/// a call to detect a failed conversion.
		/// </summary>
		private HTMLErrorCollection _errors;
		/// <summary>
		/// Maps a face name to the index returned by ExternalMergeFont, so each face is merged at
		/// most once through the paths that consult it.
		/// </summary>
		private Hashtable _fontNameToIndexMap;
		private bool _hasPaddingChanged;
		private bool _hasSpacingChanged;
		private string _htmlText;
		private ITextDecodeEvents _iRichText;

		/// <summary>
		/// True while inside an li. It stops the extra indent for text directly inside a list and
		/// changes how p breaks paragraphs.
		/// </summary>
		private bool _isLiTag;
		private bool _isPreTag;
		private bool _isTitleTag;
		private ArrayList _marginBottomTracker;
		private ArrayList _marginLeftTracker;
		private ArrayList _marginRightTracker;
		private ArrayList _marginTopTracker;
		/// <summary>
		/// _olLevel and _ulLevel count the open ordered and unordered lists. Their sum is the
		/// nesting depth used for indents.
		/// </summary>
		private int _olLevel;
		// OLNumericCounter determines the number of numeric bullets in a 
		// OL tag with the current ol level 
		private int _olNumericCounter = 1;

		/// <summary>
		/// Holds ordered-list values as character codes or start numbers. Each li after the first
		/// pushes one entry, and the ol closing block pops them.
		/// </summary>
		private Stack _olStack;
		private StringBuilder _output;
		private WPTableRow _row;
		private int _rowCounter = -1;
		private GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.CellAlignmentTypes _rtVAlign = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.CellAlignmentTypes.Center;
		private WPTable _table;
		private Stack _tableStack;

		/// <summary>
		/// -1 outside tables, 0 inside the outermost table, and 1 or more for nested tables.
		/// </summary>
		private int _tableCounter = -1;
		/// <summary>
		/// The last list tab stop in twips. It is reset to 0 when the outermost list closes.
		/// </summary>
		private int _tabStopCounter;

		/// <summary>
		/// Stack of text-indent values from p styles. The p closing block pops one and restores the
		/// previous first-line indent.
		/// </summary>
		private ArrayList _textIndentList;
		private ArrayList _textIndentListInFontTag;
		/// <summary>
		/// _trAlign and _trjc hold the alignment defaults from the current tr, copied into each new
		/// cell and reset when the row closes.
		/// </summary>
		private GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.CellAlignmentTypes _trAlign;
		private byte _trjc;
		private int _ulLevel;
		/// <summary>
		/// The Decode width in inches. It is the base for percentages in ConvertHtmlUnitsToTwips
		/// and the RealWidth given to tables.
		/// </summary>
		private float _width;

		private XmlDocument _xmlDocument;
		private Stack<CharFormat> _charFormatStack;


		/// <summary>
		/// A snapshot of the row, cell and table counters, pushed on _cellStack when a nested table
		/// opens.
		/// </summary>
		private struct NestedCellIndex
		{
			internal int ColI;
			internal int RowI;
			internal int TableI;
		}

		#endregion Data Members -----------------------------------------------
	}
}
