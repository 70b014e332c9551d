/*
 * Reads and writes a LabelData element made of three string children: Key, Label and DataSetName.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class LabelDataSurrogate : SurrogateBase<LabelData>
	{

		public LabelDataSurrogate(Manager manager) : base(manager, "LabelData")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, LabelData labelData) =>
			ReadNode(reader, labelData, ReadLabelDataProp);

		/// <summary>
		/// Each known name stores its text and breaks out of the switch to return true; any other
		/// name returns false.
		/// </summary>
		private static bool ReadLabelDataProp(LabelData labelData, ManagedXmlReader reader, SurrogateBase<LabelData> surr)
		{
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

		/// <summary>
		/// All three children are always written in the same order, even when their values are
		/// empty.
		/// </summary>
		protected override void WriteElement(XmlWriter writer, LabelData labelData)
		{
			writer.WriteStartElement("LabelData");
			writer.WriteElementString("Key", labelData.Key);
			writer.WriteElementString("Label", labelData.Label);
			writer.WriteElementString("DataSetName", labelData.DataSetName);
			writer.WriteEndElement();
		}
	}
}
