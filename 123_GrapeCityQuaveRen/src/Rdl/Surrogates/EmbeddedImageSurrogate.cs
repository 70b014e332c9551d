/*
 * Reads and writes an embedded image as an EmbeddedImage element. Name travels as an attribute,
 * while ImageData and MIMEType are child elements kept as plain strings.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using SPM = GrapeCity.QuaveRen.Rdl.Persistence.Metadata.StandardPropertyMetadata;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class EmbeddedImageSurrogate : SurrogateBase<EmbeddedImage>
	{
		public EmbeddedImageSurrogate(Manager manager) : base(manager, "EmbeddedImage")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, EmbeddedImage embeddedImage)
		{
			// The property callback claims ImageData and MIMEType and returns false for any other
			// child name, which leaves that child to ReadNode. The second callback reads the Name
			// attribute.
			ReadNode(reader, embeddedImage, (i, r, s) =>
			{
				switch (r.LocalName)
				{
					case SPM.ImageData:
						i.ImageData = r.ReadString();
						break;

					case SPM.MIMEType:
						i.MIMEType = r.ReadString();
						break;

					default:
						return false;
                }

				return true;
			},
			(i, r) =>
			{
				i.Name = r.GetAttribute(nameof(i.Name));
			});
		}

		protected override void WriteElement(XmlWriter writer, EmbeddedImage embeddedImage)
		{
			writer.WriteStartElement(ElementName);
			// Name is always written, even when empty, while the two child elements are filtered
			// by IsNotEmpty.
			writer.WriteAttributeString(nameof(embeddedImage.Name), embeddedImage.Name);
			WriteIf(writer, SPM.ImageData, embeddedImage.ImageData, IsNotEmpty);
			WriteIf(writer, SPM.MIMEType, embeddedImage.MIMEType, IsNotEmpty);
			writer.WriteEndElement();
		}
	}
}
