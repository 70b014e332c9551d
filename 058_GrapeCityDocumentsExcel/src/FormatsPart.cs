/*
 * Builds a formats element with one FormatPart per entry in the table's ChangedCells, and writes
 * that collection's size as the count attribute.
 */
namespace GrapeCity.Documents.Excel
{
	internal class FormatsPart : XmlPart
    {
		public FormatsPart(PivotTable2 table, WriteContext context) : base("formats", context)
		{
			pivotTable = table;
			foreach (PivotFormatModel format in table.ChangedCells)
			{
				Children.Add(new FormatPart(format, context));
			}
		}

		public override void WriteAttributes(XmlWriterBase writer)
		{
			writer.WriteAttribute(PivotTableConstants.CountAttribute, pivotTable.ChangedCells.Count.ToString(InvariantFormats.e));
		}

		private readonly PivotTable2 pivotTable;
	}
}
