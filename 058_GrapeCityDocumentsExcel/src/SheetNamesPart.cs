/*
 * Writes a sheetNames element listing every worksheet of the workbook in enumeration order. Each
 * sheet becomes a sheetName child whose val attribute is the sheet's Name.
 */
namespace GrapeCity.Documents.Excel
{
	internal class SheetNamesPart : XmlPart
    {
		public SheetNamesPart(WorkbookDocument source) : base("sheetNames")
		{
			workbook = source;
		}

		public override void WriteChildren(XmlWriterBase writer)
		{
			writer.WriteStartPart(XmlNames.ColorPrefix);
			writer.WriteStartChildren();
			foreach (Worksheet3 sheet in workbook.Sheets)
            {
				writer.WriteStartElement();
				writer.WriteAttribute("n_", "sheetName");
				writer.WriteAttribute("val", sheet.Name);
				writer.WriteEndElement();
			}
			writer.WriteEndChildren();
		}

		private readonly WorkbookDocument workbook;
    }
}
