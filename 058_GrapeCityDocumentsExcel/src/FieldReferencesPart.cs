/*
 * Writes the field references for one pivot axis under a caller-given element name. The
 * constructor takes ColAxisFields when useColAxis is true and RowAxisFields otherwise. count is
 * the list size, and each index becomes a field child with an x value.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class FieldReferencesPart : XmlPart
    {
		public FieldReferencesPart(PivotTable2 table, string name, bool useColAxis, WriteContext context) : base(name, context)
		{
			if (useColAxis)
            {
				fields = table.ColAxisFields;
            }
			else
            {
				fields = table.RowAxisFields;
            }
		}

		public override void WriteAttributes(XmlWriterBase writer)
        {
			writer.WriteAttribute(PivotTableConstants.CountAttribute, fields.Count.ToString(InvariantFormats.e));
		}

		public override void WriteChildren(XmlWriterBase writer)
        {
			writer.WriteStartPart(XmlNames.ColorPrefix);
			writer.WriteStartChildren();
			foreach (int fieldIndex in fields)
            {
				writer.WriteStartElement();
				writer.WriteAttribute(XmlNames.NumberPrefix, "field");
				writer.WriteProperty("x", fieldIndex);
				writer.WriteEndElement();
            }
			writer.WriteEndChildren();
        }

		private readonly List<int> fields;
	}
}
