/*
 * Reads and writes a DataSetReference element, which names a data set and its value and label
 * fields. Reading maps three child elements onto the model. Writing requires a value field and
 * emits each non-empty field as its own child element.
 */
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class DataSetReferenceSurrogate : ElementSerializer<PageReportModel.DataSetReference>
	{
		public DataSetReferenceSurrogate(SerializationContext manager) : base(manager, "DataSetReference")
		{
		}

		protected override void Deserialize(XmlElementReader reader, PageReportModel.DataSetReference dataSetReference)
		{
			// The callback returns true for the three field names it consumes and false for any
			// other child, leaving that element to the base ReadElement.
			base.ReadElement<PageReportModel.DataSetReference>(reader, dataSetReference, (reference, r, surr) =>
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
					default:
						return false;
				}
			}, null);
		}

		protected override void Serialize(XmlWriter writer, PageReportModel.DataSetReference dataSetReference)
		{
			// A reference without a ValueField is not written at all, even when DataSetName or
			// LabelField is set; only a verbose message records this.
			if (dataSetReference.ValueField.Length <= 0)
			{
				Manager.RegisterVerbose("DataSetReference object passed in is empty");
				return;
			}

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
