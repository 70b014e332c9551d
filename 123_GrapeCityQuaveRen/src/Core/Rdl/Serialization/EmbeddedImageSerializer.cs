/*
 * Reads and writes an embedded image element: the Name attribute plus the ImageData and MIMEType
 * child texts, both kept as raw strings with no decoding or validation.
 */
using System;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// EmbeddedImage parsing and serialization.
    /// </summary>
    internal sealed class EmbeddedImageSerializer : ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.EmbeddedImage>
    {
        
        public EmbeddedImageSerializer(SerializationContext manager) : base(manager, "EmbeddedImage")
        {
        }

        
        protected override void ReadItemContent2(NamespaceMappingXmlReader reader, GrapeCity.QuaveRen.PageReportModel.EmbeddedImage output)
        {
            // Children other than ImageData and MIMEType return false, which hands them back to
            // ReadAttributesAndChildren; the second lambda reads the Name attribute.
            ReadAttributesAndChildren<GrapeCity.QuaveRen.PageReportModel.EmbeddedImage>(reader, output, (item, rdr, __this)=>{
    var text = rdr.LocalName;
    switch (text)
    {
        case "ImageData":
            item.ImageData = rdr.ReadString();
            break;
        case "MIMEType":
            item.MIMEType = rdr.ReadString();
            break;
        default:
            return false;
    }
    return true;
}, (item, rdr)=>item.Name = rdr.GetAttribute("Name"));
        }

        
        protected override void WriteItemContent2(XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.EmbeddedImage input)
        {
            // Opens the element directly rather than through WriteNode. Both children go through
            // WriteValue with IsNotEmptyString as their only predicate.
            writer.WriteStartElement("EmbeddedImage");
            writer.WriteAttributeString("Name", input.Name);
            
            // ImageData
            WriteValue(writer, "ImageData", input.ImageData, new Predicate<string>[] { IsNotEmptyString });
            
            // MIMEType
            WriteValue(writer, "MIMEType", input.MIMEType, new Predicate<string>[] { IsNotEmptyString });
            writer.WriteEndElement();
        }

    }
}
