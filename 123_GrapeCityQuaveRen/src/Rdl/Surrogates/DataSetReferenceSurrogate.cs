/*
 * Reads and writes a DataSetReference element whose DataSetName, ValueField and LabelField
 * children map to the model's string properties. Unknown children return false to ReadNode.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class DataSetReferenceSurrogate : SurrogateBase<DataSetReference>
	{
		public DataSetReferenceSurrogate(Manager manager) : base(manager, "DataSetReference") { }

		override protected void ReadElement(ManagedXmlReader reader, DataSetReference dataSetReference)
		{
			ReadNode(reader, dataSetReference, (reference, r, surr) =>
			{
				switch (r.LocalName)
				{
					case "DataSetName":
						reference.DataSetName = r.ReadString();
						break;
					case "ValueField":
						reference.ValueField = r.ReadString();
						break;
					case "LabelField":
						reference.LabelField = r.ReadString();
						break;
					default:
						return false;
				}
				return true;
			});
		}

		override protected void WriteElement(XmlWriter writer, DataSetReference dataSetReference)
		{
			// An empty ValueField suppresses the whole element, so a reference that has only a
			// data set name or label is not written at all. Children are written as DataSetName,
			// LabelField, ValueField, whatever order they were read in.
			if (dataSetReference.ValueField.Length == 0)
				return;
			writer.WriteStartElement("DataSetReference");
			if (dataSetReference.DataSetName.Length > 0)
				writer.WriteElementString("DataSetName", dataSetReference.DataSetName);
			if (dataSetReference.LabelField.Length > 0)
				writer.WriteElementString("LabelField", dataSetReference.LabelField);
			if (dataSetReference.ValueField.Length > 0)
				writer.WriteElementString("ValueField", dataSetReference.ValueField);
			writer.WriteEndElement();
		}
	}
}
