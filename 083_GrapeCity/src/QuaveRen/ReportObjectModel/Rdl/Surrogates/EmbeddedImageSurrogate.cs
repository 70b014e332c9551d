/*
 * Reads and writes an EmbeddedImage element made of a Name attribute plus ImageData and MIMEType
 * text children. OnRead collects children until the EmbeddedImage end tag; OnWrite always writes
 * the name and leaves out empty text children.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using System.Xml;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal sealed class EmbeddedImageSurrogate : SurrogateBase
	{
		public EmbeddedImageSurrogate(Manager manager)
			: base(manager)
		{
		}

		public override Type ObjectType
		{
			get { return typeof(EmbeddedImage); }
		}

		public override string ElementName
		{
			get { return "EmbeddedImage"; }
		}

		protected override object OnRead(ManagedXmlReader reader)
		{
			var embeddedImage = new EmbeddedImage();
			if (reader.AttributeCount > 0)
			{
				embeddedImage.Name = reader.GetAttribute("Name");
				reader.MoveToElement();
			}
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "ImageData":
							{
								// ImageData is kept as the element's text string; nothing in this
								// class decodes it.
								embeddedImage.ImageData = reader.ReadString();
								continue;
							}
						case "MIMEType":
							{
								embeddedImage.MIMEType = reader.ReadString();
								continue;
							}
					}
					// Children other than ImageData and MIMEType only raise a warning, and the
					// loop then reads into them.
					Manager.RegisterWarning("Unexpected node for Embedded Image: {0},", reader.LocalName);
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					if (reader.LocalName == "EmbeddedImage")
						break;
				}
			}
			return embeddedImage;
		}

		protected override void OnWrite(object reportObject, XmlWriter writer)
		{
			var embeddedImage = reportObject as EmbeddedImage;
			writer.WriteStartElement("EmbeddedImage");
			writer.WriteAttributeString("Name", embeddedImage.Name);
			// An empty ImageData or MIMEType produces no child element, so reading the element
			// back leaves that property as a new EmbeddedImage holds it.
			if (embeddedImage.ImageData.Length > 0)
				writer.WriteElementString("ImageData", embeddedImage.ImageData);
			if (embeddedImage.MIMEType.Length > 0)
				writer.WriteElementString("MIMEType", embeddedImage.MIMEType);
			writer.WriteEndElement();
		}
	}
}
