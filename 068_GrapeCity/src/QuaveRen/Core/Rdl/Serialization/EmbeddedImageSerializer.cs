/*
 * Reads and writes an embedded image. The image name travels as a Name attribute, and the image
 * data and MIME type travel as child elements holding plain text.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Xml;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class EmbeddedImageSerializer : ElementSerializer<EmbeddedImage>
	{
		public EmbeddedImageSerializer(SerializationContext manager)
			:
			base(manager, "EmbeddedImage")
		{
		}
		protected override void ReadElement(XmlElementReader reader, EmbeddedImage embeddedImage)
		{
			// The first handler returns true for the two child elements it consumes and false for
			// any other name. The second handler reads the Name attribute.
			this.wvk(reader, embeddedImage, (EmbeddedImage i, XmlElementReader r, ElementSerializer<EmbeddedImage> s) =>
			{
				switch (r.LocalName)
				{
				case "ImageData":
					i.ImageData = r.ReadString();
					break;
				case "MIMEType":
					i.MIMEType = r.ReadString();
					break;
				default:
					return false;
				}
				return true;
			}, (EmbeddedImage i, XmlElementReader r) =>
			{
				i.Name = r.GetAttribute("Name");
			});
		}
		protected override void __n1add800a5124b47273590edf(XmlWriter writer, EmbeddedImage embeddedImage)
		{
			writer.WriteStartElement("EmbeddedImage");
			writer.WriteAttributeString("Name", embeddedImage.Name);
			wwc(writer, "ImageData", embeddedImage.ImageData, wvw);
			wwc(writer, "MIMEType", embeddedImage.MIMEType, wvw);
			writer.WriteEndElement();
		}
	}
}
