/*
 * Builds a pivotFields element with one PivotFieldPart per field in the table's PivotFields, in
 * order, and writes the field count as its count attribute.
 */
namespace GrapeCity.Documents.Excel
{
	internal class PivotFieldsPart : XmlPart
    {
		public PivotFieldsPart(PivotTable2 table, WriteContext context) : base("pivotFields", context)
		{
			pivotTable = table;
			foreach (PivotField2 field in table.PivotFields)
            {
				Children.Add(new PivotFieldPart(field, context));
            }
		}

		public override void WriteAttributes(XmlWriterBase writer)
		{
			writer.WriteAttribute(PivotTableConstants.CountAttribute, pivotTable.PivotFields.Count.ToString(InvariantFormats.e));
		}

		private readonly PivotTable2 pivotTable;
	}
}
