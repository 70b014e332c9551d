/*
 * Writes the location element. ref is always the table's Bounds text. firstHeaderRow, firstDataRow
 * and firstDataCol come from TopLeftWidth, RowLabelWidth and ColLabelHeight when those are
 * non-negative. rowPageCount and colPageCount come from RowLevelCount and ColLevelCount and are
 * written only when positive.
 */
namespace GrapeCity.Documents.Excel
{
	internal class PivotLocationPart : XmlPart
    {
		public PivotLocationPart(PivotTable2 table, WriteContext context) : base("location", context)
		{
			pivotTable = table;
		}

		public override void WriteAttributes(XmlWriterBase writer)
        {
			writer.WriteAttribute("ref", pivotTable.Bounds.ToString());
			if (pivotTable.TopLeftWidth >= 0)
            {
				writer.WriteAttribute("firstHeaderRow", pivotTable.TopLeftWidth.ToString(InvariantFormats.e));
            }
			if (pivotTable.RowLabelWidth >= 0)
            {
				writer.WriteAttribute("firstDataRow", pivotTable.RowLabelWidth.ToString(InvariantFormats.e));
            }
			if (pivotTable.ColLabelHeight >= 0)
            {
				writer.WriteAttribute("firstDataCol", pivotTable.ColLabelHeight.ToString(InvariantFormats.e));
            }
			if (pivotTable.RowLevelCount > 0)
            {
				writer.WriteAttribute("rowPageCount", pivotTable.RowLevelCount.ToString(InvariantFormats.e));
            }
			if (pivotTable.ColLevelCount > 0)
            {
				writer.WriteAttribute("colPageCount", pivotTable.ColLevelCount.ToString(InvariantFormats.e));
            }
		}

		private readonly PivotTable2 pivotTable;
	}
}
