/*
 * Holds a text body as a list of paragraphs whose characters all live in one shared Text string,
 * and moves it to and from DrawingML XML. ReadBody walks the body's child elements, parsing body
 * properties, list-style levels and paragraphs. It joins the paragraph text with newlines, and
 * each paragraph records its StartIndex and Length in that string. WriteBody emits txBody with
 * bodyPr, then lstStyle, then one a:p per paragraph. For rotated vertical titles it swaps
 * horizontal and vertical alignment while writing and restores them afterwards.
 */
using System;
using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal abstract class TextBody<T> where T : IEquatable<T>, new()
{
    /// <summary>
    /// Each paragraph's StartIndex and Length are absolute offsets into Text, which holds all
    /// paragraphs joined by '\n'.
    /// </summary>
    internal DynamicArray<TextParagraph<T>> Paragraphs;
    internal string Text;

    private BodyProperties bodyProperties;

    /// <summary>
    /// ReadBody replaces this when it meets an lstStyle element.
    /// </summary>
    internal DynamicArray<ListStyleLevel> listStyles;

    protected internal abstract TextParagraph<T> CreateParagraph();
    protected internal abstract void InitializeRun(T fromDefault);

    /// <summary>
    /// With b false the body starts with one paragraph holding a new T and default body properties.
    /// With b true it starts with no paragraphs and no BodyProperties, so these must be supplied,
    /// for example by ReadBody, before SetVerticalAlignment or WriteBody dereference
    /// BodyProperties.
    /// </summary>
    public TextBody(bool b)
    {
        Text = "";
        Paragraphs = new DynamicArray<TextParagraph<T>>(1);
        if (!b)
        {
            TextParagraph<T> p = CreateParagraph();
            Paragraphs.Add(p);
            p.Value = new T();
            bodyProperties = new BodyProperties();
        }
    }

    internal BodyProperties BodyProperties
    {
        get { return bodyProperties; }
        set { bodyProperties = value; }
    }

    public void AddParagraph(TextParagraph<T> p)
    {
        Paragraphs.Add(p);
    }

    public int ParagraphCount
    {
        get
        {
            return Paragraphs._size;
        }
    }
    public TextParagraph<T> this[int index]
    {
        get
        {
            return Paragraphs._innerArray[index];
        }
    }
    /// <summary>
    /// Reads the children of an lstStyle element into list-style levels, taking the level from the
    /// fourth character of the child's local name. For lvl3pPr that is '3', giving Level3, and for
    /// defPPr it is 'P', giving Base; any other character leaves _u at its default. Empty child
    /// elements are skipped and never added.
    /// </summary>
    internal static DynamicArray<ListStyleLevel> ReadListStyles(XmlReader p, PackagePart b, ImportContext c)
    {
        var list = new DynamicArray<ListStyleLevel>(0);
        if (!p.IsEmptyElement)
        {                
            // Stops at the first EndElement that Read reaches, which is the lstStyle end tag only
            // when _c has consumed each child's own end tag.
            while (p.Read() && p.NodeType != XmlNodeType.EndElement)
            {
                var reader = p;
                if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
                {
                    ListStyleLevel item = new ListStyleLevel();
                    switch (reader.LocalName[3])
                    {
                        case '1':
                            item._u = ListLevel.Level1;
                            break;
                        case '2':
                            item._u = ListLevel.Level2;
                            break;
                        case '3':
                            item._u = ListLevel.Level3;
                            break;
                        case '4':
                            item._u = ListLevel.Level4;
                            break;
                        case '5':
                            item._u = ListLevel.Level5;
                            break;
                        case '6':
                            item._u = ListLevel.Level6;
                            break;
                        case '7':
                            item._u = ListLevel.Level7;
                            break;
                        case '8':
                            item._u = ListLevel.Level8;
                            break;
                        case '9':
                            item._u = ListLevel.Level9;
                            break;
                        default:
                            if (reader.LocalName[3] == 'P')
                            {
                                item._u = ListLevel.Base;
                            }
                            break;
                    }
                    item._c(reader, b, c);
                    list.Add(item);                      
                }
            }                   
        }
        return list;
    }

    /// <summary>
    /// Parses the body element's children: bodyPr creates new body properties, lstStyle replaces
    /// listStyles, and each p becomes a paragraph. Paragraphs are appended after any already in
    /// Paragraphs, and all other elements are skipped. An empty element leaves Text unchanged.
    /// </summary>
    internal void ReadBody(XmlReader p, PackagePart b, ImportContext c, Worksheet d)
    {
        if (!p.IsEmptyElement)
        {
            // The builder comes from a cache and is handed back through GetStringAndRelease after
            // the loop.
            var sb = GrapeCity.StringBuilderCache.Acquire(16);
            // Tracks whether a paragraph has already been read, so the separator goes only between
            // paragraphs and never before the first.
            bool flag = false;
            while (p.Read())
            {
                XmlNodeType nodeType = p.NodeType;
                if (nodeType == XmlNodeType.EndElement)
                {
                    break;
                }
                if (nodeType == XmlNodeType.Element)
                {
                    switch (p.LocalName)
                    {
                        case "bodyPr":
                            bodyProperties = new BodyProperties();
                            bodyProperties._c(p, b, c.UnitConverter);
                            continue;
                        case "lstStyle":
                            listStyles = ReadListStyles(p, b, c);
                            continue;
                        case "p":
                            {
                                TextParagraph<T> o = CreateParagraph();
                                // StartIndex is taken after the separator is appended, so no
                                // paragraph holds the newline; for "ab" then "cd" the text is
                                // "ab\ncd", the second paragraph starts at 3 with length 2.
                                if (flag)
                                {                                            
                                    sb.Append('\n');
                                }
                                flag = true;
                                o.StartIndex = sb.Length;
                                o._h(p, b, c, sb, d);
                                o.Length = sb.Length - o.StartIndex;
                                Paragraphs.Add(o);
                                break;
                            }
                        default:
                            continue;
                    }
                }
            }
            Text = GrapeCity.StringBuilderCache.GetStringAndRelease(sb);
        }
    }

    /// <summary>
    /// Sets the body's vertical alignment and applies the horizontal alignment a to every
    /// paragraph; BodyProperties must not be null.
    /// </summary>
    internal void SetVerticalAlignment(TextAlign a, VerticalAlignment b)
    {
        bodyProperties._q = b;
        int size = Paragraphs._size;
        if (size != 0)
        {
            TextParagraph<T>[] _innerArray = Paragraphs._innerArray;
            for (int i = 0; i < size; i++)
            {
                _innerArray[i].ApplyAlign(a);
            }
        }
    }

    internal virtual TextAlign GetDefaultAlign()
    {
        return TextAlign.Left;
    }

    /// <summary>
    /// Turns a horizontal alignment into the vertical one used for text rotated by textOrientation
    /// degrees. At 90, Left maps to Bottom and Right to Top; at any other angle Left maps to Top
    /// and Right to Bottom. The centred kinds map to Center, and unlisted values to Top.
    /// </summary>
    private VerticalAlignment ToVerticalAlignment(TextAlign c, int textOrientation)
    {
        switch (c)
        {
            case TextAlign.Left:
                return textOrientation == 90 ? VerticalAlignment.Bottom : VerticalAlignment.Top;
            case TextAlign.Center:
            case TextAlign.Justified:
            case TextAlign.Distributed:
                return VerticalAlignment.Center;
            case TextAlign.Right:
                return textOrientation == 90 ? VerticalAlignment.Top : VerticalAlignment.Bottom;
        }
        return VerticalAlignment.Top;
    }

    /// <summary>
    /// Maps a vertical alignment back to a horizontal one. At 90 degrees Top gives Left and Bottom
    /// gives Right; at any other angle Top gives Right and Bottom gives Left. Center, Justify and
    /// Distributed give Center.
    /// </summary>
    private TextAlign ToTextAlign(VerticalAlignment c, int textOrientation)
    {
        switch (c)
        {
            case VerticalAlignment.Top:
                return textOrientation == 90 ? TextAlign.Left : TextAlign.Right;
            case VerticalAlignment.Bottom:
                return textOrientation == 90 ? TextAlign.Right : TextAlign.Left;
            case VerticalAlignment.Center:
            case VerticalAlignment.Justify:
            case VerticalAlignment.Distributed:
                return TextAlign.Center;
        }
        return TextAlign.Left;
    }

    /// <summary>
    /// Downward and Vertical count as 90 degrees, Upward as 270, and every other orientation as 0,
    /// meaning no rotation.
    /// </summary>
    private int GetRotationAngle(TextOrientation c)
    {
        switch (c)
        {
            case TextOrientation.Downward:
            case TextOrientation.Vertical:
                return 90;
            case TextOrientation.Upward:
                return 270;
        }
        return 0;
    }

    /// <summary>
    /// Writes the body as a txBody element in namespace uri. When vertTitle is set and the text is
    /// rotated, alignment is swapped for output only. For Vertical text with default Left and a
    /// stored Top, bodyPr is written with Bottom and the paragraphs with Left. id passes by
    /// reference through every list-style and paragraph writer, so its changes carry from one call
    /// to the next.
    /// </summary>
    internal void WriteBody(XmlWriter writer, PackagePart b, ExportContext c, bool d, ref int id, bool hasEmptyNode, string uri, bool vertTitle = false)
    {
        writer.WriteStartElement(uri, "txBody", null);
        var savedVertAlignment = BodyProperties._q;
        TextAlign textAlign = GetDefaultAlign();
        int textOrientation = GetRotationAngle(BodyProperties._g);
        var needXPVertRotation = vertTitle && textOrientation != 0;
        if (needXPVertRotation)
        {
            BodyProperties._q = ToVerticalAlignment(textAlign, textOrientation);
        }

        // BodyProperties is written while it holds the swapped alignment, so the restore below
        // must come after this call.
        BodyProperties._d(writer, b, c);

        if (needXPVertRotation)
        {
            BodyProperties._q = savedVertAlignment;
        }

        // lstStyle is written even when there are no levels, keeping it between bodyPr and the
        // paragraphs.
        writer.WriteStartElement("a", "lstStyle", null);

        var sizeChild = listStyles._size;
        if (sizeChild != 0)
        {
            ListStyleLevel[] _innerArray = listStyles._innerArray;
            for (int i = 0; i < sizeChild; i++)
            {
                _innerArray[i]._b(writer, b, c, d, ref id, null, false);
            }
        }

        writer.WriteEndElement();

        sizeChild = Paragraphs._size;
        if(sizeChild != 0)
        {
            TextParagraph<T>[] _innerArray = Paragraphs._innerArray;
            if (needXPVertRotation)
            {
                var titleVertAlignment = ToTextAlign(savedVertAlignment, textOrientation);
                for (int i = 0; i < sizeChild; i++)
                {
                    var item = _innerArray[i];

                    writer.WriteStartElement("a", "p", null);
                    item.ApplyAlign(titleVertAlignment);
                    item.WriteParagraph(writer, b, c, d, ref id, hasEmptyNode);
                    // Resets the paragraph to the default alignment after writing, not to whatever
                    // alignment it had before.
                    item.ApplyAlign(textAlign);
                    writer.WriteEndElement();
                }
            }
            else
            {
                for (int i = 0; i < sizeChild; i++)
                {
                    writer.WriteStartElement("a", "p", null);
                    _innerArray[i].WriteParagraph(writer, b, c, d, ref id, hasEmptyNode);
                    writer.WriteEndElement();
                }
            }
        }

        writer.WriteEndElement();
    }
}
