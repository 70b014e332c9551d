/*
 * Base lexer for PDF objects. ParseObject dispatches on the first byte, and numbers starting with
 * a digit get a lookahead so that "id gen R" becomes a PdfRef. ReadIndirectObject reads "id gen
 * obj" through TryReadObjectId, parses the value, and wraps it. A dictionary followed by "stream"
 * becomes a DocumentStreamObject that points at the data offset, any other dictionary becomes a
 * PdfDictObject, and any other value is wrapped as an indirect object. Unknown keywords go to the
 * virtual OnUnknownKeyword, and subclasses supply the Document passed to every reference they
 * create.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Performs the Lexical analysis on PDF stream. See PDF 32000-1:2008 7.2 Lexical Conventions.
    /// </summary>
    internal abstract class PdfObjectParser : PdfObjectParserBase
    {
        /// <summary>
        /// Identificator of the current object.
        /// </summary>
        protected PdfObjID objectId;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfObjectParser"/> class
        /// in the specified <paramref name="stream"/>.
        /// </summary>
        public PdfObjectParser(System.IO.Stream stream)
            : base(stream)
        {
        }

        #region Private Methods

        /// <summary>
        /// Reads an unsigned number that starts with a digit, then looks ahead for "gen R".
        /// Example: "12 0 R" gives PdfRef(12, 0). In "12 0 0 re" the byte after the second number
        /// is not 'R', so the stream is rewound and 12 alone is returned.
        /// </summary>
        IPdfObject ReadNumberOrReference()
        {
            this.TextBuffer.Clear();
            this.TextBuffer.Append((char)this.CurrentByte);

            // p2 is the index of the decimal point in TextBuffer, or -1 while none has been seen.
            int p2 = this.CurrentByte == '.' ? 0 : -1;
            bool log = false;
            for (; ; )
            {
                this.CurrentByte = Source.ReadByte();
                if (IsDelimiter(this.CurrentByte))
                    break;

                // A second point or any byte other than a digit marks the token invalid. A warning
                // is logged and null returned, as for "1.2.3" or "12a".
                if (this.CurrentByte == '.')
                {
                    if (p2 >= 0)
                        log = true;
                    else
                        p2 = this.TextBuffer.Length;
                    this.TextBuffer.Append('.');
                }
                else if (this.CurrentByte >= '0' && this.CurrentByte <= '9')
                    this.TextBuffer.Append((char)this.CurrentByte);
                else
                {
                    log = true;
                    this.TextBuffer.Append((char)this.CurrentByte);
                }
            }

            if (log)
            {
                string msg = string.Format(Strings.ParserInvalidNumber, this.TextBuffer.ToString());
                if (EldeRaDocument.ParserLog != null)
                    EldeRaDocument.ParserLog.AddItem(new LogEntryParser(LogEntrySeverity.Warning, msg, this.Position));
                return null;
            }

            string number = this.TextBuffer.ToString();

            // A number with a decimal point returns here and can never start a reference. For
            // "3.25", p2 = 1.
            if (p2 >= 0)
            {
                if (PdfNumber.TryParse(number, p2, out var n))
                {
                    return n;
                }

                if (EldeRaDocument.ParserLog != null)
                    EldeRaDocument.ParserLog.AddItem(
                        new LogEntryParser(LogEntrySeverity.Warning, string.Format(Strings.ParserInvalidNumber, number), this.Position));
                return null;
            }

            bool isInt = TryParseInt(number, out var intValue);
            double doubleValue = 0;
            // A digit string too large for int is read as a double instead.
            if (!isInt)
            {
                if (!TryParseDouble(number, out doubleValue))
                {
                    if (EldeRaDocument.ParserLog != null)
                        EldeRaDocument.ParserLog.AddItem(
                            new LogEntryParser(LogEntrySeverity.Warning, string.Format(Strings.ParserInvalidNumber, number), this.Position));
                    return null;
                }
            }

            this.SkipWhitespace();
            // The offset of the first byte after the whitespace, so a failed lookahead rewinds to
            // the next token instead of losing it.
            long rpo = Source.Position - 1;// remember position

            // check a possible reference
            if (this.CurrentByte >= '0' && this.CurrentByte <= '9')
            {
                if (this.ReadInt(out int g) && IsWhitespace(this.CurrentByte))
                {
                    // skip whitespaces
                    this.SkipWhitespace();

                    // check 'R'
                    if (this.CurrentByte == 'R')
                    {
                        this.CurrentByte = Source.ReadByte();
                        if (IsDelimiter(this.CurrentByte))
                        {
                            // An object number that overflowed int is stored as int.MaxValue.
                            if (!isInt)
                                intValue = int.MaxValue;
                            return new PdfRef(this.Document, new PdfObjID(intValue, g));
                        }
                    }
                }
            }

            this.SeekTo(rpo);

            if (!isInt)
                return new PdfNumber(doubleValue, 0);
            return PdfNumber.GetOrCreate(intValue);
        }
        /// <summary>
        /// Scans an identifier of an object.
        /// </summary>
        /// <returns>Returns <see langword="true"/> if an identifier successfully scaned.</returns>
        protected bool TryReadObjectId(out PdfObjID id)
        {
            id = default;
            // skip whitespaces
            if (this.SkipWhitespaceAndComments() < 0)
            {
                return false;
            }

            // scan an identificator
            if (!ReadInt(out id.ID))
                return false;
            if (!IsWhitespace(this.CurrentByte))
                return false;
            // skip whitespaces
            if (this.SkipWhitespace() < 0)
            {
                return false;
            }

            if (!ReadInt(out id.Gen))
                return false;
            if (!IsWhitespace(this.CurrentByte))
                return false;
            // skip whitespaces
            if (this.SkipWhitespace() < 0)
            {
                return false;
            }

            if (!this.MatchesKeyword(PdfTokens.ObjStart))
                return false;
            return IsDelimiter(this.CurrentByte);
        }

        protected virtual IPdfObject OnUnknownKeyword(string keyword)
        {
            // An empty token means the current byte cannot start any token, and that is treated as
            // fatal. A non-empty keyword is only logged and yields null, which most callers treat
            // as a failure.
            if (string.IsNullOrEmpty(keyword))
                throw new PdfParserException("Invalid PDF stream.", this.Position);

            if (EldeRaDocument.ParserLog != null)
                EldeRaDocument.ParserLog.AddItem(
                    new LogEntryParser(LogEntrySeverity.Warning, "Unknown identificator [" + keyword + "].", this.Position));
            return null;
        }
        #endregion Private Methods

        #region Public Methods

        public override IPdfObject ParseObject()
        {
            if (SkipWhitespaceAndComments() < 0)
            {
                if (EldeRaDocument.ParserLog != null)
                {
                    string msg = Strings.ParserPdfObjectExpected;
                    EldeRaDocument.ParserLog.AddItem(new LogEntryParser(LogEntrySeverity.Warning, msg, this.Position));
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
                        EldeRaDocument.ParserLog.AddItem(new LogEntryParser(LogEntrySeverity.Warning, msg, this.Position));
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
                // Only here are digits treated as a possible reference. Numbers starting with '.',
                // '-' or '+' cannot begin one.
                return this.ReadNumberOrReference();
            }

            string s = this.ReadRawToken();
            switch (s)
            {
                case "true": return PdfBool.True;
                case "false": return PdfBool.False;
                case "null":
                // "undefined" is accepted as a synonym for null.
                case "undefined":
                    return PdfNull.Instance;
                default: return this.OnUnknownKeyword(s);
            }
        }

        /// <summary>
        /// Scans the next object.
        /// </summary>
        /// <returns>the next object or null if error.</returns>
        public IPdfObject ReadIndirectObject()
        {
            if (!this.TryReadObjectId(out this.objectId))
                    return null;

            IPdfObject obj = this.ParseObject();
            if (obj == null)
                return null;

            PdfDict dict = obj as PdfDict;
            if (dict == null)
            {
                // A non-dictionary value cannot own a stream, so it is wrapped at once without
                // looking ahead.
                var iobj = obj.WrapAsIndirect(); // create IndirectObj
                iobj.LoadedFlag = true;
                iobj.objectId = this.objectId;
                return iobj;
            }

            // check stream
            long opos = this.Position;
            if ((this.SkipWhitespaceAndComments() >= 0) && this.MatchesKeyword(PdfTokens.StreamKeyword))
            {
                // Spaces and tabs after "stream" are tolerated before the end-of-line.
                while (this.CurrentByte == ' ' || this.CurrentByte == '\t')
                {
                    this.CurrentByte = Source.ReadByte();
                    continue;
                }
                PdfIndirectObjectBase result = null;
                // Data begins after LF or CRLF. After a lone CR, the byte already read is the
                // first data byte, hence Position - 1. Example: "stream\rAB" starts the data at
                // 'A'.
                if (this.CurrentByte == 0x0a)
                {
                    result = new DocumentStreamObject(this.Document, dict, Source.Position, this.objectId);
                }
                else if (this.CurrentByte == 0x0d)
                {
                    this.CurrentByte = Source.ReadByte();
                    if (this.CurrentByte >= 0)
                    {
                        if (this.CurrentByte == 0x0a)
                            result = new DocumentStreamObject(this.Document, dict, Source.Position, this.objectId);
                        else
                            result = new DocumentStreamObject(this.Document, dict, Source.Position - 1, this.objectId);
                    }
                }
                // Streams record only their data offset. The data is not read here, so the parser
                // does not move past it.
                if (result != null)
                {
                    result.ObjID = objectId;
                    result.LoadedFlag = true;
                    return result;
                }
                // file can be truncated
                if (EldeRaDocument.ParserLog != null)
                    EldeRaDocument.ParserLog.AddItem(new LogEntryParser(LogEntrySeverity.Warning, Strings.ParserInvalidStreamObject, this.Position));
            }

            // skip a stream
            this.SeekTo(opos);
            {
                PdfIndirectObjectBase result = new PdfDictObject(dict);
                result.LoadedFlag = true;
                result.objectId = this.objectId;
                return result;
            }
        }
        #endregion Public Methods
    }
}
