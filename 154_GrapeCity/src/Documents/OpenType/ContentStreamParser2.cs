/*
 * Splits a PDF content stream into operations: each ReadOperation call collects operand objects
 * until it meets a bare keyword, and that keyword becomes the current operator. The overridden
 * ParseObject returns unknown keywords as raw tokens and never builds object references, so
 * operators such as "re" or "Tj" reach ReadOperation. A "BI" token passes control to
 * ReadInlineImage. It reads the image dictionary up to "ID", finds the end marker with
 * SkipInlineImageData, and reports the whole image as a single "EI" operation, with the decoded
 * image as its operand when collection is on. Operands live in one shared list that is cleared on
 * every call, and the interface members read the same fields.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Scans a content stream and returns its operators together with their operands.
    /// Inline images are parsed and optionally collected as operands of the "EI" operator.
    /// </summary>
    internal class ContentStreamParser2 : PdfObjectParserBase, ContentStreamParser
    {
        EldeRaDocument document;
        /// <summary>
        /// One list reused for every operation. It is cleared when ReadOperation starts and on
        /// failure, so a caller must copy it before advancing.
        /// </summary>
        IList<IPdfObject> operands;
        /// <summary>
        /// Null before the first operation and after the end of the stream or an error. It is set
        /// to "EI" for an inline image.
        /// </summary>
        string currentOperator;
        /// <summary>
        /// When true, inline image bytes become a PdfInlineImage that is added as the "EI" operand;
        /// otherwise the bytes are only skipped.
        /// </summary>
        bool decodeImages;
        /// <summary>
        /// Only handed on to PdfInlineImage.FromStream.
        /// </summary>
        PageResources imageResources;
        /// <summary>
        /// Initializes a new instance of the <see cref="ContentStreamParser2"/> class
        /// in the specified <paramref name="doc"/> using the specified <paramref name="stream"/>.
        /// </summary>
        /// <param name="doc">The owner document.</param>
        /// <param name="stream">The content stream.</param>
        /// <param name="isPdfImage">Whether inline image data is collected.</param>
        /// <param name="inlineImageBufferPoolHolder">The resources used to create inline images.</param>
        public ContentStreamParser2(EldeRaDocument doc, System.IO.Stream stream, bool isPdfImage
            , PageResources inlineImageBufferPoolHolder)
            : base(stream)
        {
            this.document = doc;
            this.decodeImages = isPdfImage;
            this.imageResources = inlineImageBufferPoolHolder;
            this.operands = new List<IPdfObject>();
        }

        /// <summary>
        /// Reads forward byte by byte until it accepts an "EI" end marker, then leaves the stream
        /// just past the whitespace after it and returns true. If the stream ends first, it logs a
        /// warning and returns false.
        /// </summary>
        bool SkipInlineImageData(bool requireWhitespace)
        {
            // Sliding window over the three bytes read before the current one: buffer1 and buffer2
            // hold a candidate "EI", and buffer0 holds the byte before it.
            int buffer0 = -1, buffer1 = -1, buffer2 = -1;
            // po and c0 remember where to resume and which byte was current when the last
            // candidate was found. idcount counts the bytes still to check after that candidate,
            // or is -1 when none is pending.
            long po = -1;
            int c0 = -1;
            int idcount = -1;
            while (true)
            {
                this.CurrentByte = Source.ReadByte();
                // With requireWhitespace false, any "EI" followed by whitespace or the end of the
                // stream qualifies. Otherwise the byte before "E" must also be a space, CR, LF or
                // tab.
                if (!requireWhitespace || this.CurrentByte == -1 ||
                    buffer0 == 0x20 || buffer0 == 0x0d || buffer0 == 0x0a || buffer0 == 0x09)
                {
                    if (buffer1 == 'E' && buffer2 == 'I')
                    {
                        if (this.CurrentByte == -1 || this.CurrentByte == 0x20 || this.CurrentByte == 0x0d ||
                            this.CurrentByte == 0x0a || this.CurrentByte == 0x09)
                        {
                            // Example: for bytes ' ', 'E', 'I', ' ', this runs while the last
                            // space is current. po points just after it, and that is where parsing
                            // resumes.
                            po = Source.Position;
                            c0 = this.CurrentByte;
                            idcount = 10;
                        }
                    }
                }
                buffer0 = buffer1;
                buffer1 = buffer2;
                buffer2 = this.CurrentByte;

                // Reached one read after the tenth checked byte passed: restore the byte that
                // followed "EI" and rewind to po.
                if (idcount == 0)
                {
                    // found EI
                    this.CurrentByte = c0;
                    Source.Seek(po, SeekOrigin.Begin);
                    return true;
                }
                else if (idcount > 0)
                {
                    // verify content of inline image data
                    if (this.CurrentByte < 0)
                    {
                        this.CurrentByte = c0;
                        Source.Seek(po, SeekOrigin.Begin);
                        return true;
                    }

                    // Apart from CR and LF, only bytes 32 to 127 pass. This rejects binary image
                    // data that happens to contain "EI" between whitespace, and the scan then goes
                    // on from the current byte with the window intact.
                    if (this.CurrentByte != 0x0a && this.CurrentByte != 0x0d)
                    {
                        if (this.CurrentByte < 32 || this.CurrentByte > 0x7F)
                        {
                            idcount = -1;
                            continue;
                        }
                    }

                    idcount--;
                }
                else if (this.CurrentByte < 0)
                {
                    // End of stream with no accepted marker.
                    break;
                }
            }

            if (EldeRaDocument.ParserLog != null)
            {
                string msg = Strings.ParserInvalidInlineImage;
                EldeRaDocument.ParserLog.AddItem(new LogEntryParser(LogEntrySeverity.Warning, msg, Source.Position));
            }
            return false;
        }

        /// <summary>
        /// Called right after "BI". It reads name/value pairs up to the "ID" keyword, skips the
        /// image data, and sets the operator to "EI". Any malformed pair, or a keyword other than
        /// "ID", logs a warning and returns false, which ends ReadOperation.
        /// </summary>
        bool ReadInlineImage()
        {
            PdfDict dict = new PdfDict();
            for (; ; )
            {
                IPdfObject io = ParseObject();
                // The only keyword allowed in the dictionary is "ID", which ends it.
                if (io is RawPdfToken token)
                {
                    if (token.Text == "ID")
                        break;

                    if (EldeRaDocument.ParserLog != null)
                    {
                        string msg = Strings.ParserInvalidInlineImage;
                        EldeRaDocument.ParserLog.AddItem(new LogEntryParser(LogEntrySeverity.Warning, msg, Source.Position));
                    }
                    return false;
                }

                if (io is PdfName ptk)
                {
                    // A value may be any object except a raw keyword. Null means the end of the
                    // stream or a lexing failure.
                    io = ParseObject();
                    if (io is RawPdfToken || io == null)
                    {
                        if (EldeRaDocument.ParserLog != null)
                        {
                            string msg = Strings.ParserInvalidInlineImage;
                            EldeRaDocument.ParserLog.AddItem(new LogEntryParser(LogEntrySeverity.Warning, msg, Source.Position));
                        }
                        return false;
                    }
                    dict.Add(ptk, io);
                }
                else
                {
                    if (EldeRaDocument.ParserLog != null)
                    {
                        string msg = Strings.ParserInvalidInlineImage;
                        EldeRaDocument.ParserLog.AddItem(new LogEntryParser(LogEntrySeverity.Warning, msg, Source.Position));
                    }
                    return false;
                }
            }

            PdfName[] filter;
            // The filter may be under /Filter or the abbreviated /F. Only its first entry is
            // examined.
            if (!dict.TryGetNameArray(PdfName.Std.Filter, out filter, true))
            {
                dict.TryGetNameArray(PdfName.Std.F, out filter, true);
            }

            bool p5 = false;
            if (filter != null && filter.Length > 0)
            {
                // This result decides whether SkipInlineImageData requires whitespace before "EI".
                // With no filter, no whitespace is required.
                p5 = StreamDecoder.b(filter[0]);
            }

            // The offset where the image data begins, as the parser leaves it after reading "ID".
            long po = Source.Position;

            // skip all bytes until marker encountered
            if (!this.SkipInlineImageData(p5))
                return false;

            // optionally collect image data
            if (this.decodeImages)
            {
                long length2 = Source.Position;
                Source.Seek(po, SeekOrigin.Begin);
                // The length excludes 'E', 'I' and the whitespace after them. Example: po = 100
                // and the stream stops at 153 past "EI " at 150 to 152, so 153 - 100 - 3 = 50
                // bytes.
                PdfInlineImage img =
                    PdfInlineImage.FromStream(this.Document, dict, Source, length2 - po - 3, imageResources);
                if (img == null)
                {
                    if (EldeRaDocument.ParserLog != null)
                    {
                        string msg = Strings.ParserInvalidInlineImage;
                        EldeRaDocument.ParserLog.AddItem(new LogEntryParser(LogEntrySeverity.Warning, msg, Source.Position));
                    }
                    return false;
                }
                // FromStream moved the stream, so it is put back past the marker for the next
                // operation.
                Source.Position = length2;
                operands.Add(img);
            }

            // This is set even when no image is collected, so the BI…EI block always shows as one
            // "EI" operator.
            currentOperator = "EI";
            return true;
        }

        /// <summary>
        /// Works like the base lexer with two differences. Digits are read as plain numbers, never
        /// as "id gen R" references, and unrecognised keywords are returned as RawPdfToken so they
        /// can serve as operators.
        /// </summary>
        public override IPdfObject ParseObject()
        {
            if (SkipWhitespaceAndComments() < 0)
            {
                if (EldeRaDocument.ParserLog != null)
                {
                    string msg = Strings.ParserPdfObjectExpected;
                    EldeRaDocument.ParserLog.AddItem(new LogEntryParser(LogEntrySeverity.Warning, msg, base.Position));
                }
                return null;
            }
            else if (this.CurrentByte == '/')
            {
                return base.ReadName();
            }
            else if (this.CurrentByte == '(')
            {
                return base.ReadLiteralString();
            }
            else if (this.CurrentByte == '[')
            {
                return base.ParseArray();
            }
            else if (this.CurrentByte == '<')
            {
                this.CurrentByte = Source.ReadByte();
                if (this.CurrentByte < 0)
                {
                    if (EldeRaDocument.ParserLog != null)
                    {
                        string msg = Strings.ParserHexStringOrDictionaryExpected;
                        EldeRaDocument.ParserLog.AddItem(new LogEntryParser(LogEntrySeverity.Warning, msg, base.Position));
                    }
                    return null;
                }

                if (this.CurrentByte == '<')
                {
                    return base.ParseDictionary();
                }
                else
                {
                    return base.ReadHexString();
                }
            }
            else if (this.CurrentByte == '.' || this.CurrentByte == '-' || this.CurrentByte == '+')
            {
                return base.ReadNumber();
            }
            else if (this.CurrentByte >= '0' && this.CurrentByte <= '9')
            {
                // No reference lookahead here, so "1 0 0 1 0 0 cm" yields six separate numbers.
                return base.ReadNumber();
            }

            string s = this.ReadRawToken();
            // An empty token means nothing readable is at this position. Null makes ReadOperation
            // stop.
            if (string.IsNullOrEmpty(s))
                return null;

            switch (s)
            {
                case "true": return PdfBool.True;
                case "false": return PdfBool.False;
                case "null": return PdfNull.Instance;
                // Every other keyword is an operator for ReadOperation to recognise.
                default: return new RawPdfToken(s);
            }
        }

        /// <summary>
        /// Rewinds to the start of the stream and forgets the last operation, so the stream can be
        /// read again.
        /// </summary>
        public void Reset()
        {
            this.operands.Clear();
            this.currentOperator = null;
            SeekFrom(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Continue lexing.
        /// </summary>
        /// <returns>false if end of stream has been reached.</returns>
        public bool ReadOperation()
        {
            // The previous operation's operands are dropped here, which is why the Operands list
            // is valid only until the next call.
            operands.Clear();
            for (; ; )
            {
                if (this.SkipWhitespace() < 0)
                {
                    this.operands.Clear();
                    this.currentOperator = null;
                    return false; // end of stream reached or parsing error
                }

                IPdfObject obj = ParseObject();
                if (obj == null)
                {
                    this.operands.Clear();
                    this.currentOperator = null;
                    return false; // end of stream reached or parsing error
                }

                // The first raw token ends the operation. Example: "0 0 612 792 re" gives four
                // operands and then the operator "re".
                if (obj is RawPdfToken pm)
                {
                    if (pm.Text == "BI")
                    {
                        // A failed inline image ends the whole read, because the position inside
                        // the image data is not reliable.
                        if (!this.ReadInlineImage())
                        {
                            this.operands.Clear();
                            this.currentOperator = null;
                            return false;
                        }
                        break;
                    }
                    else
                    {
                        this.currentOperator = pm.Text;
                        break;
                    }
                }
                else
                {
                    operands.Add(obj);
                }
            }
            return true;
        }

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether the allowed image data is collected.
        /// </summary>
        public bool ShouldDecodeImages
        {
            get { return this.decodeImages; }
        }

        /// <summary>
        /// Gets the most recently encountered content stream operator.
        /// The value is <see langword="null"/> until the operator encountered.
        /// </summary>
        public new string Position
        {
            // Hides the inherited Position: through this type it returns the current operator,
            // while base.Position is still used for log offsets.
            get { return this.currentOperator; }
        }

        /// <summary>
        /// Gets the operands of the operator. The operands is valid
        /// until scanning a content stream continues.
        /// </summary>
        public IList<IPdfObject> Operands
        {
            get { return this.operands; }
        }

        /// <summary>
        /// Gets a EldeRaDocument that the object belongs to.
        /// </summary>
        public override EldeRaDocument Document
        {
            get { return this.document; }
        }

        #endregion Public Properties

        #region ContentStreamParser

        /// <summary>
        /// iz and MoveNext both advance by one operation. CurrentOperator and OperatorName return
        /// the same field, as do be and Operands.
        /// </summary>
        bool ContentStreamParser.iz()
        {
            return this.ReadOperation(); // move to the next operator. false if reaches the end.
        }

        string ContentStreamParser.CurrentOperator => this.currentOperator;

        IList<IPdfObject> ContentStreamParser.be => this.operands;

        bool ContentStreamParser.MoveNext() => ((ContentStreamParser)this).iz();

        string ContentStreamParser.OperatorName => this.currentOperator;

        bool ContentStreamParser.ParseInlineImages => this.decodeImages;

        IList<IPdfObject> ContentStreamParser.Operands => this.operands;
        #endregion
    }
}
