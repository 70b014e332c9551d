/*
 * Builds an externalBook element for a workbook. It adds a sheetNames child only when the workbook
 * has sheets, then always adds a sheetDataSet child, and its relationship id is fixed at rId1.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ExternalBookPart : XmlPart
    {
		public ExternalBookPart(WorkbookDocument workbook) : base("externalBook")
		{
			if (workbook.Sheets.Count > 0)
			{
				Children.Add(new SheetNamesPart(workbook));
			}
			Children.Add(new SheetDataSetPart(workbook));
		}

		public override void WriteAttributes(XmlWriterBase writer)
		{
			writer.WriteAttribute("r:id", "rId1");
			writer.WriteStartPart(RelationshipConstants.RelationIdPrefix);
			writer.WriteArray(RelationshipConstants.ExternalBookTypes);
		}
    }
}
