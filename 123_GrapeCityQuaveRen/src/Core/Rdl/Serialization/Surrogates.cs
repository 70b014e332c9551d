/*
 * Reads and writes several report model objects as RDL XML: a Style under a SeriesLineStyle
 * element, Shape items, Slider, a SortByCollection in two element forms (SortExpressions and
 * Sorting), and a StyleSheet holding Style items. Each class binds one model type to an element
 * name. It either walks the reader forward by hand until the matching end tag, or hands off to
 * base helpers such as ReadAttributesAndChildren, ReadCollection and WriteNode with per-child
 * callbacks that return false for unknown children. Nested Style content is not parsed here; it is
 * delegated to the Style serializer looked up in the context's surrogate registry by name or by
 * type.
 */
#nullable disable
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization;

/// <summary>
/// Maps a Style to a SeriesLineStyle element; only the Default value of the border color, border
/// style and border width is read, and every other child is skipped.
/// </summary>
internal sealed class ScriptSurrogate : ReportElementSerializer<Style>
{
    public ScriptSurrogate(SerializationContext manager) : base(manager, "SeriesLineStyle") { }

    private void PhraseBorderWidth(NamespaceMappingXmlReader reader, BorderWidth borderWidth)
    {
        // The name is captured first because the reader moves on, and the loop stops at the end
        // tag with this same name. An empty element has no end tag, so returning early keeps Read
        // from walking into the parent's content.
        string localName = reader.LocalName;
        if (reader.IsEmptyElement)
            return;
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
            {
                break;
            }

            if (reader.NodeType != XmlNodeType.Element)
                continue;

            switch (reader.LocalName)
            {
                case "Default":
                    // Width is checked as a length expression within the bounds 0.25 to 20, and
                    // the element name is passed to the validator along with the text.
                    borderWidth.Default = ValueValidator.ValidateLengthExpression(reader.ReadString(), "Default", 0.25f, 20f);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }
    /// <summary>
    /// Same walk as PhraseBorderWidth, but Default is parsed as an expression with no range check.
    /// </summary>
    private void PhraseBorderStyle(NamespaceMappingXmlReader reader, BorderStyle borderStyle)
    {
        string localName = reader.LocalName;
        if (reader.IsEmptyElement)
            return;
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
            {
                break;
            }

            if (reader.NodeType != XmlNodeType.Element)
                continue;

            switch (reader.LocalName)
            {
                case "Default":
                    borderStyle.Default = ExpressionInfo.Parse(reader.ReadString());
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }
    /// <summary>
    /// Same walk as PhraseBorderStyle; Default is parsed as an expression without validation.
    /// </summary>
    private void PhraseBorderColor(NamespaceMappingXmlReader reader, BorderColor borderColor)
    {
        string localName = reader.LocalName;
        if (reader.IsEmptyElement)
            return;
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
            {
                break;
            }

            if (reader.NodeType != XmlNodeType.Element)
                continue;

            switch (reader.LocalName)
            {
                case "Default":
                    borderColor.Default = ExpressionInfo.Parse(reader.ReadString());
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }
    protected override void ReadItemContent2(NamespaceMappingXmlReader reader, Style value)
    {
        // An empty SeriesLineStyle has no children and no end tag, so the Style keeps its current
        // values.
        if (reader.IsEmptyElement) return;
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
            {
                return;
            }

            if (reader.NodeType != XmlNodeType.Element)
                continue;

            switch (reader.LocalName)
            {
                case "BorderColor":
                    PhraseBorderColor(reader, value.BorderColor);
                    break;
                case "BorderStyle":
                    PhraseBorderStyle(reader, value.BorderStyle);
                    break;
                case "BorderWidth":
                    PhraseBorderWidth(reader, value.BorderWidth);
                    break;
                // A nested Style wrapper is not skipped: the loop keeps reading inside it, so its
                // border children are handled by this same switch.
                case "Style":
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }
    protected override void WriteItemContent2(XmlWriter writer, Style value)
    {
        // Nothing is written when any border object is null or when all three defaults are
        // inherited, so a style with no border settings emits no element.
        if (value.BorderColor == null || value.BorderStyle == null || value.BorderWidth == null)
        {
            return;
        }

        if (IsAllBordersMissing(value))
            return;

        RdlWriterExtensions.WriteDDStartElement(writer, "SeriesLineStyle", Manager2);
        // The body inside SeriesLineStyle comes from whatever serializer is registered for Style
        // in this namespace, not from this class.
        Manager2.Surrogates.GetSurrogate("Style", NamespaceURI).Write(value, writer);
        writer.WriteEndElement();
    }

    private bool IsAllBordersMissing(Style value)
    {
        if (value == null)
            return true;
        return value.BorderColor.Default.IsInheritedValue()
               && value.BorderStyle.Default.IsInheritedValue()
               && value.BorderWidth.Default.IsInheritedValue();
    }

}

/// <summary>
/// Serializes Shape items; common report item content is handled by the base class, and this class
/// adds ShapeStyle and AccessibleDescription.
/// </summary>
internal sealed class TextRunSurrogate : ReportItemSerializer2<Shape>
{
    public TextRunSurrogate(SerializationContext manager) : base(manager, "Shape") { }

    protected override void WriteExtraContent(XmlWriter writer, Shape value)
    {
        RdlWriterExtensions.WriteDDStartElement(writer, "ShapeStyle", Manager2);
        // ShapeStyle is always written, even when empty, while AccessibleDescription is written
        // only when IsNotEmptyExpression holds for it.
        writer.WriteString((string)value.ShapeStyle);
        writer.WriteEndElement();

        WriteValue<ExpressionInfo>(writer, "AccessibleDescription", value.AccessibleDescription,
            new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
    }

    protected override void ReadItemContent2(NamespaceMappingXmlReader reader, Shape value)
    {
        ReadAttributesAndChildren<Shape>(reader, value, PhraseShapeCase, ReadNameAttribute);
    }

    private static bool PhraseShapeCase(Shape item, NamespaceMappingXmlReader node, ReportElementSerializer<Shape> serializer)
    {
        // Children shared by all report items are tried first; the Shape-specific cases run only
        // when TryReadElement declines. Returning false tells the caller the child was not
        // recognised.
        if (TryReadElement(item, node, serializer))
            return true;

        switch (node.LocalName)
        {
            case "ShapeStyle":
                item.ShapeStyle = ReadExpression(node);
                return true;

        }

        switch (node.LocalName)
        {
            case "AccessibleDescription":
                item.AccessibleDescription = ReadExpression(node);
                break;
            default:
                return false;
        }
        return true;
    }
}

/// <summary>
/// Serializes a Slider with its Hidden flag and optional LabelData.
/// </summary>
internal sealed class SizeSurrogate : ReportElementSerializer<Slider>
{
    public SizeSurrogate(SerializationContext manager) : base(manager, "Slider") { }

    protected override void ReadItemContent2(NamespaceMappingXmlReader reader, Slider value)
    {
        // No attribute reader is passed, so attributes on the Slider element are not read.
        ReadAttributesAndChildren<Slider>(reader, value, PhraseSliderCase, null);
    }

    private static bool PhraseSliderCase(Slider item, NamespaceMappingXmlReader node, ReportElementSerializer<Slider> serializer)
    {
        switch (node.LocalName)
        {
            case "Hidden":
                item.Hidden = node.ReadBool();
                break;
            case "LabelData":
                // LabelData is read by the surrogate registered under the child's own element
                // name.
                item.LabelData = serializer.ReadSurrogateNamed<LabelData>(node.LocalName, node);
                break;
            default:
                return false;
        }
        return true;
    }

    protected override void WriteItemContent2(XmlWriter writer, Slider value)
    {
        WriteNode<Slider>(writer, "Slider", value, (nodeWriter, item, serializer) =>
        {
            if (item.LabelData != null)
            {
                serializer.WriteSurrogateNamed(item.LabelData, "LabelData", nodeWriter);
            }
            // Hidden is written only when it differs from the context's SliderHiddenDefault, and
            // LabelData only when set, so a Slider with the default Hidden and no LabelData writes
            // neither child.
            WriteValue<bool>(nodeWriter, "Hidden", item.Hidden,
                new Predicate<bool>[] { NotDefaultPredicate<bool>(serializer.Manager2.Defaults.SliderHiddenDefault) });
        });
    }
}

/// <summary>
/// Reads and writes a SortByCollection as SortExpressions containing SortExpression elements with
/// Direction and Value children; LineSurrogate handles the same collection in the Sorting and
/// SortBy form.
/// </summary>
internal class RectangleSurrogate : RdlSerializer
{
    /// <summary>
    /// Line and column of the child being read, kept so an invalid Direction can be reported at its
    /// position.
    /// </summary>
    private int _lineNumber;
    private int _errorPosition;

    public RectangleSurrogate(SerializationContext manager) : base(manager) { }

    public override string ElementName => "SortExpressions";
    public override Type ObjectType => typeof(SortByCollection);

    protected override object ReadCore(NamespaceMappingXmlReader reader)
    {
        SortByCollection sortByCollection = new SortByCollection();
        while (IsAtOwnElement(reader))
        {
            if (reader.LocalName == "SortExpression")
            {
                var sortBy = GetSortExpressions(reader);
                sortByCollection.Add(sortBy);
            }
        }
        return sortByCollection;
    }
    private SortBy GetSortExpressions(NamespaceMappingXmlReader reader)
    {
        var sortBy = new SortBy();

        while (IsAtNamedElement(reader, "SortExpression"))
        {
            // Captured before ReadString advances the reader, so the reported position is that of
            // the child's start tag.
            _lineNumber = reader.LineNumber;
            _errorPosition = reader.LinePosition;
            switch (reader.LocalName)
            {
                case "Direction":
                    try
                    {
                        // Enum.Parse is case-sensitive and also accepts numeric text; an unknown
                        // name throws ArgumentException, which is reported through the validator
                        // and leaves Direction at its previous value.
                        sortBy.Direction = (SortByDirection)Enum.Parse(typeof(SortByDirection), reader.ReadString());
                    }
                    catch (ArgumentException)
                    {
                        ValueValidator.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _errorPosition);
                    }
                    break;
                case "Value":
                    sortBy.SortExpression = ExpressionInfo.Parse(reader.ReadString());
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        return sortBy;
    }

    protected override void WriteCore(object obj, XmlWriter writer)
    {
        // A non-SortByCollection object or an empty collection writes nothing, not even the
        // container element.
        if (!(obj is SortByCollection sortBys) || sortBys.Count == 0)
            return;

        writer.WriteStartElement("SortExpressions");
        foreach (var sortBy in sortBys)
        {
            writer.WriteStartElement("SortExpression");
            writer.WriteElementString("Direction", sortBy.Direction.ToString());
            // Direction is written as its enum name, the same form Enum.Parse accepts when the
            // file is read back.
            writer.WriteElementString("Value", (string)sortBy.SortExpression);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
}

/// <summary>
/// Handles a SortByCollection in the Sorting form, where each SortBy child holds Direction and
/// SortExpression.
/// </summary>
internal sealed class LineSurrogate : ReportElementSerializer<SortByCollection>
{
    public LineSurrogate(SerializationContext manager) : base(manager, "Sorting") { }

    protected override void ReadItemContent2(NamespaceMappingXmlReader reader, SortByCollection value)
    {
        // The collection's child element name is SortBy, and PhraseSortBy fills each item from its
        // children.
        ReadCollection<SortBy>(reader, value, "SortBy", PhraseSortBy, null, false);
    }

    private static bool PhraseSortBy(SortBy item, NamespaceMappingXmlReader node, ReportElementSerializer<SortByCollection> serializer)
    {
        switch (node.LocalName)
        {
            case "Direction":
                item.Direction = RdlReaderExtensions.ReadEnum<SortByDirection>(node, item.Direction, false);
                break;
            case "SortExpression":
                item.SortExpression = ReadExpression(node);
                break;
            default:
                return false;
        }
        return true;
    }

    protected override void WriteItemContent2(XmlWriter writer, SortByCollection value)
    {
        // An empty collection writes no Sorting element at all.
        if (value.Count == 0) return;

        writer.WriteStartElement("Sorting");
        foreach (var sortBy in value)
        {
            writer.WriteStartElement("SortBy");
            writer.WriteElementString("Direction", sortBy.Direction.ToString());
            writer.WriteElementString("SortExpression", (string)sortBy.SortExpression);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
}

/// <summary>
/// A StyleSheet is a collection of Style items plus an optional AutoUpgrade flag carried as an
/// attribute on the extension-namespace StyleSheet element.
/// </summary>
internal sealed class SharedDataSetSurrogate : ReportElementSerializer<StyleSheet>
{
    private const string AutoUpgradeAttributeName = "AutoUpgrade";
    public SharedDataSetSurrogate(SerializationContext manager) : base(manager, "StyleSheet") { }

    protected override void ReadItemContent2(NamespaceMappingXmlReader reader, StyleSheet value)
    {
        // The attribute is read while the reader is still on the start tag, since the loop below
        // moves off it. bool.Parse accepts true or false in any case and throws FormatException on
        // other text; an absent or empty attribute leaves AutoUpgrade unchanged.
        if( reader.NamespaceURI == Manager2.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension) && reader.LocalName == ElementName )
        {
            var autoUpgradeValue = reader.GetAttribute(AutoUpgradeAttributeName);
            if( !string.IsNullOrEmpty(autoUpgradeValue) )
            {
                value.AutoUpgrade = bool.Parse(autoUpgradeValue);
            }
        }
        
        // Skip already leaves the reader on the next node, so that node is not read past.
        var skipped = false;
        while (skipped || reader.Read())
        {
            skipped = false;
            if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
            {
                return;
            }

            if (reader.NodeType != XmlNodeType.Element)
                continue;

            // A StyleSheet start element met inside the loop only contributes its AutoUpgrade
            // attribute; its children are then walked by this same loop.
            if ( reader.NamespaceURI == Manager2.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension) && reader.LocalName == ElementName )
            {
                var autoUpgradeValue = reader.GetAttribute(AutoUpgradeAttributeName);
                if( !string.IsNullOrEmpty(autoUpgradeValue) )
                {
                    value.AutoUpgrade = bool.Parse(autoUpgradeValue);
                }
                continue;
            }
            var surrogate = Manager2.Surrogates.GetSurrogate(typeof (Style));
            if (reader.LocalName == "Style")
            {
                // The Style serializer consumes the whole Style element; a null or non-Style
                // result is dropped rather than added.
                var item = surrogate.Read(reader) as Style;
                if (item != null)
                    value.Add(item);
            }
            else
            {
                reader.Skip();
                skipped = true;
            }
        }
    }

    protected override void WriteItemContent2(XmlWriter writer, StyleSheet value)
    {
        RdlWriterExtensions.WriteDDStartElement(writer, "StyleSheet", Manager2);
        
        // AutoUpgrade is written only when true, lower-cased because bool.ToString gives "True".
        if (value.AutoUpgrade)
        {
            writer.WriteAttributeString(AutoUpgradeAttributeName, value.AutoUpgrade.ToString().ToLower());
        }
        
        var surrogate = Manager2.Surrogates.GetSurrogate(typeof (Style));
        // Each item is written through the registered Style serializer, in collection order.
        foreach (var item in value)
            surrogate.Write(item, writer);
        writer.WriteEndElement();
    }
}
