/*
 * Builds a pageFields element with one PageFieldPart per entry of the table's PageFilters, and
 * writes that count as its count attribute.
 */
namespace GrapeCity.Documents.Excel
{
	internal class PageFieldsPart : XmlPart
    {
		public PageFieldsPart(PivotTable2 table, WriteContext context) : base("pageFields", context)
		{
			pivotTable = table;
			foreach (CellLabel pageField in table.PageFilters)
			{
				Children.Add(new PageFieldPart(pageField, context));
			}
		}

		public override void WriteAttributes(XmlWriterBase writer)
		{
			writer.WriteAttribute(PivotTableConstants.CountAttribute, pivotTable.PageFilters.Count.ToString(InvariantFormats.e));
		}

		private readonly PivotTable2 pivotTable;
	}
}
