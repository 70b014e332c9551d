/*
 * Stores the defaultData part on the sheet as the unparsed JSON text returned by
 * JsonModelHelper.ReadJsonText.
 */
namespace GrapeCity.Documents.Excel
{
	internal class DefaultDataReader : JsonPartReader
	{
		private readonly Worksheet3 sheet;

		public DefaultDataReader(Worksheet3 sheet) : base()
		{
			this.PartName = "defaultData";
			this.sheet = sheet;
			return;
		}

		public override void WriteTo(JsonReaderBase reader)
		{
			this.sheet.DefaultData = JsonModelHelper.ReadJsonText(reader);
			return;
		}
	}
}
