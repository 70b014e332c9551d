/*
 * Reads and writes a report Image element. ReadElement takes the Name attribute and passes each
 * child to ReadImageProps, which first offers it to the shared report-item reader and then handles
 * the image-specific names, returning false for any others. WriteElement emits the children in a
 * fixed order and omits most optional values when they are empty or at their defaults.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class ImageSurrogate : ReportItemSurrogate<Image>
	{
		public ImageSurrogate(Manager manager) : base(manager, "Image")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, Image image) =>
			ReadNode(reader, image, ReadImageProps, (i, r) =>
			{
				i.Name = r.GetAttribute("Name");
			});

		private static bool ReadImageProps(Image image, ManagedXmlReader reader, SurrogateBase<Image> surrogate)
		{
			// Shared report-item properties are tried first, so a name handled there never reaches
			// the switch below.
			if (ReadReportItemProp(reader, image, surrogate)) return true;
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
				case "Action":
					image.Action = surrogate.ReadUsingSurrogate<Action>(reader);
					return true;
				case "LinkToChild":
					image.LinkToChild = reader.ReadString();
					return true;
				case "MIMEType":
					image.MIMEType = ExpressionInfo.Parse(reader.ReadString());
					return true;
				case "Source":
					image.Source = reader.ReadEnum(image.Source);
					return true;
				case "Sizing":
					image.Sizing = reader.ReadEnum(image.Sizing);
					return true;
				case "Value":
					image.Value = ExpressionInfo.Parse(reader.ReadString());
					return true;
				case "AccessibleDescription":
					image.AccessibleDescription = ReadStringExpr(reader);
					return true;
			}
			return false;
		}

		protected override void WriteElement(XmlWriter writer, Image image)
		{
			writer.WriteStartElement("Image");
			writer.WriteAttributeString("Name", image.Name);
			WriteUsingSurrogate(image.Action, "Action", writer);
			// Custom is written only when it holds some inner XML.
			if (image.Custom.InnerXML.Length > 0) WriteUsingSurrogate(image.Custom, "Custom", writer);
			writer.WriteIf("DataElementName", image.DataElementName, IsNotEmpty);
			if (image.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", image.DataElementOutput.ToString());
			WriteReportItemProperties(writer, image);
			if (image.Label != null && image.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString("Label", image.Label);
			writer.WriteIf("LinkToChild", image.LinkToChild, IsNotEmpty);
			writer.WriteIf("MIMEType", image.MIMEType, IsNotEmpty);
			// Sizing and Source are always written, even at their default values.
			writer.WriteElementString("Sizing", image.Sizing.ToString());
			writer.WriteElementString("Source", image.Source.ToString());
			writer.WriteIf("ToolTip", image.ToolTip, IsNotEmpty);
			// Value is always present in the output; an EmptyString value is written as an empty
			// element.
			if (image.Value != ExpressionInfo.EmptyString)
				writer.WriteElementString("Value", image.Value);
			else
				writer.WriteElementString("Value", "");
			// The alignments are compared by their text and left out when they read "Top" and
			// "Left"; any other value goes through WriteDDElementString.
			if (image.VerticalAlignment.ToString() != "Top")
				writer.WriteDDElementString("VerticalAlignment", image.VerticalAlignment, Manager);
			if (image.HorizontalAlignment.ToString() != "Left")
				writer.WriteDDElementString("HorizontalAlignment", image.HorizontalAlignment, Manager);
			writer.WriteIf("AccessibleDescription", image.AccessibleDescription, IsNotEmpty);
			writer.WriteEndElement();
		}
	}
}
