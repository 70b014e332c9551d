/*
 * Models a PDF name as a byte sequence held without the '/' prefix, and keeps a static pool of
 * predefined names so that lookups can hand back one shared instance per name. The nested Std
 * class fills the pool when it is initialized: each field calls GetOrCreatePdfNameStd, which files
 * a StdPdfName under the key BitFlags.n gives and throws if the same bytes are registered twice.
 * The GetOrCreate overloads compute the same kind of key for incoming bytes and return the pooled
 * instance on a match, or wrap the bytes in a new plain PdfName otherwise. Equality is by content
 * for plain names and by reference between two pooled names, and both kinds produce the same hash
 * code for the same bytes. The static encoding helpers and ToString escape every byte outside a
 * small allowed set as '#' followed by two characters from BitFlags.kpj, while the IPdfObject
 * members present a name as a direct object that writes itself through the writer's WriteName.
 */
namespace GrapeCity.Documents.Pdf.Spec
{
    using System;
    using System.Text;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Linq;
    using GrapeCity.Documents.Pdf.Writer;
    using GrapeCity.Documents.OpenType;
    /// <summary>
    /// A name is a read-only list of its bytes, so callers can index, count and enumerate the bytes
    /// directly; equality with another PdfName compares those bytes, except between two pooled
    /// names, which compare by reference.
    /// </summary>
    public class PdfName : IPdfName, IPdfObject, System.Collections.Generic.IReadOnlyList<byte>, System.Collections.Generic.IEnumerable<byte>, System.Collections.IEnumerable, System.Collections.Generic.IReadOnlyCollection<byte>, System.IEquatable<PdfName>
    {
        /// <summary>
        /// The name's bytes without the leading '/'. Only the field reference is readonly: the
        /// constructor that takes a byte array stores the caller's array itself, so any later
        /// change the caller makes to that array changes this name, its hash code and its equality.
        /// </summary>
        internal readonly byte[] Data2;
        /// <summary>
        /// Pool of predefined names, keyed by the value BitFlags.n gives for each name's bytes. A
        /// list is kept per key so that different names sharing a key can coexist. The only code
        /// shown that adds to it is GetOrCreatePdfNameStd, called from the Std field initializers,
        /// so the pool is filled once when Std is initialized. Later it is only read by the
        /// GetOrCreate overloads.
        /// </summary>
        static readonly Dictionary<int, List<StdPdfName>> s_pdfNamePool = new Dictionary<int, List<StdPdfName>>();
        /// <summary>
        /// Shared zero-length array for callers that need an empty PdfName[] result without
        /// allocating a new one each time.
        /// </summary>
        public static readonly PdfName[] s_EmptyPdfNameArray = new PdfName[0];
        /// <summary>
        /// A pooled name. GetOrCreatePdfNameStd rejects a second registration of the same bytes, so
        /// at most one StdPdfName exists per byte sequence. That invariant is what lets the
        /// equality overrides below use reference comparison between two pooled names.
        /// </summary>
        internal class StdPdfName : PdfName
        {
            /// <summary>
            /// The key computed once at construction. It must stay equal to what
            /// PdfName.GetHashCode returns for the same bytes, because a pooled name and a plain
            /// name with the same content are Equal and must therefore share a hash code.
            /// </summary>
            public int Hash;
            /// <summary>
            /// Computes Hash with the same call, BitFlags.n over the whole array and its length,
            /// that PdfName.GetHashCode and GetOrCreatePdfNameStd use. The base constructor stores
            /// the array and throws ArgumentException on null.
            /// </summary>
            public StdPdfName(byte[] value)
 : base(value)
            {
                this.Hash = BitFlags.n(value, value.Length);
            }

            /// <summary>
            /// Two pooled names are equal only if they are the same object; since duplicates cannot
            /// be registered, this gives the same answer as comparing bytes. Any other object falls
            /// back to the base rule, which accepts a plain PdfName with identical bytes.
            /// </summary>
            public override bool Equals(Object obj)
            {
                // The 'as' cast yields null for plain PdfName instances and for non-PdfName
                // objects, and both go to the base comparison.
                var stdName = obj as StdPdfName;
                // The base Equals(object) casts to PdfName and then calls the virtual
                // Equals(PdfName), which resolves back to this class's override. For a plain name
                // that override again falls through to the byte comparison.
                if (stdName != null)
                    return ReferenceEquals(this, stdName);
                else
                    return base.Equals(obj);
            }

            /// <summary>
            /// Returns the cached key instead of recomputing it; for any byte sequence it matches
            /// the value the base GetHashCode would compute.
            /// </summary>
            public override int GetHashCode()
            {
                return this.Hash;
            }

            /// <summary>
            /// Overrides the virtual typed Equals so that a call through a PdfName-typed reference
            /// also takes the reference shortcut when both sides are pooled. Example: Std.Type ==
            /// Std.Type is true by identity, and Std.Type == Std.Subtype is false without any byte
            /// loop.
            /// </summary>
            public override bool Equals(PdfName value)
            {
                // A plain PdfName argument fails this cast and is compared byte by byte by the
                // base method. For example, new PdfName("Type") compares equal to Std.Type even
                // though it is a different object.
                var stdName = value as StdPdfName;
                if (stdName != null)
                    return ReferenceEquals(this, stdName);
                else
                    return base.Equals(value);
            }
        }

        /// <summary>
        /// Predefined names, each created once and pooled when this class is initialized. Because
        /// equality is by content, code may compare any PdfName against these fields with ==
        /// whether or not that name came from the pool. Every string in the list must be unique
        /// (byte comparison is case-sensitive), or GetOrCreatePdfNameStd throws from the
        /// initializer and the class fails to initialize on first access.
        /// </summary>
        public static class Std
        {
            /// <summary>
            /// Std.EmptyName is the instance the GetOrCreate overloads return for zero-length
            /// input. Those overloads refer to it directly, so touching them with empty input is
            /// one way this class gets initialized and the pool gets filled.
            /// </summary>
            public static readonly PdfName EmptyName = GetOrCreatePdfNameStd(string.Empty);
            /// <summary>
            /// Field initializers run in textual order, so each entry is pooled in turn. The
            /// position of an entry in the list has no effect on lookups, which go by key and then
            /// by bytes.
            /// </summary>
            public static readonly PdfName ObjStm = GetOrCreatePdfNameStd("ObjStm");
            public static readonly PdfName WP = GetOrCreatePdfNameStd("WP");
            public static readonly PdfName WS = GetOrCreatePdfNameStd("WS");
            public static readonly PdfName WC = GetOrCreatePdfNameStd("WC");
            public static readonly PdfName Toolbar = GetOrCreatePdfNameStd("Toolbar");
            public static readonly PdfName NavigationPane = GetOrCreatePdfNameStd("NavigationPane");
            public static readonly PdfName Presentation = GetOrCreatePdfNameStd("Presentation");
            public static readonly PdfName Windowed = GetOrCreatePdfNameStd("Windowed");
            public static readonly PdfName Embedded = GetOrCreatePdfNameStd("Embedded");
            public static readonly PdfName Condition = GetOrCreatePdfNameStd("Condition");
            public static readonly PdfName XD = GetOrCreatePdfNameStd("XD");
            public static readonly PdfName XA = GetOrCreatePdfNameStd("XA");
            public static readonly PdfName Asset = GetOrCreatePdfNameStd("Asset");
            public static readonly PdfName Binding = GetOrCreatePdfNameStd("Binding");
            public static readonly PdfName Video = GetOrCreatePdfNameStd("Video");
            public static readonly PdfName Configurations = GetOrCreatePdfNameStd("Configurations");
            public static readonly PdfName Deactivation = GetOrCreatePdfNameStd("Deactivation");
            public static readonly PdfName Activation = GetOrCreatePdfNameStd("Activation");
            public static readonly PdfName FlashVars = GetOrCreatePdfNameStd("FlashVars");
            public static readonly PdfName Instances = GetOrCreatePdfNameStd("Instances");
            public static readonly PdfName Configuration = GetOrCreatePdfNameStd("Configuration");
            public static readonly PdfName RichMediaSettings = GetOrCreatePdfNameStd("RichMediaSettings");
            public static readonly PdfName Assets = GetOrCreatePdfNameStd("Assets");
            public static readonly PdfName RichMediaContent = GetOrCreatePdfNameStd("RichMediaContent");
            public static readonly PdfName RichMedia = GetOrCreatePdfNameStd("RichMedia");
            public static readonly PdfName Sy = GetOrCreatePdfNameStd("Sy");
            public static readonly PdfName Caret = GetOrCreatePdfNameStd("Caret");
            public static readonly PdfName Crypt = GetOrCreatePdfNameStd("Crypt");
            public static readonly PdfName Automatic = GetOrCreatePdfNameStd("Automatic");
            public static readonly PdfName GS0 = GetOrCreatePdfNameStd("GS0");
            public static readonly PdfName GS = GetOrCreatePdfNameStd("GS");
            public static readonly PdfName ImageI = GetOrCreatePdfNameStd("ImageI");
            public static readonly PdfName ImageC = GetOrCreatePdfNameStd("ImageC");
            public static readonly PdfName ImageB = GetOrCreatePdfNameStd("ImageB");
            public static readonly PdfName PDF = GetOrCreatePdfNameStd("PDF");
            public static readonly PdfName Luminosity = GetOrCreatePdfNameStd("Luminosity");
            public static readonly PdfName NChannel = GetOrCreatePdfNameStd("NChannel");
            public static readonly PdfName FreeTextCallout = GetOrCreatePdfNameStd("FreeTextCallout");
            public static readonly PdfName Insert = GetOrCreatePdfNameStd("Insert");
            public static readonly PdfName Paragraph = GetOrCreatePdfNameStd("Paragraph");
            public static readonly PdfName Help = GetOrCreatePdfNameStd("Help");
            public static readonly PdfName NewParagraph = GetOrCreatePdfNameStd("NewParagraph");
            public static readonly PdfName Key = GetOrCreatePdfNameStd("Key");
            public static readonly PdfName Comment = GetOrCreatePdfNameStd("Comment");
            public static readonly PdfName Note = GetOrCreatePdfNameStd("Note");
            public static readonly PdfName Ear = GetOrCreatePdfNameStd("Ear");
            public static readonly PdfName Mic = GetOrCreatePdfNameStd("Mic");
            public static readonly PdfName Speaker = GetOrCreatePdfNameStd("Speaker");
            public static readonly PdfName Graph = GetOrCreatePdfNameStd("Graph");
            public static readonly PdfName Tag = GetOrCreatePdfNameStd("Tag");
            public static readonly PdfName PushPin = GetOrCreatePdfNameStd("PushPin");
            public static readonly PdfName Paperclip = GetOrCreatePdfNameStd("Paperclip");
            public static readonly PdfName Slash = GetOrCreatePdfNameStd("Slash");
            public static readonly PdfName RClosedArrow = GetOrCreatePdfNameStd("RClosedArrow");
            public static readonly PdfName ROpenArrow = GetOrCreatePdfNameStd("ROpenArrow");
            public static readonly PdfName Butt = GetOrCreatePdfNameStd("Butt");
            public static readonly PdfName ClosedArrow = GetOrCreatePdfNameStd("ClosedArrow");
            public static readonly PdfName OpenArrow = GetOrCreatePdfNameStd("OpenArrow");
            public static readonly PdfName Diamond = GetOrCreatePdfNameStd("Diamond");
            /// <summary>
            /// A name made only of a digit; digits are in the allowed set of IsValidChar, so
            /// ToString writes it unescaped as "/1".
            /// </summary>
            public static readonly PdfName Digit1 = GetOrCreatePdfNameStd("1");
            public static readonly PdfName PI = GetOrCreatePdfNameStd("PI");
            public static readonly PdfName PV = GetOrCreatePdfNameStd("PV");
            public static readonly PdfName PC = GetOrCreatePdfNameStd("PC");
            public static readonly PdfName PO = GetOrCreatePdfNameStd("PO");
            public static readonly PdfName Simplex = GetOrCreatePdfNameStd("Simplex");
            public static readonly PdfName DuplexFlipShortEdge = GetOrCreatePdfNameStd("DuplexFlipShortEdge");
            public static readonly PdfName DuplexFlipLongEdge = GetOrCreatePdfNameStd("DuplexFlipLongEdge");
            public static readonly PdfName GTS_PDFA1 = GetOrCreatePdfNameStd("GTS_PDFA1");
            public static readonly PdfName CMap = GetOrCreatePdfNameStd("CMap");
            /// <summary>
            /// Hyphens are allowed name characters, so this entry needs no escaping when it is
            /// written through the encoding helpers or ToString.
            /// </summary>
            public static readonly PdfName AdobeIdentityUCS = GetOrCreatePdfNameStd("Adobe-Identity-UCS");
            public static readonly PdfName IdentityH = GetOrCreatePdfNameStd("Identity-H");
            public static readonly PdfName IdentityV = GetOrCreatePdfNameStd("Identity-V");
            public static readonly PdfName Signed = GetOrCreatePdfNameStd("Signed");
            public static readonly PdfName ALaw = GetOrCreatePdfNameStd("ALaw");
            /// <summary>
            /// Mixed-case strings are stored exactly as written; lookups compare bytes, so "mulaw"
            /// in input would not match this pooled entry and would come back as a plain instance.
            /// </summary>
            public static readonly PdfName muLaw = GetOrCreatePdfNameStd("muLaw");
            public static readonly PdfName MD5 = GetOrCreatePdfNameStd("MD5");
            public static readonly PdfName SHA1 = GetOrCreatePdfNameStd("SHA1");
            public static readonly PdfName Layout = GetOrCreatePdfNameStd("Layout");
            /// <summary>
            /// The field name cannot contain '.', so the version string is spelled with an
            /// underscore in the field name while the stored bytes keep the '.', which IsValidChar
            /// accepts.
            /// </summary>
            public static readonly PdfName Version1_2 = GetOrCreatePdfNameStd("1.2");
            public static readonly PdfName Version1_5 = GetOrCreatePdfNameStd("1.5");
            public static readonly PdfName FieldMDP = GetOrCreatePdfNameStd("FieldMDP");
            public static readonly PdfName SigRef = GetOrCreatePdfNameStd("SigRef");
            public static readonly PdfName Sig = GetOrCreatePdfNameStd("Sig");
            public static readonly PdfName Prop_AuthTime = GetOrCreatePdfNameStd("Prop_AuthTime");
            public static readonly PdfName Prop_AuthType = GetOrCreatePdfNameStd("Prop_AuthType");
            public static readonly PdfName XML = GetOrCreatePdfNameStd("XML");
            public static readonly PdfName EmbeddedFiles = GetOrCreatePdfNameStd("EmbeddedFiles");
            public static readonly PdfName OutputIntent = GetOrCreatePdfNameStd("OutputIntent");
            public static readonly PdfName UserUnit = GetOrCreatePdfNameStd("UserUnit");
            public static readonly PdfName Cert = GetOrCreatePdfNameStd("Cert");
            public static readonly PdfName Certs = GetOrCreatePdfNameStd("Certs");
            public static readonly PdfName OCSP = GetOrCreatePdfNameStd("OCSP");
            public static readonly PdfName OCSPs = GetOrCreatePdfNameStd("OCSPs");
            public static readonly PdfName CRL = GetOrCreatePdfNameStd("CRL");
            public static readonly PdfName CRLs = GetOrCreatePdfNameStd("CRLs");
            public static readonly PdfName VRI = GetOrCreatePdfNameStd("VRI");
            public static readonly PdfName PrintPageRange = GetOrCreatePdfNameStd("PrintPageRange");
            public static readonly PdfName DSS = GetOrCreatePdfNameStd("DSS");
            public static readonly PdfName Tx = GetOrCreatePdfNameStd("Tx");
            public static readonly PdfName All = GetOrCreatePdfNameStd("All");
            public static readonly PdfName SigFieldLock = GetOrCreatePdfNameStd("SigFieldLock");
            public static readonly PdfName Include = GetOrCreatePdfNameStd("Include");
            public static readonly PdfName Exclude = GetOrCreatePdfNameStd("Exclude");
            public static readonly PdfName TM = GetOrCreatePdfNameStd("TM");
            public static readonly PdfName Win = GetOrCreatePdfNameStd("Win");
            public static readonly PdfName W2 = GetOrCreatePdfNameStd("W2");
            public static readonly PdfName DW2 = GetOrCreatePdfNameStd("DW2");
            public static readonly PdfName OpenType = GetOrCreatePdfNameStd("OpenType");
            public static readonly PdfName CIDFontType0 = GetOrCreatePdfNameStd("CIDFontType0");
            public static readonly PdfName CIDFontType2 = GetOrCreatePdfNameStd("CIDFontType2");
            public static readonly PdfName CIDFontType0C = GetOrCreatePdfNameStd("CIDFontType0C");
            public static readonly PdfName Type1C = GetOrCreatePdfNameStd("Type1C");
            public static readonly PdfName Length1 = GetOrCreatePdfNameStd("Length1");
            public static readonly PdfName Length2 = GetOrCreatePdfNameStd("Length2");
            public static readonly PdfName Length3 = GetOrCreatePdfNameStd("Length3");
            public static readonly PdfName MacRomanEncoding = GetOrCreatePdfNameStd("MacRomanEncoding");
            public static readonly PdfName WinAnsiEncoding = GetOrCreatePdfNameStd("WinAnsiEncoding");
            public static readonly PdfName StandardEncoding = GetOrCreatePdfNameStd("StandardEncoding");
            public static readonly PdfName IDTree = GetOrCreatePdfNameStd("IDTree");
            public static readonly PdfName ClassMap = GetOrCreatePdfNameStd("ClassMap");
            public static readonly PdfName ActualText = GetOrCreatePdfNameStd("ActualText");
            public static readonly PdfName Alt = GetOrCreatePdfNameStd("Alt");
            public static readonly PdfName StructElem = GetOrCreatePdfNameStd("StructElem");
            public static readonly PdfName Suspects = GetOrCreatePdfNameStd("Suspects");
            public static readonly PdfName UserProperties = GetOrCreatePdfNameStd("UserProperties");
            public static readonly PdfName Obj = GetOrCreatePdfNameStd("Obj");
            public static readonly PdfName OBJR = GetOrCreatePdfNameStd("OBJR");
            public static readonly PdfName StmOwn = GetOrCreatePdfNameStd("StmOwn");
            public static readonly PdfName Stm = GetOrCreatePdfNameStd("Stm");
            public static readonly PdfName MCR = GetOrCreatePdfNameStd("MCR");
            public static readonly PdfName Pg = GetOrCreatePdfNameStd("Pg");
            public static readonly PdfName FDF = GetOrCreatePdfNameStd("FDF");
            public static readonly PdfName IX = GetOrCreatePdfNameStd("IX");
            public static readonly PdfName FB = GetOrCreatePdfNameStd("FB");
            public static readonly PdfName SW = GetOrCreatePdfNameStd("SW");
            public static readonly PdfName Filespec = GetOrCreatePdfNameStd("Filespec");
            public static readonly PdfName RF = GetOrCreatePdfNameStd("RF");
            public static readonly PdfName AFRelationship = GetOrCreatePdfNameStd("AFRelationship");
            public static readonly PdfName Unix = GetOrCreatePdfNameStd("Unix");
            public static readonly PdfName Mac = GetOrCreatePdfNameStd("Mac");
            public static readonly PdfName DOS = GetOrCreatePdfNameStd("DOS");
            public static readonly PdfName Desc = GetOrCreatePdfNameStd("Desc");
            public static readonly PdfName Redact = GetOrCreatePdfNameStd("Redact");
            public static readonly PdfName PolyLine = GetOrCreatePdfNameStd("PolyLine");
            public static readonly PdfName Polygon = GetOrCreatePdfNameStd("Polygon");
            public static readonly PdfName StrikeOut = GetOrCreatePdfNameStd("StrikeOut");
            /// <summary>
            /// This entry and the lowercase "squiggly" further down are different byte sequences,
            /// so both may be registered; only an exact duplicate makes GetOrCreatePdfNameStd
            /// throw.
            /// </summary>
            public static readonly PdfName Squiggly = GetOrCreatePdfNameStd("Squiggly");
            public static readonly PdfName Underline = GetOrCreatePdfNameStd("Underline");
            public static readonly PdfName Highlight = GetOrCreatePdfNameStd("Highlight");
            public static readonly PdfName Ink = GetOrCreatePdfNameStd("Ink");
            public static readonly PdfName Watermark = GetOrCreatePdfNameStd("Watermark");
            public static readonly PdfName Stamp = GetOrCreatePdfNameStd("Stamp");
            /// <summary>
            /// "Square" here and "square" near the end of the list are distinct entries because
            /// comparisons are case-sensitive on the raw bytes.
            /// </summary>
            public static readonly PdfName Square = GetOrCreatePdfNameStd("Square");
            public static readonly PdfName Link = GetOrCreatePdfNameStd("Link");
            public static readonly PdfName Line = GetOrCreatePdfNameStd("Line");
            public static readonly PdfName FreeText = GetOrCreatePdfNameStd("FreeText");
            public static readonly PdfName FileAttachment = GetOrCreatePdfNameStd("FileAttachment");
            public static readonly PdfName Circle = GetOrCreatePdfNameStd("Circle");
            public static readonly PdfName Widget = GetOrCreatePdfNameStd("Widget");
            public static readonly PdfName Annot = GetOrCreatePdfNameStd("Annot");
            public static readonly PdfName Di = GetOrCreatePdfNameStd("Di");
            public static readonly PdfName Dm = GetOrCreatePdfNameStd("Dm");
            public static readonly PdfName Artifact = GetOrCreatePdfNameStd("Artifact");
            public static readonly PdfName MCID = GetOrCreatePdfNameStd("MCID");
            public static readonly PdfName JBIG2Globals = GetOrCreatePdfNameStd("JBIG2Globals");
            public static readonly PdfName BlackIs1 = GetOrCreatePdfNameStd("BlackIs1");
            public static readonly PdfName FitBV = GetOrCreatePdfNameStd("FitBV");
            public static readonly PdfName FitBH = GetOrCreatePdfNameStd("FitBH");
            public static readonly PdfName FitB = GetOrCreatePdfNameStd("FitB");
            public static readonly PdfName FitR = GetOrCreatePdfNameStd("FitR");
            public static readonly PdfName FitV = GetOrCreatePdfNameStd("FitV");
            public static readonly PdfName FitH = GetOrCreatePdfNameStd("FitH");
            public static readonly PdfName Fit = GetOrCreatePdfNameStd("Fit");
            public static readonly PdfName XYZ = GetOrCreatePdfNameStd("XYZ");
            public static readonly PdfName Hide = GetOrCreatePdfNameStd("Hide");
            public static readonly PdfName Named = GetOrCreatePdfNameStd("Named");
            public static readonly PdfName ImportData = GetOrCreatePdfNameStd("ImportData");
            public static readonly PdfName ResetForm = GetOrCreatePdfNameStd("ResetForm");
            public static readonly PdfName SubmitForm = GetOrCreatePdfNameStd("SubmitForm");
            public static readonly PdfName JavaScript = GetOrCreatePdfNameStd("JavaScript");
            public static readonly PdfName Launch = GetOrCreatePdfNameStd("Launch");
            public static readonly PdfName GoTo = GetOrCreatePdfNameStd("GoTo");
            public static readonly PdfName GoToR = GetOrCreatePdfNameStd("GoToR");
            public static readonly PdfName C0 = GetOrCreatePdfNameStd("C0");
            public static readonly PdfName C1 = GetOrCreatePdfNameStd("C1");
            public static readonly PdfName CMYK = GetOrCreatePdfNameStd("CMYK");
            public static readonly PdfName RGB = GetOrCreatePdfNameStd("RGB");
            public static readonly PdfName IM = GetOrCreatePdfNameStd("IM");
            public static readonly PdfName AF = GetOrCreatePdfNameStd("AF");
            public static readonly PdfName ListMode = GetOrCreatePdfNameStd("ListMode");
            /// <summary>
            /// "Max" and the lowercase "max" later in the list coexist in the pool as separate
            /// names for the same reason, and even if the two land under the same key the per-key
            /// list holds both.
            /// </summary>
            public static readonly PdfName Max = GetOrCreatePdfNameStd("Max");
            public static readonly PdfName Min = GetOrCreatePdfNameStd("Min");
            public static readonly PdfName ICCBased = GetOrCreatePdfNameStd("ICCBased");
            public static readonly PdfName Lab = GetOrCreatePdfNameStd("Lab");
            public static readonly PdfName CalRGB = GetOrCreatePdfNameStd("CalRGB");
            public static readonly PdfName CalGray = GetOrCreatePdfNameStd("CalGray");
            public static readonly PdfName DotGain = GetOrCreatePdfNameStd("DotGain");
            public static readonly PdfName PrintingOrder = GetOrCreatePdfNameStd("PrintingOrder");
            public static readonly PdfName Solidities = GetOrCreatePdfNameStd("Solidities");
            public static readonly PdfName MixingHints = GetOrCreatePdfNameStd("MixingHints");
            public static readonly PdfName DeviceN = GetOrCreatePdfNameStd("DeviceN");
            public static readonly PdfName Separation = GetOrCreatePdfNameStd("Separation");
            public static readonly PdfName Indexed = GetOrCreatePdfNameStd("Indexed");
            public static readonly PdfName DeviceCMYK = GetOrCreatePdfNameStd("DeviceCMYK");
            public static readonly PdfName DeviceRGB = GetOrCreatePdfNameStd("DeviceRGB");
            public static readonly PdfName DeviceGray = GetOrCreatePdfNameStd("DeviceGray");
            public static readonly PdfName Transparency = GetOrCreatePdfNameStd("Transparency");
            public static readonly PdfName None = GetOrCreatePdfNameStd("None");
            public static readonly PdfName Default = GetOrCreatePdfNameStd("Default");
            public static readonly PdfName Type1 = GetOrCreatePdfNameStd("Type1");
            public static readonly PdfName TrueType = GetOrCreatePdfNameStd("TrueType");
            public static readonly PdfName Type0 = GetOrCreatePdfNameStd("Type0");
            public static readonly PdfName Type3 = GetOrCreatePdfNameStd("Type3");
            public static readonly PdfName MMType1 = GetOrCreatePdfNameStd("MMType1");
            public static readonly PdfName Text = GetOrCreatePdfNameStd("Text");
            public static readonly PdfName Catalog = GetOrCreatePdfNameStd("Catalog");
            public static readonly PdfName EmbeddedFile = GetOrCreatePdfNameStd("EmbeddedFile");
            public static readonly PdfName Identity = GetOrCreatePdfNameStd("Identity");
            public static readonly PdfName DocOpen = GetOrCreatePdfNameStd("DocOpen");
            public static readonly PdfName V2 = GetOrCreatePdfNameStd("V2");
            public static readonly PdfName AESV2 = GetOrCreatePdfNameStd("AESV2");
            public static readonly PdfName AESV3 = GetOrCreatePdfNameStd("AESV3");
            public static readonly PdfName Standard = GetOrCreatePdfNameStd("Standard");
            public static readonly PdfName Raw = GetOrCreatePdfNameStd("Raw");
            public static readonly PdfName FlateDecode = GetOrCreatePdfNameStd("FlateDecode");
            public static readonly PdfName Fl = GetOrCreatePdfNameStd("Fl");
            public static readonly PdfName RunLengthDecode = GetOrCreatePdfNameStd("RunLengthDecode");
            public static readonly PdfName RL = GetOrCreatePdfNameStd("RL");
            public static readonly PdfName ASCII85Decode = GetOrCreatePdfNameStd("ASCII85Decode");
            public static readonly PdfName A85 = GetOrCreatePdfNameStd("A85");
            public static readonly PdfName ASCIIHexDecode = GetOrCreatePdfNameStd("ASCIIHexDecode");
            public static readonly PdfName AHx = GetOrCreatePdfNameStd("AHx");
            public static readonly PdfName LZWDecode = GetOrCreatePdfNameStd("LZWDecode");
            public static readonly PdfName LZW = GetOrCreatePdfNameStd("LZW");
            public static readonly PdfName JBIG2Decode = GetOrCreatePdfNameStd("JBIG2Decode");
            public static readonly PdfName JPXDecode = GetOrCreatePdfNameStd("JPXDecode");
            public static readonly PdfName CCITTFaxDecode = GetOrCreatePdfNameStd("CCITTFaxDecode");
            public static readonly PdfName DCT = GetOrCreatePdfNameStd("DCT");
            public static readonly PdfName DCTDecode = GetOrCreatePdfNameStd("DCTDecode");
            public static readonly PdfName CCF = GetOrCreatePdfNameStd("CCF");
            public static readonly PdfName XRef = GetOrCreatePdfNameStd("XRef");
            /// <summary>
            /// The lowercase "type" further down is a separate pooled name; input bytes "type"
            /// resolve to that entry, not to this one.
            /// </summary>
            public static readonly PdfName Type = GetOrCreatePdfNameStd("Type");
            /// <summary>
            /// "Subtype" and the later "SubType" differ in one byte's case, so both register and
            /// each matches only its exact spelling.
            /// </summary>
            public static readonly PdfName Subtype = GetOrCreatePdfNameStd("Subtype");
            public static readonly PdfName Width = GetOrCreatePdfNameStd("Width");
            public static readonly PdfName Height = GetOrCreatePdfNameStd("Height");
            public static readonly PdfName BPC = GetOrCreatePdfNameStd("BPC");
            public static readonly PdfName BitsPerComponent = GetOrCreatePdfNameStd("BitsPerComponent");
            public static readonly PdfName Background = GetOrCreatePdfNameStd("Background");
            public static readonly PdfName ColorSpace = GetOrCreatePdfNameStd("ColorSpace");
            public static readonly PdfName Filter = GetOrCreatePdfNameStd("Filter");
            public static readonly PdfName Length = GetOrCreatePdfNameStd("Length");
            public static readonly PdfName Size = GetOrCreatePdfNameStd("Size");
            public static readonly PdfName Info = GetOrCreatePdfNameStd("Info");
            public static readonly PdfName Root = GetOrCreatePdfNameStd("Root");
            public static readonly PdfName ID = GetOrCreatePdfNameStd("ID");
            public static readonly PdfName Pages = GetOrCreatePdfNameStd("Pages");
            public static readonly PdfName Count = GetOrCreatePdfNameStd("Count");
            public static readonly PdfName Kids = GetOrCreatePdfNameStd("Kids");
            public static readonly PdfName Parent = GetOrCreatePdfNameStd("Parent");
            public static readonly PdfName Resources = GetOrCreatePdfNameStd("Resources");
            public static readonly PdfName MediaBox = GetOrCreatePdfNameStd("MediaBox");
            public static readonly PdfName Contents = GetOrCreatePdfNameStd("Contents");
            public static readonly PdfName Rotate = GetOrCreatePdfNameStd("Rotate");
            public static readonly PdfName CreationDate = GetOrCreatePdfNameStd("CreationDate");
            public static readonly PdfName ModDate = GetOrCreatePdfNameStd("ModDate");
            public static readonly PdfName Creator = GetOrCreatePdfNameStd("Creator");
            public static readonly PdfName Producer = GetOrCreatePdfNameStd("Producer");
            public static readonly PdfName ProcSet = GetOrCreatePdfNameStd("ProcSet");
            public static readonly PdfName XObject = GetOrCreatePdfNameStd("XObject");
            public static readonly PdfName CreatorDate = GetOrCreatePdfNameStd("CreatorDate");
            public static readonly PdfName PageMode = GetOrCreatePdfNameStd("PageMode");
            public static readonly PdfName Names = GetOrCreatePdfNameStd("Names");
            public static readonly PdfName PageLayout = GetOrCreatePdfNameStd("PageLayout");
            public static readonly PdfName PageLabels = GetOrCreatePdfNameStd("PageLabels");
            public static readonly PdfName Nums = GetOrCreatePdfNameStd("Nums");
            /// <summary>
            /// Single uppercase letters use the letter itself as the field name; the single
            /// lowercase letters later in the list need the Letter prefix because C# field names
            /// here are case-distinct but some, such as "e" and "E", would otherwise read
            /// ambiguously, so the stored bytes are what matters when matching.
            /// </summary>
            public static readonly PdfName P = GetOrCreatePdfNameStd("P");
            public static readonly PdfName St = GetOrCreatePdfNameStd("St");
            public static readonly PdfName S = GetOrCreatePdfNameStd("S");
            public static readonly PdfName Metadata = GetOrCreatePdfNameStd("Metadata");
            public static readonly PdfName ExtGState = GetOrCreatePdfNameStd("ExtGState");
            public static readonly PdfName Font = GetOrCreatePdfNameStd("Font");
            public static readonly PdfName CropBox = GetOrCreatePdfNameStd("CropBox");
            public static readonly PdfName AIS = GetOrCreatePdfNameStd("AIS");
            public static readonly PdfName BM = GetOrCreatePdfNameStd("BM");
            /// <summary>
            /// "ca" and "CA" on the next line are separate pooled names; a lookup for one never
            /// returns the other.
            /// </summary>
            public static readonly PdfName ca = GetOrCreatePdfNameStd("ca");
            public static readonly PdfName CA = GetOrCreatePdfNameStd("CA");
            public static readonly PdfName SMask = GetOrCreatePdfNameStd("SMask");
            public static readonly PdfName BaseFont = GetOrCreatePdfNameStd("BaseFont");
            public static readonly PdfName Encoding = GetOrCreatePdfNameStd("Encoding");
            public static readonly PdfName Differences = GetOrCreatePdfNameStd("Differences");
            public static readonly PdfName Matrix = GetOrCreatePdfNameStd("Matrix");
            public static readonly PdfName BBox = GetOrCreatePdfNameStd("BBox");
            public static readonly PdfName FormType = GetOrCreatePdfNameStd("FormType");
            public static readonly PdfName Interpolate = GetOrCreatePdfNameStd("Interpolate");
            public static readonly PdfName ViewerPreferences = GetOrCreatePdfNameStd("ViewerPreferences");
            public static readonly PdfName Dur = GetOrCreatePdfNameStd("Dur");
            public static readonly PdfName Trans = GetOrCreatePdfNameStd("Trans");
            public static readonly PdfName D = GetOrCreatePdfNameStd("D");
            public static readonly PdfName RI = GetOrCreatePdfNameStd("RI");
            public static readonly PdfName Annots = GetOrCreatePdfNameStd("Annots");
            public static readonly PdfName Author = GetOrCreatePdfNameStd("Author");
            public static readonly PdfName FirstChar = GetOrCreatePdfNameStd("FirstChar");
            public static readonly PdfName Name = GetOrCreatePdfNameStd("Name");
            public static readonly PdfName LastChar = GetOrCreatePdfNameStd("LastChar");
            public static readonly PdfName Widths = GetOrCreatePdfNameStd("Widths");
            public static readonly PdfName FontDescriptor = GetOrCreatePdfNameStd("FontDescriptor");
            public static readonly PdfName MissingWidth = GetOrCreatePdfNameStd("MissingWidth");
            public static readonly PdfName MaxWidth = GetOrCreatePdfNameStd("MaxWidth");
            public static readonly PdfName ItalicAngle = GetOrCreatePdfNameStd("ItalicAngle");
            public static readonly PdfName AvgWidth = GetOrCreatePdfNameStd("AvgWidth");
            public static readonly PdfName Flags = GetOrCreatePdfNameStd("Flags");
            public static readonly PdfName FontBBox = GetOrCreatePdfNameStd("FontBBox");
            public static readonly PdfName CapHeight = GetOrCreatePdfNameStd("CapHeight");
            public static readonly PdfName FontName = GetOrCreatePdfNameStd("FontName");
            public static readonly PdfName Descent = GetOrCreatePdfNameStd("Descent");
            public static readonly PdfName Ascent = GetOrCreatePdfNameStd("Ascent");
            public static readonly PdfName StemV = GetOrCreatePdfNameStd("StemV");
            public static readonly PdfName StemH = GetOrCreatePdfNameStd("StemH");
            /// <summary>
            /// The field A holds uppercase "A"; lowercase "a" is held by LetterA near the end of
            /// the list.
            /// </summary>
            public static readonly PdfName A = GetOrCreatePdfNameStd("A");
            public static readonly PdfName URI = GetOrCreatePdfNameStd("URI");
            public static readonly PdfName C = GetOrCreatePdfNameStd("C");
            public static readonly PdfName Rect = GetOrCreatePdfNameStd("Rect");
            public static readonly PdfName F = GetOrCreatePdfNameStd("F");
            public static readonly PdfName H = GetOrCreatePdfNameStd("H");
            public static readonly PdfName Border = GetOrCreatePdfNameStd("Border");
            public static readonly PdfName AP = GetOrCreatePdfNameStd("AP");
            public static readonly PdfName N = GetOrCreatePdfNameStd("N");
            public static readonly PdfName NM = GetOrCreatePdfNameStd("NM");
            public static readonly PdfName Title = GetOrCreatePdfNameStd("Title");
            public static readonly PdfName Subject = GetOrCreatePdfNameStd("Subject");
            public static readonly PdfName BaseEncoding = GetOrCreatePdfNameStd("BaseEncoding");
            public static readonly PdfName Group = GetOrCreatePdfNameStd("Group");
            public static readonly PdfName CS = GetOrCreatePdfNameStd("CS");
            public static readonly PdfName Outlines = GetOrCreatePdfNameStd("Outlines");
            public static readonly PdfName FAAABJ = GetOrCreatePdfNameStd("FAAABJ");
            public static readonly PdfName FAAAAH = GetOrCreatePdfNameStd("FAAAAH");
            public static readonly PdfName FAAABE = GetOrCreatePdfNameStd("FAAABE");
            /// <summary>
            /// "Pattern" and the later lowercase "pattern" are distinct registrations that differ
            /// only in the first byte.
            /// </summary>
            public static readonly PdfName Pattern = GetOrCreatePdfNameStd("Pattern");
            public static readonly PdfName PatternType = GetOrCreatePdfNameStd("PatternType");
            public static readonly PdfName Shading = GetOrCreatePdfNameStd("Shading");
            public static readonly PdfName ShadingType = GetOrCreatePdfNameStd("ShadingType");
            public static readonly PdfName Extend = GetOrCreatePdfNameStd("Extend");
            public static readonly PdfName Coords = GetOrCreatePdfNameStd("Coords");
            public static readonly PdfName Function = GetOrCreatePdfNameStd("Function");
            public static readonly PdfName FunctionType = GetOrCreatePdfNameStd("FunctionType");
            public static readonly PdfName Domain = GetOrCreatePdfNameStd("Domain");
            public static readonly PdfName Range = GetOrCreatePdfNameStd("Range");
            public static readonly PdfName BitsPerSample = GetOrCreatePdfNameStd("BitsPerSample");
            public static readonly PdfName DescendantFonts = GetOrCreatePdfNameStd("DescendantFonts");
            public static readonly PdfName ToUnicode = GetOrCreatePdfNameStd("ToUnicode");
            public static readonly PdfName CIDToRENREVOMap = GetOrCreatePdfNameStd("CIDToRENREVOMap");
            public static readonly PdfName DW = GetOrCreatePdfNameStd("DW");
            public static readonly PdfName W = GetOrCreatePdfNameStd("W");
            public static readonly PdfName CIDSystemInfo = GetOrCreatePdfNameStd("CIDSystemInfo");
            public static readonly PdfName Ordering = GetOrCreatePdfNameStd("Ordering");
            public static readonly PdfName Registry = GetOrCreatePdfNameStd("Registry");
            public static readonly PdfName Supplement = GetOrCreatePdfNameStd("Supplement");
            public static readonly PdfName Encrypt = GetOrCreatePdfNameStd("Encrypt");
            public static readonly PdfName V = GetOrCreatePdfNameStd("V");
            public static readonly PdfName R = GetOrCreatePdfNameStd("R");
            public static readonly PdfName O = GetOrCreatePdfNameStd("O");
            public static readonly PdfName U = GetOrCreatePdfNameStd("U");
            public static readonly PdfName Keywords = GetOrCreatePdfNameStd("Keywords");
            public static readonly PdfName DP = GetOrCreatePdfNameStd("DP");
            public static readonly PdfName DecodeParms = GetOrCreatePdfNameStd("DecodeParms");
            public static readonly PdfName K = GetOrCreatePdfNameStd("K");
            public static readonly PdfName Columns = GetOrCreatePdfNameStd("Columns");
            public static readonly PdfName Decode = GetOrCreatePdfNameStd("Decode");
            public static readonly PdfName Prev = GetOrCreatePdfNameStd("Prev");
            public static readonly PdfName I = GetOrCreatePdfNameStd("I");
            public static readonly PdfName Properties = GetOrCreatePdfNameStd("Properties");
            public static readonly PdfName OPM = GetOrCreatePdfNameStd("OPM");
            /// <summary>
            /// "OP" and the lowercase "op" on the next line are separate pooled entries, matched by
            /// exact bytes.
            /// </summary>
            public static readonly PdfName OP = GetOrCreatePdfNameStd("OP");
            public static readonly PdfName op = GetOrCreatePdfNameStd("op");
            public static readonly PdfName SA = GetOrCreatePdfNameStd("SA");
            public static readonly PdfName G = GetOrCreatePdfNameStd("G");
            public static readonly PdfName BC = GetOrCreatePdfNameStd("BC");
            public static readonly PdfName FontStretch = GetOrCreatePdfNameStd("FontStretch");
            public static readonly PdfName FontWeight = GetOrCreatePdfNameStd("FontWeight");
            public static readonly PdfName FontFamily = GetOrCreatePdfNameStd("FontFamily");
            public static readonly PdfName XHeight = GetOrCreatePdfNameStd("XHeight");
            public static readonly PdfName CIDSet = GetOrCreatePdfNameStd("CIDSet");
            public static readonly PdfName Intent = GetOrCreatePdfNameStd("Intent");
            public static readonly PdfName BlackPoint = GetOrCreatePdfNameStd("BlackPoint");
            public static readonly PdfName WhitePoint = GetOrCreatePdfNameStd("WhitePoint");
            public static readonly PdfName StructParents = GetOrCreatePdfNameStd("StructParents");
            public static readonly PdfName M = GetOrCreatePdfNameStd("M");
            public static readonly PdfName Popup = GetOrCreatePdfNameStd("Popup");
            public static readonly PdfName QuadPoints = GetOrCreatePdfNameStd("QuadPoints");
            public static readonly PdfName Subj = GetOrCreatePdfNameStd("Subj");
            public static readonly PdfName T = GetOrCreatePdfNameStd("T");
            public static readonly PdfName MWFOForm = GetOrCreatePdfNameStd("MWFOForm");
            public static readonly PdfName Form = GetOrCreatePdfNameStd("Form");
            public static readonly PdfName Open = GetOrCreatePdfNameStd("Open");
            public static readonly PdfName Rows = GetOrCreatePdfNameStd("Rows");
            public static readonly PdfName Linearized = GetOrCreatePdfNameStd("Linearized");
            public static readonly PdfName L = GetOrCreatePdfNameStd("L");
            public static readonly PdfName E = GetOrCreatePdfNameStd("E");
            public static readonly PdfName CF = GetOrCreatePdfNameStd("CF");
            public static readonly PdfName StdCF = GetOrCreatePdfNameStd("StdCF");
            public static readonly PdfName AuthEvent = GetOrCreatePdfNameStd("AuthEvent");
            public static readonly PdfName CFM = GetOrCreatePdfNameStd("CFM");
            public static readonly PdfName EncryptMetadata = GetOrCreatePdfNameStd("EncryptMetadata");
            public static readonly PdfName StmF = GetOrCreatePdfNameStd("StmF");
            public static readonly PdfName StrF = GetOrCreatePdfNameStd("StrF");
            public static readonly PdfName Direction = GetOrCreatePdfNameStd("Direction");
            public static readonly PdfName Trapped = GetOrCreatePdfNameStd("Trapped");
            public static readonly PdfName ArtBox = GetOrCreatePdfNameStd("ArtBox");
            public static readonly PdfName BleedBox = GetOrCreatePdfNameStd("BleedBox");
            public static readonly PdfName TrimBox = GetOrCreatePdfNameStd("TrimBox");
            public static readonly PdfName CharSet = GetOrCreatePdfNameStd("CharSet");
            public static readonly PdfName ImageMask = GetOrCreatePdfNameStd("ImageMask");
            public static readonly PdfName AcroForm = GetOrCreatePdfNameStd("AcroForm");
            public static readonly PdfName HT = GetOrCreatePdfNameStd("HT");
            public static readonly PdfName FontFile = GetOrCreatePdfNameStd("FontFile");
            public static readonly PdfName FontFile2 = GetOrCreatePdfNameStd("FontFile2");
            public static readonly PdfName FontFile3 = GetOrCreatePdfNameStd("FontFile3");
            public static readonly PdfName MK = GetOrCreatePdfNameStd("MK");
            public static readonly PdfName AC = GetOrCreatePdfNameStd("AC");
            public static readonly PdfName BG = GetOrCreatePdfNameStd("BG");
            public static readonly PdfName BG2 = GetOrCreatePdfNameStd("BG2");
            public static readonly PdfName BS = GetOrCreatePdfNameStd("BS");
            public static readonly PdfName AA = GetOrCreatePdfNameStd("AA");
            public static readonly PdfName Ff = GetOrCreatePdfNameStd("Ff");
            public static readonly PdfName FT = GetOrCreatePdfNameStd("FT");
            public static readonly PdfName DA = GetOrCreatePdfNameStd("DA");
            /// <summary>
            /// "HeBo" here and "HeBO" further down differ only in the case of the last letter, so
            /// both are accepted by GetOrCreatePdfNameStd.
            /// </summary>
            public static readonly PdfName HeBo = GetOrCreatePdfNameStd("HeBo");
            public static readonly PdfName StructTreeRoot = GetOrCreatePdfNameStd("StructTreeRoot");
            public static readonly PdfName MarkInfo = GetOrCreatePdfNameStd("MarkInfo");
            public static readonly PdfName Marked = GetOrCreatePdfNameStd("Marked");
            public static readonly PdfName OCProperties = GetOrCreatePdfNameStd("OCProperties");
            public static readonly PdfName Order = GetOrCreatePdfNameStd("Order");
            public static readonly PdfName RBGroups = GetOrCreatePdfNameStd("RBGroups");
            /// <summary>
            /// "ON" here and "On" later are separate names; code that checks for one with == does
            /// not accept the other.
            /// </summary>
            public static readonly PdfName ON = GetOrCreatePdfNameStd("ON");
            public static readonly PdfName AS = GetOrCreatePdfNameStd("AS");
            public static readonly PdfName Category = GetOrCreatePdfNameStd("Category");
            public static readonly PdfName Event = GetOrCreatePdfNameStd("Event");
            public static readonly PdfName OCG = GetOrCreatePdfNameStd("OCG");
            public static readonly PdfName OCMD = GetOrCreatePdfNameStd("OCMD");
            public static readonly PdfName Configs = GetOrCreatePdfNameStd("Configs");
            public static readonly PdfName OCGs = GetOrCreatePdfNameStd("OCGs");
            public static readonly PdfName Tabs = GetOrCreatePdfNameStd("Tabs");
            public static readonly PdfName Usage = GetOrCreatePdfNameStd("Usage");
            public static readonly PdfName PageElement = GetOrCreatePdfNameStd("PageElement");
            public static readonly PdfName View = GetOrCreatePdfNameStd("View");
            public static readonly PdfName ViewState = GetOrCreatePdfNameStd("ViewState");
            public static readonly PdfName Fields = GetOrCreatePdfNameStd("Fields");
            public static readonly PdfName DR = GetOrCreatePdfNameStd("DR");
            public static readonly PdfName Algerian = GetOrCreatePdfNameStd("Algerian");
            public static readonly PdfName Arial = GetOrCreatePdfNameStd("Arial");
            public static readonly PdfName Calibri = GetOrCreatePdfNameStd("Calibri");
            public static readonly PdfName Cour = GetOrCreatePdfNameStd("Cour");
            public static readonly PdfName Helv = GetOrCreatePdfNameStd("Helv");
            public static readonly PdfName YuGothicUI = GetOrCreatePdfNameStd("YuGothicUI");
            public static readonly PdfName ZaDb = GetOrCreatePdfNameStd("ZaDb");
            public static readonly PdfName PDFDocEncoding = GetOrCreatePdfNameStd("PDFDocEncoding");
            public static readonly PdfName CO = GetOrCreatePdfNameStd("CO");
            public static readonly PdfName Q = GetOrCreatePdfNameStd("Q");
            public static readonly PdfName TU = GetOrCreatePdfNameStd("TU");
            public static readonly PdfName MaxLen = GetOrCreatePdfNameStd("MaxLen");
            public static readonly PdfName JS = GetOrCreatePdfNameStd("JS");
            public static readonly PdfName DV = GetOrCreatePdfNameStd("DV");
            public static readonly PdfName Opt = GetOrCreatePdfNameStd("Opt");
            public static readonly PdfName Ja = GetOrCreatePdfNameStd("Ja");
            /// <summary>
            /// "Off" and the later "OFF" are both pooled; each input spelling resolves to its own
            /// instance.
            /// </summary>
            public static readonly PdfName Off = GetOrCreatePdfNameStd("Off");
            public static readonly PdfName Leading = GetOrCreatePdfNameStd("Leading");
            public static readonly PdfName LastModified = GetOrCreatePdfNameStd("LastModified");
            public static readonly PdfName PieceInfo = GetOrCreatePdfNameStd("PieceInfo");
            public static readonly PdfName ADBE_CompoundType = GetOrCreatePdfNameStd("ADBE_CompoundType");
            public static readonly PdfName DocSettings = GetOrCreatePdfNameStd("DocSettings");
            public static readonly PdfName Private = GetOrCreatePdfNameStd("Private");
            public static readonly PdfName First = GetOrCreatePdfNameStd("First");
            public static readonly PdfName Last = GetOrCreatePdfNameStd("Last");
            public static readonly PdfName Next = GetOrCreatePdfNameStd("Next");
            public static readonly PdfName SE = GetOrCreatePdfNameStd("SE");
            public static readonly PdfName Predictor = GetOrCreatePdfNameStd("Predictor");
            public static readonly PdfName Colors = GetOrCreatePdfNameStd("Colors");
            public static readonly PdfName PaintType = GetOrCreatePdfNameStd("PaintType");
            public static readonly PdfName TilingType = GetOrCreatePdfNameStd("TilingType");
            public static readonly PdfName XStep = GetOrCreatePdfNameStd("XStep");
            public static readonly PdfName YStep = GetOrCreatePdfNameStd("YStep");
            public static readonly PdfName Index = GetOrCreatePdfNameStd("Index");
            public static readonly PdfName GSConverterData = GetOrCreatePdfNameStd("GSConverterData");
            public static readonly PdfName GRAPHISOFT = GetOrCreatePdfNameStd("GRAPHISOFT");
            public static readonly PdfName ACDocSource = GetOrCreatePdfNameStd("ACDocSource");
            public static readonly PdfName ProjectID = GetOrCreatePdfNameStd("ProjectID");
            public static readonly PdfName ProjectName = GetOrCreatePdfNameStd("ProjectName");
            public static readonly PdfName Version = GetOrCreatePdfNameStd("Version");
            public static readonly PdfName BSISequences = GetOrCreatePdfNameStd("BSISequences");
            public static readonly PdfName BSISpaces = GetOrCreatePdfNameStd("BSISpaces");
            public static readonly PdfName ACPageSource = GetOrCreatePdfNameStd("ACPageSource");
            public static readonly PdfName BFloor = GetOrCreatePdfNameStd("BFloor");
            public static readonly PdfName FloorNumber = GetOrCreatePdfNameStd("FloorNumber");
            public static readonly PdfName ModelType = GetOrCreatePdfNameStd("ModelType");
            public static readonly PdfName NoMUI = GetOrCreatePdfNameStd("NoMUI");
            public static readonly PdfName ODBID = GetOrCreatePdfNameStd("ODBID");
            public static readonly PdfName Offset = GetOrCreatePdfNameStd("Offset");
            public static readonly PdfName Rotation = GetOrCreatePdfNameStd("Rotation");
            public static readonly PdfName Scale = GetOrCreatePdfNameStd("Scale");
            public static readonly PdfName SourceName = GetOrCreatePdfNameStd("SourceName");
            public static readonly PdfName TargetName = GetOrCreatePdfNameStd("TargetName");
            public static readonly PdfName VP = GetOrCreatePdfNameStd("VP");
            public static readonly PdfName FillOpacity = GetOrCreatePdfNameStd("FillOpacity");
            public static readonly PdfName Vertices = GetOrCreatePdfNameStd("Vertices");
            public static readonly PdfName DS = GetOrCreatePdfNameStd("DS");
            public static readonly PdfName AlignOnSegment = GetOrCreatePdfNameStd("AlignOnSegment");
            public static readonly PdfName MeasurementTypes = GetOrCreatePdfNameStd("MeasurementTypes");
            public static readonly PdfName SlopeType = GetOrCreatePdfNameStd("SlopeType");
            public static readonly PdfName PitchRun = GetOrCreatePdfNameStd("PitchRun");
            public static readonly PdfName IT = GetOrCreatePdfNameStd("IT");
            public static readonly PdfName Depth = GetOrCreatePdfNameStd("Depth");
            public static readonly PdfName IC = GetOrCreatePdfNameStd("IC");
            public static readonly PdfName RC = GetOrCreatePdfNameStd("RC");
            public static readonly PdfName Label = GetOrCreatePdfNameStd("Label");
            public static readonly PdfName Measure = GetOrCreatePdfNameStd("Measure");
            public static readonly PdfName DepthUnit = GetOrCreatePdfNameStd("DepthUnit");
            public static readonly PdfName FD = GetOrCreatePdfNameStd("FD");
            public static readonly PdfName SS = GetOrCreatePdfNameStd("SS");
            public static readonly PdfName OC = GetOrCreatePdfNameStd("OC");
            public static readonly PdfName BBGS = GetOrCreatePdfNameStd("BBGS");
            public static readonly PdfName RiseDrop = GetOrCreatePdfNameStd("RiseDrop");
            public static readonly PdfName Segments = GetOrCreatePdfNameStd("Segments");
            public static readonly PdfName LES = GetOrCreatePdfNameStd("LES");
            public static readonly PdfName ArialItalicMT = GetOrCreatePdfNameStd("ArialItalicMT");
            public static readonly PdfName ArialMT = GetOrCreatePdfNameStd("ArialMT");
            public static readonly PdfName RD = GetOrCreatePdfNameStd("RD");
            public static readonly PdfName Alpha = GetOrCreatePdfNameStd("Alpha");
            public static readonly PdfName Image = GetOrCreatePdfNameStd("Image");
            public static readonly PdfName RT = GetOrCreatePdfNameStd("RT");
            public static readonly PdfName IRT = GetOrCreatePdfNameStd("IRT");
            public static readonly PdfName TrebuchetMSBold = GetOrCreatePdfNameStd("TrebuchetMSBold");
            public static readonly PdfName GroupNesting = GetOrCreatePdfNameStd("GroupNesting");
            public static readonly PdfName BBGS_TEXT = GetOrCreatePdfNameStd("BBGS_TEXT");
            public static readonly PdfName ArialBoldMT = GetOrCreatePdfNameStd("ArialBoldMT");
            public static readonly PdfName HelvBld = GetOrCreatePdfNameStd("HelvBld");
            public static readonly PdfName XRefStm = GetOrCreatePdfNameStd("XRefStm");
            public static readonly PdfName LetterspaceFlags = GetOrCreatePdfNameStd("LetterspaceFlags");
            public static readonly PdfName MarkedPDF = GetOrCreatePdfNameStd("MarkedPDF");
            public static readonly PdfName Lang = GetOrCreatePdfNameStd("Lang");
            public static readonly PdfName Company = GetOrCreatePdfNameStd("Company");
            public static readonly PdfName SourceModified = GetOrCreatePdfNameStd("SourceModified");
            public static readonly PdfName SM = GetOrCreatePdfNameStd("SM");
            public static readonly PdfName OutputIntents = GetOrCreatePdfNameStd("OutputIntents");
            public static readonly PdfName OutputConditionIdentifier = GetOrCreatePdfNameStd("OutputConditionIdentifier");
            public static readonly PdfName DestOutputProfile = GetOrCreatePdfNameStd("DestOutputProfile");
            public static readonly PdfName RegistryName = GetOrCreatePdfNameStd("RegistryName");
            public static readonly PdfName GTS_PDFXConformance = GetOrCreatePdfNameStd("GTS_PDFXConformance");
            public static readonly PdfName GTS_PDFXVersion = GetOrCreatePdfNameStd("GTS_PDFXVersion");
            public static readonly PdfName HideToolbar = GetOrCreatePdfNameStd("HideToolbar");
            public static readonly PdfName OpenAction = GetOrCreatePdfNameStd("OpenAction");
            public static readonly PdfName Colorants = GetOrCreatePdfNameStd("Colorants");
            public static readonly PdfName Alternate = GetOrCreatePdfNameStd("Alternate");
            public static readonly PdfName Thumb = GetOrCreatePdfNameStd("Thumb");
            public static readonly PdfName DIS = GetOrCreatePdfNameStd("DIS");
            public static readonly PdfName ExData = GetOrCreatePdfNameStd("ExData");
            public static readonly PdfName RO = GetOrCreatePdfNameStd("RO");
            public static readonly PdfName Dests = GetOrCreatePdfNameStd("Dests");
            public static readonly PdfName Dest = GetOrCreatePdfNameStd("Dest");
            public static readonly PdfName AntiAlias = GetOrCreatePdfNameStd("AntiAlias");
            public static readonly PdfName Bounds = GetOrCreatePdfNameStd("Bounds");
            public static readonly PdfName Encode = GetOrCreatePdfNameStd("Encode");
            public static readonly PdfName Functions = GetOrCreatePdfNameStd("Functions");
            public static readonly PdfName Extends = GetOrCreatePdfNameStd("Extends");
            public static readonly PdfName PrintScaling = GetOrCreatePdfNameStd("PrintScaling");
            public static readonly PdfName ITXT = GetOrCreatePdfNameStd("ITXT");
            public static readonly PdfName NXForm = GetOrCreatePdfNameStd("NXForm");
            public static readonly PdfName StructParent = GetOrCreatePdfNameStd("StructParent");
            /// <summary>
            /// See "ON" above: this mixed-case spelling is its own entry.
            /// </summary>
            public static readonly PdfName On = GetOrCreatePdfNameStd("On");
            public static readonly PdfName DisplayDocTitle = GetOrCreatePdfNameStd("DisplayDocTitle");
            public static readonly PdfName OneVisionPageColorsInfo = GetOrCreatePdfNameStd("OneVisionPageColorsInfo");
            public static readonly PdfName PageProcessColors = GetOrCreatePdfNameStd("PageProcessColors");
            public static readonly PdfName OPOFF = GetOrCreatePdfNameStd("OPOFF");
            public static readonly PdfName OPON = GetOrCreatePdfNameStd("OPON");
            public static readonly PdfName OneVisionCreationDate = GetOrCreatePdfNameStd("OneVisionCreationDate");
            public static readonly PdfName OneVisionProducer = GetOrCreatePdfNameStd("OneVisionProducer");
            public static readonly PdfName OneVisionCreator = GetOrCreatePdfNameStd("OneVisionCreator");
            public static readonly PdfName Matte = GetOrCreatePdfNameStd("Matte");
            public static readonly PdfName AFC = GetOrCreatePdfNameStd("AFC");
            public static readonly PdfName Copyright = GetOrCreatePdfNameStd("Copyright");
            public static readonly PdfName Comments = GetOrCreatePdfNameStd("Comments");
            public static readonly PdfName Verdana = GetOrCreatePdfNameStd("Verdana");
            public static readonly PdfName Bahnschrift = GetOrCreatePdfNameStd("Bahnschrift");
            public static readonly PdfName BellMT = GetOrCreatePdfNameStd("BellMT");
            public static readonly PdfName CoBO = GetOrCreatePdfNameStd("CoBO");
            public static readonly PdfName CoOb = GetOrCreatePdfNameStd("CoOb");
            /// <summary>
            /// Counterpart of "HeBo" earlier in the list; only the last letter's case differs.
            /// </summary>
            public static readonly PdfName HeBO = GetOrCreatePdfNameStd("HeBO");
            public static readonly PdfName TiRo = GetOrCreatePdfNameStd("TiRo");
            public static readonly PdfName Yes = GetOrCreatePdfNameStd("Yes");
            public static readonly PdfName IF = GetOrCreatePdfNameStd("IF");
            public static readonly PdfName FS = GetOrCreatePdfNameStd("FS");
            public static readonly PdfName UF = GetOrCreatePdfNameStd("UF");
            public static readonly PdfName MyChoice = GetOrCreatePdfNameStd("MyChoice");
            public static readonly PdfName SigFlags = GetOrCreatePdfNameStd("SigFlags");
            public static readonly PdfName DSz = GetOrCreatePdfNameStd("DSz");
            public static readonly PdfName Lock = GetOrCreatePdfNameStd("Lock");
            public static readonly PdfName DevRGBCS = GetOrCreatePdfNameStd("DevRGBCS");
            public static readonly PdfName Gamma = GetOrCreatePdfNameStd("Gamma");
            public static readonly PdfName SubFilter = GetOrCreatePdfNameStd("SubFilter");
            public static readonly PdfName ByteRange = GetOrCreatePdfNameStd("ByteRange");
            public static readonly PdfName Location = GetOrCreatePdfNameStd("Location");
            public static readonly PdfName Reference = GetOrCreatePdfNameStd("Reference");
            public static readonly PdfName TransformMethod = GetOrCreatePdfNameStd("TransformMethod");
            public static readonly PdfName TransformParams = GetOrCreatePdfNameStd("TransformParams");
            public static readonly PdfName Action = GetOrCreatePdfNameStd("Action");
            public static readonly PdfName DigestMethod = GetOrCreatePdfNameStd("DigestMethod");
            public static readonly PdfName DigestValue = GetOrCreatePdfNameStd("DigestValue");
            public static readonly PdfName DigestLocation = GetOrCreatePdfNameStd("DigestLocation");
            public static readonly PdfName RV = GetOrCreatePdfNameStd("RV");
            public static readonly PdfName Extensions = GetOrCreatePdfNameStd("Extensions");
            public static readonly PdfName ADBE = GetOrCreatePdfNameStd("ADBE");
            public static readonly PdfName BaseVersion = GetOrCreatePdfNameStd("BaseVersion");
            public static readonly PdfName ExtensionLevel = GetOrCreatePdfNameStd("ExtensionLevel");
            public static readonly PdfName Manager = GetOrCreatePdfNameStd("Manager");
            public static readonly PdfName Tahoma = GetOrCreatePdfNameStd("Tahoma");
            public static readonly PdfName OE = GetOrCreatePdfNameStd("OE");
            public static readonly PdfName Perms = GetOrCreatePdfNameStd("Perms");
            public static readonly PdfName UE = GetOrCreatePdfNameStd("UE");
            public static readonly PdfName Mask = GetOrCreatePdfNameStd("Mask");
            public static readonly PdfName Verypdf = GetOrCreatePdfNameStd("Verypdf");
            public static readonly PdfName Threads = GetOrCreatePdfNameStd("Threads");
            public static readonly PdfName B = GetOrCreatePdfNameStd("B");
            /// <summary>
            /// Counterpart of "Off" earlier in the list; a distinct pooled name.
            /// </summary>
            public static readonly PdfName OFF = GetOrCreatePdfNameStd("OFF");
            public static readonly PdfName ADBE_FillSign = GetOrCreatePdfNameStd("ADBE_FillSign");
            public static readonly PdfName Icon = GetOrCreatePdfNameStd("Icon");
            public static readonly PdfName LE = GetOrCreatePdfNameStd("LE");
            public static readonly PdfName CL = GetOrCreatePdfNameStd("CL");
            /// <summary>
            /// Lowercase counterpart of "Squiggly"; registered separately because the bytes differ.
            /// </summary>
            public static readonly PdfName squiggly = GetOrCreatePdfNameStd("squiggly");
            public static readonly PdfName BE = GetOrCreatePdfNameStd("BE");
            public static readonly PdfName InkList = GetOrCreatePdfNameStd("InkList");
            public static readonly PdfName EF = GetOrCreatePdfNameStd("EF");
            public static readonly PdfName DL = GetOrCreatePdfNameStd("DL");
            public static readonly PdfName Params = GetOrCreatePdfNameStd("Params");
            public static readonly PdfName CheckSum = GetOrCreatePdfNameStd("CheckSum");
            public static readonly PdfName LL = GetOrCreatePdfNameStd("LL");
            public static readonly PdfName LLE = GetOrCreatePdfNameStd("LLE");
            public static readonly PdfName LLO = GetOrCreatePdfNameStd("LLO");
            public static readonly PdfName Cap = GetOrCreatePdfNameStd("Cap");
            public static readonly PdfName CP = GetOrCreatePdfNameStd("CP");
            public static readonly PdfName Compress = GetOrCreatePdfNameStd("Compress");
            public static readonly PdfName SpecO = GetOrCreatePdfNameStd("SpecO");
            public static readonly PdfName LengthO = GetOrCreatePdfNameStd("LengthO");
            public static readonly PdfName NewWindow = GetOrCreatePdfNameStd("NewWindow");
            public static readonly PdfName Export = GetOrCreatePdfNameStd("Export");
            public static readonly PdfName ExportState = GetOrCreatePdfNameStd("ExportState");
            public static readonly PdfName Print = GetOrCreatePdfNameStd("Print");
            public static readonly PdfName PrintState = GetOrCreatePdfNameStd("PrintState");
            public static readonly PdfName TK = GetOrCreatePdfNameStd("TK");
            public static readonly PdfName CenterWindow = GetOrCreatePdfNameStd("CenterWindow");
            public static readonly PdfName FitWindow = GetOrCreatePdfNameStd("FitWindow");
            public static readonly PdfName FL = GetOrCreatePdfNameStd("FL");
            public static readonly PdfName TR = GetOrCreatePdfNameStd("TR");
            public static readonly PdfName TR2 = GetOrCreatePdfNameStd("TR2");
            public static readonly PdfName TI = GetOrCreatePdfNameStd("TI");
            public static readonly PdfName Bl = GetOrCreatePdfNameStd("Bl");
            public static readonly PdfName Fo = GetOrCreatePdfNameStd("Fo");
            public static readonly PdfName TP = GetOrCreatePdfNameStd("TP");
            public static readonly PdfName FRM = GetOrCreatePdfNameStd("FRM");
            public static readonly PdfName X = GetOrCreatePdfNameStd("X");
            public static readonly PdfName Limits = GetOrCreatePdfNameStd("Limits");
            public static readonly PdfName NeedAppearances = GetOrCreatePdfNameStd("NeedAppearances");
            public static readonly PdfName CMapName = GetOrCreatePdfNameStd("CMapName");
            public static readonly PdfName CMapType = GetOrCreatePdfNameStd("CMapType");
            public static readonly PdfName WMode = GetOrCreatePdfNameStd("WMode");
            public static readonly PdfName LC = GetOrCreatePdfNameStd("LC");
            public static readonly PdfName SpiderInfo = GetOrCreatePdfNameStd("SpiderInfo");
            public static readonly PdfName PZ = GetOrCreatePdfNameStd("PZ");
            public static readonly PdfName Reason = GetOrCreatePdfNameStd("Reason");
            public static readonly PdfName ContactInfo = GetOrCreatePdfNameStd("ContactInfo");
            public static readonly PdfName RadPdfCustomData = GetOrCreatePdfNameStd("RadPdfCustomData");
            public static readonly PdfName PageDirection = GetOrCreatePdfNameStd("PageDirection");
            public static readonly PdfName HRes = GetOrCreatePdfNameStd("HRes");
            public static readonly PdfName VRes = GetOrCreatePdfNameStd("VRes");
            public static readonly PdfName TRN = GetOrCreatePdfNameStd("TRN");
            public static readonly PdfName J = GetOrCreatePdfNameStd("J");
            public static readonly PdfName MRC = GetOrCreatePdfNameStd("MRC");
            public static readonly PdfName PSL = GetOrCreatePdfNameStd("PSL");
            public static readonly PdfName Layer = GetOrCreatePdfNameStd("Layer");
            public static readonly PdfName GcProps = GetOrCreatePdfNameStd("GcProps");
            /// <summary>
            /// Lowercase counterpart of "Type"; a separate pooled instance.
            /// </summary>
            public static readonly PdfName type = GetOrCreatePdfNameStd("type");
            public static readonly PdfName placeholder = GetOrCreatePdfNameStd("placeholder");
            /// <summary>
            /// Lowercase counterpart of "Pattern"; a separate pooled instance.
            /// </summary>
            public static readonly PdfName pattern = GetOrCreatePdfNameStd("pattern");
            public static readonly PdfName validationmessage = GetOrCreatePdfNameStd("validationmessage");
            public static readonly PdfName validateoninput = GetOrCreatePdfNameStd("validateoninput");
            public static readonly PdfName autocomplete = GetOrCreatePdfNameStd("autocomplete");
            public static readonly PdfName defaultvalue = GetOrCreatePdfNameStd("defaultvalue");
            public static readonly PdfName OneVisionSourceFileName = GetOrCreatePdfNameStd("OneVisionSourceFileName");
            public static readonly PdfName OneVisionQueueName = GetOrCreatePdfNameStd("OneVisionQueueName");
            public static readonly PdfName OneVisionDongleID = GetOrCreatePdfNameStd("OneVisionDongleID");
            public static readonly PdfName Prop_Build = GetOrCreatePdfNameStd("Prop_Build");
            public static readonly PdfName App = GetOrCreatePdfNameStd("App");
            public static readonly PdfName OS = GetOrCreatePdfNameStd("OS");
            public static readonly PdfName REx = GetOrCreatePdfNameStd("REx");
            public static readonly PdfName TrustedMode = GetOrCreatePdfNameStd("TrustedMode");
            public static readonly PdfName Date = GetOrCreatePdfNameStd("Date");
            public static readonly PdfName PubSec = GetOrCreatePdfNameStd("PubSec");
            public static readonly PdfName NonEFontNoWarn = GetOrCreatePdfNameStd("NonEFontNoWarn");
            public static readonly PdfName IPAPGothic = GetOrCreatePdfNameStd("IPAPGothic");
            public static readonly PdfName IPAexGothic = GetOrCreatePdfNameStd("IPAexGothic");
            public static readonly PdfName Impact = GetOrCreatePdfNameStd("Impact");
            public static readonly PdfName ImprintMTShadow = GetOrCreatePdfNameStd("ImprintMTShadow");
            public static readonly PdfName InformalRoman = GetOrCreatePdfNameStd("InformalRoman");
            public static readonly PdfName OutputCondition = GetOrCreatePdfNameStd("OutputCondition");
            public static readonly PdfName HideMenubar = GetOrCreatePdfNameStd("HideMenubar");
            public static readonly PdfName HideWindowUI = GetOrCreatePdfNameStd("HideWindowUI");
            public static readonly PdfName DefaultGray = GetOrCreatePdfNameStd("DefaultGray");
            public static readonly PdfName DefaultRGB = GetOrCreatePdfNameStd("DefaultRGB");
            public static readonly PdfName WinCharSet = GetOrCreatePdfNameStd("WinCharSet");
            public static readonly PdfName Style = GetOrCreatePdfNameStd("Style");
            public static readonly PdfName Panose = GetOrCreatePdfNameStd("Panose");
            public static readonly PdfName Fg = GetOrCreatePdfNameStd("Fg");
            public static readonly PdfName BitsPerCoordinate = GetOrCreatePdfNameStd("BitsPerCoordinate");
            public static readonly PdfName BitsPerFlag = GetOrCreatePdfNameStd("BitsPerFlag");
            public static readonly PdfName CreatorInfo = GetOrCreatePdfNameStd("CreatorInfo");
            /// <summary>
            /// Counterpart of "Subtype"; the uppercase 'T' makes it a different byte sequence and a
            /// separate entry.
            /// </summary>
            public static readonly PdfName SubType = GetOrCreatePdfNameStd("SubType");
            public static readonly PdfName pgfprgb = GetOrCreatePdfNameStd("pgfprgb");
            public static readonly PdfName GS_HOMAN = GetOrCreatePdfNameStd("GS_HOMAN");
            public static readonly PdfName SimSun = GetOrCreatePdfNameStd("SimSun");
            public static readonly PdfName Illustrator = GetOrCreatePdfNameStd("Illustrator");
            public static readonly PdfName Process = GetOrCreatePdfNameStd("Process");
            public static readonly PdfName Components = GetOrCreatePdfNameStd("Components");
            public static readonly PdfName ImageName = GetOrCreatePdfNameStd("ImageName");
            public static readonly PdfName ProcSets = GetOrCreatePdfNameStd("ProcSets");
            public static readonly PdfName LJ = GetOrCreatePdfNameStd("LJ");
            public static readonly PdfName LW = GetOrCreatePdfNameStd("LW");
            public static readonly PdfName ML = GetOrCreatePdfNameStd("ML");
            public static readonly PdfName IsMap = GetOrCreatePdfNameStd("IsMap");
            public static readonly PdfName AdobePhotoshop = GetOrCreatePdfNameStd("AdobePhotoshop");
            public static readonly PdfName Blend = GetOrCreatePdfNameStd("Blend");
            public static readonly PdfName ColorTransform = GetOrCreatePdfNameStd("ColorTransform");
            public static readonly PdfName HSamples = GetOrCreatePdfNameStd("HSamples");
            public static readonly PdfName QFactor = GetOrCreatePdfNameStd("QFactor");
            public static readonly PdfName VSamples = GetOrCreatePdfNameStd("VSamples");
            public static readonly PdfName TimesNewRomanPSMT = GetOrCreatePdfNameStd("TimesNewRomanPSMT");
            public static readonly PdfName OverlayText = GetOrCreatePdfNameStd("OverlayText");
            public static readonly PdfName Repeat = GetOrCreatePdfNameStd("Repeat");
            public static readonly PdfName NuanRGB = GetOrCreatePdfNameStd("NuanRGB");
            public static readonly PdfName Header = GetOrCreatePdfNameStd("Header");
            public static readonly PdfName Footer = GetOrCreatePdfNameStd("Footer");
            public static readonly PdfName CSP = GetOrCreatePdfNameStd("CSP");
            public static readonly PdfName PaperPortPageTitleStream = GetOrCreatePdfNameStd("PaperPortPageTitleStream");
            public static readonly PdfName MxWidth = GetOrCreatePdfNameStd("MxWidth");
            public static readonly PdfName Document = GetOrCreatePdfNameStd("Document");
            public static readonly PdfName Msg = GetOrCreatePdfNameStd("Msg");
            public static readonly PdfName Signature = GetOrCreatePdfNameStd("Signature");
            public static readonly PdfName Data = GetOrCreatePdfNameStd("Data");
            public static readonly PdfName TiBo = GetOrCreatePdfNameStd("TiBo");
            public static readonly PdfName DataPrep = GetOrCreatePdfNameStd("DataPrep");
            public static readonly PdfName PMD = GetOrCreatePdfNameStd("PMD");
            public static readonly PdfName Color = GetOrCreatePdfNameStd("Color");
            public static readonly PdfName Visible = GetOrCreatePdfNameStd("Visible");
            public static readonly PdfName Editable = GetOrCreatePdfNameStd("Editable");
            public static readonly PdfName Dimmed = GetOrCreatePdfNameStd("Dimmed");
            public static readonly PdfName Preview = GetOrCreatePdfNameStd("Preview");
            public static readonly PdfName Printed = GetOrCreatePdfNameStd("Printed");
            public static readonly PdfName FontMatrix = GetOrCreatePdfNameStd("FontMatrix");
            public static readonly PdfName CharProcs = GetOrCreatePdfNameStd("CharProcs");
            public static readonly PdfName DocChecksum = GetOrCreatePdfNameStd("DocChecksum");
            public static readonly PdfName NonFullScreenPageMode = GetOrCreatePdfNameStd("NonFullScreenPageMode");
            /// <summary>
            /// Single lowercase letters get the Letter prefix in their field names, while the
            /// stored name is just the one letter; LetterA holds "a", and the field A holds "A".
            /// </summary>
            public static readonly PdfName LetterA = GetOrCreatePdfNameStd("a");
            public static readonly PdfName LetterE = GetOrCreatePdfNameStd("e");
            public static readonly PdfName LetterF = GetOrCreatePdfNameStd("f");
            public static readonly PdfName Y = GetOrCreatePdfNameStd("Y");
            public static readonly PdfName Z = GetOrCreatePdfNameStd("Z");
            public static readonly PdfName LetterB = GetOrCreatePdfNameStd("b");
            public static readonly PdfName LetterC = GetOrCreatePdfNameStd("c");
            public static readonly PdfName LetterD = GetOrCreatePdfNameStd("d");
            public static readonly PdfName LetterG = GetOrCreatePdfNameStd("g");
            public static readonly PdfName LetterH = GetOrCreatePdfNameStd("h");
            public static readonly PdfName LetterI = GetOrCreatePdfNameStd("i");
            public static readonly PdfName LetterJ = GetOrCreatePdfNameStd("j");
            public static readonly PdfName LetterK = GetOrCreatePdfNameStd("k");
            public static readonly PdfName LetterL = GetOrCreatePdfNameStd("l");
            public static readonly PdfName LetterM = GetOrCreatePdfNameStd("m");
            public static readonly PdfName LetterN = GetOrCreatePdfNameStd("n");
            public static readonly PdfName LetterO = GetOrCreatePdfNameStd("o");
            public static readonly PdfName LetterP = GetOrCreatePdfNameStd("p");
            public static readonly PdfName LetterQ = GetOrCreatePdfNameStd("q");
            public static readonly PdfName LetterR = GetOrCreatePdfNameStd("r");
            public static readonly PdfName LetterS = GetOrCreatePdfNameStd("s");
            public static readonly PdfName LetterT = GetOrCreatePdfNameStd("t");
            public static readonly PdfName LetterU = GetOrCreatePdfNameStd("u");
            public static readonly PdfName LetterV = GetOrCreatePdfNameStd("v");
            public static readonly PdfName LetterW = GetOrCreatePdfNameStd("w");
            public static readonly PdfName LetterY = GetOrCreatePdfNameStd("y");
            public static readonly PdfName LetterX = GetOrCreatePdfNameStd("x");
            public static readonly PdfName LetterZ = GetOrCreatePdfNameStd("z");
            public static readonly PdfName CreatorTool = GetOrCreatePdfNameStd("CreatorTool");
            public static readonly PdfName ViewArea = GetOrCreatePdfNameStd("ViewArea");
            public static readonly PdfName ViewClip = GetOrCreatePdfNameStd("ViewClip");
            public static readonly PdfName PrintArea = GetOrCreatePdfNameStd("PrintArea");
            public static readonly PdfName PrintClip = GetOrCreatePdfNameStd("PrintClip");
            public static readonly PdfName Duplex = GetOrCreatePdfNameStd("Duplex");
            public static readonly PdfName PickTrayByPDFSize = GetOrCreatePdfNameStd("PickTrayByPDFSize");
            public static readonly PdfName NxGS = GetOrCreatePdfNameStd("NxGS");
            public static readonly PdfName RoleMap = GetOrCreatePdfNameStd("RoleMap");
            public static readonly PdfName ParentTree = GetOrCreatePdfNameStd("ParentTree");
            public static readonly PdfName ParentTreeNextKey = GetOrCreatePdfNameStd("ParentTreeNextKey");
            public static readonly PdfName DLI = GetOrCreatePdfNameStd("DLI");
            public static readonly PdfName Platform = GetOrCreatePdfNameStd("Platform");
            public static readonly PdfName DLI_Copyright = GetOrCreatePdfNameStd("DLI_Copyright");
            public static readonly PdfName Optio_Server = GetOrCreatePdfNameStd("Optio_Server");
            public static readonly PdfName BEI = GetOrCreatePdfNameStd("BEI");
            public static readonly PdfName PDFVersion = GetOrCreatePdfNameStd("PDFVersion");
            public static readonly PdfName DocMDP = GetOrCreatePdfNameStd("DocMDP");
            public static readonly PdfName Page = GetOrCreatePdfNameStd("Page");
            public static readonly PdfName JT = GetOrCreatePdfNameStd("JT");
            public static readonly PdfName Infix = GetOrCreatePdfNameStd("Infix");
            public static readonly PdfName Changes = GetOrCreatePdfNameStd("Changes");
            public static readonly PdfName GridDivisions = GetOrCreatePdfNameStd("GridDivisions");
            public static readonly PdfName GridSpacing = GetOrCreatePdfNameStd("GridSpacing");
            public static readonly PdfName IceniSetup = GetOrCreatePdfNameStd("IceniSetup");
            public static readonly PdfName MaxRENREVO = GetOrCreatePdfNameStd("MaxRENREVO");
            public static readonly PdfName NamedStyles = GetOrCreatePdfNameStd("NamedStyles");
            public static readonly PdfName Para = GetOrCreatePdfNameStd("Para");
            public static readonly PdfName ShowGrid = GetOrCreatePdfNameStd("ShowGrid");
            public static readonly PdfName ShowGuides = GetOrCreatePdfNameStd("ShowGuides");
            public static readonly PdfName SnapToGrid = GetOrCreatePdfNameStd("SnapToGrid");
            public static readonly PdfName UserRestrictions = GetOrCreatePdfNameStd("UserRestrictions");
            public static readonly PdfName FIDArray = GetOrCreatePdfNameStd("FIDArray");
            public static readonly PdfName RENREVOArray = GetOrCreatePdfNameStd("RENREVOArray");
            public static readonly PdfName Margins = GetOrCreatePdfNameStd("Margins");
            public static readonly PdfName ICNAppName = GetOrCreatePdfNameStd("ICNAppName");
            public static readonly PdfName ICNAppPlatform = GetOrCreatePdfNameStd("ICNAppPlatform");
            public static readonly PdfName ICNAppVersion = GetOrCreatePdfNameStd("ICNAppVersion");
            public static readonly PdfName EndIndent = GetOrCreatePdfNameStd("EndIndent");
            public static readonly PdfName StartIndent = GetOrCreatePdfNameStd("StartIndent");
            public static readonly PdfName TextAlign = GetOrCreatePdfNameStd("TextAlign");
            public static readonly PdfName TextIndent = GetOrCreatePdfNameStd("TextIndent");
            public static readonly PdfName LeadingMode = GetOrCreatePdfNameStd("LeadingMode");
            public static readonly PdfName SpaceAfter = GetOrCreatePdfNameStd("SpaceAfter");
            public static readonly PdfName Weight = GetOrCreatePdfNameStd("Weight");
            public static readonly PdfName Accessibility = GetOrCreatePdfNameStd("Accessibility");
            public static readonly PdfName XFA = GetOrCreatePdfNameStd("XFA");
            public static readonly PdfName SPDF = GetOrCreatePdfNameStd("SPDF");
            public static readonly PdfName MSGothic = GetOrCreatePdfNameStd("MSGothic");
            public static readonly PdfName MSMincho = GetOrCreatePdfNameStd("MSMincho");
            public static readonly PdfName MSPMincho = GetOrCreatePdfNameStd("MSPMincho");
            public static readonly PdfName MSReferenceSansSerif = GetOrCreatePdfNameStd("MSReferenceSansSerif");
            public static readonly PdfName MSReferenceSpecialty = GetOrCreatePdfNameStd("MSReferenceSpecialty");
            public static readonly PdfName MSUIGothic = GetOrCreatePdfNameStd("MSUIGothic");
            public static readonly PdfName Wingdings = GetOrCreatePdfNameStd("Wingdings");
            public static readonly PdfName ProductType = GetOrCreatePdfNameStd("ProductType");
            public static readonly PdfName Brand = GetOrCreatePdfNameStd("Brand");
            public static readonly PdfName IsRegister = GetOrCreatePdfNameStd("IsRegister");
            public static readonly PdfName NoCaculate = GetOrCreatePdfNameStd("NoCaculate");
            public static readonly PdfName PMingLiU = GetOrCreatePdfNameStd("PMingLiU");
            public static readonly PdfName EncodedByteAlign = GetOrCreatePdfNameStd("EncodedByteAlign");
            public static readonly PdfName EndOfLine = GetOrCreatePdfNameStd("EndOfLine");
            public static readonly PdfName MetadataDate = GetOrCreatePdfNameStd("MetadataDate");
            public static readonly PdfName ContentTypeId = GetOrCreatePdfNameStd("ContentTypeId");
            public static readonly PdfName Quality = GetOrCreatePdfNameStd("Quality");
            public static readonly PdfName FN = GetOrCreatePdfNameStd("FN");
            public static readonly PdfName Search = GetOrCreatePdfNameStd("Search");
            public static readonly PdfName OPI = GetOrCreatePdfNameStd("OPI");
            public static readonly PdfName FAAAAI = GetOrCreatePdfNameStd("FAAAAI");
            public static readonly PdfName PCSp = GetOrCreatePdfNameStd("PCSp");
            public static readonly PdfName CSp = GetOrCreatePdfNameStd("CSp");
            public static readonly PdfName CSpg = GetOrCreatePdfNameStd("CSpg");
            public static readonly PdfName GSa = GetOrCreatePdfNameStd("GSa");
            public static readonly PdfName AIType = GetOrCreatePdfNameStd("AIType");
            public static readonly PdfName ZaDi = GetOrCreatePdfNameStd("ZaDi");
            public static readonly PdfName Zoom = GetOrCreatePdfNameStd("Zoom");
            /// <summary>
            /// Lowercase counterpart of "Max"; registered separately.
            /// </summary>
            public static readonly PdfName max = GetOrCreatePdfNameStd("max");
            public static readonly PdfName min = GetOrCreatePdfNameStd("min");
            public static readonly PdfName Locked = GetOrCreatePdfNameStd("Locked");
            /// <summary>
            /// The stored bytes here are the letters of the word, not a space byte, so no escaping
            /// applies; a real space byte in a name would be escaped by the encoding helpers.
            /// </summary>
            public static readonly PdfName space = GetOrCreatePdfNameStd("space");
            public static readonly PdfName ampersand = GetOrCreatePdfNameStd("ampersand");
            public static readonly PdfName parenleft = GetOrCreatePdfNameStd("parenleft");
            public static readonly PdfName parenright = GetOrCreatePdfNameStd("parenright");
            public static readonly PdfName comma = GetOrCreatePdfNameStd("comma");
            public static readonly PdfName hyphen = GetOrCreatePdfNameStd("hyphen");
            public static readonly PdfName period = GetOrCreatePdfNameStd("period");
            public static readonly PdfName slash = GetOrCreatePdfNameStd("slash");
            /// <summary>
            /// Like the other spelled-out names in this run, the bytes are the letters of the word,
            /// not a digit.
            /// </summary>
            public static readonly PdfName zero = GetOrCreatePdfNameStd("zero");
            public static readonly PdfName one = GetOrCreatePdfNameStd("one");
            public static readonly PdfName two = GetOrCreatePdfNameStd("two");
            public static readonly PdfName three = GetOrCreatePdfNameStd("three");
            public static readonly PdfName four = GetOrCreatePdfNameStd("four");
            public static readonly PdfName five = GetOrCreatePdfNameStd("five");
            public static readonly PdfName six = GetOrCreatePdfNameStd("six");
            public static readonly PdfName seven = GetOrCreatePdfNameStd("seven");
            public static readonly PdfName eight = GetOrCreatePdfNameStd("eight");
            public static readonly PdfName nine = GetOrCreatePdfNameStd("nine");
            public static readonly PdfName colon = GetOrCreatePdfNameStd("colon");
            public static readonly PdfName at = GetOrCreatePdfNameStd("at");
            public static readonly PdfName StampId = GetOrCreatePdfNameStd("StampId");
            public static readonly PdfName Base = GetOrCreatePdfNameStd("Base");
            public static readonly PdfName State = GetOrCreatePdfNameStd("State");
            public static readonly PdfName StateModel = GetOrCreatePdfNameStd("StateModel");
            public static readonly PdfName HeOb = GetOrCreatePdfNameStd("HeOb");
            public static readonly PdfName DGAPChanges = GetOrCreatePdfNameStd("DGAPChanges");
            public static readonly PdfName ADBE_FillSignInfo = GetOrCreatePdfNameStd("ADBE_FillSignInfo");
            public static readonly PdfName Century = GetOrCreatePdfNameStd("Century");
            public static readonly PdfName Sound = GetOrCreatePdfNameStd("Sound");
            public static readonly PdfName Left = GetOrCreatePdfNameStd("Left");
            public static readonly PdfName Pagenumber = GetOrCreatePdfNameStd("Pagenumber");
            public static readonly PdfName Top = GetOrCreatePdfNameStd("Top");
            public static readonly PdfName InDesign = GetOrCreatePdfNameStd("InDesign");
            public static readonly PdfName DocumentID = GetOrCreatePdfNameStd("DocumentID");
            public static readonly PdfName NumberofPages = GetOrCreatePdfNameStd("NumberofPages");
            public static readonly PdfName OriginalDocumentID = GetOrCreatePdfNameStd("OriginalDocumentID");
            public static readonly PdfName PageUIDList = GetOrCreatePdfNameStd("PageUIDList");
            public static readonly PdfName PageWidthList = GetOrCreatePdfNameStd("PageWidthList");
            public static readonly PdfName Ebrima = GetOrCreatePdfNameStd("Ebrima");
            public static readonly PdfName Haettenschweiler = GetOrCreatePdfNameStd("Haettenschweiler");
            public static readonly PdfName Lato = GetOrCreatePdfNameStd("Lato");
            public static readonly PdfName TwCenMT = GetOrCreatePdfNameStd("TwCenMT");
            public static readonly PdfName ArialNarrow = GetOrCreatePdfNameStd("ArialNarrow");
            public static readonly PdfName CourierStd = GetOrCreatePdfNameStd("CourierStd");
            public static readonly PdfName Raavi = GetOrCreatePdfNameStd("Raavi");
            public static readonly PdfName removed = GetOrCreatePdfNameStd("removed");
            public static readonly PdfName FixedPrint = GetOrCreatePdfNameStd("FixedPrint");
            public static readonly PdfName UCR = GetOrCreatePdfNameStd("UCR");
            public static readonly PdfName UCR2 = GetOrCreatePdfNameStd("UCR2");
            public static readonly PdfName FullPage = GetOrCreatePdfNameStd("FullPage");
            public static readonly PdfName MSPGothic = GetOrCreatePdfNameStd("MSPGothic");
            public static readonly PdfName rgid = GetOrCreatePdfNameStd("rgid");
            /// <summary>
            /// Lowercase counterpart of "Square"; a separate pooled instance.
            /// </summary>
            public static readonly PdfName square = GetOrCreatePdfNameStd("square");
            public static readonly PdfName triangle = GetOrCreatePdfNameStd("triangle");
            public static readonly PdfName striangle = GetOrCreatePdfNameStd("striangle");
            public static readonly PdfName BaseState = GetOrCreatePdfNameStd("BaseState");
            public static readonly PdfName EFF = GetOrCreatePdfNameStd("EFF");
            /// <summary>
            /// When adding a name, append it anywhere in this list with a string not already
            /// present; an exact duplicate makes the Std initializer throw.
            /// </summary>
            public static readonly PdfName NumCopies = GetOrCreatePdfNameStd("NumCopies");
        }
#pragma warning restore CS1591

        /// <summary>
        ///   Creates a new instance of <see cref="PdfName"/> class using the specified byte array.</summary>
        /// <param name="value">
        ///   A byte array that holds the name without the '/' prefix.</param>
        /// <exception cref="System.ArgumentException">
        ///   The value is null.</exception>
        public PdfName(byte[] value)
        {
            // Null is rejected up front, so every instance has a non-null Data2, which
            // GetHashCode, Equals, Count and the indexer rely on without checks. The array itself
            // is stored, not copied.
            if (value == null)
            {
                throw new ArgumentException("value");
            }
            Data2 = value;

        }

        /// <summary>
        /// Builds a name from a slice of a larger buffer by copying the length bytes that start at
        /// offset, so the new name does not share the caller's buffer.
        /// </summary>
        public PdfName(byte[] value, int offset, int length)
        {
            if (value == null)
            {
                throw new ArgumentException("value");
            }
            // A negative length is rejected with ArgumentException; an offset or length that runs
            // past the array is rejected by Buffer.BlockCopy with an ArgumentException of its own.
            if (length < 0)
            {
                throw new ArgumentException("length");
            }
            // A zero-length slice uses BitFlags.kpk and returns before the copy, so no new array
            // is made for it.
            if (length == 0)
            {
                Data2 = BitFlags.kpk;
                return;
            }

            // Allocates exactly length bytes; Count then equals length. Example: value holding
            // "/Type " with offset 1 and length 4 gives a four-byte name equal to Std.Type.
            Data2 = new byte[length];

            Buffer.BlockCopy(value, offset, Data2, 0, length);
        }

        /// <summary>
        ///   Creates a new instance of <see cref="PdfName"/> class using the specified string.</summary>
        /// <param name="value">
        ///   The string that contains the name without the '/' prefix.</param>
        public PdfName(string value)
        {
            // Unlike the byte-array constructors, null does not throw here: null and "" both take
            // BitFlags.kpk and produce a zero-length name.
            if (string.IsNullOrEmpty(value))
            {
                Data2 = BitFlags.kpk;
                return;
            }
            // The string is turned into bytes by BitFlags.q, the same call GetOrCreatePdfNameStd
            // uses, so new PdfName("Font") holds the same bytes as Std.Font and compares equal to
            // it. It is still a separate object, because this constructor never consults the pool.
            Data2 = BitFlags.q(value);
        }

        /// <summary>
        /// Registers one predefined name: converts the string with BitFlags.q, computes its key,
        /// appends a new StdPdfName to that key's list, and returns it. Called from the Std field
        /// initializers.
        /// </summary>
        static StdPdfName GetOrCreatePdfNameStd(string str)
        {
            var bytes = BitFlags.q(str);
            // The key is computed over the whole array and its length, the same way StdPdfName
            // computes its cached Hash, so the dictionary key and the instance's hash code agree.
            var hash = BitFlags.n(bytes, bytes.Length);
            List<StdPdfName> list;
            // The first name with a given key creates the list; there is nothing to check for
            // duplicates yet.
            if (!s_pdfNamePool.TryGetValue(hash, out list))
            {
                list = new List<StdPdfName>();
                s_pdfNamePool.Add(hash, list);
            }
            else
            {
                // A later name under an existing key is checked against every entry already filed
                // there, because different names can share a key and only exact byte matches count
                // as duplicates.
                foreach (var i in list)
                {
                    // When BitFlags.au returns true for an existing entry's bytes and the new
                    // bytes, registration stops with an exception whose message shows the existing
                    // name through ToString, for example "/Type". Thrown from a Std initializer,
                    // it makes the Std class fail to initialize.
                    if (BitFlags.au(i.Data2, bytes))
                        throw new Exception(string.Format("The StandardPdfName [{0}] already registered.", i));
                }
            }
            // The new StdPdfName keeps the freshly made array from BitFlags.q as its Data2, so no
            // outside caller holds a reference to the bytes of a pooled name.
            var str2 = new StdPdfName(bytes);
            list.Add(str2);
            return str2;
        }

        /// <summary>
        /// Reports whether no two entries in the list are equal, comparing every pair once. That is
        /// n*(n-1)/2 comparisons: 4 names take 6. Comparison goes through ==, so equality is by
        /// content. Two null entries count as a duplicate, a null and a non-null entry do not, and
        /// an empty list returns true.
        /// </summary>
        public static bool AreAllPdfNamesUnique(IList<PdfName> names)
        {
            for (int i = 0; i < names.Count; i++)
            {
                var name = names[i];
                // Starting j at i + 1 skips comparing an entry with itself and avoids checking a
                // pair twice.
                for (int j = i + 1; j < names.Count; j++)
                {
                    // == resolves to object.Equals, which handles nulls and otherwise calls the
                    // virtual Equals, so a pooled name and a plain name with the same bytes are
                    // reported as duplicates.
                    if (names[j] == name)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True for null or for a name with no bytes. Count is the array length and cannot be
        /// negative, so the &lt;= test behaves like == 0.
        /// </summary>
        public static bool IsNullOrEmpty(PdfName value)
        {
            return value == null || value.Count <= 0;
        }

        /// <summary>
        ///   Creates a new instance of <see cref="PdfName"/> class.</summary>
        /// <param name="bytes">
        ///   The byte array with PdfName as text bytes.</param>
        /// <param name="length">
        ///   The length of the name.</param>
        /// <returns>
        ///   The new instance of <see cref="PdfName"/> class.</returns>
        /// <remarks>
        ///   If the length parameter is zero, returns <see cref="PdfName.Std.EmptyName"/> instance.</remarks>
        public static PdfName GetOrCreate(byte[] bytes, int length)
        {
            // Zero length returns the shared empty name before anything else is read, so bytes may
            // even be null in this case.
            if (length == 0)
                return Std.EmptyName;

            // The key is computed from bytes and length, the same kind of call
            // GetOrCreatePdfNameStd makes with a whole array and its length, so a slice holding a
            // predefined name lines up with that name's key.
            var hash = BitFlags.n(bytes, length);

            List<StdPdfName> list;
            // No list under this key means no predefined name can match, so a new name is built
            // from a copy of the first length bytes. If Std has not been initialized yet the pool
            // is empty and this branch is taken even for standard spellings; the result then
            // differs only in identity, because equality is by content.
            if (!s_pdfNamePool.TryGetValue(hash, out list))
                return new PdfName(bytes, 0, length);

            // Scans the entries filed under the key and returns the first one that BitFlags.av
            // accepts for the existing bytes against the first length bytes of the input. On a
            // match the pooled instance is returned and the input buffer is not retained.
            foreach (var i in list)
            {
                if (BitFlags.av(i.Data2, 0, bytes, 0, length))
                    return i;
            }

            // Same key but no matching entry, which happens when an unrelated name shares a key
            // with a pooled one: a new name is built from a copy of the slice, as in the no-list
            // case.
            return new PdfName(bytes, 0, length);
        }

        /// <summary>
        ///    Creates a new instance of <see cref="PdfName"/> class.</summary>
        /// <param name="bytes">
        ///   The byte array with PdfName as text bytes.</param>
        /// <returns>
        ///   The new instance of <see cref="PdfName"/> class.</returns>
        /// <remarks>
        ///   If the bytes length is zero, returns <see cref="PdfName.Std.EmptyName"/> instance.</remarks>
        public static PdfName GetOrCreate(byte[] bytes)
        {
            // A zero-length array returns the shared empty name. A null array is not
            // special-cased, and reading Length on it throws NullReferenceException.
            if (bytes.Length == 0)
                return Std.EmptyName;

            // Key computed over the whole array, the same way the pool's keys were built.
            var hash = BitFlags.n(bytes, bytes.Length);

            List<StdPdfName> list;
            // Unlike the overload with a length, this path wraps the caller's array without
            // copying it, so the caller must not change the array afterwards or the name changes
            // with it.
            if (!s_pdfNamePool.TryGetValue(hash, out list))
                return new PdfName(bytes);

            // On a match the pooled instance is returned and the caller's array is not retained,
            // so only non-standard names end up sharing the caller's buffer.
            foreach (var i in list)
            {
                if (BitFlags.au(i.Data2, bytes))
                    return i;
            }

            // Same key but different bytes: the caller's array is wrapped as-is, as in the no-list
            // case.
            return new PdfName(bytes);
        }

        /// <summary>
        ///    Creates a new instance of <see cref="PdfName"/> class.</summary>
        /// <param name="str">
        ///   The string with PdfName without leading '/' prefix.</param>
        /// <returns>
        ///   The new instance of <see cref="PdfName"/> class.</returns>
        /// <remarks>
        ///   If the string length is zero, returns <see cref="PdfName.Std.EmptyName"/> instance.</remarks>
        public static PdfName GetOrCreate(string str)
        {
            // Null maps to null here, whereas the byte-array overloads throw on null input and the
            // string constructor maps null to an empty name.
            if (str == null)
                return null;

            // An empty string returns the shared empty name directly instead of converting it to
            // bytes first.
            if (str.Length == 0)
                return PdfName.Std.EmptyName;

            // Converts with BitFlags.q, the same conversion used to build the pool, so a string
            // spelled exactly like a predefined name resolves to that pooled instance. The array
            // created here is freshly made, so wrapping it in a plain name shares it with no
            // caller.
            return GetOrCreate(BitFlags.q(str));
        }

        /// <summary>
        /// Decides which bytes may appear unescaped in written names: ASCII digits, lowercase and
        /// uppercase letters, and the five punctuation bytes '_', '-', '.', '+' and ','. Every
        /// other byte, including '#', '/', space and any byte above 127, returns false and is
        /// escaped by the callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsValidChar(byte c)
        {
            // Each range test is negated and combined with &&, so the byte is rejected only when
            // it falls outside every allowed range and differs from every allowed punctuation
            // byte. Example: 'q' fails the first negated test for lowercase letters, so the whole
            // condition is false and the byte is valid.
            if ((c < '0' || c > '9') && (c < 'a' || c > 'z') && (c < 'A' || c > 'Z') &&
                c != '_' && c != '-' && c != '.' && c != '+' && c != ',')
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Writes one byte into buf at i and advances i: an allowed byte takes one slot, any other
        /// byte takes three. The caller must leave at least three free slots at i, or the array
        /// write throws IndexOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void EncodeChar(byte c, byte[] buf, ref int i)
        {
            if (IsValidChar(c))
            {
                buf[i++] = c;
            }
            else
            {
                // An escaped byte is written as '#' followed by the BitFlags.kpj entries for its
                // high and low four bits.
                buf[i++] = (byte)'#';
                // The shift and mask give a value from 0 to 15, so the table is always indexed
                // within 16 entries. Example: byte 0x2F ('/') writes '#', then kpj[2], then
                // kpj[15], and advances i by 3.
                buf[i++] = BitFlags.kpj[(c >> 4) & 0x0F];
                buf[i++] = BitFlags.kpj[c & 0x0F];
            }
        }

        /// <summary>
        /// Same escaping as the array overload, appended to a StringBuilder, so there is no
        /// capacity precondition; table bytes are widened to char one by one.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void EncodeChar(byte c, StringBuilder buf)
        {
            if (IsValidChar(c))
            {
                buf.Append((char)c);
            }
            else
            {
                // The three appends produce the same three characters the array overload writes
                // for a disallowed byte.
                buf.Append('#');
                buf.Append((char)BitFlags.kpj[(c >> 4) & 0x0F]);
                buf.Append((char)BitFlags.kpj[c & 0x0F]);
            }
        }

        /// <summary>
        /// Escapes a string the same way a name is escaped and then turns every '#' into '%'. Null
        /// or empty input is returned unchanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static string EncodeAsXmlValue(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            // The initial capacity is the input length; escaping three characters for one makes
            // the builder grow when needed.
            var str = new StringBuilder(s.Length);

            for (int i = 0; i < s.Length; i++)
            {
                // The cast to byte keeps only the low 8 bits of each char, so input is expected to
                // hold characters in the 0 to 255 range.
                EncodeChar((byte)s[i], str);
            }

            // The replacement is safe to apply to the whole result: '#' is not an allowed byte, so
            // a literal '#' in the input was itself escaped, and every '#' present now starts an
            // escape. Example: "a b" becomes "a#" plus kpj[2] and kpj[0] plus "b", then the '#' is
            // replaced by '%'.
            str.Replace('#', '%');
            return str.ToString();
        }

        /// <summary>
        /// Escapes a string into name syntax without the leading '/', character by character
        /// through EncodeChar. Null or empty input is returned unchanged, and the same low-8-bit
        /// cast applies to each char.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static string EncodeAsPdfName(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            var str = new StringBuilder(s.Length);

            for (int i = 0; i < s.Length; i++)
            {
                EncodeChar((byte)s[i], str);
            }

            return str.ToString();
        }

        #region Operator

        /// <summary>
        /// object.Equals returns true for two nulls and false when only one side is null; otherwise
        /// it calls v1's virtual Equals, so the pooled reference rule or the byte comparison
        /// applies depending on v1's runtime type.
        /// </summary>
        public static bool operator ==(PdfName v1, PdfName v2)
        {
            return object.Equals(v1, v2);
        }

        /// <summary>
        /// Defined as the exact negation of ==, so the two operators stay consistent, including for
        /// null operands.
        /// </summary>
        public static bool operator !=(PdfName v1, PdfName v2)
        {
            return !object.Equals(v1, v2);
        }

        #endregion

        #region Members of PdfObject

        /// <summary>
        /// Hands the raw bytes, without the '/' prefix, to the writer as a list of bytes; how the
        /// writer emits them is up to WriteName.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void WriteTo(PdfStreamWriterBase writer)
        {
            writer.WriteName((IList<byte>)this.Data2);
        }

        #endregion

        #region Object overrides

        /// <summary>
        /// Computes the value from the whole byte array each call, the same computation StdPdfName
        /// caches, so equal names get equal hash codes whichever class they are.
        /// </summary>
        public override int GetHashCode()
        {
            return BitFlags.n(Data2, Data2.Length);
        }

        /// <summary>
        /// Byte-by-byte equality. It fails fast on null or a length mismatch, returns true for the
        /// same object, and otherwise compares position by position. Two zero-length names are
        /// equal even when they hold different arrays.
        /// </summary>
        public virtual bool Equals(PdfName value)
        {
            // The null check is on the left of ||, so value.Data2 is read only for a non-null
            // argument. Names of different lengths are unequal without scanning, so "Type" versus
            // "Types" stops here.
            if (value == null || value.Data2.Length != Data2.Length)
            {
                return false;
            }
            // The identity check comes after the length check; both are cheap, and either one can
            // end the comparison early.
            if (ReferenceEquals(this, value))
            {
                return true;
            }
            // The loop reads this side through the indexer and the other side's array directly;
            // both read the same kind of stored bytes.
            int len = Data2.Length;
            for (int i = 0; i < len; ++i)
            {
                // The first differing byte decides the result. Example: "Font" against "Form"
                // returns false at the third byte ('n' against 'r').
                if (this[i] != value.Data2[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Anything that is not a PdfName, including null, is unequal; a PdfName goes to the
        /// virtual typed Equals, which a pooled name overrides.
        /// </summary>
        public override bool Equals(object obj)
        {
            var name = obj as PdfName;
            return name != null && Equals(name);
        }

        /// <summary>
        /// Renders the name in PDF syntax with a leading '/', escaping disallowed bytes exactly as
        /// EncodeChar does. Example: bytes "A B" give "/A#" followed by kpj[2], kpj[0] and "B". The
        /// capacity is one more than the byte count, which covers a name with no escapes.
        /// </summary>
        public override string ToString()
        {
            var str = new StringBuilder(Data2.Length + 1);
            str.Append('/');
            // The loop works on bytes rather than chars, so multi-byte content is escaped one byte
            // at a time.
            foreach (var c in Data2)
            {
                if (IsValidChar(c))
                {
                    str.Append((char)c);
                }
                else
                {
                    str.Append('#');
                    str.Append((char)BitFlags.kpj[(c >> 4) & 0x0F]);
                    str.Append((char)BitFlags.kpj[c & 0x0F]);
                }
            }
            return str.ToString();
        }

        #endregion

        /// <summary>
        /// Linear scan of the bytes through LINQ's Contains, true if any byte equals item.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Contains(byte item)
        {
            return Data2.Contains(item);
        }

        /// <summary>
        /// Copies all the name's bytes into array starting at arrayIndex. Array.CopyTo throws if
        /// the target is too short from that index.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void CopyTo(byte[] array, int arrayIndex)
        {
            Data2.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Read-only indexer over the bytes; an index outside 0 to Count - 1 throws
        /// IndexOutOfRangeException from the array access.
        /// </summary>
        public byte this[int index]
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return Data2[index]; }
        }

        /// <summary>
        /// The number of bytes in the name, excluding the '/' that ToString and written output add.
        /// </summary>
        public int Count
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return Data2.Length; }
        }

        #region IPdfObject Members

        /// <summary>
        /// A name is always a direct object, which is why WriteIndirectObject below refuses to run.
        /// </summary>
        bool IPdfObject.Indirect
        {
            get { return false; }
        }

        /// <summary>
        /// Direct objects have no object ID: the getter always returns PdfObjID.Empty and the
        /// setter discards any assigned value.
        /// </summary>
        PdfObjID IPdfObject.ObjID
        {
            get { return PdfObjID.Empty; }
            set { }
        }

        /// <summary>
        /// Always reports the object as loaded; assignments are ignored, so this state cannot be
        /// changed for a name.
        /// </summary>
        bool IPdfObject.WasLoaded
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Always reports the ID as generated; assignments are ignored, consistent with a name
        /// never getting a real ID.
        /// </summary>
        bool IPdfObject.ObjIDGenerated
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Reports false even for a zero-length name, so a zero-length name is not treated as empty
        /// by this property; PdfName.IsNullOrEmpty is the check that looks at the byte count.
        /// </summary>
        bool IPdfObject.Empty
        {
            get { return false; }
        }

        int IPdfObject.DocID
        {
            // Returns the fixed value Int32.MaxValue for every name regardless of which document
            // it appears in.
            get { return Int32.MaxValue; }
        }

        /// <summary>
        /// A name's bytes are not tracked for changes, so this always reports unchanged for any
        /// document.
        /// </summary>
        bool IPdfObject.IsContentChanged(EldeRaDocument doc)
        {
            return false;
        }

        /// <summary>
        /// Nothing to reset, because IsContentChanged never reports a change.
        /// </summary>
        void IPdfObject.ResetContentChanged(EldeRaDocument doc) { }

        /// <summary>
        /// Merging reuses the same instance instead of cloning it, so one name object, pooled or
        /// not, can appear in several documents.
        /// </summary>
        IPdfObject IPdfObject.CloneForMerge(MergeDocumentsData data)
        {
            return this;
        }

        /// <summary>
        /// Writing a name in place goes straight to WriteTo, which passes the bytes to the writer's
        /// WriteName.
        /// </summary>
        void IPdfObject.Write(PdfStreamWriterBase writer)
        {
            WriteTo(writer);
        }

        /// <summary>
        /// Always throws InvalidOperationException: a name is never indirect, so it has no
        /// standalone object body to write.
        /// </summary>
        void IPdfObject.WriteIndirectObject(PdfDocStreamWriter writer)
        {
            throw new InvalidOperationException();
        }

        #endregion

        /// <summary>
        /// A name is its own IPdfName, so code that accepts IPdfName can get the PdfName back
        /// without a conversion.
        /// </summary>
        PdfName IPdfName.Name
        {
            get { return this; }
        }

        /// <summary>
        /// Non-generic enumeration yields the bytes boxed as objects, straight from the array's
        /// enumerator.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Data2.GetEnumerator();
        }

        /// <summary>
        /// Generic enumeration over the bytes, in the same order as the indexer, obtained by
        /// casting the array to IEnumerable&lt;byte&gt;.
        /// </summary>
        System.Collections.Generic.IEnumerator<byte> System.Collections.Generic.IEnumerable<byte>.GetEnumerator()
        {
            return ((IEnumerable<byte>)Data2).GetEnumerator();
        }
    }
}
