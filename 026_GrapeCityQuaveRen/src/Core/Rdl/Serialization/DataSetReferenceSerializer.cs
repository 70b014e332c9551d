/*
 * Maps a DataSetReference to and from an element with DataSetName, ValueField and LabelField
 * children, each read as plain text.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class DataSetReferenceSerializer : ElementSurrogate<DataSetReference>
	{
		public DataSetReferenceSerializer(RdlManager manager)
			: base(manager, "DataSetReference") { }

		protected override void ReadContent(ReportXmlReader reader, DataSetReference dataSetReference)
		{
			// Unrecognized children return false to ReadObject, and no attribute handler is
			// supplied.
			ReadObject(reader, dataSetReference, (reference, r, surr) =>
			{
				switch (r.LocalName)
				{
					case "DataSetName":
						reference.DataSetName = r.ReadString();
						return true;
					case "ValueField":
						reference.ValueField = r.ReadString();
						return true;
					case "LabelField":
						reference.LabelField = r.ReadString();
						return true;
				}
				return false;
			}, null);
		}

		protected override void OnWrite(XmlWriter writer, DataSetReference dataSetReference)
		{
			// An empty ValueField means the reference is treated as unset: a verbose message is
			// registered and no element is written at all, even if the other fields have text.
			if (dataSetReference.ValueField.Length == 0)
			{
				Manager.RegisterVerbose("DataSetReference object passed in is empty");
				return;
			}

			writer.WriteStartElement(ElementName);

			// Empty fields are omitted; children are written in the order DataSetName, LabelField,
			// ValueField.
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
