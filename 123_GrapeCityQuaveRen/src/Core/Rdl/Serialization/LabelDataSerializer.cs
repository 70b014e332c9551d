/*
 * Reads and writes a LabelData element with three string children: Key, Label and DataSetName.
 * Reading passes each child element to TryReadLabelDataElement through the base
 * ReadAttributesAndChildren. Writing emits all three children in a fixed order and does not check
 * whether a value is empty.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class LabelDataSerializer : ReportElementSerializer<LabelData>
	{
		public LabelDataSerializer(SerializationContext manager) : base(manager, "LabelData")
		{
		}

		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, LabelData labelData) =>
			this.ReadAttributesAndChildren(reader, labelData, TryReadLabelDataElement, null);

		private static bool TryReadLabelDataElement(LabelData labelData, NamespaceMappingXmlReader reader, ReportElementSerializer<LabelData> serializer)
		{
			// An element with any other name returns false, so it is reported as not handled. A
			// true result marks the element as consumed.
			switch (reader.LocalName)
			{
				case "Key":
					labelData.Key = reader.ReadString();
					break;
				case "Label":
					labelData.Label = reader.ReadString();
					break;
				case "DataSetName":
					labelData.DataSetName = reader.ReadString();
					break;
				default:
					return false;
			}
			return true;
		}

		protected override void WriteItemContent2(XmlWriter writer, LabelData labelData)
		{
			writer.WriteStartElement("LabelData");
			writer.WriteElementString("Key", labelData.Key);
			writer.WriteElementString("Label", labelData.Label);
			writer.WriteElementString("DataSetName", labelData.DataSetName);
			writer.WriteEndElement();
		}
	}
}
