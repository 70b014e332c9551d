/*
 * Reads and writes a CheckBox report item as a "CheckBox" element. On read, each child goes first
 * to the shared report-item handler, then to LayerName, then to the checkbox-specific cases, and
 * anything still unmatched is reported back to ReadAttributesAndChildren as unhandled. On write,
 * most values are emitted only when non-empty or different from the context defaults, while Text
 * is always written.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class ImageSurrogate : ReportItemSerializer<CheckBox>
	{
		public ImageSurrogate(SerializationContext manager) : base(manager, "CheckBox") {}

		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, CheckBox item)
		{
			ReadAttributesAndChildren(reader, item, (i, r, e) =>
			{
				// Shared report-item children are tried first, and when one is handled the
				// checkbox cases are not consulted.
				if (ReadItemAttribute(r, i, e))
					return true;
				switch (r.LocalName)
				{
					case "LayerName":
						i.LayerName = r.ReadString();
						return true;
				}
				switch (r.LocalName)
				{
					case "DataElementStyle":
						i.DataElementStyle = r.ReadEnum(i.DataElementStyle, false);
						break;
					case "Checked":
						i.Checked = ExpressionInfo.Parse(r.ReadString());
						break;
					case "CheckAlignment":
						i.CheckAlignment = r.ReadEnum(i.CheckAlignment, false);
						break;
					case "Text":
						i.Text = ExpressionInfo.Parse(r.ReadString());
						break;
					case "Action":
						i.Action = e.ReadSurrogate<GrapeCity.QuaveRen.PageReportModel.Action>(r);
						break;
					// Returning false tells ReadAttributesAndChildren that this child was not
					// handled here.
					default:
						return false;
				}
				return true;
			}, ReadNameAttribute);
		}

		protected override void WriteItemContent2(XmlWriter writer, CheckBox item)
		{
			// An item without a name writes nothing, not even an empty CheckBox element.
			if (string.IsNullOrEmpty(item.Name))
				return;
			writer.WriteStartElement("CheckBox");
			writer.WriteAttributeString("Name", item.Name);
			if (item.Custom.InnerXML.Length > 0)
				WriteSurrogateNamed(item.Custom, "Custom", writer);
			// DataElementName is omitted when it equals Name, so Name "cb1" with DataElementName
			// "cb1" writes no element.
			if (item.DataElementName.Length > 0 && item.DataElementName != item.Name)
				writer.WriteElementString("DataElementName", item.DataElementName);
			if (item.DataElementOutput != Manager2.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", item.DataElementOutput.ToString());
			if (item.DataElementStyle != Manager2.Defaults.DataElementStyleDefault)
				writer.WriteElementString("DataElementStyle", item.DataElementStyle.ToString());
			WriteItemAttributes(writer, item);
			WriteSurrogateNamed(item.Action, "Action", writer);
			WriteValue<ExpressionInfo>(writer, "Label", item.Label, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			WriteValue<ExpressionInfo>(writer, "ToolTip", item.ToolTip, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			// Checked is written only when it is non-empty and is not the text "false" in any
			// letter case, so "False" and "FALSE" are dropped just as "false" is.
			if (item.Checked != ExpressionInfo.EmptyString && !string.Equals((string)item.Checked, bool.FalseString, StringComparison.InvariantCultureIgnoreCase))
				writer.WriteElementString("Checked", (string)item.Checked);
			if (item.CheckAlignment != Manager2.Defaults.CheckAlignment)
				writer.WriteElementString("CheckAlignment", item.CheckAlignment.ToString());
			// Text is always emitted, and an empty expression gives an empty Text element rather
			// than no element.
			if (item.Text != ExpressionInfo.EmptyString)
				writer.WriteElementString("Text", (string)item.Text);
			else
				writer.WriteElementString("Text", string.Empty);
			writer.WriteEndElement();
		}
	}
}
