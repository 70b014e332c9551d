/*
 * Gathers PDF and CMap syntax as shared byte arrays, each encoded once through ByteUtils.q, for
 * byte-level searches and output, for example XrefTable's search for EndObj. It also defines
 * IPdfObject types that carry only text. RawPdfToken compares by its text and cannot be written.
 * The abstract PdfNameToken writes itself as a name or as a string, and orders and compares by its
 * text. IndirectPdfName wraps a PdfNameToken as an indirect object.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using System;

namespace GrapeCity.Documents.OpenType
{
    internal static class PdfTokens
    {
        /// <summary>
        /// Opening of an XHTML body element that also declares an XFA data namespace; BodyEnd
        /// closes it. Both are strings, not byte arrays.
        /// </summary>
        public const string XmlHeader = "<?xml version=\"1.0\"?><body xmlns=\"http://www.w3.org/1999/xhtml\" xmlns:xfa=\"http://www.xfa.org/schema/xfa-data/1.0/\">";
        public const string BodyEnd = "</body>";
        /// <summary>
        /// Single ASCII bytes: PostScript procedure braces, the token separator, the R of an
        /// indirect reference such as "5 0 R", array brackets, literal-string parentheses and the
        /// name prefix.
        /// </summary>
        public const byte OpenBrace = (byte)'{';
        public const byte CloseBrace = (byte)'}';
        public const byte Space = (byte)' ';
        public const byte CharR = (byte)'R';
        public const byte OpenBracket = (byte)'[';
        public const byte CloseBracket = (byte)']';
        public const byte OpenParen = (byte)'(';
        public const byte CloseParen = (byte)')';
        public const byte Slash = (byte)'/';

        /// <summary>
        /// A PostScript calculator function body: it pushes 0 when its input is greater than 0 and
        /// 1 otherwise.
        /// </summary>
        public static readonly byte[] FunctionIfElse = ByteUtils.q("{ 0 gt { 0 } { 1 } ifelse }");

        // Begins a PDF document
        public static readonly byte[] PdfHeader = ByteUtils.q("%PDF-");

        /// <summary>
        /// Built from literal bytes rather than through ByteUtils.q; seven bytes starting with the
        /// '%' comment character.
        /// </summary>
        public static readonly byte[] BinaryMarker = new byte[7] { (byte)'%', 226, 227, 207, 211, 13, 10 };

        /// <summary>
        /// CMapHeader opens the CIDInit procedure set, a 12-entry dictionary and the cmap block;
        /// CMapFooter ends the cmap, defines it as a CMap resource under CMapName, and closes both
        /// dictionaries. Lines end with CR LF.
        /// </summary>
        public static readonly byte[] CMapHeader = ByteUtils.q("/CIDInit /ProcSet findresource begin\r\n12 dict begin\r\nbegincmap\r\n");
        /// <summary>
        /// Starts with a space so it can follow an entry count directly, as in "3 dict dup begin".
        /// </summary>
        public static readonly byte[] DictBegin = ByteUtils.q(" dict dup begin");
        /// <summary>
        /// Opens the CIDSystemInfo dictionary; DictEndDef closes and defines it.
        /// </summary>
        public static readonly byte[] CIDSystemInfo = ByteUtils.q("/CIDSystemInfo <<");
        public static readonly byte[] DictEndDef = ByteUtils.q(">> def");
        public static readonly byte[] CMapFooter = ByteUtils.q("endcmap\r\nCMapName currentdict /CMap defineresource pop\r\nend\r\nend\r\n");
        /// <summary>
        /// Begin and end keywords of CMap sections. In a CMap, each begin keyword is preceded by
        /// the number of entries that follow it.
        /// </summary>
        public static readonly byte[] BeginCodeSpaceRange = ByteUtils.q("begincodespacerange");
        public static readonly byte[] EndCodeSpaceRange = ByteUtils.q("endcodespacerange");
        public static readonly byte[] BeginBfRange = ByteUtils.q("beginbfrange");
        // The keywords the first commit left empty, as their callers use them: the end of a
        // bfrange section, a bfchar section, and the endstream keyword (alone and after the line
        // ends a stream's data may be followed by).
        public static readonly byte[] ReservedTokenAj = ByteUtils.q("endbfrange");
        public static readonly byte[] ReservedTokenAk = ByteUtils.q("beginbfchar");
        public static readonly byte[] ReservedTokenAl = ByteUtils.q("endbfchar");
        public static readonly byte[] BeginCidChar = ByteUtils.q("begincidchar");
        public static readonly byte[] EndCidChar = ByteUtils.q("endcidchar");
        public static readonly byte[] BeginCidRange = ByteUtils.q("begincidrange");
        public static readonly byte[] EndCidRange = ByteUtils.q("endcidrange");
        public static readonly byte[] BeginNotdefChar = ByteUtils.q("beginnotdefchar");
        public static readonly byte[] EndNotdefChar = ByteUtils.q("endnotdefchar");
        /// <summary>
        /// DefKeyword and EndDef close PostScript definitions; EexecStart introduces the encrypted
        /// part of a Type 1 font program and ends with a single CR.
        /// </summary>
        public static readonly byte[] DefKeyword = ByteUtils.q("def");
        public static readonly byte[] EndDef = ByteUtils.q("end def");
        public static readonly byte[] EexecStart = ByteUtils.q("currentfile eexec\r");

        /// <summary>
        /// Trailer keyword, dictionary delimiters, the three keyword literals, and the CR LF line
        /// end.
        /// </summary>
        public static readonly byte[] Trailer = ByteUtils.q("trailer");
        public static readonly byte[] DictStart = ByteUtils.q("<<");
        public static readonly byte[] DictEnd = ByteUtils.q(">>");
        public static readonly byte[] FalseKeyword = ByteUtils.q("false");
        public static readonly byte[] TrueKeyword = ByteUtils.q("true");
        public static readonly byte[] NullKeyword = ByteUtils.q("null");
        public static readonly byte[] NewLine = ByteUtils.q("\r\n");
        public static readonly byte[] ReservedTokenBc = ByteUtils.q("endstream");
        /// <summary>
        /// Each of these four adds a different separator before the keyword: CR LF, LF, CR, or a
        /// space.
        /// </summary>
        public static readonly byte[] ReservedTokenBd = ByteUtils.q("\r\nendstream");
        public static readonly byte[] ReservedTokenBe = ByteUtils.q("\nendstream");
        public static readonly byte[] ReservedTokenBf = ByteUtils.q("\rendstream");
        public static readonly byte[] ReservedTokenBg = ByteUtils.q(" endstream");

        public static readonly byte[] Xref = ByteUtils.q("xref");
        /// <summary>
        /// BuildObjectRanges in XrefTable uses EndObj to bound each stream object's range.
        /// </summary>
        public static readonly byte[] EndObj = ByteUtils.q("endobj");
        public static readonly byte[] ObjStart = ByteUtils.q("obj");
        public static readonly byte[] StreamKeyword = ByteUtils.q("stream");
        public static readonly byte[] EofMarker = ByteUtils.q("%%EOF");

        /// <summary>
        /// The first three bytes of EofMarker.
        /// </summary>
        public static readonly byte[] EofPrefix = ByteUtils.q("%%E");
        public static readonly byte[] StartXref = ByteUtils.q("startxref");
        /// <summary>
        /// Differs from StartXref only by the missing x.
        /// </summary>
        public static readonly byte[] StartRef = ByteUtils.q("startref");
        /// <summary>
        /// Same bytes as PdfHeader, held in a separate array.
        /// </summary>
        public static readonly byte[] PdfMagic = ByteUtils.q("%PDF-");
        /// <summary>
        /// Header of an FDF file, the counterpart of PdfMagic.
        /// </summary>
        public static readonly byte[] FdfHeader = ByteUtils.q("%FDF-");

        /// <summary>
        /// Content-stream operators as PDF defines them: cm concatenates a matrix, q and Q save and
        /// restore the graphics state, m, c and l build path segments.
        /// </summary>
        public static readonly byte[] ConcatMatrix = ByteUtils.q("cm");
        public static readonly byte[] SaveState = ByteUtils.q("q");
        public static readonly byte[] RestoreState = ByteUtils.q("Q");
        public static readonly byte[] MoveTo = ByteUtils.q("m");
        public static readonly byte[] CurveTo = ByteUtils.q("c");
        public static readonly byte[] LineTo = ByteUtils.q("l");
        /// <summary>
        /// S strokes, s closes and strokes, f fills, n ends a path without painting, h closes the
        /// subpath, f* fills by the even-odd rule, W clips; the line-style operators j, J, M, w and
        /// d sit among them.
        /// </summary>
        public static readonly byte[] StrokePath = ByteUtils.q("S");
        public static readonly byte[] LineJoin = ByteUtils.q("j");
        public static readonly byte[] LineCap = ByteUtils.q("J");
        public static readonly byte[] MiterLimit = ByteUtils.q("M");
        public static readonly byte[] LineWidth = ByteUtils.q("w");
        public static readonly byte[] DashPattern = ByteUtils.q("d");
        public static readonly byte[] ClosePathStroke = ByteUtils.q("s");
        public static readonly byte[] FillPath = ByteUtils.q("f");
        public static readonly byte[] ClipPath = ByteUtils.q("W");
        public static readonly byte[] EndPath = ByteUtils.q("n");
        public static readonly byte[] ClosePath = ByteUtils.q("h");
        public static readonly byte[] FillPathEvenOdd = ByteUtils.q("f*");
        /// <summary>
        /// Colour operators: rg/RG for RGB, g/G for gray, k/K for CMYK, with lowercase for fill and
        /// uppercase for stroke. gs applies a graphics-state dictionary, re adds a rectangle, Do
        /// paints a named XObject, and W* clips by the even-odd rule.
        /// </summary>
        public static readonly byte[] FillColorRgb = ByteUtils.q("rg");
        public static readonly byte[] StrokeColorRgb = ByteUtils.q("RG");
        public static readonly byte[] FillGray = ByteUtils.q("g");
        public static readonly byte[] StrokeGray = ByteUtils.q("G");
        public static readonly byte[] FillCmyk = ByteUtils.q("k");
        public static readonly byte[] StrokeCmyk = ByteUtils.q("K");
        public static readonly byte[] GraphicsState = ByteUtils.q("gs");
        public static readonly byte[] Rectangle = ByteUtils.q("re");
        public static readonly byte[] DoXObject = ByteUtils.q("Do");
        public static readonly byte[] ClipPathEvenOdd = ByteUtils.q("W*");
        /// <summary>
        /// '%' starts a comment that runs to the end of the line in a content stream.
        /// </summary>
        public static readonly byte[] CommentSeparator = ByteUtils.q("% ---");
        /// <summary>
        /// BT and ET bracket a text object; Td moves the text position, Tm sets the text matrix, Tj
        /// and TJ show text, and Tf selects font and size.
        /// </summary>
        public static readonly byte[] BeginText = ByteUtils.q("BT");
        public static readonly byte[] EndText = ByteUtils.q("ET");
        public static readonly byte[] MoveText = ByteUtils.q("Td");
        public static readonly byte[] TextMatrix = ByteUtils.q("Tm");
        public static readonly byte[] ShowText = ByteUtils.q("Tj");
        public static readonly byte[] ShowTextArray = ByteUtils.q("TJ");
        public static readonly byte[] TextFont = ByteUtils.q("Tf");
        /// <summary>
        /// CS and cs set the stroke and fill colour space; SCN/scn and SC/sc set colours within it.
        /// </summary>
        public static readonly byte[] StrokeColorSpace = ByteUtils.q("CS");
        public static readonly byte[] FillColorSpace = ByteUtils.q("cs");
        public static readonly byte[] StrokeColor = ByteUtils.q("SCN");
        public static readonly byte[] FillColor = ByteUtils.q("scn");
        public static readonly byte[] StrokeColorSC = ByteUtils.q("SC");
        public static readonly byte[] FillColorSC = ByteUtils.q("sc");
        /// <summary>
        /// BMC and BDC open marked content, the latter with properties, and EMC closes it; Tz sets
        /// horizontal scaling and Tr the text render mode.
        /// </summary>
        public static readonly byte[] BeginMarkedContent = ByteUtils.q("BMC");
        public static readonly byte[] BeginMarkedContentProps = ByteUtils.q("BDC");
        public static readonly byte[] EndMarkedContent = ByteUtils.q("EMC");
        public static readonly byte[] TextScale = ByteUtils.q("Tz");
        public static readonly byte[] TextRenderMode = ByteUtils.q("Tr");
        /// <summary>
        /// An inline image is written as BI, its parameters, ID, the data, then EI.
        /// </summary>
        public static readonly byte[] BeginInlineImage = ByteUtils.q("BI");
        public static readonly byte[] EndInlineImage = ByteUtils.q("EI");
        public static readonly byte[] InlineImageData = ByteUtils.q("ID");
    }

    // -----------------
    internal class RawPdfToken : IPdfObject, IEquatable<RawPdfToken>
    {
        /// <summary>
        /// The only state. ToString, GetHashCode and both Equals overloads use it alone, so tokens
        /// with equal text are interchangeable as keys.
        /// </summary>
        public readonly string Text;

        public RawPdfToken(string a)
        {
            this.Text = a;
        }

        #region System.Object
        public override string ToString()
        {
            return Text;
        }

        public override int GetHashCode()
        {
            return Text.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var other = obj as RawPdfToken;
            return other != null && Text == other.Text;
        }
        #endregion

        #region IEquatable
        public bool Equals(RawPdfToken other)
        {
            return other != null && Text == other.Text;
        }
        #endregion

        #region IPdfObject members
        /// <summary>
        /// Behaves as a direct object with no id. The setters for ObjID, WasLoaded and
        /// ObjIDGenerated discard their value, it reports itself as loaded and unchanged, and
        /// merging shares the same instance.
        /// </summary>
        bool IPdfObject.Indirect => false;

        PdfObjID IPdfObject.ObjID
        {
            get => PdfObjID.Empty;
            set { }
        }

        bool IPdfObject.WasLoaded
        {
            get => true;
            set { }
        }

        bool IPdfObject.ObjIDGenerated
        {
            get => true;
            set { }
        }

        bool IPdfObject.Empty => false;

        int IPdfObject.DocID => int.MaxValue;

        bool IPdfObject.IsContentChanged(EldeRaDocument doc)
        {
            return false;
        }

        void IPdfObject.ResetContentChanged(EldeRaDocument doc)
        {
        }

        IPdfObject IPdfObject.CloneForMerge(MergeDocumentsData data)
        {
            return this;
        }

        /// <summary>
        /// Both write paths throw InvalidOperationException, so a RawPdfToken cannot be serialized.
        /// </summary>
        void IPdfObject.Write(PdfStreamWriterBase wr)
        {
            throw new InvalidOperationException();
        }

        void IPdfObject.WriteIndirectObject(PdfDocStreamWriter wr)
        {
            throw new InvalidOperationException();
        }
        #endregion
    }

    // -----------------
    internal abstract class PdfNameToken : IPdfObject, IEquatable<PdfNameToken>, IComparable<PdfNameToken>
    {
        /// <summary>
        /// The constructor rejects null with ArgumentException; comparing, hashing and writing all
        /// use this text.
        /// </summary>
        internal string Text;

        public PdfNameToken(string v)
        {
            if (v == null)
            {
                throw new ArgumentException("value");
            }
            this.Text = v;
        }

        /// <summary>
        /// An override returning false makes WriteValue call WriteString(Text, true) for that
        /// writer; the base choice is always a name.
        /// </summary>
        protected virtual bool ShouldWriteAsName(PdfStreamWriterBase wr)
        {
            return true;
        }

        internal void WriteValue(PdfStreamWriterBase wr)
        {
            if (ShouldWriteAsName(wr))
            {
                wr.WriteName(Text);
            }
            else
            {
                wr.WriteString(Text, true);
            }
        }

        #region System.Object members
        public override int GetHashCode()
        {
            return (this.Text != null) ? this.Text.GetHashCode() : 0;
        }
        #endregion System.Object members

        #region Name members
        /// <summary>
        /// string.CompareTo compares by the current culture; any instance sorts after null.
        /// </summary>
        public int CompareTo(PdfNameToken other)
        {
            if (other == null)
                return 1;
            return this.Text.CompareTo(other.Text);
        }
        #endregion Name members

        #region IEquatable members
        /// <summary>
        /// Equal when the same instance or the texts match ordinally. The subclass type is not
        /// checked, so two different PdfNameToken subclasses with equal text are equal.
        /// </summary>
        public bool Equals(PdfNameToken other)
        {
            if (other == null)
            {
                return false;
            }

            // Reference comparison.
            if (object.ReferenceEquals(this, other))
            {
                return true;
            }

            return this.Text == other.Text;
        }

        public override bool Equals(object obj)
        {
            var other = obj as PdfNameToken;
            return other != null && Equals(other);
        }
        #endregion IEquatable members

        public override string ToString()
        {
            return this.Text;
        }

        #region IPdfObject members
        /// <summary>
        /// Same direct, id-less behaviour as RawPdfToken, except that Write outputs the value
        /// through WriteValue; WriteIndirectObject still throws.
        /// </summary>
        bool IPdfObject.Indirect => false;

        PdfObjID IPdfObject.ObjID
        {
            get => PdfObjID.Empty;
            set { }
        }

        bool IPdfObject.WasLoaded
        {
            get => true;
            set { }
        }

        bool IPdfObject.ObjIDGenerated
        {
            get => true;
            set { }
        }

        bool IPdfObject.Empty => false;

        int IPdfObject.DocID => int.MaxValue;

        bool IPdfObject.IsContentChanged(EldeRaDocument doc)
        {
            return false;
        }

        void IPdfObject.ResetContentChanged(EldeRaDocument doc)
        {
        }

        IPdfObject IPdfObject.CloneForMerge(MergeDocumentsData data)
        {
            return this;
        }

        void IPdfObject.Write(PdfStreamWriterBase wr)
        {
            WriteValue(wr);
        }

        void IPdfObject.WriteIndirectObject(PdfDocStreamWriter wr)
        {
            throw new InvalidOperationException();
        }
        #endregion
    }

    // -----------------
    internal class IndirectPdfName : PdfIndirectObject<PdfNameToken>
    {
        public IndirectPdfName(PdfNameToken val) : base(val)
        {
        }

        /// <summary>
        /// Returns a wrapper whose content is null.
        /// </summary>
        private protected override PdfIndirectObject<PdfNameToken> CreateEmptyCopy(MergeDocumentsData data)
        {
            return new IndirectPdfName(null);
        }

        public PdfNameToken Name => this.Content;
    }

    // -----------------
}
