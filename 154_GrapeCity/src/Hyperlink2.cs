/*
 * Carries the attributes of a hyperlink element (relationship id, invalid URL, action, target
 * frame, tooltip and three flags) and moves them between XML and its fields. ReadXml fills
 * whichever attributes are present. WriteXml writes the id in every case and the rest only when
 * they differ from their usual defaults, so a read followed by a write drops default-valued
 * attributes. IsIdEmpty lets a caller tell whether a relationship id was set.
 */
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal struct Hyperlink2
{
    /// <summary>
    /// Only this instance starts with history true; a plain default Hyperlink2 has history false,
    /// so its WriteXml emits history="0".
    /// </summary>
    internal static readonly Hyperlink2 Default;
    private string id;
    private string invalidUrl;
    private string action;
    private string targetFrame;
    private string tooltip;
    private bool history;
    private bool highlightClick;
    private bool endSound;
    static Hyperlink2()
    {
        Default.history = true;
    }

    internal void WriteXml(XmlWriter writer, PackagePart part, ExportContext context, string elementName = "hlinkClick")
    {
        writer.WriteStartElement("a", elementName, null);
        // The id is written under the r prefix in the relationships namespace, whether or not it
        // has been set.
        writer.WriteAttributeString("r", "id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", this.id);
        if (!string.IsNullOrEmpty(this.invalidUrl))
        {
            writer.WriteAttributeString("invalidUrl", this.invalidUrl);
        }
        if (!string.IsNullOrEmpty(this.action))
        {
            writer.WriteAttributeString("action", this.action);
        }
        if (!string.IsNullOrEmpty(this.targetFrame))
        {
            writer.WriteAttributeString("tgtFrame", this.targetFrame);
        }
        if (!string.IsNullOrEmpty(this.tooltip))
        {
            writer.WriteAttributeString("tooltip", this.tooltip);
        }
        // history is written only when false, and the other two flags only when true, so values
        // equal to their defaults are left out.
        if (!this.history)
        {
            writer.WriteAttributeString("history", "0");
        }
        if (this.highlightClick)
        {
            writer.WriteAttributeString("highlightClick", "1");
        }
        if (this.endSound)
        {
            writer.WriteAttributeString("endSnd", "1");
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Attributes are matched by local name, so the prefixed r:id arrives as id. The three flags
    /// are parsed by OpenXmlHelper.ReadAttributeAsBoolean, and missing attributes keep their
    /// current field values.
    /// </summary>
    internal void ReadXml(XmlReader reader, PackagePart part, UnitConverter unitConverter)
    {
        bool isEmptyElement = reader.IsEmptyElement;
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                switch (reader.LocalName)
                {
                    case "id":
                        this.id = reader.Value;
                        break;
                    case "invalidUrl":
                        this.invalidUrl = reader.Value;
                        break;
                    case "action":
                        this.action = reader.Value;
                        break;
                    case "tgtFrame":
                        this.targetFrame = reader.Value;
                        break;
                    case "tooltip":
                        this.tooltip = reader.Value;
                        break;
                    case "history":
                        this.history = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;
                    case "highlightClick":
                        this.highlightClick = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;
                    case "endSnd":
                        this.endSound = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;
                }
            }
            while (reader.MoveToNextAttribute());
        }
        // After the attributes, each child element is skipped in turn; the loop stops at the first
        // node that is not an element, such as the end tag.
        if (!isEmptyElement)
        {
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    break;
                }
                OpenXmlHelper.IgnoreReadingElement(reader);
            }
        }
    }

    internal bool IsIdEmpty()
    {
        return string.IsNullOrEmpty(this.id);
    }
}
