namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Writes one filter per tracked entry; count is written from Filters.Count, which must equal the entries
	/// enumerated.
	/// </summary>
	internal class FiltersPart : XmlPart
    {
		public FiltersPart(PivotTable2 table, WriteContext context) : base("filters", context)
		{
			pivotTable = table;
			foreach (PivotFilterData filter in table.Tracker)
            {
				Children.Add(new FilterPart(filter, context));
            }
		}

		public override void WriteAttributes(XmlWriterBase writer)
		{
			writer.WriteAttribute("count", pivotTable.Tracker.Filters.Count.ToString(InvariantFormats.e));
		}

		private readonly PivotTable2 pivotTable;
	}
}
