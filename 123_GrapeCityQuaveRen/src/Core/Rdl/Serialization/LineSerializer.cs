/*
 * Reads and writes a Line report item. On reading, the attribute callback takes the Name
 * attribute, and each child element goes to TryReadLineElement. That method handles the elements
 * specific to a line and hands anything else to the shared report-item reader. On writing, the
 * Name attribute comes first and the children follow in a fixed order. Most values that are empty
 * or equal a default from Manager2.Defaults are left out, so the output carries only what differs.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class LineSerializer : ReportItemSerializer<Line>
	{
		public LineSerializer(SerializationContext manager) : base(manager, "Line")
		{
		}

		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, Line line) =>
			this.ReadAttributesAndChildren(reader, line, TryReadLineElement, (item, itemReader) => item.Name = itemReader.GetAttribute("Name"));

		private static bool TryReadLineElement(Line line, NamespaceMappingXmlReader reader, ReportElementSerializer<Line> serializer)
		{
			switch (reader.LocalName)
			{
				case "LayerName":
					line.LayerName = reader.ReadString();
					break;
				case "Height":
					// Height and Width are read within a range of -160 to 160, so negative values
					// are accepted. The list's FixedHeight and FixedWidth use 0 to 160 instead.
					line.Height = ReadLength(reader, -160, 160);
					break;
				case "Width":
					line.Width = ReadLength(reader, -160, 160);
					break;
				case "Action":
					line.Action = serializer.ReadSurrogate<Action>(reader);
					break;
				case "LinkToChild":
					line.LinkToChild = reader.ReadString();
					break;
				case "AccessibleDescription":
					line.AccessibleDescription = ReadExpression(reader);
					break;
				default:
					// Any element not named above goes to the common report-item reader, and its
					// result decides whether the element counts as handled.
					return ReportItemSerializer<Line>.ReadItemAttribute(reader, line, serializer);
			}
			return true;
		}

		protected override void WriteItemContent2(XmlWriter writer, Line line)
		{
			writer.WriteStartElement("Line");
			writer.WriteAttributeString("Name", line.Name);
			WriteSurrogateNamed(line.Action, "Action", writer);
			WriteValue(writer, "Bookmark", line.Bookmark, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			WriteSurrogateNamed(line.Custom, "Custom", writer);
			// DataElementName is written only when it is non-empty and differs from Name. For
			// example, a line named "Line1" whose DataElementName is "Line1" writes nothing here.
			if (line.DataElementName.Length > 0 && line.DataElementName != line.Name)
			{
				writer.WriteElementString("DataElementName", line.DataElementName);
			}
			if (line.DataElementOutput != Manager2.Defaults.DataElementOutputDefault)
			{
				writer.WriteElementString("DataElementOutput", line.DataElementOutput.ToString());
			}
			// A length is written, in its string form, only when it is both defined and valid. An
			// undefined length is skipped, and so is a defined one that is not valid.
			if (!line.Height.IsUndefined)
			{
				if (line.Height.IsValid)
				{
					writer.WriteElementString("Height", (string)line.Height);
				}
			}
			WriteValue(writer, "Label", line.Label, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			WriteLength(writer, line.Left, "Left", new Predicate<Length>[] { Condition.SkipDefault });
			if (line.LinkToChild.Length > 0)
			{
				writer.WriteElementString("LinkToChild", line.LinkToChild);
			}
			WriteSurrogateNamed(line.Style, "Style", writer);
			WriteValue(writer, "ToolTip", line.ToolTip, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			WriteLength(writer, line.Top, "Top", new Predicate<Length>[] { Condition.SkipDefault });
			WriteSurrogateNamed(line.Visibility, "Visibility", writer);
			if (!line.Width.IsUndefined)
			{
				if (line.Width.IsValid)
				{
					writer.WriteElementString("Width", (string)line.Width);
				}
			}
			if (line.ZIndex != Manager2.Defaults.ZIndexDefault)
			{
				writer.WriteElementString("ZIndex", XmlConvert.ToString(line.ZIndex));
			}
			if (line.CustomProperties.Count > 0)
			{
				WriteSurrogateNamed(line.CustomProperties, "CustomProperties", writer);
			}
			// LayerName is left out when it is empty or equals "default" in any letter case, so
			// "Default" and "DEFAULT" are omitted too. Unlike the plain elements above, it is
			// written through WriteDDElementString with the serialization context.
			if (!string.IsNullOrEmpty(line.LayerName) && !string.Equals(line.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
			{
				RdlWriterExtensions.WriteDDElementString(writer, "LayerName", line.LayerName, Manager2);
			}
			WriteValue(writer, "AccessibleDescription", line.AccessibleDescription, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			writer.WriteEndElement();
		}
	}
}
