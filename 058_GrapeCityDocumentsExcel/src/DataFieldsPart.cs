/*
 * Builds a dataFields element with one DataFieldPart child per data field of the pivot table, in
 * collection order, and writes the field count as its count attribute.
 */
namespace GrapeCity.Documents.Excel
{
	internal class DataFieldsPart : XmlPart
    {
		public DataFieldsPart(PivotTable2 table, WriteContext context) : base("dataFields", context)
		{
			pivotTable = table;
			foreach (DataFieldModel dataField in table.DataFields)
			{
				Children.Add(new DataFieldPart(dataField, context));
			}
		}

		public override void WriteAttributes(XmlWriterBase writer)
		{
			writer.WriteAttribute(PivotTableConstants.CountAttribute, pivotTable.DataFields.Count.ToString(InvariantFormats.e));
		}

		private readonly PivotTable2 pivotTable;
	}
}
