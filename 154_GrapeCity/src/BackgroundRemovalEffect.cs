/*
 * Holds a picture's background-removal settings: four marquee edges stored as fractions, plus two
 * lists of foreground and background mark rectangles. ReadAttribute fills the edges from the t, b,
 * l and r attributes. ReadElement then walks the child elements, collecting mark rectangles
 * through ReadRectangle until it reaches a closing tag. Export writes the same data back as an a14
 * backgroundRemoval element, and WriteRectangles writes the marks. GetValue, SetValue and
 * GetValueName expose six settings by index 0 to 5: left, top, right, bottom, foreground marks and
 * background marks.
 */
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using Rectangle = GrapeCity.Drawing.Rectangle;

/// <summary>
/// Represents the background removal effect of a picture.
/// </summary>
internal sealed class BackgroundRemovalEffect : PictureEffect
{
    /// <summary>
    /// Mark rectangles read from foregroundMark and backgroundMark children. Export writes them
    /// back in list order, and SetValue replaces a list's whole contents.
    /// </summary>
    internal DynamicArray<Rectangle> ForegroundMarks;
    internal DynamicArray<Rectangle> BackgroundMarks;

    /// <summary>
    /// Marquee edges kept as fractions, because ReadAttribute divides the integer attribute by
    /// 100000. The top edge is read and written through Enabled.
    /// </summary>
    private double left;
    private double top;
    private double right;
    private double bottom;

    /// <summary>
    /// Gets or sets the top edge of the background removal rectangle.
    /// </summary>
    public double Enabled
    {
        get { return top; }
        set { top = value; }
    }

    /// <summary>
    /// Gets or sets the Bottom edge of the background removal rectangle.
    /// </summary>
    public double MarqueeBottom
    {
        get { return bottom; }
        set { bottom = value; }
    }

    /// <summary>
    /// Gets or sets the Left edge of the background removal rectangle.
    /// </summary>
    public double MarqueeLeft
    {
        get { return left; }
        set { left = value; }
    }

    /// <summary>
    /// Gets or sets the Right edge of the background removal rectangle.
    /// </summary>
    public double MarqueeRight
    {
        get { return right; }
        set { right = value; }
    }

    public BackgroundRemovalEffect()
    {
        // Both mark lists start empty, so ReadElement can add to them and Export can read their
        // size without a null check.
        ForegroundMarks = new DynamicArray<Rectangle>(0);
        BackgroundMarks = new DynamicArray<Rectangle>(0);
    }

    private protected override bool ReadElement(XmlReader reader, PackagePart part, UnitConverter unitConverter)
    {
        // Each Read advances one node. Child elements with content are consumed whole, either by
        // ReadRectangle or by the skip helper below, so the EndElement that ends the loop is the
        // effect element's own closing tag.
        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.EndElement:
                    return true;
                case XmlNodeType.Element:
                    switch (reader.LocalName)
                    {
                        case "foregroundMark":
                            ForegroundMarks.Add(ReadRectangle(reader));
                            // continue goes to the next reader.Read() of the while loop, so the
                            // skipping code below is never reached for a mark element.
                            continue;
                        case "backgroundMark":
                            BackgroundMarks.Add(ReadRectangle(reader));
                            continue;
                    }

                    // Any other child that has content is handed to
                    // OpenXmlHelper.IgnoreReadingElement, so its descendants never show up in this
                    // loop. Empty children need no skipping.
                    if (!reader.IsEmptyElement)
                    {
                        OpenXmlHelper.IgnoreReadingElement(reader);
                    }

                    break;
            }
        }

        return true;
    }

    private Rectangle ReadRectangle(XmlReader reader)
    {
        Rectangle rectangle = new Rectangle();
        // Captured before moving to the attributes, because once the reader is on an attribute
        // node IsEmptyElement no longer describes the element.
        bool isEmptyElement = reader.IsEmptyElement;

        // Attributes other than x1, y1, x2 and y2 are passed over. continue inside the switch
        // jumps to the MoveToNextAttribute test.
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                switch (reader.LocalName)
                {
                    case "x1":
                        rectangle.X = OpenXmlHelper.ReadAttributeAsST_Percentage(reader);
                        continue;
                    case "y1":
                        rectangle.Y = OpenXmlHelper.ReadAttributeAsST_Percentage(reader);
                        continue;
                    case "x2":
                        rectangle.Right = OpenXmlHelper.ReadAttributeAsST_Percentage(reader);
                        continue;
                    case "y2":
                        rectangle.Bottom = OpenXmlHelper.ReadAttributeAsST_Percentage(reader);
                        continue;
                }
            }
            while (reader.MoveToNextAttribute());
        }

        if (!isEmptyElement)
        {
            OpenXmlHelper.IgnoreReadingElement(reader);
        }

        return rectangle;
    }

    private protected override bool ReadAttribute(string localName, string value)
    {
        switch (localName)
        {
            case "t":
                // The value must be an integer string, or int.Parse throws. For example, t="10000"
                // stores 0.1.
                Enabled = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 100000.0;
                break;
            case "b":
                MarqueeBottom = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 100000.0;
                break;
            case "l":
                MarqueeLeft = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 100000.0;
                break;
            case "r":
                MarqueeRight = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 100000.0;
                break;
            // Unknown attribute names return false, so the caller can tell the attribute was not
            // consumed.
            default:
                return false;
        }

        return true;
    }

    internal override void Export(XmlWriter writer, PackagePart part, ExportContext context)
    {
        // Edges are written in the order t, b, l, r, each through ToExportPercentage. All
        // foreground marks follow, then all background marks.
        writer.WriteStartElement("a14", "backgroundRemoval", null);

        writer.WriteAttributeString("t", OpenXmlHelper.ToExportPercentage(Enabled));
        writer.WriteAttributeString("b", OpenXmlHelper.ToExportPercentage(MarqueeBottom));
        writer.WriteAttributeString("l", OpenXmlHelper.ToExportPercentage(MarqueeLeft));
        writer.WriteAttributeString("r", OpenXmlHelper.ToExportPercentage(MarqueeRight));

        WriteRectangles(writer, "foregroundMark", ref ForegroundMarks);
        WriteRectangles(writer, "backgroundMark", ref BackgroundMarks);

        writer.WriteEndElement();
    }

    private void WriteRectangles(XmlWriter writer, string elementName, ref DynamicArray<Rectangle> rectangles)
    {
        // Reads the list's count and backing array directly, and only the first size slots are
        // written. Each pass writes item j and stops once j + 1 reaches size, so a size of 3
        // writes items 0, 1 and 2. An empty list writes nothing.
        int size = rectangles._size;
        if (size > 0)
        {
            Rectangle[] items = rectangles._innerArray;
            for (int j = 0; ; j++)
            {
                writer.WriteStartElement("a14", elementName, null);

                writer.WriteAttributeString("x1", OpenXmlHelper.ToExportPercentage(items[j].LeftEmu));
                writer.WriteAttributeString("y1", OpenXmlHelper.ToExportPercentage(items[j].TopEmu));
                writer.WriteAttributeString("x2", OpenXmlHelper.ToExportPercentage(items[j].RightEmu));
                writer.WriteAttributeString("y2", OpenXmlHelper.ToExportPercentage(items[j].BottomEmu));

                writer.WriteEndElement();

                if (j + 1 >= size)
                {
                    break;
                }
            }
        }
    }

    internal override PictureEffectType EffectType => PictureEffectType.BackgroundRemoval;

    /// <summary>
    /// Matches indices 0 to 5 in GetValueName, GetValue and SetValue. Any other index returns null
    /// or is ignored.
    /// </summary>
    public override int ValueCount => 6;

    internal override string GetValueName(int index)
    {
        switch (index)
        {
            case 0:
                return "MarqueeLeft";
            case 1:
                return "MarqueeTop";
            case 2:
                return "MarqueeRight";
            case 3:
                return "MarqueeBottom";
            case 4:
                return "ForegroundMarks";
            case 5:
                return "BackgroundMarks";
        }

        return null;
    }

    /// <summary>
    /// Indices 0 to 3 need a boxed double and 4 and 5 need a Rectangle[], otherwise the cast
    /// throws. For a mark list, the old contents are cleared before the new array is added.
    /// </summary>
    internal override void SetValue(int index, object value)
    {
        switch (index)
        {
            case 0:
                MarqueeLeft = (double)value;
                break;
            case 1:
                // Index 1, named MarqueeTop, is stored through Enabled, which holds the top edge.
                Enabled = (double)value;
                break;
            case 2:
                MarqueeRight = (double)value;
                break;
            case 3:
                MarqueeBottom = (double)value;
                break;
            case 4:
                {
                    ForegroundMarks.Clear();
                    Rectangle[] marks = (Rectangle[])value;
                    ForegroundMarks.Add(marks, 0, marks.Length);
                    break;
                }
            case 5:
                {
                    BackgroundMarks.Clear();
                    Rectangle[] marks = (Rectangle[])value;
                    BackgroundMarks.Add(marks, 0, marks.Length);
                    break;
                }
        }
    }

    internal override object GetValue(int index)
    {
        switch (index)
        {
            case 0:
                return MarqueeLeft;
            case 1:
                return Enabled;
            case 2:
                return MarqueeRight;
            case 3:
                return MarqueeBottom;
            case 4:
                // Marks are returned as arrays, the same form SetValue accepts, so a value read
                // here can be passed back to SetValue unchanged.
                return ForegroundMarks.ToArray();
            case 5:
                return BackgroundMarks.ToArray();
        }

        return null;
    }
}
