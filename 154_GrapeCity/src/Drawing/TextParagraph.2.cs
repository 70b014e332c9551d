/*
 * Represents one paragraph as a slice of its document's shared text, plus an interval array that
 * maps ranges of absolute positions in that text to run formats. An end-paragraph format applies
 * when no ranges exist. Reading runs, setting a default format and applying a format to a range
 * all work on that interval array, and applying any range clears the end-paragraph format. The
 * drawing subclass parses a:p elements by appending run text to the document-wide builder and
 * formatting the range it just appended. It exports one run per interval, followed by the
 * end-paragraph properties. Cloning copies the ranges and the format objects and points the copy
 * at the new document.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.CalcEngine;

namespace GrapeCity.Drawing
{
    /// <summary>
    /// Base paragraph. _start and _length locate its text in _textDocument._text, and all format
    /// intervals use the same absolute positions rather than offsets within the paragraph.
    /// </summary>
    internal abstract class TextParagraph<FormatT> where FormatT : IEquatable<FormatT>, new()
	{
        internal int _start;
        internal int _length;
        private IntervalArray<FormatT> _formats;
        internal TextDocument<FormatT> _textDocument;
        /// <summary>
        /// Run format used when no interval formats exist. Format resets it, as does setting
        /// DefaultFormat on a non-empty paragraph, and export writes it as endParaRPr.
        /// </summary>
        internal FormatT _endParagraphRunProperties;

        internal abstract void UpdateTextAlign(TextAlign textAlign);

        #region import and export
        internal abstract void Import(XmlReader reader, PackagePart packagePart, ImportContext context, StringBuilder sb, Worksheet worksheet);
        internal abstract void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, bool isUserShape, ref int rImageId, bool isTextLink);
        #endregion import and export

        internal TextParagraph(TextDocument<FormatT> textDocument, int start, int length)
        {
            _textDocument = textDocument;
            _start = start;
            _length = length;
        }

        /// <summary>
        /// Leaves every field unset; Clone reaches it through CreateInstance and fills in the range
        /// and document afterwards.
        /// </summary>
        protected TextParagraph()
        {
        }

		#region define format

        /// <summary>
        /// Reads as the last interval's format when intervals exist, otherwise as the end-paragraph
        /// format. Setting it on an empty paragraph stores the value as the end-paragraph format
        /// and drops all intervals. On a non-empty paragraph, null drops the intervals, and any
        /// other value replaces them with one interval over the whole paragraph: start 3 and length
        /// 2 give one run over positions 3 to 4.
        /// </summary>
        internal FormatT DefaultFormat
        {
            get
            {
                return _formats != null ? _formats._values[_formats._elementCount - 1] : _endParagraphRunProperties;
            }
            set
            {
                if (_length == 0)
                {
                    _endParagraphRunProperties = value;
                    _formats = null;
                }
                else
                {
                    _endParagraphRunProperties = default(FormatT);
                    if (value == null)
                    {
                        _formats = null;
                    }
                    else
                    {
                        var formats = _formats;
                        if (formats != null)
                        {
                            formats.Clear();
                        }
                        else
                        {
                            _formats = formats = new IntervalArray<FormatT>();
                        }
                        // Fills from _start, since the formats are keyed by absolute positions in
                        // the document text.
                        formats.Fill(_start, _length, value);
                    }
                }
            }
        }

        internal IntervalArray<FormatT> Formats
        {
            get
            {
                return _formats;
            }
            set
            {
                _formats = value;
            }
        }
        #region Clone

        protected abstract TextParagraph<FormatT> CreateInstance();
        /// <summary>
        /// Copies the interval array, then replaces each TextFormat entry with its own clone so
        /// copy and source do not share those format objects. The loop covers the whole backing
        /// array, not just the used elements, and null slots stay null. The copy keeps the same
        /// range but is attached to otherDocument, whose text it will read.
        /// </summary>
        protected internal virtual TextParagraph<FormatT> Clone(TextDocument<FormatT> otherDocument)
        {
            var result = CreateInstance();
            if (_formats != null)
            {
                result._formats = _formats.Clone();
                var resultFormats = result._formats._values;
                int size = resultFormats.Length;
                if (size > 0)
                {
                    var temp = new TextFormat[size];
                    for (int i = 0; i < size; i++)
                    {
                        if (null != _formats._values[i] && _formats._values[i] is TextFormat)
                        {
                            temp[i] = ((object)_formats._values[i] as TextFormat).Clone();
                        }
                    }
                    Array.Copy(temp, result._formats._values, size);
                }
            }
            result._start = this._start;
            result._length = this._length;
            result._textDocument = otherDocument;
            return result;
        }
        #endregion

        /// <summary>
        /// Gives the interval count when there is at least one interval. Otherwise a paragraph with
        /// text has one run and an empty one has none, so a 5-character paragraph without intervals
        /// reports 1.
        /// </summary>
        public int TextRunCount
        {
            get
            {
                return _formats != null && _formats._elementCount != 0 ? _formats._elementCount : _length > 0 ? 1 : 0;
            }
        }
        internal void ClearFormats()
        {
            _formats = null;
            _endParagraphRunProperties = default(FormatT);
        }

        /// <summary>
        /// Returns the text of run index together with its format. With no intervals, or an index
        /// past them, the whole paragraph text comes back with the end-paragraph format, or an
        /// empty string when the length is 0. End indexes are inclusive, so a run from 3 to 4
        /// returns Substring(3, 2); when the document text is empty the result is null.
        /// </summary>
        public string GetTextRun(int index, out FormatT textFormat)
        {
            if (_formats == null || index >= _formats.ElementCount)
            {
                textFormat = _endParagraphRunProperties;
                return _length == 0 ? "" : _textDocument._text.Substring(_start, _length);
            }
            textFormat = _formats._values[index];
            var startIndex = _formats._startIndexes[index];
            var endIndex = _formats._endIndexes[index];
            if (!string.IsNullOrEmpty(this._textDocument._text))
            {
                return _textDocument._text.Substring(startIndex, endIndex - startIndex + 1);
            }
            return null;
        }

        /// <summary>
        /// Gives a run's format and its inclusive absolute bounds. When there is no such interval,
        /// it returns the end-paragraph format with both bounds set to -1.
        /// </summary>
        public FormatT GetRun(int index, out int beginIndex, out int endIndex)
        {
            if (_formats == null || index >= _formats.ElementCount)
            {
                beginIndex = endIndex = -1;
                return _endParagraphRunProperties;
            }
            beginIndex = _formats._startIndexes[index];
            endIndex = _formats._endIndexes[index];
            return _formats._values[index];
        }

		/// <summary>
		/// Gives positions start to start + length - 1 the format value. An existing array first
		/// has that span cleared, so overlapping runs are cut back before the fill. Afterwards the
		/// end-paragraph format is cleared, so anything that must survive as endParaRPr has to be
		/// set after the last Format call.
		/// </summary>
		public void Format(int start, int length, FormatT value)
		{
            var formats = _formats;
			if (formats == null)
			{
				_formats = formats = new IntervalArray<FormatT>();
			}
			else
			{
				formats.Clear(start, length);
			}
            formats.Fill(start, length, value);
            _endParagraphRunProperties = default(FormatT);
		}
		
		#endregion define format
	}


    /// <summary>
    /// Drawing paragraph that also carries paragraph-level properties such as alignment and default
    /// run properties.
    /// </summary>
    internal sealed class DrawingTextParagraph : TextParagraph<TextFormat>
    {
        internal TextParagraphProperties _textParagraphProperties;
        public DrawingTextParagraph(DrawingTextDocument textDocument, int start, int length)
            : base(textDocument, start, length)
        {
            _textParagraphProperties = new TextParagraphProperties();
        }

        /// <summary>
        /// Used only by CreateInstance; Clone overwrites these properties when the source has any.
        /// </summary>
        private DrawingTextParagraph()
        {
            _textParagraphProperties = new TextParagraphProperties();
        }

        /// <summary>
        /// Changes only the stored horizontal alignment.
        /// </summary>
        internal override void UpdateTextAlign(TextAlign alignment)
        {
            _textParagraphProperties._textAlign = alignment;
        }

        protected override TextParagraph<TextFormat> CreateInstance()
        {
            return new DrawingTextParagraph();
        }

        #region properties
        public TextParagraphProperties TextParagraphProperties
        {
            get
            {
                return _textParagraphProperties;
            }
        }
        #endregion properties

        #region import and export
        /// <summary>
        /// Parses the children of an a:p element. pPr replaces the paragraph properties. r and fld
        /// append their t text to sb and format the appended range when they carry rPr. br appends
        /// '\n', formatting that character when it has rPr. endParaRPr sets the end-paragraph
        /// format. Because sb is shared by the whole document, every recorded position is absolute.
        /// </summary>
        internal override void Import(XmlReader reader, PackagePart packagePart, ImportContext context, StringBuilder sb, Worksheet worksheet)
        {
            if (!reader.IsEmptyElement)
            {
                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "pPr":
                                    _textParagraphProperties = new TextParagraphProperties();
                                    _textParagraphProperties.Import(reader, packagePart, context);
                                    break;

                                case "r":
                                case "fld":
                                    {
                                        TextFormat textFormat = null;
                                        string text = null;
                                        if (!reader.IsEmptyElement)
                                        {
                                            // Reads the run's children up to the run's end tag;
                                            // only rPr and t are used, and any other child is
                                            // skipped whole.
                                            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                                            {
                                                switch (reader.NodeType)
                                                {
                                                    case XmlNodeType.Element:
                                                        switch (reader.LocalName)
                                                        {
                                                            case "rPr":
                                                                textFormat = new TextFormat();
                                                                textFormat.Import(reader, packagePart, context);
                                                                break;

                                                            case "t":
                                                                // Moves to the text node, reads it, then moves to
                                                                // the end tag of t. An empty t element has no text
                                                                // node to read.
                                                                if (!reader.IsEmptyElement)
                                                                {
                                                                    reader.Read();
                                                                    if (reader.NodeType != XmlNodeType.EndElement)
                                                                    {
                                                                        text = reader.Value;
                                                                        reader.Read();
                                                                    }
                                                                }
                                                                break;

                                                            default:
                                                                OpenXmlHelper.IgnoreReadingElement(reader);
                                                                break;
                                                        }
                                                        break;
                                                }
                                            }
                                        }
                                        // A run with no text or an empty t adds nothing, not even
                                        // its format. Text without rPr is appended but gets no
                                        // interval.
                                        if (!string.IsNullOrEmpty(text))
                                        {
                                            if (textFormat != null)
                                            {
                                                // Formats the range the text is about to occupy:
                                                // with sb.Length 7 and text "abc", positions 7 to 9.
                                                this.Format(sb.Length, text.Length, textFormat);
                                                // sb.Length is 0 only before anything has been
                                                // appended for the whole body, since later
                                                // paragraphs start after a '\n'. So the body's first
                                                // formatted run also becomes this paragraph's
                                                // default run properties.
                                                if (sb.Length == 0)
                                                {
                                                    if(_textParagraphProperties == null)
                                                        _textParagraphProperties = new TextParagraphProperties();
                                                    _textParagraphProperties._defaultTextRunProperties = textFormat;
                                                }
                                            }
                                            sb.Append(text);
                                        }
                                        break;
                                    }

                                case "br":
                                    {
                                        TextFormat textFormat = null;
                                        if (!reader.IsEmptyElement)
                                        {
                                            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                                            {
                                                switch (reader.NodeType)
                                                {
                                                    case XmlNodeType.Element:
                                                        if (reader.LocalName == "rPr")
                                                        {
                                                            textFormat = new TextFormat();
                                                            textFormat.Import(reader, packagePart, context);
                                                        }
                                                        break;
                                                }
                                            }
                                        }
                                        if (textFormat != null)
                                        {
                                            // Marks the single '\n' about to be appended, so the
                                            // break keeps its run properties and counts toward the
                                            // paragraph length.
                                            this.Format(sb.Length, 1, textFormat);
                                        }
                                        sb.Append('\n');
                                        break;
                                    }

                                case "endParaRPr":
                                    // Read after any earlier Format call, this value is kept; a
                                    // later r, fld or br with rPr would clear it again.
                                    _endParagraphRunProperties = new TextFormat();
                                    _endParagraphRunProperties.Import(reader, packagePart, context);
                                    break;
                            }
                            break;
                    }
                }
                // When the body still has no text and an end-paragraph format was read, that
                // format becomes the default run properties unless pPr already supplied one.
                if(sb.Length == 0 && _endParagraphRunProperties != null)
                {
                    if (_textParagraphProperties == null || _textParagraphProperties._defaultTextRunProperties == null)
                    {
                        if (_textParagraphProperties == null)
                            _textParagraphProperties = new TextParagraphProperties();
                        _textParagraphProperties._defaultTextRunProperties = _endParagraphRunProperties;
                    }
                }
            }
        }

        /// <summary>
        /// Writes pPr, then one run per format interval, then endParaRPr. Runs come only from
        /// intervals, so text not covered by any interval is not written, and a paragraph without
        /// intervals writes no a:r or a:fld.
        /// </summary>
        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, bool isUserShape, ref int rImageId, bool isTextLink)
        {
            if (_textParagraphProperties != null)
            {
                _textParagraphProperties.Export(writer, packagePart, context, isUserShape, ref rImageId, "pPr", false);
            }
            IntervalArray<TextFormat> formats = this.Formats;
            var formatsCount = formats != null ? formats._elementCount : 0;
            var text = this._textDocument._text;
            if (!string.IsNullOrEmpty(text) && formatsCount != 0)
            {
                var textFormats = formats._values;
                var startIndexes = formats._startIndexes;
                var endIndexes = formats._endIndexes;
                for (int i = 0; i < formatsCount; ++i)
                {
                    var startIndex = startIndexes[i];
                    var endIndex = endIndexes[i];
                    // Skips an interval whose start lies past its end when the character at its
                    // start is a line break.
                    if (startIndex > endIndex && text[startIndex] == '\n')
                    {
                        continue;
                    }
                    // Linked text is written as a TxLink field whose id is a newly generated
                    // braced GUID, so each field gets a different id on every export.
                    if (isTextLink)
                    {
                        writer.WriteStartElement("a", "fld", null);
                        writer.WriteAttributeString("type", "TxLink");
                        writer.WriteAttributeString("id", Guid.NewGuid().ToString("B"));
                    }
                    else
                    {
                        writer.WriteStartElement("a", "r", null);
                    }
                    // Writes no rPr for a null format or for the shared TextFormat.Empty instance,
                    // which is matched by reference.
                    if (textFormats[i] != null && !object.ReferenceEquals(textFormats[i], TextFormat.Empty))
                    {
                        if (!string.IsNullOrEmpty(text))
                        {
                            textFormats[i].Export(writer, packagePart, context, isUserShape, ref rImageId, "rPr");
                        }
                        else
                        {
                            textFormats[i].Export(writer, packagePart, context, isUserShape, ref rImageId, "endParaRPr");
                        }

                    }
                    // End indexes are inclusive, so an interval from 4 to 6 writes the three
                    // characters at positions 4, 5 and 6.
                    writer.WriteElementString("a", "t", null, text.Substring(startIndex, endIndex - startIndex + 1));
                    writer.WriteEndElement();
                }
            }
            if (_endParagraphRunProperties != null)
            {
                _endParagraphRunProperties.Export(writer, packagePart, context, isUserShape, ref rImageId, "endParaRPr");
            }
        }
        #endregion import and export

        #region clone
        /// <summary>
        /// Adds deep copies of the end-paragraph format and the paragraph properties to the base
        /// clone. When the source has no properties, the copy keeps the fresh ones from its private
        /// constructor.
        /// </summary>
        protected internal override TextParagraph<TextFormat> Clone(TextDocument<TextFormat> otherDocument)
        {
            DrawingTextParagraph result = (DrawingTextParagraph)base.Clone(otherDocument);
            result._endParagraphRunProperties = _endParagraphRunProperties == null ? null : _endParagraphRunProperties.Clone();
            if (_textParagraphProperties != null)
            {
                result._textParagraphProperties = _textParagraphProperties.Clone();
            }
            return result;
        }
        #endregion clone
    }
}
