/*
 * Reads and writes DrawingML paragraph formatting, bullets, spacing, tab stops, shape guides and
 * text fields with XmlReader and XmlWriter, using the "a" prefix for every element it writes.
 * ParagraphProperties.WriteXml writes its own attributes first. It then hands child elements, in a
 * fixed order, to TextSpacing, BulletFormat, TabStop2 and its default run format.
 * ParagraphProperties.ReadXml takes the same element apart again, calling the matching ReadXml of
 * each struct. TextField2 creates a ParagraphProperties when its reader meets pPr, and reads rPr
 * into itself. One int counter is passed by ref through the bullet and run exports, so each call
 * sees the value the previous one left.
 */
using System;
using System.Xml;
using GrapeCity.Drawing;

/// <summary>
/// Holds the formatting of one paragraph level. WriteXml leaves out each attribute whose field is
/// 0, false or Left, and each spacing that is NotSet.
/// </summary>
internal sealed class ParagraphProperties : IMediaContainer
{
    /// <summary>
    /// marginLeft, marginRight and indent are filled from EMU attributes through
    /// UnitConverter.EmusToPixels when read. A value of 0 is never written.
    /// </summary>
    private int marginLeft;
    private int marginRight;
    /// <summary>
    /// The Level setter keeps this in 0..8, but ReadXml stores lvl without that check.
    /// </summary>
    private int level;
    private int indent;
    internal GrapeCity.Drawing.TextAlign Alignment;
    /// <summary>
    /// Parsed from defTabSz as a plain int with no unit conversion. A value of 0 is not written.
    /// </summary>
    private int defaultTabSize;
    private bool rightToLeft;
    private bool eastAsianLineBreak;
    /// <summary>
    /// Only Top, Center, Baseline and Bottom produce a fontAlgn attribute on write.
    /// </summary>
    private GrapeCity.Drawing.TextFontAlign fontAlignment;
    private bool latinLineBreak;
    private bool hangingPunctuation;
    /// <summary>
    /// The three spacings start as TextSpacing.NotSet, which writes nothing. Once read, each holds
    /// either a percentage fraction or a negated point count.
    /// </summary>
    private TextSpacing lineSpacing;
    private TextSpacing spaceBefore;
    private TextSpacing spaceAfter;
    private GrapeCity.Core.SchemeColor bulletColor;
    /// <summary>
    /// Reading buSzTx resets this to NotSet. buSzPct and buSzPts are handed to TextSpacing.ReadXml.
    /// </summary>
    private TextSpacing bulletSize;
    private GrapeCity.Core.SchemeColor secondaryColor;
    private GrapeCity.Core.TextFont bulletFont;
    /// <summary>
    /// Holds the bullet kind, its character or start number, and its picture. BulletFormat.WriteXml
    /// decides which bullet element, if any, is written.
    /// </summary>
    private BulletFormat bullet;
    /// <summary>
    /// ReadXml appends tabs in document order to whatever the list already holds. WriteXml emits
    /// the first _size entries.
    /// </summary>
    private GrapeCity.CalcEngine.DynamicArray<TabStop2> tabStops;
    /// <summary>
    /// Picks the element name WriteXml uses when no explicit name is passed. A value outside
    /// Default and Level1 to Level9 makes WriteXml write nothing.
    /// </summary>
    internal ParagraphLevel LevelKind;
    /// <summary>
    /// Null means no defRPr child is written. An empty defRPr element with no attributes is read as
    /// TextFormat.Empty.
    /// </summary>
    internal GrapeCity.Drawing.TextFormat DefaultRunProperties;

    /// <summary><see cref="Alignment"/> under the name the text effect code uses.</summary>
    internal GrapeCity.Drawing.TextAlign _e { get => Alignment; set => Alignment = value; }

    /// <summary><see cref="DefaultRunProperties"/> under the name the text effect code reads.</summary>
    internal GrapeCity.Drawing.TextFormat p_a => DefaultRunProperties;

    /// <summary>
    /// Copies every field of source. DefaultRunProperties is the only member copied through
    /// Clone(true), and a null run format stays null. Every other field, tabStops included, is a
    /// plain assignment.
    /// </summary>
    internal ParagraphProperties(ParagraphProperties source)
    {
        this.bulletFont = source.bulletFont;
        this.bulletColor = source.bulletColor;
        this.secondaryColor = source.secondaryColor;
        this.bullet = source.bullet;
        this.bulletSize = source.bulletSize;
        this.defaultTabSize = source.defaultTabSize;
        if (source.DefaultRunProperties != null)
        {
            this.DefaultRunProperties = source.DefaultRunProperties.Clone(true);
        }
        this.eastAsianLineBreak = source.eastAsianLineBreak;
        this.fontAlignment = source.fontAlignment;
        this.hangingPunctuation = source.hangingPunctuation;
        this.indent = source.indent;
        this.level = source.level;
        this.latinLineBreak = source.latinLineBreak;
        this.lineSpacing = source.lineSpacing;
        this.marginLeft = source.marginLeft;
        this.marginRight = source.marginRight;
        this.rightToLeft = source.rightToLeft;
        this.spaceAfter = source.spaceAfter;
        this.spaceBefore = source.spaceBefore;
        this.tabStops = source.tabStops;
        this.Alignment = source.Alignment;
        this.LevelKind = source.LevelKind;
    }

    /// <summary>
    /// Returns a copy made by the copy constructor.
    /// </summary>
    internal ParagraphProperties Duplicate()
    {
        return new ParagraphProperties(this);
    }

    /// <summary>
    /// unspecifiedAlignment picks TextAlign.Unspecified over Left. Neither produces an algn
    /// attribute in WriteXml: Left because it is skipped, and Unspecified because the switch has no
    /// case for it.
    /// </summary>
    public ParagraphProperties(bool unspecifiedAlignment = false)
    {
        // NotSet is NaN, so WriteXml writes no lnSpc, spcBef or spcAft until a value is read or
        // set. bulletSize is not reset here and keeps amount 0, which HasValue reports as set.
        this.lineSpacing = this.spaceBefore = this.spaceAfter = TextSpacing.NotSet;
        // Created here so that ReadXml can Add tab stops and WriteXml can read _size without a
        // null check.
        this.tabStops = new GrapeCity.CalcEngine.DynamicArray<TabStop2>(0);
        this.bulletFont = GrapeCity.Core.TextFont.DefaultFont;
        this.Alignment = unspecifiedAlignment ? GrapeCity.Drawing.TextAlign.Unspecified : GrapeCity.Drawing.TextAlign.Left;
    }

    public GrapeCity.Drawing.TextFormat RunProperties
    {
        get { return this.DefaultRunProperties; }
        internal set { this.DefaultRunProperties = value; }
    }

    public int Level
    {
        get { return this.level; }
        set
        {
            // Writes outside 0..8 are ignored: setting 9 or -1 keeps the previous level.
            if ((value >= 0) && (value <= 8))
            {
                level = value;
            }
        }
    }

    /// <summary>
    /// Writes this paragraph level as one element. Attributes come first in a fixed order, then
    /// lnSpc, spcBef, spcAft, buFont, the bullet, tabLst and defRPr. flag and counter pass on to
    /// the run export, and counter also goes to the bullet.
    /// </summary>
    internal void WriteXml(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context, bool flag, ref int counter, string elementName = null)
    {
        string name;
        // An explicit elementName wins over LevelKind. For example, elementName "pPr" writes a:pPr
        // whatever LevelKind holds.
        if (elementName != null)
        {
            name = elementName;
        }
        else
        {
            switch (LevelKind)
            {
                case ParagraphLevel.Default:
                    name = "defPPr";
                    break;
                case ParagraphLevel.Level1:
                    name = "lvl1PPr";
                    break;
                case ParagraphLevel.Level2:
                    name = "lvl2PPr";
                    break;
                case ParagraphLevel.Level3:
                    name = "lvl3PPr";
                    break;
                case ParagraphLevel.Level4:
                    name = "lvl4PPr";
                    break;
                case ParagraphLevel.Level5:
                    name = "lvl5PPr";
                    break;
                case ParagraphLevel.Level6:
                    name = "lvl6PPr";
                    break;
                case ParagraphLevel.Level7:
                    name = "lvl7PPr";
                    break;
                case ParagraphLevel.Level8:
                    name = "lvl8PPr";
                    break;
                case ParagraphLevel.Level9:
                    name = "lvl9PPr";
                    break;
                // For an unknown LevelKind this returns before WriteStartElement, so no element is
                // written, not even an empty one.
                default:
                    return;
            }
        }
        // XmlWriter accepts attributes only before an element's first content. Every attribute
        // below must therefore be written before lnSpc; written after a child element,
        // WriteAttributeString throws InvalidOperationException.
        writer.WriteStartElement("a", name, null);
        if (this.marginLeft != 0)
        {
            writer.WriteAttributeString("marL", this.marginLeft.ToString(GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo));
        }
        if (this.marginRight != 0)
        {
            writer.WriteAttributeString("marR", this.marginRight.ToString(GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo));
        }
        if (this.level != 0)
        {
            writer.WriteAttributeString("lvl", this.level.ToString(GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo));
        }
        if (this.indent != 0)
        {
            writer.WriteAttributeString("indent", this.indent.ToString(GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo));
        }
        // Left is the omitted value. Unspecified, or any other alignment without a case, leaves
        // alignment null and writes no algn.
        if (this.Alignment != GrapeCity.Drawing.TextAlign.Left)
        {
            string alignment = null;
            switch (this.Alignment)
            {
                case GrapeCity.Drawing.TextAlign.Center:
                    alignment = "ctr";
                    break;
                case GrapeCity.Drawing.TextAlign.Distributed:
                    alignment = "dist";
                    break;
                case GrapeCity.Drawing.TextAlign.Justified:
                    alignment = "just";
                    break;
                case GrapeCity.Drawing.TextAlign.JustifiedLow:
                    alignment = "justLow";
                    break;
                case GrapeCity.Drawing.TextAlign.Left:
                    alignment = "l";
                    break;
                case GrapeCity.Drawing.TextAlign.Right:
                    alignment = "r";
                    break;
                case GrapeCity.Drawing.TextAlign.ThaiDistributed:
                    alignment = "thaiDist";
                    break;
                default:
                    break;
            }
            if (alignment != null)
            {
                writer.WriteAttributeString("algn", alignment);
            }
        }
        if (this.defaultTabSize != 0)
        {
            writer.WriteAttributeString("defTabSz", this.defaultTabSize.ToString(GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo));
        }
        if (this.rightToLeft)
        {
            writer.WriteAttributeString("rtl", "1");
        }
        if (this.eastAsianLineBreak)
        {
            writer.WriteAttributeString("eaLnBrk", "1");
        }
        // Values other than these four write no fontAlgn attribute.
        switch (this.fontAlignment)
        {
            case GrapeCity.Drawing.TextFontAlign.Top:
                {
                    string fontAlign = "t";
                    writer.WriteAttributeString("fontAlgn", fontAlign);
                    break;
                }
            case GrapeCity.Drawing.TextFontAlign.Center:
                {
                    string fontAlign = "ctr";
                    writer.WriteAttributeString("fontAlgn", fontAlign);
                    break;
                }
            case GrapeCity.Drawing.TextFontAlign.Baseline:
                {
                    string fontAlign = "base";
                    writer.WriteAttributeString("fontAlgn", fontAlign);
                    break;
                }
            case GrapeCity.Drawing.TextFontAlign.Bottom:
                {
                    string fontAlign = "b";
                    writer.WriteAttributeString("fontAlgn", fontAlign);
                    break;
                }
            default:
                break;
        }

        if (this.latinLineBreak)
        {
            writer.WriteAttributeString("latinLnBrk", "1");
        }
        if (this.hangingPunctuation)
        {
            writer.WriteAttributeString("hangingPunct", "1");
        }
        // Each spacing writes its wrapper element only when it holds a value; NotSet adds nothing.
        this.lineSpacing.WriteXml(writer, part, context, "lnSpc");
        this.spaceBefore.WriteXml(writer, part, context, "spcBef");
        this.spaceAfter.WriteXml(writer, part, context, "spcAft");
        // buFont is written only when IsDefault reports the font as non-default. WriteCT_TextFont
        // takes the field by ref.
        if (!this.bulletFont.IsDefault())
        {
            GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.WriteCT_TextFont(writer, ref this.bulletFont, "buFont");
        }
        // Writes at most one of buAutoNum, a blip, buChar or buNone. This paragraph and counter
        // are passed on to ImageBrush.WriteBlip for picture bullets.
        this.bullet.WriteXml(writer, part, context, this, ref counter);
        // Reads the list's backing fields directly. Only the first _size entries of _innerArray
        // are valid, and tabLst is left out when there are none. For example, three tabs give one
        // tabLst with three tab children.
        int count = this.tabStops._size;
        if (count != 0)
        {
            TabStop2[] tabs = this.tabStops._innerArray;
            writer.WriteStartElement("a", "tabLst", null);
            for (int i = 0; i < count; i++)
            {
                tabs[i].WriteXml(writer, part, context);
            }
            writer.WriteEndElement();
        }
        // defRPr comes last, after tabLst, and is skipped when the run format is null.
        if (this.DefaultRunProperties != null)
        {
            this.DefaultRunProperties.Export(writer, part, context, flag, ref counter, "defRPr", "a");
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Fills this instance from the reader, which must be on the element's start tag. Attributes
    /// set fields, then child elements are read up to the end tag. On return the reader is on that
    /// end tag; for an empty element it is still on the element or on its last attribute.
    /// </summary>
    internal void ReadXml(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context)
    {
        // Captured before moving to the attributes, because IsEmptyElement is false while the
        // reader sits on an attribute. Without it, an empty element would make the child loop read
        // past its end.
        bool isEmpty = reader.IsEmptyElement;
        GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter converter = context.UnitConverter;

        if (reader.MoveToFirstAttribute())
        {
            do
            {
                string attributeName = reader.LocalName;
                switch (attributeName)
                {
                    case "marL":

                        // The EMU value is converted to pixels by the import's UnitConverter.
                        // long.Parse throws FormatException on a non-numeric value.
                        this.marginLeft = converter.EmusToPixels(long.Parse(reader.Value, GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo));

                        break;

                    case "marR":

                        this.marginRight = converter.EmusToPixels(long.Parse(reader.Value, GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo));
                        break;

                    case "lvl":

                        // Assigned straight to the field, so the Level setter's 0..8 check does
                        // not apply to read values.
                        this.level = int.Parse(reader.Value, GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo);
                        break;

                    case "indent":

                        this.indent = converter.EmusToPixels(long.Parse(reader.Value, GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo));
                        break;

                    case "algn":
                        // An algn value with no case leaves Alignment as it was, which is Left or
                        // Unspecified from the constructor.
                        string alignment = reader.Value;
                        switch (alignment)
                        {
                            case "l":

                                this.Alignment = GrapeCity.Drawing.TextAlign.Left;
                                break;
                            case "ctr":

                                this.Alignment = GrapeCity.Drawing.TextAlign.Center;
                                break;
                            case "r":

                                this.Alignment = GrapeCity.Drawing.TextAlign.Right;
                                break;
                            case "just":

                                this.Alignment = GrapeCity.Drawing.TextAlign.Justified;
                                break;
                            case "justLow":

                                this.Alignment = GrapeCity.Drawing.TextAlign.JustifiedLow;
                                break;
                            case "dist":

                                this.Alignment = GrapeCity.Drawing.TextAlign.Distributed;
                                break;
                            case "thaiDist":

                                this.Alignment = GrapeCity.Drawing.TextAlign.ThaiDistributed;
                                break;
                        }
                        break;

                    case "defTabSz":

                        this.defaultTabSize = int.Parse(reader.Value, GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo);
                        break;

                    case "rtl":

                        this.rightToLeft = GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;

                    case "eaLnBrk":

                        this.eastAsianLineBreak = GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;

                    case "fontAlgn":
                        // An unknown fontAlgn value leaves fontAlignment unchanged.
                        string fontAlign = reader.Value;
                        switch (fontAlign)
                        {
                            case "t":

                                this.fontAlignment = GrapeCity.Drawing.TextFontAlign.Top;
                                break;

                            case "ctr":

                                this.fontAlignment = GrapeCity.Drawing.TextFontAlign.Center;
                                break;

                            case "base":

                                this.fontAlignment = GrapeCity.Drawing.TextFontAlign.Baseline;
                                break;

                            case "b":

                                this.fontAlignment = GrapeCity.Drawing.TextFontAlign.Bottom;
                                break;
                        }
                        break;

                    case "latinLnBrk":

                        this.latinLineBreak = GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;
                    case "hangingPunct":

                        this.hangingPunctuation = GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;
                }
            }
            while (reader.MoveToNextAttribute());
        }

        // Each pass handles one node. Every child handler must leave the reader on that child's
        // last node, because the first EndElement met here is taken as this element's end.
        if (!isEmpty)
        {
            while (reader.Read())
            {
                System.Xml.XmlNodeType nodeType = reader.NodeType;
                switch (nodeType)
                {
                    case XmlNodeType.Element:
                        string elementName = reader.LocalName;

                        switch (elementName)
                        {
                            // buNone and buClrTx leave every field unchanged.
                            case "buNone":

                                break;

                            case "buClrTx":

                                break;

                            case "lnSpc":

                                this.lineSpacing.ReadXml(reader, part, converter);
                                break;
                            case "spcBef":

                                this.spaceBefore.ReadXml(reader, part, converter);
                                break;
                            case "spcAft":

                                this.spaceAfter.ReadXml(reader, part, converter);
                                break;
                            case "buClr":

                                // buClr's color goes into bulletColor through its Import.
                                this.bulletColor.Import(reader);
                                break;
                            case "buSzTx":

                                // buSzTx (size follows the text) stores NotSet (NaN).
                                this.bulletSize = TextSpacing.NotSet;
                                break;
                            case "buSzPct":
                            case "buSzPts":

                                this.bulletSize.ReadXml(reader, part, converter);
                                break;
                            case "buFont":

                                GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.ReadCT_TextFont(reader, ref this.bulletFont);
                                break;
                            case "buAutoNum":

                                // buAutoNum's type and startAt attributes fill bullet.AutoNumber
                                // and the bullet's code.
                                this.bullet.ReadXml(reader, part, converter);
                                break;
                            case "buChar":

                                // A buChar with no attributes leaves the bullet unchanged.
                                if (!reader.MoveToFirstAttribute())
                                {
                                    break;
                                }

                                // Takes the first attribute's value, whatever its name, and keeps
                                // only its first UTF-16 code unit; an empty value throws
                                // IndexOutOfRangeException. Only the code changes; AutoNumber
                                // stays as it was.
                                this.bullet.Char = reader.Value[0];

                                break;
                            case "buBlip":

                                // An empty buBlip carries no image and is skipped.
                                if (reader.IsEmptyElement)
                                {
                                    break;
                                }

                                // This Read moves from buBlip onto the child that
                                // ImageBrush.Import reads. Import must leave the reader on that
                                // child's last node, so that the following Read lands on buBlip's
                                // end tag instead of the loop taking it as this element's end.
                                reader.Read();
                                var image = new GrapeCity.Drawing.ImageBrush();
                                image.Import(reader, part, context);
                                // Only the brush's _x is kept as the bullet picture.
                                this.bullet.Picture = image._x;
                                reader.Read();
                                break;
                            case "tabLst":

                                // An empty tabLst adds no tabs.
                                if (reader.IsEmptyElement)
                                {
                                    break;
                                }

                                // Reads sibling tab elements until the first non-element node.
                                // Normally that node is the tabLst end tag, which this final Read
                                // consumes, so the outer loop never sees it.
                                while (reader.Read() && reader.NodeType == System.Xml.XmlNodeType.Element)
                                {
                                    TabStop2 tab;

                                    tab = default(TabStop2);

                                    // Each tab is filled from its attributes only. Duplicate
                                    // positions are added as they come.
                                    tab.ReadXml(reader, part, context.UnitConverter);

                                    this.tabStops.Add(tab);
                                }
                                break;

                            case "defRPr":

                                // An empty defRPr without attributes maps to TextFormat.Empty
                                // instead of a new TextFormat.
                                if (reader.IsEmptyElement && reader.AttributeCount == 0)
                                {
                                    this.DefaultRunProperties = GrapeCity.Drawing.TextFormat.Empty;
                                    break;
                                }

                                this.DefaultRunProperties = new GrapeCity.Drawing.TextFormat();
                                this.DefaultRunProperties.Import(reader, part, context);
                                break;
                            default:

                                // Unknown children are passed to IgnoreReadingElement.
                                GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(reader);
                                break;
                        }

                        break;
                    // The first end tag seen is taken as this element's own end, and the reader is
                    // left on it.
                    case System.Xml.XmlNodeType.EndElement:
                        return;
                }
            }
        }
    }

    /// <summary>
    /// Sets the bullet picture's hyperlink SharedID back to 0. No other state of this paragraph is
    /// reset here.
    /// </summary>
    void IMediaContainer.ResetExportCache()
    {
        this.bullet.Picture.hyperlink.SharedID = 0;
    }
}

/// <summary>
/// One tab stop, made of an alignment and a position. It is written as a tab element and read back
/// from that element's attributes.
/// </summary>
internal struct TabStop2
{
    internal TabAlignment Alignment;
    internal int Position;
    /// <summary>
    /// pos and algn are both written on every call, pos as the stored int.
    /// </summary>
    internal void WriteXml(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        writer.WriteStartElement("a", "tab", null);
        writer.WriteAttributeString("pos", this.Position.ToString(GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo));
        string alignment = string.Empty;
        switch (this.Alignment)
        {
            case TabAlignment.Left:
                alignment = "l";
                break;
            case TabAlignment.Center:
                alignment = "ctr";
                break;
            case TabAlignment.Right:
                alignment = "r";
                break;
            case TabAlignment.Decimal:
                alignment = "dec";
                break;
            default:
                break;
        }
        writer.WriteAttributeString("algn", alignment);
        writer.WriteEndElement();
    }
    internal void ReadXml(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter unitConverter)
    {
        // Dispatches on the first letter of each attribute name: 'a' for algn and 'p' for pos. Any
        // other attribute is ignored.
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                char first = reader.LocalName[0];
                if (first == 'a')
                {
                    // Only the value's first character is tested, so "ctr" gives Center and "dec"
                    // gives Decimal. An unknown letter leaves Alignment unchanged, and an empty
                    // value throws IndexOutOfRangeException.
                    char valueStart = reader.Value[0];
                    switch (valueStart)
                    {
                        case 'l':
                            this.Alignment = TabAlignment.Left;
                            break;
                        case 'c':
                            this.Alignment = TabAlignment.Center;
                            break;
                        case 'r':
                            this.Alignment = TabAlignment.Right;
                            break;
                        case 'd':
                            this.Alignment = TabAlignment.Decimal;
                            break;
                    }
                }
                else if (first == 'p')
                {
                    // Stored as parsed with no unit conversion, and WriteXml writes the same int
                    // back. For example, pos="914400" round-trips as 914400.
                    this.Position = int.Parse(reader.Value, GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo);
                }
            } while (reader.MoveToNextAttribute());
        }
    }
}

/// <summary>
/// Bullet settings of a paragraph. code backs both Char and Number, so a character bullet and an
/// auto-number start value cannot be kept at the same time.
/// </summary>
internal struct BulletFormat
{
    internal NumberingOptions Numbering;
    internal AutoNumberType AutoNumber;

    public char Char
    {
        // The cast keeps the low 16 bits. Number = 65 reads back as Char 'A', and 65601 (0x10041)
        // also reads as 'A' in an unchecked context.
        get { return (char)this.code; }
        set { this.code = value; }
    }
    public int Number { get { return this.code; } set { this.code = value; } }
    private int code;
    internal ChartTextStyle Picture;

    internal void WriteXml(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context, ParagraphProperties paragraph, ref int counter)
    {
        // AutoNumberType.Bullet is the non-auto-numbered case: it writes a picture, buChar or buNone
        // instead. Any other kind writes buAutoNum, with code emitted as startAt.
        if (this.AutoNumber != AutoNumberType.Bullet)
        {
            // In this branch, a default AutoNumber with code 0 writes nothing at all. For example,
            // ArabicPeriod with code 3 writes buAutoNum with type="arabicPeriod" and startAt="3",
            // while a non-default type with code 0 writes startAt="0".
            if (this.AutoNumber != default(AutoNumberType) || this.code != 0)
            {
                writer.WriteStartElement("a", "buAutoNum", null);
                this.WriteAutoNumberType(writer, this.AutoNumber);
                writer.WriteAttributeString("startAt", this.Number.ToString(GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo));
                writer.WriteEndElement();
            }
        }
        else
        {
            // A picture that differs from ChartTextStyle.defaults wins over any char. WriteBlip
            // takes the picture by ref.
            if (!this.Picture.Equals(ChartTextStyle.defaults))
            {
                string first = null;
                string second = null;
                string third = null;
                GrapeCity.Drawing.ImageBrush.WriteBlip(writer, part, context, paragraph, ref this.Picture, ref first, ref second, ref counter, ref third);
            }
            else
            {
                // code 1 selects buNone. Any other code writes buChar, with the code cast to char.
                if (this.code != 1)
                {
                    writer.WriteStartElement("a", "buChar", null);
                    writer.WriteAttributeString("char", this.Char.ToString());
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteStartElement("a", "buNone", null);
                    writer.WriteEndElement();
                }
            }
        }
    }

    /// <summary>
    /// Maps a buAutoNum type string to the enum; an unrecognized string falls back to
    /// AlphaLcParenBoth. Its strings must match WriteAutoNumberType for types to round-trip.
    /// </summary>
    private AutoNumberType ParseAutoNumberType(string text)
    {
        switch (text)
        {
            case "alphaLcParenBoth":
                return AutoNumberType.AlphaLcParenBoth;
            case "alphaUcParenBoth":
                return AutoNumberType.AlphaUcParenBoth;
            case "alphaLcParenR":
                return AutoNumberType.AlphaLcParenR;
            case "alphaUcParenR":
                return AutoNumberType.AlphaUcParenR;
            case "alphaLcPeriod":
                return AutoNumberType.AlphaLcPeriod;
            case "alphaUcPeriod":
                return AutoNumberType.AlphaUcPeriod;
            case "arabicParenBoth":
                return AutoNumberType.ArabicParenBoth;
            case "arabicParenR":
                return AutoNumberType.ArabicParenR;
            case "arabicPeriod":
                return AutoNumberType.ArabicPeriod;
            case "arabicPlain":
                return AutoNumberType.ArabicPlain;
            case "romanLcParenBoth":
                return AutoNumberType.RomanLcParenBoth;
            case "romanUcParenBoth":
                return AutoNumberType.RomanUcParenBoth;
            case "romanLcParenR":
                return AutoNumberType.RomanLcParenR;
            case "romanUcParenR":
                return AutoNumberType.RomanUcParenR;
            case "romanLcPeriod":
                return AutoNumberType.RomanLcPeriod;
            case "romanUcPeriod":
                return AutoNumberType.RomanUcPeriod;
            case "circleNumDbPlain":
                return AutoNumberType.CircleNumDbPlain;
            case "circleNumWdBlackPlain":
                return AutoNumberType.CircleNumWdBlackPlain;
            case "circleNumWdWhitePlain":
                return AutoNumberType.CircleNumWdWhitePlain;
            case "arabicDbPeriod":
                return AutoNumberType.ArabicDbPeriod;
            case "arabicDbPlain":
                return AutoNumberType.ArabicDbPlain;
            case "ea1ChsPeriod":
                return AutoNumberType.Ea1ChsPeriod;
            case "ea1ChsPlain":
                return AutoNumberType.Ea1ChsPlain;
            case "ea1ChtPeriod":
                return AutoNumberType.Ea1ChtPeriod;
            case "ea1ChtPlain":
                return AutoNumberType.Ea1ChtPlain;
            case "ea1JpnChsDbPeriod":
                return AutoNumberType.Ea1JpnChsDbPeriod;
            case "ea1JpnKorPlain":
                return AutoNumberType.Ea1JpnKorPlain;
            case "ea1JpnKorPeriod":
                return AutoNumberType.Ea1JpnKorPeriod;
            case "arabic1Minus":
                return AutoNumberType.Arabic1Minus;
            case "arabic2Minus":
                return AutoNumberType.Arabic2Minus;
            case "hebrew2Minus":
                return AutoNumberType.Hebrew2Minus;
            case "thaiAlphaPeriod":
                return AutoNumberType.ThaiAlphaPeriod;
            case "thaiAlphaParenR":
                return AutoNumberType.ThaiAlphaParenR;
            case "thaiAlphaParenBoth":
                return AutoNumberType.ThaiAlphaParenBoth;
            case "thaiNumPeriod":
                return AutoNumberType.ThaiNumPeriod;
            case "thaiNumParenR":
                return AutoNumberType.ThaiNumParenR;
            case "thaiNumParenBoth":
                return AutoNumberType.ThaiNumParenBoth;
            case "hindiAlphaPeriod":
                return AutoNumberType.HindiAlphaPeriod;
            case "hindiNumPeriod":
                return AutoNumberType.HindiNumPeriod;
            case "hindiNumParenR":
                return AutoNumberType.HindiNumParenR;
            case "hindiAlpha1Period":
                return AutoNumberType.HindiAlpha1Period;
            default:
                return AutoNumberType.AlphaLcParenBoth;
        }
    }

    /// <summary>
    /// Writes the type attribute as the inverse of ParseAutoNumberType. A value with no case writes
    /// no type attribute, leaving buAutoNum with startAt only.
    /// </summary>
    private void WriteAutoNumberType(System.Xml.XmlWriter writer, AutoNumberType type)
    {
        switch (type)
        {
            case AutoNumberType.AlphaLcParenBoth:
                writer.WriteAttributeString("type", "alphaLcParenBoth");
                break;
            case AutoNumberType.AlphaUcParenBoth:
                writer.WriteAttributeString("type", "alphaUcParenBoth");
                break;
            case AutoNumberType.AlphaLcParenR:
                writer.WriteAttributeString("type", "alphaLcParenR");
                break;
            case AutoNumberType.AlphaUcParenR:
                writer.WriteAttributeString("type", "alphaUcParenR");
                break;
            case AutoNumberType.AlphaLcPeriod:
                writer.WriteAttributeString("type", "alphaLcPeriod");
                break;
            case AutoNumberType.AlphaUcPeriod:
                writer.WriteAttributeString("type", "alphaUcPeriod");
                break;
            case AutoNumberType.ArabicParenBoth:
                writer.WriteAttributeString("type", "arabicParenBoth");
                break;
            case AutoNumberType.ArabicParenR:
                writer.WriteAttributeString("type", "arabicParenR");
                break;
            case AutoNumberType.ArabicPeriod:
                writer.WriteAttributeString("type", "arabicPeriod");
                break;
            case AutoNumberType.ArabicPlain:
                writer.WriteAttributeString("type", "arabicPlain");
                break;
            case AutoNumberType.RomanLcParenBoth:
                writer.WriteAttributeString("type", "romanLcParenBoth");
                break;
            case AutoNumberType.RomanUcParenBoth:
                writer.WriteAttributeString("type", "romanUcParenBoth");
                break;
            case AutoNumberType.RomanLcParenR:
                writer.WriteAttributeString("type", "romanLcParenR");
                break;
            case AutoNumberType.RomanUcParenR:
                writer.WriteAttributeString("type", "romanUcParenR");
                break;
            case AutoNumberType.RomanLcPeriod:
                writer.WriteAttributeString("type", "romanLcPeriod");
                break;
            case AutoNumberType.RomanUcPeriod:
                writer.WriteAttributeString("type", "romanUcPeriod");
                break;
            case AutoNumberType.CircleNumDbPlain:
                writer.WriteAttributeString("type", "circleNumDbPlain");
                break;
            case AutoNumberType.CircleNumWdBlackPlain:
                writer.WriteAttributeString("type", "circleNumWdBlackPlain");
                break;
            case AutoNumberType.CircleNumWdWhitePlain:
                writer.WriteAttributeString("type", "circleNumWdWhitePlain");
                break;
            case AutoNumberType.ArabicDbPeriod:
                writer.WriteAttributeString("type", "arabicDbPeriod");
                break;
            case AutoNumberType.ArabicDbPlain:
                writer.WriteAttributeString("type", "arabicDbPlain");
                break;
            case AutoNumberType.Ea1ChsPeriod:
                writer.WriteAttributeString("type", "ea1ChsPeriod");
                break;
            case AutoNumberType.Ea1ChsPlain:
                writer.WriteAttributeString("type", "ea1ChsPlain");
                break;
            case AutoNumberType.Ea1ChtPeriod:
                writer.WriteAttributeString("type", "ea1ChtPeriod");
                break;
            case AutoNumberType.Ea1ChtPlain:
                writer.WriteAttributeString("type", "ea1ChtPlain");
                break;
            case AutoNumberType.Ea1JpnChsDbPeriod:
                writer.WriteAttributeString("type", "ea1JpnChsDbPeriod");
                break;
            case AutoNumberType.Ea1JpnKorPlain:
                writer.WriteAttributeString("type", "ea1JpnKorPlain");
                break;
            case AutoNumberType.Ea1JpnKorPeriod:
                writer.WriteAttributeString("type", "ea1JpnKorPeriod");
                break;
            case AutoNumberType.Arabic1Minus:
                writer.WriteAttributeString("type", "arabic1Minus");
                break;
            case AutoNumberType.Arabic2Minus:
                writer.WriteAttributeString("type", "arabic2Minus");
                break;
            case AutoNumberType.Hebrew2Minus:
                writer.WriteAttributeString("type", "hebrew2Minus");
                break;
            case AutoNumberType.ThaiAlphaPeriod:
                writer.WriteAttributeString("type", "thaiAlphaPeriod");
                break;
            case AutoNumberType.ThaiAlphaParenR:
                writer.WriteAttributeString("type", "thaiAlphaParenR");
                break;
            case AutoNumberType.ThaiAlphaParenBoth:
                writer.WriteAttributeString("type", "thaiAlphaParenBoth");
                break;
            case AutoNumberType.ThaiNumPeriod:
                writer.WriteAttributeString("type", "thaiNumPeriod");
                break;
            case AutoNumberType.ThaiNumParenR:
                writer.WriteAttributeString("type", "thaiNumParenR");
                break;
            case AutoNumberType.ThaiNumParenBoth:
                writer.WriteAttributeString("type", "thaiNumParenBoth");
                break;
            case AutoNumberType.HindiAlphaPeriod:
                writer.WriteAttributeString("type", "hindiAlphaPeriod");
                break;
            case AutoNumberType.HindiNumPeriod:
                writer.WriteAttributeString("type", "hindiNumPeriod");
                break;
            case AutoNumberType.HindiNumParenR:
                writer.WriteAttributeString("type", "hindiNumParenR");
                break;
            case AutoNumberType.HindiAlpha1Period:
                writer.WriteAttributeString("type", "hindiAlpha1Period");
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Reads buAutoNum attributes by first letter: 't' for type and 's' for startAt. Other
    /// attributes are ignored, and the reader is left on the last attribute.
    /// </summary>
    internal void ReadXml(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter unitConverter)
    {
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                char first = reader.LocalName[0];
                if (first == 't')
                {
                    this.AutoNumber = this.ParseAutoNumberType(reader.Value);
                }
                else if (first == 's')
                {
                    // startAt goes into code, so it replaces any bullet char read earlier.
                    this.code = int.Parse(reader.Value, GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo);
                }
            } while (reader.MoveToNextAttribute());
        }
    }
}

/// <summary>
/// One spacing value whose unit is carried by the sign. A non-negative amount is a fraction of 100
/// percent, and a negative amount is a point count. NaN marks the value as not set.
/// </summary>
internal struct TextSpacing
{
    internal static readonly TextSpacing NotSet;
    private double amount;
    static TextSpacing()
    {
        // A static constructor is needed because NaN cannot come from default initialization. Any
        // TextSpacing made with default or new TextSpacing() has amount 0, which reads as set at 0
        // percent.
        NotSet.amount = double.NaN;
    }

    /// <summary>
    /// Example: (1.5, true) stores 1.5, written as spcPct 150000; (1200, false) stores -1200,
    /// written as spcPts 1200. A negative magnitude with isPositive true also ends up negative, so
    /// it is treated as points.
    /// </summary>
    public TextSpacing(double magnitude, bool isPositive)
    {
        this.amount = isPositive ? magnitude : -magnitude;
    }

    public double Magnitude
    {
        get { return Math.Abs(this.amount); }
    }

    /// <summary>
    /// Zero counts as positive, and so does -0.0. As a result, new TextSpacing(0, false) is written
    /// as spcPct 0, not spcPts.
    /// </summary>
    public bool IsPositive
    {
        get { return this.amount >= 0d; }
    }

    internal bool HasValue()
    {
        return !double.IsNaN(this.amount);
    }

    internal void WriteXml(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context, string elementName)
    {
        // NaN (NotSet) writes nothing. A zero amount is written as 0%.
        if (!double.IsNaN(this.amount))
        {
            writer.WriteStartElement("a", elementName, null);
            // A non-negative amount picks spcPct and a negative amount picks spcPts.
            writer.WriteStartElement("a", double.IsNaN(this.amount) ? "buSzTx" : (this.IsPositive ? "spcPct" : "spcPts"), null);
            if (!double.IsNaN(this.amount))
            {
                // Percentages are scaled by 100000, and points are written as their magnitude. The
                // long cast truncates, so 0.333333 writes 33333.
                writer.WriteAttributeString("val", ((long)(this.amount < 0d ? -this.amount : this.amount * 100000d)).ToString(GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo));
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Reads the children of a wrapper such as lnSpc, starting from the wrapper's start tag, and
    /// stops after the first end tag it reaches. The last spcPct or spcPts with a parseable val
    /// decides the amount.
    /// </summary>
    internal void ReadXml(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter unitConverter)
    {
        while (reader.Read())
        {
            System.Xml.XmlNodeType nodeType = reader.NodeType;
            if (nodeType != System.Xml.XmlNodeType.Element)
            {
                if (nodeType != System.Xml.XmlNodeType.EndElement)
                {
                    continue;
                }
                break;
            }
            string elementName = reader.LocalName;
            switch (elementName)
            {
                case "spcPct":
                    {
                        bool isEmpty = reader.IsEmptyElement;
                        long percent;
                        if (long.TryParse(reader.GetAttribute("val"), out percent))
                        {
                            // Example: val="150000" gives 1.5. A val that long.TryParse rejects
                            // leaves amount unchanged.
                            this.amount = percent / 100000d;
                        }
                        // An empty element is done once its attribute is read. A non-empty one
                        // falls through to IgnoreReadingElement like any unknown child.
                        if (isEmpty)
                        {
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                case "spcPts":
                    {
                        bool isEmpty = reader.IsEmptyElement;
                        int points;
                        if (int.TryParse(reader.GetAttribute("val"), out points))
                        {
                            // Points are stored negated: val="1200" gives -1200, so IsPositive
                            // marks the value as points on write.
                            this.amount = -points;
                        }
                        if (isEmpty)
                        {
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
            }
            GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(reader);
        }
    }
}

/// <summary>
/// One shape guide, a name and its formula, written as a gd element.
/// </summary>
internal struct ShapeGuide2
{
    public string Name;
    public string Formula;
    internal void WriteXml(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
        writer.WriteStartElement("a", "gd", null);
        writer.WriteAttributeString("name", this.Name);
        writer.WriteAttributeString("fmla", this.Formula);
        writer.WriteEndElement();
    }
    internal void ReadXml(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter unitConverter)
    {
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                // Dispatches on the first letter of the attribute name: 'f' sets Formula and 'n'
                // sets Name. Other attributes are ignored.
                char first = reader.LocalName[0];
                if (first != 'f')
                {
                    if (first == 'n')
                    {
                        this.Name = reader.Value;
                    }
                }
                else
                {
                    this.Formula = reader.Value;
                }
            } while (reader.MoveToNextAttribute());
        }
    }

}

/// <summary>
/// A text field run: a TextFormat that also carries an id, a field type string and an optional data
/// source.
/// </summary>
internal sealed class TextField2 : GrapeCity.Drawing.TextFormat
{
    private System.Guid id;
    private string text;
    private ParagraphProperties paragraphProperties;
    private GrapeCity.Spreadsheet.Charts.Data.TextFieldDataSource dataSource;


    /// <summary>
    /// Leaves id as Guid.Empty and text null until ReadXml fills them.
    /// </summary>
    public TextField2()
    {
    }

    public TextField2(string text)
    {
        // Each field built from text gets a freshly generated id.
        this.id = System.Guid.NewGuid();
        this.text = text;
    }

    public TextField2(string text, GrapeCity.Spreadsheet.Charts.Data.TextFieldDataSource dataSource) : this(text)
    {
        this.dataSource = dataSource;
    }

    /// <summary>
    /// Used by deep Clone. The data source is cloned when present and stays null otherwise. id is
    /// copied, so the clone reports the same Id as its source.
    /// </summary>
    private TextField2(TextField2 source)
        : base(source)
    {
        this.dataSource = (GrapeCity.Spreadsheet.Charts.Data.TextFieldDataSource)(object)source.dataSource?.Clone(true);
        this.id = source.id;
    }

    /// <summary>
    /// Returns the field's type string, not its displayed content, because ReadXml stores the type
    /// attribute here.
    /// </summary>
    internal override string Text
    {
        get { return this.text; }
        set { this.text = value; }
    }

    internal System.Guid Id
    {
        get { return this.id; }
    }

    internal GrapeCity.Spreadsheet.Charts.Data.TextFieldDataSource DataSource
    {
        get { return this.dataSource; }
    }
    /// <summary>
    /// Reads a field element from its start tag: id and type come from attributes, then the pPr,
    /// rPr and t children. The displayed text goes to the out parameter, which is null when no t
    /// child is read. unspecifiedAlignment is passed to the ParagraphProperties created for pPr.
    /// </summary>
    internal void ReadXml(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context, System.Text.StringBuilder builder, GrapeCity.Spreadsheet.Worksheet worksheet, out string text, bool unspecifiedAlignment = false)
    {
        text = null;

        // Captured before moving to the attributes, as in ParagraphProperties.ReadXml, because
        // IsEmptyElement is false on an attribute node.
        bool isEmpty = reader.IsEmptyElement;

        if (reader.MoveToFirstAttribute())
        {
            do
            {
                string attributeName = reader.LocalName;
                switch (attributeName)
                {
                    case "id":
                        // id must be in a format the Guid constructor accepts; otherwise
                        // FormatException is thrown.
                        this.id = new System.Guid(reader.Value);
                        break;

                    case "type":
                        // Example: type="CELLRANGE" makes Text return "CELLRANGE", the same string
                        // FieldTypeToText gives for ChartFieldType.Range.
                        this.text = reader.Value;
                        break;
                }
            }
            while (reader.MoveToNextAttribute());
        }

        if (!isEmpty)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "pPr":

                                // Each pPr creates a new ParagraphProperties that replaces any
                                // earlier one.
                                this.paragraphProperties = new ParagraphProperties(unspecifiedAlignment);

                                this.paragraphProperties.ReadXml(reader, part, context);
                                break;

                            case "rPr":

                                // rPr is imported into this instance, since the field is itself a
                                // TextFormat.
                                Import(reader, part, context);
                                break;

                            case "t":

                                // If several t children appear, the last one read wins.
                                text = GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.ReadContentText(reader);
                                break;
                        }
                        break;

                    // The first end tag ends the field, so every child reader must consume its own
                    // element completely.
                    case System.Xml.XmlNodeType.EndElement:
                        return;
                }
            }
        }
    }

    /// <summary>
    /// Replaces any existing data source with a new one imported from the reader.
    /// </summary>
    internal void ReadDataSource(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context)
    {
        this.dataSource = new GrapeCity.Spreadsheet.Charts.Data.TextFieldDataSource();

        this.dataSource.Import(reader, part, context, false);
    }

    /// <summary>
    /// deep defaults to true, which gives a TextField2; deep false gives a plain TextFormat.
    /// </summary>
    public override GrapeCity.Drawing.TextFormat Clone(bool deep = true)
    {
        if (!deep)
        {
            // The result is not a TextField2, so it has no Id or DataSource.
            return new GrapeCity.Drawing.TextFormat(this);
        }
        else
        {
            return new TextField2(this);
        }
    }
    /// <summary>
    /// Maps a chart field type to the type string used for fields. Range maps to "CELLRANGE" and
    /// Formula to "CELLREF"; the other cases return their own names in upper case.
    /// </summary>
    internal static string FieldTypeToText(GrapeCity.Spreadsheet.Charts.ChartFieldType fieldType)
    {
        switch (fieldType)
        {
            case GrapeCity.Spreadsheet.Charts.ChartFieldType.SeriesName:

                return "SERIESNAME";
            case GrapeCity.Spreadsheet.Charts.ChartFieldType.Value:

                return "VALUE";
            case GrapeCity.Spreadsheet.Charts.ChartFieldType.CategoryName:

                return "CATEGORYNAME";
            case GrapeCity.Spreadsheet.Charts.ChartFieldType.Percentage:

                return "PERCENTAGE";
            case GrapeCity.Spreadsheet.Charts.ChartFieldType.Range:

                return "CELLRANGE";
            case GrapeCity.Spreadsheet.Charts.ChartFieldType.BubbleSize:

                return "BUBBLESIZE";
            case GrapeCity.Spreadsheet.Charts.ChartFieldType.Formula:

                return "CELLREF";
            default:

                // Any other field type has no string and yields null.
                return null;
        }
    }
}
