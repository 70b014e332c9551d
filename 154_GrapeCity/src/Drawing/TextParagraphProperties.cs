/*
 * Models one DrawingML paragraph-properties element, such as defPPr or lvl1PPr to lvl9PPr, and
 * moves it between XML and fields. Import reads the attributes first, converting margins and
 * indent from EMUs to pixels. It then walks the child elements up to an end tag, handing spacing
 * to TextSpacing, bullets to BulletSettings and ImageBrush, tab stops to TabStop and default run
 * formatting to TextFormat. Export writes the element back, mostly with attributes that hold
 * non-default values, followed by spacing, bullet font, bullet, tab list and, on request, default
 * run properties. ResetExportCache clears the bullet picture's hyperlink SharedID.
 */
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing
{
    internal sealed class TextParagraphProperties : IMediaContainer
    {
        /// <summary>
        /// Left margin, right margin and indent hold whatever Import stored after EmusToPixels.
        /// Export writes them as they are and skips zero.
        /// </summary>
        private int _marL;
        private int _marR;
        /// <summary>
        /// Outline level. The IndentLevel setter keeps it within 0 to 8, but Import stores the lvl
        /// attribute without a range check.
        /// </summary>
        private int _lvl;
        private int _indent;
        internal TextAlign _textAlign;
        /// <summary>
        /// Default tab size, stored and written as the raw integer read from defTabSz.
        /// </summary>
        private int _defTabSz;
        private bool _rtl;
        private bool _eaLnBrk;
        private TextFontAlign _fontAlgn;
        private bool _latinLnBrk;
        private bool _hangingPunct;
        /// <summary>
        /// Line spacing and space before and after. TextSpacing.Empty means unset and exports
        /// nothing.
        /// </summary>
        private TextSpacing _lnSpc;
        private TextSpacing _spcBef;
        private TextSpacing _spcAft;
        private SchemeColor _bulletColor;
        /// <summary>
        /// Set from buSzPct or buSzPts, and reset to Empty by buSzTx.
        /// </summary>
        private TextSpacing _bulletSizePercent;
        private SchemeColor _bulletColorAssignmentManner;
        /// <summary>
        /// Bullet font. It is written as buFont only when it is not the default font.
        /// </summary>
        private TextFont _buFont;
        private BulletSettings _bullet;
        /// <summary>
        /// Tab stops in the order they were read. Export writes the first _size entries of the
        /// inner array.
        /// </summary>
        private DynamicArray<TabStop> _tabLst;
        /// <summary>
        /// Chooses the element name on export when no explicit name is passed. An unlisted value
        /// makes Export write nothing.
        /// </summary>
        internal TextParagraphPropertiesType ParagraphType;
        /// <summary>
        /// Null until a defRPr child is read. Export writes it only when the caller asks for
        /// defaults.
        /// </summary>
        internal TextFormat _defaultTextRunProperties;

        /// <summary>
        /// Copies every field from other. Only the default run properties get a fresh Clone; the
        /// rest, including the tab list and bullet, are assigned directly.
        /// </summary>
        internal TextParagraphProperties(TextParagraphProperties other)
        {
            _buFont = other._buFont;
            _bulletColor = other._bulletColor;
            _bulletColorAssignmentManner = other._bulletColorAssignmentManner;
            _bullet = other._bullet;
            _bulletSizePercent = other._bulletSizePercent;
            _defTabSz = other._defTabSz;
            // A null source leaves this copy's default run properties null instead of calling
            // Clone on null.
            if (other._defaultTextRunProperties != null)
            {
                _defaultTextRunProperties = other._defaultTextRunProperties.Clone();
            }
            _eaLnBrk = other._eaLnBrk;
            _fontAlgn = other._fontAlgn;
            _hangingPunct = other._hangingPunct;
            _indent = other._indent;
            _lvl = other._lvl;
            _latinLnBrk = other._latinLnBrk;
            _lnSpc = other._lnSpc;
            _marL = other._marL;
            _marR = other._marR;
            _rtl = other._rtl;
            _spcAft = other._spcAft;
            _spcBef = other._spcBef;
            _tabLst = other._tabLst;
            _textAlign = other._textAlign;
            ParagraphType = other.ParagraphType;
        }

        /// <summary>
        /// Goes through the copy constructor, so the same copying rules apply.
        /// </summary>
        internal TextParagraphProperties Clone()
        {
            return new TextParagraphProperties(this);
        }

        /// <summary>
        /// New instances start left-aligned, with the built-in bullet font and no tab stops.
        /// Spacing fields start as Empty (NaN), which Export treats as "not set".
        /// </summary>
        public TextParagraphProperties()
        {
            _lnSpc = _spcBef = _spcAft = TextSpacing.Empty;
            _tabLst = new DynamicArray<TabStop>(0);
            _buFont = TextFont.DefaultFont;
            _textAlign = TextAlign.Left;
        }

        public TextFormat DefaultFormat
        {
            get
            {
                return _defaultTextRunProperties;
            }
        }

        public int IndentLevel
        {
            get
            {
                return _lvl;
            }
            set
            {
                // Values outside 0 to 8 are dropped without error, so setting 9 or -1 leaves the
                // level unchanged.
                if (value < 0 || value > 8)
                {
                    return;
                }
                _lvl = value;
            }
        }

        /// <summary>
        /// Writes one element, named by name when it is given and otherwise by ParagraphType.
        /// XmlWriter needs every attribute before any child content, so all attributes come first.
        /// The children follow in the order spacing, bullet font, bullet, tab list, default run
        /// properties. rImageId is passed by reference through the bullet and run-property writers.
        /// </summary>
        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, bool isUserShape, ref int rImageId, string name = null, bool isDefault = false)
        {
            string tag;
            if (name != null)
            {
                tag = name;
            }
            else
            {
                switch (ParagraphType)
                {
                    case TextParagraphPropertiesType.defPPr:
                        tag = "defPPr";
                        break;
                    case TextParagraphPropertiesType.lvl1PPr:
                        tag = "lvl1PPr";
                        break;
                    case TextParagraphPropertiesType.lvl2PPr:
                        tag = "lvl2PPr";
                        break;
                    case TextParagraphPropertiesType.lvl3PPr:
                        tag = "lvl3PPr";
                        break;
                    case TextParagraphPropertiesType.lvl4PPr:
                        tag = "lvl4PPr";
                        break;
                    case TextParagraphPropertiesType.lvl5PPr:
                        tag = "lvl5PPr";
                        break;
                    case TextParagraphPropertiesType.lvl6PPr:
                        tag = "lvl6PPr";
                        break;
                    case TextParagraphPropertiesType.lvl7PPr:
                        tag = "lvl7PPr";
                        break;
                    case TextParagraphPropertiesType.lvl8PPr:
                        tag = "lvl8PPr";
                        break;
                    case TextParagraphPropertiesType.lvl9PPr:
                        tag = "lvl9PPr";
                        break;
                    // An unlisted type with no explicit name returns before any start tag, so
                    // nothing at all is written.
                    default:
                        return;
                }
            }
            writer.WriteStartElement("a", tag, null);
            // Zero counts as unset for margins, level and indent, so an actual zero value is not
            // written.
            if (this._marL != 0)
            {
                writer.WriteAttributeString("marL", this._marL.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            if (this._marR != 0)
            {
                writer.WriteAttributeString("marR", this._marR.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            if (this._lvl != 0)
            {
                writer.WriteAttributeString("lvl", this._lvl.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            if (this._indent != 0)
            {
                writer.WriteAttributeString("indent", this._indent.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            // Left maps to l and is written like any other value. New instances start Left, so
            // they carry algn="l" unless their alignment changes. Only an unlisted alignment omits
            // the attribute.
            string value = null;
            switch (this._textAlign)
            {
                case TextAlign.Center:
                    value = "ctr";
                    break;
                case TextAlign.Distributed:
                    value = "dist";
                    break;
                case TextAlign.Justified:
                    value = "just";
                    break;
                case TextAlign.JustifiedLow:
                    value = "justLow";
                    break;
                case TextAlign.Left:
                    value = "l";
                    break;
                case TextAlign.Right:
                    value = "r";
                    break;
                case TextAlign.ThaiDistributed:
                    value = "thaiDist";
                    break;
            }
            if (value != null)
            {
                writer.WriteAttributeString("algn", value);
            }
            if (this._defTabSz != 0)
            {
                writer.WriteAttributeString("defTabSz", this._defTabSz.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            // Boolean flags are written as "1" only when true. False is left out.
            if (this._rtl)
            {
                writer.WriteAttributeString("rtl", "1");
            }
            if (this._eaLnBrk)
            {
                writer.WriteAttributeString("eaLnBrk", "1");
            }
            value = null;
            switch (this._fontAlgn)
            {
                case TextFontAlign.Top:
                    value = "t";
                    break;
                case TextFontAlign.Center:
                    value = "ctr";
                    break;
                case TextFontAlign.Baseline:
                    value = "base";
                    break;
                case TextFontAlign.Bottom:
                    value = "b";
                    break;
            }
            if (value != null)
            {
                writer.WriteAttributeString("fontAlgn", value);
            }
            if (this._latinLnBrk)
            {
                writer.WriteAttributeString("latinLnBrk", "1");
            }
            if (this._hangingPunct)
            {
                writer.WriteAttributeString("hangingPunct", "1");
            }
            // Each spacing field writes its wrapper element only when it is not NaN.
            this._lnSpc.Export(writer, packagePart, context, "lnSpc");
            this._spcBef.Export(writer, packagePart, context, "spcBef");
            this._spcAft.Export(writer, packagePart, context, "spcAft");
            if (!this._buFont.IsDefault())
            {
                OpenXmlHelper.WriteCT_TextFont(writer, ref this._buFont, "buFont");
            }
            // The bullet writes at most one bullet element. The paragraph itself is passed along
            // for the picture path.
            this._bullet.Export(writer, packagePart, context, this, ref rImageId);
            int lstSize = _tabLst._size;
            // The tab list element is written only when there is at least one tab stop.
            if (lstSize != 0)
            {
                TabStop[] innerArray = this._tabLst._innerArray;
                writer.WriteStartElement("a", "tabLst", null);
                for (int index = 0; index < lstSize; index++)
                {
                    innerArray[index].Export(writer, packagePart, context);
                }
                writer.WriteEndElement();
            }
            // Default run properties are written only when they were set and the caller passes
            // isDefault.
            if (this._defaultTextRunProperties != null && isDefault)
            {
                this._defaultTextRunProperties.Export(writer, packagePart, context, isUserShape, ref rImageId, "defRPr");
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Expects the reader on the paragraph-properties start tag and returns at the first end
        /// tag that the child loop itself reads. Each child handler must therefore leave the reader
        /// inside or at the end of its own child.
        /// </summary>
        internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            // Captured before moving to the attributes, because IsEmptyElement reads false once
            // the reader sits on an attribute.
            bool isEmptyElement = reader.IsEmptyElement;
            UnitConverter unitConverter = context.UnitConverter;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    string localName = reader.LocalName;

                    // Unknown attributes are skipped. Values that fail to parse make long.Parse or
                    // int.Parse throw.
                    switch (localName)
                    {
                        case "marL":
                            // Margins and indent arrive in EMUs and are stored as pixels from the
                            // unit converter.
                            this._marL = unitConverter.EmusToPixels(long.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo));
                            break;
                        case "marR":
                            this._marR = unitConverter.EmusToPixels(long.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo));
                            break;
                        case "lvl":
                            this._lvl = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                            break;
                        case "indent":
                            this._indent = unitConverter.EmusToPixels(long.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo));
                            break;
                        case "algn":
                            // There is no case for l, so algn="l" and unknown values keep the
                            // current alignment, which is Left on a fresh instance.
                            switch (reader.Value)
                            {
                                case "ctr":
                                    this._textAlign = TextAlign.Center;
                                    break;
                                case "r":
                                    this._textAlign = TextAlign.Right;
                                    break;
                                case "just":
                                    this._textAlign = TextAlign.Justified;
                                    break;
                                case "justLow":
                                    this._textAlign = TextAlign.JustifiedLow;
                                    break;
                                case "dist":
                                    this._textAlign = TextAlign.Distributed;
                                    break;
                                case "thaiDist":
                                    this._textAlign = TextAlign.ThaiDistributed;
                                    break;
                            }
                            break;
                        case "defTabSz":
                            this._defTabSz = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                            break;
                        case "rtl":
                            this._rtl = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "eaLnBrk":
                            this._eaLnBrk = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "fontAlgn":
                            switch (reader.Value)
                            {
                                case "t":
                                    this._fontAlgn = TextFontAlign.Top;
                                    break;
                                case "ctr":
                                    this._fontAlgn = TextFontAlign.Center;
                                    break;
                                case "base":
                                    this._fontAlgn = TextFontAlign.Baseline;
                                    break;
                                case "b":
                                    this._fontAlgn = TextFontAlign.Bottom;
                                    break;
                            }
                            break;
                        case "latinLnBrk":
                            this._latinLnBrk = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case "hangingPunct":
                            this._hangingPunct = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }
            // An empty element such as <a:lvl1PPr/> has no children and produces no end tag.
            // Skipping the loop stops the reader from running on into the following siblings.
            if (!isEmptyElement)
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            string localName = reader.LocalName;
                            ImageBrush imageBrush;
                            switch (localName)
                            {
                                // These two store nothing and are not read further, so the loop
                                // relies on them having no children.
                                case "buNone":
                                case "buClrTx":
                                    break;
                                case "lnSpc":
                                    this._lnSpc.Import(reader, packagePart, unitConverter);
                                    break;
                                case "spcBef":
                                    this._spcBef.Import(reader, packagePart, unitConverter);
                                    break;
                                case "spcAft":
                                    this._spcAft.Import(reader, packagePart, unitConverter);
                                    break;
                                case "buClr":
                                    this._bulletColor.Import(reader);
                                    break;
                                case "buSzTx":
                                    // buSzTx resets the bullet size to unset. buSzPct and buSzPts
                                    // both go through TextSpacing.Import.
                                    this._bulletSizePercent = TextSpacing.Empty;
                                    break;
                                case "buSzPct":
                                case "buSzPts":
                                    this._bulletSizePercent.Import(reader, packagePart, unitConverter);
                                    break;
                                case "buFont":
                                    OpenXmlHelper.ReadCT_TextFont(reader, ref this._buFont);
                                    break;
                                case "buAutoNum":
                                    this._bullet.Import(reader, packagePart, unitConverter);
                                    break;
                                case "buChar":
                                    // Takes the first character of the first attribute's value as
                                    // the bullet character. This also overwrites any autonumber
                                    // start held in the shared field.
                                    if (reader.MoveToFirstAttribute())
                                    {
                                        this._bullet.Character = reader.Value[0];
                                    }
                                    break;
                                case "buBlip":
                                    {
                                        // An empty buBlip has no child to read, so it is skipped.
                                        if (reader.IsEmptyElement) break;
                                        // Steps onto the child element before ImageBrush.Import.
                                        // The trailing Read then moves one node past where Import
                                        // leaves the reader, before the outer loop resumes.
                                        reader.Read();
                                        imageBrush = new ImageBrush();
                                        imageBrush.Import(reader, packagePart, context);
                                        // Only the _x part of the imported brush is kept, as the
                                        // bullet picture.
                                        this._bullet._picture = imageBrush._x;
                                        reader.Read();
                                        break;
                                    }
                                case "tabLst":
                                    // Each tab child is read for attributes only. The loop ends at
                                    // the first node that is not an element, normally the end tag
                                    // of tabLst, so that end tag is consumed here and the outer
                                    // loop never sees it.
                                    if (reader.IsEmptyElement) break;
                                    while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                                    {
                                        TabStop _t = new TabStop();
                                        _t.Import(reader, packagePart, unitConverter);
                                        this._tabLst.Add(_t);
                                    }
                                    break;
                                case "defRPr":
                                    // A later defRPr replaces an earlier one; the two are not
                                    // merged.
                                    _defaultTextRunProperties = new TextFormat();
                                    _defaultTextRunProperties.Import(reader, packagePart, context);
                                    break;
                                default:
                                    // Unknown children are handed to IgnoreReadingElement.
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                    break;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            // Any end tag read at this level ends the import.
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Explicit interface member, so it can be called only through IMediaContainer. It sets the
        /// bullet picture's hyperlink SharedID to 0.
        /// </summary>
        void IMediaContainer.ResetExportCache()
        {
            this._bullet._picture.hyperlink.SharedID = 0;
        }
    }
}
