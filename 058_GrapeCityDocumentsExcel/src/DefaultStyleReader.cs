namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Reads the "defaultStyle" object as text, then parses it again into a named style for the
	/// sheet layout.
	/// </summary>
	internal class DefaultStyleReader : JsonPartReader
	{
		private readonly Worksheet3 sheet;

		public DefaultStyleReader(Worksheet3 sheet) : base()
		{
			this.PartName = "defaultStyle";
			this.sheet = sheet;
			return;
		}

		public override void WriteTo(JsonReaderBase reader)
		{
			string json = JsonModelHelper.ReadJsonText(reader);
			// A missing or empty object leaves the current default style.
			if (string.IsNullOrEmpty(json))
			{
				return;
			}
			using (System.IO.StringReader stringReader = new System.IO.StringReader(json))
			{
				using (Newtonsoft.Json.JsonTextReader jsonReader = new Newtonsoft.Json.JsonTextReader(stringReader))
				{
					NamedStyle style = GrapeCity.Documents.Excel.SheetSerializer2.ReadCellStyle(jsonReader, null);
					// The layout sheet is found by this sheet's name.
					// Settings.DefaultStyle is declared nowhere: taken as Diff.Source, the sheet merger's NamedStyle that ApplyDefaults reads and nothing sets.
					this.Workbook.Layout.GetSheet(this.sheet.Name).Diff.Source = style;
				}
			}
			return;
		}
	}
}
