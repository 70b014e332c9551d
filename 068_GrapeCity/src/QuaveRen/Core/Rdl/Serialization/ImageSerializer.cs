/*
 * Reads and writes the RDL Image report item. Reading passes TryReadImageElement to wvk along with
 * a delegate that reads the Name attribute. TryReadImageElement tries the shared report-item
 * elements first, then the DD extension elements, then the image-specific ones. Writing emits an
 * Image element whose children are mostly skipped when empty, undefined or equal to a
 * bcbg.Defaults value, followed by the alignment and layer extensions under the dd prefix.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ImageSerializer : ReportItemSurrogate<Image>
    {
        public ImageSerializer(SerializationContext manager) : base(manager, "Image") { } 

        protected override void ReadProperties(XmlElementReader reader, Image image)
        {
            wvk(reader, image, TryReadImageElement, (i, r) => i.Name = r.GetAttribute("Name"));
        }

        /// <summary>
        /// Order matters: TryReadReportItemElement handles the elements common to all report items
        /// before the image's own names are checked. In the extension namespace only
        /// VerticalAlignment, HorizontalAlignment and LayerName are accepted, and any other
        /// extension element returns false.
        /// </summary>
        private static bool TryReadImageElement(Image image, XmlElementReader reader, ElementSerializer<Image> surrogate)
        {
            if (TryReadReportItemElement(reader, image, surrogate))
                return true;

            if (surrogate.bcbg.IsDDRdlExtensionNamespace(reader.NamespaceURI))
            {
                switch (reader.LocalName)
                {
                case "VerticalAlignment":
                    image.VerticalAlignment = ExpressionInfo.Parse(reader.ReadString());
                    return true;
                case "HorizontalAlignment":
                    image.HorizontalAlignment = ExpressionInfo.Parse(reader.ReadString());
                    return true;
                case "LayerName":
                    image.LayerName = reader.ReadString();
                    return true;
                default:
                    return false;
                }
            }
            
            // These image-specific names are reached only for elements outside the extension
            // namespace that the shared report-item handler did not consume.
            switch (reader.LocalName)
            {
            case "Action":
                image.Action = surrogate.wuw<Action>(reader);
                break;
            case "LinkToChild":
                image.LinkToChild = reader.ReadString();
                break;
            case "MIMEType":
                image.MIMEType = ExpressionInfo.Parse(reader.ReadString());
                break;
            case "Source":
                image.Source = EnumReader.ReadEnum<ImageSource>(reader, image.Source, false);
                break;
            case "Sizing":
                image.Sizing = EnumReader.ReadEnum<ImageSizing>(reader, image.Sizing, false);
                break;
            case "Value":
                image.Value = ExpressionInfo.Parse(reader.ReadString());
                break;
            default:
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the specified report image.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="image">The image.</param>
        protected override void __n1add800a5124b47273590edf(XmlWriter writer, Image image)
        {
            // Sizing, Source and Value are written every time, with Value written as an empty
            // element when it is EmptyString; the other children are conditional.
            writer.WriteStartElement("Image");
            writer.WriteAttributeString("Name", image.Name);
            wuy(image.Action, "Action", writer);
            if (image.Bookmark != null && image.Bookmark != ExpressionInfo.EmptyString)
                writer.WriteElementString("Bookmark", image.Bookmark);
            
            if (image.Custom.InnerXML.Length > 0)
                wuy(image.Custom, "Custom", writer);
            wwc<string>(writer, "DataElementName", image.DataElementName, wvw);
            if (image.DataElementOutput != bcbg.Defaults.DataElementOutputDefault)
                writer.WriteElementString("DataElementOutput",
                    image.DataElementOutput.ToString());
            // Height and Width are skipped when wut(image) is true or the length is undefined or
            // invalid, but a zero value is still written. Left and Top are also dropped when zero,
            // so an image at 0,0 writes neither.
            if (!ElementSerializerBase.wut(image) && !image.Height.IsUndefined && image.Height.IsValid)
                writer.WriteElementString("Height", (string)image.Height);
            if (image.Label != null && image.Label != ExpressionInfo.EmptyString)
                writer.WriteElementString("Label", image.Label);
            if (!ElementSerializerBase.wut(image) && !image.Left.IsUndefined && image.Left.IsValid && !image.Left.IsZero)
                writer.WriteElementString("Left", (string)image.Left);
            wwc<string>(writer, "LinkToChild", image.LinkToChild, wvw);
            wwc<ExpressionInfo>(writer, "MIMEType", image.MIMEType, wvz);
            writer.WriteElementString("Sizing", image.Sizing.ToString());
            writer.WriteElementString("Source", image.Source.ToString());
            wuy(image.Style, "Style", writer);
            wwc<ExpressionInfo>(writer, "ToolTip", image.ToolTip, wvz);
            if (!ElementSerializerBase.wut(image) && !image.Top.IsUndefined && image.Top.IsValid && !image.Top.IsZero)
                writer.WriteElementString("Top", (string)image.Top);
            if (image.Value != ExpressionInfo.EmptyString)
                writer.WriteElementString("Value", image.Value);
            else
                writer.WriteElementString("Value", "");
            wuy(image.Visibility, "Visibility", writer);
            if (!ElementSerializerBase.wut(image) && !image.Width.IsUndefined && image.Width.IsValid)
                writer.WriteElementString("Width", (string)image.Width);
            // ZIndex is written only when it differs from bcbg.Defaults.ZIndexDefault.
            if (image.ZIndex != bcbg.Defaults.ZIndexDefault)
                writer.WriteElementString("ZIndex", XmlConvert.ToString(image.ZIndex));

            // Write the RdlEx extension.
            if (image.VerticalAlignment.ToString() != "Top")
                writer.WriteElementString("dd", "VerticalAlignment", bcbg.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension),
                    image.VerticalAlignment);
            // VerticalAlignment above is written only when its text is not Top, and
            // HorizontalAlignment only when its text is not Left. The comparison is on the
            // expression text, so an expression that merely evaluates to Left is still written.
            if (image.HorizontalAlignment.ToString() != "Left")
                writer.WriteElementString("dd", "HorizontalAlignment", bcbg.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension),
                    image.HorizontalAlignment);

            // LayerName is left out when it is empty or equals default in any letter case, such as
            // Default or DEFAULT.
            if (!string.IsNullOrEmpty(image.LayerName) &&
                !string.Equals(image.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
                writer.WriteElementString("dd", "LayerName", bcbg.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension),
                    image.LayerName);
            
            writer.WriteEndElement();
        }
    }
}
