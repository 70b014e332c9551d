/*
 * Keeps a text body as one string shared by all of its paragraphs; each paragraph covers a slice
 * given by its start and length and holds run formats keyed by positions in that string. Import
 * reads the body-properties, list-style and paragraph elements in order. Every paragraph appends
 * to one shared builder with a '\n' between paragraphs, and the result becomes the document text.
 * Export writes the body properties, the list styles and each paragraph back out, optionally
 * swapping horizontal and vertical alignment for rotated text while leaving the stored values as
 * they were. The drawing subclass supplies the concrete paragraph type and adds font compositing,
 * rich-text conversion, deep cloning and collapsing to a single paragraph.
 */
using System;
using System.Linq;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.IO.Packaging;
using System.Xml;

namespace GrapeCity.Drawing
{
    /// <summary>
    /// Base for a text body whose paragraphs are created by the subclass through CreateParagraph.
    /// FormatT is the run format type; it needs value equality and a parameterless constructor.
    /// </summary>
    internal abstract class TextDocument<FormatT> where FormatT : IEquatable<FormatT>, new()
	{
        /// <summary>
        /// Full text of every paragraph joined by '\n'. Paragraphs read their text from here by
        /// absolute offsets.
        /// </summary>
        internal string _text;
        internal DynamicArray<TextParagraph<FormatT>> _paragraphs;
        TextBodyProperties _textBodyProperties;
        /// <summary>
        /// Paragraph properties per list level, filled by Import from lstStyle or by Clone.
        /// </summary>
        internal DynamicArray<TextParagraphProperties> _textListStyles;
        protected internal abstract TextParagraph<FormatT> CreateParagraph();
        protected internal abstract void SetTextFormat(FormatT textFormat);

		/// <summary>
		/// With import false, the document starts with one empty paragraph carrying a fresh default
		/// format, plus new body properties. With import true, the paragraph list and body
		/// properties stay empty for Import or Clone to fill.
		/// </summary>
		public TextDocument(bool import)
		{
			_text = "";
			_paragraphs = new DynamicArray<TextParagraph<FormatT>>(1);
            if (!import)
            {
                var paragraph = this.CreateParagraph();
                _paragraphs.Add(paragraph);
                paragraph.DefaultFormat = new FormatT();
                _textBodyProperties = new TextBodyProperties();
            }
		}

        internal TextBodyProperties BodyProperties
        {
            get
            {
                return _textBodyProperties;
            }
            set
            {
                _textBodyProperties = value;
            }
        }

        public void AddParagraph(TextParagraph<FormatT> paragraph)
        {
            _paragraphs.Add(paragraph);
        }

        public int ParagraphCount
        {
            get
            {
                return _paragraphs.Length;
            }
        }

        /// <summary>
        /// Reads the backing array directly, so callers keep index below ParagraphCount.
        /// </summary>
        public TextParagraph<FormatT> this[int index]
        {
            get
            {
                return _paragraphs._innerArray[index];
            }
        }

        #region Import and Export
        /// <summary>
        /// Reads the children of an lstStyle element into paragraph properties. The fourth
        /// character of each child name selects the level: "lvl3pPr" has '3' at index 3, and
        /// "defPPr" has 'P' there, giving the default entry. Any other name keeps the type a new
        /// TextParagraphProperties starts with. Empty children are skipped entirely. The loop stops
        /// at the first end tag, so each listItem.Import has to leave the reader on its own
        /// element's end tag.
        /// </summary>
        internal static DynamicArray<TextParagraphProperties> ImportTextListStyles(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            var listStyles = new DynamicArray<TextParagraphProperties>(0);
            if (!reader.IsEmptyElement)
            {
                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
                    {
                        var listItem = new TextParagraphProperties();
                        switch (reader.LocalName[3])
                        {
                            case '1': listItem.ParagraphType = TextParagraphPropertiesType.lvl1PPr; break;
                            case '2': listItem.ParagraphType = TextParagraphPropertiesType.lvl2PPr; break;
                            case '3': listItem.ParagraphType = TextParagraphPropertiesType.lvl3PPr; break;
                            case '4': listItem.ParagraphType = TextParagraphPropertiesType.lvl4PPr; break;
                            case '5': listItem.ParagraphType = TextParagraphPropertiesType.lvl5PPr; break;
                            case '6': listItem.ParagraphType = TextParagraphPropertiesType.lvl6PPr; break;
                            case '7': listItem.ParagraphType = TextParagraphPropertiesType.lvl7PPr; break;
                            case '8': listItem.ParagraphType = TextParagraphPropertiesType.lvl8PPr; break;
                            case '9': listItem.ParagraphType = TextParagraphPropertiesType.lvl9PPr; break;
                            default: if (reader.LocalName[3] == 'P') listItem.ParagraphType = TextParagraphPropertiesType.defPPr; break;
                        }
                        listItem.Import(reader, packagePart, context);
                        listStyles.Add(listItem);
                    }
                }
            }
            return listStyles;
        }

        /// <summary>
        /// Builds _text from every paragraph in document order. A paragraph's _start is taken
        /// after its '\n' separator, so no paragraph has the separator inside
        /// its range.
        /// </summary>
        internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context, Worksheet worksheet)
        {
            // An empty txBody element leaves the text and the paragraph list as they were.
            if (!reader.IsEmptyElement)
            {
                // One builder is shared by every paragraph's Import, so run positions recorded by
                // paragraphs are offsets into the final _text. It returns to the cache in
                // GetStringAndRelease and is not used after that.
                var sb = StringBuilderCache.Acquire(16);
                // Becomes true once a paragraph has been seen, so '\n' goes only between
                // paragraphs and never before the first.
                bool firstParagraph = false;
                while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement))
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "bodyPr":
                                    _textBodyProperties = new TextBodyProperties();
                                    _textBodyProperties.ReadFromXml(reader, packagePart, context.UnitConverter);
                                    break;
                                case "lstStyle":
                                    _textListStyles = ImportTextListStyles(reader, packagePart, context);
                                    break;
                                case "p":
                                    TextParagraph<FormatT> paragraph = this.CreateParagraph();
                                    // Take _start after appending the separator. For example, two
                                    // paragraphs "ab" and "cd" give _text "ab\ncd", with ranges
                                    // (0,2) and (3,2).
                                    if (firstParagraph)
                                        sb.Append('\n');
                                    firstParagraph = true;
                                    paragraph._start = sb.Length;
                                    paragraph.Import(reader, packagePart, context, sb, worksheet);
                                    // The length is whatever the paragraph appended, including any
                                    // '\n' it wrote for line breaks.
                                    paragraph._length = sb.Length - paragraph._start;
                                    _paragraphs.Add(paragraph);
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                }
                _text = StringBuilderCache.GetStringAndRelease(sb);
            }
        }
        /// <summary>
        /// Sets the body's vertical anchor and gives every paragraph the same horizontal alignment;
        /// _textBodyProperties must already exist.
        /// </summary>
        internal void UpdateTextAlign(TextAlign textAlign, VerticalAlignment verticalAlignment)
        {
            _textBodyProperties.AnchorAlignment = verticalAlignment;
            int num = _paragraphs.Length;
            if (num > 0)
            {
                var datas = _paragraphs._innerArray;
                for (int i = 0; i < num; i++)
                {
                    datas[i].UpdateTextAlign(textAlign);
                }
            }
        }
        internal virtual TextAlign GetParagraphTextAlign()
        {
            return TextAlign.Left;
        }
        /// <summary>
        /// Maps a horizontal alignment to the vertical anchor used when text is turned by
        /// verticalText degrees. Left gives Bottom at 90 and Top otherwise, for example at 270.
        /// Right gives Top at 90 and Bottom otherwise. Center, Justified and Distributed give
        /// Center.
        /// </summary>
        VerticalAlignment GetVerticalAlignment(TextAlign textAlign, int verticalText)
        {
            switch (textAlign)
            {
                case TextAlign.Left:
                    return verticalText == 90 ? VerticalAlignment.Bottom : VerticalAlignment.Top;
                case TextAlign.Center:
                case TextAlign.Justified:
                case TextAlign.Distributed:
                    return VerticalAlignment.Center;
                case TextAlign.Right:
                    return verticalText == 90 ? VerticalAlignment.Top : VerticalAlignment.Bottom;
                default:
                    return VerticalAlignment.Top;
            }
        }
        /// <summary>
        /// Maps a vertical anchor to the horizontal alignment written for turned text. Top gives
        /// Left at 90 and Right otherwise; Bottom gives Right at 90 and Left otherwise. The
        /// centred, justified and distributed anchors give Center, and anything else gives Left.
        /// </summary>
        TextAlign GetTextAlign(VerticalAlignment verticalAlignment, int verticalText)
        {
            switch (verticalAlignment)
            {
                case VerticalAlignment.Top:
                    return verticalText == 90 ? TextAlign.Left : TextAlign.Right;
                case VerticalAlignment.Bottom:
                    return verticalText == 90 ? TextAlign.Right : TextAlign.Left;
                case VerticalAlignment.Center:
                case VerticalAlignment.Justify:
                case VerticalAlignment.Distributed:
                    return TextAlign.Center;
                default:
                    return TextAlign.Left;
            }
        }
        /// <summary>
        /// Turns the orientation into a rotation in degrees: Downward and FarEast give 90, Upward
        /// gives 270, and any other value gives 0, which Export treats as unrotated.
        /// </summary>
        int VerticalTextToOoxmlDegree(TextOrientation verticalText)
        {
            switch (verticalText)
            {
                case TextOrientation.Downward:
                case TextOrientation.FarEast: return 90;
                case TextOrientation.Upward: return 270;
                default: return 0;
            }
        }
        /// <summary>
        /// Writes txBody under the given prefix with bodyPr, an a:lstStyle element that is present
        /// even when empty, and one a:p per paragraph. rImageId is passed by reference through
        /// every list style and paragraph, so image ids keep counting up across the whole body.
        /// </summary>
        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, bool isUserShape, ref int rImageId, bool isTextLink, string prefix, bool isNeedAdjustVerticalText = false)
        {
            writer.WriteStartElement(prefix, "txBody", null);

            VerticalAlignment verticalAlignment = _textBodyProperties.AnchorAlignment;
            TextAlign textAlign = GetParagraphTextAlign();
            int verticalText = VerticalTextToOoxmlDegree(_textBodyProperties.VerticalText);
            // Alignments are swapped only when the caller asks for it and the text is rotated,
            // that is, when verticalText is 90 or 270.
            bool needExportAnotherTextAlign = isNeedAdjustVerticalText && verticalText != 0;
            if (needExportAnotherTextAlign)
            {
                // Writes the anchor derived from the paragraph alignment, then restores the stored
                // anchor so the in-memory document is unchanged after export. For example, Left
                // text at 90 degrees is written with a Bottom anchor.
                _textBodyProperties.AnchorAlignment = GetVerticalAlignment(textAlign, verticalText);
                _textBodyProperties.WriteToXml(writer, packagePart, context);
                _textBodyProperties.AnchorAlignment = verticalAlignment;
            }
            else
            {
                _textBodyProperties.WriteToXml(writer, packagePart, context);
            }
            writer.WriteStartElement("a", "lstStyle", null);
            int num = _textListStyles.Length;
            if (num > 0)
            {
                var datas = _textListStyles._innerArray;
                for (int i = 0; i < num; i++)
                {
                    datas[i].Export(writer, packagePart, context, isUserShape, ref rImageId, null, false);
                }
            }
            writer.WriteEndElement();
            num = _paragraphs.Length;
            if (num > 0)
            {
                var datas = _paragraphs._innerArray;
                if (needExportAnotherTextAlign)
                {
                    // Computed from the saved anchor, not the temporary one written above; a Top
                    // anchor at 270 degrees gives Right.
                    TextAlign anotherTextAlign = GetTextAlign(verticalAlignment, verticalText);
                    for (int i = 0; i < num; i++)
                    {
                        var paragraph = datas[i];
                        var drawingParagraph = paragraph as DrawingTextParagraph;
                        // Saves the alignment to restore afterwards. A paragraph of another type
                        // falls back to the document-level alignment taken from the first
                        // paragraph.
                        TextAlign paragraphTextAlign = drawingParagraph != null ? drawingParagraph._textParagraphProperties._textAlign : textAlign;
                        writer.WriteStartElement("a", "p", null);
                        // Each paragraph is written with the swapped alignment, then reset to its
                        // own alignment.
                        paragraph.UpdateTextAlign(anotherTextAlign);
                        paragraph.Export(writer, packagePart, context, isUserShape, ref rImageId, isTextLink);
                        paragraph.UpdateTextAlign(paragraphTextAlign);
                        writer.WriteEndElement();
                    }
                }
                else
                {
                    for (int i = 0; i < num; i++)
                    {
                        writer.WriteStartElement("a", "p", null);
                        datas[i].Export(writer, packagePart, context, isUserShape, ref rImageId, isTextLink);
                        writer.WriteEndElement();
                    }
                }
            }
            writer.WriteEndElement();
        }
        #endregion Import and Export
    }

    /// <summary>
    /// Text body for drawing shapes, whose paragraphs are DrawingTextParagraph and whose runs use
    /// TextFormat.
    /// </summary>
    internal sealed class DrawingTextDocument : TextDocument<TextFormat>
    {
        internal TextFormat _bindingTextFormat;
        /// <summary>
        /// A new, non-imported document sets its first paragraph's default font size to 11.
        /// </summary>
        public DrawingTextDocument(bool import)
            : base(import)
        {
            if (!import)
            {
                this[0].DefaultFormat.FontSize = 11;
            }
        }

        /// <summary>
        /// Uses the first paragraph's alignment as the alignment of the whole document, falling
        /// back to Left when there are no paragraphs.
        /// </summary>
        internal override TextAlign GetParagraphTextAlign()
        {
            if (_paragraphs.Length > 0)
            {
                return ((DrawingTextParagraph)_paragraphs._innerArray[0])._textParagraphProperties._textAlign;
            }
            return TextAlign.Left;
        }

        #region TextBox
        protected internal override TextParagraph<TextFormat> CreateParagraph()
        {
            return new DrawingTextParagraph(this, 0, 0);
        }

        /// <summary>
        /// Hides the base indexer to return the drawing paragraph type; the cast holds for
        /// paragraphs made by CreateParagraph.
        /// </summary>
        public new DrawingTextParagraph this[int index]
        {
            get
            {
                return (DrawingTextParagraph)base[index];
            }
        }


        #endregion TextBox

        #region IRichTextString

        internal void SetRichText(Workbook workbook, RichText richText)
        {
        }

        /// <summary>
        /// Applies the given font to each run format of each paragraph, in the order GetRun returns
        /// the runs. A paragraph without format intervals but with text offers its end-paragraph
        /// properties as its one run.
        /// </summary>
        internal void CompositeFont(Workbook workbook, Font font)
        {
            var paragraphCount = _paragraphs.Length;
            for (int i = 0; i < paragraphCount; i++)
            {
                var paragraph = this[i];
                var textRunCount = paragraph.TextRunCount;
                for (int j = 0; j < textRunCount; j++)
                {
                    int startIndex, endIndex;
                    var textFormat = paragraph.GetRun(j, out startIndex, out endIndex);
                    textFormat.CompositeFont(workbook, font);
                }
            }
        }
        /// <summary>
        /// Returns null when there is no text. Otherwise it wraps the whole document text and
        /// formats each run's inclusive range: a run with begin 3 and end 4 calls Format(3, 2,
        /// font). Run positions are already absolute in _text, so no paragraph offset is added.
        /// </summary>
        internal RichText ToRichText(Workbook workbook)
        {
            if (string.IsNullOrEmpty(_text))
            {
                return null;
            }
            var result = new RichText(_text);
            var paragraphCount = _paragraphs.Length;
            for (int i = 0; i < paragraphCount; i++)
            {
                var paragraph = (DrawingTextParagraph)this[i];
                var textRunCount = paragraph.TextRunCount;
                for (int j = 0; j < textRunCount; j++)
                {
                    int beginIndex, endIndex;
                    var textRun = paragraph.GetRun(j, out beginIndex, out endIndex);
                    var font = textRun.ToFont(workbook, true);
                    result.Format(beginIndex, endIndex - beginIndex + 1, font);
                }
            }
            return result;
        }

        #endregion
        /// <summary>
        /// Builds the copy with import true so it starts with no paragraphs, then clones each
        /// paragraph against the copy so its text lookups go to the copy's _text. The string is
        /// shared because strings are immutable. List styles and body properties are cloned so
        /// later edits do not reach the source.
        /// </summary>
        internal DrawingTextDocument Clone()
        {
            var result = new DrawingTextDocument(true);
            result._text = _text;
            int paragraphCount = _paragraphs.Length;
            for (int i = 0; i < paragraphCount; i++)
            {
                result.AddParagraph(this[i].Clone(result));
            }
            // List styles are copied only when some exist; with none, the copy's _textListStyles
            // stays as its constructor left it.
            int listStyleCount = _textListStyles.Length;
            if (listStyleCount > 0)
            {
                result._textListStyles = new DynamicArray<TextParagraphProperties>(listStyleCount);
                for (int i = 0; i < listStyleCount; i++)
                {
                    var listItem = _textListStyles._innerArray[i].Clone();
                    result._textListStyles.Add(ref listItem);
                }
            }
            // Calls Clone on the source's BodyProperties without a null check, so they must be
            // set.
            result.BodyProperties = this.BodyProperties.Clone();
            return result;
        }

		/// <summary>
		/// Reduces the document to exactly one paragraph and makes the given format that
		/// paragraph's default run properties. With no paragraph, one is created with fresh
		/// properties; with several, all but the first are removed. _text is left as it is.
		/// </summary>
		protected internal override void SetTextFormat(TextFormat textFormat)
        {
            DrawingTextParagraph paragraph;
            switch (_paragraphs.Length)
            {
                case 0:
                    paragraph = (DrawingTextParagraph)this.CreateParagraph();
                    paragraph._textParagraphProperties = new TextParagraphProperties();
                    this.AddParagraph(paragraph);
                    break;
                case 1:
                    paragraph = (DrawingTextParagraph)this[0];
                    break;

                default:
                    _paragraphs.RemoveRange(1, _paragraphs.Length - 1);
                    paragraph = (DrawingTextParagraph)this[0];
                    break;

            }
            paragraph._textParagraphProperties._defaultTextRunProperties = textFormat;
        }
    }
}
