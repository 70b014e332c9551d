/*
 * Picks two values out of the defaults part as they reach ReadUnknownProperty: colHeaderRowHeight
 * is stored as DefaultColumnWidth and rowHeaderColWidth as DefaultRowHeight; other names are
 * ignored.
 */
namespace GrapeCity.Documents.Excel
{
	internal class DefaultsReader : JsonPartReader
	{
		private readonly Worksheet3 sheet;

		public DefaultsReader(Worksheet3 sheet) : base()
		{
			this.PartName = "defaults";
			this.sheet = sheet;
			this.Index = 2;
			return;
		}

		public override void ReadUnknownProperty(JsonReaderBase reader)
		{
			string name = reader.ReadRaw() as string;
			if (name == "colHeaderRowHeight")
			{
				this.sheet.DefaultColumnWidth = reader.ReadDouble();
				return;
			}
			if (name == "rowHeaderColWidth")
			{
				this.sheet.DefaultRowHeight = reader.ReadDouble();
			}
			return;
		}
	}
}
